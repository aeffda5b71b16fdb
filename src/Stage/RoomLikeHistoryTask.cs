/*
 * Requests the room like history in one of three modes and copies the server's answer into the
 * shared WorkRoomData held by WorkDataManager. SetParameter stores the mode and a callback in
 * fields and builds the request parameters. Parse reads those fields and walks the keys of the
 * response's data object for the chosen mode, queuing small emblem icons and leader card resources
 * for download as it goes. It then waits for RoomResourceDownloadManager to finish loading, or
 * carries on at once if nothing was queued. Finally it opens the like log and liked reward popups
 * when no other popup is open, and invokes the callback.
 */
using System;
using LitJson;

namespace Stage
{
	public class RoomLikeHistoryTask : BaseTask
	{
		//--------------------------
		#region Private Constants

		private const string KEY_LIKE_INFO 					= "like_info";
		/// <summary>
		/// Together with like_info above, these are top-level keys of the data object and are read
		/// only in the LIKED branch of Parse.
		/// </summary>
		private const string KEY_TODAY_LIKE 				= "all_today_like_count";
		private const string KEY_TODAY_LIKED 				= "all_today_liked_count";

		private const string KEY_USER_LIST 					= "user_list";						//室長のみ 参照可
		private const string KEY_USER_LIST_USER_INFO 		= "user_info";
		private const string KEY_USER_LIST_LEADER_CARD_INFO = "leader_card_info";
		/// <summary>
		/// Same string as KEY_LIKE_INFO, but matched only inside each user_list entry, not at the
		/// top level.
		/// </summary>
		private const string KEY_USER_LIST_LIKE_INFO 		= "like_info";
		private const string KEY_USER_LIST_LIKED_INFO 		= "liked_info";
		private const string KEY_USER_LIST_LIKED_LIST 		= "liked_list";						//フレンド一覧のみ 参照可
		private const string KEY_USER_LIST_MAX_ROOM 		= "max_room_num";					//フレンド一覧のみ 参照可
		private const string KEY_USER_LIST_LIKED_COUNT_LIST = "liked_count_list";					//室長のみ 参照可

		private const string KEY_LIKE_TIME 					= "like_time";
		private const string KEY_LIKED_TIME					= "liked_time";
		private const string KEY_ADD_FRIEND_POINT 			= "viewer_add_point_flag";
		private const string KEY_ROOM_ID 					= "room_id";

		private const string KEY_ADD_LIKED_FRIEND_POINT 	= "liked_add_point_flag";			//フレンド一覧のみ 参照可

		private const string KEY_FRIEND_PT_INFO 			= "friend_pt_info";					//いいねされたのみ 参照可

		private const string KEY_LIKE_USER_LIST 			= "like_user_list";					//いいねしたのみ 参照可

		private const string KEY_FRIEND_LIST				= "friend_list";					//フレンド一覧のみ 参照可


		/// <summary>
		/// Friend points expected per add_pt_count. Parse uses this only when the response has no
		/// discarded_friend_pt key, to judge whether the gain was capped.
		/// </summary>
		private const int ADD_LIKE_POINT = 10;

		#endregion
		//--------------------------
		#region Private Variables

		private Action _callback = null;
		/// <summary>
		/// Set by SetParameter and read by Parse to choose which keys to read; it stays LIKED if
		/// SetParameter is never called.
		/// </summary>
		private eGetInfoType _infoType = eGetInfoType.LIKED;
		#endregion
		//--------------------------
		#region Public Methods

		public RoomLikeHistoryTask()
		{
			type = ApiType.Type.RoomLikeHistory;
		}

		public void SetParameter(eGetInfoType infoType = eGetInfoType.LIKED, bool isMyRoom = true, bool getPtFlag = false, Action callback = null)
		{
			RoomLikeHistoryTaskParam param = new RoomLikeHistoryTaskParam();

			// パラメーターを設定
			_infoType = infoType;
			_callback = callback;

			// For a room other than the player's own, the id sent is the fixed value 1 rather than
			// the current room id.
			param.room_id = isMyRoom ? RoomSingleton<RoomDataManager>.instance.roomId : 1;
			param.get_pt_flag = getPtFlag ? 1 : 0;
			// Sent as the enum's integer value: 1 for LIKED, 2 for LIKE, 3 for FRIEND.
			param.type = (int)_infoType;
			param.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;

			Params = param;
		}

		protected override int Parse()
		{
			int retCode = base.Parse();
			if(retCode != 1)	return retCode;

			WorkRoomData workRoomData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
			JsonData data;

			RoomResourceDownloadManager resourceDownloadManager = SingletonMonoBehaviour<RoomResourceDownloadManager>.instance;
			EmblemDownloadManager emblemDownloadManager = SingletonMonoBehaviour<EmblemDownloadManager>.instance;

			// Prepared before any of the AddLoadEmblem calls below, which queue small emblem icons
			// while entries are parsed.
			emblemDownloadManager.prepareLoad(EmblemDefine.IconSize.Size_S);

			// Only friend_pt_info in LIKED mode fills these three; in the other modes the reward
			// popup receives 0, 0 and false.
			int beforeFriendPoint = 0;
			int afterFriendPoint = 0;
			bool isLimit = false;

			// いいねされた 情報の場合
			if(_infoType == eGetInfoType.LIKED)
			{
				// Keys are handled in the order the server sent them, and keys not matched here
				// are ignored.
				foreach (string key in ResponseData[STR_DATA].Keys)
				{
					// 最新のいいね 情報
					if(key == KEY_LIKE_INFO)
					{
						data = ResponseData[STR_DATA][key];

						// いいねの新しい記録が無い
						if(data == null)
						{
							// A null like_info means there are no new records, so both last times
							// are set to the current client time.
							long currentUnitxTime = TimeUtil.GetClientTimeStamp();
							workRoomData.SetLastLikeTime(currentUnitxTime);
							workRoomData.SetLastLikedTime(currentUnitxTime);
							continue;
						}

						workRoomData.SetLastLikeTime(data["last_like_time"].ToLong());		// 最後にワールド内の他の人にいいね ※1970 を指してる
						workRoomData.SetLastLikedTime(data["last_liked_time"].ToLong());	// 最後にいいねされた
					}
					// 一日合計のいいね 総数
					else if(key == KEY_TODAY_LIKE)
					{
						data = ResponseData[STR_DATA][key];
						workRoomData.SetTodayLikeCount(data.ToInt());
					}
					// 一日合計でいいねされた 総数
					else if(key == KEY_TODAY_LIKED)
					{
						data = ResponseData[STR_DATA][key];
						workRoomData.SetTodayLikedCount(data.ToInt());
					}
					// いいねされた記録 ルームと記録時間
					else if(key == KEY_USER_LIST)
					{
						// Cleared before the empty check, so an empty list still removes entries
						// left by an earlier call.
						workRoomData.ClearLikedUserInfo();

						data = ResponseData[STR_DATA][key];
						// データがない
						if(data.Count == 0)	continue;
						for(int i=0; i<data.Count; i++)
						{
							WorkRoomLikedUserInfo workRoomLikedUserInfo = new WorkRoomLikedUserInfo();

							// user_info / leader_card_info / like_info / (max_room_num[friend]) / (liked_info[friend]) / (liked_list[friend])
							foreach(string _key in data[i].Keys)
							{
								// ユーザー情報(いいねした側)
								if(_key == KEY_USER_LIST_USER_INFO)
								{
									// viewer_id
									workRoomLikedUserInfo.viewer_id = data[i][_key]["viewer_id"].ToInt();
									// name
									workRoomLikedUserInfo.name = data[i][_key]["name"].ToString();
									// level
									workRoomLikedUserInfo.level = data[i][_key]["level"].ToInt();
									// comment
									workRoomLikedUserInfo.comment = data[i][_key]["comment"].ToString();
									// producer_rank
									workRoomLikedUserInfo.producer_rank = data[i][_key]["producer_rank"].ToInt();

									// emblem_id
									if (data[i][_key].Keys.Contains("emblem_id"))
									{
										workRoomLikedUserInfo.emblem_id = data[i][_key]["emblem_id"].ToInt();
										emblemDownloadManager.AddLoadEmblem(workRoomLikedUserInfo.emblem_id, EmblemDefine.IconSize.Size_S);
									}
										
									// emblem_ex_value
									if (data[i][_key].Keys.Contains("emblem_ex_value"))
										workRoomLikedUserInfo.emblem_rank = data[i][_key]["emblem_ex_value"].ToInt();
								}
								// リーダーカード情報(いいねした側)
								else if(_key == KEY_USER_LIST_LEADER_CARD_INFO)
								{
									// card_id
									workRoomLikedUserInfo.leader_card_id = data[i][_key]["card_id"].ToInt();
									// level
									workRoomLikedUserInfo.card_level = data[i][_key]["level"].ToInt();
									// step
									workRoomLikedUserInfo.card_star_rank = data[i][_key]["step"].ToInt();

									resourceDownloadManager.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.CARD, workRoomLikedUserInfo.leader_card_id);
								}
								// 回数やタイムスタンプ情報(フレンド内のいいね記録)
								else if(_key == KEY_USER_LIST_LIKE_INFO)
								{
									// last_like_time
									// viewer_add_point_flag
									foreach(string _likeInfoKey in data[i][_key].Keys)
									{
										// like_time stores the time and sets like_flag false,
										// while liked_time only sets like_flag true without
										// storing a time. When both keys appear, whichever comes
										// later in the JSON decides the flag.
										if(_likeInfoKey == KEY_LIKE_TIME)
										{
											workRoomLikedUserInfo.like_time = data[i][_key][_likeInfoKey].ToString();
											workRoomLikedUserInfo.like_flag = false;
										}
										else if(_likeInfoKey == KEY_LIKED_TIME)
										{
											workRoomLikedUserInfo.like_flag = true;
										}
										else if(_likeInfoKey == KEY_ADD_FRIEND_POINT)
										{
											workRoomLikedUserInfo.viewer_add_point_flag = (data[i][_key][_likeInfoKey].ToInt() == 1);
										}
										else if(_likeInfoKey == KEY_ROOM_ID)
										{
											workRoomLikedUserInfo.room_id = data[i][_key][_likeInfoKey].ToInt();
										}
									}
								}
							}

							// Each entry is added even if some of its sub-objects were absent,
							// leaving those fields at their defaults.
							workRoomData.AddLikedUserInfo(workRoomLikedUserInfo);
						}
					}
					// いいねされた記録(いいねした側)
					else if(key == KEY_FRIEND_PT_INFO)
					{
						// An empty friend_pt_info leaves the stored counts untouched and the three
						// reward values at 0, 0 and false.
						data = ResponseData[STR_DATA][key];
						// データがある
						if(ResponseData[STR_DATA][key].Count > 0)
						{
							workRoomData.SetLikedCount(data["liked_count"].ToInt());
							workRoomData.SetAddPtCount(data["add_pt_count"].ToInt());
							beforeFriendPoint = data["before_friend_pt"].ToInt();
							afterFriendPoint = data["after_friend_pt"].ToInt();

							// When discarded_friend_pt is present it decides isLimit directly: 1
							// means true, any other value false.
							if (data.Keys.Contains("discarded_friend_pt"))
							{
								isLimit = data["discarded_friend_pt"].ToInt() == 1;
							}
							else
							{
								// Without that key the cap is inferred. If add_pt_count is 3 the
								// expected gain is 30; if after equals USER_FRIEND_POINT_MAX while
								// the actual gain differs, say 12, points were cut off and isLimit
								// is true.
								int addedPt = afterFriendPoint - beforeFriendPoint;
								int willAddPt = ADD_LIKE_POINT * (int)workRoomData.likeInfo.add_pt_count;
								if (afterFriendPoint == GameDefine.USER_FRIEND_POINT_MAX && addedPt != willAddPt)
								{
									isLimit = true;
								}
								else
								{
									isLimit = false;
								}
							}
						}
					}
					// いいねされた記録 ルームと記録時間
					else if(key == KEY_USER_LIST_LIKED_COUNT_LIST)
					{
						// Per-room counts are summed, and an extra entry with room id 0 carries
						// the total. For example, rooms 1 and 2 with 2 and 3 likes give entries
						// (1,2), (2,3) and (0,5), and an all count of 5.
						workRoomData.ClearMyRoomLikedCount();

						data = ResponseData[STR_DATA][key];
						int roomId = 0;
						int count = 0;
						int all_count = 0;
						for(int i=0; i<data.Count; i++)
						{
							roomId = data[i][KEY_ROOM_ID].ToInt();
							count = data[i]["all_count"].ToInt();
							all_count += count;

							workRoomData.AddLikedCountList(roomId, count);
						}
						workRoomData.AddLikedCountList(0, all_count);
						workRoomData.SetAllCount(all_count);
					}
				}
			}
			// いいね した情報
			else if(_infoType == eGetInfoType.LIKE)
			{
				foreach (string key in ResponseData[STR_DATA].Keys)
				{
					// いいね メイン情報
					if(key == KEY_LIKE_USER_LIST)
					{
						// Cleared first, as in the LIKED list, so an empty list still empties the
						// stored like user info.
						workRoomData.ClearLikeUserInfo();

						data = ResponseData[STR_DATA][key];
						// データがない
						if(data.Count == 0)	continue;
						for(int i=0; i<data.Count; i++)
						{
							WorkRoomLikedUserInfo workRoomLikedUserInfo = new WorkRoomLikedUserInfo();

							// user_info / leader_card_info / like_info
							foreach(string _key in data[i].Keys)
							{
								// ユーザー情報(いいねされた側)
								if(_key == KEY_USER_LIST_USER_INFO)
								{
									// viewer_id
									workRoomLikedUserInfo.viewer_id = data[i][_key]["viewer_id"].ToInt();
									// name
									workRoomLikedUserInfo.name = data[i][_key]["name"].ToString();
									// level
									workRoomLikedUserInfo.level = data[i][_key]["level"].ToInt();
									// comment
									workRoomLikedUserInfo.comment = data[i][_key]["comment"].ToString();
									// producer_rank
									workRoomLikedUserInfo.producer_rank = data[i][_key]["producer_rank"].ToInt();

									// emblem_id
									if (data[i][_key].Keys.Contains("emblem_id"))
									{
										workRoomLikedUserInfo.emblem_id = data[i][_key]["emblem_id"].ToInt();
										emblemDownloadManager.AddLoadEmblem(workRoomLikedUserInfo.emblem_id, EmblemDefine.IconSize.Size_S);
									}
											
									// emblem_ex_value
									if (data[i][_key].Keys.Contains("emblem_ex_value"))
										workRoomLikedUserInfo.emblem_rank = data[i][_key]["emblem_ex_value"].ToInt();
								}
								// リーダーカード情報(いいねされた側)
								else if(_key == KEY_USER_LIST_LEADER_CARD_INFO)
								{
									// card_id
									workRoomLikedUserInfo.leader_card_id = data[i][_key]["card_id"].ToInt();
									// level
									workRoomLikedUserInfo.card_level = data[i][_key]["level"].ToInt();
									// step
									workRoomLikedUserInfo.card_star_rank = data[i][_key]["step"].ToInt();

									resourceDownloadManager.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.CARD, workRoomLikedUserInfo.leader_card_id);
								}
								// 回数やタイムスタンプ情報(フレンド内のいいね記録)
								else if(_key == KEY_USER_LIST_LIKED_INFO)
								{
									// last_liked_time
									// viewer_add_point_flag
									foreach(string _likedInfoKey in data[i][_key].Keys)
									{
										// In this mode the time comes from liked_time, and
										// like_flag is set true whenever that key exists.
										if(_likedInfoKey == KEY_LIKED_TIME)
										{
											workRoomLikedUserInfo.like_time = data[i][_key][_likedInfoKey].ToString();
											workRoomLikedUserInfo.like_flag = true;
										}
										else if(_likedInfoKey == KEY_ADD_LIKED_FRIEND_POINT)
										{
											workRoomLikedUserInfo.viewer_add_point_flag = (data[i][_key][_likedInfoKey].ToInt() == 1);
										}
										else if(_likedInfoKey == KEY_ROOM_ID)
										{
											workRoomLikedUserInfo.room_id = data[i][_key][_likedInfoKey].ToInt();
										}
									}
								}
							}

							workRoomData.AddLikeUserInfo(workRoomLikedUserInfo);
						}
					}
				}
			}
			// フレンド 情報
			else
			{
				foreach (string key in ResponseData[STR_DATA].Keys)
				{
					// フレンド メイン情報
					if(key == KEY_FRIEND_LIST)
					{
						// Cleared before the null or empty check, so a missing friend list still
						// removes earlier entries.
						workRoomData.ClearFriendInfo();

						data = ResponseData[STR_DATA][key];
						// データがない
						if(data == null || data.Count == 0)	continue;
						for(int i=0; i<data.Count; i++)
						{
							WorkRoomLikedUserInfo workRoomLikedUserInfo = new WorkRoomLikedUserInfo();

							// user_info / leader_card_info / like_info(liked_list[friend])
							foreach(string _key in data[i].Keys)
							{
								// ユーザー情報(いいねされた側)
								if(_key == KEY_USER_LIST_USER_INFO)
								{
									// viewer_id
									workRoomLikedUserInfo.viewer_id = data[i][_key]["viewer_id"].ToInt();
									// name
									workRoomLikedUserInfo.name = data[i][_key]["name"].ToString();
									// level
									workRoomLikedUserInfo.level = data[i][_key]["level"].ToInt();
									// comment
									workRoomLikedUserInfo.comment = data[i][_key]["comment"].ToString();
									// producer_rank
									workRoomLikedUserInfo.producer_rank = data[i][_key]["producer_rank"].ToInt();

									// emblem_id
									if (data[i][_key].Keys.Contains("emblem_id"))
									{
										workRoomLikedUserInfo.emblem_id = data[i][_key]["emblem_id"].ToInt();
										emblemDownloadManager.AddLoadEmblem(workRoomLikedUserInfo.emblem_id, EmblemDefine.IconSize.Size_S);
									}
											
									// emblem_ex_value
									if (data[i][_key].Keys.Contains("emblem_ex_value"))
										workRoomLikedUserInfo.emblem_rank = data[i][_key]["emblem_ex_value"].ToInt();
								}
								// リーダーカード情報(いいねされた側)
								else if(_key == KEY_USER_LIST_LEADER_CARD_INFO)
								{
									// card_id
									workRoomLikedUserInfo.leader_card_id = data[i][_key]["card_id"].ToInt();
									// level
									workRoomLikedUserInfo.card_level = data[i][_key]["level"].ToInt();
									// step
									workRoomLikedUserInfo.card_star_rank = data[i][_key]["step"].ToInt();

									resourceDownloadManager.AddDownLoadResource(RoomResourceDownloadManager.eDownloadType.CARD, workRoomLikedUserInfo.leader_card_id);
								}
								// 回数やタイムスタンプ情報(フレンド記録)
								else if(_key == KEY_USER_LIST_LIKED_INFO)
								{
									// last_liked_time
									// viewer_add_point_flag
									foreach(string _likedInfoKey in data[i][_key].Keys)
									{
										if(_likedInfoKey == KEY_LIKED_TIME)
										{
											workRoomLikedUserInfo.like_time = data[i][_key][_likedInfoKey].ToString();
											workRoomLikedUserInfo.like_flag = true;
										}
										else if(_likedInfoKey == KEY_ADD_LIKED_FRIEND_POINT)
										{
											workRoomLikedUserInfo.viewer_add_point_flag = (data[i][_key][_likedInfoKey].ToInt() == 1);
										}
									}
								}
								// 回数やタイムスタンプ情報(ルーム記録)
								else if(_key == KEY_USER_LIST_LIKED_LIST)
								{
									// room_liked_num counts the elements of liked_list. Time and
									// point flag are overwritten per element, so the last
									// element's values remain.
									for(int j=0; j<data[i][_key].Count; j++)
									{
										workRoomLikedUserInfo.room_liked_num++;
										// last_liked_time
										// viewer_add_point_flag
										foreach(string _likedInfoKey in data[i][_key][j].Keys)
										{
											if(_likedInfoKey == KEY_LIKED_TIME)
											{
												workRoomLikedUserInfo.like_time = data[i][_key][j][_likedInfoKey].ToString();
												workRoomLikedUserInfo.like_flag = true;
											}
											else if(_likedInfoKey == KEY_ADD_LIKED_FRIEND_POINT)
											{
												workRoomLikedUserInfo.viewer_add_point_flag = (data[i][_key][j][_likedInfoKey].ToInt() == 1);
											}
										}
									}
								}
								// ルーム数
								else if(_key == KEY_USER_LIST_MAX_ROOM)
								{
									workRoomLikedUserInfo.room_max_num = data[i][_key].ToInt();
								}
							}

							workRoomData.AddFriendInfo(workRoomLikedUserInfo);
						}
					}
				}
			}

			RoomUIManager roomUIManager = SingletonMonoBehaviour<RoomUIManager>.instance;

			// リソースのダウンロード、ロード
			if (resourceDownloadManager.IsDownloadResource())
			{
				// When card resources were queued, a connecting plate is shown, and the popups and
				// callback wait until LoadExec completes; Parse returns retCode before that
				// happens.
				SingletonMonoBehaviour<SceneManager>.instance.StartConnectPlate(true);

				resourceDownloadManager.LoadExec(() => {

					SingletonMonoBehaviour<SceneManager>.instance.FinishConnectPlate();

					// The reward popups open only when no other room popup is open; the callback
					// runs either way.
					if (roomUIManager.openPopupCount == 0)
					{
						// likedCount and addPtCount are read from likeInfo at this point, after
						// the parsing above has stored them.
						OpenPopupLikedReward((int)workRoomData.likeInfo.liked_count, (int)workRoomData.likeInfo.add_pt_count, beforeFriendPoint, afterFriendPoint, isLimit);
					}

					if (_callback != null)
						_callback();
				});
			}
			else
			{
				if (roomUIManager.openPopupCount == 0)
				{
					OpenPopupLikedReward((int)workRoomData.likeInfo.liked_count, (int)workRoomData.likeInfo.add_pt_count, beforeFriendPoint, afterFriendPoint, isLimit);
				}

				if (_callback != null)
					_callback();
			}

			return retCode;
		}

		/// <summary>
		/// Opens the like log with the liked count and re-enables the like log button. When the
		/// count is positive, it sets the user's friend points to afterFriendPoint and opens the
		/// liked reward popup with the before and after values and the cap flag. It ends by
		/// resetting the stored liked count to 0.
		/// </summary>
		private void OpenPopupLikedReward(int likedCount, int addPtCount, int beforeFriendPoint, int afterFriendPoint, bool isLimit)
		{
			RoomUIManager roomUIManager = SingletonMonoBehaviour<RoomUIManager>.instance;
			WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

			roomUIManager.OpenPopup(RoomUIManager.ePopupType.LIKE_LOG, likedCount);

			// ボタン状態切り替え！
			WorkRoomData workRoomData = workDataManager.roomData;
			roomUIManager.SetEnableRoomButton(RoomUIManager.eButtonType.LIKE_LOG, true);

			// 報酬画面
			if(likedCount > 0)
			{
				workDataManager.userData.userData.friendPoint = afterFriendPoint;
				roomUIManager.OpenPopup(RoomUIManager.ePopupType.LIKED_REWARD, likedCount, addPtCount, beforeFriendPoint, afterFriendPoint, isLimit);
			}

			// いいね回数を取得って初期化
			workRoomData.SetLikedCount(0);
		}
		#endregion

		//--------------------------
		#region Private Classes

		//--------------------------
		public class RoomLikeHistoryTaskParam : BaseParam
		{
			public int room_id;
			/// <summary>
			/// 1 when the caller asked for points through getPtFlag, otherwise 0.
			/// </summary>
			public int get_pt_flag;
			public int type;
			public int storage_diff_enabled;
			public RoomLikeHistoryTaskParam(){}
		}

		/// <summary>
		/// Parse handles LIKED and LIKE by name and treats every other value, FRIEND included, as
		/// the friend list.
		/// </summary>
		public enum eGetInfoType
		{
			LIKED = 1,	// いいねされた
			LIKE,		// いいねした
			FRIEND,		// フレンド
		}

		#endregion
	}
}
