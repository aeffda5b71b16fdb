/*
 * Claims mission rewards and brings local mission, live, story and present state in line with the
 * server's reply. SetParameter sends the mission type and the ids being claimed. Parse clears the
 * reward list, takes present_count off the outstanding reward total and stores each reward_list
 * entry. It then counts that number down once per live unlock and story opening, so that only the
 * remainder is added to the present count. If mission_list is returned, the claimed type's cached
 * missions are snapshotted by id, cleared and rebuilt, with ids not seen before flagged as new.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;



namespace Stage {
	public class MissionRewardExeTask : BaseTask {

		public MissionRewardExeTask(){
			type		= ApiType.Type.MissionRewardExe;
		}

		public void SetParameter(int missionType, int[] missionIdList) {
			MissionRewardExeTaskParam param = new MissionRewardExeTaskParam();
			param.mission_type = missionType;
			param.mission_ids = missionIdList;
			Params	= param;
		}

		/// <summary>
		/// レスポンスデータをパースする
		/// </summary>
		protected override int Parse() {
			int result = base.Parse ();
			if (result != 1) {
				return result;
			}
			
			WorkMissionData workMission = SingletonMonoBehaviour<WorkDataManager>.instance.missionData;
			WorkMissionReward rewardData;
			rewardData = new WorkMissionReward();
			
			// Rewards from a previous claim are dropped so the list holds only this response's
			// rewards.
			workMission.ClearRewardList();

			int presentCount = ResponseData["data"]["present_count"].ToInt();
			// present_count is the number of rewards this claim granted; it is removed from the
			// outstanding total here, and that total may be replaced again by the recount further
			// down.
			workMission.allRewardCount -= presentCount;
			
			rewardData.missionType = ResponseData["data"]["mission_type"].ToInt();

			// ライブ、カードIdを読み込む
			if (ResponseData["data"].Keys.Contains( "reward_list" )) {
				JsonData jarray = ResponseData["data"]["reward_list"];
				for (int i = 0; i < jarray.Count; i++) {
					JsonData data = jarray[i];
					rewardData.individualMissionId = (int)data["mission_id"];
					rewardData.rewardType = (int)data["reward_type"];
					rewardData.rewardId = (int) data["reward_id"];
					rewardData.rewardNum = (int) data["reward_num"];
					
					workMission.AddRewardInfoList(rewardData);
				}
			}
			
			// 報酬
			if (ResponseData["data"].Keys.Contains( "live_data_list" )) {
				JsonData live_data_list = ResponseData["data"]["live_data_list"];
				for (int i = 0; i < live_data_list.Count; i++) {
					JsonData data = live_data_list[i];

					// An entry whose live detail is not cached locally still counts presentCount
					// down. Only a known live whose release type is neither 1 nor 2 is skipped by
					// the continue, before the decrement.
					int liveDetailId = (int)data["live_detail_id"];
					if( SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary.ContainsKey(liveDetailId) ){
						WorkLiveDetailData.LiveDetailData liveDetailWork	= SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[liveDetailId];
						WorkLiveData.LiveData liveWork				= SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[ liveDetailWork.GetLiveDataId() ];
						if( (int)liveWork.GetReleaseType() != 1 &&
							(int)liveWork.GetReleaseType() != 2 ) {
							// 該当するライブ詳細ノードIdが見つかったが、報酬タイプが違っていたら処理をスキップ
							continue;
						}
						//システム的にライブ獲得していなかったら、ライブを解禁する
						if( (int)liveDetailWork.status == 0 ) {
							// A status of 0 is raised to 1; any other status is left untouched.
							liveDetailWork.status = 1;
						}
					}
					presentCount--;
				}
			}

			// ストーリー
			if (ResponseData["data"].Keys.Contains( "story_data_list" )) {
				WorkStoryData workStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
				JsonData story_data_list = ResponseData["data"]["story_data_list"];
				for (int i = 0; i < story_data_list.Count; i++) {
					JsonData data = story_data_list[i];
					
					int nextValue = (int)data["next_value"];
					// Each story entry opens the story given by next_value and accounts for one
					// granted reward.
					workStoryData.OpenStory(nextValue);
					
					presentCount--;
				}
			}
			
			// ミッションリストが存在したら
			if (ResponseData[ "data" ].Keys.Contains( "mission_list" )) {
				JsonData missionJson = ResponseData["data"]["mission_list"];
				WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
				int reward_count = 0;
				// Stays an empty dictionary if the reward's mission type matches no case, and then
				// every rebuilt mission is flagged as new.
				Dictionary<int, WorkMissionData.MissionInfoData> dict = new Dictionary<int, WorkMissionData.MissionInfoData>();
				switch (rewardData.missionType) {
					case (int)MissionDefine.eMissionType.DAILY:
						dict = workDataManager.missionData.missionDailyInfoDic;
						break;
					case (int)MissionDefine.eMissionType.WEEKLY:
						dict = workDataManager.missionData.missionWeeklyInfoDic;
						break;
					case (int)MissionDefine.eMissionType.NORMAL:
						dict = workDataManager.missionData.missionNormalInfoDic;
						break;
					case (int)MissionDefine.eMissionType.LIMITED:
						dict = workDataManager.missionData.missionLimitedInfoDic;
						break;
					default:
						break;
				}
				
				// Ids cached before the rebuild; a rebuilt mission whose id is missing from this
				// list gets isNew.
				List<int> idList = new List<int>();
				foreach (KeyValuePair<int, WorkMissionData.MissionInfoData> kvp in dict) {
					idList.Add(kvp.Value.id);
				}
				if (rewardData.missionType == (int)MissionDefine.eMissionType.NORMAL) {
					workDataManager.missionData.MissionNormalInfoDicClear();
				} else if (rewardData.missionType == (int)MissionDefine.eMissionType.LIMITED) {
					workDataManager.missionData.MissionLimitedInfoDicClear();
				}
				switch (rewardData.missionType) {
					case (int)MissionDefine.eMissionType.DAILY:
						workDataManager.missionData.MissionDailyInfoListClear();
						break;
					case (int)MissionDefine.eMissionType.WEEKLY:
						workDataManager.missionData.MissionWeeklyInfoListClear();
						break;
					case (int)MissionDefine.eMissionType.NORMAL:
						workDataManager.missionData.MissionNormalInfoDicClear();
						break;
					case (int)MissionDefine.eMissionType.LIMITED:
						workDataManager.missionData.MissionLimitedInfoDicClear();
						break;
					default:
						break;
				}
				// Each block carries a type, a limit, an optional navi id kept only for limited
				// blocks, and a detail array of missions.
				for (int i = 0; i < missionJson.Count; i++) {
					//１タイプ分のミッションリスト
					JsonData typeJsonData = missionJson[i];
					
					//ミッションリストの情報を取得
					int type = (int)typeJsonData["mission_type"];
					//ミッションリミット時間を取得
					int limit = (int)typeJsonData["limit"];
					
					if(typeJsonData.Keys.Contains( "navi" )) {
						//ナビキャラ情報を取得
						int naviid = (int)typeJsonData["navi"];
						//それがレア昇格ミッションだったら、ナビIDを保存する
						if (type == (int)MissionDefine.eMissionType.LIMITED) {
							workDataManager.missionData.naviId = naviid;
						}
					}
					
					//１タイプ分のミッションリスト
					JsonData missionListJsonData = typeJsonData["detail"];
						
					// ミッション情報件数分ループ
					for (int j = 0; j < missionListJsonData.Count; j++) {
						WorkMissionData.MissionInfoData missionInfo = new WorkMissionData.MissionInfoData();
							
						switch (type) {
							case (int)MissionDefine.eMissionType.DAILY:
								missionInfo.type = WorkMissionData.MissionInfoData.MissionType.Daily;
								break;
							case (int)MissionDefine.eMissionType.WEEKLY:
								missionInfo.type = WorkMissionData.MissionInfoData.MissionType.Weekly;
								break;
							case (int)MissionDefine.eMissionType.NORMAL:
								missionInfo.type = WorkMissionData.MissionInfoData.MissionType.Normal;
								break;
							case (int)MissionDefine.eMissionType.LIMITED:
								missionInfo.type = WorkMissionData.MissionInfoData.MissionType.Limited;
								break;
							default:
								break;
						}
							
						missionInfo.limit = limit;
							
						JsonData missionDetail = missionListJsonData[j];
								
						missionInfo.id = (int) missionDetail[ "mission_id" ];
						missionInfo.detailId = (int) missionDetail[ "mission_detail" ];
						missionInfo.clearNum = (int) missionDetail[ "clear_num" ];
						missionInfo.conditionValue = (int) missionDetail[ "condition_value" ];
						missionInfo.isReward = (int) missionDetail[ "is_reward" ];
						missionInfo.isClear = (int) missionDetail[ "is_clear" ];
						
						// reward_count tallies the missions with is_reward equal to 1 across all
						// returned blocks.
						if (missionInfo.isReward == 1)
						{
							reward_count++;
						}
						if(!idList.Contains(missionInfo.id)) {
							missionInfo.isNew = true;
						}
							
						workDataManager.missionData.AddMissionInfoList(missionInfo);
					}
				}
				
				// A tally of zero leaves the total as reduced by present_count above; otherwise
				// the tally replaces it. For example, three missions with is_reward 1 set the
				// total to 3.
				if (reward_count > 0) {
					workDataManager.missionData.allRewardCount = reward_count;
				}
			}
			
			WorkPresentData workPresent = SingletonMonoBehaviour<WorkDataManager>.instance.presentData;
			// Whatever remains of presentCount is added here. For example, present_count 5 with
			// two counted live entries and one story entry adds 2.
			workPresent.AddPresentNumber(presentCount);
			
			return result;
		}
		
	}

	/// <summary>
	/// Request body for the claim: mission_type is the type passed to SetParameter, and mission_ids
	/// holds the ids of the missions being claimed.
	/// </summary>
	public class MissionRewardExeTaskParam : BaseParam {
		public int mission_type;
		public int[] mission_ids;
	}

}
