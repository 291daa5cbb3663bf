/*
 * Walks through the main window's remaining features end to end: each test opens a Gui over fresh
 * data, works menus, buttons, panes and dialogs as a user does, then checks what the window shows
 * and the files it writes in the data folder. Tests of persistence close the first window and open
 * another over the same folder with Gui.Restart. Dialogs go through Gui.Modal, and Mono's file and
 * print dialogs through PickFile and Flatten, which search their control trees by name or button
 * text; Drop hands files to a control as a drag-and-drop does.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace EBWin4.Tests
{
    /// <summary>The window's remaining jobs: bookmarks, recent, word book, web, dictionaries,
    /// user-dictionary items, info dialogs, edit menu, keyword history, settings, clipboard, print, tools.</summary>
    public class WindowJobTests
    {
        /// <summary>
        /// Unlike Gui.Rows, removes anything between angle brackets, non-greedily, so marked-up
        /// titles compare as plain text: '&lt;b&gt;cherry&lt;/b&gt;' gives 'cherry'.
        /// </summary>
        static string[] Rows(ListPane pane) =>
            pane.GetListView().Items.Cast<ListViewItem>().Select(i => System.Text.RegularExpressions.Regex.Replace(i.SubItems[1].Text, "<.*?>", "")).ToArray();

        [Fact]
        public void BookmarksAndRecentItemsAreKeptAndOpened()
        {
            string data;
            using (var g = new Gui(TestBook.Catalog))
            {
                data = g.Data;
                g.Search("cherry");
                // Cherry and banana are bookmarked through two different menu items while each is
                // the shown result; apple is only searched.
                g.Get<ToolStripMenuItem>("addBookmarkToolStripMenuItem2").PerformClick();
                g.Search("banana");
                g.Get<ToolStripMenuItem>("addBookmarkToolStripMenuItem").PerformClick();
                g.Search("apple");
                var marks = g.Get<ListPane>("m_BookMarkPane");
                g.Get<ToolStripSplitButton>("bookmarkToolStripSplitButton").PerformButtonClick();
                // The bookmark pane lists the newest first, banana before cherry, and the file
                // stores tab-separated fields.
                Assert.Equal(new[] { "banana", "cherry" }, marks.GetListView().Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                Assert.Contains("\tbanana\t", File.ReadAllText(Path.Combine(data, "bookmark.dat")));
                marks.SelectItem(1);
                Assert.StartsWith("cherry\nA small red fruit", g.DocText);
                var recent = g.Get<ListPane>("m_RecentPane");
                g.Get<ToolStripSplitButton>("recentToolStripSplitButton").PerformButtonClick();
                // Recent lists every shown result newest first, including apple, which was never
                // bookmarked.
                Assert.Equal(new[] { "apple", "banana", "cherry" }, Rows(recent));
                recent.SelectItem(1);
                Assert.StartsWith("banana\n", g.DocText);
            }
            using (var g = Gui.Restart(data))
            {
                var marks = g.Get<ListPane>("m_BookMarkPane");
                g.Get<ToolStripMenuItem>("bookmarkToolStripMenuItem2").PerformClick();
                // Both bookmarks, and below all three recent items, were read back from their
                // files on the new start.
                Assert.Equal(2, marks.Count());
                marks.SelectItem(0);
                // Deleting the selected item removes banana at index 0; the next menu item clears
                // the rest.
                g.Get<ToolStripMenuItem>("deleteItemToolStripMenuItem").PerformClick();
                Assert.Equal(1, marks.Count());
                Assert.StartsWith("cherry", Rows(marks)[0]);
                g.Get<ToolStripMenuItem>("deleteBookmarkToolStripMenuItem2").PerformClick();
                Assert.Equal(0, marks.Count());
                var recent = g.Get<ListPane>("m_RecentPane");
                g.Get<ToolStripMenuItem>("recentToolStripMenuItem2").PerformClick();
                Assert.Equal(3, recent.Count());
                g.Get<ToolStripMenuItem>("deleteRecentToolStripMenuItem2").PerformClick();
                Assert.Equal(0, recent.Count());
            }
            // After the second window closes, both files remain but are empty.
            Assert.Equal("", File.ReadAllText(Path.Combine(data, "bookmark.dat")));
            Assert.Equal("", File.ReadAllText(Path.Combine(data, "recent.dat")));
        }
    

        /// <summary>Drops files on a control as a drag-and-drop does.</summary>
        static void Drop(Control target, params string[] files)
        {
            // Builds drag data in the FileDrop format and calls the protected OnDragDrop, which
            // raises the control's DragDrop event without any mouse input.
            var args = new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(target, new object[] { args });
        }

        /// <summary>Picks a file in Mono's file dialog: types its name and presses the dialog's accept button.</summary>
        internal static void PickFile(Form dialog, string path)
        {
            // The dialog's controls are flattened first, since the file-name box and the buttons
            // may sit at any depth.
            var all = dialog.Controls.Cast<Control>().SelectMany(Flatten).ToList();
            // The file-name box is found by its name or else as the first editable drop-down
            // combo; the accept button by its text, with or without an accelerator.
            all.OfType<ComboBox>().First(c => c.Name == "fileNameComboBox" || c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            all.OfType<Button>().First(b => b.Text == "Open" || b.Text == "OK" || b.Text == "&Open").PerformClick();
        }

        /// <summary>
        /// Yields the control itself, then its children depth-first.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> Flatten(Control c) =>
            new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Flatten));

        [Fact]
        public void WordBookIsImportedByMenuAndDropAndSearchesAWord()
        {
            using (var g = new Gui(TestBook.Catalog))
            {
                string txt = Path.Combine(g.Data, "words.txt");
                // Each line is a word, a tab and a number; the pane shows 2 as two stars and 5 as
                // three.
                File.WriteAllText(txt, "cherry\t2\nbanana\t5\n");
                var book = g.Get<WordBookPane>("m_WordBookPane");
                book.Activate();
                Drop(book.GetListView(), txt);
                Assert.Equal(new[] { "☆☆", "☆☆☆" }, Rows(book));
                // Selecting a word-book row searches its word: the search box then holds 'banana'
                // and the document shows its entry.
                book.SelectItem(1);
                g.WaitSearch();
                Assert.Equal("banana", g.Get<ToolStripComboBox>("searchWord").Text);
                Assert.StartsWith("banana\n", g.DocText);
                string csv = Path.Combine(g.Data, "words.csv");
                File.WriteAllText(csv, "\"apple\",1\n");
                // The menu import of a CSV file replaces the list, leaving only apple with one
                // star.
                Gui.Modal(() => g.Get<ToolStripMenuItem>("importWordBookToolStripMenuItem1").PerformClick(),
                    f => f.GetType().FullName.Contains("CommonDialog"), f => PickFile(f, csv));
                Assert.Equal(new[] { "☆" }, Rows(book));
                Assert.Equal("apple", book.GetText(0));
            }
        }

        [Fact]
        public void WebDictionariesAreEditedListedAndOpenedInAWebTab()
        {
            using (var g = new Gui(TestBook.Catalog))
            {
                Gui.Modal<WebDictionaryDialog>(() => g.Get<ToolStripMenuItem>("editWebDictionariesToolStripMenuItem").PerformClick(), d =>
                {
                    // Grid columns are name, URL prefix, URL suffix, encoding and enabled, as the
                    // saved line shows: fields joined by tabs, enabled written as 1.
                    d.grid.Rows.Add("Example", "http://dictionary.invalid/search?q=", "&x=1", "utf8", true);
                    d.grid.Rows.Add("Off", "http://off.invalid/", "", "utf8", false);
                    d.grid.Rows.Add("Q&A", "http://sjis.invalid/?q=", "", "sjis", true);
                    d.DialogResult = DialogResult.OK;
                });
                Assert.Contains("Example\thttp://dictionary.invalid/search?q=\t&x=1\tutf8\t1", File.ReadAllText(Path.Combine(g.Data, "engines.dat")));
                Gui.Modal<WebDictionaryDialog>(() => g.Get<ToolStripMenuItem>("editWebDictionariesToolStripMenuItem").PerformClick(), d =>
                {
                    d.grid.Rows.Add("Dropped", "http://x.invalid/", "", "utf8", true);
                    // Rows added before Cancel are not kept, so the engine count stays at 3.
                    d.DialogResult = DialogResult.Cancel;
                });
                Assert.Equal(3, g.Get<WebDictionary>("m_webDictionary").Count());
                g.Get<ToolStripComboBox>("searchWord").Text = "りんご";
                g.Get<ToolStripSplitButton>("webToolStripSplitButton").PerformButtonClick();
                // The Web button lists only enabled engines, so 'Off' is missing.
                Assert.Equal(new[] { "Example", "Q&A" }, Rows(g.List));
                // With the condition already true, Pump only runs queued messages once before the
                // list is copied.
                Gui.Pump(() => true);
                g.Get<ToolStripMenuItem>("copyListToolStripMenuItem").PerformClick();
                // Copy List writes each row as 'Web', a tab and the engine name.
                Assert.Equal("Web\tExample\nWeb\tQ&A\n", Clipboard.GetText());
                g.List.SelectItem(0);
                var web = g.Dock.Documents.OfType<WebPane2>().Single();
                Assert.Equal("Example", web.TabText);
                // For a utf8 engine the word is percent-encoded as UTF-8 and placed between the
                // URL prefix and suffix.
                Assert.Equal("http://dictionary.invalid/search?q=%E3%82%8A%E3%82%93%E3%81%94&x=1", web.Url);
                Assert.Contains(web.Url, web.Browser.Text);
                g.List.SelectItem(1);
                // A sjis engine encodes the same word in Shift_JIS, with lower-case hex digits.
                Assert.Equal("http://sjis.invalid/?q=%82%e8%82%f1%82%b2", g.Dock.Documents.OfType<WebPane2>().Single(w => w.TabText == "Q&A").Url);
                // Choosing the Web search method lists the same enabled engines.
                g.Method("Web");
                Assert.Equal(new[] { "Example", "Q&A" }, Rows(g.List));
            }
        }
    

        static string[] Names(Gui g)
        {
            var d = g.Get<EBLibCLR.Dictionary>("mDictionary");
            // Names of the dictionaries in the window's current group, in order.
            return Enumerable.Range(0, d.GetDictionaryCount()).Select(i => d.GetDictionaryName(i)).ToArray();
        }

        [Fact]
        public void DictionariesAreAddedByMenuAndDropAndReloadedFromAFolder()
        {
            using (var g = new Gui())
            {
                // Starts from an empty group and adds the first book through the menu's file
                // dialog.
                Gui.Modal(() => g.Get<ToolStripMenuItem>("addDictionaryToolStripMenuItem").PerformClick(),
                    f => f.GetType().FullName.Contains("CommonDialog"), f => PickFile(f, TestBook.Catalog));
                Assert.Equal(new[] { "テスト辞書" }, Names(g));
                string dsl = Path.Combine(g.Data, "words.dsl");
                File.WriteAllText(dsl, "#NAME \"Words\"\r\n\r\nkiwi\r\n\ta green fruit\r\n", Encoding.Unicode);
                string ifo = Path.Combine(g.Data, "star.ifo");
                File.WriteAllText(ifo, "StarDict's dict ifo file\n");
                // One drop carries a second book, a DSL file and an .ifo file; the test pumps
                // until all four names are listed.
                Drop(g.Form, TestBook.Catalog2, dsl, ifo);
                Gui.Pump(() => Names(g).Length == 4);
                // The .ifo book is named after its file, 'star', and the DSL book after its #NAME
                // line; the DSL is imported into a .ebd beside it.
                Assert.Equal(new[] { "テスト辞書", "第二辞書", "star", "Words" }, Names(g));
                Assert.True(File.Exists(dsl + ".ebd"));
                // The dictionary toolbar holds one button more than the four books, and the group
                // file one line per book.
                Assert.Equal(5, g.Get<ToolStrip>("toolStrip2").Items.Count);
                // Selecting index 4 and searching 'kiwi' finds the imported DSL entry.
                g.Get<ToolStripComboBox>("dictionarySelector").SelectedIndex = 4;
                g.Search("kiwi");
                Assert.Contains("a green fruit", g.DocText);
                Assert.Equal(4, File.ReadAllLines(Path.Combine(g.Data, "EBPOCKET.GRP")).Length);
                // After the reload from the folder, the second book is gone and the first is read
                // from its copy under books/one, listed after star and Words.
                TestBook.CopyDir(Path.GetDirectoryName(TestBook.Catalog), Path.Combine(g.Data, "books", "one"));
                // The folder dialog is answered by pressing its OK button as it stands.
                Gui.Modal(() => g.Get<ToolStripMenuItem>("reloadDictionariesToolStripMenuItem").PerformClick(),
                    f => f.GetType().FullName.Contains("CommonDialog"), f => f.Controls.Cast<Control>().SelectMany(Flatten).OfType<Button>().First(b => b.Text == "OK").PerformClick());
                Assert.Equal(new[] { "star", "Words", "テスト辞書" }, Names(g));
                Assert.StartsWith(Path.Combine(g.Data, "books", "one"), g.Get<EBLibCLR.Dictionary>("mDictionary").GetCatalog(2));
            }
        }

        [Fact]
        public void DictionariesDialogEditsGroupsListsProfileAndTheFullTextIndex()
        {
            // A copy of the book is used because building the full-text index writes a .fts file
            // beside it.
            string book = TestBook.Copy(TestBook.Catalog);
            using (var g = new Gui(book, TestBook.Catalog2))
            {
                var d = g.Get<EBLibCLR.Dictionary>("mDictionary");
                Gui.Modal<DictionaryDialogBox>(() => g.Get<ToolStripMenuItem>("editDictionariesToolStripMenuItem").PerformClick(), dlg =>
                {
                    // Index 1 moves up to first place, so the later Set gives the short name Two
                    // to the second book.
                    dlg.dictList.SelectedIndex = 1;
                    ((Button)dlg.Controls["Up"]).PerformClick();
                    dlg.shortNameTextBox.Text = "Two";
                    ((Button)dlg.Controls["Set"]).PerformClick();
                    // Index 1 is now the copied book, whose index the Full text dialog builds;
                    // that dialog is closed once Delete becomes enabled, which marks the index as
                    // made.
                    dlg.dictList.SelectedIndex = 1;
                    Gui.Modal<FTSIndexUtil>(() => ((Button)dlg.Controls["Full text..."]).PerformClick(), fts =>
                    {
                        var make = (Button)fts.Controls["makeIndexButton"];
                        make.PerformClick();
                        Gui.Pump(() => ((Button)fts.Controls["deleteIndexButton"]).Enabled);
                        fts.Close();
                    });
                    dlg.groupTitleTextBox.Text = "Books";
                    ((Button)dlg.Controls["Rename"]).PerformClick();
                    dlg.groupTitleTextBox.Text = "Extra";
                    ((Button)dlg.Controls["Add group"]).PerformClick();
                    // The group list's fourth entry is taken as the new group Extra, which
                    // receives one book through Add.
                    dlg.groupList.SelectedIndex = 3;
                    Gui.Modal(() => ((Button)dlg.Controls["Add..."]).PerformClick(), f => f.GetType().FullName.Contains("CommonDialog"), f => PickFile(f, TestBook.Catalog));
                    dlg.DialogResult = DialogResult.OK;
                });
                Assert.Equal(new[] { "第二辞書", "テスト辞書" }, Names(g));
                Assert.Equal(new[] { "All", "Two", "テスト" }, g.Get<ToolStrip>("toolStrip2").Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray());
                // Method 10 is now offered by the indexed book at position 1, and the index file
                // sits beside the copy.
                Assert.True(d.HaveSearchMethod(1, 10));
                Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(book), "testbook.fts")));
                string groups = File.ReadAllText(Path.Combine(g.Data, "groups.dat"));
                // groups.dat pairs each group file with its title: the default group renamed Books
                // and the new one Extra.
                Assert.Contains("EBPOCKET.GRP\tBooks", groups);
                Assert.Contains("EBPOCKET3.GRP\tExtra", groups);
                Assert.Single(File.ReadAllLines(Path.Combine(g.Data, "EBPOCKET3.GRP")));
                g.Get<ToolStripComboBox>("dictionarySelector").SelectedIndex = 2;
                // 'Full text*' is the method's item text as offered; the full-text search for
                // 'yellowfruit' finds banana.
                g.Method("Full text*");
                g.Search("yellowfruit");
                Assert.Equal(new[] { "banana" }, g.Rows);
                Gui.Modal<DictionaryDialogBox>(() => g.Get<ToolStripMenuItem>("editDictionariesToolStripMenuItem").PerformClick(), dlg =>
                {
                    // Deleting the index acts at once and outlasts Cancel, while the group added
                    // before Cancel is not saved.
                    dlg.dictList.SelectedIndex = 1;
                    Gui.Modal<FTSIndexUtil>(() => ((Button)dlg.Controls["Full text..."]).PerformClick(), fts =>
                    {
                        ((Button)fts.Controls["deleteIndexButton"]).PerformClick();
                        fts.Close();
                    });
                    dlg.groupTitleTextBox.Text = "Dropped";
                    ((Button)dlg.Controls["Add group"]).PerformClick();
                    dlg.DialogResult = DialogResult.Cancel;
                });
                Assert.False(d.HaveSearchMethod(1, 10));
                Assert.DoesNotContain("Dropped", File.ReadAllText(Path.Combine(g.Data, "groups.dat")));
            }
        }

        [Fact]
        public void UserDictionaryItemsAreAddedEditedAndDeleted()
        {
            // A DSL import: its entries are ranges of the .dsl, an added item holds its own text.
            string data = TestBook.NewHome();
            string dsl = Path.Combine(data, "mine.dsl"), ebd = dsl + ".ebd";
            File.WriteAllText(dsl, "#NAME \"Mine\"\r\n\r\nlime\r\n\t[b]lime[/b] a sour fruit\r\n", Encoding.Unicode);
            var setup = TestBook.Group(data, "EBPOCKET.GRP");
            // The import gives the .ebd one entry, lime, held as a range of the .dsl; the window
            // then opens over this group.
            new EBDictUtilLib.DSLHelper(setup).ImportFromDSLText(dsl, ebd, "utf-16", "Mine", 1, 4);
            setup.AddCatalog(ebd);
            setup.SaveGroup("EBPOCKET.GRP");
            using (var g = Gui.Restart(data))
            {
                Gui.Modal<DictItemDialog>(() => g.Get<ToolStripMenuItem>("addItemToolStripMenuItem").PerformClick(), dlg =>
                {
                    // The new item is then found by 'kiwi' and shown as its word on one line and
                    // its text on the next.
                    dlg.boxes[1].Text = "kiwi";
                    dlg.boxes[3].Text = "A green fruit.";
                    dlg.boxes[4].Text = "kiwi";
                    dlg.DialogResult = DialogResult.OK;
                });
                g.Search("kiwi");
                Assert.Equal("kiwi\nA green fruit.", g.DocText);
                var ctx = g.Get<ContextMenuStrip>("resultContextMenuStrip");
                // The result list uses this context menu, whose Edit and Delete items act on the
                // current entry.
                Assert.Same(ctx, g.List.GetListView().ContextMenuStrip);
                Gui.Modal<DictItemDialog>(() => g.Get<ToolStripMenuItem>("editContextItemToolStripMenuItem").PerformClick(), dlg =>
                {
                    // The edit dialog opens filled with the stored text.
                    Assert.Equal("A green fruit.", dlg.boxes[3].Text);
                    dlg.boxes[3].Text = "A furry fruit.";
                    dlg.DialogResult = DialogResult.OK;
                });
                g.Search("kiwi");
                Assert.Equal("kiwi\nA furry fruit.", g.DocText);
                // Deleting asks for confirmation in a message box, answered OK; afterwards kiwi
                // finds nothing while the imported lime entry still shows.
                Gui.AnswerMessageBox(() => g.Get<ToolStripMenuItem>("deleteContextItemToolStripMenuItem").PerformClick(), DialogResult.OK);
                g.Search("kiwi");
                Assert.Empty(g.Rows);
                g.Search("lime");
                Assert.StartsWith("lime\nlime a sour fruit", g.DocText);
            }
        }
    

        [Fact]
        public void TagInfoBookInfoHexDumpImageAndSound()
        {
            using (var g = new Gui(TestBook.Catalog))
            {
                g.Search("banana");
                // The dialog title starts with the entry's page, and its text shows tags such as
                // KEYWORD around the headword.
                Gui.Modal<TextDialog>(() => g.Get<ToolStripMenuItem>("tagInfoToolStripMenuItem").PerformClick(), d =>
                {
                    Assert.StartsWith("Tag Info [page=", d.Text);
                    Assert.Contains("<KEYWORD>banana</KEYWORD>", d.textBox.Text);
                    d.Close();
                });
                Gui.Modal<TextDialog>(() => g.Get<ToolStripMenuItem>("bookInfoToolStripMenuItem").PerformClick(), d =>
                {
                    Assert.Equal("Book Info", d.Text);
                    Assert.Contains("title: テスト辞書", d.textBox.Text);
                    d.Close();
                });
                Gui.Modal<HexDialog>(() => g.Get<ToolStripMenuItem>("hexDumpToolStripMenuItem").PerformClick(), d =>
                {
                    var text = (TextBox)d.Controls["textBox1"];
                    string first = text.Text;
                    // The first dump line begins with an eight-digit hex address below 0x10, then
                    // ':0000'.
                    Assert.Matches("^0000000[0-9A-F]:0000 ", first);
                    var tools = (ToolStrip)d.Controls["toolStrip1"];
                    var box = (ToolStripTextBox)tools.Items["blkTextBox"];
                    // The block box must be at least 60 pixels wide to show its number.
                    Assert.True(box.TextBox.Width >= 60, "the block box is too narrow to show its number");
                    text.Focus();
                    // Next is pressed with the dump focused and fully selected, so paging must
                    // still work from that state.
                    text.SelectAll();
                    ((ToolStripButton)tools.Items["nextButton"]).PerformClick();
                    Assert.NotEqual(first, text.Text);
                    // After Next, the first dump's address equals the new block number minus one
                    // in eight hex digits: if the box reads 5, the first line began '00000004'.
                    Assert.Equal(first.Substring(0, 8), (int.Parse(box.Text) - 1).ToString("X8"));
                    d.Close();
                });
                g.ClickLink("picture");
                var view = Application.OpenForms.OfType<ImageView>().Single();
                // The image view's title gives its size, awaited as four wide by two high.
                Gui.Pump(() => view.Text == "4Wx2H");
                view.Close();
                // notify with an image request and an empty file URL still opens a view, whose
                // first menu's first item is then pressed.
                g.Form.notify("image,file://");
                view = Application.OpenForms.OfType<ImageView>().Single();
                ((ToolStripMenuItem)view.MainMenuStrip.Items[0]).DropDownItems[0].PerformClick();
                view.Close();
                g.ClickLink("sound");
                var player = g.Get<WMPLib.WindowsMediaPlayer>("mediaPlayer");
                Assert.EndsWith(".wav", player.URL);
                Assert.True(player.Playing);
                // The sound link resolves to a .wav file in the data folder's files directory,
                // which the player is playing.
                Assert.Equal(Path.Combine(g.Data, "files"), Path.GetDirectoryName(player.URL));
                string movie = Path.Combine(g.Data, "files", "clip.mp4");
                // The movie file holds sixteen zero bytes; only the dialog player's URL and
                // playing state are checked.
                File.WriteAllBytes(movie, new byte[16]);
                // notify takes a kind and a URL separated by a comma; moviePlayer opens a media
                // dialog playing that file.
                g.Form.notify("moviePlayer,file://" + movie);
                var media = Application.OpenForms.OfType<MediaDialog>().Single();
                var ax = media.Controls.OfType<AxWMPLib.AxWindowsMediaPlayer>().Single();
                Assert.True(ax.Player.Playing);
                Assert.Equal(movie, ax.URL);
                media.Close();
            }
        }

        [Fact]
        public void EditMenuInTheSearchBoxTheDocumentAndTheList()
        {
            using (var g = new Gui(TestBook.Catalog))
            {
                g.Method("Prefix");
                g.Search("app");
                var box = g.Get<ToolStripComboBox>("searchWord");
                box.ComboBox.Focus();
                // The search box must really hold focus, since the Edit menu acts on the focused
                // control.
                Gui.Pump(() => box.ComboBox.Focused);
                box.Text = "apple pie";
                // Selects 'pie' in 'apple pie', from position 6 for 3 characters.
                box.SelectionStart = 6;
                box.SelectionLength = 3;
                // Paste is checked as enabled while the Edit menu is open.
                g.Get<ToolStripMenuItem>("editToolStripMenuItem").ShowDropDown();
                Assert.True(g.Get<ToolStripMenuItem>("pasteToolStripMenuItem").Enabled);
                g.Get<ToolStripMenuItem>("editToolStripMenuItem").HideDropDown();
                g.Get<ToolStripMenuItem>("cutToolStripMenuItem").PerformClick();
                Assert.Equal("apple ", box.Text);
                Assert.Equal("pie", Clipboard.GetText());
                box.SelectionStart = 0;
                box.SelectionLength = 0;
                g.Get<ToolStripMenuItem>("pasteToolStripMenuItem").PerformClick();
                // With the caret at 0 and nothing selected, Paste inserts 'pie' in front, giving
                // 'pieapple '.
                Assert.Equal("pieapple ", box.Text);
                g.Get<ToolStripMenuItem>("selectAllToolStripMenuItem").PerformClick();
                g.Get<ToolStripMenuItem>("copyToolStripMenuItem").PerformClick();
                Assert.Equal("pieapple ", Clipboard.GetText());
                g.Doc.Browser.Focus();
                // Once focus leaves the box, Select All and Copy act on the document text.
                Gui.Pump(() => !box.ComboBox.Focused);
                g.Get<ToolStripMenuItem>("selectAllToolStripMenuItem").PerformClick();
                g.Get<ToolStripMenuItem>("copyToolStripMenuItem").PerformClick();
                Assert.StartsWith("apple\nA round fruit", Clipboard.GetText());
                g.Get<ToolStripMenuItem>("findToolStripMenuItem").PerformClick();
                // Find opens a non-modal form titled Find, which selects the first match of its
                // text in the document.
                var find = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Find");
                find.Controls.OfType<TextBox>().Single().Text = "tree";
                find.Controls.OfType<Button>().Single().PerformClick();
                find.Close();
                Assert.Equal("tree", g.Doc.Browser.SelectedText);
                g.Get<ToolStripMenuItem>("copyListToolStripMenuItem").PerformClick();
                // Copy List writes the book's short name and each title, one tab-separated row per
                // hit.
                Assert.Equal("テスト\tapple\nテスト\tapplication\nテスト\tapply\n", Clipboard.GetText());
            }
        }

        [Fact]
        public void KeywordHistoryIsKeptOpenedCopiedAndDeleted()
        {
            string data;
            using (var g = new Gui(TestBook.Catalog))
            {
                data = g.Data;
                g.Search("apple");
                g.Search("cherry");
                var box = g.Get<ToolStripComboBox>("searchWord");
                // History lists the newest keyword first.
                Assert.Equal(new[] { "cherry", "apple" }, box.Items.Cast<string>().ToArray());
            }
            using (var g = Gui.Restart(data))
            {
                var box = g.Get<ToolStripComboBox>("searchWord");
                Assert.Equal(new[] { "cherry", "apple" }, box.Items.Cast<string>().ToArray());
                Gui.Modal<TextDialog>(() => g.Get<ToolStripMenuItem>("keywordHistoryToolStripMenuItem").PerformClick(), d =>
                {
                    // The history dialog and Copy History both join keywords with CRLF.
                    Assert.Equal("cherry\r\napple", d.textBox.Text);
                    d.Close();
                });
                g.Get<ToolStripMenuItem>("copyHistoryToolStripMenuItem").PerformClick();
                Assert.Equal("cherry\r\napple", Clipboard.GetText());
                g.Get<ToolStripMenuItem>("deleteKeywordHistoryToolStripMenuItem").PerformClick();
                Assert.Empty(box.Items);
                // Deleting clears the search box's list and leaves history.txt empty.
                Assert.Equal("", File.ReadAllText(Path.Combine(data, "history.txt")));
            }
        }

        [Fact]
        public void SettingsApplyAtOnceAndOnTheNextStart()
        {
            string data;
            using (var g = new Gui(TestBook.Catalog))
            {
                data = g.Data;
                Gui.Modal<SettingsDialog>(() => g.Get<ToolStripButton>("settingsToolStripButton").PerformClick(), d =>
                {
                    // The grid edits the settings object itself; OK applies the changes to the
                    // open window at once.
                    var s = (System.Configuration.ApplicationSettingsBase)d.grid.SelectedObject;
                    s["MaxHit"] = 2;
                    s["listFontSize"] = 14f;
                    s["Orientation"] = 2;
                    // ClipboardSearch 1 makes the window search text put on the clipboard, so
                    // setting 'cherry' leads the list to show only cherry.
                    s["ClipboardSearch"] = 1;
                    d.DialogResult = DialogResult.OK;
                });
                Assert.Equal(2, g.Get<int>("m_maxHit"));
                Assert.Equal(14f, g.List.GetListView().Font.Size);
                Assert.Equal(DockState.DockTop, g.List.DockState);
                g.Method("Prefix");
                g.Search("app");
                // MaxHit 2 cuts the three prefix hits for 'app' to two rows.
                Assert.Equal(2, g.Rows.Length);
                Clipboard.SetText("cherry");
                Gui.Pump(() => g.Rows.SequenceEqual(new[] { "cherry" }));
                Gui.Modal<SettingsDialog>(() => g.Get<ToolStripMenuItem>("settingsToolStripMenuItem").PerformClick(), d =>
                {
                    ((System.Configuration.ApplicationSettingsBase)d.grid.SelectedObject)["MaxHit"] = 7;
                    d.DialogResult = DialogResult.Cancel;
                });
                // Cancel leaves the window's hit limit at 2 although 7 was written to the settings
                // object.
                Assert.Equal(2, g.Get<int>("m_maxHit"));
            }
            // Reload replaces the in-memory settings with the saved ones, so the next window sees
            // only what was saved.
            Gui.Settings.Reload();
            using (var g = Gui.Restart(data))
            {
                Assert.Equal(2, g.Get<int>("m_maxHit"));
                // The foreground colour is read back as black on the new start.
                Assert.Equal(System.Drawing.Color.Black.ToArgb(), g.Get<System.Drawing.Color>("m_fgColor").ToArgb());
                Assert.Equal(DockState.DockTop, g.List.DockState);
            }
        }

        [Fact]
        public void PrintAndPrintPreviewOfTheDocument()
        {
            using (var g = new Gui(TestBook.Catalog))
            {
                // The document's tab then bears the short name, not the dictionary's.
                Gui.Modal<DictionaryDialogBox>(() => g.Get<ToolStripMenuItem>("editDictionariesToolStripMenuItem").PerformClick(), dlg =>
                {
                    dlg.dictList.SelectedIndex = 0;
                    // The short name goes on the only book; Set stores it before OK closes the
                    // dialog.
                    dlg.shortNameTextBox.Text = "TB";
                    ((Button)dlg.Controls["Set"]).PerformClick();
                    dlg.DialogResult = DialogResult.OK;
                });
                g.Search("apple");
                Gui.Modal<PrintPreviewDialog>(() => g.Get<ToolStripMenuItem>("printPreviewToolStripMenuItem").PerformClick(), d =>
                {
                    // The preview dialog is closed only once its control holds a document.
                    Gui.Pump(() => d.PrintPreviewControl.Document != null);
                    d.Close();
                });
                Assert.Equal("TB", g.Doc.TabText);
                int pages = 0;
                Gui.Modal(() => g.Get<ToolStripMenuItem>("printToolStripMenuItem").PerformClick(), f => f.GetType().FullName.Contains("CommonDialog"), f =>
                {
                    f.Controls.Cast<Control>().SelectMany(Flatten).OfType<Button>().First(b => b.Text == "OK" || b.Text == "&Print" || b.Text == "Print").PerformClick();
                    // pages counts how often the print dialog appeared; one print action shows it
                    // once.
                    pages++;
                });
                Assert.Equal(1, pages);
            }
        }

        [Fact]
        public void ToolsGaijiMapUtilitiesAboutAndReadme()
        {
            using (var g = new Gui(TestBook.Catalog))
            {
                string uni = Path.Combine(g.Data, "testbook.uni");
                // A fixed table of bytes forms the input for the gaiji converter; the map it
                // produces is checked below.
                var bytes = new byte[] { 0, 0, 0, 1, 0xA1, 0x21, 0, 0, 0, 0, 0x26, 0x05, 0, 0, 0, 0, 0, 0, 0, 1, 0xA1, 0x21, 0, 0, 0, 0, 0x26, 0x06, 0, 0, 0, 0 };
                File.WriteAllBytes(uni, bytes);
                // The converter first asks for the file through a file dialog and then reports in
                // a message box, so the file-dialog step runs as the open action of the
                // message-box step.
                Gui.AnswerMessageBox(() =>
                    Gui.Modal(() => g.Get<ToolStripMenuItem>("logovistaGaijiConverterToolStripMenuItem").PerformClick(),
                        f => f.GetType().FullName.Contains("CommonDialog"), f => PickFile(f, uni)), DialogResult.OK);
                string map = File.ReadAllText(Path.Combine(g.Data, "GAIJI", "testbook.map"));
                // Each map line pairs a code with a Unicode code by a tab; once the map exists,
                // the apply entry's text holds ☆ at that point.
                Assert.Contains("ha121\tu2605", map);
                Assert.Contains("za121\tu2606", map);
                g.Search("apply");
                Assert.Contains("To put to use. ☆ common word.", g.DocText);
                g.Get<ToolStripMenuItem>("eBMakerToolStripMenuItem").PerformClick();
                g.Get<ToolStripMenuItem>("eBShrinkToolStripMenuItem").PerformClick();
                g.Get<ToolStripMenuItem>("rEADMEToolStripMenuItem").PerformClick();
                // After the EBMaker, EBShrink and README items, the main window is still the only
                // top-level form, so none of them left a window open.
                Assert.Single(Application.OpenForms.Cast<Form>().Where(f => f.TopLevel));
                Gui.Modal<AboutDialog>(() => g.Get<ToolStripMenuItem>("aboutEBWin2ToolStripMenuItem").PerformClick(), d =>
                {
                    // The About dialog has a single label, holding the program name and version.
                    Assert.Contains("EBWin4 Ver.", d.Controls.OfType<Label>().Single().Text);
                    d.Close();
                });
            }
        }
    }
}
