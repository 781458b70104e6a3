/*
 * Serial-number dialog. It closes with OK only when LicenseMan.register accepts the trimmed entry;
 * otherwise it stays open.
 */
using System;
using System.Windows.Forms;

namespace ralvario
{
    public partial class Registration : Form
    {
        public Registration()
        {
            InitializeComponent();
        }

        private void registerButton_Click(object sender, EventArgs e)
        {
            // LicenseMan.register reports its own errors to the user.
            if (LicenseMan.register(serialTextbox.Text.Trim()))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
