/*
 * Comment entry popup that limits a friend comment to 40 characters and tells its owner, through
 * CallbackOnOffButton, whether the current text may be sent. Update watches the input's focus and
 * runs the text check once each time the field loses focus. OnSubmitInput truncates the text and
 * then runs the same check. CheckText enables the send button for 1 to 40 characters, strips line
 * breaks and normalizes the text with Cute.Utility.ConvertInputText.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace Stage
{
	public class FriendCommentPopup : FriendDataDisplay
	{
		public const int LIMIT_INPUT_LENGTH_FRIEND_COMMENT = 40;
		public const int INPUT_TRANSLATION_BUFFER_SIZE = 40;

		public delegate void CallbackOnOffButtonFunc(bool flag);
		public CallbackOnOffButtonFunc CallbackOnOffButton;

		public StageUIInput _commentInput;

		private int commentLength;
		private bool isChecked;

		Popup _rootPopup;
		public Popup rootPopup{
			set { _rootPopup = value; } 
			get { return _rootPopup; }
		}

		protected override void Start()
		{
			base.Start();

			if (_commentInput != null)
			{
				_commentInput.keyboardType = UIInput.KeyboardType.Default;
				_commentInput.validation = UIInput.Validation.None;
				// The field accepts 80 characters (40 + 40), which leaves room beyond the
				// 40-character comment limit while text is being typed; OnSubmitInput trims it
				// back to 40.
				_commentInput.characterLimit = LIMIT_INPUT_LENGTH_FRIEND_COMMENT + INPUT_TRANSLATION_BUFFER_SIZE;
			}
		}

		private void Update()
		{
			// isChecked makes the check run only once per loss of focus: it is set after the check
			// and cleared when the field is selected again.
			if(!_commentInput.isSelected && !isChecked){
				OnChangeText();
				isChecked = true;
			}

			if(_commentInput.isSelected && isChecked){
				isChecked = false;
			}
		}

		public void ClearComment()
		{
			_commentInput.value = null;
		}

		private void CheckText()
		{
			commentLength = _commentInput.value.Length;
			if(commentLength > 0 && commentLength <= LIMIT_INPUT_LENGTH_FRIEND_COMMENT){
				if (CallbackOnOffButton != null)
				{
					CallbackOnOffButton(true);
				}
			}else{
				if (CallbackOnOffButton != null)
				{
					CallbackOnOffButton(false);
				}				

			}

			//改行が入っているかチェック
			string str = _commentInput.value;

			Regex regex = new Regex("\n");

			//入力可能な文字列を更新して、入力途中の文字列を削除
            _commentInput.value = regex.Replace(str, string.Empty);

            if(_commentInput.value != str)
            {
                _commentInput.InactiveKeyboard();
            }
            _commentInput.value = Cute.Utility.ConvertInputText(_commentInput.value);
		}

		//--------------------------------------------------
		public void OnChangeText()
		{
			if(_rootPopup == null){
				return;
			}
			if(!_rootPopup.gameObject.activeSelf){
				return;
			}

			if(_commentInput.isSelected)
			{
				return;
			}

			CheckText();
		}

		public void OnSubmitInput()
		{
            _commentInput.value = Cute.Utility.ConvertInputText(_commentInput.value);
			if (_commentInput.value.Length > LIMIT_INPUT_LENGTH_FRIEND_COMMENT)
			{
                _commentInput.value = _commentInput.value.Substring(0, LIMIT_INPUT_LENGTH_FRIEND_COMMENT);
			}
			CheckText();
		}
	}
}
