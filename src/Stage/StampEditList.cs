/*
 * Runs a stamp rearranging screen with two parts: an upper StampList and a lower plate that shows
 * the current period's stamps five at a time. Two tabs switch between a start period and an end
 * period. Start builds the confirmation popup and queues resources, and FinishLoad loads atlases
 * before InitViewing builds both lists from the party stamp data in local data. Picking a stamp on
 * one side and then on the other calls ChangeStampData, which writes the pick into working arrays
 * that OnClickSaveButton later copies back. Update slides the lower plate out and back in when the
 * page changes, and _tapOnFlag blocks input during moves, tutorials and popup opening.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// スタンプ並び替え画面(上半分のスタンプリストのこと)
	/// </summary>
	public class StampEditList : ViewBase
	{
		#region [const]
		/// <summary>
		/// Equals the ePopupType count, so Start builds one popup per popup type.
		/// </summary>
		private const int POPUP_BASE_TYPE_NUM = (int)ePopupBaseType.Max;	//!< ポップアップのベースになるもののプレハブの数
		private const int POPUP_NUM = (int)ePopupType.Max;	//!< ポップアップの数

		private const int POPUP_SORT_ORDER = 11100;			//!< ポップアップのセットするソートオーダー
		private const int POPUP_DEPTH = 1120;				//!< ポップアップのセットするデプス値

		/// <summary>
		/// Page size of the lower plate: page index u covers array indices u*5 through u*5+4, and
		/// the page count is the stamp count divided by this, rounded up.
		/// </summary>
		private const int SET_STAMP_NUM = 5;				//!< 一度に表示する下半分のスタンプ数

		private const float LIST_Y_POSITION = 82f;			//!< リストの縦位置

		/// <summary>
		/// Marks no selection in the index fields; ChangeStampData also uses it as its not-found
		/// result and tests found indices with greater-than against it.
		/// </summary>
		private const int DEFAULT_INDEX_NUM = -1;			//!< データインデックスの初期値

		/// <summary>
		/// Sprite names written into the tab buttons' normalSprite by OnPeriodStartButton and
		/// OnPeriodEndButton.
		/// </summary>
		private const string TAB_BUTTON_LEFT_ON = "tab_02_01_on";	//!< 開始期間ボタン 表示(選択時)
		private const string TAB_BUTTON_LEFT_OFF = "tab_02_01_off";	//!< 開始期間ボタン 表示(未選択時)

		private const string TAB_BUTTON_RIGHT_ON = "tab_02_03_on";	//!< 終了期間ボタン 表示(選択時)
		private const string TAB_BUTTON_RIGHT_OFF = "tab_02_03_off";	//!< 終了期間ボタン 表示(未選択時)

		/// <summary>
		/// Text ids in the EventCommon category of the master strings; this pair fills the popup
		/// shown after OnClickSaveButton.
		/// </summary>
		private const int MASTER_STRING_SAVE_TITLE = 35;		//!< 保存時 ポップアップのメッセージ
		private const int MASTER_STRING_SAVE_EXPLAIN = 36;	//!< 保存時 ポップアップのメッセージ

		/// <summary>
		/// Ids in the EventCommon category; the explain text moves between UPPER, LOWER and
		/// LOWER_UPPER as picks are made and returns to UPPER once they are cleared.
		/// </summary>
		private const int MASTER_STRING_PANEL_TITLE = 39;			//!< 画面表示時 タイトルバーのテキスト
		private const int MASTER_STRING_PANEL_EXPLAIN_UPPER = 40;	//!< 画面表示時 タイトルバーのテキスト
		private const int MASTER_STRING_PANEL_EXPLAIN_LOWER = 41;	//!<  上部スタンプリストからスタンプを選択した時に変わるタイトルバーのテキスト
		private const int MASTER_STRING_PANEL_EXPLAIN_LOWER_UPPER = 42;	//!< 下部スタンプリストからスタンプを選択した時に変わるタイトルバーのテキスト

		private const int MASTER_STRING_LOWER_STAMP_TITLE = 44;	//!< 下部スタンプリスト上部に表示されるタイトルバーのテキスト
		#endregion

		#region [変数]
		//スタンプ一覧のオブジェクト
		[SerializeField]
		private GameObject _stampListObject;		//!< スタンプ一覧オブジェクト
		/// <summary>
		/// Column count passed to StampList.CreateStampDataList.
		/// </summary>
		[SerializeField]
		private int _xNum;							//!< 横に並べる数

		[SerializeField]
		private GameObject _viewInOutObject;		//!< 表示アニメのルートオブジェクト
		[SerializeField]
		private ViewInOutAnime _viewRightIn;		//!< 右側プレート表示アニメ
		[SerializeField]
		private ViewInOutAnime _viewLeftIn;			//!< 左側プレート表示アニメ

		[SerializeField]
		private StageButton2D _saveButton;			//!< 保存ボタン
		[SerializeField]
		private UILabel _saveLabel;					//!< 保存ボタンのテキスト
		[SerializeField]
		private UILabel _clearLabel;				//!< 並び替え 解除ボタンのテキスト
		[SerializeField]
		private UILabel _startPeriodLabel;			//!< 開始期間ボタンのテキスト
		[SerializeField]
		private UILabel _endPeriodLabel;			//!< 終了期間ボタンのテキスト
		[SerializeField]
		private StageButton2D _startPeriodButton;	//!< 開始期間ボタン
		[SerializeField]
		private StageButton2D _endPeriodButton;		//!< 終了期間ボタン
		/// <summary>
		/// Needs at least SET_STAMP_NUM entries, since InitViewing adds one StampIcon under each of
		/// the first five.
		/// </summary>
		[SerializeField]
		private GameObject[] _stampButtonList;		//!< 下部スタンプ表示の空オブジェクト
		[SerializeField]
		private GameObject _stampIconObject;		//!< StampIconプレファブ

		[SerializeField]
		private GameObject _tutorialManagerPrefab;	//!< テキスチャチュートリアルのプレハブ
		[SerializeField]
		private UILabel _lowerStampTitleLabel;		//!< 下部スタンプリストのタイトル

		[SerializeField]
		private GameObject _stampObject;			//!< 下部スタンプアイコンの動きを制御するオブジェクト
		[SerializeField]
		private GameObject _rightArrowButtonObject;	//!< 下部スタンプ右送りボタンオブジェクト
		[SerializeField]
		private GameObject _leftArrowButtonObject;	//!< 下部スタンプ左送りボタンオブジェクト

		[SerializeField]
		private LowerStampFlick _lowerStampScript;	// 下部スタンプのアイコンスクリプト

		/// <summary>
		/// Created from _stampListObject in InitViewing, so it stays null until the atlas load has
		/// finished; its click callback is CallbackOnClick.
		/// </summary>
		private StampList _stampList;				//!< 上部スタンプリストのスクリプト

		[SerializeField]
		private GameObject _defaultPopup;			//!< 表示(開始/終了)中のスタンプの初期化確認入力ポップアップ

		// ポップアップ
		private readonly PopupData[] _popupData = new PopupData[] // ポップアップデータ
		{
			new PopupData(ePopupBaseType.TitleS, Popup.eButtonType.OK_CANCEL, 340, "OnPopupClose", "OnPushPopupOkButton", null),	// 表示(開始/終了)中のスタンプの初期化
		};
		/// <summary>
		/// _prefabPopup is indexed by ePopupBaseType and _popup by ePopupType; _popupData above
		/// must list one entry per ePopupType value in the same order, as Start reads _popupData[i]
		/// for every i below ePopupType.Max.
		/// </summary>
		[SerializeField] private GameObject[] _prefabPopup = new GameObject[(int)ePopupBaseType.Max];	// _popup[] 内で使用されるポップアップのベースになるプレハブ
		private Popup[] _popup = new Popup[(int)ePopupType.Max];		// 実際に利用されるポップアップ配列

		private StampDefaultPopup _stampDefaultScript;				//!< 表示(開始/終了)中のスタンプの初期化確認入力ポップアップスクリプト

		//スタンプリスト上からスタンプが選択されているか
		private bool _listStampFlag = false;		//!< スクロールリストでフレームが選択されているか
		/// <summary>
		/// Pending picks on the upper list and on the lower plate. ChangeStampData runs when both
		/// are set and clears both, so after each click at most one of them stays true.
		/// </summary>
		private bool _nowStampFlag = false;			//!< 表示中スタンプリストでフレームが選択されているか

		//スタンプリスト上で現在選択されているスタンプデータのStampId
		private int _listStampId = 0;				//!< 上部のスタンプリストで選択されたスタンプID
		/// <summary>
		/// The index fields hold DEFAULT_INDEX_NUM while nothing is picked; _nowStampIndex is a
		/// lower slot position used to index _stampIconScriptList.
		/// </summary>
		private int _listStampIndex = DEFAULT_INDEX_NUM;			//!< 上部のスタンプリストで選択されたスタンプインデックス
		private int _nowStampId = 0;				//!< 表示中スタンプリストで選択されたスタンプ
		private int _nowStampIndex = DEFAULT_INDEX_NUM;			//!< 表示中スタンプリストで選択されたスタンプインデックス

		// フレーム番号保存変数(現在期間に表示されるもの)
		private int[] _selectedStartStampIds = null;	//!< 開始期間のスタンプ
		/// <summary>
		/// Working copies sized to _maxStampCount; edits land here and OnClickSaveButton writes
		/// them out slot by slot.
		/// </summary>
		private int[] _selectedEndStampIds = null;		//!< 終了期間のスタンプ

		private TutorialDefine.eTutorialHelp _tutorialHelp = TutorialDefine.eTutorialHelp.None;	// チュートリアルが表示されるTutorialHelpType
		/// <summary>
		/// Not initialised, so it starts as Start, the enum's zero value, and the start tab is the
		/// one shown first.
		/// </summary>
		private ePeriodStatus _periodStatus;			//!< 開始か終了の表示状態管理 Start/End
		/// <summary>
		/// Loaded from local data in InitViewing; SetChangePeriodStatus overwrites only the first
		/// _maxStampCount entries before passing the list to the upper list as its setting frames.
		/// </summary>
		private List<int> _periodStartStampList = new List<int>();	//!< 表示開始用スタンプリスト
		private List<int> _periodEndStampList = new List<int>();	//!< 表示終了用スタンプリスト

		/// <summary>
		/// Plate animation phase; _frameCount counts frames within one phase, and Update resets it
		/// after six.
		/// </summary>
		private PartyCommonUtil.ePlateMoveStatus _moveStatus;	//!< 下部スタンププレートの動き
		private int _frameCount = 0;							//!< 下部スタンププレートの経過フレームカウント
		/// <summary>
		/// Set by ChangeStampData and cleared by OnClickSaveButton; it drives the save button on
		/// tab change and decides whether PrepareEndView calls Load.
		/// </summary>
		private bool _saveFlag = false;			// 選択中のセーブフラグ

		/// <summary>
		/// Cleared by InitViewing when there is at most one page, which makes NextMove and PrevMove
		/// return at once.
		/// </summary>
		private bool _moveFlag = true;							//!< 下部スタンプの移動許可
		private List<StampIcon> _stampIconScriptList = new List<StampIcon>();		//!< 下部スタンプ5個のアイコンスクリプト群
		/// <summary>
		/// Master ids the upper list treats as selectable; SetSelectedList rebuilds it, and it is
		/// emptied when no lower stamp is picked.
		/// </summary>
		private List<int> _stampSelectedList = new List<int>();				//!< 上部スタンプで選択可能なスタンプ
		/// <summary>
		/// Filled with every master stamp id near the end of InitViewing.
		/// </summary>
		private List<int> _stampIdList = new List<int>();						//!< スタンプのリスト

		private TutorialTextureManager _tutorialManager = null;	//!< チュートリアル説明テキスチャ
		/// <summary>
		/// Gates the back button, the OS back key and page turns; cleared while a tutorial is open,
		/// while the default popup is opening and while the plate moves.
		/// </summary>
		private bool _tapOnFlag = true;
		private ePopupState _popupState = ePopupState.None;	// ポップアップ状態
		private List<string> _atlasList = new List<string>();	// 読み込むAtlas名リスト		

		/// <summary>
		/// The lower plate's local x, read in Start and passed to PartyCommonUtil.MovePlateObject
		/// as the rest point.
		/// </summary>
		private float _basePositionX = 0f;			//!< スタンププレート初期値X 中央値

		/// <summary>
		/// Current page per period, kept separately so switching tabs returns to the page last
		/// shown for that period; the range is 0 to _maxUnitCount-1, wrapped by NextMove and
		/// PrevMove.
		/// </summary>
		private int _selectStampStartUnit = 0;		//!< 表示中SET切り替え項目 今日が何日目から何日間か
		private int _selectStampEndUnit = 0;		//!< 表示中SET切り替え項目 今日が何日目からの終了設定か 
		private int _maxStampCount = 0;				//!< 表示中スタンプの最大値
		private int _maxUnitCount = 0;				//!< 表示中スタンプ間隔の最大値
		/// <summary>
		/// The last excludeId given to SetLowerSelected, kept so SetChangePeriodStatus can redo the
		/// lower blinking after a redraw.
		/// </summary>
		private int _excludeId = 0;					//!< スタンプリストにいらないID

		/// <summary>
		/// These flags let SetChangePeriodStatus restore a pending pick after it redraws the plate;
		/// when a flag is false, the matching pick is cleared there.
		/// </summary>
		private bool _nowUpperBlinkFlag = false;	//!< 上のリストが点滅しているか
		private bool _nowLowerBlinkFlag = false;	//!< 下のリストが点滅しているか
		/// <summary>
		/// Stamp id whose lower icon SetLowerSelected marks with a selected frame; 0 marks none.
		/// </summary>
		private int _selectedLowerStampId = 0;		//!< 下のスタンプで選択状態になっているもの
		#endregion

		#region MonoBehaviour methods
		/// <summary>
		/// Runs once before loading: queues the asset bundles and the stamp master download, builds
		/// the tutorial only when it is not yet finished, builds the popups, then starts the scene
		/// load.
		/// </summary>
		void Start()
		{
			// 表示アニメーション初期化
			_viewRightIn.Init (false, true);
			_viewLeftIn.Init (false, true);
			SceneManager sceneMng = SceneManager.instance;
			// アトラスの取得
			sceneMng.AddLoadResource ("atlas_detail.unity3d");
			sceneMng.AddLoadResource ("atlas_cardiconcommon.unity3d");
			sceneMng.AddLoadResource ("atlas_member.unity3d");

			//スタンプマスターのダウンロード
			SingletonMonoBehaviour<MasterDataManager>.instance.masterStampData.AddDownloadData();

			_tutorialHelp = TutorialDefine.eTutorialHelp.PartyStampTop;

			// イベント限定
			if (IsEventUnitTutorialView())
			{
				// OpenTutorial repeats the same test before using _tutorialManager, which stays
				// null when the tutorial is already finished.
				_tutorialManager = NGUITools.AddChild(gameObject, _tutorialManagerPrefab).GetComponent<TutorialTextureManager>();
				_tutorialManager.Create();
				_tutorialManager.Init(TutorialTextureView.TutorialId.PartyStampTop);
				_tutorialManager.StartLoad();

			}
			for (int i = 0; i < POPUP_NUM; ++i)
			{
				GameObject popupBase = null;
				// The prefab is chosen by the entry's base type, so TitleS selects
				// _prefabPopup[1].
				popupBase = Instantiate(_prefabPopup[(int)_popupData[i]._baseType]);
				Popup popup = popupBase.GetComponent<Popup>();
				popup.transform.SetParent(gameObject.transform);
				popup.transform.localScale = Vector3.one;
				popup.height = _popupData[i]._height;
				popup.buttonType = _popupData[i]._buttonType;
				popup.SetSortOrder(POPUP_SORT_ORDER);
				popup.SetDepth(POPUP_DEPTH);
				_popup[i] = popup;
				_popup[i].name = ((ePopupType)i).ToString();
				// コールバック登録
				if(_popupData[i]._callbackFuncNameForButton1 != null)
				{
					// Callback names are method names on this component handed to EventDelegate;
					// the one entry wires OnPopupClose to the first button and OnPushPopupOkButton
					// to the second.
					EventDelegate eventDelegateForButton1 = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton1);
					_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDelegateForButton1);
				}

				if(_popupData[i]._callbackFuncNameForButton2 != null)
				{
					EventDelegate eventDelegateForButton2 = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton2);
					_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDelegateForButton2);
				}
				// ポップアップが開いた時の呼び出し
				_popup[i].SetCallbackFuncAfterOpningPopup(
					delegate()
					{
						// Restores the input that OnClickDefaultButton blocked before opening the
						// popup.
						SetAfterOpenPopupFlag();
					}
				);
			}

			// Recorded before any movement so page-turn animations bring the plate back to this x.
			_basePositionX = _stampObject.transform.localPosition.x;	// プレート基準点
			// シーンリクエスト
			SceneManager.instance.StartLoad ();
		}
		#endregion

		#region ViewBaseImplements
		/// <summary>
		/// Loads the three atlases, then builds the lists and, half a second later, calls
		/// StartLoadFadeOut; OpenTutorial runs right away without waiting for the atlas callback.
		/// </summary>
		public override void FinishLoad()
		{
			// アトラスの取得
			_atlasList.Add("Atlas/Member/Member");
			_atlasList.Add("Atlas/Detail/Detail");
			_atlasList.Add("Atlas/CardIconCommon/CardIconCommon");

			// アトラスデータを読み込む
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(_atlasList, delegate () 
			{
				// Turning the object off and on runs OnDisable and OnEnable on it and its children
				// once the atlases are in place.
				gameObject.SetActive(false);
				gameObject.SetActive(true);
				InitViewing(delegate()
				{
					NGUISurpport.Timer(this, 0.5f, delegate()
					{
						// Scene側にロード完了を通知する
						SceneManager.instance.StartLoadFadeOut();
					});
				});
			});
			OpenTutorial();		//チュートリアル始動
		}
			
		/// <summary>
		/// Plays both plates' in-animations and the title bar's; InitSaveButton runs from the right
		/// plate's in-callback set in InitViewing.
		/// </summary>
		public override void StartViewProcess()
		{
			_viewRightIn.PlayInAnimation(true);
			_viewLeftIn.PlayInAnimation(true);
			SceneManager.instance.PlayTitleBarSceneInAnimation();
		}

		/// <summary>
		/// Public and found by name by the EventDelegate in InitViewing, so the save button starts
		/// disabled once the right plate has come in.
		/// </summary>
		public void InitSaveButton()
		{
			_saveButton.isEnabled = false;
		}
		#endregion

		//リスト表示初期化
		public void InitViewing(Action callback)
		{
			//セーブデータからのロードを確定
			SingletonMonoBehaviour<LocalData>.instance.LoadPartyStampData();
			// Builds both lists from local data; each call adds another five icons to
			// _stampIconScriptList, so it is meant to run once.
			LocalData.PartyLocalStampData lps = SingletonMonoBehaviour<LocalData>.instance.partyLocalStampData;

			GameObject stampList = Instantiate(_stampListObject);
			_stampList = stampList.GetComponent<StampList>();
			_stampList.transform.parent = _viewInOutObject.transform;
			_stampList.transform.localPosition = Vector3.zero;
			// Placed at the origin of the view root, then raised to LIST_Y_POSITION.
			var pos = _stampList.transform.localPosition;
			pos.y = LIST_Y_POSITION;
			_stampList.transform.localPosition = pos;
			_stampList.transform.localScale = Vector3.one;
			// Upper-list clicks arrive in CallbackOnClick.
			_stampList.CallbackStamp = CallbackOnClick;
			_stampList.CreateStampDataList(_xNum);
			_stampList.numFlag = false;
		
			// 5個分のスタンプを生成と初期化
			for (int i = 0; i < SET_STAMP_NUM; i++)
			{
				// Slot i of the lower plate; the drag callbacks let a drag on an icon turn the
				// page through NextMove and PrevMove.
				GameObject obj = NGUITools.AddChild(_stampButtonList[i], _stampIconObject);
				StampIcon scr = obj.GetComponent<StampIcon>();
				scr.StampIconDragNext = NextMove;
				scr.StampIconDragPrev = PrevMove;
				_stampIconScriptList.Add(scr);
				scr.SetActiveAll(false);
			}
			// 選択状態をリセットしてスタンプ情報を取得
			lps.ResetTempData();
			// スタンプを表示/非表示 どちらで取得するかを判定(表示、非表示逆転)
			_periodStartStampList = lps.GetStampStartList();		// 表示(開始)スタンプ
			_periodEndStampList = lps.GetStampEndList();		// 非表示(終了)スタンプ
			// The working size is the shorter list's length, so both periods page through the same
			// count: 12 start and 10 end stamps give _maxStampCount 10 and _maxUnitCount
			// ceil(10/5) = 2, while 12 and 12 give 12 and ceil(2.4) = 3.
			if (_periodStartStampList.Count == _periodEndStampList.Count)
			{
				_maxStampCount = _periodStartStampList.Count;
				_maxUnitCount = Mathf.CeilToInt(((float)_maxStampCount / SET_STAMP_NUM));
			}
			else
			{
				if (_periodStartStampList.Count < _periodEndStampList.Count)
				{
					_maxStampCount = _periodStartStampList.Count;
				}
				else
				{
					_maxStampCount = _periodEndStampList.Count;
				}
				_maxUnitCount = Mathf.CeilToInt(((float)_maxStampCount / SET_STAMP_NUM));
			}

			// 表示スタンプ配列
			_selectedStartStampIds = new int[_maxStampCount];
			// Entries past _maxStampCount in the longer list are not copied into the array.
			for (int i = 0; i < _periodStartStampList.Count; i++)
			{
				if ( _selectedStartStampIds.Length > i)
				{
					_selectedStartStampIds [i] = _periodStartStampList [i];
				}
			}
			// 非表示スタンプ配列
			_selectedEndStampIds = new int[_maxStampCount];
			for (int i = 0; i < _periodEndStampList.Count; i++)
			{
				if ( _selectedEndStampIds.Length > i)
				{
					_selectedEndStampIds [i] = _periodEndStampList [i];
				}
			}

			// マックス値が1以下ならボタンを非アクティブに 0もあったのでここでは1！
			if (_maxUnitCount <= 1) 
			{
				_moveFlag = false;
				_rightArrowButtonObject.SetActive (false);
				_leftArrowButtonObject.SetActive (false);
			}
			// 表示中設定を初期化
			SetChangePeriodStatus ();
			// 上部スタンプリストで表示するスタンプ
			_stampList.SetStampSelectableList(_stampSelectedList);
			// 表示アニメに対するコールバック設定
			EventDelegate eventDelegateStart = new EventDelegate(this, "InitSaveButton");
			// InitSaveButton is looked up by name, so renaming it breaks this hookup.
			_viewRightIn.SetInCallBack(eventDelegateStart);
			// 保存ボタン
			NGUISurpport.SetTextFormat(_saveLabel, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
			//　初期化ボタン
			NGUISurpport.SetTextFormat(_clearLabel, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.Normal);

			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			SceneManager sceneMng = SingletonMonoBehaviour<SceneManager>.instance;
			sceneMng.SetTitleBarTitle(masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_PANEL_TITLE));
			sceneMng.SetTitleBarExplain(masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_PANEL_EXPLAIN_UPPER));


			// The confirmation body is instantiated separately and added under the DefaultPopup
			// popup built in Start, so Start must have run first.
			GameObject defaultPopup = Instantiate(_defaultPopup);
			_stampDefaultScript = defaultPopup.GetComponent<StampDefaultPopup>();
			_stampDefaultScript.Init();
			_popup[(int)ePopupType.DefaultPopup].AddChild(0, defaultPopup, 0, 0);

			// スタンプマスターデータを全部取る(表示はしない)
			MasterStampData msp = SingletonMonoBehaviour<MasterDataManager>.instance.masterStampData;
			// Fills the pool that SetSelectedList filters; SetChangePeriodStatus above reads it
			// only when the upper blink flag is set, and that flag is still false at this point.
			foreach(KeyValuePair<int, MasterStampData.StampData> stampDataPair in msp.dictionary)
			{
				_stampIdList.Add((int)stampDataPair.Value.id);
			}

			_lowerStampTitleLabel.text = masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_LOWER_STAMP_TITLE);	// 下部スタンプリストタイトル
			var stampEditListComponent = GetComponent<StampEditList>();
			_lowerStampScript.SetStampScript(stampEditListComponent);

			if (callback != null)
				callback();
		}


		// スタンプリストに対するコールバック(非表示用スタンプ)
		public void CallbackOnClick(int stampIndex, int stampId)
		{
			// Handles an upper-list tap in three cases: no upper pick yet, the picked stamp tapped
			// again to drop it, or a different stamp to move the pick. In the first case, tapping
			// the id picked on the lower plate is ignored.
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

			// フレーム未選択
			if (_listStampFlag == false)
			{
				// フレーム開始表示に設定済みのスタンプの場合
				if (_nowStampId == stampId)
				{	// なにもしない
					return;
				}
				// フレーム選択
				_listStampFlag = true;
				_listStampId = stampId;
				_listStampIndex = stampIndex;
				// 開始期間に対するスタンプの設定が既に選択されている
				if (_nowStampFlag)
				{	// スタンプを入れ替える
					// Both sides are now picked, so the change is applied at once and all
					// selection state is cleared.
					ChangeStampData();
				} 
				else
				{	// スタンプを こちらで待機するように設定して、下段をアクティブにする
					// Only the upper side is picked: every lower icon blinks, and all but the one
					// holding the same id show selectable frames while waiting for a lower tap.
					_stampList.SetSelectedFrame(stampIndex, stampId, true);	// 上部スタンプリストは選択された
					// TitleBarテキスト変更
					SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_PANEL_EXPLAIN_LOWER));
					SetLowerSelected(_listStampId, true, true);
				}
				// フレーム選択解除
			} 
			else if (_listStampId == stampId)
			{
				// Dropping the upper pick resets its id and index and stops the lower blinking.
				_listStampFlag = false;
				_selectedLowerStampId = 0;
				_listStampId = 0;
				_listStampIndex = DEFAULT_INDEX_NUM;
				_stampList.SetSelectedFrame(stampIndex, stampId, false);	// 上部スタンプリストの選択解除
				// TitleBarテキスト変更
				SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_PANEL_EXPLAIN_UPPER));
				SetLowerSelected();
				// 別のスタンプを選択
			}
			else
			{
				// Moving the pick clears the old frame with the stored index and id before storing
				// the new ones.
				_selectedLowerStampId = 0;
				_stampList.SetSelectedFrame(_listStampIndex, _listStampId, false);	// 上部スタンプリストでIndexで選択されていたものの選択解除
				_listStampId = stampId;			// 上部のスタンプリストの選択に変更
				_listStampIndex = stampIndex;
				_stampList.SetSelectedFrame(stampIndex, stampId, true);	// 上部スタンプリストは選択した
				SetLowerSelected(_listStampId, true, true);
			}
		}

		// 下部スタンプに対するコールバック(表示用スタンプ)
		public void CallbackNowOnClick(int stampIndex, int stampId)
		{
			// Handles a lower-plate tap in the same three cases as CallbackOnClick; stampIndex
			// indexes _stampIconScriptList, so it is a slot position on the shown page.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

			// フレーム未選択
			if (_nowStampFlag == false)
			{
				// フレーム非表示のスタンプスロットに現在フレームが表示されているスタンプがある
				if (_listStampId == stampId)
				{	// なにもしない
					return;
				}
				// フレーム選択
				_nowStampFlag = true;
				_nowStampId = stampId;
				_nowStampIndex = stampIndex;
				if(_listStampFlag)
				{	// スタンプを新規で交換
					ChangeStampData();
				}
				else
				{	// どのスタンプをどのスタンプに変えるかリスト表示して待機
					// Only the lower side is picked: the upper list gets every master id except
					// this one as selectable, so a stamp cannot be chosen for itself.
					_stampIconScriptList[stampIndex].SetSelectedFrame(true);
					// TitleBarテキスト変更
					SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_PANEL_EXPLAIN_LOWER_UPPER));
					// スタンプリストにも変更後のスタンプは表示されないようにして点滅フラグオン
					_nowUpperBlinkFlag = true;
					SetSelectedList(_nowStampId);
					_stampList.SetStampSelectableList(_stampSelectedList);
				}
			}
			// フレーム選択解除
			else if (_nowStampId == stampId)
			{
				// Dropping the lower pick also empties the upper selectable list.
				_nowStampFlag = false;
				_nowStampId = 0;
				_nowStampIndex = DEFAULT_INDEX_NUM;
				_stampIconScriptList[stampIndex].SetSelectedFrame(false);
				// TitleBarテキスト変更
				SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_PANEL_EXPLAIN_UPPER));
				// スタンプリストの選択スタンプの可能性がある物の点滅と表示をやめて動作を止める
				_nowUpperBlinkFlag = false;
				_selectedLowerStampId = 0;
				_stampSelectedList.Clear();
				_stampList.SetStampSelectableList(_stampSelectedList);
				// 別のスタンプを選択
			} 
			else
			{
				// 入れ替え要求されている物の枠を消す
				_stampIconScriptList[_nowStampIndex].SetSelectedFrame(false);
				// 変更指定先のスタンプを選択状態に
				_nowStampId = stampId;
				_nowStampIndex = stampIndex;
				_stampIconScriptList[stampIndex].SetSelectedFrame(true);
				// スタンプリストに表示されているものの点滅と選択禁止
				_nowUpperBlinkFlag = true;
				SetSelectedList(_nowStampId);
				_stampList.SetStampSelectableList(_stampSelectedList);
			}
		}

		// 戻るボタンが押された時の処理(オーバーライド)
		public override void OnClickBackButton()
		{
			// Leaves for the party top view unless input is blocked.
			if (_tapOnFlag)
			{
				SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Party_Top);
			}
		}

		public override void PrepareEndView()
		{
			// When changes were made without saving, partyLocalStampData.Load runs before the
			// out-animations start.
			if (_saveFlag)
			{	//変更がされた際にデータをセーブする
				SingletonMonoBehaviour<LocalData>.instance.partyLocalStampData.Load ();					
			}

			//ページがハケル時に右側プレートが下に移動するアニメーション
			_viewRightIn.PlayOutAnimation(true);
			_viewLeftIn.PlayOutAnimation(true);
			//TitleBarをだんだん小さくする
			SceneManager.instance.PlayTitleBarSceneOutAnimation();
			base.PrepareEndView ();
		}

		/// <summary>
		/// Releases the atlases named in _atlasList, the same list FinishLoad loaded.
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			// アトラスデータを破棄する
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);
			base.FinishLoadFadeIn();
		}

		private void FinishSceneOutAnime()
		{
		}

		/// <summary>
		/// Closes the confirmation popup when it is open, otherwise acts as the back button; both
		/// need _tapOnFlag, and any other popup state does nothing.
		/// </summary>
		public override void OnPushOsBackKey()
		{
			if (_tapOnFlag)
			{
				if (_popupState == ePopupState.DefaultPopup)
				{
					_popup[(int)ePopupType.DefaultPopup].Close();
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
					_popupState = ePopupState.None;
				}
				else if (_popupState == ePopupState.None)
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
					OnClickBackButton();
				}
			}
		}

		// 現在設定を変更する
		public void ChangeStampData()
		{
			// Applies a pick made on both sides, swapping when the upper stamp is already in the
			// period. With [3,7,9], lower pick 7 and upper pick 9, index 2 is found for 9, index 1
			// becomes 9, then index 2 becomes 7, giving [3,9,7]. With upper pick 12, the result is
			// [3,12,9]. It does nothing unless both flags are set.
			if (_nowStampFlag && _listStampFlag)
			{
				MasterDataManager masterDataMng = SingletonMonoBehaviour<MasterDataManager>.instance;
				// フレームが選択された(前のスタンプ IDを保存)
				// 開始期間の場合のテンポラリ保存
				int setCheckIndex = DEFAULT_INDEX_NUM;
				int[] checkDateStampArray = null;
				int checkUnit = 0;
				switch (_periodStatus)
				{
					case ePeriodStatus.Start:
						checkDateStampArray = _selectedStartStampIds;
						checkUnit = _selectStampStartUnit;
						break;
					case ePeriodStatus.End:
						checkDateStampArray = _selectedEndStampIds;
						checkUnit = _selectStampEndUnit;
						break;
				}
				// 整列表示用リスト ここではデータだけ変更する
				for (int i = 0; i < checkDateStampArray.Length; i++)
				{
					if (checkDateStampArray[i] == _listStampId)
					{
						setCheckIndex = i;
					}
				}

				int playerSetIndex = DEFAULT_INDEX_NUM;
				switch (_periodStatus)
				{
					// 現在データのみ比較、変更 
					case ePeriodStatus.Start:
						// Every list slot equal to the lower id is replaced, and playerSetIndex
						// keeps the last one.
						for (int i = 0; i < _periodStartStampList.Count; i++)
						{
							if (_periodStartStampList[i] == _nowStampId)
							{
								_periodStartStampList[i] = _listStampId;
								playerSetIndex = i;
							}
						}
						break;
					case ePeriodStatus.End:
						for (int i = 0; i < _periodEndStampList.Count; i++)
						{
							if (_periodEndStampList[i] == _nowStampId)
							{
								_periodEndStampList[i] = _listStampId;
								playerSetIndex = i;
							}
						}
						break;
				}
				// 現在設定側の指定スロット画像を変更
				string nowPath = masterDataMng.masterStampData.GetTexturePath(_listStampId);
				// The tapped lower slot is redrawn at once with the upper stamp's texture.
				Texture2D nowIcon = ResourcesManager.instance.LoadObject(nowPath, true) as Texture2D;
				_stampIconScriptList[_nowStampIndex].SetTexture(nowIcon);
				_stampIconScriptList[_nowStampIndex].stampId = _listStampId;

				// 指定のデータ入れ替え
				if (playerSetIndex > DEFAULT_INDEX_NUM)
				{
					checkDateStampArray[playerSetIndex] = _listStampId;
				}
				// トレードするための変更点が指定現在スロット
				if (setCheckIndex > DEFAULT_INDEX_NUM)
				{	
					// 指定スロットは現在リスト10個内に入れて表示されているか
					if (checkUnit * SET_STAMP_NUM <= setCheckIndex && setCheckIndex < (checkUnit + 1) * SET_STAMP_NUM)
					{
						// The swapped slot is redrawn only when it is on the shown page: page 1
						// covers indices 5 to 9, so index 7 maps to slot 7 % 5 = 2. Otherwise only
						// the data changes and the icon is drawn on a later page turn.
						int checkViewIndex = setCheckIndex % SET_STAMP_NUM;
						// 画像を現在指定の物に変更
						nowPath = masterDataMng.masterStampData.GetTexturePath(_nowStampId);
						nowIcon = ResourcesManager.instance.LoadObject(nowPath, true) as Texture2D;
						_stampIconScriptList[checkViewIndex].SetTexture(nowIcon);
						_stampIconScriptList[checkViewIndex].stampId = _nowStampId;
					}
					// 指定リストのデータを変える
					checkDateStampArray[setCheckIndex] = _nowStampId;
					switch (_periodStatus)
					{
						case ePeriodStatus.Start:
							_periodStartStampList[setCheckIndex] = _nowStampId;
							break;
						case ePeriodStatus.End:
							_periodEndStampList[setCheckIndex] = _nowStampId;
							break;
					}
				}
				switch (_periodStatus)
				{
					case ePeriodStatus.Start:
						// The array was written in place, so this keeps the same reference; the
						// upper list then frames the period's new contents.
						_selectedStartStampIds = checkDateStampArray;
						_stampList.SetSettingFrameList(_periodStartStampList);
						break;
					case ePeriodStatus.End:
						_selectedEndStampIds = checkDateStampArray;
						_stampList.SetSettingFrameList(_periodEndStampList);
						break;
				}
				// Clears both picks and all blinking, as a double deselect would, and enables
				// saving.
				_saveFlag = true; // セーブが存在するフラグ
				//選択状態を解除する
				_stampList.SetSelectedFrame(_listStampIndex, _listStampId, false);
				_nowStampFlag = false;
				_listStampFlag = false;
				_listStampId = 0;
				_nowStampId = 0;
				_listStampIndex = DEFAULT_INDEX_NUM;
				_nowStampIndex = DEFAULT_INDEX_NUM;
				SetSaveButtonEnable(true);
				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
				SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_PANEL_EXPLAIN_UPPER));
				SetLowerSelected();
					// スタンプリストの選択スタンプの可能性がある物の点滅と表示をやめて動作を止める
					_nowUpperBlinkFlag = false;
				_selectedLowerStampId = 0;
				_stampSelectedList.Clear();
				_stampList.SetStampSelectableList(_stampSelectedList);
			}
		}

		// セーブするためにマスターデータ側にセット
		public void OnClickSaveButton()
		{
			// Writes every start slot and then calls StartSave, then every end slot and EndSave;
			// both arrays hold _maxStampCount entries, so entries past that count in a longer
			// saved list are not written here.
			LocalData.PartyLocalStampData lps = SingletonMonoBehaviour<LocalData>.instance.partyLocalStampData;
			for (int i = 0; i < _selectedStartStampIds.Length;i++)
			{
				lps.SetEventStartStamp (i, _selectedStartStampIds [i]);
			}
			lps.StartSave ();
			for (int i = 0; i < _selectedEndStampIds.Length;i++)
			{
				lps.SetEventEndStamp (i, _selectedEndStampIds [i]);
			}
			lps.EndSave ();
		
			_saveFlag = false;
			SetSaveButtonEnable(false);
			// 保存時のポップアップ表示
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			string title = masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_SAVE_TITLE);
			string explain = masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_SAVE_EXPLAIN);
			SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(title, explain, Popup.eButtonType.OK, null, null);
		}
			
		// 表示(開始/終了)中のスタンプの初期化ボタンが押された時の処理
		public void OnClickDefaultButton()
		{
			// Input stays blocked until the popup's after-open callback, set in Start, sets
			// _tapOnFlag again.
			_tapOnFlag = false;
			_popupState = ePopupState.DefaultPopup;
			_popup[(int)ePopupType.DefaultPopup].Open();
		}

		//　開始時期ボタンが押されたときのコールバック	
		public void OnPeriodStartButton()
		{
			// Acts only when switching from End. The tabs swap sprites and label colours, the
			// upper frame is cleared, and SetInitClear redraws the plate from the start array at
			// that period's own page.
			if (_periodStatus == ePeriodStatus.End)
			{
				_periodStatus = ePeriodStatus.Start;	// タブを切り替えて開始時期用にして、表示スタンプ5入れ替え
				// ボタン差し替え
				_startPeriodButton.normalSprite = TAB_BUTTON_LEFT_ON;
				_endPeriodButton.normalSprite = TAB_BUTTON_RIGHT_OFF;
				// テキスト色変更
				NGUISurpport.SetTextFormat(_startPeriodLabel, TextDefine.eFontSize.Size_17, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Tab);
				NGUISurpport.SetTextFormat(_endPeriodLabel, TextDefine.eFontSize.Size_17, TextDefine.eFontColor.Black, TextDefine.eTextType.White_Tab);
				//　上部スタンプリストはこちらから指示したので常にはずすことが可能
				_stampList.SetSelectedFrame(_listStampIndex, _listStampId, false);
				SetInitClear();
				SetSaveButtonEnable(_saveFlag);
			}
		}
		//　終了時期ボタンが押されたときのコールバック	
		public void OnPeriodEndButton()
		{
			// Mirror of OnPeriodStartButton for the end period.
			if (_periodStatus == ePeriodStatus.Start)
			{
				_periodStatus = ePeriodStatus.End;
				// ボタン差し替え
				_startPeriodButton.normalSprite = TAB_BUTTON_LEFT_OFF;
				_endPeriodButton.normalSprite = TAB_BUTTON_RIGHT_ON;
				// テキスト色変更
				NGUISurpport.SetTextFormat(_startPeriodLabel, TextDefine.eFontSize.Size_17, TextDefine.eFontColor.Black, TextDefine.eTextType.White_Tab);
				NGUISurpport.SetTextFormat(_endPeriodLabel, TextDefine.eFontSize.Size_17, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Tab);
				//　上部スタンプリストはこちらから指示したので常にはずすことが可能
				_stampList.SetSelectedFrame(_listStampIndex, _listStampId, false);
				SetInitClear();
				SetSaveButtonEnable(_saveFlag);
			}
		}
			
		// 表示中スタンプリスト入れ替え時に初期化するもの
		private void SetInitClear()
		{
			// With both blink flags false, SetChangePeriodStatus drops both picks after redrawing.
			_selectedLowerStampId = 0;
			_nowUpperBlinkFlag = false;
			_nowLowerBlinkFlag = false;
			SetChangePeriodStatus();
		}

		// Popupが閉じた時の処理
		public void OnPopupClose()
		{
			// Bound to the popup's first button; it closes the popup only in the DefaultPopup
			// state.
			if (_popupState == ePopupState.DefaultPopup)
			{
				_popup[(int)ePopupType.DefaultPopup].Close();
				_popupState = ePopupState.None;
			}
		}

		// OK時のCallBack
		public void OnPushPopupOkButton()
		{
			// Bound to the second button. It resets both arrays to the master defaults by copying
			// the first _maxStampCount entries of each default list, which must be at least that
			// long. It then redraws and saves at once through OnClickSaveButton.
			if (_popupState == ePopupState.DefaultPopup)
			{
				List<int> list = null;
				// 表示スタンプを初期値にする
				list = SingletonMonoBehaviour<MasterDataManager>.instance.masterStampData.GetDefaultStartData();
				for (int i = 0; i < _selectedStartStampIds.Length; i++)
				{
					_selectedStartStampIds[i] = list[i];
				}
				// 非表示スタンプを初期値にする
				list = SingletonMonoBehaviour<MasterDataManager>.instance.masterStampData.GetDefaultEndData();
				for (int i = 0; i < _selectedEndStampIds.Length; i++)
				{
					_selectedEndStampIds[i] = list[i];
				}
				// 下部スタンプリストの点滅解除
				_nowUpperBlinkFlag = false;
				_nowLowerBlinkFlag = false;
				// 画面更新
				SetChangePeriodStatus();
				// ポップアップを閉じる
				_popup[(int)ePopupType.DefaultPopup].Close();
				_popupState = ePopupState.None;
				OnClickSaveButton();
			}
		}

		// 開始時期/終了時期に切り替えた場合の下部スタンプ表示設定
		private void SetChangePeriodStatus()
		{
			// Redraws the five lower slots from the current period's array at its page and copies
			// the array into the period list, then restores or clears pending picks according to
			// the blink flags. Called on init, tab change, default reset and midway through each
			// page turn.
			MasterDataManager masterDataMng = SingletonMonoBehaviour<MasterDataManager>.instance;
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(masterDataMng.masterString.GetText(MasterString.eCategory.EventCommon, MASTER_STRING_PANEL_EXPLAIN_UPPER));
			int[] list = null;
			int nowSelect = 0;	// 選択スタンプ
			switch (_periodStatus)
			{
				case ePeriodStatus.Start:
					list = _selectedStartStampIds;
					// First array index on the page, so page 2 starts at 10.
					nowSelect = _selectStampStartUnit * SET_STAMP_NUM;
					break;
				case ePeriodStatus.End:
					list = _selectedEndStampIds;
					nowSelect = _selectStampEndUnit * SET_STAMP_NUM;
					break;
			}
			_selectedLowerStampId = 0;
			// スタンプ動作状態初期化
			for (int i = 0; i < SET_STAMP_NUM; i++)
			{
				StampIcon scr = _stampIconScriptList[i];
				// Slots past the end are hidden: with _maxStampCount 12 on page 2, slots 0 and 1
				// show indices 10 and 11, and slots 2 to 4 are hidden.
				if (nowSelect < _maxStampCount)
				{
					scr.SetActiveObject(true);
					string path = masterDataMng.masterStampData.GetTexturePath(list[nowSelect]);
					Texture2D icon = ResourcesManager.instance.LoadObject(path, true) as Texture2D;
					scr.SetTexture(icon);
					scr.stampIndex = i;	// この枠の要素インデックス
					scr.stampId = list[nowSelect];
					// 最後に選択された(その点滅状態が)ものの最初を管理
					if (_nowUpperBlinkFlag && scr.stampId == _nowStampId && _nowStampIndex == i)
					{
							// A lower pick keeps its selected frame after a redraw only when the
							// same id sits in the same slot on the new page.
							_selectedLowerStampId = _nowStampId;
					}
					// Each shown slot gets the callback, so lower taps reach CallbackNowOnClick.
					scr.CallbackNowClick = CallbackNowOnClick;
				}
				else
				{
					scr.SetActiveObject(false);
				}
				nowSelect++;
			}
			// 写す結果
			for (int i = 0; i < _maxStampCount; i++)
			{
				// Only the first _maxStampCount list entries are overwritten from the array.
				switch (_periodStatus)
				{
					case ePeriodStatus.Start:
						_periodStartStampList[i] = list[i];
						break;
					case ePeriodStatus.End:
						_periodEndStampList[i] = list[i];
						break;
				}
			}
			switch (_periodStatus)
			{
				case ePeriodStatus.Start:
					_stampList.SetSettingFrameList(_periodStartStampList);
					break;
				case ePeriodStatus.End:
					_stampList.SetSettingFrameList(_periodEndStampList);
					break;
			}

			//　下部スタンプリストで選択されていたスタンプを保持したままで戻った時
			if (_nowLowerBlinkFlag)
			{
				// Reapplies the blinking for a pending upper pick, using the id stored in
				// _excludeId by the earlier SetLowerSelected call.
				SetLowerSelected(_excludeId, true, true);
			}
			//　下部スタンプリスト内で選択されていた状態もなかったことに
			else
			{
				// No upper pick is kept, so its stored id and index are cleared too.
				SetLowerSelected();
				_listStampFlag = false;		//!< スクロールリストでフレームが選択されているか
				_listStampId = 0;		//!< 上部のスタンプリストで選択されたスタンプID
				_listStampIndex = DEFAULT_INDEX_NUM;	//!< 上部のスタンプリストで選択されたスタンプインデックス
			}

			//　上部スタンプリストが光る状態のままで戻った時
			if (_nowUpperBlinkFlag)
			{
				// Keeps the lower pick and its index as they were, and rebuilds the selectable
				// list without that id.
				if (_nowStampId > 0)
				{
					SetSelectedList(_nowStampId);
				}
			}
			// 上部スタンプリスト選択されている状態をリセット
			else
			{
				_stampSelectedList.Clear();
				_nowStampFlag = false;		//!< 表示中スタンプリストでフレームが選択されているか
				_nowStampId = 0;
				_nowStampIndex = DEFAULT_INDEX_NUM;
			}
			// 上部スタンプリストに対してスタンプを設定
			_stampList.SetStampSelectableList(_stampSelectedList);
		}

		// save ボタン情報変更
		private void SetSaveButtonEnable(bool flag)
		{
			// Sets the save button's enabled state to flag.
			if (flag)
			{
				_saveButton.isEnabled = true;
			}
			else
			{
				_saveButton.isEnabled = false;
			}
		}

		void Update()
		{
			// Drives a page turn in two six-frame halves. After the out phase,
			// SetChangePeriodStatus redraws the plate away from its rest point, then the in phase
			// runs. After the in phase, the arrows return and input is unblocked, so one turn
			// takes twelve frames.
			if (_moveStatus != PartyCommonUtil.ePlateMoveStatus.Plate_Non)
			{
				PartyCommonUtil.MovePlateObject(_moveStatus, _frameCount, _basePositionX, _stampObject);
				_frameCount++;
				if (_frameCount >= 6)
				{
					_frameCount = 0;
					switch (_moveStatus)
					{
						// 右へ動き切ったら左から入ってくる
						case PartyCommonUtil.ePlateMoveStatus.Plate_Right_Out:
							// Leaving to the right, started by PrevMove, re-enters from the left;
							// leaving to the left, started by NextMove, re-enters from the right.
							_moveStatus = PartyCommonUtil.ePlateMoveStatus.Plate_Left_In;
							SetChangePeriodStatus();
							break;
						// 左へ動き切ったら右から入ってくる
						case PartyCommonUtil.ePlateMoveStatus.Plate_Left_Out:
							_moveStatus = PartyCommonUtil.ePlateMoveStatus.Plate_Right_In;
							SetChangePeriodStatus();
							break;
						//　状態を通常に戻す
						case PartyCommonUtil.ePlateMoveStatus.Plate_Right_In:
							_moveStatus = PartyCommonUtil.ePlateMoveStatus.Plate_Non;
							_rightArrowButtonObject.SetActive(true);
							_leftArrowButtonObject.SetActive(true);
							SetTapFlag(true);
							break;
						case PartyCommonUtil.ePlateMoveStatus.Plate_Left_In:
							_moveStatus = PartyCommonUtil.ePlateMoveStatus.Plate_Non;
							_rightArrowButtonObject.SetActive(true);
							_leftArrowButtonObject.SetActive(true);
							SetTapFlag(true);
							break;
					}
				}
			}
		}

		// 次へ移動
		public void NextMove()
		{
			// Advances the page with wrap-around and starts the left-out phase; with _maxUnitCount
			// 3, page 2 goes to 0. Ignored when paging is off, input is blocked or a move is
			// running.
			if (!_moveFlag)
			{
				return;
			}
			if (!_tapOnFlag)
			{
				return;
			}
			if (_moveStatus == PartyCommonUtil.ePlateMoveStatus.Plate_Non)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Slide, false);
				SetTapFlag(false);
				// データ配列のインデックスを切り替え
				switch (_periodStatus)
				{
					case ePeriodStatus.Start:
						_selectStampStartUnit++;
						if ( _selectStampStartUnit >= _maxUnitCount)
						{
							_selectStampStartUnit = 0;
						}
						break;
					case ePeriodStatus.End:
						_selectStampEndUnit++;
						if ( _selectStampEndUnit >= _maxUnitCount)
						{
							_selectStampEndUnit = 0;
						}
						break;
				}
				// 状態をプレート左へ退場に
				_moveStatus = PartyCommonUtil.ePlateMoveStatus.Plate_Left_Out;
				_frameCount = 0;
				_rightArrowButtonObject.SetActive(false);
				_leftArrowButtonObject.SetActive(false);
			}
		}

		// 戻る
		public void PrevMove()
		{
			// Moves back one page with wrap-around, so page 0 goes to _maxUnitCount-1, and starts
			// the right-out phase.
			if (!_moveFlag)
			{
				return;
			}
			if (!_tapOnFlag)
			{
				return;
			}
			if (_moveStatus == PartyCommonUtil.ePlateMoveStatus.Plate_Non)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Slide, false);
				SetTapFlag(false);
				// データ配列のインデックスを切り替え
				switch (_periodStatus)
				{
					case ePeriodStatus.Start:
						_selectStampStartUnit--;
						if ( _selectStampStartUnit < 0)
						{
							_selectStampStartUnit = _maxUnitCount-1;
						}
						break;
					case ePeriodStatus.End:
						_selectStampEndUnit--;
						if ( _selectStampEndUnit < 0)
						{
							_selectStampEndUnit = _maxUnitCount-1;
						}
						break;
				}
				// 状態をプレート右へ退場に
				_moveStatus = PartyCommonUtil.ePlateMoveStatus.Plate_Right_Out;
				_frameCount = 0;
				_rightArrowButtonObject.SetActive(false);
				_leftArrowButtonObject.SetActive(false);
			}
		}

		// スタンプスワイプの可能さ確認
		private void SetTapFlag(bool flag)
		{
			_tapOnFlag = flag;
		}

		// イベントスタンプ並び替えチュートリアルを開くかどうか
		private bool IsEventUnitTutorialView()
		{
			// True while the tutorial for _tutorialHelp, set to PartyStampTop in Start, is not
			// recorded as finished.
			return SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(_tutorialHelp) ? false : true;
		}

		// チュートリアルを開く
		private void OpenTutorial()
		{
			// The finished record is set and saved as soon as the tutorial opens, not when it
			// closes; input stays blocked until FinishTutorial runs.
			if (IsEventUnitTutorialView())
			{
				_tutorialManager.FinishLoad();
				_tutorialManager.Open(FinishTutorial);
				SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(_tutorialHelp, true);
				SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
				_tapOnFlag = false;
			}
		}

		// チュートリアルが完了した時の処理
		private void FinishTutorial()
		{
			_tapOnFlag = true;
		}

		// ポップアップが開いた後に呼ばれる処理
		private void SetAfterOpenPopupFlag()
		{
			_tapOnFlag = true;
		}

		// 点滅用、選択可能リスト一覧をセットする
		private void SetSelectedList(int excludeId = 0)
		{
			// Fills _stampSelectedList with every master id except excludeId; with the default 0,
			// every nonzero id is kept.
			_stampSelectedList.Clear();
			for(int i = 0; i < _stampIdList.Count; i++)
			{
				if (excludeId != _stampIdList[i])
				{
					_stampSelectedList.Add(_stampIdList[i]);
				}
			}
		}

		// 点滅用、下部リストの選択可能リスト化とコアスタンプのフレーム選択設定
		private void SetLowerSelected(int excludeId = 0, bool flag = false, bool blinkFlag = false)
		{
			// Icons whose id differs from excludeId get selectable frames when flag is set, and
			// blink only when both flag and blinkFlag are set. The icon holding excludeId gets no
			// selectable frame but blinks whenever blinkFlag is set. A non-excluded icon whose id
			// equals _selectedLowerStampId also gets a selected frame. The default call stops all
			// blinking and removes all selectable frames.
			_excludeId = excludeId;
			_nowLowerBlinkFlag = blinkFlag;
			for (int i = 0; i < _stampIconScriptList.Count; i++)
			{
				if (excludeId != _stampIconScriptList[i].stampId)
				{
					_stampIconScriptList[i].SetSelectableFrame(flag);
					if (_selectedLowerStampId == _stampIconScriptList[i].stampId)
					{
						_stampIconScriptList[i].SetSelectedFrame(true);
					}
					if (blinkFlag)
					{
						if (!flag)
						{
							_stampIconScriptList[i].StopBlink();
						}
						else
						{
							_stampIconScriptList[i].StartBlink();
						}
					}
					else
					{
						_stampIconScriptList[i].StopBlink();
					}
				}
				else
				{
					_stampIconScriptList[i].SetSelectableFrame(false);
					if (blinkFlag)
					{
						_stampIconScriptList[i].StartBlink();
					}
					else
					{
						_stampIconScriptList[i].StopBlink();
					}
				}
			}
		}

		// ポップアップ状態(何か表示されているか)
		public enum ePopupState
		{
			/// <summary>
			/// None is the only state in which the OS back key leaves the view.
			/// </summary>
			None = 0,				//!< ポップアップ表示なし
			DefaultPopup,			//!< 表示(開始/終了)中のスタンプの初期化
		}
		// ポップアップデータ
		// ポップアップベースの種類(プレハブの種類)
		public enum ePopupBaseType
		{
			None = -1,
			TitleL = 0, //!< LはメッセージがS(Small)よりも高さがあるもの
			TitleS, //!< SはメッセージがL(Large)よりも高さがちいさいもの
			NoTitleL, //!< LはメッセージがS(Small)よりも高さがあるもの
			NoTitleS, //!< SはメッセージがL(Large)よりも高さがちいさいもの
			/// <summary>
			/// Sizes _prefabPopup, so the prefab array holds one entry per base type.
			/// </summary>
			Max,
		}
		// ポップアップの種類(ポップアップベースの種類&用途毎)
		public enum ePopupType
		{
			None = -1,
			DefaultPopup,			//!< 表示(開始/終了)中のスタンプの初期化
			/// <summary>
			/// Sizes _popup and bounds the popup loop in Start.
			/// </summary>
			Max,
		}
		/// <summary>
		/// One popup's set-up read by Start: which prefab to clone, its button type and background
		/// height, and method names for its buttons, of which Start wires the first two when they
		/// are not null.
		/// </summary>
		private struct PopupData
		{
			public ePopupBaseType _baseType;			// ポップアップベースの種類(プレハブの種類)
			public Popup.eButtonType _buttonType;		// ボタンタイプ
			public int _height;					// 背景の高さ
			public string _callbackFuncNameForButton1;	// 各ボタンに対するCallBack
			public string _callbackFuncNameForButton2;
			public string _callbackFuncNameForButton3;

			public PopupData(ePopupBaseType baseType, Popup.eButtonType buttonType, int height, string callbackFuncNameForButton1, string callbackFuncNameForButton2, string callbackFuncNameForButton3)
			{
				_baseType = baseType;
				_buttonType = buttonType;
				_height = height;
				_callbackFuncNameForButton1 = callbackFuncNameForButton1;
				_callbackFuncNameForButton2 = callbackFuncNameForButton2;
				_callbackFuncNameForButton3 = callbackFuncNameForButton3;
			}
		}

		/// <summary>
		/// Chooses between the start and end arrays, lists and page indices wherever they are
		/// handled.
		/// </summary>
		public enum ePeriodStatus
		{
			Start = 0,
			End = 1,
		}
	}
}
