/*
 * Handles navigation within and out of dictionary text: link commands from the displayed document,
 * back and forward history, bookmarks, recent items, the word book, keyboard routing between
 * search box, list and document, and the dictionary and search-method menus. setSearchMethod fills
 * two parallel lists, method IDs in m_seachMethodList and display names in m_seachMethodNameList,
 * and index i of each matches item i of searchMethod; the menu handlers map item names back
 * through the ID list. notify parses command strings that arrive from the document. Each command
 * either jumps to a text address, starts a search, opens a file, web page, image or movie, or
 * plays sound, and stopSound ends any sound first. Paging, menu bookmarks and the tag and hex
 * views skip dictionaries of type T_PDIC, T_STAR, T_MDICT and T_SQL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

using EBLib;
using EBLib.Gaiji;
using EBLib.Dict;
using EBLib.EBInfo;
using Microsoft.Web.WebView2.Core;

namespace EBWin4
{
    using EBWin4.Properties;

    public partial class Form1 : Form
    {
        /// <summary>
        /// Rebuilds the search methods offered for the current dictionary. When m_SearchAllDict is
        /// 1, the word, end-word and keyword groups are offered without asking the dictionary. Both
        /// lists must always be appended together, or the combo indexes stop matching the IDs.
        /// </summary>
        void setSearchMethod()
        {
            m_seachMethodList = new ArrayList();
            m_seachMethodNameList = new ArrayList();

            // Incremental, exact and word search all depend on the word-search capability, so a
            // single check adds all three.
            if ((m_SearchAllDict == 1) || mDictionary.HaveSearchMethod(m_dictNumber, (int)EB_Search_Methods.EB_SEARCH_WORD))
            {
                m_seachMethodList.Add((int)EB_Search_Methods.EB_SEARCH_INCREMENT);
                m_seachMethodList.Add((int)EB_Search_Methods.EB_SEARCH_EXACTWORD);
                m_seachMethodList.Add((int)EB_Search_Methods.EB_SEARCH_WORD);

                m_seachMethodNameList.Add(Properties.Resources.searchIncrement);
                m_seachMethodNameList.Add(Properties.Resources.searchExact);
                m_seachMethodNameList.Add(Properties.Resources.searchWord);
            }

            if ((m_SearchAllDict == 1) || mDictionary.HaveSearchMethod(m_dictNumber, (int)EB_Search_Methods.EB_SEARCH_ENDWORD))
            {
                m_seachMethodList.Add((int)EB_Search_Methods.EB_SEARCH_ENDWORD);
                m_seachMethodNameList.Add(Properties.Resources.searchEndword);
            }

            if ((m_SearchAllDict == 1) || mDictionary.HaveSearchMethod(m_dictNumber, (int)EB_Search_Methods.EB_SEARCH_KEYWORD))
            {
                m_seachMethodList.Add((int)EB_Search_Methods.EB_SEARCH_KEYWORD);
                m_seachMethodNameList.Add(Properties.Resources.searchCross);
            }

            if ((m_SearchAllDict == 1) || mDictionary.HaveSearchMethod(m_dictNumber, (int)EB_Search_Methods.EB_SEARCH_KEYWORD2))
            {
                m_seachMethodList.Add((int)EB_Search_Methods.EB_SEARCH_KEYWORD2);
                m_seachMethodNameList.Add(Properties.Resources.searchKeyword);
            }

            // Multi search applies to one dictionary only. When it is offered, the multi-search
            // pane is prepared and its refresh shows the results with row 0 selected; otherwise
            // the pane is emptied.
            if ((m_SearchAllDict == 0) && mDictionary.HaveSearchMethod(m_dictNumber, (int)EB_Search_Methods.EB_SEARCH_MULTI))
            {
                m_seachMethodList.Add((int)EB_Search_Methods.EB_SEARCH_MULTI);
                m_seachMethodNameList.Add(Properties.Resources.searchMulti);
                m_ComplexPane.prepareDialog(mDictionary,m_maxHit, dpiScale);
                m_ComplexPane.RefreshEvent += (sender, e) => { showSearchResult(); m_ListPane.SelectItem(0); };
            }
            else
            {
                m_ComplexPane.Clear();
            }

            // Menu and graphic-menu entries depend only on the current dictionary, even in
            // all-dictionaries mode.
            if (mDictionary.HaveSearchMethod(m_dictNumber, (int)EB_Search_Methods.EB_SEARCH_MENU))
            {
                m_seachMethodList.Add((int)EB_Search_Methods.EB_SEARCH_MENU);
                m_seachMethodNameList.Add(Resources.searchMenu);
            }

            if (mDictionary.HaveSearchMethod(m_dictNumber, (int)EB_Search_Methods.EB_SEARCH_CANDIDATE))
            {
                m_seachMethodList.Add((int)EB_Search_Methods.EB_SEARCH_CANDIDATE);
                m_seachMethodNameList.Add(Resources.searchGraphMenu);
            }

            // Auto, full-text and web search are always offered.
            m_seachMethodList.Add((int)EB_Search_Methods.EB_SEARCH_SELECT);
            m_seachMethodNameList.Add(Properties.Resources.searchAuto);

            m_seachMethodList.Add((int)EB_Search_Methods.EB_SEARCH_FULLTEXT);
            // The full-text entry is always added; its name gets an asterisk when a single
            // dictionary is selected and it reports method 10.
            if ((m_SearchAllDict == 0) && mDictionary.HaveSearchMethod(m_dictNumber, 10))
            {
                m_seachMethodNameList.Add(Properties.Resources.searchFullText + "*");
            }
            else
            {
                m_seachMethodNameList.Add(Properties.Resources.searchFullText);
            }

            m_seachMethodList.Add((int)EB_Search_Methods.EB_SEARCH_WEB);
            m_seachMethodNameList.Add(Properties.Resources.searchWeb);

            searchMethod.BeginUpdate();
            searchMethod.Items.Clear();
            for (int i = 0; i < m_seachMethodNameList.Count; i++)
            {
                mDictionary.GetDictionaryName(i);
                searchMethod.Items.Add(m_seachMethodNameList[i]);
            }
            searchMethod.EndUpdate();

            // A method no longer offered falls back to item 0. Item 0 is also chosen when
            // incremental search is on and incremental is the first entry. Otherwise the previous
            // method stays selected at its new index.
            int n1 = m_seachMethodList.IndexOf(m_searchMethod);
            if (n1 == -1)
            {
                searchMethod.SelectedIndex = 0;
            }
            else if ((m_IncrementalSearch == 1) && ((int)m_seachMethodList[0] == (int)EB_Search_Methods.EB_SEARCH_INCREMENT))
            {
                searchMethod.SelectedIndex = 0;
            }
            else
            {
                searchMethod.SelectedIndex = n1;
            }
        }

	    /// <summary>
	    /// Dispatches a command string by its leading keyword, compared with fixed-length Substring
	    /// prefixes. "bword2" is tested before "bword" because a "bword2" string also begins with
	    /// "bword". Every branch except image first stops any playing sound.
	    /// </summary>
	    public void notify(string strArg)
	    {
		    if (strArg.Substring(0,8).CompareTo("jumpPage")==0)
		    {
                stopSound();

                m_inDrawing = false;

                // Fixed layout with one separator character between fields: 8 hex digits of page
                // from index 9, 4 hex digits of offset from index 18, and a 3-digit dictionary
                // number from index 23. For example, "jumpPage:00001234:0010:002" gives page
                // 0x1234, offset 16 and dictionary 2. When those three characters do not parse,
                // the current dictionary is kept.
                int nPage = Convert.ToInt32(strArg.Substring(9,8),16);
			    int nOffs = Convert.ToInt32(strArg.Substring(18,4),16);

                int dicNo = m_dictNumber;

                if (Double.TryParse(strArg.Substring(23, 3), out Double dNo))
                {
                    dicNo = Convert.ToInt32(strArg.Substring(23, 3), 10);
                }

                if (m_dictNumber != dicNo)
                {
                    m_dictNumber = dicNo;
                    mDictionary.SelectDictionary(m_dictNumber);
                }

                // Only a page above 0 with an offset from 0 to 2048 is shown. addHistory runs
                // before the jump so that Back returns to the page being left.
                if (nPage > 0 && nOffs >= 0 && nOffs <= 2048)
                {
                    addHistory();

                    mDictionary.SetContinuousMode(m_ContinuousMode);
                    mDictionary.SetUseUnicode(m_UseUnicode);

                    // One 16-pixel unit per 12 points of m_fontSize, at least one unit, times the
                    // integer part of dpiScale; for example, m_fontSize 24 at dpiScale 1 gives 32.
                    int scale = Math.Max((int)m_fontSize / 12, 1);
                    mDictionary.SetFontSize((int)dpiScale * 16 * scale);

                    // m_lastJump keeps the address for the tag-info and hex-dump views.
                    m_lastJump.page = (uint)nPage;
                    m_lastJump.offs = (short)nOffs;
                    var text = mDictionary.GetTextByAddr(m_dictNumber, (uint)nPage, nOffs);

                    if (text != null)
                    {
                        setHistoryEnabled();
                        WriteDocument(text, m_dictNumber, Form1.EBType.T_DEFAULT);
                    }
                }
		    }
		    else if (strArg.Substring(0,8).CompareTo("jumpByID")==0)
		    {
                stopSound();

                m_inDrawing = false;

                int rowid = -1;
                // Only T_SQL dictionaries take ID jumps. The text after index 9 is the ID, which
                // is looked up to a row whose text is shown.
                if (mDictionary.GetEBType() != ((int)EBType.T_SQL)) return;

                addHistory();
                
                string id = strArg.Substring(9);
                if (mDictionary.SearchByID(id, ref rowid) > 0) {

				    string s = mDictionary.GetTextByRowId(rowid);
                    if (s != null && s.Length > 0)
                    {
                        // For T_SQL, m_lastJump.page holds the row id of the first hit rather than
                        // a page.
                        m_lastJump.page = (uint)mDictionary.GetRowId(0);
                        m_lastJump.offs = 0;
                        WriteDocument(s, m_dictNumber, Form1.EBType.T_SQL);
                    }
                }
            }
		    else if (strArg.Substring(0, 6).CompareTo("bword2") == 0)
		    {
                stopSound();

                m_inDrawing = false;

                // Only T_MDICT. The word after index 7 is URL-unescaped when it begins with '%',
                // then searched as a non-incremental search, which also adds it to the keyword
                // history.
                if (mDictionary.GetEBType() == ((int) Form1.EBType.T_MDICT))
                {
                    addHistory();
                    string s = strArg.Substring(7);
                    if (s.StartsWith("%"))
                    {
                        s = Uri.UnescapeDataString(s);
                    }
                    DoSearch(s, false, true);
                }
            }
		    else if (strArg.Substring(0,5).CompareTo("bword")==0)
		    {
                stopSound();

                m_inDrawing = false;

                // For T_STAR, T_MDICT and T_SQL, the text from index 6 up to any '#' is searched;
                // for example, "bword:apple#2" searches "apple".
                if (mDictionary.GetEBType() == ((int) Form1.EBType.T_STAR) || 
                    mDictionary.GetEBType() == ((int) Form1.EBType.T_MDICT) ||
                    mDictionary.GetEBType() == ((int) Form1.EBType.T_SQL))
                {
                    addHistory();

                    char[] Arr = new char[] { '#' };
                    string[] result = strArg.Substring(6).Split(Arr);
                    if (result.Length > 0)
                    {
                        DoSearch(result[0], false, true);
                    }
                }
		    }
		    else if (strArg.Substring(0,8).CompareTo("nextPage")==0)
		    {
                stopSound();

                m_inDrawing = false;
                doNextPage();
		    }
		    else if (strArg.Substring(0,8).CompareTo("prevPage")==0)
		    {
                stopSound();

                m_inDrawing = false;

                doPrevPage();
		    }
		    else if (strArg.Substring(0,3).CompareTo("url")==0)
		    {
                stopSound();
                
                // Links are followed only while a network is reported available, local files
                // included. The URL starts at index 4, and a single trailing '<' or '>' is
                // removed.
                if (NetworkInterface.GetIsNetworkAvailable())
                {
				    string url=strArg.Substring(4);

                    if (url.Length < 5) { return; }

                    if (url.EndsWith("<") || url.EndsWith(">"))
                    {
                        url = url.Remove(url.Length - 1);
                    }

                    if (url.Substring(0, 7) == "file://")
                    {
                        url = url.Remove(0, 7);
                        if (url.Substring(0, 1) == "/" ) { url = url.Remove(0, 1); }
                        String fileName;
                        if (url.Substring(1, 1) == ":")
                        {
                            fileName = url;
                        }
                        else
                        {
                            fileName = Path.GetDirectoryName(mDictionary.GetCatalog(m_dictNumber)) + "\\" + url;
                        }
                        if (File.Exists(fileName))
                        {
                            System.Diagnostics.Process.Start(fileName);
                        }
                    }
                    else if (url.Substring(0, 5) == "file:" && mDictionary.GetEBType() == (int) Form1.EBType.T_PDIC)
                    {
                        // PDIC "file:" links point into the TEXT subfolder beside the catalog.
                        // .TXT files go to Process.Start, and any other file opens in a web pane.
                        String fileName = Path.GetDirectoryName(mDictionary.GetCatalog(m_dictNumber)) + "\\TEXT" + "\\" + url.Substring(5);
                        if (File.Exists(fileName))
                        {
                            // not open web
                            if (Path.GetExtension(url.Substring(5)).ToUpper() == ".TXT")
                            {
                                System.Diagnostics.Process.Start(fileName);
                            }
                            else
                            {
                                NavigateWebPage(fileName, fileName);
                            }
                        }
                    }
                    else if (url.Substring(0, 4) == "http")
                    {
                        // http and https links open in a web pane titled with the URL itself.
                        NavigateWebPage(url, url);
                    }
			    }
		    }
		    else if (strArg.Substring(0,11).CompareTo("moviePlayer")==0)
		    {
                stopSound();
                // The file name starts at index 19, with '/' turned into the platform separator.
                // Without an extension, .mp4, .m4v, .mpg and .avi are tried in that order.
                string fileName = strArg.Substring(19,strArg.Length-19).Replace('/', Path.DirectorySeparatorChar).Trim();
                if (String.IsNullOrEmpty(Path.GetExtension(fileName)))
                {
                    if (File.Exists(fileName + ".mp4"))
                    {
                        fileName += ".mp4";
                    }
                    else if (File.Exists(fileName + ".m4v"))
                    {
                        fileName += ".m4v";
                    }
                    else if (File.Exists(fileName + ".mpg"))
                    {
                        fileName += ".mpg";
                    }
                    else if (File.Exists(fileName + ".avi"))
                    {
                        fileName += ".avi";
                    }
                    else
                    {
                        // If none of those exists, the file itself is copied over files\movie.avi
                        // in the data folder. Its read-only flag is then cleared, since File.Copy
                        // cannot overwrite a read-only target the next time.
                        string tempFileName = m_strDataPath + "\\files\\movie.avi";
                        System.IO.File.Copy(fileName, tempFileName, true);
                        FileAttributes attributes = System.IO.File.GetAttributes(tempFileName);
                        attributes = attributes & ~FileAttributes.ReadOnly;
                        System.IO.File.SetAttributes(tempFileName, attributes);
                        fileName = tempFileName;
                    }
                }
                if (File.Exists(fileName))
                {
                    // The media dialog is modeless and owned by the form, so several can be open
                    // at once.
                    MediaDialog media = new MediaDialog(fileName);
                    media.Owner = this;
                    media.Show();
                }
		    }
		    else if (strArg.Substring(0,5).CompareTo("image")==0)
		    {
			    // The image path starts at index 13 and is shown in a modeless viewer; this branch
			    // does not stop playing sound.
			    string fileName=strArg.Substring(13,strArg.Length-13).Replace('/', Path.DirectorySeparatorChar);
                ImageView imageView = new ImageView(fileName);
                imageView.Owner = this;
                imageView.Show();
		    }
		    else if (strArg.Substring(0,11).CompareTo("mediaPlayer")==0)
		    {
                // The sound path starts at index 19. With m_useWMP, a new Windows Media Player
                // instance plays it. Otherwise MCI opens it under aliasName and plays it, and
                // mciCmd stays non-null only after a successful open, which is what stopSound
                // checks before closing the alias.
                string fileName = strArg.Substring(19,strArg.Length-19).Replace('/', Path.DirectorySeparatorChar);
                stopSound();
                if (m_useWMP)
                {
                    mediaPlayer = new WMPLib.WindowsMediaPlayerClass();
                    mediaPlayer.URL = fileName;
                    mediaPlayer.controls.play();
                }
                else
                {
                    mciCmd = "open \"" + fileName + "\" type mpegvideo alias " + aliasName;
                    int ret = mciSendString(mciCmd, null, 0, IntPtr.Zero);
                    if (ret != 0)
                    {
					    mciCmd = null;
                    }
                    else
                    {
                        mciCmd = "play " + aliasName;
                        mciSendString(mciCmd, null, 0, IntPtr.Zero);
                    }
                }
		    }
	    }


	    private void doPrevPage()
	    {
            // Does nothing while all items are shown together, or for T_PDIC, T_STAR, T_MDICT and
            // T_SQL dictionaries. Null or empty text leaves the document unchanged.
            if (m_showAllItems) { return; }
            
            if (mDictionary.GetEBType() == (int) Form1.EBType.T_PDIC ||
                mDictionary.GetEBType() == (int) Form1.EBType.T_STAR ||
                mDictionary.GetEBType() == (int) Form1.EBType.T_MDICT ||
                mDictionary.GetEBType() == (int) Form1.EBType.T_SQL) return;

            string text = mDictionary.GetPrevText();
            if (text != null && text.Length > 0)
            {
                WriteDocument(text, m_dictNumber, Form1.EBType.T_DEFAULT);
            }
	    }
	
	    /// <summary>
	    /// Counterpart of doPrevPage that steps forward with GetNextText under the same conditions.
	    /// </summary>
	    private void doNextPage()
	    {
            if (m_showAllItems) { return; }

            if (mDictionary.GetEBType() == (int) Form1.EBType.T_PDIC ||
                mDictionary.GetEBType() == (int) Form1.EBType.T_STAR ||
                mDictionary.GetEBType() == (int) Form1.EBType.T_MDICT ||
                mDictionary.GetEBType() == (int) Form1.EBType.T_SQL) return;

            string text = mDictionary.GetNextText();
            if (text != null && text.Length > 0)
            {
                WriteDocument(text, m_dictNumber, Form1.EBType.T_DEFAULT);
            }
	    }

        /// <summary>
        /// Stops whichever player the current m_useWMP setting selects. The WMP instance is
        /// stopped, closed and dropped, or the MCI alias is closed, and the field is cleared so a
        /// second call does nothing.
        /// </summary>
        void stopSound()
        {
            if (m_useWMP)
            {
                if (mediaPlayer != null)
                {
                    mediaPlayer.controls.stop();
                    mediaPlayer.close();
                    mediaPlayer = null;
                }
            }
            else
            {
                if (mciCmd != null)
                {
                    mciSendString("close " + aliasName, null, 0, IntPtr.Zero);
                    mciCmd = null;
                }
            }
        }

        void showBookmarks()
        {
            m_BookMarkPane.SetContextMenuStrip(bookmarkContextMenuStrip);

            // One row per bookmark, holding the dictionary name and entry title in stored order;
            // the status bar shows the count.
            List<ListViewItem> results = new List<ListViewItem>();

            for (int i = 0; i < m_bookmark.Count(); i++)
            {
                Bookmark.BookmarkItem t = m_bookmark.GetBookMark(i);
                string title = t.dictname;
                string subTitle = t.title;
                string[] items = { title, subTitle };
                results.Add(new ListViewItem(items));
            }
            m_BookMarkPane.AddRange(results.ToArray());

            statusMessage.Text = m_bookmark.Count().ToString();
        }

        /// <summary>
        /// Records the dictionary's current page and offset with its catalog and document ID.
        /// </summary>
        void addBookmark()
        {
            string catalog = mDictionary.GetCatalog(m_dictNumber);
            int docid = mDictionary.GetDocID(m_dictNumber);
            ADDRPTR ptr = new ADDRPTR();
            ptr.page = mDictionary.GetPage();
            ptr.offs = (short)mDictionary.GetOffs();

            string subTitle = "";

            // For T_PDIC, T_STAR, T_MDICT and T_SQL, the subtitle is the selected list row's text,
            // and nothing is added when no row is selected.
            if (mDictionary.GetEBType() == (int) Form1.EBType.T_PDIC ||
                mDictionary.GetEBType() == (int) Form1.EBType.T_STAR ||
                mDictionary.GetEBType() == (int) Form1.EBType.T_MDICT ||
                mDictionary.GetEBType() == (int) Form1.EBType.T_SQL)
            {
                int n = m_ListPane.SelectedItem();
                if (n >= 0)
                {
                    subTitle = m_ListPane.GetText(n);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // For other types, the subtitle is the current text up to its first "<br/>"; when
                // the tag sits at position 0 the whole text is kept.
                subTitle = mDictionary.GetText();
                int a = subTitle.IndexOf("<br/>");
                if (a > 0)
                {
                    subTitle = subTitle.Substring(0, a);
                }
            }

            // The name has full-width spaces removed and is cut to m_titleLen characters, as in
            // the result list.
            string title = mDictionary.GetDictionaryName(m_dictNumber).Replace("　", "");
            if (title.Length > m_titleLen)
            {
                title = title.Substring(0, m_titleLen);
            }

            // Only a positive result from Add refreshes the pane, and only when the pane is
            // visible.
            if (m_bookmark.Add(catalog, ptr, docid, subTitle, title) > 0)
            {
                if (m_BookMarkPane.Visible)
                {
                    showBookmarks();
                }
            }
        }

        void deleteAllBookmarks()
        {
            m_bookmark.Clear();
            m_BookMarkPane.Clear();
            // The emptied list is saved to bookmark.dat at once, so the deletion persists.
            m_bookmark.Save(m_strDataPath + "\\bookmark.dat");
            if (m_BookMarkPane.Visible)
            {
                showBookmarks();
            }
        }

        void showRecentItems()
        {
            List<ListViewItem> results = new List<ListViewItem>();

            for (int i = 0; i < m_recent.Count(); i++)
            {
                Bookmark.BookmarkItem t = m_recent.GetBookMark(i);
                string title = t.dictname;
                string subTitle = t.title;
                string[] items = { title, subTitle };
                results.Add(new ListViewItem(items));
            }
            m_RecentPane.AddRange(results.ToArray());
            statusMessage.Text = m_recent.Count().ToString();
        }

        void deleteAllRecentItems()
        {
            m_recent.Clear();
            m_RecentPane.Clear();
            // The emptied list is saved to recent.dat at once.
            m_recent.Save(m_strDataPath + "\\recent.dat");
            if (m_RecentPane.Visible)
            {
                showRecentItems();
            }
        }

        void showWordBookItems()
        {
            List<ListViewItem> results = new List<ListViewItem>();

            for (int i = 0; i < m_wordbook.Count(); i++)
            {
                WordBook.WordBookItem t = m_wordbook.GetWordBook(i);
                string title = t.title;
                string rank = "";
                // One star per rank point, up to three: rank 5 gives three stars, and rank 0 or
                // below gives none.
                for (int k = 0; k < Math.Min(t.rank, 3); k++)
                {
                    rank += "☆";
                }

                string[] items = { title, rank };
                results.Add(new ListViewItem(items));
            }
            m_WordBookPane.AddRange(results.ToArray());
        }

        private void searchWord_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Tab)
            {
                // Marking Tab and Escape as input keys lets this handler route focus itself: Tab
                // goes to the list, Shift+Tab to the document, and Escape clears the box.
                e.IsInputKey = true;
                if (e.Shift)
                {
                    if (m_DocPane != null)
                    {
                        m_DocPane.Activate();
                    }
                }
                else {
                    m_ListPane.Select();
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.IsInputKey = true;

                searchWord.ComboBox.Select();
                searchWord.Text = "";
            }
        }

        private void webBrowser1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter copies the document's selection and searches the clipboard text, after
                // syncing the dictionary with the selector.
                e.IsInputKey = true;

                if (m_DocPane != null)
                {
                    m_DocPane.ExecCommand("Copy", false, null);
                }
                if (Clipboard.GetDataObject().GetDataPresent(DataFormats.Text))
                {
                    // The clipboard text becomes both the search word and the box text.
                    string s = Clipboard.GetText();
                    m_searchWord = s;
                    searchWord.Text = m_searchWord;
                    adjustDictionaryNumber();
                    DoSearch(m_searchWord, false, false);
                }
            }
            else if (e.KeyCode == Keys.Back)
            {
                e.IsInputKey = true;

                searchWord.ComboBox.Select();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.IsInputKey = true;

                searchWord.ComboBox.Select();
                searchWord.Text = "";
            }
            else if (e.KeyCode == Keys.Tab)
            {
                e.IsInputKey = true;

                if (e.Shift)
                {
                    m_ListPane.Select();
                }
                else
                {
                    searchWord.ComboBox.Select();
                }
            }
            else if (e.Alt && e.KeyCode == System.Windows.Forms.Keys.Left)
            {
                // Select moves focus to the form first; the back handler then steps back in a
                // visible web pane, or through the dictionary history.
                Select();
                prevButton_Click(sender, e);
            }
            else if (e.Alt && e.KeyCode == System.Windows.Forms.Keys.Right)
            {
                Select();
                nextButton_Click(sender, e);
            }
            else if (((e.Control == false) && (e.KeyValue >= (int)System.Windows.Forms.Keys.A && e.KeyValue <= (int)System.Windows.Forms.Keys.Z)))
            {
                searchWord.Focus();
                e.IsInputKey = true;
                // For A to Z, KeyCode.ToString() is the capital letter: Shift sends it unchanged,
                // and otherwise it is lowered, so Keys.K without Shift sends "k" to the search
                // box.
                SendKeys.Send(((e.Modifiers & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift) ? e.KeyCode.ToString() : e.KeyCode.ToString().ToLower());
            }
        }

        private void listView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Same routing as in the document, seen from the list: Tab goes to the document, while
            // Shift+Tab, Backspace and Escape go to the search box, and Escape also clears it.
            if (e.KeyCode == Keys.Tab)
            {
                e.IsInputKey = true;
                if (e.Shift)
                {
                    searchWord.ComboBox.Select();
                }
                else
                {
                    if (m_DocPane != null)
                    {
                        m_DocPane.Activate();
                    }
                }
            }
            else if (e.KeyCode == Keys.Back)
            {
                e.IsInputKey = true;

                searchWord.ComboBox.Select();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.IsInputKey = true;

                searchWord.ComboBox.Select();
                searchWord.Text = "";
            }
            else if (((e.Control == false) && (e.KeyValue >= (int)System.Windows.Forms.Keys.A && e.KeyValue <= (int)System.Windows.Forms.Keys.Z)))
            {
                searchWord.Focus();
                e.IsInputKey = true;
                SendKeys.Send(((e.Modifiers & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift) ? e.KeyCode.ToString() : e.KeyCode.ToString().ToLower());
            }
        }

	    private void searchButton_Click(object sender, EventArgs e)
	    {
            // An empty box does nothing; otherwise the selector's dictionary is applied before a
            // full, non-incremental search.
            if (searchWord.Text.Length > 0)
            {
                adjustDictionaryNumber();
                DoSearch(searchWord.Text, false, false);
            }
	    }
	

        /// <summary>
        /// Only in single-dictionary mode. Selector index i maps to dictionary number i - 1,
        /// matching the dictionary menu, where item name 0 is the all-dictionaries entry and n + 1
        /// is dictionary n. Valid indexes run from 0 to the dictionary count, and the dictionary is
        /// reselected only when the number changes.
        /// </summary>
        void adjustDictionaryNumber()
        {
            if (m_SearchAllDict == 0)
            {
                int i = dictionarySelector.SelectedIndex;
                if (i >= 0 && i < (mDictionary.GetDictionaryCount() + 1))
                {
                    if (m_dictNumber != i - 1)
                    {
                        m_dictNumber = i - 1;
                        mDictionary.SelectDictionary(m_dictNumber);
                    }
                }
            }
        }

	    private void stopButton_Click(object sender, EventArgs e)
	    {
            // Stops sound and the dictionary's running search, and ends drawing.
            stopSound();
            mDictionary.Stop();
            m_inDrawing = false;
	    }

        private unsafe void prevButton_Click(object sender, EventArgs e)
        {
            // In a visible web pane, Back uses the page's own history.
            if (m_WebPane != null && m_WebPane.Visible)
            {
                m_WebPane.GoBack();
            }
            else
            {
                stopSound();

                m_inDrawing = false;

                // The method is unsafe because getHistory writes the address through pointers to
                // these locals; the uint page is passed as int*.
                ADDRPTR ptr = new ADDRPTR();
                CPoint pt = new CPoint();
                int h;
                int nHistPos = mDictionary.getHistPos();
                int nCount = mDictionary.getHistCount();
                // At the end of the history (position equals count, count above 0), the current
                // place is stored first and one step is taken over the entry just added. The next
                // step then reaches the page before the current one.
                if (nHistPos == nCount && nCount > 0)
                {
                    addHistory();
                    mDictionary.getHistory(-1, &h, (int*)&ptr.page, &ptr.offs, &pt.x, &pt.y);
                }

                int nRes = mDictionary.getHistory(-1, &h, (int*)&ptr.page, &ptr.offs, &pt.x, &pt.y);
                // A zero result means there is no entry in that direction, and nothing changes.
                if (nRes != 0)
                {
                    var text = mDictionary.GetTextByAddr(m_dictNumber, ptr.page, ptr.offs);
                    if (text != null)
                    {
                        m_lastJump = ptr;
                        setHistoryEnabled();
                        WriteDocument(text!=null ? text : "", m_dictNumber, Form1.EBType.T_DEFAULT);
                    }
                }
            }
        }

        private unsafe void nextButton_Click(object sender, EventArgs e)
		{
            if (m_WebPane != null && m_WebPane.Visible)
            {
                m_WebPane.GoForward();
            }
            else
            {
                stopSound();

                m_inDrawing = false;

                ADDRPTR ptr = new ADDRPTR();
                CPoint pt = new CPoint();
                int h;
                // Forward counterpart of prevButton_Click: a single getHistory(1) step with no
                // extra store.
                int nRes=mDictionary.getHistory(1, &h, (int*)&ptr.page, &ptr.offs, &pt.x, &pt.y);
                if (nRes!=0)
                {
                    var text = mDictionary.GetTextByAddr(m_dictNumber, ptr.page, ptr.offs);
                    if (text != null)
                    {
                        m_lastJump = ptr;
                        setHistoryEnabled();
                        WriteDocument(text, m_dictNumber, Form1.EBType.T_DEFAULT);
                    }
                }
            }
		}

		/// <summary>
		/// Enables Back and Forward from whichever history is in use, the visible web pane's or the
		/// dictionary's.
		/// </summary>
		void setHistoryEnabled()
		{
            if (m_WebPane != null && m_WebPane.Visible)
            {
                prevButton.Enabled = m_WebPane.CanGoBack();
                nextButton.Enabled = m_WebPane.CanGoForward();
            }
            else
            {
                prevButton.Enabled = mDictionary.canGoBack();
                nextButton.Enabled = mDictionary.canGoForward();
            }
		}

        private void bookmarkToolStripSplitButton_ButtonClick(object sender, EventArgs e)
        {
            if (!m_BookMarkPane.Visible)
            {
                m_BookMarkPane.Activate();
            }
        }

        private void menuToolStripButton_Click(object sender, EventArgs e)
        {
            showMenu();
        }

        private void webToolStripSplitButton_ButtonClick(object sender, EventArgs e)
        {
            showWebSearch();
        }

        private void webSearchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            showWebSearch();
        }

        private void editWebDictionariesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            WebDictionaryDialog dialog = new WebDictionaryDialog(m_webDictionary);
            dialog.Owner = this;
            // OK saves engines.dat. Any other result reloads it, discarding the dialog's edits to
            // the shared m_webDictionary.
            if(dialog.ShowDialog() == DialogResult.OK) {
                m_webDictionary.Save(m_strDataPath + "\\engines.dat");
            } else {
                m_webDictionary.Load(m_strDataPath + "\\engines.dat");
            }
        }

        private void bookmarkToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            if (!m_BookMarkPane.Visible)
            {
                m_BookMarkPane.Activate();
            }
        }

        private void addBookmarkToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            // Menu bookmarks are refused for T_PDIC, T_STAR, T_MDICT and T_SQL, so addBookmark's
            // list-row branch is never reached from here.
            if (mDictionary.GetEBType() == ((int) Form1.EBType.T_PDIC) ||
                mDictionary.GetEBType() == ((int) Form1.EBType.T_STAR) ||
                mDictionary.GetEBType() == ((int) Form1.EBType.T_MDICT) ||
                mDictionary.GetEBType() == ((int) Form1.EBType.T_SQL)) return;
            
            addBookmark();
        }

        private void deleteBookmarkToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            deleteAllBookmarks();
        }

        private void recentToolStripSplitButton_ButtonClick(object sender, EventArgs e)
        {
            if (!m_RecentPane.Visible)
            {
                m_RecentPane.Activate();
            }
        }

        private void recentToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            if (!m_RecentPane.Visible)
            {
                m_RecentPane.Activate();
            }
        }

        private void deleteRecentToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            deleteAllRecentItems();
        }

        private void settingsToolStripButton_Click(object sender, EventArgs e)
        {
            DoSettings();
        }

        private void dictionaryToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // Rebuilt each time it opens. Item name "0" is all dictionaries and name n + 1 is
            // dictionary n, with &0, &1 and so on as access keys. The check mark follows
            // m_SearchAllDict and m_dictNumber.
            dictionaryToolStripMenuItem.DropDownItems.Clear();

            ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem.Text = "[" + Properties.Resources.searchAllDict + "](&0)";
            toolStripMenuItem.Name = "0";
            toolStripMenuItem.Click += new EventHandler(dictionaryToolStrip_Clicked);
            if (m_SearchAllDict == 1)
            {
                toolStripMenuItem.Checked = true;
            }
            dictionaryToolStripMenuItem.DropDownItems.Add(toolStripMenuItem);

            for (int i = 0; i < mDictionary.GetDictionaryCount(); i++)
            {
                string dictName = mDictionary.GetDictionaryName(i).Replace("　", "");

                toolStripMenuItem = new ToolStripMenuItem();
                toolStripMenuItem.Text = dictName + "(&" + (i + 1).ToString() + ")";
                toolStripMenuItem.Name = (i + 1).ToString();
                toolStripMenuItem.Click += new EventHandler(dictionaryToolStrip_Clicked);
                if (m_SearchAllDict == 0 && m_dictNumber == i)
                {
                    toolStripMenuItem.Checked = true;
                }
                dictionaryToolStripMenuItem.DropDownItems.Add(toolStripMenuItem);
            }
        }

        private void dictionaryToolStrip_Clicked(object sender, EventArgs e)
        {
            string s = ((ToolStripMenuItem)sender).Name;
            if (s != null && s.Length > 0)
            {
                // The item name maps straight to the selector index, and numbers outside 0 to the
                // dictionary count are ignored.
                int n = int.Parse(s);
                if (n >= 0 && n < (mDictionary.GetDictionaryCount() + 1))
                {
                    dictionarySelector.SelectedIndex = n;
                }
            }
        }

        private void searchToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // Lists every method in a fixed order, which can differ from the combo's order. Only
            // items that setSearchMethod offered are enabled, and each item's name holds the
            // method ID as text.
            searchToolStripMenuItem.DropDownItems.Clear();

            ArrayList list = new ArrayList { (int)EB_Search_Methods.EB_SEARCH_INCREMENT, (int)EB_Search_Methods.EB_SEARCH_EXACTWORD,
                                             (int)EB_Search_Methods.EB_SEARCH_WORD,          (int)EB_Search_Methods.EB_SEARCH_ENDWORD,
                                             (int)EB_Search_Methods.EB_SEARCH_KEYWORD,       (int)EB_Search_Methods.EB_SEARCH_KEYWORD2,
                                             (int)EB_Search_Methods.EB_SEARCH_FULLTEXT,      (int)EB_Search_Methods.EB_SEARCH_SELECT,
                                             (int)EB_Search_Methods.EB_SEARCH_MULTI,         (int)EB_Search_Methods.EB_SEARCH_MENU,
                                             (int)EB_Search_Methods.EB_SEARCH_CANDIDATE,     (int)EB_Search_Methods.EB_SEARCH_WEB            };

            for (int i = 0; i < list.Count; i++)
            {
                int n = (int)list[i];
                string name = "";

                switch (n)
                {
                    case (int)EB_Search_Methods.EB_SEARCH_INCREMENT:
                        name = Properties.Resources.searchIncrement;
                        break;
                    case (int)EB_Search_Methods.EB_SEARCH_EXACTWORD:
                        name = Properties.Resources.searchExact;
                        break;
                    case (int)EB_Search_Methods.EB_SEARCH_WORD:
                        name = Properties.Resources.searchWord;
                        break;
                    case (int)EB_Search_Methods.EB_SEARCH_ENDWORD:
                        name = Properties.Resources.searchEndword;
                        break;
                    case (int)EB_Search_Methods.EB_SEARCH_KEYWORD:
                        name = Properties.Resources.searchCross;
                        break;
                    case (int)EB_Search_Methods.EB_SEARCH_KEYWORD2:
                        name = Properties.Resources.searchKeyword;
                        break;
                    case (int)EB_Search_Methods.EB_SEARCH_FULLTEXT:
                        name = Properties.Resources.searchFullText;
                        if (m_SearchAllDict == 0 && mDictionary.HaveSearchMethod(m_dictNumber, 10))
                        {
                            name = name + "*";
                        }
                        break;
                    case (int)EB_Search_Methods.EB_SEARCH_SELECT:
                        name = Properties.Resources.searchAuto;
                        break;
                    case (int)EB_Search_Methods.EB_SEARCH_MULTI:
                        name = Properties.Resources.searchMulti;
                        break;
                    case (int)EB_Search_Methods.EB_SEARCH_MENU:
                        name = Resources.searchMenu;
                        break;
                    case (int)EB_Search_Methods.EB_SEARCH_CANDIDATE:
                        name = Resources.searchGraphMenu;
                        break;
                    case (int)EB_Search_Methods.EB_SEARCH_WEB:
                        name = Properties.Resources.searchWeb;
                        break;
                    default:
                        break;
                }

                ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem();
                toolStripMenuItem.Text = name;
                toolStripMenuItem.Name = n.ToString();
                toolStripMenuItem.Enabled = m_seachMethodList.IndexOf(n) >= 0;
                // The checked item is incremental when m_IncrementalSearch is 1, and
                // m_searchMethod otherwise.
                if (m_IncrementalSearch == 1)
                {
                    toolStripMenuItem.Checked = (n == (int)EB_Search_Methods.EB_SEARCH_INCREMENT);
                }
                else
                {
                    toolStripMenuItem.Checked = (n == m_searchMethod);
                }

                toolStripMenuItem.Click += new EventHandler(searchToolStrip_Clicked);
                searchToolStripMenuItem.DropDownItems.Add(toolStripMenuItem);
            }
        }

        private void searchToolStrip_Clicked(object sender, EventArgs e)
        {
            string s = ((ToolStripMenuItem)sender).Name;
            if (s != null && s.Length > 0)
            {
                // The name is parsed back to the method ID and mapped to its combo index through
                // m_seachMethodList.
                int n = int.Parse(s);
                if (n >= 0)
                {
                    int m = m_seachMethodList.IndexOf(n);
                    searchMethod.SelectedIndex = m;
                }
            }
        }

        private void tagInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EBType type = (EBType)mDictionary.GetEBType();
            // Shows the raw tagged text at m_lastJump, the last address jumped to. It applies only
            // to types other than T_PDIC, T_SQL, T_STAR and T_MDICT, and null text shows nothing.
            if (type != EBType.T_PDIC && type != EBType.T_SQL && type != EBType.T_STAR && type != EBType.T_MDICT)
            {
                var text = mDictionary.GetRawTextByAddr(m_dictNumber, (int)m_lastJump.page, m_lastJump.offs);
                if (text == null) { return; }

                TextDialog dialog = new TextDialog(text, "Tag Info [page=" + m_lastJump.page.ToString() + ":offs=" + m_lastJump.offs.ToString() + "]");
                dialog.Owner = this;
                dialog.ShowDialog();
            }
        }

        private void bookInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TextDialog dialog = new TextDialog(mDictionary.DumpInfo(m_dictNumber), "Book Info");
            dialog.Owner = this;
            dialog.ShowDialog();
        }

        private void hexDumpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EBType type = (EBType)mDictionary.GetEBType();
            if (type != EBType.T_PDIC && type != EBType.T_SQL && type != EBType.T_STAR && type != EBType.T_MDICT)
            {
                // Hex view of the page held in m_lastJump, under the same type restriction.
                HexDialog dialog = new HexDialog(mDictionary, m_dictNumber, (int)m_lastJump.page);
                dialog.Owner = this;
                dialog.ShowDialog();
            }
        }

        private void ReadmeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string fileName = System.Windows.Forms.Application.ExecutablePath;
            // The help file EBWin4.chm is looked up beside the executable and opened only if it
            // exists.
            fileName = System.IO.Directory.GetParent(fileName) + "\\EBWin4.chm";
            if (System.IO.File.Exists(fileName))
            {
                System.Diagnostics.Process.Start(fileName);
            }
        }

        private void deleteKeywordHistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Clearing the items and saving leaves an empty history.txt.
            searchWord.Items.Clear();
            SaveHistory();
        }

        private void openHistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenHistory();
        }

        private void copyHistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CopyHistory();
        }

    }
}
