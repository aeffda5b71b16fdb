/*
 * Holds the client-side state of the room being shown: the background, floor and wall themes, the
 * items placed in the room keyed by serial ID, stored items, and items used in other rooms. Stored
 * and other-room items are both bucketed by item ID and then by level. It also keeps the timer
 * records for delivery boxes, ticket boards and gifts. Items move between these stores through the
 * Add*, SetUp* and Receipt* methods, which treat the current room ID as one bit of a short room
 * flag to decide whether an item belongs to storage or to another room. UpdataComparisonDate
 * snapshots serial IDs so that CheckComparisonDate can later classify where an item went, and a
 * running sort number orders placed items for the receive-all list.
 */
using System;
using System.Collections.Generic;

namespace Stage {

	/// <summary>
	/// 部屋データ管理.
	/// </summary>
	public class RoomDataManager : RoomSingleton<RoomDataManager>
	{
		//---------------------------------------------------
		// 定数(private).
		//---------------------------------------------------
		private const int SET_ROOM_ITEM_MAX 		= 100;

		// 全一覧受け取り時のソート番号の最大数
		private const int ALL_RECEIPT_SORT_NO_MAX	= 2000000000;	// int.MaxValue = 2147483647
	
		//---------------------------------------------------
		// public.
		//---------------------------------------------------
		/// <summary>
		/// Update API 種別.
		/// </summary>
		public enum eUpdateType
		{
			/// <summary>
			/// Each value is also an index into _updates, whose length is Max, so Floor, Wall and
			/// Theme use slots 0, 1 and 2.
			/// </summary>
			Floor = 0,		// 床
			Wall,			// 壁 
			Theme,			// テーマ
			Max,
		}

		/// <summary>
		/// 部屋遷移状態.
		/// </summary>
		public enum eRoomChangeStatus
		{
			/// <summary>
			/// IsUpdateApiAny reads this status and reports no pending update while it is Change;
			/// ResetRoomChangeStatus returns it to NotChange.
			/// </summary>
			NotChange = 0,			// 未遷移
			Change,					// 遷移中 (その場所で長くいる事があるので注意)
			ChangeAfter,			// 遷移してから処理した

			Max = 3,
		}

		/// <summary>
		/// 部屋アイテムの所持情報取得時の戻り値.
		/// </summary>
		public enum eRoomItemComparisonType
		{
			/// <summary>
			/// CheckComparisonDate and CheckComparisonThemeDate pick their results from these
			/// values by looking up serial IDs in the snapshot sets.
			/// </summary>
			Change_Room = 0,		// 変更中(該当アイテムが部屋中にある状態)
			NotChange_Room,			// 該当アイテムが部屋中にある状態
			NotChange_Storehouse,	// 該当アイテムが倉庫にある状態
			RoomToStorehouse,		// 部屋->倉庫
			RoomToOtherRoom,		// 部屋->別の部屋
			StorehouseToRoom,		// 倉庫->部屋
			StorehouseToOtherRoom,	// 倉庫->別の部屋
			Delete,					// Delete用
			Max,
		}
	
		//---------------------------------------------------
		// public メソッド(部屋データ).
		//---------------------------------------------------
		/// <summary>
		/// Api更新フラグ確認.
		/// </summary>
		public bool IsUpdateApi( eUpdateType type )
		{
			// Reads the raw flag, without the room-change gating that IsUpdateApiAny applies.
			return _updates[(int)type];
		}
		
		/// <summary>
		/// Api更新フラグ(いずれか)を確認.
		/// </summary>
		public bool IsUpdateApiAny()
		{
			// While a room change is in progress every flag is hidden, so pollers cannot start an
			// update mid-transition; the flags are kept rather than cleared and show again once
			// the status leaves Change.
			if( _roomChangeStatus == eRoomChangeStatus.Change ) {
				return false;
			}
			
			for( int i = 0; i < _updates.Length; i ++ ) {
				if( _updates[i] ) {
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Api更新フラグ設定（アイテムタイプ）.
		/// </summary>
		public void SetUpdateApiEnable( RoomDefine.eItemType itemType)
		{
			// Item types not listed set no flag; Wall and AlongTheWall share the Wall slot, and
			// all three theme types share the Theme slot.
			switch( itemType )
			{
			//床 Floor
			case RoomDefine.eItemType.Floor:
				_updates[(int)eUpdateType.Floor] = true;
				break;
				
			//壁	Wall
			case RoomDefine.eItemType.Wall:
			case RoomDefine.eItemType.AlongTheWall:
				_updates[(int)eUpdateType.Wall] = true;
				break;
				
			//テーマ
			case RoomDefine.eItemType.FloorTheme:
			case RoomDefine.eItemType.WallTheme:
			case RoomDefine.eItemType.BgTheme:
				_updates[(int)eUpdateType.Theme] = true;
				break;
			}
		}

		/// <summary>
		/// API更新するかどうか設定する.
		/// </summary>
		/// <param name="type">更新タイプ</param>
		public void SetUpdateApiEnable( eUpdateType type )
		{
			// Flags are only ever turned on here; ClearUpdateApiEnable or Init turns them off.
			_updates[(int)type] = true;			
		}

		/// <summary>
		/// Api更新フラグをクリア.
		/// </summary>
		public void ClearUpdateApiEnable()
		{
			for( int i = 0; i < _updates.Length; i ++ ) {
				_updates[i] = false;
			}
		}
		

		/// <summary>
		/// ゲーム内時間帯の取得
		/// </summary>
		/// <value>The time zone.</value>
		public TimeUtil.eTimeZone timeZone
		{
			set { _timeZone = value; }
			get { return _timeZone; }
		}
	
		/// <summary>
		/// 背景の取得.
		/// </summary>
		/// <value>The bg data.</value>
		public RoomWorkTempItemSetData bgData
		{
			// The background, floor and wall records are overwritten in place by AddBGData,
			// AddFloorData and AddWallData and reset by Init.
			get { return _bgData; }
		}
		
		/// <summary>
		/// 床の取得.
		/// </summary>
		/// <value>The floor data.</value>
		public RoomWorkTempItemSetData floorData
		{
			get { return _floorData; }
		}
		
		/// <summary>
		/// 壁の取得.
		/// </summary>
		/// <value>The wall data.</value>
		public RoomWorkTempItemSetData wallData
		{
			get { return _wallData; }
		}

		/// <summary>
		/// 設置している部屋アイテムの取得.
		/// </summary>
		/// <value>The setData.</value>
		public Dictionary<int, RoomWorkTempItemSetData> setData
		{
			// Returns the live dictionary, so callers' changes alter the placed-item state
			// directly; keys are serial IDs, with -1 used for a pending placement until
			// EntrySetUpSerialID rekeys it.
			get { return _setData; }
		}
	
		/// <summary>
		/// 保管している部屋アイテムの取得.
		/// </summary>
		/// <value>The store house data.</value>
		public Dictionary<int, Dictionary<int, List<RoomWorkTempItemStoreHouseData>>> storeHouseData
		{
			get {
				// Outer key is item ID, inner key is level; each list holds one entry per stored
				// copy, and several methods treat index 0 as the copy to move.
				return _storeHouseData;
			}
		}
		
		/// <summary>
		/// 他の部屋の部屋アイテムを取得.
		/// </summary>
		/// <value>The store house data.</value>
		public Dictionary<int, Dictionary<int, List<RoomWorkTempItemStoreHouseData>>> otherRoomData
		{
			get {
				// Same shape as storeHouseData, holding copies whose room flag names some room but
				// not the current one, as filtered by AddOtherRoomItemData.
				return _otherRoomData;
			}
		}
		
		/// <summary>
		/// 届きBOX管理データの取得.
		/// </summary>
		/// <value>The delivery box data.</value>
		public Dictionary<int, RoomWorkItempDeliveryBoxData> deliveryBoxData
		{
			// Reading an entry yields a copy, because the record type is a struct; change a record
			// by passing new values to AddDeliveryBoxData, which also re-registers its
			// notification.
			get { return _deliveryBoxData; }
		}
		
		/// <summary>
		/// チケットボード管理データの取得.
		/// </summary>
		/// <value>The ticket board data.</value>
		public Dictionary<int, RoomWorkItempTicketBoardData> ticketBoardData
		{
			// Same copy semantics as deliveryBoxData; update through AddTicketBoardData.
			get { return _ticketBoardData; }
		}
		
		/// <summary>
		/// プレゼントボックス管理データの取得.
		/// </summary>
		/// <value>The gift box data.</value>
		public Dictionary<int, RoomWorkItemGiftData> giftData
		{
			// Same copy semantics as deliveryBoxData; update through AddGiftData.
			get { return _giftData; }
		}

		/// <summary>
		/// マイセットリスト管理データの取得.
		/// </summary>
		/// <value>The my set data.</value>
		public Dictionary<int, MySetData> mySetData
		{
			// Exposed for callers only; nothing in this class fills it or clears it, including
			// Clear and Init.
			get { return _mySetData; }
		}

		/// <summary>
		/// 配置アイテムの比較対象データの取得.
		/// </summary>
		/// <value>The comparison storehouse.</value>
		public Dictionary<int, int> comparisonStorehouse
		{
			// Serial IDs that were in storage when UpdataComparisonDate last ran; each key equals
			// its value, so the dictionary serves as a set.
			get { return _comparisonStorehouse; }
		}
		
		/// <summary>
		/// 配置テーマの比較対象データの取得.
		/// </summary>
		/// <value>The comparison theme.</value>
		public Dictionary<int, int> comparisonTheme
		{
			// Serial IDs of the background, floor and wall themes at the last snapshot.
			get { return _comparisonTheme; }
		}

		/// <summary>
		///  倉庫アイテムの最大数取得設定.
		/// </summary>
		/// <value>The store house item max.</value>
		public int storeHouseItemMax
		{
			// Init overwrites this with the storage limit taken from the user data.
			set { _storeHouseItemMax = value; }
			get { return _storeHouseItemMax; }
		}
		
		/// <summary>
		///  設置アイテムの最大数取得.
		/// </summary>
		/// <value>The set room item max.</value>
		public int setRoomItemMax
		{
			// Set to the fixed room limit of 100 by Init and zero before Init runs.
			get { return _setRoomItemMax; }
		}
	
		/// <summary>
		/// 紐付いてるキャラリストの取得.
		/// </summary>
		/// <value>The card identifier list.</value>
		public List<RoomCharacterData> cardIDList
		{
			// Cleared by InitRoomChangeAfter on every room change, and by Init unless it is a
			// restart.
			get { return _cardIDList; }
		}

		/// <summary>
		/// 到着通知で起動させる際に取得した所持金の設定.
		/// </summary>
		/// <value>The old money.</value>
		public int oldMoney
		{
			// A value of -1 means no amount is held; see SetOldMoney and ResetOldMoney.
			get { return _oldMoney; }
		}

		/// <summary>
		/// アニメーション出現時に発生させるボイスデータの取得.
		/// </summary>
		/// <value>The old money.</value>
		public Dictionary<int, List<int>> voiceItemDic
		{
			// Cleared by Clear and InitRoomChangeAfter but not by Init.
			get { return _voiceItemDic; }
		}

		/// <summary>
		/// 部屋の最大数取得.
		/// </summary>
		/// <value>The roomNumMax.</value>
		public int roomNumMax
		{
			// Upper bound checked by GetRoomName; set through SetRoomNumMax.
			get { return _roomNumMax; }
		}

		/// <summary>
		/// メインの部屋IDの取得.
		/// </summary>
		/// <value>The roomNumMax.</value>
		public int mainRoomId
		{
			get { return _mainRoomId; }
		}

		/// <summary>
		/// IDがメインの部屋か判断
		/// </summary>
		/// <value>The roomNumMax.</value>
		public bool IsMainRoom()
		{
			// True when the room being shown is the main room; both IDs come from their own
			// setters.
			return _mainRoomId == _roomId;
		}
		
		/// <summary>
		/// 部屋IDの取得.
		/// </summary>
		/// <value>The roomNumMax.</value>
		public int roomId
		{
			// Room IDs start at 1: the theme methods shift 1 by roomId-1 to get the room's bit,
			// and SetRoomName indexes the favorite data at roomId-1.
			get { return _roomId; }
		}
	
		/// <summary>
		/// 遷移状態の取得.
		/// </summary>
		/// <value>The roomNumMax.</value>
		public eRoomChangeStatus roomChangeStatus
		{
			get { return _roomChangeStatus; }
			set { _roomChangeStatus = value; }
		}

		/// <summary>
		/// 部屋データリストの取得.
		/// </summary>
		/// <returns>部屋データリスト</returns>
		public List<RoomData> roomDataList
		{
			// Filled by SetRoomData, which appends, and emptied only by Clear.
			get { return _roomDataList; }
		}

		/// <summary>
		/// アイドル送りのデータ
		/// </summary>
		/// <returns></returns>
		public RoomIdolPresent roomIdolPresent
		{
			get{ return _roomIdolPresent; }
		}

		/// <summary>
		/// 指定部屋IDの部屋名を取得する.
		/// </summary>
		/// <returns>部屋名</returns>
		/// <param name="roomId">部屋ID</param>
		public string GetRoomName( int roomID )
		{
			// IDs outside 1 to _roomNumMax return the empty string without searching; inside that
			// range the first entry with a matching roomId wins, and no match also yields the
			// empty string.
			if( 0 < roomID && roomID <= _roomNumMax ) {
				for( int i = 0; i < _roomDataList.Count; i++ )
				{
					if( roomID == _roomDataList[i].roomId )
					{
						return _roomDataList[i].roomName;
					}
				}
			}
			return string.Empty;
		}
		/// <summary>
		/// Renames the current room (_roomId) both in _roomDataList and in the favorite data held
		/// by WorkDataManager.
		/// </summary>
		public void SetRoomName( string name )
		{
			for( int i = 0; i < _roomDataList.Count; i++ )
			{
				if( _roomId == _roomDataList[i].roomId )
				{
					// Reading the element, renaming it and writing it back keeps the list correct
					// whether RoomData is a struct or a class.
					RoomData temp = _roomDataList[i];
					temp.roomName = name;
					_roomDataList[i] = temp;
					// The favorite dictionary is indexed by roomId-1, so room 1 is entry 0; the
					// loop does not break, so every list entry with this ID is renamed.
					SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.dictionary[_roomId-1].roomName = name;
				}
			}
		}

		/// <summary>
		/// お気に入り(アイドル)設定用のシリアルID
		/// </summary>
		/// <value>idolSerialIdList</value>
		public List<int> idolSerialIdList
		{
			get { return _idolSerialIdList; }
		}

		//---------------------------------------------------
		// public メソッド(部屋).
		//---------------------------------------------------
		/// <summary>
		/// クリア.
		/// </summary>
		public void Clear()
		{
			// Empties the item stores, the snapshots and the lists, but leaves the theme records,
			// update flags, delivery, ticket and gift records, my-set data and the sort base
			// number as they are.
			_setData.Clear();
			_storeHouseData.Clear();
			_otherRoomData.Clear();

			_cardIDList.Clear();
			_voiceItemDic.Clear();
			_idolSerialIdList.Clear();
			_roomDataList.Clear();
			_comparisonData.Clear();
			_comparisonStorehouse.Clear();
			_comparisonTheme.Clear();
		}
	
		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init(bool isRestart=false)
		{
			// The storage capacity is re-read from the user data and cast to int on each call,
			// while the room capacity is the fixed constant.
			_storeHouseItemMax = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.roomStrageMaxNum;
			_setRoomItemMax = SET_ROOM_ITEM_MAX;
			_setData.Clear();
			_storeHouseData.Clear();
			_otherRoomData.Clear();
			
			_comparisonData.Clear();
			_comparisonStorehouse.Clear();
			_comparisonTheme.Clear();

			//リスタート時はclearしない
			if( !isRestart ) {
				// On a restart the linked character list is kept; the other stores here are reset
				// either way.
				_cardIDList.Clear();
			}
			_idolSerialIdList.Clear();

			// Same effect as ClearUpdateApiEnable.
			for( int i = 0; i < _updates.Length; i ++ ) {
				_updates[i] = false;
			}			
		
			// AddBGData, AddFloorData and AddWallData treat an _itemID of -1 as an empty slot when
			// deciding whether to move the previous theme.
			_bgData.Init();
			_floorData.Init();
			_wallData.Init();
		}
	
		/// <summary>
		/// 部屋遷移後の初期化処理(ここの初期化を追加してください).
		/// </summary>
		public void InitRoomChangeAfter()
		{
			// Runs after each room change; of this class's state, only the voice data and the
			// character list are reset per room.
			_voiceItemDic.Clear();
			_cardIDList.Clear();
		}
		
		/// <summary>
		/// 生成.
		/// </summary>
		public void Create()
		{
			
		}
		
		/// <summary>
		/// 更新.
		/// </summary>
		public void Update()
		{
			
		}

		/// <summary>
		/// 紐付いてるキャラリストに追加.
		/// </summary>
		/// <param name="charaData">キャラ情報.</param>
		public void AddCardID( RoomCharacterData charaData )
		{
			// Appends without any duplicate check.
			_cardIDList.Add(charaData);
		}
	
		/// <summary>
		/// 背景データを追加.
		/// </summary>
		/// <param name="serialID">Serial I.</param>
		/// <param name="itemID">Item I.</param>
		/// <param name="level">Level.</param>
		/// <param name="settingFlag">適用部屋フラグ.</param>
		public void AddBGData( int serialID, int itemID, int level, short settingFlag=0 )
		{
			// The current room becomes one bit of a short flag: room 1 gives 1 and room 3 gives
			// 1<<2 = 4. The caller's flag is widened to include that bit, so the new background
			// always counts as used here.
			short currentRoomFlag = (short)(1 << (RoomSingleton<RoomDataManager>.instance.roomId-1));
			settingFlag |= currentRoomFlag;
			
			// The old item is released and moved only when a different item replaces it; re-adding
			// the same item ID just overwrites the fields.
			if( _bgData._itemID != -1 ) {
				if( itemID != _bgData._itemID ) {
					//リソースの解除
					SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.RemoveDownLoadRoomItemResource( _bgData._itemID, _bgData._level );
					// If the old background was used only in this room (its flag equals this
					// room's bit alone), it goes back to storage. Otherwise this room's bit is
					// cleared and the item is listed under other rooms. Example in room 2: flag 6
					// (rooms 2 and 3) becomes 4.
					if( _bgData._lastSettingFlag == currentRoomFlag ) {
						//倉庫へ
						AddStoreHouseData( _bgData._serialID, _bgData._itemID, _bgData._level, 0, 0 );
					}
					else {
						//他の部屋へ
						_bgData._lastSettingFlag &= (short)(~currentRoomFlag);
						AddOtherRoomItemData( _bgData._serialID, _bgData._itemID, _bgData._level, 0, _bgData._lastSettingFlag );		
					}
				}
			}
			
			_bgData._serialID 	= serialID;		//シリアルID
			_bgData._itemID 	= itemID;		//アイテムID
			_bgData._level 		= level;		//レベル
			_bgData._levelUpStartTime = 0; 		//レベル上げ開始時間
			// Position numbers 0, 1 and 2 tell the background, floor and wall apart; theme records
			// never carry a level-up timer.
			_bgData._posNo		= 0;			//Position番号
			_bgData._dirType 	= RoomDefine.DirType.Right;		//方向タイプ
			_bgData._lastSettingFlag = settingFlag;	//前回の配置先
			_bgData.UpdateMasterData();
		}
		
		/// <summary>
		/// 床データを追加.
		/// </summary>
		/// <param name="serialID">Serial I.</param>
		/// <param name="itemID">Item I.</param>
		/// <param name="level">Level.</param>
		/// <param name="settingFlag">適用部屋フラグ.</param>
		public void AddFloorData( int serialID, int itemID, int level, short settingFlag=0 )
		{
			// Same room-bit handling as AddBGData, applied to the floor record, whose position
			// number is 1.
			short currentRoomFlag = (short)(1 << (RoomSingleton<RoomDataManager>.instance.roomId-1));
			settingFlag |= currentRoomFlag;
			if( _floorData._itemID != -1 ) {
				if( itemID != _floorData._itemID ) {
					//リソースの解除
					SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.RemoveDownLoadRoomItemResource( _floorData._itemID, _floorData._level );
					if( _floorData._lastSettingFlag == currentRoomFlag ) {
						//倉庫へ
						AddStoreHouseData( _floorData._serialID, _floorData._itemID, _floorData._level, 0, 0);
					}
					else {
						//他の部屋へ
						_floorData._lastSettingFlag &= (short)(~currentRoomFlag);
						AddOtherRoomItemData( _floorData._serialID, _floorData._itemID, _floorData._level, 0, _floorData._lastSettingFlag );		
					}
				}
			}

			_floorData._serialID 		= serialID;		//シリアルID
			_floorData._itemID 			= itemID;		//アイテムID
			_floorData._level 			= level;		//レベル
			_floorData._levelUpStartTime = 0; 			//レベル上げ開始時間
			_floorData._posNo			= 1;			//Position番号
			_floorData._dirType 		= RoomDefine.DirType.Right;		//方向タイプ
			_floorData._lastSettingFlag = settingFlag;	//稼働部屋
			_floorData.UpdateMasterData();
		}

		/// <summary>
		/// 壁データを追加.
		/// </summary>
		/// <param name="serialID">Serial I.</param>
		/// <param name="itemID">Item I.</param>
		/// <param name="level">Level.</param>
		/// <param name="settingFlag">適用部屋フラグ.</param>
		public void AddWallData( int serialID, int itemID, int level, short settingFlag=0 )
		{
			// Same handling as AddFloorData, applied to the wall record, whose position number is
			// 2.
			short currentRoomFlag = (short)(1 << (RoomSingleton<RoomDataManager>.instance.roomId-1));
			settingFlag |= currentRoomFlag;

			if( _wallData._itemID != -1 ) {
				if( itemID != _wallData._itemID ) {
					//リソースの解除
					SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.RemoveDownLoadRoomItemResource( _wallData._itemID, _wallData._level );
					if( _wallData._lastSettingFlag == currentRoomFlag ) {
						//倉庫へ
						AddStoreHouseData( _wallData._serialID, _wallData._itemID, _wallData._level, 0, 0 );
					}
					else {
						//他の部屋へ
						_wallData._lastSettingFlag &= (short)(~currentRoomFlag);
						AddOtherRoomItemData( _wallData._serialID, _wallData._itemID, _wallData._level, 0, _wallData._lastSettingFlag );		
					}
				}
			}
			
			_wallData._serialID 		= serialID;		//シリアルID
			_wallData._itemID 			= itemID;		//アイテムID
			_wallData._level 			= level;		//レベル
			_wallData._levelUpStartTime = 0; 			//レベル上げ開始時間
			_wallData._posNo 			= 2;			//Position番号
			_wallData._dirType 			= RoomDefine.DirType.Right;		//方向タイプ
			_wallData._lastSettingFlag = settingFlag;	//稼働部屋
			_wallData.UpdateMasterData();
		}
		
		/// <summary>
		/// 設置システムのデータを追加.
		/// </summary>
		/// <returns>追加した設置システムのデータ</returns>
		/// <param name="serialID">Serial I.</param>
		/// <param name="itemID">Item I.</param>
		/// <param name="level">Level.</param>
		/// <param name="levelUpStartTime">Level up start time.</param>
		/// <param name="posNo">Position no.</param>
		/// <param name="dirType">Dir type.</param>
		/// <param name="settingFlag">適用部屋フラグ.</param>
		/// <param name="allReceiptSortNo">全一覧でのソート番号.</param>
		public RoomWorkTempItemSetData AddSetUpData( int serialID, int itemID, int level, long levelUpStartTime, int posNo, RoomDefine.DirType dirType, short settingFlag=0, int allReceiptSortNo=-1 )
		{
			RoomWorkTempItemSetData setData;

			// An existing entry for the serial is reused and overwritten, so two calls with one
			// serial leave a single entry holding the last values.
			if( _setData.ContainsKey(serialID) ) {
				setData = _setData[serialID];
			} else {
				setData = new RoomWorkTempItemSetData();
			}

			// 全一覧でのソート番号
			if( allReceiptSortNo < 0 ) {
				// A negative sort number asks for the next one: with a base of 5, the item gets 6
				// and the base becomes 6. A supplied number above the base raises the base (base
				// 5, given 10, becomes 10), so later automatic numbers stay above every number
				// seen.
				_allReceiptSortBaseNo ++;
				allReceiptSortNo = _allReceiptSortBaseNo;
			} else if( _allReceiptSortBaseNo < allReceiptSortNo ) {
				_allReceiptSortBaseNo = allReceiptSortNo;
			}

			setData._serialID 			= serialID;			//シリアルID
			setData._itemID 			= itemID;			//アイテムID
			setData._level 				= level;			//レベル
			setData._levelUpStartTime 	= levelUpStartTime;	//レベルアップ開始時間
			setData._posNo 				= posNo;			//配置場所
			setData._dirType 			= dirType;			//配置向き
			setData._lastSettingFlag 	= settingFlag;		//適用部屋フラグ
			setData._allReceiptSortNo	= allReceiptSortNo;	//全一覧でのソート番号
			setData.UpdateMasterData();

			// The entry is written back before it is returned, so the caller gets the stored
			// value.
			_setData[serialID] = setData;
			return _setData[serialID];
		}
			
		/// <summary>
		/// 保管庫のデータを追加.
		/// </summary>
		/// <param name="serialID">Serial I.</param>
		/// <param name="itemID">Item I.</param>
		/// <param name="level">Level.</param>
		/// <param name="levelUpStartTime">Level up start time.</param>
		/// <param name="settingFlag">適用部屋フラグ.</param>
		public void AddStoreHouseData( int serialID, int itemID, int level, long levelUpStartTime, short settingFlag=0 )
		{
			// Items missing from the item master are dropped without storing anything.
			MasterRoomItem itemMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem;
			MasterRoomItem.RoomItem roomItem = itemMaster.GetDataFromId( itemID );
			if( roomItem == null ) {
				return;
			}
			
			// A theme already applied in the current room is not put into storage. With flag 5 in
			// room 3, bit 2 is set, so the theme is skipped. A flag of 0 skips this test, and that
			// is how the theme and receipt methods force an item into storage.
			if( settingFlag != 0 ) {
				if( roomItem.type == RoomDefine.eItemType.FloorTheme
				   || roomItem.type == RoomDefine.eItemType.WallTheme
				   || roomItem.type == RoomDefine.eItemType.BgTheme ) {
					if ((settingFlag >> (_roomId-1)&1) == 1) {
						return;
					}
				}
			}
			
			RoomWorkTempItemStoreHouseData storeHouse;
			storeHouse = new RoomWorkTempItemStoreHouseData();
			storeHouse._serialID 				= serialID;			//シリアルID
			storeHouse._itemID 					= itemID;			//アイテムID
			storeHouse._level 					= level;			//レベル
			storeHouse._levelUpStartTime		= levelUpStartTime;	//レベルアップ開始時間
			storeHouse._settingFlag 			= settingFlag;		//決定しているフラグ
			storeHouse.UpdateMasterData();
			
			// Buckets are created on demand and never removed when emptied, so a key can map to an
			// empty list until Clear or Init runs.
			if( !_storeHouseData.ContainsKey(itemID)) {
				_storeHouseData[itemID] = new Dictionary<int, List<RoomWorkTempItemStoreHouseData>>();
			}
			if( !_storeHouseData[itemID].ContainsKey(level)) {
				_storeHouseData[itemID].Add(level, new List<RoomWorkTempItemStoreHouseData>() );
			}
			
			_storeHouseData[itemID][level].Add( storeHouse );
		}
		
		/// <summary>
		/// 他の部屋の配置物データを追加.
		/// </summary>
		/// <param name="serialID">Serial I.</param>
		/// <param name="itemID">Item I.</param>
		/// <param name="level">Level.</param>
		/// <param name="levelUpStartTime">Level.</param>
		/// <param name="settingFlag">適用部屋フラグ.</param>
		public void AddOtherRoomItemData( int serialID, int itemID, int level, long levelUpStartTime, short settingFlag )
		{
			// Same master lookup as AddStoreHouseData.
			MasterRoomItem itemMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem;
			MasterRoomItem.RoomItem roomItem = itemMaster.GetDataFromId( itemID );
			if( roomItem == null ) {
				return;
			}

			//所持配置物かを判定
			if( settingFlag == 0 ) {
				return;
			}
			// A flag of 0 means the item is used in no room, and a flag holding the current room's
			// bit means it belongs here; neither case goes into other-room data. Example in room
			// 1: flag 6 passes, flag 7 does not.
			if( (settingFlag >> (_roomId-1)&1) == 1 ) {
				return;
			}
			
			RoomWorkTempItemStoreHouseData storeHouse;
			storeHouse = new RoomWorkTempItemStoreHouseData();
			storeHouse._serialID 				= serialID;			//シリアルID
			storeHouse._itemID 					= itemID;			//アイテムID
			storeHouse._level 					= level;			//レベル
			storeHouse._levelUpStartTime 		= levelUpStartTime;	//レベルアップ開始時間
			storeHouse._settingFlag 			= settingFlag;		//決定しているフラグ
			storeHouse.UpdateMasterData();

			if( !_otherRoomData.ContainsKey(itemID)) {
				_otherRoomData[itemID] = new Dictionary<int, List<RoomWorkTempItemStoreHouseData>>();
			}
			if( !_otherRoomData[itemID].ContainsKey(level)) {
				_otherRoomData[itemID].Add(level, new List<RoomWorkTempItemStoreHouseData>() );
			}
			
			_otherRoomData[itemID][level].Add( storeHouse );

			// A running level-up timer marks this as the other-room item under level-up.
			// RoomItemManager holds only one such item, so a later call overwrites the earlier
			// item's ID, name and serial; LevelUpOtherRoomItemData relies on the item ID stored
			// here.
			if( levelUpStartTime != 0 ) {
				RoomSingleton<RoomItemManager>.instance.nowLvupItemIndexOtherRoom = itemID;
				RoomSingleton<RoomItemManager>.instance.nowLvupItemNameOtherRoom = (string)roomItem.name;		//名前
				RoomSingleton<RoomItemManager>.instance.nowLvupItemSerialOtherRoom = serialID;
			}
		}
		
		/// <summary>
		/// 他の部屋の配置物のレベルアップ.
		/// </summary>
		/// <param name="serialID">Serial ID.</param>
		/// <param name="levelUp">Level up.</param>
		public void LevelUpOtherRoomItemData( int serialID, int levelUp )
		{
			// The item ID comes from RoomItemManager, set by AddOtherRoomItemData, so serialID is
			// searched for only under that item.
			int itemId = RoomSingleton<RoomItemManager>.instance.nowLvupItemIndexOtherRoom;
			if( _otherRoomData.ContainsKey(itemId) ) {
				int levelHouseNum = 0;
				int i = 0;
				Dictionary<int, List<RoomWorkTempItemStoreHouseData>> tmp = _otherRoomData[itemId];
				foreach( int key in tmp.Keys ) {
					levelHouseNum = tmp[key].Count;
					for( i = 0; i < levelHouseNum; i++ ) {
						if( serialID == tmp[key][i]._serialID ) {
							RoomWorkTempItemStoreHouseData data = tmp[key][i];
							// The copy is re-added at the new level with its timer cleared,
							// keeping its room flag.
							AddOtherRoomItemData(data._serialID, data._itemID, levelUp, 0, data._settingFlag);
							if( key != levelUp ) { //ここに到達した時点で上のAddで配置する場所以外は消してよい状態。ただしlvが変わらなかったら自己消滅してしまうので防止。
								tmp[key].RemoveAt(i);
							}
							// Returning at once matters: the re-add may have inserted a new level
							// key into tmp, and continuing the foreach over tmp.Keys after that
							// would throw.
							return;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// 届きBOX管理データを追加.
		/// </summary>
		/// <param name="serialID">Serial ID.</param>
		/// <param name="parcelNum">Parcel number.</param>
		/// <param name="stockSec">Stock second.</param>
		/// <param name="lastCalcTime">Last calc time.</param>
		public void AddDeliveryBoxData( int serialID, int parcelNum, int stockSec, long lastCalcTime )
		{
			RoomWorkItempDeliveryBoxData deliveryBoxData;

			// Upserts by serial; the record type is a struct (GetDeliveryBoxData assigns fields of
			// an unassigned local), so the changed copy must be stored back at the end.
			if( !_deliveryBoxData.ContainsKey(serialID) ) {
				deliveryBoxData = new RoomWorkItempDeliveryBoxData();
			} else {
				deliveryBoxData = _deliveryBoxData[serialID];
			}

			deliveryBoxData._serialID 		= serialID;		//シリアルID
			deliveryBoxData._parcelNum 		= parcelNum; 	//収穫した時の宅配便個数
			deliveryBoxData._stockSec 		= stockSec; 	//収穫するまでの必要秒数
			deliveryBoxData._lastCalcTime 	= lastCalcTime;	//最後に計算した時間

			// 通知登録
			SingletonMonoBehaviour<PushNotificationManager>.instance.ReqLocalNotificationDeliveryBox(deliveryBoxData);

			// The notification is requested on every call, plain updates included, before the
			// record is stored.
			_deliveryBoxData[serialID] = deliveryBoxData;
		}
		
		/// <summary>
		/// チケットボード管理データを追加.
		/// </summary>
		/// <param name="serialID">Serial ID.</param>
		/// <param name="ticketNum">Ticket number.</param>
		/// <param name="stockSec">Stock second.</param>
		/// <param name="lastCalcTime">Last calc time.</param>
		public void AddTicketBoardData( int serialID, int ticketNum, int stockSec, long lastCalcTime )
		{
			// Same upsert, notification and write-back pattern as AddDeliveryBoxData, for ticket
			// boards.
			RoomWorkItempTicketBoardData ticketBoardData;
			
			if( !_ticketBoardData.ContainsKey(serialID) ) {
				ticketBoardData = new RoomWorkItempTicketBoardData();
			} else {
				ticketBoardData = _ticketBoardData[serialID];
			}
			
			ticketBoardData._serialID 		= serialID;		//シリアルID
			ticketBoardData._ticketNum 		= ticketNum; 	//収穫した時の宅配便個数
			ticketBoardData._stockSec 		= stockSec; 	//収穫するまでの必要秒数
			ticketBoardData._lastCalcTime 	= lastCalcTime;	//最後に計算した時間
			
			// 通知登録
			SingletonMonoBehaviour<PushNotificationManager>.instance.ReqLocalNotificationTicketBoard( ticketBoardData );
			
			_ticketBoardData[serialID] = ticketBoardData;
		}

		/// <summary>
		/// プレゼントボックス管理データを追加.
		/// </summary>
		/// <param name="serialID">Serial ID.</param>
		/// <param name="giftNum">Ticket number.</param>
		/// <param name="stockSec">Stock second.</param>
		/// <param name="lastCalcTime">Last calc time.</param>
		public void AddGiftData( int serialID, int giftNum, int stockSec, long lastCalcTime )
		{
			// Same upsert, notification and write-back pattern as AddDeliveryBoxData, for gifts.
			RoomWorkItemGiftData giftData;
			
			if( !_giftData.ContainsKey(serialID) ) {
				giftData = new RoomWorkItemGiftData();
			} else {
				giftData = _giftData[serialID];
			}
			
			giftData._serialID 		= serialID;		//シリアルID
			giftData._giftNum 		= giftNum; 	//収穫した時の宅配便個数
			giftData._stockSec 		= stockSec; 	//収穫するまでの必要秒数
			giftData._lastCalcTime 	= lastCalcTime;	//最後に計算した時間
			
			// 通知登録
			SingletonMonoBehaviour<PushNotificationManager>.instance.ReqLocalNotificationGift( giftData );
			
			_giftData[serialID] = giftData;
		}
		
		/// <summary>
		/// 売却したアイテムの情報を削除する.
		/// </summary>
		/// <param name="sellData">売却対象アイテムの配置物情報</param>
		/// <param name="itemNum">売却する個数</param>
		public void SellStoreHouseData( RoomWorkTempItemStoreHouseData sellData, int itemNum )
		{
			// Removes the first itemNum copies of the bucket for sellData's item and level, not
			// sellData itself; the bucket must exist and hold at least itemNum copies, because
			// RemoveRange throws otherwise.
			_storeHouseData[sellData._itemID][sellData._level].RemoveRange(0, itemNum);
		}
		
		/// <summary>
		/// 指定したアイテムを指定の場所に設置する.
		/// </summary>
		/// <returns>戻り値：配置したアイテム情報</returns>
		/// <param name="setData"> 配置対象</param>
		/// <param name="posNo">設置対象</param>
		/// <param name="dirType">設置向き</param>
		public RoomWorkTempItemSetData SetUpItem( RoomWorkTempItemStoreHouseData setData, int posNo, RoomDefine.DirType dirType )
		{
			// Takes the first copy out of the bucket, treating it as setData, then places setData
			// with room flag 0 and a fresh sort number.
			_storeHouseData[setData._itemID][setData._level].RemoveAt(0);
			return AddSetUpData( setData._serialID, setData._itemID, setData._level, setData._levelUpStartTime, posNo, dirType, 0 );
		}

		/// <summary>
		/// 比較用データを追加.
		/// </summary>
		/// <param name="serialID">Serial ID.</param>
		public void AddComparisonData( int serialID )
		{
			// The value equals the key, and only presence is ever checked.
			if( !_comparisonData.ContainsKey(serialID) ) {
				_comparisonData[serialID] = serialID;
			}
		}

		/// <summary>
		/// 比較用配置アイテムデータを追加.
		/// </summary>
		/// <param name="serialID">Serial ID.</param>
		public void AddComparisonStorehouse( int serialID )
		{
			if( !_comparisonStorehouse.ContainsKey(serialID) ) {
				_comparisonStorehouse[serialID] = serialID;
			}
		}
		
		/// <summary>
		/// 比較用配置テーマデータを追加.
		/// </summary>
		/// <param name="serialID">Serial ID.</param>
		public void AddComparisonTheme( int serialID )
		{
			if( !_comparisonTheme.ContainsKey(serialID) ) {
				_comparisonTheme[serialID] = serialID;
			}
		}
		
		/// <summary>
		/// 部屋配置物を監視する為に、比較データのソート.
		/// </summary>
		public void UpdataComparisonDate()
		{
			//比較用に現状の部屋配置物を取得しておく
			_comparisonData.Clear();
			_comparisonStorehouse.Clear();
			_comparisonTheme.Clear();
			// Placed items go into the room set, every stored copy into the storage set, and the
			// three theme serials into the theme set; other-room data is not recorded.
			foreach( int key in setData.Keys ) {
				AddComparisonData(setData[key]._serialID);
			}

			//比較用に現状の倉庫内にある配置物を取得しておく
			int i = 0, levelHouseNum = 0;
			foreach( int itemKey in _storeHouseData.Keys ) {
				foreach( int levelKey in _storeHouseData[itemKey].Keys ) {
					levelHouseNum = _storeHouseData[itemKey][levelKey].Count;
					for( i = 0; i < levelHouseNum; i ++ ) {
						AddComparisonStorehouse(_storeHouseData[itemKey][levelKey][i]._serialID);
					}
				}
			}

			// Theme serials are added even for an empty slot, whatever serial Init left there.
			AddComparisonTheme(_bgData._serialID);
			AddComparisonTheme(_floorData._serialID);
			AddComparisonTheme(_wallData._serialID);
		}
		
		/// <summary>
		/// 比較データから対象ができたかを判定する.
		/// </summary>
		/// <returns>戻り値:eRoomItemComparisonType(判定結果)</returns>
		/// <param name="serialID">Serial ID.</param>
		/// <param name="isStoreHouse">If set to <c>true</c> is store house.(倉庫アイテムか判定)</param>
		public eRoomItemComparisonType CheckComparisonDate( int serialID, bool isStoreHouse)
		{
			// For an item now in the room: a hit in the room or theme snapshot gives
			// NotChange_Room; otherwise a hit in the storage snapshot gives RoomToStorehouse;
			// otherwise the result is RoomToOtherRoom.
			if( !isStoreHouse ) {
				bool result = _comparisonData.ContainsKey(serialID);	//部屋中チェック
				if( !result ) {
					result = _comparisonTheme.ContainsKey(serialID);
				}		//テーマチェック


				if( result ) {
					//配置物以外の部屋配置物が存在
					return eRoomItemComparisonType.NotChange_Room;
				}
				//存在しないのはまた別の理由(倉庫中に存在するか)
				result = _comparisonStorehouse.ContainsKey(serialID);
				return result ? eRoomItemComparisonType.RoomToStorehouse : eRoomItemComparisonType.RoomToOtherRoom;
			}
			else {
				//倉庫中に存在か
				bool result = _comparisonStorehouse.ContainsKey(serialID);
				// For an item now in storage: a hit in the storage snapshot gives
				// NotChange_Storehouse; a hit in the theme or room snapshot gives
				// StorehouseToRoom; no hit gives StorehouseToOtherRoom.
				if( result ) {
					return eRoomItemComparisonType.NotChange_Storehouse;
				}
				//倉庫中には存在しない
				result = _comparisonTheme.ContainsKey(serialID);
				if( result ) {
					//配置物以外の部屋配置物が存在(テーマ)
					return eRoomItemComparisonType.StorehouseToRoom;
				}
				result = _comparisonData.ContainsKey(serialID);
				return result ? eRoomItemComparisonType.StorehouseToRoom : eRoomItemComparisonType.StorehouseToOtherRoom;
			}
		}
		
		/// <summary>
		/// 比較データから対象ができたかを判定する.(テーマのみ).
		/// </summary>
		/// <returns>戻り値:eRoomItemComparisonType(判定結果)</returns>
		/// <param name="serialID">Serial ID.</param>
		public eRoomItemComparisonType CheckComparisonThemeDate( int serialID )
		{
			// Only the theme and storage snapshots are consulted; the placed-item set is ignored.
			bool result = _comparisonTheme.ContainsKey(serialID);
			if( !result ) {
				//テーマが存在しない
				result = _comparisonStorehouse.ContainsKey(serialID);	//倉庫中に存在か
				return result ? eRoomItemComparisonType.RoomToStorehouse : eRoomItemComparisonType.RoomToOtherRoom;
			}
			return eRoomItemComparisonType.NotChange_Room;
		}

		/// <summary>
		/// 指定したアイテムを指定の場所に設置する.お買い物/ガチャ/ミニデリバリー用
		/// </summary>
		/// <returns>戻り値：配置したアイテム情報</returns>
		/// <param name="itemId">アイテムID</param>
		/// <param name="itemLevel">アイテムLevel</param>
		/// <param name="posNo">設置対象</param>
		/// <param name="isOtherRoom">他の部屋のアイテムか</param>
		public RoomWorkTempItemSetData SetUpItem( int itemId, int itemLevel, int posNo, bool isOtherRoom=false )
		{
			RoomWorkTempItemStoreHouseData setData;

			// Index 0 of the bucket is used, so the bucket must exist and be non-empty; a missing
			// key throws KeyNotFoundException and an empty list throws
			// ArgumentOutOfRangeException.
			if( !isOtherRoom ) {
				setData = _storeHouseData[itemId][itemLevel][0];
			}
			else {
				setData = _otherRoomData[itemId][itemLevel][0];
			}

			// Unlike the other SetUpItem, this keeps the source copy's room flag, and placement
			// always faces Right.
			RoomWorkTempItemSetData retData = AddSetUpData( setData._serialID, setData._itemID, setData._level, setData._levelUpStartTime, posNo, RoomDefine.DirType.Right, setData._settingFlag );
		
			if( !isOtherRoom ) {
				// The copy is removed only after AddSetUpData returns; retData carries the same
				// item ID and level as the source copy.
				_storeHouseData[retData._itemID][retData._level].RemoveAt(0);
			} else {
				_otherRoomData[retData._itemID][retData._level].RemoveAt(0);
			}
			
			RoomDefine.eItemFuncType itemFunc = retData._funcType;
		
			// Only items coming from storage restart their timers. An existing delivery box,
			// ticket board or gift record gets its last calculation time set to the server time
			// and is re-added, which also re-requests its notification; items with no record are
			// left alone.
			if( !isOtherRoom ) {
				switch( itemFunc )
				{
				//届きBOX
				case RoomDefine.eItemFuncType.DeliveryBox:
					int serialId = setData._serialID;
					RoomDataManager manager = RoomSingleton<RoomDataManager>.instance;
					if( manager._deliveryBoxData.ContainsKey(serialId) ) {
						// The record is a struct copy, so the new time takes effect only through
						// the Add call below.
						RoomWorkItempDeliveryBoxData temp = manager.deliveryBoxData[serialId];
						temp._lastCalcTime = TimeUtil.GetServerTimeStamp();
						manager.AddDeliveryBoxData(serialId, temp._parcelNum, temp._stockSec, temp._lastCalcTime);
					}
					break;
				
				//チケットボード
				case RoomDefine.eItemFuncType.TicketBoard:
					int serialId2 = setData._serialID;
					RoomDataManager manager2 = RoomSingleton<RoomDataManager>.instance;
					if( manager2._ticketBoardData.ContainsKey(serialId2) ) {
						RoomWorkItempTicketBoardData temp2 = manager2.ticketBoardData[serialId2];
						temp2._lastCalcTime = TimeUtil.GetServerTimeStamp();
						manager2.AddTicketBoardData(serialId2, temp2._ticketNum, temp2._stockSec, temp2._lastCalcTime);
					}
					break;

				//プレゼント
				case RoomDefine.eItemFuncType.Gift:
					int serialId3 = setData._serialID;
					RoomDataManager manager3 = RoomSingleton<RoomDataManager>.instance;
					if( manager3._giftData.ContainsKey(serialId3) ) {
						RoomWorkItemGiftData temp3 = manager3.giftData[serialId3];
						temp3._lastCalcTime = TimeUtil.GetServerTimeStamp();
						manager3.AddGiftData(serialId3, temp3._giftNum, temp3._stockSec, temp3._lastCalcTime);
					}
					break;
				}
			}
			
			return retData;
		}
		
		/// <summary>
		/// マイセット用.指定したアイテムを指定の場所に設置する.
		/// </summary>
		/// <returns>戻り値：配置したアイテム情報</returns>
		/// <param name="serialID">アイテムシリアルID</param>
		/// <param name="itemID">アイテムID</param>
		/// <param name="posNo">ポジション</param>
		/// <param name="dirType">方向</param>
		public RoomWorkTempItemSetData SetUpItemForMySet( int serialID, int itemID, int posNo, RoomDefine.DirType dirType )
		{//倉庫内からアイテムを持ってきて設置する。
			int levelHouseNum = 0;
			// ↓目的の配置物があるのかレベルを回せるようになるまで調べる
			if( !_storeHouseData.ContainsKey(itemID) ) { return new RoomWorkTempItemSetData(); }
			// An unknown item ID, or a serial not found at any level, returns a new default record
			// rather than throwing.
			foreach( int levelKey in _storeHouseData[itemID].Keys ) {
				levelHouseNum = _storeHouseData[itemID][levelKey].Count;
				if(levelHouseNum == 0) { continue;}
				// ↓目的の配置物を特定、設置
				for( int i = 0; i < levelHouseNum; i++ ) {
					RoomWorkTempItemStoreHouseData setData = _storeHouseData[itemID][levelKey][i];
					if(setData._serialID == serialID) {
						// The first call places the item with its stored room flag; after the
						// storage copy is removed, the second call overwrites the same _setData
						// entry with flag 0. Each call takes a new sort number, so the base
						// advances by two.
						RoomWorkTempItemSetData returnData = AddSetUpData( serialID, itemID, levelKey, setData._levelUpStartTime, posNo, dirType, _storeHouseData[itemID][levelKey][i]._settingFlag );
				        // Returning straight after RemoveAt keeps both loops from running on the
				        // changed list.
				        _storeHouseData[itemID][levelKey].RemoveAt(i);
						return AddSetUpData( serialID, itemID, levelKey, returnData._levelUpStartTime, posNo, dirType, 0 );
					}
				}
			}
			return new RoomWorkTempItemSetData();
		}
			
		/// <summary>
		/// 指定したアイテムを削除する.
		/// </summary>
		/// <param name="SerialID">削除対象アイテムのシリアルID</param>
		public void DeleteSetUpItem( int SerialID )
		{
			// Matches on the stored record's serial rather than the key; the break is required
			// because removing from a Dictionary during foreach makes the next enumeration step
			// throw.
			foreach( int key in _setData.Keys ) {
				if( _setData[key]._serialID == SerialID ) {
					_setData.Remove(key);
					break;
				}
			}
		}
	
		/// <summary>
		/// 指定したアイテムを削除し、アイテム指定の倉庫に登録する.
		/// </summary>
		/// <param name="receiptData">削除対象アイテムの配置情報</param>
		public void ReceiptItem( RoomWorkTempItemSetData receiptData )
		{
			//強制で、その部屋での倉庫に返す(settingFlgが0か、自身がたっていなければ)
			if( receiptData._lastSettingFlag == 0 ) {
				//届きBoxから参照を切る
				foreach( int key in _deliveryBoxData.Keys ) {
					// With flag 0, the item's delivery box, ticket board and gift records are
					// dropped along with its placement, and it returns to storage with flag 0;
					// each loop breaks right after removing so enumeration never continues on a
					// changed dictionary.
					if( receiptData._serialID == _deliveryBoxData[key]._serialID ) {
						_deliveryBoxData.Remove(key);
						break;
					}
				}

				//チケットボードから参照を切る
				foreach( int key in _ticketBoardData.Keys ) {
					if( receiptData._serialID == _ticketBoardData[key]._serialID ) {
						_ticketBoardData.Remove(key);
						break;
					}
				}
			
				//プレゼントボックスから参照を切る
				foreach( int key in _giftData.Keys ) {
					if( receiptData._serialID == _giftData[key]._serialID ) {
						_giftData.Remove(key);
						break;
					}
				}
				
				//全アイテムの一括削除対応参照を切る
				foreach( int key in _setData.Keys ) {
					if( receiptData._serialID == _setData[key]._serialID ) {
						_setData.Remove(key);
						break;
					}
				}

				AddStoreHouseData( receiptData._serialID, receiptData._itemID, receiptData._level, receiptData._levelUpStartTime, 0 );
			}
			else {
				// A non-zero flag keeps the managed records. The item leaves this room's
				// placements and is handed to AddOtherRoomItemData, whose checks decide whether it
				// is listed.
				foreach( int key in _setData.Keys ) {
					if( receiptData._serialID == _setData[key]._serialID ) {
						_setData.Remove(key);
						break;
					}
				}
				AddOtherRoomItemData(receiptData._serialID, receiptData._itemID, receiptData._level, receiptData._levelUpStartTime, receiptData._lastSettingFlag);
			}
		}
	
		/// <summary>
		/// 指定したアイテムをToolBox情報更新の後で削除する.
		/// </summary>
		/// <param name="receiptData">削除対象アイテムの配置情報</param>
		public void ReceiptItemOnlySetData( RoomWorkTempItemSetData receiptData )
		{
			//強制で、その部屋での倉庫に返す(settingFlgが0か、自身がたっていなければ)
			if( receiptData._lastSettingFlag == 0 ) {
				// Same as ReceiptItem, except that delivery box, ticket board and gift records are
				// never touched in either branch.
				foreach( int key in _setData.Keys ) {
					if( receiptData._serialID == _setData[key]._serialID ) {
						_setData.Remove(key);
						break;
					}
				}
				AddStoreHouseData( receiptData._serialID, receiptData._itemID, receiptData._level, receiptData._levelUpStartTime, 0 );
			}
			else {
				foreach( int key in _setData.Keys ) {
					if( receiptData._serialID == _setData[key]._serialID ) {
						_setData.Remove(key);
						break;
					}
				}
				AddOtherRoomItemData(receiptData._serialID, receiptData._itemID, receiptData._level, receiptData._levelUpStartTime, receiptData._lastSettingFlag);
			}
		}

		/// <summary>
		/// シックス管理参照のみを削除する.
		/// </summary>
		/// <param name="serialID">削除対象アイテムのシリアルID</param>
		public void ItemDataRemove( int serialID )
		{
			//届きBoxから参照を切る
			foreach( int key in _deliveryBoxData.Keys ) {
				// Removes only the serial's delivery box, ticket board and gift records, leaving
				// placements and storage alone; each loop breaks after its removal for the same
				// enumeration reason as above.
				if( serialID == _deliveryBoxData[key]._serialID ) {
					_deliveryBoxData.Remove(key);
					break;
				}
			}
			
			//チケットボードから参照を切る
			foreach( int key in _ticketBoardData.Keys ) {
				if( serialID == _ticketBoardData[key]._serialID ) {
					_ticketBoardData.Remove(key);
					break;
				}
			}
			
			//プレゼントから参照を切る
			foreach( int key in _giftData.Keys ) {
				if( serialID == _giftData[key]._serialID ) {
					_giftData.Remove(key);
					break;
				}
			}
		}

		/// <summary>
		/// 倉庫内データリストを取得する.
		/// </summary>
		/// <returns>該当Data</returns>
		/// <param name="ItemID">Item I.</param>
		/// <param name="Level">Level.</param>
		public List<RoomWorkTempItemStoreHouseData> GetStoreHouseDataList( int ItemID, int Level, bool isOtherRoom=false)
		{
			// Returns the stored list itself, so the caller's edits change storage; both keys must
			// exist, or the indexer throws.
			if( isOtherRoom ) {
				return _otherRoomData[ItemID][Level];
			}
			else {
				return _storeHouseData[ItemID][Level];
			}
		}

		/// <summary>
		/// 倉庫内データ参照のみを削除する.
		/// </summary>
		/// <param name="ItemID">Item I.</param>
		/// <param name="Level">Level.</param>
		public void RemoveStoreHouseData( int ItemID, int Level )
		{
			// Drops the first copy in the bucket; an empty or missing bucket throws.
			_storeHouseData[ItemID][Level].RemoveAt(0);
		}

		/// <summary>
		/// 他の部屋のアイテム参照を削除する.
		/// </summary>
		/// <param name="ItemID">Item I.</param>
		/// <param name="Level">Level.</param>
		public void RemoveOtherRoomItmeData( int ItemID, int Level )
		{
			// Same first-copy removal for other-room data, with the same precondition.
			_otherRoomData[ItemID][Level].RemoveAt(0);
		}

		/// <summary>
		/// 倉庫側のデータの数を取得する.
		/// </summary>
		/// <returns>戻り値:count</returns>
		public int GetRoomItemCountOfStoreHouseData()
		{
			int count = 0;
			int levelMaxNum = 0;
			foreach( int itemId in _storeHouseData.Keys ) {
				foreach( int level in _storeHouseData[itemId].Keys ) {
					levelMaxNum = _storeHouseData[itemId][level].Count;
					// Skipping empty lists does not change the sum, since emptied buckets stay in
					// the dictionary and count zero.
					if(levelMaxNum == 0) { continue;}
					count += levelMaxNum;
				}
			}
			return count;
		}

		/// <summary>
		/// 部屋アイテム数を取得する.
		/// </summary>
		/// <returns>戻り値:count</returns>
		public int GetRoomItemCountOfSetRoomItemData()
		{
			// Counts every entry, including a pending -1 entry and all item types.
			return _setData.Count;
		}

		/// <summary>
		/// 届きBOX管理データを取得.
		/// </summary>
		/// <returns>届きBOX管理データ</returns>
		/// <param name="serialID">Serial ID.</param>
		public RoomWorkItempDeliveryBoxData GetDeliveryBoxData( int serialID )
		{
			if( _deliveryBoxData.ContainsKey(serialID) ) {
				return _deliveryBoxData[serialID];
			} else {
				// A missing serial yields an all-zero record rather than an exception.
				RoomWorkItempDeliveryBoxData temp;
				temp._lastCalcTime 	= 0;
				temp._parcelNum 	= 0;
				temp._serialID 		= 0;
				temp._stockSec 		= 0;
				return temp;
			}
		}

		/// <summary>
		/// チケットボードデータを取得.
		/// </summary>
		/// <returns>チケットボードデータ</returns>
		/// <param name="serialID">Serial ID.</param>
		public RoomWorkItempTicketBoardData GetTicketBoardData( int serialID )
		{
			if( _ticketBoardData.ContainsKey(serialID) ) {
				return _ticketBoardData[serialID];
			} else {
				// Same zeroed fallback as GetDeliveryBoxData.
				RoomWorkItempTicketBoardData temp;
				temp._lastCalcTime 	= 0;
				temp._ticketNum 	= 0;
				temp._serialID 		= 0;
				temp._stockSec 		= 0;
				return temp;
			}
		}

		/// <summary>
		/// プレゼントボックスデータを取得.
		/// </summary>
		/// <returns>プレゼントボックスデータ</returns>
		/// <param name="serialID">Serial ID.</param>
		public RoomWorkItemGiftData GetGiftData( int serialID )
		{
			if( _giftData.ContainsKey(serialID) ) {
				return _giftData[serialID];
			} else {
				// Same zeroed fallback as GetDeliveryBoxData.
				RoomWorkItemGiftData temp;
				temp._lastCalcTime 	= 0;
				temp._giftNum	 	= 0;
				temp._serialID 		= 0;
				temp._stockSec 		= 0;
				return temp;
			}
		}
		
		/// <summary>
		/// SerialIDからセットデータを取得.
		/// </summary>
		/// <returns>戻り値セットデータ.</returns>
		/// <param name="serialID">SerialId.</param>
		public RoomWorkTempItemSetData GetSetDataFromSerialID( int serialID )
		{
			// Throws KeyNotFoundException for a serial that is not placed; check
			// setData.ContainsKey first when unsure.
			return _setData[serialID];
		}

		/// <summary>
		/// 全てのセットデータを取得.
		/// </summary>
		/// <returns>戻り値セットデータ.</returns>
		public Dictionary<int, RoomWorkTempItemSetData> GetAllSetData()
		{
			// Same live dictionary that the setData property returns.
			return _setData;
		}

		/// <summary>
		/// SetDataにおけるデータの更新を行う.
		/// </summary>
		/// <returns>戻り値設置データ.</returns>
		public RoomWorkTempItemSetData UpdateSetData( RoomWorkTempItemSetData setData, bool isSetSortNo )
		{
			RoomWorkTempItemSetData tData;
			// A fresh record is built, so only the fields copied below are carried over; the rest
			// come from the new object and UpdateMasterData.
			tData = new RoomWorkTempItemSetData();
			
			tData._serialID 			= setData._serialID;			//シリアルID
			tData._itemID 				= setData._itemID;				//アイテムID
			tData._level 				= setData._level;				//レベル
			tData._levelUpStartTime 	= setData._levelUpStartTime;	//レベルアップ開始時間
			tData._posNo 				= setData._posNo;				//配置場所
			tData._dirType 				= setData._dirType;				//配置向き
			tData._lastSettingFlag 		= setData._lastSettingFlag;		//適用部屋フラグ
			// With isSetSortNo, the next number after the base is taken (a base of 7 gives 8);
			// otherwise the old sort number stays.
			tData._allReceiptSortNo		= isSetSortNo ? AddAllReceiptSortBaseNo() : setData._allReceiptSortNo;	//全一覧でのソート番号
			tData.UpdateMasterData();

			
			_setData[setData._serialID] = tData;
			
			return _setData[setData._serialID];
		}

		/// <summary>
		/// 床アイテム数取得.
		/// </summary>
		/// <returns>戻り値:count.</returns>
		/// <param name="check">If set to <c>true</c> check.</param>
		/// <param name="serialID">Serial ID.</param>
		public int GetFloorItemNum(bool check=false, int serialID=0 )
		{
			int count = 0;
			foreach( int key in _setData.Keys ) {
				// With check set, the record with serialID is left out of the count.
				if( check ) {
					if( _setData[key]._serialID == serialID ) {
						continue;
					}
				}
				
				// Only the Floor type counts; wall, along-the-wall and theme items do not.
				if( _setData[key]._masterItem.type == RoomDefine.eItemType.Floor ) {
					count ++;
				}
			}
			return count;
		}

		/// <summary>
		/// 壁アイテム数取得.
		/// </summary>
		/// <returns>戻り値:count.</returns>
		/// <param name="check">If set to <c>true</c> check.</param>
		/// <param name="serialID">Serial ID.</param>
		public int GetWallItemNum( bool check=false, int serialID=0 )
		{
			int count = 0;
			foreach( RoomWorkTempItemSetData val in _setData.Values ) {
				if( check ) {
					if( val._serialID == serialID ) {
						continue;
					}
				}
				
				// Wall and AlongTheWall both count, the same grouping SetUpdateApiEnable uses.
				switch( val._masterItem.type )
				{
					//設置
				case RoomDefine.eItemType.Wall :
				case RoomDefine.eItemType.AlongTheWall:
					count ++;
					break;
				}
			}
			return count;
		}		
		
		/// <summary>
		/// 指定したアイテムをストレージ/設置物から集計して、その数を返す.
		/// </summary>
		/// <returns>戻り値:count.</returns>
		/// <param name="itemId">Item id.</param>
		/// <param name="itemType">Item type.</param>
		public int GetItemPossessionNum( int itemId, RoomDefine.eItemType itemType )
		{
			int count = 0;
			Dictionary<int, List<RoomWorkTempItemStoreHouseData>> itemStoreHouse = null;
			// Stored copies and other-room copies are summed across all levels.
			if( storeHouseData.TryGetValue(itemId, out itemStoreHouse) ) {
				foreach( List<RoomWorkTempItemStoreHouseData> val in itemStoreHouse.Values ) {
					count += val.Count;
				}
			}

			if( otherRoomData.TryGetValue(itemId, out itemStoreHouse) ) {
				foreach( List<RoomWorkTempItemStoreHouseData> val in itemStoreHouse.Values ) {
					count += val.Count;
				}
			}
			
			switch( itemType ) {
			case RoomDefine.eItemType.BgTheme:
				// For themes, the result is clamped to 0 or 1: three stored copies of a background
				// give 1, as does a background that is currently applied. The applied theme counts
				// only if its serial is not negative.
				if( itemId == _bgData._itemID && 0 <= _bgData._serialID ) {
					++count;
				}
				count = 0 < count ? 1 : 0;
				break;
			case RoomDefine.eItemType.FloorTheme:
				if( itemId == _floorData._itemID && 0 <= _floorData._serialID ) {
					++count;
				}
				count = 0 < count ? 1 : 0;
				break;
			case RoomDefine.eItemType.WallTheme:
				if( itemId == _wallData._itemID && 0 <= _wallData._serialID ) {
					++count;
				}
				count = 0 < count ? 1 : 0;
				break;
			default:
				// Other types add every placed copy with a matching item ID and a non-negative
				// serial, so the pending -1 entry is not counted. Example: 2 stored, 1 in another
				// room and 1 placed gives 4.
				Dictionary<int, RoomWorkTempItemSetData>.ValueCollection val = setData.Values;
				foreach( RoomWorkTempItemSetData item in val ) {
					if( itemId == item._itemID && 0 <= item._serialID ) {
						count += 1;
					}
				}
				break;
			}
			return count;
		}
		
		///<summary>
		///配置完了決定の際にセットできるように、-1をシリアルIDに変換する.
		///</summary>
		///<returns>戻り値:なし.</returns>
		///<param name="serialID">Serial ID.</param>
		public void EntrySetUpSerialID( int serialID )
		{	
			// Re-adds the pending -1 entry under the real serial, keeping its item, position,
			// direction, room flag and sort number but resetting the level to 1 and the timer to
			// 0; the -1 key must exist, or the indexer throws.
			AddSetUpData( serialID, _setData[-1]._itemID, 1, 0, _setData[-1]._posNo, _setData[-1]._dirType, _setData[-1]._lastSettingFlag, _setData[-1]._allReceiptSortNo );
			// Removed only after the copy, since AddSetUpData read from it.
			_setData.Remove(-1);
		}

		/// <summary>
		/// デバッグ表示用(WorldSet).
		/// </summary>
		public void DebugSetDraw()
		{
			// Returns at once; nothing is drawn.
			return;
		}
		
		/// <summary>
		/// デバック表示用(StoreHouse).
		/// </summary>
		public void DebugStoreHouseDraw()
		{
			return;
		}

		/// <summary>
		/// 所持金の保存を行う.(プール通知呼び出し時)
		/// </summary>
		public void SetOldMoney(int value)
		{
		    _oldMoney = value;
		}
		
		/// <summary>
		/// 改めて購入した際に使用するので有った。当時の所持金にリセットをかける.(購入など)
		/// </summary>
		public void ResetOldMoney()
		{
		    // A value of -1 marks that no amount is held.
		    _oldMoney = -1;
		}

		/// <summary>
		/// 部屋数を設定する.
		/// </summary>
		/// <param name="roomNum">部屋数.</param>
		public void SetRoomNumMax( int roomNum )
		{
			// Used as the upper bound in GetRoomName.
			_roomNumMax = roomNum;
		}

		/// <summary>
		/// メインの部屋IDを設定する.
		/// </summary>
		/// <param name="roomId">部屋ID.</param>
		public void SetMainRoomId( int roomId )
		{
			_mainRoomId = roomId;
		}
		/// <summary>
		/// 部屋IDを設定する.
		/// </summary>
		/// <param name="roomId">部屋ID.</param>
		public void SetRoomId( int roomId )
		{
			// Every room-flag check and IsMainRoom read this ID, so it decides which bit the Add
			// methods treat as the current room.
			_roomId = roomId;
		}

		/// <summary>
		/// 部屋データを設定する.
		/// </summary>
		/// <param name="roomData">部屋データ.</param>
		public void SetRoomData( RoomData roomData )
		{
			// Appends without checking for an existing entry with the same room ID; GetRoomName
			// returns the first match.
			_roomDataList.Add( roomData );
		}

		/// <summary>
		/// アイドルのシリアルIDを追加する.
		/// </summary>
		/// <param name="idolId">アイドルのシリアルID.</param>
		public void AddIdolSerialID( int idolId )
		{
			_idolSerialIdList.Add( idolId );
		}

		/// <summary>
		/// 遷移ステータスを初期化
		/// </summary>
		public void ResetRoomChangeStatus()
		{
			// Lets IsUpdateApiAny report pending flags again.
			_roomChangeStatus = eRoomChangeStatus.NotChange;
		}
		
		/// <summary>
		/// お買い物とかで取得した配置変更可能なアイテムデータを取得
		/// </summary>
		/// <returns>アイテムデータ.</returns>
		/// <param name="itemID">Item ID.</param>
		public RoomWorkTempItemStoreHouseData GetLevelUpPossibleItem( int itemID )
		{
			// itemID must be a key of _otherRoomData, since the indexer throws for a missing key.
			// Returns the first copy, in level-key order, whose level-up timer is running.
			Dictionary<int, List<RoomWorkTempItemStoreHouseData>> data = _otherRoomData[itemID];
			if( data != null ) {
				int levelHouseNum = 0;
				int i = 0;
				foreach( int key in data.Keys ) {
					levelHouseNum = data[key].Count;
					if(levelHouseNum == 0) { continue;}
					for( i = 0; i < levelHouseNum; i++ ) {
						RoomWorkTempItemStoreHouseData house = data[key][i];
						if( house._levelUpStartTime != 0 ) {
							return data[key][i];
						}
					}
				}
			}
			// When no timer is running, a new record reset by its own Init is returned.
			RoomWorkTempItemStoreHouseData temp = new RoomWorkTempItemStoreHouseData();
			temp.Init();
			return temp;
		}
		
		/// <summary>
		/// 管理物の候補以外に存在する範囲のアイテムデータ
		/// </summary>
		/// <returns>アイテムデータ.</returns>
		/// <param name="sirialID">Serial ID.</param>
		public RoomWorkTempItemStoreHouseData GetOtherRoomItem( int sirialID )
		{
			int itemNum = 0;
			
			// Searches every other-room bucket in order and returns the first copy with the
			// serial.
			foreach( int itemId in _otherRoomData.Keys ) {
				foreach( int level in _otherRoomData[itemId].Keys ) {
					List<RoomWorkTempItemStoreHouseData> setData = _otherRoomData[itemId][level];
					for( itemNum = 0; itemNum < setData.Count; itemNum++ ) {
						if( sirialID == setData[itemNum]._serialID ) {
							return setData[itemNum];
						}
					}
				}
			}

			// Same default record as GetLevelUpPossibleItem when nothing matches.
			RoomWorkTempItemStoreHouseData temp = new RoomWorkTempItemStoreHouseData();	
			temp.Init();
			return temp;
		}



		/// <summary>
		/// 全一覧受け取り対象の SortNo を検査する.
		/// </summary>
		/// <param name="sortNo">全一覧内ソート番号.</param>
		public bool isNeedSortNoReplace( int sortNo )
		{
			// Numbers above 2,000,000,000 trigger renumbering, which still leaves 147,483,647 of
			// room below int.MaxValue.
			if( ALL_RECEIPT_SORT_NO_MAX < sortNo ) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// 全一覧受け取り対象の SortNo を並び変える。
		/// </summary>
		public void ReplaceAllReceiptSortNo()
		{
			// Pairs are copied out first because UpdateSetData writes back into _setData while the
			// loop runs.
			List<KeyValuePair<int, RoomWorkTempItemSetData>> sortList = new List<KeyValuePair<int, RoomWorkTempItemSetData>>();
			KeyValuePair<int, RoomWorkTempItemSetData> pair;

			foreach( int key in _setData.Keys ) {
				pair = new KeyValuePair<int, RoomWorkTempItemSetData>( key, _setData[key] );
				sortList.Add( pair );
			}

			// Orders by sort number, breaking ties by ascending serial ID.
			sortList.Sort( (a, b) => {
				if( a.Value._allReceiptSortNo == b.Value._allReceiptSortNo ) {
					return a.Value._serialID - b.Value._serialID;
				}
				return a.Value._allReceiptSortNo - b.Value._allReceiptSortNo;
			});

			// The base restarts at 1 and AddAllReceiptSortBaseNo pre-increments, so the sorted
			// items get 2, 3, 4 and so on. Example: sort numbers 900, 15 and 15 with serials 8, 3
			// and 5 become 4, 2 and 3.
			_allReceiptSortBaseNo = 1;
			foreach( KeyValuePair<int, RoomWorkTempItemSetData> kv in sortList ) {
				UpdateSetData( _setData[kv.Key], true );
			}
		}

		/// <summary>
		/// 全一覧受取り時のソート番号(ベースNo)を更新する.
		/// </summary>
		/// <returns>新しいベースNo.</returns>
		private int AddAllReceiptSortBaseNo()
		{
			// Pre-increments, so each number returned is one past the previous base.
			_allReceiptSortBaseNo ++;
			return _allReceiptSortBaseNo;
		}

		/// <summary>
		/// 全一覧受け取り対象を一括クリアする.
		/// </summary>
		public void ResetAllReceiptSortNo()
		{
			// Keys are copied to a list because SetAllReceiptSortNo stores into _setData during
			// the loop; every placed item ends with sort number 0.
			List<int> setSerialIdList = new List<int>(_setData.Keys);
			foreach( int serialId in setSerialIdList ) {
				SetAllReceiptSortNo( serialId, 0 );
			}
		}

		/// <summary>
		/// 全一覧受け取り時のソート番号を登録する.
		/// </summary>
		/// <param name="serialId">Serial identifier.</param>
		/// <param name="receiptNo">新しいソート番号.</param>
		public void SetAllReceiptSortNo( int serialId, int receiptNo )
		{
			// Unknown serials are ignored; otherwise the record is read, changed and stored back
			// so that the change sticks.
			if( _setData.ContainsKey( serialId ) ) {
				RoomWorkTempItemSetData workData = _setData[ serialId ];
				workData._allReceiptSortNo = receiptNo;
				_setData[ serialId ] = workData;
			}
		}

		//---------------------------------------------------
		// private 変数(部屋データ).
		//---------------------------------------------------
		// Update API Flags
		private bool[] _updates = new bool[ (int)eUpdateType.Max ];
		private TimeUtil.eTimeZone _timeZone;			//時間帯
		
		//配置しているデータ
		private RoomWorkTempItemSetData _bgData;		//背景
		private RoomWorkTempItemSetData _floorData;		//床
		private RoomWorkTempItemSetData _wallData;		//壁
		
		//その他の配置物データ
		private Dictionary<int, RoomWorkTempItemSetData> _setData = new Dictionary<int, RoomWorkTempItemSetData>();
		
		//アイテムごとレベルごとに分けて保持しておく
		private Dictionary<int, Dictionary<int, List<RoomWorkTempItemStoreHouseData>>> _storeHouseData = new Dictionary<int, Dictionary<int, List<RoomWorkTempItemStoreHouseData>>>();
		
		//稼働中の他の部屋の配置物
		private Dictionary<int, Dictionary<int, List<RoomWorkTempItemStoreHouseData>>> _otherRoomData = new Dictionary<int, Dictionary<int, List<RoomWorkTempItemStoreHouseData>>>();

		//管理中の配置物(宅配便、切手FU、プレゼント)
		private Dictionary<int, RoomWorkItempDeliveryBoxData> _deliveryBoxData = new Dictionary<int, RoomWorkItempDeliveryBoxData>();
		private Dictionary<int, RoomWorkItempTicketBoardData> _ticketBoardData = new Dictionary<int, RoomWorkItempTicketBoardData>();
		private Dictionary<int, RoomWorkItemGiftData> _giftData = new Dictionary<int, RoomWorkItemGiftData>();

		// マイセットリスト管理データ
		private Dictionary<int, MySetData> _mySetData = new Dictionary<int, MySetData>();
		
		//部屋アイテムデータ比較用(NotChange状態保持用)
		private Dictionary<int, int> _comparisonData = new Dictionary<int, int>();
		private Dictionary<int, int> _comparisonStorehouse = new Dictionary<int, int>();
		private Dictionary<int, int> _comparisonTheme = new Dictionary<int, int>();
		
		//カードに設定しているキャラのID
		private List<RoomCharacterData> _cardIDList = new List<RoomCharacterData>();

		//アイテムに設定しようと思っている数
		private int _storeHouseItemMax;				//倉庫
		private int _setRoomItemMax;				//部屋
		
		//アイテムを購入決定時に所持金から引く際の計算用
		private int _oldMoney = -1;

		//アニメーション出現時に発生させるデータ
		private Dictionary<int, List<int>> _voiceItemDic = new Dictionary<int,List<int>>();

		// ユーザが持つ部屋の総数
		private int _roomNumMax;

		// ユーザのメインの部屋ID
		private int _mainRoomId;
		
		// 現在の部屋ID
		private int _roomId;

		// 部屋遷移早移動チェック
		// 遷移中に長くいる場合には、ApiUpdateWakuや、ギフトなどがチェックをしてしまう。
		// cameraMoveController(Start)外のアクセスでUpdateApiをする場合に必要
		private eRoomChangeStatus _roomChangeStatus;

		// 部屋データ
		private List<RoomData> _roomDataList = new List<RoomData>();

		// アイドル送りのデータ
		private RoomIdolPresent _roomIdolPresent = new RoomIdolPresent();

		// お気に入り(アイドル)設定用のシリアルID
		private List<int> _idolSerialIdList = new List<int>();
		
		// 全一覧受け取り時のソート番号(ベースNo)
		private int	_allReceiptSortBaseNo;
	}
}
