/*
 * Network tasks for the payment API and the birthday update: each constructor picks the API type,
 * and SetParameter builds a PostParams object into Params before the task is sent.
 * PaymentItemListTask and PaymentFinishTask override Parse to copy the response into shared state,
 * the product list and the user's jewel balance, and PaymentFinishTask then sends tracking and
 * opens PaymentImpl's result popups.
 */
using UnityEngine;
using LitJson;
using Stage;

namespace Cute
{
	/// <summary>
	/// 支払い開始
	/// </summary>
	public class PaymentStartTask : NetworkTask
	{
		/// <summary>コンストラクタ</summary>
		public PaymentStartTask() : 
			base ()
		{
			type = ApiType.Type.PaymentStart;
		}
		
		/// <summary>
		/// A later call replaces the earlier Params.
		/// </summary>
		public void SetParameter(string productId)
		{
			PaymentStartCancelParams task_params = new PaymentStartCancelParams ();
			task_params.payment.product_id = productId;
			
			Params = task_params;
		}
	}
	
	/// <summary>
	/// パッケージ一覧
	/// </summary>
	public class PaymentItemListTask : NetworkTask
	{
		/// <summary>コンストラクタ</summary>
		public PaymentItemListTask ()
		{
			type = ApiType.Type.PaymentItemList;
		}
		
		protected override int Parse ()
		{
			// Any result_code other than 1 is returned unchanged and leaves productList as it was.
			int result = (int)ResponseData["data_headers"]["result_code"];
			if(result != 1){
				return result;
			}
			JsonData data = ResponseData["data"];
			//payment list
			PaymentImpl.GetInstance().productList = new string[data.Count];
			for(var i = 0; i < data.Count; i++){
				JsonData item = data[i];
				PaymentImpl.GetInstance().productList[i] = item.ToString();
			}
			return result;
		}
	}
	
	/// <summary>
	/// 支払い終了
	/// </summary>
	public class PaymentFinishTask : NetworkTask
	{
		/// <summary>コンストラクタ</summary>
		public PaymentFinishTask () : 
			base ()
		{
			type = ApiType.Type.PaymentFinish;
		}
		
		public void SetParameter(PaymentPurchase purchase)
		{
			PaymentFinishParams task_params = new PaymentFinishParams ();
			// The receipt JSON is UTF-8 encoded, then Base64 encoded, so a receipt "{}" is sent as
			// "e30=".
			task_params.payment.signature = purchase.getGooglePurchase().signature;
			task_params.payment.original_receipt = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(purchase.getGooglePurchase().originalJson));
			
			Params = task_params;
		}
		
		protected override int Parse ()
		{
			// The base parse supplies the result code; anything but 1 skips every update below.
			int result = base.Parse ();
			if(result != 1){
				return result;
			}
			
			// With an empty data object nothing is updated, including IsPurchasing, which stays
			// true.
			if(ResponseData["data"].Count > 0){
				
				// ユーザ所持JEWEL情報の更新
				SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.jewelFree =
					ResponseData["data"]["after_free_jewel"].ToInt();
				SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.jewelPurchase =
					ResponseData["data"]["after_jewel"].ToInt();
				SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.sumOfMoney =
					ResponseData["data"]["sum_of_money"].ToInt();
				SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.lastPaymentDate =
					ResponseData["data"]["last_payment_date"].ToInt();

				SingletonMonoBehaviour<Stage.SceneManager>.instance.UpdateDispJewel();

				// 初回購入？
				if(ResponseData["data"]["first_time"].ToBoolean())
				{
					// Holds the jewels gained by this purchase: with after_free_jewel 50,
					// after_jewel 300, before_jewel 100 and before_free_jewel 50 it is 350 − 150 =
					// 200, while current is 350.
					int before = ResponseData["data"]["after_free_jewel"].ToInt()
								+ ResponseData["data"]["after_jewel"].ToInt()
								- ResponseData["data"]["before_jewel"].ToInt()
								- ResponseData["data"]["before_free_jewel"].ToInt();
					int current = ResponseData["data"]["after_free_jewel"].ToInt()
							+ ResponseData["data"]["after_jewel"].ToInt();
					// Foxトラッキング
					SetFoxMeasureParams();
				
					// LTV
					FoxPlugin.sendLtv(5803, Certification.ViewerId.ToString());
					PaymentImpl.GetInstance().TryToShowBuyResultPopUp(before, current);
				}
				else
				{
					// 2回目以降
					PaymentImpl.GetInstance().TryToShowBuyResultPopUpSecond();
				}
				Payment.IsPurchasing = false;
			}
			
			return result;
		}
		
		private void SetFoxMeasureParams()
		{
			PaymentImpl provider = PaymentImpl.GetInstance();
			// Reads lastSucceededPurchase, which PaymentImpl.evPurchaseSucceeded sets before
			// starting this task.
			FoxPlugin.addParameter("_sku", provider.lastSucceededPurchase.getProductId());
			
			// 価格
			int price = 0;
			string name = string.Empty;
			// Takes the first master shop entry with a matching store_product_id; with no match
			// the event is sent with price 0 and an empty name.
			foreach(MasterShop.Shop shop in SingletonMonoBehaviour<MasterDataManager>.instance.masterShop.dictionary.Values)
			{
				if(shop.store_product_id == provider.lastSucceededPurchase.getProductId())
				{
					price = shop.price;
					name = shop.name;
					break;
				}
			}
			FoxPlugin.addParameter("_price", price.ToString());
			FoxPlugin.sendEventPurchase("NaturalInflowProfit", null, null, 
				provider.lastSucceededPurchase.getOrderId(),
				provider.lastSucceededPurchase.getProductId(),
				name, price, 1, null);
		}
		
		/// <summary>パラメータ</summary>
		public class PaymentFinishParams : PostParams
		{
			public Payment payment = new Payment();
			public class Payment
			{
				public int agegroup;
				public string signature = string.Empty;
				public string original_receipt = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// 誕生日設定
	/// </summary>
	public class UpdateBirthTask : NetworkTask
	{
		/// <summary>コンストラクタ</summary>
		public UpdateBirthTask() : 
			base ()
		{
			type = ApiType.Type.UpdateBirth;
		}

		public void SetParameter(string birth)
		{
			UpdateBirthPostParams task_params = new UpdateBirthPostParams();
			task_params.birth = birth;
			
			Params = task_params;
		}
		
		private class UpdateBirthPostParams : PostParams
		{
			public string birth = string.Empty;
		}
	}
}
