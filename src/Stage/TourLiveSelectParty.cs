/*
 * Runs the tour party selection screen, where the player flicks or taps between saved teams and
 * assigns the shown team to one song slot of a tour. Loading starts in AddLoadResource, which
 * picks the starting team and queues card bundles; FinishLoad then builds two plates and caches
 * card textures before it tells the scene manager the view is ready, and StartViewProcess plays
 * the entry animation whose callback unlocks input. The two plates take turns: the next team is
 * written into the off-screen plate, and animations swap the two plates. State in
 * TempData.liveTemp (selected slot, live, team, displayed team) carries choices to the member edit
 * and detail views and back again. Flags checked mostly through IsEnableButton block input during
 * animations, popups and view changes.
 */
namespace Stage
{
    public class TourLiveSelectParty : LiveSelectViewBase
    {
        /// <summary>
        /// Number of plate objects that Create instantiates. Every loop over _plateLists assumes
        /// exactly this many: the one whose status is Active is shown, and the one whose status is
        /// Out waits off screen.
        /// </summary>
        private const int CREATE_PLATE_NUM = 2;

        /// <summary>
        /// The format pads to two digits, so difficulty 3 becomes icon_live_difficulty_03.
        /// SetMusicData uses it for every difficulty except MASTER_PLUS, which takes the fixed name
        /// below.
        /// </summary>
        private const string DIFFICULTY_RIBBON_PATH = "icon_live_difficulty_{0:00}";
        private const string MASTER_PLUS_RIBBON_PATH = "icon_live_difficulty_06";
        /// <summary>
        /// SetMusicData fills this with the live's type number, padded to two digits.
        /// </summary>
        private const string MUSIC_ICON_PATH = "icon_type_{0:00}";

        /// <summary>
        /// Summed horizontal drag, in touch units, that OnTouchMoved needs in either direction
        /// before it switches team.
        /// </summary>
        private const int MOVE_DIST = 100;

        /// <summary>
        /// Both placeholders take the card id. Init loads one texture from this path for each
        /// distinct card id.
        /// </summary>
        private const string CARD_NAME = "Card/{0}/card/card_{0}_s";
        /// <summary>
        /// Fallback texture. Init stores it under key 0 of _textureList for empty member positions.
        /// </summary>
        private const string DEFAULT_CARD_NAME = "Card/Default/icon_card_default_s";

        private const StaticText.TextId STATIC_TEXT_TITLE_BAR_MAIN = StaticText.TextId.LiveSelect0001;
        private const StaticText.TextId STATIC_TEXT_TITLE_BAR_EXPLAIN = StaticText.TextId.LiveSelect0002;

        /// <summary>
        /// Keyed by the live type cast to int. SetMusicData indexes it directly, so a live type
        /// with no entry here throws KeyNotFoundException.
        /// </summary>
        public readonly System.Collections.Generic.Dictionary<int, string> TYPE_BONUS_SPRITE_NAME_DIC = new System.Collections.Generic.Dictionary<int, string>()
        {
            { (int)MasterLiveData.Type.CUTE, "frame_live_event_05_2" },
            { (int)MasterLiveData.Type.COOL, "frame_live_event_06_2" },
            { (int)MasterLiveData.Type.PASSION, "frame_live_event_07_2" },
            { (int)MasterLiveData.Type.ALL, "frame_live_event_04_2" },
        };
        private const string TYPE_MATCH_BONUS_FRAME = "";

        /// <summary>
        /// Init formats this with the tour detail's event id when it restarts the BGM.
        /// </summary>
        private const string EVENT_BGM = "bgm_event_{0}";

        private const int TEXT_DATA_SELECT_UNIT = 14;
        private const int INDEX_STR_TOUR_BONUS = 124;

        private const int TXT_INDEX_TOUR_MUSIC_NUM_SET = 171;
        private const int TXT_INDEX_TOUR_TO_PREPARED = 172;
        private const int TXT_INDEX_TOUR_MUSIC_NUM = 173;
        private const int TXT_INDEX_TOUR_LIVE_SELECT = 177;
        private const int TXT_INDEX_TOUR_IDLE_APPEAL = 179;

        [UnityEngine.SerializeField]
        private UILabel _musicName = null;
        [UnityEngine.SerializeField]
        private UISprite _musicIcon = null;
        [UnityEngine.SerializeField]
        private UISprite _musicRibbon = null;
        [UnityEngine.SerializeField]
        private UISprite _musicNum = null;
        [UnityEngine.SerializeField]
        private StageButton2D _musicSetButton = null;
        [UnityEngine.SerializeField]
        private UILabel _musicSetButtonText = null;
        [UnityEngine.SerializeField]
        private StageButton2D _liveSelectButton = null;
        [UnityEngine.SerializeField]
        private UILabel _liveSelectButtonText = null;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _partyPlateParent = null;
        [UnityEngine.SerializeField]
        private LiveSelectPartyTouch _partyPlateTouch = null;
        [UnityEngine.SerializeField]
        private LiveSelectPartyIndicators _indicators = null;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _partyPlatePrefab = null;
        [UnityEngine.SerializeField]
        private ViewInOutAnime _viewInOutAnime = null;
        [UnityEngine.SerializeField]
        private LiveSelectPartyPopupManager _popupManager = null;

        [UnityEngine.SerializeField]
        private UIAnchor _upAnchor = null;
        [UnityEngine.SerializeField]
        private UISprite _typeBonusSprite = null;
        [UnityEngine.SerializeField]
        private UILabel _typeBonusText = null;

        [UnityEngine.SerializeField]
        private StageButton2D _unitSelectButton = null;
        [UnityEngine.SerializeField]
        private UILabel _unitNoLabel = null;
        [UnityEngine.SerializeField]
        private UISprite _trendBonusSprite = null;
        [UnityEngine.SerializeField]
        private UILabel _trendBonusText = null;

        [UnityEngine.SerializeField]
        private SwitchButton _switchButtonMusicNum2 = null;
        [UnityEngine.SerializeField]
        private SwitchButton _switchButtonMusicNum3 = null;
        [UnityEngine.SerializeField]
        private ViewInOutAnime _liveNumChangeOutAnime = null;

        /// <summary>
        /// Badge objects for the slots that the displayed team is saved to. SetTourMusicNumSprite
        /// fills them in order and hides the rest.
        /// </summary>
        [UnityEngine.SerializeField]
        private UISprite[] _musicNumSpriteArray = null;

        /// <summary>
        /// Indexed by zero-based song slot, with entries for slots 0, 1 and 2 only.
        /// _tourSelectedIndex and the slot loops must stay below 3.
        /// </summary>
        public readonly string[] MUSIC_NUM_SPRITE_NAME = new string[] { "ev_500_icon_04", "ev_500_icon_05", "ev_500_icon_06" };

        /// <summary>
        /// Alpha curve for one badge cycle. It rises from 0 to 1 by 0.6 s, holds 1 until 0.8 s,
        /// falls to 0 at 1.4 s (TYPE_ANIME_TIME plus TYPE_ANIME_WAIT_TIME) and stays 0 until 1.6 s.
        /// The constants can be declared below this field because const values are fixed at compile
        /// time.
        /// </summary>
        private readonly UnityEngine.AnimationCurve _bonusAnimeCurve = new UnityEngine.AnimationCurve(
            new UnityEngine.Keyframe(0.0f, 0.0f),
            new UnityEngine.Keyframe(0.6f, 1.0f),
            new UnityEngine.Keyframe(0.8f, 1.0f),
            new UnityEngine.Keyframe(TYPE_ANIME_TIME + TYPE_ANIME_WAIT_TIME, 0.0f),
            new UnityEngine.Keyframe(TYPE_ANIME_MAX_TIME, 0.0f)
            );

        private const float TYPE_ANIME_TIME = 1.2f;
        private const float TYPE_ANIME_WAIT_TIME = 0.2f;
        /// <summary>
        /// Length of one badge cycle. When the timer reaches it, Update picks the next badge and
        /// restarts the timer.
        /// </summary>
        private const float TYPE_ANIME_MAX_TIME = 1.6f;

        /// <summary>
        /// One-based id of the displayed team, not a list position. SetIndex and ChangeIndex keep
        /// it between 1 and StageUtil.GetUnitMaxNum().
        /// </summary>
        private int _selectIndex = 0;

        /// <summary>
        /// The two plates from Create, in creation order; the plate at index 0 starts on screen.
        /// </summary>
        private System.Collections.Generic.List<Stage.LiveSelectPartyPlate> _plateLists = null;
        /// <summary>
        /// Set by the entry-animation callback. Until then Update does nothing and IsEnableButton
        /// rejects all input.
        /// </summary>
        private bool _isFinishSceneIn = false;
        /// <summary>
        /// True from a slot switch until its in-animation ends. Update pauses the badge cycle while
        /// it is set.
        /// </summary>
        private bool _isMusicNumChangeAnime = false;

        /// <summary>
        /// Set once the view starts leaving, and never cleared on this instance, so it blocks all
        /// further input.
        /// </summary>
        private bool _isChangeScene = false;

        private WorkLiveDetailData.LiveDetailData _selectLiveDetailData = null;
        private WorkTourLiveDetailData.TourLiveDetailData _selectTourDetailData = null;
        /// <summary>
        /// Card textures keyed by card id, with key 0 holding the default icon. The popup manager
        /// shares this dictionary, and each plate receives it through SetData.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, UnityEngine.Texture2D> _textureList = null;

        /// <summary>
        /// Flick state: _onTouchFlag marks a drag in progress, _dragDist sums its horizontal
        /// movement, and _isMoved makes one drag switch team at most once.
        /// </summary>
        private bool _onTouchFlag = false;
        private UnityEngine.Vector2 _dragDist = UnityEngine.Vector2.zero;
        private bool _isMoved = false;
        /// <summary>
        /// True while the plates slide. Create registers OnFinishAnime on the first plate, and that
        /// callback clears it.
        /// </summary>
        private bool _isPlayAnime = false;

        private bool _isActiveStaminaPopup = false;

        /// <summary>
        /// Parameter tab of the on-screen plate. It is copied onto the incoming plate so the same
        /// tab stays open across team switches.
        /// </summary>
        private Stage.LiveSelectPartyPlate.eParameterStatus _nowParameterStatus;

        /// <summary>
        /// Plate animation direction: left goes with the next team id and right with the previous
        /// one, as ChangeIndex shows.
        /// </summary>
        public enum eDirection
        {
            right,
            left,
        }

        /// <summary>
        /// The slot switch that Init picks for the tour's song count. It stays null when the count
        /// is neither 2 nor 3, and then no slot callbacks are wired.
        /// </summary>
        private Stage.SwitchButton _switchButtonMusicNumClass = null;

        /// <summary>
        /// Letter spacing for the set-button label. SetMusicNumButtonText applies it after the text
        /// format is set.
        /// </summary>
        private const int SET_BUTTON_SPACING_X = -2;

        /// <summary>
        /// SetMusicData sets this when the current live is in the event's trend list. It makes the
        /// badge cycle alternate between the type and trend badges.
        /// </summary>
        private bool _isTrendAnime = false;
        private float _bonusAnimeTimer = 0.0f;
        /// <summary>
        /// Which badge the current cycle fades; Update and SetDefaultBonusSprite switch it.
        /// </summary>
        private eBonusAnimeState _bonusAnimeState = eBonusAnimeState.Type;

        public enum eBonusAnimeState
        {
            Type,
            Trend,
        }

        /// <summary>
        /// EventTour string rows for the confirmation popup that PushMusicSetButton opens. The left
        /// button label comes from 185 and the right from 184.
        /// </summary>
        private const int INDEX_STR_SET_POPUP_TITLE = 182;
        private const int INDEX_STR_SET_POPUP_EXPLAIN = 183;
        private const int INDEX_STR_SET_POPUP_BUTTON_LEFT = 185;
        private const int INDEX_STR_SET_POPUP_BUTTON_RIGHT = 184;

        /// <summary>
        /// Binds the top anchor to the main camera and to the live-select base object, so the
        /// anchor positions itself against them.
        /// </summary>
        private void Awake()
        {
            //UIAnchorのカメラ指定
            this._upAnchor.uiCamera = Stage.SceneManager.instance.mainCamera;
            this._upAnchor.container = Stage.LiveSelectSceneManager.instance.GetBaseObject();
        }

        private void Start()
        {
            this._viewInOutAnime.Init(false, true);
        }

        /// <summary>
        /// リソースのロード
        /// </summary>
        public override void AddLoadResource()
        {
            // First loading step. It labels and wires the two bottom buttons, decides which team
            // to show, and queues one asset bundle per member card of every team before starting
            // the load. FinishLoad runs after this.
            MasterString masterString = MasterDataManager.instance.masterString;

            string setText = masterString.GetText(MasterString.eCategory.EventTour, TXT_INDEX_TOUR_MUSIC_NUM_SET);
            // The button shows the slot number counted from one, so _tourSelectedIndex 0 reads as
            // 1.
            this._musicSetButtonText.text = string.Format(setText, ((int)TempData.instance.liveTemp._tourSelectedIndex+1));
            NGUISurpport.SetTextFormat(this._musicSetButtonText, TextDefine.eFontSize.Size_30, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
            // The callback is bound by method name, so renaming PushMusicSetButton breaks the
            // button without a compile error.
            EventDelegate musicSetButtonCallback = new EventDelegate(this, "PushMusicSetButton");
            this._musicSetButton.onClick.Add(musicSetButtonCallback);
            this._musicSetButton._seId = SoundDefine.eSeId.Common_Enter;

            this._liveSelectButtonText.text = masterString.GetText(MasterString.eCategory.EventTour, TXT_INDEX_TOUR_LIVE_SELECT);
            NGUISurpport.SetTextFormat(this._liveSelectButtonText, TextDefine.eFontSize.Size_30, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
            EventDelegate liveSelectButtonCallback = new EventDelegate(this, "PushLiveSelectButton");
            this._liveSelectButton.onClick.Add(liveSelectButtonCallback);
            this._liveSelectButton._seId = SoundDefine.eSeId.Common_Enter;

            //ライブ情報の開始
            TempData.LiveTempData liveData = TempData.instance.liveTemp;

            // 念のため0クリア
            liveData._selectUnitId = 0;
            // Starting team: if the current slot has a saved team (unitId above 0), a previously
            // displayed team in _tourUnitDisplayId takes priority; otherwise the saved team is
            // used. For example, saved team 4 with display id 7 shows 7, and with display id 0
            // shows 4.
            if (WorkDataManager.instance.tourLiveDetailData.dictionary.ContainsKey(liveData._tourDetailId))
            {
                WorkTourLiveDetailData.TourLiveDetailData tourDetailData = WorkDataManager.instance.tourLiveDetailData.dictionary[liveData._tourDetailId];
                if (tourDetailData.liveDictionary.ContainsKey(liveData._tourSelectedIndex))
                {
                    if (tourDetailData.liveDictionary[liveData._tourSelectedIndex].unitId > 0)
                    {
                        if(liveData._tourUnitDisplayId > 0)
                        {
                            liveData._selectUnitId = liveData._tourUnitDisplayId;
                        }
                        else
                        {
                            liveData._selectUnitId = tourDetailData.liveDictionary[liveData._tourSelectedIndex].unitId;
                        }
                    }
                }
            }
            // If the slot has no saved team, the main team is shown, or team 1 when there is no
            // main team.
            if (liveData._selectUnitId == 0)
            {
                // 選択編成が未設定の場合はメインの編成を初期値にして表示する
                if (WorkDataManager.instance.unitData.GetMainUnit() == null)
                {
                    liveData._selectUnitId = 1;
                }
                else
                {
                    liveData._selectUnitId = WorkDataManager.instance.unitData.GetMainUnit().unitId;
                }
            }

            //ユーザーデータの開始
            WorkUnitData work_unitData = WorkDataManager.instance.unitData;
            WorkCardData work_cardData = WorkDataManager.instance.cardData;

            // From here on, _selectIndex and liveTemp._selectUnitId agree on the starting team.
            this._selectIndex = liveData._selectUnitId;

            string path = "card_{0:D6}_m.unity3d";
            // Only this small-card bundle name is used to queue the bundles below.
            path = "card_{0:D6}_s.unity3d";
            // The default card bundle is always queued because empty member positions show the
            // default icon.
            LiveSelectSceneManager.instance.AddLoadData("card_default.unity3d");

            // Walks every team and its five member positions. A serial of 0 means an empty
            // position and queues nothing. A card that sits in several teams is queued once per
            // position, since nothing here removes duplicates.
            for (int i = 1; i <= StageUtil.GetUnitMaxNum(); i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    int serial = (int)work_unitData.dictionary[i].GetUnitSerial(j);
                    if (serial != 0)
                    {
                        WorkCardData.CardData cardData = work_cardData.GetCardDataWithSerial(serial);
                        string fileName = string.Format(path, cardData.GetCardId());
                        LiveSelectSceneManager.instance.AddLoadData(fileName);
                    }
                }
            }
            // Starts the queued load; FinishLoad is the override that follows it.
            LiveSelectSceneManager.instance.LoadData();
        }

        /// <summary>
        /// リソースロード後処理
        /// </summary>
        public override void FinishLoad()
        {
            // Init runs before the wait, so the plates and textures exist by the time the view
            // starts.
            this.Init();

            this.StartCoroutine("WaitViewInOutAnimeInit");
        }

        /// <summary>
        /// Waits until the scene animation reports that it is initialised and at least 0.5 s of
        /// frame time has passed, then tells the scene manager the view is ready to start.
        /// </summary>
        private System.Collections.IEnumerator WaitViewInOutAnimeInit()
        {
            float timer = 0.0f;
            while (true)
            {
                // Summed frame time. If isInit turns true after 0.2 s, the loop still runs until
                // the sum reaches 0.5 s.
                timer += UnityEngine.Time.deltaTime;
                if (this._viewInOutAnime.isInit && timer >= 0.5f)
                {
                    break;
                }
                yield return null;
            }
            LiveSelectSceneManager.instance.PreparedSceneStart();
        }
        public override void StartViewProcess()
        {
            //GameObject非アクティブから呼ばれると、アニメーションスキップされるなどの問題が発生するのでアクティブにしておく。
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);

            // The in-animation's callback sets _isFinishSceneIn, which unlocks input and the badge
            // cycle.
            EventDelegate ed = new EventDelegate(this, "FinshSceneInAnimation");
            this._viewInOutAnime.SetInCallBack(ed);
            this._viewInOutAnime.PlayInAnimation(true);

            //タイトルバーは特別
            SceneManager.instance.PlayTitleBarSceneInAnimation();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            // Builds the screen after loading: song labels, trend bonus text, BGM, textures, slot
            // switch, touch callbacks, popup manager, plates, and the team indicator or label.
            // _textureList must be filled before Create and the popup manager use it.
            this._plateLists = new System.Collections.Generic.List<LiveSelectPartyPlate>();
            // SetMusicData runs first, so _isTrendAnime is already set when the badge state is
            // chosen at the end of Init.
            this.SetMusicData();

            MasterTourData.TourData masterTourData;

            TempData.LiveTempData liveData = TempData.instance.liveTemp;
            Stage.SceneManager sceneManager = Stage.SceneManager.instance;

            sceneManager.SetFooterAllDisable();

            // イベント情報から判定用ステータスの計算
            WorkTourUserData.TourUserData tourUserData= WorkDataManager.instance.tourUserData.tourUserData;
            // Looks up the tour master record by the user's current event id.
            masterTourData = MasterDataManager.instance.masterTourData.Get(tourUserData.eventId);

            // トレンドボーナステキスト設定
            int bonusValue = (int)((float)masterTourData.trendLiveGetAudience * 0.1f);
            this._trendBonusText.text = string.Format(MasterDataManager.instance.masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_TOUR_BONUS), bonusValue);

            // The BGM switches to the event track only when the view is entered from the tour live
            // select view. Coming from other views, the current music keeps playing.
            if (LiveSelectSceneManager.instance.GetPreViewId() == LiveSelectSceneManager.eViewId.Tour_Live_Select)
            {
                AudioManager.instance.StopSong();
                MasterTourLiveDetail.TourLiveDetail tourLiveDetail = MasterDataManager.instance.masterTourLiveDetail.Get(liveData._tourDetailId);
                AudioManager.instance.PlayBgmFromName(string.Format(EVENT_BGM, tourLiveDetail.eventId), false);
            }

            // Rebuilt each time Init runs.
            this._textureList = new System.Collections.Generic.Dictionary<int, UnityEngine.Texture2D>();
            WorkUnitData work_unitData = WorkDataManager.instance.unitData;
            WorkCardData work_cardData = WorkDataManager.instance.cardData;
            string path = CARD_NAME;
            string defaultPath = DEFAULT_CARD_NAME;

            //カード画像取得
            if (!this._textureList.ContainsKey(0))
            {
                //クローンのテクスチャ
                UnityEngine.Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(defaultPath) as UnityEngine.Texture2D;
                this._textureList.Add(0, texture);
            }
            // Loads one texture per distinct card id across teams 1 to 18 and their five
            // positions; empty positions (serial 0) map to key 0. The ContainsKey checks stop a
            // card shared by several teams from being added twice, which Dictionary.Add would
            // reject with an exception.
            for (int i = 1; i <= 18; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    int serial = (int)work_unitData.dictionary[i].GetUnitSerial(j);
                    if (serial != 0)
                    {
                        WorkCardData.CardData cardData = work_cardData.GetCardDataWithSerial(serial);

                        if (!this._textureList.ContainsKey(cardData.GetCardId()))
                        {
                            UnityEngine.Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(path, cardData.GetCardId())) as UnityEngine.Texture2D;
                            this._textureList.Add(cardData.GetCardId(), texture);
                        }
                    }
                    else
                    {
                        if (!this._textureList.ContainsKey(0))
                        {
                            UnityEngine.Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(defaultPath) as UnityEngine.Texture2D;
                            this._textureList.Add(0, texture);
                        }
                    }
                }
            }

            // The slot switch is set up only when a work record exists for the current tour detail
            // id; otherwise both switches are hidden.
            if (WorkDataManager.instance.tourLiveDetailData.dictionary.ContainsKey(liveData._tourDetailId))
            {
                this._selectTourDetailData = WorkDataManager.instance.tourLiveDetailData.dictionary[liveData._tourDetailId];
                int liveNum = (int)this._selectTourDetailData.GetLiveNum();

                // The song count picks the switch: 3 songs show the three-way switch and 2 songs
                // the two-way one.
                if (liveNum == 3)
                {
                    this._switchButtonMusicNum3.gameObject.SetActive(true);
                    this._switchButtonMusicNum2.gameObject.SetActive(false);
                    this._switchButtonMusicNumClass = this._switchButtonMusicNum3;
                }
                else if (liveNum == 2)
                {
                    this._switchButtonMusicNum3.gameObject.SetActive(false);
                    this._switchButtonMusicNum2.gameObject.SetActive(true);
                    this._switchButtonMusicNumClass = this._switchButtonMusicNum2;
                }
                else
                {
                    this._switchButtonMusicNum2.gameObject.SetActive(false);
                    this._switchButtonMusicNum3.gameObject.SetActive(false);
                }

                if (this._switchButtonMusicNumClass != null)
                {
                    EventDelegate ed_outAnimeFinish = new EventDelegate(this, "FinishMusicNumOutAnimation");
                    EventDelegate ed_inAnimeFinish = new EventDelegate(this, "FinishMusicNumInAnimation");
                    // Wires both callbacks of the slot-change animation. The out-animation ends in
                    // FinishMusicNumOutAnimation and the in-animation in
                    // FinishMusicNumInAnimation.
                    this._liveNumChangeOutAnime.Init(false, false);
                    this._liveNumChangeOutAnime.SetOutCallBack(ed_outAnimeFinish);
                    this._liveNumChangeOutAnime.SetInCallBack(ed_inAnimeFinish);

                    // The switch opens on the current zero-based slot.
                    this._switchButtonMusicNumClass.defaultActiveIndex = (int)liveData._tourSelectedIndex;
                    this._switchButtonMusicNumClass.Init();
                    var masterString = MasterDataManager.instance.masterString;
                    for (int i = 0; i < liveNum; i++)
                    {
                        int music_num = i + 1;
                        EventDelegate ed = new EventDelegate(this, "PushMusicNumSwitchButton");
                        // Each button passes its zero-based slot index i to
                        // PushMusicNumSwitchButton, while its label shows i + 1.
                        ed.parameters[0].value = i;

                        string text = masterString.GetText(MasterString.eCategory.EventTour, TXT_INDEX_TOUR_MUSIC_NUM);
                        this._switchButtonMusicNumClass.SetText(i, string.Format(text, music_num));
                        this._switchButtonMusicNumClass.SetCallbackFunc(i, ed);
                    }
                }
            }
            else
            {
                // トレンド枠用のボタンを非表示にしておく
                this._switchButtonMusicNum2.gameObject.SetActive(false);
                this._switchButtonMusicNum3.gameObject.SetActive(false);
            }


            //フリック機能のコールバック格納
            this._partyPlateTouch._onDragStartCallBack =
                () =>
                {
                    this.OnTouchStart();
                };

            // Drag start, movement and end are forwarded to OnTouchStart, OnTouchMoved and
            // OnTouchEnded, which turn one horizontal drag into at most one team switch.
            this._partyPlateTouch._onDragCallBack =
                (UnityEngine.Vector2 deltaPos) =>
                {
                    this.OnTouchMoved(deltaPos);
                };

            this._partyPlateTouch._onDragEndCallBack =
                () =>
                {
                    this.OnTouchEnded();
                };

            // Clears the input gates, so the view accepts input once the entry animation finishes.
            this._onTouchFlag = false;
            this._isPlayAnime = false;
            this._isMoved = false;
            this._isChangeScene = false;

            // スタミナチェック結果リセット
            TempData.instance.liveTemp._checkHealStamina = false;

            // The popup manager gets the texture cache and the team-select callback.
            // CallbackSelectUnit runs when a team is picked in the manager's team popup.
            this._popupManager.Init();
            this._popupManager.cardIconTextures = this._textureList;
            this._popupManager.liveStatus = LiveSelectParty.eLiveStatus.Tour;
            this._popupManager.unitSelectAction = this.CallbackSelectUnit;

            // Create needs _selectIndex and _textureList, and both are set above.
            this.Create();

            TempData.instance.unitTempData.CheckUnitAddEnabled();
            // When team addition is enabled, the team number shows as text such as 3/10 and the
            // dot indicators are hidden. Otherwise the team select button is hidden and the
            // indicators take the zero-based position, so team 1 lights indicator 0.
            if (GameDefine.UNIT_ADD_ENABLE)
            {
                // 編成追加解放後
                this._indicators.gameObject.SetActive(false);

                this.SetUnitNoLabel(this._selectIndex, StageUtil.GetUnitMaxNum());
            }
            else
            {
                // 編成追加解放前
                this.SetActiveUnitSelectButton(false);

                //初期値の設定
                this._indicators.Init();
                this._indicators.selectIndex = this._selectIndex - 1;
            }

            // Records the displayed team, which AddLoadResource reads to restore it when the view
            // is loaded again.
            liveData._tourUnitDisplayId = this._selectIndex;

            //アニメーションコールバック登録
            EventDelegate ed_sceneOut = new EventDelegate(this, "FinishSceneOutAnime");
            // The out-animation ends in FinishSceneOutAnime, which ends the view.
            this._viewInOutAnime.SetOutCallBack(ed_sceneOut);

            this.SetTourMusicNumSprite();

            // Trend lives start their badge cycle on the trend badge.
            if(this._isTrendAnime)
            {
                this._bonusAnimeState = eBonusAnimeState.Trend;
            }
            else
            {
                this._bonusAnimeState = eBonusAnimeState.Type;
            }
        }

        /// <summary> シーンイン完了通知 </summary>
        private void FinshSceneInAnimation()
        {
            // Unlocks input and the badge cycle, then reports the finished entry animation to the
            // scene manager.
            this._isFinishSceneIn = true;

            LiveSelectSceneManager.instance.FinishSceneInAnime();

            // The duplicate popup opens only when the view is returning from member editing, the
            // duplicate flag is set, and no manager popup is already open.
            if( LiveSelectSceneManager.instance.GetPreViewId() == LiveSelectSceneManager.eViewId.Live_Select_Member_Edit )
            {
                if (TempData.instance.liveTemp._isDuplicatePopup &&
                            !this._popupManager.IsOpen())
                {
                    this._popupManager.OpenDuplicatePopup();
                }
            }
        }

        private void Update()
        {
            // The badge fade cycle runs only while the view is idle: after entry, outside a slot
            // switch, and before leaving.
            if (!this._isFinishSceneIn)
            {
                return;
            }

            if (this._isMusicNumChangeAnime)
            {
                return;
            }

            if (this._isChangeScene)
            {
                return;
            }

            // Cycle for a trend live: the Trend state plays from 0 to 1.6 s, then the state flips
            // to Type and SetDefaultBonusSprite zeroes the timer; after the next 1.6 s it flips
            // back to Trend. For a non-trend live, every cycle stays Type.
            this._bonusAnimeTimer += UnityEngine.Time.deltaTime;
            if (this._bonusAnimeTimer >= TYPE_ANIME_MAX_TIME)
            {
                if(this._isTrendAnime && this._bonusAnimeState == eBonusAnimeState.Type)
                {
                    this._bonusAnimeState = eBonusAnimeState.Trend;
                }
                else
                {
                    this._bonusAnimeState = eBonusAnimeState.Type;
                }
                this.SetDefaultBonusSprite();
                // The frame that ends a cycle only resets the badges; the curve is sampled again
                // from the next frame.
                return;
            }

            // With the flat tangents these keyframes get by default, the rise eases in and out, so
            // halfway through it, at 0.3 s, the alpha is 0.5.
            var bonusAlpha = this._bonusAnimeCurve.Evaluate(this._bonusAnimeTimer);
            this.SetBonusSprite(bonusAlpha);
        }

        /// <summary>
        /// ボーナスアニメーションに使用するスプライトを初期化
        /// </summary>
        private void SetDefaultBonusSprite()
        {
            // Starts a new cycle: only the badge for _bonusAnimeState is shown, fully transparent,
            // and the timer is zeroed. Any state other than Trend is handled as Type.
            this._bonusAnimeTimer = 0.0f;
            switch (this._bonusAnimeState)
            {
                case eBonusAnimeState.Trend:
                    this._bonusAnimeState = eBonusAnimeState.Trend;
                    this._trendBonusSprite.gameObject.SetActive(true);
                    this._typeBonusSprite.gameObject.SetActive(false);

                    this._trendBonusSprite.alpha = 0.0f;
                    break;

                case eBonusAnimeState.Type:
                default:
                    this._bonusAnimeState = eBonusAnimeState.Type;
                    this._trendBonusSprite.gameObject.SetActive(false);
                    this._typeBonusSprite.gameObject.SetActive(true);

                    this._typeBonusSprite.alpha = 0.0f;
                    break;
            }
        }

        /// <summary>
        /// ボーナスアニメーション用スプライトのUIalphaを設定
        /// </summary>
        private void SetBonusSprite(float alpha)
        {
            // Only the badge of the current state receives the alpha; the hidden badge keeps its
            // last value.
            switch(this._bonusAnimeState)
            {
                case eBonusAnimeState.Trend:
                    this._trendBonusSprite.alpha = alpha;
                    break;

                case eBonusAnimeState.Type:
                default:
                    this._typeBonusSprite.alpha = alpha;
                    break;
            }
        }

        /// <summary>
        /// 楽曲番号切り替えボタン押下通知
        /// </summary>
        public void PushMusicNumSwitchButton(int musicNum)
        {
            // The same gates as IsEnableButton, except that this check does not look for an open
            // simple popup.
            if ((this._popupManager != null && this._popupManager.IsOpen()) || this._isPlayAnime || this._isChangeScene || !this._isFinishSceneIn)
            {
                return;
            }

            // Pauses the badge cycle and blocks further slot switches until
            // FinishMusicNumInAnimation clears the flag.
            this._isMusicNumChangeAnime = true;


            // FinishMusicNumInAnimation turns the mask off again.
            SceneManager.instance.SetMaskActive(true);
            TempData.LiveTempData liveData = TempData.instance.liveTemp;

            // The new slot is stored now, because FinishMusicNumOutAnimation reads it.
            liveData._tourSelectedIndex = musicNum;
            // The off-screen plate is moved to LiveDefine.outOfMonitor so it stays out of view
            // while the slot-change animation plays.
            for (int i = 0; i < CREATE_PLATE_NUM; i++)
            {
                if (this._plateLists[i].status == Stage.LiveSelectPartyPlate.ePlateStatus.Out)
                {
                    this._plateLists[i].transform.localPosition = Stage.LiveDefine.outOfMonitor;
                }
            }

            // The animation's out callback, FinishMusicNumOutAnimation, does the actual refresh.
            this._liveNumChangeOutAnime.PlayOutAnimation(true);
        }

        /// <summary>
        /// 楽曲番号切替え用アウトアニメーション終了通知
        /// </summary>
        public void FinishMusicNumOutAnimation()
        {
            // Runs while the content is out of view. It loads the new slot's team, live and
            // difficulty into liveTemp, refreshes the on-screen plate, labels and badges, and then
            // plays the in-animation.
            Stage.TempData.LiveTempData liveData = Stage.TempData.instance.liveTemp;
            if (WorkDataManager.instance.tourLiveDetailData.dictionary.ContainsKey(liveData._tourDetailId))
            {
                WorkTourLiveDetailData.TourLiveDetailData tourDetailData = WorkDataManager.instance.tourLiveDetailData.dictionary[liveData._tourDetailId];
                if (tourDetailData.liveDictionary.ContainsKey(liveData._tourSelectedIndex))
                {
                    WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData liveMusicUnitData = tourDetailData.liveDictionary[liveData._tourSelectedIndex];
                    // The team saved for the new slot becomes the shown team. A slot with no team
                    // gives unitId 0 here, and in that case the current team stays shown.
                    if (liveMusicUnitData.unitId > 0)
                    {
                        this._selectIndex = liveMusicUnitData.unitId;
                    }
                    // The live detail id always comes from the slot. Difficulty and live id change
                    // only when the master live detail record exists.
                    liveData._liveDetailId = liveMusicUnitData.liveDetailId;
                    MasterLiveDetail.LiveDetail masterLiveDetail = MasterDataManager.instance.masterLiveDetail.Get(liveMusicUnitData.liveDetailId);
                    if (masterLiveDetail != null)
                    {
                        // The master difficultyType is mapped through
                        // LiveDefine.INT_TO_LIVE_DEFFICULTY; a value outside that array's range
                        // throws.
                        liveData._selectDifficulty = LiveDefine.INT_TO_LIVE_DEFFICULTY[masterLiveDetail.difficultyType];
                        liveData._liveId = masterLiveDetail.liveDataId;
                    }

                    liveData._tourUnitDisplayId = this._selectIndex;
                }
            }

            // Written even when no tour detail record exists, so _selectUnitId stays equal to
            // _selectIndex.
            Stage.TempData.instance.liveTemp._selectUnitId = this._selectIndex;

            int createIndex = 0;
            // Both plates learn the new live, but only the Active plate is refilled with the team
            // because it is the one on screen. The set button is enabled only when that plate
            // reports isMax.
            for (int i = 0; i < CREATE_PLATE_NUM; i++)
            {
                this._plateLists[i].SetSelectData(liveData._liveId, liveData._liveDetailId);

                if (this._plateLists[i].status == Stage.LiveSelectPartyPlate.ePlateStatus.Active)
                {
                    createIndex = i;
                    this._plateLists[i].index = this._selectIndex;
                    this._plateLists[i].SetData(this._textureList);

                    if (this._plateLists[i].isMax)
                    {
                        this._musicSetButton.isEnabled = true;
                    }
                    else
                    {
                        this._musicSetButton.isEnabled = false;
                    }
                }
            }
            this._indicators.selectIndex = this._selectIndex - 1;
            // Carries the current parameter tab onto the refreshed plate.
            this._plateLists[createIndex].SetParameterTab(this._nowParameterStatus);

            // SetMusicData reads the liveTemp fields written above, so it must run after them.
            this.SetMusicData();
            this.SetTourMusicNumSprite();
            this.SetUnitNoLabel(this._selectIndex, StageUtil.GetUnitMaxNum());
            this._liveNumChangeOutAnime.PlayInAnimation(true);
        }

        /// <summary>
        /// 楽曲番号切換え用インアニメーション終了通知
        /// </summary>
        public void FinishMusicNumInAnimation()
        {
            // Clears the gate set in PushMusicNumSwitchButton, which lets Update resume the badge
            // cycle.
            this._isMusicNumChangeAnime = false;
            SceneManager.instance.SetMaskActive(false);
        }
        public void Create()
        {
            // Instantiates CREATE_PLATE_NUM plates under _partyPlateParent. Plate 0 is placed on
            // screen with the current team and textures, and the other plate waits at its
            // animation start position. Only plate 0 registers OnFinishAnime, so that plate's
            // animation end is what clears _isPlayAnime.
            UnityEngine.GameObject resource = this._partyPlatePrefab;


            for (int i = 0; i < CREATE_PLATE_NUM; i++)
            {
                UnityEngine.GameObject plate = UnityEngine.Object.Instantiate(resource);

                //子として持たせる
                plate.transform.SetParent(this._partyPlateParent.transform);

                Stage.LiveSelectPartyPlate plateScript = plate.GetComponent<Stage.LiveSelectPartyPlate>();
                plateScript.Init();
                plateScript.liveStatus = Stage.LiveSelectParty.eLiveStatus.Tour;

                //位置、インデックスを初期化
                if (i == 0)
                {
                    plateScript.SetInitScreenPosition();
                    plateScript.index = this._selectIndex;
                    plateScript.SetData(this._textureList);

                    //アニメーション終了時のコールバック指定
                    EventDelegate ed = new EventDelegate(this, "OnFinishAnime");
                    plateScript.SetAnimeCallBack(ed);
                    // The starting parameter tab is read from the first plate.
                    this._nowParameterStatus = plateScript.nowParameterStatus;

                    if (plateScript.isMax)
                    {
                        this._musicSetButton.isEnabled = true;
                    }
                    else
                    {
                        this._musicSetButton.isEnabled = false;
                    }
                }
                else
                {
                    plateScript.SetInitAnimePosition();
                }

                // Both plates route card presses, card clicks and the support button to this view.
                // Each handler checks IsEnableButton itself.
                plateScript.SetCardIconCallbackOnPress(
                    (int index, bool guestFlag) =>
                    {
                        this.PushCardIcon(index, guestFlag);
                    });
                plateScript.SetCardIconCallbackOnClick(
                    (int index) =>
                    {
                        this.ClickCardIcon(index);
                    });

                //サポート詳細ボタン
                EventDelegate ed_support = new EventDelegate(this, "PushSupporterButton");
                plateScript.SetCallBackFuncForSupportButton(ed_support);
                plateScript.SetSupporterData(this._textureList);

                this._plateLists.Add(plateScript);
            }
        }

        /// <summary>
        /// 表示するライブ情報を初期化
        /// </summary>
        private void SetMusicData()
        {
            // Fills the song name, type icon, difficulty ribbon, type badge, slot number and
            // set-button label from liveTemp, and checks whether the live is in the event's trend
            // list. Init and FinishMusicNumOutAnimation call it.
            Stage.TempData.LiveTempData liveData = Stage.TempData.instance.liveTemp;

            // A new LiveData built from _liveId supplies the type and the name.
            WorkLiveData.LiveData selectLiveData = new WorkLiveData.LiveData();
            selectLiveData.SetId((int)liveData._liveId);

            //楽曲名
            this._musicName.text = string.Format(LiveDefine.MUSIC_NAME_STR[(int)selectLiveData.GetType()], selectLiveData.GetMusicName());

            //演出タイプアイコン
            NGUISurpport.ChangeSprite(this._musicIcon, string.Format(MUSIC_ICON_PATH, (int)selectLiveData.GetType()));

            //難易度リボン
            int difficulty = (int)TempData.instance.liveTemp._selectDifficulty;
            // MASTER_PLUS uses its fixed ribbon; every other difficulty is formatted into
            // DIFFICULTY_RIBBON_PATH.
            if(difficulty == (int)MasterLive.DifficultyType.MASTER_PLUS)
            {
                NGUISurpport.ChangeSprite(this._musicRibbon, MASTER_PLUS_RIBBON_PATH);
            }
            else
            {
                NGUISurpport.ChangeSprite(this._musicRibbon, string.Format(DIFFICULTY_RIBBON_PATH, difficulty));
            }

            NGUISurpport.ChangeSprite(this._typeBonusSprite, this.TYPE_BONUS_SPRITE_NAME_DIC[(int)selectLiveData.GetType()]);

            //演出タイプアピール値
            string typeText = MasterDataManager.instance.masterString.GetText(MasterString.eCategory.EventTour, TXT_INDEX_TOUR_IDLE_APPEAL);
            this._typeBonusText.text = string.Format(typeText, 30);


            // The index comes straight from _tourSelectedIndex, which must be 0 to 2 for this
            // array.
            this._musicNum.spriteName = MUSIC_NUM_SPRITE_NAME[liveData._tourSelectedIndex];

            // トレンドボーナス確認
            this._isTrendAnime = false;
            WorkTourUserData.TourUserData tourUserData = WorkDataManager.instance.tourUserData.tourUserData;
            System.Collections.Generic.List<int> trendList = MasterDataManager.instance.masterTourTrendLive.GetTrendList(tourUserData.eventId);
            if (trendList.Contains(liveData._liveId))
            {
                this._isTrendAnime = true;
            }

            // アニメーションビューの形状を崩さないように、念のため暗転演出を殺しておく
            this._typeBonusSprite.gameObject.SetActive(false);
            this._typeBonusSprite.gameObject.SetActive(true);

            // The badge cycle restarts on the trend badge for trend lives and on the type badge
            // otherwise; SetDefaultBonusSprite zeroes the timer.
            if (this._isTrendAnime)
            {
                this._bonusAnimeState = eBonusAnimeState.Trend;
            }
            else
            {
                this._bonusAnimeState = eBonusAnimeState.Type;
            }
            this.SetDefaultBonusSprite();

            this.SetMusicNumButtonText();

            // 背景決定
            SceneManager.instance.SetBgId(StageSceneDefine.eBgId.Normal);
        }

        /// <summary>
        /// 楽曲番号設定ボタンの文字を設定
        /// </summary>
        private void SetMusicNumButtonText()
        {
            // Sets the same label text as AddLoadResource, with the slot counted from one, and
            // adds the letter spacing.
            var liveTemp = TempData.instance.liveTemp;
            MasterString masterString = MasterDataManager.instance.masterString;
            string setText = masterString.GetText(MasterString.eCategory.EventTour, TXT_INDEX_TOUR_MUSIC_NUM_SET);
            this._musicSetButtonText.text = string.Format(setText, liveTemp._tourSelectedIndex + 1);
            NGUISurpport.SetTextFormat(this._musicSetButtonText, TextDefine.eFontSize.Size_30, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
            this._musicSetButtonText.spacingX = SET_BUTTON_SPACING_X;
        }

        /// <summary>
        /// フリック開始通知
        /// </summary>
        public void OnTouchStart()
        {
            // A second start during a drag is ignored. A new drag clears the summed distance and
            // the one-switch latch.
            if (this._onTouchFlag || !this.IsEnableButton())
            {
                return;
            }

            this._dragDist = UnityEngine.Vector2.zero;
            this._isMoved = false;
            this._onTouchFlag = true;
        }

        /// <summary>
        /// フリック中の通知
        /// </summary>
        public void OnTouchMoved(UnityEngine.Vector2 deltaPos)
        {
            // One switch per drag: after a move, further deltas are ignored until OnTouchStart
            // resets _isMoved. Only the horizontal part counts. For example, deltas of -40 and
            // then -70 sum to -110, which is at or below -100, so LeftMove shows the next team.
            if (!this.IsEnableButton() || this._isMoved)
            {
                return;
            }

            this._dragDist.x += deltaPos.x;

            if (this._dragDist.x <= -MOVE_DIST)
            {
                this.LeftMove();
                this._isMoved = true;
                return;
            }
            else if (this._dragDist.x >= MOVE_DIST)
            {
                this.RightMove();
                this._isMoved = true;
                return;
            }
        }
        public void OnTouchEnded()
        {
            // Ends the drag. _isMoved stays set, so nothing else moves until the next start.
            this._onTouchFlag = false;
        }

        /// <summary>
        /// Shows the previous team. _isPlayAnime is set before the index changes, so no other input
        /// runs until OnFinishAnime. The new team is written to the off-screen plate before the
        /// slide starts.
        /// </summary>
        public void RightMove()
        {
            if (!this.IsEnableButton())
            {
                return;
            }

            this._isPlayAnime = true;
            this.ChangeIndex(eDirection.right);
            this.PlayAnimation(eDirection.right);
        }

        /// <summary>
        /// Shows the next team, mirroring RightMove.
        /// </summary>
        public void LeftMove()
        {
            if (!this.IsEnableButton())
            {
                return;
            }

            this._isPlayAnime = true;
            this.ChangeIndex(eDirection.left);
            this.PlayAnimation(eDirection.left);
        }

        /// <summary>
        /// Plays the flick sound, then slides both plates. For left, the Out plate enters from the
        /// right while the other plate leaves to the left; for right, the reverse happens. Plate
        /// status decides each plate's role, so SetIndex must already have filled the Out plate.
        /// </summary>
        private void PlayAnimation(eDirection direction)
        {
            AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Flick, false);
            if (direction == eDirection.left)
            {
                for (int i = 0; i < CREATE_PLATE_NUM; i++)
                {
                    if (this._plateLists[i].status == LiveSelectPartyPlate.ePlateStatus.Out)
                    {

                        this._plateLists[i].PlayRightInAnimation();
                    }
                    else
                    {
                        this._plateLists[i].PlayLeftOutAnimation();
                    }
                }
            }
            else
            {
                for (int i = 0; i < CREATE_PLATE_NUM; i++)
                {

                    if (this._plateLists[i].status == LiveSelectPartyPlate.ePlateStatus.Out)
                    {
                        this._plateLists[i].PlayLeftInAnimation();
                    }
                    else
                    {
                        this._plateLists[i].PlayRightOutAnimation();
                    }
                }
            }
        }
        /// <summary>
        /// Wraps the id into 1..max (max + 1 becomes 1, and 0 or less becomes max) and stores it in
        /// liveTemp. It then fills the off-screen Out plate with that team, updates the badges and
        /// team label, and copies the Active plate's tab to the incoming plate.
        /// </summary>
        private void SetIndex(int selectIndex)
        {
            this._selectIndex = selectIndex;

            if (this._selectIndex > StageUtil.GetUnitMaxNum())
            {
                this._selectIndex = 1;
            }
            else if (this._selectIndex <= 0)
            {
                this._selectIndex = StageUtil.GetUnitMaxNum();
            }

            //編成グループ切り替え時にユーザを考慮しないで呼ばれるメソッドのため、ここで更新しておく。
            TempData.instance.liveTemp._selectUnitId = this._selectIndex;
            Stage.TempData.LiveTempData liveData = Stage.TempData.instance.liveTemp;
            // The display id is saved only when the current slot exists in the tour detail record.
            if (WorkDataManager.instance.tourLiveDetailData.dictionary.ContainsKey(liveData._tourDetailId))
            {
                WorkTourLiveDetailData.TourLiveDetailData tourDetailData = WorkDataManager.instance.tourLiveDetailData.dictionary[liveData._tourDetailId];
                if (tourDetailData.liveDictionary.ContainsKey(liveData._tourSelectedIndex))
                {
                    liveData._tourUnitDisplayId = this._selectIndex;
                }
            }

            int createIndex = 0;
            for (int i = 0; i < CREATE_PLATE_NUM; i++)
            {
                if (this._plateLists[i].status == LiveSelectPartyPlate.ePlateStatus.Out)
                {
                    createIndex = i;
                    this._plateLists[i].index = this._selectIndex;
                    this._plateLists[i].SetData(this._textureList);

                    // The set button follows the incoming team's isMax.
                    if (this._plateLists[i].isMax)
                    {
                        this._musicSetButton.isEnabled = true;
                    }
                    else
                    {
                        this._musicSetButton.isEnabled = false;
                    }
                }
                else if (this._plateLists[i].status == LiveSelectPartyPlate.ePlateStatus.Active)
                {
                    this._nowParameterStatus = this._plateLists[i].nowParameterStatus;
                }
            }

            SetTourMusicNumSprite();
            this._plateLists[createIndex].SetParameterTab(this._nowParameterStatus);
            this.SetUnitNoLabel(this._selectIndex, StageUtil.GetUnitMaxNum());
        }
        /// <summary>
        /// Steps one team with wraparound. With 10 teams, left from 10 gives 1 and right from 1
        /// gives 10. SetIndex repeats the wrap, so values that are already in range pass through
        /// unchanged.
        /// </summary>
        private void ChangeIndex(eDirection direction)
        {
            if (direction == eDirection.left)
            {
                this._selectIndex++;
                if (this._selectIndex > StageUtil.GetUnitMaxNum())
                {
                    this._selectIndex = 1;
                }
            }
            else
            {
                this._selectIndex--;
                if (this._selectIndex <= 0)
                {
                    this._selectIndex = StageUtil.GetUnitMaxNum();
                }
            }

            this.SetIndex(this._selectIndex);
        }

        /// <summary>
        /// 編成選択 左矢印ボタンを押したとき
        /// </summary>
        public void PushLeftArrowButton()
        {
            // The left arrow shows the previous team, the same as a rightward flick.
            this.RightMove();
        }

        /// <summary>
        /// 編成選択 右矢印ボタンを押したとき
        /// </summary>
        public void PushRightArrowButton()
        {
            // The right arrow shows the next team, the same as a leftward flick.
            this.LeftMove();
        }

        /// <summary>
        /// 編成選択 選択編成決定コールバック
        /// </summary>
        /// <param name="unitId"></param>
        public void CallbackSelectUnit(int unitId)
        {
            // Picking the team that is already shown does nothing, so no animation starts on an
            // unchanged plate.
            if (unitId == this._selectIndex)
            {
                return;
            }

            int prevIndex = this._selectIndex;
            this._isPlayAnime = true;
            this.SetIndex(unitId);

            // The direction follows the id comparison, not the wraparound. Showing 5 and picking 2
            // slides right; picking 8 slides left.
            if (unitId < prevIndex)
            {
                this.PlayAnimation(eDirection.right);
            }
            else
            {
                this.PlayAnimation(eDirection.left);
            }
        }

        /// <summary>
        /// サポート詳細ボタン押下通知
        /// </summary>
        public void PushSupporterButton()
        {
            // Input gate first; the supporter detail popup opens only while the view accepts
            // input.
            if (!this.IsEnableButton())
            {
                return;
            }

            //サポート詳細ポップアップ
            this._popupManager.OpenSuppoterPopup(false);
        }

        public void PushMusicSetButton()
        {
            // ポップアップ表示中は操作不可
            if (!this.IsEnableButton())
            {
                return;
            }

            // Saves the displayed team to the current slot through SetUnitData, keyed by the
            // slot's liveNum. It then refreshes the slot badges and opens a confirmation popup
            // whose callback leaves for the tour live detail view. The current slot is read
            // without a ContainsKey check, so it must exist in liveDictionary.
            Stage.TempData.LiveTempData liveData = Stage.TempData.instance.liveTemp;
            if (WorkDataManager.instance.tourLiveDetailData.dictionary.ContainsKey(liveData._tourDetailId))
            {
                WorkTourLiveDetailData.TourLiveDetailData tourDetailData = WorkDataManager.instance.tourLiveDetailData.dictionary[liveData._tourDetailId];
                WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData liveMusicUnitData = tourDetailData.liveDictionary[liveData._tourSelectedIndex];
                tourDetailData.SetUnitData((int)liveMusicUnitData.liveNum, this._selectIndex);
            }

            this.SetTourMusicNumSprite();

            // ポップアップ開いた時の処理
            // 決定と遷移ップアップを開く
            MasterString masterString = MasterDataManager.instance.masterString;
            SceneManager sceneManager = SceneManager.instance;
            string title = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_SET_POPUP_TITLE);
            int tourSelectedIndex = liveData._tourSelectedIndex + 1;
            // The popup text shows the slot number counted from one.
            string explain = string.Format(masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_SET_POPUP_EXPLAIN), tourSelectedIndex);

            // The popup opens with NONE_NONE, and both button labels are then overwritten from
            // master strings.
            sceneManager.OpenSimplePopup(title, explain, Popup.eButtonType.NONE_NONE, this.PushPopupPreparedButton);

            var popupButtonLeft = sceneManager.GetSimplePopupButtonText(Popup.eButtonIndex.FIRST);
            var popupButtonLeftText = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_SET_POPUP_BUTTON_LEFT);
            popupButtonLeft.text = popupButtonLeftText; ;

            var popupButtonRight = sceneManager.GetSimplePopupButtonText(Popup.eButtonIndex.SECOND);
            var popupButtonRightText = masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_SET_POPUP_BUTTON_RIGHT);
            popupButtonRight.text = popupButtonRightText;

        }

        private void PushPopupPreparedButton()
        {
            // Remembers the displayed team for the next visit, then switches to the tour live
            // detail view.
            Stage.TempData.LiveTempData liveData = Stage.TempData.instance.liveTemp;
            liveData._tourUnitDisplayId = this._selectIndex;
            Stage.SceneManager.instance.ChangeView(Stage.StageSceneDefine.eViewId.Tour_Live_Detail, false);
        }


        /// <summary>
        /// カードアイコンを押下した時の通知
        /// </summary>
        private void PushCardIcon(int index, bool guestFlag)
        {
            if (!this.IsEnableButton())
            {
                return;
            }

            // Guest cards open no detail popup.
            if (guestFlag)
            {
                return;
            }

            // Looks up the member position in the displayed team. An empty position (serial 0)
            // opens nothing.
            WorkUnitData.UnitData unitData = WorkDataManager.instance.unitData.dictionary[this._selectIndex];
            if (unitData.GetUnitSerial(index) != 0)
            {
                //カード詳細ポップアップを開く
                this._popupManager.OpenCardInfoPopup(WorkDataManager.instance.cardData.GetCardDataWithSerial((int)unitData.GetUnitSerial(index)), false, true, false);
            }
        }

        /// <summary>
        /// Central input gate. It returns false while a manager popup or a simple popup is open,
        /// while plates animate, while the view is leaving, or before the entry animation finishes.
        /// </summary>
        private bool IsEnableButton()
        {
            if ((this._popupManager != null && this._popupManager.IsOpen()) || this._isPlayAnime || this._isChangeScene || !this._isFinishSceneIn || SingletonMonoBehaviour<SceneManager>.instance.IsActiveSimplePopup())
            {
                return false;
            }

            return true;
        }

        private void ClickCardIcon(int index)
        {
            if(!this.IsEnableButton())
            {
                return;
            }

            // Records the team and member position to edit, plus the displayed team for the return
            // trip, then opens member editing. On return, FinshSceneInAnimation checks for member
            // editing as the previous view.
            AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);

            TempData.instance.liveTemp._liveSelectEditUnit = this._selectIndex;
            TempData.instance.liveTemp._liveSelectEditMember = index;
            TempData.instance.liveTemp._tourUnitDisplayId = this._selectIndex;
            Stage.LiveSelectSceneManager.instance.ChangeView(Stage.LiveSelectSceneManager.eViewId.Live_Select_Member_Edit);
        }

        public void PushLiveSelectButton()
        {
            // Unlike IsEnableButton, this gate does not check for an open simple popup.
            if(this._isPlayAnime || this._isChangeScene || this._popupManager.IsOpen() || !this._isFinishSceneIn)
            {
                return;
            }

            LiveSelectSceneManager.instance.ChangeView(LiveSelectSceneManager.eViewId.Tour_Live_Select);
        }

        /// <summary>
        /// 楽曲番号スプライトを設定
        /// </summary>
        private void SetTourMusicNumSprite()
        {
            // Shows a numbered badge for each slot that the displayed team is saved to. For
            // example, if slots 0 and 2 hold team 3 and team 3 is shown, badge 0 takes slot 0's
            // sprite, badge 1 takes slot 2's sprite, and badge 2 is hidden.
            TempData.LiveTempData liveData = TempData.instance.liveTemp;
            WorkTourLiveDetailData tourLiveDetailData = WorkDataManager.instance.tourLiveDetailData;
            if(!tourLiveDetailData.dictionary.ContainsKey(liveData._tourDetailId))
            {
                return;
            }

            WorkTourLiveDetailData.TourLiveDetailData tourDetailData = tourLiveDetailData.dictionary[liveData._tourDetailId];

            int spriteIndex = 0;
            // Slots missing from liveDictionary are skipped, so the badges fill without gaps.
            for (int i = 0; i < (int)tourDetailData.GetLiveNum(); i++)
            {
                if (!tourDetailData.liveDictionary.ContainsKey(i))
                {
                    continue;
                }

                WorkTourLiveDetailData.TourLiveDetailData.LiveMusicUnitData liveMusicUnitData = tourDetailData.liveDictionary[i];
                if(liveMusicUnitData.unitId == this._selectIndex)
                {
                    this._musicNumSpriteArray[spriteIndex].spriteName = this.MUSIC_NUM_SPRITE_NAME[i];
                    // Turning the object off and on makes Unity run its disable and enable
                    // handlers, which refreshes the badge with the new sprite.
                    this._musicNumSpriteArray[spriteIndex].gameObject.SetActive(false);
                    this._musicNumSpriteArray[spriteIndex].gameObject.SetActive(true);

                    spriteIndex += 1;
                }
            }

            // Badges past the last matched slot are hidden.
            for(int i = spriteIndex; i < this._musicNumSpriteArray.Length; i++)
            {
                this._musicNumSpriteArray[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 戻るボタン押下通知
        /// </summary>
        public override void OnClickBackButton()
        {
            // Keeps the displayed team for the next visit and returns to the tour live detail view
            // without saving the team to any slot.
            if (!this.IsEnableButton())
            {
                return;
            }

            TempData.LiveTempData liveData = TempData.instance.liveTemp;

            liveData._tourUnitDisplayId = this._selectIndex;

            SceneManager.instance.ChangeView(StageSceneDefine.eViewId.Tour_Live_Detail, false);
        }

        #region override funcs

        /// <summary>
        /// OS固有の戻るボタンが押されたときの処理。
        /// </summary>
        public override void OnPushOsBackKey()
        {
            // ポップアップを開いていたら無視
            if (this._popupManager != null && this._popupManager.IsOpen())
            {
                // The back key closes an open manager popup instead of leaving the view.
                this._popupManager.Close();
                return;
            }
            if (this._isPlayAnime || this._isChangeScene || !this._isFinishSceneIn)
            {
                return;
            }

            // Plays the cancel sound, then takes the back-button path, which checks IsEnableButton
            // again.
            AudioManager.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel, false);
            this.OnClickBackButton();
        }

        /// <summary>
        /// ビュー終了準備
        /// </summary>
        public override void PrepareEndView()
        {
            this.ExecPrepareEndView();
        }

        #endregion override funcs

        private void ExecPrepareEndView()
        {
            // Both flags stay set for the rest of this view's life and block all input.
            this._isPlayAnime = true;
            this._isChangeScene = true;
            // Hides the first plate whose status is Out, so only the on-screen plate takes part in
            // the exit animation.
            for (int i = 0; i < CREATE_PLATE_NUM; i++)
            {
                if (this._plateLists[i].status == LiveSelectPartyPlate.ePlateStatus.Out)
                {
                    this._plateLists[i].SetActive(false);
                    break;
                }
            }
            // The out callback, FinishSceneOutAnime, ends the view.
            this._viewInOutAnime.PlayOutAnimation(true);

            //タイトルバーは特別
            SceneManager.instance.PlayTitleBarSceneOutAnimation();
        }

        private void OnFinishAnime()
        {
            // Registered on the first plate only. It clears the animation gate and, when the dot
            // indicators are in use, syncs them to the zero-based team position.
            this._isPlayAnime = false;

            if (!GameDefine.UNIT_ADD_ENABLE)
            {
                // 編成追加解放前
                this._indicators.selectIndex = this._selectIndex - 1;
            }
        }

        /// <summary>
        /// アウトアニメーションの終了通知
        /// </summary>
        private void FinishSceneOutAnime()
        {
            // Hands control back to the scene manager once the exit animation ends.
            Stage.LiveSelectSceneManager.instance.EndView();

        }

        private void SetActiveUnitSelectButton(bool isActive)
        {
            // Visibility ends up equal to isActive; Init passes false.
            if (!GameDefine.UNIT_ADD_ENABLE)
            {
                // 編成追加解放前
                this._unitSelectButton.gameObject.SetActive(false);
            }

            this._unitSelectButton.gameObject.SetActive(isActive);
        }

        private void SetUnitNoLabel(int selectUnitNo, int maxUnitNo)
        {
            // Shows the displayed team and the team count as one label: 3 and 10 give 3/10.
            this._unitNoLabel.text = string.Format("{0}/{1}", selectUnitNo, maxUnitNo);
            NGUISurpport.SetTextFormat(this._unitNoLabel, TextDefine.eFontSize.Size_16, TextDefine.eFontColor.White, TextDefine.eTextType.Normal);
        }

        public void OnClickOpenSelectUnitButton()
        {
            // Opens the team popup on the displayed team. The choice arrives at
            // CallbackSelectUnit.
            this._popupManager.OpenUnitSelectPopup(this._selectIndex);
        }
    }    
}
