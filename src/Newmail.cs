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
            if (NewErrMsg != null)
            {
                NewErrMsg(message);
            }
        }
        public static void Items_ItemAdd(Object Item)
        {
            // first see if license is valid
            int count = 0;
            if (Config.autodetach)
                count = 1;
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

        public static void initEvent()
        {
            if (newmailHooked)
                return;
            Config._inboxFolder.Items.ItemAdd += new ItemsEvents_ItemAddEventHandler(Items_ItemAdd);
            newmailHooked = true;
        }
    }
}
