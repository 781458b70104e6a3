namespace ralvario
{
    partial class Ribbon1 : Microsoft.Office.Tools.Ribbon.OfficeRibbon
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        [System.Diagnostics.DebuggerNonUserCode()]
        public Ribbon1()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        [System.Diagnostics.DebuggerNonUserCode()]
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
            this.RalvaRio = new Microsoft.Office.Tools.Ribbon.RibbonTab();
            this.AttachmentManager = new Microsoft.Office.Tools.Ribbon.RibbonGroup();
            this.Detach = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.button2 = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.Cache = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.DeleteMail = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.ViewLog = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.RalvaRio.SuspendLayout();
            this.AttachmentManager.SuspendLayout();
            this.SuspendLayout();
            // 
            // RalvaRio
            // 
            this.RalvaRio.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.RalvaRio.Groups.Add(this.AttachmentManager);
            this.RalvaRio.Label = "RalvaRio";
            this.RalvaRio.Name = "RalvaRio";
            // 
            // AttachmentManager
            // 
            this.AttachmentManager.Items.Add(this.Detach);
            this.AttachmentManager.Items.Add(this.button2);
            this.AttachmentManager.Items.Add(this.Cache);
            this.AttachmentManager.Items.Add(this.DeleteMail);
            this.AttachmentManager.Items.Add(this.ViewLog);
            this.AttachmentManager.Label = "AttachmentManager";
            this.AttachmentManager.Name = "AttachmentManager";
            // 
            // Detach
            // 
            this.Detach.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.Detach.Label = "Detach";
            this.Detach.Name = "Detach";
            this.Detach.OfficeImageId = "FileCheckOutDiscard";
            this.Detach.ScreenTip = "Detach the attachments and store them in the cloud";
            this.Detach.ShowImage = true;
            this.Detach.SuperTip = "Remove attachments from the email, put them in the cloud, and then create a link" +
                " from the email message.";
            this.Detach.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.DetachClick);
            // 
            // button2
            // 
            this.button2.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.button2.Label = "ReAttach";
            this.button2.Name = "button2";
            this.button2.OfficeImageId = "FileCheckIn";
            this.button2.ScreenTip = "ReAttach the attachments from the cloud";
            this.button2.ShowImage = true;
            this.button2.SuperTip = "Download the attachments stored in the cloud, and re-attach them to the email mes" +
                "sage.";
            this.button2.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.ReattachClick);
            // 
            // Cache
            // 
            this.Cache.Label = "Cache";
            this.Cache.Name = "Cache";
            this.Cache.OfficeImageId = "CacheListData";
            this.Cache.ScreenTip = "Cache attachments";
            this.Cache.ShowImage = true;
            this.Cache.SuperTip = "Make a copy of the attachments of selected email(s) on the local disk to enable o" +
                "ffline access and a faster response.";
            this.Cache.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.CacheClick);
            // 
            // DeleteMail
            // 
            this.DeleteMail.Label = "Permanent Delete";
            this.DeleteMail.Name = "DeleteMail";
            this.DeleteMail.OfficeImageId = "AdpStoredProcedureQueryDelete";
            this.DeleteMail.ScreenTip = "Delete emails";
            this.DeleteMail.ShowImage = true;
            this.DeleteMail.SuperTip = "Permanently delete an email, and remove attachments from the cloud if they are st" +
                "ored in the cloud.";
            this.DeleteMail.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.DeleteMailClick);
            // 
            // ViewLog
            // 
            this.ViewLog.Label = "View error log";
            this.ViewLog.Name = "ViewLog";
            this.ViewLog.OfficeImageId = "InsertDialog";
            this.ViewLog.ScreenTip = "View error log";
            this.ViewLog.ShowImage = true;
            this.ViewLog.SuperTip = "View error messages that were generated during bulk message conversion.";
            this.ViewLog.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.ViewLogClick);
            // 
            // Ribbon1
            // 
            this.Name = "Ribbon1";
            this.RibbonType = "Microsoft.Outlook.Explorer";
            this.Tabs.Add(this.RalvaRio);
            this.Load += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs>(this.Ribbon1_Load);
            this.RalvaRio.ResumeLayout(false);
            this.RalvaRio.PerformLayout();
            this.AttachmentManager.ResumeLayout(false);
            this.AttachmentManager.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab RalvaRio;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup AttachmentManager;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton Detach;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton button2;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton Cache;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton DeleteMail;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton ViewLog;
    }
}
