namespace Stage
{
	/// <summary>
	/// 共通の報酬種別 (GameDefine.eRewardType)
	/// </summary>
	public enum CommonRewardType
	{
		storyStageAccess = 9,	// GameDefine.eRewardType.Community
	}
}
