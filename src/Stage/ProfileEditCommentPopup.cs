/*
 * Runs a comment-editing popup. Start configures the input box. Each frame, Update watches for the
 * input losing focus and then runs one check. That check validates the text, strips newlines,
 * converts it and reports through CallbackOnOffButton whether confirming should be enabled.
 * Submitting converts and truncates the text before running the same check. OnChangeText runs the
 * check only when a root popup is set and active and the input is not selected.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class ProfileEditCommentPopup : PopupLabelOnly {

		[SerializeField]
		private UILabel _titleLabel;

		//コメント入力ボックス
		public StageUIInput	_commentInput;

		//// 入力最大文字
		public const int	LIMIT_INPUT_LENGTH_COMMENT = 60;
		public const int	INPUT_TRANSLATION_BUFFER_SIZE = LIMIT_INPUT_LENGTH_COMMENT;

		//入力ボックスの文字数
		//初期化
		private int inputLength = 0;

		public delegate void CallbackOnOffButtonFunc(bool flag);
		public CallbackOnOffButtonFunc CallbackOnOffButton = null;

		// 入力が選択されていない時の編集判断フラグ
		private bool isChecked = false;

		//ルートPopup

		private Popup _rootPopup;
		public Popup rootPopup { get { return _rootPopup; } set { _rootPopup = value; } }
		

		//ポップアップ初期化
		private void Start()
		{
			if(this._commentInput != null)
			{
				this._commentInput.keyboardType = UIInput.KeyboardType.Default;
				this._commentInput.validation   = UIInput.Validation.None;

				//入力制限
				this._commentInput.characterLimit = LIMIT_INPUT_LENGTH_COMMENT * 2;
			}
		}

		//更新
		private void Update()
		{
			// isChecked limits the check to once per loss of focus. While unselected, only the
			// first frame calls OnChangeText. Selecting the input again clears the flag so the
			// next deselection checks again.
			if (!_commentInput.isSelected)
			{
				if (isChecked == false)
				{
					OnChangeText();
					isChecked = true;
				}
			}

			if (_commentInput.isSelected)
			{
				if (isChecked == true)
				{
					isChecked = false;
				}
			}
		}

		//文字チェック
		private void CheckText()
		{

			// Half-width and full-width spaces are removed only to test whether any other
			// character exists; the input's own value is not changed by this step.
			System.Text.RegularExpressions.Regex space = new System.Text.RegularExpressions.Regex("[ 　]");
			var blankValue = space.Replace(this._commentInput.value, string.Empty);

			inputLength = _commentInput.value.Length;

			if (blankValue.Length > 0 &&
				inputLength <= LIMIT_INPUT_LENGTH_COMMENT &&
				(ObscuredString)_commentInput.value != SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.comment
				)
			{
				if (CallbackOnOffButton != null)
				{
					CallbackOnOffButton(true);
				}
			}
			else
			{
				if (CallbackOnOffButton != null)
				{
					CallbackOnOffButton(false);
				}
			}

			string text = _commentInput.value;

			// 改行を除外する
			var reg = new System.Text.RegularExpressions.Regex("\n");
			_commentInput.value = reg.Replace(text, string.Empty);

			// 改行が除外されていれば入力補足をなくす
			if( _commentInput.value != text ) {
				_commentInput.InactiveKeyboard();
			}

			// 強制変換(ここで変換することで、ターゲット言語で打っても変換される）
			_commentInput.value = Cute.Utility.ConvertInputText(_commentInput.value);
		}

		//OnChange
		public void OnChangeText()
		{
			if (_rootPopup == null)
			{
				return;
			}
			if (!_rootPopup.gameObject.activeSelf)
			{
				return;
			}
			if (_commentInput.isSelected)
			{
				return;
			}

			CheckText();
		}

		//タイトル設定
		public void SetTitle(string str)
		{
			_titleLabel.text = str;
		}

		//入力にデフォルトの文字列を設定
		public void DefaultInput(string text)
		{
			_commentInput.value = text;
		}


		//入力確定押下
		//UIInputボックス内で改行が押下
		public void OnSubmitInput()
		{
			// Conversion runs before the length cut. For example, 75 characters after conversion
			// become Substring(0, 60), so the following CheckText passes the length test.
			_commentInput.value = Cute.Utility.ConvertInputText(_commentInput.value);

			if (_commentInput.value.Length > ProfileEditCommentPopup.LIMIT_INPUT_LENGTH_COMMENT) {
				_commentInput.value = _commentInput.value.Substring( 0 , ProfileEditCommentPopup.LIMIT_INPUT_LENGTH_COMMENT );
			}

			CheckText();
		}
	}
}
