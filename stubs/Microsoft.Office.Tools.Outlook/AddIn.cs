// Stand-in for the VSTO add-in base (Microsoft.Office.Tools.Outlook): what Outlook does with
// an add-in when it loads it (Start) and when it quits (Stop).
using System;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools.Outlook
{
    public class OutlookAddIn
    {
        public Microsoft.Office.Interop.Outlook.Application Application { get; private set; }
        public OfficeRibbon[] Ribbons { get; private set; }
        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// The ribbons the add-in hands to the host.
        protected virtual OfficeRibbon[] CreateRibbonObjects()
        {
            return new OfficeRibbon[0];
        }

        public void Start(Microsoft.Office.Interop.Outlook.Application application)
        {
            Application = application;
            Ribbons = CreateRibbonObjects();
            if (Startup != null)
                Startup(this, EventArgs.Empty);
            foreach (OfficeRibbon ribbon in Ribbons)
                ribbon.OnLoad();
        }

        public void Stop()
        {
            if (Shutdown != null)
                Shutdown(this, EventArgs.Empty);
            foreach (OfficeRibbon ribbon in Ribbons)
                ribbon.Dispose();
            Ribbons = null;
        }
    }
}
