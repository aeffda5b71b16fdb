/*
 * Sends a friend request to one user id: SetParameter wraps friend_id in a new parameter object,
 * and Parse checks the result code and looks at data without storing any of it.
 */
namespace Stage {
	/// <summary>
	/// フォンフレンド申請処理.
	/// </summary>
	public class FriendRequestTask : BaseTask {
		// パラメータ.
		public class FriendRequestTaskParam : BaseParam {
			public int friend_id;
		}

		// コンストラクタ.
		public FriendRequestTask() { type = ApiType.Type.FriendRequest; }

		// パラメータセット.
		public void SetParameter(int friend_id) {
			FriendRequestTaskParam param = new FriendRequestTaskParam();
			param.friend_id = friend_id;
			Params = param;
		}

		// パース.
		protected override int Parse() {
			int codeResult = base.Parse();
			if (codeResult != (int)ErrorCodeManager.ErrorCode.SUCCESS) {
				return codeResult;
			}
			
			LitJson.JsonData jsonData = ResponseData["data"];

			// Empty or not, the same success code is returned.
			if(jsonData.Count == 0) {
				return codeResult;
			}
			
			return codeResult;
		}
	}
}
