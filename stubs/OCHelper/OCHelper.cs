// Stand-in for the COM helper OCHelper.dll and the Redemption interface it serves: the
// current user of the Outlook session, read from the Outlook stand-in.
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;

namespace Redemption
{
    public interface SafeCurrentUser
    {
        string Name { get; }
        string SMTPAddress { get; }
        void Cleanup();
    }
}

namespace OCHelper
{
    [ProgId("OCHelper.OCSafeCurrentUser")]
    public class OCSafeCurrentUser : Redemption.SafeCurrentUser
    {
        private Recipient _user = Application.Running.Session.CurrentUser;

        public string Name { get { return _user.Name; } }
        public string SMTPAddress { get { return _user.Address; } }

        public void Cleanup()
        {
            _user = null;
        }
    }
}
