/*
 * Loads the lottery top screen and fills the lottery work data. A response whose sp_campaign_id is
 * 0 is turned into an error popup that resets the game; otherwise the period type, the item 5001
 * count and the per-rank rewards are stored.
 */
using Cute;
using System;

namespace Stage
{
	public class LotteryTopLoadTask : BaseTask
	{
		/// <summary>
		/// These two ids and 5001 appear again as literals in Parse below.
		/// </summary>
		private const int TEXT_WARNING_TITLE = 23;
		private const int TEXT_WARNING_EXPLAIN = 24;
		private const int LOTTERY_ITEM_ID = 5001;
		public LotteryTopLoadTask()
		{
			this.type = ApiType.Type.LotteryTopLoad;
		}
		protected override int Parse()
		{
			int num = base.Parse();
			if (num != 1)
			{
				return num;
			}
			WorkLotteryData workLotteryData = SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData;
			LitJson.JsonData jsonData = this.ResponseData["data"];
			if (workLotteryData == null)
			{
				// SetData with the campaign id and period runs only when the work data is first
				// created. Later loads update just campaignPeriod below.
				SingletonMonoBehaviour<WorkDataManager>.instance.CreateLotteryWorkData();
				workLotteryData = SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData;
				int campaignId = jsonData["sp_campaign_id"].ToInt();
				int lotteryPeriodType = jsonData["lottery_period_type"].ToInt();
				workLotteryData.SetData(campaignId, lotteryPeriodType);
			}
			// A campaign id of 0 shows Lottery master strings 23 and 24 and returns 201 instead of
			// the server's 1. Nothing further from the response is stored.
			if (jsonData["sp_campaign_id"].ToInt() == 0)
			{
				string errorTitle = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.Lottery, 23);
				string errorMessage = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.Lottery, 24);
				SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(errorTitle, errorMessage, Popup.eButtonType.TITLE, null, delegate()
				{
					ISoftwareReset.SoftwareReset();
				}, true);
				return 201;
			}
			workLotteryData.lotteryData.campaignPeriod = jsonData["lottery_period_type"].ToInt();
			// The item count is updated only when lottery_num is present; otherwise the existing
			// count for 5001 is kept.
			if (jsonData.Keys.Contains("lottery_num"))
			{
				SingletonMonoBehaviour<WorkDataManager>.instance.itemData.Set(5001, jsonData["lottery_num"].ToInt(), 0L);
			}
			if (jsonData.Keys.Contains("rank_info"))
			{
				// Here the table is cleared whenever the rank_info key exists, so a null value
				// leaves it empty rather than unchanged.
				workLotteryData.lotteryData.getRewardsDic.Clear();
				LitJson.JsonData rankInfo = jsonData["rank_info"];
				if (rankInfo != null)
				{
					for (int i = 0; i < rankInfo.Count; i++)
					{
						LitJson.JsonData rankData = jsonData["rank_info"][i];
						int key = rankData["rank"].ToInt();
						int value = rankData["num"].ToInt();
						workLotteryData.lotteryData.getRewardsDic.Add(key, value);
					}
				}
			}
			return num;
		}
	}
}
