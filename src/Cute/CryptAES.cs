using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace Cute
{
	/// <summary>
	/// Encryption of request and reply bodies, of the node server's messages and of encrypted
	/// asset bundles. The key is the 32-byte key set in CustomPreference.SetCryptKey.
	/// Bodies and node messages: AES-256-CBC with PKCS7 padding, written as Base64 of the 16-byte
	/// IV followed by the cipher text. Asset bundles: Rijndael with a 256-bit block, CBC, PKCS7,
	/// the 32-byte IV first.
	/// </summary>
	public static class CryptAES
	{
		private const int AES_IV_SIZE = 16;
		private const int RJ256_BLOCK_SIZE = 32;

		public static string encrypt(string text)
		{
			return EncryptString(text);
		}

		public static string decrypt(string text)
		{
			return DecryptString(text);
		}

		public static string encryptForNode(string text)
		{
			return EncryptString(text);
		}

		public static string decryptForNode(string text)
		{
			return DecryptString(text);
		}

		/// <summary>
		/// Decrypts an asset bundle file: a 32-byte IV, then the Rijndael-256 cipher text.
		/// </summary>
		public static byte[] DecryptRJ256(byte[] data)
		{
			PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new RijndaelEngine(RJ256_BLOCK_SIZE * 8)), new Pkcs7Padding());
			cipher.Init(false, new ParametersWithIV(new KeyParameter(GetKey()), data, 0, RJ256_BLOCK_SIZE));
			return cipher.DoFinal(data, RJ256_BLOCK_SIZE, data.Length - RJ256_BLOCK_SIZE);
		}

		private static string EncryptString(string text)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = GetKey();
				aes.GenerateIV();
				byte[] plain = Encoding.UTF8.GetBytes(text);
				byte[] cipher = aes.EncryptCbc(plain, aes.IV, PaddingMode.PKCS7);
				byte[] result = new byte[AES_IV_SIZE + cipher.Length];
				Buffer.BlockCopy(aes.IV, 0, result, 0, AES_IV_SIZE);
				Buffer.BlockCopy(cipher, 0, result, AES_IV_SIZE, cipher.Length);
				return Convert.ToBase64String(result);
			}
		}

		private static string DecryptString(string text)
		{
			byte[] data = Convert.FromBase64String(text);
			byte[] iv = new byte[AES_IV_SIZE];
			Buffer.BlockCopy(data, 0, iv, 0, AES_IV_SIZE);
			using (Aes aes = Aes.Create())
			{
				aes.Key = GetKey();
				byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(data, AES_IV_SIZE, data.Length - AES_IV_SIZE), iv, PaddingMode.PKCS7);
				return Encoding.UTF8.GetString(plain);
			}
		}

		private static byte[] GetKey()
		{
			string key = CustomPreference.GetCryptKey();
			if (string.IsNullOrEmpty(key))
			{
				throw new InvalidOperationException("No crypt key is set (CustomPreference.SetCryptKey).");
			}
			return Encoding.UTF8.GetBytes(key);
		}
	}
}
