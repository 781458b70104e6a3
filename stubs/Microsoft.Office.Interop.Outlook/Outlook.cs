// Stand-in for Outlook's interop assembly (Microsoft.Office.Interop.Outlook): an in-memory
// Outlook with one session, its Inbox and Deleted Items, explorers, inspectors, mail and
// meeting items and their attachments. Members marked "stand-in" are what Outlook's own user
// interface does (a message arriving, selecting, reading an attachment); the example host
// calls them in the user's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0 }

    /// Outlook's collections: counted, indexed from 1, enumerated over a snapshot.
    public abstract class OneBased<T> : IEnumerable
    {
        protected readonly List<T> _list = new List<T>();

        public int Count { get { return _list.Count; } }

        public T this[int Index] { get { return _list[Index - 1]; } }

        public IEnumerator GetEnumerator()
        {
            return _list.ToArray().GetEnumerator();
        }

        internal void Remove(T item)
        {
            _list.Remove(item);
        }
    }

    public class Application : ApplicationEvents_11_Event
    {
        private object _activeWindow;

        public Application()
        {
            Session = new NameSpace();
            Explorers = new Explorers(this);
            Inspectors = new Inspectors(this);
            Running = this;
        }

        /// Stand-in: the Outlook of this process (the COM helper reads its session's user).
        public static Application Running { get; private set; }

        public NameSpace Session { get; private set; }
        public Explorers Explorers { get; private set; }
        public Inspectors Inspectors { get; private set; }

        public event ApplicationEvents_11_OptionsPagesAddEventHandler OptionsPagesAdd;

        /// <summary>
        /// Type is ignored in this stub; Outlook accepts only "MAPI" here.
        /// </summary>
        public NameSpace GetNamespace(string Type)
        {
            return Session;
        }

        public Explorer ActiveExplorer()
        {
            // The first explorer still open is returned, whichever one is active; Outlook returns
            // the topmost explorer.
            return Explorers.Count > 0 ? Explorers[1] : null;
        }

        public object CreateItem(OlItemType ItemType)
        {
            return new MailItem(this);
        }

        /// Stand-in: Outlook's Tools > Options dialog, with the pages the add-ins add.
        public OptionsDialog CreateOptionsDialog()
        {
            PropertyPages pages = new PropertyPages();
            if (OptionsPagesAdd != null)
                OptionsPagesAdd(pages);
            return new OptionsDialog(pages);
        }

        // One window is active at a time: activating one deactivates the one before.
        internal void Activate(object window, Action raiseActivate)
        {
            if (_activeWindow == window)
                return;
            object previous = _activeWindow;
            _activeWindow = window;
            if (previous is Explorer)
                ((Explorer)previous).RaiseDeactivate();
            else if (previous is Inspector)
                ((Inspector)previous).RaiseDeactivate();
            raiseActivate();
        }

        internal void Closed(object window)
        {
            if (_activeWindow != window)
                return;
            _activeWindow = null;
            Explorer explorer = ActiveExplorer();
            if (explorer != null)
                explorer.Activate();
        }
    }

    public class Recipient
    {
        public string Name { get; internal set; }
        public string Address { get; internal set; }
    }

    public class NameSpace
    {
        private readonly MAPIFolder _inbox = new MAPIFolder();
        private readonly MAPIFolder _deleted = new MAPIFolder();

        internal NameSpace()
        {
            CurrentUser = new Recipient { Name = Environment.UserName, Address = Environment.UserName + "@localhost" };
        }

        public Recipient CurrentUser { get; private set; }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            // Any folder type other than olFolderInbox gives Deleted Items in this stub; Outlook
            // returns the folder of the type asked for.
            return FolderType == OlDefaultFolders.olFolderInbox ? _inbox : _deleted;
        }
    }

    public class MAPIFolder
    {
        internal MAPIFolder()
        {
            Items = new Items(this);
        }

        public Items Items { get; private set; }
    }

    public class Items : OneBased<OutlookItem>
    {
        private readonly MAPIFolder _folder;

        internal Items(MAPIFolder folder)
        {
            _folder = folder;
        }

        public event ItemsEvents_ItemAddEventHandler ItemAdd;

        /// Stand-in: an item arrives in this folder.
        public void Deliver(object Item)
        {
            OutlookItem item = (OutlookItem)Item;
            item.Parent = _folder;
            _list.Add(item);
            if (ItemAdd != null)
                ItemAdd(item);
        }
    }

    public class Explorers : OneBased<Explorer>
    {
        private readonly Application _application;

        internal Explorers(Application application)
        {
            _application = application;
        }

        public event ExplorersEvents_NewExplorerEventHandler NewExplorer;

        /// Opens a new explorer on a folder.
        public Explorer Add(MAPIFolder Folder)
        {
            Explorer explorer = new Explorer(_application, Folder);
            _list.Add(explorer);
            if (NewExplorer != null)
                NewExplorer(explorer);
            return explorer;
        }
    }

    public class Selection : OneBased<object>
    {
        internal Selection(object[] items)
        {
            _list.AddRange(items);
        }
    }

    public class Explorer : ExplorerEvents_10_Event
    {
        private readonly Application _application;

        internal Explorer(Application application, MAPIFolder folder)
        {
            _application = application;
            CurrentFolder = folder;
            Selection = new Selection(new object[0]);
        }

        public MAPIFolder CurrentFolder { get; private set; }
        public Selection Selection { get; private set; }

        private event ExplorerEvents_10_ActivateEventHandler _activate;
        private event ExplorerEvents_10_DeactivateEventHandler _deactivate;
        private event ExplorerEvents_10_SelectionChangeEventHandler _selectionChange;
        private event ExplorerEvents_10_CloseEventHandler _close;
        event ExplorerEvents_10_ActivateEventHandler ExplorerEvents_10_Event.Activate { add { _activate += value; } remove { _activate -= value; } }
        event ExplorerEvents_10_DeactivateEventHandler ExplorerEvents_10_Event.Deactivate { add { _deactivate += value; } remove { _deactivate -= value; } }
        event ExplorerEvents_10_SelectionChangeEventHandler ExplorerEvents_10_Event.SelectionChange { add { _selectionChange += value; } remove { _selectionChange -= value; } }
        event ExplorerEvents_10_CloseEventHandler ExplorerEvents_10_Event.Close { add { _close += value; } remove { _close -= value; } }
        // Window moves, view and folder switches and clipboard actions do not happen here.
        public event ExplorerEvents_10_ViewSwitchEventHandler ViewSwitch;
        public event ExplorerEvents_10_BeforeViewSwitchEventHandler BeforeViewSwitch;
        public event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
        public event ExplorerEvents_10_BeforeFolderSwitchEventHandler BeforeFolderSwitch;
        public event ExplorerEvents_10_BeforeSizeEventHandler BeforeSize;
        public event ExplorerEvents_10_BeforeMoveEventHandler BeforeMove;
        public event ExplorerEvents_10_BeforeMinimizeEventHandler BeforeMinimize;
        public event ExplorerEvents_10_BeforeMaximizeEventHandler BeforeMaximize;
        public event ExplorerEvents_10_BeforeItemPasteEventHandler BeforeItemPaste;
        public event ExplorerEvents_10_BeforeItemCutEventHandler BeforeItemCut;
        public event ExplorerEvents_10_BeforeItemCopyEventHandler BeforeItemCopy;

        public void Activate()
        {
            _application.Activate(this, () => { if (_activate != null) _activate(); });
        }

        internal void RaiseDeactivate()
        {
            if (_deactivate != null)
                _deactivate();
        }

        public void Close()
        {
            if (_close != null)
                _close();
            _application.Explorers.Remove(this);
            _application.Closed(this);
        }

        /// Stand-in: the user selects these items.
        public void Select(params object[] items)
        {
            Selection = new Selection(items);
            if (_selectionChange != null)
                _selectionChange();
        }
    }

    public class Inspectors : OneBased<Inspector>
    {
        private readonly Application _application;

        internal Inspectors(Application application)
        {
            _application = application;
        }

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        /// Opens an inspector on an item.
        public Inspector Add(object Item)
        {
            Inspector inspector = new Inspector(_application, Item);
            _list.Add(inspector);
            if (NewInspector != null)
                NewInspector(inspector);
            return inspector;
        }
    }

    public class Inspector : InspectorEvents_10_Event
    {
        private readonly Application _application;

        internal Inspector(Application application, object item)
        {
            _application = application;
            CurrentItem = item;
            ((OutlookItem)item).Inspector = this;
        }

        public object CurrentItem { get; private set; }

        private event InspectorEvents_10_ActivateEventHandler _activate;
        private event InspectorEvents_10_DeactivateEventHandler _deactivate;
        private event InspectorEvents_10_CloseEventHandler _close;
        event InspectorEvents_10_ActivateEventHandler InspectorEvents_10_Event.Activate { add { _activate += value; } remove { _activate -= value; } }
        event InspectorEvents_10_DeactivateEventHandler InspectorEvents_10_Event.Deactivate { add { _deactivate += value; } remove { _deactivate -= value; } }
        event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close { add { _close += value; } remove { _close -= value; } }
        // The window is not moved or resized here.
        public event InspectorEvents_10_BeforeSizeEventHandler BeforeSize;
        public event InspectorEvents_10_BeforeMoveEventHandler BeforeMove;
        public event InspectorEvents_10_BeforeMinimizeEventHandler BeforeMinimize;
        public event InspectorEvents_10_BeforeMaximizeEventHandler BeforeMaximize;

        public void Activate()
        {
            _application.Activate(this, () => { if (_activate != null) _activate(); });
        }

        internal void RaiseDeactivate()
        {
            if (_deactivate != null)
                _deactivate();
        }

        /// Closes the window: the item's Close first, which may cancel it.
        public void Close()
        {
            // This Close takes no SaveMode; Outlook's Inspector.Close asks whether to save,
            // discard or prompt.
            if (!((OutlookItem)CurrentItem).RaiseClose())
                return;
            ((OutlookItem)CurrentItem).Inspector = null;
            if (_close != null)
                _close();
            _application.Inspectors.Remove(this);
            _application.Closed(this);
        }
    }

    /// <summary>
    /// Empty in this stub; Outlook's UserProperties has Count, Add, Find and Remove.
    /// </summary>
    public class UserProperties
    {
    }

    /// <summary>
    /// Empty in this stub; Outlook's ItemProperties gives an item's built-in and custom properties.
    /// </summary>
    public class ItemProperties
    {
    }

    /// What a mail and a meeting item have in common.
    public abstract class OutlookItem : ItemEvents_10_Event
    {
        protected OutlookItem()
        {
            Attachments = new Attachments();
            Body = "";
            HTMLBody = "";
            BodyFormat = OlBodyFormat.olFormatPlain;
            Categories = "";
            Mileage = "";
            Subject = "";
            // The ID is set when the item is created here; Outlook sets EntryID only once the item
            // is saved or sent.
            EntryID = Guid.NewGuid().ToString("N").ToUpper();
            UserProperties = new UserProperties();
            ItemProperties = new ItemProperties();
        }

        public Attachments Attachments { get; private set; }
        public string Body { get; set; }
        /// <summary>
        /// Body and HTMLBody are independent strings here; in Outlook, setting HTMLBody also
        /// updates Body and sets BodyFormat to olFormatHTML.
        /// </summary>
        public string HTMLBody { get; set; }
        public OlBodyFormat BodyFormat { get; set; }
        public string Categories { get; set; }
        public string EntryID { get; private set; }
        public string Mileage { get; set; }
        public string Subject { get; set; }
        public bool UnRead { get; set; }
        public UserProperties UserProperties { get; private set; }
        public ItemProperties ItemProperties { get; private set; }
        public MAPIFolder Parent { get; internal set; }
        internal Inspector Inspector { get; set; }

        private event ItemEvents_10_CloseEventHandler _close;
        private event ItemEvents_10_AttachmentReadEventHandler _attachmentRead;
        private event ItemEvents_10_ForwardEventHandler _forward;
        private event ItemEvents_10_SendEventHandler _send;
        event ItemEvents_10_CloseEventHandler ItemEvents_10_Event.Close { add { _close += value; } remove { _close -= value; } }
        event ItemEvents_10_AttachmentReadEventHandler ItemEvents_10_Event.AttachmentRead { add { _attachmentRead += value; } remove { _attachmentRead -= value; } }
        event ItemEvents_10_ForwardEventHandler ItemEvents_10_Event.Forward { add { _forward += value; } remove { _forward -= value; } }
        event ItemEvents_10_SendEventHandler ItemEvents_10_Event.Send { add { _send += value; } remove { _send -= value; } }

        /// The store is memory: there is nothing to write.
        public void Save()
        {
        }

        public object Move(MAPIFolder DestFldr)
        {
            if (Parent != null)
                Parent.Items.Remove(this);
            DestFldr.Items.Deliver(this);
            return this;
        }

        /// Deletes the item; in Deleted Items this is for good.
        public void Delete()
        {
            // In any folder the item only leaves that folder in this stub and lands nowhere;
            // Outlook moves it to Deleted Items.
            if (Parent != null)
                Parent.Items.Remove(this);
            Parent = null;
        }

        /// A copy of the message with its attachments, handed to the Forward event;
        /// null when a handler cancels.
        public object Forward()
        {
            OutlookItem copy = (OutlookItem)MemberwiseClone();
            copy.Attachments = Attachments.Copy();
            copy.Subject = "FW: " + Subject;
            copy.EntryID = Guid.NewGuid().ToString("N").ToUpper();
            copy.Parent = null;
            copy.Inspector = null;
            copy._close = null;
            copy._attachmentRead = null;
            copy._forward = null;
            copy._send = null;
            bool cancel = false;
            if (_forward != null)
                _forward(copy, ref cancel);
            return cancel ? null : copy;
        }

        /// The Send event, then the message is sent and its window closes.
        public void Send()
        {
            bool cancel = false;
            if (_send != null)
                _send(ref cancel);
            if (cancel)
                return;
            // The sent item is put in no folder here; Outlook moves it to the Outbox.
            if (Inspector != null)
                Inspector.Close();
            else
                RaiseClose();
        }

        /// Stand-in: the user opens attachment Index.
        public void ReadAttachment(int Index)
        {
            if (_attachmentRead != null)
                _attachmentRead(Attachments[Index]);
        }

        internal bool RaiseClose()
        {
            bool cancel = false;
            if (_close != null)
                _close(ref cancel);
            return !cancel;
        }
    }

    public class MailItem : OutlookItem
    {
        public MailItem(Application application)
        {
        }
    }

    public class MeetingItem : OutlookItem
    {
        public MeetingItem(Application application)
        {
        }
    }

    public class Attachments : OneBased<Attachment>
    {
        /// Attaches the file Source: by value (its bytes are kept) or by reference (its path).
        public Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            // Position is ignored in this stub; Outlook uses it to place the attachment in the
            // body of a rich-text message.
            string path = Path.GetFullPath((string)Source);
            bool byReference = Type is OlAttachmentType && (OlAttachmentType)Type == OlAttachmentType.olByReference;
            Attachment att = new Attachment(this, byReference ? OlAttachmentType.olByReference : OlAttachmentType.olByValue,
                Path.GetFileName(path), byReference ? path : "", byReference ? null : File.ReadAllBytes(path));
            att.DisplayName = DisplayName as string ?? att.FileName;
            _list.Add(att);
            return att;
        }

        internal int IndexOf(Attachment att)
        {
            return _list.IndexOf(att) + 1;
        }

        internal Attachments Copy()
        {
            Attachments copy = new Attachments();
            foreach (Attachment att in _list)
                copy._list.Add(new Attachment(copy, att.Type, att.FileName, att.PathName, att.Data) { DisplayName = att.DisplayName });
            return copy;
        }
    }

    public class Attachment
    {
        private readonly Attachments _parent;

        internal Attachment(Attachments parent, OlAttachmentType type, string fileName, string pathName, byte[] data)
        {
            _parent = parent;
            Type = type;
            FileName = fileName;
            PathName = pathName;
            Data = data;
        }

        internal byte[] Data { get; private set; }

        public string DisplayName { get; set; }
        public string FileName { get; private set; }
        public string PathName { get; private set; }
        public OlAttachmentType Type { get; private set; }
        public int Index { get { return _parent.IndexOf(this); } }
        public int Size { get { return Data == null ? 0 : Data.Length; } }

        public void SaveAsFile(string Path)
        {
            if (Data != null)
                File.WriteAllBytes(Path, Data);
            else
                File.Copy(PathName, Path, true);
        }

        public void Delete()
        {
            _parent.Remove(this);
        }
    }

    public class PropertyPages : IEnumerable
    {
        private readonly List<KeyValuePair<object, string>> _pages = new List<KeyValuePair<object, string>>();

        public void Add(object Page, string Title)
        {
            _pages.Add(new KeyValuePair<object, string>(Page, Title));
        }

        public IEnumerator GetEnumerator()
        {
            return _pages.GetEnumerator();
        }
    }
}
