/*
 * Runs the entry screen shown before the tutorial. Once the shared load finishes, it builds a main
 * agreement popup and a quit-warning popup, then moves the player between them, an agreement web
 * page and the next view. Button handlers only record the target in _nextPopup and close the
 * current popup. OnPopupClose, called after either popup closes, opens that target, and Update
 * reopens the main popup once the web view is gone. Agreeing saves the tutorial step as
 * StoryOpening and switches to BootMain, while the OS back key, when the back-key flag allows it,
 * returns to Title from the main popup or acts as the warning's No.
 */
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// エントリー画面
	/// </summary>
	public class TutorialEntry : ViewBase
	{
		/// <summary>
		/// ポップアップの種類
		/// </summary>
		private struct PopupData
		{
			public ePopupBaseType _baseType;
			public Popup.eButtonType _buttonType;
			public int _height;
			/// <summary>
			/// Names of methods on this view, bound by name through EventDelegate, so renaming a
			/// handler unbinds its button; null leaves that button without a callback.
			/// </summary>
			public string _callbackFuncNameForButton1;
			public string _callbackFuncNameForButton2;

			public PopupData(ePopupBaseType baseType, Popup.eButtonType buttonType, int height, string callbackFuncNameForButton1, string callbackFuncNameForButton2)
			{
				_baseType = baseType;
				_buttonType = buttonType;
				_height = height;
				_callbackFuncNameForButton1 = callbackFuncNameForButton1;
				_callbackFuncNameForButton2 = callbackFuncNameForButton2;
			}
		}

		/// <summary>
		/// ポップアップのベースとなるタイプ
		/// </summary>
		public enum ePopupBaseType
		{
			/// <summary>
			/// Values 0 to 3 index _prefabPopup; None and Max are not used as indexes.
			/// </summary>
			None = -1,
			TitleL = 0,
			TitleS = 1,
			NoTitleL = 2,
			NoTitleS = 3,
			Max = 4,
		}

		/// <summary>
		/// ポップアップの種類
		/// </summary>
		public enum ePopupType
		{
			/// <summary>
			/// Main and Warning (0 and 1) index _popup and _popupData and name the popup objects;
			/// WebView and WebViewNext lie past Max and only mark the web-view stages in
			/// _nextPopup.
			/// </summary>
			None = -1,
			Main = 0,
			Warning = 1,
			Max = 2,
			WebView = 3,
			WebViewNext = 4,
		}

		private enum eStep
		{
			Start = 0,
			SignUp = 1,
			Omotenashi_1 = 2,
			Omotenashi_2 = 3,
			MasterData = 4,
			Max = 5,
		}

		private const int STEP_NUM = 5;
		private const int POPUP_BASE_TYPE_NUM = 4;
		/// <summary>
		/// Must match the length of _popupData, since FinishLoad reads one entry per popup.
		/// </summary>
		private const int POPUP_NUM = 2;
		private const int POPUP_SORT_ORDER = 1000;
		private const int POPUP_DEPTH = 50;
		/// <summary>
		/// Seconds after the agreement web view opens before the back key is enabled again.
		/// </summary>
		private const float WAIT_BACK_FLAG = 0.3f;

		[SerializeField]
		private UISprite _mask;
		[SerializeField]
		private UILabel _text;
		[SerializeField]
		private UISprite _gauge;
		[SerializeField]
		private GameObject _prefabEntryPopup;
		[SerializeField]
		private GameObject _prefabWarningPopup;

		/// <summary>
		/// Entry i describes popup i: entry 0 is the main popup, whose first button is Disagree and
		/// second Agree; entry 1 is the warning, whose buttons are No and Quit.
		/// </summary>
		private readonly PopupData[] _popupData = new PopupData[]
		{
			new PopupData(ePopupBaseType.TitleL, Popup.eButtonType.TUTORIAL_AGREE, 480, "OnClickDisagreeButton", "OnClickAgreeButton"),
			new PopupData(ePopupBaseType.TitleS, Popup.eButtonType.CANCEL_QUIT, 340, "OnClickWarningButton", "OnClickWarningQuitButton"),
		};

		[SerializeField]
		private GameObject[] _prefabPopup = new GameObject[POPUP_BASE_TYPE_NUM];
		private Popup[] _popup = new Popup[POPUP_NUM];
		/// <summary>
		/// Target to open once the current popup has closed; set by the button handlers and
		/// consumed by OnPopupClose and Update.
		/// </summary>
		private ePopupType _nextPopup = ePopupType.None;

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Awake()
		{
		}

		/// <summary>
		/// スタート.
		/// </summary>
		private void Start()
		{
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
			_gauge.gameObject.SetActive(false);
		}

		/// <summary>
		/// 起動処理の中で読み込みの終了を受け取る
		/// </summary>
		override public void FinishLoad()
		{
			// Everything below runs in the callback after the tutorial atlas has loaded;
			// FinishLoadFadeIn unloads the same atlas.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas("Atlas/Tutorial/Tutorial", () =>
			{
				// Turning the object off and on makes Unity run OnDisable and OnEnable again on it
				// and its children.
				gameObject.SetActive(false);
				gameObject.SetActive(true);

				// ポップアップの作成
				for (int i = 0; i < POPUP_NUM; i++)
				{
					// The prefab is chosen by the entry's base type: entry 0 (TitleL = 0) uses
					// _prefabPopup[0] and entry 1 (TitleS = 1) uses _prefabPopup[1].
					GameObject popupObject = Instantiate<GameObject>(_prefabPopup[(int)_popupData[i]._baseType]);
					_popup[i] = popupObject.GetComponent<Popup>();
					_popup[i].transform.SetParent(gameObject.transform);
					_popup[i].transform.localScale = Vector3.one;
					_popup[i].height = _popupData[i]._height;
					_popup[i].buttonType = _popupData[i]._buttonType;
					_popup[i].SetSortOrder(POPUP_SORT_ORDER);
					_popup[i].SetDepth(POPUP_DEPTH);
					// Named after its ePopupType, so the objects are called Main and Warning.
					_popup[i].name = ((ePopupType)i).ToString();

					// コールバック関数の設定
					if (_popupData[i]._callbackFuncNameForButton1 != null)
					{
						EventDelegate callback1 = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton1);
						_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callback1);
					}
					if (_popupData[i]._callbackFuncNameForButton2 != null)
					{
						EventDelegate callback2 = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton2);
						_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callback2);
					}

					// ポップアップを閉じた後のコールバック関数を設定
					_popup[i].SetCallbackFuncAfterClosingPopup(OnPopupClose);
				}

				// ポップアップ親クラスの作成
				GameObject entryObject = Instantiate<GameObject>(_prefabEntryPopup);
				// The entry content goes inside the main popup, and its rule button is bound to
				// OnClickRuleButton by name.
				_popup[0].AddChild(entryObject, 0f, 0f);
				TutorialEntryPopupMain entryPopup = entryObject.GetComponent<TutorialEntryPopupMain>();
				EventDelegate ruleCallback = new EventDelegate(this, "OnClickRuleButton");
				entryPopup.SetCallbackFunc(ruleCallback);

				GameObject warningObject = Instantiate<GameObject>(_prefabWarningPopup);
				_popup[1].AddChild(warningObject, 0f, 0f);
				// The back key is enabled again only after the warning popup finishes opening.
				_popup[1].SetCallbackFuncAfterOpningPopup(SetBackKeyValid);

				SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
				gameObject.SetActive(false);
				gameObject.SetActive(true);
				_mask.gameObject.SetActive(false);
			}, null, true);
		}

		/// <summary>
		/// 起動したときに呼ばれる
		/// </summary>
		override public void StartViewProcess()
		{
			// Only the main popup opens at first; the warning is reached only through Disagree.
			_popup[0].Open();
		}

		/// <summary>
		/// 更新.
		/// </summary>
		private void Update()
		{
			// Webが閉じた後にポップアップ表示を次へ進める
			if (_nextPopup == ePopupType.WebViewNext && !SingletonMonoBehaviour<SceneManager>.instance.IsActiveWebView())
			{
				// Runs once the web view opened in OnPopupClose is no longer active, returning the
				// player to the main popup.
				_popup[0].Open();
				_nextPopup = ePopupType.None;
			}
		}

		/// <summary>
		/// 終了する前に呼ばれる
		/// </summary>
		override public void PrepareEndView()
		{
			SingletonMonoBehaviour<SceneManager>.instance.EndView();
		}

		/// <summary>フェードイン後にUIアトラスを解放する</summary>
		override public void FinishLoadFadeIn()
		{
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Tutorial/Tutorial");
		}

		/// <summary>
		/// ルール説明ボタンが押された
		/// </summary>
		private void OnClickRuleButton()
		{
			// Clearing the back-key flag blocks the OS back key while popups change; it is set
			// again by the timer in OnPopupClose or when the warning finishes opening.
			_nextPopup = ePopupType.WebView;
			_popup[0].Close();
			_backKeyFlag = false;
		}

		/// <summary>
		/// 同意しない(仕組みを見る)ボタンが押された
		/// </summary>
		private void OnClickDisagreeButton()
		{
			_nextPopup = ePopupType.Warning;
			_popup[0].Close();
			_backKeyFlag = false;
		}

		/// <summary>
		/// 同意する(はじめる)ボタンが押された
		/// </summary>
		private void OnClickAgreeButton()
		{
			// Agreeing leaves this screen for BootMain, with the back key disabled and the local
			// mask shown.
			SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.BootMain, false);

			// ローカルデータにオープニング段階に進む(つまりはじめるを超えた)ことを保存する
			LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
			tutorialData.step = TutorialDefine.eTutorialStep.StoryOpening;
			tutorialData.Save();

			// マスク有効化
			_mask.gameObject.SetActive(true);
			_text.gameObject.SetActive(false);
			_backKeyFlag = false;
		}

		/// <summary>
		/// ワーニングフェーズの「本当にゲームを終了しますか？」のNOを押した時実行される
		/// </summary>
		private void OnClickWarningButton()
		{
			_nextPopup = ePopupType.Main;
			// Closing the warning lets OnPopupClose reopen the main popup.
			_popup[1].Close();
		}

		/// <summary>
		/// ワーニングフェーズの「本当にゲームを終了しますか？」のYESを押した時実行される
		/// </summary>
		private void OnClickWarningQuitButton()
		{
			Application.Quit();
		}

		/// <summary>
		/// ポップアップが閉じた後に呼ばれるコールバック関数
		/// </summary>
		private void OnPopupClose()
		{
			// _nextPopup is read here before it is reset, so each handler sets it before calling
			// Close.
			if (_nextPopup == ePopupType.WebView)
			{
				// ルール説明画面を開く
				SingletonMonoBehaviour<SceneManager>.instance.OpenWebView(
					StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.AGREEMENT),
					SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Help0015),
					550f, 80f, 130f, 20f, 20f, null, 0f, 0f);
				// The back key comes back WAIT_BACK_FLAG (0.3 s) after the web view opens.
				NGUISurpport.Timer(this, WAIT_BACK_FLAG, SetBackKeyValid);
			}
			else if (_nextPopup != ePopupType.None)
			{
				// Main opens _popup[0] and Warning opens _popup[1].
				_popup[(int)_nextPopup].Open();
			}

			if (_nextPopup == ePopupType.WebView)
			{
				// WebViewNext makes Update wait for the web view to close; any other target has
				// been used, so it resets to None.
				_nextPopup = ePopupType.WebViewNext;
			}
			else
			{
				_nextPopup = ePopupType.None;
			}
		}

		/// <summary>
		/// OSのバックキーが入力された際の処理
		/// </summary>
		override public void OnPushOsBackKey()
		{
			// Ignored while the flag is false, that is, during a popup change or while the web
			// view is opening.
			if (_backKeyFlag)
			{
				base.OnPushOsBackKey();
				if (_popup[0].IsActive())
				{
					// Back from the main popup leaves for the Title view.
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Title, false);
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
				}
				else if (_popup[1].IsActive())
				{
					// Back from the warning acts like pressing No, returning to the main popup.
					OnClickWarningButton();
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
				}
			}
		}

		/// <summary>
		/// バックキーを有効にする
		/// </summary>
		private void SetBackKeyValid()
		{
			_backKeyFlag = true;
		}
	}
}
