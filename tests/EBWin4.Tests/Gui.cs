/*
 * Opens the main window over a throwaway data folder and drives it as a user would, reaching its
 * private fields through reflection and running the Windows Forms message loop on the test thread.
 * Pump waits for a condition while messages run, and Modal acts on a dialog from a timer that
 * fires inside the dialog's own loop. All tests in the assembly run one at a time because they
 * share the static settings, the clipboard and the list of open forms.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EBWin4.Tests
{
    /// <summary>Drives the real Form1 under Xvfb through its controls, found by their designer names.</summary>
    public class Gui : IDisposable
    {
        public readonly Form1 Form;
        /// <summary>
        /// Folder the window was started over; tests read the files the window writes there, and
        /// Restart opens a later window on the same folder.
        /// </summary>
        public readonly string Data;

        /// <summary>A window over a new data folder whose first group holds the given books.</summary>
        public Gui(params string[] catalogs) : this(NewData(catalogs), true) { }

        /// <summary>A window over an existing data folder (a later start).</summary>
        public static Gui Restart(string data) => new Gui(data, true);

        /// <summary>
        /// Pumping until Visible is true means a test starts only after the message loop has
        /// handled the show.
        /// </summary>
        Gui(string data, bool start)
        {
            Data = data;
            Form = new Form1();
            Form.Show();
            Pump(() => Form.Visible);
        }

        /// <summary>
        /// Runs before Form1 is built, because the public constructor calls it in its chained call;
        /// resetting the settings here keeps values a previous test saved away from the new window.
        /// </summary>
        static string NewData(string[] catalogs)
        {
            string data = TestBook.NewHome();
            TestBook.Group(data, "EBPOCKET.GRP", catalogs);
            Settings.Reset();
            return data;
        }

        /// <summary>The window's settings (Properties.Settings.Default).</summary>
        public static System.Configuration.ApplicationSettingsBase Settings =>
            (System.Configuration.ApplicationSettingsBase)typeof(Form1).Assembly.GetType("EBWin4.Properties.Settings")
                .GetProperty("Default", BindingFlags.Static | BindingFlags.Public).GetValue(null);

        /// <summary>
        /// Looks up a private instance field of Form1 by its exact name; a misspelled name makes
        /// GetField return null, and the call then throws NullReferenceException.
        /// </summary>
        public T Get<T>(string name) =>
            (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

        public object Call(string method, params object[] args) =>
            typeof(Form1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args);

        /// <summary>
        /// Polls every 10 ms: it runs queued messages, sleeps, then fails once ms milliseconds have
        /// passed. With until already true it only runs one round of DoEvents, which some tests use
        /// to flush pending messages.
        /// </summary>
        public static void Pump(Func<bool> until, int ms = 15000)
        {
            var sw = Stopwatch.StartNew();
            while (!until())
            {
                Application.DoEvents();
                Thread.Sleep(10);
                Assert.True(sw.ElapsedMilliseconds < ms, "timed out waiting for the window");
            }
            Application.DoEvents();
        }

        public ListPane List => Get<ListPane>("m_ListPane");

        public string[] Rows => List.GetListView().Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();

        public DockPanel Dock => Get<DockPanel>("dockPanel1");

        public DocPane Doc => Get<DocPane>("m_DocPane");

        public string DocText => Doc?.Browser.Text ?? "";

        /// <summary>Types the word in the search box and presses the Search button; waits for the list.</summary>
        public void Search(string word)
        {
            Get<ToolStripComboBox>("searchWord").Text = word;
            Get<ToolStripButton>("searchButton").PerformClick();
            WaitSearch();
        }

        /// <summary>
        /// Pumps while the search worker is busy, so its completion handler, which runs through the
        /// message loop, has filled the list before this returns.
        /// </summary>
        public void WaitSearch()
        {
            Pump(() => !Get<System.ComponentModel.BackgroundWorker>("g_searchWorker").IsBusy);
        }

        /// <summary>
        /// Chooses a search method by the exact text of its item and fails the test when no item
        /// has that text.
        /// </summary>
        public void Method(string name)
        {
            var box = Get<ToolStripComboBox>("searchMethod");
            int i = box.Items.IndexOf(name);
            Assert.True(i >= 0, name + " is not offered");
            box.SelectedIndex = i;
        }

        /// <summary>Does what opens a modal form, and acts on that form (closing it) once it shows.</summary>
        public static void Modal(Action open, Func<Form, bool> which, Action<Form> act)
        {
            // A Windows Forms timer ticks on this thread, so its handler still runs while open()
            // is blocked inside the modal dialog's own message loop.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            Exception failure = null;
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                var f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && which(x));
                // After 300 ticks of 50 ms, about 15 seconds, the wait gives up: it records a
                // timeout and closes the newest visible modal form so open() can return.
                if (f == null && ++ticks > 300)
                {
                    timer.Stop();
                    failure = new TimeoutException("the dialog did not show");
                    Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && x.Modal)?.Close();
                }
                if (f == null) return;
                // The timer stops before act runs, so a nested Pump or Modal inside act cannot
                // re-enter this handler; an exception from act is kept and the dialog closed so
                // open() still returns.
                timer.Stop();
                try { act(f); }
                catch (Exception ex) { failure = ex; f.Close(); }
            };
            timer.Start();
            open();
            timer.Stop();
            timer.Dispose();
            // Failures are raised here on the test thread after open() returns, wrapping the
            // original exception.
            if (failure != null) throw new Exception("acting on the dialog failed", failure);
        }

        public static void Modal<T>(Action open, Action<T> act) where T : Form =>
            Modal(open, f => f is T, f => act((T)f));

        /// <summary>Presses OK in a message box (Mono's MessageBoxForm).</summary>
        public static void AnswerMessageBox(Action open, DialogResult answer) =>
            Modal(open, f => f.GetType().Name == "MessageBoxForm", f => f.DialogResult = answer);

        public void ClickLink(string text)
        {
            // Takes the first link whose span in the browser text equals the given text exactly;
            // First throws when no link matches.
            var link = Doc.Browser.Links.First(l => Doc.Browser.Text.Substring(l.Start, l.Length) == text);
            Doc.Browser.ClickLink(link);
            Application.DoEvents();
        }

        /// <summary>
        /// Closes the window unless it is already disposed and runs pending messages once, so work
        /// done while closing finishes before a test reads the data folder or restarts over it.
        /// </summary>
        public void Dispose()
        {
            if (!Form.IsDisposed) Form.Close();
            Application.DoEvents();
        }
    }
}
