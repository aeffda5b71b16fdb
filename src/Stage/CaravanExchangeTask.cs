/*
 * Exchanges cost items for rewards in an exchange group and updates the local counts afterward.
 * SetParameter builds the request and keeps the group id and exchange count for Parse. Parse sets
 * the held amount of the cost item. When the master data gives the group a limit, it adds to the
 * group's exchange count. It raises the present count when the response reports items sent to
 * presents.
 */
namespace Stage
{
    using LitJson;
    using System;
    using System.Runtime.CompilerServices;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class CaravanExchangeTask : BaseTask
    {
        /// <summary>
        /// Kept from SetParameter because Parse needs both values and reads neither from the
        /// response.
        /// </summary>
        private int _groupId;
        private int _exchangeNum;

        public CaravanExchangeTask()
        {
            base.type = ApiType.Type.CaravanExchange;
        }

        public void SetParameter(int id, int type, int medalNum, int groupId, int exchangeNum)
        {
            _groupId = groupId;
            _exchangeNum = exchangeNum;

            CaravanExchangeTaskParam param = new CaravanExchangeTaskParam();
            param.cost_id = id;
            param.cost_type = type;
            param.cost_num = medalNum;
            param.group_id = groupId;
            param.exchange_num = exchangeNum;

            Params = param;
        }

        /// <summary>
        /// 手動でWorkデータの更新
        /// </summary>
        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ErrorCode.RESULT_SUCCESS)
            {
                return result;
            }

            WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            JsonData data = ResponseData["data"];

            //交換に使用したアイテムの所持数を変更
            int costItemId = data["cost_id"].ToInt();
            if (data.Keys.Contains("cost_num"))
            {
                int num = data["cost_num"].ToInt();
                WorkItemData workItemData = workDataManager.itemData;
                // The server's cost_num becomes the new held amount directly rather than being
                // subtracted; the update is skipped when cost_num is absent.
                workItemData.Set(costItemId, num, 0);
            }

            //交換上限が設定されていれば、交換回数を記録
            int id = masterDataManager.masterEventExchangeData.GetIdFromGroupId(_groupId);
            // The master record is found through the group id; the exchange count is tracked only
            // when its limitNum is above 0.
            MasterEventExchangeData.EventExchangeData exchangeMasterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterEventExchangeData.dictionary[id];
            //交換上限値
            if (exchangeMasterData.limitNum > 0)
            {
                WorkEventExchangeData.ExchangeUserData exchangeData = null;
                if (!workDataManager.exchangeUserData.dictionary.ContainsKey(_groupId))
                {
                    // The first exchange in a group creates its entry and sets the count, and
                    // later ones add to it. Example: exchanging 3 and then 2 in the same group
                    // leaves changeCount at 5.
                    workDataManager.exchangeUserData.AddExchangeData(_groupId);
                    exchangeData = workDataManager.exchangeUserData.dictionary[_groupId];
                    exchangeData.changeCount = _exchangeNum;
                }
                else
                {
                    exchangeData = workDataManager.exchangeUserData.dictionary[_groupId];
                    exchangeData.changeCount += _exchangeNum;
                }
            }

            //アイテム受取で上限に達した場合はプレゼント数を加算
            if (data.Keys.Contains("present_count"))
            {
                int presentCountData = data["present_count"].ToInt();
                // Only a positive present_count is added; 0 or a negative value leaves the present
                // number alone.
                if (presentCountData > 0)
                {
                    WorkPresentData presentData = SingletonMonoBehaviour<WorkDataManager>.instance.presentData;
                    presentData.AddPresentNumber(presentCountData);
                }
            }

            return result;
        }

        public class CaravanExchangeTaskParam : BaseParam
        {
            public int cost_type;    //支払モノ種別
            public int cost_id;    //支払モノID
            public int cost_num;    //支払モノの消費数
            public int group_id;  //交換グループ情報
            public int exchange_num; //交換数
        }
    }
}
