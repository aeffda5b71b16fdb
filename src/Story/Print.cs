using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using Stage;

namespace Story
{
	namespace Command
	{
		/// <summary>
		/// Shows a line: arguments are the speaker's name and the text. The name is shown at once
		/// and the text one character a frame; the command completes when the whole text is
		/// shown, by typing or by a touch.
		/// </summary>
		public class Print : Base
		{
			protected bool _isDouble;		// Doubleの時は二つ目のラベルを消さない

			private Regex _deleteDoubleQuotation;
			private string _text;
			private int _typeCount;
			private bool _isTypeWriting;
			private Coroutine _typeWriteCoroutine;

			public Print()
			{

			}

			public bool isTypeWriting
			{
				get { return _isTypeWriting; }
			}


			public override void ExecCommand()
			{
				Manager manager = Manager.Instance;

				if (!_isDouble)
				{
					manager.SetDoubleLabelVisible(false);
				}
				manager.SetTextFrameVisible(true);

				manager.GetNameLabel().text = ReplaceText(_args[0]);

				_text = StageUtil.ReplaceNewLine(ReplaceText(_args[1]));
				_typeCount = 0;
				_isTypeWriting = true;
				SetLineText(string.Empty);

				_typeWriteCoroutine = manager.storyScene.StartCoroutine(TypeWrite());
			}


			/// <summary>
			/// Shows the whole text at once and completes.
			/// </summary>
			public void SkipTypeWrite()
			{
				StopTypeWrite();
				SetLineText(_text);

				OnCompleteCommand();
			}


			/// <summary>
			/// Stops typing without completing, for when the story leaves this line.
			/// </summary>
			public void StopTypeWrite()
			{
				if (_isTypeWriting)
				{
					Manager.Instance.storyScene.StopCoroutine(_typeWriteCoroutine);
					_isTypeWriting = false;
				}
			}


			private IEnumerator TypeWrite()
			{
				while (_typeCount < _text.Length)
				{
					// A markup tag such as [ff0000] goes in whole, so each frame adds one character
					// that is seen.
					while (_typeCount < _text.Length && _text[_typeCount] == '[')
					{
						int end = _text.IndexOf(']', _typeCount);
						if (end < 0)
						{
							break;
						}
						_typeCount = end + 1;
					}

					if (_typeCount < _text.Length)
					{
						_typeCount++;
					}

					SetLineText(_text.Substring(0, _typeCount));

					yield return null;
				}

				_isTypeWriting = false;

				OnCompleteCommand();
			}


			/// <summary>
			/// Writes the line's text, in the second label too for a Double line.
			/// </summary>
			private void SetLineText(string text)
			{
				Manager.Instance.GetTextLabel().text = text;
				if (_isDouble)
				{
					Manager.Instance.GetDoubleLabel().text = text;
				}
			}


			/// <summary>
			/// Takes off one pair of surrounding double quotes and puts the player's name in place
			/// of "{0}".
			/// </summary>
			private string ReplaceText(string text)
			{
				if (_deleteDoubleQuotation == null)
				{
					_deleteDoubleQuotation = new Regex("^\"(.*)\"$");
				}

				string userName = (string)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.userName;

				return _deleteDoubleQuotation.Replace(text, "$1").Replace("{0}", userName);
			}

		} //end class Print

	} //end namespace Command

} //end namespace Story
