using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// Recovers stamina with jewels; the server sends back the new jewel balances and stamina.
	/// </summary>
	public class ShopRecoverStaminaTask : BaseTask
	{
		public class ShopRecoverStaminaTaskParam : BaseParam
		{
			public int own_num;
		}

		public ShopRecoverStaminaTask()
			: base()
		{
			this.type = ApiType.Type.ShopRecoverStamina;

			ShopRecoverStaminaTaskParam param = new ShopRecoverStaminaTaskParam();
			// Sends the current jewel count so the server can compare it with its own record.
			param.own_num = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
			this.Params = param;
		}

		protected override int Parse()
		{
			//---- リスポンスをパースする
			int ErrorCheck = base.Parse();
			if (ErrorCheck != 1) { return ErrorCheck; }

			WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
			userData.jewelFree = ResponseData["data"]["free_jewel"].ToInt();
			userData.jewelPurchase = ResponseData["data"]["jewel"].ToInt();
			userData.stamina = ResponseData["data"]["stamina"].ToInt();
			userData.recoveryTime = ResponseData["data"]["stamina_heal_time"].ToLong();

			//回復しきるまでのプッシュ通知を再登録
			SingletonMonoBehaviour<PushNotificationManager>.instance.ReqLocalNotificationStamina();

			return ErrorCheck;
		}
	}
}
