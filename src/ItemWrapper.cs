/*
 * Wraps an open mail or meeting item to track the cloud files linked to it and to handle its
 * events. Items.addItem creates each wrapper and keeps it in a static dictionary keyed by Id; the
 * wrapper is dropped when it raises Closed. On close the wrapper offers to delete still-unsent
 * cloud files from S3 or Azure, then releases the COM item. The attachment-read handler caches
 * cloud links whose local file is missing, and the forward handler passes the new item to
 * Attach.convertFromCloud.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook;
using System.IO;

namespace ralvario
{
    public delegate void NewErrMsgDelegate(string message);

    /// <summary>
    /// Signature of the Closed event that Items and Inspectors use to drop a wrapper from their
    /// dictionaries by Id.
    /// </summary>
    public delegate void WrapperClosedDelegate(Guid id);

    /// <summary>
    /// Wrapper class to expose MailItem and ContactItem events
    /// </summary>
    //-----------------------------------------------------------------------------------
    public partial class ItemWrapper : WrapperClass
    {
        //The container that stores the attachments
        private const string CONTAINER = "ralvario";

        /// <summary>
        /// A non-null entry counts as an unsent cloud file when the item closes; the whole field
        /// becomes null once the user agrees to delete them.
        /// </summary>
        public Dictionary<string, CloudFile> cloudDic;

        /// <summary>
        /// Number of uploads running for this item; InspectorWrapper changes it from its upload
        /// thread under a lock on this wrapper.
        /// </summary>
        public int uploadInProgress;

        public object _item { get; private set; }

        /// <summary>
        /// Default constructor to wrap Object
        /// </summary>
        /// <param name="item">The item to wrap</param>
        //---------------------------------------------------------------
        public ItemWrapper(object item)
        {
            _item = item;

            Trace.TraceInformation(Id + " item opened.");
            cloudDic = new Dictionary<string, CloudFile>();
            ConnectEvents();
        }

        /// <summary>
        /// On item close, inform user of 1. any issue related to cloud (e.g., delete
        /// the unsent cloud files from Amazon S3; 2. any unsent cloud files
        /// </summary>
        /// <param name="Cancel"></param>
        public void itemWrapper_close(ref bool Cancel)
        {
            Trace.TraceInformation(Id + " item closed");
            bool unsent = false;

            if (cloudDic != null)
            {
                // Any non-null entry makes unsent true; null entries are skipped here and in the
                // delete loop.
                foreach (string id in cloudDic.Keys)
                {
                    if (cloudDic[id] != null)
                        unsent = true;
                }

                if (unsent)
                {
                    // Cancel is never assigned in this method, so the user's answer decides only
                    // whether cloud copies are deleted, not whether the item closes.
                    DialogResult r = MessageBox.Show ("There are still unsent files in the Cloud. Do you want to delete " +
                       "them from the Cloud? (You can always delete them manually later)",
                        "RalvaRio Attachment Manager", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);

                    if (r == DialogResult.OK)
                    {
                        foreach (CloudFile file in cloudDic.Values)
                        {
                            if (file == null)
                                continue;
                            // Rebuilds the feature bits the file was stored with; encrypt plus
                            // compress gives 4 | 8 = 12.
                            int flag = 0;
                            if (file.encrypt)
                                flag |= Config.ENCRYPTION_BIT;
                            if (file.compress)
                                flag |= Config.COMPRESS_BIT;
                            // The service comes from the current Config.enable, not from the file,
                            // and any value other than S3 takes the Azure branch with the fixed
                            // CONTAINER name.
                            if (Config.enable == Config.SERVICE.S3) //s3
                            {
                                S3.delete(Config.bucket, file.key, flag);
                            }
                            else
                                Azure.delete(CONTAINER, file.key, flag);
                        }
                        // Cleared only after OK, so the dictionary stays when the user declines.
                        cloudDic = null;
                    }
                } 
            }

            if (_item != null)
            {
                try
                {
                    DisconnectEvents();
                    // Events are disconnected before the COM reference is released; an exception
                    // from either is only traced, so closing continues.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(_item);
                }
                catch (System.Exception ex)
                {
                    System.Diagnostics.Trace.TraceError("Item close exception. Err: " + ex.Message);
                }
            }

            _item = null;

            GC.Collect();
            GC.WaitForPendingFinalizers();

            OnClosed();
        }

        /// <summary>
        /// During email "browsing", the attachment RTF is often read.
        /// At the time the RTF is requested, if the  the attachment is "cloudified" 
        /// i.e., a link only, we need to download the files/attachments from the 
        /// S3 or other cloud providers, and write to the cache
        /// </summary>
        /// <param name="att"></param>
        private void itemWrapper_attachmentRead(Outlook.Attachment att)
        {
            Trace.TraceInformation(Id + " item's attachment " + att.DisplayName + " read");

            // Only by-reference link attachments whose display name starts with S3:, ND: or AZ:
            // are handled; all others return at once.
            if (att.Type != Outlook.OlAttachmentType.olByReference)
                return;

            if ((!att.DisplayName.StartsWith("S3:")) && (!att.DisplayName.StartsWith("ND:"))
                && (!att.DisplayName.StartsWith("AZ:")))
                return;

            // A null path or a missing local file means no cached copy. Attach.cacheFromCloud is
            // then given the item, not this attachment.
            if ((att.PathName == null) || (!System.IO.File.Exists (att.PathName)))
            {
                try
                {
                    Attach.cacheFromCloud(_item);
                }
                catch (System.Exception ex)
                {
                    // Failures are both traced and shown to the user, and the read itself goes on.
                    Trace.TraceError("Fail to cache " + att.PathName + ". Err: " + ex.Message);
                    MessageBox.Show("Fail to cache " + att.PathName  + ". Err: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Return true if detach
        /// </summary>
        /// <param name="Forward"></param>
        /// <param name="Cancel"></param>
        private void itemWrapper_forward(object Forward, ref bool Cancel)
        {
            // Forwarding is always allowed; a false result from convertFromCloud on the new item
            // only produces a message.
            Cancel = false;
            string err;
            if (!Attach.convertFromCloud(Forward,false, out err))
            {
                MessageBox.Show("Failed to convert some attachments during forwarding. " + err);
            }
        }
    }
    //-----------------------------------------------------------------------------------

    public static class Items
    {
       public static ItemWrapper addItem(object item)
        {
            Trace.Assert(item != null);
            ItemWrapper wrappedItem;
            // Only MailItem and MeetingItem get a wrapper; for other items nothing is registered
            // and callers receive null.
            if (item is Outlook.MailItem || item is Outlook.MeetingItem)
            {
                wrappedItem = new ItemWrapper(item);
                wrappedItem.Closed += new WrapperClosedDelegate(wrappedObject_Closed);
                // The static dictionary holds the wrapper until its Closed event removes it by Id.
                _wrappedItems[wrappedItem.Id] = wrappedItem;
                return wrappedItem;
            }
            return null;
        }

        static void wrappedObject_Closed(Guid id)
        {
            _wrappedItems.Remove(id);
        }

        public static void removeItem(ItemWrapper wrappedItem)
        {
            Trace.Assert(wrappedItem != null);
            // Runs the normal close path, including the delete prompt when unsent cloud files
            // remain.
            bool cancel = false;
            wrappedItem.itemWrapper_close(ref cancel);
        }
        static Dictionary<Guid, ItemWrapper>
         _wrappedItems = new Dictionary<Guid, ItemWrapper>();
    }
}
