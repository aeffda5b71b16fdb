/*
 * Runs the medley event top screen: it loads the player's event data, queues and loads the assets
 * it needs, fills the period, point, ranking, reward and story panels, and drives a chain of
 * popups that ends in a live, a rehearsal, a music video or another view. Start builds five
 * reusable popup shells from the _popupData table and then calls LoadMedley. On success,
 * CallbackSuccessLoadMedley queues asset bundles and calls StartLoad; FinishLoad loads UI atlases
 * and then calls LoadAsync, which fills the screen and picks the first popup to show. Button
 * callbacks record a step in _popupState and _isNextPopup and close the current shell.
 * OnCallbackPopupClose, which runs after every shell closes, reads those two fields to open the
 * next popup or change view. _isChangingView, _isTutorial, _isActiveStaminaPopup and the shells'
 * active state are checked by IsNotOpenPopup to block taps while something else is in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Stage
{
	public class MedleyTop : ViewBase
	{
		/// <summary>
		/// One row of the popup shell table: the base prefab to clone, the button layout, the
		/// height, and the names of methods on this class to bind to the buttons. Start binds these
		/// names through EventDelegate by name, so each name must match a method of MedleyTop
		/// exactly.
		/// </summary>
		private struct PopupData
		{
			public MedleyTop.ePopupBaseType _baseType;

			public Popup.eButtonType _buttonType;

			public int _height;

			public string _callbackFuncNameForButton1;

			public string _callbackFuncNameForButton2;

			public string _callbackFuncNameForButton3;

			public PopupData(MedleyTop.ePopupBaseType baseType, Popup.eButtonType buttonType, int height, string callbackFuncNameForButton1, string callbackFuncNameForButton2, string callbackFuncNameForButton3)
			{
				this._baseType = baseType;
				this._buttonType = buttonType;
				this._height = height;
				this._callbackFuncNameForButton1 = callbackFuncNameForButton1;
				this._callbackFuncNameForButton2 = callbackFuncNameForButton2;
				this._callbackFuncNameForButton3 = callbackFuncNameForButton3;
			}
		}

		/// <summary>
		/// Values 0 to 3 index _prefabPopup; Max equals POPUP_BASE_TYPE_NUM and the length of that
		/// array.
		/// </summary>
		public enum ePopupBaseType
		{
			None = -1,
			TitleL = 0,
			TitleS = 1,
			NoTitleL = 2,
			NoTitleS = 3,
			Max = 4
		}

		/// <summary>
		/// Tracks which popup is on screen. OnPopupClose, OnPushPopupOkButton, OnCallbackPopupClose
		/// and OnPushOsBackKey all branch on it. Its numbering differs from ePopupType:
		/// StoryRewardPopup has no slot in _popup, so its values must not be used as array indexes.
		/// </summary>
		public enum ePopupState
		{
			None = 0,
			RewardPopup = 1,
			DifficultySelect = 2,
			StartConfirm = 3,
			StoryRewardPopup = 4,
			EventLoginBonus = 5,
			RehersalSelect = 6
		}

		/// <summary>
		/// Index into both _popup and _popupData. Start also uses the name of each value as the
		/// shell's GameObject name. Max equals POPUP_NUM and the length of both arrays.
		/// </summary>
		public enum ePopupType
		{
			None = -1,
			RewardPopup = 0,
			DifficultySelect = 1,
			StartConfirm = 2,
			EventLoginBonus = 3,
			RehersalSelect = 4,
			Max = 5
		}

		/// <summary>
		/// SetTutorialFinish treats First, Second and All the same way and does nothing for None.
		/// </summary>
		public enum eTutorialState
		{
			None = 0,
			First = 1,
			Second = 2,
			All = 3
		}

		/// <summary>
		/// Indexed by ePopupBaseType. Start picks each shell's prefab through its row's _baseType,
		/// and CreateReleaseRewardPopup always uses index 3, which is NoTitleS.
		/// </summary>
		[SerializeField]
		private GameObject[] _prefabPopup = new GameObject[4];

		/// <summary>
		/// One shell per ePopupType, all filled in Start. IsNotOpenPopup calls IsActive on all five
		/// slots, so every slot must be set before any button handler runs.
		/// </summary>
		private readonly Popup[] _popup = new Popup[5];

		[SerializeField]
		private GameObject _difficultySelectPopup;

		[SerializeField]
		private GameObject _startConfirmPopup;

		[SerializeField]
		private GameObject _rehearsalSelectPopup;

		/// <summary>
		/// Content components placed inside the shells: difficulty select goes in slot 1, start
		/// confirm in slot 2 and rehearsal select in slot 4.
		/// </summary>
		private MedleyDifficultySelectPopup _difficultyPopupClass;

		private MedleyStartConfirmPopup _startConfirmPopupClass;

		private MedleyRehearsalSelectPopup _rehearsalPopupClass;

		[SerializeField]
		private GameObject _releaseRewardPopup;

		/// <summary>
		/// Story reward shell, kept apart from _popup. CreateReleaseRewardPopup builds a new one
		/// each time it is shown, and OnFinishClose destroys it and sets the field to null.
		/// </summary>
		private Popup _storyRewardPopupClass;

		private LiveResultReleasePopup _releaseRewardPopupClass;

		private MedleyTopRewardPopup _medleyRewardPopupScript;

		/// <summary>
		/// Local position of the story reward shell when it is created.
		/// FinishLoadReleaseRewardPopup restores it after the shell has been parked off screen
		/// during loading.
		/// </summary>
		private Vector3 _popupPos = Vector3.zero;

		/// <summary>
		/// Screen.width is read when the field is set. For a width of 1280 the shell is parked at x
		/// = 2560, outside the view.
		/// </summary>
		private Vector3 POPUP_SCREEN_OUT_POS = new Vector3((float)Screen.width * 2f, 0f, 0f);

		/// <summary>
		/// Set true when a confirm button means the next step should follow once the current shell
		/// has finished closing. Cancel and close paths set it false, so OnCallbackPopupClose then
		/// only resets _popupState.
		/// </summary>
		private bool _isNextPopup;

		/// <summary>
		/// Rows must stay in ePopupType order, because Start uses the row index both as the _popup
		/// slot and as the name. For example, row 1 (DifficultySelect) uses the TitleL base, decide
		/// and cancel buttons, height 485, OnPopupClose on the first button and OnPushPopupOkButton
		/// on the second.
		/// </summary>
		private readonly MedleyTop.PopupData[] _popupData = new MedleyTop.PopupData[]
		{
			new MedleyTop.PopupData(MedleyTop.ePopupBaseType.NoTitleS, Popup.eButtonType.OK, 340, "OnPopupClose", null, null),
			new MedleyTop.PopupData(MedleyTop.ePopupBaseType.TitleL, Popup.eButtonType.DECIDE_CANCEL, 485, "OnPopupClose", "OnPushPopupOkButton", null),
			new MedleyTop.PopupData(MedleyTop.ePopupBaseType.TitleS, Popup.eButtonType.DECIDE_CANCEL, 380, "OnPopupClose", "OnPushPopupOkButton", null),
			new MedleyTop.PopupData(MedleyTop.ePopupBaseType.NoTitleS, Popup.eButtonType.OK, 390, "OnPushCloseEventLoginPopup", null, null),
			new MedleyTop.PopupData(MedleyTop.ePopupBaseType.TitleL, Popup.eButtonType.REHEARSAL_CANCEL, 530, "OnPopupClose", "OnPushPopupOkButton", null)
		};

		/// <summary>
		/// Position of the release reward content when it is created. FinishLoadReleaseRewardPopup
		/// offsets it upward by the number of visible items.
		/// </summary>
		private Vector3 _releaseRewardPopupPosition = Vector3.zero;

		[SerializeField]
		private GameObject _prefabEventLoginBonusPopup;

		private EventLoginBonusPopup _eventLoginBonusPopupClass;

		/// <summary>
		/// Set by LoadAsync when a login bonus exists and there is no story reward to show.
		/// StartViewProcess then opens the login bonus popup instead of checking mission rewards
		/// right away.
		/// </summary>
		private bool _isReservedEventLoginBonus;

		/// <summary>
		/// Position given to shell slot 3, the login bonus popup, in CreateEventLoginBonusPopup.
		/// </summary>
		private Vector3 EVENT_LOGIN_BONUM_POPUP_POS = new Vector3(0f, 8f, 0f);

		/// <summary>
		/// Bundle names queued in CallbackSuccessLoadMedley. FinishLoadFadeIn passes them to
		/// RemoveAsset when the matching texture was loaded.
		/// </summary>
		private string _assetRewardName = string.Empty;

		private string _assetStoryName = string.Empty;

		/// <summary>
		/// Master string format for point values, filled with one number; _nonString is the
		/// placeholder shown where there is no value.
		/// </summary>
		private string _pointString = string.Empty;

		private string _nonString = string.Empty;

		/// <summary>
		/// Filled by FinishLoad and given to UnLoadUIAtlasList in FinishLoadFadeIn.
		/// </summary>
		private List<string> _atlasList = new List<string>();

		[SerializeField]
		private GameObject _periodFrame;

		[SerializeField]
		private GameObject _scoreFrame;

		[SerializeField]
		private GameObject _storyNextFrameObject;

		[SerializeField]
		private StageButton2D _rewardButton;

		[SerializeField]
		private StageButton2D _rankingButton;

		[SerializeField]
		private StageButton2D _helpButton;

		[SerializeField]
		private StageButton2D _liveButton;

		[SerializeField]
		private GameObject _storyAnnounceObject;

		[SerializeField]
		private UILabel _storyAnnounceLabel;

		[SerializeField]
		private UITexture _nextStoryTexture;

		[SerializeField]
		private UILabel _storyNumLabel;

		[SerializeField]
		private UILabel _storyTitleLabel;

		[SerializeField]
		private UILabel _nextStoryPointLabel;

		[SerializeField]
		private UISprite _newIcon;

		[SerializeField]
		private UILabel _totalPointLabel;

		[SerializeField]
		private UILabel _pointRankingLabel;

		[SerializeField]
		private UILabel _scoreRankingLabel;

		[SerializeField]
		private UILabel _nextRewardLabel;

		[SerializeField]
		private UILabel _periodLabel;

		[SerializeField]
		private StageButton2D _nextDetailButton;

		/// <summary>
		/// Taken from work data in CallbackSuccessLoadMedley. Most later methods read eventId,
		/// userEventPoint and the rank fields from it.
		/// </summary>
		private WorkMedleyUserData.MedleyUserData _medleyUserData;

		/// <summary>
		/// Next point reward above the player's current points, or null when GetNextPointReward
		/// returns none. In that case SetRewardInfo shows the placeholder.
		/// </summary>
		private MasterMedleyPointReward.MedleyPointReward _medleyPointReward;

		[SerializeField]
		private GameObject _tutorialManagerPrefab;

		[SerializeField]
		private GameObject _rewardPopup;

		/// <summary>
		/// Copied from _medleyPointReward so LoadRewardTexture can pick the icon path.
		/// </summary>
		private int _rewardType;

		private int _rewardId;

		/// <summary>
		/// Layout values passed to OpenWebView by OnClickHelpButton: the content height, then top,
		/// bottom, left and right margins.
		/// </summary>
		private const float INFO_HEIGHT = 550f;

		private const float INFO_MARGIN_TOP = 80f;

		private const float INFO_MARGIN_BOTTOM = 130f;

		private const float INFO_MARGIN_LEFT = 20f;

		private const float INFO_MARGIN_RIGHT = 20f;

		/// <summary>
		/// Resource path formats used by LoadRewardTexture. For example, item id 42 gives
		/// "Item/item_00042_s", and room item 7 gives "Room/Icon/000007/room_item_000007_s", with
		/// the id used twice.
		/// </summary>
		private const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";

		private const string ROOMITEM_ASSET_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_s";

		private const string MONEY_ICON_S_PATH = "Item/item_90001_s";

		private const string JEWEL_ICON_S_PATH = "Item/item_90021_s";

		private const string FRIEND_POINT_S_ICON_PATH = "Item/item_90011_s";

		private const string CARD_S_SIZE_PATH = "Card/{0:000000}/card/card_{0:000000}_s";

		/// <summary>
		/// Loaded by LoadRewardTexture and passed to the reward popup's Init in LoadAsync. When it
		/// is not null, FinishLoadFadeIn removes the reward bundle.
		/// </summary>
		private UnityEngine.Texture2D _nextRewardTexture;

		private TutorialTextureManager _tutorialManager;

		private const string EVENT_BGM_NAME = "bgm_event_typeC_1";

		/// <summary>
		/// True while the stamina heal sequence is open. IsNotOpenPopup reads it to block other
		/// popups, and CloseStaminaPopup clears it.
		/// </summary>
		private bool _isActiveStaminaPopup;

		[SerializeField]
		private ShopHealStaminaSequence _staminaHealClass;

		[SerializeField]
		private ShopBuyJewelSeqence _jewelBuyClass;

		/// <summary>
		/// The same path is loaded as a literal in SetMissionDataStatus for the mission badge
		/// animation.
		/// </summary>
		private const string FRIEND_BATCH_ANIM_FILE = "Anime/Common/pf_fl_cmn_new_00";

		private const string PRESENT_BATCH_ANIM_FILE = "Anime/Common/pf_fl_cmn_fukidashi_00";

		/// <summary>
		/// Sort offset given to the mission badge animation in SetMissionDataStatus.
		/// </summary>
		private const int ANIMATION_SORT_ORDER = 1100;

		private MelvefenPlayer _missionNewBatchAnim;

		/// <summary>
		/// Same value as the 0.3 second delay that the rule and download handlers wait before
		/// FinishOpen re-enables the back key.
		/// </summary>
		private const float WAIT_POPUP_BACK_KEY_TIME = 0.3f;

		/// <summary>
		/// Heights given to the stamina heal sequence's jewel popups in OnPushPopupOkButton.
		/// </summary>
		private const int USE_STAMINA_POPUP_HEIGHT = 476;

		private const int BUY_STAMINA_POPUP_HEIGHT = 516;

		/// <summary>
		/// Indices into MasterString for the EventMedley category. The code passes the same numbers
		/// as literals to GetText, so a change here alone does not change which text is shown.
		/// </summary>
		private const int MASTER_STRING_INDEX_LIVE_BUTTON = 32;

		private const int MASTER_STRING_INDEX_EVENT_OPEN = 30;

		private const int MASTER_STRING_INDEX_ITEM_NUM = 3;

		private const int MASTER_STRING_INDEX_EVENT_POINT = 34;

		private const int MASTER_STRING_INDEX_EVENT_DETAIL = 33;

		[SerializeField]
		private UILabel _periodTitleLabel;

		[SerializeField]
		private UILabel _liveLabel;

		[SerializeField]
		private UILabel _detailLabel;

		private const int MASTER_STRING_INDEX_COUNTING_TIME = 37;

		private const int MASTER_STRING_INDEX_OUT_OF_RANK = 38;

		private const int MASTER_STRING_INDEX_EVENT_RANK = 35;

		private const int MASTER_STRING_IDENX_HYPHEN = 39;

		private const int MASTER_STRING_PERIOD_TIME = 31;

		private const int MASTER_STRING_INDEX_EVENT_RESULT = 46;

		private const int MASTER_STRING_INDEX_STAMINA_NOT_ENOUGH_TITLE = 64;

		private const int MASTER_STRING_INDEX_STAMINA_NOT_ENOUGH = 65;

		/// <summary>
		/// Index 73 is read from the EventAtapon category, not EventMedley, in
		/// CallbackSuccessLoadMedley.
		/// </summary>
		private const int MASTER_STRING_INDEX_STORY_ANNOUCE = 73;

		private const int MASTER_STRING_INDEX_STR_PLAY_MV = 70;

		private const int MASTER_STRING_INDEX_STR_ATTENTION_MV = 71;

		[SerializeField]
		private StageButton2D _missionButton;

		private const int MISSION_BATCH_ANIME_X = 26;

		private const int MISSION_BATCH_ANIME_Y = 40;

		private const int MISSION_CLEAR_NUM_MAX = 99;

		private const string MISSION_NUM_TEXT_ANIME = "MOT_root/OBJ_dum_num_00/MOT_dum_num_00/TXT_txt_num00";

		/// <summary>
		/// Current popup step. The open callbacks and button handlers set it, and
		/// OnCallbackPopupClose, OnFinishClose and the login bonus close callback set it back to
		/// None.
		/// </summary>
		private MedleyTop.ePopupState _popupState;

		/// <summary>
		/// True while the rule tutorial is open. IsNotOpenPopup reads it to block input, and
		/// OnClosedTutorial or the back key clear it.
		/// </summary>
		private bool _isTutorial;

		/// <summary>
		/// Set once a view change has started. IsNotOpenPopup and OnClickHelpButton read it, and so
		/// do the start confirm and rehearsal branches of OnCallbackPopupClose, so a second tap
		/// cannot start a second change.
		/// </summary>
		private bool _isChangingView;

		private bool _isChangingLiveView;

		private MasterMedleyStoryDetail.MedleyStoryDetail _medleyPointStoryDetail;

		private WorkStoryData.StoryDetailData _storyDetailData;

		/// <summary>
		/// Passed to SetTutorialFinish by CheckOpenTutorial. FinishDownload raises it to All.
		/// </summary>
		private MedleyTop.eTutorialState _tutorialState = MedleyTop.eTutorialState.First;

		private const int POPUP_BASE_TYPE_NUM = 4;

		private const int POPUP_NUM = 5;

		/// <summary>
		/// Sort order and depth that Start applies to every shell, as the literals 11100 and 1120.
		/// </summary>
		private const int POPUP_SORT_ORDER = 11100;

		private const int POPUP_DEPTH = 1120;

		/// <summary>
		/// Used as literals in FinishLoadReleaseRewardPopup. With 3 visible items the shell height
		/// is 200 + 3 × 93 = 479, and the content moves up by 3 × 50 = 150.
		/// </summary>
		private const int RELEASE_REWARD_POPUP_BASE_HEIGHT = 200;

		private const int REWARD_ITEM_POS_HEIGHT = 50;

		private const int REWARD_ITEM_HEIGHT = 93;

		/// <summary>
		/// Coroutine run when the view object starts. It builds the shells, clears leftover live
		/// return data and disables the back key, then waits for LoadMedley. The back key stays off
		/// until StartViewProcess sets it again.
		/// </summary>
		private IEnumerator Start()
		{
			int idx = 0;
			while (idx < 5)
			{
				GameObject baseObj = null;
				// For idx 1 the row's base is TitleL, so prefab index 0 is cloned.
				baseObj = UnityEngine.Object.Instantiate<GameObject>(this._prefabPopup[(int)this._popupData[idx]._baseType]);
				Popup popup = baseObj.GetComponent<Popup>();
				popup.transform.SetParent(base.gameObject.transform);
				popup.transform.localScale = Vector3.one;
				popup.height = this._popupData[idx]._height;
				popup.buttonType = this._popupData[idx]._buttonType;
				popup.SetSortOrder(11100);
				popup.SetDepth(1120);
				this._popup[idx] = popup;
				// Names the shell after its slot; idx 1 becomes "DifficultySelect".
				this._popup[idx].name = ((MedleyTop.ePopupType)idx).ToString();
				if (this._popupData[idx]._callbackFuncNameForButton1 != null)
				{
					// Resolves the method by name on this instance. A null name leaves that button
					// without a callback, as for the OK-only rows.
					EventDelegate callback = new EventDelegate(this, this._popupData[idx]._callbackFuncNameForButton1);
					this._popup[idx].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback);
				}
				if (this._popupData[idx]._callbackFuncNameForButton2 != null)
				{
					EventDelegate callback = new EventDelegate(this, this._popupData[idx]._callbackFuncNameForButton2);
					this._popup[idx].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback);
				}
				// Every shell reports its close to OnCallbackPopupClose, which is where each popup
				// chain moves to its next step.
				this._popup[idx].SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(this.OnCallbackPopupClose));
				idx++;
			}
			SingletonMonoBehaviour<TempData>.instance.liveTemp.EventReturnDataClear();
			this._backKeyFlag = false;
			yield return base.StartCoroutine(this.LoadMedley());
			yield break;
		}

		private IEnumerator LoadMedley()
		{
			MedleyTopLoadTask task = new MedleyTopLoadTask();
			task.SetParameter();
			// Runs the load task. On success CallbackSuccessLoadMedley continues the loading
			// sequence; failures go to CallbackFail, and error codes go to CallbackError.
			yield return base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, new Action<NetworkTask.ResultCode>(this.CallbackSuccessLoadMedley), new Action<NetworkTask.ResultCode>(this.CallbackFail), new Action<int>(this.CallbackError)));
			yield break;
		}

		/// <summary>
		/// Reads the loaded event data, queues every asset bundle the screen needs through
		/// AddLoadResource, and ends with StartLoad. Anything that must be in memory for LoadAsync
		/// has to be queued before that final call.
		/// </summary>
		private void CallbackSuccessLoadMedley(NetworkTask.ResultCode result)
		{
			SceneManager sceneInstance = SingletonMonoBehaviour<SceneManager>.instance;
			WorkDataManager workDataInstance = SingletonMonoBehaviour<WorkDataManager>.instance;
			MasterDataManager masterDataInstance = SingletonMonoBehaviour<MasterDataManager>.instance;
			this._medleyUserData = workDataInstance.medleyUserData.medleyUserData;
			// Looks up the next reward using the player's current event points; null means there
			// is no further reward.
			this._medleyPointReward = masterDataInstance.masterMedleyPointReward.GetNextPointReward((int)this._medleyUserData.userEventPoint, true, 0);
			if (this._medleyPointReward != null)
			{
				this._rewardType = (ushort)this._medleyPointReward.rewardType;
				this._rewardId = (int)this._medleyPointReward.rewardId;
				GameDefine.eRewardType eRewardType = (GameDefine.eRewardType)this._rewardType;
				// Maps the reward type to the name of its icon bundle. For example, Item 42 gives
				// "item_00042_s.unity3d" and Card 100001 gives "card_100001_s.unity3d". A type not
				// listed leaves _assetRewardName unchanged, and that value is still queued.
				switch (eRewardType)
				{
				case GameDefine.eRewardType.Money:
					this._assetRewardName = "item_90001_s.unity3d";
					break;
				default:
					switch (eRewardType)
					{
					case GameDefine.eRewardType.FriendPoint:
						this._assetRewardName = "item_90011_s.unity3d";
						break;
					default:
						switch (eRewardType)
						{
						case GameDefine.eRewardType.ChargeJewel:
						case GameDefine.eRewardType.FreeJewel:
							this._assetRewardName = "item_90021_s.unity3d";
							break;
						default:
							switch (eRewardType)
							{
							case GameDefine.eRewardType.Item:
								this._assetRewardName = string.Format("item_{0:D5}_s.unity3d", this._rewardId);
								break;
							case GameDefine.eRewardType.Card:
								this._assetRewardName = string.Format("card_{0:000000}_s.unity3d", this._rewardId);
								break;
							default:
								if (eRewardType == GameDefine.eRewardType.RoomItem)
								{
									this._assetRewardName = string.Format("room_icon_{0:D6}.unity3d", this._rewardId);
								}
								break;
							case GameDefine.eRewardType.LiveData:
								// Live data rewards take their bundle path from StageUtil instead
								// of a local format.
								this._assetRewardName = StageUtil.GetRewardIconAssetBundlePath(10, this._rewardId, 0, false);
								break;
							}
							break;
						}
						break;
					}
					break;
				}
				sceneInstance.AddLoadResource(this._assetRewardName);
			}
			MasterEventData.EventData eventData = masterDataInstance.masterEventData.Get((int)this._medleyUserData.eventId);
			if (eventData != null)
			{
				// Background bundle for the event; bgId 7 gives "card_bg_000007.unity3d".
				// LoadAsync later sets the matching texture path.
				sceneInstance.AddLoadResource(string.Format("card_bg_{0:D6}.unity3d", eventData.bgId));
			}
			MasterMedleyData masterMedleyData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData;
			if (masterMedleyData.Get((int)this._medleyUserData.eventId) != null)
			{
				MasterMedleyData.MedleyData medleyData = masterMedleyData.Get((int)this._medleyUserData.eventId);
				MasterLiveData masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData;
				MasterLiveData.LiveData liveData = masterLiveData.dictionary[(int)medleyData.eventLiveId];
				// Song cue sheet for the event's medley live; musicDataId 12 gives
				// "l/song_0012.acb".
				sceneInstance.AddLoadResource(string.Format("l/song_{0:D4}.acb", liveData.musicDataId));
			}
			// Gets the released stories in this event's story category; the loop below picks which
			// one to preview.
			int eventStoryCategoryID = (int)workDataInstance.storyData.GetEventStoryCategoryID((int)this._medleyUserData.eventId);
			List<WorkStoryData.StoryDetailData> list = workDataInstance.storyData.GetReleasedEventStoryDataList(eventStoryCategoryID, true);
			// Hidden by default. It is shown only when the chosen preview story's status is OPEN,
			// not FINISH.
			this._newIcon.gameObject.SetActive(false);
			if (list != null)
			{
				this._storyDetailData = null;
				int previewStoryId = 0;
				int firstStoryId = 0;
				// Finds the highest-numbered story that is OPEN or FINISH (previewStoryId) and the lowest
				// story id in the list (firstStoryId). If nothing is open yet, the first story is used as
				// the preview. For example, ids 101 to 103 with only 101 finished give 101; if
				// none are open, firstStoryId gives 101.
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].id > previewStoryId && (list[i].status == StoryDefine.STATUS.OPEN || list[i].status == StoryDefine.STATUS.FINISH))
					{
						previewStoryId = list[i].id;
						this._storyDetailData = list[i];
					}
					if (firstStoryId == 0 || firstStoryId > list[i].id)
					{
						firstStoryId = list[i].id;
					}
				}
				if (this._storyDetailData != null && this._storyDetailData.status == StoryDefine.STATUS.OPEN)
				{
					this._newIcon.gameObject.SetActive(true);
				}
				if (previewStoryId == 0)
				{
					previewStoryId = firstStoryId;
				}
				// If master data has no medley story entry for the preview id,
				// _medleyPointStoryDetail stays null and the announcement branch below is used
				// instead.
				if (masterDataInstance.masterMedleyStoryDetail.dictionary.ContainsKey(previewStoryId))
				{
					this._medleyPointStoryDetail = masterDataInstance.masterMedleyStoryDetail.dictionary[previewStoryId];
				}
			}
			if (this._medleyPointStoryDetail != null)
			{
				MasterStoryDetail masterStoryDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
				MasterStoryDetail.StoryDetail storyDetail = masterStoryDetail.Get((int)this._medleyPointStoryDetail.id);
				if (storyDetail != null)
				{
					// Thumbnail bundle keyed by dialogId; dialogId 1234 gives
					// "story_thumbnail_0001234.unity3d".
					this._assetStoryName = string.Format("story_thumbnail_{0:D7}.unity3d", storyDetail.dialogId);
					sceneInstance.AddLoadResource(this._assetStoryName);
				}
				this._storyAnnounceObject.SetActive(false);
			}
			else
			{
				// With no story to preview, the thumbnail can no longer be tapped, the
				// announcement text is shown, the id 0 thumbnail is queued and the title labels
				// are hidden.
				StageButton2D component = this._nextStoryTexture.gameObject.GetComponent<StageButton2D>();
				component.isEnabled = false;
				this._storyAnnounceObject.SetActive(true);
				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
				this._storyAnnounceLabel.text = masterString.GetText(MasterString.eCategory.EventAtapon, 73);
				this._assetStoryName = string.Format("story_thumbnail_{0:D7}.unity3d", 0);
				sceneInstance.AddLoadResource(this._assetStoryName);
				this._storyTitleLabel.gameObject.SetActive(false);
				this._storyNumLabel.gameObject.SetActive(false);
			}
			// Creates the tutorial manager now and starts loading its textures, so OpenTutorial
			// and OnClickRuleButton find them ready later.
			this._tutorialManager = NGUITools.AddChild(base.gameObject, this._tutorialManagerPrefab).GetComponent<TutorialTextureManager>();
			this._tutorialManager.Create();
			this._tutorialManager.Init(TutorialTextureView.TutorialId.EventMedleyTop);
			this._tutorialManager.StartLoad(null, true);
			// Event BGM bundle, queued only for a positive event id; id 5 gives
			// "b/bgm_event_5.acb", which FinishLoad then plays by name.
			if ((int)this._medleyUserData.eventId > 0)
			{
				sceneInstance.AddLoadResource(string.Format("b/bgm_event_{0}.acb", this._medleyUserData.eventId));
			}
			// Both calls queue more bundles (the jacket and the login bonus assets), so they must
			// run before StartLoad.
			this.InitMVParam();
			this.InitLoginBonusPopup();
			sceneInstance.StartLoad();
		}

		private void CallbackError(int errorCode)
		{
		}

		/// <summary>
		/// Acts only on DayChanged, and only when this view is the one being loaded next: it ends
		/// the fade and deactivates this view. Other result codes do nothing here.
		/// </summary>
		private void CallbackFail(NetworkTask.ResultCode error)
		{
			if (error == NetworkTask.ResultCode.DayChanged)
			{
				SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
				if (sceneManager.GetNextViewId() == StageSceneDefine.eViewId.Medley_Top)
				{
					SingletonMonoBehaviour<SceneManager>.instance.FinishLoadFadeOut();
					base.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Adds five UI atlases to _atlasList and loads them. Once they are loaded, the callback
		/// deactivates and reactivates this object, which fires OnDisable and OnEnable through its
		/// hierarchy, and then calls LoadAsync.
		/// </summary>
		public override void FinishLoad()
		{
			this._atlasList.Add("Atlas/Caravan/CaravanCommon");
			this._atlasList.Add("Atlas/EventCommon/EventCommon");
			this._atlasList.Add("Atlas/Medley/MedleyCommon");
			this._atlasList.Add("Atlas/CardIconCommon/CardIconCommon");
			this._atlasList.Add("Atlas/Scene/LiveSelect/LiveSelect");
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(this._atlasList, delegate
			{
				this.gameObject.SetActive(false);
				this.gameObject.SetActive(true);
				this.LoadAsync();
			});
			// Stops the current BGM. For a positive event id it plays "bgm_event_{id}", the same
			// name as the cue sheet queued in CallbackSuccessLoadMedley.
			SingletonMonoBehaviour<AudioManager>.instance.StopBgm();
			if ((int)this._medleyUserData.eventId > 0)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromName(string.Format("bgm_event_{0}", this._medleyUserData.eventId), false);
			}
		}

		/// <summary>
		/// Fills the screen once assets and atlases are in memory, builds the popup contents,
		/// chooses what opens first and starts the fade out. It deactivates and reactivates this
		/// object before it begins.
		/// </summary>
		public void LoadAsync()
		{
			base.gameObject.SetActive(false);
			base.gameObject.SetActive(true);
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			MasterDataManager masterDataInstance = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterEventData.EventData eventData = masterDataInstance.masterEventData.Get((int)this._medleyUserData.eventId);
			if (eventData != null)
			{
				// The texture path for the event background; bgId 7 gives
				// "Card/000007/bg/bg_000007".
				string textureAssetPath = string.Format("Card/{0:D6}/bg/bg_{0:D6}", eventData.bgId);
				SingletonMonoBehaviour<SceneManager>.instance.SetBg(textureAssetPath);
			}
			this._periodTitleLabel.text = masterString.GetText(MasterString.eCategory.EventMedley, 30);
			this._liveLabel.text = masterString.GetText(MasterString.eCategory.EventMedley, 32);
			this._detailLabel.text = masterString.GetText(MasterString.eCategory.EventMedley, 33);
			NGUISurpport.SetTextFormat(this._liveLabel, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
			this._pointString = masterString.GetText(MasterString.eCategory.EventMedley, 34);
			this._nonString = masterString.GetText(MasterString.eCategory.EventMedley, 39);
			// The server's period value decides which panels and buttons are shown and enabled.
			EventDefine.eEventPeriodState eventPeriodType = (EventDefine.eEventPeriodState)(int)this._medleyUserData.eventPeriodType;
			switch (eventPeriodType)
			{
			// Before the event starts, the period and score frames and all four buttons are
			// hidden.
			case EventDefine.eEventPeriodState.Before_Start:
				this._periodFrame.SetActive(false);
				this._scoreFrame.SetActive(false);
				this._rewardButton.gameObject.SetActive(false);
				this._rankingButton.gameObject.SetActive(false);
				this._helpButton.gameObject.SetActive(false);
				this._liveButton.gameObject.SetActive(false);
				break;
			// During either half of the event, everything is shown and filled. SetRewardInfo also
			// loads _nextRewardTexture here, which Init of the reward popup uses below.
			case EventDefine.eEventPeriodState.First_Half:
			case EventDefine.eEventPeriodState.Second_Half:
				this.SetFrameActive();
				this._rewardButton.isEnabled = true;
				this._rankingButton.isEnabled = true;
				this._helpButton.isEnabled = true;
				this._totalPointLabel.text = string.Format(this._pointString, this._medleyUserData.userEventPoint);
				this.SetRankingInfo();
				this.SetRewardInfo();
				this.SetStoryInfo();
				break;
			// While results are being counted, live and ranking are disabled, both rank labels
			// show the counting text, and the next story and next reward show the placeholder.
			// SetStoryInfo runs first so the thumbnail loads, and its point label is then
			// overwritten.
			case EventDefine.eEventPeriodState.Counting_Time:
			{
				this.SetFrameActive();
				this._liveButton.isEnabled = false;
				this._rankingButton.isEnabled = false;
				this._totalPointLabel.text = string.Format(this._pointString, this._medleyUserData.userEventPoint);
				string text = masterString.GetText(MasterString.eCategory.EventMedley, 37);
				this._pointRankingLabel.text = text;
				this._scoreRankingLabel.text = text;
				this.SetStoryInfo();
				this._nextStoryPointLabel.text = this._nonString;
				this._nextDetailButton.isEnabled = false;
				this._nextStoryPointLabel.alignment = NGUIText.Alignment.Center;
				this._nextRewardLabel.text = this._nonString;
				this.SetTutorialFinish(MedleyTop.eTutorialState.All, true);
				break;
			}
			// In the result period, only the live button is disabled. Ranks are shown, the next
			// reward and next story show the placeholder, and the tutorial is marked as seen.
			case EventDefine.eEventPeriodState.Result:
				this.SetFrameActive();
				this._liveButton.isEnabled = false;
				this._totalPointLabel.text = string.Format(this._pointString, this._medleyUserData.userEventPoint);
				this.SetRankingInfo();
				this.SetStoryInfo();
				this._nextRewardLabel.text = this._nonString;
				this._nextDetailButton.isEnabled = false;
				this._nextStoryPointLabel.text = this._nonString;
				this._nextStoryPointLabel.alignment = NGUIText.Alignment.Center;
				this.SetTutorialFinish(MedleyTop.eTutorialState.All, true);
				break;
			}
			// Runs after SetFrameActive, which turns the story frame on. For events whose
			// storyFlag is false, the frame is turned off again.
			if (!SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData.Get((int)this._medleyUserData.eventId).storyFlag)
			{
				this._storyNextFrameObject.SetActive(false);
			}
			// The period format takes a start text and an end text as its two arguments.
			string periodFormat = masterString.GetText(MasterString.eCategory.EventMedley, 31);
			if (eventData != null)
			{
				WorkEventData.OpenEventInfo eventInfo = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo((int)this._medleyUserData.eventId);
				if (eventInfo != null)
				{
					string periodStartText = TimeUtil.ToUserTime(eventData.eventStart);
					string periodEndText = TimeUtil.ToUserTime(eventData.eventEnd);
					WorkEventData.EventPeriod period = eventInfo.period;
					// During Tally or Result, the title switches to the result text and the result
					// window's start and end times replace the event times.
					if (period == WorkEventData.EventPeriod.Tally || period == WorkEventData.EventPeriod.Result)
					{
						this._periodTitleLabel.text = masterString.GetText(MasterString.eCategory.EventMedley, 46);
						periodStartText = TimeUtil.ToUserTime(eventData.resultStart);
						periodEndText = TimeUtil.ToUserTime(eventData.resultEnd);
					}
					this._periodLabel.text = string.Format(periodFormat, periodStartText, periodEndText);
					this._periodLabel.gameObject.SetActive(true);
				}
				else
				{
					string eventStartText = TimeUtil.ToUserTime(eventData.eventStart);
					string eventEndText = TimeUtil.ToUserTime(eventData.eventEnd);
					this._periodLabel.text = string.Format(periodFormat, eventStartText, eventEndText);
					this._periodLabel.gameObject.SetActive(true);
				}
			}
			else
			{
				this._periodLabel.gameObject.SetActive(false);
			}
			// Clears the heal flag so that CloseStaminaPopup reacts only to a heal done from this
			// view.
			SingletonMonoBehaviour<TempData>.instance.liveTemp._checkHealStamina = false;
			this._isActiveStaminaPopup = false;
			this._staminaHealClass.Init();
			this._staminaHealClass.gameObject.SetActive(false);
			this.CreateDifficultySelectPopup();
			GameObject startConfirmPopupObject = UnityEngine.Object.Instantiate<GameObject>(this._startConfirmPopup);
			this._startConfirmPopupClass = startConfirmPopupObject.GetComponent<MedleyStartConfirmPopup>();
			this._startConfirmPopupClass.Init();
			// Places the start confirm content in shell slot 2 as child index 2; the reward
			// content goes into slot 0.
			this._popup[2].AddChild(2, startConfirmPopupObject, 0f, 0f);
			GameObject rewardPopupObject = UnityEngine.Object.Instantiate<GameObject>(this._rewardPopup);
			this._popup[0].AddChild(rewardPopupObject, 0f, 0f);
			this._medleyRewardPopupScript = rewardPopupObject.GetComponent<MedleyTopRewardPopup>();
			this._medleyRewardPopupScript.Init(this._nextRewardTexture);
			// Chooses what opens first. A pending story reward wins, and its close chain opens the
			// login bonus through OnFinishClose. Otherwise, a login bonus is saved for
			// StartViewProcess. If there is neither, the tutorial check runs now.
			int storyPresentCount = (int)SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount;
			if (storyPresentCount > 0)
			{
				this.OpenReleaseRewardPopup();
			}
			else if (SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.isExistBonus())
			{
				this._isReservedEventLoginBonus = true;
			}
			else
			{
				this.CheckOpenTutorial();
			}
			// The mission button and its badge are set up only when the event has a limited
			// mission; otherwise the button is hidden.
			if (SingletonMonoBehaviour<MasterDataManager>.instance.masterLimitedMission.CheckExistLimitMission((int)this._medleyUserData.eventId))
			{
				this.SetMissionDataStatus();
			}
			else
			{
				this.AdjustLayout();
			}
			this.LoadEventLoginBonusTexture();
			SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
		}

		private void AdjustLayout()
		{
			this._missionButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// Puts a "new" badge animation on the mission button. The badge is shown when any of the
		/// daily, weekly, normal or limited mission flags is set.
		/// </summary>
		private void SetMissionDataStatus()
		{
			LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
			WorkDataManager workData = SingletonMonoBehaviour<WorkDataManager>.instance;
			GameObject gameObject = UnityEngine.Object.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Anime/Common/pf_fl_cmn_new_00", true, false)) as GameObject;
			this._missionNewBatchAnim = gameObject.AddComponent<MelvefenPlayer>();
			this._missionNewBatchAnim.sortOffset = 1100;
			this._missionNewBatchAnim.transform.SetParent(this._missionButton.gameObject.transform);
			this._missionNewBatchAnim.transform.localScale = Vector3.one;
			// Offsets the badge 22 by 32 units from the button's local origin.
			this._missionNewBatchAnim.transform.localPosition = Vector3.zero + new Vector3(22f, 32f, 0f);
			bool isNewDaily = localData.missionLocalUserData.isNewDailyFlag();
			bool isNewWeekly = localData.missionLocalUserData.isNewWeeklyFlag();
			bool isNewNormal = workData.missionData.IsNewNormalMission();
			bool isNewLimited = workData.missionData.IsNewLimitedMission();
			if (isNewDaily || isNewWeekly || isNewNormal || isNewLimited)
			{
				this._missionNewBatchAnim.gameObject.SetActive(true);
			}
			else
			{
				this._missionNewBatchAnim.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Builds the difficulty select content into shell slot 1 and gives it a reference to that
		/// shell. It fills the jacket, attribute icon and title from the event's medley live. If
		/// the medley entry or its live data is missing, those fields are left unset.
		/// </summary>
		private void CreateDifficultySelectPopup()
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._difficultySelectPopup);
			this._difficultyPopupClass = gameObject.GetComponent<MedleyDifficultySelectPopup>();
			this._difficultyPopupClass.Init();
			this._difficultyPopupClass.popup = this._popup[1];
			this._popup[1].AddChild(1, gameObject, 0f, 0f);
			MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterMedleyData.MedleyData medleyData = instance.masterMedleyData.Get((int)this._medleyUserData.eventId);
			MasterLiveData.LiveData liveData = null;
			if (medleyData != null)
			{
				liveData = instance.masterLiveData.dictionary[(int)medleyData.eventLiveId];
			}
			if (liveData != null)
			{
				this._difficultyPopupClass.InitRehearsal();
				this._difficultyPopupClass.SetJacket((int)liveData.jacketId);
				this._difficultyPopupClass.SetAttributeIcon(liveData.type);
				MasterMusicData.MusicData musicData = instance.masterMusicData.Get(liveData.musicDataId);
				if (musicData != null)
				{
					this._difficultyPopupClass.SetTitle(musicData.name);
				}
			}
		}

		/// <summary>
		/// Created lazily on the first rehearsal choice and reused after that; later calls return
		/// at once. The content goes into shell slot 4 and gets the live's difficulty levels.
		/// </summary>
		private void CreateRehearsalSelectPopup()
		{
			if (this._rehearsalPopupClass != null)
			{
				return;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._rehearsalSelectPopup);
			this._rehearsalPopupClass = gameObject.GetComponent<MedleyRehearsalSelectPopup>();
			this._rehearsalPopupClass.Init();
			this._popup[4].AddChild(4, gameObject, 0f, 0f);
			MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterMedleyData.MedleyData medleyData = instance.masterMedleyData.Get((int)this._medleyUserData.eventId);
			MasterLiveData.LiveData liveData = null;
			if (medleyData != null)
			{
				liveData = instance.masterLiveData.dictionary[(int)medleyData.eventLiveId];
			}
			if (liveData != null)
			{
				this._rehearsalPopupClass.SetMusicLevel(liveData);
			}
		}

		/// <summary>
		/// Does nothing when there is no pending login bonus. Otherwise it builds the popup and
		/// queues its assets, which is why CallbackSuccessLoadMedley calls it before StartLoad.
		/// </summary>
		private void InitLoginBonusPopup()
		{
			if (!SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.isExistBonus())
			{
				return;
			}
			this.CreateEventLoginBonusPopup();
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResources(this._eventLoginBonusPopupClass.bonusAssetPathList);
		}

		private void CreateEventLoginBonusPopup()
		{
			GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._prefabEventLoginBonusPopup);
			this._eventLoginBonusPopupClass = gameObject.GetComponent<EventLoginBonusPopup>();
			Popup popup = this._popup[3];
			popup.SetPosition(this.EVENT_LOGIN_BONUM_POPUP_POS);
			popup.AddChild(3, gameObject, 0f, 0f);
			// When the shell opens, it becomes the current popup state and plays the level up
			// sound.
			popup.SetCallbackFuncAfterOpningPopup(delegate
			{
				this._popupState = MedleyTop.ePopupState.EventLoginBonus;
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Lv_Up, false);
			});
			// When it closes, the tutorial check runs, then the mission reward check, and then the
			// state is reset.
			popup.SetCallbackFuncAfterClosingPopup(delegate
			{
				this.CheckOpenTutorial();
				this.CheckMissionReward(new Action(this.OnCloseMissionPopup));
				this._popupState = MedleyTop.ePopupState.None;
			});
			this._eventLoginBonusPopupClass.Init();
		}

		public void OnCloseMissionPopup()
		{
			SingletonMonoBehaviour<SceneManager>.instance.CheckRankSSSInfoOpen(null);
		}

		/// <summary>
		/// Does nothing when no login bonus popup was built.
		/// </summary>
		private void LoadEventLoginBonusTexture()
		{
			if (this._eventLoginBonusPopupClass == null)
			{
				return;
			}
			this._eventLoginBonusPopupClass.LoadTexture();
		}

		/// <summary>
		/// Opens shell slot 3 only when a bonus is still pending, then clears the bonus data so the
		/// same bonus is not shown again.
		/// </summary>
		public void OpenEventLoginPopup()
		{
			if (!SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.isExistBonus())
			{
				return;
			}
			if (this._popup == null || this._popup[3] == null)
			{
				return;
			}
			this._popup[3].Open();
			SingletonMonoBehaviour<TempData>.instance.eventLoginBonusData.Clear();
		}

		private void OnPushCloseEventLoginPopup()
		{
			this._isNextPopup = false;
			this._popup[3].Close();
		}

		/// <summary>
		/// Close callback of the story reward shell, also called directly when there is nothing to
		/// show. It resets the state, destroys the shell's Popup component after a 0.1 second
		/// timer, and continues the chain to the login bonus.
		/// </summary>
		public void OnFinishClose()
		{
			this._popupState = MedleyTop.ePopupState.None;
			NGUISurpport.Timer(this, 0.1f, delegate
			{
				UnityEngine.Object.Destroy(this._storyRewardPopupClass);
				this._storyRewardPopupClass = null;
			});
			this.OpenEventLoginPopup();
		}

		private void OnPushCloseButton()
		{
			this._storyRewardPopupClass.Close();
		}

		/// <summary>
		/// Builds a new story reward shell from the NoTitleS base. The shell is kept off screen
		/// with its mask off until its content has loaded. It fills the release reward content from
		/// the story that was just read and adds the count of rewards to the present count.
		/// </summary>
		public void CreateReleaseRewardPopup()
		{
			GameObject storyRewardPopupObject = UnityEngine.Object.Instantiate<GameObject>(this._prefabPopup[3]);
			storyRewardPopupObject.transform.SetParent(base.gameObject.transform);
			storyRewardPopupObject.transform.localScale = Vector3.one;
			this._storyRewardPopupClass = storyRewardPopupObject.GetComponent<Popup>();
			this._popupPos = storyRewardPopupObject.transform.localPosition;
			this._storyRewardPopupClass.SetMaskActive(false);
			this._storyRewardPopupClass.SetPosition(this.POPUP_SCREEN_OUT_POS);
			this._storyRewardPopupClass.gameObject.SetActive(true);
			EventDelegate callback = new EventDelegate(this, "OnPushCloseButton");
			this._storyRewardPopupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback);
			this._storyRewardPopupClass.SetCallbackFuncAfterClosingPopup(new Popup.CallbackFuncWithoutParams(this.OnFinishClose));
			GameObject releaseRewardPopupObject = UnityEngine.Object.Instantiate<GameObject>(this._releaseRewardPopup);
			this._releaseRewardPopupClass = releaseRewardPopupObject.GetComponent<LiveResultReleasePopup>();
			this._releaseRewardPopupClass.Init();
			this._releaseRewardPopupClass.SetBaseHeight(50);
			this._releaseRewardPopupPosition = releaseRewardPopupObject.transform.localPosition;
			this._releaseRewardPopupClass.SetTitleText(StoryStaticText.GetStaticString(StaticText.TextId.Story0054));
			WorkStoryData workStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
			// The story is found by the storyDetailId saved in temp data; dictionaryDetail is
			// indexed directly with that id.
			WorkStoryData.StoryDetailData storyDetailData = workStoryData.dictionaryDetail[(int)SingletonMonoBehaviour<TempData>.instance.storyTemp.storyDetailId];
			int storyPresentCount = (int)SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount;
			if (storyPresentCount != 0)
			{
				WorkPresentData presentData = SingletonMonoBehaviour<WorkDataManager>.instance.presentData;
				// Resetting presentCount to 0 means the rewards are counted and shown only once.
				// LoadAsync checks this count to decide whether to open this popup.
				SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount = 0;
				MasterStoryDetail.StoryRewardData[] rewardData = storyDetailData.data.rewardData;
				int rewardDataLength = rewardData.Length;
				int presentRewardCount = 0;
				for (int i = 0; i < rewardDataLength; i++)
				{
					int type = (int)rewardData[i].Type;
					// Only entries with a non-zero type are shown and counted. For types [1, 0,
					// 3], two entries are added and AddPresentNumber(2) is called.
					if (type != 0)
					{
						this._releaseRewardPopupClass.AddData((int)rewardData[i].Type, (int)rewardData[i].Value, (int)rewardData[i].Id, null);
						presentRewardCount++;
					}
				}
				if (presentRewardCount > 0)
				{
					presentData.AddPresentNumber(presentRewardCount);
				}
			}
			// When the content has finished loading its data, FinishLoadReleaseRewardPopup sizes
			// and opens the shell.
			this._releaseRewardPopupClass._finishLoad = new LiveResultReleasePopup.OnEventCallback(delegate()
			{
				this.FinishLoadReleaseRewardPopup();
			});
			// Child index 2 matches the SetActiveChild(2, true) call in OpenReleaseRewardPopup.
			this._storyRewardPopupClass.AddChild(2, releaseRewardPopupObject, 0f, 0f);
		}

		/// <summary>
		/// Sizes the shell and content by the number of visible items, then brings the shell back
		/// from off screen and opens it. For example, 2 items give a height of 200 + 186 = 386, and
		/// the content moves up by 100.
		/// </summary>
		private void FinishLoadReleaseRewardPopup()
		{
			this._storyRewardPopupClass.buttonType = Popup.eButtonType.CLOSE;
			this._storyRewardPopupClass.height = 200 + this._releaseRewardPopupClass.GetVisibleItemNum() * 93;
			Vector3 vector = this._releaseRewardPopupPosition;
			float num = this._releaseRewardPopupClass.GetVisibleItemNum() * 50;
			vector.y += num;
			this._releaseRewardPopupClass.transform.localPosition = vector;
			this._releaseRewardPopupClass.gameObject.SetActive(false);
			this._releaseRewardPopupClass.gameObject.SetActive(true);
			this._storyRewardPopupClass.SetCallbackFuncAfterOpningPopup(delegate
			{
				this._popupState = MedleyTop.ePopupState.StoryRewardPopup;
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Lv_Up, false);
			});
			// Mask and position are restored only now, so the shell stays invisible until its size
			// is final.
			this._storyRewardPopupClass.SetMaskActive(true);
			this._storyRewardPopupClass.SetPosition(this._popupPos);
			this._storyRewardPopupClass.Open();
		}

		/// <summary>
		/// If no item is visible, this goes straight to OnFinishClose so the login bonus chain
		/// still runs. Otherwise LoadData starts loading, and opening follows in the finish-load
		/// callback.
		/// </summary>
		public void OpenReleaseRewardPopup()
		{
			this.CreateReleaseRewardPopup();
			this._storyRewardPopupClass.SetActiveALLChildren(false);
			this._storyRewardPopupClass.SetActiveChild(2, true);
			if (this._releaseRewardPopupClass.GetVisibleItemNum() == 0)
			{
				this.OnFinishClose();
				return;
			}
			this._releaseRewardPopupClass.LoadData();
		}

		/// <summary>
		/// False when the shell was never made or has already been destroyed.
		/// </summary>
		public bool IsOpenStoryRewardPopup()
		{
			return !(this._storyRewardPopupClass == null) && this._storyRewardPopupClass.IsActive();
		}

		/// <summary>
		/// Records the event as having its tutorial finished and saves local data. The flag
		/// argument is not read, and None changes nothing.
		/// </summary>
		private void SetTutorialFinish(MedleyTop.eTutorialState tutorialState, bool flag)
		{
			switch (tutorialState)
			{
			case MedleyTop.eTutorialState.First:
			case MedleyTop.eTutorialState.Second:
			case MedleyTop.eTutorialState.All:
				SingletonMonoBehaviour<LocalData>.instance.medleyLocalUserData.SetEventTutorialFinish((int)this._medleyUserData.eventId);
				SingletonMonoBehaviour<LocalData>.instance.medleyLocalUserData.Save();
				break;
			}
		}

		public void OnclickMissionButton()
		{
			SingletonMonoBehaviour<TempData>.instance.missionTempData.tab = MissionDefine.eMissionTabType.LIMITED;
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Mission, false);
		}

		/// <summary>
		/// Opens the tutorial only if local data says it was not yet shown for this event. It marks
		/// the tutorial finished at the same moment, so it opens once per event.
		/// </summary>
		private void CheckOpenTutorial()
		{
			if (this._medleyUserData == null)
			{
				return;
			}
			if (!SingletonMonoBehaviour<LocalData>.instance.medleyLocalUserData.IsMedleyTutorial((int)this._medleyUserData.eventId))
			{
				this.OpenTutorial();
				this.SetTutorialFinish(this._tutorialState, true);
			}
		}

		/// <summary>
		/// Maps the reward type to a resource path, in the same order of cases as the bundle name
		/// mapping, and loads the icon texture into _nextRewardTexture. For example, Card 100001
		/// gives "Card/100001/card/card_100001_s".
		/// </summary>
		private void LoadRewardTexture()
		{
			string text = string.Empty;
			if (this._medleyPointReward != null)
			{
				GameDefine.eRewardType eRewardType = (GameDefine.eRewardType)this._rewardType;
				switch (eRewardType)
				{
				case GameDefine.eRewardType.Money:
					text = "Item/item_90001_s";
					break;
				default:
					switch (eRewardType)
					{
					case GameDefine.eRewardType.FriendPoint:
						text = "Item/item_90011_s";
						break;
					default:
						switch (eRewardType)
						{
						case GameDefine.eRewardType.ChargeJewel:
						case GameDefine.eRewardType.FreeJewel:
							text = "Item/item_90021_s";
							break;
						default:
							switch (eRewardType)
							{
							case GameDefine.eRewardType.Item:
								text = string.Format("Item/item_{0:00000}_s", this._rewardId);
								break;
							case GameDefine.eRewardType.Card:
								text = string.Format("Card/{0:000000}/card/card_{0:000000}_s", this._rewardId);
								break;
							default:
								if (eRewardType == GameDefine.eRewardType.RoomItem)
								{
									text = string.Format("Room/Icon/{0:D6}/room_item_{0:D6}_s", this._rewardId);
								}
								break;
							case GameDefine.eRewardType.LiveData:
								// Live data rewards take their texture path from StageUtil.
								text = StageUtil.GetRewardIconTexturePath(this._rewardType, this._rewardId, 0, false);
								break;
							}
							break;
						}
						break;
					}
					break;
				}
				this._nextRewardTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<UnityEngine.Texture2D>(text, true, false);
			}
		}

		/// <summary>
		/// Clears the thumbnail first, so it stays empty if the story detail is not found. dialogId
		/// 1234 loads "Story/Thumbnail/thumbnail_0001234"; with no preview story, thumbnail id 0 is
		/// loaded.
		/// </summary>
		private void LoadStoryTexture()
		{
			this._nextStoryTexture.mainTexture = null;
			if (this._medleyPointStoryDetail != null)
			{
				MasterStoryDetail masterStoryDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail;
				MasterStoryDetail.StoryDetail storyDetail = masterStoryDetail.Get((int)this._medleyPointStoryDetail.id);
				if (storyDetail != null)
				{
					this._nextStoryTexture.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<UnityEngine.Texture2D>(string.Format("Story/Thumbnail/thumbnail_{0:0000000}", storyDetail.dialogId), true, false);
				}
			}
			else
			{
				this._nextStoryTexture.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<UnityEngine.Texture2D>(string.Format("Story/Thumbnail/thumbnail_{0:0000000}", 0), true, false);
			}
		}

		/// <summary>
		/// Enables the back key and plays the header animation. A saved login bonus opens now, and
		/// its close callback runs the mission reward check; otherwise the check runs right away.
		/// </summary>
		public override void StartViewProcess()
		{
			this._backKeyFlag = true;
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();
			if (this._isReservedEventLoginBonus)
			{
				this.OpenEventLoginPopup();
				return;
			}
			this.CheckMissionReward(new Action(this.OnCloseMissionPopup));
		}

		/// <summary>
		/// Marks a view change as started so input handlers ignore later taps during the exit.
		/// </summary>
		public override void PrepareEndView()
		{
			this._isChangingView = true;
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();
			base.PrepareEndView();
		}

		/// <summary>
		/// Started by its name as a string from OnCallbackPopupClose, so renaming it breaks the
		/// start confirm path. On success the live select view opens.
		/// </summary>
		private IEnumerator MedleyLiveLotConnect()
		{
			MedleyLiveLotTask task = new MedleyLiveLotTask();
			task.SetParameter(false, false);
			yield return base.StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, new Action<NetworkTask.ResultCode>(this.OnEndConnect), new Action<NetworkTask.ResultCode>(this.ConnectError), new Action<int>(this.CallbackConnectError)));
			yield break;
		}

		private void OnEndConnect(NetworkTask.ResultCode error)
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Medley_Live_Select, false);
		}

		private void ConnectError(NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// Only error code 2051 is handled: it opens an error popup whose button resets the app
		/// through SoftwareReset.
		/// </summary>
		private void CallbackConnectError(int error)
		{
			int num = error;
			if (num == 2051)
			{
				SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0008), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0012), Popup.eButtonType.TITLE, null, delegate
				{
					Cute.ISoftwareReset.SoftwareReset();
				}, true);
			}
		}

		/// <summary>
		/// Releases the atlases loaded in FinishLoad and the reward and story bundles. Each bundle
		/// is removed only when its texture was actually loaded.
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(this._atlasList);
			if (this._nextRewardTexture != null)
			{
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset(this._assetRewardName);
			}
			if (this._nextStoryTexture.mainTexture != null)
			{
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset(this._assetStoryName);
			}
			base.FinishLoadFadeIn();
		}

		private void CallBackAfterClosingInfoPopup()
		{
		}

		/// <summary>
		/// Points still needed = needPoint − userEventPoint. For 5000 needed and 3200 held, the
		/// label shows 1800 in the point format. With no next reward, the placeholder is shown.
		/// </summary>
		private void SetRewardInfo()
		{
			if (this._medleyPointReward != null)
			{
				int num = (int)this._medleyPointReward.needPoint - (int)this._medleyUserData.userEventPoint;
				this._nextRewardLabel.text = string.Format(this._pointString, num);
				this.LoadRewardTexture();
			}
			else
			{
				this._nextRewardLabel.text = this._nonString;
			}
		}

		/// <summary>
		/// A rank of 0 or less means no rank and shows the placeholder. A positive rank is written
		/// into the rank format; point rank and score rank are handled separately.
		/// </summary>
		private void SetRankingInfo()
		{
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			string text = masterString.GetText(MasterString.eCategory.EventMedley, 35);
			if ((int)this._medleyUserData.pointRank > 0)
			{
				this._pointRankingLabel.text = string.Format(text, this._medleyUserData.pointRank);
			}
			else
			{
				this._pointRankingLabel.text = this._nonString;
			}
			if ((int)this._medleyUserData.scoreRank > 0)
			{
				this._scoreRankingLabel.text = string.Format(text, this._medleyUserData.scoreRank);
			}
			else
			{
				this._scoreRankingLabel.text = this._nonString;
			}
		}

		/// <summary>
		/// Computes the points still needed for the next story from GetNextPointStory. The title,
		/// number and thumbnail come from the preview story chosen in CallbackSuccessLoadMedley,
		/// not from that next story. If no next story is found, the labels are left as they are.
		/// </summary>
		private void SetStoryInfo()
		{
			if (this._medleyPointStoryDetail != null)
			{
				MasterDataManager masterDataInstance = SingletonMonoBehaviour<MasterDataManager>.instance;
				MasterStoryDetail masterStoryDetail = masterDataInstance.masterStoryDetail;
				MasterMedleyStoryDetail.MedleyStoryDetail nextPointStory = masterDataInstance.masterMedleyStoryDetail.GetNextPointStory((int)this._medleyUserData.userEventPoint, (int)this._medleyUserData.eventId);
				if (nextPointStory != null)
				{
					int num = (int)nextPointStory.openEventPoint - (int)this._medleyUserData.userEventPoint;
					// A negative remainder shows the centered placeholder. For example, 2000
					// needed and 2500 held gives −500.
					if (num < 0)
					{
						this._nextStoryPointLabel.text = this._nonString;
						this._nextStoryPointLabel.alignment = NGUIText.Alignment.Center;
					}
					else
					{
						this._nextStoryPointLabel.text = string.Format(this._pointString, num);
					}
					MasterStoryDetail.StoryDetail storyDetail = masterStoryDetail.Get((int)this._medleyPointStoryDetail.id);
					if (storyDetail != null)
					{
						this._storyNumLabel.gameObject.SetActive(true);
						this._storyTitleLabel.gameObject.SetActive(true);
						this._storyNumLabel.text = storyDetail.title;
						this._storyTitleLabel.text = storyDetail.subTitle;
						this.LoadStoryTexture();
					}
					else
					{
						this._storyNumLabel.gameObject.SetActive(false);
						this._storyTitleLabel.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				this.LoadStoryTexture();
				this._nextStoryPointLabel.text = this._nonString;
			}
		}

		/// <summary>
		/// Finishes the tutorial load, opens it, and sets _isTutorial so IsNotOpenPopup blocks
		/// other popups until OnClosedTutorial runs.
		/// </summary>
		private void OpenTutorial()
		{
			if (this._tutorialManager == null)
			{
				return;
			}
			this._tutorialManager.FinishLoad();
			this._tutorialManager.Open(new Action(this.OnClosedTutorial), null, null);
			this._isTutorial = true;
		}

		private void OnClosedTutorial()
		{
			this._isTutorial = false;
		}

		/// <summary>
		/// Opens the difficulty select shell after resetting its choice. The tap is ignored while
		/// any block in IsNotOpenPopup holds. CloseStaminaPopup also calls this to reopen the popup
		/// after a heal.
		/// </summary>
		public void OnClickLiveButton()
		{
			if (this.IsNotOpenPopup())
			{
				return;
			}
			this._isNextPopup = false;
			this._popupState = MedleyTop.ePopupState.DifficultySelect;
			this._difficultyPopupClass.ResetDifficulty();
			this._popup[1].Open();
		}

		/// <summary>
		/// Opens the tutorial on demand and finishes its load first if needed. The back key is
		/// ignored for 0.3 seconds, until FinishOpen sets it again.
		/// </summary>
		public void OnClickRuleButton()
		{
			this._backKeyFlag = false;
			if (!this._tutorialManager.IsLoadEnd())
			{
				this._tutorialManager.FinishLoad();
			}
			this._tutorialManager.Open(new Action(this.OnClosedTutorial), null, null);
			this._isTutorial = true;
			NGUISurpport.Timer(this, 0.3f, new Action(this.FinishOpen));
		}

		private void FinishOpen()
		{
			this._backKeyFlag = true;
		}

		/// <summary>
		/// Same as OnClickRuleButton, but it always finishes the load and raises _tutorialState to
		/// All.
		/// </summary>
		private void FinishDownload()
		{
			this._tutorialManager.FinishLoad();
			this._tutorialManager.Open(new Action(this.OnClosedTutorial), null, null);
			this._isTutorial = true;
			this._tutorialState = MedleyTop.eTutorialState.All;
			NGUISurpport.Timer(this, 0.3f, new Action(this.FinishOpen));
		}

		/// <summary>
		/// Music video play is enabled when the live's Master or MasterPlus difficulty has been
		/// cleared at least once. It also queues the jacket bundle; jacketId 12 gives
		/// "jacket_0012.unity3d". With no medley entry, MV is disabled and no jacket is queued.
		/// </summary>
		private void InitMVParam()
		{
			MasterDataManager masterDataInstance = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterMedleyData.MedleyData medleyData = masterDataInstance.masterMedleyData.Get((int)this._medleyUserData.eventId);
			if (medleyData == null)
			{
				this._medleyUserData.mvEnable = false;
				return;
			}
			MasterLiveData.LiveData liveData = masterDataInstance.masterLiveData.dictionary[(int)medleyData.eventLiveId];
			int masterDetailId = (int)liveData.GetDifficulty(LiveDefine.eLiveDifficulty.Master);
			int masterPlusDetailId = (int)liveData.GetDifficulty(LiveDefine.eLiveDifficulty.MasterPlus);
			WorkLiveDetailData workLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData;
			WorkLiveDetailData.LiveDetailData masterDetailData = workLiveDetailData.dicitionary[(int)masterDataInstance.masterLiveDetail.dictionary[masterDetailId].id];
			WorkLiveDetailData.LiveDetailData masterPlusDetailData = workLiveDetailData.dicitionary[(int)masterDataInstance.masterLiveDetail.dictionary[masterPlusDetailId].id];
			if ((int)masterDetailData.clearNumber > 0 || (int)masterPlusDetailData.clearNumber > 0)
			{
				this._medleyUserData.mvEnable = true;
			}
			else
			{
				this._medleyUserData.mvEnable = false;
			}
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(string.Format("jacket_{0:D4}.unity3d", liveData.jacketId));
		}

		/// <summary>
		/// Saves the current play mode, live and detail into the preSelect fields. It then switches
		/// to music video mode at Debut difficulty on the event live, sets this view as the return
		/// target and moves to party select.
		/// </summary>
		private void DecideEncoreMV()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			liveTemp._preSelectPlayMode = liveTemp._playMode;
			liveTemp._preSelectLiveId = liveTemp._liveId;
			liveTemp._preSelectLiveDetailId = liveTemp._liveDetailId;
			liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.musicvideo;
			liveTemp._isCameFromEvent = true;
			liveTemp._returnView = StageSceneDefine.eViewId.Medley_Top;
			MasterDataManager instance = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterMedleyData.MedleyData medleyData = instance.masterMedleyData.Get((int)this._medleyUserData.eventId);
			MasterLiveData.LiveData liveData = instance.masterLiveData.dictionary[(int)medleyData.eventLiveId];
			int id = (int)liveData.GetDifficulty(LiveDefine.eLiveDifficulty.Debut);
			liveTemp._liveId = medleyData.eventLiveId;
			liveTemp._liveDetailId = instance.masterLiveDetail.dictionary[id].id;
			liveTemp._selectDifficulty = LiveDefine.eLiveDifficulty.Debut;
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select_Party_Select, false);
		}

		public void OnClickHelpButton()
		{
			if (this._isChangingView)
			{
				return;
			}
			string webViewURL = StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.EVENT_HELP);
			// The help URL format gets the event id as its only argument.
			string url = string.Format(webViewURL, this._medleyUserData.eventId);
			SingletonMonoBehaviour<SceneManager>.instance.OpenWebView(url, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Help0001), 550f, 80f, 130f, 20f, 20f, null, 0f, 0f);
		}

		public void OnClickRankingButton()
		{
			if (this.IsNotOpenPopup())
			{
				return;
			}
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Medley_Ranking, false);
			// The flag is set after ChangeView, so IsNotOpenPopup blocks any further taps.
			this._isChangingView = true;
		}

		public void OnClickRewardListButton()
		{
			if (this.IsNotOpenPopup())
			{
				return;
			}
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Medley_Reward, false);
			this._isChangingView = true;
		}

		/// <summary>
		/// Disables the back key until the open callback FinishOpen runs, opens shell slot 0, and
		/// then fills it with the next reward and the current points.
		/// </summary>
		public void OnClickRewardButton()
		{
			if (this.IsNotOpenPopup())
			{
				return;
			}
			this._backKeyFlag = false;
			WorkMedleyUserData.MedleyUserData medleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
			this._popup[0].SetCallbackFuncAfterOpningPopup(new Popup.CallbackFuncWithoutParams(this.FinishOpen));
			this._popup[0].Open();
			this._medleyRewardPopupScript.SetDataPointReward(this._medleyPointReward, (int)medleyUserData.userEventPoint);
			this._popupState = MedleyTop.ePopupState.RewardPopup;
		}

		/// <summary>
		/// Not guarded by IsNotOpenPopup. It saves the event id for the story select view and
		/// switches to it.
		/// </summary>
		public void OnClickStoryImage()
		{
			SingletonMonoBehaviour<TempData>.instance.storyTemp.selectEventId = this._medleyUserData.eventId;
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Story_Select_Special, false);
			this._isChangingView = true;
		}

		/// <summary>
		/// First button handler for shells 0, 1, 2 and 4. It closes whichever one is current.
		/// Except for the reward popup, it clears _isNextPopup so the close callback only resets
		/// the state.
		/// </summary>
		private void OnPopupClose()
		{
			switch (this._popupState)
			{
			case MedleyTop.ePopupState.RewardPopup:
				this._popup[0].Close();
				break;
			case MedleyTop.ePopupState.DifficultySelect:
				this._isNextPopup = false;
				this._popup[1].Close();
				break;
			case MedleyTop.ePopupState.StartConfirm:
				this._isNextPopup = false;
				this._popup[2].Close();
				break;
			case MedleyTop.ePopupState.RehersalSelect:
				this._isNextPopup = false;
				this._popup[4].Close();
				break;
			}
		}

		/// <summary>
		/// Second button handler for the decide and rehearsal buttons. For start confirm and
		/// rehearsal select, it sets _isNextPopup and closes the shell, and OnCallbackPopupClose
		/// then starts the live. For difficulty select, the content's state picks the outcome, and
		/// the shell is always closed at the end.
		/// </summary>
		private void OnPushPopupOkButton()
		{
			MedleyTop.ePopupState popupState = this._popupState;
			if (popupState != MedleyTop.ePopupState.DifficultySelect)
			{
				switch (popupState)
				{
				case MedleyTop.ePopupState.StartConfirm:
					this._backKeyFlag = false;
					this._isNextPopup = true;
					this._popup[2].Close();
					return;
				case MedleyTop.ePopupState.RehersalSelect:
					this._backKeyFlag = false;
					this._isNextPopup = true;
					this._popup[4].Close();
					return;
				}
			}
			else
			{
				switch (this._difficultyPopupClass.state)
				{
				default:
					// If the choice can be played, the difficulty is stored and the start confirm
					// popup follows after close.
					if (this._difficultyPopupClass.isEnablePlay)
					{
						this._isNextPopup = true;
						this._difficultyPopupClass.SetDifficulty();
					}
					else if (SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetStamina() >= (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.staminaMax)
					{
						string title = string.Empty;
						string message = string.Empty;
						MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
						title = masterString.GetText(MasterString.eCategory.EventMedley, 64);
						message = masterString.GetText(MasterString.eCategory.EventMedley, 65);
						SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(title, message, Popup.eButtonType.OK, null, null, true, false);
					}
					else
					{
						// Otherwise the stamina heal sequence opens with its jewel popup heights
						// set. _isActiveStaminaPopup blocks other popups until CloseStaminaPopup
						// runs.
						this._isNextPopup = false;
						this._staminaHealClass.gameObject.SetActive(true);
						this._staminaHealClass.buyJewelPopupHeight = 516;
						this._staminaHealClass.useJewelPopupHeight = 476;
						this._jewelBuyClass.gameObject.SetActive(true);
						this._isActiveStaminaPopup = true;
						this.OpenStaminaPopup();
					}
					break;
				case MedleyDifficultySelectPopup.State.STATE_MV:
					// When MV is enabled, the view switches directly. Otherwise _isNextPopup makes
					// the close callback show the MV notice popup.
					if (this._medleyUserData.mvEnable)
					{
						this.DecideEncoreMV();
					}
					else
					{
						this._isNextPopup = true;
					}
					break;
				case MedleyDifficultySelectPopup.State.STATE_REHEARSAL:
					this._isNextPopup = true;
					break;
				}
				this._popup[1].Close();
			}
		}

		private void OpenStaminaPopup()
		{
			this._staminaHealClass.Open(ShopHealStaminaSequence.eMode.FINISH_DIRECT_USE_ITEM, new Action(this.CloseStaminaPopup));
		}

		/// <summary>
		/// Clears the block before calling OnClickLiveButton, since that method's guard would
		/// otherwise reject the call. Difficulty select reopens only if a heal set the temp flag.
		/// </summary>
		private void CloseStaminaPopup()
		{
			this._isActiveStaminaPopup = false;
			if (SingletonMonoBehaviour<TempData>.instance.liveTemp._checkHealStamina)
			{
				SingletonMonoBehaviour<TempData>.instance.liveTemp._checkHealStamina = false;
				this.OnClickLiveButton();
			}
		}

		public void CloseErrorPopup()
		{
			ISoftwareReset.SoftwareReset();
		}

		/// <summary>
		/// Runs after any of the five shells closes. With _isNextPopup set, difficulty select leads
		/// to start confirm, the MV notice or rehearsal select. Start confirm starts the server
		/// call that picks the live, and rehearsal select goes straight to party select. In every
		/// other case the state just returns to None.
		/// </summary>
		private void OnCallbackPopupClose()
		{
			if (this._popupState == MedleyTop.ePopupState.DifficultySelect && this._isNextPopup)
			{
				switch (this._difficultyPopupClass.state)
				{
				default:
					this._popupState = MedleyTop.ePopupState.StartConfirm;
					this._startConfirmPopupClass.SetData();
					this._popup[2].Open();
					break;
				case MedleyDifficultySelectPopup.State.STATE_MV:
				{
					MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
					string title = masterString.GetText(MasterString.eCategory.EventMedley, 70);
					string message = masterString.GetText(MasterString.eCategory.EventMedley, 71);
					SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(title, message, Popup.eButtonType.OK, null, null, true, false);
					break;
				}
				case MedleyDifficultySelectPopup.State.STATE_REHEARSAL:
					this.CreateRehearsalSelectPopup();
					this._popupState = MedleyTop.ePopupState.RehersalSelect;
					this._popup[4].Open();
					break;
				}
			}
			else if (this._popupState == MedleyTop.ePopupState.StartConfirm && this._isNextPopup && !this._isChangingView)
			{
				this._backKeyFlag = false;
				this._isChangingView = true;
				this._isChangingLiveView = true;
				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				liveTemp._preSelectPlayMode = liveTemp._playMode;
				liveTemp._preSelectLiveId = liveTemp._liveId;
				liveTemp._preSelectLiveDetailId = liveTemp._liveDetailId;
				liveTemp._isCameFromEvent = true;
				liveTemp._returnView = StageSceneDefine.eViewId.Medley_Top;
				base.StartCoroutine("MedleyLiveLotConnect");
			}
			else if (this._popupState == MedleyTop.ePopupState.RehersalSelect && this._isNextPopup && !this._isChangingView)
			{
				this._backKeyFlag = false;
				this._isChangingView = true;
				this._isChangingLiveView = true;
				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				liveTemp._preSelectPlayMode = liveTemp._playMode;
				liveTemp._preSelectLiveId = liveTemp._liveId;
				liveTemp._preSelectLiveDetailId = liveTemp._liveDetailId;
				liveTemp._isCameFromEvent = true;
				liveTemp._returnView = StageSceneDefine.eViewId.Medley_Top;
				// Rehearsal uses medley play mode and lets the content write the chosen live and
				// groove type into temp data before the view changes.
				liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.medley;
				this._rehearsalPopupClass.SetSelectLiveData();
				this._rehearsalPopupClass.SetSelectGrooveType();
				liveTemp._isRehearsal = true;
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Select_Party_Select, false);
			}
			else if (this._popupState != MedleyTop.ePopupState.None)
			{
				this._popupState = MedleyTop.ePopupState.None;
			}
		}

		/// <summary>
		/// Returns true when taps should be ignored: during a view change, while the tutorial or
		/// stamina sequence is open, or while any of the five shells is active.
		/// </summary>
		private bool IsNotOpenPopup()
		{
			if (this._isChangingView || this._isChangingLiveView || this._isTutorial)
			{
				return true;
			}
			if (this._isActiveStaminaPopup)
			{
				return true;
			}
			for (int i = 0; i < 5; i++)
			{
				if (this._popup[i].IsActive())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Shows both frames, all four buttons and the story frame. LoadAsync may hide the story
		/// frame again afterwards.
		/// </summary>
		private void SetFrameActive()
		{
			this._periodFrame.SetActive(true);
			this._scoreFrame.SetActive(true);
			this._rewardButton.gameObject.SetActive(true);
			this._rankingButton.gameObject.SetActive(true);
			this._helpButton.gameObject.SetActive(true);
			this._liveButton.gameObject.SetActive(true);
			this._storyNextFrameObject.SetActive(true);
		}

		/// <summary>
		/// Ignored while _backKeyFlag is false. Otherwise it closes the current popup with its
		/// sound, closes the tutorial if this view opened it, or leaves for the Home view when
		/// nothing is open.
		/// </summary>
		public override void OnPushOsBackKey()
		{
			if (!this._backKeyFlag)
			{
				return;
			}
			base.OnPushOsBackKey();
			AudioManager instance = SingletonMonoBehaviour<AudioManager>.instance;
			switch (this._popupState)
			{
			case MedleyTop.ePopupState.RewardPopup:
				this._popup[0].Close();
				instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
				return;
			case MedleyTop.ePopupState.DifficultySelect:
				this._isNextPopup = false;
				this._popup[1].Close();
				instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
				return;
			case MedleyTop.ePopupState.StartConfirm:
				this._isNextPopup = false;
				this._popup[2].Close();
				instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
				return;
			case MedleyTop.ePopupState.StoryRewardPopup:
				this._storyRewardPopupClass.Close();
				instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
				return;
			case MedleyTop.ePopupState.EventLoginBonus:
				this._popup[3].Close();
				instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
				return;
			case MedleyTop.ePopupState.RehersalSelect:
				this._isNextPopup = false;
				this._popup[4].Close();
				instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
				return;
			default:
				// When the tutorial is open but _isTutorial is false, the key does nothing.
				if (this._tutorialManager.IsOpen())
				{
					if (this._isTutorial)
					{
						this._tutorialManager.Close();
						instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
						this._isTutorial = false;
					}
				}
				else
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home, false);
					this._isChangingView = true;
				}
				return;
			}
		}

		/// <summary>
		/// If a mission was cleared, the reward popup data is set up, the callback is handed to it
		/// and the cleared flag is reset. Otherwise the callback runs at once, so
		/// OnCloseMissionPopup is reached on both paths.
		/// </summary>
		private void CheckMissionReward(Action pushCloseButtonCallback = null)
		{
			if (SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear)
			{
				SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
				SingletonMonoBehaviour<MissionReward>.instance.SetOnCloseButtonCallback(pushCloseButtonCallback);
				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
			}
			else if (pushCloseButtonCallback != null)
			{
				pushCloseButtonCallback();
			}
		}
	}
}
