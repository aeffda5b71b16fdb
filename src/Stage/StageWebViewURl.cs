using Cute;

namespace Stage
{
	/// <summary>
	/// Addresses of the web pages the game shows in its web view, on the application server:
	/// "webview/" and the page name in lower case, then "/" and the value when one is given.
	/// The event help and teaser pages end in "/{0}", which their callers fill with the event id.
	/// </summary>
	public static class StageWebViewURl
	{
		public enum eWebViewPage
		{
			NEWS,
			EVENT,
			TROUBLE,
			HELP,
			AGREEMENT,
			RIGHTS,
			COMBINE,
			MIGRATION,
			EVENT_HELP,
			EVENT_TEASER,
			MUSIC_HELP,
			GACHA_INDEX,
			GACHA_NOTICE,
			SHOP_INDEX,
			SHOP_NOTICE,
			FUND_SETTLEMENT,
			TRADE_LAW,
			PRODUCER_RANK_SSS,
			LOTTERY,
			FOX_FIRST_LAUNCH,
		}

		public static string GetWebViewURL(eWebViewPage page, object value = null)
		{
			string url = CustomPreference.GetApplicationServerURL() + "webview/" + page.ToString().ToLowerInvariant();
			if (page == eWebViewPage.EVENT_HELP || page == eWebViewPage.EVENT_TEASER)
			{
				url += "/{0}";
			}
			if (value != null)
			{
				url += "/" + value;
			}
			return url;
		}
	}
}
