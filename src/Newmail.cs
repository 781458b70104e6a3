/*
 * Detaches attachments from mail as it arrives in the inbox. initEvent hooks Items_ItemAdd to the
 * inbox Items collection once. Each new item passes the license check and, when auto-detach is on,
 * is converted by Attach.convertToCloud. Failures are reported through the NewErrMsg event.
 */
using System;
using System.Diagnostics;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;

namespace ralvario
{
    public static class Newmail
    {
        public static event NewErrMsgDelegate NewErrMsg;
        static void OnNewErrMsg(String message)
        {
            // With no subscribers, the message is dropped.
            if (NewErrMsg != null)
            {
                NewErrMsg(message);
            }
        }
        public static void Items_ItemAdd(Object Item)
        {
            // first see if license is valid
            int count = 0;
            // Each item counts as one against the license only when auto-detach is on.
            if (Config.autodetach)
                count = 1;
            // A failed license check returns without any message.
            if (!LicenseMan.checkLicenseAtRuntime(count))
                    return;

            if (Config.autodetach)
            {
                try
                {
                    string errmsg = null;
                    if (!Attach.convertToCloud(Item, out errmsg))
                        OnNewErrMsg(errmsg);
                }
                catch (Exception ex)
                {
                    Trace.TraceError("Error auto detaching. Msg: " + ex.Message);
                    OnNewErrMsg("Exception in auto-detaching. Err: " + ex.Message); 
                }
            }
        }
        static Boolean newmailHooked = false;
        // Outlook stops raising ItemAdd once the Items object it was hooked on is collected
        static Microsoft.Office.Interop.Outlook.Items inboxItems = null;

        public static void initEvent()
        {
            // The newmailHooked flag keeps repeated calls from attaching the handler more than
            // once.
            if (newmailHooked)
                return;
            inboxItems = Config._inboxFolder.Items;
            inboxItems.ItemAdd += new ItemsEvents_ItemAddEventHandler(Items_ItemAdd);
            newmailHooked = true;
        }
    }
}
