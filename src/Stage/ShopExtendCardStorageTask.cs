/*
 * Sends a card storage extension request with the user's current jewel count. On success it
 * updates both jewel balances and adds the storage that the response names.
 */
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class ShopExtendCardStorageTask : BaseTask
    {
        public class ShopExtendCardStorageParam : BaseParam
        {
            public int own_num;
        }
        public ShopExtendCardStorageTask()
            : base()
        {
            this.type = ApiType.Type.ShopExtendCardStorage;
        }
        public void SetParameter()
        {
            ShopExtendCardStorageParam param = new ShopExtendCardStorageParam();
            // The jewel count is read when SetParameter runs, not when the request is sent.
            param.own_num = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
            this.Params = param;
        }
        protected override int Parse()
        {

            //---- リスポンスをパースする
            int ErrorCheck = base.Parse();
            // Nothing is updated unless base.Parse returns 1.
            if (ErrorCheck != 1) { return ErrorCheck; }

            WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
            userData.jewelFree = ResponseData["data"]["free_jewel"].ToInt();
            userData.jewelPurchase = ResponseData["data"]["jewel"].ToInt();

            WorkCardStorage cardStorage = SingletonMonoBehaviour<WorkDataManager>.instance.cardStorage;

            // max_card_storage_num is used as a master id; its master entry supplies the id, name
            // and maximum card count passed to AddCardStorage.
            int newCardStorageMasterId = ResponseData["data"]["max_card_storage_num"].ToInt();
            MasterCardStorageData masterCardStorageData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardStorageData;

            var newCardStorage = masterCardStorageData.Get(newCardStorageMasterId);
            cardStorage.AddCardStorage( (int)newCardStorage.id, (string)newCardStorage.name, (int)newCardStorage.maxCardNum );

            return ErrorCheck;
        }
    }
}
