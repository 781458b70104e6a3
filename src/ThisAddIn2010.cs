/*
 * Hooks an Outlook add-in into startup and shutdown, and moves attachment files to and from Azure
 * blob storage or Amazon S3. ThisAddIn runs the license check, stores the MAPI namespace and two
 * default folders in Config, then wraps explorers and inspectors and registers an options page.
 * Azure and S3 each offer the same static calls: init builds a shared client from Config,
 * credentialCheck tests new settings, and upload, download, queryString, delete and downloadImage
 * act on one stored object. Each init must run before the transfer calls, which read the static
 * client it sets. The features bit mask picks the key suffix and the local temp file for each
 * call, so upload, download, queryString and delete must agree on it.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using Affirma.ThreeSharp;
using Affirma.ThreeSharp.Model;
using Affirma.ThreeSharp.Query;
using Microsoft.Samples.ServiceHosting.StorageClient;
using Redemption;
using System.Web;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace ralvario {
    /// <summary>
    /// The add-in that Outlook loads: checks the license, reads the settings, wraps the
    /// explorers and inspectors, adds the options page and hands over the two ribbons.
    /// </summary>
    public class ThisAddIn : Microsoft.Office.Tools.Outlook.OutlookAddIn {
        /// <summary>
        /// Wrappers are kept in fields from startup to shutdown so they stay referenced while
        /// Outlook runs; shutdown only drops these references.
        /// </summary>
        private Explorers _explorers;
        private Inspectors _inspectors;

        /// <summary>
        /// Both handlers are attached in the constructor, so ThisAddIn_Startup and
        /// ThisAddIn_Shutdown run when the add-in starts and stops.
        /// </summary>
        public ThisAddIn() {
            this.Startup += new EventHandler(ThisAddIn_Startup);
            this.Shutdown += new EventHandler(ThisAddIn_Shutdown);
        }

        /// <summary>
        /// Order matters: the license check runs first, and the namespace and the Inbox and Deleted
        /// Items folders are stored in Config before Config.init runs. The options page handler is
        /// attached through the ApplicationEvents_11_Event interface, which carries the
        /// OptionsPagesAdd event.
        /// </summary>
        private void ThisAddIn_Startup(object sender, EventArgs e) {
            LicenseMan.checkLicenseAtStartup();
            Config._namespace = this.Application.GetNamespace("MAPI");
            Config._inboxFolder = Config._namespace.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderInbox);
            Config._deleteFolder = Config._namespace.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderDeletedItems);
            Config.init();
            _explorers = new Explorers(this.Application.Explorers);
            _inspectors = new Inspectors(this.Application.Inspectors);
            ((Microsoft.Office.Interop.Outlook.ApplicationEvents_11_Event)this.Application).OptionsPagesAdd +=
                new Microsoft.Office.Interop.Outlook.ApplicationEvents_11_OptionsPagesAddEventHandler(Application_OptionsPagesAdd);
        }

        /// <summary>
        /// Adds one Options page each time Outlook builds its options dialog; the caption argument
        /// is empty.
        /// </summary>
        private void Application_OptionsPagesAdd(Microsoft.Office.Interop.Outlook.PropertyPages Pages) {
            Pages.Add(new Options(), "");
        }

        /// <summary>
        /// Returns new instances of both ribbon classes in one array.
        /// </summary>
        protected override Microsoft.Office.Tools.Ribbon.OfficeRibbon[] CreateRibbonObjects() {
            return new Microsoft.Office.Tools.Ribbon.OfficeRibbon[] { new Ribbon1(), new inspectorRibbon() };
        }

        /// <summary>
        /// Removing with a new delegate works because delegates compare by target and method, so
        /// this detaches the handler added at startup.
        /// </summary>
        private void ThisAddIn_Shutdown(object sender, EventArgs e) {
            ((Microsoft.Office.Interop.Outlook.ApplicationEvents_11_Event)this.Application).OptionsPagesAdd -=
                new Microsoft.Office.Interop.Outlook.ApplicationEvents_11_OptionsPagesAddEventHandler(Application_OptionsPagesAdd);
            _explorers = null;
            _inspectors = null;
        }
    }

    /// <summary>
    /// Azure blob storage backend: a static client built by init from Config's account name and key
    /// serves upload, download, delete and signed links; the bucket argument names a container and
    /// key names a blob.
    /// </summary>
    public class Azure {
        private const String URI="http://blob.core.windows.net";

        /// <summary>
        /// Shared client set by init; it stays null if init never ran or threw, and the transfer
        /// methods read it directly, so init must have succeeded first.
        /// </summary>
        private static BlobStorage blobStorage= null;
        /// <summary>
        /// Failures are only logged, so a bad key leaves blobStorage unchanged; the retry policy is
        /// RetryN with 2 tries and 100 ms between them.
        /// </summary>
        public static void init() {
            try {
                StorageAccountInfo blobStorageAccount = new StorageAccountInfo(
                    new Uri(URI), false, Config.accountName, Config.base64Key);
                blobStorage = BlobStorage.Create(blobStorageAccount);
                blobStorage.RetryPolicy = RetryPolicies.RetryN(2, TimeSpan.FromMilliseconds(100));
            } catch (Exception ex ) {
                Trace.TraceError("Fail to initialize Azure account. Err: "+ex.Message);
            }
        }
        /// <summary>
        /// Tests settings with a throwaway client, so neither Config nor blobStorage changes.
        /// Returns true when the container exists or the user agrees to create it; cancelling, or
        /// any exception including one from the create call, returns false with a message for the
        /// user.
        /// </summary>
        public static Boolean credentialCheck(String accountName, String containerName,
                        String base64Key, out String message) {
            message = null;
            try {
                StorageAccountInfo storageAccount = new StorageAccountInfo(
                    new Uri(URI), false, accountName, base64Key);
                BlobStorage storage = BlobStorage.Create(storageAccount);
                storage.RetryPolicy = RetryPolicies.RetryN(2, TimeSpan.FromMilliseconds(100));
                BlobContainer container = storage.GetBlobContainer(containerName);
                if (!container.DoesContainerExist()) {
                    DialogResult result = MessageBox.Show("Container "+containerName+" does not exist. Do you want to create it?",
                    "RalvaRio AttachmentManager",
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1);
                    if (result==DialogResult.OK) {
                        // Created private, so its blobs need authorised access such as the signed
                        // links queryString builds.
                        container.CreateContainer(null, ContainerAccessControl.Private);
                    } else {
                        message = "Container "+ containerName +" not created. Please select a different container";
                        return false;
                    }
                }
                  
            } catch (Exception ex) {
                message = "Credential check failed. Please double check your account name and key. Err: " + ex.Message;
                Trace.TraceInformation("Azure credential check failed. "+ex.Message);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Uploads one file as blob key in container bucket. When compress or encrypt is set the
        /// file is zipped into Config.localbuffer first and '.zip' is added to the key, matching
        /// what download, delete and queryString append. Exceptions are logged and rethrown, so a
        /// normal return is always true.
        /// </summary>
        public static Boolean upload(String inputfile, String bucket, String key,
             Boolean compress, Boolean encrypt, String encryptionKey) {
            if (compress || encrypt) {
                /* Zip to a file first then upload the file */
                key = key + ".zip";
                String ifile = null;
                // If zipping fails, a partial zip is removed before the first exception is
                // rethrown; a failed clean-up is only logged.
                try {
                    // Example: inputfile C:\a\report.pdf gives ifile <localbuffer>/report.pdf.zip,
                    // and the key becomes <key>.zip.
                    ifile = Config.localbuffer + '/' + Path.GetFileName(inputfile) + ".zip";
                    Archive.zip(inputfile, ifile, compress, encrypt, encryptionKey);
                } catch {
                    try {
                        if (File.Exists(ifile)) {
                            File.Delete(ifile);
                        }
                    } catch (Exception e) {
                        Trace.TraceInformation("Fail to clean up temp zip file " + ifile + " in Azure upload. Err: " + e.Message);
                    }
                    throw;
                }
                // From here inputfile names the temp zip, which the finally block deletes.
                inputfile = ifile;
            }
            FileStream fs = null;
            try {
                fs = System.IO.File.OpenRead(inputfile);
                BlobContainer container = blobStorage.GetBlobContainer(bucket);
                // Only the container named ralvario is created on demand; other containers are
                // expected to exist already, which credentialCheck offers to arrange.
                if (bucket.Equals("ralvario") && !container.DoesContainerExist())
                    container.CreateContainer(null, ContainerAccessControl.Private);
                BlobProperties properties = new BlobProperties(key);
                properties.ContentType = "application/octet-stream";
                BlobContents contents = new BlobContents(fs);

                // The final argument true allows an existing blob with the same key to be
                // overwritten.
                container.CreateBlob(properties, contents, true);
               } catch (Exception ex) {
                Trace.TraceError("Azure fail to upload: " + ex.Message);
                throw;
            } finally {
                if (fs != null)
                    fs.Close();
                try {
                    if (compress || encrypt)
                        File.Delete(inputfile);
                } catch (Exception e) {
                    Trace.TraceInformation("Fail to delete temp file in Azure upload. Err msg: "+e.Message);
                }
            }
            return true;

        }
        /// <summary>
        /// Writes blob key to downloadfile. Either feature bit means the blob is stored as key.zip:
        /// it is saved beside downloadfile with '.zip' added, then unpacked with encryptionKey. On
        /// any failure the error is logged, temp files are removed and the exception is rethrown.
        /// </summary>
        public static Boolean download(String downloadfile, String bucket, String key, int features, String encryptionKey) {
            String targetFile = null;
            BlobContainer container = null;
        
            Boolean decompress = ((features & Config.COMPRESS_BIT) > 0);
            Boolean decrypt = ((features & Config.ENCRYPTION_BIT) > 0);
            if (decrypt || decompress)
                key = key + ".zip";

            if (decrypt || decompress) 
                targetFile = downloadfile + ".zip";
            else
                targetFile = downloadfile;
            // FileMode.Create truncates an existing file of that name; the stream is opened before
            // the try, so a failure to open propagates with nothing to clean up.
            FileStream os = System.IO.File.Open(targetFile, FileMode.Create);
            try {
                container = blobStorage.GetBlobContainer(bucket);
                BlobContents contents = new BlobContents(os);
                container.GetBlob(key, contents, true);
                
            } catch (Exception e) {
                Trace.TraceError(e.Message);
                // Closed here so the delete can succeed, because finally runs only after this
                // catch; the second Close from finally does no harm.
                os.Close();
                try {
                    File.Delete(targetFile);
                } catch (Exception ee) {
                    Trace.TraceInformation("Fail to clean up temp file " + targetFile + ". Err: " + ee.Message);
                }             
                throw;
            } finally {
                if (os != null)
                    os.Close();
            }

            /* if decrypt or decompress is on, we need clean up the temporary 'zip file' here */
            if (decrypt || decompress) {
                // The zip is removed whether or not extraction succeeds; an extraction error is
                // rethrown after the delete attempt.
                try {
                    Archive.unzip(targetFile, downloadfile, encryptionKey);
                } catch (Exception e) {
                    Trace.TraceError("Fail to extract file " + downloadfile + " from " + targetFile + ". Err: "+e.Message);
                    throw;
                } finally {
                    try {
                        File.Delete(targetFile);
                    } catch (Exception e) {
                        Trace.TraceInformation("Fail to clean up zip file " + targetFile + ". Err: " + e.Message);
                    }
                }
            }
            return true;

        }
        /// <summary>
        /// Builds a read-only https link carrying a blob shared access signature, or returns null
        /// if signing fails. A positive days sets expiry to now plus that many days in UTC,
        /// formatted with the invariant culture as year-month-day, 'T', time and 'Z'; days 0 uses
        /// the fixed far expiry.
        /// </summary>
        public static String queryString(String bucket, String key,
                            int features, int days) {
            if (((features & Config.ENCRYPTION_BIT) > 0) || ((features & Config.COMPRESS_BIT) > 0))
                key = key + ".zip";
            
            BlobContainer container=null;
            String download;
            // A read-only shared access signature of this blob, until the link expires (days 0: as S3's longest)
            String expiry = ((days == 0) ? new DateTime(2036, 12, 15) : DateTime.UtcNow.AddDays(days)).ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", System.Globalization.CultureInfo.InvariantCulture);
            String signature;
            try {
                container = blobStorage.GetBlobContainer(bucket);
                // HMAC-SHA256 over the string to sign, keyed with the decoded account key. The
                // fields, in order, are permission r, empty start time, expiry, the resource
                // /account/container/blob, an empty identifier and the service version, which must
                // match the sv parameter in the link.
                HMACSHA256 hmac = new HMACSHA256(Convert.FromBase64String(Config.base64Key));
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(
                    "r\n\n" + expiry + "\n/" + Config.accountName + "/" + bucket + "/" + key + "\n\n2012-02-12")));
            } catch (Exception e) {
                Trace.TraceError("Azure url query failure. Err: "+e.Message);
                return null;
            }            
            download =Config.accountName+".blob.core.windows.net/"
                            +bucket+'/'+key;
            // If download contains space, need to convert them into + or %20
            // %20 not working so using +
            download=download.Replace(' ','+');
            // The key goes into the path unescaped, but expiry and signature are escaped, since
            // base64 output can contain '+', '/' and '='.
            return "https://"+download+"?sv=2012-02-12&se="+Uri.EscapeDataString(expiry)
                            +"&sr=b&sp=r&sig="+Uri.EscapeDataString(signature);
        }
        /// <summary>
        /// Deletes the blob, adding '.zip' under the same rule as upload; errors are only logged
        /// and never reach the caller.
        /// </summary>
        public static void delete(String bucket, String key,
                            int features) {
            Boolean encrypt = ((features & Config.ENCRYPTION_BIT) > 0);
            Boolean compress = ((features & Config.COMPRESS_BIT) > 0);
            if (compress || encrypt)
                key = key + ".zip";
            try {
                BlobContainer container = blobStorage.GetBlobContainer(bucket);
                container.DeleteBlob(key);
            } catch (Exception e) {
                Trace.TraceError("Failed Azure delete. Err: "+e.Message);
            }
        } // delete

        /// <summary>
        /// Recognises a link made by queryString for the configured account and downloads that blob
        /// into bufferdir. Returns false, with the out values partly set, when the link is for
        /// another host or account or the target path would leave bufferdir; download errors
        /// propagate.
        /// </summary>
        public static Boolean downloadImage(String url, String bufferdir,
                 out String filename, out String bucket, out String key) {
            bucket = null;
            key = null;
            filename = null;
            // Reverses queryString's change of spaces to '+', then drops the query part.
            url = url.Replace('+', ' ');
            if (url.IndexOf('?') > 0)
                url = url.Substring(0, url.IndexOf('?'));

            int idx = url.IndexOf(".blob.core.windows.net/");
            if (idx < 1)
                return false;
            String acctname = url.Substring(8, idx - 8);
            if (!acctname.Equals(Config.accountName))
                return false;
            String remaining = url.Substring(idx + 23);
            bucket = remaining.Substring(0, remaining.IndexOf('/'));
            key = remaining.Substring(remaining.IndexOf('/') + 1);
            filename = key.Substring(key.IndexOf('/') + 1);
            if (!isWithinFolder(bufferdir, filename))
                return false;
            // features 0 means the key is used as given: no '.zip' is added and no unzip runs.
            download(bufferdir + "/" + filename, bucket, key, 0, null);
            return true;
        }

        /// <summary>
        /// Resolves both paths to absolute form and requires the target to start with the folder
        /// path plus a separator. For folder C:\buf, filename ..\x.txt resolves to C:\x.txt and is
        /// rejected. Case is ignored.
        /// </summary>
        private static Boolean isWithinFolder(String folder, String filename) {
            String baseDir = Path.GetFullPath(folder + "/");
            String target = Path.GetFullPath(folder + "/" + filename);
            return target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }


    } // Azure

    /// <summary>
    /// Amazon S3 backend through ThreeSharp with the same operations as Azure. It also reads and
    /// deletes objects flagged by OLD_COMPRESS_BIT or OLD_ENCRYPTION_BIT, which are stored with .gz
    /// and .encrypt suffixes, and it follows a 307 redirect on each request.
    /// </summary>
    public class S3 {
        /// <summary>
        /// Shared client built by init; null until init succeeds with both keys set.
        /// </summary>
        public static IThreeSharp service = null;
        public enum S3Location {
            US, EU
        }
        /// <summary>
        /// Fixed IV passed with the key when decrypting objects flagged by OLD_ENCRYPTION_BIT.
        /// </summary>
        private const String encryptionIV = "OLKCLOUD";

        /// <summary>
        /// Does nothing unless both keys are set; the SUBDOMAIN calling format puts the bucket name
        /// in the host name.
        /// </summary>
        public static void init () {
            if ((Config.awsAccessKeyId == null) || (Config.awsSecretAccessKey == null))
                return;
            try {
                ThreeSharpConfig config = new ThreeSharpConfig();
                config.AwsAccessKeyID = Config.awsAccessKeyId;
                config.AwsSecretAccessKey = Config.awsSecretAccessKey;
                config.Format = CallingFormat.SUBDOMAIN;
                service = new ThreeSharpQuery(config);
            } catch (Exception ex) {
                Trace.TraceError("Fail to init S3. Err: " + ex.Message);
            }
        }
        /// <summary>
        /// Lists the bucket with a throwaway client and maps S3 error codes to messages for the
        /// user. A missing bucket leads to a create prompt; if the user agrees and creation works,
        /// the method goes on to return true.
        /// </summary>
        public static Boolean credentialCheck (String awsAcessKey, String awsSecretKey,
                                              String bucketName, S3Location loc, out String message) {
            message = null;
            BucketAddResponse addResponse = null;
            BucketAddRequest addRequest = null;
            BucketListResponse listResponse = null;
            BucketListRequest listRequest = null;
            ThreeSharpConfig config = new ThreeSharpConfig();
            config.AwsAccessKeyID = awsAcessKey;
            config.AwsSecretAccessKey = awsSecretKey;
            IThreeSharp service = new ThreeSharpQuery(config);
            try {
                listRequest = new BucketListRequest(bucketName);
                listResponse = service.BucketList(listRequest);
                // The body is read and discarded; only whether these calls throw matters.
                listResponse.StreamResponseToString();
            } catch (ThreeSharpException tse) {

                if (tse.ErrorCode == "InvalidAccessKeyId") {
                    //AWS access key invalid  
                    message = "Invalid AWS Access Key ID";
                    return false;
                }
                if (tse.ErrorCode == "SignatureDoesNotMatch") {
                    //AWS secret key invalid
                    message = "Invalid AWS Secret Access Key. Also check if Bucket name follows the correct format.";
                    return false;
                }
                if (tse.ErrorCode == "AccessDenied") {
                    //valid AWS keys but cannot access a bucket owned by someone else
                    message = "Bucket existed already, but you do not have list permission. May be it is owned by someone else already?";
                    return false;
                }
                if (tse.ErrorCode == "NoSuchBucket") {
                    // valid AWS keys and cannot find the bucket. We will ask if we can create it
                    DialogResult result = MessageBox.Show("Bucket "+bucketName+" does not exist. Do you want to create it?",
                    "RalvaRio AttachmentManager", 
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button1);
                    if (result==DialogResult.OK) {
                        try {
                            addRequest = new BucketAddRequest(bucketName);
                            // US needs no body; for EU the enum name becomes the
                            // LocationConstraint value, giving
                            // <LocationConstraint>EU</LocationConstraint>.
                            if (loc != S3Location.US) {
                                string locationConstraint = "<CreateBucketConfiguration><LocationConstraint>"+loc.ToString()+"</LocationConstraint></CreateBucketConfiguration>";
                                addRequest.LoadStreamWithString(locationConstraint);
                            }
                            addResponse = service.BucketAdd(addRequest);
                            addResponse.DataStream.Close();
                        } catch (Exception e) {
                            message = "Error creating bucket "+bucketName +". Check Bucket name format. Error message: "+e.Message;
                            return false;
                        } finally {
                            if (addResponse != null && addResponse.DataStream != null)
                                addResponse.DataStream.Close();
                        }
                    } else {
                        message = "Bucket "+ bucketName +" not created. Please select a different bucket";
                        return false;
                    }

                }
            } catch (Exception e) {
                // Any other exception, such as a network failure, returns false with this message.
                message = "Problem occurred when checking S3. Network problem? Error message: "+e.Message;
                return false;
            } finally {
                if (listResponse != null && listResponse.DataStream!=null)
                    listResponse.DataStream.Close();
            }

            return true;
        }
        /// <summary>
        /// Same flow as Azure.upload: when compress or encrypt is set, zip into Config.localbuffer,
        /// add '.zip' to the key, upload, then delete the temp zip in finally.
        /// </summary>
        public static Boolean upload(String inputfile, String bucket, String key,
                        Boolean compress, Boolean encrypt, String encryptionKey) {
            Trace.Assert(service != null);
            if (compress || encrypt) {
                /* Cannot find a way to redirect zip InputStream to S3 via ThreeSharp
                 * So have to zip to a file first then upload file */
                key = key + ".zip";
                String ifile = null;
                try {
                    ifile = Config.localbuffer + '/' + Path.GetFileName(inputfile) + ".zip";
                    Archive.zip(inputfile, ifile, compress, encrypt, encryptionKey);
                } catch {
                    try {
                        if (File.Exists(ifile)) {
                            File.Delete(ifile);
                        }
                    } catch (Exception e) {
                        Trace.TraceInformation("Fail to clean up temp zip file " + ifile + " in S3 upload. Err: " + e.Message);
                    }
                    throw;
                }
                inputfile = ifile;
            }

            // URL path encoding turns a space into %20; download, queryString and delete encode
            // the same way, so all four reach the same object.
            key = HttpUtility.UrlPathEncode(key);
            try {
                using (ObjectAddRequest request = new ObjectAddRequest(bucket, key)) {
                    request.LoadStreamWithFile(inputfile);
                    ObjectAddResponse response = service.ObjectAdd(request);
                    response.DataStream.Close();
                    request.DataStream.Close();
                    // On a 307 the object is sent again, with the file reloaded, to the address in
                    // the Location header; the first response body is already closed.
                    if (response.StatusCode == HttpStatusCode.TemporaryRedirect) {
                        String uploadUrl = response.Headers["Location"].ToString();
                        using (ObjectAddRequest re = new ObjectAddRequest(bucket, key)) {
                            re.LoadStreamWithFile(inputfile);
                            re.RedirectUrl = uploadUrl;
                            response = service.ObjectAdd(re);
                            re.DataStream.Close();
                            response.DataStream.Close();
                        }
                    }
                }
            } catch (Exception e) {
                Trace.TraceError("S3 fail to upload: " + e.Message);
                throw;
            } finally {
                try {
                    if (compress || encrypt)
                        File.Delete(inputfile);
                } catch (Exception e) {
                    Trace.TraceInformation("Fail to delete temp file in S3 upload. Err msg: " + e.Message);
                }
            }
            return true;

        } // S3: Upload
        /// <summary>
        /// Maps features to the stored key and a local temp name. Suffixes are added in a fixed
        /// order: .gz for OLD_COMPRESS_BIT, .encrypt for OLD_ENCRYPTION_BIT, .zip for COMPRESS_BIT
        /// or ENCRYPTION_BIT. Example: OLD_COMPRESS_BIT plus OLD_ENCRYPTION_BIT reads
        /// key.gz.encrypt, decrypts with encryptionKey and the fixed IV, writes downloadfile.gz,
        /// then decompresses that into downloadfile.
        /// </summary>
        public static Boolean download(String downloadfile, String bucket, String key, int features, String encryptionKey) {
            Trace.Assert(service != null);
            // default do not decrypt or decompress
            String targetFile = null;

            Boolean decrypt = ((features & Config.OLD_ENCRYPTION_BIT) > 0);
            Boolean decompress = ((features & Config.COMPRESS_BIT) > 0);
            Boolean gunzip = ((features & Config.OLD_COMPRESS_BIT) > 0);
            Boolean unzip = ((features & Config.ENCRYPTION_BIT) > 0);

            if (gunzip) // gzip
                key = key + ".gz";
            if (decrypt)
                key = key + ".encrypt";
            if (decompress || unzip)
                key = key + ".zip";
            // .gz takes priority over .zip for the temp name, and with no flag the object goes
            // straight to downloadfile; OLD_ENCRYPTION_BIT alone is decrypted from the response
            // with no temp file.
            if (gunzip)
                targetFile = downloadfile + ".gz";
            else if (decompress || unzip)
                targetFile = downloadfile + ".zip";
            else
                targetFile = downloadfile;

            key = HttpUtility.UrlPathEncode(key);
            try {
                using (ObjectGetRequest request = new ObjectGetRequest(bucket, key)) {
                    ObjectGetResponse response = service.ObjectGet(request);
                    // A 307 is followed once, and the redirected response replaces the first one.
                    if (response.StatusCode == HttpStatusCode.TemporaryRedirect) {
                        string redirectUrl = response.Headers["Location"].ToString();
                        response.DataStream.Close();
                        using (ObjectGetRequest re = new ObjectGetRequest(bucket, key)) {
                            re.RedirectUrl = redirectUrl;
                            response = service.ObjectGet(re);
                        }
                    }
                    // Decryption is applied to the response before it is written, so targetFile
                    // receives plain bytes.
                    if (decrypt)
                        response.DecryptStream(encryptionKey, encryptionIV);
                    response.StreamResponseToFile(targetFile);
                    response.DataStream.Close();
                }
            } catch (Exception e) {
                // Any failure removes the partial target and rethrows; with no flag set,
                // targetFile is downloadfile itself.
                Trace.TraceError(e.Message);
                try {
                    File.Delete(targetFile);
                } catch (Exception ee) {
                    Trace.TraceInformation("Fail to clean up temp file " + targetFile + ". Err: " + ee.Message);
                }
                throw;
            }

            // Each post-processing step deletes its temp file in finally, whether or not it
            // succeeds.
            if (gunzip) {
                try {
                    Zipfile.Decompress(targetFile, downloadfile);
                } catch (Exception e) {
                    Trace.TraceError(e.Message);
                    throw;
                } finally {
                    try {
                        File.Delete(targetFile);
                    } catch (Exception e) {
                        Trace.TraceInformation("Fail to clean up temp file 1 " + targetFile + ". Err: " + e.Message);
                    }
                }
            }
            /* if decompress or unzip is on, we need clean up the temporary 'zip file' here */
            if (decompress || unzip) {
                try {
                    Archive.unzip(targetFile, downloadfile, encryptionKey);
                } catch (Exception e) {
                    Trace.TraceError("Fail to extract file " + downloadfile + " from " + targetFile + ". Err: "+e.Message);
                    throw;
                } finally {
                    try {
                        File.Delete(targetFile);
                    } catch (Exception e) {
                        Trace.TraceInformation("Fail to clean up zip file " + targetFile + ". Err: " + e.Message);
                    }
                }
            }
            return true;
        } //S3: download


        /// <summary>
        /// Asks ThreeSharp for a pre-signed GET link and returns the response text, or null on any
        /// failure; the key gets the same '.zip' rule and encoding as upload.
        /// </summary>
        public static String queryString(String bucket, String key,
                            int features, int days) {
            try {
                if (((features & Config.ENCRYPTION_BIT) > 0) || ((features & Config.COMPRESS_BIT) > 0))
                    key = key + ".zip";

                key = HttpUtility.UrlPathEncode(key);
                using (UrlGetRequest request = new UrlGetRequest(bucket, key)) {
                    // maxexpiretime is the number of milliseconds from now until a fixed ceiling
                    // counted in milliseconds since 1970 UTC; days 0 or any longer request is
                    // capped to it. The long arithmetic matters: 30 days is 2,592,000,000 ms,
                    // above int.MaxValue of 2,147,483,647.
                    long maxexpiretime = 2112912000000L - 
                                (long)((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds);
                    long expiretime = days * 24L * 60L * 60L * 1000L;
                    // ExpiresIn is given in milliseconds, not seconds.
                    long actualexpiretime = 0;
                    if (days == 0 || expiretime > maxexpiretime)
                        actualexpiretime = maxexpiretime;
                    else
                        actualexpiretime = expiretime;
                    request.ExpiresIn = actualexpiretime;
                    UrlGetResponse response = service.UrlGet(request);
                    if (response.StatusCode == HttpStatusCode.TemporaryRedirect) {
                        string redirectUrl = response.Headers["Location"].ToString();
                        response.DataStream.Close();
                        using (UrlGetRequest re = new UrlGetRequest(bucket, key)) {
                            re.RedirectUrl = redirectUrl;
                            // The redirected request must carry the same expiry.
                            re.ExpiresIn = actualexpiretime;
                            response = service.UrlGet(re);
                        }
                    }
                    String s = response.StreamResponseToString();
                    response.DataStream.Close();
                    return s;
                }
            } catch (Exception e) {
                Trace.TraceError("Failed in S3 queryString. Err: "+e.Message);
                return null;
            }
         

        }
        /// <summary>
        /// Uses download's suffix order to find the stored object. Errors are logged and swallowed,
        /// and a status other than 204 No Content is only traced.
        /// </summary>
        public static void delete(String bucket, String key,
                            int features) {
            Boolean oldEncrypt = ((features & Config.OLD_ENCRYPTION_BIT) > 0);

            Boolean oldCompress = ((features & Config.OLD_COMPRESS_BIT) > 0);
            Boolean compress = ((features & Config.COMPRESS_BIT) > 0);
            Boolean encrypt = ((features & Config.ENCRYPTION_BIT) > 0);

            if (oldCompress)
                key = key + ".gz";
            if (oldEncrypt)
                key = key + ".encrypt";
            if (encrypt || compress)
                key = key + ".zip";

            key = HttpUtility.UrlPathEncode(key);
            try {
                using (ObjectDeleteRequest request = new ObjectDeleteRequest(bucket, key)) {
                    ObjectDeleteResponse response = service.ObjectDelete(request);
                    if (response.StatusCode == HttpStatusCode.TemporaryRedirect) {
                        string redirectUrl = response.Headers["Location"].ToString();
                        response.DataStream.Close();
                        using (ObjectDeleteRequest re = new ObjectDeleteRequest(bucket, key)) {
                            re.RedirectUrl = redirectUrl;
                            response = service.ObjectDelete(re);
                        }
                    }
                    if (response.StatusCode != HttpStatusCode.NoContent)
                        Trace.TraceInformation("S3 delete return code "+response.StatusCode+" in deleting "+key);
                    response.DataStream.Close();
                }
            } catch (Exception e) {
                Trace.TraceError("Failed in S3 delete. Err: "+e.Message);
            }
        } // delete


        public static Boolean downloadImage(String url, String bufferdir,
                     out String filename, out String bucket, out String key) {
            bucket = null;
            key = null;
            filename = null;

            if (url.IndexOf(".s3.amazonaws.com:443/") < 1)
                return false;
            int idx = url.IndexOf('?');
            // idx1 counts from the '?', so the value runs from 16 characters after '?' up to the
            // first '&'.
            int idx1 = url.Substring(idx).IndexOf('&');
            String keyId = url.Substring(idx + 16, idx1 - 16);
            if (keyId != Config.awsAccessKeyId)
                return false;

            bucket = url.Substring(8, url.IndexOf(".s3.amazonaws.com:443/") - 8);
            key = url.Substring(url.IndexOf(".s3.amazonaws.com:443/") + 22, idx - (url.IndexOf(".s3.amazonaws.com:443/") + 22));
            filename = key.Substring(key.IndexOf('/') + 1);
            if (!isWithinFolder(bufferdir, filename))
                return false;
            // With features 0 the key from the link is fetched as is and written straight to the
            // checked path.
            download(bufferdir + "/" + filename, bucket, key, 0, null);
            return true;
        }

        /// <summary>
        /// Same containment check as Azure.isWithinFolder: both paths are resolved in full and must
        /// share the folder prefix, compared without regard to case.
        /// </summary>
        private static Boolean isWithinFolder(String folder, String filename) {
            String baseDir = Path.GetFullPath(folder + "/");
            String target = Path.GetFullPath(folder + "/" + filename);
            return target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }


    } // S3
}
