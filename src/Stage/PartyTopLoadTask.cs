/*
 * Loads the party event top screen and copies its data into shared work and temp data.
 * SetParameter asks for effect info only when the room temp data has no live parameter yet. Parse,
 * on result code 1, creates party work data if needed and stores the event's period, id, movie
 * status, points and score. It then fills the event deck units, converts boost rates to bonuses,
 * and hands effect and login present data to their owners.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace Stage
{
  public class PartyTopLoadTask : BaseTask
  {
    public PartyTopLoadTask()
    {
      this.type = ApiType.Type.PartyTop;
    }

    public void SetParameter(bool resendFlag = false)
    {
      PartyTopLoadTaskParam partyTopLoadTaskParam = new PartyTopLoadTaskParam();
      // A live parameter already set means effect info is not requested again (0); otherwise 1
      // asks the server for it.
      if ((bool) SingletonMonoBehaviour<TempData>.instance.roomTemp.isSetLiveParameter)
        partyTopLoadTaskParam.get_effect_info = 0;
      else
        partyTopLoadTaskParam.get_effect_info = 1;
      this.Params = partyTopLoadTaskParam;
    }

    protected override int Parse()
    {
      int resultCode = base.Parse();
      if (resultCode != 1)
        return resultCode;
      WorkDataManager instance = SingletonMonoBehaviour<WorkDataManager>.instance;
      WorkPartyUserData partyUserData = instance.partyUserData;
      JsonData responseData = this.ResponseData["data"];
      if (partyUserData == null)
      {
        instance.CreatePartyWorkData();
        partyUserData = instance.partyUserData;
      }
      // The five fields below are read from the reply unconditionally, unlike the optional blocks
      // that follow.
      WorkPartyUserData.PartyUserData partyUserData1 = partyUserData.partyUserData;
      partyUserData1.eventPeriodType = (ObscuredInt) responseData["event_period_type"].ToInt();
      partyUserData1.eventId = (ObscuredInt) responseData["event_id"].ToInt();
      partyUserData1.movieLoadStatus = (ObscuredInt) responseData["movie_load_status"].ToInt();
      partyUserData1.userEventPoint = (ObscuredInt) responseData["user_event_point"].ToInt();
      partyUserData1.userEventScore = (ObscuredInt) responseData["user_event_score"].ToInt();
      WorkEventUnitData eventUnitData = instance.eventUnitData;
      // The deck is created with the event id parsed just above, so this must follow that
      // assignment; later code reads instance.eventUnitData rather than this local, which stays
      // null in that case.
      if (eventUnitData == null)
        instance.CreateEventDeckUnit((int) partyUserData1.eventId, GameDefine.DeckType.Party);
      if (responseData.Keys.Contains("event_unit_list"))
      {
        JsonData eventUnitList = responseData["event_unit_list"];
        // Four units, keyed 1 to 4 in the dictionary, with five slots each; a serial is kept only
        // if the player owns that card, and any other slot is set to 0, which clears cards not
        // held.
        for (int unitIndex = 0; unitIndex < 4; ++unitIndex)
        {
          WorkEventUnitData.EventUnitData unitData = instance.eventUnitData.dictionary[unitIndex + 1];
          for (int slotIndex = 0; slotIndex < 5; ++slotIndex)
          {
            if (instance.cardData.ContainsSerialId(eventUnitList[unitIndex][slotIndex].ToInt()))
              unitData.SetUnitSerial(slotIndex, eventUnitList[unitIndex][slotIndex].ToInt());
            else
              unitData.SetUnitSerial(slotIndex, 0);
          }
        }
      }
      TempData.EventDeckData eventDeckData = SingletonMonoBehaviour<TempData>.instance.eventDeckData;
      if (responseData.Keys.Contains("param_rate_info"))
      {
        JsonData paramRateInfo = responseData["param_rate_info"];
        int centerBoostRate = paramRateInfo["center_boost_rate"].ToInt();
        int singerBoostRate = paramRateInfo["singer_boost_rate"].ToInt();
        int dancerBoostRate = paramRateInfo["dancer_boost_rate"].ToInt();
        int actorBoostRate = paramRateInfo["actor_boost_rate"].ToInt();
        // Rates of 1000 or more become a bonus of (rate - 1000) / 10 with integer division, so
        // 1250 gives 25 and 1255 also gives 25; a rate below 1000 leaves the previous bonus
        // unchanged.
        if (centerBoostRate >= 1000)
          eventDeckData.centerBonus = (centerBoostRate - 1000) / 10;
        if (singerBoostRate >= 1000)
          eventDeckData.singerBonus = (singerBoostRate - 1000) / 10;
        if (dancerBoostRate >= 1000)
          eventDeckData.dancerBonus = (dancerBoostRate - 1000) / 10;
        if (actorBoostRate >= 1000)
          eventDeckData.performerBonus = (actorBoostRate - 1000) / 10;
        JsonData leaderBoostRateList = paramRateInfo["leader_boost_rate_list"];
        int count = leaderBoostRateList.Count;
      }
      if (responseData.Keys.Contains("effect_info"))
      {
        JsonData effectInfo = responseData["effect_info"];
        // Effect info is present only when it was asked for or the server sends it anyway; it is
        // passed whole to the room temp data.
        SingletonMonoBehaviour<TempData>.instance.roomTemp.SetLiveParameter(effectInfo);
      }
      if (responseData.Keys.Contains("login_present"))
      {
        // Login present data, when sent, is converted into the event login bonus store.
        JsonData json = responseData["login_present"];
        SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.Convert(json);
      }
      return resultCode;
    }
  }

  /// <summary>
  /// Request body for the top load call; get_effect_info is 1 to ask for effect info and 0 to skip
  /// it.
  /// </summary>
  public class PartyTopLoadTaskParam : BaseParam
  {
    public int get_effect_info;
  }
}
