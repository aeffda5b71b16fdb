/*
 * Asks the server to draw a random live for the selected difficulty and filter, and records
 * progress in LocalData.livePlay. SetParameter keeps or renews the start token, saves the
 * selection with step PinyaRandomLotStart and clears _isPinyaRandomSelect. Parse applies the drawn
 * live detail id and any returned stamina, saves step PinyaRandomLotFix and sets
 * _isPinyaRandomSelect to true. A failed request leaves the flag false, and an exception while
 * reading the reply opens an error popup whose button resets the software.
 */
using LitJson;

namespace Stage
{
    public class LiveLiveLotTask : BaseTask
    {
        public LiveLiveLotTask()
        {
            this.type = ApiType.Type.LiveLiveLot;
        }

        public void SetParameter(bool createNewToken)
        {
            TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;

            // The token is read before Reset so it can be put back when no new one is wanted.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredInt liveStartToken = livePlay.liveStartToken;
            livePlay.Reset();

            if (createNewToken)
            {
                // A new token is the server timestamp truncated to int.
                livePlay.liveStartToken = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)((int)TimeUtil.GetServerTimeStamp());
            }
            else
            {
                livePlay.liveStartToken = liveStartToken;
            }

            LiveLiveLotTaskParam liveLiveLotTaskParam = new LiveLiveLotTaskParam();
            liveLiveLotTaskParam.difficulty = (int)liveTemp._selectDifficulty;
            liveLiveLotTaskParam.type = (int)liveTemp._pinyaRandomSelectFilterType;
            liveLiveLotTaskParam.live_start_token = (int)livePlay.liveStartToken;
            liveLiveLotTaskParam.event_atapon_stamina_multiple = (int)liveTemp._selectStaminaRatio;
            this.Params = liveLiveLotTaskParam;

            // Saved while SetParameter runs, so livePlay records the draw as started before any
            // reply is parsed.
            livePlay.step = LocalData.LivePlayData.eStep.PinyaRandomLotStart;
            livePlay.liveDetailId = liveTemp._liveDetailId;
            livePlay.liveId = liveTemp._liveId;
            livePlay.selectDifficulty = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)((int)liveTemp._selectDifficulty);
            livePlay.pinyaRandomFilterType = liveTemp._pinyaRandomSelectFilterType;
            livePlay.pinyaRequestCurrentSelectedLiveId = liveTemp._liveId;
            livePlay.Save();

            // Stays false until Parse accepts a reply.
            SingletonMonoBehaviour<TempData>.instance.liveTemp._isPinyaRandomSelect = false;
        }

        protected override int Parse()
        {
            int result = base.Parse();

            if (result != 1)
            {
                SingletonMonoBehaviour<TempData>.instance.liveTemp._isPinyaRandomSelect = false;
                return result;
            }

            try
            {
                TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

                // Each field is applied only when it is present with the expected JSON type;
                // otherwise liveTemp keeps its earlier value.
                if (this.ResponseData["data"]["live_detail_id"] != null && this.ResponseData["data"]["live_detail_id"].IsInt)
                {
                    int liveDetailId = this.ResponseData["data"]["live_detail_id"].ToInt();
                    liveTemp._liveDetailId = liveDetailId;
                    MasterLiveData.LiveData masterLiveData = MasterDataUtil.GetLiveDataFromDetailId(liveDetailId);

                    // The live id held before the draw is kept when it is a pinya request live,
                    // before _liveId is replaced.
                    if (LiveUtils.IsPinyaRequestLiveId(liveTemp._liveId))
                    {
                        liveTemp._pinyaRequestCurrentSelectedLiveId = liveTemp._liveId;
                    }

                    // The live id comes from master data looked up by the drawn detail id, so it
                    // matches that detail.
                    liveTemp._liveId = masterLiveData.id;
                }

                if (this.ResponseData["data"]["stamina"] != null && this.ResponseData["data"]["stamina"].IsObject)
                {
                    JsonData staminaData = this.ResponseData["data"]["stamina"];

                    // Stamina and its recovery time are updated independently, each only when
                    // present with the right type.
                    if (staminaData["stamina"] != null && staminaData["stamina"].IsInt)
                    {
                        int stamina = staminaData["stamina"].ToInt();

                        SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.stamina = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)stamina;
                    }

                    if (staminaData["time"] != null && staminaData["time"].IsLong)
                    {
                        long recoveryTime = staminaData["time"].ToLong();

                        SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.recoveryTime = (CodeStage.AntiCheat.ObscuredTypes.ObscuredLong)recoveryTime;
                    }
                }

                LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
                livePlay.step = LocalData.LivePlayData.eStep.PinyaRandomLotFix;
                livePlay.liveDetailId = liveTemp._liveDetailId;
                livePlay.liveId = liveTemp._liveId;
                livePlay.selectDifficulty = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)((int)liveTemp._selectDifficulty);
                livePlay.pinyaRandomFilterType = liveTemp._pinyaRandomSelectFilterType;
                livePlay.pinyaRequestCurrentSelectedLiveId = liveTemp._pinyaRequestCurrentSelectedLiveId;
                livePlay.Save();
                // Requested after the stamina update above.
                SingletonMonoBehaviour<PushNotificationManager>.instance.ReqLocalNotificationStamina();
                SingletonMonoBehaviour<TempData>.instance.liveTemp._isPinyaRandomSelect = true;
            }
            catch
            {
                // Any exception while applying the reply ends up here. An error popup is shown
                // with a title button whose callback performs a software reset.
                string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
                string message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);

                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(title, message, Popup.eButtonType.TITLE, null, delegate
                {
                    Cute.ISoftwareReset.SoftwareReset();
                }, true);

                SingletonMonoBehaviour<TempData>.instance.liveTemp._isPinyaRandomSelect = false;
                // Returning 0 tells the caller the parse failed even though base.Parse returned 1.
                return 0;
            }

            return result;
        }
    }
}
