/*
 * Builds the docking layout, loads and applies the user settings, and runs dictionary searches on
 * a background worker. CreateStandardControls makes the panes first. CreateLayout then either
 * restores them from the saved XML through GetContentFromPersistString, which maps each saved
 * entry back onto those same instances, or docks them in the default arrangement. LoadSettings
 * copies Properties.Settings.Default into the m_* fields, and DoSettings reruns it and reapplies
 * fonts, colours and orientation. DoSearch hands the trimmed, alternate-converted key to
 * g_searchWorker, whose thread calls back to searchDone through Invoke; a search asked for while
 * one runs waits in m_pendingSearch until runPendingSearch starts it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EBLib;
using WeifenLuo.WinFormsUI.Docking;

namespace EBWin4
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Key of a search asked for while g_searchWorker was busy, or null when none waits. Only
        /// the latest request is kept, because each DoSearch overwrites it. While it is set,
        /// searchDone leaves the list alone.
        /// </summary>
        private string m_pendingSearch;

        //
        // 画面部品・レイアウト
        //

        /// <summary>The list, bookmark, recent and word-book panes, the first document and the
        /// multi-search pane, hooked to their handlers; they are docked by CreateLayout.</summary>
        private void CreateStandardControls()
        {
            m_ListPane = new ListPane("List");
            m_ListPane.SelectListItem += SelectListItem;
            m_ListPane.PreviewKeyDown += listView1_PreviewKeyDown;
            m_BookMarkPane = new ListPane("Bookmark");
            m_BookMarkPane.SelectListItem += SelectBookMark;
            // The bookmark and recent lists are refilled each time their pane becomes visible, so
            // a hidden pane is not kept up to date.
            m_BookMarkPane.VisibleChanged += (s, e) => { if (m_BookMarkPane.Visible) showBookmarks(); };
            m_RecentPane = new ListPane("Recent");
            m_RecentPane.SelectListItem += SelectRecent;
            m_RecentPane.VisibleChanged += (s, e) => { if (m_RecentPane.Visible) showRecentItems(); };
            m_WordBookPane = new WordBookPane("WordBook");
            m_WordBookPane.SelectListItem += SelectWordBook;
            // Drops onto the word-book list go through the same handlers as drops onto the form.
            m_WordBookPane.GetListView().DragEnter += Form1_DragEnter;
            m_WordBookPane.GetListView().DragDrop += Form1_DragDrop;
            m_ComplexPane = new ComplexSearchPane();
            // Only the first document is made here; further DocPanes come from
            // GetContentFromPersistString or CreateNewDocument.
            m_DocPane = CreateNewDocument("Dict");
        }

        /// <summary>
        /// Deserialisation callback for the dock layout. It maps each saved persist string back to
        /// an existing pane, so restoring creates no duplicate list panes. List panes match on type
        /// name, '|' and tab text, and the multi-search pane matches on its type name alone. A
        /// string of DocPane's type name, '|' and "Dict" yields the title "Dict". The first such
        /// string reuses m_DocPane while it is still undocked, and each later one gets a new
        /// DocPane. Any other string returns null.
        /// </summary>
        private IDockContent GetContentFromPersistString(string persistString)
        {
            foreach (ListPane pane in new[] { m_ListPane, m_BookMarkPane, m_RecentPane, m_WordBookPane })
            {
                if (persistString == pane.GetType().ToString() + "|" + pane.TabText) return pane;
            }
            if (persistString == typeof(ComplexSearchPane).ToString()) return m_ComplexPane;
            string docPrefix = typeof(DocPane).ToString() + "|";
            if (persistString.StartsWith(docPrefix))
            {
                string title = persistString.Substring(docPrefix.Length);
                if (m_DocPane != null && m_DocPane.DockPanel == null)
                {
                    m_DocPane.TabText = title;
                    return m_DocPane;
                }
                return CreateNewDocument(title);
            }
            return null;
        }

        /// <summary>The saved layout (DockPanel.config) when there is one, else the default.</summary>
        private void CreateLayout()
        {
            if (File.Exists(m_configFile))
            {
                try
                {
                    dockPanel1.LoadFromXml(m_configFile, m_deserializeDockContent);
                }
                catch (Exception)
                {
                    // A layout that fails to load is undone by taking every content out of the
                    // panel, so the check below finds the list pane undocked and builds the
                    // default layout.
                    foreach (var c in dockPanel1.Contents.ToArray()) c.DockHandler.DockPanel = null;
                }
            }
            // The list pane serves as the marker: if the saved layout did not place it, the whole
            // default layout is built instead.
            if (m_ListPane.DockPanel == null)
            {
                DoResetLayout();
                return;
            }
            // Panes the saved layout did not place are added as tabs beside the list pane, and the
            // document pane goes into the document area.
            foreach (ListPane pane in new[] { m_BookMarkPane, m_RecentPane, m_WordBookPane })
            {
                if (pane.DockPanel == null) pane.Show(m_ListPane.Pane, null);
            }
            if (m_DocPane.DockPanel == null) m_DocPane.Show(dockPanel1, DockState.Document);
            // Activating the list first and the document last leaves the document pane active.
            m_ListPane.Activate();
            m_DocPane.Activate();
        }

        /// <summary>
        /// Default arrangement: the list docked left, with bookmark, recent and word-book as tabs
        /// in the same pane, and the document pane in the document area.
        /// </summary>
        private void DoResetLayout()
        {
            m_ListPane.Show(dockPanel1, DockState.DockLeft);
            m_BookMarkPane.Show(m_ListPane.Pane, null);
            m_RecentPane.Show(m_ListPane.Pane, null);
            m_WordBookPane.Show(m_ListPane.Pane, null);
            m_ListPane.Activate();
            m_DocPane.Show(dockPanel1, DockState.Document);
            resetOrientation();
        }

        private IDockContent FindDocument(string tabText)
        {
            return dockPanel1.Documents.FirstOrDefault(d => d is DocPane && d.DockHandler.TabText == tabText);
        }

        private DocPane CreateNewDocument(string tabText)
        {
            var doc = new DocPane(tabText, this);
            doc.BrowserPreviewKeyDown += webBrowser1_PreviewKeyDown;
            return doc;
        }

        /// <summary>
        /// Web panes are matched by URL, so an already open page can be found again.
        /// </summary>
        private IDockContent FindWebPage(string url)
        {
            return dockPanel1.Documents.FirstOrDefault(d => d is WebPane2 && ((WebPane2)d).Url == url);
        }

        private WebPane2 CreateNewWebPage(string title)
        {
            return new WebPane2(title);
        }

        private void CloseAllDocuments()
        {
            // ToArray copies the documents because closing one changes the collection being
            // enumerated. m_DocPane is cleared before its pane closes.
            foreach (IDockContent doc in dockPanel1.Documents.ToArray())
            {
                if (doc == m_DocPane) m_DocPane = null;
                doc.DockHandler.Close();
            }
        }

        /// <summary>
        /// Effective horizontal DPI of the screen showing the form, divided by 96; for example, 144
        /// dpi gives 1.5.
        /// </summary>
        private double GetDPIScale()
        {
            uint dpiX, dpiY;
            ScreenExtensions.GetDpi(Screen.FromControl(this), DpiType.Effective, out dpiX, out dpiY);
            return dpiX / 96.0;
        }

        /// <summary>
        /// Resizes a 16-pixel image by the scale, truncating: 1.5 gives 24 x 24, and 1.3 gives 20 x
        /// 20 (20.8 cut down). A null image gives null.
        /// </summary>
        private static Image GetImageStretchedDPI(Image img, double scale)
        {
            if (img == null) return null;
            return new Bitmap(img, (int)(16 * scale), (int)(16 * scale));
        }

        //
        // 設定
        //

        /// <summary>The settings into the m_* fields, and the data folder's files.</summary>
        private void LoadSettings()
        {
            var s = Properties.Settings.Default;
            // An empty DictionaryPath keeps the path already held instead of overwriting it; every
            // other setting is copied as is.
            if (s.DictionaryPath.Length > 0) m_strDictinaryPath = s.DictionaryPath;
            m_strDictinaryPath2 = s.DictionaryPath2;
            m_maxHit = s.MaxHit;
            m_ContinuousMode = s.ContinuousMode;
            m_Romakana = s.Romakana;
            m_wordInflect = s.WordInflect;
            m_unaccentedString = s.UnaccentedString;
            m_PDicPhonetic = s.PDicPhonetic;
            m_UseUnicode = s.UseUnicode;
            m_Highlight = s.Highlight;
            m_Wikipedia = s.Wikipedia;
            m_showAllItems = s.ShowAllItems;
            m_clipboardSearch = s.ClipboardSearch;
            m_titleLen = s.TitleLen;
            m_fontSize = s.FontSize;
            m_fontName = s.FontName;
            m_latinFontName = s.LatinFontName;
            m_vfontName = s.VFontName;
            m_EBGfontName = s.EBGFontName;
            m_EBXACfontName = s.EBXACFontName;
            m_listFontName = s.listFontName;
            m_listFontSize = s.listFontSize;
            m_fgColor = s.FgColor;
            m_bgColor = s.BgColor;
            m_highlightColor = s.HighlightColor;
            m_titleColor = s.TitleColor;
            m_linkColor = s.LinkColor;
            m_tasktray = s.TaskTray;
            m_useWMP = s.UseWMP;
            m_MultiInstance = s.MultiInstance;
            m_separator = s.Separator;
            m_multiTab = s.MultiTab;
            m_tabTextLen = s.TabTextLen;
            m_LineGap = s.LineGap;
            m_Orientation = s.Orientation;

            m_alternateIni.Load(Path.Combine(m_strDataPath, "alternate.ini"));
            m_groups.Load(Path.Combine(m_strDataPath, "groups.dat"));
            m_bookmark.Load(Path.Combine(m_strDataPath, "bookmark.dat"));
            m_recent.Load(Path.Combine(m_strDataPath, "recent.dat"));
            m_webDictionary.Load(Path.Combine(m_strDataPath, "engines.dat"));
            // Items are cleared first because DoSettings calls this again. Blank lines in
            // history.txt are skipped, and the file's order becomes the item order, newest first
            // as addSearchWordList keeps it.
            searchWord.Items.Clear();
            string history = Path.Combine(m_strDataPath, "history.txt");
            if (File.Exists(history))
            {
                searchWord.Items.AddRange(File.ReadAllLines(history, Encoding.UTF8).Where(l => l.Length > 0).ToArray());
            }
        }

        /// <summary>The settings dialog: OK saves the settings and applies them at once.</summary>
        private void DoSettings()
        {
            // The dialog works on the shared settings object, so any result other than OK reloads
            // the stored values to discard the edits.
            using (var dlg = new SettingsDialog(Properties.Settings.Default))
            {
                dlg.Owner = this;
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    Properties.Settings.Default.Reload();
                    return;
                }
            }
            // The settings are saved first and then reloaded into the fields, because every step
            // below reads the freshly loaded m_* values.
            Properties.Settings.Default.Save();
            LoadSettings();
            if (m_strDictinaryPath != null && m_strDictinaryPath.Length > 0) mDictionary.SetDictionaryPath(m_strDictinaryPath);
            foreach (ListPane pane in new[] { m_ListPane, m_BookMarkPane, m_RecentPane, m_WordBookPane })
            {
                pane.SetFont(m_listFontName, m_listFontSize);
                pane.SetColor(m_fgColor, m_bgColor);
            }
            listFont = new Font(m_listFontName, m_listFontSize);
            tabModeToolStripMenuItem.Checked = m_multiTab;
            resetOrientation();
            // The last definition is redrawn so font, colour and spacing changes show at once;
            // this is skipped when nothing has been displayed yet.
            if (last_definition.Length > 0) writeHtml(last_definition, last_ebtype);
        }

        //
        // 検索
        //

        /// <summary>Searches the word with the current method and options on the background worker;
        /// the list is filled on the UI thread when it ends.</summary>
        private void DoSearch(string word, bool incremental, bool fromLink)
        {
            // The trimmed word may be replaced by its alternate.ini conversion. Keys that are
            // empty or at least MAX_SEARCH_STRLEN long are dropped.
            string key = word.Trim();
            string alt = m_alternateIni.Convert(key);
            if (alt != null) key = alt;
            if (key.Length == 0 || key.Length >= MAX_SEARCH_STRLEN) return;
            // The history gets the trimmed word as typed, not the converted key. Incremental
            // searches are left out, so keystrokes do not flood the history.
            if (!incremental) addSearchWordList(word.Trim());
            stopSound();
            if (g_searchWorker.IsBusy)
            {
                // The running search is stopped; this one starts when it has ended.
                m_pendingSearch = key;
                mDictionary.Stop();
                return;
            }
            mDictionary.SelectSearchMethod(m_searchMethod);
            mDictionary.SetSearchAllDict(m_SearchAllDict);
            mDictionary.SetIncrementalSearch(m_IncrementalSearch);
            mDictionary.SetRomakana(m_Romakana);
            mDictionary.SetWordInflect(m_wordInflect);
            mDictionary.SetUnaccentedString(m_unaccentedString);
            mDictionary.SetMaxHit(m_maxHit);
            statusMessage.Text = "Searching : " + key;
            // g_echoTimer reports progress through echoCallback until searchDone stops it.
            g_echoTimer.Start();
            g_searchWorker.RunWorkerAsync(key);
        }

        /// <summary>
        /// Runs on the worker thread. Invoke marshals searchDone to the UI thread and blocks here
        /// until the list is filled.
        /// </summary>
        private void DoSearchAsync(object sender, DoWorkEventArgs e)
        {
            mDictionary.SearchWord((string)e.Argument);
            Invoke(new ShowResultDelegate(searchDone));
        }

        /// <summary>The results in the list, the first one shown.</summary>
        private void searchDone()
        {
            // The progress display ends whether or not the results are shown.
            g_echoTimer.Stop();
            // A newer search was asked for: it runs when this one has ended (runPendingSearch).
            if (m_pendingSearch != null) return;
            // While a word is typed for incremental search, the box keeps the focus.
            bool typing = m_IncrementalSearch == 1 && searchWord.Focused;
            showSearchResult();
            // Selecting row 0 shows the first hit; with no hits nothing is selected.
            if (m_ListPane.Count() > 0)
            {
                m_ListPane.SelectItem(0);
            }
            if (typing)
            {
                searchWord.Focus();
                searchWord.SelectionStart = searchWord.Text.Length;
            }
        }

        /// <summary>Starts the search asked for while the last one ran.</summary>
        private void runPendingSearch(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs once the worker has finished, so RunWorkerAsync can start it again. The field
            // is cleared before starting, so a newer request can be parked while this one runs.
            if (m_pendingSearch == null) return;
            string key = m_pendingSearch;
            m_pendingSearch = null;
            statusMessage.Text = "Searching : " + key;
            g_searchWorker.RunWorkerAsync(key);
        }

        private void echoCallback(object sender, EventArgs e)
        {
            // Timer tick that shows the search progress as a percentage, for example "42%".
            statusMessage.Text = mDictionary.getPercent().ToString() + "%";
        }

        /// <summary>
        /// Rebuilds the result list from the dictionary's current hits; the multi-search pane's
        /// refresh calls it as well. SelectItem(i) moves the dictionary's cursor, so the getters
        /// after it read hit i.
        /// </summary>
        private void showSearchResult()
        {
            m_listType = LIST_SEARCH_RESULT;
            m_ListPane.SetContextMenuStrip(resultContextMenuStrip);
            int count = mDictionary.GetCount();
            var items = new List<ListViewItem>();
            for (int i = 0; i < count; i++)
            {
                mDictionary.SelectItem(i);
                int dictNo = mDictionary.GetDictionaryNumber();
                string name = mDictionary.GetShortName(dictNo);
                // The label is the short name, or else the full name with full-width spaces
                // removed. It is then cut to m_titleLen characters, so with m_titleLen 4 a
                // 6-character name keeps its first 4.
                if (name.Length == 0)
                {
                    name = mDictionary.GetDictionaryName(dictNo).Replace("　", "");
                }
                if (name.Length > m_titleLen)
                {
                    name = name.Substring(0, m_titleLen);
                }
                items.Add(new ListViewItem(new[] { name, mDictionary.GetTitle() }));
            }
            m_ListPane.AddRange(items.ToArray());
            if (!m_ListPane.Visible)
            {
                m_ListPane.Activate();
            }
            statusMessage.Text = count.ToString();
        }

        //
        // 検索語の履歴
        //

        private void addSearchWordList(string word)
        {
            // Puts the word at the top of the history. A word already first changes nothing and
            // causes no save. A word found lower down is removed before it is inserted, so there
            // are no duplicates. The box text is put back after the list change so what was typed
            // stays, and each change rewrites history.txt.
            if (word.Length == 0) return;
            int i = searchWord.Items.IndexOf(word);
            if (i == 0) return;
            string text = searchWord.Text;
            if (i > 0) searchWord.Items.RemoveAt(i);
            searchWord.Items.Insert(0, word);
            searchWord.Text = text;
            SaveHistory();
        }

        private void SaveHistory()
        {
            // Written as UTF-8 without a byte-order mark; LoadSettings reads it back as UTF-8 and
            // skips blank lines.
            File.WriteAllLines(Path.Combine(m_strDataPath, "history.txt"), searchWord.Items.Cast<object>().Select(o => o.ToString()).ToArray(), new UTF8Encoding(false));
        }

        /// <summary>
        /// History joined with CRLF, shared by the history dialog and the clipboard copy.
        /// </summary>
        private string HistoryText() => string.Join("\r\n", searchWord.Items.Cast<object>().Select(o => o.ToString()).ToArray());

        private void OpenHistory()
        {
            using (var dlg = new TextDialog(HistoryText(), "Keyword History"))
            {
                dlg.Owner = this;
                dlg.ShowDialog();
            }
        }

        private void CopyHistory()
        {
            // An empty history leaves the clipboard untouched.
            if (searchWord.Items.Count > 0)
            {
                Clipboard.SetText(HistoryText());
            }
        }
    }
}
