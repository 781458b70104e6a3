// Stand-in for the Affirma.ThreeSharp S3 client: stores buckets and objects in a local folder; no network.
// The folder is $S3_STUB_ROOT (default <temp>/s3-stub): a bucket is a folder, an object a file,
// and <root>/<bucket>.owner holds the access key that created the bucket.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Affirma.ThreeSharp.Model;

namespace Affirma.ThreeSharp
{
    public enum CallingFormat
    {
        SUBDOMAIN
    }

    public class ThreeSharpConfig
    {
        public string AwsAccessKeyID { get; set; }
        public string AwsSecretAccessKey { get; set; }
        // Kept for the caller; signed URLs are always subdomain style.
        public CallingFormat Format { get; set; }
    }

    public class ThreeSharpException : Exception
    {
        public ThreeSharpException(string errorCode, string message)
            : base(errorCode + ": " + message)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; private set; }
    }

    public interface IThreeSharp
    {
        BucketListResponse BucketList(BucketListRequest request);
        BucketAddResponse BucketAdd(BucketAddRequest request);
        ObjectAddResponse ObjectAdd(ObjectAddRequest request);
        ObjectGetResponse ObjectGet(ObjectGetRequest request);
        ObjectDeleteResponse ObjectDelete(ObjectDeleteRequest request);
        UrlGetResponse UrlGet(UrlGetRequest request);
    }
}

namespace Affirma.ThreeSharp.Model
{
    public abstract class Request : IDisposable
    {
        protected Request(string bucketName, string key)
        {
            BucketName = bucketName;
            Key = key;
        }

        public string BucketName { get; private set; }
        // URL-path-encoded, as the caller passes it.
        public string Key { get; private set; }
        // Accepted and ignored: the stand-in never redirects.
        public string RedirectUrl { get; set; }
        public Stream DataStream { get; set; }

        public void LoadStreamWithFile(string path)
        {
            DataStream = File.OpenRead(path);
        }

        public void LoadStreamWithString(string data)
        {
            DataStream = new MemoryStream(Encoding.UTF8.GetBytes(data));
        }

        public void Dispose()
        {
            if (DataStream != null)
                DataStream.Close();
        }
    }

    public class BucketListRequest : Request
    {
        public BucketListRequest(string bucketName) : base(bucketName, null) { }
    }

    public class BucketAddRequest : Request
    {
        public BucketAddRequest(string bucketName) : base(bucketName, null) { }
    }

    public class ObjectAddRequest : Request
    {
        public ObjectAddRequest(string bucketName, string key) : base(bucketName, key) { }
    }

    public class ObjectGetRequest : Request
    {
        public ObjectGetRequest(string bucketName, string key) : base(bucketName, key) { }
    }

    public class ObjectDeleteRequest : Request
    {
        public ObjectDeleteRequest(string bucketName, string key) : base(bucketName, key) { }
    }

    public class UrlGetRequest : Request
    {
        public UrlGetRequest(string bucketName, string key) : base(bucketName, key) { }

        // Lifetime of the signed URL, in milliseconds.
        public long ExpiresIn { get; set; }
    }

    public abstract class Response
    {
        private readonly WebHeaderCollection headers = new WebHeaderCollection();

        public HttpStatusCode StatusCode { get; internal set; }
        public WebHeaderCollection Headers { get { return headers; } }
        public Stream DataStream { get; internal set; }

        public string StreamResponseToString()
        {
            using (StreamReader reader = new StreamReader(DataStream, Encoding.UTF8, true, 4096, true))
                return reader.ReadToEnd();
        }

        public void StreamResponseToFile(string path)
        {
            using (FileStream fs = File.Create(path))
                DataStream.CopyTo(fs);
        }

        // TripleDES-CBC with the ASCII bytes of iv and of key: its first 24 characters, or, if shorter,
        // padded with spaces to 16 (up to 16 characters) or 24 (zero padding would make a weak DES key).
        public void DecryptStream(string key, string iv)
        {
            int length = key.Length <= 16 ? 16 : 24;
            byte[] k = Encoding.ASCII.GetBytes(key.PadRight(length).Substring(0, length));
            TripleDES des = TripleDES.Create();
            des.Mode = CipherMode.CBC;
            DataStream = new CryptoStream(DataStream, des.CreateDecryptor(k, Encoding.ASCII.GetBytes(iv)), CryptoStreamMode.Read);
        }
    }

    public class BucketListResponse : Response { }
    public class BucketAddResponse : Response { }
    public class ObjectAddResponse : Response { }
    public class ObjectGetResponse : Response { }
    public class ObjectDeleteResponse : Response { }
    public class UrlGetResponse : Response { }
}

namespace Affirma.ThreeSharp.Query
{
    public class ThreeSharpQuery : IThreeSharp
    {
        private readonly ThreeSharpConfig config;
        private readonly string root;

        public ThreeSharpQuery(ThreeSharpConfig config)
        {
            this.config = config;
            root = Environment.GetEnvironmentVariable("S3_STUB_ROOT");
            if (String.IsNullOrEmpty(root))
                root = Path.Combine(Path.GetTempPath(), "s3-stub");
        }

        /// <summary>
        /// The response body is always empty in this stub; S3 answers a bucket listing with an XML
        /// list of the bucket's keys.
        /// </summary>
        public BucketListResponse BucketList(BucketListRequest request)
        {
            ExistingBucket(request);
            return Answer<BucketListResponse>(HttpStatusCode.OK, null);
        }

        public BucketAddResponse BucketAdd(BucketAddRequest request)
        {
            string dir = Bucket(request);
            string owner = Owner(dir);
            if (owner != null && owner != config.AwsAccessKeyID)
                throw new ThreeSharpException("BucketAlreadyExists",
                    "The requested bucket name is not available.");
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + ".owner", config.AwsAccessKeyID);
            return Answer<BucketAddResponse>(HttpStatusCode.OK, null);
        }

        public ObjectAddResponse ObjectAdd(ObjectAddRequest request)
        {
            string file = ObjectPath(request);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (FileStream fs = File.Create(file))
            {
                if (request.DataStream != null)
                    request.DataStream.CopyTo(fs);
            }
            return Answer<ObjectAddResponse>(HttpStatusCode.OK, null);
        }

        public ObjectGetResponse ObjectGet(ObjectGetRequest request)
        {
            string file = ObjectPath(request);
            if (!File.Exists(file))
                throw new ThreeSharpException("NoSuchKey", "The specified key does not exist.");
            FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            return Answer<ObjectGetResponse>(HttpStatusCode.OK, fs);
        }

        public ObjectDeleteResponse ObjectDelete(ObjectDeleteRequest request)
        {
            string file = ObjectPath(request);
            if (File.Exists(file))
                File.Delete(file);
            return Answer<ObjectDeleteResponse>(HttpStatusCode.NoContent, null);
        }

        public UrlGetResponse UrlGet(UrlGetRequest request)
        {
            ExistingBucket(request);
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            long expires = (long)(DateTime.UtcNow - epoch).TotalSeconds + request.ExpiresIn / 1000;
            string toSign = "GET\n\n\n" + expires + "\n/" + request.BucketName + "/" + request.Key;
            string signature;
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(config.AwsSecretAccessKey)))
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(toSign)));
            string url = "https://" + request.BucketName + ".s3.amazonaws.com:443/" + request.Key
                + "?AWSAccessKeyId=" + config.AwsAccessKeyID + "&Expires=" + expires
                + "&Signature=" + HttpUtility.UrlEncode(signature);
            return Answer<UrlGetResponse>(HttpStatusCode.OK, new MemoryStream(Encoding.UTF8.GetBytes(url)));
        }

        private static T Answer<T>(HttpStatusCode statusCode, Stream data) where T : Response, new()
        {
            T response = new T();
            response.StatusCode = statusCode;
            response.DataStream = data ?? new MemoryStream();
            return response;
        }

        // Checks the keys and the bucket name; returns the bucket folder (which may not exist).
        private string Bucket(Request request)
        {
            if (String.IsNullOrEmpty(config.AwsAccessKeyID))
                throw new ThreeSharpException("InvalidAccessKeyId",
                    "The AWS Access Key Id you provided does not exist in our records.");
            if (String.IsNullOrEmpty(config.AwsSecretAccessKey))
                throw new ThreeSharpException("SignatureDoesNotMatch",
                    "The request signature we calculated does not match the signature you provided.");
            string name = request.BucketName;
            if (String.IsNullOrEmpty(name) || name == "." || name == ".." || name.IndexOfAny(new char[] { '/', '\\' }) >= 0)
                throw new ThreeSharpException("InvalidBucketName", "The specified bucket is not valid.");
            return Path.Combine(root, name);
        }

        private string ExistingBucket(Request request)
        {
            string dir = Bucket(request);
            if (!Directory.Exists(dir))
                throw new ThreeSharpException("NoSuchBucket", "The specified bucket does not exist.");
            string owner = Owner(dir);
            if (owner != null && owner != config.AwsAccessKeyID)
                throw new ThreeSharpException("AccessDenied", "Access Denied");
            return dir;
        }

        private static string Owner(string dir)
        {
            if (!Directory.Exists(dir) || !File.Exists(dir + ".owner"))
                return null;
            return File.ReadAllText(dir + ".owner").Trim();
        }

        // The file of the request's object: its key decoded, '/' giving sub folders, kept inside the bucket.
        private string ObjectPath(Request request)
        {
            string dir = Path.GetFullPath(ExistingBucket(request));
            string key = Uri.UnescapeDataString(request.Key ?? "");
            string file = Path.GetFullPath(Path.Combine(dir, key));
            if (key.Length == 0 || !file.StartsWith(dir + Path.DirectorySeparatorChar))
                throw new ThreeSharpException("InvalidArgument", "The key '" + key + "' cannot be stored.");
            return file;
        }
    }
}
