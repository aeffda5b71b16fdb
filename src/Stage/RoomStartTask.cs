/*
 * Loads the room state when the room starts and spreads it into RoomDataManager and the work data.
 * SetParameter sends the local save's new-check data. Parse first reads the main room id, the room
 * names, the room to enter and the formation cards for that room. It then builds a dictionary of
 * all owned items keyed by serial id. Each item is removed from the dictionary as it is placed
 * from the floor, wall or theme lists, so whatever remains goes to the storehouse or to other
 * rooms. Last come the delivery boxes, ticket boards and gifts with their timers, the liked count,
 * idol present data and feature flags.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// RoomStartTask.
	/// </summary>
	public class RoomStartTask : BaseTask
	{
		public class RoomStartTaskParam : BaseParam
		{
			/// <summary>
			/// ルーム起動の辻褄合わせデータ
			/// </summary>
			public LocalData.RoomSaveData.NewCheckData newCheckData;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RoomStartTask()
		{
			type = ApiType.Type.RoomLoad;
		}

		/// <summary>
		/// パラメータ設定
		/// </summary>
		public void SetParameter()
		{
			RoomStartTaskParam taskParam = new RoomStartTaskParam();
			SingletonMonoBehaviour<LocalData>.instance.roomSaveData.CreateNewCheckData(ref taskParam.newCheckData);
			Params = taskParam;
		}

		/// <summary>
		/// レスポンス処理
		/// </summary>
		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != 1)
			{
				return ret;
			}

			RoomDataManager roomManager = RoomSingleton<RoomDataManager>.instance;
			WorkRoomData work = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
			int i;
			RoomInfoParam roomInfo;
			JsonData temp;
			int mainRoomId = 0;
			string roomName = string.Empty;
			int dispId = 1; // 入室する部屋ID
			int roomNoFlag = 1; // 部屋ナンバーフラグ。最低でも1部屋目の存在は表示しないと辻褄合わないので、1部屋目は存在している事にしておく

			work.UpdateRoomShopNewTime(TimeUtil.GetServerTimeStamp());

			JsonData roomData = ResponseData["data"];
			JsonData roomInfoList = roomData["room_info"];
			JsonData itemAllList = roomData["item_list"];
			// ルームにあるアイテムを辞書にする
			Dictionary<int, RoomBaseParam> itemList = new Dictionary<int, RoomBaseParam>(itemAllList.Count);

			mainRoomId = roomData["main_room_id"].ToInt();
			roomManager.SetMainRoomId(mainRoomId);

			// 部屋の数を設定
			WorkFavoriteData favorite = SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData;
			roomManager.SetRoomNumMax(favorite.maxRoomNo);
			
			// ルーム名と部屋の数を取得
			for (i = 0; i < 2; i++)
			{
				// Only the first two favorite entries are read, giving room data for rooms 1 and 2
				// regardless of maxRoomNo.
				roomName = (string)favorite.dictionary[i].roomName;
				roomManager.SetRoomData(new RoomData(i + 1, roomName));
			}
			
			// 入室ルームIDの決定
			dispId = SingletonMonoBehaviour<TempData>.instance.roomTemp.nextEnterRoomNo;
			if (dispId == 0)												//初回のみメインルーム
			{
				dispId = mainRoomId;	// サーバーからのメインルームIDにする
			}
			roomManager.SetRoomId(dispId);

			// 現在のルームに所属している編成独自化情報を追加
			if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() != StageSceneDefine.eViewId.Room_Tutorial)
			{
				// Favorite data is indexed from 0, so room 1 reads entry 0. Five slots are read,
				// and a serial id of 0 or less marks an empty slot.
				ObscuredInt[] myset = WorkDataUtil.GetFavoriteUnitData(dispId - 1);
				ObscuredBool[] change = SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.GetFavoriteChangeFlagList(dispId - 1);
				for (i = 0; i < 5; ++i)
				{
					int serialId = (int)myset[i];
					if (serialId > 0)
					{
						WorkCardData.CardData data = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(serialId);
						int cardId = 0;
						if (change[i])
						{	// 編成独自化中（cardIdを置き換わっているキャラのcardIdにするためSeriesIdを取得して後処理）
							cardId = (int)data.GetSeriesId();
						}
						else
						{
							cardId = (int)data.GetCardId();
						}
						roomManager.AddCardID(new RoomCharacterData(data, cardId, change[i]));
					}
				}
			}

			//ルームナンバーフォルダの存在知らせフラグを生成
			for (i = 0; i < roomManager.roomNumMax && i < 32; ++i)
			{
				// Sets bits 0 to roomNumMax-1, at most 32 bits, on top of bit 0, which is already
				// set. For roomNumMax 3 the mask is 0b111 = 7. For roomNumMax 0 it stays 1.
				roomNoFlag |= 1 << (i & 31);
			}

			// ルームにあるアイテムを一つにまとめる
			for (i = 0; i < itemAllList.Count; i++)
			{
				temp = itemAllList[i];
				RoomBaseParam item = LitJson.JsonMapper.ToObject<RoomBaseParam>(LitJson.JsonMapper.ToJson(temp));
				// A null lvup_start_unixtime value gives a level-up start time of 0.
				if (temp["lvup_start_unixtime"] == null)
				{
					item._lvup_start_time = 0;
				}
				else
				{
					item._lvup_start_time = temp["lvup_start_unixtime"].ToInt();
				}

				// Placement bits outside the mask are dropped, and the result is cast to short.
				// For example, server bits 0b1011 with mask 0b0011 give 0b0011. Bits 0b1000 give
				// 0, so an item placed only in rooms beyond the mask ends up in the storehouse
				// pass as unplaced.
				item.placed_room_ids = (short)(temp["placed_room_ids"].ToInt() & roomNoFlag);

				// Dictionary.Add throws on a duplicate serial id.
				itemList.Add(item.serial_id, item);
			}

			// 床から配置
			temp = roomInfoList["floor"];
			for (i = 0; i < temp.Count; i++)
			{
				roomInfo = LitJson.JsonMapper.ToObject<RoomInfoParam>(LitJson.JsonMapper.ToJson(temp[i]));
				// Every serial id in the floor, wall and theme lists must exist in item_list.
				// Removing it here keeps it out of the storehouse pass below.
				RoomBaseParam item = itemList[roomInfo.serial_id];
				roomManager.AddSetUpData(item.serial_id, item.room_item_id, item.level, item._lvup_start_time, roomInfo.index, (RoomDefine.DirType)roomInfo.reversal, 0, roomInfo.sort_num);
				itemList.Remove(roomInfo.serial_id);

				roomManager.AddComparisonData(item.serial_id);
			}

			//壁を配置
			temp = roomInfoList["wall"];
			for (i = 0; i < temp.Count; i++)
			{
				roomInfo = LitJson.JsonMapper.ToObject<RoomInfoParam>(LitJson.JsonMapper.ToJson(temp[i]));
				RoomBaseParam item = itemList[roomInfo.serial_id];
				roomManager.AddSetUpData(item.serial_id, item.room_item_id, item.level, item._lvup_start_time, roomInfo.index, (RoomDefine.DirType)roomInfo.reversal,  0, roomInfo.sort_num);
				itemList.Remove(roomInfo.serial_id);
				
				roomManager.AddComparisonData(item.serial_id);
			}

			//テーマ配置
			temp = roomInfoList["theme"];
			for (i = 0; i < temp.Count; i++)
			{
				roomInfo = LitJson.JsonMapper.ToObject<RoomInfoParam>(LitJson.JsonMapper.ToJson(temp[i]));
				RoomBaseParam item = itemList[roomInfo.serial_id];
				roomManager.AddComparisonTheme(item.serial_id);
				// Theme entries are told apart only by position: index 0 is the background, 1 the
				// floor and 2 the wall. Any further entries are recorded for comparison and
				// removed, but are not added.
				switch (i)
				{
					case 0:
						roomManager.AddBGData(item.serial_id, item.room_item_id, item.level, item.placed_room_ids);
						break;
					case 1:
						roomManager.AddFloorData(item.serial_id, item.room_item_id, item.level, item.placed_room_ids);
						break;
					case 2:
						roomManager.AddWallData(item.serial_id, item.room_item_id, item.level, item.placed_room_ids);
						break;
				}
				itemList.Remove(roomInfo.serial_id);
			}

			//残りを倉庫に配置
			foreach (RoomBaseParam item in itemList.Values)
			{
				// Items left with no placement bits go to the storehouse and its comparison list.
				// Items with any bit set are recorded as placed in other rooms.
				if(item.placed_room_ids == 0)
				{
					roomManager.AddStoreHouseData(item.serial_id, item.room_item_id, item.level, item._lvup_start_time, item.placed_room_ids);
					roomManager.AddComparisonStorehouse(item.serial_id);
				}
				else
				{
					roomManager.AddOtherRoomItemData(item.serial_id, item.room_item_id, item.level, item._lvup_start_time, item.placed_room_ids);
				}
				
			}

			//いいね数
			int likedCount = roomData["liked_count"].ToInt();
			work.SetLikedCount(likedCount);

			// マスター管理用ルームアイテムリストに集計情報をセットする
			temp = roomData["delivery_box_list"];
			RoomDeliveryBoxParam delivery = null;
			for (i = 0; i < temp.Count; i++)
			{
				delivery = LitJson.JsonMapper.ToObject<RoomDeliveryBoxParam>(LitJson.JsonMapper.ToJson(temp[i]));
				// Timers at room start are read with ToLong, while the receive and update tasks
				// read last_calc_time with ToInt.
				delivery.last_time = temp[i]["last_calc_time"].ToLong();
				roomManager.AddDeliveryBoxData(delivery.serial_id, delivery.parcel_num, delivery.stock_sec, delivery.last_time);
			}

			// Ticket boards and gifts are read only if their keys exist. delivery_box_list is read
			// without a key check.
			if (roomData.Keys.Contains("ticket_board_list"))
			{
				temp = roomData["ticket_board_list"];
				RoomTicketBoardParam ticket = null;
				for (i = 0; i < temp.Count; i++)
				{
					ticket = LitJson.JsonMapper.ToObject<RoomTicketBoardParam>(LitJson.JsonMapper.ToJson(temp[i]));
					ticket.last_time = temp[i]["last_calc_time"].ToLong();
					roomManager.AddTicketBoardData(ticket.serial_id, ticket.ticket_num, ticket.stock_sec, ticket.last_time);
				}
			}

			if (roomData.Keys.Contains("gift_list"))
			{
				temp = roomData["gift_list"];
				RoomGiftParam gift = null;
				for (i = 0; i < temp.Count; ++i)
				{
					gift = JsonMapper.ToObject<RoomGiftParam>(JsonMapper.ToJson(temp[i]));
					gift.last_time = temp[i]["last_calc_time"].ToLong();
					roomManager.AddGiftData(gift.serial_id, gift.gift_num, gift.stock_sec, gift.last_time);
				}
			}

			roomManager.roomIdolPresent.Init(roomData, mainRoomId);
			// Each feature flag is true only when its key exists and its value is exactly 1.
			work.isSpineNewSystem = roomData.Keys.Contains("room_spine_load_new_enable") && roomData["room_spine_load_new_enable"].ToInt() == 1 ? true : false;
			work.isSeNew = roomData.Keys.Contains("room_se_split_enabled") && roomData["room_se_split_enabled"].ToInt() == 1 ? true : false;
			work.isRecvItemFotterEnableChange = roomData.Keys.Contains("room_recvitem_footer_enable") && roomData["room_recvitem_footer_enable"].ToInt() == 1 ? true : false;

			// 後片づけ
			SingletonMonoBehaviour<TempData>.instance.roomTemp.isSetLiveParameter = false;

			return ret;
		}

		/// <summary>
		/// 新規機能フラグの有効フラグ判定
		/// </summary>
		private TempData.RoomTempData.eRoomUseNewProcState CheckNewFuncEnableFlag(string paramName)
		{
			// Gives Enable only when data holds the key with the value 1, and Disable otherwise.
			if (ResponseData["data"].Keys.Contains(paramName) && (ResponseData["data"][paramName].ToInt() == 1))
				return TempData.RoomTempData.eRoomUseNewProcState.Enable;
			return TempData.RoomTempData.eRoomUseNewProcState.Disable;
		}
	}

}
