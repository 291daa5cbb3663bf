using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EBWin4
{
    /// <summary>
    /// Web search engines: the URL of a search is pre + word + post, the word encoded as "sjis",
    /// "euc" or UTF-8. engines.dat is UTF-8, one engine a line: title, pre, post, encode, use (1/0),
    /// separated by tabs.
    /// </summary>
    public class WebDictionary
    {
        public class WebDictionaryItem
        {
            public string title = "";
            public string pre = "";
            public string post = "";
            public string encode = "utf8";
            public bool use = true;
        }

        private readonly List<WebDictionaryItem> items = new List<WebDictionaryItem>();

        public int Count() => items.Count;

        public WebDictionaryItem Get(int i) => items[i];

        public List<WebDictionaryItem> Items => items;

        public void Save(string path)
        {
            var sb = new StringBuilder();
            foreach (var i in items)
                sb.Append(i.title).Append('\t').Append(i.pre).Append('\t').Append(i.post).Append('\t')
                  .Append(i.encode).Append('\t').Append(i.use ? "1" : "0").Append('\n');
            File.WriteAllText(path.Replace('\\', Path.DirectorySeparatorChar), sb.ToString(), new UTF8Encoding(false));
        }

        public void Load(string path)
        {
            items.Clear();
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] f = line.Split('\t');
                if (f.Length < 5) continue;
                items.Add(new WebDictionaryItem { title = f[0], pre = f[1], post = f[2], encode = f[3], use = f[4] == "1" });
            }
        }
    }
}
