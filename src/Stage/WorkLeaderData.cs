namespace Stage
{
	/// <summary>
	/// リーダースキルワーク関連データ
	/// </summary>
	public class WorkLeaderData
	{
		/// <summary>
		/// リーダースキル種別 (GameDefine.eLeaderSkillType)
		/// </summary>
		public enum eSkillType
		{
			ATTRIBUTE_HIT_CONDITION_SKILL = (int)GameDefine.eLeaderSkillType.lv3,		// 3 attributes
			ATTRIBUTE_ALL_INCREMENT_OF_PARAM_SKILL = (int)GameDefine.eLeaderSkillType.lv6,	// 6 attributes
			ALL_RATIO_INCREMENT_OF_PARAM_SKILL = (int)GameDefine.eLeaderSkillType.Boost,
		}
	}
}
