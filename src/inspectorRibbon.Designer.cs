namespace ralvario
{
    public partial class inspectorRibbon : Microsoft.Office.Tools.Ribbon.OfficeRibbon
    {
        private System.ComponentModel.IContainer components;

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tab1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup RalvaRio;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton button1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton button2;

        public inspectorRibbon()
        {
            InitializeComponent();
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
            this.tab1 = new Microsoft.Office.Tools.Ribbon.RibbonTab();
            this.RalvaRio = new Microsoft.Office.Tools.Ribbon.RibbonGroup();
            this.button1 = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.button2 = new Microsoft.Office.Tools.Ribbon.RibbonButton();
            this.tab1.SuspendLayout();
            this.RalvaRio.SuspendLayout();
            this.SuspendLayout();
            // 
            // tab1
            // 
            this.tab1.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tab1.ControlId.OfficeId = "TabInsert";
            this.tab1.Groups.Add(this.RalvaRio);
            this.tab1.Label = "TabInsert";
            this.tab1.Name = "tab1";
            // 
            // RalvaRio
            // 
            this.RalvaRio.Items.Add(this.button1);
            this.RalvaRio.Items.Add(this.button2);
            this.RalvaRio.Label = "RalvaRio";
            this.RalvaRio.Name = "RalvaRio";
            this.RalvaRio.Position = Microsoft.Office.Tools.Ribbon.RibbonPosition.BeforeOfficeId("GroupInclude");
            // 
            // button1
            // 
            this.button1.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.button1.Description = "Attach a file through the cloud";
            this.button1.Image = global::AttachmentManager2010.Properties.Resources.AttachIcon;
            this.button1.Label = "Attach File via Cloud";
            this.button1.Name = "button1";
            this.button1.ScreenTip = "Upload a file (up to 5GB) to the Cloud and attach with a link";
            this.button1.ShowImage = true;
            this.button1.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.button1Click);
            // 
            // button2
            // 
            this.button2.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.button2.Description = "Compress attached files into individual zip files";
            this.button2.Image = global::AttachmentManager2010.Properties.Resources.transparentzip;
            this.button2.Label = "Compress Attachments";
            this.button2.Name = "button2";
            this.button2.ScreenTip = "Compress attached files into individual zip files";
            this.button2.ShowImage = true;
            this.button2.Click += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs>(this.button2Click);
            // 
            // inspectorRibbon
            // 
            this.Name = "inspectorRibbon";
            this.RibbonType = "Microsoft.Outlook.Appointment, Microsoft.Outlook.Mail.Compose";
            this.Tabs.Add(this.tab1);
            this.Load += new System.EventHandler<Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs>(this.Ribbon2_Load);
            this.tab1.ResumeLayout(false);
            this.tab1.PerformLayout();
            this.RalvaRio.ResumeLayout(false);
            this.RalvaRio.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
