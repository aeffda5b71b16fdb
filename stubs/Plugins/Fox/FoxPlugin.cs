// Stand-in for the F.O.X tracking SDK's FoxPlugin: there is no tracking service here, so events are dropped; parameters added
// for the next event are kept until an event is sent.
using System.Collections.Generic;

public static class FoxPlugin
{
    private static readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

    public static void addParameter(string key, string value)
    {
        parameters[key] = value;
    }

    public static void sendConversion(string url)
    {
        parameters.Clear();
    }

    public static void sendStartSession()
    {
        parameters.Clear();
    }

    public static void sendLtv(int ltvId, string buid)
    {
        parameters.Clear();
    }

    public static void sendEventPurchase(string eventName, string action, string label, string orderId, string sku, string itemName, double price, int quantity, string currency)
    {
        parameters.Clear();
    }
}
