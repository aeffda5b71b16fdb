/*
 * Starts a party live by sending a new start token and the chosen difficulty. SetParameter clears
 * error and cancel flags in the live temp data, resets both persisted play records, and fills them
 * with the token, difficulty, event id and step PartyStartSend. It saves them before building
 * Params. Parse, on result code 1, stores a node server URL and moves the step to
 * PartyMatchingWait when the reply carries one. It also sets whether matching can be cancelled.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;
using LitJson;

namespace Stage
{
  public class PartyStartTask : BaseTask
  {
    public PartyStartTask()
    {
      this.type = ApiType.Type.PartyStart;
    }

    public void SetParameter()
    {
      // The token is the server timestamp cast to int, and the same value goes into both local
      // stores and the request so later calls can send it back.
      ObscuredInt liveStartToken = (ObscuredInt) (int) TimeUtil.GetServerTimeStamp();
      PartyStartTaskParam taskParam = new PartyStartTaskParam();
      LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
      TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
      liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
      liveTemp._liveNodeErrorApiState = LiveDefine.eLiveNodeErrorApiState.None;
      liveTemp._matchingCancelEnable = (ObscuredBool) false;
      // Both resets run before the new values are assigned, so they clear old party data without
      // wiping what follows.
      livePlay.ResetPartyPlayData(false);
      livePlay.Reset();
      // The event id is copied only when the whole work data chain exists; otherwise it keeps
      // whatever the resets left.
      if (!SingletonMonoBehaviour<WorkDataManager>.IsInstanceEmpty() && SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData != null && SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData != null)
        livePlay.eventId = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData.eventId;
      livePlay.step = LocalData.LivePlayData.eStep.PartyStartSend;
      livePlay.liveStartToken = liveStartToken;
      livePlay.selectDifficulty = (ObscuredInt) (int) SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty;
      livePlay.eventType = (ObscuredInt) 4;
      livePlay.isPartySinglePlayed = (ObscuredBool) false;
      livePlay.isRehearsalPlay = (ObscuredBool) false;
      livePlay.Save();
      // The local data manager copy is reset and filled the same way only when that manager
      // exists.
      if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
      {
        LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
        localLiveData.ResetPartyPlayData(false);
        localLiveData.Reset();
        if (!SingletonMonoBehaviour<WorkDataManager>.IsInstanceEmpty() && SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData != null && SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData != null)
          localLiveData.eventId = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData.eventId;
        localLiveData.step = LocalData.LivePlayData.eStep.PartyStartSend;
        localLiveData.liveStartToken = liveStartToken;
        localLiveData.selectDifficulty = (ObscuredInt) (int) SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty;
        localLiveData.eventType = (ObscuredInt) 4;
        localLiveData.Save();
      }
      taskParam.difficulty_type = (int) SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty;
      taskParam.live_start_token = (int) liveStartToken;
      this.Params = taskParam;
    }

    protected override int Parse()
    {
      int num = base.Parse();
      if (num != 1)
        return num;
      JsonData responseData = this.ResponseData["data"];
      // Without user_node_url the step stays at PartyStartSend and no node URL is stored.
      if (responseData.Keys.Contains("user_node_url"))
      {
        string nodeServerUrl = responseData["user_node_url"].ToString();
        CustomPreference.SetNodeServerURL(nodeServerUrl);
        LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
        livePlay.step = LocalData.LivePlayData.eStep.PartyMatchingWait;
        livePlay.Save();
        if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
        {
          LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
          localLiveData.step = LocalData.LivePlayData.eStep.PartyMatchingWait;
          localLiveData.Save();
        }
      }
      if (responseData.Keys.Contains("matching_cancel_button_flg"))
      {
        TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
        // Cancel is enabled only for a flag of exactly 1; it stays disabled when the key is
        // missing, since SetParameter turned it off.
        liveTemp._matchingCancelEnable = (ObscuredBool) (responseData["matching_cancel_button_flg"].ToInt() == 1);
      }
      return num;
    }
  }

  public class PartyStartTaskParam : BaseParam
  {
    public int live_start_token;

    public int difficulty_type;
  }
}
