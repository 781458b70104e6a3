namespace ralvario
{
    partial class InsertFile
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.fileLabel = new System.Windows.Forms.Label();
            this.fileTextbox = new System.Windows.Forms.TextBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.daysLabel = new System.Windows.Forms.Label();
            this.daysUpDown = new System.Windows.Forms.NumericUpDown();
            this.compressCheckbox = new System.Windows.Forms.CheckBox();
            this.encryptCheckbox = new System.Windows.Forms.CheckBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.passwordTextbox = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.daysUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // fileLabel
            // 
            this.fileLabel.Location = new System.Drawing.Point(12, 15);
            this.fileLabel.Name = "fileLabel";
            this.fileLabel.Size = new System.Drawing.Size(45, 13);
            this.fileLabel.Text = "File:";
            // 
            // fileTextbox
            // 
            this.fileTextbox.Location = new System.Drawing.Point(60, 12);
            this.fileTextbox.Name = "fileTextbox";
            this.fileTextbox.Size = new System.Drawing.Size(264, 20);
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(330, 10);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(75, 23);
            this.browseButton.Text = "Browse...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // daysLabel
            // 
            this.daysLabel.Location = new System.Drawing.Point(12, 45);
            this.daysLabel.Name = "daysLabel";
            this.daysLabel.Size = new System.Drawing.Size(200, 13);
            this.daysLabel.Text = "Link expires after days (0 = never):";
            // 
            // daysUpDown
            // 
            this.daysUpDown.Location = new System.Drawing.Point(220, 43);
            this.daysUpDown.Maximum = new decimal(new int[] { 3650, 0, 0, 0 });
            this.daysUpDown.Name = "daysUpDown";
            this.daysUpDown.Size = new System.Drawing.Size(60, 20);
            this.daysUpDown.Value = new decimal(new int[] { 7, 0, 0, 0 });
            // 
            // compressCheckbox
            // 
            this.compressCheckbox.Location = new System.Drawing.Point(12, 73);
            this.compressCheckbox.Name = "compressCheckbox";
            this.compressCheckbox.Size = new System.Drawing.Size(90, 17);
            this.compressCheckbox.Text = "Compress";
            this.compressCheckbox.UseVisualStyleBackColor = true;
            // 
            // encryptCheckbox
            // 
            this.encryptCheckbox.Location = new System.Drawing.Point(110, 73);
            this.encryptCheckbox.Name = "encryptCheckbox";
            this.encryptCheckbox.Size = new System.Drawing.Size(90, 17);
            this.encryptCheckbox.Text = "Encrypt";
            this.encryptCheckbox.UseVisualStyleBackColor = true;
            // 
            // passwordLabel
            // 
            this.passwordLabel.Location = new System.Drawing.Point(12, 105);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new System.Drawing.Size(60, 13);
            this.passwordLabel.Text = "Password:";
            // 
            // passwordTextbox
            // 
            this.passwordTextbox.Location = new System.Drawing.Point(80, 102);
            this.passwordTextbox.Name = "passwordTextbox";
            this.passwordTextbox.Size = new System.Drawing.Size(200, 20);
            this.passwordTextbox.UseSystemPasswordChar = true;
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(249, 135);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 23);
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(330, 135);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Title = "Choose a file to send via the Cloud";
            // 
            // InsertFile
            // 
            this.AcceptButton = this.okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(417, 170);
            this.Controls.Add(this.fileLabel);
            this.Controls.Add(this.fileTextbox);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.daysLabel);
            this.Controls.Add(this.daysUpDown);
            this.Controls.Add(this.compressCheckbox);
            this.Controls.Add(this.encryptCheckbox);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.passwordTextbox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InsertFile";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Attach File via Cloud";
            ((System.ComponentModel.ISupportInitialize)(this.daysUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label fileLabel;
        private System.Windows.Forms.TextBox fileTextbox;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.Label daysLabel;
        private System.Windows.Forms.NumericUpDown daysUpDown;
        private System.Windows.Forms.CheckBox compressCheckbox;
        private System.Windows.Forms.CheckBox encryptCheckbox;
        private System.Windows.Forms.Label passwordLabel;
        private System.Windows.Forms.TextBox passwordTextbox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
    }
}
