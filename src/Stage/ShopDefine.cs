namespace Stage
{
	/// <summary>
	/// ショップDefine
	/// </summary>
	public class ShopDefine
	{
		/// <summary>
		/// How a jewel shop entry is shown (jewel_shop.view_type).
		/// </summary>
		public enum eItemViewType
		{
			IMAGE = 1,	// guess: no number in the code; the jewel shop's 0 (MasterDefine.eJewelShopViewType) and 2 (GachaInfoPlate) are other kinds
		}
	}
}
