namespace Stage
{
	public class PartyRewardData
	{
		/// <summary>
		/// Reward type of a party point reward, as GameDefine.eRewardType numbers rewards:
		/// StoryPortion is a story episode (community).
		/// </summary>
		public enum RewardType
		{
			StoryPortion = (int)GameDefine.eRewardType.Community,
		}
	}
}
