using System;
using System.Diagnostics;
using System.Windows.Forms;

using Office = Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Interop.Outlook;
using System.Collections.Generic;
using System.Threading;

namespace ralvario
{
    internal partial class InspectorWrapper : WrapperClass
    {
        private object _item; 
        private static object MISSING = System.Reflection.Missing.Value;

        /// <summary>
        /// Inspector object
        /// </summary>
        //-----------------------------------------------------------------------
        public Outlook.Inspector Inspector { get; private set; }

        //When inspector is opened, we want to keep track of the associated item.
        //We also monitor the item events. We save all the cloud files and create a hashtable that
        //stores these information so we can restore the data when the message is forwarded.
        //The hashtable entry is removed when inspector is closed.
        private ItemWrapper _itemwrapper;
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="inspector">The inspector to wrap</param>
        //----------------------------------------------------
        public InspectorWrapper(Outlook.Inspector inspector)
        {
            Inspector = inspector;
            // addItem returns null for anything other than mail or meeting items.
            _itemwrapper = Items.addItem(inspector.CurrentItem);
            _item = inspector.CurrentItem;
            ConnectEvents();
            Trace.TraceInformation("Initialize new inspector");
        }

        public void insert_click(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            // The license is checked before the service, so an expired license is reported first.
            if (!LicenseMan.checkLicenseAtRuntime(30))
            {
                System.Windows.Forms.MessageBox.Show("Your evaluation period has ended or you have exceeded the item limit. " +
                    "Please purchase a valid license at http://wwww.ralvario.example.");
                return;
            }
             // ND alone is refused here; only S3 or Azure can take an upload.
             if ((Config.enable!=Config.SERVICE.S3)&&( Config.enable!=Config.SERVICE.AZ))
            {
                System.Windows.Forms.MessageBox.Show("Please enable S3 or Azure before proceeding.");
                return;
            }
            //we create a separate thread to upload files. The main thread still allows outlook to continue
            //processing its messages (e.g., the attachment Send),
            //otherwise the upload process may freeze Outlook.
            System.Threading.ThreadStart threadstart = new ThreadStart(ThreadEntry);
            System.Threading.Thread thread = new System.Threading.Thread(threadstart);
            // The thread shows a Windows Forms dialog, which needs a single-threaded apartment.
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
        }

        public void compress_click(Office.CommandBarButton Ctrl, ref bool CancelDefault)
        {
            string err;
            if (!Attach.compressAttachments(_item, out err))
            {
                System.Windows.Forms.MessageBox.Show("Failed. Err msg: " + err);
            }                 
        }

        private void ThreadEntry()
        {
            // Counts the upload dialogs open for this item. The lock is needed because several
            // such threads can run at once.
            lock (_itemwrapper) //item  wrapper same as inspector wrapper (add item method), add a lock
                _itemwrapper.uploadInProgress++;

            (new InsertFile(_itemwrapper)).ShowDialog();

            // Decremented after the dialog closes, which keeps the count balanced.
            lock (_itemwrapper)
                _itemwrapper.uploadInProgress--;         
        }
             
        /// <summary>
        /// Clear the Inspector object on Close.
        /// </summary>
        //---------------------------------------------------
        private void InspectorWrapper_Close()
        {
            Trace.TraceInformation("Closing inspector");  
            // References are dropped before the forced collection so COM objects held only by this
            // wrapper can be finalized.
            _item = null;

            DisconnectEvents();
            Inspector = null;

            GC.Collect();
            GC.WaitForPendingFinalizers();

            // Called last, after events are disconnected and references are dropped.
            OnClosed();
        }

        private void InspectorWrapper_BeforeSize(ref bool Cancel)
        {
          
        }

        private void InspectorWrapper_BeforeMove(ref bool Cancel)
        {
           
        }

        private void InspectorWrapper_BeforeMinimize(ref bool Cancel)
        {
           
        }

        private void InspectorWrapper_BeforeMaximize(ref bool Cancel)
        {
            
        }

        private void InspectorWrapper_Activate()
        {
            Config.activeInspectorWrapper = this;
        }

        private void InspectorWrapper_Deactivate()
        {
            // Cleared on deactivate, so the field is null while no inspector has focus.
            Config.activeInspectorWrapper = null;
        }
    }


    /// <summary>
    /// Keeps one wrapper per open inspector, keyed by Id, so each stays referenced until its Closed
    /// event removes it.
    /// </summary>
    public class Inspectors
    {
        /// <summary>
        /// Held in a field so the COM object whose NewInspector event is hooked stays referenced.
        /// </summary>
        private Outlook.Inspectors _Inspectors;
        private Dictionary<Guid, InspectorWrapper> _WrappedInspectors;

        public Inspectors(Outlook.Inspectors inspectors)
        {
            _Inspectors = inspectors;
            _WrappedInspectors = new Dictionary<Guid, InspectorWrapper>();
            // Inspectors that are already open get wrapped before new ones are subscribed to.
            foreach (Outlook.Inspector inspector in _Inspectors)
            {
                _Inspectors_NewInspector(inspector);
            }
            _Inspectors.NewInspector += new InspectorsEvents_NewInspectorEventHandler(_Inspectors_NewInspector);
        }

        ~Inspectors()
        {
            _WrappedInspectors.Clear();
            _Inspectors = null;
        }    
          
        private void _Inspectors_NewInspector(Outlook.Inspector Inspector)
        {
            InspectorWrapper wrappedInspector = new InspectorWrapper(Inspector);
            wrappedInspector.Closed += new WrapperClosedDelegate(wrappedObject_Closed);
            // Indexer assignment replaces an entry with a duplicate Id instead of throwing.
            _WrappedInspectors[wrappedInspector.Id] = wrappedInspector;
        }

        void wrappedObject_Closed(Guid id)
        {
            _WrappedInspectors.Remove(id);
        }
    }
}
