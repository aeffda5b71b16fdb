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

    /// <summary>
    /// resendFlag is not read. Effect info is requested only while room parameters are not yet set.
    /// </summary>
    public void SetParameter(bool resendFlag = false)
    {
      PartyTopLoadTaskParam partyTopLoadTaskParam = new PartyTopLoadTaskParam();
      if ((bool) SingletonMonoBehaviour<TempData>.instance.roomTemp.isSetLiveParameter)
        partyTopLoadTaskParam.get_effect_info = 0;
      else
        partyTopLoadTaskParam.get_effect_info = 1;
      this.Params = (BaseParam) partyTopLoadTaskParam;
    }

    protected override int Parse()
    {
      int num1 = base.Parse();
      if (num1 != 1)
        return num1;
      WorkDataManager instance = SingletonMonoBehaviour<WorkDataManager>.instance;
      WorkPartyUserData partyUserData = instance.partyUserData;
      JsonData responseData = this.ResponseData["data"];
      // Creates the party work data on first load so the fields below always have a target.
      if (partyUserData == null)
      {
        instance.CreatePartyWorkData();
        partyUserData = instance.partyUserData;
      }
      WorkPartyUserData.PartyUserData partyUserData1 = partyUserData.partyUserData;
      // These five keys are read without a presence check; a missing key makes the lookup fail.
      partyUserData1.eventPeriodType = (ObscuredInt) responseData["event_period_type"].ToInt();
      partyUserData1.eventId = (ObscuredInt) responseData["event_id"].ToInt();
      partyUserData1.movieLoadStatus = (ObscuredInt) responseData["movie_load_status"].ToInt();
      partyUserData1.userEventPoint = (ObscuredInt) responseData["user_event_point"].ToInt();
      partyUserData1.userEventScore = (ObscuredInt) responseData["user_event_score"].ToInt();
      WorkEventUnitData eventUnitData = instance.eventUnitData;
      // The deck is built for the event id just received, so the event id must be assigned first.
      if (eventUnitData == null)
        instance.CreateEventDeckUnit((int) partyUserData1.eventId, GameDefine.DeckType.Party);
      if (responseData.Keys.Contains("event_unit_list"))
      {
        JsonData jsonData1 = responseData["event_unit_list"];
        // Expects 4 units of 5 serials each, with unit keys starting at 1. Serials the player does
        // not own are stored as 0, meaning an empty slot.
        for (int index1 = 0; index1 < 4; ++index1)
        {
          WorkEventUnitData.EventUnitData eventUnitData1 = instance.eventUnitData.dictionary[index1 + 1];
          for (int index2 = 0; index2 < 5; ++index2)
          {
            if (instance.cardData.ContainsSerialId(jsonData1[index1][index2].ToInt()))
              eventUnitData1.SetUnitSerial(index2, jsonData1[index1][index2].ToInt());
            else
              eventUnitData1.SetUnitSerial(index2, 0);
          }
        }
      }
      TempData.EventDeckData eventDeckData = SingletonMonoBehaviour<TempData>.instance.eventDeckData;
      if (responseData.Keys.Contains("param_rate_info"))
      {
        JsonData jsonData1 = responseData["param_rate_info"];
        int num2 = jsonData1["center_boost_rate"].ToInt();
        int num3 = jsonData1["singer_boost_rate"].ToInt();
        int num4 = jsonData1["dancer_boost_rate"].ToInt();
        int num5 = jsonData1["actor_boost_rate"].ToInt();
        // Rates are in tenths of a percent above a base of 1000. For example, 1250 gives (1250 -
        // 1000) / 10 = 25. Values below 1000 leave the previous bonus unchanged.
        if (num2 >= 1000)
          eventDeckData.centerBonus = (num2 - 1000) / 10;
        if (num3 >= 1000)
          eventDeckData.singerBonus = (num3 - 1000) / 10;
        if (num4 >= 1000)
          eventDeckData.dancerBonus = (num4 - 1000) / 10;
        if (num5 >= 1000)
          eventDeckData.performerBonus = (num5 - 1000) / 10;
        JsonData jsonData2 = jsonData1["leader_boost_rate_list"];
        int count = jsonData2.Count;
      }
      if (responseData.Keys.Contains("effect_info"))
      {
        JsonData jsonData1 = responseData["effect_info"];
        SingletonMonoBehaviour<TempData>.instance.roomTemp.SetLiveParameter(jsonData1);
      }
      if (responseData.Keys.Contains("login_present"))
      {
        JsonData json = responseData["login_present"];
        SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.Convert(json);
      }
      return num1;
    }
  }

  public class PartyTopLoadTaskParam : BaseParam
  {
    public int get_effect_info;
  }
}
