/*
 * Runs the story playback scene. On Start it either continues at once or first runs a network task
 * (an event top load or a one-time story start), and on success StartStoryExecute registers the
 * scene with SceneManager. When the next view is Story_Anim, ChangeView queues this scene's
 * bundles. FinishLoad then works as a two-pass state machine: it parses the story data, downloads
 * the sound and image bundles the story lists, and loads the story atlas before fading in.
 * StartViewProcess starts Story.Manager commands and fills the icon cache, while Update drives
 * auto advance, the typing sound and tween completion. On exit the tutorial step may advance, and
 * OnDestroy releases the bundles the scene fetched.
 */
namespace Stage
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using System.Text.RegularExpressions;
	using System;
	using CodeStage.AntiCheat.ObscuredTypes;

	/*=========================================================================*/
	/* CLASS
	/*=========================================================================*/
	public class StoryScene : SceneBase
	{
		//enum Start
		private enum DownloadState
		{
			/// <summary>
			/// Progress of FinishLoad. None lasts until ChangeView prepares loading. StoryData is
			/// the first FinishLoad pass, which parses the story and builds the bundle lists.
			/// SoundImage is the second pass, reached through the download completion callback.
			/// </summary>
			None,
			StoryData,
			SoundImage
		}
		//enum End

		//attribute Start
		private DownloadState _downloadState;
		/// <summary>
		/// Assigned from Story.Manager.Instance in ChangeView. Update reads it only while auto play
		/// is on, and OnClick reads it when advancing a page.
		/// </summary>
		private Story.Manager _storyManager;
		/// <summary>
		/// True while SetFullDisp(true) has hidden the text frame and menu. While it is set, the
		/// next tap or Back press restores them instead of advancing the page.
		/// </summary>
		private bool _isFullDisplay;	

		//Attribute Start
		[SerializeField]
		private GameObject _sceneCameraObject;

		[SerializeField]
		private UIShake _shakeTextFrame;			//画面揺らしField

		[SerializeField]
		private UISprite _menu;

		/// <summary>
		/// Alpha the text frame had just before full display began, written back when full display
		/// ends.
		/// </summary>
		private float _textFramePrevAlpha = 0f;

		//Attribute Start
		[SerializeField]//!< ストップボタンスプライト
		private StageButton2D _stopButton;

		[SerializeField]
		private UISprite _autoAnnounce;
		//Attribute End

		private bool _isAutoPlay = false;	//!< 自動再生中かどうか？

		//Attribute Start
		[SerializeField]
		private StoryChoiceButton[] _choiceButtons;

		[SerializeField]//!< シチュエーションスプライト
		private UISprite _situation;

		[SerializeField]//!< 背景テクスチャ
		private UITexture _background;

		[SerializeField]//!< コメントウインドマスク
		private StoryMask _mask;

		[SerializeField]//!読んだストーリー
		private StoryLogPopup _logPopup;

		[SerializeField]//!< ライブ開会表示
		private StoryLivePopup _livePopup;

		[SerializeField]//!< スキップ確認
		private StorySkipPopup _skipPopup;

		[SerializeField]//!< キャラクター
		private StoryCharacter[] _storyCharacters;

		[SerializeField]//!< カメラマスク
		private StoryMask _storyMask;

		[SerializeField]//!< フェードレイヤー
		private StoryMask _storyFadeLayer;
		
		[SerializeField]
		private UIShake _shakeUICamera;

		[SerializeField]
		private UIShake _shakeBGCamera;
		//Attribute End						

		private Dictionary<string, MelvefenPlayer> _flashTransitDictionary;

		/// <summary>
		/// Callback passed to PlayChangeSceneEffect, held until the transition animation reports
		/// completion. A newer call replaces it.
		/// </summary>
		private System.Action _callbackChangeSceneAnim;

		//Attribute Start

		[SerializeField]//!< タイトルテロップ
		private StoryTitleTelop _titleTelop;

		[SerializeField]//!< テキストラベル
		private UILabel _textLabel;

		[SerializeField]//!< 二つ目のテキストラベル
		private UILabel _doubleLabel;

		[SerializeField]//!< ネームラベル
		private UILabel _nameLabel;
		//Attribute End
		
		private List<string> _soundDownloadList;	//!< サウンドダウンロードリスト
		/// <summary>
		/// Filled in FinishLoad from the story's image needs plus any live song and score bundles.
		/// Everything in it is released in RemoveAssetBundles.
		/// </summary>
		private List<string> _imageDownloadList;	//!< 静止画ダウンロードリスト 

		/// <summary>
		/// Makes ReturnPrevScene one-shot. Once a view change has been requested, later calls do
		/// nothing.
		/// </summary>
		private bool _isChangeView;					//!< シーンが変わったか？

		//Attribute Start
		[SerializeField]//!< テキストメニューバー 
		private StoryMenu _menuBar;
		//Attribute End

		//Attribute Start
		private List<string> _sceneAssetBundleNameList;	//!< このシーンのアセットバンドル一覧
		/// <summary>
		/// Created in StartViewProcess and filled by LoadIconTexture, keyed by the ids of
		/// Story.Manager's iconPathDictionary. GetIconTexture reads it and OnDestroy clears it.
		/// </summary>
		private Dictionary<int, Texture2D> _loadedIconTextureDictionary;		//!< アイコンテクスチャのキャッシュ
		//Attribute End

		private bool _isLiveCommand;
		private bool _isLiveSkip;

		/// <summary>
		/// Built in StartStoryExecute. Update uses it to measure the label's text length with
		/// bracketed markup removed.
		/// </summary>
		private Regex _removeBBCodeReg;
		/// <summary>
		/// Visible text length when the typing sound last played. Update resets it to zero when
		/// typing stops or the text gets shorter.
		/// </summary>
		private int _prevTextLenght;

		//Attribute Start
		[SerializeField]
		private GameObject _tutorialSkipButton;
		//Attribute End

		//Attribute Start
		[SerializeField]
		private GameObject _situationTelop;
		//Attribute End

		//Attribute Start
		[SerializeField]
		private BoxCollider _touchCollider;
		//Attribute End

		//Attribute Start
		[SerializeField]
		private GameObject _windowTouch;
		//Attribute End

		//Attribute Start
		private TweenPosition _runningTweenPosition;
		/// <summary>
		/// Set once the running tween's value equals its target. From the next frame on, Update
		/// fires the tween's onFinished. Assigning runningTweenPosition clears it again.
		/// </summary>
		private bool _checkTweenPos;
		//Attribute End

		//Attribute Start
		[SerializeField]
		private StoryAutoAnimation _autoAnimation;
		//Attribute End

		private bool _isPopupAnimation;		//!< ポップアップアニメーション中

		private bool _isExtraStory;					//!< 特設のイベントストーリーか？

		/// <summary>
		/// The setter writes only the flag; the indicator, stop button, menu button and sleep
		/// timeout that StartAutoPlay and StopAutoPlay update are left as they are.
		/// </summary>
		public bool IsAutoPlay { get{ return _isAutoPlay; } set{ _isAutoPlay = value; } }

		public StoryMenu menuBar { get { return _menuBar; } }

		public bool isLiveCommand { get { return _isLiveCommand; } set { _isLiveCommand = value; } }
		public bool isLiveSkip { get { return _isLiveSkip; } set { _isLiveSkip = value; } }

		public GameObject situationTelop { get { return _situationTelop; } }

		public BoxCollider touchCollider { get { return _touchCollider; } }

		public GameObject windowTouch { get { return _windowTouch; } }

		//Attribute Start
		public TweenPosition runningTweenPosition
		{
			get
			{
				return	_runningTweenPosition;
			}
			// Assigning a tween, or null, restarts the completion check that Update performs.
			set
			{
				_runningTweenPosition = value;
				_checkTweenPos = false;
			}
		}
		//Attribute End

		public bool isPopupAnimation { get { return _isPopupAnimation; } set { _isPopupAnimation = value; } }

		/// <summary>
		/// Sort offset given to both transition animations made by CreateTransitFlower and
		/// CreateTransitAllow.
		/// </summary>
		private int _animSortOrder = 1250;

		/*************************************************************************/
		/* 破棄処理
		/*************************************************************************/
		private void OnDestroy()
		{
			// Cleanup runs in this order: background texture, cached icons, asset bundles, choice
			// controller, then BGM volume.
			if(_background != null && _background.mainTexture != null)
				_background.mainTexture = null;

			if (_loadedIconTextureDictionary != null)
			{
				_loadedIconTextureDictionary.Clear();
			}

			//今のストーリーシーンで取ってきたアセットバンドルを開放する
			RemoveAssetBundles();

			//Choiceコントローラーの破棄
			StoryChoiceController.DestroyInstance();

			// BGM volume and mute are restored from the saved option values when the scene is
			// destroyed.
			SingletonMonoBehaviour<AudioManager>.instance.VolumeUpdate_Bgm((int)SingletonMonoBehaviour<LocalData>.instance.option.bgmVolume, (bool)SingletonMonoBehaviour<LocalData>.instance.option.muteBgm);
		}

		/*************************************************************************/
		/* シーン内開始処理
		/*************************************************************************/
		public override void Start()
		{
			// ストーリー情報を標準にセット
			TempData.StoryTempData storyTemp = SingletonMonoBehaviour<TempData>.instance.storyTemp;		// ストーリー標準情報

			// Cleared on every entry to the scene, before any branch is chosen.
			storyTemp.isStoryChangingView = false;

			// 特設イベントストーリーか？	
			if( storyTemp.eventType == EventDefine.eEventType.None)
			{
				// A nonzero one-time story id is used only when no event type is set; an event
				// type takes priority over it.
				if ((int)storyTemp.compulsoryOnetimeStoryId != 0)
				{
					//特別シナリオ(スタート時のシナリオを強制的に差し込む)
					_isExtraStory = true;
					StartCoroutine(StoryOneTimeAccess());	
				}
				else
				{
					// No request is needed here, so registration with SceneManager happens
					// immediately.
					StartStoryExecute();
				}
			}
			else
			{
				StartCoroutine(StoryAccess());
			}
		}

		/*************************************************************************/
		/* ストーリー情報を取得			
		/*************************************************************************/
		private IEnumerator StoryAccess()
		{
			yield return StartCoroutine(LoadEventStoryScene());
		}

		/*************************************************************************/
		/* イベントストーリーシーン読み込み
		/*************************************************************************/
		private IEnumerator LoadEventStoryScene()
		{
			// ストーリー情報を標準にセット
			TempData.StoryTempData storyTemp = SingletonMonoBehaviour<TempData>.instance.storyTemp;		// ストーリー標準情報

			// Each handled case clears eventType before connecting, so the next Start takes the
			// plain path. Any other event type falls through, and the coroutine ends without
			// StartStoryExecute being called.
			switch (storyTemp.eventType)
			{
				case EventDefine.eEventType.Atapon:
					storyTemp.eventType = EventDefine.eEventType.None;

					AtaponTopLoadTask ataponTask = new AtaponTopLoadTask();
					// All three event cases share the same callbacks. Only the success callback
					// continues into StartStoryExecute; CallbackFail and CallbackError do nothing.
					yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(ataponTask,
						CallbackSuccessLoadAtapon, CallbackFail, CallbackError));
					break;

				case EventDefine.eEventType.Medley:
					storyTemp.eventType = EventDefine.eEventType.None;

					MedleyTopLoadTask medleyTask = new MedleyTopLoadTask();
					medleyTask.SetParameter();

					yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(medleyTask,
						CallbackSuccessLoadAtapon, CallbackFail, CallbackError));
					break;

				case EventDefine.eEventType.Tour:
					storyTemp.eventType = EventDefine.eEventType.None;

					TourTopLoadTask tourTask = new TourTopLoadTask();

					yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(tourTask,
						CallbackSuccessLoadAtapon, CallbackFail, CallbackError));
					break;
			}
		}

		/*************************************************************************/
		/* ワンタイムストーリー情報を取得
		/*************************************************************************/
		private IEnumerator StoryOneTimeAccess()
		{
			yield return StartCoroutine(LoadOnetimeStoryScene());
		}

		/*************************************************************************/
		/* ストーリー情報を取得
		/*************************************************************************/
		private IEnumerator LoadOnetimeStoryScene()
		{
			// ストーリー情報を標準にセット
			TempData.StoryTempData storyTemp = SingletonMonoBehaviour<TempData>.instance.storyTemp;		// ストーリー標準情報

			StoryStartTask startApi = new StoryStartTask();
			startApi.SetParameter((int)storyTemp.compulsoryOnetimeStoryId);
			// The id is cleared before the request goes out, so this forced story is requested
			// only once even if the scene starts again.
			storyTemp.compulsoryOnetimeStoryId = 0;
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(startApi,
				CallbackSuccessLoadAtapon, CallbackFail, CallbackError));
		}

		/*************************************************************************/
		/* イベントストーリーシーン接読込完了通知
		/*************************************************************************/
		private void CallbackSuccessLoadAtapon(Cute.NetworkTask.ResultCode result)
		{
			// _isExtraStory is true only on the one-time path chosen in Start, so event loads skip
			// this block. A positive onetimeId is reset to zero; other values are left as they
			// are.
			if (_isExtraStory == true)
			{
				// ストーリー情報を標準にセット
				TempData.StoryTempData storyTemp = SingletonMonoBehaviour<TempData>.instance.storyTemp;		// ストーリー標準情報

				if (storyTemp.onetimeId > 0)
				{
					storyTemp.onetimeId = 0;
				}
				_isExtraStory = false;
			}

			StartStoryExecute();
		}

		/*************************************************************************/
		/* ストーリー情報取得エラー通知
		/*************************************************************************/
		private void CallbackError(int errorCode)
		{
		}

		/*************************************************************************/
		/* ストーリー情報の取得失敗			
		/*************************************************************************/
		private void CallbackFail(Cute.NetworkTask.ResultCode error)
		{
		}

		/*************************************************************************/
		/* ストーリー情報を標準にスタート			
		/*************************************************************************/
		private void StartStoryExecute()
		{
			// Registers this scene with SceneManager and advances it. It then prepares the choice
			// buttons, the display flag, the situation sprite and the markup regex that later
			// playback uses.
			SingletonMonoBehaviour<SceneManager>.instance.SetSceneBase(this);
			SingletonMonoBehaviour<SceneManager>.instance.Next();

			StoryChoiceController choiceCon = StoryChoiceController.Instance;
			// The shared choice controller is emptied and refilled with this scene's buttons in
			// array order.
			choiceCon.Reset();
			int count = _choiceButtons.Length;
			for (int index = 0; index < count; ++index)
			{
				choiceCon.AddChoiceButton(_choiceButtons[index]);
			}

			_isFullDisplay = false;

			//Situation Telopを消す
			_situation.gameObject.SetActive(false);

			// The pattern is greedy and single-line. It removes everything from the first '[' to
			// the last ']' in the label, newlines included.
			_removeBBCodeReg = new Regex(@"\[.*\]", RegexOptions.Singleline | RegexOptions.Compiled);
		}

		private void Update()
		{
			// Auto play advances only when typing has finished, no voice is playing and
			// CheckFeedPage returns false. The call passes true, so it gets through the auto-play
			// gate in OnClick.
			if (_isAutoPlay && !_storyManager.IsTypeWriting() && !_storyManager.IsVoicePlary() && !_storyManager.CheckFeedPage())
			{
				OnClick(true);
			}

			if (Story.Manager.Instance.IsTypeWriting())
			{
				// The typing sound plays only when no story audio is playing and the current page
				// is not a voice page.
				if (!SingletonMonoBehaviour<AudioManager>.instance.IsPlayingStory())
				{
					if (Story.Manager.Instance.isVoicePage == false)
					{
						string text = _removeBBCodeReg.Replace(_textLabel.text, string.Empty);

						int textLength = text.Length;

						// A shorter text means the label was refilled, so counting restarts from
						// zero.
						if (_prevTextLenght > textLength)	// テキストがクリアされたら前回の文字数をリセットする
						{
							_prevTextLenght = 0;	
						}

						// The sound fires once at least two new characters have appeared since the
						// last sound. With prev 0, a length of 1 is silent, length 2 plays and
						// stores 2, length 3 is silent, and length 4 plays again.
						if (_prevTextLenght - textLength <= -2)
						{
							SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Commu_Piko, false);
							_prevTextLenght = textLength;
						}
					}
				}
			}
			else
			{
				// Reset whenever typing stops, so the next page starts counting from zero.
				_prevTextLenght = 0;
			}

			//Attribute Start
			if (_runningTweenPosition != null)
			{
				// Completion is detected one frame after value reaches to. After that, onFinished
				// is executed again on every frame until runningTweenPosition is reassigned or set
				// to null.
				if (_checkTweenPos == true)
				{
					EventDelegate.Execute(_runningTweenPosition.onFinished);
				}
				else
				{
					Vector3 to = _runningTweenPosition.to;
					Vector3 value = _runningTweenPosition.value;
					if (to == value)
					{
						_checkTweenPos = true;
					}
					else
					{
						// Keeps the tween enabled on every frame until its value reaches its
						// target.
						_runningTweenPosition.enabled = true;
					}
				}
			}
			//Attribute End
		}

		public void CreateTransitFlower()
		{
			// Creates the shared dictionary on first use, so either Create method can run first.
			if (_flashTransitDictionary == null)
			{
				_flashTransitDictionary = new Dictionary<string, MelvefenPlayer>();
			}

			// Returns early if the flower transition already exists, so repeated calls do not
			// instantiate a second copy.
			if (_flashTransitDictionary.ContainsKey("flower"))
			{
				return;
			}

			// The instance is parented under the 'UI Root' object, kept inactive until played, and
			// given _animSortOrder.
			GameObject flashObj = (GameObject)Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_cmn_scenechange_00.unity3d", "Anime/Common/pf_fl_cmn_sceneChange_00", true));

			MelvefenPlayer flashAnimation = flashObj.GetComponent<MelvefenPlayer>();
			// A player component is added only when the prefab lacks one, and only then is
			// isOneShot forced to false. An existing component keeps its own setting.
			if (flashAnimation == null)
			{
				flashAnimation = flashObj.AddComponent<MelvefenPlayer>();
				flashAnimation.isOneShot = false;
			}

			GameObjectUtility.SetTransformParent(flashAnimation.gameObject, GameObject.Find("UI Root").transform);
			flashAnimation.gameObject.SetActive(false);
			flashAnimation.sortOffset = _animSortOrder;

			_flashTransitDictionary.Add("flower", flashAnimation);
		}

		/// <summary>
		/// Follows the same steps as CreateTransitFlower with the second scene-change prefab,
		/// stored under the key "arrow".
		/// </summary>
		public void CreateTransitAllow()
		{
			if (_flashTransitDictionary == null)
			{
				_flashTransitDictionary = new Dictionary<string, MelvefenPlayer>();
			}

			if (_flashTransitDictionary.ContainsKey("arrow"))
			{
				return;
			}

			GameObject flashObj = (GameObject)Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("anime_fl_cmn_scenechange_02.unity3d", "Anime/Common/pf_fl_cmn_sceneChange_02", true));

			MelvefenPlayer flashAnimation = flashObj.GetComponent<MelvefenPlayer>();
			if (flashAnimation == null)
			{
				flashAnimation = flashObj.AddComponent<MelvefenPlayer>();
				flashAnimation.isOneShot = false;
			}

			GameObjectUtility.SetTransformParent(flashAnimation.gameObject, GameObject.Find("UI Root").transform);
			flashAnimation.gameObject.SetActive(false);
			flashAnimation.sortOffset = _animSortOrder;

			_flashTransitDictionary.Add("arrow", flashAnimation);
		}

		/// <summary>
		/// Resets every character and shows the scene camera. While the tutorial is unfinished, it
		/// enables the tutorial skip button and hides the menu bar. Touch is enabled last, which
		/// deactivates the blocking _windowTouch object.
		/// </summary>
		public void StartStory()
		{
			//------- Init Object Start -------
			int count = _storyCharacters.Length;
			for (int i = 0; i < count; ++i)
			{
				_storyCharacters[i].StartStory();
			}
			_sceneCameraObject.SetActive(true);
			//------- Init Object End -------

			if (SingletonMonoBehaviour<LocalData>.instance.tutorialData.step != TutorialDefine.eTutorialStep.Finish)//!< チュートリアルフラグをオン
			{
				StageButton2D stageButton2D = _tutorialSkipButton.GetComponent<StageButton2D>();
				stageButton2D.isEnabled = true;
				_tutorialSkipButton.SetActive(true);
				_menuBar.gameObject.SetActive(false);
			}

			SetTouchEnabled(true);
		}

		/*************************************************************************/
		/* ロード完了時 
		/*************************************************************************/
		public override void FinishLoad()
		{
			// Runs twice per load. The StoryData pass queues the second download with FinishLoad
			// as its callback, and that callback lands in the SoundImage pass.
			switch(_downloadState)
			{
				case DownloadState.StoryData:{
					List<string> downloadList = new List<string>();

					TempData.StoryTempData storyTemp = SingletonMonoBehaviour<TempData>.instance.storyTemp;
					string path = (string)storyTemp.storyDataPath;	
				
					// The path is copied into a local first because the call takes it by ref. The
					// bundle lists are read only after the story has been parsed.
					_storyManager.LoadStoryData(ref path);

					_soundDownloadList = Story.Manager.Instance.GetNeedSoundAssetsBundleList();
					_imageDownloadList = Story.Manager.Instance.GetNeedImageAssetsBundleList();

					// Live bundles are added only when there is a reward to present and the story
					// detail id is nonzero.
					if ((int)storyTemp.presentCount > 0 && (int)storyTemp.storyDetailId != 0)
					{
						WorkStoryData.StoryDetailData storyDetail = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail[(int)storyTemp.storyDetailId];
						MasterStoryDetail.StoryRewardData[] rewardData = storyDetail.data.rewardData;
						int count = rewardData.Length;
						for (int i = 0; i < count; ++i)
						{
							if ((int)rewardData[i].Type == 10)
							{	//ライブコマンド
								int liveID = (int)storyDetail.data.rewardData[i].Id;
								int value = (int)storyDetail.data.rewardData[i].Value;
								if (liveID > 0)
								{
									// The dictionary indexer throws if the live id is missing from
									// master data.
									MasterLiveData.LiveData live = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[liveID];
									// Each of the four low bits of the reward value queues the
									// live's song and score bundles. The song path is added only
									// if not already listed. For example, musicDataId 7 and liveID
									// 12 give l/song_0007.acb and musicscores_m012.bdb.
									if ((value & 0x1) == 0x1)
									{
										string songPath = string.Format("l/song_{0:D4}.acb", live.musicDataId);
										if (!_imageDownloadList.Contains(songPath))
											_imageDownloadList.Add(songPath);

										_imageDownloadList.Add(string.Format("musicscores_m{0:D3}.bdb", liveID));
									}

									if ((value & 0x2) == 0x2)
									{
										string songPath = string.Format("l/song_{0:D4}.acb", live.musicDataId);
										if (!_imageDownloadList.Contains(songPath))
											_imageDownloadList.Add(songPath);

										_imageDownloadList.Add(string.Format("musicscores_m{0:D3}.bdb", liveID));
									}

									if ((value & 0x4) == 0x4)
									{
										string songPath = string.Format("l/song_{0:D4}.acb", live.musicDataId);
										if (!_imageDownloadList.Contains(songPath))
											_imageDownloadList.Add(songPath);

										_imageDownloadList.Add(string.Format("musicscores_m{0:D3}.bdb", liveID));
									}

									if ((value & 0x8) == 0x8)
									{
										string songPath = string.Format("l/song_{0:D4}.acb", live.musicDataId);
										if (!_imageDownloadList.Contains(songPath))
											_imageDownloadList.Add(songPath);

										_imageDownloadList.Add(string.Format("musicscores_m{0:D3}.bdb", liveID));
									}
								}
							}
						}
					}

					// Sounds come before images in the single download request.
					downloadList.AddRange(_soundDownloadList);
					downloadList.AddRange(_imageDownloadList);

					_downloadState = DownloadState.SoundImage;
					// The state moves to SoundImage before the download starts, because FinishLoad
					// is passed as the completion callback and must then take the second branch.
					StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(downloadList, FinishLoad));
				}

				break;

			  case DownloadState.SoundImage:
				string atlasPath = "Atlas/Story/Story";
				// After the atlas loads, the scene object is deactivated and reactivated and the
				// UI is reset by InitObjects; only then does the load fade-out start.
				SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas(atlasPath, () =>
					{
						//ストーリー読み込むときのコードと一緒だ
						gameObject.SetActive(false);
						gameObject.SetActive(true);

						// 各オブジェクトの初期化を行う
						InitObjects();

						// リソースのロードが終わったので、フェードアウトしてストーリー開始
						SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();								
					});
				break;
			}
		}

		/*************************************************************************/
		/* 画面が遷移寸前の時の処理
		/*************************************************************************/
		public override void StartViewProcess()
		{
			// Story commands start after a 0.01 second timer. The icon cache is created right
			// away, so GetIconTexture has a dictionary to read before the timer fires.
			NGUISurpport.Timer(this, 0.01f, () =>
			{
				_storyManager.StartStory();
				_storyManager.ExecCurrentCommand();
			});

			_loadedIconTextureDictionary = new Dictionary<int, Texture2D>();
			StartCoroutine(LoadIconTexture());
		}

		/// <summary>
		/// アイコンテクスチャを読み込みます
		/// </summary>
		protected IEnumerator LoadIconTexture()
		{
			// Keys are copied into an array so the loop never enumerates the dictionary across a
			// yield.
			Dictionary<int, string> iconPathDictionary = Story.Manager.Instance.iconPathDictionary;

			int iconCount = iconPathDictionary.Keys.Count;

			int[] keys = new int[iconCount];
			iconPathDictionary.Keys.CopyTo(keys, 0);
			int index = 0;

			while (index < iconCount)
			{
				
				string path = iconPathDictionary[keys[index]];				
				Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true, false);
				_loadedIconTextureDictionary.Add(keys[index], texture);

				// Yields after every third icon. With 7 icons, indices 0 to 2 load in the first
				// frame, 3 to 5 in the next, and 6 in the last.
				if (index % 3 == 2)
				{
					yield return null;
				}

				index = index + 1;
			}
		}

		/*************************************************************************/
		/* ストーリーをチュートリアル用に繋げる
		/*************************************************************************/
		public override void PrepareEndView()
		{
			// With the tutorial finished, a next view of Live_Single first downloads the song and
			// score through LoadMusic, which ends the view when done; any other next view ends at
			// once. During the tutorial, progress is reported to the server first.
			LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
			if (tutorialData.step == TutorialDefine.eTutorialStep.Finish)
			{//!< チュートリアルが終了したら
				if (SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Live_Single)
				{
					//エピローグへ遷移するときはマジックで消しているので明るい状態で曲をロードし始める(それを防ぐためにここでロード開始)
					LoadMusic();
				}
				else
				{
					EndStoryScene();
				}
			}
			else
			{
				StartCoroutine(StartTutorialConnect());
			}
		}

		/*************************************************************************/
		/* ストーリーパラメータを設定して通信開始
		/*************************************************************************/
		private IEnumerator StartTutorialConnect()
		{
			// tutorialData.Load is called before the step is read, and isSkip stays false on this
			// path.
			TutorialTask task = new TutorialTask();
			TutorialDefine.eTutorialServerStep serverStep = TutorialDefine.eTutorialServerStep.None;
			bool isSkip = false;
			SingletonMonoBehaviour<LocalData>.instance.tutorialData.Load();

			// Only StoryOpening, StoryIdol and StoryFinish map to a server step. Every other step
			// leaves None, and the scene then ends without a request.
			switch (SingletonMonoBehaviour<LocalData>.instance.tutorialData.step)
			{
				case TutorialDefine.eTutorialStep.StoryOpening:
					serverStep = TutorialDefine.eTutorialServerStep.Story_1;
					break;
				case TutorialDefine.eTutorialStep.StoryIdol:
					serverStep = TutorialDefine.eTutorialServerStep.Story_2;
					break;
				case TutorialDefine.eTutorialStep.StoryTrainingLive:
					break;
				case TutorialDefine.eTutorialStep.StoryEvolution:
					break;
				case TutorialDefine.eTutorialStep.StoryEvolutionIdol:
					break;
				case TutorialDefine.eTutorialStep.StoryLive:
					break;
				case TutorialDefine.eTutorialStep.StoryRoom:
					break;
				case TutorialDefine.eTutorialStep.StoryNameEdit:
					break;
				case TutorialDefine.eTutorialStep.StoryFinish:
					serverStep = TutorialDefine.eTutorialServerStep.End;
					break;

				default:
					break;
			}

			//swipeからならストーリースキップしてもチュートリアル進めない
			if (serverStep != TutorialDefine.eTutorialServerStep.None)
			{
				task.SetParameter(serverStep, isSkip);

				yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnFinishTutorialApi));
			}
			else
			{
				EndStoryScene();
			}
		}

		/*************************************************************************/
		/* チュートリアル用API通信終了時		
		/*************************************************************************/
		private void OnFinishTutorialApi(Cute.NetworkTask.ResultCode error)
		{
			// The local step advances only when no story detail id is set. For example, StoryRoom
			// becomes Room and the data is saved. The scene ends whatever result code arrives.
			if ((int)SingletonMonoBehaviour<TempData>.instance.storyTemp.storyDetailId == 0)
			{//!< ストーリーストーリー終了時
				LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
				switch (tutorialData.step)
				{
					case TutorialDefine.eTutorialStep.StoryOpening:
						tutorialData.step = TutorialDefine.eTutorialStep.IdolSelect;
						break;
					case TutorialDefine.eTutorialStep.StoryIdol:
						tutorialData.step = TutorialDefine.eTutorialStep.Gacha;
						break;
					case TutorialDefine.eTutorialStep.StoryTrainingLive:
						tutorialData.step = TutorialDefine.eTutorialStep.TrainingLive;
						break;
					case TutorialDefine.eTutorialStep.StoryEvolution:
						tutorialData.step = TutorialDefine.eTutorialStep.Evolution;
						break;
					case TutorialDefine.eTutorialStep.StoryEvolutionIdol:
						tutorialData.step = TutorialDefine.eTutorialStep.EvolutionResult;
						break;
					case TutorialDefine.eTutorialStep.StoryLive:
						tutorialData.step = TutorialDefine.eTutorialStep.Live;
						break;
					case TutorialDefine.eTutorialStep.StoryRoom:
						tutorialData.step = TutorialDefine.eTutorialStep.Room;
						break;
					case TutorialDefine.eTutorialStep.StoryNameEdit:
						tutorialData.step = TutorialDefine.eTutorialStep.NameEdit;
						break;
					case TutorialDefine.eTutorialStep.StoryFinish:
						tutorialData.step = TutorialDefine.eTutorialStep.Finish;
						break;

					default:
						break;
				}
				tutorialData.Save();
			}

			EndStoryScene();
		}

		/*************************************************************************/
		/* 楽曲情報をロードする
		/*************************************************************************/
		private void LoadMusic()
		{
			MasterDataManager masterMan = SingletonMonoBehaviour<MasterDataManager>.instance;

			int liveId = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId;

			// The live id must exist in master data. For example, liveId 5 with musicDataId 12
			// gives l/song_0012.acb and musicscores_m005.bdb, and EndStoryScene runs once the
			// download completes.
			int soundId = (int)masterMan.masterLiveData.dictionary[liveId].musicDataId;

			List<string> assetBundleList = new List<string>();
			assetBundleList.Add(string.Format("l/song_{0:D4}.acb", soundId));
			assetBundleList.Add(string.Format("musicscores_m{0:D3}.bdb", liveId));
			StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroup(assetBundleList, EndStoryScene));
		}

		/*************************************************************************/
		/* ストーリーシーン処理終了時
		/*************************************************************************/
		public void EndStoryScene()
		{
			SingletonMonoBehaviour<SceneManager>.instance.EndView();
		}

		/*************************************************************************/
		/* アセットバンドルを取ってきたが今は不要な物を破棄する
		/*************************************************************************/
		private void RemoveAssetBundles()
		{
			// Bundle release happens only while a ResourcesManager instance exists. The
			// StoryResourceController step below is guarded separately by SceneManager.
			if (SingletonMonoBehaviour<ResourcesManager>.IsInstanceEmpty() == false)
			{
				LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;

				// During the tutorial, the step decides which sounds are released. IdolSelect
				// keeps b/bgm_commu_regular.acb and drops the other story sounds. StoryIdol drops
				// them all plus that BGM. StoryNameEdit keeps every sound.
				if (tutorialData.step == TutorialDefine.eTutorialStep.IdolSelect)
				{//!< アイドル画面へ遷移するときに音を外す
					List<string> soundList = new List<string>();

					int soundCount = _soundDownloadList.Count;
					for (int index = 0; index < soundCount; ++index)
					{
						if (_soundDownloadList[index].Equals("b/bgm_commu_regular.acb") == false)
						{
							soundList.Add(_soundDownloadList[index]);
						}
					}

					SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(soundList);
				}
				else if (tutorialData.step == TutorialDefine.eTutorialStep.StoryIdol)
				{//!< ガチャ画面へ遷移するときに音を外す
					SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_soundDownloadList);
					SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset("b/bgm_commu_regular.acb");
				}
				else if (tutorialData.step == TutorialDefine.eTutorialStep.StoryNameEdit)
				{//!< 名前入力画面へ遷移するときは音を残す
				}
				//!< チュートリアルゲームシーン以降に送りたい場合
				else if((bool)SingletonMonoBehaviour<TempData>.instance.tutorialGameInitialized == true)
				{
					if(_soundDownloadList != null)
						SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_soundDownloadList);

					SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAsset("b/bgm_commu_regular.acb");
				}
				else
				{
					if (_soundDownloadList != null)
						SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_soundDownloadList);
				}

				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_imageDownloadList);
				SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_sceneAssetBundleNameList);
			}

			if(SingletonMonoBehaviour<SceneManager>.IsInstanceEmpty() == false)
			{
				StageSceneDefine.eViewId nextViewId = SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId();
				int maxCount = 2;
				// The count given to StoryResourceController is 3 when the next view compares at
				// or above Gacha or below Live, and 2 otherwise. ChangeView registers
				// atlas_story.unity3d with that same controller at 3.
				if (nextViewId >= StageSceneDefine.eViewId.Gacha || nextViewId < StageSceneDefine.eViewId.Live)
				{
					maxCount = 3;
				}
				StoryResourceController.Instance.RemoveAssetBundleList(maxCount);
			}
		}

		public override void ChangeView(StageSceneDefine.eViewId viewId)
		{
			// Loading is set up only when the view being entered is Story_Anim; any other id
			// leaves the scene as it is.
			if (SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() == StageSceneDefine.eViewId.Story_Anim)
			{
				_storyManager = Story.Manager.Instance;
				_storyManager.Init();
				// ReturnPrevScene is handed to Story.Manager so the manager can leave the scene
				// through it.
				_storyManager.SetReturnDelegate(ReturnPrevScene);

				_downloadState = DownloadState.StoryData;

				// 追加するパスを宣言

				_sceneAssetBundleNameList = new List<string>();

				//------- Add Asset Bundle Start -------

				StoryResourceController resourceCon = StoryResourceController.Instance;

				// atlas_story.unity3d is registered with StoryResourceController only once, but it
				// is always listed for loading and later release.
				if (resourceCon.ContainsLoadedAssetBundle("atlas_story.unity3d") == false)
				{
					resourceCon.AddAssetBundle("atlas_story.unity3d", 3);
				}

				_sceneAssetBundleNameList.Add("atlas_story.unity3d");
				_sceneAssetBundleNameList.Add("anime_fl_sty_emotion_00.unity3d");
				_sceneAssetBundleNameList.Add("anime_fl_mys_voice_01.unity3d");
				_sceneAssetBundleNameList.Add("s/se_commu.acb");

				int storyID = (int)SingletonMonoBehaviour<TempData>.instance.storyTemp.storyID;
				// storyID 123 gives story_storydata_0000123.unity3d.
				string storyFile = string.Format("story_storydata_{0:D7}.unity3d", storyID);
				_sceneAssetBundleNameList.Add(storyFile);

				//------- Add Asset Bundle End -------

				//------- Request Loading Start -------

				int maxListCount = _sceneAssetBundleNameList.Count;

				for (int index = 0; index < maxListCount; ++index)
				{
					// Every listed bundle is queued before StartLoad. _downloadState was set to
					// StoryData above, so the first FinishLoad takes the parsing branch.
					SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(_sceneAssetBundleNameList[index]);
				}

				SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
				//------- Request Loading End -------
			}
		}

		public void PlayChangeSceneEffect(System.Action callback, string name)
		{
			// The callback is stored before playing so OnCompleteChangeSceneEffect can call it. An
			// unknown name falls back to the flower animation; if neither exists, nothing plays
			// and the callback is never called. One of the Create methods must have run first,
			// since that is where the dictionary is created.
			_callbackChangeSceneAnim = callback;

			if (_flashTransitDictionary.ContainsKey(name) == true)
			{
				MelvefenPlayer flashAnimation = _flashTransitDictionary[name];
				flashAnimation.Play(OnCompleteChangeSceneEffect);
			}
			else if (_flashTransitDictionary.ContainsKey("flower") == true)
			{
				MelvefenPlayer flashAnimation = _flashTransitDictionary["flower"];
				flashAnimation.Play(OnCompleteChangeSceneEffect);
			}
		}

		public void OnCompleteChangeSceneEffect()
		{
			if (_callbackChangeSceneAnim != null)
			{
				_callbackChangeSceneAnim();
			}
		}

		/*************************************************************************/
		/* オブジェクトの初期化を行う
		/*************************************************************************/
		private void InitObjects()
		{
			//------- Init Object Start -------
			_situation.alpha = 0.0f;
			// Hides the situation sprite, clears the background and text frame, and forces auto
			// play off, so each load starts in manual mode.
			_background.mainTexture = null;
			Story.Manager.Instance.SetTextFrameVisible(false);
			//------- Init Object End -------

			StopAutoPlay();
		}

		public void OnClick(bool autoClick = false)
		{
			// Manual taps (false) act only while auto play is off, and auto clicks from Update
			// (true) act only while it is on. A manual tap during auto play is ignored.
			if (autoClick == _isAutoPlay)
			{
				Story.Manager storyManager = Story.Manager.Instance;

				if (storyManager == null)
				{
					return;
				}
				else if (storyManager.playingStory == false)
				{
					return;
				}

				// A tap during full display only restores the frame and menu; the page does not
				// advance.
				if (_isFullDisplay == true)
				{
					// 通常画面に戻す
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1, false);
					SetFullDisp(false);
				}
				else
				{
					_storyManager.FeedPage(true, true);
				}
			}
		}

		public void ReturnPrevScene()
		{
			// During the tutorial the destination is always Tutorial. Otherwise the stored
			// returnViewId is used, except that the syllabary story list with a selected character
			// is handed to Story.Manager instead.
			if (_isChangeView == false)
			{
				SingletonMonoBehaviour<AudioManager>.instance.RemoveSeLiveCueSheet();

				_isChangeView = true;

				StageSceneDefine.eViewId nextViewId = SingletonMonoBehaviour<TempData>.instance.storyTemp.returnViewId;
				SingletonMonoBehaviour<TempData>.instance.storyTemp.prevViewId = StageSceneDefine.eViewId.Story_Anim;

				//!< チュートリアル中か市民中か
				LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
				if (tutorialData.step != TutorialDefine.eTutorialStep.Finish)
				{
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tutorial, false);
				}
				else if (nextViewId == StageSceneDefine.eViewId.Story_Select_Idol_Order_Syllabary
					&& (int)SingletonMonoBehaviour<TempData>.instance.storyTemp.selectCharaId != 0)
				{
					//シナリオ一覧画面でキャラクターシナリオから一覧に戻った時は、遡及しない(遡及するとキャラクターの一部のシナリオしか見えない為)
					Story.Manager.Instance.ChangeIdolStorySelectView((int)SingletonMonoBehaviour<TempData>.instance.storyTemp.selectCharaId);
				}
				else
				{
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(nextViewId, false);
				}
			}
		}

		/*************************************************************************/
		/* フルディスプレイ設定
		/*************************************************************************/
		private void SetFullDisp(bool fullDisp)
		{
			if (fullDisp == true)
			{
				// The frame's current alpha is saved so that leaving full display restores it,
				// while the menu always returns to fully opaque.
				UISprite textFrame = _shakeTextFrame.gameObject.GetComponent<UISprite>();
				_textFramePrevAlpha = textFrame.alpha;
				textFrame.alpha = 0.0f;

				_menu.alpha = 0.0f;
				_isFullDisplay = true;
			}
			else
			{
				_shakeTextFrame.gameObject.GetComponent<UISprite>().alpha = _textFramePrevAlpha;
				_menu.alpha = 1.0f;

				_isFullDisplay = false;
			}
		}

		/*************************************************************************/
		/* フル表示にする
		/*************************************************************************/
		public void OnClickFullDisp()
		{
			// Auto play is stopped first so it cannot advance pages while the text is hidden.
			StopAutoPlay();
			SetFullDisp(true);
		}

		/*************************************************************************/
		/* 自動再生開始表示
		/*************************************************************************/
		public void StartAutoPlay()
		{
			// Shows the indicator and stop button, starts the auto animation, syncs and closes the
			// menu bar, and keeps the screen awake. StopAutoPlay reverses each of these except
			// closing the menu, and returns sleep to the system setting.
			_autoAnnounce.alpha = 1f;
			_stopButton.isEnabled = true;
			UISprite stopButton = _stopButton.GetComponent<UISprite>();
			stopButton.alpha = 1.0f;

			_isAutoPlay = true;

			_autoAnimation.StartAnimation();

			_menuBar.ChangeAutoButton(_isAutoPlay);

			_menuBar.CloseMenu();

			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		/*************************************************************************/
		/* 自動再生終了
		/*************************************************************************/
		public void StopAutoPlay()
		{
			_autoAnnounce.alpha = 0f;
			_stopButton.isEnabled = false;
			UISprite stopButton = _stopButton.GetComponent<UISprite>();
			stopButton.alpha = 0f;

			_isAutoPlay = false;

			_autoAnimation.StopAnimation();

			_menuBar.ChangeAutoButton(_isAutoPlay);

			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}

		/*************************************************************************/
		/* 自動再生開始ボタンクリック
		/*************************************************************************/
		public void OnClickAutoPlay()
		{
			if (_isAutoPlay == true)
			{
				StopAutoPlay();
			}
			else
			{
				StartAutoPlay();
			}
		}

		/*************************************************************************/
		/* ストーリー終了
		/*************************************************************************/
		public void EndStory()
		{
			StopAutoPlay();

			LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
			// During the tutorial the story manager is marked ended and returns at once. Otherwise
			// the mask and end message are shown and the scene stays.
			if (tutorialData.step != TutorialDefine.eTutorialStep.Finish)
			{//!< チュートリアルが終了してないとき
				Story.Manager.Instance.IsEndStory = true;
				Story.Manager.Instance.ReturnPrevScene();
			}
			else
			{
				SetEnableMask(true);
				_mask.EnableEndMessage();
			}
		}

		/*************************************************************************/
		/* マスクのオンオフを取る
		/*************************************************************************/
		public void SetEnableMask(bool value, int sortingOrder = 1200)
		{						

			// sortingOrder defaults to 1200 and is used only when enabling the mask.
			if (value)
			{
				_mask.EnableMask(sortingOrder);
			}
			else
			{
				_mask.DisableMask();
			}
		}

		/*************************************************************************/
		/* ライブ用のポップアップを開く
		/*************************************************************************/
		public void OpenLivePopup()
		{
			StopAutoPlay();

			// Auto play stops and the mask is raised before the live popup opens.
			SetEnableMask(true);
			_livePopup.OpenPopup();
		}

		/*************************************************************************/
		/* キャラクター情報をパラメータで与える
		/*************************************************************************/
		public StoryCharacter GetCharacterWithPos(string pos)
		{
			// Position codes map to fixed slots: C to 0, L to 1, LC to 2, R to 3 and RC to 4. The
			// array needs at least five entries, and an unknown code returns null.
			switch (pos)
			{
				case "C":
					return _storyCharacters[0];
				case "L":
					return _storyCharacters[1];
				case "LC":
					return _storyCharacters[2];
				case "R":
					return _storyCharacters[3];
				case "RC":
					return _storyCharacters[4];
				
				default:
					return null;
			}
		}

		/*************************************************************************/
		/* キャラクター情報を名前で取ってくる
		/*************************************************************************/
		public StoryCharacter GetCharacterWithName(string name)
		{
			int maxCount = _storyCharacters.Length;
			for (int index = 0; index < maxCount; ++index)
			{
				// Compares against the GameObject name exactly. The first match wins, and null
				// means no character has that name.
				if (name == _storyCharacters[index].name)
				{
					return _storyCharacters[index];
				}
			}

			return null;
		}

		/*************************************************************************/
		/* マスク情報を取ってくる
		/*************************************************************************/
		public StoryMask GetMask()
		{
			return _storyMask;
		}

		/*************************************************************************/
		/* フェイドマスク情報を取ってくる
		/*************************************************************************/
		public StoryMask GetFadeLayer()
		{
			return _storyFadeLayer;
		}

		/*************************************************************************/
		/* テキストを揺らします
		/*************************************************************************/
		public void ShakeText(System.Action callback)
		{
			_shakeTextFrame.Shake(callback);
		}

		/*************************************************************************/
		/* 画面を揺らします
		/*************************************************************************/
		public void ShakeScreen(System.Action callback)
		{
			// Only the UI camera shake reports back through callback; the background camera shakes
			// alongside with no callback.
			_shakeUICamera.Shake(callback);
			_shakeBGCamera.Shake(null);
		}

		/*************************************************************************/
		/* 画面の振動をすべて止めます
		/*************************************************************************/
		public void StopShake()
		{
			_shakeTextFrame.StopShake();
			_shakeBGCamera.StopShake();
			_shakeUICamera.StopShake();
		}

		/*************************************************************************/
		/* 背景を更新する
		/*************************************************************************/
		public void ChangeBackground(ref string bgPath)
		{
			// If the path does not load as a Texture2D, the current background and its size stay
			// unchanged. Otherwise the size is reset to the default dimensions.
			Texture2D tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(bgPath, true, false) as Texture2D;

			if (tex != null)
			{
				_background.mainTexture = tex;
				_background.width = StageSceneDefine.DefaultBackgroundWidth;
				_background.height = StageSceneDefine.DefaultBackgroundHeight;
			}
		}

		/*************************************************************************/
		/* タイトルテロップを更新
		/*************************************************************************/
		public void ViewTitleTelop(ref string telopPath, System.Action callback)
		{
			// Setup runs before PlayFadeIn so the fade shows the new telop.
			_titleTelop.Setup(ref telopPath, callback);
			_titleTelop.PlayFadeIn();
		}

		/*************************************************************************/
		/* ダブルラベルのオンオフ
		/*************************************************************************/
		public void SetDoubleLabelVisible(bool visible)
		{
			_doubleLabel.gameObject.SetActive(visible);
		}

		/*************************************************************************/
		/* テキストラベルを取ってくる
		/*************************************************************************/
		public UILabel GetTextLabel()
		{
			return _textLabel;
		}

		/*************************************************************************/
		/* ネームラベルをとってくる
		/*************************************************************************/
		public UILabel GetNameLabel()
		{
			return _nameLabel;
		}

		/*************************************************************************/
		/* ダブルラベルを取ってくる
		/*************************************************************************/
		public UILabel GetDoubleLabel()
		{
			return _doubleLabel;
		}

		/*************************************************************************/
		/* バックキーが押された時の処理
		/*************************************************************************/
		public override void OnPushOsBackKey()
		{
			// Back is handled in priority order: an open log or skip popup closes first. Then the
			// tutorial, a story that is not playing, a popup animation and an open live popup each
			// block it. Only after that does Back act on auto play, full display or the menu.
			if (_logPopup.IsEnable() == true || _skipPopup.IsEnable() == true)
			{
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);

				if (_logPopup.IsEnable() == true)
					_logPopup.ClosePopup();
				else if (_skipPopup.IsEnable() == true)
					_skipPopup.ClosePopup();			

				return;
			}

			//------- チュートリアル中だったら止まる
			LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
			if (tutorialData.step != TutorialDefine.eTutorialStep.Finish)
			{
				return;
			}
			//------- チュートリアル中だったら止まる

			if (Story.Manager.Instance.playingStory == false)
			{
				return;
			}

			//for fix : ホーム画面からアクセスしたデイリーシナリオにてOS側のbackKeyを使用後に再度返すとアプリ側の遷移でエラーが発生する。
			if (_isPopupAnimation == true)
			{
				return;
			}

			//for fix : backKeyを使用して画面遷移後、再度戻ろうとするとアプリの遷移がエラー発生	
			if (_livePopup.IsEnable() == true)
			{
				return;
			}

			// With auto play on, Back only stops it.
			if (_isAutoPlay == true)
			{
				_menuBar.ChangeAutoButton(false);
				StopAutoPlay();

				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
			}
			else
			{				
				// While a choice is pending, Back does nothing.
				if (StoryChoiceController.Instance.isWaitSelect == true)
				{
					return;
				}
				if (_isFullDisplay == true)
				{
					SetFullDisp(false);
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
				}
				else if (_menuBar.isOpen)
				{
					_menuBar.CloseMenu();
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Menuin, false);				
				}
				else if (_menuBar.isOpen == false)
				{
					// _isFullDisplay is always false here, since the true case was handled above,
					// so this branch enters full display.
					SetFullDisp(!_isFullDisplay);
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
				}
			}
		}

		/*************************************************************************/
		/* チャンネルIDからアイコンのテクスチャを返します
		/*************************************************************************/
		public Texture2D GetIconTexture(int charaId)
		{
			// Id 0 and ids not yet loaded both return null. Icons that LoadIconTexture is still
			// adding frame by frame appear only once their batch has been added.
			if (charaId == 0)
			{
				return null;
			}
			else if (_loadedIconTextureDictionary.ContainsKey(charaId) == true)
			{
				return _loadedIconTextureDictionary[charaId];
			}
			else
			{
				return null;
			}
		}

		/*************************************************************************/
		/* タッチを止めたり動けるようにしたりする
		/*************************************************************************/
		public void SetTouchEnabled(bool value)
		{
			// Inverted: enabling touch deactivates _windowTouch, and disabling touch activates it.
			_windowTouch.SetActive(!value);
		}

		/*************************************************************************/
		/* アクティブ状態のキャラを取る
		/*************************************************************************/
		public List<StoryCharacter> GetActiveCharactor(bool isAll = false)
		{
			List<StoryCharacter> resultList = new List<StoryCharacter>();
			int maxCount = _storyCharacters.Length;
			for (int index = 0; index < maxCount; ++index)
			{
				// With isAll true every slot is returned in array order; otherwise only characters
				// whose IsVisible returns true.
				if (_storyCharacters[index].IsVisible() || isAll)
				{
					resultList.Add(_storyCharacters[index]);
				}
			}

			return resultList;
		}

		/// <summary>
		/// スキップポップアップが出ているかどうかをチェックする
		/// </summary>
		public bool IsOpenSkipPopup() {
			return _skipPopup.IsEnable();
		}

		/// <summary>
		/// ログポップアップが出ているかどうかをチェックする
		/// </summary>
		public bool IsOpenLogPopup() {
			return _logPopup.IsEnable();
		}
	}
}
