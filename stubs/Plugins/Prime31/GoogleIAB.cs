// Stand-in for Prime31's GoogleIAB: the game's calls to the Google billing service, answered by GoogleIABManager.
// The service answers unpaid: every purchase fails, but the one a test lets through with AllowOnePurchase.
namespace Prime31
{
    public static class GoogleIAB
    {
        public static void init(string publicKey) { GoogleIABManager.Service().Bind(true); }

        public static void unbindService() { GoogleIABManager.Service().Bind(false); }

        public static void queryInventory(string[] skus) { GoogleIABManager.Service().QueryInventory(); }

        public static void purchaseProduct(string sku) { GoogleIABManager.Service().Purchase(sku); }

        public static void consumeProduct(string sku) { GoogleIABManager.Service().Consume(sku); }

        /// <summary>
        /// For a test: the next purchaseProduct (and only that one) succeeds. The permission is used
        /// up by that call, whatever it answers, and is gone with the scene objects.
        /// </summary>
        public static void AllowOnePurchase() { GoogleIABManager.Service().AllowOnePurchase(); }
    }
}
