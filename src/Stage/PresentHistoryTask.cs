/*
 * Loads one page of the present receipt history and appends it to the shared present log.
 * SetParameter chooses the page and whether to clear the log first. Parse converts each response
 * entry into a PresentData and builds its text through PresentLoadTask.GetMessageTextFromType.
 * Each entry is stored both in the log and in lastApiPresentList.
 */
namespace Stage
{
	using System.Linq;
	using CodeStage.AntiCheat.ObscuredTypes;
	using LitJson;

	/// <summary>
	/// プレゼント受け取り履歴のAPIをコールするクラス
	/// </summary>
	public class PresentHistoryTask : BaseTask
	{
		private const int PRESENT_MAX_NUM_OF_ONE_PAGE = 100;

		private PresentList _presentList;
		private bool _resetDictionary;
		
		public PresentHistoryTask(PresentList presentList)
		{
			this.type = ApiType.Type.PresentHistory;
			_presentList = presentList;
		}

		public void SetParameter(int page, bool resetDictionary)
		{
			PresentLoadParam param = new PresentLoadParam();
			param.page = page;

			this.Params = param;

			_resetDictionary = resetDictionary;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != 1)
				return ret;

			WorkPresentData workData = SingletonMonoBehaviour<WorkDataManager>.instance.presentData;
			// Cleared on every successful call, so it holds only the page just parsed.
			workData.lastApiPresentList.Clear();

			if (_resetDictionary)
			{
				workData.logDictionrary.Clear();
			}

			// 取得できたデータの総数の取得
			int dataNum = workData.logDictionrary.Count;

			// 最終ページを取得している可能性を示すフラグを立てる
			if (this.ResponseData["data"].Count < PRESENT_MAX_NUM_OF_ONE_PAGE)
			{
				// A page shorter than 100 entries is taken as the last one; a full final page is
				// only detected when a following request returns fewer.
				_presentList.SetIsEndPageHistory(true);
			}
			
			// API結果よりプレゼント一覧の書き込み
			for (int i = 0; i < this.ResponseData["data"].Count; i++)
			{
				WorkPresentData.PresentData work = new WorkPresentData.PresentData();

				JsonData data = this.ResponseData["data"][i];

				work.presentId = data["present_id"].ToLong();
				work.rewardType = data["reward_type"].ToInt();
				work.rewardId = data["reward_id"].ToInt();
				work.rewardCount = data["reward_count"].ToInt();
				if (data.Keys.Contains("reward_level"))
				{
					work.rewardLevel = data["reward_level"].ToInt();
				}
				if (data.Keys.Contains("reward_exp"))
				{
					work.rewardExp = data["reward_exp"].ToInt();
				}
				if (data.Keys.Contains("reward_step"))
				{
					work.rewardStep = data["reward_step"].ToInt();
				}
				if (data.Keys.Contains("reward_love"))
				{
					work.rewardLove = data["reward_love"].ToInt();
				}
				// Missing optional reward fields keep PresentData's own defaults, except skill
				// level, which falls back to 1.
				if (data.Keys.Contains("reward_skill_level"))
				{
					work.rewardSkillLevel = data["reward_skill_level"].ToInt();
				}
				else
				{
					work.rewardSkillLevel = 1;
				}

				var obj = SingletonMonoBehaviour<MasterDataManager>.instance.masterPresentMessage.Get((int)data["message_id"]);

				if (obj != null)
				{
					MasterPresentMessage.PresentMessage message = obj;

					int param1 = (int)data["message_param_value_1"];
					int param2 = (int)data["message_param_value_2"];
					int param3 = (int)data["message_param_value_3"];
					int param4 = (int)data["message_param_value_4"];

					// Slots whose message type is 0 stay null, and string.Format renders a null
					// argument as an empty string.
					string[] paramStrings = new string[4];

					if (message.type1 != 0)
						paramStrings[0] = PresentLoadTask.GetMessageTextFromType(message.type1, param1);
					if (message.type2 != 0)
						paramStrings[1] = PresentLoadTask.GetMessageTextFromType(message.type2, param2);
					if (message.type3 != 0)
						paramStrings[2] = PresentLoadTask.GetMessageTextFromType(message.type3, param3);
					if (message.type4 != 0)
						paramStrings[3] = PresentLoadTask.GetMessageTextFromType(message.type4, param4);

					work.text = string.Format(message.discription, paramStrings);
				}
				else
				{
					// A message ID with no master entry leaves the text empty rather than failing
					// the parse.
					work.text = string.Empty;
				}
				
				// 更新日時を格納
				if (data.Keys.Contains("create_time"))
				{
					work.updateTime = (string)data["create_time"];
				}

				// Keys continue from the log size taken before the loop: with 100 entries already
				// logged, this page's entries land at keys 100 onward.
				workData.logDictionrary[i + dataNum] = work;
				workData.lastApiPresentList.Add(work);
			}
			
			return ret;
		}
	}
}
