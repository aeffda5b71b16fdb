/*
 * Name input content for the profile rename popup. Start widens the input limit. Update watches
 * focus and calls OnChangeText once each time the field loses focus. CheckText then decides
 * whether a new name may be submitted and reports true or false through CallbackOnOffButton, which
 * ProfilePopupManager wires up together with rootPopup.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// プロフィールシーンのポップアップ：名前を変える
	/// </summary>
	public class ProfileRenamePopup : PopupLabelOnly
	{
		// 文字数制限
		public const int LIMIT_INPUT_LENGTH					= 10;
		/// <summary>
		/// Start sets the input limit to 10 + 10 = 20 characters; SetLimitStringValue trims the
		/// value back to LIMIT_INPUT_LENGTH.
		/// </summary>
		public const int INPUT_TRANSLATION_BUFFER_SIZE		= 10;
		
		// オブジェクト参照--------------------------------
		[SerializeField] private UILabel _titleLabel;
		public UIInput _renameInput;

		private int inputLength = 0;

		/// <summary>
		/// True once the current focus loss has been handled; cleared when the field is selected
		/// again, so the check runs once per edit.
		/// </summary>
		private bool isChecked = false;

		/// <summary>
		/// ボタンのオンオフを変えるコールバック関数の型
		/// </summary>
		public delegate void CallbackOnOffButtonFunc(bool flag);
		/// <summary>
		/// ボタンのオンオフを変えるコールバック
		/// </summary>
		public CallbackOnOffButtonFunc CallbackOnOffButton;

		private Popup _rootPopup;

		public Popup rootPopup
		{
			get { return _rootPopup; }
			set { _rootPopup = value; }
		}

		/// <summary>
		/// Unity
		/// </summary>
		void Start()
		{
			// プレイヤーが作る自由な名前
			if (_renameInput != null)
			{
				_renameInput.keyboardType = UIInput.KeyboardType.Default;
				_renameInput.validation = UIInput.Validation.None;

				// 日本語の場合、入力時変換の文字列が入るので、その分拡張する
				_renameInput.characterLimit = LIMIT_INPUT_LENGTH + INPUT_TRANSLATION_BUFFER_SIZE;
			}
		}

		/*名前ポップアップのText変更流れ。
		 * OnChangeText()は、フォーカスが離れて、SetLimitStringValueが動いたあとに来る。
		 * Update文でフォーカスが他にという条件が来たときにOnChangeText()を呼ぶ
		 */
		void Update()
		{
			// Example: the player taps out of the field while isChecked is false, so OnChangeText
			// runs and isChecked becomes true; it stays true until the field is selected again.
			if(!_renameInput.isSelected && isChecked == false)
			{
				OnChangeText();
				isChecked = true;
			}
			if(_renameInput.isSelected && isChecked==true)
			{
				isChecked = false;
			}
		}

		/// <summary>
		/// 文字制限、空白チェック
		/// </summary>
		void CheckText()
		{
			// nameの全角を半角に変換
			_renameInput.value = Cute.Utility.ConvertInputText(_renameInput.value);

			// 全角空白、半角空白
			Regex space = new Regex("[ 　]");
			// 空白を消す
			string temp = space.Replace(_renameInput.value, string.Empty);

			// 設定されてる文字数
			inputLength = _renameInput.value.Length;

			// Accepted only when something other than half- or full-width spaces remains, the
			// length is at most 10 and the value differs from the current name; for example, all
			// spaces or the unchanged name sends false.
			if (temp.Length > 0 && inputLength <= LIMIT_INPUT_LENGTH && _renameInput.value != SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.userName)
			{
				// コールバック関数が設定されていたら呼び出す
				if (CallbackOnOffButton != null)
				{
					// 引数flagは元々ボタンが押せる状態だったかどうか
					CallbackOnOffButton(true);
				}
			}
			else
			{
				if (CallbackOnOffButton != null)
				{
					// 引数flagは元々ボタンが押せる状態だったかどうか
					CallbackOnOffButton(false);
				}
			}

			// 改行を取る
			Regex rx = new Regex("\n");
			// Newlines are removed after the button decision, so inputLength above still counts
			// them.
			_renameInput.value = rx.Replace(_renameInput.value, string.Empty);
		}

		/// <summary>
		/// テキストが変更されたときのコールバック
		/// </summary>
		public void OnChangeText()
		{
			// Returns early until ProfilePopupManager sets rootPopup, and while that popup is
			// inactive.
			if(_rootPopup == null)
			{
				return;
			}

			if(!_rootPopup.gameObject.activeSelf)
			{
				return;
			}

			//フォーカス時に行う
			if (_renameInput.isSelected)
			{
				return;
			}

			// 変更完了時に行う
			CheckText();
		}

		/// <summary>
		/// タイトル設定
		/// </summary>
		/// <param name="str">設定テキスト</param>
		public void SetTitle(string str)
		{
			_titleLabel.text = str;
		}

		/// <summary>
		/// テキスト初期値の設定
		/// </summary>
		/// <param name="text">名前の初期値</param>
		public void DefaultInput(string text)
		{
			_renameInput.value = text;
		}

		/// <summary>
		/// 文字数調整
		/// </summary>
		public void SetLimitStringValue()
		{
			// 全角に変換
			_renameInput.value = Cute.Utility.ConvertInputText(_renameInput.value);
			// 制限文字数内に収める
			if (_renameInput.value.Length > LIMIT_INPUT_LENGTH)
			{
				// Example: a 13-character value keeps its first 10 characters, and CheckText then
				// re-evaluates the button.
				_renameInput.value = _renameInput.value.Substring(0, LIMIT_INPUT_LENGTH);
			}
			CheckText();
		}
	}
}
