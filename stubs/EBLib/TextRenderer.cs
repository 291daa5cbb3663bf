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
            string s = d.TextEncoding.GetString(raw);
            var sb = new StringBuilder();
            var refs = new Stack<int>();
            bool indentOpen = false, skipBr = false;
            int i = 0;
            while (i < s.Length)
            {
                int a = s.IndexOf('\x01', i);
                string text = a < 0 ? s.Substring(i) : s.Substring(i, a - i);
                if (text.Length > 0)
                {
                    sb.Append(Text(text, heading ? null : ctx.Highlight));
                    skipBr = false;
                }
                int b = a < 0 ? -1 : s.IndexOf('\x02', a);
                if (b < 0) break;
                string tag = s.Substring(a + 1, b - a - 1);
                string[] f = tag.Split(':');
                i = b + 1;
                switch (f[0])
                {
                    case "br":
                        if (!heading) sb.Append(skipBr ? "\n" : "<br/>\n");
                        skipBr = false;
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
                        if (!heading) sb.Append("<div class=\"head\">");
                        break;
                    case "/kw":
                        if (!heading) sb.Append("</div>");
                        skipBr = !heading;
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
                    default:
                        sb.Append("<" + tag + ">");
                        break;
                }
            }
            if (indentOpen) sb.Append("</div>");
            return sb.ToString();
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
