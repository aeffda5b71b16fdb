/*
 * Receives tickets from one ticket board and applies the result. SetParameter sends the current
 * room id, the serial id and the count, and keeps the serial id for Parse. Parse refreshes the
 * board record, passes item_list counts to itemData, refills the delivery-box animation list from
 * gacha_result and adds present_count to the present badge. When the response gives
 * first_ticket_unixtime, Parse records it in the local save and rechecks the room footer icon. The
 * animation's warning text is set on every successful parse.
 */
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// RoomTicketBoardReceiveTask.cs
	/// </summary>
	public class RoomTicketBoardReceiveTask : BaseTask
	{
		/// <summary>
		/// Params クラス
		/// </summary>
		public class RoomTicketBoardReceiveTaskParam : BaseParam
		{
			/// <summary>
			/// ルームID
			/// </summary>
			public int room_id;
			/// <summary>
			/// SerialId
			/// </summary>
			public int serial_id;
			/// <summary>
			/// 受け取る枚数
			/// </summary>
			public int get_num;
			/// <summary>
			/// ストレージ差分対応フラグ
			/// </summary>
			public int storage_diff_enabled;
		}

		/// <summary>
		/// Kept from SetParameter because Parse keys the save entry by the requested serial id, not
		/// by any id in the response.
		/// </summary>
		private int _serialId;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RoomTicketBoardReceiveTask()
		{
			type = ApiType.Type.RoomTicketBoardReceive;
		}

		/// <summary>
		/// パラメータ設定
		/// </summary>
		public void SetParameter(int serialID, int getNum)
		{
			RoomTicketBoardReceiveTaskParam taskParam = new RoomTicketBoardReceiveTaskParam();

			_serialId = serialID;

			taskParam.room_id = RoomSingleton<RoomDataManager>.instance.roomId;
			taskParam.serial_id = serialID;
			taskParam.get_num = getNum;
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

			JsonData data = ResponseData["data"];
			ICollection<string> keys = data.Keys;

			RoomEffectManager roomEffect = RoomSingleton<RoomEffectManager>.instance;
			RoomDeliveryBoxAnime anim = roomEffect.deliveryBoxAnime;

            // A null ticket_board node leaves the stored board data unchanged.
            if (data["ticket_board"] != null)
            {
                RoomTicketBoardParam param = LitJson.JsonMapper.ToObject<RoomTicketBoardParam>(LitJson.JsonMapper.ToJson(data["ticket_board"]));
                param.last_time = data["ticket_board"]["last_calc_time"].ToInt();
                RoomSingleton<RoomDataManager>.instance.AddTicketBoardData(param.serial_id, param.ticket_num, param.stock_sec, param.last_time);
            }

            JsonData items = data["item_list"];
			for (int index = 0; index < items.Count; ++index)
			{
				var param = LitJson.JsonMapper.ToObject<RoomGachaItemParam>(LitJson.JsonMapper.ToJson(items[index]));
				SingletonMonoBehaviour<WorkDataManager>.instance.itemData.Set(param.item_id, param.number, 0);
			}

			items = data["gacha_result"];
			// Cleared so that the animation list holds only this response's rewards.
			anim.deliveryBoxParamList.Clear();
			for (int index = 0; index < items.Count; ++index)
			{
				var param = LitJson.JsonMapper.ToObject<RoomGachaRewardParam>(LitJson.JsonMapper.ToJson(items[index]));
				RoomDeliveryBoxAnime.DeliveryBoxParam boxParam;
				boxParam.type = RoomDeliveryBoxAnime.eType.Basic;
				boxParam.itemID = param.reward_id;
				// Any nonzero reward_rare counts as rare. The reward id travels in itemID, while
				// reward_id and reward_type on the box param are zeroed and the image name is left
				// empty.
				boxParam.itemRare = (param.reward_rare == 0) ? false : true;
				boxParam.reward_id = 0;
				boxParam.reward_type = 0;
				boxParam.imageName = string.Empty;
				anim.AddDeliveryBoxParam(boxParam);
			}

			int present = data["present_count"].ToInt();
			SingletonMonoBehaviour<WorkDataManager>.instance.presentData.AddPresentNumber(present);

			WorkRoomData work = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
			if (keys.Contains("first_ticket_unixtime"))
			{
				LocalData.RoomSaveData saveData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
				// Load, Add and Save sit together here because this task writes only a single
				// entry.
				saveData.Load();
				saveData.AddReceivableTicketBoardData(_serialId, ResponseData["data"]["first_ticket_unixtime"].ToString());
				saveData.Save();
				// The flag is false only while the footer icon check runs and is restored right
				// after, the same pair used in RoomReceiveAllTask.
				work.shopNewTimeUpdateEnable = (ObscuredBool)false;
				SingletonMonoBehaviour<SceneManager>.instance.CheckFooterNewIcon(Footer.eButtonType.Room);
				work.shopNewTimeUpdateEnable = (ObscuredBool)true;
			}

			if (keys.Contains("discarded_item"))
			{
				int discard = data["discarded_item"].ToInt();
				// Only a discarded_item value of exactly 1 shows the storage-full warning. A value
				// of 0, any other value or a missing key sets no warning.
				anim.SetWarningText((discard == 1) ? RoomDeliveryBoxAnime.eErrorMsg.StorageFull : RoomDeliveryBoxAnime.eErrorMsg.None);
			}
			else
			{
				anim.SetWarningText(RoomDeliveryBoxAnime.eErrorMsg.None);
			}

			return ret;
		}
	}
}
