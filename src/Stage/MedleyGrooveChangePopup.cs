/*
 * Wraps a generic OK/Cancel Popup prefab around this object's content to confirm a medley groove
 * change. Awake instantiates the popup, wires its buttons, moves the content into it and hides it,
 * and Start fills the caution text. Callers then fill labels with SetText and open the popup with
 * Show, passing the action to run on OK. Cancel closes the popup, while OK only runs the stored
 * action and leaves closing to that action.
 */
using UnityEngine;
using System;

namespace Stage
{
	// Groove Change PopupDialog
	public class MedleyGrooveChangePopup : MonoBehaviour
	{
		/// <summary>
		/// Indices into _arrLabel; Max gives the array length and is not itself a label.
		/// </summary>
		public enum eLabel{			// Members
			Content ,
			NeedMoney,
			BeforMoney,
			AfterMoney,
			Max
		};
		private const int INDEX_STRING_EXPLAIN		= 66;	// MasterString.Event_Medley Based
		private const int INDEX_FORMAT_POPUP_CONTENT	= 67;	// MasterString.Event_Medley Based
		private const float POPUP_HEIGHT = 390f;

		// - - - - - - - - - -
		[SerializeField] private UnityEngine.GameObject	_objContents;			// コンテンツ全体
		[SerializeField] private UnityEngine.GameObject _prefabPopup;
		/// <summary>
		/// Sized to eLabel.Max so each member indexes one label; SetText skips an unassigned slot.
		/// </summary>
		[SerializeField] private UILabel[]				_arrLabel = new UILabel[(int)eLabel.Max];	// 本文
		[SerializeField] private UILabel				_lbCaution;

		private Popup				_popup;

		private System.Action		_fnCallbackOK;

		//=============================================================
		public bool isClosed{ get { return !_popup.IsCanClose (); } }

		//--------------------------------------------------------------
		void Awake()
		{
			// Popup ダイアログ生成
			GameObject	goPopup			= NGUITools.AddChild( gameObject, _prefabPopup );
			_popup						= goPopup.GetComponent<Popup>();
			_popup.height				= POPUP_HEIGHT;
			_popup.buttonType			= Popup.eButtonType.OK_CANCEL;
			// The SECOND button carries the OK action and the FIRST button carries cancel.
			_popup.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, new EventDelegate( this, "OnClickOK" ) );
			_popup.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, new EventDelegate( this, "OnClickCancel" ) );

			_popup.AddChild( _objContents.gameObject, 0.0f, 0.0f );
			// Stays hidden until Show(true) opens it.
			_popup.gameObject.SetActive (false);			// ★はじめは非表示にしておく
		}

		// Use this for initialization
		void Start ()
		{
			// 注意文言
			if (_lbCaution != null ) {
				_lbCaution.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(
					MasterString.eCategory.EventMedley, INDEX_STRING_EXPLAIN);
			}
		}
		
		//--------------------------------------------------------------
		public void SetText( eLabel idxLabel, string text )
		{
			if (_arrLabel [(int)idxLabel] != null) {
				UILabel			lbLabel			= _arrLabel [(int)idxLabel];

				switch (idxLabel) {
				case eLabel.Content:
					// セッティング文字列の挿入
					string		strFormat		= SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(
						MasterString.eCategory.EventMedley, INDEX_FORMAT_POPUP_CONTENT);

					// The caller's text is inserted into the master-string format as argument {0};
					// the other labels take the text unchanged.
					lbLabel.text = string.Format( strFormat, text );
					break;
				default:
					// その他はそのまま
					lbLabel.text = text;
					break;
				}
			}
		}

		//--------------------------------------------------------------
		public void Show( bool bSwitch, System.Action fnCallback = null )
		{
			if (_popup != null) {
				if (bSwitch == true ) {
					_popup.Open();
					// The callback is stored only on open, so each opening replaces the previous
					// OK action, even with null.
					_fnCallbackOK = fnCallback;
				} else {
					_popup.Close();
				}
			}
		}

		//--------------------------------------------------------------
		//ボタンイベント：登録後再利用 OK
		public void OnClickOK()
		{
			// Does not close the popup; the stored callback must do that if it is needed.
			if (_fnCallbackOK != null) {
				_fnCallbackOK();
			}
		}
		//--------------------------------------------------------------
		//ボタンイベント：登録後再利用 Cancel
		public void OnClickCancel()
		{
			Show( false, null );
		}

	}
}
