/*
 * Runs the menu top screen. Start queues two atlas bundles, sets the sign-in label, fills a wrap
 * scroll list with preplaced button objects, and picks one of two button layouts from a name-card
 * flag before StartLoad. FinishLoad then loads the menu atlas and, in its callback, builds four
 * popups from the _popupData table, indexed by ePopupType. It binds their buttons to this class's
 * methods by name. OnButtonPressed routes clicks by object name to view changes, a web view,
 * settings, the data-migration popups or the sound management popup. That sound flow shares
 * _enablePopupClose and _isSoundManageFinish across its callbacks to block closing while work runs
 * and to show a completion message afterwards.
 */
using UnityEngine;
using Cute;

namespace Stage
{
	/// <summary>
	/// メニュートップのビュー処理クラス
	/// </summary>
	public class MenuTop : ViewBaseWithPopupManage
	{
		#region 定数

		/// <summary>ポップアップの種類数</summary>
		private const int POPUP_BASE_TYPE_NUM = 4;

		/// <summary>ポップアップの数</summary>
		private const int POPUP_NUM = 4;

		/// <summary>実績アイコンのスプライト名</summary>
		private const string ICON_PATH_IOS = "icon_button_075";
		/// <summary>
		/// Start assigns this sprite name to the achievement icon and then calls MakePixelPerfect
		/// on it.
		/// </summary>
		private const string ICON_PATH_ANDROID = "icon_button_076";

		/// <summary>ボタン数</summary>
		private const int BUTTON_NUM = 8;

		/// <summary>ポップアップの高さ [データ引き継ぎ前の確認ポップアップ]</summary>
		private const int POPUP_HEIGHT_DATA_CONFIRM = 580;

		/// <summary>ポップアップの高さ [データ引き継ぎ完了ポップアップ]</summary>
		private const int POPUP_HEIGHT_DATA_FINISH = 280;

		/// <summary>ポップアップの高さ [データ引き継ぎ完了ポップアップ(ブラウザ)]</summary>
		private const int POPUP_HEIGHT_DATA_FINISHED = 320;

		/// <summary>ポップアップの高さ [楽曲管理ポップアップ]</summary>
		private const int POPUP_HEIGHT_SOUND_DELETE = 580;

		/// <summary>データ引き継ぎポップアップ　高さ</summary>
		private const float DATA_HEIGHT = 550.0f;
		/// <summary>データ引き継ぎポップアップ　マージン上部</summary>
		private const float DATA_MARGIN_TOP = 80.0f;
		/// <summary>データ引き継ぎポップアップ　マージン下部</summary>
		private const float DATA_MARGIN_BOTTOM = 130.0f;
		/// <summary>データ引き継ぎポップアップ　マージン左右</summary>
		private const float DATA_MARGIN_LEFT = 20.0f;
		/// <summary>データ引き継ぎポップアップ　マージン左右</summary>
		private const float DATA_MARGIN_RIGHT = 20.0f;

		/// <summary>ポップアップのソートオーダー</summary>
		private const int POPUP_SORT_ORDER = 10500;

		/// <summary>シンプルポップアップのソートオーダー</summary>
		private const int SIMPLE_POPUP_SORT_ORDER = 13000;
		/// <summary>シンプルポップアップのDepth</summary>
		private const int SIMPLE_POPUP_DEPTH = 1300;

		/// <summary>静的文言の種類 [ログイン]</summary>
		private const StaticText.TextId STATIC_TEXT_SIGN_IN = StaticText.TextId.Menu0016;

		/// <summary>静的文言の種類 [ログアウト]</summary>
		private const StaticText.TextId STATIC_TEXT_SIGN_OUT = StaticText.TextId.Menu0017;

		/// <summary>静的文言の種類 [楽曲管理のタイトル]</summary>
		private const StaticText.TextId STATIC_TEXT_SOUND_DELETE_TITLE = StaticText.TextId.Menu0026;

		/// <summary>静的文言の種類 [楽曲管理の説明文]</summary>
		private const StaticText.TextId STATIC_TEXT_SOUND_DELETE_EXPLAIN = StaticText.TextId.Menu0027;

		/// <summary>静的文言の種類 [楽曲管理ダウンロードタイトル]</summary>
		private const StaticText.TextId STATIC_TEXT_SOUND_DOWNLOAD_TITLE = StaticText.TextId.Menu0036;

		/// <summary>静的文言の種類 [楽曲管理ダウンロード説明文]</summary>
		private const StaticText.TextId STATIC_TEXT_SOUND_DOWNLOAD_EXPLAIN = StaticText.TextId.Menu0037;

		/// <summary>静的文言の種類 [楽曲管理すべて選択]</summary>
		private const StaticText.TextId STATIC_TEXT_SOUND_MANAGE_ALL_SELECT = StaticText.TextId.Menu0023;

		/// <summary>静的文言の種類 [楽曲管理すべてリセット]</summary>
		private const StaticText.TextId STATIC_TEXT_SOUND_MANAGE_ALL_RESET = StaticText.TextId.Menu0038;

        /// <summary>スクロールリストの行数</summary>
        private const int BUTTON_LINE_NUM = 6;

		#endregion // 定数


		#region 変数

		#region エディタ設定

		/// <summary>[エディタ設定] ポップアップ（現在はデータ引き継ぎポップアップのみ使用 ※実績ポップアップは公式ポップアップに移行）</summary>
		[SerializeField]
		private GameObject[] _prefabPopup = new GameObject[POPUP_NUM];

		/// <summary>[エディタ設定] 　データ引き継ぎ　[引き継ぎ前の確認ポップアップ]</summary>
		[SerializeField]
		private GameObject _prefabData = null;

		/// <summary>[エディタ設定] [引き継ぎ完了ポップアップ]</summary>
		[SerializeField]
		private GameObject _prefabDataFinish = null;

		/// <summary>[エディタ設定] [引き継ぎ完了ポップアップ]</summary>
		[SerializeField]
		private GameObject _prefabDataFinished = null;

		/// <summary>
		/// Content prefab for sound management; instantiated once, on the first ButtonSoundDelete
		/// press, and parented into _popup[3].
		/// </summary>
		[SerializeField]
		private GameObject _prefabSoundDeletePopup = null;

		/// <summary>
		/// Gets its sprite in Start, then MakePixelPerfect resizes the widget to that sprite.
		/// </summary>
		[SerializeField]
		private UISprite _achievementIcon = null;

		/// <summary>
		/// Activated in Start and placed at GOOGLE_SIGN_POS_BEFORE or GOOGLE_SIGN_POS_AFTER,
		/// depending on which button layout the name-card flag selects.
		/// </summary>
		[SerializeField]
		private GameObject _googleSignInButton = null;

		/// <summary>
		/// Shows the sign-in text when LocalData reports no SNS login and the sign-out text
		/// otherwise. It is refreshed in Start, StartViewProcess and every sign-in, sign-out or
		/// achievements callback.
		/// </summary>
		[SerializeField]
		private UILabel _googleSignInButtonText = null;

		/// <summary>
		/// Optional: Start checks it for null before building a list of BUTTON_LINE_NUM rows with
		/// InitPlate and SetPlateData.
		/// </summary>
		[SerializeField]
		private WrapScrollManager _wrapScrollManager = null;

		#endregion // エディタ設定

		/// <summary>ポップアップデータ [ポップアップの種類順]</summary>
		private readonly PopupData[] _popupData = new PopupData[]
		{
			// ※　PopupDataはenum ePopupTypeの順番に合わせておく

			/// データ引き継ぎ前の確認
			new PopupData(ePopupBaseType.TitleL,
				Popup.eButtonType.CLOSE_NEXT,
				POPUP_HEIGHT_DATA_CONFIRM,
				"OnClickDataConfirmCancelButton",
				"OnClickDataConfirmDecideButton"
			),

			/// データ引き継ぎ完了
			new PopupData(ePopupBaseType.TitleS,
				Popup.eButtonType.OK,
				POPUP_HEIGHT_DATA_FINISH,
				"OnClickDataFinishCloseButton",
				null
			),

			/// データ引き継ぎ完了(ブラウザ)
			new PopupData(ePopupBaseType.NoTitleS,
				Popup.eButtonType.CLOSE_BNIDSITE,
				POPUP_HEIGHT_DATA_FINISHED,
				"OnClickDataFinishedCloseButton",
				"OnClickDataFinishedLANDALINSite"
			),

			new PopupData(ePopupBaseType.TitleL,
				Popup.eButtonType.CANCEL_SELECT_DELETE,
				POPUP_HEIGHT_SOUND_DELETE,
				"PushCancelButton",
				"PushAllSelectButton"
			),

		};
		/// <summary>[エディタ設定] ボタン</summary>
		[SerializeField]
		private UnityEngine.GameObject[] _buttonObjs = new UnityEngine.GameObject[BUTTON_NUM];

		#endregion // 変数

		/// <summary>
		/// Indexed by ePopupType. Entries stay null until the atlas callback in FinishLoad fills
		/// them, so back-key and button handling that reads them assumes that callback has run.
		/// </summary>
		private Popup[] _popup = new Popup[POPUP_NUM];

		/// <summary>表示するポップアップの種類</summary>
		private ePopupType _nextPopup = ePopupType.None;

		/// <summary>データ引き継ぎ確認ポップアップ</summary>
		private TitlePopupData _popupContentData = null;

		/// <summary>データ引き継ぎ確認ポップアップの表示ページ</summary>
		private int _dataConfirmPageNo = 0;

		/// <summary>
		/// Popup 3 is activated at x = 5000 while its content loads. FinishJacketLoad then moves it
		/// to the origin and opens it.
		/// </summary>
		private readonly Vector3 POPUP_SOUND_DELETE_POSITION = new Vector3(5000.0f, 0.0f, 0.0f);
		/// <summary>
		/// Cached in Start and used for every static text lookup afterwards.
		/// </summary>
		private MasterDataManager _masterDataManager = null;
		/// <summary>
		/// Created lazily on the first sound management press. Later presses reuse it through Reset
		/// and LoadData.
		/// </summary>
		private MenuSoundDeletePopup _menuSoundDelete = null;
		/// <summary>
		/// When false, PushCancelButton, PushOKButton and OnPushOsBackKey return at once. It is
		/// false while jackets load and while a delete or download runs. FinishJacketLoad,
		/// FinishDelete, FinishDownload, FinishManagement and FinishClose set it true again.
		/// </summary>
		private bool _enablePopupClose = true;

		/// <summary>
		/// Set true only by FinishDelete or FinishDownload, just before popup 3 closes, so that
		/// FinishManagement shows the completion message. A cancel clears it, so closing without
		/// work shows nothing.
		/// </summary>
		private bool _isSoundManageFinish = false;

		/// <summary>
		/// SetPlateData uses each plate index directly as an index into this array, so every index
		/// the scroll list hands out must exist here.
		/// </summary>
		[SerializeField]
		private UnityEngine.GameObject[] _buttonObjects;
		/// <summary>
		/// Receives the Menu0032 text in FinishLoad.
		/// </summary>
		[SerializeField]
		private UILabel _soundDataLabel;
		/// <summary>
		/// Sign-in button position for the layout used when NameCardDefine.VER_250_ENABLE is false.
		/// </summary>
		private readonly Vector3 GOOGLE_SIGN_POS_BEFORE = Vector3.zero;

		/// <summary>
		/// Position for the layout used when the flag is true: 280 units to the right of the other
		/// one.
		/// </summary>
		private readonly Vector3 GOOGLE_SIGN_POS_AFTER = new Vector3(280f, 0f, 0f);


		/// <summary>[Start処理]</summary>
		private void Start()
		{
			this.Init();

			// マスターデータの取得
			_masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			
			// リソース読み込みの追加
			SceneManager sceneMgr = SingletonMonoBehaviour<SceneManager>.instance;
			// Only queued here; sceneMgr.StartLoad at the end of Start begins loading what was
			// added.
			sceneMgr.AddLoadResource("atlas_commonnew.unity3d");
			sceneMgr.AddLoadResource("atlas_menu.unity3d");

			_achievementIcon.spriteName = ICON_PATH_ANDROID;
			_googleSignInButton.SetActive(true);

			// 導入部の文言を更新
			if (!LocalData.instance.userSnsData.isSnsAccountLogin)
			{
				// Same label rule as StartViewProcess, so the text is correct before the view
				// starts.
				_googleSignInButtonText.text = _masterDataManager.GetStaticText(STATIC_TEXT_SIGN_IN);
			}
			else
			{
				_googleSignInButtonText.text = _masterDataManager.GetStaticText(STATIC_TEXT_SIGN_OUT);
			}

			// 実績アイコンのピクセルパーフェクト処理
			_achievementIcon.MakePixelPerfect();

			if (_wrapScrollManager != null)
			{
				// InitPlate leaves each plate unchanged; SetPlateData moves the matching preplaced
				// button into the plate.
				_wrapScrollManager.CreateList(BUTTON_LINE_NUM, InitPlate, SetPlateData);
				_wrapScrollManager.ResetPlatePosition();
			}

			TempData tempData = SingletonMonoBehaviour<TempData>.instance;
			tempData.nameCardTempData.CheckEnableV250();

			// _buttonObjs follows eButtonType order, with Before variants at even indices and
			// After variants at odd ones. The flag shows one member of each of the four pairs and
			// hides the other.
			if (NameCardDefine.VER_250_ENABLE)
			{
				_buttonObjs[0].SetActive(false);
				_buttonObjs[2].SetActive(false);
				_buttonObjs[4].SetActive(false);
				_buttonObjs[6].SetActive(false);

				_buttonObjs[1].SetActive(true);
				_buttonObjs[3].SetActive(true);
				_buttonObjs[5].SetActive(true);
				_buttonObjs[7].SetActive(true);
				// Shifts the sign-in button right by 280 on x to fit the After layout; the else
				// branch puts it back at zero.
				_googleSignInButton.transform.localPosition = this.GOOGLE_SIGN_POS_AFTER;
			}
			else
			{
				_buttonObjs[0].SetActive(true);
				_buttonObjs[2].SetActive(true);
				_buttonObjs[4].SetActive(true);
				_buttonObjs[6].SetActive(true);

				_buttonObjs[1].SetActive(false);
				_buttonObjs[3].SetActive(false);
				_buttonObjs[5].SetActive(false);
				_buttonObjs[7].SetActive(false);

				_googleSignInButton.transform.localPosition = this.GOOGLE_SIGN_POS_BEFORE;
			}

			// シーンマネージャーにロード完了を通知
			sceneMgr.StartLoad();
		}

		/// <summary>
		/// Passed to CreateList as the per-plate initialiser; plates need no setup because
		/// SetPlateData supplies their content.
		/// </summary>
		private void InitPlate(GameObject game_object)
		{

		}

		/// <summary>
		/// Reparents the button for this index into the plate and centres it. For example, the
		/// plate given index 2 receives _buttonObjects[2] at local position (0, 0, 0).
		/// </summary>
		private void SetPlateData(GameObject game_object, int index)
		{
			_buttonObjects[index].SetActive(true);
			_buttonObjects[index].transform.SetParent(game_object.transform);
			_buttonObjects[index].transform.localPosition = Vector3.zero;
		}

		/// <summary>[フォーカスが変化したとき]</summary>
		private void OnApplicationFocus(bool focusStatus)
		{
			// Only regaining focus sets the flag; losing focus leaves it as it was.
			if (focusStatus == true)
			{
				Certification.CheckUrlScheme = true;
			}
		}

		/// <summary>[リソース読み込み完了]</summary>
		public override void FinishLoad()
		{
			UIAtlasManager atlasMgr = SingletonMonoBehaviour<UIAtlasManager>.instance;
			// Everything that needs the menu atlas runs in this callback. The label assignment
			// after the call sits outside it.
			atlasMgr.LoadUIAtlas("Atlas/Menu/Menu", 
				() =>
				{
					// [UI非常時用処理]
					base.gameObject.SetActive(false);
					// Turning the object off and on again fires Unity's OnDisable and OnEnable on
					// it and its children.
					base.gameObject.SetActive(true);

					// ヘッダー・フッターを使用しているので、呼び出す
					base.FinishLoad();

					// ポップアップの生成・初期化
					for (int popupNo = 0; popupNo < POPUP_NUM; ++popupNo)
					{
						// ポップアップデータの取得
						// ※ポップアップのプレハブはデータ本体の種類ごとに複数あるため、それを利用する
						GameObject popupObj = null;
						// The prefab is picked by the entry's base type value, not by popup
						// number. Popup 2 has NoTitleS, which is 3, so it uses _prefabPopup[3];
						// each base type used needs an inspector entry at that index.
						popupObj = GameObject.Instantiate(_prefabPopup[(int)_popupData[popupNo]._baseType]);
						_popup[popupNo] = popupObj.GetComponent<Popup>();
						_popup[popupNo].transform.parent = base.gameObject.transform;
						_popup[popupNo].transform.localScale = Vector3.one;			// UI調整時に1.0になってなかったパターンを確認してるため、念のため再度1.0に
						// Height comes from the table; for example, the data-confirm popup gets
						// POPUP_HEIGHT_DATA_CONFIRM, which is 580.
						_popup[popupNo].height = _popupData[popupNo]._height;
						_popup[popupNo].buttonType = _popupData[popupNo]._buttonType;
						// All four popups share 10500. The simple confirm and result popups in the
						// sound flow use 13000 so that they draw above them.
						_popup[popupNo].SetSortOrder(POPUP_SORT_ORDER);

						// ボタン押下時のコールバック設定
						if(_popupData[popupNo]._callbackFuncNameForButton1 != null)
						{
							// The string must match a method name on this class exactly, so
							// renaming a handler such as PushCancelButton also means editing
							// _popupData. A null name, as on the second button of DataFinish,
							// leaves that button unbound.
							EventDelegate eventDel1 = new EventDelegate(this, _popupData[popupNo]._callbackFuncNameForButton1);
							_popup[popupNo].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, eventDel1);
						}
						if(_popupData[popupNo]._callbackFuncNameForButton2 != null)
						{
							EventDelegate eventDel2 = new EventDelegate(this, _popupData[popupNo]._callbackFuncNameForButton2);
							_popup[popupNo].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, eventDel2);
						}

						// OnPopupClose opens any popup queued in _nextPopup once the current one
						// has closed.
						_popup[popupNo].SetCallbackFuncAfterClosingPopup(OnPopupClose);
					}

					// データ引き継ぎ確認ポップアップの生成
					{
						GameObject dataConfirmContentObj = GameObject.Instantiate(_prefabData);
						// Only the confirm content keeps a component reference, because its pages
						// are switched through SetPage.
						_popup[0].AddChild(dataConfirmContentObj, 0, 0);
						_popupContentData = dataConfirmContentObj.GetComponent<TitlePopupData>();
					}

					// データ引き継ぎ完了ポップアップの生成
					{
						GameObject dataFinishContentObj = GameObject.Instantiate(_prefabDataFinish);
						// The finish contents have no page logic, so no reference to them is kept.
						_popup[1].AddChild(dataFinishContentObj, 0, 0);

						GameObject finishedContentObj = GameObject.Instantiate(_prefabDataFinished);
						_popup[2].AddChild(finishedContentObj, 0, 0);
					}

					// The sound popup's table entry binds only its first two buttons; the third
					// button, which executes the action, is bound here.
					EventDelegate eventDel = new EventDelegate(this, "PushOKButton");
					_popup[3].SetCallbackFuncForButton(Popup.eButtonIndex.THIRD, eventDel);

					// Popup 3 gets FinishManagement as its after-close callback here, after the
					// loop has given it OnPopupClose.
					_popup[3].SetCallbackFuncAfterClosingPopup(FinishManagement);
					// Every opening starts with the action button disabled; selections enable it
					// through callbackPushCheckButton.
					_popup[3].SetCallbackFuncAfterOpningPopup(() =>
					{
						_popup[(int)ePopupType.SoundDelete].SetEnabledButton(Popup.eButtonIndex.THIRD, false);
					});
				});

			// Runs right after the atlas load is requested, not inside its callback.
			_soundDataLabel.text = _masterDataManager.GetStaticText(StaticText.TextId.Menu0032);
        }

		/// <summary>[リソース読み込み完了　＆　フェードイン終了]</summary>
		public override void FinishLoadFadeIn()
		{
			// メニュー用アトラスを解放
			UIAtlasManager atlasMgr = SingletonMonoBehaviour<UIAtlasManager>.instance;
			// The menu atlas loaded in FinishLoad is released once fade-in has finished.
			atlasMgr.UnLoadUIAtlas("Atlas/Menu/Menu");
			
			// 続きの処理
			base.FinishLoadFadeIn();
		}

		/// <summary>[ビュー処理開始]</summary>
		public override void StartViewProcess()
		{
            SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();
			base.StartViewProcess();

			// 導入部の文言を更新
			if (!LocalData.instance.userSnsData.isSnsAccountLogin)
			{
				_googleSignInButtonText.text = _masterDataManager.GetStaticText(STATIC_TEXT_SIGN_IN);
			}
			else
			{
				_googleSignInButtonText.text = _masterDataManager.GetStaticText(STATIC_TEXT_SIGN_OUT);
			}
		}

		/// <summary>
		/// Mirrors StartViewProcess: the header's out animation starts before the base end
		/// processing.
		/// </summary>
		public override void PrepareEndView()
		{
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();
			base.PrepareEndView();
		}

		/// <summary>[ボタン押下]</summary>
		public void OnButtonPressed(UnityEngine.Object button)
		{

			// Matches on the clicked object's name, so scene object names must equal these strings
			// exactly; any other name does nothing.
			switch(button.name)
			{
			case "ButtonShop":
				// ショップ
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Shop_Top);
				break;

			case "ButtonItem":
				// アイテム
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Item_Top);
				break;

			case "ButtonAlbum":
				// アルバム
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Album_Top);
				break;

			case "ButtonUwasa":
				// ウワサの確認
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Uwasa_Top);
				break;

			case "ButtonPRA":
				// PRAランキング
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Producer_Rank);
				break;

			case "ButtonAchievement":
				// 実績
				// ※公式の実績に移動
				SingletonMonoBehaviour<AchievementImpl>.instance.ShowAchievements(
					(bool success)=>{
						// 導入部の文言を更新
						if (!LocalData.instance.userSnsData.isSnsAccountLogin)
						{
							_googleSignInButtonText.text = _masterDataManager.GetStaticText(STATIC_TEXT_SIGN_IN);
						}
						else
						{
							_googleSignInButtonText.text = _masterDataManager.GetStaticText(STATIC_TEXT_SIGN_OUT);
						}
					});
				break;

			case "ButtonProfile":
				// プロフィール
				TempData tempData = SingletonMonoBehaviour<TempData>.instance;
				// The profile view is told to return to Menu_Top; ButtonNameCard does the same
				// before it opens the name card view.
				tempData.profileTemp.SetProfile(StageSceneDefine.eViewId.Menu_Top, 0);
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Profile_Top);
				break;

			case "ButtonFriend":
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Friend_List);
				break;

			case "ButtonSupport":
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Support_Top);
				break;
			case "ButtonHelp":
				// The help web view reuses the data popup's height and margins: 550 tall, 80 top,
				// 130 bottom and 20 on each side.
				SingletonMonoBehaviour<SceneManager>.instance.OpenWebView(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.HELP), _masterDataManager.GetStaticText(StaticText.TextId.Menu0009), DATA_HEIGHT, DATA_MARGIN_TOP, DATA_MARGIN_BOTTOM, DATA_MARGIN_LEFT, DATA_MARGIN_RIGHT);
				break;

			case "ButtonGallery":
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.IdolGallery);
				break;

			case "ButtonConfig":
				// 設定
				SingletonMonoBehaviour<SceneManager>.instance.OpenSettingPopup();
				break;

			case "ButtonLiveSetting":
				// ライブ設定
				SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup(0,null,null,null,SettingPopup.eDispSettingType.Normal);
				break;

			case "ButtonData":
				// データ引き継ぎ
				if (Cute.DataMigration.canCombine()) {
					if (Cute.DataMigration.isCombineSucceed() == false) {
						_dataConfirmPageNo = 0;
						_popupContentData.SetPage(_dataConfirmPageNo);

						// [レイアウト]現状だと引き継ぎできない時は、キャンセルボタンのみ表示する
						_popup[0].buttonType = Popup.eButtonType.CLOSE_NEXT;
						// SetButton applies the buttonType just assigned. The type is reset on
						// every opening because page 1 switches it to OK_RETURN.
						_popup[0].SetButton();

						_popup[0].Open();
					} else {
						// 引き継ぎしていた場合、ダミーパスワードを知られると、引き継ぎ情報が変わってしまうので、処理しない
						// 専用ページに誘導して、ダミーパスワードを変更できる専用ページに行かせる。
						_popup[2].SetButton();
						_popup[2].Open();
					}
				}
				break;

			case "ButtonEURA":
				break;

			// The first press builds and wires the content. Later presses reuse it, only resetting
			// and reloading its data.
			case "ButtonSoundDelete":
				// サウンドデリートポップアップ
				if (_menuSoundDelete == null)
				{
					GameObject soundDeleteObj = GameObject.Instantiate(_prefabSoundDeletePopup);
					_menuSoundDelete = soundDeleteObj.GetComponent<MenuSoundDeletePopup>();
					_menuSoundDelete.Init();
					_menuSoundDelete.SetCallback(FinishJacketLoad, FinishDelete, FinishDownload);
					// Order matters: the content is attached, the popup is activated and parked
					// away from the origin, and only then does LoadData start. FinishJacketLoad,
					// the first callback registered above, is what opens the popup.
					_popup[3].AddChild(soundDeleteObj, 0, 0);
					_popup[3].gameObject.SetActive(true);
					_popup[3].SetPosition(POPUP_SOUND_DELETE_POSITION);
					_menuSoundDelete.LoadData();

					// After each check change, the action button is enabled only if the current
					// tab has something selected. The second button's label follows
					// nowAllButtonStatus, showing Menu0023 or Menu0038.
					_menuSoundDelete.callbackPushCheckButton = ()=> {
						switch(_menuSoundDelete.nowTabStatus)
						{
						case MenuSoundDeletePopup.eSwitchType.DataClear:
							_popup[3].SetEnabledButton(Popup.eButtonIndex.THIRD, _menuSoundDelete.IsDeleteMusic());
							break;

						case MenuSoundDeletePopup.eSwitchType.Download:
							_popup[3].SetEnabledButton(Popup.eButtonIndex.THIRD, _menuSoundDelete.IsDownloadMusic());
							break;
						}

						switch(_menuSoundDelete.nowAllButtonStatus)
						{
						case MenuSoundDeletePopup.eAllButtonType.AllSelect:
							_popup[3].GetButtonText(Popup.eButtonIndex.SECOND).text = _masterDataManager.GetStaticText(STATIC_TEXT_SOUND_MANAGE_ALL_SELECT);
							break;

						case MenuSoundDeletePopup.eAllButtonType.AllReset:
							_popup[3].GetButtonText(Popup.eButtonIndex.SECOND).text = _masterDataManager.GetStaticText(STATIC_TEXT_SOUND_MANAGE_ALL_RESET);
							break;
						}
					};

					// Same update as after a check change, run after the all-select button toggles
					// the selection.
					_menuSoundDelete.callbackPushAllSelectButton = ()=>{
						switch(_menuSoundDelete.nowTabStatus)
						{
						case MenuSoundDeletePopup.eSwitchType.DataClear:
							_popup[3].SetEnabledButton(Popup.eButtonIndex.THIRD, _menuSoundDelete.IsDeleteMusic());
							break;

						case MenuSoundDeletePopup.eSwitchType.Download:
							_popup[3].SetEnabledButton(Popup.eButtonIndex.THIRD, _menuSoundDelete.IsDownloadMusic());
							break;
						}

						switch(_menuSoundDelete.nowAllButtonStatus)
						{
						case MenuSoundDeletePopup.eAllButtonType.AllSelect:
							_popup[3].GetButtonText(Popup.eButtonIndex.SECOND).text = _masterDataManager.GetStaticText(STATIC_TEXT_SOUND_MANAGE_ALL_SELECT);
							break;

						case MenuSoundDeletePopup.eAllButtonType.AllReset:
							_popup[3].GetButtonText(Popup.eButtonIndex.SECOND).text = _masterDataManager.GetStaticText(STATIC_TEXT_SOUND_MANAGE_ALL_RESET);
							break;
						}
					};

					// Switching to the delete tab swaps in the CANCEL_SELECT_DELETE button layout.
					// Select-all is enabled only when deletable data exists, and the action button
					// only when something is selected for deletion.
					_menuSoundDelete.callbackDataClearTab = ()=>{
						_popup[3].buttonType = Popup.eButtonType.CANCEL_SELECT_DELETE;
						_popup[3].SetButton();
						_popup[3].SetEnabledButton(Popup.eButtonIndex.THIRD, _menuSoundDelete.IsDeleteMusic());
						_popup[3].SetEnabledButton(Popup.eButtonIndex.SECOND, _menuSoundDelete.isExistDeleteData);
						
						switch(_menuSoundDelete.nowAllButtonStatus)
						{
						case MenuSoundDeletePopup.eAllButtonType.AllSelect:
							_popup[3].GetButtonText(Popup.eButtonIndex.SECOND).text = _masterDataManager.GetStaticText(STATIC_TEXT_SOUND_MANAGE_ALL_SELECT);
							break;

						case MenuSoundDeletePopup.eAllButtonType.AllReset:
							_popup[3].GetButtonText(Popup.eButtonIndex.SECOND).text = _masterDataManager.GetStaticText(STATIC_TEXT_SOUND_MANAGE_ALL_RESET);
							break;
						}
					};

					// Mirror of the delete tab, using the download layout, the download selection
					// and the existence of downloadable data.
					_menuSoundDelete.callbackDownloadTab = ()=>{
						_popup[3].buttonType = Popup.eButtonType.CANCEL_SELECT_DOWNLOAD;
						_popup[3].SetButton();
						_popup[3].SetEnabledButton(Popup.eButtonIndex.THIRD, _menuSoundDelete.IsDownloadMusic());
						_popup[3].SetEnabledButton(Popup.eButtonIndex.SECOND, _menuSoundDelete.isExistDownloadData);

						switch(_menuSoundDelete.nowAllButtonStatus)
						{
						case MenuSoundDeletePopup.eAllButtonType.AllSelect:
							_popup[3].GetButtonText(Popup.eButtonIndex.SECOND).text = _masterDataManager.GetStaticText(STATIC_TEXT_SOUND_MANAGE_ALL_SELECT);
							break;

						case MenuSoundDeletePopup.eAllButtonType.AllReset:
							_popup[3].GetButtonText(Popup.eButtonIndex.SECOND).text = _masterDataManager.GetStaticText(STATIC_TEXT_SOUND_MANAGE_ALL_RESET);
							break;
						}
					};



					// Closing stays blocked until FinishJacketLoad. The initial button states
					// match the delete tab.
					_enablePopupClose = false;
					_popup[3].SetEnabledButton(Popup.eButtonIndex.THIRD, false);
					_popup[3].SetEnabledButton(Popup.eButtonIndex.SECOND, _menuSoundDelete.isExistDeleteData);
				}
				else
				{
					// Reuse path: Reset clears the previous session's state before LoadData
					// fetches fresh data.
					_enablePopupClose = false;
					_popup[3].gameObject.SetActive(true);
					_popup[3].SetPosition(POPUP_SOUND_DELETE_POSITION);
					_menuSoundDelete.Reset();
					_menuSoundDelete.LoadData();
					_popup[3].SetEnabledButton(Popup.eButtonIndex.THIRD, false);
					_popup[3].SetEnabledButton(Popup.eButtonIndex.SECOND, _menuSoundDelete.isExistDeleteData);
				}
				break;

			case "ButtonTitle":
				{
					// 確認ポップアップを挟む
					string headerText = _masterDataManager.GetStaticText(StaticText.TextId.Common0104);
					string messageText = _masterDataManager.GetStaticText(StaticText.TextId.Common0105);
					SceneManager sceneMgr = SingletonMonoBehaviour<SceneManager>.instance;
					// The reset happens only through CallbackReturnTitle, when the YES_NO popup is
					// confirmed.
					sceneMgr.OpenSimplePopup(headerText, messageText, Popup.eButtonType.YES_NO, CallbackReturnTitle);
				}
				break;

			case "ButtonGoogleSiginIn":
				{
					// The signed-in state picks sign-out or sign-in. Each callback re-reads the
					// login flag rather than assuming the call worked.
					if (LocalData.instance.userSnsData.isSnsAccountLogin)
					{
						SingletonMonoBehaviour<AchievementImpl>.instance.SignOut(()=>{
							// 導入部の文言を更新
							if (!LocalData.instance.userSnsData.isSnsAccountLogin)
							{
								_googleSignInButtonText.text = _masterDataManager.GetStaticText(STATIC_TEXT_SIGN_IN);
							}
							else
							{
								_googleSignInButtonText.text = _masterDataManager.GetStaticText(STATIC_TEXT_SIGN_OUT);
							}							
						});
					}
					else
					{
						SingletonMonoBehaviour<AchievementImpl>.instance.SignIn((bool success)=>{

							// 導入部の文言を更新
							if (LocalData.instance.userSnsData.isSnsAccountLogin)
							{
								_googleSignInButtonText.text = _masterDataManager.GetStaticText(STATIC_TEXT_SIGN_OUT);
							}
							else
							{
								_googleSignInButtonText.text = _masterDataManager.GetStaticText(STATIC_TEXT_SIGN_IN);
							}	
						});
					}
				}
				break;

		    case "ButtonEmblem":
                // tempData is the local declared in the ButtonProfile case; switch sections share
                // one scope, so it is assigned here before use.
                tempData = SingletonMonoBehaviour<TempData>.instance;
                tempData.emblemTempData.returnViewId = StageSceneDefine.eViewId.Menu_Top;
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Emblem);
                break;

			case "ButtonPresent":
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Present_Get);
				break;

			case "ButtonNameCard":
				tempData = SingletonMonoBehaviour<TempData>.instance;
				tempData.profileTemp.SetProfile(StageSceneDefine.eViewId.Menu_Top, 0);
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.NameCardTop);
				break;
			}
		}

		/// <summary>[OS標準とメーカー独自バック操作]</summary>
		public override void OnPushOsBackKey()
		{
			// Back presses are ignored while a view change is in progress.
			if (_isViewChange) return;

			// ポップアップ表示中ならポップアップを閉じる
			if (!_enablePopupClose)
			{
				return;
			}

			// Only the first active popup in index order is closed, with a cancel sound, and the
			// press ends there. A second press is needed to leave the screen.
			for (int popupNo = 0, max = _popup.Length; popupNo < max; ++popupNo)
			{
				if (_popup[popupNo].IsActive())
				{
					_popup[popupNo].Close();

					AudioManager audioMgr = SingletonMonoBehaviour<AudioManager>.instance;
					audioMgr.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
					return;
				}
			}

			// URLスキームのポップアップが表示されている場合、そのポップアップを閉じる
			if(Title.CloseURLSchemePopUp() == true)
			{
				return;
			}

			// ホーム画面へ遷移
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home);

			base.OnPushOsBackKey();
		}

		/// <summary>[データ引き継ぎポップアップ_「いいえ」ボタン押下]</summary>
		private void OnClickDataConfirmCancelButton()
		{
			// Pages 0 and 3 close the popup, page 1 steps back to page 0 with the CLOSE_NEXT
			// buttons, and other page numbers leave it unchanged.
			if (_dataConfirmPageNo == 0 ||
				_dataConfirmPageNo == 3)
			{
				// Clearing the queue keeps OnPopupClose from opening another popup after this one
				// closes.
				_nextPopup = ePopupType.None;
				_popup[(int)ePopupType.DataConfirm].Close();
			}
			else if (_dataConfirmPageNo == 1)
			{
				_dataConfirmPageNo = 0;
				_popupContentData.SetPage(_dataConfirmPageNo);
				_popup[0].buttonType = Popup.eButtonType.CLOSE_NEXT;
				_popup[0].SetButton();
			}
		}

		/// <summary>[データ引き継ぎポップアップ_「はい」ボタン押下]</summary>
		private void OnClickDataConfirmDecideButton()
		{
			// Page 0 advances to page 1 with OK_RETURN buttons. Page 1 starts the combine with a
			// URL built from Certification.UserId and then closes the popup.
			if (_dataConfirmPageNo == 0)
			{
				_dataConfirmPageNo = 1;
				_popupContentData.SetPage(_dataConfirmPageNo);
				_popup[0].buttonType = Popup.eButtonType.OK_RETURN;
				_popup[0].SetButton();
			}
			else if (_dataConfirmPageNo == 1)
			{
				Cute.DataMigration.CombineStart(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.COMBINE, Certification.UserId));
				_popup[0].Close();
			}
		}

		/// <summary>[データ引き継ぎ完了ポップアップ_「OK」ボタン押下]</summary>
		private void OnClickDataFinishCloseButton()
		{
			_popup[(int)ePopupType.DataFinish].Close();
		}

		/// <summary>[データ引き継ぎ完了ポップアップ_「OK」ボタン押下]</summary>
		private void OnClickDataFinishedCloseButton()
		{
			_popup[(int)ePopupType.DataFinished].Close();
		}

		/// <summary>[データ引き継ぎ完了ポップアップ_サイトボタン押下]</summary>
		private void OnClickDataFinishedLANDALINSite()
		{
			// Opens the external site in the system browser, then closes popup 2 through the same
			// handler as its close button.
			Application.OpenURL( "https://www.portal-id.example/" );

			// ポップアップを閉じる
			this.OnClickDataFinishedCloseButton();
		}

		/// <summary>
		/// The content has finished loading: closing is allowed again, and the popup is moved from
		/// its parked position to the origin and opened.
		/// </summary>
		private void FinishJacketLoad()
		{
			_enablePopupClose = true;
			_popup[3].SetPosition(Vector3.zero);
			_popup[3].Open();
		}

		/// <summary>
		/// Ignored while a load or an action runs. Clearing the finish flag makes FinishManagement
		/// skip the completion popup.
		/// </summary>
		private void PushCancelButton()
		{
			if (!_enablePopupClose)
			{
				return;
			}

			_isSoundManageFinish = false;
			_popup[3].Close();
		}

		private void PushAllSelectButton()
		{
			_menuSoundDelete.PushAllSelect();
		}

		/// <summary>
		/// Asks for confirmation in a simple popup at depth 1300 and sort order 13000, above popup
		/// 3. Delete confirms through PushDeleteOkButton and download through PushDownloadOkButton.
		/// </summary>
		private void PushOKButton()
		{
			if (!_enablePopupClose)
			{
				return;
			}

			switch(_menuSoundDelete.nowTabStatus)
			{
			case MenuSoundDeletePopup.eSwitchType.DataClear:
				string headerText = _masterDataManager.GetStaticText(STATIC_TEXT_SOUND_DELETE_TITLE);
				string messageText = _masterDataManager.GetStaticText(STATIC_TEXT_SOUND_DELETE_EXPLAIN);

				SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(headerText, messageText,
					Popup.eButtonType.OK_CANCEL, SIMPLE_POPUP_DEPTH, SIMPLE_POPUP_SORT_ORDER, PushDeleteOkButton);
				break;

			case MenuSoundDeletePopup.eSwitchType.Download:
				// ダウンロードのポップアップ表示
				int size = _menuSoundDelete.GetDownloadSize();
				headerText = _masterDataManager.GetStaticText(STATIC_TEXT_SOUND_DOWNLOAD_TITLE);
				// string.Format puts the size into the text's first placeholder; for example, a
				// size of 120 appears as "120" wherever {0} stands.
				messageText = string.Format(_masterDataManager.GetStaticText(STATIC_TEXT_SOUND_DOWNLOAD_EXPLAIN), size);

				SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(headerText, messageText,
					Popup.eButtonType.OK_CANCEL, SIMPLE_POPUP_DEPTH, SIMPLE_POPUP_SORT_ORDER, PushDownloadOkButton);
				break;
			}
		}

		/// <summary>
		/// Closing stays locked until FinishDelete reports that deletion has ended.
		/// </summary>
		private void PushDeleteOkButton()
		{
			_enablePopupClose = false;
			_menuSoundDelete.PushDeleteButton();
		}

		/// <summary>
		/// The finish flag is set before Close, so FinishManagement, running after the popup
		/// closes, shows the completion message.
		/// </summary>
		private void FinishDelete()
		{
			_enablePopupClose = true;
			_isSoundManageFinish = true;
			_popup[3].Close();
		}

		private void PushDownloadOkButton()
		{
			_enablePopupClose = false;
			_menuSoundDelete.PushDownloadButton();
		}

		private void FinishDownload()
		{
			_enablePopupClose = true;
			_isSoundManageFinish = true;
			_popup[3].Close();
		}

		/// <summary>
		/// Runs after every close of popup 3 but acts only when an action has finished. The message
		/// follows the current tab and stays empty for any other tab. The flag is cleared so that a
		/// later cancel shows nothing.
		/// </summary>
		private void FinishManagement()
		{
			if (_isSoundManageFinish)
			{
				_enablePopupClose = true;
				// The simple-popup flag is forced off first so that the completion popup can open.
				SingletonMonoBehaviour<SceneManager>.instance.ForceSetActiveSimplePopupFlag(false);

				// 完了の文言
				string headerText = _masterDataManager.GetStaticText(StaticText.TextId.Menu0033);
				string messageText = string.Empty;

				switch(_menuSoundDelete.nowTabStatus)
				{
				case MenuSoundDeletePopup.eSwitchType.DataClear:
					messageText = _masterDataManager.GetStaticText(StaticText.TextId.Menu0039);

					break;

				case MenuSoundDeletePopup.eSwitchType.Download:
					messageText = _masterDataManager.GetStaticText(StaticText.TextId.Menu0040);
					break;
				}
				
				SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(headerText, messageText,
					Popup.eButtonType.OK, SIMPLE_POPUP_DEPTH, SIMPLE_POPUP_SORT_ORDER, null, FinishClose);
				_isSoundManageFinish = false;
			}
		}

		/// <summary>
		/// Bound as the completion popup's callback, so the sound content's resources are released
		/// once the user acknowledges the result.
		/// </summary>
		public void FinishClose()
		{
			_enablePopupClose = true;
			_menuSoundDelete.ReleaseResource();
		}

		/// <summary>[タイトルへ戻る確認ポップアップ_「はい」ボタン押下]</summary>
		public void CallbackReturnTitle()
		{
			// Runs only when the return-to-title popup is confirmed.
			Cute.ISoftwareReset.SoftwareReset();
		}

		/// <summary>[ポップアップ処理の終了後処理]</summary>
		private void OnPopupClose()
		{
			// 別のポップアップを表示
			if(_nextPopup != ePopupType.None)
			{
				// The queue is cleared after the check whether or not anything opened, so each
				// queued popup opens at most once.
				_popup[(int)_nextPopup].Open();
			}
			_nextPopup = ePopupType.None;
		}

		/// <summary>[ポップアップの種類]</summary>
		public enum ePopupBaseType
		{
			/// <summary>
			/// Values index _prefabPopup: TitleL 0, TitleS 1, NoTitleL 2, NoTitleS 3. None is -1
			/// and is not a valid index.
			/// </summary>
			None = -1,

			TitleL,
			TitleS,

			NoTitleL,
			NoTitleS,

			Max					// [数]
		}

		/// <summary>[ポップアップの種類]</summary>
		public enum ePopupType
		{
			/// <summary>
			/// Values index _popup and _popupData, so the table order must match: 0 DataConfirm, 1
			/// DataFinish, 2 DataFinished, 3 SoundDelete.
			/// </summary>
			None = -1,

			DataConfirm = 0,	/// データ引き継ぎ前の確認
			DataFinish,			/// データ引き継ぎ完了
			DataFinished,		/// データ引き継ぎ完了(ブラウザ)

			SoundDelete,

			Max					// [数]
		}

		/// <summary>[ボタンの種類]</summary>
		private enum eButtonType
		{
			/// <summary>
			/// Order matches _buttonObjs: each line has a Before entry at an even index and an
			/// After entry at the next odd index.
			/// </summary>
			Line2Before,
			Line2After,
			Line3Before,
			Line3After,
			Line4Before,
			Line4After,
			Line5Before,
			Line5After,
	
			Max					// [数]
		}
		
		/// <summary>[ポップアップデータ]</summary>
		private struct PopupData
		{
			/// <summary>
			/// Read once per popup in FinishLoad to choose the prefab, height, button type and
			/// callbacks.
			/// </summary>
			public ePopupBaseType	_baseType;
			public Popup.eButtonType		_buttonType;
			public int				_height;
			public string			_callbackFuncNameForButton1;
			public string			_callbackFuncNameForButton2;

			// コンストラクタみたいな何か
			public PopupData(ePopupBaseType baseType,
				Popup.eButtonType buttonType,
				int height,
				string callbackFuncNameForButton1,
				string callbackFuncNameForButton2)
			{
				this._baseType = baseType;
				this._buttonType = buttonType;
				this._height = height;
				this._callbackFuncNameForButton1 = callbackFuncNameForButton1;
				this._callbackFuncNameForButton2 = callbackFuncNameForButton2;
			}
		}
	}
}
