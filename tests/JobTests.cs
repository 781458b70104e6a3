using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Xunit;
using static E;
using static Xunit.Assert;
using static Microsoft.Office.Interop.Outlook.OlAttachmentType;

// One test per job of JOBS.md, driven as the example host drives the add-in.
[Collection("addin")]
public class JobTests
{
    [Fact]
    public void J01_TrialStartsThenCountsDownAndTamperingEndsIt() => Run(() =>
    {
        Contains(StartMessages, m => m.Contains("You have 30 days of free trial."));
        Restart();
        True(Saw("You have 30 days of free trial left."));
        var mail = Mail("trial", NewFile("t.bin", 20000));
        string saved;
        using (var k = Key()) { saved = (string)k.GetValue("Registration"); k.SetValue("Registration", "00112233445566778899aabbccddeeff"); }
        try
        {
            Restart();
            True(Saw("Your evaluation period has expired"));
            False((bool)Cfg("standardfeature"));
            Detach(mail);
            True(Saw("Your evaluation period has ended"));
            Equal(olByValue, mail.Attachments[1].Type);
        }
        finally
        {
            using (var k = Key()) k.SetValue("Registration", saved);
            Restart();
        }
        Equal(2, Count("You have 30 days of free trial left."));
        True((bool)Cfg("standardfeature"));
    });

    [Fact]
    public void J02_SettingsAreCheckedStoredEncryptedAndShownAgain() => Run(() =>
    {
        On("Subpath", f => { ((ralvario.Subpath)f).textbox.Text = "%S_%Y"; Btn(f, "OK").PerformClick(); });
        Use(1, "bucketTextbox", "SetB", "sizeTextbox", "25", "click", "subDirPathButton");
        True(Saw("Bucket setb does not exist. Do you want to create it?"));
        True(File.Exists(S3Dir + "/setb.owner"));
        using (var k = Key())
        {
            Equal(new object[] { "setb", "%S_%Y", 25 }, new[] { "bucket", "subDirPath", "minSize" }.Select(n => k.GetValue(n)));
            Matches("^[0-9a-f]{16,}$", (string)k.GetValue("AWSAccessKey"));
            Matches("^[0-9a-f]{16,}$", (string)k.GetValue("AWSSecretKey"));
        }
        Equal("AKTEST", Cfg("awsAccessKeyId"));
        OptionsDialog d;
        var p = Page(out d);
        Equal(1, F<ComboBox>(p, "cloudComboBox").SelectedIndex);
        Equal(new[] { "AKTEST", "SECRET", "setb", "%S_%Y", "25", Cache.Replace('/', '\\') },
            new[] { "AWSAccessKey", "AWSSecretKey", "bucket", "subDirPath", "size", "localcache" }.Select(n => F<TextBox>(p, n + "Textbox").Text));
        d.Close();
        string nd = Root + "/nd-new";
        Use(2, "ndpathTextbox", nd);
        True(Saw("Directory " + nd + " does not exist. Do you want to create it?"));
        True(Directory.Exists(nd));
        Use(0);
        using (var k = Key()) Equal(new object[] { 0, nd }, new[] { "enable", "ndpath" }.Select(n => k.GetValue(n)));
        var mail = Mail("none", NewFile("n.bin", 20000));
        Detach(mail);
        True(Saw("No cloud service is enabled."));
        Equal(olByValue, mail.Attachments[1].Type);
    });

    [Fact]
    public void J03_DetachMovesBigFilesAndInlineImagesToS3() => Run(() =>
    {
        Use(1, "detachEmbeddedCheckbox", true);
        string big = NewFile("big.bin", 10240), small = NewFile("small.txt", 10239);
        var mail = Mail("det", big, small, "inline:" + NewFile("pic.png", 500));
        Detach(mail);
        var link = Att(mail, "S3:big.bin");
        Equal(olByReference, link.Type);
        StartsWith(Cache + "/", link.PathName);
        Equal(B(big), B(link.PathName));
        Equal(B(big), B(InS3("det", "big.bin")));
        Equal(olByValue, Att(mail, "small.txt").Type);
        Equal(2, mail.Attachments.Count);
        Contains("<img src=\"https://bkt.s3.amazonaws.com:443/", mail.HTMLBody);
        DoesNotContain("cid:", mail.HTMLBody);
        NotNull(InS3("det", "pic.png"));
    });

    [Fact]
    public void J03_DetachOfSeveralMessagesShowsProgressAndDetachesEach() => Run(() =>
    {
        Use(2);
        var m1 = Mail("sev1", NewFile("a.bin", 5000000));
        var m2 = Mail("sev2", NewFile("b.bin", 5000000));
        Detach(m1, m2);
        True(Saw("Progress: Detaching attachments to the Cloud..."));
        False(Open("Progress"));
        True(B(Att(m1, "ND:a.bin").PathName).SequenceEqual(B(Stored(NdDir, "sev1", "a.bin"))));
        True(B(Att(m2, "ND:b.bin").PathName).SequenceEqual(B(Stored(NdDir, "sev2", "b.bin"))));
    });

    [Fact]
    public void J03_CancelInTheProgressDialogStopsABulkDetach() => Run(() =>
    {
        Use(2);
        var slow = Mail("slow", NewFile("huge.bin", 80000000));
        var later = Mail("later", NewFile("c.bin", 20000));
        On("Progress", f => Btn(f, "Cancel").PerformClick());
        Detach(slow, later);
        Equal(olByReference, Att(slow, "ND:huge.bin").Type);
        Equal(olByValue, Att(later, "c.bin").Type);
    });

    [Fact]
    public void J04_ReattachBringsFilesAndImagesBackAndDeletesCloudCopies() => Run(() =>
    {
        Use(1, "detachEmbeddedCheckbox", true);
        string big = NewFile("big.bin", 20000), pic = NewFile("pic.png", 500);
        var mail = Mail("rea", big, "inline:" + pic);
        Detach(mail);
        string s3big = InS3("rea", "big.bin"), s3pic = InS3("rea", "pic.png");
        True(File.Exists(s3big) && File.Exists(s3pic));
        Click("ReAttach");
        Equal(B(big), Bytes(Att(mail, "big.bin")));
        Equal(B(pic), Bytes(Att(mail, "pic.png")));
        All(mail.Attachments.Cast<Attachment>(), a => Equal(olByValue, a.Type));
        Contains("<img src=\"cid:pic.png\">", mail.HTMLBody);
        False(File.Exists(s3big) || File.Exists(s3pic));
    });

    [Fact]
    public void J05_CacheDownloadsMissingCacheFiles() => Run(() =>
    {
        Use(1);
        string big = NewFile("big.bin", 20000);
        var mail = Mail("cac", big);
        Detach(mail);
        string path = Att(mail, "S3:big.bin").PathName;
        File.Delete(path);
        Click("Cache");
        Equal(B(big), B(path));
    });

    [Fact]
    public void J06_PermanentDeleteRemovesMessageAndCloudCopiesAfterConfirmation() => Run(() =>
    {
        Use(1, "detachEmbeddedCheckbox", true);
        var mail = Mail("del", NewFile("big.bin", 20000), "inline:" + NewFile("pic.png", 500));
        Detach(mail);
        string big = InS3("del", "big.bin"), pic = InS3("del", "pic.png");
        Answer(DialogResult.Cancel);
        Click("Permanent Delete");
        Contains(mail, Inbox.Items.Cast<object>());
        True(File.Exists(big) && File.Exists(pic));
        Click("Permanent Delete");
        Equal(2, Count("This will permanently delete the selected items"));
        DoesNotContain(mail, Inbox.Items.Cast<object>());
        DoesNotContain(mail, Deleted.Items.Cast<object>());
        False(File.Exists(big) || File.Exists(pic));
    });

    [Fact]
    public void J07_ErrorLogShowsBulkAndAutoDetachFailuresThenIsEmpty() => Run(() =>
    {
        Use(1, "bucketTextbox", "gone", "autoDetachCheckbox", true);
        Directory.Delete(S3Dir + "/gone", true);
        File.Delete(S3Dir + "/gone.owner");
        string log;
        try
        {
            var m1 = Mail("err1", NewFile("a.bin", 20000));
            var m2 = Mail("err2", NewFile("b.bin", 20000));
            Detach(m1, m2);
            Equal(olByValue, m1.Attachments[1].Type);
            Equal(olByValue, m2.Attachments[1].Type);
            Click("View error log");
            log = Log();
        }
        finally { Options(1); }
        Equal(2, Regex.Matches(log, "Exception in auto-detaching. Err: NoSuchBucket").Count);
        Equal(2, Regex.Matches(log, "Caught exception during detach. Err: NoSuchBucket").Count);
        Click("View error log");
        Equal("The error log is empty.", Log());
    });

    static string Log()
    {
        var f = System.Windows.Forms.Application.OpenForms.Cast<Form>().Last(x => x is ralvario.ErrReport);
        string text = F<TextBox>(f, "logTextbox").Text;
        f.Close();
        return text;
    }

    [Fact]
    public void J08_AutoDetachDetachesArrivingMailAndMeetingRequests() => Run(() =>
    {
        Use(1, "autoDetachCheckbox", true);
        try
        {
            string big = NewFile("big.bin", 20000);
            var mail = Mail("auto", big);
            var meeting = new MeetingItem(Outlook) { Subject = "meet" };
            meeting.Attachments.Add(NewFile("m.bin", 20000));
            Inbox.Items.Deliver(meeting);
            Equal(olByReference, Att(mail, "S3:big.bin").Type);
            Equal(B(big), B(InS3("auto", "big.bin")));
            NotNull(Att(meeting, "S3:m.bin")); // a meeting request is a message too
        }
        finally { Options(1); }
    });

    [Fact]
    public void J09_ReadingALinkFetchesItsMissingFile() => Run(() =>
    {
        Use(3);
        string big = NewFile("big.bin", 20000);
        var mail = Mail("read", big);
        Detach(mail);
        var link = Att(mail, "AZ:big.bin");
        NotNull(Stored(AzDir + "/acct/cont", "read", "big.bin"));
        File.Delete(link.PathName);
        mail.ReadAttachment(link.Index);
        Equal(B(big), B(link.PathName));
    });

    [Fact]
    public void J10_ForwardCarriesRealFilesAndOriginalKeepsLinks() => Run(() =>
    {
        Use(1, "detachEmbeddedCheckbox", true);
        string big = NewFile("big.bin", 20000), pic = NewFile("pic.png", 500);
        var mail = Mail("fwd", big, "inline:" + pic);
        Detach(mail);
        string html = mail.HTMLBody;
        File.Delete(Att(mail, "S3:big.bin").PathName);
        var fwd = (OutlookItem)mail.Forward();
        Equal(B(big), Bytes(Att(fwd, "big.bin")));
        Equal(B(pic), Bytes(Att(fwd, "pic.png")));
        All(fwd.Attachments.Cast<Attachment>(), a => Equal(olByValue, a.Type));
        Contains("<img src=\"cid:pic.png\">", fwd.HTMLBody);
        Equal(olByReference, Att(mail, "S3:big.bin").Type);
        Equal(html, mail.HTMLBody);
        True(InS3("fwd", "big.bin") != null && InS3("fwd", "pic.png") != null);
    });

    // New message, Attach File via Cloud, the dialog filled (an empty file name first); the link in the body.
    static string AttachViaCloud(out Inspector compose, string file, bool html = false)
    {
        var item = (OutlookItem)Outlook.CreateItem(OlItemType.olMailItem);
        if (html) { item.BodyFormat = OlBodyFormat.olFormatHTML; item.HTMLBody = "<html><body><p>Hi</p></body></html>"; }
        compose = Outlook.Inspectors.Add(item);
        compose.Activate();
        On("InsertFile", f =>
        {
            var d = (ralvario.InsertFile)f;
            Btn(f, "OK").PerformClick();
            d.fileTextbox.Text = file;
            d.daysUpDown.Value = 3;
            Btn(f, "OK").PerformClick();
        });
        int seen = Count("InsertFile");
        Click("Attach File via Cloud", true);
        W.Pump(int.MaxValue, () => Count("InsertFile") > seen && !Open("InsertFile"));
        string body = html ? item.HTMLBody : item.Body;
        True(html || body.StartsWith("\r\n" + Path.GetFileName(file) + ": https://"), body);
        return System.Net.WebUtility.HtmlDecode(Regex.Match(body, "https://[^\"\\s<]+").Value);
    }

    [Fact]
    public void J11_AttachFileViaCloudLinksItAndClosingUnsentOffersDeletion() => Run(() =>
    {
        Inspector compose;
        string doc = NewFile("doc.pdf", 5000), buf = Root + "/dl", name, bucket, key;
        Directory.CreateDirectory(buf);
        Use(2);
        Outlook.Inspectors.Add(Outlook.CreateItem(OlItemType.olMailItem)).Activate();
        Click("Attach File via Cloud", true);
        Outlook.Inspectors.Cast<Inspector>().Single().Close();
        Equal(new[] { "Please enable S3 or Azure before proceeding." }, Seen.Where(s => s.StartsWith("Please")));
        Use(1);
        string url = AttachViaCloud(out compose, doc);
        True(Saw("Please choose a file."));
        True(ralvario.S3.downloadImage(url, buf, out name, out bucket, out key));
        Equal(B(doc), B(buf + "/doc.pdf"));
        long expires = long.Parse(Regex.Match(url, "Expires=(\\d+)").Groups[1].Value);
        InRange(expires - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 3 * 86400 - 120, 3 * 86400 + 5);
        compose.Close();
        True(Saw("There are still unsent files in the Cloud"));
        False(File.Exists(S3Dir + "/bkt/" + key));
        Equal(0, Outlook.Inspectors.Count);

        url = AttachViaCloud(out compose, doc, true);
        var sent = (OutlookItem)compose.CurrentItem;
        True(ralvario.S3.downloadImage(url, buf, out name, out bucket, out key));
        sent.Send();
        Equal(1, Count("unsent files"));
        True(File.Exists(S3Dir + "/bkt/" + key));
        Equal(0, Outlook.Inspectors.Count);
        True(sent.HTMLBody.IndexOf("doc.pdf</a>") < sent.HTMLBody.IndexOf("</body>"), sent.HTMLBody); // the link is in the body
    });

    [Fact]
    public void J12_CompressAttachmentsZipsEachAttachment() => Run(() =>
    {
        string doc = NewFile("doc.txt", 4000), pic = NewFile("pic.png", 3000);
        var compose = Outlook.Inspectors.Add(Outlook.CreateItem(OlItemType.olMailItem));
        compose.Activate();
        var item = (OutlookItem)compose.CurrentItem;
        item.Attachments.Add(doc);
        item.Attachments.Add(pic);
        Click("Compress Attachments", true);
        Equal(new[] { "doc.txt.zip", "pic.png.zip" }, item.Attachments.Cast<Attachment>().Select(a => a.FileName));
        foreach (string f in new[] { doc, pic })
        {
            Att(item, Path.GetFileName(f) + ".zip").SaveAsFile(Root + "/c.zip");
            ralvario.Archive.unzip(Root + "/c.zip", Root + "/c.out", null);
            Equal(B(f), B(Root + "/c.out"));
        }
    });

    [Fact]
    public void J13_RegisterIsRefusedAboutAndHelpOpen() => Run(() =>
    {
        On("Registration", f =>
        {
            Btn(f, "Register").PerformClick();
            ((ralvario.Registration)f).serialTextbox.Text = "ABCD-1234-EFGH";
            Btn(f, "Register").PerformClick();
            Btn(f, "Cancel").PerformClick();
        });
        On("About", f => f.Close());
        On("Help", f => f.Close());
        OptionsDialog d;
        var p = Page(out d);
        foreach (string b in new[] { "RegisterBtn", "AboutBtn", "HelpBtn" })
            F<Button>(p, b).PerformClick();
        d.Close();
        Equal(new[] { "Registration", "Please input your serial number before registering.",
            "Failed to register. Please check your network connection.", "About", "Help" },
            Seen.Where(s => s != "OptionsDialog").Select(s => s.Split(new[] { " Err:" }, 2, StringSplitOptions.None)[0]));
        False(ralvario.LicenseMan.registered);
    });
}
