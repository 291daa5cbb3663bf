namespace EBWin4
{
    partial class Form1
    {
        /// <summary>
        /// Creates the window's menus, toolbars, status bar, context menus and dock panel, and wires
        /// each control to its handler in Form1*.cs. Toolbar buttons show text; no icons are drawn.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchWord = new System.Windows.Forms.ToolStripComboBox();
            this.searchButton = new System.Windows.Forms.ToolStripButton();
            this.dictionarySelector = new System.Windows.Forms.ToolStripComboBox();
            this.searchMethod = new System.Windows.Forms.ToolStripComboBox();
            this.addDictionaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editDictionariesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutEBWin2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopButton = new System.Windows.Forms.ToolStripButton();
            this.prevButton = new System.Windows.Forms.ToolStripButton();
            this.nextButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.statusMessage = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyrightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.prevPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nextPageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printPreviewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dictionaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.searchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reloadDictionariesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.tagInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bookInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hexDumpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rEADMEToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.bookmarkToolStripSplitButton = new System.Windows.Forms.ToolStripSplitButton();
            this.recentToolStripSplitButton = new System.Windows.Forms.ToolStripSplitButton();
            this.bookmarkToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.addBookmarkToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteBookmarkToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.recentToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteRecentToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.settingsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.keywordHistoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteKeywordHistoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.webToolStripSplitButton = new System.Windows.Forms.ToolStripSplitButton();
            this.webSearchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editWebDictionariesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.resultContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addBookmarkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logovistaGaijiConverterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.dummyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dummyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.dummyToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.copyListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eBDictUserDictionaryConverterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eBShrinkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.addItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.delteItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteContextItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editContextItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSplitButton1 = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripSplitButtonDown = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripSplitButtonUp = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripSplitButtonCont = new System.Windows.Forms.ToolStripSplitButton();
            this.copyHistoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dockPanel1 = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.closeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetLayoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eBMakerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.importWordBookToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.bookmarkContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.resultContextMenuStrip.SuspendLayout();
            this.bookmarkContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.editToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.groupToolStripMenuItem,
            this.dictionaryToolStripMenuItem,
            this.searchToolStripMenuItem,
            this.toolStripMenuItem1,
            this.toolsToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Name = "menuStrip1";
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addDictionaryToolStripMenuItem,
            this.editDictionariesToolStripMenuItem,
            this.reloadDictionariesToolStripMenuItem,
            this.toolStripSeparator1,
            this.importWordBookToolStripMenuItem1,
            this.toolStripSeparator4,
            this.printToolStripMenuItem,
            this.printPreviewToolStripMenuItem,
            this.toolStripSeparator5,
            this.settingsToolStripMenuItem,
            this.toolStripSeparator8,
            this.exitToolStripMenuItem});
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // addDictionaryToolStripMenuItem
            // 
            this.addDictionaryToolStripMenuItem.Name = "addDictionaryToolStripMenuItem";
            this.addDictionaryToolStripMenuItem.Text = "&Add Dictionary...";
            this.addDictionaryToolStripMenuItem.Click += new System.EventHandler(this.addDictionaryToolStripMenuItem_Click);
            // 
            // editDictionariesToolStripMenuItem
            // 
            this.editDictionariesToolStripMenuItem.Name = "editDictionariesToolStripMenuItem";
            this.editDictionariesToolStripMenuItem.Text = "&Dictionaries...";
            this.editDictionariesToolStripMenuItem.Click += new System.EventHandler(this.editDictionariesToolStripMenuItem_Click);
            // 
            // reloadDictionariesToolStripMenuItem
            // 
            this.reloadDictionariesToolStripMenuItem.Name = "reloadDictionariesToolStripMenuItem";
            this.reloadDictionariesToolStripMenuItem.Text = "&Reload Dictionaries...";
            this.reloadDictionariesToolStripMenuItem.Click += new System.EventHandler(this.reloadDictionariesToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // importWordBookToolStripMenuItem1
            // 
            this.importWordBookToolStripMenuItem1.Name = "importWordBookToolStripMenuItem1";
            this.importWordBookToolStripMenuItem1.Text = "Import &Word Book...";
            this.importWordBookToolStripMenuItem1.Click += new System.EventHandler(this.importWordBookToolStripMenuItem1_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // printToolStripMenuItem
            // 
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.Text = "&Print...";
            this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
            // 
            // printPreviewToolStripMenuItem
            // 
            this.printPreviewToolStripMenuItem.Name = "printPreviewToolStripMenuItem";
            this.printPreviewToolStripMenuItem.Text = "Print Pre&view...";
            this.printPreviewToolStripMenuItem.Click += new System.EventHandler(this.printPreviewToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Text = "&Settings...";
            this.settingsToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.selectAllToolStripMenuItem,
            this.toolStripSeparator7,
            this.findToolStripMenuItem,
            this.toolStripSeparator12,
            this.copyListToolStripMenuItem,
            this.toolStripSeparator13,
            this.keywordHistoryToolStripMenuItem,
            this.deleteKeywordHistoryToolStripMenuItem,
            this.copyHistoryToolStripMenuItem});
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Text = "&Edit";
            this.editToolStripMenuItem.DropDownOpening += new System.EventHandler(this.editToolStripMenuItem_DropDownOpening);
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            this.cutToolStripMenuItem.Text = "Cu&t";
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Text = "&Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Text = "&Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.Text = "Select &All";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            // 
            // findToolStripMenuItem
            // 
            this.findToolStripMenuItem.Name = "findToolStripMenuItem";
            this.findToolStripMenuItem.Text = "&Find";
            this.findToolStripMenuItem.Click += new System.EventHandler(this.findToolStripMenuItem_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            // 
            // copyListToolStripMenuItem
            // 
            this.copyListToolStripMenuItem.Name = "copyListToolStripMenuItem";
            this.copyListToolStripMenuItem.Text = "Copy &List";
            this.copyListToolStripMenuItem.Click += new System.EventHandler(this.copyListToolStripMenuItem_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            // 
            // keywordHistoryToolStripMenuItem
            // 
            this.keywordHistoryToolStripMenuItem.Name = "keywordHistoryToolStripMenuItem";
            this.keywordHistoryToolStripMenuItem.Text = "&Keyword History";
            this.keywordHistoryToolStripMenuItem.Click += new System.EventHandler(this.openHistoryToolStripMenuItem_Click);
            // 
            // deleteKeywordHistoryToolStripMenuItem
            // 
            this.deleteKeywordHistoryToolStripMenuItem.Name = "deleteKeywordHistoryToolStripMenuItem";
            this.deleteKeywordHistoryToolStripMenuItem.Text = "&Delete Keyword History";
            this.deleteKeywordHistoryToolStripMenuItem.Click += new System.EventHandler(this.deleteKeywordHistoryToolStripMenuItem_Click);
            // 
            // copyHistoryToolStripMenuItem
            // 
            this.copyHistoryToolStripMenuItem.Name = "copyHistoryToolStripMenuItem";
            this.copyHistoryToolStripMenuItem.Text = "Copy Keyword &History";
            this.copyHistoryToolStripMenuItem.Click += new System.EventHandler(this.copyHistoryToolStripMenuItem_Click);
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyrightToolStripMenuItem,
            this.prevPageToolStripMenuItem,
            this.nextPageToolStripMenuItem,
            this.toolStripSeparator9,
            this.closeAllToolStripMenuItem,
            this.resetLayoutToolStripMenuItem,
            this.tabModeToolStripMenuItem,
            this.toolStripSeparator10,
            this.tagInfoToolStripMenuItem,
            this.bookInfoToolStripMenuItem,
            this.hexDumpToolStripMenuItem});
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Text = "&View";
            this.viewToolStripMenuItem.DropDownOpening += new System.EventHandler(this.viewToolStripMenuItem_DropDownOpening);
            // 
            // copyrightToolStripMenuItem
            // 
            this.copyrightToolStripMenuItem.Name = "copyrightToolStripMenuItem";
            this.copyrightToolStripMenuItem.Text = "&Copyright";
            this.copyrightToolStripMenuItem.Click += new System.EventHandler(this.copyrightToolStripMenuItem_Click);
            // 
            // prevPageToolStripMenuItem
            // 
            this.prevPageToolStripMenuItem.Name = "prevPageToolStripMenuItem";
            this.prevPageToolStripMenuItem.Text = "P&revious Page";
            this.prevPageToolStripMenuItem.Click += new System.EventHandler(this.prevPageToolStripMenuItem_Click);
            // 
            // nextPageToolStripMenuItem
            // 
            this.nextPageToolStripMenuItem.Name = "nextPageToolStripMenuItem";
            this.nextPageToolStripMenuItem.Text = "&Next Page";
            this.nextPageToolStripMenuItem.Click += new System.EventHandler(this.nextPageToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            // 
            // closeAllToolStripMenuItem
            // 
            this.closeAllToolStripMenuItem.Name = "closeAllToolStripMenuItem";
            this.closeAllToolStripMenuItem.Text = "Close &All";
            this.closeAllToolStripMenuItem.Click += new System.EventHandler(this.closeAllToolStripMenuItem_Click);
            // 
            // resetLayoutToolStripMenuItem
            // 
            this.resetLayoutToolStripMenuItem.Name = "resetLayoutToolStripMenuItem";
            this.resetLayoutToolStripMenuItem.Text = "Reset &Layout";
            this.resetLayoutToolStripMenuItem.Click += new System.EventHandler(this.resetLayoutToolStripMenuItem_Click);
            // 
            // tabModeToolStripMenuItem
            // 
            this.tabModeToolStripMenuItem.Name = "tabModeToolStripMenuItem";
            this.tabModeToolStripMenuItem.Text = "&Tab Mode";
            this.tabModeToolStripMenuItem.Click += new System.EventHandler(this.tabModeToolStripMenuItem_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            // 
            // tagInfoToolStripMenuItem
            // 
            this.tagInfoToolStripMenuItem.Name = "tagInfoToolStripMenuItem";
            this.tagInfoToolStripMenuItem.Text = "Ta&g Info";
            this.tagInfoToolStripMenuItem.Click += new System.EventHandler(this.tagInfoToolStripMenuItem_Click);
            // 
            // bookInfoToolStripMenuItem
            // 
            this.bookInfoToolStripMenuItem.Name = "bookInfoToolStripMenuItem";
            this.bookInfoToolStripMenuItem.Text = "&Book Info";
            this.bookInfoToolStripMenuItem.Click += new System.EventHandler(this.bookInfoToolStripMenuItem_Click);
            // 
            // hexDumpToolStripMenuItem
            // 
            this.hexDumpToolStripMenuItem.Name = "hexDumpToolStripMenuItem";
            this.hexDumpToolStripMenuItem.Text = "&Hex Dump";
            this.hexDumpToolStripMenuItem.Click += new System.EventHandler(this.hexDumpToolStripMenuItem_Click);
            this.groupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dummyToolStripMenuItem});
            // 
            // groupToolStripMenuItem
            // 
            this.groupToolStripMenuItem.Name = "groupToolStripMenuItem";
            this.groupToolStripMenuItem.Text = "&Group";
            this.groupToolStripMenuItem.DropDownOpening += new System.EventHandler(this.groupToolStripMenuItem_DropDownOpening);
            // 
            // dummyToolStripMenuItem
            // 
            this.dummyToolStripMenuItem.Name = "dummyToolStripMenuItem";
            this.dummyToolStripMenuItem.Text = "dummy";
            this.dictionaryToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dummyToolStripMenuItem1});
            // 
            // dictionaryToolStripMenuItem
            // 
            this.dictionaryToolStripMenuItem.Name = "dictionaryToolStripMenuItem";
            this.dictionaryToolStripMenuItem.Text = "&Dictionary";
            this.dictionaryToolStripMenuItem.DropDownOpening += new System.EventHandler(this.dictionaryToolStripMenuItem_DropDownOpening);
            // 
            // dummyToolStripMenuItem1
            // 
            this.dummyToolStripMenuItem1.Name = "dummyToolStripMenuItem1";
            this.dummyToolStripMenuItem1.Text = "dummy";
            this.searchToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dummyToolStripMenuItem2});
            // 
            // searchToolStripMenuItem
            // 
            this.searchToolStripMenuItem.Name = "searchToolStripMenuItem";
            this.searchToolStripMenuItem.Text = "&Search";
            this.searchToolStripMenuItem.DropDownOpening += new System.EventHandler(this.searchToolStripMenuItem_DropDownOpening);
            // 
            // dummyToolStripMenuItem2
            // 
            this.dummyToolStripMenuItem2.Name = "dummyToolStripMenuItem2";
            this.dummyToolStripMenuItem2.Text = "dummy";
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addItemToolStripMenuItem,
            this.delteItemToolStripMenuItem,
            this.editItemToolStripMenuItem});
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Text = "&Item";
            this.toolStripMenuItem1.DropDownOpening += new System.EventHandler(this.toolStripMenuItem1_DropDownOpening);
            // 
            // addItemToolStripMenuItem
            // 
            this.addItemToolStripMenuItem.Name = "addItemToolStripMenuItem";
            this.addItemToolStripMenuItem.Text = "&Add Item...";
            this.addItemToolStripMenuItem.Click += new System.EventHandler(this.addItemToolStripMenuItem_Click);
            // 
            // delteItemToolStripMenuItem
            // 
            this.delteItemToolStripMenuItem.Name = "delteItemToolStripMenuItem";
            this.delteItemToolStripMenuItem.Text = "&Delete Item";
            this.delteItemToolStripMenuItem.Click += new System.EventHandler(this.delteItemToolStripMenuItem_Click);
            // 
            // editItemToolStripMenuItem
            // 
            this.editItemToolStripMenuItem.Name = "editItemToolStripMenuItem";
            this.editItemToolStripMenuItem.Text = "&Edit Item...";
            this.editItemToolStripMenuItem.Click += new System.EventHandler(this.editItemToolStripMenuItem_Click);
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.logovistaGaijiConverterToolStripMenuItem,
            this.toolStripSeparator11,
            this.eBDictUserDictionaryConverterToolStripMenuItem,
            this.eBShrinkToolStripMenuItem,
            this.toolStripSeparator16,
            this.eBMakerToolStripMenuItem});
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // logovistaGaijiConverterToolStripMenuItem
            // 
            this.logovistaGaijiConverterToolStripMenuItem.Name = "logovistaGaijiConverterToolStripMenuItem";
            this.logovistaGaijiConverterToolStripMenuItem.Text = "&LogoVista Gaiji Converter...";
            this.logovistaGaijiConverterToolStripMenuItem.Click += new System.EventHandler(this.logovistaGaijiConverterToolStripMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            // 
            // eBDictUserDictionaryConverterToolStripMenuItem
            // 
            this.eBDictUserDictionaryConverterToolStripMenuItem.Name = "eBDictUserDictionaryConverterToolStripMenuItem";
            this.eBDictUserDictionaryConverterToolStripMenuItem.Text = "User Dictionary &Converter";
            this.eBDictUserDictionaryConverterToolStripMenuItem.Click += new System.EventHandler(this.EBDictUserDictionaryConverterToolStripMenuItem_Click);
            // 
            // eBShrinkToolStripMenuItem
            // 
            this.eBShrinkToolStripMenuItem.Name = "eBShrinkToolStripMenuItem";
            this.eBShrinkToolStripMenuItem.Text = "EB&Shrink";
            this.eBShrinkToolStripMenuItem.Click += new System.EventHandler(this.EBShrinkToolStripMenuItem_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            // 
            // eBMakerToolStripMenuItem
            // 
            this.eBMakerToolStripMenuItem.Name = "eBMakerToolStripMenuItem";
            this.eBMakerToolStripMenuItem.Text = "EB&Maker";
            this.eBMakerToolStripMenuItem.Click += new System.EventHandler(this.eBMakerToolStripMenuItem_Click);
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.rEADMEToolStripMenuItem,
            this.toolStripSeparator15,
            this.aboutEBWin2ToolStripMenuItem});
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // rEADMEToolStripMenuItem
            // 
            this.rEADMEToolStripMenuItem.Name = "rEADMEToolStripMenuItem";
            this.rEADMEToolStripMenuItem.Text = "&README";
            this.rEADMEToolStripMenuItem.Click += new System.EventHandler(this.ReadmeToolStripMenuItem_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            // 
            // aboutEBWin2ToolStripMenuItem
            // 
            this.aboutEBWin2ToolStripMenuItem.Name = "aboutEBWin2ToolStripMenuItem";
            this.aboutEBWin2ToolStripMenuItem.Text = "&About";
            this.aboutEBWin2ToolStripMenuItem.Click += new System.EventHandler(this.aboutEBWin2ToolStripMenuItem_Click);
            this.tabModeToolStripMenuItem.Checked = true;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.searchWord,
            this.searchButton,
            this.stopButton,
            this.toolStripSeparator2,
            this.dictionarySelector,
            this.searchMethod,
            this.toolStripSeparator3,
            this.prevButton,
            this.nextButton,
            this.toolStripSeparator6,
            this.menuToolStripButton,
            this.webToolStripSplitButton,
            this.bookmarkToolStripSplitButton,
            this.recentToolStripSplitButton,
            this.settingsToolStripButton});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // searchWord
            // 
            this.searchWord.Name = "searchWord";
            this.searchWord.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.searchWord_KeyPress);
            this.searchWord.KeyDown += new System.Windows.Forms.KeyEventHandler(this.searchWord_KeyDown);
            this.searchWord.TextChanged += new System.EventHandler(this.searchWord_TextChanged);
            // 
            // searchButton
            // 
            this.searchButton.Name = "searchButton";
            this.searchButton.Text = "Search";
            this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
            this.searchButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            // 
            // stopButton
            // 
            this.stopButton.Name = "stopButton";
            this.stopButton.Text = "Stop";
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            this.stopButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // dictionarySelector
            // 
            this.dictionarySelector.Name = "dictionarySelector";
            this.dictionarySelector.SelectedIndexChanged += new System.EventHandler(this.dictionarySelector_SelectedIndexChanged);
            // 
            // searchMethod
            // 
            this.searchMethod.Name = "searchMethod";
            this.searchMethod.SelectedIndexChanged += new System.EventHandler(this.searchMethod_SelectedIndexChanged);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // prevButton
            // 
            this.prevButton.Name = "prevButton";
            this.prevButton.Text = "Back";
            this.prevButton.Click += new System.EventHandler(this.prevButton_Click);
            this.prevButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            // 
            // nextButton
            // 
            this.nextButton.Name = "nextButton";
            this.nextButton.Text = "Forward";
            this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
            this.nextButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            // 
            // menuToolStripButton
            // 
            this.menuToolStripButton.Name = "menuToolStripButton";
            this.menuToolStripButton.Text = "Menu";
            this.menuToolStripButton.Click += new System.EventHandler(this.menuToolStripButton_Click);
            this.menuToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.webToolStripSplitButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.webSearchToolStripMenuItem,
            this.editWebDictionariesToolStripMenuItem});
            // 
            // webToolStripSplitButton
            // 
            this.webToolStripSplitButton.Name = "webToolStripSplitButton";
            this.webToolStripSplitButton.Text = "Web";
            this.webToolStripSplitButton.ButtonClick += new System.EventHandler(this.webToolStripSplitButton_ButtonClick);
            this.webToolStripSplitButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            // 
            // webSearchToolStripMenuItem
            // 
            this.webSearchToolStripMenuItem.Name = "webSearchToolStripMenuItem";
            this.webSearchToolStripMenuItem.Text = "&Web Search";
            this.webSearchToolStripMenuItem.Click += new System.EventHandler(this.webSearchToolStripMenuItem_Click);
            // 
            // editWebDictionariesToolStripMenuItem
            // 
            this.editWebDictionariesToolStripMenuItem.Name = "editWebDictionariesToolStripMenuItem";
            this.editWebDictionariesToolStripMenuItem.Text = "&Edit Web Dictionaries...";
            this.editWebDictionariesToolStripMenuItem.Click += new System.EventHandler(this.editWebDictionariesToolStripMenuItem_Click);
            this.bookmarkToolStripSplitButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bookmarkToolStripMenuItem2,
            this.addBookmarkToolStripMenuItem2,
            this.deleteBookmarkToolStripMenuItem2});
            // 
            // bookmarkToolStripSplitButton
            // 
            this.bookmarkToolStripSplitButton.Name = "bookmarkToolStripSplitButton";
            this.bookmarkToolStripSplitButton.Text = "Bookmark";
            this.bookmarkToolStripSplitButton.ButtonClick += new System.EventHandler(this.bookmarkToolStripSplitButton_ButtonClick);
            this.bookmarkToolStripSplitButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            // 
            // bookmarkToolStripMenuItem2
            // 
            this.bookmarkToolStripMenuItem2.Name = "bookmarkToolStripMenuItem2";
            this.bookmarkToolStripMenuItem2.Text = "Show &Bookmarks";
            this.bookmarkToolStripMenuItem2.Click += new System.EventHandler(this.bookmarkToolStripMenuItem2_Click);
            // 
            // addBookmarkToolStripMenuItem2
            // 
            this.addBookmarkToolStripMenuItem2.Name = "addBookmarkToolStripMenuItem2";
            this.addBookmarkToolStripMenuItem2.Text = "&Add Bookmark";
            this.addBookmarkToolStripMenuItem2.Click += new System.EventHandler(this.addBookmarkToolStripMenuItem2_Click);
            // 
            // deleteBookmarkToolStripMenuItem2
            // 
            this.deleteBookmarkToolStripMenuItem2.Name = "deleteBookmarkToolStripMenuItem2";
            this.deleteBookmarkToolStripMenuItem2.Text = "&Delete All Bookmarks";
            this.deleteBookmarkToolStripMenuItem2.Click += new System.EventHandler(this.deleteBookmarkToolStripMenuItem2_Click);
            this.recentToolStripSplitButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.recentToolStripMenuItem2,
            this.deleteRecentToolStripMenuItem2});
            // 
            // recentToolStripSplitButton
            // 
            this.recentToolStripSplitButton.Name = "recentToolStripSplitButton";
            this.recentToolStripSplitButton.Text = "Recent";
            this.recentToolStripSplitButton.ButtonClick += new System.EventHandler(this.recentToolStripSplitButton_ButtonClick);
            this.recentToolStripSplitButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            // 
            // recentToolStripMenuItem2
            // 
            this.recentToolStripMenuItem2.Name = "recentToolStripMenuItem2";
            this.recentToolStripMenuItem2.Text = "Show &Recent";
            this.recentToolStripMenuItem2.Click += new System.EventHandler(this.recentToolStripMenuItem2_Click);
            // 
            // deleteRecentToolStripMenuItem2
            // 
            this.deleteRecentToolStripMenuItem2.Name = "deleteRecentToolStripMenuItem2";
            this.deleteRecentToolStripMenuItem2.Text = "&Delete All Recent";
            this.deleteRecentToolStripMenuItem2.Click += new System.EventHandler(this.deleteRecentToolStripMenuItem2_Click);
            // 
            // settingsToolStripButton
            // 
            this.settingsToolStripButton.Name = "settingsToolStripButton";
            this.settingsToolStripButton.Text = "Settings";
            this.settingsToolStripButton.Click += new System.EventHandler(this.settingsToolStripButton_Click);
            this.settingsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.searchWord.Size = new System.Drawing.Size(180, 23);
            this.dictionarySelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.dictionarySelector.Size = new System.Drawing.Size(160, 23);
            this.searchMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.searchMethod.Size = new System.Drawing.Size(110, 23);
            // 
            // toolStrip2
            // 
            this.toolStrip2.Name = "toolStrip2";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusMessage,
            this.toolStripStatusLabel1,
            this.toolStripSplitButton1,
            this.toolStripSplitButtonUp,
            this.toolStripSplitButtonDown,
            this.toolStripSplitButtonCont});
            this.statusStrip1.Name = "statusStrip1";
            // 
            // statusMessage
            // 
            this.statusMessage.Name = "statusMessage";
            this.statusMessage.Text = "";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Text = "";
            // 
            // toolStripSplitButton1
            // 
            this.toolStripSplitButton1.Name = "toolStripSplitButton1";
            this.toolStripSplitButton1.Text = "Show all items";
            this.toolStripSplitButton1.ButtonClick += new System.EventHandler(this.toolStripSplitButton1_ButtonClick);
            this.toolStripSplitButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            // 
            // toolStripSplitButtonUp
            // 
            this.toolStripSplitButtonUp.Name = "toolStripSplitButtonUp";
            this.toolStripSplitButtonUp.Text = "▲";
            this.toolStripSplitButtonUp.ButtonClick += new System.EventHandler(this.toolStripSplitButtonUp_ButtonClick);
            this.toolStripSplitButtonUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            // 
            // toolStripSplitButtonDown
            // 
            this.toolStripSplitButtonDown.Name = "toolStripSplitButtonDown";
            this.toolStripSplitButtonDown.Text = "▼";
            this.toolStripSplitButtonDown.ButtonClick += new System.EventHandler(this.toolStripSplitButtonDown_ButtonClick);
            this.toolStripSplitButtonDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            // 
            // toolStripSplitButtonCont
            // 
            this.toolStripSplitButtonCont.Name = "toolStripSplitButtonCont";
            this.toolStripSplitButtonCont.Text = "Continuous";
            this.toolStripSplitButtonCont.ButtonClick += new System.EventHandler(this.toolStripSplitButtonCont_ButtonClick);
            this.toolStripSplitButtonCont.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabel1.Spring = true;
            // 
            // resultContextMenuStrip
            // 
            this.resultContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addBookmarkToolStripMenuItem,
            this.toolStripSeparator14,
            this.deleteContextItemToolStripMenuItem,
            this.editContextItemToolStripMenuItem});
            this.resultContextMenuStrip.Name = "resultContextMenuStrip";
            this.resultContextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.resultContextMenuStrip_Opening);
            // 
            // addBookmarkToolStripMenuItem
            // 
            this.addBookmarkToolStripMenuItem.Name = "addBookmarkToolStripMenuItem";
            this.addBookmarkToolStripMenuItem.Text = "Add &Bookmark";
            this.addBookmarkToolStripMenuItem.Click += new System.EventHandler(this.addBookmarkToolStripMenuItem_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            // 
            // deleteContextItemToolStripMenuItem
            // 
            this.deleteContextItemToolStripMenuItem.Name = "deleteContextItemToolStripMenuItem";
            this.deleteContextItemToolStripMenuItem.Text = "&Delete Item";
            this.deleteContextItemToolStripMenuItem.Click += new System.EventHandler(this.deleteItemToolStripMenuItem_Click);
            // 
            // editContextItemToolStripMenuItem
            // 
            this.editContextItemToolStripMenuItem.Name = "editContextItemToolStripMenuItem";
            this.editContextItemToolStripMenuItem.Text = "&Edit Item...";
            this.editContextItemToolStripMenuItem.Click += new System.EventHandler(this.modifyItemToolStripMenuItem_Click);
            // 
            // bookmarkContextMenuStrip
            // 
            this.bookmarkContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteItemToolStripMenuItem});
            this.bookmarkContextMenuStrip.Name = "bookmarkContextMenuStrip";
            // 
            // deleteItemToolStripMenuItem
            // 
            this.deleteItemToolStripMenuItem.Name = "deleteItemToolStripMenuItem";
            this.deleteItemToolStripMenuItem.Text = "&Delete";
            this.deleteItemToolStripMenuItem.Click += new System.EventHandler(this.deleteItemToolStripMenuItem_Click_1);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Text = "EBWin4";
            // 
            // dockPanel1
            // 
            this.dockPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockPanel1.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
            this.dockPanel1.Name = "dockPanel1";
            this.dockPanel1.Theme = new MiniTheme();
            this.dockPanel1.ActiveDocumentChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // Form1
            // 
            this.AllowDrop = true;
            this.ClientSize = new System.Drawing.Size(960, 640);
            this.Controls.Add(this.dockPanel1);
            this.Controls.Add(this.toolStrip2);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.Text = "EBWin4";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.SizeChanged += new System.EventHandler(this.Form1_SizeChanged);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form1_DragEnter);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.resultContextMenuStrip.ResumeLayout(false);
            this.resultContextMenuStrip.PerformLayout();
            this.bookmarkContextMenuStrip.ResumeLayout(false);
            this.bookmarkContextMenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
