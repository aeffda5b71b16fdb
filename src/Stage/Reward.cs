namespace Stage
{
	/// <summary>
	/// Reward and drop types of the medley replies.
	/// </summary>
	public class Reward
	{
		public enum Type
		{
			CARD = (int)GameDefine.eRewardType.Card,
			STORY = (int)GameDefine.eRewardType.Community,
			LIVE_ADD,
		}

		/// <summary>A normal drop has drop type 0.</summary>
		public enum DROP_TYPE
		{
			NORMAL = 0,
		}
	}
}
