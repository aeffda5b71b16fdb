namespace Stage
{
	/// <summary>
	/// プレゼントの期限種別 (limitType of WorkPresentData.PresentData)
	/// </summary>
	public enum ObscuredLimitType
	{
		LIMIT = 1,	// 期限あり; value not shown by the code
	}
}
