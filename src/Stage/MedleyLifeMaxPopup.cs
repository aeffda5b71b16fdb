/*
 * Fills a medley popup's title and explanation from the event-medley master strings; it keeps no
 * state beyond its two labels, and Init must run before the popup is shown.
 */
using UnityEngine;

namespace Stage
{
	// Medley Life Max PopupDialog
	public class MedleyLifeMaxPopup : MonoBehaviour
	{
		private const int INDEX_STR_POPUP_TITLE = 1;			// MasterString.Event_Medley Based
		private const int INDEX_STR_POPUP_EXPLAIN = 6;			// MasterString.Event_Medley Based

		[SerializeField] UILabel _popupTitleText;
		[SerializeField] UILabel _popupExplainText;

		//==============================================================
		public void Init()
		{
			// Set PopupTitle Text
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			_popupTitleText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_POPUP_TITLE );
			// The title uses the same string index as the life-recovery popup's title; only the
			// explanation index differs.
			_popupExplainText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_POPUP_EXPLAIN );
		}
	}
}
