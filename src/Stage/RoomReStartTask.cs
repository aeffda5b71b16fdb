/*
 * Reloads room data when the player moves between rooms. SetParameter sends the current and next
 * room ids, plus the full layout and storage diffs when the room is the player's own. Parse clears
 * RoomDataManager, sets the room id and adds cheer cards from local favorite data. It then
 * rebuilds placed items, themes, storehouse items and items placed in other rooms from the reply,
 * and ends with the comparison update.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Stage
{
	public class RoomReStartTask : BaseTask
	{

		public RoomReStartTask()
		{
			this.type = ApiType.Type.RoomChangeLoad;
		}
		//////////////////////////////
		//パラメータ設定
		/// - parm isMyRoom - 自分の部屋
		public void SetParameter(bool isMyRoom = true) 
		{
			RoomReStartTaskParam param = new RoomReStartTaskParam ();
			param.now_room_id = RoomSingleton<RoomDataManager>.instance.roomId;
			param.next_room_id = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.nextEnterRoomNo;

			if (isMyRoom) {
				//** リクエストパラメータ作成
				RoomInfoList infoParam = new RoomInfoList ();
				// Called with the defaults, so every part is filled regardless of IsUpdateApi and
				// no item is left out by serial.
				infoParam.SetLocalWorkData ();
				param.room_info = infoParam;

				RoomStorageInfoList storageInfoParam = new RoomStorageInfoList ();
				storageInfoParam.SetLocalWorkData();
				param.storage_info = storageInfoParam;
			}
			param.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;

			Params = param;
		}

		protected override int Parse()
		{
			// The reset comes before base.Parse, so the manager is cleared even when the result is
			// an error.
			RoomSingleton<RoomDataManager>.instance.Init (true);
			int _result = base.Parse();

			//** クエリエラー
			if ( _result != 1 ) {
				return _result;
			}

			RoomDataManager dataMng = RoomSingleton<RoomDataManager>.instance;
			WorkRoomData workData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
			int count;
			int nextRoomID;
			int setRoomNoFlag = (1 << 0);
			RoomInfoParam rinfo;
			workData.UpdateRoomShopNewTime (TimeUtil.GetServerTimeStamp ());

			JsonData data = this.ResponseData ["data"];
			JsonData roominfo = data ["room_info"];
			JsonData itemList = data ["item_list"];

			Dictionary<int,RoomBaseParam> baseDic = new Dictionary<int, RoomBaseParam> (itemList.Count);

			nextRoomID = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.nextEnterRoomNo;
			//nextRoomIDが 0 の場合はmainRoomIDになる 
			if (nextRoomID == 0) {
				// nextRoomID is always at least the main room id from here on; the room id is set
				// before the reply's items are read.
				nextRoomID = dataMng.mainRoomId;
			}
			dataMng.SetRoomId (nextRoomID);

			// Favorite data is indexed from zero while room ids start at 1, hence nextRoomID - 1.
			CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] favoriteUnitList = WorkDataUtil.GetFavoriteUnitData (nextRoomID - 1);
			CodeStage.AntiCheat.ObscuredTypes.ObscuredBool[] favoriteUnitChangeFlagList = SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.GetFavoriteChangeFlagList(nextRoomID - 1);

			// ルーム用の応援キャスト情報
			for (count = 0; count < 5; count++) {
				int favoriteUnitSerialId = (int)favoriteUnitList [count];
				// Slots holding 0 or less are empty and skipped. The change flag picks the series
				// id over the card id.
				if (favoriteUnitSerialId > 0) {
					WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial (favoriteUnitSerialId);
					int cardOrSeriesId = 0;
					if (favoriteUnitChangeFlagList [count]) {
						cardOrSeriesId = (int)cardData.GetSeriesId ();

					} else {
						cardOrSeriesId = (int)cardData.GetCardId ();
					}
					dataMng.AddCardID(new RoomCharacterData( cardData, cardOrSeriesId, favoriteUnitChangeFlagList [count]));
				}
			}

			// Builds a mask with one bit per room, up to 32 rooms; bit 0 is set even when
			// roomNumMax is 0. Example: roomNumMax 3 gives 7, so placed_room_ids 13 becomes 5.
			for (count = 0; count < dataMng.roomNumMax && count < 32; count++) {
				setRoomNoFlag |= 1 << (count & 31);
			}

			RoomBaseParam baseParam;
			for (count = 0; count < itemList.Count; count++) {
				JsonData itemData = itemList [count];
				baseParam = JsonMapper.ToObject<RoomBaseParam> (JsonMapper.ToJson (itemData));
				if (itemData ["lvup_start_unixtime"] == null) {
					baseParam._lvup_start_time = 0;
				} else {
					baseParam._lvup_start_time  = itemData ["lvup_start_unixtime"].ToInt ();
				}
				// The masked value is cast to short, so only its low 16 bits are kept.
				baseParam.placed_room_ids = (short)(itemData ["placed_room_ids"].ToInt () & setRoomNoFlag);
				// Dictionary.Add throws on a repeated serial. The lookups below throw when
				// room_info names a serial missing from item_list.
				baseDic.Add (baseParam.serial_id, baseParam);
			}

			itemList = roominfo ["floor"];
			for (count = 0; count < itemList.Count; count++ ){
				rinfo = JsonMapper.ToObject<RoomInfoParam>( JsonMapper.ToJson(itemList[count]) );
				baseParam = baseDic [rinfo.serial_id];
				dataMng.AddSetUpData (baseParam.serial_id, baseParam.room_item_id, baseParam.level, baseParam._lvup_start_time, rinfo.index, (RoomDefine.DirType)rinfo.reversal, 0, rinfo.sort_num);
				// Removing each matched serial leaves only unplaced items in baseDic.
				baseDic.Remove (rinfo.serial_id);
			}

			itemList = roominfo ["wall"];
			for (count = 0; count < itemList.Count; count++ ){

				rinfo = JsonMapper.ToObject<RoomInfoParam>( JsonMapper.ToJson(itemList[count]) );
				baseParam = baseDic [rinfo.serial_id];
				dataMng.AddSetUpData (baseParam.serial_id, baseParam.room_item_id, baseParam.level, baseParam._lvup_start_time, rinfo.index, (RoomDefine.DirType)rinfo.reversal, 0, rinfo.sort_num);
				baseDic.Remove (rinfo.serial_id);
			}

 			itemList = roominfo ["theme"];
			for (count = 0; count < itemList.Count; count++ ){
				rinfo = JsonMapper.ToObject<RoomInfoParam>( JsonMapper.ToJson(itemList[count]) );
				baseParam = baseDic [rinfo.serial_id];
					
				switch(count){
				case 0:
					dataMng.AddBGData (baseParam.serial_id, baseParam.room_item_id, baseParam.level, baseParam.placed_room_ids);
					break;
				case 1:
					dataMng.AddFloorData (baseParam.serial_id, baseParam.room_item_id, baseParam.level, baseParam.placed_room_ids);
					break;
				case 2:
					dataMng.AddWallData (baseParam.serial_id, baseParam.room_item_id, baseParam.level, baseParam.placed_room_ids);
					break;
				}
				baseDic.Remove (rinfo.serial_id);
			}

			// Remaining items with no room bits go to the storehouse; the rest are recorded as
			// placed in other rooms.
			foreach (var item in baseDic.Values) {
				if (item.placed_room_ids == 0) {
					dataMng.AddStoreHouseData (item.serial_id, item.room_item_id, item.level, item._lvup_start_time, item.placed_room_ids);
				} else {
					dataMng.AddOtherRoomItemData (item.serial_id, item.room_item_id, item.level, item._lvup_start_time, item.placed_room_ids);
				}
			}

			//アイドルプレゼント作成
			dataMng.roomIdolPresent.ChangeRoomId(dataMng.mainRoomId);
			
			// Reset here so that it does not carry over from before the room change.
			SingletonMonoBehaviour<TempData>.instance.roomTemp.isSetLiveParameter = false;
			//比較用データの更新
			RoomSingleton<RoomDataManager>.instance.UpdataComparisonDate ();
			return _result;
		}
		///////////////////////////////
		// パラメータクラス
		// この下にリクエストAPIのパラメータクラスを書いてください ここから↓
		///////////////////////////////
		public class RoomReStartTaskParam: BaseParam
		{
			public int now_room_id;
			public int next_room_id;
			public int storage_diff_enabled;
			public RoomInfoList room_info = new RoomInfoList ();
			public RoomStorageInfoList storage_info = new RoomStorageInfoList ();
		}
	}
}
