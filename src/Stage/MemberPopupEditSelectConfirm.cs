/*
 * Fills a popup that compares a base card with a card being edited, showing card icons, four stat
 * rows with colored values and up or down arrow animations, live skill details and leader skill
 * details. CreateEditConfirmPopup must run first: it stores the download manager, adds both card
 * icons and instantiates one center animation plus an up and a down arrow under each of four row
 * anchors. SetEditConfirmPopup then reads both cards, requests icon textures through the manager
 * and passes each stat pair to SetCompareLabel, which colors the value and picks the arrow. Only
 * one of the skill and leader panels is active at a time. _status, shared by SetEditConfirmPopup
 * and OnClickSwitchButton, records which panel the next tap of the switch button will open, and a
 * null base card is shown with zero stats and placeholder text.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// スキル編集確認ポップアップを管理するスクリプト.
    /// </summary>
    public class MemberPopupEditSelectConfirm : MonoBehaviour
    {
        /// <summary>
        /// 最大スキル能力高さ
        /// </summary>
        private const int MAX_SKILL_EFFECT_HEIGHT = 106;

        /// <summary>
        /// スキル能力のテキストボックスの幅（通常）
        /// </summary>
        private const int SKILL_BASE_TEXT_WIDTH = 360;
        /// <summary>
        /// スキル能力のテキストボックス（拡張）の幅
        /// </summary>
        private const int SKILL_EXTENTION_TEXT_WIDTH = 380;
        /// <summary>
        /// スキル能力（拡張）の文字座間
        /// </summary>
        private const int SKILL_EXTENTION_SPACING_X = -1;

        /// <summary>
        /// 差の数値をEQUALにする色付きテンプレート
        /// </summary>
        private const string EQUAL_STRING = "[FFFFFF]{0}[-]";

        /// <summary>
        /// 差の数値をMOREにする色付きテンプレート
        /// </summary>
        private const string MORE_STRING = "[3DA1FE]{0}[-]";

        /// <summary>
        /// 差の数値をLESSにする色付きテンプレート
        /// </summary>
        private const string LESS_STRING = "[E13939]{0}[-]";

        /// <summary>
        /// スキル能力表記
        /// </summary>
        private const StaticText.TextId SKILL_STRING = StaticText.TextId.Idle0036;

        /// <summary>
        /// 代表スキル表記
        /// </summary>
        private const StaticText.TextId CENTER_STRING = StaticText.TextId.Idle0035;

        /// <summary>
        /// なしのテキスト
        /// </summary>
        private const string NONE_TEXT = "---";

        /// <summary>
        /// なしの値
        /// </summary>
        private const string NONE_VALUE = "0";

        /// <summary>
        /// カーソルを表す下線アニメパス
        /// </summary>
        private const string ANIME_CURSOR = "Anime/Common/pf_fl_cmn_henseiCursor_00";

        /// <summary>
        /// 上矢印アニメパス
        /// </summary>
        private const string ANIME_UP_CURSOR = "Anime/Common/pf_fl_cmn_henseiUpCursor_00";

        /// <summary>
        /// 下矢印アニメパス
        /// </summary>
        private const string ANIME_DOWN_CURSOR = "Anime/Common/pf_fl_cmn_henseiDownCursor_00";

        /// <summary>
        /// アニメのソートオーダー（固定）
        /// </summary>
        private const int ANIME_SORT_ORDER = 13000;

        /// <summary>
        /// スキル表記
        /// </summary>
        private const StaticText.TextId SKILL_LEVEL_STRING = StaticText.TextId.Common0080;

        /// <summary>
        /// カードアイコンゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _cardIcon;

        /// <summary>
        /// ベースとなるカードを表示するゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _baseCardObject;

        /// <summary>
        /// 編集中のカードを表示するゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _selectedCardObject;

        /// <summary>
        /// HP表記テキスト(ベース).
        /// </summary>
        [SerializeField]
        private UILabel _baseHpLabel;

        /// <summary>
        /// Vocal能力表記テキスト(ベース).
        /// </summary>
        [SerializeField]
        private UILabel _baseVocalLabel;

        /// <summary>
        /// Dance能力表記テキスト(ベース).
        /// </summary>
        [SerializeField]
        private UILabel _baseDanceLabel;

        /// <summary>
        /// Visual能力表記テキスト(ベース).
        /// </summary>
        [SerializeField]
        private UILabel _baseVisualLabel;

        /// <summary>
        /// HP表記テキスト(編集中).
        /// </summary>
        [SerializeField]
        private UILabel _selectedHpLabel;

        /// <summary>
        /// Vocal能力表記テキスト(編集中).
        /// </summary>
        [SerializeField]
        private UILabel _selectedVocalLabel;

        /// <summary>
        /// Dance能力表記テキスト(編集中).
        /// </summary>
        [SerializeField]
        private UILabel _selectedDanceLabel;

        /// <summary>
        /// Visual能力表記テキスト(編集中).
        /// </summary>
        [SerializeField]
        private UILabel _selectedVisualLabel;

        /// <summary>
        /// スキル名表記テキスト(ベース).
        /// </summary>
        [SerializeField]
        private UILabel _baseSkillLabel;

        /// <summary>
        /// スキルレベル名表記テキスト(ベース).
        /// </summary>
        [SerializeField]
        private UILabel _baseSkillLevelLabel;

        /// <summary>
        /// スキル効果表記テキスト(ベース).
        /// </summary>
        [SerializeField]
        private UILabel _baseSkillEffectLabel;

        /// <summary>
        /// スキル名表記テキスト(編集中).
        /// </summary>
        [SerializeField]
        private UILabel _selectedSkillLabel;

        /// <summary>
        /// スキルレベル名表記テキスト(編集中).
        /// </summary>
        [SerializeField]
        private UILabel _selectedSkillLevelLabel;

        /// <summary>
        /// スキル効果表記テキスト(編集中).
        /// </summary>
        [SerializeField]
        private UILabel _selectedSkillEffectLabel;

        /// <summary>
        /// リーダースキル名表記テキスト(ベース).
        /// </summary>
        [SerializeField]
        protected UILabel _baseLeaderSkillLabel;

        /// <summary>
        /// リーダースキル効果表記テキスト(ベース).
        /// </summary>
        [SerializeField]
        protected UILabel _baseLeaderEffectLabel;

        /// <summary>
        /// リーダースキル名表記テキスト(編集中).
        /// </summary>
        [SerializeField]
        protected UILabel _selectedLeaderSkillLabel;

        /// <summary>
        /// リーダースキル効果表記テキスト(編集中).
        /// </summary>
        [SerializeField]
        protected UILabel _selectedLeaderEffectLabel;

        /// <summary>
        /// スキル表示ゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _skillStatusObject;

        /// <summary>
        /// リーダー表示ゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _leaderStatusObject;

        /// <summary>
        /// 切り替えボタン.
        /// </summary>
        [SerializeField]
        private GameObject _switchButton;

        /// <summary>
        /// 「代表」のアニメーションゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _centerAnimeObject;

        /// <summary>
        /// 各能力の増減を示す矢印アニメーションオブジェクト1.
        /// </summary>
        [SerializeField]
        private GameObject _cursorAnimeObject1;

        /// <summary>
        /// 各能力の増減を示す矢印アニメーションオブジェクト2.
        /// </summary>
        [SerializeField]
        private GameObject _cursorAnimeObject2;

        /// <summary>
        /// 各能力の増減を示す矢印アニメーションオブジェクト3.
        /// </summary>
        [SerializeField]
        private GameObject _cursorAnimeObject3;

        /// <summary>
        /// 各能力の増減を示す矢印アニメーションオブジェクト4.
        /// </summary>
        [SerializeField]
        private GameObject _cursorAnimeObject4;

        /// <summary>
        /// 切り替えボタンテキスト.
        /// </summary>
        [SerializeField]
        private UILabel _switchButtonLabel;

        /// <summary>
        /// タイトルテキスト設定
        /// </summary>
        [SerializeField]
        private SystemTextLabelSetting _titleTextSetting;

        /// <summary>
        /// スキル能力（拡張）のスケール.
        /// </summary>
        private readonly Vector3 SKILL_EXTENTION_SCALE = new Vector3(0.95f, 1.0f, 1.0f);

        /// <summary>
        /// 表示状態.
        /// </summary>
        private int _status;

        /// <summary>
        /// ベースのカードアイコンScript.
        /// </summary>
        private CardIcon _baseCardIconScript;

        /// <summary>
        /// 編集中のカードアイコンScript.
        /// </summary>
        private CardIcon _selectedCardIconScript;

        /// <summary>
        /// センターのアニメーション.
        /// </summary>
        private MelvefenPlayer _centerAnime;

        /// <summary>
        /// 1列目のアニメーション.
        /// </summary>
        private MelvefenPlayer _cursorAnimeUp1;

        /// <summary>
        /// 2列目のアニメーション.
        /// </summary>
        private MelvefenPlayer _cursorAnimeUp2;

        /// <summary>
        /// 3列目のアニメーション.
        /// </summary>
        private MelvefenPlayer _cursorAnimeUp3;

        /// <summary>
        /// 4列目のアニメーション.
        /// </summary>
        private MelvefenPlayer _cursorAnimeUp4;

        /// <summary>
        /// 1列目のアニメーション.
        /// </summary>
        private MelvefenPlayer _cursorAnimeDown1;

        /// <summary>
        /// 2列目のアニメーション.
        /// </summary>
        private MelvefenPlayer _cursorAnimeDown2;

        /// <summary>
        /// 3列目のアニメーション.
        /// </summary>
        private MelvefenPlayer _cursorAnimeDown3;

        /// <summary>
        /// 4列目のアニメーション.
        /// </summary>
        private MelvefenPlayer _cursorAnimeDown4;

        /// <summary>
        /// メンバー画像の検索・読込を行うマネージャー
        /// </summary>
        private MemberCardDownloadManager _manager;

        /// <summary>
        /// 編集スタイル状態.
        /// </summary>
        public enum eEditStatus
        {
            /// <summary>
            /// Values are stored in _status as ints; OnClickSwitchButton treats the stored value as
            /// the panel to open on the next tap, not the panel currently visible.
            /// </summary>
            Skill,
            Leader_Skill,
        }

        /// <summary>
        /// 編集状態ポップアップ表示
        /// </summary>
        public void CreateEditConfirmPopup(MemberCardDownloadManager manager)
        {
            // The manager kept here serves every later texture request in SetEditConfirmPopup, so
            // this method must run before it.
            _manager = manager;

            // カードアイコン生成
            GameObject baseObject = NGUITools.AddChild(_baseCardObject, _cardIcon);
            // Both icons start with all sub-elements hidden and frame 1; AddChild creates a new
            // child on each call, so calling this method again adds more icons instead of
            // replacing the first ones.
            _baseCardIconScript = baseObject.GetComponent<CardIcon>();
            _baseCardIconScript.SetActiveAll(false);
            _baseCardIconScript.SetCardFrame(1);

            // The edited card gets its own instance of the same prefab, set up the same way, so
            // the two slots differ only in the texture assigned later.
            GameObject selectedObject = NGUITools.AddChild(_selectedCardObject, _cardIcon);
            _selectedCardIconScript = selectedObject.GetComponent<CardIcon>();
            _selectedCardIconScript.SetActiveAll(false);
            _selectedCardIconScript.SetCardFrame(1);

            // 「センター」のアニメーションを生成する.
            GameObject centerAnime = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_CURSOR)) as GameObject;
            // The MelvefenPlayer is added at runtime instead of being part of the loaded prefab, so
            // every copy gets the same fixed sort offset set on the next line.
            _centerAnime = centerAnime.AddComponent<MelvefenPlayer>();
            _centerAnime.sortOffset = ANIME_SORT_ORDER;
            // Parenting and then resetting local scale and position pins the animation to the
            // origin of its anchor, whatever transform the instantiated copy carried.
            _centerAnime.transform.parent = _centerAnimeObject.transform;
            _centerAnime.transform.localScale = Vector3.one;
            _centerAnime.transform.localPosition = Vector3.zero;

            // 上矢印のアニメーションを生成する.1
            GameObject upCursorAnime1 = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_UP_CURSOR)) as GameObject;
            // Each of the four anchors gets an up arrow; SetEditConfirmPopup pairs anchor 1 with
            // HP, 2 with Vocal, 3 with Dance and 4 with Visual.
            _cursorAnimeUp1 = upCursorAnime1.AddComponent<MelvefenPlayer>();
            _cursorAnimeUp1.sortOffset = ANIME_SORT_ORDER;
            _cursorAnimeUp1.transform.parent = _cursorAnimeObject1.transform;
            _cursorAnimeUp1.transform.localScale = Vector3.one;
            _cursorAnimeUp1.transform.localPosition = Vector3.zero;

            // 上矢印のアニメーションを生成する.2
            GameObject upCursorAnime2 = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_UP_CURSOR)) as GameObject;
            _cursorAnimeUp2 = upCursorAnime2.AddComponent<MelvefenPlayer>();
            _cursorAnimeUp2.sortOffset = ANIME_SORT_ORDER;
            _cursorAnimeUp2.transform.parent = _cursorAnimeObject2.transform;
            _cursorAnimeUp2.transform.localScale = Vector3.one;
            _cursorAnimeUp2.transform.localPosition = Vector3.zero;

            // 上矢印のアニメーションを生成する.3
            GameObject upCursorAnime3 = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_UP_CURSOR)) as GameObject;
            _cursorAnimeUp3 = upCursorAnime3.AddComponent<MelvefenPlayer>();
            _cursorAnimeUp3.sortOffset = ANIME_SORT_ORDER;
            _cursorAnimeUp3.transform.parent = _cursorAnimeObject3.transform;
            _cursorAnimeUp3.transform.localScale = Vector3.one;
            _cursorAnimeUp3.transform.localPosition = Vector3.zero;

            // 上矢印のアニメーションを生成する.4
            GameObject upCursorAnime4 = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_UP_CURSOR)) as GameObject;
            _cursorAnimeUp4 = upCursorAnime4.AddComponent<MelvefenPlayer>();
            _cursorAnimeUp4.sortOffset = ANIME_SORT_ORDER;
            _cursorAnimeUp4.transform.parent = _cursorAnimeObject4.transform;
            _cursorAnimeUp4.transform.localScale = Vector3.one;
            _cursorAnimeUp4.transform.localPosition = Vector3.zero;

            // 下矢印のアニメーションを生成する.1
            GameObject downCursorAnime1 = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_DOWN_CURSOR)) as GameObject;
            // Each down arrow shares the anchor of the matching up arrow, so both sit on the same
            // spot and SetCompareLabel keeps at most one of the pair active.
            _cursorAnimeDown1 = downCursorAnime1.AddComponent<MelvefenPlayer>();
            _cursorAnimeDown1.sortOffset = ANIME_SORT_ORDER;
            _cursorAnimeDown1.transform.parent = _cursorAnimeObject1.transform;
            _cursorAnimeDown1.transform.localScale = Vector3.one;
            _cursorAnimeDown1.transform.localPosition = Vector3.zero;

            // 下矢印のアニメーションを生成する.2
            GameObject downCursorAnime2 = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_DOWN_CURSOR)) as GameObject;
            _cursorAnimeDown2 = downCursorAnime2.AddComponent<MelvefenPlayer>();
            _cursorAnimeDown2.sortOffset = ANIME_SORT_ORDER;
            _cursorAnimeDown2.transform.parent = _cursorAnimeObject2.transform;
            _cursorAnimeDown2.transform.localScale = Vector3.one;
            _cursorAnimeDown2.transform.localPosition = Vector3.zero;

            // 下矢印のアニメーションを生成する.3
            GameObject downCursorAnime3 = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_DOWN_CURSOR)) as GameObject;
            _cursorAnimeDown3 = downCursorAnime3.AddComponent<MelvefenPlayer>();
            _cursorAnimeDown3.sortOffset = ANIME_SORT_ORDER;
            _cursorAnimeDown3.transform.parent = _cursorAnimeObject3.transform;
            _cursorAnimeDown3.transform.localScale = Vector3.one;
            _cursorAnimeDown3.transform.localPosition = Vector3.zero;

            // 下矢印のアニメーションを生成する.4
            GameObject downCursorAnime4 = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_DOWN_CURSOR)) as GameObject;
            _cursorAnimeDown4 = downCursorAnime4.AddComponent<MelvefenPlayer>();
            _cursorAnimeDown4.sortOffset = ANIME_SORT_ORDER;
            _cursorAnimeDown4.transform.parent = _cursorAnimeObject4.transform;
            _cursorAnimeDown4.transform.localScale = Vector3.one;
            _cursorAnimeDown4.transform.localPosition = Vector3.zero;

            // The popup starts on the skill panel with the leader panel hidden;
            // SetEditConfirmPopup chooses the visible panel again on each call.
            _skillStatusObject.SetActive(true);
            _leaderStatusObject.SetActive(false);
            
            // SetEditConfirmPopup does not touch the title, so it keeps the text set last, here or
            // by SetGuestEditConfirmPopup.
            _titleTextSetting.SetText("Idle0033", null);
        }

        /// <summary>
        /// 編集状態ポップアップ表示
        /// </summary>
        public void SetEditConfirmPopup(WorkCardData.CardData baseCardData, WorkCardData.CardData selectedCardData, bool leaderFlag)
        {
            // Fetched once and reused for the skill level template, the switch button label and
            // the placeholder leader texts below.
            MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;

            // 画像を設定
            if (baseCardData == null)
            {
                // With no base card the left icon shows the default icon, and no texture is
                // requested for it.
                _baseCardIconScript.SetDefautIcon(1);
            }else{
                // The callback applies the delivered texture only when the returned id equals this
                // card's id, so a texture delivered for another id is ignored.
                _manager.RequestGetTexture((int)baseCardData.GetCardId(),
                                           (Texture2D texture, int id) =>
                                           {
                        if((int)baseCardData.GetCardId() == id)
                        {
                            _baseCardIconScript.SetTexture(texture);
                        }
                    }, 6);
            }

            // selectedCardData is dereferenced here and throughout without a null check, so
            // callers must always pass an edited card.
            _manager.RequestGetTexture((int)selectedCardData.GetCardId(),
                                       (Texture2D texture, int id) =>
                                       {
                    if((int)selectedCardData.GetCardId() == id)
                    {
                        _selectedCardIconScript.SetTexture(texture);
                    }
                }, 6);

            // 基準となるカードの各種テキストを設定
            if (baseCardData == null)
            {
                // A missing base card shows 0 for all four stats, the same 0 used as the base
                // value in the comparisons below.
                _baseHpLabel.text = NONE_VALUE;
                _baseVocalLabel.text = NONE_VALUE;
                _baseDanceLabel.text = NONE_VALUE;
                _baseVisualLabel.text = NONE_VALUE;
            }
            else
            {
                // Base stats are shown as plain numbers; only the edited side gets color markup
                // and arrows.
                _baseHpLabel.text = baseCardData.GetParam((int)WorkCardData.PARAM_TYPE.Hp).ToString();
                _baseVocalLabel.text = baseCardData.GetParam((int)WorkCardData.PARAM_TYPE.Vocal).ToString();
                _baseDanceLabel.text = baseCardData.GetParam((int)WorkCardData.PARAM_TYPE.Dance).ToString();
                _baseVisualLabel.text = baseCardData.GetParam((int)WorkCardData.PARAM_TYPE.Visual).ToString();
            }

            // 編集中のカードの各種テキストを設定
            if (baseCardData == null)
            {
                // Every row compares against 0 here, so any positive stat gets the MORE template
                // and the up arrow; for example HP 1200 against 0 turns the up arrow on and the
                // down arrow off.
                SetCompareLabel(_selectedHpLabel,
                                0,
                                (int)selectedCardData.GetParam((int)WorkCardData.PARAM_TYPE.Hp),
                                _cursorAnimeUp1,
                                _cursorAnimeDown1);

                SetCompareLabel(_selectedVocalLabel,
                                0,
                                (int)selectedCardData.GetParam((int)WorkCardData.PARAM_TYPE.Vocal),
                                _cursorAnimeUp2,
                                _cursorAnimeDown2);

                SetCompareLabel(_selectedDanceLabel,
                                0,
                                (int)selectedCardData.GetParam((int)WorkCardData.PARAM_TYPE.Dance),
                                _cursorAnimeUp3,
                                _cursorAnimeDown3);

                SetCompareLabel(_selectedVisualLabel,
                                0,
                                (int)selectedCardData.GetParam((int)WorkCardData.PARAM_TYPE.Visual),
                                _cursorAnimeUp4,
                                _cursorAnimeDown4);

            }else{

                    // Rows go through SetCompareLabel in HP, Vocal, Dance, Visual order, each with
                    // the arrow pair made for the same anchor; both GetParam results are cast to
                    // int before comparing.
                    SetCompareLabel(_selectedHpLabel,
                                    (int)baseCardData.GetParam((int)WorkCardData.PARAM_TYPE.Hp),
                                    (int)selectedCardData.GetParam((int)WorkCardData.PARAM_TYPE.Hp),
                                    _cursorAnimeUp1,
                                    _cursorAnimeDown1);

                    SetCompareLabel(_selectedVocalLabel,
                                    (int)baseCardData.GetParam((int)WorkCardData.PARAM_TYPE.Vocal),
                                    (int)selectedCardData.GetParam((int)WorkCardData.PARAM_TYPE.Vocal),
                                    _cursorAnimeUp2,
                                    _cursorAnimeDown2);

                    SetCompareLabel(_selectedDanceLabel,
                                    (int)baseCardData.GetParam((int)WorkCardData.PARAM_TYPE.Dance),
                                    (int)selectedCardData.GetParam((int)WorkCardData.PARAM_TYPE.Dance),
                                    _cursorAnimeUp3,
                                    _cursorAnimeDown3);

                    SetCompareLabel(_selectedVisualLabel,
                                    (int)baseCardData.GetParam((int)WorkCardData.PARAM_TYPE.Visual),
                                    (int)selectedCardData.GetParam((int)WorkCardData.PARAM_TYPE.Visual),
                                    _cursorAnimeUp4,
                                    _cursorAnimeDown4);
            }

            // In leader mode the leader panel is shown first and _status is set to Skill, so the
            // first tap on the switch button opens the skill panel, and the button label names
            // that panel.
            if(leaderFlag)
            {
                _skillStatusObject.SetActive(false);
                _leaderStatusObject.SetActive(true);
                _status = (int)eEditStatus.Skill;
                _switchButtonLabel.text = masterData.GetStaticText(SKILL_STRING);
                _switchButton.SetActive(true);
                
            }else{
                // Without leader mode the switch button is hidden, so only the skill panel can be
                // seen; _status is still reset to Skill.
                _skillStatusObject.SetActive(true);
                _leaderStatusObject.SetActive(false);
                _status = (int)eEditStatus.Skill;
                _switchButton.SetActive(false);
            }

            // 基準となるカードの各種テキストを設定
            if (baseCardData == null)
            {
                // All three skill fields use the dash placeholder when there is no base card.
                _baseSkillLabel.text = NONE_TEXT;
                _baseSkillLevelLabel.text = NONE_TEXT;
                _baseSkillEffectLabel.text = NONE_TEXT;

            }
            else
            {
                // The label is reset to the normal width, spacing and scale before new text is
                // set, so an extended layout left by an earlier card does not carry over.
                _baseSkillEffectLabel.transform.localScale = Vector3.one;
                _baseSkillEffectLabel.width = SKILL_BASE_TEXT_WIDTH;
                _baseSkillEffectLabel.spacingX = 0;

                if(baseCardData.liveSkillData != null )
                {
                    _baseSkillLabel.text = baseCardData.liveSkillData.GetSkillName();
                    // The level line comes from a static text template with two format arguments:
                    // the skill level and the literal 10.
                    _baseSkillLevelLabel.text = string.Format(
                        masterData.GetStaticText(SKILL_LEVEL_STRING),
                        baseCardData.liveSkillData.level,
                        10
                    );
                    _baseSkillEffectLabel.text = baseCardData.liveSkillData.GetExplain();
                    // スキル説明文が長い場合は表示を変化させる
                    if (_baseSkillEffectLabel.height > MAX_SKILL_EFFECT_HEIGHT)
                    {
                        _baseSkillEffectLabel.spacingX = SKILL_EXTENTION_SPACING_X;
                        _baseSkillEffectLabel.transform.localScale = SKILL_EXTENTION_SCALE;
                        _baseSkillEffectLabel.width = SKILL_EXTENTION_TEXT_WIDTH;
                    }
                }
                else
                {
                    // A base card without live skill data shows the placeholder in all three
                    // fields.
                    _baseSkillLabel.text = NONE_TEXT;
                    _baseSkillLevelLabel.text = NONE_TEXT;
                    _baseSkillEffectLabel.text = NONE_TEXT;
                }
            }

            // 編集中のカードの各種テキストを設定
            _selectedSkillEffectLabel.transform.localScale = Vector3.one;
            // The reset runs on every call because an edited card is always present, unlike the
            // base side, which is reset only when a base card exists.
            _selectedSkillEffectLabel.width = SKILL_BASE_TEXT_WIDTH;
            _selectedSkillEffectLabel.spacingX = 0;

            if(selectedCardData.liveSkillData != null )
            {
                _selectedSkillLabel.text = selectedCardData.liveSkillData.GetSkillName();
                _selectedSkillLevelLabel.text = string.Format(
                    masterData.GetStaticText(SKILL_LEVEL_STRING),
                    selectedCardData.liveSkillData.level,
                    10
                );
                _selectedSkillEffectLabel.text = selectedCardData.liveSkillData.GetExplain();
                // スキル説明文が長い場合は表示を変化させる
                if (_selectedSkillEffectLabel.height > MAX_SKILL_EFFECT_HEIGHT)
                {
                    // Same overflow rule as the base label: text taller than 106 gets tighter
                    // spacing, a horizontal squeeze to 0.95 and the 380 width.
                    _selectedSkillEffectLabel.spacingX = SKILL_EXTENTION_SPACING_X;
                    _selectedSkillEffectLabel.transform.localScale = SKILL_EXTENTION_SCALE;
                    _selectedSkillEffectLabel.width = SKILL_EXTENTION_TEXT_WIDTH;
                }
            }
            else
            {
                // An edited card without live skill data shows the dash placeholder in name, level
                // and effect.
                _selectedSkillLabel.text = NONE_TEXT;
                _selectedSkillLevelLabel.text = NONE_TEXT;
                _selectedSkillEffectLabel.text = NONE_TEXT;
            }

            // 基準となるカードの各種テキストを設定
            if (baseCardData == null)
            {
                // With no base card the leader fields show the dash placeholder, while a base card
                // that lacks leader skill data shows the Idle0064 static text instead.
                _baseLeaderSkillLabel.text = NONE_TEXT;
                _baseLeaderEffectLabel.text = NONE_TEXT;
            }
            else
            {
                if(baseCardData.leaderSkillData != null)
                {
                    _baseLeaderSkillLabel.text = baseCardData.leaderSkillData.GetName();
                    _baseLeaderEffectLabel.text = baseCardData.leaderSkillData.GetExplain();
                }else{
                    _baseLeaderSkillLabel.text = masterData.GetStaticText(StaticText.TextId.Idle0064);
                    _baseLeaderEffectLabel.text = masterData.GetStaticText(StaticText.TextId.Idle0064);
                }

            }

            // 編集中のカードの各種テキストを設定
            if(selectedCardData.leaderSkillData != null)
            {
                // Name and explanation both come from the edited card's leader skill data.
                _selectedLeaderSkillLabel.text = selectedCardData.leaderSkillData.GetName();
                _selectedLeaderEffectLabel.text = selectedCardData.leaderSkillData.GetExplain();
            }else{
                // Both leader fields show the same Idle0064 static text when the edited card has
                // no leader skill.
                _selectedLeaderSkillLabel.text = masterData.GetStaticText(StaticText.TextId.Idle0064);
                _selectedLeaderEffectLabel.text = masterData.GetStaticText(StaticText.TextId.Idle0064);
            }
        }

        /// <summary>
        /// ゲストスキル編集ポップアップ表示
        /// </summary>
        public void SetGuestEditConfirmPopup(WorkCardData.CardData baseCardData, WorkCardData.CardData selectedCardData)
        {
            // 共通部分奥表示
            SetEditConfirmPopup(baseCardData, selectedCardData, true);

            // 表示制御
            _switchButton.SetActive(false);
            // The shared setup runs with leaderFlag true, so the leader panel is visible, and
            // hiding the switch button keeps the guest view on that panel; this title stays until
            // CreateEditConfirmPopup sets its own again.
            _titleTextSetting.SetText("Profile0040", null);
        }

        /// <summary>
        /// ベースと編集中の比較ラベルテキストを設定
        /// </summary>
        private void SetCompareLabel(UILabel label, int baseValue, int selectedValue, MelvefenPlayer upCursor, MelvefenPlayer downCursor)
        {
            // The branch order decides color and arrows: a larger base gives LESS with only the
            // down arrow, a smaller base gives MORE with only the up arrow, and equal values hide
            // both. For base 500 and selected 450 the label wraps 450 in the LESS template. Only
            // the selected value is printed, not the difference.
            if( baseValue > selectedValue)
            {
                label.text = string.Format(LESS_STRING, selectedValue);
                upCursor.gameObject.SetActive(false);
                downCursor.gameObject.SetActive(true);
            }else if( baseValue < selectedValue )
            {
                label.text = string.Format(MORE_STRING, selectedValue);
                upCursor.gameObject.SetActive(true);
                downCursor.gameObject.SetActive(false);
            }else{
                label.text = string.Format(EQUAL_STRING, selectedValue);
                upCursor.gameObject.SetActive(false);
                downCursor.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 切り替えボタンをタップした際に呼ばれる処理
        /// </summary>
        public void OnClickSwitchButton()
        {
            // Master data supplies the switch button label for whichever branch runs.
            MasterDataManager masterData = SingletonMonoBehaviour<MasterDataManager>.instance;
            // _status names the panel this tap opens, then it flips to the other value so the next
            // tap toggles back.
            switch(_status)
            {
                // Opening the leader panel sets the label to Idle0036, the same id as
                // SKILL_STRING, which names the panel the next tap will open.
                case (int)eEditStatus.Leader_Skill:
                    _skillStatusObject.SetActive(false);
                    _leaderStatusObject.SetActive(true);
                    _status = (int)eEditStatus.Skill;
                    _switchButtonLabel.text = masterData.GetStaticText(StaticText.TextId.Idle0036);
                break;

                // Opening the skill panel sets the label to Idle0035, the same id as
                // CENTER_STRING, and stores Leader_Skill for the next tap.
                case (int)eEditStatus.Skill:
                    _skillStatusObject.SetActive(true);
                    _leaderStatusObject.SetActive(false);
                    _status = (int)eEditStatus.Leader_Skill;
                    _switchButtonLabel.text = masterData.GetStaticText(StaticText.TextId.Idle0035);
                break;
            }
        }
    }
}
