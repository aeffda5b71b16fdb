namespace Stage
{
	public class SoloPlay
	{
		/// <summary>
		/// The solo mark on a card icon; NONE is no mark, the 0 that CardIcon.SetSoloIcon takes.
		/// </summary>
		public enum eType
		{
			NONE = 0,
		}
	}
}
