/*
 * Sends a friend approval for one user id: SetParameter builds a fresh parameter object holding
 * friend_id, replacing any earlier one, and Parse only checks the result code, storing nothing
 * from the response.
 */
namespace Stage {
	/// <summary>
	/// フォンフレンド承認処理.
	/// </summary>
	public class FriendApprovalTask : BaseTask {
		// パラメータ.
		public class FriendApprovalTaskParam : BaseParam {
			public int friend_id;
		}

		// コンストラクタ.
		public FriendApprovalTask() { type = ApiType.Type.FriendApproval; }

		// パラメータセット.
		public void SetParameter(int friend_id) {
			FriendApprovalTaskParam param = new FriendApprovalTaskParam();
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
