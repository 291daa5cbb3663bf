/*
 * Reads DSL dictionary sources, plain or gzip-compressed when the path ends in .dz, and writes
 * their entries into a user dictionary through the EBLibCLR Dictionary. ParseDSL checks the first
 * three bytes for a byte-order mark, reads the leading # header lines with ReadDSLHeader, and
 * proposes an output path and an encoding index. ImportFromDSLText then reads the whole file again
 * with DSLStreamReader. It groups headword lines with the indented body lines after them and
 * inserts one record per group inside one SQL transaction. When body text is not copied, the byte
 * offsets that DSLStreamReader tracks are stored as [offset:length].
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.IO.Compression;
using System.Text.RegularExpressions;
using EBLibCLR;

namespace EBDictUtilLib
{
    /// <summary>
    /// Holds the header values of the last parsed file in its fields, so each ParseDSL call
    /// overwrites the previous results; Count and Execute report and control the import in
    /// progress.
    /// </summary>
    public class DSLHelper
    {
        /// <summary>
        /// The EBLibCLR dictionary that every import writes through; the caller supplies it and it
        /// is not created here.
        /// </summary>
        private Dictionary mDictionary;
        /// <summary>
        /// Index into encodingStr: 0 is utf-16, 1 is utf-8 and 2 is ascii. ParseDSL resets it to 0
        /// on each call.
        /// </summary>
        private int DSL_Encoding = 0;
        private string[] encodingStr = { "utf-16", "utf-8", "ascii" };
        private string DSL_Name = "";
        private string DSL_Index_Language = "";
        private string DSL_Contents_Language = "";
        private string DSL_Include = "";
        private string DSL_Source_Code_Page = "";
        private string DSL_Output_Path = "";

        /// <summary>
        /// Number of records inserted by the current or last ImportFromDSLText run; it is reset to
        /// 0 at the start and raised once per headword group, not once per extra headword.
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// Set true when an import starts and false when it ends; setting it false during the
        /// import stops the read loop before the next line, and the pending group is still inserted
        /// and committed.
        /// </summary>
        public bool Execute { get; set; }

        public string Name { get { return DSL_Name; } }

        public DSLHelper(Dictionary pDictionary)
        {
            mDictionary = pDictionary;
        }

        /// <summary>
        /// Returns the header as a string map; if the file does not exist, every value is empty and
        /// Encoding is "0". For C:\d\words.dsl.dz the name reduces to words, giving C:\d\words.ebd
        /// when text_including is true and C:\d\words.dsl.ebd when it is false.
        /// </summary>
        public Dictionary<string, string> ParseDSL(string inpath, bool text_including)
        {
            FileInfo fi = new FileInfo(inpath);
            byte[] bom = new byte[3];
            DSL_Name = "";
            DSL_Index_Language = "";
            DSL_Contents_Language = "";
            DSL_Include = "";
            DSL_Source_Code_Page = "";
            DSL_Output_Path = "";
            DSL_Encoding = 0;

            if (fi.Exists)
            {
                string dir = Path.GetDirectoryName(inpath);
                string name = Path.GetFileNameWithoutExtension(inpath);
                // GetFileNameWithoutExtension drops only the last extension, so this second call
                // removes the .dsl left over from a .dsl.dz name.
                if (name.ToLower().EndsWith(".dsl"))
                {
                    name = Path.GetFileNameWithoutExtension(name);
                }
                if (text_including)
                {
                    DSL_Output_Path = dir + "\\" + name + ".ebd";
                }
                else
                {
                    DSL_Output_Path = dir + "\\" + name + ".dsl.ebd";
                }
                // Default title taken from the file name; a #NAME line read by ReadDSLHeader
                // replaces it.
                DSL_Name = name;

                using FileStream stream = new FileStream(inpath, FileMode.Open, FileAccess.Read);
                GZipStream zipStream = null;

                // For .dz files the first bytes are taken from the decompressed text, so the BOM
                // test sees where the text really starts.
                if (inpath.ToLower().EndsWith(".dz"))
                {
                    zipStream = new GZipStream(stream, CompressionMode.Decompress);
                }
                int n;
                if (zipStream != null)
                {
                    n = zipStream.Read(bom, 0, 3); // To check the BOM
                }
                else
                {
                    n = stream.Read(bom, 0, 3); // To check the BOM
                }
                // With fewer than three bytes the encoding stays 0 (utf-16). FF FE selects utf-16,
                // and any other start, with or without a UTF-8 BOM, selects utf-8.
                if (n == 3)
                {
                    if (bom[0] == 0xFF && bom[1] == 0xFE)
                    {
                        DSL_Encoding = 0;
                    }
                    else if (bom[0] == 0xEF && bom[1] == 0xBB && bom[2] == 0xBF)
                    {
                        DSL_Encoding = 1;
                    }
                    else
                    {
                        DSL_Encoding = 1;
                    }
                }

                // Both streams are closed before ReadDSLHeader reopens the path.
                if (zipStream != null)
                {
                    zipStream.Close();
                }
                stream.Close();
                string encoding = encodingStr[DSL_Encoding];
                // A new reader reopens the file and, for .dz, decompresses it again from the
                // start.
                this.ReadDSLHeader(inpath, encoding);
                // A non-empty #SOURCE_CODE_PAGE switches the reported encoding to ascii, whatever
                // page it names, unless the file is UTF-16. The header itself was already read
                // with the BOM-based encoding.
                if (DSL_Source_Code_Page.Length > 0 && DSL_Encoding != 0)
                {
                    DSL_Encoding = 2;
                }
            }

            return new Dictionary<string, string> { 
                { "Name", DSL_Name },
                { "Index_Language", DSL_Index_Language },
                { "Contents_Language",  DSL_Contents_Language},
                { "Include", DSL_Include },
                { "Source_Code_Page", DSL_Source_Code_Page },
                { "Output_Path", DSL_Output_Path },
                { "Encoding", DSL_Encoding.ToString() }
            };
        }

        /// <summary>
        /// Skips blank lines and keeps the value of each known tag until the first non-empty line
        /// that does not start with #. Unknown # lines are ignored, and a repeated tag keeps its
        /// last value.
        /// </summary>
        private void ReadDSLHeader(string path, string encoding)
        {
            string s;
            char[] trim = new char[] { '"', ' ', '\t' };
            DSLStreamReader reader = new DSLStreamReader();

            reader.Open(path, encoding);
            while (!reader.EndOfStream())
            {
                if (encoding == "utf-16")
                {
                    s = reader.ReadLineUnicode();
                }
                else
                {
                    s = reader.ReadLine(encoding);
                }
                if (s.Length == 0) continue;
                if (!s.StartsWith("#")) break;

                if (s.StartsWith("#NAME"))
                {
                    // Each offset is the tag length: "#NAME" is 5 characters, so Substring(5).
                    // Trimming the separator and quotes turns #NAME "My Dict" into My Dict, and a
                    // tag with no value gives an empty string.
                    DSL_Name = s.Substring(5).Trim(trim);
                }
                else if (s.StartsWith("#INDEX_LANGUAGE"))
                {
                    DSL_Index_Language = s.Substring(15).Trim(trim);
                }
                else if (s.StartsWith("#CONTENTS_LANGUAGE"))
                {
                    DSL_Contents_Language = s.Substring(18).Trim(trim);
                }
                else if (s.StartsWith("#INCLUDE"))
                {
                    DSL_Include = s.Substring(8).Trim(trim);
                }
                else if (s.StartsWith("#SOURCE_CODE_PAGE"))
                {
                    DSL_Source_Code_Page = s.Substring(17).Trim(trim);
                }
            }
            reader.Close();
        }

        /// <summary>
        /// Deletes any existing outpath, creates a new user dictionary and inserts every entry
        /// between SQLBegin and SQLCommit. A non-empty line that starts with a space or tab is body
        /// text. Any other line is a headword, except # lines, which close the current group but
        /// are not added to it. Consecutive headwords before a body form one group: the first
        /// becomes the record and the rest become extra index keys.
        /// </summary>
        public void ImportFromDSLText(string inpath, string outpath, string encoding, string title, int indexmask, int contenttype)
        {
            string s;
            List<string> keys = new List<string>();
            StringBuilder contents = new StringBuilder();

            FileInfo fi = new FileInfo(outpath);
            if (fi.Exists) fi.Delete();

            // Encoding
            string enc = "";
            // Non-UTF-16 sources record their encoding after a colon in the book id, so words.dsl
            // read as utf-8 becomes words.dsl:utf-8; UTF-16 adds nothing.
            if (encoding != "utf-16")
            {
                enc = ":" + encoding;
            }

            string bookid = Path.GetFileName(inpath);
            // For words.dsl.dz only .dz is dropped, which leaves words.dsl.
            if (bookid.ToLower().EndsWith(".dz"))
            {
                bookid = Path.GetFileNameWithoutExtension(bookid);
            }

            // The book id with its encoding suffix is passed as the last text argument, and the
            // other optional text fields are empty.
            mDictionary.CreateUserDictionary(outpath, title, "", "", "", "", "", "", "", "", "", bookid + enc, indexmask, contenttype);

            DSLStreamReader reader = new DSLStreamReader();
            reader.Open(inpath, encoding);

            mDictionary.SQLOpen(outpath);
            mDictionary.SQLBegin();

            long pos = 0;
            long spos = 0;
            this.Count = 0;
            this.Execute = true;
            while (!reader.EndOfStream())
            {
                if (!Execute) break;
                // The offset before the line is read; because the reader pushes back the first
                // character of the next line, this is the start of the line, and it both opens a
                // body range and closes the previous one.
                pos = reader.Position();
                if (encoding == "utf-16")
                {
                    s = reader.ReadLineUnicode();
                }
                else
                {
                    s = reader.ReadLine(encoding);
                }
                if (s.Length == 0) continue;
                if (s[0] == ' ' || s[0] == '\t')
                {
                    // Only the first body line of a group sets the start offset.
                    if (contents.Length == 0)
                    {
                        spos = pos;
                    }
                    // The reader strips line breaks, so each body line gets CRLF again here.
                    contents.Append(s + "\r\n");
                }
                else
                {
                    // A headword or # line that follows body text closes the group.
                    if (contents.Length > 0)
                    {
                        string text = "";
                        // Content type 3 stores the body text itself; any other type stores only a
                        // byte range in the uncompressed source. For example, body lines starting
                        // at offset 120 with the next headword at 180 give [120:60].
                        if (contenttype == 3)
                        {
                            text = contents.ToString();
                        }
                        else
                        {
                            long length = pos - spos;
                            text = string.Format("[{0}:{1}]\r\n", spos, length);
                        }
                        // Body text with no headword before it is discarded, and Count does not
                        // change.
                        if (keys.Count > 0)
                        {
                            // The stored keyword has its braced parts removed, while the headword
                            // itself is only trimmed.
                            string keyword = ConvertKeyword(keys[0]);
                            int index_no = -1;
                            // SQLInsert fills index_no with the new record's number, and the
                            // remaining headwords of the group are attached to that number.
                            mDictionary.SQLInsert(keys[0].Trim(), text, "", keyword, "", "", "", 0, indexmask, ref index_no);
                            if (keys.Count > 1)
                            {
                                for (int k = 1; k < keys.Count; k++)
                                {
                                    keyword = ConvertKeyword(keys[k]);
                                    // A headword that is empty after brace removal adds no index
                                    // entry.
                                    if (keyword.Length > 0)
                                    {
                                        // Index type 1 is added for each remaining headword; type
                                        // 4 is added as well only when bit 4 of indexmask is set.
                                        mDictionary.SQLInsertIndex(index_no, 1, "", keyword);
                                        if ((indexmask & 4) == 4)
                                        {
                                            mDictionary.SQLInsertIndex(index_no, 4, "", keyword);
                                        }
                                    }
                                }
                            }
                            this.Count++;
                        }
                        // The buffers are cleared only when a group closes, so consecutive
                        // headword lines keep collecting until body text has been seen.
                        contents.Clear();
                        keys.Clear();
                    }
                    // A # line still closes a group but never becomes a headword.
                    if (!s.StartsWith("#"))
                    {
                        keys.Add(s);
                    }
                }
            }
            // Flushes the last group, which the loop leaves pending because no later line closes
            // it.
            if (keys.Count > 0)
            {
                // At the end of the stream the position is the end of the uncompressed text, so
                // the range runs to the end of the file.
                pos = reader.Position();
                // Headwords with no body get an empty range at the end of the stream.
                if (contents.Length == 0)
                {
                    spos = pos;
                }
                string keyword = ConvertKeyword(keys[0]);
                string text = "";
                int index_no = -1;
                if (contenttype == 3)
                {
                    text = contents.ToString();
                }
                else
                {
                    long length = pos - spos;
                    text = string.Format("[{0}:{1}]\r\n", spos, length);
                }
                mDictionary.SQLInsert(keys[0].Trim(), text, "", keyword, "", "", "", 0, indexmask, ref index_no);
                if (keys.Count > 1)
                {
                    for (int k = 1; k < keys.Count; k++)
                    {
                        keyword = ConvertKeyword(keys[k]);
                        if (keyword.Length > 0)
                        {
                            mDictionary.SQLInsertIndex(index_no, 1, "", keyword);
                            if ((indexmask & 4) == 4)
                            {
                                mDictionary.SQLInsertIndex(index_no, 4, "", keyword);
                            }
                        }
                    }
                }
                this.Count++;
            }
            // Commit and close run only after the loop, so all inserts from one import land in one
            // transaction.
            mDictionary.SQLCommit();
            mDictionary.SQLClose();
            reader.Close();
            this.Execute = false;
        }

        /// <summary>
        /// Removes each braced part with a lazy match, then trims, so "a{b}c{d}e" becomes "ace".
        /// "{}" holds no character, so it stays.
        /// </summary>
        public static string ConvertKeyword(string s)
        {
            return Regex.Replace(s, @"\{.+?\}", "").Trim();
        }
    }

    /// <summary>
    /// Reads a DSL source line by line from a file or a gzip stream, tracks the byte offset in the
    /// uncompressed text, and holds at most one pushed-back character. Open must be called before
    /// reading. Callers use ReadLineUnicode for UTF-16 and ReadLine for UTF-8 or single-byte text.
    /// </summary>
    public class DSLStreamReader
    {
        private FileStream fs;
        private GZipStream gs;
        private bool bDictzip;
        private bool bEOF;
        /// <summary>
        /// One pushed-back character; '\0' means the slot is empty.
        /// </summary>
        private char ungetch;
        /// <summary>
        /// Decides how many bytes UnGetCh takes back from the position: 2 for UTF-16 and 1
        /// otherwise.
        /// </summary>
        private bool bUTF16 = true;
        private byte[] sb_buffer;
        /// <summary>
        /// Size of sb_buffer; it doubles when a line fills the buffer and keeps the larger size for
        /// later lines.
        /// </summary>
        private int max_sb_buffer = 4096;
        /// <summary>
        /// Bytes consumed so far from the uncompressed text, minus the size of any pushed-back
        /// character.
        /// </summary>
        private long m_position;

        public bool EndOfStream() { return bEOF; }

        public DSLStreamReader()
        {
            sb_buffer = new byte[max_sb_buffer];
        }

        /// <summary>
        /// Any encoding name other than utf-16, compared without case, selects byte mode. Resets
        /// end-of-stream, the pushback slot and the position, and always returns 0.
        /// </summary>
        public int Open(String path, String encoding)
        {
            int ret = 0;
            fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            if (path.ToLower().EndsWith(".dz"))
            {
                bDictzip = true;
                gs = new GZipStream(fs, CompressionMode.Decompress);
            }
            else
            {
                bDictzip = false;
                gs = null;
            }
            bEOF = false;
            ungetch = '\0';

            m_position = 0;

            if (encoding.ToLower().CompareTo("utf-16") == 0)
            {
                bUTF16 = true;
            }
            else
            {
                bUTF16 = false;
            }
            return ret;
        }

        /// <summary>
        /// Closes the file and then the gzip stream over it, and nulls both fields so a second call
        /// skips them.
        /// </summary>
        public void Close()
        {
            if (null != fs)
            {
                fs.Close();
                fs = null;
            }
            if (null != gs)
            {
                gs.Close();
                gs = null;
            }
        }

        /// <summary>
        /// Reads UTF-16 code units up to a CR or LF and returns the line without its break. A run
        /// of CR and LF characters is taken as one break, so blank lines are never returned as
        /// empty strings, and the first character after the run is pushed back for the next call.
        /// Characters are buffered 1023 at a time before they move into the StringBuilder.
        /// </summary>
        public String ReadLineUnicode()
        {
            char[] sb_char = new char[1024];
            int n = 0;
            StringBuilder sb = new StringBuilder();

            while (true)
            {
                char ch = GetCh();
                if (ch == '\0')
                {
                    break;
                }
                if ((ch == '\r') || (ch == '\n'))
                {
                    sb.Append(new String(sb_char, 0, n));
                    n = 0;
                    while (((ch = GetCh()) == '\r') || (ch == '\n'))
                    {
                        ;
                    }
                    // At the end of the stream nothing is pushed back, and the line is returned as
                    // it is.
                    if (ch != '\0')
                    {
                        UnGetCh(ch);
                        break;
                    }

                    break;
                }

                sb_char[n++] = ch;
                if (n >= sb_char.Length - 1)
                {
                    sb.Append(new String(sb_char, 0, n));
                    n = 0;
                }
            }

            if (n > 0)
            {
                sb.Append(new String(sb_char, 0, n));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Byte-level counterpart of ReadLineUnicode with the same break handling. The bytes are
        /// decoded as UTF-8 when encoding is utf-8 and as ASCII otherwise, and .NET ASCII decoding
        /// turns bytes above 0x7F into '?'.
        /// </summary>
        public String ReadLine(String encoding)
        {
            string s = "";
            int n = 0;
            long start_position = m_position;
            while (true)
            {
                byte ch = GetByte();
                if (ch == 0)
                {
                    break;
                }
                if ((ch == '\r') || (ch == '\n'))
                {
                    while (((ch = GetByte()) == '\r') || (ch == '\n'))
                    {
                        ;
                    }
                    if (ch != '\0')
                    {
                        UnGetCh((char)ch);
                        break;
                    }
                    break;
                }

                sb_buffer[n++] = ch;
                if (n >= max_sb_buffer)
                {
                    max_sb_buffer = max_sb_buffer * 2;
                    Array.Resize(ref sb_buffer, max_sb_buffer);
                }
            }
            // The growth check above keeps n below the buffer size, so this terminator fits.
            sb_buffer[n] = 0;

            if (n > 0)
            {
                if (encoding == "utf-8")
                {
                    int start = 0;
                    // A UTF-8 BOM is skipped only on a line that starts at offset 0, the start of
                    // the text.
                    if ((start_position == 0) && (n >= 3))
                    {
                        if ((sb_buffer[0] == 0xef) && (sb_buffer[1] == 0xbb) && (sb_buffer[2] == 0xbf))
                        {
                            start = 3;
                        }
                    }
                    s = Encoding.UTF8.GetString(sb_buffer, start, n - start);
                }
                else
                {
                    s = Encoding.ASCII.GetString(sb_buffer, 0, n);
                }
            }
            return s;
        }

        /// <summary>
        /// Moves the position back by the size of the character just read, so Position after a line
        /// points at the start of the next line.
        /// </summary>
        private void UnGetCh(char ch)
        {
            ungetch = ch;
            if (bUTF16) m_position -= 2;
            else m_position -= 1;
        }

        /// <summary>
        /// Reads two bytes as one little-endian UTF-16 code unit. When fewer than two bytes are
        /// left, it sets end-of-stream and returns '\0', so a lone final byte is dropped. The loop
        /// reads again when the first two bytes of the text are FF FE, which skips the byte-order
        /// mark.
        /// </summary>
        public char GetCh()
        {
            byte[] buf2 = new byte[2];

            if (ungetch != '\0')
            {
                char ch = ungetch;
                ungetch = '\0';
                // Adds back the two bytes that UnGetCh subtracted.
                m_position += 2;
                return ch;
            }
            do
            {
                int n;
                if (bDictzip)
                {
                    n = gs.Read(buf2, 0, 2);
                }
                else
                {
                    n = fs.Read(buf2, 0, 2);
                }
                if (n < 2)
                {
                    bEOF = true;
                    return '\0';
                }
                m_position += n;
            }
            while ((m_position == 2) && (buf2[0] == 0xff && buf2[1] == 0xfe));
            return Encoding.Unicode.GetString(buf2).ToCharArray()[0];
        }

        /// <summary>
        /// Returns the pushed-back byte if one is held, and otherwise the next byte; when no byte
        /// is left it sets end-of-stream and returns 0.
        /// </summary>
        public byte GetByte()
        {
            if (ungetch != '\0')
            {
                byte ch = (byte)ungetch;
                ungetch = '\0';
                m_position += 1;
                return ch;
            }
            int n;
            if (bDictzip)
            {
                n = gs.ReadByte();
            }
            else
            {
                n = fs.ReadByte();
            }
            if (n == -1)
            {
                bEOF = true;
                return 0;
            }
            m_position += 1;
            return (Byte)n;
        }

        public long Position()
        {
            return m_position;
        }
    }
}
