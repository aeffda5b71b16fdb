/*
 * Sends a box-expansion purchase with the user's current jewel count. On success it overwrites the
 * free jewels, paid jewels and maximum card count with the values in the response.
 */
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class ShopExpandBoxTask : BaseTask
    {
        public class ShopExpandBoxTaskParam : BaseParam
        {
            public int own_num;
        }
        public ShopExpandBoxTask()
            : base()
        {
            this.type = ApiType.Type.ShopExpandBox;
        }
        public void SetParameter()
        {
            ShopExpandBoxTaskParam param = new ShopExpandBoxTaskParam();
            // The jewel count is read when SetParameter runs, not when the request is sent.
            param.own_num = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
            this.Params = param;
        }
        protected override int Parse()
        {

            //---- リスポンスをパースする
            int ErrorCheck = base.Parse();
            // User data is overwritten only when base.Parse returns 1.
            if (ErrorCheck != 1) { return ErrorCheck; }

            // The response must hold free_jewel, jewel and max_card_num under data, because all
            // three are read without checks.
            SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.jewelFree = ResponseData["data"]["free_jewel"].ToInt();
            SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.jewelPurchase = ResponseData["data"]["jewel"].ToInt();
            SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.cardMaxNum = ResponseData["data"]["max_card_num"].ToInt();

            return ErrorCheck;
        }
    }
}
