/*
 * Holds static settings shared across the add-in and loads them from the current user's registry.
 * standardfeature and enterprisefeature must be set before init runs. init reads each value,
 * unwraps stored secrets with unprotect or, failing that, EncDec.Decrypt, and calls S3.init and
 * Azure.init when their credentials are present. It then calls Newmail.initEvent. The encrypt and
 * compress properties are views onto bits of the shared features mask, and protect and unprotect
 * wrap strings with Windows DPAPI for the current user.
 */
using System;
using Outlook = Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;

namespace ralvario
{
    class Config
    {
        public static Outlook.NameSpace _namespace = null;

        public static Outlook.MAPIFolder _deleteFolder = null; //handle delete emails
        public static Outlook.MAPIFolder _inboxFolder = null;

        /// <summary>
        /// Set by InspectorWrapper when an inspector activates and reset to null when it
        /// deactivates.
        /// </summary>
        public static InspectorWrapper activeInspectorWrapper = null;
        /// <summary>
        /// The Ribbon1 click handlers call through this field without checking it for null.
        /// </summary>
        public static ExplorerWrapper activeExplorerWrapper = null;
        public static string awsAccessKeyId = null;
        public static string awsSecretAccessKey = null;
        public static string bucket = null; //my bucket name
        public static string localbuffer = null; //buffer
        public static string ndpath = null; //network drive path
        public static bool standardfeature = false;
        public static bool enterprisefeature = false;
        /// <summary>
        /// Bit mask read and written through the encrypt and compress properties; for example, 12
        /// means both are on and 4 means only encryption.
        /// </summary>
        public static int features = 0; //combine ppl
        /// <summary>
        /// init reads this from the registry value enable, or forces it to NO when standardfeature
        /// is false.
        /// </summary>
        public static SERVICE enable = SERVICE.NO;
        public static bool detachEmbedded = false;
        public static bool autodetach = false;
        /// <summary>
        /// Key passed to EncDec.Decrypt for stored credentials that unprotect cannot read.
        /// </summary>
        private const string PASSWORD = "CLOUDKEY_PLACEHOLDER_PWD";
        public const int ENCRYPTION_BIT = 4;
        public const int COMPRESS_BIT = 8;
        /// <summary>
        /// The encrypt and compress properties test only ENCRYPTION_BIT and COMPRESS_BIT, not these
        /// older bits.
        /// </summary>
        public const int OLD_ENCRYPTION_BIT = 1;
        public const int OLD_COMPRESS_BIT = 2;
        /// <summary>
        /// The numbers matter because init casts the registry value straight to this enum: 1 gives
        /// S3, 2 gives ND and 3 gives AZ.
        /// </summary>
        public enum SERVICE
        {
            NO = 0,
            S3 = 1,
            ND = 2,
            AZ = 3
        }; //account type

        /// <summary>
        /// After init this holds the unprotected text, or the raw registry string when unprotect
        /// returns null.
        /// </summary>
        public static string encryptionkey = null; //in registry, encrypted. String (not byte array)
        public readonly static string encryptionIV = "IJKLMNOP"; //Keep it simple
        public static string accountName = null;
        public static string base64Key = null;
        public static string container = null;
        public static bool azureTrial = false;
        public static bool randomkey = false;

        //s3 subdirectory path
        public static string subDirPath = null;

        //cache minimum size
        public static int minSize = 0;

        public static bool compress
        {
            get
            {
                // With features = 12, 12 & 8 = 8, so this returns true; with features = 4 it
                // returns false.
                if ((features & COMPRESS_BIT) != 0)
                    return true;
                else
                    return false;
            }
            set
            {
                // Other bits are kept: features 12 with compress set to false gives 12 & ~8 = 4,
                // so encryption stays on.
                if (value == true)
                    features = features | COMPRESS_BIT; //set
                else
                    features = features & (~COMPRESS_BIT); //remove
            }
        }

        public static bool encrypt
        {
            get
            {
                if ((features & ENCRYPTION_BIT) != 0)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value == true)
                    features = features | ENCRYPTION_BIT; //set
                else
                    features = features & (~ENCRYPTION_BIT); //remove
            }
        }
        //initialize the account info
        public static void init()
        {
            //if standard feature is not allowed, 
            if (!standardfeature)
            {
                // With standardfeature false, the service is forced off and no registry value,
                // credential or event hookup is loaded.
                enable = SERVICE.NO;
                return;
            }

            RegistryKey savekey = Registry.CurrentUser.OpenSubKey(LicenseMan.registry2);
            // Trace.Assert reports a missing key but does not stop execution.
            Trace.Assert(savekey != null);

            // The finally block closes the key even when a cast below throws, such as a value
            // stored with another type; fields assigned before that point keep their new values.
            try
            {
                enable = (SERVICE)savekey.GetValue("enable", SERVICE.NO);

                //standard feature
                if (standardfeature)
                {
                    // Flags are DWORDs where any positive number means on; a missing value counts
                    // as 0.
                    if ((int)savekey.GetValue("autodetach", 0) > 0)
                        autodetach = true;
                    else
                        autodetach = false;

                    if ((int)savekey.GetValue("detachembedded", 0) > 0)
                        detachEmbedded = true;
                    else
                        detachEmbedded = false;

                    localbuffer = (string)savekey.GetValue("localcache", null);
                    //upload path
                    subDirPath = (string)savekey.GetValue("subDirPath", "%Y_%M_%D_%A_%S");
                    // Defaults to 10 when the value is absent.
                    minSize = (int)savekey.GetValue("minSize", 10);
                }
                //enterprise feature
                if (enterprisefeature)
                {
                    if ((int)savekey.GetValue("encrypt", 0) > 0)
                        encrypt = true;
                    else
                        encrypt = false;
                    if ((int)savekey.GetValue("compress", 0) > 0)
                        compress = true;
                    else
                        compress = false;

                    if ((int)savekey.GetValue("randomkey", 0) > 0)
                        randomkey = true;
                    else
                        randomkey = false;

                    encryptionkey = (string)savekey.GetValue("encryptkey", null);
                    // unprotect returns null for text that protect did not write, so the registry
                    // string is then kept as it stands.
                    if (encryptionkey != null)
                        encryptionkey = unprotect(encryptionkey) ?? encryptionkey;
                }

                ndpath = (string)savekey.GetValue("ndpath", null);

                //s3
                string key = (string)savekey.GetValue("AWSAccessKey", null);
                // Each secret is tried with DPAPI first and then with EncDec.Decrypt under
                // PASSWORD. A missing value leaves the field as it was, so a repeated init keeps
                // earlier credentials.
                if (key != null)
                    awsAccessKeyId = unprotect(key) ?? EncDec.Decrypt(key, PASSWORD);

                key = (string)savekey.GetValue("AWSSecretKey", null);
                if (key != null)
                    awsSecretAccessKey = unprotect(key) ?? EncDec.Decrypt(key, PASSWORD);

                bucket = (string)savekey.GetValue("bucket", null);

                // Both values must be non-null, including values kept from an earlier call.
                if ((awsAccessKeyId != null) && (awsSecretAccessKey != null))
                    S3.init();

                // A positive AzureTrial value swaps in the built-in trial account and key and
                // ignores AzureAccount and AzureKey.
                if ((int)savekey.GetValue("AzureTrial", 0) > 0)
                {
                    azureTrial = true;
                    accountName = trialAccount;
                    base64Key = trialKey;
                }
                else
                {
                    azureTrial = false;
                    // Unlike the AWS fields, this is overwritten with null when AzureAccount is
                    // missing.
                    accountName = (string)savekey.GetValue("AzureAccount", null);

                    key = (string)savekey.GetValue("AzureKey", null);
                    if (key != null)
                        base64Key = unprotect(key) ?? EncDec.Decrypt(key, PASSWORD);
                }

                container = (string)savekey.GetValue("AzureContainer", null);

                // Needs both account name and key; container may still be null here.
                if ((accountName != null) && (base64Key != null))
                    Azure.init();

                // Reached only if nothing above threw, whichever service is enabled.
                Newmail.initEvent();
            }
            finally
            {
                savekey.Close();
            }
        }

        //cloud keys and the encryption password are stored protected for the current user
        public static string protect(string text)
        {
            // Encrypts the UTF-8 bytes for the current Windows user with no extra entropy and
            // returns Base64. Text protected under one user account cannot be read under another.
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(text), null, DataProtectionScope.CurrentUser));
        }

        //null for a value that protect did not write: one stored before, with PASSWORD or plain
        public static string unprotect(string stored)
        {
            try
            {
                // Any failure, such as bad Base64 or data this user cannot decrypt, is caught and
                // turned into null so callers can try another decoding.
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public const string trialAccount = "YOUR_AZURE_TRIAL_ACCOUNT"; //Azure storage account (not storage server) name
        public const string trialKey = "YOUR_AZURE_TRIAL_KEY";
    }
}
