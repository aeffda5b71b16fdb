/*
 * Looks up one user by id and stores the result as TempData.selectFriendTemp. Unlike the other
 * friend tasks, Parse takes the result code straight from data_headers.result_code instead of
 * calling base.Parse, then reads only the first entry of data.friend_list, filling user info,
 * leader card and that user's relation to the player. Each successful parse replaces
 * selectFriendTemp with a new object, so references taken from the previous one keep the old data.
 */
namespace Stage {
	/// <summary>
	/// ダイレクトフレンド検索処理.
	/// </summary>
	public class FriendSearchByIdTask : BaseTask {
		// パラメータ.
		public class FriendSearchByIdTaskParam : BaseParam {
			public int friend_id;
		}

		// コンストラクタ.
		public FriendSearchByIdTask() { type = ApiType.Type.FriendSearchFromId; }

		// パラメータセット.
		public void SetParameter(int friend_id) {
			FriendSearchByIdTaskParam param = new FriendSearchByIdTaskParam();
			param.friend_id = friend_id;
			Params = param;
		}

		// パース.
		protected override int Parse() {
			// The code comes from data_headers.result_code through an explicit int conversion; any
			// non-SUCCESS value returns before data is read.
			int codeResult = (int)ResponseData["data_headers"]["result_code"];
			if(codeResult != (int)ErrorCodeManager.ErrorCode.SUCCESS)
			{
				return codeResult;
			}

			// Only jsonData[0] is used, so the response must hold at least one entry; any further
			// entries are ignored.
			LitJson.JsonData jsonData = ResponseData["data"]["friend_list"];

			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp = new TempData.FriendTempData();
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.viewer_id = jsonData[0]["user_info"]["viewer_id"].ToInt();
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.name = (string)jsonData[0]["user_info"]["name"];
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.lastLoginTime = System.DateTime.Parse((string)jsonData[0]["user_info"]["last_login_time"]);
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.userLevel = jsonData[0]["user_info"]["level"].ToInt();
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.userComment = (string)jsonData[0]["user_info"]["comment"];
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.createTime = System.DateTime.Parse((string)jsonData[0]["user_info"]["create_time"]);
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.producerRank = jsonData[0]["user_info"]["producer_rank"].ToInt();

			// The emblem keys are optional; missing ones leave the defaults of the new
			// FriendTempData.
			if(jsonData[0]["user_info"].Keys.Contains("emblem_id")) {
				SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.emblemId = jsonData[0]["user_info"]["emblem_id"].ToInt();
			}
			if(jsonData[0]["user_info"].Keys.Contains("emblem_ex_value")) {
				SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.emblemRank = jsonData[0]["user_info"]["emblem_ex_value"].ToInt();
			}

			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.cardData = new WorkCardData.CardData();
			bool haveLeaderCard = SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.cardData.SetCardId(jsonData[0]["leader_card_info"]["card_id"].ToInt());
			NetworkUtil.SetPotentialWorkCardData(jsonData[0], SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.cardData);
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.cardData.step = jsonData[0]["leader_card_info"]["step"].ToInt();
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.cardData.love = jsonData[0]["leader_card_info"]["love"].ToInt();
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.cardData.SetLiveSkillLevel(jsonData[0]["leader_card_info"]["skill_level"].ToInt());
			SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.cardData.level = jsonData[0]["leader_card_info"]["level"].ToInt();

			// friend_type is matched against the five eFriendType values by their integer, e.g. a
			// value equal to (int)eFriendType.Friend sets Friend. A value matching none of them
			// leaves friendType as the new FriendTempData set it.
			switch(jsonData[0]["friend_type"].ToInt())
			{
				case (int)TempData.FriendTempData.eFriendType.Unconnected:		// フレンドではない.
					{
						SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.friendType = TempData.FriendTempData.eFriendType.Unconnected;
						break;
					}

				case (int)TempData.FriendTempData.eFriendType.Friend:			// フレンド.
					{
						SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.friendType = TempData.FriendTempData.eFriendType.Friend;
						break;
					}

				case (int)TempData.FriendTempData.eFriendType.Applying:			// 申請中.
					{
						SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.friendType = TempData.FriendTempData.eFriendType.Applying;
						break;
					}

				case (int)TempData.FriendTempData.eFriendType.ApprovalPending:	// 承認待ち.
					{
						SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.friendType = TempData.FriendTempData.eFriendType.ApprovalPending;
						break;
					}

				case (int)TempData.FriendTempData.eFriendType.Myself:			// 自分自身.
					{
						SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.friendType = TempData.FriendTempData.eFriendType.Myself;
						break;
					}
			}

			return codeResult;
		}
	}
}
