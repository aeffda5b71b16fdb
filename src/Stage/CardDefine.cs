namespace Stage
{
	/// <summary>
	/// カードの定義
	/// </summary>
	public class CardDefine
	{
		/// <summary>
		/// レアリティ (the values of GameDefine.eCardRarity)
		/// </summary>
		public static class RARITY
		{
			public const int SR = (int)GameDefine.eCardRarity.SRare;
			public const int SSR = (int)GameDefine.eCardRarity.SSRare;
		}

		/// <summary>
		/// 属性 (the values of GameDefine.eAttributeType)
		/// </summary>
		public enum ATTRIBUTE
		{
			CUTE = 1,
			COOL = 2,
			PASSION = 3,
		}

		/// <summary>
		/// リボン (CardIcon.eRibbonType)
		/// </summary>
		public static class eRibbonType
		{
			public const int NONE = (int)CardIcon.eRibbonType.NONE;
		}

		/// <summary>
		/// カードフレーム (CardIcon.eCardFrameSize)
		/// </summary>
		public static class eCardFrameType
		{
			public const int NORMAL = (int)CardIcon.eCardFrameSize.SIZE_S;	// value not shown by the code
		}

		/// <summary>
		/// カードステータス (CardIcon.eCardText)
		/// </summary>
		public static class eCardStatus
		{
			public const int NONE = (int)CardIcon.eCardText.NONE;
		}

		/// <summary>
		/// 報酬種別 (the values of GameDefine.eRewardType)
		/// </summary>
		public enum eRewardType
		{
			Game_Money = 1,
			Friend_Point = 2,
			Jewel_Paid = 3,
			Jewel_Free = 4,
			Item = 5,
			Card = 6,
			Room_Item = 7,
			Live = 10,
		}
	}
}
