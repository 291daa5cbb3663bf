/*
 * Plays one media file in a Windows Media Player control that fills the form. A non-empty path
 * becomes the player's URL with autoStart on, while a null or empty path leaves the player with no
 * media.
 */
namespace EBWin4
{
	public class MediaDialog : System.Windows.Forms.Form 
	{
		private System.ComponentModel.IContainer components;
		private AxWMPLib.AxWindowsMediaPlayer axWindowsMediaPlayer1;

		private string mmPath;

		public MediaDialog(string _mmPath)
		{
			InitializeComponent();

			if (!string.IsNullOrEmpty(_mmPath))
			{
				mmPath = _mmPath;

				axWindowsMediaPlayer1.URL = mmPath;
				axWindowsMediaPlayer1.settings.autoStart = true;
			}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(global::EBWin4.MediaDialog));
			this.axWindowsMediaPlayer1 = new AxWMPLib.AxWindowsMediaPlayer();
			((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).BeginInit();
			this.SuspendLayout();
			// 
			// axWindowsMediaPlayer1
			// 
			this.axWindowsMediaPlayer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axWindowsMediaPlayer1.Enabled = true;
			this.axWindowsMediaPlayer1.Location = new System.Drawing.Point(0, 0);
			this.axWindowsMediaPlayer1.Name = "axWindowsMediaPlayer1";
			this.axWindowsMediaPlayer1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWindowsMediaPlayer1.OcxState")));
			this.axWindowsMediaPlayer1.Size = new System.Drawing.Size(284, 262);
			this.axWindowsMediaPlayer1.TabIndex = 3;
			// 
			// MediaDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 262);
			this.Controls.Add(this.axWindowsMediaPlayer1);
			this.Name = "MediaDialog";
			this.ShowIcon = false;
			this.Text = "Media";
			((System.ComponentModel.ISupportInitialize)(this.axWindowsMediaPlayer1)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
