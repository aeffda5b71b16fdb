// Stand-in for the F.O.X tracking SDK's FoxPlugin: there is no tracking service here, so parameters and events are dropped.
public static class FoxPlugin
{
    public static void addParameter(string key, string value)
    {
    }

    public static void sendConversion(string url)
    {
    }

    public static void sendStartSession()
    {
    }

    public static void sendLtv(int ltvId, string buid)
    {
    }

    public static void sendEventPurchase(string eventName, string action, string label, string orderId, string sku, string itemName, double price, int quantity, string currency)
    {
    }
}
