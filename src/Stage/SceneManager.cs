/*
 * Drives every screen transition of the app as one persistent component, and owns the shared UI
 * around the screens: background textures and animations, headers, footer, title bar, loading
 * plate, input mask and popups. A transition starts in ChangeView, which may reroute the target to
 * a story, opening, result, lottery or announcement view. ExecuteChangeView then stores the target
 * in _nextViewId and tells the active SceneBase to end its view. EndView, FinishLoadFadeIn, Next,
 * FinishLoad, StartLoadFadeOut and FinishLoadFadeOut read _currentViewId, _nextViewId and
 * _prevViewId to choose fades, music, Unity scene loads and header layout. FinishLoadFadeOut puts
 * _nextViewId back to None, which lets the next non-forced transition through. Each frame, the OS
 * back key goes to whichever popup or sequence is on top, or else to the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

using Story;
using Cute;
using CaptureAndSaveLib;


namespace Stage
{
	using static Cute.Toolbox;
	/// <summary>
	/// Only one instance is kept: Awake destroys the component on any duplicate. Most calls in this
	/// class reach it through SingletonMonoBehaviour&lt;SceneManager&gt;.instance.
	/// </summary>
	public class SceneManager : SingletonMonoBehaviour<SceneManager>
	{
		/// <summary>
		/// Tabs of the info web view opened from maintenance popups. The values travel as
		/// EventDelegate parameters to OnClickInfoSwitchButton, where Update, Event and Trouble
		/// select the NEWS, EVENT and TROUBLE pages.
		/// </summary>
		public enum eInfoType
		{
			Update,
			Event,
			Trouble
		}
		private const int ANIME_SORT_ORDER = 0;


		/// <summary>
		/// Format used by ChangeBg. The single argument fills both placeholders with at least three
		/// digits, so BgNo 7 gives Bg/Bg_007/Bg_007 and BgNo 1234 gives Bg/Bg_1234/Bg_1234.
		/// </summary>
		private const string BG_NAME = "Bg/Bg_{0:000}/Bg_{0:000}";
		private const string BG_ANIME_NAME = "Anime/Common/pf_fl_cmn_bg_{0:00}";
		private const string ANIME_START_NAME = "in";

		private const StaticText.TextId STATIC_TEXT_UPDATE_INFOMATION = StaticText.TextId.Common0130;
		private const StaticText.TextId STATIC_TEXT_EVENT_INFOMATION = StaticText.TextId.Common0131;
		private const StaticText.TextId STATIC_TEXT_BUG_INFOMATION = StaticText.TextId.Common0132;
		private const StaticText.TextId STATIC_TEXT_GAME_END_TITLE = StaticText.TextId.Common0140;
		private const StaticText.TextId STATIC_TEXT_GAME_END_EXPLAIN = StaticText.TextId.Common0141;

		/// <summary>
		/// Layout of the maintenance info web view. These equal the default arguments of
		/// OpenWebView, and the two switch-button values position the three-tab selector that is
		/// passed along with the web view.
		/// </summary>
		private const float INFO_HEIGHT = 550f;
		private const float INFO_MARGIN_TOP = 80f;
		private const float INFO_MARGIN_BOTTOM = 130f;
		private const float INFO_MARGIN_LEFT = 20f;
		private const float INFO_MARGIN_RIGHT = 20f;
		private const float INFO_SWITCH_BUTTON_X = 200f;
		private const float INFO_SWITCH_BUTTON_Y = 238f;

		/// <summary>
		/// Prefab cloned each time the info web view opens. _infoSwitchButton holds the component
		/// of the latest clone so that its tabs can be wired.
		/// </summary>
		[SerializeField]
		private GameObject _switchButtonS3;
		private SwitchButton _infoSwitchButton;




		/// <summary>
		/// Set in the inspector. Initialize copies it into _nextViewId as the first target.
		/// </summary>
		[SerializeField]
		private StageSceneDefine.eViewId _startViewId;
		/// <summary>
		/// _currentViewId is the view on screen, _prevViewId the one before it, and _nextViewId the
		/// pending target. While _nextViewId is anything but None, a transition is in progress, and
		/// non-forced ExecuteChangeView calls are refused until FinishLoadFadeOut resets it.
		/// </summary>
		private StageSceneDefine.eViewId _currentViewId = StageSceneDefine.eViewId.None;
		private StageSceneDefine.eViewId _prevViewId = StageSceneDefine.eViewId.None;
		private StageSceneDefine.eViewId _nextViewId = StageSceneDefine.eViewId.None;
		/// <summary>
		/// Target, replaced event target and force flag saved by ChangeView when the rank check
		/// first needs a server round trip. OnEndRankSSSConnect reads them back to resume the
		/// transition.
		/// </summary>
		private StageSceneDefine.eViewId _tempNextViewId = StageSceneDefine.eViewId.None;
		private StageSceneDefine.eViewId _tempOldNextViewId = StageSceneDefine.eViewId.None;
		private bool _tempForceFlag = false;
		/// <summary>
		/// Makes Initialize run its setup only once.
		/// </summary>
		private bool _isInit = false;

		[SerializeField]
		private Camera _mainCamera;
		[SerializeField]
		private Camera _bgCamera = null;

		[SerializeField]
		private UIRoot _uiRoot;

		[SerializeField]
		private UITexture _bg;

		[SerializeField]
		private UITexture _subBg;

		/// <summary>
		/// Parent of background animations. The default BgAnim from SetBgId and any object handed
		/// to ChangeBgAnime are placed under it.
		/// </summary>
		[SerializeField]
		private GameObject _bgAnimeRoot;
		[SerializeField]
		private GameObject _bgAnimePrefab;
		/// <summary>
		/// Default background animation, created lazily. It is null until an animated background id
		/// is first shown, and again after a call that destroys it.
		/// </summary>
		private BgAnim _bgAnime;

		[SerializeField]
		private Footer _footer;
		[SerializeField]
		private Header _headerLeft;
		[SerializeField]
		private Header _headerRight;
		[SerializeField]
		private TitleBar _titleBar;
		[SerializeField]
		private Loading _loadingPlate;
		[SerializeField]
		private GameObject _mask;
		[SerializeField]
		private GameObject _splash;
		[SerializeField]
		private ConnectPlate _connectPlate;


		[SerializeField]
		private SettingPopup _settingPopup;
		[SerializeField]
		private SimplePopup _popup;
		[SerializeField]
		private SimplePopup _dayChangePopup;
		[SerializeField]
		private SimplePopup _errorPopup;
		[SerializeField]
		private GameObject _tapEffectRoot;
		[SerializeField]
		private TapEffectCtr _tapEffectCtr;
		[SerializeField]
		private GameObject _popupRoot;

		/// <summary>
		/// Controller of the active screen, set through SetSceneBase. Transition steps, back-key
		/// presses and load callbacks are forwarded to it.
		/// </summary>
		private SceneBase _sceneBase;


		/// <summary>
		/// Server timestamp used as the reference for the day-change check in ExecuteChangeView. It
		/// is reset on entering the tutorial, after a detected day change, or through SetSceneTime.
		/// </summary>
		private long _sceneTime;
		/// <summary>
		/// Captured on every transition that passes the early checks in ExecuteChangeView.
		/// </summary>
		private long _sceneServerAccessTime;
		/// <summary>
		/// Number of open mask requests. The mask object stays active while this count is above
		/// zero.
		/// </summary>
		private int _maskCount;

		/// <summary>
		/// Time zone whose Home or Room music was last chosen. EndView uses it to name the cue
		/// sheet that was actually loaded.
		/// </summary>
		private TimeUtil.eTimeZone _prevBgmTimeZone = TimeUtil.eTimeZone.DayTime;
		/// <summary>
		/// BGM data of the view being left, captured in EndView. StartLoadFadeOut compares the new
		/// music against its sheet name and removes that sheet when the music changes.
		/// </summary>
		private SoundDefine.SoundData _beforeBgmData;

		/// <summary>
		/// Instantiated after each Unity scene load, see OnLevelWasLoaded.
		/// </summary>
		[SerializeField]
		private GameObject _prefabDummyText;



		public Camera mainCamera
		{
			get { return _mainCamera; }
		}

		public Camera bgCamera
		{
			get { return _bgCamera; }
		}

		public UIRoot uiRoot
		{
			get { return _uiRoot; }
		}

		public ConnectPlate connectPlate
		{
			get { return _connectPlate; }
		}

		public GameObject tapEffectRoot
		{
			get { return _tapEffectRoot; }
		}

		public TapEffectCtr tapEffectCtr
		{
			get { return _tapEffectCtr; }
		}

		public GameObject popupRoot
		{
			get { return _popupRoot; }
		}

		/// <summary>
		/// Used by Capture to grab a screen rectangle and save it to the album.
		/// </summary>
		[SerializeField]
		private CaptureAndSave _captureObj;


		#region Unity Methods

		/// <summary>
		/// When a second SceneManager appears, only its component is destroyed. The singleton keeps
		/// its state, and the duplicate's GameObject stays in the scene.
		/// </summary>
		void Awake()
		{
			if(this != SingletonMonoBehaviour<SceneManager>.instance)
			{
				Destroy(this);
				return;
			}

		}

		void Start()
		{
			_isRedy = true;
		}

		/// <summary>
		/// Handles the Escape key, which is the Android back key, once per press. The else-if chain
		/// runs from the topmost layer down, so only the first open error popup, web view, popup,
		/// purchase sequence or mission reward receives the key. The scene gets it only when none
		/// of them is open.
		/// </summary>
		void Update()
		{
			//SystemKey.Escape(Android BackKey)処理
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				//エラーポップアップ
				if(_errorPopup.IsActive())
				{
					_errorPopup.OnPushBackButton();
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
				}
				//アプリ内WebViewが開いている場合
				else if(IsActiveWebView())
				{
					CloseWebView();
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
				}
				//日付変更ポップアップ
				else if(_dayChangePopup != null && _dayChangePopup.IsActive())
				{
					_dayChangePopup.OnPushBackButton();
					// OnPushBackButton is always called, but the cancel sound plays only when this
					// popup accepts the back key.
					if(_dayChangePopup.isEnableBackKey)
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
					}
				}
				else if(_popup.IsActive())
				{
					//シンプルポップアップ表示
					_popup.OnPushBackButton();
					if(_popup.isEnableBackKey)
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
					}
				}
				else if(_settingPopup != null && _settingPopup.gameObject.activeInHierarchy)
				{
					//セッティングポップアップ表示
					_settingPopup.OnPushBackButton();
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
				}

				//ショップ購入シーケンス
				else if(ShopBuyJewelSeqence.IsActive())
				{
					// No cancel sound is played here for the purchase, stamina and mission
					// handlers or for the scene itself.
					ShopBuyJewelSeqence.ProcessBackKey();
				}

				//スタミナ回復シーケンス
				else if(ShopHealStaminaSequence.IsActive())
				{
					ShopHealStaminaSequence.ProcessBackKey();
				}
				else if(MissionReward.instance.isActive)
				{
					MissionReward.instance.OnPushBackKey();
				}
				//シーンアクティブ時
				else if(_sceneBase != null)
				{
					_sceneBase.OnPushOsBackKey();
				}
			}
		}
		#endregion

		#region Singleton Methods
		/// <summary>
		/// Only the first call does anything: the start view becomes the pending target and the
		/// loading plate creates its objects. Later calls change nothing.
		/// </summary>
		public void Initialize()
		{
			if(!_isInit)
			{
				//Scene初期化
				_nextViewId = _startViewId;
				_loadingPlate.CreateObject();
				Constants.SetEtoESetting(_uiRoot);
			}
			_isInit = true;
		}
		#endregion
		private void ChangeScene()
		{

		}
		/// <summary>
		/// Completes a transition after the fade-in. The background is swapped only when the two
		/// views use different background ids. The scene is then told to change view, and
		/// _currentViewId moves into _prevViewId. When the target names an asset bundle, the swap
		/// waits for the asynchronous load callback, so until then _currentViewId still holds the
		/// old view.
		/// </summary>
		public void Next()
		{
			StageSceneDefine.ViewData old = StageSceneDefine.GetViewData(_currentViewId);
			StageSceneDefine.ViewData next = StageSceneDefine.GetViewData(_nextViewId);
			if(old._bgId != next._bgId)
			{
				SetBgId(next._bgId);
			}

			if(string.IsNullOrEmpty(next._assetbundleName))
			{
				_sceneBase.ChangeView(_nextViewId);
				_prevViewId = _currentViewId;
				_currentViewId = _nextViewId;
				return;
			}

			StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetAsync(next._assetbundleName, () =>
				{
					_sceneBase.ChangeView(_nextViewId);
					_prevViewId = _currentViewId;
					_currentViewId = _nextViewId;
				})
			);
		}

		/// <summary>
		/// Sets the three background layers for a background id. None hides all of them. LiveSelect
		/// shows both textures without animation. The listed menu ids share the default animation.
		/// Any other id shows one static texture taken from its BgData.
		/// </summary>
		public void SetBgId(StageSceneDefine.eBgId bgId)
		{

			if(bgId == StageSceneDefine.eBgId.Title && QualityManager.GetAssetQualityLevel() == QualityManager.AssetQualityLevel.Level_1)
			{

			}

			if(bgId == StageSceneDefine.eBgId.None)
			{
				_bg.gameObject.SetActive(false);
				_subBg.gameObject.SetActive(false);
				_bgAnimeRoot.SetActive(false);
				return;
			}
			else if(bgId == StageSceneDefine.eBgId.LiveSelect)
			{
				_bg.gameObject.SetActive(true);
				_subBg.gameObject.SetActive(true);
				_bgAnimeRoot.SetActive(false);

				return;
			}
			else if(bgId == StageSceneDefine.eBgId.Normal ||
				bgId == StageSceneDefine.eBgId.Idol ||
				bgId == StageSceneDefine.eBgId.StorySelect ||
				bgId == StageSceneDefine.eBgId.IdolTopics ||
				bgId == StageSceneDefine.eBgId.PanelMission ||
				bgId == StageSceneDefine.eBgId.GachaSelect
				)
			{
				// The default animation is built once and then reused; later calls only toggle
				// visibility. ChangeBgLayer moves the new object and all its children to the BG
				// layer.
				if(_bgAnime == null)
				{
					GameObject objanime = Instantiate(_bgAnimePrefab);
					objanime.transform.parent = _bgAnimeRoot.transform;
					objanime.transform.localScale = Vector3.one;

					_bgAnime = objanime.GetComponent<BgAnim>();
					_bgAnime.Initialize();
					//BGのアニメーションを背景レイヤーへ変更
					ChangeBgLayer(_bgAnimeRoot);
				}
				_bg.gameObject.SetActive(false);
				_subBg.gameObject.SetActive(false);
				_bgAnimeRoot.SetActive(true);
			}
			else
			{
				_bg.gameObject.SetActive(true);
				_subBg.gameObject.SetActive(false);
				_bgAnimeRoot.SetActive(false);

				StageSceneDefine.BgData bg = StageSceneDefine.GetBgData(bgId);
				// An empty sprite name means the view has no texture, so the static layer stays
				// hidden.
				if(bg._spriteName != string.Empty)
				{
					Texture2D tex = null;
					// Title backgrounds use the one-argument LoadObject overload; all other
					// backgrounds pass true as the second argument.
					if(bgId == StageSceneDefine.eBgId.Title || bgId == StageSceneDefine.eBgId.Title_half)
					{
						tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(bg._spriteName);
					}
					else
					{
						tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(bg._spriteName, true);
					}
					// A texture that does not load leaves the layer hidden.
					if(tex != null)
					{
						_bg.mainTexture = tex;
						_bg.width = StageSceneDefine.DefaultBackgroundWidth;
						_bg.height = StageSceneDefine.DefaultBackgroundHeight;
						_bg.gameObject.SetActive(true);
					}
					else
					{
						_bg.gameObject.SetActive(false);
					}
				}
				else
				{
					_bg.gameObject.SetActive(false);
				}
			}

		}
		//BGファイルの差し替え処理
		public void SetBg(string bgFilePath)
		{

			// Unlike SetBgId, this does not check the load result, and the layer is always shown
			// at the default background size.
			Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(bgFilePath, true);
			_bg.mainTexture = tex;
			_bg.width = StageSceneDefine.DefaultBackgroundWidth;
			_bg.height = StageSceneDefine.DefaultBackgroundHeight;
			_bg.gameObject.SetActive(true);
		}

		public void SetBgVisible(bool visibled)
		{
			_bg.gameObject.SetActive(visibled);
		}
		//GALLERYのBG差し替え
		public void SetBg(Texture2D bgTexture)
		{
			_bg.mainTexture = bgTexture;
			_bg.width = StageSceneDefine.DefaultBackgroundWidth;
			_bg.height = StageSceneDefine.DefaultBackgroundHeight;

			// Switching the object off and on again re-runs Unity's OnDisable and OnEnable on the
			// widget after its texture changes.
			_bg.gameObject.SetActive(false);
			_bg.gameObject.SetActive(true);
		}

		public UITexture GetBg()
		{
			return _bg;
		}
		/// <summary>
		/// Shows numbered static background BgNo and hides the animation root. With
		/// isDestoryDefaultAnime, the default BgAnim is destroyed, so SetBgId builds a new one the
		/// next time it is needed. Unlike SetBgId, the widget is sized from the texture through
		/// calcTextureSize, so the texture has to load for its width and height to be read.
		/// </summary>
		public void ChangeBg(int BgNo, bool isDestoryDefaultAnime = false)
		{
			_bg.gameObject.SetActive(true);

			_bgAnimeRoot.SetActive(false);

			if(isDestoryDefaultAnime && _bgAnime != null)
			{
				DestroyImmediate(_bgAnime.gameObject);
				_bgAnime = null;
			}

			Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(BG_NAME, BgNo), true);

			_bg.mainTexture = tex;
			_bg.width = ResourcesManager.calcTextureSize(tex.width);
			_bg.height = ResourcesManager.calcTextureSize(tex.height);
		}

		/// <summary>
		/// Destroys every child under the animation root, including the default BgAnim. The loop
		/// runs from the last index down because DestroyImmediate removes each child at once, which
		/// would shift the indices of a forward loop.
		/// </summary>
		public void DestoryBgAnimeOtherDefault()
		{

			var parent = _bgAnimeRoot.transform;
			var childcount = parent.childCount;
			for(var i = childcount - 1; i >= 0; i--)
			{
				var child = parent.GetChild(i);
				DestroyImmediate(child.gameObject);
			}


		}
		/// <summary>
		/// Replaces the background with an animation object from the caller. The static texture is
		/// hidden and cleared from the widget. The object is reparented under the animation root
		/// with zero position and rotation, optionally moved to the BG layer, and scaled by
		/// GetMelvefenAnimeScale to cancel the UI root's scale. Other children already under the
		/// root are left in place.
		/// </summary>
		public void ChangeBgAnime(GameObject animeObject, bool isDestoryDefaultAnime, bool isChangeBgLayer = true)
		{
			_bgAnimeRoot.SetActive(true);
			_bg.gameObject.SetActive(false);
			_bg.mainTexture = null;

			if(isDestoryDefaultAnime && _bgAnime != null)
			{
				DestroyImmediate(_bgAnime.gameObject);
				_bgAnime = null;
			}

			Transform obj = animeObject.transform;
			obj.parent = _bgAnimeRoot.transform;
			obj.localPosition = Vector3.zero;
			obj.localRotation = Quaternion.identity;
			if(isChangeBgLayer)
			{
				ChangeBgLayer(animeObject);
			}

			obj.localScale = GetMelvefenAnimeScale();
		}

		/// <summary>
		/// Shows the secondary background sized from its texture. A null texture or bShow false
		/// hides it and keeps the old texture assigned.
		/// </summary>
		public void SetSubBg(Texture2D bgTexture, bool bShow = true)
		{
			if(bShow && bgTexture != null)
			{
				_subBg.mainTexture = bgTexture;
				_subBg.width = ResourcesManager.calcTextureSize(bgTexture.width);
				_subBg.height = ResourcesManager.calcTextureSize(bgTexture.height);

				_subBg.gameObject.SetActive(false);
				_subBg.gameObject.SetActive(true);
			}
			else
			{
				_subBg.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Public entry for screen changes. Before the real transition, the target may be rerouted:
		/// an event top can become its prologue story, opening animation or result animation; the
		/// lottery top can become its finish animation; and other targets can become a pending
		/// one-time story. oldnext keeps the event top that a prologue story replaced, and
		/// ExecuteChangeView uses it for the footer icon.
		/// </summary>
		public void ChangeView(StageSceneDefine.eViewId next, bool isForce = false)
		{
			StageSceneDefine.eViewId oldnext = StageSceneDefine.eViewId.None;

			//ストーリー再生するかどうかの判断
			switch(next)
			{
				case StageSceneDefine.eViewId.Atapon_Top:

				// For a pending Atapon prologue, the three Atapon top tutorial flags are cleared
				// and saved, and the local Atapon data is reset, before the story plays.
				if(CheckEventStory())
				{
					//元の遷移先を保持しておく
					oldnext = next;
					next = StageSceneDefine.eViewId.Story_Anim;

					if(SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(TutorialDefine.eTutorialHelp.AtaponTopFirst))
					{
						SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(TutorialDefine.eTutorialHelp.AtaponTopFirst, false);
					}
					if(SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(TutorialDefine.eTutorialHelp.AtaponTopSecond))
					{
						SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(TutorialDefine.eTutorialHelp.AtaponTopSecond, false);
					}
					if(SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish(TutorialDefine.eTutorialHelp.AtaponTopAll))
					{
						SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(TutorialDefine.eTutorialHelp.AtaponTopAll, false);
					}

					SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
					SingletonMonoBehaviour<LocalData>.instance.ataponLocalUserData.Reset();


					TempData.StoryTempData tempData = SingletonMonoBehaviour<TempData>.instance.storyTemp;
					tempData.eventType = EventDefine.eEventType.Atapon;
				}

				//イベント結果演出
				if(next == StageSceneDefine.eViewId.Atapon_Top)
				{
					if(CheckEventResultAnimation(WorkEventData.EventType.Atapon))
					{
						next = StageSceneDefine.eViewId.Atapon_Result_Anime;
					}
				}
					break;

				case StageSceneDefine.eViewId.Medley_Top:

				// For Medley, a prologue story wins over the opening animation, and the result
				// animation is checked only when neither of them applies.
				if(CheckEventStory())
				{
					//元の遷移先を保持しておく
					oldnext = next;
					next = StageSceneDefine.eViewId.Story_Anim;
					TempData.StoryTempData tempData = SingletonMonoBehaviour<TempData>.instance.storyTemp;
					tempData.eventType = EventDefine.eEventType.Medley;
				}
				//イベント開始演出
				else if(CheckEventOpeningMedley())
				{
					next = StageSceneDefine.eViewId.Medley_Opening_Anime;
				}

				if(next == StageSceneDefine.eViewId.Medley_Top)
				{
					if(CheckMedleyEventResultAnimation())
					{
						next = StageSceneDefine.eViewId.Medley_Result_Anime;
					}
				}

				break;

				case StageSceneDefine.eViewId.Party_Top:
				
				if(CheckEventOpeningParty())
				{
					next = StageSceneDefine.eViewId.Party_Opening_Anime;
				}
				break;

				case StageSceneDefine.eViewId.Tour_Top:
				// Tour follows the same order as Medley: prologue story first, then opening
				// animation, then result animation only if the target is still Tour_Top.
				if(CheckEventStory())
				{
					//元の遷移先を保持しておく
					oldnext = next;
					next = StageSceneDefine.eViewId.Story_Anim;
					TempData.StoryTempData tempData = SingletonMonoBehaviour<TempData>.instance.storyTemp;
					tempData.eventType = EventDefine.eEventType.Tour;
				}
				//イベント開始演出
				else if(CheckEventOpening())
				{
					next = StageSceneDefine.eViewId.Tour_Opening_Anime;
				}

				if(next == StageSceneDefine.eViewId.Tour_Top)
				{
					if(CheckEventResultAnimation(WorkEventData.EventType.Tour))
					{
						next = StageSceneDefine.eViewId.Tour_Result_Anime;
					}
				}

				break;

				//ガシャ演出
				case StageSceneDefine.eViewId.Lottery_Top:
				if(CheckLotteryAnime(next))
				{
					next = StageSceneDefine.eViewId.Lottery_Finish_Anime;
				}
				break;

				// For any other target, a one-time story takes priority, and the rank animation
				// check runs only when no one-time story is pending. CheckRankSSSAnime starts a
				// network coroutine and returns true. The target is then saved, this call returns,
				// and OnEndRankSSSConnect resumes the transition later.
				default:
				//ワンタイムストーリー
				if(CheckOnetime(next))
				{
					next = StageSceneDefine.eViewId.Story_Anim;
				}else if(CheckRankSSSAnime(next))
				{
					_tempOldNextViewId = oldnext;
					_tempNextViewId = next;
					_tempForceFlag = isForce;
					return;
				}
				break;
			}

			ExecuteChangeView(next, oldnext, isForce);

		}

		//チェンジ画面の実処理
		private void ExecuteChangeView(StageSceneDefine.eViewId next, StageSceneDefine.eViewId oldnext, bool isForce = false)
		{
			// Refuses the call while another transition is pending, unless it is forced.
			// _nextViewId goes back to None only in FinishLoadFadeOut.
			if((_nextViewId != StageSceneDefine.eViewId.None) && !isForce)
			{
				return;
			}

			if(_currentViewId == next)
			{
				if(next == StageSceneDefine.eViewId.Tutorial)
				{
					//チュートリアルだけは同じシーンが終了できないと困るためスキップしない
				}else{
					//同じシーンへの遷移はスキップ
					return;
				}
			}

			// While the tutorial runs, a few targets get specific loading tips; the numbers are
			// tip ids passed to the loading plate.
			Loading loading = SingletonMonoBehaviour<SceneManager>.instance.GetLoadingObject();
			LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
			if(tutorialData.step != TutorialDefine.eTutorialStep.Finish)
			{
				if(next == StageSceneDefine.eViewId.Live_Result_Evaluation)
				{
					if((tutorialData.step == TutorialDefine.eTutorialStep.StoryTrainingLive) ||(tutorialData.step == TutorialDefine.eTutorialStep.TrainingLive) || (tutorialData.step == TutorialDefine.eTutorialStep.TrainingLiveResult))
					{
						loading.SetNextTipsId(30009);
					}else if((tutorialData.step == TutorialDefine.eTutorialStep.Live) ||(tutorialData.step == TutorialDefine.eTutorialStep.LiveResult))
					{
						loading.SetNextTipsId(30023);
					}
				}
				else if(next == StageSceneDefine.eViewId.SoundGapTest)
				{
					loading.SetNextTipsId(30010);
				}
				else if(next == StageSceneDefine.eViewId.Member_Evolution_Anim)
				{
					loading.SetNextTipsId(30013);
				}
			}

			// Tutorial is a placeholder target: the saved tutorial step decides the real view.
			// Story steps go to Story_Anim with a dialog that returns to Tutorial. For the
			// idol-type story steps, the dialog is picked by tutorialData.type, and a type that
			// matches none of the three sets up no dialog.
			if(next == StageSceneDefine.eViewId.Tutorial)
			{
				SetTextPositionType(TitleBar.ePositionType.Tutorial);

				switch(tutorialData.step)
				{
					case TutorialDefine.eTutorialStep.Rule:
					next = StageSceneDefine.eViewId.Tutorial_Entry;
					break;
					case TutorialDefine.eTutorialStep.StoryOpening:
					next = StageSceneDefine.eViewId.Story_Anim;
					Story.Manager.Instance.SetupTempStoryDataWithDialogId(4000001, StageSceneDefine.eViewId.Tutorial);
					loading.SetNextTipsId(30004);
					break;
					case TutorialDefine.eTutorialStep.IdolSelect:
					next = StageSceneDefine.eViewId.Tutorial_Idol_Select;
					loading.SetNextTipsId(30005);
					break;
					case TutorialDefine.eTutorialStep.StoryIdol:
					next = StageSceneDefine.eViewId.Story_Anim;
					if(tutorialData.type == (int)TutorialDefine.eTutorialStoryType.Cute)
					{
						Story.Manager.Instance.SetupTempStoryDataWithDialogId(4000003, StageSceneDefine.eViewId.Tutorial);
					}
					else if(tutorialData.type == (int)TutorialDefine.eTutorialStoryType.Cool)
					{
						Story.Manager.Instance.SetupTempStoryDataWithDialogId(4000004, StageSceneDefine.eViewId.Tutorial);
					}
					else if(tutorialData.type == (int)TutorialDefine.eTutorialStoryType.Passion)
					{
						Story.Manager.Instance.SetupTempStoryDataWithDialogId(4000005, StageSceneDefine.eViewId.Tutorial);
					}
					loading.SetNextTipsId(30006);
					break;
					case TutorialDefine.eTutorialStep.Gacha:
					next = StageSceneDefine.eViewId.Gacha_Anim;
					loading.SetNextTipsId(40058);
					break;
					case TutorialDefine.eTutorialStep.GachaResult:
					next = StageSceneDefine.eViewId.Gacha_Result;
					loading.SetNextTipsId(30007);
					break;
					case TutorialDefine.eTutorialStep.StoryTrainingLive:
					next = StageSceneDefine.eViewId.Story_Anim;
					Story.Manager.Instance.SetupTempStoryDataWithDialogId(4000006, StageSceneDefine.eViewId.Tutorial);
					loading.SetNextTipsId(30008);
					break;
					case TutorialDefine.eTutorialStep.TrainingLive:
					next = StageSceneDefine.eViewId.Live_Single;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.tutorial_type_1;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId = 1;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId = 1;
					loading.SetNextTipsId(30002);
					break;
					case TutorialDefine.eTutorialStep.TrainingLiveResult:
					next = StageSceneDefine.eViewId.Live_Result_Evaluation;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.tutorial_type_1;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId = 1;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId = 1;
					StageUtil.SetDefaultLiveQuality();
					loading.SetNextTipsId(30009);
					break;
					case TutorialDefine.eTutorialStep.StoryEvolution:
					next = StageSceneDefine.eViewId.Story_Anim;
					if(tutorialData.type == (int)TutorialDefine.eTutorialStoryType.Cute)
					{
						Story.Manager.Instance.SetupTempStoryDataWithDialogId(4000007, StageSceneDefine.eViewId.Tutorial);
					}
					else if(tutorialData.type == (int)TutorialDefine.eTutorialStoryType.Cool)
					{
						Story.Manager.Instance.SetupTempStoryDataWithDialogId(4000008, StageSceneDefine.eViewId.Tutorial);
					}
					else if(tutorialData.type == (int)TutorialDefine.eTutorialStoryType.Passion)
					{
						Story.Manager.Instance.SetupTempStoryDataWithDialogId(4000009, StageSceneDefine.eViewId.Tutorial);
					}
					StageUtil.SetDefaultLiveQuality();
					loading.SetNextTipsId(30011);
					break;
					case TutorialDefine.eTutorialStep.Evolution:
					next = StageSceneDefine.eViewId.Member_Evolution;
					// The evolution step needs a type, so an unset type falls back to Cute.
					if(tutorialData.type == (int)TutorialDefine.eTutorialStoryType.NONE)
					{
						tutorialData.type = (int)TutorialDefine.eTutorialStoryType.Cute;
					}
					SingletonMonoBehaviour<TempData>.instance.evolutionTutorialTemp.tutorialFlag = true;
					loading.SetNextTipsId(30012);
					break;
					case TutorialDefine.eTutorialStep.StoryEvolutionIdol:
					case TutorialDefine.eTutorialStep.EvolutionResult:
					next = StageSceneDefine.eViewId.Member_Evolution;
					loading.SetNextTipsId(30015);
					break;
					case TutorialDefine.eTutorialStep.StoryLive:
					next = StageSceneDefine.eViewId.Story_Anim;
					if(tutorialData.type == (int)TutorialDefine.eTutorialStoryType.Cute)
					{
						Story.Manager.Instance.SetupTempStoryDataWithDialogId(4000013, StageSceneDefine.eViewId.Tutorial);
					}
					else if(tutorialData.type == (int)TutorialDefine.eTutorialStoryType.Cool)
					{
						Story.Manager.Instance.SetupTempStoryDataWithDialogId(4000014, StageSceneDefine.eViewId.Tutorial);
					}
					else if(tutorialData.type == (int)TutorialDefine.eTutorialStoryType.Passion)
					{
						Story.Manager.Instance.SetupTempStoryDataWithDialogId(4000015, StageSceneDefine.eViewId.Tutorial);
					}
					loading.SetNextTipsId(30016);
					break;
					case TutorialDefine.eTutorialStep.LiveSelect:
					next = StageSceneDefine.eViewId.Live_Select;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.tutorial_type_2;
					loading.SetNextTipsId(30017);
					break;
					case TutorialDefine.eTutorialStep.Live:
					next = StageSceneDefine.eViewId.Live_Single;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.tutorial_type_2;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId = 1;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId = 1;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty = LiveDefine.eLiveDifficulty.Debut;
					loading.SetNextTipsId(30003);
					break;
					case TutorialDefine.eTutorialStep.LiveResult:
					next = StageSceneDefine.eViewId.Live_Result_Evaluation;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.tutorial_type_2;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId = 1;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId = 1;
					SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty = LiveDefine.eLiveDifficulty.Debut;
					break;
					case TutorialDefine.eTutorialStep.StoryRoom:
					next = StageSceneDefine.eViewId.Story_Anim;
					Story.Manager.Instance.SetupTempStoryDataWithDialogId(4000016, StageSceneDefine.eViewId.Tutorial);
					loading.SetNextTipsId(30018);
					break;
					case TutorialDefine.eTutorialStep.Room:
					next = StageSceneDefine.eViewId.Room_Tutorial;
					loading.SetNextTipsId(40059);
					break;
					case TutorialDefine.eTutorialStep.StoryNameEdit:
					next = StageSceneDefine.eViewId.Story_Anim;
					Story.Manager.Instance.SetupTempStoryDataWithDialogId(4000017, StageSceneDefine.eViewId.Tutorial);
					loading.SetNextTipsId(30019);
					break;
					case TutorialDefine.eTutorialStep.NameEdit:
					next = StageSceneDefine.eViewId.Tutorial_Name_Edit;
					loading.SetNextTipsId(30020);
					break;
					case TutorialDefine.eTutorialStep.StoryFinish:
					next = StageSceneDefine.eViewId.Story_Anim;
					Story.Manager.Instance.SetupTempStoryDataWithDialogId(4000018, StageSceneDefine.eViewId.Tutorial);
					loading.SetNextTipsId(30021);
					break;
					case TutorialDefine.eTutorialStep.Finish:
					next = StageSceneDefine.eViewId.BootMain;
					loading.SetNextTipsId(30022);
					break;
				}
				// Entering the tutorial restarts the day-change reference from the current server
				// time and caps the frame rate at 30.
				_sceneTime = TimeUtil.GetServerTimeStamp();

				//VSyncCount 0 indicates able to change targetFrameRate
				QualitySettings.vSyncCount = 0;
				//MAX 30FPS
				Application.targetFrameRate = 30;
			}
			else
			{
				SetTextPositionType(TitleBar.ePositionType.Normal);
			}

			//日付跨ぎ判定
			if(tutorialData.step == TutorialDefine.eTutorialStep.Finish &&
				_currentViewId != StageSceneDefine.eViewId.None &&
				_currentViewId != StageSceneDefine.eViewId.Title &&
				_currentViewId != StageSceneDefine.eViewId.Splash &&
				_currentViewId != StageSceneDefine.eViewId.Opening &&
				_currentViewId != StageSceneDefine.eViewId.BootMain &&
				_currentViewId != StageSceneDefine.eViewId.Gacha_Anim &&
				_currentViewId != StageSceneDefine.eViewId.Story_Anim &&
				_currentViewId != StageSceneDefine.eViewId.Live_Single &&
				_currentViewId != StageSceneDefine.eViewId.Live_Select_Member_Edit)
			{
				// The day-change check runs only after the tutorial, and only when the current
				// view is not a boot, title, opening, gacha, story or live screen. The empty
				// branches let the listed pairs through without the check, such as Live_Select to
				// Live_Single or leaving a medley break.
				if(_currentViewId == StageSceneDefine.eViewId.Live_Select && next == StageSceneDefine.eViewId.Live_Single)
				{
				}
				else if(_currentViewId == StageSceneDefine.eViewId.Live_Select && next == StageSceneDefine.eViewId.Live_Multi)
				{
				}
				else if(_currentViewId == StageSceneDefine.eViewId.Live_Select_Party_Select && next == StageSceneDefine.eViewId.Live_Single)
				{
				}
				else if(_currentViewId == StageSceneDefine.eViewId.Live_Select_Party_Select && next == StageSceneDefine.eViewId.Live_Multi)
				{
				}
				else if(_currentViewId == StageSceneDefine.eViewId.Live_Select_Party_Select && next == StageSceneDefine.eViewId.Live_Select_Member_Edit)
				{
				}
				else if(_currentViewId == StageSceneDefine.eViewId.Gacha_Select && next == StageSceneDefine.eViewId.Gacha_Anim)
				{
				}
				else if(_currentViewId == StageSceneDefine.eViewId.Medley_Top && next == StageSceneDefine.eViewId.Medley_Live_Select)
				{
				}
				else if(_currentViewId == StageSceneDefine.eViewId.Medley_Live_Select && next == StageSceneDefine.eViewId.Live_Single)
				{
				}
				else if(_currentViewId == StageSceneDefine.eViewId.Medley_Break || _currentViewId == StageSceneDefine.eViewId.Medley_Encore)
				{
				}
				else if(_currentViewId == StageSceneDefine.eViewId.Live_Result_Evaluation && next == StageSceneDefine.eViewId.Medley_Encore)
				{
				}
				else if(_currentViewId == StageSceneDefine.eViewId.Party_Matching)
				{
				}
				else if(_currentViewId == StageSceneDefine.eViewId.Tour_Break)
				{
				}
				else if(_currentViewId == StageSceneDefine.eViewId.Tour_Live_Detail && next == StageSceneDefine.eViewId.Live_Single)
				{
				}
				else if(_currentViewId == StageSceneDefine.eViewId.Live_Result_Evaluation && next == StageSceneDefine.eViewId.Tour_Break)
				{
				}
				else if(!SingletonMonoBehaviour<TempData>.instance.liveTemp._isPinyaRandomSelect)
				{
					// When IsSameDay reports that _sceneTime and the current server time are on
					// different days, the transition is cancelled and the day-change popup opens.
					// Both time references move to now, so the next transition passes. The popup's
					// button later forces BootMain through OnClickDayChangeButton.
					long time = _sceneTime;
					long serverTime = TimeUtil.GetServerTimeStamp();
					if(!TimeUtil.IsSameDay(time, serverTime))
					{
						SingletonMonoBehaviour<TempData>.instance.isDayChange = true;
						OpenDayChangePopup();
						_sceneTime = serverTime;
						NetworkManager.connectStamp = serverTime;
						return;
					}
				}
			}

			// The rehearsal flag is cleared on every transition except those that stay inside a
			// live flow. For example, Live_Select to Live_Single or to SoundGapTest keeps it,
			// while Live_Select to Home clears it. Views not listed here always clear it.
			switch(_currentViewId)
			{
				case StageSceneDefine.eViewId.BootMain:
				case StageSceneDefine.eViewId.Asset_Download:
				if(next != StageSceneDefine.eViewId.Live_Single)
				{
					SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal = false;
				}

				break;
				case StageSceneDefine.eViewId.Live_Select:
				case StageSceneDefine.eViewId.Live_Select_Guest_Select:
				case StageSceneDefine.eViewId.Live_Select_Party_Select:
				case StageSceneDefine.eViewId.Live_Select_Member_Edit:
				if(next != StageSceneDefine.eViewId.SoundGapTest && next != StageSceneDefine.eViewId.Live_Single)
				{
					SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal = false;
				}
				break;

				case StageSceneDefine.eViewId.Medley_Top:
				if(next != StageSceneDefine.eViewId.Live_Select_Party_Select)
				{
					SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal = false;
				}
				break;
				case StageSceneDefine.eViewId.Tour_Top:
				if(next != StageSceneDefine.eViewId.Live_Select_Party_Select)
				{
					SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal = false;
				}
				break;
				case StageSceneDefine.eViewId.SoundGapTest:
				if(next != StageSceneDefine.eViewId.Live_Select_Party_Select && next != StageSceneDefine.eViewId.Live_Select_Member_Edit)
				{
					SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal = false;
				}
				break;

				case StageSceneDefine.eViewId.Live_Single:
				if(next != StageSceneDefine.eViewId.Live_Select_Party_Select && next != StageSceneDefine.eViewId.Live_Result_Evaluation && next != StageSceneDefine.eViewId.Live_Select_Member_Edit)
				{
					SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal = false;
				}
				break;
				default:
				SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal = false;
				break;
			}

			// A positive announce anime id sends the player to the announce screen first, and the
			// real target is kept in announceTempData. When Announce is already the current view,
			// AnnounceSub is used instead. Without an announcement, a pending lottery finish
			// animation can take over.
			int animeId = StageUtil.GetAnnounceAnimeId(next);
			if(animeId > 0)
			{
				StageUtil.UpdateAnnounceData(next, animeId);

				//一旦TEMPに格納
				SingletonMonoBehaviour<TempData>.instance.announceTempData.targetId = animeId;
				SingletonMonoBehaviour<TempData>.instance.announceTempData.viewId = next;
				//すでにアナウンス画面ならそのまま切り替え
				if(_currentViewId == StageSceneDefine.eViewId.Announce)
				{
					next = StageSceneDefine.eViewId.AnnounceSub;
				}
				else
				{
					next = StageSceneDefine.eViewId.Announce;
				}
			}
			else if(CheckLotteryAnime(next))
			{
				next = StageSceneDefine.eViewId.Lottery_Finish_Anime;
			}

			_sceneServerAccessTime = TimeUtil.GetServerAccessTime();
			StageSceneDefine.ViewData nextView = StageSceneDefine.GetViewData(next);

			// When a prologue story replaced the Atapon or Medley top, the footer icon is set to
			// Home rather than to the footer type stored for the story view.
			if(oldnext == StageSceneDefine.eViewId.Atapon_Top || oldnext == StageSceneDefine.eViewId.Medley_Top)
			{
				//イベントアイコン
				_footer.SetFooterIcon(Footer.eButtonType.Home);
			}
			else
			{
				//通常の処理
				_footer.SetFooterIcon(nextView._footerType);
			}

			_footer.SetFooterActive(false);

			// From here on the transition is committed. The pending id blocks further non-forced
			// changes, the scene is told to start ending its view, and the back button stays
			// disabled until FinishLoadFadeOut enables it again.
			_nextViewId = next;

			_sceneBase.PrepareEndView();

			//戻るボタンだけ先に消す
			_titleBar.SetBackButtonEnable(false);

			// Voice playback stops on every transition except these: into Live_Single, between the
			// listed story select screens in either direction, and when leaving Title. Each &&
			// pair forms one case, because && binds tighter than ||.
			if(next != StageSceneDefine.eViewId.Live_Single)
			{
				if(_currentViewId == StageSceneDefine.eViewId.Story_Select &&
						next == StageSceneDefine.eViewId.Story_Select_MainCommu ||
					_currentViewId == StageSceneDefine.eViewId.Story_Select_MainCommu &&
						next == StageSceneDefine.eViewId.Story_Select ||
					_currentViewId == StageSceneDefine.eViewId.Story_Select &&
						next == StageSceneDefine.eViewId.Story_Select_Idol_Order_Syllabary ||
					_currentViewId == StageSceneDefine.eViewId.Story_Select_Idol_Order_Syllabary &&
						next == StageSceneDefine.eViewId.Story_Select
					)
				{
				}else if(_currentViewId == StageSceneDefine.eViewId.Title)//初期化
				{
				}
				else
				{
					SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
				}
			}
		}

		/// <summary>
		/// Handler for the day-change popup. It clears the session id and forces a transition to
		/// BootMain past the pending-transition guard. It then clears the album return flag and the
		/// story view-changing flag.
		/// </summary>
		public void OnClickDayChangeButton()
		{
			Certification.SessionId = string.Empty;

			ChangeView(StageSceneDefine.eViewId.BootMain, true);

			if(SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.returnFlag)
			{
				SingletonMonoBehaviour<TempData>.instance.albumDetailTemp.returnFlag = false;
			}
			if(SingletonMonoBehaviour<TempData>.instance.storyTemp.isStoryChangingView)
			{
				SingletonMonoBehaviour<TempData>.instance.storyTemp.isStoryChangingView = false;
			}

		}


		public void SetSceneServerAccessTime(long stamp)
		{
			_sceneServerAccessTime = stamp;
		}

		public long GetSceneServerAccessTime()
		{
			return _sceneServerAccessTime;
		}

		public void SetSceneTime(long stamp)
		{
			_sceneTime = stamp;
		}

		public long GetSceneTime()
		{
			return _sceneTime;
		}


		/// <summary>
		/// Starts the loading-plate phase. The outgoing BGM stops only when the two views use
		/// different BGM ids, the old BGM has a cue, the new one is not Tutorial_Story, and the
		/// target is not BootMain or one of the two tutorial input screens. A Live_Main target
		/// stops BGM in every case. For Home and Room, the saved sheet name is replaced by the
		/// time-zone variant that was played, so StartLoadFadeOut removes the right cue sheet.
		/// </summary>
		public void EndView()
		{
			StageSceneDefine.ViewData old = StageSceneDefine.GetViewData(_currentViewId);
			StageSceneDefine.ViewData next = StageSceneDefine.GetViewData(_nextViewId);

			_beforeBgmData = SoundDefine.GetBgmData(old._bgmId);

			if(next._bgmId != SoundDefine.eBgmId.Tutorial_Story &&
				_beforeBgmData._cueId != -1 &&
				old._bgmId != next._bgmId &&
				_nextViewId != StageSceneDefine.eViewId.BootMain &&
				_nextViewId != StageSceneDefine.eViewId.Tutorial_Idol_Select &&
				_nextViewId != StageSceneDefine.eViewId.Tutorial_Name_Edit)
			{
				//時間帯に応じて食い違いがあるので調整
				if(old._bgmId == SoundDefine.eBgmId.Home)
				{
					if(_prevBgmTimeZone == TimeUtil.eTimeZone.DayTime)
					{
						_beforeBgmData._acbName = "bgm_studio_day";
					}
					else if(_prevBgmTimeZone == TimeUtil.eTimeZone.Evening)
					{
						_beforeBgmData._acbName = "bgm_studio_sunset";
					}
					else if(_prevBgmTimeZone == TimeUtil.eTimeZone.Night)
					{
						_beforeBgmData._acbName = "bgm_studio_night";
					}
				}
				else if(old._bgmId == SoundDefine.eBgmId.Room)
				{
					if(_prevBgmTimeZone == TimeUtil.eTimeZone.DayTime)
					{
						_beforeBgmData._acbName = "bgm_room_day";
					}
					else if(_prevBgmTimeZone == TimeUtil.eTimeZone.Evening)
					{
						_beforeBgmData._acbName = "bgm_room_sunset";
					}
					else if(_prevBgmTimeZone == TimeUtil.eTimeZone.Night)
					{
						_beforeBgmData._acbName = "bgm_room_night";
					}
				}
				else
				{
				}

				SingletonMonoBehaviour<AudioManager>.instance.StopBgm();
			}

			if(next._bgmId == SoundDefine.eBgmId.Live_Main)
			{
				SingletonMonoBehaviour<AudioManager>.instance.StopBgm();
			}

			// Title bar length and explain font size are reset to Normal before every new view.
			_uiRoot.gameObject.SetActive(true);

			//フォントが見切れることがあるので、元のサイズに戻しておく
			SetLengthType(TitleBar.eLengthType.Normal);
			SetExplainFontSize(TitleBar.eFontSize.Normal);

			// Coming from None or Splash, there is no loading plate and Next runs at once. When
			// the background changes, boot, title, opening and matching targets fade in without
			// tips. The tutorial always shows tips. Live, gacha result and download transitions
			// hide them, and a pending mission-maintenance flag skips the fade and calls
			// FinishLoadFadeIn directly. When the background stays the same, the plate uses
			// StartFadeIn(false, true), except when leaving Asset_Download.
			if(_currentViewId != StageSceneDefine.eViewId.None &&
				_currentViewId != StageSceneDefine.eViewId.Splash)
			{

				if(old._bgId != next._bgId)
				{
					LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
					if(_nextViewId == StageSceneDefine.eViewId.Asset_Download)
					{
						_loadingPlate.SetTipsEnable(false);
						_loadingPlate.StartFadeIn(true, false);
					}
					else if(_nextViewId == StageSceneDefine.eViewId.Title ||
						_nextViewId == StageSceneDefine.eViewId.BootMain ||
						_nextViewId == StageSceneDefine.eViewId.Tutorial_Entry ||
						_nextViewId == StageSceneDefine.eViewId.Opening ||
						_nextViewId == StageSceneDefine.eViewId.Party_Matching || 
						_nextViewId == StageSceneDefine.eViewId.Room_Blank ||
						(_prevViewId == StageSceneDefine.eViewId.Title && _currentViewId == StageSceneDefine.eViewId.BootMain) ||
						(_currentViewId == StageSceneDefine.eViewId.Party_Matching && _nextViewId == StageSceneDefine.eViewId.Party_Top)
						)
					{
						_loadingPlate.SetTipsEnable(false);
						_loadingPlate.StartFadeIn(true, false);
					}
					else if(tutorialData.step != TutorialDefine.eTutorialStep.Finish)
					{
						_loadingPlate.SetTipsEnable(true);
						_loadingPlate.StartFadeIn(true, true);
					}
					else if(_nextViewId == StageSceneDefine.eViewId.Gacha_Result ||
						_currentViewId == StageSceneDefine.eViewId.Asset_Download ||
						(_currentViewId == StageSceneDefine.eViewId.Member_Evolution_Anim && _nextViewId == StageSceneDefine.eViewId.Story_Anim) ||
						(_nextViewId == StageSceneDefine.eViewId.Live_Single || _nextViewId == StageSceneDefine.eViewId.Live_Result_Evaluation))
					{
						_loadingPlate.SetTipsEnable(false);
						_loadingPlate.StartFadeIn(true, false);
					}
					else if(SingletonMonoBehaviour<TempData>.instance.maintenanceData.isMissionMaintenance) //ミッションメンテナンス解除の時はTipsを表示しない
					{
						// The flag is cleared here, so only the first transition after it skips
						// the plate.
						SingletonMonoBehaviour<TempData>.instance.maintenanceData.isMissionMaintenance = false;
						_loadingPlate.SetTipsEnable(false);
						FinishLoadFadeIn();
					}
					else
					{
						_loadingPlate.SetTipsEnable(true);
						_loadingPlate.StartFadeIn(true, true);
					}
				}
				else
				{
					if(_currentViewId == StageSceneDefine.eViewId.Asset_Download)
					{
						//同じでもこの遷移はBootMainにつながっておりロゴなしになるので除外
						_loadingPlate.SetTipsEnable(false);
						_loadingPlate.StartFadeIn(true, false);
					}
					else
					{
						_loadingPlate.StartFadeIn(false, true);
					}
				}

			}
			else
			{
				Next();
			}
		}

		/// <summary>
		/// Each of the two headers and the title bar is animated only if its own GameObject is
		/// active.
		/// </summary>
		public void PlayHeaderTitleInOutAnimation(bool isIn)
		{
			if(isIn)
			{
				PlayHeaderTitleInAnimation();
			}
			else
			{
				PlayHeaderTitleOutAnimation();
			}
		}

		public void PlayHeaderTitleInAnimation()
		{
			if(_headerLeft.gameObject.activeSelf)
			{
				_headerLeft.PlaySceneInAnimation();
			}
			if(_headerRight.gameObject.activeSelf)
			{
				_headerRight.PlaySceneInAnimation();
			}
			if(_titleBar.gameObject.activeSelf)
			{
				_titleBar.PlaySceneInAnimation();
			}
		}

		public void PlayHeaderTitleOutAnimation()
		{
			if(_headerLeft.gameObject.activeSelf)
			{
				_headerLeft.PlaySceneOutAnimation();
			}
			if(_headerRight.gameObject.activeSelf)
			{
				_headerRight.PlaySceneOutAnimation();
			}
			if(_titleBar.gameObject.activeSelf)
			{
				_titleBar.PlaySceneOutAnimation();
			}
		}

		/// <summary>
		/// The check uses Unity's object truth test, so a destroyed scene counts as none and the
		/// click is ignored.
		/// </summary>
		public void OnClickBackButton()
		{
			if(_sceneBase)
			{
				_sceneBase.OnClickBackButton();
			}
		}

		public void SetSceneBase(SceneBase sceneBase)
		{
			_sceneBase = sceneBase;
		}

		public StageSceneDefine.eViewId GetPrevViewId()
		{
			return _prevViewId;
		}

		public StageSceneDefine.eViewId GetNextViewId()
		{
			return _nextViewId;
		}

		public StageSceneDefine.eViewId GetCurrentViewId()
		{
			return _currentViewId;
		}


		public void SetActiveUiRoot(bool active)
		{
			_uiRoot.gameObject.SetActive(active);
		}


		/// <summary>
		/// Returns the reciprocal of the UI root's scale, so a child of the root keeps unit scale
		/// in world space. A root scale of 0.0025 on x and y gives 400 on those axes. A zero x or y
		/// returns Vector3.zero instead of dividing by zero.
		/// </summary>
		public Vector3 GetMelvefenAnimeScale()
		{
			if(_uiRoot.gameObject.transform.localScale.x == 0 ||
				_uiRoot.gameObject.transform.localScale.y == 0)
			{
				return Vector3.zero;
			}

			return new Vector3((1.0f / _uiRoot.gameObject.transform.localScale.x), (1.0f / _uiRoot.gameObject.transform.localScale.y), (1.0f / _uiRoot.gameObject.transform.localScale.z));
		}

		/// <summary>
		/// Runs once the loading plate has faded in. It removes one mask request, lets the scene
		/// finish, and releases the plate's resources. A new Unity scene is loaded when the current
		/// scene id is set and differs from the next one, or whenever the current view is Room_Mine
		/// or Room_Other, because the &amp;&amp; groups before the ||. Otherwise Next swaps the
		/// view in place.
		/// </summary>
		public void FinishLoadFadeIn()
		{
			StageSceneDefine.ViewData current = StageSceneDefine.GetViewData(_currentViewId);
			StageSceneDefine.ViewData next = StageSceneDefine.GetViewData(_nextViewId);

			Loading loading = SingletonMonoBehaviour<SceneManager>.instance.GetLoadingObject();
			SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);

			if(_sceneBase != null)
			{
				_sceneBase.FinishLoadFadeIn();
			}
			loading.ReleaseResource();

			if(_footer != null)
			{
				_footer.SetCampaignText(false);
			}

			if(current._sceneId != StageSceneDefine.eSceneId.None && current._sceneId != next._sceneId
				|| _currentViewId == StageSceneDefine.eViewId.Room_Mine || _currentViewId == StageSceneDefine.eViewId.Room_Other
				)
			{
				//低スペック端末ではLive開始時に解像度を下げ、Live終了時に元に戻す
				if(QualityManager.GetGPUQualityLevel() <= QualityManager.GPUQualityLevel.Level_1)
				{
					// On the lowest GPU level, entering a Live scene halves the resolution and
					// leaving one restores it. The coroutine is started by method name, so
					// renaming ChangeResoution would break this without a compile error.
					if(current._sceneId == StageSceneDefine.eSceneId.Live || next._sceneId == StageSceneDefine.eSceneId.Live)
					{
						if(current._sceneId == StageSceneDefine.eSceneId.Live)
						{
							StartCoroutine("ChangeResoution", false);
						}
						else
						{
							StartCoroutine("ChangeResoution", true);
						}
					}
				}

				//LIVE/ROOMのシーンのみマルチタップ
				if(next._sceneId == StageSceneDefine.eSceneId.Live || next._sceneId == StageSceneDefine.eSceneId.Room)
				{
					// Multi-touch is enabled in both UICamera and the touch manager only for Live
					// and Room scenes, and disabled on every other scene load.
					mainCamera.GetComponent<UICamera>().allowMultiTouch = true;
					SingletonMonoBehaviour<TouchManager>.instance.SetMultiTouchOn();
				}
				else
				{
					mainCamera.GetComponent<UICamera>().allowMultiTouch = false;
					SingletonMonoBehaviour<TouchManager>.instance.SetMultiTouchOff();
				}

				string path = StageSceneDefine.GetSceneName(next._sceneId);

				Cute.Toolbox.SceneManager.ChangeScene(path);
			}
			else
			{
				Next();
			}
		}

		/// <summary>
		/// Changes the resoution. 解像度を切り替える
		/// </summary>
		/// <returns>The resoution.</returns>
		/// <param name="half">If set to <c>true</c> half.</param>
		private IEnumerator ChangeResoution(bool half)
		{
			// The resolution mask goes up one frame before the switch and comes down two frames
			// after it, so the switch happens while the mask is up.
			_loadingPlate.SetEnableResolutionMask(true);
			yield return null;
			if(!half)
			{
				SingletonMonoBehaviour<Cute.QualityManager>.instance.ChangeResolutionFixedBack();
			}
			else
			{
				SingletonMonoBehaviour<Cute.QualityManager>.instance.ChangeResolutionFixedHalf();
			}
			yield return null;
			yield return null;
			_loadingPlate.SetEnableResolutionMask(false);

		}
		/// <summary>
		/// Shows the footer and title bar for the current view after loading. During the tutorial,
		/// the footer stays hidden and the title bar gets false as its second argument. Otherwise
		/// the footer follows the view data and refreshes its new-content icons and campaign image.
		/// The method ends by letting the scene finish loading.
		/// </summary>
		public void FinishLoad()
		{
			StageSceneDefine.ViewData current = StageSceneDefine.GetViewData(_currentViewId);
			LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;

			if(tutorialData.step != TutorialDefine.eTutorialStep.Finish)
			{
				_footer.gameObject.SetActive(false);
			}
			else
			{
				_footer.gameObject.SetActive(current._isFooter);
				if(current._isFooter)
				{
					_footer.SetNewIcon(Footer.eButtonType.Live, WorkDataUtil.IsLiveNew());
					_footer.SetNewIcon(Footer.eButtonType.Story, WorkDataUtil.IsStoryNew());
					_footer.SetNewIcon(Footer.eButtonType.Room, WorkDataUtil.IsRoomNew());
					_footer.SetCampaignTextImage();
				}
			}

			bool isTutorial = false;
			if(tutorialData.step != TutorialDefine.eTutorialStep.Finish)
			{
				isTutorial = true;
			}
			_titleBar.SetActive(current._isTitleBar, !isTutorial);

			_sceneBase.FinishLoad();
		}
		/// <summary>
		/// Chooses and starts music for the view just entered, then starts the plate's fade-out.
		/// Room views choose their music dynamically. Other views act only when their BGM id
		/// differs from the previous view's. Both paths skip BootMain unless the next view is
		/// Asset_Download, and both skip the tutorial idol select and name edit screens.
		/// </summary>
		public void StartLoadFadeOut()
		{
			StageSceneDefine.ViewData old = StageSceneDefine.GetViewData(_prevViewId);
			StageSceneDefine.ViewData current = StageSceneDefine.GetViewData(_currentViewId);
			SoundDefine.SoundData bgm = SoundDefine.GetBgmData(current._bgmId);

			SoundDefine.eBgmId bgmId = current._bgmId;

			//ルームは別途動的で取る
			if(current._bgmId == SoundDefine.eBgmId.Room)
			{
				MasterRoomBgm musicdata = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomBgm;

				LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;

				_prevBgmTimeZone = TimeUtil.GetTimeZone(true);
				bool removeCueSheet = false;
				bool tutorialLocalerMusicFlag = true;

				if(_currentViewId != StageSceneDefine.eViewId.BootMain || _nextViewId == StageSceneDefine.eViewId.Asset_Download)
				{
					if(_currentViewId != StageSceneDefine.eViewId.Tutorial_Idol_Select && _currentViewId != StageSceneDefine.eViewId.Tutorial_Name_Edit && _currentViewId != StageSceneDefine.eViewId.Room_Blank)
					{

						// Room music from master data needs the tutorial to be finished and at
						// least one row. A row counts only if its term includes the current time
						// and its track for the current time zone is not empty. It must also
						// differ from the previous sheet, or the view's BGM id must have changed.
						// A track that is already loaded is only resumed if stopped, so it does
						// not restart.
						if(tutorialData.step == TutorialDefine.eTutorialStep.Finish && musicdata != null && 0 < musicdata.dictionary.Count)
						{
							string music = string.Empty;
							var roomdata = musicdata.dictionary.Values;
							foreach(MasterRoomBgm.RoomBgm value in roomdata)
							{
								if(TimeUtil.IsTermTimeConvertDataJapan(value.startDate, value.endDate))
								{
									switch(_prevBgmTimeZone)
									{
										case TimeUtil.eTimeZone.DayTime: music = value.morningBgm;
										break;
										case TimeUtil.eTimeZone.Evening: music = value.eveningBgm;
										break;
										case TimeUtil.eTimeZone.Night: music = value.nightBgm;
										break;
									}

									// Example: at night, if a row's nightBgm differs from the
									// previous sheet and another track is loaded, PlayBgmFromName
									// starts it. A return of 0 ends the search and marks the
									// previous sheet for removal; a nonzero return moves on to the
									// next row.
									if(music != string.Empty)
									{
										//以前と同じ以外は入れ替え
										if(_beforeBgmData._acbName != music ||
											old._bgmId != current._bgmId)
										{
											if(SingletonMonoBehaviour<AudioManager>.instance.bgmName == music)
											{
												//なるべく入れ替えたくないので、停止時にSTOP状態だったら再生する
												if(SingletonMonoBehaviour<AudioManager>.instance.IsPlayBgm() == false)
												{
													SingletonMonoBehaviour<AudioManager>.instance.PlayBgm();
												}
												tutorialLocalerMusicFlag = false;
												break;
											}
											else
											{
												int err = SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromName(music);
												if(err == 0)
												{
													//入れ替えましょうか
													if(_beforeBgmData._acbName != music)
													{
														removeCueSheet = true;
													}

													tutorialLocalerMusicFlag = false;
													break;
												}
											}
										}
									}
								}
							}
						}

						//上記で再生できない場合は時間帯のデフォルトBGM
						if(tutorialLocalerMusicFlag)
						{
							// When no master track was started, the default room BGM for the time
							// zone is used. It is played only if a different id is current;
							// otherwise it is only resumed if stopped. The previous sheet is
							// marked for removal when its name differs from the Room BGM data's
							// sheet.
							switch(_prevBgmTimeZone)
							{
								case TimeUtil.eTimeZone.DayTime: bgmId = SoundDefine.eBgmId.Room_Day;
								break;
								case TimeUtil.eTimeZone.Evening: bgmId = SoundDefine.eBgmId.Room_Sunset;
								break;
								case TimeUtil.eTimeZone.Night: bgmId = SoundDefine.eBgmId.Room_Night;
								break;
							}

							if(SingletonMonoBehaviour<AudioManager>.instance.bgmId != bgmId)
							{
								int err = SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromId(bgmId);
								if(err == 0)
								{
									//入れ替えましょうか
									if(_beforeBgmData._acbName != bgm._acbName)
									{
										removeCueSheet = true;
									}
								}
							}
							else if(SingletonMonoBehaviour<AudioManager>.instance.IsPlayBgm() == false)
							{
								SingletonMonoBehaviour<AudioManager>.instance.PlayBgm();
							}
						}
					}
				}

				// The previous sheet is removed only after the new music has started, and only
				// when the Room BGM data has a cue.
				if(removeCueSheet && bgm._cueId != -1)
				{
					SingletonMonoBehaviour<AudioManager>.instance.RemoveCueSheet(_beforeBgmData._acbName);
				}
			}
			else
			{
				// For non-room views, the previous sheet is removed when the new BGM has a cue or
				// the Unity scene changes. Home is replaced by its day, sunset or night variant
				// for the current time zone, and that zone is stored for EndView. Other BGM ids
				// reset the stored zone to DayTime. A BGM with cue id -1 starts nothing.
				if(old._bgmId != current._bgmId)
				{
					if(_currentViewId != StageSceneDefine.eViewId.BootMain || _nextViewId == StageSceneDefine.eViewId.Asset_Download)
					{
						if(_currentViewId != StageSceneDefine.eViewId.Tutorial_Idol_Select && _currentViewId != StageSceneDefine.eViewId.Tutorial_Name_Edit)
						{
							//入れ替えましょうか
							if(bgm._cueId != -1 || old._sceneId != current._sceneId)
							{
								SingletonMonoBehaviour<AudioManager>.instance.RemoveCueSheet(_beforeBgmData._acbName);
							}

							if(bgm._cueId != -1)
							{
								//現在時刻を見て、Home音楽をチェンジ
								bgmId = current._bgmId;
								if(bgmId == SoundDefine.eBgmId.Home)
								{
									_prevBgmTimeZone = TimeUtil.GetTimeZone();
									if(_prevBgmTimeZone == TimeUtil.eTimeZone.DayTime)
									{
										bgmId = SoundDefine.eBgmId.Home_Day;
									}
									else if(_prevBgmTimeZone == TimeUtil.eTimeZone.Evening)
									{
										bgmId = SoundDefine.eBgmId.Home_Sunset;
									}
									else if(_prevBgmTimeZone == TimeUtil.eTimeZone.Night)
									{
										bgmId = SoundDefine.eBgmId.Home_Night;
									}
								}
								else if(current._bgmId == SoundDefine.eBgmId.Room)
								{
									_prevBgmTimeZone = TimeUtil.GetTimeZone();
									if(_prevBgmTimeZone == TimeUtil.eTimeZone.DayTime)
									{
										bgmId = SoundDefine.eBgmId.Room_Day;
									}
									else if(_prevBgmTimeZone == TimeUtil.eTimeZone.Evening)
									{
										bgmId = SoundDefine.eBgmId.Room_Sunset;
									}
									else if(_prevBgmTimeZone == TimeUtil.eTimeZone.Night)
									{
										bgmId = SoundDefine.eBgmId.Room_Night;
									}
								}
								else
								{
									_prevBgmTimeZone = TimeUtil.eTimeZone.DayTime;
								}
								SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromId(bgmId);
							}
						}
					}
				}
			}
			_loadingPlate.StartFadeOut();
		}

		/// <summary>
		/// Last step of a transition. It re-enables the footer and clears _nextViewId, so the next
		/// ChangeView is accepted. It then lays out the headers, releases the gallery or potential
		/// manager left behind, starts the new view and enables the back button again.
		/// </summary>
		public void FinishLoadFadeOut()
		{
			_footer.SetFooterActive(true);
			_nextViewId = StageSceneDefine.eViewId.None;

			StageSceneDefine.ViewData current = StageSceneDefine.GetViewData(_currentViewId);
			LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;


			if(current._isHeader)
			{
				// Home and the event tops use the left header in Normal mode. The shop and the
				// tour area select use the right header. Every other view with a header uses the
				// left header in Long mode. Only one of the two headers is active at a time.
				if(_currentViewId == StageSceneDefine.eViewId.Home || _currentViewId == StageSceneDefine.eViewId.Atapon_Top || _currentViewId == StageSceneDefine.eViewId.Caravan_Top)
				{
					_headerLeft.SetDispType(Header.eDispType.Normal);
					_headerLeft.gameObject.SetActive(true);
					_headerRight.gameObject.SetActive(false);
				}
				else if(_currentViewId == StageSceneDefine.eViewId.Shop_Top)
				{
					// With the exchange shop enabled, the shop header uses the JewelMoney display
					// type instead of Jewel.
					if(ExchangeDefine.EXCHANGE_SHOP_ENABLE)
					{
						_headerRight.SetDispType(Header.eDispType.JewelMoney);
					}
					else
					{
						_headerRight.SetDispType(Header.eDispType.Jewel);
					}
					_headerRight.gameObject.SetActive(true);
					_headerLeft.gameObject.SetActive(false);
				}

				else if(_currentViewId == StageSceneDefine.eViewId.Tour_Area_Select)
				{
					_headerRight.SetDispType(Header.eDispType.Jewel);
					_headerRight.gameObject.SetActive(true);
					_headerLeft.gameObject.SetActive(false);
				}
				else
				{
					_headerLeft.SetDispType(Header.eDispType.Long);
					_headerLeft.gameObject.SetActive(true);
					_headerRight.gameObject.SetActive(false);
				}
				//チュートリアル用飾り物の作成フラグ
				if(tutorialData.step != TutorialDefine.eTutorialStep.Finish)
				{
					_headerLeft.SetTutorialFlag(true);
					_headerRight.SetTutorialFlag(true);
				}
				else
				{
					_headerLeft.SetTutorialFlag(false);
					_headerRight.SetTutorialFlag(false);
				}
			}
			else
			{
				_headerLeft.gameObject.SetActive(false);
				_headerRight.gameObject.SetActive(false);
			}

			// After leaving the gallery, its singleton manager is destroyed unless
			// CheckDestroyChange returns true. After leaving the potential screen, its manager is
			// destroyed only when CanDestroyInstance allows it.
			if(_prevViewId == StageSceneDefine.eViewId.IdolGallery || _prevViewId == StageSceneDefine.eViewId.IdolGalleryDetail)
			{
				if(!GalleryManager.Instance.CheckDestroyChange())
				{
					GalleryManager.DestroyInstance();
				}
			}

			if(_prevViewId == StageSceneDefine.eViewId.Member_Potential)
			{
				if(MemberPotentialManager.instance.CanDestroyInstance())
				{
					MemberPotentialManager.DestroyInstance();
				}
			}


			_sceneBase.StartViewProcess();

			//戻るボタンを有効に戻す
			_titleBar.SetBackButtonEnable(true);


		}

		/// <summary>
		/// Queues one resource path on the loading plate. The list and array overloads below add
		/// each entry in order.
		/// </summary>
		public void AddLoadResource(string path)
		{
			_loadingPlate.AddLoadResource(path);
		}

		public void AddLoadResources(List<string> paths)
		{
			for(int i = 0; i < paths.Count; ++i)
			{
				_loadingPlate.AddLoadResource(paths[i]);
			}
		}
		public void AddLoadResources(string[] paths)
		{
			for(int i = 0; i < paths.Length; ++i)
			{
				_loadingPlate.AddLoadResource(paths[i]);
			}
		}

		//後で消すだけの単方向リソース
		public void AddLoadDownloadOnryResource(string path)
		{
			// Forwards to the plate's download-only list. The overloads below add each path in
			// order.
			_loadingPlate.AddDownloadOnlyResource(path);
		}

		public void AddLoadDownloadOnryResources(List<string> paths)
		{
			for(int i = 0; i < paths.Count; ++i)
			{
				_loadingPlate.AddDownloadOnlyResource(paths[i]);
			}
		}

		public void AddLoadDownloadOnryResources(string[] paths)
		{
			for(int i = 0; i < paths.Length; ++i)
			{
				_loadingPlate.AddDownloadOnlyResource(paths[i]);
			}
		}

		/// <summary>
		/// Sound paths go to the plate's separate sound list. The overloads below add them in
		/// order.
		/// </summary>
		public void AddLoadSound(string path)
		{
			_loadingPlate.AddLoadSound(path);
		}

		public void AddLoadSounds(List<string> paths)
		{
			for(int i = 0; i < paths.Count; ++i)
			{
				_loadingPlate.AddLoadSound(paths[i]);
			}

		}
		public void AddLoadSounds(string[] paths)
		{
			for(int i = 0; i < paths.Length; ++i)
			{
				_loadingPlate.AddLoadSound(paths[i]);
			}

		}

		public void RemoveResourceList(string path)
		{
			_loadingPlate.RemoveResourceList(path);
		}

		public void StartLoad()
		{
			_loadingPlate.StartLoad();
		}

		/// <summary>
		/// The list is registered both with ResourcesManager as common assets and with the loading
		/// plate.
		/// </summary>
		public void SetCommonResource(List<string> list)
		{
			SingletonMonoBehaviour<ResourcesManager>.instance.RegistCommonAsset(list);
			_loadingPlate.SetCommonResource(list);

		}

		public Loading GetLoadingObject()
		{
			return _loadingPlate;
		}
		/// <summary>
		/// Reference-counted mask: each true adds one request and each false removes one, never
		/// going below zero. The mask shows while the count is positive. Two true calls and then
		/// one false leave the count at 1 with the mask visible, and a false at zero keeps it at 0.
		/// FinishLoadFadeIn and OpenErrorPopup each remove one request.
		/// </summary>
		public void SetMaskActive(bool active)
		{
			if(active)
			{
				_maskCount++;
			}
			else
			{
				_maskCount--;
				if(_maskCount < 0)
				{
					_maskCount = 0;
				}
			}

			if(_maskCount > 0)
			{
				_mask.SetActive(true);
			}
			else
			{
				_mask.SetActive(false);
			}

		}

		/// <summary>
		/// Changes only the mask sprite's alpha; the count and visibility stay as they are.
		/// </summary>
		public void SetMaskAlpha(float alpha)
		{

			_mask.GetComponent<UISprite>().alpha = alpha;
		}

		/// <summary>
		/// Each settings opener creates the popup on demand through MakeSettingDialog. It then
		/// replaces all three callbacks, so passing null clears one, and opens one settings page.
		/// </summary>
		public void OpenSettingPopup(Action okCallback = null, Action cancelCallback = null, Action closeCallback = null)
		{
			MakeSettingDialog();

			_settingPopup.SetOkCallback(okCallback);
			_settingPopup.SetCancelCallback(cancelCallback);
			_settingPopup.SetCloseCallback(closeCallback);
			//ライブ外からの設定は常に通常フローを回す
			_settingPopup.Open(SettingPopup.eSettingType.Volume, false, SettingPopup.eDispSettingType.Normal);
		}

		public void OpenQualitySettingPopup(Action okCallback = null, Action cancelCallback = null, Action closeCallback = null)
		{
			MakeSettingDialog();

			_settingPopup.SetOkCallback(okCallback);
			_settingPopup.SetCancelCallback(cancelCallback);
			_settingPopup.SetCloseCallback(closeCallback);

			_settingPopup.Open(SettingPopup.eSettingType.Quality, false, SettingPopup.eDispSettingType.Normal);
		}

		/// <summary>
		/// Does nothing when no settings popup has been created; otherwise it closes through the
		/// popup's cancel handler.
		/// </summary>
		public void CloseSettingPopup()
		{
			if(_settingPopup == null)
			{
				return;
			}

			_settingPopup.OnCancelButton();
		}
		/// <summary>
		/// With isMv, the MV display page opens, and liveDatailId and dispSettingType are ignored.
		/// Otherwise the live settings page for that detail id opens.
		/// </summary>
		public void OpenLiveSettingPopup(int liveDatailId, Action okCallback = null, Action cancelCallback = null, Action closeCallback = null, SettingPopup.eDispSettingType dispSettingType = SettingPopup.eDispSettingType.Normal, bool isMv = false)
		{
			MakeSettingDialog();

			_settingPopup.SetOkCallback(okCallback);
			_settingPopup.SetCancelCallback(cancelCallback);
			_settingPopup.SetCloseCallback(closeCallback);

			if(isMv)
			{
				_settingPopup.Open(SettingPopup.eSettingType.DispMV, false, SettingPopup.eDispSettingType.Normal);
			}
			else
			{
				_settingPopup.OpenLiveSetting(liveDatailId, dispSettingType);
			}

		}

		public void OpenQualitySettingPopupTutorial(Action okCallback = null, Action cancelCallback = null, Action closeCallback = null)
		{
			MakeSettingDialog();

			_settingPopup.SetOkCallback(okCallback);
			_settingPopup.SetCancelCallback(cancelCallback);
			_settingPopup.SetCloseCallback(closeCallback);
			_settingPopup.Open(SettingPopup.eSettingType.Quality_Tutorial, false, SettingPopup.eDispSettingType.Normal);
		}

		/// <summary>
		/// The popup is instantiated from its prefab only when no reference is held.
		/// ResetLiveSettingPopup drops the reference without destroying anything, so the next open
		/// creates a new instance.
		/// </summary>
		private void MakeSettingDialog()
		{
			if(_settingPopup == null)
			{
				_settingPopup = (Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Prefabs/Setting/SettingPopup")) as GameObject).GetComponent<SettingPopup>();
			}
		}
		public void ResetLiveSettingPopup()
		{
			_settingPopup = null;

		}

		public void CloseSimplePopup()
		{
			if(_popup == null || !_popup.IsActive())
			{
				return;
			}

			_popup.Close();
		}

		/// <summary>
		/// True when either the simple popup or the day-change popup is showing.
		/// </summary>
		public bool IsActiveSimplePopup()
		{
			if((_popup != null) && _popup.IsActive())
			{
				return true;
			}
			if(_dayChangePopup != null && _dayChangePopup.IsActive())
			{
				return true;
			}
			return false;
		}

		public UILabel GetSimplePopupButtonText(Popup.eButtonIndex index)
		{
			if(_popup == null)
			{
				return null;
			}

			return _popup.GetButtonText(index);
		}

		/// <summary>
		/// Opens the shared simple popup at fixed depth 1300 and sort order 10500. Both callbacks
		/// are replaced, so passing null clears one. Left alignment is applied only when requested.
		/// </summary>
		public void OpenSimplePopup(string title, string explain, Popup.eButtonType buttonType, Action rightCallbackFunc = null, Action leftCallbackFunc = null, bool isEnableBackKey = true, bool isAlignLeft = false)
		{
			_popup.SetRightButtonCallback(rightCallbackFunc);
			_popup.SetLeftButtonCallback(leftCallbackFunc);

			if(isAlignLeft)
			{
				_popup.SetExplainTextAlignLeft();
			}

			_popup.ActivePopup(title, explain, buttonType);

			_popup.SetDepth(1300);
			_popup.SetSortOrder(10500);

			_popup.isEnableBackKey = isEnableBackKey;
		}


		/// <summary>
		/// Same as the overload above, but with depth and sort order chosen by the caller and
		/// without the left-align option.
		/// </summary>
		public void OpenSimplePopup(string title, string explain, Popup.eButtonType buttonType, int depth, int order, Action rightCallbackFunc, Action leftCallbackFunc = null, bool isEnableBackKey = true)
		{
			_popup.SetRightButtonCallback(rightCallbackFunc);
			_popup.SetLeftButtonCallback(leftCallbackFunc);

			_popup.ActivePopup(title, explain, buttonType);

			_popup.SetDepth(depth);
			_popup.SetSortOrder(order);

			_popup.isEnableBackKey = isEnableBackKey;
		}


		/// <summary>
		/// 日付跨ぎのポップアップのみに使用する
		/// </summary>
		public void OpenDayChangePopup()
		{
			// The popup's single OK button is wired through the left callback to
			// OnClickDayChangeButton. Its sort order of 30001 is one above the 30000 used by the
			// error popup, and the back key is always enabled for it.
			string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0037);
			string explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0001);

			_dayChangePopup.SetLeftButtonCallback(OnClickDayChangeButton);

			_dayChangePopup.ActivePopup(title, explain, Popup.eButtonType.OK);

			_dayChangePopup.SetDepth(2101);
			_dayChangePopup.SetSortOrder(30001);

			_dayChangePopup.isEnableBackKey = true;
		}

		public void ForceSetActiveSimplePopupFlag(bool flag)
		{
			_popup.ForceSetActiveFlag(flag);
		}

		/// <summary>
		/// Only hides or shows a popup that is already active; an inactive popup is left alone.
		/// </summary>
		public void SetVisibleSimplePopup(bool flag)
		{
			if(_popup.IsActive())
			{
				_popup.gameObject.SetActive(flag);
			}
		}

		/// <summary>
		/// Fills the error popup with maintenance text. A string from the caller is used first.
		/// Otherwise errorName RC_MAINTENANCE gets System0026 text and any other name gets
		/// System0027. The button type picks the left action (close, title reset or Home) and, for
		/// the INFO variants, a right button that opens the info web view. Other button types set
		/// no callbacks, so those from an earlier error popup stay in place.
		/// </summary>
		public void OpenMaintenancePopup(string errorName, Popup.eButtonType buttonType, string maintenanceStr = null)
		{
			string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0025);
			string explain = null;
			if(maintenanceStr == null)
			{
				explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0026);

				if(errorName != "RC_MAINTENANCE")
				{
					explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0027);
				}
			}
			else
			{
				explain = maintenanceStr;
			}


			if(buttonType == Popup.eButtonType.MAINTENANCE_CLOSE)
			{
				_errorPopup.SetLeftButtonCallback(OnClickMaintenanceButtonClose);
			}
			else if(buttonType == Popup.eButtonType.MAINTENANCE_TITLE)
			{
				_errorPopup.SetLeftButtonCallback(OnClickMaintenanceButtonTitle);
			}
			else if(buttonType == Popup.eButtonType.MAINTENANCE_HOME)
			{
				_errorPopup.SetLeftButtonCallback(OnClickMaintenanceButtonHome);
			}
			else if(buttonType == Popup.eButtonType.MAINTENANCE_CLOSE_INFO)
			{
				_errorPopup.SetLeftButtonCallback(OnClickMaintenanceButtonClose);
				_errorPopup.SetRightButtonCallback(OnClickMaintenanceButtonInfo);
			}
			else if(buttonType == Popup.eButtonType.MAINTENANCE_TITLE_INFO)
			{
				_errorPopup.SetLeftButtonCallback(OnClickMaintenanceButtonTitle);
				_errorPopup.SetRightButtonCallback(OnClickMaintenanceButtonInfo);
			}
			else if(buttonType == Popup.eButtonType.MAINTENANCE_HOME_INFO)
			{
				_errorPopup.SetLeftButtonCallback(OnClickMaintenanceButtonHome);
				_errorPopup.SetRightButtonCallback(OnClickMaintenanceButtonInfo);
			}

			_errorPopup.ActivePopup(title, explain, buttonType);
			_errorPopup.SetDepth(30000);
			_errorPopup.SetSortOrder(30000);
		}

		/// <summary>
		/// Callbacks that are given replace the ones the button type chose.
		/// </summary>
		public void OpenMaintenancePopup(string errorName, Popup.eButtonType buttonType, string maintenanceStr, Action rightCallbackFunc, Action leftCallbackFunc, bool isEnableBackKey)
		{
			// Non-null callbacks from the caller override those chosen by button type, and the
			// back-key flag is always applied.
			OpenMaintenancePopup(errorName, buttonType, maintenanceStr);
			if(rightCallbackFunc != null)
			{
				_errorPopup.SetRightButtonCallback(rightCallbackFunc);
			}
			if(leftCallbackFunc != null)
			{
				_errorPopup.SetLeftButtonCallback(leftCallbackFunc);
			}
			_errorPopup.isEnableBackKey = isEnableBackKey;
		}

		private void OnClickMaintenanceButtonClose()
		{
		}

		private void OnClickMaintenanceButtonTitle()
		{
			ISoftwareReset.SoftwareReset();
		}

		/// <summary>
		/// Forced, so the jump to Home runs even while another transition is pending.
		/// </summary>
		private void OnClickMaintenanceButtonHome()
		{
			ChangeView(StageSceneDefine.eViewId.Home, true);
		}

		private void OnClickMaintenanceButtonOfficialWithHome()
		{
			Application.OpenURL("http://www.game-info.example/");
		}
		/// <summary>
		/// Shows an offline error popup when the network is unreachable. Otherwise it opens the
		/// news web view with a three-tab selector. Each tab gets its own EventDelegate that calls
		/// OnClickInfoSwitchButton by name with an eInfoType parameter, so that method has to keep
		/// its name and single parameter.
		/// </summary>
		private void OnClickMaintenanceButtonInfo()
		{
			//not connect
			if(!NetworkManager.IsReachability())
			{
				string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0098);
				string explain = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0099);
				SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(title, explain, Popup.eButtonType.CLOSE, null);

				return;
			}

			GameObject obj = Instantiate(_switchButtonS3);
			_infoSwitchButton = obj.GetComponent<SwitchButton>();
			//デフォルト切り替えIndex
			_infoSwitchButton.defaultActiveIndex = 0;
			_infoSwitchButton.SetText(0, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0130));
			_infoSwitchButton.SetText(1, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0131));
			_infoSwitchButton.SetText(2, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0132));
			_infoSwitchButton.Init();

			// Event Delegate with parameter
			EventDelegate indexEventDelegate = new EventDelegate(this, "OnClickInfoSwitchButton");
			indexEventDelegate.parameters[0].value = eInfoType.Update;
			_infoSwitchButton.SetCallbackFunc(0, indexEventDelegate);
			indexEventDelegate = new EventDelegate(this, "OnClickInfoSwitchButton");
			indexEventDelegate.parameters[0].value = eInfoType.Event;
			_infoSwitchButton.SetCallbackFunc(1, indexEventDelegate);
			indexEventDelegate = new EventDelegate(this, "OnClickInfoSwitchButton");
			indexEventDelegate.parameters[0].value = eInfoType.Trouble;
			_infoSwitchButton.SetCallbackFunc(2, indexEventDelegate);

			SingletonMonoBehaviour<SceneManager>.instance.OpenWebView(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.NEWS), SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Mail0001), INFO_HEIGHT, INFO_MARGIN_TOP, INFO_MARGIN_BOTTOM, INFO_MARGIN_LEFT, INFO_MARGIN_RIGHT, obj, INFO_SWITCH_BUTTON_X, INFO_SWITCH_BUTTON_Y);
		}

		/// <summary>
		/// Switches the open web view to the tab's page. Any value other than Update or Event shows
		/// TROUBLE.
		/// </summary>
		public void OnClickInfoSwitchButton(eInfoType infoType)
		{
			if(infoType == eInfoType.Update)
			{
				SingletonMonoBehaviour<SceneManager>.instance.ChangeWebViewUrl(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.NEWS));
			}
			else if(infoType == eInfoType.Event)
			{
				SingletonMonoBehaviour<SceneManager>.instance.ChangeWebViewUrl(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.EVENT));
			}
			else
			{
				SingletonMonoBehaviour<SceneManager>.instance.ChangeWebViewUrl(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.TROUBLE));
			}
		}

		/// <summary>
		/// Error popup for API failures. The text is the static text named ServerError plus the
		/// code in four digits, so code 12 looks up ServerError0012. When that text is empty or
		/// $none, or the code is negative, the ServerError9998 text is formatted with the code
		/// instead. A null or empty title falls back to ServerError9997.
		/// </summary>
		public void OpenApiErrorPopup(int errorCode, Popup.eButtonType buttonType, Action rightCallbackFunc, Action leftCallbackFunc = null, string titleString = null)
		{
			MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
			string title = null;
			if(string.IsNullOrEmpty(titleString))
			{
				title = masterData.GetStaticText(StaticText.TextId.ServerError9997);
			}
			else
			{
				title = titleString;
			}

			string explain = null;
			if(errorCode >= 0)
			{
				explain = masterData.GetStaticTextUnsafeFromString(string.Format("ServerError{0:0000}", errorCode));
				if(explain.Equals(string.Empty) || explain.Equals("$none"))
				{
					explain = string.Format(masterData.GetStaticText(StaticText.TextId.ServerError9998), errorCode);
				}
			}
			else
			{
				explain = string.Format(masterData.GetStaticText(StaticText.TextId.ServerError9998), errorCode);
			}

			_errorPopup.SetRightButtonCallback(rightCallbackFunc);
			_errorPopup.SetLeftButtonCallback(leftCallbackFunc);
			_errorPopup.ActivePopup(title, explain, buttonType);
			_errorPopup.SetDepth(30000);
			_errorPopup.SetSortOrder(30000);
		}

		/// <summary>
		/// Uses the TITLE button alone, or RETRY_TITLE when retry is allowed.
		/// </summary>
		public void OpenApiErrorPopup(int errorCode, bool isEnableRetry, Action rightCallbackFunc, Action leftCallbackFunc = null)
		{
			Popup.eButtonType buttonType = Popup.eButtonType.TITLE;
			if(isEnableRetry)
			{
				buttonType = Popup.eButtonType.RETRY_TITLE;
			}
			OpenApiErrorPopup(errorCode, buttonType, rightCallbackFunc, leftCallbackFunc);
		}
		/// <summary>
		/// Removes one mask request before showing the error at depth and sort order 30000.
		/// </summary>
		public void OpenErrorPopup(string title, string explain, Popup.eButtonType buttonType, Action rightCallbackFunc = null, Action leftCallbackFunc = null, bool enableBackKey = true)
		{
			SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
			_errorPopup.SetRightButtonCallback(rightCallbackFunc);
			_errorPopup.SetLeftButtonCallback(leftCallbackFunc);
			_errorPopup.ActivePopup(title, explain, buttonType);
			_errorPopup.SetDepth(30000);
			_errorPopup.SetSortOrder(30000);

			_errorPopup.isEnableBackKey = enableBackKey;
		}
		/// <summary>
		/// Unlike the overload above, this changes neither the mask count nor the back-key flag.
		/// </summary>
		public void OpenErrorPopup(string title, string explain, Popup.eButtonType buttonType, int depth, int order, Action rightCallbackFunc, Action leftCallbackFunc = null)
		{
			_errorPopup.SetRightButtonCallback(rightCallbackFunc);
			_errorPopup.SetLeftButtonCallback(leftCallbackFunc);
			_errorPopup.ActivePopup(title, explain, buttonType);
			_errorPopup.SetDepth(depth);
			_errorPopup.SetSortOrder(order);
		}
		public bool IsErrorPopup()
		{
			return _errorPopup.IsActive();
		}

		/// <summary>
		/// Shows the rank SSS release popup at most once. Nothing happens while the player is not
		/// in the ranking or once the local flag is set. Returns true only when the popup was
		/// opened.
		/// </summary>
		public bool CheckRankSSSInfoOpen(Action leftButtonCallback = null)
		{

			TempData.ProducerFanRankingTempData temp = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;
			temp.CheckProducerRankSSSEnabled();
			//開催期間中でなければそもそも実行しない
			if(!temp.IsRankingJoined())
			{
				return false;
			}

			LocalData.ProducerRankLocalData localData = SingletonMonoBehaviour<LocalData>.instance.producerRankLocalData;
			//もうすでに開封済みなら、スルー
			if(localData.isOpenReleasePopup)
			{
				return false;
			}

			OpenRankSSSInfoPopup(leftButtonCallback);
			return true;
		}
		/// <summary>
		/// The shown flag is saved before the popup opens, so the popup is not shown again even if
		/// it is never closed. The right button goes to the producer rank view without forcing, so
		/// that jump is dropped while a transition is pending.
		/// </summary>
		public void OpenRankSSSInfoPopup(Action leftButtonCallback = null)
		{


			LocalData.ProducerRankLocalData localData = SingletonMonoBehaviour<LocalData>.instance.producerRankLocalData;
			localData.isOpenReleasePopup = true;
			localData.Save();

			MasterString masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			string title = masterData.GetText(MasterString.eCategory.ProducerRankCommon, 6);
			string explain = masterData.GetText(MasterString.eCategory.ProducerRankCommon, 7);
			SceneManager.instance.OpenSimplePopup(title, explain, Popup.eButtonType.PRANKPAGE_CLOSE, PushRankSSSButton, leftButtonCallback, true, false);

		}
		public void PushRankSSSButton()
		{
			ChangeView(StageSceneDefine.eViewId.Producer_Rank, false);
		}


		//webviewを開く
		#region WebView Setting

		public void OpenWebView(string url, string title, float height = 550, float marginTop = 80, float marginBottom = 130, float marginLeft = 20, float marginRight = 20, GameObject addObj = null, float objPosX = 0, float objPosY = 0)
		{
			// Each web view helper forwards to the PopupWebView singleton. The default sizes match
			// the INFO_ constants.
			PopupWebView.Instance.Open(url, title, height, marginTop, marginBottom, marginLeft, marginRight, addObj, objPosX, objPosY);
		}

		public void OpenAtaponTeaserWebView(string url, string title, float height = 550, float marginTop = 80, float marginBottom = 130, float marginLeft = 20, float marginRight = 20, GameObject addObj = null, float objPosX = 0, float objPosY = 0, Action callbackPlayTeaser1 = null, Action callbackPlayTeaser2 = null)
		{
			PopupWebView.Instance.OpenAtaponTeaser(url, title, height, marginTop, marginBottom, marginLeft, marginRight, addObj, objPosX, objPosY, callbackPlayTeaser1, callbackPlayTeaser2);
		}

		public void SetCallBackAfterClosingWebView(Action callback)
		{
			PopupWebView.Instance.SetCallBackAfterClosing(callback);
		}

		public void ChangeWebViewTitle(string title)
		{
			PopupWebView.Instance.ChangeTitle(title);
		}

		public void ChangeWebViewUrl(string url)
		{
			PopupWebView.Instance.ChangeUrl(url);
		}

		public void CloseWebView()
		{
			PopupWebView.Instance.CloseWebview();
		}

		public bool IsActiveWebView()
		{
			return PopupWebView.Instance.IsActive();
		}
		#endregion

		/// <summary>
		/// Reads the stamina recovery state from the right header on Shop_Top and from the left
		/// header elsewhere. Returns false when that header is not assigned.
		/// </summary>
		public bool IsStaminaRecovery()
		{
			if(_currentViewId == StageSceneDefine.eViewId.Shop_Top)
			{
				if(_headerRight != null)
				{
					return _headerRight.isStaminaRecovery;
				}
			}
			else
			{
				if(_headerLeft != null)
				{
					return _headerLeft.isStaminaRecovery;
				}
			}

			return false;
		}

		/// <summary>
		/// Uses the same header choice as IsStaminaRecovery: right on Shop_Top, left everywhere
		/// else.
		/// </summary>
		public void SetHeaderActive(bool active)
		{
			if(_currentViewId == StageSceneDefine.eViewId.Shop_Top)
			{
				if(_headerRight != null)
				{
					_headerRight.gameObject.SetActive(active);
				}
			}
			else
			{
				if(_headerLeft != null)
				{
					_headerLeft.gameObject.SetActive(active);
				}
			}
		}

		/// <summary>
		/// The header helpers below always use the left header and use the right one only when it
		/// is assigned.
		/// </summary>
		public void SetHeaderAnimePosition()
		{
			//anim position setting

			_headerLeft.SetStartPosition();
			if(_headerRight != null)
			{
				_headerRight.SetStartPosition();
			}
		}

		public void PlayHeaderSceneInAnimation()
		{
			_headerLeft.PlaySceneInAnimation();
			if(_headerRight != null)
			{
				_headerRight.PlaySceneInAnimation();
			}
		}

		public void PlayHeaderForceFinishSceneInAnimation()
		{
			_headerLeft.PlayForceFinishSceneInAnimation();
			if(_headerRight != null)
			{
				_headerRight.PlayForceFinishSceneInAnimation();
			}
		}

		public void PlayHeaderSceneOutAnimation()
		{
			_headerLeft.PlaySceneOutAnimation();
			if(_headerRight != null)
			{
				_headerRight.PlaySceneOutAnimation();
			}
		}

		public void SetHeaderUserDataUpdate()
		{
			_headerLeft.SetUserDataUpdate();
			if(_headerRight != null)
			{
				_headerRight.SetUserDataUpdate();
			}

		}

		public void UpdateDispUserData()
		{
			_headerLeft.UpdateDispUserData(false);
			if(_headerRight != null)
			{
				_headerRight.UpdateDispUserData(false);
			}


		}
		public void UpdateDispLevel()
		{
			_headerLeft.UpdateDispLevel();
			if(_headerRight != null)
			{
				_headerRight.UpdateDispLevel();
			}
		}

		public void UpdateDispMoney()
		{
			_headerLeft.UpdateDispMoney();
			if(_headerRight != null)
			{
				_headerRight.UpdateDispMoney();
			}
		}

		public void UpdateDispJewel()
		{
			_headerLeft.UpdateDispJewel();
			if(_headerRight != null)
			{
				_headerRight.UpdateDispJewel();
			}
		}

		/// <summary>
		/// Jewel purchase always runs through the left header.
		/// </summary>
		public void StartBuyJewel(Action callbackPopupCloseFunc = null, Action callbackPurchaseSuccsessFunc = null)
		{
			_headerLeft.StartBuyJewel(callbackPopupCloseFunc, callbackPurchaseSuccsessFunc);
		}

		/// <summary>
		/// The title bar helpers below do nothing when no title bar is assigned.
		/// </summary>
		public void SetTitleBarActive(bool active)
		{
			if(_titleBar != null)
			{
				_titleBar.gameObject.SetActive(active);
			}
		}

		/// <summary>
		/// Keeps the bar's current visibility and changes only the back button.
		/// </summary>
		public void SetTitleBarBackButtonActive(bool active)
		{
			if(_titleBar != null)
			{
				_titleBar.SetActive(_titleBar.gameObject.activeSelf, active);
			}
		}

		public void SetTitleBarTitle(string str)
		{
			if(_titleBar != null)
			{
				_titleBar.SetTitleString(str);
			}
		}

		public void SetTitleBarExplain(string str)
		{
			if(_titleBar != null)
			{
				_titleBar.SetExplainString(str);
			}
		}

		public void SetTitleBarExplainWithOutline(string str)
		{
			if(_titleBar != null)
			{
				_titleBar.SetExplainStringWithOutline(str);
			}
		}

		public void SetTitleBarExplainWhite(string str)
		{
			if(_titleBar != null)
			{
				_titleBar.SetExplainStringWhite(str);
			}
		}

		public void SetTitleBarAnimePosition()
		{
			if(_titleBar != null)
			{
				_titleBar.SetStartPosition();
			}
		}

		public void PlayTitleBarSceneInAnimation()
		{
			if(_titleBar != null)
			{
				_titleBar.PlaySceneInAnimation();
			}
		}

		public void PlayTitleBarSceneOutAnimation()
		{
			if(_titleBar != null)
			{
				_titleBar.PlaySceneOutAnimation();
			}
		}

		public void SetLengthType(TitleBar.eLengthType lengthType)
		{
			if(_titleBar != null)
			{
				_titleBar.SetLengthType(lengthType);
			}
		}

		public void SetExplainFontSize(TitleBar.eFontSize fontSize)
		{
			if(_titleBar != null)
			{
				_titleBar.SetExplainFontSize(fontSize);
			}
		}

		public void SetTitleBarButtonEnable(bool enable, bool isChangeColor = false)
		{
			if(_titleBar != null)
			{
				_titleBar.SetBackButtonEnable(enable, isChangeColor);
			}
		}

		public void SetTextPositionType(TitleBar.ePositionType positionType)
		{
			if(_titleBar != null)
			{
				_titleBar.SetTextPositionType(positionType);
			}
		}

		public void SetFooterActive(bool active)
		{
			if(_footer != null)
			{
				_footer.gameObject.SetActive(active);
			}
		}

		public void SetSplashActive(bool active)
		{
			if(_splash != null)
			{
				_splash.SetActive(active);
			}
		}

		public void SetFooterEnabled(bool value)
		{
			if(_footer != null)
			{
				_footer.SetFooterActive(value);
			}
		}

		/// <summary>
		/// Disabling all footer buttons also raises the footer's own mask, and enabling them lowers
		/// it.
		/// </summary>
		public void SetFooterAllDisable()
		{
			if(_footer != null)
			{
				SetFooterMask(true);
				_footer.SetFooterAllDisable();
			}
		}

		public void SetFooterAllEnable()
		{
			if(_footer != null)
			{
				SetFooterMask(false);
				_footer.SetFooterAllEnable();
			}
		}

		public void SetFooterMask(bool enable)
		{
			if(_footer != null)
			{
				_footer.SetMaskActive(enable);
			}
		}

		public void SetFooterCampaignText()
		{
			if(_footer != null)
			{
				_footer.SetCampaignText(false);
			}
		}

		/// <summary>
		/// シーンに入ってきた時点での状態表示
		/// </summary>
		public void CheckFooterNewIcon(Footer.eButtonType buttonType)
		{
			// Refreshes the new icon of the requested button only. Button types other than Live,
			// Story and Room are ignored.
			if(_footer != null)
			{
				switch(buttonType)
				{
					case Footer.eButtonType.Live:
					_footer.SetNewIcon(Footer.eButtonType.Live, WorkDataUtil.IsLiveNew());
					break;
					case Footer.eButtonType.Story:
					_footer.SetNewIcon(Footer.eButtonType.Story, WorkDataUtil.IsStoryNew());
					break;
					case Footer.eButtonType.Room:
					_footer.SetNewIcon(Footer.eButtonType.Room, WorkDataUtil.IsRoomNew());
					break;
				}
			}
		}

		/// <summary>
		/// Starts the connecting animation and the network timer. isMask goes straight to
		/// SetMaskActive, so false removes one mask request rather than adding none.
		/// FinishConnectPlate always removes one.
		/// </summary>
		public void StartConnectPlate(bool isMask = true)
		{
			_connectPlate.StartAnim();

			SetMaskActive(isMask);

			NetworkManager.StartTimeCount();
		}

		public void FinishConnectPlate()
		{
			_connectPlate.FinishAnim();

			SetMaskActive(false);

			NetworkManager.StopTimeCount();
		}

		public bool isConnectPlateRunning()
		{
			return _connectPlate.isAminRunning();
		}

		/// <summary>
		/// Unity callback after each scene load. Every load except the scene named _Blank creates
		/// another dummy text instance.
		/// </summary>
		private void OnLevelWasLoaded(int level)
		{
			if(Application.loadedLevelName != "_Blank")
			{
				Instantiate(_prefabDummyText);
			}
		}

		/// <summary>
		/// Disabling also hides both background textures. Enabling only shows the plate and leaves
		/// the backgrounds as they are.
		/// </summary>
		public void SetLoadingEnable(bool b_enable)
		{
			if(_loadingPlate != null)
			{
				_loadingPlate.gameObject.SetActive(b_enable);
			}

			if(!b_enable)
			{
				if(_bg != null)
				{
					_bg.gameObject.SetActive(b_enable);
				}

				if(_subBg != null)
				{
					_subBg.gameObject.SetActive(b_enable);
				}
			}
		}

		/// <summary>
		/// Prepares an event prologue story when the event is in its First or Second period. The
		/// special story id comes from the master data for the event type. An id of 0 or a story
		/// already FINISHed means no story. Otherwise the story is opened, temp story data is set
		/// to return to the event top, and the reward count is stored. Returns true only when the
		/// story was set up.
		/// </summary>
		private bool CheckEventPrologueStart(WorkEventData.OpenEventInfo eventInfo)
		{
			WorkStoryData workStory = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;

			WorkEventData.EventPeriod period = eventInfo.period;
			if(period == WorkEventData.EventPeriod.First || period == WorkEventData.EventPeriod.Second)
			{
				//ストーリーID取得
				int specialStoryId = 0;
				StageSceneDefine.eViewId viewId = StageSceneDefine.eViewId.None;
				switch((WorkEventData.EventType)eventInfo.eventType)
				{
					case WorkEventData.EventType.Atapon:
					specialStoryId = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponStoryDetail.GetPrologueSpecialStoryId((int)eventInfo.eventId);
					viewId = StageSceneDefine.eViewId.Atapon_Top;
					break;

					case WorkEventData.EventType.Medley:
					specialStoryId = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyStoryDetail.GetPrologueSpecialStoryId((int)eventInfo.eventId);
					viewId = StageSceneDefine.eViewId.Medley_Top;
					break;

					case WorkEventData.EventType.Tour:
					specialStoryId = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourStoryDetail.GetPrologueSpecialStoryId((int)eventInfo.eventId);
					viewId = StageSceneDefine.eViewId.Tour_Top;
					break;

					default:
					break;
				}

				if(specialStoryId == 0)
				{
					return false;
				}

				if(workStory.dictionaryDetail.ContainsKey(specialStoryId))
				{
					//既読なら飛ばす
					WorkStoryData.StoryDetailData detailData = workStory.dictionaryDetail[specialStoryId];
					if(detailData.status == StoryDefine.STATUS.FINISH)
					{
						return false;
					}
				}

				workStory.OpenStory(specialStoryId);

				//Story会話中画面に遷移する際の一時データ設定
				if(viewId != StageSceneDefine.eViewId.None)
				{
					Story.Manager.Instance.SetupTempStoryData(specialStoryId, viewId);
				}
				else
				{
					return false;
				}

				MasterStoryDetail.StoryDetail specialStoryDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail.Get(specialStoryId);
				SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount = specialStoryDetail.rewardData.Length;

				return true;
			}
			return false;
		}
		/// <summary>
		/// Medley version of CheckEventPrologueStart, with the return view fixed to Medley_Top.
		/// </summary>
		private bool CheckEventPrologueStartMedley(WorkEventData.OpenEventInfo eventInfo)
		{
			WorkStoryData workStory = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;

			WorkEventData.EventPeriod period = eventInfo.period;
			if(period == WorkEventData.EventPeriod.First || period == WorkEventData.EventPeriod.Second)
			{
				//ストーリーID取得
				int specialStoryId = 0;
				specialStoryId = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyStoryDetail.GetPrologueSpecialStoryId((int)eventInfo.eventId);

				if(specialStoryId == 0)
				{
					return false;
				}

				if(workStory.dictionaryDetail.ContainsKey(specialStoryId))
				{
					//既読なら飛ばす
					WorkStoryData.StoryDetailData detailData = workStory.dictionaryDetail[specialStoryId];
					if(detailData.status == StoryDefine.STATUS.FINISH)
					{
						return false;
					}
				}

				workStory.OpenStory(specialStoryId);

				//Story会話中画面に遷移する際の一時データ設定
				Story.Manager.Instance.SetupTempStoryData(specialStoryId, StageSceneDefine.eViewId.Medley_Top);


				MasterStoryDetail.StoryDetail specialStoryDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail.Get(specialStoryId);
				SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount = specialStoryDetail.rewardData.Length;

				return true;
			}
			return false;
		}
		//プロローグストーリーチェック
		private bool CheckEventStory()
		{
			// Scans open events in list order, counting only events in their First or Second
			// period. The first event of type code 1, 3 or 5 whose prologue is unfinished decides
			// the result, without looking at later events. Types 3 and 5 also need master data
			// with storyFlag set.
			WorkEventData workEvent = SingletonMonoBehaviour<WorkDataManager>.instance.eventData;
			int num = workEvent.GetOpenEventCount();
			if(num == 0)
			{
				//解放中のイベントなし
				return false;
			}

			List<WorkEventData.OpenEventInfo> openEventList = workEvent.GetOpenEventList();
			for(int i = 0; i < num; i++)
			{
				WorkEventData.OpenEventInfo eventInfo = openEventList[i];
				WorkStoryData workStory = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;

				WorkEventData.EventPeriod period = eventInfo.period;
				if(period != WorkEventData.EventPeriod.First && period != WorkEventData.EventPeriod.Second)
				{
					continue;
				}

				switch(eventInfo.eventType)
				{
					case 1:
					//アタポン未開放ストーリー取得
					if(!workStory.IsEventPrologueFinish((int)eventInfo.eventId, false))
					{
						return CheckEventPrologueStart(eventInfo);
					}
					break;
					case 3:
					//メドレー
					if(SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData.Get((int)eventInfo.eventId) != null)
					{
						if(SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData.Get((int)eventInfo.eventId).storyFlag)
						{
							if(!workStory.IsEventPrologueFinish((int)eventInfo.eventId, false))
							{
								return CheckEventPrologueStartMedley(eventInfo);
							}
						}
					}
					break;
					case 5:
					//ツアー未開放ストーリー取得
					if(SingletonMonoBehaviour<MasterDataManager>.instance.masterTourData.Get((int)eventInfo.eventId) != null)
					{
						if(SingletonMonoBehaviour<MasterDataManager>.instance.masterTourData.Get((int)eventInfo.eventId).storyFlag)
						{
							if(!workStory.IsEventPrologueFinish((int)eventInfo.eventId, false))
							{
								return CheckEventPrologueStart(eventInfo);
							}
						}
					}
					break;
					default:
					break;
				}
			}
			return false;
		}

		//イベント終了アニメが入っているかどうか
		//チュートリアル中にこの演出が入ることはない
		private bool CheckEventResultAnimation(WorkEventData.EventType eventType)
		{
			// True when an event of the given type is open in its Result period, the player's
			// points or score are above zero, and the local result-played flag is still false.
			// Only type codes 1 and 5 have this check. A score of 0 leaves the loop running over
			// later events.
			WorkEventData workEvent = SingletonMonoBehaviour<WorkDataManager>.instance.eventData;
			int num = workEvent.GetOpenEventCount();
			if(num == 0)
			{
				//解放中のイベントなし
				return false;
			}

			List<WorkEventData.OpenEventInfo> openEventList = workEvent.GetOpenEventList();
			for(int i = 0; i < num; i++)
			{
				WorkEventData.OpenEventInfo eventInfo = openEventList[i];
				if((int)eventType != eventInfo.eventType)
				{
					continue;
				}
				switch(eventInfo.eventType)
				{
					case 1:
					//アタポン
					if(eventInfo.period == WorkEventData.EventPeriod.Result)
					{
						WorkAtaponUserData workData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData;
						if(workData != null)
						{
							WorkAtaponUserData.AtaponUserData userData = workData.ataponUserData;
							if(userData.userEventPoint > 0)
							{
								LocalData.AtaponLocalUserData localData
								= SingletonMonoBehaviour<LocalData>.instance.ataponLocalUserData;

								return !localData.isResultPlayFlag;
							}
						}
					}
					break;
					case 5:
					//ツアー
					if(eventInfo.period == WorkEventData.EventPeriod.Result)
					{
						WorkTourUserData workData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData;
						if(workData != null)
						{
							WorkTourUserData.TourUserData userData = workData.tourUserData;
							if(userData.userEventScore > 0)
							{
								LocalData.TourLocalUserData localData = SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData;

								return !localData.isResultPlayFlag;
							}
						}
					}
					break;
					default:
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// True when an open type 3 event in its First or Second period has not yet shown its
		/// opening for that event id. Other periods and types are skipped.
		/// </summary>
		private bool CheckEventOpeningMedley()
		{
			WorkEventData workEvent = SingletonMonoBehaviour<WorkDataManager>.instance.eventData;
			int num = workEvent.GetOpenEventCount();
			if(num == 0)
			{
				//解放中のイベントなし
				return false;
			}

			List<WorkEventData.OpenEventInfo> openEventList = workEvent.GetOpenEventList();
			for(int i = 0; i < num; i++)
			{
				WorkEventData.OpenEventInfo eventInfo = openEventList[i];
				int type = eventInfo.eventType;

				switch(type)
				{
					case 3:	//メドレー
					switch(eventInfo.period)
					{
						case WorkEventData.EventPeriod.First:
						case WorkEventData.EventPeriod.Second:
						LocalData.MedleyLocalUserData medleyData = SingletonMonoBehaviour<LocalData>.instance.medleyLocalUserData;


						if(medleyData.IsMedleyOpening((int)eventInfo.eventId) == false)
						{
							return true;
						}

						break;

						default:
						continue;
					}
					continue;
				}
			}
			return false;
		}


		private bool CheckEventOpeningParty()
		{
			// Same rule as CheckEventOpeningMedley, applied to type 4 events and the party local
			// data.
			WorkEventData workEvent = SingletonMonoBehaviour<WorkDataManager>.instance.eventData;
			int num = workEvent.GetOpenEventCount();
			if(num == 0)
			{
				//解放中のイベントなし
				return false;
			}

			List<WorkEventData.OpenEventInfo> openEventList = workEvent.GetOpenEventList();
			for(int i = 0; i < num; i++)
			{
				WorkEventData.OpenEventInfo eventInfo = openEventList[i];
				int type = eventInfo.eventType;

				switch(type)
				{
					case 4:	//パーティー
					switch(eventInfo.period)
					{
						case WorkEventData.EventPeriod.First:
						case WorkEventData.EventPeriod.Second:
						LocalData.PartyLocalUserData partyData = SingletonMonoBehaviour<LocalData>.instance.partyLocalUserData;


						if(partyData.IsPartyOpening((int)eventInfo.eventId) == false)
						{
							return true;
						}

						break;

						default:
						continue;
					}
					continue;
				}
			}
			return false;
		}

		private bool CheckEventOpening()
		{
			// Same rule applied to type 5 events and the tour local data.
			WorkEventData workEvent = SingletonMonoBehaviour<WorkDataManager>.instance.eventData;
			int num = workEvent.GetOpenEventCount();
			if(num == 0)
			{
				//解放中のイベントなし
				return false;
			}

			List<WorkEventData.OpenEventInfo> openEventList = workEvent.GetOpenEventList();
			for(int i = 0; i < num; i++)
			{
				WorkEventData.OpenEventInfo eventInfo = openEventList[i];
				int type = eventInfo.eventType;

				switch(type)
				{
					case 5:	//ツアー
					switch(eventInfo.period)
					{
						case WorkEventData.EventPeriod.First:
						case WorkEventData.EventPeriod.Second:
						if(SingletonMonoBehaviour<LocalData>.instance.tourLocalUserData.IsTourOpening((int)eventInfo.eventId) == false)
						{
							return true;
						}

						break;

						default:
						continue;
					}
					continue;
				}
			}
			return false;
		}

		//メドレー終了アニメが入っているかどうか
		private bool CheckMedleyEventResultAnimation()
		{
			// Medley counterpart of CheckEventResultAnimation. It needs type 3 in the Result
			// period, points above zero, and an unplayed local result flag.
			WorkEventData workEvent = SingletonMonoBehaviour<WorkDataManager>.instance.eventData;
			int num = workEvent.GetOpenEventCount();
			if(num == 0)
			{
				//解放中のイベントなし
				return false;
			}

			List<WorkEventData.OpenEventInfo> openEventList = workEvent.GetOpenEventList();
			for(int i = 0; i < num; i++)
			{
				WorkEventData.OpenEventInfo eventInfo = openEventList[i];
				if(3 != eventInfo.eventType) continue;

				//メドレー
				if(eventInfo.period == WorkEventData.EventPeriod.Result)
				{
					WorkMedleyUserData workData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData;
					if(workData != null)
					{
						WorkMedleyUserData.MedleyUserData userData = workData.medleyUserData;
						if(userData.userEventPoint > 0)
						{
							LocalData.MedleyLocalUserData localData = SingletonMonoBehaviour<LocalData>.instance.medleyLocalUserData;

							return !localData.isResultPlayFlag;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Finds a pending one-time story. It keeps server entries whose id is a story id in the
		/// master table and whose story status is OPEN, then takes the one with the highest play
		/// order. A story with a transition view applies only when heading to story select, main
		/// commu, Home or that view. A story without one applies only when heading Home. On a
		/// match, the story ids are stored in temp data and true is returned.
		/// </summary>
		private bool CheckOnetime(StageSceneDefine.eViewId nextView)
		{
			WorkOnetimeStoryData onetimeStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.oneTimeStoryData;

			if(onetimeStoryData == null)
			{
				return false;
			}

			List<WorkOnetimeStoryData.OnetimeStoryData> list = onetimeStoryData.list;
			// マスターデータからワンタイムストーリーのマスターIDを全取得
			Dictionary<int, MasterOnetimeStory.OnetimeStory> dictionary = SingletonMonoBehaviour<MasterDataManager>.instance.masterOnetimeStory.dictionary;
			// ワンタイムストーリーの詳細データ
			Dictionary<int, WorkStoryData.StoryDetailData> dictionaryDetail = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail;
			Dictionary<int, MasterOnetimeStory.OnetimeStory>.ValueCollection masterDatas = dictionary.Values;
			// Maps story id to master one-time id. Each storyId must be unique in the master
			// table, since Dictionary.Add throws on a repeated key.
			Dictionary<int, int> dictonaryMasterStoryId = new Dictionary<int, int>();
			foreach(MasterOnetimeStory.OnetimeStory onetimeStory in masterDatas)
			{
				dictonaryMasterStoryId.Add(onetimeStory.storyId, onetimeStory.id);
			}

			//サーバーのデータとマスターデータの差分から開いていないものを取得
			List<WorkOnetimeStoryData.OnetimeStoryData> goingData = list.FindAll(value =>
				{
					if(dictonaryMasterStoryId.ContainsKey(value.id) == false)
					{
						return false;
					}
					if(dictionaryDetail.ContainsKey(value.id) == false)
					{
						return false;
					}
					if(dictionaryDetail[value.id].status != StoryDefine.STATUS.OPEN)
					{
						return false;
					}
					return true;
				}
			);

			if(goingData.Count <= 0)
			{
				return false;
			}

			MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
			// Sorts by descending play order: with play orders 3 and 7, the entry with 7 comes
			// first and is picked below.
			goingData.Sort(delegate(WorkOnetimeStoryData.OnetimeStoryData x, WorkOnetimeStoryData.OnetimeStoryData y)
				{
					int xPlayOrder = masterData.masterOnetimeStory.GetPlayOrder(x.id);
					int yPlayOrder = masterData.masterOnetimeStory.GetPlayOrder(y.id);

					if(xPlayOrder > yPlayOrder)
					{
						return -1;
					}
					else
					{
						return 1;
					}
				});

			MasterOnetimeStory.OnetimeStory story = dictionary[dictonaryMasterStoryId[goingData[0].id]];

			StageSceneDefine.eViewId targetView = StageSceneDefine.eViewId.Story_Select_Extra;
			//遷移先のビューが決められていたら遷移先のビューをセットしておく
			if((int)story.transition > (int)StageSceneDefine.eViewId.None)
			{
				// The transition value is cast straight to a view id. A value not above None means
				// no fixed view, and Story_Select_Extra stays the return target.
				targetView = (StageSceneDefine.eViewId)(int)story.transition;
				if(nextView != StageSceneDefine.eViewId.Story_Select &&
					nextView != StageSceneDefine.eViewId.Story_Select_MainCommu &&
					nextView != StageSceneDefine.eViewId.Home &&
					nextView != targetView)
				{
					return false;
				}
			}
			else
			{
				if(nextView != StageSceneDefine.eViewId.Home)
				{
					return false;
				}
			}

			//このビューで遷移先のストーリーＩｄを指定する
			Story.Manager.Instance.SetupTempStoryData(story.storyId, targetView);

			TempData.StoryTempData templateStory = SingletonMonoBehaviour<TempData>.instance.storyTemp;
			templateStory.compulsoryOnetimeStoryId = story.storyId;
			templateStory.onetimeId = story.id;

			if(story.id == 2)
			{
				SingletonMonoBehaviour<WorkDataManager>.instance.favoriteData.maxRoomNo++;
			}

			return true;
		}

		/// <summary>
		/// Applies only on the way Home, and only when the rank data asks for an animation check.
		/// It fetches ranking info in a coroutine started by name and returns true, which makes
		/// ChangeView stop and leaves the rest to OnEndRankSSSConnect.
		/// </summary>
		private bool CheckRankSSSAnime(StageSceneDefine.eViewId nextView)
		{
			//ホームに飛んだ際の演出なのでそれ以外はスルー
			if(nextView != StageSceneDefine.eViewId.Home)
			{
				return false;
			}

			TempData.ProducerFanRankingTempData rankSSSData = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;
			rankSSSData.CheckProducerRankSSSEnabled();

			if(rankSSSData.IsCheckRankAnimeTask() == false)
			{
				return false;
			}
			//順位情報取得処理〜演出再生フラグが立っていたらシーン遷移開始
			StartCoroutine("StartProduceRankingInfoTask");
			return true;
		}

		/// <summary>
		/// 順位情報取得
		/// </summary>
		private IEnumerator StartProduceRankingInfoTask()
		{
			var task = new ProducerRankRankingInfoTask();
			yield return StartCoroutine(NetworkManager.Connect(task, OnEndRankSSSConnect, ConnectRankSSSError, CallbackConnectRankSSSError));
		}

		//RankSSS演出フラグがたっていたら演出画面に遷移する
		private void OnEndRankSSSConnect(NetworkTask.ResultCode error)
		{
			// After a successful fetch, the saved transition resumes. It goes to the SSS animation
			// instead when the fetched data set isPlayRankSSSAnime, which is cleared so the
			// animation plays once. Any other result code, like the two empty error handlers, ends
			// without a transition.
			if(NetworkTask.ResultCode.SUCCESS == error)
			{
				TempData.ProducerFanRankingTempData tempData = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;

				if(tempData.isPlayRankSSSAnime)
				{
					tempData.isPlayRankSSSAnime = false;

					ExecuteChangeView(StageSceneDefine.eViewId.Producer_Rank_SSS_Anime, _tempOldNextViewId, _tempForceFlag);

				}
				else
				{
					ExecuteChangeView(_tempNextViewId, _tempOldNextViewId, _tempForceFlag);
				}
			}
		}
		//そのままなにもしない
		private void ConnectRankSSSError(NetworkTask.ResultCode error)
		{
		}
		//そのままなにもしない
		private void CallbackConnectRankSSSError(int error)
		{

		}

		/// <summary>
		/// A lottery finish animation can replace only Home or Lottery_Top, and only when lottery
		/// data exists and reports that the animation is due.
		/// </summary>
		private bool CheckLotteryAnime(StageSceneDefine.eViewId nextView)
		{
			if(nextView != StageSceneDefine.eViewId.Home && nextView != StageSceneDefine.eViewId.Lottery_Top)
			{
				return false;
			}


			if(SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData == null)
			{
				return false;
			}
			//アニメ再生フラグが立っていたら演出へ遷移
			return SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData.CheckLotteryFinishAnimeEnabled();
		}

		/// <summary>
		/// Does nothing when no background camera is assigned.
		/// </summary>
		public void SetBgCameraEnable(bool isEnable)
		{
			if(_bgCamera == null)
			{
				return;
			}
			_bgCamera.enabled = isEnable;
		}


		/// <summary>
		/// Moves the object and all its children to the layer named BG.
		/// </summary>
		private void ChangeBgLayer(GameObject rootObject)
		{
			StageUtil.ChangeLayerWithAllChildren(rootObject, LayerMask.NameToLayer("BG"));
		}

		/// <summary>
		/// Does nothing until the default background animation exists.
		/// </summary>
		public void SetPegasusObjectActive(bool is_active)
		{
			if(_bgAnime == null)
			{
				return;
			}
			_bgAnime.SetAtiveIcon(is_active);
		}


		/// <summary>
		/// Passes the rectangle unchanged to CaptureAndSave, which grabs that part of the screen
		/// and saves it to the album.
		/// </summary>
		public void Capture( int x, int y, int w, int h)
		{
			_captureObj.CaptureAndSaveToAlbum(x, y, w, h);
		}
	}
}
