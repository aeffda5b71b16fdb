namespace Stage
{
	/// <summary>
	/// メンバーのパーティ情報
	/// </summary>
	public class MemberPartyInfo
	{
		/// <summary>
		/// Trainer effects that raise the skill level rate: the item effect types
		/// Skill_Lv_Up and Skill_Lv_Up2 (ItemDefine.eEffectType SKILL and RARE_SKILL).
		/// </summary>
		public enum eMemberTrainerTrainingEffect
		{
			AuditionSkillPercentUp = (int)GameDefine.eItemEffectType.Skill_Lv_Up,
			AuditionSkillPercentUpLimited = (int)GameDefine.eItemEffectType.Skill_Lv_Up2,
		}
	}
}
