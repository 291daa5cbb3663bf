/*
 * Edits the list of dictionary groups and the dictionaries of whichever group is shown, working
 * directly on the shared EBLibCLR.Dictionary and Groups objects. The constructor records the group
 * entries so Cancel can re-add them, remembers the caller's group file, and loads profile.ini.
 * Picking another group saves the shown group's file and selects the new one. Finish runs on every
 * close: OK saves the shown group, Cancel restores the group list, and both reselect the caller's
 * group. Short name and vertical settings are written to profile.ini as soon as Set is pressed, so
 * Cancel does not undo them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EBWin4
{
    /// <summary>
    /// Groups (add, rename, remove) and the selected group's dictionaries (add, remove, up, down),
    /// each dictionary's short name and vertical writing (kept in the profile, profile.ini in the
    /// data folder) and its full-text index (FTSIndexUtil). A group's list is written to its
    /// group file when another group is picked and on OK; the caller saves groups.dat on OK.
    /// </summary>
    public class DictionaryDialogBox : Form
    {
        private readonly EBLibCLR.Dictionary mDictionary;
        private readonly Groups m_groups;
        /// <summary>
        /// Group entries as they were when the dialog opened; Finish re-adds them on Cancel.
        /// </summary>
        private readonly List<Groups.GroupItem> m_saved = new List<Groups.GroupItem>();
        /// <summary>
        /// The caller's group file. It cannot be removed, and it is selected again when the dialog
        /// closes.
        /// </summary>
        private readonly string m_currentFile;
        private readonly string m_profilePath;
        private readonly Profile m_profile = new Profile();
        /// <summary>
        /// The group whose dictionaries are currently loaded in mDictionary and listed in dictList.
        /// </summary>
        private string m_loadedFile;

        public readonly ListBox groupList = new ListBox { Location = new Point(12, 28), Size = new Size(180, 250) };
        public readonly TextBox groupTitleTextBox = new TextBox { Location = new Point(12, 284), Width = 180 };
        public readonly ListBox dictList = new ListBox { Location = new Point(210, 28), Size = new Size(300, 250) };
        public readonly TextBox shortNameTextBox = new TextBox { Location = new Point(300, 284), Width = 120 };
        public readonly CheckBox verticalCheckBox = new CheckBox { Text = "Vertical", Location = new Point(430, 284), AutoSize = true };

        public DictionaryDialogBox(EBLibCLR.Dictionary d, int groupNo, Groups groups, string dataPath)
        {
            mDictionary = d;
            m_groups = groups;
            for (int i = 0; i < groups.Count(); i++) m_saved.Add(groups.GetGroupItem(i));
            m_currentFile = m_loadedFile = groups.GetGroupItem(groupNo).filename;
            m_profilePath = Path.Combine(dataPath, "profile.ini");
            m_profile.Load(m_profilePath);

            Text = "Dictionaries";
            ClientSize = new Size(620, 380);
            ShowIcon = false;
            Controls.Add(new Label { Text = "Groups", Location = new Point(12, 8), AutoSize = true });
            Controls.Add(new Label { Text = "Dictionaries", Location = new Point(210, 8), AutoSize = true });
            Controls.Add(new Label { Text = "Short name", Location = new Point(210, 287), AutoSize = true });
            Controls.AddRange(new Control[] { groupList, groupTitleTextBox, dictList, shortNameTextBox, verticalCheckBox });
            AddButton("Add group", 12, 312, AddGroup);
            AddButton("Rename", 100, 312, RenameGroup);
            AddButton("Remove group", 12, 340, RemoveGroup);
            AddButton("Add...", 520, 28, AddDictionary);
            // Remove keeps the same index selected, clamped to the shortened list.
            AddButton("Remove", 520, 58, () => Edit(i => mDictionary.DelDictionary(i), 0));
            // At the top the move is skipped, and the clamp keeps index 0 selected.
            AddButton("Up", 520, 88, () => Edit(i => { if (i > 0) mDictionary.MoveDictionary(i, i - 1); }, -1));
            // At the bottom the move is skipped, and the clamp keeps the last index selected.
            AddButton("Down", 520, 118, () => Edit(i => { if (i < mDictionary.GetDictionaryCount() - 1) mDictionary.MoveDictionary(i, i + 1); }, 1));
            AddButton("Full text...", 520, 148, FullTextIndex);
            AddButton("Set", 520, 282, SetProfile);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(440, 345) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(530, 345) };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;

            // Setting this first selection would reach LoadGroup only after the handler is
            // attached, and LoadGroup would return anyway because that group's file is already
            // loaded.
            FillGroups(groupNo);
            groupTitleTextBox.Text = groups.GetGroupItem(groupNo).title;
            groupList.SelectedIndexChanged += (s, e) => LoadGroup();
            dictList.SelectedIndexChanged += (s, e) => ShowProfile();
            // This runs after the handler is attached, so selecting index 0 calls ShowProfile and
            // fills the short name and vertical fields.
            FillDictionaries(0);
            // Also runs when the close box is used; DialogResult is then Cancel.
            FormClosing += (s, e) => Finish(DialogResult == DialogResult.OK);
        }

        void AddButton(string text, int x, int y, Action click)
        {
            // The button name equals its text; AutoSize lets it grow past the 86-pixel width for
            // longer text.
            var b = new Button { Text = text, Location = new Point(x, y), Width = 86, Name = text, AutoSize = true };
            b.Click += (s, e) => click();
            Controls.Add(b);
        }

        void FillGroups(int select)
        {
            groupList.Items.Clear();
            for (int i = 0; i < m_groups.Count(); i++) groupList.Items.Add(m_groups.GetGroupItem(i).title);
            // An out-of-range index leaves nothing selected.
            if (select >= 0 && select < groupList.Items.Count) groupList.SelectedIndex = select;
        }

        void FillDictionaries(int select)
        {
            dictList.Items.Clear();
            for (int i = 0; i < mDictionary.GetDictionaryCount(); i++) dictList.Items.Add(mDictionary.GetDictionaryName(i));
            if (select >= 0 && select < dictList.Items.Count) dictList.SelectedIndex = select;
        }

        /// <summary>Writes the shown group's list and loads the picked group's.</summary>
        void LoadGroup()
        {
            int g = groupList.SelectedIndex;
            if (g < 0) return;
            string file = m_groups.GetGroupItem(g).filename;
            // Clearing the list in FillGroups gives index -1 and returns above. Reselecting the
            // loaded group stops here, so nothing is saved twice.
            if (file == m_loadedFile) return;
            mDictionary.SaveGroup(m_loadedFile);
            mDictionary.SelectGroup(file, true);
            m_loadedFile = file;
            groupTitleTextBox.Text = m_groups.GetGroupItem(g).title;
            FillDictionaries(0);
        }

        void AddGroup()
        {
            int n = m_groups.Count();
            string file;
            // Starts at the group count and counts up past names in use. Example: with three
            // groups using EBPOCKET0 to 3, k = 3 is taken, so the new file is EBPOCKET4.
            for (int k = n; ; k++)
            {
                file = "EBPOCKET" + k + ".GRP";
                bool used = false;
                for (int i = 0; i < n; i++) used |= m_groups.GetGroupItem(i).filename == file;
                if (!used) break;
            }
            // An empty title box gives "Group" plus the new count, e.g. "Group3" when two groups
            // exist.
            string title = groupTitleTextBox.Text.Trim().Length > 0 ? groupTitleTextBox.Text.Trim() : "Group" + (n + 1);
            m_groups.Add(file, title);
            // Selecting the new group runs LoadGroup, which saves the shown group and selects the
            // new file.
            FillGroups(n);
        }

        void RenameGroup()
        {
            int g = groupList.SelectedIndex;
            string title = groupTitleTextBox.Text.Trim();
            if (g < 0 || title.Length == 0) return;
            // Only the title changes; the group keeps its file.
            m_groups.Replace(g, m_groups.GetGroupItem(g).filename, title);
            FillGroups(g);
        }

        void RemoveGroup()
        {
            int g = groupList.SelectedIndex;
            // Refuses when nothing is selected, when only one group is left, or when the group is
            // the caller's.
            if (g < 0 || m_groups.Count() <= 1 || m_groups.GetGroupItem(g).filename == m_currentFile) return;
            // Saves the shown group's edits before its entry can disappear.
            mDictionary.SaveGroup(m_loadedFile);
            m_groups.Remove(g);
            // Goes back to the caller's group, since the removed group may have been the one
            // shown.
            mDictionary.SelectGroup(m_currentFile, true);
            m_loadedFile = m_currentFile;
            // Selecting index 0 runs LoadGroup, which switches to group 0 when that is not the
            // caller's group.
            FillGroups(0);
            FillDictionaries(0);
        }

        void AddDictionary()
        {
            using (var ofd = new OpenFileDialog { Filter = "CATALOG(S)|CATALOG*;*.dic;*.idx;*.ebd;*.ifo;*.mdx|All files (*.*)|*.*" })
            {
                if (ofd.ShowDialog(this) != DialogResult.OK) return;
                int before = mDictionary.GetDictionaryCount();
                mDictionary.AddCatalog(ofd.FileName);
                // Selects the index equal to the old count. If nothing was added, that index is
                // out of range and nothing is selected.
                FillDictionaries(before);
            }
        }

        void Edit(Action<int> edit, int move)
        {
            int i = dictList.SelectedIndex;
            if (i < 0) return;
            edit(i);
            // Clamps the new selection to the list. Example: removing the last of three entries
            // gives min(2, 1) = 1. When the list becomes empty, the bound is -1 and nothing is
            // selected.
            FillDictionaries(Math.Min(Math.Max(i + move, 0), mDictionary.GetDictionaryCount() - 1));
        }

        /// <summary>
        /// Profile sections are keyed by the dictionary's directory name. A created section gets
        /// the bracketed dictionary name and its directory, but it is stored only through Replace
        /// in SetProfile.
        /// </summary>
        Dictionary<string, string> Section(int i, bool create)
        {
            string dir = mDictionary.GetDirName(i);
            var sec = m_profile.Find(dir);
            if (sec == null && create)
                sec = new Dictionary<string, string> { { "NAME", "[" + mDictionary.GetDictionaryName(i) + "]" }, { "DICT", dir } };
            return sec;
        }

        void ShowProfile()
        {
            int i = dictList.SelectedIndex;
            var sec = i < 0 ? null : Section(i, false);
            shortNameTextBox.Text = sec != null && sec.TryGetValue("SHORTNAME", out string s) ? s : "";
            // A missing section or key shows an empty short name; vertical is checked only for the
            // value "1".
            verticalCheckBox.Checked = sec != null && sec.TryGetValue("VERTICAL", out string v) && v == "1";
        }

        void SetProfile()
        {
            int i = dictList.SelectedIndex;
            if (i < 0) return;
            var sec = Section(i, true);
            sec["SHORTNAME"] = shortNameTextBox.Text.Trim();
            sec["VERTICAL"] = verticalCheckBox.Checked ? "1" : "0";
            // Stores the section, writes profile.ini, then has the library reread the profile so
            // the change shows at once.
            m_profile.Replace(sec);
            m_profile.Save(m_profilePath);
            mDictionary.ReloadProfile();
        }

        void FullTextIndex()
        {
            int i = dictList.SelectedIndex;
            if (i < 0) return;
            using (var dlg = new FTSIndexUtil(mDictionary, mDictionary.GetCatalog(i), mDictionary.GetDictionaryName(i), mDictionary.HaveSearchMethod(i, 10)))
                dlg.ShowDialog(this);
        }

        /// <summary>OK writes the shown group's list; Cancel puts the groups back. Either way the
        /// caller's group is loaded again.</summary>
        void Finish(bool ok)
        {
            // On Cancel the shown group's dictionary edits are not saved.
            if (ok) mDictionary.SaveGroup(m_loadedFile);
            else
            {
                m_groups.Clear();
                foreach (var g in m_saved) m_groups.Add(g.filename, g.title);
            }
            // Always ends with the caller's group selected, whichever group was shown last.
            mDictionary.SelectGroup(m_currentFile, true);
        }
    }
}
