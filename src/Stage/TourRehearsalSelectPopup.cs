/*
 * Runs the difficulty selection popup for a tour rehearsal. Init sets the labels and resets the
 * radio button to index 0. SetMusicLevel shows the total level for each difficulty slot and hides
 * slots that have no detail id or are not yet open. SetSelectLiveData copies the chosen difficulty
 * and live ids into the live temp data, with radio index i mapping to difficulty i + 1.
 */
namespace Stage
{
	using UnityEngine;
	using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 難易度選択ポップアップクラス
/// </summary>
public class TourRehearsalSelectPopup : MonoBehaviour
{
	private const int INDEX_STR_POPUP_TITLE = 32;
	private const int INDEX_STR_DIFFICULTY_SELECT = 30;

	[SerializeField]
	private UILabel _popupTitleText;

	[SerializeField]
	private UILabel _difficultySelectTitleText;

	[SerializeField]
	private GameObject[] _difficultyObjectArray;

	[SerializeField]
	private UILabel[] _musicLevelTextArray;

	[SerializeField]
	private RadioButton _difficultyRadioButton;

	/// <summary>
	/// Stored by SetMusicLevel; while it is null, SetSelectLiveData writes zero for both ids.
	/// </summary>
	private MasterLiveData.LiveData _liveData;

	public void Init()
	{
		var masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

		_popupTitleText.text = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_POPUP_TITLE);
		_difficultySelectTitleText.text = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_DIFFICULTY_SELECT);

		_difficultyRadioButton.Init(0);
	}

	public void SetMusicLevel(MasterLiveData.LiveData liveData)
	{
		_liveData = liveData;
		var masterLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
		ObscuredInt[] liveDetailIdArray = liveData.GetDifficultyList();
		WorkLiveData.LiveData workLiveData = WorkDataUtil.GetTourLiveData(liveData.id);
		WorkLiveDetailData.LiveDetailData[] detailArray = workLiveData.GetLiveDetailDataList();

		// The bound is the label count, so liveDetailIdArray, detailArray and
		// _difficultyObjectArray must each be at least that long.
		for (int i = 0; i < _musicLevelTextArray.Length; i++)
		{
			// A detail id of 0 means the live has no such difficulty, so the slot is hidden.
			if (liveDetailIdArray[i] == 0)
			{
				_difficultyObjectArray[i].SetActive(false);
				continue;
			}
			var detail = masterLiveDetail.Get(liveDetailIdArray[i]);
			// When the work entry is null, the slot keeps both its visibility and its label text.
			if (detailArray[i] != null)
			{
				//未開放の場合は非表示にする
				if (detail != null && detailArray[i].status > (int)WorkLiveDetailData.StatusType.NOT_OPEN)
				{
					_musicLevelTextArray[i].text = detail.totalLevel.ToString();
				}
				else
				{
					_difficultyObjectArray[i].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// 選択されているライブのデータを設定する
	/// </summary>
	public void SetSelectLiveData()
	{
		var liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
		// Radio index 0 becomes difficulty value 1, index 1 becomes 2, and so on.
		LiveDefine.eLiveDifficulty difficuly = (LiveDefine.eLiveDifficulty)(_difficultyRadioButton.selectIndex + 1);
		liveTempData._selectDifficulty = difficuly;

		if (_liveData == null)
		{
			liveTempData._liveId = 0;
			liveTempData._liveDetailId = 0;
		}
		else
		{
			liveTempData._liveId = _liveData.id;
			// The detail id is looked up from the same difficulty that was just stored, so the two
			// stay consistent.
			liveTempData._liveDetailId = _liveData.GetDifficulty(difficuly);
		}
	}
}
}
