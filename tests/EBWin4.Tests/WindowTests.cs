/*
 * Tests drive the dictionary window (Form1) through the Gui helper. Gui builds the window over
 * test catalogs, calls its handlers by name and reads back the dock panes, list rows, document
 * text and title. Each test opens Gui in a using block. Disposing it closes the window, and the
 * first test shows that this also writes DockPanel.config into the data folder. The last test
 * instead launches the executable twice under mono and watches recent.dat, the only state the two
 * processes share with the test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace EBWin4.Tests
{
    /// <summary>The window's jobs, through Form1's own handlers.</summary>
    public class WindowTests
    {
        /// <summary>
        /// Runs two sessions over one data folder. The first session sets the bounds, layout and
        /// left dock portion, and the second checks that they come back.
        /// </summary>
        [Fact]
        public void StartDocksThePanesAndRestoresBoundsAndLayout()
        {
            // Declared outside the using block so the second session can be started on the same
            // folder after the first has closed.
            string data;
            using (var g = new Gui(TestBook.Catalog))
            {
                data = g.Data;
                Assert.Equal(DockState.DockLeft, g.List.DockState);
                Assert.Equal(new[] { "List", "Bookmark", "Recent", "WordBook" }, g.List.Pane.Contents.Select(c => c.DockHandler.TabText).ToArray());
                Assert.Equal("テスト辞書", g.Doc.TabText);
                Assert.Equal(DockState.Document, g.Doc.DockState);
                Assert.Equal("Apples\nBananas", g.DocText);
                Assert.Equal(new[] { "Apples", "Bananas" }, g.Rows);
                g.Form.Bounds = new System.Drawing.Rectangle(30, 20, 800, 500);
                // The portion is set after the reset, so the value saved on close is 0.4 and not
                // whatever the reset chose.
                g.Call("DoResetLayout");
                g.Dock.DockLeftPortion = 0.4;
            }
            // The dock layout file must exist once the first window is disposed; the restart below
            // depends on it.
            Assert.True(File.Exists(Path.Combine(data, "DockPanel.config")));
            // Reloading makes the restarted window read the saved bounds rather than values still
            // held in memory.
            Gui.Settings.Reload();
            using (var g = Gui.Restart(data))
            {
                Assert.Equal(new System.Drawing.Rectangle(30, 20, 800, 500), g.Form.Bounds);
                Assert.Equal(DockState.DockLeft, g.List.DockState);
                // Compared to two decimal places, so small rounding in the saved portion still
                // passes.
                Assert.Equal(0.4, g.Dock.DockLeftPortion, 2);
                Assert.Equal(4, g.List.Pane.Contents.Count);
            }
        }

        /// <summary>
        /// Covers three routes: a typed search, picking a row with the mouse, and the Enter key
        /// handler in the search box.
        /// </summary>
        [Fact]
        public void SearchFillsTheListAndAPickedRowIsShown()
        {
            using (var g = new Gui(TestBook.Catalog))
            {
                g.Search("app");
                Assert.Equal(new[] { "apple", "application", "apply" }, g.Rows);
                // The first hit is shown without any row being picked.
                Assert.StartsWith("apple\nA round fruit", g.DocText);
                g.List.SelectItem(1);
                Assert.StartsWith("application\nThe act of applying", g.DocText);
                g.Get<ToolStripComboBox>("searchWord").Text = "cherry";
                // The handler is called directly with a null sender. The search it starts is
                // awaited before the rows are read.
                g.Call("searchWord_KeyDown", null, new KeyEventArgs(Keys.Enter));
                g.WaitSearch();
                Assert.Equal(new[] { "cherry" }, g.Rows);
                // The word just searched becomes the first entry of the search box's history.
                Assert.Equal("cherry", g.Get<ToolStripComboBox>("searchWord").Items[0]);
            }
        }
    

        /// <summary>
        /// With two catalogs loaded, each search method is tried against words with known outcomes.
        /// For example, an exact search for "app" finds nothing because no headword is exactly
        /// "app", while a suffix search for "ication" finds only "application".
        /// </summary>
        [Fact]
        public void EveryMethodTheBookOffersIncrementalFullTextAndAllDictionaries()
        {
            using (var g = new Gui(TestBook.Catalog, TestBook.Catalog2))
            {
                var methods = g.Get<ToolStripComboBox>("searchMethod").Items.Cast<string>().ToArray();
                Assert.Equal(new[] { "Incremental", "Exact", "Prefix", "Suffix", "Keyword", "Menu", "Auto", "Full text", "Web" }, methods);
                g.Method("Exact");
                g.Search("app");
                Assert.Empty(g.Rows);
                g.Method("Suffix");
                g.Search("ication");
                Assert.Equal(new[] { "application" }, g.Rows);
                g.Method("Keyword");
                g.Search("red fruit");
                Assert.Equal(new[] { "apple" }, g.Rows);
                g.Method("Auto");
                g.Search("ban");
                Assert.Equal(new[] { "banana" }, g.Rows);
                g.Method("Full text");
                g.Search("stone");
                Assert.Equal(new[] { "cherry" }, g.Rows);
                g.Method("Incremental");
                var box = g.Get<ToolStripComboBox>("searchWord");
                // Incremental mode searches on every text change. The box must keep focus between
                // the keystrokes, or typing would be interrupted.
                box.ComboBox.Focus();
                foreach (string typed in new[] { "d", "di", "dic" })
                {
                    box.Text = typed;
                    g.WaitSearch();
                    Assert.True(box.Focused, "the typing left the search box");
                }
                Assert.Equal(new[] { "dictionary" }, g.Rows);
                // Index 0 is the all-dictionaries entry. Both catalogs contain "dictionary", so
                // the list shows it twice.
                g.Get<ToolStripComboBox>("dictionarySelector").SelectedIndex = 0;
                g.WaitSearch();
                Assert.Equal(new[] { "dictionary", "dictionary" }, g.Rows);
                // Trim strips the brackets, so the title must begin with "All
                // dictionaries(Group1)".
                Assert.StartsWith("[All dictionaries(Group1)]".Trim('[', ']'), g.Form.Text);
            }
        }

        /// <summary>
        /// A second group file is written listing only Catalog2. The checks then confirm that
        /// buttons, menus and the selector stay in step.
        /// </summary>
        [Fact]
        public void SelectorButtonsAndMenusSwitchDictionaryAndGroup()
        {
            using (var g = new Gui(TestBook.Catalog, TestBook.Catalog2))
            {
                TestBook.Group(g.Data, "EBPOCKET1.GRP", TestBook.Catalog2);
                var buttons = g.Get<ToolStrip>("toolStrip2");
                // Buttons carry "All" plus each title cut to three characters; for example, 第二辞書
                // becomes 第二辞.
                Assert.Equal(new[] { "All", "テスト", "第二辞" }, buttons.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
                // Items rebuilt while switching must not be disposed ones left in the strip.
                Assert.DoesNotContain(buttons.Items.Cast<ToolStripItem>(), i => i.IsDisposed);
                buttons.Items[2].PerformClick();
                Assert.Equal("第二辞書 - EBWin", g.Form.Text);
                Assert.Equal(2, g.Get<ToolStripComboBox>("dictionarySelector").SelectedIndex);
                var dictMenu = g.Get<ToolStripMenuItem>("dictionaryToolStripMenuItem");
                dictMenu.ShowDropDown();
                Assert.DoesNotContain(dictMenu.DropDownItems.Cast<ToolStripItem>(), i => i.IsDisposed);
                // Index 1 of the dictionary menu is テスト辞書, as the title check that follows shows.
                dictMenu.DropDownItems[1].PerformClick();
                dictMenu.HideDropDown();
                Assert.Equal("テスト辞書 - EBWin", g.Form.Text);
                g.Get<ToolStripComboBox>("dictionarySelector").SelectedIndex = 2;
                Assert.Equal("第二辞書 - EBWin", g.Form.Text);
                var groupMenu = g.Get<ToolStripMenuItem>("groupToolStripMenuItem");
                groupMenu.ShowDropDown();
                Assert.Equal(new[] { "Group1(&0)", "Group2(&1)", "Group3(&2)" }, groupMenu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
                Assert.DoesNotContain(groupMenu.DropDownItems.Cast<ToolStripItem>(), i => i.IsDisposed);
                groupMenu.DropDownItems[1].PerformClick();
                groupMenu.HideDropDown();
                // After switching to Group2 the strip holds only "All" and the one dictionary, and
                // the current dictionary stays selected.
                Assert.Equal(2, buttons.Items.Count);
                Assert.Equal("第二辞書 - EBWin", g.Form.Text);
            }
        }

        /// <summary>
        /// Follows a link, steps back and forward through history, then toggles single-item mode,
        /// moves down and up between entries, and turns on show-all-items.
        /// </summary>
        [Fact]
        public void LinksPagesShowAllItemsAndHistory()
        {
            using (var g = new Gui(TestBook.Catalog))
            {
                g.Search("apple");
                g.ClickLink("application");
                Assert.StartsWith("application\nThe act of applying", g.DocText);
                Assert.True(g.Get<ToolStripButton>("prevButton").Enabled);
                g.Get<ToolStripButton>("prevButton").PerformClick();
                Assert.StartsWith("apple\nA round fruit", g.DocText);
                g.Get<ToolStripButton>("nextButton").PerformClick();
                Assert.StartsWith("application\n", g.DocText);
                g.Get<ToolStripSplitButton>("toolStripSplitButtonCont").PerformButtonClick();
                Assert.Equal("Single item", g.Get<ToolStripSplitButton>("toolStripSplitButtonCont").Text);
                // In single-item mode only apple's own text is shown, with nothing from the
                // entries around it.
                Assert.Equal("apple\nA round fruit of the apple tree. See also application.", g.DocText);
                g.Get<ToolStripSplitButton>("toolStripSplitButtonDown").PerformButtonClick();
                Assert.StartsWith("application\n", g.DocText);
                g.Get<ToolStripSplitButton>("toolStripSplitButtonUp").PerformButtonClick();
                Assert.StartsWith("apple\n", g.DocText);
                g.Method("Prefix");
                g.Search("app");
                // With the prefix search "app", show-all-items puts all three hits into one
                // document.
                g.Get<ToolStripSplitButton>("toolStripSplitButton1").PerformButtonClick();
                Assert.Equal("☑Show all items", g.Get<ToolStripSplitButton>("toolStripSplitButton1").Text);
                Assert.Contains("apple\nA round fruit", g.DocText);
                Assert.Contains("application\nThe act", g.DocText);
                Assert.Contains("apply\nTo put to use.", g.DocText);
            }
        }

        /// <summary>
        /// The menu button replaces the cherry result with the book's menu page in both the list
        /// and the document.
        /// </summary>
        [Fact]
        public void MenuAndCopyrightPages()
        {
            using (var g = new Gui(TestBook.Catalog))
            {
                g.Search("cherry");
                g.Get<ToolStripButton>("menuToolStripButton").PerformClick();
                Assert.Equal("Apples\nBananas", g.DocText);
                Assert.Equal(new[] { "Apples", "Bananas" }, g.Rows);
                g.List.SelectItem(1);
                Assert.StartsWith("banana\n", g.DocText);
                g.Get<ToolStripMenuItem>("copyrightToolStripMenuItem").PerformClick();
                Assert.Equal("Copyright (C) test book makers", g.DocText);
                // This test book offers no "Multi" method.
                Assert.DoesNotContain("Multi", g.Get<ToolStripComboBox>("searchMethod").Items.Cast<string>());
            }
        }

        /// <summary>
        /// Covers the window commands. Close-all empties the document area, reset-layout reopens
        /// one document for the current dictionary, tab mode reuses that single document when the
        /// dictionary changes, and the list pane moves when the window's shape changes.
        /// </summary>
        [Fact]
        public void CloseAllResetLayoutTabModeAndOrientation()
        {
            using (var g = new Gui(TestBook.Catalog, TestBook.Catalog2))
            {
                g.Search("apple");
                g.Get<ToolStripComboBox>("dictionarySelector").SelectedIndex = 2;
                g.WaitSearch();
                // Switching dictionaries while not in tab mode opens a second document.
                Assert.Equal(new[] { "テスト辞書", "第二辞書" }, g.Dock.Documents.Select(d => d.DockHandler.TabText).ToArray());
                g.Get<ToolStripMenuItem>("closeAllToolStripMenuItem").PerformClick();
                Assert.Empty(g.Dock.Documents);
                g.Get<ToolStripMenuItem>("resetLayoutToolStripMenuItem").PerformClick();
                Assert.Equal(new[] { "第二辞書" }, g.Dock.Documents.Select(d => d.DockHandler.TabText).ToArray());
                g.Get<ToolStripMenuItem>("tabModeToolStripMenuItem").PerformClick();
                g.Get<ToolStripComboBox>("dictionarySelector").SelectedIndex = 1;
                g.WaitSearch();
                // After the tab-mode click, switching back still leaves one document, now showing
                // the first dictionary's result.
                Assert.Single(g.Dock.Documents);
                Assert.StartsWith("apple\n", g.DocText);
                g.Form.ClientSize = new System.Drawing.Size(500, 680);
                // Lets the resize handlers run before the dock state is checked. A tall client
                // area (500×680) puts the list at the top, and a wide one (960×500) puts it on the
                // left.
                Application.DoEvents();
                Assert.Equal(DockState.DockTop, g.List.DockState);
                g.Form.ClientSize = new System.Drawing.Size(960, 500);
                Application.DoEvents();
                Assert.Equal(DockState.DockLeft, g.List.DockState);
            }
        }

        /// <summary>Runs EBWin4.exe as its users do; returns the process.</summary>
        static Process Start(params string[] args)
        {
            // The executable is found next to the test assembly. Arguments are joined with spaces
            // and not quoted, so none of them may contain a space.
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EBWin4.exe") + "\" " + string.Join(" ", args))
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            };
            // Makes Mono treat file paths case-insensitively, as Windows does.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(psi);
        }

        /// <summary>Waits, answering X selection requests meanwhile (the tests may own the clipboard).</summary>
        static void WaitFor(Func<bool> until) => Gui.Pump(until, 30000);

        /// <summary>
        /// Returns an empty string while the file is missing, so the WaitFor predicates can poll
        /// before the first write.
        /// </summary>
        static string Recent(string data) => File.Exists(Path.Combine(data, "recent.dat")) ? File.ReadAllText(Path.Combine(data, "recent.dat")) : "";

        /// <summary>
        /// The first instance starts with options for group, dictionary, method and word. It
        /// searches "apple" in the second dictionary. A second launch with another word must exit
        /// with code 0 after passing "banana" to the first instance, which records it while still
        /// running.
        /// </summary>
        [Fact]
        public void CommandLineChoosesAndASecondLaunchHandsItsWordOver()
        {
            string data = TestBook.NewHome();
            TestBook.Group(data, "EBPOCKET.GRP", TestBook.Catalog);
            TestBook.Group(data, "EBPOCKET1.GRP", TestBook.Catalog, TestBook.Catalog2);
            var first = Start("/G=1", "/#=1", "/M=e", "/S=apple");
            try
            {
                // The tab-separated line shows that the first instance searched apple in 第二辞.
                WaitFor(() => Recent(data).Contains("\tapple\t第二辞"));
                var second = Start("/C=x", "/S=banana");
                Assert.True(second.WaitForExit(30000));
                Assert.Equal(0, second.ExitCode);
                // The recent file must now begin with Catalog2's genMD5 value and contain banana,
                // written by the first instance.
                WaitFor(() => Recent(data).StartsWith(Bookmark.genMD5(TestBook.Catalog2)) && Recent(data).Contains("banana"));
                Assert.False(first.HasExited);
            }
            finally
            {
                // Killed in finally so a failed assertion does not leave the first instance
                // running.
                if (!first.HasExited) first.Kill();
            }
        }
    }
}
