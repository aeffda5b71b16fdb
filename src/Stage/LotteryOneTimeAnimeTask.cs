/*
 * Requests lottery rewards while reporting how many of item 5001 the player holds. On success it
 * adds the returned present count to the present data and rebuilds the reward-by-rank table.
 */
using Cute;
using System;

namespace Stage
{
	public class LotteryOneTimeAnimeTask : BaseTask
	{
		public class LotteryGetRewardTaskParam : BaseParam
		{
			public int own_num;
		}
		private const int LOTTERY_ITEM_ID = 5001;
		public LotteryOneTimeAnimeTask()
		{
			this.type = ApiType.Type.LotteryGetReward;
		}
		public void SetParameter()
		{
			LotteryOneTimeAnimeTask.LotteryGetRewardTaskParam lotteryGetRewardTaskParam = new LotteryOneTimeAnimeTask.LotteryGetRewardTaskParam();
			WorkItemData.ItemData itemData;
			// If item 5001 is not in the dictionary, own_num keeps its default of 0. Otherwise the
			// held num is cast to int.
			if (SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary.TryGetValue(5001, out itemData))
			{
				lotteryGetRewardTaskParam.own_num = (int)itemData.num;
			}
			this.Params = lotteryGetRewardTaskParam;
		}
		protected override int Parse()
		{
			int resultCode = base.Parse();
			if (resultCode != 1)
			{
				return resultCode;
			}
			WorkLotteryData workLotteryData = SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData;
			LitJson.JsonData jsonData = this.ResponseData["data"];
			// Lottery work data is created on demand when missing. Unlike LotteryTopLoadTask, this
			// task does not fill in the campaign fields.
			if (workLotteryData == null)
			{
				SingletonMonoBehaviour<WorkDataManager>.instance.CreateLotteryWorkData();
				workLotteryData = SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData;
			}
			int presentCount = jsonData["present_count"].ToInt();
			WorkPresentData workPresentData = SingletonMonoBehaviour<WorkDataManager>.instance.presentData;
			workPresentData.AddPresentNumber(presentCount);
			LitJson.JsonData rankInfo = jsonData["rank_info"];
			if (rankInfo != null)
			{
				// The table is cleared only when rank_info is non-null. Each entry maps rank to
				// num, so an entry with rank 2 and num 3 stores 3 under key 2.
				workLotteryData.lotteryData.getRewardsDic.Clear();
				for (int i = 0; i < rankInfo.Count; i++)
				{
					LitJson.JsonData rankData = jsonData["rank_info"][i];
					int key = rankData["rank"].ToInt();
					int value = rankData["num"].ToInt();
					workLotteryData.lotteryData.getRewardsDic.Add(key, value);
				}
			}
			return resultCode;
		}
	}
}
