/*
 * Opens one of the room screen's popups, chosen by type. A case takes one of the shared frames
 * (_popupTitleL, _popupTitleS, _popupTitleSSub, _popupNoTitleL or _popupNoTitleS), sets its height
 * and button layout, and fills it with a content component. That component is built from a prefab
 * the first time and only reactivated by slot index after that. Data reaches the content either at
 * once or through the frame's BEFORE_OPEN, AFTER_OPEN and AFTER_CLOSE callbacks, and button
 * handlers come from _popupButtonEventDelegateDatas keyed by popup type. The positional arg array
 * is unboxed with direct casts, so callers must pass the exact boxed types and enough entries for
 * the chosen case; most cases end with Open and an entry in _openPopupList.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Stage
{
	/// <summary>
	/// ルーム - UI : マネージャ
	/// </summary>
	public partial class RoomUIManager : SingletonMonoBehaviour<RoomUIManager>
	{
		/// <summary>
		/// ポップアップを開く
		/// </summary>
		public void OpenPopup( ePopupType popupType, params System.Object[] arg )
		{
			// InitPopup runs for the requested type before any frame is touched. When a case calls
			// OpenPopup again for another type (SOUND_BOOTH_TOP redirecting to SOUND_BOOTH_DETAIL,
			// or LEVELUP_SHORTENING_EX forwarding to LEVELUP_SHORTENING), InitPopup runs a second
			// time with the target type.
			InitPopup( popupType );
			RoomControllerBaseSingleton roomControllerBaseSingleton = RoomControllerBaseSingleton.instance;
			// The as cast gives null rather than throwing when the singleton is some other
			// subclass. Every case that calls into roomController, directly or from a callback
			// that runs later, needs the current controller to be a RoomController. The base-typed
			// variable is read only by BUY_SET_CONFIRM, for selectItemType.
			RoomController roomController = roomControllerBaseSingleton as RoomController;

			// Types that share a case body (such as BUY_SET_CONCLUDE and BUY_SET_REPEAT_CONCLUDE)
			// branch on popupType inside it. A type with no case here does nothing after
			// InitPopup.
			switch( popupType ) {
			//============================================================
			case ePopupType.STOREHOUSE:
				// STOREHOUSE puts the RoomPopupStorehouse content into slot 1 of the large titled
				// frame. GIVE_PRESENT reuses the same instance and slot and differs only in the
				// mode passed to Init, the quick path and its close handler.
				_popupTitleL.height = 590f;	// ポップアップの高さ設定
				_popupTitleL.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				// Lazy build: the first open instantiates the prefab and registers it under slot 1
				// with AddChild, and later opens only reactivate slot 1. The number passed to
				// AddChild and to SetActiveChild must be the same, or the reuse path shows the
				// wrong child.
				if ( _popupStorehouse == null ) {
					_popupStorehouse = CreateInnerDataOfPopup( _prefabPopupStorehouse ).GetComponent<RoomPopupStorehouse>();	// インナーデータ生成、コンポーネント取得
					_popupTitleL.AddChild( 1, _popupStorehouse.gameObject );	// 子の追加
					_popupStorehouse.Init( RoomPopupStorehouse.ePopupType.STOREHOUSE );
				} else {
					// Init runs on both branches, so the STOREHOUSE mode is applied again on every
					// open. This matters because GIVE_PRESENT initialises this same component with
					// GIVEPRESENTWAREHOUSE.
					_popupStorehouse.Init( RoomPopupStorehouse.ePopupType.STOREHOUSE );
					_popupTitleL.SetActiveChild( 1, true );
				}

				// arg[0] is an optional boxed int flag. OpenPopup(STOREHOUSE) and
				// OpenPopup(STOREHOUSE, 1) take the animated path, and OpenPopup(STOREHOUSE, 0)
				// takes the quick path. A boxed bool or long here throws InvalidCastException,
				// because unboxing needs the exact type.
				bool isOpenCloseAnime = true;
				if( 0 < arg.Length ) {
					isOpenCloseAnime = (int)arg[0] != 0 ? true : false;
				}

				// Animated path: Reset runs before the frame opens, and after opening the frame is
				// toggled off and on before FinishOpenPopup. Quick path: only CalcPossessionData
				// runs before opening, and this call registers no AFTER_OPEN callback.
				if( isOpenCloseAnime ) {
					_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, new Popup.CallbackFuncWithoutParams(_popupStorehouse.Reset) );
					_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleL.gameObject.SetActive( false ); _popupTitleL.gameObject.SetActive( true ); _popupStorehouse.FinishOpenPopup();} );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成
				} else {
					_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, new Popup.CallbackFuncWithoutParams(_popupStorehouse.CalcPossessionData) );
				}
				
				// The first button's handler is bound only when the table has an entry for this
				// popup type. With no entry, this call binds nothing to that button.
				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupTitleL.Open();	// ポップアップを開く
				// The frame is recorded after Open is called, so _openPopupList includes it from
				// this point.
				_openPopupList.Add( _popupTitleL );

				// ポップアップを閉じた後の処理
				_popupTitleL.SetCallbackFuncAfterClosingPopup( delegate() {
					// Close handler: clears the touch manager's isLoadingItem flag and then
					// removes itself from the frame, so it applies to this close and is not
					// carried into a later use of the frame.
					RoomTouchEventManager touchEventManager = RoomSingleton<RoomTouchEventManager>.instance;
					if( touchEventManager.isLoadingItem ) {
						touchEventManager.isLoadingItem = false;
					}
					_popupTitleL.RemoveCallbackFuncAfterClosingPopup();
				} );
				break;
			//============================================================
			case ePopupType.GIVE_PRESENT:
				// GIVE_PRESENT uses the same frame, slot 1 and RoomPopupStorehouse instance as
				// STOREHOUSE. Init is called with GIVEPRESENTWAREHOUSE on both the build and reuse
				// paths.
				_popupTitleL.height = 590f;	// ポップアップの高さ設定
				_popupTitleL.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				if ( _popupStorehouse == null ) {
					_popupStorehouse = CreateInnerDataOfPopup( _prefabPopupStorehouse ).GetComponent<RoomPopupStorehouse>();	// インナーデータ生成、コンポーネント取得
					_popupTitleL.AddChild( 1, _popupStorehouse.gameObject );	// 子の追加
					_popupStorehouse.Init( RoomPopupStorehouse.ePopupType.GIVEPRESENTWAREHOUSE );
				} else {
					_popupStorehouse.Init( RoomPopupStorehouse.ePopupType.GIVEPRESENTWAREHOUSE );
					_popupTitleL.SetActiveChild( 1, true );
				}
				
				// Same arg[0] rule as STOREHOUSE. When the flag is 0, this case registers no
				// BEFORE_OPEN callback at all, so neither Reset nor CalcPossessionData is called
				// in this call.
				bool isGivePresentOpenCloseAnime = true;
				if( 0 < arg.Length ) {
					isGivePresentOpenCloseAnime = (int)arg[0] != 0 ? true : false;
				}
				
				if( isGivePresentOpenCloseAnime ) {
					_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, new Popup.CallbackFuncWithoutParams(_popupStorehouse.Reset) );
					_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleL.gameObject.SetActive( false ); _popupTitleL.gameObject.SetActive( true ); _popupStorehouse.FinishOpenPopup();} );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成
				}
				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}
				
				_popupTitleL.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleL );

				// ポップアップを閉じた後の処理
				_popupTitleL.SetCallbackFuncAfterClosingPopup( delegate() {
					// After closing, the loading flag is cleared and then
					// roomController.ChangeGivePresentCharaSelect runs, before the handler removes
					// itself. That call needs roomController to be non-null when the popup closes.
					RoomTouchEventManager touchEventManager = RoomSingleton<RoomTouchEventManager>.instance;
					if( touchEventManager.isLoadingItem ) {
						touchEventManager.isLoadingItem = false;
					}
					roomController.ChangeGivePresentCharaSelect();
					_popupTitleL.RemoveCallbackFuncAfterClosingPopup();
				} );
				break;
			//============================================================
			case ePopupType.SHOP:
				// SHOP puts the RoomPopupShop content into slot 2 of the large titled frame.
				_popupTitleL.height = 590f;	// ポップアップの高さ設定
				_popupTitleL.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				// Init runs only when the shop content is first built. A later open just
				// reactivates slot 2, so per-open refresh comes only from Reset, or from
				// SetUserMoney and UpdataPossessionDataOnly on the quick path.
				if ( _popupShop == null ) {
					_popupShop = CreateInnerDataOfPopup( _prefabPopupShop ).GetComponent<RoomPopupShop>();	// インナーデータ生成、コンポーネント取得
					_popupTitleL.AddChild( 2, _popupShop.gameObject );	// 子の追加
					_popupShop.Init();
				} else {
					_popupTitleL.SetActiveChild( 2, true );
				}

				bool isOpenCloseAnime2 = true;
				if( 0 < arg.Length ) {
					isOpenCloseAnime2 = (int)arg[0] != 0 ? true : false;
				}
				
				if( isOpenCloseAnime2 ) {
					_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, new Popup.CallbackFuncWithoutParams(_popupShop.Reset) );
					_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleL.gameObject.SetActive( false ); _popupTitleL.gameObject.SetActive( true ); _popupShop.FinishOpenPopup();} );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成
				} else {
					// Quick path: SetUserMoney runs right now, at call time, and
					// UpdataPossessionDataOnly waits for BEFORE_OPEN. The animated path instead
					// resets the whole content before opening.
					_popupShop.SetUserMoney();
					_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, new Popup.CallbackFuncWithoutParams(_popupShop.UpdataPossessionDataOnly) );
				}
				
				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}
				
				_popupTitleL.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleL );

				// ポップアップを閉じた後の処理
				_popupTitleL.SetCallbackFuncAfterClosingPopup( delegate() {
					RoomTouchEventManager touchEventManager = RoomSingleton<RoomTouchEventManager>.instance;
					if( touchEventManager.isLoadingItem ) {
						touchEventManager.isLoadingItem = false;
					}
					_popupTitleL.RemoveCallbackFuncAfterClosingPopup();
				} );
				break;
			//============================================================
			case ePopupType.LIKE_LOG:
				// LIKE_LOG puts the RoomPopupLikeLog content into slot 3. It has no quick path and
				// registers no close handler.
				_popupTitleL.height = 590f;	// ポップアップの高さ設定
				_popupTitleL.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン
			
					// arg[0] is read only when the content is first built. That first open shows
					// the new marker with newNumber taken from arg[0]. Each later open hides the
					// marker and sets newNumber to 0 without reading arg, so arg may be empty
					// then. Example: OpenPopup(LIKE_LOG, 3) shows 3; a later OpenPopup(LIKE_LOG,
					// 5) sets 0.
					if ( _popupLikeLog == null ) {
						_popupLikeLog = CreateInnerDataOfPopup( _prefabPopupLikeLog ).GetComponent<RoomPopupLikeLog>();	// インナーデータ生成、コンポーネント取得
						_popupTitleL.AddChild( 3, _popupLikeLog.gameObject );	// 子の追加
						_popupLikeLog.Init();
						_popupLikeLog.newVisibleFlag = true;
						_popupLikeLog.newNumber = (int)arg[0];
					} else {
						_popupTitleL.SetActiveChild( 3, true );
						_popupLikeLog.newVisibleFlag = false;
						_popupLikeLog.newNumber = 0;
					}
				
					// Both callbacks are registered on every open: Reset before opening, then the
					// frame toggle and FinishOpenPopup after it.
					_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, new Popup.CallbackFuncWithoutParams(_popupLikeLog.Reset) );
					_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleL.gameObject.SetActive( false ); _popupTitleL.gameObject.SetActive( true ); _popupLikeLog.FinishOpenPopup();} );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}
				
				_popupTitleL.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleL );

				break;
			//============================================================
			case ePopupType.VISIT_FRIEND:

				// VISIT_FRIEND puts the RoomPopupFriendsList content into slot 5 and follows the
				// same build-or-reactivate, Reset and FinishOpenPopup order as LIKE_LOG.
				_popupTitleL.height = 590f;	// ポップアップの高さ設定
				_popupTitleL.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				if ( _popupFriendsList == null ) {
					_popupFriendsList = CreateInnerDataOfPopup( _prefabPopupFriendsList ).GetComponent<RoomPopupFriendsList>();	// インナーデータ生成、コンポーネント取得
					_popupTitleL.AddChild( 5, _popupFriendsList.gameObject );	// 子の追加
					_popupFriendsList.Init();
				} else {
					_popupTitleL.SetActiveChild( 5, true );
				}

				_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, new Popup.CallbackFuncWithoutParams(_popupFriendsList.Reset) );
				_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleL.gameObject.SetActive( false ); _popupTitleL.gameObject.SetActive( true ); _popupFriendsList.FinishOpenPopup();} );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupTitleL.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleL );
				break;
			//============================================================
			case ePopupType.VISIT_RANDOM :
				// VISIT_RANDOM puts its confirm content into slot 6 of the small titled frame. It
				// registers no BEFORE_OPEN callback, so nothing refreshes the content per open in
				// this call.
				_popupTitleS.height = 315f;	// ポップアップの高さ設定
				_popupTitleS.buttonType = Popup.eButtonType.YES_NO;	// 「Yes」「No」ボタン

				if ( _popupVisitRandomConfirm == null ) {
					_popupVisitRandomConfirm = CreateInnerDataOfPopup( _prefabPopupVisitRandomConfirm ).GetComponent<RoomPopupVisitRandomConfirm>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 6, _popupVisitRandomConfirm.gameObject );	// 子の追加
					_popupVisitRandomConfirm.Init();
				} else {
					_popupTitleS.SetActiveChild( 6, true );
				}

				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				// Two-button layouts take delegates 0 and 1 from the list for the FIRST and SECOND
				// buttons. When the key exists, the list must hold at least two entries, or the
				// indexer throws.
				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}

				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleS );
				break;
			//============================================================
			case ePopupType.ROOM_CHANGE :
				// ROOM_CHANGE takes its height from ROOM_CHANGE_POP_UP_HEIGHT rather than a
				// literal, and puts its content into slot 7 with Yes/No buttons.
				_popupTitleS.height = ROOM_CHANGE_POP_UP_HEIGHT;	// ポップアップの高さ設定
				_popupTitleS.buttonType = Popup.eButtonType.YES_NO;	// 「Yes」「No」ボタン

				if ( _popupRoomChangeConfirm == null ) {
					_popupRoomChangeConfirm = CreateInnerDataOfPopup( _prefabPopupRoomChange ).GetComponent<RoomPopupRoomChange>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 7, _popupRoomChangeConfirm.gameObject );	// 子の追加
					_popupRoomChangeConfirm.Init();
				} else {
					_popupTitleS.SetActiveChild( 7, true );
				}

				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}

				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add(_popupTitleS);
				break;
			//============================================================
			case ePopupType.ROOM_CHANGE_IMPOSSIBLE :
				// ROOM_CHANGE_IMPOSSIBLE uses slot 8 with a single close button, so only the first
				// handler is bound.
				_popupTitleS.height = ROOM_CHANGE_IMPOSSIBLE_POP_UP_HEIGHT;	// ポップアップの高さ設定
				_popupTitleS.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				if ( _popupRoomChangeImpossibleConfirm == null ) {
					_popupRoomChangeImpossibleConfirm = CreateInnerDataOfPopup( _prefabPopupRoomChangeImpossible ).GetComponent<RoomPopupRoomImpossibleChange>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 8, _popupRoomChangeImpossibleConfirm.gameObject );	// 子の追加
					_popupRoomChangeImpossibleConfirm.Init();
				} else {
					_popupTitleS.SetActiveChild( 8, true );
				}

				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add(_popupTitleS);
				break;
			//============================================================
			case ePopupType.SOUND_BOOTH_TOP:
				// The touch manager enters the sound booth popup state first. This happens even
				// when the case redirects to the detail popup below.
				RoomSingleton<RoomTouchEventManager>.instance.state = RoomTouchEventManager.eState.SoundBoothOpenPopup;

				_popupTitleL.height = 590f;	// ポップアップの高さ設定
				_popupTitleL.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				// SOUND_BOOTH_TOP puts its content into slot 38. The redirect to the detail view
				// is checked only on the reuse branch, so the first open always shows the top
				// list.
				if( _popupSoundBoothTop == null ) {
					_popupSoundBoothTop = CreateInnerDataOfPopup( _prefabPopupSoundBoothTop ).GetComponent<RoomPopupSoundBoothTop>();	// インナーデータ生成、コンポーネント取得
					_popupTitleL.AddChild( 38, _popupSoundBoothTop.gameObject );	// 子の追加
					_popupSoundBoothTop.Init();

				} else {
					// 現在曲詳細を開いていたら詳細画面を開く
					if( _popupSoundBoothDetail != null && _popupSoundBoothDetail.playMusicDataIndex != -1 ) {
						OpenPopup( ePopupType.SOUND_BOOTH_DETAIL, _popupSoundBoothDetail.playMusicDataIndex );
						break;
					}

					_popupTitleL.SetActiveChild( 38, true );
				}

				// Reset runs before opening. After opening comes the frame toggle, then
				// FinishOpenPopup.
				_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, new Popup.CallbackFuncWithoutParams(_popupSoundBoothTop.Reset) );
				_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleL.gameObject.SetActive( false ); _popupTitleL.gameObject.SetActive( true ); _popupSoundBoothTop.FinishOpenPopup();} );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupTitleL.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleL );
				break;

			case ePopupType.SOUND_BOOTH_DETAIL:
				_popupTitleL.height = 590f;	// ポップアップの高さ設定
				_popupTitleL.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				// No case in OpenPopup creates _popupSoundBoothDetail. While it is null, the
				// method returns after setting height and button type, without opening the frame
				// or adding it to _openPopupList.
				if( _popupSoundBoothDetail == null ) {
					return;

				} else {
					_popupTitleL.SetActiveChild( 39, true );
				}

				// The closure captures arg, so arg[0] is unboxed only when BEFORE_OPEN fires. A
				// wrong boxed type throws at that point, not at the OpenPopup call.
				_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, delegate() { _popupSoundBoothDetail.Reset( (int)arg[ 0 ] ); } );
				// This AFTER_OPEN does no frame toggle. It finishes the detail content and, only
				// while the current view is Room_Tutorial, moves the tutorial text box to its
				// second state.
				_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() {
					_popupSoundBoothDetail.FinishOpenPopup();
					if( SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Tutorial ) {
						SingletonMonoBehaviour<RoomUIManager>.instance.tutorialTextBox.StartSecondState();
					}
				} );

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupTitleL.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleL );
				break;

			//============================================================
			case ePopupType.ROOM_EFFECT:
				// ROOM_EFFECT uses slot 4. Its AFTER_OPEN calls FinishOpenPopup before the frame
				// toggle, the reverse of the storehouse, shop and friends cases.
				_popupTitleL.height = 590f;	// ポップアップの高さ設定
				_popupTitleL.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				if ( _popupEffect == null ) {
					_popupEffect = CreateInnerDataOfPopup( _prefabPopupEffect ).GetComponent<RoomPopupEffect>();	// インナーデータ生成、コンポーネント取得
					_popupTitleL.AddChild( 4, _popupEffect.gameObject );	// 子の追加
					_popupEffect.Init();
				} else {
					_popupTitleL.SetActiveChild( 4, true );
				}

				_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, new Popup.CallbackFuncWithoutParams(_popupEffect.Reset) );
				_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupEffect.FinishOpenPopup(); _popupTitleL.gameObject.SetActive( false ); _popupTitleL.gameObject.SetActive( true );} );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupTitleL.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleL );
				break;
			//============================================================
			case ePopupType.BUY_SET_CONFIRM:
				// BUY_SET_CONFIRM shares _popupBuyConfirm and slot 9 with BUY_STORE_CONFIRM_OLD.
				// It sets no height here; the height is read from the content after Reset, further
				// down.
				if ( _popupBuyConfirm == null ) {
					_popupBuyConfirm = CreateInnerDataOfPopup( _prefabPopupBuyConfirm ).GetComponent<RoomPopupBuyConfirm>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 9, _popupBuyConfirm.gameObject );	// 子の追加
					_popupBuyConfirm.Init();
				} else {
					_popupTitleS.SetActiveChild( 9, true );
				}

				// The warning variant is chosen when the selected item type is not a touch item
				// and the storehouse count has reached storeHouseItemMax or more. Example: max
				// 200, count 200, non-touch item gives SET_WARNING with one OK button; count 199
				// gives SET with the ROOM_ITEM_BUY_CONFIRM layout. A touch item always gets SET.
				if( !RoomUtil.IsTouchItem( roomControllerBaseSingleton.selectItemType ) && _roomDataManager.storeHouseItemMax <= _roomDataManager.GetRoomItemCountOfStoreHouseData() ) {
					// (obsolute) ロードアイテムを装飾する時、倉庫の所持数上限が「装飾わずか00個」に達してたら装飾不可能。(グレーアウト。)
					_popupBuyConfirm.Reset( RoomPopupBuyConfirm.eType.SET_WARNING, (int)arg[0] );
					_popupTitleS.buttonType = Popup.eButtonType.OK;	// 「OK」ボタン
				} else {
					_popupBuyConfirm.Reset( RoomPopupBuyConfirm.eType.SET, (int)arg[0] );
					_popupTitleS.buttonType = Popup.eButtonType.ROOM_ITEM_BUY_CONFIRM;	// 「OK」「CANCEL」ボタン
				}

				// arg[1] must be a boxed bool and is read when AFTER_OPEN fires. The purchase
				// (third) button is enabled or disabled only after the frame has been toggled off
				// and on.
				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() {
					_popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成
					_popupTitleS.SetEnabledButton( Popup.eButtonIndex.THIRD, (bool)arg[1] );	// 購入ボタンの有効無効設定
				} );

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					// The delegate lists stored per popup type are shared objects. Each open
					// overwrites parameters[0] of the second and third handlers with this item id,
					// so they carry the id of the latest call. The list needs three entries.
					popupButtonEventDelegateList[1].parameters[0].value = (int)arg[0];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
					popupButtonEventDelegateList[2].parameters[0].value = (int)arg[0];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.THIRD, popupButtonEventDelegateList[2] );
					// When the handlers are bound, the third button gets the Room_Buy sound. Just
					// below, the second button is given the same sound whether or not the table
					// had an entry.
					_popupTitleS.thirdButtonSeId = SoundDefine.eSeId.Room_Buy;
				}
				
				// The height is read after Reset because the content's popupHeight depends on the
				// variant Reset chose.
				_popupTitleS.height = _popupBuyConfirm.popupHeight;	// ポップアップの高さ設定
				_popupTitleS.secondButtonSeId = SoundDefine.eSeId.Room_Buy;
				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleS );
			break;

			//============================================================
			case ePopupType.BUY_SET_CONCLUDE:
			// Both conclude types share _popupBuyConclude and slot 12 of the untitled small frame,
			// added at offset (0, -20). BUY_STORE_CONCLUDE registers the same slot with offset (0,
			// -10). Whichever case builds it first fixes the offset, since later opens only call
			// SetActiveChild.
			case ePopupType.BUY_SET_REPEAT_CONCLUDE:
				_popupNoTitleS.height = 490f;	// ポップアップの高さ設定
				_popupNoTitleS.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				if ( _popupBuyConclude == null ) {
					_popupBuyConclude = CreateInnerDataOfPopup( _prefabPopupBuyConclude ).GetComponent<RoomPopupBuyConclude>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 12, _popupBuyConclude.gameObject, 0f, -20f );	// 子の追加
					_popupBuyConclude.Init();
				} else {
					_popupNoTitleS.SetActiveChild( 12, true );
				}

				// The set-purchase conclusion always reports a quantity of 1. Only arg[0] is read.
				_popupBuyConclude.Reset( RoomPopupBuyConclude.eType.SET, (int)arg[0], 1 );

				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				// ポップアップを閉じた後の処理
				if( popupType == ePopupType.BUY_SET_CONCLUDE ) {
					_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_CLOSE, delegate() { roomController.CallbackFuncPopupBuySetConclude(); _popupNoTitleS.RemoveCallbackFuncAfterClosingPopup(); }  );
				} else {
					_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_CLOSE, delegate() { roomController.CallbackFuncPopupBuyRepeatConclude(); _popupNoTitleS.RemoveCallbackFuncAfterClosingPopup(); }  );
				}

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}
				
				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
				break;

			//============================================================
			case ePopupType.BUY_STORE_CONFIRM_OLD:
				// The older store-purchase confirm reuses the set-purchase content in slot 9 and
				// picks between STORE_WARNING and STORE from the storehouse count.
				if ( _popupBuyConfirm == null ) {
					_popupBuyConfirm = CreateInnerDataOfPopup( _prefabPopupBuyConfirm ).GetComponent<RoomPopupBuyConfirm>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 9, _popupBuyConfirm.gameObject );	// 子の追加
					_popupBuyConfirm.Init();
				} else {
					_popupTitleS.SetActiveChild( 9, true );
				}

				// The warning is shown only when the stored count equals storeHouseItemMax.
				// Example: max 200, count 200 gives STORE_WARNING with a single OK button; count
				// 150 gives STORE with Yes/No.
				if( _roomDataManager.storeHouseItemMax == _roomDataManager.GetRoomItemCountOfStoreHouseData() ) {
					// 所持数限界値になていたら倉庫へ格納出来ないので購入不可。
					_popupBuyConfirm.Reset( RoomPopupBuyConfirm.eType.STORE_WARNING, (int)arg[0] );
					_popupTitleS.buttonType = Popup.eButtonType.OK;	// 「OK」ボタン
				} else {
					_popupBuyConfirm.Reset( RoomPopupBuyConfirm.eType.STORE, (int)arg[0] );
					_popupTitleS.buttonType = Popup.eButtonType.YES_NO;	// 「Yes」「No」ボタン
				}

				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					// Only the second handler is given the item id here. The first handler is
					// bound as stored.
					popupButtonEventDelegateList[1].parameters[0].value = (int)arg[0];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}
				
				// The height is taken from the content after Reset, and the second button gets the
				// Room_Buy sound.
				_popupTitleS.height = _popupBuyConfirm.popupHeight;	// ポップアップの高さ設定
				_popupTitleS.secondButtonSeId = SoundDefine.eSeId.Room_Buy;
				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleS );
				break;
			case ePopupType.BUY_STORE_CONCLUDE:
				// BUY_STORE_CONCLUDE builds slot 12 at offset (0, -10) if no conclude case has
				// built it yet. It uses a fixed height of 510.
				_popupNoTitleS.height = 510f;	// ポップアップの高さ設定
				_popupNoTitleS.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				if ( _popupBuyConclude == null ) {
					_popupBuyConclude = CreateInnerDataOfPopup( _prefabPopupBuyConclude ).GetComponent<RoomPopupBuyConclude>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 12, _popupBuyConclude.gameObject, 0f, -10f );	// 子の追加
					_popupBuyConclude.Init();
				} else {
					_popupNoTitleS.SetActiveChild( 12, true );
				}

				// The quantity is optional. OpenPopup(BUY_STORE_CONCLUDE, id, 3) reports 3, and
				// OpenPopup(BUY_STORE_CONCLUDE, id) falls back to 1.
				int storeingPurchaseQuantity = (1 < arg.Length) ? (int)arg[1] : 1;
				_popupBuyConclude.Reset( RoomPopupBuyConclude.eType.STORE, (int)arg[0], storeingPurchaseQuantity );
				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				// ポップアップを閉じた後の処理
				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_CLOSE, delegate() { roomController.CallbackFuncPopupBuyConclude();  _popupNoTitleS.RemoveCallbackFuncAfterClosingPopup(); }  );

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}
				
				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
				break;
			//============================================================
			case ePopupType.BUY_STORE_CONFIRM:
			case ePopupType.SELL_CONFIRM:
				// BUY_STORE_CONFIRM and SELL_CONFIRM share RoomPopupSellConfirm in slot 15. Both
				// read arg[0] and arg[2], so even the buy variant needs at least three entries,
				// with arg[1] a boxed int or not read.
				_popupTitleS.height = 590f;	// ポップアップの高さ設定
				_popupTitleS.buttonType = Popup.eButtonType.YES_NO;	// 「Yes」「No」ボタン

				if ( _popupSellConfirm == null ) {
					_popupSellConfirm = CreateInnerDataOfPopup( _prefabPopupSellConfirm ).GetComponent<RoomPopupSellConfirm>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 15, _popupSellConfirm.gameObject );	// 子の追加
					_popupSellConfirm.Init();
				} else {
					_popupTitleS.SetActiveChild( 15, true );
				}
				// SetRoomItemData receives [arg[0], arg[2], popupType as int] when BEFORE_OPEN
				// fires. The content can tell buy from sell by the third element.
				object[] popupSetRoomObjArgs = new object[3];
				popupSetRoomObjArgs[0] = (int)arg[0];
				popupSetRoomObjArgs[1] = (int)arg[2];
				popupSetRoomObjArgs[2] = (int)popupType;
				// The array is passed with a with-params callback, so the content is filled just
				// before the frame opens rather than at call time.
				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, new Popup.CallbackFuncWithParams(_popupSellConfirm.SetRoomItemData), popupSetRoomObjArgs );
				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );

					// SELL_CONFIRM gives the second handler two parameters (arg[0] and arg[1]).
					// BUY_STORE_CONFIRM gives only the first. The shared delegate keeps these
					// values until the next open overwrites them.
					if( popupType == ePopupType.SELL_CONFIRM ) {
						popupButtonEventDelegateList[1].parameters[0].value = (int)arg[0];
						popupButtonEventDelegateList[1].parameters[1].value = (int)arg[1];

					} else if( popupType == ePopupType.BUY_STORE_CONFIRM ) {
						popupButtonEventDelegateList[1].parameters[0].value = (int)arg[0];
					}
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}

				// 所持してれば売却SE、所持してなければ設置SEにする
				MasterRoomItem.RoomItem item = RoomUtil.GetRoomItemConsiderationChangeItem( (int)arg[ 0 ] );
				bool isSell = true;
				// 未入手は設置SE
				if ( item.IsShop( SingletonMonoBehaviour<WorkDataManager>.instance.roomData.shopNewTimeStampTime ) == false ) {
					isSell = false;
				}
				
				// 所持チェック
				int itemId = (int)arg[ 0 ];
				// The loop stops at the first my-set that contains the item. One match is enough
				// to clear isSell.
				foreach ( MySetData data in _roomDataManager.mySetData.Values ) {
					if ( data.isIncludeItem( itemId ) ) {
						isSell = false;
						break;
					}
				}
				_popupTitleS.secondButtonSeId = isSell ? SoundDefine.eSeId.Room_Sell_SE : SoundDefine.eSeId.CANCEL;
				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleS );
				break;
			//============================================================
			case ePopupType.SELL_WARNING:
				// arg[2] is a boxed int that is cast to the warning enum. This case uses
				// _popupTitleSSub, a separate small titled frame, not _popupTitleS.
				RoomPopupSellWarning.ePopupType sellWarningType = (RoomPopupSellWarning.ePopupType)((int)arg[2]);

				_popupTitleSSub.buttonType = Popup.eButtonType.YES_NO;	// 「Yes」「No」ボタン

				if ( _popupSellWarning == null ) {
					_popupSellWarning = CreateInnerDataOfPopup( _prefabPopupSellWarning ).GetComponent<RoomPopupSellWarning>();	// インナーデータ生成、コンポーネント取得
					_popupTitleSSub.AddChild( 16, _popupSellWarning.gameObject );	// 子の追加
				} else {
					_popupTitleSSub.SetActiveChild( 16, true );
				}
				// Unlike most cases, Init runs on every open with the warning type, so the same
				// content instance switches variant. The height is then computed for that type.
				_popupSellWarning.Init( sellWarningType );

				_popupTitleSSub.height = _popupSellWarning.GetPopupHeight( sellWarningType );

				_popupTitleSSub.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleSSub.gameObject.SetActive( false ); _popupTitleSSub.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleSSub.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );

					// The second handler takes arg[0] and arg[1] as its first two parameters. Both
					// must be boxed ints.
					popupButtonEventDelegateList[1].parameters[0].value = (int)arg[0];

					popupButtonEventDelegateList[1].parameters[1].value = (int)arg[1];



					_popupTitleSSub.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}

				// The Yes button plays the Room_Buy sound.
				_popupTitleSSub.secondButtonSeId = SoundDefine.eSeId.Room_Buy;
				_popupTitleSSub.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleSSub );
				break;
			//============================================================
			case ePopupType.SELL_CONCLUDE:
				// SELL_CONCLUDE uses slot 17 of the untitled small frame at a fixed height of 300.
				_popupNoTitleS.height = 300f;
				_popupNoTitleS.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				if ( _popupSellConclude == null ) {
					_popupSellConclude = CreateInnerDataOfPopup( _prefabPopupSellConclude ).GetComponent<RoomPopupSellConclude>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 17, _popupSellConclude.gameObject );	// 子の追加
					_popupSellConclude.Init();
				} else {
					_popupNoTitleS.SetActiveChild( 17, true );
				}
				
				// arg[0] and arg[1] are packed here and passed to SetSellConcludeData at
				// BEFORE_OPEN, not applied at once.
				object[] popupSellConcludeObj = new object[2];
				popupSellConcludeObj[0] = (int)arg[0];
				popupSellConcludeObj[1] = (int)arg[1];
				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, new Popup.CallbackFuncWithParams(_popupSellConclude.SetSellConcludeData), popupSellConcludeObj );

				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}
				
				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
				break;
			//============================================================
			case ePopupType.STORE_CONFIRM:
				// STORE_CONFIRM uses RoomPopupStoreConfirm in slot 18. Both variants take arg[0]
				// and arg[1] as boxed ints.
				if ( _popupStoreConfirm == null ) {
					_popupStoreConfirm = CreateInnerDataOfPopup( _prefabPopupStoreConfirm ).GetComponent<RoomPopupStoreConfirm>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 18, _popupStoreConfirm.gameObject );	// 子の追加
					_popupStoreConfirm.Init();
				} else {
					_popupTitleS.SetActiveChild( 18, true );
				}

				// As in the older buy confirm, the full-storage warning is chosen only when the
				// stored count equals storeHouseItemMax. That variant shows a single OK button
				// instead of Yes/No.
				if( _roomDataManager.storeHouseItemMax == _roomDataManager.GetRoomItemCountOfStoreHouseData() ) {
					// 所持数限界値になていたら倉庫へ格納出来ない
					_popupStoreConfirm.Reset( RoomPopupStoreConfirm.eType.WARNING_MAX_STORAGE, (int)arg[0], (int)arg[1] );
					_popupTitleS.buttonType = Popup.eButtonType.OK;	// 「OK」ボタン
				} else {
					_popupStoreConfirm.Reset( RoomPopupStoreConfirm.eType.NORMAL, (int)arg[0], (int)arg[1] );
					_popupTitleS.buttonType = Popup.eButtonType.YES_NO;	// 「Yes」「No」ボタン
				}

				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					popupButtonEventDelegateList[1].parameters[0].value = (int)arg[0];
					popupButtonEventDelegateList[1].parameters[1].value = (int)arg[1];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}
				
				// The height is read after Reset picks the variant. The second button plays the
				// Room_House sound.
				_popupTitleS.height = _popupStoreConfirm.popupHeight;	// ポップアップの高さ設定
				_popupTitleS.secondButtonSeId = SoundDefine.eSeId.Room_House;
				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleS );
				break;
			//============================================================
			case ePopupType.STORE_CONCLUDE:
				// STORE_CONCLUDE fills slot 19 right away with Reset(arg[0], arg[1]) and registers
				// no close handler.
				_popupNoTitleS.height = 470f;
				_popupNoTitleS.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				if ( _popupStoreConclude == null ) {
					_popupStoreConclude = CreateInnerDataOfPopup( _prefabPopupStoreConclude ).GetComponent<RoomPopupStoreConclude>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 19, _popupStoreConclude.gameObject );	// 子の追加
					_popupStoreConclude.Init();
				} else {
					_popupNoTitleS.SetActiveChild( 19, true );
				}

				_popupStoreConclude.Reset( (int)arg[0], (int)arg[1] );
				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}
				
				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
				break;
			//============================================================
			case ePopupType.LEVELUP_CONFIRM:
				// LEVELUP_CONFIRM uses slot 20 of the large titled frame. Reset(arg[0], arg[1])
				// runs before height and content type are read, because both depend on it.
				if ( _popupLevelupConfirm == null ) {
					_popupLevelupConfirm = CreateInnerDataOfPopup( _prefabPopupLevelupConfirm ).GetComponent<RoomPopupLevelupConfirm>();	// インナーデータ生成、コンポーネント取得
					_popupTitleL.AddChild( 20, _popupLevelupConfirm.gameObject );	// 子の追加
					_popupLevelupConfirm.Init();
				} else {
					_popupTitleL.SetActiveChild( 20, true );
				}
				
				_popupLevelupConfirm.Reset( (int)arg[0], (int)arg[1] );
				_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleL.gameObject.SetActive( false ); _popupTitleL.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}
				
				_popupTitleL.height = _popupLevelupConfirm.popupHeight;

				
				// The button layout follows the content type: NORMAL gets Yes/No, any other type
				// gets a single close button. Both handlers are bound either way.
				if ( _popupLevelupConfirm.type == RoomPopupLevelupConfirm.eType.NORMAL ) {
					_popupTitleL.buttonType = Popup.eButtonType.YES_NO;
				} else {
					_popupTitleL.buttonType = Popup.eButtonType.CLOSE;
					
				}
				
				// レベルアップ確認→素材のレベルアップコンファームは表せないように。
				if (roomController.isOtherItemLevelUp && _popupTitleL.buttonType == Popup.eButtonType.YES_NO) {
					roomController.isOtherItemLevelUp = false;
					break;
				}

				_popupTitleL.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleL );
				break;
			//============================================================
			case ePopupType.LEVELUP_CANCEL_CONFIRM:
				// LEVELUP_CANCEL_CONFIRM uses slot 21 at POPUP_TITL_HEIGHT_TYPE1. The same two
				// ints go to Reset and to the second handler's parameters.
				_popupTitleS.height = POPUP_TITL_HEIGHT_TYPE1;	// ポップアップの高さ設定
				_popupTitleS.buttonType = Popup.eButtonType.YES_NO;	// 「Yes」「No」ボタン

				if ( _popupLevelupCancelConfirm == null ) {
					_popupLevelupCancelConfirm = CreateInnerDataOfPopup( _prefabPopupLevelupCancelConfirm ).GetComponent<RoomPopupLevelupCancelConfirm>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 21, _popupLevelupCancelConfirm.gameObject );	// 子の追加
					_popupLevelupCancelConfirm.Init();
				} else {
					_popupTitleS.SetActiveChild( 21, true );
				}
				
				_popupLevelupCancelConfirm.Reset( (int)arg[0], (int)arg[1] );
				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );

					popupButtonEventDelegateList[1].parameters[0].value = (int)arg[0];
					popupButtonEventDelegateList[1].parameters[1].value = (int)arg[1];

					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}
				
				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleS );
				break;
			//============================================================
			case ePopupType.LEVELUP_CANCEL_CONCLUDE:
				// LEVELUP_CANCEL_CONCLUDE uses slot 22 of the untitled small frame and fills it at
				// once from arg[0] and arg[1].
				_popupNoTitleS.height = 300f;
				_popupNoTitleS.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				if ( _popupLevelupCancelConclude == null ) {
					_popupLevelupCancelConclude = CreateInnerDataOfPopup( _prefabPopupLevelupCancelConclude ).GetComponent<RoomPopupLevelupCancelConclude>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 22, _popupLevelupCancelConclude.gameObject );	// 子の追加
					_popupLevelupCancelConclude.Init();
				} else {
					_popupNoTitleS.SetActiveChild( 22, true );
				}

				_popupLevelupCancelConclude.Reset( (int)arg[0], (int)arg[1] );
				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}
				
				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
				break;
			//============================================================
			case ePopupType.LEVELUP_SHORTENING_EX:
				// The EX variant raises the flag and then opens LEVELUP_SHORTENING with arg[0] and
				// arg[1] re-boxed as ints, so both must be present. The nested call reads the
				// flag, uses arg[1] for the item name and clears the flag.
				roomController.isOtherItemLevelUp = true;
				OpenPopup( ePopupType.LEVELUP_SHORTENING , (int)arg[0], (int)arg[1]);
				break;
			//============================================================
			case ePopupType.LEVELUP_SHORTENING:
				if ( _popupLevelupShortenConfirm == null ) {
					_popupLevelupShortenConfirm = CreateInnerDataOfPopup( _prefabPopupLevelupShortenConfirm ).GetComponent<RoomPopupLevelupShortenConfirm>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 24, _popupLevelupShortenConfirm.gameObject );	// 子の追加
					_popupLevelupShortenConfirm.Init();
				} else {
					_popupTitleS.SetActiveChild( 24, true );
				}
				// With the flag raised, the content is told the level-up comes from another item
				// and gets that item's name from arg[1]. The flag is then cleared here, so it
				// lasts for one open. Without the flag, fromOtherItem is reset to false.
				if (roomController.isOtherItemLevelUp) {
					_popupLevelupShortenConfirm.fromOtherItem = true;
					_popupLevelupShortenConfirm.SetItemName((int)arg[1]);
					roomController.isOtherItemLevelUp = false;
				} else {
					_popupLevelupShortenConfirm.fromOtherItem = false;
				}
				// fromOtherItem and the item name are set before Reset(arg[0]). The height and
				// type read below come after Reset.
				_popupLevelupShortenConfirm.Reset( (int)arg[0] );
				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成
				_popupTitleS.height = _popupLevelupShortenConfirm.popupHeight;
				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					// The second handler's first parameter is set to the content type that Reset
					// produced, as a boxed enum. The handler therefore sees which variant the user
					// confirmed.
					popupButtonEventDelegateList[1].parameters[0].value = _popupLevelupShortenConfirm.type;
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}
				
				// 足りない場合、ボタン情報を変更
				if ( _popupLevelupShortenConfirm.type == RoomPopupLevelupShortenConfirm.eType.ENOUGH || _popupLevelupShortenConfirm.type == RoomPopupLevelupShortenConfirm.eType.OTHER_NORMAL ) {
					_popupTitleS.buttonType = Popup.eButtonType.YES_NO;
				} else {
					_popupTitleS.buttonType = Popup.eButtonType.BUYJEWEL_CANCEL;
				}

				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleS );
				break;
			//============================================================
			case ePopupType.STOREHOUSE_EXPAND:
				// STOREHOUSE_EXPAND and STOREHOUSE_NO_JEWEL share RoomPopupExpandStorehouseConfirm
				// in slot 26. They differ only in the button layout, OK/CANCEL here.
				if ( _popupExpandStorehouseConfirm == null ) {
					_popupExpandStorehouseConfirm = CreateInnerDataOfPopup( _prefabPopupExpandStorehouseConfirm ).GetComponent<RoomPopupExpandStorehouseConfirm>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 26, _popupExpandStorehouseConfirm.gameObject );	// 子の追加
					_popupExpandStorehouseConfirm.Init();
				} else {
					_popupTitleS.SetActiveChild( 26, true );
				}

				_popupTitleS.buttonType = Popup.eButtonType.OK_CANCEL;	// 「OK」「CANCEL」ボタン
				// The content is given the user's jewel count (cast to int) and the
				// ROOM_EXPAND_JEWEL cost, with the ROOM scene. The height is read after SetData.
				_popupExpandStorehouseConfirm.SetData( (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount(), GameDefine.ROOM_EXPAND_JEWEL , RoomPopupExpandStorehouseConfirm.eScene.ROOM);
				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成
				_popupTitleS.height =_popupExpandStorehouseConfirm.popupHeight;

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}

				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleS );
				break;
			//============================================================
			case ePopupType.STOREHOUSE_NO_JEWEL:
				if ( _popupExpandStorehouseConfirm == null ) {
					_popupExpandStorehouseConfirm = CreateInnerDataOfPopup( _prefabPopupExpandStorehouseConfirm ).GetComponent<RoomPopupExpandStorehouseConfirm>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 26, _popupExpandStorehouseConfirm.gameObject );	// 子の追加
					_popupExpandStorehouseConfirm.Init();
				} else {
					_popupTitleS.SetActiveChild( 26, true );
				}

				// The no-jewel variant shows the buy-jewel/cancel layout over the same content and
				// data.
				_popupTitleS.buttonType = Popup.eButtonType.BUYJEWEL_CANCEL;
				_popupExpandStorehouseConfirm.SetData( (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount(), GameDefine.ROOM_EXPAND_JEWEL , RoomPopupExpandStorehouseConfirm.eScene.ROOM);
				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成
				_popupTitleS.height = _popupExpandStorehouseConfirm.popupHeight;

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}

				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleS );
				break;

			//============================================================
			case ePopupType.STOREHOUSE_MAX:
				// STOREHOUSE_MAX and STOREHOUSE_CONCLUDE share RoomPopupExpandStoreHouseConclude
				// in slot 29 and read no arg. The max case passes the ROOM_CONFIRM scene.
				_popupNoTitleS.buttonType = Popup.eButtonType.CLOSE;
				if ( _popupExpandStorehouseConclude == null ) {
					_popupExpandStorehouseConclude = CreateInnerDataOfPopup( _prefabPopupExpandStoreHouseConclude ).GetComponent<RoomPopupExpandStoreHouseConclude>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 29, _popupExpandStorehouseConclude.gameObject );	// 子の追加
					_popupExpandStorehouseConclude.Init();
				} else {
					_popupNoTitleS.SetActiveChild( 29, true );
				}

				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				// SetData takes the jewel count and roomStrageMaxNum, both cast to int. The frame
				// height is read after it.
				_popupExpandStorehouseConclude.SetData( (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount(), (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.roomStrageMaxNum, RoomPopupExpandStoreHouseConclude.eScene.ROOM_CONFIRM );
				_popupNoTitleS.height = _popupExpandStorehouseConclude.popupHeight;

				if ( _popupButtonEventDelegateDatas.ContainsKey(popupType) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
				break;

			//============================================================
			case ePopupType.STOREHOUSE_CONCLUDE:
				// The conclude variant differs from STOREHOUSE_MAX only in passing the
				// SHOP_CONCLUDE scene to SetData.
				_popupNoTitleS.buttonType = Popup.eButtonType.CLOSE;
				if ( _popupExpandStorehouseConclude == null ) {
					_popupExpandStorehouseConclude = CreateInnerDataOfPopup( _prefabPopupExpandStoreHouseConclude ).GetComponent<RoomPopupExpandStoreHouseConclude>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 29, _popupExpandStorehouseConclude.gameObject );	// 子の追加
					_popupExpandStorehouseConclude.Init();
				} else {
					_popupNoTitleS.SetActiveChild( 29, true );
				}

				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				_popupExpandStorehouseConclude.SetData( (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount(), (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.roomStrageMaxNum, RoomPopupExpandStoreHouseConclude.eScene.SHOP_CONCLUDE );
				_popupNoTitleS.height = _popupExpandStorehouseConclude.popupHeight;

				if ( _popupButtonEventDelegateDatas.ContainsKey(popupType) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
				break;
			//============================================================
			case ePopupType.INFO_SHOP:
			case ePopupType.INFO_STOREHOUSE:
			case ePopupType.INFO_EFFECT:
			case ePopupType.INFO_ROOM_ITEM_BUTTON:
				// The four info types share _popupInfo in slot 30 of the untitled large frame.
				// INFO_GIVE_PRESENT fills the same content differently.
				if ( _popupInfo == null ) {
					_popupInfo = CreateInnerDataOfPopup( _prefabPopupInfo ).GetComponent<RoomPopupInfo>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleL.AddChild( 30, _popupInfo.gameObject );	// 子の追加
					_popupInfo.Init();
				} else {
					_popupNoTitleL.SetActiveChild( 30, true );
				}
				// popupInfoArgs[0] holds popupType as a boxed enum, not an int as in SELL_CONFIRM.
				// SetRoomItemData is called right away, not at BEFORE_OPEN.
				object[] popupInfoArgs = new object[3];
				popupInfoArgs[0] = popupType;
				popupInfoArgs[1] = (int)arg[0];
				popupInfoArgs[2] = (int)arg[1];
				_popupInfo.SetRoomItemData(popupInfoArgs);

				_popupNoTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleL.gameObject.SetActive( false ); _popupNoTitleL.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				// All four info types take their close handler from the INFO_SHOP entry, so one
				// delegate list serves them all.
				if ( _popupButtonEventDelegateDatas.ContainsKey(ePopupType.INFO_SHOP) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[ePopupType.INFO_SHOP];
					_popupNoTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				// Height and button layout are set after the item data, since popupHeight depends
				// on it.
				_popupNoTitleL.height = _popupInfo.popupHeight;	// ポップアップの高さ設定
				_popupNoTitleL.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン
				_popupNoTitleL.Open();
				_openPopupList.Add( _popupNoTitleL );
				break;
			//============================================================
			case ePopupType.INFO_GIVE_PRESENT:
				// INFO_GIVE_PRESENT reuses the info content in slot 30 and needs only arg[0].
				if ( _popupInfo == null ) {
					_popupInfo = CreateInnerDataOfPopup( _prefabPopupInfo ).GetComponent<RoomPopupInfo>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleL.AddChild( 30, _popupInfo.gameObject );	// 子の追加
					_popupInfo.Init();
				} else {
					_popupNoTitleL.SetActiveChild( 30, true );
				}
				// アイテムの登録
				RoomSingleton<StageRoomLoadObjectThumbnailManager>.instance.AllRelease();
				_popupInfo.SetGivePresentItemData( (int)arg[0] );

				_popupNoTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleL.gameObject.SetActive( false ); _popupNoTitleL.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				// This case also uses the INFO_SHOP handler list.
				if ( _popupButtonEventDelegateDatas.ContainsKey(ePopupType.INFO_SHOP) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[ePopupType.INFO_SHOP];
					_popupNoTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupNoTitleL.height = _popupInfo.popupHeight;	// ポップアップの高さ設定
				_popupNoTitleL.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン
				_popupNoTitleL.Open();
				_openPopupList.Add( _popupNoTitleL );
				break;
			//============================================================
			case ePopupType.LIKE_REWARD:
				// LIKE_REWARD uses slot 36 of the untitled small frame. SetData returns the frame
				// height, and arg[3] is a boxed int flag tested against 0.
				_popupNoTitleS.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				if( _popupLikeReward == null ) {
					_popupLikeReward = CreateInnerDataOfPopup( _prefabPopupLikeReward ).GetComponent<RoomPopupLikeReward>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 36, _popupLikeReward.gameObject );	// 子の追加
					_popupLikeReward.Init();
				}else{
					_popupNoTitleS.SetActiveChild( 36, true );
				}

				_popupNoTitleS.height = _popupLikeReward.SetData((int)arg[0], (int)arg[1], (int)arg[2], (int)arg[3] != 0 );

				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey(popupType) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				// The like log (through the popupLikeLog member) and the friends list are flagged
				// as liked only if they exist, so this works before either popup has ever been
				// opened.
				if(popupLikeLog != null) {
					popupLikeLog.likeFlag = true;
					popupLikeLog.likeFriendFlag = true;
				}
				if(_popupFriendsList != null) {
					_popupFriendsList.likeFriendFlag = true;
				}

				// The like sound plays at call time, before the frame opens.
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Room_Like );

				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
				break;
			//============================================================
			case ePopupType.LIKED_REWARD:
				_popupNoTitleS.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				// LIKED_REWARD uses slot 37. SetData returns the height as in LIKE_REWARD, but
				// arg[4] must be a boxed bool, unlike LIKE_REWARD's int flag in arg[3].
				if( _popupLikedReward == null ) {
					_popupLikedReward = CreateInnerDataOfPopup( _prefabPopupLikedReward ).GetComponent<RoomPopupLikedReward>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 37, _popupLikedReward.gameObject );	// 子の追加
					_popupLikedReward.Init();
				}else{
					_popupNoTitleS.SetActiveChild( 37, true );
				}

				_popupNoTitleS.height = _popupLikedReward.SetData( (int)arg[0], (int)arg[1], (int)arg[2], (int)arg[3], (bool)arg[4] );

				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey(popupType) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Room_Like );

				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
				break;
			//============================================================
			case ePopupType.SOUND_BOOTH_MUSIC_DOWNLOAD:
				// This content has no component field. IsExistChild(40) alone decides between
				// building it at offset (0, 8) and reactivating the slot.
				if( !_popupTitleS.IsExistChild( 40 ) ) {
					GameObject go = CreateInnerDataOfPopup( _prefabPopupSoundBoothMusicDownload );	// インナーデータ生成
					_popupTitleS.AddChild( 40, go, 0.0f, 8.0f );	// 子の追加

				} else {
					_popupTitleS.SetActiveChild( 40, true );
				}

				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );

					// The second handler's two parameters come from arg[0] and arg[1], both boxed
					// ints.
					popupButtonEventDelegateList[1].parameters[0].value = (int)arg[0];
					popupButtonEventDelegateList[1].parameters[1].value = (int)arg[1];

					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}

				// Height and the OK/CANCEL layout are set after the handlers are bound, just
				// before Open.
				_popupTitleS.height = 280f;	// ポップアップの高さ設定
				_popupTitleS.buttonType = Popup.eButtonType.OK_CANCEL;	// 「OK」「CANCEL」ボタン

				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleS );
				break;

			// 楽曲購入容認ポップアップ
			case ePopupType.SOUND_BOOTH_BUY_MUSIC:
				// No case in OpenPopup creates _popupBuyMusicConfirm. While it is null, the method
				// returns after setting height and button type, without opening or listing the
				// frame.
				_popupTitleS.height = 500f;	// ポップアップの高さ設定
				_popupTitleS.buttonType = Popup.eButtonType.YES_NO;	// 「Yes」「No」ボタン

				if( _popupBuyMusicConfirm == null ) {
					return;

				} else {
					_popupTitleS.SetActiveChild( 41, true );
				}

				// arg[0] is unboxed inside the BEFORE_OPEN closure, so a wrong type fails when the
				// popup opens.
				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, delegate() { _popupBuyMusicConfirm.Reset( (int)arg[ 0 ] ); } );	// ポップアップが実際に開く前に必要な情報を渡す
				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}

				_popupTitleS.secondButtonSeId = SoundDefine.eSeId.Room_Buy;
				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleS );
			break;

			// 楽曲購入完了ポップアップ
			case ePopupType.SOUND_BOOTH_BUY_MUSIC_CONCLUDE:
				// The standard purchase conclusion uses the untitled small frame, slot 42 at
				// offset (0, 10), and Init with the CLOSE mode once, at build time.
				_popupNoTitleS.height = 470f;	// ポップアップの高さ設定
				_popupNoTitleS.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				if( _popupBuyMusicConclude == null ) {
					_popupBuyMusicConclude = CreateInnerDataOfPopup( _prefabPopupBuyMusicConclede ).GetComponent<RoomPopupBuyMusicConclude>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 42, _popupBuyMusicConclude.gameObject, 0.0f, 10.0f );	// 子の追加
					_popupBuyMusicConclude.Init( RoomPopupBuyMusicConclude.ePopupType.CLOSE );
				} else {
					_popupNoTitleS.SetActiveChild( 42, true );
				}

				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, delegate() { _popupBuyMusicConclude.Reset( (int)arg[ 0 ] ); } );	// ポップアップが実際に開く前に必要な情報を渡す
				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}
				
				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
			break;

			// 生演奏購入時完了ポップアップ
			case ePopupType.SOUND_BOOTH_BUY_MUSIC_CONCLUDE_LIVE:
				// The live variant uses a separate RoomPopupBuyMusicConclude instance in slot 43
				// of the titled small frame, with the LIVE mode and the LIVE_CLOSE layout.
				_popupTitleS.height = 470f;	// ポップアップの高さ設定
				_popupTitleS.buttonType = Popup.eButtonType.LIVE_CLOSE;	// ×ボタン

				if( _popupBuyMusicConcludeLive == null ) {
					_popupBuyMusicConcludeLive = CreateInnerDataOfPopup( _prefabPopupBuyMusicConcledeLive ).GetComponent<RoomPopupBuyMusicConclude>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 43, _popupBuyMusicConcludeLive.gameObject );	// 子の追加
					_popupBuyMusicConcludeLive.Init( RoomPopupBuyMusicConclude.ePopupType.LIVE );
				} else {
					_popupTitleS.SetActiveChild( 43, true );
				}

				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.BEFORE_OPEN, delegate() { _popupBuyMusicConcludeLive.Reset( (int)arg[ 0 ] ); } );	// ポップアップが実際に開く前に必要な情報を渡す
				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					// The second handler's parameter is set from arg[1] before binding, so the
					// live case needs two args. arg[0] is read later at BEFORE_OPEN.
					popupButtonEventDelegateList[1].parameters[0].value = (int)arg[ 1 ];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}
				
				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleS );
			break;

			//============================================================
			case ePopupType.LEVELUP_ERROR:
				// LEVELUP_ERROR uses slot 23, reads no arg and registers no AFTER_OPEN toggle.
				_popupTitleS.height = POPUP_TITL_HEIGHT_TYPE1;	// ポップアップの高さ設定
				_popupTitleS.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン

				if ( _popupLevelupError == null ) {
					_popupLevelupError = CreateInnerDataOfPopup( _prefabPopupLevelupShortenError ).GetComponent<RoomPopupLevelupError>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 23, _popupLevelupError.gameObject );	// 子の追加
					_popupLevelupError.Init();
				} else {
					_popupTitleS.SetActiveChild( 23, true );
				}

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleS );
				break;
				
			case ePopupType.GIVE_HEART:

				// GIVE_HEART builds a new LiveResultHeartMaxPopup from Resources on every call
				// instead of caching it. It adds it without a slot index, initialises it with
				// POPUP_SORTORDER_TYPE2, fills it from the give-heart manager's workCardData and
				// starts its animation before the frame opens.
				_popupNoTitleS.height = 455f;	// ポップアップの高さ設定
				_popupNoTitleS.buttonType = Popup.eButtonType.OK;

				// カード用のアビリティポップアップ生成
				_popupGiveHeartMax = CreateInnerDataOfPopup( Resources.Load( "Prefabs/View/LiveResult/Parts/LiveResultHeartPopup" ) as GameObject).GetComponent<LiveResultHeartMaxPopup>();

				// シーン上に登録
				_popupNoTitleS.AddChild( _popupGiveHeartMax.gameObject );

				// アビリティポップアップ初期化
				_popupGiveHeartMax.Init( POPUP_SORTORDER_TYPE2);

				// アビリティポップアップに情報をセット
				_popupGiveHeartMax.SetData( RoomSingleton<RoomGiveHeartAnimeManager>.instance.workCardData );

				// アビリティポップアップを表示
				_popupGiveHeartMax.StartAnimation();

				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				// ポップアップを閉じた後の処理
				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_CLOSE, delegate() {
					// Because each call creates a new instance, the close handler destroys it and
					// clears the field, and only then tells the give-heart manager the popup has
					// ended.
					GameObject.Destroy(_popupGiveHeartMax.gameObject);
					_popupGiveHeartMax = null;
					RoomSingleton<RoomGiveHeartAnimeManager>.instance.CallbackFuncGiveHeartMaxPopupEnd();
				} );

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				// The Lovemax_4 sound plays at call time, before Open.
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Lovemax_4 );

				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
				break;

			//============================================================
			case ePopupType.GIVE_PRESENT_CONF:
				// GIVE_PRESENT_CONF uses slot 45 of the large titled frame. arg[0] is read for the
				// data, the close handler and the height, and arg[1] only for the data.
				_popupTitleL.buttonType = Popup.eButtonType.OK_CANCEL;	// 「OK」「CANCEL」ボタン

				if ( _popupGivePresentConfirm == null ) {
					_popupGivePresentConfirm = CreateInnerDataOfPopup( _prefabPopupGivePresentConfirm ).GetComponent<RoomPopupGivePresentConfirm>();	// インナーデータ生成、コンポーネント取得
					_popupTitleL.AddChild( 45, _popupGivePresentConfirm.gameObject );	// 子の追加
					_popupGivePresentConfirm.Init();
				} else {
					_popupTitleL.SetActiveChild( 45, true );
				}
				_popupGivePresentConfirm.SetPopupData( (int)arg[ 0 ], (int)arg[ 1 ] );
				_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleL.gameObject.SetActive( false ); _popupTitleL.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				// On close, the icon loaded for arg[0] is unloaded and the controller moves to its
				// chara-select wait step. The closure captures arg, so arg[0] is read again at
				// that time.
				_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_CLOSE, delegate() {
					_popupGivePresentConfirm.UnloadIdolIcon( (int)arg[ 0 ] );
					roomController.CallbackGivePresentCharaSelectWait();
				} );

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}

				// The height depends on whether IsIdolLoveMax is true for arg[0], and it is set
				// last, just before Open.
				_popupTitleL.height = _popupGivePresentConfirm.GetPopupHeight( _popupGivePresentConfirm.IsIdolLoveMax( (int)arg[ 0 ] ) );	// ポップアップの高さ設定
				_popupTitleL.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleL );
				break;
			//============================================================
			case ePopupType.ROOM_RENAME:
			case ePopupType.MYSET_RENAME:
			{
				// ROOM_RENAME is 390 high in the main room and 470 elsewhere. MYSET_RENAME stores
				// arg[0] as the controller's selected set id and is always 390.
				if( popupType == ePopupType.ROOM_RENAME ) {
					_popupTitleS.height = RoomSingleton<RoomDataManager>.instance.IsMainRoom() ? 390f : 470f;	// ポップアップの高さ設定
				} else {
					// マイセット用の生成処理
					roomController.mysetSeledctId = (int)arg[ 0 ];
					_popupTitleS.height = 390f;	// ポップアップの高さ設定
				}

				_popupTitleS.buttonType = Popup.eButtonType.CHANGE_CANCEL;	// 「変更」「キャンセル」ボタン

				// isSetting is true only for ROOM_RENAME outside the main room. The starting text
				// is the room label for a room, or the selected my-set's name for a set.
				bool isSetting = false;
				if( popupType == ePopupType.ROOM_RENAME ) {
					_inputRename  = _roomRenameLabel.text;
					isSetting = !RoomSingleton<RoomDataManager>.instance.IsMainRoom();
				} else {
					_inputRename = RoomSingleton<RoomDataManager>.instance.mySetData[roomController.mysetSeledctId].mysetName;
				}
				
				if ( _popupRename == null ) {
					_popupRename = CreateInnerDataOfPopup( _prefabPopupRename ).GetComponent<RoomPopupRename>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 47, _popupRename.gameObject );	// 子の追加
				} else {
					// On reuse, the main setting button is switched off before InitObject applies
					// isSetting for this open.
					_popupTitleS.SetActiveChild( 47, true );
					_popupRename.MainSettingButtonOff();
				}
				_popupRename.InitObject( isSetting );
				// ルーム名変更ポップアップ用のラベル初期化処理
				_popupRename.InitLabel(popupType);

				// Each open rewires the root frame, the current name and the on/off callback, and
				// registers ForceCheckFlagON to run just before the frame opens.
				_popupRename.rootPopup = _popupTitleS;
				_popupRename.SetCurrentRoomName( _inputRename );
				_popupRename.CallbackOnOffButton = new RoomPopupRename.CallbackOnOffButtonFunc( CallbackOnOffButton );
				_popupTitleS.SetCallbackFuncBeforeOpningPopup( delegate() { _popupRename.ForceCheckFlagON(); } );	// ポップアップが開く直前の処理
				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}

				_popupTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleS );
			}
			break;
			//============================================================
			case ePopupType.ALL_RECEIVE:
				// ALL_RECEIVE uses slot 48, and Init runs on every open, not only at build time.
				_popupNoTitleS.height = 490f;	// ポップアップの高さ設定
				_popupNoTitleS.buttonType = Popup.eButtonType.OK;	// 「OK」ボタン

				if ( _popupAllReceive == null ) {
					_popupAllReceive = CreateInnerDataOfPopup( _prefabPopupAllReceive ).GetComponent<RoomPopupAllReceive>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 48, _popupAllReceive.gameObject );	// 子の追加
				} else {
					_popupNoTitleS.SetActiveChild( 48, true );
				}
				_popupAllReceive.Init();
				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true );  _popupAllReceive.FinishOpenPopup(); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成
				// On close, the static RoomController.instance runs CheckMissionReward; the local
				// roomController is not used here.
				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_CLOSE, delegate() { RoomController.instance.CheckMissionReward(); } );	// ポップアップが閉じた時の処理
				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
				break;
			//============================================================
			case ePopupType.WARNING_OVERFLOW_STORE_HOUSE:
				// The overflow warning reuses the ALL_RECEIVE content in slot 48 with InitOther
				// and the ALL_RECEIVE handlers. It registers no close handler.
				_popupNoTitleS.height = 490f;	// ポップアップの高さ設定
				_popupNoTitleS.buttonType = Popup.eButtonType.OK;	// 「OK」ボタン

				if ( _popupAllReceive == null ) {
					_popupAllReceive = CreateInnerDataOfPopup( _prefabPopupAllReceive ).GetComponent<RoomPopupAllReceive>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 48, _popupAllReceive.gameObject );	// 子の追加
				} else {
					_popupNoTitleS.SetActiveChild( 48, true );
				}
				_popupAllReceive.InitOther();
				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( ePopupType.ALL_RECEIVE ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[ePopupType.ALL_RECEIVE];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
				break;

			//============================================================
			case ePopupType.LIKE_SEPARATE:
			case ePopupType.LIKE_SEPARATE_OTHER:
				// LIKE_SEPARATE and LIKE_SEPARATE_OTHER share slot 49. Init receives true only for
				// LIKE_SEPARATE, and the scroll view is reset after the frame toggle.
				_popupNoTitleS.height = 316f;
				_popupNoTitleS.buttonType = Popup.eButtonType.OK;
				int _POPUP_INDEX_LIKE_SEPARATE = 49;
				if ( _popupLikeSeparate == null ) {
					_popupLikeSeparate = CreateInnerDataOfPopup( _prefabPopupLikeSeparate ).GetComponent<RoomPopupLikeNumSeparate>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( _POPUP_INDEX_LIKE_SEPARATE, _popupLikeSeparate.gameObject );	// 子の追加
				} else {
					_popupNoTitleS.SetActiveChild( _POPUP_INDEX_LIKE_SEPARATE, true );
				}
				_popupLikeSeparate.Init(popupType == ePopupType.LIKE_SEPARATE);

				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() {
					_popupNoTitleS.gameObject.SetActive( false );
					_popupNoTitleS.gameObject.SetActive( true );
					_popupLikeSeparate.ResetScrollView();
				} );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
				break;

			//============================================================
			case ePopupType.CHANGE_ROOM_NAME_CONFIRM:
			case ePopupType.CHANGE_ROOM_MAIN_SET_CONFIRM:
			case ePopupType.CHANGE_ROOM_NAME_MAIN_CONFIRM:
			case ePopupType.MYSET_CHANGE_NAME_CONFIRM:
				// The four confirm types share RoomPopupChangeNameConfirm in slot 52. The nested
				// switch gives each its own text type.
				_popupNoTitleS.height = 300f;
				_popupNoTitleS.buttonType = Popup.eButtonType.OK;	// 「OK」ボタン

				if ( _popupChangeNameConfirm == null ) {
					_popupChangeNameConfirm = CreateInnerDataOfPopup( _prefabPopupChangeNameConfirm ).GetComponent<RoomPopupChangeNameConfirm>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 52, _popupChangeNameConfirm.gameObject );	// 子の追加
				} else {
					_popupNoTitleS.SetActiveChild( 52, true );
				}

				switch( popupType ) {
				case ePopupType.CHANGE_ROOM_NAME_CONFIRM: _popupChangeNameConfirm.SetTextType( RoomPopupChangeNameConfirm.eChangeType.NAME_ONLY );			break;
				case ePopupType.CHANGE_ROOM_MAIN_SET_CONFIRM: _popupChangeNameConfirm.SetTextType( RoomPopupChangeNameConfirm.eChangeType.MAIN_SETTING_ONLY ); break;
				case ePopupType.CHANGE_ROOM_NAME_MAIN_CONFIRM: _popupChangeNameConfirm.SetTextType( RoomPopupChangeNameConfirm.eChangeType.NAME_AND_MAIN ); break;
				case ePopupType.MYSET_CHANGE_NAME_CONFIRM:
					_popupChangeNameConfirm.SetTextType( RoomPopupChangeNameConfirm.eChangeType.MYSET_NAME );
					break;
				}
				

				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
			break;

			//============================================================
			case ePopupType.LVUP_OTHER_ROOM_COMPLETE:
				// LVUP_OTHER_ROOM_COMPLETE reuses the slot 52 content with a close button and does
				// not call SetTextType.
				_popupNoTitleS.height = 300f;
				_popupNoTitleS.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン
				
				if ( _popupChangeNameConfirm == null ) {
					_popupChangeNameConfirm = CreateInnerDataOfPopup( _prefabPopupChangeNameConfirm ).GetComponent<RoomPopupChangeNameConfirm>();// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 52, _popupChangeNameConfirm.gameObject );	// 子の追加
				} else {
					_popupNoTitleS.SetActiveChild( 52, true );
				}

				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
			break;
			//============================================================
			case ePopupType.ITEM_RECEIVE:
				// ITEM_RECEIVE unboxes arg[0] as int and casts it to the reward type; arg[1] and
				// arg[2] are ints and arg[3] a string. The height is fixed at 390.
				_popupNoTitleS.buttonType = Popup.eButtonType.OK;	// 「OK」ボタン

				if ( _popupItemReceive == null ) {
					_popupItemReceive = CreateInnerDataOfPopup( _prefabPopupItemReceive ).GetComponent<RoomPopupItemReceive>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 56, _popupItemReceive.gameObject );	// 子の追加
					_popupItemReceive.Init();
				} else {
					_popupNoTitleS.SetActiveChild( 56, true );
				}
				_popupItemReceive.SetPopupData( (GameDefine.eRewardType)(int)arg[0] , (int)arg[1], (int)arg[2], (string)arg[3] );

				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成
				// On close, the controller's CallbackPopupItemReceive runs. This callback stays
				// registered and is not removed here.
				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_CLOSE, delegate() { roomController.CallbackPopupItemReceive();} );
				_popupNoTitleS.height = 390f;	// ポップアップの高さ設定
				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}
					
				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
			break;
			//============================================================
			case ePopupType.ALL_RECEIPT:
				// ALL_RECEIPT uses slot 57. The on/off callback is wired once, at build time;
				// reuse resets the check buttons instead. Possession data is refreshed on both
				// paths.
				_popupTitleL.height = 560f;	// ポップアップの高さ設定
				_popupTitleL.buttonType = Popup.eButtonType.YES_NO;	// 「Yes」「No」ボタン

				if ( _popupAllReceipt == null ) {
					_popupAllReceipt = CreateInnerDataOfPopup( _prefabPopupAllReceipt ).GetComponent<RoomPopupAllReceipt>();	// インナーデータ生成、コンポーネント取得
					_popupTitleL.AddChild( 57, _popupAllReceipt.gameObject );	// 子の追加
					_popupAllReceipt.Init();
					_popupAllReceipt.SetPossessionData();
					_popupAllReceipt.CallbackOnOffButton = new RoomPopupAllReceipt.CallbackOnOffButtonFunc( CallbackOnOffButtonForTitleL );
				} else {
					_popupTitleL.SetActiveChild( 57, true );
					_popupAllReceipt.InitCheckButton();
					_popupAllReceipt.SetPossessionData();
				}

				_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleL.gameObject.SetActive( false ); _popupTitleL.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}

				_popupTitleL.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleL );
			break;
			//============================================================
			case ePopupType.ALL_RECEIPT_RESULT:
				// ALL_RECEIPT_RESULT uses slot 58 and re-initialises on every open with arg[0] and
				// arg[1].
				_popupNoTitleS.height = 320f;	// ポップアップの高さ設定
				_popupNoTitleS.buttonType = Popup.eButtonType.OK;	// 「OK」ボタン

				if ( _popupAllReceiptResult == null ) {
					_popupAllReceiptResult = CreateInnerDataOfPopup( _prefabPopupAllReceiptResult ).GetComponent<RoomPopupAllReceiptResult>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 58, _popupAllReceiptResult.gameObject );	// 子の追加
				} else {
					_popupNoTitleS.SetActiveChild( 58, true );
				}
				_popupAllReceiptResult.Init( (int)arg[ 0 ], (int)arg[ 1 ] );
				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); } );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupNoTitleS.Open();	// ポップアップを開く
				_openPopupList.Add( _popupNoTitleS );
				break;
			//============================================================
			case ePopupType.MYSET_LIST:
			{
				// マイセット用
				bool isCheck = (bool)arg[0];
				// arg[0] must be a boxed bool. The footer is disabled at call time and enabled
				// again in AFTER_OPEN, after FinishOpenPopup.
				SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled( false );
				_popupTitleL.height = 590f;	// ポップアップの高さ設定
				_popupTitleL.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン
			
				if ( _popupMysetList == null ) {
					_popupMysetList = CreateInnerDataOfPopup( _prefabPopupMysetList ).GetComponent<RoomPopupMysetList>();	// インナーデータ生成、コンポーネント取得
					_popupTitleL.AddChild( 59, _popupMysetList.gameObject );	// 子の追加
					_popupMysetList.Init();
				} else {
					_popupTitleL.SetActiveChild( 59, true );
				}

				// When the reset flag is false the panel is updated at once. When it is true, no
				// update runs here.
				_popupMysetList.isReset = isCheck;
				if ( _popupMysetList.isReset == false ) {
					_popupMysetList.UpdatePanel();
				}
				_popupTitleL.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleL.gameObject.SetActive( false ); _popupTitleL.gameObject.SetActive( true ); _popupMysetList.FinishOpenPopup(); SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled( true );
				} );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成

				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleL.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}

				_popupTitleL.Open();	// ポップアップを開く
				_openPopupList.Add( _popupTitleL );
				break;
			}
			//============================================================
			// 以下 マイセット用記述
			case ePopupType.MYSET_CONFIRM_CLEAR:
			case ePopupType.MYSET_CONFIRM_SAVE:
			case ePopupType.MYSET_CONFIRM_OVER_WRITE:
			case ePopupType.MYSET_CONFIRM_LOAD:
			case ePopupType.MYSET_CONFIRM_STORE_OVERFLOW:
			{
				// The footer is disabled until AFTER_OPEN, and arg[0] is stored as the
				// controller's selected my-set id for the handlers to use.
				SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled( false );
				int seledctId = (int)arg[ 0 ];
				roomController.mysetSeledctId = seledctId;
				if ( _poupMysetConfirm == null ) {
					_poupMysetConfirm = CreateInnerDataOfPopup( _prefabPopupMysetConfir ).GetComponent<RoomPopupMysetConfirm>();	// インナーデータ生成、コンポーネント取得
					_popupTitleS.AddChild( 60, _poupMysetConfirm.gameObject );	// 子の追加
				} else {
					_popupTitleS.SetActiveChild( 60, true );
				}

				_popupTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() { _popupTitleS.gameObject.SetActive( false ); _popupTitleS.gameObject.SetActive( true ); SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled( true );
				} );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成
				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
					_popupTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, popupButtonEventDelegateList[1] );
				}

				// Each confirm type sets its own layout and height. Four of them pass SetObject a
				// delegate that opens the frame, so the content decides when it appears.
				// STORE_OVERFLOW passes null and is opened directly below.
				switch( popupType ) {
					//--------------------
				case ePopupType.MYSET_CONFIRM_CLEAR:
					_popupTitleS.buttonType = Popup.eButtonType.YES_NO;
					_popupTitleS.height = _poupMysetConfirm.GetPopupHeight( RoomPopupMysetConfirm.eConfirmType.CONFIRM_CLEAR );
					_poupMysetConfirm.SetObject( RoomPopupMysetConfirm.eConfirmType.CONFIRM_CLEAR, seledctId, delegate() { _popupTitleS.Open(); } );
					break;
					//--------------------
				case ePopupType.MYSET_CONFIRM_SAVE:
					_popupTitleS.buttonType = Popup.eButtonType.MYSET_SAVE_CANCEL;
					_popupTitleS.height = _poupMysetConfirm.GetPopupHeight( RoomPopupMysetConfirm.eConfirmType.CONFIRM_SAVE );
					_poupMysetConfirm.SetObject( RoomPopupMysetConfirm.eConfirmType.CONFIRM_SAVE, seledctId, delegate() { _popupTitleS.Open(); } );
					break;
					//--------------------
				case ePopupType.MYSET_CONFIRM_OVER_WRITE:
					_popupTitleS.buttonType = Popup.eButtonType.MYSET_OVERWRITE_CANCEL;
					_popupTitleS.height = _poupMysetConfirm.GetPopupHeight( RoomPopupMysetConfirm.eConfirmType.CONFIRM_OVER_WRITHE );
					_poupMysetConfirm.SetObject( RoomPopupMysetConfirm.eConfirmType.CONFIRM_OVER_WRITHE, seledctId, delegate() { _popupTitleS.Open(); } );
					break;
					//--------------------
				case ePopupType.MYSET_CONFIRM_LOAD:
					_popupTitleS.buttonType = Popup.eButtonType.YES_NO;
					_popupTitleS.height = _poupMysetConfirm.GetPopupHeight( RoomPopupMysetConfirm.eConfirmType.CONFIRM_LOAD );
					_popupTitleS.secondButtonSeId = SoundDefine.eSeId.Room_Set;
					// LOAD also needs arg[1] and arg[2] as boxed ints and arg[3] as a boxed bool,
					// and gives its second button the Room_Set sound.
					_poupMysetConfirm.SetObject( RoomPopupMysetConfirm.eConfirmType.CONFIRM_LOAD, seledctId, delegate() { _popupTitleS.Open(); }, (int)arg[ 1 ], (int)arg[ 2 ], (bool)arg[ 3 ]);
					break;
					//--------------------
				case ePopupType.MYSET_CONFIRM_STORE_OVERFLOW:
					_popupTitleS.buttonType = Popup.eButtonType.ROOMITEM_CANCEL;
					_popupTitleS.height = _poupMysetConfirm.GetPopupHeight( RoomPopupMysetConfirm.eConfirmType.CONFIRM_STORE_OVER );
					// STORE_OVERFLOW needs arg[1] and arg[2] as boxed ints.
					_poupMysetConfirm.SetObject( RoomPopupMysetConfirm.eConfirmType.CONFIRM_STORE_OVER, seledctId, null, (int)arg[ 1 ], (int)arg[ 2 ] );
					break;
				}
				if ( popupType == ePopupType.MYSET_CONFIRM_STORE_OVERFLOW ) {
					_popupTitleS.Open();	// ポップアップを開く
				}
				// The frame is added to _openPopupList at call time, even for types whose Open
				// waits for the content's callback.
				_openPopupList.Add( _popupTitleS );
			}
			break;
			//============================================================
			case ePopupType.MYSET_RESULT_LOAD:
			case ePopupType.MYSET_RESULT_LOAD_WARNING:
			case ePopupType.MYSET_RESULT_SAVE:
			case ePopupType.MYSET_RESULT_DELETE:
			case ePopupType.MYSET_RESULT_CANT_REPLACE:
			case ePopupType.MYSET_RESULT_CANT_REPLACE_ITEM_MAX:
			{
				int seledctId = (int)arg[ 0 ];
				SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled( false );
				// The height starts at 0 and each result type replaces it with the content's
				// GetPopupHeight. The footer is disabled until AFTER_OPEN.
				_popupNoTitleS.height = 0f;
				_popupNoTitleS.buttonType = Popup.eButtonType.CLOSE;	// ×ボタン
				
				if ( _poupMysetResult == null ) {
					_poupMysetResult = CreateInnerDataOfPopup( _prefabPopupMysetResult ).GetComponent<RoomPopupMysetResult>();	// インナーデータ生成、コンポーネント取得
					_popupNoTitleS.AddChild( 66, _poupMysetResult.gameObject );	// 子の追加
				} else {
					_popupNoTitleS.SetActiveChild( 66, true );
				}
				_popupNoTitleS.SetCallbackFuncForTimingAction( Popup.eCallbackTiming.AFTER_OPEN, delegate() {
					_popupNoTitleS.gameObject.SetActive( false ); _popupNoTitleS.gameObject.SetActive( true ); SingletonMonoBehaviour<SceneManager>.instance.SetFooterEnabled( true );
				} );	// SPの回り込みが途中で切れるのでポップアップ非アクティブ→アクティブで強制再生成
				if ( _popupButtonEventDelegateDatas.ContainsKey( popupType ) ) {		// コールバック設定
					List<EventDelegate> popupButtonEventDelegateList = _popupButtonEventDelegateDatas[popupType];
					_popupNoTitleS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, popupButtonEventDelegateList[0] );
				}
				// LOAD, LOAD_WARNING and SAVE pass Init a delegate that opens the frame. DELETE,
				// CANT_REPLACE and CANT_REPLACE_ITEM_MAX pass null and open at once.
				switch( popupType ) {
					//--------------------
				case ePopupType.MYSET_RESULT_LOAD:
					_popupNoTitleS.height = _poupMysetResult.GetPopupHeight(RoomPopupMysetResult.eMysetResultType.RESULT_LOAD, RoomPopupMysetResult.eMysetWarningType.NONE);
					_poupMysetResult.Init( RoomPopupMysetResult.eMysetResultType.RESULT_LOAD, seledctId, delegate() { _popupNoTitleS.Open(); }, RoomPopupMysetResult.eMysetWarningType.NONE );
					break;
					//--------------------
				case ePopupType.MYSET_RESULT_LOAD_WARNING:
					// arg[1] is a boxed int cast to the warning type, and it drives both the
					// height and Init.
					RoomPopupMysetResult.eMysetWarningType type = (RoomPopupMysetResult.eMysetWarningType)((int)arg[ 1 ]);

					_popupNoTitleS.height = _poupMysetResult.GetPopupHeight( RoomPopupMysetResult.eMysetResultType.RESULT_LOAD_WARNING, type );
					_poupMysetResult.Init( RoomPopupMysetResult.eMysetResultType.RESULT_LOAD_WARNING, seledctId, delegate() { _popupNoTitleS.Open(); }, type );
					break;
					//--------------------
				case ePopupType.MYSET_RESULT_SAVE:
					_popupNoTitleS.height = _poupMysetResult.GetPopupHeight(RoomPopupMysetResult.eMysetResultType.RESULT_SAVE, RoomPopupMysetResult.eMysetWarningType.NONE);
					_poupMysetResult.Init( RoomPopupMysetResult.eMysetResultType.RESULT_SAVE, seledctId, delegate() { _popupNoTitleS.Open(); }, RoomPopupMysetResult.eMysetWarningType.NONE );
					break;
					//--------------------
				case ePopupType.MYSET_RESULT_DELETE:
					_popupNoTitleS.height = _poupMysetResult.GetPopupHeight(RoomPopupMysetResult.eMysetResultType.RESULT_DELETE, RoomPopupMysetResult.eMysetWarningType.NONE);
					_poupMysetResult.Init( RoomPopupMysetResult.eMysetResultType.RESULT_DELETE, seledctId, null, RoomPopupMysetResult.eMysetWarningType.NONE );
					_popupNoTitleS.Open();	// ポップアップを開く
					break;
					//--------------------
				case ePopupType.MYSET_RESULT_CANT_REPLACE:
					_popupNoTitleS.height = _poupMysetResult.GetPopupHeight(RoomPopupMysetResult.eMysetResultType.RESULT_ERROR, RoomPopupMysetResult.eMysetWarningType.NONE);
					_poupMysetResult.Init( RoomPopupMysetResult.eMysetResultType.RESULT_ERROR, seledctId, null, RoomPopupMysetResult.eMysetWarningType.NONE );
					_popupNoTitleS.Open();	// ポップアップを開く
					break;
				//--------------------
				case ePopupType.MYSET_RESULT_CANT_REPLACE_ITEM_MAX:
					_popupNoTitleS.height = _poupMysetResult.GetPopupHeight( RoomPopupMysetResult.eMysetResultType.RESULT_ERROR_ITEM_MAX, RoomPopupMysetResult.eMysetWarningType.NONE );
					_poupMysetResult.Init( RoomPopupMysetResult.eMysetResultType.RESULT_ERROR_ITEM_MAX, seledctId, null, RoomPopupMysetResult.eMysetWarningType.NONE );
					_popupNoTitleS.Open();	// ポップアップを開く
					break;
				}
				// The frame is listed at call time, whether it opened directly or will open from
				// the content's callback.
				_openPopupList.Add( _popupNoTitleS );
			}
			break;
			//============================================================
			}	// switch
		}       // OpenPopup()
	}
}
