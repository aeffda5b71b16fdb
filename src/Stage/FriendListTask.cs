/*
 * Rebuilds the friend list and related name-card state from the friend list response. After
 * base.Parse succeeds, Parse clears friendTempList and nameCardAllApply, adds one FriendTempData
 * per data.friend_list entry, and records friends with a created name card through AddApplyId or
 * AddExchangedId by exchange type. It then stores the friend count in the user data, saves the
 * current server time as the list view time, and flags nameCardAllApply as full when name_card_num
 * reaches name_card_max.
 */
using System.Linq;

using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage {

/// <summary>
/// フォンフレンド一覧取得処理.
/// </summary>
public class FriendListTask : BaseTask {
	// コンストラクタ.
	public FriendListTask() { type = ApiType.Type.FriendList; }

	// パース.
	protected override int Parse() {
		int codeResult = base.Parse();
		if (codeResult != (int)ErrorCodeManager.ErrorCode.SUCCESS) {
			return codeResult;
		}

		LitJson.JsonData jsonData = ResponseData["data"]["friend_list"];
		TempData tempData = SingletonMonoBehaviour<TempData>.instance;

		// フォンフレンド一覧をクリアする.
		tempData.friendTempList.Clear();
		tempData.nameCardAllApply.Clear();
		for (int i = 0; i < jsonData.Count; ++i) {
			TempData.FriendTempData tempFriendData = new TempData.FriendTempData();

			tempFriendData.viewer_id = jsonData[i]["user_info"]["viewer_id"].ToInt();
			tempFriendData.name = (string)jsonData[i]["user_info"]["name"];
			tempFriendData.lastLoginTime = System.DateTime.Parse((string)jsonData[i]["user_info"]["last_login_time"]);
			tempFriendData.userLevel = jsonData[i]["user_info"]["level"].ToInt();
			tempFriendData.userComment = (string)jsonData[i]["user_info"]["comment"];
			tempFriendData.createTime = System.DateTime.Parse((string)jsonData[i]["user_info"]["create_time"]);
			tempFriendData.producerRank = jsonData[i]["user_info"]["producer_rank"].ToInt();

			if(jsonData[i]["user_info"].Keys.Contains("emblem_id")) {
				tempFriendData.emblemId = jsonData[i]["user_info"]["emblem_id"].ToInt();
			}
			if(jsonData[i]["user_info"].Keys.Contains("emblem_ex_value")) {
				tempFriendData.emblemRank = jsonData[i]["user_info"]["emblem_ex_value"].ToInt();
			}

			tempFriendData.cardData = new WorkCardData.CardData();
			bool haveLeaderCard = tempFriendData.cardData.SetCardId(jsonData[i]["leader_card_info"]["card_id"].ToInt());
			NetworkUtil.SetPotentialWorkCardData(jsonData[i], tempFriendData.cardData);
			// Unlike the other friend-list parsers, the leader card's exp is read here and its
			// level is not.
			tempFriendData.cardData.exp = jsonData[i]["leader_card_info"]["exp"].ToInt();
			tempFriendData.cardData.step = jsonData[i]["leader_card_info"]["step"].ToInt();
			tempFriendData.cardData.love = jsonData[i]["leader_card_info"]["love"].ToInt();
			tempFriendData.cardData.SetLiveSkillLevel(jsonData[i]["leader_card_info"]["skill_level"].ToInt());

			tempFriendData.prp = jsonData[i]["prp"].ToInt();
			// friend_time is turned into text with ToString before DateTime.Parse, which throws
			// FormatException if that text is not a date.
			tempFriendData.friendTime = System.DateTime.Parse(jsonData[i]["friend_time"].ToString());

			tempData.friendTempList.Add(tempFriendData);

			// name_card_status_info is optional; friends without it, or with created_flag other
			// than 1, add nothing to nameCardAllApply.
			if (jsonData[i].Keys.Contains("name_card_status_info")) {
				TempData.NameCardAllApply applyData = tempData.nameCardAllApply;

				LitJson.JsonData nameCardStatusData = jsonData[i]["name_card_status_info"];
				if (nameCardStatusData["created_flag"].ToInt() == 1) {
					int typeInt = nameCardStatusData["exchange_type"].ToInt();
					NameCardDefine.eExchangeType exchType = (NameCardDefine.eExchangeType)typeInt;
					// Apply records the friend as an applicant; both auto-approval types record
					// the friend as already exchanged; any other exchange type is ignored.
					switch (exchType) {
						case NameCardDefine.eExchangeType.Apply:
							applyData.AddApplyId(tempFriendData.viewer_id);
							break;

						case NameCardDefine.eExchangeType.AutoApproval:
						case NameCardDefine.eExchangeType.AutoApprovalFriend:
							applyData.AddExchangedId(tempFriendData.viewer_id);
							break;
					}
				}
			}
		}

		// friendNum equals the number of entries in this response, e.g. 12 entries set it to 12.
		SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.friendNum = jsonData.Count;
		// FriendTopTask.SetParameter later reads friendViewTime from this same friendListSaveData.
		SingletonMonoBehaviour<LocalData>.instance.friendListSaveData.SaveFriendListViewTime(TimeUtil.GetServerTimeStamp());

		int nameCardNum = 0;
		if (ResponseData["data"].Keys.Contains("name_card_num")) {
			nameCardNum = ResponseData["data"]["name_card_num"].ToInt();
		}

		int nameCardMax = 0;
		if (ResponseData["data"].Keys.Contains("name_card_max")) {
			nameCardMax = ResponseData["data"]["name_card_max"].ToInt();
		}

		// Missing keys count as 0, so with both absent 0 >= 0 sets the flag; with num 5 and max 10
		// it is left untouched. This code only ever sets the flag to true, never to false.
		if (nameCardNum >= nameCardMax) {
			tempData.nameCardAllApply._isMaxNum = true;
		}

		return codeResult;
	}
}
}
