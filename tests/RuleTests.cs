/*
 * Checks the lower-level rules the jobs rest on by calling the S3, Azure, Zipfile, Archive and
 * EncDec members directly, with a few UI paths through the fixture. The feature bits read once
 * from Config decide how stored keys are named and how copies are unpacked. RoundTripFeatureBits
 * runs the same compressed, encrypted and plain sequence against both cloud stores. The other
 * tests cover signed links and their limits, name clashes in the cache, credential checks and
 * refused options. Each compares the store directories, a registry snapshot or Seen with what
 * should be left.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using ralvario;
using Xunit;
using static AddInFixture;
using static Xunit.Assert;

// The rules and error paths the jobs rest on.
[Collection("addin")]
public class RuleTests
{
    /// <summary>
    /// The bits come from the add-in's Config, so the tests follow its values; they are combined
    /// with | where several features are on at once.
    /// </summary>
    static readonly int ENCRYPTION_BIT = (int)ConfigValue("ENCRYPTION_BIT"), COMPRESS_BIT = (int)ConfigValue("COMPRESS_BIT"), OLD_COMPRESS_BIT = (int)ConfigValue("OLD_COMPRESS_BIT");

    static string NewDirectory(string name)
    {
        // A six-character suffix from a new Guid keeps each call's directory apart, even when the
        // same name is used twice in a run.
        string d = Root + "/" + name + "-" + Guid.NewGuid().ToString("N").Substring(0, 6);
        Directory.CreateDirectory(d);
        return d;
    }

    /// <summary>
    /// Sorting gives a stable order for Equal.
    /// </summary>
    static string[] FileNames(string dir) => Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(x => x).ToArray();

    // Uploads compressed, encrypted and plain: keys get ".zip" by the bits; each downloads and deletes with its bits.
    static void RoundTripFeatureBits(string store, Func<string, string, bool, bool, string, bool> upload, Func<string, string, int, string, bool> download, Action<string, int> delete)
    {
        // Three uploads of the same 30000-byte file: compressed, encrypted with pw1, and plain.
        // The first two are stored with .zip added to the key, the plain one under its own name.
        string src = NewFile("x.bin", 30000), d = NewDirectory("bits");
        True(upload(src, "bits/c.bin", true, false, null));
        True(upload(src, "bits/e.bin", false, true, "pw1"));
        True(upload(src, "bits/p.bin", false, false, null));
        Equal(new[] { "c.bin.zip", "e.bin.zip", "p.bin" }, FileNames(store));
        True(download(d + "/c", "bits/c.bin", COMPRESS_BIT, null));
        True(download(d + "/e", "bits/e.bin", ENCRYPTION_BIT, "pw1"));
        True(download(d + "/p", "bits/p.bin", 0, null));
        // A wrong password must throw rather than produce a file, which is why the target
        // directory ends with exactly three files.
        ThrowsAny<Exception>(() => download(d + "/w", "bits/e.bin", ENCRYPTION_BIT, "bad"));
        Equal(new[] { "c", "e", "p" }, FileNames(d));
        All(FileNames(d), f => Equal(FileBytes(src), FileBytes(d + "/" + f)));
        // Each delete gets the same bits as its upload, since the bits decide whether .zip is
        // added to the key; afterwards the store and the cache's zip files must be empty.
        delete("bits/c.bin", COMPRESS_BIT);
        delete("bits/e.bin", ENCRYPTION_BIT);
        delete("bits/p.bin", 0);
        Empty(FileNames(store));
        Empty(Directory.GetFiles(CacheDirectory, "*.zip"));
    }

    [Fact]
    public void S3_FeatureBitsGiveZipKeysThatDownloadAndDeleteRoundTrip() => Run(() =>
    {
        UseService(1);
        string b = S3Directory + "/bkt/bits", d = NewDirectory("old");
        RoundTripFeatureBits(b, (f, k, c, e, p) => S3.upload(f, "bkt", k, c, e, p), (f, k, x, p) => S3.download(f, "bkt", k, x, p), (k, x) => S3.delete("bkt", k, x));
        string old = NewFile("old.bin", 9000); // a link of an older version: gzip (Zipfile), OLD_COMPRESS_BIT
        // With OLD_COMPRESS_BIT, download finds the .gz object under the plain key name and
        // unpacks it, and delete with the same bit removes it.
        Zipfile.Compress(old, b + "/old.bin.gz");
        True(S3.download(d + "/o", "bkt", "bits/old.bin", OLD_COMPRESS_BIT, null));
        Equal(FileBytes(old), FileBytes(d + "/o"));
        S3.delete("bkt", "bits/old.bin", OLD_COMPRESS_BIT);
        Empty(FileNames(b));
    });

    [Fact]
    public void Azure_FeatureBitsGiveZipKeysThatDownloadAndDeleteRoundTrip() => Run(() =>
    {
        UseService(3);
        // The stored Azure key must differ from the base64 text entered for it.
        using (var k = SettingsKey()) NotEqual("a2V5", k.GetValue("AzureKey"));
        RoundTripFeatureBits(AzureDirectory + "/acct/cont/bits", (f, k, c, e, p) => Azure.upload(f, "cont", k, c, e, p), (f, k, x, p) => Azure.download(f, "cont", k, x, p), (k, x) => Azure.delete("cont", k, x));
    });

    [Fact]
    public void S3_QueryStringLinkDownloadsOnlyForOwnKeyAndInsideBuffer() => Run(() =>
    {
        UseService(1);
        string src = NewFile("pic.png", 2000), d = NewDirectory("s3img"), name, bucket, key;
        S3.upload(src, "bkt", "q1/pic.png", false, false, null);
        // queryString takes bucket, key, bits and days; the 2 here is days, checked below as two
        // days ahead.
        string url = S3.queryString("bkt", "q1/pic.png", 0, 2);
        StartsWith("https://bkt.s3.amazonaws.com:443/q1/pic.png?AWSAccessKeyId=AKTEST&", url);
        True(S3.downloadImage(url, d, out name, out bucket, out key));
        Equal(new[] { "pic.png", "bkt", "q1/pic.png" }, new[] { name, bucket, key });
        Equal(FileBytes(src), FileBytes(d + "/pic.png"));
        // Changing the access key id in the link makes downloadImage refuse it, and nothing is
        // written.
        False(S3.downloadImage(url.Replace("=AKTEST&", "=OTHER&"), NewDirectory("s3o"), out name, out bucket, out key));
        // A key with .. segments still gets a signed link, but downloadImage must not write
        // outside the buffer directory.
        string evil = S3.queryString("bkt", "x/../../evil", 0, 0);
        NotNull(evil);
        False(S3.downloadImage(evil, d, out name, out bucket, out key));
        False(File.Exists(Path.GetFullPath(d + "/../../evil")));
        // A bucket that does not exist gives null instead of a link.
        Null(S3.queryString("nosuchbucket", "q1/pic.png", 0, 0));
        Func<string, long> expires = u => long.Parse(System.Text.RegularExpressions.Regex.Match(u, "Expires=(\\d+)").Groups[1].Value);
        InRange(expires(url) - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 2 * 86400 - 60, 2 * 86400 + 5);
        // With 0 days the expiry is a fixed value rather than a span counted from now.
        InRange(expires(evil), 2112912000L - 5, 2112912000L + 5);
        // COMPRESS_BIT adds .zip to the key in the link, matching where upload stored the object.
        StartsWith("https://bkt.s3.amazonaws.com:443/z/c.bin.zip?", S3.queryString("bkt", "z/c.bin", COMPRESS_BIT, 1));
    });

    [Fact]
    public void Azure_QueryStringLinkDownloadsOnlyForOwnAccountAndInsideBuffer() => Run(() =>
    {
        UseService(3);
        string src = NewFile("pic.png", 2000), d = NewDirectory("azimg"), name, bucket, key;
        Azure.upload(src, "cont", "q1/pic.png", false, false, null);
        string url = Azure.queryString("cont", "q1/pic.png", 0, 2);
        StartsWith("https://acct.blob.core.windows.net/cont/q1/pic.png?sv=2012-02-12&se=", url);
        Equal("Private", File.ReadAllText(AzureDirectory + "/acct/cont.acl"));
        // a read-only signature of the blob with the account key, until the days given end (0: as S3's longest)
        var query = System.Web.HttpUtility.ParseQueryString(new Uri(url).Query);
        // Two days asked for must put the se expiry within one minute of two days from now.
        InRange(DateTime.Parse(query["se"]).ToUniversalTime() - DateTime.UtcNow, TimeSpan.FromDays(2) - TimeSpan.FromMinutes(1), TimeSpan.FromDays(2));
        // The signature is the base64 HMAC-SHA256, keyed with the decoded account key, over
        // newline-separated fields: permission r, an empty start, the expiry, the
        // /account/container/blob path, an empty identifier and the version.
        Equal(Convert.ToBase64String(new System.Security.Cryptography.HMACSHA256(Convert.FromBase64String("a2V5")).ComputeHash(
            System.Text.Encoding.UTF8.GetBytes("r\n\n" + query["se"] + "\n/acct/cont/q1/pic.png\n\n2012-02-12"))), query["sig"]);
        // An encryption bit alone also adds .zip to the key, and 0 days gives the fixed expiry.
        StartsWith("https://acct.blob.core.windows.net/cont/z/c.bin.zip?sv=2012-02-12&se=2036-12-15T00%3A00%3A00Z&sr=b&sp=r&sig=", Azure.queryString("cont", "z/c.bin", ENCRYPTION_BIT, 0));
        True(Azure.downloadImage(url, d, out name, out bucket, out key));
        Equal(new[] { "pic.png", "cont", "q1/pic.png" }, new[] { name, bucket, key });
        Equal(FileBytes(src), FileBytes(d + "/pic.png"));
        // A link naming another account is refused, as is a blob path whose .. segments climb out
        // of the buffer.
        False(Azure.downloadImage(url.Replace("//acct.", "//other."), NewDirectory("azo"), out name, out bucket, out key));
        False(Azure.downloadImage("https://acct.blob.core.windows.net/cont/x/../../evil", d, out name, out bucket, out key));
        False(File.Exists(Path.GetFullPath(d + "/../../evil")));
    });

    /// <summary>
    /// Writes a public static field of ralvario.Config by reflection; the field is shared by all
    /// tests, so callers reset it in finally.
    /// </summary>
    static void SetConfig(string name, object value) => typeof(S3).Assembly.GetType("ralvario.Config").GetField(name).SetValue(null, value);

    [Fact]
    public void DetachLeavesShownImagesKeepsNamesAndOwnCopiesAndZipsNetworkDriveCopies() => Run(() =>
    {
        // an image the body shows stays, with its cid, while embedded images are not detached
        UseService(1);
        var shown = Mail("shown", "inline:" + NewFile("photo.png", 20000));
        Detach(shown);
        Equal(OlAttachmentType.olByValue, AttachmentNamed(shown, "photo.png").Type);
        Contains("<img src=\"cid:photo.png\">", shown.HTMLBody);

        // files whose names are taken in the cache get numbered copies, and come back under their own names
        UseService(1, "detachEmbeddedCheckbox", true, "subDirPathTextbox", "%S");
        string a = NewFile("report.pdf", 20000), b = NewFile("report.pdf", 30000), pic = NewFile("photo.png", 500);
        Directory.CreateDirectory(CacheDirectory + "/names");
        // A file already at names/photo.png in the cache forces the image onto the numbered name
        // photo(2).png, which is also its bucket key.
        File.WriteAllText(CacheDirectory + "/names/photo.png", "left by an earlier detach");
        var mail = Mail("names", a, b, "inline:" + pic);
        Detach(mail);
        var links = mail.Attachments.Cast<Attachment>().ToArray();
        // The two report.pdf files clash in the same way: both links show the same display name
        // yet point at separate cache files holding the right bytes.
        All(links, l => Equal("S3:report.pdf", l.DisplayName));
        Equal(new[] { FileBytes(a), FileBytes(b) }, links.Select(l => FileBytes(l.PathName)));
        string s3pic = S3Directory + "/bkt/names/photo(2).png";
        True(File.Exists(s3pic));

        // a reply that quotes the message has no record of its image: its ReAttach leaves the cloud copy
        var reply = Mail("reply");
        reply.BodyFormat = OlBodyFormat.olFormatHTML;
        reply.HTMLBody = mail.HTMLBody;
        // The selection in InboxExplorer decides which message ReAttach acts on.
        InboxExplorer.Select(new object[] { reply });
        Click("ReAttach");
        True(File.Exists(s3pic));
        InboxExplorer.Select(new object[] { mail });
        Click("ReAttach");
        False(File.Exists(s3pic));
        // After ReAttach the numbered names are gone: the files come back under their own names,
        // in their original order.
        Equal(new[] { "report.pdf", "report.pdf", "photo.png" }, mail.Attachments.Cast<Attachment>().Select(x => x.FileName));
        Equal(new[] { FileBytes(a), FileBytes(b), FileBytes(pic) }, mail.Attachments.Cast<Attachment>().Select(AttachmentBytes));
        Contains("<img src=\"cid:photo.png\">", mail.HTMLBody);

        // network drive copies are zipped when compressed or encrypted, and unzipped when fetched
        UseService(2);
        try
        {
            // With both bits and randomkey set, the network-drive copy is stored only as
            // big.bin.zip; ReAttach unzips it and removes the zip.
            SetConfig("features", ENCRYPTION_BIT | COMPRESS_BIT);
            SetConfig("randomkey", true);
            string big = NewFile("big.bin", 20000);
            var nd = Mail("ndzip", big);
            Detach(nd);
            string zip = StoredFile(NetworkDriveDirectory, "ndzip", "big.bin.zip");
            NotNull(zip);
            Null(StoredFile(NetworkDriveDirectory, "ndzip", "big.bin"));
            File.Delete(AttachmentNamed(nd, "ND:big.bin").PathName);
            Click("ReAttach");
            Equal(FileBytes(big), AttachmentBytes(AttachmentNamed(nd, "big.bin")));
            False(File.Exists(zip));
        }
        finally
        {
            // Both fields go back to off, so later tests store plain copies.
            SetConfig("features", 0);
            SetConfig("randomkey", false);
        }
    });

    [Fact]
    public void CredentialChecksAnswerWithTheirMessages() => Run(() =>
    {
        string m;
        // Each failed check returns false and leaves its message in m; an empty access key id or
        // an empty secret is refused by name.
        False(S3.credentialCheck("", "SECRET", "bkt", S3.S3Location.US, out m));
        Equal("Invalid AWS Access Key ID", m);
        False(S3.credentialCheck("AKTEST", "", "bkt", S3.S3Location.US, out m));
        StartsWith("Invalid AWS Secret Access Key.", m);
        // A missing bucket brings a create prompt: with no queued answer newok is created, while
        // the queued Cancel leaves newno uncreated.
        True(S3.credentialCheck("AKTEST", "SECRET", "newok", S3.S3Location.US, out m));
        True(Directory.Exists(S3Directory + "/newok"));
        Answer(DialogResult.Cancel);
        False(S3.credentialCheck("AKTEST", "SECRET", "newno", S3.S3Location.EU, out m));
        Equal("Bucket newno not created. Please select a different bucket", m);
        False(Directory.Exists(S3Directory + "/newno"));
        // Other credentials against newok, created above with AKTEST, report that the bucket
        // exists but cannot be listed.
        False(S3.credentialCheck("OTHER", "S2", "newok", S3.S3Location.US, out m));
        StartsWith("Bucket existed already, but you do not have list permission.", m);
        // Only the two new buckets brought a create prompt; the empty-key checks and the
        // other-credentials check showed none.
        Equal(2, Seen.Count(s => s.EndsWith("does not exist. Do you want to create it?")));
        // A key that is not base64 fails the Azure check; a valid key for a new account and
        // container asks to create the container, then creates its directory.
        False(Azure.credentialCheck("acct", "cont", "not base64!", out m));
        StartsWith("Credential check failed.", m);
        True(Azure.credentialCheck("acct2", "newc", "a2V5", out m));
        True(Saw("Container newc does not exist. Do you want to create it?"));
        True(Directory.Exists(AzureDirectory + "/acct2/newc"));
    });

    [Fact]
    public void OptionsRefuseWrongInputAndStoreNothing() => Run(() =>
    {
        UseService(1);
        // The snapshot joins every registry value name and value in name order, so any stored
        // change gives a different string.
        Func<string> snapshot = () => { using (var k = SettingsKey()) return string.Join(";", k.GetValueNames().OrderBy(n => n).Select(n => n + "=" + k.GetValue(n))); };
        string before = snapshot();
        var cases = new[] {
            new object[] { "localcacheTextbox", "", "Local cache directory cannot be empty." },
            new object[] { "subDirPathTextbox", "", "Subdirectory path cannot be empty" },
            new object[] { "sizeTextbox", "12k", "Size has to be an integer multiple of KB" },
            new object[] { "AWSAccessKeyTextbox", "", "Invalid AWS Access Key ID" } };
        foreach (var c in cases)
        {
            // Each case also asks for auto-detach and another bucket, so a partial save would show
            // in the snapshot or in Config; ApplyOptions returns false when the page refuses.
            False(ApplyOptions(1, "autoDetachCheckbox", true, "bucketTextbox", "other", c[0], c[1]));
            True(Saw((string)c[2]), (string)c[2]);
            True(Saw("Attachment Manager setting not saved"));
            Equal(before, snapshot());
            False((bool)ConfigValue("autodetach"));
            Equal("bkt", ConfigValue("bucket"));
        }
        // No refused case may create the other bucket either.
        False(Directory.Exists(S3Directory + "/other"));
        Answer(DialogResult.Cancel);
        // Refusing to create the network-drive directory also stops the save, leaving the registry
        // as it was.
        False(ApplyOptions(2, "ndpathTextbox", Root + "/nd-refused", "autoDetachCheckbox", true));
        True(Saw("nd-refused does not exist. Do you want to create it?"));
        False(Directory.Exists(Root + "/nd-refused"));
        Equal(before, snapshot());
    });

    [Fact]
    public void EncDecRoundTripsOnlyWithItsPassword()
    {
        const string pw = "0123456789abcdefghijklmnopq", other = "qponmlkjihgfedcba9876543210";
        string enc = EncDec.Encrypt("AKIA-secret key/42", pw);
        // Encrypt returns lowercase hex, so no part of the plain text shows in its output.
        Matches("^[0-9a-f]+$", enc);
        DoesNotContain("secret", enc);
        Equal("AKIA-secret key/42", EncDec.Decrypt(enc, pw));
        // The other password must not give back the text; the test does not require Decrypt to
        // throw.
        NotEqual("AKIA-secret key/42", EncDec.Decrypt(enc, other));
        // A one-character change in the input changes the output.
        NotEqual(enc, EncDec.Encrypt("AKIA-secret key/43", pw));
    }
}
