/*
 * Sends new absolute jewel and money totals for the user to the manage-user-info API and copies
 * the server's values back into local user data. SetParameter adds the given amounts to the cached
 * purchased jewels, free jewels and money total, so the request carries totals rather than amounts
 * to add. Parse passes any base result other than 1 straight back. On 1 it overwrites those three
 * cached fields from data.user_info in the response.
 */
using System;

namespace Stage
{
	public class ShopBuyJewelTask : BaseTask
	{
		public ShopBuyJewelTask()
		{
			//マネージユーザーインフォになった 
			type = ApiType.Type.ManageUserInfo;
		}
		public void SetParameter(int addJewelNum,int addFreeJewelNum,int addSumMoney)
		{
			ShopBuyJewelTaskParam param = new ShopBuyJewelTaskParam();
			// For example, 100 cached purchased jewels plus an addJewelNum of 50 sends jewel =
			// 150.
			param.update_user_info.jewel = (int)WorkDataManager.instance.userData.userData.jewelPurchase + addJewelNum;
			param.update_user_info.free_jewel = (int)WorkDataManager.instance.userData.userData.jewelFree + addFreeJewelNum;
			param.update_user_info.sum_of_money = (int)WorkDataManager.instance.userData.userData.sumOfMoney + addSumMoney;
			Params = param;
		}

		protected override int Parse()
		{
			var ret = base.Parse();
			if (ret != 1)
			{
				return ret;
			}

			WorkDataManager.instance.userData.userData.jewelFree = ResponseData["data"]["user_info"]["free_jewel"].ToInt();
			WorkDataManager.instance.userData.userData.jewelPurchase = ResponseData["data"]["user_info"]["jewel"].ToInt();
			WorkDataManager.instance.userData.userData.sumOfMoney = ResponseData["data"]["user_info"]["sum_of_money"].ToInt();
			return ret;
		}

		public class ShopBuyJewelTaskParam : BaseParam
		{
			/// <summary>
			/// Created with the parameter object so SetParameter can assign its fields directly.
			/// </summary>
			public UnitInfo update_user_info = new UnitInfo();

			public class UnitInfo
			{
				public int jewel;
				public int free_jewel;
				public int sum_of_money;
			}
		}
	}
}
