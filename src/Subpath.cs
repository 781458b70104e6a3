/*
 * Edits the sub-directory pattern, prefilled by the caller; status turns true only on OK, unlike
 * Cancel.
 */
using System;
using System.Windows.Forms;

namespace ralvario
{
    public partial class Subpath : Form
    {
        public bool status = false;

        public Subpath(string pattern)
        {
            InitializeComponent();
            textbox.Text = pattern;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            status = true;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
