namespace Stage
{
	/// <summary>
	/// メンバー一覧の種別
	/// </summary>
	public class MemberListType
	{
		/// <summary>
		/// 一覧の種別 (MemberListManager.eListType)
		/// </summary>
		public enum EnumListType
		{
			LimitBase = 5,	// MemberListManager.eListType.Limit
		}
	}
}
