// Stand-in for Prime31's GooglePurchase: a purchase as the Google billing plug-in reports it.
namespace Prime31
{
    public class GooglePurchase
    {
        public string orderId { get; set; }
        public string productId { get; set; }
        public string originalJson { get; set; }
        public string signature { get; set; }
    }
}
