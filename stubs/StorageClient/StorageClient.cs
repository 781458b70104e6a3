// Stand-in for the Microsoft.Samples.ServiceHosting.StorageClient Azure blob client: stores containers and blobs
// in a local folder; no network. The folder is $AZURE_STUB_ROOT (default <temp>/azure-stub), laid out as
// <root>/<account>/<container>/<blob>, with the container's access control in <root>/<account>/<container>.acl.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Threading;

namespace Microsoft.Samples.ServiceHosting.StorageClient
{
    public enum ContainerAccessControl
    {
        Private, Public
    }

    // Runs an operation, retrying it as the policy says.
    public delegate void RetryPolicy(Action action);

    public static class RetryPolicies
    {
        // Retries an operation that failed with an IOException (e.g. a file in use) up to numberOfRetries times;
        // a StorageClientException (missing container or blob, bad credentials) is not retried.
        public static RetryPolicy RetryN(int numberOfRetries, TimeSpan intervalBetweenRetries)
        {
            return action =>
            {
                for (int i = 0; ; i++)
                {
                    try
                    {
                        action();
                        return;
                    }
                    catch (IOException)
                    {
                        if (i >= numberOfRetries)
                            throw;
                        Thread.Sleep(intervalBetweenRetries);
                    }
                }
            };
        }
    }

    public class StorageClientException : Exception
    {
        public StorageClientException(string message)
            : base(message)
        {
        }
    }

    public class StorageAccountInfo
    {
        /// <summary>
        /// The base URI and path-style flag are ignored here, while the real client builds its
        /// request addresses from them; only the account name and key are kept.
        /// </summary>
        public StorageAccountInfo(Uri baseUri, bool? usePathStyleUris, string accountName, string base64Key)
        {
            AccountName = accountName;
            Base64Key = base64Key;
        }

        public string AccountName { get; private set; }
        public string Base64Key { get; private set; }
    }

    public class BlobStorage
    {
        private readonly string root;

        private BlobStorage(StorageAccountInfo account)
        {
            Account = account;
            root = Environment.GetEnvironmentVariable("AZURE_STUB_ROOT");
            if (String.IsNullOrEmpty(root))
                root = Path.Combine(Path.GetTempPath(), "azure-stub");
        }

        public static BlobStorage Create(StorageAccountInfo account)
        {
            return new BlobStorage(account);
        }

        public StorageAccountInfo Account { get; private set; }
        public RetryPolicy RetryPolicy { get; set; }

        public BlobContainer GetBlobContainer(string containerName)
        {
            return new BlobContainer(this, containerName);
        }

        // The account folder, once the credentials pass what signing a request needs.
        internal string AccountFolder()
        {
            if (String.IsNullOrEmpty(Account.AccountName))
                throw new StorageClientException("No account name given.");
            try
            {
                if (Convert.FromBase64String(Account.Base64Key ?? "").Length == 0)
                    throw new FormatException();
            }
            catch (FormatException)
            {
                throw new StorageClientException("The account key is empty or not a valid base64 string.");
            }
            return Path.Combine(root, Segment(Account.AccountName, "account"));
        }

        internal static string Segment(string name, string what)
        {
            if (String.IsNullOrEmpty(name) || name == "." || name == ".." || name.IndexOfAny(new char[] { '/', '\\' }) >= 0)
                throw new StorageClientException("The " + what + " name '" + name + "' is not valid.");
            return name;
        }

        internal T Run<T>(Func<T> operation)
        {
            T result = default(T);
            if (RetryPolicy == null)
                result = operation();
            else
                RetryPolicy(() => result = operation());
            return result;
        }
    }

    public class BlobContainer
    {
        private readonly BlobStorage storage;

        internal BlobContainer(BlobStorage storage, string containerName)
        {
            this.storage = storage;
            ContainerName = containerName;
        }

        public string ContainerName { get; private set; }

        public bool DoesContainerExist()
        {
            return storage.Run(() => Directory.Exists(Folder()));
        }

        // False if the container already exists. Metadata is not kept.
        public bool CreateContainer(NameValueCollection metadata, ContainerAccessControl accessControl)
        {
            return storage.Run(() =>
            {
                string dir = Folder();
                if (Directory.Exists(dir))
                    return false;
                Directory.CreateDirectory(dir);
                File.WriteAllText(dir + ".acl", accessControl.ToString());
                return true;
            });
        }

        // False if the blob exists and overwrite is false.
        public bool CreateBlob(BlobProperties properties, BlobContents contents, bool overwrite)
        {
            Stream input = contents.AsStream;
            long start = input.CanSeek ? input.Position : 0;
            return storage.Run(() =>
            {
                string file = BlobFile(properties.Name);
                if (File.Exists(file) && !overwrite)
                    return false;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                if (input.CanSeek)
                    input.Position = start;
                using (FileStream fs = File.Create(file))
                    input.CopyTo(fs);
                return true;
            });
        }

        /// <summary>
        /// transferAsChunks is ignored here: the whole file is copied in one pass, while the real
        /// client can fetch a large blob in blocks.
        /// </summary>
        public BlobProperties GetBlob(string name, BlobContents contents, bool transferAsChunks)
        {
            Stream output = contents.AsStream;
            long start = output.CanSeek ? output.Position : 0;
            return storage.Run(() =>
            {
                string file = ExistingBlobFile(name);
                if (output.CanSeek)
                    output.Position = start;
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    fs.CopyTo(output);
                return new BlobProperties(name);
            });
        }

        public bool DeleteBlob(string name)
        {
            return storage.Run(() =>
            {
                File.Delete(ExistingBlobFile(name));
                return true;
            });
        }

        private string Folder()
        {
            return Path.Combine(storage.AccountFolder(), BlobStorage.Segment(ContainerName, "container"));
        }

        private string ExistingFolder()
        {
            string dir = Folder();
            if (!Directory.Exists(dir))
                throw new StorageClientException("The container '" + ContainerName + "' does not exist.");
            return dir;
        }

        // The blob's file: '/' in its name gives sub folders; it must stay inside the container.
        private string BlobFile(string name)
        {
            string dir = Path.GetFullPath(ExistingFolder());
            string file = Path.GetFullPath(Path.Combine(dir, name ?? ""));
            if (String.IsNullOrEmpty(name) || !file.StartsWith(dir + Path.DirectorySeparatorChar))
                throw new StorageClientException("The blob name '" + name + "' is not valid.");
            return file;
        }

        private string ExistingBlobFile(string name)
        {
            string file = BlobFile(name);
            if (!File.Exists(file))
                throw new StorageClientException("The blob '" + name + "' does not exist in container '" + ContainerName + "'.");
            return file;
        }
    }

    public class BlobProperties
    {
        public BlobProperties(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public string ContentType { get; set; }
    }

    public class BlobContents
    {
        public BlobContents(Stream stream)
        {
            AsStream = stream;
        }

        public Stream AsStream { get; private set; }
    }
}
