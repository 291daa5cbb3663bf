/*
 * Small WinForms dialogs built in code: a read-only text viewer, an about box, a user-dictionary
 * item editor, a web-dictionary grid editor and a settings property grid. Each builds its controls
 * in its constructor and closes through the DialogResult of its buttons. Callers read results
 * afterwards from the public controls (textBox, boxes, grid). The exception is
 * WebDictionaryDialog, which rewrites the given list itself on OK. SettingsDialog.AddOkCancel
 * supplies the right-aligned OK/Cancel row for the last two.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace EBWin4
{
    /// <summary>A read-only text (Tag Info, Book Info, keyword history).</summary>
    public class TextDialog : Form
    {
        public readonly TextBox textBox = new TextBox
        {
            Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill,
            Font = new Font(FontFamily.GenericMonospace, 9f)
        };

        public TextDialog(string text, string caption)
        {
            Text = caption;
            ClientSize = new Size(560, 400);
            ShowIcon = false;
            // Collapses CRLF to LF and then expands every LF to CRLF, because a multiline TextBox
            // breaks lines only at CRLF. Example: "a\nb\r\nc" becomes "a\r\nb\r\nc"; doing only
            // the second step would turn the existing CRLF into CR CR LF.
            textBox.Text = (text ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n");
            var close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(textBox);
            Controls.Add(close);
            // Close is both accept and cancel button, so Enter and Esc both close the dialog with
            // OK.
            AcceptButton = close;
            CancelButton = close;
        }
    }

    /// <summary>The program's name and version.</summary>
    public class AboutDialog : Form
    {
        public AboutDialog()
        {
            // Name and version come from the running assembly's metadata.
            AssemblyName name = Assembly.GetExecutingAssembly().GetName();
            Text = "About " + name.Name;
            ClientSize = new Size(320, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ShowIcon = false;
            MaximizeBox = MinimizeBox = false;
            var label = new Label
            {
                Text = name.Name + " Ver." + name.Version + "\nElectronic dictionary viewer", AutoSize = false,
                Location = new Point(12, 12), Size = new Size(296, 50)
            };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(232, 72) };
            Controls.Add(label);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }

    /// <summary>One item of a user dictionary: kanji, keyword, reserved, filter (text), heading, item.</summary>
    public class DictItemDialog : Form
    {
        /// <summary>
        /// The order matches the constructor parameters and getData; index 3 is the filter,
        /// labelled "Text".
        /// </summary>
        static readonly string[] Labels = { "Kanji", "Keyword", "Reserved", "Text", "Heading", "Item" };
        public readonly TextBox[] boxes = new TextBox[6];

        public DictItemDialog(string kanji, string keyword, string reserved, string filter, string heading, string item, int rowid)
        {
            // A negative rowid means a new item.
            Text = rowid < 0 ? "Add Item" : "Edit Item [" + rowid + "]";
            ClientSize = new Size(420, 330);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ShowIcon = false;
            string[] values = { kanji, keyword, reserved, filter, heading, item };
            int y = 12;
            for (int i = 0; i < 6; i++)
            {
                Controls.Add(new Label { Text = Labels[i], Location = new Point(12, y + 3), AutoSize = true });
                boxes[i] = new TextBox { Text = values[i] ?? "", Location = new Point(90, y), Width = 316 };
                // The filter box is 100 high, so y gets an extra 78 besides the usual 30. Example:
                // that box starts at y 102 and ends at 202, and the next row starts at 210.
                if (i == 3)
                {
                    boxes[i].Multiline = true;
                    boxes[i].ScrollBars = ScrollBars.Vertical;
                    boxes[i].Height = 100;
                    y += 78;
                }
                Controls.Add(boxes[i]);
                y += 30;
            }
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(244, y + 4) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(330, y + 4) };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Copies the box texts to the caller's variables in constructor order. It is meant to be
        /// read after ShowDialog returns OK.
        /// </summary>
        public void getData(ref string kanji, ref string keyword, ref string reserved, ref string filter, ref string heading, ref string item)
        {
            kanji = boxes[0].Text;
            keyword = boxes[1].Text;
            reserved = boxes[2].Text;
            filter = boxes[3].Text;
            heading = boxes[4].Text;
            item = boxes[5].Text;
        }
    }

    /// <summary>The web search engines in a grid; OK keeps the edits in the given list.</summary>
    public class WebDictionaryDialog : Form
    {
        /// <summary>
        /// AllowUserToAddRows shows a trailing blank row for new entries; saving skips it.
        /// </summary>
        public readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true };
        private readonly WebDictionary m_web;

        public WebDictionaryDialog(WebDictionary w)
        {
            m_web = w;
            Text = "Web Dictionaries";
            ClientSize = new Size(640, 320);
            ShowIcon = false;
            grid.Columns.Add("title", "Title");
            grid.Columns.Add("pre", "URL before the word");
            grid.Columns.Add("post", "URL after the word");
            grid.Columns.Add("encode", "Encoding (sjis, euc, utf8)");
            grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "use", HeaderText = "Use" });
            // One row per item, with values in column order.
            foreach (var i in w.Items) grid.Rows.Add(i.title, i.pre, i.post, i.encode, i.use);
            Controls.Add(grid);
            SettingsDialog.AddOkCancel(this, false);
            // The list is rewritten only when the dialog closes with OK. Cancel or the window's
            // close box leaves it untouched.
            FormClosing += (s, e) =>
            {
                if (DialogResult != DialogResult.OK) return;
                // Commits the cell still being typed in, so its value is in Cells before the rows
                // are read.
                grid.EndEdit();
                // The list is rebuilt from scratch, so the new item order is the grid's row order.
                w.Items.Clear();
                foreach (DataGridViewRow r in grid.Rows)
                {
                    // Rows without a title are dropped. Missing URLs become empty and a missing
                    // encoding becomes "utf8"; use is true only when the checkbox value is true.
                    if (r.IsNewRow || string.IsNullOrEmpty(r.Cells[0].Value as string)) continue;
                    w.Items.Add(new WebDictionary.WebDictionaryItem
                    {
                        title = (string)r.Cells[0].Value, pre = r.Cells[1].Value as string ?? "", post = r.Cells[2].Value as string ?? "",
                        encode = r.Cells[3].Value as string ?? "utf8", use = r.Cells[4].Value is bool b && b
                    });
                }
            };
        }
    }

    /// <summary>The settings (Properties.Settings) in a property grid.</summary>
    public class SettingsDialog : Form
    {
        /// <summary>
        /// Properties are listed alphabetically rather than by category.
        /// </summary>
        public readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, PropertySort = PropertySort.Alphabetical };

        public SettingsDialog(object settings)
        {
            Text = "Settings";
            ClientSize = new Size(480, 520);
            ShowIcon = false;
            // The grid writes each edit straight into the settings object. Saving or reverting is
            // left to the caller after the dialog returns.
            grid.SelectedObject = settings;
            Controls.Add(grid);
            AddOkCancel(this, true);
        }

        /// <summary>OK and Cancel at the bottom right of a dialog; Enter presses OK when accept is set.</summary>
        public static void AddOkCancel(Form dialog, bool accept)
        {
            // With right-to-left flow the first button added (Cancel) sits rightmost and OK sits
            // to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            dialog.Controls.Add(buttons);
            dialog.CancelButton = cancel;
            // WebDictionaryDialog passes false, leaving Enter to the grid.
            if (accept) dialog.AcceptButton = ok;
        }
    }
}
