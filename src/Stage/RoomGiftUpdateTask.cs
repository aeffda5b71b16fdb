/*
 * Sends a gift update for one room slot, optionally marking the slot for deletion, and reconciles
 * the saved receivable-gift data with the reply. SetParameter stores the slot ID and delete flag
 * and fills room and storage info from local work data, so it must run before Parse. On success,
 * if the reply has a gift object, Parse updates the slot's gift data. It then records or removes
 * the slot's receivable entry depending on the delete flag. UpdataComparisonDate runs at the end
 * of every OK reply.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
    //-----------------------------------------------------------------------
    // gift更新
    //-----------------------------------------------------------------------
    /// <summary>
    /// [API] gift更新.
    /// </summary>
    public class RoomGiftUpdateTask : BaseTask
    {
        public class RoomGiftUpdateTaskParam : BaseParam
        {
			public int				serial_id;
			public int				room_id;
			public RoomInfoList		room_info		= new RoomInfoList();
			public RoomStorageInfoList storage_info = new RoomStorageInfoList();
            public int storage_diff_enabled;
        }
		private int			_serialId;
		/// <summary>
		/// Chooses in Parse between adding the slot's receivable entry and removing it.
		/// </summary>
		private bool		_delete;

		//==============================================================
		// public functions
		public RoomGiftUpdateTask()
		{
			type = ApiType.Type.RoomGiftUpdate;
		}

		public void SetParameter( int selectSerialID, bool serialIDDelete = false )
		{
			_serialId								= selectSerialID;
			_delete                                 = serialIDDelete;

			RoomGiftUpdateTaskParam param			= new RoomGiftUpdateTaskParam();

			param.serial_id							= selectSerialID;
			param.room_id							= RoomSingleton<RoomDataManager>.instance.roomId;
			param.room_info.SetLocalWorkData( selectSerialID, serialIDDelete, true );
			// Storage info receives the slot ID only when deleting; otherwise -1 is passed.
			param.storage_info.SetLocalWorkData( null, serialIDDelete ? selectSerialID : -1 );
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
				// Non-OK results return before any state change, including UpdataComparisonDate.
				return rslt;
			}

			// ルーム家具情報のプレゼント数更新
			if( ResponseData[ "data" ][ "gift" ] != null )
			{
				RoomGiftParam giftParam					= JsonMapper.ToObject<RoomGiftParam>( JsonMapper.ToJson( ResponseData[ "data" ][ "gift" ] ) );
				giftParam.last_time 					= ResponseData[ "data" ][ "gift" ][ "last_calc_time" ].ToInt();
				RoomSingleton<RoomDataManager>.instance.AddGiftData( giftParam.serial_id, giftParam.gift_num, giftParam.stock_sec, giftParam.last_time );
				
				// When not deleting, the item ID comes from the slot's set data and the first
				// master gift entry for that item supplies saveNewId; the entry is saved with
				// last_calc_time as a string.
				if( !_delete )
				{
					LocalData.RoomSaveData roomData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
					int								itemID		= RoomSingleton<RoomDataManager>.instance.setData[ _serialId ]._itemID;
					MasterRoomItemGift.RoomItemGift	itemData	= SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemGift.GetItemDataFirst( itemID );
					roomData.Load();
					roomData.AddReceivableGiftData( _serialId, itemID, ( int )itemData.saveNewId, giftParam.last_time.ToString() );
					roomData.Save();
				}
				else
				{
					LocalData.RoomSaveData roomData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
					roomData.Load();
					// When deleting, the slot's receivable entry is removed instead of added.
					roomData.RemoveReceivableGiftData( _serialId );
					roomData.Save();
				}
			}
			
			// Runs on every OK result, whether or not a gift object was returned.
			RoomSingleton<RoomDataManager>.instance.UpdataComparisonDate();

			return rslt;
		}
    }
}
