/*
 * Exercises EBLibCLR.Dictionary through group files that TestBook builds from one or two test
 * catalogs. It covers saving and reloading a group, which search-method codes each book offers,
 * searching across all books under a hit cap, key-folding options, and rendered text with its
 * links. It also covers where an entry ends, and gaiji bitmaps. The shared "console" collection
 * makes xUnit run these tests one at a time with EngineTests rather than in parallel.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace EBWin4.Tests
{
    /// <summary>The rules the searches rest on, through EBLibCLR.Dictionary and its engine.</summary>
    [Collection("console")]
    public class DictionaryTests
    {
        /// <summary>
        /// Writes the group into the folder TestBook.NewHome returns and gives back the opened
        /// dictionary. The folder path is dropped here, so tests that must reach written files
        /// build the group themselves.
        /// </summary>
        static EBLibCLR.Dictionary Open(params string[] catalogs) =>
            TestBook.Group(TestBook.NewHome(), "EBPOCKET.GRP", catalogs);

        [Fact]
        public void GroupFileSavesAndLoadsTheDictionaries()
        {
            string data = TestBook.NewHome();
            TestBook.Group(data, "EBPOCKET.GRP", TestBook.Catalog, TestBook.Catalog2);
            // A second Dictionary, set up by hand, reads the group file from disk. Each name and
            // catalog it reports therefore comes from what TestBook wrote, not from an object
            // still in memory.
            var d = new EBLibCLR.Dictionary();
            d.InitializeDictionary();
            d.SetDictionaryPath(data);
            d.SetDataPath(data);
            d.SelectGroup("EBPOCKET.GRP", true);
            Assert.Equal(2, d.GetDictionaryCount());
            Assert.Equal("テスト辞書", d.GetDictionaryName(0));
            Assert.Equal("第二辞書", d.GetDictionaryName(1));
            Assert.Equal(TestBook.Catalog, d.GetCatalog(0));
            Assert.Equal("testbook", d.GetDirName(0));
            Assert.Equal(1, d.GetEBType(0));
            // Moving book 1 to position 0 puts 第二辞書 first, so DelDictionary(1) removes テスト辞書. The
            // reload after SaveGroup then finds one book, which shows the edit reached the file.
            d.MoveDictionary(1, 0);
            d.DelDictionary(1);
            d.SaveGroup("EBPOCKET.GRP");
            d.SelectGroup("EBPOCKET.GRP", true);
            Assert.Equal(1, d.GetDictionaryCount());
            Assert.Equal("第二辞書", d.GetDictionaryName(0));
            // A group name with no file behind it yields an empty list rather than an error.
            d.SelectGroup("EBPOCKET9.GRP", true);
            Assert.Equal(0, d.GetDictionaryCount());
        }

        [Fact]
        public void SearchMethodCodesFollowTheBook()
        {
            var d = Open(TestBook.Catalog);
            // Codes 0, 1, 2 and 4 exist for this book while 3 and 7 do not. Book index 5 is past
            // the group's end, so any code there is false.
            Assert.True(d.HaveSearchMethod(0, 0));
            Assert.True(d.HaveSearchMethod(0, 1));
            Assert.True(d.HaveSearchMethod(0, 2));
            Assert.False(d.HaveSearchMethod(0, 3));
            Assert.True(d.HaveSearchMethod(0, 4));
            Assert.False(d.HaveSearchMethod(0, 7));
            Assert.False(d.HaveSearchMethod(5, 0));
            d.SelectSearchMethod(1);
            // Under method 1, "ple" finds apple, which is a match on the end of the word.
            d.SearchWord("ple");
            Assert.Equal(new[] { "apple" }, TestBook.Titles(d));
            d.SelectSearchMethod(6);
            d.SearchWord("ban");
            Assert.Equal(new[] { "banana" }, TestBook.Titles(d));
            // With incremental search on, the partial word "ban" still finds banana under method
            // 2.
            d.SetIncrementalSearch(1);
            d.SelectSearchMethod(2);
            d.SearchWord("ban");
            Assert.Equal(new[] { "banana" }, TestBook.Titles(d));
        }

        [Fact]
        public void AllDictionariesAndMaxHits()
        {
            var d = Open(TestBook.Catalog, TestBook.Catalog2);
            d.SelectDictionary(1);
            d.SelectSearchMethod(0);
            // With book 1 selected, "app" gives 3 hits, all from that book.
            d.SearchWord("app");
            Assert.Equal(3, d.GetCount());
            d.SelectItem(0);
            Assert.Equal(1, d.GetDictionaryNumber());
            d.SetSearchAllDict(1);
            // Searching all books doubles the count to 6, and the last hit still belongs to book
            // 1.
            d.SearchWord("app");
            Assert.Equal(6, d.GetCount());
            d.SelectItem(5);
            Assert.Equal(1, d.GetDictionaryNumber());
            d.SetMaxHit(4);
            d.SearchWord("app");
            Assert.Equal(4, d.GetCount());
            // After the cap of 4, index 4 is past the list, so SelectItem returns -1.
            Assert.Equal(-1, d.SelectItem(4));
        }

        [Fact]
        public void KeyFormsRomajiInflectionsAccents()
        {
            var d = Open(TestBook.Catalog);
            d.SelectSearchMethod(2);
            // Method 2 finds nothing for romaji or an inflected form until the matching option is
            // turned on. Each option is then shown by one word it makes findable.
            Assert.Equal(0, d.SearchWord("ringo"));
            d.SetRomakana(1);
            d.SearchWord("ringo");
            Assert.Equal(new[] { "りんご" }, TestBook.Titles(d));
            Assert.Equal(0, d.SearchWord("applied"));
            d.SetWordInflect(1);
            d.SearchWord("applied");
            Assert.Equal(new[] { "apply" }, TestBook.Titles(d));
            d.SearchWord("cherries");
            Assert.Equal(new[] { "cherry" }, TestBook.Titles(d));
            d.SetUnaccentedString(1);
            d.SearchWord("bánána");
            Assert.Equal(new[] { "banana" }, TestBook.Titles(d));
        }

        [Fact]
        public void TextHasHeadingLineBreaksHighlightAndReferenceLinks()
        {
            var d = Open(TestBook.Catalog, TestBook.Catalog2);
            d.SelectDictionary(1);
            d.SearchWord("apple");
            d.SelectItem(0);
            string text = d.GetText();
            // The heading stands alone before the first line break: the window's bookmark title.
            Assert.StartsWith("apple<br/>\n<div>A round fruit of the <span class=\"key\">apple</span> tree.", text);
            // The link target is jumpPage, then the page as 8 hex digits, the offset as 4 hex
            // digits, and the book index as 3 decimal digits. "001" marks the second book, where
            // the search ran.
            var m = Regex.Match(text, "<a href=\"javascript:void\\(0\\)\" onclick=\"window.external.notify\\('jumpPage,([0-9A-F]{8}):([0-9A-F]{4}):(\\d{3})'\\)\">application</a>");
            Assert.True(m.Success, text);
            Assert.Equal("001", m.Groups[3].Value);
            // The hex page and offset parsed from the link lead to the application entry.
            string target = d.GetTextByAddr(1, Convert.ToUInt32(m.Groups[1].Value, 16), Convert.ToInt32(m.Groups[2].Value, 16));
            Assert.Contains("The act of applying", target);
            // With highlighting off, the searched word is no longer wrapped in a key span.
            d.SetHighlight(0);
            Assert.DoesNotContain("class=\"key\"", d.GetText());
        }

        [Fact]
        public void EntryEndsAtItsEndUnlessContinuousAndBookEndIsMarked()
        {
            var d = Open(TestBook.Catalog);
            d.SearchWord("apple");
            d.SelectItem(0);
            string single = d.GetText();
            // Single mode stops at apple's end, and the EOF marker appears only on the book's last
            // entry.
            Assert.DoesNotContain("The act of applying", single);
            Assert.DoesNotContain("<!-- EOF -->", single);
            // Continuous mode runs on into the following entry.
            d.SetContinuousMode(1);
            Assert.Contains("The act of applying", d.GetText());
            d.SetContinuousMode(0);
            d.SearchWord("言葉");
            d.SelectItem(0);
            Assert.EndsWith("<!-- EOF --></div>", d.GetText());
        }

        [Fact]
        public void GaijiBecomeBitmapsInTheDataFolderAndCopyrightIsRead()
        {
            var d = Open(TestBook.Catalog);
            d.SearchWord("apply");
            d.SelectItem(0);
            // A gaiji becomes a 16×16 img pointing at a .bmp file on disk.
            var m = Regex.Match(d.GetText(), "<img height=\"16\" width=\"16\" src=\"file://([^\"]+\\.bmp)\"/>");
            Assert.True(m.Success);
            byte[] bmp = File.ReadAllBytes(m.Groups[1].Value);
            Assert.Equal((byte)'B', bmp[0]);
            // Offset 18 is the BMP header's width field, so the bitmap itself is 16 pixels wide.
            Assert.Equal(16, BitConverter.ToInt32(bmp, 18));
            Assert.Contains("Copyright (C) test book makers", d.GetCopyright(0));
        }
    }
}
