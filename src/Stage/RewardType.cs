namespace Stage
{
	/// <summary>
	/// 報酬種別 (the reward types of the server; the values of GameDefine.eRewardType)
	/// </summary>
	public enum RewardType
	{
		None = 0,
		Money = 1,			// おサイフ
		FriendPoints = 2,	// フレポ
		ChargeJewel = 3,	// 豪華ジュエル
		FreeJewel = 4,		// カンタンジュエル
		Item = 5,			// アイテム
		Card = 6,			// カード
		RoomItem = 7,		// ルームアイテム
		Story = 9,			// コミュニティ
		Emblem = 11,		// エンブレム
	}
}
