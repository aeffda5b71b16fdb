namespace Stage
{
	/// <summary>
	/// カード画像
	/// </summary>
	public class CardImage
	{
		/// <summary>
		/// Passed as the count of StageUtil.GetRewardIconTexturePath; the plain picture has no
		/// count, as the other callers pass 0.
		/// </summary>
		public static class TextureType
		{
			public const int PICTURE = 0;
		}
	}
}
