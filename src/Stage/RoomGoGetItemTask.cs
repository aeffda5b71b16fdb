/*
 * Sends a request to move one item from another room into the current room, along with the current
 * room and storage layout from local work data. On an OK result Parse clears the room data
 * manager's update flag. UpdataComparisonDate runs whatever the result.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
    //-----------------------------------------------------------------------
    // アイテム取得に直接ルームに行く
    //-----------------------------------------------------------------------
    /// <summary>
    /// [API] アイテム取得に直接ルームに行く.
    /// </summary>
    public class RoomGoGetItemTask : BaseTask
    {
        public class RoomGoGetItemTaskParam : BaseParam
        {
			public int				to_room_id;
			public int				serial_id;
			public int				from_room_id;
			public RoomInfoList		room_info		= new RoomInfoList();
			public RoomStorageInfoList storage_info = new RoomStorageInfoList();
			public int              storage_diff_enabled;
        }


		//==============================================================
		// public functions
		public RoomGoGetItemTask()
		{
			type = ApiType.Type.RoomMoveItem;
		}

		public void SetParameter( int fromRoomId, int serialId )
		{
			RoomGoGetItemTaskParam param= new RoomGoGetItemTaskParam();

			// The destination is always the current room from RoomDataManager; only the source
			// room and serial ID come from the caller.
			param.to_room_id			= RoomSingleton<RoomDataManager>.instance.roomId;
			param.serial_id				= serialId;
			param.from_room_id			= fromRoomId;
			// Room info gets -1 and false here, and storage info gets no slot (-1).
			param.room_info.SetLocalWorkData( -1,false,false );
			param.storage_info.SetLocalWorkData(null, -1);
            param.storage_diff_enabled	= (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;

			Params						= param;
		}

		//==============================================================
		// protected functions
		protected override int Parse()
		{
			// 結果コードチェック
			int rslt = base.Parse();
			if( rslt == RESULT_OK )
			{
				// 成功なら更新判定クリア
				RoomSingleton<RoomDataManager>.instance.ClearUpdateApiEnable();
			}

			// Unlike in the other tasks, this call still runs after a failed result.
			RoomSingleton<RoomDataManager>.instance.UpdataComparisonDate();

			return rslt; 
		}
    }
}
