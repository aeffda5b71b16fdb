using Cute;
using LitJson;

namespace Stage
{
	/// <summary>
	/// The servers the game starts with, and reply pieces that several tasks read alike.
	/// </summary>
	public static class NetworkUtil
	{
		public static CustomPreference.eSchemeType GetSchemeType()
		{
			return CustomPreference.eSchemeType.Http;
		}

		/// <summary>The address set in CustomPreference (this machine unless set otherwise).</summary>
		public static string GetApplicationServerUrl()
		{
			return CustomPreference.GetApplicationServerAddress();
		}

		public static string GetResourceServerUrl()
		{
			return CustomPreference.GetResourceServerAddress();
		}

		/// <summary>
		/// Sets another player's card potentials from the user block json, whose
		/// user_chara_potential lists the potentials of the player's idols, one entry an idol:
		/// chara_id, then param_1..param_4 as vocal, dance, visual, life (as Load's
		/// user_chara_potential). The card takes the entry of its own idol, whatever its slot
		/// (index); an idol without an entry gets 0 in every potential, so the card never counts as
		/// the player's own.
		/// </summary>
		public static void SetPotentialWorkCardData(JsonData json, WorkCardData.CardData cardData, int index = 0)
		{
			int vocal = 0;
			int dance = 0;
			int visual = 0;
			int life = 0;
			if (json.Keys.Contains("user_chara_potential"))
			{
				JsonData potentialList = json["user_chara_potential"];
				for (int i = 0, count = potentialList.Count; i < count; ++i)
				{
					JsonData potential = potentialList[i];
					if (potential["chara_id"].ToInt() == (int)cardData.GetCharaId())
					{
						vocal = potential["param_1"].ToInt();
						dance = potential["param_2"].ToInt();
						visual = potential["param_3"].ToInt();
						life = potential["param_4"].ToInt();
					}
				}
			}
			cardData.SetPotential(GameDefine.ePotentialType.Vocal, vocal);
			cardData.SetPotential(GameDefine.ePotentialType.Dance, dance);
			cardData.SetPotential(GameDefine.ePotentialType.Visual, visual);
			cardData.SetPotential(GameDefine.ePotentialType.Life, life);
		}

		/// <summary>
		/// A reply's cleared_missions lists the missions the request completed, each with its
		/// reward (mission_type, mission_id, reward_type, reward_id, reward_num, as
		/// MissionRewardExeTask reads them). They go to WorkMissionData.rewardList, where the
		/// mission-cleared notice that the screens open (TempData.missionTempData) reads them;
		/// rewards not yet shown stay and the new ones join them.
		/// </summary>
		public static void SetMissionClearedData(JsonData clearList)
		{
			if (clearList != null && clearList.Count > 0)
			{
				WorkMissionData workMission = SingletonMonoBehaviour<WorkDataManager>.instance.missionData;
				if (!SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear)
				{
					workMission.ClearRewardList();
				}
				for (int i = 0; i < clearList.Count; i++)
				{
					JsonData data = clearList[i];
					WorkMissionReward rewardData = new WorkMissionReward();
					rewardData.missionType = data["mission_type"].ToInt();
					rewardData.missionId = data["mission_id"].ToInt();
					rewardData.individualMissionId = data["mission_id"].ToInt();
					rewardData.rewardType = data["reward_type"].ToInt();
					rewardData.rewardId = data["reward_id"].ToInt();
					rewardData.rewardNum = data["reward_num"].ToInt();
					workMission.AddRewardInfoList(rewardData);
				}
				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = true;
			}
		}
	}
}
