/*
 * Builds a two-choice difficulty popup for a medley encore. Init fills the title, resets the radio
 * selection to the first option, and shows the total level of the Master and MasterPlus charts of
 * the current medley event's live. The radio callback only records the chosen index. SetDifficulty
 * must be called afterwards to turn that index into the value that selectDifficulty returns.
 */
using UnityEngine;

namespace Stage
{
	// Medley Encore Difficulty PopupDialog
	public class MedleyEncoreDifficultySelectPopup : MonoBehaviour
	{
		private const int INDEX_STR_POPUP_TITLE = 9;			// MasterString.Event_Medley Based

		[SerializeField] UILabel _popupTitleText;
		[SerializeField] RadioButton _radioButton;
		[SerializeField] UILabel _lbMaster;
		[SerializeField] UILabel _lbMasterPlus;

		/// <summary>
		/// Stays at the enum's default until SetDifficulty runs, so reading selectDifficulty
		/// earlier gives that default.
		/// </summary>
		private LiveDefine.eLiveDifficulty _selectDifficulty;

		private int _selectIndex = 0;

		//==============================================================
		public LiveDefine.eLiveDifficulty selectDifficulty {
			get{
				return _selectDifficulty;
			}
		}

		//==============================================================
		public void Init()
		{
			// Set PopupTitle Text
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			_popupTitleText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_POPUP_TITLE );

			_selectIndex = 0;
			_radioButton.Init(_selectIndex);
			_radioButton.SetCallback(OnPushRadioButton);
			// Calls the handler once so _selectIndex matches the initial selection even if no
			// button is pushed.
			OnPushRadioButton (_selectIndex);
			MasterLiveData masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData;
			MasterLiveDetail masterLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
			WorkMedleyUserData.MedleyUserData medleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
			// The medley master entry is looked up by the user's current event id; its eventLiveId
			// picks the live whose levels are shown.
			MasterMedleyData.MedleyData meddleyData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData.Get((int)medleyUserData.eventId);

			if (masterLiveData.dictionary.ContainsKey((int)meddleyData.eventLiveId)) {
				MasterLiveData.LiveData livedata = masterLiveData.dictionary [(int)meddleyData.eventLiveId];

				CodeStage.AntiCheat.ObscuredTypes.ObscuredInt detailID = livedata.GetDifficulty(LiveDefine.eLiveDifficulty.Master);
				// The detail dictionary is indexed directly, so a Master or MasterPlus detail id
				// absent from it throws KeyNotFoundException.
				MasterLiveDetail.LiveDetail detailDataMaster = masterLiveDetail.dictionary [(int)detailID];
				detailID = livedata.GetDifficulty(LiveDefine.eLiveDifficulty.MasterPlus);
				MasterLiveDetail.LiveDetail detailDataMasterPlus = masterLiveDetail.dictionary [(int)detailID];
				
				_lbMaster.text = detailDataMaster.totalLevel.ToString();
				_lbMasterPlus.text = detailDataMasterPlus.totalLevel.ToString();
			} else {
				// When the event live is not in the live master, both level labels show "0".
				_lbMaster.text = "0";
				_lbMasterPlus.text = "0";
			}
		}

		//--------------------------------------------------------------
		private void OnPushRadioButton(int index)
		{
			_selectIndex = index;
		}

		public void SetDifficulty() {
			// Offsets the radio index by 4 into the difficulty table: index 0 reads entry 4 and
			// index 1 reads entry 5.
			_selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY [_selectIndex + 4];
		}
	}
}
