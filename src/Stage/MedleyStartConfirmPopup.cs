/*
 * Shows the start confirmation for a medley live. Init finds the medley master entry of an open
 * event, and SetData then writes the title, the prompt, the stamina before and after the run, a
 * caution line and the difficulty ribbon. SetData reads _medlayData, so Init must run first and
 * must find a matching event.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	// Medley StartConfirm PopupDialog
	public class MedleyStartConfirmPopup : MonoBehaviour
	{
		/// <summary>
		/// Zero-padded to two digits; for example, difficulty value 4 gives
		/// "icon_live_difficulty_04".
		/// </summary>
		private const string DIFFICULTY_RIBBON_PATH					= "icon_live_difficulty_{0:D2}";

		private const int INDEX_STR_POPUP_TITLE						= 13;	// MasterString.Event_Medley Based ライブスタートする
		private const int INDEX_STR_EXPLAIN_TITLE					= 10;	// MasterString.Event_Medley Based ライブを開始しますか？
		private const int INDEX_STR_AFTER_STAMINA					= 12;	// MasterString.Event_Medley Based スタミナ 残り%dp/消費%dp
		private const int INDEX_STR_ATTENTION						= 14;	// MasterString.Event_Medley Based ★演出によって使用できるスキル、アイテム、
																			//	アビリティーが制限されます

		[SerializeField] UILabel _popupTitleText;
		[SerializeField] UILabel _explainText;
		[SerializeField] UILabel _beforeStaminaText;
		[SerializeField] UILabel _afterStaminaText;
		[SerializeField] UISprite _difficultyRibbon;
		[SerializeField] UILabel _attentionText;

		private MasterMedleyData.MedleyData _medlayData = null;

		//--------------------------------------------------------------
		public void Init()
		{
			List<WorkEventData.OpenEventInfo> openEventList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventList();
			if (openEventList != null) {
				MasterMedleyData masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData;
				for (int i = 0; i < openEventList.Count; i++) {
					// Only events of type 3 are checked; if several have a medley entry, the last
					// one in the list wins.
					if( openEventList[i].eventType == 3){
						// Events with no medley entry are skipped, which leaves any earlier match
						// in place.
						if (masterData.Get ((int)openEventList [i].eventId) == null) {
							continue;
						}
						_medlayData = masterData.Get ((int)openEventList [i].eventId);
					}
				}
			}
		}

		public void SetData(){
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

			// Set PopupTitle Text
			_popupTitleText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_POPUP_TITLE );
			_explainText.text = masterString.GetText (MasterString.eCategory.EventMedley, INDEX_STR_EXPLAIN_TITLE );
			//Stamina
			int haveStamina = userData.GetStamina();
			// The stamina cost depends on the difficulty chosen earlier and stored in live temp
			// data.
			int changeStamina = (int)_medlayData.GetStamina(SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty);
			// Not clamped, so it can go negative and is shown as is; for example, 20 stamina and a
			// cost of 30 give -10.
			int afterStamina = haveStamina - changeStamina;

			_beforeStaminaText.text = haveStamina.ToString();
			_afterStaminaText.text = string.Format (masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_AFTER_STAMINA ), afterStamina, changeStamina);
			_attentionText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_ATTENTION );

			//SetDifficulty
			NGUISurpport.ChangeSprite( _difficultyRibbon, 
			                          string.Format (DIFFICULTY_RIBBON_PATH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty), true);
		}
	}
}
