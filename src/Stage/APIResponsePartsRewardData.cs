namespace Stage
{
	/// <summary>
	/// Reward of a reply or of a reward master row.
	/// </summary>
	public class APIResponsePartsRewardData
	{
		/// <summary>Reward type 9 is a story (the point-reward masters skip it as such).</summary>
		public enum Type
		{
			STORY = (int)GameDefine.eRewardType.Community,
		}
	}
}
