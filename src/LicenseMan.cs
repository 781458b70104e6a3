/*
 * Keeps the add-in's trial and license state encrypted in two current-user registry locations and
 * decides which features are on. checkLicenseAtStartup reads both copies, decrypts and compares
 * them, then sets the Config feature flags along with the shared static fields registered,
 * evalsent, evalStartTime, username and useremail. checkLicenseAtRuntime and register read those
 * fields, so startup has to run first. callserver is the only network path: it encrypts a
 * colon-separated submission, posts it and decrypts the reply. updateLicense writes both copies
 * together, which keeps them equal.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace ralvario
{
    public class LicenseMan
    {
        /// <summary>
        /// Value name of the first encrypted copy, stored under registry1.
        /// </summary>
        private const string KEY1 = "Features";
        /// <summary>
        /// Value name of the second encrypted copy, stored under registry2, the key that also holds
        /// the query and serial values.
        /// </summary>
        private const string KEY2 = "Registration";
        private const string FILE = @"Microsoft Office\installation___log.txt";
        private const string PASSWORDBASE = "PASSWORDBASE_PLACEHOLDER";
        private const string PASSWORD = "LICENSE_QUERY_PLACEHOLDR";
        private const int THRESHOLD = 300;
        /// <summary>
        /// Path pieces joined in the static constructor into the two registry paths.
        /// </summary>
        private static String k1, k2, k3, k4, k5, k6;
        private static string registry1;
        public static string registry2;

        /// <summary>
        /// Both paths are relative to HKEY_CURRENT_USER and are joined with single backslashes.
        /// </summary>
        static LicenseMan()
        {
            k1 = "Software";
            k2 = "RalvaRio";
            k3 = "Microsoft";
            k4 = "Addin";
            k5 = "Office";
            k6 = "Outlook";
            registry1 = k1 + "\\" + k3 + "\\" + k5 + "\\" + k6;
            registry2 = k1 + "\\" + k2 + "\\" + k4;
        }

        /// <summary>
        /// Day the trial began. It is set only on first run and on a valid trial, and
        /// checkLicenseAtRuntime measures the 30 days from it.
        /// </summary>
        private static DateTime evalStartTime;
        public static bool registered = false;
        public static string version = "3.1.0";
        /// <summary>
        /// True once the server has accepted the evaluation report. Startup loads it from the
        /// encrypted query value, which starts with "done" once the report is sent.
        /// </summary>
        private static bool evalsent = false;
        /// <summary>
        /// Filled by checkLicenseAtStartup from the helper COM object and sent in every server
        /// submission. It stays null if startup returns before reading it, and concatenating null
        /// yields an empty field.
        /// </summary>
        private static string username = null;
        private static string useremail = null;

        public LicenseMan()
        {

        }

        /// <summary>
        /// Writes the same plaintext to both locations, each encrypted with a different password.
        /// Startup decrypts each with its own password and treats any mismatch as expired, so both
        /// writes have to succeed together. CreateSubKey opens the key or creates it if missing.
        /// </summary>
        private static void updateLicense(string info)
        {
            Microsoft.Win32.RegistryKey key;
            //write to HKEY_CURRENT_USER\Software\Microsoft\Office\Outlook
            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(registry1);
            System.Diagnostics.Trace.Assert(key != null);
            //encrypt info
            string toRecord = EncDec.Encrypt(info, PASSWORDBASE + "1st");
            key.SetValue(KEY1, toRecord);
            key.Close();

            // write to HKEY_CURRENT_USER\Software\RalvaRio\Addin
            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(registry2);
            System.Diagnostics.Trace.Assert(key != null);
            //encrypt info
            toRecord = EncDec.Encrypt(info, PASSWORDBASE + "2nd");
            key.SetValue(KEY2, toRecord);
            key.Close();
        }

        /// <summary>
        /// The outcome depends on the raw registry values: both missing means first run, an
        /// unreadable or mismatched pair means expired, a Standard or Enterprise prefix means
        /// registered, and otherwise the stored start date decides between an active trial and an
        /// expired one.
        /// </summary>
        public static void checkLicenseAtStartup()
        {
            string val1 = null;
            string val2 = null;
            string val3 = null;
            string val4 = null;

            Type t;
            // Where COM activation is not implemented, the type is looked up by its
            // assembly-qualified name instead.
            try
            {
                t = Type.GetTypeFromProgID("OCHelper.OCSafeCurrentUser");
            }
            catch (NotImplementedException)
            {
                // no COM (Mono): the helper's class under its own name
                t = Type.GetType("OCHelper.OCSafeCurrentUser, OCHelper");
            }
            // If the helper type is missing, the method returns without setting any Config flag or
            // the user fields.
            if (t == null)
            {
                MessageBox.Show("RalvaRio Attachment Manager cannot find OCHelper.dll. The installation may not have been successful. Please either reinstall, or run 'regsvr32 OCHelper.dll'");
                return;
            }
            // Name and SMTP address are read once and kept in the static fields for later
            // submissions, after which Cleanup is called on the helper.
            Redemption.SafeCurrentUser user = (Redemption.SafeCurrentUser)Activator.CreateInstance(t);
            username = user.Name;
            useremail = user.SMTPAddress;
            user.Cleanup();

            Microsoft.Win32.RegistryKey key1 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registry1);
            if (key1 != null)
            {
                try
                {
                    // val3 keeps the raw stored text and val1 the decrypted text. A read or
                    // decrypt failure is only traced, so val3 can be non-null while val1 stays
                    // null, and that leads to the expired branch below.
                    object val = key1.GetValue(KEY1);
                    val3 = (string)val;
                    if (!string.IsNullOrEmpty(val3))
                    {
                        val1 = EncDec.Decrypt(val3, PASSWORDBASE + "1st");
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceError("Fail to read registry key1, " + e.Message);
                }
                key1.Close();
            }

            Microsoft.Win32.RegistryKey key2 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registry2);
            if (key2 != null)
            {
                try
                {
                    object val = key2.GetValue(KEY2);
                    val4 = (string)val;
                    if (!string.IsNullOrEmpty(val4))
                    {
                        val2 = EncDec.Decrypt(val4, PASSWORDBASE + "2nd");
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceError("Fail to read registry key2, " + e.Message);
                }
                key2.Close();
            }

            // First run is decided from the raw values, so if only one copy exists it is not a
            // first run; it fails the comparison below and counts as expired.
            if (val3 == null && val4 == null)
            {
                //never started
                evalStartTime = DateTime.Today;
                // Trial record format is year,month,day with a trailing comma; the later Split
                // gives four parts and ignores the empty last one.
                string toRecord = DateTime.Today.Year.ToString() + "," + DateTime.Today.Month.ToString() + "," + DateTime.Today.Day.ToString() + ",";
                //write to registry
                try
                {
                    updateLicense(toRecord);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceError("Fail to update registry info, " + e.Message);
                }
                Microsoft.Win32.RegistryKey key;
                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(registry2);
                System.Diagnostics.Trace.Assert(key != null);
                // Marks the evaluation report as not yet sent. The trial check below accepts only
                // a query value beginning with "notyet" or "done".
                val4 = EncDec.Encrypt("notyet" + DateTime.Today.Minute.ToString() + DateTime.Today.Second.ToString(), PASSWORD);
                key.SetValue("query", val4);
                key.Close();
                Config.standardfeature = true;
                Config.enterprisefeature = false;
                MessageBox.Show("Thank you for evaluating RalvaRio solutions. You have 30 days of free trial. If you do not register, please make sure to reattach your attachments before the expiration date.");
                return;
            }

            // Both copies must decrypt and match exactly; otherwise all features are turned off.
            if (val1 == null || val2 == null || val1 != val2)
            {
                MessageBox.Show("Your evaluation period has expired. Thank you for trying out RalvaRio.");
                Config.standardfeature = false;
                Config.enterprisefeature = false;
                return;
            }

            //else the information is valid
            if (val1.StartsWith("Standard"))
            {
                Config.standardfeature = true;
                Config.enterprisefeature = false;
                //we consider it is not evaluation version
                registered = true;
                return;
            }
            if (val1.StartsWith("Enterprise"))
            {
                Config.standardfeature = true;
                Config.enterprisefeature = true;
                //we consider it is not evaluation version
                registered = true;
                return;
            }
            //either expired, or active
            string[] vals = val1.Split(',');
            DateTime prev = new DateTime(int.Parse(vals[0]), int.Parse(vals[1]), int.Parse(vals[2]));
            DateTime now = DateTime.Today;
            TimeSpan diff = now - prev;

            // The window is 0 to 30 days inclusive; a start date in the future gives a negative
            // span and counts as expired. For example, 10 days after the start the message reports
            // 20 days left.
            if (diff.Days >= 0 && diff.Days <= 30)
            {
                bool evalValid = false;
                try
                {
                    key2 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registry2);
                    // A query value that decrypts to neither prefix leaves evalValid false, so the
                    // trial falls through to expired even inside the 30 days.
                    string val = (string)key2.GetValue("query");
                    string evaldone = EncDec.Decrypt(val, PASSWORD);
                    if (evaldone != null && evaldone.StartsWith("notyet"))
                    {
                        evalsent = false;
                        evalValid = true;
                    }
                    else if (evaldone != null && evaldone.StartsWith("done"))
                    {
                        evalsent = true;
                        evalValid = true;
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.TraceError("Fail to read evalsent, " + e.Message);
                }
                finally
                {
                    key2.Close();
                }
                if (evalValid)
                {
                    MessageBox.Show("Thank you for trying out RalvaRio. You have " + (30 - diff.Days).ToString() + " days of free trial left.");
                    Config.standardfeature = true;
                    Config.enterprisefeature = false;
                    evalStartTime = prev;
                    return;
                }
            }

            //expired
            MessageBox.Show("Your evaluation period has expired. Thank you for trying out RalvaRio.");
            Config.standardfeature = false;
            Config.enterprisefeature = false;
        }

        /// <summary>
        /// Registered users pass at once and disabled features fail at once. During a trial, each
        /// call until the server accepts tries to report the evaluation. A "success" reply stores
        /// the done marker. A "failure" reply writes an expiring record and disables features. Any
        /// other reply or an exception is ignored and the day check still runs. The limit here is
        /// strictly more than 30 days, so day 30 still passes, as it does at startup.
        /// </summary>
        public static bool checkLicenseAtRuntime(int numMessage)
        {
            if (registered)
            {
                return true;
            }
            if (!Config.standardfeature)
            {
                return false;
            }
            //evaluation
            //write to registry
            Microsoft.Win32.RegistryKey key;
            key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(registry2);
            System.Diagnostics.Trace.Assert(key != null);
            string val = null;
            if (!evalsent)
            {
                // Evaluation submission format is eval:version:name:email: with a trailing colon.
                string submission = "eval:" + version + ":" + username + ":" + useremail + ":";
                string res = null;
                try
                {
                    res = callserver(submission);
                }
                catch
                {
                    res = null;
                }
                if (res != null && res.StartsWith("success"))
                {
                    val = EncDec.Encrypt("done" + DateTime.Today.Minute.ToString() + DateTime.Today.Second.ToString(), PASSWORD);
                    key.SetValue("query", val);
                    evalsent = true;
                }
                else if (res != null && res.StartsWith("failure"))
                {
                    // Writing an old date to both copies makes the next startup parse it, find it
                    // well over 30 days past and report expiry.
                    updateLicense("1999,9,9");  //expire
                    Config.standardfeature = false;
                    Config.enterprisefeature = false;
                    // Called after the feature flags change, here and in the other branches that
                    // alter them.
                    Config.init();
                    return false;
                }
            }
            //check for 30 days
            TimeSpan diff = DateTime.Today - evalStartTime;
            // evalStartTime was set by checkLicenseAtStartup on its first-run or valid-trial path.
            if (diff.Days > 30)
            {
                Config.standardfeature = false;
                Config.enterprisefeature = false;
                Config.init();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the encrypted submission in the query string of a POST with an empty body, reads
        /// the whole reply and returns it decrypted. Any failure is rethrown as a plain Exception
        /// carrying only the message, so callers cannot tell network errors from decryption errors
        /// by type.
        /// </summary>
        private static string callserver(string submission)
        {
            string filename = "http://www.registration.example/reg_user.php?submit=" + EncDec.Encrypt(submission, PASSWORD);
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(filename);
            request.Method = "POST";
            request.ContentLength = 0;
            System.Net.HttpWebResponse response = null;
            string result = null;
            System.IO.Stream responseStream = null;
            System.IO.StreamReader reader = null;
            try
            {
                response = (System.Net.HttpWebResponse)request.GetResponse();
                responseStream = response.GetResponseStream();
                reader = new System.IO.StreamReader(responseStream);
                string msg = reader.ReadToEnd();
                result = EncDec.Decrypt(msg, PASSWORD);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                // Reader, stream and response are closed in reverse order of opening, each only if
                // it was created.
                if (reader != null) reader.Close();
                if (responseStream != null) responseStream.Close();
                if (response != null) response.Close();
            }
            return result;
        }

        /// <summary>
        /// Returns true after a successful revoke or registration. A fixed twenty-digit serial
        /// starts revocation of the stored serial instead of registering. Registration sends
        /// version:serial:name:email:, expects a reply shaped like kind:year,month,day, checks the
        /// reply date and then writes the license.
        /// </summary>
        public static bool register(string serial)
        {
            if (string.IsNullOrEmpty(serial))
            {
                MessageBox.Show("Please input your serial number before registering.");
                return false;
            }
            string submission = null;
            string response = null;
            string[] msgs = null;
            if (serial.Equals("01234567890123456789"))
            {
                DialogResult r = MessageBox.Show("Are you sure you want to revoke your current license?", "RalvaRio AttachmentManager", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (r == DialogResult.OK)
                {
                    Microsoft.Win32.RegistryKey key;
                    // The serial was stored under registry2 by a successful registration; if the
                    // key or value is missing, val stays null and revocation stops.
                    key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registry2);
                    string val = null;
                    if (key != null)
                    {
                        try
                        {
                            val = (string)key.GetValue("serial");
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show("Failed to revoke. No serial number. Err: " + e.Message);
                            return false;
                        }
                    }
                    if (val == null)
                    {
                        MessageBox.Show("Failed to revoke. No serial number.");
                        return false;
                    }
                    // Revocation submission format is revoke:serial:name:email:.
                    submission = "revoke:" + val + ":" + username + ":" + useremail + ":";
                    try
                    {
                        response = callserver(submission);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("Failed to revoke. Please check your network connection. Err: " + e.Message);
                        return false;
                    }
                    if (response == null || !response.StartsWith("success"))
                    {
                        MessageBox.Show("Failed to revoke. Server err: " + response);
                        return false;
                    }
                    // Writes an expiring record to both copies and clears registered, so the
                    // features stay off on later runs as well.
                    updateLicense("1999,9,9");  //expire
                    Config.standardfeature = false;
                    Config.enterprisefeature = false;
                    registered = false;
                    Config.init();
                    MessageBox.Show("Your license " + val + " has been successfully revoked. You can now register the same serial number for a different user/machine.");
                    return true;
                }
                return false;
            }
            submission = version + ":" + serial + ":" + username + ":" + useremail + ":";
            try
            {
                response = callserver(submission);
            }
            catch (Exception e)
            {
                MessageBox.Show("Failed to register. Please check your network connection. Err: " + e.Message);
                return false;
            }
            try
            {
                // msgs[1] holds the server date. It must fall within two days either side of
                // today; for example, a server date three days ahead gives a span of -3 and is
                // rejected. A null or malformed reply throws and is reported as invalid.
                msgs = response.Split(':');
                string[] vals = msgs[1].Split(',');
                DateTime dtResponse = new DateTime(int.Parse(vals[0]), int.Parse(vals[1]), int.Parse(vals[2]));
                DateTime now = DateTime.Today;
                TimeSpan diff = now - dtResponse;
                if (diff.Days < -2 || diff.Days > 2)
                {
                    MessageBox.Show("Received invalid response from server.");
                    return false;
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Received invalid response from server. " + response + ". Err: " + e.Message);
                return false;
            }
            // Unlike the trial record, this one has no trailing comma; startup reads only its
            // prefix.
            string toRecord = DateTime.Today.Year.ToString() + "," + DateTime.Today.Month.ToString() + "," + DateTime.Today.Day.ToString();
            try
            {
                // The server kind is lowercase; the stored record uses a capitalized prefix, which
                // is what startup checks. Any other kind shows msgs[0] as the server's message.
                if (response.StartsWith("standard"))
                {
                    //write to registry
                    updateLicense("Standard," + toRecord);
                    Config.standardfeature = true;
                    Config.enterprisefeature = false;
                }
                else if (response.StartsWith("enterprise"))
                {
                    updateLicense("Enterprise," + toRecord);
                    Config.standardfeature = true;
                    Config.enterprisefeature = true;
                }
                else
                {
                    MessageBox.Show("Failed to register. Server error message: " + msgs[0]);
                    return false;
                }
                registered = true;
                //store serial number
                Microsoft.Win32.RegistryKey key;
                key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(registry2);
                System.Diagnostics.Trace.Assert(key != null);
                // Kept so that a later revocation can send the same serial back to the server.
                key.SetValue("serial", serial);
                Config.init();
                MessageBox.Show("Thank you for purchasing and registering RalvaRio AttachmentManager. Your registration is successful. All purchased features are enabled.");
            }
            catch (Exception e)
            {
                // A registry failure is only traced, and the method still returns true.
                System.Diagnostics.Trace.TraceError("Fail to update registry, " + e.Message);
            }
            return true;
        }
    }
}
