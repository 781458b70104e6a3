using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ralvario
{
    public partial class InsertFile : Form
    {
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
            if (!File.Exists(file))
            {
                MessageBox.Show("File not found: " + file);
                return;
            }
            bool compress = Config.enterprisefeature && compressCheckbox.Checked;
            bool encrypt = Config.enterprisefeature && encryptCheckbox.Checked;
            string password = encrypt ? passwordTextbox.Text : null;
            if (encrypt && string.IsNullOrEmpty(password))
            {
                MessageBox.Show("Please enter a password for encryption.");
                return;
            }
            int days = (int)daysUpDown.Value;
            string name = Path.GetFileName(file);
            // The part after the first '/' must be the file name (downloadImage relies on it).
            string key = DateTime.Now.ToString("yyyyMMddHHmmssfff") + "/" + name;
            bool s3 = Config.enable == Config.SERVICE.S3;
            int features = 0;
            if (encrypt) features |= Config.ENCRYPTION_BIT;
            if (compress) features |= Config.COMPRESS_BIT;

            string link;
            Cursor = Cursors.WaitCursor;
            try
            {
                bool ok = s3 ? S3.upload(file, Config.bucket, key, compress, encrypt, password)
                             : Azure.upload(file, CONTAINER, key, compress, encrypt, password);
                if (!ok)
                {
                    MessageBox.Show("Failed to upload " + file + ".");
                    return;
                }
                link = s3 ? S3.queryString(Config.bucket, key, features, days)
                          : Azure.queryString(CONTAINER, key, features, days);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to upload " + file + ". Err: " + ex.Message);
                return;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
            if (link == null)
            {
                removeUpload(s3, key, features);
                MessageBox.Show("Failed to upload " + file + ". Err: could not create the download link.");
                return;
            }

            try
            {
                Item item = new Item(itemWrapper._item);
                string added;
                if (item.BodyFormat == Outlook.OlBodyFormat.olFormatHTML)
                {
                    added = "<p><a href=\"" + WebUtility.HtmlEncode(link) + "\">" + WebUtility.HtmlEncode(name) + "</a></p>";
                    string html = item.HTMLBody ?? "";
                    int pos = html.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
                    item.HTMLBody = pos >= 0 ? html.Insert(pos, added) : html + added;
                }
                else
                {
                    added = "\r\n" + name + ": " + link;
                    item.Body = (item.Body ?? "") + added;
                }
                CloudFile cf = new CloudFile { filename = name, key = key, encrypt = encrypt, compress = compress,
                    password = password, body = added, days = days };
                lock (itemWrapper)
                {
                    if (itemWrapper.cloudDic != null)
                        itemWrapper.cloudDic[key] = cf;
                }
            }
            catch (Exception ex)
            {
                removeUpload(s3, key, features);
                MessageBox.Show("Failed to add the link for " + file + " to the message. Err: " + ex.Message);
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        // Deletes an uploaded file that could not be linked into the message.
        private static void removeUpload(bool s3, string key, int features)
        {
            try
            {
                if (s3)
                    S3.delete(Config.bucket, key, features);
                else
                    Azure.delete(CONTAINER, key, features);
            }
            catch (Exception)
            {
            }
        }
    }
}
