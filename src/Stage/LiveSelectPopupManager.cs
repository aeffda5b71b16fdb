/*
 * Manages the song-selection screen's popups using one large host Popup and two small host Popups,
 * each holding content prefabs that are created on first use and kept in a fixed child slot whose
 * index equals the ePopupType value. Init must run first: it creates the large host and the titled
 * small host and wires their buttons and close callbacks back to this manager. Each Open method
 * records _openPopupType, creates its content if needed, shows only that slot, sets the host
 * height and button layout, and opens the host either at once or when the content reports that
 * loading has finished. Every close passes through Close, and the hosts then call OnFinishClose,
 * which reads _openPopupType to fire the matching outward callback and parks the large host off
 * screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage {

	//=============================================================================
	/**
	 *	@file   LiveSelectPopupManager.cs
	 *	@brief	ライブ選択関連のポップアップ管理クラス
	 *	@date   2014/10/24
	 */
	//=============================================================================
	public class LiveSelectPopupManager : MonoBehaviour {

		/// <summary>
		/// Signature for the public no-argument notification fields such as _finishDownload,
		/// _pushUseEventItem and _pushMultiStamina.
		/// </summary>
		public delegate	void	OnEventCallback();
		/// <summary>
		/// Signature for _pushPrpPlateCallBack, which receives the live detail id of the plate
		/// tapped in the Prp content.
		/// </summary>
		public delegate	void	OnEventCallbackWithLiveDetailId( int liveDetailId );

		//==============================================================
		private	const	int		REWARD_POPUP_HEIGHT						= 580;
		private	const	int		RANKING_POPUP_HEIGHT					= 580;
		private	const	int		PRP_POPUP_HEIGHT						= 580;
		private	const	int		PRP_EXPLAIN_POPUP_HEIGHT				= 520;
		/// <summary>
		/// Music info uses a fixed maximum height, and its content turns on scrolling only when its
		/// text reaches that maximum (see OpenMusicInfoPopup).
		/// </summary>
		private	const	int		MUSIC_INFO_POPUP_MAX_HEIGHT				= 585;
		private	const	int		DOWNLOAD_POPUP_HEIGHT					= 260;
		private const	int		EVENT_ITEM_POPUP_HEIGHT					= 480;
		private	const	int		NOT_HAVE_EVENT_ITEM_POPUP_HEIGHT		= 330;
		private	const	int		CATEGORY_SORT_POPUP_HEIGHT				= 405;
		private	const	int		CONDITION_SORT_POPUP_HEIGHT				= 580;
		private	const	int		STAMINA_POPUP_HEIGHT					= 480;
		private	const	int		MASTER_PLUS_POPUP_HEIGHT				= 580;
		private	const	int		PINYA_RANDOM_SELECT_POPUP_MAX_HEIGHT	= 580;
		private	const	int		PINYA_RANDOM_SELECT_CONFIRM_POPUP_MAX_HEIGHT	= 355;

		/// <summary>
		/// There are three drawing tiers. The large host uses 1100/11000, the titled small host
		/// uses 1210/12100 so it draws above the large one, and the reward content uses 1250/12500
		/// so its own inner popup sits above both.
		/// </summary>
		private	const	int		POPUP_SORT_ORDER						= 11000;
		private	const	int		POPUP_DEPTH								= 1100;

		private	const	int		POPUP_S_SORT_ORDER						= 12100;
		private	const	int		POPUP_S_DEPTH							= 1210;

		private	const	int		REWARD_POPUP_SORT_ORDER					= 12500;
		private	const	int		REWARD_POPUP_DEPTH						= 1250;

		private	const	StaticText.TextId	STATIC_PRP_EXPLAIN_TITLE					= StaticText.TextId.LiveSelect0018;
		private	const	StaticText.TextId	STATIC_PRP_EXPLAIN_TEXT						= StaticText.TextId.LiveSelect0049;
		/// <summary>
		/// Delay in seconds before the confirm popup's own CloseCallback runs after its host has
		/// closed (see OnFinishClose).
		/// </summary>
		private	const	float				PINYA_REQUEST_FIRST_CONFIRM_POPUP_DELAY		= 0.05f;

		//==============================================================
		public	enum	ePopupType : int {
			/// <summary>
			/// None means nothing has been opened since Init. From Prp = 0 through
			/// PinyaRandomSelectConfirm = 13, each value is also the child slot index passed to
			/// AddChild and SetActiveChild. For example, Stamina = 8 lives in slot 8 of the titled
			/// small host.
			/// </summary>
			None = -1,
			Prp = 0,
			PrpExplain,
			Reward,
			Ranking,
			MusicInfo,
			DownLoad,
			EventItem,
			NotHaveEventItem,
			Stamina,
			CategorySort,
			ConditionSort,
			MasterPlusGroup,
			PinyaRandomSelect,
			PinyaRandomSelectConfirm
		}

		/// <summary>
		/// Each _isExist flag is set by its Create method so the prefab is instantiated only once.
		/// Later opens reuse the same instance and only refresh its data.
		/// </summary>
		private	bool						_isExistPrpPopup;
		private	bool						_isExistPrpExplainPopup;
		private	bool						_isExistRewardPopup;
		private	bool						_isExistRankingPopup;
		private	bool						_isExistMusicInfoPopup;
		private	bool						_isExistDownLoadPopup;
		private	bool						_isExistEventItemPopup;
		private	bool						_isExistNotHaveEventItemPopup;
		private	bool						_isExistStaminaPopup;
		private	bool						_isExistCategorySortPopup;
		private	bool						_isExistConditionSortPopup;
		private	bool						_isExistMasterPlusGroupPopup;
		private	bool						_isExistPinyaRandomSelectPopup;
		private	bool						_isExistPinyaRandomSelectConfirmPopup;
		/// <summary>
		/// True while a top-level popup is shown. OnFinishClose clears it, but it stays set for the
		/// PrpExplain overlay and returns early for it.
		/// </summary>
		private	bool						_isActive;
		/// <summary>
		/// Set only by the category sort decide button, so that OnFinishClose reports the chosen
		/// category. Cancel and each new open clear it.
		/// </summary>
		private	bool						_isExecCallback;
		/// <summary>
		/// True while the Prp explanation is stacked on top of the open Prp popup. While it is set,
		/// Close shuts only the small host.
		/// </summary>
		private	bool						_isDoublePopupActive;
		/// <summary>
		/// User id of the tapped ranking plate. A value of 0 means none was tapped. When it is
		/// non-zero after the ranking closes, the view switches to that user's profile.
		/// </summary>
		private	int							_otherUserId;
		/// <summary>
		/// Decides which slot, host and callbacks Close, the button handlers and OnFinishClose act
		/// on. It is not reset to None after a close.
		/// </summary>
		private	ePopupType					_openPopupType;
		/// <summary>
		/// Local position of the large host as instantiated. Opens move the host back here from
		/// POPUP_SCREEN_OUT_POS.
		/// </summary>
		private	Vector3						_popupPos;

		private	Popup						_popupClass;
		private	Popup						_popupTitleSClass;
		private	Popup						_popupNoTitleSClass;
		private	LiveSelectPrpPopup			_prpPopupClass;
		private	LiveSelectPrpExplainPopup	_prpExplainPopupClass;
		private	LiveSelectRewardPopup		_rewardPopupClass;
		private	LiveSelectRankingPopup		_rankingPopupClass;
		private	LiveSelectMusicInfoPopup	_musicInfoPopupClass;
		private	LiveSelectDownLoadPopup		_downLoadPopupClass;
		private	LiveSelectEventItemPopup	_eventItemPopupClass;
		private LiveSelectNotHaveEventItemPopup		_notHaveEventItemPopupClass;
		private LiveSelectStaminaPopup _staminaPopupClass;
		private LiveSelectConditionSortPopup		_conditionSortPopupClass;
		private	LiveSelectCategorySortPopup			_categorySortPopupClass;
		private	LiveSelectGroupPopup		_masterPlusGroupPopupClass;
		private	LiveSelectPinyaRandomSelectPopup	_pinyaRandomSelectPopupClass;
		private	LiveSelectPinyaRandomSelectConfirmPopup	_pinyaRandomSelectConfirmPopupClass;

		/// <summary>
		/// Public outward callbacks. Each one is null-checked before it is invoked, so leaving any
		/// of them unset only skips the notification.
		/// </summary>
		public	OnEventCallback		_finishDownload;
		public	OnEventCallback		_pushUseEventItem;
		public	OnEventCallback		_pushMultiStamina;
		public	OnEventCallbackWithLiveDetailId	_pushPrpPlateCallBack;
		public	System.Action< LiveSelectJacketManager.eDataType >	_pushCategorySort;
		public	System.Action< LiveDefine.eLiveSelectFliterType, LiveDefine.eLiveSelectSortType >	_pushConditionSort;

		/// <summary>
		/// Passed to the sort content before its Init. It must be set through liveSelectType before
		/// the first CreateCategorySortPopup or CreateConditionSortPopup call.
		/// </summary>
		private	LiveSelectJacketManager.eLiveSelectType	_liveSelectType;
		/// <summary>
		/// Set only when the decide button is pressed in the event item or stamina popup.
		/// OnFinishClose then fires the matching callback only after the popup has finished
		/// closing.
		/// </summary>
		private	bool	_isPushUseEventItem;
		private	bool	_isPushMultiStamina;

		/// <summary>
		/// Prefabs assigned in the inspector. _popup, _popupTitleS and _popupNoTitleS are host
		/// frames, and the rest are content placed inside them.
		/// </summary>
		[SerializeField] private	GameObject	_popup;
		[SerializeField] private	GameObject	_popupTitleS;
		[SerializeField] private	GameObject	_popupNoTitleS;
		[SerializeField] private	GameObject	_prpPopup;
		[SerializeField] private	GameObject	_prpExplainPopup;
		[SerializeField] private	GameObject	_rewardPopup;
		[SerializeField] private	GameObject	_rankingPopup;
		[SerializeField] private	GameObject	_musicInfoPopup;
		[SerializeField] private	GameObject	_downLoadPopup;
		[SerializeField] private	GameObject	_eventItemPopup;
		[SerializeField] private	GameObject	_notHaveEventItemPopup;
		[SerializeField] private	GameObject	_categorySortPopup;
		[SerializeField] private	GameObject	_conditionSortPopup;
		[SerializeField] private	GameObject	_staminaPopup;
		[SerializeField] private	GameObject	_masterPlusGroupPopup;
		[SerializeField] private	GameObject	_pinyaRandomSelectPopup;
		[SerializeField] private	GameObject	_pinyaRandomSelectConfirmPopup;

		/// <summary>
		/// A position two screen widths to the right. The large host stays active but is parked
		/// here whenever nothing is shown in it.
		/// </summary>
		private	Vector3	POPUP_SCREEN_OUT_POS =	new	Vector3( Screen.width * 2, 0, 0 );

		//==============================================================
		public	LiveSelectJacketManager.eLiveSelectType		liveSelectType	{ set { _liveSelectType = value; } }
		//==============================================================

		// 初期化
		public	void	Init() {
			// The large host is parented under this object with unit scale, so its layout follows
			// this manager's transform.
			GameObject	objPopup = Object.Instantiate( _popup );
			objPopup.transform.SetParent( gameObject.transform );
			objPopup.transform.localScale = Vector3.one;
			_popupClass = objPopup.GetComponent< Popup >();
			// Captured before SetPosition moves the host off screen. Reversing these two lines
			// would store the parked position, and opens would then place popups off screen.
			_popupPos = objPopup.transform.localPosition;
			// Starts hidden without a mask, parked off screen yet active. Each open supplies the
			// mask and the on-screen position.
			_popupClass.SetMaskActive( false );
			_popupClass.SetPosition( POPUP_SCREEN_OUT_POS );
			_popupClass.gameObject.SetActive( true );
			// Defaults to a single close button. Every Open method sets buttonType again, because
			// each popup type needs its own layout.
			_popupClass.buttonType = Popup.eButtonType.CLOSE;
			_popupClass.SetDepth( POPUP_DEPTH );
			_popupClass.SetSortOrder( POPUP_SORT_ORDER );
			// OnFinishClose is registered on all three hosts, so cleanup and outward callbacks run
			// after any of them closes.
			_popupClass.SetCallbackFuncAfterClosingPopup( OnFinishClose );
			// FIRST is wired to OnPushCloseButton and SECOND to OnPushDecideButton. This is how
			// the condition sort and random select layouts reach their decide handling.
			EventDelegate	closeButtonCallback = new	EventDelegate( this, "OnPushCloseButton" );
			_popupClass.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, closeButtonCallback );
			EventDelegate	decideButtonCallback = new	EventDelegate( this, "OnPushDecideButton" );
			_popupClass.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, decideButtonCallback );
			_popupClass.SetCallbackFuncAfterOpningPopup( OnFinishOpen );

			// The titled small host has no open callback. Its SECOND button goes to
			// OnPushDownloadButton, which also acts as the decide button for event item and
			// stamina, and its FIRST button goes to the shared cancel handler.
			GameObject	objS = Object.Instantiate( _popupTitleS );
			objS.transform.SetParent( gameObject.transform );
			objS.transform.localScale = Vector3.one;
			_popupTitleSClass = objS.GetComponent< Popup >();
			_popupTitleSClass.SetDepth( POPUP_S_DEPTH );
			_popupTitleSClass.SetSortOrder( POPUP_S_SORT_ORDER );
			_popupTitleSClass.SetCallbackFuncAfterClosingPopup( OnFinishClose );
			EventDelegate	acb3 = new	EventDelegate( this, "OnPushDownloadButton" );
			_popupTitleSClass.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, acb3 );
			EventDelegate	acb4 = new	EventDelegate( this, "OnPushPopupSCancelButton" );
			_popupTitleSClass.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, acb4 );

			// Clears the creation flags and state so the Create methods instantiate content on
			// first use.
			_isExistPrpPopup = false;
			_isExistPrpExplainPopup = false;
			_isExistRewardPopup = false;
			_isExistRankingPopup = false;
			_isExistMusicInfoPopup = false;
			_isExistDownLoadPopup = false;
			_isExistEventItemPopup = false;
			_isExistNotHaveEventItemPopup = false;
			_isExistStaminaPopup = false;
			_isExistCategorySortPopup = false;
			_isExistConditionSortPopup = false;
			_isExistPinyaRandomSelectPopup = false;
			_isActive = false;
			_isDoublePopupActive = false;
			_isExecCallback = false;
			_otherUserId = 0;
			_openPopupType = ePopupType.None;
		}
		// プラチナチケットポップアップ作成
		public	void	CreatePrpPopup() {
			// Content is created once. A repeated call returns here and keeps the existing
			// instance and its callbacks.
			if( _isExistPrpPopup == true ){ return; }
			_isExistPrpPopup = true;
			GameObject	objPrp = Object.Instantiate( _prpPopup );
			_prpPopupClass = objPrp.GetComponent< LiveSelectPrpPopup >();
			_prpPopupClass.Init();
			// The large host is opened only from FinishLoadPrpPopup, which this callback invokes.
			// A tapped plate is forwarded and then closes the popup.
			_prpPopupClass._finishLoad = () => { FinishLoadPrpPopup(); };
			_prpPopupClass._pushPlate = ( int liveDetailId ) => { PushPrpPlate( liveDetailId ); };
			// The explanation button stacks PrpExplain on the small host over the open Prp popup.
			_prpPopupClass.SetPushExplainButtonCallback( OpenPrpExplainPopup );
			// Slot 0 of the large host, matching ePopupType.Prp.
			_popupClass.AddChild( 0, objPrp, 0.0f, 0.0f );
		}
		// プラチナチケットの説明ポップアップ
		public	void	CreatePrpExplainPopup() {
			if( _isExistPrpExplainPopup == true ){ return; }
			_isExistPrpExplainPopup = true;
			GameObject	objPrpE = Object.Instantiate( _prpExplainPopup );
			// Title and body come from static master text, looked up once when the explanation is
			// first created.
			MasterDataManager masterDataManager = SingletonMonoBehaviour< MasterDataManager >.instance;
			_prpExplainPopupClass = objPrpE.GetComponent< LiveSelectPrpExplainPopup >();
			_prpExplainPopupClass.SetData( masterDataManager.GetStaticText( StaticText.TextId.LiveSelect0018 ),
										   masterDataManager.GetStaticText( StaticText.TextId.LiveSelect0049 ) );
			// Slot 1 of the titled small host, so the explanation draws above the large host that
			// holds the Prp list.
			_popupTitleSClass.AddChild( 1, objPrpE, 0.0f, 0.0f );
		}
		// 報酬ポップアップ作成
		public	void	CreateRewardPopup() {
			if( _isExistRewardPopup == true ){ return; }
			_isExistRewardPopup = true;
			GameObject	objReward = Object.Instantiate( _rewardPopup );
			_rewardPopupClass = objReward.GetComponent< LiveSelectRewardPopup >();
			_rewardPopupClass.Init();
			// Gives the reward content the highest depth and sort order, so its own inner popup
			// can overlay the large host.
			_rewardPopupClass.SetDepthAndSortOrder( REWARD_POPUP_DEPTH, REWARD_POPUP_SORT_ORDER );
			// The large host is opened only after the reward content reports that loading has
			// finished (see FinishRewardLoad).
			_rewardPopupClass._finishLoad = () => { FinishRewardLoad(); };
			_popupClass.AddChild( 2, objReward, 0.0f, 0.0f );
		}
		// ランキングテーブルポップアップ作成
		public	void	CreateRankingPopup() {
			if( _isExistRankingPopup == true ){ return; }
			_isExistRankingPopup = true;
			GameObject	objRanking = Object.Instantiate( _rankingPopup );
			_rankingPopupClass = objRanking.GetComponent< LiveSelectRankingPopup >();
			_rankingPopupClass.Init();
			// Ranking waits for its first load before FinishLoadRankingPopup opens the host. A
			// tapped plate records the user id and closes.
			_rankingPopupClass._finishFirstLoad = () => { FinishLoadRankingPopup(); };
			_rankingPopupClass._pushRankingPlate = ( int userId ) => { OnPushRankingPlate( userId ); };
			_popupClass.AddChild( 3, objRanking, 0.0f, 0.0f );
		}
		// プラチナチケット情報ポップアップ作成
		public	void	CreateMusicInfoPopup() {
			if( _isExistMusicInfoPopup == true ){ return; }
			_isExistMusicInfoPopup = true;
			GameObject	objMusic = Object.Instantiate( _musicInfoPopup );
			_musicInfoPopupClass = objMusic.GetComponent< LiveSelectMusicInfoPopup >();
			_musicInfoPopupClass.Init();
			// Slot 4. Data is filled on each open, not here.
			_popupClass.AddChild( 4, objMusic, 0.0f, 0.0f );
		}
		// ダウンロードポップアップ作成
		public	void	CreateDownLoadPopup() {
			if( _isExistDownLoadPopup == true ){ return; }
			_isExistDownLoadPopup = true;
			GameObject	objDownload = Object.Instantiate( _downLoadPopup );
			_downLoadPopupClass = objDownload.GetComponent< LiveSelectDownLoadPopup >();
			_downLoadPopupClass.Init();
			// When the sound download ends, FinishDownloadSoundData closes the small host and
			// notifies _finishDownload.
			_downLoadPopupClass._finishLoad = () => { FinishDownloadSoundData(); };
			_popupTitleSClass.AddChild( 5, objDownload, 0.0f, 0.0f );
		}
		// イベントアイテムポップアップ作成
		public	void	CreateEventItemPopup() {
			if( _isExistEventItemPopup == true ){ return; }
			_isExistEventItemPopup = true;
			// Slot 6 of the titled small host. Its data is set on each open from the live detail
			// passed in.
			GameObject	objReward180 = Object.Instantiate(_eventItemPopup);
			_eventItemPopupClass = objReward180.GetComponent<LiveSelectEventItemPopup>();
			_eventItemPopupClass.Init();
			_popupTitleSClass.AddChild( 6, objReward180, 0.0f, 0.0f );
		}
		// イベントアイテムを持ってない場合のポップアップ作成
		public	void	CreateNotHaveEventItemPopup() {
			if( _isExistNotHaveEventItemPopup == true ){ return; }
			_isExistNotHaveEventItemPopup = true;
			// The untitled small host is created only here, on the first not-have-event-item
			// popup. It uses the small-host depth with the large host's sort order, and only its
			// FIRST (cancel) button is wired.
			GameObject	objPopup = Object.Instantiate( _popupNoTitleS );
			objPopup.transform.SetParent( gameObject.transform );
			objPopup.transform.localScale = Vector3.one;
			_popupNoTitleSClass = objPopup.GetComponent< Popup >();
			_popupNoTitleSClass.SetDepth( POPUP_S_DEPTH );
			_popupNoTitleSClass.SetSortOrder( POPUP_SORT_ORDER );
			_popupNoTitleSClass.SetCallbackFuncAfterClosingPopup( OnFinishClose );
			EventDelegate	acb4 = new	EventDelegate( this, "OnPushPopupSCancelButton" );
			_popupNoTitleSClass.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, acb4 );

			GameObject	objNoEventItem = Object.Instantiate( _notHaveEventItemPopup );
			_notHaveEventItemPopupClass = objNoEventItem.GetComponent< LiveSelectNotHaveEventItemPopup >();
			_notHaveEventItemPopupClass.Init();
			_popupNoTitleSClass.AddChild( 7, objNoEventItem, 0.0f, 0.0f );
		}
		// スタミナ補充ポップアップ作成
		public	void	CreateStaminaPopup() {
			if( _isExistStaminaPopup == true ){ return; }
			_isExistStaminaPopup = true;
			// Slot 8 of the titled small host. Its data is set on each open.
			GameObject	objReward180 = Object.Instantiate(_staminaPopup);
			_staminaPopupClass = objReward180.GetComponent<LiveSelectStaminaPopup>();
			_staminaPopupClass.Init();
			_popupTitleSClass.AddChild( 8, objReward180, 0.0f, 0.0f );
		}
		// カテゴリ並び替えポップアップ作成
		public	void	CreateCategorySortPopup() {
			if( _isExistCategorySortPopup == true ){ return; }
			_isExistCategorySortPopup = true;
			GameObject	objCategorySort = Object.Instantiate( _categorySortPopup );
			_categorySortPopupClass = objCategorySort.GetComponent< LiveSelectCategorySortPopup >();
			// The select type must be assigned before Init, which is why _liveSelectType has to be
			// set first.
			_categorySortPopupClass.liveSelectType = _liveSelectType;
			_categorySortPopupClass.Init();
			// Its decide button marks _isExecCallback and closes. The chosen category is reported
			// from OnFinishClose.
			_categorySortPopupClass.SetPushButtonCallback( OnPushCategorySortButton );
			_popupTitleSClass.AddChild( 9, objCategorySort, 0.0f, 0.0f );
		}
		// 条件指定/並び替えポップアップ
		public	void	CreateConditionSortPopup() {
			if( _isExistConditionSortPopup == true ){ return; }
			_isExistConditionSortPopup = true;
			GameObject	objSort = Object.Instantiate( _conditionSortPopup );
			_conditionSortPopupClass = objSort.GetComponent<LiveSelectConditionSortPopup>();
			// Uses the same ordering as the category sort: the select type is assigned before
			// Init. Slot 10 lives in the large host.
			_conditionSortPopupClass.liveSelectType = _liveSelectType;
			_conditionSortPopupClass.Init();
			_popupClass.AddChild( 10, objSort, 0.0f, 0.0f );
		}
		/// <summary>
		/// Creates the group content in slot 11 of the large host without initialising it.
		/// OpenMasterPlusGroupPopup calls Init on every open.
		/// </summary>
		public	void	CreateMasterPlusGroupPopup() {
			if( _isExistMasterPlusGroupPopup == true ){ return; }
			_isExistMasterPlusGroupPopup = true;
			GameObject	objGroup = Object.Instantiate( _masterPlusGroupPopup );
			_masterPlusGroupPopupClass = objGroup.GetComponent<LiveSelectGroupPopup>();
			_popupClass.AddChild( 11, objGroup, 0.0f, 0.0f );
		}
		//	---------- Public ----------.
		// カテゴリ並び替えポップアップ 決定後コールバック登録
		public	void									SetCategorySortCallback(
			System.Action< LiveSelectJacketManager.eDataType >	callback ) {
			// Stores the delegate that OnFinishClose invokes with the chosen data type after a
			// category sort decide.
			_pushCategorySort = callback;
		}
		// 条件指定/並び替えポップアップコールバック登録
		public void SetConditionSortCallback(
			System.Action< LiveDefine.eLiveSelectFliterType,LiveDefine.eLiveSelectSortType > callback ) {
			// Stores the delegate that OnPushDecideButton invokes with the filter and sort types
			// chosen in the condition sort popup.
			_pushConditionSort = callback;
		}
		// 表示状態チェック
		public	bool	IsOpen() {
			return	_isActive;
		}
		// 現在開いているポップアップの種類チェック
		public	ePopupType	OpenType() {
			return	_openPopupType;
		}
		// プラチナチケットポップアップ表示
		public	void	OpenPrpPopup() {
			// The host is not opened here. FinishLoadPrpPopup opens it once the jacket load
			// reports back.
			_openPopupType = ePopupType.Prp;
			CreatePrpPopup();
			_isActive = true;
			_popupClass.SetActiveALLChildren( false );
			_popupClass.SetActiveChild( 0, true );
			_popupClass.SetMaskActive( true );
			_popupClass.buttonType = Popup.eButtonType.CLOSE;
			_popupClass.height = PRP_POPUP_HEIGHT;
			// Started by name, so it can also be stopped by name. The jacket load waits one frame
			// after the slot is activated.
			StartCoroutine( "OneFrameWaitLoadPrpJacket" );
		}
		/// <summary>
		/// Yields a single frame and then starts the Prp jacket load. That load's finish callback
		/// is what finally opens the popup.
		/// </summary>
		private IEnumerator OneFrameWaitLoadPrpJacket() {
			yield return null;
			_prpPopupClass.LoadJacket();
		}
		// プラチナチケットの説明ポップアップ表示
		public	void	OpenPrpExplainPopup() {
			// Overlays the Prp popup without touching _isActive. On close, OnFinishClose restores
			// _openPopupType to Prp.
			_openPopupType = ePopupType.PrpExplain;
			CreatePrpExplainPopup();
			_isDoublePopupActive = true;
			_popupTitleSClass.SetActiveALLChildren( false );
			_popupTitleSClass.SetActiveChild( 1, true );
			_popupTitleSClass.buttonType = Popup.eButtonType.CLOSE;
			_popupTitleSClass.height = PRP_EXPLAIN_POPUP_HEIGHT;
			_popupTitleSClass.Open();
		}
		// 報酬ポップアップ表示
		public	void	OpenRewardPopup() {
			_openPopupType = ePopupType.Reward;
			CreateRewardPopup();
			_isActive = true;
			_popupClass.SetActiveALLChildren( false );
			_popupClass.SetActiveChild( 2, true );
			_popupClass.height = REWARD_POPUP_HEIGHT;
			_popupClass.buttonType = Popup.eButtonType.CLOSE;
			// Resets the reward content and refills its data on every open. The host opens later,
			// from FinishRewardLoad.
			_rewardPopupClass.CheckAndDoResetData();
			_rewardPopupClass.ResetPopupStatus();
			_rewardPopupClass.SetData();
		}
		// ランキングポップアップ表示
		public	void	OpenRankingPopup() {
			_openPopupType = ePopupType.Ranking;
			CreateRankingPopup();
			_isActive = true;
			// Clears any plate tapped earlier, so closing without a tap does not jump to a
			// profile.
			_otherUserId = 0;
			_popupClass.SetActiveALLChildren( false );
			_popupClass.SetActiveChild( 3, true );
			_popupClass.height = RANKING_POPUP_HEIGHT;
			_popupClass.buttonType = Popup.eButtonType.CLOSE;
			_rankingPopupClass.ResetScrollView();
			_rankingPopupClass.SetMusicData();
			_popupClass.SetMaskActive( true );
			// Loading finishes through _finishFirstLoad, which calls FinishLoadRankingPopup to
			// open the host.
			_rankingPopupClass.LoadData();
		}
		// プラチナチケット情報ポップアップ表示
		public	void	OpenMusicInfoPopup() {
			_openPopupType = ePopupType.MusicInfo;
			CreateMusicInfoPopup();
			_isActive = true;
			// Data is set before the layout checks below, because the height checks depend on the
			// content just filled.
			_musicInfoPopupClass.SetData();
			_popupClass.SetActiveALLChildren( false );
			_popupClass.SetActiveChild( 4, true );
			_popupClass.height = MUSIC_INFO_POPUP_MAX_HEIGHT;
			_popupClass.buttonType = Popup.eButtonType.CLOSE;
			// The explanation scroll view is enabled only when the text reaches the maximum
			// height. Otherwise it is turned off so short text does not scroll.
			if(_musicInfoPopupClass.GetIsExplainHeightMax()){
				_musicInfoPopupClass.SetEnableScrollView(true);
			}else{
				_musicInfoPopupClass.SetEnableScrollView(false);
			}
			// The solo scroll view is adjusted only for solo lives and left unchanged otherwise.
			if(_musicInfoPopupClass.GetIsSoloLive()){
				if(_musicInfoPopupClass.GetIsSoloHeightMax()){
					_musicInfoPopupClass.SetEnableSoloScrollView(true);
				}else{
					_musicInfoPopupClass.SetEnableSoloScrollView(false);
				}
			}
			_popupClass.SetMaskActive( true );
			_popupClass.SetPosition( _popupPos );
			_popupClass.Open();
			// Started by name. One frame after opening, the content's scroll view is reset so it
			// starts at its initial position.
			StartCoroutine( "FinishSetActiveMusicInfo" );
		}
		private IEnumerator FinishSetActiveMusicInfo() {
			yield return null;
			_musicInfoPopupClass.ResetScrollView();
		}
		// ダウンロードポップアップ表示
		public	void	OpenDownloadPopup() {
			// Uses the titled small host with OK and cancel. OK reaches OnPushDownloadButton,
			// which starts the download for the current live.
			_isActive = true;
			_openPopupType = ePopupType.DownLoad;
			CreateDownLoadPopup();
			_popupTitleSClass.SetActiveALLChildren( false );
			_popupTitleSClass.SetActiveChild( 5, true );
			_popupTitleSClass.buttonType = Popup.eButtonType.OK_CANCEL;
			_popupTitleSClass.height = DOWNLOAD_POPUP_HEIGHT;
			_popupTitleSClass.Open();
		}
		// イベントアイテムポップアップ表示
		public	void	OpenEventItemPopup( WorkLiveDetailData.LiveDetailData liveDetailData ) {
			_isActive = true;
			_openPopupType = ePopupType.EventItem;
			CreateEventItemPopup();
			// Cleared on every open, so the use-item callback fires only if decide was pressed
			// during this showing.
			_isPushUseEventItem = false;
			_eventItemPopupClass.SetData( liveDetailData );
			_popupTitleSClass.SetActiveALLChildren( false );
			_popupTitleSClass.SetActiveChild( 6, true );
			// The decide button is SECOND on the titled host, which is wired to
			// OnPushDownloadButton.
			_popupTitleSClass.buttonType = Popup.eButtonType.DECIDE_CANCEL;
			_popupTitleSClass.height = EVENT_ITEM_POPUP_HEIGHT;
			_popupTitleSClass.Open();
		}
		// イベントアイテム所持していないポップアップ表示
		public	void	OpenNotHavingEventItemPopup() {
			_isActive = true;
			_openPopupType = ePopupType.NotHaveEventItem;
			// Shows slot 7 of the untitled host, creating that host on the first call, with just a
			// cancel button.
			CreateNotHaveEventItemPopup();
			_popupNoTitleSClass.SetActiveALLChildren( false );
			_popupNoTitleSClass.SetActiveChild( 7, true );
			_popupNoTitleSClass.buttonType = Popup.eButtonType.CANCEL;
			_popupNoTitleSClass.height = NOT_HAVE_EVENT_ITEM_POPUP_HEIGHT;
			_popupNoTitleSClass.Open();
		}
		// スタミナ補充ポップアップ表示
		public	void	OpenStaminaPopup( WorkLiveDetailData.LiveDetailData liveDetailData ) {
			_isActive = true;
			_openPopupType = ePopupType.Stamina;
			CreateStaminaPopup();
			// Cleared on every open, so _pushMultiStamina fires only if decide was pressed during
			// this showing.
			_isPushMultiStamina = false;
			_staminaPopupClass.SetData( liveDetailData );
			_popupTitleSClass.SetActiveALLChildren( false );
			_popupTitleSClass.SetActiveChild( 8, true );
			_popupTitleSClass.buttonType = Popup.eButtonType.DECIDE_CANCEL;
			_popupTitleSClass.height = STAMINA_POPUP_HEIGHT;
			_popupTitleSClass.Open();
		}
		// カテゴリ並び替えポップアップ表示
		public	void	OpenCategorySortPopup(
			LiveSelectJacketManager.eDataType	selectDataType,
			Dictionary< LiveSelectJacketManager.eDataType, bool >		buttonEnableDic ) {
			_isActive = true;
			// A new showing never inherits an earlier decide. Only OnPushCategorySortButton sets
			// this flag again.
			_isExecCallback = false;
			_openPopupType = ePopupType.CategorySort;
			CreateCategorySortPopup();
			// 選択可能なボタンを表示
			foreach( KeyValuePair< LiveSelectJacketManager.eDataType, bool > item in buttonEnableDic ) {
				_categorySortPopupClass.SetButtonEnable( item.Key, item.Value );
			}
			_categorySortPopupClass.SetNowDataType( selectDataType );
			_popupTitleSClass.SetActiveALLChildren( false );
			_popupTitleSClass.SetActiveChild( 9, true );
			_popupTitleSClass.buttonType = Popup.eButtonType.CANCEL;
			_popupTitleSClass.height = CATEGORY_SORT_POPUP_HEIGHT;
			_popupTitleSClass.Open();
		}
		// 条件指定/並び替えポップアップ表示
		public	void	OpenConditionSortPopup() {
			_isActive = true;
			_openPopupType = ePopupType.ConditionSort;
			CreateConditionSortPopup();
			// Each open resets the selection to its default before the popup is shown.
			_conditionSortPopupClass.SetDefault();
			_popupClass.SetActiveALLChildren( false );
			_popupClass.SetActiveChild( 10, true );
			_popupClass.buttonType = Popup.eButtonType.DECIDE_CANCEL;
			_popupClass.height = CONDITION_SORT_POPUP_HEIGHT;
			_popupClass.SetMaskActive( true );
			_popupClass.SetPosition( _popupPos );
			_popupClass.Open();
		}
		public	void	OpenMasterPlusGroupPopup() {
			_openPopupType = ePopupType.MasterPlusGroup;
			CreateMasterPlusGroupPopup();
			_isActive = true;
			_popupClass.SetActiveALLChildren( false );
			_popupClass.SetActiveChild( 11, true );
			_popupClass.buttonType = Popup.eButtonType.CLOSE;
			_popupClass.height = MASTER_PLUS_POPUP_HEIGHT;
			// Unlike most content, the group popup is initialised on every open. Its scroll view
			// is reset in OnFinishOpen.
			_masterPlusGroupPopupClass.Init();
			_popupClass.SetMaskActive( true );
			_popupClass.SetPosition( _popupPos );
			_popupClass.Open();
		}
		// 条件指定/並び替えポップアップのソート項目をデフォルト値にセット
		public void SetDefaultSortPopup() {

			// Null before the first CreateConditionSortPopup, so this method does nothing until
			// that popup has existed.
			if ( _conditionSortPopupClass != null ) {
				_conditionSortPopupClass.SetDefault();
			}
		}
		// ポップアップを閉じる
		// isBackKey : 戻るボタンによる終了ならtrue
		public	void	Close( bool isBackKey = false ) {
			// Types outside this list cannot close while a live download is loading. For example,
			// a Ranking or DownLoad popup stays open and this call returns without effect while
			// IsLoading is true.
			if( _openPopupType != ePopupType.Prp &&
				_openPopupType != ePopupType.MusicInfo &&
				_openPopupType != ePopupType.EventItem &&
				_openPopupType != ePopupType.NotHaveEventItem &&
				_openPopupType != ePopupType.Stamina &&
				_openPopupType != ePopupType.CategorySort &&
				_openPopupType != ePopupType.ConditionSort ){
				if( SingletonMonoBehaviour< LiveSelectDownloadManager >.instance.IsLoading() == true ){ return; }
			}
			// Plays the cancel sound only for back-key closes. Button closes rely on the popup's
			// own handling.
			if( isBackKey == true ) {
				SingletonMonoBehaviour< AudioManager >.instance.PlaySeFromId( SoundDefine.eSeId.Cancel_1, false );
			}

			// When the reward content has its own inner popup open, only that inner popup closes
			// and the reward popup stays.
			if( _openPopupType == ePopupType.Reward &&
				_rewardPopupClass != null &&
				_rewardPopupClass.IsOpenPopup() == true ){
				_rewardPopupClass.Close();
				return;
			}
			// With the Prp explanation stacked on top, only the small host closes, and
			// OnFinishClose then returns to the Prp state.
			if( _isDoublePopupActive == true ) {
				_popupTitleSClass.Close();
				return;
			}
			// Small-host types close their host first, then fall through to the large host's Close
			// below, which runs for every type.
			if( _openPopupType == ePopupType.DownLoad ||
				_openPopupType == ePopupType.EventItem ||
				_openPopupType == ePopupType.Stamina ||
				_openPopupType == ePopupType.CategorySort ||
				_openPopupType == ePopupType.PinyaRandomSelect ||
				_openPopupType == ePopupType.PinyaRandomSelectConfirm ){
				_popupTitleSClass.Close();
			}else if( _openPopupType == ePopupType.NotHaveEventItem ){
				_popupNoTitleSClass.Close();
			}
			_popupClass.Close();
		}
		//	---------- Private ----------.
		// ポップアップ表示終了後処理
		private	void	OnFinishOpen() {
			// Runs after the large host finishes opening. Toggling a content object off and on
			// makes Unity run its OnDisable and OnEnable handlers again.
			switch( _openPopupType ) {
			case ePopupType.Prp:
				_prpPopupClass.gameObject.SetActive( false );
				_prpPopupClass.gameObject.SetActive( true );
				break;
			case ePopupType.Ranking:
				_rankingPopupClass.gameObject.SetActive( false );
				_rankingPopupClass.gameObject.SetActive( true );
				break;
			case ePopupType.Reward:
				_rewardPopupClass.gameObject.SetActive( false );
				_rewardPopupClass.gameObject.SetActive( true );
				break;
			case ePopupType.MusicInfo:
				_musicInfoPopupClass.gameObject.SetActive( false );
				_musicInfoPopupClass.gameObject.SetActive( true );
				break;
			case ePopupType.MasterPlusGroup:
				// The group content resets its scroll view only once the host is fully open.
				_masterPlusGroupPopupClass.ResetScrollView();
				break;
			default:
				break;
			}
		}
		// ポップアップ非表示終了後処理
		private	void	OnFinishClose() {
			// Closing the explanation overlay leaves the Prp popup open. The type returns to Prp
			// and the large host is left where it is.
			if( _openPopupType == ePopupType.PrpExplain ) {
				_isDoublePopupActive = false;
				_openPopupType = ePopupType.Prp;
				return;
			}
			// Cleared before the per-type handling, so a callback that opens another popup sets it
			// again afterwards.
			_isActive = false;
			switch( _openPopupType ) {
			case ePopupType.Prp:
				_prpPopupClass.gameObject.SetActive( false );
				break;
			case ePopupType.Ranking:
				_rankingPopupClass.ResetData();
				_rankingPopupClass.gameObject.SetActive( false );
				// A plate tap stored a user id. After the close, the id is written to the profile
				// temp data with the current view id and the view switches to the profile.
				if( _otherUserId != 0 ) {
					SingletonMonoBehaviour< TempData >.instance.profileTemp.SetProfile( SingletonMonoBehaviour< SceneManager >.instance.GetCurrentViewId(), _otherUserId );
					SingletonMonoBehaviour< SceneManager >.instance.ChangeView( StageSceneDefine.eViewId.Profile_Top, false );
				}
				break;
			case ePopupType.Reward:
				_rewardPopupClass.gameObject.SetActive( false );
				break;
			// These types live in small hosts, so returning here leaves the large host's mask and
			// position unchanged.
			case ePopupType.DownLoad:
			case ePopupType.NotHaveEventItem:
				return;
			case ePopupType.EventItem:
				// The item-use callback runs only after the popup has fully closed, and only if
				// decide was pressed.
				if( _pushUseEventItem != null && _isPushUseEventItem == true ) {
					_pushUseEventItem();
				}
				return;
			case ePopupType.Stamina:
				// Same rule as event items: stamina recovery is reported after the close, and only
				// after a decide press.
				if( _pushMultiStamina != null && _isPushMultiStamina == true ) {
					_pushMultiStamina();
				}
				return;
			case ePopupType.CategorySort:
				// The category is reported only for a decide close, read from the content as it
				// stands after closing.
				if( _isExecCallback == true && _pushCategorySort != null ) {
					_pushCategorySort( _categorySortPopupClass.GetSelectType() );
				}
				break;
			case ePopupType.PinyaRandomSelect:
				//あわせの決定時にポップアップが閉じきっていない状態になるので OpenPinyaRandomSelectConfirmPopup()
				//で判定をしたあとに OnPinyaRandomSelectDecideCloseCallback() を実行する処理を分岐した。
				if( _pinyaRandomSelectPopupClass.isDecided == true ){
					OnPinyaRandomSelectDecideCloseCallback();
				}
				break;
			case ePopupType.PinyaRandomSelectConfirm:
				//初回確認ポップアップを先に表示させる為に説明ポップアップを出してから処理を記述している
				NGUISurpport.Timer( this, PINYA_REQUEST_FIRST_CONFIRM_POPUP_DELAY, _pinyaRandomSelectConfirmPopupClass.CloseCallback );
				break;
			default:
				break;
			}
			// Hides the mask and parks the large host off screen, keeping it active for the next
			// open.
			_popupClass.SetMaskActive( false );
			_popupClass.SetPosition( POPUP_SCREEN_OUT_POS );
			_popupClass.gameObject.SetActive( true );
		}
		// 閉じるボタン押下処理
		private	void	OnPushCloseButton() {
			// Cancelling the condition sort first undoes the unconfirmed selection, so the next
			// open does not show it.
			if ( _openPopupType == ePopupType.ConditionSort ) {
				_conditionSortPopupClass.ResetSelectIndex();
			}
			this.Close();
		}
		// 並び替え決定ボタン押下処理
		private	void	OnPushDecideButton() {
			// On decide, the selection is committed as the new initial index before the chosen
			// filter and sort types are reported.
			if ( _openPopupType == ePopupType.ConditionSort ) {
				_conditionSortPopupClass.SetInitIndex();
				_conditionSortPopupClass.SetSelectIndex();
				if ( _pushConditionSort != null ) {
					_pushConditionSort(
						_conditionSortPopupClass.GetFilterType(),
						_conditionSortPopupClass.GetSortType() );
				}
			}else if( _openPopupType == ePopupType.PinyaRandomSelect )
			{
				// Random select handles decide without closing. It disables the buttons and lets
				// the content run its final step.
				OnPinyaRandomSelectDecideCallback();
				return;
			}

			this.Close();
		}
		// ダウンロードポップアップ閉じるボタン押下処理
		private	void	OnPushPopupSCancelButton() {
			// Cancel is ignored while the sound download is running, so the small host stays open
			// until FinishDownloadSoundData closes it.
			if( _openPopupType == ePopupType.DownLoad && _downLoadPopupClass.isLoading == true ){
				return;
			}
			// Cancelling must not report a category, so the flag is cleared before closing.
			_isExecCallback = false;
			this.Close();
		}
		// プラチナチケットプレートタップイベント受け取り
		private	void	PushPrpPlate( int liveDetailId ) {
			// The live detail id is forwarded before closing, so the caller handles the choice
			// while the popup is still in its closing state.
			if( _pushPrpPlateCallBack != null ) {
				_pushPrpPlateCallBack( liveDetailId );
			}
			this.Close();
		}
		// ダウンロード／回復開始ボタンタップ受け取り
		private	void	OnPushDownloadButton() {
			// The titled host's SECOND button doubles as decide. Event item and stamina apply
			// their rate, set the flag, and close, and the callback then fires from OnFinishClose.
			if( _openPopupType == ePopupType.EventItem ) {
				_eventItemPopupClass.SetRate();
				_isPushUseEventItem = true;
				this.Close();
			}else if( _openPopupType == ePopupType.Stamina ) {
				_staminaPopupClass.SetRate();
				_isPushMultiStamina = true;
				this.Close();
			} else {
				// In any other state, the button starts the download of the live id held in
				// TempData, cast from its stored type to int.
				_downLoadPopupClass.StartLoad( ( int )SingletonMonoBehaviour< TempData >.instance.liveTemp._liveId );
			}
		}
		// カテゴリ並び替えポップアップ決定ボタン押下処理
		private	void	OnPushCategorySortButton() {
			// Marks this as a decide close, so OnFinishClose passes the selection to
			// _pushCategorySort.
			_isExecCallback = true;
			this.Close();
		}
		// ランキングプレートタップ受け取り
		private	void	OnPushRankingPlate( int userId ) {
			// Stores the tapped user id. The profile jump happens in OnFinishClose after the
			// ranking popup has closed.
			_otherUserId = userId;
			this.Close();
		}
		// 報酬ポップアップの演出終了時処理
		private	void	FinishRewardLoad() {
			// Re-enables the reward content, tells it the parent is open, then shows the mask and
			// moves the large host on screen before opening it.
			_rewardPopupClass.gameObject.SetActive( false );
			_rewardPopupClass.gameObject.SetActive( true );
			_rewardPopupClass.SetParentPopupOpend( true );
			_popupClass.SetMaskActive( true );
			_popupClass.SetPosition( _popupPos );
			_popupClass.Open();
		}
		// ランキングポップアップの演出終了時処理
		private	void	FinishLoadRankingPopup() {
			// Toggles the ranking content so its enable handlers run again, then moves the large
			// host on screen and opens it.
			_rankingPopupClass.gameObject.SetActive( false );
			_rankingPopupClass.gameObject.SetActive( true );
			_popupClass.SetPosition( _popupPos );
			_popupClass.Open();
		}
		// プラチナチケットポップアップの演出終了時処理
		private	void	FinishLoadPrpPopup() {
			// Called through the Prp content's _finishLoad. This is the only place the Prp popup's
			// host is opened.
			_prpPopupClass.gameObject.SetActive( false );
			_prpPopupClass.gameObject.SetActive( true );
			_popupClass.SetPosition( _popupPos );
			_popupClass.Open();
		}
		// サウンドデータダウンロード終了処理
		private	void	FinishDownloadSoundData() {
			// The small host is closed first. OnFinishClose returns early for DownLoad, and then
			// the outer download callback runs.
			_popupTitleSClass.Close();
			if( _finishDownload != null ) {
				_finishDownload();
			}
		}
		/// <summary>
		/// Returns false until the download popup has been created, then reports that popup's
		/// loading flag.
		/// </summary>
		public bool isDownloading() {
			if ( null != _downLoadPopupClass ) {
				return _downLoadPopupClass.isLoading;
			}

			return false;
		}

		//*******************************************
		//		楽曲選択時のわちゃわちゃポップアップ
		//*******************************************
		/// <summary>
		/// User体験中の楽曲を選択した場合に表示される確認ポップアップの開く設定
		/// </summary>
		/// <param name="onCloseCallback">OnCloseCallback.</param>
		public void OpenPinyaRandomSelectConfirmPopup( LiveSelectPinyaRandomSelectConfirmPopup.OnCloseCallback onCloseCallback ) {
			// The confirm popup uses slot 13 of the titled small host, with a mask and the large
			// host's saved position.
			_openPopupType = ePopupType.PinyaRandomSelectConfirm;
			CreatePinyaRandomSelectConfirmPopup( onCloseCallback );
			_isActive = true;
			_popupTitleSClass.SetActiveALLChildren( false );
			_popupTitleSClass.SetActiveChild( 13, true );
			_popupTitleSClass.height = PINYA_RANDOM_SELECT_CONFIRM_POPUP_MAX_HEIGHT;
			_popupTitleSClass.buttonType = Popup.eButtonType.CLOSE;
			_popupTitleSClass.SetMaskActive( true );
			_popupTitleSClass.SetPosition(_popupPos);
			_popupTitleSClass.Open();
		}

		/// <summary>
		/// User体験中の楽曲を選択した場合に表示される確認ポップアップの生成設定
		/// </summary>
		/// <param name="onCloseCallback">OnCloseCallback.</param>
		public void CreatePinyaRandomSelectConfirmPopup( LiveSelectPinyaRandomSelectConfirmPopup.OnCloseCallback onCloseCallback ) {
			// When the confirm popup already exists, this returns before storing the callback, so
			// the callback from the first creation is the one kept.
			if( _isExistPinyaRandomSelectConfirmPopup == true ) {
				return;
			}
			_isExistPinyaRandomSelectConfirmPopup = true;
			var obj = Object.Instantiate( _pinyaRandomSelectConfirmPopup ) as GameObject;
			_pinyaRandomSelectConfirmPopupClass = obj.GetComponent<LiveSelectPinyaRandomSelectConfirmPopup>();
			// The confirm content holds this callback, and OnFinishClose triggers it through the
			// content's CloseCallback after the delay.
			_pinyaRandomSelectConfirmPopupClass._closeCallback = onCloseCallback;
			_popupTitleSClass.AddChild( 13, obj, 0.0f, 0.0f );
		}

		/// <summary>
		/// User体験中の楽曲を選択した場合に表示されるポップアップの開く設定
		/// </summary>
		/// <param name="liveDetailData">Live detail data.</param>
		/// <param name="finishMusicDownloadCallback">Finish music download callback.</param>
		/// <param name="isStaminaUpdate">スタミナ仕様変更 Is stamina update.</param>
		public void OpenPinyaRandomSelectPopup( WorkLiveDetailData.LiveDetailData liveDetailData, LiveSelectPinyaRandomSelectPopup.OnFinishMusicDownlodCallback finishMusicDownloadCallback, bool isStaminaUpdate = true ) {
			// Reads the locally saved flag for whether the first-time confirm popup has already
			// been shown.
			var localLivePlataNextInfo = SingletonMonoBehaviour< LocalData >.instance.livePlay;
			localLivePlataNextInfo.LoadPinyaRequestFirstConfirmPopupInfo();
			// On the first request, the confirm popup is shown instead, and the flag is saved so
			// later requests skip it. Closing it calls this method again, which then opens the
			// random select popup.
			if( !localLivePlataNextInfo.isPinyaRequestFirstConfirmPopupOpen ) {
				OpenPinyaRandomSelectConfirmPopup( () => {
					OpenPinyaRandomSelectPopup( liveDetailData, finishMusicDownloadCallback, true );
				} );
				localLivePlataNextInfo.isPinyaRequestFirstConfirmPopupOpen = true;
				localLivePlataNextInfo.SavePinyaRequestPopupInfo();
				return;
			}
			// Second pass, or any later request: the random select content goes in slot 12 of the
			// large host, with the condition, decide and cancel button layout.
			_openPopupType = ePopupType.PinyaRandomSelect;
			CreatePinyaRandomSelectPopup( liveDetailData, finishMusicDownloadCallback,isStaminaUpdate );
			_isActive = true;
			_popupClass.SetActiveALLChildren( false );
			_popupClass.SetActiveChild( 12, true );
			_popupClass.height = PINYA_RANDOM_SELECT_POPUP_MAX_HEIGHT;
			_popupClass.buttonType = Popup.eButtonType.CONDITION_DECIDE_CANCEL;
			_popupClass.SetMaskActive( true );
			_popupClass.SetPosition(_popupPos);
			_popupClass.Open();
			// Both buttons are enabled after opening, then the decide button is set again from the
			// check states. For example, with no checks set, the decide button ends up disabled.
			_popupClass.SetEnabledButton( Popup.eButtonIndex.FIRST, true );
			_popupClass.SetEnabledButton( Popup.eButtonIndex.SECOND, true );
			OnPinyaRandomSelectCheckButtonPressed();
		}

		/// <summary>
		/// User体験中の楽曲を選択した場合に表示されるポップアップの生成設定
		/// </summary>
		/// <param name="liveDetailData">Live detail data.</param>
		/// <param name="finishMusicDownloadCallback">Finish music download callback.</param>
		/// <param name="isStaminaUpdate">スタミナ仕様変更 Is stamina update.</param>
		public void CreatePinyaRandomSelectPopup( WorkLiveDetailData.LiveDetailData liveDetailData, LiveSelectPinyaRandomSelectPopup.OnFinishMusicDownlodCallback finishMusicDownloadCallback, bool isStaminaUpdate = true ) {

			// On reuse, only the data is refreshed and the intro animation replayed. The download
			// callback passed in is ignored here, because it is stored only at first creation.
			if( _isExistPinyaRandomSelectPopup == true ) {
				_pinyaRandomSelectPopupClass.SetData( liveDetailData, isStaminaUpdate );
				_pinyaRandomSelectPopupClass.PlayPinyaAnimeIn();
				return;
			}
			_isExistPinyaRandomSelectPopup = true;
			GameObject	obj = Object.Instantiate( _pinyaRandomSelectPopup );
			_pinyaRandomSelectPopupClass = obj.GetComponent<LiveSelectPinyaRandomSelectPopup>();
			_pinyaRandomSelectPopupClass.Init( liveDetailData,isStaminaUpdate );
			// A finished lot closes the popup whether or not it succeeded.
			_pinyaRandomSelectPopupClass._finishLotCallback = ( bool isSuccess )
			=>{
				Close();
			};
			// ポップアップ内処理終了後コールバック
			_pinyaRandomSelectPopupClass._finishRequestNotFoundCallback = ( WorkLiveDetailData.LiveDetailData detail ) =>
			{
				// When the request is not found, the popup is reopened with the returned detail,
				// no download callback, and the stamina flag set to false.
				OpenPinyaRandomSelectPopup( detail, null, false );
			};
			// These wires are set once: check changes update the decide button, and a finished
			// connection starts the selection animation.
			_pinyaRandomSelectPopupClass._finishMusicDownloadCallback = finishMusicDownloadCallback;
			_pinyaRandomSelectPopupClass._updateCheckButtonCallback = OnPinyaRandomSelectCheckButtonPressed;
			_pinyaRandomSelectPopupClass._connectFinishCallback = OnPinyaRandomSelectConnectSuccess;
			_popupClass.AddChild( 12, obj, 0.0f, 0.0f );
			_pinyaRandomSelectPopupClass.PlayPinyaAnimeIn();
		}

		/// <summary>
		/// わちゃアニメ後に最終決定を行う
		/// </summary>
		public void OnPinyaRandomSelectDecideCallback() {
			// Both buttons are locked during the final decide, so no second decide or cancel can
			// interrupt the content's processing.
			_popupClass.SetEnabledButton( Popup.eButtonIndex.FIRST, false );
			_popupClass.SetEnabledButton( Popup.eButtonIndex.SECOND, false );
			_pinyaRandomSelectPopupClass.OnPinyaRandomSelectDecideCallback();
		}

		// チェックボタンが１つでも押されたら、決定ボタンをアクティヴにする
		public void OnPinyaRandomSelectCheckButtonPressed() {
			// Decide is enabled only when at least one check button is on. IsAllCheckButtonFalse
			// returning true disables it.
			_popupClass.SetEnabledButton( Popup.eButtonIndex.SECOND, !_pinyaRandomSelectPopupClass.IsAllCheckButtonFalse() );
		}

		/// <summary>
		/// If the popup had been closed when the connection finished, it is reopened with the
		/// content's stored live detail, the animation starts after 0.5 s, and both buttons stay
		/// locked. If it is still open, the animation starts at once.
		/// </summary>
		public void OnPinyaRandomSelectConnectSuccess() {
			//ポップアップが開いていないばあいは表示
			if( !IsOpen() ) {
				OpenPinyaRandomSelectPopup( _pinyaRandomSelectPopupClass.liveDetailData, null, false );
				//通信完了がはやすぎるとアニメーションが始まった次の瞬間に止まっているように見えるので演出的な処理
				NGUISurpport.Timer( this, 0.5f, _pinyaRandomSelectPopupClass.PlayPinyaAnimeSelectStart );
				_popupClass.SetEnabledButton( Popup.eButtonIndex.FIRST, false );
				_popupClass.SetEnabledButton( Popup.eButtonIndex.SECOND, false );
			} else {
				_pinyaRandomSelectPopupClass.PlayPinyaAnimeSelectStart();
			}
		}

		/// <summary>
		/// Called from OnFinishClose after a decided random select has fully closed. It switches
		/// the live select scene to the guest select view.
		/// </summary>
		public void OnPinyaRandomSelectDecideCloseCallback() {
			SingletonMonoBehaviour< LiveSelectSceneManager >.instance.ChangeView( LiveSelectSceneManager.eViewId.Live_Select_Guest_Select );
		}

		/// <summary>
		/// PinyaRandomSelectPopupからのlot polling実行中かをチェック
		/// </summary>
		/// <returns><c>true</c>, if pinya request lot connect was ised, <c>false</c> otherwise.</returns>
		public bool IsPinyaRequestLotConnect() {
			// Reports a running lot connection only while the random select popup is the open,
			// created popup. Otherwise it returns false without touching the content.
			if( IsOpen() == false ) {
				return false;
			}
			if( _openPopupType != ePopupType.PinyaRandomSelect ) {
				return false;
			}
			if( _pinyaRandomSelectPopupClass == null ) {
				return false;
			}
			return _pinyaRandomSelectPopupClass._isConnect;
		}
	}
}
