/*
 * Exercises user dictionaries at the library level, without the main window: DSL files are parsed
 * and imported into .ebd files, added to a group and searched, and .ebd books are created, filled
 * and edited through the SQL calls and through EditInfoDialog. Each test makes a fresh home with
 * NewDictionary before importing or creating a book, and every SQL edit is bracketed by SQLOpen
 * and SQLClose.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using EBDictUtilLib;
using Xunit;

namespace EBWin4.Tests
{
    /// <summary>User dictionaries (.ebd) and DSL import, through EBDictUtilLib and the wrapper.</summary>
    [Collection("console")]
    public class UserDictionaryTests
    {
        /// <summary>
        /// One DSL source serves several tests: 'pear' and 'pears' are two headwords sharing one
        /// body, 'plum{s}' has a braced part, and the bodies use bold, italic, colour, reference
        /// and escaped-bracket markup, giving three entries in all.
        /// </summary>
        const string Dsl =
            "#NAME \"Test DSL\"\r\n#INDEX_LANGUAGE \"English\"\r\n\r\n" +
            "apple\r\n\t[m1][b]apple[/b] [i]n.[/i][/m]\r\n\t[m1]A fruit. See [ref]pear[/ref].[/m]\r\n" +
            "pear\r\npears\r\n\t[m1]Another [c]fruit[/c] \\[sic\\].[/m]\r\n" +
            "plum{s}\r\n\t[m1]A stone fruit.[/m]\r\n";

        /// <summary>
        /// The dictionary and data paths both point at the test's folder, so imported and created
        /// books land beside the group file.
        /// </summary>
        static EBLibCLR.Dictionary NewDictionary(string data)
        {
            var d = new EBLibCLR.Dictionary();
            d.InitializeDictionary();
            d.SetDictionaryPath(data);
            d.SetDataPath(data);
            d.SelectGroup("EBPOCKET.GRP", true);
            return d;
        }

        /// <summary>Imports a DSL file the way the window's add-dictionary does; returns the .dsl.ebd.</summary>
        static string Import(EBLibCLR.Dictionary d, string dslPath)
        {
            var helper = new DSLHelper(d);
            var config = helper.ParseDSL(dslPath, false);
            // ParseDSL reports the encoding as an index, mapped here as 0 = utf-16, 1 = utf-8, 2 =
            // ascii; any other index makes the array lookup throw.
            string enc = new[] { "utf-16", "utf-8", "ascii" }[int.Parse(config["Encoding"])];
            helper.ImportFromDSLText(dslPath, config["Output_Path"], enc, config["Name"], 1, 4);
            Assert.Equal(3, helper.Count);
            // Output_Path comes back with backslashes; turning them into slashes lets it be
            // compared with Path.Combine results.
            return config["Output_Path"].Replace('\\', '/');
        }

        [Fact]
        public void DslImportIsSearchedByHeadwordAndAlternateAndShownAsHtml()
        {
            string data = TestBook.NewHome();
            string dsl = Path.Combine(data, "words.dsl");
            File.WriteAllText(dsl, Dsl, Encoding.Unicode);
            var d = NewDictionary(data);
            string ebd;
            // The import runs while another read handle on the .dsl is still open.
            using (File.OpenRead(dsl))
                ebd = Import(d, dsl);
            Assert.Equal(Path.Combine(data, "words.dsl.ebd"), ebd);
            d.AddCatalog(ebd);
            d.SelectDictionary(0);
            Assert.Equal("Test DSL", d.GetDictionaryName(0));
            Assert.Equal(5, d.GetEBType(0));
            // Searching the alternate headword returns the main title 'pear'.
            d.SearchWord("pears");
            Assert.Equal(new[] { "pear" }, TestBook.Titles(d));
            d.SelectItem(0);
            Assert.True(d.GetRowId(0) > 0);
            // [c] turns into a green span and the escaped brackets come out as plain [sic].
            Assert.Contains("Another <span style=\"color:green\">fruit</span> [sic].", d.GetText());
            d.SearchWord("apple");
            d.SelectItem(0);
            string text = d.GetText();
            Assert.Contains("<div class=\"i2\"><b>apple</b> <i>n.</i></div>", text);
            Assert.Contains("See <A HREF=\"#pear\">pear</a>.", text);
            // The text stops at the entry's end, so the next entry, plum, is not included.
            Assert.DoesNotContain("plum", text);
            d.SelectSearchMethod(0);
            d.SearchWord("pl");
            // A prefix of the braced headword finds the title 'plums', with the braced letter
            // kept.
            Assert.Equal(new[] { "plums" }, TestBook.Titles(d));
            d.SelectSearchMethod(1);
            // Method 1 finds nothing for the inner fragment 'ear'; ConvertKeyword drops every
            // braced part, so '{to }make{s}' becomes 'make'.
            Assert.Equal(0, d.SearchWord("ear"));
            Assert.Equal("make", DSLHelper.ConvertKeyword("{to }make{s}"));
        }

        [Fact]
        public void DslByteRangesHoldForDictzipAndUtf8()
        {
            string data = TestBook.NewHome();
            string dz = Path.Combine(data, "utf8.dsl.dz");
            // The file is gzip-compressed, starts with a UTF-8 byte-order mark and puts two-byte
            // characters into the pear entry, so byte offsets after it differ from character
            // offsets; reading plum afterwards checks that the entry ranges still land on the
            // right bytes.
            using (var gz = new GZipStream(File.Create(dz), CompressionMode.Compress))
            {
                byte[] b = new UTF8Encoding(true).GetPreamble();
                gz.Write(b, 0, b.Length);
                b = Encoding.UTF8.GetBytes(Dsl.Replace("Another", "Ännöther"));
                gz.Write(b, 0, b.Length);
            }
            var d = NewDictionary(data);
            var config = new DSLHelper(d).ParseDSL(dz, false);
            // The mark sets the encoding index to 1, utf-8.
            Assert.Equal("1", config["Encoding"]);
            string ebd = Import(d, dz);
            // The .dz suffix is dropped from the .ebd name: utf8.dsl.dz gives utf8.dsl.ebd.
            Assert.Equal(Path.Combine(data, "utf8.dsl.ebd"), ebd);
            d.AddCatalog(ebd);
            d.SearchWord("pear");
            d.SelectItem(0);
            Assert.Contains("Ännöther", d.GetText());
            d.SearchWord("plum");
            d.SelectItem(0);
            Assert.Contains("A stone fruit.", d.GetText());
        }

        [Fact]
        public void DslEncodingComesFromTheByteOrderMark()
        {
            string data = TestBook.NewHome();
            var helper = new DSLHelper(NewDictionary(data));
            string f = Path.Combine(data, "e.dsl");
            File.WriteAllText(f, Dsl, Encoding.Unicode);
            // The encoding index follows the byte-order mark when there is one: UTF-16 gives 0
            // even with a Latin code-page line, while a file without a mark counts as UTF-8 (1)
            // unless that line asks for Latin (2).
            Assert.Equal("0", helper.ParseDSL(f, false)["Encoding"]);
            File.WriteAllText(f, Dsl, new UTF8Encoding(false));
            Assert.Equal("1", helper.ParseDSL(f, false)["Encoding"]);
            Assert.Equal("Test DSL", helper.ParseDSL(f, false)["Name"]);
            // With true, the output name drops the .dsl suffix: e.dsl gives e.ebd.
            Assert.EndsWith("\\e.ebd", helper.ParseDSL(f, true)["Output_Path"]);
            File.WriteAllText(f, "#SOURCE_CODE_PAGE \"Latin\"\r\n" + Dsl, new UTF8Encoding(false));
            Assert.Equal("2", helper.ParseDSL(f, false)["Encoding"]);
            File.WriteAllText(f, "#SOURCE_CODE_PAGE \"Latin\"\r\n" + Dsl, Encoding.Unicode);
            Assert.Equal("0", helper.ParseDSL(f, false)["Encoding"]);
            File.WriteAllText(f, Dsl, new UTF8Encoding(true));
            var reader = new DSLStreamReader();
            reader.Open(f, "utf-8");
            // The reader skips the byte-order mark, so the first line begins at '#'.
            Assert.Equal("#NAME \"Test DSL\"", reader.ReadLine("utf-8"));
            reader.Close();
        }

        /// <summary>
        /// Reads a private instance field of any object by name.
        /// </summary>
        static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>Fills EditInfoDialog's fields and presses its OK button, as a user does.</summary>
        static void SaveInfo(EBLibCLR.Dictionary d, bool newDict, string path, string title, bool prefix, bool suffix, bool cross, int textType)
        {
            // The dialog is shown non-modally so its controls exist and the test can fill them and
            // press OK directly.
            using (var dlg = new EditInfoDialog(d, newDict))
            {
                dlg.Show();
                // A new book takes its path from the text box; an existing one is chosen through
                // the Select File button, whose file dialog PickFile answers.
                if (newDict)
                    Field<TextBox>(dlg, "pathTextBox").Text = path;
                else
                    Gui.Modal(() => Field<Button>(dlg, "selectFileButton").PerformClick(),
                        f => f.GetType().FullName.Contains("CommonDialog"), f => WindowJobTests.PickFile(f, path));
                Field<TextBox>(dlg, "titleTextBox").Text = title;
                Field<TextBox>(dlg, "editionTextBox").Text = "2nd";
                Field<CheckBox>(dlg, "prefixSearchCheckBox").Checked = prefix;
                Field<CheckBox>(dlg, "suffixSearchCheckBox").Checked = suffix;
                Field<CheckBox>(dlg, "crosswordSearchCheckBox").Checked = cross;
                Field<ComboBox>(dlg, "textTypeComboBox").SelectedIndex = textType;
                Field<Button>(dlg, "OkButton").PerformClick();
            }
        }

        [Fact]
        public void NewUserDictionaryFromEditInfoDialogIsEditedAndSearched()
        {
            string data = TestBook.NewHome();
            string ebd = Path.Combine(data, "mine.ebd");
            var d = NewDictionary(data);
            SaveInfo(d, true, ebd, "MINE", true, false, false, 0);
            Assert.Equal(0, d.SQLOpen(ebd));
            int rowid = -1;
            // The apostrophe, the angle brackets and the newline check that SQL quoting and HTML
            // escaping both hold.
            d.SQLInsert("O'Reilly", "line one\nline <two>", "id42", "oreilly", "", "", "", 0, 0, ref rowid);
            Assert.True(rowid > 0);
            string kw = "", filter = "", reserved = "", heading = "", item = "", kanji = "", note = "";
            int status = -1;
            Assert.Equal(0, d.SQLRead(rowid, ref kw, ref filter, ref reserved, ref heading, ref item, ref kanji, ref note, ref status));
            Assert.Equal(new[] { "O'Reilly", "line one\nline <two>", "id42", "oreilly", "0" }, new[] { kw, filter, reserved, heading, status.ToString() });
            d.SQLClose();
            d.AddCatalog(ebd);
            Assert.Equal("MINE", d.GetDictionaryName(0));
            d.SearchWord("o'reilly");
            d.SelectItem(0);
            // In the HTML the keyword heads the entry in its own div, the apostrophe stays
            // literal, the newline becomes <br/> and the angle brackets are escaped.
            Assert.Equal("<div><div class=\"head\">O&#39;Reilly</div>\n".Replace("&#39;", "'") + "line one<br/>\nline &lt;two&gt;</div>", d.GetText());
            Assert.Equal(0, d.SQLOpen(ebd));
            d.SQLUpdate(rowid, "O'Reilly", "changed", "id42", "oreilly", "", "", "", 0, 0);
            d.SQLClose();
            d.SearchWord("O'Reilly");
            d.SelectItem(0);
            Assert.Contains("changed", d.GetText());
            Assert.Equal(0, d.SQLOpen(ebd));
            Assert.Equal(0, d.SQLDelete(rowid));
            d.SQLClose();
            // After SQLDelete the search returns zero hits.
            Assert.Equal(0, d.SearchWord("O'Reilly"));
        }

        [Fact]
        public void HeaderAndIndexMaskRoundTripThroughEditInfoDialog()
        {
            string data = TestBook.NewHome();
            string ebd = Path.Combine(data, "mask.ebd");
            var d = NewDictionary(data);
            SaveInfo(d, true, ebd, "FIRST", false, false, false, 0);
            d.AddCatalog(ebd);
            // A book saved with no search boxes ticked lacks method 0 but has method 2.
            Assert.False(d.HaveSearchMethod(0, 0));
            Assert.True(d.HaveSearchMethod(0, 2));
            d.SQLOpen(ebd);
            d.SQLUpdateHeader("FIRST", "Sub", "(C) Roe", "", "", "", "", "", "", "ISBN1", "P1", 0, 0);
            d.SQLClose();
            // The second save rewrites title and edition but keeps header fields the dialog does
            // not show, such as 'Sub' and 'ISBN1'.
            SaveInfo(d, false, ebd, "SECOND", true, true, true, 1);
            string[] h = new string[11];
            int mask = 0, type = 0;
            d.SQLOpen(ebd);
            d.SQLGetHeader(ref h[0], ref h[1], ref h[2], ref h[3], ref h[4], ref h[5], ref h[6], ref h[7], ref h[8], ref h[9], ref h[10], ref mask, ref type);
            d.SQLClose();
            Assert.Equal(new[] { "SECOND", "Sub", "(C) Roe", "2nd", "ISBN1", "P1" }, new[] { h[0], h[1], h[2], h[4], h[9], h[10] });
            // Ticking prefix, suffix and crossword sets mask bits 1, 4 and 16, so the mask is 21;
            // the text type stores the combo index, 1.
            Assert.Equal(1 | 4 | 16, mask);
            Assert.Equal(1, type);
            // Clearing the group and adding the book again reloads its header, so the new title
            // and methods are seen.
            d.ClearGroup();
            d.AddCatalog(ebd);
            Assert.Equal("SECOND", d.GetDictionaryName(0));
            Assert.True(d.HaveSearchMethod(0, 0) && d.HaveSearchMethod(0, 1) && d.HaveSearchMethod(0, 3));
        }

        [Fact]
        public void JumpByIdFindsTheEntry()
        {
            string data = TestBook.NewHome();
            string ebd = Path.Combine(data, "ids.ebd");
            var d = NewDictionary(data);
            d.CreateUserDictionary(ebd, "IDS", "", "", "", "", "", "", "", "", "", "", 1, 1);
            d.SQLOpen(ebd);
            int a = -1, b = -1;
            d.SQLInsert("first", "<b>one</b> <A HREF=\"#id-2\">two</A>", "id-1", "first", "", "", "", 0, 1, ref a);
            d.SQLInsert("second", "<i>two</i>", "id-2", "second", "", "", "", 0, 1, ref b);
            d.SQLClose();
            d.AddCatalog(ebd);
            d.SelectDictionary(0);
            int rowid = -1;
            // SearchByID returns the hit count and, through rowid, the row of 'id-2', which also
            // becomes the first result; an unknown id returns 0.
            Assert.Equal(1, d.SearchByID("id-2", ref rowid));
            Assert.Equal(b, rowid);
            Assert.Equal(b, d.GetRowId(0));
            Assert.Contains("<i>two</i>", d.GetTextByRowId(rowid));
            Assert.Equal(0, d.SearchByID("id-9", ref rowid));
        }
    }
}
