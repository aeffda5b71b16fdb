/*
 * Fetches the counts for the friend top screen. SetParameter sends the saved friend list view
 * time, which FriendListTask updates, and Parse writes the new friend, pending approval and
 * comment counts into the existing TempData.friendTopTemp.
 */
namespace Stage {
	/// <summary>
	/// フレンドトップ処理.
	/// </summary>
	public class FriendTopTask : BaseTask {
		// パラメータ.
		public class FriendTopTaskParam : BaseParam {
			public long friend_view_time;
		}

		// コンストラクタ.
		public FriendTopTask() { type = ApiType.Type.FriendTop; }

		// パラメータセット.
		public void SetParameter() {
			FriendTopTaskParam param = new FriendTopTaskParam();
			param.friend_view_time = (long)SingletonMonoBehaviour<LocalData>.instance.friendListSaveData.friendViewTime;
			Params = param;
		}

		// パース.
		protected override int Parse() {
			int codeResult = base.Parse();
			if (codeResult != (int)ErrorCodeManager.ErrorCode.SUCCESS) {
				return codeResult;
			}
			
			LitJson.JsonData jsonData = ResponseData["data"];

			TempData.FriendTopTempData tempData = SingletonMonoBehaviour<TempData>.instance.friendTopTemp;
			tempData.newFriendCount = jsonData["new_friend_count"].ToInt();
			tempData.approvalPendingCount = jsonData["approval_pending_count"].ToInt();
			tempData.commentCount = jsonData["comment_count"].ToInt();

			// friendTopTemp is reused rather than replaced, so without name_card_created_flag the
			// previous flag value stays.
			if(jsonData.Keys.Contains("name_card_created_flag")) {
				tempData._nameCardCreatedFlag = jsonData["name_card_created_flag"].ToInt();
			}

			return codeResult;
		}
	}
}
