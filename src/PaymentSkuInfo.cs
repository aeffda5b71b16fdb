/*
 * Store-neutral product description built either from a Google SKU entry or from a master shop
 * row, plus a helper converting a whole SKU list.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;


public class PaymentSkuInfo
{
	// Androidから購入可能なアイテム一覧をAndroidの会社仕様に合わせて、抽象化させる
	public List<long> downloadContentLengths = new List<long>();
	public string title;
	public string price;
	public string description;
	public string productId;
	public string currencyCode;
	public string currencySymbol;
	public string formattedPrice;
	public long priceAmountMicros;
	public string countryCode;
	public string downloadContentVersion;
	public bool downloadable;
	public string type;
	
	public PaymentSkuInfo(Prime31.GoogleSkuInfo info)
	{
		title = info.title;
		// Integer division drops the fraction: 1200000000 micros gives "1200" and 990000 micros
		// gives "0".
		price = (info.priceAmountMicros / 1000000).ToString();
		description = info.description;
		productId = info.productId;
		currencyCode = info.priceCurrencyCode;
		type = info.type;
		priceAmountMicros = info.priceAmountMicros;
		// Removes digit runs from the formatted price, so "￥120" becomes "￥".
		currencySymbol = System.Text.RegularExpressions.Regex.Replace(info.price, "[0-9]+", string.Empty); // /￥. Dollor ,it's Dirty 直接オブジェクトの内容参照したほうがいいけどね・・
		formattedPrice = info.price;
		
		//基本使わないもの
		countryCode = string.Empty;
		downloadContentVersion = string.Empty;
		downloadable = false;
	}
	
	public PaymentSkuInfo(Stage.MasterShop.Shop shop)
	{
		// Only these four fields are set; the rest stay at their defaults.
		title = shop.name;
		price = shop.price.ToString();
		description = shop.text;
		productId = shop.store_product_id;
	}
	
	public static List<PaymentSkuInfo> fromGoogleSkuInfoList(List<Prime31.GoogleSkuInfo> googleSkuInfos)
	{
		List<PaymentSkuInfo> paymentSkuInfos = new List<PaymentSkuInfo>();
		// Keeps input order; an empty list gives an empty result.
		foreach (GoogleSkuInfo googleSkuInfo in googleSkuInfos) {
			paymentSkuInfos.Add(new PaymentSkuInfo(googleSkuInfo));
		}
		return paymentSkuInfos;
	}
}
