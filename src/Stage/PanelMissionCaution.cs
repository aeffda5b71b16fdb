/*
 * Builds a caution popup with an OK button at startup and moves the _contents object inside it,
 * while Show, Hide and IsActive pass through to it and do nothing when it is missing.
 */
using UnityEngine;

namespace Stage
{
	public class PanelMissionCaution : MonoBehaviour
	{
		const float POPUP_HEIGHT = 450f;
		const float CONTENT_OFFSET_X = -45.0f;
		const float CONTENT_OFFSET_Y = 24.0f;

		[SerializeField] private GameObject _prefabPopup = null;
		private Popup _popup;

		[SerializeField] private GameObject _contents = null;

		void Awake()
		{
			// Popup作る
			var popup_go = NGUITools.AddChild( this.gameObject, _prefabPopup ) as GameObject;
			_popup = popup_go.GetComponent<Popup>();
			_popup.height = POPUP_HEIGHT;
			_popup.buttonType = Popup.eButtonType.OK;
			// The OK button is bound by method name, so renaming OnClickOK breaks the binding.
			_popup.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, new EventDelegate( this, "OnClickOK" ) );
			_popup.AddChild( _contents.gameObject, 0, 0 );
			_contents.transform.localPosition = new Vector3( CONTENT_OFFSET_X, CONTENT_OFFSET_Y );

			popup_go.SetActive( false );
		}

		public void Show()
		{
			if( _popup )
			{
				_popup.Open();
			}
		}

		public void Hide()
		{
			if( _popup )
			{
				_popup.Close();
			}
		}

		public bool IsActive()
		{
			if( _popup )
			{
				return _popup.IsActive();
			}
			return false;
		}

		public void OnClickOK()
		{
			Hide();
		}
	}

}
