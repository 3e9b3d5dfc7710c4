/*
 * Encrypts and decrypts history and favorites text with AES-CBC, using a 32-byte key from SHA-256
 * over a fixed string. Each encryption uses a new Aes instance's random IV and stores it as the
 * first 16 bytes before the ciphertext, all Base64-encoded; decryption splits them apart again.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Clipore
{
    /// <summary>
    /// 剪贴记录与收藏文件的加密，密文为一行Base64文本
    /// </summary>
    class MySecurity
    {
        static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("Clipore剪贴记录"));

        public static string SEncryptString(string text)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                // EncryptCbc pads with PKCS7 by default, so 5 input bytes give 16 ciphertext bytes
                // and 16 input bytes give 32.
                byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
                using (MemoryStream stream = new MemoryStream())
                {
                    stream.Write(aes.IV);
                    stream.Write(data);
                    return Convert.ToBase64String(stream.ToArray());
                }
            }
        }

        public static string SDecryptString(string encryptText)
        {
            byte[] data = Convert.FromBase64String(encryptText);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                // Data shorter than 16 bytes throws here, and a damaged ciphertext or padding
                // throws in DecryptCbc.
                byte[] iv = data.AsSpan(0, 16).ToArray();
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(16), iv));
            }
        }
    }
}
