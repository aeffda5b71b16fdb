using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// Buys a jewel shop entry (a ticket set) with jewels. The server sends back the new jewel
	/// balances and the items the player now owns; the bought items are listed for the result
	/// popup.
	/// </summary>
	public class ShopJewelTask : BaseTask
	{
		private int _buyItemId;

		public ShopJewelTask()
			: base()
		{
			this.type = ApiType.Type.ShopJewel;
		}

		public void SetParameter(int ownNum, int buyItemId)
		{
			ShopJewelTaskParam param = new ShopJewelTaskParam();
			param.own_num = ownNum;
			param.buy_item_id = buyItemId;
			_buyItemId = buyItemId;
			this.Params = param;
		}

		protected override int Parse()
		{
			//---- リスポンスをパースする
			int ErrorCheck = base.Parse();
			if (ErrorCheck != 1) { return ErrorCheck; }

			WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			TempData tempData = SingletonMonoBehaviour<TempData>.instance;
			JsonData data = ResponseData["data"];

			workDataManager.userData.userData.jewelFree = data["free_jewel"].ToInt();
			workDataManager.userData.userData.jewelPurchase = data["jewel"].ToInt();

			// Each item gets its new owned number; the number bought is the rise over what was
			// owned before, which the result popup shows beside the item name.
			tempData.jewelShopTempData.ClearBoughtShopItemDic();
			if (data.Keys.Contains("item_list"))
			{
				JsonData itemList = data["item_list"];
				for (int i = 0; i < itemList.Count; i++)
				{
					JsonData item = itemList[i];
					int itemId = item["item_id"].ToInt();
					int number = item["number"].ToInt();
					long useLimit = 0L;
					if (item.Keys.Contains("use_limit"))
					{
						useLimit = item["use_limit"].ToLong();
					}

					int before = 0;
					if (workDataManager.itemData.dictionary.ContainsKey(itemId))
					{
						before = workDataManager.itemData.dictionary[itemId].num;
					}
					workDataManager.itemData.Set(itemId, number, useLimit);

					tempData.jewelShopTempData.AddBoughtShopItemDic(itemId, number - before);
					tempData.gachaSelectTemp.GachaTicketIdListAdd(itemId);
				}
			}

			// A scout ticket bought here is usable until this time.
			if (data.Keys.Contains("sc_use_limit_time"))
			{
				long endTime = data["sc_use_limit_time"].ToLong();
				int scItemId = workDataManager.scData.GetScItemId(_buyItemId);
				if (endTime > 0 && scItemId > -1)
				{
					workDataManager.scData.AddScUseLimitTime(scItemId, endTime);
				}
			}

			return ErrorCheck;
		}
	}
}
