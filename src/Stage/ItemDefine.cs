namespace Stage
{
	/// <summary>
	/// アイテムの定義
	/// </summary>
	public class ItemDefine
	{
		/// <summary>
		/// アイテムの効果 (the values of GameDefine.eItemEffectType)
		/// </summary>
		public static class eEffectType
		{
			public const int SKILL = (int)GameDefine.eItemEffectType.Skill_Lv_Up;
			public const int RARE_SKILL = (int)GameDefine.eItemEffectType.Skill_Lv_Up2;
		}
	}
}
