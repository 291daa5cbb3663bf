// Part of the stand-in for the external EBLib library (see Module1.cs): book information and
// dumps of an EPWING/EB subbook (Book Info, Hex Dump).
using System;
using System.Collections.Generic;
using System.Text;
using EBLib.Dict;

namespace EBLib.EBInfo
{
    public static class BookInfo
    {
        public static string HexDump(EBDictionary d, int block)
        {
            if (d.Book == IntPtr.Zero || block < 1) return "";
            var pos = new Eb.Position { Page = block, Offset = 0 };
            byte[] buf = new byte[2048];
            if (Eb.eb_seek_text(d.Book, ref pos) != Eb.EB_SUCCESS
                || Eb.eb_read_rawtext(d.Book, (UIntPtr)buf.Length, buf, out IntPtr len) != Eb.EB_SUCCESS || (long)len == 0)
                return "";
            var sb = new StringBuilder();
            for (int i = 0; i < (int)len; i += 16)
            {
                sb.AppendFormat("{0:X8}:{1:X4} ", block, i);
                var text = new StringBuilder();
                for (int k = i; k < i + 16; k++)
                {
                    if (k < (int)len)
                    {
                        sb.AppendFormat(" {0:X2}", buf[k]);
                        text.Append(buf[k] >= 0x20 && buf[k] < 0x7F ? (char)buf[k] : '.');
                    }
                    else sb.Append("   ");
                }
                sb.Append("  ").Append(text).Append("\r\n");
            }
            return sb.ToString();
        }

        public static string Dump(EBDictionary d)
        {
            if (d.Book == IntPtr.Zero) return "path: " + d.BookPath + "\r\n(can't open the book)\r\n";
            var methods = new List<string>();
            string[] names = { "word", "endword", "exactword", "cross", "keyword", "", "", "multi", "menu", "image menu" };
            for (int m = 0; m < names.Length; m++) if (names[m].Length > 0 && d.Have(m)) methods.Add(names[m]);
            if (Eb.eb_have_copyright(d.Book) == 1) methods.Add("copyright");
            int[] fonts = new int[4];
            var sizes = new List<string>();
            if (Eb.eb_font_list(d.Book, fonts, out int n) == Eb.EB_SUCCESS)
                for (int i = 0; i < n; i++) sizes.Add(new[] { "16", "24", "30", "48" }[fonts[i]]);
            return "disc type: " + (d.Disc == 0 ? "EB" : "EPWING") + (d.Type == DictType.T_EBXAC ? " (EBXA-C)" : "") + "\r\n" +
                "character code: " + (d.CharCode == 1 ? "ISO 8859-1" : d.CharCode == 3 ? "JIS X 0208 + GB 2312" : "JIS X 0208") + "\r\n" +
                "title: " + d.Title + "\r\n" + "directory: " + d.DirName + "\r\n" + "subbook: " + d.DocId + "\r\n" +
                "path: " + d.BookPath + "\r\n" + "search methods: " + string.Join(" ", methods) + "\r\n" +
                "font sizes: " + string.Join(" ", sizes) + "\r\n";
        }
    }
}
