// Stand-in for Outlook's Options dialog: one tab for each page that OptionsPagesAdd added,
// under the page's Caption. It is the pages' PropertyPageSite: Apply is enabled while a page
// is Dirty; Apply and OK call each page's Apply, and the message of an exception that Apply
// throws is shown while the dialog stays open.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Outlook
{
    public class OptionsDialog : Form, PropertyPageSite
    {
        private readonly List<PropertyPage> _pages = new List<PropertyPage>();
        private readonly Button _apply = new Button();

        internal OptionsDialog(PropertyPages pages)
        {
            Text = "Options";
            ClientSize = new Size(560, 580);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            TabControl tabs = new TabControl();
            tabs.SetBounds(8, 8, 544, 530);
            foreach (KeyValuePair<object, string> entry in pages)
            {
                string title = entry.Value;
                if (string.IsNullOrEmpty(title))
                    title = (string)entry.Key.GetType().GetProperty("Caption").GetValue(entry.Key, null);
                TabPage tab = new TabPage(title);
                tab.Controls.Add((Control)entry.Key);
                tabs.TabPages.Add(tab);
                _pages.Add((PropertyPage)entry.Key);
            }
            Controls.Add(tabs);
            Button ok = AddButton("OK", 308);
            Button cancel = AddButton("Cancel", 390);
            AddButton("Apply", 472, _apply);
            _apply.Enabled = false;
            ok.Click += delegate { if (ApplyPages()) { DialogResult = DialogResult.OK; Close(); } };
            cancel.Click += delegate { DialogResult = DialogResult.Cancel; Close(); };
            _apply.Click += delegate { ApplyPages(); };
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public IList<PropertyPage> Pages { get { return _pages; } }

        public void OnStatusChange()
        {
            _apply.Enabled = _pages.Exists(p => p.Dirty);
        }

        /// The Apply button.
        public bool ApplyPages()
        {
            try
            {
                foreach (PropertyPage page in _pages)
                    page.Apply();
            }
            catch (Exception e)
            {
                MessageBox.Show(this, e.Message, "Options");
                return false;
            }
            OnStatusChange();
            return true;
        }

        private Button AddButton(string text, int left, Button button = null)
        {
            button = button ?? new Button();
            button.Text = text;
            button.SetBounds(left, 546, 76, 26);
            Controls.Add(button);
            return button;
        }
    }
}
