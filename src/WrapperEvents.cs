/*
 * Attaches and detaches the Outlook event handlers of the explorer, inspector and item wrappers,
 * and handles sending for items. Each wrapper casts its Outlook object to the matching events
 * interface. It adds its handlers in ConnectEvents and removes the very same set in
 * DisconnectEvents, so the two lists must change together. The explorer also listens for Newmail's
 * error messages. On Send, an item wrapper empties the CloudFile values in cloudDic under the same
 * lock that InsertFile uses when it adds them.
 */
using Microsoft.Office.Interop.Outlook;

namespace ralvario
{
    partial class ExplorerWrapper
    {
        /// <summary>
        /// Calling this twice adds every handler twice, so each Outlook event would reach the
        /// wrapper twice until DisconnectEvents also ran twice.
        /// </summary>
        private void ConnectEvents()
        {
            // The cast is needed because Explorer has methods named Activate and Close that hide
            // the events of the same names; the events interface exposes only the events.
            ExplorerEvents_10_Event events = (ExplorerEvents_10_Event)Explorer;
            events.Activate += new ExplorerEvents_10_ActivateEventHandler(ExplorerWrapper_Activate);
            events.Deactivate += new ExplorerEvents_10_DeactivateEventHandler(ExplorerWrapper_Deactivate);
            events.SelectionChange += new ExplorerEvents_10_SelectionChangeEventHandler(ExplorerWrapper_SelectionChange);
            events.Close += new ExplorerEvents_10_CloseEventHandler(ExplorerWrapper_Close);
            events.ViewSwitch += new ExplorerEvents_10_ViewSwitchEventHandler(ExplorerWrapper_ViewSwitch);
            events.BeforeViewSwitch += new ExplorerEvents_10_BeforeViewSwitchEventHandler(ExplorerWrapper_BeforeViewSwitch);
            events.FolderSwitch += new ExplorerEvents_10_FolderSwitchEventHandler(ExplorerWrapper_FolderSwitch);
            events.BeforeFolderSwitch += new ExplorerEvents_10_BeforeFolderSwitchEventHandler(ExplorerWrapper_BeforeFolderSwitch);
            events.BeforeSize += new ExplorerEvents_10_BeforeSizeEventHandler(ExplorerWrapper_BeforeSize);
            events.BeforeMove += new ExplorerEvents_10_BeforeMoveEventHandler(ExplorerWrapper_BeforeMove);
            events.BeforeMinimize += new ExplorerEvents_10_BeforeMinimizeEventHandler(ExplorerWrapper_BeforeMinimize);
            events.BeforeMaximize += new ExplorerEvents_10_BeforeMaximizeEventHandler(ExplorerWrapper_BeforeMaximize);
            events.BeforeItemPaste += new ExplorerEvents_10_BeforeItemPasteEventHandler(ExplorerWrapper_BeforeItemPaste);
            events.BeforeItemCut += new ExplorerEvents_10_BeforeItemCutEventHandler(ExplorerWrapper_BeforeItemCut);
            events.BeforeItemCopy += new ExplorerEvents_10_BeforeItemCopyEventHandler(ExplorerWrapper_BeforeItemCopy);
            // Unlike the lines above, this is not an Outlook event: the wrapper receives error
            // messages raised through Newmail for as long as it stays connected.
            Newmail.NewErrMsg += new NewErrMsgDelegate(AddNewErrMsg);
        }

        /// <summary>
        /// Each -= builds a fresh delegate, which still removes the handler added earlier because
        /// delegates with the same target and method compare equal.
        /// </summary>
        private void DisconnectEvents()
        {
            ExplorerEvents_10_Event events = (ExplorerEvents_10_Event)Explorer;
            events.Activate -= new ExplorerEvents_10_ActivateEventHandler(ExplorerWrapper_Activate);
            events.Deactivate -= new ExplorerEvents_10_DeactivateEventHandler(ExplorerWrapper_Deactivate);
            events.SelectionChange -= new ExplorerEvents_10_SelectionChangeEventHandler(ExplorerWrapper_SelectionChange);
            events.Close -= new ExplorerEvents_10_CloseEventHandler(ExplorerWrapper_Close);
            events.ViewSwitch -= new ExplorerEvents_10_ViewSwitchEventHandler(ExplorerWrapper_ViewSwitch);
            events.BeforeViewSwitch -= new ExplorerEvents_10_BeforeViewSwitchEventHandler(ExplorerWrapper_BeforeViewSwitch);
            events.FolderSwitch -= new ExplorerEvents_10_FolderSwitchEventHandler(ExplorerWrapper_FolderSwitch);
            events.BeforeFolderSwitch -= new ExplorerEvents_10_BeforeFolderSwitchEventHandler(ExplorerWrapper_BeforeFolderSwitch);
            events.BeforeSize -= new ExplorerEvents_10_BeforeSizeEventHandler(ExplorerWrapper_BeforeSize);
            events.BeforeMove -= new ExplorerEvents_10_BeforeMoveEventHandler(ExplorerWrapper_BeforeMove);
            events.BeforeMinimize -= new ExplorerEvents_10_BeforeMinimizeEventHandler(ExplorerWrapper_BeforeMinimize);
            events.BeforeMaximize -= new ExplorerEvents_10_BeforeMaximizeEventHandler(ExplorerWrapper_BeforeMaximize);
            events.BeforeItemPaste -= new ExplorerEvents_10_BeforeItemPasteEventHandler(ExplorerWrapper_BeforeItemPaste);
            events.BeforeItemCut -= new ExplorerEvents_10_BeforeItemCutEventHandler(ExplorerWrapper_BeforeItemCut);
            events.BeforeItemCopy -= new ExplorerEvents_10_BeforeItemCopyEventHandler(ExplorerWrapper_BeforeItemCopy);
            // The subscription holds a reference to this wrapper. Without this line the wrapper
            // would stay reachable, and AddNewErrMsg would still run after its explorer closed.
            Newmail.NewErrMsg -= new NewErrMsgDelegate(AddNewErrMsg);
        }
    }

    partial class InspectorWrapper
    {
        /// <summary>
        /// Hooks only the inspector's window events. The same kind of cast as for the explorer is
        /// needed because Inspector also has Close and Activate methods.
        /// </summary>
        private void ConnectEvents()
        {
            InspectorEvents_10_Event events = (InspectorEvents_10_Event)Inspector;
            events.Close += new InspectorEvents_10_CloseEventHandler(InspectorWrapper_Close);
            events.Activate += new InspectorEvents_10_ActivateEventHandler(InspectorWrapper_Activate);
            events.Deactivate += new InspectorEvents_10_DeactivateEventHandler(InspectorWrapper_Deactivate);
            events.BeforeMaximize += new InspectorEvents_10_BeforeMaximizeEventHandler(InspectorWrapper_BeforeMaximize);
            events.BeforeMinimize += new InspectorEvents_10_BeforeMinimizeEventHandler(InspectorWrapper_BeforeMinimize);
            events.BeforeMove += new InspectorEvents_10_BeforeMoveEventHandler(InspectorWrapper_BeforeMove);
            events.BeforeSize += new InspectorEvents_10_BeforeSizeEventHandler(InspectorWrapper_BeforeSize);
        }

        /// <summary>
        /// Removes the same seven handlers that ConnectEvents adds; keep both lists in step.
        /// </summary>
        private void DisconnectEvents()
        {
            InspectorEvents_10_Event events = (InspectorEvents_10_Event)Inspector;
            events.Close -= new InspectorEvents_10_CloseEventHandler(InspectorWrapper_Close);
            events.Activate -= new InspectorEvents_10_ActivateEventHandler(InspectorWrapper_Activate);
            events.Deactivate -= new InspectorEvents_10_DeactivateEventHandler(InspectorWrapper_Deactivate);
            events.BeforeMaximize -= new InspectorEvents_10_BeforeMaximizeEventHandler(InspectorWrapper_BeforeMaximize);
            events.BeforeMinimize -= new InspectorEvents_10_BeforeMinimizeEventHandler(InspectorWrapper_BeforeMinimize);
            events.BeforeMove -= new InspectorEvents_10_BeforeMoveEventHandler(InspectorWrapper_BeforeMove);
            events.BeforeSize -= new InspectorEvents_10_BeforeSizeEventHandler(InspectorWrapper_BeforeSize);
        }
    }

    public partial class ItemWrapper
    {
        /// <summary>
        /// Send leads to itemWrapper_send below, which Outlook raises before the message leaves.
        /// </summary>
        private void ConnectEvents()
        {
            ItemEvents_10_Event events = (ItemEvents_10_Event)_item;
            events.Close += new ItemEvents_10_CloseEventHandler(itemWrapper_close);
            events.AttachmentRead += new ItemEvents_10_AttachmentReadEventHandler(itemWrapper_attachmentRead);
            events.Forward += new ItemEvents_10_ForwardEventHandler(itemWrapper_forward);
            events.Send += new ItemEvents_10_SendEventHandler(itemWrapper_send);
        }

        private void DisconnectEvents()
        {
            ItemEvents_10_Event events = (ItemEvents_10_Event)_item;
            events.Close -= new ItemEvents_10_CloseEventHandler(itemWrapper_close);
            events.AttachmentRead -= new ItemEvents_10_AttachmentReadEventHandler(itemWrapper_attachmentRead);
            events.Forward -= new ItemEvents_10_ForwardEventHandler(itemWrapper_forward);
            events.Send -= new ItemEvents_10_SendEventHandler(itemWrapper_send);
        }

        /// <summary>
        /// The cloud files of a sent message are no longer unsent: closing it asks nothing.
        /// </summary>
        private void itemWrapper_send(ref bool Cancel)
        {
            // Locks the wrapper itself, the same object InsertFile locks when it stores a
            // CloudFile, so the two updates of cloudDic never interleave.
            lock (this)
            {
                // The keys are copied into a list first, so the loop can assign through the
                // indexer without changing the collection it enumerates.
                foreach (string key in new System.Collections.Generic.List<string>(cloudDic.Keys))
                {
                    // Keys stay and only their CloudFile values become null. Cancel is left
                    // unchanged, so the send goes ahead.
                    cloudDic[key] = null;
                }
            }
        }
    }
}
