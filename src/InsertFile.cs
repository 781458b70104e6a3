/*
 * Lets the user send a local file as a cloud link. On OK it uploads the file to S3 or Azure and
 * builds a download link. It then appends the link to the body of the message being written and
 * stores a CloudFile for it in the item wrapper's cloudDic under the upload key. Compression and
 * encryption count only when Config.enterprisefeature is set. A missing file, an upload exception
 * or a null link shows a message and leaves the dialog open.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ralvario
{
    public partial class InsertFile : Form
    {
        /// <summary>
        /// Azure container name; S3 uploads use Config.bucket instead.
        /// </summary>
        private const string CONTAINER = "ralvario";
        private ItemWrapper itemWrapper;

        public InsertFile(ItemWrapper itemWrapper)
        {
            InitializeComponent();
            this.itemWrapper = itemWrapper;
            compressCheckbox.Enabled = Config.enterprisefeature;
            encryptCheckbox.Enabled = Config.enterprisefeature;
            passwordTextbox.Enabled = Config.enterprisefeature;
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
                fileTextbox.Text = openFileDialog1.FileName;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            string file = fileTextbox.Text.Trim();
            if (file.Length == 0)
            {
                MessageBox.Show("Please choose a file.");
                return;
            }
            // ANDed with the feature flag, so a checked box counts for nothing without it.
            bool compress = Config.enterprisefeature && compressCheckbox.Checked;
            bool encrypt = Config.enterprisefeature && encryptCheckbox.Checked;
            string password = encrypt ? passwordTextbox.Text : null;
            int days = (int)daysUpDown.Value;
            string name = Path.GetFileName(file);
            // 17 digits of local time down to milliseconds, a slash, then the file name; the same
            // file sent twice in one millisecond gets the same key.
            string key = DateTime.Now.ToString("yyyyMMddHHmmssfff") + "/" + name;
            // Any service other than S3 takes the Azure branch.
            bool s3 = Config.enable == Config.SERVICE.S3;
            int features = 0;
            if (encrypt) features |= Config.ENCRYPTION_BIT;
            if (compress) features |= Config.COMPRESS_BIT;

            string link = null;
            try
            {
                if (s3)
                {
                    S3.upload(file, Config.bucket, key, compress, encrypt, password);
                    link = S3.queryString(Config.bucket, key, features, days);
                }
                else
                {
                    Azure.upload(file, CONTAINER, key, compress, encrypt, password);
                    link = Azure.queryString(CONTAINER, key, features, days);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to upload " + file + ". Err: " + ex.Message);
                return;
            }
            // A null link counts as failure, before the message body is touched.
            if (link == null)
            {
                MessageBox.Show("Failed to upload " + file + ". Err: could not create the download link.");
                return;
            }

            Item item = new Item(itemWrapper._item);
            string added;
            if (item.BodyFormat == Outlook.OlBodyFormat.olFormatHTML)
            {
                // Both parts are HTML-encoded, so an & in the link's query string is written as
                // &amp; inside the attribute.
                added = "<p><a href=\"" + WebUtility.HtmlEncode(link) + "\">" + WebUtility.HtmlEncode(name) + "</a></p>";
                string html = item.HTMLBody;
                // The link goes before the last closing body tag, matched in any case; without one
                // it is appended at the end.
                int end = html.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
                item.HTMLBody = (end >= 0) ? html.Insert(end, added) : html + added;
            }
            else
            {
                added = "\r\n" + name + ": " + link;
                item.Body += added;
            }
            // body keeps the exact text that was added to the message.
            CloudFile cf = new CloudFile { filename = name, key = key, encrypt = encrypt, compress = compress,
                password = password, body = added, days = days };
            lock (itemWrapper)
                itemWrapper.cloudDic[key] = cf;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
