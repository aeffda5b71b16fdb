namespace Stage
{
	/// <summary>
	/// ショップの商品
	/// </summary>
	public class ShopItem
	{
		/// <summary>
		/// What a shop item is paid with (cost_type). The values are reward types
		/// (GameDefine.eRewardType), as the exchange screens read the same field: 3 is paid only
		/// with bought jewels and 14 only with free jewels (DressShopBuyConfirmPopup); the jewels
		/// given at login are paid from the whole balance.
		/// </summary>
		public static class CostType
		{
			public const int LoginJewel = (int)GameDefine.eRewardType.FreeJewel;
			public const int JewelPurchase = (int)GameDefine.eRewardType.ChargeJewel;
			public const int JewelFree = (int)GameDefine.eRewardType.FreeJewelOnly;
		}
	}
}
