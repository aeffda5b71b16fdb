/*
 * Runs one page ("plate") of the live-result reward screen. It places this plate's share of the
 * dropped rewards as per-slot animations, reveals them one at a time, counts the owned-idol label
 * up from its pre-live value, and slides the page in or out. Init resets all state and must come
 * before SetData, which builds _rewardList from the shared drop list and prepares the counter and
 * the discard message. PlayRewardAnimation starts only the first unfinished reward, and Update
 * then reads that animation's current label every frame to decide when the reward has ended.
 * Nothing here moves on to the next reward by itself: completion goes out through public
 * delegates, which carry either a plate index or a reward index. Limited rare cards pause
 * mid-animation for a per-type cut-in component, covered by a mask, and then return to the card's
 * out animation.
 */
namespace Stage {
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class LiveResultStatusReward : MonoBehaviour {
        //------------------------------
        // [定数]
        //------------------------------
        // SEのフェード時間
        private const float SE_FADE_TIME = 0.3f;

        // 保有アイドル人数文字列
        private const string IDOL_MAX_TEXT = "[E13939]{0}[-][2D2D2D]/{1}[-]";

        // 保有アイドル総数増減文字列
        private const string ADD_TEXT = "[2D2D2D]([-][3DA1FF]+{0}[-][2D2D2D])[-]";

        // カードリソースパス(new)
        private const string CARD_NEW_PATH = "Card/{0}/card/card_{0}_l";

        // カードのソート順(new)
        private const int ANIME_CARD_SORT_ORDER = 900;

        // 「New」マークのソート順
        private const int ANIME_NEW_ICON_SORT_ORDER = 1100;

        // 限定カード/限定アイテムのソート順
        private const int ANIME_EVENT_CARD_ICON_SORT_ORDER = 1200;

        // カード演出
        private const string CARD_ANIME = "Anime/LiveResult/pf_fl_lir_cardNew_00";

        // キャラバンカード演出
        private const string CARD_CARAVAN_ANIME = "Anime/LiveResult/pf_fl_lir_cardNew_01";

        // パーティカード演出
        private const string CARD_PARTY_ANIME = "Anime/LiveResult/pf_fl_lir_cardNew_02";

        // 企画依頼ピニャカード演出
        private const string CARD_PINYA_REQUEST_ANIME = "Anime/LiveResult/pf_fl_lir_cardNew_03";

        // アイテム演出
        private const string ITEM_ANIME = "Anime/LiveResult/pf_fl_lir_itemNew_00";

        // new演出
        private const string NEW_ANIME = "Anime/LiveResult/pf_fl_lir_iconNew_00";

        // new演出：ルートモーション
        private const string NEW_MAIN_ROOT_NAME = "MOT_new";

        // テクスチャ差し替え名
        private const string CHANGE_TEXTURE_NAME = "PLN_dum_card_00";

        // キャラバンSEACB名
        private const string EVENT_ACB_NAME = "se_caravan";

        // パーティSEACB名
        private const string PARTY_ACB_NAME = "se_party";

        // SE開始名
        protected const string SE_START_NAME = "se_";

        // パーティSE開始名
        protected const string SE_PARTY_START_NAME = "se_party";

        // デフォルトカードレアアニメ名
        private const string DEFAULT_RARE_CARD_ANIME_NAME = "in_rea";

        // デフォルトカードアニメ名
        private string[] DEFAULT_CARD_ANIME_NAME = {"", "in_cute", "in_cool", "in_passion", ""};

        // デフォルトアイテムアニメ名
        private const string DEFAULT_ITEM_ANIME_NAME = "in";

        // カードオープンアニメ名
        private const string OPEN_ANIME_NAME = "open";
        /// <summary>
        /// Played instead of OPEN_ANIME_NAME when a Normal-type reward's drop data has isRare set.
        /// SetData reads the same flag to choose DEFAULT_RARE_CARD_ANIME_NAME for plain idol cards.
        /// </summary>
        private const string OPEN_RARE_ANIME_NAME = "open_rea";

        // アイコンinアニメ名
        private const string ICON_IN_ANIME_NAME = "iconNew";
        /// <summary>
        /// On a Normal idol card, Update treats this label or ICON_IN_ANIME_NAME as the moment to
        /// show the New icon. END_ANIME_NAME then ends that reward.
        /// </summary>
        private const string ICON_RARE_IN_ANIME_NAME = "iconNew_rea";

        // finishアニメ名
        private const string END_ANIME_NAME = "end";

        // Newアニメ名
        private const string NEW_ANIME_NAME = "Loop";


        // 演出の種類ごとのアニメーション名
        private static Dictionary<eAnimeType, AnimeInfo> _dictionaryAnimeInfo = new Dictionary<eAnimeType, AnimeInfo>() {
            { eAnimeType.Event_Rare, new AnimeInfo("open_reaEV", "iconNew_reaEV", "open_reaEV_end", string.Empty, string.Empty, string.Empty) },
            { eAnimeType.Event_SRare, new AnimeInfo("open_sreaEV_in", "iconNew_sreaEV", "open_sreaEV_out_end", "open_sreaEV_out", "cutin_start_sreaEV", "open_sreaEV_in_end") },
            { eAnimeType.Event_Main_Rare, new AnimeInfo("open_sreaEV_in", "iconNew_sreaEV", "open_sreaEV_out_end", "open_sreaEV_out", "cutin_start_sreaEV", "open_sreaEV_in_end") },
        };
        /// <summary>
        /// Label names for one non-Normal animation type, looked up in _dictionaryAnimeInfo by
        /// eAnimeType. openName is played to start the reveal. When the current label reaches
        /// newIconName or finishName, Update shows the New icon or ends the reward. outAnimeName is
        /// played once the cut-in finishes, and a non-empty eventName is the action at which the
        /// cut-in starts. Event_Rare has empty outAnimeName and eventName, so it never hands off to
        /// a cut-in. Only the three event types have entries, so Normal must never be used as a
        /// key.
        /// </summary>
        private struct AnimeInfo {
            private string _openName;
            private string _newIconName;
            private string _finishName;
            private string _outAnimeName;

            private string _eventName;              // アニメーションの中で処理を挟みたい場合のアクション名
            private string _eventFinishWaitName;    // アクション名が呼ばれた後に終了を待つアニメーション名

            public AnimeInfo(string openName, string newIconName, string finishName, string outAnimeName, string eventName, string eventFinishWaitName) {
                this._openName = openName;
                this._newIconName = newIconName;
                this._finishName = finishName;
                this._outAnimeName = outAnimeName;

                this._eventName = eventName;
                this._eventFinishWaitName = eventFinishWaitName;
            }

            public string openName {
                get { return this._openName; }
            }
            public string newIconName {
                get { return this._newIconName; }
            }
            public string finishName {
                get { return this._finishName; }
            }
            public string outAnimeName {
                get { return this._outAnimeName; }
            }
            public string eventName {
                get { return this._eventName; }
            }
            public string eventFinishWaitName {
                get { return this._eventFinishWaitName; }
            }
        }
        /// <summary>
        /// Intro for non-idol limited rewards built from the party or caravan templates.
        /// Pinya-request items use PINYA_REQUEST_IN_ANIME_NAME_FORMAT instead.
        /// </summary>
        private const string DEFAULT_EVENT_ANIME_NAME = "in_EV";
        /// <summary>
        /// Both formats pad the number to two digits. The number is rareType minus LIMITED_01 plus
        /// one, so LIMITED_01 yields "in_01" here and "open_01" from the open format in
        /// PlayRewardAnimation.
        /// </summary>
        private const string PINYA_REQUEST_IN_ANIME_NAME_FORMAT = "in_{0:D2}";
        private const string PINYA_REQUEST_OPEN_ANIME_NAME_FORMAT = "open_{0:D2}";

        // STATIC_TEXT
        private const StaticText.TextId STATIC_TEXT_TITLE = StaticText.TextId.LiveResult0001;
        /// <summary>
        /// The text behind this id is passed to string.Format with the current owned count as the
        /// first argument and the maximum as the second. SetData, Update and
        /// FinishIdolTextAnimation all format it this way.
        /// </summary>
        private const StaticText.TextId STATIC_TEXT_IDLE = StaticText.TextId.LiveResult0016;
        private const StaticText.TextId STATIC_TEXT_MAX_IDLE_EXPLAIN = StaticText.TextId.LiveResult0002;
        private const StaticText.TextId STATIC_TEXT_MAX_ITEM_EXPLAIN = StaticText.TextId.LiveResult0013;

        // MasterString：キャラバンEvent演出破棄文言
        private const int INDEX_TXT_MULTI_DISCARD = 53;
        /// <summary>
        /// Entry indices in the EventCommon category of the master string table. They supply the
        /// discard messages when the result is a party (SKILL_UP) result; other results use the
        /// matching STATIC_TXT ids below.
        /// </summary>
        private const int INDEX_TXT_IDLE_DISCARD = 54;
        private const int INDEX_TXT_ITEM_DISCARD = 55;
        private const int INDEX_TXT_MONEY_DISCARD = 56;
        private const int INDEX_TXT_FRIENDPT_DISCARD = 57;

        /// <summary>
        /// Static-text discard messages for non-party results. SetData picks one according to which
        /// kinds of reward were discarded, and switches to the MULTI text when two or more kinds
        /// apply.
        /// </summary>
        private const StaticText.TextId STATIC_TXT_MULTI_DISCARD = StaticText.TextId.LiveResult0068;
        private const StaticText.TextId STATIC_TXT_IDLE_DISCARD = StaticText.TextId.LiveResult0069;
        private const StaticText.TextId STATIC_TXT_ITEM_DISCARD = StaticText.TextId.LiveResult0070;
        private const StaticText.TextId STATIC_TXT_MONEY_DISCARD = StaticText.TextId.LiveResult0071;
        private const StaticText.TextId STATIC_TXT_FRIENDPT_DISCARD = StaticText.TextId.LiveResult0072;

        // ドロップ演出変更アニメーション位置
        public const float POS_ANIME_TIME = 0.3f;
        /// <summary>
        /// Page tween positions. Center and the two sides differ only in x, so a page change slides
        /// the plate horizontally by 2000 units while y stays at -7.
        /// </summary>
        private readonly Vector3 ANIME_CENTER_POS = new Vector3(0, -7, 0);
        private readonly Vector3 ANIME_RIGHT_POS = new Vector3(2000, -7, 0);
        private readonly Vector3 ANIME_LEFT_POS = new Vector3(-2000, -7, 0);
        /// <summary>
        /// Local placement and scale of each New icon under its slot, applied in SetData right
        /// after the icon is reparented.
        /// </summary>
        private Vector3 NEW_ANIME_POSITION = new Vector3(-35, 35, 0.0f);
        private Vector3 NEW_ANIME_SCALE = new Vector3(0.5f, 0.5f, 0.0f);


        //------------------------------
        // [enum]
        //------------------------------
        public enum eChangeRewardAnimeType {
            None,       // 無し
            In,         // 表示する
            Out,        // 非表示にする
        }

        // ドロップ演出のアニメーションの種類
        public enum eAnimeType {
            /// <summary>
            /// Plain reveal with no entry in _dictionaryAnimeInfo. Update ends it by its own label
            /// rules, which depend on whether the drop is an idol card.
            /// </summary>
            Normal      = 0,
            /// <summary>
            /// Assigned first to every reward whose rareType is not DEFAULT. SetData upgrades it to
            /// Event_SRare or Event_Main_Rare only on the first appearance of a limited idol card
            /// id; repeats and RARE or NORMAL cards keep this type.
            /// </summary>
            Event_Rare  = 1,
            Event_SRare = 2,
            /// <summary>
            /// Chosen for MAIN rareType cards. It shares the Event_SRare label set but gets its own
            /// cut-in component, LiveResultStatusMainRareAnime.
            /// </summary>
            Event_Main_Rare = 10,
        }

        //------------------------------
        // [デリゲート]
        //------------------------------
        public delegate void OnAnimeFinishNotification();
        /// <summary>
        /// The int is either a plate index or a reward index, depending on which delegate field
        /// holds the handler and where it is invoked.
        /// </summary>
        public delegate void OnAnimeFinishNotificationWithIndex(int index);


        //------------------------------
        // [構造体]
        //------------------------------
        // リワードの情報格納用構造体
        public struct RewardInfo {
            public UISprite frame;                                  // フレーム
            public MelvefenPlayer anime;                             // アニメーション
            /// <summary>
            /// Null unless the drop is an idol card with isNew set. PlayNewIconAnime checks for
            /// null and does nothing in that case.
            /// </summary>
            public MelvefenPlayer newAnime;                          // New演出
            public TempData.LiveResultTempData.DropData dropData;   // ドロップ情報
            /// <summary>
            /// Set only by FinishRewardAnimation. PlayRewardAnimation and its skip path use this
            /// flag to find the next reward to play.
            /// </summary>
            public bool isFinishAnimation;                          // 演出を再生したか
            /// <summary>
            /// Decides which label rules Update applies and which AnimeInfo entry supplies the
            /// open, finish and out labels.
            /// </summary>
            public eAnimeType animeType;                            // 演出の種類
        }

        //------------------------------
        // [インスペクタ用変数]
        //------------------------------
        // 一覧の名前
        [SerializeField]
        private UILabel _havingIdolText;

        // 内容のタイトル
        [SerializeField]
        private UILabel _titleText;

        // MAXと表示されてるアイコン
        [SerializeField]
        private GameObject _maxIcon;

        // MAXと表示されてるアイコン
        [SerializeField]
        private UILabel _maxText;

        // 所持アイドル増減アニメ
        [SerializeField]
        private LiveResultTextAnime _havingIdolTextAnime;

        // ドロップ
        [SerializeField]
        private List<GameObject> _rewardIconObjectList;

        // フレーム
        [SerializeField]
        private List<UISprite> _rewardFrameList;

        // タッチ用コンポーネント
        [SerializeField]
        private LiveResultStatusTouch _liveResultTouch;

        // MAXの表示
        [SerializeField]
        private GameObject _maxObject;

        // 演出用
        [SerializeField]
        private TweenPosition _tweenPosition;

        /// <summary>
        /// Shown while a limited cut-in plays, from PlayEventAnimation until FinishEventAnimation
        /// hides it again.
        /// </summary>
        [SerializeField]
        private GameObject _mask;


        //------------------------------
        // [変数]
        //------------------------------
        // カードが取れた数
        private int _getIdolNumber;

        // 増減アニメの時に表示される現在のアイドル人数
        private int _nowIdolValue;

        // 所持できる最大のアイドル人数
        private int _maxHaveIdolNumber;

        /// <summary>
        /// Index into _rewardList of the reward that Update polls. PlayRewardAnimation sets it, and
        /// PlayEventAnimation and FinishEventAnimation read it.
        /// </summary>
        private int _nowRewardAnimeIndex;       // 報酬演出が再生している演出
        private string _havingIdolStr;          // 保有アイドル人数
        /// <summary>
        /// Turns on Update's per-frame sync of the counter label. FinishIdolTextAnimation and
        /// ForceFinishIdolTextAnimation clear it.
        /// </summary>
        private bool _idolTextAnimeFlag;        // 増減アニメが再生されてるか
        /// <summary>
        /// True means AddIdolText may append the gain suffix. AddIdolText clears it, and
        /// FinishIdolTextAnimation sets it again after rewriting the label text.
        /// </summary>
        private bool _idolTextAddFlag;          // 増減が追加されていないか
        private bool _maxidolFlag;              // 保有最大数になっているか
        /// <summary>
        /// While true, FinishIdolTextAnimation does not show the discard block, because hitting the
        /// maximum exactly discarded nothing. Any money, friend point or item discard, or two or
        /// more discard kinds, clears it.
        /// </summary>
        private bool _justMaxFlag;              // ちょうど保有最大数になったか
        /// <summary>
        /// True while a reward reveal is running. Update checks animation labels only while this is
        /// set.
        /// </summary>
        private bool _idolRewardAnimeFlag;      // 演出が再生処理されてるか
        /// <summary>
        /// Guards FinishIdolTextAnimation so its body runs only once between one Init and the next.
        /// </summary>
        private bool _finishIdleTextCallbackFlag;   // 保有アイドル人数再生完了コールバックが呼ばれたかどうか

        // チケット演出
        private bool _sePlayFlag = true;

        // SE名
        private string _seLabelname = string.Empty;

        /// <summary>
        /// Set by FinishEventAnimation. ForceFinishRewardAnimation jumps a cut-in reward to its
        /// finish label only once this is true.
        /// </summary>
        private bool _isFinishEventAnimation; // 限定イベント演出が終わったかどうか
        /// <summary>
        /// FinishTweenAnimation reads this to leave the plate active (In) or hide it (any other
        /// value) when a slide ends.
        /// </summary>
        private eChangeRewardAnimeType _changeRewardAnimeType;      // どういった演出の移動をするか
        /// <summary>
        /// True for SKILL_UP results. It makes SetData take the discard texts from the EventCommon
        /// master strings instead of static text.
        /// </summary>
        private bool _isParty;                                      // 現在パーティー報酬かどうか

        // 限定演出
        private Dictionary<eAnimeType, LiveResultCaravanAnimeBase> _dictionaryAnimeCaravanBase = new Dictionary<eAnimeType, LiveResultCaravanAnimeBase>();

        // 報酬リスト
        private List<RewardInfo> _rewardList;

        // endアニメーションが再生されたか
        private bool _rewardAnimeFinishFlag;

        // 鑑賞テキスト変化用SEのID
        private int _rewardSeId = -1;

        //------------------------------
        // [アクセッサ]
        //------------------------------
        public bool rewardAnimeFinishFlag {
            // Becomes true when the last reward ends without a New drop, or straight away in
            // PlayRewardAnimation when the plate has no rewards.
            get { return this._rewardAnimeFinishFlag; }
        }

        public List<RewardInfo> rewardList {
            get { return this._rewardList; }
        }

        /// <summary>
        /// True from the moment an open animation with a cut-in action is played until
        /// FinishEventAnimation clears it.
        /// </summary>
        private bool _isPlayingEventAnime;
        public bool isPlayingEventAnime {
            get { return this._isPlayingEventAnime; }
        }

        private int _plateIndex;
        public int plateIndex {
            get { return this._plateIndex; }
        }

        /// <summary>
        /// Card ids that have already had their limited cut-in. When the caller passes a list,
        /// SetData keeps it by reference and adds to it. Passing the same list to every plate
        /// therefore gives each card the cut-in only on the first plate where it appears.
        /// </summary>
        private List<int> _eventCardIdList; // 初期化しない
        public List<int> eventCardIdList {
            get{ return this._eventCardIdList; }
        }

        /// <summary>
        /// While true, Update returns at once, pausing both reward label polling and counter sync
        /// until FinishTweenAnimation clears it.
        /// </summary>
        private bool _isPlayingChangeRewardAnime;
        public bool isPlayingChangeRewardAnime {
            get { return this._isPlayingChangeRewardAnime; }
        }

        //------------------------------
        // [デリゲート]
        //------------------------------
        public OnAnimeFinishNotificationWithIndex _idolRewardAnimeCallBack;        // ドロップリストのアニメーションが終わった時に呼ばれるデリゲート
        /// <summary>
        /// Invoked with the plate index from FinishIdolTextAnimation. The reward delegate above
        /// gets a reward index from FinishRewardAnimation, but the plate index when the plate has
        /// no rewards.
        /// </summary>
        public OnAnimeFinishNotificationWithIndex _idolTextAnimeCallBack;          // 保有アイドルテキストのアニメーションが終わった時に呼ばれるデリゲート
        /// <summary>
        /// Invoked with the plate index only when a tween ends by itself; ForceFinishTweenAnimation
        /// finishes without calling it.
        /// </summary>
        public OnAnimeFinishNotificationWithIndex _changeRewardAnimeCallBack;     // ページ遷移のアニメーションが終わった時に呼ばれるデリゲート

        /// <summary>
        /// Both flick delegates receive forwards from the plate-wide touch area registered in Init
        /// and from every slot's touch component registered in SetData.
        /// </summary>
        public OnAnimeFinishNotification _onLeftFlickCallback;                     // 左フリックで呼ばれるデリゲート
        public OnAnimeFinishNotification _onRightFlickCallback;                    // 右フリックで呼ばれるデリゲート


        //------------------------------
        // [関数]
        //------------------------------
        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(int index, int maxPlateNum) {
            // _rewardList is created here, so SetData must run after Init before anything reads or
            // plays rewards.
            this._rewardList = new List<RewardInfo>();

            // The max/discard block stays hidden until FinishIdolTextAnimation decides whether to
            // show it.
            this._maxObject.SetActive(false);

            this._mask.SetActive(false);

            this._getIdolNumber = 0;
            this._plateIndex = index;
            this._nowRewardAnimeIndex = 0;
            this._idolRewardAnimeFlag = false;
            // Starts true so the first AddIdolText call can append the gain.
            this._idolTextAddFlag = true;
            this._idolTextAnimeFlag = false;
            this._maxidolFlag = false;
            this._justMaxFlag = false;
            this._rewardAnimeFinishFlag = false;
            this._changeRewardAnimeType = eChangeRewardAnimeType.None;
            this._isPlayingChangeRewardAnime = false;
            this._finishIdleTextCallbackFlag = false;
            this._isFinishEventAnimation = false;
            this._sePlayFlag = true;
            this._seLabelname = string.Empty;
            // Drops any click handler left from an earlier use, so SetOnClickCallback must be
            // called again after each Init.
            this._onClickCallback = null;

            // The tween is parked at the center with the page-change duration. PlayTweenAnimation
            // overwrites from and to for each slide.
            this._tweenPosition.duration = POS_ANIME_TIME;
            this._tweenPosition.from = ANIME_CENTER_POS;
            this._tweenPosition.to = ANIME_CENTER_POS;

            // NGUI EventDelegate that calls FinishTweenAnimation by name. Setting its single
            // parameter to true means a tween that ends naturally fires
            // _changeRewardAnimeCallBack, while ForceFinishTweenAnimation passes false.
            EventDelegate eventDelegate = new EventDelegate(this, "FinishTweenAnimation");
            eventDelegate.parameters[0].value = true;
            this._tweenPosition.SetOnFinished(eventDelegate);

            // 静的テキストの登録
            this._titleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_TITLE);

            // Flicks on the plate area are forwarded to the public flick delegates. SetData adds
            // the same handlers to each slot.
            this._liveResultTouch.SetLeftFlickCallback(OnLeftFlick);
            this._liveResultTouch.SetRightFlickCallback(OnRightFlick);

            var LivetempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;
            // Party data is used only for SKILL_UP results. The flag set here later selects the
            // EventCommon discard texts.
            if (LivetempData._resultType == (int)TempData.LiveResultTempData.eResultType.SKILL_UP)
            {
                // パーティーの出力のため、パーティーのデータ参照を行う
                _isParty = true;
            }
            else
            {
                _isParty = false;
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        void Update() {
            // During a page tween nothing else runs, so label changes in a running reveal are only
            // checked again after the tween finishes.
            if (this._isPlayingChangeRewardAnime) {
                return;
            }

            // 演出が流れてるかどうか
            if (this._idolRewardAnimeFlag) {
                // The MelvefenPlayer's current label is the only signal of progress. Each branch
                // below compares it with known label names.
                string label = _rewardList[this._nowRewardAnimeIndex].anime.GetCurrentLabel();
                if(this._rewardList[this._nowRewardAnimeIndex].animeType != eAnimeType.Normal) {
                    // SEが鳴っていなければ
                    if (this._sePlayFlag && label.StartsWith(SE_START_NAME)) {
                        this._sePlayFlag = false;
                        this._seLabelname = label;

                        // Labels starting with "se_party" are played from the party cue sheet;
                        // every other "se_" label comes from the caravan sheet.
                        if (label.StartsWith(SE_PARTY_START_NAME)) {
                            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName(PARTY_ACB_NAME, label, false);
                        } else {
                            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName(EVENT_ACB_NAME, label, false);
                        }
                    } else if (!this._sePlayFlag && this._seLabelname != label) {
                        // Re-arms the trigger once the animation leaves the label that fired, so a
                        // later "se_" label can play its own cue.
                        this._sePlayFlag = true;
                    }

                    // 終了したらループアニメを再生
                    eAnimeType animeType = this._rewardList[this._nowRewardAnimeIndex].animeType;
                    // Reaching the type's newIconName shows the New icon while the reveal
                    // continues. The finish label calls it too, and PlayNewIconAnime returns early
                    // if the icon is already active.
                    if (label == _dictionaryAnimeInfo[animeType].newIconName) {
                        this.PlayNewIconAnime(this._nowRewardAnimeIndex);
                    } else if (label == _dictionaryAnimeInfo[animeType].finishName) {
                        this.PlayNewIconAnime(this._nowRewardAnimeIndex);

                        // Clearing the flag before finishing stops Update from finishing the same
                        // reward again on the next frame.
                        this._idolRewardAnimeFlag = false;
                        this.FinishRewardAnimation(this._nowRewardAnimeIndex, false);
                    } else {
                        // 企画依頼ピニャの場合はそのまま終了する
                        RewardInfo rewardInfo = this._rewardList[this._nowRewardAnimeIndex];
                        // For a pinya-request drop, any label other than the two names above ends
                        // the reward on the first frame it is seen, without waiting for a finish
                        // label.
                        if (LiveUtils.IsPinyaDropReward((int)rewardInfo.dropData.rareType)) {
                            this.PlayNewIconAnime(this._nowRewardAnimeIndex);

                            this._idolRewardAnimeFlag = false;
                            this.FinishRewardAnimation(this._nowRewardAnimeIndex, false);
                        }
                    }
                } else {
                    // アイドルカードかどうか
                    if(_rewardList[this._nowRewardAnimeIndex].dropData.rewardType == TempData.LiveResultTempData.eDrop.IDOL) {
                        // Normal idol cards wait for either icon-in label to show New, and for
                        // END_ANIME_NAME to end the reward.
                        if (label == ICON_IN_ANIME_NAME || label == ICON_RARE_IN_ANIME_NAME) {
                            this.PlayNewIconAnime(this._nowRewardAnimeIndex);
                        } else if (label == END_ANIME_NAME) {
                            this._idolRewardAnimeFlag = false;
                            this.PlayNewIconAnime(this._nowRewardAnimeIndex);
                            this.FinishRewardAnimation(this._nowRewardAnimeIndex);
                        }
                    } else if (this.IsPinyaRequestNextDropReward(this._nowRewardAnimeIndex)) {
                        // 企画依頼のアニメーション時のみ、
                        // 次の演出の進行をブロックする
                        if (label == END_ANIME_NAME) {
                            // A Normal non-idol reward followed by a pinya-request reward reports
                            // completion only after its own end label is reached.
                            this._idolRewardAnimeFlag = false;
                            this.FinishRewardAnimation(this._nowRewardAnimeIndex);
                        }
                    }else {
                        // 企画依頼ピニャ以外は演出の待機をしない
                        this._idolRewardAnimeFlag = false;
                        this.FinishRewardAnimation(this._nowRewardAnimeIndex);
                    }
                    
                }
            }

            // 保有アイドル人数増減処理が行われているかどうか
            if (this._idolTextAnimeFlag && this._nowIdolValue != this._havingIdolTextAnime.nowValue) {
                this._nowIdolValue = this._havingIdolTextAnime.nowValue;
                this._havingIdolText.text = string.Format(this._havingIdolStr,
                                                          this._nowIdolValue,
                                                          this._maxHaveIdolNumber);
            }
        }

        /// <summary>
        /// ドロップリスト用のデータセット
        /// </summary>
        public void SetData(List<int> eventCardIdList = null, int getCardNum = 0) {

            // The whole drop list is shared by all plates; this plate reads only its own slice of
            // it.
            var rewardList = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList;

            // カードイベント確認用リストの初期化
            if (eventCardIdList != null) {
                // The given list is stored by reference, not copied, and this method adds to it
                // below.
                this._eventCardIdList = eventCardIdList;
            } else {
                this._eventCardIdList = new List<int>();
            }

            GameObject card = null;

            // リワード数回す
            for (int i = 0; i < this._rewardIconObjectList.Count; i++) {
                // タッチ部分
                LiveResultStatusTouch objTouch = this._rewardIconObjectList[i].GetComponent<LiveResultStatusTouch>();

                // はまるリワードが存在したら
                if (i + (8*this._plateIndex) < rewardList.Count) {
                    // Slot i on plate p shows drop i + 8p, so plate 1, slot 2 shows drop 10. Slots
                    // past the end of the list get no RewardInfo. _rewardList therefore holds only
                    // the leading filled slots, and its indices match slot and frame indices.
                    RewardInfo rewardInfo = new RewardInfo();

                    // 画像を差し替える
                    TempData.LiveResultTempData.DropData dropeData = rewardList[i + (8*this._plateIndex)];
                    // The icon texture is loaded once here and later applied to whichever template
                    // is chosen, through the CHANGE_TEXTURE_NAME placeholder.
                    Texture2D changeTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(StageUtil.GetRewardIconTexturePath((int)dropeData.rewardType, (int)dropeData.id,(int)dropeData.num, true), true) as Texture2D;

                    // デフォルトで通常のアニメーション
                    // ただしアイドルだけ通常だが別な動きがある
                    rewardInfo.animeType = eAnimeType.Normal;

                    bool isIdleReward = false;
                    if (dropeData.rewardType == TempData.LiveResultTempData.eDrop.IDOL) {
                        isIdleReward = true;
                    }
                    
                    if (isIdleReward) {
                        // アイドルカードの場合
                        if( dropeData.rareType != MasterCardData.ERARE_TYPE.DEFAULT ) {
                            // Every non-DEFAULT idol card starts as Event_Rare. The party,
                            // pinya-request or caravan template is then chosen by drop type and
                            // rareType.
                            rewardInfo.animeType = eAnimeType.Event_Rare;

                            if (dropeData.dropType == TempData.LiveResultTempData.eType.Party)
                            {
                                // パーティーカードの場合
                                card = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(CARD_PARTY_ANIME, true)) as GameObject;
                            }
                            else
                            {
                                if (LiveUtils.IsPinyaDropReward((int)dropeData.rareType))
                                {
                                    // 企画ピニャカードの場合
                                    card = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(CARD_PINYA_REQUEST_ANIME, true)) as GameObject;
                                }
                                else
                                {
                                    // キャラバンカード演出
                                    card = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(CARD_CARAVAN_ANIME, true)) as GameObject;
                                }
                            }
                            // If the instantiated prefab has no MelvefenPlayer, one is added with
                            // isOneShot false. Init then binds it to the MOT_root motion.
                            rewardInfo.anime = card.GetComponent<MelvefenPlayer>();
                            if(rewardInfo.anime == null) {
                                rewardInfo.anime = card.AddComponent<MelvefenPlayer>();
                                rewardInfo.anime.isOneShot = false;
                            }
                            rewardInfo.anime.Init("MOT_root");
                            // Limited cards start at 1200, above the New icon's 1100.
                            // PlayNewIconAnime and FinishEventAnimation later lower it to 900.
                            rewardInfo.anime.sortOffset = ANIME_EVENT_CARD_ICON_SORT_ORDER;

                            // まだ限定演出を登録していないカードの場合
                            if (dropeData.rareType != MasterCardData.ERARE_TYPE.RARE
                                && dropeData.rareType != MasterCardData.ERARE_TYPE.NORMAL
                                && !this._eventCardIdList.Contains((int)dropeData.id))
                            {
                                // Recording the id here means a later drop of the same card, on
                                // this plate or on any plate sharing the list, keeps Event_Rare
                                // and gets no cut-in.
                                this._eventCardIdList.Add((int)dropeData.id);

                                // 限定演出の分岐
                                LiveResultCaravanAnimeBase caravanAnimebase = null;
                                // This GameObject holds one cut-in component per type. A later
                                // card of an already registered type reuses that component, and
                                // PlayEventAnimation sets that card's id before playing.
                                if (dropeData.rareType == MasterCardData.ERARE_TYPE.MAIN) {
                                    rewardInfo.animeType = eAnimeType.Event_Main_Rare;
                                    if (!this._dictionaryAnimeCaravanBase.ContainsKey(eAnimeType.Event_Main_Rare)) {
                                        caravanAnimebase = gameObject.AddComponent<LiveResultStatusMainRareAnime>();
                                    }
                                }else {
                                    rewardInfo.animeType = eAnimeType.Event_SRare;
                                    if (!this._dictionaryAnimeCaravanBase.ContainsKey(eAnimeType.Event_SRare)) {
                                        caravanAnimebase = gameObject.AddComponent<LiveResultStatusSrareAnime>();
                                    }
                                }

                                // Only a newly added component is set up and registered; a reused
                                // one keeps its first setup.
                                if (caravanAnimebase != null) {
                                    // 切り出していた部分の設定
                                    if ((dropeData.dropType == TempData.LiveResultTempData.eType.Party) || (dropeData.dropType == TempData.LiveResultTempData.eType.PartyMain))
                                        {
                                            // SetCardData is called only when the party main-idol
                                            // master has an entry for the card; otherwise the
                                            // component is initialised without card data.
                                            if (SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyMainIdol.GetWithMainIdol((int)dropeData.id) != null)
                                            {
                                                caravanAnimebase.SetCardData((int)dropeData.id);
                                            }
                                            caravanAnimebase.type = LiveResultCaravanAnimeBase.ViewType.Party;
                                            caravanAnimebase.Init();

                                    
                                    }else {
                                            // Same rule for non-party drops, checked against the
                                            // caravan main-idol master, with the Result view type.
                                            if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCaravanMainIdol.GetWithMainIdol((int)dropeData.id) != null) {
                                                caravanAnimebase.SetCardData((int)dropeData.id);
                                            }
                                            caravanAnimebase.type = LiveResultCaravanAnimeBase.ViewType.Result;
                                            caravanAnimebase.Init();
                                        }
                                    // FinishEventAnimation becomes the cut-in's finish callback
                                    // and returns the card to its out animation.
                                    caravanAnimebase.SetParent(gameObject);
                                    caravanAnimebase.SetFinishCallback(FinishEventAnimation);

                                    this._dictionaryAnimeCaravanBase.Add(rewardInfo.animeType, caravanAnimebase);
                                }
                             }
                        }else {
                            // DEFAULT idol cards use the plain card template and start their intro
                            // here at once. They play the rare intro when isRare is set, and
                            // otherwise the name chosen by the card's attribute.
                            card = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(CARD_ANIME, true)) as GameObject;
                            rewardInfo.anime = card.GetComponent<MelvefenPlayer>();
                            if (rewardInfo.anime == null) {
                                rewardInfo.anime = card.AddComponent<MelvefenPlayer>();
                                rewardInfo.anime.isOneShot = false;
                            }
                            rewardInfo.anime.Init("MOT_root");
                            rewardInfo.anime.sortOffset = ANIME_CARD_SORT_ORDER;

                            // The card attribute is used as an index into DEFAULT_CARD_ANIME_NAME,
                            // so an attribute value of 2 plays "in_cool".
                            MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData((int)dropeData.id);
                            if (dropeData.isRare) {
                                rewardInfo.anime.Play(DEFAULT_RARE_CARD_ANIME_NAME, null);
                            } else {
                                rewardInfo.anime.Play(DEFAULT_CARD_ANIME_NAME[(int)cardData.attribute], null);
                            }
                        }

                        // Newアイコン
                        if (dropeData.isNew) {
                            // The New icon is built hidden under the slot and shown later by
                            // PlayNewIconAnime.
                            GameObject newIconObject = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(NEW_ANIME, true)) as GameObject;
                            rewardInfo.newAnime = newIconObject.GetComponent<MelvefenPlayer>();
                            if(rewardInfo.newAnime == null) {
                                rewardInfo.newAnime = card.AddComponent<MelvefenPlayer>();
                                rewardInfo.newAnime.isOneShot = false;
                            }
                            rewardInfo.newAnime.Init("MOT_root");
                            rewardInfo.newAnime.sortOffset = ANIME_NEW_ICON_SORT_ORDER;
                            rewardInfo.newAnime.SetMotion(NEW_MAIN_ROOT_NAME);
                            rewardInfo.newAnime.gameObject.SetActive(false);

                            GameObjectUtility.SetTransformParent(rewardInfo.newAnime.gameObject, this._rewardIconObjectList[i].transform);
                            rewardInfo.newAnime.transform.localScale = this.NEW_ANIME_SCALE;
                            rewardInfo.newAnime.transform.localPosition = this.NEW_ANIME_POSITION;
                        }
                    }else {
                        // アイドルカード以外
                        GameObject item = null;
                        // Normal items keep DEFAULT_ITEM_ANIME_NAME. Limited items switch to the
                        // event intro or to a numbered pinya-request intro.
                        string animeName = DEFAULT_ITEM_ANIME_NAME;

                        if (dropeData.rareType != MasterCardData.ERARE_TYPE.DEFAULT) {
                            rewardInfo.animeType = eAnimeType.Event_Rare;

                            // パーティー用のアイテム演出
                            if(dropeData.dropType == TempData.LiveResultTempData.eType.Party)
                            {
                                item = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(CARD_PARTY_ANIME, true)) as GameObject;
                                animeName = DEFAULT_EVENT_ANIME_NAME;
                            }else if((MasterCardData.ERARE_TYPE.LIMITED_01 <= dropeData.rareType) && 
                                     (MasterCardData.ERARE_TYPE.LIMITED_03 >= dropeData.rareType)){
                                // 企画アイテム
                                item = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(CARD_PINYA_REQUEST_ANIME, true)) as GameObject;
                                // For example, LIMITED_02 gives index 2, which is formatted into
                                // the intro name "in_02".
                                int pinyaRequestAnimeIndex = (int)dropeData.rareType - (int)MasterCardData.ERARE_TYPE.LIMITED_01 + 1;
                                animeName = string.Format(PINYA_REQUEST_IN_ANIME_NAME_FORMAT, pinyaRequestAnimeIndex);
                            } else {
                                // キャラバンアイテム
                                item = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(CARD_CARAVAN_ANIME, true)) as GameObject;
                                animeName = DEFAULT_EVENT_ANIME_NAME;
                            }
                        }else {
                            // 通常アイテム
                            item = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ITEM_ANIME, true)) as GameObject;
                        }

                        rewardInfo.anime = item.GetComponent<MelvefenPlayer>();
                        if(rewardInfo.anime == null) {
                            rewardInfo.anime = item.AddComponent<MelvefenPlayer>();
                            rewardInfo.anime.isOneShot = false;
                        }
                        rewardInfo.anime.Init("MOT_root");
                        // Every item template uses 900 here, including limited ones, unlike
                        // limited idol cards, which start at 1200.
                        rewardInfo.anime.sortOffset = ANIME_CARD_SORT_ORDER;
                        rewardInfo.anime.Play(animeName, null);
                    }

                    // テクスチャを差し替える
                    rewardInfo.anime.SetTexture(CHANGE_TEXTURE_NAME, changeTexture);

                    // 親の付け替え
                    GameObjectUtility.SetTransformParent(rewardInfo.anime.gameObject, this._rewardIconObjectList[i].transform);
                    // サイズを1にする
                    rewardInfo.anime.transform.localScale = Vector3.one;

                    // タッチイベントを渡す
                    int idx = i;
                    // idx copies the loop variable so each slot's click reports its own index; a
                    // lambda capturing i directly would see the loop's last value.
                    objTouch.SetClickCallback(() => { this.OnClick(idx); });
                    objTouch.SetLeftFlickCallback(this.OnLeftFlick);
                    objTouch.SetRightFlickCallback(this.OnRightFlick);

                    rewardInfo.dropData = dropeData;
                    rewardInfo.frame = this._rewardFrameList[i];
                    rewardInfo.isFinishAnimation = false;

                    // Rewards are appended in slot order, which keeps reward and slot indices in
                    // step.
                    this._rewardList.Add(rewardInfo);
                }

                // タッチイベントを渡す(フレームが存在してれば)
                objTouch.SetLeftFlickCallback(this.OnLeftFlick);
                // These handlers are registered for empty slots too, and each slot's frame is
                // activated whether or not a reward fills it.
                objTouch.SetRightFlickCallback(this.OnRightFlick);

                // フレームの表示
                this._rewardFrameList[i].gameObject.SetActive(true);
            }

            // 保有アイドル数を取得
            this._havingIdolStr = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_IDLE);
            // Capacity comes from user data. idolNumber below is the member count after the live.
            this._maxHaveIdolNumber = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.cardMaxNum;

            int idolNumber = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetMemberCount();

            // 増えたアイドル数を取得
            this._getIdolNumber = idolNumber - (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._preIdleNumber;

            // チュートリアル用の計算
            if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2) {
                // Tutorial mode replaces both values: the count is fixed and the gain is the
                // number of IDOL drops. For example, three idol drops give a gain of 3 and a
                // counter running from 13 to 16.
                idolNumber = 16;
                this._getIdolNumber = 0;
                for (int i = 0; i < rewardList.Count; i++) {
                    if(rewardList[i].rewardType == TempData.LiveResultTempData.eDrop.IDOL) {
                        this._getIdolNumber++;
                    }
                }
            }

            // The label starts at the pre-live count, and the counter later animates from there to
            // finishValue.
            this._havingIdolText.text = string.Format(this._havingIdolStr,
                                                      idolNumber - this._getIdolNumber,
                                                      this._maxHaveIdolNumber);

            this._havingIdolTextAnime.Init();
            this._havingIdolTextAnime.setTextFlag = false;
            this._havingIdolTextAnime.startValue = idolNumber - this._getIdolNumber;
            // FinishIdolTextAnimation is the widget's completion hook, and it writes the final
            // label text.
            this._havingIdolTextAnime._callBackFinishAnimation = () => { FinishIdolTextAnimation(); };

            // Worked example: preIdleNumber 95, a count of 100 now and a maximum of 100 give a
            // gain of 5, a counter from 95 to 100, and _maxidolFlag set. If getCardNum is also 5,
            // the total lands exactly on the maximum and _justMaxFlag is set.
            if (idolNumber >= this._maxHaveIdolNumber) {
                this._maxidolFlag = true;
                if(getCardNum + (int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._preIdleNumber == this._maxHaveIdolNumber) {
                    this._justMaxFlag = true;
                }

                this._havingIdolTextAnime.finishValue = this._maxHaveIdolNumber;
                // With no gain, the label shows the max form at once, using the maximum for both
                // values.
                if (this._getIdolNumber == 0) {
                    // 1アイドルも取れなかったらマックスで表示する
                    this._havingIdolText.text = string.Format(IDOL_MAX_TEXT, this._maxHaveIdolNumber, this._maxHaveIdolNumber);
                }
            } else {
                this._havingIdolTextAnime.finishValue = idolNumber;
            }

            // 破棄してるかチェック
            TempData.LiveResultTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveResultTemp;

            // Each discard kind adds one to the count, and later kinds overwrite discardText. With
            // one kind, its own text is used; with two or more, the MULTI text replaces it. For
            // example, a full idol box plus discarded items gives a count of 2 and the multi text.
            int discardTextCount = 0;
            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            string discardText = string.Empty;

            if (this._maxidolFlag) {
                ++discardTextCount;
                if (_isParty == true)
                {
                    discardText = masterString.GetText(MasterString.eCategory.EventCommon, INDEX_TXT_IDLE_DISCARD);
                }else
                {
                    discardText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TXT_IDLE_DISCARD);
                }
            }

            // Any non-idol discard forces the discard display on and cancels the exact-max
            // exemption.
            if (tempData._isDiscardMoney) {
                this._maxidolFlag = true;
                this._justMaxFlag = false;
                ++discardTextCount;
                if (_isParty == true)
                {
                    discardText = masterString.GetText(MasterString.eCategory.EventCommon, INDEX_TXT_MONEY_DISCARD);
                }
                else
                {
                    discardText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TXT_MONEY_DISCARD);
                }
            }

            if (tempData._isDiscardFriendPt) {
                this._maxidolFlag = true;
                this._justMaxFlag = false;
                ++discardTextCount;
                if (_isParty == true)
                {
                    discardText = masterString.GetText(MasterString.eCategory.EventCommon, INDEX_TXT_FRIENDPT_DISCARD);
                }
                else
                {
                    discardText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TXT_FRIENDPT_DISCARD);
                }
            }

            if (tempData._isDiscardItem) {
                this._maxidolFlag = true;
                this._justMaxFlag = false;
                ++discardTextCount;
                if (_isParty == true)
                {
                    discardText = masterString.GetText(MasterString.eCategory.EventCommon, INDEX_TXT_ITEM_DISCARD);
                }
                else
                {
                    discardText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TXT_ITEM_DISCARD);
                }
            }

            if (discardTextCount >= 2) {
                this._maxidolFlag = true;
                this._justMaxFlag = false;
                if (_isParty == true)
                {
                    discardText = masterString.GetText(MasterString.eCategory.EventCommon, INDEX_TXT_MULTI_DISCARD);
                }
                else
                {
                    discardText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TXT_MULTI_DISCARD);
                }
            }

            // The message is set only when a notice may appear. FinishIdolTextAnimation decides
            // whether _maxObject is actually shown.
            if (this._maxidolFlag) {
                this._maxText.text = discardText;
            }
        }

        /// <summary>
        /// ドロップリストの報酬獲得時のコールバックセット用関数
        /// </summary>
        /// <param name="onClickCallback">クリック時のコールバック</param>
        private Action<int,bool> _onClickCallback;
        /// <summary>
        /// The handler receives the slot index and false, through OnClick.
        /// </summary>
        public void SetOnClickCallback(Action<int, bool> onClickCallback) {
            this._onClickCallback = onClickCallback;
        }


        // Tween用関数
        public void SetCenter(bool isEnable) {
            // Shows or hides the plate at the center without a tween. The In or Out value is what
            // a later FinishTweenAnimation would use.
            if (isEnable) {
                this._changeRewardAnimeType = eChangeRewardAnimeType.In;
            } else {
                this._changeRewardAnimeType = eChangeRewardAnimeType.Out;
            }

            this.gameObject.SetActive(isEnable);
            this.gameObject.transform.localPosition = ANIME_CENTER_POS;
        }

        /// <summary>
        /// リワードの演出開始
        /// </summary>
        public void PlayRewardAnimation() {
            // A plate with no rewards reports completion at once, passing the plate index rather
            // than a reward index.
            if(this._rewardList.Count == 0) {
                this._rewardAnimeFinishFlag = true;

                if (this._idolRewardAnimeCallBack != null) {
                    this._idolRewardAnimeCallBack(this._plateIndex);
                }
                return;
            }

            // Starts only the first reward whose isFinishAnimation is false and then stops.
            // Playing the next reward takes another call, and once every reward is finished the
            // call does nothing.
            for (int i = 0; i < this._rewardList.Count; i++) {
                if (!this._rewardList[i].isFinishAnimation) {
                    // Re-arms the label-based sound trigger for the new reveal.
                    this._sePlayFlag = true;
                    this._seLabelname = string.Empty;
                    this._idolRewardAnimeFlag = true;

                    // SE
                    RewardInfo rewardInfo = this._rewardList[i];
                    if( rewardInfo.dropData.rewardType == TempData.LiveResultTempData.eDrop.IDOL )
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Idol, false);
                    }
                    else
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Item, false);
                    }

                    this._nowRewardAnimeIndex = i;
                    eAnimeType eventAnimeType = this._rewardList[i].animeType;

                    // 企画依頼ピニャの場合は専用のopenアニメを再生する
                    RewardInfo rewardInfoCaravan = this._rewardList[i];
                    // Pinya-request drops play a numbered open label, so LIMITED_01 plays
                    // "open_01"; they do not use the dictionary's openName.
                    if(LiveUtils.IsPinyaDropReward((int)rewardInfoCaravan.dropData.rareType)){
                        RewardInfo rewardInfoPinya = this._rewardList[i];
                        int pinyaLabelnameIndex = (int)rewardInfoPinya.dropData.rareType - (int)MasterCardData.ERARE_TYPE.LIMITED_01 + 1;
                        this._rewardList[i].anime.Play(string.Format(PINYA_REQUEST_OPEN_ANIME_NAME_FORMAT, pinyaLabelnameIndex), null);
                    }else {
                        if (eventAnimeType != eAnimeType.Normal) {
                            // 再生直後にLimiteオブジェクトをインスタンス化するため、
                            // 以前に再生された演出が生きていると、演出が重なるため、ドロップした演出を初期化する
                            if(_dictionaryAnimeInfo[eventAnimeType].eventName != string.Empty) {
                                this._isFinishEventAnimation = false;
                                this._isPlayingEventAnime = true;
                                this._rewardList[i].anime.SetActionCallBack(
                                    _dictionaryAnimeInfo[eventAnimeType].eventName, 
                                    ()=>{PlayEventAnimation();}, 
                                    MELVEFEN.Main.FlMotionActionTypes.Start);
                            }

                            this._rewardList[i].anime.Play(_dictionaryAnimeInfo[eventAnimeType].openName, null);
                        }else {
                            // Normal rewards choose the rare or plain open label from the drop's
                            // isRare flag.
                            if(this._rewardList[i].dropData.isRare) {
                                this._rewardList[i].anime.Play(OPEN_RARE_ANIME_NAME, null);
                            }else {
                                this._rewardList[i].anime.Play(OPEN_ANIME_NAME, null);
                            }
                        }
                    }


                    break;
                }
            }
        }

        /// <summary>
        /// Called from the open animation's action. It loads the current card into its type's
        /// cut-in component, plays it and shows the mask, and the component's finish callback is
        /// FinishEventAnimation. SetData registers a component for every type that reaches this
        /// point.
        /// </summary>
        public void PlayEventAnimation() {
            this._isPlayingEventAnime = true;

            RewardInfo rewardInfo = this._rewardList[this._nowRewardAnimeIndex];
            this._dictionaryAnimeCaravanBase[rewardInfo.animeType].SetCardData((int)rewardInfo.dropData.id);
            this._dictionaryAnimeCaravanBase[rewardInfo.animeType].PlayAnimation();
            this._mask.SetActive(true);
        }

        /// <summary>
        /// Shows the New icon once and plays its loop. It does nothing when there is no icon or the
        /// icon is already active, so Update may call it on both the icon label and the finish
        /// label. It also lowers the card's offset to 900, below the icon's 1100.
        /// </summary>
        public void PlayNewIconAnime(int index) {
            if (this._rewardList[index].newAnime == null ||
                this._rewardList[index].newAnime.gameObject.activeSelf) {
                return;
            }
            this._rewardList[index].anime.sortOffset = ANIME_CARD_SORT_ORDER;

            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Idolnew, false);

            this._rewardList[index].newAnime.gameObject.SetActive(true);
            this._rewardList[index].newAnime.Play(NEW_ANIME_NAME, null);
        }

        /// <summary>
        /// Skip path: ends the reward at index without calling _idolRewardAnimeCallBack. A cut-in
        /// reward whose cut-in has not finished is not cut short; instead control goes to
        /// PlayRewardAnimation, which plays the open animation of the first unfinished reward.
        /// </summary>
        public void ForceFinishRewardAnimation(int index) {
            eAnimeType eventAnimeType = this._rewardList[index].animeType;
            if (eventAnimeType != eAnimeType.Normal) {
                if(_dictionaryAnimeInfo[eventAnimeType].eventName == string.Empty || 
                    this._isFinishEventAnimation){
                    // 演出を最後まで済ませる
                    RewardInfo rewardInfo = this._rewardList[index];
                    // Pinya-request drops go through PlayRewardAnimation rather than jumping to
                    // the dictionary finish label.
                    if (LiveUtils.IsPinyaDropReward((int)rewardInfo.dropData.rareType)) {
                        this.PlayRewardAnimation();
                    }else {
                        this._rewardList[index].anime.Play(_dictionaryAnimeInfo[eventAnimeType].finishName, null);
                    }

                    this._idolRewardAnimeFlag = false;
                    this.FinishRewardAnimation(index, true);
                }else {
                    this.PlayRewardAnimation();
                }
            }else {
                // 演出を最後まで済ませる
                this._rewardList[index].anime.Play(END_ANIME_NAME, null);
                this._idolRewardAnimeFlag = false;
                this.FinishRewardAnimation(index, true);
            }
        }

        // 左へのアニメーションの再生
        public void PlayLeftAnimation() {
            // Out makes FinishTweenAnimation hide the plate once it has slid left.
            this._changeRewardAnimeType = eChangeRewardAnimeType.Out;

            this.PlayTweenAnimation(ANIME_CENTER_POS, ANIME_LEFT_POS);
        }

        // 左から中央にアニメーションの再生
        public void PlayLeftToCenterAnimation() {
            // In keeps the plate active after it slides in from the left.
            this._changeRewardAnimeType = eChangeRewardAnimeType.In;

            this.PlayTweenAnimation(ANIME_LEFT_POS, ANIME_CENTER_POS);
        }

        // 右から中央にアニメーションの再生
        public void PlayRightToCenterAnimation() {
            this._changeRewardAnimeType = eChangeRewardAnimeType.In;

            this.PlayTweenAnimation(ANIME_RIGHT_POS, ANIME_CENTER_POS);
        }

        // 右へのアニメーションの再生
        public void PlayRightAnimation() {
            this._changeRewardAnimeType = eChangeRewardAnimeType.Out;

            this.PlayTweenAnimation(ANIME_CENTER_POS, ANIME_RIGHT_POS);
        }

        /// <summary>
        /// Sets the busy flag that pauses Update, rewinds the tween, and activates the plate at
        /// startPos before playing. A plate hidden by an earlier Out slide is therefore visible
        /// while it slides back.
        /// </summary>
        public void PlayTweenAnimation(Vector3 startPos,Vector3 finishPos){

            this._isPlayingChangeRewardAnime = true;

            this._tweenPosition.ResetToBeginning();

            this.gameObject.SetActive(true);
            this.gameObject.transform.localPosition = startPos;
            this._tweenPosition.from = startPos;
            this._tweenPosition.to = finishPos;

            this._tweenPosition.PlayForward();

        }

        /// アニメーションのスキップ用
        public void ForceFinishTweenAnimation(){
            // Snaps the plate to the tween target and finishes without firing the page-change
            // callback.
            this.gameObject.transform.localPosition = this._tweenPosition.to;
            FinishTweenAnimation(false);
        }

        /// <summary>
        /// 保有アイドル値の増減演出開始
        /// </summary>
        public void PlayIdolTextAnimation() {
            //SE開始
            _rewardSeId = SingletonMonoBehaviour<AudioManager>.instance.PlayLoopSeFromIdWithFadeOut(SoundDefine.eSeId.Live_Result_Countup, SE_FADE_TIME);

            // Tracks the counter's start value so Update can detect when the widget's value
            // changes.
            this._nowIdolValue = this._havingIdolTextAnime.startValue;
            // Turns on Update's label sync; the widget's value then drives the text until the
            // finish callback runs.
            this._idolTextAnimeFlag = true;
            this._havingIdolTextAnime.StartAnime();
        }

        /// <summary>
        /// 保有アイドル値の増減演出スキップ
        /// </summary>
        public void ForceFinishIdolTextAnimation() {

            // Stops the per-frame label sync and tells the widget to finish. The final text is
            // written by FinishIdolTextAnimation, which SetData registered as the widget's finish
            // callback.
            this._idolTextAnimeFlag = false;
            this._havingIdolTextAnime.FinishAnime();
        }

        /// <summary>
        /// 保有アイドルテキストに増加を追加する
        /// </summary>
        public void AddIdolText() {
            // 追加済みの場合は追加しない
            if (this._idolTextAddFlag) {
                // Appends the gain once; a gain of 5 adds 5 in the ADD_TEXT format.
                // FinishIdolTextAnimation re-enables this after it replaces the label text.
                this._idolTextAddFlag = false;
                this._havingIdolText.text = this._havingIdolText.text + string.Format(ADD_TEXT, this._getIdolNumber);
            }
        }

        /// <summary>
        /// クリック時
        /// </summary>
        private void OnClick(int index) {
            // Slot clicks always pass false as the second argument.
            if (_onClickCallback != null) {
                _onClickCallback(index, false);
            }
        }

        /// <summary>
        /// 左フリック検知時
        /// </summary>
        private void OnLeftFlick() {
            if (this._onLeftFlickCallback != null) {
                this._onLeftFlickCallback();
            }
        }

        /// <summary>
        /// 右フリック検知時
        /// </summary>
        private void OnRightFlick() {
            if (this._onRightFlickCallback != null) {
                this._onRightFlickCallback();
            }
        }

        /// <summary>
        /// ページ遷移完了
        /// </summary>
        public void FinishTweenAnimation(bool callBackFlag) {

            // Clearing this flag resumes Update's polling.
            this._isPlayingChangeRewardAnime = false;
            // Disabling the tween keeps it from moving the plate any further after
            // ForceFinishTweenAnimation has snapped it to the target.
            this._tweenPosition.enabled = false;

            // 前のカードページから戻って来た時に、
            // レアの演出が残ってしまうため、
            // ページ遷移のアニメーションが完了したら非表示にする
            if (this._changeRewardAnimeType == eChangeRewardAnimeType.In) {
                // A plate that slid in stays visible. Any other value hides the plate, which
                // removes a rare reveal left over from an earlier page.
                this.gameObject.SetActive(true);

            } else {
                this.gameObject.SetActive(false);
            }

            // Fires only for naturally finished tweens, and always with the plate index.
            if (callBackFlag && this._changeRewardAnimeCallBack != null) {
                this._changeRewardAnimeCallBack(this._plateIndex);
            }
        }

        /// <summary>
        /// Cut-in finish callback. It plays the type's outAnimeName on the current card, whose
        /// later finishName label lets Update end the reward; it also lowers the sort offset to 900
        /// and hides the mask.
        /// </summary>
        public void FinishEventAnimation() {
            this._isPlayingEventAnime = false;
            this._isFinishEventAnimation = true;
            this._rewardList[this._nowRewardAnimeIndex].anime.Play(_dictionaryAnimeInfo[this._rewardList[this._nowRewardAnimeIndex].animeType].outAnimeName, null);
            this._rewardList[this._nowRewardAnimeIndex].anime.sortOffset = ANIME_CARD_SORT_ORDER;
            this._mask.SetActive(false);
        }

        /// <summary>
        /// リワード演出完了
        /// </summary>
        private void FinishRewardAnimation(int index, bool isSkip = false) {
            // RewardInfo is a struct, so the element is copied, changed and written back; changing
            // only the copy would leave the list unchanged.
            RewardInfo rewardInfo = this._rewardList[index];
            rewardInfo.isFinishAnimation = true;
            this._rewardList[index] = rewardInfo;

            // The slot's frame is shown again as each reward finishes.
            this._rewardFrameList[index].gameObject.SetActive(true);

            // 現在の演出が最後尾かどうか
            if(index >= this._rewardList.Count - 1) {
                rewardInfo = this._rewardList[index];

                // 新規入手だったら演出が終わらない
                if (!rewardInfo.dropData.isNew) {
                    // If the last reward is a New drop, the flag is left false here.
                    this._rewardAnimeFinishFlag = true;
                }
            }

            if (isSkip) {
                return;
            }

            // Passes the reward index, unlike the empty-plate case, which passes the plate index.
            if (this._idolRewardAnimeCallBack != null) {
                this._idolRewardAnimeCallBack(index);
            }
        }

        /// <summary>
        /// 保有アイドルテキスト再生完了
        /// </summary>
        private void FinishIdolTextAnimation() {

            // 処理が一度しか流れないようにしたフラグがオンだったら処理をはねる
            if (this._finishIdleTextCallbackFlag) {
                return;
            }
            // The flag is set before anything else, so a second finish report from the widget
            // returns above.
            this._finishIdleTextCallbackFlag = true;

            // 鑑賞テキスト変化用SE終了
            SingletonMonoBehaviour<AudioManager>.instance.StopSe(_rewardSeId);

            this._idolTextAnimeFlag = false;

            // 保有数のテキストの変更
            if (this._maxidolFlag) {
                // When the counter ends at the maximum, the label uses IDOL_MAX_TEXT with the
                // maximum as both values, for example 100 and 100.
                if (this._havingIdolTextAnime.finishValue == this._maxHaveIdolNumber) {
                    this._havingIdolText.text = string.Format(IDOL_MAX_TEXT, this._maxHaveIdolNumber, this._maxHaveIdolNumber);
                } else {
                    this._havingIdolText.text = string.Format(this._havingIdolStr,
                                                              this._havingIdolTextAnime.finishValue,
                                                              this._maxHaveIdolNumber);
                }
                this._idolTextAddFlag = true;

                // ちょうど保有最大数までだった場合は何か消す表示はしない
                if (!this._justMaxFlag) {
                    // Shifts the icon left by half the message width; a label 240 wide moves it
                    // 120 units. The once-only guard keeps this shift from piling up.
                    this._maxObject.SetActive(true);

                    // アイコンを中央に合わせる
                    Vector3 pos = this._maxIcon.transform.localPosition;
                    pos.x = pos.x - this._maxText.width * 0.5f;
                    this._maxIcon.transform.localPosition = pos;
                }
            } else {
                this._havingIdolText.text = string.Format(this._havingIdolStr,
                                                      this._havingIdolTextAnime.finishValue,
                                                      this._maxHaveIdolNumber);
                this._idolTextAddFlag = true;
            }

            if (this._idolTextAnimeCallBack != null) {
                this._idolTextAnimeCallBack(this._plateIndex);
            }

        }

        /// <summary>
        /// 現在の報酬リストの演出の次の演出が企画依頼ピニャかどうか
        /// </summary>
        private bool IsPinyaRequestNextDropReward(int currentRewardIndex) {
            // Look-ahead for Update: returns false for the last reward, otherwise whether the next
            // drop is a pinya-request reward.
            if (this._rewardList.Count > currentRewardIndex + 1) {
                RewardInfo rewardInfo = this._rewardList[currentRewardIndex + 1];
                return LiveUtils.IsPinyaDropReward((int)rewardInfo.dropData.rareType);
            } else {
                return false;
            }
        }

        /// <summary>
        /// 1プレートに並べる報酬の数 (LiveDefine.MAX_REWARD_NUM; value not shown by the code)
        /// </summary>
        public const int ONE_PLATE_MAX_ITEM_COUNT = LiveDefine.MAX_REWARD_NUM;

        /// <summary>
        /// 報酬演出の種類 (of the type of animeType)
        /// </summary>
        public static class eRewardAnimeType
        {
            public const eAnimeType IDOL = eAnimeType.Event_Rare;	// value not shown by the code
        }
    }
}
