// Part of the stand-in for the external EBLib library (see Module1.cs): turns the text libeb
// returns, with the markers the hooks wrote ("\x01tag\x02"), into the HTML fragments the
// callers parse (line breaks, heading, indents, highlight, reference links, gaiji).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using EBLib.Dict;

namespace EBLib
{
    public static class TextRenderer
    {
        public static string JumpLink(uint page, int offs, int dictNo) =>
            string.Format("<a href=\"javascript:void(0)\" onclick=\"window.external.notify('jumpPage,{0:X8}:{1:X4}:{2:D3}')\">", page, offs, dictNo);

        public static string ToHtml(EBDictionary d, byte[] raw, RenderContext ctx, bool heading)
        {
            var sb = new StringBuilder();
            var refs = new Stack<int>();
            var media = new Stack<int>();
            var mediaFiles = new Stack<string>();
            bool indentOpen = false, keyword = false;
            var parts = Split(d, raw);
            for (int i = 0; i < parts.Count; i++)
            {
                if (i % 2 == 0)
                {
                    if (parts[i].Length == 0) continue;
                    sb.Append(Text(parts[i], heading || keyword ? null : ctx.Highlight));
                    continue;
                }
                string tag = parts[i];
                string[] f = tag.Split(':');
                switch (f[0])
                {
                    case "br":
                        if (!heading) sb.Append("<br/>\n");
                        break;
                    case "hr":
                        if (indentOpen) sb.Append("</div>");
                        indentOpen = false;
                        sb.Append("<hr/>");
                        break;
                    case "i":
                        if (heading) break;
                        if (indentOpen) sb.Append("</div>");
                        int n = int.Parse(f[1]);
                        indentOpen = n > 1;
                        if (indentOpen) sb.Append("<div class=\"i" + Math.Min(n, 10) + "\">");
                        break;
                    case "kw":
                    case "/kw":
                        // The keyword is the entry's first line as plain text: the window takes
                        // what stands before the first <br/> as the entry's title.
                        keyword = f[0] == "kw";
                        break;
                    case "ref":
                        refs.Push(sb.Length);
                        break;
                    case "/ref":
                        if (refs.Count == 0) break;
                        sb.Insert(refs.Pop(), JumpLink(uint.Parse(f[1]), int.Parse(f[2]), ctx.DictNumber));
                        sb.Append("</a>");
                        break;
                    case "g":
                        sb.Append(Gaiji.GaijiCache.Html(d, f[1] == "z", int.Parse(f[2]), ctx));
                        break;
                    case "cg":
                    case "wav":
                    case "mpg":
                        media.Push(sb.Length);
                        mediaFiles.Push(d.Media(ctx.DataPath, f));
                        break;
                    case "/media":
                        if (media.Count == 0) break;
                        int at = media.Pop();
                        string file = mediaFiles.Pop();
                        if (file == null) break;
                        string kind = file.EndsWith(".wav") ? "mediaPlayer" : file.EndsWith(".bmp") || file.EndsWith(".jpg") ? "image" : "moviePlayer";
                        sb.Insert(at, "<a href=\"javascript:void(0)\" onclick=\"window.external.notify('" + kind + ",file://" + Escape(file) + "')\">");
                        sb.Append("</a>");
                        break;
                    case "cand":
                    case "/cand":
                        break;
                    default:
                        sb.Append("<" + tag + ">");
                        break;
                }
            }
            if (indentOpen) sb.Append("</div>");
            return sb.ToString();
        }

        /// <summary>Splits decoded text into text runs (even indexes) and markers (odd indexes).</summary>
        static List<string> Split(EBDictionary d, byte[] raw)
        {
            var parts = new List<string>();
            string s = d.TextEncoding.GetString(raw);
            int i = 0;
            while (true)
            {
                int a = s.IndexOf('\x01', i);
                int b = a < 0 ? -1 : s.IndexOf('\x02', a);
                if (b < 0)
                {
                    parts.Add(s.Substring(i));
                    return parts;
                }
                parts.Add(s.Substring(i, a - i));
                parts.Add(s.Substring(a + 1, b - a - 1));
                i = b + 1;
            }
        }

        /// <summary>The engine's raw tagged form (Tag Info, candidate lists): upper-case tags, a
        /// candidate as "&lt;MENU&gt;label&lt;/MENU[PPPPPPPP:OOOO]&gt;" on its own line.</summary>
        public static string ToRaw(EBDictionary d, byte[] raw)
        {
            var sb = new StringBuilder();
            var parts = Split(d, raw);
            for (int i = 0; i < parts.Count; i++)
            {
                if (i % 2 == 0) { sb.Append(parts[i]); continue; }
                string[] f = parts[i].Split(':');
                switch (f[0])
                {
                    case "br": sb.Append("<BR>\n"); break;
                    case "i": sb.Append("<INDENT=" + f[1] + ">"); break;
                    case "kw": sb.Append("<KEYWORD>"); break;
                    case "/kw": sb.Append("</KEYWORD>"); break;
                    case "cand": sb.Append("<MENU>"); break;
                    case "/cand": sb.AppendFormat("</MENU[{0:X8}:{1:X4}]>\n", uint.Parse(f[1]), uint.Parse(f[2])); break;
                    case "/ref": sb.AppendFormat("</REF[{0:X8}:{1:X4}]>", uint.Parse(f[1]), uint.Parse(f[2])); break;
                    case "g": sb.Append("<GAIJI=" + f[1] + int.Parse(f[2]).ToString("x4") + ">"); break;
                    default: sb.Append("<" + string.Join("=", f).ToUpperInvariant() + ">"); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>The references of a text (a menu page's items): their text and target.</summary>
        public static List<Hit> Links(EBDictionary d, byte[] raw, RenderContext ctx)
        {
            var hits = new List<Hit>();
            var parts = Split(d, raw);
            int start = -1;
            var label = new StringBuilder();
            for (int i = 0; i < parts.Count; i++)
            {
                if (i % 2 == 0) { if (start >= 0) label.Append(parts[i]); continue; }
                string[] f = parts[i].Split(':');
                if (f[0] == "ref") { start = i; label.Clear(); }
                else if (f[0] == "/ref" && start >= 0)
                {
                    hits.Add(new Hit { Page = uint.Parse(f[1]), Offs = int.Parse(f[2]), Title = Escape(label.ToString().Trim()) });
                    start = -1;
                }
            }
            return hits;
        }

        /// <summary>The text without markup, line breaks kept; the heading is the keyword (or first line).</summary>
        public static string Plain(EBDictionary d, byte[] raw, out string title)
        {
            var sb = new StringBuilder();
            var parts = Split(d, raw);
            string kw = null;
            int kwStart = -1;
            for (int i = 0; i < parts.Count; i++)
            {
                if (i % 2 == 0) { sb.Append(parts[i]); continue; }
                if (parts[i] == "br") sb.Append('\n');
                else if (parts[i] == "kw" && kw == null) kwStart = sb.Length;
                else if (parts[i] == "/kw" && kw == null && kwStart >= 0) kw = sb.ToString(kwStart, sb.Length - kwStart);
            }
            string text = sb.ToString();
            title = Escape((kw ?? text.Split('\n')[0]).Trim());
            return text;
        }

        public static string Escape(string text) =>
            text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");

        /// <summary>Escapes text and wraps each occurrence of the highlighted word in a span.</summary>
        public static string Text(string text, string highlight)
        {
            if (string.IsNullOrEmpty(highlight)) return Escape(text);
            var sb = new StringBuilder();
            var cmp = CultureInfo.InvariantCulture.CompareInfo;
            int i = 0;
            while (i < text.Length)
            {
                int k = cmp.IndexOf(text, highlight, i, CompareOptions.IgnoreCase | CompareOptions.IgnoreWidth);
                if (k < 0) break;
                sb.Append(Escape(text.Substring(i, k - i)));
                sb.Append("<span class=\"key\">" + Escape(text.Substring(k, highlight.Length)) + "</span>");
                i = k + highlight.Length;
            }
            sb.Append(Escape(text.Substring(i)));
            return sb.ToString();
        }
    }
}
