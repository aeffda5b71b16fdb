/*
 * Sells several stored room items that share a room item id and level, then applies the new gold
 * total. SetParameter takes the first sellNum serial ids from the storehouse bucket for that id
 * and level. It builds the request with room and storage snapshots. The id, level and count are
 * kept in fields because Parse uses them again to find the bucket, remove the sold items and open
 * the sell-done popup.
 */
using LitJson;

namespace Stage
{
	/// <summary>
	/// RoomSellTask.cs
	/// </summary>
	public class RoomSellTask : BaseTask
	{
		/// <summary>
		/// Params クラス
		/// </summary>
		public class RoomSellTaskParam : BaseParam
		{
			/// <summary>
			/// serial_ids
			/// </summary>
			public int[] serial_ids;
			/// <summary>
			/// ルームID
			/// </summary>
			public int room_id;
			/// <summary>
			/// ストレージ差分対応フラグ
			/// </summary>
			public int storage_diff_enabled;
			/// <summary>
			/// ルーム情報リスト
			/// </summary>
			public RoomInfoList room_info = new RoomInfoList();
			/// <summary>
			/// ストレージ情報リスト
			/// </summary>
			public RoomStorageInfoList storage_info = new RoomStorageInfoList();
		}

		private int _roomItemId;
		private int _roomItemLevel;
		private int _sellNumber;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RoomSellTask()
		{
			type = ApiType.Type.RoomSell;
		}

		/// <summary>
		/// パラメータ設定
		/// </summary>
		/// <param name="roomItemId">売却ルームアイテムID.</param>
		/// <param name="level">レベル.</param>
		public void SetParameter(int roomItemId, int level, int sellNum)
		{
			_roomItemId = roomItemId;
			_roomItemLevel = level;
			_sellNumber = sellNum;

			RoomSellTaskParam taskParam = new RoomSellTaskParam();

			int[] serials = new int[sellNum];
			var dictData = RoomSingleton<RoomDataManager>.instance.storeHouseData;
			// If the id or level is not in the storehouse, the method returns before Params is
			// assigned, so this call sets no params.
			if (!dictData.ContainsKey(roomItemId))		return;
			if (!dictData[roomItemId].ContainsKey(level))	return;

			// Takes the first sellNum entries of the bucket, so sellNum must not exceed the bucket
			// size.
			for (int i = 0; i < sellNum; ++i)
			{
				serials[i] = dictData[roomItemId][level][i]._serialID;
			}

			taskParam.serial_ids = serials;
			taskParam.room_id = RoomSingleton<RoomDataManager>.instance.roomId;

			taskParam.room_info.SetLocalWorkData(-1, false, false);
			// The storage snapshot is built from the serial ids being sold.
			taskParam.storage_info.SetLocalWorkData(serials, -1);

			taskParam.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;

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

			int money = ResponseData["data"]["gold"].ToInt();

			RoomDataManager rManager = RoomSingleton<RoomDataManager>.instance;
			RoomUIManager rUIManager = SingletonMonoBehaviour<RoomUIManager>.instance;

			// The old money value is recorded before the server's gold value replaces it, and then
			// the displayed amount is refreshed.
			rManager.SetOldMoney((int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.money);
			SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.money = money;
			SingletonMonoBehaviour<SceneManager>.instance.UpdateDispMoney();

			// Passes bucket entry 0 together with the count. This relies on the bucket for this id
			// and level still being present, as it was when SetParameter ran.
			RoomWorkTempItemStoreHouseData data = rManager.storeHouseData[_roomItemId][_roomItemLevel][0];
			rManager.SellStoreHouseData(data, _sellNumber);

            rUIManager.popupStorehouse.ReloadRoomItemDatas();

			// The current popup is closed before the SELL_CONCLUDE popup opens with the item id
			// and the count sold.
			rUIManager.ClosePopup();
			rUIManager.OpenPopup(RoomUIManager.ePopupType.SELL_CONCLUDE, _roomItemId, _sellNumber);

            RoomSingleton<RoomDataManager>.instance.UpdataComparisonDate();

			return ret;
		}
	}
}
