/*
 * Builds a tabbed search form for the current dictionary's complex-search groups: one tab per
 * group, with up to five labelled text boxes per tab. Items that have candidate text also get a
 * ">" button, which parses that text into an owner-drawn context menu, recursing into submenus
 * through dictionary addresses. Choosing a leaf item copies its label into the text box of the
 * button last clicked, using the group and item that the button's click stored. The Search button
 * reads the selected tab's boxes, runs the dictionary's complex search with a temporary hit limit,
 * and raises RefreshEvent when anything is found. Menu items are drawn by a small markup renderer
 * that decodes entities and draws inline images.
 */
namespace EBWin4
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using EBLibCLR;

    public class ComplexSearchDialog : Form
    {
        /// <summary>
        /// Dictionary source for group titles, item titles, candidates, address lookups and the
        /// search itself.
        /// </summary>
        private Dictionary mDictionary;

        /// <summary>
        /// Dictionary number read once in prepareDialog and passed to every later dictionary call.
        /// </summary>
        private int m_dictNumber;

        /// <summary>
        /// Number of complex-search groups; when it is zero, the arrays below stay null and no tabs
        /// are built.
        /// </summary>
        private int m_nCplxGrp;

        /// <summary>
        /// Hit limit that okButton_Click restores after it raises the limit to 10000 for its
        /// search.
        /// </summary>
        private int m_maxHit;

        /// <summary>
        /// Text boxes indexed by [group, item]. Only item columns 0 to 4 are ever filled; the other
        /// cells stay null.
        /// </summary>
        private object[,] m_editBoxTable;

        /// <summary>
        /// Raw candidate text per [group, item]. It is null where the dictionary gave none, so no
        /// "&gt;" button exists there.
        /// </summary>
        private string[,] m_menuString;

        /// <summary>
        /// Rows actually built for each group, capped at 5.
        /// </summary>
        private int[] m_nGrpItems;

        /// <summary>
        /// Group of the candidate button last clicked, read by contextmenu_Click. It stays -1 until
        /// a button is pressed.
        /// </summary>
        private int m_curGrp = -1;

        private int m_curGrpItem;

        /// <summary>
        /// Multiplier applied to the vertical row spacing and the menu item height.
        /// </summary>
        private double m_dpiScale = 1;

        private IContainer components;

        private Button okButton;
        private Button cancelButton;

        private TabControl tabControl1;

        /// <summary>
        /// Raised after a complex search returns a positive hit count. The dialog itself stays
        /// open.
        /// </summary>
        public event RefreshEventHandler RefreshEvent;

        public ComplexSearchDialog(Dictionary _dictionary, int maxHit, double dpiScale)
        {
            // tabControl1 must exist before prepareDialog adds pages to it, so this call comes
            // first.
            InitializeComponent();
            this.mDictionary = _dictionary;
            m_maxHit = maxHit;
            m_dpiScale =dpiScale;
            prepareDialog();
            this.AcceptButton = this.okButton;
        }

        public delegate void RefreshEventHandler(object sender, EventArgs e);

        private void prepareDialog()
        {
            m_dictNumber = mDictionary.GetCurrentDictionaryNumber();
            m_nCplxGrp = mDictionary.ComplexCount(m_dictNumber);
            if (m_nCplxGrp == 0)
            {
                return;
            }
            // Ten item columns are allocated, although itemCount is capped at 5 below.
            m_editBoxTable = new object[m_nCplxGrp, 10];
            m_menuString = new string[m_nCplxGrp, 10];
            m_nGrpItems = new int[m_nCplxGrp];

            for (int i = 0; i < m_nCplxGrp; i++)
            {
                string text = mDictionary.ComplexTitle(m_dictNumber, i);
                if (text.Length == 0)
                {
                    // Untitled groups fall back to their one-based index, so group 0 gets the tab
                    // text "1".
                    text = (i + 1).ToString();
                }

                int itemCount = mDictionary.ComplexItemCount(m_dictNumber, i);
                if (itemCount > 5)
                {
                    // Capped at five because okButton_Click passes exactly five entries to the
                    // search.
                    itemCount = 5;
                }

                m_nGrpItems[i] = itemCount;
                TabPage tabPage = new TabPage(text);
                tabControl1.TabPages.Add(tabPage);
                for (int j = 0; j < itemCount; j++)
                {
                    string itemTitle = mDictionary.ComplexItemTitle(m_dictNumber, i, j);
                    Label label = new Label();
                    label.Text = itemTitle;
                    label.Width = 280;
                    // Each row is 48 * m_dpiScale pixels tall. For j = 2 at scale 1.25, the row
                    // starts at 120, so the label sits at y 132 and the text box and button at y
                    // 156.
                    label.Location = new Point(5, (int)(j * 48 * m_dpiScale) + 12);
                    tabPage.Controls.Add(label);
                    TextBox textBox = new TextBox();
                    textBox.Width = 280;
                    m_editBoxTable[i, j] = textBox;
                    textBox.Location = new Point(5, (int)(j * 48 * m_dpiScale) + 24 + 12);
                    tabPage.Controls.Add(textBox);
                    string candidate = mDictionary.ComplexCandidate(m_dictNumber, i, j);
                    if (candidate != null && candidate.Length > 0)
                    {
                        m_menuString[i, j] = candidate;
                        Button button = new Button();
                        button.Width = 24;
                        button.Text = ">";
                        // The group and item are encoded into the name, for example "bt1_4",
                        // because candidateButton_Click recovers them from this string.
                        button.Name = "bt" + i.ToString() + "_" + j.ToString();
                        button.Click += new EventHandler(candidateButton_Click);
                        button.Location = new Point(288, (int)(j * 48 * m_dpiScale) + 24 + 12);
                        tabPage.Controls.Add(button);
                    }
                }
            }
        }

        /// <summary>
        /// Stores which group and item the button belongs to, rebuilds that item's candidate menu
        /// from scratch, and shows it at the mouse position converted to dialog client coordinates.
        /// </summary>
        private void candidateButton_Click(object sender, EventArgs e)
        {
            string name = ((Button)sender).Name;
            // Splits the name after "bt" at its '_', so indexes of any length are read back.
            string[] indexes = name.Substring(2).Split('_');
            int group = int.Parse(indexes[0]);
            int item = int.Parse(indexes[1]);
            m_curGrp = group;
            m_curGrpItem = item;
            string menuString = m_menuString[group, item];
            if (menuString != null)
            {
                ((Button)sender).ContextMenu?.Dispose();
                ContextMenu contextMenu = new ContextMenu();
                parseMenu(contextMenu.MenuItems, menuString, null);
                ((Button)sender).ContextMenu = contextMenu;
                Point location = base.PointToClient(Control.MousePosition);
                contextMenu.Show(this, location, LeftRightAlignment.Right);
            }
        }

        /// <summary>
        /// Turns candidate markup into menu items by stripping the listed tags, then splitting on
        /// newlines into pairs: a label line followed by an address line. On recursion, htmlString
        /// holds formatted text whose lines become the Tags of the new items, in order.
        /// </summary>
        private void parseMenu(Menu.MenuItemCollection items, string menuStr, string htmlString)
        {
            StringBuilder stringBuilder = new StringBuilder(menuStr);
            stringBuilder.Replace("<BODY>", "");
            stringBuilder.Replace("</BODY>", "");
            stringBuilder.Replace("<BR>", "");
            stringBuilder.Replace("<MENU>", "");
            stringBuilder.Replace("]>", "");
            // This replacement, together with the "]>" removal, leaves the address on its own line
            // after each label.
            stringBuilder.Replace("</MENU[", "\n");
            stringBuilder.Replace("\r", "");
            string[] lines = stringBuilder.ToString().Split(new string[]
            {
                "\n"
            }, StringSplitOptions.None);
            string[] htmlLines = null;
            if (htmlString != null)
            {
                htmlLines = htmlString.Split(new string[]
                {
                    "\n"
                }, StringSplitOptions.None);
            }
            string[] labels = new string[lines.Length];
            int count = 0;
            int htmlLine = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                // The first empty line ends parsing; a trailing newline produces one, so nothing
                // after it is read.
                if (lines[i].Length == 0)
                {
                    break;
                }

                MenuItem menuItem = new MenuItem();
                menuItem.MeasureItem += new MeasureItemEventHandler(MenuItem_MeasureItem);
                menuItem.DrawItem += new DrawItemEventHandler(MenuItem_DrawItem);
                menuItem.OwnerDraw = true;
                menuItem.Text = lines[i];
                menuItem.Click += new EventHandler(contextmenu_Click);
                labels[count] = lines[i];
                i++;
                // Characters 0 to 7 parse as a hex page and characters 9 to 12 as a hex offset.
                // For example, "00000010" gives page 16 and "01F0" gives offset 496.
                int page = Convert.ToInt32(lines[i].Substring(0, 8), 16);
                int offset = Convert.ToInt32(lines[i].Substring(9, 4), 16);
                // A page of zero means the item has no submenu; any positive page is fetched and
                // parsed recursively as this item's children.
                if (page > 0)
                {
                    string rawTextByAddr = mDictionary.GetRawTextByAddr(m_dictNumber, page, offset);
                    if (rawTextByAddr != null && rawTextByAddr.Length > 0)
                    {
                        string textByAddr = mDictionary.GetTextByAddr(m_dictNumber, (uint)page, offset);
                        if (rawTextByAddr != null && rawTextByAddr.Length > 0)
                        {
                            parseMenu(menuItem.MenuItems, rawTextByAddr, textByAddr);
                        }
                    }
                }

                if (htmlLines != null && htmlLine < htmlLines.Length)
                {
                    // The Tag holds formatted text, which MenuItem_DrawItem draws in preference to
                    // the plain label.
                    menuItem.Tag = htmlLines[htmlLine++];
                }

                items.Add(menuItem);
                count++;
            }
        }

        private void MenuItem_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            string text = ((MenuItem)sender).Text;
            StringFormat stringFormat = new StringFormat();
            // The width is the measured label plus 30 pixels of padding. The height is 19 pixels
            // scaled, so a scale of 1.5 gives 28.
            e.ItemWidth = (int)e.Graphics.MeasureString(text, SystemInformation.MenuFont, int.MaxValue, stringFormat).Width + 30;
            stringFormat.Dispose();
            e.ItemHeight = (int)(19 * m_dpiScale);
        }

        /// <summary>
        /// Fills the background in highlight or menu colour, then renders the Tag markup (or the
        /// plain Text) through doDrawSubItem. A shortcut, if shown, is drawn 24 pixels in from the
        /// right edge.
        /// </summary>
        private void MenuItem_DrawItem(object sender, DrawItemEventArgs e)
        {
            MenuItem menuItem = (MenuItem)sender;
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
            } 
            else
            {
                e.Graphics.FillRectangle(SystemBrushes.Menu, e.Bounds);
            }

            SolidBrush solidBrush;
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                solidBrush = new SolidBrush(SystemColors.HighlightText);
            } 
            else
            {
                solidBrush = new SolidBrush(SystemColors.MenuText);
            }

            StringFormat stringFormat = new StringFormat();
            if (menuItem.Tag != null)
            {
                doDrawSubItem((string)menuItem.Tag, e, solidBrush, stringFormat);
            } 
            else
            {
                doDrawSubItem(menuItem.Text, e, solidBrush, stringFormat);
            }

            // Vertical offset that centres the menu font in the item bounds, used only for the
            // shortcut text.
            int textTop = (e.Bounds.Height - SystemInformation.MenuFont.Height) / 2;
            if (menuItem.ShowShortcut && menuItem.Shortcut != Shortcut.None)
            {
                string text = TypeDescriptor.GetConverter(typeof(Keys)).ConvertToString((Keys)menuItem.Shortcut);
                int shortcutWidth = (int)e.Graphics.MeasureString(text, SystemInformation.MenuFont, int.MaxValue, stringFormat).Width;
                e.Graphics.DrawString(text, SystemInformation.MenuFont, solidBrush, e.Bounds.Right - shortcutWidth - 24, e.Bounds.Top + textTop, stringFormat);
            }

            solidBrush.Dispose();
            stringFormat.Dispose();
        }

        /// <summary>
        /// Renders one line of simple markup left to right. Plain characters collect in a buffer
        /// that is flushed whenever a tag starts, and each flush moves bounds.X by the measured
        /// text width minus 2. Inline &lt;img&gt; tags are drawn as bitmaps; all other tags are
        /// skipped.
        /// </summary>
        private void doDrawSubItem(string source, DrawItemEventArgs e, Brush brush, StringFormat drawFormat)
        {
            StringBuilder stringBuilder = new StringBuilder();
            RectangleF bounds = e.Bounds;
            // The width is widened to 1000 so the drawn text is not wrapped or clipped to the menu
            // item's own width.
            bounds.Width = 1000f;
            int i;
            int count = 0;
            for (i = 0; i < source.Length; i++)
            {
                char c = source[i];
                if (c != '<')
                {
                    if (c != '&')
                    {
                        stringBuilder.Append(c);
                        count++;
                        // At most 65 plain characters are kept before rendering stops; decoded
                        // entities do not count toward this limit.
                        if (count > 64)
                        {
                            break;
                        }

                        continue;
                    } 
                    else
                    {
                        if (string.CompareOrdinal(source, i, "&lt;", 0, 4) == 0)
                        {
                            stringBuilder.Append("<");
                            // This skips the rest of the entity; the loop's i++ then steps past
                            // its final character.
                            i += 3;
                            continue;
                        }

                        if (string.CompareOrdinal(source, i, "&gt;", 0, 4) == 0)
                        {
                            stringBuilder.Append(">");
                            i += 3;
                            continue;
                        }

                        if (string.CompareOrdinal(source, i, "&amp;", 0, 5) == 0)
                        {
                            stringBuilder.Append("&");
                            i += 4;
                            continue;
                        }

                        // A numeric reference such as "&#12354;" parses the decimal digits up to
                        // ';' as a code point. i lands on the ';', which the loop increment then
                        // passes.
                        if (string.CompareOrdinal(source, i, "&#", 0, 2) == 0)
                        {
                            int semicolon = source.Substring(i + 2).IndexOf(';');
                            string text = char.ConvertFromUtf32(int.Parse(source.Substring(i + 2, semicolon)));
                            stringBuilder.Append(text);
                            i += semicolon + 2;
                            continue;
                        }

                        stringBuilder.Append(c);
                        count++;
                        if (count > 64)
                        {
                            break;
                        }

                        continue;
                    }
                }

                if (stringBuilder.Length > 0)
                {
                    e.Graphics.DrawString(stringBuilder.ToString(), SystemInformation.MenuFont, brush, bounds, drawFormat);
                    SizeF size = e.Graphics.MeasureString(stringBuilder.ToString(), SystemInformation.MenuFont, 1000, drawFormat);
                    bounds.X += size.Width - 2f;
                    stringBuilder.Length = 0;
                    stringBuilder.Clear();
                }

                // tagEnd is relative to i, so i += tagEnd below lands on '>' and the loop
                // increment resumes after the tag.
                int tagEnd = source.Substring(i).IndexOf('>');
                if (source.Substring(i, 4).CompareTo("<img") == 0)
                {
                    string tag = source.Substring(i, tagEnd + 1);
                    // The image's declared width moves the drawing position on, so text after it
                    // is not overlapped.
                    bounds.X += drawGaijiBMP(tag, e, bounds);
                }

                i += tagEnd;
            }

            if (stringBuilder.Length > 0)
            {
                e.Graphics.DrawString(stringBuilder.ToString(), SystemInformation.MenuFont, brush, bounds, drawFormat);
            }
        }

        /// <summary>
        /// Scans an &lt;img .../&gt; tag for height="", width="" and src="" values, draws the file
        /// at rect's top-left at that size, and returns the width. The width is returned even when
        /// the image fails to load, so layout still advances.
        /// </summary>
        private float drawGaijiBMP(string source, DrawItemEventArgs e, RectangleF rect)
        {
            int height = 0;
            int width = 0;
            string filename = null;
            int quote;
            int i;
            for (i = 0; i < source.Length; i++)
            {
                if (source.Substring(i, 2).CompareTo("/>") == 0)
                {
                    break;
                }

                if (source.Substring(i, 4).CompareTo("<img") == 0)
                {
                    i += 4;
                    continue;
                }

                if (source.Substring(i, 7).CompareTo("height=") == 0)
                {
                    // Steps over the seven characters of the attribute name plus the opening
                    // quote; the value runs up to the next quote.
                    i += 8;
                    quote = source.Substring(i).IndexOf('"');
                    height = int.Parse(source.Substring(i, quote));
                    i += quote;
                    continue;
                }

                if (source.Substring(i, 6).CompareTo("width=") == 0)
                {
                    i += 7;
                    quote = source.Substring(i).IndexOf('"');
                    width = int.Parse(source.Substring(i, quote));
                    i += quote;
                    continue;
                }

                if (source.Substring(i, 4).CompareTo("src=") == 0)
                {
                    i += 5;
                    quote = source.Substring(i).IndexOf('"');
                    // The first seven characters of the src value are dropped before it is used as
                    // a file name.
                    filename = source.Substring(i + 7, quote - 7);
                    i += quote;
                    continue;
                }
            }

            if (filename != null)
            {
                try
                {
                    Image image = Image.FromFile(filename);
                    e.Graphics.DrawImage(image, rect.X, rect.Y, width, height);
                    image.Dispose();
                }
                catch
                {
                    return width;
                }
            }

            return width;
        }

        /// <summary>
        /// Items with children only open their submenu. A leaf copies its label Text (not its Tag)
        /// into the text box recorded by candidateButton_Click, so that click must come first.
        /// </summary>
        private void contextmenu_Click(object sender, EventArgs e)
        {
            MenuItem menuItem = (MenuItem)sender;
            if (menuItem.MenuItems.Count > 0)
            {
                return;
            }

            string text = menuItem.Text;
            object obj = m_editBoxTable[m_curGrp, m_curGrpItem];
            if (obj != null)
            {
                TextBox textBox = (TextBox)obj;
                textBox.Text = text;
            }
        }

        /// <summary>
        /// Collects the trimmed text of each built row on the selected tab into entry1 to entry5;
        /// rows that were not built stay empty strings.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            int selectedIndex = tabControl1.SelectedIndex;
            if (selectedIndex == -1)
            {
                return;
            }

            string entry1 = "";
            string entry2 = "";
            string entry3 = "";
            string entry4 = "";
            string entry5 = "";
            int itemCount = m_nGrpItems[selectedIndex];
            for (int i = 0; i < itemCount; i++)
            {
                switch (i)
                {
                    case 0:
                        {
                            object obj = m_editBoxTable[selectedIndex, i];
                            if (obj != null)
                            {
                                TextBox textBox = (TextBox)obj;
                                entry1 = textBox.Text.Trim();
                            }

                            break;
                        }
                    case 1:
                        {
                            object obj = m_editBoxTable[selectedIndex, i];
                            if (obj != null)
                            {
                                TextBox textBox = (TextBox)obj;
                                entry2 = textBox.Text.Trim();
                            }

                            break;
                        }
                    case 2:
                        {
                            object obj = m_editBoxTable[selectedIndex, i];
                            if (obj != null)
                            {
                                TextBox textBox = (TextBox)obj;
                                entry3 = textBox.Text.Trim();
                            }

                            break;
                        }
                    case 3:
                        {
                            object obj = m_editBoxTable[selectedIndex, i];
                            if (obj != null)
                            {
                                TextBox textBox = (TextBox)obj;
                                entry4 = textBox.Text.Trim();
                            }

                            break;
                        }
                    case 4:
                        {
                            object obj = m_editBoxTable[selectedIndex, i];
                            if (obj != null)
                            {
                                TextBox textBox = (TextBox)obj;
                                entry5 = textBox.Text.Trim();
                            }

                            break;
                        }
                }
            }

            // The search runs only if at least one box is non-empty, so an all-blank form does
            // nothing.
            if (entry1.Length > 0 || entry2.Length > 0 || entry3.Length > 0 || entry4.Length > 0 || entry5.Length > 0)
            {
                // The hit limit is raised and incremental search is set to 0 for this query only.
                // The limit is reset to m_maxHit afterwards, whatever the result.
                mDictionary.SetMaxHit(10000);
                mDictionary.SetIncrementalSearch(0);
                if (mDictionary.ComplexSearch(m_dictNumber, selectedIndex, entry1, entry2, entry3, entry4, entry5) > 0)
                {
                    this.RefreshEvent.Invoke(this, new EventArgs());
                }

                mDictionary.SetMaxHit(m_maxHit);
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Closes with a Cancel result. The Search button sets no result and leaves the dialog
            // open.
            DialogResult = DialogResult.Cancel;
            Close();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixed layout: a 330x292 tab area with Search and Cancel buttons below it. Scaling is
        /// font-based, from a 6x12 base.
        /// </summary>
        private void InitializeComponent()
        {
            tabControl1 = new TabControl();
            okButton = new Button();
            cancelButton = new Button();
            SuspendLayout();
            tabControl1.Location = new Point(1, 1);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(330, 292);
            tabControl1.TabIndex = 0;
            okButton.Location = new Point(176, 296);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 1;
            okButton.Text = "Search";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += okButton_Click;
            cancelButton.Location = new Point(256, 296);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 2;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += cancelButton_Click;
            AutoScaleDimensions = new SizeF(6f, 12f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(332, 323);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            Controls.Add(tabControl1);
            Name = "ComplexSearchDialog";
            ShowIcon = false;
            Text = "Complex Search";
            ResumeLayout(false);
        }
    }
}
