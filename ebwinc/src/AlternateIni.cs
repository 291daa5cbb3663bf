/*
 * Reads a Shift_JIS, tab-separated table that maps hexadecimal character codes to replacement
 * strings, then uses it to rewrite text one character at a time. Load must run before Convert for
 * any substitution to happen. Until then, Convert returns its input unchanged. Each call to Load
 * adds to the table without clearing it, and a later line with the same code overwrites the
 * earlier one. A missing file is only reported on the console.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace EBWin4
{
    public class AlternateIni
    {
        /// <summary>
        /// Keys are boxed int character codes and values are the replacement strings.
        /// </summary>
        private Hashtable ht;
        private string m_path;

        public AlternateIni()
        {
            ht = new Hashtable();
        }

        public void Load(string path)
        {
            m_path = path;
            try
            {
                using (StreamReader sr = new StreamReader(path, Encoding.GetEncoding("shift_jis")))
                {
                    string line;

                    while ((line = sr.ReadLine()) != null)
                    {
                        if (line.Length > 0)
                        {
                            if (line[0] != '#')
                            {
                                string[] item = line.Split('\t');
                                if (item.Length >= 2)
                                {
                                    if (item[0].StartsWith("u", StringComparison.Ordinal))
                                    {
                                        // The key needs "u" plus at least two characters, e.g.
                                        // "u3042" maps code 0x3042. A non-hex key makes
                                        // Int32.Parse throw, and only FileNotFoundException is
                                        // caught.
                                        if (item[0].Length >= 3)
                                        {
                                            int charCode = Int32.Parse(item[0].Substring(1), System.Globalization.NumberStyles.HexNumber);
                                            ht[charCode] = item[1];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public string Convert(string str)
        {
            char[] chars = str.ToCharArray();
            string cvt_str = "";
            for(int i=0;i<chars.Length;i++) {
                // Lookup is per UTF-16 char, so a character outside the BMP is looked up as two
                // surrogate halves, and keys above 0xFFFF never match.
                int charCode = (int)chars[i];
                string ret = (string)ht[charCode];
                if (ret != null)
                {
                    cvt_str += ret;
                }
                else
                {
                    cvt_str += chars[i];
                }
            }
            return cvt_str;
        }
    }
}
