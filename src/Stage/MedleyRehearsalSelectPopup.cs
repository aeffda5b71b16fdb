/*
 * Drives a rehearsal setup popup with two radio groups, one for difficulty and one for groove
 * type. Init sets the three headings and resets both groups to their first option. SetMusicLevel
 * stores the live and writes the level for each difficulty, hiding entries that have no chart.
 * SetSelectLiveData and SetSelectGrooveType then copy the choices into the shared live temp data.
 */
using UnityEngine;

namespace Stage
{
	// Medley Rehearsal Select PopupDialog
	public class MedleyRehearsalSelectPopup : MonoBehaviour
	{
		private const int INDEX_STR_POPUP_TITLE = 73;			// MasterString.Event_Medley Based
		private const int INDEX_STR_DIFFICULTY_SELECT = 9;		// MasterString.Event_Medley Based
		private const int INDEX_STR_GROOVE_SELECT = 72;			// MasterString.Event_Medley Based

		[SerializeField] UILabel _popupTitleText;
		[SerializeField] UILabel _difficultySelectTitleText;
		[SerializeField] UILabel _grooveSelectTitleText;
		[SerializeField] GameObject[] _difficultyObjectArray;
		[SerializeField] UILabel[] _musicLevelTextArray;
		[SerializeField] RadioButton _difficultyRadioButton;
		[SerializeField] RadioButton _grooveRadioButton;

		/// <summary>
		/// Null until SetMusicLevel runs; in that case SetSelectLiveData writes zero ids.
		/// </summary>
		private MasterLiveData.LiveData _liveData = null;

		//==============================================================
		public void Init()
		{
			// Set PopupTitle Text
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			_popupTitleText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_POPUP_TITLE );
			_difficultySelectTitleText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_DIFFICULTY_SELECT );
			_grooveSelectTitleText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_GROOVE_SELECT );
			_difficultyRadioButton.Init(0);
			_grooveRadioButton.Init(0);
		}

		//--------------------------------------------------------------
		public void SetMusicLevel( MasterLiveData.LiveData liveData )
		{
			// 引数を保存
			_liveData = liveData;

			MasterLiveDetail masterLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
			CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] detailIdList = liveData.GetDifficultyList();
			// Loops over the label array, so the detail id list and the object array need at least
			// as many entries.
			for (int i = 0; i < _musicLevelTextArray.Length; i++) {
				// A detail id of 0 marks a difficulty the live lacks, and its row is hidden.
				if (detailIdList [i] == 0) {
					//　０が入っていたら設定なし→非表示
					_difficultyObjectArray[i].SetActive (false);
				} else {
					MasterLiveDetail.LiveDetail detailData = masterLiveDetail.Get (detailIdList [i]);
					if (detailData != null) {
						_musicLevelTextArray [i].text = detailData.totalLevel.ToString ();
					}else{
						// An id that is not found in the detail master also hides the row.
						_difficultyObjectArray[i].SetActive (false);
					}
				}
			}
		}

		//--------------------------------------------------------------
		public void SetSelectLiveData()
		{
			// 保存する
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// The radio index is shifted up by one to get the enum value: index 0 becomes value 1.
			LiveDefine.eLiveDifficulty selectDifficulty = ((LiveDefine.eLiveDifficulty)(_difficultyRadioButton.selectIndex+1));
			liveTemp._selectDifficulty = selectDifficulty;

			if (_liveData == null) {
				liveTemp._liveId = 0;
				liveTemp._liveDetailId = 0;
			} else {
				liveTemp._liveId = _liveData.id;
				// The detail id is taken from the stored live for the chosen difficulty, so the
				// difficulty and chart ids saved together match.
				liveTemp._liveDetailId = _liveData.GetDifficulty (selectDifficulty);
			}
		}

		//--------------------------------------------------------------
		public void SetSelectGrooveType()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// Groove type is stored one-based: index 0 saves 1.
			int rev = _grooveRadioButton.selectIndex + 1;
			liveTemp._medleyType = rev;
		}
	}
}
