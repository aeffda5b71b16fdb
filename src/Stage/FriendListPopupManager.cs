/*
 * Builds and drives the friend-list screen's dialogs. Each Create* method instantiates a frame
 * prefab under the friend list panel and attaches an inner content prefab to it. It then fills the
 * caller's EventDelegate parameters with the popup and its inner controls, binds them to buttons,
 * and leaves the popup closed. Open(type) later fills content, mostly from
 * TempData.selectFriendTemp, opens the matching prebuilt popup and records it as active;
 * ClosePopup, IsPopupOpen and CallbackOnOffButton all act on that active popup. A Create* method
 * must run before Open for its type, because Open reads the stored fields without null checks.
 * Server error codes map to static texts shown through SceneManager.OpenSimplePopup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
		/// <summary>
		/// Keeps one prebuilt Popup per dialog plus typed handles to its inner content component,
		/// and tracks a single active popup at a time through _activePopup and _activePopupType.
		/// </summary>
		public class FriendListPopupManager : MonoBehaviour
		{
				/// <summary>
				/// Every member after NONE takes the next consecutive value, so inserting a member
				/// renumbers all later ones. In this class's Open, the values with no case (NONE,
				/// APPROVAL_WAIT, RENAME and others) only set _activePopupType and open nothing;
				/// Open is virtual.
				/// </summary>
				public enum ePopupType
				{
						NONE = 0,
						SORT_SETTING,
						COMMENT,
						COMMENT_SEND,
						COMMENT_ERROR,
						COMMENT_BLANK_ERROR,
						REMOVE,
						REMOVE_SUCCESS,
						APPLYING_CANCEL,
						APPLYING_CANCEL_SUCCESS,
						APPROVAL_WAIT,	//使わない
						APPROVAL,
						APPROVAL_SUCCESS,
						APPROVAL_CANCEL,
						APPROVAL_CANCEL_SUCCESS,
						APPLY,
						APPLY_SUCCESS,
						SEARCH,
						SEARCH_NOT_FOUND,
						SEARCH_RESULT,
						SEARCH_RESULT_COMMENT,
						SEARCH_RESULT_APPROVAL,
						IDLE_DETAIL,
						//リネーム
						RENAME,
						RENAME_SUCCESS,
						//編集コメント
						EDIT_COMMENT,
						EDIT_COMMENT_SUCCESS,
						//プレイヤーID
						COPY_ID_SUCCESS,
						//ファン人数
						FAN_NUM_DETAIL,
						IDLE_DETAIL_PROFILE,
						GUEST_SETTING_EDIT_SORT,
						GUEST_SETTING_EDIT_CONFIRM,
						//名刺要求
						NAMECARD_REQUEST,
						NAMECARD_RESULT,
				};

				/// <summary>
				/// Passed as the depth and sort order arguments of OpenSimplePopup for every error
				/// popup that OpenApiErrorResultPopup shows.
				/// </summary>
				public const int	ERR_POPUP_DEPTH							= 2500;
				public const int	ERR_POPUP_SORT_ORDER			= 10500;

		
				//フレンド登録不可（所持上限）
				public const int ERR_FRINED_COUNT_OVER					= 1451;
				//フレンド登録不可（連携相手の所持上限）
				public const int ERR_PARTNER_FRIEND_COUNT_OVER	= 1452;
				//フレンド登録不可（既にフレンド）
				public const int ERR_IS_FRIEND							          = 1453;
				//フレンド登録不可（申請件数過多）
				public const int ERR_REQUEST_MAX						        = 1454;
				//フレンド登録不可（既にフレンド申請中）
				public const int ERR_IS_FRIEND_APPLY					      = 1455;
				//申請の取得に失敗
				public const int ERR_GET_UNREAD_FRIEND_REQUEST		  = 1456;
				//ユーザーが見つからない
				public const int ERR_SEARCH_USER_NOT_FOUND				  = 1457;
				//フレンド申請件数上限
				public const int ERR_FRIEND_UNREAD_REQUEST_MAX			= 1458;
				//フレンド申請のお知らせが見つからない
				public const int ERR_FRIEND_APPLY_NOT_FOUND				  = 1459;
				//拒否不可，フレンド申請破棄不可
				public const int ERR_FRIEND_DENY_NOT_FOUND_ERROR	= 1460;
				//申請取消（申請取消不可）
				public const int ERR_FRIEND_CANCEL_NOT_FOUND_ERROR	= 1461;
				//フレンド申請の承認に失敗
				public const int ERR_FRIEND_ACCEPT_NOT_FOUND_ERROR	= 1462;
		
		
				//コメントの文字数が6文字以上
				public const int ERR_COMMENT_LENGHT				= 1551;
				//コメントに使用してはいけない文字を使用している
				public const int ERR_NG_WORD_ERROR				= 207;
		
				//フレンド登録不可（所持上限）
				protected const StaticText.TextId ERR_MESSAGE_FRINED_COUNT_OVER					= StaticText.TextId.ServerError1451;
				//フレンド登録不可（連携相手の所持上限）
				protected const StaticText.TextId ERR_MESSAGE_PARTNER_FRIEND_COUNT_OVER         = StaticText.TextId.ServerError1452;
				//フレンド登録不可（既にフレンド）
				protected const StaticText.TextId ERR_MESSAGE_IS_FRIEND                          = StaticText.TextId.ServerError1453;
				//フレンド登録不可（申請件数過多）
				protected const StaticText.TextId ERR_MESSAGE_REQUEST_MAX                        = StaticText.TextId.ServerError1454;
				//フレンド登録不可（既にフレンド申請中）
				protected const StaticText.TextId ERR_MESSAGE_IS_FRIEND_APPLY                    = StaticText.TextId.ServerError1455;
				//申請の取得に失敗
				protected const StaticText.TextId ERR_MESSAGE_GET_UNREAD_FRIEND_REQUEST          = StaticText.TextId.ServerError1456;
				//ユーザーが見つからない
				protected const StaticText.TextId ERR_MESSAGE_SEARCH_USER_NOT_FOUND              = StaticText.TextId.ServerError1457;
				//フレンド申請件数上限
				protected const StaticText.TextId ERR_MESSAGE_FRIEND_UNREAD_REQUEST_MAX          = StaticText.TextId.ServerError1458;
				//フレンド申請のお知らせが見つからない
				protected const StaticText.TextId ERR_MESSAGE_FRIEND_APPLY_NOT_FOUND             = StaticText.TextId.ServerError1459;
				//フレンド申請の承認に失敗
				protected const StaticText.TextId ERR_MESSAGE_FRIEND_ACCEPT_NOT_FOUND_ERROR      = StaticText.TextId.ServerError1462;
		
		
				//コメントの文字数が6文字以上
				protected const StaticText.TextId ERR_MESSAGE_COMMENT_LENGHT                     = StaticText.TextId.ServerError1551;
				//コメントに使用してはいけない文字を使用している
				protected const StaticText.TextId ERR_MESSAG_NG_WORD_ERROR                       = StaticText.TextId.ServerError0207;
		
				//フレンド申請のお知らせが見つからない
				protected const StaticText.TextId ERR_POPUP_TITLE                         = StaticText.TextId.Friend0068;
				//フレンド申請のお知らせが見つかりませんでした。
				protected const StaticText.TextId ERR_POPUP_EXPLAIN                       = StaticText.TextId.ServerError9999;
		
				/// <summary>
				/// Values assigned to Popup.height at creation. COMMENT_ERROR serves both comment
				/// error popups, REMOVE serves all five FriendDataDisplay confirmations and
				/// COMMENT_SEND serves the shared label-only popup; the search and name card popups
				/// pass literal heights instead.
				/// </summary>
				protected const int POPUP_HEIGHT_SORT = 316;
				protected const int POPUP_HEIGHT_COMMENT = 550;
				protected const int POPUP_HEIGHT_COMMENT_SEND = 290;
				protected const int POPUP_HEIGHT_COMMENT_ERROR = 378;
				protected const int POPUP_HEIGHT_REMOVE = 400;
				protected const int POPUP_HEIGHT_IDLEDETAIL = 600;
		
				protected const StaticText.TextId MESSAGE_COMMENT_SEND              = StaticText.TextId.Friend0040;
				protected const StaticText.TextId MESSAGE_REMOVE_SUCCESS            = StaticText.TextId.Friend0041;
				protected const StaticText.TextId MESSAGE_APPLYING_CANCEL_SUCCESS   = StaticText.TextId.Friend0035;
				protected const StaticText.TextId MESSAGE_APPROVAL_SUCCESS          = StaticText.TextId.Friend0036;
				protected const StaticText.TextId MESSAGE_APPROVAL_CANCEL           = StaticText.TextId.Friend0037;
				protected const StaticText.TextId MESSAGE_APPLY_SUCCESS             = StaticText.TextId.Friend0027;
				protected const StaticText.TextId MESSAGE_SEARCH_NOT_FOUND          = StaticText.TextId.Friend0034;
		
				/// <summary>
				/// Title and explanation texts that CreatePopupComment writes once into the comment
				/// content; Open does not set them again.
				/// </summary>
				protected const StaticText.TextId TITLE_COMMENT_INPUT   = StaticText.TextId.Friend0024;
				protected const StaticText.TextId EXPLAIN_COMMENT_INPUT = StaticText.TextId.Friend0058;
				protected const StaticText.TextId TITLE_REMOVE          = StaticText.TextId.Friend0028;
				protected const StaticText.TextId EXPLAIN_REMOVE        = StaticText.TextId.Friend0029;
				protected const StaticText.TextId TITLE_APPLYING_CANCEL = StaticText.TextId.Friend0022;
				protected const StaticText.TextId EXPLAIN_APPLYING_CANCEL = StaticText.TextId.Friend0023;
				protected const StaticText.TextId TITLE_APPROVAL      = StaticText.TextId.Friend0030;
				protected const StaticText.TextId EXPLAIN_APPROVAL    = StaticText.TextId.Friend0031;
				protected const StaticText.TextId TITLE_APPROVAL_CANCEL = StaticText.TextId.Friend0032;
				protected const StaticText.TextId EXPLAIN_APPROVAL_CANCEL = StaticText.TextId.Friend0033;
				protected const StaticText.TextId TITLE_SEND_APPLY = StaticText.TextId.Friend0066;
				protected const StaticText.TextId EXPLAIN_SEND_APPLY   = StaticText.TextId.Friend0026;
		
				/// <summary>
				/// Parent object for every popup frame created here. Open also reads it for the
				/// current sortType and for the scroll manager that is re-enabled when the detail
				/// popup closes.
				/// </summary>
				[SerializeField] private FriendListBase _friendListPanel = null;
		
				/// <summary>
				/// Set by Open to the popup it chose. For the card-based types it is assigned
				/// straight away, while the Popup's own Open call runs later inside the card
				/// download callback.
				/// </summary>
				protected Popup _activePopup;
				/// <summary>
				/// Assigned first thing in Open for every type, including types that open nothing.
				/// </summary>
				protected ePopupType _activePopupType;
				/// <summary>
				/// Frame popups, each built once by its matching Create* method and null until
				/// then; Open only reopens them and never creates them.
				/// </summary>
				protected Popup _popupComment;
				protected Popup _popupCommentError;
				protected Popup _popupCommentBlankError;
				protected Popup _popupRemove;
				protected Popup _popupApplyingCancel;
				protected Popup _popupApproval;
				protected Popup _popupApprovalCancel;
				protected Popup _popupApply;
				protected Popup _popupSearch;
				/// <summary>
				/// Shared by every success or notice type (comment sent, removed, applying
				/// cancelled, approved, approval cancelled, applied, search not found); Open
				/// overwrites its label text on each use.
				/// </summary>
				protected Popup _popupLabelOnlyS;
				protected Popup _popupIdleDetail;
				private Popup _popupSort;
				private Popup _popupSearchResult;
				private Popup _popupSearchResultComment;
				private Popup _popupSearchResultApproval;
				/// <summary>
				/// Inner content of the yes/no confirmation popups; SetCardData fills each one with
				/// the selected friend's card texture and emblem before its frame opens.
				/// </summary>
				protected FriendDataDisplay _friendDisplayRemove;
				protected FriendDataDisplay _friendDisplayApplyingCancel;
				protected FriendDataDisplay _friendDisplayApproval;
				protected FriendDataDisplay _friendDisplayApprovalCancel;
				protected FriendDataDisplay _friendDisplayApply;
				/// <summary>
				/// Handles to inner content components, taken with GetComponent from each
				/// instantiated inner prefab. They are null if a prefab lacks that component.
				/// </summary>
				protected PopupLabelOnly _labelOnlyPopupS;
				protected FriendCommentPopup _friendCommentPopup;
				protected MemberPopupIdolDetail _idleDetailPopup;
				private FriendListSortPopup _friendListSortPopup;
				private FriendSearchResultPopup _friendSearchResult;
				private FriendSearchResultPopup _friendSearchResultComment;
				private FriendSearchResultPopup _friendSearchResultApproval;
				private FriendSearchPopup _friendSearchPopup;
		
				/// <summary>
				/// Index of the button that CallbackOnOffButton toggles; the COMMENT case sets it
				/// to SECOND, and nothing shown here sets it otherwise.
				/// </summary>
				protected Popup.eButtonIndex _buttonIndex;
				/// <summary>
				/// Name card request dialog and its result dialog, with their inner content
				/// components exposed through the public properties below.
				/// </summary>
				protected Popup _popupNameCardRequest;
				protected Popup _popupNameCardRequestResult;
				private FriendNameCardRequestPopup _friendNameCardRequest;
				private FriendNameCardRequestResultPopup _friendNameCardRequestResult;
				/// <summary>
				/// Written by OpenErrorResultPopup and read back by OpenResultPopup when it shows
				/// the error.
				/// </summary>
				private int _errorCode;
				private System.Action _errorCallBack;
		
				/// <summary>
				/// Prefabs assigned in the Unity Inspector. The four
				/// TitleL/TitleS/NoTitleL/NoTitleS prefabs are frames; the rest are inner content
				/// placed into a frame by setInnerDataOfPopup.
				/// </summary>
				[SerializeField] protected GameObject _prefabPopupNoTitleL;
				[SerializeField] protected GameObject _prefabPopupNoTitleS;
				[SerializeField] protected GameObject _prefabPopupTitleL;
				[SerializeField] protected GameObject _prefabPopupTitleS;
				[SerializeField] protected GameObject _prefabPopupLabelOnly;
				[SerializeField] protected GameObject _prefabPopupIdleDetail;
				[SerializeField] protected GameObject _prefabFriendListPopupSort;
				[SerializeField] protected GameObject _prefabFriendCommentPopup;
				[SerializeField] protected GameObject _prefabFriendCommentPopupError;
				[SerializeField] protected GameObject _prefabFriendCommentPopupBlankError;
				[SerializeField] private GameObject _prefabPopupSearch;
				[SerializeField] private GameObject _prefabPopupSearchResult;
				[SerializeField] private GameObject _prefabPopupSearchResultComment;
				[SerializeField] private GameObject _prefabPopupSearchResultApproval;
				[SerializeField] protected GameObject _prefabPopupFriendDataDisplay;
				[SerializeField] protected GameObject _prefabPopupFriendNameCardRequest;
				[SerializeField] protected GameObject _prefabPopupFriendNameCardRequestResult;
		/// <summary>
		/// Read-only accessors for the active popup and its type, plus inner components that
		/// callers read input from or fill with data. Each returns its field as it stands, which is
		/// null before the matching Create* call.
		/// </summary>
		public Popup activePopup
		{
			get
			{
				return _activePopup;
			}
		}

		public ePopupType activePopupType
		{
			get
			{
				return _activePopupType;
			}
		}

		public FriendSearchPopup friendSearchPopup
		{
			get
			{
				return _friendSearchPopup;
			}
		}

		public FriendCommentPopup friendCommentPopup
		{
			get
			{
				return _friendCommentPopup;
			}
		}

		public MemberPopupIdolDetail idleDetailPopup
		{
			get
			{
				return _idleDetailPopup;
			}
		}

		public FriendNameCardRequestPopup friendNameCardRequest
		{
			get
			{
				return _friendNameCardRequest;
			}
		}

		public FriendNameCardRequestResultPopup friendNameCardRequestResult
		{
			get
			{
				return _friendNameCardRequestResult;
			}
		}

				/// <summary>
				/// Opens the prebuilt popup for type. Plain notice types set a label text and open
				/// at once. Card-based types hand the opening to SetCardData, which loads the card
				/// texture asynchronously and opens the frame in its callback.
				/// </summary>
				public virtual void Open (ePopupType type) {
						_activePopupType = type;
		
						switch( type ) {
						// The radio buttons are set from the panel's current sortType before
						// opening, so the dialog starts on the active sort.
						case ePopupType.SORT_SETTING:
								_friendListSortPopup.SetRadioButton( _friendListPanel.sortType );
								_popupSort.Open();
								_activePopup = _popupSort;
								break;
				
						case ePopupType.COMMENT:
								// The SECOND button is disabled now and again just before each
								// opening. It stays off until the comment content calls
								// CallbackOnOffButton with true; that delegate was handed to it in
								// CreatePopupComment.
								_buttonIndex = Popup.eButtonIndex.SECOND;
								_popupComment.SetEnabledButton( _buttonIndex, false );
								_popupComment.SetCallbackFuncBeforeOpningPopup( delegate {
										_popupComment.SetEnabledButton(Popup.eButtonIndex.SECOND, false);
								} );
								// The comment content is passed to SetCardData as a
								// FriendDataDisplay, so its card image loads before the frame
								// opens.
								SetCardData(SingletonMonoBehaviour<TempData>.instance.selectFriendTemp, _friendCommentPopup, callback: delegate {
										_popupComment.Open();
								});
								_activePopup = _popupComment;
								break;
				
						case ePopupType.COMMENT_SEND:
								_labelOnlyPopupS.SetText( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Friend0040 ) );
								// When this notice closes, CheckMissionReward runs and queues any
								// pending mission reward. APPLY_SUCCESS uses the same after-close
								// hook.
								_popupLabelOnlyS.SetCallbackFuncAfterClosingPopup( CheckMissionReward );
								_popupLabelOnlyS.Open();
								_activePopup = _popupLabelOnlyS;
								break;
				
						case ePopupType.COMMENT_ERROR:
								_popupCommentError.Open();
								_activePopup = _popupCommentError;
								break;
				
						case ePopupType.COMMENT_BLANK_ERROR:
								_popupCommentBlankError.Open();
								_activePopup = _popupCommentBlankError;
								break;
								
						case ePopupType.REMOVE:
								// Assigned before the card download, so ClosePopup and IsPopupOpen
								// already target this popup while it is still loading.
								_activePopup = _popupRemove;
								SetCardData(SingletonMonoBehaviour<TempData>.instance.selectFriendTemp, _friendDisplayRemove, callback: delegate {
										_popupRemove.Open();
								});
								break;
				
						case ePopupType.REMOVE_SUCCESS:
								_labelOnlyPopupS.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0041));
								_popupLabelOnlyS.Open();
								_activePopup = _popupLabelOnlyS;
								break;
				
						case ePopupType.APPLYING_CANCEL:
								_activePopup = _popupApplyingCancel;
								SetCardData(SingletonMonoBehaviour<TempData>.instance.selectFriendTemp, _friendDisplayApplyingCancel, callback: delegate {
										_popupApplyingCancel.Open();
								});
								break;
				
						case ePopupType.APPLYING_CANCEL_SUCCESS:
								_labelOnlyPopupS.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0035));
								_popupLabelOnlyS.Open();
								_activePopup = _popupLabelOnlyS;
								break;
				
						case ePopupType.APPROVAL:
								_activePopup = _popupApproval;
								SetCardData(SingletonMonoBehaviour<TempData>.instance.selectFriendTemp, _friendDisplayApproval, callback: delegate {
										_popupApproval.Open();
								});
								break;
				
						case ePopupType.APPROVAL_SUCCESS:
								// The Friend0036 text is used as a format string, with the
								// selected friend's name as argument {0}.
								_labelOnlyPopupS.SetText(string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0036), SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.name));
								_popupLabelOnlyS.Open();
								_activePopup = _popupLabelOnlyS;
								break;
				
						case ePopupType.APPROVAL_CANCEL:
								_activePopup = _popupApprovalCancel;
								SetCardData(SingletonMonoBehaviour<TempData>.instance.selectFriendTemp, _friendDisplayApprovalCancel, callback: delegate {
										_popupApprovalCancel.Open();
								});
								break;
				
						case ePopupType.APPROVAL_CANCEL_SUCCESS:
								_labelOnlyPopupS.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0037));
								_popupLabelOnlyS.Open();
								_activePopup = _popupLabelOnlyS;
								break;
				
						case ePopupType.APPLY:
								_activePopup = _popupApply;
								SetCardData(SingletonMonoBehaviour<TempData>.instance.selectFriendTemp, _friendDisplayApply, callback: delegate {
										_popupApply.Open();
								});
								break;
				
						case ePopupType.APPLY_SUCCESS:
								_labelOnlyPopupS.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0027));
								_popupLabelOnlyS.SetCallbackFuncAfterClosingPopup(CheckMissionReward);
								_popupLabelOnlyS.Open();
								_activePopup = _popupLabelOnlyS;
								break;

						case ePopupType.SEARCH:
								// Any after-close callback left on the search popup is removed
								// before it opens again.
								_popupSearch.RemoveCallbackFuncAfterClosingPopup();
								_popupSearch.Open();
								_activePopup = _popupSearch;
								break;
				
						case ePopupType.SEARCH_NOT_FOUND:
								_labelOnlyPopupS.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0034));
								_popupLabelOnlyS.Open();
								_activePopup = _popupLabelOnlyS;
								break;
				
						case ePopupType.SEARCH_RESULT:
								// The frame opens first and the friend data is set on the result
								// content afterwards; the two other result types below follow the
								// same order.
								_popupSearchResult.Open();
								_activePopup = _popupSearchResult;
								_friendSearchResult.SetFriendData( SingletonMonoBehaviour<TempData>.instance.selectFriendTemp );
								break;
			
						case ePopupType.SEARCH_RESULT_COMMENT:
								_popupSearchResultComment.Open();
								_activePopup = _popupSearchResultComment;
								_friendSearchResultComment.SetFriendData( SingletonMonoBehaviour<TempData>.instance.selectFriendTemp );
								break;
					
						case ePopupType.SEARCH_RESULT_APPROVAL:
								_popupSearchResultApproval.Open();
								_activePopup = _popupSearchResultApproval;
								_friendSearchResultApproval.SetFriendData( SingletonMonoBehaviour<TempData>.instance.selectFriendTemp );
								break;
			
						case ePopupType.IDLE_DETAIL:
								// The right panel is hidden until the opening finishes, then shown
								// by this after-open callback.
								_popupIdleDetail.SetCallbackFuncAfterOpningPopup( delegate {
										_idleDetailPopup.VisibleRightPanel( true );
								} );
								// On close, any voice the detail popup started (playVoiceFlag) is
								// stopped. If the list's scroll view is enabled by default, it is
								// switched back on and passed to StageUtil.RestrictWithinBounds.
								_popupIdleDetail.SetCallbackFuncAfterClosingPopup( delegate {
										if( _idleDetailPopup.playVoiceFlag ) {
												SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
										}
										if( _friendListPanel.scrollManager.defaultEnabledScrollView ){
												_friendListPanel.scrollManager.enabledScrollView = true;
												StageUtil.RestrictWithinBounds( _friendListPanel.scrollManager.GetScrollView() );
										}
								} );
								_idleDetailPopup.VisibleRightPanel( false );
								_popupIdleDetail.Open();
								_activePopup = _popupIdleDetail;
								break;
				
						case ePopupType.NAMECARD_REQUEST:
								_popupNameCardRequest.Open();
								_activePopup = _popupNameCardRequest;
								break;
			
						case ePopupType.NAMECARD_RESULT:
								_popupNameCardRequestResult.Open();
								_activePopup = _popupNameCardRequestResult;
								break;
			
						// Types without a case leave _activePopup at its previous value, though
						// _activePopupType has already changed.
						default:
								break;
						}
				}
		
				/// <summary>
				/// Builds the sort dialog with a decide/cancel pair. Parameter 0 of
				/// delgateButton[0] gets the popup, and that delegate is bound to FIRST. Parameters
				/// 0 and 1 of delgateButton[1] get the radio button group and the popup, and it is
				/// bound to SECOND. Fewer delegates or parameters throw an index exception.
				/// </summary>
				public void CreatePopupSort( params EventDelegate[] delgateButton ) {
						_popupSort = CreateInnerPopupTitleL<FriendListSortPopup>( out _friendListSortPopup, _prefabFriendListPopupSort, POPUP_HEIGHT_SORT, Popup.eButtonType.DECIDE_CANCEL );
						delgateButton[0].parameters[0].value =_popupSort;
						_popupSort.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );
						delgateButton[1].parameters[0].value = _friendListSortPopup._radioButton;
						delgateButton[1].parameters[1].value = _popupSort;
						_popupSort.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, delgateButton[1] );
						// Every Create* method ends with Close, so the popup exists but stays
						// hidden until Open.
						_popupSort.Close();
				}
		
				//プロフィール詳細
				public virtual void CreatePopupIdleDetail( params EventDelegate[] delgateButton ) {
						// The detail frame is built once here with no data and the Normal leader
						// skill display; later opens reuse it.
						_popupIdleDetail = CreateInnerPopupNoTitleL<MemberPopupIdolDetail>( out _idleDetailPopup, _prefabPopupIdleDetail, POPUP_HEIGHT_IDLEDETAIL, Popup.eButtonType.CLOSE );
						_idleDetailPopup.CreateDetailFrame( null, GameDefine.eLeaderSkillDisplay.Normal );
						// The single CLOSE button gets delegate 0, with the popup as its first
						// parameter.
						delgateButton[0].parameters[0].value =_popupIdleDetail;
						_popupIdleDetail.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );
						_popupIdleDetail.Close();
				}
		
				//コメント入力
				public void CreatePopupComment( params EventDelegate[] delgateButton ) {
						// The comment popup gets its fixed title and explanation once. It also
						// receives CallbackOnOffButton so it can enable or disable the active
						// popup's button, and it holds a reference back to its frame through
						// rootPopup.
						_popupComment = CreateInnerPopupTitleS<FriendCommentPopup>( out _friendCommentPopup, _prefabFriendCommentPopup, POPUP_HEIGHT_COMMENT, Popup.eButtonType.DECIDE_CANCEL );
						_friendCommentPopup.SetTitle( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( TITLE_COMMENT_INPUT ) );
						_friendCommentPopup.SetText( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( EXPLAIN_COMMENT_INPUT ) );
						_friendCommentPopup.CallbackOnOffButton = CallbackOnOffButton;
						_friendCommentPopup.rootPopup = _popupComment;
				
						delgateButton[0].parameters[0].value =_popupComment;
						_popupComment.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );
						// The SECOND button's delegate gets the comment input field and the popup,
						// so its handler can read the typed comment.
						delgateButton[1].parameters[0].value = _friendCommentPopup._commentInput;
						delgateButton[1].parameters[1].value = _popupComment;
						_popupComment.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, delgateButton[1] );
						_popupComment.Close();
				}
		
				//コメント入力エラー
				public void CreatePopupCommentError( params EventDelegate[] delgateButton ) {
						// Uses the non-generic builder because no component handle is kept, only
						// the frame; its single CANCEL button gets delegate 0.
						_popupCommentError = CreateInnerPopupTitleS( _prefabFriendCommentPopupError, POPUP_HEIGHT_COMMENT_ERROR, Popup.eButtonType.CANCEL );

						delgateButton[0].parameters[0].value =_popupCommentError;
						_popupCommentError.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );
						_popupCommentError.Close();
				}
		
				//コメント入力エラー（ブランク）
				public void CreatePopupCommentBlankError( params EventDelegate[] delgateButton ) {
						// Same shape as the comment error popup, with an OK button and the
						// blank-error content prefab.
						_popupCommentBlankError = CreateInnerPopupTitleS( _prefabFriendCommentPopupBlankError, POPUP_HEIGHT_COMMENT_ERROR, Popup.eButtonType.OK );

						delgateButton[0].parameters[0].value =_popupCommentBlankError;
						_popupCommentBlankError.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );
						_popupCommentBlankError.Close();
				}
		
				//フレンド解除
				public void CreatePopupRemove( params EventDelegate[] delgateButton ) {
						// This and the next four builders share the FriendDataDisplay prefab and
						// height, differing only in title and text. Both yes/no delegates get the
						// popup itself as parameter 0.
						_popupRemove = CreateInnerPopupTitleS<FriendDataDisplay>(out _friendDisplayRemove, _prefabPopupFriendDataDisplay, POPUP_HEIGHT_REMOVE, Popup.eButtonType.YES_NO );
						_friendDisplayRemove.SetTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0028));
						_friendDisplayRemove.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0029));

						delgateButton[0].parameters[0].value =_popupRemove;
						_popupRemove.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );
						delgateButton[1].parameters[0].value =_popupRemove;
						_popupRemove.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, delgateButton[1] );
						_popupRemove.Close();
				}

				//申請中取消
				public void CreatePopupApplyingCancel( params EventDelegate[] delgateButton ) {
						// Confirmation for withdrawing a sent friend request, set up with the
						// Friend0022/0023 texts.
						_popupApplyingCancel = CreateInnerPopupTitleS<FriendDataDisplay>(out _friendDisplayApplyingCancel, _prefabPopupFriendDataDisplay, POPUP_HEIGHT_REMOVE, Popup.eButtonType.YES_NO );
						_friendDisplayApplyingCancel.SetTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0022));
						_friendDisplayApplyingCancel.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0023));

						delgateButton[0].parameters[0].value =_popupApplyingCancel;
						_popupApplyingCancel.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );
						delgateButton[1].parameters[0].value =_popupApplyingCancel;
						_popupApplyingCancel.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, delgateButton[1] );
						_popupApplyingCancel.Close();
				}
		
				//申請が来ている
				public void CreatePopupApproval( params EventDelegate[] delgateButton ) {
						// Confirmation for accepting an incoming request, set up with the
						// Friend0030/0031 texts.
						_popupApproval = CreateInnerPopupTitleS<FriendDataDisplay>(out _friendDisplayApproval, _prefabPopupFriendDataDisplay, POPUP_HEIGHT_REMOVE, Popup.eButtonType.YES_NO );
						_friendDisplayApproval.SetTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0030));
						_friendDisplayApproval.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0031));

						delgateButton[0].parameters[0].value =_popupApproval;
						_popupApproval.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );
						delgateButton[1].parameters[0].value =_popupApproval;
						_popupApproval.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, delgateButton[1] );
						_popupApproval.Close();
				}

				//来た申請を承認しない
				public void CreatePopupApprovalCancel( params EventDelegate[] delgateButton ) {
						// Confirmation for declining an incoming request, set up with the
						// Friend0032/0033 texts.
						_popupApprovalCancel = CreateInnerPopupTitleS<FriendDataDisplay>(out _friendDisplayApprovalCancel,  _prefabPopupFriendDataDisplay, POPUP_HEIGHT_REMOVE, Popup.eButtonType.YES_NO );
						_friendDisplayApprovalCancel.SetTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0032));
						_friendDisplayApprovalCancel.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0033));

						delgateButton[0].parameters[0].value =_popupApprovalCancel;
						_popupApprovalCancel.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );
						delgateButton[1].parameters[0].value =_popupApprovalCancel;
						_popupApprovalCancel.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, delgateButton[1] );
						_popupApprovalCancel.Close();
				}

				//申請する
				public void CreatePopupApply( params EventDelegate[] delgateButton ) {
						// Confirmation for sending a friend request, set up with the Friend0066
						// title and Friend0026 text.
						_popupApply = CreateInnerPopupTitleS<FriendDataDisplay>(out _friendDisplayApply,  _prefabPopupFriendDataDisplay, POPUP_HEIGHT_REMOVE, Popup.eButtonType.YES_NO );
						_friendDisplayApply.SetText(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0026));
						_friendDisplayApply.SetTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Friend0066));

						delgateButton[0].parameters[0].value =_popupApply;
						_popupApply.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );
						delgateButton[1].parameters[0].value =_popupApply;
						_popupApply.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, delgateButton[1] );
						_popupApply.Close();
				}
		
				//検索
				public void CreatePopupSearch( params EventDelegate[] delgateButton ) {
						// Search dialog with only a CLOSE frame button. Delegate 0 is bound to
						// that button.
						_popupSearch = CreateInnerPopupTitleS<FriendSearchPopup>(out _friendSearchPopup, _prefabPopupSearch, 360, Popup.eButtonType.CLOSE );

						delgateButton[0].parameters[0].value =_popupSearch;
						_popupSearch.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );

						// Delegate 1 is not bound to a frame button: it is attached to the search
						// button inside the content, with the ID input field and the popup as
						// parameters.
						delgateButton[1].parameters[0].value = _friendSearchPopup._friendIdInput;
						delgateButton[1].parameters[1].value = _popupSearch;
						_friendSearchPopup.SetCallBackFuncSearchButton( delgateButton[1] );
				
						_popupSearch.Close();
				}
		
				//名刺詳細，照会画面
				public void CreatePopupSearchResult( params EventDelegate[] delgateButton ) {
						// Name card lookup result with four delegates: 0 for the CANCEL button; 1,
						// 2 and 3 for the plate's left button, right button and plate tap. Each
						// plate delegate gets the plate and the popup.
						_popupSearchResult = CreateInnerPopupTitleL<FriendSearchResultPopup>(out _friendSearchResult, _prefabPopupSearchResult, 360, Popup.eButtonType.CANCEL );
						// CreatePlate has to run first, because the next lines read
						// friendPlateClass to attach the plate callbacks.
						_friendSearchResult.CreatePlate();
						delgateButton[0].parameters[0].value =_popupSearchResult;
						_popupSearchResult.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );
			
						delgateButton[1].parameters[0].value = _friendSearchResult.friendPlateClass;
						delgateButton[1].parameters[1].value = _popupSearchResult;
						_friendSearchResult.friendPlateClass.SetCallBackFuncForLeftButton( delgateButton[1] );

						delgateButton[2].parameters[0].value = _friendSearchResult.friendPlateClass;
						delgateButton[2].parameters[1].value = _popupSearchResult;
						_friendSearchResult.friendPlateClass.SetCallBackFuncForRightButton( delgateButton[2] );
			
						delgateButton[3].parameters[0].value = _friendSearchResult.friendPlateClass;
						delgateButton[3].parameters[1].value = _popupSearchResult;
						_friendSearchResult.friendPlateClass.SetCallbackFuncForTapPlate( delgateButton[3] );
				
						_popupSearchResult.Close();
				}
		
				//名刺詳細，照会画面　コメント
				public void CreatePopupSearchResultComment( params EventDelegate[] delgateButton ) {
						// Comment variant of the result popup. It takes three delegates (cancel,
						// left button, plate tap) and binds no right button.
						_popupSearchResultComment = CreateInnerPopupTitleL<FriendSearchResultPopup>(out _friendSearchResultComment, _prefabPopupSearchResultComment, 360, Popup.eButtonType.CANCEL );
						_friendSearchResultComment.CreatePlate();
						delgateButton[0].parameters[0].value =_popupSearchResultComment;
						_popupSearchResultComment.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );
			
						delgateButton[1].parameters[0].value = _friendSearchResultComment.friendPlateClass;
						delgateButton[1].parameters[1].value = _popupSearchResultComment;
						_friendSearchResultComment.friendPlateClass.SetCallBackFuncForLeftButton( delgateButton[1] );
			
						delgateButton[2].parameters[0].value = _friendSearchResultComment.friendPlateClass;
						delgateButton[2].parameters[1].value = _popupSearchResultComment;
						_friendSearchResultComment.friendPlateClass.SetCallbackFuncForTapPlate( delgateButton[2] );
			
						_popupSearchResultComment.Close();
				}
		
				//名刺詳細，照会画面　承認
				public void CreatePopupSearchResultApproval( params EventDelegate[] delgateButton ) {
						// Approval variant, taller than the other two result popups, with the same
						// four delegate roles as CreatePopupSearchResult.
						_popupSearchResultApproval = CreateInnerPopupTitleL<FriendSearchResultPopup>(out _friendSearchResultApproval, _prefabPopupSearchResultApproval, 400, Popup.eButtonType.CANCEL );
						_friendSearchResultApproval.CreatePlate();
						delgateButton[0].parameters[0].value =_popupSearchResultApproval;
						_popupSearchResultApproval.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );
			
						delgateButton[1].parameters[0].value = _friendSearchResultApproval.friendPlateClass;
						delgateButton[1].parameters[1].value = _popupSearchResultApproval;
						_friendSearchResultApproval.friendPlateClass.SetCallBackFuncForLeftButton( delgateButton[1] );
			
						delgateButton[2].parameters[0].value = _friendSearchResultApproval.friendPlateClass;
						delgateButton[2].parameters[1].value = _popupSearchResultApproval;
						_friendSearchResultApproval.friendPlateClass.SetCallBackFuncForRightButton( delgateButton[2] );
			
						delgateButton[3].parameters[0].value = _friendSearchResultApproval.friendPlateClass;
						delgateButton[3].parameters[1].value = _popupSearchResultApproval;
						_friendSearchResultApproval.friendPlateClass.SetCallbackFuncForTapPlate( delgateButton[3] );
			
						_popupSearchResultApproval.Close();
				}
			
				/// <summary>
				/// 名刺申請確認ポップアップ
				/// </summary>
				/// <param name="delegateButton">Delegate button.</param>
				public void CreatePopupNameCardRequest( params EventDelegate[] delegateButton ) {
						// Name card request dialog with send/cancel buttons; Init prepares the
						// content before the buttons are bound.
						_popupNameCardRequest = CreateInnerPopupTitleS<FriendNameCardRequestPopup>( out _friendNameCardRequest, _prefabPopupFriendNameCardRequest, 350f, Popup.eButtonType.SEND_CANCEL );
						_friendNameCardRequest.Init();
						delegateButton[0].parameters[0].value = _popupNameCardRequest;
						_popupNameCardRequest.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delegateButton[0] );
						// Unlike delegate 0, delegate 1 is bound as it is, with no parameters
						// filled here.
						_popupNameCardRequest.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, delegateButton[1] );
						_popupNameCardRequest.Close();
				}
			
				/// <summary>
				/// 名刺申請完了ポップアップ
				/// </summary>
				/// <param name="delegateButton">Delegate button.</param>
				public void CreatePopupNameCardRequestResult( params EventDelegate[] delegateButton ) {
						// Name card result notice: a no-title small frame with one OK button,
						// whose delegate gets the popup.
						_popupNameCardRequestResult = CreateInnerPopupNoTitleS<FriendNameCardRequestResultPopup>( out _friendNameCardRequestResult, _prefabPopupFriendNameCardRequestResult, 285f, Popup.eButtonType.OK );
						_friendNameCardRequestResult.Init();
						delegateButton[0].parameters[0].value = _popupNameCardRequestResult;
						_popupNameCardRequestResult.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delegateButton[0] );
						_popupNameCardRequestResult.Close();
				}
		
				/// <summary>
				/// インナーポップアップ作成（Popup.eButtonType）
				/// </summary>
				/// <returns></returns>
				public Popup CreateInnerPopupTitleL<T>(out T innnerPopup, GameObject prefabPopup, float hight, Popup.eButtonType buttonType ) {
						// Creates the large titled frame, which starts inactive. Sets its height
						// and button type, then instantiates the inner prefab into it at the
						// origin. Returns the frame and hands back the inner component of type T
						// through the out parameter.
						Popup popup = CreatePopupTitleL().GetComponent<Popup>();
						popup.height = hight;
						popup.buttonType = buttonType;
						innnerPopup = setInnerDataOfPopup( popup, prefabPopup, 0, 0 ).GetComponent<T>();
						return popup;
				}
				public Popup CreateInnerPopupTitleS<T>(out T innnerPopup, GameObject prefabPopup, float hight, Popup.eButtonType buttonType ) {
						Popup popup = CreatePopupTitleS().GetComponent<Popup>();
						popup.height = hight;
						popup.buttonType = buttonType;
						// Of the builders here, only the small titled ones call SetButton after
						// setting buttonType.
						popup.SetButton();
						innnerPopup = setInnerDataOfPopup( popup, prefabPopup, 0, 0 ).GetComponent<T>();
						return popup;
				}
				public Popup CreateInnerPopupNoTitleL<T>(out T innnerPopup, GameObject prefabPopup, float hight, Popup.eButtonType buttonType ) {
						// Large no-title frame, built the same way as the titled version without
						// the SetButton call.
						Popup popup = CreatePopupNoTitleL().GetComponent<Popup>();
						popup.height = hight;
						popup.buttonType = buttonType;
						innnerPopup = setInnerDataOfPopup( popup, prefabPopup, 0, 0  ).GetComponent<T>();
						return popup;
				}
				public Popup CreateInnerPopupNoTitleS<T>(out T innerPopup, GameObject prefabPopup, float height, Popup.eButtonType buttonType )
				{
					// Small no-title frame; the name card result and the label-only popup are
					// built this way.
					Popup popup = CreatePopupNoTitleS().GetComponent<Popup>();
					popup.height = height;
					popup.buttonType = buttonType;
					innerPopup = setInnerDataOfPopup( popup, prefabPopup, 0, 0 ).GetComponent<T>();
					return popup;
				}
		
				/// <summary>
				/// インナーポップアップ作成（Popup.eButtonDatatype）
				/// </summary>
				/// <returns></returns>
				public Popup CreateInnerPopupTitleS( GameObject prefabPopup, float hight, Popup.eButtonType buttonType )
				{
					// Like the generic small titled builder but keeps no inner component, for
					// content that needs no later access.
					Popup popup = CreatePopupTitleS().GetComponent<Popup>();
					popup.height = hight;
					popup.buttonType = buttonType;
					setInnerDataOfPopup( popup, prefabPopup, 0, 0 );
					return popup;
				}
		
				//スケール用ポップアップ
				public void CreatePopupLabelOnlyS( params EventDelegate[] delgateButton ) {
						// Built by hand rather than through a generic builder: small no-title
						// frame, OK button, PopupLabelOnly content whose text Open replaces for
						// each notice type.
						_popupLabelOnlyS = CreatePopupNoTitleS().GetComponent<Popup>();
						_popupLabelOnlyS.height = POPUP_HEIGHT_COMMENT_SEND;
						_popupLabelOnlyS.buttonType = Popup.eButtonType.OK;
						_labelOnlyPopupS = setInnerDataOfPopup( _popupLabelOnlyS, _prefabPopupLabelOnly, 0, 0 ).GetComponent<PopupLabelOnly>();
				
						delgateButton[0].parameters[0].value =_popupLabelOnlyS;
						_popupLabelOnlyS.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, delgateButton[0] );
						_popupLabelOnlyS.Close();
				}
			
				// API処理のエラーポップアップを表示する
				public void OpenErrorResultPopup( int code, System.Action callback = null )
				{
					// The code and callback are kept in fields before the popup is shown;
					// OpenResultPopup reads them back from there.
					_errorCode = code;
					_errorCallBack = callback;

					OpenResultPopup();
				}

				private void OpenResultPopup()
				{
					OpenApiErrorResultPopup( _errorCode, _errorCallBack );
				}

				// API処理のエラーポップアップを表示する解放.新しいIF
				public static void OpenApiErrorResultPopup( int code, System.Action callback = null )
				{
					// Starts empty; only a code with a case that assigns a text produces a popup.
					string messege = "";
					// Every error popup shares the Friend0068 title, whatever the code.
					string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (ERR_POPUP_TITLE);

					// Maps a server code to its static text. For example, code 1457 selects
					// ServerError1457 and shows it under the shared title.
					switch (code)
					{
					case ERR_FRINED_COUNT_OVER:
						messege = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (ERR_MESSAGE_FRINED_COUNT_OVER);
						break;
					case ERR_PARTNER_FRIEND_COUNT_OVER:
						messege = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (ERR_MESSAGE_PARTNER_FRIEND_COUNT_OVER);
						break;
					case ERR_IS_FRIEND:
						messege = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (ERR_MESSAGE_IS_FRIEND);
						break;
					case ERR_REQUEST_MAX:
						messege = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (ERR_MESSAGE_REQUEST_MAX);
						break;
					case ERR_IS_FRIEND_APPLY:
						messege = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (ERR_MESSAGE_IS_FRIEND_APPLY);
						break;
					case ERR_GET_UNREAD_FRIEND_REQUEST:
						messege = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (ERR_MESSAGE_GET_UNREAD_FRIEND_REQUEST);
						break;
					case ERR_SEARCH_USER_NOT_FOUND:
						messege = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (ERR_MESSAGE_SEARCH_USER_NOT_FOUND);
						break;
					case ERR_FRIEND_UNREAD_REQUEST_MAX:
						messege = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (ERR_MESSAGE_FRIEND_UNREAD_REQUEST_MAX);
						break;
					case ERR_FRIEND_APPLY_NOT_FOUND:
						messege = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (ERR_MESSAGE_FRIEND_APPLY_NOT_FOUND);
						break;
					// Codes 1460 and 1461 leave the message empty, as does any code without a
					// case. For these no popup opens and the callback is never invoked.
					case ERR_FRIEND_DENY_NOT_FOUND_ERROR:
						break;
					case ERR_FRIEND_CANCEL_NOT_FOUND_ERROR:
						break;
					case ERR_FRIEND_ACCEPT_NOT_FOUND_ERROR:
						messege = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (ERR_MESSAGE_FRIEND_ACCEPT_NOT_FOUND_ERROR);
						break;
					case ERR_COMMENT_LENGHT:
						messege = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (ERR_MESSAGE_COMMENT_LENGHT);
						break;
					case ERR_NG_WORD_ERROR:
						messege = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText (ERR_MESSAG_NG_WORD_ERROR);
						break;
					default:
						break;
					}

					// An empty text, from an unmapped code or from master data, skips the popup
					// altogether.
					if(!string.IsNullOrEmpty(messege))
					{
						// The same callback is passed for both callback arguments of
						// OpenSimplePopup. The popup uses a CLOSE button and the error depth and
						// sort order constants.
						SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup (title, messege, Popup.eButtonType.CLOSE, ERR_POPUP_DEPTH, ERR_POPUP_SORT_ORDER, callback, callback, true);
					}
				}
		
		
				//インナーポップアップ
				protected virtual GameObject CreatePopupTitleS() {
						// NGUITools.AddChild instantiates the frame under the friend list panel.
						// It is deactivated at once, so nothing shows until the popup is opened.
						// These four factories are virtual, so a subclass can change where frames
						// are created.
						GameObject obj = NGUITools.AddChild( _friendListPanel.gameObject, _prefabPopupTitleS );
						obj.SetActive( false );
						return obj;
				}
				protected virtual GameObject CreatePopupNoTitleS() {
						GameObject obj = NGUITools.AddChild( _friendListPanel.gameObject, _prefabPopupNoTitleS );
						obj.SetActive( false );
						return obj;
				}
				protected virtual GameObject CreatePopupTitleL() {
						GameObject obj = NGUITools.AddChild( _friendListPanel.gameObject, _prefabPopupTitleL );
						obj.SetActive( false );
						return obj;
				}
				protected virtual GameObject CreatePopupNoTitleL() {
						GameObject obj = NGUITools.AddChild( _friendListPanel.gameObject, _prefabPopupNoTitleL );
						obj.SetActive( false );
						return obj;
				}
		
				/// <summary>
				/// Instantiates the inner prefab without a parent and activates it. Sets its local
				/// x and y while keeping z, then hands it to popup.AddChild. Every caller here
				/// passes 0 and 0.
				/// </summary>
				GameObject setInnerDataOfPopup( Popup popup, GameObject instance, float posX, float posY ) {
					GameObject obj = GameObject.Instantiate( instance );
					obj.SetActive( true );
					Vector3 pos = obj.transform.localPosition;
					pos.x = posX;
					pos.y = posY;
					obj.transform.localPosition = pos;
		
					popup.AddChild( obj, 0, 0 );
					return obj;
				}
		
				void CheckMissionReward()
				{
					// Runs after certain notices close. If a mission clear is pending, the reward
					// popup data is set and the flag is cleared, so the same clear is not rewarded
					// twice.
					if( SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear )
					{	// ミッションがクリアした
						SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
						SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
						
					}
				}

				//ActivePopupを閉じる
				public virtual void ClosePopup() {
						// Closes only the active popup, and only if it is currently active. It
						// does nothing before any Open or after the popup has closed.
						if( _activePopup == null )
						return;
						if( _activePopup.IsActive() ) {
								_activePopup.Close();
						}
				}

				//生きているかどうか
				public bool IsPopupOpen() {
						// False when no popup was ever opened or the last one is inactive, for
						// example a card-based popup whose download has not yet opened it.
						if( _activePopup == null ) {
								return false;
						}
			
						if( !_activePopup.IsActive() ) {
								return false;
						}
						return true;
				}

				//キャンセル無効
				public void CallbackOnOffButton( bool flag ) {
						// Acts on whichever popup is active, not on the comment popup
						// specifically, using the last _buttonIndex.
						if( _activePopup != null ) {
								_activePopup.SetEnabledButton( _buttonIndex, flag );
						}
				}
		
				//名刺データ　設定
				public void SetCardData( TempData.FriendTempData friendData, FriendDataDisplay popup, WorkCardData.CardData cardData = null, System.Action callback = null ) {
					 //カードIDの取得（引数か，情報で取得する）
						int cardId = 0;
						// A cardData argument takes precedence; otherwise the card ID comes from
						// the friend's own card data. Both are cast to int.
						if( cardData != null ) {
							cardId = (int)cardData.GetCardId();
						}
						else {
							cardId = (int)friendData.cardData.GetCardId();
						}
			
						// With cardId 123 the bundle list is card_000123_s.unity3d, zero-padded to
						// six digits by D6, and the load path is Card/123/card/card_123_s. The
						// path's {0} is not padded.
						string path = "Card/{0}/card/card_{0}_s";
						List<string> assetBundles = new List<string> { string.Format( "card_{0:D6}_s.unity3d", cardId ) };
			
						// The download runs as a coroutine on this MonoBehaviour. The texture is
						// loaded and applied only in its completion callback.
						StartCoroutine( SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset( assetBundles, delegate {
								Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( string.Format( path, cardId ), true, false );
								// The caller's callback goes into the display's SetCardData, so
								// the frame opens only if that method invokes it. The emblem is
								// applied after this call.
								popup.SetCardData(friendData, callback, texture);
								popup.ChangeEmblem( (int)friendData.emblemId, (int)friendData.emblemRank );
						}, true ) );
				}
		}
}
