/*
 * Sends the whole current room layout with a storage snapshot. After a successful parse, it stores
 * the returned effect_info and calls UpdataComparisonDate. The parameter type adds at most one
 * optional field: AllReceipt sets bulk_storage_flag to 1, Myset attaches the given serial ids and
 * Normal adds neither.
 */
namespace Stage
{
	/// <summary>
	/// RoomUpdateTask.
	/// </summary>
	public class RoomUpdateTask : BaseTask
	{
		/// <summary>
		/// Params クラス
		/// </summary>
		public class RoomUpdateTaskParam : BaseParam
		{
			/// <summary>
			/// ルームID
			/// </summary>
			public int room_id;
			/// <summary>
			/// ストレージ差分対応フラグ
			/// </summary>
			public int storage_diff_enabled;
			/// <summary>
			/// 一括倉庫格納フラグ
			/// </summary>
			public int bulk_storage_flag;
			/// <summary>
			/// マイセット追加枠ルームアイテムserialID
			/// </summary>
			public int[] charge_item_serial_ids;
			/// <summary>
			/// ルーム情報リスト
			/// </summary>
			public RoomInfoList room_info = new RoomInfoList();
			/// <summary>
			/// ストレージ情報リスト
			/// </summary>
			public RoomStorageInfoList storage_info = new RoomStorageInfoList();
		}

		public enum eParameterType
		{
			Normal,
			AllReceipt,
			Myset
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RoomUpdateTask()
		{
			type = ApiType.Type.RoomUpdate;
		}

		/// <summary>
		/// パラメータ設定
		/// </summary>
		public void SetParameter(eParameterType paramType = eParameterType.Normal, System.Collections.Generic.List<int> mysetAddItemList = null)
		{
			RoomDataManager roomdata = RoomSingleton<RoomDataManager>.instance;
			RoomUpdateTaskParam taskParam = new RoomUpdateTaskParam();

			taskParam.room_id = roomdata.roomId;
			// The room snapshot is built with -1 and both flags true, and the storage snapshot
			// with null and -1, whichever parameter type is chosen.
			taskParam.room_info.SetLocalWorkData(-1, true, true);
			taskParam.storage_info.SetLocalWorkData(null, -1);
			taskParam.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;

			switch (paramType)
			{
			case eParameterType.AllReceipt:
				taskParam.bulk_storage_flag = 1;
				break;
			case eParameterType.Myset:
				// Under Myset, a null list leaves charge_item_serial_ids unset, the same as
				// Normal.
				if (mysetAddItemList != null)
				{
					taskParam.charge_item_serial_ids = mysetAddItemList.ToArray();
				}
				break;
			}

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

			// ルームアイテムエフェクト情報を取得
			SingletonMonoBehaviour<TempData>.instance.roomTemp.SetLiveParameter(ResponseData["data"]["effect_info"]);
            
            // Runs only after effect_info has been stored and only on a base parse result of 1.
            RoomSingleton<RoomDataManager>.instance.UpdataComparisonDate();

			return ret;
		}
	}
}
