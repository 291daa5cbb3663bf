/*
 * Runs a dialog that builds or deletes a full-text search index for one dictionary data path
 * through the Dictionary object. The make button starts a BackgroundWorker that calls fts_prepare,
 * fts_makeIndex and fts_finish in that order, then hands the result to the UI thread with Invoke.
 * Meanwhile a 200 ms DispatcherTimer polls fts_getPercent for progress, and g_working lets the
 * cancel button abort the build instead of closing the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using EBLibCLR;

namespace EBWin4
{
    public partial class FTSIndexUtil : Form
    {
        private delegate void ShowResultDelegate();

        Dictionary mDictionary;
        readonly string m_strDataPath;
        private BackgroundWorker g_makeIndexWorker;

        /// <summary>
        /// Created on the UI thread, so its ticks run there and may set the label directly.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer g_echoTimer = new System.Windows.Threading.DispatcherTimer();
        private bool g_haveFTS;
        /// <summary>
        /// Return code of fts_makeIndex; zero counts as success and anything else as failure.
        /// </summary>
        private int g_result;
        private bool g_working;
        /// <summary>
        /// haveFTS says whether an index already exists; it only decides which of the make and
        /// delete buttons the Load handler enables.
        /// </summary>
        public FTSIndexUtil(Dictionary dictionary, string path, string title, bool haveFTS)
        {
            InitializeComponent();
            dictPathTextBox.ReadOnly = true;
            mDictionary = dictionary;
            m_strDataPath = path;
            g_haveFTS = haveFTS;
            g_working = false;
            dictPathTextBox.Text = m_strDataPath;
            Text = title;
            g_makeIndexWorker = new BackgroundWorker();
            g_makeIndexWorker.DoWork +=
                new DoWorkEventHandler(DoMakeIndexAsync);
            g_echoTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            g_echoTimer.Tick += new EventHandler(echoCallback);
        }

        private void makeIndexButton_Click(object sender, EventArgs e)
        {
            g_result = 0;
            // Result and progress polling are reset before the worker starts; the button stays
            // disabled until the finish handler runs.
            g_echoTimer.Start();
            g_makeIndexWorker.RunWorkerAsync();
            makeIndexButton.Enabled = false;
        }
        private void DoMakeIndexAsync(object sender, DoWorkEventArgs e)
        {
            g_working = true;
            // Bit flags for fts_makeIndex: 1 trims symbols and 2 includes spaces, so both boxes
            // checked gives 3 and neither gives 0.
            int flatten = 0;
            if (trimSymbolCheckBox.Checked)
                flatten |= 1;
            if (includeSpaceCheckBox.Checked)
                flatten |= 2;
            mDictionary.fts_prepare();
            g_result = mDictionary.fts_makeIndex(m_strDataPath, "", flatten);
            mDictionary.fts_finish();
            // Invoke blocks until DoMakeIndexAsync_finish has run on the UI thread, so the result
            // is shown before g_working is cleared here.
            Invoke(new ShowResultDelegate(DoMakeIndexAsync_finish));
            g_working = false;
        }

        void DoMakeIndexAsync_finish()
        {
            g_echoTimer.Stop();
            makeIndexButton.Enabled = true;
            if (g_result != 0)
            {
                statusMessage.Text = "can't create fts index";
                // A failed build removes whatever index sits under the data path's directory.
                string path = System.IO.Path.GetDirectoryName(m_strDataPath);
                mDictionary.fts_removeIndex(path);
            }
            else
            {
                deleteIndexButton.Enabled = true;
                makeIndexButton.Enabled = false;
                statusMessage.Text = "fts index created successfully";
                OpenFolder();
            }
            g_working = false;
        }

        private void echoCallback(object sender, EventArgs e)
        {
            int rc = mDictionary.fts_getPercent();
            // Negative readings are skipped, leaving the last percentage on screen.
            if (rc >= 0)
            {
                statusMessage.Text = rc.ToString() + "%";
            }
        }
        private void deleteIndexButton_Click(object sender, EventArgs e)
        {
            string path = System.IO.Path.GetDirectoryName(m_strDataPath);
            mDictionary.fts_removeIndex(path);
            deleteIndexButton.Enabled = false;
            makeIndexButton.Enabled = true;
            OpenFolder();
        }
        /// <summary>Shows the index's folder in Explorer, where there is one.</summary>
        private void OpenFolder()
        {
            try
            {
                Process.Start("EXPLORER.EXE", System.IO.Path.GetDirectoryName(m_strDataPath));
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // While a build runs, the dialog stays open and only fts_abort is called.
            if (g_working)
                mDictionary.fts_abort();
            else
                Close();
        }

        private void FTSIndexUtil_Load(object sender, EventArgs e)
        {
            if (g_haveFTS)
            {
                deleteIndexButton.Enabled = true;
                makeIndexButton.Enabled = false;
            }
            else
            {
                deleteIndexButton.Enabled = false;
                makeIndexButton.Enabled = true;
            }
        }
    }
}
