/*
 * Keeps the client's room social data: per-user like records, per-room like counts, an aggregate
 * like-info object, and cached state for whether the room shop has a new item.
 * WorkRoomLikedUserInfo and WorkRoomLikedCountList are structs, so each list holds copies, and
 * changing an element means reading it out, editing it and writing it back, as
 * IncrementOtherRoomLikedCount does. WorkRoomData creates each list on its first Add. Its Clear
 * methods return quietly when a list was never created, and its getters return null until then.
 * For the shop, UpdateRoomShopNewTime stores a master-data lookup in _shopNewTime,
 * IsRoomItemShopNew reads only that stored value, ResetRoomShopNewTime puts it back to -1, and
 * CheckRoomShopNewTime repeats the lookup without storing anything.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// いいね情報
	/// </summary>
	public struct WorkRoomLikedUserInfo
	{
		public ObscuredInt viewer_id;

		/// <summary>
		/// プロデューサ名
		/// </summary>
		public ObscuredString name;

		/// <summary>
		/// プロデュース進行度
		/// </summary>
		public ObscuredInt level;

		/// <summary>
		/// コメント文
		/// </summary>
		public ObscuredString comment;

		/// <summary>
		/// プロデューサーランク
		/// </summary>
		public ObscuredInt producer_rank;

		/// <summary>
		/// リーダーカードID
		/// </summary>
		public ObscuredInt leader_card_id;

		/// <summary>
		/// リーダーのレベル
		/// </summary>
		public ObscuredInt card_level;

		/// <summary>
		/// リーダーのスター
		/// </summary>
		public ObscuredInt card_star_rank;

		/// <summary>
		/// 最終いいね取得時間
		/// </summary>
		public ObscuredString like_time;

		/// <summary>
		/// いいねしているかどうか
		/// </summary>
		public ObscuredBool like_flag;

		/// <summary>
		/// プロデューシングポイントを付与か可能か
		/// </summary>
		public ObscuredBool viewer_add_point_flag;

		/// <summary>
		/// 称号ID
		/// </summary>
		public ObscuredInt emblem_id;

		/// <summary>
		/// 称号ランク
		/// </summary>
		public ObscuredInt emblem_rank;

		/// <summary>
		/// 部屋のID
		/// </summary>
		public ObscuredInt room_id;

		/// <summary>
		/// 部屋のいいねMAX人数
		/// </summary>
		public ObscuredInt room_max_num;
		
		/// <summary>
		/// 部屋のいいね済み人数
		/// </summary>
		public ObscuredInt room_liked_num;

		/// <summary>
		/// Every parameter is optional, but for a struct, new WorkRoomLikedUserInfo() with no
		/// arguments still yields the all-zero default value rather than these defaults; the
		/// defaults apply only when at least one argument is passed.
		/// </summary>
		public WorkRoomLikedUserInfo(
			int viewer_id = 0,
			string name = "",
			int level = 1,
			string comment = "よろしくお願いします",
			int producer_rank = 1,
			int leader_card_id = 100001,
			int card_level = 1,
			int card_star_rank = 1,
			string like_time = "",
			bool like_flag = false,
			bool viewer_add_point_flag = false,
			int emblem_id = 0,
			int emblem_rank = 0,
			int room_id = 1,
			int room_max_num = 0,
			int room_liked_num = 0
		)
		{
			this.viewer_id = viewer_id;
			this.name = name;
			this.level = level;
			this.comment = comment;
			this.producer_rank = producer_rank;
			this.leader_card_id = leader_card_id;
			this.card_level = card_level;
			this.card_star_rank = card_star_rank;
			this.like_time = like_time;
			this.like_flag = like_flag;
			this.viewer_add_point_flag = viewer_add_point_flag;
			this.emblem_id = emblem_id;
			this.emblem_rank = emblem_rank;
			this.room_id = room_id;
			this.room_max_num = room_max_num;
			this.room_liked_num = room_liked_num;
		}
	}

	/// <summary>
	/// 部屋プレゼント情報
	/// </summary>
	public class WorkRoomGivePresentData
	{
		/// <summary>
		/// 部屋プレゼントする前の好感度値
		/// </summary>
		public ObscuredInt before_love;
		
		/// <summary>
		/// 部屋プレゼントした後の好感度値
		/// </summary>
		public ObscuredInt after_love;
		
		/// <summary>
		/// プレゼント時の親愛度状態
		/// </summary>
		public ObscuredInt state;
	}
	
	/// <summary>
	/// Pairs one room id with one like count; because it is a struct, an element copied out of a
	/// list must be stored back for a change to stick.
	/// </summary>
	public struct WorkRoomLikedCountList
	{
		public ObscuredInt room_id;
		public ObscuredInt liked_count;
		
		public WorkRoomLikedCountList(
			int room_id = 1,
			int liked_count = 0
			)
		{
			this.room_id = room_id;
			this.liked_count = liked_count;
		}
	}

	/// <summary>
	/// 部屋情報を管理する
	/// </summary>
	public class WorkRoomData
	{
		/// <summary>
		/// いいね情報
		/// </summary>
		WorkRoomLikeInfo _likeInfo = new WorkRoomLikeInfo();
		/// <summary>
		/// Created once with the object and never replaced; every Set method below writes straight
		/// into its fields.
		/// </summary>
		public WorkRoomLikeInfo likeInfo{ get{ return _likeInfo; }}

		//---リスト(全員分)---
		/// <summary>
		/// いいねしてくれてるユーザー情報リスト
		/// </summary>
		List<WorkRoomLikedUserInfo> _likedUserInfoList;
		/// <summary>
		/// Null until the first AddLikedUserInfo, so a caller reading this property before then
		/// gets null rather than an empty list; after a Clear it stays an empty list.
		/// </summary>
		public List<WorkRoomLikedUserInfo> likedUserInfoList{ get{ return _likedUserInfoList; }}
		
		/// <summary>
		/// いいねされたユーザー情報リスト
		/// </summary>
		List<WorkRoomLikedUserInfo> _likeUserInfoList;
		public List<WorkRoomLikedUserInfo> likeUserInfoList{ get{ return _likeUserInfoList; }}

		/// <summary>
		/// フレンドユーザー情報リスト
		/// </summary>
		List<WorkRoomLikedUserInfo> _friendInfoList;
		/// <summary>
		/// Ordered newest first, because AddFriendInfo inserts at index 0.
		/// </summary>
		public List<WorkRoomLikedUserInfo> friendInfoList{ get{ return _friendInfoList; }}

		//---リスト（自部屋ごと）---
		/// <summary>
		/// 自部屋のいいね数
		/// </summary>
		List<WorkRoomLikedCountList> _myRoomLikedCountList;
		public List<WorkRoomLikedCountList> myRoomLikedCountList{ get{ return _myRoomLikedCountList; }}

		//---リスト（他人の部屋ごと）---
		/// <summary>
		/// 他人の部屋のいいね数
		/// </summary>
		List<WorkRoomLikedCountList> _otherRoomLikedCountList;
		public List<WorkRoomLikedCountList> otherRoomLikedCountList{ get{ return _otherRoomLikedCountList; }}
		
		/// <summary>
		/// ショップ新着情報の衣装IDのサーバー保存時間
		/// </summary>
		ObscuredLong _shopNewTime = SHOP_NEW_TIME_NONE;
		/// <summary>
		/// Holds the value stored by UpdateRoomShopNewTime, or SHOP_NEW_TIME_NONE;
		/// IsRoomItemShopNew treats any value at or above zero as a new item.
		/// </summary>
		public ObscuredLong shopNewTime{ get{ return _shopNewTime;  } set{ _shopNewTime = value; }}

		/// <summary>
		/// _shopNewTimeを設定した時刻
		/// </summary>
		ObscuredLong _shopNewTimeStampTime = -1;
		/// <summary>
		/// Set by UpdateRoomShopNewTime to the timeStamp argument it was given, not to the current
		/// time; it holds -1 until set.
		/// </summary>
		public ObscuredLong shopNewTimeStampTime{ get{ return _shopNewTimeStampTime;  } set{ _shopNewTimeStampTime = value; }}
		
		/// <summary>
		/// ショップ新着情報のサーバー保存時間の更新許可かどうか
		/// </summary>
		ObscuredBool _shopNewTimeUpdateEnable = true;
		/// <summary>
		/// While false, UpdateRoomShopNewTime leaves both stored values untouched;
		/// CheckRoomShopNewTime and ResetRoomShopNewTime ignore this flag.
		/// </summary>
		public ObscuredBool shopNewTimeUpdateEnable{ get{ return _shopNewTimeUpdateEnable;	} set{ _shopNewTimeUpdateEnable = value; }}

		const int SHOP_NEW_TIME_NONE = -1;
		
		/// <summary>
		/// 背景画面の表示ID
		/// </summary>
		ObscuredInt _blankSceneViewId = 201;
		public ObscuredInt blankSceneViewId{ get{ return _blankSceneViewId;  } set{ _blankSceneViewId = value; }}

		/// <summary>
		/// 部屋プレゼント情報
		/// </summary>
		WorkRoomGivePresentData _givePresentData;
		public WorkRoomGivePresentData givePresentData{ get{ return _givePresentData;  } set{ _givePresentData = value; }}

		//SDキャラをスパインのシステムにしているか判定するフラグ（2020年2月時点でまだ全てのSDキャラが新システムにしていない）
		bool _isSpineNewSystem;
		public bool isSpineNewSystem{ get{ return _isSpineNewSystem;  } set{ _isSpineNewSystem = value; }}

		//SEを新ボイスの仕様にしているか判定するフラグ（2020年2月時点でまだ全てのSEが新システムにしていない）
		bool _isSeNew;
		public bool isSeNew{ get{ return _isSeNew;  } set{ _isSeNew = value; }}

		bool _isRecvItemFotterEnableChange;
		public bool isRecvItemFotterEnableChange{ get{ return _isRecvItemFotterEnableChange;  } set{ _isRecvItemFotterEnableChange = value; }}

		/// <summary>
		/// liked_count を設定する
		/// </summary>
		/// <param name="likedCount">いいねして貰える回数</param>
		public void SetLikedCount(int likedCount)
		{
			_likeInfo.liked_count = likedCount;
		}
		
		/// <summary>
		/// add_pt_count を設定する
		/// </summary>
		/// <param name="addPtCount">プロデューシングポイントを付与できる人数</param>
		public void SetAddPtCount(int addPtCount)
		{
			_likeInfo.add_pt_count = addPtCount;
		}

		/// <summary>
		/// all_count を設定する
		/// </summary>
		/// <param name="allCount">いいねし合えるユーザの総数</param>
		public void SetAllCount(int allCount)
		{
			_likeInfo.all_count = allCount;
		}

		/// <summary>
		/// here_count を設定する
		/// </summary>
		/// <param name="hereCount">baseの時のoffset対象</param>
		public void SetHereCount(int hereCount)
		{
			_likeInfo.here_count = hereCount;
		}

		/// <summary>
		/// today_like_count を設定する
		/// </summary>
		/// <param name="count">今日のいいねした回数</param>
		public void SetTodayLikeCount(int count)
		{
			_likeInfo.today_like_count = count;
		}

		/// <summary>
		/// last_like_time を設定する
		/// </summary>
		/// <param name="time">最後にいいねした時間</param>
		public void SetLastLikeTime(long time)
		{
			_likeInfo.last_like_time = time;
		}

		/// <summary>
		/// today_liked_count を設定する
		/// </summary>
		/// <param name="count">今日のいいねして貰えた回数</param>
		public void SetTodayLikedCount(int count)
		{
			_likeInfo.today_liked_count = count;
		}

		/// <summary>
		/// last_liked_time を設定する
		/// </summary>
		/// <param name="time">最後にいいねしてもらえた時間</param>
		public void SetLastLikedTime(long time)
		{
			_likeInfo.last_liked_time = time;
		}
		
		/// <summary>
		/// それぞれ、いいね情報を登録する
		/// </summary>
		/// <param name="allCount">いいねし合えるユーザの総数</param>
		/// <param name="here_count">baseの時のoffset対象</param>
		/// <param name="likedCount">いいねして貰える回数</param>
		/// <param name="addPtCount">プロデューシングポイントを付与できる人数</param>
		/// <param name="todayLikeCount">今日のいいねした回数</param>
		/// <param name="todayLikedCount">今日のいいねして貰えた回数</param>
		/// <param name="lastLikedTime">最後にいいねしてもらえた時間</param>
		public void SetRoomLikeInfo(
			int allCount,
			int here_count,
			int likedCount,
			int addPtCount,
			int todayLikeCount,
			int todayLikedCount,
			long lastLikedTime
			)
		{
			// Writes seven fields at once; last_like_time is not among them and is changed only
			// through SetLastLikeTime.
			_likeInfo.all_count = allCount;
			_likeInfo.here_count = here_count;
			_likeInfo.liked_count = likedCount;
			_likeInfo.add_pt_count = addPtCount;
			_likeInfo.today_like_count = todayLikeCount;
			_likeInfo.today_liked_count = todayLikedCount;
			_likeInfo.last_liked_time = lastLikedTime;
		}

		/// <summary>
		/// いいねしてくれるユーザー情報を登録する
		/// </summary>
		/// <param name="viewerId">プロデューサID</param>
		/// <param name="name">プロデューサ名</param>
		/// <param name="level">プロデュース進行度</param>
		/// <param name="comment">コメント文</param>
		/// <param name="producerRank">プロデューサーランク</param>
		/// <param name="leaderCardId">リーダーカードID</param>
		/// <param name="cardLevel">リーダーのレベル</param>
		/// <param name="likeTime">最終いいね取得時間</param>
		/// <param name="viewerAddPointFlag">プロデューシングポイントを付与か可能か</param>
		public void AddLikedUserInfo(
			int viewerId,
			string name,
			int level,
			string comment,
			int producerRank,
			int leaderCardId,
			int cardLevel,
			string likeTime,
			int viewerAddPointFlag,
			string likedTime = "",
			int emblemId = 0,
			int emblemRank = 0
			)
		{
			// Created with no arguments, so it starts as the zeroed struct value; fields not
			// assigned below, such as room_id, room_max_num and room_liked_num, stay zero instead
			// of taking the constructor's defaults.
			WorkRoomLikedUserInfo likedUserInfo = new WorkRoomLikedUserInfo();
			likedUserInfo.viewer_id = viewerId;
			likedUserInfo.name = name;
			likedUserInfo.level = level;
			likedUserInfo.comment = comment;
			likedUserInfo.producer_rank = producerRank;
			likedUserInfo.emblem_id = emblemId;
			likedUserInfo.emblem_rank = emblemRank;
			likedUserInfo.leader_card_id = leaderCardId;
			likedUserInfo.card_level = cardLevel;
			likedUserInfo.like_time = likeTime;

			// Only exactly 1 sets the flag; 0, 2 or a negative value all give false.
			if ( viewerAddPointFlag == 1 )
			{
				likedUserInfo.viewer_add_point_flag = true;
			}
			else
			{
				likedUserInfo.viewer_add_point_flag = false;
			}

			// like_flag is derived from likeTime alone: an empty string means not liked, and any
			// other value means liked, including null, since null is not equal to string.Empty.
			if ( likeTime == string.Empty )
			{
				likedUserInfo.like_flag = false;
			}
			else
			{
				likedUserInfo.like_flag = true;
			}

			if ( _likedUserInfoList == null )
			{
				_likedUserInfoList = new List<WorkRoomLikedUserInfo>();
			}

			// Appends without looking for an existing entry, so registering the same viewer twice
			// leaves two records.
			_likedUserInfoList.Add( likedUserInfo );
		}

		/// <summary>
		/// いいねしてくれるユーザー情報を登録する
		/// </summary>
		/// <param name="likedUserInfo">いいねしてくれるユーザー情報</param>
		public void AddLikedUserInfo(
			WorkRoomLikedUserInfo likedUserInfo
			)
		{
			if ( _likedUserInfoList == null )
			{
				_likedUserInfoList = new List<WorkRoomLikedUserInfo>();
			}
			
			_likedUserInfoList.Add( likedUserInfo );
		}
		
		/// <summary>
		/// いいねされたユーザー情報を登録する
		/// </summary>
		/// <param name="likeUserInfo">いいねされたユーザー情報</param>
		public void AddLikeUserInfo(
			WorkRoomLikedUserInfo likeUserInfo
		)
		{
			if ( _likeUserInfoList == null )
			{
				_likeUserInfoList = new List<WorkRoomLikedUserInfo>();
			}
			
			_likeUserInfoList.Add( likeUserInfo );
		}

		/// <summary>
		/// フレンドユーザー情報を登録する
		/// </summary>
		/// <param name="friendInfo">フレンドユーザー情報</param>
		public void AddFriendInfo(
			WorkRoomLikedUserInfo friendInfo
		)
		{
			if ( _friendInfoList == null )
			{
				_friendInfoList = new List<WorkRoomLikedUserInfo>();
			}
			
			// Inserting at the front keeps the most recently added friend first; each call shifts
			// the existing entries along by one.
			_friendInfoList.Insert(0, friendInfo );
		}

		/// <summary>
		/// 登録したいいねしてくれるユーザー情報を削除する
		/// </summary>
		public void ClearLikedUserInfo()
		{
			if ( _likedUserInfoList == null )
			{
				return;
			}
			
			// Clear keeps the list instance, so afterwards the property returns an empty list,
			// never null.
			_likedUserInfoList.Clear();
		}
		
		/// <summary>
		/// 登録したいいねされたユーザー情報を削除する
		/// </summary>
		public void ClearLikeUserInfo()
		{
			if ( _likeUserInfoList == null )
			{
				return;
			}
			
			_likeUserInfoList.Clear();
		}

		/// <summary>
		/// 登録したフレンドユーザー情報を削除する
		/// </summary>
		public void ClearFriendInfo()
		{
			if ( _friendInfoList == null )
			{
				return;
			}
			
			_friendInfoList.Clear();
		}
		
		/// <summary>
		/// 部屋のいいね数順リストを登録する
		/// </summary>
		/// <param name="room_id">部屋id</param>
		/// <param name="liked_count">いいね数</param>
		public void AddLikedCountList(int room_id, int liked_count)
		{
			WorkRoomLikedCountList likedCountList = new WorkRoomLikedCountList(room_id, liked_count);
			// Goes to the own-room list; AddOtherLikedCountList is the counterpart that fills the
			// other-room list.
			AddRoomLikedCount(likedCountList);
		}

		/// <summary>
		/// 自部屋のいいね数を登録する
		/// </summary>
		/// <param name="roomLikedCount">部屋いいね数情報</param>
		public void AddRoomLikedCount(
			WorkRoomLikedCountList roomLikedCount
		)
		{
			if ( _myRoomLikedCountList == null )
			{
				_myRoomLikedCountList = new List<WorkRoomLikedCountList>();
			}
			
			// Appends even if an entry with the same room_id already exists.
			_myRoomLikedCountList.Add( roomLikedCount );
		}

		/// <summary>
		/// 登録した自部屋のいいね数を削除する
		/// </summary>
		public void ClearMyRoomLikedCount()
		{
			if ( _myRoomLikedCountList == null )
			{
				return;
			}
			
			_myRoomLikedCountList.Clear();
		}

		/// <summary>
		/// 部屋の他人のいいね数順リストを登録する
		/// </summary>
		/// <param name="room_id">部屋id</param>
		/// <param name="liked_count">いいね数</param>
		public void AddOtherLikedCountList(int room_id, int liked_count)
		{
			WorkRoomLikedCountList likedCountList = new WorkRoomLikedCountList(room_id, liked_count);
			AddOtherRoomLikedCount(likedCountList);
		}

		/// <summary>
		/// 他人の部屋いいね数を登録する
		/// </summary>
		/// <param name="roomLikedCount">部屋いいね数情報</param>
		public void AddOtherRoomLikedCount(
			WorkRoomLikedCountList roomLikedCount
		)
		{
			if ( _otherRoomLikedCountList == null )
			{
				_otherRoomLikedCountList = new List<WorkRoomLikedCountList>();
			}
			
			_otherRoomLikedCountList.Add( roomLikedCount );
		}

		/// <summary>
		/// 登録した他人の部屋いいね数を削除する
		/// </summary>
		public void ClearOtherRoomLikedCount()
		{
			if ( _otherRoomLikedCountList == null )
			{
				return;
			}
			
			_otherRoomLikedCountList.Clear();
		}

		/// <summary>
		/// 他人の部屋いいね数を加算する
		/// </summary>
		/// <param name="roomId">他人の部屋id</param>
		public void IncrementOtherRoomLikedCount(int roomId)
		{
			//自分室orM013相当のデータの位置を特定しておく
			int same_room_index = -1;
			int m013_index = -1;
			// The list must already exist, created by AddOtherRoomLikedCount or
			// AddOtherLikedCountList; when it is null, reading Count throws. The scan records the
			// entry with room_id 0 and the entry matching roomId, and breaks once both are found.
			for(int i = 0; i < _otherRoomLikedCountList.Count; ++i)
			{
				if(_otherRoomLikedCountList[i].room_id == 0)
				{
					m013_index = i;
					if(same_room_index != -1)
						break;
					continue;
				}
				// This test runs after the room_id 0 test, so a roomId of 0 never matches here,
				// and the method then changes nothing.
				if(_otherRoomLikedCountList[i].room_id == roomId)
				{
					same_room_index = i;
					if(m013_index != -1)
						break;
					continue;
				}
			}
			// If the list lacks either the room_id 0 entry or the requested room, no count is
			// changed.
			if(m013_index == -1 || same_room_index == -1)
				return;

			//加算
			WorkRoomLikedCountList work;
			// Each struct is copied out, incremented and written back, since incrementing a copy
			// alone would leave the list unchanged. For entries (0, 5) and (3, 2) with roomId 3,
			// the result is (0, 6) and (3, 3).
			work = _otherRoomLikedCountList[m013_index];
			++work.liked_count;
			_otherRoomLikedCountList[m013_index] = work;
			work = _otherRoomLikedCountList[same_room_index];
			++work.liked_count;
			_otherRoomLikedCountList[same_room_index] = work;
		}
		
		/// <summary>
		/// ルームのショップ要素に新着表示するかどうか判定し、必要であれば更新する。
		/// </summary>
		/// <param name="timeStamp">最近プレゼントに追加されたタイムスタンプ</param>
		public void UpdateRoomShopNewTime(long timeStamp)
		{
			if(_shopNewTimeUpdateEnable == true) 
			{
				//前回値より、発売済みだった衣装IDの発売判定時間が遅く、
				//かつ最も今に近いタイムスタンプを指していれば
				//衣装ID、発売判定時間を新着衣装情報の識別データとして上書きする。
				//新着対象衣装がない場合は -1 が返る
				long sale_timestamp = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.FindShopNewTime(SingletonMonoBehaviour<LocalData>.instance.roomSaveData.roomItemShopNewTime, timeStamp);
				// Stored even when the lookup finds nothing, so an update that returns -1 clears
				// an earlier new-item state.
				_shopNewTime = sale_timestamp;
				// Records the argument passed in, which is what shopNewTimeStampTime later
				// reports.
				_shopNewTimeStampTime = timeStamp;
			}
		}

		/// <summary>
		/// ルームのショップアイテムに新着衣装があるかどうか判定する
		/// </summary>
		/// <param name="timeStamp">最近プレゼントに追加されたタイムスタンプ</param>
		public bool CheckRoomShopNewTime(long timeStamp)
		{
			//新着対象衣装がない場合は -1 が返る
			long sale_timestamp = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.FindShopNewTime(SingletonMonoBehaviour<LocalData>.instance.roomSaveData.roomItemShopNewTime, timeStamp);
			
			// Zero counts as a hit, matching IsRoomItemShopNew; unlike UpdateRoomShopNewTime, this
			// neither checks the update flag nor stores the result.
			if(sale_timestamp >= 0) 
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// ルームショップ新着衣装情報をリセットした状態にする
		/// </summary>
		public void ResetRoomShopNewTime()
		{
			// Only _shopNewTime is reset; _shopNewTimeStampTime keeps its last value.
			_shopNewTime = SHOP_NEW_TIME_NONE;
		}

		/// <summary>
		/// ルームのショップアイテムに新着要素があるかどうか判定する
		/// </summary>
		/// <returns>新着要素ありかどうか</returns>
		public bool IsRoomItemShopNew()
		{
			// Reads only the stored value, so it reflects the last UpdateRoomShopNewTime or
			// ResetRoomShopNewTime, not current master data.
			if(_shopNewTime >= 0) 
			{
				return true;
			}
			return false;
		}
	}
}
