/*
 * Sets up a popup where the user types an ID for a name card exchange, either a name card ID or a
 * numeric game ID. The caller picks the kind through type, calls Init to fetch the master data
 * manager, then calls ChageInputType to apply it. ChageInputType reads that manager, so Init must
 * come first.
 */
using UnityEngine;

namespace Stage
{
	public class NameCardExchangePopup : MonoBehaviour
	{
		public enum eExchangeType
		{
			NameId,
			GameId,
		}

        private const int NAME_CARD_ID_LIMIT = 10;
        private const int GAME_ID_LIMIT = 9;

		[SerializeField]
		private UILabel						_titleLabel;
		[SerializeField]
		private UILabel						_explainLabel;
		[SerializeField]
		private UILabel						_cautionLabel;

		private MasterDataManager			_masterDataManager;
		private eExchangeType				_type;

		[SerializeField]
		public UIInput						_inputId;

		/* ============================================================================================== */
		public eExchangeType type { 
			get { return _type; } 
			set { _type = value; }
		}

		/* ============================================================================================== */
		public void Init()
		{
			_masterDataManager			= SingletonMonoBehaviour<MasterDataManager>.instance;
		}

		public void ChageInputType()
		{
			// Nothing is changed, labels included, if no input field is assigned.
			if ( _inputId != null ) {
				// Name card IDs accept any text up to 10 characters. Game IDs use the number pad,
				// integer validation and a 9-character limit. The caution text is the same for
				// both kinds.
				if ( _type == eExchangeType.NameId ) {
					_inputId.keyboardType		= UIInput.KeyboardType.Default;
					_inputId.validation			= UIInput.Validation.None;
					_inputId.characterLimit		= NAME_CARD_ID_LIMIT;
					_titleLabel.text			= _masterDataManager.GetStaticText( StaticText.TextId.NameCard0061 );
					_explainLabel.text			= _masterDataManager.GetStaticText( StaticText.TextId.NameCard0062 );
				} else {
					_inputId.keyboardType		= UIInput.KeyboardType.NumberPad;
					_inputId.validation			= UIInput.Validation.Integer;
					_inputId.characterLimit		= GAME_ID_LIMIT;
					_titleLabel.text			= _masterDataManager.GetStaticText( StaticText.TextId.NameCard0057 );
					_explainLabel.text			= _masterDataManager.GetStaticText( StaticText.TextId.NameCard0058 );
				}

				_cautionLabel.text		= _masterDataManager.GetStaticText( StaticText.TextId.NameCard0060 );
			}
		}

		public void ClearInputId()
		{
			_inputId.value				= null;
		}
	}
}
