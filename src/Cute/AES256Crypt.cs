/*
 * Encrypts a string to Base64 and back with Rijndael, using a 256-bit block, CBC mode, zero
 * padding, the key in KEYSTR and an IV given on each call. Both methods set up the cipher the same
 * way, so text round-trips only when both calls get the same IV string. Decrypt removes the zero
 * padding by trimming trailing NUL characters.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Cute
{
    public class AES256Crypt
    {
        /// <summary>
        /// Read as UTF-8 bytes on each call; Rijndael accepts only 16, 24 or 32 byte keys, and any
        /// other length makes the Key assignment throw.
        /// </summary>
        private static string KEYSTR = "YOUR_32_BYTE_AES256_KEY_HERE____";

        public static string Encrypt(string message, string IVString)
        {
            byte[] key = Encoding.UTF8.GetBytes(KEYSTR);
            byte[] iv = Encoding.UTF8.GetBytes(IVString);
            string encrypted = null;

            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.BlockSize = 256;
            rijndael.Key = key;
            // The IV must be 32 bytes to match the block size; a wrong length throws here, before
            // the try, so the caller receives the exception.
            rijndael.IV = iv;
            rijndael.Mode = CipherMode.CBC;
            rijndael.Padding = PaddingMode.Zeros;

            try
            {
                MemoryStream memoryStream = new MemoryStream();
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndael.CreateEncryptor(key, iv), CryptoStreamMode.Write))
                {
                    using (StreamWriter writer = new StreamWriter(cryptoStream))
                    {
                        writer.Write(message);
                        // The writer and the crypto stream must close before ToArray so the last
                        // zero-padded block reaches memoryStream; a 5-byte message yields one
                        // 32-byte block, which is 44 Base64 characters.
                        writer.Close();
                    }
                    cryptoStream.Close();
                }
                byte[] bytes = memoryStream.ToArray();
                encrypted = Convert.ToBase64String(bytes);
                memoryStream.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred: {0}", e.Message);
            }
            finally
            {
                rijndael.Clear();
            }
            // Null when encryption failed.
            return encrypted;
        }

        public static string Decrypt(string encstr, string IVString)
        {
            byte[] key = Encoding.UTF8.GetBytes(KEYSTR);
            byte[] iv = Encoding.UTF8.GetBytes(IVString);

            RijndaelManaged rijndael = new RijndaelManaged();
            rijndael.BlockSize = 256;
            rijndael.Key = key;
            rijndael.IV = iv;
            rijndael.Mode = CipherMode.CBC;
            rijndael.Padding = PaddingMode.Zeros;

            // Invalid Base64 throws here, outside the try; a failure while decrypting instead
            // leaves decrypted as the empty string.
            byte[] encrypted = Convert.FromBase64String(encstr);
            string decrypted = string.Empty;
            try
            {
                using (MemoryStream memoryStream = new MemoryStream(encrypted))
                {
                    using (CryptoStream cryptoStream = new CryptoStream(memoryStream, rijndael.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                    {
                        using (StreamReader reader = new StreamReader(cryptoStream))
                        {
                            decrypted = reader.ReadToEnd().TrimEnd('\0');
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("An error occurred: {0}", e.Message);
            }
            finally
            {
                rijndael.Clear();
            }
            return decrypted;
        }
    }
}
