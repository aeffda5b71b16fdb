/*
 * Fills a sibling UILabel from master data's static text, looked up by _systemTextTextId,
 * formatted with optional args and then styled by _textPattern. Update calls UpdateText every
 * frame until it succeeds. Success disables the component, which stops Update, and a failed
 * SetText or SetArgs re-enables it so the retries resume. UpdateText is virtual and _label and
 * _args are protected, so subclasses can change how the text is produced.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// LabelからSystemTextIDで文字を作る
	/// </summary>
	public class SystemTextLabelSetting : MonoBehaviour, ISystemTextLabel
	{
		[SerializeField]
		private string _systemTextTextId = "Sys0001";

		[SerializeField] private TextDefine.eTextPattern _textPattern;

		protected object[] _args;

		/// <summary>
		/// Fetched from the same GameObject on the first lookup that finds text, then cached.
		/// </summary>
		protected UILabel _label = null;

		public string systemTextTextId
		{
			get { return _systemTextTextId; }
			private set { _systemTextTextId = value; }
		}

		public object[] args
		{
			get { return _args; }
			private set { _args = value; }
		}

		private void Update()
		{
			UpdateText();
		}


		/// <summary>
		/// Keeps the current id and only replaces the format arguments.
		/// </summary>
		public void SetArgs( object[] args )
		{
			bool isSuccess = SetText(systemTextTextId, args);

			if (isSuccess == false)
			{
				enabled = true;
				SetTextFormat();
			}


		}

		/// <summary>
		/// 設定したテキストIDの更新
		/// </summary>
		/// <param name="systemTextTextId"></param>
		/// <param name="args"></param>
		public bool SetText(string systemTextTextId, object[] args = null)
		{
			this.systemTextTextId = systemTextTextId;
			
			this.args = args;

			bool isSuccess = UpdateText();

			if (isSuccess == false)
			{
				// The component is re-enabled so Update keeps retrying. The pattern style is
				// applied straight away, even though the text is not set yet.
				enabled = true;
				SetTextFormat();
			}

			return isSuccess;
		}

		/// <summary>
		/// Returns false and leaves the label unchanged when master data is not loaded, the id
		/// gives an empty string, or no UILabel is on this GameObject. Example: text "{0}/{1}" with
		/// args {3, 10} shows "3/10".
		/// </summary>
		public virtual bool UpdateText()
		{
			if (MasterDataManager.IsInstanceEmpty() == true)
			{
				return false;
			}

			string text = MasterDataManager.instance.GetStaticTextUnsafeFromString(systemTextTextId);

			if (text == string.Empty)
			{
				return false;
			}

			if (_label == null)
			{
				_label = GetComponent<UILabel>();
				if (_label == null)
				{
					return false;
				}
			}

			if (_args == null)
			{
				_label.text = text;
			}
			else
			{
				_label.text = string.Format(text, args);
			}

			SetTextFormat();
			enabled = false;

			return true;
		}

		/// <summary>
		/// Maps each pattern to a font size, colour and text type; for example, Red_Button_M gives
		/// size 28, white, in the pink button style. Patterns not listed, including the default,
		/// leave the label's style unchanged.
		/// </summary>
		public void SetTextFormat()
		{
			switch(_textPattern)
			{
				case TextDefine.eTextPattern.White_Button_S:
				case TextDefine.eTextPattern.Sort_Button_White:
					NGUISurpport.SetTextFormat(_label, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
					break;
				case TextDefine.eTextPattern.White_Button_M:
				case TextDefine.eTextPattern.White_Button_L:
					NGUISurpport.SetTextFormat(_label, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
					break;
				case TextDefine.eTextPattern.Red_Button_S:
				case TextDefine.eTextPattern.Sort_Button_Red:
					NGUISurpport.SetTextFormat(_label, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
					break;
				case TextDefine.eTextPattern.Red_Button_M:
				case TextDefine.eTextPattern.Red_Button_L:
					NGUISurpport.SetTextFormat(_label, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
					break;
				case TextDefine.eTextPattern.White_Star:
					NGUISurpport.SetTextFormat(_label, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
					break;
				case TextDefine.eTextPattern.White_Frame_Title:
					NGUISurpport.SetTextFormat(_label, TextDefine.eFontSize.Size_24, TextDefine.eFontColor.Black, TextDefine.eTextType.Title);
					break;
				case TextDefine.eTextPattern.White_Frame_Explain:
					NGUISurpport.SetTextFormat(_label, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal);
					break;
				case TextDefine.eTextPattern.Black_Frame_Title:
					NGUISurpport.SetTextFormat(_label, TextDefine.eFontSize.Size_24, TextDefine.eFontColor.White, TextDefine.eTextType.Title);
					break;
				case TextDefine.eTextPattern.Black_Frame_Explain:
					NGUISurpport.SetTextFormat(_label, TextDefine.eFontSize.Size_20, TextDefine.eFontColor.White, TextDefine.eTextType.Black_Frame_Explain);
					break;
				case TextDefine.eTextPattern.Tutorial_Frame:
					NGUISurpport.SetTextFormat(_label, TextDefine.eFontSize.Size_24, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal);
					break;
				default:
					break;
			}
		}
	}
}
