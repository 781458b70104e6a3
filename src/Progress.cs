using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ralvario
{
    public partial class Progress : Form
    {
        private BackgroundWorker worker;

        public Progress(BackgroundWorker worker)
        {
            InitializeComponent();
            this.worker = worker;
        }

        // The dialog itself is closed by the caller when the worker completes.
        private void cancelButton_Click(object sender, EventArgs e)
        {
            worker.CancelAsync();
            label.Text = "Cancelling...";
        }
    }
}
