using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

namespace EBWin4
{
    internal class ImgConverter
    {
        public static string ImgBase64Encoder(string source)
        {
            /*
             * file:///CD_360/INSIGHT/ENG_JPN/PICTURE/266_143.BMP
             */
            StringBuilder sb = new StringBuilder();

            // Allows one optional space on each side of '='. The path is lazily matched from word
            // characters, '.', ':', '\', '/' and '-', so a path containing spaces does not match
            // and is left as is.
            Regex re = new Regex("src ?= ?\"file://[\\w.:\\\\\\\\/\\-]+?\"", RegexOptions.Multiline);     // https://regex101.com/
            MatchCollection m = re.Matches(source);
            int st = 0;
            for (int i = 0; i < m.Count; i++)
            {
                string ent = m[i].Value;
                int idx = m[i].Index;
                int len = m[i].Length;
                // begin position of file path
                int ifile = ent.IndexOf("file://") + 7;
                // file path
                string filepath = ent.Substring(ifile, len - ifile-1);
                sb.Append(source.Substring(st, idx - st));
                string base64 = fileToBase64(filepath);
                // The MIME subtype is the path's extension in lower case, with "jpg" mapped to
                // "jpeg". A ".BMP" path gives "image/bmp".
                string ext = Path.GetExtension(filepath).TrimStart('.').ToLower();

                if (ext.CompareTo("jpg") == 0)
                {
                    ext = "jpeg";
                }
                // The rewritten attribute is always written as src=" with no spaces, whatever
                // spacing the match had.
                sb.Append("src=\"data:image/" + ext + ";base64,");
                sb.Append(base64);
                sb.Append("\"");
                st = idx + len;
            }
            if (st < source.Length)
            {
                sb.Append(source.Substring(st));
            }
            return sb.ToString();
        }

        private static string fileToBase64(string filePath)

        {
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            // The buffer is sized to the file length and filled by a single Read call.
            byte[] buf = new byte[fs.Length];
            fs.Read(buf, 0, buf.Length);
            fs.Close();

            return Convert.ToBase64String(buf);

        }

    }
}
