namespace Stage
{
	/// <summary>
	/// メンバー一覧のデータ
	/// </summary>
	public class MemberListData
	{
		/// <summary>
		/// Values of MemberListManager.listType.
		/// </summary>
		public static class ListType
		{
			/// <summary>
			/// The trainer list of the training screen.
			/// </summary>
			public const int Presentbox = (int)MemberListManager.eListType.Training;
		}
	}
}
