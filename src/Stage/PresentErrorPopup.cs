/*
 * Shows a close-only error popup with a title and message, and when it is closed, rebuilds the
 * present list passed to SetUp.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// エラーウィンドウ.
	/// </summary>
	public class PresentErrorPopup : MonoBehaviour
	{
		private const float POPUP_HEIGHT	= 350f;
		
		[SerializeField]
		private Popup _popup;
		
		[SerializeField]
		private UILabel _labelTitle;
		
		[SerializeField]
		private UILabel _labelComment;
		
		private PresentList _presentList;

		public void SetUp( string title, string comment, PresentList presentList )
		{
			// リストを保持する
			_presentList = presentList;

			_popup.height		= POPUP_HEIGHT;
			_popup.buttonType	= Popup.eButtonType.CLOSE;

			// The callback is bound by method name, so renaming OnClosePopup silently breaks the
			// close button.
			EventDelegate func	= new EventDelegate(this, "OnClosePopup");
			_popup.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, func);

			_labelTitle.text	= title;
			_labelComment.text	= comment;

			_popup.Open();
		}

		/// <summary>
		/// 閉じる コールバック.
		/// </summary>
		void OnClosePopup()
		{
			// SetUp must run first, or _presentList is null and this call throws.
			_popup.Close();

			// プレゼントのリストを作り直しておく
			_presentList.ResetPresentData();
		}

	}
}
