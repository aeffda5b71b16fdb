/*
 * Drives the tutorial step where the player picks one of three candidates as center. Start queues
 * bundles, voice cue sheets and a background, then starts loading and BGM. FinishLoad waits for
 * the tutorial atlas, then builds the single confirm popup from the inspector prefab table and
 * wires its buttons by method name. Prev/next buttons and horizontal drags move the plate, and the
 * decide button fills and opens the confirm popup. Its decide button sends the choice to the
 * server, saves it locally on success, and sets _isEnd so the following close switches to the
 * tutorial view.
 */
using System.Collections;
using Cute;
using UnityEngine;

namespace Stage
{
	using static Cute.Toolbox;
	/// <summary>
	/// チュートリアルIdol選択.
	/// </summary>
	public class TutorialIdolSelect : ViewBase
    {
		//-------------------------------------------------------------
		// Inspector.

		// Popupプレハブのリスト.
		[SerializeField]
		private GameObject[] _prefabPopup = new GameObject[(int)ePopupBaseType.Max];

		// 確認Popupコンテンツのプレハブ.
		[SerializeField]
		GameObject _prefabConfirmPopup;

		/// <summary>
		/// Holds the current selection. GetTargetType on it is the value sent to the server and
		/// saved locally, and values 1 to 3 each have a confirm text.
		/// </summary>
		[SerializeField]
		TutorialIdolPlate _idolPlate;

		//-------------------------------------------------------------
		// Private.
        private const int POPUP_BASE_TYPE_NUM = 4;
        /// <summary>
        /// Must match the length of _popupData. FinishLoad indexes both arrays and _popup with the
        /// same i, so a larger value runs past the single entry.
        /// </summary>
        private const int POPUP_NUM = 1;
		/// <summary>
		/// Applied to every popup FinishLoad creates, together with POPUP_DEPTH.
		/// </summary>
		private const int POPUP_SORT_ORDER = 11000;
		private const int POPUP_DEPTH = 50;

		// create popup instance.
		private Popup[] _popup = new Popup[POPUP_NUM];

		// 各ポップアップに対応するタイプ.
		public enum ePopupType
		{
			/// <summary>
			/// None sits below zero so that Confirm maps to slot 0 of _popup; ToString of that
			/// value also becomes the popup's GameObject name.
			/// </summary>
			None = -1,
			Confirm,
			Max
		};

		// 開くポップアップの管理情報.
		private readonly PopupData[] _popupData = new PopupData[]
		{
			new PopupData( ePopupBaseType.TitleS, Popup.eButtonType.OK_CANCEL, 340, "OnClickPopupCancelButton", "OnClickPopupDecideButton"),
		};

		// ポップアップのベースタイプ.
		public enum ePopupBaseType
		{
			/// <summary>
			/// These values index _prefabPopup, so the inspector array must follow this order. Max,
			/// which is 4, sizes that array.
			/// </summary>
			None = -1,
			TitleL,
			TitleS,
			NoTitleL,
			NoTitleS,
			Max
		};

		// ポップアップ情報構造体.
		private struct PopupData
		{
			//! ベースタイプ.
			public ePopupBaseType _baseType;

			//! ボタンタイプ.
			public Popup.eButtonType _buttonType;

			//! 高さ.
			public int _height;

			//! ボタンコールバック用.
			public string _callbackFuncNameForButton1;
			public string _callbackFuncNameForButton2;

			/// <summary>
			/// The callback names are method names on this class that EventDelegate binds at
			/// runtime, so renaming a handler breaks its button silently. A null name leaves that
			/// button without a handler.
			/// </summary>
			public PopupData(ePopupBaseType baseType, Popup.eButtonType buttonType, int height,
						string callbackFuncNameForButton1, string callbackFuncNameForButton2)
			{
				_baseType = baseType;
				_buttonType = buttonType;
				_height = height;
				_callbackFuncNameForButton1 = callbackFuncNameForButton1;
				_callbackFuncNameForButton2 = callbackFuncNameForButton2;
			}
		};

		// ドラッグ距離.
		private Vector2 _dragDist = Vector2.zero;

        // コメント移動用フラグ.
        private bool _isMoved = false;

		// 確認ポップアップ.
		private TutorialIdolSelectPopup _popupContentConfirm;

		// アクティブフラグ.
		private bool _isActive = true;

		// 終了フラグ.
		private bool _isEnd = false;

		//-------------------------------------------------------------
		// unity methods.

		private void Awake()
		{
		}

		/// <summary>
		/// Only queues and starts loading. The popups, plate and content are built later in
		/// FinishLoad, so the click and drag handlers below assume that has run.
		/// </summary>
		private void Start()
		{
			// ロードするリソース
			var manager = SingletonMonoBehaviour<SceneManager>.instance;

			manager.AddLoadResource("atlas_tutorial.unity3d");
			manager.AddLoadResource("anime_fl_mys_slideeff_00.unity3d");
			manager.AddLoadResource("anime_fl_mys_slideeff_01.unity3d");
			manager.AddLoadResource("anime_fl_mys_slideeff_02.unity3d");
			manager.AddLoadResource("anime_fl_mys_voice_00.unity3d");
			manager.AddLoadResource("chara_101_01_base.unity3d");
			manager.AddLoadResource("chara_167_01_base.unity3d");
			manager.AddLoadResource("chara_234_01_base.unity3d");

			manager.AddLoadSound("v/card_100001.acb");
			manager.AddLoadSound("v/card_200001.acb");
			manager.AddLoadSound("v/card_300001.acb");

			// 他キャラSEロード.
			manager.AddLoadSound("v/chara_101.acb");
			manager.AddLoadSound("v/chara_167.acb");
			manager.AddLoadSound("v/chara_234.acb");

			// Bg.
			manager.AddLoadResource(string.Format("bg_{0:D4}.unity3d", 1002));

			// リソースロード
			manager.StartLoad();

			// BGM開始.
			var audioManager = SingletonMonoBehaviour<AudioManager>.instance;
			// FinishLoad may replace this with the tutorial story track, unless the story
			// animation track is already playing then.
			audioManager.PlayBgmFromName("bgm_commu_regular");

			// サウンド.
			audioManager.AddCommonDlSeCueSheet();
		}

		public override void FinishLoad()
        {
			// Everything in the callback waits for this atlas. FinishLoadFadeIn unloads the same
			// path, so the two strings must match.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas("Atlas/Tutorial/Tutorial", () =>
			{
				// サイズを取りたいだけだからここで初期化
				gameObject.SetActive(false);
				// Turning the object off and on again reruns Unity's disable and enable handling
				// for it and its children before sizes are read.
				gameObject.SetActive(true);

	            SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();

				// create the popups.
				for (int i = 0; i < POPUP_NUM; ++i)
				{
					GameObject obj = null;
					{
						// The base type picks the prefab. Confirm uses TitleS, so _prefabPopup[1]
						// must be assigned in the inspector.
						obj = Instantiate(_prefabPopup[( int )_popupData[i]._baseType]);
						_popup[i] = obj.GetComponent<Popup>();
						_popup[i].transform.SetParent(gameObject.transform);
						_popup[i].transform.localScale = Vector3.one;
						_popup[i].height = _popupData[i]._height;
						_popup[i].buttonType = _popupData[i]._buttonType;
						_popup[i].SetSortOrder(POPUP_SORT_ORDER);
						_popup[i].SetDepth(POPUP_DEPTH);
						_popup[i].name = ((ePopupType)i).ToString();

						// Popupが閉じた時のコールバック.
						if (_popupData[i]._callbackFuncNameForButton1 != null)
						{
							// Per _popupData, button 1 runs the cancel handler and button 2 runs
							// the decide handler.
							EventDelegate callbackFuncForButton = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton1);
							_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callbackFuncForButton);
						}
						if (_popupData[i]._callbackFuncNameForButton2 != null)
						{
							EventDelegate callbackFuncForButton = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton2);
							_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callbackFuncForButton);
						}
						// Every close, whether from cancel, the back key or a successful request,
						// goes through OnPopupClose. That handler only leaves the view when _isEnd
						// is set.
						_popup[i].SetCallbackFuncAfterClosingPopup(OnPopupClose);
					}
				}

				_idolPlate.Initialize();

				SingletonMonoBehaviour<SceneManager>.instance.SetBgId(StageSceneDefine.eBgId.Office);

				//ポップアップコンテンツ生成.
				GameObject confirmContent = Instantiate(_prefabConfirmPopup);
				// _popup[0] is the confirm popup. Its content component is what
				// OnClickDecideButton writes into.
				_popup[0].AddChild(confirmContent);
				_popupContentConfirm = confirmContent.GetComponent<TutorialIdolSelectPopup>();

				// 初回の描画サイズがおかしくなる場合が在るのでローディングの最後で非表示から表示に切り替え
				gameObject.SetActive(false);
				gameObject.SetActive(true);
				// インゲームタイトル設定.
				SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle("センターアイドル選択");
				SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplainWhite("3人の中から1人選んでください");

				// Switches to the tutorial story BGM unless the story animation BGM is current.
				if( SingletonMonoBehaviour<AudioManager>.instance.bgmId != SoundDefine.eBgmId.Story_Anim )
				{
					SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromId( SoundDefine.eBgmId.Tutorial_Story );
				}
			});
        }

		public override void StartViewProcess()
        {
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();
        }

		public override void FinishLoadFadeIn()
		{
			// Releases the atlas loaded in FinishLoad once the fade-in is finished.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas( "Atlas/Tutorial/Tutorial" );
		}
  
		//-------------------------------------------------------------
		// onclick and drag.

		public void OnClickPrevButton()
		{
			_idolPlate.Prev();
		}

		public void OnClickNextButton()
		{
			_idolPlate.Next();
		}

		// 決定ボタンを押したら.
		public void OnClickDecideButton()
        {
			var type = _idolPlate.GetTargetType();
			// Only types 1 to 3 set a text. Any other value leaves the previous text in place, and
			// the popup still opens.
			if (type == 1) _popupContentConfirm.SetText("[D33D98]島村卯月[-]をセンターにしますか？");
			else if (type == 2) _popupContentConfirm.SetText("[D33D98]渋谷凛[-]をセンターにしますか？");
			else if (type == 3) _popupContentConfirm.SetText("[D33D98]本田未央[-]をセンターにしますか？");
			_popup[0].Open();
		}

		// 左側を押したらコメント移動.
		private void OnClick()
		{
			// Only touch 0 at or left of 45% of the screen width steps the comment back. For
			// example, on a 1000 px screen x = 450 counts and x = 451 does not.
			if (SingletonMonoBehaviour<TouchManager>.instance.GetTouchPos(0).x <= Screen.width * 0.45f)
			{
				_idolPlate.ChangeComment(-1);
			}
		}

		// ドラッグスタート.
		private void OnDragStart()
		{
			// Resets the accumulated distance and the one-step lock, so each drag can move the
			// plate once.
			_dragDist = Vector2.zero;
            _isMoved = false;
		}

		// ドラッグ中.
		private void OnDrag(Vector2 delta)
		{
            if (!_isMoved)
            {
                // Sums horizontal deltas until they reach ±50, then steps once. For example, -30
                // then -25 gives -55 and calls Prev, and further movement is ignored until the
                // next OnDragStart.
                _dragDist.x += delta.x;

                if (_dragDist.x <= -50f)
                {
                    _idolPlate.Prev();
                    _isMoved = true;
                }
                else if (_dragDist.x >= 50f)
                {
                    _idolPlate.Next();
                    _isMoved = true;
                }
            }
        }

		// ドラッグ終了.
		private void OnDragEnd()
		{
		}

		//-------------------------------------------------------------
		// Server Connect.

		/// <summary>
		/// センター選択リクエスト.
		/// </summary>
		public IEnumerator StartConnect()
		{
			// Guards against a second request from repeated decide taps. The flag is cleared
			// before the request is built.
			if (_isActive)
			{
				_isActive = false;
				var task = new TutorialTask();
				int type = _idolPlate.GetTargetType();
				task.SetParameterForIdolSelect(TutorialDefine.eTutorialServerStep.Select_Card, type);
				// Only a success callback is passed to Connect.
				yield return StartCoroutine(NetworkManager.Connect(task,
					CallbackOnSuccessLoad));
			}
		}

		/// <summary>
		/// センター選択成功時のコールバック.
		/// チュートリアル演出へ遷移.
		/// </summary>
		/// <param name="error">Error.</param>
		public void CallbackOnSuccessLoad(NetworkTask.ResultCode error)
		{
			int type = _idolPlate.GetTargetType();

			// Stores the StoryIdol step and the chosen type in local tutorial data and saves it
			// before the popup closes.
			var data = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
			data.step = TutorialDefine.eTutorialStep.StoryIdol;
			data.type = type;
			data.Save();

			_popup[0].Close();
			// Lets OnPopupClose change to the tutorial view and play the title bar out animation.
			_isEnd = true;
		}

		//-------------------------------------------------------------
		// Popup cllback.
		// ポップアップ作成時に指定したコールバックを実装する.
		//-------------------------------------------------------------

		private void OnClickPopupCancelButton()
		{
			// A plain close: _isEnd is still false, so OnPopupClose does nothing more.
			_popup[0].Close();
		}

		private void OnClickPopupDecideButton()
		{
			StartCoroutine(StartConnect());
		}

		/// <summary>
		/// ポップアップが閉じた時のコールバック.
		/// </summary>
		private void OnPopupClose()
		{
			if( _isEnd )
			{
				// Reached only after a successful selection. Cancel and back-key closes leave the
				// view in place.
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tutorial, false);
				SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
			}
		}

		/// <summary>
		/// Android用のキャンセルボタンが押された.
		/// </summary>
		public override void OnPushOsBackKey()
		{
			// Closes the first active popup, plays the cancel sound and stops there. When no popup
			// is active the key has no effect.
			for (int i = _popup.Length, index = 0; index < i; ++index)
			{
				if (_popup[index].IsActive())
				{
					_popup[index].Close();
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
					break;
				}
			}
		}
	}
}
