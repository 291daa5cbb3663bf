/*
 * Turns HTML into plain text by dropping every tag, except that an <img tag with a src attribute
 * leaves its file's base name in square brackets.
 */
using System;
using System.Text;
using System.IO;

namespace EBWin4
{
    public class HtmlRemoval
    {
        /// <summary>
        /// A single pass with an inTag flag: '&lt;' opens a tag, '&gt;' closes it, and characters
        /// outside tags are copied, so "&lt;b&gt;ab&lt;/b&gt;" gives "ab". Every '&gt;' is dropped
        /// even outside a tag, and entities such as &amp;amp; stay as written.
        /// </summary>
        public string StripTagsCharArray(string source)
        {
            StringBuilder sb = new StringBuilder();
            sb.Capacity = 1024;

            bool inTag = false;
            for (int i = 0; i < source.Length; i++)
            {
                var c = source[i];
                if (c == '<')
                {
                    // The match is ordinal and case-sensitive, so "<IMG" is removed like any other
                    // tag.
                    if (i + 4 <= source.Length && source.Substring(i, 4).CompareTo("<img") == 0)
                    {
                        // The fragment handed over ends at the first '>'; the loop then skips the
                        // rest of the tag because inTag is set.
                        int tagEnd = source.Substring(i).IndexOf('>');
                        string str = ParseImg(source.Substring(i, tagEnd + 1));
                        sb.Append(str);
                    }
                    inTag = true;
                    continue;
                }
                if (c == '>') { inTag = false; continue; }
                if (!inTag) sb.Append(c);
            }
            string result = sb.ToString();
            sb = null;
            return result;
        }

        private string ParseImg(string source)
        {
            string fname = null;

            string[] items = source.Split(' ');

            foreach (string attribute in items)
            {
                if (attribute.StartsWith("<img", StringComparison.Ordinal))
                {
                    continue;
                }
                // The value is read without its quotes or a closing "/>" of the tag.
                if (attribute.StartsWith("height=", StringComparison.Ordinal))
                {
                    int.TryParse(attribute.Substring(7).Trim('"', '/', '>'), out int height);
                }
                else if (attribute.StartsWith("width=", StringComparison.Ordinal))
                {
                    int.TryParse(attribute.Substring(6).Trim('"', '/', '>'), out int width);
                }
                else if (attribute.StartsWith("src=", StringComparison.Ordinal))
                {
                    fname = attribute.Substring(12, attribute.Length - 15);
                }
            }
            // Only the name without folder or extension is kept, so a file name of "img/p12.png"
            // becomes "[p12]"; with no src attribute the image leaves nothing.
            if (fname != null)
            {
                string baseName = Path.GetFileNameWithoutExtension(fname);
                return "[" + baseName + "]";
            }
            else
            {
                return "";
            }
        }
    }
}
