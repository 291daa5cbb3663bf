// Part of the stand-in for the external EBLib library (see Module1.cs): gaiji (a book's own
// characters). Each is drawn from the book's font into a BMP under <data>/GAIJI in the set
// colours, or, with Unicode on, replaced by the character that <data>/GAIJI/<dir>.map gives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EBLib.Dict;

namespace EBLib.Gaiji
{
    public static class GaijiCache
    {
        static readonly int[] Heights = { 16, 24, 30, 48 };

        public static string Html(EBDictionary d, bool wide, int code, RenderContext ctx)
        {
            string key = (wide ? "z" : "h") + code.ToString("x4");
            if (ctx.UseUnicode)
            {
                string u = Lookup(ctx.DataPath, d.DirName, key);
                if (u != null) return u;
            }
            string file = Bitmap(d, wide, code, key, ctx);
            if (file == null) return "?";
            int h = ctx.FontSize;
            return "<img height=\"" + h + "\" width=\"" + (wide ? h : h / 2) + "\" src=\"file://" + file + "\"/>";
        }

        /// <summary>The character a .map file gives a gaiji ("h" narrow, "z" wide, "uXXXX"), or null.</summary>
        public static string Lookup(string dataPath, string dirName, string key)
        {
            string dir = Path.Combine(dataPath, "GAIJI");
            foreach (string name in new[] { dirName, dirName.ToUpper(), dirName.ToLower() })
            {
                string path = Path.Combine(dir, name + ".map");
                if (!File.Exists(path)) continue;
                return Map(path).TryGetValue(key.ToLowerInvariant(), out string u) ? u : null;
            }
            return null;
        }

        static readonly Dictionary<string, Tuple<DateTime, Dictionary<string, string>>> maps =
            new Dictionary<string, Tuple<DateTime, Dictionary<string, string>>>();

        /// <summary>A .map file's entries (key → character), read again only when the file changes.</summary>
        static Dictionary<string, string> Map(string path)
        {
            DateTime time = File.GetLastWriteTimeUtc(path);
            if (maps.TryGetValue(path, out var m) && m.Item1 == time) return m.Item2;
            var map = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path, Encoding.ASCII))
            {
                string[] f = line.Split('\t');
                string key = f[0].ToLowerInvariant();
                if (f.Length >= 2 && f[1].StartsWith("u") && !map.ContainsKey(key))
                    map[key] = char.ConvertFromUtf32(Convert.ToInt32(f[1].Substring(1), 16));
            }
            maps[path] = Tuple.Create(time, map);
            return map;
        }

        static string Bitmap(EBDictionary d, bool wide, int code, string key, RenderContext ctx)
        {
            IntPtr book = d.Book;
            if (book == IntPtr.Zero) return null;
            int[] fonts = new int[4];
            if (Eb.eb_font_list(book, fonts, out int n) != Eb.EB_SUCCESS || n == 0) return null;
            int font = fonts[0];
            for (int i = 0; i < n; i++)
                if (Heights[fonts[i]] <= ctx.FontSize && Heights[fonts[i]] > Heights[font]) font = fonts[i];
            int h = Heights[font], w = wide ? h : h / 2;
            string color = string.Format("{0:x2}{1:x2}{2:x2}{3:x2}{4:x2}{5:x2}", ctx.Fg[0], ctx.Fg[1], ctx.Fg[2], ctx.Bg[0], ctx.Bg[1], ctx.Bg[2]);
            string dir = Path.Combine(ctx.DataPath, "GAIJI");
            string file = Path.Combine(dir, d.DirName + "_" + key + "_" + h + "_" + color + ".bmp");
            if (File.Exists(file)) return file;
            byte[] bits = new byte[(w + 7) / 8 * h];
            if (Eb.eb_set_font(book, font) != Eb.EB_SUCCESS) return null;
            int r = wide ? Eb.eb_wide_font_character_bitmap(book, code, bits) : Eb.eb_narrow_font_character_bitmap(book, code, bits);
            if (r != Eb.EB_SUCCESS) return null;
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(file, Bmp(bits, w, h, ctx.Fg, ctx.Bg));
            return file;
        }

        /// <summary>A 24-bit BMP of a one-bit bitmap (rows top down, high bit first).</summary>
        public static byte[] Bmp(byte[] bits, int w, int h, int[] fg, int[] bg)
        {
            int stride = (w * 3 + 3) & ~3, rowBytes = (w + 7) / 8;
            var ms = new MemoryStream();
            var bw = new BinaryWriter(ms);
            bw.Write((byte)'B'); bw.Write((byte)'M');
            bw.Write(54 + stride * h); bw.Write(0); bw.Write(54);
            bw.Write(40); bw.Write(w); bw.Write(h); bw.Write((short)1); bw.Write((short)24);
            bw.Write(0); bw.Write(stride * h); bw.Write(2835); bw.Write(2835); bw.Write(0); bw.Write(0);
            for (int y = h - 1; y >= 0; y--)
            {
                for (int x = 0; x < w; x++)
                {
                    bool on = (bits[y * rowBytes + x / 8] & (0x80 >> (x % 8))) != 0;
                    int[] c = on ? fg : bg;
                    bw.Write((byte)c[2]); bw.Write((byte)c[1]); bw.Write((byte)c[0]);
                }
                for (int p = w * 3; p < stride; p++) bw.Write((byte)0);
            }
            bw.Flush();
            return ms.ToArray();
        }

        public static void Clear(string dataPath)
        {
            string dir = Path.Combine(dataPath, "GAIJI");
            if (!Directory.Exists(dir)) return;
            foreach (string f in Directory.GetFiles(dir, "*.bmp")) File.Delete(f);
        }
    }
}
