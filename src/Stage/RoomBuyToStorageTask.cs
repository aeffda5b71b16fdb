/*
 * Buys one or more units of a room item straight into storage. SetParameter stores the item id,
 * count and popup type, and sends a room and storage snapshot with the new-process and
 * repeat-purchase flags from the room temp state. Parse, on an OK result, reopens the popup with
 * the count and updates gold if present. It then adds each returned serial id to the store house,
 * redraws the current theme sprite and calls UpdataComparisonDate.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System;

namespace Stage {
    public class RoomBuyToStorageTask : BaseTask
    {
        /// <summary>
        /// 各パラメータ設定
        /// </summary>
        public class RoomBuyToStorageTaskParam : BaseParam
        {
            public int             room_item_id;
            public int             own_num;
            public int             buy_num;
            public int             room_id;
            public RoomInfoList    room_info       = new RoomInfoList();
            public RoomStorageInfoList storage_info = new RoomStorageInfoList();
            public int storage_diff_enabled;
            public int bulk_buy_flag;
        }
        /// <summary>
        /// Kept for Parse, which reopens the popup with the item id and count and files every
        /// returned serial under this item id.
        /// </summary>
        private int _roomItemId = 0;
        private int _buyNum = 0;
        private RoomUIManager.ePopupType _type;

        public RoomBuyToStorageTask()
		{
            type = ApiType.Type.RoomBuyStorage;
        }

        public void SetParameter( int roomItemId, int roomItemPossessionNum, RoomUIManager.ePopupType type, int buyNum )
        {
            _roomItemId = roomItemId;
            _buyNum = buyNum;
            _type = type;

            var userParam   = new RoomBuyToStorageTaskParam();
            userParam.room_item_id          = _roomItemId;
            userParam.own_num               = roomItemPossessionNum;
            userParam.buy_num               = _buyNum;
            userParam.room_id               = RoomSingleton<RoomDataManager>.instance.roomId;
            userParam.room_info.SetLocalWorkData(-1, false, false);
            // No serial id goes to storage_info here (-1), unlike a theme buy-and-set in
            // RoomBuyTask.
            userParam.storage_info.SetLocalWorkData(null, -1);
            userParam.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;
            userParam.bulk_buy_flag = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomRepeatSetProcState;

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
                var data = ResponseData["data"];

                SingletonMonoBehaviour<RoomUIManager>.instance.ClosePopup();
                SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(_type, _roomItemId, _buyNum);
                
                // gold is optional in this reply; without it, local money and its display stay
                // unchanged.
                if( data.Keys.Contains("gold") )
                {
                    SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.money = data["gold"].ToInt();
                    SingletonMonoBehaviour<SceneManager>.instance.UpdateDispMoney();
                }
                
                //1つでも連続購入に到達するとソフトごと爆発するので、リストが無い場合通さない様にした。
                if( data.Keys.Contains("serial_ids") ){
                    var list = data["serial_ids"];
                    for (int i = 0, iLen = list.Count; i < iLen; i++) {
                        RoomSingleton<RoomDataManager>.instance.AddStoreHouseData(list[i].ToInt(), _roomItemId, 1, 0, 0);
                    }
                }
                
                // Runs for any selected item type, but only the theme types redraw, and they use
                // the current theme data rather than the bought item.
                switch (RoomController.instance.selectItemType) {
                    case RoomDefine.eItemType.FloorTheme:
                        RoomSingleton<RoomItemManager>.instance.ChangeSpriteFloor(RoomSingleton<RoomDataManager>.instance.floorData._masterItem); break;
                    case RoomDefine.eItemType.WallTheme:
                        RoomSingleton<RoomItemManager>.instance.ChangeSpriteWall(RoomSingleton<RoomDataManager>.instance.wallData._masterItem); break;
                    case RoomDefine.eItemType.BgTheme:
                        RoomSingleton<RoomItemManager>.instance.ChangeSpriteBg(RoomSingleton<RoomDataManager>.instance.bgData._itemID); break;
                }

                RoomSingleton<RoomDataManager>.instance.UpdataComparisonDate();
            }

            return resultCode;
        }
    }
}
