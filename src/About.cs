/*
 * Fills the About dialog's version line and registration status from LicenseMan after the designer
 * builds its controls.
 */
using System;
using System.Windows.Forms;

namespace ralvario
{
    public partial class About : Form
    {
        public About()
        {
            InitializeComponent();
            versionLabel.Text = "Version " + LicenseMan.version;
            statusLabel.Text = LicenseMan.registered ? "Registered" : "Evaluation version (trial)";
        }
    }
}
