/*
 * Requests one page of the ranking for the live in TempData and replaces liveTemp._rankingList
 * with its entries. SetParameter sends the live detail id and the page number. Parse reads each
 * entry's user info, score, rank, emblem and leader card, in the order of the reply.
 */
using UnityEngine;
using LitJson;

namespace Stage {
	public class LiveRankingTask : BaseTask {

		public LiveRankingTask() : base(){
			type = ApiType.Type.LiveRanking;
		}

		public void SetParameter(int page){
			LiveRankingTaskParam param = new LiveRankingTaskParam();
			param.live_detail_id = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId;
			param.page = page;
			this.Params = param;
		}

		protected override int Parse(){
			//リクエストやネットワークエラー
			int result = base.Parse();
			// Any result other than 1 returns before the list is cleared, so the previous ranking
			// stays.
			if(result != 1) return result;

			SingletonMonoBehaviour<TempData>.instance.liveTemp._rankingList.Clear();

			JsonData data = ResponseData["data"];
			for(int i = 0;i < data.Count;i++){
				JsonData rankingData  = data[i];
				
				TempData.LiveTempData.RankingInfo info = new TempData.LiveTempData.RankingInfo();
				info.userId = rankingData["user_info"]["viewer_id"].ToInt();
				info.userName = (string)rankingData["user_info"]["name"];
				info.userRank = rankingData["user_info"]["producer_rank"].ToInt();
				info.score = rankingData["score"].ToInt();
				info.ranking = rankingData["rank"].ToInt();

				// 称号情報.
				info.emblemId = 0;
				if(rankingData["user_info"].Keys.Contains("emblem_id")) {
					info.emblemId = rankingData["user_info"]["emblem_id"].ToInt();
				}
				// Unlike emblemId, emblemRank is not reset here and is set only when
				// emblem_ex_value is present.
				if(rankingData["user_info"].Keys.Contains("emblem_ex_value")) {
					info.emblemRank = rankingData["user_info"]["emblem_ex_value"].ToInt();
				}
				
				info.cardData = new WorkCardData.CardData();
				// The SetCardId result is not checked, so every entry is added, whereas
				// AddLiveTempList drops a supporter when SetCardId returns false. Potential data
				// uses phase 0 because only the leader card is read.
				info.cardData.SetCardId(rankingData["leader_card_info"]["card_id"].ToInt());
				NetworkUtil.SetPotentialWorkCardData(rankingData, info.cardData, 0);
				info.cardData.exp = rankingData["leader_card_info"]["exp"].ToInt();
				info.cardData.step = rankingData["leader_card_info"]["step"].ToInt();
				info.cardData.love = rankingData["leader_card_info"]["love"].ToInt();
				info.cardData.SetLiveSkillLevel(rankingData["leader_card_info"]["skill_level"].ToInt());
				SingletonMonoBehaviour<TempData>.instance.liveTemp._rankingList.Add(info);
			}
			return result;
		}
		
	}

}
