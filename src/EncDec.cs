/*
 * Encrypts and decrypts ASCII text with TripleDES in CBC mode and zero padding, and carries the
 * ciphertext as a lowercase hex string. The key is the first 24 characters of the password and the
 * IV is its first 8, so both methods must be called with the same password. Any failure is logged
 * and makes the method return null instead of throwing.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using System.IO;
using System.Diagnostics;

namespace ralvario
{
    public class EncDec
    {
        public static string Encrypt(string text, string password)
        {
            // This example uses string values to create the key and intialization vector.
            // The Key and IV should all be byte arrays
            string result = null;
            try
            {
                // A password shorter than 24 characters makes Substring throw, and Encrypt then
                // returns null.
                byte[] key = System.Text.Encoding.ASCII.GetBytes(password.Substring(0, 24));
                byte[] IV = System.Text.Encoding.ASCII.GetBytes(password.Substring(0, 8));
                // Characters outside ASCII are encoded as '?' and do not survive a round trip.
                byte[] buf = System.Text.Encoding.ASCII.GetBytes(text);
                byte[] encrypted = new byte[0];
                TripleDES tdes = TripleDES.Create();

                tdes.IV = IV;
                tdes.Key = key;
                tdes.Mode = CipherMode.CBC;
                tdes.Padding = PaddingMode.Zeros;
                ICryptoTransform encryptor = tdes.CreateEncryptor();
                encrypted = encryptor.TransformFinalBlock(buf, 0, buf.Length);
                result = Bin2Hex(encrypted);
            }
            catch (Exception e)
            {
                Trace.TraceError("Fail to encrypt. Err: " + e.Message);
            }
            return result;
        }

        private static string Bin2Hex(byte[] bin)
        {
            StringBuilder sb = new StringBuilder(bin.Length * 2);
            foreach (byte b in bin)
            {
                // Each byte becomes two hex digits, for example 0x0A gives "a" and is padded to
                // "0a".
                sb.Append(b.ToString("x").PadLeft(2, '0'));
            }
            return sb.ToString();
        }

        public static string Decrypt(string encryptedtext, string password)
        {
            string result = null;
            try
            {
                TripleDES tdes = TripleDES.Create();

                tdes.IV = System.Text.Encoding.ASCII.GetBytes(password.Substring(0, 8));
                tdes.Key = System.Text.Encoding.ASCII.GetBytes(password.Substring(0, 24));
                tdes.Mode = CipherMode.CBC;
                tdes.Padding = PaddingMode.Zeros;
                ICryptoTransform decryptor = tdes.CreateDecryptor();
                byte[] encryptedbuf = Decoder(encryptedtext);
                byte[] decryptedText = decryptor.TransformFinalBlock(encryptedbuf, 0, encryptedbuf.Length);
                // Zero padding is removed by trimming trailing NUL characters, so any NULs at the
                // end of the original text are lost as well.
                result = System.Text.Encoding.ASCII.GetString(decryptedText).TrimEnd('\0');
            }
            catch (Exception e)
            {
                Trace.TraceError("Fail to decrypt " + encryptedtext + ". Err: " + e.Message);
            }
            return result;
        }

        private static byte[] Decoder(string input)
        {
            // Each pair of hex digits gives one byte, for example "0aff" gives {0x0A, 0xFF}; with
            // an odd length the last Substring throws, and Decrypt returns null.
            byte[] ret = new byte[input.Length / 2];
            int j = 0;
            for (int i = 0; i < input.Length; i += 2)
            {
                String sub = input.Substring(i, 2);
                ret[j++] = Byte.Parse(sub, System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            return ret;
        }
    }
}
