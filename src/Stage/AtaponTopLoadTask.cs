/*
 * Loads the event's top screen data and copies it into the ataponUserData held by WorkDataManager,
 * creating that work data first if it does not exist yet. The period type, event id, movie status,
 * point, score, both ranks and the event item id and count are read without checks. The initial
 * reward and the login bonus are applied only when their keys are present.
 */
namespace Stage
{
    using LitJson;
    using System;
    using System.Runtime.CompilerServices;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class AtaponTopLoadTask : BaseTask
    {
        public AtaponTopLoadTask()
        {
            base.type = ApiType.Type.AtaponTop;
        }

        protected override int Parse()
        {
            int result = base.Parse();
            if (result != ErrorCode.RESULT_SUCCESS)
            {
                return result;
            }

            WorkAtaponUserData work = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData;

            JsonData data = ResponseData["data"];
            if (work == null)
            {
                // Created here when missing, so the fields below always have a target.
                SingletonMonoBehaviour<WorkDataManager>.instance.CreateAtaponWorkData();
                work = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData;
            }
            WorkAtaponUserData.AtaponUserData ataponUserData = work.ataponUserData;
            ataponUserData.eventPeriodType = data["event_period_type"].ToInt();
            ataponUserData.eventId = data["event_id"].ToInt();
            ataponUserData.movieLoadStatus = data["movie_load_status"].ToInt();
            ataponUserData.userEventPoint = data["user_event_point"].ToInt();
            ataponUserData.userEventScore = data["user_event_score"].ToInt();
            ataponUserData.pointRank = data["point_rank"].ToInt();
            ataponUserData.scoreRank = data["score_rank"].ToInt();
            ataponUserData.eventItemId = data["event_item_id"].ToInt();
            ataponUserData.eventItemNum = data["event_item_num"].ToInt();
            if (data.Keys.Contains("initial_reward_item_num"))
            {
                // The flag is only ever set here and never cleared, so once an initial reward has
                // been seen it stays true across later loads.
                ataponUserData.eventInitialRewardItemNum = data["initial_reward_item_num"].ToInt();
                ataponUserData.eventInitialRewardItemFlag = true;
            }

            //イベントログインボーナス
            if (data.Keys.Contains("login_present"))
            {
                JsonData login_present = data["login_present"];
                // The login bonus block is handed unchanged to TempData, which does its own
                // conversion.
                SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.Convert(login_present);
            }

            return result;
        }
    }
}
