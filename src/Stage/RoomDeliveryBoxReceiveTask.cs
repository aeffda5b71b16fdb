/*
 * Opens a room delivery box and prepares its reward animation. SetParameter stores the box serial
 * id and sends the room id, serial id, number to receive and storage diff flag. Parse, on an OK
 * result, refreshes the box's stored state and adds each granted item to item data. It then
 * rebuilds the animation's reward list from gacha_result, passes present_count to the present
 * data, saves any first-parcel time locally, and sets or clears the discarded-item warning on the
 * animation.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage {
    public class RoomDeliveryBoxReceiveTask : BaseTask
    {
        /// <summary>
        /// 各パラメータ設定
        /// </summary>
        public class RoomDeliveryBoxReceiveTaskParam : BaseParam
        {
            public int       room_id;
            public int       serial_id;
            public int       get_num;
            public int storage_diff_enabled;
        }

        /// <summary>
        /// Needed in Parse, which keys the local first-parcel entry by this box's serial id.
        /// </summary>
        private int _serialId;

        public RoomDeliveryBoxReceiveTask()
		{
            type = ApiType.Type.RoomDeliveryBoxReceive;
        }

        public void SetParameter( int serialID, int getNum )
        {
            var userParam	= new RoomDeliveryBoxReceiveTaskParam();
            _serialId		= serialID;
            userParam.room_id		= RoomSingleton<RoomDataManager>.instance.roomId;
            userParam.serial_id		= serialID;
            userParam.get_num		= getNum;
            userParam.storage_diff_enabled = (int)SingletonMonoBehaviour<TempData>.instance.roomTemp.roomUseNewProcState;

            Params			= userParam;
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

                // The key collection is taken once and used for the two optional-key checks
                // further down.
                var items = data.Keys;
                var anime = RoomSingleton<RoomEffectManager>.instance.deliveryBoxAnime;

                if( data["delivery_box"] != null )
                {
                    var ret = LitJson.JsonMapper.ToObject<RoomDeliveryBoxParam>(LitJson.JsonMapper.ToJson(data["delivery_box"]));
                    // last_calc_time is read as an integer here and overrides the mapped
                    // last_time.
                    ret.last_time = data["delivery_box"]["last_calc_time"].ToInt();
                    RoomSingleton<RoomDataManager>.instance.AddDeliveryBoxData(ret.serial_id, ret.parcel_num, ret.stock_sec, ret.last_time);
                }

                //----------------------------------------------
                //  アイテム取得処理
                //----------------------------------------------
                var grant_list = data["item_list"];
                // item_list is read without a key check; each entry is mapped to
                // RoomGachaItemParam and its item id and number go to itemData.Set, so an empty
                // list grants nothing.
                for (int i = 0; i < grant_list.Count; i++)
                {
                    var grant = LitJson.JsonMapper.ToObject<RoomGachaItemParam>(LitJson.JsonMapper.ToJson(grant_list[i]));
                    SingletonMonoBehaviour<WorkDataManager>.instance.itemData.Set(grant.item_id, grant.number);
                }

                //----------------------------------------------
                //  ガチャ演出確定
                //----------------------------------------------
                var gachalist = data["gacha_result"];
                // The animation list is cleared first so entries from an earlier opening are not
                // shown again; each gacha_result entry then adds one Basic entry. Example:
                // reward_id 12 with reward_rare 2 gives itemID 12 and itemRare true, and
                // reward_rare 0 gives false.
                anime.deliveryBoxParamList.Clear();
                for (int i = 0; i < gachalist.Count; i++)
                {
                    var paramBase = LitJson.JsonMapper.ToObject<RoomGachaRewardParam>(LitJson.JsonMapper.ToJson(gachalist[i]));
                    // Declared without new and filled field by field; C# requires every field of
                    // this local struct to be assigned before it is passed, so all fields,
                    // including the unused reward and image ones, are set.
                    RoomDeliveryBoxAnime.DeliveryBoxParam param;
                    param.type = RoomDeliveryBoxAnime.eType.Basic;
                    param.itemID = paramBase.reward_id;
                    param.itemRare = paramBase.reward_rare == 0 ? false : true;
                    param.reward_id = 0;
                    param.reward_type = 0;
                    param.imageName = string.Empty;
                    anime.AddDeliveryBoxParam(param);
                }

                // present_count is read without a key check and its value goes to
                // AddPresentNumber.
                int count = data["present_count"].ToInt();
                SingletonMonoBehaviour<WorkDataManager>.instance.presentData.AddPresentNumber(count);

                // スペシャルガチャ専用
                var workRoomData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
                // When present, the time text is saved locally under this box's serial id, and
                // then the Room footer icon is rechecked.
                if( items.Contains("first_parcel_unixtime") )
                {
                    var localData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
                    localData.Load();
                    localData.AddReceivableDeliveryBoxData(_serialId, data["first_parcel_unixtime"].ToString());
                    localData.Save();
                    //連打でデータが正片じやすくなるので、一度、画面更新しない処理を通した。
                    workRoomData.shopNewTimeUpdateEnable = false;
                    SingletonMonoBehaviour<SceneManager>.instance.CheckFooterNewIcon(Footer.eButtonType.Room);
                    // Turned back on right after the footer check, so later shop time updates run
                    // as usual.
                    workRoomData.shopNewTimeUpdateEnable = true;
                }

                // 受け取る
                if( items.Contains("discarded_item") )
                {
                    // 渡せなかったものがある
                    int discarded_item = data["discarded_item"].ToInt();
                    // Only the value 1 selects DiscardedAccessory; any other value clears the
                    // warning, as a missing key does below, so an old warning does not carry over
                    // to a successful receive.
                    anime.SetWarningText(discarded_item == 1 ? RoomDeliveryBoxAnime.eErrorMsg.DiscardedAccessory : RoomDeliveryBoxAnime.eErrorMsg.None);
                }
                else
                {
                    // なにもなかった場合はワーニングをRESETしておきます
                    anime.SetWarningText(RoomDeliveryBoxAnime.eErrorMsg.None);
                }
            }

            return resultCode;
        }
    }
}
