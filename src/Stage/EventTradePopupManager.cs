/*
 * Builds the trade screen's popups on demand and opens them by kind. Each Create method
 * instantiates a no-title frame under one parent, places a content prefab inside it, initialises
 * the content and wires the frame's buttons. Open shows the frame for the requested kind and
 * records it as the active popup, which ClosePopup and IsPopupOpen then consult. The content
 * components are exposed through read-only properties, so callers can fill them before calling
 * Open.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// Owns one item-info popup, one idol-detail popup and the exchange confirm and result popups,
	/// each a no-title frame wrapping a content prefab; Open only works after the matching Create
	/// method has run.
	/// </summary>
	public class EventTradePopupManager : MonoBehaviour
	{
		public enum ePopupType
		{
			RoomItemInfo,
			IdleInfo,
			Confirm,
			Result,
		}

		// ページのアイテム情報揃えが 600 なので合わせます
		const int IDLE_DETAIL_POPUP_HEIGHT = 600;

		[SerializeField]
		GameObject					_popupsParent;
		[SerializeField]
		GameObject					_prefabNoTitlePopup;
		/** アイテム効果説明ポップアップ
		 */
		[SerializeField]
		GameObject					_prefabPopupRoomItemInfo;
		/** アイドル情報ポップアップ
		 */
		[SerializeField]
		GameObject					_prefabPopupIdleInfo;
		/** The exchange confirmation and the exchange result
		 */
		[SerializeField]
		GameObject					_prefabPopupConfirm;
		[SerializeField]
		GameObject					_prefabPopupResult;

		// アイテム情報ポップアップ
		Popup						_popupRoomItemInfo;
		RoomPopupInfo				_roomItemInfo;
		// アイドル情報ポップアップ
		Popup						_popupIdleInfo;
		MemberPopupIdolDetail		_idleInfo;
		Popup						_popupConfirm;
		EventExchangeConfirmPopup	_confirm;
		Popup						_popupResult;
		EventExchangeResultPopup	_result;

		/// <summary>
		/// The last popup passed to Open. It stays set after that popup closes, so ClosePopup and
		/// IsPopupOpen also check IsActive.
		/// </summary>
		Popup						_activePopup;

		/// <summary>
		/// Supplied by CreatePopupIdleInfo and used only when the idol popup closes.
		/// </summary>
		WrapScrollManager			_scrollManager;

		public RoomPopupInfo roomItemInfo	{ get{ return _roomItemInfo; } }
		public MemberPopupIdolDetail idleInfo	{	get	{	return _idleInfo;	}	}
		public EventExchangeConfirmPopup confirm	{ get{ return _confirm; } }
		public EventExchangeResultPopup result	{ get{ return _result; } }

		/** ポップアップを開く
		 */
		public void Open( ePopupType popupType )
		{
			switch( popupType ){
			case ePopupType.RoomItemInfo:
				// ポップアップの高さを個々に合わせる
				_popupRoomItemInfo.height = _roomItemInfo.popupHeight;
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Tap_Long, false );
				_popupRoomItemInfo.Open();
				_activePopup = _popupRoomItemInfo;
				break;
			case ePopupType.IdleInfo:
				// Both callbacks are registered on each open. The right panel is hidden before
				// Open and shown only once opening completes. On closing, a playing voice is
				// stopped and, if the scroll view is enabled by default, scrolling is turned back
				// on and pulled back within bounds.
				_popupIdleInfo.SetCallbackFuncAfterOpningPopup( ()=>{
					_idleInfo.VisibleRightPanel( true );
				} );
				_popupIdleInfo.SetCallbackFuncAfterClosingPopup( ()=>{
					if( _idleInfo.playVoiceFlag ){
						SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
					}
					if( _scrollManager.defaultEnabledScrollView ){
						_scrollManager.enabledScrollView = true;
						StageUtil.RestrictWithinBounds( _scrollManager.GetScrollView() );
					}
				} );
				// 先に非表示にする
				_idleInfo.VisibleRightPanel( false );
				_popupIdleInfo.Open();
				_activePopup = _popupIdleInfo;
				break;
			case ePopupType.Confirm:
				_popupConfirm.Open();
				_activePopup = _popupConfirm;
				break;
			case ePopupType.Result:
				_popupResult.Open();
				_activePopup = _popupResult;
				break;
			}
		}

		/** アイテム情報用ポップアップを作る
		 */
		public void CreatePopupRoomItemInfo()
		{
			// The first button closes this frame through OnPushCloseButton, which receives the
			// frame itself as the delegate parameter.
			_popupRoomItemInfo = CreateInnerPopupNoTitleL<RoomPopupInfo>( out _roomItemInfo, _prefabPopupRoomItemInfo, Popup.eButtonType.CLOSE );
			_roomItemInfo.Init();
			EventDelegate event_delegate = new EventDelegate( this, "OnPushCloseButton" );
			event_delegate.parameters[0].value = _popupRoomItemInfo;
			_popupRoomItemInfo.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, event_delegate );
		}

		/** アイドル情報用ポップアップを作る
		 */
		public void CreatePopupIdleInfo( WrapScrollManager scrollManager )
		{
			_popupIdleInfo = CreateInnerPopupNoTitleL<MemberPopupIdolDetail>( out _idleInfo, _prefabPopupIdleInfo, Popup.eButtonType.CLOSE );
			// This fixed height replaces the frame's default, and Open does not recompute it for
			// this popup.
			_popupIdleInfo.height = IDLE_DETAIL_POPUP_HEIGHT;
			_idleInfo.CreateDetailFrame( null, GameDefine.eLeaderSkillDisplay.Normal );
			EventDelegate event_delegate = new EventDelegate( this, "OnPushCloseButton" );
			event_delegate.parameters[0].value = _popupIdleInfo;
			_popupIdleInfo.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, event_delegate );

			_scrollManager = scrollManager;
		}

		/** Makes the exchange confirmation: its first button closes it, its second (trade) calls
		 *  tradeCallback.
		 */
		public void CreatePopupConfirm( WorkEventData.EventType eventType, EventDelegate tradeCallback )
		{
			// guess: the trade and cancel pair, as the shop's exchange confirmation has.
			_popupConfirm = CreateInnerPopupNoTitleL<EventExchangeConfirmPopup>( out _confirm, _prefabPopupConfirm, Popup.eButtonType.TRADE_CANCEL );
			// Init picks the event's currency sprites and title, so the event type is fixed when
			// the popup is created.
			_confirm.Init( eventType );
			EventDelegate event_delegate = new EventDelegate( this, "OnPushCloseButton" );
			event_delegate.parameters[0].value = _popupConfirm;
			_popupConfirm.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, event_delegate );
			_popupConfirm.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, tradeCallback );
		}

		/** Makes the exchange result
		 */
		public void CreatePopupResult()
		{
			// guess: an OK button, as the shop's exchange result has.
			_popupResult = CreateInnerPopupNoTitleL<EventExchangeResultPopup>( out _result, _prefabPopupResult, Popup.eButtonType.OK );
			_result.Init();
			EventDelegate event_delegate = new EventDelegate( this, "OnPushCloseButton" );
			event_delegate.parameters[0].value = _popupResult;
			_popupResult.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, event_delegate );
		}

		/** クローズボタンのコールバック関数
		 */
		void OnPushCloseButton( Popup popup )
		{
			popup.Close();
		}

		/** ポップアップ内にポップアップをセットします。
		 *  ポップアップには中身だけ
		 */
		Popup CreateInnerPopupNoTitleL<T>( out T innnerPopup, GameObject prefabPopup, Popup.eButtonType buttonType )
		{
			// The frame gets its button type before the content is added. The content is
			// instantiated without a parent, activated, and handed to the frame's AddChild with
			// zero offsets.
			GameObject popup = NGUITools.AddChild( _popupsParent.gameObject, _prefabNoTitlePopup );
			Popup popup_object = popup.GetComponent<Popup>();
			popup_object.buttonType = buttonType;

			GameObject popup_object_inner = GameObject.Instantiate( prefabPopup );
			popup_object_inner.SetActive( true );
			popup_object_inner.transform.localPosition = Vector3.zero;
			popup_object.AddChild( popup_object_inner, 0f, 0f );

			// The content prefab must carry a T component; each Create method uses the result
			// immediately.
			innnerPopup = popup_object_inner.GetComponent<T>();
			return popup_object;

		} // CreateInnerPopupNoTitleL()

		/** ポップアップを閉じる
		 */
		public void ClosePopup()
		{
			if( _activePopup == null ){
				return;
			}
			// Closes only a popup that is still active, so a second call, or a call after the user
			// has already closed it, does nothing.
			if( _activePopup.IsActive() ){
				_activePopup.Close();
			}
		}

		/** ポップアップが開いているか？
		 */
		public bool IsPopupOpen()
		{
			if( _activePopup == null ){
				return false;
			}

			return _activePopup.IsActive();
		}
	}
}
