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
        public int Disc = -1;
        public int MaxRaw = 2048;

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
            byte[] buf = new byte[256];
            if (Eb.eb_subbook_title2(book, DocId, buf) == Eb.EB_SUCCESS) Title = CString(buf, TextEncoding);
            buf = new byte[256];
            if (Eb.eb_subbook_directory2(book, DocId, buf) == Eb.EB_SUCCESS) DirName = CString(buf, Encoding.ASCII);
            hookset = Marshal.AllocHGlobal(Eb.HOOKSET_SIZE);
            Eb.eb_initialize_hookset(hookset);
            hookFn = OnHook;
            foreach (int code in new[] { 3, 4, 5, 6, 7, 8, 11, 12, 16, 17, 18, 19, 20, 21 })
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
                default: return 0;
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
                case 6: return Eb.eb_have_exactword_search(book) == 1 || Eb.eb_have_word_search(book) == 1;
                case 7: return Eb.eb_have_multi_search(book) == 1;
                case 8: return Eb.eb_have_menu(book) == 1;
                case 9: return Eb.eb_have_image_menu(book) == 1;
            }
            return false;
        }

        byte[] Key(string word) => TextEncoding.GetBytes(word + "\0");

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
                    var ptrs = new IntPtr[Math.Min(words.Length, 5) + 1];
                    for (int i = 0; i < ptrs.Length - 1; i++)
                    {
                        byte[] k = Key(words[i]);
                        ptrs[i] = Marshal.AllocHGlobal(k.Length);
                        Marshal.Copy(k, 0, ptrs[i], k.Length);
                    }
                    r = method == 3 ? Eb.eb_search_cross(book, ptrs) : Eb.eb_search_keyword(book, ptrs);
                    foreach (var p in ptrs) if (p != IntPtr.Zero) Marshal.FreeHGlobal(p);
                    break;
                default: return hits;
            }
            if (r != Eb.EB_SUCCESS) return hits;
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
            return new RenderResult
            {
                Html = "<div>" + TextRenderer.ToHtml(this, b, ctx, false) + (eof ? "<!-- EOF -->" : "") + "</div>",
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
