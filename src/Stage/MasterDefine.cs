namespace Stage
{
    /// <summary>
    /// Labels of master data values. Those compared directly with a stored number are int
    /// constants; where the code shows no number, the values are given in order.
    /// </summary>
    public class MasterDefine
    {
        public static class eCostType
        {
            public const int JEWEL = 0;
            public const int JEWEL_PURCHASE = 1;
            public const int JEWEL_FREE = 2;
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
