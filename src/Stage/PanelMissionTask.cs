/*
 * Claims a panel mission campaign reward and turns the response into a queue of UI steps in the
 * shared panel mission data. The constructor fixes the campaign ID in Params. Parse first settles
 * any steps still queued from an earlier call, then pushes a lock step, a rap tab change, one
 * panel animation per mission and the reward popups. It finishes with either a next-rap request
 * or, when there is no next rap, an optional all-complete step and an unlock step.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace Stage
{
	public class PanelMissionTaskParameter : BaseParam
	{
		public int campaign_id;
	}

	public sealed class PanelMissionTask : BaseTask
	{
		public PanelMissionTask(int campaignID)
		{
			type = ApiType.Type.PanelMissionGetReward;
			PanelMissionTaskParameter param = new PanelMissionTaskParameter();
			param.campaign_id = campaignID;
			Params = param;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != 1)
				return ret;

			var pm_data = SingletonMonoBehaviour<WorkDataManager>.instance.panelMissionData;
			// Runs before the new steps are pushed so leftover steps from a previous response do
			// not mix with this one's.
			OldTaskProcess();

			var data = ResponseData["data"];
			// match
			delIsExist IsExist = (key) => { return data.Keys.Contains(key); };
			
			// [ユーザ操作不可]設定
			pm_data.PushTask(0, 0, WorkPanelMissionData.Task.eTask.UI_LOCK);
			// 異なるキャンペーンに行ってもいいように
			if (IsExist("campaign_id"))
				pm_data.selectedCampaign = data["campaign_id"].ToInt();
			// selectedCampaign may have just been replaced by the response's campaign_id, so this
			// lookup follows the server's choice.
			var campaign = pm_data.GetCampaign((int)pm_data.selectedCampaign);
			// 今どの段位がopen状態にあるか
			if (IsExist("rap"))
			{
				int rap = data["rap"].ToInt();
				campaign.SetCurrentRap(rap, WorkPanelMissionData.eState.OPEN);
				pm_data.PushTask(rap, 0, WorkPanelMissionData.Task.eTask.TAB_CHANGE);
			}
			// ミッション
			if (IsExist("mission_list"))
			{
				var mission_list = data["mission_list"];
				for (int i = 0; i < mission_list.Count; ++i)
					pm_data.PushTask((int)campaign.curRap, 
						mission_list[i].ToInt(),
						WorkPanelMissionData.Task.eTask.PANEL_ANI);
				// A single reward popup is queued after all panel animations, even when
				// mission_list is empty.
				pm_data.PushTask((int)campaign.curRap, 0,
					WorkPanelMissionData.Task.eTask.MISSION_REWARD_POPUP);
			}
			// 段位報酬
			if (IsExist("comp"))
			{
				pm_data.PushTask((int)campaign.curRap, 0, WorkPanelMissionData.Task.eTask.SEAT_ANI);
				pm_data.PushTask((int)campaign.curRap, 0, WorkPanelMissionData.Task.eTask.RAP_REWARD_POPUP);
                MasterPanelMissionCompReward.PanelMissionCompReward compReward;
                // The live to open is read from the completion reward row for this campaign and
                // current rap, using its first reward ID and amount.
                compReward = SingletonMonoBehaviour<MasterDataManager>.instance.masterPanelMissionCompReward.GetWithCampaignIdAndRap(campaign.id, (int)campaign.curRap);
                WorkLiveData workLiveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData;
                workLiveData.SetOpenLiveData((int)compReward.reward_1, (int)compReward.reward_num_1);
            }
			if (IsExist("present_count"))
			{
				var presentData = SingletonMonoBehaviour<WorkDataManager>.instance.presentData;
				presentData.AddPresentNumber(data["present_count"].ToInt());
			}
			if (IsExist("user_live_list"))
			{
				// ライブクリア記録
			}
			// 最終段位 or 解放条件未達成の場合null来る
			if (IsExist("next_rap"))
				pm_data.PushTask(data["next_rap"].ToInt(), 0, WorkPanelMissionData.Task.eTask.REQ_NEXT); // 次がある

			else
			{
				// With no next rap the UI unlock is queued here; when a next rap exists, this call
				// pushes no unlock.
				if (IsExist("all_comp"))
					pm_data.PushTask((int)campaign.curRap, 0, WorkPanelMissionData.Task.eTask.ALL_COMP);
				pm_data.PushTask(0, 0, WorkPanelMissionData.Task.eTask.UI_UNLOCK);
			}

			return ret;
		}
		// 古いの処理
		private void OldTaskProcess()
		{
			// Drains every queued step and applies only its final state: a panel animation marks
			// its mission DONE, a seat animation reopens its rap and marks that rap DONE, and an
			// all-complete marks the current rap DONE. Any other step is dropped without effect.
			var pm_data = SingletonMonoBehaviour<WorkDataManager>.instance.panelMissionData;
			var campaign = pm_data.GetCampaign((int)pm_data.selectedCampaign);
			while ((bool)pm_data.isExistTask)
			{
				var task = pm_data.PopTask();
				var ms = pm_data.GetMission((int)task.mission_id);
				switch (task.task)
				{
					case WorkPanelMissionData.Task.eTask.PANEL_ANI:
						ms.state = WorkPanelMissionData.eState.DONE;
						break;
					case WorkPanelMissionData.Task.eTask.SEAT_ANI:
						campaign.SetCurrentRap((int)task.rap, WorkPanelMissionData.eState.OPEN);
						campaign[(int)task.rap].state = WorkPanelMissionData.eState.DONE;
						break;
					case WorkPanelMissionData.Task.eTask.ALL_COMP:
						campaign.SetCurrentRap((int)task.rap, WorkPanelMissionData.eState.DONE);
						break;
					default:
						break;
				}
			}
		}
		private delegate bool delIsExist(string key);
	}
}
