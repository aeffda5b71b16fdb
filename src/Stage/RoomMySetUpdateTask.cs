/*
 * Builds the request for the room save call from the layout and storage state held in
 * RoomDataManager, then folds the reply back into that manager. SetParameter fills a
 * RoomMySetUpdateTaskParam using two builders. RoomInfoList turns placed floor and wall items plus
 * the three theme slots into arrays, and RoomStorageInfoList works out which serials moved into or
 * out of storage. Parse registers any delivery boxes, ticket boards and gifts named in the reply,
 * then calls the comparison update last. The remaining classes are plain field shapes that LitJson
 * maps to and from JSON payloads.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Stage
{
	/// <summary>
	/// SetParameter is what sets Params for this task; Parse reads the reply afterwards and changes
	/// manager data only on a result of 1.
	/// </summary>
	public class RoomMySetUpdateTask : BaseTask
	{
		public RoomMySetUpdateTask()
		{
			this.type = ApiType.Type.RoomMySetUpdate;
		}

		//** パラメータ設定
		public void SetParameter(List<int> mysetAddItemList = null)
		{
			RoomDataManager dataMng = RoomSingleton<RoomDataManager>.instance;

			RoomMySetUpdateTaskParam param = new RoomMySetUpdateTaskParam ();
			param.room_id = dataMng.roomId;

			//** リクエストパラメータ作成
			RoomStorageInfoList storageInfoParam = new RoomStorageInfoList ();
			RoomInfoList infoParam = new RoomInfoList ();

			// Passing -1 as the selected serial leaves out no item by serial unless an item has
			// that serial. With updateApiCheck set, only the floor, wall and theme parts that
			// IsUpdateApi flags are filled, and any other part stays null in the request.
			infoParam.SetLocalWorkData (-1, true, true);
			storageInfoParam.SetLocalWorkData();

			param.room_info = infoParam;
			param.storage_info = storageInfoParam;
			// The two roomTemp states are sent as their int values.
			param.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;
			param.room_layout_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseMySetProcState;

			// With no list, charge_item_serial_ids stays null in the request.
			if (mysetAddItemList != null) {
				param.charge_item_serial_ids = mysetAddItemList.ToArray ();
			}

			this.Params = param;
		}

		//** レスポンスパース
		protected override int Parse()
		{
			// Any result other than 1 is handed back unchanged, and nothing in the reply is read.
			int _result = base.Parse();

			//** クエリエラー
			if ( _result != 1 ) {
				return _result;
			}

			//追加アイテムのデータを作成
			RoomDataManager dataMng = RoomSingleton<RoomDataManager>.instance;
			JsonData responseData = this.ResponseData ["data"];
			int count;
			JsonData addData;
			JsonData data;

			// effect_info is read without a key check, so the reply's data object is expected to
			// carry it.
			SingletonMonoBehaviour<TempData>.instance.roomTemp.SetLiveParameter(this.ResponseData ["data"]["effect_info"]);

			// Each of the three blocks below is optional, and an entry without its inner object is
			// skipped. Each inner object is serialized again so that JsonMapper can map it onto
			// the param class by field name.
			if (responseData.Keys.Contains("delivery_info")) {
				addData = responseData["delivery_info"];
				RoomDeliveryBoxParam addDeliveryParam = null;
				for (count = 0; count < addData.Count; count++) {
					if (addData [count].Keys.Contains("delivery_box")) {
						data = addData [count]["delivery_box"];
						addDeliveryParam = JsonMapper.ToObject<RoomDeliveryBoxParam>(JsonMapper.ToJson (data));
						// The JSON key last_calc_time does not match the field name last_time, so
						// the value is copied by hand after mapping. Delivery and ticket times are
						// read with ToInt, while gift times below use ToLong.
						addDeliveryParam.last_time = data ["last_calc_time"].ToInt ();
						dataMng.AddDeliveryBoxData (addDeliveryParam.serial_id, addDeliveryParam.parcel_num, addDeliveryParam.stock_sec, addDeliveryParam.last_time);
					}
				}
			}
			if (responseData.Keys.Contains("ticket_info")) {
				addData = responseData["ticket_info"];
				RoomTicketBoardParam addTicketParam = null;
				for (count = 0; count < addData.Count; count++) {
					if (addData [count].Keys.Contains("ticket_board")) {
						data = addData [count]["ticket_board"];
						addTicketParam = JsonMapper.ToObject<RoomTicketBoardParam>(JsonMapper.ToJson (data));
						addTicketParam.last_time = data ["last_calc_time"].ToInt ();
						dataMng.AddTicketBoardData (addTicketParam.serial_id, addTicketParam.ticket_num, addTicketParam.stock_sec, addTicketParam.last_time);
					}
				}
			}
			if (responseData.Keys.Contains("gift_info")) {
				addData = responseData["gift_info"];
				RoomGiftParam addGiftBoxParam = null;
				for (count = 0; count < addData.Count; count++) {
					if (addData [count].Keys.Contains("gift")) {
						data = addData [count]["gift"];
						addGiftBoxParam = JsonMapper.ToObject<RoomGiftParam>(JsonMapper.ToJson (data));
						addGiftBoxParam.last_time = data ["last_calc_time"].ToLong ();
						dataMng.AddGiftData (addGiftBoxParam.serial_id, addGiftBoxParam.gift_num, addGiftBoxParam.stock_sec, addGiftBoxParam.last_time);
					}
				}
			}


			// Reached only on a successful result, and only after every box, ticket and gift above
			// has been added.
			RoomSingleton<RoomDataManager>.instance.UpdataComparisonDate ();

			return _result;
		}

		///////////////////////////////
		// パラメータクラス
		// この下にリクエストAPIのパラメータクラスを書いてください ここから↓
		///////////////////////////////
		public class RoomMySetUpdateTaskParam : BaseParam
		{
			/// <summary>
			/// Field names are the request's JSON keys. room_info and storage_info start as empty
			/// builders, and SetParameter replaces them.
			/// </summary>
			public int room_id;
			public int storage_diff_enabled;
			public int room_layout_enabled;
			public int[] charge_item_serial_ids;
			public RoomInfoList room_info = new RoomInfoList ();
			public RoomStorageInfoList storage_info = new RoomStorageInfoList ();
		}
	}

	/// <summary>
	/// When SetLocalWorkData is told to check IsUpdateApi, floor, wall and theme each stay null if
	/// that part is not flagged.
	/// </summary>
	public class RoomInfoList {
		public RoomInfoParam[] floor;
		public RoomInfoParam[] wall;
		public RoomInfoParam[] theme;

		/// <summary>
		/// Runs two passes over setData: the first sizes the floor and wall arrays and the second
		/// fills them. Both passes apply the unplaced-item filter, so the count and the filled
		/// entries agree.
		/// </summary>
		public void SetLocalWorkData (int selectSerialID = -1, bool serialIDDelete = false, bool updateApiCheck = false){
			RoomDataManager dataMng = RoomSingleton<RoomDataManager>.instance;
			// Renumbers _allReceiptSortNo before any item is read, because sort_num below copies
			// that value.
			dataMng.ReplaceAllReceiptSortNo ();

			Dictionary<int, RoomWorkTempItemSetData> list = dataMng.setData;
			RoomWorkTempItemSetData item;

			int floorNum = 0;
			int wallNum = 0;

			// The base counts come from the manager, given the same delete flag and serial; the
			// loop then subtracts unplaced items (_posNo -1). Example: GetFloorItemNum returns 5
			// and two floor items have _posNo -1, so floor gets length 3.
			floorNum = dataMng.GetFloorItemNum(serialIDDelete, selectSerialID);
			wallNum = dataMng.GetWallItemNum(serialIDDelete, selectSerialID);

			foreach (int itemSerial in list.Keys) {
				item = list [itemSerial];
				switch (item._masterItem.type) {
				case RoomDefine.eItemType.Floor:
					if (!updateApiCheck || dataMng.IsUpdateApi (RoomDataManager.eUpdateType.Floor)){ 
						if (item._posNo == -1) {
							floorNum--;
						}
					}
					break;
				case RoomDefine.eItemType.Wall:
				// AlongTheWall items are counted, and later sent, in the wall array together with
				// Wall items.
				case RoomDefine.eItemType.AlongTheWall:
					if (!updateApiCheck || dataMng.IsUpdateApi (RoomDataManager.eUpdateType.Wall)){ 
						if (item._posNo == -1) {
							wallNum--;
						}
					}
					break;
				}
			}

			if (!updateApiCheck || dataMng.IsUpdateApi (RoomDataManager.eUpdateType.Floor)){ 
				floor = new RoomInfoParam[floorNum];
			}
			if (!updateApiCheck || dataMng.IsUpdateApi (RoomDataManager.eUpdateType.Wall)){ 
				wall = new RoomInfoParam[wallNum];
			}
			if (!updateApiCheck || dataMng.IsUpdateApi (RoomDataManager.eUpdateType.Theme)){ 
				// When filled, theme always has three slots: background, floor and wall, in that
				// order. RoomOtherTask and RoomReStartTask use the same order when they read theme
				// entries by position.
				theme = new RoomInfoParam[3];
			}

			int floor_index = 0;
			int wall_index = 0;


			foreach (int itemSerial in list.Keys) {
				item = list [itemSerial];

				switch (item._masterItem.type) {
				case RoomDefine.eItemType.Floor:
					if (!updateApiCheck || dataMng.IsUpdateApi (RoomDataManager.eUpdateType.Floor)) { 
						// The selected serial is left out only when serialIDDelete is set.
						if (serialIDDelete && selectSerialID == item._serialID) {
							break;
						}

						// Unplaced items were already subtracted from the count, so skipping them
						// here keeps floor_index within the array.
						if (item._posNo == -1) {
							break;
						}
						RoomInfoParam param = new RoomInfoParam ();
						param.index = item._posNo;
						param.serial_id = item._serialID;
						// reversal carries the item's DirType as an int; RoomOtherTask and
						// RoomReStartTask cast it back when reading replies.
						param.reversal = (int)item._dirType;
						param.sort_num = item._allReceiptSortNo;
						floor [floor_index] = param;
						floor_index++;
					}

					break;
				case RoomDefine.eItemType.Wall:
				case RoomDefine.eItemType.AlongTheWall:
					if (!updateApiCheck || dataMng.IsUpdateApi (RoomDataManager.eUpdateType.Wall)) { 
						if (serialIDDelete && selectSerialID == item._serialID) {
							break;
						}

						if (item._posNo == -1) {
							break;
						}
						RoomInfoParam param = new RoomInfoParam ();
						param.index = item._posNo;
						param.serial_id = item._serialID;
						param.reversal = (int)item._dirType;
						param.sort_num = item._allReceiptSortNo;
						wall [wall_index] = param;
						wall_index++;
					}
					break;

				}
			}
			if (!updateApiCheck || dataMng.IsUpdateApi (RoomDataManager.eUpdateType.Theme)){ 
				RoomInfoParam bgParam = new RoomInfoParam ();
				// Theme entries take their serial and position from bgData, floorData and wallData
				// rather than from setData, and their reversal and sort_num stay 0.
				bgParam.serial_id = dataMng.bgData._serialID;
				bgParam.index = dataMng.bgData._posNo;
				theme [0] = bgParam;

				RoomInfoParam floorParam = null;
				floorParam = new RoomInfoParam ();
				floorParam.serial_id = dataMng.floorData._serialID;
				floorParam.index = dataMng.floorData._posNo;
				theme [1] = floorParam;

				RoomInfoParam wallParam = null;
				wallParam = new RoomInfoParam ();
				wallParam.serial_id = dataMng.wallData._serialID;
				wallParam.index = dataMng.wallData._posNo;
				theme [2] = wallParam;
			}
		}
	}

	/// <summary>
	/// One placed item in request or reply JSON: index is the position number, reversal is the
	/// direction as an int, and sort_num is the receipt sort number.
	/// </summary>
	public class RoomInfoParam
	{
		public int serial_id;
		public int index;
		public int reversal;
		public int sort_num;

		public override string ToString ()
		{
			return "[serial_id]" + serial_id + " [index]" + index + " [dir]" + reversal + " [sort_num]" + sort_num;
		}
	}

	public class MySetRoomInfoParam
	{
		public int room_item_id;
		public int index;
		public int reversal;

		public override string ToString ()
		{
			return "[room_item_id]" + room_item_id + " [index]" + index + " [dir]" + reversal;
		}
	}

	/// <summary>
	/// Mapped from item_list entries. _lvup_start_time has no matching JSON key and is filled by
	/// hand from lvup_start_unixtime. RoomReStartTask masks placed_room_ids as a bit set of rooms.
	/// </summary>
	public class RoomBaseParam
	{
		public int viewer_id;
		public int serial_id;
		public int room_item_id;
		public int level;
		public long _lvup_start_time;
		public short placed_room_ids;


		public override string ToString ()
		{
			return "[viewer_id]" + viewer_id + " [serial_id]" + serial_id + " [room_item_id]" + room_item_id + " [level]" + level + " [lvup_start_time]" + _lvup_start_time + " [placed_room_ids]" + placed_room_ids;
		}
	}
	public class RoomLevelParam
	{
		public int serial_id;
		public int level;
		public long lvup_start_time;
	}
	/// <summary>
	/// Delivery box state from the save reply. last_time is set from last_calc_time, and ToString
	/// labels it with that JSON name.
	/// </summary>
	public class RoomDeliveryBoxParam
	{
		public int serial_id;
		public int parcel_num;
		public int stock_sec;
		public long last_time;

		public override string ToString ()
		{
			return "[serial_id]" + serial_id + " [parcel_num]" + parcel_num + " [stock_sec]" + stock_sec + " [last_calc_time]" + last_time;
		}
	}
	public class RoomTicketBoardParam
	{
		public int serial_id;
		public int ticket_num;
		public int stock_sec;
		public long last_time;

		public override string ToString ()
		{
			return "[serial_id]" + serial_id + " [ticket_num]" + ticket_num + " [stock_sec]" + stock_sec + " [last_calc_time]" + last_time;
		}
	}
	public class RoomGiftParam
	{
		public int serial_id;
		public int gift_num;
		public int stock_sec;
		public long last_time;

		public override string ToString ()
		{
			return "[serial_id]" + serial_id + " [gift_num]" + gift_num + " [stock_sec]" + stock_sec + " [last_calc_time]" + last_time;
		}
	}
	public class RoomGachaItemParam
	{
		public int item_id;
		public int number;

		public override string ToString ()
		{
			return "[item_id]" + item_id + " [number]" + number;
		}
	}
	public class RoomGiftItemParam
	{
		public int id;
		public int room_item_id;
		public int reward_type;
		public int reward_id;
		public int reward_num;

		public override string ToString ()
		{
			return "[id]" + id + " [room_item_id]" + room_item_id + " [reward_type]" + reward_type + " [reward_id]" + reward_id + " [reward_num]"+ reward_num;
		}
	}
	public class RoomGachaRewardParam
	{
		public int reward_id;
		public int reward_type;
		public int reward_number;
		public int reward_rare;

		public override string ToString ()
		{
			return "[reward_id]" + reward_id + " [reward_type]" + reward_type + "[reward_number]" + reward_number + "[reward_rare]"+ reward_rare;
		}
	}
	public class RoomGivePresentItemParam
	{
		public int item_id;
		public int use_number;
		public int number;

		public override string ToString ()
		{
			return "[item_id]" + item_id + " [use_number]" + use_number + "[number]" + number;
		}
	}
	public class RoomGivePresentLoveParam
	{
		public int serial_id;
		public int before_love;
		public int after_love;
		public int max_love_flag;

		public override string ToString ()
		{
			return " [serial_id]" + serial_id + "[before_love]" + before_love + "[after_love]" + after_love + "[max_love_flag]"+ max_love_flag;
		}
	}

	/// <summary>
	/// Holds five cheer slots for one room. The defaults are room 1 with zero serials and flags,
	/// and they are kept when SetLocalWorkData gets an out-of-range id.
	/// </summary>
	public class RoomFavoriteUnit {
		public int room_id = 1;
		public int[] serial_ids = new int[5];
		public int[] change_flags = new int[5];

		public void SetLocalWorkData(int unitId){
			// unitId is checked against the dictionary's Count and then used as its key. room_id
			// is one-based, so unitId 0 gives room_id 1.
			if (0 <= unitId && unitId < SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.dictionary.Count) {
				WorkFavoriteData.FavoriteData favoriteData = SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.dictionary [unitId];
				this.room_id = unitId + 1;
				for (int loop = 0; loop < 5; loop++) {
					this.serial_ids[loop] = (int)favoriteData.GetUnitSerial (loop);
					// Change flags are sent as 1 or 0.
					this.change_flags[loop] = (bool)favoriteData.GetUnitChangeFlag (loop) ? 1 : 0;
				}
			}
		} 
	}

	public class ReceiveInfo
	{
		public int serial_id;
		public int get_num;

		public ReceiveInfo(int serialId, int getNum){
			this.serial_id = serialId;
			this.get_num = getNum;
		}

		public override string ToString ()
		{
			return "[serial_id]" + serial_id + " [get_num]" + get_num;
		}
	}

	/// <summary>
	/// diff_in lists serials that moved from storage into a room, and diff_out lists those that
	/// moved from a room to storage. Each move is judged by RoomDataManager.CheckComparisonDate.
	/// </summary>
	public class RoomStorageInfoList {
		public int[] diff_in;
		public int[] diff_out;
		public RoomStorageInfoList(){
		}
		/// <summary>
		/// Collects serials into two lists, each guarded by Contains so that no serial appears
		/// twice. The sources are read in turn: set items, the three theme serials, storehouse
		/// items and the compared themes. The forced and sold serials are then applied, and both
		/// lists are copied into arrays in insertion order.
		/// </summary>
		public void SetLocalWorkData(int[] sell_serial_id = null, int force_diff_in_serial = -1){
			RoomDataManager dm = RoomSingleton<RoomDataManager>.instance;
			Dictionary<int, RoomWorkTempItemSetData> listSet = dm.setData;
			Dictionary<int, Dictionary<int, List<RoomWorkTempItemStoreHouseData>>> listStoreHouse = dm.storeHouseData;


			int diffInCount = 0;
			int diffOutCount = 0;
			int serialCount = 0;
			int storeHouseCount = 0;
			List<int> compareStorInList = new List<int>();
			List<int> compareStorOutList = new List<int>();
			List<RoomWorkTempItemStoreHouseData> storeHouseArray = null;
			RoomWorkTempItemSetData item;
			RoomDataManager.eRoomItemComparisonType comparisonType = RoomDataManager.eRoomItemComparisonType.NotChange_Room;

			int[] themeSerialIDs = new int[]{dm.bgData._serialID, dm.floorData._serialID, dm.wallData._serialID};

			foreach (int itemSerial in listSet.Keys) {
				
				item = listSet [itemSerial];
				// Set items with a negative _posNo are checked with the storehouse flag true. Only
				// storehouse-to-room and storehouse-to-other-room results count as moving in.
				if (item._posNo < 0) {
					// 配置されていないアイテム
					comparisonType = dm.CheckComparisonDate (item._serialID, true);
					if (comparisonType == RoomDataManager.eRoomItemComparisonType.StorehouseToRoom
					    || comparisonType == RoomDataManager.eRoomItemComparisonType.StorehouseToOtherRoom) {
						//倉庫→ルーム 
						if (!compareStorInList.Contains (item._serialID)) {
							compareStorInList.Add (item._serialID);//差分IN　アイテム追加
						}
					} 
				} else {
					// Placed items count as moving out only on RoomToStorehouse, and only floor,
					// wall and along-the-wall types are checked.
					switch (item._masterItem.type) {
					case RoomDefine.eItemType.Floor:
					case RoomDefine.eItemType.Wall:
					case RoomDefine.eItemType.AlongTheWall:
						comparisonType = dm.CheckComparisonDate (item._serialID, false);
						if (comparisonType == RoomDataManager.eRoomItemComparisonType.RoomToStorehouse) {
							//ルーム→倉庫
							if (!compareStorOutList.Contains (item._serialID)) {
								compareStorOutList.Add (item._serialID);//差分OUT　アイテム追加
							}
						}
						break;
					}
				}

			}

			// Unlike placed items, a theme serial also counts as moving out when it went to
			// another room.
			for (int i = 0; i < themeSerialIDs.Length; i++) {
				comparisonType = dm.CheckComparisonDate (themeSerialIDs [i], false);
				if (comparisonType == RoomDataManager.eRoomItemComparisonType.RoomToStorehouse
				   || comparisonType == RoomDataManager.eRoomItemComparisonType.RoomToOtherRoom) {
					if (!compareStorOutList.Contains (themeSerialIDs [i])) {
						compareStorOutList.Add (themeSerialIDs [i]);//差分OUT　アイテム追加
					}
				}
			}


			// Every storehouse list, across all rooms and item keys, is checked the same way as
			// unplaced set items.
			foreach (int roomSerial in listStoreHouse.Keys) {
				foreach (int itemSerial in listStoreHouse[roomSerial].Keys) {
					storeHouseArray = listStoreHouse [roomSerial] [itemSerial];
					storeHouseCount = storeHouseArray.Count;
					for (int i = 0; i < storeHouseCount; i++) {
						comparisonType = dm.CheckComparisonDate (storeHouseArray [i]._serialID, true);
						if (comparisonType == RoomDataManager.eRoomItemComparisonType.StorehouseToRoom
						    || comparisonType == RoomDataManager.eRoomItemComparisonType.StorehouseToOtherRoom) {
							//倉庫→ルーム
							if (!compareStorInList.Contains (storeHouseArray [i]._serialID)) {
								compareStorInList.Add (storeHouseArray [i]._serialID);//差分IN　アイテム追加
							}
						}
					}
				}
			}

			//テーマが同じでも、他の部屋から引いて配置して、元の部屋に戻す事で差分を解消できる
			Dictionary<int,int> themeDic = dm.comparisonTheme;
			// A compared theme that matches none of the current background, floor and wall serials
			// is sent as moving in.
			bool isSameTheme = false;
			foreach (int theme in themeDic.Values) {
				isSameTheme = false;
				for (int i = 0; i < themeSerialIDs.Length; i++) {
					if (theme == themeSerialIDs [i]) {
						isSameTheme = true;
					}
				}
				if (!isSameTheme && !compareStorInList.Contains (theme)) {
					compareStorInList.Add (theme);//差分IN　アイテム追加
				}
			}

			// The forced serial is added to diff_in and removed from diff_out. Example: with 42 in
			// the out list, force_diff_in_serial 42 leaves diff_in holding 42 and diff_out without
			// it.
			if (force_diff_in_serial != -1) {
				if (!compareStorInList.Contains (force_diff_in_serial)) {
					compareStorInList.Add (force_diff_in_serial);
				}
				if (compareStorOutList.Contains (force_diff_in_serial)) {
					compareStorOutList.RemoveAll ((int id) => {
						return id == force_diff_in_serial;
					});
				}
			}
			// Sold serials are dropped from diff_in only, and this happens after the forced serial
			// is applied. A serial that is both forced and sold therefore ends up in neither list.
			if (sell_serial_id != null) {
				for (int i = 0; i < sell_serial_id.Length; i++) {
					if (compareStorInList.Contains (sell_serial_id [i])) {
						compareStorInList.RemoveAll ((int id) => {
							return id == sell_serial_id [i];
						});
					}
				}
			}

			// An empty list gives a zero-length array, not null.
			diffInCount = compareStorInList.Count;
			diffOutCount = compareStorOutList.Count;

			diff_in = new int[diffInCount];
			diff_out = new int[diffOutCount];

			for (serialCount = 0; serialCount < diffInCount; serialCount++) {
				diff_in [serialCount] = compareStorInList [serialCount];
			}
			for (serialCount = 0; serialCount < diffOutCount; serialCount++) {
				diff_out [serialCount] = compareStorOutList [serialCount];
			}
		}
	}

	public class RoomIdolPresentInfo
	{
		public int	id;
		public long	reward_date;
		public long	receive_limit_date;

		public override string ToString ()
		{
			return "[id]" + id + " [reward_date]" + reward_date + " [receive_limit_date]" + receive_limit_date;
		}
	}
}
