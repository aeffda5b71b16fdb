/*
 * Runs the medley encore screen: it loads the event song's assets, shows the encore song and life
 * gauge, and lets the player heal, quit the medley, change settings or start the encore. Start
 * queues asset bundles for each open medley event found in master data and starts loading.
 * FinishLoad then loads the two UI atlases, and their callback runs Init before the fade-out is
 * scheduled. Each button handler does nothing until a difficulty is settled, while a popup is
 * open, or during the out-animation. When the out-animation ends, StartConnect sends the
 * next-medley request, and a successful reply stops the preview song and ends the view.
 */
namespace Stage
{
	/// <summary>
	/// メドレー: イベント楽曲アンコール
	/// </summary>
	public class MedleyEncore : ViewBase
	{
		// 通常楽曲
		private const string JACKET_M_ASSET_PATH = "Jacket/{0:D4}/jacket_{0:D4}_m";

		/// <summary>
		/// Each format string is filled in Init with a number padded to two digits, e.g.
		/// _medleyType 3 gives "ev_300_text_live_title_03"; the difficulty ribbon uses the
		/// difficulty enum's int value.
		/// </summary>
		private const string TITLE_SPRITE_NAME 		= "ev_300_text_live_title_{0:D2}";		// テキスト
		private const string ICON_SPRITE_NAME 		= "icon_type_{0:D2}";					// アイコン
		private const string DIFFICULTY_SPRITE_NAME = "icon_live_difficulty_{0:D2}";		// 難易度

		/// <summary>
		/// ライフゲージアニメ
		/// </summary>
		private const string ANIME_GAUGE_NAME		= "Anime/Live/Common/pf_fl_liv_life_00";
		/// <summary>
		/// Clip played on the danger gauge; SetLifeHealBar plays it each time life is below 25%.
		/// </summary>
		private const string ANIME_NAME_DANGER		= "danger";
		/// <summary>
		/// Assigned to the gauge animation's sortOffset after it is created.
		/// </summary>
		private const int ANIME_GAUGE_SORT_ORDER	= 1300;
		/// <summary>
		/// Added to the effect's local x after it is parented under _lifeBarFrame, so the shift is
		/// relative to the frame.
		/// </summary>
		private const float ANIME_GAUGE_POS_OFFSET_X= 1.3f;

		/// <summary>
		/// サウンドフェードタイム
		/// </summary>
		private const int SOUND_FADE_TIME = 1000;

		/// <summary>
		/// UI群
		/// </summary>
		[UnityEngine.SerializeField] private UISprite _medleyTitleSprite;
		[UnityEngine.SerializeField] private UISprite _difficultyRibbonSprite;
		[UnityEngine.SerializeField] private UISprite _musicTypeIcon;

		[UnityEngine.SerializeField] private UISprite _lifeBarFrame;
		[UnityEngine.SerializeField] private UISprite _lifeBar;
		[UnityEngine.SerializeField] private UnityEngine.GameObject _lifeMaxSprite;
		[UnityEngine.SerializeField] private UILabel _lifeValueText;
		[UnityEngine.SerializeField] private UILabel _musicTitleText;

		/// <summary>
		/// UI ジャケット
		/// </summary>
		[UnityEngine.SerializeField] private UITexture _encoreJacketTexture;

		/// <summary>
		/// UIボタン
		/// </summary>
		[UnityEngine.SerializeField] private StageButton2D _lifeHealButton;
		[UnityEngine.SerializeField] private StageButton2D _breakButton;
		[UnityEngine.SerializeField] private StageButton2D _encoreButton;

		[UnityEngine.SerializeField] private UILabel _lifeHealButtonText;
		[UnityEngine.SerializeField] private UILabel _breakButtonText;
		[UnityEngine.SerializeField] private UILabel _encoreButtonText;

		[UnityEngine.SerializeField] private ViewInOutAnime _viewInOutAnime;
		[UnityEngine.SerializeField] private StageButton2D _liveSwitchButton;
		[UnityEngine.SerializeField] private UISprite _liveSwitchButtonIcon;
		[UnityEngine.SerializeField] private UISprite _liveSwitchButtonText;
		[UnityEngine.SerializeField] private StageButton2D _liveSettingButton;
		[UnityEngine.SerializeField] private MedleyBreakPopupManager _popupManager;

		/// <summary>
		/// ボタンテキスト群
		/// </summary>
		private const int INDEX_STR_BREAK = 27;  // 片付け
		/// <summary>
		/// Indices into the EventMedley category of MasterString; INDEX_STR_LIFE_VALUE's text is a
		/// format string that SetLifeHealBar fills with current and maximum life.
		/// </summary>
		private const int INDEX_STR_NEXT_LIVE = 28; // アンコール
		private const int INDEX_STR_HEAL = 26; // 体力回復
		private const int INDEX_STR_LIFE_VALUE = 5; // 回復値 「{0}/{1}」
		
		/// <summary>
		/// メドレーアトラス群
		/// </summary>
		private readonly System.Collections.Generic.List<string> _atlasList = new System.Collections.Generic.List<string>()
		{
			"Atlas/Medley/MedleyCommon",
			"Atlas/Scene/LiveSelect/LiveSelect"	// ボタンのアイコンとテキスト
		};
		
		/// <summary>
		/// 背景ID
		/// </summary>
		public const int BG_ID = 5002;

		// シーンアウトアニメ中か
		private bool _isSceneOutAnime = false;

		/// <summary>
		/// ライフが最大か.
		/// </summary>
		private bool _isLifeMax = false;

		/// <summary>
		/// 楽曲情報.
		/// </summary>
		private MasterMedleyData.MedleyData _medleyData;
		
		/// <summary>
		/// Set true either when the in-animation ends for a TimeUp encore or when the difficulty
		/// popup is confirmed; every Push handler returns early while it is false.
		/// </summary>
		private bool _isFinishSelectDifficulty = false;

		
		/// <summary>
		/// Created the first time life drops below 25% and then reused: it is hidden when life is
		/// normal or full and played again when it is in danger.
		/// </summary>
		private MelvefenPlayer _lifeGaugeAnime = null;

		/// <summary>
		/// May be unassigned; SetMusicLevelLabel writes to it only when it is set.
		/// </summary>
		[UnityEngine.SerializeField] private UILabel _lbLevel;
		
		private void Start()
		{
			SceneManager sceneMgr = SingletonMonoBehaviour<SceneManager>.instance;

			sceneMgr.AddLoadResource("anime_fl_cmn_footer_01.unity3d");
			sceneMgr.AddLoadResource("anime_fl_cmn_fukidashi_00.unity3d");
			sceneMgr.AddLoadResource("anime_fl_cmn_new_00.unity3d");
			sceneMgr.AddLoadResource("anime_fl_cmn_staminamax_00.unity3d");
			sceneMgr.AddLoadResource("anime_fl_cmn_staminarecovery_00.unity3d");

			_viewInOutAnime.Init(false, true);
			// NGUI EventDelegate finds the target by method name, so renaming FinishSceneInAnime
			// or FinishSceneOutAnime needs these strings changed too.
			var inCallBack = new EventDelegate(this, "FinishSceneInAnime");
			_viewInOutAnime.SetInCallBack(inCallBack);
			var outCallBack = new EventDelegate(this, "FinishSceneOutAnime");
			_viewInOutAnime.SetOutCallBack(outCallBack);
			sceneMgr.AddLoadResource("atlas_scene_liveselect.unity3d");
			sceneMgr.AddLoadResource("atlas_medleycommon.unity3d");

			MasterLiveData masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData;
			MasterMedleyData masterMedleyData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData;

			// 開催イベント一覧を取得.
			System.Collections.Generic.List<WorkEventData.OpenEventInfo> eventList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventList();
			// _medleyData is overwritten for every open medley event that has master data, so the
			// last such event in the list is used. If none match, it stays null. Each matching
			// event also queues its own jacket and song bundles.
			if( eventList != null )
			{
				// 開催イベント分、リストを走査.
				for( int i = 0; i < eventList.Count; i++ )
				{
					// メドレーの場合.
					if( eventList[i].eventType == (int)WorkEventData.eEventType.medley )
					{
						if( masterMedleyData.Get( eventList[i].eventId ) == null ) 
						{
							continue;
						}
						// 開催中を取得.
						_medleyData = masterMedleyData.Get( eventList[i].eventId );

						// The indexer requires the event's eventLiveId to exist in the live
						// master.
						MasterLiveData.LiveData live = masterLiveData.dictionary[ _medleyData.eventLiveId ];
						// Ids are padded to four digits, e.g. jacketId 12 gives
						// "jacket_0012.unity3d".
						sceneMgr.AddLoadResource(string.Format("jacket_{0:D4}.unity3d", live.jacketId));
						sceneMgr.AddLoadResource(string.Format( "l/song_{0:D4}.acb", live.musicDataId ) );

						// ワークがなければ作る
						if( SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData == null )
						{
							// Medley work data is created only when absent and tagged with this
							// event's id; SetMusicLevelLabel later finds the medley through this
							// eventId, not through _medleyData.
							SingletonMonoBehaviour<WorkDataManager>.instance.CreateMedleyWorkData();
							WorkMedleyUserData.MedleyUserData medleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
							medleyUserData.eventId = eventList[i].eventId;
						}
					}
				}
			}
			// 背景
			sceneMgr.AddLoadResource(string.Format("bg_{0:D4}.unity3d", BG_ID));

			// ライフゲージアニメ
			sceneMgr.AddLoadResource("anime_fl_liv_life_00.unity3d");

			// 開始
			sceneMgr.StartLoad();
		}
		
		public override void FinishLoad()
		{
			// Atlases load only after the bundles from Start are in; FinishLoadAtlas continues
			// once they are ready.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(_atlasList, FinishLoadAtlas);
		}


		private void FinishLoadAtlas()
		{
			Init();

			// Init fills the UI first, then the fade-out is scheduled through a 0.5 timer.
			NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut);
		}

		public override void StartViewProcess()
		{
			// The end of this in-animation calls FinishSceneInAnime, which decides whether the
			// difficulty popup opens.
			_viewInOutAnime.PlayInAnimation(true);
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();

			CheckMissionReward();
		}

		/// <summary>
		/// 難易度、レベル表示
		/// </summary>
		/// <param name="difficulty"></param>
		private void SetMusicLevelLabel(LiveDefine.eLiveDifficulty difficulty)
		{
			// Goes from the work data's eventId to the medley entry, then to the event live, then
			// to its per-difficulty detail id, and shows that detail's totalLevel. If the live id
			// is not in the master, the label keeps its old text.
			MasterLiveDetail masterLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
			MasterLiveData masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData;
			
			WorkMedleyUserData.MedleyUserData medleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
			MasterMedleyData.MedleyData medleyData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData.Get(medleyUserData.eventId);
			if (masterLiveData.dictionary.ContainsKey(medleyData.eventLiveId)) {
					
				MasterLiveData.LiveData liveData = masterLiveData.dictionary[medleyData.eventLiveId];
				CodeStage.AntiCheat.ObscuredTypes.ObscuredInt diffId = liveData.GetDifficulty(difficulty);
				MasterLiveDetail.LiveDetail masterData = masterLiveDetail.dictionary[diffId];
			
				if (_lbLevel != null) {
					_lbLevel.text = masterData.totalLevel.ToString();
				}
			}
		}


		private void Init()
		{
			// Keeps the Push handlers usable after a reload, since PrepareEndView sets this flag.
			_isSceneOutAnime = false;

			// 文言
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

			// 背景ID
			SingletonMonoBehaviour<SceneManager>.instance.SetBgId(StageSceneDefine.eBgId.MedleyBreak);

			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// UI テキスト
			NGUISurpport.ChangeSprite(_medleyTitleSprite, string.Format(TITLE_SPRITE_NAME, liveTemp._medleyType), true);

			// UI　難易度
			NGUISurpport.ChangeSprite(_difficultyRibbonSprite, string.Format(DIFFICULTY_SPRITE_NAME, (int)liveTemp._selectDifficulty), true);
					
			// メドレー進行状況.
			liveTemp._medleyStep = (int)LiveDefine.eMedleyStep.EncoreSelect;

			_popupManager.Init();
			_popupManager.CreateBreakConfirmPopup(); // 片付け確認ポップアップを作る
			_popupManager.SetOKButtonCallback(() => OnPushPopupOkButton());

			// Shows the quality mode stored in liveTemp.playModeQuality on the switch button.
			SetQualityButtonImage();

			// A fresh LiveData set to the event live supplies the jacket, music id, preview range,
			// type and name used below.
			WorkLiveData.LiveData liveData = new WorkLiveData.LiveData();
			liveData.SetId(_medleyData.eventLiveId, false, false, 0);
						
			// UI ジャケット
			_encoreJacketTexture.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( string.Format(JACKET_M_ASSET_PATH, liveData.GetJacketId()), true ) as UnityEngine.Texture2D;

			// UI 難易度、レベル
			SetMusicLevelLabel(liveTemp._selectDifficulty);

			// BGM
			SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet( liveData.GetMusicId() );
			// Plays only the song's preview section, from its offset and length, with the
			// SOUND_FADE_TIME fade; OnEndConnect stops it.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySongPreview( liveData.GetMusicSoundOffset(), liveData.GetMusicSoundLength(), SOUND_FADE_TIME );

			NGUISurpport.ChangeSprite(this._musicTypeIcon, string.Format(ICON_SPRITE_NAME, liveData.GetType()), true);
			// The live's type is used as an index into MUSIC_NAME_STR, which selects the title
			// format the music name is put into.
			this._musicTitleText.text = string.Format( LiveDefine.MUSIC_NAME_STR[(int)liveData.GetType()], liveData.GetMusicName());
			
			// UI ライフ回復ボタン
			SetLifeHealBar();
			// The five handlers below are also bound by method-name strings.
			_lifeHealButtonText.text = masterString.GetText( MasterString.eCategory.EventMedley, INDEX_STR_HEAL );
			NGUISurpport.SetTextFormat( _lifeHealButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button );
			var healClick = new EventDelegate(this, "PushLifeHealButton");
			_lifeHealButton.onClick.Add( healClick );
			
			// UI 片付けボタン
			_breakButtonText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_BREAK);
			NGUISurpport.SetTextFormat( _breakButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button );
			var breakClick = new EventDelegate(this, "PushBreakButton");
			_breakButton.onClick.Add(breakClick);

			// UI アンコールボタン
			_encoreButtonText.text = masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_NEXT_LIVE);
			NGUISurpport.SetTextFormat( _encoreButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button );
			var encoreClick = new EventDelegate(this, "PushEncoreButton");
			_encoreButton.onClick.Add(encoreClick);
			
			// UI 設定ボタン
			var settingEvent = new EventDelegate(this, "PushLiveSettingButton");
			_liveSettingButton.onClick.Add(settingEvent);
			
			var switchEvent = new EventDelegate(this, "PushLiveSwitchButton");
			_liveSwitchButton.onClick.Add(switchEvent);
		}


		/// <summary>
		/// Fills the gauge with life divided by lifeMax and picks one of three states. Example:
		/// 20/100 gives 0.2, which is danger (red sprite and effect). 60/100 gives 0.6, which is
		/// normal. 100/100 gives 1.0, which is max (MAX sprite, effect hidden). With lifeMax 0 the
		/// float division gives Infinity, which takes the max path, or NaN for 0/0, which fails
		/// both comparisons and takes the normal path.
		/// </summary>
		public void SetLifeHealBar()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			int life		= (int)liveTemp._life;
			int maxLife		= (int)liveTemp._lifeMax;
			float ratio		= (float)life / maxLife;
			_lifeBar.fillAmount	= ratio;
            
			// _isLifeMax set here makes PushLifeHealButton open the life-max popup instead of the
			// heal popup.
			if(1.0f <= ratio)
			{
				_isLifeMax = true;
				_lifeMaxSprite.SetActive(true);
				NGUISurpport.ChangeSprite(_lifeBar, "gauge_hp_01", true);
				if(null != _lifeGaugeAnime)
				{
					_lifeGaugeAnime.gameObject.SetActive(false);
				}
			}
			else
			{
				_isLifeMax = false;
				_lifeMaxSprite.SetActive(false);

				if(0.25f > ratio)
				{
					// 危険
					if(null == _lifeGaugeAnime)
					{
						NGUISurpport.ChangeSprite(_lifeBar, "gauge_hp_02", true);
						// The prefab comes from the life bundle queued in Start.
						UnityEngine.GameObject animeEffect = (UnityEngine.GameObject) UnityEngine.GameObject.Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( "anime_fl_liv_life_00.unity3d", ANIME_GAUGE_NAME, true));
						// The effect is parented under the gauge frame before its position is
						// offset.
						_lifeGaugeAnime = animeEffect.GetComponent<MelvefenPlayer>();
						// If the loaded prefab has no MelvefenPlayer, one is added and set to loop.
						if( null == _lifeGaugeAnime)
						{
							_lifeGaugeAnime = animeEffect.AddComponent<MelvefenPlayer>();
							_lifeGaugeAnime.isOneShot = false;
						}
						GameObjectUtility.SetTransformParent(_lifeGaugeAnime.gameObject, _lifeBarFrame.transform );
						// 位置合わせ
						UnityEngine.Vector3 pos = animeEffect.transform.localPosition;
						pos.x += ANIME_GAUGE_POS_OFFSET_X;
						animeEffect.transform.localPosition = pos;
						_lifeGaugeAnime.sortOffset = ANIME_GAUGE_SORT_ORDER;
					}

					// Play runs on every call in danger, including after the object was hidden by
					// an earlier full or normal gauge. Whether Play activates it again is decided
					// inside MelvefenPlayer.
					_lifeGaugeAnime.Play(ANIME_NAME_DANGER);
				}
				else
				{
					// Normal band: from 25% up to, but not including, 100%.
					NGUISurpport.ChangeSprite(_lifeBar, "gauge_hp_01", true);
					if(null != _lifeGaugeAnime)
					{
						_lifeGaugeAnime.gameObject.SetActive(false);
					}
				}
			}

			// E.g. life 20 and lifeMax 100 fill the format's {0} and {1} with 20 and 100.
			string text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_LIFE_VALUE);
			_lifeValueText.text = string.Format( text, life, maxLife);
		}

		/// <summary>
		/// インアニメ終わり
		/// </summary>
		private void FinishSceneInAnime()
		{
			// A TimeUp encore keeps the difficulty already in liveTemp and unlocks the buttons at
			// once; any other encore type opens the difficulty popup, and the buttons stay locked
			// until its OK.
			if((LiveDefine.eMedleyEncoreType)(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType == LiveDefine.eMedleyEncoreType.TimeUp)
			{
				_isFinishSelectDifficulty = true;
			}
			else
			{
				_popupManager.OpenDifficultySelectPopup();
			}
		}

		public void SetDifficultySprite(){
			// Unlocks the buttons after the ribbon shows the difficulty picked in the popup.
			NGUISurpport.ChangeSprite(_difficultyRibbonSprite, string.Format(DIFFICULTY_SPRITE_NAME, (int)_popupManager.GetEncoreSelectDifficulty()), true);
			_isFinishSelectDifficulty = true;
		}

		public void OnPushPopupOkButton()
		{
			// Only the difficulty-select and heal popups need work here; OK on any other popup
			// type does nothing in this view.
			if(_popupManager.OpenType() == MedleyBreakPopupManager.ePopupType.EncoreDifficultySelect)
			{
				SetDifficultySprite();
				SetMusicLevelLabel(_popupManager.GetEncoreSelectDifficulty());
			}
			else if(_popupManager.OpenType() == MedleyBreakPopupManager.ePopupType.LifeHeal)
			{
				// Redraws the gauge after healing, which can also move it out of the max or danger
				// state.
				SetLifeHealBar();
			}
		}

		/// <summary>
		/// ライフ回復ボタンを押した
		/// </summary>
		public void PushLifeHealButton()
		{
			// This three-part guard is repeated in every Push handler: no input before a
			// difficulty is settled, while a popup is open, or once the out-animation has begun.
			if( _isFinishSelectDifficulty == false ||
				_popupManager.IsOpen() == true ||
				_isSceneOutAnime == true )
			{
				return;
			}

			// Uses the state from the most recent SetLifeHealBar call.
			if(_isLifeMax)
			{
				_popupManager.OpenLifeMaxPopup();
			}
			else
			{
				_popupManager.OpenLifeHealPopup();
			}
		}

		/// <summary>
		/// 片付けボタンを押した
		/// </summary>
		public void PushBreakButton()
		{
			if(_isFinishSelectDifficulty == false ||
				_popupManager.IsOpen() == true ||
				_isSceneOutAnime == true)
			{
				return;
			}

			_popupManager.OpenBreakConfirmPopup();
		}
		
		/// <summary>
		/// アンコールボタンを押した
		/// </summary>
		public void PushEncoreButton()
		{
			if(_isFinishSelectDifficulty == false ||
				_popupManager.IsOpen() == true ||
				_isSceneOutAnime == true)
			{
				return;
			}

			// アンコールのライブ開始
			System.Action action = () => MedleyUtil.PlayRndVoiceWithAction(true, ChangeView);

			// With the speed popup option on, the action is given to the settings popup instead of
			// running at once. The chart id is taken from the popup's difficulty, or for TimeUp
			// from liveTemp's, the same way as in PushLiveSettingButton.
			if ((bool)SingletonMonoBehaviour<LocalData>.instance.option.isDisplaySpeedPopup)
			{
				int songDataId = 0;
				MasterLiveData masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData;
				MasterLiveData.LiveData liveData = masterLiveData.dictionary[_medleyData.eventLiveId];

				if ((LiveDefine.eMedleyEncoreType)(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType != LiveDefine.eMedleyEncoreType.TimeUp)
				{
					songDataId = liveData.GetDifficulty(_popupManager.GetEncoreSelectDifficulty());
				}
				else
				{
					songDataId = liveData.GetDifficulty(SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty);
				}

				SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup(
							songDataId,
							action,
							null, null,
							SettingPopup.eDispSettingType.Speend_Only,
							false
						);
			}
			else
			{
				action();
			}
		}
		
		public void PushLiveSwitchButton()
		{
			if(_isFinishSelectDifficulty == false ||
				_popupManager.IsOpen() == true ||
				_isSceneOutAnime == true)
			{
				return;
			}

			// SetQualityButtonImage is passed so the switch button is redrawn after the quality
			// popup.
			SingletonMonoBehaviour<SceneManager>.instance.OpenQualitySettingPopup(SetQualityButtonImage);
		}

		public void PushLiveSettingButton()
		{
			if( _isFinishSelectDifficulty == false ||
				_popupManager.IsOpen() == true ||
				_isSceneOutAnime == true )
			{
				return;
			}

			// アンコールなのでこっちにデータある
			MasterLiveData masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData;
			MasterLiveData.LiveData liveData = masterLiveData.dictionary[_medleyData.eventLiveId];
			int diff = 0;

			if((LiveDefine.eMedleyEncoreType)(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType != LiveDefine.eMedleyEncoreType.TimeUp)
			{
				diff = liveData.GetDifficulty(_popupManager.GetEncoreSelectDifficulty());
			}
			else
			{
				diff = liveData.GetDifficulty(SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty);
			}

			// Opened with no callback and in the Disable_Scene_Change mode, so nothing here runs
			// when it closes.
			SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup(
						diff,
						null,
						null, null,
						SettingPopup.eDispSettingType.Disable_Scene_Change,
						false
					);
		}

		private void SetQualityButtonImage()
		{
			LocalData.OptionData.eQualityType qualityType = SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;
			LiveUtils.SetQualityButtonSprite(_liveSwitchButtonIcon, _liveSwitchButtonText, qualityType);
		}
		
		
		/// <summary>
		/// ライブのビュー変更
		/// </summary>
		private void ChangeView()
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Single, false);
		}

		/// <summary>
		/// ビュー終了準備（アウトアニメ開始）
		/// </summary>
		public override void PrepareEndView()
		{
			// Set before the animation starts so every Push handler is blocked from here on.
			_isSceneOutAnime = true;

			_viewInOutAnime.PlayOutAnimation(true);
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();
		}

		/// <summary>
		/// アウト終わり
		/// </summary>
		private void FinishSceneOutAnime()
		{
			// The coroutine is started by name, so it must stay in step with the StartConnect
			// method name.
			StartCoroutine("StartConnect");
		}
		
		/// <summary>
		/// 通信開始
		/// </summary>
		/// <returns></returns>
		private System.Collections.IEnumerator StartConnect()
		{
			// 再度難易度を選ばせた場合、選んだ難易度で遷移する.
			if( (LiveDefine.eMedleyEncoreType)(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyEncoreType != LiveDefine.eMedleyEncoreType.TimeUp )
			{
				// The popup's difficulty is written into liveTemp before the request is sent; a
				// TimeUp encore keeps the stored one.
				SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty = _popupManager.GetEncoreSelectDifficulty();
			}

			MedleyNextTask task = new MedleyNextTask();
			task.SetParameter(false);	// アンコール
			
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndConnect, ConnectError, CallbackConnectError));
		}
		
		/// <summary>
		/// 通信終了（正常）
		/// </summary>
		/// <param name="error"></param>
		private void OnEndConnect(Cute.NetworkTask.ResultCode error)
		{
			// Runs on a successful reply only; the preview started in Init is stopped before the
			// view ends.
			SingletonMonoBehaviour<AudioManager>.instance.StopSong();
			SingletonMonoBehaviour<SceneManager>.instance.EndView();
		}
		
		/// <summary>
		/// 通信終了（エラー）
		/// </summary>
		/// <param name="error"></param>
		private void ConnectError(Cute.NetworkTask.ResultCode error)
		{
		}
		
		/// <summary>
		/// 通信エラー発生
		/// </summary>
		/// <param name="error"></param>
		private void CallbackConnectError(int error)
		{
			// Only a master-data version error is handled here: it opens a popup whose right
			// button clears saved play data, clears in-progress live data if that manager exists,
			// and resets to the title.
			if(error == (int)DefineServerCommuteErrorCodeManager.ServerErrorType.MasterDataVersionError)
			{
				//コールバック
				System.Action callback = () =>
				{
					// ユーザーデータのリセット
					SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();

					//ライブに進行途中のデータがある場合リセット
					if(LocalDataManager.IsInstanceEmpty() != true)
					{
						LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
						localLiveData.Reset();
					}

					Cute.ISoftwareReset.SoftwareReset();	// リセットしてタイトルへ

				}; //エラーポップ終了

				MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
				
				SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(
						masterDataManager.GetStaticText(StaticText.TextId.System0041),			// エラー内容
						masterDataManager.GetStaticText(StaticText.TextId.ServerError11004),	// エラー詳細	
						Popup.eButtonType.TITLE,											// ボタンタイプ
						null,																// 左ボタン押下コールバック
						callback,															// 右ボタン押下コールバック
						true																// OK/キャンセル
						);	
			}
		}

		/// <summary>
		/// フェードイン終了処理
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			// Releases the same atlas list that FinishLoad loaded.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);
		}


		/// <summary>
		/// OSの戻るキー操作
		/// </summary>
		public override void OnPushOsBackKey()
		{
			// ポップアップを開いた状態でOSの戻るキーを押したら閉じる
			if( _popupManager.IsOpen() && _popupManager.OpenType() != MedleyBreakPopupManager.ePopupType.EncoreDifficultySelect )
			{
				// The difficulty-select popup can't be closed with the back key; it is left only
				// through OK, which unlocks the buttons.
				_popupManager.Close();
			}
		}

		/// <summary>
		/// ミッションクリア報酬フラグがオンだったら、ポップアップ用のデータを設定する
		/// </summary>
		private void CheckMissionReward()
		{
			// The reward popup data is set once and then the flag is cleared, so a later check
			// does not set it again.
			if(SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear == true)
			{
				SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
			}
		}
	}
}
