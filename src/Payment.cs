/*
 * Static bridge between the Google in-app billing plugin and one IPaymentCallback, which each
 * initialize call replaces. initialize hooks the plugin events and starts the service; billing
 * support then triggers an inventory query for the master product IDs, and the
 * getListForInitialize flag decides whether the query result completes initialization or answers a
 * product list request. Purchase, consume and failure events are wrapped in PaymentPurchase or
 * PaymentSkuInfo and forwarded to the callback.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using Stage;


public static class Payment
{
	
	private static IPaymentCallback evCallback;
	private static bool initialized = false;
	
	/// <summary>
	/// Set by purchaseProduct and cleared by PaymentFinishTask after a finished purchase.
	/// </summary>
	public static bool IsPurchasing = false;

	/// <summary>
	/// True only between billing support and the first inventory result or failure after it.
	/// </summary>
	private static bool getListForInitialize = false;
	
	/// <summary>
	/// One-shot flag for the retry popup: cleared once a result popup is shown, set true again when
	/// a finish request fails over HTTP.
	/// </summary>
	public static bool ShowBuyResultPopUpSecond = true;
	
	static public void initialize (IPaymentCallback callback, string productKey)
	{
		evCallback = callback;

		// Handlers are added only on the first call after start or finalize, so repeated calls do
		// not double each event; the plugin is initialized on every call.
		if (!initialized) {
			// Listen to all events for illustration purposes
			GoogleIABManager.billingSupportedEvent += _billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent += _billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent += _queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent += _queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += _purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent += _purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent += _purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent += _consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent += _consumePurchaseFailedEvent;
		}
		
		GoogleIAB.init (productKey);
		initialized = true;
	}
	
	static public void finalize ()
	{
		GoogleIAB.unbindService ();

		// Unbinding happens even when not initialized; handlers are removed only if they were
		// added.
		if (initialized) {
			// Remove all event handlers
			GoogleIABManager.billingSupportedEvent -= _billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent -= _billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent -= _queryInventorySucceededEvent;
			GoogleIABManager.queryInventoryFailedEvent -= _queryInventoryFailedEvent;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= _purchaseCompleteAwaitingVerificationEvent;
			GoogleIABManager.purchaseSucceededEvent -= _purchaseSucceededEvent;
			GoogleIABManager.purchaseFailedEvent -= _purchaseFailedEvent;
			GoogleIABManager.consumePurchaseSucceededEvent -= _consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent -= _consumePurchaseFailedEvent;
			initialized = false;
		}
	}
	
	static public void purchaseProduct (string productId)
	{
		// The connecting plate is shown before the purchase flow; the purchase callbacks in
		// PaymentImpl hide it.
		SingletonMonoBehaviour<SceneManager>.instance.StartConnectPlate(true);

		GoogleIAB.purchaseProduct (productId);
		
		IsPurchasing = true;
	}
	
	static public void getProductList (string[] productIds)
	{
		// Querying for the item information before beginning your application process allows Google to ensure all of the skus are valid.
		// The item information itself can be used to pull the local currency values.
		GoogleIAB.queryInventory (productIds);
	}
	
	static public void consumePurchase (string productId, string orderId)
	{
		GoogleIAB.consumeProduct (productId);
	}
	
	private static void _billingSupportedEvent ()
	{
		getListForInitialize = true;
		
		string[] productList = SingletonMonoBehaviour<MasterDataManager>.instance.masterShop.ProductIdList;
		
		getProductList (productList);
	}
	
	private static void _billingNotSupportedEvent (string error)
	{
		evCallback.evInitializeFailed(error);
	}
	
	private static void _queryInventorySucceededEvent (List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		if (getListForInitialize == true) {
			// Store Transaction処理数
			PaymentImpl.GetInstance().resumePurchaseTransactionCount = purchases.Count;
			
			// 決済する余地のある決済履歴があるかどうかを確認し、あれば通知
			foreach(GooglePurchase purchase in purchases)
			{
				evCallback.evPurchaseSucceeded(new PaymentPurchase(purchase));
				break;  // 最初に引いたやつを通知だから、break
			}
			
			getListForInitialize = false;
			evCallback.evInitializeSucceeded();
		} else {
			List<PaymentSkuInfo> newSkus = PaymentSkuInfo.fromGoogleSkuInfoList(skus);
			evCallback.evGetProductListSucceeded(newSkus);
		}
		
	}
	
	private static void _queryInventoryFailedEvent (string error)
	{
		if (getListForInitialize == true) {
			getListForInitialize = false;
			evCallback.evInitializeFailed(error);
		} else {
			evCallback.evGetProductListFailed(error);
		}
	}
	
	private static void _purchaseCompleteAwaitingVerificationEvent (string purchaseData, string signature)
	{
	}
	
	private static void _purchaseSucceededEvent (GooglePurchase purchase)
	{
		evCallback.evPurchaseSucceeded(new PaymentPurchase(purchase));
	}
	
	private static void _purchaseFailedEvent (string error, int response)
	{
		evCallback.evPurchaseFailed(error);
	}
	
	private static void _consumePurchaseSucceededEvent (GooglePurchase purchase)
	{
		evCallback.evConsumePurchaseSucceeded(new PaymentPurchase(purchase));
	}
	
	private static void _consumePurchaseFailedEvent (string error)
	{
		evCallback.evConsumePurchaseFailed(error);
	}
}
