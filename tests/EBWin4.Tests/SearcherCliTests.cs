/*
 * Runs the console searcher as a separate Mono process against a fresh data folder for each test
 * and checks its printed output for every command-line option: search method, group, dictionary
 * number or all dictionaries, hit limit, titles only, HTML output with images, encodings, an
 * imported DSL book and help. Each test builds its folder first and then calls Cli once or more;
 * only standard output is checked, and a non-zero exit fails the test with standard error as the
 * message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace EBWin4.Tests
{
    /// <summary>The console searcher's jobs, run as its users run it: `mono ebwinc.exe …`.</summary>
    [Collection("console")]
    public class SearcherCliTests
    {
        /// <summary>Runs `MONO_IOMAP=all mono ebwinc.exe args` in the test's home; returns what it printed.</summary>
        static string Cli(params string[] args)
        {
            // Every argument is wrapped in double quotes so spaces survive; with no arguments the
            // joined string is empty, and the process still receives one empty quoted argument.
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ebwinc.exe") + "\" \"" + string.Join("\" \"", args) + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
                StandardOutputEncoding = new UTF8Encoding(false)
            };
            // MONO_IOMAP=all has Mono resolve file paths case-insensitively and accept backslashes
            // as separators.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var p = Process.Start(psi))
            {
                // Standard output is read to its end before waiting for exit, so the child cannot
                // stall on a full output pipe while this side waits.
                string o = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // The message argument is evaluated whatever the exit code is, so standard error
                // is always read here.
                Assert.True(p.ExitCode == 0, p.StandardError.ReadToEnd());
                return o;
            }
        }

        static string Home(params string[] catalogs)
        {
            string data = TestBook.NewHome();
            TestBook.Group(data, "EBPOCKET.GRP", catalogs);
            return data;
        }

        [Fact]
        public void PrefixSearchPrintsDictionaryEntriesAndCount()
        {
            Home(TestBook.Catalog);
            // A prefix search for 'app' prints the dictionary name in brackets, each entry's text
            // and a final count line with three hits.
            string o = Cli("/M=p", "app");
            Assert.Contains("[テスト辞書]", o);
            Assert.Contains("A round fruit of the apple tree.", o);
            Assert.Contains("a program for a task", o);
            Assert.Contains("To put to use.", o);
            Assert.Contains("count : 3", o);
        }

        [Fact]
        public void MethodsSelectSuffixExactAndAuto()
        {
            Home(TestBook.Catalog);
            // /T keeps the output to titles; each method is checked through the count line alone.
            Assert.Contains("count : 1", Cli("/M=s", "/T", "ication"));
            Assert.Contains("count : 1", Cli("/M=e", "/T", "apple"));
            // With no /M the default method still finds 'apple' exactly once.
            Assert.Contains("count : 1", Cli("apple"));
            Assert.Contains("count : 3", Cli("/M=a", "/T", "app"));
            Assert.Contains("count : 1", Cli("/M=a", "/T", "apple"));
            // This method prints no count line at all for 'apple'.
            Assert.DoesNotContain("count", Cli("/M=c", "apple"));
            Assert.Contains("count : 1", Cli("/M=k", "/T", "red fruit"));
            // 'yellow' is found in banana's text, not in any title.
            string full = Cli("/M=f", "/T", "yellow");
            Assert.Contains("banana", full);
            Assert.Contains("count : 1", full);
        }

        [Fact]
        public void GroupIsChosenByNumberAndByTitle()
        {
            string data = TestBook.NewHome();
            TestBook.Group(data, "EBPOCKET1.GRP", TestBook.Catalog2);
            // Only the second group file exists, so the default group finds nothing, while /G
            // reaches it by number or by title.
            Assert.DoesNotContain("count", Cli("apple"));
            Assert.Contains("[第二辞書]", Cli("/G=1", "apple"));
            Assert.Contains("[第二辞書]", Cli("/G=Group2", "apple"));
        }

        [Fact]
        public void DictionaryNumberAndAllDictionaries()
        {
            Home(TestBook.Catalog, TestBook.Catalog2);
            string first = Cli("apple");
            Assert.Contains("[テスト辞書]", first);
            Assert.DoesNotContain("[第二辞書]", first);
            // /#=1 searches the second dictionary alone; /C=1 searches both and counts hits across
            // them, 1 + 1 = 2.
            string second = Cli("/#=1", "apple");
            Assert.Contains("[第二辞書]", second);
            Assert.DoesNotContain("[テスト辞書]", second);
            string all = Cli("/C=1", "/T", "apple");
            Assert.Contains("[テスト辞書]", all);
            Assert.Contains("[第二辞書]", all);
            Assert.Contains("count : 2", all);
        }

        [Fact]
        public void MaxCountLimitsPrintedEntriesNotTheCount()
        {
            Home(TestBook.Catalog);
            // /N=1 prints only the first of the three prefix hits, apple, while the count line
            // still reports 3.
            string o = Cli("/N=1", "/T", "/M=p", "app");
            Assert.Contains("apple", o);
            Assert.DoesNotContain("application", o);
            Assert.Contains("count : 3", o);
        }

        [Fact]
        public void TitlesOnly()
        {
            Home(TestBook.Catalog);
            string o = Cli("/T", "/M=p", "app");
            Assert.Contains("application", o);
            Assert.DoesNotContain("A round fruit", o);
            // Titles-only output carries neither entry text nor a '--' line.
            Assert.DoesNotContain("--", o);
        }

        [Fact]
        public void HtmlOutputInlinesImagesOrLeavesLinks()
        {
            string data = Home(TestBook.Catalog);
            // /B=1 embeds the picture as a base64 data URI; /B=0 instead writes a file under the
            // data folder's GAIJI directory and links to it with a file URL, which the regex
            // captures.
            string inline = Cli("/O=h", "/B=1", "apply");
            Assert.Contains("<!DOCTYPE html>", inline);
            Assert.Contains("src=\"data:image/bmp;base64,Qk", inline);
            Assert.Contains("count : 1 <br />", inline);
            string links = Cli("/O=h", "/B=0", "apply");
            var m = Regex.Match(links, "src=\"file://([^\"]+)\"");
            Assert.True(m.Success, links);
            Assert.True(File.Exists(m.Groups[1].Value));
            Assert.StartsWith(Path.Combine(data, "GAIJI"), m.Groups[1].Value);
            // reference links are stripped from the HTML, their text stays
            string refs = Cli("/O=h", "apple");
            Assert.DoesNotContain("<a ", refs);
            Assert.Contains("application", refs);
        }

        [Fact]
        public void EncodingOptions()
        {
            Home(TestBook.Catalog);
            // HTML declares Shift_JIS by default; /8 and /E=u switch to UTF-8, and /E=s after /8
            // switches back, so the later option wins.
            Assert.Contains("<meta charset=\"Shift_JIS\">", Cli("/O=h", "apple"));
            Assert.Contains("<meta charset=\"utf-8\">", Cli("/O=h", "/8", "apple"));
            Assert.Contains("<meta charset=\"utf-8\">", Cli("/O=h", "/E=u", "apple"));
            Assert.Contains("<meta charset=\"Shift_JIS\">", Cli("/O=h", "/8", "/E=s", "apple"));
            // Japanese input and output pass through intact under /8.
            Assert.Contains("じしょ。言葉を集めて", Cli("/8", "辞書"));
        }

        [Fact]
        public void FindsWordsInAnImportedDslDictionary()
        {
            string data = TestBook.NewHome();
            string dsl = Path.Combine(data, "words.dsl");
            // The DSL file is written as UTF-16, imported into a .ebd beside it and added to the
            // group file the searcher then loads.
            File.WriteAllText(dsl, "#NAME \"Words\"\r\n\r\nkiwi\r\n\t[b]kiwi[/b] a green fruit, see [ref]lime[/ref]\r\n", Encoding.Unicode);
            var d = TestBook.Group(data, "EBPOCKET.GRP");
            new EBDictUtilLib.DSLHelper(d).ImportFromDSLText(dsl, Path.Combine(data, "words.dsl.ebd"), "utf-16", "Words", 1, 4);
            d.AddCatalog(Path.Combine(data, "words.dsl.ebd"));
            d.SaveGroup("EBPOCKET.GRP");
            string o = Cli("kiwi");
            Assert.Contains("[Words]", o);
            // Plain output drops the [b] and [ref] tags but keeps their text; the HTML form ends
            // the line with <br/>.
            Assert.Contains("kiwi a green fruit, see lime", o);
            Assert.Contains("count : 1", o);
            Assert.Contains("a green fruit, see lime<br/>", Cli("/O=h", "kiwi"));
        }

        [Fact]
        public void HelpWithHOrWithoutWord()
        {
            Home(TestBook.Catalog);
            Assert.Contains("Usage: ebwinc", Cli("/H"));
            // Both /H alone and a call with no search word print the usage text.
            Assert.Contains("Usage: ebwinc", Cli());
        }
    }
}
