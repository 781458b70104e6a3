/*
 * Wraps one Outlook explorer window. Its handlers keep the single selected item registered with
 * Items, and record whether this explorer is the active one in Config. bulkprocess runs detach,
 * reattach, cache or delete work over the current selection on a BackgroundWorker. When more than
 * one item is selected, a modal progress dialog stays open until the worker completes. With a
 * multi-item selection, errors are added to an in-memory log that viewlog_click shows and then
 * clears; with a single item they go straight to a message box.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Diagnostics;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using System.ComponentModel;
using Microsoft.Office.Tools;

namespace ralvario
{
    partial class ExplorerWrapper : WrapperClass
    {

        public Microsoft.Office.Interop.Outlook.Explorer Explorer { get; private set; }
        /// <summary>
        /// The wrapper registered for the last single selection; it is removed again when the
        /// selection changes or the explorer closes.
        /// </summary>
        private ItemWrapper _prevItem;

        public ExplorerWrapper(Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            Trace.TraceInformation(this.Id + " explorer is open");
            this.Explorer = explorer;

            ConnectEvents();
            _prevItem = null;

        }
        private string errlog;
        private void AddNewErrMsg(string message)
        {
            // Once the log passes 10,000,000 characters, all of it is discarded before the new
            // message is appended, so it never grows far beyond that limit.
            if (errlog != null && errlog.Length > 10000000)
            {
                errlog = null;
            }
            // Appending to a null log works, because string concatenation treats null as empty.
            errlog += DateTime.Now.ToShortTimeString() + ": " + message + "\n";
        }
        public void viewlog_click()
        {
            try
            {
                ErrReport errDialog = new ErrReport(errlog);
                errDialog.Show();
            }
            catch (Exception e)
            {
                MessageBox.Show("Fail to display error log. Clearing the log. Err: " + e.Message);
            }
            // The log is cleared even when the dialog could not be shown.
            errlog = null;
        }
        private Progress progress;
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // progress is null for single-item runs, so those runs update no bar.
            if (progress != null)
                progress.progressBar.Value = e.ProgressPercentage;
        }
        private void worker_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            if (progress != null)
                progress.Close();
        }
        private void workerDetach_DoWork(object sender, DoWorkEventArgs e)
        {
            // Define a local variable for the Sender argument
            BackgroundWorker work = sender as BackgroundWorker;
            string errmsg = null;
            // Perform a time consuming operation
            for (int i = 1; i <= Explorer.Selection.Count; ++i)
            {
                try
                {
                    Object obj = Explorer.Selection[i];
                    if (!Attach.convertToCloud(obj, out errmsg))
                    {
                        // With one item the error goes straight to a message box; with several it
                        // goes to the log so that the run is not interrupted.
                        if (Explorer.Selection.Count == 1)
                            MessageBox.Show(errmsg);
                        else
                            AddNewErrMsg(errmsg);
                    }

                    // Cancellation is checked only after an item has been processed, so the
                    // current item always finishes.
                    if (work.CancellationPending)
                        break;

                    // Percent done, for example item 2 of 3 gives 200 / 3 = 66 in integer
                    // division.
                    work.ReportProgress(i * 100 / Explorer.Selection.Count);

                }
                catch (System.Exception exc)
                {
                    Trace.TraceError("Fail to detach. Error msg: " + exc.Message);
                    if (Explorer.Selection.Count == 1)
                        MessageBox.Show("Caught exception during detach. Err: " + exc.Message);
                    else
                        AddNewErrMsg("Caught exception during detach. Err: " + exc.Message);
                }
            }
        }

        private void workerReattach_DoWork(object sender, DoWorkEventArgs e)
        {
            // Define a local variable for the Sender argument
            BackgroundWorker work = sender as BackgroundWorker;
            string errmsg = null;
            // Perform a time consuming operation
            for (int i = 1; i <= Explorer.Selection.Count; ++i)
            {
                try
                {
                    Object obj = Explorer.Selection[i];
                    // The second argument is passed as true on every reattach.
                    if (!Attach.convertFromCloud(obj, true, out errmsg))
                    {
                        if (Explorer.Selection.Count == 1)
                            MessageBox.Show(errmsg);
                        else
                            AddNewErrMsg(errmsg);
                    }

                    if (work.CancellationPending)
                        break;

                    work.ReportProgress(i * 100 / Explorer.Selection.Count);

                }
                catch (System.Exception exc)
                {
                    Trace.TraceError("Fail to reattach. Error msg: " + exc.Message);
                    if (Explorer.Selection.Count == 1)
                        MessageBox.Show("Fail to reattach. Error msg: " + exc.Message);
                    else
                        AddNewErrMsg("Fail to reattach. Error msg: " + exc.Message);
                }
            }
        }

        private void workerCache_DoWork(object sender, DoWorkEventArgs e)
        {
            // Define a local variable for the Sender argument
            BackgroundWorker work = sender as BackgroundWorker;

            // Perform a time consuming operation
            for (int i = 1; i <= Explorer.Selection.Count; ++i)
            {
                try
                {
                    Object obj = Explorer.Selection[i];
                    // Caching reports no error text; only exceptions reach the error handling.
                    Attach.cacheFromCloud(obj);

                    if (work.CancellationPending)
                        break;

                    work.ReportProgress(i * 100 / Explorer.Selection.Count);
                }
                catch (System.Exception exc)
                {
                    Trace.TraceError("Fail to cache. Error msg: " + exc.Message);
                    if (Explorer.Selection.Count == 1)
                        MessageBox.Show("Fail to cache. Error msg:" + exc.Message);
                    else
                        AddNewErrMsg("Fail to cache. Error msg:" + exc.Message);
                }
            }
        }
        private void workerDeleteMail_DoWork(object sender, DoWorkEventArgs e)
        {
            // Define a local variable for the Sender argument
            BackgroundWorker work = sender as BackgroundWorker;
            // Take the selection first: it empties as its items are deleted
            int count = Explorer.Selection.Count;
            Object[] selected = new Object[count];
            for (int i = 1; i <= count; ++i)
                selected[i - 1] = Explorer.Selection[i];

            // Perform a time consuming operation
            for (int i = 1; i <= count; ++i)
            {
                try
                {
                    Attach.deleteFromCloud(selected[i - 1]);
                    // Each item is moved into Config._deleteFolder, and the copy returned by Move
                    // is then deleted.
                    Item deleted = new Item(new Item(selected[i - 1]).Move(Config._deleteFolder));
                    deleted.Delete();

                    if (work.CancellationPending)
                        break;

                    // Uses the snapshot count, because the live selection shrinks as items are
                    // deleted.
                    work.ReportProgress(i * 100 / count);
                }
                catch (System.Exception exc)
                {
                    Trace.TraceError("Fail to delete. Error msg: " + exc.Message);
                    if (count == 1)
                        MessageBox.Show("Fail to delete. Error msg: " + exc.Message);
                    else
                        AddNewErrMsg("Fail to delete. Error msg: " + exc.Message);
                }
            }
        }
        public void bulkprocess(String Ctrl)
        {
            Trace.TraceInformation(Ctrl + " clicked");
            // detach and delete count the selected items against the license
            int count = 0;
            // Only detach and delete pass the selection size to the license check; the other
            // actions check with 0.
            if (Ctrl.StartsWith("Detach") || Ctrl.StartsWith("DeleteMail"))
                count = Explorer.Selection.Count;
            if (!LicenseMan.checkLicenseAtRuntime(count))
            {
                MessageBox.Show("Your evaluation period has ended or you have exceeded the item limit. Please purchase a valid license at http://wwww.ralvario.com.");
                return;
            }

            BackgroundWorker worker = new BackgroundWorker();
            // The action is chosen by the prefix of Ctrl. With an unknown prefix no DoWork handler
            // is attached, and the worker completes without doing anything.
            if (Ctrl.StartsWith("Detach"))
                worker.DoWork += new DoWorkEventHandler(workerDetach_DoWork);
            else if (Ctrl.StartsWith("ReAttach"))
                worker.DoWork += new DoWorkEventHandler(workerReattach_DoWork);
            else if (Ctrl.StartsWith("Cache"))
                worker.DoWork += new DoWorkEventHandler(workerCache_DoWork);
            else if (Ctrl.StartsWith("DeleteMail"))
            {
                // Deletion needs confirmation before any work starts, and Cancel returns without
                // running the worker.
                DialogResult result = MessageBox.Show("This will permanently delete the selected items and their attachments in the Cloud. Are you sure?",
                    "RalvaRio AttachmentManager", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (result != DialogResult.OK)
                    return;

                worker.DoWork += new DoWorkEventHandler(workerDeleteMail_DoWork);
            }
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(worker_Completed);

            // The progress dialog is used only when more than one item is selected.
            if (Explorer.Selection.Count > 1)
            {
                progress = new Progress(worker);
                if (Ctrl.StartsWith("Detach"))
                {
                    progress.label.Text = "Detaching attachments to the Cloud...";
                }
                else if (Ctrl.StartsWith("ReAttach"))
                {
                    progress.label.Text = "ReAttaching attachments from the Cloud...";
                }
                else if (Ctrl.StartsWith("Cache"))
                {
                    progress.label.Text = "Caching attachments from the Cloud...";
                }
                else if (Ctrl.StartsWith("DeleteMail"))
                {
                    progress.label.Text = "Permanently deleting items and their attachments in the Cloud";
                }
                progress.progressBar.Maximum = 100;
                // The worker is started before ShowDialog, because ShowDialog blocks until
                // worker_Completed closes the dialog.
                worker.RunWorkerAsync();
                progress.ShowDialog();
                return;
            }
            else
                progress = null;
            // With a single item the method returns at once and the work finishes in the
            // background.
            worker.RunWorkerAsync();
        }
        private void ExplorerWrapper_Close()
        {
            Trace.TraceInformation(this.Id + " explorer is closed");
            // The tracked item is removed only if its wrapper still holds an item.
            if(_prevItem!=null && _prevItem._item != null){
                Items.removeItem(_prevItem);
            }

            DisconnectEvents();
            this.Explorer = null;
            // Forces a collection and waits for pending finalizers before Closed is raised.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Raising Closed lets the owning Explorers collection drop this wrapper.
            OnClosed();
        }

        void ExplorerWrapper_Activate()
        {
            Config.activeExplorerWrapper = this;
        }
        void ExplorerWrapper_Deactivate()
        {
            // Deactivation clears the active explorer even if another explorer has already been
            // set as active.
            Config.activeExplorerWrapper = null;
        }
        void ExplorerWrapper_SelectionChange()
        {
            ItemWrapper curItem = null;
            // Selections of zero or several items leave _prevItem unchanged.
            if (Explorer.Selection.Count == 1)
            {
                // The new item is registered before the previous one is removed.
                curItem = Items.addItem(Explorer.Selection[1]);
                if (_prevItem != null && _prevItem._item != null)
                {
                    Items.removeItem(_prevItem);
                }
                _prevItem = curItem;
            } 
        }

        public void releasetest()
        {
            if (_prevItem != null)
            {
                // Unlike the close handler, this removes the previous wrapper without checking
                // whether it still holds an item.
                Items.removeItem(_prevItem);
                _prevItem = null;
            }
        }

        void ExplorerWrapper_ViewSwitch()
        {

        }
        /// <summary>
        /// These handlers do nothing and leave Cancel as Outlook passed it, so each action goes
        /// ahead.
        /// </summary>
        void ExplorerWrapper_BeforeViewSwitch(object NewView, ref bool Cancel)
        {

        }
        void ExplorerWrapper_FolderSwitch()
        {

        }
        void ExplorerWrapper_BeforeFolderSwitch(object NewFolder, ref bool Cancel)
        {

        }
        void ExplorerWrapper_BeforeSize(ref bool Cancel)
        {
        }
        void ExplorerWrapper_BeforeMove(ref bool Cancel)
        {
        }
        void ExplorerWrapper_BeforeMinimize(ref bool Cancel)
        {
        }
        void ExplorerWrapper_BeforeMaximize(ref bool Cancel)
        {
        }
        void ExplorerWrapper_BeforeItemPaste(ref object ClipboardContent, MAPIFolder Target, ref bool Cancel)
        {
        }
        void ExplorerWrapper_BeforeItemCut(ref bool Cancel)
        {
        }
        void ExplorerWrapper_BeforeItemCopy(ref bool Cancel)
        {
        }

    }

}
