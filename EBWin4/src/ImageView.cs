/*
 * Shows the image at a given path in a scrolling panel, resizes the window to fit it once loaded,
 * and can copy it to the clipboard.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EBWin4
{
    public partial class ImageView : Form
    {
        private string mmPath;
        public ImageView(string _mmPath)
        {
            InitializeComponent();
            // A null or empty path leaves the window blank.
            if (!string.IsNullOrEmpty(_mmPath))
            {
                this.mmPath = _mmPath;
                this.panel1.AutoScroll = true;
                // AutoSize makes the picture box as large as the image, so the panel scrolls when
                // the image is bigger than the window.
                this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
                this.pictureBox1.ImageLocation = mmPath;
            }
        }

        private void pictureBox1_LoadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            Size imagesize = this.pictureBox1.Image.Size;
            // The window size is the image plus fixed margins: a 400 by 300 image gives a 416 by
            // 364 window titled "400Wx300H".
            int width = imagesize.Width + 16;
            int height = imagesize.Height + 38 + 26;
            this.Size = new Size(width, height);
            this.Text = imagesize.Width.ToString() + "Wx" + imagesize.Height.ToString() + "H";
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing is copied while there is no image (no path, or not loaded yet).
            if (pictureBox1.Image != null)
            {
                Clipboard.SetImage(pictureBox1.Image);
            }
        }
    }
}
