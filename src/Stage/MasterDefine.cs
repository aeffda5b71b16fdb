namespace Stage
{
    /// <summary>
    /// Labels of master data values. Those compared directly with a stored number are int
    /// constants; where the code shows no number, the values are given in order.
    /// </summary>
    public class MasterDefine
    {
        /// <summary>
        /// cost_type of an exchange shop item: the values of ShopItem.CostType (3 bought jewels
        /// only, 14 free jewels only, as DressShopBuyConfirmPopup and BuyDressTask read them).
        /// </summary>
        public static class eCostType
        {
            public const int JEWEL = ShopItem.CostType.LoginJewel;
            public const int JEWEL_PURCHASE = ShopItem.CostType.JewelPurchase;
            public const int JEWEL_FREE = ShopItem.CostType.JewelFree;
        }

        public static class eJewelShopViewType
        {
            public const int DisplayOnlyJewelShop = 0;
        }

        public enum eEventType
        {
            ATAPON = (int)EventDefine.eEventType.Atapon,
            MEDLEY = (int)EventDefine.eEventType.Medley,
            PARTY = (int)EventDefine.eEventType.Party,
        }
    }
}
