/*
 * Runs the storage rename popup. While typing, the input accepts up to 20 characters; once editing
 * stops, the text is checked and CallbackOnOffButton switches the confirm button on or off. Update
 * polls the selection state and runs OnChangeText once each time the input loses focus, and
 * isChecked is re-armed when focus returns. DefaultInput should receive the current name so that
 * leaving it unchanged keeps the button off.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace Stage
{
	public class MemberCardStorageRenamePopup : PopupLabelOnly
	{
		public const int LIMIT_INPUT_LENGTH = 10;
		public const int INPUT_TRANSLATION_BUFFER_SIZE = 10;

		[SerializeField]
		private UILabel
			_titleLabel = null;

		public UIInput _renameInput;
		private int inputLength;
		private bool isChecked;

		public CallbackOnOffButtonFunc CallbackOnOffButton;
		public delegate void CallbackOnOffButtonFunc(bool flag);

		private Popup _rootPopup;
		public Popup rootPopup {
			get {
				return _rootPopup;
			}
			set {
				_rootPopup = value;
			}
		}

		private string _prevName = string.Empty;

		// Use this for initialization
		private	void Start ()
		{
			if( _renameInput != null )
			{
				_renameInput.keyboardType = UIInput.KeyboardType.Default;
				_renameInput.validation = UIInput.Validation.None;
				// Ten plus a buffer of ten allows 20 characters while typing; the real limit of 10
				// is applied by CheckText and SetLimitStringValue.
				_renameInput.characterLimit = LIMIT_INPUT_LENGTH + INPUT_TRANSLATION_BUFFER_SIZE;
			}
		}

		// Update is called once per frame
		private	void Update ()
		{
			if( !_renameInput.isSelected && !isChecked)
			{
				OnChangeText();
				isChecked = true;
			}
			if( _renameInput.isSelected && isChecked )
			{
				isChecked = false;
			}
		}

		private void CheckText()
		{
			_renameInput.value = Cute.Utility.ConvertInputText(_renameInput.value);
			// Half-width and full-width spaces are removed only to test that the name is not
			// blank; the stored value keeps them.
			Regex rep_n1 = new Regex("[" + " " + "　" + "]");
			string removeSpace = rep_n1.Replace(_renameInput.value, string.Empty);
			// The length is taken before newlines are stripped, so a newline counts toward the
			// 10-character limit.
			inputLength = _renameInput.value.Length;

			// The button is turned on only if the text has a non-space character, is at most 10
			// characters long and differs from the starting name. For example, all spaces turns it
			// off, and so do 11 characters.
			if(removeSpace.Length > 0 && inputLength <= LIMIT_INPUT_LENGTH && _renameInput.value != _prevName)
			{
				if(CallbackOnOffButton != null){
					CallbackOnOffButton(true);
				}
			}else{
				if(CallbackOnOffButton != null){
					CallbackOnOffButton(false);
				}
			}

			Regex rep_n2 = new Regex("\n");
			_renameInput.value = rep_n2.Replace(_renameInput.value, string.Empty);
		}

		public void OnChangeText()
		{
			// Skips the check when no root popup is set, when that popup is inactive, or while the
			// input is still being edited.
			if(_rootPopup == null){
				return;
			}

			// Popupが非アクティブだったら処理を抜ける
			if(!_rootPopup.gameObject.activeSelf){
				return;
			}
			// 編集中だったら処理を抜ける
			if(_renameInput.isSelected){
				return;
			}

			CheckText();
		}

		public void SetTitle(string str)
		{
			_titleLabel.text = str;
		}

		public void DefaultInput(string text)
		{
			_renameInput.value = text;
			_prevName = text;
		}

		/// <summary>
		/// Cuts the text to its first 10 characters and then re-runs the check, so the button state
		/// matches the shortened text.
		/// </summary>
		public void SetLimitStringValue()
		{
			_renameInput.value = Cute.Utility.ConvertInputText(_renameInput.value);

			if( _renameInput.value.Length > LIMIT_INPUT_LENGTH ){
				_renameInput.value = _renameInput.value.Substring( 0 , LIMIT_INPUT_LENGTH );
			}
			CheckText();
		}

	}
}
