// Stand-in for the VSTO ribbon runtime (Microsoft.Office.Tools.Ribbon): ribbons, tabs, groups
// and buttons as the ribbon designer sets them up. The host raises a ribbon's Load and a
// button's Click, and finds a button by its Label.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools.Ribbon
{
    public enum RibbonControlIdType { Office = 1 }

    public class ControlId
    {
        public RibbonControlIdType ControlIdType { get; set; }
        public string OfficeId { get; set; }
    }

    public class RibbonPosition
    {
        public string OfficeId { get; private set; }

        public static RibbonPosition BeforeOfficeId(string officeId)
        {
            return new RibbonPosition { OfficeId = officeId };
        }
    }

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public class RibbonControlEventArgs : EventArgs
    {
    }

    /// Layout calls of the designer code; a ribbon has no layout to suspend here.
    public abstract class RibbonComponent : Component
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
        public void PerformLayout() { }
    }

    public class RibbonButton : RibbonComponent
    {
        public RibbonControlSize ControlSize { get; set; }
        public string Description { get; set; }
        public Image Image { get; set; }
        public string OfficeImageId { get; set; }
        public string ScreenTip { get; set; }
        public string SuperTip { get; set; }
        public bool ShowImage { get; set; }
        public event EventHandler<RibbonControlEventArgs> Click;

        /// The user clicks the button.
        public void PerformClick()
        {
            if (Click != null)
                Click(this, new RibbonControlEventArgs());
        }
    }

    public class RibbonGroup : RibbonComponent
    {
        public RibbonGroup() { Items = new List<RibbonButton>(); }
        public List<RibbonButton> Items { get; private set; }
        public RibbonPosition Position { get; set; }
    }

    public class RibbonTab : RibbonComponent
    {
        public RibbonTab()
        {
            ControlId = new ControlId();
            Groups = new List<RibbonGroup>();
        }

        public ControlId ControlId { get; private set; }
        public List<RibbonGroup> Groups { get; private set; }
    }

    public class OfficeRibbon : RibbonComponent
    {
        public OfficeRibbon() { Tabs = new List<RibbonTab>(); }
        public List<RibbonTab> Tabs { get; private set; }
        public string RibbonType { get; set; }
        public event EventHandler<RibbonUIEventArgs> Load;

        internal void OnLoad()
        {
            if (Load != null)
                Load(this, new RibbonUIEventArgs());
        }

        /// The button with this label, or null.
        public RibbonButton FindButton(string label)
        {
            foreach (RibbonTab tab in Tabs)
                foreach (RibbonGroup group in tab.Groups)
                    foreach (RibbonButton button in group.Items)
                        if (button.Label == label)
                            return button;
            return null;
        }
    }
}
