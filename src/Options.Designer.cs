namespace ralvario
{
    partial class Options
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.s3configGroup = new System.Windows.Forms.GroupBox();
            this.euCheckbox = new System.Windows.Forms.CheckBox();
            this.bucketTextbox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.AWSSecretKeyTextbox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.AWSAccessKeyTextbox = new System.Windows.Forms.TextBox();
            this.ndconfigGroup = new System.Windows.Forms.GroupBox();
            this.ndpathTextbox = new System.Windows.Forms.TextBox();
            this.ndpathLabel = new System.Windows.Forms.Label();
            this.browsendButton = new System.Windows.Forms.Button();
            this.enterpriseGroup = new System.Windows.Forms.GroupBox();
            this.encryptCheckbox = new System.Windows.Forms.CheckBox();
            this.encryptKeyTextbox = new System.Windows.Forms.TextBox();
            this.encryptkeyLabel = new System.Windows.Forms.Label();
            this.randomkeyCheckbox = new System.Windows.Forms.CheckBox();
            this.compressCheckbox = new System.Windows.Forms.CheckBox();
            this.autoDetachCheckbox = new System.Windows.Forms.CheckBox();
            this.localcacheLabel = new System.Windows.Forms.Label();
            this.localcacheTextbox = new System.Windows.Forms.TextBox();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.browseLocalCacheButton = new System.Windows.Forms.Button();
            this.detachEmbeddedCheckbox = new System.Windows.Forms.CheckBox();
            this.folderBrowserDialog2 = new System.Windows.Forms.FolderBrowserDialog();
            this.AboutBtn = new System.Windows.Forms.Button();
            this.HelpBtn = new System.Windows.Forms.Button();
            this.RegisterBtn = new System.Windows.Forms.Button();
            this.cloudComboBox = new System.Windows.Forms.ComboBox();
            this.azureconfigGroup = new System.Windows.Forms.GroupBox();
            this.azureContainerTextbox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.azureKeyTextbox = new System.Windows.Forms.TextBox();
            this.azureKeyLabel = new System.Windows.Forms.Label();
            this.azureAccountLabel = new System.Windows.Forms.Label();
            this.azureAccountTextbox = new System.Windows.Forms.TextBox();
            this.subDirPathTextbox = new System.Windows.Forms.TextBox();
            this.subDirPathLabel = new System.Windows.Forms.Label();
            this.sizeTextbox = new System.Windows.Forms.TextBox();
            this.sizeLabel = new System.Windows.Forms.Label();
            this.sizeLabel1 = new System.Windows.Forms.Label();
            this.subDirPathButton = new System.Windows.Forms.Button();
            this.s3configGroup.SuspendLayout();
            this.ndconfigGroup.SuspendLayout();
            this.enterpriseGroup.SuspendLayout();
            this.azureconfigGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // s3configGroup
            // 
            this.s3configGroup.Controls.Add(this.euCheckbox);
            this.s3configGroup.Controls.Add(this.bucketTextbox);
            this.s3configGroup.Controls.Add(this.label6);
            this.s3configGroup.Controls.Add(this.AWSSecretKeyTextbox);
            this.s3configGroup.Controls.Add(this.label2);
            this.s3configGroup.Controls.Add(this.label1);
            this.s3configGroup.Controls.Add(this.AWSAccessKeyTextbox);
            this.s3configGroup.Location = new System.Drawing.Point(11, 28);
            this.s3configGroup.Name = "s3configGroup";
            this.s3configGroup.Size = new System.Drawing.Size(298, 87);
            this.s3configGroup.TabIndex = 3;
            this.s3configGroup.TabStop = false;
            this.s3configGroup.Text = "Amazon S3 Configuration";
            // 
            // euCheckbox
            // 
            this.euCheckbox.AutoSize = true;
            this.euCheckbox.Location = new System.Drawing.Point(247, 62);
            this.euCheckbox.Name = "euCheckbox";
            this.euCheckbox.Size = new System.Drawing.Size(41, 17);
            this.euCheckbox.TabIndex = 17;
            this.euCheckbox.Text = "EU";
            this.euCheckbox.UseVisualStyleBackColor = true;
            this.euCheckbox.CheckedChanged += new System.EventHandler(this.Changed);
            // 
            // bucketTextbox
            // 
            this.bucketTextbox.Location = new System.Drawing.Point(126, 60);
            this.bucketTextbox.Name = "bucketTextbox";
            this.bucketTextbox.Size = new System.Drawing.Size(115, 20);
            this.bucketTextbox.TabIndex = 13;
            this.bucketTextbox.TextChanged += new System.EventHandler(this.Changed);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(2, 63);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(84, 13);
            this.label6.TabIndex = 12;
            this.label6.Text = "AWS S3 bucket";
            // 
            // AWSSecretKeyTextbox
            // 
            this.AWSSecretKeyTextbox.Location = new System.Drawing.Point(126, 38);
            this.AWSSecretKeyTextbox.Name = "AWSSecretKeyTextbox";
            this.AWSSecretKeyTextbox.Size = new System.Drawing.Size(165, 20);
            this.AWSSecretKeyTextbox.TabIndex = 3;
            this.AWSSecretKeyTextbox.TextChanged += new System.EventHandler(this.Changed);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(2, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(125, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "AWS Secret Access Key";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(2, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(105, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "AWS Access Key ID";
            // 
            // AWSAccessKeyTextbox
            // 
            this.AWSAccessKeyTextbox.Location = new System.Drawing.Point(126, 16);
            this.AWSAccessKeyTextbox.Name = "AWSAccessKeyTextbox";
            this.AWSAccessKeyTextbox.Size = new System.Drawing.Size(165, 20);
            this.AWSAccessKeyTextbox.TabIndex = 0;
            this.AWSAccessKeyTextbox.TextChanged += new System.EventHandler(this.Changed);
            // 
            // ndconfigGroup
            // 
            this.ndconfigGroup.Controls.Add(this.ndpathTextbox);
            this.ndconfigGroup.Controls.Add(this.ndpathLabel);
            this.ndconfigGroup.Controls.Add(this.browsendButton);
            this.ndconfigGroup.Location = new System.Drawing.Point(11, 28);
            this.ndconfigGroup.Name = "ndconfigGroup";
            this.ndconfigGroup.Size = new System.Drawing.Size(297, 51);
            this.ndconfigGroup.TabIndex = 26;
            this.ndconfigGroup.TabStop = false;
            this.ndconfigGroup.Text = "Network Drive Configuration";
            // 
            // ndpathTextbox
            // 
            this.ndpathTextbox.Location = new System.Drawing.Point(56, 18);
            this.ndpathTextbox.Name = "ndpathTextbox";
            this.ndpathTextbox.Size = new System.Drawing.Size(151, 20);
            this.ndpathTextbox.TabIndex = 18;
            this.ndpathTextbox.TextChanged += new System.EventHandler(this.Changed);
            // 
            // ndpathLabel
            // 
            this.ndpathLabel.AutoSize = true;
            this.ndpathLabel.Location = new System.Drawing.Point(7, 21);
            this.ndpathLabel.Name = "ndpathLabel";
            this.ndpathLabel.Size = new System.Drawing.Size(47, 13);
            this.ndpathLabel.TabIndex = 17;
            this.ndpathLabel.Text = "ND path";
            // 
            // browsendButton
            // 
            this.browsendButton.Location = new System.Drawing.Point(213, 16);
            this.browsendButton.Name = "browsendButton";
            this.browsendButton.Size = new System.Drawing.Size(75, 23);
            this.browsendButton.TabIndex = 19;
            this.browsendButton.Text = "Browse...";
            this.browsendButton.UseVisualStyleBackColor = true;
            this.browsendButton.Click += new System.EventHandler(this.browseND_Click);
            // 
            // enterpriseGroup
            // 
            this.enterpriseGroup.Controls.Add(this.encryptCheckbox);
            this.enterpriseGroup.Controls.Add(this.encryptKeyTextbox);
            this.enterpriseGroup.Controls.Add(this.encryptkeyLabel);
            this.enterpriseGroup.Controls.Add(this.randomkeyCheckbox);
            this.enterpriseGroup.Controls.Add(this.compressCheckbox);
            this.enterpriseGroup.Location = new System.Drawing.Point(11, 252);
            this.enterpriseGroup.Name = "enterpriseGroup";
            this.enterpriseGroup.Size = new System.Drawing.Size(297, 102);
            this.enterpriseGroup.TabIndex = 16;
            this.enterpriseGroup.TabStop = false;
            this.enterpriseGroup.Text = "Enterprise edition features";
            // 
            // encryptCheckbox
            // 
            this.encryptCheckbox.AutoSize = true;
            this.encryptCheckbox.Location = new System.Drawing.Point(12, 17);
            this.encryptCheckbox.Name = "encryptCheckbox";
            this.encryptCheckbox.Size = new System.Drawing.Size(62, 17);
            this.encryptCheckbox.TabIndex = 5;
            this.encryptCheckbox.Text = "Encrypt";
            this.encryptCheckbox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.encryptCheckbox.UseVisualStyleBackColor = true;
            this.encryptCheckbox.CheckedChanged += new System.EventHandler(this.cloud_SelectionChanged);
            // 
            // encryptKeyTextbox
            // 
            this.encryptKeyTextbox.Font = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.encryptKeyTextbox.Location = new System.Drawing.Point(139, 36);
            this.encryptKeyTextbox.MaxLength = 20;
            this.encryptKeyTextbox.Name = "encryptKeyTextbox";
            this.encryptKeyTextbox.Size = new System.Drawing.Size(145, 22);
            this.encryptKeyTextbox.TabIndex = 8;
            this.encryptKeyTextbox.TextChanged += new System.EventHandler(this.Changed);
            // 
            // encryptkeyLabel
            // 
            this.encryptkeyLabel.AutoSize = true;
            this.encryptkeyLabel.Location = new System.Drawing.Point(28, 39);
            this.encryptkeyLabel.Name = "encryptkeyLabel";
            this.encryptkeyLabel.Size = new System.Drawing.Size(105, 13);
            this.encryptkeyLabel.TabIndex = 7;
            this.encryptkeyLabel.Text = "Encryption password";
            // 
            // randomkeyCheckbox
            // 
            this.randomkeyCheckbox.AutoSize = true;
            this.randomkeyCheckbox.Location = new System.Drawing.Point(31, 60);
            this.randomkeyCheckbox.Name = "randomkeyCheckbox";
            this.randomkeyCheckbox.Size = new System.Drawing.Size(212, 17);
            this.randomkeyCheckbox.TabIndex = 9;
            this.randomkeyCheckbox.Text = "Random password on each attachment";
            this.randomkeyCheckbox.UseVisualStyleBackColor = true;
            this.randomkeyCheckbox.CheckedChanged += new System.EventHandler(this.cloud_SelectionChanged);
            // 
            // compressCheckbox
            // 
            this.compressCheckbox.AutoSize = true;
            this.compressCheckbox.Location = new System.Drawing.Point(12, 81);
            this.compressCheckbox.Name = "compressCheckbox";
            this.compressCheckbox.Size = new System.Drawing.Size(72, 17);
            this.compressCheckbox.TabIndex = 6;
            this.compressCheckbox.Text = "Compress";
            this.compressCheckbox.UseVisualStyleBackColor = true;
            this.compressCheckbox.CheckedChanged += new System.EventHandler(this.Changed);
            // 
            // autoDetachCheckbox
            // 
            this.autoDetachCheckbox.AutoSize = true;
            this.autoDetachCheckbox.Location = new System.Drawing.Point(12, 145);
            this.autoDetachCheckbox.Name = "autoDetachCheckbox";
            this.autoDetachCheckbox.Size = new System.Drawing.Size(154, 17);
            this.autoDetachCheckbox.TabIndex = 4;
            this.autoDetachCheckbox.Text = "Auto detach on new emails";
            this.autoDetachCheckbox.UseVisualStyleBackColor = true;
            this.autoDetachCheckbox.CheckedChanged += new System.EventHandler(this.Changed);
            // 
            // localcacheLabel
            // 
            this.localcacheLabel.AutoSize = true;
            this.localcacheLabel.Location = new System.Drawing.Point(9, 186);
            this.localcacheLabel.Name = "localcacheLabel";
            this.localcacheLabel.Size = new System.Drawing.Size(66, 13);
            this.localcacheLabel.TabIndex = 4;
            this.localcacheLabel.Text = "Local cache";
            // 
            // localcacheTextbox
            // 
            this.localcacheTextbox.Location = new System.Drawing.Point(94, 182);
            this.localcacheTextbox.Name = "localcacheTextbox";
            this.localcacheTextbox.Size = new System.Drawing.Size(133, 20);
            this.localcacheTextbox.TabIndex = 5;
            this.localcacheTextbox.TextChanged += new System.EventHandler(this.Changed);
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.Description = "Select the path to store the attachments permanently on the Network Drive";
            this.folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // browseLocalCacheButton
            // 
            this.browseLocalCacheButton.Location = new System.Drawing.Point(233, 180);
            this.browseLocalCacheButton.Name = "browseLocalCacheButton";
            this.browseLocalCacheButton.Size = new System.Drawing.Size(75, 23);
            this.browseLocalCacheButton.TabIndex = 6;
            this.browseLocalCacheButton.Text = "Browse...";
            this.browseLocalCacheButton.UseVisualStyleBackColor = true;
            this.browseLocalCacheButton.Click += new System.EventHandler(this.browseLocalDir_Click);
            // 
            // detachEmbeddedCheckbox
            // 
            this.detachEmbeddedCheckbox.AutoSize = true;
            this.detachEmbeddedCheckbox.Location = new System.Drawing.Point(12, 162);
            this.detachEmbeddedCheckbox.Name = "detachEmbeddedCheckbox";
            this.detachEmbeddedCheckbox.Size = new System.Drawing.Size(287, 17);
            this.detachEmbeddedCheckbox.TabIndex = 20;
            this.detachEmbeddedCheckbox.Text = "Detach embedded images (no encryption/compression)";
            this.detachEmbeddedCheckbox.UseVisualStyleBackColor = true;
            this.detachEmbeddedCheckbox.CheckedChanged += new System.EventHandler(this.Changed);
            // 
            // folderBrowserDialog2
            // 
            this.folderBrowserDialog2.Description = "Select the path for locally caching the attachments";
            this.folderBrowserDialog2.RootFolder = System.Environment.SpecialFolder.MyComputer;
            // 
            // AboutBtn
            // 
            this.AboutBtn.Location = new System.Drawing.Point(334, 119);
            this.AboutBtn.Name = "AboutBtn";
            this.AboutBtn.Size = new System.Drawing.Size(75, 23);
            this.AboutBtn.TabIndex = 21;
            this.AboutBtn.Text = "About";
            this.AboutBtn.UseVisualStyleBackColor = true;
            this.AboutBtn.Click += new System.EventHandler(this.AboutBtn_Click);
            // 
            // HelpBtn
            // 
            this.HelpBtn.Location = new System.Drawing.Point(334, 186);
            this.HelpBtn.Name = "HelpBtn";
            this.HelpBtn.Size = new System.Drawing.Size(75, 23);
            this.HelpBtn.TabIndex = 22;
            this.HelpBtn.Text = "Help";
            this.HelpBtn.UseVisualStyleBackColor = true;
            this.HelpBtn.Click += new System.EventHandler(this.HelpBtn_Click);
            // 
            // RegisterBtn
            // 
            this.RegisterBtn.Location = new System.Drawing.Point(334, 251);
            this.RegisterBtn.Name = "RegisterBtn";
            this.RegisterBtn.Size = new System.Drawing.Size(75, 23);
            this.RegisterBtn.TabIndex = 23;
            this.RegisterBtn.Text = "Register";
            this.RegisterBtn.UseVisualStyleBackColor = true;
            this.RegisterBtn.Click += new System.EventHandler(this.RegisterBtn_Click);
            // 
            // cloudComboBox
            // 
            this.cloudComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cloudComboBox.FormattingEnabled = true;
            this.cloudComboBox.Items.AddRange(new object[] {
            "No attachment management",
            "Detach attachments to Amazon S3",
            "Detach attachments to a Network Drive (ND)",
            "Detach attachments to Microsoft Azure"});
            this.cloudComboBox.Location = new System.Drawing.Point(12, 5);
            this.cloudComboBox.Name = "cloudComboBox";
            this.cloudComboBox.Size = new System.Drawing.Size(252, 21);
            this.cloudComboBox.TabIndex = 25;
            this.cloudComboBox.SelectedIndexChanged += new System.EventHandler(this.cloud_SelectionChanged);
            // 
            // azureconfigGroup
            // 
            this.azureconfigGroup.Controls.Add(this.azureContainerTextbox);
            this.azureconfigGroup.Controls.Add(this.label3);
            this.azureconfigGroup.Controls.Add(this.azureKeyTextbox);
            this.azureconfigGroup.Controls.Add(this.azureKeyLabel);
            this.azureconfigGroup.Controls.Add(this.azureAccountLabel);
            this.azureconfigGroup.Controls.Add(this.azureAccountTextbox);
            this.azureconfigGroup.Location = new System.Drawing.Point(11, 28);
            this.azureconfigGroup.Name = "azureconfigGroup";
            this.azureconfigGroup.Size = new System.Drawing.Size(298, 101);
            this.azureconfigGroup.TabIndex = 27;
            this.azureconfigGroup.TabStop = false;
            this.azureconfigGroup.Text = "Microsoft Azure Configuration";
            // 
            // azureContainerTextbox
            // 
            this.azureContainerTextbox.Location = new System.Drawing.Point(135, 71);
            this.azureContainerTextbox.Name = "azureContainerTextbox";
            this.azureContainerTextbox.Size = new System.Drawing.Size(157, 20);
            this.azureContainerTextbox.TabIndex = 19;
            this.azureContainerTextbox.TextChanged += new System.EventHandler(this.Changed);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(2, 74);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(106, 13);
            this.label3.TabIndex = 18;
            this.label3.Text = "Azure Blob Container";
            // 
            // azureKeyTextbox
            // 
            this.azureKeyTextbox.Location = new System.Drawing.Point(135, 44);
            this.azureKeyTextbox.Name = "azureKeyTextbox";
            this.azureKeyTextbox.Size = new System.Drawing.Size(157, 20);
            this.azureKeyTextbox.TabIndex = 17;
            this.azureKeyTextbox.TextChanged += new System.EventHandler(this.Changed);
            // 
            // azureKeyLabel
            // 
            this.azureKeyLabel.AutoSize = true;
            this.azureKeyLabel.Location = new System.Drawing.Point(2, 48);
            this.azureKeyLabel.Name = "azureKeyLabel";
            this.azureKeyLabel.Size = new System.Drawing.Size(130, 13);
            this.azureKeyLabel.TabIndex = 16;
            this.azureKeyLabel.Text = "Azure Primary Access Key";
            // 
            // azureAccountLabel
            // 
            this.azureAccountLabel.AutoSize = true;
            this.azureAccountLabel.Location = new System.Drawing.Point(2, 23);
            this.azureAccountLabel.Name = "azureAccountLabel";
            this.azureAccountLabel.Size = new System.Drawing.Size(117, 13);
            this.azureAccountLabel.TabIndex = 15;
            this.azureAccountLabel.Text = "Azure Storage Account";
            // 
            // azureAccountTextbox
            // 
            this.azureAccountTextbox.Location = new System.Drawing.Point(135, 18);
            this.azureAccountTextbox.Name = "azureAccountTextbox";
            this.azureAccountTextbox.Size = new System.Drawing.Size(157, 20);
            this.azureAccountTextbox.TabIndex = 14;
            this.azureAccountTextbox.TextChanged += new System.EventHandler(this.Changed);
            // 
            // subDirPathTextbox
            // 
            this.subDirPathTextbox.Location = new System.Drawing.Point(94, 206);
            this.subDirPathTextbox.Name = "subDirPathTextbox";
            this.subDirPathTextbox.Size = new System.Drawing.Size(133, 20);
            this.subDirPathTextbox.TabIndex = 29;
            this.subDirPathTextbox.TextChanged += new System.EventHandler(this.Changed);
            // 
            // subDirPathLabel
            // 
            this.subDirPathLabel.Location = new System.Drawing.Point(8, 209);
            this.subDirPathLabel.Name = "subDirPathLabel";
            this.subDirPathLabel.Size = new System.Drawing.Size(80, 13);
            this.subDirPathLabel.TabIndex = 28;
            this.subDirPathLabel.Text = "Sub dir. path";
            // 
            // sizeTextbox
            // 
            this.sizeTextbox.Location = new System.Drawing.Point(150, 229);
            this.sizeTextbox.Name = "sizeTextbox";
            this.sizeTextbox.Size = new System.Drawing.Size(77, 20);
            this.sizeTextbox.TabIndex = 31;
            this.sizeTextbox.TextChanged += new System.EventHandler(this.Changed);
            // 
            // sizeLabel
            // 
            this.sizeLabel.Location = new System.Drawing.Point(9, 232);
            this.sizeLabel.Name = "sizeLabel";
            this.sizeLabel.Size = new System.Drawing.Size(150, 13);
            this.sizeLabel.TabIndex = 30;
            this.sizeLabel.Text = "Detach only if bigger than";
            // 
            // sizeLabel1
            // 
            this.sizeLabel1.AutoSize = true;
            this.sizeLabel1.Location = new System.Drawing.Point(228, 232);
            this.sizeLabel1.Name = "sizeLabel1";
            this.sizeLabel1.Size = new System.Drawing.Size(21, 13);
            this.sizeLabel1.TabIndex = 32;
            this.sizeLabel1.Text = "KB";
            // 
            // subDirPathButton
            // 
            this.subDirPathButton.Location = new System.Drawing.Point(233, 205);
            this.subDirPathButton.Name = "subDirPathButton";
            this.subDirPathButton.Size = new System.Drawing.Size(75, 23);
            this.subDirPathButton.TabIndex = 33;
            this.subDirPathButton.Text = "Edit...";
            this.subDirPathButton.UseVisualStyleBackColor = true;
            this.subDirPathButton.Click += new System.EventHandler(this.subDirPathButton_Click);
            // 
            // Options
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.subDirPathButton);
            this.Controls.Add(this.sizeLabel1);
            this.Controls.Add(this.sizeTextbox);
            this.Controls.Add(this.sizeLabel);
            this.Controls.Add(this.subDirPathTextbox);
            this.Controls.Add(this.subDirPathLabel);
            this.Controls.Add(this.s3configGroup);
            this.Controls.Add(this.azureconfigGroup);
            this.Controls.Add(this.ndconfigGroup);
            this.Controls.Add(this.cloudComboBox);
            this.Controls.Add(this.RegisterBtn);
            this.Controls.Add(this.HelpBtn);
            this.Controls.Add(this.AboutBtn);
            this.Controls.Add(this.detachEmbeddedCheckbox);
            this.Controls.Add(this.autoDetachCheckbox);
            this.Controls.Add(this.enterpriseGroup);
            this.Controls.Add(this.browseLocalCacheButton);
            this.Controls.Add(this.localcacheTextbox);
            this.Controls.Add(this.localcacheLabel);
            this.Name = "Options";
            this.Size = new System.Drawing.Size(421, 398);
            this.s3configGroup.ResumeLayout(false);
            this.s3configGroup.PerformLayout();
            this.ndconfigGroup.ResumeLayout(false);
            this.ndconfigGroup.PerformLayout();
            this.enterpriseGroup.ResumeLayout(false);
            this.enterpriseGroup.PerformLayout();
            this.azureconfigGroup.ResumeLayout(false);
            this.azureconfigGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox s3configGroup;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox AWSAccessKeyTextbox;
        private System.Windows.Forms.CheckBox autoDetachCheckbox;
        private System.Windows.Forms.TextBox AWSSecretKeyTextbox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox encryptCheckbox;
        private System.Windows.Forms.Label encryptkeyLabel;
        private System.Windows.Forms.CheckBox compressCheckbox;
        private System.Windows.Forms.CheckBox randomkeyCheckbox;
        private System.Windows.Forms.TextBox encryptKeyTextbox;
        private System.Windows.Forms.Label localcacheLabel;
        private System.Windows.Forms.TextBox localcacheTextbox;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button browseLocalCacheButton;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox bucketTextbox;
        private System.Windows.Forms.GroupBox enterpriseGroup;
        private System.Windows.Forms.CheckBox euCheckbox;
        private System.Windows.Forms.Button browsendButton;
        private System.Windows.Forms.TextBox ndpathTextbox;
        private System.Windows.Forms.Label ndpathLabel;
        private System.Windows.Forms.CheckBox detachEmbeddedCheckbox;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog2;
        private System.Windows.Forms.Button AboutBtn;
        private System.Windows.Forms.Button HelpBtn;
        private System.Windows.Forms.Button RegisterBtn;
        private System.Windows.Forms.ComboBox cloudComboBox;
        private System.Windows.Forms.GroupBox ndconfigGroup;
        private System.Windows.Forms.GroupBox azureconfigGroup;
        private System.Windows.Forms.TextBox azureContainerTextbox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox azureKeyTextbox;
        private System.Windows.Forms.Label azureKeyLabel;
        private System.Windows.Forms.Label azureAccountLabel;
        private System.Windows.Forms.TextBox azureAccountTextbox;
        private System.Windows.Forms.TextBox subDirPathTextbox;
        private System.Windows.Forms.Label subDirPathLabel;
        private System.Windows.Forms.TextBox sizeTextbox;
        private System.Windows.Forms.Label sizeLabel;
        private System.Windows.Forms.Label sizeLabel1;
        private System.Windows.Forms.Button subDirPathButton;
    }
}
