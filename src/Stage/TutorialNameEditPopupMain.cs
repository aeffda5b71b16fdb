/*
 * Checks the producer name typed into a popup field and reports through CallbackCharacterCheck
 * whether it is usable: it needs at least one character besides half-width and full-width spaces,
 * and no more than 10 characters in all. The check runs when the field loses focus, detected by
 * polling in Update, and on submit, which first cuts the text to 10 characters. GetInputText
 * returns the text cut the same way.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace Stage
{
	/// <summary>チュートリアルの名前入力ポップアップ</summary>
	public class TutorialNameEditPopupMain : MonoBehaviour
	{
		/// <summary>
		/// 文字チェック判定後のコールバック
		/// </summary>
		public delegate void CallbackCharacterCheckFunc(bool flag);

		/// <summary>
		/// Called with the result of each check; skipped when null.
		/// </summary>
		public CallbackCharacterCheckFunc CallbackCharacterCheck;

		/// <summary>UIインプット</summary>
		[SerializeField]
		private UIInput _input;

		private int _inputNum;
		/// <summary>
		/// Makes Update run the check once per loss of focus rather than every frame.
		/// </summary>
		private bool isChecked;
		private Popup _rootPopup;

		public Popup rootPopup
		{
			get { return _rootPopup; }
			set { _rootPopup = value; }
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Start()
		{
			_input.keyboardType = UIInput.KeyboardType.Default;
			// The field accepts up to 20 characters, but a name longer than 10 fails the check and
			// is cut to 10 on submit or read.
			_input.validation = UIInput.Validation.None;
			// 文字数制限を設定
			_input.characterLimit = 20;
		}

		/// <summary>更新</summary>
		private void Update()
		{
			if (!_input.isSelected && !isChecked)
			{
				OnInputChange();
				isChecked = true;
			}
			if (_input.isSelected && isChecked)
			{
				isChecked = false;
			}
		}

		/// <summary>入力した文字列を返す</summary>
		public string GetInputText()
		{
			_input.value = Cute.Utility.ConvertInputText(_input.value);
			if (_input.value.Length > 10)
			{
				_input.value = _input.value.Substring(0, 10);
			}
			return _input.value;
		}

		/// <summary>
		/// 文字の色々を設定
		/// </summary>
		private void CheckText()
		{
			_input.value = Cute.Utility.ConvertInputText(_input.value);

			// 入力チェック
			Regex spaceRegex = new Regex("[ \u3000]");
			string withoutSpace = spaceRegex.Replace(_input.value, string.Empty);
			// Length is taken before newlines are removed below, so a newline counts toward the
			// 10.
			_inputNum = _input.value.Length;
			// Three full-width spaces leave withoutSpace empty and report false; 11 characters
			// report false even with text.
			if (withoutSpace.Length > 0 && _inputNum <= 10)
			{
				if (CallbackCharacterCheck != null)
				{
					CallbackCharacterCheck(true);
				}
			}
			else if (CallbackCharacterCheck != null)
			{
				CallbackCharacterCheck(false);
			}

			// 削げる文字を削除
			Regex newLineRegex = new Regex("\n");
			_input.value = newLineRegex.Replace(_input.value, string.Empty);
		}

		/// <summary>
		/// 名前が入力されたタイミングでよばれる
		/// </summary>
		public void OnInputChange()
		{
			if (_rootPopup == null)
			{
				return;
			}
			if (!_rootPopup.gameObject.activeSelf)
			{
				return;
			}
			if (_input.isSelected)
			{
				return;
			}
			CheckText();
		}

		/// <summary>
		/// 入力確定時に文字を制御
		/// </summary>
		public void OnInputSubmit()
		{
			_input.value = Cute.Utility.ConvertInputText(_input.value);
			if (_input.value.Length > 10)
			{
				_input.value = _input.value.Substring(0, 10);
			}
			CheckText();
		}
	}
}
