/*
 * Sends one bulk receive request for the listed room items and applies the result. SetParameter
 * packs the ReceiveInfo list and the current storage-diff state into the request params. Parse
 * runs only after the base parse returns 1. It walks each entry of data, which holds a
 * delivery_box, a ticket_board or a gift. For each entry it refreshes that record in
 * RoomDataManager, passes item counts to itemData, fills the all-receive UI list and queues a save
 * entry. The local room save is loaded once before the loop and saved once after it. Present and
 * discard counts are summed across entries to update the present badge and the popup.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// RoomReceiveAllTask.
	/// </summary>
	public class RoomReceiveAllTask : BaseTask
	{
		/// <summary>
		/// Params クラス
		/// </summary>
		public class RoomReceiveAllTaskParam : BaseParam
		{
			/// <summary>
			/// 受け取るお金のサーバーID
			/// </summary>
			public ReceiveInfo[] receive_info;
			/// <summary>
			/// ストレージ差分対応フラグ
			/// </summary>
			public int storage_diff_enabled;
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RoomReceiveAllTask()
		{
			type = ApiType.Type.RoomReceiveAll;
		}
		/// <summary>
		/// パラメータ設定
		/// </summary>
		/// <param name="list">全受け取り用 serial id 一覧</param>
		public void SetParameter(List<ReceiveInfo> list)
		{
			RoomReceiveAllTaskParam taskParam = new RoomReceiveAllTaskParam();
			taskParam.receive_info = list.ToArray();
			// The state enum is sent as a plain int, the same conversion used by the other room
			// tasks in this namespace.
			taskParam.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;
			Params = taskParam;
		}
		/// <summary>
		/// レスポンス処理
		/// </summary>
		protected override int Parse()
		{
			// Any result other than 1 from the base parse is returned unchanged, and nothing below
			// runs.
			int ret = base.Parse();
			if (ret != 1)
			{
				return ret;
			}

			WorkRoomData workRoom = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
			RoomUIManager roomUIManager = SingletonMonoBehaviour<RoomUIManager>.instance;
			int serialId = 0;
			int present = 0;
			int discardCount = 0;

			// Cleared first so that the only entries held are the ones this response adds in the
			// loop below.
			roomUIManager.ClearAllReceiveData();
			LocalData.RoomSaveData saveData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
			// Loaded once before the loop so that every Add call below appends to the current save
			// data, which a single Save writes back after the loop.
			saveData.Load();

			for (int i = 0; i < ResponseData["data"].Count; i++)
			{
				JsonData droomData = ResponseData["data"][i];
				JsonData j = null;
				// Reset for each entry. Entries that match none of the three kinds reach continue
				// before serialId is used.
				serialId = 0;
				if (droomData.Keys.Contains("delivery_box"))
				{
					j = droomData["delivery_box"];
					serialId = j["serial_id"].ToInt();
					if (j != null)
					{
						// The node is round-tripped through JSON to map it onto the param type.
						// last_time is then overwritten from last_calc_time, read as an int.
						RoomDeliveryBoxParam param = LitJson.JsonMapper.ToObject<RoomDeliveryBoxParam>(LitJson.JsonMapper.ToJson(j));
						param.last_time = j["last_calc_time"].ToInt();
						RoomSingleton<RoomDataManager>.instance.AddDeliveryBoxData(param.serial_id, param.parcel_num, param.stock_sec, param.last_time);
					}
					j = droomData["item_list"];
					for (int index = 0; index < j.Count; ++index)
					{
						var param = LitJson.JsonMapper.ToObject<RoomGachaItemParam>(LitJson.JsonMapper.ToJson(j[index]));
						SingletonMonoBehaviour<WorkDataManager>.instance.itemData.Set(param.item_id, param.number, 0);
					}
					j = droomData["gacha_result"];
					for (int index = 0; index < j.Count; ++index)
					{
						// Each gacha_result row becomes one entry in the all-receive list.
						roomUIManager.AddAllReceiveData(j[index]["reward_type"].ToInt(), j[index]["reward_id"].ToInt(), j[index]["reward_number"].ToInt());
					}

					// セーブするデータを作成して保持しておく(先にセーブすると消えちゃうので)
					saveData.AddReceivableDeliveryBoxData(serialId, droomData["first_parcel_unixtime"].ToString());
					if (droomData.Keys.Contains("discarded_item"))
					{
						// Discard counts are summed over all entries. At the end, only whether the
						// total is zero matters.
						discardCount += droomData["discarded_item"].ToInt();
					}
				}
				else if (droomData.Keys.Contains("ticket_board"))
				{
					j = droomData["ticket_board"];
					serialId = j["serial_id"].ToInt();
					if (j != null)
					{
						RoomTicketBoardParam param = LitJson.JsonMapper.ToObject<RoomTicketBoardParam>(LitJson.JsonMapper.ToJson(j));
						param.last_time = j["last_calc_time"].ToInt();
						RoomSingleton<RoomDataManager>.instance.AddTicketBoardData(param.serial_id, param.ticket_num, param.stock_sec, param.last_time);
					}
					j = droomData["item_list"];
					for (int index = 0; index < j.Count; ++index)
					{
						var param = LitJson.JsonMapper.ToObject<RoomGachaItemParam>(LitJson.JsonMapper.ToJson(j[index]));
						SingletonMonoBehaviour<WorkDataManager>.instance.itemData.Set(param.item_id, param.number, 0);
					}
					j = droomData["gacha_result"];
					for (int index = 0; index < j.Count; ++index)
					{
						roomUIManager.AddAllReceiveData(j[index]["reward_type"].ToInt(), j[index]["reward_id"].ToInt(), j[index]["reward_number"].ToInt());
					}

					// セーブするデータを作成して保持しておく(先にセーブすると消えちゃうので)
					saveData.AddReceivableTicketBoardData(serialId, droomData["first_ticket_unixtime"].ToString());
					if (droomData.Keys.Contains("discarded_item"))
					{
						discardCount += droomData["discarded_item"].ToInt();
					}
				}
				else if (droomData.Keys.Contains("gift"))
				{
					j = droomData["item_list"];
					// The id and room_item_id of the first item_list row select the gift master
					// row. Its itemId and saveNewId go into the save entry below.
					RoomGiftItemParam item = JsonMapper.ToObject<RoomGiftItemParam>(JsonMapper.ToJson(j[0]));
					MasterRoomItemGift.RoomItemGift temp = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemGift.GetWithIdAndRoomItemId(item.id, item.room_item_id);
					for (int index = 0; index < j.Count; ++index)
					{
						// Gift rows read reward_num, whereas the delivery box and ticket board
						// rows read reward_number.
						roomUIManager.AddAllReceiveData(j[index]["reward_type"].ToInt(), j[index]["reward_id"].ToInt(), j[index]["reward_num"].ToInt());
					}

					j = droomData["gift"];
					serialId = j["serial_id"].ToInt();
					RoomGiftParam param = JsonMapper.ToObject<RoomGiftParam>(JsonMapper.ToJson(j));
					param.last_time = j["last_calc_time"].ToInt();
					RoomSingleton<RoomDataManager>.instance.AddGiftData(param.serial_id, param.gift_num, param.stock_sec, param.last_time);

					// セーブするデータを作成して保持しておく(先にセーブすると消えちゃうので)
					saveData.AddReceivableGiftData(serialId, (int)temp.itemId, (int)temp.saveNewId, param.last_time.ToString());
				}
				else
				{
					// An entry with none of the three keys adds nothing: no present count and no
					// UpdateConnect call.
					continue;
				}
				// present_count is summed over every matched entry and applied in one
				// AddPresentNumber call after the loop.
				present += droomData["present_count"].ToInt();

				// The serial id of the box, board or gift just handled is used to look up the
				// placed room item and call UpdateConnect on it. If no item is found, the call is
				// skipped.
				RoomItemBase roomItem = RoomSingleton<RoomItemManager>.instance.GetRoomItemFromSerialId(serialId);
				if (roomItem != null)
				{
					roomItem.UpdateConnect();
				}
			}

			// Writes, in one call, all the receivable entries added in the loop.
			saveData.Save();
			SingletonMonoBehaviour<WorkDataManager>.instance.presentData.AddPresentNumber(present);
			// お知らせアイコン更新
			workRoom.shopNewTimeUpdateEnable = (ObscuredBool)false;
			SingletonMonoBehaviour<SceneManager>.instance.CheckFooterNewIcon(Footer.eButtonType.Room);
			workRoom.shopNewTimeUpdateEnable = (ObscuredBool)true;

			// The flag is true whenever the summed discard count is nonzero. For example, entries
			// reporting 0 and 2 give discardCount 2, so the flag is true.
			SingletonMonoBehaviour<RoomUIManager>.instance.CreateAllReceivePopup(discardCount == 0 ? false : true);

			return ret;
		}

		/// <summary>
		/// こんぷりのお金受け取り数値計算
		/// </summary>
		/// <returns></returns>
		private int GetItemNum(long lastCalcTime, int stockSec, int effectValue1, int effectValue2)
		{
			// Counts the units built up since the stock start. The value is server time minus
			// (lastCalcTime - stockSec), divided by effectValue1, capped at effectValue2. Example:
			// server time 1000, lastCalcTime 900, stockSec 60 and effectValue1 40 give (1000 -
			// 840) / 40 = 4, which effectValue2 3 caps to 3.
			int receiveNum = 0;
			if (lastCalcTime == 0)
			{
				// 最終計算時間が初期化されていたら、計算しない。
				return 0;
			}
			else
			{
				receiveNum = (int)((TimeUtil.GetServerTimeStamp() - (lastCalcTime - stockSec)) / effectValue1);
				if (receiveNum >= effectValue2) receiveNum = effectValue2;
			}
			// A server time earlier than lastCalcTime - stockSec gives a negative quotient, which
			// is floored to 0 here.
			if (receiveNum < 0) receiveNum = 0;
			return receiveNum;
		}

	}

}
