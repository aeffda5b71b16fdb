namespace Stage
{
	/// <summary>
	/// メンバーカード一覧の種別
	/// </summary>
	public class MemberCardListType
	{
		/// <summary>
		/// カード一覧の元 (the storage id of MemberCardListBase.CreateCardDataList; 0 is the normal list)
		/// </summary>
		public static class BaseMemberCardListType
		{
			public const int NORMAL = 0;
		}
	}
}
