/*
 * Copies one file into or out of a single-entry zip archive using SharpZipLib. zip writes the
 * source file as the only entry, with optional maximum compression and password protection. unzip
 * reads only the first entry of an archive into a target file. Both methods log through Trace,
 * rethrow any failure after logging it, and close their streams in finally blocks.
 */
using System;

using System.IO;
using System.Diagnostics;

// use the SharpZipLib library to do zip/encryption
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;

namespace ralvario
{
    public static class Archive
    {
        // Zip a file into a zip archive, optionally password protected.
        // srcfile: full path name of the file to archive.
        // dstfile: full path name of the zip archive to create.
        public static void zip(string srcfile, string dstfile, bool compress, bool encrypt, string password)
        {
            Trace.TraceInformation("Archiving " + srcfile + " into " + dstfile);
            ZipOutputStream ostream = null;
            FileStream srcstream = null;
            // Sets a process-wide SharpZipLib setting, so entry names in every archive written
            // afterwards are encoded with the current culture's OEM code page.
            ZipConstants.DefaultCodePage = System.Globalization.CultureInfo.CurrentCulture.TextInfo.OEMCodePage;
            try
            {
                // If File.Create throws, ostream stays null and the finally block skips closing
                // it.
                ostream = new ZipOutputStream(File.Create(dstfile));
                // compress or not ?

                if (compress)
                    ostream.SetLevel(9);
                else
                    ostream.SetLevel(0);
                //prepare for password protection
                if (encrypt && ! String.IsNullOrEmpty(password))
                    ostream.Password = password;

                srcstream = File.OpenRead(srcfile);
                // The entry takes only the file name, so the archive holds no directory path.
                ZipEntry entry = new ZipEntry(Path.GetFileName(srcfile));
                entry.IsCrypted = encrypt;
                entry.CompressionMethod = CompressionMethod.Deflated;
                entry.Size = srcstream.Length;
                entry.DateTime = DateTime.Now;
                ostream.PutNextEntry(entry);

                int n;
                byte[] buffer = new byte[0x4000]; // 16K read/write block size
                do
                {
                    // The last pass reads 0 bytes and writes 0 bytes, which changes nothing and
                    // ends the loop.
                    n = srcstream.Read(buffer, 0, buffer.Length);
                    ostream.Write(buffer, 0, n);
                } while(n>0);
                ostream.CloseEntry();
                // Finish writes the archive's central directory after the single entry has been
                // closed.
                ostream.Finish();
            }
            catch (Exception ex)
            {
                Trace.TraceError("Fail to compress/encrypt. Err: " + ex.Message);
                throw;
            }
            finally
            {

                if (srcstream != null)
                    srcstream.Close();

                // Errors from closing the zip stream are swallowed so that they cannot replace an
                // exception already being rethrown.
                try
                {
                    if (ostream != null)
                    {
                        ostream.Close();
                    }
                }
                 catch { }

            }
        }

        public static void unzip(string srcfile, string dstfile, string password)
        {
            Trace.TraceInformation("Unzipping " + srcfile + " into " + dstfile);
            ZipInputStream istream = null;
            FileStream dststream = null;
            try
            {
                istream = new ZipInputStream(File.OpenRead(srcfile));
                istream.Password = password;
                // Only the first entry is read; any later entries in the archive are ignored.
                ZipEntry zipEntry = istream.GetNextEntry();
                Trace.TraceInformation("Found file " + zipEntry.Name + " in zip file " + srcfile);

                dststream = File.Create(dstfile);
                int length = 0;
                byte[] buf = new byte[1024*4];
                do
                {
                    length = istream.Read(buf, 0, buf.Length);
                    dststream.Write(buf, 0, length);
                } while (length > 0);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Fail to unzip " + srcfile + ". Err: " + ex.Message);
                // On failure a partly written target is closed and deleted before the exception is
                // rethrown, and a failed cleanup is only logged.
                try
                {
                    if (dststream != null) dststream.Close();
                    if (File.Exists(dstfile)) File.Delete(dstfile);
                }
                catch (Exception ex1)
                {
                    Trace.TraceInformation("Fail to clean up temp file " + dstfile + " in unzip. Err: " + ex1.Message);
                }
                throw;
            }
            finally
            {
                if (istream != null) istream.Close();
                if (dststream != null) dststream.Close();
            }
        }
    }
}
