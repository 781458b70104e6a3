/*
 * Implements the Outlook property page for attachment detaching as a COM-visible user control,
 * moving settings between the current user's registry key and the form controls. On Load the page
 * first fetches its host site and then calls LoadOptions. Filling the controls fires the Changed
 * and cloud_SelectionChanged handlers, which mark the page dirty through OnDirty, so LoadOptions
 * clears the flag at its end. When the host calls Apply on a dirty page, SaveOptions validates the
 * inputs, checks cloud credentials, writes the registry values and calls Config.init. The combo
 * index picks the target (0 none, 1 Amazon S3, 2 network drive, 3 Azure) and also decides which
 * groups are shown or enabled.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using System.IO;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using System.Reflection;
using System.Diagnostics;
using Affirma.ThreeSharp.Model;
using Affirma.ThreeSharp;
using Exception = System.Exception;

namespace ralvario
{
    [ComVisible(true)]
    public partial class Options : UserControl, PropertyPage
    {
        /// <summary>
        /// Cloud keys stored before Config.protect were encrypted with this value, and LoadOptions
        /// still decrypts them with it. It must stay the same for those keys to be read back.
        /// </summary>
        const string PASSWORD = "CLOUDKEY_PLACEHOLDER_PWD";

        /// <summary>
        /// Host site that gets OnStatusChange whenever the dirty flag changes. It is null until
        /// OptionPage_Load runs, so OnDirty must not be reached before then.
        /// </summary>
        private PropertyPageSite _PropertyPageSite;
        /// <summary>
        /// True while the controls hold changes that have not been saved; Apply saves only while it
        /// is set.
        /// </summary>
        private bool _Dirty;

        #region default constructor
        public Options()
        {
            InitializeComponent();
            // Site lookup and option loading wait for the Load event instead of running here,
            // after InitializeComponent has built the controls.
            this.Load += new EventHandler(this.OptionPage_Load);
        }
        #endregion

        #region events

        /// <summary>
        /// Event handler for page loading
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OptionPage_Load(object sender, EventArgs e)
        {
            // Get the property page site.
            _PropertyPageSite = this.GetPropertyPageSite();

            // Load the options.
            this.LoadOptions();
        }

        private void browseND_Click(object sender, EventArgs e)
        {
            // Seeding the dialog with the current text makes it open on that folder; an empty box
            // leaves the dialog's own selection.
            if (!string.IsNullOrEmpty(ndpathTextbox.Text))
            {
                folderBrowserDialog1.SelectedPath = ndpathTextbox.Text;
            }
            DialogResult d = folderBrowserDialog1.ShowDialog();
            if (d == DialogResult.OK)
            {
                // Only OK writes back. The new text raises TextChanged, which marks the page dirty
                // through Changed.
                ndpathTextbox.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        /// <summary>
        /// Same pattern as browseND_Click, using the second dialog for the local cache directory.
        /// </summary>
        private void browseLocalDir_Click(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(localcacheTextbox.Text))
            {
                folderBrowserDialog2.SelectedPath = localcacheTextbox.Text;
            }
            DialogResult d = folderBrowserDialog2.ShowDialog();
            if (d == DialogResult.OK)
            {
                localcacheTextbox.Text = folderBrowserDialog2.SelectedPath;
            }
        }

        /// <summary>
        /// Validates the form and, only if every check passes, writes the settings under the
        /// per-user registry key and refreshes Config. On the first failed check it shows a message
        /// and returns false before anything is written, and Apply turns that false result into an
        /// exception.
        /// </summary>
        private bool SaveOptions()
        {
            // Normalized paths stay null when their section is unused; the index-0 branch below
            // never writes them.
            string localcachenormalized = null;
            string ndpathnormalized = null;

            if (cloudComboBox.SelectedIndex != 0)
            {
                // Paths are kept with forward slashes and no trailing slash. For example,
                // C:\cache\\ becomes C:/cache// and then C:/cache. LoadOptions turns them back
                // into backslashes for display.
                localcachenormalized = localcacheTextbox.Text.Replace('\\', '/');
                if (string.IsNullOrEmpty(localcachenormalized))
                {
                    MessageBox.Show("Local cache directory cannot be empty.");
                    return false;
                }

                // Strips every trailing slash, not just one.
                while (localcachenormalized.EndsWith("/"))
                {
                    localcachenormalized = localcachenormalized.Substring(0, localcachenormalized.Length - 1);
                }               

                // A missing directory can be created on the spot; declining the prompt or a failed
                // creation aborts the save.
                if (!Directory.Exists(localcachenormalized))
                {
                    DialogResult res1 = MessageBox.Show("Directory " + localcacheTextbox.Text + " does not exist. Do you want to create it?", "RalvaRio AttachmentManager", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (res1 == DialogResult.OK)
                    {
                        try
                        {
                            Directory.CreateDirectory(localcachenormalized);
                        }
                        catch (Exception exe)
                        {
                            MessageBox.Show("Fail to create directory " + localcacheTextbox.Text + ". Error msg: " + exe.Message + ". Please check the directory path.");
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // This check and the size check run for every selection, including no management. An
            // empty subdirectory or a non-numeric size therefore blocks saving index 0 as well.
            if (string.IsNullOrEmpty(subDirPathTextbox.Text))
            {
                MessageBox.Show("Subdirectory path cannot be empty");
                return false;
            }

            int sizeInt;
            // TryParse only validates here, and the text is converted again when written. For
            // example, "10" passes, while "1.5" and an empty box fail.
            if (!Int32.TryParse(sizeTextbox.Text, out sizeInt))
            {
                MessageBox.Show("Size has to be an integer multiple of KB");
                return false;
            }

            if (cloudComboBox.SelectedIndex == 2)
            {
                //if "ND" is checked, it means user wants to put attachments into Network Drive
                //So we should make sure if the ND path exists.
                ndpathnormalized = ndpathTextbox.Text.Replace('\\', '/');
                // Unlike the cache path, the network drive path keeps any trailing slashes.
                if (string.IsNullOrEmpty(ndpathnormalized))
                {
                    MessageBox.Show("ND path cannot be empty.");
                    return false;
                }
                if (!Directory.Exists(ndpathnormalized))
                {
                    DialogResult res1 = MessageBox.Show("Directory " + ndpathTextbox.Text + " does not exist. Do you want to create it?", "RalvaRio AttachmentManager", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                    if (res1 == DialogResult.OK)
                    {
                        try
                        {
                            Directory.CreateDirectory(ndpathnormalized);
                        }
                        catch (Exception exe)
                        {
                            MessageBox.Show("Fail to create directory " + ndpathTextbox.Text + ". Error msg: " + exe.Message + ". Please check the directory path.");
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // The region comes from the EU box, and S3.credentialCheck verifies the keys against
            // the bucket. The bucket name is lowercased here and again when stored, so the check
            // and the registry see the same value.
            if (cloudComboBox.SelectedIndex == 1)
            {
                //if "Amazon S3" is checked, it means user wants to put attachments into Amazon S3.
                //So we should check the credentials and connectivity.
                S3.S3Location s3location = S3.S3Location.US;
                if (euCheckbox.Checked)
                {
                    s3location = S3.S3Location.EU;
                }

                string errmsg = null;
                if (!S3.credentialCheck(AWSAccessKeyTextbox.Text, AWSSecretKeyTextbox.Text, bucketTextbox.Text.ToLower(), s3location, out errmsg))
                {
                    MessageBox.Show(errmsg);
                    return false;
                }
            }
            // Azure credentials are checked with the account, container and key exactly as typed,
            // with no case change.
            if (cloudComboBox.SelectedIndex == 3)
            {
                //if "Azure" is checked, it means user wants to put attachments in Azure store. So we should
                //check credentials and connectivity 
                string errmsg = null;
                Boolean credentialSuccess = false;

                credentialSuccess = ralvario.Azure.credentialCheck(azureAccountTextbox.Text, azureContainerTextbox.Text, azureKeyTextbox.Text, out errmsg);

                if (!credentialSuccess)
                {
                    MessageBox.Show(errmsg);
                    return false;
                }
            }
            #region Store preferences to registry
            //store preferences to registry on a per-user basis
            RegistryKey currentUserKey = Registry.CurrentUser.CreateSubKey(LicenseMan.registry2);
            // CreateSubKey on the line above opens the per-user key for writing, or creates it;
            // LoadOptions reads the same LicenseMan.registry2 path.
            Trace.Assert(currentUserKey != null);

            
            // Index 0 writes only enable, leaving every other stored value untouched for when a
            // target is chosen again, then refreshes Config and stops.
            if (cloudComboBox.SelectedIndex == 0)	//options:no management, ND, S3, Azure
            {
                currentUserKey.SetValue("enable", Config.SERVICE.NO, RegistryValueKind.DWord);
                currentUserKey.Close();
                Config.init();	//update Config with new value
                return true;
            }
            // Booleans are written as DWord values, and LoadOptions reads them back as int and
            // treats anything above zero as checked.
            currentUserKey.SetValue("autodetach", autoDetachCheckbox.Checked, RegistryValueKind.DWord);
            currentUserKey.SetValue("detachembedded", detachEmbeddedCheckbox.Checked, RegistryValueKind.DWord);
            currentUserKey.SetValue("localcache", localcachenormalized, RegistryValueKind.String);  //make sure there is no "\" before writing to Registry
            currentUserKey.SetValue("subDirPath", subDirPathTextbox.Text, RegistryValueKind.String);
            // Already validated by TryParse above; the number is the KB threshold shown by the
            // label beside the box.
            currentUserKey.SetValue("minSize", Convert.ToInt32(sizeTextbox.Text, 10), RegistryValueKind.DWord);
            // Encryption, compression and password settings are written only when
            // Config.enterprisefeature is set; otherwise the previously stored values remain.
            if (Config.enterprisefeature)
            {
                currentUserKey.SetValue("encrypt", encryptCheckbox.Checked, RegistryValueKind.DWord);
                currentUserKey.SetValue("compress", compressCheckbox.Checked, RegistryValueKind.DWord);
                currentUserKey.SetValue("randomkey", randomkeyCheckbox.Checked, RegistryValueKind.DWord);
                // The password goes through Config.protect before storage; LoadOptions reverses it
                // with Config.unprotect.
                string encryptkey = Config.protect(encryptKeyTextbox.Text);
                currentUserKey.SetValue("encryptkey", encryptkey, RegistryValueKind.String);
            }
            // Only the branch matching the combo index runs. It writes its own enable value plus
            // that target's settings, and settings of the other targets stay in the registry as
            // they were.
            if (cloudComboBox.SelectedIndex == 2)
            {
                currentUserKey.SetValue("enable", Config.SERVICE.ND, RegistryValueKind.DWord);
                currentUserKey.SetValue("ndpath", ndpathnormalized, RegistryValueKind.String);  //make sure there is no "\" before writing to Registry
            }
            if (cloudComboBox.SelectedIndex == 1)
            {
                currentUserKey.SetValue("enable", Config.SERVICE.S3, RegistryValueKind.DWord);
                // Cloud credentials are protected before storage. The bucket, EU flag and
                // Azure account and container are stored as entered.
                string awskey = Config.protect(AWSAccessKeyTextbox.Text);
                currentUserKey.SetValue("AWSAccessKey", awskey, RegistryValueKind.String);
                string awssecret = Config.protect(AWSSecretKeyTextbox.Text);
                currentUserKey.SetValue("AWSSecretKey", awssecret, RegistryValueKind.String);
                currentUserKey.SetValue("bucket", bucketTextbox.Text.ToLower(), RegistryValueKind.String);
                currentUserKey.SetValue("eu", euCheckbox.Checked, RegistryValueKind.DWord);
            }
            // LoadOptions maps Config.SERVICE.AZ back to combo index 3.
            if (cloudComboBox.SelectedIndex == 3)
            {
                currentUserKey.SetValue("enable", Config.SERVICE.AZ, RegistryValueKind.DWord);
                currentUserKey.SetValue("AzureAccount", azureAccountTextbox.Text, RegistryValueKind.String);
                string azurekey = Config.protect(azureKeyTextbox.Text);
                currentUserKey.SetValue("AzureKey", azurekey, RegistryValueKind.String);
                currentUserKey.SetValue("AzureContainer", azureContainerTextbox.Text, RegistryValueKind.String);
            }            
            #endregion
            
            // The key is closed before Config.init refreshes Config, so every write above has been
            // issued first.
            currentUserKey.Close();
            Config.init();	//update Config with new value

            return true;
        }

        /// <summary>
        /// Shared handler for the combo, the Encrypt box and the random-password box. It recomputes
        /// group visibility and control enabling from the current state, then marks the page dirty.
        /// </summary>
        private void cloud_SelectionChanged(object sender, EventArgs e)
        {
            // All three target groups sit at the same location, so all are hidden first and at
            // most one is shown again.
            s3configGroup.Visible = false;
            ndconfigGroup.Visible = false;
            azureconfigGroup.Visible = false;

            // Without Config.standardfeature the selection is forced to 0. If that changes the
            // index, the combo raises SelectedIndexChanged and this handler runs once more,
            // nested, with index 0.
            if (Config.standardfeature == false)
            {
                cloudComboBox.SelectedIndex = 0;
            }

            if (cloudComboBox.SelectedIndex == 2)
            {
                ndconfigGroup.Visible = true;
            }
            else if (cloudComboBox.SelectedIndex == 1)
            {
                s3configGroup.Visible = true;
            }
            else if (cloudComboBox.SelectedIndex == 3)
            {
                azureconfigGroup.Visible = true;
                azureAccountTextbox.Enabled = true;
                azureKeyTextbox.Enabled = true;
                azureAccountLabel.Enabled = true;
                azureKeyLabel.Enabled = true;
            }

            // The enterprise group is enabled only when a target is selected and
            // Config.enterprisefeature is set. Inside it, the random box needs Encrypt, and the
            // password field is enabled only when Encrypt is on and random is off. For example,
            // Encrypt on with random on leaves the password disabled.
            if (cloudComboBox.SelectedIndex != 0 && Config.enterprisefeature)
            {
                enterpriseGroup.Enabled = true;
                if (encryptCheckbox.Checked)
                {
                    randomkeyCheckbox.Enabled = true;
                    if (randomkeyCheckbox.Checked)
                    {
                        encryptkeyLabel.Enabled = false;
                        encryptKeyTextbox.Enabled = false;
                    }
                    else
                    {
                        encryptkeyLabel.Enabled = true;
                        encryptKeyTextbox.Enabled = true;
                    }
                }
                else
                {
                    randomkeyCheckbox.Enabled = false;
                    encryptKeyTextbox.Enabled = false;
                    encryptkeyLabel.Enabled = false;
                }
            }
            else
            {
                enterpriseGroup.Enabled = false;
            }

            // Index 0 disables all shared detach settings, the enterprise group included. Any
            // other index enables them, while the enterprise group keeps the state set above.
            if (cloudComboBox.SelectedIndex == 0)
            {
                autoDetachCheckbox.Enabled = false;
                detachEmbeddedCheckbox.Enabled = false;
                localcacheTextbox.Enabled = false;
                browseLocalCacheButton.Enabled = false;
                localcacheLabel.Enabled = false;
                enterpriseGroup.Enabled = false;
                subDirPathLabel.Enabled = false;
                subDirPathTextbox.Enabled = false;
                subDirPathButton.Enabled = false;
                sizeLabel.Enabled = false;
                sizeLabel1.Enabled = false;
                sizeTextbox.Enabled = false;
            }
            else
            {
                autoDetachCheckbox.Enabled = true;
                detachEmbeddedCheckbox.Enabled = true;
                localcacheTextbox.Enabled = true;
                browseLocalCacheButton.Enabled = true;
                localcacheLabel.Enabled = true;
                subDirPathLabel.Enabled = true;
                subDirPathButton.Enabled = true;
                subDirPathTextbox.Enabled = true;
                sizeLabel.Enabled = true;
                sizeLabel1.Enabled = true;
                sizeTextbox.Enabled = true;
            }
            // Every run marks the page dirty, including the runs triggered while LoadOptions fills
            // the controls; LoadOptions clears the flag at its end.
            this.OnDirty(true);
        }
        #endregion
        
        #region PropertyPage Members

        /// <summary>
        /// Apply the new options.
        /// </summary>
        public void Apply()
        {


            // If the page is dirty (ie, changed), save the options.
            if (_Dirty)
            {
                // Save the options.
                if (this.SaveOptions())
                {
                    // The page is no longer dirty.
                    this.OnDirty(false);
                }
                else
                {
                    // An error occured.
                    throw new Exception("Attachment Manager setting not saved");
                }
            }

        }

        /// The page has changed.
        public bool Dirty
        {
            get { return _Dirty; }
        }

        /// Called when we should display help because the user pressed F1.
        public void GetPageInfo(ref string HelpFile, ref int HelpContext)
        {
        }

        /// Caption for the tab that hosts this page.
        [DispId(-518)] 
        public string Caption
        {
            get
            {
                // The DispId(-518) attribute gives this property the standard OLE caption dispatch
                // id.
                return "Attachment Manager";
            }
        }

        /// <summary>
        /// Get the property page site.
        /// </summary>
        /// <returns></returns>
        private PropertyPageSite GetPropertyPageSite()
        {
            // There is not direct way to the property page site. We need to
            // trick the control into revealing it for us.
            // Where Windows Forms has no IOleObject (Mono), the site is the dialog hosting the page.
            Type unsafeNativeMethods = typeof(Control).Assembly.GetType("System.Windows.Forms.UnsafeNativeMethods");
            // When the internal WinForms type or its nested IOleObject is absent, the hosting form
            // is cast to PropertyPageSite instead. That cast throws InvalidCastException if the
            // form does not implement the interface.
            if (unsafeNativeMethods == null || unsafeNativeMethods.GetNestedType("IOleObject") == null)
                return (PropertyPageSite)this.FindForm();

            // 'Get the assembly location for System.Windows.Forms.
            Type objectType = typeof(object);
            string assemblyPath = objectType.Assembly.CodeBase.Replace("mscorlib.dll", "System.Windows.Forms.dll");
            assemblyPath = assemblyPath.Replace("file:///", "");

            // Build the fully qualified name for UnsafeNativeMethods, an internal 
            // class defined in the System.Windows.Forms assembly.
            String assemblyFullName = System.Reflection.AssemblyName.GetAssemblyName(assemblyPath).FullName;
            // An assembly-qualified name lets Type.GetType reach the internal UnsafeNativeMethods
            // class, which normal references cannot see.
            Type t = Type.GetType(Assembly.CreateQualifiedName(assemblyFullName, "System.Windows.Forms.UnsafeNativeMethods"));

            // Get the nested IOleObject type & method
            Type t2 = t.GetNestedType("IOleObject");
            // The control implements this internal interface, so invoking GetClientSite on this
            // returns the OLE client site the host supplied, which is then cast to
            // PropertyPageSite.
            MethodInfo m = t2.GetMethod("GetClientSite");

            //call the method, return the site
            Object o = m.Invoke(this, null);
            return (PropertyPageSite)o;
        }

        /// <summary>
        /// Property page is dirty.
        /// </summary>
        /// <param name="isDirty"></param>
        private void OnDirty(bool isDirty)
        {
            // The flag is set before OnStatusChange, so anything reading Dirty during the
            // notification sees the new value. This is why OptionPage_Load must assign the site
            // before loading.
            _Dirty = isDirty;
            _PropertyPageSite.OnStatusChange();
        }

        /// <summary>
        /// Load the options.
        /// </summary>
        private void LoadOptions()
        {
            //load options from registry
            RegistryKey currentUserKey;
            // Opens the key read-only, at the same path SaveOptions writes.
            currentUserKey = Registry.CurrentUser.OpenSubKey(LicenseMan.registry2);
            Trace.Assert(currentUserKey != null);

            try
            {
                // A fresh combo has no selection (-1). Index 0 is chosen first, so a stored enable
                // value outside the four known services still leaves a valid selection.
                if (cloudComboBox.SelectedIndex == -1)
                {
                    cloudComboBox.SelectedIndex = 0;
                }

                // SaveOptions stores the service as a DWord, and a missing value defaults to NO.
                // ND maps to index 2 and S3 to index 1, matching the order of items in the combo.
                Config.SERVICE service = (Config.SERVICE)currentUserKey.GetValue("enable", Config.SERVICE.NO);

                if (service == Config.SERVICE.NO)			//options:no management, ND, S3, Azure
                {
                    cloudComboBox.SelectedIndex = 0;
                }
                else if (service == Config.SERVICE.ND)
                {
                    cloudComboBox.SelectedIndex = 2;
                }
                else if (service == Config.SERVICE.S3)
                {
                    cloudComboBox.SelectedIndex = 1;
                }
                else if (service == Config.SERVICE.AZ)
                {
                    cloudComboBox.SelectedIndex = 3;
                }


                // A missing flag counts as unchecked; any stored value above zero counts as
                // checked.
                if ((int)currentUserKey.GetValue("autodetach", 0) > 0)
                {
                    autoDetachCheckbox.Checked = true;
                }
                else
                {
                    autoDetachCheckbox.Checked = false;
                }

                if ((int)currentUserKey.GetValue("detachembedded", 0) > 0)
                {
                    detachEmbeddedCheckbox.Checked = true;
                }
                else
                {
                    detachEmbeddedCheckbox.Checked = false;
                }

                // Stored with forward slashes, so C:/cache is shown as C:\cache. A missing value
                // leaves the textbox as it is.
                string localcachefromreg = (string)currentUserKey.GetValue("localcache", null);
                if (localcachefromreg != null)
                {
                    localcacheTextbox.Text = localcachefromreg.Replace('/', '\\'); //in registry, forward slash "/" is used. For display, backslash "\" is used
                }

                // Defaults apply when a value was never written: this pattern for the subdirectory
                // and 10 for the KB threshold.
                subDirPathTextbox.Text = (string)currentUserKey.GetValue("subDirPath", "%Y_%M_%D_%A_%S");

                int sizeint = (int)currentUserKey.GetValue("minSize", 10);
                sizeTextbox.Text = sizeint.ToString();

                if ((int)currentUserKey.GetValue("encrypt", 0) > 0)
                {
                    encryptCheckbox.Checked = true;
                }
                else
                {
                    encryptCheckbox.Checked = false;
                }
                if ((int)currentUserKey.GetValue("compress", 0) > 0)
                {
                    compressCheckbox.Checked = true;
                }
                else
                {
                    compressCheckbox.Checked = false;
                }
                if ((int)currentUserKey.GetValue("randomkey", 0) > 0)
                {
                    randomkeyCheckbox.Checked = true;
                }
                else
                {
                    randomkeyCheckbox.Checked = false;
                }

                // If Config.unprotect yields null, the stored text is shown unchanged.
                string encryptkeyfromreg = (string)currentUserKey.GetValue("encryptkey", null);
                if (encryptkeyfromreg != null)
                {
                    encryptKeyTextbox.Text = Config.unprotect(encryptkeyfromreg) ?? encryptkeyfromreg;
                }

                string ndpathfromreg = (string)currentUserKey.GetValue("ndpath", null);
                if (ndpathfromreg != null)
                {
                    ndpathTextbox.Text = ndpathfromreg.Replace('/', '\\');  //in registry, forward slash "/" is used. For display, backslash "\" is used.
                }

                // Cloud keys try Config.unprotect first and fall back to EncDec.Decrypt with
                // PASSWORD. If both give null, the textbox keeps its current text.
                string encryptedStr = (string)currentUserKey.GetValue("AWSAccessKey", null);
                string decryptedStr;
                if (encryptedStr != null)
                {
                    decryptedStr = Config.unprotect(encryptedStr) ?? EncDec.Decrypt(encryptedStr, PASSWORD);
                    if (decryptedStr != null)
                    {
                        AWSAccessKeyTextbox.Text = decryptedStr;
                    }
                }

                encryptedStr = (string)currentUserKey.GetValue("AWSSecretKey", null);
                if (encryptedStr != null)
                {
                    decryptedStr = Config.unprotect(encryptedStr) ?? EncDec.Decrypt(encryptedStr, PASSWORD);
                    if (decryptedStr != null)
                    {
                        AWSSecretKeyTextbox.Text = decryptedStr;
                    }
                }

                string bucketfromreg = (string)currentUserKey.GetValue("bucket", null);
                if (bucketfromreg != null)
                {
                    bucketTextbox.Text = bucketfromreg;
                }

                // Every target's settings are loaded whatever the stored service is, so switching
                // the combo later shows the values stored for that target.
                if ((int)currentUserKey.GetValue("eu", 0) > 0)
                {
                    euCheckbox.Checked = true;
                }
                else
                {
                    euCheckbox.Checked = false;
                }

                string azureAccountfromreg = (string)currentUserKey.GetValue("AzureAccount", null);
                if (azureAccountfromreg != null)
                {
                    azureAccountTextbox.Text = azureAccountfromreg;
                }
                encryptedStr = (string)currentUserKey.GetValue("AzureKey", null);
                if (encryptedStr != null)
                {
                    decryptedStr = Config.unprotect(encryptedStr) ?? EncDec.Decrypt(encryptedStr, PASSWORD);
                    if (decryptedStr != null)
                    {
                        azureKeyTextbox.Text = decryptedStr;
                    }
                }
                string azureContainerfromreg = (string)currentUserKey.GetValue("AzureContainer", null);
                if (azureContainerfromreg != null)
                {
                    azureContainerTextbox.Text = azureContainerfromreg;
                }
            }
            finally
            {
                // Closed in finally, so the key is released even if a cast of an unexpected value
                // type throws inside the try block.
                currentUserKey.Close();
            }
            // Filling the controls fired the change handlers, each of which set the dirty flag;
            // clearing it here leaves a freshly loaded page clean. This line is not reached if the
            // try block threw.
            this.OnDirty(false);
        }

        private void Changed(object sender, EventArgs e)
        {
            // Shared handler for text and checkbox changes that need no layout update.
            this.OnDirty(true);
        }

        #endregion
        /// <summary>
        /// Opens up the Registration dialog box
        /// </summary>
        private void RegisterBtn_Click(object sender, EventArgs e)
        {
            Registration frmReg;
            // Each dialog button follows the same pattern: create the dialog, show it modally, and
            // log any exception with Trace.TraceError instead of letting it leave the event
            // handler.
            try
            {
                frmReg = new Registration();
                frmReg.ShowDialog();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error loading the Registration dialog. Err: " + ex.Message);
            }
        }

        /// <summary>
        /// Opens up the About dialog box
        /// </summary>
        private void AboutBtn_Click(object sender, EventArgs e)
        {
            About frmAbout;
            try
            {
                frmAbout = new About();
                frmAbout.ShowDialog();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error loading the About dialog. Err: " + ex.Message);
            }
        }

        /// <summary>
        /// Opens up the Help dialog box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpBtn_Click(object sender, EventArgs e)
        {
            Help frmHelp;
            try
            {
                frmHelp = new Help();
                frmHelp.ShowDialog();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error loading the Help dialog. Err: " + ex.Message);
            }
        }

        private void subDirPathButton_Click(object sender, EventArgs e)
        {
            // The dialog is seeded with the current pattern. Its text is copied back only when its
            // status flag is true, and that copy fires Changed.
            Subpath subpath = new Subpath(subDirPathTextbox.Text);
            subpath.ShowDialog();
            if (subpath.status)
            {
                subDirPathTextbox.Text = subpath.textbox.Text;
            }

        }

    }

}
