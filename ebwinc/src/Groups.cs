/*
 * Keeps an ordered in-memory list of filename/title pairs and stores it as UTF-8 text, one
 * tab-separated pair per line. Load replaces the list with the file's contents and Save overwrites
 * the file with the list. The index-based methods read or edit entries between those calls. An
 * out-of-range index gives -1, or for GetGroupItem an item with two empty strings, rather than an
 * exception.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using EBLibCLR;
using System.Collections;

namespace EBWin4
{
    public class Groups
    {
        /// <summary>
        /// A value type, so GetGroupItem hands back a copy. Changing its fields leaves the stored
        /// entry as it was, so edits go through Replace.
        /// </summary>
        public struct GroupItem
        {
            public string filename;
            public string title;
            public GroupItem(string _filename, string _title)
            {
                filename = _filename;
                title = _title;
            }
        }

        private ArrayList groupItems;
        public Groups()
        {
            groupItems = new ArrayList();
        }

        public void Load(string path)
        {
            // The list is cleared before the file is opened, so a missing file leaves it empty.
            groupItems.Clear();
            try
            {
                using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        string[] item = line.Split('\t');
                        // Lines with fewer than two fields are skipped, and any fields after the
                        // second are dropped.
                        if (item.Length >= 2)
                        {
                            GroupItem _item = new GroupItem(item[0], item[1]);
                            groupItems.Add(_item);
                        }
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public void Save(string path)
        {
            using StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8);
            for (int i = 0; i < groupItems.Count; i++)
            {
                GroupItem item = GetGroupItem(i);
                sw.WriteLine("{0}\t{1}", item.filename, item.title);
            }
            sw.Close();
        }

        public void Clear()
        {
            groupItems.Clear();
        }
        public int Add(string filename, string title)
        {
            GroupItem item = new GroupItem(filename, title);
            groupItems.Add(item);
            // Returns the new count, which is the new item's index plus one; the first Add returns
            // 1.
            return groupItems.Count;
        }
        public int Replace(int index, string filename, string title)
        {
            if (index >= 0 && index < groupItems.Count)
            {
                GroupItem item = new GroupItem(filename, title);
                groupItems[index] = item;
                return index;
            }
            return -1;
        }
        public int Remove(int index)
        {
            if (index >= 0 && index < groupItems.Count)
            {
                // Later entries shift down by one, so any indices held for them become stale.
                groupItems.RemoveAt(index);
                // Success gives 0, not the removed index.
                return 0;
            }
            return -1;
        }
        public int Count()
        {
            return groupItems.Count;
        }
        public GroupItem GetGroupItem(int index)
        {
            GroupItem item = new GroupItem("", "");
            if (index >= 0 && index < groupItems.Count)
            {
                item = (GroupItem)groupItems[index];
            }
            return item;
        }

        public int Find(string title)
        {
            for(int i = 0;i < groupItems.Count; i++)
            {
                GroupItem item = GetGroupItem(i);
                // String.CompareTo is culture-sensitive, not ordinal. The index of the first
                // matching title is returned.
                if (item.title.CompareTo(title) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

    }
}
