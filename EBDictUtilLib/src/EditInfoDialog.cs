/*
 * Dialog that either creates a new user dictionary file or edits the header of an existing one,
 * depending on the flag passed to the constructor. Picking a file fills the form. In new mode the
 * title is the upper-cased file name and the other fields are cleared; in edit mode the fields
 * come from the header read from the file. OK requires a path and a title, then saveDictionary
 * either creates the file or updates its header through the EBLibCLR Dictionary. The three search
 * checkboxes map to bits 1, 4 and 16 of the index mask, both when loading and when saving.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using EBLibCLR;

namespace EBDictUtilLib
{
    public partial class EditInfoDialog : Form
    {
        /// <summary>
        /// Set by the constructor; it chooses the window title, whether the picked file must
        /// already exist, and whether saving creates a file or updates a header.
        /// </summary>
        private bool bNewDict;
        private Dictionary mDictionary;
        /// <summary>
        /// Header fields the dialog does not show, as read from the file picked in edit mode.
        /// </summary>
        private string subtitle = "";
        private string copyright = "";
        private string isbn = "";
        private string productid = "";

        public EditInfoDialog(EBLibCLR.Dictionary pDictionary, bool pNewDict)
        {
            InitializeComponent();
            mDictionary = pDictionary;
            bNewDict = pNewDict;
        }

        private void EditInfoDialog_Load(object sender, EventArgs e)
        {
            if (bNewDict)
            {
                this.Text = "Create New Dictionary";
            }
            else
            {
                this.Text = "Edit Dictionary Info";
            }
        }

        private void EditInfoDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        private void selectFileButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog FileDialog = new OpenFileDialog();
            FileDialog.Filter = "User Dictionary|*.ebd|All Files(*.*)|*.*";
            // A new dictionary may name a file that does not exist yet; in edit mode the file
            // dialog requires an existing file.
            if (bNewDict)
            {
                FileDialog.CheckFileExists = false;
            }
            if (FileDialog.ShowDialog() == DialogResult.OK)
            {
                pathTextBox.Text = FileDialog.FileName;
                if (bNewDict)
                {
                    // For example, picking mydict.ebd gives the title MYDICT.
                    titleTextBox.Text = Path.GetFileNameWithoutExtension(FileDialog.FileName).ToUpper();
                    booksubtitleTextBox.Text = "";
                    editionTextBox.Text = "";
                    seriestitleTextBox.Text = "";
                    bookauthorTextBox.Text = "";
                    pubdateTextBox.Text = "";
                    publisherTextBox.Text = "";
                    textTypeComboBox.SelectedIndex = 0;
                    prefixSearchCheckBox.Checked = false;
                    suffixSearchCheckBox.Checked = false;
                    crosswordSearchCheckBox.Checked = false;
                }
                else
                {
                    string title = "";
                    string booksubtitle = "";
                    string edition = "";
                    string seriestitle = "";
                    string bookauthor = "";
                    string pubdate = "";
                    string publisher = "";
                    int indexmask = 0;
                    int textype = 0;
                    // The file stays open only for the header read, and finally closes it even if
                    // the read throws.
                    mDictionary.SQLOpen(pathTextBox.Text);
                    try
                    {
                        mDictionary.SQLGetHeader(ref title, ref subtitle, ref copyright, ref booksubtitle, ref edition, ref seriestitle, ref bookauthor, ref pubdate, ref publisher, ref isbn, ref productid, ref indexmask, ref textype);
                    }
                    finally
                    {
                        mDictionary.SQLClose();
                    }
                    titleTextBox.Text = title;
                    booksubtitleTextBox.Text = booksubtitle;
                    editionTextBox.Text = edition;
                    seriestitleTextBox.Text = seriestitle;
                    bookauthorTextBox.Text = bookauthor;
                    pubdateTextBox.Text = pubdate;
                    publisherTextBox.Text = publisher;
                    // The stored text type is used directly as the combo-box index.
                    textTypeComboBox.SelectedIndex = textype;
                    prefixSearchCheckBox.Checked = ((indexmask & 1) == 1);
                    suffixSearchCheckBox.Checked = ((indexmask & 4) == 4);
                    crosswordSearchCheckBox.Checked = ((indexmask & 16) == 16);
                }

            }
        }

        /// <summary>
        /// Each failed check shows a message and leaves the dialog open; nothing is saved unless
        /// both the path and the title are non-empty.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            if (pathTextBox.Text.Length == 0)
            {
                MessageBox.Show("The source path is required");
                return;
            }
            if (titleTextBox.Text.Length == 0)
            {
                MessageBox.Show("The title is required");
                return;
            }
            saveDictionary();
            Close();
        }

        /// <summary>
        /// Header fields the dialog does not show are passed as empty strings for a new file and
        /// keep the values read from the header in edit mode. In edit mode the file is opened only
        /// for the update.
        /// </summary>
        private void saveDictionary()
        {
            // For example, checking prefix and crossword gives 1 | 16 = 17.
            int indexmask = 0;
            if (prefixSearchCheckBox.Checked) indexmask |= 1;
            if (suffixSearchCheckBox.Checked) indexmask |= 4;
            if (crosswordSearchCheckBox.Checked) indexmask |= 16;

            int textype = textTypeComboBox.SelectedIndex;

            if (bNewDict)
            {
                mDictionary.CreateUserDictionary(pathTextBox.Text, titleTextBox.Text, "", "", booksubtitleTextBox.Text, editionTextBox.Text, seriestitleTextBox.Text, bookauthorTextBox.Text, pubdateTextBox.Text, publisherTextBox.Text, "", "", indexmask, textype);
            }
            else
            {
                // Opened only around the update, and finally closes it even if the update throws.
                mDictionary.SQLOpen(pathTextBox.Text);
                try
                {
                    mDictionary.SQLUpdateHeader(titleTextBox.Text, subtitle, copyright, booksubtitleTextBox.Text, editionTextBox.Text, seriestitleTextBox.Text, bookauthorTextBox.Text, pubdateTextBox.Text, publisherTextBox.Text, isbn, productid, indexmask, textype);
                }
                finally
                {
                    mDictionary.SQLClose();
                }
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

    }
}
