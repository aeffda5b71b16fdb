/*
 * Fills friendTempList with friend search results. After base.Parse succeeds, Parse clears the
 * list and adds one FriendTempData per entry of data.friend_list, with user info and leader card
 * but no prp or request time. The list is shared with the approval list, comment list and friend
 * list tasks, so a search overwrites whatever they stored.
 */
namespace Stage {
	/// <summary>
	/// フォンフレンド検索処理.
	/// </summary>
	public class FriendSearchTask : BaseTask {
		// コンストラクタ.
		public FriendSearchTask() { type = ApiType.Type.FriendSearch; }
		
		// パース.
		protected override int Parse() {
			int codeResult = base.Parse();
			if (codeResult != (int)ErrorCodeManager.ErrorCode.SUCCESS) {
				return codeResult;
			}

			// An empty friend_list leaves friendTempList empty after the Clear below.
			LitJson.JsonData jsonData = ResponseData["data"]["friend_list"];

			// フォンフレンド一覧をクリアする.
			SingletonMonoBehaviour<TempData>.instance.friendTempList.Clear();
			for (int i = 0; i < jsonData.Count; ++i)
			{
				TempData.FriendTempData tempData = new TempData.FriendTempData();

				tempData.viewer_id = jsonData[i]["user_info"]["viewer_id"].ToInt();
				tempData.name = (string)jsonData[i]["user_info"]["name"];
				tempData.lastLoginTime = System.DateTime.Parse((string)jsonData[i]["user_info"]["last_login_time"]);
				tempData.userLevel = jsonData[i]["user_info"]["level"].ToInt();
				tempData.userComment = (string)jsonData[i]["user_info"]["comment"];
				tempData.createTime = System.DateTime.Parse((string)jsonData[i]["user_info"]["create_time"]);
				tempData.producerRank = jsonData[i]["user_info"]["producer_rank"].ToInt();

				// Emblem keys are optional and keep the new entry's defaults when absent.
				if(jsonData[i]["user_info"].Keys.Contains("emblem_id")) {
					tempData.emblemId = jsonData[i]["user_info"]["emblem_id"].ToInt();
				}
				if(jsonData[i]["user_info"].Keys.Contains("emblem_ex_value")) {
					tempData.emblemRank = jsonData[i]["user_info"]["emblem_ex_value"].ToInt();
				}

				tempData.cardData = new WorkCardData.CardData();
				bool haveLeaderCard = tempData.cardData.SetCardId(jsonData[i]["leader_card_info"]["card_id"].ToInt());
				NetworkUtil.SetPotentialWorkCardData(jsonData[i], tempData.cardData);
				tempData.cardData.step = jsonData[i]["leader_card_info"]["step"].ToInt();
				tempData.cardData.love = jsonData[i]["leader_card_info"]["love"].ToInt();
				tempData.cardData.SetLiveSkillLevel(jsonData[i]["leader_card_info"]["skill_level"].ToInt());
				tempData.cardData.level = jsonData[i]["leader_card_info"]["level"].ToInt();

				SingletonMonoBehaviour<TempData>.instance.friendTempList.Add(tempData);
			}
			return codeResult;
		}
	}
}
