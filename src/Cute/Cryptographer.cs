using System;
using System.Security.Cryptography;
using System.Text;

namespace Cute
{
	/// <summary>
	/// Encoding of the device id kept in the save data, and the MD5 of the session id.
	/// </summary>
	public static class Cryptographer
	{
		/// <summary>Base64 of the UTF-8 bytes.</summary>
		public static string encode(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		/// <summary>Inverse of encode; an empty string stays empty.</summary>
		public static string decode(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}
			return Encoding.UTF8.GetString(Convert.FromBase64String(text));
		}

		/// <summary>MD5 of the UTF-8 bytes, as 32 lower-case hex digits.</summary>
		public static string MakeMd5(string text)
		{
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
				StringBuilder builder = new StringBuilder(hash.Length * 2);
				for (int i = 0; i < hash.Length; i++)
				{
					builder.Append(hash[i].ToString("x2"));
				}
				return builder.ToString();
			}
		}
	}
}
