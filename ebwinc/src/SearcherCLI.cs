/*
 * Runs one dictionary lookup from the command line and prints the hits to the console as plain
 * text or HTML. Run calls Initialize, which prepares the per-user data folder, builds and
 * initializes the EBLibCLR dictionary, loads alternate.ini and groups.dat, and selects the
 * starting group. parseCommandLineArgs then reads the options in order; /G= and /#= call into the
 * dictionary at once, so Initialize must run before it. DoSearch remaps the query, passes the
 * option fields to the dictionary and searches, and showSearchResult walks the hits. The m_ option
 * fields are the state shared between these steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using EBLibCLR;
using System.IO;

/// <summary>
/// Search-method codes passed to Dictionary.SelectSearchMethod. Only 0 to 6 can be set from the
/// command line.
/// </summary>
public static class Constants
{
    /// <summary>
    /// /M=p selects this code, so it is the prefix search.
    /// </summary>
    public const int ST_SEARCH_WORD = 0;
    /// <summary>
    /// /M=s selects this code, so it is the suffix search.
    /// </summary>
    public const int ST_SEARCH_ENDWORD = 1;
    public const int ST_SEARCH_EXACT = 2;
    public const int ST_SEARCH_CROSS = 3;
    public const int ST_SEARCH_KEYWORD = 4;
    public const int ST_SEARCH_FULL_TEXT = 5;
    public const int ST_SEARCH_AUTO = 6;
    public const int ST_SEARCH_MULTI = 7;
    public const int ST_SEARCH_MENU = 8;
    public const int ST_SEARCH_GRAPH_MENU = 9;
    public const int ST_SEARCH_FTS = 10;
    public const int ST_SEARCH_INCREMENT = 20;
    public const int ST_SEARCH_WEB_SEARCH = 21;
    public const int FTS_TRIM_SYMBOL = 0x0001;
};

namespace EBWin4
{
    /// <summary>
    /// One instance holds the dictionary handle, the group list and every parsed option; Run
    /// creates a new dictionary each time it is called.
    /// </summary>
    class Searcher
    {
        /// <summary>
        /// Created in Initialize; parseCommandLineArgs calls it for /#= and /G=, so it must exist
        /// before the arguments are parsed.
        /// </summary>
        EBLibCLR.Dictionary mDictionary;

        private string m_strDictinaryPath;
        private string m_strDictinaryPath2;
        /// <summary>
        /// Built with forward slashes and later joined with backslashes, so a roaming folder of
        /// C:/Data gives C:/Data/EBWin4 and then C:/Data/EBWin4\groups.dat.
        /// </summary>
        private string m_strDataPath;

        /// <summary>
        /// Names both the per-user data folder and the program folder that CopyResource searches
        /// for the res folder.
        /// </summary>
        private string PROGNAME = "EBWin4";

        /// <summary>
        /// Initialize runs before argument parsing because /G and /# act on the groups and
        /// dictionary right away.
        /// </summary>
        internal void Run(string[] args)
        {
            Initialize();
            parseCommandLineArgs(args);
            // The word comes from a bare argument or /S=; without one, help is printed and nothing
            // is searched.
            if (m_searchWord.Length > 0)
            {
                DoSearch(m_searchWord);
            }
            else
            {
                showHelp();
            }
        }

        /// <summary>
        /// Order matters: resources are copied before the settings load, the groups load before the
        /// default groups are written, and the paths are set before SelectGroup.
        /// </summary>
        private void Initialize()
        {
            // Backslashes in the special folder path become forward slashes, so C:\Data gives
            // C:/Data/EBWin4.
            m_strDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).Replace("\\", "/") + "/" + PROGNAME;

            // Also copies when the data folder exists but GAIJI is missing, so an incomplete copy
            // is refilled on the next run.
            if (!Directory.Exists(m_strDataPath) || !Directory.Exists(m_strDataPath+ "\\GAIJI"))
            {
                // CreateDirectory does nothing when the folder already exists, so this also serves
                // the case where only GAIJI is missing.
                Directory.CreateDirectory(m_strDataPath);
                // Copies the res folder into the data folder before LoadSettings reads
                // alternate.ini and groups.dat from there.
                CopyResource();
            }
            // The dictionary path is always the data folder, so the second-path branch below only
            // runs if m_strDictinaryPath2 is set elsewhere.
            m_strDictinaryPath = m_strDataPath;

            // The dictionary is constructed and initialized before any path, group or search
            // setting is passed to it.
            mDictionary = new EBLibCLR.Dictionary();
            mDictionary.InitializeDictionary();

            // Both objects must exist before LoadSettings, which loads the two files into them.
            m_alternateIni = new AlternateIni();
            m_groups = new Groups();

            LoadSettings();

            // With no groups.dat, three default groups are created and saved. Group 0 matches the
            // initial m_strGrpName.
            if (m_groups.Count() == 0)
            {
                // Each entry pairs a group file name with a title; /G= accepts either the index or
                // the title, so /G=Group2 resolves through Find to index 1.
                m_groups.Add("EBPOCKET.GRP", "Group1");
                m_groups.Add("EBPOCKET1.GRP", "Group2");
                m_groups.Add("EBPOCKET2.GRP", "Group3");
                // Saving the defaults means a later run loads them from groups.dat instead of
                // recreating them.
                m_groups.Save(m_strDataPath + "\\groups.dat");
            }

            if (m_strDictinaryPath != null && m_strDictinaryPath.Length > 0)
            {
                // The dictionary and data paths are set before SelectGroup so the group file can
                // be found.
                mDictionary.SetDictionaryPath(m_strDictinaryPath);
            }
            if (m_strDictinaryPath2 != null && m_strDictinaryPath2.Length > 0)
            {
                mDictionary.SetDictionaryPath2(m_strDictinaryPath2);
            }
            mDictionary.SetDataPath(m_strDataPath);

            // Opens the starting group by file name: the default EBPOCKET.GRP, since no option has
            // been parsed yet.
            mDictionary.SelectGroup(m_strGrpName, true);
            // At startup m_SearchAllDict and m_dictNumber are both 0, so dictionary 0 of the group
            // is selected.
            if (m_SearchAllDict == 0)
            {
                mDictionary.SelectDictionary(m_dictNumber);
            }
        }

        private void LoadSettings()
        {
            // A missing alternate.ini only prints the exception message inside Load, so the query
            // is then passed through unchanged.
            m_alternateIni.Load(m_strDataPath + "\\alternate.ini");
            m_groups.Load(m_strDataPath + "\\groups.dat");
        }
        /// <summary>
        /// Defaults below apply unless an option overrides them. The dictionary switches are int
        /// flags, where 1 means on.
        /// </summary>
        private string m_strGrpName = "EBPOCKET.GRP";
        /// <summary>
        /// Starts at 0, so /G=0 is treated as the current group and never calls SelectGroup.
        /// </summary>
        private int m_groupNo;
        private AlternateIni m_alternateIni;
        private Groups m_groups;

        /// <summary>
        /// Index within the current group; SelectGroup resets it to 0.
        /// </summary>
        private int m_dictNumber;
        /// <summary>
        /// 0 means a single dictionary is selected; /#= forces 0, while /C= accepts any integer and
        /// passes it on unchanged.
        /// </summary>
        private int m_SearchAllDict;
        private int m_ContinuousMode;

        /// <summary>
        /// Stays empty unless a bare argument or /S= sets it, and Run prints help when it is empty.
        /// </summary>
        private string m_searchWord = "";
        private int m_searchMethod = Constants.ST_SEARCH_EXACT;
        private int m_IncrementalSearch;
        private int m_Romakana;
        private int m_wordInflect;
        /// <summary>
        /// /N= may set 0 or a negative number, in which case the loop in showSearchResult stops
        /// before the first entry and only the count line is printed.
        /// </summary>
        private int m_maxHit = 10000;
        private int m_PDicPhonetic = 1;
        private int m_UseUnicode = 1;
        private int m_Highlight = 1;
        private int m_Wikipedia = 1;

        private bool m_optShowTitle;
        private bool m_optHTML;
        private bool m_optVerbose;
        /// <summary>
        /// On by default, so HTML output has its images inlined unless /B=0 is given.
        /// </summary>
        private bool m_optBase64 = true;
        /// <summary>
        /// Drives the console encoding, the code page 932 round trip, the HTML charset meta tag and
        /// entity decoding in text mode.
        /// </summary>
        private bool m_optUTF8;

        private void DoSearch(string query_word)
        {
            string str_key;

            // The query is trimmed and then remapped character by character through alternate.ini
            // before searching.
            str_key = m_alternateIni.Convert(query_word.Trim());
            if (str_key != null)
            {
                query_word = str_key;
            }

            // A query of only whitespace, or one that alternate.ini maps to nothing (a line
            // "u3000" plus a tab and no value maps that character to an empty string), skips the
            // search and prints nothing, not even help.
            if (query_word.Length > 0)
            {
                // Every search setting is passed before SearchWord, since the dictionary object
                // holds them as its own state.
                mDictionary.SelectSearchMethod(m_searchMethod);
                mDictionary.SetSearchAllDict(m_SearchAllDict);
                mDictionary.SetIncrementalSearch(m_IncrementalSearch);
                mDictionary.SetRomakana(m_Romakana);
                mDictionary.SetWordInflect(m_wordInflect);
                mDictionary.SearchWord(query_word);

                // With zero hits nothing at all is printed, not even a "count : 0" line.
                if (mDictionary.GetCount() > 0)
                {
                    showSearchResult();
                }
            }
        }
        /// <summary>
        /// Output goes only to the console. The encoding is switched for /8 and restored at the
        /// end.
        /// </summary>
        private void showSearchResult()
        {
            // C#Console では、デフォルトではシフトJIS出力になるため、文字コード指定してutf-8出力にする
            //
            // https://learn.microsoft.com/ja-jp/dotnet/api/system.console.outputencoding?view=net-9.0
            var scp = Console.OutputEncoding;
            if (m_optUTF8)
            {
                Console.OutputEncoding = Encoding.UTF8;
            }
            // Starts at -1 so the first hit prints its dictionary heading as long as dictionary
            // numbers are not negative.
            int prev_group = -1;
            // The charset meta tag matches the console encoding chosen just above, so a browser
            // decodes the saved output correctly.
            if (m_optHTML)
            {
                Console.WriteLine("<!DOCTYPE html>");
                Console.WriteLine("<html lang=\"ja\">");
                Console.WriteLine("<head>");
                Console.WriteLine("<meta http-equiv=\"content-language\" content=\"ja\">");
                if(m_optUTF8)
                {
                    Console.WriteLine("<meta charset=\"utf-8\">");
                }
                else
                {
                    Console.WriteLine("<meta charset=\"Shift_JIS\">");
                }

                Console.WriteLine("</head>");
                Console.WriteLine("<body>");
            }

            // One instance strips tags and parses entities for every entry.
            HtmlRemoval html = new HtmlRemoval();

            // Stops at m_maxHit entries, but the final count line still reports every hit.
            for (int i = 0; i < mDictionary.GetCount(); i++)
            {
                // With m_maxHit 2 and 5 hits, entries 0 and 1 are printed and the footer still
                // shows count : 5.
                if (i >= m_maxHit)
                {
                    break;
                }

                // The display switches are set again for each item after selecting it.
                if (mDictionary.SelectItem(i) == -1)
                    break;
                mDictionary.SetContinuousMode(m_ContinuousMode);
                mDictionary.SetUseUnicode(m_UseUnicode);
                mDictionary.SetPDicPhonetic(m_PDicPhonetic);
                mDictionary.SetHighlight(m_Highlight);
                mDictionary.SetWikipedia(m_Wikipedia);

                string title = mDictionary.GetTitle();
                string text = mDictionary.GetText();
                int dictNo = mDictionary.GetDictionaryNumber();

                // Full-width spaces are removed from the dictionary name, and a non-empty short
                // name replaces it.
                string dictName = mDictionary.GetDictionaryName(dictNo).Replace("　", "");
                string shortName = mDictionary.GetShortName(dictNo);

                if(shortName.Length > 0)
                {
                    dictName = shortName;
                }

                // Converts through Shift_JIS (code page 932) so the UTF-8 output holds only
                // characters that encoding can represent.
                if (m_optUTF8)
                {
                    // Done before any tag stripping or entity parsing, so heading, title and body
                    // all pass through code page 932.
                    dictName = sjis2utf8(dictName);
                    title = sjis2utf8(title);
                    text = sjis2utf8(text);
                }


                // Separators go between entries only in full-text mode, and a dictionary heading
                // appears whenever the dictionary changes from the previous hit.
                if (i > 0 && !m_optShowTitle)
                {
                    if (m_optHTML)
                    {
                        Console.WriteLine("<hr />");
                    }
                    else
                    {
                        Console.WriteLine("--");
                    }
                }
                // For hits from dictionaries 0, 0 and 1, headings print before the first and the
                // third hit only.
                if (prev_group != dictNo)
                {
                    if (m_optHTML)
                    {
                        Console.WriteLine("<div>[{0}]</div>", dictName);
                    }
                    else
                    {
                        Console.WriteLine("[{0}]", dictName);
                    }
                }
                prev_group = dictNo;

                // Title mode prints one stripped title per hit, and no separators are written
                // between them.
                if (m_optShowTitle)
                {
                    if (m_optHTML)
                    {
                        Console.WriteLine("{0} <br />", html.StripTagsCharArray(title));
                    }
                    else
                    {
                        Console.WriteLine(html.StripTagsCharArray(title));
                    }
                }
                else
                {
                    // HTML mode prints the entry markup nearly as is; only anchor tags are removed
                    // so the output holds no links.
                    if (m_optHTML)
                    {
                        // Strip hyper links
                        text = Regex.Replace(text, "<a (.*?)>", "", RegexOptions.IgnoreCase);
                        text = text.Replace("</a>", "");

                        if (m_optBase64)
                        {
                            text = ImgConverter.ImgBase64Encoder(text);
                        }

                        Console.WriteLine(text);
                    }
                    else
                    {
                        // Text mode removes all tags from the entry body.
                        string str = html.StripTagsCharArray(text);
                        // Numeric references are decoded only for UTF-8, since Shift_JIS may not
                        // be able to show the resulting characters.
                        if (m_optUTF8)
                        {
                            str = html.ParseEntity(str);
                        }
                        Console.WriteLine(str);
                    }
                }
            }
            // The footer reports mDictionary.GetCount(), the full hit count, not the number of
            // entries printed.
            if (m_optHTML)
            {
                Console.WriteLine("<hr/>");
                Console.WriteLine("count : " + mDictionary.GetCount().ToString() + " <br />");
                Console.WriteLine("</body>\r\n</html>");
            }
            else
            {
                Console.WriteLine("count : " + mDictionary.GetCount().ToString());
            }

            // Puts back the encoding saved at the start, so the console setting does not outlast
            // this call.
            if(m_optUTF8)
            {
                Console.OutputEncoding = scp;
            }
        }

        /// <summary>
        /// Options start with '/' or '-' and match on their first two characters after the prefix.
        /// Any other argument becomes the search word, and a later one wins.
        /// </summary>
        private void parseCommandLineArgs(string[] commandLineArgs)
        {
            // コマンドライン引数を解析してるよ
            foreach (var commandLine in commandLineArgs)
            {
                // Empty arguments are skipped; an empty string would otherwise fail the
                // first-character read.
                if (commandLine.Length != 0)
                {
                    char firstChar = commandLine[0];
                    if (firstChar == '/' || firstChar == '-')
                    {
                        string sw_pre = "";
                        // Examples: "/G=2" gives "G=", "/T" gives "T", "-8" gives "8", and
                        // "/title" gives "ti", which matches no option and is ignored.
                        if (commandLine.Length > 2)
                        {
                            sw_pre = commandLine.Substring(1, 2);
                        }
                        else
                        {
                            sw_pre = commandLine.Substring(1);
                        }
                        // "/G=" is followed by a number, or else by a group title. Unknown numbers
                        // or titles are ignored.
                        if (sw_pre.ToUpper().CompareTo("G=") == 0)
                        {
                            // The value starts after the two-character switch, so "/G=" gives an
                            // empty string, which fails TryParse and goes to Find.
                            string param = commandLine.Substring(3);
                            int gno = 0;
                            if (Int32.TryParse(param, out gno))
                            {
                                // An index outside the group list, or the one already selected, is
                                // ignored.
                                if (gno >= 0 && gno < m_groups.Count() && m_groupNo != gno)
                                {
                                    m_groupNo = gno;
                                    SelectGroup(m_groupNo);

                                }
                            }
                            else
                            {
                                // The result of Find is used only when it falls inside the group
                                // list.
                                gno = m_groups.Find(param);
                                if (gno >= 0 && gno < m_groups.Count() && m_groupNo != gno)
                                {
                                    m_groupNo = gno;
                                    SelectGroup(m_groupNo);
                                }
                            }
                        }
                        else if (sw_pre.ToUpper().CompareTo("S=") == 0)
                        {
                            // /S= lets the search word begin with '/' or '-', as in /S=-ing, which
                            // a bare argument would treat as an option.
                            m_searchWord = commandLine.Substring(3);
                        }
                        else if (sw_pre.CompareTo("#=") == 0)
                        {
                            int dictno = 0;
                            if (Int32.TryParse(commandLine.Substring(3), out dictno))
                            {
                                // GetDictionaryCount is for the currently selected group, and a
                                // later /G= calls SelectGroup, which resets m_dictNumber; so "/#=2
                                // /G=1" loses the dictionary choice, while "/G=1 /#=2" keeps it.
                                if (dictno >= 0 && dictno < mDictionary.GetDictionaryCount())
                                {
                                    if (m_dictNumber != dictno)
                                    {
                                        m_dictNumber = dictno;
                                        mDictionary.SelectDictionary(m_dictNumber);
                                        // Search-all is turned off only when the number differs
                                        // from the current one; a later /C=1 turns it back on.
                                        m_SearchAllDict = 0;
                                    }
                                }
                            }
                        }
                        else if (sw_pre.ToUpper().CompareTo("C=") == 0)
                        {
                            int searchAll = 0;
                            if (Int32.TryParse(commandLine.Substring(3), out searchAll))
                            {
                                // Any integer is stored, and a non-numeric value leaves the
                                // previous setting.
                                m_SearchAllDict = searchAll;
                            }
                        }
                        else if (sw_pre.ToUpper().CompareTo("M=") == 0)
                        {
                            // "/M=" with no letter is skipped.
                            if (commandLine.Length < 4)
                            {
                                continue;
                            }
                            // Only the first letter counts, so "/M=prefix" and "/M=p" are the
                            // same. Unknown letters keep the previous method.
                            Char method = commandLine.Substring(3, 1).ToLower()[0];
                            switch (method)
                            {
                                case 'p':
                                    m_searchMethod = Constants.ST_SEARCH_WORD;
                                    break;
                                case 's':
                                    m_searchMethod = Constants.ST_SEARCH_ENDWORD;
                                    break;
                                case 'e':
                                    m_searchMethod = Constants.ST_SEARCH_EXACT;
                                    break;
                                case 'c':
                                    m_searchMethod = Constants.ST_SEARCH_CROSS;
                                    break;
                                case 'k':
                                    m_searchMethod = Constants.ST_SEARCH_KEYWORD;
                                    break;
                                case 'f':
                                    m_searchMethod = Constants.ST_SEARCH_FULL_TEXT;
                                    break;
                                case 'a':
                                    m_searchMethod = Constants.ST_SEARCH_AUTO;
                                    break;
                            }
                        }
                        else if (sw_pre.ToUpper().CompareTo("N=") == 0)
                        {
                            int cnt = 0;
                            // Negative and zero counts are accepted as they are.
                            if(Int32.TryParse(commandLine.Substring(3), out cnt))
                            {
                                m_maxHit = cnt;
                            }
                        }
                        else if (sw_pre.ToUpper().CompareTo("V") == 0)
                        {
                            m_optVerbose = true;
                        }
                        else if (sw_pre.ToUpper().CompareTo("T") == 0)
                        {
                            m_optShowTitle = true;
                        }
                        else if (sw_pre.ToUpper().CompareTo("H") == 0)
                        {
                            // Help prints here, and Run may print it again if there is no search
                            // word.
                            showVersionNumber();
                            // /H prints help even when a search word is also given, and the search
                            // still runs afterwards.
                            showHelp();
                        }
                        else if (sw_pre.ToUpper().CompareTo("O=") == 0)
                        {
                            // Only 'h' chooses HTML. Any other letter leaves the current setting.
                            if (commandLine.Length >= 4)
                            {
                                // Only the first letter is read, so "/O=html" and "/O=h" both
                                // select HTML.
                                char type = commandLine.Substring(3, 1).ToLower()[0];
                                if (type == 'h')
                                {
                                    m_optHTML = true;
                                }
                            }
                        }
                        else if (sw_pre.ToUpper().CompareTo("8") == 0)
                        {
                            // Same effect as /E=u; a later /E=s turns UTF-8 off again.
                            m_optUTF8 = true;
                        }
                        else if (sw_pre.ToUpper().CompareTo("E=") == 0)
                        {
                            if (commandLine.Length >= 4)
                            {
                                // 's' selects Shift_JIS, '8' or 'u' selects UTF-8, and any other
                                // letter leaves the setting as it was.
                                Char type = commandLine.Substring(3, 1).ToLower()[0];
                                if(type == 's')
                                {
                                    m_optUTF8 = false;
                                }
                                else if (type == '8' || type == 'u')
                                {
                                    m_optUTF8 = true;
                                }
                            }
                        }
                        else if (sw_pre.ToUpper().CompareTo("B=") == 0)
                        {
                            if (commandLine.Length >= 4)
                            {
                                // Only '1' or '0' changes the setting; "/B=" with no digit is
                                // skipped.
                                Char type = commandLine.Substring(3, 1).ToLower()[0];
                                if (type == '1')
                                {
                                    m_optBase64 = true;
                                }
                                else if (type == '0')
                                {
                                    m_optBase64 = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A later bare argument replaces an earlier one, so "ebwinc apple pear"
                        // searches for "pear".
                        m_searchWord = commandLine;
                    }
                }
            }
        }

        private void showHelp()
        {

            Console.WriteLine("Usage: ebwinc [options...] <word> \r\n" + 
                                    " /G=<Group name>|<Group number>\t: EBWin4's group name\r\n" + 
                                    " /#=<dictionary number>\t: dictionary number in group(0 origin)\r\n" +
                                    " /C=0|1\t\t\t: search all dictionaries\r\n" +
                                    " /N=<count>\t\t: number of output count\r\n" + 
                                    " /O=h[tml]|t[ext]\t: output type\r\n" + 
                                    " /M=p[refix]|s[uffix]|e[xact]|c[rossword]|k[eyword]|f[ull Text]|a[uto] :\r\n\t\t\t: search method (default : exact match)\r\n" + 
                                    " /T\t\t\t: show title only\r\n" + 
                                    " /8\t\t\t: output encoding utf-8\r\n" + 
                                    " /E=s|u\t: output encoding s[hiftJIS] | u[tf-8]\r\n" + 
                                    " /B=0|1\t\t\t: 1:base64 embedded image(default)\r\n" + 
                                    " /H\t\t\t: help\r\n");
        }

        private void showVersionNumber()
        {
            // Name and version come from the entry assembly, the executable that started the
            // process.
            AssemblyName assemblyName = Assembly.GetEntryAssembly().GetName();
            string str_msg = assemblyName.Name + " Ver." + assemblyName.Version.ToString();

            Console.WriteLine(str_msg);
        }

        /// <summary>
        /// Switches to the group at groupNo; out-of-range indexes return without changing anything.
        /// </summary>
        private void SelectGroup(int groupNo)
        {
            if (groupNo < 0)
            {
                return;
            }

            if (groupNo >= m_groups.Count())
            {
                return;
            }

            m_groupNo = groupNo;
            // A new group starts at its first dictionary.
            m_dictNumber = 0;
            Groups.GroupItem grp_item;
            grp_item = m_groups.GetGroupItem(m_groupNo);
            // The group file name becomes m_strGrpName, which is what the dictionary opens.
            m_strGrpName = grp_item.filename;

            mDictionary.SelectGroup(m_strGrpName, true);
            // With search-all off, dictionary 0 of the new group is selected.
            if (m_SearchAllDict == 0)
            {
                mDictionary.SelectDictionary(m_dictNumber);
            }
        }

        private void CopyResource()
        {
            string fromPath;
            // A 64-bit process, or a 32-bit one on 64-bit Windows, looks in the x86 Program Files
            // folder. Otherwise it uses the folder that holds the executable.
            if (8 == IntPtr.Size || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                // 64bit mode
                fromPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\" + PROGNAME;
            }
            else
            {
                fromPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\" + PROGNAME;
            }
            // Falls back to the executable's folder when the program folder does not exist.
            if (!Directory.Exists(fromPath))
            {
                fromPath = System.IO.Path.GetDirectoryName(
                    System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            }
            // Without a res folder nothing is copied, GAIJI stays missing, and Initialize tries
            // the copy again on the next run.
            if (Directory.Exists(fromPath + "\\res"))
            {
                CopyDirectory(fromPath + "\\res", m_strDataPath);
            }
        }
        /// <summary>
        /// Recursive copy that overwrites existing files. The attributes of a newly created folder
        /// are copied from the source folder.
        /// </summary>
        public static void CopyDirectory(string sourceDirName, string destDirName)
        {
            //コピー先のディレクトリがなければ作成する
            if (Directory.Exists(destDirName) == false)
            {
                Directory.CreateDirectory(destDirName);
                // Only a folder created here gets the source attributes; an existing target keeps
                // its own.
                File.SetAttributes(destDirName, File.GetAttributes(sourceDirName));
            }

            //フォルダの末尾が'\'ではない場合は、付ける
            if (destDirName[destDirName.Length - 1] != Path.DirectorySeparatorChar)
            {
                // The trailing separator lets file and folder names be appended directly below.
                destDirName = destDirName + Path.DirectorySeparatorChar;
            }

            //コピー元のディレクトリにあるファイルをコピー先にコピーする
            string[] files = Directory.GetFiles(sourceDirName);
            foreach (string file in files)
            {
                // Existing files with the same name are overwritten.
                File.Copy(file, destDirName + Path.GetFileName(file), true);
            }

            //コピー元のディレクトリにあるディレクトリについて、再帰的に呼び出す
            string[] dirs = Directory.GetDirectories(sourceDirName);
            foreach (string dir in dirs)
            {
                // Each subfolder is copied under the same name inside the target, descending to
                // any depth.
                CopyDirectory(dir, destDirName + Path.GetFileName(dir));
            }
        }
        /// <summary>
        /// Round trip through code page 932: characters it can't encode become replacement
        /// characters before the UTF-8 step.
        /// </summary>
        private string sjis2utf8(string sjisstr)
        {
            System.Text.Encoding enc_s = System.Text.Encoding.GetEncoding(932);
            System.Text.Encoding enc_u = System.Text.Encoding.UTF8;
            byte[] byteSjis = enc_s.GetBytes(sjisstr);
            // Converting to UTF-8 bytes and decoding them gives the same text as decoding byteSjis
            // directly, since a .NET string is UTF-16; only the loss in the 932 step changes the
            // text.
            byte[] byteUtf8 = System.Text.Encoding.Convert(enc_s, enc_u, byteSjis);
            return enc_u.GetString(byteUtf8);
        }
    }
}
