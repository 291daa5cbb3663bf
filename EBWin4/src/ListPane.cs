/*
 * Shows a two-column dockable results list: a gray source column and an owner-drawn title column
 * in which inline tags and character entities are rendered, with <img> tags drawn as image files.
 * The constructor reads font, colors and column sizing from settings. Load then builds the font,
 * row height and columns, so SizeChanged and drawing depend on Load having run. Selection reaches
 * SelectListItem subscribers through ShowSelectedItem, which is called from SelectItem, arrow-key
 * release and left mouse release. CopyListItems puts every row on the clipboard as source, tab and
 * title, with tags removed and entities decoded.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace EBWin4
{
    public class ListPane : WeifenLuo.WinFormsUI.Docking.DockContent
	{
		private System.Drawing.Color m_fgColor = System.Drawing.Color.Black;
		private System.Drawing.Color m_bgColor = System.Drawing.Color.White;
		private float m_listFontSize = 9;
        private string m_listFontName = "MS UI Gothic";
		private System.Drawing.Font listFont = null;
		/// <summary>
		/// Multiplier in the dictionary column width, together with font size and DPI scale; see
		/// Load.
		/// </summary>
		private int m_titleLen = 3;
        private System.Windows.Forms.ColumnHeader columnDict;
		private System.Windows.Forms.ColumnHeader columnTitle;
		/// <summary>
		/// Screen DPI divided by 96, fixed once in the constructor; it scales both column widths.
		/// </summary>
		private double dpiScale = 1;

        private const int LISTRMARGIN = 6; // 結果一覧欄のマージン

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ListView listView1;
		
		public event ListPane.SelectListItemDelegate SelectListItem;
		public event ListPane.PreviewKeyDownDelegate PreviewKeyDown;

        public ListPane(string title)
		{
			InitializeComponent();

			this.CloseButton = false;
			this.CloseButtonVisible = false;

			m_listFontSize = global::EBWin4.Properties.Settings.Default.listFontSize;
			m_listFontName = global::EBWin4.Properties.Settings.Default.listFontName;
			m_fgColor = global::EBWin4.Properties.Settings.Default.FgColor;
			m_bgColor = global::EBWin4.Properties.Settings.Default.BgColor;
			m_titleLen = global::EBWin4.Properties.Settings.Default.TitleLen;
			TabText = title;

            dpiScale = GetDPIScale();
		}

		//Used to Persist Layout
		protected override string GetPersistString()
		{
			// DockPanel Suite stores this string when saving the layout and gets it back when
			// restoring it; the tab text tells two panes of this class apart, as in
			// "EBWin4.ListPane|Results".
			return GetType().ToString() + "|" + TabText;
		}

		public ListView GetListView() { return listView1; }

		private void ListPane_Load(object sender, EventArgs e)
		{
            // The list font is created here rather than in the constructor, and doDrawSubItem
            // draws with it, so drawing needs Load to have run first.
            listFont = new System.Drawing.Font(m_listFontName, m_listFontSize);

            listView1.MultiSelect = false;
			listView1.FullRowSelect = true;
			listView1.GridLines = false;
			listView1.LabelWrap = false;
			listView1.HeaderStyle = ColumnHeaderStyle.None;
			listView1.View = View.Details;
			listView1.ForeColor = m_fgColor;
			listView1.BackColor = m_bgColor;
			listView1.Font = listFont;

            ImageList im = new ImageList();
			// Row height follows the small image height, so a blank image 1 pixel wide sets it; at
			// 9 pt this gives 16 pixels (9 × 1.8 = 16.2, truncated).
			im.ImageSize = new System.Drawing.Size(1, (int)(m_listFontSize * 1.8));	// アイテムの高さを調整
			listView1.SmallImageList = im;

            columnDict = new ColumnHeader();
			columnTitle = new ColumnHeader();

			columnDict.Text = "";
			// At 9 pt, title length 3 and scale 1 this is 48 pixels (9 × 1.8 × 3 = 48.6,
			// truncated).
			columnDict.Width = (int)(m_listFontSize * 1.8 * m_titleLen * dpiScale);
			columnTitle.Text = "";
			// The title column takes the remaining width minus a margin of twice the font size,
			// which is 18 pixels at 9 pt and scale 1; SizeChanged repeats this formula.
			columnTitle.Width = listView1.Width - columnDict.Width - (int)(m_listFontSize * 2F * dpiScale);

            ColumnHeader[] colHeaders = new ColumnHeader[] { columnDict, columnTitle };
			listView1.Columns.AddRange(colHeaders);

			// With owner drawing on, every cell is painted by listView1_DrawSubItem.
			listView1.OwnerDraw = true;
        }

		public void SetFont(string _listFontName, float _listFontSize)
		{
            m_listFontName = _listFontName;
			m_listFontSize = _listFontSize;
            
			// This pane owns the font, so the old one is disposed before it is replaced.
			if (listFont != null)
			{
				listFont.Dispose();
				listFont = null;
			}
			listFont = new System.Drawing.Font(m_listFontName, m_listFontSize);
			listView1.Font = listFont;
        }

		public void SetColor(System.Drawing.Color foreColor, System.Drawing.Color backColor)
		{
			m_fgColor = foreColor;
			// The colors are also kept in fields because DrawSubItem builds its text brush from
			// m_fgColor on each paint.
			m_bgColor = backColor;
			listView1.ForeColor = m_fgColor;
			listView1.BackColor = m_bgColor;
        }

		public void AddRange(ListViewItem[] items)
		{
			// Replaces all items at once; BeginUpdate and EndUpdate keep the list from repainting
			// for each item.
			listView1.BeginUpdate();
			listView1.Items.Clear();
			listView1.Items.AddRange(items);
			listView1.EndUpdate();
		}

		public void SelectItem(int pos)
		{
			// A pos at or past the count does nothing; a successful selection also raises
			// SelectListItem through ShowSelectedItem.
			if (listView1.Items.Count > 0 && pos < listView1.Items.Count)
			{
				try
				{
					listView1.Items[pos].Selected = true;
					listView1.Select();	// unselect した時に書かれないので再描画
                    ShowSelectedItem();
                }
				catch (NullReferenceException)
				{}
			}
		}

		public void Clear()
		{
			listView1.Items.Clear();
        }

		public int Count()
		{
			return listView1.Items.Count;
		}

        public int SelectedItem()
		{
			// MultiSelect is off, so at most one index is selected; -1 means none.
			if (listView1.SelectedIndices.Count == 0) return -1;
			return listView1.SelectedIndices[0];
		}

		public string GetText(int idx)
		{
			// Out-of-range indices give an empty string; otherwise this returns the second
			// column's raw text, tags and entities included.
			if (idx < 0 || idx > listView1.Items.Count - 1) return "";
			return listView1.Items[idx].SubItems[1].Text;
        }

		private void ShowSelectedItem()
		{
			if (listView1.SelectedIndices.Count == 0) return;

			int index = listView1.SelectedIndices[0];
			ListViewItem item = listView1.Items[index];

			// Nothing happens if no handler is attached.
			if (SelectListItem != null) SelectListItem(index, item);
		}

		public void CopyListItems()
		{
			// 見出し語のコピー
			System.Windows.Forms.Clipboard.Clear();
			
			// The clipboard is cleared before this check, so an empty list leaves it empty.
			if (listView1.Items.Count == 0) { return; }

			StringBuilder bld = new StringBuilder();
			// 詳細テキスト
			string description;
			for (int i = 0; i < listView1.Items.Count; i++)
			{
				// 辞書ソースを付加
				string dict = listView1.Items[i].Text;
				bld.Append(dict + "\t");

				// 見出しから詳細情報のタグを排除
				description = listView1.Items[i].SubItems[1].Text;
				// The lazy match removes each tag on its own, so "<b>A</b>&amp;B" becomes
				// "A&amp;B", and decoding then gives "A&B". Because tags are removed first,
				// "&lt;b&gt;" is copied as the literal text "<b>".
				string pattern = @"<.*?>";
				string rep = string.Empty;
				string s = System.Text.RegularExpressions.Regex.Replace
					(description, pattern, rep);

				for (int j = 0; j < s.Length; j++)
				{
					char c = s[j];
					// Only &lt;, &gt;, &amp; and decimal &#N; are decoded. Any other '&' is copied
					// as it is.
					if (c == '&')
					{
						if (string.CompareOrdinal(s, j, "&lt;", 0, 4) == 0) { bld.Append('<'); j += 3; continue; }
						if (string.CompareOrdinal(s, j, "&gt;", 0, 4) == 0) { bld.Append('>'); j += 3; continue; }
						if (string.CompareOrdinal(s, j, "&amp;", 0, 5) == 0) { bld.Append('&'); j += 4; continue; }
						if (string.CompareOrdinal(s, j, "&#", 0, 2) == 0)
						{
							int end = s.Substring(j + 2).IndexOf(';');
							// ConvertFromUtf32 returns a surrogate pair for code points above
							// U+FFFF.
							string utf32 = System.Char.ConvertFromUtf32(
								int.Parse(s.Substring(j + 2, end)));
							bld.Append(utf32);
							// This lands j on ';' and the loop's j++ moves past it. For "&#65;",
							// end is 2, j moves 4 ahead, and "A" is appended.
							j += end + 2;
							continue;
						}
					}
					bld.Append(c);
				}
				// Each row is the source text, a tab and the cleaned title, ended by "\n" alone.
				bld.Append("\n");
			}
			System.Windows.Forms.Clipboard.SetText(bld.ToString());
		}

		//	This is to fire SelectListItem
		private void listView1_KeyUp(object sender, KeyEventArgs e)
		{
			// The ListView has already moved the selection when the key is released, so the new
			// item is the one reported.
			if (e.KeyCode == System.Windows.Forms.Keys.Up ||
				e.KeyCode == System.Windows.Forms.Keys.Down)
			{
				this.ShowSelectedItem();
			}
		}
		private void listView1_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				this.ShowSelectedItem();
			}
		}

		private void listView1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (PreviewKeyDown != null)
			{
				PreviewKeyDown(sender, e);
			}
        }

		private void listView1_SizeChanged(object sender, EventArgs e)
		{
			//列は Load で作られるので、それまでは null
			if (columnDict != null)
			{
				// 第二列を埋める
				columnTitle.Width = listView1.Width - columnDict.Width
					- (int)(m_listFontSize * 2F * dpiScale);
			}
		}

		public void SetContextMenuStrip(ContextMenuStrip obj)
		{
            listView1.ContextMenuStrip = obj;
		}

		private void listView1_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
		{
			StringFormat drawFormat = new StringFormat();
			Brush drawBrush;
			// This brush is created and disposed on each call; the system brushes chosen below are
			// shared and are not disposed.
			Brush fg = new SolidBrush(m_fgColor);

			// Selected rows get the system highlight background and text color in both columns;
			// otherwise the title column uses the configured color and the source column gray.
			if (e.Item.Selected)
			{
				// WinFormの選択色は黒になるので
				e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
				drawBrush = SystemBrushes.HighlightText;
			}
			else if (e.ColumnIndex == 1)
			{
				drawBrush = fg;
			}
			else
			{
				drawBrush = Brushes.Gray;
			}

			if (e.ColumnIndex == 1)
			{
				doDrawSubItem(e, drawBrush, drawFormat);
			}
			else
			{
				// The source column is drawn as plain text in the item font, with no tag or entity
				// handling.
				e.Graphics.DrawString(e.SubItem.Text, e.Item.Font, drawBrush, e.Bounds, drawFormat);
			}
			drawFormat.Dispose();
			fg.Dispose();
		}

		//	見出し項目を描画する
		//	brush: 描画する色
		//	drawFormat: 描画の書式
		private void doDrawSubItem(DrawListViewSubItemEventArgs e, Brush brush, StringFormat drawFormat)
		{
			// Plain characters are buffered and drawn in runs. At each '<' the run is flushed and
			// X moves by its measured width minus 2, then the tag is skipped; an <img> tag is
			// drawn by drawGaijiBMP, which returns the width to move by.
			string drawString = e.SubItem.Text + " ";
			StringBuilder bld = new StringBuilder();

			RectangleF rect = e.Bounds;
			// A 1000-pixel layout width keeps DrawString from wrapping a run at the cell width.
			rect.Width = 1000;
			int i;
			int count = 0;
			for (i = 0; i < drawString.Length; i++)
			{
				char c = drawString[i];
				//	外字画像のタグを '<' で判定
				if (c == '<')
				{
					//バッファに入ったテキストは今書かなきゃ
					if (bld.Length > 0)
					{
						e.Graphics.DrawString(bld.ToString(), listFont, brush, rect, drawFormat);
						//次に書き出す場所をずらさなきゃ
						SizeF sz = e.Graphics.MeasureString(bld.ToString(), listFont, 1000, drawFormat);
						rect.X += sz.Width - 2;
						bld.Length = 0;
						bld.Clear();
					}

					int right = drawString.Substring(i).IndexOf('>');
					//画像の箇所を取得して書き出す
					if (drawString.Substring(i, 4).CompareTo("<img") == 0)
					{
						string tag = drawString.Substring(i, right + 1);
						rect.X += drawGaijiBMP(tag, e, rect);
					}
					// This puts i on '>', and the loop's i++ steps past it; tags other than <img>
					// are dropped.
					i += right; //取得したタグの分を足し込む
				}
				else
				{
					if (c == '&')//	HTMLと同じように'&'で始まる場合記号もしくは文字番号
					{
						// Entities are decoded as in CopyListItems; they add to the buffer but not
						// to count.
						if (string.CompareOrdinal(drawString, i, "&lt;", 0, 4) == 0)
						{
							bld.Append('<');	//文字参照の部分は置き換えて出力する
							i += 3;
							continue;
						}
						if (string.CompareOrdinal(drawString, i, "&gt;", 0, 4) == 0)
						{
							bld.Append('>');	//文字参照の部分は置き換えて出力する
							i += 3;
							continue;
						}
						if (string.CompareOrdinal(drawString, i, "&amp;", 0, 5) == 0)
						{
							bld.Append('&');	//文字参照の部分は置き換えて出力する
							i += 4;
							continue;
						}
						if (string.CompareOrdinal(drawString, i, "&#", 0, 2) == 0)
						{
							int end = drawString.Substring(i + 2).IndexOf(';');
							string utf32 = System.Char.ConvertFromUtf32(
								int.Parse(drawString.Substring(i + 2, end)));
							bld.Append(utf32);
							i += end + 2;
							continue;
						}
					}
					bld.Append(c);
					count++;
					// Drawing stops after 65 plain characters, and the buffered run is still drawn
					// below.
					if (count > 64) { break; }
				}
			}
			if (bld.Length > 0)
			{
				e.Graphics.DrawString(bld.ToString(), listFont, brush, rect, drawFormat);
			}
        }

		//	外字画像を描画し、その幅を返す
		private int drawGaijiBMP(string source, DrawListViewSubItemEventArgs e, RectangleF rect)
		{
			int end;
			int height = 0;
			int width = 0;
			//	ソースから画像ファイルへのパスを抜き出す
			string gaijiFile = null;
			// Attributes may come in any order; the scan stops at "/>" and expects each value in
			// double quotes.
			for (int i = 0; i < source.Length; i++)
			{
				if (source.Substring(i, 2).CompareTo("/>") == 0)
				{ break; }
				else if (source.Substring(i, 4).CompareTo("<img") == 0)
				{
					i += 4;
				}
				else if (source.Substring(i, 7).CompareTo("height=") == 0)
				{
					// Skips "height=" and the opening quote (8 characters), then parses the digits
					// up to the closing quote.
					i += 8;
					end = source.Substring(i).IndexOf('"');
					height = Int32.Parse(source.Substring(i, end));
					i += end;
				}
				else if (source.Substring(i, 6).CompareTo("width=") == 0)
				{
					i += 7;
					end = source.Substring(i).IndexOf('"');
					width = Int32.Parse(source.Substring(i, end));
					i += end;
				}
				else if (source.Substring(i, 4).CompareTo("src=") == 0)
				{
					i += 5;
					end = source.Substring(i).IndexOf('"');
					gaijiFile = source.Substring(i + 7, end - 7);   //"file://"
					i += end;
				}
			}
			//	画像を表示する
			if (gaijiFile != null)
			{
				// A file that cannot be opened is skipped, which leaves blank space of the parsed
				// width.
				try
				{
					System.Drawing.Image gaiji = System.Drawing.Image.FromFile(gaijiFile);
					e.Graphics.DrawImage(gaiji, rect.X, rect.Y, width, height);
					gaiji.Dispose();
				}
				catch
				{
					//外字ファイルが開けなかったらスルー
				}
			}
			// The parsed width is returned whether or not drawing succeeded, and it is 0 if the
			// tag has no width attribute.
			return width;
		}

        private double GetDPIScale()
        {
            double dpiScale = 1.0;

            try
            {
                uint dpiX, dpiY;
                ScreenExtensions.GetDpi(Screen.FromControl(this), DpiType.Effective, out dpiX, out dpiY);
                // 96 DPI is the 100% baseline, so 144 DPI gives 1.5; any exception keeps 1.0.
                dpiScale = dpiX / (double)96;
            }
            catch
            {}

            return dpiScale;
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.listView1 = new System.Windows.Forms.ListView();
			this.SuspendLayout();

			// listView1
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.Location = new System.Drawing.Point(0, 0);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(284, 261);
			this.listView1.TabIndex = 0;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.listView1_DrawSubItem);
			this.listView1.SizeChanged += new System.EventHandler(this.listView1_SizeChanged);
			this.listView1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyUp);
			this.listView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listView1_MouseUp);
			this.listView1.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.listView1_PreviewKeyDown);
			// 
			// ListPane
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 261);
			this.Controls.Add(this.listView1);
			this.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.Name = "ListPane";
			this.Text = "ListPane";
			this.Load += new System.EventHandler(this.ListPane_Load);
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Handler type for SelectListItem, which receives the selected index and its item.
		/// </summary>
		public delegate void SelectListItemDelegate(int selectedItem, ListViewItem item);
		public delegate void PreviewKeyDownDelegate(object sender, PreviewKeyDownEventArgs e);
	}
}
