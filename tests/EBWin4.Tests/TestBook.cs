using System;
using System.Diagnostics;
using System.IO;

namespace EBWin4.Tests
{
    /// <summary>
    /// The FreePWING test books (tests/book), built once per run, and a fresh data folder for each
    /// test: XDG_CONFIG_HOME and HOME point at a temporary folder, so ApplicationData/EBWin4 is
    /// there and no real one is touched.
    /// </summary>
    public static class TestBook
    {
        static readonly Lazy<string> built = new Lazy<string>(Build);
        static readonly string runDir = Path.Combine(Path.GetTempPath(), "ebwin4-tests", Process.GetCurrentProcess().Id.ToString());

        /// <summary>Each run's folders are under ebwin4-tests/PID; those of runs that have ended go.</summary>
        static TestBook()
        {
            string all = Path.GetDirectoryName(runDir);
            if (!Directory.Exists(all)) return;
            foreach (string dir in Directory.GetDirectories(all))
            {
                int.TryParse(Path.GetFileName(dir), out int pid);
                bool alive;
                try { alive = !Process.GetProcessById(pid).HasExited; }
                catch (ArgumentException) { alive = false; }
                if (!alive) Directory.Delete(dir, true);
            }
        }

        /// <summary>A new temporary folder of this run.</summary>
        static string TempDir(string prefix)
        {
            string dir = Path.Combine(runDir, prefix + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Root => built.Value;
        public static string Catalog => Path.Combine(Root, "a", "testbook", "catalogs");
        public static string Catalog2 => Path.Combine(Root, "b", "second", "catalogs");

        static string SourceDir()
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "tests", "book", "build.sh")))
                    return Path.Combine(d.FullName, "tests", "book");
            throw new InvalidOperationException("tests/book not found");
        }

        static string Build()
        {
            string root = TempDir("ebwin4-books-");
            Run(Path.Combine(SourceDir(), "build.sh"), Path.Combine(root, "a"));
            Run(Path.Combine(SourceDir(), "build.sh"), Path.Combine(root, "b") + " 第二辞書 second");
            return root;
        }

        static void Run(string script, string args)
        {
            var p = Process.Start(new ProcessStartInfo("/bin/sh", script + " " + args) { UseShellExecute = false });
            p.WaitForExit();
            if (p.ExitCode != 0) throw new InvalidOperationException("building the test book failed");
        }

        /// <summary>A copy of a book under a new folder (for tests that write beside the book); its catalog.</summary>
        public static string Copy(string catalog)
        {
            string to = TempDir("ebwin4-book-");
            CopyDir(Path.GetDirectoryName(catalog), to);
            return Path.Combine(to, Path.GetFileName(catalog));
        }

        public static void CopyDir(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
        }

        /// <summary>A new, empty home; returns the data folder (~/.config/EBWin4) the programs will use.</summary>
        public static string NewHome()
        {
            string home = TempDir("ebwin4-home-");
            Directory.CreateDirectory(Path.Combine(home, ".config"));
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(home, "data"));
            string data = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "/EBWin4";
            Directory.CreateDirectory(data);
            return data;
        }

        /// <summary>The headings of the search results.</summary>
        public static string[] Titles(EBLibCLR.Dictionary d)
        {
            var t = new string[d.GetCount()];
            for (int i = 0; i < t.Length; i++) { d.SelectItem(i); t[i] = d.GetTitle(); }
            return t;
        }

        /// <summary>A dictionary whose group file holds the given books, saved as the window saves it.</summary>
        public static EBLibCLR.Dictionary Group(string data, string group, params string[] catalogs)
        {
            var d = new EBLibCLR.Dictionary();
            d.InitializeDictionary();
            d.SetDictionaryPath(data);
            d.SetDataPath(data);
            d.SelectGroup(group, true);
            foreach (string c in catalogs) d.AddCatalog(c);
            d.SaveGroup(group);
            return d;
        }
    }
}
