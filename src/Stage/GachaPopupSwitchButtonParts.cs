/*
 * A single tab of the switch bar: it shows one caption on both its on and off labels, toggles its
 * on-image to mark the highlighted state, and reports its stored tag to the owning
 * GachaPopupSwitchButton when pressed.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// アイドル確率分布詳細ボタンスイッチ・部品
	/// </summary>
	public class GachaPopupSwitchButtonParts : MonoBehaviour
	{
		/// <summary>
		/// タグをセットする
		/// </summary>
		public void SetTag(int tag) {
			_tag = tag;
		}

		/// <summary>
		/// 文言をセットする
		/// </summary>
		public void SetText(string text) {
			_textOff.text = text;
			_textOn.text  = text;
		}

		/// <summary>
		/// ON/OFF状態をセットする
		/// </summary>
		public void SetState(bool isActive) {
			// Only the on-image is toggled; nothing else in this part changes with the state.
			_onImage.gameObject.SetActive(isActive);
		}

		/// <summary>
		/// ボタン押された
		/// </summary>
		private void OnClick() {
			_switchButton.OnClick(_tag);
		}

		// ------------------------------------------------
		// member
		// ------------------------------------------------
		[SerializeField] private GachaPopupSwitchButton _switchButton = null;
		[SerializeField] private UISprite _onImage = null;
		[SerializeField] private UILabel _textOn = null;
		[SerializeField] private UILabel _textOff = null;
		/// <summary>
		/// Stays 0, the value of eDispType.Idol, until SetTag runs.
		/// </summary>
		private int _tag = 0;
	}
}
