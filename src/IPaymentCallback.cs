using System.Collections.Generic;

/// <summary>
/// Receives the results of the store (Payment); PaymentImpl implements it.
/// </summary>
public interface IPaymentCallback
{
	void evInitializeSucceeded();
	void evInitializeFailed(string error);
	void evPurchaseSucceeded(PaymentPurchase purchase);
	void evPurchaseFailed(string error);
	void evGetProductListSucceeded(List<PaymentSkuInfo> infos);
	void evGetProductListFailed(string error);
	void evConsumePurchaseSucceeded(PaymentPurchase purchase);
	void evConsumePurchaseFailed(string error);
}
