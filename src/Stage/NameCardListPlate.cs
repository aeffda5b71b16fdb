/*
 * Displays one exchanged name card row: its card icon, user name, exchange time and favorite mark,
 * plus a check button and a confirm action. Init must run first because it supplies the panel, the
 * master data source and the spawned card icon that SetData uses. Clicks are passed back to the
 * owning panel, and the plate keeps the checked state that drives the button sprites.
 */
using UnityEngine;

namespace Stage
{
	public class NameCardListPlate : MonoBehaviour
	{
		[SerializeField]
		private GameObject _parentCardIcon;

		[SerializeField]
		private GameObject _prefabCardIcon;

		[SerializeField]
		private UILabel _userName;

		[SerializeField]
		private UILabel _registTitleLabel;

		[SerializeField]
		private UILabel _registDateLabel;

		[SerializeField]
		private UILabel _confirmLabel;

		[SerializeField]
		private StageButton2D _selectButton;

		[SerializeField]
		private UISprite _favoriteIcon;

		private CardIcon _cardIcon;

		private MasterDataManager _masterDataManager;

		private NameCardListPanel _nameCardListPanel;

		private TempData.NameCardListTempData _userData;

		private bool _isChecked;

		public TempData.NameCardListTempData userData
		{
			get
			{
				return _userData;
			}
		}

		public bool isChecked
		{
			get
			{
				return _isChecked;
			}
			set
			{
				_isChecked = value;
			}
		}

		/// <summary>
		/// Spawns the card icon under its parent and hides all of its parts until SetData supplies
		/// a card.
		/// </summary>
		public void Init(NameCardListPanel panel)
		{
			_nameCardListPanel = panel;
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			GameObject gameObject = NGUITools.AddChild(_parentCardIcon, _prefabCardIcon);
			_cardIcon = gameObject.GetComponent<CardIcon>();
			_cardIcon.SetActiveAll(false);
			_selectButton.normalSprite = "button_check_on";
			_selectButton.pressedSprite = "button_check_on_black";
		}

		private void SetStaticText()
		{
			_registTitleLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0091);
			_confirmLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.NameCard0123);
		}

		public void SetData(int index, TempData.NameCardListTempData userData)
		{
			// When the card id has no master entry, the icon keeps whatever it showed before, but
			// the text fields are still updated.
			MasterCardData.CardData cardData = _masterDataManager.masterCardData.Get(userData._cardId);
			if (cardData != null)
			{
				_cardIcon.SetMasterCardData(cardData, "Card/{0:000000}/card/card_{0:000000}_s");
				_cardIcon.serialId = index;
			}
			_userData = userData;
			_userName.text = userData._name;
			_registDateLabel.text = TimeUtil.ToUserTimeJapan(_userData._exchangedTime);
			// Only the value 1 shows the favorite mark; any other value hides it.
			_favoriteIcon.gameObject.SetActive(userData._favorite == 1);
		}

		public void ConfirmButtonData()
		{
			// Clicks before Init do nothing, because the panel reference is still null.
			if (!(_nameCardListPanel == null))
			{
				_nameCardListPanel.OnClickConfirmButton(_userData);
			}
		}

		public void CheckButtonData()
		{
			if (!(_nameCardListPanel == null))
			{
				// The state is flipped before the panel is told, so the panel receives the new
				// value.
				_isChecked = !_isChecked;
				_nameCardListPanel.OnClickCheckButton(_userData, _isChecked);
				ChangeCheckButton(_isChecked);
			}
		}

		/// <summary>
		/// Sets the state and sprites without notifying the panel, so the panel can sync plates
		/// without a callback loop.
		/// </summary>
		public void ChangeCheckButton(bool check)
		{
			_isChecked = check;
			if (_isChecked)
			{
				_selectButton.normalSprite = "button_check_on";
				_selectButton.pressedSprite = "button_check_on_black";
			}
			else
			{
				_selectButton.normalSprite = "button_check_off";
				_selectButton.pressedSprite = "button_check_off_black";
			}
		}

		public void SetCheckButtonEnable(bool enable)
		{
			if (!(_selectButton == null))
			{
				_selectButton.isEnabled = enable;
			}
		}
	}
}
