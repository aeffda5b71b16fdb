/*
 * Works out how to turn the room's current furniture and themes into a saved layout, or back
 * again. BuckUpSetData snapshots the placed floor and wall items and the three themes from
 * RoomDataManager into _nowSetData. CompareReplaceData or CompareRevertData then copy lists and
 * hand them to Replace. Replace matches current items to target slots by itemID, keeps unmatched
 * items in place, pulls missing items from the store house, and tests overlaps on two occupancy
 * grids. It leaves its plan in _completeSetItemList, plus leftover lists, serial-ID lists, update
 * flags and compareResult for the caller to read after the call.
 */
using System;
using System.Collections.Generic;

namespace Stage{
public class MySetController {
	/// <summary>
	/// One grid cell: the serialID of the planned item covering it (0 means empty) and that item's
	/// state. Collision checks return copies of these cells, so changing a returned entry does not
	/// change the grid.
	/// </summary>
	public struct RoomMapData {
		private int _serialID;
		public int serialID {
			get {
				return _serialID;
			}
			set {
				_serialID = value;
			}
		}
		private MySetData.eMySetState _mySetState;
		public MySetData.eMySetState mySetState {
			get {
				return _mySetState;
			}
			set {
				_mySetState = value;
			}
		}
	}

	/// <summary>
	/// Replace starts each run at Success. NotFound means target items or themes could not be
	/// obtained. Impossible means a clash with a MOVE_FORCE cell, and Replace returns at once.
	/// Impossible_ItemMax is set last and overrides the others.
	/// </summary>
	public enum eMysetCompareResult : int {
		Success,
		NotFound,
		Impossible,
		Impossible_ItemMax,
	}
	private eMysetCompareResult _compareResult;
	public eMysetCompareResult compareResult {
		get {
			return _compareResult;
		}
		set {
			_compareResult = value;
		}
	}

	private bool _isNotFoundItem;
	public bool isNotFoundItem {
		get {
			return _isNotFoundItem;
		}
	}
	private bool _isNotPutItem;
	public bool isNotPutItem {
		get {
			return _isNotPutItem;
		}
	}

	private bool _isConflictItem;
	public bool isConflictItem {
		get {
			return _isConflictItem;
		}
	}

	/// <summary>
	/// Snapshot written only by BuckUpSetData; both compare methods copy its lists, so it must be
	/// filled before either runs.
	/// </summary>
	private MySetData _nowSetData;

	/// <summary>
	/// The planned result, cleared and refilled by every Replace; CompareRevertData reads it as its
	/// starting state, so a Replace run must come first.
	/// </summary>
	private MySetData _completeSetItemList;
	public MySetData completeSetItemList {
		get {
			return _completeSetItemList;
		}
	}

	/// <summary>
	/// After Replace, the "now" lists hold current items that got no place in the plan, and the
	/// "replace" lists hold target entries that could not be placed; in a revert run they are the
	/// swapped lists.
	/// </summary>
	private List<MySetData.MySetItemData> _nowItemListFloor;
	public List<MySetData.MySetItemData> nowItemListFloor {
		get {
			return _nowItemListFloor;
		}
	}
	private List<MySetData.MySetItemData> _nowItemListWall;
	public List<MySetData.MySetItemData> nowItemListWall {
		get {
			return _nowItemListWall;
		}
	}
	private List<MySetData.MySetItemData> _replaceItemListFloor;
	public List<MySetData.MySetItemData> replaceItemListFloor {
		get {
			return _replaceItemListFloor;
		}
	}
	private List<MySetData.MySetItemData> _replaceItemListWall;
	public List<MySetData.MySetItemData> replaceItemListWall {
		get {
			return _replaceItemListWall;
		}
	}

	/// <summary>
	/// Cells are [x, y] with posNo = y * FLOOR_GRID_NUM_X + x, so with a width of 10, posNo 23 is x
	/// 3, y 2.
	/// </summary>
	private RoomMapData[,] _roomMapFloorData = new RoomMapData[ RoomDefine.FLOOR_GRID_NUM_X, RoomDefine.FLOOR_GRID_NUM_Y ];
	private RoomMapData[,] _roomMapWallData = new RoomMapData[ RoomDefine.WALL_GRID_NUM_X, RoomDefine.WALL_GRID_NUM_Y ];

	/// <summary>
	/// Serial IDs of leftover current floor items that RoomItemManager still holds; only the floor
	/// pass fills this.
	/// </summary>
	private List<int> _roomItemToMakeItem = new List<int>();
	public List<int> roomItemToMakeItem {
		get {
			return _roomItemToMakeItem;
		}
	}
	/// <summary>
	/// Serials of DeliveryBox, TicketBoard or Gift floor items taken from the store house; the Move
	/// list below gets such items that were moved instead.
	/// </summary>
	private List<int> _roomItemToMakeItemAdd = new List<int>();
	public List<int> roomItemToMakeItemAdd {
		get {
			return _roomItemToMakeItemAdd;
		}
	}
	private List<int> _roomItemToMakeItemMove = new List<int>();
	public List<int> roomItemToMakeItemMove {
		get {
			return _roomItemToMakeItemMove;
		}
	}

	/// <summary>
	/// serialID to allReceiptSortNo for every snapshotted floor and wall item; Add throws if a
	/// serialID repeats.
	/// </summary>
	private Dictionary<int, int> _buckupAllReceiptSortNo = new Dictionary<int, int>();
	public Dictionary<int, int> buckupAllReceiptSortNo {
		get {
			return _buckupAllReceiptSortNo;
		}
	}

	private bool _isNeedUpdateFloor;
	public bool isNeedUpdateFloor {
		get {
			return _isNeedUpdateFloor;
		}
	}
	private bool _isNeedUpdateWall;
	public bool isNeedUpdateWall {
		get {
			return _isNeedUpdateWall;
		}
	}
	private bool _isNeedUpdateTheme;
	public bool isNeedUpdateTheme {
		get {
			return _isNeedUpdateTheme;
		}
	}

	public void BuckUpSetData()
	{
		// Snapshot source; the object is reused, so earlier snapshot data is cleared first.
		RoomDataManager roomDataManager = RoomSingleton<RoomDataManager>.instance;
		Dictionary<int, RoomWorkTempItemSetData> setData = roomDataManager.setData;
		if( _nowSetData == null )
		{
			_nowSetData = new MySetData();
		}
		_buckupAllReceiptSortNo.Clear();
		_nowSetData.MySetDataClear();
		RoomWorkTempItemSetData data;
		// Items whose master type is not Floor, Wall or AlongTheWall match no case and are left
		// out of the snapshot and the sort-number map.
		foreach( int key in setData.Keys )
		{
			data = setData[key];
			switch(setData[key]._masterItem.type){
			case RoomDefine.eItemType.Floor:
				_nowSetData.AddMySetDataFloor(
					data._itemID,
					data._level,
					data._posNo,
					data._serialID,
					data._dirType,
					data._masterItem,
					MySetData.eMySetState.UNKNOWN );
				_buckupAllReceiptSortNo.Add( data._serialID, data._allReceiptSortNo );
				break;
			case RoomDefine.eItemType.Wall:
			case RoomDefine.eItemType.AlongTheWall:
				_nowSetData.AddMySetDataWall(
					data._itemID,
					data._level,
					data._posNo,
					data._serialID,
					data._dirType,
					data._masterItem,
					MySetData.eMySetState.UNKNOWN );
				_buckupAllReceiptSortNo.Add( data._serialID, data._allReceiptSortNo );
				break;
			}
		}

		_nowSetData.AddMySetDataFloorTheme(
			roomDataManager.floorData._itemID,
			roomDataManager.floorData._serialID,
			roomDataManager.floorData._lastSettingFlag,
			MySetData.eMySetState.UNKNOWN );
		_nowSetData.AddMySetDataWallTheme(
			roomDataManager.wallData._itemID,
			roomDataManager.wallData._serialID,
			roomDataManager.wallData._lastSettingFlag,
			MySetData.eMySetState.UNKNOWN );
		_nowSetData.AddMySetDataBackTheme(
			roomDataManager.bgData._itemID,
			roomDataManager.bgData._serialID,
			roomDataManager.bgData._lastSettingFlag,
			MySetData.eMySetState.UNKNOWN );
	}

	/// <summary>
	/// Copies are made so Replace can remove entries without changing the snapshot or the stored
	/// layout.
	/// </summary>
	public void CompareReplaceData(int layoutId)
	{
		RoomDataManager roomDataManager = RoomSingleton<RoomDataManager>.instance;
		List<MySetData.MySetItemData> new_nowItemListFloor = new List<MySetData.MySetItemData>( _nowSetData.mySetItemListFloor );
		List<MySetData.MySetItemData> new_nowItemListWall = new List<MySetData.MySetItemData>( _nowSetData.mySetItemListWall );
		List<MySetData.MySetItemData> new_replaceItemListFloor = new List<MySetData.MySetItemData>( roomDataManager.mySetData[layoutId].mySetItemListFloor );
		List<MySetData.MySetItemData> new_replaceItemListWall = new List<MySetData.MySetItemData>( roomDataManager.mySetData[layoutId].mySetItemListWall );
		Replace( layoutId, ref new_nowItemListFloor, ref new_nowItemListWall, ref new_replaceItemListFloor, ref new_replaceItemListWall );
	}

	/// <summary>
	/// The argument order is swapped: the last plan stands in as the current room and the snapshot
	/// is the target, so a revert undoes the previous plan.
	/// </summary>
	public void CompareRevertData() {
		List<MySetData.MySetItemData> new_nowItemListFloor = new List<MySetData.MySetItemData>( _nowSetData.mySetItemListFloor );
		List<MySetData.MySetItemData> new_nowItemListWall = new List<MySetData.MySetItemData>( _nowSetData.mySetItemListWall );
		List<MySetData.MySetItemData> new_replaceItemListFloor = new List<MySetData.MySetItemData>( _completeSetItemList.mySetItemListFloor );
		List<MySetData.MySetItemData> new_replaceItemListWall = new List<MySetData.MySetItemData>( _completeSetItemList.mySetItemListWall );
		Replace( -1, ref new_replaceItemListFloor, ref new_replaceItemListWall, ref new_nowItemListFloor, ref new_nowItemListWall );
	}


	/// <summary>
	/// Builds the plan into _completeSetItemList in three passes: floor, wall, then themes. In each
	/// pass it first places matching current items and then takes the rest from the store. Matched
	/// entries are removed from the passed lists, and what is left is published at the end. An
	/// Impossible return skips publishing and leaves the plan half-built.
	/// </summary>
	private void Replace(int layoutId, ref List<MySetData.MySetItemData> nowItemListFloor, ref List<MySetData.MySetItemData> nowItemListWall, ref List<MySetData.MySetItemData> replaceItemListFloor, ref List<MySetData.MySetItemData> replaceItemListWall )
	{
		RoomDataManager roomDataManager = RoomSingleton<RoomDataManager>.instance;
		RoomItemManager roomItemManager = RoomSingleton<RoomItemManager>.instance;
		List<MySetData.MySetItemData> roomItemList = null;
		List<int> didNotPut = new List<int>();
		_compareResult = eMysetCompareResult.Success;
		_isNotFoundItem = false;
		_isNotPutItem = false;
		_isConflictItem = false;

		if( _completeSetItemList == null )
		{
			_completeSetItemList = new MySetData();
		}
		_completeSetItemList.MySetDataClear();

		_roomItemToMakeItem.Clear();
		_roomItemToMakeItemAdd.Clear();
		_roomItemToMakeItemMove.Clear();

		// The grids only show items placed in this run, so collisions are judged against the plan
		// being built, not the live room.
		RoomMapInit();
		_isNeedUpdateFloor = false;
		_isNeedUpdateWall = false;
		_isNeedUpdateTheme = false;
		bool flagmm = false;
		bool isRemovable = false;

		//現在配置されてるアイテムを移動
		roomItemList = _completeSetItemList.mySetItemListFloor;
		// roomItemList is the result list itself, so every Add and Remove here edits the plan
		// directly.
		if( 0 < nowItemListFloor.Count ){
			// The comparator looks only at a and returns 1 when CanMySetReceipt(a.serialID) holds,
			// else 0; the loop below walks the sorted list from its end.
			nowItemListFloor.Sort(
				delegate(MySetData.MySetItemData a, MySetData.MySetItemData b){
					return roomItemManager.CanMySetReceipt(a.serialID) ? 1 : 0;
				} );
		}
		// Walking backward lets RemoveAt(i) run without shifting entries not yet visited.
		// Displaced items are appended past i, so this loop never revisits them and they stay as
		// leftovers.
		for( int i = nowItemListFloor.Count-1;0 <= i;i--){
			flagmm = false;
			// isRemovable marks an item for which CanMySetReceipt holds. Such an item gets state NONE
			// and is never force-moved or allowed to displace others. When it collides it is just
			// recorded as not put.
			isRemovable = roomItemManager.CanMySetReceipt(nowItemListFloor[i].serialID);
			MySetData.MySetItemData room = new MySetData.MySetItemData();
			// The first target entry with the same itemID wins, and it is removed on success, so
			// each target slot takes at most one current item.
			for( int j = 0;j < replaceItemListFloor.Count;j++ ){
				if( nowItemListFloor[i].itemID == replaceItemListFloor[j].itemID ){
					room.SetData(
						nowItemListFloor[i].serialID,
						replaceItemListFloor[j].itemID,
						nowItemListFloor[i].itemLv,
						replaceItemListFloor[j].posNo,
						replaceItemListFloor[j].dirType,
						nowItemListFloor[i].masterItem,
						( ( isRemovable ) ? MySetData.eMySetState.NONE : MySetData.eMySetState.MOVE ) );
					// Example: a MOVE item whose footprint covers a cell of an already placed MOVE
					// item pushes that item out. A clash with a MOVE_FORCE cell aborts instead.
					List<RoomMapData> list = ChecakCollisionRoomMapFloor( room );
					if( 0 < list.Count ){
						_isConflictItem = true;
						if( isRemovable ){
							int pos =replaceItemListFloor[j].posNo;
							// Positions, not items, are recorded, so two blocked items at one
							// posNo count once in the tally after the store pass.
							if( didNotPut.Contains( pos ) == false ){
								didNotPut.Add( pos );
							}
							_isNotPutItem = true;
							// Skips to the next target entry with the same itemID, so a removable
							// item can still land in another slot.
							continue;
						}
						//ここは力づくで状態を解除しないと解除不能になる
						for(int k = 0;k < list.Count;k++){
							if( list[k].mySetState == MySetData.eMySetState.MOVE_FORCE ){
								_compareResult = eMysetCompareResult.Impossible;
								return;
							}
						}
						// The clash list has one entry per overlapping cell, so an item can appear
						// several times. After its first removal, Find gives serialID 0 and the
						// repeat is skipped.
						for(int k = 0;k < list.Count;k++){
							MySetData.MySetItemData item = roomItemList.Find(
								delegate(MySetData.MySetItemData  _item){
									return _item.serialID == list[k].serialID;
								} );
							if( item.serialID == 0 ){
								continue;
							}
							// Only cells still owned by that serial are cleared. The item goes
							// back to the now list, where it ends up as a leftover.
							RemoveRoomMapFloor( item );
							nowItemListFloor.Add(item);
							roomItemList.Remove(item);
						}
					}
					AddRoomMapFloor( room );
					roomItemList.Add( room );
					// Only these three function types are reported for moving.
					switch( RoomUtil.MasterToFuncType(room.masterItem) ){
					case RoomDefine.eItemFuncType.DeliveryBox:
					case RoomDefine.eItemFuncType.TicketBoard:
					case RoomDefine.eItemFuncType.Gift:
						_roomItemToMakeItemMove.Add(room.serialID);
						break;
					}
					nowItemListFloor.RemoveAt(i);
					replaceItemListFloor.RemoveAt(j);
					flagmm = true;
					_isNeedUpdateFloor = true;
					break;
				}
			}
			//移動対象見つからず
			if( flagmm == false ){
				// 移動済みアイテムがとれなかった場合は
				// 配置不可
				if( isRemovable ){
					// An item with no slot in the layout stays in nowItemListFloor when isRemovable is
					// true. It is therefore picked up afterward as an item to take off the room.
					continue;
				}
				// The item keeps its current posNo and direction, but as MOVE_FORCE, so later
				// items cannot push it out.
				room.SetData(
					nowItemListFloor[i].serialID,
					nowItemListFloor[i].itemID,
					nowItemListFloor[i].itemLv,
					nowItemListFloor[i].posNo,
					nowItemListFloor[i].dirType,
					nowItemListFloor[i].masterItem,
					MySetData.eMySetState.MOVE_FORCE );
				List<RoomMapData> list = ChecakCollisionRoomMapFloor( room );
				if( 0 < list.Count ){
					bool flag = false;
					_isConflictItem = true;
					for(int k = 0;k < list.Count;k++){
						if( list[k].mySetState == MySetData.eMySetState.MOVE_FORCE ){
							flag = true;
							_compareResult = eMysetCompareResult.Impossible;
							return;
						}
					}
					if( flag == false ){
						_isNeedUpdateFloor = true;
						for(int k = 0;k < list.Count;k++){
							MySetData.MySetItemData item = roomItemList.Find(
								delegate(MySetData.MySetItemData  _item){
									return _item.serialID == list[k].serialID;
								} );
							if( item.serialID == 0 ){
								continue;
							}
							RemoveRoomMapFloor( item );
							nowItemListFloor.Add(item);
							roomItemList.Remove(item);
						}
					}
				}
				AddRoomMapFloor( room );
				roomItemList.Add( room );
				switch( RoomUtil.MasterToFuncType(room.masterItem) ){
				case RoomDefine.eItemFuncType.DeliveryBox:
				case RoomDefine.eItemFuncType.TicketBoard:
				case RoomDefine.eItemFuncType.Gift:
					_roomItemToMakeItemMove.Add(room.serialID);
					break;
				}
				nowItemListFloor.RemoveAt(i);
			}
		}
		//敷物をキープへ移動した場合ここへ
		if( 0 < nowItemListFloor.Count ){
			_isNeedUpdateFloor = true;
		}


		//replaceのアイテムを倉庫から取り出す
		Dictionary<int, int> itemInstanceUsed = new Dictionary<int, int>();
		// itemInstanceUsed is shared with the wall store pass, so one stored instance is never
		// planned twice. Reverse followed by a backward loop visits targets in their original
		// order.
		if( 0 < replaceItemListFloor.Count ){
			replaceItemListFloor.Reverse();
			for(int i = replaceItemListFloor.Count-1;0 <= i;i--){
				flagmm = false;
				// Targets with no stored stock stay in the list and are later counted as not
				// found.
				if( roomDataManager.storeHouseData.ContainsKey(replaceItemListFloor[i].itemID) == false ){
					continue;
				}
				Dictionary<int, List<RoomWorkTempItemStoreHouseData>> data = roomDataManager.storeHouseData[replaceItemListFloor[i].itemID];
				foreach( int key in data.Keys ){
					if( data[key].Count < 1 ){
						continue;
					}
					// The first unused instance decides. flagmm is set before the collision test,
					// so on a clash the outer break also fires and no other instance or key is
					// tried for this target.
					for(int j = 0;j < data[key].Count;j++){
						RoomWorkTempItemStoreHouseData Work = data[key][j];
						if( itemInstanceUsed.ContainsKey( Work._serialID ) ){
							continue;
						}
						MySetData.MySetItemData room = new MySetData.MySetItemData();
						room.SetData(
							Work._serialID,
							replaceItemListFloor[i].itemID,
							Work._level,
							replaceItemListFloor[i].posNo,
							replaceItemListFloor[i].dirType,
							Work._masterItem,
							MySetData.eMySetState.OUT_STORE );
						flagmm = true;
						List<RoomMapData> list = ChecakCollisionRoomMapFloor( room );
						if( 0 < list.Count ){
							int pos =replaceItemListFloor[i].posNo;
							if( didNotPut.Contains( pos ) == false ){
								didNotPut.Add( pos );
							}
							_isNotPutItem = true;
							_isConflictItem = true;
							break;
						}
						else{
							switch( RoomUtil.MasterToFuncType(room.masterItem) ){
							case RoomDefine.eItemFuncType.DeliveryBox:
							case RoomDefine.eItemFuncType.TicketBoard:
							case RoomDefine.eItemFuncType.Gift:
								_roomItemToMakeItemAdd.Add(room.serialID);
								break;
							}
							AddRoomMapFloor( room );
							roomItemList.Add( room );
							itemInstanceUsed.Add( Work._serialID, replaceItemListFloor[i].itemID );
							replaceItemListFloor.RemoveAt(i);
							_isNeedUpdateFloor = true;
						}
						break;
					}
					if( flagmm ){
						break;
					}
				}
			}
		}
		//取り出しに失敗したアイテム
		{
			// Example: 3 targets left and 2 distinct blocked positions give 2 < 3, so
			// isNotFoundItem becomes true, isNotPutItem becomes true, and the result is NotFound.
			// Blocked positions from the first pass count here too.
			int notFoundItem = replaceItemListFloor.Count;
			int didNotPutItem = didNotPut.Count;
			if( 0 < notFoundItem ){
				if( didNotPutItem < notFoundItem ){
					_isNotFoundItem = true;
				}
				if( 0 < didNotPutItem ){
					_isNotPutItem = true;
				}
				_compareResult = eMysetCompareResult.NotFound;
			}
		}




		//現在配置されてるアイテムを移動
		roomItemList = _completeSetItemList.mySetItemListWall;
		// No pre-sort here; matching follows list order from the end.
		if( 0 < nowItemListWall.Count ){
			for(int i = nowItemListWall.Count-1;0 <= i;i--){
				flagmm = false;
				MySetData.MySetItemData room = new MySetData.MySetItemData();
				// On the wall, isRemovable comes from IsRemove(). Unlike the floor pass, removable
				// unmatched items stay in the now list, and blocked items are not marked as not
				// put.
				isRemovable = (bool)nowItemListWall[i].masterItem.IsRemove();
				for(int j = 0;j < replaceItemListWall.Count;j++){
					if( nowItemListWall[i].itemID == replaceItemListWall[j].itemID ){
						room.SetData(
							nowItemListWall[i].serialID,
							replaceItemListWall[j].itemID,
							nowItemListWall[i].itemLv,
							replaceItemListWall[j].posNo,
							replaceItemListWall[j].dirType,
							nowItemListWall[i].masterItem,
							( ( isRemovable ) ? MySetData.eMySetState.NONE : MySetData.eMySetState.MOVE ) );
						// AlongTheWall items stand on floor cells beside the wall, so they are
						// tested against the floor grid. A clash moves on to the next target
						// entry. Wall-grid overlap is not tested in this loop, and AddRoomMapWall
						// overwrites cells.
						if( room.masterItem.type == RoomDefine.eItemType.AlongTheWall && 0 < ChecakCollisionRoomMapWallAlong( room ).Count ){
							continue;
						}
						AddRoomMapWall( room );
						roomItemList.Add( room );
						nowItemListWall.RemoveAt(i);
						replaceItemListWall.RemoveAt(j);
						flagmm = true;
						_isNeedUpdateWall = true;
						break;
					}
				}
				//移動対象見つからず
				if( flagmm == false && !isRemovable ){
					room.SetData(
						nowItemListWall[i].serialID,
						nowItemListWall[i].itemID,
						nowItemListWall[i].itemLv,
						nowItemListWall[i].posNo,
						nowItemListWall[i].dirType,
						nowItemListWall[i].masterItem,
						MySetData.eMySetState.MOVE_FORCE );
					AddRoomMapWall( room );
					roomItemList.Add( room );
					nowItemListWall.RemoveAt(i);
				}
			}
		}
		if( 0 < nowItemListWall.Count ){
			_isNeedUpdateWall = true;
		}

		//replaceのアイテムを倉庫から取り出す
		if( 0 < replaceItemListWall.Count ){
			// Same original-order trick as the floor store pass.
			replaceItemListWall.Reverse();
			for(int i = replaceItemListWall.Count-1;0 <= i;i--){
				flagmm = false;
				if( roomDataManager.storeHouseData.ContainsKey(replaceItemListWall[i].itemID) == false ){
					continue;
				}
				Dictionary<int, List<RoomWorkTempItemStoreHouseData>> data = roomDataManager.storeHouseData[replaceItemListWall[i].itemID];
				foreach( int key in data.Keys ){
					if( data[key].Count < 1 ){
						continue;
					}
					// Unlike the floor pass, flagmm turns true only on success. A clash breaks out
					// of the instance loop, and the next key's instances are tried, but no blocked
					// position is recorded.
					for(int j = 0;j < data[key].Count;j++){
						RoomWorkTempItemStoreHouseData Work = data[key][j];
						if( itemInstanceUsed.ContainsKey( Work._serialID ) ){
							continue;
						}
						MySetData.MySetItemData room = new MySetData.MySetItemData();
						room.SetData(
							Work._serialID,
							replaceItemListWall[i].itemID,
							Work._level,
							replaceItemListWall[i].posNo,
							replaceItemListWall[i].dirType,
							Work._masterItem,
							MySetData.eMySetState.OUT_STORE );
						if( 0 < ChecakCollisionRoomMapWall(room).Count ){
							break;
						}
						if( room.masterItem.type == RoomDefine.eItemType.AlongTheWall && 0 < ChecakCollisionRoomMapWallAlong( room ).Count ){
							break;
						}
						AddRoomMapWall( room );
						roomItemList.Add( room );
						itemInstanceUsed.Add( Work._serialID, Work._itemID );
						replaceItemListWall.RemoveAt(i);
						_isNeedUpdateWall = true;
						flagmm = true;
						break;
					}
					if(flagmm){
						break;
					}
				}
			}
		}
		//取り出しに失敗したアイテム
		if( 0 < replaceItemListWall.Count ){
			_isNotFoundItem = true;
			_compareResult = eMysetCompareResult.NotFound;
		}


		// -1 comes only from CompareRevertData, so reverting restores the snapshot's themes.
		if( layoutId == -1 ){
			_completeSetItemList.mySetItemFloorTheme = _nowSetData.mySetItemFloorTheme;
			_completeSetItemList.mySetItemWallTheme = _nowSetData.mySetItemWallTheme;
			_completeSetItemList.mySetItemBackTheme = _nowSetData.mySetItemBackTheme;
		}
		else{
			_completeSetItemList.mySetItemFloorTheme = roomDataManager.mySetData[layoutId].mySetItemFloorTheme;
			_completeSetItemList.mySetItemWallTheme = roomDataManager.mySetData[layoutId].mySetItemWallTheme;
			_completeSetItemList.mySetItemBackTheme = roomDataManager.mySetData[layoutId].mySetItemBackTheme;
		}
		List<RoomWorkTempItemStoreHouseData> Workdata = null;
		MySetData.MySetItemData theme;
		// Each theme is a copy and must be written back after editing. If the theme matches the
		// room's current theme, it keeps that serial and flag with NO_CHANGE_THEME. Otherwise the
		// first non-empty store list wins (OUT_STORE), or else the last non-empty other-room list
		// (OUT_OTHER_ROOM), since that loop has no break.
		theme = _completeSetItemList.mySetItemFloorTheme;
		theme.mySetState = MySetData.eMySetState.NO_CHANGE_THEME;
		if( theme.itemID == roomDataManager.floorData._itemID ){
			theme.serialID = roomDataManager.floorData._serialID;
			theme.settingFlag = roomDataManager.floorData._lastSettingFlag;
		}
		else{
			if( roomDataManager.storeHouseData.ContainsKey( theme.itemID ) ){
				Dictionary<int, List<RoomWorkTempItemStoreHouseData>> data = roomDataManager.storeHouseData[theme.itemID];
				foreach( int key in data.Keys ){
					Workdata = data[key];
					if( Workdata != null ){
						if( 0 < Workdata.Count ){
							theme.serialID = Workdata[0]._serialID;
							theme.mySetState = MySetData.eMySetState.OUT_STORE;
							theme.settingFlag = Workdata[0]._settingFlag;
							theme.masterItem = Workdata[0]._masterItem;
							_isNeedUpdateTheme = true;
							break;
						}
					}
				}
			}
			else if( roomDataManager.otherRoomData.ContainsKey( theme.itemID ) ){
				Dictionary<int, List<RoomWorkTempItemStoreHouseData>> data = roomDataManager.otherRoomData[theme.itemID];
				foreach( int key in data.Keys ){
					Workdata = data[key];
					if( Workdata != null ){
						if( 0 < Workdata.Count ){
							theme.serialID = Workdata[0]._serialID;
							theme.mySetState = MySetData.eMySetState.OUT_OTHER_ROOM;
							theme.settingFlag = Workdata[0]._settingFlag;
							theme.masterItem = Workdata[0]._masterItem;
							_isNeedUpdateTheme = true;
						}
					}
				}
			}
			// A state still NO_CHANGE_THEME here means the theme was found in neither source.
			if( theme.mySetState == MySetData.eMySetState.NO_CHANGE_THEME ){
				_isNotFoundItem = true;
				_compareResult = eMysetCompareResult.NotFound;
			}
		}
		_completeSetItemList.mySetItemFloorTheme = theme;



		// Same resolution for the wall theme against roomDataManager.wallData.
		theme = _completeSetItemList.mySetItemWallTheme;
		theme.mySetState = MySetData.eMySetState.NO_CHANGE_THEME;
		if( _completeSetItemList.mySetItemWallTheme.itemID == roomDataManager.wallData._itemID ){
			theme.serialID = roomDataManager.wallData._serialID;
			theme.settingFlag = roomDataManager.wallData._lastSettingFlag;
		}
		else{
			if( roomDataManager.storeHouseData.ContainsKey( theme.itemID ) ){
				Dictionary<int, List<RoomWorkTempItemStoreHouseData>> data = roomDataManager.storeHouseData[theme.itemID];
				foreach( int key in data.Keys ){
					Workdata = data[key];
					if( Workdata != null ){
						if( 0 < Workdata.Count ){
							theme.serialID = Workdata[0]._serialID;
							theme.mySetState = MySetData.eMySetState.OUT_STORE;
							theme.settingFlag = Workdata[0]._settingFlag;
							theme.masterItem = Workdata[0]._masterItem;
							_isNeedUpdateTheme = true;
							break;
						}
					}
				}
			}
			else if( roomDataManager.otherRoomData.ContainsKey( theme.itemID ) ){
				Dictionary<int, List<RoomWorkTempItemStoreHouseData>> data = roomDataManager.otherRoomData[theme.itemID];
				foreach( int key in data.Keys ){
					Workdata = data[key];
					if( Workdata != null ){
						if( 0 < Workdata.Count ){
							theme.serialID = Workdata[0]._serialID;
							theme.mySetState = MySetData.eMySetState.OUT_OTHER_ROOM;
							theme.settingFlag = Workdata[0]._settingFlag;
							theme.masterItem = Workdata[0]._masterItem;
							_isNeedUpdateTheme = true;
						}
					}
				}
			}
			if( theme.mySetState == MySetData.eMySetState.NO_CHANGE_THEME ){
				_isNotFoundItem = true;
				_compareResult = eMysetCompareResult.NotFound;
			}
		}
		_completeSetItemList.mySetItemWallTheme = theme;


		// Same resolution for the background theme against roomDataManager.bgData.
		theme = _completeSetItemList.mySetItemBackTheme;
		theme.mySetState = MySetData.eMySetState.NO_CHANGE_THEME;
		if( _completeSetItemList.mySetItemBackTheme.itemID == roomDataManager.bgData._itemID ){
			theme.serialID = roomDataManager.bgData._serialID;
			theme.settingFlag = roomDataManager.bgData._lastSettingFlag;
		}
		else{
			if( roomDataManager.storeHouseData.ContainsKey( theme.itemID ) ){
				Dictionary<int, List<RoomWorkTempItemStoreHouseData>> data = roomDataManager.storeHouseData[theme.itemID];
				foreach( int key in data.Keys ){
					Workdata = data[key];
					if( Workdata != null ){
						if( 0 < Workdata.Count ){
							theme.serialID = Workdata[0]._serialID;
							theme.mySetState = MySetData.eMySetState.OUT_STORE;
							theme.settingFlag = Workdata[0]._settingFlag;
							theme.masterItem = Workdata[0]._masterItem;
							_isNeedUpdateTheme = true;
							break;
						}
					}
				}
			}
			else if( roomDataManager.otherRoomData.ContainsKey( theme.itemID ) ){
				Dictionary<int, List<RoomWorkTempItemStoreHouseData>> data = roomDataManager.otherRoomData[theme.itemID];
				foreach( int key in data.Keys ){
					Workdata = data[key];
					if( Workdata != null ){
						if( 0 < Workdata.Count ){
							theme.serialID = Workdata[0]._serialID;
							theme.mySetState = MySetData.eMySetState.OUT_OTHER_ROOM;
							theme.settingFlag = Workdata[0]._settingFlag;
							theme.masterItem = Workdata[0]._masterItem;
							_isNeedUpdateTheme = true;
						}
					}
				}
			}
			if( theme.mySetState == MySetData.eMySetState.NO_CHANGE_THEME ){
				_isNotFoundItem = true;
				_compareResult = eMysetCompareResult.NotFound;
			}
		}
		_completeSetItemList.mySetItemBackTheme = theme;

		// Leftover floor items include displaced ones; those RoomItemManager no longer holds
		// (index -1) are skipped.
		if( 0 < nowItemListFloor.Count ){
			for(int i = nowItemListFloor.Count-1;0 <= i;i--){
				int itemIndex = roomItemManager.GetRoomItemIndexFromSerialId(nowItemListFloor[i].serialID);
				if( itemIndex == -1 ){
					continue;
				}
				RoomItemBase roomItem = roomItemManager.GetRoomItem(itemIndex);
				_roomItemToMakeItem.Add(roomItem.serialID);
			}
		}

		// References to the working lists are published, so in a revert run these fields hold the
		// copies of the last plan's lists.
		_nowItemListFloor = nowItemListFloor;
		_nowItemListWall = nowItemListWall;
		_replaceItemListFloor = replaceItemListFloor;
		_replaceItemListWall = replaceItemListWall;

		//最大数チェック
		if( roomDataManager.setRoomItemMax < _completeSetItemList.mySetItemListFloor.Count + _completeSetItemList.mySetItemListWall.Count ){
			_compareResult = eMysetCompareResult.Impossible_ItemMax;
		}
	}



	//****************************
	//当たり判定
	//****************************
	private void RoomMapInit() {
		// Resets every cell to empty; serialID 0 is the empty mark that every collision check
		// tests.
		for( int i = 0; i < RoomDefine.FLOOR_GRID_NUM_X; i++ ) {
			for( int j = 0; j < RoomDefine.FLOOR_GRID_NUM_Y; j++ ) {
				_roomMapFloorData[ i, j ].serialID = 0;
				_roomMapFloorData[ i, j ].mySetState = MySetData.eMySetState.UNKNOWN;
			}
		}
		for( int i = 0; i < RoomDefine.WALL_GRID_NUM_X; i++ ) {
			for( int j = 0; j < RoomDefine.WALL_GRID_NUM_Y; j++ ) {
				_roomMapWallData[ i, j ].serialID = 0;
				_roomMapWallData[ i, j ].mySetState = MySetData.eMySetState.UNKNOWN;
			}
		}
	}

	/// <summary>
	/// The anchor is the cell at posNo. The footprint grows toward lower x and higher y, and
	/// TYPE_00 puts gridWidth along x, while other directions swap it. Example: a 2x3 TYPE_00 item
	/// at x 5, y 1 covers x 4 to 5 and y 1 to 3. A footprint that leaves the grid makes the array
	/// index throw. One entry is returned per occupied cell.
	/// </summary>
	private List<RoomMapData> ChecakCollisionRoomMapFloor( MySetData.MySetItemData item )
	{
		int srcX, srcY;
		int sizeX, sizeY;

		srcX = item.posNo % RoomDefine.FLOOR_GRID_NUM_X;
		srcY = item.posNo / RoomDefine.FLOOR_GRID_NUM_X;
		sizeX = (byte)( ( item.dirType == RoomDefine.DirType.TYPE_00 )? item.masterItem.gridWidth : item.masterItem.gridHeight );
		sizeY = (byte)( ( item.dirType == RoomDefine.DirType.TYPE_00 )? item.masterItem.gridHeight : item.masterItem.gridWidth );
		List<RoomMapData> _dupItemCtrl = new List<RoomMapData>();
		for( int i = 0; i < sizeX; i++ ) {
			for( int j = 0; j < sizeY; j++ ) {
				if( _roomMapFloorData[ srcX-i, srcY+j ].serialID != 0 ) {
					_dupItemCtrl.Add( _roomMapFloorData[ srcX-i, srcY+j ] );
				}
			}
		}
		return _dupItemCtrl;
	}

	/// <summary>
	/// Writes the item over its footprint without testing, so callers check collisions first when
	/// they need to.
	/// </summary>
	private void AddRoomMapFloor( MySetData.MySetItemData item )
	{
		int srcX, srcY;
		int sizeX, sizeY;

		srcX = item.posNo % RoomDefine.FLOOR_GRID_NUM_X;
		srcY = item.posNo / RoomDefine.FLOOR_GRID_NUM_X;
		sizeX = (byte)( ( item.dirType == RoomDefine.DirType.TYPE_00 )? item.masterItem.gridWidth : item.masterItem.gridHeight );
		sizeY = (byte)( ( item.dirType == RoomDefine.DirType.TYPE_00 )? item.masterItem.gridHeight : item.masterItem.gridWidth );
		
		for( int i = 0; i < sizeX; i++ ) {
			for( int j = 0; j < sizeY; j++ ) {
				_roomMapFloorData[ srcX-i, srcY+j ].serialID = item.serialID;
				_roomMapFloorData[ srcX-i, srcY+j ].mySetState = item.mySetState;
			}
		}
	}

	/// <summary>
	/// Only cells still holding this serial are cleared, so a different item drawn over part of the
	/// footprint is kept.
	/// </summary>
	private void RemoveRoomMapFloor( MySetData.MySetItemData item )
	{
		int srcX = item.posNo % RoomDefine.FLOOR_GRID_NUM_X;
		int srcY = item.posNo / RoomDefine.FLOOR_GRID_NUM_X;
		int sizeX = (byte)( ( item.dirType == RoomDefine.DirType.TYPE_00 )? item.masterItem.gridWidth : item.masterItem.gridHeight );
		int sizeY = (byte)( ( item.dirType == RoomDefine.DirType.TYPE_00 )? item.masterItem.gridHeight : item.masterItem.gridWidth );
		for( int i = 0; i < sizeX; i++ ) {
			for( int j = 0; j < sizeY; j++ ) {
				if( _roomMapFloorData[ srcX-i, srcY+j ].serialID == item.serialID ) {
					_roomMapFloorData[ srcX-i, srcY+j ].serialID = 0;
					_roomMapFloorData[ srcX-i, srcY+j ].mySetState = MySetData.eMySetState.UNKNOWN;
				}
			}
		}
	}

	/// <summary>
	/// Wall footprints have no rotation and grow toward higher x and y from the anchor; gridWidth
	/// and gridHeight are cut to a byte.
	/// </summary>
	private List<RoomMapData> ChecakCollisionRoomMapWall( MySetData.MySetItemData item )
	{
		int srcX, srcY;
		int endX, endY;

		srcX = item.posNo % RoomDefine.WALL_GRID_NUM_X;
		srcY = item.posNo / RoomDefine.WALL_GRID_NUM_X;
		endX = srcX + (byte)( item.masterItem.gridWidth );
		endY = srcY + (byte)( item.masterItem.gridHeight );
		List<RoomMapData> _dupItemCtrl = new List<RoomMapData>();
		for( int i = srcX; i < endX; i++ ) {
			for( int j = srcY; j < endY; j++ ) {
				if( _roomMapWallData[i,j].serialID != 0 ) {
					_dupItemCtrl.Add( _roomMapWallData[ i , j ] );
				}
			}
		}
		return _dupItemCtrl;
	}

	private void AddRoomMapWall( MySetData.MySetItemData item )
	{
		int srcX, srcY;
		int endX, endY;


		srcX = item.posNo % RoomDefine.WALL_GRID_NUM_X;
		srcY = item.posNo / RoomDefine.WALL_GRID_NUM_X;
		endX = srcX + (byte)( item.masterItem.gridWidth );
		endY = srcY + (byte)( item.masterItem.gridHeight );
		for( int i = srcX; i < endX; i++ ) {
			for( int j = srcY; j < endY; j++ ) {
				_roomMapWallData[ i , j ].serialID = item.serialID;
				_roomMapWallData[ i , j ].mySetState = item.mySetState;
			}
		}
	}

	/// <summary>
	/// Maps each of the item's gridWidth columns to a floor cell and returns the occupied ones, one
	/// entry per cell.
	/// </summary>
	private List<RoomMapData> ChecakCollisionRoomMapWallAlong( MySetData.MySetItemData item )
	{
		int srcX=0, srcY=0;
		int sizeWidth = 0;

		sizeWidth = (byte)( item.masterItem.gridWidth );
		List<RoomMapData> _dupItemCtrl = new List<RoomMapData>();
		for( int i = 0; i < sizeWidth; i++ ) {
			int floorPos = WallTheAlongeFloorNo( item.posNo , i );
			srcX = floorPos % RoomDefine.FLOOR_GRID_NUM_X;
			srcY = floorPos / RoomDefine.FLOOR_GRID_NUM_X;
			if( _roomMapFloorData[ srcX, srcY ].serialID != 0 ) {
				_dupItemCtrl.Add( _roomMapFloorData[ srcX , srcY] );
			}
		}
		return _dupItemCtrl;
	}
	/// <summary>
	/// A posNo below FLOOR_GRID_NUM_X sits on the wall along floor row 0, giving floor cell posNo +
	/// x. Otherwise it maps down the last floor column. Example with a width of 10: posNo 13 and x
	/// 1 give (13 - 10 + 1) * 10 + 9 = 49, which is x 9, y 4.
	/// </summary>
	private int WallTheAlongeFloorNo( int setPosNo , int x )
	{
		if( setPosNo < RoomDefine.FLOOR_GRID_NUM_X ){
			return setPosNo+x;
		}
		return ( setPosNo - RoomDefine.FLOOR_GRID_NUM_X + x ) * RoomDefine.FLOOR_GRID_NUM_X + RoomDefine.FLOOR_GRID_NUM_X-1;
	}
}
}
