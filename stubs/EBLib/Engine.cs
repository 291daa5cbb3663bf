// Part of the stand-in for the external EBLib library (see Module1.cs): the object behind each
// CDictionary. It keeps the paths, the group's dictionaries, the search options and results,
// the text position for paging, and the jump history.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using EBLib.Dict;

namespace EBLib
{
    public class Engine
    {
        public string DictionaryPath = "", DictionaryPath2 = "", DataPath = "";
        public readonly List<DictBase> Dicts = new List<DictBase>();
        public int Current;
        public int MaxHit = 10000, Continuous, SearchAll, Method = 2, Incremental, Romakana, UseUnicode,
            Inflect, Unaccented, Highlight = 1, FontSize = 16, PDicPhonetic, Wikipedia;
        public int[] Fg = { 0, 0, 0 }, Bg = { 255, 255, 255 };
        public List<Hit> Hits = new List<Hit>();
        public int Selected = -1;
        public volatile bool Stopped;
        public int Percent;
        string lastWord = "";
        int textDict = -1;
        uint textPage, textEndPage;
        int textOffs, textEndOffs;
        bool textEof;
        readonly Stack<long> pageStarts = new Stack<long>();
        readonly List<int[]> history = new List<int[]>();
        int histPos;
        readonly Dictionary<string, Dictionary<string, string>> profile = new Dictionary<string, Dictionary<string, string>>();
        IntPtr outBuf;
        public UserDictionaryFile Sql;

        /// <summary>The string as a zero-ended UTF-16 buffer that stays valid until the next call.</summary>
        public unsafe char* Out(string s)
        {
            if (outBuf != IntPtr.Zero) Marshal.FreeHGlobal(outBuf);
            outBuf = s == null ? IntPtr.Zero : Marshal.StringToHGlobalUni(s);
            return (char*)outBuf;
        }

        public static string Norm(string path) =>
            Path.DirectorySeparatorChar == '/' && path != null ? path.Replace('\\', '/') : path ?? "";

        public bool Valid(int d) => d >= 0 && d < Dicts.Count;

        public EBDictionary EB(int d) => Valid(d) ? Dicts[d] as EBDictionary : null;

        // ---- groups ----

        string GroupPath(string name) => Path.Combine(Norm(DictionaryPath), Norm(name));

        /// <summary>Dictionaries a file holds: each subbook of a CATALOG(S).</summary>
        public static List<DictBase> OpenFile(string path)
        {
            string name = Path.GetFileName(path).ToLowerInvariant();
            if (name.StartsWith("catalog") && File.Exists(path)) return EBDictionary.OpenCatalog(path);
            if (name.EndsWith(".ebd") && File.Exists(path))
            {
                var u = new UserDictionary(path);
                u.Open();
                return new List<DictBase> { u };
            }
            if (PlainDictionary.Handles(path) && File.Exists(path)) return new List<DictBase> { new PlainDictionary(path) };
            return new List<DictBase>();
        }

        static DictBase OpenLine(string catalog, int docId)
        {
            string name = Path.GetFileName(catalog).ToLowerInvariant();
            if (name.StartsWith("catalog"))
            {
                var d = new EBDictionary(catalog, docId);
                d.Open();
                return d;
            }
            return OpenFile(catalog).FirstOrDefault(x => x.DocId == docId);
        }

        public void ClearGroup()
        {
            foreach (var d in Dicts) d.Dispose();
            Dicts.Clear();
            Hits.Clear();
            Selected = -1;
            Current = 0;
        }

        public int SelectGroup(string name)
        {
            ClearGroup();
            string path = GroupPath(name);
            if (!File.Exists(path)) return 0;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] f = line.Split('\t');
                if (f.Length < 2 || !int.TryParse(f[1], out int docId)) continue;
                var d = OpenLine(Norm(f[0]), docId);
                if (d != null) Dicts.Add(d);
            }
            return Dicts.Count;
        }

        public int SaveGroup(string name)
        {
            string path = GroupPath(name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, Dicts.Select(d => d.GroupLine), new UTF8Encoding(false));
            return Dicts.Count;
        }

        public int AddCatalog(string path)
        {
            var found = OpenFile(Path.GetFullPath(Norm(path)));
            Dicts.AddRange(found);
            return found.Count;
        }

        /// <summary>Rebuilds the group from the books found under the dictionary paths.</summary>
        public int ReloadGroup(string name)
        {
            ClearGroup();
            foreach (string root in new[] { DictionaryPath, DictionaryPath2 })
                if (root.Length > 0) Scan(Norm(root), 3);
            return Dicts.Count;
        }

        void Scan(string dir, int depth)
        {
            if (!Directory.Exists(dir)) return;
            foreach (string f in Directory.GetFiles(dir).OrderBy(x => x, StringComparer.Ordinal))
                AddCatalog(f);
            if (depth > 0)
                foreach (string sub in Directory.GetDirectories(dir).OrderBy(x => x, StringComparer.Ordinal))
                    Scan(sub, depth - 1);
        }

        public void PreOpen()
        {
            foreach (var d in Dicts) d.Open();
        }

        public int DelDictionary(int d)
        {
            if (!Valid(d)) return -1;
            Dicts[d].Dispose();
            Dicts.RemoveAt(d);
            if (Current >= Dicts.Count) Current = 0;
            return Dicts.Count;
        }

        public void MoveDictionary(int from, int to)
        {
            if (!Valid(from) || !Valid(to)) return;
            var d = Dicts[from];
            Dicts.RemoveAt(from);
            Dicts.Insert(to, d);
        }

        // ---- profile: short names and vertical writing, by dictionary directory ----

        public void ReloadProfile()
        {
            profile.Clear();
            string path = Path.Combine(Norm(DataPath), "profile.ini");
            if (!File.Exists(path)) return;
            Dictionary<string, string> sec = null;
            foreach (string line in File.ReadAllLines(path, Encoding.GetEncoding("Shift_JIS")))
            {
                if (line.StartsWith("[")) sec = new Dictionary<string, string>();
                else if (sec != null && line.Contains("="))
                {
                    string[] kv = line.Split('=');
                    sec[kv[0]] = kv[1];
                    if (kv[0] == "DICT") profile[kv[1]] = sec;
                }
            }
        }

        public string ProfileValue(int d, string key) =>
            Valid(d) && profile.TryGetValue(Dicts[d].DirName, out var sec) && sec.TryGetValue(key, out string v) ? v : "";

        // ---- search ----

        public RenderContext Ctx(int d) => new RenderContext
        {
            DictNumber = d, DataPath = Norm(DataPath), FontSize = FontSize, Fg = Fg, Bg = Bg,
            UseUnicode = UseUnicode == 1, Continuous = Continuous == 1,
            Highlight = Highlight == 1 && lastWord.Length > 0 ? lastWord : null
        };

        public List<string> KeysOf(string word)
        {
            var keys = new List<string> { word };
            if (Unaccented == 1) keys.Add(SearchKeys.Unaccented(word));
            if (Romakana == 1 && SearchKeys.IsRomaji(word)) keys.Add(SearchKeys.ToKana(word));
            if (Inflect == 1) keys.AddRange(SearchKeys.BaseForms(word));
            return keys.Where(k => !string.IsNullOrEmpty(k)).Distinct().ToList();
        }

        public int SearchWord(string word)
        {
            Stopped = false;
            Hits = new List<Hit>();
            Selected = -1;
            Percent = 0;
            lastWord = word ?? "";
            if (lastWord.Length == 0) return 0;
            int method = Incremental == 1 ? 0 : Method;
            var list = SearchAll == 1 ? Enumerable.Range(0, Dicts.Count).ToList()
                : Valid(Current) ? new List<int> { Current } : new List<int>();
            for (int n = 0; n < list.Count && !Stopped && Hits.Count < MaxHit; n++)
            {
                foreach (var h in Find(Dicts[list[n]], method, lastWord, MaxHit - Hits.Count))
                {
                    h.Dict = list[n];
                    Hits.Add(h);
                }
                Percent = (n + 1) * 100 / list.Count;
            }
            Percent = 100;
            return Hits.Count;
        }

        List<Hit> Find(DictBase d, int method, string word, int max)
        {
            d.Stopped = () => Stopped;
            if (method == 6)
            {
                var exact = Find(d, 2, word, max);
                return exact.Count > 0 ? exact : Find(d, 0, word, max);
            }
            if (method == 3 || method == 4)
                return d.Search(method, word.Split(new[] { ' ', '　' }, StringSplitOptions.RemoveEmptyEntries), max);
            var result = new List<Hit>();
            var seen = new HashSet<string>();
            foreach (string key in KeysOf(word))
                foreach (var h in d.Search(method, new[] { key }, max - result.Count))
                    if (seen.Add(h.Page + ":" + h.Offs + ":" + h.RowId)) result.Add(h);
            return result;
        }

        /// <summary>The entry of the current user dictionary with that id, as the only result.</summary>
        public Hit SearchByID(string id)
        {
            var hit = Valid(Current) ? (Dicts[Current] as UserDictionary)?.FindId(id) : null;
            if (hit == null) return null;
            hit.Dict = Current;
            Hits = new List<Hit> { hit };
            Selected = 0;
            return hit;
        }

        public Hit SelectedHit => Selected >= 0 && Selected < Hits.Count ? Hits[Selected] : null;

        public int SelectItem(int i)
        {
            if (i < 0 || i >= Hits.Count) return -1;
            Selected = i;
            return i;
        }

        public string GetTitle()
        {
            var h = SelectedHit;
            if (h == null) return null;
            return h.Title ?? (h.Title = Dicts[h.Dict].Heading(h, Ctx(h.Dict)));
        }

        // ---- text ----

        string RenderText(int d, uint page, int offs, bool continuous)
        {
            if (!Valid(d)) return null;
            var ctx = Ctx(d);
            ctx.Continuous |= continuous;
            var r = Dicts[d].Render(page, offs, ctx);
            if (r == null) return null;
            textDict = d;
            textPage = page;
            textOffs = offs;
            textEndPage = r.EndPage;
            textEndOffs = r.EndOffs;
            textEof = r.Eof;
            return r.Html;
        }

        public string GetText()
        {
            var h = SelectedHit;
            if (h == null) return null;
            pageStarts.Clear();
            return RenderText(h.Dict, h.Page, h.Offs, false);
        }

        public string GetTextByAddr(int d, uint page, int offs)
        {
            pageStarts.Clear();
            return RenderText(d, page, offs, false);
        }

        public string GetNextText()
        {
            if (textDict < 0 || textEof) return null;
            pageStarts.Push(((long)textPage << 16) | (uint)textOffs);
            return RenderText(textDict, textEndPage, textEndOffs, true);
        }

        public string GetPrevText()
        {
            if (textDict < 0 || pageStarts.Count == 0) return null;
            long p = pageStarts.Pop();
            return RenderText(textDict, (uint)(p >> 16), (int)(p & 0xFFFF), true);
        }

        /// <summary>The menu's items become the result list.</summary>
        public int ParseMenu(int d)
        {
            return SetHits(d, EB(d)?.MenuEntries(Ctx(d)));
        }

        public int ComplexSearch(int d, int grp, string[] words)
        {
            lastWord = "";
            return SetHits(d, EB(d)?.MultiSearch(grp, words, MaxHit));
        }

        int SetHits(int d, List<Hit> hits)
        {
            Hits = hits ?? new List<Hit>();
            foreach (var h in Hits) h.Dict = d;
            Selected = -1;
            return Hits.Count;
        }

        public string DumpInfo(int d)
        {
            if (!Valid(d)) return "";
            if (EB(d) != null) return EBLib.EBInfo.BookInfo.Dump(EB(d));
            return "title: " + Dicts[d].Title + "\r\n" + "type: " + Dicts[d].Type + "\r\n" + "path: " + Dicts[d].Catalog + "\r\n";
        }

        public string RenderAt(int d, int which) => Valid(d) ? Dicts[d].RenderAt(which, Ctx(d)) : null;

        // ---- history ----

        public void InitHistory()
        {
            history.Clear();
            histPos = 0;
        }

        public void AddHistory(int d, int page, int offs, int x, int y)
        {
            history.RemoveRange(histPos, history.Count - histPos);
            history.Add(new[] { d, page, offs, x, y });
            histPos = history.Count;
        }

        public int[] GetHistory(int dir)
        {
            int pos = histPos + dir;
            if (pos < 0 || pos >= history.Count) return null;
            histPos = pos;
            return history[pos];
        }

        public int HistPos => histPos;
        public int HistCount => history.Count;
        public bool CanGoBack => histPos > 0;
        public bool CanGoForward => histPos < history.Count - 1;
    }
}
