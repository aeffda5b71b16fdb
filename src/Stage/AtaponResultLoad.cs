/*
 * After a successful result call, copies the player's event point, score and both ranks from
 * data.user_data into the ataponUserData held by WorkDataManager. Nothing is written when that
 * work data has not been created or when user_data is absent, so the earlier values stay.
 */
namespace Stage
{
    using LitJson;
    using System;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class AtaponResultLoad : BaseTask
    {
        public AtaponResultLoad()
        {
            type = ApiType.Type.AtaponResult;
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

            WorkAtaponUserData work = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData;
            JsonData data = ResponseData["data"];
            if (work != null)
            {
                WorkAtaponUserData.AtaponUserData ataponUserData = work.ataponUserData;

                if (data.Keys.Contains("user_data"))
                {
                    JsonData userData = data["user_data"];
                    // All four fields are read together, so user_data is expected to carry each of
                    // them.
                    ataponUserData.userEventPoint = userData["user_event_point"].ToInt();
                    ataponUserData.userEventScore = userData["user_event_score"].ToInt();
                    ataponUserData.pointRank = userData["point_rank"].ToInt();
                    ataponUserData.scoreRank = userData["score_rank"].ToInt();
                }
            }

            return result;
        }
    }
}
