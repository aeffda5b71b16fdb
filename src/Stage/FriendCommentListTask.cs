/*
 * Loads the friend comment data from one response into two TempData lists. Parse first checks
 * base.Parse, then clears and rebuilds friendTempList from data.sender_list and
 * friendMessageTempList from data.message_list. The two lists are filled independently; nothing
 * here links a message to its sender except the ids each message carries.
 */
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

			// Both arrays are looked up before either list is cleared, so the lists are only
			// emptied once both lookups have returned.
			LitJson.JsonData senderList = ResponseData["data"]["sender_list"];
			LitJson.JsonData messageList = ResponseData["data"]["message_list"];

			// フォンフレンド送信者一覧をクリアする.
			SingletonMonoBehaviour<TempData>.instance.friendTempList.Clear();
			// Each sender becomes one FriendTempData built the same way as in the approval list
			// task but without prp or apply time; an empty sender_list leaves friendTempList
			// empty.
			for (int i = 0; i < senderList.Count; ++i)
			{
				TempData.FriendTempData tempData = new TempData.FriendTempData();

				tempData.viewer_id = senderList[i]["user_info"]["viewer_id"].ToInt();
				tempData.name = (string)senderList[i]["user_info"]["name"];
				tempData.lastLoginTime = System.DateTime.Parse((string)senderList[i]["user_info"]["last_login_time"]);
				tempData.userLevel = senderList[i]["user_info"]["level"].ToInt();
				tempData.userComment = (string)senderList[i]["user_info"]["comment"];
				tempData.createTime = System.DateTime.Parse((string)senderList[i]["user_info"]["create_time"]);
				tempData.producerRank = senderList[i]["user_info"]["producer_rank"].ToInt();

				// The emblem keys are optional; when missing the fields keep the defaults of a new
				// FriendTempData.
				if(senderList[i]["user_info"].Keys.Contains("emblem_id")) {
					tempData.emblemId = senderList[i]["user_info"]["emblem_id"].ToInt();
				}
				if(senderList[i]["user_info"].Keys.Contains("emblem_ex_value")) {
					tempData.emblemRank = senderList[i]["user_info"]["emblem_ex_value"].ToInt();
				}

				tempData.cardData = new WorkCardData.CardData();
				bool haveLeaderCard = tempData.cardData.SetCardId(senderList[i]["leader_card_info"]["card_id"].ToInt());
				NetworkUtil.SetPotentialWorkCardData(senderList[i], tempData.cardData);
				tempData.cardData.step = senderList[i]["leader_card_info"]["step"].ToInt();
				tempData.cardData.love = senderList[i]["leader_card_info"]["love"].ToInt();
				tempData.cardData.SetLiveSkillLevel(senderList[i]["leader_card_info"]["skill_level"].ToInt());
				tempData.cardData.level = senderList[i]["leader_card_info"]["level"].ToInt();

				SingletonMonoBehaviour<TempData>.instance.friendTempList.Add(tempData);
			}

			// フォンフレンドメッセージ一覧をクリアする.
			SingletonMonoBehaviour<TempData>.instance.friendMessageTempList.Clear();
			for (int i = 0; i < messageList.Count; ++i)
			{
				TempData.FriendMessageTempData tempData = new TempData.FriendMessageTempData();

				// Each message keeps its mail id, the viewer_id and send_id values and a numeric
				// state as sent; both times go through DateTime.Parse, which throws
				// FormatException on an unparsable string.
				tempData.mail_id = messageList[i]["mail_id"].ToInt();
				tempData.viewerId = messageList[i]["viewer_id"].ToInt();
				tempData.sendId = messageList[i]["send_id"].ToInt();
				tempData.message = (string)messageList[i]["message"];
				tempData.state = messageList[i]["state"].ToInt();
				tempData.createTime = System.DateTime.Parse((string)messageList[i]["create_time"]);
				tempData.updateTime = System.DateTime.Parse((string)messageList[i]["update_time"]);

				SingletonMonoBehaviour<TempData>.instance.friendMessageTempList.Add(tempData);
			}
			
			return codeResult;
		}
	}
}
