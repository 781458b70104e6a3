namespace AttachmentManager2010.Properties
{
    /// <summary>
    /// The ribbon's images. Placeholders: blank images of the ribbon's large icon size.
    /// </summary>
    internal class Resources
    {
        internal static System.Drawing.Bitmap AttachIcon
        {
            get { return new System.Drawing.Bitmap(32, 32); }
        }

        internal static System.Drawing.Bitmap transparentzip
        {
            get { return new System.Drawing.Bitmap(32, 32); }
        }
    }
}
