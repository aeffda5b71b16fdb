namespace Stage
{
	/// <summary>
	/// Kinds of song shown on a jacket.
	/// </summary>
	public class Jacket
	{
		/// <summary>
		/// The song's sound type, as the live data holds it (LiveDefine.eSoundType).
		/// </summary>
		public enum SoundType
		{
			ANOTHER = (int)LiveDefine.eSoundType.Another,
		}

		/// <summary>
		/// The song's type, numbered as the card attributes (GameDefine.eAttributeType) it is matched
		/// with; ALL suits every attribute.
		/// </summary>
		public enum MusicType
		{
			ALL = (int)GameDefine.eAttributeType.All,
		}
	}
}
