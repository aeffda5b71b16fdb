/*
 * Fills the three labels of the medley break confirmation content from the EventMedley master
 * strings when Init is called; the popup manager instantiates it into child slot 0 of its titled
 * popup and calls Init right away.
 */
using UnityEngine;

namespace Stage
{
	public class MedleyBreakConfirmPopup : MonoBehaviour
	{
		private const int INDEX_STR_POPUP_TITLE = 23;
		private const int INDEX_STR_EXPLAIN = 24;
		private const int INDEX_STR_ATTENTION = 25;

		[SerializeField]
		private UILabel _popupTitleText;

		[SerializeField]
		private UILabel _explainText;

		[SerializeField]
		private UILabel _attentionText;

		public void Init()
		{
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			_popupTitleText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_POPUP_TITLE);
			_explainText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_EXPLAIN);
			_attentionText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_ATTENTION);
		}
	}
}
