/*
 * Sends a comment to one friend: SetParameter stores receiver_id and message in a new parameter
 * object, and Parse checks the result code and reads data without storing anything, so callers get
 * only the code.
 */
namespace Stage {
	/// <summary>
	/// フォンフレンドコメント送信処理.
	/// </summary>
	public class FriendCommentSendTask : BaseTask {
		// パラメータ.
		public class FriendCommentSendTaskParam : BaseParam {
			public int receiver_id;
			public string message;
		}

		// コンストラクタ.
		public FriendCommentSendTask() { type = ApiType.Type.FriendCommentSend; }

		// パラメータセット.
		public void SetParameter(int receiver_id, string message) {
			FriendCommentSendTaskParam param = new FriendCommentSendTaskParam();
			param.receiver_id = receiver_id;
			param.message = message;
			Params = param;
		}

		// パース.
		protected override int Parse() {
			int codeResult = base.Parse();
			if (codeResult != (int)ErrorCodeManager.ErrorCode.SUCCESS) {
				return codeResult;
			}
			
			LitJson.JsonData jsonData = ResponseData["data"];

			// An empty data object and a non-empty one both end with the same success code.
			if(jsonData.Count == 0) {
				return codeResult;
			}
			
			return codeResult;
		}
	}
}
