/*
 * Deletes one friend by id: SetParameter places friend_id in a new parameter object, replacing any
 * earlier one, and Parse returns the base result code without reading the response data.
 */
namespace Stage {
	/// <summary>
	/// フォンフレンド削除処理.
	/// </summary>
	public class FriendDeleteTask : BaseTask {
		// パラメータ.
		public class FriendDeleteTaskParam : BaseParam {
			public int friend_id;
		}

		// コンストラクタ.
		public FriendDeleteTask() { type = ApiType.Type.FriendDelete; }

		// パラメータセット.
		public void SetParameter(int friend_id) {
			FriendDeleteTaskParam param = new FriendDeleteTaskParam();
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
