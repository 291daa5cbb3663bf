/*
 * Handles the main form's menu, toolbar, combo-box and drag-and-drop events, and forwards each
 * action to the shared dictionary object mDictionary and to the dock panes (m_DocPane, m_WebPane,
 * m_ListPane and others). Edit commands go to the search-word combo box when it has focus, and
 * otherwise to the document pane. User-dictionary items of SQL-type dictionaries are added, edited
 * and deleted through a fixed sequence: SQLOpen on the current catalog, the operation, then
 * SQLClose. Selecting a dictionary or search method updates m_dictNumber, m_searchMethod and
 * m_IncrementalSearch, which later searches read. DSL files without an index are indexed on
 * g_ConvertWorker while a timer reports progress, and the result is added back on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Windows.Threading;
using EBDictUtilLib;
using EBLibCLR;
using Microsoft.Web.WebView2.Core;
using WeifenLuo.WinFormsUI.Docking;

namespace EBWin4
{
    public partial class Form1 : Form
    {
        //
        // 編集機能
        //

        private void editToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // Enables items by where input goes: all five when the search combo box has focus,
            // only copy, select all and find when a visible document pane exists, and none
            // otherwise.
            if (searchWord.ComboBox.Focused == true)
            {
                cutToolStripMenuItem.Enabled = true;
                copyToolStripMenuItem.Enabled = true;
                pasteToolStripMenuItem.Enabled = true;
                selectAllToolStripMenuItem.Enabled = true;
                findToolStripMenuItem.Enabled = true;
            }
            else if (m_DocPane != null && m_DocPane.Visible == true)
            {
                cutToolStripMenuItem.Enabled = false;
                copyToolStripMenuItem.Enabled = true;
                pasteToolStripMenuItem.Enabled = false;
                selectAllToolStripMenuItem.Enabled = true;
                findToolStripMenuItem.Enabled = true;
            }
            else
            {
                cutToolStripMenuItem.Enabled = false;
                copyToolStripMenuItem.Enabled = false;
                pasteToolStripMenuItem.Enabled = false;
                selectAllToolStripMenuItem.Enabled = false;
                findToolStripMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// Acts only when the combo box has focus and has a selection; there is no cut path for the
        /// document pane.
        /// </summary>
        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (searchWord.ComboBox.Focused == true)
            {
                if (searchWord.SelectedText != String.Empty)
                {
                    // The selection is saved first because SelectedText is empty once the deletion
                    // below runs, and the saved copy is what reaches the clipboard.
                    String str = searchWord.SelectedText;
                    //範囲選択中の文字列を削除
                    int pos = searchWord.SelectionStart;
                    // Replacing the selection's own text with "" yields an empty string, so this
                    // assignment deletes the selection. Restoring SelectionStart to pos leaves the
                    // caret where the removed text began.
                    searchWord.SelectedText = searchWord.SelectedText.Replace(str, "");
                    searchWord.SelectionStart = pos;

                    //切り取り実行
                    Clipboard.SetText(str);
                }
            }
        }

        /// <summary>
        /// Copies the combo box selection when the box has focus; otherwise it forwards a "Copy"
        /// command to the document pane if one is visible.
        /// </summary>
        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (searchWord.ComboBox.Focused == true)
            {
                if (searchWord.SelectedText != String.Empty)
                {
                    //コピー実行
                    Clipboard.SetText(searchWord.SelectedText);
                }
            }
            else
            {
                if (m_DocPane != null && m_DocPane.Visible == true)
                {
                    m_DocPane.ExecCommand("Copy", false, null);
                }
            }
        }

        /// <summary>
        /// Pastes only into the combo box, and does nothing when another control has focus.
        /// </summary>
        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (searchWord.ComboBox.Focused == true)
            {
                string str = Clipboard.GetText();
                // Removes Environment.NewLine sequences so multi-line clipboard text becomes one
                // search string; "ab\r\ncd" becomes "abcd".
                str = str.Replace(Environment.NewLine, "");

                //貼り付け実行

                int pos = searchWord.SelectionStart;
                // pos is taken before any change because the insert branch resets Text, which
                // moves the caret.
                if (searchWord.SelectedText != String.Empty)
                {
                    // With a selection, the pasted text replaces it.
                    searchWord.SelectedText = searchWord.SelectedText.Replace(searchWord.SelectedText, str);
                }
                else
                {
                    // Without a selection, the text goes in at the caret. The caret is then moved
                    // past the inserted text: pos 3 plus a 4-character paste puts it at 7.
                    searchWord.Text = searchWord.Text.Insert(searchWord.SelectionStart, str);
                    searchWord.SelectionStart = pos + str.Length;
                }
            }
        }

        /// <summary>
        /// Selects all in whichever target is active, the combo box or a visible document pane.
        /// </summary>
        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (searchWord.ComboBox.Focused == true)
            {
                searchWord.ComboBox.SelectAll();
            }
            else
            {
                if (m_DocPane != null && m_DocPane.Visible == true)
                {
                    m_DocPane.ExecCommand("SelectAll", false, null);
                }
            }
        }

        /// <summary>
        /// Passes "^f", which is Ctrl+F in SendKeys notation, to the document pane. Only null is
        /// checked, not visibility.
        /// </summary>
        private void findToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_DocPane != null)
            {
                m_DocPane.SendKey("^f");
            }
        }

        private void addBookmarkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            addBookmark();
        }

        /// <summary>
        /// Switching tabs can change which back/forward history applies, so the history buttons are
        /// refreshed.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            setHistoryEnabled();
        }


        /// <summary>
        /// Lets the user choose a .uni file and converts it into the data folder. The filter also
        /// allows any file, but only files with a .uni extension are converted; others are ignored
        /// without a message.
        /// </summary>
        private void logovistaGaijiConverterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.FileName = "";
            ofd.Filter = "uni|*.uni|すべてのファイル(*.*)|*.*";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // The extension is lower-cased, so ".UNI" is accepted too.
                if (Path.GetExtension(ofd.FileName).ToLower() == ".uni")
                {
                    LVGaijiConverter.convert(ofd.FileName, m_strDataPath);
                }
            }

        }




        private void searchWord_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Marking these keys handled stops the combo box from acting on them itself. The
            // search on Enter is started from searchWord_KeyDown, not here.
            if (e.KeyChar == '\r' || e.KeyChar == 0x1b || e.KeyChar == '\x09')
            {
                //エンター、ESC、Tabキー
                e.Handled = true;
            }
        }

        /// <summary>
        /// Copies the list pane's entries through the list pane itself.
        /// </summary>
        private void copyListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_ListPane.CopyListItems();
        }

        //
        // 外部プログラム
        //
        private void EBDictUserDictionaryConverterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Starts the helper program found next to this assembly, with no arguments.
            ExecuteUtility("EBMaker.exe", "");
        }

        private void EBShrinkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Starts the helper program found next to this assembly, with no arguments.
            ExecuteUtility("EBShrink2.exe", "");
        }

        /// <summary>
        /// Builds the path from the folder of the running assembly. The program is started only if
        /// that file exists; otherwise nothing happens and no message is shown.
        /// </summary>
        public static void ExecuteUtility(String command, String argument)
        {
            string startupPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (File.Exists(startupPath + "\\" + command) == true)
            {
                System.Diagnostics.Process.Start(startupPath + "\\" + command, argument);
            }
        }


        //
        // ユーザー辞書項目の操作(EBMaker作成の内蔵辞書のみ)
        //
        private void addItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Adding items works only for SQL-type dictionaries (EBType.T_SQL). The dialog opens
            // with empty fields and rowid -1, since the item has no row yet.
            String strKanji = "";
            String strContext = "";
            String strHeading = "";
            String strFilter = "";
            String strReserved = "";
            String strNote = "";
            int status = 0;
            int rowid = -1;

            if (mDictionary.GetEBType() == (int)EBType.T_SQL)
            {
                DictItemDialog dlgvar = new DictItemDialog(strKanji, strContext,
                    strReserved, strFilter, strHeading, strNote, rowid);
                dlgvar.Owner = this;

                if (dlgvar.ShowDialog() == DialogResult.OK)
                {
                    dlgvar.getData(ref strKanji, ref strContext, ref strReserved, ref strFilter, ref strHeading, ref strNote);

                    // Keyword (context) and filter are both required; if either is empty, the
                    // dialog's input is discarded and nothing is written.
                    if (strContext.Length > 0 && strFilter.Length > 0)
                    {
                        string catalog = mDictionary.GetCatalog(m_dictNumber);

                        // A nonzero return from SQLOpen counts as failure, and the method returns
                        // without calling SQLClose.
                        if (mDictionary.SQLOpen(catalog) != 0)
                        {
                            return;
                        }

                        string name = "";
                        string copyright = "";
                        string backward = "";
                        string komoji = "";
                        string menu = "";
                        string p1 = "";
                        string p2 = "";
                        string p3 = "";
                        string p4 = "";
                        string cover = "";
                        string info = "";
                        int w = 0;
                        int h = 0;

                        //辞書情報取得
                        mDictionary.SQLGetHeader(ref name, ref copyright, ref backward, ref komoji, ref menu, ref p1, ref p2, ref p3, ref p4, ref cover, ref info, ref w, ref h);

                        // Of all the header values read above, only h is used, passed to
                        // SQLInsert. The new item gets status 0 and an empty string in the seventh
                        // argument, and rowid goes by reference.
                        mDictionary.SQLInsert(strContext, strFilter, strReserved, strHeading, strNote, strKanji, "", status, h, ref rowid);

                        // Closes the catalog opened above. The list pane is not refreshed here.
                        mDictionary.SQLClose();
                    }
                }
            }

        }

        /// <summary>
        /// Maps the list selection to a database row with GetRowId. A negative row id, or no
        /// selection (-1), ends the method without asking anything.
        /// </summary>
        private void delteItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int pos = m_ListPane.SelectedItem();
            if (pos > -1)
            {
                //SQLiteの場合は実際に削除する
                if (mDictionary.GetEBType() == (int)EBType.T_SQL)
                {
                    int rowid = mDictionary.GetRowId(pos);
                    if (rowid >= 0)
                    {
                        // The row is deleted only after the user confirms with OK.
                        if (MessageBox.Show(Properties.Resources.deleteOK, "EBWin4", MessageBoxButtons.OKCancel) == DialogResult.OK)
                        {
                            string catalog = mDictionary.GetCatalog(m_dictNumber);

                            // Here a return of 0 from SQLOpen means success, and SQLClose runs
                            // only inside that branch, so every open is matched by a close.
                            if (mDictionary.SQLOpen(catalog) == 0)
                            {
                                mDictionary.SQLDelete(rowid);
                                mDictionary.SQLClose();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Edits the selected row of an SQL-type dictionary: open the catalog, read the header and
        /// the row, show the dialog, update on OK, then close.
        /// </summary>
        private void editItemToolStripMenuItem_Click(object sender, EventArgs e)
        {

            int pos = m_ListPane.SelectedItem();
            if (pos > -1)
            {
                if (mDictionary.GetEBType() == (int)EBType.T_SQL)
                {
                    int rowid = mDictionary.GetRowId(pos);
                    if (rowid >= 0)
                    {
                        string catalog = mDictionary.GetCatalog(m_dictNumber);

                        if (mDictionary.SQLOpen(catalog) == 0)
                        {
                            //ヘッダ部から必要な情報を取得しておく。
                            string name = "";
                            string copyright = "";
                            string backward = "";
                            string komoji = "";
                            string menu = "";
                            string p1 = "";
                            string p2 = "";
                            string p3 = "";
                            string p4 = "";
                            string cover = "";
                            string info = "";
                            int w = 0;
                            int h = 0;

                            //辞書情報取得
                            mDictionary.SQLGetHeader(ref name, ref copyright, ref backward, ref komoji, ref menu, ref p1, ref p2, ref p3, ref p4, ref cover, ref info, ref w, ref h);

                            //１行分のデータを取得する
                            String strheading = "";
                            String strkeyword = "";
                            String strreserved = "";
                            String strfilter = "";
                            String stritem = "";
                            String strnote = "";
                            String strkanji = "";
                            int status = 0;
                            // Fills the local strings and status from the stored row, so the
                            // dialog shows the current values.
                            mDictionary.SQLRead(rowid, ref strkeyword, ref strfilter, ref strreserved, ref strheading, ref stritem, ref strkanji, ref strnote, ref status);



                            DictItemDialog dlgvar = new DictItemDialog(strkanji, strkeyword, strreserved, strfilter, strheading, stritem, rowid);
                            dlgvar.Owner = this;

                            if (dlgvar.ShowDialog() == DialogResult.OK)
                            {
                                // getData overwrites only the six text fields; strnote and status
                                // keep the values read from the row.
                                dlgvar.getData(ref strkanji, ref strkeyword, ref strreserved, ref strfilter, ref strheading, ref stritem);

                                if (strkeyword.Length > 0 && strfilter.Length > 0)
                                {
                                    // The update needs the same non-empty keyword and filter as an
                                    // insert, and passes h from the header just as SQLInsert does.
                                    mDictionary.SQLUpdate(rowid, strkeyword, strfilter, strreserved, strheading, stritem, strkanji, strnote, status, h);
                                }
                            }

                            // Runs after OK and after cancel alike, matching the SQLOpen above.
                            mDictionary.SQLClose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The context-menu delete uses the same handler as the main menu.
        /// </summary>
        private void deleteItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            delteItemToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// The context-menu edit uses the same handler as the main menu.
        /// </summary>
        private void modifyItemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            editItemToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// Add needs only an SQL-type dictionary; delete and edit also need a selected list item
        /// (SelectedItem() other than -1).
        /// </summary>
        private void toolStripMenuItem1_DropDownOpening(object sender, EventArgs e)
        {
            EBType ebType = (EBType)mDictionary.GetEBType();

            addItemToolStripMenuItem.Enabled = (ebType == EBType.T_SQL);
            delteItemToolStripMenuItem.Enabled = (ebType == EBType.T_SQL) && m_ListPane.SelectedItem() != -1;
            editItemToolStripMenuItem.Enabled = (ebType == EBType.T_SQL) && m_ListPane.SelectedItem() != -1;
        }

        /// <summary>
        /// Bookmarking is always available from the result context menu; delete and edit follow the
        /// same rules as the main menu.
        /// </summary>
        private void resultContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            EBType ebType = (EBType)mDictionary.GetEBType();
            addBookmarkToolStripMenuItem.Enabled = true;
            deleteContextItemToolStripMenuItem.Enabled = (ebType == EBType.T_SQL) && m_ListPane.SelectedItem() != -1;
            editContextItemToolStripMenuItem.Enabled = (ebType == EBType.T_SQL) && m_ListPane.SelectedItem() != -1;
        }

        /// <summary>
        /// Toggles m_showAllItems and shows the state as a ☑ or ☐ prefix on the button text.
        /// </summary>
        private void toolStripSplitButton1_ButtonClick(object sender, EventArgs e)
        {
            m_showAllItems = !m_showAllItems;
            if (m_showAllItems)
            {
                toolStripSplitButton1.Text = "☑" + Properties.Resources.showAllItems;
            }
            else
            {
                toolStripSplitButton1.Text = "☐" + Properties.Resources.showAllItems;
            }
            // Results are redrawn with the new setting and the first entry selected, but only when
            // the list has entries.
            if (m_ListPane.Count() > 0)
            {
                showSearchResult();
                m_ListPane.SelectItem(0);
            }
        }

        private void toolStripSplitButtonDown_ButtonClick(object sender, EventArgs e)
        {
            doNextPage();
        }

        private void toolStripSplitButtonUp_ButtonClick(object sender, EventArgs e)
        {
            doPrevPage();
        }

        /// <summary>
        /// Switches m_ContinuousMode between 1 and 0; any value other than 1 becomes 1. The button
        /// label shows the new mode.
        /// </summary>
        private void toolStripSplitButtonCont_ButtonClick(object sender, EventArgs e)
        {
            if (m_ContinuousMode == 1)
            {
                m_ContinuousMode = 0;
                toolStripSplitButtonCont.Text = Properties.Resources.singleItem;
            }
            else
            {
                m_ContinuousMode = 1;
                toolStripSplitButtonCont.Text = Properties.Resources.continuous;
            }

            // As with the show-all toggle, existing results are redrawn and the first entry
            // selected.
            if (m_ListPane.Count() > 0)
            {
                showSearchResult();
                m_ListPane.SelectItem(0);
            }
        }

        /// <summary>
        /// Has an effect only in multi-tab mode. m_WebPane is cleared so later checks, such as the
        /// print handlers, do not use a closed pane.
        /// </summary>
        private void closeAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_multiTab == true)
            {
                CloseAllDocuments();
                m_WebPane = null;
            }
        }

        /// <summary>
        /// Unlike close-all, this runs in either tab mode. It then creates a fresh document named
        /// "Dict", resets the dock layout and sets the tab title for the current dictionary.
        /// </summary>
        private void resetLayoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CloseAllDocuments();
            m_WebPane = null;
            m_DocPane = CreateNewDocument("Dict");
            DoResetLayout();
            showTabTitle(m_dictNumber);
        }

        /// <summary>
        /// Turning multi-tab mode off closes every document and leaves a single pane named after
        /// the current dictionary, docked as a document and activated. Turning it on changes only
        /// the flag.
        /// </summary>
        private void tabModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_multiTab = !m_multiTab;
            if (m_multiTab == false)
            {
                CloseAllDocuments();

                String name = mDictionary.GetDictionaryName(m_dictNumber);
                m_DocPane = CreateNewDocument(name);
                m_DocPane.Show(dockPanel1, DockState.Document);
                m_DocPane.Activate();

                m_WebPane = null;
            }
        }

        /// <summary>
        /// Syncs the check mark with m_multiTab each time the View menu opens.
        /// </summary>
        private void viewToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            tabModeToolStripMenuItem.Checked = m_multiTab;
        }


        //
        //辞書ボタン
        //
        private void dictionarySelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 means search all dictionaries, and index n means dictionary n-1. With 3
            // dictionaries the valid range is 0..3, and index 2 selects m_dictNumber 1.
            int select = dictionarySelector.SelectedIndex;
            if (select >= 0 && select < mDictionary.GetDictionaryCount() + 1)
            {
                // Any open complex-search dialog is closed whenever the dictionary changes.
                if(cplx_dlg!=null && cplx_dlg.IsDisposed == false)
                {
                    cplx_dlg.Close();
                }

                // Every item in toolStrip2 is cast to ToolStripButton, and items are matched to
                // selector indexes by position, so the strip must hold only these buttons in
                // selector order.
                for (int i = 0; i < toolStrip2.Items.Count; i++)
                {
                    ((ToolStripButton)toolStrip2.Items[i]).Checked = false;
                }
                if (select == 0)
                {
                    m_SearchAllDict = 1;
                    ((ToolStripButton)toolStrip2.Items[0]).Checked = true;
                }
                else
                {
                    m_SearchAllDict = 0;
                    m_dictNumber = select - 1;
                    mDictionary.SelectDictionary(m_dictNumber);
                    ((ToolStripButton)toolStrip2.Items[select]).Checked = true;
                }

                // Re-runs search-method setup, the title and a fresh history for the new selection
                // before any search starts.
                setSearchMethod();

                showTitle();

                mDictionary.initHistory();
                setHistoryEnabled();

                // Repeats the current query against the new selection, except in T_MULTI mode or
                // with empty text; in those cases the menu is shown instead.
                if (m_searchMethod != (int)EBSearch.T_MULTI && searchWord.Text.Length > 0)
                {
                    DoSearch(searchWord.Text, false, false);
                    searchWord.ComboBox.Select();
                }
                else
                {
                    showMenu();
                }
            }

        }

        /// <summary>
        /// Each dictionary button's Name holds its selector index as text. Setting SelectedIndex
        /// triggers dictionarySelector_SelectedIndexChanged, which does the actual switch.
        /// </summary>
        private void dictionaryButton_Clicked(object sender, EventArgs e)
        {
            ToolStripButton button = sender as ToolStripButton;
            string name = button.Name;
            if (name != null && name.Length > 0)
            {
                // int.Parse throws if a button's Name is not numeric.
                int select = int.Parse(name);
                if (select >= 0 && select < mDictionary.GetDictionaryCount() + 1)
                {
                    dictionarySelector.SelectedIndex = select;
                }
            }
        }

        //
        //検索メソッド選択
        //
        private void searchMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, which would make the list lookup below
            // fail.
            int index = searchMethod.SelectedIndex;

            if (index == -1)
            {
                return;
            }

            // m_seachMethodList maps combo positions to EBSearch values, so positions need not
            // match the enum numbers.
            int newMethod = ((int)m_seachMethodList[index]);

            DoChangeSearchMethod(newMethod);
        }

        /// <summary>
        /// Applies a search method. Only the incremental and default cases change m_searchMethod
        /// and m_IncrementalSearch; complex, menu, graphic-menu and none open views instead and
        /// leave them unchanged.
        /// </summary>
        private void DoChangeSearchMethod(int _searchMethod)
        {
            // A complex-search dialog stays open only while complex search is being chosen.
            if (_searchMethod != (int)EBSearch.T_COMPLEX)
            {
                if (cplx_dlg != null && cplx_dlg.IsDisposed == false)
                {
                    cplx_dlg.Close();
                }
            }

            switch (_searchMethod)
            {
                // Incremental search is word search plus the m_IncrementalSearch flag, which
                // searchWord_TextChanged checks.
                case (int)EBSearch.T_INCREASE:
                    m_IncrementalSearch = 1;
                    m_searchMethod = (int)EBSearch.T_WORD;
                    break;
                case (int)EBSearch.T_COMPLEX:
                    // If the complex pane is docked to an edge, it is activated when hidden.
                    // Otherwise a modeless dialog is used, created only after the form has loaded
                    // and only if none is open.
                    if (m_ComplexPane.DockState == DockState.DockRight
                        || m_ComplexPane.DockState == DockState.DockBottom
                        || m_ComplexPane.DockState == DockState.DockLeft
                        || m_ComplexPane.DockState == DockState.DockTop
                        )
                    {
                        if (m_ComplexPane.Visible == false)
                        {
                            m_ComplexPane.Activate();
                        }
                    }
                    else
                    {
                        if (m_formLoaded == true)
                        {
                            if (cplx_dlg == null || cplx_dlg.IsDisposed == true)
                            {
                                cplx_dlg = new ComplexSearchDialog(mDictionary, m_maxHit, dpiScale);
                                // When the dialog reports new results, they are shown and the
                                // first entry selected, as the toolbar toggles do.
                                cplx_dlg.RefreshEvent += (sender, e) =>
                                {
                                    showSearchResult();
                                    m_ListPane.SelectItem(0);
                                };
                                cplx_dlg.Owner = this;
                                cplx_dlg.Show();
                            }
                        }
                    }
                    break;
                case (int)EBSearch.T_MENU:
                    // Runs only if the current dictionary has a menu. Sound is stopped, and the
                    // menu's page and offset go into m_lastJump, which addHistory uses later.
                    if (mDictionary.HaveSearchMethod(m_dictNumber, (int)EBSearch.T_MENU))
                    {
                        // コンテントもしくは図版をストップ
                        stopSound();

                        String s = mDictionary.GetMenu(m_dictNumber);
                        if (s != null)
                        {
                            this.m_lastJump.page = mDictionary.GetPage();
                            this.m_lastJump.offs = (short)mDictionary.GetOffs();

                            //
                            //ListPaneの検索結果を表示
                            //
                            if(mDictionary.ParseMenu(m_dictNumber) > 0)
                            {
                                showSearchResult();
                            }


                            WriteDocument(s, m_dictNumber, EBType.T_DEFAULT);
                            setHistoryEnabled();
                        }
                    }
                    break;
                case (int)EBSearch.T_GMENU:
                    // Same as the text menu, except that the list pane is cleared rather than
                    // filled from the graphic menu.
                    if (mDictionary.HaveSearchMethod(m_dictNumber, (int)EBSearch.T_GMENU))
                    {
                        // コンテントもしくは図版をストップ
                        stopSound();

                        string s = mDictionary.GetGraphicMenu(m_dictNumber);
                        if (s != null)
                        {
                            this.m_lastJump.page = mDictionary.GetPage();
                            this.m_lastJump.offs = (short)mDictionary.GetOffs();
                            WriteDocument(s, m_dictNumber, EBType.T_DEFAULT);
                            m_ListPane.Clear();
                            setHistoryEnabled();
                        }
                    }
                    break;
                // T_NONE opens web search instead of a dictionary search.
                case (int)EBSearch.T_NONE:
                    showWebSearch();
                    break;
                default:
                    // Any other method is stored as is, and incremental search is switched off.
                    m_IncrementalSearch = 0;
                    m_searchMethod = _searchMethod;
                    break;
            }
        }



        //
        // 履歴操作
        //
        void addHistory()
        {
            //最後の検索結果（一覧）をヒストリーに登録
            if (this.m_lastJump.page > 0)
            {
                // The page > 0 check above skips registration when no position was recorded. The
                // entry pairs the current dictionary with m_lastJump's page and offset.
                mDictionary.addHistory(this.m_dictNumber, (int)m_lastJump.page, m_lastJump.offs, 0, 0);
            }
        }


        /// <summary>
        /// Enter starts a full search; empty text is ignored. The dictionary number is adjusted
        /// before the search so the right dictionary is used.
        /// </summary>
        private void searchWord_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (searchWord.Text.Length > 0)
                {
                    adjustDictionaryNumber();

                    DoSearch(searchWord.Text, false, false);
                }
            }
        }

        /// <summary>
        /// Searches on every text change, only when incremental mode was chosen (T_INCREASE). It
        /// passes true as the second DoSearch argument where the Enter path passes false.
        /// </summary>
        private void searchWord_TextChanged(object sender, EventArgs e)
        {
            if (m_IncrementalSearch == 1)
            {
                if (searchWord.Text.Length > 0)
                {
                    adjustDictionaryNumber();

                    DoSearch(searchWord.Text, true, false);
                }
            }
        }



        //
        // 辞書の追加
        //
        private void addDictionaryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The filter lists catalog names and the index or data extensions that are handled
            // below.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.FileName = "CATALOG(S)";
            ofd.Filter = "CATALOG(S)|CATALOG*;*.dic;*.idx;*.ebd;*.ifo;*.mdx;*.dsl;*.dz" +
                "|すべてのファイル(*.*)|*.*";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                string ext = Path.GetExtension(ofd.FileName).ToLower();
                // For a DSL file, an existing index named by appending ".ebd" ("a.dsl" becomes
                // "a.dsl.ebd") is added directly; otherwise one is built in the background and
                // added when done.
                if (ext == ".dsl") //DSL辞書
                {

                    FileInfo fileInfo = new FileInfo(ofd.FileName + ".ebd");
                    if (fileInfo.Exists == true)
                    {
                        mDictionary.AddCatalog(ofd.FileName + ".ebd");
                        setDictionaryNames();
                        mDictionary.SaveGroup(m_strGrpName);
                    }
                    else
                    {
                        MakeDSLIndex(ofd.FileName);
                    }
                }
                else if (ext == ".dz") //DSL拡張辞書
                {
                    // Removes ".dz" to find the DSL name: "dir\a.dsl.dz" becomes "dir\a.dsl", and
                    // the index looked for is "dir\a.dsl.ebd". A .dz name that does not end in
                    // .dsl once stripped is ignored. If the index is missing, the .dz file itself
                    // is passed to MakeDSLIndex.
                    string full = Path.GetDirectoryName(ofd.FileName) + "\\" + Path.GetFileNameWithoutExtension(ofd.FileName);
                    if (Path.GetExtension(full) == ".dsl") //DSL辞書
                    {
                        FileInfo fileInfo = new FileInfo(full + ".ebd");
                        if (fileInfo.Exists == true)
                        {
                            mDictionary.AddCatalog(full + ".ebd");
                            setDictionaryNames();
                            mDictionary.SaveGroup(m_strGrpName);
                        }
                        else
                        {
                            MakeDSLIndex(ofd.FileName);
                        }
                    }
                }
                else
                {
                    // Every other file is treated as a catalog; the button names are rebuilt and
                    // the group is saved after each add.
                    mDictionary.AddCatalog(ofd.FileName);
                    setDictionaryNames();
                    mDictionary.SaveGroup(m_strGrpName);
                }
            }
        }

        /// <summary>
        /// Reads settings with ParseDSL and starts the background index build. The keys Name,
        /// Output_Path and Encoding must be present, or the dictionary indexer throws.
        /// </summary>
        public void MakeDSLIndex(String fileName)
        {
            Dictionary<string, string> config = dslHelper.ParseDSL(fileName, false);

            String Name = config["Name"];
            String Output = config["Output_Path"];
            // Encoding is a number that indexes Enc: 0 is utf-16, 1 is utf-8, 2 is ascii. A value
            // outside 0..2 throws IndexOutOfRangeException.
            int enc = Int32.Parse(config["Encoding"]);

            // The search-key sort mode is fixed at 1 here.
            int Sortkey = 1; 
            String[] Enc = new String[] { "utf-16", "utf-8", "ascii" };
            String Encoding = Enc[enc];

            // The timer is started before the worker so convertEchoCallback can show progress
            // while indexing runs. It is stopped in DoConvertAsync_finish. RunWorkerAsync throws
            // while the worker is still busy, so only one index build runs at a time.
            g_convertEchoTimer.Start();
            // DoConvertAsync unpacks this array by position, so the element order and the boxed
            // Int32 types of the last two entries must stay as they are.
            g_ConvertWorker.RunWorkerAsync(new object[]
            {
                    fileName, //DSLフルパス
                    Output,  //EBDフルパス
                    Encoding,
                    Name,       //見出し 
                    Sortkey,      //検索キーソート 0:Γ区別しない, 1:Γを無視する, 2:ΓのみをΩとして区別する
                    4 // Format 1:テキスト, 2:HTML, 3:DSL=テキスト, 4:DSL変換
            });
        }

        /// <summary>
        /// Runs on the worker thread. It unpacks the arguments in the order MakeDSLIndex packed
        /// them and runs the import.
        /// </summary>
        private void DoConvertAsync(Object sender, DoWorkEventArgs e)
        {
            Object[] paramlist = (Object[])e.Argument;
            String input = (String)paramlist[0];
            String output = (String)paramlist[1];
            String encoding = (String)paramlist[2];
            String title = (String)paramlist[3];
            Int32 sortkey = (Int32)paramlist[4];
            Int32 format = (Int32)paramlist[5];

            dslHelper.ImportFromDSLText(input, output, encoding, title, sortkey, format);
            // The finish step touches controls and mDictionary, so it is marshalled back to the UI
            // thread with Invoke. It is reached only if the import returns normally.
            this.Invoke(new Action<String>(DoConvertAsync_finish), output);

        }

        /// <summary>
        /// Stops the progress timer, shows the final record count, then registers the new index,
        /// refreshes the names and saves the group.
        /// </summary>
        private void DoConvertAsync_finish(String outpath)
        {
            g_convertEchoTimer.Stop();
            statusMessage.Text = "Indexing : " + dslHelper.Name + " : " + dslHelper.Count.ToString() + " records done!";

            mDictionary.AddCatalog(outpath);
            setDictionaryNames();
            mDictionary.SaveGroup(m_strGrpName);
        }

        /// <summary>
        /// Timer tick handler that shows the current dslHelper name and record count while indexing
        /// runs.
        /// </summary>
        private void convertEchoCallback(System.Object sender, EventArgs e)
        {
            statusMessage.Text = "Indexing : " + dslHelper.Name + " : " + dslHelper.Count.ToString();
        }


        //
        //辞書リストの参照
        //
        private void editDictionariesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog edits mDictionary and m_groups directly. On OK the groups go to
            // groups.dat in the data folder, then the buttons are rebuilt, the group saved and the
            // profile reloaded; cancel persists nothing here.
            DictionaryDialogBox dlgbox = new DictionaryDialogBox(mDictionary,m_groupNo,m_groups,m_strDataPath);
            dlgbox.Owner = this;

            if (dlgbox.ShowDialog() == DialogResult.OK)
            {
                m_groups.Save(m_strDataPath + "\\groups.dat");

                setDictionaryNames();
                mDictionary.SaveGroup(m_strGrpName);
                mDictionary.ReloadProfile();
            }
        }

        /// <summary>
        /// Lets the user choose a new dictionary root folder, starting from the current one.
        /// </summary>
        private void reloadDictionariesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var Dlg = new System.Windows.Forms.FolderBrowserDialog();
            Dlg.Description = "Select EPWING/EB Dictionary Folder";
            Dlg.RootFolder = Environment.SpecialFolder.Desktop;
            Dlg.SelectedPath = m_strDictinaryPath;

            if (Dlg.ShowDialog() == DialogResult.OK)
            {
                string response = Dlg.SelectedPath;
                if (response != null && response.Length > 0)
                {
                    // The new folder is applied only when a group name is set; otherwise the
                    // choice is dropped. The path is set before the group is reloaded, and the
                    // buttons are rebuilt from the reloaded list before the group is saved.
                    if (m_strGrpName != null && m_strGrpName.Length > 0)
                    {
                        m_strDictinaryPath = response;

                        mDictionary.SetDictionaryPath(m_strDictinaryPath);
                        // 辞書グループ読み込み
                        mDictionary.ReloadGroup(m_strGrpName);

                        //辞書ボタン入れ替え
                        setDictionaryNames();

                        //辞書グループ保存
                        mDictionary.SaveGroup(m_strGrpName);
                    }
                }
            }
        }


        /// <summary>
        /// All settings work is delegated to DoSettings.
        /// </summary>
        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSettings();

        }


        /// <summary>
        /// Closes the main form the normal way, as the window's close button does.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Shows the About box as a modal dialog owned by this form.
        /// </summary>
        private void aboutEBWin2ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutDialog dlg = new AboutDialog();
            dlg.Owner = this;

            dlg.ShowDialog();
        }

        private void copyrightToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //EB辞書の場合
            string str = mDictionary.GetCopyright(m_dictNumber);
            if (str != null && str.Length > 0)
            {
                this.m_lastJump.page = mDictionary.GetPage();
                this.m_lastJump.offs = (short)mDictionary.GetOffs();
                WriteDocument(str, m_dictNumber, (EBType)mDictionary.GetEBType());
            }
            else
            {
                // Otherwise, for .idx catalogs only, a Hanrei.chm file in the catalog folder is
                // opened through Process.Start if it exists.
                string catalog = mDictionary.GetCatalog(m_dictNumber);
                if (Path.GetExtension(catalog).ToLower() == ".idx")
                {
                    string filename = Path.GetDirectoryName(catalog) + "\\" + "Hanrei.chm";
                    if (File.Exists(filename) == true)
                    {
                        System.Diagnostics.Process.Start(filename);
                    }
                }
            }
        }


        private void prevPageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            doPrevPage();
        }

        private void nextPageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            doNextPage();
        }

        /// <summary>
        /// A visible web pane takes priority for printing. In multi-tab mode, the current
        /// dictionary's tab is looked up by name and m_DocPane is reassigned to it first.
        /// </summary>
        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_WebPane != null && m_WebPane.Visible == true)
            {
                m_WebPane.ShowPrintDialog();
                return;
            }

            if (m_multiTab == true)
            {
                String name = GetTabName(m_dictNumber);
                m_DocPane = (DocPane)FindDocument(name);
            }
            if (m_DocPane != null)
            {
                m_DocPane.ShowPrintDialog();
            }
        }

        /// <summary>
        /// Uses the same target selection as printing, but opens the preview dialog.
        /// </summary>
        private void printPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_WebPane != null && m_WebPane.Visible == true)
            {
                m_WebPane.ShowPrintPreviewDialog();
                return;
            }

            if (m_multiTab == true)
            {
                String name = GetTabName(m_dictNumber);
                m_DocPane = (DocPane)FindDocument(name);
            }
            if (m_DocPane != null)
            {
                m_DocPane.ShowPrintPreviewDialog();
            }
        }

        //
        //辞書グループの選択
        //
        private void groupToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            // The group menu is rebuilt each time it opens. An untitled group falls back to its
            // file name, and the index becomes both a mnemonic ("Main(&0)") and the item Name that
            // the click handler parses; the current group is checked.
            groupToolStripMenuItem.DropDownItems.Clear();
            for (int i = 0; i < m_groups.Count(); i++)
            {
                var info = m_groups.GetGroupItem(i);
                string title = info.title;
                if (title.Length == 0)
                {
                    title = info.filename;
                }
                ToolStripMenuItem tool = new ToolStripMenuItem();
                tool.Text = title + "(&" + i + ")";
                tool.Name = i.ToString();
                tool.Click += new EventHandler(group1ToolStripMenuItem_Click);
                if (m_groupNo == i)
                {
                    tool.Checked = true;
                }

                groupToolStripMenuItem.DropDownItems.Add(tool);
            }
        }

        /// <summary>
        /// Parses the index from the item Name, checks it against the group count, closes all
        /// documents and switches group.
        /// </summary>
        private void group1ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            String name = ((ToolStripMenuItem)sender).Name;
            if (name != null && name.Length > 0)
            {
                int grp = int.Parse(name);
                if (grp >= 0 && grp < m_groups.Count())
                {
                    CloseAllDocuments();
                    this.SelectGroup(grp);
                }
            }
        }

        /// <summary>
        /// Loads a word list from a chosen file and refreshes the word-book pane.
        /// </summary>
        private void importWordBookToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.FileName = "";
            ofd.Filter = "WordBook|*.txt;*.csv|すべてのファイル(*.*)|*.*";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                m_wordbook.Load(ofd.FileName);
                showWordBookItems();
            }
        }

        /// <summary>
        /// Starts the same helper program as the user-dictionary converter item.
        /// </summary>
        private void eBMakerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExecuteUtility("EBMaker.exe", "");
        }


        //
        // ブックマーク項目の削除
        //
        private void deleteItemToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            // Removes the selected bookmark by its list position and redraws the list; -1 (no
            // selection) does nothing.
            int pos = m_BookMarkPane.SelectedItem();
            if (pos > -1)
            {
                m_bookmark.RemoveAt(pos);
                showBookmarks();
            }
        }

        //
        // ドラッグアンドドロップ
        //
        private void Form1_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted, as copies; other data leaves the effect at None, so
            // they cannot be dropped.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
        }

        private void Form1_DragDrop(object sender, DragEventArgs e)
        {
            // Sorts each dropped file by name: catalog files, DSL files and DSL .dz files follow
            // the same rules as adding a dictionary from the menu.
            string[] allFiles = (string[])e.Data.GetData(DataFormats.FileDrop);

            foreach (var fileName in allFiles)
            {
                String ext = Path.GetExtension(fileName);
                // Any name starting with "catalog" in any case (for example CATALOGS) counts as a
                // catalog, as do the listed extensions.
                if (Path.GetFileName(fileName).ToLower().StartsWith("catalog")
                    || ext.ToLower() == ".idx" || ext.ToLower() == ".dic" || ext.ToLower() == ".mdx"
                    || ext.ToLower() == ".ifo" || ext.ToLower() == ".ebd")
                {
                    mDictionary.AddCatalog(fileName);
                    setDictionaryNames();
                    mDictionary.SaveGroup(m_strGrpName);
                }
                else if (ext.ToLower() == ".dsl") //DSL辞書
                {
                    FileInfo fileInfo = new FileInfo(fileName + ".ebd");
                    if (fileInfo.Exists == true)
                    {
                        mDictionary.AddCatalog(fileName + ".ebd");
                        setDictionaryNames();
                        mDictionary.SaveGroup(m_strGrpName);
                    }
                    else
                    {
                        MakeDSLIndex(fileName);
                    }
                }
                else if (ext.ToLower() == ".dz") //DSL拡張辞書
                {
                    string full = Path.GetDirectoryName(fileName) + "\\" + Path.GetFileNameWithoutExtension(fileName);
                    if (Path.GetExtension(full) == ".dsl") //DSL辞書
                    {
                        FileInfo fileInfo = new FileInfo(full + ".ebd");
                        if (fileInfo.Exists == true)
                        {
                            mDictionary.AddCatalog(full + ".ebd");
                            setDictionaryNames();
                            mDictionary.SaveGroup(m_strGrpName);
                        }
                        else
                        {
                            MakeDSLIndex(fileName);
                        }
                    }
                }
                else if(m_WordBookPane.Visible == true)
                {
                    // Text and CSV files are loaded as word lists only while the word-book pane is
                    // visible; otherwise they are ignored.
                    if (ext.ToLower() == ".txt" || ext.ToLower() == ".csv")
                    {
                        m_wordbook.Load(fileName);
                        showWordBookItems();
                    }
                }
            }
        }

        /// <summary>
        /// Standard form disposal: the components container is disposed only when disposing is
        /// true, and the base class is always called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
