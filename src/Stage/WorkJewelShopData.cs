/*
 * Holds the user's jewel shop state: every shop ID on sale, the master entries currently shown,
 * the user's purchase count per shop and each shop's sales deadline. Deadlines must be registered
 * with AddParchaseDeadline before SetJewelShopId runs, because a shop without one gets -1 and is
 * never shown. CheckOpenJewelShop then filters the shown list for a category using the SC data,
 * the item stock and the purchase counts, and IsLotteryScoutTicket builds on its result. The Clear
 * methods empty the lists so they can be refilled.
 */
using System.Collections.Generic;

namespace Stage
{
    using CodeStage.AntiCheat.ObscuredTypes;

    //ユーザーのジュエルショップデータ管理
    public class WorkJewelShopData
    {
        //店頭の全リスト-ジュエルショップIDを保持
        private List<int> _jewelShopIdList = new List<int>();
        //表示するジュエルショップ情報リスト
        private List<MasterJewelShop.JewelShop> _openJewelShopInfoList = new List<MasterJewelShop.JewelShop>();
        //ユーザーの購入回数リスト<ショップID、購入回数>
        private Dictionary<int, int> _userBuyCount = new Dictionary<int, int>();
        //ショップ品が販売終了する時間<ショップID、SecondTimeStamp>
        private Dictionary<int, long> _shopParchaseDeadlineDic = new Dictionary<int, long>();

        public WorkJewelShopData()
        {
        }

        public List<int> jewelShopIdList
        {
            get { return _jewelShopIdList; }
        }
        public List<MasterJewelShop.JewelShop> openJewelShopInfoList
        {
            get { return _openJewelShopInfoList; }
        }
        public Dictionary<int, int> userBuyCount
        {
            get { return _userBuyCount; }
        }
        public Dictionary<int, long> shopParchaseDeadLineDic
        {
            get { return _shopParchaseDeadlineDic; }
        }

        /// <summary>
        /// 店頭の全リストにジュエルショップIDを追加
        /// </summary>
        public void SetAllJewelShopId(int shopId)
        {
            //追加したいIdがない場合
            if (!_jewelShopIdList.Contains(shopId))
            {
                // Keeps the list free of duplicates, in the order IDs were first added.
                _jewelShopIdList.Add(shopId);
            }
        }

        //店頭のすべてのリストを初期化
        public void AllJewelShopIdListClear()
        {
            if (_jewelShopIdList.Count > 0) {
                _jewelShopIdList.Clear();
            }
        }

        /// <summary>
        /// 販売期限内のジュエルショップデータを表示リストに追加
        /// </summary>
        /// <param name="shopId">ショップID</param>
        public void SetJewelShopId(int shopId)
        {
            MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
            MasterJewelShop jewelShop = masterData.masterJewelShop;
            MasterJewelShop.JewelShop jewelShopInfo = jewelShop.Get(shopId);

            // Returns -1 when no deadline was registered, so the time check below fails for any
            // non-negative server time and the shop is not shown.
            long parchaseLimitTime = GetShopParchaseDeadline(shopId);
            //表示、非表示可能かをserverTimestampから判定
            if (TimeUtil.GetServerTimeStamp() < parchaseLimitTime && !_openJewelShopInfoList.Contains(jewelShopInfo))
            {
                // The Contains check keeps repeat calls for the same shop from listing it twice.
                _openJewelShopInfoList.Add (jewelShopInfo );
            }
        }

        //表示可能な店頭リストを初期化
        public void OpenJewelShopInfoListClear()
        {
            if (_openJewelShopInfoList.Count > 0) {
                _openJewelShopInfoList.Clear();
            }
        }

        public List<MasterJewelShop.JewelShop> CheckOpenJewelShop(CategoryType categoryType)
        {
            List<MasterJewelShop.JewelShop> openShops = new List<MasterJewelShop.JewelShop>();

            for (int i = 0; i < _openJewelShopInfoList.Count; ++i)
            {
                MasterJewelShop.JewelShop info = _openJewelShopInfoList[i];
                // Only Gacha has a case, so any other category returns an empty list.
                switch (categoryType)
                {
                    case CategoryType.Gacha:
                        {
                            //カテゴリーと一致するか、表示タイプ2の場合のみ対象
                            if ((int)info.viewType != (int)categoryType && (int)info.viewType != 2) continue;
                            {
                                // Reaching here requires a viewType equal to Gacha's value 1, or
                                // equal to 2, which is also Lottery's value.
                                WorkScData scData = SingletonMonoBehaviour<WorkDataManager>.instance.scData;
                                WorkItemData itemData = SingletonMonoBehaviour<WorkDataManager>.instance.itemData;

                                //jewelShopInfo.idからscIdに変換
                                int scId = scData.GetScItemId(info.id);

                                // A scId of -1 or less leaves the shop out entirely.
                                if (scId > -1)
                                {
                                    // A time of -1 or less takes the else branch below, which adds
                                    // the shop with no time, buy-count or ownership check.
                                    long scUseLimitTime = scData.GetScUseLimitTime(scId);
                                    //SC情報が-1じゃなければ格納
                                    if (scUseLimitTime > -1 )
                                    {
                                        //購入回数
                                        int buyCount = GetUserBuyCount(info.id);
                                        //ユーザーがSCのアイテムを所持しているか確認
                                        bool itemCheck = itemData.dictionary.ContainsKey(scId);

                                        //現在の時間が表示可能な時間内であれば格納
                                        if (TimeUtil.GetServerTimeStamp() < scUseLimitTime)
                                        {
                                            //購入回数が0以下か、アイテム所持中の場合に格納
                                            if (buyCount <= 0 || itemCheck)
                                            {
                                                // Worked case: with a limit later than now, buyCount
                                                // 1 and item scId not held, the shop is excluded.
                                                // The same case with the item held, or with buyCount
                                                // -1 for a shop never recorded, includes it.
                                                if (!openShops.Contains(info))
                                                {
                                                    openShops.Add(info);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        //SCの使用期限が無い場合はそのまま追加
                                        openShops.Add(info);
                                    }
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }
            }
            return openShops;
        }

        //購入回数をセット
        public void AddUserBuyCount(int shopId, int buyCount)
        {
            // Despite the name, this replaces any stored count instead of adding to it.
            if (_userBuyCount.ContainsKey(shopId))
            {
                _userBuyCount[shopId] = buyCount;
            }
            else
            {
                _userBuyCount.Add(shopId,buyCount);
            }
        }

        //購入した回数を取得
        public int GetUserBuyCount(int shopId)
        {
            if (_userBuyCount.ContainsKey(shopId))
            {
                return _userBuyCount[shopId];
            }
            // -1 marks a shop with no recorded count, which CheckOpenJewelShop treats like 0
            // purchases.
            return -1;
        }

        public void AddParchaseDeadline(int shopId, long timeStamp)
        {
            if (_shopParchaseDeadlineDic.ContainsKey(shopId))
            {
                _shopParchaseDeadlineDic[shopId] = timeStamp;
            }
            else
            {
                _shopParchaseDeadlineDic.Add(shopId, timeStamp);
            }
        }

        public long GetShopParchaseDeadline(int shopId)
        {
            if (_shopParchaseDeadlineDic.ContainsKey(shopId))
            {
                return _shopParchaseDeadlineDic[shopId];
            }
            // -1 marks a shop with no registered deadline, which keeps SetJewelShopId from showing
            // it.
            return -1;
        }

        //表示タイプ1のショップが表示中でなければtrue
        public bool IsLotteryScoutTicket()
        {
            // Reuses the Gacha filter, so only shops that passed its time, count and ownership
            // rules are counted here.
            List<MasterJewelShop.JewelShop> jewelShops = CheckOpenJewelShop(CategoryType.Gacha);
            for (int i = 0; i < jewelShops.Count; ++i)
            {
                MasterJewelShop.JewelShop jewelShop = jewelShops[i];
                // Returns false as soon as one such shop has viewType 1. Shops with viewType 2
                // only, or an empty list, give true.
                if ((int)jewelShop.viewType == (int)CategoryType.Gacha)
                {
                    return false;
                }
            }

            return true;
        }

        //定数
        /// <summary>
        /// CategoryType
        /// </summary>
        public enum CategoryType
        {
            /// <summary>
            /// Gacha is 1 and Lottery 2 by implicit numbering. CheckOpenJewelShop compares these
            /// numbers with the master viewType, so reordering the members changes which shops
            /// match.
            /// </summary>
            None = 0,
            Gacha,
            Lottery,
        }
    }
}
