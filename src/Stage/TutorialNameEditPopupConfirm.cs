using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 名前変更の確認ポップアップ
	/// </summary>
	public class TutorialNameEditPopupConfirm : MonoBehaviour
	{
		[SerializeField]
		private UILabel _text;

		/// <summary>
		/// メッセージをセット
		/// </summary>
		public void SetText(string name)
		{
			// The entered name is shown on its own line above the confirmation question.
			_text.text = name + "\nでよろしいですか？";
		}

		/// <summary>
		/// メッセージをセット
		/// </summary>
		public void SetWarning()
		{
			// Shown instead of the name when the entered name is not usable.
			_text.text = "プロデューサー名を入力してください";
		}
	}
}
