/*
 * Turns a choice in the list, bookmark, recent or word-book panes into displayed content. The
 * selection handlers find the dictionary that owns the entry and push the current display options
 * (continuous mode, Unicode, highlight, colours, font size) into mDictionary. They then fetch the
 * entry text and hand it to WriteDocument, which finds or creates the document tab and calls
 * writeHtml. writeHtml rewrites format-specific markup into local file paths and
 * window.external.notify links, extracts referenced files from zip archives, and renders through
 * htmlBuilder. Web-dictionary rows instead become an encoded URL opened in a web pane, and
 * m_dictNumber and m_lastJump are the shared state each handler updates before writing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using EBWin4.Properties;
using EBLib;
using EBLibCLR;
using AxWMPLib;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Web.WebView2.Core;
using System.Runtime.InteropServices.Expando;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
#pragma warning disable CA1416

namespace EBWin4
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Shows the entry behind a list row, and how it does so depends on m_listType. A
        /// search-result row is shown either alone or, in show-all mode on row 0, together with
        /// every following result. A web-search row is mapped to the n-th enabled web dictionary
        /// and opened as a URL.
        /// </summary>
        private void SelectListItem( int selectedItem, System.Windows.Forms.ListViewItem listViewItem )
        {
            // SelectRecent sets m_inDrawing around its own redraw, so a selection event raised
            // during that redraw is dropped here instead of overwriting the recent entry's text.
            if( m_inDrawing )
            {
                return;
            }
            // Any sound started by the previous entry is stopped before new content is shown.
            stopSound();

            switch (m_listType)
            {
                case LIST_SEARCH_RESULT:
                    // An out-of-range index, for example -1 when nothing is selected, leaves the
                    // display unchanged and adds nothing to history or recent items.
                    if (selectedItem < 0 || selectedItem >= mDictionary.GetCount())
                    {
                        break;
                    }
                    addHistory();
                    if (m_IncrementalSearch == 1)
                    {
                        addSearchWordList(searchWord.Text); //履歴文字列登録
                    }
                    // Show-all mode applies only when the first row is chosen; the loop then
                    // concatenates all results from that row to the end into one HTML document.
                    // Any other row falls through to the single-entry branch.
                    if (m_showAllItems && selectedItem == 0)
                    {
                        System.Text.StringBuilder definition = new System.Text.StringBuilder();
                        definition.Clear();

                        // Both values are captured so they can be put back after the loop has
                        // changed the dictionary while walking the results.
                        int dictNoOrigin = m_dictNumber;
                        bool separator = m_separator;

                        // In all-dictionary search, resetting to -1 guarantees that the first
                        // result gets a heading even if it belongs to the dictionary already
                        // selected.
                        if (m_SearchAllDict == 1)
                        {
                            m_dictNumber = -1;
                        }

                        for (int i = selectedItem; i < mDictionary.GetCount(); i++)
                        {
                            mDictionary.SelectItem(i);

                            // 全項目の辞書番号を見て辞書が切り替わるたびに見出しを付ける
                            int nextDictNo = mDictionary.GetDictionaryNumber();
                            // A heading is added only when the owning dictionary changes. With
                            // results from dictionaries 2, 2, 5, the output is [name of 2], entry,
                            // entry, [name of 5], entry.
                            if (nextDictNo != m_dictNumber || (m_SearchAllDict == 1 && i == selectedItem))
                            {
                                m_dictNumber = nextDictNo;
                                mDictionary.SelectDictionary(m_dictNumber);
                                string dictName = mDictionary.GetDictionaryName(m_dictNumber);
                                definition.Append("<h4>[");
                                definition.Append(dictName);
                                definition.Append("]</h4>\n");
                            }

                            // The dictionary of the chosen row becomes the one restored after the
                            // loop, so the window title and later lookups refer to it.
                            if (i == selectedItem)
                            {
                                // この辞書全体を連続モードで表示している場合はその辞書番号を通す
                                dictNoOrigin = m_dictNumber;
                            }

                            // すべての項目を表示モードで検索する
                            mDictionary.SetContinuousMode(0);
                            mDictionary.SetUseUnicode(m_UseUnicode);
                            mDictionary.SetPDicPhonetic(m_PDicPhonetic);
                            mDictionary.SetHighlight(m_Highlight);
                            mDictionary.SetWikipedia(m_Wikipedia);
                            mDictionary.SetBMPColor(m_fgColor.R, m_fgColor.G, m_fgColor.B,
                                                    m_bgColor.R, m_bgColor.G, m_bgColor.B);
                            // The font size scales in steps of 12: an m_fontSize of 24 gives
                            // expTimes 2, and with a dpiScale of 1 that gives 16 * 2 = 32. Sizes
                            // below 24 all give 1.
                            int expTimes = Math.Max((int)m_fontSize / 12, 1);
                            mDictionary.SetFontSize((int)dpiScale * 16 * expTimes);
                            // m_lastJump is overwritten on every pass, so after the loop it holds
                            // the address of the last result, not the chosen one.
                            m_lastJump.page = mDictionary.GetPage();
                            m_lastJump.offs = (short)mDictionary.GetOffs();

                            definition.Append(mDictionary.GetText());
                            if (separator)
                            {
                                definition.Append("<hr/>\n");
                            }
                        }

                        // Restores the chosen row's dictionary and reselects it in mDictionary,
                        // since the loop left the selection on the last result's dictionary.
                        m_dictNumber = dictNoOrigin;
                        m_separator = separator;
                        mDictionary.SelectDictionary(m_dictNumber);

                        showTitle();



                        // Nothing is written when every result produced empty text, so the pane
                        // keeps its previous content.
                        if (definition.Length > 0)
                        {
                            WriteDocument(definition.ToString(), m_dictNumber, (EBType) mDictionary.GetEBType());
                        }
                    }
                    else
                    {
                        bool newDict = false;

                        mDictionary.SelectItem(selectedItem);

                        int nextDictNo = mDictionary.GetDictionaryNumber();
                        // Switching dictionaries in single-dictionary mode also refreshes the
                        // search methods and the window title; in all-dictionary mode the title
                        // stays "all dictionaries".
                        if (nextDictNo != m_dictNumber)
                        {
                            m_dictNumber = nextDictNo;
                            mDictionary.SelectDictionary(m_dictNumber);
                            if (m_SearchAllDict == 0)
                            {
                                setSearchMethod();
                                showTitle();
                            }
                            newDict = true;
                        }

                        mDictionary.SetContinuousMode(m_ContinuousMode);
                        mDictionary.SetUseUnicode(m_UseUnicode);
                        mDictionary.SetPDicPhonetic(m_PDicPhonetic);
                        mDictionary.SetHighlight(m_Highlight);
                        mDictionary.SetWikipedia(m_Wikipedia);
                        mDictionary.SetBMPColor(m_fgColor.R, m_fgColor.G, m_fgColor.B,
                                                m_bgColor.R, m_bgColor.G, m_bgColor.B);
                        int expTimes = Math.Max((int)m_fontSize / 12, 1);
                        mDictionary.SetFontSize((int)dpiScale * 16 * expTimes);

                        // The address of the shown entry is kept in m_lastJump; it is passed below
                        // to m_recent.Add, and the other handlers fill it the same way.
                        m_lastJump.page = mDictionary.GetPage();
                        m_lastJump.offs = (short)mDictionary.GetOffs();
                        
                        string text = mDictionary.GetText();
                        // A null text means the entry could not be read; the document is left
                        // unchanged, but history and recent items are still updated below.
                        if (text != null)
                        {
                            WriteDocument(text, m_dictNumber, (EBType) mDictionary.GetEBType());
                            // 辞書切替・表示の場合、もし新タブモードなら、リストの窓をアクティブにして次回検索対象に辞書一覧でフォーカスする
                            if (newDict && m_multiTab)
                            {
                                m_ListPane.Activate();
                            }
                        }
                    }
                    // Navigation history is reset after every new selection, and setHistoryEnabled
                    // updates the back/forward controls to match.
                    mDictionary.initHistory();
                    setHistoryEnabled();

                    // The recent item stores the catalog path and DocID, so findDictionaryNumber
                    // can later find the dictionary again by hashing the path. Column 0 of the row
                    // becomes the title and column 1 the subtitle.
                    string catalogPath = mDictionary.GetCatalog(m_dictNumber);
                    int docId = mDictionary.GetDocID(m_dictNumber);
                    string subTitle = listViewItem.SubItems[1].Text;
                    string title = listViewItem.SubItems[0].Text;
                    int nRecentSet = m_recent.Add(catalogPath, m_lastJump, docId, subTitle, title);

                    // The recent pane is refreshed only when it is visible and Add reported a
                    // positive count.
                    if (nRecentSet > 0 && m_RecentPane.Visible == true)
                    {
                        showRecentItems();
                    }

                    break;
                case LIST_WEB_SEARCH:
                    // Web search needs a network connection; without one the selection is ignored
                    // silently.
                    if( (selectedItem < 0) || (selectedItem >= m_webDictionary.Count()) )
                    {
                        break;
                    }

                    if( !System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() )
                    {
                        break;
                    }

                    string WebwordString = searchWord.Text.Trim();

                    //
                    // WEB辞書検索
                    //

                    int dictNo = 0;
                    int n = 0;
                    // Row numbers count only dictionaries with use set, matching the order in
                    // which showWebSearch adds rows. n tracks the position among enabled
                    // dictionaries, so row 1 is the second enabled one even if a disabled one sits
                    // between them.
                    for( dictNo=0; dictNo<m_webDictionary.Count(); dictNo++ )
                    {
                        WebDictionary.WebDictionaryItem dict = m_webDictionary.Get( dictNo );
                        if( !dict.use )
                        {
                            continue;
                        }
                        if( n == selectedItem )
                        {
                            Encoding encoding = null;
                            if( dict.encode.CompareTo("sjis") == 0 )
                            {
                                // The word is percent-encoded from the bytes of the chosen
                                // encoding; Uri.EscapeUriString would encode it as UTF-8.
                                WebwordString = ToShiftJis( WebwordString );
                                encoding = Encoding.GetEncoding( "Shift_JIS" );
                            }
                            else if( dict.encode.CompareTo("euc") == 0 )
                            {
                                WebwordString = ToEUC( WebwordString );
                                encoding = Encoding.GetEncoding( "EUC-JP" );
                            }
                            // Without a Japanese encoding, the whole prefix + word + suffix is
                            // escaped as UTF-8. With one, only the word goes through UrlEncode
                            // with that encoding, while prefix and suffix are escaped separately.
                            string url = encoding == null ? Uri.EscapeUriString( dict.pre + WebwordString + dict.post )
                                : Uri.EscapeUriString( dict.pre ) + System.Web.HttpUtility.UrlEncode( WebwordString, encoding ) + Uri.EscapeUriString( dict.post );
                            // The prepared URL is also the key NavigateWebPage uses to look for an
                            // existing web pane.
                            NavigateWebPage(dict.title, url);
                            break;
                        }
                        n++;
                    }
                    break;
            }
        }

        // 文字列をShift_JISに変換
        public static string ToShiftJis( string unicodeStrings )
        {
            // 文字コードを取得
            Encoding unicode = Encoding.Unicode;
            // The text is converted to UTF-16 bytes, re-encoded as Shift_JIS and decoded back to a
            // .NET string. Characters that Shift_JIS cannot represent come back as the encoding's
            // fallback character.
            byte[] unicodeBytes = unicode.GetBytes( unicodeStrings );
            Encoding sjis = Encoding.GetEncoding( "Shift_JIS" );
            byte[] sjisBytes = Encoding.Convert( unicode, sjis, unicodeBytes );
            char[] sjisChars = new char[sjis.GetCharCount( sjisBytes, 0, sjisBytes.Length )];
            sjis.GetChars( sjisBytes, 0, sjisBytes.Length, sjisChars, 0 );
            // 文字列にして返す
            return new string( sjisChars );
        }

        // 文字列をEUCに変換
        public static string ToEUC( string unicodeStrings )
        {
            // 文字コードを取得
            Encoding unicode = Encoding.Unicode;
            // This is the same round trip as ToShiftJis but through EUC-JP, so characters outside
            // that character set are replaced by the fallback.
            byte[] unicodeBytes = unicode.GetBytes( unicodeStrings );
            Encoding euc = Encoding.GetEncoding( "EUC-JP" );
            byte[] eucBytes = Encoding.Convert( unicode, euc, unicodeBytes );
            char[] eucChars = new char[euc.GetCharCount( eucBytes, 0, eucBytes.Length )];
            euc.GetChars( eucBytes, 0, eucBytes.Length, eucChars, 0 );

            return new string( eucChars );
        }

        /// <summary>
        /// Opens a bookmarked entry by its stored page and offset rather than by searching again.
        /// The dictionary is found by catalog-path hash and DocID, so a bookmark whose dictionary
        /// is no longer installed does nothing.
        /// </summary>
        private void SelectBookMark( int selectedItem, System.Windows.Forms.ListViewItem listViewItem )
        {
            stopSound();
            if( (selectedItem < 0) || (selectedItem >= m_bookmark.Count()) )
            {
                return;
            }
            
            Bookmark.BookmarkItem item = m_bookmark.GetBookMark( selectedItem );
            int dictNo = findDictionaryNumber( item.md5, item.docId );
            if (dictNo < 0)
            {
                // 辞書が見つからない
                return;
            }

            // Changing dictionary refreshes the search methods and title only in single-dictionary
            // mode, the same as a search-result selection.
            if (dictNo != m_dictNumber) {
                m_dictNumber = dictNo;
                mDictionary.SelectDictionary(m_dictNumber);
                if( m_SearchAllDict == 0 )
                {
                    setSearchMethod();
                    showTitle();
                }
            }

            mDictionary.SetContinuousMode(m_ContinuousMode);
            mDictionary.SetUseUnicode(m_UseUnicode);
            mDictionary.SetPDicPhonetic(m_PDicPhonetic);
            mDictionary.SetHighlight(m_Highlight);
            mDictionary.SetWikipedia(m_Wikipedia);
            mDictionary.SetBMPColor(m_fgColor.R, m_fgColor.G, m_fgColor.B,
                                    m_bgColor.R, m_bgColor.G, m_bgColor.B);
            int expTimes = Math.Max((int)m_fontSize / 12, 1);
            mDictionary.SetFontSize((int) dpiScale * 16 * expTimes);

            // m_lastJump takes the bookmark's address directly; the offset is narrowed to short.
            m_lastJump.page = item.page;
            m_lastJump.offs = (short)item.offs;

            string text = mDictionary.GetTextByAddr(dictNo, item.page, item.offs);
            if( text != null )
            {
                // For EBXAC dictionaries the bookmark's own title is put in front as a heading
                // div, styled with the same class the PDIC rewrite in writeHtml uses for headings.
                if( mDictionary.GetEBType() == (int)EBType.T_EBXAC )
                {
                    // EBXACモードでは見出しを表示する様式が見当たらないので見出しを付ける
                    text = $"<b><div class=\"head\">{item.title}" + "</div></b>" + text;
                }

                WriteDocument(text, dictNo,(EBType) mDictionary.GetEBType());
            }
            mDictionary.initHistory();
            setHistoryEnabled();


        }

        /// <summary>
        /// Works like SelectBookMark but for the recent list, and keeps m_inDrawing set while it
        /// runs.
        /// </summary>
        private void SelectRecent( int selectedItem, System.Windows.Forms.ListViewItem listViewItem)
        {
            stopSound();
            if ((selectedItem < 0) || (selectedItem >= m_recent.Count()))
            {
                return;
            }
            // The flag is cleared on both exits, the missing-dictionary return and the normal end,
            // so SelectListItem is blocked only while this method is drawing.
            m_inDrawing = true;
            Bookmark.BookmarkItem item = m_recent.GetBookMark(selectedItem);
            int dictNo = findDictionaryNumber(item.md5, item.docId);
            if (dictNo < 0)
            {
                // 辞書が見つからない
                m_inDrawing = false;
                return;
            }

            if (dictNo != m_dictNumber)
            {
                m_dictNumber = dictNo;
                mDictionary.SelectDictionary(m_dictNumber);
                if (m_SearchAllDict == 0)
                {
                    setSearchMethod();
                    showTitle();
                }
            }

            mDictionary.SetContinuousMode(m_ContinuousMode);
            mDictionary.SetUseUnicode(m_UseUnicode);
            mDictionary.SetPDicPhonetic(m_PDicPhonetic);
            mDictionary.SetHighlight(m_Highlight);
            mDictionary.SetWikipedia(m_Wikipedia);
            mDictionary.SetBMPColor(m_fgColor.R, m_fgColor.G, m_fgColor.B,
                                    m_bgColor.R, m_bgColor.G, m_bgColor.B);
            int expTimes = Math.Max((int)m_fontSize / 12, 1);
            mDictionary.SetFontSize((int)dpiScale * 16 * expTimes);

            m_lastJump.page = item.page;
            m_lastJump.offs = (short)item.offs;

            string text = mDictionary.GetTextByAddr(dictNo, item.page, item.offs);
            if (text != null)
            {
                if (mDictionary.GetEBType() == (int)EBType.T_EBXAC)
                {
                    // EBXACモードでは見出しを表示する様式が見当たらないので見出しを付ける
                    text = $"<b><div class=\"head\">{item.title}" + "</div></b>" + text;
                }

                WriteDocument(text, dictNo, (EBType)mDictionary.GetEBType());
            }
            mDictionary.initHistory();
            setHistoryEnabled();
            m_inDrawing = false;
        }

        /// <summary>
        /// Returns the index of the first loaded dictionary whose catalog-path hash and DocID both
        /// match, or -1 if none does. Because the hash is of the path, a dictionary moved to
        /// another folder no longer matches.
        /// </summary>
        public int findDictionaryNumber(string md5, int docId)
        {
            for (int i = 0; i < mDictionary.GetDictionaryCount(); i++)
            {
                string md5dict = Bookmark.genMD5(mDictionary.GetCatalog(i));
                int docIdDict = mDictionary.GetDocID(i);
                // CompareTo is ordinal-sensitive to case, so the stored hash and genMD5 must
                // produce the same letter case.
                if (md5.CompareTo(md5dict) == 0 && docId == docIdDict)
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// Reruns a search for the word stored in the chosen word-book row instead of showing
        /// stored content.
        /// </summary>
        private void SelectWordBook( int selectedItem, System.Windows.Forms.ListViewItem listViewItem )
        {
            stopSound();
            if( (selectedItem < 0) || (selectedItem >= m_WordBookPane.Count()) )
            {
                return;
            }

            string text = m_WordBookPane.GetText( selectedItem );
            // Empty words and words of MAX_SEARCH_STRLEN characters or more are ignored, so the
            // search box is left unchanged.
            if( (text.Length > 0) && (text.Length < MAX_SEARCH_STRLEN) )
            {
                // WordBookのリストアイテムがクリックされたら直接 m_searchWord に代入しておく
                m_searchWord = text;
                // The search box is updated before DoSearch so the visible text matches the word
                // being searched.
                searchWord.Text = m_searchWord;
                DoSearch(m_searchWord, false, false);
            }
        }

        /// <summary>
        /// Chooses the pane to draw into and then renders. In multi-tab mode each tab name has its
        /// own document pane, created and docked on first use. In single-pane mode the existing
        /// m_DocPane is reused, and nothing is drawn if it has not been created.
        /// </summary>
        private void WriteDocument(string definition, int dictNo, EBType eBType)
        {
            string tabText = GetTabName( dictNo );

            if( m_multiTab )
            {
                m_DocPane = (DocPane)FindDocument(tabText);
                if( m_DocPane == null )
                {
                    m_DocPane = CreateNewDocument(tabText);
                    m_DocPane.Show( dockPanel1, WeifenLuo.WinFormsUI.Docking.DockState.Document );
                }
            }
            else
            {
                if( m_DocPane == null )
                {
                    return;
                }
            }

            // A hidden pane is brought forward first so the new content is visible.
            if( !m_DocPane.Visible )
            {
                m_DocPane.Activate();
            }
            
            writeHtml( definition, eBType );
            // The tab label is set after writing, so a reused pane gets its label refreshed too.
            m_DocPane.TabText = tabText;
        }

        /// <summary>
        /// Returns the full dictionary name, or in multi-tab mode a shorter label. The short name
        /// is used when there is one; otherwise the name is cut to at least 5 characters. With
        /// m_tabTextLen 3 and the name "ABCDEFGHIJ", len is 5 and the tab reads "ABCDE...".
        /// </summary>
        private string GetTabName( int dictNo )
        {
            string tabText = mDictionary.GetDictionaryName( dictNo );
            if( m_multiTab )
            {
                string str = mDictionary.GetShortName( dictNo );
                if( str.Length > 0 )
                {
                    tabText = str;
                }
                else
                {
                    int len = Math.Max( 5, m_tabTextLen );
                    if( tabText.Length > len )
                    {
                        tabText = tabText.Substring( 0, len ) + "...";
                    }
                }
            }
            return tabText;
        }
        /// <summary>
        /// Looks up an existing web pane by URL and creates one titled after the dictionary only
        /// when none matches. A repeated search for the same URL therefore reuses its tab.
        /// </summary>
        private void NavigateWebPage( string title, string encodedString)
        {
            m_WebPane = (WebPane2)FindWebPage(encodedString);
            if (m_WebPane == null)
            {
                m_WebPane = CreateNewWebPage(title);
                m_WebPane.Show(dockPanel1, WeifenLuo.WinFormsUI.Docking.DockState.Document);
            }
            if (!m_WebPane.Visible)
            {
                m_WebPane.Activate();
            }
            m_WebPane.Navigate(encodedString);
            m_WebPane.Activate();
        }

        /// <summary>
        /// An empty name leaves the current tab label as it is.
        /// </summary>
        private void showTabTitle(int dictNo)
        {
                string tabText = GetTabName( dictNo );
                if (tabText.Length > 0) {
                    m_DocPane.TabText = tabText;
                }
        }

        /// <summary>
        /// Rewrites format-specific markup, builds the final page with htmlBuilder and writes it to
        /// the current document pane. The rewrites use m_dictNumber, not the dictionary passed to
        /// WriteDocument, so callers set m_dictNumber first.
        /// </summary>
        private void writeHtml(string htmlString, EBType ebType)
        {
            if (m_DocPane == null) {
                return;
            }

            // The raw text and type are stored before the busy check, so they are recorded even
            // when the pane is busy or htmlBuilder is null and nothing is written.
            last_definition = htmlString;
            last_ebtype = ebType;

            if (!m_DocPane.IsBusy() && htmlBuilder != null) {
                int dictNo = m_dictNumber;
                if (ebType == EBType.T_PDIC)
                {
                    // PDIC markup is mapped onto HTML: first-level indents become rules,
                    // second-level indents are dropped, double breaks become one break, and HEAD
                    // becomes the head div.
                    htmlString = htmlString.Replace("<BR><INDENT=01>", "<hr/>\n")
                        .Replace("<BR><INDENT=02>", "")
                        .Replace("<BR><BR>", "<br/>\n")
                        .Replace("<HEAD>", "<div class=\"head\">")
                        .Replace("</HEAD>", "</div>\n");
                    // Bare "file:" names in PDIC text are wrapped in links that send "url,<name>"
                    // to the host through window.external.notify.
                    htmlString = Regex.Replace(htmlString, @"file:[-_.()a-zA-Z0-9]+", "<a href=\"javascript:void(0)\" onclick=\"window.external.notify('url,$&')\">$&</a>");
                }

                if (ebType == EBType.T_SQL)
                {
                    //
                    // ZIP中のファイルを/Data/files/$(n)に展開する
                    //
                    string fileName = mDictionary.GetCatalog(dictNo);
                    String zipPath = null;

                    // .ebdをzipに替えて存在を確認、zipがなければzipフォルダを確認
                    zipPath = fileName.Replace(".ebd", ".files.zip");

                    if (!System.IO.File.Exists(zipPath))
                    {
                        zipPath = fileName.Replace(".ebd", ".dz.files.zip");

                        if (!System.IO.File.Exists(zipPath)) zipPath = null;
                    }

                    string files = "";

                    if (zipPath != null) // zipファイルの存在確認
                    {
                        // Per-dictionary extraction folder, numbered with three digits: dictionary
                        // 7 gives "<data path>\files\007\".
                        files = m_strDataPath.Replace('/', '\\') + "\\" + "files\\" + string.Format("{0:D3}", dictNo) + "\\";

                        using ZipFile zf = new ZipFile(zipPath);

                        Regex imgPattern = new Regex("<IMG SRC=\"(.+?)\"", RegexOptions.None);
                        var matchCollection = imgPattern.Matches(htmlString);

                        if (0 < matchCollection.Count)
                        {
                            foreach (Match match in matchCollection)
                            {
                                // キャプチャした値
                                String src = match.Groups[1].Value;

                                // Only files not yet on disk are extracted, so an entry shown
                                // again reuses earlier extractions.
                                if (!System.IO.File.Exists(System.IO.Path.Combine(files, src)))
                                {
                                    Extract(zf, src, files);
                                }
                            }
                        }

                        Regex linkPattern = new Regex("<A HREF=\"(.+?)\"", RegexOptions.None);
                        matchCollection = linkPattern.Matches(htmlString);
                        if (0 < matchCollection.Count)
                        {
                            foreach (Match match in matchCollection)
                            {
                                // キャプチャした値
                                String href = match.Groups[1].Value;

                                // In-page anchors starting with "#" are skipped because they point
                                // inside the document, not into the archive.
                                if (!href.StartsWith("#") && !System.IO.File.Exists(System.IO.Path.Combine(files, href)))
                                {
                                    Extract(zf, href, files);
                                }
                            }
                        }

                        zf.Close();
                    }
                    else
                    {
                        files = System.IO.Path.GetDirectoryName(fileName).Replace('/', '\\') + "\\";
                    }

                    // Relative image sources become paths into the extraction folder or, without
                    // an archive, the catalog folder.
                    htmlString = htmlString.Replace(@"<IMG SRC=""", "<img src=\"" + files);

                    htmlString = Regex.Replace(htmlString, @"<A HREF=""(.*?).(wav|mp3|mp4|m4a|avi)""", @"<a href=""javascript:void(0)"" onclick=""window.external.notify('mediaPlayer,file://" + files.Replace('\\', '/') + @"$1.$2')""", RegexOptions.IgnoreCase);

                    // For DSL-based dictionaries an anchor target is a word to look up ("bword");
                    // for other SQL dictionaries it is an entry ID ("jumpByID").
                    if( fileName.EndsWith(".dsl.ebd") )
                    {
                        // DSLの場合は単語検索
                        htmlString = Regex.Replace(htmlString, @"<A HREF=""#(.*?)"">", @"<a href="""" onclick=""window.external.notify('bword,$1')"">", RegexOptions.IgnoreCase);
                    } else
                    {
                        // DSLでないなら、ID検索
                        htmlString = Regex.Replace(htmlString, @"<A HREF=""#(.*?)"">", @"<a href="""" onclick=""window.external.notify('jumpByID,$1')"">", RegexOptions.IgnoreCase);
                    }
                }

                if (ebType == EBType.T_STAR)
                {
                    // STAR dictionaries keep images and sounds in a "res" folder beside the
                    // catalog, so no extraction is needed.
                    String files = System.IO.Path.GetDirectoryName(mDictionary.GetCatalog(dictNo)).Replace('/', '\\') + "\\res\\";

                    htmlString = htmlString.Replace(@"<img src=""", @"<img src=""" + files);
                    htmlString = Regex.Replace(htmlString, @"<a href=""bword://(.*?)"">", @"<a href="""" onclick=""window.external.notify('bword,$1')"">", RegexOptions.IgnoreCase);
                    htmlString = Regex.Replace(htmlString, @"<a href=""(.*?).(wav|mp3)""", @"<a href=""javascript:void(0)"" onclick=""window.external.notify('mediaPlayer,file://" + files.Replace('\\', '/') + @"$1.$2')""", RegexOptions.IgnoreCase);
                }

                if (ebType == EBType.T_MDICT)
                {
                    // MDICT resources are read from the per-dictionary extraction folder, the same
                    // numbered folder the SQL branch uses.
                    String files = m_strDataPath.Replace('/', '\\') + "\\files\\" + string.Format("{0:D3}", dictNo) + "\\";

                    htmlString = Regex.Replace(htmlString, @"src=[""']([^>""']*?).(bmp|jpg|jpeg|png|gif|svg)[""']", @"src=""" + files.Replace('\\', '/') + "$1.$2\"", RegexOptions.IgnoreCase);
                    htmlString = Regex.Replace(htmlString, @"href=[""']entry://#(.*?)[""']", @"href=""#$1""", RegexOptions.IgnoreCase);
                    htmlString = Regex.Replace(htmlString, @"href=[""']entry://(.*?)[""']", @"href="""" onclick=""window.external.notify('bword,$1')""", RegexOptions.IgnoreCase);
                    htmlString = Regex.Replace(htmlString, @"href=[""']/word/(.*?)[""']", @"href="""" onclick=""window.external.notify('bword2,$1')""", RegexOptions.IgnoreCase);
                    htmlString = Regex.Replace(htmlString, @"href=[""']sound://(.*?).(wav|mp3|spx)[""']", @"href=""javascript:void(0)"" onclick=""window.external.notify('mediaPlayer,file://" + files.Replace('\\', '/') + @"$1.$2')""", RegexOptions.IgnoreCase);
                    // Stylesheet links are pointed at the extraction folder, and copyMDictCss then
                    // copies the dictionary's .css files there so these links resolve.
                    htmlString = Regex.Replace(htmlString, @"href=[""'](.*?).(css)[""']", @"href=""" + files + @"$1.$2""", RegexOptions.IgnoreCase);
                    copyMDictCss(dictNo);
                }

                // STAR and MDICT content already carries proper anchors, so only their http/https
                // href values are redirected to the host. Other formats have bare URLs in plain
                // text, and those are wrapped in new links.
                if (ebType == EBType.T_STAR || ebType == EBType.T_MDICT)
                {
                    // 外部リンクはブラウザで開く
                    htmlString = Regex.Replace(htmlString, @"href=[""'](https?://[-_.!~*'()a-zA-Z0-9;/?:@&=+$,%#]+)[""']", @"href=""javascript:void(0)"" onclick=""window.external.notify('url,$1')""");
                }
                else
                {
                    // 本文中のURLをリンクにする
                    htmlString = Regex.Replace(htmlString, @"https?://[-_.!~*'()a-zA-Z0-9;/?:@&=+$,%#]+", "<a href=\"javascript:void(0)\" onclick=\"window.external.notify('url,$&')\">$&</a>");

                    // タグの中にない file:// をリンクにする
                    MatchCollection fileMatches = Regex.Matches(htmlString, @"file://[-_.!~*'()a-zA-Z0-9ぁ-んァ-ヶ亜-熙;/?:@&=+$,%#]+", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                    // Each match index refers to the string before any earlier replacement, so
                    // shift adds up how much longer the string has grown. A 20-character match
                    // replaced by a 90-character link moves later matches 70 characters right.
                    int shift = 0;
                    foreach (Match fileMatch in fileMatches)
                    {
                        bool inTag = false;
                        // Scanning backward from the match, reaching '<' before '>' means the
                        // match sits inside a tag (for example in an attribute) and is left alone.
                        for (int pos = fileMatch.Index + shift; pos > 0; pos--)
                        {
                            if (htmlString[pos] == '>')
                            {
                                break;
                            }
                            if (htmlString[pos] == '<')
                            {
                                inTag = true;
                                break;
                            }
                        }
                        if (!inTag)
                        {
                            // The notify payload turns "&#92;" (an encoded backslash) into "/";
                            // the visible link text keeps the original match.
                            string link = "<a href=\"javascript:void(0)\" onclick=\"window.external.notify('url," + fileMatch.Value.Replace("&#92;", "/") + "')\">" + fileMatch.Value + "</a>";
                            htmlString = htmlString.Substring(0, shift + fileMatch.Index) + link + htmlString.Substring(shift + fileMatch.Index + fileMatch.Length);
                            shift += link.Length - fileMatch.Length;
                        }
                    }
                }

                // Vertical layout is taken from the dictionary but is always turned off in
                // show-all mode.
                bool vertical = mDictionary.GetVertical(dictNo) == 1;
                if( m_showAllItems ) vertical=false;

                // The line-gap setting becomes a percentage; any value not listed keeps the
                // default of 125.
                int lineGap = 125;
                switch( m_LineGap )
                {
                    case LINEGAP_117: lineGap=117; break;
                    case LINEGAP_125: lineGap=125; break;
                    case LINEGAP_133: lineGap=133; break;
                    case LINEGAP_150: lineGap=150; break;
                    case LINEGAP_175: lineGap=175; break;
                    case LINEGAP_200: lineGap=200; break;
                }

                // EBG and EBXAC dictionaries use their own configured fonts; all others use
                // m_fontName.
                string font = m_fontName;
                if (mDictionary.isEBG(dictNo)) {
                    font = m_EBGfontName;
                }
                else if (mDictionary.isEBXAC(dictNo)) {
                    font = m_EBXACfontName;
                }

                // Continuous layout applies only to EB-style dictionaries, when continuous mode is
                // on and show-all mode is off. Ruby is disabled for STAR and MDICT.
                bool continuous =
                    ebType != EBType.T_PDIC &&
                    ebType != EBType.T_SQL &&
                    ebType != EBType.T_STAR &&
                    ebType != EBType.T_MDICT &&
                    m_ContinuousMode == 1 &&
                    !m_showAllItems;
                bool rubyEnabled =
                    ebType != EBType.T_STAR &&
                    ebType != EBType.T_MDICT;
                
                String html = htmlBuilder.htmlBuilder(mDictionary, htmlString,
                    font,
                    m_fontSize,
                    m_fgColor,
                    m_bgColor,
                    m_highlightColor,
                    m_titleColor,
                    m_linkColor,
                    continuous,
                    vertical,
                    m_vfontName,
                    m_separator,
                    lineGap,
                    m_SearchAllDict,
                    rubyEnabled,
                    m_latinFontName);
                
                m_DocPane.Write(html);
            }
        }
        /// <summary>
        /// Copies every top-level .css file from the catalog's folder into the dictionary's
        /// numbered extraction folder, replacing existing copies, so the hrefs rewritten in
        /// writeHtml find them.
        /// </summary>
        private void copyMDictCss(int dictNo)
        {
            string FromFolder = System.IO.Path.GetDirectoryName( mDictionary.GetCatalog(dictNo)).Replace('/', '\\') + "\\";
            string ToFolder = m_strDataPath.Replace('/', '\\') + "\\files\\" + string.Format("{0:D3}", dictNo) + "\\";
            foreach (string path in System.IO.Directory.GetFiles(FromFolder, "*.css", System.IO.SearchOption.TopDirectoryOnly))
            {
                string FileName = System.IO.Path.GetFileName(path);
                System.IO.File.Copy(FromFolder + FileName, ToFolder + FileName, true);

            }
        }

        /// <summary>
        /// Writes one named archive entry under extractDir, keeping its subfolder path. A name not
        /// found in the archive does nothing.
        /// </summary>
        public static void Extract(ICSharpCode.SharpZipLib.Zip.ZipFile zf, string extractFile, string extractDir)
        {
            var zipEntry = zf.GetEntry(extractFile);
            if (zipEntry != null)
            {
                string zippedFileName = System.IO.Path.GetFileName(zipEntry.Name);
                string subPath = System.IO.Path.GetDirectoryName(zipEntry.Name);
                string extractSubDir = System.IO.Path.Combine(extractDir, subPath) ;

                // Both paths are made absolute so ".." parts are resolved before comparing. The
                // trailing separator stops a sibling such as "files\0070" from passing as inside
                // "files\007".
                string baseDir = System.IO.Path.GetFullPath(extractDir);
                if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    baseDir += System.IO.Path.DirectorySeparatorChar;
                }
                string fileName = System.IO.Path.GetFullPath(System.IO.Path.Combine(extractSubDir, zippedFileName));
                if (!fileName.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                {
                    // 展開先フォルダの外には書き出さない
                    return;
                }
                // The target folder is taken from the resolved path, so the folder created matches
                // where the file will go.
                extractSubDir = System.IO.Path.GetDirectoryName(fileName);

                // サブフォルダがあるかもしれないので作っとく
                System.IO.Directory.CreateDirectory(extractSubDir);

                using System.IO.Stream stream = zf.GetInputStream(zipEntry);
                using System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);

                // The entry is copied through a 2048-byte buffer until Read returns 0; the using
                // declarations also dispose both streams when the method exits.
                byte[] buffer = new byte[2048];
                int size;

                while ((size = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    fileStream.Write(buffer, 0, size);
                }

                fileStream.Close();
                stream.Close();
            }
        }
        private void showMenu()
        {

            if (mDictionary.HaveSearchMethod(m_dictNumber, (int)EB_Search_Methods.EB_SEARCH_MENU) == true)
            {
                // 文字メニュー
                String menu = mDictionary.GetMenu(m_dictNumber);

                if (menu != null)
                {
                    m_lastJump.page = mDictionary.GetPage();
                    m_lastJump.offs = (short)mDictionary.GetOffs();

                    // When the menu parses into one or more items, they are also listed in the
                    // result pane through showSearchResult.
                    if (mDictionary.ParseMenu(m_dictNumber) > 0)
                    {
                        showSearchResult();
                    }

                    // Menus are always rendered as the default EB type, whatever the dictionary's
                    // own type is.
                    WriteDocument(menu, m_dictNumber, EBType.T_DEFAULT);
                }
            }
            else if (mDictionary.HaveSearchMethod(m_dictNumber, (int)EB_Search_Methods.EB_SEARCH_CANDIDATE) == true)
            {
                // 画像操作イベント付き文字メニュー
                String menu = mDictionary.GetGraphicMenu(m_dictNumber);

                if (menu != null)
                {
                    m_lastJump.page = mDictionary.GetPage();
                    m_lastJump.offs = (short)mDictionary.GetOffs();

                    WriteDocument(menu, m_dictNumber, EBType.T_DEFAULT);
                }
            }
            else
            {
                String copyright = mDictionary.GetCopyright(m_dictNumber);

                if (copyright != null && copyright.Length > 0)
                {
                    m_lastJump.page = mDictionary.GetPage();
                    m_lastJump.offs = (short)mDictionary.GetOffs();

                    WriteDocument(copyright, m_dictNumber, (EBType) mDictionary.GetEBType());
                }
                else
                {
                    // An empty document still goes through WriteDocument, so the tab label is
                    // updated and the old content is cleared.
                    WriteDocument("", m_dictNumber, (EBType)mDictionary.GetEBType());
                }
            }
        }

        // 見出し語一覧の窓の上端に文書種類名をつけるメソッド
        private void showTitle()
        {
            // The window title shows the current dictionary name, or in all-dictionary mode the
            // localized "all dictionaries" text with the current group's title.
            if (m_SearchAllDict == 0)
            {
                Text = mDictionary.GetDictionaryName(m_dictNumber) + " - EBWin";
            }
            else
            {
                Groups.GroupItem item = m_groups.GetGroupItem(m_groupNo);
                Text = Resources.searchAllDict + "(" + item.title + ")" + " - EBWin";
            }
        }

        // 言語設定によって異なる文字列「全辞書検索」と各辞書名が表示されているリストメニューの内容を再版成するメソッド
        private void setDictionaryNames()
        {
            // Rebuilds the dictionary drop-down and the toolbar buttons. Entry 0 of each is "all
            // dictionaries", so dictionary i sits at index i + 1 and has button name i + 1.
            // dictionaryButton_Clicked and the selection code below depend on this offset.
            dictionarySelector.Items.Clear();
            toolStrip2.Items.Clear();
            {
                dictionarySelector.Items.Add("[" + Resources.searchAllDict + "]");
                ToolStripButton dirAllButton = new ToolStripButton();
                dirAllButton.Text = Resources.searchAllDictShort;
                dirAllButton.ToolTipText = "All Dictionaries";
                dirAllButton.Name = "0";
                dirAllButton.Click += new EventHandler(this.dictionaryButton_Clicked);
                toolStrip2.Items.Add(dirAllButton);
            }

            for( int i=0; i<mDictionary.GetDictionaryCount(); i++ )
            {
                // Full-width spaces are removed from the name before it is shown or used as a
                // tooltip.
                string name = mDictionary.GetDictionaryName( i ).Replace( "　", "" );
                string shortName = mDictionary.GetShortName( i );

                dictionarySelector.Items.Add( name.TrimEnd() );

                ToolStripButton item = new ToolStripButton();
                if( shortName.Length > 0 )
                {
                    item.Text = shortName;
                }
                else
                {
                    item.Text = name;
                }

                // Button labels are cut to m_titleLen characters; the tooltip keeps the full name.
                if( item.Text.Length > m_titleLen )
                {
                    item.Text = item.Text.Substring(0, m_titleLen);
                }

                item.ToolTipText = name;
                item.Name = (i+1).ToString();
                item.Click += new EventHandler(dictionaryButton_Clicked);
                toolStrip2.Items.Add( item );
            }

            // 該当辞書項目にフォーカスを当てるようにする
            if(m_SearchAllDict == 1)
            {
                dictionarySelector.SelectedIndex = 0;
            }
            else
            {
                // The selection is set only when m_dictNumber is within range, so an empty
                // dictionary list leaves the drop-down on its all-dictionaries entry.
                if (mDictionary.GetDictionaryCount() > 0 && m_dictNumber <  mDictionary.GetDictionaryCount())
                {
                    dictionarySelector.SelectedIndex = m_dictNumber + 1;
                }
            }

        }

        /// <summary>
        /// Fills the list pane with one row per enabled web dictionary. The rows are in the same
        /// order SelectListItem counts through when a row is chosen, so row numbers map back to
        /// dictionaries.
        /// </summary>
        private void showWebSearch()
        {
            // This list type makes SelectListItem treat rows as web dictionaries.
            m_listType = LIST_WEB_SEARCH;
            m_ListPane.SetContextMenuStrip( null );
            List<ListViewItem> webItems = new List<ListViewItem>();
            for( int i=0; i<m_webDictionary.Count(); i++ )
            {
                WebDictionary.WebDictionaryItem dict = m_webDictionary.Get( i );
                if( dict.use )
                {
                    // Column 0 holds the fixed label "Web" and column 1 the dictionary title.
                    string[] n = new string[2] {
                        "Web", dict.title
                    };
                    webItems.Add( new ListViewItem( n ) );
                }
            }
            m_ListPane.AddRange( webItems.ToArray() );
            if( !m_ListPane.Visible )
            {
                m_ListPane.Activate();
            }

            // Any earlier status text is cleared, and an existing web pane is brought forward so
            // the last web result stays in view.
            statusMessage.Text = "";

            if( m_WebPane != null )
            {
                m_WebPane.Activate();
            }
        }
    }
}
