/*
 * Runs the tutorial name entry as a chain of three popups: input, confirm and result. Start builds
 * all three from _popupData and the content prefabs, then queues the atlases, and StartViewProcess
 * opens the input popup. Each close lands in OnPopupClose. It shows an API error popup for Error,
 * opens the popup named by _nextPopup, or changes to the tutorial view when nothing is queued,
 * then clears _nextPopup. The confirm popup's decide button sends the name to the server, and the
 * success or failure callback closes the confirm popup and queues the result or error path.
 */
using System.Collections;
using Cute;
using UnityEngine;

namespace Stage
{
	using static Cute.Toolbox;
	/// <summary>
	/// チュートリアル名前編集.
	/// </summary>
	public class TutorialNameEdit : ViewBase
	{
		//-------------------------------------------------------------
		// Inspector.

		// Popupプレハブのリスト.
		[SerializeField]
		private GameObject[] _prefabPopup = new GameObject[( int )ePopupBaseType.Max];

		// 編集Popupコンテンツのプレハブ.
		[SerializeField]
		GameObject _prefabMainPopup;

		// 確認Popupコンテンツのプレハブ.
		[SerializeField]
		GameObject _prefabConfirmPopup;

		// 結果Popupコンテンツのプレハブ.
		[SerializeField]
		GameObject _prefabResultPopup;

		//-------------------------------------------------------------
		// Private.
		private const int POPUP_BASE_TYPE_NUM = 4;
		/// <summary>
		/// Must equal the length of _popupData. Entries are matched by index to Main, Confirm and
		/// Result.
		/// </summary>
		private const int POPUP_NUM = 3;
		private const int POPUP_SORT_ORDER = 1010;
		private const int POPUP_DEPTH = 50;

		// create popup instance.
		private Popup[] _popup = new Popup[POPUP_NUM];

		// 各ポップアップに対応するタイプ.
		public enum ePopupType
		{
			/// <summary>
			/// Error and None are negative so they never index _popup. OnPopupClose checks both
			/// before using _nextPopup as an index.
			/// </summary>
			Error = -2,
			None = -1,
			Main,
			Confirm,
			Result,
			Max
		};

		// 開くポップアップの管理情報.
		private readonly PopupData[] _popupData = new PopupData[]
		{
			new PopupData( ePopupBaseType.TitleL, Popup.eButtonType.OK, 580, "OnClickMainDecideButton", null),
			new PopupData( ePopupBaseType.NoTitleS, Popup.eButtonType.YES_NO, 340, "OnClickConfirmCancelButton", "OnClickConfirmDecideButton"),
			new PopupData( ePopupBaseType.NoTitleS, Popup.eButtonType.OK, 340, "OnClickPopupButton", null),
		};

		// ポップアップのベースタイプ.
		public enum ePopupBaseType
		{
			/// <summary>
			/// These values index _prefabPopup, so TitleL (slot 0) and NoTitleS (slot 3) must be
			/// assigned in the inspector.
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
			/// Callback names are method names on this class that EventDelegate binds at runtime. A
			/// null name leaves that button without a handler.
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

		// 編集ポップアップ.
		private TutorialNameEditPopupMain _popupContentMain;

		// 確認ポップアップ.
		private TutorialNameEditPopupConfirm _popupContentConfirm;

		// エラー番号.
		private int _error = 0;

		// 次に出すポップアップ.
		private ePopupType _nextPopup = ePopupType.None;

		//-------------------------------------------------------------
		// unity methods.

		private void Awake()
		{
		}

		/// <summary>
		/// Unlike the loading work, the popups are built here at once, so StartViewProcess can open
		/// _popup[0] directly.
		/// </summary>
		private void Start()
		{
			// create the popups.
			for (int i = 0; i < POPUP_NUM; ++i)
			{
				GameObject obj = null;
				{
					obj = Instantiate(_prefabPopup[( int )_popupData[i]._baseType]);
					_popup[i] = obj.GetComponent<Popup>();
					_popup[i].transform.SetParent(gameObject.transform);
					_popup[i].transform.localScale = Vector3.one;
					_popup[i].height = _popupData[i]._height;
					_popup[i].buttonType = _popupData[i]._buttonType;
					_popup[i].SetSortOrder(POPUP_SORT_ORDER);
					_popup[i].SetDepth(POPUP_DEPTH);
					// Gives the popups the names Main, Confirm and Result.
					_popup[i].name = ((ePopupType)i).ToString();

					// Popupが閉じた時のコールバック.
					if (_popupData[i]._callbackFuncNameForButton1 != null)
					{
						EventDelegate callbackFuncForButton = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton1);
						_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, callbackFuncForButton);
					}
					if (_popupData[i]._callbackFuncNameForButton2 != null)
					{
						EventDelegate callbackFuncForButton = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton2);
						_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, callbackFuncForButton);
					}
					// Every popup shares one close handler, which routes on _nextPopup.
					_popup[i].SetCallbackFuncAfterClosingPopup(OnPopupClose);
				}
			}

			// 各ポップアップのコンテンツ生成.
			{
				// 編集Popup.
				GameObject mainContent = Instantiate(_prefabMainPopup);
				_popup[0].AddChild(mainContent);
				_popup[0].SetEnabledButton(Popup.eButtonIndex.FIRST, false);
				_popupContentMain = mainContent.GetComponent<TutorialNameEditPopupMain>();
				_popupContentMain.CallbackCharacterCheck = CallbackCharacterNum;
				_popupContentMain.rootPopup = _popup[0];
				// Enables the OK button at once, overriding the false set above. After that the
				// content's CallbackCharacterCheck switches it through this same method.
				CallbackCharacterNum(true);

				// 確認Popup.
				GameObject confirmContent = Instantiate(_prefabConfirmPopup);
				_popup[1].AddChild(confirmContent);
				_popupContentConfirm = confirmContent.GetComponent<TutorialNameEditPopupConfirm>();

				// 結果Popup.
				GameObject resultContent = Instantiate(_prefabResultPopup);
				_popup[2].AddChild(resultContent);
			}

			// ロードするリソース
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_commonnew.unity3d");
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource("atlas_tutorial.unity3d");

			// リソースロード
			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();

			// BGM.
			SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromName("bgm_commu_regular");
		}

		public override void FinishLoad()
		{
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas("Atlas/Tutorial/Tutorial", () =>
			{
				// サイズを取りたいだけだからここで初期化
				gameObject.SetActive(false);
				gameObject.SetActive(true);

				SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();
			});
		}

		public override void StartViewProcess()
		{
			// Opens the name input popup, the first step of the chain.
			_popup[0].Open();
		}

		//-------------------------------------------------------------
		// Server Connect.

		/// <summary>
		/// プロフィール登録.
		/// </summary>
		public IEnumerator StartConnect()
		{
			var task = new TutorialTask();
			// Sends the current input text. The request is only reached from the confirm popup's
			// second button.
			task.SetParameterForNameEdit(TutorialDefine.eTutorialServerStep.Edit_Name, _popupContentMain.GetInputText());
			yield return StartCoroutine(NetworkManager.Connect(task,
				CallbackOnSuccessLoad,
				null,
				CallbackOnFailLoad));
		}

		/// <summary>
		/// プロフィール登録成功時のコールバック.
		/// </summary>
		/// <param name="error">Error.</param>
		public void CallbackOnSuccessLoad(NetworkTask.ResultCode error)
		{
			LocalData.TutorialData data = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
			// Marks the tutorial step as StoryFinish in local data and saves it before showing the
			// result.
			data.step = TutorialDefine.eTutorialStep.StoryFinish;
			data.Save();

			_popup[1].Close();
			// Queues the result popup, which OnPopupClose opens when the confirm popup finishes
			// closing.
			_nextPopup = ePopupType.Result;
		}

		/// <summary>
		/// エラー発生
		/// </summary>
		/// <param name="error">Error.</param>
		public void CallbackOnFailLoad(int error)
		{
			_popup[1].Close();

			// Keeps the error code for OnPopupClose, which shows the API error popup instead of
			// the result.
			_nextPopup = ePopupType.Error;
			_error = error;
		}

		public override void PrepareEndView()
		{
			SingletonMonoBehaviour<SceneManager>.instance.EndView();
		}

		public override void FinishLoadFadeIn()
		{
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas( "Atlas/Tutorial/Tutorial" );
		}

		//-------------------------------------------------------------
		// Popup cllback.
		// ポップアップ作成時に指定したコールバックを実装する.
		//-------------------------------------------------------------

		public void OnClickMainDecideButton()
        {
			_popup[0].Close();

			// 文字が入力されているか確認.
			var str = _popupContentMain.GetInputText();
			// With an empty name the confirm popup shows a warning with only OK. OK is the first
			// button, bound to OnClickConfirmCancelButton, so it returns to the input popup.
			if (str.Length > 0)
			{
				_popupContentConfirm.SetText(_popupContentMain.GetInputText());

				// YESNO.
				_popup[1].buttonType = Popup.eButtonType.YES_NO;
			}
			else
			{
				// 入力されていない.
				_popupContentConfirm.SetWarning();

				// OK.
				_popup[1].buttonType = Popup.eButtonType.OK;
			}

			// Opens the confirm popup through OnPopupClose once the input popup has closed.
			_nextPopup = ePopupType.Confirm;
		}

		public void OnClickConfirmCancelButton()
		{
			_popup[1].Close();
			// Cancel queues the input popup again, so the player can edit the name.
			_nextPopup = ePopupType.Main;
		}

		public void OnClickConfirmDecideButton()
        {
            StartCoroutine(StartConnect());
        }

		public void OnClickPopupButton()
		{
			// _nextPopup is None here, so this close leaves for the tutorial view.
			_popup[2].Close();
		}

		private void OnPopupClose()
		{
			if( _nextPopup == ePopupType.Error)
			{
				FriendListPopupManager.OpenApiErrorResultPopup( _error, CallbackErrorPopupClose );
			}
			else if( _nextPopup != ePopupType.None)
			{
				// The enum value is the popup index, for example Confirm is 1.
				_popup[(int)_nextPopup].Open();
			}
			else
			{
				// Reached when nothing is queued, such as after the result popup's OK button.
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tutorial, false);
			}

			// Clears the queue so a later close without a new value falls through to the view
			// change.
			_nextPopup = ePopupType.None;
		}
		public void CallbackErrorPopupClose()
		{
			// After an API error the input popup reopens so the name can be sent again.
			_nextPopup = ePopupType.Main;
			OnPopupClose();
		}

		public void CallbackCharacterNum( bool flag )
		{
			_popup[0].SetEnabledButton( Popup.eButtonIndex.FIRST, flag );
		} 

		public override void OnPushOsBackKey()
		{
			// The back key adds nothing on the input popup and acts as cancel on the confirm
			// popup. The base handling runs in every case.
			if( _popup[0].IsActive() )
			{

			}
			else if( _popup[1].IsActive() )
			{
				OnClickConfirmCancelButton ();
			}

			base.OnPushOsBackKey();
		}
	}
}
