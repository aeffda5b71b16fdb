/*
 * Requests the exchange shop list for a view type and stores, for each shop item, how many times
 * it has been exchanged within that item's limit period. The item's limitType in master data
 * decides which counter is read. None and Onece read exchanged_total, and the other types read
 * exchanged_day, exchanged_week or exchanged_month.
 */
using LitJson;
using System;
namespace Stage
{
	public class ExchangeListTask : BaseTask
	{
		public ExchangeListTask()
		{
			this.type = ApiType.Type.ExchangeShopList;
		}
		public void SetParameter(int viewType)
		{
			ExchangeListTask.ExchangeListTaskParam exchangeListTaskParam = new ExchangeListTask.ExchangeListTaskParam();
			exchangeListTaskParam.view_type = viewType;
			this.Params = exchangeListTaskParam;
		}
		protected override int Parse()
		{
			int resultCode = base.Parse();
			if (resultCode != 1)
			{
				return resultCode;
			}
			WorkExchangeShopData exchangeShopData = SingletonMonoBehaviour<WorkDataManager>.instance.exchangeShopData;
			JsonData jsonData = this.ResponseData["data"];
			if (jsonData.Keys.Contains("exchange_data"))
			{
				JsonData exchangeDataList = jsonData["exchange_data"];
				for (int i = 0; i < exchangeDataList.Count; i++)
				{
					JsonData exchangeData = exchangeDataList[i];
					// shop_item_id is read without a key check, so each entry is expected to carry
					// it.
					int shopItemId = exchangeData["shop_item_id"].ToInt();
					// The count stays 0 when the master item is missing, when the limit type is
					// not listed, or when the matching key is absent. In each of those cases 0 is
					// still passed to SetChangeCount.
					int exchangedCount = 0;
					MasterExchangeShopItem.ExchangeShopItem exchangeShopItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterExchangeShopItem.Get(shopItemId);
					if (exchangeShopItem != null)
					{
						int limitType = (int)exchangeShopItem.limitType;
						ExchangeDefine.eLimitType eLimitType = (ExchangeDefine.eLimitType)limitType;
						switch (eLimitType)
						{
						case ExchangeDefine.eLimitType.None:
						case ExchangeDefine.eLimitType.Onece:
							if (exchangeData.Keys.Contains("exchanged_total"))
							{
								exchangedCount = exchangeData["exchanged_total"].ToInt();
							}
							break;
						case ExchangeDefine.eLimitType.Day:
							if (exchangeData.Keys.Contains("exchanged_day"))
							{
								exchangedCount = exchangeData["exchanged_day"].ToInt();
							}
							break;
						case ExchangeDefine.eLimitType.Week:
							if (exchangeData.Keys.Contains("exchanged_week"))
							{
								exchangedCount = exchangeData["exchanged_week"].ToInt();
							}
							break;
						case ExchangeDefine.eLimitType.Mon:
							if (exchangeData.Keys.Contains("exchanged_month"))
							{
								exchangedCount = exchangeData["exchanged_month"].ToInt();
							}
							break;
						}
					}
					exchangeShopData.SetChangeCount(shopItemId, exchangedCount);
				}
			}
			return resultCode;
		}
		public class ExchangeListTaskParam : BaseParam
		{
			public int view_type;
		}
	}
}
