/*
 * Sets a label's text from a master string chosen by category and index, formatting it with
 * arguments when _args is set. Each failed step returns false and leaves the component enabled.
 * Success applies the text format and then disables this component.
 */
using UnityEngine;

namespace Stage
{
	public class MasterStringLabelSetting : SystemTextLabelSetting
	{
		[SerializeField]
		private MasterString.eCategory	_masterStringCategory;

		[SerializeField]
		private int						_masterStringIndex;

		public override bool UpdateText()
		{
			// クラスが居なかったら帰る
			if (SingletonMonoBehaviour<MasterDataManager>.IsInstanceEmpty())
			{
				return false;
			}

			// 文字群
			string text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(_masterStringCategory, _masterStringIndex);

			// 0文字
			if (text == string.Empty)
			{
				return false;
			}

			// label が無ければ取得
			if (_label == null)
			{
				_label		= GetComponent<UILabel>();
			}
			if (_label == null)
			{
				return false;
			}

			// 引数がなければ
			if (_args == null)
			{
				_label.text	= text;
			}

			// あるなら
			else
			{
				_label.text = string.Format(text, args);
			}

			SetTextFormat ();
			this.enabled = false;

			// 成功
			return true;
		}
	}
}
