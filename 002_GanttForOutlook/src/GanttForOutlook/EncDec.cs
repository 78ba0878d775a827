/*
 * Encrypts and decrypts strings with AES: the text becomes UTF-16 bytes, is encrypted and returned
 * as Base64, and Decrypt runs the same steps backwards, so it needs the password used for Encrypt.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace dbiScheduleE
{
    /// <summary>Symmetric encryption of short texts (AES, key derived from a password) as Base64 text for the registry.</summary>
    public class EncDec
    {
        private static readonly byte[] Salt = Encoding.ASCII.GetBytes("GanttForOutlook.EncDec");

        public static string Encrypt(string clearText, string password)
        {
            return Convert.ToBase64String(Transform(Encoding.Unicode.GetBytes(clearText), password, true));
        }

        public static string Decrypt(string cipherText, string password)
        {
            return Encoding.Unicode.GetString(Transform(Convert.FromBase64String(cipherText), password, false));
        }

        private static byte[] Transform(byte[] data, string password, bool encrypt)
        {
            using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(password, Salt, 1000))
            using (Aes aes = Aes.Create())
            {
                // Successive GetBytes calls continue one derived stream: the first 32 bytes form
                // the AES-256 key, the next 16 the IV.
                aes.Key = key.GetBytes(32);
                aes.IV = key.GetBytes(16);
                using (MemoryStream stream = new MemoryStream())
                {
                    using (CryptoStream crypto = new CryptoStream(stream, encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        // The CryptoStream is disposed before ToArray so the last padded block
                        // gets written; a 10-character text is 20 bytes, padded to 32, which
                        // Base64 turns into 44 characters.
                        crypto.Write(data, 0, data.Length);
                    }
                    return stream.ToArray();
                }
            }
        }
    }
}
