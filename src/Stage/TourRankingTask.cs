/*
 * Loads one page of the tour ranking and merges it into the shared ranking dictionary, keyed by
 * rank. It also updates the TourRanking page object passed in: the end-of-page flag, the range of
 * stored keys, the leader card ids, and a reload of the player's own rank when that rank changed.
 * The resetDictionary value given to SetParameter decides whether earlier pages are cleared before
 * this page is merged.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System;
namespace Stage
{
	public class TourRankingTask : BaseTask
	{
		private const int RANKING_MAX_NUM_OF_ONE_PAGE = 10;
		private bool _resetDictionary;
		private TourRanking _tourRankingPage;
		public TourRankingTask(TourRanking tourRankingPage)
		{
			this.type = ApiType.Type.TourRanking;
			this._tourRankingPage = tourRankingPage;
		}
		public void SetParameter(int ranking_type, int page, bool resetDictionary)
		{
			this._resetDictionary = resetDictionary;
			TourRankingTaskParam tourRankingTaskParam = new TourRankingTaskParam();
			tourRankingTaskParam.ranking_type = ranking_type;
			tourRankingTaskParam.page = page;
			this.Params = tourRankingTaskParam;
		}
		protected override int Parse()
		{
			int resultCode = base.Parse();
			if (resultCode != 1)
			{
				return resultCode;
			}
			// Clearing the dictionary also resets nowDicKeyMax to 0, so the maximum is rebuilt
			// from this page; nowDicKeyMin is not reset here.
			if (this._resetDictionary)
			{
				SingletonMonoBehaviour<TempData>.instance.tourRankingTemp._rankingDictionary.Clear();
				this._tourRankingPage.nowDicKeyMax = 0;
			}
			// For example, a page of 7 entries sets the end flag, while a page of exactly 10
			// leaves room for more pages.
			if (this.ResponseData["data"]["ranking_list"].Count < 10)
			{
				this._tourRankingPage.SetIsEndPage(true);
			}
			else
			{
				this._tourRankingPage.SetIsEndPage(false);
			}
			JsonData rankingList = this.ResponseData["data"]["ranking_list"];
			TempData.TourRankingTempData tourRankingTemp = SingletonMonoBehaviour<TempData>.instance.tourRankingTemp;
			for (int i = 0; i < rankingList.Count; i++)
			{
				JsonData jsonData = rankingList[i];
				TempData.TourRankingTempData.RankingInfo rankingInfo = new TempData.TourRankingTempData.RankingInfo();
				rankingInfo.userId = jsonData["user_info"]["viewer_id"].ToInt();
				rankingInfo.userName = (string)jsonData["user_info"]["name"];
				rankingInfo.userRank = jsonData["user_info"]["producer_rank"].ToInt();
				rankingInfo.producerLv = jsonData["user_info"]["level"].ToInt();
				rankingInfo.score = jsonData["score"].ToInt();
				rankingInfo.ranking = jsonData["rank"].ToInt();
				rankingInfo.emblemId = 0;
				if (jsonData["user_info"].Keys.Contains("emblem_id"))
				{
					rankingInfo.emblemId = jsonData["user_info"]["emblem_id"].ToInt();
				}
				if (jsonData["user_info"].Keys.Contains("emblem_ex_value"))
				{
					rankingInfo.emblemRank = jsonData["user_info"]["emblem_ex_value"].ToInt();
				}
				rankingInfo.cardData = new WorkCardData.CardData();
				rankingInfo.cardData.SetCardId(jsonData["leader_card_info"]["card_id"].ToInt());
				rankingInfo.cardData.exp = jsonData["leader_card_info"]["exp"].ToInt();
				rankingInfo.cardData.step = jsonData["leader_card_info"]["step"].ToInt();
				rankingInfo.cardData.love = jsonData["leader_card_info"]["love"].ToInt();
				rankingInfo.cardData.SetLiveSkillLevel(jsonData["leader_card_info"]["skill_level"].ToInt());
				NetworkUtil.SetPotentialWorkCardData(jsonData, rankingInfo.cardData, 0);
				// Only ranks inside the page's nowMin to nowMax window are stored, and the others
				// are parsed and dropped. An existing rank is overwritten, so reloading a page
				// replaces its rows.
				if (rankingInfo.ranking >= this._tourRankingPage.nowMin && rankingInfo.ranking <= this._tourRankingPage.nowMax)
				{
					if (tourRankingTemp._rankingDictionary.ContainsKey(rankingInfo.ranking))
					{
						tourRankingTemp._rankingDictionary[rankingInfo.ranking] = rankingInfo;
					}
					else
					{
						tourRankingTemp._rankingDictionary.Add(rankingInfo.ranking, rankingInfo);
					}
					this._tourRankingPage.AddCardId(jsonData["leader_card_info"]["card_id"].ToInt());
					// The key range widens to cover every stored rank; for example, merging ranks
					// 11 to 20 after ranks 1 to 10 gives a maximum of 20.
					if (rankingInfo.ranking < this._tourRankingPage.nowDicKeyMin)
					{
						this._tourRankingPage.nowDicKeyMin = rankingInfo.ranking;
					}
					if (rankingInfo.ranking > this._tourRankingPage.nowDicKeyMax)
					{
						this._tourRankingPage.nowDicKeyMax = rankingInfo.ranking;
					}
				}
			}
			WorkTourUserData.TourUserData tourUserData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
			JsonData userDataJson = this.ResponseData["data"]["user_data"];
			// user_data may arrive as a boolean instead of an object; in that case both the score
			// rank and the event score become 0.
			int newScoreRank = userDataJson.IsBoolean ? 0 : userDataJson["score_rank"].ToInt();
			bool scoreRankChanged = false;
			if (tourUserData.scoreRank != newScoreRank)
			{
				scoreRankChanged = true;
			}
			tourUserData.scoreRank = newScoreRank;
			tourUserData.userEventScore = (userDataJson.IsBoolean ? 0 : userDataJson["user_event_score"].ToInt());
			// The player row is refreshed only when the new rank differs from the stored one; for
			// example, 0 followed by 0 triggers nothing.
			if (scoreRankChanged)
			{
				this._tourRankingPage.RefleshPlayerData();
				this._tourRankingPage.SetIsReloadMyRank(true);
			}
			return resultCode;
		}
	}
}
