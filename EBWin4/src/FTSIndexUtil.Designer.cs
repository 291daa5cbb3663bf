namespace EBWin4
{
    partial class FTSIndexUtil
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FTSIndexUtil));
            this.makeIndexButton = new System.Windows.Forms.Button();
            this.dictPathTextBox = new System.Windows.Forms.TextBox();
            this.statusMessage = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            this.deleteIndexButton = new System.Windows.Forms.Button();
            this.trimSymbolCheckBox = new System.Windows.Forms.CheckBox();
            this.includeSpaceCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // makeIndexButton
            // 
            resources.ApplyResources(this.makeIndexButton, "makeIndexButton");
            this.makeIndexButton.Name = "makeIndexButton";
            this.makeIndexButton.UseVisualStyleBackColor = true;
            this.makeIndexButton.Click += new System.EventHandler(this.makeIndexButton_Click);
            // 
            // dictPathTextBox
            // 
            resources.ApplyResources(this.dictPathTextBox, "dictPathTextBox");
            this.dictPathTextBox.Name = "dictPathTextBox";
            // 
            // statusMessage
            // 
            resources.ApplyResources(this.statusMessage, "statusMessage");
            this.statusMessage.Name = "statusMessage";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // deleteIndexButton
            // 
            resources.ApplyResources(this.deleteIndexButton, "deleteIndexButton");
            this.deleteIndexButton.Name = "deleteIndexButton";
            this.deleteIndexButton.UseVisualStyleBackColor = true;
            this.deleteIndexButton.Click += new System.EventHandler(this.deleteIndexButton_Click);
            // 
            // trimSymbolCheckBox
            // 
            resources.ApplyResources(this.trimSymbolCheckBox, "trimSymbolCheckBox");
            this.trimSymbolCheckBox.Name = "trimSymbolCheckBox";
            this.trimSymbolCheckBox.UseVisualStyleBackColor = true;
            // 
            // includeSpaceCheckBox
            // 
            resources.ApplyResources(this.includeSpaceCheckBox, "includeSpaceCheckBox");
            this.includeSpaceCheckBox.Name = "includeSpaceCheckBox";
            this.includeSpaceCheckBox.UseVisualStyleBackColor = true;
            // 
            // FTSIndexUtil
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.includeSpaceCheckBox);
            this.Controls.Add(this.trimSymbolCheckBox);
            this.Controls.Add(this.deleteIndexButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.statusMessage);
            this.Controls.Add(this.dictPathTextBox);
            this.Controls.Add(this.makeIndexButton);
            this.Name = "FTSIndexUtil";
            this.Load += new System.EventHandler(this.FTSIndexUtil_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button makeIndexButton;
        private System.Windows.Forms.TextBox dictPathTextBox;
        private System.Windows.Forms.Label statusMessage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button deleteIndexButton;
        private System.Windows.Forms.CheckBox trimSymbolCheckBox;
        private System.Windows.Forms.CheckBox includeSpaceCheckBox;
    }
}
