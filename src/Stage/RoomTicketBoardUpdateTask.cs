/*
 * Sends an update for one ticket board, optionally flagged for deletion, and keeps the local
 * receivable record in step. SetParameter builds the room and storage snapshots for that serial
 * and the delete flag. Parse refreshes the board data. Without the delete flag, it adds a
 * receivable entry when first_ticket_unixtime is present. With the delete flag, it removes the
 * entry and cancels the local notification for that serial. Finally it calls UpdataComparisonDate.
 */
using LitJson;
namespace Stage
{
	/// <summary>
	/// RoomTicketBoardUpdateTask.cs
	/// </summary>
	public class RoomTicketBoardUpdateTask : BaseTask
	{
		/// <summary>
		/// Params クラス
		/// </summary>
		public class RoomTicketBoardUpdateTaskParam : BaseParam
		{
			/// <summary>
			/// 家具serial
			/// </summary>
			public int serial_id;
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

		/// <summary>
		/// _delete selects the save-data branch in Parse, so it always matches the flag that was
		/// sent in the request.
		/// </summary>
		int _serialId;
		bool _delete;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RoomTicketBoardUpdateTask()
		{
			type = ApiType.Type.RoomTicketBoardUpdate;
		}

		/// <summary>
		/// パラメータ設定
		/// </summary>
		public void SetParameter(int selectSerialID, bool serialIDDelete = false)
		{
			_serialId = selectSerialID;
			_delete = serialIDDelete;

			RoomTicketBoardUpdateTaskParam taskParam = new RoomTicketBoardUpdateTaskParam();
			taskParam.serial_id = selectSerialID;
			taskParam.room_id = RoomSingleton<RoomDataManager>.instance.roomId;

			taskParam.room_info.SetLocalWorkData(selectSerialID, serialIDDelete, true);
			// The storage snapshot receives the serial id only when deleting, and -1 otherwise.
			taskParam.storage_info.SetLocalWorkData(null, serialIDDelete ? selectSerialID : -1);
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

			if (ResponseData["data"]["ticket_board"] != null)
			{
				RoomTicketBoardParam param = LitJson.JsonMapper.ToObject<RoomTicketBoardParam>(LitJson.JsonMapper.ToJson(ResponseData["data"]["ticket_board"]));
				param.last_time = ResponseData["data"]["ticket_board"]["last_calc_time"].ToInt();
				RoomSingleton<RoomDataManager>.instance.AddTicketBoardData(param.serial_id, param.ticket_num, param.stock_sec, param.last_time);
			}

			// Without the delete flag, a save entry is written only when the response carries
			// first_ticket_unixtime.
			if (_delete == false)
			{
				if (ResponseData["data"].Keys.Contains("first_ticket_unixtime"))
				{
					LocalData.RoomSaveData saveData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
					saveData.Load();
					saveData.AddReceivableTicketBoardData(_serialId, ResponseData["data"]["first_ticket_unixtime"].ToString());
					saveData.Save();
				}
			}
			else
			{
				LocalData.RoomSaveData saveData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
				saveData.Load();
				saveData.RemoveReceivableTicketBoardData(_serialId);
				saveData.Save();

				// ローカル通知の解除
				SingletonMonoBehaviour<PushNotificationManager>.instance.CancelLocalNotificationRoomItemCommon(_serialId);
			}

			RoomSingleton<RoomDataManager>.instance.UpdataComparisonDate();

			return ret;
		}
	}
}
