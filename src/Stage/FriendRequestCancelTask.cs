/*
 * Withdraws a friend request sent to one user: SetParameter wraps friend_id in a new parameter
 * object, and Parse returns only the base result code, leaving TempData unchanged.
 */
namespace Stage {
	/// <summary>
	/// フォンフレンド申請取り消し処理.
	/// </summary>
	public class FriendRequestCancelTask : BaseTask {
		// パラメータ.
		public class FriendRequestCancelTaskParam : BaseParam {
			public int friend_id;
		}

		// コンストラクタ.
		public FriendRequestCancelTask() { type = ApiType.Type.FriendRequestCancel; }

		// パラメータセット.
		public void SetParameter(int friend_id) {
			FriendRequestCancelTaskParam param = new FriendRequestCancelTaskParam();
			param.friend_id = friend_id;
			Params = param;
		}

		// パース.
		protected override int Parse() {
			int codeResult = base.Parse();
			if (codeResult != (int)ErrorCodeManager.ErrorCode.SUCCESS) {
				return codeResult;
			}

			return codeResult;
		}
	}
}
