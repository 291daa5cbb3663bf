/*
 * Dockable document tab that shows an entry's HTML in an HtmlView. It sets the view's scripting
 * object and relays its PreviewKeyDown through the pane's own event. Copy, select-all, a find box
 * and printing are built on the view's text and selection.
 */
using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace EBWin4
{
    /// <summary>A document tab showing an entry's HTML page through the browser stand-in.</summary>
    public class DocPane : DockContent
    {
        public readonly HtmlView Browser = new HtmlView { Dock = DockStyle.Fill };

        public event PreviewKeyDownEventHandler BrowserPreviewKeyDown;

        public DocPane(string title, object scripting)
        {
            TabText = title;
            Text = title;
            Browser.ObjectForScripting = scripting;
            Browser.PreviewKeyDown += (s, e) => BrowserPreviewKeyDown?.Invoke(s, e);
            Controls.Add(Browser);
        }

        /// <summary>
        /// The type name, then "|", then the tab title, e.g. "EBWin4.DocPane|apple".
        /// </summary>
        protected override string GetPersistString() => GetType().ToString() + "|" + TabText;

        public bool IsBusy() => Browser.IsBusy;

        public void Write(string html) => Browser.DocumentText = html;

        /// <summary>
        /// Only "Copy" and "SelectAll" do anything; showUI and value are ignored, and other
        /// commands are no-ops.
        /// </summary>
        public void ExecCommand(string cmd, bool showUI, object value)
        {
            if (cmd == "Copy")
            {
                // With no selection the whole text is copied; empty text leaves the clipboard as
                // it was.
                string s = Browser.SelectionLength > 0 ? Browser.SelectedText : Browser.Text;
                if (s.Length > 0) Clipboard.SetText(s);
            }
            else if (cmd == "SelectAll") Browser.SelectAll();
        }

        /// <summary>"^f" (Ctrl+F) opens the find box: each Find selects the next occurrence in the page.</summary>
        public void SendKey(string keys)
        {
            // Key strings other than "^f" are ignored.
            if (keys != "^f") return;
            var box = new TextBox { Text = Browser.SelectedText, Width = 200, Location = new System.Drawing.Point(8, 8) };
            var find = new Button { Text = "Find", Location = new System.Drawing.Point(216, 6) };
            // Each call opens a new modeless box, owned by the form that contains this pane.
            var dlg = new Form
            {
                Text = "Find", ClientSize = new System.Drawing.Size(300, 40), FormBorderStyle = FormBorderStyle.FixedToolWindow,
                AcceptButton = find, Owner = FindForm(), StartPosition = FormStartPosition.CenterParent
            };
            find.Click += (s, e) =>
            {
                if (box.Text.Length == 0) return;
                string text = Browser.Text;
                // The search starts just after the current selection, clamped to the text length.
                // Example: a selection at 10 with length 3 searches from 13.
                int from = Math.Min(Browser.SelectionStart + Browser.SelectionLength, text.Length);
                int at = text.IndexOf(box.Text, from, StringComparison.CurrentCultureIgnoreCase);
                // Nothing is found after the selection, so the search wraps to the start of the
                // text.
                if (at < 0) at = text.IndexOf(box.Text, StringComparison.CurrentCultureIgnoreCase);
                // When there is still no match, the selection stays where it was.
                if (at >= 0) Browser.Select(at, box.Text.Length);
            };
            dlg.Controls.Add(box);
            dlg.Controls.Add(find);
            dlg.Show();
        }

        public void ShowPrintDialog() => Browser.ShowPrintDialog();

        public void ShowPrintPreviewDialog() => Browser.ShowPrintPreviewDialog();
    }
}
