/*
 * GZip-compresses or decompresses one file into another with System.IO.Compression. Both
 * directions copy data through Pump.
 */
using System.IO;
using System.IO.Compression;

namespace ralvario
{
    public static class Zipfile
    {
        public static void Compress(string srcFile, string dstFile)
        {
            using (Stream copyFrom = File.OpenRead(srcFile))
            using (Stream copyTo = File.Create(dstFile))
            using(GZipStream compress = new GZipStream(copyTo, CompressionMode.Compress))
            {
                Pump(copyFrom, compress);
                // Closing the GZipStream writes the last compressed data and the gzip footer, and
                // also closes copyTo.
                compress.Close();
            }
        }

        public static void Decompress(string srcFile, string dstFile)
        {
            using (Stream copyFrom = File.OpenRead(srcFile))
            using (Stream copyTo = File.Create(dstFile))
            using (GZipStream decompress = new GZipStream(copyFrom, CompressionMode.Decompress))
            {
                Pump(decompress, copyTo);
                // Closing the GZipStream also closes the underlying copyFrom stream.
                decompress.Close();
            }

        }
        public static void Pump(Stream input, Stream output)
        {
            byte[] bytes = new byte[4096];
            int n;
            // Copies data in 4 KB blocks until Read returns 0, which marks the end of the input.
            while ((n = input.Read(bytes, 0, bytes.Length)) != 0)
            {
                output.Write(bytes, 0, n);
            }
        }
    }

}
