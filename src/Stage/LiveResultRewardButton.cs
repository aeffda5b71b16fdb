/*
 * Drives a row of reward buttons for one reward category (high score, max combo or clear count),
 * taking each button's text, cleared state and medal animation from the current live's detail
 * record. Init, or LiveSelectInit, builds _buttonInfoList in step with the inspector lists and
 * binds each button's click to PushButton with its own index; Init and SetButtonData then fill the
 * labels and mark the first rewardNum buttons as cleared. SetAnimeFlag marks buttons to celebrate
 * and, where a button has no animation yet, creates one. PlayAnimation plays the first marked
 * button and, through the DelayNextAnimation coroutine, calls itself again until no mark is left,
 * then raises _onFinishAnimation. ForceFinishAnimation cancels that chain and moves any pending
 * animations straight to their end. Because ButtonInfo is a struct, every change is made on a copy
 * and written back into the list by index.
 */
using UnityEngine;
using System.Collections;
using MELVEFEN.Main;
using System.Collections.Generic;

namespace Stage
{
    /// <summary>
    /// The serialized lists are read in parallel by button index, so the icon, tween and text lists
    /// must hold at least as many entries as _buttonList.
    /// </summary>
    public class LiveResultRewardButton : MonoBehaviour
    {
        #region Auxiliary definition

        /// <summary>
        /// ボタン種別列挙体.
        /// </summary>
        public enum eButtonType
        {
            /// <summary>ハイスコア.</summary>
            Score,
            /// <summary>コンボ数.</summary>
            Combo,
            /// <summary>クリア回数.</summary>
            ClearNumber
        }

        // --------------------------------------------------
        // 演出に必要な情報.
        // --------------------------------------------------

        /// <summary>アニメーション名構造体.</summary>
        private struct AnimeNames
        {
            // --------------------------------------------------
            // メンバ変数.
            // --------------------------------------------------

            /// <summary>開始アニメーション名.</summary>
            private string _inName;
            /// <summary>演出開始アニメーション名.</summary>
            private string _startName;
            /// <summary>演出終了アニメーション名.</summary>
            private string _endName;

            // --------------------------------------------------
            // メソッド.
            // --------------------------------------------------

            /// <summary>
            /// コンストラクタ.
            /// </summary>
            public AnimeNames(string inName, string startName, string endName)
            {
                // A struct constructor must assign every field before it returns, so all three
                // names are set here.
                _inName = inName;
                _startName = startName;
                _endName = endName;
            }

            #region Get/Set

            /// <summary>開始アニメーション名を取得もしくは設定する.</summary>
            public string inName
            {
                get
                {
                    return _inName;
                }
                set
                {
                    _inName = value;
                }
            }

            /// <summary>演出開始アニメーション名を取得もしくは設定する.</summary>
            public string startName
            {
                get
                {
                    return _startName;
                }
                set
                {
                    _startName = value;
                }
            }

            /// <summary>終了アニメーション名を取得もしくは設定する.</summary>
            public string endName
            {
                get
                {
                    return _endName;
                }
                set
                {
                    _endName = value;
                }
            }

            #endregion
        }

        /// <summary>ボタン毎のクリア情報のパラメータ定義.</summary>
        private struct ButtonInfo
        {

            /// <summary>ボタン.</summary>
            public StageButton2D button;
            /// <summary>アイコン.</summary>
            public UISprite icon;
            /// <summary>スケールアニメ.</summary>
            public TweenScale tweenScale;

            /// <summary>クリアフラグ.</summary>
            public bool isClear;

            /// <summary>演出再生フラグ.</summary>
            public bool animePlayFlag;

            /// <summary>再生するアニメーション.</summary>
            public MelvefenPlayer clearAnime;

            /// <summary>SEを同時再生しないためのフラグ.</summary>
            public bool sePlayFlag;
        }

        #endregion

        #region Define

        const string CLEAR_ANIME_START_NAME = "in";
        const string CLEAR_ANIME_IDLE_NAME = "idle";
        /// <summary>
        /// Label that PlayLoopAnimation plays on the animation of every cleared button.
        /// </summary>
        const string CLEAR_ANIME_LOOP_NAME = "loop";

        /// <summary>演出のソートオーダー.</summary>
        const int
            ANIME_SORT_ORDER = 200;

        /// <summary>ボタン演出のソートオーダー.</summary>
        const int
            BUTTON_ANIME_SORT_ORDER = 90;

        /// <summary>クリア演出のパス.</summary>
        const string
            ANIME_CLEAR_PATH = "Anime/LiveResult/pf_fl_lir_rewardFront_00";

        /// <summary>演出のパス.</summary>
        const string
            ANIME_PATH = "Anime/LiveResult/pf_fl_lir_rewardButton_00";

        /// <summary>スコアアイコン名.</summary>
        const string
            SCORE_ICON_NAME = "icon_trophy_03_{0:00}";

        /// <summary>コンボアイコン名.</summary>
        const string
            COMBO_ICON_NAME = "icon_trophy_02_{0:00}";

        /// <summary>クリア回数アイコン名.</summary>
        const string
            CLEAR_NUMBER_ICON_NAME = "icon_trophy_01_{0:00}";

        /// <summary>ダミーボタンオブジェクト名.</summary>
        const string
            DUMMY_BUTTON_OBJECT_NAME = "PLN_dum_btn_00";

        /// <summary>モーションルートオブジェクト名.</summary>
        private const string
            MOTION_ROOT = "MOT_root";

        /// <summary>スケールアニメーション時間.</summary>
        const float
            BUTTON_SCALE_ANIME_TIME = 0.46f,

            /// <summary>次ボタンアニメーション時間.</summary>
            BUTTON_NEXT_ANIME_TIME = 0.3f;

        /// <summary>各ボタンのメダル演出モーション名.</summary>
        readonly private string[]
            MOTION_SCORE_MEDAL_EFFECT = {

			"OBJ_typ_medal_00/MOT_medal_00/OBJ_typ_medal_body_00/MOT_medal_body_00",

			"OBJ_typ_medal_00/MOT_medal_00/OBJ_typ_medal_ribon_l_00/MOT_medal_ribon_l_00",

			"OBJ_typ_medal_00/MOT_medal_00/OBJ_typ_medal_ribon_r_00/MOT_medal_ribon_r_00",

			"OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_ef_01/MOT_icon_rankS_effect1_00",

			"OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_ef_02/MOT_icon_rankS_effect1_00",

			"OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_00/MOT_icon_rank_00",

			"OBJ_typ_rank_effect2_00/MOT_icon_rankS_effect2_00",

			"OBJ_typ_rank_effect2_00_6/MOT_icon_rankS_effect2_00_6"

		},

            MOTION_COMBO_MEDAL_EFFECT = {

			"OBJ_typ_rankEmblem_00/MOT_rankEmblem_00",

			"OBJ_typ_rankEmblem_00/MOT_rankEmblem_00/OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_ef_01/MOT_icon_rankS_effect1_00",

			"OBJ_typ_rankEmblem_00/MOT_rankEmblem_00/OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_ef_02/MOT_icon_rankS_effect1_00",

			"OBJ_typ_rankEmblem_00/MOT_rankEmblem_00/OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_00/MOT_icon_rank_00",

			"OBJ_typ_medal_rank_01/MOT_medal_rank_01/OBJ_typ_rank_ef_01/MOT_icon_rankS_effect1_00",

			"OBJ_typ_medal_rank_01/MOT_medal_rank_01/OBJ_typ_rank_ef_02/MOT_icon_rankS_effect1_00",

			"OBJ_typ_medal_rank_01/MOT_medal_rank_01/OBJ_typ_rank_00/MOT_icon_rank_00",

			"OBJ_typ_rank_effect2_01/MOT_icon_rankS_effect2_01",

			"OBJ_typ_rank_effect2_01_6/MOT_icon_rankS_effect2_01_6"

		},

            MOTION_CLEAR_MEDAL_EFFECT = {

			"OBJ_typ_creaTrophy_00/MOT_creaTrophy_00",

			"OBJ_typ_creaTrophy_00/MOT_creaTrophy_00/OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_ef_01/MOT_icon_rankS_effect1_00",

			"OBJ_typ_creaTrophy_00/MOT_creaTrophy_00/OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_ef_02/MOT_icon_rankS_effect1_00",

			"OBJ_typ_creaTrophy_00/MOT_creaTrophy_00/OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_00/MOT_icon_rank_00",

			"OBJ_typ_creaTrophy_00_6/MOT_creaTrophy_00",

			"OBJ_typ_creaTrophy_00_6/MOT_creaTrophy_00/OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_ef_01/MOT_icon_rankS_effect1_00",

			"OBJ_typ_creaTrophy_00_6/MOT_creaTrophy_00/OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_ef_02/MOT_icon_rankS_effect1_00",

			"OBJ_typ_creaTrophy_00_6/MOT_creaTrophy_00/OBJ_typ_medal_rank_00/MOT_medal_rank_00/OBJ_typ_rank_00/MOT_icon_rank_00",

			"OBJ_typ_medal_rank_02/MOT_medal_rank_02/OBJ_typ_rank_ef_01/MOT_icon_rankS_effect1_00",

			"OBJ_typ_medal_rank_02/MOT_medal_rank_02/OBJ_typ_rank_ef_02/MOT_icon_rankS_effect1_00",

			"OBJ_typ_medal_rank_02/MOT_medal_rank_02/OBJ_typ_rank_00/MOT_icon_rank_00",

			"OBJ_typ_rank_effect2_02/MOT_icon_rankS_effect2_02",

			"OBJ_typ_rank_effect2_02_6/MOT_icon_rankS_effect2_02_6"

		};

        /// <summary>アニメーション名マップ.</summary>
        readonly private Dictionary<eButtonType, AnimeNames> _animeNames = new Dictionary<eButtonType, AnimeNames>() {
            { eButtonType.Score, new AnimeNames("medalAnim_in", "medalAnim_start", "medalAnim_end") },
            { eButtonType.Combo, new AnimeNames("Cemblem_in", "CemblemAnim_start", "CemblemAnim_end") },
            { eButtonType.ClearNumber, new AnimeNames("creaTrophy_in", "creaTrophy_start", "creaTrophy_end") }
        };




        /// <summary>各ボタンのランク文字名称.</summary>
        readonly private Dictionary<int, string> _rankLabelName = new Dictionary<int, string>() {
			{ 1, "c" },
			{ 2, "b" },
			{ 3, "a" },
			{ 4, "s" }
		};

		/// <summary>SE名冒頭文字.</summary>
		private const string SE_BASE_NAME = "se_";

        /// <summary>SE名の桁.</summary>
        private const int SE_DIGIT = 3;

		/// <summary>
		/// Condition text templates, one per button type. Each is formatted with one number per
		/// button in Init and SetButtonData.
		/// </summary>
		private const StaticText.TextId STATIC_TEXT_SCORE_CONDITION = StaticText.TextId.LiveResult0011;
        private const StaticText.TextId STATIC_TEXT_COMBO_CONDITION = StaticText.TextId.LiveResult0020;
        private const StaticText.TextId STATIC_TEXT_CLEAR_NUMBER_CONDITION = StaticText.TextId.LiveResult0021;

        /// <summary>
        /// Templates for _userValueText, formatted with highCombo or clearNumber. The score type
        /// writes the raw high score instead.
        /// </summary>
        private const StaticText.TextId STATIC_TEXT_MAX_COMBO = StaticText.TextId.LiveResult0063;
        private const StaticText.TextId STATIC_TEXT_CLEAR_NUMBER = StaticText.TextId.LiveResult0064;

		/// <summary>Delegates the animation finish notification.</summary>
		public delegate void OnFinishAnimeNotification();

		/// <summary>
		/// ボタン押下通知デリゲート.
		/// </summary>
		/// <param name="index">インデックス.</param>
		public delegate void OnPushButtonNotification(int index);

        #endregion

        // @Override 変数を変更する場合、全ての継承先Buttonの対応を考慮のこと.
        #region Public属性

        /// <summary>ボタン種別.</summary>
        public eButtonType _buttonType;

		/// <summary>
		/// Raised by PlayAnimation when it finds no marked button, which ends the celebration
		/// chain. It is not raised by ForceFinishAnimation.
		/// </summary>
		public OnFinishAnimeNotification _onFinishAnimation;

		/// <summary>
		/// Receives the zero-based index that Init or LiveSelectInit bound to the clicked button.
		/// </summary>
		public OnPushButtonNotification _onPushButton;

		#endregion

        #region Private属性

        /// <summary>ユーザー値テキスト.</summary>
        [SerializeField]
        private UILabel _userValueText;

        /// <summary>ボタンリスト.</summary>
        [SerializeField]
        private List<StageButton2D> _buttonList;

        /// <summary>スケールアニメリスト.</summary>
        [SerializeField]
        private List<TweenScale> _tweenScaleList;

        /// <summary>アイコンリスト.</summary>
        [SerializeField]
        private List<UISprite> _iconList;

        /// <summary>テキストリスト.</summary>
        [SerializeField]
        private List<UILabel> _textList;

        /// <summary>
        /// Null until Init or LiveSelectInit runs. Every other public method indexes it, so those
        /// methods throw if they are called before initialization.
        /// </summary>
        private List<ButtonInfo> _buttonInfoList;

        #endregion

        #region Public Method

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Init()
        {
            // リスト作成.
            _buttonInfoList = new List<ButtonInfo>();

            // 初期化.
            WorkLiveDetailData.LiveDetailData
                work_liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];
            // Stays 0 only if no branch below assigns it. The final else covers ClearNumber, so in
            // practice each type sets it.
            int rewardNum = 0;

            if (_buttonType == eButtonType.Score)
            {
                _userValueText.text = work_liveDetailData.highScore.ToString();
                rewardNum = (int)work_liveDetailData.maxScoreReward;
            }
            else if (_buttonType == eButtonType.Combo)
            {
                _userValueText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_MAX_COMBO),
                    work_liveDetailData.highCombo);
                rewardNum = (int)work_liveDetailData.maxComboReward;
            }
            else
            {
                _userValueText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_CLEAR_NUMBER),
                    work_liveDetailData.clearNumber);
                rewardNum = (int)work_liveDetailData.maxClearNumberReward;
            }

            // Each index i must also exist in _iconList, _tweenScaleList and _textList, and in the
            // condition arrays read below. Otherwise the loop throws partway through and leaves a
            // partial list.
            for (int i = 0; i < _buttonList.Count; i++)
            {
                ButtonInfo buttonInfo = new ButtonInfo();

				// ボタン.
				buttonInfo.button = _buttonList[i];
				// The NGUI EventDelegate targets the method named PushButton on this component.
				// Fixing its first parameter to i makes each button report its own index, for
				// example the third button calls PushButton(2).
				EventDelegate pushButtonDelegate = new EventDelegate(this, "PushButton");
				pushButtonDelegate.parameters[0].value = i;
				buttonInfo.button.onClick.Add(pushButtonDelegate);
                // アイコン.
                buttonInfo.icon = _iconList[i];
                // スケールアニメ.
                buttonInfo.tweenScale = _tweenScaleList[i];
                // 演出再生フラグ.
                buttonInfo.animePlayFlag = false;

                // Rewards are cleared from the left. For example, rewardNum 2 with three buttons
                // clears indexes 0 and 1 and leaves index 2 uncleared. A rewardNum of 0 or less
                // clears none.
                if (i < rewardNum)
                {
                    buttonInfo.isClear = true;
                }
                else
                {
                    buttonInfo.isClear = false;
                }
                // リストに追加.
                _buttonInfoList.Add(buttonInfo);

                if (_buttonType == eButtonType.Score)
                {
					// The threshold is the rank-S score condition times this button's border
					// factor. For example, a condition of 500 and a border of 2 at index i would
					// show 1000.
					_textList[i].text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_SCORE_CONDITION),
						((int)work_liveDetailData.GetRankSCondition()) * LiveDefine.LIVE_SCORE_BORDER[i]);
                }
                else if (_buttonType == eButtonType.Combo)
                {
                    // Only the last button can take this branch, and only when its combo condition
                    // is exactly 100. It then shows the chart's full note count instead of a
                    // computed combo.
                    if (i == _buttonList.Count - 1 && (int)(work_liveDetailData.GetComboCondition()[i]) == 100)
                    {
                        _textList[i].text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_COMBO_CONDITION),
                            work_liveDetailData.notesNumber);
                    }
                    else
                    {
                        // The condition is divided by 1000 as a float, multiplied by the note
                        // count, truncated, then multiplied by 10. For example, a condition of 33
                        // with 100 notes gives 3.3, which truncates to 3 and displays 30.
                        _textList[i].text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_COMBO_CONDITION),
                            (int)(((int)work_liveDetailData.GetComboCondition()[i]) / 1000f * ((int)work_liveDetailData.notesNumber)) * 10);
                    }
                }
                else if (_buttonType == eButtonType.ClearNumber)
                {
                    // The clear-count condition array is indexed per button, so it needs at least
                    // _buttonList.Count entries.
                    _textList[i].text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_CLEAR_NUMBER_CONDITION),
                        work_liveDetailData.GetClearNumberCondition()[i]);
                }
            }
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        public void LiveSelectInit()
        {
            // リスト作成.
            _buttonInfoList = new List<ButtonInfo>();


            // Unlike Init, this sets no tween or condition text and marks nothing as cleared.
            // Cleared states come later from SetButtonData.
            for (int i = 0; i < _buttonList.Count; i++)
            {
                ButtonInfo buttonInfo = new ButtonInfo();

				// ボタン.
				buttonInfo.button = _buttonList[i];
				EventDelegate pushButtonDelegate = new EventDelegate(this, "PushButton");
				pushButtonDelegate.parameters[0].value = i;
				buttonInfo.button.onClick.Add(pushButtonDelegate);
                // アイコン.
                buttonInfo.icon = _iconList[i];
                // 演出再生フラグ.
                buttonInfo.animePlayFlag = false;

                buttonInfo.isClear = false;

                // The cast with "as" yields null if the loaded asset is not a GameObject, and the
                // GetComponent call on the next line would then throw.
                GameObject animeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_CLEAR_PATH)) as GameObject;
                buttonInfo.clearAnime = animeObj.GetComponent<MelvefenPlayer>();

                // If the prefab has no player component, one is added with isOneShot turned off.
                if (buttonInfo.clearAnime == null)
                {
                    buttonInfo.clearAnime = animeObj.AddComponent<MelvefenPlayer>();
                    buttonInfo.clearAnime.isOneShot = false;
                }
                // Each button now owns an animation from the start, so SetAnimeFlag will not
                // create a second one for it.
                buttonInfo.clearAnime.sortOffset = ANIME_SORT_ORDER;

                // The animation is parented under the button itself. SetAnimeFlag instead places
                // its animation beside the button, under the button's parent.
                GameObjectUtility.SetTransformParent(buttonInfo.clearAnime.gameObject, buttonInfo.button.transform);

                // リストに追加.
                _buttonInfoList.Add(buttonInfo);
            }
        }

        /// <summary>
        /// ボタンのアニメーションソートオーダー調整
        /// </summary>
        public void SetButtonAnimeSortOrder(int sortOrder) {
            // Every entry must already have clearAnime. That holds after LiveSelectInit. After
            // Init it holds only for buttons that SetAnimeFlag has prepared, and a null entry
            // throws here.
            for (int i = 0; i < _buttonInfoList.Count; i++)
            {
                _buttonInfoList[i].clearAnime.sortOffset = sortOrder;
            }
        }

        /// <summary>
        /// ボタンデータセット.
        /// </summary>
        public void SetButtonData()
        {
            // Repeats Init's text and cleared-state logic on the existing list without creating
            // entries or binding clicks again. It can therefore be called more than once after
            // initialization.
            WorkLiveDetailData.LiveDetailData
                work_liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];
            int rewardNum;

            if (_buttonType == eButtonType.Score)
            {
                _userValueText.text = work_liveDetailData.highScore.ToString();
                rewardNum = (int)work_liveDetailData.maxScoreReward;
            }
            else if (_buttonType == eButtonType.Combo)
            {
                _userValueText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_MAX_COMBO),
                    work_liveDetailData.highCombo);
                rewardNum = (int)work_liveDetailData.maxComboReward;
            }
            else
            {
                _userValueText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_CLEAR_NUMBER),
                    work_liveDetailData.clearNumber);
                rewardNum = (int)work_liveDetailData.maxClearNumberReward;
            }

            // Loops over _buttonInfoList while the combo check below uses _buttonList.Count. The
            // two counts match because the list was built one entry per button.
            for (int i = 0; i < _buttonInfoList.Count; i++)
            {
                ButtonInfo buttonInfo = _buttonInfoList[i];
                if (i < rewardNum)
                    buttonInfo.isClear = true;
                else
                    buttonInfo.isClear = false;

                // ButtonInfo is a value type, so the changed copy must be stored back, or the new
                // isClear would be lost.
                _buttonInfoList[i] = buttonInfo;

                if (_buttonType == eButtonType.Score)
                {
					_textList[i].text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_SCORE_CONDITION),
						((int)work_liveDetailData.GetRankSCondition()) * LiveDefine.LIVE_SCORE_BORDER[i]);
                }
                else if (_buttonType == eButtonType.Combo)
                {
                    if (i == _buttonList.Count - 1 && (int)(work_liveDetailData.GetComboCondition()[i]) == 100)
                    {
                        _textList[i].text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_COMBO_CONDITION),
                            work_liveDetailData.notesNumber);
                    }
                    else
                    {
                        _textList[i].text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_COMBO_CONDITION),
                            (int)(((int)work_liveDetailData.GetComboCondition()[i]) / 1000f * ((int)work_liveDetailData.notesNumber)) * 10);
                    }
                }
                else if (_buttonType == eButtonType.ClearNumber)
                {
                    _textList[i].text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_CLEAR_NUMBER_CONDITION),
                        work_liveDetailData.GetClearNumberCondition()[i]);
                }
            }
        }

        /// <summary>
        /// 演出を行うフラグセット.
        /// indexは、0,1,2の数字で指定.
        /// </summary>
        /// <param name="index">インデックス.</param>
        public void SetAnimeFlag(int index)
        {
            // The index selects an entry in _buttonInfoList and must be within its range. The mark
            // set here is consumed by PlayAnimation or by ForceFinishAnimation.
            ButtonInfo buttonInfo = _buttonInfoList[index];
            buttonInfo.animePlayFlag = true;

            // Only buttons without an animation, which is the Init path, are forced to cleared
            // here. Buttons from LiveSelectInit keep the isClear value that SetButtonData gave
            // them.
            if (buttonInfo.clearAnime == null)
            {
                buttonInfo.isClear = true;

                // This is the only place that arms sePlayFlag. It lets the label callback in
                // PlayAnimation play a single sound effect for this button.
                buttonInfo.sePlayFlag = true;

                GameObject animeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_PATH)) as GameObject;
                buttonInfo.clearAnime = animeObj.GetComponent<MelvefenPlayer>();

                if (buttonInfo.clearAnime == null)
                {
                    buttonInfo.clearAnime = animeObj.AddComponent<MelvefenPlayer>();
                    buttonInfo.clearAnime.isOneShot = false;
                }
                buttonInfo.clearAnime.sortOffset = ANIME_SORT_ORDER;

                // The animation is made a sibling of the button and given the button's local
                // position, so both sit at the same spot in the same parent space.
                GameObjectUtility.SetTransformParent(buttonInfo.clearAnime.gameObject, buttonInfo.button.transform.parent);
                buttonInfo.clearAnime.gameObject.transform.localPosition = buttonInfo.button.transform.localPosition;

                // Moves the button into the animation's dummy plane, so the button is drawn as
                // part of the animation with that plane's sort offset.
                SetObject(buttonInfo.button.gameObject, DUMMY_BUTTON_OBJECT_NAME, buttonInfo.clearAnime);
            }

            // Writes back the struct copy so the new flags and the clearAnime reference persist in
            // the list.
            _buttonInfoList[index] = buttonInfo;
        }

        /// <summary>
        /// アイコンリセット.
        /// クリア後のアイコンにリセット.
        /// </summary>
        public void ResetIcon()
        {
            // Only buttons that are cleared and have no pending animation change. Each gets the
            // final icon, for example "icon_trophy_03_{0:00}" with 5 becomes "icon_trophy_03_05"
            // for the score type.
            for (int i = 0; i < _buttonInfoList.Count; i++)
            {
                if (_buttonInfoList[i].isClear)
                {
                    if (!_buttonInfoList[i].animePlayFlag)
                    {
                        ButtonInfo buttonInfo = _buttonInfoList[i];

                        if (_buttonType == eButtonType.Score)
                        {
                            NGUISurpport.ChangeSprite(buttonInfo.icon, string.Format(SCORE_ICON_NAME, 5), true);
                        }
                        else if (_buttonType == eButtonType.Combo)
                        {
                            NGUISurpport.ChangeSprite(buttonInfo.icon, string.Format(COMBO_ICON_NAME, 5), true);
                        }
                        else if (_buttonType == eButtonType.ClearNumber)
                        {
                            NGUISurpport.ChangeSprite(buttonInfo.icon, string.Format(CLEAR_NUMBER_ICON_NAME, 5), true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// アイコンセット.
        /// クリア前のアイコンにリセット.
        /// </summary>
        public void SetIcon()
        {
			// Same filter as ResetIcon, but each icon is numbered from its position. For example,
			// index 0 of the combo type becomes "icon_trophy_02_01" and index 2 becomes
			// "icon_trophy_02_03".
			for (int i = 0; i < _buttonInfoList.Count; i++)
			{
				if (_buttonInfoList[i].isClear)
				{
					if (!_buttonInfoList[i].animePlayFlag)
					{
						ButtonInfo buttonInfo = _buttonInfoList[i];

						if (_buttonType == eButtonType.Score)
						{
							NGUISurpport.ChangeSprite(buttonInfo.icon, string.Format(SCORE_ICON_NAME, i + 1), true);
						}
						else if (_buttonType == eButtonType.Combo)
						{
							NGUISurpport.ChangeSprite(buttonInfo.icon, string.Format(COMBO_ICON_NAME, i + 1), true);
						}
						else if (_buttonType == eButtonType.ClearNumber)
						{
							NGUISurpport.ChangeSprite(buttonInfo.icon, string.Format(CLEAR_NUMBER_ICON_NAME, i + 1), true);
						}

						_buttonInfoList[i] = buttonInfo;
					}
				}
			}
        }

        /// <summary>
        /// 有効化、無効化.
        /// </summary>
        /// <param name="isEnable">有効化するならtrue.</param>
        public void SetEnabled(bool isEnable)
        {
            // Each button must carry a BoxCollider. GetComponent returns null otherwise, and the
            // assignment would throw.
            for (int i = 0; i < _buttonInfoList.Count; i++)
            {
                _buttonInfoList[i].button.GetComponent<BoxCollider>().enabled = isEnable;
            }
        }

        /// <summary>
        /// 演出再生.
        /// </summary>
        public void PlayAnimation()
        {
            // Stays true only when no marked button is found. It decides whether this call ends
            // the chain.
            bool isLoop = true;

            for (int i = 0; i < _buttonInfoList.Count; i++)
            {
                var button = _buttonInfoList[i];

                // Only the first marked button is started per call. The break below leaves any
                // later marks for the next call made by DelayNextAnimation.
                if (button.animePlayFlag)
                {
                    isLoop = false;
                    ButtonInfo buttonInfo = _buttonInfoList[i];
                    buttonInfo.animePlayFlag = false;

                    buttonInfo.clearAnime.gameObject.SetActive(true);

                    // Each button type has its own list of sub-motion paths inside the medal
                    // animation.
                    string[] motionNameArr = null;
                    if (_buttonType == eButtonType.Score)
                    {
                        motionNameArr = MOTION_SCORE_MEDAL_EFFECT;
                    }
                    else if (_buttonType == eButtonType.Combo)
                    {
                        motionNameArr = MOTION_COMBO_MEDAL_EFFECT;
                    }
                    else if (_buttonType == eButtonType.ClearNumber)
                    {
                        motionNameArr = MOTION_CLEAR_MEDAL_EFFECT;
                    }

                    // Every sub-motion plays the rank label for this button's position, taken from
                    // _rankLabelName[i + 1]. Index 0 plays "c", 1 plays "b", 2 plays "a" and 3
                    // plays "s", and a fifth button would throw KeyNotFoundException.
                    for (int motionNameIndex = 0; motionNameIndex < motionNameArr.Length; motionNameIndex++)
                    {
                        buttonInfo.clearAnime.SetMotion(motionNameArr[motionNameIndex]);
                        buttonInfo.clearAnime.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
                        buttonInfo.clearAnime.Play(_rankLabelName[i + 1]);
                    }

                    // After the sub-motions, the root motion plays the type's start label. For
                    // example, the Combo type plays "CemblemAnim_start".
                    buttonInfo.clearAnime.SetMotion(MOTION_ROOT);
                    buttonInfo.clearAnime.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
                    buttonInfo.clearAnime.Play(_animeNames[_buttonType].startName);

                    // The lambda captures the local buttonInfo copy. Clearing sePlayFlag inside it
                    // therefore only affects that captured copy, which lets just the first
                    // matching label act while the list entry keeps its own flag.
                    FlashOperate.SetLabelCallBackAllStr(buttonInfo.clearAnime.motion,
                        (seName) =>
                        {
                            if (buttonInfo.sePlayFlag)
                            {
                                buttonInfo.sePlayFlag = false;
                                PlaySe(seName);
                            }
                        }, MELVEFEN.Main.FlMotionActionTypes.Start, SE_BASE_NAME, SE_DIGIT
                    );

                    // The reward sound plays each time a button's celebration starts, separately
                    // from the label-driven sound above.
                    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Live_Reward, false);

                    // Stores the cleared mark back, so the next call moves on to the next marked
                    // button.
                    _buttonInfoList[i] = buttonInfo;

                    // Started by name so that ForceFinishAnimation can cancel it with
                    // StopCoroutine using the same string. Unity stops string-started coroutines
                    // only by name.
                    StartCoroutine("DelayNextAnimation");
                    break;
                }
            }

            // 演出再生未実施の場合は、演出完了通知
            if (isLoop && _onFinishAnimation != null)
            {
                // If no button was marked on the very first call, this fires at once with no
                // animation played.
                _onFinishAnimation();
            }
        }

        /// <summary>
        /// ループ演出を再生する.
        /// </summary>
        public void PlayLoopAnimation()
        {
            // Every cleared entry needs a clearAnime. A button cleared by rewardNum in Init that
            // was never passed to SetAnimeFlag has none, and reaching it here would throw.
            for (int i = 0; i < _buttonInfoList.Count; i++)
            {
                if (_buttonInfoList[i].isClear)
                {
                    _buttonInfoList[i].clearAnime.gameObject.SetActive(true);
                    _buttonInfoList[i].clearAnime.Play(CLEAR_ANIME_LOOP_NAME);
                }
                else if (_buttonInfoList[i].clearAnime != null)
                {
                    // Hides the animations of uncleared buttons, so only cleared ones show the
                    // loop.
                    _buttonInfoList[i].clearAnime.gameObject.SetActive(false);
                }

            }
        }

        /// <summary>
        /// 演出の強制終了.
        /// </summary>
        public void ForceFinishAnimation()
        {
            // Cancels a pending DelayNextAnimation, so PlayAnimation will not run again after this
            // call.
            StopCoroutine("DelayNextAnimation");

            for (int i = 0; i < _buttonInfoList.Count; i++)
            {
                if (_buttonInfoList[i].isClear)
                {
                    ButtonInfo buttonInfo = _buttonInfoList[i];

                    // Buttons that were marked but not yet reached skip their start animation.
                    // They get the rank sub-motions and then jump directly to the type's end
                    // label. Buttons already played are left as they are.
                    if (buttonInfo.animePlayFlag)
                    {
                        string[] motionNameArr = null;
                        if (_buttonType == eButtonType.Score)
                        {
                            motionNameArr = MOTION_SCORE_MEDAL_EFFECT;
                        }
                        else if (_buttonType == eButtonType.Combo)
                        {
                            motionNameArr = MOTION_COMBO_MEDAL_EFFECT;
                        }
                        else if (_buttonType == eButtonType.ClearNumber)
                        {
                            motionNameArr = MOTION_CLEAR_MEDAL_EFFECT;
                        }

                        for (int motionNameIndex = 0; motionNameIndex < motionNameArr.Length; motionNameIndex++)
                        {
                            buttonInfo.clearAnime.SetMotion(motionNameArr[motionNameIndex]);
                            buttonInfo.clearAnime.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
                            buttonInfo.clearAnime.Play(_rankLabelName[i + 1]);
                        }

                        // The object is activated before the root end label plays, because these
                        // pending buttons were never shown by PlayAnimation.
                        buttonInfo.clearAnime.gameObject.SetActive(true);
                        buttonInfo.clearAnime.SetMotion(MOTION_ROOT);
                        buttonInfo.clearAnime.Play(_animeNames[_buttonType].endName);
                    }

                    // Marks are cleared only on cleared buttons. An uncleared button with a mark
                    // keeps it.
                    buttonInfo.animePlayFlag = false;
                    _buttonInfoList[i] = buttonInfo;
                }
            }
        }

        /// <summary>
        /// ボタン押下通知.
        /// </summary>
        /// <param name="index">インデックス.</param>
        private void PushButton(int index)
        {
            // Called through the EventDelegate bound in Init or LiveSelectInit. A click does
            // nothing when no listener is set.
            if (_onPushButton != null)
			{
				_onPushButton(index);
			}
		}

        #endregion

        #region Private Method

        /// <summary>
        /// 次演出開始までディレイをかける.
        /// </summary>
        /// <returns></returns>
        private IEnumerator DelayNextAnimation()
        {
            // WaitForSeconds uses scaled time, so the 0.3 second gap between button celebrations
            // stretches or pauses with Time.timeScale.
            yield return new WaitForSeconds(BUTTON_NEXT_ANIME_TIME);

            // Re-enters PlayAnimation, which plays the next marked button or raises
            // _onFinishAnimation when none remain.
            PlayAnimation();
        }
        /// <summary>
        /// Looks up the named plane in the player and reparents obj under that plane's GameObject.
        /// It returns the plane after setting that plane's sort offset.
        /// </summary>
        private FlPlane SetObject(GameObject obj, string parentObjName
			, MelvefenPlayer melvefenPlayer)
        {
            FlPlane backPlane = melvefenPlayer.GetPlane(parentObjName);
            // Assigning Transform.parent keeps the object's world position, so the button stays
            // where it was while joining the plane.
            obj.transform.parent = backPlane.GameObject.transform;
            // ソートオフセット調整
            backPlane.SetSortOffset(BUTTON_ANIME_SORT_ORDER);
            return backPlane;
        }

		/// <param name="seName">Se Name.</param>
		private void PlaySe(string seName)
		{
		}

		#endregion
	}
}
