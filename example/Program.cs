// The example host: does Outlook's part on the Outlook stand-in. It starts the add-in, opens
// the main explorer on the Inbox, then turns typed commands, one a line, into what a user
// does in Outlook, and prints what the user would see. See README.md for the commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Ribbon;
using Application = Microsoft.Office.Interop.Outlook.Application;

static class Program
{
    static Application outlook;
    static ralvario.ThisAddIn addIn;
    static Explorer explorer;
    /// <summary>
    /// Set by the new command and cleared by Closing once no inspector is left; while set, Click
    /// looks at the Compose ribbons instead of the Explorer ones.
    /// </summary>
    static Inspector compose;
    static MAPIFolder inbox;

    [STAThread]
    static void Main()
    {
        // Mono's X11 input method filter can crash with dialogs on two threads (InsertFile has its own)
        Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
        outlook = new Application();
        inbox = outlook.Session.GetDefaultFolder(OlDefaultFolders.olFolderInbox);
        addIn = new ralvario.ThisAddIn();
        addIn.Start(outlook);
        explorer = outlook.Explorers.Add(inbox);
        explorer.Activate();
        Console.WriteLine("Outlook is running. Type a command (quit to end).");

        Form ui = new Form();
        IntPtr handle = ui.Handle; // the UI thread's window, for Invoke
        // Console input is read off the UI thread and each command is marshalled back with Invoke,
        // so every Outlook and form call runs on this STA thread; end of input or quit stops the
        // message loop.
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                string command = line;
                // Invoke waits for Run to return, so commands run one at a time, in the order
                // typed.
                ui.Invoke((MethodInvoker)delegate { Run(command); });
            }
            ui.Invoke((MethodInvoker)delegate { System.Windows.Forms.Application.ExitThread(); });
        });
        // A background thread does not keep the process alive while it is blocked in ReadLine
        // after the loop has ended.
        reader.IsBackground = true;
        reader.Start();
        // Runs a message loop with no main form; it returns only after ExitThread, and the
        // shutdown below then closes the windows before the add-in stops.
        System.Windows.Forms.Application.Run();
        if (compose != null)
            compose.Close();
        explorer.Close();
        addIn.Stop();
    }

    static void Run(string line)
    {
        List<string> args = new List<string>();
        // Quoted text is one argument without its quotes; for example mail "Q3 report" a.pdf gives
        // mail, Q3 report and a.pdf, and "" gives an empty argument.
        foreach (Match m in Regex.Matches(line, "\"([^\"]*)\"|(\\S+)"))
            args.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
        if (args.Count == 0)
            return;
        // A missing argument, a bad number or no open compose window throws; the catch prints it,
        // so one bad command does not end the session.
        try
        {
            switch (args[0])
            {
                case "mail": Mail(args[1], args.GetRange(2, args.Count - 2)); break;
                case "list": List(); break;
                case "select": Select(args.GetRange(1, args.Count - 1)); break;
                // Words are joined with single spaces, so a label typed with extra spaces, or
                // quoted, still matches.
                case "click": Click(string.Join(" ", args.GetRange(1, args.Count - 1).ToArray())); break;
                case "read":
                    OutlookItem item = Selected();
                    // The same number is used as the attachment's index; a by-reference attachment
                    // is checked on disk, and a by-value one is reported as present.
                    item.ReadAttachment(int.Parse(args[1]));
                    Attachment att = item.Attachments[int.Parse(args[1])];
                    string path = att.Type == OlAttachmentType.olByReference ? att.PathName : "(in the message)";
                    Console.WriteLine(path + (att.Type != OlAttachmentType.olByReference || File.Exists(path) ? " is there" : " is missing"));
                    break;
                case "forward":
                    OutlookItem forward = (OutlookItem)Selected().Forward();
                    if (forward == null)
                        Console.WriteLine("forward cancelled");
                    else
                        Show(forward);
                    break;
                case "new":
                    // Only the last compose window is kept, so a second new replaces the reference
                    // to the first.
                    compose = outlook.Inspectors.Add(outlook.CreateItem(OlItemType.olMailItem));
                    compose.Activate();
                    break;
                case "attach": ((OutlookItem)compose.CurrentItem).Attachments.Add(args[1]); break;
                case "show": Show((OutlookItem)compose.CurrentItem); break;
                case "send": Closing(() => ((OutlookItem)compose.CurrentItem).Send()); break;
                case "close": Closing(() => compose.Close()); break;
                case "options": outlook.CreateOptionsDialog().ShowDialog(); break;
                default: Console.WriteLine("unknown command: " + args[0]); break;
            }
        }
        catch (System.Exception e)
        {
            Console.WriteLine("error: " + e.Message);
        }
    }

    static void Mail(string subject, List<string> files)
    {
        MailItem mail = (MailItem)outlook.CreateItem(OlItemType.olMailItem);
        mail.Subject = subject;
        mail.Body = "Message " + subject;
        string html = "<html><body><p>Message " + subject + "</p>";
        foreach (string file in files)
        {
            // An inline: prefix (seven characters) is removed, and the file is attached and shown
            // in the HTML body by a cid: reference to its file name.
            bool inline = file.StartsWith("inline:");
            Attachment att = mail.Attachments.Add(inline ? file.Substring(7) : file);
            if (inline)
            {
                html += "<img src=\"cid:" + att.FileName + "\">";
                mail.BodyFormat = OlBodyFormat.olFormatHTML;
            }
        }
        mail.HTMLBody = html + "</body></html>";
        inbox.Items.Deliver(mail);
        Wait();
        Console.WriteLine("mail " + subject + " arrived");
    }

    static void List()
    {
        int n = 0;
        foreach (OutlookItem item in inbox.Items)
        {
            // The count starts at 1 so the printed numbers are the indices that select takes.
            Console.WriteLine(++n + ". " + item.Subject);
            ListAttachments(item);
        }
    }

    static void ListAttachments(OutlookItem item)
    {
        foreach (Attachment att in item.Attachments)
            Console.WriteLine("   " + att.Index + ". " + (att.Type == OlAttachmentType.olByReference ? "by reference " : "by value ")
                + att.DisplayName + " " + att.PathName + " " + att.Size + " bytes");
        if (item.BodyFormat == OlBodyFormat.olFormatHTML)
            foreach (Match m in Regex.Matches(item.HTMLBody, "<img src=\"([^\"]*)\""))
                Console.WriteLine("   img " + m.Groups[1].Value);
    }

    static void Show(OutlookItem item)
    {
        Console.WriteLine("subject: " + item.Subject);
        Console.WriteLine("body: " + (item.BodyFormat == OlBodyFormat.olFormatHTML ? item.HTMLBody : item.Body));
        ListAttachments(item);
    }

    static void Select(List<string> numbers)
    {
        List<object> items = new List<object>();
        foreach (string n in numbers)
            items.Add(inbox.Items[int.Parse(n)]);
        explorer.Select(items.ToArray());
        Console.WriteLine(items.Count + " selected");
    }

    static OutlookItem Selected()
    {
        // Only the first selected item is used; Outlook collections count from 1.
        return (OutlookItem)explorer.Selection[1];
    }

    static void Click(string label)
    {
        string type = compose != null ? "Compose" : "Explorer";
        foreach (OfficeRibbon ribbon in addIn.Ribbons)
        {
            // The first ribbon of the current window type that has a button with this label is
            // clicked.
            RibbonButton button = ribbon.RibbonType.Contains(type) ? ribbon.FindButton(label) : null;
            if (button != null)
            {
                button.PerformClick();
                Wait();
                Console.WriteLine(label + " done");
                return;
            }
        }
        Console.WriteLine("no button " + label + " in this window");
    }

    static void Closing(Action close)
    {
        close();
        // compose is cleared only when no inspector remains open, so a failed send or close keeps
        // it.
        if (outlook.Inspectors.Count == 0)
        {
            compose = null;
            Console.WriteLine("closed");
        }
    }

    // Lets the add-in's background work (its workers and upload threads) finish.
    static void Wait()
    {
        // Waits at least 20 rounds of about 10 ms, then keeps going while Busy reports any pool
        // worker in use.
        for (int i = 0; i < 20 || Busy(); i++)
        {
            // Pumping messages lets work that was marshalled onto this thread run while it waits.
            System.Windows.Forms.Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    static bool Busy()
    {
        int workers, io, maxWorkers, maxIo;
        ThreadPool.GetAvailableThreads(out workers, out io);
        ThreadPool.GetMaxThreads(out maxWorkers, out maxIo);
        // Fewer available than maximum worker threads means some pool worker is running, the
        // add-in's or any other.
        return workers < maxWorkers;
    }
}
