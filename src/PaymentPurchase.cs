/*
 * Wraps a Google purchase so callers read its product and order IDs through plain getters or reach
 * the raw object when needed.
 */
using UnityEngine;
using Prime31;


public class PaymentPurchase
{
	// Androidから購入可能なアイテム一覧をAndroidの会社仕様に合わせて、抽象化させる
	Prime31.GooglePurchase gglPurchase = null;
	
	public PaymentPurchase(Prime31.GooglePurchase purchase)
	{
		gglPurchase = purchase;
	}
	
	public string getProductId()
	{
		return gglPurchase.productId;
	}
	
	public string getOrderId()
	{
		return gglPurchase.orderId;
	}
	
	public Prime31.GooglePurchase getGooglePurchase()
	{
		return gglPurchase;
	}
}
