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
		/// user_chara_potential holds one entry a card slot, keyed by slot ("0" is the leader),
		/// with param_1..param_4 as vocal, dance, visual, life (as Load's user_chara_potential).
		/// A slot without an entry gets 0 in every potential, so the card never counts as the
		/// player's own.
		/// </summary>
		public static void SetPotentialWorkCardData(JsonData json, WorkCardData.CardData cardData, int index = 0)
		{
			int vocal = 0;
			int dance = 0;
			int visual = 0;
			int life = 0;
			string key = index.ToString();
			if (json.Keys.Contains("user_chara_potential") && json["user_chara_potential"].Keys.Contains(key))
			{
				JsonData potential = json["user_chara_potential"][key];
				vocal = (int)potential["param_1"];
				dance = (int)potential["param_2"];
				visual = (int)potential["param_3"];
				life = (int)potential["param_4"];
			}
			cardData.SetPotential(GameDefine.ePotentialType.Vocal, vocal);
			cardData.SetPotential(GameDefine.ePotentialType.Dance, dance);
			cardData.SetPotential(GameDefine.ePotentialType.Visual, visual);
			cardData.SetPotential(GameDefine.ePotentialType.Life, life);
		}

		/// <summary>
		/// A reply's cleared_missions lists the missions the request completed; when there is
		/// one, the screens show the mission-cleared notice (TempData.missionTempData).
		/// </summary>
		public static void SetMissionClearedData(JsonData clearList)
		{
			if (clearList != null && clearList.Count > 0)
			{
				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = true;
			}
		}
	}
}
