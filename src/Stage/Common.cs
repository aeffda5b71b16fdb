namespace Stage
{
	/// <summary>
	/// 共通の並び替え定義
	/// </summary>
	public class Common
	{
		/// <summary>
		/// 並び順 (the values of MemberListManager.eOrderType)
		/// </summary>
		public enum eOrderType
		{
			Ascending = 1,
			Descending = 2,
		}

		/// <summary>
		/// 並び替えポップアップの種別 (the values of MemberPopupSort.eSortType)
		/// </summary>
		public enum eSortType
		{
			Training = 2,			// Base_Training
			TrainingByPartner = 3,	// Training
		}
	}
}
