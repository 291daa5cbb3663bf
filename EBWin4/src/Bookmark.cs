/*
 * Keeps an ordered list of saved text positions and stores it as tab-separated UTF-8 text. Load or
 * Save binds the list to a file path. After that, Add and RemoveAt rewrite the whole file through
 * Changed, while Clear only empties the list in memory. Each item names its catalog by a lowercase
 * hex MD5 of the catalog path, and Add matches positions by that hash rather than by the path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EBWin4
{
    /// <summary>
    /// Saved text positions (bookmarks, recent items). The file is UTF-8, one item a line: md5 of
    /// the catalog path, doc id, page, offset, title, dictionary name, separated by tabs. A list
    /// loaded from a file is written back to it whenever it changes.
    /// </summary>
    public class Bookmark
    {
        public class BookmarkItem
        {
            public string md5;
            public int docId;
            public uint page;
            public short offs;
            public string title;
            public string dictname;
        }

        private readonly List<BookmarkItem> items = new List<BookmarkItem>();
        private string m_path;

        /// <summary>
        /// Hashes the UTF-8 bytes of the path, with null read as empty. BitConverter prints the 16
        /// hash bytes as hyphen-separated hex pairs; dropping the hyphens and lowercasing gives a
        /// 32-character key.
        /// </summary>
        public static string genMD5(string catalogPath)
        {
            using (var md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(catalogPath ?? ""));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }

        /// <summary>Puts the position first (an equal one moves there); returns the count.</summary>
        public int Add(string catalogPath, ADDRPTR addr, int docId, string headline, string dictLabel)
        {
            var item = new BookmarkItem
            {
                md5 = genMD5(catalogPath), docId = docId, page = addr.page, offs = addr.offs,
                title = headline ?? "", dictname = dictLabel ?? ""
            };
            // Positions are equal when catalog hash, doc id, page and offset match; title and
            // dictionary name are ignored. Example: with [A, B, C], adding a position equal to C
            // gives [C', A, B] and returns 3.
            items.RemoveAll(i => i.md5 == item.md5 && i.docId == item.docId && i.page == item.page && i.offs == item.offs);
            items.Insert(0, item);
            Changed();
            return items.Count;
        }

        public int Count() => items.Count;

        public BookmarkItem GetBookMark(int i) => items[i];

        public void RemoveAt(int i)
        {
            items.RemoveAt(i);
            Changed();
        }

        /// <summary>
        /// Changed is not called here, so the file keeps the old items until the next Add, RemoveAt
        /// or Save.
        /// </summary>
        public void Clear() => items.Clear();

        void Changed()
        {
            // Before any Load or Save, m_path is null and changes stay in memory only.
            if (m_path != null) Save(m_path);
        }

        /// <summary>
        /// Turns tabs and line breaks into spaces, so a title or name can never split a line or add
        /// a column that Load would misread.
        /// </summary>
        static string Field(string s) => s.Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');

        public void Save(string path)
        {
            // Binds the list to this path, so later changes are saved here.
            m_path = path;
            var sb = new StringBuilder();
            foreach (var i in items)
                sb.Append(i.md5).Append('\t').Append(i.docId).Append('\t').Append(i.page).Append('\t').Append(i.offs)
                  .Append('\t').Append(Field(i.title)).Append('\t').Append(Field(i.dictname)).Append('\n');
            // Backslashes become the platform separator. UTF8Encoding(false) writes no byte-order
            // mark, and the whole file is replaced each time.
            File.WriteAllText(path.Replace('\\', Path.DirectorySeparatorChar), sb.ToString(), new UTF8Encoding(false));
        }

        public void Load(string path)
        {
            m_path = path;
            // The list is cleared first, so a missing file leaves it empty but still bound to the
            // path.
            items.Clear();
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] f = line.Split('\t');
                // Lines with fewer than six fields, or with a doc id, page or offset that does not
                // parse, are skipped silently; fields past the sixth are ignored. Example: an
                // offset of 40000 is out of short range, so that line is dropped.
                if (f.Length < 6 || !int.TryParse(f[1], out int docId) || !uint.TryParse(f[2], out uint page)
                    || !short.TryParse(f[3], out short offs)) continue;
                items.Add(new BookmarkItem { md5 = f[0], docId = docId, page = page, offs = offs, title = f[4], dictname = f[5] });
            }
        }
    }
}
