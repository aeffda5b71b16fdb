/*
 * Carries one mission reward record: the present notification count, the mission type, ID and
 * individual code, and the reward type, ID and amount, each held as an ObscuredInt from the
 * Anti-Cheat Toolkit.
 */
namespace Stage
{
	/// <summary>
	/// ミッション報酬情報.
	/// </summary>
	public struct WorkMissionReward
	{
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt             presentCount;		// プレゼント通知数.
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt             missionType;		// ミッション種別.
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt             missionId;			// ミッション固有ID.
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt             individualMissionId;// 個別ミッションコード.
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt             rewardType;			// 報酬タイプ.
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt             rewardId;			// 報酬ID.
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt             rewardNum;			// 報酬数.
	}
}
