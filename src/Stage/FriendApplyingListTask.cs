/*
 * Fetches the pending friend applications and rebuilds the shared friend temp list from them, one
 * entry per application. Each entry holds the applicant's profile, leader card and application
 * time. The list is cleared before it is filled, so it holds only the latest response.
 */
using LitJson;
using System;
namespace Stage
{
	public class FriendApplyingListTask : BaseTask
	{
		public FriendApplyingListTask()
		{
			this.type = ApiType.Type.FriendApplyingList;
		}
		protected override int Parse()
		{
			int num = base.Parse();
			if (num != 1)
			{
				return num;
			}
			JsonData friendList = this.ResponseData["data"]["friend_list"];
			// The list is cleared only after a successful result, so a failed call leaves the
			// previous list in place.
			SingletonMonoBehaviour<TempData>.instance.friendTempList.Clear();
			for (int i = 0; i < friendList.Count; i++)
			{
				TempData.FriendTempData friendTempData = new TempData.FriendTempData();
				friendTempData.viewer_id = friendList[i]["user_info"]["viewer_id"].ToInt();
				friendTempData.name = (string)friendList[i]["user_info"]["name"];
				// The timestamps go through DateTime.Parse, so the strings must be in a format it
				// accepts.
				friendTempData.lastLoginTime = DateTime.Parse((string)friendList[i]["user_info"]["last_login_time"]);
				friendTempData.userLevel = friendList[i]["user_info"]["level"].ToInt();
				friendTempData.userComment = (string)friendList[i]["user_info"]["comment"];
				friendTempData.createTime = DateTime.Parse((string)friendList[i]["user_info"]["create_time"]);
				friendTempData.producerRank = friendList[i]["user_info"]["producer_rank"].ToInt();
				// Emblem fields are optional; when they are absent the entry keeps its default
				// values.
				if (friendList[i]["user_info"].Keys.Contains("emblem_id"))
				{
					friendTempData.emblemId = friendList[i]["user_info"]["emblem_id"].ToInt();
				}
				if (friendList[i]["user_info"].Keys.Contains("emblem_ex_value"))
				{
					friendTempData.emblemRank = friendList[i]["user_info"]["emblem_ex_value"].ToInt();
				}
				friendTempData.cardData = new WorkCardData.CardData();
				friendTempData.cardData.SetCardId(friendList[i]["leader_card_info"]["card_id"].ToInt());
				// SetPotentialWorkCardData receives the whole list entry, not only
				// leader_card_info, and runs after the card id is set.
				NetworkUtil.SetPotentialWorkCardData(friendList[i], friendTempData.cardData, 0);
				friendTempData.cardData.step = friendList[i]["leader_card_info"]["step"].ToInt();
				friendTempData.cardData.love = friendList[i]["leader_card_info"]["love"].ToInt();
				friendTempData.cardData.SetLiveSkillLevel(friendList[i]["leader_card_info"]["skill_level"].ToInt());
				friendTempData.cardData.level = friendList[i]["leader_card_info"]["level"].ToInt();
				friendTempData.prp = friendList[i]["prp"].ToInt();
				friendTempData.applyTime = DateTime.Parse((string)friendList[i]["apply_time"]);
				SingletonMonoBehaviour<TempData>.instance.friendTempList.Add(friendTempData);
			}
			return num;
		}
	}
}
