namespace EBDictUtilLib
{
    partial class EditInfoDialog
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditInfoDialog));
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.crosswordSearchCheckBox = new System.Windows.Forms.CheckBox();
            this.suffixSearchCheckBox = new System.Windows.Forms.CheckBox();
            this.prefixSearchCheckBox = new System.Windows.Forms.CheckBox();
            this.textTypeComboBox = new System.Windows.Forms.ComboBox();
            this.selectFileButton = new System.Windows.Forms.Button();
            this.pathTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.CancelButton = new System.Windows.Forms.Button();
            this.OkButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.titleTextBox = new System.Windows.Forms.TextBox();
            this.booksubtitleTextBox = new System.Windows.Forms.TextBox();
            this.editionTextBox = new System.Windows.Forms.TextBox();
            this.seriestitleTextBox = new System.Windows.Forms.TextBox();
            this.bookauthorTextBox = new System.Windows.Forms.TextBox();
            this.pubdateTextBox = new System.Windows.Forms.TextBox();
            this.publisherTextBox = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // crosswordSearchCheckBox
            // 
            resources.ApplyResources(this.crosswordSearchCheckBox, "crosswordSearchCheckBox");
            this.crosswordSearchCheckBox.Name = "crosswordSearchCheckBox";
            this.crosswordSearchCheckBox.UseVisualStyleBackColor = true;
            // 
            // suffixSearchCheckBox
            // 
            resources.ApplyResources(this.suffixSearchCheckBox, "suffixSearchCheckBox");
            this.suffixSearchCheckBox.Name = "suffixSearchCheckBox";
            this.suffixSearchCheckBox.UseVisualStyleBackColor = true;
            // 
            // prefixSearchCheckBox
            // 
            resources.ApplyResources(this.prefixSearchCheckBox, "prefixSearchCheckBox");
            this.prefixSearchCheckBox.Name = "prefixSearchCheckBox";
            this.prefixSearchCheckBox.UseVisualStyleBackColor = true;
            // 
            // textTypeComboBox
            // 
            this.textTypeComboBox.FormattingEnabled = true;
            this.textTypeComboBox.Items.AddRange(new object[] {
            resources.GetString("textTypeComboBox.Items"),
            resources.GetString("textTypeComboBox.Items1")});
            resources.ApplyResources(this.textTypeComboBox, "textTypeComboBox");
            this.textTypeComboBox.Name = "textTypeComboBox";
            // 
            // selectFileButton
            // 
            resources.ApplyResources(this.selectFileButton, "selectFileButton");
            this.selectFileButton.Name = "selectFileButton";
            this.selectFileButton.UseVisualStyleBackColor = true;
            this.selectFileButton.Click += new System.EventHandler(this.selectFileButton_Click);
            // 
            // pathTextBox
            // 
            resources.ApplyResources(this.pathTextBox, "pathTextBox");
            this.pathTextBox.Name = "pathTextBox";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // CancelButton
            // 
            resources.ApplyResources(this.CancelButton, "CancelButton");
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // OkButton
            // 
            resources.ApplyResources(this.OkButton, "OkButton");
            this.OkButton.Name = "OkButton";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // titleTextBox
            // 
            resources.ApplyResources(this.titleTextBox, "titleTextBox");
            this.titleTextBox.Name = "titleTextBox";
            // 
            // booksubtitleTextBox
            // 
            resources.ApplyResources(this.booksubtitleTextBox, "booksubtitleTextBox");
            this.booksubtitleTextBox.Name = "booksubtitleTextBox";
            // 
            // editionTextBox
            // 
            resources.ApplyResources(this.editionTextBox, "editionTextBox");
            this.editionTextBox.Name = "editionTextBox";
            // 
            // seriestitleTextBox
            // 
            resources.ApplyResources(this.seriestitleTextBox, "seriestitleTextBox");
            this.seriestitleTextBox.Name = "seriestitleTextBox";
            // 
            // bookauthorTextBox
            // 
            resources.ApplyResources(this.bookauthorTextBox, "bookauthorTextBox");
            this.bookauthorTextBox.Name = "bookauthorTextBox";
            // 
            // pubdateTextBox
            // 
            resources.ApplyResources(this.pubdateTextBox, "pubdateTextBox");
            this.pubdateTextBox.Name = "pubdateTextBox";
            // 
            // publisherTextBox
            // 
            resources.ApplyResources(this.publisherTextBox, "publisherTextBox");
            this.publisherTextBox.Name = "publisherTextBox";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // EditInfoDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.publisherTextBox);
            this.Controls.Add(this.pubdateTextBox);
            this.Controls.Add(this.bookauthorTextBox);
            this.Controls.Add(this.seriestitleTextBox);
            this.Controls.Add(this.editionTextBox);
            this.Controls.Add(this.booksubtitleTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.crosswordSearchCheckBox);
            this.Controls.Add(this.suffixSearchCheckBox);
            this.Controls.Add(this.prefixSearchCheckBox);
            this.Controls.Add(this.textTypeComboBox);
            this.Controls.Add(this.selectFileButton);
            this.Controls.Add(this.pathTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.titleTextBox);
            this.Name = "EditInfoDialog";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EditInfoDialog_FormClosed);
            this.Load += new System.EventHandler(this.EditInfoDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox crosswordSearchCheckBox;
        private System.Windows.Forms.CheckBox suffixSearchCheckBox;
        private System.Windows.Forms.CheckBox prefixSearchCheckBox;
        private System.Windows.Forms.ComboBox textTypeComboBox;
        private System.Windows.Forms.Button selectFileButton;
        private System.Windows.Forms.TextBox pathTextBox;
        private System.Windows.Forms.Label label2;
        private new System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox titleTextBox;
        private System.Windows.Forms.TextBox booksubtitleTextBox;
        private System.Windows.Forms.TextBox editionTextBox;
        private System.Windows.Forms.TextBox seriestitleTextBox;
        private System.Windows.Forms.TextBox bookauthorTextBox;
        private System.Windows.Forms.TextBox pubdateTextBox;
        private System.Windows.Forms.TextBox publisherTextBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
    }
}
