/*
 * Shows an error log in a read-only text box, with a placeholder when the log is null or empty.
 */
using System;
using System.Windows.Forms;

namespace ralvario
{
    public partial class ErrReport : Form
    {
        public ErrReport(string log)
        {
            InitializeComponent();
            if (string.IsNullOrEmpty(log))
                logTextbox.Text = "The error log is empty.";
            else
                logTextbox.Text = log.Replace("\r\n", "\n").Replace("\n", "\r\n");
            logTextbox.Select(0, 0);
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
