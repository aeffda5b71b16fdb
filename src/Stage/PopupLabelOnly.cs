/*
 * Sets the text of one serialized label, which PopupWebView uses as a popup title.
 */
using UnityEngine;

namespace Stage
{
	public class PopupLabelOnly : MonoBehaviour
	{
		[SerializeField] private	UILabel				_textLabel;

		public void SetText(string str)
		{
			_textLabel.text = str;
		}
	}
}
