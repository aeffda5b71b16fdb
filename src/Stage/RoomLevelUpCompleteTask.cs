/*
 * Finishes a room item's level-up and applies the reply: the new item level, reset level-up save
 * data, and any delivery box or ticket board data. SetParameter sends the slot ID, a fixed state
 * of 2 and the current room ID, and keeps the slot ID for the receivable entries. Parse loads the
 * local room save data once, makes all of its edits, and saves once. It then refreshes the room
 * footer's new-item icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Stage
{
    //-----------------------------------------------------------------------
	// ルームレベルアップ完了
    //-----------------------------------------------------------------------
    /// <summary>
    /// [API] ルームレベルアップ完了.
    /// </summary>
    public class RoomLevelUpCompleteTask : BaseTask
    {
        public class RoomLevelUpCompleteTaskParam : BaseParam
        {
			public int			serial_id;
			public int			room_id;
			/// <summary>
			/// Each level-up task sends its own fixed state value; this one always sends 2.
			/// </summary>
			public int			state	= 2;
            public int          storage_diff_enabled;
		}
		/// <summary>
		/// The slot that Parse records the receivable delivery box and ticket entries against;
		/// SetParameter must run first.
		/// </summary>
		private int				_serialId;

		//==============================================================
		// public functions
		public RoomLevelUpCompleteTask()
		{
			type = ApiType.Type.RoomLevelUpComplete;
		}

		public void SetParameter( int selectSerialID )
		{
			_serialId								= selectSerialID;

			RoomLevelUpCompleteTaskParam param		= new RoomLevelUpCompleteTaskParam();

			param.serial_id 						= selectSerialID;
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
			if( rslt != RESULT_OK )
			{
				return rslt;
			}

			// レスポンスデータ
			JsonData data			= ResponseData[ "data" ];
			// ルーム家具情報の更新
			ICollection<string> root = data.Keys;
			// アップグレードアイテム情報
			JsonData lvupItem 	= data[ "lvup_item" ];
			RoomLevelParam levelParam					= JsonMapper.ToObject<RoomLevelParam>( LitJson.JsonMapper.ToJson( lvupItem ) );
			RoomController roomController				= RoomController.instance;
			// The level goes to the item at the controller's selected index, not to one found by
			// serial ID, so the selection must still point at the upgraded item.
			RoomSingleton<RoomItemManager>.instance.GetRoomItem( roomController.selectItemIndex ).UpdateLevel( levelParam.level );
			
			// 新しい[おねだり]仕様に合わせて、受け取り可能情報更新
			LocalData.RoomSaveData roomData		= SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
			roomData.Load();
			// ResetLevelupData runs on the loaded data before any receivable entry is added, and
			// nothing is written until the single Save below.
			roomData.ResetLevelupData();

			// 取得後の要素のログイン通知用データ追加
			if( root.Contains( "delivery_box" ) )
			{
				JsonData deliveryBoxData = data[ "delivery_box" ];
                // An empty delivery_box object is skipped; otherwise its last_calc_time overrides
                // the mapped last_time before the slot data is updated.
                if( deliveryBoxData.Count > 0 )
                {
                    RoomDeliveryBoxParam deliveryBoxParam = JsonMapper.ToObject<RoomDeliveryBoxParam>( LitJson.JsonMapper.ToJson( deliveryBoxData ) );
                    deliveryBoxParam.last_time = deliveryBoxData[ "last_calc_time" ].ToInt();
                    RoomSingleton<RoomDataManager>.instance.AddDeliveryBoxData( deliveryBoxParam.serial_id, deliveryBoxParam.parcel_num, deliveryBoxParam.stock_sec, deliveryBoxParam.last_time );
                }
			}
			// The string form of first_parcel_unixtime is stored against the slot kept from
			// SetParameter.
			if( root.Contains( "first_parcel_unixtime" ) )
			{
				// プレゼントBOX
				roomData.AddReceivableDeliveryBoxData( _serialId, data[ "first_parcel_unixtime" ].ToString() );
			}
			if( root.Contains( "ticket_board" ) )
			{
				JsonData ticketBoardData = data[ "ticket_board" ];
                // Ticket board data follows the same pattern: skipped when empty, otherwise
                // updated with last_calc_time as the last time.
                if( ticketBoardData.Count > 0 )
                {
                    RoomTicketBoardParam ticketBoardParam = JsonMapper.ToObject<RoomTicketBoardParam>( LitJson.JsonMapper.ToJson( ticketBoardData ) );
                    ticketBoardParam.last_time = ticketBoardData[ "last_calc_time" ].ToInt();
                    RoomSingleton<RoomDataManager>.instance.AddTicketBoardData( ticketBoardParam.serial_id, ticketBoardParam.ticket_num, ticketBoardParam.stock_sec, ticketBoardParam.last_time );
                }
			}
			if( root.Contains( "first_ticket_unixtime" ) )
			{
				// ちけっと貯蓄箱
				roomData.AddReceivableTicketBoardData( _serialId, data[ "first_ticket_unixtime" ].ToString() );
			}
			
			// This one Save persists the reset and every receivable entry added above.
			roomData.Save();

            // 新しいアイテム通知
            WorkRoomData workRoomData   = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
            // The new-item flag is disabled only for this footer refresh, then restored.
            workRoomData.shopNewTimeUpdateEnable    = false; // 一時的にアイテムNewをオーバーライド
            SingletonMonoBehaviour<SceneManager>.instance.CheckFooterNewIcon( Footer.eButtonType.Room ); // 新しいアイテム通知更新
            workRoomData.shopNewTimeUpdateEnable    = true;

			return rslt; 
		}
    }
}
