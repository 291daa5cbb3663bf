using System.Windows.Forms;

namespace EBWin4
{
    /// <summary>The word-book list: a word and its rank (☆) a row; picking a row searches the word.</summary>
    public class WordBookPane : ListPane
    {
        public WordBookPane(string title) : base(title)
        {
            AllowDrop = true;
            GetListView().AllowDrop = true;
        }

        /// <summary>The word of the row.</summary>
        public new string GetText(int idx)
        {
            ListView list = GetListView();
            if (idx < 0 || idx >= list.Items.Count) return "";
            return list.Items[idx].SubItems[0].Text;
        }
    }
}
