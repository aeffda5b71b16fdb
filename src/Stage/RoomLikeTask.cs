/*
 * Sends a like for another player's room and shows the resulting friend point reward. SetParameter
 * takes the target viewer id from TempData and the room id from RoomDataManager. On success, Parse
 * compares the stored friend points with the server's new total, updates user data, opens the
 * LIKE_REWARD popup and disables the like button.
 */
using System;

namespace Stage
{
	public class RoomLikeTask : BaseTask
	{
		//--------------------------
		#region Public Methods


		public RoomLikeTask()
		{
			type = ApiType.Type.RoomLike;
		}

		public void SetParameter()
		{
			RoomLikeTaskParam param = new RoomLikeTaskParam();

			// パラメーターを設定
			TempData tempData = SingletonMonoBehaviour<TempData>.instance;
			param.liked_id = tempData.roomTemp.otherViwerID;
			param.room_id = RoomSingleton<RoomDataManager>.instance.roomId;
			param.storage_diff_enabled = (int)tempData.roomTemp.roomUseNewProcState;

			Params = param;
		}

		protected override int Parse()
		{
			int retCode = base.Parse();
			if(retCode != 1)	return retCode;

			// 前のFPを保存する
			int beforeFriendPoint = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.friendPoint;

			// 加算あり
			if(ResponseData["data"].Count > 0)
			{
				// 現在のFPを取得する
				int afterFriendPoint = ResponseData["data"]["user_friend_pt"].ToInt();
				// An empty data object takes the else branch instead, which passes the old points
				// as both before and after, 0 added, and a final argument of 1 rather than 0.
				int addFriendPoint = ResponseData["data"]["add_friend_pt"].ToInt();

				SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.friendPoint = afterFriendPoint;

				// 報酬画面にこの情報を流す
				SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(RoomUIManager.ePopupType.LIKE_REWARD, beforeFriendPoint, afterFriendPoint, addFriendPoint, 0);
			}
			// 加算なし
			else
			{
				// 報酬画面にこの情報を流す
				SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(RoomUIManager.ePopupType.LIKE_REWARD, beforeFriendPoint, beforeFriendPoint, 0, 1);
			}

			// いいねボタンを押せないように
			SingletonMonoBehaviour<RoomUIManager>.instance.SetEnableLikeButton(false);

			return retCode;
		}

		#endregion

		//--------------------------
		#region Private Classes

		public class RoomLikeTaskParam : BaseParam
		{
			public int liked_id;
			public int room_id;
			public int storage_diff_enabled;
			public RoomLikeTaskParam(){}
		}
		#endregion
	}
}
