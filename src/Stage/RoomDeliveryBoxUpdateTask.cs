/*
 * Sends either a receive or a discard action for one delivery box, chosen by the serialIDDelete
 * flag. SetParameter stores the serial id and flag and builds the room and storage snapshots
 * around them. Parse, on an OK result, refreshes the box's stored state. When receiving it saves
 * any first-parcel time locally; when discarding it removes the box's local entry and cancels its
 * local notification. It ends with UpdataComparisonDate.
 */
using System.Linq;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage {
    public class RoomDeliveryBoxUpdateTask : BaseTask
    {
        /// <summary>
        /// 各パラメータ設定
        /// </summary>
        public class RoomDeliveryBoxUpdateTaskParam : BaseParam
        {
            public int          serial_id;
            public int          room_id;
            public RoomInfoList room_info       = new RoomInfoList();
            public RoomStorageInfoList storage_info = new RoomStorageInfoList();
            public int storage_diff_enabled;
        }

        /// <summary>
        /// Carry the serial id and the receive-or-discard choice over to Parse.
        /// </summary>
        private int _serialId;
        private bool _delete;

        public RoomDeliveryBoxUpdateTask()
		{
            type = ApiType.Type.RoomDeliveryBoxUpdate;
        }

        public void SetParameter( int selectSerialID, bool serialIDDelete = false )
        {
            _serialId = selectSerialID;
            _delete = serialIDDelete;

            var userParam       = new RoomDeliveryBoxUpdateTaskParam();
            userParam.serial_id = selectSerialID;
            userParam.room_id	= RoomSingleton<RoomDataManager>.instance.roomId;
            userParam.room_info.SetLocalWorkData(selectSerialID, serialIDDelete, true);
            // storage_info gets the serial id only when discarding. Example: SetParameter(42,
            // true) passes 42 to both snapshots, while SetParameter(42) passes 42 with false to
            // room_info and -1 to storage_info.
            userParam.storage_info.SetLocalWorkData(null, serialIDDelete ? selectSerialID : -1);
            userParam.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;
            Params              = userParam;
        }

        /// <summary>
        /// 戻り値をパースする
        /// </summary>
        /// <returns>レスポンスコード</returns>
        protected override int Parse()
        {
            int resultCode = base.Parse();
            if( resultCode == network.GlobalDefine.RESULT_CODE_OK )
            {
                var data = ResponseData["data"];
                if( data["delivery_box"] != null )
                {
                    var ret = LitJson.JsonMapper.ToObject<RoomDeliveryBoxParam>(LitJson.JsonMapper.ToJson(data["delivery_box"]));
                    ret.last_time = data["delivery_box"]["last_calc_time"].ToInt();
                    RoomSingleton<RoomDataManager>.instance.AddDeliveryBoxData(ret.serial_id, ret.parcel_num, ret.stock_sec, ret.last_time);
                }

                // 受け取り
                if(!_delete)
                {
					// The first-parcel time is optional; without it, no local entry is written.
					if( data.Keys.Contains("first_parcel_unixtime") )
					{
                        var localData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
                        localData.Load();
                        localData.AddReceivableDeliveryBoxData(_serialId, data["first_parcel_unixtime"].ToString());
                        localData.Save();
					}
					
				}
                // 破棄
				else
				{
                    // The entry is removed with the same load, change, save sequence, and the
                    // local notification for this serial id is then cancelled.
                    var localData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
                    localData.Load();
                    localData.RemoveReceivableDeliveryBoxData(_serialId);
                    localData.Save();

                    SingletonMonoBehaviour<PushNotificationManager>.instance.CancelLocalNotificationRoomItemCommon(_serialId);
                    
				}

                // Runs in both branches, after the local save changes.
                RoomSingleton<RoomDataManager>.instance.UpdataComparisonDate();
            }

            return resultCode;
        }
    }
}
