using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// イベント（ツアー）トレンド楽曲一覧ポップアップ
	/// </summary>
	public class TourTopTrendPopup : MonoBehaviour
	{
		[SerializeField] private UIGrid _grid;
		[SerializeField] private GameObject _prefabTrendMusicPlate;

		/// <summary>
		/// One jacket plate per trend live, in list order; a live missing from master data gets no
		/// plate.
		/// </summary>
		public void Init(List<int> trendList)
		{
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			for (int i = 0; i < trendList.Count; i++)
			{
				MasterLiveData.LiveData liveData = masterDataManager.masterLiveData.Get(trendList[i]);
				if (liveData == null)
				{
					continue;
				}
				GameObject plate = NGUITools.AddChild(_grid.gameObject, _prefabTrendMusicPlate);
				plate.GetComponent<TourTopTrendMusicPlate>().Init((int)liveData.jacketId);
			}
			_grid.Reposition();
		}
	}
}
