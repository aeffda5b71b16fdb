/*
 * Hosts a modal settings dialog with several SettingBase panels held in _settings, indexed by
 * eSettingType, and shows one panel at a time, switched by a two-tab or three-tab bar.
 * OpenLiveSetting first downloads note-type assets through the DownloadNotesType coroutine, which
 * then calls Open; callers that need no download call Open directly. Open sets the title, tabs,
 * button layout and current panel, then starts the scale-in animation that Update plays. The OK,
 * Cancel and Goto methods record a close type and start the scale-out; when the scale reaches
 * zero, Update frees assets, destroys the popup and acts on that close type. _isInitSettingList
 * records which panels were given InitParam, so OK commits only those panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage {

  /// <summary>
  /// 설정 팝업.
  /// </summary>
  public class SettingPopup : MonoBehaviour {

    #region Constant

    // 버튼 배치 변경시 최소 포지션
    private const float BUTTON_POSITION_X = 100;

    /// <summary>
    /// Index into the EventTour master-string category; Open uses the text it returns as a format
    /// string for the tour speed-setting title.
    /// </summary>
    private const int MASTER_STRING_SPEED_SETTING = 128;

    #endregion // Constant

    #region define
    /// <summary>
    /// 설정 타입 정의.
    /// </summary>
    public enum eSettingType {
      /// <summary>
      /// Each value is also an index into _settings, so the inspector order of _settings must
      /// follow this order; Max is only the bound that Open checks, not a panel.
      /// </summary>
      Volume,
      Quality,
      Disp,
      Volume_Live,
      Quality_Tutorial,
      Notice,
      DispMV,
      Max
    }

    /// <summary>
    /// 팝업을 닫을때 전달할 파라메터 종류 정의.
    /// </summary>
    private enum eCloseType {
      /// <summary>
      /// Set by the button handlers and read by Update once the close animation ends, to decide
      /// what happens after the popup is destroyed.
      /// </summary>
      Ok,
      Cancel,
      GapTest,
      TutorialLive1
    }

    /// <summary>
    /// State of the scale animation that Update plays; WAIT means the popup is idle, either fully
    /// open or finished closing.
    /// </summary>
    private enum OPEN_ANIME {
      WAIT,
      OPEN,
      CLOSE
    }

    /// <summary>
    /// 설정팝업을 호출한 씬.
    /// </summary>
    public enum eDispFrom {
      Live,	// ライブ中
      Menu,	// メニューから
      Commu	// コミュ中
    }

	/// <summary>
	/// 表示モードを判断するenum
	/// </summary>
	public enum eDispSettingType{
		Normal,					// 通常モード=ライブボタン押した時や４択の時
		Disable_Scene_Change,	// シーンを変えられないモード=チュートリアルの時
		Speend_Only,			// 速度だけを変えられるモード=ライブの途中
		IdolDisp,				// アイドル表示だけを変えるモード=ライブの選択の画面
	}
    #endregion // define

    #region field
    /// <summary>
    /// 背景ウィジット.
    /// </summary>
    [SerializeField]
    private UISprite _bg = null;

    /// <summary>
    /// ポップアップタイトル.
    /// </summary>
    [SerializeField]
    private UILabel _popupTitleLabel = null;

    /// <summary>
    /// 各設定.
    /// </summary>
    [SerializeField]
    private SettingBase[] _settings = null;

    // 左右2分割されている場合に表示するタブ.
    [SerializeField]
    private GameObject _tabs = null;

    /// <summary>
    /// Selecting a tab hides that tab's own button and shows the other one, so only the unselected
    /// tab can be pressed.
    /// </summary>
    [SerializeField]
    private StageButton2D _tab1Button = null;

    [SerializeField]
    private StageButton2D _tab2Button = null;

    [SerializeField]
    private UILabel _tab1Text = null;

    [SerializeField]
    private UILabel _tab2Text = null;

    [SerializeField]
    private UILabel _tab1BgText = null;

    [SerializeField]
    private UILabel _tab2BgText = null;

    // 左右3分割されている場合に表示するタブ.
    [SerializeField]
    private GameObject _threeTabs = null;

    /// <summary>
    /// Works like the two-tab bar: the selected tab's button is hidden and the other two are shown.
    /// </summary>
    [SerializeField]
    private StageButton2D _threeTab1Button = null;

    [SerializeField]
    private StageButton2D _threeTab2Button = null;

    [SerializeField]
    private StageButton2D _threeTab3Button = null;

    [SerializeField]
    private UILabel _threeTab1Text = null;

    [SerializeField]
    private UILabel _threeTab2Text = null;

    [SerializeField]
    private UILabel _threeTab3Text = null;

    [SerializeField]
    private UILabel _threeTab1BgText = null;

    [SerializeField]
    private UILabel _threeTab2BgText = null;

    [SerializeField]
    private UILabel _threeTab3BgText = null;

    /// <summary>
    /// Activated while the popup opens or closes and deactivated by Update once the open animation
    /// reaches full scale.
    /// </summary>
    [SerializeField]
    private UIWidget _mask = null;

    // Okボタン.
    [SerializeField]
    private StageButton2D _okButton = null;

    // Okボタンのテキスト.
    [SerializeField]
    private UILabel _okButtonText = null;

    // Cancelボタン.
    [SerializeField]
    private StageButton2D _cancelButton = null;

    // Cancelボタンのテキスト.
    [SerializeField]
    private UILabel _cancelButtonText = null;

    /// <summary>
    /// Filled in Start according to the device's asset quality level.
    /// </summary>
    [SerializeField]
    private UILabel _textSpriteQuality = null;

    /// <summary>
    /// 閉じるときのタイプ.
    /// </summary>
    private eCloseType _closeType;

    /// <summary>
    /// 開く設定タイプ.
    /// </summary>
    private eSettingType _openType;

    /// <summary>
    /// Panel currently shown; Update calls its OnScaling while the open animation runs.
    /// </summary>
    private SettingBase _currentSetting;

    /// <summary>
    /// Open sets this to OPEN and the close handlers set it to CLOSE; Update moves it back to WAIT
    /// when the scale reaches 1 or 0.
    /// </summary>
    private OPEN_ANIME _openAnime = OPEN_ANIME.WAIT;

    /// <summary>
    /// True only when OpenLiveSetting received a live id of 0; the tutorial-live branch in Update
    /// then resets the stored live id.
    /// </summary>
    private bool _isMenu = false;

    /// <summary>
    /// 現在のスケール.
    /// </summary>
    private float _scale;

    /// <summary>
    /// 通常設定か否か変数.
    /// </summary>
    private bool _isNormalSeting;

    /// <summary>
    /// ロードフラグ.
    /// </summary>
    private bool _isLoading;

    /// <summary>
    /// OKが押されたときのコールバック.
    /// </summary>
    private System.Action _okCallback;

    /// <summary>
    /// キャンセルが押されたときのコールバック.
    /// </summary>
    private System.Action _cancelCallback;

    /// <summary>
    /// 閉じる際のコールバック.
    /// </summary>
    private System.Action _closeCallback;

    /// <summary>
    /// 初期化のパラメータが入っているリスト.
    /// 押下された場合にOnPressOk()やOnPressCancel()が呼ばれます（8月ガチャ当時の不具合防止から）.
    /// </summary>
    private List<eSettingType> _isInitSettingList = new List<eSettingType>();

    // チュートリアルライブ用のカードID.
    private readonly int[] _tutoraialCard = {
      100001, 200001, 300001, 200019, 300013
    };

    /// <summary>
    /// 設定ポップを読んだ場所.
    /// </summary>
    private eDispFrom _dispFrom;

    /// <summary>
    /// note種別のリソースリスト.
    /// </summary>
    List<string> _downloadList = new List<string>();
    #endregion

    #region accessor
    /// <summary>
    /// 設定ポップを読んだ場所.
    /// </summary>
    public eDispFrom dispFrom {
      get {
        return _dispFrom;
      }
      set {
        this._dispFrom = value;
      }
    }
    #endregion // accessor

    #region private

    /// <summary>
    /// 開始.
    /// </summary>
    private void Start() {

      // Texts are resolved from master data at Start, so they follow the current language tables.
      _cancelButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0004);

      // Only Level_2 shows Setting0063; Level_1 and every other level fall back to Setting0062.
      if(Cute.QualityManager.GetAssetQualityLevel() == Cute.QualityManager.AssetQualityLevel.Level_1) {
        _textSpriteQuality.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0062);
      }
      else if(Cute.QualityManager.GetAssetQualityLevel() == Cute.QualityManager.AssetQualityLevel.Level_2) {
        _textSpriteQuality.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0063);
      }
      else
      {
        _textSpriteQuality.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0062);
      }
    }

	/// <summary>
	/// 開く. [Disp]
	/// </summary>
    public void OpenLiveSetting(int liveDatailId, eDispSettingType dispSettingType = eDispSettingType.Normal) {
      // _isLoading makes Update and the back button do nothing until the download finishes and
      // Open clears the flag.
      _isLoading = true;
      _isInitSettingList.Clear();

      // The Disp panel is fetched by its enum index and initialized with the display mode before
      // the download coroutine reads its note-type count.
      DispSetting disp = _settings[(int)eSettingType.Disp].GetComponent<DispSetting>();
      disp.Init(dispSettingType);

      _isMenu = false;
      // A live id of 0 means the popup was opened without a specific live: this path passes isMenu
      // true, so Open builds the three-tab bar, and calls SetMenuType. The other path passes the
      // live id to the panel and gets the two-tab bar.
      if (liveDatailId == 0) {
        _isMenu = true;

        StartCoroutine(DownloadNotesType(eSettingType.Disp, _isMenu, dispSettingType, () => {
          // ユニットアイコン生成.
          disp.CreateNoteTypeList();

          // 位置調整の為リスト消す前にしか出来ない.
          disp.AlignUIObject();

          disp.SetMenuType();
        }));
      }
      else {
        StartCoroutine(DownloadNotesType(eSettingType.Disp, false, dispSettingType, () => {
          // ユニットアイコン生成.
          disp.CreateNoteTypeList();

          // 位置調整の為リスト消す前にしか出来ない.
          disp.AlignUIObject();

          // LiveDetailId
          disp.SetLiveDatailId(liveDatailId);
        }));
      }
    }

    /// <summary>
    /// 開く.
    /// </summary>
    public void Open(eSettingType type, bool isMenu = false, eDispSettingType dispSettingType = eDispSettingType.Normal) {
      // Clears the loading flag set by OpenLiveSetting, then reparents the popup under the scene
      // UI root so it draws above the current view.
      _isLoading = false;
      GameObjectUtility.SetTransformParent(gameObject, SingletonMonoBehaviour<SceneManager>.instance.uiRoot.transform);

      // An out-of-range type returns here after reparenting, without configuring or showing
      // anything.
      if ((int)type < 0 || (int)eSettingType.Max <= (int)type) {
        return;
      }

      _openType = type;

      // 音楽中でフリップの時は例外処理.
      if(dispSettingType == eDispSettingType.Speend_Only)
      {
        // Speed-only mode is used mid-live: the OK label and its font size depend on whether this
        // is a rehearsal, and both tab bars are hidden.
        TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

        if(liveTemp._isRehearsal) {
          _okButtonText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_24);
          _okButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0111);
        }
        else {
          _okButtonText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_28);
          _okButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveSelect0021);
        }

        _isNormalSeting = false;

        // 通常のライブで速度を変えたときはタイトルに速度と記入.
        if (liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour && liveTemp._isRehearsal == false) {
          // The tour step is put into the title as 1 for step 0 and unchanged for later steps, so
          // step 0 shows 1 and step 2 shows 2; a negative step leaves the title untouched.
          if (liveTemp._tourStep >= 0) {
            if (liveTemp._tourStep == 0) {
              _popupTitleLabel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_SPEED_SETTING), liveTemp._tourStep + 1);
            }
            else
            {
              _popupTitleLabel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, MASTER_STRING_SPEED_SETTING), liveTemp._tourStep);
            }
          }
        }
        else {
          _popupTitleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0011);
        }
        // Speed-only mode shows a single panel, so neither tab bar is used.
        _tabs.gameObject.SetActive(false);
        _threeTabs.gameObject.SetActive(false);
      }
      else {
        // Outside speed-only mode, OK uses the common label and the open type decides the title
        // and the tab layout.
        _okButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0006);
        switch (type) {
          // SelectTab or SelectThreeTab with tab 1 switches _openType to Disp, so opening as
          // Volume_Live still starts on the Disp panel.
          case eSettingType.Disp:
          case eSettingType.Volume_Live:
            _isNormalSeting = false;
            _popupTitleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0010);
            if (isMenu) {
              _threeTab1Text.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0006);
              _threeTab2Text.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0002);
              _threeTab3Text.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0009);
              _threeTab1BgText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0006);
              _threeTab2BgText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0002);
              _threeTab3BgText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0009);
              _tabs.gameObject.SetActive(false);
              _threeTabs.gameObject.SetActive(true);
              SelectThreeTab(1, true);
            } else {
              _tab1Text.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0006);
              _tab2Text.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0002);
              _tab1BgText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0006);
              _tab2BgText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0002);
              _tabs.gameObject.SetActive(true);
              _threeTabs.gameObject.SetActive(false);
              SelectTab(1, true);
            }
            break;

          // Neither tab bar is shown, and _isNormalSeting keeps whatever value it already had.
          case eSettingType.Quality:
          case eSettingType.Quality_Tutorial:
            _popupTitleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0009);
            _tabs.gameObject.SetActive(false);
            _threeTabs.gameObject.SetActive(false);
            break;
          // _isNormalSeting is set to true before SelectTab, so the two tabs switch between the
          // Volume and Notice panels instead of Disp and Volume_Live.
          case eSettingType.Volume:
          case eSettingType.Notice:
            _isNormalSeting = true;
            _popupTitleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0001);
            _tab1Text.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0045);
            _tab2Text.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0036);
            _tab1BgText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0045);
            _tab2BgText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0036);
            _tabs.gameObject.SetActive(true);
            _threeTabs.gameObject.SetActive(false);
            SelectTab(1, true);
            break;
        }
      }

      // チュートリアル用.
      Vector3 pos;
      // The tutorial quality screen centres OK and hides Cancel; every other type places the two
      // buttons at plus and minus BUTTON_POSITION_X, so the layout never depends on an earlier
      // call.
      if (type == eSettingType.Quality_Tutorial) {
        pos = _okButton.transform.localPosition;
        pos.x = 0;
        _okButton.transform.localPosition = pos;
        _cancelButton.gameObject.SetActive(false);
      }
      else {
        pos = _okButton.transform.localPosition;
        pos.x = BUTTON_POSITION_X;
        _okButton.transform.localPosition = pos;

        pos = _cancelButton.transform.localPosition;
        pos.x = -BUTTON_POSITION_X;
        _cancelButton.transform.localPosition = pos;
        _cancelButton.gameObject.SetActive(true);
      }

      // _openType may already have been changed by the tab selection above, so the current panel
      // is read from it here rather than from the type argument.
      _currentSetting = _settings[(int)_openType];
      _currentSetting.gameObject.SetActive(true);

			// 速度設定のみのモードではないのでデフォルトのメニューから設定される物とする
			dispFrom = eDispFrom.Live;

      // 呼び出し先によって変更するマスタ.
      if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.commu) {
        // Commu mode forces its own title and a lone centred OK button; OnPushBackButton ignores
        // the back key while dispFrom is Commu.
        dispFrom = eDispFrom.Commu;

        // コミュ画面.
        _popupTitleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0092);

        pos = _okButton.transform.localPosition;
        pos.x = 0;
        _okButton.transform.localPosition = pos;

        _cancelButton.gameObject.SetActive(false);
      } else if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.commu_musicvideo) {
        // Music-video commu uses the same single-button layout but keeps the Live source and the
        // title chosen above.
        pos = _okButton.transform.localPosition;
        pos.x = 0;
        _okButton.transform.localPosition = pos;

        _cancelButton.gameObject.SetActive(false);
      }

      // Initializes the shown panel and records it once, so OnOkButton will commit it.
      _currentSetting.InitParam(this);
      if (!_isInitSettingList.Contains(_openType)) {
        _isInitSettingList.Add(_openType);
      }

      // Every panel except the current one is hidden, which also hides any panel left active by an
      // earlier tab switch.
      for (int i = 0, length = _settings.Length; i < length; i++) {
        if (_settings[i] != _currentSetting) {
          _settings[i].gameObject.SetActive(false);
        }
      }

      // The background starts at zero scale; Update grows _scale by five times smoothDeltaTime per
      // frame, reaching 1 in about 0.2 seconds from 0.
      _bg.transform.localScale = Vector3.zero;
      _openAnime = OPEN_ANIME.OPEN;
      _mask.gameObject.SetActive(true);
      gameObject.SetActive(true);

      //ノートスピードを調整するコードを追加
      //ライブ前飛ばすと前の設定が残ってしまい大変なことに・・・
      if(_settings.Length > 2) {
        // Indexing Disp needs at least three panels, which the length check above ensures; in
        // IdolDisp mode the scroll view is reset one frame later, after the panel is laid out.
        DispSetting _disp = _settings[(int)eSettingType.Disp].GetComponent<DispSetting>();
        if(_disp != null) {
          if(_disp.settingType == eDispSettingType.IdolDisp) {
            StartCoroutine("WaitOneFrame", _disp);
          }
        }
      }
    }

    /// <summary>
    /// 一度メインループを返却してあげないとだめらしいのと、初期位置がおかしくなるので対策
    /// </summary>
    private IEnumerator WaitOneFrame(DispSetting disp) {
      // Yielding null resumes on the next frame, after Unity has run one update with the panel
      // active.
      yield return null;
      disp.ResetScrollView();
    }
    

    /// <summary>
    /// OKが押されたときのコールバック.
    /// </summary>
    public void SetOkCallback(System.Action callback) {
      // Invoked by Update after the close animation ends with the Ok close type.
      this._okCallback = callback;
    }

    /// <summary>
    /// キャンセルが押されたときのコールバック.
    /// </summary>
    public void SetCancelCallback(System.Action callback) {
      // Invoked by Update after the close animation ends with the Cancel close type.
      this._cancelCallback = callback;
    }

    /// <summary>
    /// 閉じる時のコールバック.
    /// </summary>
    public void SetCloseCallback(System.Action callback) {
      // Invoked from OnDestroy, so it runs for every close path and after the Ok or Cancel
      // callback.
      this._closeCallback = callback;
    }

    /// <summary>
    /// 更新.
    /// </summary>
    private void Update() {
      // While note-type assets are downloading, the animation does not advance.
      if (_isLoading) {
        return;
      }

      Vector3 tmpScale = Vector3.one;
      switch (_openAnime) {
        case OPEN_ANIME.OPEN:
          // Grows by five times smoothDeltaTime per frame; past 1 the scale is clamped, the state
          // returns to WAIT and the mask is released.
          _scale += Time.smoothDeltaTime * 5;
          if (_scale > 1) {
            _scale = 1;
            _openAnime = OPEN_ANIME.WAIT;
            _mask.gameObject.SetActive(false);
          }
          break;

        // Shrinks at the same rate; when it drops below 0, assets are freed, the popup is
        // destroyed and the close type is dispatched, all in this frame.
        case OPEN_ANIME.CLOSE:
          _scale -= Time.smoothDeltaTime * 5;
          if (_scale < 0) {
            _scale = 0;
            _openAnime = OPEN_ANIME.WAIT;

            // ボリュームは事前にロード前提なので、解放.
            VolumeSetting volumeSetting = _settings[(int)eSettingType.Volume_Live].GetComponent<VolumeSetting>();
            // The live-volume panel's assets are loaded in advance, so they are released here
            // whether or not that panel was shown.
            if (volumeSetting != null) {
              volumeSetting.RemoveAsset();
            }
    
            // note種別指定が必要なものをアンロード.
            if (_downloadList.Count > 0) {
              // Unloads the note-type assets that DownloadNotesType loaded; the list is empty when
              // the popup was opened through Open alone.
              SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup(_downloadList);
            }

            // 破棄する.

            Destroy(gameObject);

            // Unity's Destroy takes effect at the end of the frame, so these callbacks and scene
            // changes still run on a live object, and OnDestroy's close callback comes after them.
            switch (_closeType) {
              case eCloseType.Ok:
                if (_okCallback != null) {
                  _okCallback();
                }
                break;

              case eCloseType.Cancel:
                if (_cancelCallback != null) {
                  _cancelCallback();
                }
                break;

              // サウンド差異計測.
              case eCloseType.GapTest:
                // GapTest moves to the sound timing test view without calling either callback.
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.SoundGapTest, false);
                break;

              // チュートリアルライブへ移動.
              case eCloseType.TutorialLive1:

                // チュートリアル用ライブへ飛ぶ前に情報を退避させる.
                TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

                // 設定からだった場合はライブ場所を初期化する（ライブ座興のままにしてたからそれを直した）.
                if (_isMenu) {
                  // When the popup was opened without a live id, the stored live id is reset
                  // before it is copied into the _old fields.
                  liveTempData._liveId = 0;
                }

                // The current play mode, live ids and quality are copied into the _old fields
                // before the tutorial overwrites the play mode and unit cards.
                liveTempData._oldPlayMode = liveTempData._playMode;
                liveTempData._oldLiveDetailId = liveTempData._liveDetailId;
                liveTempData._oldLiveId = liveTempData._liveId;
                liveTempData._oldQuality = liveTempData.playModeQuality;

                // チュートリアルなので初期化.
                liveTempData._playMode = TempData.LiveTempData.eLivePlayMode.tutorial_type_1;

                // Fills five unit slots from _tutoraialCard; a slot whose id is 0 is disabled for
                // both 2D and 3D, any other id enables it, and the id is stored either way.
                for (int i = 0; i < 5; i++) {
                  if (_tutoraialCard[i] == 0) {
                    liveTempData.SetUnitCardDataEnable2D(i, false);
                    liveTempData.SetUnitCardDataEnable3D(i, false);
                  }
                  else {
                    liveTempData.SetUnitCardDataEnable2D(i, true);
                    liveTempData.SetUnitCardDataEnable3D(i, true);
                  }
                  liveTempData.SetUnitCardData(i, _tutoraialCard[i]);
                }

                // 場面移動.
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Single);
                break;
            }
          }

          break;
      }

      // ダイアログのサイズを調整.
      tmpScale = transform.localScale;
      // Only x and y follow the animated scale; z is taken from the popup's own transform.
      tmpScale.x = _scale;
      tmpScale.y = _scale;
      _bg.transform.localScale = tmpScale;

      // スケーリングの更新呼び出し.
      if (_currentSetting != null && _openAnime == OPEN_ANIME.OPEN) {
        // Lets the shown panel correct its layout on every frame of the open animation.
        _currentSetting.OnScaling();
      }
    }

    /// <summary>
    /// 破棄時.
    /// </summary>
    private void OnDestroy()
    {
      // Runs on any destruction of the popup, including the one at the end of the close animation.
      if(_closeCallback != null)
      {
        _closeCallback();
      }
    }

    /// <summary>
    /// 左右2分割された場合に使うタブボタンの挙動.
    /// </summary>
    private void SelectTab(int tab, bool isInit = false) {
      // The panel being left is notified before _openType changes to the new tab.
      _settings[(int)_openType].OnPressTab();

      // The enter sound plays only for user presses, not for the initial selection from Open, and
      // only when SE volume is above 0 and SE is not muted.
      if (!isInit) {
        if ((int)SingletonMonoBehaviour<LocalData>.instance.option.seVolume > 0
            && SingletonMonoBehaviour<LocalData>.instance.option.muteSe == false) {
          SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
        }
      }

      if (tab == 1) {
        _tab1Button.gameObject.SetActive(false);
        _tab2Button.gameObject.SetActive(true);
        // _isNormalSeting picks which pair the tabs switch between: Disp and Volume_Live when
        // false, Volume and Notice when true.
        if (_isNormalSeting == false) {
          _openType = eSettingType.Disp;
          _settings[(int)_openType].gameObject.SetActive(true);
          _settings[(int)eSettingType.Volume_Live].gameObject.SetActive(false);
        } else {
          _openType = eSettingType.Volume;
          _settings[(int)_openType].gameObject.SetActive(true);
          _settings[(int)eSettingType.Notice].gameObject.SetActive(false);
        }
      } else {
        _tab2Button.gameObject.SetActive(false);
        _tab1Button.gameObject.SetActive(true);
        if (_isNormalSeting == false) {
          _openType = eSettingType.Volume_Live;
          _settings[(int)_openType].gameObject.SetActive(true);
          _settings[(int)eSettingType.Disp].gameObject.SetActive(false);
        } else {
          _openType = eSettingType.Notice;
          _settings[(int)_openType].gameObject.SetActive(true);
          _settings[(int)eSettingType.Volume].gameObject.SetActive(false);
        }
      }

      _currentSetting = _settings[(int)_openType];

      // Disp and Volume_Live are reinitialized on every selection; the other panels are
      // initialized only on first selection, so their unsaved edits survive tab switches.
      if (_openType == eSettingType.Disp || _openType == eSettingType.Volume_Live) {
        _currentSetting.InitParam(this);

        if (!_isInitSettingList.Contains(_openType)) {
          _isInitSettingList.Add(_openType);
        }
      } else {
        if (!_isInitSettingList.Contains(_openType)) {
          _currentSetting.InitParam(this);
          _isInitSettingList.Add(_openType);
        }
      }
    }

    /// <summary>
    /// 左右3分割された場合に使うタブボタンの挙動.
    /// </summary>
    private void SelectThreeTab(int tab, bool isInit = false) {
      // Same flow as SelectTab but over three panels: Disp, Volume_Live and Quality.
      _settings[(int)_openType].OnPressTab();

      if (!isInit) {
        if ((int)SingletonMonoBehaviour<LocalData>.instance.option.seVolume > 0
            && SingletonMonoBehaviour<LocalData>.instance.option.muteSe == false) {
          SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
        }
      }

      if (tab == 1) {
        _threeTab1Button.gameObject.SetActive(false);
        _threeTab2Button.gameObject.SetActive(true);
        _threeTab3Button.gameObject.SetActive(true);
        _openType = eSettingType.Disp;
        _settings[(int)_openType].gameObject.SetActive(true);
        _settings[(int)eSettingType.Volume_Live].gameObject.SetActive(false);
        _settings[(int)eSettingType.Quality].gameObject.SetActive(false);
      } else if (tab == 2) {
        _threeTab2Button.gameObject.SetActive(false);
        _threeTab1Button.gameObject.SetActive(true);
        _threeTab3Button.gameObject.SetActive(true);
        _openType = eSettingType.Volume_Live;
        _settings[(int)_openType].gameObject.SetActive(true);
        _settings[(int)eSettingType.Disp].gameObject.SetActive(false);
        _settings[(int)eSettingType.Quality].gameObject.SetActive(false);
      } else {
        _threeTab3Button.gameObject.SetActive(false);
        _threeTab1Button.gameObject.SetActive(true);
        _threeTab2Button.gameObject.SetActive(true);
        _openType = eSettingType.Quality;
        _settings[(int)_openType].gameObject.SetActive(true);
        _settings[(int)eSettingType.Disp].gameObject.SetActive(false);
        _settings[(int)eSettingType.Volume_Live].gameObject.SetActive(false);
      }

      _currentSetting = _settings[(int)_openType];

      if (_openType == eSettingType.Disp || _openType == eSettingType.Volume_Live) {
        _currentSetting.InitParam(this);

        if (!_isInitSettingList.Contains(_openType)) {
          _isInitSettingList.Add(_openType);
        }
      } else {
        // On its first selection the Quality panel sees dispFrom set to Menu before InitParam
        // runs.
        if (!_isInitSettingList.Contains(_openType)) {
          dispFrom = eDispFrom.Menu;
          _currentSetting.InitParam(this);
          _isInitSettingList.Add(_openType);
        }
      }
    }
    #endregion

    #region callback
    /// <summary>
    /// 左右2分割された場合に使うタブ1のボタンが押された.
    /// </summary>
    public void OnTouchTab1Button() {
      SelectTab(1);
    }

    /// <summary>
    /// 左右2分割された場合に使うタブ2のボタンが押された.
    /// </summary>
    public void OnTouchTab2Button() {
      SelectTab(2);
    }

    /// <summary>
    /// 左右3分割された場合に使うタブ1のボタンが押された.
    /// </summary>
    public void OnTouchThreeTab1Button() {
      SelectThreeTab(1);
    }

    /// <summary>
    /// 左右3分割された場合に使うタブ2のボタンが押された.
    /// </summary>
    public void OnTouchThreeTab2Button() {
      SelectThreeTab(2);
    }

    /// <summary>
    /// 左右3分割された場合に使うタブ3のボタンが押された.
    /// </summary>
    public void OnTouchThreeTab3Button() {
      SelectThreeTab(3);
    }

    /// <summary>
    /// Okボタンが押された.
    /// </summary>
    public void OnOkButton() {
      // Only panels recorded in _isInitSettingList commit their values; the list is then cleared
      // so a second press commits nothing again.
      _closeType = eCloseType.Ok;

      for (int i = 0; i < _isInitSettingList.Count; i++) {
        _settings[(int)_isInitSettingList[i]].OnPressOk();
      }
      
      SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);

      _isInitSettingList.Clear();
      _openAnime = OPEN_ANIME.CLOSE;
      _mask.gameObject.SetActive(true);
    }

    /// <summary>
    /// Cancelボタンが押された.
    /// </summary>
    public void OnCancelButton() {
      _closeType = eCloseType.Cancel;

      // Cancel reaches every non-null panel, initialized or not, and leaves _isInitSettingList
      // unchanged.
      for (int i = 0; i < _settings.Length; i++) {
        if (_settings[i] != null) {
          _settings[i].OnPressCancel();
        }
      }

      SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);

      _openAnime = OPEN_ANIME.CLOSE;
      _mask.gameObject.SetActive(true);
    }

    /// <summary>
    /// サウンド差異計測へ移動.
    /// </summary>
    public void GotoSoundGapTest() {
      // Leaving for the gap test or the tutorial skips both OnPressOk and OnPressCancel on the
      // panels.
      _closeType = eCloseType.GapTest;
      _openAnime = OPEN_ANIME.CLOSE;
      _mask.gameObject.SetActive(true);
    }

    /// <summary>
    /// チュートリアルライブへ移動.
    /// </summary>
    public void GotoTutolialLive() {
      _closeType = eCloseType.TutorialLive1;
      _openAnime = OPEN_ANIME.CLOSE;
      _mask.gameObject.SetActive(true);
    }

    /// <summary>
    /// noteType別のリソースをダウンロード.
    /// </summary>
    private IEnumerator DownloadNotesType(eSettingType type, bool isMenu, eDispSettingType setting, System.Action fnDone) {
      // Collects one asset name per note-type index, from 0 up to the Disp panel's count, and
      // hides the background until the download finishes.
      _isLoading = true;

      DispSetting disp = _settings[(int)eSettingType.Disp].GetComponent<DispSetting>();
      _downloadList.Clear();

      _bg.enabled = false;
      for (int i = 0; i < disp.GetNoteTypeCount(); i++) {
        _downloadList.Add(NoteType.GetAssetName(i));
      }

      // After the assets are loaded, fnDone builds the Disp UI, the background is shown again and
      // Open runs, which clears _isLoading.
      yield return StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_downloadList, () => {
        fnDone();
        _bg.enabled = true;
        Open(type, isMenu, setting);
      }));
    }

    /// <summary>
    /// バックボタン押下.
    /// </summary>
    public void OnPushBackButton() {
      // The back key does nothing while loading or in commu mode, and triggers Cancel only while
      // the popup object is active.
      if (_isLoading) {
        return;
      }

      if (_dispFrom == eDispFrom.Commu) {
        return;
      }
      else if (gameObject.activeSelf) {
        OnCancelButton();
      }
    }

    #endregion
  }
}
