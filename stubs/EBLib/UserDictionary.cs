// Part of the stand-in for the external EBLib library (see Module1.cs): user dictionaries
// (.ebd), SQLite files with a header row, an entries table and an index of extra search keys.
// UserDictionaryFile is the editing side (the SQL* functions); UserDictionary is a .ebd in a group.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Microsoft.Data.Sqlite;

namespace EBLib.Dict
{
    public class UserDictionaryFile : IDisposable
    {
        public static readonly string[] HeaderFields =
            { "title", "subtitle", "copyright", "booksubtitle", "edition", "seriestitle", "bookauthor", "pubdate", "publisher", "isbn", "productid" };
        public static readonly string[] EntryFields = { "keyword", "filter", "reserved", "heading", "item", "kanji", "note", "status", "mask" };

        readonly SqliteConnection conn;
        SqliteTransaction tx;

        public UserDictionaryFile(string path, bool create)
        {
            conn = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = path, Mode = create ? SqliteOpenMode.ReadWriteCreate : SqliteOpenMode.ReadWrite
            }.ToString());
            conn.Open();
        }

        public static void Create(string path, string[] header, int indexmask, int textype)
        {
            if (File.Exists(path)) File.Delete(path);
            using (var f = new UserDictionaryFile(path, true))
            {
                f.Exec("CREATE TABLE header(" + string.Join(" TEXT, ", HeaderFields) + " TEXT, indexmask INTEGER, textype INTEGER)");
                f.Exec("CREATE TABLE entries(keyword TEXT, filter TEXT, reserved TEXT, heading TEXT, item TEXT, kanji TEXT, note TEXT, status INTEGER, mask INTEGER)");
                f.Exec("CREATE TABLE idx(entry INTEGER, kind INTEGER, str TEXT, keyword TEXT)");
                f.Exec("CREATE INDEX entries_heading ON entries(heading)");
                f.Exec("CREATE INDEX idx_keyword ON idx(keyword)");
                var values = new List<object>(header) { indexmask, textype };
                f.Exec("INSERT INTO header VALUES(" + Params(values.Count) + ")", values.ToArray());
            }
        }

        static string Params(int n)
        {
            var p = new string[n];
            for (int i = 0; i < n; i++) p[i] = "$p" + i;
            return string.Join(", ", p);
        }

        public SqliteCommand Command(string sql, params object[] values)
        {
            var c = conn.CreateCommand();
            c.CommandText = sql;
            c.Transaction = tx;
            for (int i = 0; i < values.Length; i++) c.Parameters.AddWithValue("$p" + i, values[i] ?? "");
            return c;
        }

        public int Exec(string sql, params object[] values)
        {
            using (var c = Command(sql, values)) return c.ExecuteNonQuery();
        }

        public void Begin() => tx = conn.BeginTransaction();

        public void Commit()
        {
            tx?.Commit();
            tx = null;
        }

        /// <summary>The header: the 11 strings, then index mask and text type; null without one.</summary>
        public object[] Header()
        {
            using (var c = Command("SELECT * FROM header LIMIT 1"))
            using (var r = c.ExecuteReader())
            {
                if (!r.Read()) return null;
                var v = new object[13];
                for (int i = 0; i < 11; i++) v[i] = r.IsDBNull(i) ? "" : r.GetString(i);
                v[11] = r.GetInt32(11);
                v[12] = r.GetInt32(12);
                return v;
            }
        }

        public void UpdateHeader(string[] header, int indexmask, int textype)
        {
            var sets = new List<string>();
            for (int i = 0; i < HeaderFields.Length; i++) sets.Add(HeaderFields[i] + " = $p" + i);
            var values = new List<object>(header) { indexmask, textype };
            Exec("UPDATE header SET " + string.Join(", ", sets) + ", indexmask = $p11, textype = $p12", values.ToArray());
        }

        public int Insert(object[] entry)
        {
            Exec("INSERT INTO entries VALUES(" + Params(entry.Length) + ")", entry);
            using (var c = Command("SELECT last_insert_rowid()")) return Convert.ToInt32(c.ExecuteScalar());
        }

        public int InsertIndex(int entry, int kind, string str, string keyword) =>
            Exec("INSERT INTO idx VALUES($p0, $p1, $p2, $p3)", entry, kind, str, keyword);

        public object[] Read(int rowid)
        {
            using (var c = Command("SELECT * FROM entries WHERE rowid = $p0", rowid))
            using (var r = c.ExecuteReader())
            {
                if (!r.Read()) return null;
                var v = new object[9];
                for (int i = 0; i < 7; i++) v[i] = r.IsDBNull(i) ? "" : r.GetString(i);
                v[7] = r.IsDBNull(7) ? 0 : r.GetInt32(7);
                v[8] = r.IsDBNull(8) ? 0 : r.GetInt32(8);
                return v;
            }
        }

        public int Update(int rowid, object[] entry)
        {
            var sets = new List<string>();
            for (int i = 0; i < EntryFields.Length; i++) sets.Add(EntryFields[i] + " = $p" + i);
            var values = new List<object>(entry) { rowid };
            return Exec("UPDATE entries SET " + string.Join(", ", sets) + " WHERE rowid = $p9", values.ToArray());
        }

        public int Delete(int rowid) => Exec("DELETE FROM entries WHERE rowid = $p0", rowid);

        public int DeleteIndex(int rowid) => Exec("DELETE FROM idx WHERE entry = $p0", rowid);

        public int FindFirst()
        {
            using (var c = Command("SELECT min(rowid) FROM entries"))
            {
                object o = c.ExecuteScalar();
                return o == null || o is DBNull ? -1 : Convert.ToInt32(o);
            }
        }

        public void Dispose()
        {
            tx?.Dispose();
            conn.Dispose();
        }
    }

    public class UserDictionary : DictBase
    {
        UserDictionaryFile file;
        int indexmask, textype;
        string productId = "";

        public UserDictionary(string path)
        {
            Catalog = path;
            Type = DictType.T_SQL;
            DirName = Path.GetFileNameWithoutExtension(path);
            Title = DirName;
        }

        public override void Open()
        {
            if (file != null || !File.Exists(Catalog)) return;
            file = new UserDictionaryFile(Catalog, false);
            object[] h = file.Header();
            if (h == null) return;
            if (((string)h[0]).Length > 0) Title = (string)h[0];
            productId = (string)h[10];
            indexmask = (int)h[11];
            textype = (int)h[12];
        }

        public override bool Have(int method)
        {
            Open();
            switch (method)
            {
                case 0: return (indexmask & 1) == 1;
                case 1: return (indexmask & 4) == 4;
                case 3: return (indexmask & 16) == 16;
                case 2:
                case 6: return file != null;
            }
            return false;
        }

        public override List<Hit> Search(int method, string[] words, int max)
        {
            var hits = new List<Hit>();
            if (!Have(method) || words.Length == 0) return hits;
            string k = words[0].Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
            string pattern = method == 0 ? k + "%" : method == 1 ? "%" + k : method == 3 ? "%" + k + "%" : k;
            const string like = " LIKE $p0 ESCAPE '\\'";
            using (var c = file.Command("SELECT rowid, keyword FROM entries WHERE heading" + like + " OR keyword" + like +
                " UNION SELECT e.rowid, e.keyword FROM idx i JOIN entries e ON e.rowid = i.entry WHERE i.keyword" + like +
                " ORDER BY 1 LIMIT $p1", pattern, max))
            using (var r = c.ExecuteReader())
            {
                while (r.Read())
                {
                    int rowid = r.GetInt32(0);
                    hits.Add(new Hit { Page = (uint)rowid, RowId = rowid, Title = TextRenderer.Escape(Dsl.Plain(r.GetString(1))) });
                }
            }
            return hits;
        }

        /// <summary>The hit whose id (reserved field, keyword or heading) is given.</summary>
        public Hit FindId(string id)
        {
            Open();
            if (file == null) return null;
            using (var c = file.Command("SELECT rowid, keyword FROM entries WHERE reserved = $p0 OR keyword = $p0 OR heading = $p0 ORDER BY 1 LIMIT 1", id))
            using (var r = c.ExecuteReader())
                return r.Read() ? new Hit { Page = (uint)r.GetInt32(0), RowId = r.GetInt32(0), Title = TextRenderer.Escape(Dsl.Plain(r.GetString(1))) } : null;
        }

        public override RenderResult Render(uint page, int offs, RenderContext ctx)
        {
            Open();
            object[] e = file?.Read((int)page);
            if (e == null) return null;
            string body = (string)e[1];
            switch (textype)
            {
                case 0: body = TextRenderer.Escape(body).Replace("\r\n", "\n").Replace("\n", "<br/>\n"); break;
                case 3: body = Dsl.ToHtml(body); break;
                // An imported entry is a range of the .dsl; an item added or edited in the window
                // holds its own text.
                case 4: body = Dsl.ToHtml(System.Text.RegularExpressions.Regex.IsMatch(body, @"^\s*\[\d+:\d+\]\s*$") ? ReadRange(body) : body); break;
            }
            return new RenderResult
            {
                Html = "<div><div class=\"head\">" + TextRenderer.Escape(Dsl.Plain((string)e[0])) + "</div>\n" + body + "</div>",
                EndPage = page
            };
        }

        /// <summary>The text of a "[offset:length]" range of the DSL file the product id names.</summary>
        string ReadRange(string range)
        {
            string[] r = range.Trim().Trim('[', ']').Split(':');
            string[] pid = productId.Split(':');
            string dsl = Path.Combine(BookPath, pid[0]);
            Encoding enc = Encoding.GetEncoding(pid.Length > 1 ? pid[1] : "utf-16");
            long offset = long.Parse(r[0]);
            int length = int.Parse(r[1]);
            byte[] buf = new byte[length];
            Stream s = File.Exists(dsl) ? File.OpenRead(dsl) : (Stream)new GZipStream(File.OpenRead(dsl + ".dz"), CompressionMode.Decompress);
            using (s)
            {
                if (s.CanSeek) s.Seek(offset, SeekOrigin.Begin);
                else for (long skip = offset; skip > 0;) skip -= s.Read(new byte[Math.Min(skip, 65536)], 0, (int)Math.Min(skip, 65536));
                int n = 0;
                for (int got; n < length && (got = s.Read(buf, n, length - n)) > 0;) n += got;
                return enc.GetString(buf, 0, n);
            }
        }

        public override void Dispose()
        {
            file?.Dispose();
            file = null;
        }
    }

    /// <summary>DSL markup as the HTML the window's user-dictionary branch links up.</summary>
    public static class Dsl
    {
        static readonly string[] Images = { ".bmp", ".jpg", ".jpeg", ".png", ".gif", ".svg" };

        /// <summary>A headword without its braces and tags.</summary>
        public static string Plain(string s) =>
            System.Text.RegularExpressions.Regex.Replace(s.Replace("{", "").Replace("}", ""), @"\[[^\]]*\]", "").Trim();

        public static string ToHtml(string dsl)
        {
            var sb = new StringBuilder();
            foreach (string raw in dsl.Replace("\r\n", "\n").Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0) continue;
                sb.Append(Line(line)).Append(line.StartsWith("[m") ? "\n" : "<br/>\n");
            }
            return sb.ToString();
        }

        static string Line(string s)
        {
            var sb = new StringBuilder();
            var closers = new Stack<string>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length) { sb.Append(TextRenderer.Escape(s[i + 1].ToString())); i += 2; continue; }
                if (c == '{' && i + 1 < s.Length && s[i + 1] == '{')
                {
                    int end = s.IndexOf("}}", i + 2);
                    i = end < 0 ? s.Length : end + 2;
                    continue;
                }
                if (c != '[') { sb.Append(TextRenderer.Escape(c.ToString())); i++; continue; }
                int close = s.IndexOf(']', i);
                if (close < 0) { sb.Append("["); i++; continue; }
                string tag = s.Substring(i + 1, close - i - 1);
                i = close + 1;
                string name = tag.Split(' ')[0];
                if (name == "ref" || name == "s")
                {
                    int end = s.IndexOf("[/" + name + "]", i);
                    string target = end < 0 ? s.Substring(i) : s.Substring(i, end - i);
                    i = end < 0 ? s.Length : end + name.Length + 3;
                    string ext = Path.GetExtension(target).ToLowerInvariant();
                    if (name == "ref") sb.Append("<A HREF=\"#" + TextRenderer.Escape(target) + "\">" + TextRenderer.Escape(target) + "</a>");
                    else if (Array.IndexOf(Images, ext) >= 0) sb.Append("<IMG SRC=\"" + TextRenderer.Escape(target) + "\">");
                    else sb.Append("<A HREF=\"" + TextRenderer.Escape(target) + "\">" + TextRenderer.Escape(target) + "</a>");
                    continue;
                }
                switch (name)
                {
                    case "b": case "i": case "u": case "sub": case "sup":
                        sb.Append("<" + name + ">"); break;
                    case "/b": case "/i": case "/u": case "/sub": case "/sup":
                        sb.Append("<" + name + ">"); break;
                    case "c":
                        sb.Append("<span style=\"color:" + (tag.Length > 2 ? TextRenderer.Escape(tag.Substring(2)) : "green") + "\">"); break;
                    case "/c":
                        sb.Append("</span>"); break;
                    default:
                        if (name.Length == 2 && name[0] == 'm' && char.IsDigit(name[1]))
                        {
                            sb.Append("<div class=\"i" + Math.Min(2 * (name[1] - '0'), 10) + "\">");
                            closers.Push("</div>");
                        }
                        else if (name == "/m" && closers.Count > 0) sb.Append(closers.Pop());
                        break;
                }
            }
            while (closers.Count > 0) sb.Append(closers.Pop());
            return sb.ToString();
        }
    }
}
