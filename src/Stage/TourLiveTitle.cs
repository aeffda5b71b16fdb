namespace Stage
{
	using UnityEngine;
	using static WorkLiveData;

	/// <summary>
	/// ツアーのタイトル表示
	/// </summary>
	public class TourLiveTitle : MonoBehaviour
	{
		/// <summary>
		/// イベント難易度画像
		/// </summary>
		private const string STR_DIFFICULTY_IMAGENAME = "icon_ribbon_difficulty_{0:D2}_3";

		/// <summary>
		/// 初回公演時のMasterString
		/// </summary>
		private const int MASTER_STRING_PRODUCE = 122;

		/// <summary>
		/// ユニット名のMasterString
		/// </summary>
		private const int MASTER_STRING_UNIT = 123;

		/// <summary>
		/// 初回表示時のGameObject
		/// </summary>
		[SerializeField]
		private GameObject _tourFirstFrame;

		/// <summary>
		/// 2回目以降表示時のGameObject
		/// </summary>
		[SerializeField]
		private GameObject _tourSecondFrame;

		/// <summary>
		/// Gets or sets the kind sprite.
		/// </summary>
		[SerializeField]
		private UISprite _tourDifficulty;

		/// <summary>
		/// Gets or sets the title labbel.
		/// </summary>
		[SerializeField]
		private UILabel _tourTitleLabel;

		/// <summary>
		/// 地区名
		/// </summary>
		[SerializeField]
		private UILabel _tourAreaLabel;

		/// <summary>
		/// 初回公演時のプロデュース社名（初回で表示以降は表示されない）
		/// </summary>
		[SerializeField]
		private UILabel _tourProducerLabel;

		/// <summary>
		/// Gets or sets the name label.
		/// </summary>
		[SerializeField]
		private UILabel _tourNameLabel;

		/// <summary>
		/// Gets or sets the lyricis label.
		/// </summary>
		[SerializeField]
		private UILabel _tourLyricistLabel;

		/// <summary>
		/// Gets or sets the composer label.
		/// </summary>
		[SerializeField]
		private UILabel _tourComposerLabel;

		/// <summary>
		/// 出演ユニット（ローテーションのタイミングで表示する）
		/// </summary>
		[SerializeField]
		private UILabel _tourUnitLabel;

		/// <summary>
		/// 文字列のセット
		/// </summary>
		public void SetTitleText()
		{
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

			// マスターの文章を最初に取得
			MasterString masterString = masterDataManager.masterString;

			// 楽曲に関するデータの参照および、難易度の取得
			LiveData liveData = SingletonMonoBehaviour<LiveController>.instance.liveData;
			TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// 難易度のみ上書き
			NGUISurpport.ChangeSprite(
				_tourDifficulty,
				string.Format(STR_DIFFICULTY_IMAGENAME, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty),
				true);

			// 文字列設定
			string musicName = StageUtil.ReplaceNewLine(liveData.GetMusicName());
			// Music names pass through ReplaceNewLine; lyricist and composer text is appended
			// after the fixed prefixes without it.
			_tourNameLabel.text = musicName;
			_tourLyricistLabel.text = masterDataManager.GetStaticText(StaticText.TextId.Live0016) + (string)liveData.GetMusicLyricist();
			_tourComposerLabel.text = masterDataManager.GetStaticText(StaticText.TextId.Live0017) + (string)liveData.GetMusicComposer();

			// ツアーデータ取得
			WorkTourLiveDetailData.TourLiveDetailData detailData = workDataManager.tourLiveDetailData.GetTourLiveDetailData(liveTempData._tourDetailId);
			// For an unknown tour detail id, the title, area and producer labels keep their
			// previous text.
			if (detailData != null)
			{
				// ツアータイトル情報
				WorkTourUserData.TourUserData tourData = workDataManager.tourUserData.tourUserData;

				// プレイヤー（ユーザー）情報
				WorkUserData.UserData userData = workDataManager.userData.userData;

				// ツアータイトルに関する項目
				_tourTitleLabel.text = tourData.eventTourTitle;
				_tourAreaLabel.text = detailData.GetLiveName();
				// The master string is a format string; the user name fills its {0}.
				_tourProducerLabel.text = string.Format(masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_PRODUCE), userData.userName);
			}

			// ユニット情報
			int unitId = 0;

			// ローテーションを考慮して、ユニット情報を取得する
			if (liveTempData._tourStep == 0)
			{
				// 開始なら、ライブ番号（1ベース）に基づいてユニット番号を取得
				if (detailData != null && detailData.liveDictionary.ContainsKey(0))
				{
					// Step 0 and step 1 both read live entry 0; step n reads entry n-1, e.g. step
					// 3 uses entry 2.
					unitId = detailData.liveDictionary[0].unitId;
				}
			}
			else
			{
				int index = (int)liveTempData._tourStep - 1;
				if (detailData != null && detailData.liveDictionary.ContainsKey(index))
				{
					unitId = detailData.liveDictionary[index].unitId;
				}
			}

			// If no live entry is found, unitId stays 0 and the unit label changes only if unit 0
			// exists.
			if (workDataManager.unitData.dictionary.ContainsKey(unitId))
			{
				WorkUnitData.UnitData unitData = workDataManager.unitData.dictionary[unitId];
				_tourUnitLabel.text = string.Format(masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_UNIT), unitData.unitName);
			}

			// 二回目以降は表示しない
			_tourSecondFrame.SetActive(false);
		}


		/// <summary>
		///　初回表示時のGameObject
		/// </summary>
		/// <returns>The tour first frame.</returns>
		public GameObject GetTourFirstFrame()
		{
			return _tourFirstFrame;
		}

		/// <summary>
		///　二回目以降表示時のGameObject
		/// </summary>
		/// <returns>The tour second frame.</returns>
		public GameObject GetTourSecondFrame()
		{
			return _tourSecondFrame;
		}
	}
}
