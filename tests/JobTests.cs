/*
 * Drives the add-in end to end through the shared AddInFixture helpers. Each test runs inside Run
 * and picks a service with UseService: 0 for none, 1 for S3, 2 for the network drive and 3 for
 * Azure. It builds mail with Mail and NewFile and clicks ribbon commands or calls Detach. It then
 * checks attachment types, the copies kept under the S3Directory, AzureDirectory and
 * NetworkDriveDirectory stores, and the dialog texts recorded in Seen. OnDialog and Answer are set
 * up before the step that opens the dialog they react to. Tests that change registry values or
 * options put them back in finally blocks, because the collection shares one add-in.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Xunit;
using static AddInFixture;
using static Xunit.Assert;
using static Microsoft.Office.Interop.Outlook.OlAttachmentType;

// One test per job the README describes, driven as the example host drives the add-in.
[Collection("addin")]
public class JobTests
{
    [Fact]
    public void Job01_TrialStartsThenCountsDownAndTamperingEndsIt() => Run(() =>
    {
        Contains(StartMessages, m => m.Contains("You have 30 days of free trial."));
        Restart();
        True(Saw("You have 30 days of free trial left."));
        var mail = Mail("trial", NewFile("t.bin", 20000));
        string saved;
        // Overwriting Registration makes the stored trial record invalid; the original value is
        // kept in saved so the finally block can restore it even when an assertion fails.
        using (var k = SettingsKey()) { saved = (string)k.GetValue("Registration"); k.SetValue("Registration", "00112233445566778899aabbccddeeff"); }
        try
        {
            Restart();
            True(Saw("Your evaluation period has expired"));
            // With the trial ended the standard feature flag is off, so the Detach below refuses
            // and the attachment stays by value.
            False((bool)ConfigValue("standardfeature"));
            Detach(mail);
            True(Saw("Your evaluation period has ended"));
            Equal(olByValue, mail.Attachments[1].Type);
        }
        finally
        {
            // Restoring the value and restarting keeps the trial alive for every later test in the
            // shared collection.
            using (var k = SettingsKey()) k.SetValue("Registration", saved);
            Restart();
        }
        // Two sightings: the restart at the top and the one after restoring; the tampered start in
        // between showed the expired message instead.
        Equal(2, Count("You have 30 days of free trial left."));
        True((bool)ConfigValue("standardfeature"));
    });

    [Fact]
    public void Job02_SettingsAreCheckedStoredEncryptedAndShownAgain() => Run(() =>
    {
        // The Subpath reaction must be registered before UseService clicks subDirPathButton, which
        // opens that dialog; it enters %S_%Y and confirms.
        OnDialog("Subpath", f => { ((ralvario.Subpath)f).textbox.Text = "%S_%Y"; FindButton(f, "OK").PerformClick(); });
        // The bucket typed as SetB is asked about and stored in lower case, and the size text 25
        // lands in minSize as a number.
        UseService(1, "bucketTextbox", "SetB", "sizeTextbox", "25", "click", "subDirPathButton");
        True(Saw("Bucket setb does not exist. Do you want to create it?"));
        using (var k = SettingsKey())
        {
            Equal(new object[] { "setb", "%S_%Y", 25 }, new[] { "bucket", "subDirPath", "minSize" }.Select(n => k.GetValue(n)));
            // Both AWS keys are stored as base64 of DPAPI data for the current user, so
            // unprotecting them must give back exactly the typed text.
            Equal(new[] { "AKTEST", "SECRET" }, new[] { "AWSAccessKey", "AWSSecretKey" }.Select(n =>
                Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String((string)k.GetValue(n)), null, DataProtectionScope.CurrentUser))));
            // the enterprise page's password is stored protected too; a key stored before protection is still read
            k.SetValue("encryptkey", Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes("zip pw"), null, DataProtectionScope.CurrentUser)));
            // Writes the secret in EncDec form, keyed with the private static PASSWORD field of
            // Options, so the read-back below proves a value in that form is still accepted.
            k.SetValue("AWSSecretKey", ralvario.EncDec.Encrypt("SECRET", (string)typeof(ralvario.Options).GetField("PASSWORD", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)));
        }
        Equal("AKTEST", ConfigValue("awsAccessKeyId"));
        OptionsDialog d;
        // A freshly opened options page must show every stored value in readable form, with the
        // cache directory in backslash form.
        var p = OptionsPage(out d);
        Equal(1, FieldOf<ComboBox>(p, "cloudComboBox").SelectedIndex);
        Equal(new[] { "AKTEST", "SECRET", "setb", "%S_%Y", "25", CacheDirectory.Replace('/', '\\') },
            new[] { "AWSAccessKey", "AWSSecretKey", "bucket", "subDirPath", "size", "localcache" }.Select(n => FieldOf<TextBox>(p, n + "Textbox").Text));
        Equal("zip pw", FieldOf<TextBox>(p, "encryptKeyTextbox").Text);
        d.Close();
        // Removing encryptkey keeps the zip password out of later tests.
        using (var k = SettingsKey()) k.DeleteValue("encryptkey");
        string nd = Root + "/nd-new";
        // A missing ndpath is offered for creation, and the directory exists afterwards.
        UseService(2, "ndpathTextbox", nd);
        True(Saw("Directory " + nd + " does not exist. Do you want to create it?"));
        True(Directory.Exists(nd));
        // Turning every service off stores enable as 0 but keeps ndpath.
        UseService(0);
        using (var k = SettingsKey()) Equal(new object[] { 0, nd }, new[] { "enable", "ndpath" }.Select(n => k.GetValue(n)));
        var mail = Mail("none", NewFile("n.bin", 20000));
        Detach(mail);
        True(Saw("No cloud service is enabled."));
        Equal(olByValue, mail.Attachments[1].Type);
    });

    [Fact]
    public void Job03_DetachMovesBigFilesAndInlineImagesToS3() => Run(() =>
    {
        UseService(1, "detachEmbeddedCheckbox", true);
        // 10240 bytes is the boundary: big.bin at exactly 10240 is detached while small.txt at
        // 10239 stays, so the size check includes the limit.
        string big = NewFile("big.bin", 10240), small = NewFile("small.txt", 10239);
        var mail = Mail("det", big, small, "inline:" + NewFile("pic.png", 500));
        Detach(mail);
        var link = AttachmentNamed(mail, "S3:big.bin");
        Equal(olByReference, link.Type);
        StartsWith(CacheDirectory + "/", link.PathName);
        Equal(FileBytes(big), FileBytes(link.PathName));
        Equal(FileBytes(big), FileBytes(StoredInS3("det", "big.bin")));
        Equal(olByValue, AttachmentNamed(mail, "small.txt").Type);
        // The inline image is gone as an attachment: only the link and small.txt remain, and the
        // body loads the image from the bucket URL instead of a cid.
        Equal(2, mail.Attachments.Count);
        Contains("<img src=\"https://bkt.s3.amazonaws.com:443/", mail.HTMLBody);
        DoesNotContain("cid:", mail.HTMLBody);
        NotNull(StoredInS3("det", "pic.png"));
    });

    [Fact]
    public void Job03_DetachOfSeveralMessagesShowsProgressAndDetachesEach() => Run(() =>
    {
        UseService(2);
        // Two 20000000-byte files keep the bulk detach running long enough for the Progress dialog
        // to appear; it must be closed once both are done.
        var m1 = Mail("sev1", NewFile("a.bin", 20000000));
        var m2 = Mail("sev2", NewFile("b.bin", 20000000));
        Detach(m1, m2);
        True(Saw("Progress: Detaching attachments to the Cloud..."));
        False(IsOpen("Progress"));
        True(FileBytes(AttachmentNamed(m1, "ND:a.bin").PathName).SequenceEqual(FileBytes(StoredFile(NetworkDriveDirectory, "sev1", "a.bin"))));
        True(FileBytes(AttachmentNamed(m2, "ND:b.bin").PathName).SequenceEqual(FileBytes(StoredFile(NetworkDriveDirectory, "sev2", "b.bin"))));
    });

    [Fact]
    public void Job03_CancelInTheProgressDialogStopsABulkDetach() => Run(() =>
    {
        UseService(2);
        // The 80000000-byte message is still detaching when Cancel is clicked: it ends as a link,
        // but the run stops before the second message, which keeps its file by value.
        var slow = Mail("slow", NewFile("huge.bin", 80000000));
        var later = Mail("later", NewFile("c.bin", 20000));
        OnDialog("Progress", f => FindButton(f, "Cancel").PerformClick());
        Detach(slow, later);
        Equal(olByReference, AttachmentNamed(slow, "ND:huge.bin").Type);
        Equal(olByValue, AttachmentNamed(later, "c.bin").Type);
    });

    [Fact]
    public void Job04_ReattachBringsFilesAndImagesBackAndDeletesCloudCopies() => Run(() =>
    {
        UseService(1, "detachEmbeddedCheckbox", true);
        string big = NewFile("big.bin", 20000), pic = NewFile("pic.png", 500);
        var mail = Mail("rea", big, "inline:" + pic);
        Detach(mail);
        string s3big = StoredInS3("rea", "big.bin"), s3pic = StoredInS3("rea", "pic.png");
        True(File.Exists(s3big) && File.Exists(s3pic));
        // ReAttach downloads both copies back as by-value attachments, puts the cid reference back
        // into the body and removes the copies from the store.
        Click("ReAttach");
        Equal(FileBytes(big), AttachmentBytes(AttachmentNamed(mail, "big.bin")));
        Equal(FileBytes(pic), AttachmentBytes(AttachmentNamed(mail, "pic.png")));
        All(mail.Attachments.Cast<Attachment>(), a => Equal(olByValue, a.Type));
        Contains("<img src=\"cid:pic.png\">", mail.HTMLBody);
        False(File.Exists(s3big) || File.Exists(s3pic));
    });

    [Fact]
    public void Job05_CacheDownloadsMissingCacheFiles() => Run(() =>
    {
        UseService(1);
        string big = NewFile("big.bin", 20000);
        var mail = Mail("cac", big);
        Detach(mail);
        string path = AttachmentNamed(mail, "S3:big.bin").PathName;
        // With the cache file deleted, the Cache command must download it again to the same path.
        File.Delete(path);
        Click("Cache");
        Equal(FileBytes(big), FileBytes(path));
    });

    [Fact]
    public void Job06_PermanentDeleteRemovesMessageAndCloudCopiesAfterConfirmation() => Run(() =>
    {
        UseService(1, "detachEmbeddedCheckbox", true);
        var mail = Mail("del", NewFile("big.bin", 20000), "inline:" + NewFile("pic.png", 500));
        Detach(mail);
        string big = StoredInS3("del", "big.bin"), pic = StoredInS3("del", "pic.png");
        // The first confirmation gets Cancel, so the message and both cloud copies must stay; the
        // second prompt has no queued Cancel and the deletion goes ahead.
        Answer(DialogResult.Cancel);
        Click("Permanent Delete");
        Contains(mail, Inbox.Items.Cast<object>());
        True(File.Exists(big) && File.Exists(pic));
        Click("Permanent Delete");
        Equal(2, Count("This will permanently delete the selected items"));
        DoesNotContain(mail, Inbox.Items.Cast<object>());
        // The message must not be in Deleted Items either, since the delete is permanent.
        DoesNotContain(mail, DeletedItems.Items.Cast<object>());
        False(File.Exists(big) || File.Exists(pic));
    });

    [Fact]
    public void Job07_ErrorLogShowsBulkAndAutoDetachFailuresThenIsEmpty() => Run(() =>
    {
        UseService(1, "bucketTextbox", "gone", "autoDetachCheckbox", true);
        // Removing the bucket directory and its owner file after the options were saved makes
        // every upload fail with NoSuchBucket.
        Directory.Delete(S3Directory + "/gone", true);
        File.Delete(S3Directory + "/gone.owner");
        string log;
        try
        {
            var m1 = Mail("err1", NewFile("a.bin", 20000));
            var m2 = Mail("err2", NewFile("b.bin", 20000));
            // With auto-detach on, each new message fails once on arrival and again in the bulk
            // Detach, which gives two log entries of each kind.
            Detach(m1, m2);
            Equal(olByValue, m1.Attachments[1].Type);
            Equal(olByValue, m2.Attachments[1].Type);
            Click("View error log");
            log = ErrorLogText();
        }
        finally { ApplyOptions(1); }
        Equal(2, Regex.Matches(log, "Exception in auto-detaching. Err: NoSuchBucket").Count);
        Equal(2, Regex.Matches(log, "Caught exception during detach. Err: NoSuchBucket").Count);
        // The second view of the log must not show the entries read above again.
        Click("View error log");
        Equal("The error log is empty.", ErrorLogText());
    });

    static string ErrorLogText()
    {
        // Last picks the most recently opened ErrReport form; closing it after reading lets the
        // next view open a fresh one.
        var f = System.Windows.Forms.Application.OpenForms.Cast<Form>().Last(x => x is ralvario.ErrReport);
        string text = FieldOf<TextBox>(f, "logTextbox").Text;
        f.Close();
        return text;
    }

    [Fact]
    public void Job08_AutoDetachDetachesArrivingMailAndMeetingRequests() => Run(() =>
    {
        UseService(1, "autoDetachCheckbox", true);
        try
        {
            string big = NewFile("big.bin", 20000);
            var mail = Mail("auto", big);
            // A meeting request delivered to the inbox must be auto-detached just like mail, as
            // its S3: link shows.
            var meeting = new MeetingItem(Outlook) { Subject = "meet" };
            meeting.Attachments.Add(NewFile("m.bin", 20000));
            Inbox.Items.Deliver(meeting);
            Equal(olByReference, AttachmentNamed(mail, "S3:big.bin").Type);
            Equal(FileBytes(big), FileBytes(StoredInS3("auto", "big.bin")));
            NotNull(AttachmentNamed(meeting, "S3:m.bin")); // a meeting request is a message too
        }
        finally { ApplyOptions(1); }
    });

    [Fact]
    public void Job09_ReadingALinkFetchesItsMissingFile() => Run(() =>
    {
        UseService(3);
        string big = NewFile("big.bin", 20000);
        var mail = Mail("read", big);
        Detach(mail);
        var link = AttachmentNamed(mail, "AZ:big.bin");
        NotNull(StoredFile(AzureDirectory + "/acct/cont", "read", "big.bin"));
        File.Delete(link.PathName);
        // ReadAttachment on a link whose cache file is gone makes the add-in fetch the file again
        // to the same PathName.
        mail.ReadAttachment(link.Index);
        Equal(FileBytes(big), FileBytes(link.PathName));
    });

    [Fact]
    public void Job10_ForwardCarriesRealFilesAndOriginalKeepsLinks() => Run(() =>
    {
        UseService(1, "detachEmbeddedCheckbox", true);
        string big = NewFile("big.bin", 20000), pic = NewFile("pic.png", 500);
        var mail = Mail("fwd", big, "inline:" + pic);
        Detach(mail);
        string html = mail.HTMLBody;
        // With the cached copy deleted, the forward still has to carry the real bytes, so they can
        // only come from the cloud copy.
        File.Delete(AttachmentNamed(mail, "S3:big.bin").PathName);
        var fwd = (OutlookItem)mail.Forward();
        Equal(FileBytes(big), AttachmentBytes(AttachmentNamed(fwd, "big.bin")));
        Equal(FileBytes(pic), AttachmentBytes(AttachmentNamed(fwd, "pic.png")));
        All(fwd.Attachments.Cast<Attachment>(), a => Equal(olByValue, a.Type));
        Contains("<img src=\"cid:pic.png\">", fwd.HTMLBody);
        Equal(olByReference, AttachmentNamed(mail, "S3:big.bin").Type);
        // The original keeps its body, its links and its cloud copies, since it still refers to
        // them.
        Equal(html, mail.HTMLBody);
        True(StoredInS3("fwd", "big.bin") != null && StoredInS3("fwd", "pic.png") != null);
    });

    // New message, Attach File via Cloud, the dialog filled (an empty file name first); the link in the body.
    static string AttachViaCloud(out Inspector compose, string file, bool html = false)
    {
        var item = (OutlookItem)Outlook.CreateItem(OlItemType.olMailItem);
        // An HTML body makes the link go in as an anchor; in plain-text mode the link line is
        // expected at the very start of Body.
        if (html) { item.BodyFormat = OlBodyFormat.olFormatHTML; item.HTMLBody = "<html><body><p>Hi</p></body></html>"; }
        compose = Outlook.Inspectors.Add(item);
        compose.Activate();
        // The first OK, with an empty file name, must be refused with Please choose a file.; the
        // second uploads the file with a 3-day expiry.
        OnDialog("InsertFile", f =>
        {
            FindButton(f, "OK").PerformClick();
            FieldOf<TextBox>(f, "fileTextbox").Text = file;
            FieldOf<NumericUpDown>(f, "daysUpDown").Value = 3;
            FindButton(f, "OK").PerformClick();
        });
        // Counting InsertFile sightings before the click lets the pump wait until a new dialog has
        // opened and closed, instead of returning at once.
        int seen = Count("InsertFile");
        Click("Attach File via Cloud", true);
        UiThread.Pump(int.MaxValue, () => Count("InsertFile") > seen && !IsOpen("InsertFile"));
        string body = html ? item.HTMLBody : item.Body;
        True(html || body.StartsWith("\r\n" + Path.GetFileName(file) + ": https://"), body);
        // The URL ends at the first quote, whitespace or angle bracket; HtmlDecode turns &amp;
        // back into & so the query can be parsed.
        return System.Net.WebUtility.HtmlDecode(Regex.Match(body, "https://[^\"\\s<]+").Value);
    }

    [Fact]
    public void Job11_AttachFileViaCloudLinksItAndClosingUnsentOffersDeletion() => Run(() =>
    {
        Inspector compose;
        string doc = NewFile("doc.pdf", 5000), buf = Root + "/dl", name, bucket, key;
        Directory.CreateDirectory(buf);
        UseService(2);
        // With the network drive chosen the command refuses; closing the compose window keeps Seen
        // to exactly that one Please message.
        Outlook.Inspectors.Add(Outlook.CreateItem(OlItemType.olMailItem)).Activate();
        Click("Attach File via Cloud", true);
        Outlook.Inspectors.Cast<Inspector>().Single().Close();
        Equal(new[] { "Please enable S3 or Azure before proceeding." }, Seen.Where(s => s.StartsWith("Please")));
        UseService(1);
        string url = AttachViaCloud(out compose, doc);
        True(Saw("Please choose a file."));
        // downloadImage accepts only the add-in's own link, so true proves the link names the
        // uploaded object; key is reused below to check the store.
        True(ralvario.S3.downloadImage(url, buf, out name, out bucket, out key));
        Equal(FileBytes(doc), FileBytes(buf + "/doc.pdf"));
        long expires = long.Parse(Regex.Match(url, "Expires=(\\d+)").Groups[1].Value);
        // Expires is in Unix seconds: 3 days is 259200, so the accepted span runs from 259080 to
        // 259205 seconds ahead.
        InRange(expires - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 3 * 86400 - 120, 3 * 86400 + 5);
        // Closing the unsent compose window prompts about the uploaded file and, once confirmed,
        // deletes it from the bucket.
        compose.Close();
        True(Saw("There are still unsent files in the Cloud"));
        False(File.Exists(S3Directory + "/bkt/" + key));
        Equal(0, Outlook.Inspectors.Count);

        url = AttachViaCloud(out compose, doc, true);
        var sent = (OutlookItem)compose.CurrentItem;
        True(ralvario.S3.downloadImage(url, buf, out name, out bucket, out key));
        // Sending raises no further prompt, so the count stays at one, and the uploaded object
        // stays in the bucket.
        sent.Send();
        Equal(1, Count("unsent files"));
        True(File.Exists(S3Directory + "/bkt/" + key));
        Equal(0, Outlook.Inspectors.Count);
        True(sent.HTMLBody.IndexOf("doc.pdf</a>") < sent.HTMLBody.IndexOf("</body>"), sent.HTMLBody); // the link is in the body

        UseService(3); // Azure: a signed link that expires, in a container that stays private
        url = AttachViaCloud(out compose, doc);
        True(ralvario.Azure.downloadImage(url, buf, out name, out bucket, out key));
        Contains("&se=" + DateTime.UtcNow.AddDays(3).ToString("yyyy-MM-dd"), url);
        // ralvario.acl records the access level the add-in gave the container; Private means the
        // link works only through its signature.
        Equal("Private", File.ReadAllText(AzureDirectory + "/acct/ralvario.acl"));
    });

    [Fact]
    public void Job12_CompressAttachmentsZipsEachAttachmentAndShrinksText() => Run(() =>
    {
        string doc = NewFile("doc.txt", 0), pic = NewFile("pic.png", 3000);
        // One 19-character phrase repeated 3000 times gives 57000 bytes of repetitive text, which
        // must zip to under 5700 bytes.
        File.WriteAllText(doc, string.Concat(Enumerable.Repeat("attachment manager ", 3000)));
        var compose = Outlook.Inspectors.Add(Outlook.CreateItem(OlItemType.olMailItem));
        compose.Activate();
        var item = (OutlookItem)compose.CurrentItem;
        item.Attachments.Add(doc);
        item.Attachments.Add(pic);
        Click("Compress Attachments", true);
        // Each attachment is replaced by its own zip, in the same order, with .zip added to the
        // full file name.
        Equal(new[] { "doc.txt.zip", "pic.png.zip" }, item.Attachments.Cast<Attachment>().Select(a => a.FileName));
        foreach (string f in new[] { doc, pic })
        {
            AttachmentNamed(item, Path.GetFileName(f) + ".zip").SaveAsFile(Root + "/c.zip");
            if (f == doc) True(new FileInfo(Root + "/c.zip").Length < new FileInfo(doc).Length / 10);
            // The zip is unzipped with a null password, so the result must match the original byte
            // for byte.
            ralvario.Archive.unzip(Root + "/c.zip", Root + "/c.out", null);
            Equal(FileBytes(f), FileBytes(Root + "/c.out"));
        }
    });

    [Fact]
    public void Job13_RegisterIsRefusedAboutAndHelpOpen() => Run(() =>
    {
        // Register is pressed first with an empty serial, then with a filled one; both are
        // refused, and Cancel closes the dialog.
        OnDialog("Registration", f =>
        {
            FindButton(f, "Register").PerformClick();
            FieldOf<TextBox>(f, "serialTextbox").Text = "ABCD-1234-EFGH";
            FindButton(f, "Register").PerformClick();
            FindButton(f, "Cancel").PerformClick();
        });
        OnDialog("About", f => f.Close());
        OnDialog("Help", f => f.Close());
        OptionsDialog d;
        var p = OptionsPage(out d);
        foreach (string b in new[] { "RegisterBtn", "AboutBtn", "HelpBtn" })
            FieldOf<Button>(p, b).PerformClick();
        d.Close();
        // Seen holds dialog titles and messages in order; text from " Err:" on is cut off, so the
        // network failure matches whatever detail follows it.
        Equal(new[] { "Registration", "Please input your serial number before registering.",
            "Failed to register. Please check your network connection.", "About", "Help" },
            Seen.Where(s => s != "OptionsDialog").Select(s => s.Split(new[] { " Err:" }, 2, StringSplitOptions.None)[0]));
        False(ralvario.LicenseMan.registered);
    });
}
