// Part of the stand-in for the external EBLib library (see Module1.cs): full-text search. The
// index of a subbook is "<book folder>/<subbook dir>.fts", one entry a line with its address,
// heading and normalised text; CEBFTS's object builds and removes it. A search reads the index
// when there is one, and the book's whole text through libeb when there is none.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EBLib.Dict;

namespace EBLib
{
    public class FullTextSearch
    {
        public volatile int Percent;
        public volatile bool Aborted;

        /// <summary>Builds the index of every subbook of the book whose catalog is given; 0 on success.</summary>
        public int Make(string catalog, int flags)
        {
            Aborted = false;
            Percent = 0;
            var dicts = EBDictionary.OpenCatalog(catalog);
            int result = dicts.Count > 0 ? 0 : -1;
            for (int i = 0; i < dicts.Count && result == 0; i++)
            {
                var d = (EBDictionary)dicts[i];
                result = FullTextIndex.Make(d, flags, this, i, dicts.Count);
            }
            foreach (var d in dicts) d.Dispose();
            if (result == 0) Percent = 100;
            return result;
        }

        public void Finish()
        {
            Aborted = false;
        }
    }

    public static class FullTextIndex
    {
        const string Magic = "EBFTS";

        public static string PathOf(EBDictionary d) => Path.Combine(d.BookPath, d.DirName + ".fts");

        public static bool Exists(EBDictionary d) => File.Exists(PathOf(d));

        /// <summary>Lower case; flag 1 drops symbols and punctuation, flag 2 keeps spaces (else drops them).</summary>
        public static string Normalize(string s, int flags)
        {
            var sb = new StringBuilder();
            foreach (char c in s.ToLowerInvariant())
            {
                if (char.IsWhiteSpace(c))
                {
                    if ((flags & 2) != 0 && sb.Length > 0 && sb[sb.Length - 1] != ' ') sb.Append(' ');
                    continue;
                }
                if ((flags & 1) != 0 && (char.IsPunctuation(c) || char.IsSymbol(c))) continue;
                sb.Append(c);
            }
            return sb.ToString();
        }

        public static int Make(EBDictionary d, int flags, FullTextSearch state, int part, int parts)
        {
            string path = PathOf(d), tmp = path + ".tmp";
            long pages = d.TextPages();
            try
            {
                using (var w = new StreamWriter(tmp, false, new UTF8Encoding(false)))
                {
                    w.WriteLine(Magic + "\t" + flags);
                    foreach (var e in d.Entries(page => !state.Aborted))
                    {
                        state.Percent = (int)Math.Min(99, (part * 100 + Math.Min(100, e.Page * 100 / pages)) / parts);
                        w.WriteLine(e.Page + "\t" + e.Offs + "\t" + e.Title + "\t" + Normalize(e.Text, flags));
                    }
                }
                if (state.Aborted)
                {
                    File.Delete(tmp);
                    return -1;
                }
                if (File.Exists(path)) File.Delete(path);
                File.Move(tmp, path);
                return 0;
            }
            catch (IOException)
            {
                return -1;
            }
        }

        public static void Remove(string folder)
        {
            if (!Directory.Exists(folder)) return;
            foreach (string f in Directory.GetFiles(folder, "*.fts")) File.Delete(f);
        }

        public static List<Hit> Search(EBDictionary d, string word, int max)
        {
            var hits = new List<Hit>();
            if (Exists(d))
            {
                using (var r = new StreamReader(PathOf(d), Encoding.UTF8))
                {
                    string[] head = (r.ReadLine() ?? "").Split('\t');
                    int flags = head.Length > 1 && head[0] == Magic ? int.Parse(head[1]) : 2;
                    string key = Normalize(word, flags);
                    for (string line; hits.Count < max && key.Length > 0 && !d.Stopped() && (line = r.ReadLine()) != null;)
                    {
                        string[] f = line.Split(new[] { '\t' }, 4);
                        if (f.Length == 4 && f[3].Contains(key))
                            hits.Add(new Hit { Page = uint.Parse(f[0]), Offs = int.Parse(f[1]), Title = f[2] });
                    }
                }
                return hits;
            }
            string k = Normalize(word, 2);
            if (k.Length == 0) return hits;
            foreach (var e in d.Entries(page => hits.Count < max && !d.Stopped()))
                if (Normalize(e.Text, 2).Contains(k)) hits.Add(e);
            return hits;
        }
    }
}
