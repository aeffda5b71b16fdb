/*
 * Static dress shop helpers that read the user's owned dresses from WorkDataManager and the
 * exchange shop items from MasterDataManager. FilterDressListByTabId splits a dress list by
 * ownership through IsDressAlreadyBought, and GetNecessaryJewel finds a dress's jewel cost through
 * GetDressItemData.
 */
using System.Collections.Generic;

namespace Stage
{
    public class DressShopUtil
    {
        #region Util

        /// <summary>
        /// 衣装の購入済・未購入を判定
        /// </summary>
        /// <param name="dressId">衣装ID</param>
        public static bool IsDressAlreadyBought(int dressId)
        {
            WorkDressData workDressData = SingletonMonoBehaviour<WorkDataManager>.instance.dressData;
            return workDressData.IsOwnDress(dressId);
        }

        /// <summary>
        /// 対象の一覧からタブで絞り込んだ一覧を取得する
        /// </summary>
        /// <param name="tabId">絞り込むタブのID</param>
        /// <param name="targetDressList">絞込対象の衣装リスト</param>
        /// <param name="filterdDressList">絞り込んだ衣装リスト</param>
        public static void FilterDressListByTabId(DressShopDefine.eTabId tabId, ref List<WorkDressData.DressData> targetDressList, ref List<WorkDressData.DressData> filterdDressList)
        {
            // The output list is cleared and then refilled in input order; any tab other than
            // Purchased, including values not listed, keeps only dresses the user does not own.
            // Example: with three dresses where only the second is owned, Purchased yields the
            // second and NotPurchased yields the first and third.
            filterdDressList.Clear();
            for (int i = 0; i < targetDressList.Count; i++)
            {
                switch (tabId)
                {
                    case DressShopDefine.eTabId.NotPurchased:
                    default:
                        if (!IsDressAlreadyBought((int)targetDressList[i].GetDressId()))
                            filterdDressList.Add(targetDressList[i]);
                        break;

                    case DressShopDefine.eTabId.Purchased:
                        if (IsDressAlreadyBought((int)targetDressList[i].GetDressId()))
                            filterdDressList.Add(targetDressList[i]);
                        break;
                }
            }
        }

        /// <summary>
        /// 衣装IDから交換所アイテムマスターデータを取得
        /// </summary>
        /// <param name="dressId">衣装ID</param>
        public static MasterExchangeShopItem.ExchangeShopItem GetDressItemData(int dressId)
        {
            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

            Dictionary<int, MasterExchangeShopItem.ExchangeShopItem> dictDress = masterDataManager.masterExchangeShopItem.GetDressDic();
            // Matches on each entry's getId rather than on the dictionary key, scanning entries
            // until the first match in enumeration order, and returns null when none matches.
            foreach (var keyValue in dictDress)
            {
                int key = keyValue.Value.getId;
                if (key == dressId)
                    return keyValue.Value;
            }
            return null;
        }

        /// <summary>
        /// 衣装IDからジュエル消費量を取得
        /// </summary>
        /// <param name="dressId">衣装ID</param>
        public static int GetNecessaryJewel(int dressId)
        {
            MasterExchangeShopItem.ExchangeShopItem itemData = GetDressItemData(dressId);
            // A dress with no exchange shop entry reports a cost of 0.
            if (itemData != null)
                return itemData.costValue;
            return 0;
        }

        #endregion
    }
}
