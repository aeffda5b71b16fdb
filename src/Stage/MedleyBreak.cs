/*
 * Runs the interval screen shown between the songs of a medley live. Start queues the asset
 * bundles: every medley song's jacket, the current song's audio, the open medley event's encore
 * jacket, the background and the life-gauge animation. It then starts the load. FinishLoad loads
 * the UI atlases, and their callback runs Init, which fills sprites, labels, jackets, clear
 * stamps, buttons and the life gauge from the shared live temp data. Button handlers do nothing
 * while a popup is open or once PrepareEndView has set _isSceneOutAnime. The end of the out
 * animation starts a network request, and its success stops the song and ends the view.
 */
namespace Stage
{
	public class MedleyBreak : ViewBase
	{
		[UnityEngine.SerializeField]
		private UISprite _medleyTitleSprite;

		[UnityEngine.SerializeField]
		private System.Collections.Generic.List<UnityEngine.GameObject> _clearStampList;

		[UnityEngine.SerializeField]
		private System.Collections.Generic.List<UITexture> _jacketTextureList;

		[UnityEngine.SerializeField]
		private UISprite _difficultyRibbonSprite;

		[UnityEngine.SerializeField]
		private UISprite _musicTypeIcon;

		[UnityEngine.SerializeField]
		private UILabel _musicTitleText;

		[UnityEngine.SerializeField]
		private UILabel _lbHakoyure;

		[UnityEngine.SerializeField]
		private UISprite _lifeBarFrame;

		[UnityEngine.SerializeField]
		private UISprite _lifeBar;

		[UnityEngine.SerializeField]
		private UnityEngine.GameObject _lifeMaxSprite;

		[UnityEngine.SerializeField]
		private UILabel _lifeValueText;

		[UnityEngine.SerializeField]
		private UILabel[] _arrLevelLabel;

		[UnityEngine.SerializeField]
		private UITexture _encoreJacketTexture;

		[UnityEngine.SerializeField]
		private StageButton2D _breakButton;

		[UnityEngine.SerializeField]
		private StageButton2D _nextLiveButton;

		[UnityEngine.SerializeField]
		private UILabel _breakButtonText;

		[UnityEngine.SerializeField]
		private UILabel _nextLiveButtonText;

		[UnityEngine.SerializeField]
		private ViewInOutAnime _viewInOutAnime;

		[UnityEngine.SerializeField]
		private StageButton2D _liveSwitchButton;

		[UnityEngine.SerializeField]
		private UISprite _liveSwitchButtonIcon;

		[UnityEngine.SerializeField]
		private UISprite _liveSwitchButtonText;

		[UnityEngine.SerializeField]
		private StageButton2D _liveSettingButton;

		[UnityEngine.SerializeField]
		private MedleyBreakPopupManager _popupManager;

		/// <summary>
		/// True once PrepareEndView has begun the out animation; every button handler checks it so
		/// presses during the transition are ignored.
		/// </summary>
		private bool _isSceneOutAnime;

		/// <summary>
		/// Set in Start from open events of type 3 that have medley master data; if several match,
		/// the last one wins. Stays null when none match, and then Init leaves the encore jacket
		/// untouched.
		/// </summary>
		private MasterMedleyData.MedleyData _medleyData;

		/// <summary>
		/// Created lazily by SetLifeHealBar the first time life drops below a quarter, then reused
		/// and only hidden or replayed.
		/// </summary>
		private MelvefenPlayer _lifeGaugeAnime;

		private const string JACKET_M_ASSET_PATH = "Jacket/{0:D4}/jacket_{0:D4}_m";

		private const string TITLE_SPRITE_NAME = "ev_300_text_live_title_{0:D2}";

		private const string ICON_SPRITE_NAME = "icon_type_{0:D2}";

		private const string DIFFICULTY_SPRITE_NAME = "icon_live_difficulty_{0:D2}";

		private const string ANIME_GAUGE_NAME = "Anime/Live/Common/pf_fl_liv_life_00";

		private const string ANIME_NAME_DANGER = "danger";

		private const int ANIME_GAUGE_SORT_ORDER = 1300;

		private const float ANIME_GAUGE_POS_OFFSET_X = 1.3f;

		private const int SOUND_FADE_TIME = 1000;

		private const int INDEX_STR_BREAK = 21;

		private const int INDEX_STR_NEXT_LIVE = 22;

		private const int INDEX_STR_LIFE_VALUE = 5;

		public const int BG_ID = 5002;

		private const int JACKET_COUNT = 4;

		private readonly UnityEngine.Color MASK_COLOR;

		private readonly System.Collections.Generic.List<string> _atlasList;

		public MedleyBreak()
			: base()
		{
			// Grey tint given to the jackets of songs already cleared, together with their clear
			// stamp.
			MASK_COLOR = new UnityEngine.Color(0.65f, 0.65f, 0.65f);
			_atlasList = new System.Collections.Generic.List<string>
			{
				"Atlas/Medley/MedleyCommon",
				"Atlas/Scene/LiveSelect/LiveSelect"
			};
			// Four slots: the medley songs take the leading indices and index 3 holds the encore
			// level.
			_arrLevelLabel = new UILabel[4];
		}

		private void Start()
		{
			SceneManager instance = SingletonMonoBehaviour<SceneManager>.instance;
			instance.AddLoadResource("anime_fl_cmn_footer_01.unity3d");
			instance.AddLoadResource("anime_fl_cmn_fukidashi_00.unity3d");
			instance.AddLoadResource("anime_fl_cmn_new_00.unity3d");
			instance.AddLoadResource("anime_fl_cmn_staminamax_00.unity3d");
			instance.AddLoadResource("anime_fl_cmn_staminarecovery_00.unity3d");
			// The out callback is wired here, before PrepareEndView can play the out animation, so
			// its end always reaches FinishSceneOutAnime and the network request.
			_viewInOutAnime.Init();
			EventDelegate eventDelegate = new EventDelegate(this, "FinishSceneOutAnime");
			_viewInOutAnime.SetOutCallBack(eventDelegate);
			instance.AddLoadResource("atlas_scene_liveselect.unity3d");
			instance.AddLoadResource("atlas_medleycommon.unity3d");
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			MasterLiveDetail masterLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
			MasterLiveData masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData;
			MasterMedleyData masterMedleyData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData;
			for (int i = 0; i < liveTemp._medleyLiveDetailIdList.Count; i++)
			{
				MasterLiveDetail.LiveDetail liveDetail = masterLiveDetail.dictionary[liveTemp._medleyLiveDetailIdList[i]];
				MasterLiveData.LiveData liveData = masterLiveData.dictionary[liveDetail.liveDataId];
				instance.AddLoadResource(string.Format("jacket_{0:D4}.unity3d", liveData.jacketId));
				// _medleyStep is 1-based, so the current song sits at index _medleyStep - 1; for
				// step 2, only the song at index 1 has its audio queued.
				if (i == (liveTemp._medleyStep - 1))
				{
					instance.AddLoadResource(string.Format("l/song_{0:D4}.acb", liveData.musicDataId));
				}
			}
			System.Collections.Generic.List<WorkEventData.OpenEventInfo> openEventList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventList();
			if (openEventList != null)
			{
				for (int j = 0; j < openEventList.Count; j++)
				{
					if (openEventList[j].eventType != 3 || masterMedleyData.Get(openEventList[j].eventId) == null)
					{
						continue;
					}
					_medleyData = masterMedleyData.Get(openEventList[j].eventId);
					MasterLiveData.LiveData encoreLiveData = masterLiveData.dictionary[_medleyData.eventLiveId];
					instance.AddLoadResource(string.Format("jacket_{0:D4}.unity3d", encoreLiveData.jacketId));
					// Creates medley work data only when none exists, recording the event id that
					// Init later reads to find the encore live.
					if (SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData == null)
					{
						SingletonMonoBehaviour<WorkDataManager>.instance.CreateMedleyWorkData();
						WorkMedleyUserData.MedleyUserData medleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
						medleyUserData.eventId = openEventList[j].eventId;
					}
				}
			}
			instance.AddLoadResource(string.Format("bg_{0:D4}.unity3d", 5002));
			instance.AddLoadResource("anime_fl_liv_life_00.unity3d");
			instance.StartLoad();
		}

		public override void FinishLoad()
		{
			// Atlases are loaded after the bundles, and Init runs only in their callback so the
			// sprite names it sets can resolve.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(_atlasList, FinishLoadAtlas);
		}

		private void FinishLoadAtlas()
		{
			Init();
			// The loading fade-out starts half a second after Init has filled the screen.
			NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut);
		}

		public override void StartViewProcess()
		{
			_viewInOutAnime.PlayInAnimation();
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();
		}

		private void Init()
		{
			// Cleared again here so the buttons respond after a fresh initialisation.
			_isSceneOutAnime = false;
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			SingletonMonoBehaviour<SceneManager>.instance.SetBgId(StageSceneDefine.eBgId.MedleyBreak);
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// The medley type picks the title sprite and type icon by two-digit suffix, e.g. type
			// 3 gives "ev_300_text_live_title_03".
			NGUISurpport.ChangeSprite(_medleyTitleSprite, string.Format("ev_300_text_live_title_{0:D2}", liveTemp._medleyType));
			NGUISurpport.ChangeSprite(_musicTypeIcon, string.Format("icon_type_{0:D2}", liveTemp._medleyType));
			NGUISurpport.ChangeSprite(_difficultyRibbonSprite, string.Format("icon_live_difficulty_{0:D2}", (int)liveTemp._selectDifficulty));
			// LiveDefine.MEDLEY_MUSIC_NAME_INDEX maps the medley type to the string index of its
			// title.
			_musicTitleText.text = masterString.GetText(MasterString.eCategory.EventMedley, LiveDefine.MEDLEY_MUSIC_NAME_INDEX[(int)liveTemp._medleyType]);
			_popupManager.Init();
			_popupManager.CreateBreakConfirmPopup();
			SetQualityButtonImage();
			MasterLiveDetail masterLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
			MasterLiveData masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData;
			for (int i = 0; i < liveTemp._medleyLiveDetailIdList.Count; i++)
			{
				MasterLiveDetail.LiveDetail liveDetail = masterLiveDetail.dictionary[liveTemp._medleyLiveDetailIdList[i]];
				MasterLiveData.LiveData liveData = masterLiveData.dictionary[liveDetail.liveDataId];
				// The medium jacket path repeats the four-digit id, e.g. jacketId 12 gives
				// "Jacket/0012/jacket_0012_m"; the bundle for it was queued in Start.
				_jacketTextureList[i].mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format("Jacket/{0:D4}/jacket_{0:D4}_m", liveData.jacketId)) as UnityEngine.Texture2D;
				UILabel uILabel = _arrLevelLabel[i];
				if (uILabel != null)
				{
					uILabel.text = liveDetail.totalLevel.ToString();
				}
				if (i == (liveTemp._medleyStep - 1))
				{
					// A temporary work record is built only to read the music id, offset and
					// length, so the current song's preview can play with a fade of 1000.
					WorkLiveData.LiveData previewLiveData = new WorkLiveData.LiveData();
					previewLiveData.SetId((int)liveDetail.liveDataId);
					SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet(previewLiveData.GetMusicId());
					SingletonMonoBehaviour<AudioManager>.instance.PlaySongPreview(previewLiveData.GetMusicSoundOffset(), previewLiveData.GetMusicSoundLength(), 1000);
				}
			}
			WorkMedleyUserData.MedleyUserData medleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
			MasterMedleyData.MedleyData medleyData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData.Get(medleyUserData.eventId);
			// The encore level is shown only when the encore live exists in master data. Its
			// detail id is taken for the selected difficulty, so the level matches what the player
			// chose.
			if (masterLiveData.dictionary.ContainsKey(medleyData.eventLiveId))
			{
				MasterLiveData.LiveData encoreLiveData = masterLiveData.dictionary[medleyData.eventLiveId];
				CodeStage.AntiCheat.ObscuredTypes.ObscuredInt difficulty = encoreLiveData.GetDifficulty(liveTemp._selectDifficulty);
				MasterLiveDetail.LiveDetail encoreLiveDetail = masterLiveDetail.dictionary[difficulty];
				UILabel encoreLevelLabel = _arrLevelLabel[3];
				if (encoreLevelLabel != null)
				{
					encoreLevelLabel.text = encoreLiveDetail.totalLevel.ToString();
				}
			}
			for (int j = 0; j < liveTemp._medleyLiveDetailIdList.Count; j++)
			{
				// Songs before the current step are cleared. For step 3, indices 0 and 1 get a
				// stamp and the grey mask, and the rest have their stamps hidden.
				if (liveTemp._medleyStep - 1 > j)
				{
					_clearStampList[j].gameObject.SetActive(true);
					_jacketTextureList[j].color = MASK_COLOR;
				}
				else
				{
					_clearStampList[j].gameObject.SetActive(false);
				}
			}
			if (_medleyData != null)
			{
				MasterLiveData.LiveData encoreLiveData = masterLiveData.dictionary[_medleyData.eventLiveId];
				_encoreJacketTexture.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format("Jacket/{0:D4}/jacket_{0:D4}_m", encoreLiveData.jacketId)) as UnityEngine.Texture2D;
			}
			// String ids 21 and 22 are the captions of the break and next-live buttons.
			_breakButtonText.text = masterString.GetText(MasterString.eCategory.EventMedley, 21);
			NGUISurpport.SetTextFormat(_breakButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
			// NGUI EventDelegate binds by method name, so renaming PushBreakButton or the other
			// handlers below breaks these bindings silently.
			EventDelegate breakButtonCallback = new EventDelegate(this, "PushBreakButton");
			_breakButton.onClick.Add(breakButtonCallback);
			_nextLiveButtonText.text = masterString.GetText(MasterString.eCategory.EventMedley, 22);
			NGUISurpport.SetTextFormat(_nextLiveButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
			EventDelegate nextLiveButtonCallback = new EventDelegate(this, "PushNextLiveButton");
			_nextLiveButton.onClick.Add(nextLiveButtonCallback);
			EventDelegate liveSettingButtonCallback = new EventDelegate(this, "PushLiveSettingButton");
			_liveSettingButton.onClick.Add(liveSettingButtonCallback);
			EventDelegate liveSwitchButtonCallback = new EventDelegate(this, "PushLiveSwitchButton");
			_liveSwitchButton.onClick.Add(liveSwitchButtonCallback);
			SetLifeHealBar();
			if (_lbHakoyure != null)
			{
				// The value is stored in tenths and shown with one decimal, e.g. 123 becomes
				// "12.3".
				_lbHakoyure.text = $"{(float)(int)liveTemp._hakoyure / 10f:0.0}";
			}
		}

		public void PushBreakButton()
		{
			// Opens the break confirmation created in Init, unless a popup is already up or the
			// view is leaving.
			if (!_popupManager.IsOpen() && !_isSceneOutAnime)
			{
				_popupManager.OpenBreakConfirmPopup();
			}
		}

		public void PushNextLiveButton()
		{
			if (_isSceneOutAnime || _popupManager.IsOpen())
			{
				return;
			}
			// Plays a random voice, then switches to the single live view; this is the
			// continuation either of the settings popup or of the direct call.
			System.Action action = delegate
			{
				MedleyUtil.PlayRndVoiceWithAction(true, ChangeView);
			};
			// With the speed popup option on, the player first sees a speed-only settings popup
			// for the current song, and the view changes only through its callback.
			if (SingletonMonoBehaviour<LocalData>.instance.option.isDisplaySpeedPopup)
			{
				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				// Despite the name, this is the live detail id of the current song, taken at the
				// 1-based step minus one.
				int deckId = (int)liveTemp._medleyLiveDetailIdList[liveTemp._medleyStep - 1];
				SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup(deckId, action, null, null, SettingPopup.eDispSettingType.Speend_Only);
			}
			else
			{
				action();
			}
		}

		public void PushLiveSwitchButton()
		{
			if (!_popupManager.IsOpen() && !_isSceneOutAnime)
			{
				// The popup calls SetQualityButtonImage afterwards, so the icon reflects whatever
				// quality was chosen.
				SingletonMonoBehaviour<SceneManager>.instance.OpenQualitySettingPopup(SetQualityButtonImage);
			}
		}

		public void PushLiveSettingButton()
		{
			if (!_popupManager.IsOpen() && !_isSceneOutAnime)
			{
				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				int deckId = (int)liveTemp._medleyLiveDetailIdList[liveTemp._medleyStep - 1];
				// No callback is passed and the setting type forbids scene changes, so this popup
				// only edits settings.
				SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup(deckId, null, null, null, SettingPopup.eDispSettingType.Disable_Scene_Change);
			}
		}

		private void SetQualityButtonImage()
		{
			// Reads the quality from the live temp data rather than from local options, matching
			// what the quality popup updates.
			LocalData.OptionData.eQualityType playModeQuality = SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;
			LiveUtils.SetQualityButtonSprite(_liveSwitchButtonIcon, _liveSwitchButtonText, playModeQuality);
		}

		private void ChangeView()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Single);
		}

		public override void PrepareEndView()
		{
			// Set before the animation starts so no button press can open a popup or trigger
			// another transition while leaving.
			_isSceneOutAnime = true;
			_viewInOutAnime.PlayOutAnimation();
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();
		}

		private void FinishSceneOutAnime()
		{
			StartCoroutine("StartConnect");
		}

		private global::System.Collections.IEnumerator StartConnect()
		{
			MedleyNextTask networkTask = new MedleyNextTask();
			// The request is sent with its parameter set to false. OnEndConnect handles success,
			// and CallbackConnectError receives the integer error code.
			networkTask.SetParameter(false);
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(networkTask, OnEndConnect, ConnectError, CallbackConnectError));
		}

		private void OnEndConnect(Cute.NetworkTask.ResultCode error)
		{
			// The preview started in Init is stopped before the view ends.
			SingletonMonoBehaviour<AudioManager>.instance.StopSong();
			SingletonMonoBehaviour<SceneManager>.instance.EndView();
		}

		private void ConnectError(Cute.NetworkTask.ResultCode error)
		{
		}

		private void CallbackConnectError(int error)
		{
			// Only code 10001 is handled: an error popup with a title button whose callback clears
			// the saved live-play data, plus the local live data when that manager exists, then
			// resets the software.
			if (error == 10001)
			{
				SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0041), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError11004), Popup.eButtonType.TITLE, null, delegate
				{
					SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
					if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
					{
						LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
						localLiveData.Reset();
					}
					Cute.ISoftwareReset.SoftwareReset();
				}, true);
			}
		}

		public override void FinishLoadFadeIn()
		{
			// Releases the atlas list loaded in FinishLoad.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);
		}

		public override void OnPushOsBackKey()
		{
			// The back key only closes an open popup; with no popup it does nothing.
			if (_popupManager.IsOpen())
			{
				_popupManager.Close();
			}
		}

		public void SetLifeHealBar()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			int life = (int)liveTemp._life;
			int lifeMax = (int)liveTemp._lifeMax;
			// Fill is life over max life, e.g. 30 of 120 gives 0.25. That value shows the normal
			// bar, while 29 gives about 0.24, which triggers the danger animation.
			float lifeRate = (float)life / (float)lifeMax;
			_lifeBar.fillAmount = lifeRate;
			// At or above full, the max marker is shown, the normal bar sprite is used and any
			// danger animation is hidden.
			if (lifeRate >= 1f)
			{
				_lifeMaxSprite.SetActive(true);
				NGUISurpport.ChangeSprite(_lifeBar, "gauge_hp_01");
				if (_lifeGaugeAnime != null)
				{
					_lifeGaugeAnime.gameObject.SetActive(false);
				}
			}
			else
			{
				_lifeMaxSprite.SetActive(false);
				if (lifeRate < 0.25f)
				{
					// The danger animation is instantiated only once; later calls under a quarter
					// just replay it.
					if (_lifeGaugeAnime == null)
					{
						NGUISurpport.ChangeSprite(_lifeBar, "gauge_hp_02");
						UnityEngine.GameObject original = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_liv_life_00.unity3d", "Anime/Live/Common/pf_fl_liv_life_00") as UnityEngine.GameObject;
						UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(original);
						_lifeGaugeAnime = gameObject.GetComponent<MelvefenPlayer>();
						// If the prefab lacks the player component, one is added and set to loop
						// rather than play once.
						if (_lifeGaugeAnime == null)
						{
							_lifeGaugeAnime = gameObject.AddComponent<MelvefenPlayer>();
							_lifeGaugeAnime.isOneShot = false;
						}
						// Parented to the bar frame first, so the 1.3 shift and sort offset of
						// 1300 apply relative to the frame.
						GameObjectUtility.SetTransformParent(_lifeGaugeAnime.gameObject, _lifeBarFrame.transform);
						UnityEngine.Vector3 localPosition = gameObject.transform.localPosition;
						localPosition.x += 1.3f;
						gameObject.transform.localPosition = localPosition;
						_lifeGaugeAnime.sortOffset = 1300;
					}
					_lifeGaugeAnime.Play("danger");
				}
				else
				{
					NGUISurpport.ChangeSprite(_lifeBar, "gauge_hp_01");
					if (_lifeGaugeAnime != null)
					{
						_lifeGaugeAnime.gameObject.SetActive(false);
					}
				}
			}
			// String 5 is a format taking life as {0} and max life as {1}.
			string lifeFormat = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMedley, 5);
			_lifeValueText.text = string.Format(lifeFormat, life, lifeMax);
		}
	}
}
