/*
 * Turns HTML fragments into plain text. StripTagsCharArray drops everything from '<' to the next
 * '>', and ParseEntity expands decimal character references. Both then decode &lt;, &gt; and
 * &amp;, in that order. ParseImg reduces an img tag to its source file name in brackets. The class
 * holds no state, so one instance can serve any number of calls.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace EBWin4
{
    public class HtmlRemoval
    {
        public HtmlRemoval()
        {

        }
        public string StripTagsCharArray(string source)
        {
            StringBuilder sb = new StringBuilder();
            sb.Capacity = 1024; // 適当に設定して、大きくなったらそこから増やしていく

            // There is no nesting count: "<a<b>c" yields "c". A '>' outside a tag is dropped as
            // well.
            bool isInTag = false;
            for (int i = 0; i < source.Length; i++)
            {
                char c = source[i];
                if (c == '<')
                {
                    isInTag = true;
                }
                else if (c == '>')
                    isInTag = false;
                else
                {
                    if (!isInTag)
                        sb.Append(c);
                }
            }

            // Decoding after stripping keeps "&lt;b&gt;" as the text "<b>". Replacing &amp; last
            // stops double decoding: "&amp;lt;" ends as "&lt;", not "<".
            string outstr = sb.ToString().Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");

            sb = null;

            return outstr;
        }
        private string ParseImg(string source)
        {
            string gaiji_path = null;
            // Attributes are taken as space-separated tokens with quoted values. For example,
            // height="12" is 11 chars long, and Substring(8, 2) gives "12".
            string[] attributes = source.Split(' ');
            foreach(var attribute in attributes)
            {
                if (attribute.Substring(0, 4).CompareTo("<img") != 0)
                {
                    if(attribute.Substring(0, 7).CompareTo("height=") == 0)
                    {
                        int height = Int32.Parse(attribute.Substring( 8, attribute.Length - 9));
                    }
                    else if (attribute.Substring(0, 6).CompareTo("width=") == 0)
                    {
                        int width = Int32.Parse(attribute.Substring( 7, attribute.Length - 8));
                    }
                    else if (attribute.Substring(0, 4).CompareTo("src=") == 0)
                    {
                        gaiji_path = attribute.Substring(12, attribute.Length - 15);
                    }
                }
            }
            if (gaiji_path != null)
            {
                string filename = Path.GetFileNameWithoutExtension(gaiji_path);
                // For example, a source ending in "A121.png" gives "[A121]". Without a src the tag
                // vanishes as "".
                return "[" + filename + "]";
            }
            return "";
        }

        public string ParseEntity(string source)
        {
            StringBuilder sb = new StringBuilder();

            // Only decimal references match. Hex forms such as "&#x41;" are left as they are.
            Regex re = new Regex(@"&#[0-9]+;", RegexOptions.Multiline);     // https://regex101.com/
            MatchCollection m = re.Matches(source);
            int st = 0;
            for (int i = 0; i < m.Count; i++)
            {
                string ent = m[i].Value;
                int idx = m[i].Index;
                int len = m[i].Length;
                // Copies the text between the previous match and this one. For "a&#65;b", it
                // appends "a", then 'A' from "65", sets st to 6 and finally appends "b".
                sb.Append(source.Substring(st, idx - st));
                // A digit run too long for an int makes Int32.Parse throw OverflowException.
                int num = Int32.Parse(ent.Substring(2, len - 3));
                // A code above 0xFFFF becomes its surrogate pair; the cast serves the others.
                sb.Append(num > 0xFFFF && num <= 0x10FFFF ? char.ConvertFromUtf32(num) : ((char)num).ToString());
                st = idx + len;
            }
            if(st < source.Length)
            {
                sb.Append(source.Substring(st));
            }
            // This runs after numeric expansion, so "&#38;lt;" becomes "&lt;" and then "<".
            string outstr = sb.ToString().Replace("&lt;", "<").Replace("&gt;", ">").Replace("&amp;", "&");
            return outstr;
        }
    }
}
