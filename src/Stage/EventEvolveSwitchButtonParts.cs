/*
 * Forwards a press on this tab to the parent switch button along with its tag, and shows or hides
 * its "on" image on request.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 覚醒前後で表示内容を切り替えるスイッチボタンの子
	/// </summary>
	public class EventEvolveSwitchButtonParts : MonoBehaviour
	{
		[SerializeField]
		private EventEvolveSwitchButton _switchButton;

		[SerializeField]
		private UISprite _onImage;

		private int _tag;

		public void SetTag(int tag)
		{
			_tag = tag;
		}

		public void SetState(bool isActive)
		{
			_onImage.gameObject.SetActive(isActive);
		}

		void OnPress (bool isPress)
		{
			// Only the press-down fires the click; the release is ignored.
			if (isPress)
			{
				_switchButton.OnClick(_tag);
			}
		}
	}
}
