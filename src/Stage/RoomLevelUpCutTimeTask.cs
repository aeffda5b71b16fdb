/*
 * Ends a room item's level-up early by spending jewels, for either the current room or another
 * room. SetParameter takes the room ID from the caller and sends a fixed state of 4. It also
 * remembers the slot ID and whether the item is in another room. On success Parse applies the new
 * level, sets both jewel balances and redraws them, and resets the level-up save data. It then
 * records any delivery box and ticket board data, refreshes the footer new-item icon and closes
 * the popup. Local data is saved right after the reset and again in each receivable block, with a
 * reload each time.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	//-----------------------------------------------------------------------
	// ルームレベルアップ時間ジュエル短縮
	//-----------------------------------------------------------------------
	/// <summary>
	/// [API]ルームレベルアップ時間ジュエル短縮.
	/// </summary>
	public class RoomLevelUpCutTimeTask : BaseTask
	{
		public class RoomLevelUpCutTimeTaskParam : BaseParam
		{
			public int			serial_id;
			public int			room_id;
			public int			state	= 4;
			public int          storage_diff_enabled;
		}
		private int				_serialId;
		/// <summary>
		/// Chooses in Parse between updating the selected item in the scene and updating stored
		/// data for another room's item by slot ID.
		/// </summary>
		private bool			_isOtherRoom;

		//==============================================================
		// public functions
		public RoomLevelUpCutTimeTask()
		{
			type = ApiType.Type.RoomLevelUpCutTime;
		}
		
		public void SetParameter( int selectSerialID, int roomID, bool isOtherRoom = false )
		{
			RoomLevelUpCutTimeTaskParam param		= new RoomLevelUpCutTimeTaskParam();

			param.serial_id							= selectSerialID;
			// room_id comes from the caller rather than from RoomDataManager, so another room's ID
			// can be sent.
			param.room_id 							= roomID;
            param.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;

			_serialId								= selectSerialID;
			_isOtherRoom							= isOtherRoom;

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

			int level;
			// Only lvup_item.level is read; the rest of the object is not mapped.
			level					= ResponseData[ "data" ][ "lvup_item" ][ "level" ].ToInt();

 			// For another room, the item is updated through RoomDataManager by slot ID instead of
 			// by the selected index.
 			if( !_isOtherRoom )
 			{
 				RoomSingleton< RoomItemManager >.instance.GetRoomItem( RoomController.instance.selectItemIndex ).UpdateLevel( level );
 			}
 			else
 			{
				RoomSingleton<RoomDataManager>.instance.LevelUpOtherRoomItemData( _serialId, level );
 			}

 			// ジュエル所持数更新（無償・有償）
 			int freeJewel;
 			int jewel;
 			freeJewel		= ResponseData[ "data" ][ "free_jewel" ].ToInt();
 			jewel			= ResponseData[ "data" ][ "jewel" ].ToInt();
			// Both jewel balances are overwritten with the server's values rather than reduced by
			// a cost, and the display is then refreshed.
			SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.jewelFree		= freeJewel;
			SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.jewelPurchase	= jewel;
            SingletonMonoBehaviour<SceneManager>.instance.UpdateDispJewel();

			// 新しい[おねだり]仕様に合わせて、受け取り可能情報更新
            LocalData.RoomSaveData roomData		= SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
            roomData.Load();
            roomData.ResetLevelupData();
			// Saved right after the reset, so the blocks below reload before each further change.
			roomData.Save();

            // The key must exist and the object must be non-empty; last_calc_time then overrides
            // the mapped last_time.
            if( ResponseData[ "data" ].Keys.Contains( "delivery_box" ) &&  ResponseData[ "data" ][ "delivery_box" ].Count != 0)
            {
                RoomDeliveryBoxParam deliveryBoxParam = JsonMapper.ToObject<RoomDeliveryBoxParam>(LitJson.JsonMapper.ToJson(ResponseData["data"]["delivery_box"]));
                deliveryBoxParam.last_time = ResponseData["data"]["delivery_box"]["last_calc_time"].ToInt();
                RoomSingleton<RoomDataManager>.instance.AddDeliveryBoxData(deliveryBoxParam.serial_id, deliveryBoxParam.parcel_num, deliveryBoxParam.stock_sec, deliveryBoxParam.last_time);
            }

			if( ResponseData[ "data" ].Keys.Contains( "first_parcel_unixtime" ) )
			{
				// プレゼントBOX
                roomData.Load();
                // The string form of first_parcel_unixtime is stored against the remembered slot.
                roomData.AddReceivableDeliveryBoxData( _serialId, ResponseData[ "data" ][ "first_parcel_unixtime" ].ToString() );
                roomData.Save();
			}

            // Ticket board data is handled like the delivery box: it needs the key and a non-empty
            // object, and last_calc_time is used as the last time.
            if( ResponseData[ "data" ].Keys.Contains( "ticket_board" ) && ResponseData[ "data" ][ "ticket_board" ].Count != 0 )
            {
                RoomTicketBoardParam ticketBoardParam    = JsonMapper.ToObject<RoomTicketBoardParam>( LitJson.JsonMapper.ToJson( ResponseData[ "data" ][ "ticket_board" ] ) );
                ticketBoardParam.last_time               = ResponseData[ "data" ][ "ticket_board" ][ "last_calc_time" ].ToInt();
                RoomSingleton<RoomDataManager>.instance.AddTicketBoardData( ticketBoardParam.serial_id, ticketBoardParam.ticket_num, ticketBoardParam.stock_sec, ticketBoardParam.last_time );
            }

			if( ResponseData[ "data" ].Keys.Contains( "first_ticket_unixtime" ) )
			{
				// ちけっと貯蓄箱
                roomData.Load();
                roomData.AddReceivableTicketBoardData( _serialId, ResponseData[ "data" ][ "first_ticket_unixtime" ].ToString() );
                roomData.Save();
			}

            // 新しいアイテム通知
            WorkRoomData workRoomData   = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
            workRoomData.shopNewTimeUpdateEnable    = false; // 一時的にアイテムNewをオーバーライド
            SingletonMonoBehaviour<SceneManager>.instance.CheckFooterNewIcon( Footer.eButtonType.Room ); // 新しいアイテム通知更新
            // The flag is restored after the refresh; closing the popup is the last step on
            // success.
            workRoomData.shopNewTimeUpdateEnable    = true;

			// ポップアップを閉じる
			SingletonMonoBehaviour<RoomUIManager>.instance.ClosePopup();

			return rslt; 
		}
	}
}
