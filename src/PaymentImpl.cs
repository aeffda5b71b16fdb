/*
 * Client-side purchase logic: a lazily created, scene-persistent singleton that implements
 * IPaymentCallback and drives the server calls around each Google purchase. A purchase runs
 * purchaceStart, the PaymentStartTask request, Payment.purchaseProduct, then evPurchaseSucceeded
 * sending PaymentFinishTask, and on its success a consume whose own success lowers the
 * pending-transaction count. Failures and cancels send PaymentCancelTask for the last selected
 * product, and server result codes open error or maintenance popups. UI code learns outcomes
 * through the public events, which initialize clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;
using Stage;


/// <summary>
/// Purchaseのlogic Client実装部
/// </summary>
public class PaymentImpl : MonoBehaviour, IPaymentCallback
{
	private const string PRODUCT_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

	/// <summary>
	/// Filled by PaymentItemListTask and replaced by the master shop IDs once initialization
	/// succeeds.
	/// </summary>
	public string[] productList;
	public List<PaymentSkuInfo> skuInfos;
	
	public string selectedStoreProductId;
	
	/// <summary>
	/// Set on every reported purchase, including a pending one found at startup, and read by the
	/// finish and consume steps.
	/// </summary>
	public PaymentPurchase lastSucceededPurchase;

	// 再試行（Transaction）の処理数
	public int resumePurchaseTransactionCount;

	
	public event System.Action<string> FinishFailureEvent;
	public event System.Action<NetworkTask.ResultCode> purchaseFinishSuccessEvent;
	public event System.Action<NetworkTask.ResultCode> purchaseFinishHttpErrorEvent;
	public event System.Action<int> purchaseFinishResultCodeErrorEvent;
	public event System.Action purchaseRetryResultEvent;
	
	
	static PaymentImpl instance = null;
	
	/// <summary>
	/// Creates a GameObject carrying the component on first use and keeps it across scene loads;
	/// later calls return the same instance.
	/// </summary>
	public static PaymentImpl GetInstance ()
	{
		if (instance == null) {
			GameObject singleton = new GameObject ("PaymentImpl");
			DontDestroyOnLoad (singleton);
			instance = singleton.AddComponent<PaymentImpl> ();
		}
		
		return instance;
	}
	
	public void initialize ()
	{
		// Subscribers from an earlier session are dropped before billing restarts.
		FinishFailureEvent = null;
		purchaseFinishSuccessEvent = null;
		purchaseFinishHttpErrorEvent = null;
		purchaseFinishResultCodeErrorEvent = null;
		purchaseRetryResultEvent = null;
		
		// The plate stays up until evInitializeSucceeded or evInitializeFailed hides it.
		SingletonMonoBehaviour<Stage.SceneManager>.instance.StartConnectPlate(true); 
		Payment.initialize(GetInstance (), PRODUCT_KEY);  
	}
	
	
	public void finalize ()
	{
		Payment.finalize ();
	}
	
	
	/// IPaymentCallback
	/// <summary>Payment初期化成功</summary>
	public void evInitializeSucceeded ()
	{
		SingletonMonoBehaviour<Stage.SceneManager>.instance.FinishConnectPlate();
		// 成功ログ
		string result = "初期化に成功しました";
		
		productList = SingletonMonoBehaviour<MasterDataManager>.instance.masterShop.ProductIdList;
	}

	private void OnItemListSuccess(NetworkTask.ResultCode code)
	{
		Payment.getProductList (productList);
	}

	private void OnItemListFailure(NetworkTask.ResultCode code)
	{
	}

	private void OnItemListResultCodeError(int code)
	{
	}
	
	/// <summary>Payment初期化失敗</summary>
	/// <description>GetProductInfo失敗</description>
	public void evInitializeFailed (string error)
	{
		SingletonMonoBehaviour<Stage.SceneManager>.instance.FinishConnectPlate();
		// 失敗ログ
		string result = "初期化に失敗しました" + System.Environment.NewLine + "[error code]" + System.Environment.NewLine + error;
	}
	
	// 購入成功（Googleは任意のコールバックを指定できるため、OnPaymentSucceededAndroid()は用いない）
	public void evPurchaseSucceeded (PaymentPurchase purchase)
	{
		SingletonMonoBehaviour<Stage.SceneManager>.instance.FinishConnectPlate();
		string result = "購入しました" + "productID : " + purchase.getProductId() + "orderID : " + purchase.getOrderId();
		
		// Stored before the request because OnFinishSuccess and PaymentFinishTask's tracking read
		// it back.
		lastSucceededPurchase = purchase;
		
		// PurchaseFinish
		var task = new PaymentFinishTask();
		task.SetParameter(purchase);
		StartCoroutine(Toolbox.NetworkManager.Connect(task,
							this.OnFinishSuccess,
							this.OnFinishFailure,
							this.OnFinishResultCodeError));
	}

	/// <summary>
	/// Consuming only after the server confirmed the finish leaves an unconfirmed purchase pending,
	/// so the next startup reports it again.
	/// </summary>
	private void OnFinishSuccess(NetworkTask.ResultCode code)
	{
		// Cuteレスポンスを正常に受け取った場合のみ消費を実施
		Payment.consumePurchase(lastSucceededPurchase.getProductId(), lastSucceededPurchase.getOrderId());


	}

	private void OnFinishFailure(NetworkTask.ResultCode code)
	{
		// Re-arms the one-shot retry popup so a later successful retry can show it.
		Payment.ShowBuyResultPopUpSecond = true; // ポップアップ情報の更新
		if(purchaseFinishHttpErrorEvent != null)
		{
			purchaseFinishHttpErrorEvent(code);
		}
	}

	private void OnFinishResultCodeError(int resultCode)
	{
		// エラーポップアップを開く
		ShowErrorPopup(resultCode);
	}
	
	// 購入失敗
	public void evPurchaseFailed (string error)
	{
		SingletonMonoBehaviour<Stage.SceneManager>.instance.FinishConnectPlate();
		string result = "購入できませんでした" + System.Environment.NewLine + "[error code]" + System.Environment.NewLine + error;
		string message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0062);
		
		//Cute通信実施
		var task = new PaymentCancelTask();
		// Uses the product from the last purchaceStart, since the failure event carries no product
		// ID.
		task.SetParameter(GetInstance().selectedStoreProductId);
		StartCoroutine(Toolbox.NetworkManager.Connect(task,
							(NetworkTask.ResultCode code) => {  
				if(FinishFailureEvent != null)
				{
					FinishFailureEvent(message);
				}
			},
			(NetworkTask.ResultCode code) => {
			},
			(int code) => {  
				ShowErrorPopup(code);
			}));
	}
	
	// 購入キャンセル
	public void evPurchaseCancelled (string error)
	{
		SingletonMonoBehaviour<Stage.SceneManager>.instance.FinishConnectPlate();
		string message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0063);
		string result = "購入をキャンセルしました" + System.Environment.NewLine + "[error code]" + System.Environment.NewLine + error;

		//Cute通信実施
		var task = new PaymentCancelTask();
		task.SetParameter(GetInstance().selectedStoreProductId);
		StartCoroutine(Toolbox.NetworkManager.Connect(task,
							(NetworkTask.ResultCode code) => {  
				if(FinishFailureEvent != null)
				{
					FinishFailureEvent(message);
				}
			},
			(NetworkTask.ResultCode code) => {  
			},
			(int code) => {  
			}));

	}
	
	// 購入可能なアイテム一覧
	public void evGetProductListSucceeded (List<PaymentSkuInfo> infos)
	{
		// Replaces any earlier list with the store's localized entries.
		skuInfos = infos;
		string result = "アイテムリストを取得しました" + System.Environment.NewLine;
		foreach (PaymentSkuInfo item in infos) {
			result += " " + item.title + " : " + item.formattedPrice + System.Environment.NewLine;
		}
	}
	
	// 購入可能なアイテム一覧の取得に失敗
	public void evGetProductListFailed (string error)
	{
		string result = "アイテムリスト取得に失敗しました" + System.Environment.NewLine + "[error code]" + System.Environment.NewLine + error;
	}
	
	// 購入したアイテムの消費に成功（Googleの場合はAndroidのみ発生）
	public void evConsumePurchaseSucceeded (PaymentPurchase purchase)
	{
		ConsumePurchaseSucceededAndroid();
	}
	
	// 購入したアイテムの消費に失敗（Googleのみ発生）
	public void evConsumePurchaseFailed (string error)
	{
		if(resumePurchaseTransactionCount <= 0) {
		}
	}
	
	/// <summary>Android 消費成功</summary>
	public void ConsumePurchaseSucceededAndroid()
	{
		// Never goes below zero, so extra consume events have no effect.
		if(resumePurchaseTransactionCount > 0) {
			resumePurchaseTransactionCount--;
		}
	}
	
	// iOS 消費成功（Apple）
	public void ConsumePurchaseSucceedediOS()
	{
		// iOS未対応
	}
	
	/// <summary>購入結果ポップアップの確認</summary>
	/// <description>購入結果ポップアップが無ければ、ポップアップを開く</description>
	public void TryToShowBuyResultPopUp(int amount, int sum)
	{
		// A subscriber takes over the display entirely; only without one does the built-in popup
		// open with the gained amount.
		if(purchaseFinishSuccessEvent != null)
		{
			purchaseFinishSuccessEvent(NetworkTask.ResultCode.Success);
		}
		else
		{
			string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0018);
			string message = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0019), amount)
				+ SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0020);
			
			// 他のポップアップがある間は待って開く
			StartCoroutine(OpenErrorPopUp(title, message));
		}
		// Cleared in both branches so a following repeat-purchase popup is suppressed until a
		// finish failure re-arms it.
		Payment.ShowBuyResultPopUpSecond = false;
	}
	

	/// <summary>再試行成功後ポップアップ表示</summary>
	/// <description>すでにポップアップ表示済みなら表示しない</description>
	public void TryToShowBuyResultPopUpSecond()
	{
		// One-shot: the first call after the flag is set shows the popup and clears it, later
		// calls return at once.
		if(Payment.ShowBuyResultPopUpSecond){
			Payment.ShowBuyResultPopUpSecond = false;
		}else{ 
			return; 
		}

		string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0018);
		string message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0061);
		
		// 他のポップアップがある間は待って開く
		StartCoroutine(OpenErrorPopUp(title, message));

		if(purchaseRetryResultEvent != null)
		{
			purchaseRetryResultEvent();
		}

	}
	
	
	/// <summary>エラーポップアップを開く</summary>
	/// <description>他のポップアップがない場合にはポップアップを開く</description>
	private IEnumerator OpenErrorPopUp(string title, string message)
	{
		// Polls once per frame while an error popup is open, so popups queue instead of replacing
		// each other.
		while(SingletonMonoBehaviour<Stage.SceneManager>.instance.IsErrorPopup())
			yield return 0;
		
		SingletonMonoBehaviour<Stage.SceneManager>.instance.OpenErrorPopup(title, message, Stage.Popup.eButtonType.OK, null, null, true);
	}
	
	private void ShowErrorPopup(int code)
	{
		string errorCode = string.Empty;
		// A code missing from the table leaves errorCode null, which matches no case, so no popup
		// opens but the event below still fires.
		SkipCuteServerCheckResultCode.codeList.TryGetValue(code, out errorCode);
		string title = string.Empty;
		string message = string.Empty;
		switch(errorCode)
		{
			case "RC_MAINTENANCE_TASK_PAYMENT_IOS": 
			case "RC_MAINTENANCE_TASK_PAYMENT_ANDROID":
				SingletonMonoBehaviour<Stage.SceneManager>.instance.OpenMaintenancePopup(errorCode, Popup.eButtonType.MAINTENANCE_CLOSE, null);
				break;
			case "RC_PAYMENT_HISTORY_ERROR":
			case "RC_PAYMENT_ALREADY_ERROR":
			case "RC_PRODUCT_DATA_CSV_ERROR":
			case "RC_PAYMENT_RECEIPT_ERROR":
			case "RC_PAYMENT_LIMIT_ERROR":
			case "RC_PAYMENT_TIMEOUT_ERROR":
			case "RC_PAYMENT_RESPONSE_ERROR":
			case "RC_PAYMENT_AGE_GROUP_ERROR":
			case "RC_PAYMENT_VALIDATION_ERROR":
				title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
				// The numeric code is formatted into the generic server error text.
				message = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError9998), code);
				SingletonMonoBehaviour<Stage.SceneManager>.instance.OpenErrorPopup(title, message, Stage.Popup.eButtonType.CLOSE, null, null, true);
				break;
		}
		// Raised for every code, whether or not a popup was shown.
		if(purchaseFinishResultCodeErrorEvent != null)
		{
			purchaseFinishResultCodeErrorEvent(code);
		}
	}
	
		
	public void purchaceStart(string storeProductId)
	{
		// 再試行がある場合は、再試行を促す
		if(resumePurchaseTransactionCount > 0)
		{
			if(FinishFailureEvent != null) 
			{
				var message = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Shop0064);

				FinishFailureEvent(string.Format(message, resumePurchaseTransactionCount));
			}
			return; // Connect前に終了する
		}
		
		var task = new PaymentStartTask();
		task.SetParameter(storeProductId);
		StartCoroutine(Toolbox.NetworkManager.Connect(task,
							(NetworkTask.ResultCode code) => {  
				// The store purchase starts only after the server accepts the start request; an
				// HTTP failure does nothing.
				Payment.purchaseProduct(storeProductId);
			},
			(NetworkTask.ResultCode code) => {  
			},
			(int code) => {  
				ShowErrorPopup(code);
			}));
		// Recorded for the cancel and failure requests.
		selectedStoreProductId = storeProductId;
	}
}
