/*
 * Turns the approval-request list response into FriendTempData entries in the shared TempData
 * singleton. After base.Parse reports success, Parse empties friendTempList, records the number of
 * pending requests and appends one entry per element of data.friend_list, filling user info, the
 * leader card, prp and the request time. friendTempList is also cleared and refilled by the
 * comment list, friend list and search tasks, so its contents reflect whichever of these parsed
 * last.
 */
namespace Stage {
	/// <summary>
	/// フォンフレンド承認依頼一覧取得処理.
	/// </summary>
	public class FriendApprovalListTask : BaseTask {
		// コンストラクタ.
		public FriendApprovalListTask() { type = ApiType.Type.FriendApprovalList; }

		// パース.
		protected override int Parse() {
			// Any code other than SUCCESS is returned before the response data is read, so
			// TempData stays as it was.
			int codeResult = base.Parse();
			if (codeResult != (int)ErrorCodeManager.ErrorCode.SUCCESS) {
				return codeResult;
			}

			LitJson.JsonData jsonData = ResponseData["data"]["friend_list"];

			// フォンフレンド送信者一覧をクリアする.
			SingletonMonoBehaviour<TempData>.instance.friendTempList.Clear();

			// 承認依頼中件数をセット.
			SingletonMonoBehaviour<TempData>.instance.friendTopTemp.approvalPendingCount = jsonData.Count;

			// フォンフレンド送信者情報を生成.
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

				// emblem_id and emblem_ex_value are optional; when absent the fields keep the
				// values a new FriendTempData starts with.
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

				tempData.prp = jsonData[i]["prp"].ToInt();
				// DateTime.Parse throws FormatException if apply_time is not a parsable date
				// string.
				tempData.applyTime = System.DateTime.Parse((string)jsonData[i]["apply_time"]);
				
				SingletonMonoBehaviour<TempData>.instance.friendTempList.Add(tempData);
			}

			return codeResult;
		}
	}
}
