namespace Stage
{
	/// <summary>
	/// アイドルポテンシャル
	/// </summary>
	public class MemberPotential
	{
		/// <summary>
		/// Attribute filter. FilterType_Max shows every attribute; TempData.PotentialTempData
		/// starts at 3, which is this value.
		/// </summary>
		public enum eFilter_Type
		{
			Filter_Cute,
			Filter_Cool,
			Filter_Passion,
			FilterType_Max,
		}

		/// <summary>
		/// Voice and potential filters. Reset stores 0, the filter being off.
		/// </summary>
		public enum eFilterType_ActiveCharacter
		{
			FilterType_Disable,
			FilterType_Enable,
		}

		public enum eSearchType
		{
			IdolName,
			Status,
			Profile,
		}

		public enum eNameFilterType
		{
			Disable,
			Enable,
		}

		public enum ePotentialState
		{
			None,
		}
	}
}
