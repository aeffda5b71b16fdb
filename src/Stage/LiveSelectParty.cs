/*
 * Runs the live party selection screen, where the player picks which unit performs a chosen live,
 * medley, tour rehearsal or music video and then starts it. AddLoadResource must run first: it
 * decides `_liveStatus`, resolves the selected unit and live data, builds the medley
 * recommendation list, and queues card, voice, song and background assets before calling LoadData.
 * When loading ends, FinishLoad runs Init, which builds the texture dictionaries and the two
 * swapping plates through Create, then waits for the in/out animator before asking the scene
 * manager to start. Input stays locked until FinshSceneInAnimation sets `_isFinishSceneIn`, and
 * `_isPlayAnime` and `_isChangeScene` gate further paging and button presses. Leaving the view
 * goes through PrepareEndView, which first sends pending unit edits to the server, or a live start
 * request when the player confirms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// Overrides the LiveSelectViewBase hooks (AddLoadResource, FinishLoad, StartViewProcess,
    /// OnClickBackButton, OnPushOsBackKey, PrepareEndView) and keeps `_selectIndex` as a 1-based
    /// unit number shared by the plates, the indicators, the unit label and TempData.
    /// </summary>
    public class LiveSelectParty : LiveSelectViewBase
    {
        /// <summary>
        /// 左右矢印でめくると出現させるプレートの数
        /// 半分で表示しているため、実際の数の半分値にしている
        /// ※ 2枚ならＯＫ、3枚以上はＮＧ(左右でチラつくため)
        /// </summary>
        const int CREATE_PLATE_NUM = 2;

        /// <summary>
        /// 難易度リボンのパス
        /// index, 1はイージー、2はスタンダード、3はハード、4はエキスパート
        /// 5はマスター
        /// 6はマスタープラス
        /// </summary>
        const string DIFFICULTY_RIBBON_PATH = "icon_live_difficulty_{0:00}";
        /// <summary>
        /// mv用難易度リボンのパス
        /// </summary>
        const string MV_RIBBON_PATH = "icon_live_difficulty_05";
        /// <summary>
        /// Used instead of the formatted DIFFICULTY_RIBBON_PATH when the selected difficulty equals
        /// LiveDefine.eDifficulty.MasterPlus, in both the medley rehearsal branch and the
        /// normal/tour branch of SetMusicData.
        /// </summary>
        const string MASTER_PLUS_RIBBON_PATH = "icon_live_difficulty_06";

        /// <summary>
        /// 音楽アイコンのパス
        /// index 1はキュート、2はクール、3はパッション
        /// </summary>
        const string MUSIC_ICON_PATH = "icon_type_{0:00}";

        /// <summary>
        /// スタミナ不足でライブ開始を押したときにスタミナ回復ポップアップを遅延表示する時間
        /// </summary>
        public const float STAMINA_POPUP_DELAY_TIME = 0.3f;
        /// <summary>
        /// Indexes bits in `_taskRequestFlags`; Max is not a task but the bit count passed to the
        /// BitArray constructor, so a new task flag must be added above it.
        /// </summary>
        public enum eTaskFlag {
            liveStart,
            Max,
        }
        /// <summary>
        /// The liveStart bit is set while a StartConnect or StartRehearsalConnect request is
        /// running, so a second start of either coroutine does nothing; every response,
        /// network-failure and server-error callback clears it again, and Start clears all bits.
        /// </summary>
        BitArray _taskRequestFlags = new BitArray((int)eTaskFlag.Max);

        /// <summary>
        /// イベントボーナスタイプ
        /// </summary>
        public enum eEventBonus
        {
            /// <summary>
            /// None (0) suppresses the medley bonus sprite and text in Init; the other values are
            /// compared against `_eventBonusType`, which comes from the master medley data's
            /// medleyType.
            /// </summary>
            None,
            Vocal,
            Dance,
            Visual
        };

        /// <summary>
        /// プレートをずらす方向
        /// </summary>
        public enum eDirection
        {
            /// <summary>
            /// Names the slide direction, not the unit order: right steps `_selectIndex` down
            /// (previous unit) and left steps it up (next unit), so a drag toward negative x calls
            /// LeftMove and the left arrow button calls RightMove.
            /// </summary>
            right,
            left
        };
        /// <summary>
        /// ライブタイプ
        /// </summary>
        public enum eLiveStatus
        {
            /// <summary>
            /// Chosen once in AddLoadResource from TempData: the MV flag wins, then medley play
            /// mode, then tour play mode, and anything else becomes Normal.
            /// </summary>
            Normal,
            Mv,
            Medley,
            Tour,

        };
        /// <summary>
        /// プレートの移動距離量
        /// </summary>
        const int MOVE_DIST = 100;
        /// <summary>
        /// 楽曲をフェードインさせる時間
        /// </summary>
        const int SOUND_FADE_TIME = 1000;

        /// <summary>
        /// Both positions are applied in Init only when the selected live's event type is 1,
        /// together with the alternate stamina sprites, and the two sprites are then resized to
        /// their new images.
        /// </summary>
        readonly Vector3 ATAPON_STAMINA_TITLE_POS = new Vector3(168.0f, -12.0f, 0.0f);
        readonly Vector3 ATAPON_STAMINA_FRAME_POS = new Vector3(168.0f, -12.0f, 0.0f);


        /// <summary>
        /// Maps a live or medley type (keys 1 to 4) to a static text whose placeholder SetMusicData
        /// fills with a fixed 30; a type outside 1 to 4 makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        readonly Dictionary<int, StaticText.TextId> _staticTextTypeBonus = new Dictionary<int, StaticText.TextId>()
        {
            { 1,StaticText.TextId.LiveSelect0051 },
            { 2,StaticText.TextId.LiveSelect0052 },
            { 3,StaticText.TextId.LiveSelect0053 },
            { 4,StaticText.TextId.LiveSelect0054 },
        };

        /// <summary>
        /// The card id fills both placeholders, so card 100001 becomes
        /// "Card/100001/card/card_100001_s"; the "_m" pair is used for MV plates, and the default
        /// paths supply the texture stored under key 0 for empty slots.
        /// </summary>
        const string CARD_NAME = "Card/{0}/card/card_{0}_s";
        const string MV_CARD_NAME = "Card/{0}/card/card_{0}_m";
        const string DEFAULT_CARD_NAME = "Card/Default/icon_card_default_s";
        const string DEFAULT_MV_CARD_NAME = "Card/Default/icon_card_default_m";
        /// <summary>
        /// Heights handed to the stamina heal sequence in PushLiveStartButton right before it is
        /// activated and opened with a delay.
        /// </summary>
        const int USE_STAMINA_POPUP_HEIGHT = 476;
        const int BUY_STAMINA_POPUP_HEIGHT = 516;

        /// <summary>
        /// The first sprite and the x offsets and line fill apply only for lives with event type 1:
        /// the offsets are added to the current local x positions inside SetStaminaText, and the
        /// title sprite is set in Init only when the event atlas is found.
        /// </summary>
        const string ATAPON_STAMINA_TITLE_SPRITE ="ev_101_text_plate_005";
        const float ATAPON_STAMINA_POS_OFFSET_X = -15.0f;
        const float ATAPON_NOW_STAMINA_TEXT_POS_OFFSET_X = 10.0f;
        const float ATAPON_LINE_FILL_AMOUNT = 0.245f;
        const string ATAPON_STAMINA_FRAME_SPRITE = "plate_01_l";
        /// <summary>
        /// Filled with the medley bonus type as two digits, so bonus type 2 gives
        /// "frame_live_event_02_2".
        /// </summary>
        const string MEDLEY_BONUS_SPRITE_NAME = "frame_live_event_{0:D2}_2";

        /// <summary>
        /// イベント用背景を取得する時のIDの元
        /// ドキュメントには0から指定するとあるが
        /// 既に実装されている処理が1始まりである
        /// </summary>
        const int BASE_BG_ID = 4000;

        /// <summary>
        /// Static text ids used for the title bar explanation, the stamina usage format and the
        /// start and solo button labels; GetStaticText resolves them at the time of each call.
        /// </summary>
        const StaticText.TextId STATIC_TEXT_TITLE_BAR_MAIN = StaticText.TextId.LiveSelect0001;
        const StaticText.TextId STATIC_TEXT_TITLE_BAR_EXPLAIN = StaticText.TextId.LiveSelect0002;
        const StaticText.TextId STATIC_TEXT_TITLE_BAR_EXPLAIN_REHEARSAL = StaticText.TextId.LiveSelect0112;
        const StaticText.TextId STATIC_TEXT_USED_STAMINA = StaticText.TextId.LiveSelect0022;
        const StaticText.TextId STATIC_TEXT_LIVE_START = StaticText.TextId.LiveSelect0021;
        const StaticText.TextId STATIC_TEXT_REHEARSAL_START = StaticText.TextId.LiveSelect0111;
        const StaticText.TextId STATIC_TEXT_SOLO_OFF = StaticText.TextId.LiveSelect0063;
        const StaticText.TextId STATIC_TEXT_SOLO_ON = StaticText.TextId.LiveSelect0064;
        const StaticText.TextId STATIC_TEXT_SOLO_VER = StaticText.TextId.LiveSelect0117;
        const StaticText.TextId STATIC_TEXT_ANOTHER_VER = StaticText.TextId.LiveSelect0118;
        const StaticText.TextId STATIC_TEXT_TITLE_BAR_MV_EXPLAIN = StaticText.TextId.LiveSelect0067;
        const StaticText.TextId STATIC_TEXT_MV_START = StaticText.TextId.LiveSelect0068;
        const int TEXT_DATA_SELECT_UNIT = 14;           // 「MEMBERを選択してください」
        /// <summary>
        /// Indices into the EventMedley category of MasterString; the three bonus texts carry a {0}
        /// that Init fills with the matching TempData bonus percent.
        /// </summary>
        const int INDEX_STR_MEDLEY_TAB_LEFT = 16;       // 「メドレーおすすめ」
        const int INDEX_STR_MEDLEY_TAB_RIGHT = 17;      // 「メンバー選択」
        const int INDEX_STR_MEDLEY_BONUS_VOCAL_TEXT = 40;     // 「Vocalボーナス +{0}%」
        const int INDEX_STR_MEDLEY_BONUS_DANCE_TEXT = 41;     // 「Danceボーナス +{0}%」
        const int INDEX_STR_MEDLEY_BONUS_VISUAL_TEXT = 42;    // 「Visualボーナス +{0}%」

        const int INDEX_STR_MEDLEY_TITLEBAR_EXPLAIN = 78;// 説明文 (ライブに含める)
        const int INDEX_STR_TOUR_BONUS = 124;                 //「{0}ボーナス！」
        const int INDEX_STR_TOUR_TITLE_EXPLAIN = 135;         // 説明文 (ライブに含める)

        /// <summary>
        /// `_nowStamina` shows the current stamina or event item count, and `_usedStamina` shows
        /// `_usedStaminaTextStr` formatted with the remaining amount first and the cost second.
        /// </summary>
        [SerializeField]
        private UILabel _nowStamina;
        [SerializeField]
        private UILabel _usedStamina;
        [SerializeField]
        UISprite _staminaTitleText;
        [SerializeField]
        UISprite _staminaTitleFrame;
        /// <summary>
        /// Hidden for medley, MV, master plus on non-event lives, rehearsals and random song
        /// selection, so code that writes the stamina labels does not imply they are visible.
        /// </summary>
        [SerializeField]
        GameObject _staminaInfo;
        [SerializeField]
        UISprite _staminaLine;
        [SerializeField]
        private UILabel _typeBonusText;
        [SerializeField]
        private UILabel _musicName;
        [SerializeField]
        private UISprite _musicIcon;
        [SerializeField]
        private UISprite _musicRibbon;
        /// <summary>
        /// Quality switch button; its icon and text are refreshed by SetQualityButtonImage in Init
        /// and again when the quality popup closes.
        /// </summary>
        [SerializeField]
        private StageButton2D _liveSwitchButton;
        [SerializeField]
        private UISprite _liveSwitchButtonIcon;
        [SerializeField]
        private UISprite _liveSwitchButtonText;
        [SerializeField]
        private StageButton2D _liveSettingButton;
        [SerializeField]
        private UISprite _liveSettingButtonIcon;
        [SerializeField]
        private UISprite _liveSettingButtonText;
        [SerializeField]
        private StageButton2D _liveStartButton;
        /// <summary>
        /// Shown by Init and SetIndex only when the live has the Another sound type or the center
        /// card's solo value equals the live's music id; both methods hide it for medley and tour.
        /// </summary>
        [SerializeField]
        private StageButton2D _liveSoloButton;
        [SerializeField]
        private UILabel _liveStartButtonText;
        [SerializeField]
        private UILabel _liveSoloButtonVerText;
        [SerializeField]
        private UILabel _liveSoloButtonText;
        [SerializeField]
        StageButton2D _arrowLButton;
        [SerializeField]
        StageButton2D _arrowRButton;
        /// <summary>
        /// Parent of the two instantiated plates; its BoxCollider is disabled in tutorial_type_2,
        /// which stops the drag input that would page units.
        /// </summary>
        [SerializeField]
        GameObject _partyPlateParent;
        /// <summary>
        /// Receives drag start, move and end events, which Init forwards to OnTouchStart,
        /// OnTouchMoved and OnTouchEnded.
        /// </summary>
        [SerializeField]
        LiveSelectPartyTouch _partyPlateTouch;
        /// <summary>
        /// Used only when GameDefine.UNIT_ADD_ENABLE is false; its selectIndex is zero-based, hence
        /// the `_selectIndex - 1` conversions.
        /// </summary>
        [SerializeField]
        LiveSelectPartyIndicators _indicators;
        [SerializeField]
        GameObject _partyPlatePrefab;
        [SerializeField]
        GameObject _partyMvPlatePrefab;
        [SerializeField]
        ViewInOutAnime _viewInOutAnime;
        /// <summary>
        /// Owns the card info, supporter, download, duplicate, unit select and master plus popups;
        /// IsOpen() is checked by most buttons so they do nothing while one is shown.
        /// </summary>
        [SerializeField]
        LiveSelectPartyPopupManager _popupManager;
        /// <summary>
        /// Both shop sequences are activated only when a live start fails the stamina check;
        /// CloseStaminaPopup is the callback that resumes the flow.
        /// </summary>
        [SerializeField]
        ShopHealStaminaSequence _staminaHealClass;
        [SerializeField]
        ShopBuyJewelSeqence _jewelBuyClass;
        /// <summary>
        /// Instantiated only for tutorial_type_2, in which case `_tutorialClass` is set from it.
        /// </summary>
        [SerializeField]
        GameObject _tutorialObject;
        /// <summary>
        /// Re-targeted in Awake to the main camera and the live select base object.
        /// </summary>
        [SerializeField]
        UIAnchor _upAnchor;
        /// <summary>
        /// The unit select button is shown only when UNIT_ADD_ENABLE is true; the label shows the
        /// selected and maximum unit as "selected/max".
        /// </summary>
        [SerializeField]
        StageButton2D _unitSelectButton;
        [SerializeField]
        UILabel _unitNoLabel;

        /// <summary>
        /// Both tabs and the bonus sprite get the medley atlas in Init; outside medley they keep
        /// whatever the scene set.
        /// </summary>
        [SerializeField]
        UISprite _recommendTabLeft;
        [SerializeField]
        UISprite _recommendTabRight;
        [SerializeField]
        UISprite _eventBonusSprite;
        [SerializeField]
        UILabel _eventBonusText;
        /// <summary>
        /// Tab index 0 is Recommend and 1 is Normal, matching the eSwitchButtonStatus values used
        /// as indices in Init and OnFinishAnime.
        /// </summary>
        [SerializeField]
        SwitchButton _recommendSwitchButton;
        /// <summary>
        /// Instantiated once in Init for rehearsals; `_rehearsalPopup` stays null otherwise, which
        /// PushLiveStartButton and OnPushOsBackKey check before using it.
        /// </summary>
        [SerializeField]
        GameObject _prefabRehearsalConfirm;
        private LiveSelectRehearsalConfirmPopup _rehearsalPopup;

        /// <summary>
        /// Created lazily by SetupNextTutorial the first time an unfinished tutorial is found.
        /// </summary>
        [SerializeField]
        private GameObject _prefabTutorialTextureManager;
        private TutorialTextureManager _tutorialTextureManager;

        /// <summary>
        /// True from the moment a tutorial starts loading until FinishTutorial; while it is set,
        /// OnPushOsBackKey returns without doing anything.
        /// </summary>
        private bool _isTutorial;

        /// <summary>
        /// Parallel lists: entry i of the help list is paired with entry i of the texture list, and
        /// Start adds the party entry always and the costume entry only for MV.
        /// </summary>
        private List<TutorialDefine.eTutorialHelp> _tutorialList = new List<TutorialDefine.eTutorialHelp>();
        private List<TutorialTextureView.TutorialId> _tutorialTextureList = new List<TutorialTextureView.TutorialId>();

        /// <summary>
        /// イベントボーナスタイプ インデックス
        /// MasterMedleyTypeData参照
        /// </summary>
        int _eventBonusType;

        /// <summary>
        /// Parameter tab of the plate on screen, read before each swap so that in Normal lives
        /// SetIndex can open the incoming plate on the same tab.
        /// </summary>
        LiveSelectPartyPlate.eParameterStatus _nowParameterStatus;
        /// <summary>
        /// ライブタイプ
        /// </summary>
        private eLiveStatus _liveStatus;

        /// <summary>
        /// 現在のユニットインデックス
        /// </summary>
        private int _selectIndex;

        /// <summary>
        ///  プレート
        /// </summary>
        List<LiveSelectPartyPlate> _plateLists;

        /// <summary>
        /// ライブ曲再生フラグ
        /// </summary>
        private bool _liveSceneFlag;

        /// <summary>
        /// シーンのIn演出が終わったか
        /// </summary>
        private bool _isFinishSceneIn;

        /// <summary>
        /// 画面が遷移したか
        /// </summary>
        private bool _isChangeScene;

        /// <summary>
        /// 選択中のライブデータ
        /// </summary>
        WorkLiveData.LiveData _selectLiveData;

        /// <summary>
        /// Card in slot 0 of the selected unit, or the first recommended card in medley recommend
        /// mode; null when slot 0 is empty. Solo availability and solo playback read it.
        /// </summary>
        WorkCardData.CardData _selectCenterCardData;

        /// <summary>
        /// 選択中のライブ詳細データ
        /// </summary>
        WorkLiveDetailData.LiveDetailData _selectLiveDetailData;

        /// <summary>
        /// スタミナ消費テキスト
        /// </summary>
        string _usedStaminaTextStr;
        /// <summary>
        /// プレート上のカードアイコンのテクスチャ
        /// </summary>
        Dictionary<int, Texture2D> _textureList;

        /// <summary>
        /// For MV, a separate dictionary of small card textures under the same card ids; for every
        /// other status Init makes it the same dictionary instance as `_textureList`. The popup
        /// manager receives it as its card icons.
        /// </summary>
        Dictionary<int, Texture2D> _smallTextureList;

        /// <summary>
        /// メドレーのおすすめメンバー
        /// </summary>
        List<int> _recommendPartyList;

        #region フラグ変数
        /// <summary>
        /// タッチされているか
        /// </summary>
        private bool _onTouchFlag;
        /// <summary>
        /// タッチの方向と距離を保存する用
        /// </summary>
        Vector2 _dragDist;
        /// <summary>
        /// プレートを移動させたか
        /// </summary>
        private bool _isMoved;
        /// <summary>
        /// プレートアニメーションを再生しているか
        /// </summary>
        private bool _isPlayAnime;
        /// <summary>
        /// スタミナ回復ポップアップが開いているか
        /// </summary>
        private bool _isActiveStaminaPopup;
        /// <summary>
        /// 開演時に再生するアタポンの台詞SE
        /// </summary>
        int _seCardId;


        #endregion

        /// <summary>
        /// Set only in tutorial_type_2; FinshSceneInAnimation starts it once the in animation ends.
        /// </summary>
        private LiveSelectPartyTutorial _tutorialClass;
        /// <summary>
        /// 編成モードのボタンの状態
        /// </summary>
        public enum eSwitchButtonStatus
        {
            Recommend,  //  おすすめモード
            Normal,     //編成モード
        }
        /// <summary>
        /// メンバー編成モードのボタンの状態
        /// </summary>
        eSwitchButtonStatus _switchButtonStatus;
        // IDを指定しない表記への置き換え
        public enum eUnitId
        {
            /// <summary>
            /// Value 0 matches the `_selectUnitId` that PushLiveStartButton writes when a medley
            /// starts from the recommended members.
            /// </summary>
            Recommend = 0x0,
        };

        /// <summary>
        /// Built in StartUnitEditTask from the main unit id and the scene manager's edit
        /// dictionary.
        /// </summary>
        MemberUnitEditTask _memberUnitEditTask;


        #region 外部アクセス用プロパティ

        /// <summary>
        /// プレートのコンポーネントリスト
        /// </summary>
        public List<LiveSelectPartyPlate> plateLists
        {
            // Returns the list itself, which is null until Init runs and holds exactly
            // CREATE_PLATE_NUM plates after Create.
            get { return _plateLists; }
        }

        #endregion

        #region Unity標準メソッド
        /// <summary>
        /// Both singletons must already exist when this view wakes up, because the anchor is bound
        /// to the main camera and to the live select root before any layout runs.
        /// </summary>
        private void Awake()
        {
            // アタポンライブの時には強制的にTitleBarが出るので、選択画面表示時にはフッター側に表示を切り替える必要がある
            // それの為の設定
            _upAnchor.uiCamera = (SingletonMonoBehaviour<SceneManager>.instance.mainCamera);
            _upAnchor.container = SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetBaseObject();  // 描画ルートオブジェクトを指定
        }

        /// <summary>
        /// Builds the tutorial lists, clears the task flags, hides footer items for random song
        /// selection and installs the costume change callback.
        /// </summary>
        private void Start()
        {
            TempData tempData = SingletonMonoBehaviour<TempData>.instance;
            _tutorialList.Add(TutorialDefine.eTutorialHelp.LiveSelectParty);
            _tutorialTextureList.Add(TutorialTextureView.TutorialId.Live_SELECT_PARTY);
            // MV adds a second tutorial pair, so SetupNextTutorial can chain the party help and
            // the costume help.
            if (tempData.liveTemp.isMV)
            {
                _tutorialList.Add(TutorialDefine.eTutorialHelp.CostumeSelect);
                _tutorialTextureList.Add(TutorialTextureView.TutorialId.CostumeSelect);
            }

            _taskRequestFlags.SetAll(false);
            _viewInOutAnime.Init(false, true);
            UpdateFooter();

            // 編集画面より戻ってきた場合はクリアしない
            if (SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetPreViewId()
                !=
                LiveSelectSceneManager.eViewId.Live_Select_Member_Edit)
            {
                // Pending unit edits are kept only when coming back from member edit, so edits
                // made there survive until PrepareEndView saves them.
                SingletonMonoBehaviour<LiveSelectSceneManager>.instance.unitEditDictionary.Clear();
            }

            // When a costume changes, the visible plate is redrawn and the unit is queued for
            // saving: the key is the current count, so {0:3} plus an edit on unit 5 gives {0:3,
            // 1:5}, and a second edit on unit 5 is ignored by ContainsValue.
            SingletonMonoBehaviour<CostumeSelectManager>.instance.callbackChangeCostume = (int unitSerialIndex, int costumeId) => 
            {
                for (int i = 0; i < CREATE_PLATE_NUM; i++)
                {
                    if (_plateLists[i].status == LiveSelectPartyPlate.ePlateStatus.In)
                    {
                        _plateLists[i].SetData(_textureList);
                    }
                }

                LiveSelectSceneManager liveSelectSceneManager = SingletonMonoBehaviour<LiveSelectSceneManager>.instance;
                if (!liveSelectSceneManager.unitEditDictionary.ContainsValue(_selectIndex))
                {
                    int key = liveSelectSceneManager.unitEditDictionary.Count;
                    liveSelectSceneManager.unitEditDictionary.Add(key, _selectIndex);
                }
            };
        }
        #endregion

        /// <summary>
        /// VIEW用のロード処理追加(オーバーライド用)
        /// </summary>
        override public void AddLoadResource()
        {
            // Decides the live status, title bar text and start label, resolves the unit and live
            // data, and queues every asset that FinishLoad and Init read back; it ends by starting
            // the load.
            SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_TITLE_BAR_MAIN));

            TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

            // MV
            if (tempData.isMV)
            {
                // MV takes priority over any play mode and uses its own explanation and start
                // text.
                _liveStatus = eLiveStatus.Mv;
                SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplainWithOutline(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_TITLE_BAR_MV_EXPLAIN));
                _liveStartButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_MV_START);
            }
            else if (tempData._playMode == TempData.LiveTempData.eLivePlayMode.medley)
            {
                // Outside a rehearsal, the medley hides some title bar buttons and shows the
                // normal explanation; a rehearsal shows the medley text from MasterString instead.
                if (!tempData._isRehearsal)
                {
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarButtonEnable(false, true);
                    string fooString_1 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_TITLE_BAR_EXPLAIN);
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplainWithOutline(fooString_1);
                }
                else
                {
                    SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplainWithOutline(
                            SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_MEDLEY_TITLEBAR_EXPLAIN));
                }
                // Medley always switches the title bar to the short length, rehearsal or not.
                SingletonMonoBehaviour<SceneManager>.instance.SetLengthType(TitleBar.eLengthType.Short);
                _liveStatus = eLiveStatus.Medley;
            }
            else if (tempData._playMode == TempData.LiveTempData.eLivePlayMode.tour)
            {
                _liveStatus = eLiveStatus.Tour;
                // Tour and Normal differ only in the status set; both pick the rehearsal
                // explanation text when `_isRehearsal` is true.
                int staticText = tempData._isRehearsal ? ( int)StaticText.TextId.LiveSelect0163 : (int)STATIC_TEXT_TITLE_BAR_EXPLAIN;
                string fooString_1 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText((StaticText.TextId)staticText);
                SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplainWithOutline(fooString_1);
            }
            else
            {
                _liveStatus = eLiveStatus.Normal;
                int staticText = tempData._isRehearsal ? (int)StaticText.TextId.LiveSelect0163 : (int)STATIC_TEXT_TITLE_BAR_EXPLAIN;
                string fooString_1 = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText((StaticText.TextId)staticText);
                SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplainWithOutline(fooString_1);
            }

            // MV skips this, so its start label stays STATIC_TEXT_MV_START and
            // `_usedStaminaTextStr` stays unset, which is fine because SetStaminaText hides
            // stamina for MV.
            if (!tempData.isMV)
            {
                _usedStaminaTextStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_USED_STAMINA);
                if (tempData._isRehearsal)
                {
                    _liveStartButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_REHEARSAL_START);
                    _liveStartButtonText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_24);
                }
                else
                {
                    _liveStartButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_LIVE_START);
                    _liveStartButtonText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_28);
                }
            }


            NGUISurpport.SetTextFormat(_liveStartButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);


            // ユニットIDが登録されていない場合はメインユニットの情報を設定する
            if ((int)tempData._selectUnitId == 0)
            {
                if (SingletonMonoBehaviour<WorkDataManager>.instance.unitData.GetMainUnit() == null)
                {
                    tempData._selectUnitId = 1;
                }
                else
                {
                    tempData._selectUnitId = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.GetMainUnit().unitId;
                }
            }

            WorkUnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData;
            WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;

            // `_selectIndex` is the 1-based unit number shown by the plates; the medley branch
            // below may overwrite it.
            _selectIndex = tempData._selectUnitId;

            // In a medley, a stored selectedMedleyUnitId of 0 means recommend mode; a nonzero id
            // means the player's own unit.
            if (_liveStatus == eLiveStatus.Medley)
            {
                int medleyUnitId = (int)SingletonMonoBehaviour<LocalData>.instance.livePlay.selectedMedleyUnitId;

                // 編集画面より戻ってきた場合以外は、存在していない場合はクリアする
                if (SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetPreViewId() != LiveSelectSceneManager.eViewId.Live_Select_Member_Edit
                    && medleyUnitId != 0)
                {
                    // ユニットに編成されているメンバーに0が含まれる場合は存在していないとみなす
                    for (int serialIndex = 0; serialIndex < 5; serialIndex++)
                    {
                        // Unless returning from member edit, a stored medley unit with any empty
                        // slot among its five is treated as gone: the stored id is reset to 0 in
                        // LocalData and, when present, in LocalDataManager's data, which falls
                        // back to recommend mode.
                        if ((int)unitData.dictionary[medleyUnitId].GetUnitSerial(serialIndex) == 0)
                        {
                            SingletonMonoBehaviour<LocalData>.instance.livePlay.selectedMedleyUnitId = 0;
                            medleyUnitId = 0;
                            if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                            {
                                // ローカルデータにも保存
                                LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                localLiveData.selectedMedleyUnitId = 0;
                            }

                            break;
                        }
                    }
                }

                // Recommend mode still needs a valid unit index for the plates, so it uses 1.
                if (medleyUnitId == 0)
                {
                    _selectIndex = 1;
                }
                else
                {
                    _selectIndex = (int)SingletonMonoBehaviour<LocalData>.instance.livePlay.selectedMedleyUnitId;
                }
                tempData._selectUnitId = _selectIndex;
                // `_selectLiveData` stays null for a medley outside rehearsal; later code checks
                // for null before reading it in that case.
                _selectLiveData = null;

                // メドレー練習中
                if (tempData._isRehearsal)
                {
                    WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
                    // An unknown live id still gets a LiveData object built through SetId, so
                    // music id, sound type and backgrounds can be read.
                    if (workDataManager.liveData.dicitionary.ContainsKey(tempData._liveId))
                    {
                        _selectLiveData = workDataManager.liveData.dicitionary[tempData._liveId];
                    }
                    else
                    {
                        _selectLiveData = new WorkLiveData.LiveData();
                        _selectLiveData.SetId((int)tempData._liveId, false, false, 0);
                    }

                    // BGM回りのデータ登録
                    string songName = string.Format("l/song_{0:D4}.acb", _selectLiveData.GetMusicId());
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData(songName, false);

                    // リソースを追加で読み込む
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadDataWithCreateTexture(LiveSelectDownloadManager.eTextureType.Live_Bg, 0);
                }
                else
                {
                    // リソースを追加で読み込む
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadDataWithCreateTexture(LiveSelectDownloadManager.eTextureType.Live_Bg, BASE_BG_ID + tempData._medleyType);
                    // Outside rehearsal, the background id is BASE_BG_ID plus the medley type
                    // (type 2 gives 4002), and the sub background uses the medley type directly;
                    // SetMusicData reads the same ids back.
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadDataWithCreateTexture(LiveSelectDownloadManager.eTextureType.Live_Sub_Bg, tempData._medleyType);
                }

                // メドレーのイベントボーナス
                WorkMedleyUserData.MedleyUserData medleyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
                // The medley's bonus type comes from the master data entry of the current event in
                // the player's medley data.
                MasterMedleyData.MedleyData timsMedleyData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData.Get((int)medleyUserData.eventId);
                _eventBonusType = (int)timsMedleyData.medleyType;

                // メドレー開催中イベントボーナス
                SetRecommendPartyList();

                // Must follow SetRecommendPartyList, since `_switchButtonStatus` still holds its
                // default Recommend and SetCenterCardData then reads `_recommendPartyList[0]`,
                // which needs at least one recommended card.
                SetCenterCardData();
                // おすすめメンバーのカードアセットとカードボイスファイルを取得する
                for (int i = 0; i < _recommendPartyList.Count; ++i)
                {
                    WorkCardData.CardData memberCard = cardData.GetCardDataWithSerial(_recommendPartyList[i]);

                    // カードアセットの登録
                    string songName = string.Format("card_{0:D6}_s.unity3d", memberCard.GetCardId());
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData(songName, false);

                    // ボイスの登録
                    if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice((int)memberCard.GetCardId()) == true)
                    {
                        string voiceName = string.Format("v/card_{0}.acb", memberCard.GetCardId());
                        SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData(voiceName, false);
                    }
                }
            }
            else
            {
                //リーダーを決めるため
                SetCenterCardData();

                // Same lookup as the medley rehearsal: owned live data when present, otherwise a
                // LiveData built from the id alone.
                WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
                if (workDataManager.liveData.dicitionary.ContainsKey(tempData._liveId))
                {
                    _selectLiveData = workDataManager.liveData.dicitionary[tempData._liveId];
                }
                else
                {
                    _selectLiveData = new WorkLiveData.LiveData();
                    _selectLiveData.SetId((int)tempData._liveId, false, false, 0);
                }

                // ソロ曲が再生していない場合は設定しておく
                if (SingletonMonoBehaviour<AudioManager>.instance.IsPlayingSong() == false)
                {
                    // 曲再生前にソロ曲が存在する場合はソロ曲でセットアップする
                    if ((_selectCenterCardData != null
                        && SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile(string.Format("l/song_{0:D4}_{1:D3}.acb", _selectCenterCardData.GetSoloValue(), _selectCenterCardData.GetCharaId())))
                        || (int)_selectLiveData.GetSoundType() == (int)LiveDefine.eSoundType.Another)
                    {
                        // When a solo or another version exists, a nonzero `_soundType` keeps the
                        // earlier choice; otherwise the normal version is forced to play.
                        if ((int)tempData._soundType != 0)
                        {
                            SetSoloMode(true, true, true);
                        }
                        else
                        {
                            SetSoloMode(false, true, true);
                        }
                    }
                    else
                    {
                        SetSoloMode(false, true, true);
                    }
                }
                else
                {
                    // 曲再生中の場合はランダムで選ばれた曲が再生されていてアタポンで開くケースなので、通常モードにしておく
                    // 曲は再生しない
                    SetSoloMode(false, false, false);
                }

                // 通常ライブでリソースを取得する場合はライブ背景に上書きする必要があるので、取得用のテーブルを使用せず直接設定する
                int liveBackGroundId = (int)_selectLiveData.GetLiveBg();
                // During a live season, outside tutorial_type_2, the background id is replaced by
                // the season table for this live; SetMusicData repeats the same choice so the
                // loaded texture and the displayed one match.
                MasterLiveSeasonData.LiveSeasonData liveSeasonData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveSeasonData.GetNowLiveSeasonData();
                if (liveSeasonData != null && tempData._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
                {
                    liveBackGroundId = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveBgReplace.GetLiveBg((int)liveSeasonData.id, (int)_selectLiveData.GetId(), (int)_selectLiveData.GetLiveBg());
                }

                //背景
                if (tempData._isRehearsal)
                {
                    // Rehearsal always loads background 0, the same id SetMusicData shows for
                    // rehearsals.
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadDataWithCreateTexture(LiveSelectDownloadManager.eTextureType.Live_Bg, 0);
                }
                else
                {
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadDataWithCreateTexture(LiveSelectDownloadManager.eTextureType.Live_Bg, liveBackGroundId);
                }
                // The sub background is keyed by the live's cyalume value.
                SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadDataWithCreateTexture(LiveSelectDownloadManager.eTextureType.Live_Sub_Bg, (int)_selectLiveData.GetCyalume());
            }

            // カードアセットを取得
            // MVはサイズが違う
            string name = "card_{0:D6}_sm.unity3d";

            //MV以外は通常サイズのアセットを取得
            if (_liveStatus == eLiveStatus.Normal || _liveStatus == eLiveStatus.Medley || _liveStatus == eLiveStatus.Tour)
            {
                // Normal, medley and tour use the small "_s" card bundles; only MV keeps the "_sm"
                // name set above.
                name = "card_{0:D6}_s.unity3d";

                // サポーターのカードは通常ライブのみ取得する
                if (_liveStatus == eLiveStatus.Normal)
                {
                    // Only Normal lives load the supporter's card, since only there can it be
                    // shown as a guest.
                    string targetName = string.Format(name, tempData._selectSupporterInfo.cardData.GetCardId());
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData(targetName, false);
                }
            }

            // Loaded for the default card images used by empty slots.
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData("card_default.unity3d", false);
            // Walks unit ids 1 to 18 with five slots each and queues the card bundle of every
            // filled slot; the dictionary must hold all 18 units, or the indexer throws.
            for (int id = 1; id <= 18; id++)
            {
                //メンバーが設定されているカードのみ取得する
                for (int i = 0; i < 5; i++)
                {
                    int cardSerialId = (int)unitData.dictionary[id].GetUnitSerial(i);
                    if (cardSerialId != 0)
                    {
                        WorkCardData.CardData card = cardData.GetCardDataWithSerial(cardSerialId);
                        string targetName = string.Format(name, card.GetCardId());
                        SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData(targetName, true);

                        // センターは保持しておく
                        if (i == 0 && SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.IsVoice((int)card.GetCardId()) == true)
                        {
                            // Only the center slot's voice is queued, because the live start line
                            // is spoken by the center card.
                            string voiceName = string.Format("v/card_{0}.acb", card.GetCardId());
                            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData(voiceName, false);
                        }
                    }
                }
            }

            // The costume manager builds its list of bundles for all units, and that list is
            // appended to the same load before LoadData starts.
            SingletonMonoBehaviour<CostumeSelectManager>.instance.CreateAllUnitAssetBundleList();
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadDataList(SingletonMonoBehaviour<CostumeSelectManager>.instance.loadCostumeAssetList);

            // Starts the queued load; FinishLoad runs when it ends.
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.LoadData();
        }

        /// <summary>
        /// VIEW用のロード処理追加(オーバーライド用) ロード時間計測用
        /// </summary>
        override public void FinishLoad()
        {
            // Costume bundles must be finished and their textures loaded before Init, because Init
            // builds plates that show them; the wait coroutine is started by name, so renaming it
            // breaks this call.
            SingletonMonoBehaviour<CostumeSelectManager>.instance.FinishDownload();
            SingletonMonoBehaviour<CostumeSelectManager>.instance.LoadAllUnitTextures();
            Init();
            StartCoroutine("WaitViewInOutAnimeInit");
        }

        /// <summary>
        /// _viewInOutAnimeが初期化を終えるまで待機する
        /// </summary>
        IEnumerator WaitViewInOutAnimeInit()
        {
            // Counts unscaled-per-frame time so the scene start is delayed by at least half a
            // second even if the animator is ready sooner.
            var timer = 0.0f;

            while (true)
            {
                timer += Time.deltaTime;

                //_viewInOutAnimeの初期化が終わり、かつ待機時間を過ぎた場合アニメーションを許可する
                if (_viewInOutAnime.isInit && timer >= 0.5f)
                {
                    // Both conditions are required: the animator must be initialised and at least
                    // 0.5 seconds must have passed.
                    break;
                }

                yield return null;
            }
            // Only now is the scene manager told it may start the view.
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.PreparedSceneStart();
        }

        /// <summary>
        /// 開始アニメーション中に呼ぶ初期化
        /// </summary>
        override public void StartViewProcess()
        {
            // Turning the object off and on runs OnDisable and OnEnable again on its components
            // before the in animation starts.
            gameObject.SetActive(false);
            gameObject.SetActive(true);

            TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // リハーサルメドレーを開始する時にはタイトルバーを隠しておけるようにフッター側のタイトルバーは表示しない
            if (tempData.isMV || tempData._isRehearsal)
            {
                // MV and rehearsals hide the header.
                SingletonMonoBehaviour<SceneManager>.instance.SetHeaderActive(false);
            }

            // NGUI's EventDelegate resolves the target method by its name string, so
            // "FinshSceneInAnimation" must match the method exactly, spelling included.
            var callBack = new EventDelegate(this, "FinshSceneInAnimation");
            _viewInOutAnime.SetInCallBack(callBack);
            _viewInOutAnime.PlayInAnimation(true);
            SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();

            // Tutorials start together with the in animation, so the screen mask can cover the
            // view while the tutorial textures load.
            SetupNextTutorial();
        }

        /// <summary>
        /// Shows the first tutorial in `_tutorialList` not yet finished, and FinishTutorial calls
        /// it again so the remaining ones follow one by one.
        /// </summary>
        private void SetupNextTutorial()
        {
            TempData tempData = SingletonMonoBehaviour<TempData>.instance;
            if(tempData.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2 ||
               tempData.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tour )
            {
                // tutorial_type_2 and tour never show these help tutorials.
                return;
            }

            var tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
            for (int i = 0; i < _tutorialList.Count; ++i)
            {
                if (tutorialData.IsTutorialFinish(_tutorialList[i]) == false)
                {
                    if (_tutorialTextureManager == null)
                    {
                        // The texture manager is created on first need and reused for later
                        // tutorials in the chain.
                        _tutorialTextureManager = NGUITools.AddChild(gameObject, _prefabTutorialTextureManager).GetComponent<TutorialTextureManager>();
                        _tutorialTextureManager.Create();
                    }

                    // The mask blocks input while the tutorial textures load; OpenTutorial lifts
                    // it.
                    SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);

                    _tutorialTextureManager.Init(_tutorialTextureList[i]);
                    _tutorialTextureManager.StartLoad(FinishLoadTutorial);
                    // The tutorial is marked finished and saved as soon as loading starts, not
                    // when the player closes it.
                    SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish(_tutorialList[i], true);
                    SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();

                    _isTutorial = true;
                    // Only one tutorial is started per call; the rest wait for FinishTutorial.
                    break;
                }
            }
        }

        /// <summary>
        /// Opens the loaded tutorial and passes the finish, open and close callbacks that toggle
        /// the mask and continue the chain.
        /// </summary>
        void FinishLoadTutorial()
        {
            _tutorialTextureManager.FinishLoad();
            _tutorialTextureManager.Open(FinishTutorial, OpenTutorial, CloseTutorial);
            _isTutorial = true;
        }

        void OpenTutorial()
        {
            SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
        }

        void CloseTutorial()
        {
            SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(true);
        }

        /// <summary>
        /// Clears the mask and the flag, then looks for the next unfinished tutorial.
        /// </summary>
        void FinishTutorial()
        {
            SingletonMonoBehaviour<SceneManager>.instance.SetMaskActive(false);
            _isTutorial = false;
            SetupNextTutorial();
        }

        /// <summary>
        /// LiveSelectPartyの初期化
        /// </summary>
        void Init()
        {
            //プレートのリストを作る
            _plateLists = new List<LiveSelectPartyPlate>();

            // SetMusicData must run before SetStaminaText: for non-medley lives it re-fetches
            // `_selectLiveData`, which SetStaminaText then reads.
            SetMusicData();

            SetStaminaText();

            UpdateFooter();

            TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

            // `_selectLiveData` is null for a medley outside rehearsal, so the null check comes
            // first; event type 1 swaps in the event stamina art.
            if (_selectLiveData != null && (int)_selectLiveData.GetEventType() == 1)
            {
                // アタポンライブの場合はスタミナ表示をアタポン用に切り替える
                UIAtlas ataponAtlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Atapon/AtaponCommon");
                // The title sprite changes only when the event atlas is found, but the frame
                // sprite and both positions change either way.
                if (ataponAtlas != null)
                {
                    _staminaTitleText.atlas = ataponAtlas;
                    _staminaTitleText.spriteName = ATAPON_STAMINA_TITLE_SPRITE;
                }
                _staminaTitleFrame.spriteName = ATAPON_STAMINA_FRAME_SPRITE;
                _staminaTitleText.transform.localPosition = ATAPON_STAMINA_TITLE_POS;
                _staminaTitleFrame.transform.localPosition = ATAPON_STAMINA_FRAME_POS;
                ResourcesManager.ResizeUISprite(_staminaTitleText);
                ResourcesManager.ResizeUISprite(_staminaTitleFrame);

            }
            else if (_liveStatus == eLiveStatus.Medley)
            {
                // メドレー練習中
                if (tempData._isRehearsal && !SingletonMonoBehaviour<AudioManager>.instance.IsPlayingSong())
                {
                    // A rehearsal medley with no song playing starts the normal version of its
                    // live song.
                    SetSoloMode(false, true, true);
                }

                // メドレー演出を有効化
                UIAtlas medleyAtlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Medley/MedleyCommon");
                MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
                //タブ
                _recommendTabLeft.atlas= medleyAtlas;
                _recommendTabRight.atlas= medleyAtlas;
                _eventBonusSprite.atlas = medleyAtlas;
                // 属性ボーナス
                if (_eventBonusType != (int)eEventBonus.None)
                {
                    // The bonus sprite name uses the bonus type, so type 2 gives
                    // "frame_live_event_02_2".
                    _eventBonusSprite.gameObject.SetActive(true);
                    _eventBonusSprite.spriteName = string.Format(MEDLEY_BONUS_SPRITE_NAME, _eventBonusType);
                    // Default is stacked on the Vocal case, so any bonus type that is neither
                    // Dance nor Visual shows the Vocal text with the vocal bonus percent.
                    switch (_eventBonusType)
                    {
                        case (int)eEventBonus.Vocal:
                        default:
                            _eventBonusText.text = string.Format(masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_MEDLEY_BONUS_VOCAL_TEXT),
                                                                 tempData._medleyVocalBonusPercent);
                            break;
                        case (int)eEventBonus.Dance:
                            _eventBonusText.text = string.Format(masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_MEDLEY_BONUS_DANCE_TEXT),
                                                                 tempData._medleyDanceBonusPercent);
                            break;
                        case (int)eEventBonus.Visual:
                            _eventBonusText.text = string.Format(masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_MEDLEY_BONUS_VISUAL_TEXT),
                                                                 tempData._medleyVisualBonusPercent);
                            break;
                    }
                }

                // メンバー編成obj　ON
                _recommendSwitchButton.gameObject.SetActive(true);
                // SwitchButton
                _recommendSwitchButton.Init();
                // Tab 0 (Recommend) is the initial tab; the Normal tab is chosen further down when
                // a medley unit is stored.
                _recommendSwitchButton.defaultActiveIndex = 0;
                _recommendSwitchButton.SetText((int)eSwitchButtonStatus.Recommend, masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_MEDLEY_TAB_LEFT));
                _recommendSwitchButton.SetText((int)eSwitchButtonStatus.Normal, masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_MEDLEY_TAB_RIGHT));
                // The EventDelegate finds PushRecommendSwitchButton by name, and parameters[0] is
                // its status argument, so each tab calls the same method with its own status.
                var medleyRecommendTab = new EventDelegate(this, "PushRecommendSwitchButton");
                medleyRecommendTab.parameters[0].value = eSwitchButtonStatus.Recommend;     // Indexを指定
                _recommendSwitchButton.SetCallbackFunc((int)eSwitchButtonStatus.Recommend, medleyRecommendTab);
                var medleyNormalTab = new EventDelegate(this, "PushRecommendSwitchButton");
                medleyNormalTab.parameters[0].value = eSwitchButtonStatus.Normal;
                _recommendSwitchButton.SetCallbackFunc((int)eSwitchButtonStatus.Normal, medleyNormalTab);
            }
            else if (_liveStatus == eLiveStatus.Tour)
            {
                // TOURリハーサル演出を有効化
                if (tempData._isRehearsal && !SingletonMonoBehaviour<AudioManager>.instance.IsPlayingSong())
                {
                    // A tour rehearsal with no song playing starts the normal version, as the
                    // medley rehearsal does.
                    SetSoloMode(false, true, true);
                }
            }

            //プレート上に表示している用のカードテクスチャのリスト
            _textureList = new Dictionary<int, Texture2D>();
            // Only MV needs a second dictionary; the others use `_textureList` for both sizes.
            if (_liveStatus == eLiveStatus.Mv)
            {
                //ミニカードテクスチャのリスト小さい方を70×70に
                _smallTextureList = new Dictionary<int, Texture2D>();
            }

            WorkUnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData;
            WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;

            // カードテクスチャを取得
            // MVはサイズが違う
            string name = CARD_NAME;
            string defaultName = DEFAULT_CARD_NAME;

            // MV plates use the "_m" textures and their own default.
            if (_liveStatus == eLiveStatus.Mv)
            {
                name = MV_CARD_NAME;
                defaultName = DEFAULT_MV_CARD_NAME;
            }
            else if (_liveStatus == eLiveStatus.Medley)
            {
                // メドレーのカードアイコン設定
                for (int i = 0; i < _recommendPartyList.Count; ++i)
                {
                    // Recommended cards are added first; ContainsKey skips cards whose texture is
                    // already loaded.
                    WorkCardData.CardData memberCard = cardData.GetCardDataWithSerial(_recommendPartyList[i]);
                    if (!_textureList.ContainsKey((int)memberCard.GetCardId()))
                    {
                        Texture2D tex2d = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(name, memberCard.GetCardId()), true) as Texture2D;
                        _textureList.Add((int)memberCard.GetCardId(), tex2d);
                    }
                }

                // カードテクスチャマップにデフォルトIDが登録されていない場合は登録する
                if (!_textureList.ContainsKey(0))
                {
                    // Key 0 holds the default texture that plates use for empty slots.
                    Texture2D tex2d = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(defaultName, true) as Texture2D;
                    _textureList.Add(0, tex2d);
                }
            }
            else if (_liveStatus == eLiveStatus.Tour && !_textureList.ContainsKey(0))
            {
                // Tour only needs the default texture before the unit loop.
                Texture2D tex2d = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(defaultName, true) as Texture2D;
                // カードテクスチャマップにデフォルトIDが登録されていない場合は登録する
                _textureList.Add(0, tex2d);
            }

            // Same 18 units by five slots as in AddLoadResource; each card id is loaded once and
            // later slots reuse it.
            for (int id = 1; id <= 18; id++)
            {
                //メンバーが設定されているカードのみ取得する
                for (int i = 0; i < 5; i++)
                {
                    int cardSerialId = (int)unitData.dictionary[id].GetUnitSerial(i);
                    if (cardSerialId != 0)
                    {
                        WorkCardData.CardData card = cardData.GetCardDataWithSerial(cardSerialId);
                        if (!_textureList.ContainsKey((int)card.GetCardId()))
                        {
                            // In MV the main dictionary gets the "_m" texture and the small
                            // dictionary gets the "_s" texture for the same card id.
                            UnityEngine.Texture2D tex2d = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(name, card.GetCardId()), true) as UnityEngine.Texture2D;
                            _textureList.Add((int)card.GetCardId(), tex2d);
                            if (_liveStatus == eLiveStatus.Mv)
                            {
                                tex2d = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(CARD_NAME, card.GetCardId()), true) as UnityEngine.Texture2D;
                                _smallTextureList.Add((int)card.GetCardId(), tex2d);
                            }
                        }
                    }
                    // メンバーが未設定のスロットに用のデフォルトIDを登録する
                    else if (!_textureList.ContainsKey(0))
                    {
                        // The first empty slot found registers the default under key 0; later
                        // empty slots reuse it.
                        Texture2D tex2d = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(defaultName, true) as Texture2D;
                        _textureList.Add(0, tex2d);
                        if (_liveStatus == eLiveStatus.Mv)
                        {
                            tex2d = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(DEFAULT_CARD_NAME, true) as Texture2D;
                            _smallTextureList.Add(0, tex2d);
                        }
                    }
                }
            }

            // For non-MV, both fields then refer to one dictionary, so the popup icons and the
            // plate icons share textures.
            if (_liveStatus != eLiveStatus.Mv)
            {
                _smallTextureList = _textureList;
            }

            // ソロ曲切り替えボタンをインターバルなしで素早く連打されたときにプレートがずれる不具合を防止するため、ボタンのクリック処理に挟んでいる再生停止、再生予約をやめて、チェンジソロ関数をOnPressにし、連打されたときには押されている間再生を繰り返すようにしておく
            var changeSoloModeProc = new EventDelegate(this, "PushChangeSoloMode");

            // Added to onClick, so each click toggles the version once.
            _liveSoloButton.onClick.Add(changeSoloModeProc);

            // Medley and tour never offer a solo version; an Another live always shows the button;
            // otherwise it is shown when the center card's solo value equals the live's music id.
            if (_liveStatus == eLiveStatus.Medley || _liveStatus == eLiveStatus.Tour)
            {
                _liveSoloButton.gameObject.SetActive(false);
            }
            else if (_selectLiveData != null && (int)_selectLiveData.GetSoundType() == (int)LiveDefine.eSoundType.Another)
            {
                _liveSoloButton.gameObject.SetActive(true);
                // SetSoloMode(false) resets `_soundType` to 0 and the label to the normal version,
                // and may restart the normal song.
                SetSoloMode(false);
            }
            else if (_selectCenterCardData != null && (int)_selectCenterCardData.GetSoloValue() == (int)_selectLiveData.GetMusicId())
            {
                _liveSoloButton.gameObject.SetActive(true);
                SetSoloMode(false);
            }
            else
            {
                _liveSoloButton.gameObject.SetActive(false);
            }


            // タップされた場合はOnTouched関数が呼ばれる
            _partyPlateTouch._onDragStartCallBack = () => OnTouchStart();
            // The drag callbacks are wired after the plates are ready, but the handlers still
            // ignore input until `_isFinishSceneIn` is true.
            _partyPlateTouch._onDragCallBack = (Vector2 deltaPos) => OnTouchMoved(deltaPos);
            _partyPlateTouch._onDragEndCallBack = () => OnTouchEnded();


            // Resets all input flags before the plates exist, since Init can run while another
            // view is still animating.
            _onTouchFlag = false;
            _isPlayAnime = false;
            _isMoved = false;
            _isChangeScene = false;
            _isActiveStaminaPopup = false;

            // Cleared here so CloseStaminaPopup retries the live start only after a heal made
            // during this view.
            TempData.instance.liveTemp._checkHealStamina = (CodeStage.AntiCheat.ObscuredTypes.ObscuredBool)false;

            // The popup manager is initialised before its callbacks and data are assigned.
            _popupManager.Init();

            // 楽曲の事前DLフレーム通過後に切り替わるコールバックの設定を行っておく
            _popupManager.SetFinishSoundDownLoadCallback(FinishSoundDownLoad);
            _popupManager.cardIconTextures = _smallTextureList;
            // ライブタイプも渡しておく
            _popupManager.liveStatus = _liveStatus;
            // ユニット選択時のコールバックを設定する
            _popupManager.unitSelectAction = CallbackSelectUnit;

            // Create needs `_textureList`, `_recommendPartyList` and `_selectIndex`, all ready by
            // now.
            Create();

            TempData.instance.unitTempData.CheckUnitAddEnabled();
            // With unit adding enabled, the "selected/max" label replaces the indicators;
            // otherwise the indicators show the zero-based selection and the select button is
            // hidden.
            if (GameDefine.UNIT_ADD_ENABLE)
            {
                _indicators.gameObject.SetActive(false);
                SetUnitNoLabel(_selectIndex, StageUtil.GetUnitMaxNum());
            }
            else
            {
                SetActiveUnitSelectButton(false);
                _indicators.Init();
                _indicators.selectIndex = _selectIndex - 1;  //_selectIndexは ユニットの番号なので、indexに合うように-1している
            }

            // tutorial_type_2 always hides the unit select button.
            if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
            {
                SetActiveUnitSelectButton(false);
            }

            // Also resolved by name; FinishSceneOutAnime ends the view once the out animation
            // completes.
            var callBack = new EventDelegate(this, "FinishSceneOutAnime");
            _viewInOutAnime.SetOutCallBack(callBack);   //プレートのアウトアニメーションが終わったら、呼ばれる関数をコールバックに登録している

            SetQualityButtonImage();
            SetSettingButtonImage();

            // The start button's sound is set for every mode, including the tutorial.
            _liveStartButton._seId = SoundDefine.eSeId.Live_Select_Enter;
            // In tutorial_type_2, plate 0 (the visible one) supplies the objects the tutorial
            // points at, and the settings, quality, arrow and drag controls are switched off.
            if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
            {
                GameObject tutorial = Instantiate(_tutorialObject);
                tutorial.transform.parent = gameObject.transform;
                tutorial.transform.localScale = Vector3.one;
                _tutorialClass = tutorial.GetComponent<LiveSelectPartyTutorial>();
                _tutorialClass.Init();
                _tutorialClass.SetObject(_plateLists[0].GetCenterSkillObject(), _plateLists[0].GetParameterObject(), _liveStartButton, _plateLists[0].GetSupporterMemberButton(), _plateLists[0].GetParameterTabButton());

                //無効化
                _liveSettingButton.gameObject.SetActive(false);
                _liveSwitchButton.gameObject.SetActive(false);
                _arrowLButton.gameObject.SetActive(false);
                _arrowRButton.gameObject.SetActive(false);
                // Disabling the parent's collider stops drags from reaching the plates.
                _partyPlateParent.GetComponent<BoxCollider>().enabled = false;
                if (!GameDefine.UNIT_ADD_ENABLE)
                {
                    _indicators.SetActive(false);
                }
                // タイトル説明テキスト
                SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(string.Empty);
            }
            else
            {
                // Only outside the tutorial does the start button call PushLiveStartButton.
                var liveStartButtonCallback = new EventDelegate(this, "PushLiveStartButton");
                _liveStartButton.onClick.Add(liveStartButtonCallback);
            }

            // Restores the medley mode: a stored unit id of 0 opens the recommend tab, and any
            // other id selects the Normal tab and calls the handler for it.
            if (_liveStatus ==eLiveStatus.Medley)
            {
                if (SingletonMonoBehaviour<LocalData>.instance.livePlay.selectedMedleyUnitId == 0)
                {
                    //おすすめモードに切り替え
                    PushRecommendSwitchButton(eSwitchButtonStatus.Recommend);
                }
                else
                {
                    //メンバーモードに切り替え
                    _recommendSwitchButton.activeIndex = (int)eSwitchButtonStatus.Normal;
                    // `activeIndex` is set before the handler so the tab graphic matches the
                    // Normal mode the handler applies.
                    PushRecommendSwitchButton(eSwitchButtonStatus.Normal);
                }
            }

            // メドレー練習
            bool isRehearsal = SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal;
            // A rehearsal instantiates its confirm popup under this view and hides the stamina
            // block.
            if (isRehearsal)
            {
                //リハーサル確認ポップアップを生成
                GameObject _objPopup = UnityEngine.Object.Instantiate(_prefabRehearsalConfirm);
                // Unity's object truth check guards against a failed instantiate before the
                // component is read.
                if (_objPopup)
                {
                    _objPopup.transform.SetParent(gameObject.transform, false);
                    _rehearsalPopup = _objPopup.GetComponent<LiveSelectRehearsalConfirmPopup>();
                }

                if (_staminaInfo != null)
                {
                    // Inside the rehearsal branch `isRehearsal` is true, so this hides the stamina
                    // block.
                    _staminaInfo.SetActive(!isRehearsal);
                }
            }
        }

        /// <summary>
        /// ViewInOutAnimeクラスから呼ばれる動作
        /// シーンの演出が終わったらに押せるように
        /// </summary>
        void FinshSceneInAnimation()
        {
            // From here on touch, arrows and most buttons accept input.
            _isFinishSceneIn = true;
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.FinishSceneInAnime();

            // チュートリアル処理
            if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
            {
                _tutorialClass.StartTutorial();
            }
            else if (_liveStatus != eLiveStatus.Medley || _switchButtonStatus != eSwitchButtonStatus.Recommend)
            {
                // After returning from member edit with a duplicate flagged in TempData, the
                // duplicate popup opens, except in medley recommend mode or when another popup is
                // open.
                if (SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetPreViewId() == LiveSelectSceneManager.eViewId.Live_Select_Member_Edit &&
                    SingletonMonoBehaviour<TempData>.instance.liveTemp._isDuplicatePopup &&
                    _popupManager.IsOpen() == false)
                {
                    _popupManager.OpenDuplicatePopup();
                }
            }
        }

        /// <summary>
        /// プレートを作る
        /// ComponentはLiveSelectPartyPlateを参照
        /// </summary>
        public void Create()
        {

            //ライブタイプがmv
            GameObject ui;
            // MV uses its own plate prefab; every other status uses the party plate.
            if (_liveStatus == eLiveStatus.Mv)
            {
                ui = _partyMvPlatePrefab;
            }
            else
            {
                ui = _partyPlatePrefab;
            }

            //2枚分作る
            for (int i = 0; i < CREATE_PLATE_NUM; i++)
            {
                // プレートを作る
                var inputUI = Instantiate(ui) as GameObject;
                // Each plate is parented under `_partyPlateParent`.
                inputUI.transform.SetParent(_partyPlateParent.transform);
                
                LiveSelectPartyPlate plate = inputUI.GetComponent<LiveSelectPartyPlate>();
                // Init runs before the live status and medley data are given to the plate, and
                // MedleyInit runs after the recommendation list is set.
                plate.Init();
                plate.liveStatus = _liveStatus;
                if (_liveStatus == eLiveStatus.Medley)
                {
                    plate.recommendPartyList = _recommendPartyList;
                    plate.MedleyInit();
                }
                
                //２枚作ったうち、１枚は、画面に移さず、アニメーションで移動させている、
                //１枚は画面表示用
                //画面表示用に名前をつけて、データをセットしている
                if (i == 0)
                {
                    // Plate 0 starts on screen with the selected unit, and only it gets the
                    // animation callback, so OnFinishAnime runs when plate 0 finishes, whichever
                    // way the plates move.
                    plate.SetInitScreenPosition();
                    plate.index = _selectIndex;
                    plate.SetData(_textureList);

                    //コールバック設定
                    var callBack = new EventDelegate(this, "OnFinishAnime");
                    plate.SetAnimeCallBack(callBack);

                    _nowParameterStatus = plate.nowParameterStatus;

                    // The start button follows the visible plate's isMax flag; SetIndex and
                    // PushRecommendSwitchButton update it the same way.
                    if (plate.isMax)
                    {
                        _liveStartButton.isEnabled = true;
                    }
                    else
                    {
                        _liveStartButton.isEnabled = false;
                    }

                }
                else
                {
                    // Plate 1 starts at the off-screen animation position and is filled by
                    // SetIndex just before it slides in.
                    plate.SetInitAnimePosition();
                }

                // Press opens card info and click opens member edit; both plates share the same
                // handlers.
                plate.SetCardIconCallbackOnPress((int index, bool guestFlg) => PushCardIcon(index, guestFlg));
                plate.SetCardIconCallbackOnClick((int index) => ClickCardIcon(index));
                //ゲストモードのサポートカードのイベント
                if (_liveStatus == eLiveStatus.Normal || _liveStatus == eLiveStatus.Medley || _liveStatus == eLiveStatus.Tour)
                {
                    // MV plates get no supporter button handler or supporter data.
                    var supporterCallBack = new EventDelegate(this, "PushSupporterButton");
                    plate.SetCallBackFuncForSupportButton(supporterCallBack);
                    plate.SetSupporterData(_textureList);
                }
                _plateLists.Add(plate);
            }

        }

        /// <summary>
        /// 画面下部の左のテキストや、楽曲、ソロボタンの有効化
        /// </summary>
        void SetMusicData()
        {
            // The medley takes its name, icon and ribbon from the medley type, or from the live
            // data in a rehearsal.
            if (_liveStatus == eLiveStatus.Medley)
            {
                // 楽曲情報はメドレーは別のクラスから保持している

                // 直前のメドレー情報を取得
                TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

                // 練習中
                if (tempData._isRehearsal)
                {
                    // Rehearsal shows background 0 with no sub background, matching what
                    // AddLoadResource queued.
                    SingletonMonoBehaviour<SceneManager>.instance.SetBg(SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.GetTextureById(LiveSelectDownloadManager.eTextureType.Live_Bg, 0));
                    SingletonMonoBehaviour<SceneManager>.instance.SetSubBg(null);
                    // メドレー練習用の曲情報
                    _musicName.text = string.Format(LiveDefine.MUSIC_NAME_STR[(int)_selectLiveData.GetType()], _selectLiveData.GetMusicName());
                    // The type fills two digits, so type 1 gives "icon_type_01".
                    NGUISurpport.ChangeSprite(_musicIcon, string.Format(MUSIC_ICON_PATH, (int)_selectLiveData.GetType()));
                    int fooDiffNo = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty;
                    // Master plus has its own ribbon; other difficulties format their number, so
                    // difficulty 3 gives "icon_live_difficulty_03".
                    if (fooDiffNo == (int)LiveDefine.eDifficulty.MasterPlus)
                    {
                        NGUISurpport.ChangeSprite(_musicRibbon, MASTER_PLUS_RIBBON_PATH);
                    }
                    else
                    {
                        NGUISurpport.ChangeSprite(_musicRibbon, string.Format(DIFFICULTY_RIBBON_PATH, fooDiffNo));
                    }
                }
                else
                {
                    // Same ids as queued: background 4000 plus the medley type, and the sub
                    // background by type.
                    SingletonMonoBehaviour<SceneManager>.instance.SetBg(SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.GetTextureById(LiveSelectDownloadManager.eTextureType.Live_Bg, BASE_BG_ID + tempData._medleyType));
                    SingletonMonoBehaviour<SceneManager>.instance.SetSubBg(SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.GetTextureById(LiveSelectDownloadManager.eTextureType.Live_Sub_Bg, tempData._medleyType), true);
                    // Outside rehearsal the medley has no single live, so `_selectLiveData` is
                    // cleared here as well.
                    _selectLiveData = null;
                    // The medley name is looked up through LiveDefine.MEDLEY_MUSIC_NAME_INDEX,
                    // using the medley type as the index.
                    _musicName.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMedley, LiveDefine.MEDLEY_MUSIC_NAME_INDEX[tempData._medleyType]);
                    NGUISurpport.ChangeSprite(_musicIcon, string.Format(MUSIC_ICON_PATH, tempData._medleyType));
                    NGUISurpport.ChangeSprite(_musicRibbon, string.Format(DIFFICULTY_RIBBON_PATH, (int)tempData._selectDifficulty));

                }
                // ボーナス値は30で固定
                _typeBonusText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(_staticTextTypeBonus[tempData._medleyType]), 30);
            }
            else
            {
                // 直前のライブ情報を取得
                TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;

                // 練習中
                if (tempData._isRehearsal)
                {
                    // Rehearsal shows background 0 with no sub background, as in the medley
                    // branch.
                    SingletonMonoBehaviour<SceneManager>.instance.SetBg(SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.GetTextureById(LiveSelectDownloadManager.eTextureType.Live_Bg, 0));
                    SingletonMonoBehaviour<SceneManager>.instance.SetSubBg(null);
                }
                else
                {
                    // ライブ背景に対する情報替え処理
                    int liveBackGroundId = (int)_selectLiveData.GetLiveBg();
                    // Repeats the season background replacement from AddLoadResource so the
                    // texture asked for is the one that was loaded.
                    MasterLiveSeasonData.LiveSeasonData liveSeasonData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveSeasonData.GetNowLiveSeasonData();
                    if (liveSeasonData != null && SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode != TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
                    {
                        liveBackGroundId = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveBgReplace.GetLiveBg((int)liveSeasonData.id, (int)_selectLiveData.GetId(), (int)_selectLiveData.GetLiveBg());
                    }
                    SingletonMonoBehaviour<SceneManager>.instance.SetBg(SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.GetTextureById(LiveSelectDownloadManager.eTextureType.Live_Bg, liveBackGroundId));
                    SingletonMonoBehaviour<SceneManager>.instance.SetSubBg(SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.GetTextureById(LiveSelectDownloadManager.eTextureType.Live_Sub_Bg, (int)_selectLiveData.GetCyalume()), true);
                }

                // Re-fetches the live data from TempData rather than trusting the field set during
                // loading.
                WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
                if (workDataManager.liveData.dicitionary.ContainsKey(tempData._liveId))
                {
                    _selectLiveData = workDataManager.liveData.dicitionary[tempData._liveId];
                }
                else
                {
                    _selectLiveData = new WorkLiveData.LiveData();
                    _selectLiveData.SetId((int)tempData._liveId, false, false, 0);
                }

                _musicName.text = string.Format(LiveDefine.MUSIC_NAME_STR[(int)_selectLiveData.GetType()], _selectLiveData.GetMusicName());
                NGUISurpport.ChangeSprite(_musicIcon, string.Format(MUSIC_ICON_PATH, (int)_selectLiveData.GetType()));
                // Normal and tour show the difficulty ribbon and the type bonus; MV shows the MV
                // ribbon and hides the bonus text.
                if (_liveStatus == eLiveStatus.Normal || _liveStatus == eLiveStatus.Tour)
                {
                    int fooDiffNo = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty;
                    if (fooDiffNo == (int)LiveDefine.eDifficulty.MasterPlus)
                    {
                        NGUISurpport.ChangeSprite(_musicRibbon, MASTER_PLUS_RIBBON_PATH);
                    }
                    else
                    {
                        NGUISurpport.ChangeSprite(_musicRibbon, string.Format(DIFFICULTY_RIBBON_PATH, fooDiffNo));
                    }
                    // The type bonus text is keyed by the live's type, so the type must be 1 to 4
                    // for the dictionary lookup.
                    _typeBonusText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(_staticTextTypeBonus[(int)_selectLiveData.GetType()]), 30);
                }
                else
                {
                    NGUISurpport.ChangeSprite(_musicRibbon, MV_RIBBON_PATH);
                    _typeBonusText.gameObject.SetActive(false);
                }

            }
        }

        /// <summary>
        /// スタミナテキストを作る
        /// この画面登録時のみ要求スタミナが変化する為、登録時に作成する
        /// </summary>
        void SetStaminaText()
        {
            // Medley does not use stamina, so the block is hidden and nothing else is computed.
            if (_liveStatus == eLiveStatus.Medley)
            {
                // メドレーはスタミナを使用しない
                _staminaInfo.SetActive(false);
                return;
            }

            // The detail entry for TempData's detail id must exist, or the dictionary indexer
            // throws.
            _selectLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];
            WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
            if (_liveStatus == eLiveStatus.Mv)
            {
                //MV
                _staminaInfo.SetActive(false);
            }
            else if ((int)_selectLiveData.GetEventType() == 0 && 
                _selectLiveDetailData != null && 
                (int)_selectLiveDetailData.GetDifficultyType() == (int)LiveDefine.eDifficulty.MasterPlus)
            {
                // マスタープラスであればスタミナ表示欄を非表示にする
                _staminaInfo.SetActive(false);

            }
            else if ((int)_selectLiveData.GetEventType() == 1)
            {
                // アタポンライブ中
                WorkAtaponUserData.AtaponUserData ataponUserData = SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData;
                // For event type 1 the block shows the event item count and cost instead of
                // stamina.
                _nowStamina.text = ataponUserData.eventItemNum.ToString();
                MasterAtaponDetail.AtaponDetail ataponDetailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterAtaponDetail.GetAtaponDetail((int)ataponUserData.eventId, (int)_selectLiveDetailData.GetId());
                // The ratio is turned into a whole multiplier rounded half up: ratio 150 gives
                // (int)(1.5 + 0.5) = 2, so a cost of 20 uses 40 items and 100 items display as 60
                // left.
                int useStamina = (int)ataponDetailData.costValue * (int)(((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectEventItemRatio * 0.01f) + 0.5f);
                _usedStamina.text = string.Format(_usedStaminaTextStr, (int)ataponUserData.eventItemNum - useStamina, useStamina);

                // 見た目場調整
                Vector3 staminaPos = _staminaInfo.transform.localPosition;
                // The offsets are added to the current positions each time this branch runs.
                staminaPos.x += ATAPON_STAMINA_POS_OFFSET_X;
                _staminaInfo.transform.localPosition = staminaPos;

                Vector3 nowStaminaTextPos = _nowStamina.transform.localPosition;
                nowStaminaTextPos.x += ATAPON_NOW_STAMINA_TEXT_POS_OFFSET_X;
                _nowStamina.transform.localPosition = nowStaminaTextPos;

                _staminaLine.fillAmount = ATAPON_LINE_FILL_AMOUNT;
            }
            else
            {
                // アタポン以外
                TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
                // Normal stamina: remaining is current minus the detail's stamina cost, shown with
                // the cost.
                _nowStamina.text = userData.GetStamina().ToString();
                int resultStamina = userData.GetStamina() - _selectLiveDetailData.GetStamina();
                int useStamina = _selectLiveDetailData.GetStamina();
                // During the event status Atapon with a ratio of at least 100, the cost is scaled
                // and floored: cost 19 at ratio 200 gives floor(38.0) = 38.
                if (SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetEventStatus() == LiveSelectSceneManager.eEventStatus.Atapon &&
                    (int)liveTempData._selectStaminaRatio >= 100)
                {
                    resultStamina = userData.GetStamina() - Mathf.FloorToInt(_selectLiveDetailData.GetStamina() * (int)liveTempData._selectStaminaRatio * 0.01f);
                    useStamina = Mathf.FloorToInt(_selectLiveDetailData.GetStamina() * (int)liveTempData._selectStaminaRatio * 0.01f);
                }
                // Remaining stamina is shown as 0 rather than a negative number: 30 stamina
                // against a cost of 38 shows 0.
                if (resultStamina < 0)
                {
                    resultStamina = 0;
                }

                // `_usedStaminaTextStr` receives the remaining amount as {0} and the cost as {1}.
                _usedStamina.text = string.Format(_usedStaminaTextStr, resultStamina, useStamina);
            }
        }

        /// <summary>
        /// クオリティボタンの画像を設定する
        /// </summary>
        void SetQualityButtonImage()
        {
            // The quality setting is read from TempData's live data, not from saved options.
            LocalData.OptionData.eQualityType qualityType = SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;
            LiveUtils.SetQualityButtonSprite(_liveSwitchButtonIcon, _liveSwitchButtonText, qualityType);
        }

        /// <summary>
        /// 歯車ボタンの画像を設定する
        /// </summary>
        void SetSettingButtonImage()
        {
            // The settings icon depends on the current play mode.
            TempData.LiveTempData.eLivePlayMode liveType = SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode;
            LiveUtils.SetSettingButtonSprite(_liveSettingButtonIcon, _liveSettingButtonText, liveType);
        }

        /// <summary>
        /// メドレーのおすすめメンバーのリストを結果する
        /// </summary>
        void SetRecommendPartyList()
        {
            // These locals are captured by the sort lambda and reset on every comparison, so no
            // value leaks between pairs.
            float xVocalScale, xDanceScale, xVisualScale;
            float yVocalScale, yDanceScale, yVisualScale;
            _recommendPartyList = new List<int>();
            // Holds card ids, not serials, so two copies of the same card cannot both be
            // recommended.
            List<int> duplicateCheck = new List<int>();
            List<WorkCardData.CardData> sortCardList = new List<WorkCardData.CardData>();
            WorkCardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
            TempData.LiveTempData liveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            TempData.RoomTempData roomTempData = SingletonMonoBehaviour<TempData>.instance.roomTemp;

            //ソート用リストの取り出し
            sortCardList = cardData.GetMemberList();

            //ソート
            int xTotalParameter = 0;
            int yTotalParameter = 0;
            // Sorts all member cards by a bonus-weighted total of their three parameters, highest
            // first; List.Sort is not stable, so cards with equal totals may come out in any
            // order.
            sortCardList.Sort((x, y) =>
            {
                //ボーナス分の設定
                xVocalScale = 100.0f;
                xDanceScale = 100.0f;
                xVisualScale = 100.0f;

                yVocalScale = 100.0f;
                yDanceScale = 100.0f;
                yVisualScale = 100.0f;
                //%の設定
                if ((int)x.GetAttribute() == liveTempData._medleyType)
                {
                    // A card whose attribute equals the medley type gains 30 percent on all three
                    // parameters.
                    xVocalScale += 30;
                    xDanceScale += 30;
                    xVisualScale += 30;
                }
                if ((int)y.GetAttribute() == liveTempData._medleyType)
                {
                    yVocalScale += 30;
                    yDanceScale += 30;
                    yVisualScale += 30;
                }

                // The room bonus for the card's attribute and the medley's event bonus percent are
                // added to each scale.
                xVocalScale += roomTempData.liveParameterArray[(int)x.GetAttribute()].percentVocal + liveTempData._medleyVocalBonusPercent;
                xDanceScale += roomTempData.liveParameterArray[(int)x.GetAttribute()].percentDance + liveTempData._medleyDanceBonusPercent;
                xVisualScale += roomTempData.liveParameterArray[(int)x.GetAttribute()].percentVisual + liveTempData._medleyVisualBonusPercent;

                yVocalScale += roomTempData.liveParameterArray[(int)y.GetAttribute()].percentVocal + liveTempData._medleyVocalBonusPercent;
                yDanceScale += roomTempData.liveParameterArray[(int)y.GetAttribute()].percentDance + liveTempData._medleyDanceBonusPercent;
                yVisualScale += roomTempData.liveParameterArray[(int)y.GetAttribute()].percentVisual + liveTempData._medleyVisualBonusPercent;

                // Each parameter is scaled and rounded up on its own: vocal 5000 at a scale of 150
                // gives about 7500, and the three results are summed.
                xTotalParameter = Mathf.CeilToInt((int)x.GetParam(1) * (xVocalScale * 0.01f))
                    + Mathf.CeilToInt((int)x.GetParam(2) * (xDanceScale * 0.01f))
                    + Mathf.CeilToInt((int)x.GetParam(3) * (xVisualScale * 0.01f));

                yTotalParameter = Mathf.CeilToInt((int)y.GetParam(1) * (yVocalScale * 0.01f))
                    + Mathf.CeilToInt((int)y.GetParam(2) * (yDanceScale * 0.01f))
                    + Mathf.CeilToInt((int)y.GetParam(3) * (yVisualScale * 0.01f));

                // Returning -1 for the larger total puts it first, so the list is in descending
                // order.
                if (xTotalParameter > yTotalParameter)
                {
                    return -1;
                }
                else if (xTotalParameter < yTotalParameter)
                {
                    return 1; //yTotalParameterの方が大きい場合、xとyを入れ替える
                }
                else
                {
                    return 0;
                }
            });

            //重複を除いて上位から登録
            int loopCount = 0;
            // Walks the sorted list and keeps the first card of each card id until five serials
            // are collected; with fewer distinct cards the list is shorter.
            for (int i = 0; i < sortCardList.Count; ++i)
            {
                // 被りチェック
                if (duplicateCheck.Contains((int)sortCardList[i].GetCardId()))
                {
                    continue;
                }
                else
                {
                    // The list stores serial ids, which is what the plates, popups and
                    // TempData.SetUnitCardData expect.
                    _recommendPartyList.Add((int)sortCardList[i].serialId);
                    duplicateCheck.Add((int)sortCardList[i].GetCardId());
                    // 配列最大分に達した場合はループを停止
                    ++loopCount;
                    if (loopCount >= 5)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// プレート上でタッチされた時に呼ばれる
        /// </summary>
        public void OnTouchStart()
        {
            //今タッチしているか || シーンが変わったか || Inアニメー希の終わったか
            if (_onTouchFlag || _isChangeScene || !_isFinishSceneIn)
            {
                // Ignores a new touch while one is active, after the scene has started leaving, or
                // before the in animation ends.
                return;
            }

            // メドレーおすすめモード
            if (_liveStatus == eLiveStatus.Medley && _switchButtonStatus == eSwitchButtonStatus.Recommend)
            {
                // プレート操作不可
                return;
            }
            

            //タッチ距離を計測するため、初期化
            _dragDist = Vector2.zero;
            // Each new touch starts a fresh distance count and permits one page change.
            _isMoved = false;
            _onTouchFlag = true;
        }

        /// <summary>
        /// ドラッグ操作されている時に毎フレーム呼ばれる
        /// </summary>
        /// <param name="deltaPos">1フレーム中に移動した距離</param>
        public void OnTouchMoved(Vector2 deltaPos)
        {
            //続けて移動されたくないため、それいか || Inアニメー希の終わったか
            if (_isMoved || _isChangeScene || !_isFinishSceneIn)
            {
                // `_isMoved` allows a single page change per touch, however far the drag goes
                // afterwards.
                return;
            }
            // メドレーおすすめモード
            if (_liveStatus == eLiveStatus.Medley && _switchButtonStatus == eSwitchButtonStatus.Recommend)
            {
                // プレート操作不可
                return;
            }

            //タッチ距離の計測
            _dragDist.x += deltaPos.x;

            //左に動かしたいか
            if (_dragDist.x <= -MOVE_DIST)
            {
                // Horizontal movement accumulates across frames: -60 then -50 reaches -110, which
                // passes -MOVE_DIST and moves to the next unit.
                LeftMove();
                _isMoved = true;
            }
            // 右に動かしたい
            else if (_dragDist.x >= MOVE_DIST)
            {
                RightMove();
                _isMoved = true;
            }
        }

        /// <summary>
        /// プレート上でタッチ処理終了時に呼ばれる
        /// </summary>
        public void OnTouchEnded()
        {
            // Ending the touch only clears the flag; `_isMoved` is reset by the next OnTouchStart.
            _onTouchFlag = false;
        }

        /// <summary>
        /// 右に移動
        /// </summary>
        public void RightMove()
        {
            // Dropped while plates animate, which keeps the two plates from being retargeted
            // mid-slide.
            if (_isPlayAnime || _isChangeScene || !_isFinishSceneIn)
            {
                return;
            }

            // メドレーおすすめモード
            if (_liveStatus == eLiveStatus.Medley && _switchButtonStatus == eSwitchButtonStatus.Recommend)
            {
                // プレート操作不可
                return;
            }

            // アニメーション中は入力受け付けない
            _isPlayAnime = true;

            //indexを変える
            ChangeIndex(eDirection.right);

            //アニメーション
            PlayAnimation(eDirection.right);
        }

        /// <summary>
        /// 左に移動
        /// </summary>
        public void LeftMove()
        {
            //プレートがアニメー中か || シーンが変わったか || Inアニメー希の終わったか
            if (_isPlayAnime || _isChangeScene || !_isFinishSceneIn)
            {
                // Same guards as RightMove; `_isPlayAnime` is set before the index changes and
                // cleared by OnFinishAnime.
                return;
            }

            // メドレーおすすめモード
            if (_liveStatus == eLiveStatus.Medley && _switchButtonStatus == eSwitchButtonStatus.Recommend)
            {
                // プレート操作不可
                return;
            }

            //不可できたらプレートがアニメー中にする
            _isPlayAnime = true;

            //index変更
            ChangeIndex(eDirection.left);

            //アニメーション
            PlayAnimation(eDirection.left);
        }

        /// <summary>
        /// アニメーション
        /// </summary>
        /// <param name="direction">方向</param>
        private void PlayAnimation(eDirection direction)
        {
            // アニメーション再生中はスイッチボタンを非アクティブにする
            if (_recommendSwitchButton != null)
            {
                // The tab switch is disabled while plates move; OnFinishAnime re-enables it.
                _recommendSwitchButton.SetEnable(false);
            }

            //フリップSE
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Flick);

            // The two plates swap roles: the off-screen plate, already filled by SetIndex, slides
            // in while the visible one slides out the other way.
            if (direction == eDirection.left)
            {
                for (int i = 0; i < CREATE_PLATE_NUM; i++)
                {
                    if (_plateLists[i].status == LiveSelectPartyPlate.ePlateStatus.Out)
                    {
                        _plateLists[i].PlayRightInAnimation();
                    }
                    else
                    {
                        _plateLists[i].PlayLeftOutAnimation();
                    }
                }
            }
            else
            {
                for (int i = 0; i < CREATE_PLATE_NUM; i++)
                {
                    if (_plateLists[i].status == LiveSelectPartyPlate.ePlateStatus.Out)
                    {
                        _plateLists[i].PlayLeftInAnimation();
                    }
                    else
                    {
                        _plateLists[i].PlayRightOutAnimation();
                    }
                }
            }
        }

        /// <summary>
        /// ユニット選択ポップアップからのコールバック
        /// </summary>
        /// <param name="unitId"></param>
        public void CallbackSelectUnit(int unitId)
        {
            // Selecting the current unit does nothing, so no animation starts without a change.
            if (unitId == _selectIndex)
            {
                return;
            }

            // The old index only chooses the slide direction after SetIndex has overwritten
            // `_selectIndex`.
            int preIndex = _selectIndex;

            //不可できたらプレートがアニメー中にする
            _isPlayAnime = true;

            //index変更
            SetIndex(unitId);

            //アニメーション
            if (unitId < preIndex)
            {
                // A lower unit id slides as "right", which is the same direction as paging to the
                // previous unit.
                PlayAnimation(eDirection.right); //左
            }
            else
            {
                PlayAnimation(eDirection.left); //右
            }
        }

        /// <summary>
        /// ユニットのインデックスを設定する
        /// </summary>
        /// <param name="selectIndex"></param>
        public void SetIndex(int selectIndex)
        {
            // Wraps the index into 1..GetUnitMaxNum(), stores it in TempData (and for medley in
            // LocalData), updates the center card and solo button, and loads the off-screen plate.
            TempData.LiveTempData TempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            _selectIndex = selectIndex;

            // Out of range values wrap: above the maximum goes to 1, and 0 or below goes to the
            // maximum.
            if (_selectIndex > StageUtil.GetUnitMaxNum())
            {
                _selectIndex = 1; //1にする
            }
            else if (_selectIndex <= 0)
            {
                _selectIndex = StageUtil.GetUnitMaxNum(); //開放済みの最大値にする
            }

            TempData._selectUnitId = _selectIndex;
            if (_liveStatus == eLiveStatus.Medley)
            {
                // Medley also saves the chosen unit so the Normal tab reopens on it.
                SingletonMonoBehaviour<LocalData>.instance.livePlay.selectedMedleyUnitId = _selectIndex;
                if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                {
                    // ローカルデータにも保存
                    LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                    localLiveData.selectedMedleyUnitId = _selectIndex;
                }
            }

            // The center card must be refreshed before the solo checks below read it.
            SetCenterCardData();
            // Same visibility rules as Init; the Another case leaves the current solo choice
            // alone, while the others reset it to the normal version.
            if (_liveStatus == eLiveStatus.Medley || _liveStatus == eLiveStatus.Tour)
            {
                _liveSoloButton.gameObject.SetActive(false);
            }
            else if (_selectLiveData != null && (int)_selectLiveData.GetSoundType() == (int)LiveDefine.eSoundType.Another)
            {
                _liveSoloButton.gameObject.SetActive(true);
            }
            else if (_selectCenterCardData != null && (int)_selectCenterCardData.GetSoloValue() == (int)_selectLiveData.GetMusicId())
            {
                _liveSoloButton.gameObject.SetActive(true);
                SetSoloMode(false);
            }
            else
            {
                _liveSoloButton.gameObject.SetActive(false);
                SetSoloMode(false);
            }

            // Only the off-screen plate is reloaded with the new unit, and the start button
            // follows its isMax because that plate is about to become visible.
            int setIndex = 0;
            for (int i = 0; i < CREATE_PLATE_NUM; i++)
            {
                if (_plateLists[i].status == LiveSelectPartyPlate.ePlateStatus.Out)
                {
                    setIndex = i;
                    _plateLists[i].index = _selectIndex;
                    _plateLists[i].SetData(_textureList);
                    if (_plateLists[i].isMax)
                    {
                        _liveStartButton.isEnabled = true;
                    }
                    else
                    {
                        _liveStartButton.isEnabled = false;
                    }
                }
                else if (_plateLists[i].status == LiveSelectPartyPlate.ePlateStatus.In)
                {
                    // The visible plate's tab is remembered so the incoming plate can show the
                    // same one.
                    _nowParameterStatus = _plateLists[i].nowParameterStatus;
                }
            }


            if (_liveStatus == eLiveStatus.Normal)
            {
                // Only Normal lives carry the parameter tab over to the incoming plate.
                _plateLists[setIndex].SetParameterTab(_nowParameterStatus);
            }


            SetUnitNoLabel(_selectIndex, StageUtil.GetUnitMaxNum());


        }
        /// <summary>
        /// 方向に応じてユニットのインデックスを変更する
        /// </summary>
        /// <param name="direction"></param>
        private void ChangeIndex(eDirection direction)
        {
            // Left steps up to the next unit and right steps down, each wrapping at the ends: with
            // a maximum of 10, left from 10 gives 1 and right from 1 gives 10.
            if (direction == eDirection.left)
            {
                _selectIndex++;

                if (_selectIndex > StageUtil.GetUnitMaxNum())
                {
                    _selectIndex = 1; //１にする
                }
            }
            else
            {
                _selectIndex--;
                if (_selectIndex <= 0)
                {
                    _selectIndex = StageUtil.GetUnitMaxNum(); //開放済みのユニットの最大値にする
                }
            }

            // SetIndex repeats the range check and does the rest of the update.
            SetIndex(_selectIndex);
        }

        private void SetUnitNoLabel(int selectUnitNo, int maxUnitNo)
        {
            // Shows the selection over the maximum, for example "3/10".
            _unitNoLabel.text = string.Format("{0}/{1}", selectUnitNo, maxUnitNo);
            NGUISurpport.SetTextFormat(_unitNoLabel, TextDefine.eFontSize.Size_16, TextDefine.eFontColor.White, TextDefine.eTextType.Normal);
        }

        /// <summary>
        /// 左矢印ボタンが押されたときに呼ばれる
        /// </summary>
        public void PushLeftArrowButton()
        {
            // The left arrow shows the previous unit, which is the "right" slide.
            RightMove();
        }

        /// <summary>
        /// 右矢印ボタンが押されたときに呼ばれる
        /// </summary>
        public void PushRightArrowButton()
        {
            LeftMove();
        }

        /// <summary>
        /// Supporter選択ボタンが押されたとき
        /// </summary>
        public void PushSupporterButton()
        {
            // Ignored while any popup or the stamina popup is open, or before the in animation
            // ends.
            if (_popupManager.IsOpen() || _isActiveStaminaPopup || !_isFinishSceneIn)
            {
                return;
            }

            // For a medley, recommend mode passes the recommended list so the supporter popup can
            // start from it, and Normal mode passes null; both pass the medley type.
            if (_liveStatus == eLiveStatus.Medley)
            {
                // recommendを渡し、それを元にメンバー選択の初期表示を行うかの判定に利用する
                if (_switchButtonStatus == eSwitchButtonStatus.Recommend)
                {
                    // おすすめモード
                    _popupManager.OpenSuppoterPopup(true, _recommendPartyList, SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyType);
                }
                else
                {
                    _popupManager.OpenSuppoterPopup(true, null, SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyType);
                }
            }
            else
            {
                // Other statuses open it with no list and type 0.
                _popupManager.OpenSuppoterPopup(false, null, 0);
            }
        }

        void PushCardIcon(int index, bool guestFlg)
        {
            // A guest press shows the supporter's card only outside medley and tour.
            if (guestFlg)
            {
                if (_liveStatus != eLiveStatus.Medley && _liveStatus != eLiveStatus.Tour)
                {
                    _popupManager.OpenCardInfoPopup(
                        SingletonMonoBehaviour<TempData>.instance.liveTemp._selectSupporterInfo.cardData, guestFlg);
                }
            }
            else 
            {
                // In recommend mode the index refers to the recommended list, otherwise to the
                // slots of the selected unit; an empty slot (serial 0) opens nothing.
                if (_liveStatus == eLiveStatus.Medley && _switchButtonStatus == eSwitchButtonStatus.Recommend)
                {
                    // おすすめモード
                    if (_recommendPartyList[index] != 0)
                    {
                        _popupManager.OpenCardInfoPopup(
                            SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(_recommendPartyList[index]));
                    }
                }
                else
                {
                    WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[_selectIndex];
                    if ((int)unitData.GetUnitSerial(index) != 0)
                    {
                        _popupManager.OpenCardInfoPopup(
                            SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial((int)unitData.GetUnitSerial(index)));
                    }
                }
            }
        }

        void ClickCardIcon(int index)
        {
            // Opening member edit needs a settled screen: no animation, no scene change, no
            // tutorial and not in recommend mode.
            if (!_isFinishSceneIn || _isChangeScene || _isPlayAnime)
            {
                return;
            }

            // チュートリアル中
            if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
            {
                return;
            }

            // メドレーおすすめモード
            if (_liveStatus == eLiveStatus.Medley && _switchButtonStatus == eSwitchButtonStatus.Recommend)
            {
                return;
            }

            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
            TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // TempData records which unit and slot to edit before the view changes.
            tempData._liveSelectEditUnit = _selectIndex;
            tempData._liveSelectEditMember = index;
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView(LiveSelectSceneManager.eViewId.Live_Select_Member_Edit);
        }

        public void PushRecommendSwitchButton(eSwitchButtonStatus status)
        {
            // Ignored after a scene change has begun or while plates animate.
            if (_isChangeScene)
            {
                return;
            }

            // アニメーション処理中は操作無効
            if (_isPlayAnime)
            {
                return;
            }

            bool recoMode = false;
            // The status is stored before anything else, since SetCenterCardData and every touch
            // handler read it.
            _switchButtonStatus = status;
            //　おすすめモードに変更
            if (status == eSwitchButtonStatus.Recommend)
            {
                recoMode = true;
                // Recommend mode hides the arrows and indicators, clears the stored medley unit in
                // LocalData and, when present, LocalDataManager's data, and hides unit select.
                if (!GameDefine.UNIT_ADD_ENABLE)
                {
                    _indicators.gameObject.SetActive(false);
                }
                _arrowLButton.gameObject.SetActive(false);
                _arrowRButton.gameObject.SetActive(false);
                // 使用しているメドレーユニットを保持しているデータを消しておく
                SingletonMonoBehaviour<LocalData>.instance.livePlay.selectedMedleyUnitId = 0;

                if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                {
                    // ローカルデータにも保存
                    LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                    localLiveData.selectedMedleyUnitId = 0;
                }

                // ユニット選択ポップアップは無効
                SetActiveUnitSelectButton(false);
            }
            else
            {
                // 編成モードに
                if (!GameDefine.UNIT_ADD_ENABLE)
                {
                    _indicators.gameObject.SetActive(true);
                }
                _arrowLButton.gameObject.SetActive(true);
                _arrowRButton.gameObject.SetActive(true);
                // Normal mode stores the current unit as the medley unit so it is restored the
                // next time.
                SingletonMonoBehaviour<LocalData>.instance.livePlay.selectedMedleyUnitId = _selectIndex;  // 使用しているメドレーユニットを保持しているデータを更新
                if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                {
                    // ローカルデータにも保存
                    LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                    localLiveData.selectedMedleyUnitId = _selectIndex;
                }

                // ユニット選択ポップアップを有効化
                SetActiveUnitSelectButton(true);
            }

            //　おすすめかどうかの判別フラグ
            for (int i = 0; i < CREATE_PLATE_NUM; i++)
            {
                // Both plates are marked, but only the visible one is redrawn now; the other is
                // redrawn by SetIndex before it slides in.
                _plateLists[i].isRecommend = recoMode;
                if (_plateLists[i].status == LiveSelectPartyPlate.ePlateStatus.In)
                {
                    //　テクスチャを変更する
                    _plateLists[i].SetData(_textureList);
                    // 変更したユニットのstatusが終わっているか確認
                    if (_plateLists[i].isMax)
                    {
                        _liveStartButton.isEnabled = true;
                    }
                    else
                    {
                        _liveStartButton.isEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// ライブ開始ボタンが押されたら呼ばれる
        /// </summary>
        public void PushLiveStartButton(bool staminaCallBackFlag=false)
        {
            //プレートのアニメ中 || シーン遷移か || スタミナポップアップ中か || （press中か未調査） || Inアニメの終了か
            if (_isPlayAnime || _isChangeScene || _isActiveStaminaPopup || _popupManager.IsOpen() || !_isFinishSceneIn)
            {
                // Any moving plate, started transition, open popup or unfinished in animation
                // cancels the press.
                return;
            }

            // A next view other than Error means a transition is already set; the code then shows
            // an error whose only action resets the software.
            if (SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.Error)
            {
                // 既に遷移先が設定されている場合は不正な状態なので、リセットかける
                MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
                string title = masterDataManager.GetStaticText(StaticText.TextId.System0005);
                string message = masterDataManager.GetStaticText(StaticText.TextId.System0047);
                SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(title, message, Popup.eButtonType.TITLE, null, () => { Cute.ISoftwareReset.SoftwareReset(); }, true);
                return;
            }

            // 編集のクリア

            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.unitEditDictionary.Clear();

            // データの登録
            TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // Fills TempData's five unit slots from either the recommended list or the selected
            // unit, and remembers the center card id for the start voice.
            WorkCardData cardDataList = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
            // 台詞用
            _seCardId = 0;

            if (_liveStatus == eLiveStatus.Medley && _switchButtonStatus == eSwitchButtonStatus.Recommend)
            {
                for (int i = 0; i < _recommendPartyList.Count; ++i)
                {
                    WorkCardData.CardData card = cardDataList.GetCardDataWithSerial(_recommendPartyList[i]);
                    tempData.SetUnitCardData(i, card);
                    if (i == 0)
                    {
                        _seCardId = (int)card.GetCardId();
                    }
                }
                // Recommend mode stores unit id 0 and copies no costume ids.
                tempData._selectUnitId = 0;
            }
            else
            {
                WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[_selectIndex];
                for (int i = 0; i < 5; i++)
                {
                    WorkCardData.CardData card = cardDataList.GetCardDataWithSerial((int)unitData.GetUnitSerial(i));
                    tempData.SetUnitCardData(i, card);
                    // For the player's own unit, the costume of each slot goes to `_dressID` as
                    // well.
                    tempData._dressID[i] = (int)unitData.GetCostumeId(i);
                    if (i == 0)
                    {
                        _seCardId = (int)card.GetCardId();
                    }
                }
                tempData._selectUnitId = _selectIndex;
            }

            // Re-reads the live detail so the stamina check uses the current entry.
            _selectLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];
            WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
            // The order matters: MV starts at once, then medley, then rehearsal, then master plus
            // confirmation, then the stamina check; only the last branch can open the stamina
            // popup.
            if (_liveStatus == eLiveStatus.Mv)
            {
                //api mvの開始
                _liveSceneFlag = true; //ライブ場面か
                _isChangeScene = true; //シーンが変わったか
                StartCoroutine("StartMVConnect");
            }
            else if (_liveStatus == eLiveStatus.Medley && !tempData._isRehearsal)
            {
                // 速度設定ポップアップ有効状態
                if (SingletonMonoBehaviour<LocalData>.instance.option.isDisplaySpeedPopup)
                {
                    // With the speed popup option on, the API starts from its confirm callback;
                    // otherwise it starts at once.
                    SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup(tempData._liveDetailId, StartMedleyConnectApi, null, null, SettingPopup.eDispSettingType.Speend_Only, false);
                }
                else
                {
                    StartMedleyConnectApi();
                }
            }
            else if (tempData._isRehearsal)
            {
                // 速度ポップアップ、練習モード開始ポップアップを出す
                System.Action fooConfirmCheck = () =>
                {
                    // Rehearsal asks twice, speed then the rehearsal confirm popup, and starts the
                    // request from the confirm callback before hiding the popup.
                    _rehearsalPopup.Show(true, () =>
                    {
                        // リハーサル開催
                        StartRehearsalConnectApi();
                        // リハーサル開始ポップアップを閉じる
                        _rehearsalPopup.Show(false);

                    });
                };
                // 速度設定ポップアップ有効状態
                if (SingletonMonoBehaviour<LocalData>.instance.option.isDisplaySpeedPopup)
                {
                    SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup(tempData._liveDetailId, fooConfirmCheck, null, null, SettingPopup.eDispSettingType.Speend_Only, false);
                }
                else
                if (_rehearsalPopup != null)
                {
                    // Without the speed popup, the confirm popup is shown only when it was created
                    // in Init.
                    fooConfirmCheck.Invoke();
                }
            }
            else if (_selectLiveDetailData != null && (int)_selectLiveDetailData.GetDifficultyType() == (int)LiveDefine.eDifficulty.MasterPlus && _selectLiveData != null && (int)_selectLiveData.GetEventType() == 0)
            {


                // Master plus on a non-event live adds a confirm popup whose callback starts the
                // live.
                System.Action fooCallback = () =>
                {
                    _popupManager.SetMasterPlusConfirmCallback(StartConnectApi);
                    _popupManager.OpenMasterPlusConfirmPopup();
                };

                if (SingletonMonoBehaviour<LocalData>.instance.option.isDisplaySpeedPopup)
                {
                    SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup(tempData._liveDetailId, fooCallback, null, null, SettingPopup.eDispSettingType.Speend_Only, false);
                }
                else
                {
                    fooCallback.Invoke();
                }
            }
            else if (_selectLiveDetailData.GetStamina() <= userData.GetStamina() || _selectLiveData.GetEventType() == 1
                  || SingletonMonoBehaviour<TempData>.instance.liveTemp._isPinyaRandomSelect)
            {
                // The live can start when stamina covers the cost, the live has event type 1, or
                // the song was picked by random selection.
                if (SingletonMonoBehaviour<LocalData>.instance.option.isDisplaySpeedPopup)
                {
                    SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup(SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId, StartConnectApi, null, null, SettingPopup.eDispSettingType.Speend_Only, false);
                }
                else
                {
                    StartConnectApi();
                }
            }
            else
            {
                // A retry from CloseStaminaPopup passes true, so a still-short player is not shown
                // the heal popup again in a loop.
                if (staminaCallBackFlag)
                {
                    return;
                }
                // The heal and jewel sequences are activated and the flag set at once, so other
                // buttons are blocked during the 0.3 second delay before the popup opens.
                _liveSceneFlag = false;
                _staminaHealClass.gameObject.SetActive(true);
                _staminaHealClass.buyJewelPopupHeight = BUY_STAMINA_POPUP_HEIGHT;
                _staminaHealClass.useJewelPopupHeight = USE_STAMINA_POPUP_HEIGHT;

                _jewelBuyClass.gameObject.SetActive(true);
                _isActiveStaminaPopup = true;
                NGUISurpport.Timer(this, STAMINA_POPUP_DELAY_TIME, () => OpenStaminaPopup());
            }

        }

        /// <summary>
        /// 画質ボタンを押したときに呼ばれる
        /// </summary>
        public void PushLiveSwitchButton()
        {
            //プレートのアニメーションか || シーン遷移を完了しているか || スタミナポップアップが開いているか || プレート変更ポップアップ中か || Inアニメの終了したか
            if (_isChangeScene || _isActiveStaminaPopup || _popupManager.IsOpen() || !_isFinishSceneIn)
            {
                // Same guards as the other footer buttons, except that a plate animation does not
                // block it.
                return;
            }

            // SetQualityButtonImage runs when the quality popup closes, so the icon reflects the
            // new setting.
            SingletonMonoBehaviour<SceneManager>.instance.OpenQualitySettingPopup(new Action(SetQualityButtonImage));
        }

        /// <summary>
        /// 設定ボタン（歯車）を押したときに呼ばれる。
        /// </summary>
        public void PushLiveSettingButton()
        {
            //プレートのアニメーションか || シーン遷移を完了しているか || スタミナポップアップが開いているか || プレート変更ポップアップ中か || Inアニメの終了したか
            if (_isChangeScene || _isActiveStaminaPopup || _popupManager.IsOpen() || !_isFinishSceneIn)
            {
                return;
            }

            TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // A medley outside rehearsal opens settings with scene change disabled; MV opens with
            // detail id 0 and the final true; everything else uses the current detail id.
            if (_liveStatus == eLiveStatus.Medley && !tempData._isRehearsal)
            {
                SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup(tempData._liveDetailId, null, null, null, SettingPopup.eDispSettingType.Disable_Scene_Change, false);
            }
            else if (_liveStatus == eLiveStatus.Mv)
            {
                SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup(0, null, null, null, SettingPopup.eDispSettingType.Normal, true);
            }
            else
            {
                SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup(SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId, null, null, null, SettingPopup.eDispSettingType.Normal, false);
            }
        }

        /// <summary>
        /// 戻るボタンが押されたときに呼ばれる処理
        /// </summary>
        public override void OnClickBackButton()
        {
            
            //プレートのアニメーションか || シーン遷移を完了しているか || スタミナポップアップが開いているか || プレート変更ポップアップ中か || Inアニメの終了したか
            if (_isChangeScene || _isActiveStaminaPopup || _popupManager.IsOpen() || !_isFinishSceneIn)
            {
                return;
            }

            TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            //MVの遷移
            if (_liveStatus == eLiveStatus.Mv)
            {
                // MV returns to the event view when TempData has one (and clears that data),
                // otherwise to live select; medley and tour rehearsals return to their event tops;
                // everything else goes back to guest select.
                if (tempData.isReturnEventView())
                {
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(tempData._returnView);
                    tempData.EventReturnDataClear();
                }
                else
                {
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView(LiveSelectSceneManager.eViewId.Live_Select);
                }
            }
            else if (_liveStatus == eLiveStatus.Medley && tempData._isRehearsal)
            {
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Medley_Top);
                tempData.EventReturnDataClear();
            }
            else if (_liveStatus == eLiveStatus.Tour && tempData._isRehearsal)
            {
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tour_Top);
            }
            else
            {
                //遷移
                SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView(LiveSelectSceneManager.eViewId.Live_Select_Guest_Select);
            }
        }

        /// <summary>
        /// Handles the OS back key in priority order: ignored during tutorials and the stamina
        /// popup, then it closes an open popup, then the costume selector, and only then acts as
        /// back.
        /// </summary>
        public override void OnPushOsBackKey()
        {
            // チュートリアル中中は無視
            if(_isTutorial)
            {
                return;
            }
            if (_isActiveStaminaPopup)
            {
                return;
            }

            // Closing a popup uses up the key press.
            if (_popupManager.IsOpen())
            {
                _popupManager.Close(true);
                return;
            }

            if(SingletonMonoBehaviour<CostumeSelectManager>.instance.isOpenCostumeSelect)
            {
                SingletonMonoBehaviour<CostumeSelectManager>.instance.CloseCostumeSelect(true);
                return;
            }

            // メドレー
            TempData.LiveTempData fooLiveTempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
            // In the tutorial or a medley, the back key is ignored unless in rehearsal, and then
            // the animation guards below are skipped.
            if (fooLiveTempData._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2 || _liveStatus == eLiveStatus.Medley)
            {
                // 練習中以外はタップさせない
                if (!fooLiveTempData._isRehearsal) 
                {
                    return;
                }
            }
            // プレートのアニメーションか || シーン遷移を完了しているか || Inアニメの終了した
            else if (_isPlayAnime || _isChangeScene || !_isFinishSceneIn)
            {
                return;
            }

            // An open rehearsal confirm popup is closed before the key can leave the view.
            if (_rehearsalPopup != null && !_rehearsalPopup.isClosed)
            {
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
                _rehearsalPopup.Show(false);
            }
            else
            {
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
                OnClickBackButton();
            }
        }
        /// <summary>
        /// Leaving while unit edits are pending (and not going to member edit) first sends them to
        /// the server, and the out animation starts from CallbackSuccessUnit.
        /// </summary>
        public override void PrepareEndView()
        {
            LiveSelectSceneManager liveSelectSceneManager = SingletonMonoBehaviour<LiveSelectSceneManager>.instance;
            //優先順位
            // ライブ開始→メンバー変更→歌詞選択
            if (liveSelectSceneManager.unitEditDictionary.Count > 0 &&
                liveSelectSceneManager.GetCurrentViewId() != LiveSelectSceneManager.eViewId.Live_Select_Member_Edit)
            {
                // Returning here defers ExecPrepareEndView until the save request succeeds.
                StartCoroutine(StartUnitEditTask());
                return;
            }

            //遷移前にオブジェクトがアニメー中だと終わった時に呼ばれる処理がないので、先に止める
            ExecPrepareEndView();
        }

        private void ExecPrepareEndView()
        {
            // Locks all input for good; these flags are not cleared again in this view.
            _isPlayAnime = true;
            _isChangeScene = true;

            for (int i = 0; i < CREATE_PLATE_NUM; i++)
            {
                // The off-screen plate is hidden so it does not show during the out animation.
                if (_plateLists[i].status == LiveSelectPartyPlate.ePlateStatus.Out)
                {
                    _plateLists[i].SetActive(false);
                    break;
                }
            }

            // Outside medley and tour, with no live starting, the song returns to the normal
            // version: with playback unless the current view is party select, where only the state
            // is reset.
            if (_liveStatus != eLiveStatus.Medley && _liveStatus != eLiveStatus.Tour)
            {
                if (!_liveSceneFlag && SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetCurrentViewId() != LiveSelectSceneManager.eViewId.Live_Select_Party_Select)
                {
                    SetSoloMode(false);
                }
                else if (!_liveSceneFlag)
                {
                    SetSoloMode(false, false);
                }
            }

            TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

            // ミュージックビデオ  OR　練習中？　この場合はメドレー終了したら一律イベントTOPに戻るようにしておく
            if (temp._playMode == TempData.LiveTempData.eLivePlayMode.musicvideo ||
                (_liveStatus == eLiveStatus.Medley && temp._isRehearsal) ||
                (_liveStatus == eLiveStatus.Tour && temp._isRehearsal))
            {
                // ライブ、サウンド、メンバー編集に遷移している場合は余計な処理なので、破棄する
                // (本処理はライブ終了時にもコールされてしまうため、制御しています)
                if (SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.Live_Single &&
                    SingletonMonoBehaviour<SceneManager>.instance.GetNextViewId() != StageSceneDefine.eViewId.SoundGapTest &&
                    SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetCurrentViewId() != LiveSelectSceneManager.eViewId.Live_Select_Member_Edit)
                {
                    //一時保存ゾーン 元に戻している
                    if (temp._returnView == StageSceneDefine.eViewId.Medley_Top || temp._returnView == StageSceneDefine.eViewId.Tour_Top)
                    {
                        // Coming back from a medley or tour top restores the live selection saved
                        // before the event and clears the saved copy, except when heading to a
                        // live, sound test or member edit.
                        temp._playMode = temp._preSelectPlayMode;
                        temp._liveId = temp._preSelectLiveId;
                        temp._liveDetailId = temp._preSelectLiveDetailId;
                        temp._preSelectPlayMode = TempData.LiveTempData.eLivePlayMode.normal;
                        temp._preSelectLiveId = 0;
                        temp._preSelectLiveDetailId = 0;
                    }
                    temp.EventReturnDataClear();
                }
            }

            // Costume selection state is cleared before the view animates out.
            SingletonMonoBehaviour<CostumeSelectManager>.instance.Clear();

            // FinishSceneOutAnime runs when this animation ends and closes the view.
            _viewInOutAnime.PlayOutAnimation(true);
            SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
        }

        IEnumerator StartUnitEditTask()
        {
            // Sends the main unit id and the pending edits as one request; there must be a main
            // unit here, since GetMainUnit() is read without a null check.
            int mainUnitId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.unitData.GetMainUnit().unitId;
            _memberUnitEditTask = new MemberUnitEditTask();
            _memberUnitEditTask.SetParameter(mainUnitId, SingletonMonoBehaviour<LiveSelectSceneManager>.instance.unitEditDictionary);
            // On success CallbackSuccessUnit clears the edits and continues leaving.
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
                              _memberUnitEditTask
                                 , CallbackSuccessUnit
                                 , CallbackLoad
                                 )
                            );
        }

        void CallbackSuccessUnit(Cute.NetworkTask.ResultCode resultCode)
        {
            // The edits are cleared first so a later PrepareEndView does not send them again.
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.unitEditDictionary.Clear();
            ExecPrepareEndView();
        }

        void CallbackLoad(Cute.NetworkTask.ResultCode error)
        {

        }

        /// <summary>
        /// プレートアニメーション終了コールバック
        /// </summary>
        void OnFinishAnime()
        {
            // Re-enables paging and syncs the zero-based indicator with the new unit.
            _isPlayAnime = false;
            // インジケーターを更新する
            if (!GameDefine.UNIT_ADD_ENABLE)
            {
                _indicators.selectIndex = _selectIndex - 1; //_selectIndexは ユニットの番号なので、indexに合うように-1している
            }

            // スイッチを戻す
            if (_recommendSwitchButton != null)
            {
                // Re-enables the tab that is not currently selected, since PlayAnimation had
                // disabled the switch.
                if (_switchButtonStatus == LiveSelectParty.eSwitchButtonStatus.Normal)
                {
                    // recommend(0)
                    _recommendSwitchButton.SetEnableByIndex((int)LiveSelectParty.eSwitchButtonStatus.Recommend, true);
                }
                else
                {
                    // normal(1)
                    _recommendSwitchButton.SetEnableByIndex((int)LiveSelectParty.eSwitchButtonStatus.Normal, true);
                }
            }
        }

        /// <summary>
        /// アウトアニメーションが終わったあと１回のみ呼ばれる処理
        /// </summary>
        void FinishSceneOutAnime()
        {
            // Runs once after the out animation and ends the view in the scene manager.
            SingletonMonoBehaviour<LiveSelectSceneManager>.instance.EndView();
        }

        void StartMedleyConnectApi()
        {
            // Both flags are set before the request so no other input is taken while it runs.
            _liveSceneFlag = true;
            _isChangeScene = true;
            StartCoroutine("StartMedleyConnect");
        }
        /// <summary>
        /// ライブ開始
        /// </summary>
        void StartConnectApi()
        {
            // Like the medley and rehearsal variants, it sets the flags and starts the coroutine
            // by name, so the coroutine names must stay unchanged.
            _liveSceneFlag = true;
            _isChangeScene = true;
            StartCoroutine("StartConnect");
        }

        void StartRehearsalConnectApi()
        {
            _liveSceneFlag = true;
            _isChangeScene = true;
            StartCoroutine("StartRehearsalConnect");
        }
        void PlayLeaderCardSe()
        {
            // Unity's integer Random.Range excludes its maximum, so this picks 1 or 2 and plays
            // one of the two start lines of the center card.
            int fooPlayedVoiceNo = UnityEngine.Random.Range(1, 3);
            if (fooPlayedVoiceNo == 1)
            {
                SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard(_seCardId, SoundDefine.eCardVoiceCueId.Live_Start1);
            }
            else
            {
                SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceCard(_seCardId, SoundDefine.eCardVoiceCueId.Live_Start2);
            }
            // The card's voice sheet is registered so the download manager keeps it after this
            // view unloads.
            SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.RegistNotRemoveAsset("v/card_" + _seCardId + ".acb");
        }

        IEnumerator StartRehearsalConnect()
        {
            // Guarded by the liveStart bit so a repeated call sends nothing while a request is in
            // flight.
            if (_taskRequestFlags.Get((int)eTaskFlag.liveStart) == false)
            {
                _taskRequestFlags.Set((int)eTaskFlag.liveStart, true);

                // レスポンス処理用デリゲート
                Action<Cute.NetworkTask.ResultCode> fnEndConnect = (code) =>
                {
                    _taskRequestFlags.Set((int)eTaskFlag.liveStart, false);
                    OnEndConnect(code);
                };

                // Network通信失敗時処理用デリゲート
                Action<Cute.NetworkTask.ResultCode> fnConnectError = (code) =>
                {
                    _taskRequestFlags.Set((int)eTaskFlag.liveStart, false);
                    ConnectError(code);
                };

                // サーバから受け取ったエラーコード処理用デリゲート
                Action<int> fnCallbackConnectError = (error) =>
                {
                    _taskRequestFlags.Set((int)eTaskFlag.liveStart, false);
                    CallbackConnectError(error);
                };

                // 通信処理開始
                LiveStartRehearsalTask task = new LiveStartRehearsalTask();
                // Each of the three wrappers clears the bit before forwarding to the shared
                // handler, whichever way the request ends.
                task.SetParameter();
                yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
                                  task
                                     , fnEndConnect
                                     , fnConnectError
                                     , fnCallbackConnectError
                                     )
                         );
            }
        }

        /// <summary>
        /// ライブ開始
        /// </summary>
        IEnumerator StartConnect()
        {
            // Same guard and callback wrapping as the rehearsal request, but it sends
            // LiveStartTask.
            if (_taskRequestFlags.Get((int)eTaskFlag.liveStart) == false)
            {
                _taskRequestFlags.Set((int)eTaskFlag.liveStart, true);

                // レスポンス処理用デリゲート
                Action<Cute.NetworkTask.ResultCode> fnEndConnect = (code) =>
                {
                    _taskRequestFlags.Set((int)eTaskFlag.liveStart, false);
                    OnEndConnect(code);
                };

                // Network通信失敗時処理用デリゲート
                Action<Cute.NetworkTask.ResultCode> fnConnectError = (code) =>
                {
                    _taskRequestFlags.Set((int)eTaskFlag.liveStart, false);
                    ConnectError(code);
                };

                // サーバから受け取ったエラーコード処理用デリゲート
                Action<int> fnCallbackConnectError = (error) =>
                {
                    _taskRequestFlags.Set((int)eTaskFlag.liveStart, false);
                    CallbackConnectError(error);
                };

                // 通信処理開始
                LiveStartTask task = new LiveStartTask();
                task.SetParameter();
                yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
                                  task
                                     , fnEndConnect
                                     , fnConnectError
                                     , fnCallbackConnectError
                                     )
                         );
            }
        }
        /// <summary>
        /// メドレーのライブ開始
        /// </summary>
        IEnumerator StartMedleyConnect()
        {
            // Sends the medley unit request and routes its results straight to the shared
            // handlers, with no liveStart bit involved.
            MedleySetUnitTask task = new MedleySetUnitTask();
            task.SetParameter(false);
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
                              task
                                 , OnEndConnect
                                 , ConnectError
                                 , CallbackConnectError
                                 )
                            );
        }

        /// <summary>
        /// MVのライブ
        /// </summary>
        IEnumerator StartMVConnect()
        {
            // Sends the selected unit id from TempData for an MV start.
            LiveStartViewTask task = new LiveStartViewTask();
            task.SetParameter(SingletonMonoBehaviour<TempData>.instance.liveTemp._selectUnitId);
            yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(
                              task
                                 , OnEndConnect
                                 , ConnectError
                                 , CallbackConnectError
                                 )
                            );
        }

        /// <summary>
        /// ソロ曲切り替えボタンを押したときのプレート要素
        /// </summary>
        void PushChangeSoloMode()
        {
            // For an Another live, the button toggles between normal (0) and another (2) when the
            // another file exists, and otherwise offers to download it.
            if ((int)_selectLiveData.GetSoundType() == (int)LiveDefine.eSoundType.Another)
            {
                // The music id fills four digits, so music 12 checks "l/song_0012_another.acb".
                if (SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile(string.Format("l/song_{0:D4}_another.acb", _selectLiveData.GetMusicId())))
                {
                    if ((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._soundType == 2) //another主
                    {
                        // 通常主張曲モードに切り替え
                        SetSoloMode(false);
                    }
                    else
                    {
                        // もう１曲主張曲モードに切り替え
                        SetSoloMode(true);
                    }
                }
                else
                {
                    //再ダウンロードするか確認するため
                    _popupManager.OpenDownloadPopup((int)_selectLiveData.GetId());
                }

            }
            else if (_selectCenterCardData == null || _selectCenterCardData.GetSoloValue() == 0)//センターカードが設定されていない場合は何もしない
            {
                // Nothing happens without a center card or when its solo value is 0.
                return;
            }
            else
            {
                // ソロ曲に切り替えられるかのチェックを行う
                if (SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile(string.Format("l/song_{0:D4}_{1:D3}.acb", _selectCenterCardData.GetSoloValue(), _selectCenterCardData.GetCharaId())))
                {
                    // For a solo song, music id and chara id fill the name ("l/song_0012_101.acb"
                    // for solo value 12 and chara 101); `_soundType` 1 switches back to normal,
                    // any other value switches to solo.
                    if ((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._soundType == 1)
                    {
                        // 通常主張曲モードに切り替え
                        SetSoloMode(false);
                    }
                    else
                    {
                        // ソロ曲モードに切り替え
                        SetSoloMode(true);
                    }
                }
                else
                {
                    // A missing solo file opens the download popup with id 0 rather than the live
                    // id.
                    _popupManager.OpenDownloadPopup(0);
                }
            }
        }

        /// <summary>
        /// 曲切り替え
        /// </summary>
        /// <param name="enabled">ソロならtrue</param>
        /// <param name="playSong">曲を再生するか</param>
        /// <param name="forcePlaySong">再生中の曲に関わらず再生し直すか</param>
        void SetSoloMode(bool enabled, bool playSong = true, bool forcePlaySong = false)
        {
            // Sets `_soundType` (0 normal, 1 solo, 2 another), updates both button labels, and
            // optionally restarts the song preview.
            bool isAnother = false;
            if (_selectLiveData != null && (int)_selectLiveData.GetSoundType() == (int)LiveDefine.eSoundType.Another)
            {
                isAnother = true;
            }

            if (enabled)
            {
                if (isAnother)
                {
                    // Another mode stores 2 and uses the 26-point version label, changing font
                    // size only when it differs.
                    SingletonMonoBehaviour<TempData>.instance.liveTemp._soundType = 2;
                    if (_liveSoloButtonVerText.fontSize != TextDefine.GetFontData(TextDefine.eFontSize.Size_26))
                    {
                        _liveSoloButtonVerText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_26);
                    }
                    _liveSoloButtonVerText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_ANOTHER_VER);
                }
                else
                {

                    // Solo mode stores 1 and uses the 28-point solo label.
                    SingletonMonoBehaviour<TempData>.instance.liveTemp._soundType = 1;
                    if (_liveSoloButtonVerText.fontSize != TextDefine.GetFontData(TextDefine.eFontSize.Size_28))
                    {
                        _liveSoloButtonVerText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_28);
                    }
                    _liveSoloButtonVerText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_SOLO_VER);
                }
                _liveSoloButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_SOLO_ON);
            }
            else
            {
                if (isAnother)
                {
                    if (_liveSoloButtonVerText.fontSize != TextDefine.GetFontData(TextDefine.eFontSize.Size_26))
                    {
                        _liveSoloButtonVerText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_26);
                    }
                    _liveSoloButtonVerText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_ANOTHER_VER);
                }
                else
                {
                    if (_liveSoloButtonVerText.fontSize != TextDefine.GetFontData(TextDefine.eFontSize.Size_28))
                    {
                        _liveSoloButtonVerText.fontSize = TextDefine.GetFontData(TextDefine.eFontSize.Size_28);
                    }
                    _liveSoloButtonVerText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_SOLO_VER);
                }
                _liveSoloButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_SOLO_OFF);
                // Turning solo off always stores 0, whatever the live's sound type.
                SingletonMonoBehaviour<TempData>.instance.liveTemp._soundType = 0;

            }

            // With playSong false only the state and labels change.
            if (playSong)
            {
                if (enabled)
                {
                    // Switching on restarts playback only when forced or when
                    // IsMatchPlayingSongName matches the live's music id.
                    if (forcePlaySong || SingletonMonoBehaviour<AudioManager>.instance.IsMatchPlayingSongName((int)_selectLiveData.GetMusicId()))
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.StopSong();
                        if (isAnother)
                        {
                            // Another mode loads the live's cue sheet with the true flag, and solo
                            // mode loads the center card's solo sheet, which needs
                            // `_selectCenterCardData`.
                            SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet((int)_selectLiveData.GetMusicId(), true);
                        }
                        else
                        {
                            SingletonMonoBehaviour<AudioManager>.instance.AddSoloSongCueSheet(_selectCenterCardData.GetSoloValue(), _selectCenterCardData.GetCharaId());
                        }
                        // Every restart plays the preview from the live's offset and length with
                        // SOUND_FADE_TIME as the fade value.
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySongPreview((int)_selectLiveData.GetMusicSoundOffset(), (int)_selectLiveData.GetMusicSoundLength(), SOUND_FADE_TIME, true);

                    }
                }
                else
                {
                    // Switching off restarts only when forced or when IsMatchPlayingSongName does
                    // not match the live's music id.
                    if (forcePlaySong || !SingletonMonoBehaviour<AudioManager>.instance.IsMatchPlayingSongName((int)_selectLiveData.GetMusicId()))
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.StopSong();
                        SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet((int)_selectLiveData.GetMusicId());
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySongPreview((int)_selectLiveData.GetMusicSoundOffset(), (int)_selectLiveData.GetMusicSoundLength(), SOUND_FADE_TIME, true);
                    }
                }
            }
        }
        /// <summary>
        /// センターカードのデータを取得
        /// </summary>
        void SetCenterCardData()
        {
            // Recommend mode takes the first recommended serial, so the list must not be empty.
            if (_liveStatus == eLiveStatus.Medley && _switchButtonStatus == eSwitchButtonStatus.Recommend)
            {
                _selectCenterCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial(_recommendPartyList[0]);
            }
            else
            {
                WorkUnitData.UnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData.dictionary[_selectIndex];
                // Serial 0 in slot 0 means no center, which disables solo handling elsewhere.
                if ((int)unitData.GetUnitSerial(0) == 0)
                {
                    _selectCenterCardData = null;
                }
                else
                {
                    _selectCenterCardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial((int)unitData.GetUnitSerial(0));
                }
            }
        }

        /// <summary>
        /// 曲の事前ダウンロードフレームが通過後のコールバック
        /// </summary>
        void FinishSoundDownLoad()
        {
            // 曲のボタンを切り替え可能な状態にする
            if (_selectLiveData != null && (int)_selectLiveData.GetSoundType() == (int)LiveDefine.eSoundType.Another)
            {
                // Once the download frame is passed, an existing another or solo file switches to
                // that version and plays it unless the matching rule in SetSoloMode says
                // otherwise.
                if (SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile(string.Format("l/song_{0:D4}_another.acb", (int)_selectLiveData.GetMusicId())))
                {
                    SetSoloMode(true, true, false);
                }
            }
            else if (SingletonMonoBehaviour<ResourcesManager>.instance.ExistsSoundFile(string.Format("l/song_{0:D4}_{1:D3}.acb", _selectCenterCardData.GetSoloValue(), _selectCenterCardData.GetCharaId())))
            {
                SetSoloMode(true, true, false);
            }
        }

        /// <summary>
        /// ライブスタミナ回復ポップアップの終了時に呼ばれるコールバック
        /// </summary>
        void CloseStaminaPopup()
        {
            // Stamina labels are rebuilt because the popup may have changed stamina.
            _isActiveStaminaPopup = false;
            SetStaminaText();
            // A heal made during the popup retries the live start with the flag that prevents
            // reopening the popup.
            if (TempData.instance.liveTemp._checkHealStamina)
            {
                TempData.instance.liveTemp._checkHealStamina = false;
                PushLiveStartButton(true);
            }
        }

        /// <summary>
        /// ライブスタミナ回復ポップアップを開く
        /// </summary>
        void OpenStaminaPopup()
        {
            // Opens the heal sequence in direct item use mode with CloseStaminaPopup as its
            // callback.
            _staminaHealClass.Open(ShopHealStaminaSequence.eMode.FINISH_DIRECT_USE_ITEM, CloseStaminaPopup);
        }

        /// <summary>
        /// 通信終了時に呼ばれる関数
        /// </summary>
        void OnEndConnect(Cute.NetworkTask.ResultCode error)
        {
            //エラーが発生していなければライブへ
            if (error == Cute.NetworkTask.ResultCode.SUCCESS)
            {
                //ライブの開始のセリフが流れる部分
                PlayLeaderCardSe();

                //遷移
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Live_Single);
                // On success the start voice plays before the view changes; a medley outside
                // rehearsal also disables the footer for the live scene.
                if (_liveStatus == eLiveStatus.Medley &&  !SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal)
                {
                    // ライブシーンに移る場合はフッターを非表示にしておく
                    SingletonMonoBehaviour<SceneManager>.instance.SetFooterAllDisable();
                }
            }
        }

        void ConnectError(Cute.NetworkTask.ResultCode error)
        {
        }

        /// <summary>
        /// 通信中のエラー処理
        /// </summary>
        /// <param name="error">エラーコード</param>
        void CallbackConnectError(int error)
        {
            // Only codes 2051 and 10001 are handled, both with an error popup; other codes do
            // nothing here.
            switch (error)
            {
                // ライブ挑戦中
                case 2051:
                    {
                        SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(
                            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0008),
                            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0012),
                            Popup.eButtonType.TITLE,
                            null,
                            () => {
                                // Before resetting the software, live play data is reset in
                                // LocalData and, when present, in LocalDataManager's data.
                                SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();

                                if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                {
                                    // ローカルデータにも保存
                                    LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                    localLiveData.Reset();
                                }

                                // The popup's only action resets the software, so the app restarts
                                // from the title.
                                Cute.ISoftwareReset.SoftwareReset();
                            }, true);
                    }
                    break;
                // ライブ挑戦中(ライブ中)
                case 10001:
                    {
                        SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(
                            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0041),
                            SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError11004),
                            Popup.eButtonType.TITLE,
                            null,
                            () => {
                                SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();

                                if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
                                {
                                    // ローカルデータにも保存
                                    LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
                                    localLiveData.Reset();
                                }

                                Cute.ISoftwareReset.SoftwareReset();
                            }, true);
                    }
                    break;


                default:
                    break;
            }
        }

        /// <summary>
        /// アイドルライブシーンの状態を通知を受けてフッターのTitleBarを更新
        /// </summary>
        void UpdateFooter()
        {
            // Random song selection hides stamina usage, enables the title bar buttons and
            // disables the whole footer; other modes leave them unchanged.
            if (SingletonMonoBehaviour<TempData>.instance.liveTemp._isPinyaRandomSelect)
            {
                // ランダム選曲の場合はスタミナ消費量を表示しない
                _staminaInfo.SetActive(false);
                SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarButtonEnable(true, true);
                SingletonMonoBehaviour<SceneManager>.instance.SetFooterAllDisable();
            }
        }

        /// <summary>
        /// ユニット選択ボタン(+ボタン)の有効無効切り替え用処理
        /// </summary>
        /// <param name="isActive">表示状態</param>
        private void SetActiveUnitSelectButton(bool isActive)
        {
            // While unit adding is disabled the button stays hidden whatever is requested.
            if (!GameDefine.UNIT_ADD_ENABLE)
            {
                _unitSelectButton.gameObject.SetActive(false);
                // ユニット追加機能は一時的に無効
            }
            else
            {
                _unitSelectButton.gameObject.SetActive(isActive);
            }
        }

        /// <summary>
        /// ユニット選択ボタンタップ処理
        /// </summary>
        public void OnClickOpenSelectUnitButton()
        {
            // The popup opens on the current unit and reports the choice back through
            // CallbackSelectUnit.
            _popupManager.OpenUnitSelectPopup(_selectIndex);
        }
    }
}
