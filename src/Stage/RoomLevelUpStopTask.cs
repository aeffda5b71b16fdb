/*
 * Stops a room item's level-up in progress and applies the reply. SetParameter sends the slot ID,
 * the current room ID and a fixed state of 3, and keeps the slot ID for the receivable entries. On
 * success Parse resets the selected item's start time to 0, overwrites gold, and resets and saves
 * the level-up save data. It then registers any delivery box and ticket board data with their
 * last_calc_time and adds receivable entries, reloading and saving local data in each block.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	//-----------------------------------------------------------------------
	// ルームレベルアップ停止
	//-----------------------------------------------------------------------
	/// <summary>
	/// [API] ルームレベルアップ停止.
	/// </summary>
	public class RoomLevelUpStopTask : BaseTask
	{
		public class RoomLevelUpStopTaskParam : BaseParam
		{
			public int			serial_id;
			public int			room_id;
			public int			state	= 3;
            public int          storage_diff_enabled;
        }
		/// <summary>
		/// The slot that the receivable delivery box and ticket entries are recorded against;
		/// SetParameter must run first.
		/// </summary>
		private int				_serialId;

		//==============================================================
		// public functions
		public RoomLevelUpStopTask()
		{
			type = ApiType.Type.RoomLevelUpStop;
		}
		
		public void SetParameter( int selectSerialID )
		{
            _serialId                               = selectSerialID;

			RoomLevelUpStopTaskParam param		    = new RoomLevelUpStopTaskParam();

            param.serial_id = selectSerialID;
			param.room_id							= RoomSingleton<RoomDataManager>.instance.roomId;
            param.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;

            Params									= param;
		}
		
		//==============================================================
		// protected functions
		protected override int Parse()
		{
			// 結果コードチェック
			int rslt = base.Parse();
			if ( rslt != RESULT_OK )
			{
				return rslt;
			}

            // 時間登録
            RoomController controller                    = RoomController.instance;
            // A start time of 0 is written to the item at the selected index, so the selection
            // must still be on the stopped item.
            RoomSingleton<RoomItemManager>.instance.GetRoomItem( controller.selectItemIndex ).UpdateLvupStartTime( 0 );

			// 減ってしまったGold更新
			int gold;
			gold		= ResponseData[ "data" ][ "gold" ].ToInt();
			// The gold balance is overwritten with the server value, and the display is redrawn.
			SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.money = gold;
			SingletonMonoBehaviour<SceneManager>.instance.UpdateDispMoney();

			// 新しい[おねだり]仕様に合わせて、受け取り可能情報更新
			LocalData.RoomSaveData roomData	= SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
			roomData.Load();
			// Reset and saved before the optional blocks, so the reset persists even when no
			// delivery box or ticket data comes back.
			roomData.ResetLevelupData();
			roomData.Save();

			// 貯まったプレゼントのログイン通知用データ追加
			if( ResponseData[ "data" ].Keys.Contains( "delivery_box" ) &&  ResponseData[ "data" ][ "delivery_box" ].Count != 0 )
			{
				// Runs only when delivery_box exists and is non-empty; last_calc_time replaces the
				// mapped last_time.
				RoomDeliveryBoxParam deliveryBoxParam	= JsonMapper.ToObject<RoomDeliveryBoxParam>( LitJson.JsonMapper.ToJson( ResponseData[ "data" ][ "delivery_box" ] ) );
				deliveryBoxParam.last_time				= ResponseData[ "data" ][ "delivery_box" ][ "last_calc_time" ].ToInt();
                RoomSingleton<RoomDataManager>.instance.AddDeliveryBoxData( deliveryBoxParam.serial_id, deliveryBoxParam.parcel_num, deliveryBoxParam.stock_sec, deliveryBoxParam.last_time);
			}

			if( ResponseData[ "data" ].Keys.Contains( "first_parcel_unixtime" ) )
			{
				// プレゼントBOX
				roomData.Load();
				// Reloaded before the change and saved after, because the earlier Save has already
				// run.
				roomData.AddReceivableDeliveryBoxData( _serialId, ResponseData[ "data" ][ "first_parcel_unixtime" ].ToString() );
				roomData.Save();
			}

			// 貯まったちけっとのログイン通知用データ追加
			if( ResponseData[ "data" ].Keys.Contains( "ticket_board" ) && ResponseData[ "data" ][ "ticket_board" ].Count != 0 )
			{
				// Ticket board data follows the same rule: it needs the key and a non-empty
				// object, and last_calc_time is used as the last time.
				RoomTicketBoardParam ticketBoardParam	= JsonMapper.ToObject<RoomTicketBoardParam>( LitJson.JsonMapper.ToJson( ResponseData[ "data" ][ "ticket_board" ] ) );
				ticketBoardParam.last_time				= ResponseData[ "data" ][ "ticket_board" ][ "last_calc_time" ].ToInt();
				RoomSingleton<RoomDataManager>.instance.AddTicketBoardData( ticketBoardParam.serial_id, ticketBoardParam.ticket_num, ticketBoardParam.stock_sec, ticketBoardParam.last_time );
			}

			if( ResponseData[ "data" ].Keys.Contains( "first_ticket_unixtime" ) )
			{
				// ちけっと貯蓄箱
				roomData.Load();
				roomData.AddReceivableTicketBoardData( _serialId, ResponseData[ "data" ][ "first_ticket_unixtime" ].ToString() );
				roomData.Save();
			}

			// No UpdataComparisonDate call follows here, unlike in the start task.
			return rslt; 
		}
	}
}
