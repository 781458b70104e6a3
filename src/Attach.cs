using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ralvario
{
    /// <summary>
    /// Moves the attachments of a mail or meeting item to the cloud, leaving links to their
    /// copies in the local cache, and brings them back. What a link needs later (service,
    /// bucket, key, feature bits, password) is kept in the item's Mileage, one line a cloud file,
    /// so that reattach, cache and delete work after the settings change.
    /// </summary>
    public static class Attach
    {
        /// <summary>
        /// Each CloudLink is one cloud file as recorded in a Mileage line.
        /// </summary>
        private class CloudLink
        {
            public Config.SERVICE service;
            public string bucket;
            public string key;
            public int features;
            public string path; //cached file of a link; empty for an embedded image
            public string name; //the attachment's own file name
            public string password;
        }

        /// <summary>
        /// A line holds seven tab-separated fields: service, bucket, key, features, path, name and
        /// password. Lines with fewer fields are skipped, and a non-numeric service or features
        /// field throws.
        /// </summary>
        private static List<CloudLink> readLinks(Item item)
        {
            List<CloudLink> links = new List<CloudLink>();
            string mileage = item.Mileage;
            if (string.IsNullOrEmpty(mileage))
                return links;
            foreach (string line in mileage.Split('\n'))
            {
                string[] f = line.Split(new char[] { '\t' }, 7);
                if (f.Length < 7)
                    continue;
                CloudLink link = new CloudLink();
                link.service = (Config.SERVICE)int.Parse(f[0]);
                link.bucket = f[1];
                link.key = f[2];
                link.features = int.Parse(f[3]);
                link.path = f[4];
                link.name = f[5];
                // An empty password field reads back as null, matching how writeLinks writes null.
                link.password = (f[6].Length == 0) ? null : f[6];
                links.Add(link);
            }
            return links;
        }

        /// <summary>
        /// No field may hold a tab or newline, or readLinks splits it wrongly. An empty list writes
        /// an empty Mileage.
        /// </summary>
        private static void writeLinks(Item item, List<CloudLink> links)
        {
            List<string> lines = new List<string>();
            foreach (CloudLink l in links)
                lines.Add((int)l.service + "\t" + l.bucket + "\t" + l.key + "\t" + l.features + "\t" + l.path + "\t" + l.name + "\t" + l.password);
            item.Mileage = string.Join("\n", lines.ToArray());
        }

        /// <summary>
        /// Any service other than S3 and Azure gets "ND:".
        /// </summary>
        private static string prefix(Config.SERVICE service)
        {
            if (service == Config.SERVICE.S3)
                return "S3:";
            if (service == Config.SERVICE.AZ)
                return "AZ:";
            return "ND:";
        }

        /// <summary>
        /// Only by-reference attachments named with one of these prefixes count as links.
        /// </summary>
        private static bool isLink(Outlook.Attachment att)
        {
            return att.Type == Outlook.OlAttachmentType.olByReference && (att.DisplayName.StartsWith("S3:")
                || att.DisplayName.StartsWith("AZ:") || att.DisplayName.StartsWith("ND:"));
        }

        /// <summary>
        /// This is a snapshot, so adding and deleting attachments inside the callers' loops does
        /// not change what they iterate.
        /// </summary>
        private static List<Outlook.Attachment> list(Item item)
        {
            List<Outlook.Attachment> atts = new List<Outlook.Attachment>();
            foreach (Outlook.Attachment att in item.Attachments)
                atts.Add(att);
            return atts;
        }

        /// <summary>
        /// The sub folder for this message: %Y year, %M month, %D day, %A time of detaching
        /// (hhmmss), %S subject; characters a folder name can't hold become '_'.
        /// </summary>
        private static string subDir(string subject)
        {
            DateTime now = DateTime.Now;
            // %S is replaced last, so a "%Y" inside a subject stays literal.
            string dir = Config.subDirPath.Replace("%Y", now.ToString("yyyy")).Replace("%M", now.ToString("MM"))
                .Replace("%D", now.ToString("dd")).Replace("%A", now.ToString("HHmmss")).Replace("%S", subject);
            // Path separators are invalid too, so the result is a single folder name. For example,
            // subject "a/b" gives "a_b".
            foreach (char c in Path.GetInvalidFileNameChars())
                dir = dir.Replace(c, '_');
            return dir;
        }

        //a network drive copy is zipped, as S3 and Azure copies are, when compressed or encrypted
        private static bool zipped(CloudLink link)
        {
            return (link.features & (Config.COMPRESS_BIT | Config.ENCRYPTION_BIT)) != 0;
        }

        private static string ndFile(CloudLink link)
        {
            // For example, bucket /mnt/share, key Q3/r.pdf and a compressed link give
            // /mnt/share/Q3/r.pdf.zip.
            return link.bucket + "/" + link.key + (zipped(link) ? ".zip" : "");
        }

        /// <summary>
        /// On a network drive, whether a zip is written follows link.features. The features must
        /// therefore agree with compress and encrypt, or download looks for the wrong file.
        /// </summary>
        private static void upload(CloudLink link, string file, bool compress, bool encrypt)
        {
            if (link.service == Config.SERVICE.S3)
                S3.upload(file, link.bucket, link.key, compress, encrypt, link.password);
            else if (link.service == Config.SERVICE.AZ)
                Azure.upload(file, link.bucket, link.key, compress, encrypt, link.password);
            else
            {
                string target = ndFile(link);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                if (zipped(link))
                    Archive.zip(file, target, compress, encrypt, link.password);
                else
                    File.Copy(file, target, true);
            }
        }

        private static void download(CloudLink link, string file)
        {
            // The cache folder may be gone, so it is made again first.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            if (link.service == Config.SERVICE.S3)
                S3.download(file, link.bucket, link.key, link.features, link.password);
            else if (link.service == Config.SERVICE.AZ)
                Azure.download(file, link.bucket, link.key, link.features, link.password);
            else if (zipped(link))
                Archive.unzip(ndFile(link), file, link.password);
            else
                File.Copy(ndFile(link), file, true);
        }

        private static void deleteCloud(CloudLink link)
        {
            if (link.service == Config.SERVICE.S3)
                S3.delete(link.bucket, link.key, link.features);
            else if (link.service == Config.SERVICE.AZ)
                Azure.delete(link.bucket, link.key, link.features);
            else
                File.Delete(ndFile(link));
        }

        //attaches a file by value under the attachment's own name, which its cached copy may not have
        private static Outlook.Attachment attach(Item it, string file, string name)
        {
            // A fresh folder per call lets the file take the attachment's name without clashing.
            // The finally removes the folder only after Add has returned.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.Copy(file, dir + "/" + name);
            try
            {
                return it.Attachments.Add(dir + "/" + name, Outlook.OlAttachmentType.olByValue, Type.Missing, name);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Detach: each attachment of at least Config.minSize KB goes to the enabled service and
        /// is replaced by a link to its copy in the local cache; with Config.detachEmbedded the
        /// inline images go too, and the body points at their cloud URL.
        /// </summary>
        public static bool convertToCloud(object item, out string errmsg)
        {
            // errmsg collects only embedded-image failures. Any other failure throws.
            errmsg = null;
            if (Config.enable == Config.SERVICE.NO)
            {
                errmsg = "No cloud service is enabled. Please choose one in the Attachment Manager options.";
                return false;
            }
            if (string.IsNullOrEmpty(Config.localbuffer))
            {
                errmsg = "No local cache directory is set. Please set one in the Attachment Manager options.";
                return false;
            }
            Item it = new Item(item);
            string subdir = subDir(it.Subject);
            string dir = Config.localbuffer + "/" + subdir;
            // Only S3 and Azure give a URL a body can point to, so a network drive never detaches
            // embedded images.
            bool embedded = Config.detachEmbedded && Config.enable != Config.SERVICE.ND;
            string html = (it.BodyFormat == Outlook.OlBodyFormat.olFormatHTML) ? it.HTMLBody : null;
            // New links are appended, so the records of an earlier detach are kept.
            List<CloudLink> links = readLinks(it);
            bool changed = false;
            try
            {
                foreach (Outlook.Attachment att in list(it))
                {
                    // By-reference attachments, including earlier links, are skipped, so detaching
                    // twice does not upload twice.
                    if (att.Type != Outlook.OlAttachmentType.olByValue)
                        continue;
                    string cid = null;
                    if (html != null)
                    {
                        foreach (Match m in Regex.Matches(html, "cid:([^\"'>\\s]+)"))
                        {
                            // A cid such as logo.png@01D2 matches logo.png. The last match in the
                            // body wins.
                            if (m.Groups[1].Value == att.FileName || m.Groups[1].Value.StartsWith(att.FileName + "@"))
                                cid = m.Groups[1].Value;
                        }
                    }
                    //an image that the body shows stays, unless embedded images are detached
                    if ((cid != null) ? !embedded : att.Size < Config.minSize * 1024)
                        continue;

                    CloudLink link = new CloudLink();
                    link.service = Config.enable;
                    link.bucket = (Config.enable == Config.SERVICE.S3) ? Config.bucket
                        : (Config.enable == Config.SERVICE.AZ) ? Config.container : Config.ndpath;
                    //attachments of the same name get a file each
                    string name = att.FileName;
                    // The candidate names run report.pdf, report(2).pdf, report(3).pdf, and so on.
                    for (int n = 2; File.Exists(dir + "/" + name); n++)
                        name = Path.GetFileNameWithoutExtension(att.FileName) + "(" + n + ")" + Path.GetExtension(att.FileName);
                    link.key = subdir + "/" + name;
                    link.name = att.FileName;
                    Directory.CreateDirectory(dir);
                    // This full path becomes the link's PathName. Later lookups compare it exactly
                    // with link.path.
                    string file = Path.GetFullPath(dir + "/" + name);
                    att.SaveAsFile(file);
                    if (cid != null)
                    {
                        //embedded images are uploaded plain: the body links to them
                        link.path = "";
                        string url = (link.service == Config.SERVICE.S3) ? S3.queryString(link.bucket, link.key, 0, 0)
                            : Azure.queryString(link.bucket, link.key, 0, 0);
                        // Without a URL the image stays attached, since att.Delete is never
                        // reached.
                        if (url == null)
                        {
                            File.Delete(file);
                            errmsg += "Failed to create the link of embedded image " + att.FileName + ". ";
                            continue;
                        }
                        upload(link, file, false, false);
                        html = html.Replace("cid:" + cid, url);
                        it.HTMLBody = html;
                        File.Delete(file);
                    }
                    else
                    {
                        link.path = file;
                        link.features = Config.features;
                        // A random key lives only in the Mileage record, and a later download
                        // needs it.
                        link.password = (Config.encrypt && Config.randomkey)
                            ? Guid.NewGuid().ToString("N").Substring(0, 16) : Config.encryptionkey;
                        upload(link, file, Config.compress, Config.encrypt);
                        it.Attachments.Add(file, Outlook.OlAttachmentType.olByReference, Type.Missing,
                            prefix(link.service) + att.FileName);
                    }
                    // The original is deleted only after its upload and replacement have
                    // succeeded.
                    att.Delete();
                    links.Add(link);
                    changed = true;
                }
            }
            finally
            {
                // Records are saved even when a later attachment throws. Otherwise detached files
                // would have no record, and the exception still propagates.
                if (changed)
                {
                    writeLinks(it, links);
                    it.Save();
                }
            }
            return errmsg == null;
        }

        /// <summary>
        /// ReAttach (reattach true) or a forward (false): each link's file, from the cache or
        /// downloaded, becomes an attachment again, and the embedded images come back by cid:.
        /// Only ReAttach deletes the cloud copies: the original of a forward still links to them.
        /// </summary>
        public static bool convertFromCloud(object item, bool reattach, out string errmsg)
        {
            errmsg = null;
            Item it = new Item(item);
            List<CloudLink> links = readLinks(it);
            try
            {
                foreach (Outlook.Attachment att in list(it))
                {
                    if (!isLink(att))
                        continue;
                    // A link is matched by its cached path.
                    CloudLink link = links.Find(l => l.path == att.PathName);
                    if (link == null)
                    {
                        errmsg += "No cloud record of " + att.DisplayName + ". ";
                        continue;
                    }
                    if (!File.Exists(link.path))
                        download(link, link.path);
                    // The file is attached before its link is deleted, so neither step loses it.
                    attach(it, link.path, link.name);
                    att.Delete();
                    if (reattach)
                        deleteCloud(link);
                    links.Remove(link);
                }

                if (it.BodyFormat == Outlook.OlBodyFormat.olFormatHTML)
                {
                    string html = it.HTMLBody;
                    // Without a local cache, images are downloaded to the temp folder.
                    string buffer = string.IsNullOrEmpty(Config.localbuffer) ? Path.GetTempPath() : Config.localbuffer;
                    foreach (Match m in Regex.Matches(html, "src\\s*=\\s*[\"'](https://[^\"']+)[\"']"))
                    {
                        string url = m.Groups[1].Value;
                        string filename, bucket, key;
                        // A URL that neither service recognizes is left as it is.
                        if (!S3.downloadImage(url, buffer, out filename, out bucket, out key)
                            && !Azure.downloadImage(url, buffer, out filename, out bucket, out key))
                            continue;
                        // The key arrives URL-escaped, but records store it unescaped.
                        string name = Uri.UnescapeDataString(key);
                        //only a copy that this item's record holds is deleted: a quoted image is another item's
                        CloudLink link = links.Find(l => l.path.Length == 0 && l.bucket == bucket && l.key == name);
                        Outlook.Attachment image = attach(it, buffer + "/" + filename,
                            (link != null) ? link.name : Uri.UnescapeDataString(Path.GetFileName(filename)));
                        File.Delete(buffer + "/" + filename); //the download was only needed to attach it
                        // The new cid is the attachment's file name, the form convertToCloud
                        // matches.
                        html = html.Replace(url, "cid:" + image.FileName);
                        if (link == null)
                            continue;
                        links.Remove(link);
                        if (reattach)
                            deleteCloud(link);
                    }
                    it.HTMLBody = html;
                }
            }
            finally
            {
                // Records of links brought back are dropped and the rest are kept, even after a
                // failure.
                writeLinks(it, links);
                it.Save();
            }
            return errmsg == null;
        }

        /// <summary>
        /// Downloads each link's file that is missing from the cache; throws when one fails.
        /// </summary>
        public static void cacheFromCloud(object item)
        {
            // The first link without a record throws, and the remaining links are not cached.
            Item it = new Item(item);
            List<CloudLink> links = readLinks(it);
            foreach (Outlook.Attachment att in list(it))
            {
                if (!isLink(att) || File.Exists(att.PathName))
                    continue;
                CloudLink link = links.Find(l => l.path == att.PathName);
                if (link == null)
                    throw new Exception("No cloud record of " + att.DisplayName);
                Trace.TraceInformation("Caching " + link.path);
                download(link, link.path);
            }
        }

        /// <summary>
        /// Deletes the cloud copies of the item's links and images (Permanent Delete).
        /// </summary>
        public static void deleteFromCloud(object item)
        {
            // This covers image records too. The item and its Mileage are left unchanged.
            foreach (CloudLink link in readLinks(new Item(item)))
                deleteCloud(link);
        }

        /// <summary>
        /// Replaces each attachment that is not a zip yet by a zip of it.
        /// </summary>
        public static bool compressAttachments(object item, out string err)
        {
            // For example, report.pdf becomes report.pdf.zip. Names ending in .zip, in any case,
            // are skipped.
            err = null;
            Item it = new Item(item);
            try
            {
                foreach (Outlook.Attachment att in list(it))
                {
                    if (att.Type != Outlook.OlAttachmentType.olByValue
                        || att.FileName.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
                        continue;
                    string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(dir);
                    string file = dir + "/" + att.FileName;
                    att.SaveAsFile(file);
                    Archive.zip(file, file + ".zip", true, false, null);
                    it.Attachments.Add(file + ".zip", Outlook.OlAttachmentType.olByValue, Type.Missing, att.FileName + ".zip");
                    att.Delete();
                    Directory.Delete(dir, true);
                }
                // The item is saved only when every attachment succeeded.
                it.Save();
            }
            catch (Exception e)
            {
                Trace.TraceError("Fail to compress attachments. Err: " + e.Message);
                err = e.Message;
                return false;
            }
            return true;
        }
    }
}
