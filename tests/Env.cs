using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Xunit;
using OutlookApplication = Microsoft.Office.Interop.Outlook.Application;
using WinFormsApplication = System.Windows.Forms.Application;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit creates this fixture once for the "addin" collection and disposes it after the last test;
/// with parallelization off, every test shares the single UI thread.
/// </summary>
[CollectionDefinition("addin")]
public class QuitAtEnd : ICollectionFixture<QuitAtEnd>, IDisposable
{
    public void Dispose() // Outlook quits
    {
        // The explorer close and add-in stop go through Run, so they happen on the UI thread;
        // UiThread.Stop must come after, because Run needs the UI form.
        AddInFixture.Run(() => { AddInFixture.InboxExplorer.Close(); AddInFixture.AddIn.Stop(); });
        UiThread.Stop();
        // Delete failures are swallowed, so teardown itself does not throw.
        try { Directory.Delete(AddInFixture.Root, true); } catch (Exception) { }
    }
}

// The shared fixture: one add-in on one Outlook stand-in for the run, started as the example host starts it.
static class AddInFixture
{
    /// <summary>
    /// The Guid in "N" format makes the root unique per run, and every other folder lies below it,
    /// so deleting Root removes all of them.
    /// </summary>
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "amtest-" + Guid.NewGuid().ToString("N"));
    public static readonly string CacheDirectory = Root + "/cache", S3Directory = Root + "/s3", AzureDirectory = Root + "/az", NetworkDriveDirectory = Root + "/nd";
    public static OutlookApplication Outlook;
    public static ralvario.ThisAddIn AddIn;
    public static Explorer InboxExplorer;
    public static MAPIFolder Inbox, DeletedItems;
    public static List<string> StartMessages;
    static int filesMade;

    static AddInFixture()
    {
        // Mono's X11 input method filter (XFilterEvent) once crashed with dialogs on two threads
        Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
        string home = Root + "/home";
        Directory.CreateDirectory(home);
        // With HOME under Root, settings stored under the user's home are also removed with it.
        Environment.SetEnvironmentVariable("HOME", home);
        // Mono 6.8 reads HOME once at process start: its registry's user store is pointed at the new HOME too.
        typeof(Registry).Assembly.GetType("Microsoft.Win32.KeyHandler")?.GetField("user_store", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, home + "/.mono/registry");
        // These must be set before the add-in creates storage clients; BlobStorage, for example,
        // reads AZURE_STUB_ROOT in its constructor.
        Environment.SetEnvironmentVariable("S3_STUB_ROOT", S3Directory);
        Environment.SetEnvironmentVariable("AZURE_STUB_ROOT", AzureDirectory);
        // Start returns only once the UI form has a handle, so the BeginInvoke in Run below can
        // reach it.
        UiThread.Start();
        OutlookApplication app = null; // the UI thread must not touch AddInFixture's fields before this constructor ends
        ralvario.ThisAddIn addIn = null;
        UiThread.Run(() =>
        {
            app = new OutlookApplication();
            addIn = new ralvario.ThisAddIn();
            addIn.Start(app);
            // The explorer is created on the UI thread; below it is read back as Explorers[1],
            // since Outlook collections start at 1.
            app.Explorers.Add(app.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox)).Activate();
        });
        Outlook = app;
        AddIn = addIn;
        InboxExplorer = app.Explorers[1];
        Inbox = InboxExplorer.CurrentFolder;
        DeletedItems = app.Session.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems);
        // Seen returns a copy, so these startup records survive the clear done by later Run calls.
        StartMessages = UiThread.Seen;
    }

    /// <summary>
    /// The inspectors are closed in finally, so even a failing test leaves no compose window; they
    /// are copied to an array before any is closed.
    /// </summary>
    public static void Run(Action a) => UiThread.Run(() => // a test's compose windows are closed after it
    {
        try { a(); } finally { foreach (Inspector i in Outlook.Inspectors.Cast<Inspector>().ToArray()) i.Close(); }
    });
    public static List<string> Seen => UiThread.Seen;
    /// <summary>
    /// Counts records containing part anywhere, e.g. two message boxes whose texts both contain
    /// "Detached" give 2.
    /// </summary>
    public static int Count(string part) => Seen.Count(s => s.Contains(part));
    public static bool Saw(string part) => Count(part) > 0;
    public static void Answer(DialogResult r) => UiThread.Answer(r);
    public static void OnDialog(string form, Action<Form> h) => UiThread.OnDialog(form, h);
    public static bool IsOpen(string form) => WinFormsApplication.OpenForms.Cast<Form>().Any(f => f.GetType().Name == form);
    public static byte[] FileBytes(string path) => File.ReadAllBytes(path);
    public static object ConfigValue(string name) => typeof(ralvario.S3).Assembly.GetType("ralvario.Config").GetField(name).GetValue(null);
    /// <summary>
    /// Reads a public or non-public instance field; a name that is not found gives a
    /// NullReferenceException.
    /// </summary>
    public static T FieldOf<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
    public static RegistryKey SettingsKey() => Registry.CurrentUser.CreateSubKey(ralvario.LicenseMan.registry2);
    public static Attachment AttachmentNamed(OutlookItem item, string name) => item.Attachments.Cast<Attachment>().FirstOrDefault(a => a.DisplayName == name);

    // A ribbon button click, then the UI is pumped until the add-in's worker has finished (the host's Wait).
    public static void Click(string label, bool compose = false)
    {
        // The worker count is taken before the click, so Pump waits until the pool is back to it,
        // that is, until the worker started by the click has finished.
        int busy = UiThread.BusyWorkers();
        // Takes the first explorer or compose ribbon that has a button with this label; First
        // throws if none does.
        AddIn.Ribbons.Where(r => r.RibbonType.Contains(compose ? "Compose" : "Explorer"))
            .Select(r => r.FindButton(label)).First(x => x != null).PerformClick();
        UiThread.Pump(busy, null);
    }

    public static void Detach(params object[] items)
    {
        InboxExplorer.Select(items);
        Click("Detach");
    }

    public static Button FindButton(Control c, string text)
    {
        foreach (Control x in c.Controls)
        {
            // A depth-first search through nested controls: the first Button with exactly this
            // text, or null.
            Button b = x is Button && x.Text == text ? (Button)x : FindButton(x, text);
            if (b != null) return b;
        }
        return null;
    }

    public static Control OptionsPage(out OptionsDialog dialog)
    {
        (dialog = Outlook.CreateOptionsDialog()).Show(); // shown, the page loads and finds its site
        // DoEvents lets the page handle its load messages before it is read.
        WinFormsApplication.DoEvents();
        return (Control)dialog.Pages[0];
    }

    // The options page: service index, field/value pairs ("click": a button to click); the Apply button's answer.
    public static bool ApplyOptions(int service, params object[] fieldsAndValues)
    {
        OptionsDialog dialog;
        Control page = OptionsPage(out dialog);
        // The defaults come first and the caller's pairs are appended after them, so a caller's
        // value is applied later and wins, e.g. "bucketTextbox", "other" ends with "other" after
        // "bkt".
        var all = new List<object> { "cloudComboBox", service, "localcacheTextbox", CacheDirectory, "subDirPathTextbox", "%Y_%M_%D_%A_%S",
            "sizeTextbox", "10", "autoDetachCheckbox", false, "detachEmbeddedCheckbox", false, "AWSAccessKeyTextbox", "AKTEST",
            "AWSSecretKeyTextbox", "SECRET", "bucketTextbox", "bkt", "ndpathTextbox", NetworkDriveDirectory, "azureAccountTextbox", "acct",
            "azureKeyTextbox", "a2V5", "azureContainerTextbox", "cont" };
        all.AddRange(fieldsAndValues);
        try
        {
            for (int i = 0; i < all.Count; i += 2)
            {
                string field = (string)all[i];
                // For "click" the value names the button field to click, not a value to set.
                object value = all[i + 1], control = FieldOf<object>(page, field == "click" ? (string)value : field);
                // The value's type picks the control: a bool sets a checkbox, an int a combo box
                // index, and a string a control's Text.
                if (field == "click") ((Button)control).PerformClick();
                else if (value is bool) ((CheckBox)control).Checked = (bool)value;
                else if (value is int) ((ComboBox)control).SelectedIndex = (int)value;
                else ((Control)control).Text = (string)value;
            }
            // The dialog is closed in finally even when setting a field throws.
            return dialog.ApplyPages();
        }
        finally { dialog.Close(); }
    }

    public static void UseService(int service, params object[] fieldsAndValues) => Assert.True(ApplyOptions(service, fieldsAndValues));

    public static string NewFile(string name, int size)
    {
        // Each file gets its own numbered folder, so equal names never collide, and the same
        // counter seeds Random, so the first file always has the bytes of Random(1).
        string f = Root + "/files/" + (++filesMade) + "/" + name;
        Directory.CreateDirectory(Path.GetDirectoryName(f));
        var bytes = new byte[size];
        new Random(filesMade).NextBytes(bytes);
        File.WriteAllBytes(f, bytes);
        return f;
    }

    // A message arrives in the Inbox (the host's `mail`); "inline:" files are images of its HTML body.
    public static MailItem Mail(string subject, params string[] paths)
    {
        var m = (MailItem)Outlook.CreateItem(OlItemType.olMailItem);
        m.Subject = subject;
        m.Body = "Message " + subject;
        string html = "<html><body><p>Message " + subject + "</p>";
        foreach (string f in paths)
        {
            // The "inline:" prefix is stripped before attaching; inline files also add a cid:
            // image of the attachment's FileName and switch the body to HTML.
            Attachment a = m.Attachments.Add(f.Replace("inline:", ""));
            if (f.StartsWith("inline:")) { html += "<img src=\"cid:" + a.FileName + "\">"; m.BodyFormat = OlBodyFormat.olFormatHTML; }
        }
        m.HTMLBody = html + "</body></html>";
        Inbox.Items.Deliver(m);
        return m;
    }

    // A message's file as stored by a service (its key holds the subject), or null.
    public static string StoredFile(string root, string subject, string name) => Directory.Exists(root)
        ? Directory.GetFiles(root, name, SearchOption.AllDirectories).FirstOrDefault(p => p.Contains("_" + subject + "/")) : null;
    /// <summary>
    /// "bkt" is the bucket that ApplyOptions sets by default.
    /// </summary>
    public static string StoredInS3(string subject, string name) => StoredFile(S3Directory + "/bkt", subject, name);

    public static byte[] AttachmentBytes(Attachment a)
    {
        // Every call saves to the same path, overwriting the previous file.
        a.SaveAsFile(Root + "/saved");
        return FileBytes(Root + "/saved");
    }

    // A later start of the add-in (Outlook started again, same HOME); then the shared add-in's folders are put back.
    public static void Restart()
    {
        var other = new ralvario.ThisAddIn();
        other.Start(new OutlookApplication());
        other.Stop();
        // Config's static fields are set back to the shared session and folders by reflection.
        Type config = typeof(ralvario.S3).Assembly.GetType("ralvario.Config");
        config.GetField("_namespace").SetValue(null, Outlook.Session);
        config.GetField("_inboxFolder").SetValue(null, Inbox);
        config.GetField("_deleteFolder").SetValue(null, DeletedItems);
        // Running is put back because OCSafeCurrentUser reads Application.Running.Session when it
        // is created.
        typeof(OutlookApplication).GetProperty("Running").SetValue(null, Outlook);
    }
}

// The UI thread the tests run on, and a watcher that answers message boxes and hands dialogs to handlers.
static class UiThread
{
    /// <summary>
    /// The lock on seen also guards answers and handlers, which the test thread, the UI thread and
    /// the watcher all touch.
    /// </summary>
    static readonly List<string> seen = new List<string>();
    static readonly Queue<DialogResult> answers = new Queue<DialogResult>();
    static readonly Dictionary<string, Action<Form>> handlers = new Dictionary<string, Action<Form>>();
    static Form uiForm;
    static Thread thread;
    static bool stop;

    public static void Start()
    {
        var ready = new ManualResetEventSlim();
        // Reading Handle creates the window, so Invoke and BeginInvoke work before the message
        // loop starts; only then is ready set.
        thread = new Thread(() => { uiForm = new Form(); var h = uiForm.Handle; ready.Set(); WinFormsApplication.Run(); }) { IsBackground = true };
        // WinForms needs the apartment state set to STA before the thread starts.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        ready.Wait();
        new Thread(WatchDialogs) { IsBackground = true }.Start();
    }

    public static void Stop()
    {
        stop = true;
        // The form is disposed and the loop ended on the UI thread itself; Join waits at most five
        // seconds.
        uiForm.Invoke((MethodInvoker)(() => { uiForm.Dispose(); WinFormsApplication.ExitThread(); }));
        thread.Join(5000);
    }

    // A new message box: its text is recorded, it gets the next queued answer (OK by default).
    // A new dialog: its type name is recorded, its handler runs on its thread.
    static void WatchDialogs()
    {
        // Each form is handled once; forms are never removed from the set.
        var done = new HashSet<Form>();
        // Reads the private text field of Mono's MessageBoxForm.
        FieldInfo messageText = typeof(Form).Assembly.GetType("System.Windows.Forms.MessageBox+MessageBoxForm").GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
        while (!stop)
        {
            Thread.Sleep(2);
            Form[] forms;
            // If copying OpenForms throws, this round is skipped and the next poll tries again.
            try { forms = WinFormsApplication.OpenForms.Cast<Form>().ToArray(); } catch { continue; }
            foreach (Form f in forms)
            {
                // Forms are skipped until they are shown with a handle, so no dialog is answered
                // before it appears.
                if (f == null || done.Contains(f) || !f.IsHandleCreated || !f.Visible) continue;
                done.Add(f);
                Action<Form> h = null;
                lock (seen)
                {
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        seen.Add((string)messageText.GetValue(f) ?? "");
                        var r = answers.Count > 0 ? answers.Dequeue() : DialogResult.OK;
                        // The answer is chosen now, under the lock; setting DialogResult on the
                        // form's thread closes the modal box.
                        h = x => x.DialogResult = r;
                    }
                    else
                    {
                        // Progress dialogs are recorded with their label text, as "Progress: "
                        // followed by the text.
                        seen.Add(f.GetType().Name + (f is ralvario.Progress ? ": " + ((ralvario.Progress)f).label.Text : ""));
                        handlers.TryGetValue(f.GetType().Name, out h);
                    }
                }
                // The handler runs on the form's thread, outside the lock.
                if (h != null) f.BeginInvoke((MethodInvoker)(() => h(f)));
            }
        }
    }

    // Runs a test's body on the UI thread, with fresh records, answers and handlers.
    public static void Run(Action a)
    {
        lock (seen) { seen.Clear(); answers.Clear(); handlers.Clear(); }
        ExceptionDispatchInfo err = null;
        // An exception is captured on the UI thread and rethrown below on the caller's thread,
        // keeping its original stack trace.
        var r = uiForm.BeginInvoke((MethodInvoker)(() => { try { a(); } catch (Exception e) { err = ExceptionDispatchInfo.Capture(e); } }));
        // On timeout the caller gets a TimeoutException while the body may still be running.
        if (!r.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(90))) throw new TimeoutException("UI thread blocked");
        err?.Throw();
    }

    public static List<string> Seen { get { lock (seen) return seen.ToList(); } }
    public static void Answer(DialogResult r) { lock (seen) answers.Enqueue(r); }
    public static void OnDialog(string form, Action<Form> h) { lock (seen) handlers[form] = h; }

    /// <summary>
    /// Pool workers in use are the maximum minus the available ones, e.g. a maximum of 400 with 398
    /// available gives 2.
    /// </summary>
    public static int BusyWorkers()
    {
        int w, mw, io;
        ThreadPool.GetAvailableThreads(out w, out io);
        ThreadPool.GetMaxThreads(out mw, out io);
        return mw - w;
    }

    // Pumps the UI thread until the pool is back to `busy` workers and `until` holds.
    public static void Pump(int busy, Func<bool> until)
    {
        // At least 20 rounds (about 200 ms) pass before the condition is checked; once it holds,
        // 10 more rounds run even if it stops holding, and after 60 seconds Pump returns without
        // failing.
        var end = DateTime.Now.AddSeconds(60);
        for (int i = 0, after = 0; DateTime.Now < end && after < 10; i++)
        {
            WinFormsApplication.DoEvents();
            Thread.Sleep(10);
            if (after > 0 || (i >= 20 && BusyWorkers() <= busy && (until == null || until()))) after++;
        }
    }
}
