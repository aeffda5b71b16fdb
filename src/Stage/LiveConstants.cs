namespace Stage
{
	public class LiveConstants
	{
		/// <summary>
		/// The sound type of a song's data, as LiveDefine.eSoundType numbers it.
		/// </summary>
		public enum SoundType
		{
			SOUND_SOLO = (int)LiveDefine.eSoundType.Solo,
			LIVE_ANOTHER = (int)LiveDefine.eSoundType.Another,
		}
	}
}
