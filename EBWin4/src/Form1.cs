/*
 * Main window of a dictionary lookup program built on an EBLibCLR dictionary. The constructor runs
 * InitializeComponent, CreateStandardControls and Initialize in that order. Initialize prepares
 * the data folder, helpers, groups, the selected dictionary, the background workers and clipboard
 * watching. Form1_Load then scales icons, restores window bounds and starts any first search.
 * Search requests come from command-line arguments, WM_COPYDATA messages and clipboard changes;
 * each one sets m_searchWord and searchWord.Text and calls DoSearch. Closing saves the window
 * bounds and the dock layout and stops clipboard notifications.
 */
using EBLib;
using EBWin4.Properties;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using WMPLib;

namespace EBWin4
{
    [ComVisible(true)]
    public partial class Form1 : Form
    {
        #region constant
        /// <summary>
        /// WndProc watches for this message; its string payload is treated as a list of
        /// command-line style arguments.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;
        public const int WM_USER = 0x400;
        /// <summary>
        /// Values of m_listType, which holds what the result list is currently showing.
        /// </summary>
        private const int LIST_SEARCH_RESULT = 0;
        private const int LIST_WEB_SEARCH = 1;
        /// <summary>
        /// Values of m_Orientation, read by resetOrientation. AUTO picks left or top docking from
        /// the dock panel's aspect ratio.
        /// </summary>
        private const int ORIENTATION_AUTO = 0;
        private const int ORIENTATION_HORIZ = 1;
        private const int ORIENTATION_VERT = 2;
        /// <summary>
        /// Index values kept in m_LineGap, which starts at LINEGAP_125.
        /// </summary>
        private const int LINEGAP_117 = 0;
        private const int LINEGAP_125 = 1;
        private const int LINEGAP_133 = 2;
        private const int LINEGAP_150 = 3;
        private const int LINEGAP_175 = 4;
        private const int LINEGAP_200 = 5;
        /// <summary>
        /// Read in the matching partial class code; it holds a right margin for the list.
        /// </summary>
        private const int LISTRMARGIN = 6;
        /// <summary>
        /// Clipboard text is searched only when its trimmed length is from 1 to 63 characters.
        /// </summary>
        private const int MAX_CLIPBOARD_STRLEN = 64;
        /// <summary>
        /// A search word from the command line or WM_COPYDATA is used only when its length is from
        /// 1 to 255 characters.
        /// </summary>
        private const int MAX_SEARCH_STRLEN = 256;

        #endregion

        /// <summary>
        /// Windows MCI entry point. It sends a command string and writes any reply into buffer, up
        /// to bufferSize characters.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "mciSendString")]
        private static extern int mciSendString(string command,
                                StringBuilder buffer,
                                int bufferSize,
                                IntPtr hwndCallback);
        #region property

        /// <summary>
        /// Used to build both the per-user data folder under AppData and the install folder under
        /// Program Files.
        /// </summary>
        private string PROGNAME = "EBWin4";
        private EBLibCLR.Dictionary mDictionary = null;
        /// <summary>
        /// Initialize sets this to the data folder before LoadSettings runs. It is passed to
        /// SetDictionaryPath only when non-empty, and the same holds for m_strDictinaryPath2 with
        /// SetDictionaryPath2.
        /// </summary>
        private string m_strDictinaryPath = null;
        private string m_strDictinaryPath2 = null;
        private string m_strDataPath = null;
        /// <summary>
        /// Group file handed to mDictionary.SelectGroup. SelectGroup replaces it with the file name
        /// of the chosen group item.
        /// </summary>
        private string m_strGrpName = "EBPOCKET.GRP";
        private int m_maxHit = 10000;
        /// <summary>
        /// Index into m_groups. Command-line G= accepts it only when it lies in 0 to Count-1 and
        /// differs from the current value.
        /// </summary>
        private int m_groupNo = 0;
        /// <summary>
        /// Index of the dictionary within the current group. dictionarySelector shows it at index
        /// m_dictNumber + 1, and SelectGroup resets it to 0.
        /// </summary>
        private int m_dictNumber = 0;
        private int m_searchMethod = (int)EB_Search_Methods.EB_SEARCH_WORD;
        /// <summary>
        /// When 0, Initialize and SelectGroup select the single dictionary m_dictNumber. Any other
        /// value skips that selection.
        /// </summary>
        private int m_SearchAllDict = 0;
        private int m_IncrementalSearch = 0;
        /// <summary>
        /// A value of 1 labels toolStripSplitButtonCont as continuous; any other value labels it as
        /// single item.
        /// </summary>
        private int m_ContinuousMode = 1;
        private int m_Romakana = 0;
        private int m_wordInflect = 0;
        private int m_unaccentedString = 0;
        private int m_PDicPhonetic = 1;
        private int m_UseUnicode = 1;
        private int m_Highlight = 1;
        private int m_Wikipedia = 1;
        private bool m_showAllItems = false;
        /// <summary>
        /// onUpdateClipboard starts a search only when this is 1.
        /// </summary>
        private int m_clipboardSearch = 0;
        private int m_titleLen = 3;
        private float m_fontSize = 12.0f;
        private float m_listFontSize = 9.0f;
        private string m_fontName = "MS UI Gothic";
        private string m_latinFontName = "Tahoma";
        private string m_listFontName = "MS UI Gothic";
        private string m_vfontName = "MS Gothic";
        private string m_EBGfontName = "MS Gothic";
        private string m_EBXACfontName = "MS Gothic";
        private Color m_fgColor;
        private Color m_bgColor;
        private Color m_highlightColor;
        private Color m_titleColor;
        private Color m_linkColor;
        private bool m_tasktray = false;
        private bool m_useWMP = false;
        private bool m_MultiInstance = false;
        private bool m_separator = true;
        private bool m_multiTab = true;
        private int m_tabTextLen = 16;
        private int m_LineGap = LINEGAP_125;
        private int m_Orientation = ORIENTATION_AUTO;
        /// <summary>
        /// Shared by parseCommandLineArgs, WndProc, onUpdateClipboard and Form1_Load. Parsing sets
        /// it, and the callers then search for it.
        /// </summary>
        private string m_searchWord = "";
        private string last_definition = "";
        /// <summary>
        /// Reset to page 0, offset 0 in Initialize and again whenever SelectGroup switches groups.
        /// </summary>
        private ADDRPTR m_lastJump = new ADDRPTR();
        private ArrayList m_seachMethodList;
        private ArrayList m_seachMethodNameList;
        private Font listFont;
        private HTMLBuilder htmlBuilder;
        private EBType last_ebtype = EBType.None;
        private Bookmark m_recent = null;
        private Bookmark m_bookmark = null;
        private WordBook m_wordbook = null;
        private WebDictionary m_webDictionary = null;
        private AlternateIni m_alternateIni = null;
        private Groups m_groups = null;
        private bool m_inDrawing = false;
        private ComplexSearchDialog cplx_dlg = null;
        /// <summary>
        /// Both timers tick every 200 ms and call echoCallback and convertEchoCallback; Initialize
        /// sets their interval and handlers.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer g_echoTimer = new System.Windows.Threading.DispatcherTimer();
        private System.Windows.Threading.DispatcherTimer g_convertEchoTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Initialize sets DoSearchAsync as its work and runPendingSearch as its completion
        /// handler.
        /// </summary>
        private BackgroundWorker g_searchWorker = null;
        private BackgroundWorker g_ConvertWorker = null;
        private bool m_formLoaded = false;
        private int m_listType = LIST_SEARCH_RESULT;
        private string aliasName = "MediaFile";
        private string mciCmd;
        private WindowsMediaPlayer mediaPlayer;
        /// <summary>
        /// Created only on Windows versions below 6, where AddClipboardFormatListener is not used.
        /// Form1_FormClosing disposes it on the same branch.
        /// </summary>
        private ClipBoardWatcher cbw = null;
        private OperatingSystem osInfo = null;
        /// <summary>
        /// Display scale factor, kept at 1.0 unless Form1_Load reads a larger value on Windows 7 or
        /// later.
        /// </summary>
        private double dpiScale = 1.0;
        /// <summary>
        /// Wraps GetContentFromPersistString, which turns names stored in the saved layout back
        /// into panes.
        /// </summary>
        private DeserializeDockContent m_deserializeDockContent;
        private ListPane m_ListPane;
        private ListPane m_BookMarkPane;
        private ListPane m_RecentPane;
        private DocPane m_DocPane;
        private WebPane2 m_WebPane;
        private WordBookPane m_WordBookPane;
        private ComplexSearchPane m_ComplexPane;
        /// <summary>
        /// DockPanel.config in the data folder. The constructor builds the path, and
        /// Form1_FormClosing writes the dock layout there.
        /// </summary>
        private string m_configFile;
        private EBDictUtilLib.DSLHelper dslHelper;
        #endregion

        #region controls
        private IContainer components;
        private MenuStrip menuStrip1;
        private StatusStrip statusStrip1;
        private ToolStrip toolStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripComboBox searchWord;
        private ToolStripButton searchButton;
        private ToolStripComboBox dictionarySelector;
        private ToolStripComboBox searchMethod;
        private ToolStripMenuItem addDictionaryToolStripMenuItem;
        private ToolStripMenuItem editDictionariesToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem aboutEBWin2ToolStripMenuItem;
        private ToolStripButton stopButton;
        private ToolStripButton prevButton;
        private ToolStripButton nextButton;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripStatusLabel statusMessage;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStrip toolStrip2;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem copyrightToolStripMenuItem;
        private ToolStripMenuItem prevPageToolStripMenuItem;
        private ToolStripMenuItem nextPageToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem printToolStripMenuItem;
        private ToolStripMenuItem printPreviewToolStripMenuItem;
        private ToolStripMenuItem groupToolStripMenuItem;
        private ToolStripMenuItem dictionaryToolStripMenuItem;
        private ToolStripMenuItem searchToolStripMenuItem;
        private ToolStripMenuItem reloadDictionariesToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripMenuItem tagInfoToolStripMenuItem;
        private ToolStripMenuItem bookInfoToolStripMenuItem;
        private ToolStripMenuItem hexDumpToolStripMenuItem;
        private ToolStripMenuItem rEADMEToolStripMenuItem;
        private ToolStripSplitButton bookmarkToolStripSplitButton;
        private ToolStripSplitButton recentToolStripSplitButton;
        private ToolStripMenuItem bookmarkToolStripMenuItem2;
        private ToolStripMenuItem addBookmarkToolStripMenuItem2;
        private ToolStripMenuItem deleteBookmarkToolStripMenuItem2;
        private ToolStripMenuItem recentToolStripMenuItem2;
        private ToolStripMenuItem deleteRecentToolStripMenuItem2;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButton settingsToolStripButton;
        private ToolStripMenuItem keywordHistoryToolStripMenuItem;
        private ToolStripMenuItem deleteKeywordHistoryToolStripMenuItem;
        private ToolStripButton menuToolStripButton;
        private ToolStripSplitButton webToolStripSplitButton;
        private ToolStripMenuItem webSearchToolStripMenuItem;
        private ToolStripMenuItem editWebDictionariesToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem cutToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripMenuItem selectAllToolStripMenuItem;
        private ToolStripMenuItem findToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator7;
        private NotifyIcon notifyIcon1;
        private ContextMenuStrip resultContextMenuStrip;
        private ToolStripMenuItem addBookmarkToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem logovistaGaijiConverterToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem dummyToolStripMenuItem;
        private ToolStripMenuItem dummyToolStripMenuItem1;
        private ToolStripMenuItem dummyToolStripMenuItem2;
        private ToolStripSeparator toolStripSeparator12;
        private ToolStripMenuItem copyListToolStripMenuItem;
        private ToolStripMenuItem eBDictUserDictionaryConverterToolStripMenuItem;
        private ToolStripMenuItem eBShrinkToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem addItemToolStripMenuItem;
        private ToolStripMenuItem delteItemToolStripMenuItem;
        private ToolStripMenuItem editItemToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator14;
        private ToolStripMenuItem deleteContextItemToolStripMenuItem;
        private ToolStripMenuItem editContextItemToolStripMenuItem;
        private ToolStripSplitButton toolStripSplitButton1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripSplitButton toolStripSplitButtonDown;
        private ToolStripSplitButton toolStripSplitButtonUp;
        private ToolStripSplitButton toolStripSplitButtonCont;
        private ToolStripMenuItem copyHistoryToolStripMenuItem;
        private DockPanel dockPanel1;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem closeAllToolStripMenuItem;
        private ToolStripMenuItem resetLayoutToolStripMenuItem;
        private ToolStripMenuItem tabModeToolStripMenuItem;
        private ToolStripMenuItem eBMakerToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator16;
        private ToolStripMenuItem importWordBookToolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator15;
        private ContextMenuStrip bookmarkContextMenuStrip;
        private ToolStripMenuItem deleteItemToolStripMenuItem;
        #endregion

        /// <summary>
        /// Assigned in Form1_Load, so it stays null until the form has loaded.
        /// </summary>
        public static Form1 Form1Instance { get; set; }
        /// <summary>
        /// Initialize must run before the config path is built, because it is what assigns
        /// m_strDataPath. Path.Combine throws on a null argument, so reordering these steps would
        /// fail. Form1_Load is only attached here and runs later, when the form is first shown.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            CreateStandardControls();
            Initialize();
            Load += new EventHandler(Form1_Load);
            // Converts persisted dock content names back into pane objects when a saved layout is
            // loaded.
            m_deserializeDockContent = new DeserializeDockContent(GetContentFromPersistString);
            m_configFile = Path.Combine(this.m_strDataPath, "DockPanel.config");
        }

        /// <summary>
        /// Both WM_COPYDATA and WM_CLIPBOARDUPDATE are handled here and never reach base.WndProc.
        /// Every other message is passed on.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_COPYDATA)
            {
                // Cleared first, so a message with no S= argument does not search again for the
                // previous word.
                m_searchWord = "";
                string strSendMessage = ((COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT))).lpData;
                char[] separator = {'\n', '\r', '\t'};
                // Each line or tab-separated piece is parsed like a command-line argument. For
                // example, a payload of "/G=1\n/S=apple" selects group 1 and then searches for
                // "apple".
                string[] args = strSendMessage.Split(separator);
                parseCommandLineArgs(args);
                if ((0 < m_searchWord.Length) && (m_searchWord.Length < MAX_SEARCH_STRLEN))
                {
                    searchWord.Text = m_searchWord;
                    DoSearch(m_searchWord, false, false);
                }
            }
            else if (m.Msg == Win32ClipBoard.WM_CLIPBOARDUPDATE)
            {
                // On Windows 6 and later, AddClipboardFormatListener in Initialize makes Windows
                // send this message whenever the clipboard changes.
                onUpdateClipboard();
            }
            else
            {
                base.WndProc(ref m);
            }
        }
        /// <summary>
        /// Called from WndProc on newer systems, and from the ClipBoardWatcher event on older ones.
        /// </summary>
        private void onUpdateClipboard()
        {
            if (m_clipboardSearch == 1)
            {
                if (Clipboard.ContainsText())
                {
                    string[] texts = { Clipboard.GetText() };
                    if (texts.Length == 0) return;
                    // Trimmed text replaces m_searchWord even when it is too long, but only text
                    // of 1 to 63 characters starts a search. For example, "  apple\r\n" becomes
                    // "apple".
                    m_searchWord = texts[0].Trim();
                    if ((0 < m_searchWord.Length) && (m_searchWord.Length < MAX_CLIPBOARD_STRLEN))
                    {
                        searchWord.Text = m_searchWord;

                        // Runs before DoSearch, so the dictionary number is adjusted before the
                        // clipboard word is looked up.
                        adjustDictionaryNumber();
                        DoSearch(m_searchWord, false, false);
                    }
                }
            }
        }
        /// <summary>
        /// The order matters. The data folder and mDictionary must exist before LoadSettings,
        /// settings must be loaded before the group and dictionary are selected, and this.Handle is
        /// used to register the clipboard listener.
        /// </summary>
        private void Initialize()
        {
            osInfo = System.Environment.OSVersion;
            m_lastJump.page = 0;
            m_lastJump.offs = 0;
            // Builds a path under the user's AppData folder with forward slashes plus "/EBWin4".
            // Later code appends parts with backslashes to it.
            m_strDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).Replace("\\", "/") + "/" + PROGNAME;
            Properties.Settings.Default.DataPath = m_strDataPath;
            // Resources are copied when the data folder or its GAIJI subfolder is missing.
            // CreateDirectory does nothing if the folder already exists, so a folder missing only
            // GAIJI is refilled.
            if (!System.IO.Directory.Exists(m_strDataPath) ||
                !System.IO.Directory.Exists(m_strDataPath + "\\GAIJI"))
            {
                System.IO.Directory.CreateDirectory(m_strDataPath);
                CopyResource();
            }
            // Default dictionary path; the LoadSettings call below runs after this assignment.
            m_strDictinaryPath = m_strDataPath;

            mDictionary = new EBLibCLR.Dictionary();
            mDictionary.InitializeDictionary();
            dslHelper = new EBDictUtilLib.DSLHelper(mDictionary);
            m_recent = new Bookmark();
            m_bookmark = new Bookmark();
            m_wordbook = new WordBook();
            m_webDictionary = new WebDictionary();
            m_alternateIni = new AlternateIni();
            m_groups = new Groups();
            LoadSettings();
            // With no saved groups, three default groups are created and saved to groups.dat. If
            // an EDICT2 folder exists in the install folder, its CATALOGS file is added to the
            // first group, and the document tab is titled EDICT2.
            if (m_groups.Count() == 0)
            {
                m_groups.Add("EBPOCKET.GRP", "Group1");
                m_groups.Add("EBPOCKET1.GRP", "Group2");
                m_groups.Add("EBPOCKET2.GRP", "Group3");
                m_groups.Save(m_strDataPath + "\\groups.dat");
                string progFilesPath = GetProgFilesPath();
                if (System.IO.Directory.Exists(progFilesPath + "\\EDICT2"))
                {
                    mDictionary.SetDictionaryPath(progFilesPath);
                    mDictionary.SelectGroup(m_strGrpName, true);
                    mDictionary.AddCatalog(progFilesPath + "\\EDICT2\\CATALOGS");
                    mDictionary.SaveGroup(m_strGrpName);
                    m_DocPane.TabText = "EDICT2";
                }
            }
            if (m_strDictinaryPath != null && m_strDictinaryPath.Length > 0)
            {
                mDictionary.SetDictionaryPath(m_strDictinaryPath);
            }
            if (m_strDictinaryPath2 != null && m_strDictinaryPath2.Length > 0)
            {
                mDictionary.SetDictionaryPath2(m_strDictinaryPath2);
            }
            mDictionary.SetDataPath(m_strDataPath);

            // The group must be selected before SelectDictionary, because the dictionary number is
            // an index within the selected group.
            mDictionary.SelectGroup(m_strGrpName, true);
            if (m_SearchAllDict == 0)
            {
                mDictionary.SelectDictionary(m_dictNumber);
            }
            mDictionary.PreOpen();
            showTitle();
            setHistoryEnabled();
            setSearchMethod();

            g_searchWorker = new BackgroundWorker();
            g_searchWorker.DoWork += new DoWorkEventHandler(DoSearchAsync);
            g_searchWorker.RunWorkerCompleted += runPendingSearch;
            // A TimeSpan built from a single number counts 100-nanosecond ticks, so 200 * 10000 =
            // 2,000,000 ticks.
            g_echoTimer.Interval = new TimeSpan(200 * 10000); // 200ms
            g_echoTimer.Tick += new EventHandler(this.echoCallback);

            g_ConvertWorker = new BackgroundWorker();
            g_ConvertWorker.DoWork += new DoWorkEventHandler(DoConvertAsync);
            g_convertEchoTimer.Interval = new TimeSpan(200 * 10000); // 200ms
            g_convertEchoTimer.Tick += new EventHandler(this.convertEchoCallback);
            
            // Versions 6 and later receive WM_CLIPBOARDUPDATE in WndProc; older versions rely on
            // ClipBoardWatcher's DrawClipBoard event.
            if (osInfo.Version.Major >= 6)
            {
                Win32ClipBoard.AddClipboardFormatListener(this.Handle);
            }
            else
            {
                cbw = new ClipBoardWatcher();
                cbw.DrawClipBoard += delegate (object sender, EventArgs e)
                {
                    onUpdateClipboard();
                };
            }
            // Sets the browser emulation value 11000 for ebwin4.exe under HKEY_CURRENT_USER. Since
            // WriteRegistryValue opens the key without creating it, nothing is written unless that
            // key already exists.
            WriteRegistryValue(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION", "ebwin4.exe", 11000);
        }
        /// <summary>
        /// Sets a value under HKEY_CURRENT_USER and does nothing if the key is missing. The write
        /// is tried twice, and each attempt swallows any exception.
        /// </summary>
        public static void WriteRegistryValue(string keyPath, string valueName, object valueData)
        {
            // OpenSubKey with writable set to true returns null for a missing key, and the using
            // declaration disposes the key when the try block ends.
            try
            {
                using RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(keyPath, true);
                if (registryKey != null)
                {
                    registryKey.SetValue(valueName, valueData);
                }
            }
            catch (Exception)
            {
                
            }

            try
            {
                using RegistryKey registryKey2 = Registry.CurrentUser.OpenSubKey(keyPath, true);
                if (registryKey2 != null)
                {
                    registryKey2.SetValue(valueName, valueData);
                }
            }
            catch (Exception)
            {

            }

            return;
        }

        /// <summary>
        /// Without an MDI parent, the rectangle must lie wholly inside one screen, so a window
        /// straddling two monitors fails. With an MDI parent, it must fit inside the MdiClient's
        /// client area, and the result is false if there is no MdiClient.
        /// </summary>
        private bool TestBounds(Rectangle R)
        {
            if (MdiParent == null) {
                foreach (Screen screen in Screen.AllScreens) {
                    if (screen.Bounds.Contains(R)) {
                        return true;
                    }
                }
                return false;
            }
            MdiClient mdiClient = MdiParent.Controls.OfType<MdiClient>().FirstOrDefault<MdiClient>();
            if (mdiClient != null) {
                return mdiClient.ClientRectangle.Contains(R);
            }
            return false;
        }
        private void Form1_Load(object sender, EventArgs e)
        {
            Form1Instance = this;
            dpiScale = 1.0;

            // Scaling is attempted only on version 6.1 (Windows 7) or later.
            if (osInfo.Version.Major > 6 || (osInfo.Version.Major == 6 && osInfo.Version.Minor >= 1))
            {
                dpiScale = GetDPIScale();
                // For example, a dpiScale of 1.5 sets the dictionary font size to 24 and toolbar
                // images to 24 x 24 pixels.
                if (dpiScale > 1.0)
                {
                    mDictionary.SetFontSize((int)(dpiScale * 16));
                    searchButton.Image = GetImageStretchedDPI(searchButton.Image, dpiScale);
                    toolStrip1.ImageScalingSize = new Size((int)(16 * dpiScale), (int)(16 * dpiScale));
                    stopButton.Image = GetImageStretchedDPI(stopButton.Image, dpiScale);
                    prevButton.Image = GetImageStretchedDPI(prevButton.Image, dpiScale);
                    nextButton.Image = GetImageStretchedDPI(nextButton.Image, dpiScale);
                    menuToolStripButton.Image = GetImageStretchedDPI(menuToolStripButton.Image, dpiScale);
                    webToolStripSplitButton.Image = GetImageStretchedDPI(webToolStripSplitButton.Image, dpiScale);
                    bookmarkToolStripSplitButton.Image = GetImageStretchedDPI(bookmarkToolStripSplitButton.Image, dpiScale);
                    recentToolStripSplitButton.Image = GetImageStretchedDPI(recentToolStripSplitButton.Image, dpiScale);
                }
            }
            // Runs after the DPI step, so the layout is built with the already scaled toolbar
            // sizes.
            CreateLayout();

            notifyIcon1.Visible = false;
            listFont = new Font(m_listFontName, m_listFontSize);
            htmlBuilder = new HTMLBuilder();

            searchWord.ComboBox.PreviewKeyDown += new PreviewKeyDownEventHandler(searchWord_PreviewKeyDown);
            // Saved bounds are used only if fully visible. Otherwise the same size is retried at
            // (8, 8), and if that also fails the form keeps its default start position and window
            // state.
            Rectangle r = Properties.Settings.Default.Bounds;
            bool visible = TestBounds(r);
            if (!visible) {
                r.Location = new Point(8, 8);
                visible = TestBounds(r);
            }

            if (visible)
            {
                StartPosition = FormStartPosition.Manual;
                Bounds = r;
                // A stored window state that is not a defined FormWindowState value falls back to
                // Normal.
                WindowState = Enum.IsDefined(typeof(FormWindowState), Properties.Settings.Default.WindowState) ?
                    Properties.Settings.Default.WindowState : FormWindowState.Normal;
            }
            // With no dictionaries, neither the dictionary names nor the menu are set up, and no
            // initial search runs here.
            if (mDictionary.GetDictionaryCount() > 0)
            {
                showTabTitle(m_dictNumber);
                setDictionaryNames();
                if ((0 < m_searchWord.Length) && (m_searchWord.Length < MAX_SEARCH_STRLEN))
                {
                    searchWord.Text = m_searchWord;
                    DoSearch(m_searchWord, false, false);
                }
                else
                {
                    showMenu();
                }
            }
            searchWord.ComboBox.Select();
            if (m_showAllItems)
                toolStripSplitButton1.Text = "☑" + Resources.showAllItems;
            else
                toolStripSplitButton1.Text = "☐" + Resources.showAllItems;
            if (m_ContinuousMode == 1)
                toolStripSplitButtonCont.Text = Resources.continuous;
            else
                toolStripSplitButtonCont.Text = Resources.singleItem;
            // Set only after the dictionary names, the initial search or menu, and the toolbar
            // labels have been prepared.
            m_formLoaded = true;
            toolStrip2.LayoutStyle = ToolStripLayoutStyle.Flow;
            showWordBookItems();

            // The first element is the program path, which is skipped unless it starts with '/' or
            // '-'. Command-line arguments are applied after everything above is set up.
            parseCommandLineArgs(Environment.GetCommandLineArgs());
            if ((0 < m_searchWord.Length) && (m_searchWord.Length < MAX_SEARCH_STRLEN))
            {
                searchWord.Text = m_searchWord;
                DoSearch(m_searchWord, false, false);
            }
        }
        /// <summary>
        /// Each argument must start with '/' or '-' and be at least 3 characters long. The next two
        /// characters select the option (G=, S=, #=, C= or M=), and the rest is its value. Anything
        /// else is ignored. Arguments are processed in order, so "/#=3 /G=1" loses the dictionary
        /// choice, because SelectGroup resets m_dictNumber to 0; "/G=1 /#=3" keeps it.
        /// </summary>
        private void parseCommandLineArgs(string[] commandLineArgs)
        {
            foreach (string cmd in commandLineArgs)
            {
                if (cmd.Length == 0)
                {
                    continue;
                }
                char firstChar = cmd[0];
                if (((firstChar == '/') || (firstChar == '-')) && cmd.Length >= 3)
                {
                    // For example, "/S=apple" yields key "S=" and value "apple". "/S=" yields an
                    // empty value, which clears the search word, so no search follows.
                    string argu = cmd.Substring(1, 2);
                    if (argu.CompareTo("G=") == 0)
                    {
                        string param = cmd.Substring(3);
                        int result = 0;
                        if (int.TryParse(param, out result))
                        {
                            if ((0 <= result) && (result < m_groups.Count()) && (m_groupNo != result))
                            {
                                m_groupNo = result;
                                SelectGroup(m_groupNo);
                            }
                        }
                        else
                        {
                            // A non-numeric value is looked up as a group name. The same range
                            // check then applies to whatever index Find returns.
                            result = m_groups.Find(param);
                            if ((0 <= result) && (result < m_groups.Count()) && (m_groupNo != result))
                            {
                                m_groupNo = result;
                                SelectGroup(m_groupNo);
                            }

                        }
                    }
                    else if (argu.CompareTo("S=") == 0)
                    {
                        m_searchWord = cmd.Substring(3);
                    }
                    else if (argu.CompareTo("#=") == 0)
                    {
                        int dictNo = 0;
                        if (int.TryParse(cmd.Substring(3), out dictNo))
                        {
                            // The number is checked against the dictionary count of the current
                            // group. Choosing a dictionary also turns off all-dictionary search,
                            // and the selector index is offset by one.
                            if ((0 <= dictNo) && (dictNo < mDictionary.GetDictionaryCount()) && (m_dictNumber != dictNo))
                            {
                                m_dictNumber = dictNo;
                                mDictionary.SelectDictionary(m_dictNumber);
                                m_SearchAllDict = 0;
                                dictionarySelector.SelectedIndex = m_dictNumber + 1;
                            }
                        }
                    }
                    else if (argu.CompareTo("C=") == 0)
                    {
                        // A value that is not a number is ignored.
                        int searchAll = 0;
                        if (int.TryParse(cmd.Substring(3), out searchAll))
                        {
                            // Any integer is stored without a range check. The selection code in
                            // Initialize and SelectGroup only distinguishes 0 from non-zero, and
                            // this option does not reselect a dictionary by itself.
                            m_SearchAllDict = searchAll;
                        }
                    }
                    else if (argu.CompareTo("M=") == 0)
                    {
                        // Only the first character after "=" is used, lowercased, so "/M=Exact"
                        // selects exact-word search. An unknown letter leaves the method
                        // unchanged, but setSearchMethod still runs.
                        if (4 <= cmd.Length)
                        {
                            char c = (cmd.Substring(3, 1)).ToLower()[0];
                            switch (c)
                            {
                                case 'p':
                                    m_searchMethod = (int)EB_Search_Methods.EB_SEARCH_WORD;
                                    break;
                                case 's':
                                    m_searchMethod = (int)EB_Search_Methods.EB_SEARCH_ENDWORD;
                                    break;
                                case 'e':
                                    m_searchMethod = (int)EB_Search_Methods.EB_SEARCH_EXACTWORD;
                                    break;
                                case 'c':
                                    m_searchMethod = (int)EB_Search_Methods.EB_SEARCH_KEYWORD;
                                    break;
                                case 'k':
                                    m_searchMethod = (int)EB_Search_Methods.EB_SEARCH_KEYWORD2;
                                    break;
                                case 'f':
                                    m_searchMethod = (int)EB_Search_Methods.EB_SEARCH_FULLTEXT;
                                    break;
                                case 'a':
                                    m_searchMethod = (int)EB_Search_Methods.EB_SEARCH_SELECT;
                                    break;
                                default:
                                    break;
                            }
                            setSearchMethod();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Looks first in the Program Files install folder and falls back to the running
        /// executable's folder. It then copies that folder's res subtree into the data folder,
        /// overwriting existing files.
        /// </summary>
        private void CopyResource()
        {
            string progFilesPath = GetProgFilesPath();
            if (!System.IO.Directory.Exists(progFilesPath))
            {
                string fileName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                progFilesPath = System.IO.Path.GetDirectoryName(fileName);
            }
            if (System.IO.Directory.Exists(progFilesPath + "\\res"))
            {
                CopyDirectory(progFilesPath + "\\res", m_strDataPath);
            }
        }
        /// <summary>
        /// A 64-bit process, or a 32-bit process on 64-bit Windows (where PROCESSOR_ARCHITEW6432 is
        /// set), uses the x86 Program Files folder. Only a 32-bit process on 32-bit Windows uses
        /// ProgramFiles. The result is that folder plus "\EBWin4".
        /// </summary>
        private string GetProgFilesPath()
        {
            string progFilesPath;
            if (8 == IntPtr.Size ||
                (!String.IsNullOrEmpty(System.Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                progFilesPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86) + "\\" + PROGNAME;
            }
            else
            {
                progFilesPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + "\\" + PROGNAME;

            }
            return progFilesPath;
        }
        /// <summary>
        /// Copies recursively and overwrites files of the same name. The source folder's attributes
        /// are copied only when the destination folder is created here.
        /// </summary>
        public static void CopyDirectory(string sourceDirName, string destDirName)
        {
            if (!System.IO.Directory.Exists(destDirName))
            {
                System.IO.Directory.CreateDirectory(destDirName);
                System.IO.File.SetAttributes(destDirName, System.IO.File.GetAttributes(sourceDirName));
            }

            // A trailing separator is added so file and subfolder names can be appended directly.
            if (destDirName[destDirName.Length - 1] != System.IO.Path.DirectorySeparatorChar)
                destDirName = destDirName + System.IO.Path.DirectorySeparatorChar;

            string[] files = System.IO.Directory.GetFiles(sourceDirName);
            foreach (string file in files)
            {
                System.IO.File.Copy(file, destDirName + System.IO.Path.GetFileName(file), true);
            }

            string[] dirs = System.IO.Directory.GetDirectories(sourceDirName);
            foreach (string dir in dirs)
                CopyDirectory(dir, destDirName + System.IO.Path.GetFileName(dir));
        }
        /// <summary>
        /// An out-of-range index is ignored and leaves all state unchanged. Otherwise the result
        /// list is cleared and the dictionary index and last jump are reset to 0 before the new
        /// group is selected.
        /// </summary>
        private void SelectGroup(int groupNo)
        {
            if ((groupNo < 0) || (m_groups.Count() <= groupNo))
            {
                return;
            }
            m_ListPane.Clear();
            m_groupNo = groupNo;
            m_dictNumber = 0;
            m_lastJump.page = 0;
            m_lastJump.offs = 0;
            Groups.GroupItem groupItem = m_groups.GetGroupItem(m_groupNo);
            m_strGrpName = groupItem.filename;
            // The group is selected first, so dictionary index 0 refers to the first dictionary of
            // the new group.
            mDictionary.SelectGroup(m_strGrpName, true);
            if (m_SearchAllDict == 0)
            {
                mDictionary.SelectDictionary(m_dictNumber);
            }
            setDictionaryNames();
            showTitle();
            setHistoryEnabled();
            setSearchMethod();
        }
        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            resetOrientation();
        }
        /// <summary>
        /// Returns early until m_ListPane exists. Panes are re-docked only when their dock state
        /// differs, so repeated resizes do not re-show them. The bookmark, recent and word book
        /// panes are shown in m_ListPane's pane, so they stay tabbed with the result list.
        /// </summary>
        private void resetOrientation()
        {
            if (m_ListPane == null)
            {
                return;
            }
            switch (m_Orientation)
            {
                case ORIENTATION_HORIZ:
                    if (m_ListPane.DockState != DockState.DockLeft)
                    {
                        m_ListPane.Show(dockPanel1, DockState.DockLeft);
                        m_BookMarkPane.Show(m_ListPane.Pane, null);
                        m_RecentPane.Show(m_ListPane.Pane, null);
                        m_WordBookPane.Show(m_ListPane.Pane, null);
                    }
                    break;
                case ORIENTATION_VERT:
                    if (m_ListPane.DockState != DockState.DockTop)
                    {
                        m_ListPane.Show(dockPanel1, DockState.DockTop);
                        m_BookMarkPane.Show(m_ListPane.Pane, null);
                        m_RecentPane.Show(m_ListPane.Pane, null);
                        m_WordBookPane.Show(m_ListPane.Pane, null);
                    }
                    break;
                case ORIENTATION_AUTO:
                    // AUTO docks left when width is at least 1.2 times height. For example, 1000 x
                    // 800 gives 1000 >= 960, so left; 900 x 800 gives 900 < 960, so top.
                    if (this.dockPanel1.Width >= (this.dockPanel1.Height * 1.2))
                    {
                        if (m_ListPane.DockState != DockState.DockLeft)
                        {
                            m_ListPane.Show(dockPanel1, DockState.DockLeft);
                            m_BookMarkPane.Show(m_ListPane.Pane, null);
                            m_RecentPane.Show(m_ListPane.Pane, null);
                            m_WordBookPane.Show(m_ListPane.Pane, null);
                        }
                    }
                    else
                    {
                        if (m_ListPane.DockState != DockState.DockTop)
                        {
                            m_ListPane.Show(dockPanel1, DockState.DockTop);
                            m_BookMarkPane.Show(m_ListPane.Pane, null);
                            m_RecentPane.Show(m_ListPane.Pane, null);
                            m_WordBookPane.Show(m_ListPane.Pane, null);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // When minimized or maximized, RestoreBounds is saved, so the next launch restores
                // the normal-size rectangle along with the saved state.
                switch (WindowState)
                {
                    case FormWindowState.Normal:
                        Properties.Settings.Default.Bounds = Bounds;
                        break;
                    default:
                        Properties.Settings.Default.Bounds = RestoreBounds;
                        break;
                }
                Properties.Settings.Default.WindowState = WindowState;
                Properties.Settings.Default.Save();
            }
            catch { }
            dockPanel1.SaveAsXml(m_configFile);
            // Uses the same version test as Initialize, so cbw is non-null exactly on the branch
            // that disposes it.
            if (osInfo.Version.Major >= 6)
            {
                Win32ClipBoard.RemoveClipboardFormatListener(this.Handle);
            }
            else
            {
                cbw.Dispose();
            }
        }
    }
}
