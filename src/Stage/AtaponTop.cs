/*
 * Builds and runs the top screen of a point event. It fetches the user's event state over the
 * network, queues the asset bundles that state needs, and fills labels, buttons, background and
 * music once the scene loader reports back. Control moves from Start to LoadAtapon to
 * CallbackSuccessLoadAtapon, then to FinishLoad and LoadAsync, and FinishLoadFadeIn releases the
 * bundles afterwards. Three shared popups and a separately built release-reward popup are chained:
 * release rewards, then the event login bonus, then the tutorial, then the initial reward item.
 * _popupState, _isTutorial, _isChangingView and the inherited _backKeyFlag decide what the OS back
 * key and the buttons may do.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	public class AtaponTop : ViewBase
	{
		/// <summary>
		/// Web view height and margins, passed unchanged to SceneManager.OpenWebView when the help
		/// button opens the event rules page.
		/// </summary>
		private const float	INFO_HEIGHT							= 550.0f;		///< イベント規約HEIGHT
		private const float	INFO_MARGIN_TOP						= 80.0f;		///< イベント規約TOP
		private const float	INFO_MARGIN_BOTTOM					= 130.0f;		///< イベント規約BOTTOM
		private const float	INFO_MARGIN_LEFT					= 20.0f;		///< イベント規約LEFT
		private const float	INFO_MARGIN_RIGHT					= 20.0f;		///< イベント規約RIGHT

		/// <summary>
		/// Values index _prefabPopup, so their order must match the prefabs assigned in the
		/// inspector. Max is a count, not an index.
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
		/// Each value indexes both _popup and _popupData, and Start names each created popup after
		/// its value. Keep the order identical to the _popupData initializer.
		/// </summary>
		public enum ePopupType
		{
			None = -1,
			RewardPopup,
			FinishWarningPopup,
			EventLoginBonus,

			Max
		}

		/// <summary>
		/// Records which popup is currently open. With None, OnPopupClose does nothing and
		/// OnPushOsBackKey falls through to the tutorial check and then to leaving the screen.
		/// </summary>
		public enum ePopupState
		{
			None = 0,
			RewardPopup,
			FinishWarningPopup,
			StoryRewardPopup,
			EventLoginBonus,
		}

		/// <summary>
		/// Selects which help tutorial to show: First and Second each mark one finished flag, and
		/// All marks both. CallbackSuccessLoadAtapon picks the value from the event period and the
		/// saved tutorial flags.
		/// </summary>
		public enum eTutorialState
		{
			None = 0,

			First,
			Second,
			All,
		}

		//--------------------------------------------
		// 演出定数
		//--------------------------------------------
		private const string ITEM_ASSET_PATH						= "Item/item_{0:00000}_s";
		/// <summary>
		/// The same id fills both {0} slots, so id 123 gives "Room/Icon/000123/room_item_000123_s".
		/// </summary>
		private const string ROOMITEM_ASSET_PATH					= "Room/Icon/{0:D6}/room_item_{0:D6}_s";
		private const string MONEY_ICON_S_PATH						= "Item/item_90001_s";		//ゴールドアイコン
		private const string JEWEL_ICON_S_PATH						= "Item/item_90021_s";		//ジュエルアイコン
		private const string FRIEND_POINT_S_ICON_PATH				= "Item/item_90011_s";		//フレンドポイント
		/// <summary>
		/// Ids are zero padded to six digits in both slots, for example 123 gives
		/// "Card/000123/card/card_000123_s".
		/// </summary>
		private const string CARD_S_SIZE_PATH						= "Card/{0:000000}/card/card_{0:000000}_s";
		private const string STORY_THUMBNAIL_PATH					= "Story/Thumbnail/thumbnail_{0:0000000}";
		/// <summary>
		/// Delay in seconds before FinishOpen re-enables the back key after the rule button opens a
		/// tutorial.
		/// </summary>
		private const float	WAIT_POPUP_BACK_KEY_TIME				= 0.3f;
		/// <summary>
		/// SetMissionDataStatus instantiates this animation as the badge on the mission button.
		/// </summary>
		private const string FRIEND_BATCH_ANIM_FILE					= "Anime/Common/pf_fl_cmn_new_00";
		private const string PRESENT_BATCH_ANIM_FILE				= "Anime/Common/pf_fl_cmn_fukidashi_00";
		/// <summary>
		/// Sort offset given to that mission badge animation.
		/// </summary>
		private const int	ANIMATION_SORT_ORDER					= 1100;

		/// <summary>
		/// Indices into the EventAtapon category of MasterString. Each fetched text is used either
		/// directly as label text or as a string.Format pattern.
		/// </summary>
		private const int MASTER_STRING_INDEX_LIVE_BUTTON			= 1;			// ライブに行く
		private const int MASTER_STRING_INDEX_EVENT_OPEN			= 2;			// イベント開催中
		private const int MASTER_STRING_INDEX_ITEM_NUM				= 29;			// アイテム所持数
		private const int MASTER_STRING_INDEX_EVENT_POINT			= 30;			// イベントポイント
		private const int MASTER_STRING_INDEX_EVENT_DETAIL			= 31;			// 開催期間
		private const int MASTER_STRING_INDEX_COUNTING_TIME			= 32;			// 集計中
		private const int MASTER_STRING_INDEX_OUT_OF_RANK			= 33;			// ランク外
		private const int MASTER_STRING_INDEX_EVENT_RANK			= 34;			// イベントランキング
		private const int MASTER_STRING_IDENX_HYPHEN				= 43;			// ハイフン
		private const int MASTER_STRING_INDEX_EVENT_RESULT			= 72;			// 結果発表中
		private const int MASTER_STRING_INDEX_STORY_ANNOUCE			= 73;			// 公開をお楽しみに
		private const int MISSION_BATCH_ANIME_X						= 26;
		private const int MISSION_BATCH_ANIME_Y						= 40;
		private const int MISSION_CLEAR_NUM_MAX						= 99;
		private const string MISSION_NUM_TEXT_ANIME					= "MOT_root/OBJ_dum_num_00/MOT_dum_num_00/TXT_txt_num00";
		/// <summary>
		/// Must equal the number of ePopupBaseType values before Max, so that _prefabPopup can be
		/// indexed by base type.
		/// </summary>
		private const int POPUP_BASE_TYPE_NUM = 4;
		/// <summary>
		/// Number of entries in _popupData and _popup. Start creates exactly this many shared
		/// popups.
		/// </summary>
		private const int POPUP_NUM = 3;
		/// <summary>
		/// Every popup created in Start gets this sort order and depth.
		/// </summary>
		private const int POPUP_SORT_ORDER = 11100;						// ポップアップソート順
		private const int POPUP_DEPTH = 1120;							
		/// <summary>
		/// The release-reward popup is this base height plus REWARD_ITEM_HEIGHT per visible item.
		/// Its content also moves up REWARD_ITEM_POS_HEIGHT per item.
		/// </summary>
		private const int RELEASE_REWARD_POPUP_BASE_HEIGHT = 200;
		private const int REWARD_ITEM_POS_HEIGHT = 50;
		private const int REWARD_ITEM_HEIGHT = 93;

		//--------------------------------------------
		// 開放報酬
		//--------------------------------------------
		// 開放報酬ポップアッププレファブ
		[SerializeField]
		private GameObject _releaseRewardPopup = null;
		// 開放報酬ポップアップクラス
		private Popup _storyRewardPopupClass = null;
		// 開放報酬内容ポップアップクラス
		private LiveResultReleasePopup _releaseRewardPopupClass = null;

		// ミッション演出
		private MelvefenPlayer _missionNewBatchAnim = null;

		// イベントログインボーナスポップアッププレファブ
		[SerializeField]
		private GameObject _prefabEventLoginBonusPopup = null;
		// イベントログインボーナスポップアップクラス
		private EventLoginBonusPopup _eventLoginBonusPopupClass = null;
		// イベントログインボーナスの施策あり保持フラグ
		bool _isReservedEventLoginBonus = false;

		//--------------------------------------------
		// ポップアップ関連
		//--------------------------------------------

		struct PopupData
		{
			/// <summary>
			/// Index into _prefabPopup that chooses which frame prefab the popup is instantiated
			/// from.
			/// </summary>
			public ePopupBaseType _baseType;
			public Popup.eButtonType _buttonType;
			public int _height;
			/// <summary>
			/// Method names on this component, bound by name through NGUI's EventDelegate. Renaming
			/// a handler without updating its string leaves the button without a callback. Null
			/// means no callback is bound for that button.
			/// </summary>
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

		//ポップアッププレファブ
		[SerializeField]
		private GameObject[] _prefabPopup = new GameObject[POPUP_BASE_TYPE_NUM];

		/// <summary>
		/// One entry per ePopupType, in the same order. All entries use the small untitled frame
		/// with one OK button and differ only in height and close handler.
		/// </summary>
		private readonly PopupData[] _popupData = new PopupData[POPUP_NUM]
		{
			// RewardPopup
			new PopupData(
				ePopupBaseType.NoTitleS,
				Popup.eButtonType.OK,
				340,
				"OnPopupClose",
				null,
				null
			),
			// FinishWarningPopup
			new PopupData(
				ePopupBaseType.NoTitleS,
				Popup.eButtonType.OK,
				260,
				"OnPopupClose",
				null,
				null
			),
			// EventLoginBobus
			new PopupData(
				ePopupBaseType.NoTitleS,
				Popup.eButtonType.OK,
				390,
				"OnEventLoginPopupClose",
				null,
				null
			),
		};

		/// <summary>
		/// Filled in Start and indexed by ePopupType.
		/// </summary>
		private Popup[] _popup = new Popup[POPUP_NUM];

		private Vector3 _popupPos = Vector3.zero;
		/// <summary>
		/// Twice the screen width to the right. The release-reward popup is parked here while its
		/// content loads.
		/// </summary>
		private Vector3 POPUP_SCREEN_OUT_POS = new Vector3(Screen.width * 2, 0f, 0f);
		/// <summary>
		/// Local position the reward content prefab had when instantiated.
		/// FinishLoadReleaseRewardPopup shifts the content upward from this base.
		/// </summary>
		private Vector3 _releaseRewardPopupPosition = Vector3.zero;
		/// <summary>
		/// The event login bonus popup is moved here before its content is attached.
		/// </summary>
		private Vector3 EVENT_LOGIN_BONUM_POPUP_POS = new Vector3(0,8,0);

		//--------------------------------------------
		// イベント定数
		//--------------------------------------------

		// アイテム画像テクスチャ
		[SerializeField]
		private GameObject _itemFrameObject = null;
		// ストーリー画像テクスチャ
		[SerializeField]
		private GameObject _storyFrameObject = null;
		// スコア画像テクスチャ
		[SerializeField]
		private GameObject _scoreFrameObject = null;
		/// <summary>
		/// Frame for the next-story point display. Among the period cases, only Result activates it
		/// explicitly.
		/// </summary>
		[SerializeField]
		private GameObject _storyNextFrameObject = null;

		// ランキングボタン
		[SerializeField]
		private StageButton2D _rankingButton = null;

		// HELPボタン
		[SerializeField]
		private StageButton2D _helpButton = null;

		// ライブボタン
		[SerializeField]
		private StageButton2D _liveButton = null;
		// ストーリー公開おたのしみに
		[SerializeField]
		private GameObject _storyAnnounceObject = null;
		// ストーリー公開おたのしみにラベル
		[SerializeField]
		private UILabel _storyAnnounceLabel = null;


		// ネキストイベント画像
		[SerializeField]
		private UITexture _nextStoryTexture = null;

		// アイテム所持数テキストラベル
		[SerializeField]
		private UILabel	_itemNumLabel = null;

		// ストーリー番号
		[SerializeField]
		private UILabel	_storyNumLabel = null;

		// ストーリータイトル
		[SerializeField]
		private UILabel	_storyTitleLabel = null;

		// ストーリーポイントテキストラベル
		[SerializeField]
		private UILabel	_nextStoryPointLabel = null;

		// イベントポイントテキストラベル
		[SerializeField]
		private UILabel	_totalPointLabel = null;

		// ポイントランキング順位テキストラベル
		[SerializeField]
		private UILabel	_pointRankingLabel = null;

		// スコアランキング順位テキストラベル
		[SerializeField]
		private UILabel	_scoreRankingLabel = null;

		// 次の報酬テキストラベル
		[SerializeField]
		private UILabel	_nextRewardLabel = null;

		// 開催期間ラベル
		[SerializeField]
		private UILabel	_periodLabel = null;

		//次のストーリーへのボタン
		[SerializeField]
		private StageButton2D _nextDetailButton = null;

		// チュートリアルマネージャー.
		[SerializeField]
		private GameObject _tutorialManagerPrefab = null;	

		// 報酬獲得ポップアップ.
		[SerializeField]
		private GameObject _rewardPopup = null;				
		/// <summary>
		/// Next point reward not yet reached, or null when no further reward remains. Null shows a
		/// hyphen and skips loading the reward texture.
		/// </summary>
		private MasterAtaponPointReward.AtaponPointReward _ataponPointReward = null;
		/// <summary>
		/// Event story entry chosen in CallbackSuccessLoadAtapon. Null means no matching story, and
		/// the announcement label is shown instead.
		/// </summary>
		private MasterAtaponStoryDetail.AtaponStoryDetail _ataponPointStoryDetail = null;
		/// <summary>
		/// Reference to the user's event data, taken when the load request succeeds. Most methods
		/// read from it, so it must be set before FinishLoad runs.
		/// </summary>
		private WorkAtaponUserData.AtaponUserData _ataponUserData = null;
		/// <summary>
		/// Latest released story whose status is OPEN or FINISH. It decides whether the new icon
		/// appears.
		/// </summary>
		private WorkStoryData.StoryDetailData _storyDetailData = null;

		// 終了予告ポップアップ.
		[SerializeField]
		private GameObject _warningPopup = null;			
		
		/// <summary>
		/// Shown only when the latest released OPEN/FINISH story is still OPEN.
		/// </summary>
		[SerializeField]
		private UISprite _newIcon = null;

		// ミッションボタン
		[SerializeField]
		private StageButton2D _missionButton = null;

		// イベントタイトルラベル
		[SerializeField]
		private UILabel _periodTitleLabel = null;
		
		// ライブラベル
		[SerializeField]
		private UILabel _liveLabel = null;

		// 開催期間見出しラベル
		[SerializeField]
		private UILabel _detailLabel = null;

		/// <summary>
		/// Copied from _ataponPointReward so that LoadRewardTexture can pick the texture path.
		/// </summary>
		int _rewardType = 0;
		int _rewardId = 0;

		/// <summary>
		/// Bundle names queued for loading here and passed to RemoveAsset in FinishLoadFadeIn.
		/// </summary>
		private string _assetRewardName = string.Empty;
		private string _assetStoryName = string.Empty;

		/// <summary>
		/// Small icon for the next point reward. It is handed to the reward popup and restored
		/// there after the initial reward popup closes.
		/// </summary>
		private Texture2D _nextRewardTexture = null;

		private AtaponTopRewardPopup _ataponRewardPopupScript = null;

		/// <summary>
		/// Format for point values and the hyphen text shown when a value does not apply. LoadAsync
		/// reads both before any Set...Info method uses them.
		/// </summary>
		private string _pointString = string.Empty;
		private string _nonString = string.Empty;

		private TutorialTextureManager _tutorialManager = null;

		private ePopupState _popupState = ePopupState.None;

		private eTutorialState _tutorialState = eTutorialState.None;

		// チュートリアル表示中フラグ
		private bool _isTutorial = false;

		// シーン変更フラグ.
		private	bool _isChangingView = false;

		/// <summary>
		/// Atlas paths loaded in FinishLoad and unloaded in FinishLoadFadeIn.
		/// </summary>
		private List<string> _atlasList = new List<string>();

		/// <summary>
		/// 開始
		/// </summary>
		/// <returns></returns>
		private IEnumerator Start()
		{
			// 戻るキーを無効状態にする
			_backKeyFlag = false;

			// Each popup picks its frame by base type, then takes its height, button type, sort
			// order and depth from its _popupData entry, before any callbacks are attached.
			for (int i = 0; i < POPUP_NUM; ++i)
			{
				// ポップアップ生成.
				GameObject baseObj = null;
				baseObj = Instantiate(_prefabPopup[(int)_popupData[i]._baseType]);
				Popup popup = baseObj.GetComponent<Popup>();
				popup.transform.SetParent(this.gameObject.transform);
				popup.transform.localScale = Vector3.one;
				popup.height = _popupData[i]._height;
				popup.buttonType = _popupData[i]._buttonType;
				popup.SetSortOrder(POPUP_SORT_ORDER);
				popup.SetDepth(POPUP_DEPTH);
				_popup[i] = popup;

				// The object is named after its ePopupType value, so index 1 becomes
				// "FinishWarningPopup".
				_popup[i].name = ((ePopupType)i).ToString();

				if (_popupData[i]._callbackFuncNameForButton1 != null)
				{
					EventDelegate callback = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton1);
					_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback);
				}
				if (_popupData[i]._callbackFuncNameForButton2 != null)
				{
					EventDelegate callback = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton2);
					_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback);
				}
				// Each shared popup resets _popupState to None after closing. Later calls to the
				// same setter replace this callback, as OpenInitialRewardPopup and
				// CreateEventLoginBonusPopup do.
				_popup[i].SetCallbackFuncAfterClosingPopup(OnCallbackPopupClose);
			}

			// The end-of-event warning content is attached here, once. The reward content is
			// attached later in LoadAsync.
			GameObject warningPopup = Instantiate(_warningPopup);
			_popup[(int)ePopupType.FinishWarningPopup].AddChild(warningPopup, 0.0f, 0.0f);
			// イベント情報を読み込む.
			yield return StartCoroutine(LoadAtapon());
		}

		/// <summary>
		/// ロード.
		/// </summary>
		IEnumerator LoadAtapon()
		{
			// 通信.
			AtaponTopLoadTask task = new AtaponTopLoadTask();
			// The coroutine waits for the request. On success, CallbackSuccessLoadAtapon queues
			// the assets and starts the scene load.
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccessLoadAtapon, CallbackFail, CallbackError));
		}

		/// <summary>
		/// 通信成功.
		/// </summary>
		/// <param name="result"></param>
		void CallbackSuccessLoadAtapon(Cute.NetworkTask.ResultCode result)
		{
			SceneManager sceneManager = SceneManager.instance;
			WorkDataManager workDataManager = WorkDataManager.instance;
			MasterDataManager masterDataManager = MasterDataManager.instance;

			// Every later step reads this object, so it is assigned first.
			_ataponUserData = workDataManager.ataponUserData.ataponUserData;

			// Finds the next reward threshold from the current point total.
			_ataponPointReward = masterDataManager.masterAtaponPointReward.GetNextPointReward((int)_ataponUserData.userEventPoint);
			int storyCategoryId = (int)workDataManager.storyData.GetEventStoryCategoryID((int)_ataponUserData.eventId);
			List<WorkStoryData.StoryDetailData> releaseStoryList = workDataManager.storyData.GetReleasedEventStoryDataList(storyCategoryId,true);
			_newIcon.gameObject.SetActive(false);
			if (releaseStoryList != null)
			{
				_storyDetailData = null;
				int storyDetailId = 0;
				int minStoryDetailId = 0;
				// Trace: for released ids 101 (FINISH), 102 (OPEN) and 103 (another status), the
				// largest OPEN/FINISH id wins. storyDetailId becomes 102 and the new icon is
				// shown, while minStoryDetailId becomes 101 whatever the status.
				for (int i = 0; i < releaseStoryList.Count; i++)
				{
					if (releaseStoryList[i].id > storyDetailId)
					{
						if (releaseStoryList[i].status == StoryDefine.STATUS.OPEN || releaseStoryList[i].status == StoryDefine.STATUS.FINISH)
						{
							storyDetailId = releaseStoryList[i].id;
							_storyDetailData = releaseStoryList[i];
						}
					}
					if (minStoryDetailId == 0 || minStoryDetailId > releaseStoryList[i].id)
					{
						minStoryDetailId = releaseStoryList[i].id;
					}
				}
				if (_storyDetailData != null)
				{
					if (_storyDetailData.status == StoryDefine.STATUS.OPEN)
					{
						_newIcon.gameObject.SetActive(true);
					}
				}
				// When no released story is OPEN or FINISH, the smallest released id is looked up
				// instead.
				if (storyDetailId == 0)
				{
					storyDetailId = minStoryDetailId;
				}
				// A missing master entry leaves _ataponPointStoryDetail null. That switches the
				// screen to the announcement label.
				if (masterDataManager.masterAtaponStoryDetail.dictionary.ContainsKey(storyDetailId))
				{
					_ataponPointStoryDetail = masterDataManager.masterAtaponStoryDetail.dictionary[storyDetailId];
				}
			}

			if (_ataponPointReward != null)
			{
				_rewardType = _ataponPointReward.rewardType;
				_rewardId = _ataponPointReward.rewardId;

				// These bundle names must describe the same assets that LoadRewardTexture loads
				// for the same reward type, because FinishLoadFadeIn removes _assetRewardName. For
				// example, an Item reward with id 42 queues "item_00042_s.unity3d".
				switch ((GameDefine.eRewardType)_rewardType)
				{
				case GameDefine.eRewardType.Money:
					_assetRewardName = "item_90001_s.unity3d";
					break;
				case GameDefine.eRewardType.FriendPoint:
					_assetRewardName = "item_90011_s.unity3d";
					break;
				case GameDefine.eRewardType.FreeJewel:
				case GameDefine.eRewardType.ChargeJewel:
					_assetRewardName = "item_90021_s.unity3d";
					break;
				case GameDefine.eRewardType.Item:
					_assetRewardName = string.Format("item_{0:D5}_s.unity3d", _rewardId);
					break;
				case GameDefine.eRewardType.Card:
					_assetRewardName = string.Format("card_{0:000000}_s.unity3d", _rewardId);
					break;
				case GameDefine.eRewardType.RoomItem:
					_assetRewardName = string.Format("room_icon_{0:D6}.unity3d", _rewardId);
					break;
				}

				sceneManager.AddLoadResource(_assetRewardName);
			}

			if (_ataponPointStoryDetail != null)
			{
				MasterStoryDetail masterDataManagerStory = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
				MasterStoryDetail.StoryDetail storyDetail = masterDataManagerStory.Get(_ataponPointStoryDetail.id);
				if (storyDetail != null)
				{
					// dialogId is padded to seven digits, so 12 becomes
					// "story_thumbnail_0000012.unity3d". LoadStoryTexture later loads the matching
					// resource path.
					_assetStoryName = string.Format("story_thumbnail_{0:D7}.unity3d", storyDetail.dialogId);
					sceneManager.AddLoadResource(_assetStoryName);
				}
				_storyAnnounceObject.SetActive(false);
			}
			else
			{
				// With no story to show, the thumbnail's button is disabled, the announcement text
				// is shown, and the thumbnail with id 0 is queued instead. The title and number
				// labels are hidden.
				StageButton2D liveButton = _nextStoryTexture.gameObject.GetComponent<StageButton2D>();
				liveButton.isEnabled = false;
				_storyAnnounceObject.SetActive(true);

				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
				_storyAnnounceLabel.text = masterString.GetText(MasterString.eCategory.EventAtapon, MASTER_STRING_INDEX_STORY_ANNOUCE);

				_assetStoryName = string.Format("story_thumbnail_{0:D7}.unity3d", 0);
				sceneManager.AddLoadResource(_assetStoryName);
				_storyTitleLabel.gameObject.SetActive(false);
				_storyNumLabel.gameObject.SetActive(false);
			}

			// First_Half always loads the first tutorial. Later periods load the second tutorial
			// only when the first is finished and the second is not, and otherwise the combined
			// one. Before_Start leaves _tutorialManager null and _tutorialState None, so
			// CheckOpenTutorial does nothing in that period.
			switch ((EventDefine.eEventPeriodState)(int)_ataponUserData.eventPeriodType)
			{
				case EventDefine.eEventPeriodState.Before_Start:
					break;
				case EventDefine.eEventPeriodState.First_Half:
					_tutorialManager = NGUITools.AddChild(gameObject, _tutorialManagerPrefab).GetComponent<TutorialTextureManager>();
					_tutorialManager.Create();
					_tutorialManager.Init(TutorialTextureView.TutorialId.EventAtaponTopFirst);
					_tutorialManager.StartLoad();
					_tutorialState = eTutorialState.First;
					break;

				case EventDefine.eEventPeriodState.Second_Half:
				case EventDefine.eEventPeriodState.Counting_Time:
				case EventDefine.eEventPeriodState.Result:
					_tutorialManager = NGUITools.AddChild(gameObject, _tutorialManagerPrefab).GetComponent<TutorialTextureManager>();
					_tutorialManager.Create();
					if (SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(TutorialDefine.eTutorialHelp.AtaponTopFirst) &&
						!SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(TutorialDefine.eTutorialHelp.AtaponTopSecond))
					{
						_tutorialManager.Init(TutorialTextureView.TutorialId.EventAtaponTopSecond);
						_tutorialState = eTutorialState.Second;
					}
					else
					{
						_tutorialManager.Init(TutorialTextureView.TutorialId.EventAtaponTopAll);
						_tutorialState = eTutorialState.All;
					}

					_tutorialManager.StartLoad();
					break;

				default:
					break;
			}

			sceneManager.AddLoadResource("atlas_ataponcommon.unity3d");

			// The background bundle depends on bgType: a card background id is padded to six
			// digits and a live background id to four. LoadAsync builds the matching resource
			// path.
			MasterEventData.EventData eventData = masterDataManager.masterEventData.Get((int)workDataManager.ataponUserData.ataponUserData.eventId);
			if(eventData != null)
			{
				int bgType = eventData.bgType;
				switch((MasterEventData.BGType)bgType)
				{
				case MasterEventData.BGType.CARD:
					sceneManager.AddLoadResource(string.Format("card_bg_{0:D6}.unity3d", eventData.bgId));
					break;
				case MasterEventData.BGType.LIVE:
					sceneManager.AddLoadResource(string.Format("live_bg2d_bg_live_{0:D4}.unity3d", eventData.bgId));
					break;
				}
			}

			// The event BGM cue sheet is queued only for positive event ids. FinishLoad plays the
			// cue of the same name.
			if ((int)_ataponUserData.eventId > 0)
			{
				sceneManager.AddLoadResource(string.Format("b/bgm_event_{0}.acb", (int)_ataponUserData.eventId));
			}

			// Must run before StartLoad so that the login bonus assets join the same load batch.
			InitLoginBonusPopup();
			sceneManager.AddLoadResource("anime_fl_cmn_fukidashi_00.unity3d");
			sceneManager.AddLoadResource("anime_fl_cmn_new_00.unity3d");

			// バナー/パネル情報を読み込む.
			sceneManager.StartLoad();
		}

		/// <summary>
		/// 通信失敗
		/// </summary>
		/// <param name="errorCode"></param>
		private void CallbackError(int errorCode)
		{
		}

		/// <summary>
		/// 通信エラー
		/// </summary>
		/// <param name="error"></param>
		private void CallbackFail(Cute.NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// モジュールのロードが終わったことを通達される.
		/// </summary>
		public override void FinishLoad()
		{
			// アトラス.
			_atlasList.Add("Atlas/Atapon/AtaponCommon");
			_atlasList.Add("Atlas/EventCommon/EventCommon");
			_atlasList.Add("Atlas/CardIconCommon/CardIconCommon");
			// Once all three atlases are ready, the object is switched off and on again, which
			// re-runs OnDisable and OnEnable on it and its children. LoadAsync then fills the
			// screen.
			UIAtlasManager.instance.LoadUIAtlasList(_atlasList,()=>
			{
				// ウィンドウオブジェク
				gameObject.SetActive(false);
				gameObject.SetActive(true);
				
				this.LoadAsync();
			});

			// The BGM restarts at once and does not wait for the atlas callback.
			AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;
			audioManager.StopBgm();
			if ((int)_ataponUserData.eventId > 0)
			{
				audioManager.PlayBgmFromName(string.Format("bgm_event_{0}", (int)_ataponUserData.eventId));
			}
		}

		/// <summary>
		/// 非同期ロード処理.
		/// </summary>
		public void LoadAsync()
		{
			SceneManager sceneManager = SceneManager.instance;
			sceneManager.StartLoadFadeOut();

			// ウィンドウオブジェクト
			gameObject.SetActive(false);
			gameObject.SetActive(true);

			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterEventData.EventData eventData = masterDataManager.masterEventData.Get((int)_ataponUserData.eventId);
			if(eventData != null)
			{
				// 背景
				string url = string.Empty;
				int bgType = eventData.bgType;
				int bgId = eventData.bgId;
				// The paths match the bundles queued in CallbackSuccessLoadAtapon; for example,
				// card background 123 gives "Card/000123/bg/bg_000123". Any other bgType leaves
				// url empty, and no background is set.
				switch((MasterEventData.BGType)bgType)
				{
				case MasterEventData.BGType.CARD:
					url = string.Format("Card/{0:D6}/bg/bg_{0:D6}", bgId);
					break;
				case MasterEventData.BGType.LIVE:
					url = string.Format("Live/Bg2D/bg_live_{0:D4}", bgId);
					break;
				}
				if (url != string.Empty)
				{
					sceneManager.SetBg(url);
				}
			}

			_periodTitleLabel.text = masterString.GetText(MasterString.eCategory.EventAtapon, MASTER_STRING_INDEX_EVENT_OPEN);
			_liveLabel.text = masterString.GetText(MasterString.eCategory.EventAtapon, MASTER_STRING_INDEX_LIVE_BUTTON);
			_detailLabel.text = masterString.GetText(MasterString.eCategory.EventAtapon, MASTER_STRING_INDEX_EVENT_DETAIL);

			NGUISurpport.SetTextFormat(_liveLabel, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
			
			// These format strings are used by every Set...Info call below, so they must be
			// fetched first.
			string itemNumFormat = masterString.GetText(MasterString.eCategory.EventAtapon, MASTER_STRING_INDEX_ITEM_NUM);
			_pointString = masterString.GetText(MasterString.eCategory.EventAtapon, MASTER_STRING_INDEX_EVENT_POINT);
			_nonString = masterString.GetText(MasterString.eCategory.EventAtapon, MASTER_STRING_IDENX_HYPHEN);

			// Before_Start hides every frame and the live button. The two halves show everything
			// with live values. Counting_Time and Result show the frames but put a hyphen in the
			// item count, next reward and next story point, disable the live and next-story
			// buttons, and mark both tutorials finished.
			switch ((EventDefine.eEventPeriodState)(int)_ataponUserData.eventPeriodType)
			{
				case EventDefine.eEventPeriodState.Before_Start:
					_itemFrameObject.SetActive(false);
					_storyFrameObject.SetActive(false);
					_scoreFrameObject.SetActive(false);
					_liveButton.gameObject.SetActive(false);
					_rankingButton.isEnabled = false;
					_helpButton.isEnabled = false;
					break;
				case EventDefine.eEventPeriodState.First_Half:
				case EventDefine.eEventPeriodState.Second_Half:
					_itemFrameObject.SetActive(true);
					_storyFrameObject.SetActive(true);
					_scoreFrameObject.SetActive(true);
					_liveButton.gameObject.SetActive(true);
					_rankingButton.isEnabled = true;
					_helpButton.isEnabled = true;
					_rankingButton.isEnabled = true;

					_itemNumLabel.text = string.Format(itemNumFormat, _ataponUserData.eventItemNum);
					_totalPointLabel.text = string.Format(_pointString, _ataponUserData.userEventPoint);
					SetRankingInfo();
					SetRewardInfo();
					SetStoryInfo();
					break;

				case EventDefine.eEventPeriodState.Counting_Time:
					_itemFrameObject.SetActive(true);
					_storyFrameObject.SetActive(true);
					_scoreFrameObject.SetActive(true);
					_liveButton.gameObject.SetActive(true);
					_liveButton.isEnabled = false;
					_rankingButton.isEnabled = false;
					
					_itemNumLabel.text = string.Format(itemNumFormat, _ataponUserData.eventItemNum);
					_totalPointLabel.text = string.Format(_pointString, _ataponUserData.userEventPoint);
					// While results are being counted, both rank labels show the counting text
					// instead of a rank.
					string strRankOut = masterString.GetText(MasterString.eCategory.EventAtapon, MASTER_STRING_INDEX_COUNTING_TIME);
					_pointRankingLabel.text = strRankOut;
					_scoreRankingLabel.text = strRankOut;
					_nextRewardLabel.text = _nonString;

					SetStoryInfo();

					_nextStoryPointLabel.text = _nonString;
					_nextStoryPointLabel.alignment = NGUIText.Alignment.Center;

					_itemNumLabel.text = _nonString;
					_itemNumLabel.alignment = NGUIText.Alignment.Center;

					_nextDetailButton.isEnabled = false;
					// Saves both tutorial flags as finished. CheckOpenTutorial then goes straight
					// to the initial reward check for this visit.
					SetTutorialFinish(eTutorialState.All,true);
					break;

				case EventDefine.eEventPeriodState.Result:
					SetRankingInfo();
					_totalPointLabel.text = string.Format(_pointString, _ataponUserData.userEventPoint);
					_nextRewardLabel.text = _nonString;

					SetStoryInfo();
					_storyNextFrameObject.SetActive(true);
					_nextStoryPointLabel.text = _nonString;
					_nextStoryPointLabel.alignment = NGUIText.Alignment.Center;

					_itemFrameObject.SetActive(true);
					_itemNumLabel.text = _nonString;
					_itemNumLabel.alignment = NGUIText.Alignment.Center;

					_storyFrameObject.SetActive(true);
					_scoreFrameObject.SetActive(true);

					_liveButton.gameObject.SetActive(true);
					_liveButton.isEnabled = false;
					_nextDetailButton.isEnabled = false;

					SetTutorialFinish(eTutorialState.All, true);

					break;
			}

			//イベント開始終了時間表示
			string eventTimeFormat = masterString.GetText(MasterString.eCategory.EventAtapon, 42);
			if(eventData != null)
			{
				WorkEventData.OpenEventInfo eventInfo = WorkDataManager.instance.eventData.GetEventInfo((int)_ataponUserData.eventId);
				string startTime = TimeUtil.ToUserTime(eventData.eventStart);
				string endTime = TimeUtil.ToUserTime(eventData.eventEnd);
				// In the tally and result periods, the title and both times switch to the result
				// announcement window.
				switch(eventInfo.period)
				{
				case WorkEventData.EventPeriod.Tally:
				case WorkEventData.EventPeriod.Result:
					_periodTitleLabel.text = masterString.GetText(MasterString.eCategory.EventAtapon, MASTER_STRING_INDEX_EVENT_RESULT);
					startTime = TimeUtil.ToUserTime(eventData.resultStart);
					endTime = TimeUtil.ToUserTime(eventData.resultEnd);
					break;
				default:
					break;
				}
				_periodLabel.text = string.Format(eventTimeFormat, startTime,endTime);
				_periodLabel.gameObject.SetActive(true);
			}else
			{
				_periodLabel.gameObject.SetActive(false);
			}
			
			// The reward popup content is created after SetRewardInfo has run. It therefore starts
			// with the next reward's texture, or with null outside the two halves or when no
			// reward remains.
			GameObject rewardPopupObj = Instantiate(_rewardPopup);
			_popup[(int)ePopupType.RewardPopup].AddChild(rewardPopupObj, 0.0f, 0.0f);
			_ataponRewardPopupScript = rewardPopupObj.GetComponent<AtaponTopRewardPopup>();

			_ataponRewardPopupScript.Init(_nextRewardTexture);

			// イベントログインボーナスの画像をロード
			LoadEventLoginBonusTexture();

			// ヘッダーを閉じる
			sceneManager.SetHeaderActive(false);
			// ヘッダーを開く
			sceneManager.SetHeaderActive(true);
			
			// フッターを閉じる
			sceneManager.SetFooterActive(false);
			// フッターを開く
			sceneManager.SetFooterActive(true);

			// Exactly one path starts here: unlocked-story rewards first; otherwise a pending
			// login bonus is held until StartViewProcess; otherwise the tutorial check. Each path
			// continues into CheckOpenTutorial.
			int presentCount = (int)SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount;
			if (presentCount > 0)
			{
				OpenReleaseRewardPopup();
			}
			else if(SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.isExistBonus())
			{
				// ログインボーナスが設定されているので保持フラグ
				_isReservedEventLoginBonus = true;
			}
			else
			{
				// チュートリアルが終わっていたら開く.
				CheckOpenTutorial();
			}
			// ミッション関連.
			if (masterDataManager.masterLimitedMission.CheckExistLimitMission((int)_ataponUserData.eventId))
			{
				SetMissionDataStatus();
			}
			else
			{
				AdjustLayout();
			}
		}

		/// <summary>
		/// ミッションボタンを非表示に.
		/// </summary>
		private void AdjustLayout()
		{
			_missionButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// ミッション用状態の取得.
		/// </summary>
		private void SetMissionDataStatus()
		{
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
			WorkDataManager workDataMng = SingletonMonoBehaviour<WorkDataManager>.instance;
			// バナー上のフレンド申請アニメーション.
			GameObject anime = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(FRIEND_BATCH_ANIM_FILE)) as GameObject;
			// A MelvefenPlayer is added to drive the badge animation. The badge is parented to the
			// mission button and offset 22 right and 32 up in local units.
			_missionNewBatchAnim = anime.AddComponent<MelvefenPlayer>();
			_missionNewBatchAnim.sortOffset = ANIMATION_SORT_ORDER;
			_missionNewBatchAnim.transform.SetParent(_missionButton.gameObject.transform);
			_missionNewBatchAnim.transform.localScale = Vector3.one;
			_missionNewBatchAnim.transform.localPosition = Vector3.zero + new Vector3(22.0f, 32.0f, 0.0f);

			bool isDailyNew = (bool)localData.missionLocalUserData.isNewDailyFlag();
			bool isWeeklyNew = (bool)localData.missionLocalUserData.isNewWeeklyFlag();
			bool isNormalCheck = workDataMng.missionData.IsNewNormalMission();
			bool isLimitCheck = workDataMng.missionData.IsNewLimitedMission();
			// The badge shows when any of the daily, weekly, normal or limited missions reports
			// something new.
			if (isDailyNew || isWeeklyNew || isNormalCheck || isLimitCheck)
			{
				_missionNewBatchAnim.gameObject.SetActive(true);
			}
			else
			{
				_missionNewBatchAnim.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 開放報酬ポップアップを閉じた後の処理.
		/// </summary>
		public void OnFinishClose()
		{
			// Clearing the state first lets the next popup in the chain set its own. The Popup
			// component is destroyed after a 0.1 second timer, while the chain moves on to the
			// login bonus at once.
			_popupState = ePopupState.None;
			NGUISurpport.Timer(this, 0.1f, () =>
			{
				// 演出後、ポップアップ削除
				Destroy(_storyRewardPopupClass);
				_storyRewardPopupClass = null;
			});
			// イベントログインボーナス開く
			OpenEventLoginPopup();
		}

		/// <summary>
		/// 閉じるボタンを押した時のコールバック.
		/// </summary>
		private void OnPushCloseButton()
		{
			// Closing leads to OnFinishClose, which CreateReleaseRewardPopup registered as the
			// after-closing callback.
			_storyRewardPopupClass.Close();
		}

		/// <summary>
		/// 開放報酬ポップアップ作成の下準備
		/// </summary>
		public void CreateReleaseRewardPopup()
		{
			// _popupData.Length is 3, the index of ePopupBaseType.NoTitleS, so this popup uses the
			// small untitled frame. It stays parked at POPUP_SCREEN_OUT_POS with its mask off
			// until its content finishes loading.
			GameObject popupObj = Instantiate(_prefabPopup[_popupData.Length]);
			popupObj.transform.SetParent(gameObject.transform);
			popupObj.transform.localScale = Vector3.one;
			_storyRewardPopupClass = popupObj.GetComponent<Popup>();
			_popupPos = popupObj.transform.localPosition;
			_storyRewardPopupClass.SetMaskActive(false);
			_storyRewardPopupClass.SetPosition(POPUP_SCREEN_OUT_POS);
			_storyRewardPopupClass.gameObject.SetActive(true);
			EventDelegate callback = new EventDelegate(this, "OnPushCloseButton");
			_storyRewardPopupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback);
			_storyRewardPopupClass.SetCallbackFuncAfterClosingPopup(OnFinishClose);

			// Content prefab that lists the rewards. Its starting local position is remembered so
			// that FinishLoadReleaseRewardPopup can shift it.
			GameObject baseAssetObj = Instantiate(_releaseRewardPopup);
			_releaseRewardPopupClass = baseAssetObj.GetComponent<LiveResultReleasePopup>();
			_releaseRewardPopupClass.Init();
			_releaseRewardPopupClass.SetBaseHeight(REWARD_ITEM_POS_HEIGHT);
			_releaseRewardPopupPosition = baseAssetObj.transform.localPosition;
			_releaseRewardPopupClass.SetTitleText(StoryStaticText.GetStaticString(StaticText.TextId.Story0054));

			// プレゼントのポップアップ作成
			WorkStoryData.StoryDetailData storyDetail = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail[(int)SingletonMonoBehaviour<TempData>.instance.storyTemp.storyDetailId];

			// storyTemp.storyDetailId must be a key in dictionaryDetail, or the indexer above
			// throws. The pending count is zeroed so the same rewards are not offered again.
			// Entries of Type 0 are skipped: for types 3, 0, 1, two entries are added and
			// AddPresentNumber receives 2.
			int presentcount = (int)SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount;

			if (0 != presentcount)
			{
				WorkPresentData present = SingletonMonoBehaviour<WorkDataManager>.instance.presentData;
				SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount = 0;
				// プレゼントの作成
				MasterStoryDetail.StoryRewardData[] data = storyDetail.data.rewardData;

				int length = data.Length;
				int releaseRewardItemCount = 0;

				for (int i = 0; i < length; ++i)
				{
					int type = data[i].Type;
					if (type == 0)
					{
						continue;
					}

					_releaseRewardPopupClass.AddData(data[i].Type, data[i].Value, data[i].Id, null);
					++releaseRewardItemCount;
				}

				if (releaseRewardItemCount > 0)
				{
					present.AddPresentNumber(releaseRewardItemCount);
				}
			}

			// The popup moves on screen only after the content reports that its data has loaded.
			_releaseRewardPopupClass._finishLoad = () =>
			{
				FinishLoadReleaseRewardPopup();
			};

			// The content goes into slot 2 of the popup, and OpenReleaseRewardPopup then activates
			// only that slot.
			_storyRewardPopupClass.AddChild(2, baseAssetObj, 0.0f, 0.0f);
		}

		/// <summary>
		/// 作成読み込み終わり
		/// </summary>
		private void FinishLoadReleaseRewardPopup()
		{
			// Height grows with the visible items: 3 items give 200 + 3 × 93 = 479, and the
			// content moves up 3 × 50 = 150 from its original position.
			_storyRewardPopupClass.buttonType = Popup.eButtonType.CLOSE;
			_storyRewardPopupClass.height = RELEASE_REWARD_POPUP_BASE_HEIGHT + (_releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_HEIGHT);

			Vector3 pos = _releaseRewardPopupPosition;
			float moveHeight = _releaseRewardPopupClass.GetVisibleItemNum() * REWARD_ITEM_POS_HEIGHT;
			pos.y += moveHeight;
			_releaseRewardPopupClass.transform.localPosition = pos;

			// Switching the content off and on re-runs its OnDisable and OnEnable after the move.
			_releaseRewardPopupClass.gameObject.SetActive(false);
			_releaseRewardPopupClass.gameObject.SetActive(true);

			// _popupState becomes StoryRewardPopup only once the open animation finishes. Until
			// then, the back key does not treat the popup as open.
			_storyRewardPopupClass.SetCallbackFuncAfterOpningPopup(() =>
			{
				_popupState = ePopupState.StoryRewardPopup;
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Lv_Up);
			});
			_storyRewardPopupClass.SetMaskActive(true);
			_storyRewardPopupClass.SetPosition(_popupPos);
			_storyRewardPopupClass.Open();
		}

		/// <summary>
		/// 開放報酬ポップアップ開く
		/// </summary>
		public void OpenReleaseRewardPopup()
		{
			// When the content reports no visible items, the popup is never loaded or shown, and
			// the chain continues through OnFinishClose.
			CreateReleaseRewardPopup();

			_storyRewardPopupClass.SetActiveALLChildren(false);
			_storyRewardPopupClass.SetActiveChild(2, true);

			if (_releaseRewardPopupClass.GetVisibleItemNum() == 0)
			{
				OnFinishClose();
				return;
			}

			_releaseRewardPopupClass.LoadData();
		}

		/// <summary>
		/// 開放報酬ポップアップが開いているかをチェック
		/// </summary>
		private bool IsOpenStoryRewardPopup()
		{
			if (_storyRewardPopupClass == null) { return false; }
			return _storyRewardPopupClass.IsActive();
		}


		/// <summary>
		/// 初期報酬ポップアップを開く.
		/// </summary>
		public void OpenInitialRewardPopup()
		{
			WorkAtaponUserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData;
			// The flag comes from the user's event data, and nothing happens while it is false.
			if ((bool)userData.ataponUserData.eventInitialRewardItemFlag)
			{
				// ポップアップ表示処理.
				string assetPath = string.Empty;
				assetPath = string.Format(ITEM_ASSET_PATH, userData.ataponUserData.eventItemId);

				// 戻るキーを使えなくする
				_backKeyFlag = false;

				// Shows the event item's own icon; item id 42 loads "Item/item_00042_s".
				Texture2D tex = (Texture2D)SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(assetPath);
				_ataponRewardPopupScript.SetTexture(tex);

				// These callbacks replace the shared popup's handlers for this one showing.
				_popup[(int)ePopupType.RewardPopup].SetCallbackFuncAfterOpningPopup(()=> {
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Lv_Up);
					FinishOpen();
				});
				// On close, the next reward texture and the normal FinishOpen and
				// OnCallbackPopupClose handlers are restored. The in-memory flag is cleared, so
				// the chain that OnFinishClose restarts (login bonus, then tutorial check) ends at
				// CheckOpenInitialRewardPopup without reopening this popup.
				_popup[(int)ePopupType.RewardPopup].SetCallbackFuncAfterClosingPopup(() =>
				{
					// UIを直接更新.
					_ataponRewardPopupScript.SetTexture(_nextRewardTexture);
					_popup[(int)ePopupType.RewardPopup].SetCallbackFuncAfterClosingPopup(OnCallbackPopupClose);
					_popup[(int)ePopupType.RewardPopup].SetCallbackFuncAfterOpningPopup(FinishOpen);
					_popupState = ePopupState.None;
					// セーブデータ変更.
					userData.ataponUserData.eventInitialRewardItemFlag = false;
					//ポップアップを順番に出すので、ここで終了にしない
					OnFinishClose();
				});
				_popup[(int)ePopupType.RewardPopup].Open();

				// ポップアップデータセット.
				_ataponRewardPopupScript.SetDataInitialReward();

				// ステートを変更.
				_popupState = ePopupState.RewardPopup;
			}
		}

		/// <summary>
		/// チュートリアルを終了時の処理
		/// </summary>
		/// <param name="tutorialState"></param>
		private void SetTutorialFinish(eTutorialState tutorialState,bool flag)
		{
			// Writes only the flags for the given state and saves immediately; None writes
			// nothing. Passing false would mark the flags as not finished.
			switch (tutorialState)
			{
				case eTutorialState.First:
					SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(TutorialDefine.eTutorialHelp.AtaponTopFirst, flag);
					SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
					break;
				case eTutorialState.Second:
					SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(TutorialDefine.eTutorialHelp.AtaponTopSecond, flag);
					SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
					break;
				case eTutorialState.All:
					SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(TutorialDefine.eTutorialHelp.AtaponTopFirst, flag);
					SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(TutorialDefine.eTutorialHelp.AtaponTopSecond, flag);
					SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// チュートリアルの確認
		/// </summary>
		private void CheckOpenTutorial()
		{
			// State None matches no case, so neither a tutorial nor the initial reward popup opens
			// from here. The finished flag is saved as soon as the tutorial opens, not when it
			// closes.
			switch (_tutorialState)
			{
				case eTutorialState.First:
				case eTutorialState.All:
					if (!SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(TutorialDefine.eTutorialHelp.AtaponTopFirst))
					{
						OpenTutorial();
						SetTutorialFinish(_tutorialState,true);
					}
					else
					{
						// チュートリアルが終わっていたら報酬関連を開始.
						CheckOpenInitialRewardPopup();
					}
					break;
				case eTutorialState.Second:
					if (!SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(TutorialDefine.eTutorialHelp.AtaponTopSecond))
					{
						OpenTutorial();
						SetTutorialFinish(eTutorialState.Second, true);
					}
					else
					{
						// チュートリアルが終わっていたら報酬関連を開始.
						CheckOpenInitialRewardPopup();
					}
					break;
			}
		}

		/// <summary>
		/// 初期報酬ポップアップを開く.
		/// </summary>
		private void CheckOpenInitialRewardPopup()
		{
			// OpenInitialRewardPopup checks the same flag again.
			WorkAtaponUserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData;
			if(userData.ataponUserData.eventInitialRewardItemFlag)
			{
				// ポップアップ表示処理.
				OpenInitialRewardPopup();
			}
		}

		/// <summary>
		/// 報酬テクスチャのロード
		/// </summary>
		private void LoadRewardTexture()
		{
			// These paths parallel the bundle names queued in CallbackSuccessLoadAtapon; a Card
			// reward 123 loads "Card/000123/card/card_000123_s".
			string assetPath = string.Empty;

			// ポイント報酬のアセットパス.
			if (_ataponPointReward != null)
			{
				switch ((GameDefine.eRewardType)_rewardType)
				{
					case GameDefine.eRewardType.Money:
						assetPath = MONEY_ICON_S_PATH;
						break;
					case GameDefine.eRewardType.FriendPoint:
						assetPath = FRIEND_POINT_S_ICON_PATH;
						break;
					case GameDefine.eRewardType.FreeJewel:
					case GameDefine.eRewardType.ChargeJewel:
						assetPath = JEWEL_ICON_S_PATH;
						break;
					case GameDefine.eRewardType.Item:
						assetPath = string.Format(ITEM_ASSET_PATH, _rewardId);
						break;
					case GameDefine.eRewardType.Card:
						assetPath = string.Format(CARD_S_SIZE_PATH, _rewardId);
						break;
					case GameDefine.eRewardType.RoomItem:
						assetPath = string.Format(ROOMITEM_ASSET_PATH, _rewardId);
						break;
					default:
						break;
				}

				// リソース取得
				_nextRewardTexture = (Texture2D)SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(assetPath);
			}
		}

		/// <summary>
		/// ストーリー画像読み込み
		/// </summary>
		private void LoadStoryTexture()
		{
			// Cleared first, so a failed lookup leaves no old image. FinishLoadFadeIn removes the
			// story bundle only when a texture ended up here.
			_nextStoryTexture.mainTexture = null;
			if (_ataponPointStoryDetail != null)
			{
				MasterStoryDetail masterDataManagerStory = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
				MasterStoryDetail.StoryDetail storyDetail = masterDataManagerStory.Get(_ataponPointStoryDetail.id);
				if (storyDetail != null)
				{
					_nextStoryTexture.mainTexture = (Texture)SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(STORY_THUMBNAIL_PATH, storyDetail.dialogId));
				}
			}
			else
			{
				_nextStoryTexture.mainTexture = (Texture)SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(STORY_THUMBNAIL_PATH, 0));
			}
		}

		/// <summary>
		/// 演出開始.
		/// </summary>
		public override void StartViewProcess()
		{
			// ヘッダーなどのシーンを演出.
			SceneManager sceneManager = SceneManager.instance;
			// The back key, disabled in Start, is enabled only here. A login bonus held back in
			// LoadAsync opens at this point.
			sceneManager.PlayHeaderSceneInAnimation();

			// 戻るキーを有効にする
			_backKeyFlag = true;

			// ログインボーナスがあれば開く
			if(_isReservedEventLoginBonus)
			{
				OpenEventLoginPopup();
			}
		}

		/// <summary>
		/// 画面閉じる準備をする（準備が完了したらEndView()を呼ぶように）.
		/// </summary>
		public override void PrepareEndView()
		{
			// Set before the transition, so the button handlers ignore any further taps.
			_isChangingView = true;

			// ヘッダーなどのシーンを演出.
			SceneManager sceneManager = SceneManager.instance;
			sceneManager.PlayHeaderSceneOutAnimation();

			base.PrepareEndView();
		}

		/// <summary>
		/// バナー/パネル情報のロードが終わったことを通達される.
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			// Runs after the textures have been taken from the bundles, so the atlases and both
			// bundles can be released. Each bundle is removed only when its texture was actually
			// loaded.
			UIAtlasManager.instance.UnLoadUIAtlasList( _atlasList );
			
			// 報酬画像.
			if (_nextRewardTexture != null)
			{
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset(_assetRewardName);
			}

			// 画像
			if (_nextStoryTexture.mainTexture != null)
			{
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset(_assetStoryName);
			}
			base.FinishLoadFadeIn();
		}

		/// <summary>
		/// ポップアップを閉じた後の処理変更依頼時に呼ばれるコールバック（閉じた後に依頼がない場合は呼ばれない）
		/// </summary>
		private void CallBackAfterClosingInfoPopup()
		{
		}

		/// <summary>
		/// 報酬情報表示
		/// </summary>
		private void SetRewardInfo()
		{
			// 全て受け取っていなければ必要ポイントを表示
			if (null != _ataponPointReward)
			{
				// Example: a needPoint of 1000 with 650 event points shows 350 through the point
				// format.
				int nextRewardPoint = _ataponPointReward.needPoint - _ataponUserData.userEventPoint;
				_nextRewardLabel.text = string.Format(_pointString, nextRewardPoint);
				LoadRewardTexture();
			}
			// ポイント報酬が全て受け取られている時は「ー」
			else
			{
				_nextRewardLabel.text = _nonString;
			}
		}

		/// <summary>
		/// 順位情報表示
		/// </summary>
		private void SetRankingInfo()
		{
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			// Both rankings use this same rank format. A rank of 0 or less shows the hyphen, and
			// rank 15 fills the format with 15.
			string strPointRanking = masterString.GetText(MasterString.eCategory.EventAtapon, MASTER_STRING_INDEX_EVENT_RANK);
			// Pointランキング圏内
			if((int)_ataponUserData.pointRank > 0)
			{
				_pointRankingLabel.text = string.Format(strPointRanking, _ataponUserData.pointRank);
			//ランク外
			}else
			{
				_pointRankingLabel.text = _nonString;
			}

			//Scoreランキング圏内
			if((int)_ataponUserData.scoreRank > 0)
			{
				_scoreRankingLabel.text = string.Format(strPointRanking, _ataponUserData.scoreRank);
			//ランク外
			}else
			{
				_scoreRankingLabel.text = _nonString;
			}
		}

		/// <summary>
		/// ストーリー情報表示
		/// </summary>
		private void SetStoryInfo()
		{
			if (_ataponPointStoryDetail != null)
			{
				MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
				MasterStoryDetail masterDataManagerStory = masterData.masterStoryDetail;
				// The next story to unlock is looked up by points, separately from
				// _ataponPointStoryDetail, which only supplies the title and thumbnail. Example:
				// openEventPoint 1500 with 1200 points gives 300, and a negative result shows a
				// centred hyphen. When no next story exists, these labels are left unchanged.
				MasterAtaponStoryDetail.AtaponStoryDetail ataponStoryDetail = masterData.masterAtaponStoryDetail.GetNextPointStory((int)_ataponUserData.userEventPoint, (int)_ataponUserData.eventId);

				if (ataponStoryDetail != null)
				{
					int nextStoryPoint = (int)ataponStoryDetail.openEventPoint - (int)_ataponUserData.userEventPoint;

					if (nextStoryPoint < 0)
					{
						_nextStoryPointLabel.text = _nonString;
						_nextStoryPointLabel.alignment = NGUIText.Alignment.Center;
					}
					else
					{
						_nextStoryPointLabel.text = string.Format(_pointString, nextStoryPoint);
					}

					MasterStoryDetail.StoryDetail storyDetail = masterDataManagerStory.Get(_ataponPointStoryDetail.id);
					if (storyDetail != null)
					{
						_storyNumLabel.gameObject.SetActive(true);
						_storyTitleLabel.gameObject.SetActive(true);
						_storyNumLabel.text = storyDetail.title;
						_storyTitleLabel.text = storyDetail.subTitle;
						LoadStoryTexture();
					}
					else
					{
						_storyNumLabel.gameObject.SetActive(false);
						_storyTitleLabel.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				LoadStoryTexture();
				_nextStoryPointLabel.text = _nonString;
			}
		}

		/// <summary>
		/// イベントログインボーナスポップアップの初期化
		/// </summary>
		private void InitLoginBonusPopup()
		{
			// Without a bonus in TempData, _eventLoginBonusPopupClass stays null, and
			// LoadEventLoginBonusTexture returns early later.
			if(!SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.isExistBonus()) { return; }

			// ポップアップ生成
			CreateEventLoginBonusPopup();

			// イベントログインボーナスの素材追加
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			// The bonus assets join the load batch started in CallbackSuccessLoadAtapon.
			sceneManager.AddLoadResources(_eventLoginBonusPopupClass.bonusAssetPathList);
		}

		/// <summary>
		/// イベントログインボーナスポップアップ作成の下準備
		/// </summary>
		private void CreateEventLoginBonusPopup()
		{
			// The content goes into slot 2 of the shared EventLoginBonus popup. Its closing
			// callback resets the popup state and then continues to CheckOpenTutorial.
			GameObject baseAssetObj = Instantiate(_prefabEventLoginBonusPopup);
			_eventLoginBonusPopupClass = baseAssetObj.GetComponent<EventLoginBonusPopup>();

			// ポップアップ本体.
			Popup popUpClass = _popup[(int)ePopupType.EventLoginBonus];
			popUpClass.SetPosition(EVENT_LOGIN_BONUM_POPUP_POS);
			popUpClass.AddChild(2, baseAssetObj, 0.0f, 0.0f);
			popUpClass.SetCallbackFuncAfterOpningPopup(() =>
			{
				_popupState = ePopupState.EventLoginBonus;
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Lv_Up);
			});
			popUpClass.SetCallbackFuncAfterClosingPopup(() =>
			{
				OnCallbackPopupClose();
				CheckOpenTutorial();
			});

			_eventLoginBonusPopupClass.Init();
		}

		/// <summary>
		/// ログインボーナスの画像ロード
		/// </summary>
		private void LoadEventLoginBonusTexture()
		{
			if(_eventLoginBonusPopupClass == null) { return; }
			_eventLoginBonusPopupClass.LoadTexture();
		}


		/// <summary>
		/// イベントログインボーナスポップアップ開く
		/// </summary>
		public void OpenEventLoginPopup()
		{
			// Without a bonus, the chain moves straight on to the tutorial check. The bonus data
			// is cleared right after opening, so a later call falls through to CheckOpenTutorial.
			if (!SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.isExistBonus())
			{
				CheckOpenTutorial();
				return;
			}

			_popup[(int)ePopupType.EventLoginBonus].Open();
			SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.Clear();
		}

		/// <summary>
		/// イベントログインボーナスを閉じるボタンを押した時のコールバック
		/// </summary>
		private void OnEventLoginPopupClose()
		{
			_popup[(int)ePopupType.EventLoginBonus].Close();
		}

		/// <summary>
		/// チュートリアルを開く.
		/// </summary>
		private void OpenTutorial()
		{
			// Loading is completed before the tutorial opens. OnClosedTutorial then continues to
			// the initial reward check.
			_tutorialManager.FinishLoad();
			_tutorialManager.Open(OnClosedTutorial);
			_isTutorial = true;
		}

		/// <summary>
		/// チュートリアル終了時のコールバック
		/// </summary>
		private void OnClosedTutorial()
		{
			// チュートリアル表示フラグを降ろす
			_isTutorial = false;
			// チュートリアルが終わったら報酬関連を開始.
			CheckOpenInitialRewardPopup();
		}

		/// <summary>
		/// ライブボタン.
		/// </summary>
		public void OnClickLiveButton()
		{
			// ライブ詳細
			TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// Looks up the event entry for the live currently held in TempData. Null means that
			// live has no entry in this event.
			MasterAtaponDetail.AtaponDetail ataponDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponDetail.GetAtaponDetailByLiveDetail((int)_ataponUserData.eventId, (int)tempData._liveDetailId);
			// True means the selection falls back to the event's first live after the branches
			// below. Only a Normal or HideMaster live in the non-MV path keeps the current
			// selection.
			bool bSuccess = true;

			// MV再生の場合はMasterを
			if(tempData.isMV)
			{
				// 開放済みの楽曲で一番最後の楽曲を選択する
				MasterAtaponDetail.AtaponDetail ataponDetailMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponDetail.GetAtaponDetailFirstOne((int)_ataponUserData.eventId);
				if (ataponDetailMaster != null &&
				    SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary.ContainsKey((int)ataponDetailMaster.liveDetailId))
				{
					MasterLiveDetail.LiveDetail liveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary[(int)ataponDetailMaster.liveDetailId];

					WorkLiveData liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData;
					// Only MasterPlusOnly songs are adjusted. If MV mode is not playable, playback
					// switches to normal with that live's ids; otherwise MV stays and only the
					// live id is set.
					if(liveData.dicitionary.ContainsKey((int)liveDetail.liveDataId) &&
					   liveData.dicitionary[(int)liveDetail.liveDataId].playableStatus == LiveDefine.eLivePlayableStatus.MasterPlusOnly)
					{
						// MASTER＋ではない状態
						if(!liveData.IsPlayableMVMode((int)liveDetail.liveDataId))
						{
							// 再生モードをノーマルにして再生させる
							tempData._playMode = TempData.LiveTempData.eLivePlayMode.normal;
							tempData._liveId = liveData.dicitionary[(int)liveDetail.liveDataId].GetId();
							tempData._liveDetailId = liveDetail.id;
						}
						// MASTER＋状態
						else
						{
							// 再生モードはmv再生のまま
							// MV詳細IDだと難易度が取得できないので、使われていないと思うが対策
							tempData._liveId = liveData.dicitionary[(int)liveDetail.liveDataId].GetId();
						}
					}
				}
			}
			else if(ataponDetail != null)
			{
				// Refreshes the playable live data before the detail status is read.
				WorkDataUtil.GetAndUpdatePlayableLiveList();
				if (SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary.ContainsKey((int)ataponDetail.liveDetailId))
				{
					WorkLiveDetailData.LiveDetailData liveDetailData =
						SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)ataponDetail.liveDetailId];
					if ((int)liveDetailData.status == (int)LiveDefine.eLivePlayableStatus.Normal ||
					    (int)liveDetailData.status == (int)LiveDefine.eLivePlayableStatus.HideMaster)
					{
						bSuccess = false;
						tempData._liveDetailId = liveDetailData.GetId();
					}
				}
			}

			if(bSuccess)
			{
				MasterAtaponDetail.AtaponDetail ataponDetailMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponDetail.GetAtaponDetailFirstOne((int)_ataponUserData.eventId);
				if(ataponDetailMaster != null)
				{
					tempData._liveDetailId = ataponDetailMaster.liveDetailId;
				}
			}
			// The song list opens unfiltered and in default order.
			tempData._songFilterType = LiveDefine.eLiveSelectFliterType.All;
			tempData._songSortType = LiveDefine.eLiveSelectSortType.Default;

			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select,false);
			_isChangingView = true;
		}
		
		

		/// <summary>
		/// ルール説明ボタン.
		/// </summary>
		public void OnClickRuleButton()
		{
			WorkAtaponUserData.AtaponUserData ataponUserData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
			switch ((EventDefine.eEventPeriodState)(int)ataponUserData.eventPeriodType)
			{
				// First_Half reuses the tutorial loaded with the screen. With Second in the later
				// periods, the manager is reloaded with the combined tutorial and FinishDownload
				// opens it. Before_Start matches no case.
				case EventDefine.eEventPeriodState.First_Half:
					// 戻るキーを使えなくする
					_backKeyFlag = false;

					if (!_tutorialManager.IsLoadEnd())
					{
						_tutorialManager.FinishLoad();
					}
					_tutorialManager.Open(OnClosedTutorial);
					_isTutorial = true;
					NGUISurpport.Timer(this, WAIT_POPUP_BACK_KEY_TIME, FinishOpen);
					break;
				case EventDefine.eEventPeriodState.Second_Half:
				case EventDefine.eEventPeriodState.Counting_Time:
				case EventDefine.eEventPeriodState.Result:
					switch (_tutorialState)
					{
						case eTutorialState.Second:
							// 戻るキーを使えなくする
							_backKeyFlag = false;

							_tutorialManager.Create();
							_tutorialManager.Init(TutorialTextureView.TutorialId.EventAtaponTopAll);
							_tutorialManager.StartLoad(FinishDownload, false);
							break;
						case eTutorialState.All:
							// 戻るキーを使えなくする
							_backKeyFlag = false;	

							if (!_tutorialManager.IsLoadEnd())
							{
								_tutorialManager.FinishLoad();
							}
							_tutorialManager.Open(OnClosedTutorial);
							_isTutorial = true;
							NGUISurpport.Timer(this, WAIT_POPUP_BACK_KEY_TIME, FinishOpen);
							break;
					}
					break;
			}
		}

		private void FinishOpen()
		{
			// 戻るキーを使えるようにする
			_backKeyFlag = true;
		}

		/// <summary>
		/// After the download, _tutorialState becomes All, so later rule-button presses reopen the
		/// loaded tutorial without reloading it.
		/// </summary>
		private void FinishDownload()
		{
			_tutorialManager.FinishLoad();
			_tutorialManager.Open(OnClosedTutorial);
			_isTutorial = true;
			_tutorialState = eTutorialState.All;

			NGUISurpport.Timer(this, WAIT_POPUP_BACK_KEY_TIME, FinishOpen);
		}

		/// <summary>
		/// HELPボタン.
		/// </summary>
		public void OnClickHelpButton()
		{
			if (!_isChangingView)
			{
				// Without network reachability, an error popup is shown instead of the web view.
				// The event id fills the URL format's first slot.
				if(Cute.Toolbox.NetworkManager.IsReachability())
				{
					// イベント規約画面へ遷移
					string url = string.Format(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.EVENT_HELP), _ataponUserData.eventId);
					SceneManager.instance.OpenWebView(url,MasterDataManager.instance.GetStaticText(StaticText.TextId.Help0001), INFO_HEIGHT, INFO_MARGIN_TOP, INFO_MARGIN_BOTTOM, INFO_MARGIN_LEFT, INFO_MARGIN_RIGHT);
					
				}else
				{
					string title = MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0098);
					string message = MasterDataManager.instance.GetStaticText(StaticText.TextId.Common0099);
					SceneManager.instance.OpenErrorPopup(title,message, Popup.eButtonType.CLOSE);
				}
			}
		}

		/// <summary>
		/// ランキングボタン.
		/// </summary>
		public void OnClickRankingButton()
		{
			// _isChangingView blocks repeated taps while the view is changing.
			if (!_isChangingView)
			{
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Atapon_Ranking,false);
				_isChangingView = true;
			}
		}

		/// <summary>
		/// 報酬一覧ボタン.
		/// </summary>
		public void OnClickRewardListButton()
		{
			if (!_isChangingView)
			{
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Atapon_Reward,false);
				_isChangingView = true;
			}
		}

		/// <summary>
		/// 報酬ボタン.
		/// </summary>
		public void OnClickRewardButton()
		{
			if (!_isChangingView)
			{
				// 戻るキーを使えなくする
				_backKeyFlag = false;

				// ポップアップオープン処理.
				WorkAtaponUserData.AtaponUserData ataponUserData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
				// The opening callback re-enables the back key disabled above. SetDataPointReward
				// receives the next reward, which is null when none remains, and the current point
				// total.
				_popup[(int)ePopupType.RewardPopup].SetCallbackFuncAfterOpningPopup(FinishOpen);
				_popup[(int)ePopupType.RewardPopup].Open();

				// ポップアップ表示切り替え.
				_ataponRewardPopupScript.SetDataPointReward(_ataponPointReward, (int)ataponUserData.userEventPoint);
				_popupState = ePopupState.RewardPopup;
			}
		}

		/// <summary>
		/// 次のイベント画像ボタン.
		/// </summary>
		public void OnClickStoryImage()
		{
			if (!_isChangingView)
			{
				// ストーリー選択Viewに遷移したいのでイベントIDを渡しておく
				SingletonMonoBehaviour <TempData> .instance.storyTemp.selectEventId = _ataponUserData.eventId;
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Story_Select_Special, false);
				_isChangingView = true;
			}
		}

		/// <summary>
		/// ミッションボタン.
		/// </summary>
		public void OnclickMissionButton()
		{
			if (!_isChangingView)
			{
				// Opens the mission view on its limited tab.
				SingletonMonoBehaviour<TempData>.instance.missionTempData.tab = MissionDefine.eMissionTabType.LIMITED;
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Mission, false);
			}
		}

		/// <summary>
		/// ×ボタンを押した時のコールバック.
		/// </summary>
		private void OnPopupClose()
		{
			// Bound to the OK button of the reward and warning popups through _popupData.
			switch (_popupState)
			{
				case ePopupState.RewardPopup:
					_popup[(int)ePopupType.RewardPopup].Close();
					break;
				case ePopupState.FinishWarningPopup:
					_popup[(int)ePopupType.FinishWarningPopup].Close();
					SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Home, false);
					_isChangingView = true;
					break;
				default:
					break;
			}
		}

		public void CloseErrorPopup()
		{
			// Resets the application through Cute.ISoftwareReset.
			Cute.ISoftwareReset.SoftwareReset();
		}

		/// <summary>
		/// ポップアップを閉じたときのコールバック（UI操作ロック用）.
		/// </summary>
		private void OnCallbackPopupClose()
		{
			// Registered as the after-closing callback of the shared popups, so a close returns
			// the screen to its no-popup state.
			if (_popupState != ePopupState.None)
			{
				_popupState = ePopupState.None;
			}
		}

		/// <summary>
		/// 端末の戻るボタンを押した時の処理.
		/// 派生クラスでオーバーライドして使う.
		/// </summary>
		public override void OnPushOsBackKey()
		{
			// Handling follows a fixed order. Open popups come first; the story reward popup
			// closes only when it allows closing. Then comes the tutorial, and only when neither
			// is showing does the key leave for Home. A tutorial that is open while _isTutorial is
			// false absorbs the key without closing.
			if (_backKeyFlag)
			{
				base.OnPushOsBackKey();

				// ポップアップが出ていたら閉じる.
				switch (_popupState)
				{
					case ePopupState.RewardPopup:
						_popup[(int)ePopupType.RewardPopup].Close();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
						return;
					case ePopupState.StoryRewardPopup:
						if (_storyRewardPopupClass.IsCanClose())
						{
							_storyRewardPopupClass.Close();
							SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
						}
						return;
					case ePopupState.EventLoginBonus:
						_popup[(int)ePopupType.EventLoginBonus].Close();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
						return;
					default:
						break;
				}

				// チュートリアルが出ていたら閉じる.
				if (_tutorialManager != null && _tutorialManager.IsOpen())
				{
					// チュートリアル表示中のみ有効にする
					if(_isTutorial)
					{
						_tutorialManager.Close();
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
						_isTutorial = false;
					}
					return;
				}

				// 何も出ていなければ閉じる.
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
				SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Home, false);
				_isChangingView = true;
			}
		}
	}
}
