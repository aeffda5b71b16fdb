namespace Stage
{
	/// <summary>
	/// 画面の定義
	/// </summary>
	public class UIDefine
	{
		/// <summary>
		/// メンバー並び替えポップアップの種別 (MemberPopupSort.eSortType)
		/// </summary>
		public enum MEMBER_EDIT_SORT
		{
			SORT_ALL_ORDER = 0,	// MemberPopupSort.eSortType.Default; value not shown by the code
		}
	}
}
