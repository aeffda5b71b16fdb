/*
 * Prepares the request that starts a tour live and, on success, updates stamina, money and unit
 * data. SetParameter reads the current tour step from live temp data and copies that step's unit
 * into live temp. It records the play in LocalData's live play record and lists every step's unit
 * in the request. The start token is either made fresh or reused from the saved record. Parse then
 * switches live temp to tour mode, counts a play for the event live, and stores the server's
 * stamina and unit card ids.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System;
using System.Collections.Generic;
namespace Stage
{
	public class TourStartTask : BaseTask
	{
		public TourStartTask()
		{
			this.type = ApiType.Type.TourStart;
		}
		public void SetParameter(bool resendFlag = false, bool createStartToken = false)
		{
			WorkDataManager instance = SingletonMonoBehaviour<WorkDataManager>.instance;
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			TourStartTaskParam tourStartTaskParam = new TourStartTaskParam();
			WorkTourUserData.TourUserData tourUserData = instance.tourUserData.tourUserData;
			// The dictionary is indexed directly, so _tourDetailId must already be a key or a
			// KeyNotFoundException is thrown.
			WorkTourLiveDetailData.TourLiveDetailData tourLiveDetail = instance.tourLiveDetailData.dictionary[liveTemp._tourDetailId];
			// A new token first resets the saved tour play data and then stores the server
			// timestamp as the token; otherwise the saved token is sent again.
			if (createStartToken)
			{
				SingletonMonoBehaviour<LocalData>.instance.livePlay.ResetTourPlayData(false);
				SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
				ObscuredInt obscuredInt = (int)TimeUtil.GetServerTimeStamp();
				livePlay.liveStartToken = obscuredInt;
				tourStartTaskParam.live_start_token = livePlay.liveStartToken;
			}
			else
			{
				tourStartTaskParam.live_start_token = livePlay.liveStartToken;
			}
			// A resend takes the event id from the saved play record and skips rebuilding live
			// temp and saving tour play data; a normal start does both.
			if (resendFlag)
			{
				tourStartTaskParam.client_state = 51;
				tourStartTaskParam.event_id = livePlay.eventId;
			}
			else
			{
				tourStartTaskParam.client_state = 0;
				tourStartTaskParam.event_id = tourUserData.eventId;
				// _tourStep is 1-based, so step 1 reads index 0 of _tourLiveList.
				TempData.LiveTempData.TourLiveInfo tourLiveInfo = liveTemp._tourLiveList[liveTemp._tourStep - 1];
				// The five main members of the current step have their cards and dresses copied
				// into live temp slots 0 to 4.
				for (int i = 0; i < 5; i++)
				{
					WorkCardData.CardData cardDataWithSerial = instance.cardData.GetCardDataWithSerial(tourLiveInfo.liveSerialIdList[i]);
					liveTemp.SetUnitCardData(i, cardDataWithSerial);
					liveTemp._dressID[i] = tourLiveInfo.liveDressIdList[i];
				}
				liveTemp._supporterSerialIdList = tourLiveInfo.supporterSerialIdList;
				liveTemp._liveDetailId = tourLiveInfo.liveDetailId;
				MasterLiveDetail.LiveDetail liveDetail = masterDataManager.masterLiveDetail.Get(tourLiveInfo.liveDetailId);
				liveTemp._liveId = liveDetail.liveDataId;
				int difficulty = (int)liveDetail.difficultyType;
				liveTemp._selectDifficulty = (LiveDefine.eLiveDifficulty)difficulty;
				livePlay.step = LocalData.LivePlayData.eStep.TourStart;
				livePlay.liveId = liveTemp._liveId;
				livePlay.liveDetailId = liveTemp._liveDetailId;
				livePlay.selectDifficulty = difficulty;
				livePlay.eventId = tourUserData.eventId;
				livePlay.tourLiveDetailId = tourLiveDetail.GetId();
				livePlay.tourStepMax = tourLiveDetail.GetLiveNum();
				livePlay.eventType = 5;
				livePlay.SaveTourPlayData(false);
			}
			livePlay.tourStep = liveTemp._tourStep;
			livePlay.isRehearsalPlay = false;
			tourStartTaskParam.tour_detail_id = tourLiveDetail.GetId();
			List<WorkCardData.CardData> list = new List<WorkCardData.CardData>();
			// Every step of the tour is sent, not only the current one. The current step's member
			// cards are also collected into list for the start life calculation.
			for (int j = 0; j < tourLiveDetail.liveDictionary.Count; j++)
			{
				TempData.LiveTempData.TourLiveInfo stepLiveInfo = liveTemp._tourLiveList[j];
				tourStartTaskParam.live_unit_set_list[j] = new TourStartTaskParam.LiveUnitSetList();
				tourStartTaskParam.live_unit_set_list[j].live_detail_id = (int)stepLiveInfo.liveDetailId;
				tourStartTaskParam.live_unit_set_list[j].unit_id = (int)stepLiveInfo.settingUnit;
				for (int k = 0; k < 5; k++)
				{
					tourStartTaskParam.live_unit_set_list[j].mainmember_serial_ids[k] = stepLiveInfo.liveSerialIdList[k];
					tourStartTaskParam.live_unit_set_list[j].mainmember_dress_types[k] = stepLiveInfo.liveDressIdList[k];
					if ((liveTemp._tourStep - 1) == j)
					{
						WorkCardData.CardData memberCardData = instance.cardData.GetCardDataWithSerial(stepLiveInfo.liveSerialIdList[k]);
						list.Add(memberCardData);
					}
				}
				// The supporter count varies by step, so this array is sized from the supporter
				// list rather than fixed at five.
				tourStartTaskParam.live_unit_set_list[j].backmember_serial_ids = new int[stepLiveInfo.supporterSerialIdList.Count];
				for (int l = 0; l < stepLiveInfo.supporterSerialIdList.Count; l++)
				{
					tourStartTaskParam.live_unit_set_list[j].backmember_serial_ids[l] = stepLiveInfo.supporterSerialIdList[l];
				}
				if ((liveTemp._tourStep - 1) == j)
				{
					MasterLiveData.LiveData liveData = masterDataManager.masterLiveData.Get(liveTemp._liveId);
					// start_life is computed only for the current step, from its member cards, its
					// unit, the live type and the detail id, using the tour Hp parameter.
					tourStartTaskParam.start_life = WorkDataUtil.CalcBasicParameter((int)stepLiveInfo.settingUnit, list, (int)liveData.type, (int)liveTemp._liveDetailId, EventDefine.eEventType.Tour, EventDefine.eEventParameterType.Hp);
				}
			}
			tourStartTaskParam.use_live_item_id = tourUserData.eventUseItemId;
			// The array starts with three slots, and resizing sets its length to the number of
			// lives in this tour detail.
			Array.Resize<TourStartTaskParam.LiveUnitSetList>(ref tourStartTaskParam.live_unit_set_list, tourLiveDetail.liveDictionary.Count);
			tourStartTaskParam.event_id = tourUserData.eventId;
			tourStartTaskParam.live_step = liveTemp._tourStep;
			tourStartTaskParam.live_setting = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;
			if (SingletonMonoBehaviour<LocalData>.instance.option.isMirror)
			{
				tourStartTaskParam.live_play_mode = 2;
			}
			else
			{
				tourStartTaskParam.live_play_mode = 0;
			}
			this.Params = tourStartTaskParam;
			// The live play record is saved on both paths, so the tour step and the rehearsal flag
			// set above are kept even on a resend.
			livePlay.Save();
		}
		protected override int Parse()
		{
			int num = base.Parse();
			if (num != 1)
			{
				return num;
			}
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// The error state is cleared and the play mode switched to tour only after the server
			// reports success.
			liveTemp._liveErrorApiState = LiveDefine.eLiveErrorApiState.None;
			liveTemp._isAudience = true;
			liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.tour;
			// The play count rises only when the current detail's live data id equals the tour's
			// event live. A detail that is not yet known locally is added first so that it can be
			// counted.
			if (SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData != null)
			{
				WorkTourUserData.TourUserData tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
				MasterTourData.TourData tourData = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourData.Get(tourUserData.eventId);
				if (tourData != null)
				{
					WorkLiveDetailData liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData;
					WorkLiveDetailData.LiveDetailData liveDetail = null;
					if (liveDetailData.dicitionary.ContainsKey(liveTemp._liveDetailId))
					{
						liveDetail = liveDetailData.dicitionary[liveTemp._liveDetailId];
					}
					else
					{
						liveDetail = liveDetailData.AddLiveDetailData(liveTemp._liveDetailId);
					}
					if (tourData.eventLiveId == liveDetail.GetLiveDataId())
					{
						liveDetail.playNumber++;
					}
				}
			}
			// Stamina and its recovery time come from the server and replace the local values.
			JsonData jsonData = this.ResponseData["data"]["stamina"];
			WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			int stamina = jsonData["stamina"].ToInt();
			long recoveryTime = jsonData["time"].ToLong();
			userData.recoveryTime = recoveryTime;
			userData.stamina = stamina;
			// Money changes only when user_update_info carries a gold value.
			if (this.ResponseData["data"].Keys.Contains("user_update_info"))
			{
				JsonData userUpdateInfo = this.ResponseData["data"]["user_update_info"];
				if (userUpdateInfo != null && userUpdateInfo.Keys.Contains("gold"))
				{
					userData.money = userUpdateInfo["gold"].ToInt();
				}
			}
			JsonData liveUnitMember = this.ResponseData["data"]["live_unit_member"];
			// Card ids fill _unitCardId from index 0 in the order of the response, and the
			// response decides how many are written.
			for (int i = 0; i < liveUnitMember.Count; i++)
			{
				liveTemp._unitCardId[i] = liveUnitMember[i].ToInt();
			}
			// The display and the stamina notification are refreshed last, after all the values
			// above have been stored.
			SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();
			SingletonMonoBehaviour<PushNotificationManager>.instance.ReqLocalNotificationStamina();
			return num;
		}
	}
}
