/*
 * Drives the caravan event top screen as a view. Start builds four popup shells from the
 * _popupData table, then runs a server load whose success callback caches the user's caravan data,
 * attaches popup contents, sets the period labels, queues asset bundles and starts the scene load.
 * FinishLoad loads UI atlases and then calls LoadAsync, which sets the background, schedule frame,
 * reward texture, tutorial or reserved login bonus, and the mission badge or fallback layout.
 * _popupState records which popup is open; the close callbacks, the back key and the chain from
 * access reward to event login bonus all read it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// Overrides the ViewBase hooks FinishLoad, StartViewProcess, PrepareEndView, FinishLoadFadeIn
	/// and OnPushOsBackKey, and keeps its popups in arrays indexed by ePopupType.
	/// </summary>
	public class CaravanTop : ViewBase 
	{	
		/// <summary>
		/// Values index both _popup and _popupData, and Max sizes _popup, so the order here must
		/// match the rows of _popupData; Start also names each popup with this enum's ToString.
		/// </summary>
		public enum ePopupType
		{
			None = -1,

			SchedulePopup,
			RewardIdolPopup,
			AccessRewardPopup,
			EventLoginBonus,
			
			Max
		}
		
		/// <summary>
		/// Values index _prefabPopup, so the order must match the prefabs assigned there.
		/// </summary>
		public enum ePopupBaseType
		{
			None = -1,
			
			TitleL,
			TitleS,
			NoTitleL,
			NoTitleS,
			
			Max
		}
		
		/// <summary>
		/// None is 0 here but -1 in ePopupType, so these values are one higher than the matching
		/// ePopupType values; the code maps them with explicit switches rather than casts.
		/// </summary>
		public enum ePopupState
		{
			None,
			SchedulePopup,
			RewardIdolPopup,
			AccessRewardPopup,
			EventLoginBonus,
		}
		
		/// <summary>
		/// One row per popup: which base prefab to clone, its buttons and height, and method names
		/// on this view that Start binds by name; a null name binds nothing.
		/// </summary>
		private struct PopupData
		{
			public ePopupBaseType _baseType;
			public Popup.eButtonType _buttonType;
			public int _height;
			public string _callbackFuncNameForButton1;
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
		/// Layout values for the help web view opened in OnClickHelpButton.
		/// </summary>
		private const float INFO_HEIGHT = 550;
		private const float INFO_MARGIN_TOP = 80;
		private const float INFO_MARGIN_BOTTOM = 130;
		private const float INFO_MARGIN_LEFT = 20;
		private const float INFO_MARGIN_RIGHT = 20;

		/// <summary>
		/// Format strings for sprite and resource paths; D2 pads to two digits (type 3 gives
		/// "ev_200_frame_schedule_03"), and the room item and card paths use the same id twice.
		/// </summary>
		private const string SCHEDULE_TYPE_SPRITE_PATH = "ev_200_frame_schedule_{0:D2}";
		private const string DATE_SPRITE_PATH = "ev_200_text_schedule_{0:D2}";
		private const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";
		private const string ROOMITEM_ASSET_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_s";
		private const string MONEY_ICON_S_PATH = "Item/item_90001_s";
		private const string JEWEL_ICON_S_PATH = "Item/item_90021_s";
		private const string FRIEND_POINT_S_ICON_PATH = "Item/item_90011_s";
		private const string CARD_S_SIZE_PATH = "Card/{0:000000}/card/card_{0:000000}_s";
		
		/// <summary>
		/// Loaded by SetMissionDataStatus as the mission button's badge animation.
		/// </summary>
		private const string FRIEND_BATCH_ANIM_FILE = "Anime/Common/pf_fl_cmn_new_00";
		private const string PRESENT_BATCH_ANIM_FILE = "Anime/Common/pf_fl_cmn_fukidashi_00";
		private const int ANIMATION_SORT_ORDER = 1100;

		/// <summary>
		/// Text indices into the EventCaravan string category; CallbackSuccessLoadCaravan passes
		/// the same numbers 2 and 6 as literals.
		/// </summary>
		const int LIVE_BUTTON = 1;
		const int PERIOD_TITLE = 2;
		const int PERIOD_DATE = 6;

		/// <summary>
		/// Text indices into the EventCommon category, used for the ended-event labels.
		/// </summary>
		private const int COMMON_EVENT_INDEX_CARAVAN = 14;
		private const int COMMON_EVENT_INDEX_PERIOD_TITLE = 24;
		private const int COMMON_EVENT_INDEX_END_STRING = 28;
		
		/// <summary>
		/// Seconds the back key stays disabled after the rules tutorial is opened.
		/// </summary>
		private const float WAIT_POPUP_BACK_KEY_TIME = 0.3f;
		
		[SerializeField]
		GameObject _scheduleFrame;
		[SerializeField]
		GameObject _schedulePopup;
		[SerializeField]
		GameObject _rewardIdolPopup;
		[SerializeField]
		GameObject _accessRewardPopup;
		[SerializeField]
		GameObject _rightArrowButton;
		[SerializeField]
		GameObject _leftArrowButton;
		[SerializeField]
		UILabel _periodLabel;
		[SerializeField]
		UILabel _dateLabel;
		[SerializeField]
		GameObject _tutorialManagerPrefab;
		[SerializeField]
		UISprite _bonusSprite;
		[SerializeField]
		UISprite _dateSprite;

		[SerializeField]
		UILabel _periodTitleLabel;

		[SerializeField]
		UILabel _liveLabel;
		[SerializeField]
		StageButton2D _liveButton;
		
		[SerializeField]
		UISprite _tradeFrame;

		[SerializeField]
		UILabel _medalNumLabel;

		[SerializeField]
		GameObject _eventEndObject;

		[SerializeField]
		UILabel _eventEndLabel;
		[SerializeField]
		UISprite _scheduleFrameSprite;
		[SerializeField]
		StageButton2D _eventScheduleButton;

		[SerializeField]
		StageButton2D _missionButton;

		[SerializeField]
		GameObject _buttonGroup;

		/// <summary>
		/// Indexed by ePopupBaseType when Start clones the popup shells.
		/// </summary>
		[SerializeField]
		private GameObject[] _prefabPopup = new GameObject[(int)ePopupType.Max];

		/// <summary>
		/// Set when a popup opens and reset to None in OnCallbackPopupClose; OnPopupClose and
		/// OnPushOsBackKey use it to pick which popup to close.
		/// </summary>
		private ePopupState _popupState;
		
		/// <summary>
		/// Lowest date index; the left arrow clamps to it and hides at it.
		/// </summary>
		private const int FIRST_DAY_INT = 1;
		
		/// <summary>
		/// Bundle names downloaded for the reward idol popup; each reward list click removes and
		/// clears the previous set first.
		/// </summary>
		private List<string> _idolLoadList = new List<string>();
		/// <summary>
		/// Filled in FinishLoad and unloaded in FinishLoadFadeIn.
		/// </summary>
		private List<string> _atlasList = new List<string>();
		
		private TutorialTextureManager _tutorialManager;
		private CaravanSchedulePopup _schedulePopupScript;
		private EventRewardIdolPopup _rewardIdolPopupScript;
		private WorkCaravanUserData.CaravanUserData _caravanUserData;
		
		/// <summary>
		/// Popup shells created in Start, one per ePopupType value.
		/// </summary>
		private Popup[] _popup = new Popup[(int)ePopupType.Max];

		/// <summary>
		/// Date shown in the schedule frame, moved by the arrow buttons within FIRST_DAY_INT to
		/// _lastDateInt.
		/// </summary>
		private int _displayDateInt;
		/// <summary>
		/// Upper bound for the right arrow; LoadAsync sets it from master data only when the user's
		/// current date has caravan data.
		/// </summary>
		private int _lastDateInt;

		private int _eventId;
		private Texture2D _accessRewardTexture;
		/// <summary>
		/// Bundle name queued in CallbackSuccessLoadCaravan and removed in FinishLoadFadeIn when
		/// the reward texture was loaded.
		/// </summary>
		private string _assetRewardName = string.Empty;
		private CaravanAccessRewardPopup _caravanRewardPopupScript;
		
		/// <summary>
		/// Lets SetTabBefore schedule the tab switch only on the first reward popup open.
		/// </summary>
		private bool _isFirst = true;
		/// <summary>
		/// True while a tutorial this view opened is showing; the back key closes the tutorial only
		/// when it is set.
		/// </summary>
		private bool _isTutorial;
		/// <summary>
		/// Set by PrepareEndView; OnClickHelpButton returns early once it is set.
		/// </summary>
		private bool _isViewChange;

		private const string EVENT_BGM_NAME = "bgm_event_typeA";
		/// <summary>
		/// X positions applied by AdjustLayout when the event has no limited mission.
		/// </summary>
		private const float NEW_LIVE_POS_X = 314.6f;
		private const float NEW_TRADE_POS_X = 312.7f;
		private const float NEW_BUTTONS_OFFSET_X = -20.4f;

		private const int MISSION_BATCH_ANIME_X = 26;
		private const int MISSION_BATCH_ANIME_Y = 40;
		/// <summary>
		/// Passed to DATE_SPRITE_PATH for the last date in place of dateOrder, giving the sprite
		/// name ending "_99".
		/// </summary>
		private const int MISSION_CLEAR_NUM_MAX = 99;

		private const string MISSION_NUM_TEXT_ANIME = "MOT_root/OBJ_dum_num_00/MOT_dum_num_00/TXT_txt_num00";
		private MelvefenPlayer _missionNewBatchAnim;

		//For Event Login Bonus Start
		[SerializeField]
		private GameObject _prefabEventLoginBonusPopup;
		/// <summary>
		/// Non-null only when a bonus existed when InitLoginBonusPopup ran.
		/// </summary>
		private EventLoginBonusPopup _eventLoginBonusPopupClass;
		/// <summary>
		/// Set in LoadAsync and read in StartViewProcess, which opens the login bonus popup then.
		/// </summary>
		private bool _isReservedEventLoginBonus;
		/// <summary>
		/// Position given to the login bonus popup shell.
		/// </summary>
		private Vector3 EVENT_LOGIN_BONUM_POPUP_POS = new Vector3(0f, 8f, 0f);
		//For Event Login Bonus End
		
		private const int POPUP_BASE_TYPE_NUM = 4;
		/// <summary>
		/// Number of shells Start creates; it must equal the number of _popupData rows and
		/// ePopupType.Max, all four here.
		/// </summary>
		private const int POPUP_NUM = 4;
		
		/// <summary>
		/// Every popup shell gets this sort order and depth.
		/// </summary>
		private const int POPUP_SORT_ORDER = 11100;
		private const int POPUP_DEPTH = 1120;
		
		/// <summary>
		/// Delay before the reward idol popup's tab switch in SetTabBefore.
		/// </summary>
		private const float WAIT_TIME = 0.05f;

		#region Popup Data
		
		/// <summary>
		/// Rows are in ePopupType order; the login bonus row binds OnEventLoginPopupClose, the
		/// others bind OnPopupClose.
		/// </summary>
		private readonly PopupData[] _popupData = new PopupData[]
		{
			//0.スケジュール
			new PopupData( ePopupBaseType.TitleL, Popup.eButtonType.OK, 607, "OnPopupClose", null, null ),
			//1.開催報酬アイドル
			new PopupData( ePopupBaseType.TitleL, Popup.eButtonType.OK, 600, "OnPopupClose", null, null ),
			//2.アクセス報酬
			new PopupData( ePopupBaseType.NoTitleS, Popup.eButtonType.OK, 340, "OnPopupClose", null, null ),
			//3.Eventログインボーナス
			new PopupData( ePopupBaseType.NoTitleS, Popup.eButtonType.OK, 390, "OnEventLoginPopupClose", null, null ),
		};
		
		#endregion Popup Data
		
		void Awake()
		{

		}

		IEnumerator Start () {
			// Back key stays off until StartViewProcess or SetBackKeyOn turns it on.
			_backKeyFlag = false;
			_eventEndObject.SetActive(false);
			for (int i = 0; i < POPUP_NUM; i++)
			{
				GameObject baseObj = null;

				// The row's base type picks the prefab; the access reward row uses NoTitleS, so it
				// clones _prefabPopup[3].
				baseObj = GameObject.Instantiate(_prefabPopup[(int)_popupData[i]._baseType]);
				Popup popup = baseObj.GetComponent<Popup>();
				popup.transform.SetParent(this.gameObject.transform);
				popup.transform.localScale = Vector3.one;

				// Height and button type come from the row and are set before the callbacks are
				// bound.
				popup.height = _popupData[i]._height;				
				popup.buttonType = _popupData[i]._buttonType;
				
				popup.SetSortOrder(POPUP_SORT_ORDER);
				popup.SetDepth(POPUP_DEPTH);
				
				_popup[i] = popup;
				// Names the shell after its enum value, for example "SchedulePopup".
				_popup[i].name = (((ePopupType)i).ToString());

				// EventDelegate resolves the method by name on this object, so renaming
				// OnPopupClose or OnEventLoginPopupClose silently breaks the binding.
				if (_popupData[i]._callbackFuncNameForButton1 != null) {
					EventDelegate callback = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton1);
					_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback);
				}

				if (_popupData[i]._callbackFuncNameForButton2 != null) {
					EventDelegate callback = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton2);
					_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback);
				}

				// Every shell reports its close to OnCallbackPopupClose, which clears _popupState
				// and may chain the login bonus.
				_popup[i].SetCallbackFuncAfterClosingPopup(OnCallbackPopupClose);
			}

			// The exchange section below runs only after the network coroutine finishes.
			yield return StartCoroutine( LoadCaravan() );
			
			MasterEventExchangeData masterExchangeData = MasterDataManager.instance.masterEventExchangeData; 

			// The trade frame shows only when exchange events exist; the medal count is the owned
			// amount of the exchange cost item, or 0 if the user has none.
			if (masterExchangeData.eventIdList.Count > 0) {
				_tradeFrame.gameObject.SetActive(true);

				int itemId = MasterDataManager.instance.masterEventExchangeData.costId;
				int itemCount = 0;
				if (WorkDataManager.instance.itemData.dictionary.ContainsKey(itemId)) {
					itemCount = (int)WorkDataManager.instance.itemData.dictionary[itemId].num;
				}
				_medalNumLabel.text = itemCount.ToString();
			} else {
				_tradeFrame.gameObject.SetActive(false);
			}
		}

		private IEnumerator LoadCaravan() {
			// The success callback drives the rest of setup; the fail and error callbacks do
			// nothing.
			var task = new CaravanTopLoadTask();
			yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessLoadCaravan, CallbackFail, CallbackError) );
		}

		/// <summary>
		/// Caches caravan user data, attaches the schedule and reward idol contents, queues every
		/// bundle name with AddLoadResource, sets the period labels by period state, and only then
		/// calls StartLoad.
		/// </summary>
		void CallbackSuccessLoadCaravan(Cute.NetworkTask.ResultCode result) {
			SceneManager sceneManaager = SceneManager.instance;
			WorkDataManager workManager = WorkDataManager.instance;
			MasterDataManager masterManager = MasterDataManager.instance;

			this._caravanUserData = workManager.caravanUserData.caravanUserData;
			this._eventId = (int)this._caravanUserData.eventId;
			// Shares the event id through TempData with the exchange view.
			TempData.instance.eventExchangeData.eventId = _eventId;

			GameObject popupContent = GameObject.Instantiate(_schedulePopup);
			_popup[(int)ePopupType.SchedulePopup].AddChild(popupContent, 0f, 0f);
			_schedulePopupScript = popupContent.GetComponent<CaravanSchedulePopup>();
			this._schedulePopupScript.Init((int)this._caravanUserData.eventId);
			
			GameObject rewardPopupCnt = GameObject.Instantiate(_rewardIdolPopup);
			_popup[(int)ePopupType.RewardIdolPopup].AddChild(rewardPopupCnt, 0f, 0f);
			_rewardIdolPopupScript = rewardPopupCnt.GetComponent<EventRewardIdolPopup>();
			
			// Queues the access reward icon only on first access and only when the event defines
			// an access reward.
			if( (bool)this._caravanUserData.firstAccessFlag && MasterDataManager.instance.masterEventAccessReward.dictionary.ContainsKey( this._eventId ) ) {
				var accessData = MasterDataManager.instance.masterEventAccessReward.dictionary[this._eventId];
				var rewardType = (int)accessData.rewardType;
				var rewardId = (int)accessData.rewardId;

				// Bundle names match the resource paths loaded later in LoadRewardTexture; Item
				// 123 gives "item_00123_s.unity3d". The default case leaves the name at its
				// current value, initially empty.
				switch( (GameDefine.eRewardType)rewardType ) {
					case GameDefine.eRewardType.Money:
						_assetRewardName = "item_90001_s.unity3d";
						break;
					case GameDefine.eRewardType.FriendPoint:
						_assetRewardName = "item_90011_s.unity3d";
						break;
					case GameDefine.eRewardType.ChargeJewel:
					case GameDefine.eRewardType.FreeJewel:
						_assetRewardName = "item_90021_s.unity3d";
						break;
					case GameDefine.eRewardType.Item:
						_assetRewardName = string.Format("item_{0:D5}_s.unity3d", rewardId);
						break;
					case GameDefine.eRewardType.Card:
						_assetRewardName = string.Format("card_{0:000000}_s.unity3d", rewardId);
						break;
					case GameDefine.eRewardType.RoomItem:
						_assetRewardName = string.Format("room_icon_{0:D6}.unity3d", rewardId);
						break;
					default:
						break;
				}
				sceneManaager.AddLoadResource(_assetRewardName);
			}

			var eventData = masterManager.masterEventData.Get((int)this._caravanUserData.eventId);
			if (eventData != null) {
				// Background bundle from the event's bgId; D6 turns 12 into
				// "card_bg_000012.unity3d".
				var assetname = string.Format("card_bg_{0:D6}.unity3d", eventData.bgId);
				sceneManaager.AddLoadResource(assetname);
			}

			// Queues the BGM cue sheet that FinishLoad plays.
			sceneManaager.AddLoadResource(string.Format("b/{0}.acb", EVENT_BGM_NAME));

			//チュートリアル
			_tutorialManager = NGUITools.AddChild(this.gameObject, this._tutorialManagerPrefab).GetComponent<TutorialTextureManager>();
			// Creates the tutorial and starts its load here; OpenTutorial and OnClickRuleButton
			// call FinishLoad on it before opening it.
			_tutorialManager.Create();
			_tutorialManager.Init(TutorialTextureView.TutorialId.EventCaravanTop);
			_tutorialManager.StartLoad(null, true);
			
			MasterString masterString = MasterDataManager.instance.masterString;
			// Format with two placeholders, filled with the start and end times.
			string dataTimeFormat = masterString.GetText(MasterString.eCategory.EventCaravan, 6);

			// ここでイベントの開始時間などもろもろ設定
			int eventIsOpen = (int)this._caravanUserData.eventPeriodType;
			// Enabled here and disabled only in the counting and result branch below.
			_liveButton.isEnabled = true;

			// Half periods show the event start to end; Counting_Time and Result show the result
			// window and gray out or disable the schedule, arrows, live and schedule buttons. Any
			// other state leaves the labels unchanged.
			switch ((EventDefine.eEventPeriodState)eventIsOpen)
			{
			case EventDefine.eEventPeriodState.First_Half:
			case EventDefine.eEventPeriodState.Second_Half:
				if (eventData != null) {
					string startTime = TimeUtil.ToUserTime(eventData.eventStart);
					string endTime = TimeUtil.ToUserTime(eventData.eventEnd);
					
					this._periodLabel.text = string.Format(dataTimeFormat, startTime, endTime);
					this._periodLabel.gameObject.SetActive(true);
				} else {
					this._periodLabel.gameObject.SetActive(false);
				}

				this._periodTitleLabel.text = masterString.GetText(MasterString.eCategory.EventCaravan, 2);

				_eventScheduleButton.isEnabled = true;
				break;
				
			case EventDefine.eEventPeriodState.Counting_Time:				//集計時間中
			case EventDefine.eEventPeriodState.Result:
				if (eventData != null) {
					string startTime = TimeUtil.ToUserTime(eventData.resultStart);
					string endTime = TimeUtil.ToUserTime(eventData.resultEnd);
					
					this._periodLabel.text = string.Format(dataTimeFormat, startTime, endTime);
					this._periodLabel.gameObject.SetActive(true);
				} else {
					this._periodLabel.gameObject.SetActive(false);
				}

				_scheduleFrameSprite.color = Color.gray;
				// Arrows are disabled, not hidden; LoadAsync may still hide one by deactivating
				// it.
				StageButton2D rightArrowButton = this._rightArrowButton.GetComponent<StageButton2D>(), leftArrowButton = this._leftArrowButton.GetComponent<StageButton2D>();

				rightArrowButton.isEnabled = false;
				leftArrowButton.isEnabled = false;

				this._bonusSprite.color = Color.gray;
				this._dateSprite.color = Color.gray;

				_eventEndLabel.text = masterString.GetText(MasterString.eCategory.EventCommon, COMMON_EVENT_INDEX_END_STRING);
				string eventName = masterString.GetText(MasterString.eCategory.EventCommon, COMMON_EVENT_INDEX_CARAVAN);
				
				// Inserts the event name into the EventCommon period title format.
				this._periodTitleLabel.text = 
					string.Format(masterString.GetText(MasterString.eCategory.EventCommon, COMMON_EVENT_INDEX_PERIOD_TITLE), eventName);
				
				this._liveButton.isEnabled = false;
				_eventEndObject.SetActive(true);

				_eventScheduleButton.isEnabled = false;
				break;
				
			}
			// Runs before StartLoad so the login bonus assets join the same load.
			InitLoginBonusPopup();
			// Badge animation bundles; SetMissionDataStatus loads one of them as a resource.
			sceneManaager.AddLoadResource("anime_fl_cmn_fukidashi_00.unity3d");
			sceneManaager.AddLoadResource("anime_fl_cmn_new_00.unity3d");

			// Starts loading everything queued above.
			sceneManaager.StartLoad();
		}

		private void CallbackError(int errorCode) {}
		private void CallbackFail(Cute.NetworkTask.ResultCode error) {}

		/// <summary>
		/// Turning the object off and on runs OnDisable and OnEnable on its components once the
		/// atlases are in, then LoadAsync fills the screen. The BGM starts right away, without
		/// waiting for the atlases.
		/// </summary>
		public override void FinishLoad() {
			_atlasList.Add("Atlas/Caravan/CaravanCommon");
			_atlasList.Add("Atlas/EventCommon/EventCommon");
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(this._atlasList, () =>
			{
				gameObject.SetActive(false);
				gameObject.SetActive(true);

				LoadAsync();
			});
			
			SingletonMonoBehaviour<AudioManager>.instance.StopBgm();
			SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromName(EVENT_BGM_NAME, false);
		}
		
		public void LoadAsync() {
			// Begins the fade-out of the loading screen while the rest of the screen is set up.
			SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
			MasterString masterString = MasterDataManager.instance.masterString;
			MasterDataManager masterManager = MasterDataManager.instance;

			// 背景の設定
			var evntMaster = masterManager.masterEventData.Get((int)this._caravanUserData.eventId);
			if (evntMaster != null) {
				// The same bgId in both places: 12 gives "Card/000012/bg/bg_000012".
				var bgAssetName = string.Format("Card/{0:D6}/bg/bg_{0:D6}", evntMaster.bgId);
				SingletonMonoBehaviour<SceneManager>.instance.SetBg(bgAssetName);
			}
			
			this._liveLabel.text = masterString.GetText(MasterString.eCategory.EventCaravan, LIVE_BUTTON);

			// Uses the access reward bundle queued in CallbackSuccessLoadCaravan.
			this.LoadRewardTexture();
			
			//For Event Login Bonus Start
			LoadEventLoginBonusTexture();
			//For Event Login Bonus End

			//スケジュールフレーム
			MasterCaravanData.CaravanData caravanData = masterManager.masterCaravanData.GetWithEventIdAndDateOrder(this._eventId, (int)this._caravanUserData.dateInt);
			
			var localUserData = LocalData.instance;

			// No data for the user's current date falls back to the event's last date, showing the
			// last-day sprite with the right arrow hidden.
			if (caravanData != null) {
				this._scheduleFrame.gameObject.SetActive(true);
				this._dateLabel.text = TimeUtil.ToUserTimeOnlyDate(caravanData.date);
				this._bonusSprite.spriteName = string.Format(SCHEDULE_TYPE_SPRITE_PATH, caravanData.type);
				this._displayDateInt = (int)this._caravanUserData.dateInt;
				this._lastDateInt = masterManager.masterCaravanData.GetLastDateInt(this._eventId);

				// The last date shows the MISSION_CLEAR_NUM_MAX sprite instead of its order
				// number.
				if (masterManager.masterCaravanData.IsLast(_eventId, (int)this._caravanUserData.dateInt)) {
					this._dateSprite.spriteName = string.Format(DATE_SPRITE_PATH, MISSION_CLEAR_NUM_MAX);
				} else {
					this._dateSprite.spriteName = string.Format(DATE_SPRITE_PATH, caravanData.dateOrder);
				}

				// On the first day the left arrow hides; otherwise lastDataFlag hides the right
				// one; at most one arrow is hidden here.
				if (this._caravanUserData.dateInt == FIRST_DAY_INT) {
					this._leftArrowButton.gameObject.SetActive(false);
				} else if ((bool)this._caravanUserData.lastDataFlag) {
					this._rightArrowButton.gameObject.SetActive(false);
				}
			} else {
				int lastDateInt = masterManager.masterCaravanData.GetLastDateInt(this._eventId);
				caravanData = masterManager.masterCaravanData.GetWithEventIdAndDateOrder(this._eventId, lastDateInt);
				
				this._dateLabel.text = TimeUtil.ToUserTimeOnlyDate(caravanData.date);
				this._bonusSprite.spriteName = string.Format(SCHEDULE_TYPE_SPRITE_PATH, caravanData.type);
				this._displayDateInt = (int)this._caravanUserData.dateInt;
				this._dateSprite.spriteName = string.Format(DATE_SPRITE_PATH, MISSION_CLEAR_NUM_MAX);
				
				this._rightArrowButton.gameObject.SetActive(false);
			}
		     
			// Shows the tutorial once per event, during the open period only, and saves the
			// finished flag at once. Closing it leads to OpenAccessRewardPopup and on to the login
			// bonus. With no tutorial and no first access, the login bonus is reserved for
			// StartViewProcess; first access without a tutorial opens neither here.
			if (IsEventOpenPeriod(this._eventId) && !localUserData.caravanLocalUserData.IsCaravanTutorial( this._eventId ) ) {
				OpenTutorial();
				LocalData.instance.caravanLocalUserData.SetEventTutorialFinish( this._eventId );
				LocalData.instance.caravanLocalUserData.Save();
			} else if ( !(bool)this._caravanUserData.firstAccessFlag && TempData.instance.eventLoginBonusData.isExistBonus()) {
				//For Event Login Bonus
				this._isReservedEventLoginBonus = true;
			}
			
			// Events with a limited mission get the badge; others hide the mission button and
			// shift the remaining buttons.
			if ( masterManager.masterLimitedMission.CheckExistLimitMission( _eventId ) ) {
				SetMissionDataStatus();
			} else {
				AdjustLayout();
			}
		}

		/// <summary>
		/// Hides the mission button and moves the live button, trade frame and button group to
		/// fixed x positions.
		/// </summary>
		private void AdjustLayout() {
			_missionButton.gameObject.SetActive(false);

			Vector3 p = _liveButton.transform.localPosition;
			p.x = NEW_LIVE_POS_X;
			_liveButton.transform.localPosition = p;

			p = _tradeFrame.transform.localPosition;
			p.x = NEW_TRADE_POS_X;
			_tradeFrame.transform.localPosition = p;

			//これは 0 ベースで ButtonGroup を移動させているので localPosition でなく 
			p = Vector3.zero;
			// The group moves to a fixed offset from zero, so its earlier position is discarded.
			p.x = NEW_BUTTONS_OFFSET_X;
			_buttonGroup.transform.localPosition = p;
		}

		/// <summary>
		/// Adds a badge animation under the mission button at offset (22, 32) and shows it when any
		/// of the daily, weekly, normal or limited missions is new.
		/// </summary>
		private void SetMissionDataStatus(){
			LocalData localData = LocalData.instance;
			WorkDataManager workData = WorkDataManager.instance;

			GameObject nobj = GameObject.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(FRIEND_BATCH_ANIM_FILE)) as GameObject;
			this._missionNewBatchAnim = nobj.AddComponent<MelvefenPlayer>();
			// Sort offset that draws the badge over the button.
			this._missionNewBatchAnim.sortOffset = ANIMATION_SORT_ORDER;
			this._missionNewBatchAnim.transform.SetParent(this._missionButton.gameObject.transform);
			this._missionNewBatchAnim.transform.localScale = Vector3.one;
			this._missionNewBatchAnim.transform.localPosition = Vector3.zero + new Vector3(22f, 32f, 0f);

			bool isNewDaily = (bool)localData.missionLocalUserData.isNewDailyFlag();
			bool isNewWeekly = (bool)localData.missionLocalUserData.isNewWeeklyFlag();
			
			bool isNewLimitRevised = workData.missionData.IsNewNormalMission();
			bool isNewLimited = workData.missionData.IsNewLimitedMission();
			if (isNewDaily || isNewWeekly || isNewLimitRevised || isNewLimited) {
				this._missionNewBatchAnim.gameObject.SetActive(true);
			} else {
				this._missionNewBatchAnim.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// True only for the first and second periods; an event with no info counts as closed.
		/// </summary>
		private bool IsEventOpenPeriod( int eventId ) {
			WorkEventData.OpenEventInfo openInfo = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo( eventId );
			
			if( openInfo == null )
			{
				return false;
			}
			
			if (openInfo.period == WorkEventData.EventPeriod.First || openInfo.period == WorkEventData.EventPeriod.Second) {
				return true;
			}
			
			return false;
		} 

		/// <summary>
		/// Loads the access reward icon as a texture and attaches the access reward content with
		/// it, only on first access with a defined reward. The content script exists only when this
		/// branch runs. Card 1234 gives "Card/001234/card/card_001234_s".
		/// </summary>
		private void LoadRewardTexture() {
			string assetname = string.Empty;
			
			if( (bool)_caravanUserData.firstAccessFlag && MasterDataManager.instance.masterEventAccessReward.dictionary.ContainsKey( _eventId ) ) {
				var accessData = MasterDataManager.instance.masterEventAccessReward.dictionary[_eventId];
				int rewardType = (int)accessData.rewardType;
				int rewardId = (int)accessData.rewardId;
				
				switch( (GameDefine.eRewardType)rewardType ) {
				case GameDefine.eRewardType.Money:
					assetname = MONEY_ICON_S_PATH;
					break;
				case GameDefine.eRewardType.FriendPoint:
					assetname = FRIEND_POINT_S_ICON_PATH;
					break;
				case GameDefine.eRewardType.ChargeJewel:
				case GameDefine.eRewardType.FreeJewel:
					assetname = JEWEL_ICON_S_PATH;
					break;
				case GameDefine.eRewardType.Item:
					assetname = string.Format(ITEM_ASSET_PATH, rewardId);
					break;
				case GameDefine.eRewardType.Card:
					assetname = string.Format(CARD_S_SIZE_PATH, rewardId);
					break;
				case GameDefine.eRewardType.RoomItem:
					assetname = string.Format(ROOMITEM_ASSET_PATH, rewardId);
					break;
				default:
					break;
				}
				
				// The path chosen above must match the bundle queued in
				// CallbackSuccessLoadCaravan.
				_accessRewardTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(assetname);
				
				GameObject rewardPopupCnt = GameObject.Instantiate( _accessRewardPopup );
				_popup[(int)ePopupType.AccessRewardPopup].AddChild( rewardPopupCnt, 0f, 0f );
				_caravanRewardPopupScript = rewardPopupCnt.GetComponent<CaravanAccessRewardPopup>();
				_caravanRewardPopupScript.Init( _accessRewardTexture );
			}
		}
		
		/// <summary>
		/// Opens a reserved login bonus, then enables the back key.
		/// </summary>
		public override void StartViewProcess() {
			//ヘッダー再生
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();

			//reserveEventLoginBonus
			if( this._isReservedEventLoginBonus ) {
				this.OpenEventLoginPopup();
			}
			
			_backKeyFlag = true;
		}
		
		/// <summary>
		/// Sets _isViewChange first so help clicks during the exit are ignored.
		/// </summary>
		public override void PrepareEndView() {
			_isViewChange = true;
			
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();
			
			base.PrepareEndView();
		}

		/// <summary>
		/// Releases the atlases from FinishLoad and the access reward bundle before the base
		/// fade-in step.
		/// </summary>
		public override void FinishLoadFadeIn() {
			//ビューで使われているアトラスを破棄します.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList( this._atlasList );

			//ビューで使われている手渡しアセットを削除
			if( _accessRewardTexture != null ) {
				// Removed by bundle name, which CallbackSuccessLoadCaravan set when it queued the
				// bundle.
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset( _assetRewardName );
			}

			base.FinishLoadFadeIn();
		}
		
		private void CallBackAfterClosingInfoPopup() {
			
		}
		
		private void SetRewardInfo() {
			// Opens the reward popup without changing _popupState.
			this._popup[(int)ePopupType.RewardIdolPopup].Open();
		}
		
		/// <summary>
		/// Closing this tutorial calls OpenAccessRewardPopup, which starts the first-access popup
		/// chain.
		/// </summary>
		private void OpenTutorial() {
			_tutorialManager.FinishLoad();
			_tutorialManager.Open(OpenAccessRewardPopup, null, null);
			_isTutorial = true;
		}
		
		/// <summary>
		/// On first access it shows the reward popup and clears the local flag so it won't reopen;
		/// the login bonus follows when that popup closes. Otherwise it opens the login bonus
		/// directly. Either way _isTutorial is cleared.
		/// </summary>
		private void OpenAccessRewardPopup () {
			if( _caravanUserData.firstAccessFlag == true ) {
				_caravanRewardPopupScript.SetDataAccessReward(this._eventId);
				this._popup[(int)ePopupType.AccessRewardPopup].Open();
				this._popupState = ePopupState.AccessRewardPopup;
				_caravanUserData.firstAccessFlag = _caravanUserData.firstAccessFlag = (ObscuredBool)false;
			} else {
				this.OpenEventLoginPopup();
			}
			OnClosedTutorial();
		}
		
		public void OnClickLiveButton() {
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select, false);
		}
		
		/// <summary>
		/// Finishes the tutorial load if it isn't done, then opens it, blocking the back key for
		/// WAIT_POPUP_BACK_KEY_TIME (0.3 s) until SetBackKeyOn runs.
		/// </summary>
		public void OnClickRuleButton() {
			if (!_tutorialManager.IsLoadEnd()) {
				_tutorialManager.FinishLoad();
			}
			_tutorialManager.Open(OnClosedTutorial, null, null);
			_backKeyFlag = false;
			_isTutorial = true;
			NGUISurpport.Timer(this, WAIT_POPUP_BACK_KEY_TIME, SetBackKeyOn);
		}
		
		private void OnClosedTutorial() {
			_isTutorial = false;
		}
		
		/// <summary>
		/// Opens the help page for the current event id when the network is reachable, and an error
		/// popup otherwise.
		/// </summary>
		public void OnClickHelpButton() {
			if (_isViewChange) {
				return;
			}
			
			//Web表示
			if (Cute.Toolbox.NetworkManager.IsReachability()) {
				string helpUrl = string.Format(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.EVENT_HELP), (int)WorkDataManager.instance.caravanUserData.caravanUserData.eventId);

				SingletonMonoBehaviour<SceneManager>.instance.OpenWebView(helpUrl, 
				                                                          SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Help0001),
				                                                          CaravanTop.INFO_HEIGHT,
				                                                          CaravanTop.INFO_MARGIN_TOP,
				                                                          CaravanTop.INFO_MARGIN_BOTTOM,
				                                                          CaravanTop.INFO_MARGIN_LEFT,
				                                                          CaravanTop.INFO_MARGIN_RIGHT
				                                                          );
			}
			else{
				
				var title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0098);
				var text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0099);
				
				SceneManager.instance.OpenErrorPopup(title, text, Popup.eButtonType.CLOSE);
			}
		}

		public void CloseHelpPopup()
		{
			SingletonMonoBehaviour<SceneManager>.instance.CloseWebView();
		}

		/// <summary>
		/// Releases the previous downloads, then lists the large and petit bundles of each reward
		/// card with master data, plus those of its evolved form when evolutionId is above 0. Slots
		/// are numbered from 1: two cards, the first with an evolution, give six names and slots 1
		/// and 2. Input is masked until the download ends and the popup opens; a null list does
		/// nothing.
		/// </summary>
		public void OnClickRewardListButton() {
			MasterDataManager masterManager = MasterDataManager.instance;
			
			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_idolLoadList);
			_idolLoadList.Clear();
			
			MasterCardData masterCard = masterManager.masterCardData;
			List<MasterEventAvailable.EventAvailable> eventAvailableList = masterManager.masterEventAvailable.MaybeListWithEventId(_eventId);
			if (eventAvailableList != null) {
				this._rewardIdolPopupScript.ResetRecommendCardId();
				int addRecomendNum = 1;
				for (int i = 0; i < eventAvailableList.Count; i++) {
					MasterCardData.CardData cardData = masterCard.GetData((int)eventAvailableList[i].rewardId);
					if (cardData != null) {
						_idolLoadList.Add( string.Format("card_{0:D6}_l.unity3d", eventAvailableList[i].rewardId) );
						_idolLoadList.Add( string.Format("card_petit_{0:D6}.unity3d", eventAvailableList[i].rewardId) );

						if ((int)cardData.evolutionId > 0) {
							_idolLoadList.Add( string.Format("card_{0:D6}_l.unity3d", cardData.evolutionId) );
							_idolLoadList.Add( string.Format("card_petit_{0:D6}.unity3d", cardData.evolutionId) );
						}

						_rewardIdolPopupScript.SetRecommendCardId(addRecomendNum, (int)eventAvailableList[i].rewardId);
						addRecomendNum++;
					}
				}
				
				SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
				StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset( _idolLoadList, (() => {
					this._rewardIdolPopupScript.SetIdolInfo( EventDefine.eEventType.Caravan );
					this._popup[(int)ePopupType.RewardIdolPopup].SetCallbackFuncAfterOpningPopup(SetTabBefore);
					this._popup[(int)ePopupType.RewardIdolPopup].Open();
					SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
					this._popupState = ePopupState.RewardIdolPopup;
				}) ));
			}
		}
		
		/// <summary>
		/// Only the first open schedules the tab switch, WAIT_TIME later.
		/// </summary>
		public void SetTabBefore() {
			if (_isFirst) {
				NGUISurpport.Timer(this, WAIT_TIME, _rewardIdolPopupScript.SetTabBefore);

				_isFirst = false;
			}
		}
		
		/// <summary>
		/// Opens the shell before refreshing the plate list, then records the state for the close
		/// handlers.
		/// </summary>
		public void OnClickScheduleButton() {
			this._popup[(int)ePopupType.SchedulePopup].Open();
			_schedulePopupScript.SetBonusPlateList();
			this._popupState = ePopupState.SchedulePopup;
		}
		
		/// <summary>
		/// Closes the popup named by _popupState; the login bonus popup closes through
		/// OnEventLoginPopupClose.
		/// </summary>
		private void OnPopupClose() {
			switch(_popupState)
			{
				case ePopupState.SchedulePopup:
					this._popup[(int)ePopupType.SchedulePopup].Close();
					break;
				case ePopupState.RewardIdolPopup:
					this._popup[(int)ePopupType.RewardIdolPopup].Close();
					break;
				case ePopupState.AccessRewardPopup:
					this._popup[(int)ePopupType.AccessRewardPopup].Close();
 					break;
			}
		}
		
		/// <summary>
		/// Steps back one date, clamped at FIRST_DAY_INT: from 2 it reaches 1 and hides the left
		/// arrow. The right arrow is shown again after any step back.
		/// </summary>
		public void OnClickLeftArrowButton() {
			this._displayDateInt--;
			
			if (this._displayDateInt < FIRST_DAY_INT) {
				this._displayDateInt = FIRST_DAY_INT;
			}
			
			SetCaravanDisplay(this._displayDateInt);

			if( this._displayDateInt == FIRST_DAY_INT ) {
				this._leftArrowButton.gameObject.SetActive( false );
			} else {
				this._leftArrowButton.gameObject.SetActive( true );
			}
			
			this._rightArrowButton.gameObject.SetActive( true );
		}
		
		/// <summary>
		/// Steps forward one date, clamped at _lastDateInt, hiding the right arrow on reaching it
		/// and always showing the left one.
		/// </summary>
		public void OnClickRightArrowButton() {
			this._displayDateInt++;
			
			if (this._displayDateInt > this._lastDateInt) {
				this._displayDateInt = _lastDateInt;
			}
			
			SetCaravanDisplay(this._displayDateInt);
			
			if( this._displayDateInt == this._lastDateInt ) {
				this._rightArrowButton.gameObject.SetActive( false );
			} else {
				this._rightArrowButton.gameObject.SetActive( true );
			}
			
			this._leftArrowButton.gameObject.SetActive( true );
		}

		public void OnClickTradeButton() {
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Event_Exchange, false);
		}
		
		public void OnclickMissionButton(){
			TempData.instance.missionTempData.tab = MissionDefine.eMissionTabType.LIMITED;
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Mission, false);
		}

		/// <summary>
		/// Same fields as the LoadAsync schedule frame; a date with no data leaves the display
		/// unchanged.
		/// </summary>
		private void SetCaravanDisplay(int dateInt) {
			var masterManager = MasterDataManager.instance;

			MasterCaravanData.CaravanData caravanData = masterManager.masterCaravanData.GetWithEventIdAndDateOrder(this._eventId, dateInt);
			if (caravanData != null) {
				this._dateLabel.text = TimeUtil.ToUserTimeOnlyDate(caravanData.date);
				this._bonusSprite.spriteName = string.Format(SCHEDULE_TYPE_SPRITE_PATH, caravanData.type);
				if (masterManager.masterCaravanData.IsLast(_eventId, dateInt)) {
					this._dateSprite.spriteName = string.Format(DATE_SPRITE_PATH, MISSION_CLEAR_NUM_MAX);
				} else {
					this._dateSprite.spriteName = string.Format(DATE_SPRITE_PATH, caravanData.dateOrder);
				}
			}
		}
		
		public void CloseErrorPopup() {
			// The error popup's close runs a software reset.
			Cute.ISoftwareReset.SoftwareReset();
		}

		//For Event Login Bonus Start
		private void InitLoginBonusPopup() {
			// With no bonus nothing is created, leaving _eventLoginBonusPopupClass null, which
			// LoadEventLoginBonusTexture checks.
			if (!TempData.instance.eventLoginBonusData.isExistBonus()) {
				return;
			}
			CreateEventLoginBonusPopup();
			// Queues the bonus assets in the same scene load.
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResources(this._eventLoginBonusPopupClass.bonusAssetPathList);
		}
		private void CreateEventLoginBonusPopup() {
			GameObject loginBonusContent = GameObject.Instantiate(_prefabEventLoginBonusPopup);
			_eventLoginBonusPopupClass = loginBonusContent.GetComponent<EventLoginBonusPopup>();
			// Uses the fourth shell from Start and fills it with the bonus content.
			Popup loginBonusPopup = _popup[(int)ePopupType.EventLoginBonus];
			loginBonusPopup.SetPosition(EVENT_LOGIN_BONUM_POPUP_POS);
			loginBonusPopup.AddChild((int)ePopupType.EventLoginBonus, loginBonusContent, 0f, 0f);
			// The state is set when the popup finishes opening, together with the level-up sound,
			// so the back key closes it from then on.
			loginBonusPopup.SetCallbackFuncAfterOpningPopup(() => {
				this._popupState = ePopupState.EventLoginBonus;
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Lv_Up, false);
			});
			_eventLoginBonusPopupClass.Init();
		}
		private void LoadEventLoginBonusTexture() {
			if (_eventLoginBonusPopupClass == null) {
				return;
			}
			_eventLoginBonusPopupClass.LoadTexture();
		}

		/// <summary>
		/// Opens only while bonus data exists, then clears it, so later calls from
		/// StartViewProcess, OpenAccessRewardPopup or OnCallbackPopupClose return early.
		/// </summary>
		public void OpenEventLoginPopup() {
			if (!TempData.instance.eventLoginBonusData.isExistBonus()) {
				return;
			}
			_popup[(int)ePopupType.EventLoginBonus].Open();

			//NOTE 旧処理の流用
			SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.Clear();
		}
		/// <summary>
		/// Bound by name to the login bonus popup's button; the close then reaches
		/// OnCallbackPopupClose.
		/// </summary>
		private void OnEventLoginPopupClose() {
			_popup [(int)ePopupType.EventLoginBonus].Close ();
		}
		//For Event Login Bonus End
		
		private void OnCallbackPopupClose() {
			//NOTE _popup2 の次に表示させる必要があるポップアップ（のフラグ）
			bool nextIsEventLoginBonus = false;
			// Closing the access reward popup leads straight to the login bonus popup.
			if (this._popupState == ePopupState.AccessRewardPopup) {
				nextIsEventLoginBonus = true;
			}

			// Clears the state before any chained popup opens, so the new popup's own open
			// callback can set it.
			if (this._popupState != ePopupState.None) {
				this._popupState = ePopupState.None;
			}

			if (nextIsEventLoginBonus) {
				this.OpenEventLoginPopup();
			}
		}

		public override void OnPushOsBackKey() {
			// Runs nothing while the back key is blocked, calling the base handler first when it
			// is not.
			if (_backKeyFlag) {
				base.OnPushOsBackKey();
				// Closes whichever popup _popupState names; indexes 0, 1 and 2 follow ePopupType
				// order.
				if (_popupState == ePopupState.SchedulePopup) {
					this._popup[0].Close();
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Enter, false );
				} else if (_popupState == ePopupState.RewardIdolPopup) {
					this._popup[1].Close();
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Enter, false );
				} else if (_popupState == ePopupState.AccessRewardPopup) {
					this._popup[2].Close();
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Enter, false );
				//For Event Login Bonus Start
				} else if (_popupState == ePopupState.EventLoginBonus) {
					_popup [(int)ePopupType.EventLoginBonus].Close ();
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
				//For Event Login Bonus End
				} else if (_tutorialManager.IsOpen()) {
					if (_isTutorial) {
						_tutorialManager.Close();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Enter, false );
						_isTutorial = false;
					}
				} else {
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Cancel, false );
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home, false);
				}
			}
		}
		
		/// <summary>
		/// Timer target from OnClickRuleButton that re-enables the back key.
		/// </summary>
		void SetBackKeyOn() {
			_backKeyFlag = true;
		}
	}
}
