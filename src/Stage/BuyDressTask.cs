/*
 * Buys one dress from the dress shop and applies the purchase to the local work data. SetParameter
 * looks up the shop item for the dress and fixes the view type and exchange count. It sends the
 * player's current balance of the currency that the item costs. Parse then adds the received dress
 * and overwrites the free and paid jewel counts with whichever values the response contains.
 */
namespace Stage
{
    using LitJson;
    using System;
    using System.Runtime.CompilerServices;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class BuyDressTask : BaseTask
    {
        //ビューのタイプ
        private const int DRESS_VIEW_TYPE = 3;

        public BuyDressTask()
        {
            base.type = ApiType.Type.DressShopBuy;
        }

        public void SetParameter(WorkDressData.DressData dressData)
        {
            //ユーザ情報
            WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
            BuyDressTaskParam param = new BuyDressTaskParam();

            //ビュー
            param.view_type = DRESS_VIEW_TYPE;
            //ドレスショップID
            MasterExchangeShopItem.ExchangeShopItem dressItemData = DressShopUtil.GetDressItemData(dressData.GetDressId());
            // The shop item id comes from the master shop data found by dress id, not from the
            // dress itself.
            param.shop_item_id = (int)dressItemData.id;
            //交換数
            param.exchange_count = 1;
            //支払通貨数
            //ドレス詳細をもとに計算
            switch (dressItemData.costType)
            {
                //ジュエル（ログイン用）
                case ShopItem.CostType.LoginJewel:
                // LoginJewel and any unlisted cost type send the total jewel count; the two other
                // cases send only the paid or only the free balance.
                default:
                    param.cost_num = (int)userData.GetJewelCount();
                    break;
                //ジュエル（購入）
                case ShopItem.CostType.JewelPurchase:
                    param.cost_num = (int)userData.jewelPurchase;
                    break;
                //ジュエル（フリー）
                case ShopItem.CostType.JewelFree:
                    param.cost_num = (int)userData.jewelFree;
                    break;
            }
            //ディスカウントフラグ
            param.discount_flag = 0;

            Params = param;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ErrorCode.RESULT_SUCCESS)
            {
                return result;
            }

            WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
            WorkDressData dressData = SingletonMonoBehaviour<WorkDataManager>.instance.dressData;
            JsonData data = base.ResponseData["data"];

            //ドレスの所持情報を加算
            if (data.Keys.Contains("get_id"))
            {
                // Each of the three updates is applied only when its key is present, so a missing
                // key leaves the held value unchanged.
                dressData.AddOwnDress(data["get_id"].ToInt());
            }
            //無料ジュエルの数
            if (data.Keys.Contains("free_jewel"))
            {
                userData.jewelFree = data["free_jewel"].ToInt();
            }
            //購入ジュエルの数
            if (data.Keys.Contains("jewel"))
            {
                userData.jewelPurchase = data["jewel"].ToInt();
            }
            return result;
        }

        /// <summary>
        /// Request body for the purchase; cost_num holds the balance of the paying currency at send
        /// time, not the item price.
        /// </summary>
        public class BuyDressTaskParam : BaseParam
        {
            public int view_type;       //ビュー種別
            public int shop_item_id;    //ショップアイテムID
            public int exchange_count;  //交換数
            public int cost_num;        //支払通貨数
            public int discount_flag;   //ディスカウントフラグ
        }
    }
}
