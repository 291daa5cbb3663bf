/*
 * Hosts a ComplexSearchDialog inside a dockable tab and replaces it on each prepareDialog call.
 * The dialog's RefreshEvent is forwarded to the pane's own subscribers.
 */
using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace EBWin4
{
    /// <summary>The docked form of the multi-search dialog.</summary>
    public class ComplexSearchPane : DockContent
    {
        private ComplexSearchDialog dialog;

        public event ComplexSearchDialog.RefreshEventHandler RefreshEvent;

        public ComplexSearchPane()
        {
            TabText = "Multi search";
            Text = TabText;
            HideOnClose = true;
        }

        /// <summary>
        /// The persist string is only the type name and carries no per-instance data.
        /// </summary>
        protected override string GetPersistString() => GetType().ToString();

        public void prepareDialog(EBLibCLR.Dictionary d, int maxHit, double dpiScale)
        {
            // The previous dialog is disposed first, so the pane hosts at most one.
            Clear();
            // TopLevel false lets a Form be added as a child control and fill the pane.
            dialog = new ComplexSearchDialog(d, maxHit, dpiScale)
            {
                TopLevel = false, FormBorderStyle = FormBorderStyle.None, Dock = DockStyle.Fill
            };
            // Subscribers attach to the pane, not the dialog, so they keep receiving events when
            // the dialog is replaced.
            dialog.RefreshEvent += (s, e) => RefreshEvent?.Invoke(s, e);
            Controls.Add(dialog);
            dialog.Show();
        }

        public void Clear()
        {
            if (dialog == null) return;
            Controls.Remove(dialog);
            dialog.Dispose();
            dialog = null;
        }
    }
}
