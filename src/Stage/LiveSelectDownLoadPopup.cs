/*
 * Starts asset downloads for live song playback and reports when they finish. Each Start method
 * sets _isLoading, queues one or more files on LiveSelectDownloadManager with AddLoadData, then
 * calls LoadData with FinishLoad as the completion. FinishLoad clears _isLoading and then calls
 * the public _finishLoad callback. The three entry points queue, in turn, the song and its score,
 * a solo track for the selected unit, or another-version song file. Init resets the flag and sets
 * the popup text.
 */
using UnityEngine;

namespace Stage
{
	public class LiveSelectDownLoadPopup : MonoBehaviour
	{
		#region Define

        private const StaticText.TextId STATIC_TEXT_POPUP_TITLE = StaticText.TextId.LiveSelect0026;
        private const StaticText.TextId STATIC_TEXT_POPUP_EXPLAIN = StaticText.TextId.LiveSelect0027;

        public delegate void OnEventCallback ();

		#endregion Define

		#region Field

		[SerializeField] private UILabel _titleText;
		[SerializeField] private UILabel _explainText;

		private string _soloFileName = string.Empty;
		private bool _isLoading = false;
		public OnEventCallback _finishLoad;

		public bool isLoading { get { return _isLoading; } }

		#endregion Field

		#region Public Method

		public void Init()
		{
			_isLoading = false;
			_titleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_POPUP_TITLE);
			_explainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_POPUP_EXPLAIN);
		}

		/// <summary>
		/// In tour play mode the live data comes from WorkDataUtil.GetTourLiveData; otherwise it
		/// comes from the user's live dictionary, with a ContainsKey check so an unknown id leaves
		/// liveData null.
		/// </summary>
		public void StartLoad(int liveId)
		{
			_isLoading = true;

			WorkLiveData.LiveData liveData = null;

			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if (liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour)
				liveData = WorkDataUtil.GetTourLiveData(liveId);
			else
				if (SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary.ContainsKey(liveId))
					liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[liveId];

			if (liveData != null)
			{
				int musicId = liveData.GetMusicId();
				// The audio file name uses the music id padded to 4 digits, so music 12 gives
				// "l/song_0012.acb".
				string file = string.Format("l/song_{0:D4}.acb", musicId);

				SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData(file, false);

				// The score file is named from the live id, not the music id, padded to 3 digits:
				// live 5 gives "musicscores_m005.bdb".
				int scoreId = liveId;

				// 通常譜面データ
				string file1 = string.Format("musicscores_m{0:D3}.bdb", scoreId);
				SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData(file1, false);
			
				SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.LoadData(FinishLoad, false);
			}
		}

		/// <summary>
		/// ソロacbダウンロード
		/// </summary>
		public void StartSoloDataLoad()
		{ 
			_isLoading = true;
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			 
			// Reads the card in serial slot 0 of the unit selected in TempData; its solo value and
			// chara id name the file, so values 12 and 34 give "l/song_0012_034.acb".
			WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[liveTemp._selectUnitId];
			WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(unitData.GetUnitSerial(0));

			_soloFileName = string.Format("l/song_{0:D4}_{1:D3}.acb", cardData.GetSoloValue(), cardData.GetCharaId());

			SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData(_soloFileName, false);
			SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.LoadData(FinishLoad, false);
		}

		/// <summary>
		/// 別バージョン楽曲ダウンロード
		/// </summary>
		/// <param name="liveId">Live identifier.</param>
		public void StartAnotherVerDataLoad(int liveId)
		{
			_isLoading = true;
            // Uses the master live table; its dictionary indexer throws if liveId is not present.
            // Music 12 gives "l/song_0012_another.acb".
            MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[liveId];
			
			int musicId		 = liveData.musicDataId;
			string file		 = string.Format("l/song_{0:D4}_another.acb", musicId);

			SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.AddLoadData(file, false);
			
			SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.LoadData(FinishLoad, false);
		}

		#endregion Public Method

		#region Private Method

		/// <summary>
		/// _isLoading is cleared before the callback runs, so a callback that reads isLoading sees
		/// false.
		/// </summary>
		private void FinishLoad()
		{
			_isLoading = false;
			if (_finishLoad != null)
				_finishLoad();
		}

		#endregion Private Method
	}
}
