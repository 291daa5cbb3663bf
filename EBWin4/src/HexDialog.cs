/*
 * Shows a hex dump of one block of a dictionary, fetched with HexDump for the given dictionary
 * number and block, and lets the user page through blocks. The << and >> buttons step one block,
 * and typing a number and pressing Enter jumps to it; each path redraws through showDump.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using EBLibCLR;

namespace EBWin4
{
    public partial class HexDialog : Form
    {
        Dictionary mDictionary;
        /// <summary>
        /// m_topblk is the shown block; the back button and the typed entry never set it below 1.
        /// </summary>
        int m_dictNumber, m_topblk;
        public HexDialog(Dictionary pDictionary, int dictNumber, int topblk)
        {
            InitializeComponent();
            // Mono sizes the hosted box to its text (one pixel wide) and not to the designer's width.
            blkTextBox.TextBox.MinimumSize = new System.Drawing.Size(60, 0);
            mDictionary = pDictionary;
            m_dictNumber = dictNumber;
            m_topblk = topblk;
            string dump = mDictionary.HexDump(m_dictNumber, m_topblk);
            showDump(dump);
        }

        private void showDump(string bookinfo)
        {
            // Mono's TextBox throws when its text is replaced while some of it is selected.
            textBox1.Select(0, 0);
            // A null or empty dump clears the box instead of keeping the previous block's text.
            if (bookinfo != null && bookinfo.Length > 0)
            {
                textBox1.Text = bookinfo;
            }
            else
            {
                textBox1.Text = "";
            }
            textBox1.Select(0, 0);
            // The page box is rewritten with the shown block, replacing whatever was typed.
            blkTextBox.Text = m_topblk.ToString();
        }

        private void prevButton_Click(object sender, EventArgs e)
        {
            if (m_topblk > 1)
            {
                m_topblk--;
                string dump = mDictionary.HexDump(m_dictNumber, m_topblk);
                showDump(dump);
            }
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            m_topblk++;
            string dump = mDictionary.HexDump(m_dictNumber, m_topblk);
            showDump(dump);
        }

        private void blkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                int blk;
                // Text that is not a number, or a value of 0 or less, is ignored and left in the
                // box; "12" shows block 12.
                if (int.TryParse(blkTextBox.Text, out blk) && blk > 0)
                {
                    m_topblk = blk;
                    string dump = mDictionary.HexDump(m_dictNumber, m_topblk);
                    showDump(dump);
                }
            }
        }
    }

}
