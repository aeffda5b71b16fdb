using UnityEngine;

namespace Stage
{
	/// <summary>
	/// チュートリアルの選択時のポップアップ
	/// </summary>
	public class TutorialIdolSelectPopup : MonoBehaviour
	{
		/// <summary>
		/// The footer text is shown in the idol select popup.
		/// </summary>
		[SerializeField]
		private UILabel _text;

		/// <summary>
		/// フッターのテキストを更新
		/// </summary>
		/// <param name="text">テキスト</param>
		public void SetText(string text)
		{
			_text.text = text;
		}
	}
}
