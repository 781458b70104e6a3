// Stand-in for Outlook's interop assembly (Microsoft.Office.Interop.Outlook): the event
// interfaces, delegates and enums that the add-in uses, under the interop's names.
namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// Each of these enums holds only a few of Outlook's members, with Outlook's values; Outlook's
    /// OlDefaultFolders also has the Outbox, Sent Mail and other folders.
    /// </summary>
    public enum OlDefaultFolders { olFolderDeletedItems = 3, olFolderInbox = 6 }
    public enum OlAttachmentType { olByValue = 1, olByReference = 4 }
    public enum OlBodyFormat { olFormatPlain = 1, olFormatHTML = 2 }

    public delegate void ApplicationEvents_11_OptionsPagesAddEventHandler(PropertyPages Pages);
    /// <summary>
    /// Only OptionsPagesAdd is declared here; Outlook's application events also include ItemSend,
    /// NewMail, Startup and Quit.
    /// </summary>
    public interface ApplicationEvents_11_Event
    {
        event ApplicationEvents_11_OptionsPagesAddEventHandler OptionsPagesAdd;
    }

    public delegate void ItemsEvents_ItemAddEventHandler(object Item);
    public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer Explorer);
    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public delegate void ExplorerEvents_10_ActivateEventHandler();
    public delegate void ExplorerEvents_10_DeactivateEventHandler();
    public delegate void ExplorerEvents_10_SelectionChangeEventHandler();
    public delegate void ExplorerEvents_10_CloseEventHandler();
    public delegate void ExplorerEvents_10_ViewSwitchEventHandler();
    public delegate void ExplorerEvents_10_BeforeViewSwitchEventHandler(object NewView, ref bool Cancel);
    public delegate void ExplorerEvents_10_FolderSwitchEventHandler();
    public delegate void ExplorerEvents_10_BeforeFolderSwitchEventHandler(object NewFolder, ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeSizeEventHandler(ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeMoveEventHandler(ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeMinimizeEventHandler(ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeMaximizeEventHandler(ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeItemPasteEventHandler(ref object ClipboardContent, MAPIFolder Target, ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeItemCutEventHandler(ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeItemCopyEventHandler(ref bool Cancel);
    public interface ExplorerEvents_10_Event
    {
        event ExplorerEvents_10_ActivateEventHandler Activate;
        event ExplorerEvents_10_DeactivateEventHandler Deactivate;
        event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
        event ExplorerEvents_10_CloseEventHandler Close;
        event ExplorerEvents_10_ViewSwitchEventHandler ViewSwitch;
        event ExplorerEvents_10_BeforeViewSwitchEventHandler BeforeViewSwitch;
        event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
        event ExplorerEvents_10_BeforeFolderSwitchEventHandler BeforeFolderSwitch;
        event ExplorerEvents_10_BeforeSizeEventHandler BeforeSize;
        event ExplorerEvents_10_BeforeMoveEventHandler BeforeMove;
        event ExplorerEvents_10_BeforeMinimizeEventHandler BeforeMinimize;
        event ExplorerEvents_10_BeforeMaximizeEventHandler BeforeMaximize;
        event ExplorerEvents_10_BeforeItemPasteEventHandler BeforeItemPaste;
        event ExplorerEvents_10_BeforeItemCutEventHandler BeforeItemCut;
        event ExplorerEvents_10_BeforeItemCopyEventHandler BeforeItemCopy;
    }

    public delegate void InspectorEvents_10_ActivateEventHandler();
    public delegate void InspectorEvents_10_DeactivateEventHandler();
    public delegate void InspectorEvents_10_CloseEventHandler();
    public delegate void InspectorEvents_10_BeforeSizeEventHandler(ref bool Cancel);
    public delegate void InspectorEvents_10_BeforeMoveEventHandler(ref bool Cancel);
    public delegate void InspectorEvents_10_BeforeMinimizeEventHandler(ref bool Cancel);
    public delegate void InspectorEvents_10_BeforeMaximizeEventHandler(ref bool Cancel);
    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_ActivateEventHandler Activate;
        event InspectorEvents_10_DeactivateEventHandler Deactivate;
        event InspectorEvents_10_CloseEventHandler Close;
        event InspectorEvents_10_BeforeSizeEventHandler BeforeSize;
        event InspectorEvents_10_BeforeMoveEventHandler BeforeMove;
        event InspectorEvents_10_BeforeMinimizeEventHandler BeforeMinimize;
        event InspectorEvents_10_BeforeMaximizeEventHandler BeforeMaximize;
    }

    public delegate void ItemEvents_10_CloseEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_AttachmentReadEventHandler(Attachment Attachment);
    public delegate void ItemEvents_10_ForwardEventHandler(object Forward, ref bool Cancel);
    public delegate void ItemEvents_10_SendEventHandler(ref bool Cancel);
    /// <summary>
    /// Only four item events are declared here; Outlook's item events also include Open, Read,
    /// Write, Reply and others.
    /// </summary>
    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_CloseEventHandler Close;
        event ItemEvents_10_AttachmentReadEventHandler AttachmentRead;
        event ItemEvents_10_ForwardEventHandler Forward;
        event ItemEvents_10_SendEventHandler Send;
    }

    /// A page of Outlook's Options dialog.
    public interface PropertyPage
    {
        void Apply();
        bool Dirty { get; }
        void GetPageInfo(ref string HelpFile, ref int HelpContext);
    }

    /// What hosts a PropertyPage: the page tells it that its Dirty state changed.
    public interface PropertyPageSite
    {
        void OnStatusChange();
    }
}
