/*
 * Sends a finished party live's results and records the server's answer. SetParameter gathers the
 * live's judgement counts, score, life, combo, a computed appeal value and the skill log from the
 * shared live temp data, and also stamps the start token and step from persisted play data. Parse
 * handles a non-update reply with an error popup or a quiet state change. On a normal reply it
 * writes the viewer's final score into the party user list and saves it. It then advances the
 * persisted step to PartyEndWait in both local stores.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;
using System.Runtime.CompilerServices;
using LitJson;

namespace Stage
{
  public class PartyResultTask : BaseTask
  {
    public PartyResultTask()
    {
      this.type = ApiType.Type.PartyResult;
    }

    public void SetParameter()
    {
      PartyResultTask.PartyResultTaskParam taskParam = new PartyResultTask.PartyResultTaskParam();
      TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
      LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
      // Cleared here so that Parse can tell whether an earlier response for this send was already
      // received.
      liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
      // When the party work data does not exist yet, it is created and its eventId is taken from
      // the open event list: each playable event of type 4 overwrites the previous one, so the
      // last match wins and none leaves the default.
      if (SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData == null)
      {
        SingletonMonoBehaviour<WorkDataManager>.instance.CreatePartyWorkData();
        List<WorkEventData.OpenEventInfo> openEventList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventList();
        if (openEventList != null)
        {
          for (int index = 0; index < openEventList.Count; ++index)
          {
            if ((int) openEventList[index].eventType == 4 && openEventList[index].GetIsPlayable())
            {
              WorkPartyUserData.PartyUserData partyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData;
              partyUserData.eventId = openEventList[index].eventId;
            }
          }
        }
      }
      WorkPartyUserData.PartyUserData partyUserData1 = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData;
      // The indexers here throw if the live id is not in the master dictionary or the viewer is
      // not in the party user list.
      MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[(int) liveTemp._liveId];
      TempData.LiveTempData.PartyUserInfo partyUserInfo = liveTemp._partyUserList[Certification.ViewerId];
      // One counter per attribute slot, filled by AddArrayByAttribute for every party member that
      // has card data; members without a card add nothing.
      int[] attributeArray = new int[5];
      using (Dictionary<int, TempData.LiveTempData.PartyUserInfo>.Enumerator enumerator = liveTemp._partyUserList.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> current = enumerator.Current;
          if (current.Value.cardData != null)
          {
            current = enumerator.Current;
            WorkCardData.CardData cardData = current.Value.cardData;
            LiveUtils.AddArrayByAttribute((GameDefine.eAttributeType) (int) cardData.GetAttribute(), ref attributeArray);
          }
        }
      }
      ObscuredInt[] eventPartyParameter = WorkDataUtil.GetEventPartyParameter((int) partyUserData1.eventId, (int) liveData.type, (int) partyUserInfo.position, partyUserInfo, attributeArray, true);
      // Appeal point is the sum of elements 1 to 3 of the event party parameters, with element 0
      // left out; for example, values of 120, 80 and 50 in those slots send 250.
      int num = (int) eventPartyParameter[1] + (int) eventPartyParameter[2] + (int) eventPartyParameter[3];
      taskParam.live_detail_id = (int) liveTemp._liveDetailId;
      taskParam.live_start_token = (int) livePlay.liveStartToken;
      taskParam.client_state = (int) livePlay.step;
      taskParam.live_datas.life = (int) liveTemp._life;
      taskParam.live_datas.score = (int) liveTemp._score;
      taskParam.live_datas.combo = (int) liveTemp._combo;
      taskParam.live_datas.appeal_point = num;
      taskParam.live_datas.perfect = (int) liveTemp._perfect;
      taskParam.live_datas.great = (int) liveTemp._great;
      taskParam.live_datas.nice = (int) liveTemp._nice;
      taskParam.live_datas.bad = (int) liveTemp._bad;
      taskParam.live_datas.miss = (int) liveTemp._miss;
      taskParam.log_params.skill_seed = (int) liveTemp._logSkillRandomSeed;
      // The skill log is copied element by element into a new plain int array of the same length.
      taskParam.log_params.skill_appear_array = new int[liveTemp._logSkillAppearArray.Length];
      for (int index = 0; index < liveTemp._logSkillAppearArray.Length; ++index)
        taskParam.log_params.skill_appear_array[index] = (int) liveTemp._logSkillAppearArray[index];
      this.Params = taskParam;
    }

    protected override int Parse()
    {
      int resultCode = base.Parse();
      if (resultCode != 1)
        return resultCode;
      JsonData responseData = this.ResponseData["data"];
      TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
      // A non-update reply needs a non-boolean, non-empty data object whose non_update_flag is 1;
      // in that case no result data is stored and the code is returned as is.
      if (!responseData.IsBoolean && responseData.Count > 0 && responseData.Keys.Contains("non_update_flag") && responseData["non_update_flag"].ToInt() == 1)
      {
        // Only the error popup path ends in a software reset from the title button. If this send
        // had already recorded Recieve, the state just becomes NonUpdate without a popup.
        switch (liveTemp._nonLiveEndUpdateState)
        {
          default:
            liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.NonUpdate;
            SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0008), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0012), Popup.eButtonType.TITLE, (Action) null, (Action) (() => ISoftwareReset.SoftwareReset()), true);
            break;
          case TempData.LiveTempData.eNonUpdateState.Recieve:
            liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.NonUpdate;
            break;
        }
        return resultCode;
      }
      // Marks this send as received, so a repeated reply carrying non_update_flag before
      // SetParameter runs again skips the popup.
      liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.Recieve;
      TempData.LiveResultTempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
      liveResultTemp._resultType = (ObscuredInt) 4;
      TempData.LiveTempData.PartyUserInfo partyUserInfo = liveTemp._partyUserList[Certification.ViewerId];
      int liveScore = (int) liveTemp._score;
      partyUserInfo.score = (ObscuredInt) liveScore;
      partyUserInfo.maxCombo = liveTemp._combo;
      partyUserInfo.userStatus = (ObscuredInt) 2;
      // The edited info is stored back under the viewer's id so the list holds the final score,
      // combo and status 2.
      liveTemp._partyUserList[Certification.ViewerId] = partyUserInfo;
      LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
      List<TempData.LiveTempData.PartyUserInfo> result = new List<TempData.LiveTempData.PartyUserInfo>();
      result.Add(partyUserInfo);
      livePlay.SavePartyScoreResultData(result, false);
      livePlay.step = LocalData.LivePlayData.eStep.PartyEndWait;
      // A single_play_flag of 1 or 2 sets the single-play mark and any other value clears it; if
      // the key is absent the saved value is left unchanged.
      if (responseData.IsObject && responseData.Keys.Contains("single_play_flag"))
      {
        int singlePlayFlag = responseData["single_play_flag"].ToInt();
        if (singlePlayFlag == 1 || singlePlayFlag == 2)
          livePlay.isPartySinglePlayed = (ObscuredBool) true;
        else
          livePlay.isPartySinglePlayed = (ObscuredBool) false;
      }
      livePlay.Save();
      // The local data manager copy, when it exists, is given the same step and single-play mark
      // so both stores agree.
      if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
      {
        LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
        localLiveData.step = LocalData.LivePlayData.eStep.PartyEndWait;
        localLiveData.isPartySinglePlayed = livePlay.isPartySinglePlayed;
        localLiveData.Save();
      }
      return resultCode;
    }

    /// <summary>
    /// Request body for the result call; nested objects are created with the parameter so
    /// SetParameter can fill their fields directly.
    /// </summary>
    public class PartyResultTaskParam : BaseParam
    {
      public int live_detail_id;

      public int live_start_token;

      public int client_state;

      public PartyResultTask.PartyResultTaskParam.LiveDatas live_datas = new PartyResultTask.PartyResultTaskParam.LiveDatas();

      public PartyResultTask.PartyResultTaskParam.LogParams log_params = new PartyResultTask.PartyResultTaskParam.LogParams();

      public class LiveDatas
      {
        public int life;

        public int score;

        public int combo;

        public int appeal_point;

        public int perfect;

        public int great;

        public int nice;

        public int bad;

        public int miss;
      }

      public class LogParams
      {
        public int skill_seed;

        public int[] skill_appear_array;
      }
    }
  }
}
