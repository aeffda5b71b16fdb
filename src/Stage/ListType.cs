namespace Stage
{
	/// <summary>
	/// メンバー一覧の種別 (the values of MemberListManager.eListType)
	/// </summary>
	public enum ListType
	{
		BASE = 1,		// Edit
		FAVORITE = 2,	// Favorite
	}
}
