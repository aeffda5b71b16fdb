namespace Stage
{
	/// <summary>
	/// カードアイコンのステータス表示 (CardIcon.eCardText)
	/// </summary>
	public enum CardStatus
	{
		STATUS_COMMU_CLOSE = (int)CardIcon.eCardText.LV,	// the level is shown; value not shown by the code
	}
}
