/*
 * Drives EBLibCLR.Dictionary over the TestBook catalogs to check the engine's wider features.
 * These include menus, paging to the book's end, the history list, gaiji bitmaps and mapped
 * characters, and written media files. They also include hex and info dumps, candidate lists,
 * full-text search with and without an index, stopping a scan from another thread, and
 * plain-format catalogs. Open returns the fresh data folder so tests can inspect or add files
 * there. The "console" collection keeps these tests from running alongside DictionaryTests.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace EBWin4.Tests
{
    /// <summary>Menus, paging, history, gaiji, media, dumps and full-text search of the engine.</summary>
    [Collection("console")]
    public class EngineTests
    {
        static EBLibCLR.Dictionary Open(out string data, params string[] catalogs)
        {
            data = TestBook.NewHome();
            return TestBook.Group(data, "EBPOCKET.GRP", catalogs);
        }

        /// <summary>
        /// Shows the first hit's text, so it relies on the word having at least one hit.
        /// </summary>
        static string Show(EBLibCLR.Dictionary d, string word)
        {
            d.SearchWord(word);
            d.SelectItem(0);
            return d.GetText();
        }

        [Fact]
        public void MenuItemsBecomeTheResultListAndKeywordSearchCrossesWords()
        {
            var d = Open(out _, TestBook.Catalog);
            // Code 8 exists for this book and 9 does not.
            Assert.True(d.HaveSearchMethod(0, 8));
            Assert.False(d.HaveSearchMethod(0, 9));
            Assert.Contains(">Apples</a>", d.GetMenu(0));
            Assert.Equal("", d.GetGraphicMenu(0));
            // ParseMenu returns the number of menu items and puts them in the result list, so
            // SelectItem(1) opens Bananas.
            Assert.Equal(2, d.ParseMenu(0));
            Assert.Equal(new[] { "Apples", "Bananas" }, TestBook.Titles(d));
            d.SelectItem(1);
            Assert.Contains("A long yellow fruit.", d.GetText());
            Assert.True(d.HaveSearchMethod(0, 4));
            d.SelectSearchMethod(4);
            // Only apple's text holds both words, so the keyword search requires every word.
            d.SearchWord("fruit red");
            Assert.Equal(new[] { "apple" }, TestBook.Titles(d));
        }

        [Fact]
        public void PagesForwardToTheEndOfTheBookAndBack()
        {
            var d = Open(out _, TestBook.Catalog);
            string first = Show(d, "apple");
            Assert.DoesNotContain("banana", first);
            string page = first;
            int pages = 0;
            // The cap of 20 pages makes a missing EOF marker fail the test rather than loop
            // forever.
            while (!page.EndsWith("<!-- EOF --></div>"))
            {
                page = d.GetNextText();
                Assert.NotNull(page);
                Assert.True(++pages < 20);
            }
            Assert.Contains("ことば。語。", page);
            // Paging past the end gives the empty string rather than null.
            Assert.Equal("", d.GetNextText());
            for (int i = 0; i < pages - 1; i++) Assert.NotNull(d.GetPrevText());
            // After stepping back, the page holding the application entry comes up. The next step
            // back gives "", as paging past the end did.
            Assert.Contains("The act of applying", d.GetPrevText());
            Assert.Equal("", d.GetPrevText());
        }

        [Fact]
        public unsafe void HistoryGoesBackAndForward()
        {
            var d = Open(out _, TestBook.Catalog);
            d.initHistory();
            Assert.False(d.canGoBack());
            d.addHistory(0, 10, 20, 0, 0);
            d.addHistory(0, 11, 30, 0, 0);
            d.addHistory(0, 12, 40, 0, 0);
            Assert.Equal(3, d.getHistPos());
            Assert.Equal(3, d.getHistCount());
            int h, page, x, y;
            short offs;
            // The first back step returns the newest entry, page 12, and the second returns 11
            // with its offset 30.
            Assert.NotEqual(0, d.getHistory(-1, &h, &page, &offs, &x, &y));
            Assert.Equal(12, page);
            Assert.NotEqual(0, d.getHistory(-1, &h, &page, &offs, &x, &y));
            Assert.Equal(11, page);
            Assert.Equal(30, offs);
            Assert.True(d.canGoBack());
            Assert.True(d.canGoForward());
            Assert.NotEqual(0, d.getHistory(1, &h, &page, &offs, &x, &y));
            Assert.Equal(12, page);
            Assert.False(d.canGoForward());
            // Going forward past the newest entry returns 0.
            Assert.Equal(0, d.getHistory(1, &h, &page, &offs, &x, &y));
            d.getHistory(-1, &h, &page, &offs, &x, &y);
            // Adding an entry after a back step drops the entries ahead of it, which leaves a
            // count of 2.
            d.addHistory(0, 13, 0, 0, 0);
            Assert.Equal(2, d.getHistCount());
            d.initHistory();
            Assert.Equal(0, d.getHistCount());
        }

        [Fact]
        public void GaijiBitmapsFollowSizeAndColoursOrBecomeMappedCharacters()
        {
            var d = Open(out string data, TestBook.Catalog);
            // Font size 32 gives a 32×32 img, and the two colour triples reappear as raw pixel
            // bytes.
            d.SetFontSize(32);
            d.SetBMPColor(255, 0, 0, 0, 0, 255);
            var m = Regex.Match(Show(d, "apply"), "<img height=\"32\" width=\"32\" src=\"file://([^\"]+)\"/>");
            Assert.True(m.Success);
            byte[] bmp = File.ReadAllBytes(m.Groups[1].Value);
            Assert.Equal(new byte[] { 255, 0, 0 }, new[] { bmp[54], bmp[55], bmp[56] });
            // This is 54 header bytes, then 15 rows of 48 bytes (16 pixels × 3) and 7 pixels × 3.
            // It is pixel 7 of the last row stored, which carries the second colour.
            int firstRowOn = 54 + 15 * 48 + 7 * 3;
            Assert.Equal(new byte[] { 0, 0, 255 }, new[] { bmp[firstRowOn], bmp[firstRowOn + 1], bmp[firstRowOn + 2] });
            // Clearing the cache deletes the bitmap files written so far.
            d.ClearGaijiCache();
            Assert.False(File.Exists(m.Groups[1].Value));
            // A map line in GAIJI named after the book's directory maps gaiji za121 to a code
            // point. With SetUseUnicode on, the text shows ★ and no img.
            File.WriteAllText(Path.Combine(data, "GAIJI", "testbook.map"), "# map\n\nza121\tu2605\t\n");
            d.SetUseUnicode(1);
            string text = Show(d, "apply");
            Assert.Contains("To put to use. ★ common word.", text);
            Assert.DoesNotContain("<img", text);
        }

        [Fact]
        public void ColourGraphicsAndSoundsAreWrittenAndLinked()
        {
            var d = Open(out string data, TestBook.Catalog);
            string text = Show(d, "banana");
            var img = Regex.Match(text, "onclick=\"window.external.notify\\('image,file://([^']+\\.bmp)'\\)\">picture</a>");
            var snd = Regex.Match(text, "onclick=\"window.external.notify\\('mediaPlayer,file://([^']+\\.wav)'\\)\">sound</a>");
            Assert.True(img.Success && snd.Success, text);
            // Media files go under the data folder's "files" directory.
            Assert.StartsWith(Path.Combine(data, "files"), img.Groups[1].Value);
            // The magic bytes "BM" and "RIFF" show a real BMP image and WAV sound were written.
            Assert.Equal("BM", Encoding.ASCII.GetString(File.ReadAllBytes(img.Groups[1].Value), 0, 2));
            Assert.Equal("RIFF", Encoding.ASCII.GetString(File.ReadAllBytes(snd.Groups[1].Value), 0, 4));
        }

        [Fact]
        public void HexDumpBookInfoAndRawText()
        {
            var d = Open(out _, TestBook.Catalog);
            // Page 1 dumps as 128 lines, each headed by page and offset. Page 1000 lies past the
            // book and gives "".
            string dump = d.HexDump(0, 1);
            Assert.StartsWith("00000001:0000  ", dump);
            Assert.Equal(128, dump.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Length);
            Assert.Equal("", d.HexDump(0, 1000));
            string info = d.DumpInfo(0);
            Assert.Contains("disc type: EPWING", info);
            Assert.Contains("title: テスト辞書", info);
            Assert.Matches("search methods: word endword .*keyword menu copyright", info);
            Assert.False(d.isEBG(0) || d.isEBXAC(0));
            d.SearchWord("apple");
            d.SelectItem(0);
            // Raw text keeps the engine's tags, and each REF carries its target as bracketed hex
            // page and offset.
            string raw = d.GetRawTextByAddr(0, (int)d.GetPage(), d.GetOffs());
            Assert.StartsWith("<INDENT=1><KEYWORD>apple</KEYWORD><BR>", raw);
            Assert.Matches("<REF>application</REF\\[[0-9A-F]{8}:[0-9A-F]{4}\\]>", raw);
        }

        [Fact]
        public void CandidateListsTakeTheMenuForm()
        {
            // The catalog path does not exist, since ToRaw only converts the bytes given. The
            // trailing numbers 291 and 69 appear as hex 00000123 and 0045.
            var book = new EBLib.Dict.EBDictionary("none/catalogs", 0);
            byte[] raw = Encoding.ASCII.GetBytes("\u0001cand\u0002red\u0001/cand:0:0\u0002\u0001cand\u0002more\u0001/cand:291:69\u0002");
            Assert.Equal("<MENU>red</MENU[00000000:0000]>\n<MENU>more</MENU[00000123:0045]>\n", EBLib.TextRenderer.ToRaw(book, raw));
            var d = Open(out _, TestBook.Catalog);
            // This book offers no candidate-list search, so the complex-search calls give 0.
            Assert.False(d.HaveSearchMethod(0, 7));
            Assert.Equal(0, d.ComplexCount(0));
            Assert.Equal(0, d.ComplexSearch(0, 0, "a", "", "", "", ""));
        }

        [Fact]
        public void FullTextSearchReadsTheTextOrItsIndex()
        {
            // The test indexes a copy of the book, so the .fts file it writes lies beside the
            // copy.
            string book = TestBook.Copy(TestBook.Catalog);
            var d = Open(out _, book);
            d.SelectSearchMethod(5);
            d.SearchWord("yellow");
            Assert.Equal(new[] { "banana" }, TestBook.Titles(d));
            d.SelectItem(0);
            Assert.Contains("A long <span class=\"key\">yellow</span> fruit.", d.GetText());
            // Without an index, method 5 scans the text, and "yellowfruit" matches nothing because
            // the text has a space.
            Assert.Equal(0, d.SearchWord("yellowfruit"));
            Assert.False(d.HaveSearchMethod(0, 10));
            d.fts_prepare();
            // Once indexed, method 10 exists and the same method 5 search finds "yellowfruit"
            // through the index. Removing the index brings back the 0.
            Assert.Equal(0, d.fts_makeIndex(book, "", 1));
            Assert.Equal(100, d.fts_getPercent());
            d.fts_finish();
            Assert.True(d.HaveSearchMethod(0, 10));
            d.SearchWord("yellowfruit");
            Assert.Equal(new[] { "banana" }, TestBook.Titles(d));
            d.fts_removeIndex(Path.GetDirectoryName(book));
            Assert.False(d.HaveSearchMethod(0, 10));
            Assert.Equal(0, d.SearchWord("yellowfruit"));
        }

        [Fact]
        public void StopEndsAFullTextScanWithWhatItFound()
        {
            string book = TestBook.Copy(TestBook.Catalog);
            var d = Open(out _, book);
            d.SelectSearchMethod(5);
            // An index that takes seconds to read, with a hit at each end.
            using (var w = new StreamWriter(Path.Combine(Path.GetDirectoryName(book), "testbook.fts")))
            {
                // The header line is followed by one hit, then 5,000,000 filler lines, then a
                // second hit that a stopped scan never reaches.
                w.WriteLine("EBFTS\t2\n1\t0\tfirst\tneedle");
                for (int i = 0; i < 5000000; i++) w.WriteLine("1\t0\tx\thay");
                w.WriteLine("1\t0\tlast\tneedle");
            }
            // The search runs on its own thread so Stop can be called 200 ms into the scan. It
            // must then end within a second and keep "first".
            var search = new System.Threading.Thread(() => d.SearchWord("needle"));
            search.Start();
            System.Threading.Thread.Sleep(200);
            d.Stop();
            Assert.True(search.Join(1000), "the scan went on after Stop");
            Assert.Equal(new[] { "first" }, TestBook.Titles(d));
        }

        [Fact]
        public void PlainFormatsAreListedWithNoHits()
        {
            var d = Open(out string data, TestBook.Catalog);
            string ifo = Path.Combine(data, "star.ifo");
            // Only the StarDict header line is written, and no dictionary data. The name "star"
            // comes from the file name, not from bookname.
            File.WriteAllText(ifo, "StarDict's dict ifo file\nbookname=Star\n");
            Assert.Equal(1, d.AddCatalog(ifo));
            Assert.Equal("star", d.GetDictionaryName(1));
            Assert.Equal(6, d.GetEBType(1));
            d.SelectDictionary(1);
            // The plain-format book alone gives no hits. Searching all books gives 1, the hit from
            // testbook.
            Assert.Equal(0, d.SearchWord("apple"));
            d.SetSearchAllDict(1);
            Assert.Equal(1, d.SearchWord("apple"));
        }
    }
}
