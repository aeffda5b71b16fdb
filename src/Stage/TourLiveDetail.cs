/*
 * Runs the tour live detail view, where each of a tour's lives gets a song and a unit before the
 * tour starts. On load it reads the event and live count from master data and fills empty slots
 * with recommended songs and units. It then queues jackets, scores, card images, a voice bank,
 * item icons and event BGM, and builds one plate per slot once the atlases are loaded. State is
 * shared through TempData.liveTemp, the WorkDataManager tour slot data and LocalData tour
 * settings. Starting a live checks stamina, may show a speed popup, sends TourStartTask and moves
 * to Live_Single on success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;

namespace Stage
{
	/// <summary>
	/// The override methods below are ViewBase hooks, and nothing in this class calls them itself.
	/// The private callbacks are reached through EventDelegate names, popup callbacks, timers and
	/// coroutines.
	/// </summary>
	public class TourLiveDetail : ViewBase
	{
		private const int RANDOM_MAX = 9;

		/// <summary>
		/// Set only by FinshSceneInAnimation when the in-animation ends. Until then IsNotReact and
		/// the other button guards ignore input.
		/// </summary>
		private bool _isFinishSceneIn;
		/// <summary>
		/// Set by PrepareEndView and StartConnectApi. The start request's failure paths clear it
		/// again so the player can retry.
		/// </summary>
		private bool _isChangeScene;
		/// <summary>
		/// Number of lives in this tour detail, read from master data in AddLoadResource. It bounds
		/// every slot loop and the number of plates Init creates.
		/// </summary>
		private int _liveNum;
		/// <summary>
		/// Set to true in PrepareEndView, so input stays blocked while the out-animation plays.
		/// </summary>
		private bool _isPlayAnime;
		/// <summary>
		/// True from the moment PushLiveStartButton schedules the stamina popup until
		/// CloseStaminaPopup runs. All button guards and the OS back key check it.
		/// </summary>
		private bool _isActiveStaminaPopup;
		/// <summary>
		/// Card ID of the center card in the first slot's unit, taken in PushLiveStartButton.
		/// PlayLeaderCardSe uses it to drop that card's voice bank from the resource list.
		/// </summary>
		private int _seCardId;
		private int _eventId;
		/// <summary>
		/// Live data IDs of the event's trend songs. SetMusicData uses membership to flag a plate,
		/// and SetRandomMusicList uses it to build its first candidate pool.
		/// </summary>
		private List<int> _trendLiveIdList;
		/// <summary>
		/// Trend songs resolved to playable live detail data. The third fill pass in
		/// SetRandomMusicList walks this list through _nowTrendIndex.
		/// </summary>
		private List<WorkLiveDetailData.LiveDetailData> _trendLiveDetailIdList;
		/// <summary>
		/// Set when AddLoadResource queued the event BGM because the view was entered from outside
		/// the three tour views. FinishLoadFadeIn reads it to decide whether to drop that entry.
		/// </summary>
		private bool _isDownloadMusicFlag;
		/// <summary>
		/// Position in _trendLiveDetailIdList for the next trend fill. It wraps to 0 at
		/// _nowTrendMax and persists between calls, so each reset continues from where the last one
		/// stopped.
		/// </summary>
		private int _nowTrendIndex;
		private int _nowTrendMax;

		public enum eRecommendType
		{
			All,
			Music,
			Unit,
		}

		public enum eTaskFlag
		{
			liveStart,
			Max,
		}

		private const string DIFFICULTY_RIBBON_PATH = "icon_live_difficulty_{0:00}";
		private const string MV_RIBBON_PATH = "icon_live_difficulty_05";
		private const string MASTER_PLUS_RIBBON_PATH = "icon_live_difficulty_06";
		private const string JACKET_NAME = "Jacket/{0}/jacket_{0}_s";
		private const string MUSIC_ICON_PATH = "icon_type_{0:00}";

		/// <summary>
		/// Seconds between enabling the stamina and jewel shop objects and opening the stamina
		/// popup.
		/// </summary>
		public const float STAMINA_POPUP_DELAY_TIME = 0.3f;

		private const int MOVE_DIST = 100;
		private const int SOUND_FADE_TIME = 1000;
		private const string CARD_NAME = "Card/{0}/card/card_{0}_s";
		private const string MV_CARD_NAME = "Card/{0}/card/card_{0}_m";
		private const string DEFAULT_CARD_NAME = "Card/Default/icon_card_default_s";
		private const string DEFAULT_MV_CARD_NAME = "Card/Default/icon_card_default_m";
		private const int CREATE_PLATE_NUM = 2;
		/// <summary>
		/// Heights handed to the stamina heal sequence before it opens, one for the use-item popup
		/// and one for the buy popup.
		/// </summary>
		private const int USE_STAMINA_POPUP_HEIGHT = 476;
		private const int BUY_STAMINA_POPUP_HEIGHT = 516;
		private const string ATAPON_STAMINA_TITLE_SPRITE = "ev_101_text_plate_005";
		private const float ATAPON_STAMINA_POS_OFFSET_X = -15f;
		private const float ATAPON_NOW_STAMINA_TEXT_POS_OFFSET_X = 10f;
		private const float ATAPON_LINE_FILL_AMOUNT = 0.245f;
		private const string ATAPON_STAMINA_FRAME_SPRITE = "plate_01_l";
		private const string MEDLEY_BONUS_SPRITE_NAME = "frame_live_event_{0:D2}_2";
		private const int BASE_BG_ID = 4000;
		private const int TEXT_DATA_TITLE_BAR_MAIN = 1;
		// ライブを開始する 
		private const StaticText.TextId STATIC_TEXT_TITLE_BAR_MAIN = StaticText.TextId.LiveSelect0001;
		// 曲とユニットを選んでください
		private const StaticText.TextId STATIC_TEXT_TITLE_BAR_EXPLAIN = StaticText.TextId.LiveSelect0002;
		// 曲とユニットを選んでください(TRY LIVE)
		private const StaticText.TextId STATIC_TEXT_TITLE_BAR_EXPLAIN_REHEARSAL = StaticText.TextId.LiveSelect0112;
		// スタミナ消費有無 テキスト
		private const StaticText.TextId STATIC_TEXT_USED_STAMINA = StaticText.TextId.LiveSelect0022;
		// ライブをはじめる
		private const StaticText.TextId STATIC_TEXT_LIVE_START = StaticText.TextId.LiveSelect0021;
		// ウォーミングアップをはじめる
		private const StaticText.TextId STATIC_TEXT_REHEARSAL_START = StaticText.TextId.LiveSelect0111;
		//ソロ無し
		private const StaticText.TextId STATIC_TEXT_SOLO_OFF = StaticText.TextId.LiveSelect0063;
		//ソロあり
		private const StaticText.TextId STATIC_TEXT_SOLO_ON = StaticText.TextId.LiveSelect0064;
		//ソロverの文言
		private const StaticText.TextId STATIC_TEXT_SOLO_VER = StaticText.TextId.LiveSelect0117;
		//別verの文言
		private const StaticText.TextId STATIC_TEXT_ANOTHER_VER = StaticText.TextId.LiveSelect0118;
		// 動画視聴タイトル
		private const StaticText.TextId STATIC_TEXT_TITLE_BAR_MV_EXPLAIN = StaticText.TextId.LiveSelect0067;
		// 動画再生ボタン
		private const StaticText.TextId STATIC_TEXT_MV_START = StaticText.TextId.LiveSelect0068;

		// 説明文
		private const int MASTER_STRING_SETTING = 119;//アイテム効果設定中
		private const int MASTER_STRING_NON_SETTING = 120;//アイテム効果未設定
		/// <summary>
		/// These are IDs in the MasterString EventTour category. The explain text goes to the title
		/// bar, and the recommend and music-unit texts go to the two button labels set in Init.
		/// </summary>
		private const int MASTER_STRING_EXPLAIN = 134;
		private const int MASTER_STRING_RECOMMEND = 153;
		private const int MASTER_STRING_MUSIC_UNIT_SETTING = 154;

		private const int NO_SELECTED_ITEM = 0;
		/// <summary>
		/// Slot 0. Its unit supplies the card whose voice bank is preloaded and the SE card picked
		/// when the live starts.
		/// </summary>
		private const int FIRST_MUSIC_INDEX = 0;

		/// <summary>
		/// Plate i takes its height from entry i, which spaces the plates 135 units apart with the
		/// first slot at the top.
		/// </summary>
		private static float[] _threePlatePositionY = new float[] { 165, 30, -105 };//3曲用のプレートの縦位置

		[SerializeField] private UISprite _liveSwitchButtonIcon;
		[SerializeField] private UISprite _liveSwitchButtonText;
		[SerializeField] private UISprite _liveSettingButtonIcon;
		[SerializeField] private UISprite _liveSettingButtonText;
		[SerializeField] private UILabel _liveStartButtonText;
		[SerializeField] private UILabel _liveRecommendText;
		[SerializeField] private UILabel _liveMusicUnitText;//楽曲を自動設定ボタン用
		[SerializeField] private UILabel _liveItemLabel;
		[SerializeField] private ViewInOutAnime _viewInOutAnime;
		[SerializeField] private LiveSelectTourDetailPopupManager _popupManager;
		[SerializeField] private ShopHealStaminaSequence _staminaHealClass;
		[SerializeField] private ShopBuyJewelSeqence _jewelBuyClass;
		[SerializeField] private UIAnchor _upAnchor;
		[SerializeField] private GameObject _plateParent;
		[SerializeField] private GameObject _detailPlateObject;

		/// <summary>
		/// Loaded in FinishLoad after the scene resources are ready, and unloaded again in
		/// FinishLoadFadeIn.
		/// </summary>
		private List<string> _atlasList = new List<string>()
		{
			"Atlas/Scene/LiveCommon/LiveCommon",
			"Atlas/Scene/LiveSelect/LiveSelect",
			"Atlas/Tour/Tour",
		};

		/// <summary>
		/// Holds one bit per eTaskFlag value below Max. The liveStart bit stays set while the tour
		/// start request is in flight, which stops StartConnect from sending a second request.
		/// </summary>
		private System.Collections.BitArray _taskRequestFlags = new System.Collections.BitArray(1);

		/// <summary>
		/// Kept in slot order, so a plate's list index, its selectIndex and its key in
		/// liveDictionary are the same number.
		/// </summary>
		private List<LiveSelectTourDetailPlate> _tourDetailPlateList = new List<LiveSelectTourDetailPlate>();
		/// <summary>
		/// Card IDs already queued for loading. It prevents a card image from being requested twice
		/// across AddLoadResource and later recommendation resets.
		/// </summary>
		private List<int> _selectCardIdList = new List<int>();
		/// <summary>
		/// Holds live data IDs, not jacket IDs, of songs whose jacket and score are loaded or
		/// queued. The jacket ID is looked up from the live data whenever a file name is built.
		/// </summary>
		private List<int> _selectJacketIdList = new List<int>();
		// おすすめ楽曲・ユニットリセット時にDLする必要があるリスト
		private List<int> _downloadUnitIdList = new List<int>();
		/// <summary>
		/// Live data IDs chosen by SetRandomMusicList that are not in _selectJacketIdList yet.
		/// Entries added during AddLoadResource stay here until CallbackRecommendRadioIndex drains
		/// and clears the list.
		/// </summary>
		private List<int> _downloadJacketIdList = new List<int>();

		private bool _isTutorial = false;

		/// <summary>
		/// Awake runs before Start, so this temp data call happens before AddLoadResource and
		/// before the fill pass that reads tempData.tourWorkLiveDataList.
		/// </summary>
		private void Awake()
		{
			_upAnchor.uiCamera = SceneManager.instance.mainCamera;
			TempData.LiveTempData tempData = TempData.instance.liveTemp;

			tempData.SetTourWorkLiveData();
		}

		/// <summary>
		/// Resets the request flags and prepares the in/out animation and start button label. It
		/// then hands off to AddLoadResource, which ends by starting the scene load.
		/// </summary>
		private void Start()
		{
			_taskRequestFlags.SetAll(false);

			_viewInOutAnime.Init(false, true);

			_liveStartButtonText.text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_LIVE_START);
			NGUISurpport.SetTextFormat(_liveStartButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
			AddLoadResource();
		}

		/// <summary>
		/// Reads the tour detail, runs the recommendation fill, then queues every asset the filled
		/// slots need and starts the load. For example, jacket ID 12 gives "jacket_0012.unity3d",
		/// live data ID 7 gives "musicscores_m007.bdb", and card ID 100123 gives
		/// "card_100123_s.unity3d". FinishLoad follows once loading completes.
		/// </summary>
		public void AddLoadResource()
		{
			MasterDataManager masterDataManager = MasterDataManager.instance;
			WorkDataManager workDataManager = WorkDataManager.instance;
			TempData.LiveTempData tempData = TempData.instance.liveTemp;

			MasterTourLiveDetail.TourLiveDetail tourDetail = masterDataManager.masterTourLiveDetail.Get((int)tempData._tourDetailId);
			_eventId = (int)tourDetail.eventId;
			_liveNum = (int)tourDetail.liveNum;

			// The live count and a zero step are written to temp data before the fill, so later
			// tour steps start from the first live.
			tempData._tourLiveNum = (ObscuredInt)_liveNum;
			tempData._tourStep = 0;

			SceneManager.instance.AddLoadResource("atlas_scene_livecommon.unity3d");
			SceneManager.instance.AddLoadResource("atlas_scene_liveselect.unity3d");
			SceneManager.instance.AddLoadResource("atlas_tourcommon.unity3d");

			// The trend lists must exist before SetRecommendLiveUnit, because SetRandomMusicList
			// reads both of them. The fill must also run before the loop below, so the queued
			// files match the songs and units now in the slots.
			CreateTrendMusicList();
			SetRecommendLiveUnit();

			WorkUnitData unitData = workDataManager.unitData;
			WorkCardData cardData = workDataManager.cardData;

			// If there is no slot data for this tour, no jacket, score, card or voice is queued
			// here.
			if (workDataManager.tourLiveDetailData.dictionary.ContainsKey((int)tourDetail.id))
			{
				WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData = workDataManager.tourLiveDetailData.dictionary[(int)tourDetail.id];
				for (int idx = 0; idx < _liveNum; idx++)
				{
					if (tourLiveDetailData.liveDictionary.ContainsKey(idx))
					{
						WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData liveMusicUnitData = tourLiveDetailData.liveDictionary[idx];
						MasterLiveDetail.LiveDetail liveDetail = masterDataManager.masterLiveDetail.Get((int)liveMusicUnitData.liveDetailId);
						if (liveDetail != null)
						{
							// The indexer throws if the live data ID from the detail is missing
							// from master data.
							MasterLiveData.LiveData liveData = masterDataManager.masterLiveData.dictionary[(int)liveDetail.liveDataId];

							// ジャケット
							SceneManager.instance.AddLoadResource(string.Format("jacket_{0:D4}.unity3d", liveData.jacketId));
							// 曲譜
							SceneManager.instance.AddLoadResource(string.Format("musicscores_m{0:D3}.bdb", liveData.id));
							_selectJacketIdList.Add((int)liveData.id);
						}


						if (unitData.dictionary.ContainsKey((int)liveMusicUnitData.unitId))
						{
							WorkUnitData.UnitData musicUnitData = unitData.dictionary[(int)liveMusicUnitData.unitId];
							// Walks every card position of the slot's unit. Serials that are not
							// found in the card data are skipped.
							for (int i = 0; i < (int)WorkUnitData.eDefine.UNIT_CARD_NUM; i++)
							{
								if (cardData.ContainsSerialId((int)musicUnitData.GetUnitSerial(i)))
								{
									WorkCardData.CardData cardDatas = cardData.GetCardDataWithSerial((int)musicUnitData.GetUnitSerial(i));

									if (!_selectCardIdList.Contains((int)cardDatas.GetCardId()))
									{
										// カード
										SceneManager.instance.AddLoadResource(string.Format("card_{0:D6}_s.unity3d", cardDatas.GetCardId()));
										_selectCardIdList.Add((int)cardDatas.GetCardId());
									}
									// Only the card in position 0 of the first slot's unit gets
									// its voice bank queued, and only when master comments say it
									// has a voice.
									if ((idx == FIRST_MUSIC_INDEX) && (i == 0))
									{
										if (masterDataManager.masterCardComments.IsVoice((int)cardDatas.GetCardId()))
										{
											SceneManager.instance.AddLoadResource(string.Format("v/card_{0}.acb", cardDatas.GetCardId()));
										}
									}
								}
							}
						}
					}
				}
			}

			// Queues an icon for every live item of the event, in ID order. For example, item 3
			// gives "liveitem_03_s.unity3d".
			List<MasterTourLiveItem.TourLiveItem> tourLiveItemList = masterDataManager.masterTourLiveItem.GetListWithEventIdOrderByIdAsc(_eventId);
			for (int idx = 0; idx < tourLiveItemList.Count; idx++)
			{
				SceneManager.instance.AddLoadResource(string.Format("liveitem_{0:D2}_s.unity3d", tourLiveItemList[idx].id));
			}

			StageSceneDefine.eViewId prevViewId = SceneManager.instance.GetPrevViewId();
			// When the view is entered from one of these three tour views, the event BGM is not
			// queued again. Init makes the matching choice when it decides whether to restart
			// playback.
			if ((prevViewId != StageSceneDefine.eViewId.Tour_Area_Select) &&
				(prevViewId != StageSceneDefine.eViewId.Tour_Live_Select_Party) &&
				(prevViewId != StageSceneDefine.eViewId.Tour_Live_Select))
			{
				//BGM
				var bgm_event_id = string.Format("b/bgm_event_{0}.acb", _eventId);
				SceneManager.instance.AddLoadResource(bgm_event_id);
				_isDownloadMusicFlag = true;
			}

			SceneManager.instance.SetTitleBarTitle(tourDetail.name);

			//事前ロード
			SceneManager.instance.StartLoad();
		}

		/// <summary>
		/// Loads the UI atlases only after the scene resources are in. Init waits for the atlas
		/// callback because the plates need these atlases.
		/// </summary>
		public override void FinishLoad()
		{
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(_atlasList, FinishLoadAtlas);
		}

		/// <summary>
		/// Builds the whole UI while the screen is still covered. The fade-out starts only from the
		/// coroutine, which is started by name and so must keep its method name.
		/// </summary>
		private void FinishLoadAtlas()
		{
			Init();
			StartCoroutine("WaitViewInOutAnimeInit");
		}

		/// <summary>
		/// Leaves the loop only once the animator reports it is initialised and at least 0.5 s has
		/// passed. For example, if isInit is true at 0.2 s, the fade starts on the first frame
		/// where the timer reaches 0.5.
		/// </summary>
		private IEnumerator WaitViewInOutAnimeInit()
		{
			float timer = 0.0f;
			while(true)
			{
				timer += Time.deltaTime;
				if (_viewInOutAnime.isInit && timer >= 0.5f)
				{
					break;
				}
				yield return null;
			}
			SceneManager.instance.StartLoadFadeOut();
		}

		public override void StartViewProcess()
		{
			//アニメーション初期化用
			gameObject.SetActive(false);
			gameObject.SetActive(true);

			// EventDelegate resolves the method by this exact string, including its spelling, so
			// renaming FinshSceneInAnimation requires changing it here too.
			EventDelegate eventDelegate = new EventDelegate(this, "FinshSceneInAnimation");
			_viewInOutAnime.SetInCallBack(eventDelegate);

			_viewInOutAnime.PlayInAnimation();

			SceneManager.instance.PlayTitleBarSceneInAnimation();
		}

		/// <summary>
		/// Creates one plate per slot, checks the saved live item, picks the BGM, wires the popup
		/// manager, fills the plates and switches the play mode to tour. It needs _liveNum from
		/// AddLoadResource and the atlases from FinishLoad.
		/// </summary>
		private void Init()
		{
			for (int i = 0; i < _liveNum; i++)
			{
				// Instantiates the plate prefab as a child of _plateParent. The plate index i then
				// chooses the height from _threePlatePositionY.
				GameObject iconObject = NGUITools.AddChild(_plateParent, _detailPlateObject);
				LiveSelectTourDetailPlate tourDetailPlate = iconObject.GetComponent<LiveSelectTourDetailPlate>();
				Vector3 localPosition = iconObject.transform.localPosition;
				localPosition.y = _threePlatePositionY[i];
				iconObject.transform.localPosition = localPosition;

				tourDetailPlate.Init();

				//使用するので
				tourDetailPlate.selectIndex = i;

				EventDelegate eventDelegateMusic = new EventDelegate(this, "PushMusicSettingButton");
				// The plate's own GameObject becomes the delegate's argument. This is how
				// PushMusicSettingButton and PushUnitSettingButton know which plate was pressed
				// and can read its selectIndex.
				eventDelegateMusic.parameters[0].value = iconObject;
				tourDetailPlate.SetCallBackMusicChangeFunc(eventDelegateMusic);

				EventDelegate eventDelegateUnit = new EventDelegate(this, "PushUnitSettingButton");
				eventDelegateUnit.parameters[0].value = iconObject;
				tourDetailPlate.SetCallBackUnitChangePlateFunc(eventDelegateUnit);

				_tourDetailPlateList.Add(tourDetailPlate);
			}

			List<MasterTourLiveItem.TourLiveItem> tourLiveItemList = MasterDataManager.instance.masterTourLiveItem.GetListWithEventIdOrderByIdAsc(_eventId);

			//設定データクリア
			TempData.LiveTempData tempData = TempData.instance.liveTemp;
			tempData.SelectSupporterInfoClear();

			WorkTourUserData.TourUserData tourUserData = WorkDataManager.instance.tourUserData.tourUserData;

			MasterString masterString = MasterDataManager.instance.masterString;
			// The label defaults to "not set" and is changed below only when a valid, affordable
			// item stays selected.
			_liveItemLabel.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_NON_SETTING);
			//ライブアイテムの初期化/ミュージックプレミアムなどから履歴戻りで部分的にアイテムを持っていない場合に設定を外す
			if (tourUserData.eventUseItemId > 0)
			{
				WorkUserData.UserData userData = WorkDataManager.instance.userData.userData;

				MasterTourLiveItem.TourLiveItem item = MasterDataManager.instance.masterTourLiveItem.Get(tourUserData.eventUseItemId);
				if (item != null)
				{
					// The item is cleared to None when its cost exceeds the player's money. For
					// example, needMoney 5000 with money 3000 clears it, while needMoney 3000 with
					// money 3000 keeps it.
					if (item.needMoney > userData.money)
					{
						tourUserData.eventUseItemId = (int)WorkTourUserData.TourUserData.eSelectEventDefine.None;
					}
					else
					{
						_liveItemLabel.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_SETTING);
					}
				}
				else
				{
					tourUserData.eventUseItemId = (int)WorkTourUserData.TourUserData.eSelectEventDefine.None;
				}

			}

			_liveRecommendText.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_RECOMMEND);
			_liveMusicUnitText.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_MUSIC_UNIT_SETTING);
			StageSceneDefine.eViewId prevViewId = SceneManager.instance.GetPrevViewId();
			// From outside the three tour views, voice and BGM are stopped and the event BGM
			// restarts. From inside them, the BGM starts only if nothing is playing. In both cases
			// an event ID of zero or less plays nothing, and event 5 plays "bgm_event_5".
			if ((prevViewId != StageSceneDefine.eViewId.Tour_Area_Select) &&
				(prevViewId != StageSceneDefine.eViewId.Tour_Live_Select_Party) &&
				(prevViewId != StageSceneDefine.eViewId.Tour_Live_Select))
			{
				//※ここはあとで即止めれるように止めすぎなくらい止める
				AudioManager.instance.StopVoice();
				AudioManager.instance.StopBgm();
				if ((int)tourUserData.eventId > 0)
				{
					AudioManager.instance.PlayBgmFromName(string.Format("bgm_event_{0}", tourUserData.eventId), false);
				}
			}
			else
			{
				if (!AudioManager.instance.IsPlayBgm())
				{
					if ((int)tourUserData.eventId > 0)
					{
						AudioManager.instance.PlayBgmFromName(string.Format("bgm_event_{0}", tourUserData.eventId), false);
					}
				}
			}

			// The manager is set up after the item check above, so SetTourItemId receives the item
			// ID after any clearing.
			_popupManager.Init();
			_popupManager.SetLiveItemList(tourLiveItemList);
			_popupManager.SetTourItemId(tourUserData.eventUseItemId);
			_popupManager.SetCallbackLiveItemSet(CallbackLiveItemSet);
			_popupManager.SetCallbackLiveStartConfirm(PushStartLiveConfirm);
			_popupManager.SetTourDetailId(tempData._tourDetailId);
			_popupManager.SetCallbackLiveRecommendSet(CallbackRecommendRadioIndex);

			//音楽データの取得
			SetMusicData();

			// When the out-animation ends, FinishSceneOutAnime ends the view. This delegate is
			// also resolved by method name.
			EventDelegate eventDelegate = new EventDelegate(this, "FinishSceneOutAnime");
			_viewInOutAnime.SetOutCallBack(eventDelegate);

			//プレイモードをライブ以外だった場合にツアーに変更する
			tempData._preSelectPlayMode = tempData._playMode;
			tempData._playMode = TempData.LiveTempData.eLivePlayMode.tour;

			SetQualityButtonImage();

			SceneManager.instance.SetTitleBarExplain(masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_EXPLAIN));

			SceneManager.instance.SetBgId(StageSceneDefine.eBgId.Normal);
			SceneManager.instance.SetFooterAllDisable();
		}

		/// <summary>
		/// Sets the flag that enables input. It is called only through the name-based delegate
		/// registered in StartViewProcess.
		/// </summary>
		private void FinshSceneInAnimation()
		{
			_isFinishSceneIn = true;
		}

		/// <summary>
		/// Songs are filled first because SetRecommendUnit scores units against each slot's
		/// liveDetailId, so the new songs must already be in place.
		/// </summary>
		private void SetRecommendLiveUnit()
		{
			SetRandomMusicList();
			SetRecommendUnit();
		}

		/// <summary>
		/// Pushes each slot's jacket, song panel and unit panel onto its plate. The dictionary
		/// indexers throw if the tour or a slot key from 0 to _liveNum-1 is missing.
		/// CallbackRecommendRadioIndex calls it again after downloads finish, so the jackets it
		/// loads are already present.
		/// </summary>
		private void SetMusicData()
		{
			TempData.LiveTempData tempData = TempData.instance.liveTemp;

			MasterDataManager masterDataManager = MasterDataManager.instance;
			WorkDataManager workDataManager = WorkDataManager.instance;

			MasterLiveData masterLiveData = masterDataManager.masterLiveData;
			MasterLiveData.LiveData liveData = null;

			WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData = WorkDataManager.instance.tourLiveDetailData.dictionary[tempData._tourDetailId];
			for (int idx = 0; idx < _liveNum; idx++)
			{
				bool lastFlag = false;
				WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData tourLiveDetailLiveData = tourLiveDetailData.liveDictionary[idx];
				MasterLiveDetail.LiveDetail detail = masterDataManager.masterLiveDetail.Get((int)tourLiveDetailLiveData.liveDetailId);

				LiveSelectTourDetailPlate plate = _tourDetailPlateList[idx];

				if (detail != null && masterLiveData.dictionary.ContainsKey((int)detail.liveDataId))
				{
					liveData = masterLiveData.Get((int)detail.liveDataId);

					// For example, jacket ID 12 loads "Jacket/12/jacket_12_s".
					Texture2D texture2D = ResourcesManager.instance.LoadObject<Texture2D>(string.Format(JACKET_NAME, liveData.jacketId));
					plate.SetJacketData(texture2D);
				}

				if (detail != null && detail != null)
				{
					// A song on the event's trend list sets lastFlag, which the plate's left panel
					// receives.
					if (_trendLiveIdList.Contains((int)detail.liveDataId))
					{
						lastFlag = true;
					}
					plate.SetLeftPanelData(detail, lastFlag);
				}

				// The right panel is set only for a unit ID of zero or more.
				if (tourLiveDetailLiveData.unitId >= 0)
				{
					plate.SetRightPanelData((int)tourLiveDetailLiveData.unitId);
				}
			}
		}

		/// <summary>
		/// Also passed as the quality popup's callback, so the button sprite follows the new
		/// quality once the popup closes.
		/// </summary>
		private void SetQualityButtonImage()
		{
			LocalData.OptionData.eQualityType qualityType = TempData.instance.liveTemp.playModeQuality;
			LiveUtils.SetQualityButtonSprite(_liveSwitchButtonIcon, _liveSwitchButtonText, qualityType);
		}

		private void SetSettingButtonImage()
		{
			TempData.LiveTempData.eLivePlayMode playMode = TempData.instance.liveTemp._playMode;
			LiveUtils.SetSettingButtonSprite(_liveSettingButtonIcon, _liveSettingButtonText, playMode);
		}

		/// <summary>
		/// Picks the SE card, then either opens the start confirm popup or sends the player to the
		/// stamina shop. staminaCallBackFlag is true only when CloseStaminaPopup calls back after a
		/// heal. If stamina is still short in that case, the method returns instead of opening the
		/// shop again.
		/// </summary>
		public void PushLiveStartButton(bool staminaCallBackFlag = false)
		{
			if (IsNotReact())
			{
				return;
			}
			//ライブ開始

			WorkDataManager workDataManager = WorkDataManager.instance;
			TempData.LiveTempData tempData = TempData.instance.liveTemp;

			// Reset to the invalid ID before the lookups below. Those lookups throw if slot 0 has
			// no unit in the unit data.
			_seCardId = (int)WorkCardData.InvalidData.ID;

			WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData = workDataManager.tourLiveDetailData.dictionary[tempData._tourDetailId];

			WorkUnitData.UnitData unitData = workDataManager.unitData.dictionary[(int)tourLiveDetailData.liveDictionary[FIRST_MUSIC_INDEX].unitId];
			WorkCardData.CardData cardData = workDataManager.cardData.GetCardDataWithSerial((int)unitData.GetUnitSerial((int)WorkUnitData.eUnitData.CENTER));

			_seCardId = (int)cardData.GetCardId();
			WorkUserData.UserData userData = WorkDataManager.instance.userData.userData;

			//スタミナを持っていたら
			if (tourLiveDetailData.GetCost() <= userData.GetStamina())
			{
				_popupManager.OpenTourStartLivePopup();
				//ライブ開始
			}
			else
			{
				//コールバック経由の場合は処理しない
				if(staminaCallBackFlag)
				{
					return;
				}

				//スタミナ購入画面へ
				_staminaHealClass.gameObject.SetActive(true);
				_staminaHealClass.buyJewelPopupHeight = BUY_STAMINA_POPUP_HEIGHT;
				_staminaHealClass.useJewelPopupHeight = USE_STAMINA_POPUP_HEIGHT;
				_jewelBuyClass.gameObject.SetActive(true);

				_isActiveStaminaPopup = true;
				NGUISurpport.Timer(this, STAMINA_POPUP_DELAY_TIME, OpenStaminaPopup);
			}
		}

		public void PushLiveSwitchButton()
		{
			// Uses the same checks as IsNotReact except _isPlayAnime.
			if (_isChangeScene || _isActiveStaminaPopup || _popupManager.IsOpen() || !_isFinishSceneIn)
			{
				return;
			}

			SceneManager.instance.OpenQualitySettingPopup(SetQualityButtonImage);
		}

		/// <summary>
		/// Opens the live setting popup for the first slot's song with scene changes disabled. It
		/// returns quietly if the tour or that slot has no data.
		/// </summary>
		public void PushLiveSettingButton()
		{
			if (_isChangeScene || _isActiveStaminaPopup || _popupManager.IsOpen() || !_isFinishSceneIn)
			{
				return;
			}
			TempData.LiveTempData tempData = TempData.instance.liveTemp;
			WorkDataManager workDataManager = WorkDataManager.instance;
			WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData;
			if (workDataManager.tourLiveDetailData.dictionary.ContainsKey(tempData._tourDetailId))
			{
				tourLiveDetailData = workDataManager.tourLiveDetailData.dictionary[tempData._tourDetailId];
			}
			else { return; }

			WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData tourData;
			if (tourLiveDetailData.liveDictionary.ContainsKey((int)WorkTourLiveDetailData.eMusicNumber.ONE))
			{
				tourData = tourLiveDetailData.liveDictionary[(int)WorkTourLiveDetailData.eMusicNumber.ONE];
			}
			else { return; }

			// The master lookup result is used without a null check, so the slot's liveDetailId
			// has to exist in master data.
			MasterLiveDetail.LiveDetail detail = MasterDataManager.instance.masterLiveDetail.Get((int)tourData.liveDetailId);
			SceneManager.instance.OpenLiveSettingPopup((int)detail.id,
						null,
						null,
						null,
						SettingPopup.eDispSettingType.Disable_Scene_Change,
						false);
		}

		public void PushEventSettingButton()
		{
			if (IsNotReact())
			{
				return;
			}
			_popupManager.OpenTourMusicUnitSettingPopup();
		}

		public void PushRecommendButton()
		{
			if (IsNotReact())
			{
				return;
			}
			_popupManager.OpenTourRecommendSelectPopup();
		}

		/// <summary>
		/// Opens live select for the first slot. It saves the current live IDs as the previous
		/// selection, records Tour_Top as the return view, and makes that slot's song the current
		/// one.
		/// </summary>
		public void PushMusicUnitSettingButton()
		{
			if (IsNotReact())
			{
				return;
			}
			WorkDataManager workDataManager = WorkDataManager.instance;
			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
			WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData;
			if (workDataManager.tourLiveDetailData.dictionary.ContainsKey(liveTempData._tourDetailId))
			{
				tourLiveDetailData = workDataManager.tourLiveDetailData.dictionary[liveTempData._tourDetailId];
			}
			else { return; }

			WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData data;
			if (tourLiveDetailData.liveDictionary.ContainsKey((int)WorkTourLiveDetailData.eMusicNumber.ONE))
			{
				data = tourLiveDetailData.liveDictionary[(int)WorkTourLiveDetailData.eMusicNumber.ONE];
			}
			else { return; }

			MasterDataManager masterDataManager = MasterDataManager.instance;
			MasterLiveDetail.LiveDetail liveDetail = masterDataManager.masterLiveDetail.Get((int)data.liveDetailId);

			liveTempData._tourSelectedIndex = (int)WorkTourLiveDetailData.eMusicNumber.ONE;

			liveTempData._preSelectLiveId = liveTempData._liveId;
			liveTempData._preSelectLiveDetailId = liveTempData._liveDetailId;
			liveTempData._isCameFromEvent = true;
			liveTempData._returnView = StageSceneDefine.eViewId.Tour_Top;

			liveTempData._liveId = liveDetail.liveDataId;
			liveTempData._liveDetailId = liveDetail.id;

			// _tourDirectFlag stops PrepareEndView from restoring the previous play mode.
			// PrepareEndView then clears the flag.
			liveTempData._tourDirectFlag = true;

			SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Tour_Live_Select);
		}

		/// <summary>
		/// Same flow as PushMusicUnitSettingButton, but the slot comes from the pressed plate's
		/// selectIndex instead of always being the first one.
		/// </summary>
		public void PushMusicSettingButton(GameObject plateObject)
		{
			if (IsNotReact())
			{
				return;
			}
			WorkDataManager workDataManager = WorkDataManager.instance;
			LiveSelectTourDetailPlate tourDetailPlate = plateObject.GetComponent<LiveSelectTourDetailPlate>();
			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
			WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData;
			if (workDataManager.tourLiveDetailData.dictionary.ContainsKey(liveTempData._tourDetailId))
			{
				tourLiveDetailData = workDataManager.tourLiveDetailData.dictionary[liveTempData._tourDetailId];
			}
			else { return; }

			WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData data;
			if (tourLiveDetailData.liveDictionary.ContainsKey(tourDetailPlate.selectIndex))
			{
				data = tourLiveDetailData.liveDictionary[tourDetailPlate.selectIndex];
			}
			else { return; }


			MasterDataManager masterDataManager = MasterDataManager.instance;
			MasterLiveDetail.LiveDetail liveDetail = masterDataManager.masterLiveDetail.Get((int)data.liveDetailId);

			liveTempData._tourSelectedIndex = tourDetailPlate.selectIndex;

			liveTempData._preSelectLiveId = liveTempData._liveId;
			liveTempData._preSelectLiveDetailId = liveTempData._liveDetailId;
			liveTempData._isCameFromEvent = true;
			liveTempData._returnView = StageSceneDefine.eViewId.Tour_Top;

			liveTempData._liveId = liveDetail.liveDataId;
			liveTempData._liveDetailId = liveDetail.id;

			liveTempData._tourDirectFlag = true;
			SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Tour_Live_Select);
		}

		/// <summary>
		/// Opens party select for the pressed plate's slot. Besides the live IDs, it records the
		/// slot's unit for display and the song's difficulty.
		/// </summary>
		public void PushUnitSettingButton(GameObject plateObject)
		{
			if (IsNotReact())
			{
				return;
			}

			WorkDataManager workDataManager = WorkDataManager.instance;
			LiveSelectTourDetailPlate tourDetailPlate = plateObject.GetComponent<LiveSelectTourDetailPlate>();
			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
			WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData = null;
			if (workDataManager.tourLiveDetailData.dictionary.ContainsKey(liveTempData._tourDetailId))
			{
				tourLiveDetailData = workDataManager.tourLiveDetailData.dictionary[liveTempData._tourDetailId];
			}
			else { return; }

			WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData data = null;
			if (tourLiveDetailData.liveDictionary.ContainsKey(tourDetailPlate.selectIndex))
			{
				data = tourLiveDetailData.liveDictionary[tourDetailPlate.selectIndex];
			}
			else { return; }

			MasterDataManager masterDataManager = MasterDataManager.instance;
			MasterLiveDetail.LiveDetail liveDetail = masterDataManager.masterLiveDetail.Get((int)data.liveDetailId);

			liveTempData._tourSelectedIndex = tourDetailPlate.selectIndex;
			liveTempData._tourUnitDisplayId = data.unitId;

			liveTempData._preSelectLiveId = liveTempData._liveId;
			liveTempData._preSelectLiveDetailId = liveTempData._liveDetailId;
			liveTempData._isCameFromEvent = true;
			liveTempData._returnView = StageSceneDefine.eViewId.Tour_Top;

			liveTempData._liveId = liveDetail.liveDataId;
			liveTempData._liveDetailId = liveDetail.id;
			// The difficulty type is converted by its numeric value, so the two enums have to keep
			// matching numbers.
			int stepup = (int)liveDetail.difficultyType;
			liveTempData._selectDifficulty = (LiveDefine.eLiveDifficulty)stepup;

			liveTempData._tourDirectFlag = true;

			SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Tour_Live_Select_Party);
		}

		/// <summary>
		/// Called by the recommend popup. It saves the choice, clears the chosen part of every
		/// slot, refills it, loads any new assets and then redraws the plates. An index outside the
		/// three cases still saves and downloads whatever is pending, but resets nothing.
		/// </summary>
		public void CallbackRecommendRadioIndex(int index, bool musicFlag, bool unitFlag)
		{
			WorkDataManager workDataManager = WorkDataManager.instance;
			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;

			LocalData.TourLocalUserData tourLocalUserData = LocalData.instance.tourLocalUserData;
			tourLocalUserData.recommentType = index;
			tourLocalUserData.isMusicFlag = musicFlag;
			tourLocalUserData.isUnitFlag = unitFlag;
			// Saved before the refill because SetRandomMusicList reads isMusicFlag and
			// SetRecommendUnit reads isUnitFlag.
			tourLocalUserData.Save();
			switch (index)
			{
				case (int)WorkTourLiveDetailData.eRecommendResetStatus.All:
					workDataManager.tourLiveDetailData.ResetMusicUnitData(liveTempData._tourDetailId, WorkTourLiveDetailData.eRecommendResetStatus.All);
					SetRecommendLiveUnit();
					break;
				case (int)WorkTourLiveDetailData.eRecommendResetStatus.Music:
					workDataManager.tourLiveDetailData.ResetMusicUnitData(liveTempData._tourDetailId, WorkTourLiveDetailData.eRecommendResetStatus.Music);
					SetRandomMusicList();
					break;
				case (int)WorkTourLiveDetailData.eRecommendResetStatus.Unit:
					workDataManager.tourLiveDetailData.ResetMusicUnitData(liveTempData._tourDetailId, WorkTourLiveDetailData.eRecommendResetStatus.Unit);
					SetRecommendUnit();
					break;
			}


			// One download list is built from both pending lists, and each pending list is cleared
			// once it has been copied in.
			List<string> downloadList = new List<string>();
			//ダウンロードする曲がある場合
			if (_downloadJacketIdList.Count > 0)
			{
				for (int i = 0; i < _downloadJacketIdList.Count; i++)
				{
					MasterLiveData.LiveData liveData = MasterDataManager.instance.masterLiveData.Get(_downloadJacketIdList[i]);
					var jacketDownload = string.Format("jacket_{0:D4}.unity3d", liveData.jacketId);
					downloadList.Add(jacketDownload);
					var musicScoreDownload = string.Format("musicscores_m{0:D3}.bdb", liveData.id);
					downloadList.Add(musicScoreDownload);
					// Recording the ID here keeps later fills from queueing the same song again.
					_selectJacketIdList.Add((int)liveData.id);
				}

				_downloadJacketIdList.Clear();
			}
			//ダウンロードするユニットがある場合
			if (_downloadUnitIdList.Count > 0)
			{
				WorkCardData cardData = workDataManager.cardData;
				for (int j = 0; j < _downloadUnitIdList.Count; j++)
				{
					if (workDataManager.unitData.dictionary.ContainsKey(_downloadUnitIdList[j]))
					{
						WorkUnitData.UnitData unitData = workDataManager.unitData.dictionary[_downloadUnitIdList[j]];

						for (int i = 0; i < (int)WorkUnitData.eDefine.UNIT_CARD_NUM; i++)
						{
							if (cardData.ContainsSerialId((int)unitData.GetUnitSerial(i)))
							{
								WorkCardData.CardData cardDatas = cardData.GetCardDataWithSerial((int)unitData.GetUnitSerial(i));

								if (!_selectCardIdList.Contains((int)cardDatas.GetCardId()))
								{

									string cardName = string.Format("card_{0:D6}_s.unity3d", cardDatas.GetCardId());
									downloadList.Add(cardName);

									_selectCardIdList.Add((int)cardDatas.GetCardId());
								}
							}
						}
					}
				}
				_downloadUnitIdList.Clear();
			}



			if (downloadList.Count > 0)
			{
				// The plates are redrawn in the completion callback, so they only read jackets
				// after the download and load have finished.
				StartCoroutine(ResourcesManager.instance.DownloadAssetGroupWithLoadAsset(downloadList, () =>
				{
					SetMusicData();
				}, true));
			}
			else
			{
				SetMusicData();
			}
		}

		public void PushLiveInfoButton()
		{
			if (IsNotReact())
			{
				return;
			}
			TempData.LiveTempData tempData = TempData.instance.liveTemp;
			_popupManager.OpenTourLiveDataPopup(tempData._tourDetailId);
		}

		/// <summary>
		/// トレンドリストにある全て曲詳細IDを取得
		/// </summary>
		private void CreateTrendMusicList()
		{

			// Called once from AddLoadResource, before any fill. _nowTrendMax below is what
			// _nowTrendIndex wraps at.
			_trendLiveIdList = MasterDataManager.instance.masterTourTrendLive.GetTrendList(_eventId);

			_trendLiveDetailIdList = WorkDataUtil.GetTrendLiveDebutListForTour(_trendLiveIdList);

			_nowTrendMax = _trendLiveDetailIdList.Count;

		}

		/// <summary>
		/// Fills empty slots with songs in up to four passes, each resuming at slot doqnloadCount
		/// and keeping the slot's current unit. Song IDs that are not loaded yet go to
		/// _downloadJacketIdList. For example, with 3 empty slots, isMusicFlag on and two playable
		/// trend songs with different live IDs, pass one fills slots 0 and 1 and pass two fills
		/// slot 2 from all playable songs.
		/// </summary>
		private void SetRandomMusicList()
		{
			List<int> selectLiveDetailId = new List<int>();

			int doqnloadCount = 0;
			//空いてるところにランダムに楽曲を設定していきます

			WorkDataManager workDataManager = WorkDataManager.instance;
			TempData.LiveTempData tempData = TempData.instance.liveTemp;
			LocalData.TourLocalUserData tourLocalUserData = LocalData.instance.tourLocalUserData;
			WorkTourLiveDetailData.TourLiveDetailData workLiveData;
			if (workDataManager.tourLiveDetailData.dictionary.ContainsKey(tempData._tourDetailId))
			{
				workLiveData = workDataManager.tourLiveDetailData.dictionary[tempData._tourDetailId];
			}
			else
			{
				// If there is no slot data for this tour yet, it is created here before filling.
				workLiveData = workDataManager.tourLiveDetailData.SetWorkTourLiveDetailInitial(tempData._tourDetailId);
			}

			List<int> numberList = new List<int>();
			List<WorkLiveDetailData.LiveDetailData> liveDetailDataList = new List<WorkLiveDetailData.LiveDetailData>();//アクティブな全ライブ詳細ID
			List<WorkLiveDetailData.LiveDetailData> liveDetailIdList = new List<WorkLiveDetailData.LiveDetailData>();//トレンド分抜いた曲

			// The candidate pool is limited by the level range the player saved in local tour
			// settings.
			liveDetailDataList = WorkDataUtil.GetPlayableLiveDetailListForTour(tourLocalUserData.muscisLevelMin, tourLocalUserData.muscisLevelMax);

			if (_trendLiveIdList != null)
			{
				for (int idx = 0; idx < liveDetailDataList.Count; idx++)
				{
					if (_trendLiveIdList.Contains(liveDetailDataList[idx].GetLiveDataId()))
					{
						liveDetailIdList.Add(liveDetailDataList[idx]);
					}
				}

			}

			for (int idx = 0; idx < liveDetailIdList.Count; idx++)
			{
				numberList.Add(idx);
			}

			int basePosition = 0;
			int downloadPosition = 0;

			for (int idx = 0; idx < _liveNum; idx++)
			{
				// Only a positive liveDetailId counts as filled. Filling starts at slot
				// basePosition, so the code relies on the filled slots being the lowest ones.
				if (workLiveData.liveDictionary.ContainsKey(idx) && (int)workLiveData.liveDictionary[idx].liveDetailId > 0)
				{
					basePosition++;
				}
			}
			downloadPosition = _liveNum - basePosition;
			doqnloadCount = basePosition;

			var i = numberList.Count;
			// First pass: draw random trend songs without replacement. A song is skipped if its
			// live ID is already in some slot, and the pass stops at the first missing slot key.
			if (_trendLiveIdList != null && tourLocalUserData.isMusicFlag)
			{
				while ((selectLiveDetailId.Count < downloadPosition) && (i > 0))
				{
					int randomIndex = UnityEngine.Random.Range(0, numberList.Count);
					if (!selectLiveDetailId.Contains(numberList[randomIndex]))
					{
						WorkLiveDetailData.LiveDetailData liveDetailData = liveDetailIdList[numberList[randomIndex]];

						if (workLiveData.liveDictionary.ContainsKey(doqnloadCount))
						{
							if (!workLiveData.isSameLiveId(liveDetailData.GetLiveDataId()))
							{
								WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData workTourLiveData = workLiveData.liveDictionary[doqnloadCount];
								workLiveData.SetMusicUnitData(doqnloadCount, liveDetailData.GetId(), workTourLiveData.unitId);
								selectLiveDetailId.Add(numberList[randomIndex]);
								doqnloadCount++;

								if (!_selectJacketIdList.Contains(liveDetailData.GetLiveDataId()))
								{
									_downloadJacketIdList.Add(liveDetailData.GetLiveDataId());
								}
							}
						}
						else
						{
							break;
						}
					}
					// The drawn index is removed whether it was used or skipped, so each pass
					// tries every candidate at most once and ends when i reaches zero.
					numberList.RemoveAt(randomIndex);
					i--;
				}
			}
			// Second pass: the same random draw from all playable songs, with the selection record
			// cleared.
			if (doqnloadCount < _liveNum)
			{
				numberList.Clear();
				for (int idx = 0; idx < liveDetailDataList.Count; idx++)
				{
					numberList.Add(idx);
				}
				i = numberList.Count;
				selectLiveDetailId.Clear();
				while ((doqnloadCount < _liveNum) && (i > 0))
				{
					int randomIndex = UnityEngine.Random.Range(0, numberList.Count);
					if (!selectLiveDetailId.Contains(numberList[randomIndex]))
					{
						WorkLiveDetailData.LiveDetailData liveDetailData = liveDetailDataList[numberList[randomIndex]];

						if (workLiveData.liveDictionary.ContainsKey(doqnloadCount))
						{
							if (!workLiveData.isSameLiveId(liveDetailData.GetLiveDataId()))
							{
								WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData workTourLiveData = workLiveData.liveDictionary[doqnloadCount];
								workLiveData.SetMusicUnitData(doqnloadCount, liveDetailData.GetId(), workTourLiveData.unitId);
								selectLiveDetailId.Add(numberList[randomIndex]);
								doqnloadCount++;

								if (!_selectJacketIdList.Contains(liveDetailData.GetLiveDataId()))
								{
									_downloadJacketIdList.Add(liveDetailData.GetLiveDataId());
								}
							}
						}
						else
						{
							break;
						}
					}
					numberList.RemoveAt(randomIndex);
					i--;
				}
			}
			//DL配置でもまだ足りない場合にトレンドで追加
			if (doqnloadCount < _liveNum)
			{
				// Third pass: takes trend songs in order from _nowTrendIndex. Unlike the random
				// passes, it does not check isSameLiveId.
				int loopCount = doqnloadCount;
				// Runs one step past _liveNum, but a step whose slot key is missing does
				// nothing, so at most the existing slots are filled.
				for (int f = loopCount; f <= _liveNum; f++)
				{
					if (workLiveData.liveDictionary.ContainsKey(doqnloadCount))
					{
						if (_nowTrendIndex < _trendLiveDetailIdList.Count)
						{
							WorkLiveDetailData.LiveDetailData liveDetailData = _trendLiveDetailIdList[_nowTrendIndex];
							WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData workTourLiveData = workLiveData.liveDictionary[doqnloadCount];
							workLiveData.SetMusicUnitData(doqnloadCount, liveDetailData.GetId(), workTourLiveData.unitId);

							if (!_selectJacketIdList.Contains(liveDetailData.GetLiveDataId()) && !_downloadJacketIdList.Contains(liveDetailData.GetLiveDataId()))
							{
								_downloadJacketIdList.Add(liveDetailData.GetLiveDataId());
							}

							doqnloadCount++;
						}

						_nowTrendIndex++;
						// For example, with 4 trend songs, index 3 becomes 4 and wraps to 0.
						if (_nowTrendIndex >= _nowTrendMax)
						{
							_nowTrendIndex = 0;
						}
					}
				}
			}

			// Last pass: takes the Debut difficulty of each song in tempData.tourWorkLiveDataList,
			// in list order, skipping any song whose live ID already sits in a slot.
			if (doqnloadCount < _liveNum)
			{
				var liveList = tempData.tourWorkLiveDataList;
				for (int rp = 0; rp < liveList.Count; rp++)
				{
					if (doqnloadCount >= _liveNum)
					{
						break;
					}

					if (workLiveData.liveDictionary.ContainsKey(doqnloadCount)
						&& !workLiveData.isSameLiveId(liveList[rp].GetId()))
					{
						WorkLiveDetailData.LiveDetailData liveDetailData = liveList[rp].GetLiveDetailData(LiveDefine.eLiveDifficulty.Debut);
						WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData workTourLiveData = workLiveData.liveDictionary[doqnloadCount];
						workLiveData.SetMusicUnitData(doqnloadCount, liveDetailData.GetId(), workTourLiveData.unitId);

						if (!_selectJacketIdList.Contains(liveDetailData.GetLiveDataId()) && !_downloadJacketIdList.Contains(liveDetailData.GetLiveDataId()))
						{
							_downloadJacketIdList.Add(liveDetailData.GetLiveDataId());
						}

						doqnloadCount++;
					}
				}
			}
		}

		/// <summary>
		/// Gives every slot without a unit a unit. It uses the player's saved per-slot choice when
		/// isUnitFlag is on, otherwise the strongest complete unit for that slot's song, and
		/// otherwise the main unit. Chosen unit IDs are queued in _downloadUnitIdList for card
		/// downloads.
		/// </summary>
		private void SetRecommendUnit()
		{
			WorkDataManager workDataManager = WorkDataManager.instance;

			MasterDataManager masterDataManager = MasterDataManager.instance;

			WorkUnitData unitData = workDataManager.unitData;
			TempData.LiveTempData tempData = TempData.instance.liveTemp;
			LocalData.TourLocalUserData tourLocalUserData = LocalData.instance.tourLocalUserData;
			WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData = null;
			if (workDataManager.tourLiveDetailData.dictionary.ContainsKey(tempData._tourDetailId))
			{
				tourLiveDetailData = workDataManager.tourLiveDetailData.dictionary[tempData._tourDetailId];
			}

			if (tourLiveDetailData != null)
			{
				for (int idx = 0; idx < _liveNum; idx++)
				{
					if (tourLiveDetailData.liveDictionary.ContainsKey(idx))
					{
						WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData tourData = tourLiveDetailData.liveDictionary[idx];

						// A positive unit ID that no longer exists is replaced with the
						// LiveRecommend marker, keeping the slot's live number and song.
						if (tourData.unitId > 0 && (!unitData.IsUnitExist(tourData.unitId)))
						{
							int tempLiveNum = tourData.liveNum;
							int templiveDetailId = tourData.liveDetailId;
							tourData.SetLiveMusicUnitData(tempLiveNum, templiveDetailId, (int)LocalDefine.ManagementID.LiveRecommend);
						}

						// Only slots whose unit ID is zero or less get a new unit. Slots with a
						// positive ID keep theirs.
						if (tourData.unitId <= 0)
						{
							int resultUnit = 0;

							if (tourLocalUserData.isUnitFlag)
							{
								bool voiceSetFlag = false;
								int unitId = tourLocalUserData.GetSaveUnit(idx);
								WorkUnitData.UnitData workUnitData = null;
								// RANDOM leaves resultUnit at 0 so the power search below decides.
								// RECENT takes the main unit. Any other value is used directly if
								// the player still owns that unit.
								switch (unitId)
								{
									case (int)WorkUnitData.eSelectDefine.RANDOM:
										//リストに登録してあるもので適正が高いものを選ぶ
										break;
									case (int)WorkUnitData.eSelectDefine.RECENT:
										voiceSetFlag = true;
										workUnitData = unitData.GetMainUnit();
										resultUnit = workUnitData.unitId;
										break;
									default:
										if (workDataManager.unitData.dictionary.ContainsKey(unitId))
										{
											//外部からの設定ではボイスの再生がないのでとりあえずtrueに
											voiceSetFlag = true;
											workUnitData = unitData.dictionary[unitId];
											resultUnit = workUnitData.unitId;
										}
										break;
								}
								//対象のユニットが存在しない場合（削除したなど）はおすすめにする
								if (voiceSetFlag)
								{
									if (!workDataManager.unitData.IsUnitExist(resultUnit))
									{
										resultUnit = 0;
									}
								}

							}

							MasterLiveDetail.LiveDetail liveDetail = masterDataManager.masterLiveDetail.Get((int)tourData.liveDetailId);
							MasterLiveData.LiveData liveData = (liveDetail != null) ? SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.Get((int)liveDetail.liveDataId) : null;
							// Checks unit IDs from UNIT_MIN to GetUnitMaxNum inclusive and skips
							// units with an empty position. It keeps the highest Total tour
							// parameter for the slot's song, and ties keep the lower ID because
							// the comparison is strict. If every score is 0, resultUnit stays 0.
							if (liveData != null && resultUnit == 0)
							{
								int livepower = 0;
								for (int i = (int)WorkUnitData.eDefine.UNIT_MIN; i <= StageUtil.GetUnitMaxNum(); i++)
								{
									int unitlivepower = 0;
									if (workDataManager.unitData.dictionary.ContainsKey(i))
									{
										//バックアップから取りに行った際　中身がない場合は想定外だがスルーする（除外にする）
										bool unitSet = true;
										WorkUnitData.UnitData workUnitData = workDataManager.unitData.dictionary[i];
										for (int j = 0; j < (int)WorkUnitData.eDefine.UNIT_CARD_NUM; j++)
										{
											int cardSerialId = workUnitData.GetUnitSerial(j);
											if (cardSerialId == 0)
											{
												unitSet = false;
											}
										}
										//ユニットが成立していない場合はスルーする
										if (unitSet)
										{
											unitlivepower = WorkDataUtil.GetBasicParameter(i, (int)liveData.type, (int)tourData.liveDetailId, EventDefine.eEventType.Tour, EventDefine.eEventParameterType.Total); ;
											if (livepower < unitlivepower)
											{
												livepower = unitlivepower;
												resultUnit = i;
											}
										}
									}
								}
							}


							// Only a unit chosen here is queued for card download. The main unit
							// used as the fallback is not queued.
							if (resultUnit > 0)//ユニットがいればそのまま設定
							{
								tourLiveDetailData.SetMusicUnitData(tourData.liveNum, tourData.liveDetailId, resultUnit);
								_downloadUnitIdList.Add(resultUnit);//リストに該当IDを登録しておく
							}
							else
							{
								//最初のデッキを設定する
								WorkUnitData.UnitData workUeUnitData = unitData.GetMainUnit();
								tourLiveDetailData.SetMusicUnitData(tourData.liveNum, tourData.liveDetailId, workUeUnitData.unitId);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Called by the popup manager when an item is picked. An ID of zero or less shows the "not
		/// set" label, but the ID is still stored.
		/// </summary>
		public void CallbackLiveItemSet(int itemId)
		{
			MasterString masterString = MasterDataManager.instance.masterString;
			WorkTourUserData.TourUserData tourUserData = WorkDataManager.instance.tourUserData.tourUserData;
			tourUserData.eventUseItemId = itemId;
			if (itemId > 0)
			{
				_liveItemLabel.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_SETTING);
			}
			else
			{
				_liveItemLabel.text = masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_NON_SETTING);
			}
		}

		/// <summary>
		/// Drops the event BGM from the scene resource list before going back to area select.
		/// </summary>
		public override void OnClickBackButton()
		{
			if (_isChangeScene || _isActiveStaminaPopup || _popupManager.IsOpen() || !_isFinishSceneIn)
			{
				return;
			}
			//ライブ終了・戻る

			var bgm_event_id = string.Format("b/bgm_event_{0}.acb", _eventId);
			SceneManager.instance.RemoveResourceList(bgm_event_id);

			SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Tour_Area_Select);
		}

		/// <summary>
		/// Checks in this order: tutorial and stamina popup swallow the key; an open popup is
		/// closed with the cancel SE; a busy view ignores the key; otherwise the cancel SE plays
		/// and the normal back action runs.
		/// </summary>
		public override void OnPushOsBackKey()
		{
			if (_isTutorial)
			{
				return;
			}

			if (_isActiveStaminaPopup)
			{
				return;
			}

			if (_popupManager.IsOpen())
			{
				_popupManager.Close();
				AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
				return;
			}

			if (_isPlayAnime || _isChangeScene || !_isFinishSceneIn)
			{
				return;
			}
			AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
			OnClickBackButton();
		}

		/// <summary>
		/// Locks input for the rest of this view's life, then decides the play mode for the next
		/// view. The mode reverts unless the next view is party select or Live_Single, or a tour
		/// button set _tourDirectFlag. The footer disabled in Init comes back except when heading
		/// to Tour_Live_Select.
		/// </summary>
		public override void PrepareEndView()
		{
			_isPlayAnime = true;
			_isChangeScene = true;

			StageSceneDefine.eViewId nextViewId = SceneManager.instance.GetNextViewId();
			//遷移先がホームでなく現在の終了がライブ本体でないならば元のモード
			TempData.LiveTempData tempData = TempData.instance.liveTemp;
			if ((nextViewId != StageSceneDefine.eViewId.Live_Select_Party_Select) &&
				(nextViewId != StageSceneDefine.eViewId.Live_Single) &&
				!tempData._tourDirectFlag)
			{
				tempData._playMode = tempData._preSelectPlayMode;
				tempData.EventReturnDataClear();
			}

			tempData._tourDirectFlag = false;

			if (nextViewId != StageSceneDefine.eViewId.Tour_Live_Select)
			{
				SceneManager.instance.SetFooterAllEnable();
			}

			_viewInOutAnime.PlayOutAnimation();
			SceneManager.instance.PlayTitleBarSceneOutAnimation();
		}

		private void OnFinishAnime()
		{
			_isPlayAnime = false;
		}

		/// <summary>
		/// Reached only through the out-animation delegate registered by name in Init.
		/// </summary>
		private void FinishSceneOutAnime()
		{
			SceneManager.instance.EndView();
		}

		/// <summary>
		/// Frees the popup downloads and the atlases. When leaving the three tour views, the event
		/// BGM asset is released. When staying in them, the BGM entry is only removed from the
		/// scene resource list, and only if this view queued it.
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_popupManager.downloadList);

			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);
			if ((SceneManager.instance.GetNextViewId() != StageSceneDefine.eViewId.Tour_Area_Select) &&
				(SceneManager.instance.GetNextViewId() != StageSceneDefine.eViewId.Tour_Live_Select_Party) &&
				(SceneManager.instance.GetNextViewId() != StageSceneDefine.eViewId.Tour_Live_Select))
			{
				var bgm_event_id = string.Format("b/bgm_event_{0}.acb", _eventId);
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset(bgm_event_id);//該当キーのアセットを開放する
			}
			else
			{
				if (_isDownloadMusicFlag)
				{
					var bgm_event_id = string.Format("b/bgm_event_{0}.acb", _eventId);
					SceneManager.instance.RemoveResourceList(bgm_event_id);
				}
			}

		}

		/// <summary>
		/// Registered as the popup manager's start-confirm callback. If the speed popup option is
		/// on, StartConnectApi is passed as that popup's callback for the first slot's song;
		/// otherwise it runs at once.
		/// </summary>
		public void PushStartLiveConfirm()
		{
			TempData.LiveTempData tempData = TempData.instance.liveTemp;
			WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData = WorkDataManager.instance.tourLiveDetailData.dictionary[tempData._tourDetailId];
			if (LocalData.instance.option.isDisplaySpeedPopup)
			{
				int liveKey = (int)tourLiveDetailData.liveDictionary[(int)WorkTourLiveDetailData.eMusicNumber.ONE].liveDetailId;
				SceneManager.instance.OpenLiveSettingPopup(liveKey,
					() => { StartConnectApi(); },
					null,
					null,
					SettingPopup.eDispSettingType.Speend_Only,
					false);
			}
			else
			{
				StartConnectApi();
			}
		}

		/// <summary>
		/// Sets _isChangeScene before the request so input stays blocked while it runs. The error
		/// callbacks in StartConnect clear it again.
		/// </summary>
		private void StartConnectApi()
		{
			TempData.LiveTempData tempData = TempData.instance.liveTemp;
			//現在の選曲情報（ライブID、ライブ詳細ID）をここで仮登録しておく
			tempData._preSelectLiveId = tempData._liveId;
			tempData._preSelectLiveDetailId = tempData._liveDetailId;
			tempData._isCameFromEvent = true;
			tempData._returnView = StageSceneDefine.eViewId.Tour_Top;
			_isChangeScene = true;

			StartCoroutine("StartConnect");
		}

		/// <summary>
		/// Removes the SE card's voice bank from the scene resource list, then hands TourUtil five
		/// card IDs taken from tempData._unitCardData. That list therefore has to hold at least
		/// five entries.
		/// </summary>
		private void PlayLeaderCardSe()
		{
			SceneManager.instance.RemoveResourceList(string.Format("v/card_{0}.acb", _seCardId));

			List<int> randomList = new List<int>();
			TempData.LiveTempData tempData = TempData.instance.liveTemp;
			for (int i = 0; i < 5; ++i)
			{
				int cardId = (int)tempData._unitCardData[i].GetCardId();
				randomList.Add(cardId);
			}
			TourUtil.PlayRndVoiceWithAction(true, randomList);
		}

		/// <summary>
		/// Does nothing while the liveStart bit is set. Every result path clears the bit, and both
		/// error paths also clear _isChangeScene. Slot data is copied into temp data by SetLiveInfo
		/// before TourStartTask is created.
		/// </summary>
		private IEnumerator StartConnect()
		{
			if (!_taskRequestFlags[(int)eTaskFlag.liveStart])
			{
				_taskRequestFlags[(int)eTaskFlag.liveStart] = true;

				System.Action<NetworkTask.ResultCode> fnEndConnect = (code) =>
				{
					_taskRequestFlags[(int)eTaskFlag.liveStart] = false;
					OnEndConnect(code);
				};

				System.Action<NetworkTask.ResultCode> fnConnectError = (code) =>
				{
					_taskRequestFlags[(int)eTaskFlag.liveStart] = false;
					_isChangeScene = false;
					ConnectError(code);
				};

				System.Action<int> fnCallbackConnectError = (error) =>
				{
					_taskRequestFlags[(int)eTaskFlag.liveStart] = false;
					_isChangeScene = false;
					CallbackConnectError(error);
				};


				TempData.LiveTempData liveTempData = TempData.instance.liveTemp;
				liveTempData._tourStep = TempData.LiveTempData.eLiveTourStep.First;
				SetLiveInfo();
				TourStartTask task = new TourStartTask();
				task.SetParameter(false, true);


				yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, fnEndConnect, fnConnectError, fnCallbackConnectError));
			}
		}

		/// <summary>
		/// Copies every slot into tempData._tourLiveList, reusing existing entries and appending
		/// new ones. It reads slot keys 0 to Count-1 and expects each slot's unit and song to exist
		/// in work and master data. It fills the detail and live IDs, the unit, each position's
		/// serial and costume, and the supporter serials for that unit and song.
		/// </summary>
		private void SetLiveInfo()
		{
			WorkDataManager workDataManager = WorkDataManager.instance;
			MasterDataManager masterDataManager = MasterDataManager.instance;

			TempData.LiveTempData liveTempData = TempData.instance.liveTemp;


			WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData = workDataManager.tourLiveDetailData.dictionary[liveTempData._tourDetailId];


			//plateからの情報でデータは作る
			liveTempData.TourLiveUnitDataClear();

			for (int i = 0; i < tourLiveDetailData.liveDictionary.Count; i++)
			{
				TempData.LiveTempData.TourLiveInfo tourInfo;
				if (liveTempData._tourLiveList.Count > i)
				{
					tourInfo = liveTempData._tourLiveList[i];
				}
				else
				{
					tourInfo = new TempData.LiveTempData.TourLiveInfo();
					liveTempData._tourLiveList.Add(tourInfo);
				}

				tourInfo.CreateLists();
				WorkUnitData.UnitData workUnitData = workDataManager.unitData.dictionary[(int)tourLiveDetailData.liveDictionary[i].unitId];
				tourInfo.liveDetailId = tourLiveDetailData.liveDictionary[i].liveDetailId;
				MasterLiveDetail.LiveDetail masterLiveDetailData = masterDataManager.masterLiveDetail.Get((int)tourInfo.liveDetailId);
				tourInfo.liveId = masterLiveDetailData.liveDataId;

				tourInfo.settingUnit = workUnitData.unitId;

				List<int> serialIdList = new List<int>();
				for (int j = 0; j < (int)WorkUnitData.eDefine.UNIT_CARD_NUM; j++)
				{
					tourInfo.liveSerialIdList[j] = workUnitData.GetUnitSerial(j);
					tourInfo.liveDressIdList[j] = workUnitData.GetCostumeId(j);
					serialIdList.Add((int)workUnitData.GetUnitSerial(j));
				}

				List<WorkCardData.CardData> supporterList = WorkDataUtil.GetSupporterList((int)tourInfo.settingUnit, (int)tourInfo.liveDetailId);
				List<ObscuredInt> supporterSerialId = new List<ObscuredInt>();
				for (int j = 0; j < supporterList.Count; j++)
				{
					supporterSerialId.Add(supporterList[j].serialId);
				}
				tourInfo.supporterSerialIdList = supporterSerialId;

				liveTempData._tourLiveList[i] = tourInfo;
			}
		}

		private void FinishSoundDownLoad()
		{

		}

		/// <summary>
		/// Runs when the stamina popup closes. If _checkHealStamina was set, it clears that flag
		/// and retries the start with staminaCallBackFlag true, so a still-short stamina does not
		/// reopen the shop.
		/// </summary>
		private void CloseStaminaPopup()
		{
			_isActiveStaminaPopup = false;
			if (TempData.instance.liveTemp._checkHealStamina)
			{
				TempData.instance.liveTemp._checkHealStamina = false;
				PushLiveStartButton(true);
			}
		}

		private void OpenStaminaPopup()
		{
			_staminaHealClass.Open(ShopHealStaminaSequence.eMode.FINISH_DIRECT_USE_ITEM, CloseStaminaPopup);
		}

		/// <summary>
		/// Returns true while any of the five states should block input.
		/// </summary>
		private bool IsNotReact()
		{
			if(_isPlayAnime || _isChangeScene || _isActiveStaminaPopup || _popupManager.IsOpen() || !_isFinishSceneIn)
			{
				return true;
			}
			return false;
		}

		#region　通信
		/// <summary>
		/// On success the voice plays before the change to Live_Single, and PrepareEndView keeps
		/// the tour play mode for that target. Any other result re-enables input.
		/// </summary>
		private void OnEndConnect(NetworkTask.ResultCode error)
		{
			if (error == NetworkTask.ResultCode.SUCCESS)
			{
				//カードのボイスを取っておく
				PlayLeaderCardSe();
				SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Live_Single);
			}
			else
			{
				_isChangeScene = false;
			}
		}

		private void ConnectError(NetworkTask.ResultCode error)
		{
		}

		/// <summary>
		/// Only the two listed codes get a popup here. Its title button clears the tour and live
		/// play data, clears the local live data if that manager exists, and then performs a
		/// software reset.
		/// </summary>
		private void CallbackConnectError(int error)
		{
			switch (error)
			{
				case 2051://バージョンが違います
					SceneManager.instance.OpenErrorPopup(
						MasterDataManager.instance.GetStaticText(StaticText.TextId.System0008),//エラー
						MasterDataManager.instance.GetStaticText(StaticText.TextId.System0012),//最新データに更新してください
						Popup.eButtonType.TITLE,
						null,
						() =>
						{
							LocalData.instance.livePlay.ResetTourPlayData();
							LocalData.instance.livePlay.Reset();
							if(!LocalDataManager.IsInstanceEmpty())
							{
								var localLiveData = LocalDataManager.instance.localLiveData;
								localLiveData.Reset();
							}

							Cute.ISoftwareReset.SoftwareReset();
						},
						true);
					break;
				case 10001://派遣アイテムが存在しません
					SceneManager.instance.OpenErrorPopup(
						                                    MasterDataManager.instance.GetStaticText(StaticText.TextId.System0041),//エラー（３桁目）
						                                    MasterDataManager.instance.GetStaticText(StaticText.TextId.ServerError11004),//派遣アイテムが存在しません
						Popup.eButtonType.TITLE,
						null,
						() =>
						{
							LocalData.instance.livePlay.ResetTourPlayData();
							LocalData.instance.livePlay.Reset();
							if (!LocalDataManager.IsInstanceEmpty())
							{
								var localLiveData = LocalDataManager.instance.localLiveData;
								localLiveData.Reset();
							}

							Cute.ISoftwareReset.SoftwareReset();
						},
						true);
					break;
			}
		}

		#endregion
	}
}
