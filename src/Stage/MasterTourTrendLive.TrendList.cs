/*
 * Picks the current trend entry for an event from tour_trend_live, turns its ten live ids into a
 * list kept in _trendList, and records the entry's start date in startDate. GetTrendList rebuilds
 * that list only when today's ids are not all in the cached one, and CreateTrendList does the
 * rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	// tour_trend_live (イベント傾向)
	public partial class MasterTourTrendLive : AbstractMasterData
	{
		private string _startDate = null;
		private List<int> _trendList = new List<int>();

		public string startDate
		{
			get { return _startDate; }
			set { _startDate = value; }
		}
		

		//イベント傾向情報の配列を作る
		public int[] GetTodayTrendData(int eventId)
		{
			TourTrendLive trendLiveData = null;
			// Slots stay 0 when no entry's period contains the server time, so the caller gets ten
			// zeros and startDate keeps its previous value.
			int[] liveIdArray = new int[10];

			//本日の傾向をトレンドマスタのデータから見つける
			List<TourTrendLive> trendLiveList = GetListWithEventIdOrderByIdAsc(eventId);
			// Entries come sorted by ascending id, so when periods overlap the lowest id wins.
			for (int i = 0; i < trendLiveList.Count; i++)
			{
				if (TimeUtil.IsTermTimeConvertDataJapan( trendLiveList[i].startDate, trendLiveList[i].endDate, TimeUtil.GetServerTimeStamp()))
				{
					trendLiveData = trendLiveList[i];
					liveIdArray[0] = trendLiveData.liveDataId1;
					liveIdArray[1] = trendLiveData.liveDataId2;
					liveIdArray[2] = trendLiveData.liveDataId3;
					liveIdArray[3] = trendLiveData.liveDataId4;
					liveIdArray[4] = trendLiveData.liveDataId5;
					liveIdArray[5] = trendLiveData.liveDataId6;
					liveIdArray[6] = trendLiveData.liveDataId7;
					liveIdArray[7] = trendLiveData.liveDataId8;
					liveIdArray[8] = trendLiveData.liveDataId9;
					liveIdArray[9] = trendLiveData.liveDataId10;
					startDate = trendLiveData.startDate;
					break;
				}
			}
			return liveIdArray;
		}

		// トレンドのリストを生成
		public List<int> CreateTrendList(int eventId)
		{
			if (_trendList.Count > 0)
			{
				_trendList.Clear();
			}

			//今日のライブIDを取得する
			int[] liveIDArray = GetTodayTrendData(eventId);
			if (liveIDArray != null)
			{
				// Only positive ids are kept: slots 12, 0, 7 with the rest 0 give the list [12,
				// 7].
				for (int i = 0; i < liveIDArray.Length; i++)
				{
					if (liveIDArray[i] > 0)
					{
						_trendList.Add(liveIDArray[i]);
					}
				}
			}
			return _trendList;
		}

		// TrendListを取得する(かならずイベントをいれること)
		public List<int> GetTrendList(int eventId)
		{

			//今日のライブIDを取得する
			int[] liveIDArray = GetTodayTrendData(eventId);
			if (liveIDArray != null)
			{
				bool isRenew = false;
				for (int i = 0; i < liveIDArray.Length; i++)
				{
					//今日のトレンドにライブIDが含まれていれば更新不要
					if (!_trendList.Contains(liveIDArray[i]))
					{
						//一つでも足りないものがあれば更新必要
						isRenew = true;
						break;
					}
				}
				if (isRenew)
				{
					_trendList = CreateTrendList(eventId);
				}
			}
			else
			{
				//リストを初期化する
				_trendList.Clear();
			}
			
			return _trendList;
		}
	}
}
