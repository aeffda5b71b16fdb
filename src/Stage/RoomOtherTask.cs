/*
 * Loads another viewer's room for viewing, or one of that viewer's other rooms on a room change.
 * SetParameter stores the change flag and picks one of two request shapes, and Parse reuses the
 * flag to decide whether to reset RoomDataManager first. The reply's item_list is matched against
 * room_info by serial. Floor and wall matches become placed items, theme matches fill background,
 * floor and wall by position, and the rest go to the storehouse. Cheer cards, room ids, room
 * names, like counts and two feature flags are stored after that.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Stage
{
	public class RoomOtherTask : BaseTask
	{
		private bool _isChangeRoom;

		public RoomOtherTask()
		{
			this.type = ApiType.Type.RoomOther;
		}
		//////////////////////////////
		//パラメータ設定
		/// - parm isChangeRoom - 部屋変更
		public void SetParameter(bool isChangeRoom) 
		{
			// Kept so that Parse knows whether to reset the room data.
			_isChangeRoom = isChangeRoom;
			if (!isChangeRoom) {
				RooomOtherTaskParam param = new RooomOtherTaskParam ();
				param.other_viewer_id = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.otherViwerID;
				param.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;
				this.Params = param;
			} else {
				ChangeRooomOtherTaskParam param = new ChangeRooomOtherTaskParam ();
				param.other_viewer_id = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.otherViwerID;
				// Only the room-change request carries room_id, taken from nextEnterRoomNo.
				param.room_id = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.nextEnterRoomNo;
				param.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;
				this.Params = param;
			}
		}

		protected override int Parse()
		{
			int _result = base.Parse();

			//** クエリエラー
			if ( _result != 1 ) {
				return _result;
			}

			WorkRoomData workData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
			workData.UpdateRoomShopNewTime (TimeUtil.GetServerTimeStamp ());


			if (_isChangeRoom ) {
				// The reset happens only on a room change, and only after a successful result.
				RoomSingleton<RoomDataManager>.instance.Init (true);
			}

			RoomDataManager dataMng = RoomSingleton<RoomDataManager>.instance;
			JsonData data = this.ResponseData ["data"];

			List<RoomBaseParam> baseList = new List<RoomBaseParam>();
			JsonData itemList;
			itemList = data ["item_list"];

			int count;
			for (count = 0; count < itemList.Count; count++) {
				baseList.Add (JsonMapper.ToObject<RoomBaseParam> (JsonMapper.ToJson (itemList [count])));
				// A null lvup_start_unixtime becomes 0; any other value is read with ToInt.
				if (itemList [count] ["lvup_start_unixtime"] == null) {
					baseList[baseList.Count - 1]._lvup_start_time = 0;
				} else {
					baseList[baseList.Count - 1]._lvup_start_time  = itemList [count] ["lvup_start_unixtime"].ToInt ();
				}
			}

			JsonData roominfoData = data ["room_info"];
			RoomInfoParam rinfo;

			itemList = roominfoData ["floor"];
			for (count = 0; count < itemList.Count; count++) {
				rinfo = JsonMapper.ToObject<RoomInfoParam> (JsonMapper.ToJson (itemList [count]));
				// Searches by serial in a linear scan. A matched entry is removed from baseList,
				// so whatever remains later is the unplaced items. A room_info serial with no
				// match is skipped.
				for (var i = 0; i < baseList.Count; i++) {
					if (rinfo.serial_id == baseList[i].serial_id) {
						// Sort number -1 is passed here, while RoomReStartTask passes the reply's
						// sort_num.
						dataMng.AddSetUpData (baseList[i].serial_id, baseList[i].room_item_id, baseList[i].level, baseList[i]._lvup_start_time, rinfo.index, (RoomDefine.DirType)rinfo.reversal, 0, -1);
						baseList.RemoveAt(i);
						break;
					}
				}
			}

			itemList = roominfoData ["wall"];
			for (count = 0; count < itemList.Count; count++) {
				rinfo = JsonMapper.ToObject<RoomInfoParam> (JsonMapper.ToJson (itemList [count]));
				for (var i = 0; i < baseList.Count; i++) {
					if (rinfo.serial_id == baseList[i].serial_id) {
						dataMng.AddSetUpData (baseList[i].serial_id, baseList[i].room_item_id, baseList[i].level, baseList[i]._lvup_start_time, rinfo.index, (RoomDefine.DirType)rinfo.reversal, 0, -1);
						baseList.RemoveAt(i);
						break;
					}
				}
			}

			itemList = roominfoData ["theme"];
			for (count = 0; count < itemList.Count; count++) {
				rinfo = JsonMapper.ToObject<RoomInfoParam> (JsonMapper.ToJson (itemList [count]));
				for (var i = 0; i < baseList.Count; i++) {
					if (rinfo.serial_id == baseList[i].serial_id) {
						// Theme position decides the slot: 0 is background, 1 is floor, 2 is wall.
						// A fourth entry would be matched and removed but not stored.
						switch(count){
							case 0:
								dataMng.AddBGData (baseList[i].serial_id, baseList[i].room_item_id, baseList[i].level ,baseList[i].placed_room_ids);
								break;
							case 1:
								dataMng.AddFloorData (baseList[i].serial_id, baseList[i].room_item_id, baseList[i].level, baseList[i].placed_room_ids);
								break;
							case 2:
								dataMng.AddWallData (baseList[i].serial_id, baseList[i].room_item_id, baseList[i].level ,baseList[i].placed_room_ids);
								break;
						}
						baseList.RemoveAt(i);
						break;
					}
				}
			}

			for (count = 0; count < baseList.Count; count++) {
				// Every item left unmatched goes to the storehouse with room bits 0.
				dataMng.AddStoreHouseData (baseList[count].serial_id, baseList[count].room_item_id, baseList[count].level, baseList[count]._lvup_start_time ,0);
			}

			List<int> setCastIDList = new List<int> ();
			MasterCardData masterCard = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
			itemList = data.Keys.Contains("room_unit_card_ids") ? data["room_unit_card_ids"] : null;

			// Cards are deduplicated by charaId, so only the first card for each character is
			// added. Ids with no master entry are skipped.
			if( data.Keys.Contains("room_unit_card_ids") && itemList != null )
			{
				//唯一の例外としてここだけroomで応援アイドルを取得
				for (count = 0; count < itemList.Count; count++) {
					int cardID = itemList [count].ToInt ();
					MasterCardData.CardData cardData = masterCard.Get (cardID);

					if (cardData == null) {
						continue;
					}
					int _cardID = (int)cardData.charaId;
					if (!setCastIDList.Contains(_cardID)) {
						setCastIDList.Add (_cardID);
						dataMng.AddCardID (new RoomCharacterData(cardID));
					}
				}
			}
			// unit_card_ids is read only when the manager's card list is still empty, and in that
			// case the reply must carry it.
			if (dataMng.cardIDList.Count == 0) {
				itemList = data["unit_card_ids"];
				for (count = 0; count < itemList.Count; count++) {
					int cardID = itemList [count].ToInt ();
					MasterCardData.CardData cardData = masterCard.Get (cardID);

					if (cardData == null) {
						continue;
					}
					int _cardID = (int)cardData.charaId;
					if (!setCastIDList.Contains(_cardID)) {
						setCastIDList.Add (_cardID);
						dataMng.AddCardID (new RoomCharacterData(cardID));
					}
				}
			}

			// A missing or null liked_flag is treated the same as 0.
			if (!data.Keys.Contains ("liked_flag") || data ["liked_flag"] == null || data ["liked_flag"].ToInt () == 0) {
				SingletonMonoBehaviour<TempData>.instance.roomTemp.todayLikedFlag = false;
			} else {
				SingletonMonoBehaviour<TempData>.instance.roomTemp.todayLikedFlag = true;
			}

			dataMng.SetMainRoomId(data ["main_room_id"].ToInt ());
			dataMng.SetRoomId(data ["room_id"].ToInt ());
			// max_room_num is stored before the like loop below, which uses roomNumMax as its
			// limit.
			dataMng.SetRoomNumMax(data ["max_room_num"].ToInt ());

			itemList = data ["room_unit_list"];
			for (count = 0; count < itemList.Count; count++) {
				dataMng.SetRoomData (new RoomData (itemList [count] ["room_id"].ToInt(), itemList [count] ["name"].ToString()));
			}

			JsonData likedList = data.Keys.Contains ("liked_count_list") ? data ["liked_count_list"] : null;

			workData.ClearOtherRoomLikedCount ();

			// Key 0 holds the total across rooms. Example: counts of 3 for room 1 and 4 for room 2
			// add (1,3), (2,4) and then (0,7). With no data, room 1 and key 0 both get 0.
			if( likedList == null || likedList.Count == 0) {
				// 保持データが無い場合は0
				workData.AddOtherLikedCountList (1, 0);
				workData.AddOtherLikedCountList (0, 0);
			}
			else {
				int likedCount = 0;
				for (count = 0; count < likedList.Count && count < dataMng.roomNumMax; count++) {

					workData.AddOtherLikedCountList (likedList [count] ["room_id"].ToInt (), likedList [count] ["all_count"].ToInt ());
					likedCount += likedList [count] ["all_count"].ToInt ();
				}
				workData.AddOtherLikedCountList (0, likedCount);
			}

			// Each flag is true only when its key exists and its value equals 1.
			workData.isSpineNewSystem = data.Keys.Contains("room_spine_load_new_enable") && data["room_spine_load_new_enable"].ToInt() == 1;
			workData.isSeNew = data.Keys.Contains("room_se_split_enabled") && data["room_se_split_enabled"].ToInt() == 1;

			return _result;
		}
		///////////////////////////////
		// パラメータクラス
		// この下にリクエストAPIのパラメータクラスを書いてください ここから↓
		///////////////////////////////
		public class RooomOtherTaskParam: BaseParam
		{
			public int other_viewer_id;	
			public int storage_diff_enabled;
		}
		public class ChangeRooomOtherTaskParam: BaseParam
		{
			public int other_viewer_id;
			public int room_id;
			public int storage_diff_enabled;
		}
	}
}
