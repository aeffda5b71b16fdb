// Stand-in for Prime31's GoogleSkuInfo: a product's store listing as the Google billing plug-in reports it.
namespace Prime31
{
    public class GoogleSkuInfo
    {
        public string title { get; set; }
        public string price { get; set; }
        public string type { get; set; }
        public string description { get; set; }
        public string productId { get; set; }
        public string priceCurrencyCode { get; set; }
        public long priceAmountMicros { get; set; }
    }
}
