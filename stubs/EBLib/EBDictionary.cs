// Part of the stand-in for the external EBLib library (see Module1.cs): an EPWING/EB subbook
// read through Debian's libeb. Text hooks write short markers ("\x01tag\x02") into libeb's
// output, and TextRenderer turns text and markers into the HTML the callers parse.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace EBLib.Dict
{
    public class EBDictionary : DictBase
    {
        IntPtr book, hookset;
        Eb.HookFn hookFn;
        int charCode;
        public int CharCode => charCode;
        public int Disc = -1;
        public int MaxRaw = 2048;
        bool ebxac;

        public EBDictionary(string catalog, int docId)
        {
            Catalog = catalog;
            DocId = docId;
        }

        public IntPtr Book { get { Open(); return book; } }
        public Encoding TextEncoding => charCode == 1 ? Encoding.GetEncoding(28591) : Encoding.GetEncoding("EUC-JP");

        static IntPtr Bind(string folder)
        {
            Eb.Init();
            IntPtr b = Marshal.AllocHGlobal(Eb.BOOK_SIZE);
            Eb.eb_initialize_book(b);
            if (Eb.eb_bind(b, Encoding.UTF8.GetBytes(folder + "\0")) != Eb.EB_SUCCESS)
            {
                Eb.eb_finalize_book(b);
                Marshal.FreeHGlobal(b);
                return IntPtr.Zero;
            }
            return b;
        }

        /// <summary>One dictionary for each subbook of the book whose catalog file is given.</summary>
        public static List<DictBase> OpenCatalog(string catalog)
        {
            var list = new List<DictBase>();
            IntPtr b = Bind(Path.GetDirectoryName(catalog));
            if (b == IntPtr.Zero) return list;
            int[] subs = new int[50];
            if (Eb.eb_subbook_list(b, subs, out int n) == Eb.EB_SUCCESS)
            {
                for (int i = 0; i < n; i++)
                {
                    var d = new EBDictionary(catalog, subs[i]);
                    d.Open();
                    list.Add(d);
                }
            }
            Eb.eb_finalize_book(b);
            Marshal.FreeHGlobal(b);
            return list;
        }

        public override void Open()
        {
            if (book != IntPtr.Zero) return;
            book = Bind(BookPath);
            if (book == IntPtr.Zero) return;
            Eb.eb_set_subbook(book, DocId);
            Eb.eb_disc_type(book, out Disc);
            Eb.eb_character_code(book, out charCode);
            Type = Disc == 0 ? DictType.T_EB : DictType.T_EPWING;
            if (Disc == 0 && Eb.eb_text(book, out Eb.Position start) == Eb.EB_SUCCESS)
            {
                Read((uint)start.Page, start.Offset, false, true, out _, out _);
                if (ebxac) Type = DictType.T_EBXAC;
            }
            byte[] buf = new byte[256];
            if (Eb.eb_subbook_title2(book, DocId, buf) == Eb.EB_SUCCESS) Title = CString(buf, TextEncoding);
            buf = new byte[256];
            if (Eb.eb_subbook_directory2(book, DocId, buf) == Eb.EB_SUCCESS) DirName = CString(buf, Encoding.ASCII);
            hookset = Marshal.AllocHGlobal(Eb.HOOKSET_SIZE);
            Eb.eb_initialize_hookset(hookset);
            hookFn = OnHook;
            foreach (int code in new[] { 3, 4, 5, 6, 7, 8, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 30, 31, 34, 36, 37, 38, 39, 51, 52 })
            {
                var h = new Eb.Hook { Code = code, Function = hookFn };
                Eb.eb_set_hook(hookset, ref h);
            }
        }

        public static string CString(byte[] b, Encoding e)
        {
            int n = Array.IndexOf(b, (byte)0);
            return e.GetString(b, 0, n < 0 ? b.Length : n);
        }

        int OnHook(IntPtr b, IntPtr appendix, IntPtr container, int code, int argc, IntPtr argv)
        {
            uint A(int i) => (uint)Marshal.ReadInt32(argv, i * 4);
            string tag;
            switch (code)
            {
                case 3: tag = "sub"; break;
                case 4: tag = "/sub"; break;
                case 5: tag = "i:" + A(1); break;
                case 6: tag = "br"; break;
                case 7: tag = "sup"; break;
                case 8: tag = "/sup"; break;
                case 11: tag = "em"; break;
                case 12: tag = "/em"; break;
                case 16: tag = "ref"; break;
                case 17: tag = "/ref:" + A(1) + ":" + A(2); break;
                case 18: tag = "kw"; break;
                case 19: tag = "/kw"; break;
                case 20: tag = "g:h:" + A(0); break;
                case 21: tag = "g:z:" + A(0); break;
                case 13: tag = "cand"; break;
                case 14: tag = "/cand:" + A(1) + ":" + A(2); break;
                case 15: tag = "/cand:0:0"; break;
                case 30: tag = "cg:bmp:" + A(2) + ":" + A(3); break;
                case 31: tag = "cg:jpg:" + A(2) + ":" + A(3); break;
                case 36: tag = "wav:" + A(2) + ":" + A(3) + ":" + A(4) + ":" + A(5); break;
                case 38: tag = "mpg:" + A(2) + ":" + A(3) + ":" + A(4) + ":" + A(5); break;
                case 34:
                case 37:
                case 39: tag = "/media"; break;
                default:
                    ebxac = true;
                    return 0;
            }
            Eb.eb_write_text_string(b, Encoding.ASCII.GetBytes("\x01" + tag + "\x02\0"));
            return 0;
        }

        public override bool Have(int method)
        {
            if (Book == IntPtr.Zero) return false;
            switch (method)
            {
                case 0: return Eb.eb_have_word_search(book) == 1;
                case 1: return Eb.eb_have_endword_search(book) == 1;
                case 2: return Eb.eb_have_exactword_search(book) == 1;
                case 3: return Eb.eb_have_cross_search(book) == 1;
                case 4: return Eb.eb_have_keyword_search(book) == 1;
                case 5: return true;
                case 10: return FullTextIndex.Exists(this);
                case 6: return Eb.eb_have_exactword_search(book) == 1 || Eb.eb_have_word_search(book) == 1;
                case 7: return Eb.eb_have_multi_search(book) == 1;
                case 8: return Eb.eb_have_menu(book) == 1;
                case 9: return Eb.eb_have_image_menu(book) == 1;
            }
            return false;
        }

        byte[] Key(string word) => TextEncoding.GetBytes(word + "\0");

        /// <summary>The first n words (missing ones empty) as a NULL-ended array of C strings.</summary>
        IntPtr[] KeyArray(string[] words, int n)
        {
            var ptrs = new IntPtr[n + 1];
            for (int i = 0; i < n; i++)
            {
                byte[] k = Key(i < words.Length ? words[i] ?? "" : "");
                ptrs[i] = Marshal.AllocHGlobal(k.Length);
                Marshal.Copy(k, 0, ptrs[i], k.Length);
            }
            return ptrs;
        }

        static void FreeKeyArray(IntPtr[] ptrs)
        {
            foreach (var p in ptrs) if (p != IntPtr.Zero) Marshal.FreeHGlobal(p);
        }

        public override List<Hit> Search(int method, string[] words, int max)
        {
            var hits = new List<Hit>();
            if (Book == IntPtr.Zero || !Have(method)) return hits;
            int r;
            switch (method)
            {
                case 0: r = Eb.eb_search_word(book, Key(words[0])); break;
                case 1: r = Eb.eb_search_endword(book, Key(words[0])); break;
                case 2: r = Eb.eb_search_exactword(book, Key(words[0])); break;
                case 3:
                case 4:
                    IntPtr[] ptrs = KeyArray(words, Math.Min(words.Length, 5));
                    r = method == 3 ? Eb.eb_search_cross(book, ptrs) : Eb.eb_search_keyword(book, ptrs);
                    FreeKeyArray(ptrs);
                    break;
                case 5: return FullTextIndex.Search(this, words[0], max);
                default: return hits;
            }
            return r == Eb.EB_SUCCESS ? Hits(max) : hits;
        }

        List<Hit> Hits(int max)
        {
            var hits = new List<Hit>();
            var seen = new HashSet<long>();
            var buf = new Eb.Hit[50];
            while (hits.Count < max && Eb.eb_hit_list(book, buf.Length, buf, out int n) == Eb.EB_SUCCESS && n > 0)
            {
                for (int i = 0; i < n && hits.Count < max; i++)
                {
                    if (!seen.Add(((long)buf[i].Text.Page << 16) | (uint)buf[i].Text.Offset)) continue;
                    hits.Add(new Hit
                    {
                        Page = (uint)buf[i].Text.Page, Offs = buf[i].Text.Offset,
                        HeadPage = (uint)buf[i].Heading.Page, HeadOffs = buf[i].Heading.Offset
                    });
                }
            }
            return hits;
        }

        /// <summary>Reads text (or a heading) at a position through the hooks.</summary>
        internal byte[] Read(uint page, int offs, bool heading, bool continuous, out Eb.Position end, out bool eof)
        {
            eof = false;
            end = new Eb.Position { Page = (int)page, Offset = offs };
            if (Book == IntPtr.Zero) return null;
            var pos = end;
            if (Eb.eb_seek_text(book, ref pos) != Eb.EB_SUCCESS) return null;
            var ms = new MemoryStream();
            var buf = new byte[4096];
            while (ms.Length < (1 << 20))
            {
                int r = heading
                    ? Eb.eb_read_heading(book, IntPtr.Zero, hookset, IntPtr.Zero, (UIntPtr)(buf.Length - 1), buf, out IntPtr len)
                    : Eb.eb_read_text(book, IntPtr.Zero, hookset, IntPtr.Zero, (UIntPtr)(buf.Length - 1), buf, out len);
                if (r != Eb.EB_SUCCESS)
                {
                    eof = r == Eb.EB_ERR_END_OF_CONTENT;
                    break;
                }
                if ((long)len > 0)
                {
                    ms.Write(buf, 0, (int)len);
                    continue;
                }
                if (heading) break;
                // The entry has ended: step to the next one, which also tells whether the book does.
                r = Eb.eb_forward_text(book, IntPtr.Zero);
                if (r != Eb.EB_SUCCESS)
                {
                    eof = true;
                    break;
                }
                if (!continuous || ms.Length >= MaxRaw) break;
                byte[] sep = Encoding.ASCII.GetBytes("\x01hr\x02");
                ms.Write(sep, 0, sep.Length);
            }
            Eb.eb_tell_text(book, out end);
            return ms.ToArray();
        }

        public override string Heading(Hit hit, RenderContext ctx)
        {
            byte[] b = Read(hit.HeadPage, hit.HeadOffs, true, false, out _, out _);
            return b == null ? "" : TextRenderer.ToHtml(this, b, ctx, true);
        }

        public override RenderResult Render(uint page, int offs, RenderContext ctx)
        {
            byte[] b = Read(page, offs, false, ctx.Continuous, out Eb.Position end, out bool eof);
            if (b == null) return null;
            string html = TextRenderer.ToHtml(this, b, ctx, false);
            int body = html.IndexOf("<br/>\n");
            body = body < 0 ? 0 : body + "<br/>\n".Length;
            return new RenderResult
            {
                // The first line (the heading) stands before the body's div.
                Html = html.Substring(0, body) + "<div>" + html.Substring(body) + (eof ? "<!-- EOF -->" : "") + "</div>",
                EndPage = (uint)end.Page, EndOffs = end.Offset, Eof = eof
            };
        }

        public override string RenderAt(int which, RenderContext ctx)
        {
            if (Book == IntPtr.Zero) return null;
            Eb.Position pos = default;
            int r = -1;
            if (which == 0 && Eb.eb_have_copyright(book) == 1) r = Eb.eb_copyright(book, out pos);
            else if (which == 1 && Eb.eb_have_menu(book) == 1) r = Eb.eb_menu(book, out pos);
            else if (which == 2 && Eb.eb_have_image_menu(book) == 1) r = Eb.eb_image_menu(book, out pos);
            if (r != Eb.EB_SUCCESS) return null;
            var save = ctx.Continuous;
            ctx.Continuous = false;
            var res = Render((uint)pos.Page, pos.Offset, ctx);
            ctx.Continuous = save;
            return res?.Html;
        }

        /// <summary>Reads binary data (graphic, sound) set up by libeb into a file.</summary>
        internal bool WriteBinary(string file)
        {
            var ms = new MemoryStream();
            var buf = new byte[65536];
            while (Eb.eb_read_binary(book, (UIntPtr)buf.Length, buf, out IntPtr len) == Eb.EB_SUCCESS && (long)len > 0)
                ms.Write(buf, 0, (int)len);
            if (ms.Length == 0) return false;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, ms.ToArray());
            return true;
        }

        /// <summary>A colour graphic or sound of the book as a file under the data folder, or null.</summary>
        public string Media(string dataPath, string[] f)
        {
            string kind = f[0] == "cg" ? f[1] : f[0];
            uint[] a = Array.ConvertAll(f[0] == "cg" ? new[] { f[2], f[3] } : new[] { f[1], f[2], f[3], f[4] }, uint.Parse);
            if (kind == "mpg")
            {
                byte[] p = new byte[1024];
                return Eb.eb_compose_movie_path_name(Book, a, p) == Eb.EB_SUCCESS ? CString(p, Encoding.UTF8) : null;
            }
            string file = Path.Combine(dataPath, "files", DirName + "_" + string.Join("_", a) + "." + kind);
            if (File.Exists(file)) return file;
            var start = new Eb.Position { Page = (int)a[0], Offset = (int)a[1] };
            int r;
            if (kind == "wav")
            {
                var end = new Eb.Position { Page = (int)a[2], Offset = (int)a[3] };
                r = Eb.eb_set_binary_wave(Book, ref start, ref end);
            }
            else r = Eb.eb_set_binary_color_graphic(Book, ref start);
            return r == Eb.EB_SUCCESS && WriteBinary(file) ? file : null;
        }

        /// <summary>The entry at an address in the engine's raw tagged form.</summary>
        public string Raw(uint page, int offs)
        {
            byte[] b = Read(page, offs, false, false, out _, out _);
            return b == null ? null : TextRenderer.ToRaw(this, b);
        }

        /// <summary>The items (links) of the menu page.</summary>
        public List<Hit> MenuEntries(RenderContext ctx)
        {
            if (Book == IntPtr.Zero || Eb.eb_have_menu(book) != 1 || Eb.eb_menu(book, out Eb.Position pos) != Eb.EB_SUCCESS)
                return new List<Hit>();
            byte[] b = Read((uint)pos.Page, pos.Offset, false, false, out _, out _);
            return TextRenderer.Links(this, b, ctx);
        }

        // ---- multi search ----

        int[] Multis()
        {
            int[] list = new int[10];
            if (Book == IntPtr.Zero || Eb.eb_have_multi_search(book) != 1 || Eb.eb_multi_search_list(book, list, out int n) != Eb.EB_SUCCESS)
                return new int[0];
            Array.Resize(ref list, n);
            return list;
        }

        public int MultiCount => Multis().Length;

        public string MultiTitle(int grp)
        {
            int[] m = Multis();
            byte[] t = new byte[64];
            return grp >= 0 && grp < m.Length && Eb.eb_multi_title(book, m[grp], t) == Eb.EB_SUCCESS ? CString(t, TextEncoding) : null;
        }

        public int MultiItemCount(int grp)
        {
            int[] m = Multis();
            return grp >= 0 && grp < m.Length && Eb.eb_multi_entry_count(book, m[grp], out int n) == Eb.EB_SUCCESS ? n : 0;
        }

        public string MultiItemTitle(int grp, int item)
        {
            int[] m = Multis();
            byte[] t = new byte[64];
            return grp >= 0 && grp < m.Length && Eb.eb_multi_entry_label(book, m[grp], item, t) == Eb.EB_SUCCESS ? CString(t, TextEncoding) : null;
        }

        /// <summary>An entry's candidate list in the raw form, or null when it has none.</summary>
        public string MultiCandidate(int grp, int item)
        {
            int[] m = Multis();
            if (grp < 0 || grp >= m.Length || Eb.eb_multi_entry_have_candidates(book, m[grp], item) != 1
                || Eb.eb_multi_entry_candidates(book, m[grp], item, out Eb.Position pos) != Eb.EB_SUCCESS)
                return null;
            return Raw((uint)pos.Page, pos.Offset);
        }

        public List<Hit> MultiSearch(int grp, string[] words, int max)
        {
            int[] m = Multis();
            var hits = new List<Hit>();
            if (grp < 0 || grp >= m.Length) return hits;
            IntPtr[] ptrs = KeyArray(words, MultiItemCount(grp));
            int r = Eb.eb_search_multi(book, m[grp], ptrs);
            FreeKeyArray(ptrs);
            return r == Eb.EB_SUCCESS ? Hits(max) : hits;
        }

        // ---- the whole text: full-text search, index, dumps ----

        /// <summary>Every entry of the book in order: its address, heading and plain text.</summary>
        public IEnumerable<Hit> Entries(Func<uint, bool> go)
        {
            if (Book == IntPtr.Zero || Eb.eb_text(book, out Eb.Position pos) != Eb.EB_SUCCESS) yield break;
            while (go((uint)pos.Page))
            {
                byte[] b = Read((uint)pos.Page, pos.Offset, false, false, out Eb.Position end, out bool eof);
                if (b == null) yield break;
                string title;
                string text = TextRenderer.Plain(this, b, out title);
                yield return new Hit { Page = (uint)pos.Page, Offs = pos.Offset, Title = title, Text = text };
                if (eof || (end.Page == pos.Page && end.Offset == pos.Offset)) yield break;
                pos = end;
            }
        }

        /// <summary>The number of 2048-byte pages of the subbook's text file.</summary>
        public long TextPages()
        {
            string data = Path.Combine(BookPath, DirName, "data");
            foreach (string d in new[] { data, Path.Combine(BookPath, DirName.ToUpper(), "DATA") })
                if (Directory.Exists(d))
                {
                    long max = 0;
                    foreach (string f in Directory.GetFiles(d)) max = Math.Max(max, new FileInfo(f).Length);
                    return Math.Max(1, max / 2048);
                }
            return 1;
        }

        public bool IsEBG => Book != IntPtr.Zero && charCode == 3;

        public override void Dispose()
        {
            if (book != IntPtr.Zero)
            {
                Eb.eb_finalize_book(book);
                Marshal.FreeHGlobal(book);
                Marshal.FreeHGlobal(hookset);
                book = IntPtr.Zero;
            }
        }
    }
}
