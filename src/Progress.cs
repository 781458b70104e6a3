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
            if (worker != null && worker.IsBusy && worker.WorkerSupportsCancellation)
                worker.CancelAsync();
            cancelButton.Enabled = false;
            label.Text = "Cancelling...";
        }

        // Closing the window while the worker runs cancels it instead; the caller closes us when it is done.
        private void Progress_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (worker != null && worker.IsBusy)
            {
                e.Cancel = true;
                if (cancelButton.Enabled)
                    cancelButton_Click(sender, e);
            }
        }
    }
}
