/*
 * Rebuilds the cached mission lists from the mission load response. When mission_list is present,
 * all five collections (daily, weekly, normal, limited and limit-time) are cleared. Every detail
 * entry of every type block then becomes a MissionInfoData carrying its block's type and limit and
 * is passed to AddMissionInfoList. The navi id is kept only from a limited block, and the overall
 * reward count is read only inside the same branch. Without mission_list, the cached missions are
 * left as they were.
 */
using System;
using UnityEngine;
using LitJson;

namespace Stage {
	public class MissionLoadTask : BaseTask {

		public MissionLoadTask() {
			type = ApiType.Type.MissionLoad;
		}
		/// <summary>
		/// レスポンスデータをパースする
		/// </summary>
		protected override int Parse() {
			int result = base.Parse ();
			if (result != 1) {
				return result;
			}
			
			// ミッションリストが存在したら
			if (ResponseData[ "data" ].Keys.Contains( "mission_list" )) {
				JsonData missionJson = ResponseData["data"]["mission_list"];
				WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
				// Clearing first means missions the server no longer returns vanish instead of
				// lingering beside the new ones.
				workDataManager.missionData.MissionDailyInfoListClear();
				workDataManager.missionData.MissionWeeklyInfoListClear();
				workDataManager.missionData.MissionNormalInfoDicClear();
				workDataManager.missionData.MissionLimitedInfoDicClear();
				workDataManager.missionData.MissionLimitTimeDicClear();
				// Each element of mission_list is one mission type block with a shared limit, an
				// optional navi id and a detail array of missions.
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

						// A mission_type matching none of the four cases leaves missionInfo.type
						// at its default value.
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
						
						// Every mission in a block takes that block's limit value.
						missionInfo.limit = limit;

						JsonData missionDetail = missionListJsonData[j];
							
						missionInfo.id = (int) missionDetail[ "mission_id" ];
						missionInfo.detailId = (int) missionDetail[ "mission_detail" ];
						missionInfo.clearNum = (int) missionDetail[ "clear_num" ];
						missionInfo.conditionValue = (int) missionDetail[ "condition_value" ];
						missionInfo.isReward = (int) missionDetail[ "is_reward" ];
						missionInfo.isClear = (int) missionDetail[ "is_clear" ];

						workDataManager.missionData.AddMissionInfoList(missionInfo);
					}
				}
				if (ResponseData["data"].Keys.Contains( "all_reward_count" )) {
					workDataManager.missionData.allRewardCount = ResponseData["data"]["all_reward_count"].ToInt();
				}
			}
			
			return result;
		}
	}
}
