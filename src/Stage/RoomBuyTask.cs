/*
 * Buys one room item and updates local room state from the reply. SetParameter stores the item id
 * and popup type, snapshots the current room and storage, and, for a buy-and-set of a theme, takes
 * that theme's serial id out of the room snapshot and passes it to the storage snapshot. Parse, on
 * an OK result, reopens the popup and updates gold. It then registers the new serial id by popup
 * type and selected item type, records any delivery box, ticket board or gift facility, and
 * finally calls UpdataComparisonDate. Both methods read RoomController.instance.selectItemType, so
 * its value at parse time decides the branches there.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace Stage {
    public class RoomBuyTask : BaseTask
    {
        /// <summary>
        /// 各パラメータ設定
        /// </summary>
        public class RoomBuyTaskParam : BaseParam
        {
            public int             room_item_id;
            public int             own_num;
            public int             room_id;
            public RoomInfoList    room_info		= new RoomInfoList();
            public RoomStorageInfoList storage_info = new RoomStorageInfoList();
            public int storage_diff_enabled;
        }

        /// <summary>
        /// Carry SetParameter's arguments over to Parse, which runs later on the response.
        /// </summary>
        private int _roomItemId;
        private RoomUIManager.ePopupType _type;

        public RoomBuyTask()
		{
            type = ApiType.Type.RoomBuy;
        }

        public void SetParameter( int roomItemId, int roomItemPossessionNum, RoomUIManager.ePopupType type )
        {
            _roomItemId = roomItemId;
            _type = type;

            // Stays -1 unless a theme slot is emptied below; that value is what storage_info
            // receives.
            int serialID = -1;

            var userParam   = new RoomBuyTaskParam();
            userParam.room_item_id  = _roomItemId;
            userParam.own_num       = roomItemPossessionNum;
            userParam.room_id       = RoomSingleton<RoomDataManager>.instance.roomId;
            userParam.room_info.SetLocalWorkData(-1, false, false);

            // Only the two buy-and-set popup types enter here. Theme index 0 is used for BgTheme,
            // 1 for FloorTheme and 2 for WallTheme. That slot's serial id is blanked to -1 in the
            // room snapshot, and the old value goes to storage_info below; any other item type
            // leaves serialID at -1.
            if (_type == RoomUIManager.ePopupType.BUY_SET_CONCLUDE || _type == RoomUIManager.ePopupType.BUY_SET_REPEAT_CONCLUDE)
            {
                switch (RoomController.instance.selectItemType)
                {
                    case RoomDefine.eItemType.BgTheme:
                        serialID = userParam.room_info.theme[0].serial_id;
                        userParam.room_info.theme[0].serial_id = -1;
                        break;
                    case RoomDefine.eItemType.FloorTheme:
                        serialID = userParam.room_info.theme[1].serial_id;
                        userParam.room_info.theme[1].serial_id = -1;
                        break;
                    case RoomDefine.eItemType.WallTheme:
                        serialID = userParam.room_info.theme[2].serial_id;
                        userParam.room_info.theme[2].serial_id = -1;
                        break;
                }
            }
            // Called for every purchase, with -1 whenever no theme slot was emptied.
            userParam.storage_info.SetLocalWorkData(null, serialID);
            userParam.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;

            Params = userParam;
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
                // The serial id of the newly bought item; every branch below uses it, including
                // the local save entries.
                int serialID = ResponseData["data"]["serial_id"].ToInt();
                int money = ResponseData["data"]["gold"].ToInt();
                SingletonMonoBehaviour<RoomUIManager>.instance.ClosePopup();
                SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(_type, _roomItemId);

                // Server gold overwrites local money before the money display is refreshed, so the
                // refresh shows the new amount.
                SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.money = money;
                SingletonMonoBehaviour<SceneManager>.instance.UpdateDispMoney();

                // For buy-and-set, the furniture types Floor, Wall and AlongTheWall register the
                // new serial as set up and as an item. The theme types add it as floor, wall or
                // background data with count 1. Any other type registers nothing.
                if (_type == RoomUIManager.ePopupType.BUY_SET_CONCLUDE || _type == RoomUIManager.ePopupType.BUY_SET_REPEAT_CONCLUDE)
                {
                    switch (RoomController.instance.selectItemType)
                    {
                        case RoomDefine.eItemType.Floor:
                        case RoomDefine.eItemType.Wall:
                        case RoomDefine.eItemType.AlongTheWall:
                            RoomSingleton<RoomDataManager>.instance.EntrySetUpSerialID(serialID);
                            RoomSingleton<RoomItemManager>.instance.EntrySerialID(serialID);
                            break;
                        case RoomDefine.eItemType.FloorTheme:
                            RoomSingleton<RoomDataManager>.instance.AddFloorData(serialID, _roomItemId , 1, 0);
                            break;
                        case RoomDefine.eItemType.WallTheme:
                            RoomSingleton<RoomDataManager>.instance.AddWallData(serialID, _roomItemId, 1, 0);
                            break;
                        case RoomDefine.eItemType.BgTheme:
                            RoomSingleton<RoomDataManager>.instance.AddBGData(serialID, _roomItemId, 1, 0);
                            break;
                    }
                }
                else if (_type == RoomUIManager.ePopupType.BUY_STORE_CONCLUDE)
                {
                    RoomSingleton<RoomDataManager>.instance.AddStoreHouseData(serialID, _roomItemId, 1, 0, 0);

                    switch (RoomController.instance.selectItemType)
                    {
                        case RoomDefine.eItemType.FloorTheme:
                            RoomSingleton<RoomItemManager>.instance.ChangeSpriteFloor(RoomSingleton<RoomDataManager>.instance.floorData._masterItem); break;
                        case RoomDefine.eItemType.WallTheme:
                            RoomSingleton<RoomItemManager>.instance.ChangeSpriteWall(RoomSingleton<RoomDataManager>.instance.wallData._masterItem); break;
                        case RoomDefine.eItemType.BgTheme:
                            RoomSingleton<RoomItemManager>.instance.ChangeSpriteBg(RoomSingleton<RoomDataManager>.instance.bgData._itemID); break;
                    }
                }

                // A non-null delivery_box node is mapped to RoomDeliveryBoxParam by writing it
                // back to JSON and reading it with JsonMapper. last_calc_time is then converted
                // from its string with TimeUtil.ToUnixTime and overrides the mapped last_time.
                if( ResponseData["data"]["delivery_box"] != null )
                {
                    var ret = LitJson.JsonMapper.ToObject<RoomDeliveryBoxParam>(LitJson.JsonMapper.ToJson(ResponseData["data"]["delivery_box"]));
                    ret.last_time = TimeUtil.ToUnixTime((string)ResponseData["data"]["delivery_box"]["last_calc_time"]);
                    RoomSingleton<RoomDataManager>.instance.AddDeliveryBoxData(ret.serial_id, ret.parcel_num, ret.stock_sec, ret.last_time);
                }

                // 初回のみ仕組み
                if( ResponseData["data"].Keys.Contains("first_parcel_unixtime") )
                {
                    // The local room save is loaded, changed and saved in one sequence, so the
                    // entry keyed by the new serial id is persisted; the unix time is stored as
                    // text.
                    var localData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
                    localData.Load();
                    localData.AddReceivableDeliveryBoxData(serialID, ResponseData["data"]["first_parcel_unixtime"].ToString());
                    localData.Save();
                }

                if( ResponseData["data"]["ticket_board"] != null )
                {
                    // Same mapping as the delivery box, registered with ticket_num in place of
                    // parcel_num.
                    var ret = LitJson.JsonMapper.ToObject<RoomTicketBoardParam>(LitJson.JsonMapper.ToJson(ResponseData["data"]["ticket_board"]));
                    ret.last_time = TimeUtil.ToUnixTime((string)ResponseData["data"]["ticket_board"]["last_calc_time"]);
                    RoomSingleton<RoomDataManager>.instance.AddTicketBoardData(ret.serial_id, ret.ticket_num, ret.stock_sec, ret.last_time);
                }

                // 初回のみ仕組み
                if( ResponseData["data"].Keys.Contains("first_ticket_unixtime") )
                {
                    // Same load, add, save sequence, keyed by the new serial id and storing the
                    // first_ticket_unixtime text.
                    var localData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
                    localData.Load();
                    localData.AddReceivableDeliveryBoxData(serialID, ResponseData["data"]["first_ticket_unixtime"].ToString());
                    localData.Save();
                }

                // Both a missing gift key and a null gift value skip this block.
                if( ResponseData["data"].Keys.Contains("gift") 
                    && ResponseData["data"]["gift"] != null )
                {
                    var param = LitJson.JsonMapper.ToObject<RoomGiftParam>(LitJson.JsonMapper.ToJson(ResponseData["data"]["gift"]));
                    param.last_time = TimeUtil.ToUnixTime((string)ResponseData["data"]["gift"]["last_calc_time"]);
                    RoomSingleton<RoomDataManager>.instance.AddGiftData(param.serial_id, param.gift_num, param.stock_sec, param.last_time);
                    
                    // 初回道具確定生成
                    var localData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
                    // The first gift entry for the bought item id comes from master data. Its
                    // saveNewId and the gift's last_time, as text, are saved locally under the new
                    // serial id.
                    var itemParam = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemGift.GetItemDataFirst(_roomItemId);
                    localData.Load();
                    localData.AddReceivableGiftData(serialID, _roomItemId, (int)itemParam.saveNewId, param.last_time.ToString());
                    localData.Save();
                }
                
                // Runs last on every OK purchase, after all the room data changes above.
                RoomSingleton<RoomDataManager>.instance.UpdataComparisonDate();
            }

            return resultCode;
        }
    }
}
