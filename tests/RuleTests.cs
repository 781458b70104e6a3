using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ralvario;
using Xunit;
using static E;
using static Xunit.Assert;

// The rules and error paths the jobs rest on.
[Collection("addin")]
public class RuleTests
{
    static readonly int ENC = (int)Cfg("ENCRYPTION_BIT"), CMP = (int)Cfg("COMPRESS_BIT"), OLDCMP = (int)Cfg("OLD_COMPRESS_BIT");

    static string Dir(string name)
    {
        string d = Root + "/" + name + "-" + Guid.NewGuid().ToString("N").Substring(0, 6);
        Directory.CreateDirectory(d);
        return d;
    }

    static string[] Names(string dir) => Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(x => x).ToArray();

    // Uploads compressed, encrypted and plain: keys get ".zip" by the bits; each downloads and deletes with its bits.
    static void Bits(string store, Func<string, string, bool, bool, string, bool> up, Func<string, string, int, string, bool> down, Action<string, int> del)
    {
        string src = NewFile("x.bin", 30000), d = Dir("bits");
        True(up(src, "bits/c.bin", true, false, null));
        True(up(src, "bits/e.bin", false, true, "pw1"));
        True(up(src, "bits/p.bin", false, false, null));
        Equal(new[] { "c.bin.zip", "e.bin.zip", "p.bin" }, Names(store));
        True(down(d + "/c", "bits/c.bin", CMP, null));
        True(down(d + "/e", "bits/e.bin", ENC, "pw1"));
        True(down(d + "/p", "bits/p.bin", 0, null));
        ThrowsAny<Exception>(() => down(d + "/w", "bits/e.bin", ENC, "bad"));
        Equal(new[] { "c", "e", "p" }, Names(d));
        All(Names(d), f => Equal(B(src), B(d + "/" + f)));
        del("bits/c.bin", CMP);
        del("bits/e.bin", ENC);
        del("bits/p.bin", 0);
        Empty(Names(store));
        Empty(Directory.GetFiles(Cache, "*.zip"));
    }

    [Fact]
    public void S3_FeatureBitsGiveZipKeysThatDownloadAndDeleteRoundTrip() => Run(() =>
    {
        Use(1);
        string b = S3Dir + "/bkt/bits", d = Dir("old");
        Bits(b, (f, k, c, e, p) => S3.upload(f, "bkt", k, c, e, p), (f, k, x, p) => S3.download(f, "bkt", k, x, p), (k, x) => S3.delete("bkt", k, x));
        string old = NewFile("old.bin", 9000); // a link of an older version: gzip (Zipfile), OLD_COMPRESS_BIT
        Zipfile.Compress(old, b + "/old.bin.gz");
        True(S3.download(d + "/o", "bkt", "bits/old.bin", OLDCMP, null));
        Equal(B(old), B(d + "/o"));
        S3.delete("bkt", "bits/old.bin", OLDCMP);
        Empty(Names(b));
    });

    [Fact]
    public void Azure_FeatureBitsGiveZipKeysThatDownloadAndDeleteRoundTrip() => Run(() =>
    {
        Use(3);
        using (var k = Key()) NotEqual("a2V5", k.GetValue("AzureKey"));
        Bits(AzDir + "/acct/cont/bits", (f, k, c, e, p) => Azure.upload(f, "cont", k, c, e, p), (f, k, x, p) => Azure.download(f, "cont", k, x, p), (k, x) => Azure.delete("cont", k, x));
    });

    [Fact]
    public void S3_QueryStringLinkDownloadsOnlyForOwnKeyAndInsideBuffer() => Run(() =>
    {
        Use(1);
        string src = NewFile("pic.png", 2000), d = Dir("s3img"), name, bucket, key;
        S3.upload(src, "bkt", "q1/pic.png", false, false, null);
        string url = S3.queryString("bkt", "q1/pic.png", 0, 2);
        StartsWith("https://bkt.s3.amazonaws.com:443/q1/pic.png?AWSAccessKeyId=AKTEST&", url);
        True(S3.downloadImage(url, d, out name, out bucket, out key));
        Equal(new[] { "pic.png", "bkt", "q1/pic.png" }, new[] { name, bucket, key });
        Equal(B(src), B(d + "/pic.png"));
        False(S3.downloadImage(url.Replace("=AKTEST&", "=OTHER&"), Dir("s3o"), out name, out bucket, out key));
        string evil = S3.queryString("bkt", "x/../../evil", 0, 0);
        NotNull(evil);
        False(S3.downloadImage(evil, d, out name, out bucket, out key));
        False(File.Exists(Path.GetFullPath(d + "/../../evil")));
        Null(S3.queryString("nosuchbucket", "q1/pic.png", 0, 0));
        Func<string, long> expires = u => long.Parse(System.Text.RegularExpressions.Regex.Match(u, "Expires=(\\d+)").Groups[1].Value);
        InRange(expires(url) - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 2 * 86400 - 60, 2 * 86400 + 5);
        InRange(expires(evil), 2112912000L - 5, 2112912000L + 5);
        StartsWith("https://bkt.s3.amazonaws.com:443/z/c.bin.zip?", S3.queryString("bkt", "z/c.bin", CMP, 1));
    });

    [Fact]
    public void Azure_QueryStringLinkDownloadsOnlyForOwnAccountAndInsideBuffer() => Run(() =>
    {
        Use(3);
        string src = NewFile("pic.png", 2000), d = Dir("azimg"), name, bucket, key;
        Azure.upload(src, "cont", "q1/pic.png", false, false, null);
        string url = Azure.queryString("cont", "q1/pic.png", 0, 2);
        Equal("https://acct.blob.core.windows.net/cont/q1/pic.png", url);
        Equal("Public", File.ReadAllText(AzDir + "/acct/cont.acl"));
        Equal("https://acct.blob.core.windows.net/cont/z/c.bin.zip", Azure.queryString("cont", "z/c.bin", ENC, 1));
        True(Azure.downloadImage(url, d, out name, out bucket, out key));
        Equal(new[] { "pic.png", "cont", "q1/pic.png" }, new[] { name, bucket, key });
        Equal(B(src), B(d + "/pic.png"));
        False(Azure.downloadImage(url.Replace("//acct.", "//other."), Dir("azo"), out name, out bucket, out key));
        False(Azure.downloadImage("https://acct.blob.core.windows.net/cont/x/../../evil", d, out name, out bucket, out key));
        False(File.Exists(Path.GetFullPath(d + "/../../evil")));
    });

    [Fact]
    public void DetachKeepsSameNamedAttachmentsApart() => Run(() =>
    {
        Use(1);
        string a = NewFile("report.pdf", 20000), b = NewFile("report.pdf", 30000);
        var mail = Mail("same", a, b);
        Detach(mail);
        var links = mail.Attachments.Cast<Microsoft.Office.Interop.Outlook.Attachment>().ToArray();
        All(links, l => Equal("S3:report.pdf", l.DisplayName));
        Equal(new[] { B(a), B(b) }, links.Select(l => B(l.PathName)));
        Click("ReAttach");
        Equal(new[] { B(a), B(b) }, mail.Attachments.Cast<Microsoft.Office.Interop.Outlook.Attachment>().Select(Bytes));
    });

    [Fact]
    public void CredentialChecksAnswerWithTheirMessages() => Run(() =>
    {
        string m;
        False(S3.credentialCheck("", "SECRET", "bkt", S3.S3Location.US, out m));
        Equal("Invalid AWS Access Key ID", m);
        False(S3.credentialCheck("AKTEST", "", "bkt", S3.S3Location.US, out m));
        StartsWith("Invalid AWS Secret Access Key.", m);
        True(S3.credentialCheck("AKTEST", "SECRET", "newok", S3.S3Location.US, out m));
        True(Directory.Exists(S3Dir + "/newok"));
        Equal("AKTEST", File.ReadAllText(S3Dir + "/newok.owner"));
        Answer(DialogResult.Cancel);
        False(S3.credentialCheck("AKTEST", "SECRET", "newno", S3.S3Location.EU, out m));
        Equal("Bucket newno not created. Please select a different bucket", m);
        False(Directory.Exists(S3Dir + "/newno"));
        False(S3.credentialCheck("OTHER", "S2", "newok", S3.S3Location.US, out m));
        StartsWith("Bucket existed already, but you do not have list permission.", m);
        Equal(2, Seen.Count(s => s.EndsWith("does not exist. Do you want to create it?")));
        False(Azure.credentialCheck("acct", "cont", "not base64!", out m));
        StartsWith("Credential check failed.", m);
        True(Azure.credentialCheck("acct2", "newc", "a2V5", out m));
        True(Saw("Container newc does not exist. Do you want to create it?"));
        True(Directory.Exists(AzDir + "/acct2/newc"));
    });

    [Fact]
    public void OptionsRefuseWrongInputAndStoreNothing() => Run(() =>
    {
        Use(1);
        Func<string> snapshot = () => { using (var k = Key()) return string.Join(";", k.GetValueNames().OrderBy(n => n).Select(n => n + "=" + k.GetValue(n))); };
        string before = snapshot();
        var cases = new[] {
            new object[] { "localcacheTextbox", "", "Local cache directory cannot be empty." },
            new object[] { "subDirPathTextbox", "", "Subdirectory path cannot be empty" },
            new object[] { "sizeTextbox", "12k", "Size has to be an integer multiple of KB" },
            new object[] { "AWSAccessKeyTextbox", "", "Invalid AWS Access Key ID" } };
        foreach (var c in cases)
        {
            False(Options(1, "autoDetachCheckbox", true, "bucketTextbox", "other", c[0], c[1]));
            True(Saw((string)c[2]), (string)c[2]);
            True(Saw("Attachment Manager setting not saved"));
            Equal(before, snapshot());
            False((bool)Cfg("autodetach"));
            Equal("bkt", Cfg("bucket"));
        }
        False(Directory.Exists(S3Dir + "/other"));
        Answer(DialogResult.Cancel);
        False(Options(2, "ndpathTextbox", Root + "/nd-refused", "autoDetachCheckbox", true));
        True(Saw("nd-refused does not exist. Do you want to create it?"));
        False(Directory.Exists(Root + "/nd-refused"));
        Equal(before, snapshot());
    });

    [Fact]
    public void ArchiveZipsWithAndWithoutPasswordAndRefusesAWrongOne()
    {
        string src = NewFile("a.txt", 50000), d = Dir("zip");
        File.WriteAllText(src, string.Concat(Enumerable.Repeat("attachment manager ", 3000)));
        Archive.zip(src, d + "/plain.zip", true, false, null);
        True(new FileInfo(d + "/plain.zip").Length < new FileInfo(src).Length / 10);
        Archive.unzip(d + "/plain.zip", d + "/plain.txt", null);
        Archive.zip(src, d + "/enc.zip", false, true, "secret");
        Archive.unzip(d + "/enc.zip", d + "/enc.txt", "secret");
        Equal(B(src), B(d + "/plain.txt"));
        Equal(B(src), B(d + "/enc.txt"));
        ThrowsAny<Exception>(() => Archive.unzip(d + "/enc.zip", d + "/wrong.txt", "other"));
        ThrowsAny<Exception>(() => Archive.unzip(d + "/enc.zip", d + "/none.txt", null));
        Equal(new[] { "enc.txt", "enc.zip", "plain.txt", "plain.zip" }, Names(d));
    }

    [Fact]
    public void EncDecRoundTripsOnlyWithItsPassword()
    {
        const string pw = "0123456789abcdefghijklmnopq", other = "qponmlkjihgfedcba9876543210";
        string enc = EncDec.Encrypt("AKIA-secret key/42", pw);
        Matches("^[0-9a-f]+$", enc);
        DoesNotContain("secret", enc);
        Equal("AKIA-secret key/42", EncDec.Decrypt(enc, pw));
        NotEqual("AKIA-secret key/42", EncDec.Decrypt(enc, other));
        NotEqual(enc, EncDec.Encrypt("AKIA-secret key/43", pw));
    }
}
