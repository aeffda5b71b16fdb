/*
 * Loads the caravan event's top data and prepares the work data the event screens read. Parse
 * creates the caravan work data if needed and stores the period, the event id and the day number.
 * It then looks up that day's master record to set the bonus music type. When present data comes
 * with the response, it marks first access and adds any present count. It records the exchange
 * counts of each listed group under this event and passes a login bonus to TempData.
 */
namespace Stage
{
    using LitJson;
    using System;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class CaravanTopLoadTask : BaseTask
    {
        public CaravanTopLoadTask()
        {
            type = ApiType.Type.CaravanTop;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ErrorCode.RESULT_SUCCESS)
            {
                return result;
            }

            WorkCaravanUserData workCaravanUserData = SingletonMonoBehaviour<WorkDataManager>.instance.caravanUserData;
            JsonData data = ResponseData["data"];

            // Created when missing, so the fields below always have a target.
            if (workCaravanUserData == null)
            {
                SingletonMonoBehaviour<WorkDataManager>.instance.CreateCaravanWorkData();
                workCaravanUserData = SingletonMonoBehaviour<WorkDataManager>.instance.caravanUserData;
            }

            //キャラバンのユーザーデータを変更
            WorkCaravanUserData.CaravanUserData caravanUserData = workCaravanUserData.caravanUserData;
            caravanUserData.eventPeriodType = data["event_period_type"].ToInt();
            caravanUserData.eventId = data["event_id"].ToInt();
            caravanUserData.dateInt = data["day_number"].ToInt();

            //今日のキャラバンのボーナスBGM種別を取得
            MasterCaravanData.CaravanData masterCaravanData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCaravanData.GetWithEventIdAndDateOrder(caravanUserData.eventId, caravanUserData.dateInt);
            if (masterCaravanData != null)
            {
                caravanUserData.bonusMusicType = masterCaravanData.type;
            }

            //初回起動時にデータがあったかどうか
            if (data.Keys.Contains("present_data") && data["present_data"] != null)
            {
                // Only ever set to true here; without present_data the flag stays as it was.
                caravanUserData.firstAccessFlag = true;
                //もしアクセス時に枯渇アイテムが増えていたら上限値に達しているのでプレゼント数に加算
                if (data.Keys.Contains("present_count"))
                {
                    int presentCountData = data["present_count"].ToInt();
                    if (presentCountData > 0)
                    {
                        WorkPresentData presentData = SingletonMonoBehaviour<WorkDataManager>.instance.presentData;
                        presentData.AddPresentNumber(presentCountData);
                    }
                }
            }

            //キャラバン中に交換するであろうワーク情報を入れ込む
            MasterEventExchangeData masterEventExchangeData = SingletonMonoBehaviour<MasterDataManager>.instance.masterEventExchangeData;
            // Exchange work data is prepared only when the master data lists at least one event
            // id.
            if (masterEventExchangeData.eventIdList.Count > 0)
            {
                WorkEventExchangeData workEventExchangeData = SingletonMonoBehaviour<WorkDataManager>.instance.exchangeUserData;
                if (workEventExchangeData == null)
                {
                    SingletonMonoBehaviour<WorkDataManager>.instance.CreateEventExchangeWorkData();
                    workEventExchangeData = SingletonMonoBehaviour<WorkDataManager>.instance.exchangeUserData;
                }
                //キャラバンの交換設定は内部的に全て取得済みにして、UI上で判断
                if (data.Keys.Contains("exchange_data"))
                {
                    JsonData exchangeDataList = data["exchange_data"];
                    // Each group in exchange_data goes through AddExchangeData and then takes the
                    // server's count and this event's id, so counts are replaced here rather than
                    // added to as CaravanExchangeTask does after an exchange.
                    for (int i = 0; i < exchangeDataList.Count; i++)
                    {
                        int group_id = exchangeDataList[i]["group_id"].ToInt();
                        int exchanged_count = exchangeDataList[i]["exchanged_count"].ToInt();

                        WorkEventExchangeData.ExchangeUserData exchangeUserData = workEventExchangeData.AddExchangeData(group_id);
                        exchangeUserData.changeCount = exchanged_count;
                        exchangeUserData.eventId = caravanUserData.eventId;
                    }
                }
            }

            //イベントログインボーナス
            if (data.Keys.Contains("login_present"))
            {
                JsonData login_present = data["login_present"];
                // The login bonus block is passed unchanged to TempData for its own conversion.
                SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.Convert(login_present);
            }

            return result;
        }
    }
}
