/*
 * Builds the request that exchanges a shop item and, once the server confirms, applies the
 * response to local work data. It overwrites the balance of whatever was spent, adds any item
 * received, and updates the present count and its flag. It then adds the exchange to the shop's
 * per-item exchange count. SetParmeter must run before the request, because Parse takes the item
 * id and count from the fields it stores, not from the response.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System;
namespace Stage
{
	public class ExchangeItemTask : BaseTask
	{
		/// <summary>
		/// Parse uses these two values, not the response, when it adds to the shop's exchange
		/// count.
		/// </summary>
		private int _id;
		private int _exchangeCount;
		public ExchangeItemTask()
		{
			this.type = ApiType.Type.ExchangeShopItem;
		}
		public void SetParmeter(int id, int exchangeCount, int costNum, int discountFlag, int viewType)
		{
			this._id = id;
			this._exchangeCount = exchangeCount;
			ExchangeItemTask.ExchangeItemTaskParam exchangeItemTaskParam = new ExchangeItemTask.ExchangeItemTaskParam();
			exchangeItemTaskParam.shop_item_id = id;
			exchangeItemTaskParam.exchange_count = exchangeCount;
			exchangeItemTaskParam.cost_num = costNum;
			exchangeItemTaskParam.discount_flag = discountFlag;
			exchangeItemTaskParam.view_type = viewType;
			this.Params = exchangeItemTaskParam;
		}
		protected override int Parse()
		{
			// Any result other than 1 is returned as is, and no local data is changed.
			int resultCode = base.Parse();
			if (resultCode != 1)
			{
				return resultCode;
			}
			WorkDataManager instance = SingletonMonoBehaviour<WorkDataManager>.instance;
			WorkUserData.UserData userData = instance.userData.userData;
			JsonData jsonData = this.ResponseData["data"];
			int costType = 0;
			// When cost_type is absent it stays 0 and is cast unchanged; the switch only acts on
			// the Money and Item cases.
			if (jsonData.Keys.Contains("cost_type"))
			{
				costType = jsonData["cost_type"].ToInt();
			}
			switch ((GameDefine.eRewardType)costType)
			{
			case GameDefine.eRewardType.Money:
				if (jsonData.Keys.Contains("cost_num"))
				{
					// cost_num is written as the new balance rather than subtracted, so the
					// server's value replaces the local one.
					userData.money = jsonData["cost_num"].ToInt();
					SingletonMonoBehaviour<SceneManager>.instance.UpdateDispMoney();
				}
				break;
			case GameDefine.eRewardType.Item:
				if (jsonData.Keys.Contains("cost_id"))
				{
					int itemId = jsonData["cost_id"].ToInt();
					// An item id that is not already in the local dictionary is skipped, so no
					// entry is created for it.
					if (instance.itemData.dictionary.ContainsKey(itemId))
					{
						WorkItemData.ItemData itemData = instance.itemData.dictionary[itemId];
						if (jsonData.Keys.Contains("cost_num"))
						{
							itemData.num = jsonData["cost_num"].ToInt();
						}
					}
				}
				break;
			}
			int getType = 0;
			if (jsonData.Keys.Contains("get_type"))
			{
				getType = jsonData["get_type"].ToInt();
			}
			GameDefine.eRewardType eRewardType = (GameDefine.eRewardType)getType;
			// The received item is added only when get_type is Item and both get_id and get_num
			// are present; other get types are ignored here.
			if (eRewardType == GameDefine.eRewardType.Item && jsonData.Keys.Contains("get_id") && jsonData.Keys.Contains("get_num"))
			{
				int getItemId = jsonData["get_id"].ToInt();
				int getItemNum = jsonData["get_num"].ToInt();
				instance.itemData.Add(getItemId, getItemNum, 0L);
			}
			// The flag is cleared first, so it ends up true only when this response reports a
			// present_count above 0.
			SingletonMonoBehaviour<TempData>.instance.exchangeTempData.IsPresent = false;
			if (jsonData.Keys.Contains("present_count"))
			{
				int presentCount = jsonData["present_count"].ToInt();
				if (presentCount > 0)
				{
					WorkPresentData presentData = instance.presentData;
					presentData.AddPresentNumber(presentCount);
					SingletonMonoBehaviour<TempData>.instance.exchangeTempData.IsPresent = true;
				}
			}
			// This runs on every successful response, whichever optional keys were present.
			instance.exchangeShopData.AddChangeCount(this._id, this._exchangeCount);
			return resultCode;
		}
		public class ExchangeItemTaskParam : BaseParam
		{
			public int shop_item_id;
			public int exchange_count;
			public int cost_num;
			public int discount_flag;
			public int view_type;
		}
	}
}
