using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// The tour event's ranking page. It pages and shows its ranking as the producer fan ranking
	/// does, on the tour's own data: TourRankingTask loads the pages into
	/// TempData.tourRankingTemp, the player's rank and score are those of the tour
	/// (WorkTourUserData), and each plate shows a tour entry with its score.
	/// </summary>
	public class TourRanking : ProducerFanRanking
	{
		protected override Cute.NetworkTask CreateRankingTask(int page, bool resetDictionary)
		{
			TourRankingTask task = new TourRankingTask(this);
			task.SetParameter((int)producerRankingType, page, resetDictionary);
			return task;
		}

		protected override int GetRankingCount()
		{
			return SingletonMonoBehaviour<TempData>.instance.tourRankingTemp._rankingDictionary.Count;
		}

		protected override int GetMyRank()
		{
			return (int)SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData.scoreRank;
		}

		/// <summary>
		/// The plate shows the tour entry of the rank, its score where the producer ranking shows
		/// fans.
		/// </summary>
		protected override void SetPlateRankingData(UnityEngine.GameObject obj, int showRank)
		{
			Dictionary<int, TempData.TourRankingTempData.RankingInfo> rankingDictionary
				= SingletonMonoBehaviour<TempData>.instance.tourRankingTemp._rankingDictionary;
			if (rankingDictionary.ContainsKey(showRank))
			{
				TempData.TourRankingTempData.RankingInfo tourInfo = rankingDictionary[showRank];
				TempData.ProducerFanRankingTempData.RankingInfo rankingInfo = new TempData.ProducerFanRankingTempData.RankingInfo();
				rankingInfo.userId = tourInfo.userId;
				rankingInfo.userName = tourInfo.userName;
				rankingInfo.userRank = tourInfo.userRank;
				rankingInfo.producerLv = tourInfo.producerLv;
				rankingInfo.ranking = tourInfo.ranking;
				rankingInfo.fanNum = tourInfo.score;
				rankingInfo.cardData = tourInfo.cardData;
				rankingInfo.emblemId = tourInfo.emblemId;
				rankingInfo.emblemRank = tourInfo.emblemRank;
				obj.GetComponent<ProducerFanRankingPlate>().SetData(showRank, producerRankingType, rankingInfo);
			}
		}

		protected override void CreateEmblemResourceList()
		{
			EmblemDownloadManager emblemDownloadManager = SingletonMonoBehaviour<EmblemDownloadManager>.instance;
			emblemDownloadManager.prepareLoad(EmblemDefine.IconSize.Size_S);
			foreach (TempData.TourRankingTempData.RankingInfo rankingInfo in SingletonMonoBehaviour<TempData>.instance.tourRankingTemp._rankingDictionary.Values)
			{
				emblemDownloadManager.AddLoadEmblem((int)rankingInfo.emblemId, EmblemDefine.IconSize.Size_S);
			}
		}

		/// <summary>
		/// The player's row shows the tour's event score.
		/// </summary>
		public override void RefleshPlayerData()
		{
			base.RefleshPlayerData();
			_myRankLabel.text = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData.userEventScore.ToString();
		}

		protected override WorkCardData.CardData GetTempWorkCardDataByIndex(int index)
		{
			return SingletonMonoBehaviour<TempData>.instance.tourRankingTemp._rankingDictionary[index].cardData;
		}
	}
}
