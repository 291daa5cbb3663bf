using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EBWin4
{
    /// <summary>A word list read from a .txt or .csv file: one word a line, an optional rank after a tab or comma.</summary>
    public class WordBook
    {
        public class WordBookItem
        {
            public string title;
            public int rank;
        }

        private readonly List<WordBookItem> items = new List<WordBookItem>();

        public int Count() => items.Count;

        public WordBookItem GetWordBook(int i) => items[i];

        public void Load(string path)
        {
            items.Clear();
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] f = line.Split('\t', ',');
                string word = f[0].Trim().Trim('"');
                if (word.Length == 0) continue;
                int rank = 0;
                if (f.Length > 1) int.TryParse(f[1].Trim().Trim('"'), out rank);
                items.Add(new WordBookItem { title = word, rank = rank });
            }
        }
    }
}
