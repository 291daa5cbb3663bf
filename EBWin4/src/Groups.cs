/*
 * Keeps an ordered list of filename and title pairs in memory and reads or writes it as a UTF-8
 * text file with one tab-separated pair per line. Index-based methods check the range themselves:
 * Replace and Remove return -1 for an index outside 0 to Count()-1, and GetGroupItem returns an
 * item with two empty strings instead.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;

namespace EBWin4
{
	//-------------------
	// Groups.cs
	//   group manejas.
	//-------------------
	public class Groups
	{
		/// <summary>
		/// Holds boxed GroupItem values; each read casts back to a copy, so changing a returned
		/// item does not change the list.
		/// </summary>
		private ArrayList groupItems;

		public struct GroupItem
		{
			public string filename;
			public string title;
			public GroupItem(string _filename, string _title)
			{
				this.filename = _filename;
				this.title = _title;
			}
		}

		public Groups()
		{
			groupItems = new ArrayList();
		}

		// groupファイルを読み込む.
		public void Load(string path)
		{
			// The list is emptied first, so a missing file leaves no groups; only
			// FileNotFoundException is caught, and other read errors reach the caller.
			groupItems.Clear();
			try
			{
				using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
				{
					string line;
					while ((line = sr.ReadLine()) != null)
					{
						//区切りは タブ
						string[] items = line.Split('\t');
						// Lines with no tab are skipped and fields after the second are dropped,
						// so "a.txt\tNews\tx" loads as (a.txt, News).
						if (items.Length >= 2)
						{
							GroupItem item = new GroupItem(items[0], items[1]);
							groupItems.Add(item);
						}
					}
				}
			}
			catch (System.IO.FileNotFoundException e)
			{
				Console.WriteLine(e.Message);
			}
		}

		// groupファイルを書き込む.
		public void Save(string path)
		{

			using StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8);
			// The file is overwritten, and lines follow list order, so a later Load restores the
			// same group numbers.
			for (int i = 0; i < groupItems.Count; i++)
			{
				GroupItem gi = GetGroupItem(i);
				sw.WriteLine(gi.filename + "\t" + gi.title);
			}
			sw.Close();
		}

		// グループをクリアする.
		public void Clear()
		{
			groupItems.Clear();
		}

		// グループを追加する.
		/*
		 * [引数]
		 *   filename
		 *   title
		 * [返値]
		 *   追加後のアイテム数
		 */
		public int Add(string filename, string title)
		{
			GroupItem item = new GroupItem(filename, title);
			groupItems.Add(item);
			return groupItems.Count;
		}

		// グループ項目の入れ替え
		/*
		 * [引数]
		 *   int index: グループ番号(先頭 0)
		 *   string title:グループ名
		 * [返り値]
		 *  index :成功
		 *  -1:失敗
		 */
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

		// グループ項目を削除する
		/*
		 * [引数]
		 *   int index: グループ番号(先頭 0)
		 * [戻り値]
		 *   0  : 成功
		 *   -1 : 失敗
		 */
		public int Remove(int index)
		{
			if (index >= 0 && index < groupItems.Count)
			{
				groupItems.RemoveAt(index);
				return 0;
			}
			return -1;
		}

		// グループの数を返す
		// [戻り値]
		//  0以上: グループの数
		public int Count()
		{
			return groupItems.Count;
		}

		// グループアイテムの取り出し
		/*
		 * [引数]
		 *   int number グループ番号
		 * [戻り値]
		 *   GroupItem
		 */
		public GroupItem GetGroupItem(int index)
		{
			GroupItem gi = new GroupItem("", "");
			if (index >= 0 && index < groupItems.Count)
			{
				gi = (GroupItem)groupItems[index];
			}
			return gi;
		}
		// 辞書グループ名により検索
		// [引数]
		//   string:  辞書グループ名
		// [戻り値]
		//   -1: 失敗
		//   0以上: グループ番号
		public int Find(string title)
		{
			for (int i = 0; i < groupItems.Count; i++)
			{
				// Returns the first match only; CompareTo is a culture-sensitive comparison, not
				// an ordinal one.
				if (GetGroupItem(i).title.CompareTo(title) == 0)
				{
					return i;
				}
			}
			return -1;
		}
	}
}
