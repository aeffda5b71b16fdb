/*
 * Loads the tour top screen data and fills the local tour work data from it, creating the user,
 * area and live detail containers the first time they are needed. Setting event_id rebuilds the
 * live detail and area lists for that event, and cleared areas and saved unit selections are then
 * applied to the rebuilt lists, so the order of the key checks matters. Other optional keys update
 * the login bonus, room live parameters, master plus availability and the last played tour detail.
 * Each key is applied only when it is present.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System;
namespace Stage
{
	public class TourTopLoadTask : BaseTask
	{
		public TourTopLoadTask()
		{
			this.type = ApiType.Type.TourTop;
		}
		public void SetParameter(bool resendFlag = false)
		{
			TourTopLoadTaskParam tourTopLoadTaskParam = new TourTopLoadTaskParam();
			tourTopLoadTaskParam.resend_flag = (resendFlag ? 1 : 0);
			this.Params = tourTopLoadTaskParam;
		}
		protected override int Parse()
		{
			int resultCode = base.Parse();
			if (resultCode != 1)
			{
				return resultCode;
			}
			WorkDataManager instance = SingletonMonoBehaviour<WorkDataManager>.instance;
			WorkTourUserData tourUserData = instance.tourUserData;
			WorkTourAreaData tourAreaData = instance.tourAreaData;
			WorkTourLiveDetailData tourLiveDetailData = instance.tourLiveDetailData;
			// A missing or empty data object leaves all local tour data untouched but still
			// returns the success code.
			if (this.ResponseData.Keys.Contains("data"))
			{
				JsonData jsonData = this.ResponseData["data"];
				if (jsonData.Count > 0)
				{
					// Containers are created only when the data object is not empty, and the local
					// references are then refreshed from the manager.
					if (tourUserData == null)
					{
						instance.CreateTourWorkData();
						tourUserData = instance.tourUserData;
					}
					if (tourAreaData == null)
					{
						instance.CreateTourAreaData();
						tourAreaData = instance.tourAreaData;
					}
					if (tourLiveDetailData == null)
					{
						instance.CreateTourLiveDetailData();
						tourLiveDetailData = instance.tourLiveDetailData;
					}
					WorkTourUserData.TourUserData tourUserData2 = tourUserData.tourUserData;
					if (jsonData.Keys.Contains("event_period_type"))
					{
						tourUserData2.eventPeriodType = jsonData["event_period_type"].ToInt();
					}
					if (jsonData.Keys.Contains("event_id"))
					{
						// The lists are rebuilt here, before clear_area_index_list and
						// live_unit_set_list are applied, so those updates land on the rebuilt
						// entries.
						tourUserData2.eventId = jsonData["event_id"].ToInt();
						tourLiveDetailData.SetWorkTourLiveDetailDataList(tourUserData2.eventId);
						tourAreaData.CreateTourAreaDataList(tourUserData2.eventId);
					}
					if (jsonData.Keys.Contains("user_event_point"))
					{
						tourUserData2.userEventPoint = jsonData["user_event_point"].ToInt();
					}
					if (jsonData.Keys.Contains("user_event_score"))
					{
						tourUserData2.userEventScore = jsonData["user_event_score"].ToInt();
					}
					if (jsonData.Keys.Contains("point_rank"))
					{
						tourUserData2.pointRank = jsonData["point_rank"].ToInt();
					}
					if (jsonData.Keys.Contains("score_rank"))
					{
						tourUserData2.scoreRank = jsonData["score_rank"].ToInt();
					}
					if (jsonData.Keys.Contains("tour_name"))
					{
						tourUserData2.eventTourTitle = jsonData["tour_name"].ToString();
					}
					if (jsonData.Keys.Contains("clear_area_index_list"))
					{
						JsonData clearAreaIndexList = jsonData["clear_area_index_list"];
						int count = clearAreaIndexList.Count;
						for (int i = 0; i < count; i++)
						{
							JsonData clearArea = clearAreaIndexList[i];
							// Areas that are not in the local dictionary are skipped, such as an
							// area id that is absent from the list rebuilt for this event.
							if (tourAreaData.dictionary.ContainsKey(clearArea["area_id"].ToInt()))
							{
								WorkTourAreaData.TourAreaData areaData = tourAreaData.dictionary[clearArea["area_id"].ToInt()];
								areaData.SetData(clearArea["area_mobilize_num"].ToInt(), clearArea["last_area_index"].ToInt());
							}
						}
					}
					if (jsonData.Keys.Contains("live_unit_set_list"))
					{
						MasterTourLiveDetail masterTourLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveDetail;
						JsonData liveUnitSetList = jsonData["live_unit_set_list"];
						int liveUnitSetCount = liveUnitSetList.Count;
						for (int j = 0; j < liveUnitSetCount; j++)
						{
							JsonData liveUnitSet = liveUnitSetList[j];
							int tourLiveId = liveUnitSet["tour_live_detail_id"].ToInt();
							MasterTourLiveDetail.TourLiveDetail tourLiveDetail = masterTourLiveDetail.Get(tourLiveId);
							// Details unknown to master data are skipped; known details that are
							// missing locally are created with initial values.
							if (tourLiveDetail != null)
							{
								WorkTourLiveDetailData.TourLiveDetailData workTourLiveDetail;
								if (tourLiveDetailData.dictionary.ContainsKey(tourLiveDetail.id))
								{
									workTourLiveDetail = tourLiveDetailData.dictionary[tourLiveDetail.id];
								}
								else
								{
									workTourLiveDetail = tourLiveDetailData.SetWorkTourLiveDetailInitial(tourLiveDetail.id);
								}
								if (liveUnitSet.Keys.Contains("live_unit_list"))
								{
									int liveUnitCount = liveUnitSet["live_unit_list"].Count;
									for (int k = 0; k < liveUnitCount; k++)
									{
										// A unit slot that is already set locally is kept, and
										// only unset slots take the server's detail id and unit
										// id.
										if (!workTourLiveDetail.isSetMusicUnitData(k))
										{
											JsonData liveUnit = liveUnitSet["live_unit_list"][k];
											int liveDetailId = liveUnit["live_detail_id"].ToInt();
											int unitId = liveUnit["unit_id"].ToInt();
											workTourLiveDetail.SetMusicUnitData(k, liveDetailId, unitId);
										}
									}
								}
							}
						}
					}
					if (jsonData.Keys.Contains("login_present"))
					{
						JsonData data = jsonData["login_present"];
						SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.Convert(data);
					}
					if (jsonData.Keys.Contains("effect_info"))
					{
						JsonData effectInfo = jsonData["effect_info"];
						SingletonMonoBehaviour<TempData>.instance.roomTemp.SetLiveParameter(effectInfo);
					}
					if (jsonData.Keys.Contains("is_master_plus_opened"))
					{
						int masterPlusOpened = jsonData["is_master_plus_opened"].ToInt();
						// Only the value 1 opens master plus, and it uses the event id currently
						// stored in the tour user data.
						if (masterPlusOpened == 1)
						{
							WorkLiveData liveData = instance.liveData;
							liveData.SetTourEventMasterPlus(tourUserData.tourUserData.eventId);
						}
					}
					if (jsonData.Keys.Contains("last_play_tour_live_detail_id"))
					{
						SingletonMonoBehaviour<TempData>.instance.liveTemp._tourLastPlayDetailId = jsonData["last_play_tour_live_detail_id"].ToInt();
					}
				}
			}
			return resultCode;
		}
	}
}
