/*
 * Starts a room item's level-up, sending the current room and storage layout and a fixed state of
 * 1. On success Parse sets the gold balance, records the selected item's start time, and may store
 * a completion time in local save data. Delivery box and ticket board data that fill right after
 * the start are registered with a last time of 0. Their receivable entries are added without
 * reading the time values from the reply. UpdataComparisonDate runs last.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	//-----------------------------------------------------------------------
	// ルームレベルアップ開始
	//-----------------------------------------------------------------------
	/// <summary>
	/// [API] ルームレベルアップ開始.
	/// </summary>
	public class RoomLevelUpStartTask : BaseTask
	{
		public class RoomLevelUpStartTaskParam : BaseParam
		{
			public int				serial_id;
			public int				room_id;
			public int				state 	= 1;
			public RoomInfoList		room_info		= new RoomInfoList();
			public RoomStorageInfoList storage_info = new RoomStorageInfoList();
            public int              storage_diff_enabled;
        }
		/// <summary>
		/// The slot that receivable delivery box and ticket entries are recorded against in Parse.
		/// </summary>
		private int				_serialId;

		//==============================================================
		// public functions
		public RoomLevelUpStartTask()
		{
			type = ApiType.Type.RoomLevelUpStart;
		}
		
		public void SetParameter( int selectSerialID )
		{
			RoomLevelUpStartTaskParam param		= new RoomLevelUpStartTaskParam();

			param.serial_id						= selectSerialID;
			_serialId							= selectSerialID;

			param.room_info						= new RoomInfoList();
			param.room_id						= RoomSingleton<RoomDataManager>.instance.roomId;
			// Room info gets -1, false and true; storage info gets no slot (-1).
			param.room_info.SetLocalWorkData( -1,false,true );
			param.storage_info.SetLocalWorkData(null, -1);
            param.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;

			Params								= param;
		}
		
		//==============================================================
		// protected functions
		protected override int Parse()
		{
			// 結果コードチェック
			int rslt = base.Parse();
			if( rslt != RESULT_OK )
			{
				return rslt;
			}

			// 開始時間
			JsonData	data								= ResponseData[ "data" ][ "lvup_start_unixtime" ];
			// ゴールドある （開始）UI向けにAPIを通して必ずゴールド情報は更新する
			int gold;
			// Gold is read on every OK reply and overwrites the balance, then the money display is
			// redrawn.
			gold											= ResponseData[ "data" ][ "gold" ].ToInt();
			SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.money		= gold;
            SingletonMonoBehaviour<SceneManager>.instance.UpdateDispMoney();
			// 時間更新
            long time = data.ToLong();
            RoomController controller					    = RoomController.instance;
			// lvup_start_unixtime is read as a long and applied to the item at the selected index.
			RoomSingleton<RoomItemManager>.instance.GetRoomItem( controller.selectItemIndex ).UpdateLvupStartTime( time );

			// (time) levelup専用 -> 前回のlevelupが完了してないのに、レベルアップ動作を連続で実行できた時に、「最初のlevelup」の完了時にテーブルの値が変わっていて、本来完了処理ができないのを回避する為のダミー処理
			if( ResponseData["data"].Keys.Contains( "lvup_unixtime" ) )
			{
				LocalData.RoomSaveData roomData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
				roomData.Load();
				// Stored as its string form; when the key is absent the saved value is left
				// untouched.
				roomData.levelupCompleteTime	= ResponseData[ "data" ][ "lvup_unixtime" ].ToString();
				roomData.Save();
			}

			// レベルUP開始直後に貯まる分のプレゼント
			if( ResponseData[ "data" ].Keys.Contains( "delivery_box" ) &&  ResponseData[ "data" ][ "delivery_box" ].Count != 0 )
			{
				RoomDeliveryBoxParam deliveryBoxParam	= JsonMapper.ToObject<RoomDeliveryBoxParam>( LitJson.JsonMapper.ToJson( ResponseData[ "data" ][ "delivery_box" ] ) );
                // Unlike the stop and complete tasks, last_calc_time is not read here; 0 is passed
                // as the last time.
                RoomSingleton<RoomDataManager>.instance.AddDeliveryBoxData( deliveryBoxParam.serial_id, deliveryBoxParam.parcel_num, deliveryBoxParam.stock_sec, 0 );
			}

			if( ResponseData[ "data" ].Keys.Contains( "first_parcel_unixtime" ) )
			{
				// プレゼントBOX
				LocalData.RoomSaveData roomData		= SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
				roomData.Load();
				// Only the presence of the key is used; its value is not read.
				roomData.AddReceivableDeliveryBoxData( _serialId, string.Empty );
				roomData.Save();
			}

			// レベルUP開始直後に貯まる分のちけっと
			if( ResponseData[ "data" ].Keys.Contains( "ticket_board" ) && ResponseData[ "data" ][ "ticket_board" ].Count != 0 )
			{
				RoomTicketBoardParam ticketBoardParam	= JsonMapper.ToObject<RoomTicketBoardParam>( LitJson.JsonMapper.ToJson( ResponseData[ "data" ][ "ticket_board" ] ) );
				// The ticket board is registered the same way, with 0 as the last time.
				RoomSingleton<RoomDataManager>.instance.AddTicketBoardData( ticketBoardParam.serial_id, ticketBoardParam.ticket_num, ticketBoardParam.stock_sec, 0 );
			}

			if( ResponseData[ "data" ].Keys.Contains( "first_ticket_unixtime" ) )
			{
				// ちけっと貯蓄箱
				LocalData.RoomSaveData roomData	= SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
				roomData.Load();
				roomData.AddReceivableTicketBoardData( _serialId, string.Empty );
				roomData.Save();
			}

			// Runs on every OK reply, after all other updates.
			RoomSingleton<RoomDataManager>.instance.UpdataComparisonDate();

			return rslt; 
		}
	}
}
