namespace Stage {
	/// <summary>
	/// フォンフレンドコメント一覧取得処理.
	/// </summary>
	public class FriendCommentListTask : BaseTask {
		// コンストラクタ.
		public FriendCommentListTask() { type = ApiType.Type.FriendCommentList; }

		// パース.
		protected override int Parse() {
			int codeResult = base.Parse();
			if (codeResult != (int)ErrorCodeManager.ErrorCode.SUCCESS) {
				return codeResult;
			}

			// Senders and messages are two separate arrays, and the code does not join them by
			// index.
			LitJson.JsonData jsonData1 = ResponseData["data"]["sender_list"];
			LitJson.JsonData jsonData2 = ResponseData["data"]["message_list"];

			// フォンフレンド送信者一覧をクリアする.
			SingletonMonoBehaviour<TempData>.instance.friendTempList.Clear();
			for (int i = 0; i < jsonData1.Count; ++i)
			{
				TempData.FriendTempData tempData = new TempData.FriendTempData();

				tempData.viewer_id = jsonData1[i]["user_info"]["viewer_id"].ToInt();
				tempData.name = (string)jsonData1[i]["user_info"]["name"];
				tempData.lastLoginTime = System.DateTime.Parse((string)jsonData1[i]["user_info"]["last_login_time"]);
				tempData.userLevel = jsonData1[i]["user_info"]["level"].ToInt();
				tempData.userComment = (string)jsonData1[i]["user_info"]["comment"];
				tempData.createTime = System.DateTime.Parse((string)jsonData1[i]["user_info"]["create_time"]);
				tempData.producerRank = jsonData1[i]["user_info"]["producer_rank"].ToInt();

				if(jsonData1[i]["user_info"].Keys.Contains("emblem_id")) {
					tempData.emblemId = jsonData1[i]["user_info"]["emblem_id"].ToInt();
				}
				if(jsonData1[i]["user_info"].Keys.Contains("emblem_ex_value")) {
					tempData.emblemRank = jsonData1[i]["user_info"]["emblem_ex_value"].ToInt();
				}

				tempData.cardData = new WorkCardData.CardData();
				// Leader card data has no exp field here, unlike the friend list handler, so exp
				// keeps its default.
				bool haveLeaderCard = tempData.cardData.SetCardId(jsonData1[i]["leader_card_info"]["card_id"].ToInt());
				NetworkUtil.SetPotentialWorkCardData(jsonData1[i], tempData.cardData);
				tempData.cardData.step = jsonData1[i]["leader_card_info"]["step"].ToInt();
				tempData.cardData.love = jsonData1[i]["leader_card_info"]["love"].ToInt();
				tempData.cardData.SetLiveSkillLevel(jsonData1[i]["leader_card_info"]["skill_level"].ToInt());
				tempData.cardData.level = jsonData1[i]["leader_card_info"]["level"].ToInt();

				SingletonMonoBehaviour<TempData>.instance.friendTempList.Add(tempData);
			}

			// フォンフレンドメッセージ一覧をクリアする.
			SingletonMonoBehaviour<TempData>.instance.friendMessageTempList.Clear();
			for (int i = 0; i < jsonData2.Count; ++i)
			{
				TempData.FriendMessageTempData tempData = new TempData.FriendMessageTempData();

				tempData.mail_id = jsonData2[i]["mail_id"].ToInt();
				// viewer_id and send_id are stored as given; nothing here checks which of them
				// belongs to the local player.
				tempData.viewerId = jsonData2[i]["viewer_id"].ToInt();
				tempData.sendId = jsonData2[i]["send_id"].ToInt();
				tempData.message = (string)jsonData2[i]["message"];
				tempData.state = jsonData2[i]["state"].ToInt();
				// Both timestamps are strings parsed with DateTime.Parse and use the device's
				// culture settings.
				tempData.createTime = System.DateTime.Parse((string)jsonData2[i]["create_time"]);
				tempData.updateTime = System.DateTime.Parse((string)jsonData2[i]["update_time"]);

				SingletonMonoBehaviour<TempData>.instance.friendMessageTempList.Add(tempData);
			}
			
			return codeResult;
		}
	}
}
