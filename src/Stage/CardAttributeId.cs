namespace Stage
{
	/// <summary>
	/// カード属性 (the values of GameDefine.eAttributeType)
	/// </summary>
	public enum CardAttributeId
	{
		Cute = 1,
		Cool = 2,
		Passion = 3,
	}
}
