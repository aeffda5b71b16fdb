using System.Text;

namespace Cutt
{
	/// <summary>
	/// 32-bit FNV-1a hash of a label's UTF-8 bytes, used to look labels up by number.
	/// </summary>
	public static class FNVHash
	{
		private const uint OFFSET_BASIS = 2166136261;
		private const uint PRIME = 16777619;

		public static int Generate(string text)
		{
			uint hash = OFFSET_BASIS;
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			for (int i = 0; i < bytes.Length; i++)
			{
				hash ^= bytes[i];
				hash = unchecked(hash * PRIME);
			}
			return unchecked((int)hash);
		}
	}
}
