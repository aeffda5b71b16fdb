/*
 * Drives a rename dialog: it validates the text field and reports through CallbackOnOffButton
 * whether the confirm button should be enabled. The check runs on every change, on submit (after
 * cutting the text to 10 characters), and from Update once each time the field loses focus or the
 * main-setting toggle flips. InitObject hides the setting row and moves the title and input when
 * no main button is wanted, and IsMainSetting reads the first toggle of a CheckButton on the same
 * object.
 */
using Cute;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Stage
{
	public class RoomPopupRename : PopupLabelOnly
	{
		public delegate void CallbackOnOffButtonFunc(bool flag);

		public const float POPUP_HEIGHT_RENAME = 470f;

		public const float POPUP_HEIGHT_RENAME_NON_SETTING = 390f;

		/// <summary>
		/// CheckText and SetLimitStringValue use a literal 10, while Start lets the field accept 20
		/// characters. Longer text can be typed, but it disables the button and is cut on submit.
		/// </summary>
		public const int LIMIT_INPUT_LENGTH = 10;

		public const int INPUT_TRANSLATION_BUFFER_SIZE = 10;

		private const int CHECK_BUTTON_INDEX = 0;

		[SerializeField]
		public UIInput _renameInput;

		[SerializeField]
		private UILabel _labelTitle;

		[SerializeField]
		private UILabel _labelExplain;

		[SerializeField]
		private GameObject _titleObject;

		[SerializeField]
		private GameObject _renameObject;

		[SerializeField]
		private GameObject _settingObject;

		/// <summary>
		/// Set once a check has run while the field is unfocused; cleared when the field gains
		/// focus, when the main-setting state changes, or by ForceCheckFlagON.
		/// </summary>
		private bool _isChecked;

		private float _titleObjBasePosY;

		private float _renameObjBasePosY;

		private bool _lastTimeMainSetting;

		public RoomPopupRename.CallbackOnOffButtonFunc CallbackOnOffButton;

		private Popup _rootPopup;

		private string _currentRoomName = string.Empty;

		public UIInput renameInput
		{
			get
			{
				return this._renameInput;
			}
		}

		public Popup rootPopup
		{
			get
			{
				return this._rootPopup;
			}
			set
			{
				this._rootPopup = value;
			}
		}

		/// <summary>
		/// The base Y values are captured once, so InitObject offsets from the original layout and
		/// repeated calls don't pile up.
		/// </summary>
		private void Awake()
		{
			this._titleObjBasePosY = this._titleObject.transform.localPosition.y;
			this._renameObjBasePosY = this._renameObject.transform.localPosition.y;
		}

		private void Start()
		{
			if (this._renameInput != null)
			{
				this._renameInput.keyboardType = UIInput.KeyboardType.Default;
				this._renameInput.validation = UIInput.Validation.None;
				this._renameInput.characterLimit = 20;
				// These handlers are bound by method name, so renaming SetLimitStringValue or
				// CheckText silently breaks the binding.
				this._renameInput.onSubmit.Add(new EventDelegate(this, "SetLimitStringValue"));
				this._renameInput.onChange.Add(new EventDelegate(this, "CheckText"));
			}
			this.MainSettingButtonOff();
		}

		/// <summary>
		/// Runs the check only on the first frame the field is unfocused after being reset; a
		/// change in IsMainSetting resets the flag so the button state is recomputed.
		/// </summary>
		private void Update()
		{
			if (!this._renameInput.isSelected && !this._isChecked)
			{
				this.UpdateCheckText();
				this._isChecked = true;
			}
			if (this._renameInput.isSelected && this._isChecked)
			{
				this._isChecked = false;
			}
			bool flag = this.IsMainSetting();
			if (this._lastTimeMainSetting != flag)
			{
				this._isChecked = false;
				this._lastTimeMainSetting = flag;
			}
		}

		/// <summary>
		/// Outside the main room, empty text disables the button at once. Otherwise ASCII spaces
		/// and U+3000 ideographic spaces are stripped only for the emptiness test. The button is
		/// enabled when something remains, the raw text is at most 10 characters and it differs
		/// from the current name, or whenever the main setting is on. For example, a value of only
		/// spaces, or the unchanged name, disables it.
		/// </summary>
		public void CheckText()
		{
			if (RoomSingleton<RoomDataManager>.instance != null)
			{
				if (!RoomSingleton<RoomDataManager>.instance.IsMainRoom() && string.IsNullOrEmpty(this._renameInput.value))
				{
					this.CallbackOnOffButton(false);
					return;
				}
			}
			else if (string.IsNullOrEmpty(this._renameInput.value))
			{
				this.CallbackOnOffButton(false);
				return;
			}
			this._renameInput.value = Utility.ConvertInputText(this._renameInput.value);
			Regex regex = new Regex("[ \u3000]");
			string input = regex.Replace(this._renameInput.value, string.Empty);
			if (this.CallbackOnOffButton != null)
			{
				if ((0 < input.Length && this._renameInput.value.Length <= 10 && this._renameInput.value != this._currentRoomName) || this.IsMainSetting())
				{
					this.CallbackOnOffButton(true);
				}
				else
				{
					this.CallbackOnOffButton(false);
				}
			}
			// Newlines are removed only after the decision, so they still counted toward the
			// 10-character length above.
			Regex newlineRegex = new Regex("\n");
			this._renameInput.value = newlineRegex.Replace(this._renameInput.value, string.Empty);
		}

		/// <summary>
		/// Skips the check when no root popup is set, when the root popup is inactive, or while the
		/// user is still typing.
		/// </summary>
		private void UpdateCheckText()
		{
			if (this._rootPopup == null)
			{
				return;
			}
			if (!this._rootPopup.gameObject.activeSelf)
			{
				return;
			}
			if (this._renameInput.isSelected)
			{
				return;
			}
			this.CheckText();
		}

		/// <summary>
		/// Keeps the first 10 characters (12 typed become 10), then rechecks so the button reflects
		/// the cut text.
		/// </summary>
		public void SetLimitStringValue()
		{
			this._renameInput.value = Utility.ConvertInputText(this._renameInput.value);
			if (this._renameInput.value.Length > 10)
			{
				this._renameInput.value = this._renameInput.value.Substring(0, 10);
			}
			this.CheckText();
		}

		/// <summary>
		/// Without a main button, the setting row is hidden and the title and input are both offset
		/// by -40 in Y from their Awake positions; with it, they return to those positions.
		/// </summary>
		public void InitObject(bool isSetMainButton = false)
		{
			bool flag = true;
			float d = 0f;
			float d2 = 0f;
			if (!isSetMainButton)
			{
				flag = false;
				d = -40f;
				d2 = d;
			}
			this._settingObject.SetActive(flag);
			Vector3 localPosition = this._titleObject.transform.localPosition;
			localPosition.y = this._titleObjBasePosY + d;
			this._titleObject.transform.localPosition = localPosition;
			localPosition = this._renameObject.transform.localPosition;
			localPosition.y = this._renameObjBasePosY + d2;
			this._renameObject.transform.localPosition = localPosition;
		}

		/// <summary>
		/// The room-rename type gets its own title and explanation; every other popup type gets the
		/// same alternative pair.
		/// </summary>
		public void InitLabel(RoomUIManager.ePopupType type)
		{
			if (type == RoomUIManager.ePopupType.ROOM_RENAME)
			{
				this._labelTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0129);
				this._labelExplain.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0130);
			}
			else
			{
				this._labelTitle.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0204);
				this._labelExplain.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0205);
			}
		}

		/// <summary>
		/// Returns true only outside the main room, when the CheckButton on this object is active
		/// and its first entry is on.
		/// </summary>
		public bool IsMainSetting()
		{
			if (RoomSingleton<RoomDataManager>.instance != null && !RoomSingleton<RoomDataManager>.instance.IsMainRoom())
			{
				CheckButton component = base.gameObject.GetComponent<CheckButton>();
				if (component != null && component.gameObject.activeSelf && component.GetButtonOnOffList()[0])
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Calls SetButtonOnOff(0) only when the list is non-empty and its first entry is on.
		/// </summary>
		public void MainSettingButtonOff()
		{
			CheckButton component = base.gameObject.GetComponent<CheckButton>();
			if (component != null && 0 < component.GetButtonOnOffList().Count && component.GetButtonOnOffList()[0])
			{
				component.SetButtonOnOff(0);
			}
		}

		/// <summary>
		/// Clears _isChecked, so the next unfocused Update frame runs the check again.
		/// </summary>
		public void ForceCheckFlagON()
		{
			this._isChecked = false;
		}

		/// <summary>
		/// The stored name lets CheckText keep the button disabled while the text is unchanged.
		/// </summary>
		public void SetCurrentRoomName(string name)
		{
			this._currentRoomName = name;
			this._renameInput.value = name;
		}
	}
}
