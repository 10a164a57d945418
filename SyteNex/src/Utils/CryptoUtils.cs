/*
 * Encrypts and decrypts text with AES using one fixed key and IV, giving Base64 strings that
 * Decrypt turns back into the original text. The two methods must keep the same key, IV and
 * encodings to stay inverse.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace SyteNex.Utils
{
    internal class CryptoUtils
    {

        private static readonly byte[] IV = new byte[16] { 0x01, 0x09, 0x02, 0x03, 0x05, 0x06, 0x07, 0x08, 0x0a, 0x0b, 0x4, 0x0c, 0x0d, 0x10, 0x0e, 0x0f };
        /// <summary>
        /// Encoding.Unicode gives two bytes per character, so the key length is twice this string's
        /// length; AES accepts 16, 24 or 32 bytes only.
        /// </summary>
        private static readonly string pass = "CHANGE_ME_KEY_16";

        public static string Encrypt(string data)
        {
            byte[] key = Encoding.Unicode.GetBytes(pass);

            using Aes aes = Aes.Create();
            aes.Key = key;
            aes.IV = IV;

            ICryptoTransform crypto = aes.CreateEncryptor(aes.Key, aes.IV);
            byte[] bytes;

            using (var memoryStream = new MemoryStream())
            {
                using (var cryptStream = new CryptoStream(memoryStream, crypto, CryptoStreamMode.Write))
                {
                    byte[] clear = Encoding.UTF8.GetBytes(data);
                    cryptStream.Write(clear, 0, clear.Length);
                }
                // Read only after the CryptoStream is disposed, which writes the final padded
                // block.
                bytes = memoryStream.ToArray();

            }
            return Convert.ToBase64String(bytes);

        }

        /// <summary>
        /// Malformed Base64 throws FormatException, and data not produced by Encrypt usually fails
        /// padding with CryptographicException.
        /// </summary>
        public static string Decrypt(string data)
        {
            byte[] key = Encoding.Unicode.GetBytes(pass);

            using Aes aes = Aes.Create();
            aes.Key = key;
            aes.IV = IV;

            ICryptoTransform crypto = aes.CreateDecryptor(aes.Key, aes.IV);
            byte[] bytes;

            using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(data)))
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, crypto, CryptoStreamMode.Read))
                {
                    using MemoryStream memoryStream2 = new MemoryStream();
                    cryptoStream.CopyTo(memoryStream2);
                    bytes = memoryStream2.ToArray();
                }
            }
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
