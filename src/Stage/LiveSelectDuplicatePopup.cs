/*
 * Sets a popup's title and explanation labels from two static text ids. It also holds a public
 * _finishLoad callback that the private FinishLoad forwards to.
 */
using UnityEngine;

namespace Stage
{
	public class LiveSelectDuplicatePopup : MonoBehaviour
	{
		#region Define

		public delegate void OnEventCallback ();

		// 追加文言
		private const StaticText.TextId STATIC_TEXT_POPUP_TITLE = StaticText.TextId.Idle0136;
		private const StaticText.TextId STATIC_TEXT_POPUP_EXPLAIN = StaticText.TextId.Idle0137;

		#endregion Define

		#region Field

		[SerializeField] private UILabel _titleText;
		[SerializeField] private UILabel _explainText;

		public OnEventCallback _finishLoad;

		#endregion Field

		#region Public Method

		public void Init()
		{
			_titleText.text   = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_POPUP_TITLE);
			_explainText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_POPUP_EXPLAIN);
		}
		
		#endregion Public Method

		#region Private Method

		private void FinishLoad()
		{
			// The null check lets FinishLoad run without a subscriber.
			if (_finishLoad != null)
				_finishLoad();
		}

		#endregion Private Method
	}
}
