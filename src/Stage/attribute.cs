namespace Stage
{
	/// <summary>
	/// 属性ごとのカード枠 (support_card_info is keyed by GameDefine.eAttributeType, 1 up to All;
	/// the leader card is slot 0)
	/// </summary>
	public class attribute
	{
		public enum eAttribute
		{
			Leader = 0,
			Max = (int)GameDefine.eAttributeType.Max,
		}
	}
}
