/*
 * Supplies the help window. A fixed text on the settings fields and ribbon buttons goes to the
 * ErrReport base constructor, and the window caption is then replaced.
 */
namespace ralvario
{
    /// <summary>
    /// A few lines on the options and the ribbon buttons, shown as the error log is.
    /// </summary>
    public class Help : ErrReport
    {
        /// <summary>
        /// Lines end in \r\n, the Windows line break. The Sub dir. path tokens listed here match
        /// those in the Subpath dialog's label, so edit both together.
        /// </summary>
        private const string HELPTEXT =
            "Service: choose where attachments go - no attachment management, Amazon S3, a Network Drive (ND) or Microsoft Azure.\r\n" +
            "S3: your AWS Access Key ID, Secret Access Key and bucket; tick EU for a bucket in Europe.\r\n" +
            "Azure: your storage account, primary access key and blob container.\r\n" +
            "ND: the folder on the network drive that receives the attachments.\r\n" +
            "Local cache: a local folder for temporary and cached files.\r\n" +
            "Sub dir. path: folder created for each message's attachments. Tokens: %Y year, %M month, %D day, %A time of detaching (hhmmss), %S subject.\r\n" +
            "Detach only if bigger than: minimum attachment size in KB.\r\n" +
            "Auto detach on new emails: detach attachments of arriving mail automatically.\r\n" +
            "Detach embedded images: also detach pictures embedded in the message body (no encryption/compression).\r\n" +
            "Enterprise edition: Encrypt with your password, or a random password for each attachment; Compress before upload.\r\n" +
            "\r\n" +
            "Ribbon buttons:\r\n" +
            "Detach - move the attachments of the selected messages to the Cloud and leave links.\r\n" +
            "ReAttach - put the detached attachments back into the messages.\r\n" +
            "Cache - download the detached attachments into the local cache.\r\n" +
            "Permanent Delete - delete the selected messages and their attachments in the Cloud.\r\n" +
            "View error log - show the errors of recent operations.\r\n" +
            "Attach File via Cloud - upload a file and insert a download link into the message you are writing.\r\n" +
            "Compress Attachments - compress the attachments of the message you are writing.";

        /// <summary>
        /// The base constructor runs first with the help text, before the body below.
        /// </summary>
        public Help() : base(HELPTEXT)
        {
            // Set after the base constructor has run, so this caption wins over any title the base
            // assigns.
            Text = "RalvaRio Attachment Manager Help";
        }
    }
}
