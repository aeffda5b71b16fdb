// Stand-in for Prime31's GoogleIAB: the Google billing service, answering unpaid. Nothing is bought and the store lists
// no products; a purchase fails unless a test sets purchasesSucceed. Bought items stay owned until consumed.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class GoogleIAB
    {
        private const int ITEM_UNAVAILABLE = 4;
        private const int ITEM_ALREADY_OWNED = 7;

        /// <summary>Set by a test to make purchases succeed; the service refuses them otherwise.</summary>
        public static bool purchasesSucceed;

        private static bool bound;
        private static int orderCount;
        private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

        public static void init(string publicKey)
        {
            bound = true;
            GoogleIABManager.Answer(GoogleIABManager.RaiseBillingSupported);
        }

        public static void unbindService()
        {
            bound = false;
        }

        /// <summary>Answers with the items owned and not yet consumed, and no product details.</summary>
        public static void queryInventory(string[] skus)
        {
            if (!bound)
            {
                GoogleIABManager.Answer(() => GoogleIABManager.RaiseQueryInventoryFailed("billing service is not bound"));
                return;
            }
            List<GooglePurchase> purchases = new List<GooglePurchase>(owned);
            GoogleIABManager.Answer(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, new List<GoogleSkuInfo>()));
        }

        public static void purchaseProduct(string sku)
        {
            if (!bound || !purchasesSucceed)
            {
                GoogleIABManager.Answer(() => GoogleIABManager.RaisePurchaseFailed("Unable to buy item (response: 4:Item Unavailable)", ITEM_UNAVAILABLE));
                return;
            }
            if (owned.Exists(p => p.productId == sku))
            {
                GoogleIABManager.Answer(() => GoogleIABManager.RaisePurchaseFailed("Unable to buy item (response: 7:Item Already Owned)", ITEM_ALREADY_OWNED));
                return;
            }
            orderCount++;
            string orderId = "GPA.0000-0000-0000-" + orderCount.ToString("00000");
            Dictionary<string, object> receipt = new Dictionary<string, object>();
            receipt.Add("orderId", orderId);
            receipt.Add("productId", sku);
            receipt.Add("purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            receipt.Add("purchaseState", 0);
            receipt.Add("purchaseToken", Guid.NewGuid().ToString("N"));
            GooglePurchase purchase = new GooglePurchase();
            purchase.orderId = orderId;
            purchase.productId = sku;
            purchase.originalJson = System.Text.Json.JsonSerializer.Serialize(receipt);
            purchase.signature = string.Empty;
            owned.Add(purchase);
            GoogleIABManager.Answer(() =>
            {
                GoogleIABManager.RaisePurchaseCompleteAwaitingVerification(purchase.originalJson, purchase.signature);
                GoogleIABManager.RaisePurchaseSucceeded(purchase);
            });
        }

        public static void consumeProduct(string sku)
        {
            GooglePurchase purchase = owned.Find(p => p.productId == sku);
            if (!bound || purchase == null)
            {
                GoogleIABManager.Answer(() => GoogleIABManager.RaiseConsumePurchaseFailed("Error consuming sku " + sku + " (response: 8:Item not owned)"));
                return;
            }
            owned.Remove(purchase);
            GoogleIABManager.Answer(() => GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase));
        }
    }
}
