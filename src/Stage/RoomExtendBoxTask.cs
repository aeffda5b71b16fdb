/*
 * Buys extra room storage capacity with jewels. SetParameter sends the current jewel count and the
 * storage diff flag. Parse, on an OK result, replaces the free and paid jewel counts and the
 * maximum storage size with the server's values.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage {
    public class RoomExtendBoxTask : BaseTask
    {
        /// <summary>
        /// 各パラメータ設定
        /// </summary>
        public class RoomExtendBoxTaskParam : BaseParam
        {
            public int own_num;
            public int storage_diff_enabled;
        }

        public RoomExtendBoxTask()
		{
            type = ApiType.Type.RoomExtendBox;
        }

        public void SetParameter()
        {
            var userParam		= new RoomExtendBoxTaskParam();
            // Sends the jewel total held before the purchase, cast to int.
            userParam.own_num	= (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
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
                var userData                            = SingletonMonoBehaviour<WorkDataManager>.instance.userData;
                // The server values overwrite the local counts outright; nothing is worked out
                // locally, so after each successful extension they match the server.
                userData.userData.jewelFree             = ResponseData["data"]["free_jewel"].ToInt();
                userData.userData.jewelPurchase         = ResponseData["data"]["jewel"].ToInt();
                // The int from JSON is cast to ObscuredInt to match the field's type.
                userData.userData.roomStrageMaxNum      = (ObscuredInt)ResponseData["data"]["max_room_storage_num"].ToInt();
            }

            return resultCode;
        }
    }
}
