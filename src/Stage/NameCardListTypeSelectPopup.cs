/*
 * Initializes the radio button that chooses the name card list order, starting on Favorite and
 * labeling indexes 0 and 1 from static texts; those indexes match the eRadioButtonType values.
 */
using UnityEngine;

namespace Stage
{
	public class NameCardListTypeSelectPopup : MonoBehaviour
	{
		public enum eRadioButtonType
		{
			Favorite,
			RegistDate,
		}

		[SerializeField]
		private RadioButton			_radioButton;

		/* ============================================================================================== */
		public RadioButton radioButton {
			get { return _radioButton; }
			set { _radioButton = value; }
		}

		/* ============================================================================================== */

		public void Init()
		{
			MasterDataManager	masterDataManager		= SingletonMonoBehaviour<MasterDataManager>.instance;

			_radioButton.Init( (int)eRadioButtonType.Favorite );
			_radioButton.SetTextByIndex(   0, masterDataManager.GetStaticText( StaticText.TextId.NameCard0090 ) );
			_radioButton.SetTextByIndex(   1, masterDataManager.GetStaticText( StaticText.TextId.NameCard0091 ) );
		}

	}
}
