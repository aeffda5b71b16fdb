/*
 * Drives one card icon widget built from NGUI-style UITexture, UISprite and UILabel parts plus a
 * BoxCollider, and switches inspector-wired child objects on and off. Setup calls load the card
 * texture and resize the collider to match, then add a frame, ribbon, status text and number,
 * circle number, default icon, star-rank badge and solo icon. Input handlers turn taps into click
 * callbacks, and Update turns a hold of 0.3 seconds into a long-press callback while also pulsing
 * the star-rank alpha. SetCardStatus must come before SetStatusLabel, because the label's position
 * is looked up from the status type that SetCardStatus stored. Drag paging starts only after
 * SetDrag, and after a long press it stays blocked until SetPopupPressFlagOff is called.
 */
using UnityEngine;
using System.Collections.Generic;
using Cute;

namespace Stage
{
    /// <summary>
    /// カードアイコン
    /// </summary>
    public class CardIcon : MonoBehaviour
    {
        /// <summary>
        /// Sprite name for a status caption, zero-padded to three digits. For example, eCardText.HP
        /// (4) gives "text_card_004", and DEARNESS_MAX (102) gives "text_card_102".
        /// </summary>
        private const string _textCardPath = "text_card_{0:000}";

        private const int FRAME_MAX = 6;

        // Unique
        private const string PATH_STAR_RANK_ICON_SMALL = "icon_star_rank_{0:00}";
        /// <summary>
        /// Both star-rank names are filled with the numeric eStarRankIconType value. The plain form
        /// is used for SIZE_XS and the "_2" form for S, M and L; for example, SSRARE (4) on an M
        /// frame gives "icon_star_rank_04_2".
        /// </summary>
        private const string PATH_STAR_RANK_ICON_BIG = "icon_star_rank_{0:00}_2";
        /// <summary>
        /// SetPositionStarRank applies these. The label gets depth 1002, one above the icon's 1001,
        /// so it draws on top of it.
        /// </summary>
        private const int POS_Y_STAR_RANK_GUEST_FRAME = -30;
        private const int DEPTH_STAR_RANK_GUEST_FRAME = 1001;

        #region リボン
        /// <summary>
        /// Only x and y of these ribbon positions are copied; the ribbon keeps its own z.
        /// RICCON_POS_S is shared by every bottom-small ribbon type.
        /// </summary>
        private readonly Vector2 RICCON_POS_S = new Vector2(23.1f, -25.9f);
        private readonly Vector2 RICCON_POS_M = new Vector2(-34.4f, 35.4f);
        private readonly Vector2 RICCON_POS_XL = new Vector2(-110.0f, 146.8f);
        #endregion

        #region 星ランクアイコン位置
        /// <summary>
        /// Assigned straight to localPosition, so the implicit Vector2-to-Vector3 conversion sets z
        /// to 0. M and L use the same spot.
        /// </summary>
        private readonly Vector2 POS_STAR_RANK_ICON_CARD_SIZE_XS = new Vector2(-30f, -35f);
        private readonly Vector2 POS_STAR_RANK_ICON_CARD_SIZE_S = new Vector2(-50f, -50f);
        private readonly Vector2 POS_STAR_RANK_ICON_CARD_SIZE_M = new Vector2(126f, 165f);
        private readonly Vector2 POS_STAR_RANK_ICON_CARD_SIZE_L = new Vector2(126f, 165f);
        #endregion

        #region カード枠
        /// <summary>
        /// SetCircleCardNum switches the frame to the _02 sprite, and SetCircleClear switches it
        /// back, but only while the frame object is active.
        /// </summary>
        private const string CARD_FRAME_XS_NORMAL = "frame_card_xs";
        private const string CARD_FRAME_XS_SELECTED = "frame_card_xs_02";
        #endregion

        #region スプライト名
        /// <summary>
        /// CENTER_M and CENTER_XL use the same sprite; SetRibbonType tells them apart only by
        /// position.
        /// </summary>
        private const string RIBBON_UNIT_S = "icon_ribbon_bottom_01";
        private const string RIBBON_CENTER_M = "icon_ribbon_top_04";
        private const string RIBBON_CENTER_XL = "icon_ribbon_top_04";
        private const string RIBBON_FAVORITE_S = "icon_ribbon_top_13";
        private const string RIBBON_EVENT_S = "icon_ribbon_top_14";
        private const string RIBBON_LEADER_S = "icon_ribbon_bottom_05";
        private const string RIBBON_SUPPORTER_S = "icon_ribbon_bottom_06";
        #endregion

        #region 色付けテキスト位置
        /// <summary>
        /// Label offsets used by SetStarRankIcon only when the asset quality level is Level_1. The
        /// small pair applies to SIZE_XS frames.
        /// </summary>
        private const float LOW_SMALL_POS_X = -1.0f;
        private const float LOW_SMALL_POS_Y = -0.5f;
        private const float LOW_BIG_POS_X = -1.0f;
        private const float LOW_BIG_POS_Y = -2.0f;
        #endregion

        #region 各々の状態定義
        /// <summary> カードのステータスType </summary>
        public enum eCardText
        {
            /// <summary>
            /// Each value is both the number put into _textCardPath and the key into _sortInfoList.
            /// That table has entries for 0 to 9, 101 and 102, matching NONE through EXP, LV_MAX
            /// and DEARNESS_MAX.
            /// </summary>
            NONE = 0,

            LV,
            DEARNESS,
            NEED,

            HP,
            VOCAL,
            DANCE,
            VISUAL,

            TOTAL,
            EXP,
            LV_MAX = 101,
            DEARNESS_MAX,
        }

        /// <summary> カードフレームサイズ </summary>
        public enum eCardFrameSize
        {
            NONE = 0,

            /// <summary>
            /// Used by SetCardFrame and SetStarRankIcon; NONE matches no case in either.
            /// </summary>
            SIZE_XS,
            SIZE_S,
            SIZE_M,
            SIZE_L,
        }

        /// <summary> カードのステータスType </summary>
        public enum eCardState
        {
            /// <summary>
            /// Stored as ints in _cardState and _cardTouchSTate.
            /// </summary>
            OFF = 0,

            ON,
        }

        /// <summary> リボン枠Type </summary>
        public enum eRibbonType
        {
            /// <summary>
            /// OFF is another name for NONE. RIBBON_NORMAL has no case in SetRibbonType, so passing
            /// it leaves the ribbon as it was.
            /// </summary>
            NONE = 0,

            UNIT_BOTTOM_S,
            CENTER_TOP_M,
            CENTER_TOP_XL,
            FAVORITE_BOTTOM_S,
            EVENT_BOTTOM_S,
            LEADER_BOTTOM_S,
            SUPPORTER_BOTTOM_S,
            RIBBON_NORMAL,
            OFF = NONE,
        }

        /// <summary> 初期icon種 </summary>
        public enum eDefaultType
        {
            /// <summary>
            /// Passed as an int to SetDefautIcon, which picks the small or medium placeholder
            /// texture.
            /// </summary>
            NONE = 0,

            DEFAULT_S,
            DEFAULT_M,
        }

        /// <summary> 星ランクアイコン種 </summary>
        public enum eStarRankIconType
        {
            /// <summary>
            /// The numeric value goes into the star-rank sprite name. SetStarRankIcon never picks
            /// NONE and starts from NORMAL.
            /// </summary>
            NONE = 0,

            NORMAL,
            NORMAL_MAX,
            SSRARE_MAX,
            SSRARE,
        }
        #endregion

        /// <summary> ステータス情報 </summary>
        private struct SortInfo
        {
            /// <summary>
            /// Per status type, holds the local position of the caption sprite and of the number
            /// label.
            /// </summary>
            private Vector3 _spritePosition;
            private Vector3 _textPosition;

            public SortInfo(Vector3 spritePosition, Vector3 textPosition) {
                _spritePosition = spritePosition;
                _textPosition = textPosition;
            }

            public Vector3 spritePosition {
                get {
                    return _spritePosition;
                }
            }

            public Vector3 textPosition {
                get {
                    return _textPosition;
                }
            }
        }

        /// <summary> コールバック処理のデリゲート宣言 </summary>
        public delegate void DelegataFunc(int index, int serialId);

        /// <summary> コールバック処理のデリゲート宣言 </summary>
        public delegate void DelegataFuncCardClickWithIndex(int index);

        /// <summary> コールバック処理のデリゲート宣言 </summary>
        public delegate void DelegateFuncCardPress(int cardId);
        
        /// <summary> コールバック処理のデリゲート宣言 </summary>
        public delegate void DelegateFuncPress(int index, int serialId);

        /// <summary> コールバック処理のデリゲート宣言 </summary>
        public delegate void DelegateFuncPressOf();

        /// <summary> コールバック処理用のメソッド </summary>
        public DelegataFunc CallbackOnClick;

        /// <summary> コールバック処理用のメソッド </summary>
        public DelegataFuncCardClickWithIndex CallbackOnClickIndex;
        
        /// <summary> コールバック処理用のメソッド </summary>
        public DelegateFuncCardPress CallbackOnCardPress;

        /// <summary> コールバック処理用のメソッド </summary>
        public DelegateFuncPress CallbackOnPress;

        /// <summary> コールバック処理用のメソッド </summary>
        public DelegateFuncPressOf CallbackPressOff;

        // プレイヤーリスト用
        [SerializeField]
        private GameObject _statusObject;                                   // カードステータス
        [SerializeField]
        private GameObject _statusText;                                     // カードステータステキスト
        /// <summary>
        /// SetCardStatus moves this object to the table's textPosition and hides it for
        /// DEARNESS_MAX.
        /// </summary>
        [SerializeField]
        private GameObject _statusLabelObject;                              // カードステータステキスト
        [SerializeField]
        private UILabel _statusLabel;                                       // カードステータスラベル
        [SerializeField]
        private GameObject _cardFrame;                                      // カード枠
        [SerializeField]
        private GameObject _ribbonSprite;                                   // リボンスプライト
        [SerializeField]
        private GameObject _circleObject;                                   // 丸スプライト
        [SerializeField]
        private GameObject _circleNumber;                                   // 丸数字
        [SerializeField]
        private GameObject _defaultIcon;                                    // 初期icon

        [SerializeField]
        private GameObject _protectIcon;                                    // 保護icon

        [SerializeField]
        private GameObject _levelMaxFrame;                                  // マックスレベル枠

        /// <summary>
        /// Its alpha is written every frame by Update while auto blink is on, and also by SetBlink
        /// and SetStarRankAlpha, so the last writer in a frame wins.
        /// </summary>
        [SerializeField]
        private UISprite _starRankIcon;                                    // 星ランクアイコン

        [SerializeField]
        private UILabel _starRankLabel;                                    // 星ランクアイコン

        [SerializeField]
        private UISprite _soloIcon;                                         // ソロアイコン

        /// <summary>
        /// Set by OnPress and cleared by a click, a drag start, a drag out or a fired long press.
        /// _timer grows only while this flag is true.
        /// </summary>
        private bool _pressFlag;                                                // 押下状態
        private bool _pushEnableFlag = true;                                   // 押下許可
        private bool _defaultFlag;                                              // 初期icon
        /// <summary>
        /// Only meaningful while _defaultFlag is true. SetDefautIcon compares against it to skip
        /// reloading the same texture.
        /// </summary>
        private int _defaultType;                                               // 初期icon種
        /// <summary>
        /// Index into _opacityList for SetBlink, from 0 to 5. It returns to 0 after the sixth step.
        /// </summary>
        private int _frameCount;                                                // 経過時間
        private float _timer;                                                   // 押下時間

        // カードステータス用テクスチャのSortingOrder
        private Dictionary<int, SortInfo> _sortInfoList = new Dictionary<int, SortInfo>()
        {
            { 0, new SortInfo(new Vector3(0, 0, 0), new Vector3(0, 0, 0)) },

            { 1, new SortInfo(new Vector3(-32.4f, 37.1f, 0), new Vector3(-23.8f, 34, 0)) },
            { 2, new SortInfo(new Vector3(-20, 36, 0), new Vector3(3.9f, 34, 0)) },
            { 3, new SortInfo(new Vector3(0, 0, 0), new Vector3(0, 0, 0)) },
            { 4, new SortInfo(new Vector3(-23.8f, 38.8f, 0), new Vector3(-3.5f, 34, 0)) },
            { 5, new SortInfo(new Vector3(-32, 37.1f, 0), new Vector3(-20.8f, 34, 0)) },
            { 6, new SortInfo(new Vector3(-31, 37.1f, 0), new Vector3(-20.8f, 34, 0)) },
            { 7, new SortInfo(new Vector3(-32.3f, 37.1f, 0), new Vector3(-20.8f, 34, 0)) },
            { 8, new SortInfo(new Vector3(-29, 37.1f, 0), new Vector3(-13.7f, 34, 0)) },
            { 9, new SortInfo(new Vector3(-28, 38.3f, 0), new Vector3(-13.2f, 34, 0)) },
            { 101, new SortInfo(new Vector3(-34.4f, 37.1f, 0), new Vector3(-20.8f, 34, 0)) },
            { 102, new SortInfo(new Vector3(-3f, 36.5f, 0), new Vector3(0, 0, 0)) },
        };

        /// <summary>
        /// The last value given to SetCardStatus, kept for SetStatusLabel. A value that is not a
        /// key in _sortInfoList makes that lookup throw KeyNotFoundException; the starting value 0
        /// maps to zero vectors.
        /// </summary>
        private int _cardStatusType = 0;

        /// <summary>
        /// Numbers from 10000 to 99999 inclusive have their label raised by this amount. For
        /// example, HP's label y of 34 becomes 35.
        /// </summary>
        private float MODIFIED_POSITION_Y = 1f;

        private int MIN_MODIFIED_VALUE = 10000;
        private int MAX_MODIFIED_VALUE = 99999;

        /// <summary>
        /// 2フレームで一枚/fps(20)
        /// 0.05f * 2f
        /// </summary>
        private float COUNT_FRAME_TIME = 0.05f;

        /// <summary>
        /// Used twice in a row: SetBlink schedules SetBlinkWait after 0.5 s, which schedules
        /// SetBlink after another 0.5 s, so there is a 1 s pause between fades.
        /// </summary>
        private float BLINK_WAIT_TIME = 0.5f;

        /// <summary>
        /// Running drag delta since the last reset. It keeps adding up even while paging is
        /// blocked.
        /// </summary>
        private Vector2 moveTotal;

        /// <summary>
        /// Horizontal distance, in either direction, that the accumulated drag must pass before a
        /// page callback fires.
        /// </summary>
        private float DRAG_MOVE = 50f;

        /// <summary>  演出エフェクト </summary>
        private FlashOperateStage _flashEffect;

        /// <summary>
        /// 初期化フラグ.
        /// </summary>
        private bool _initFlag = false;

        /// <summary>
        /// Six fade steps, the last two both 1.0. Read forward they rise 0.2 to 1.0; reversed as 1
        /// minus each value they fall 0.8 to 0.
        /// </summary>
        private static float[] _opacityList = new float[6] { 0.2f, 0.4f, 0.6f, 0.8f, 1.0f, 1.0f };

        /// <summary>
        /// 0を選択させるか.
        /// </summary>
        protected bool _zeroPermitFlag = false;

        /// <summary>
        /// デフォルトの X.
        /// </summary>
        private float _defaultPosX = 0f;

        /// <summary>
        /// デフォルトの Y.
        /// </summary>
        private float _defaultPosY = 0f;

        /// <summary>
        /// 自動点滅フラグ.
        /// </summary>
        private bool _isAutoBlink = true;

        /// <summary>
        /// 自動点滅のフレーム.
        /// </summary>
        private int _blinkFrame = 0;

        /// <summary>
        /// 自動点滅フラグ.
        /// </summary>
        public bool isAutoBlink {
            // Turning this off stops Update from overwriting the star-rank alpha, so values from
            // SetBlink or SetStarRankAlpha stay in place.
            set { _isAutoBlink = value; }
        }

        /// <summary>
        /// サーバーから渡されたカードのシリアルIDを取得.
        /// </summary>
        public int serialId
        {
            // Besides being passed to the callbacks, this decides whether a long press fires: only
            // above 0, or equal to 0 when zero is permitted.
            set { this._serialId = value; }
            get { return this._serialId; }
        }

        /// <summary>
        /// カードのインデックスを取得.
        /// </summary>
        public int cardIndex
        {
            set { this._cardIndex = value; }
            get { return this._cardIndex; }
        }

        /// <summary>
        /// カードIDを取得.
        /// </summary>
        public int cardId
        {
            set { this._cardId = value; }
            get { return this._cardId; }
        }

        /// <summary>
        /// カードステータスを渡す
        /// </summary>
        public GameObject GetStatusText()
        {
            return _statusText;
        }

        /// <summary>
        /// カードステータスを渡す
        /// </summary>
        public GameObject GetStatusLabel()
        {
            return _statusLabelObject;
        }

        // カードの状態確認用
        private int _cardState = (int)eCardState.OFF;
        /// <summary>
        /// Blocks CallbackOnClick and CallbackOnClickIndex while OFF, but CallbackOnCardPress still
        /// fires.
        /// </summary>
        private int _cardTouchSTate = (int)eCardState.ON;

        /// <summary>
        /// 消滅/出現カードのシリアルID
        /// </summary>
        private int _serialId;

        /// <summary>
        /// カードのインデックス
        /// </summary>
        private int _cardIndex;

        /// <summary>
        /// カードのID
        /// </summary>
        private int _cardId;

        /// <summary>
        /// SE再生のフラグ.
        /// </summary>
        private bool _touchSeFlag;

        /// <summary>
        /// SE再生のフラグ.
        /// </summary>
        public bool touchSeFlag {
            // When true, OnClick plays the Decide_1 sound after the callbacks.
            set { this._touchSeFlag = value; }
            get { return this._touchSeFlag; }
        }

        /// <summary>
        /// テクスチャ設定処理
        /// </summary>
        /// <param name="texture">テクスチャ</param>
        public void SetTexture(Texture2D texture)
        {
            // GetComponent is dereferenced at once, so a UITexture and a BoxCollider must be on
            // this object.
            UITexture currentTexture = GetComponent<UITexture>();
            currentTexture.mainTexture = texture;

            // A null texture only clears mainTexture; the color, the size and the collider keep
            // their earlier values.
            if (texture != null) {
                // Native size first, then the collider is sized from calcTextureSize of that size,
                // then the drawn size is set to the collider's. This order makes the tap area and
                // the image the same size.
                currentTexture.MakePixelPerfect();
                currentTexture.color = Color.white;

                BoxCollider boxCollider = GetComponent<BoxCollider>();
                boxCollider.size = ResourcesManager.calcTextureSize(currentTexture.localSize);

                currentTexture.SetDimensions((int)boxCollider.size.x, (int)boxCollider.size.y);
            }
        }

        /// <summary>
        /// テクスチャの優先度を設定する
        /// </summary>
        public void SetTextureDepth(int depth) {
            UITexture currentTexture = GetComponent<UITexture>();
            currentTexture.depth = depth;
        }

        /// <summary>
        /// カードデータによるセットアップ.
        /// </summary>
        /// <param name="cardData">カードデータ</param>
        public virtual void SetCardData(WorkCardData.CardData cardData, string spritePath)
        {
            // spritePath is a format string whose {0} is filled with the card id. The rest follows
            // the same resize sequence as SetTexture, without the null guard.
            string strPath = string.Format(spritePath, cardData.GetCardId());
            UITexture texture = GetComponent<UITexture>();
            texture.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(strPath, true);
            texture.MakePixelPerfect();
            texture.color = Color.white;

            BoxCollider boxCollider = GetComponent<BoxCollider>();
            boxCollider.size = ResourcesManager.calcTextureSize(texture.localSize);

            texture.SetDimensions((int)boxCollider.size.x, (int)boxCollider.size.y);
        }

        /// <summary>
        /// カードデータによるセットアップ.
        /// </summary>
        /// <param name="cardData">カードデータ</param>
        public virtual void SetMasterCardData(MasterCardData.CardData cardData, string spritePath)
        {
            // Same as SetCardData, but the id comes from the master record's id field.
            string strPath = string.Format(spritePath, cardData.id);
            UITexture texture = GetComponent<UITexture>();
            texture.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(strPath, true);
            texture.MakePixelPerfect();
            texture.color = Color.white;

            BoxCollider boxCollider = GetComponent<BoxCollider>();
            boxCollider.size = ResourcesManager.calcTextureSize(texture.localSize);

            texture.SetDimensions((int)boxCollider.size.x, (int)boxCollider.size.y);
        }

        /// <summary>
        /// すべてのSpriteを表示/非表示にする
        /// </summary>
        /// <param name="activeFlag">表示/非表示Flag</param>
        public void SetActiveAll(bool activeFlag)
        {
            // _levelMaxFrame, _statusLabelObject, _circleNumber and _starRankLabel are not
            // switched here.
            _statusObject.SetActive(activeFlag);
            _cardFrame.SetActive(activeFlag);
            _ribbonSprite.SetActive(activeFlag);
            _circleObject.SetActive(activeFlag);
            _defaultIcon.SetActive(activeFlag);
            _protectIcon.SetActive(activeFlag);

            _starRankIcon.gameObject.SetActive(activeFlag);
            _soloIcon.gameObject.SetActive(activeFlag);
		}

        /// <summary>
        /// リボンタイプによリボンを着ける
        /// </summary>
        /// <param name="ribbonType"></param>
        public void SetRibbonType(int ribbonType)
        {
            UISprite sprite = _ribbonSprite.GetComponent<UISprite>();
            // The current position is read first so that each case changes only x and y and z is
            // kept.
            Vector3 position = _ribbonSprite.transform.localPosition;

            switch (ribbonType)
            {
                // NONE hides the ribbon, but the position write and ResizeUISprite below still run
                // on the old sprite.
                case (int)eRibbonType.NONE:
                    _ribbonSprite.SetActive(false);
                    break;

                case (int)eRibbonType.UNIT_BOTTOM_S:
                    _ribbonSprite.SetActive(true);
                    sprite.spriteName = RIBBON_UNIT_S;
                    position.x = RICCON_POS_S.x;
                    position.y = RICCON_POS_S.y;
                    break;

                case (int)eRibbonType.CENTER_TOP_M:
                    _ribbonSprite.SetActive(true);
                    sprite.spriteName = RIBBON_CENTER_M;
                    position.x = RICCON_POS_M.x;
                    position.y = RICCON_POS_M.y;
                    break;

                case (int)eRibbonType.CENTER_TOP_XL:
                    _ribbonSprite.SetActive(true);
                    sprite.spriteName = RIBBON_CENTER_XL;
                    position.x = RICCON_POS_XL.x;
                    position.y = RICCON_POS_XL.y;
                    break;

                case (int)eRibbonType.FAVORITE_BOTTOM_S:
                    _ribbonSprite.SetActive(true);
                    sprite.spriteName = RIBBON_FAVORITE_S;
                    position.x = RICCON_POS_S.x;
                    position.y = RICCON_POS_S.y;
                    break;

                case (int)eRibbonType.EVENT_BOTTOM_S:
                    _ribbonSprite.SetActive(true);
                    sprite.spriteName = RIBBON_EVENT_S;
                    position.x = RICCON_POS_S.x;
                    position.y = RICCON_POS_S.y;
                    break;

                case (int)eRibbonType.LEADER_BOTTOM_S:
                    _ribbonSprite.SetActive(true);
                    sprite.spriteName = RIBBON_LEADER_S;
                    position.x = RICCON_POS_S.x;
                    position.y = RICCON_POS_S.y;
                    break;

                case (int)eRibbonType.SUPPORTER_BOTTOM_S:
                    _ribbonSprite.SetActive(true);
                    sprite.spriteName = RIBBON_SUPPORTER_S;
                    position.x = RICCON_POS_S.x;
                    position.y = RICCON_POS_S.y;
                    break;

                // RIBBON_NORMAL and unknown values leave the active state, the sprite name and the
                // position unchanged.
                default:
                    break;
            }

            _ribbonSprite.transform.localPosition = position;
            ResourcesManager.ResizeUISprite(sprite);
        }

        /// <summary>
        /// カードのアクティブ状態を取得する.
        /// </summary>
        public bool GetRibbonActiveSelf()
        {
            return _ribbonSprite.activeSelf;
        }

        /// <summary>
        /// カード枠を着ける
        /// </summary>
        public void SetCardFrame(int cardFrameSize)
        {
            // NONE or an unknown size keeps the current sprite name, but the frame is still
            // resized and shown.
            UISprite sprite = _cardFrame.GetComponent<UISprite>();
            switch (cardFrameSize)
            {
                case (int)eCardFrameSize.SIZE_XS:
                    sprite.spriteName = CARD_FRAME_XS_NORMAL;
                    break;
                case (int)eCardFrameSize.SIZE_S:
                    sprite.spriteName = "frame_card_s";
                    break;

                case (int)eCardFrameSize.SIZE_M:
                    sprite.spriteName = "frame_card_m";
                    break;

                case (int)eCardFrameSize.SIZE_L:
                    sprite.spriteName = "frame_card_l";
                    break;

                default:
                    break;
            }

            // MakePixelPerfect sets the sprite's native size, which calcTextureSize then converts
            // for the current texture scale.
            sprite.MakePixelPerfect();
            int width = ResourcesManager.calcTextureSize(sprite.width);
            int height = ResourcesManager.calcTextureSize(sprite.height);

            sprite.SetDimensions(width, height);

            _cardFrame.SetActive(true);
        }

        /// <summary>
        /// カードステータスを付ける
        /// </summary>
        public void SetCardStatus(int cardTextType)
        {
            // Values with no case, such as NEED (3), leave everything visible as it was, but they
            // are still stored in _cardStatusType below.
            switch (cardTextType)
            {
                case (int)eCardText.NONE:
                    _statusObject.SetActive(false);
                    break;

                case (int)eCardText.LV:
                case (int)eCardText.DEARNESS:
                case (int)eCardText.EXP:
                case (int)eCardText.HP:
                case (int)eCardText.VOCAL:
                case (int)eCardText.DANCE:
                case (int)eCardText.VISUAL:
                case (int)eCardText.TOTAL:
                case (int)eCardText.LV_MAX:
                case (int)eCardText.DEARNESS_MAX:
                    UISprite statusText = _statusText.GetComponent<UISprite>();
                    // LV_MAX reuses the LV caption ("text_card_001") and adds the level-max frame.
                    // Every other type shows its own caption and hides that frame.
                    if (cardTextType == (int)eCardText.LV_MAX)
                    {
                        statusText.spriteName = string.Format(_textCardPath, (int)eCardText.LV);
                        _levelMaxFrame.SetActive(true);
                    }
                    else
                    {
                        statusText.spriteName = string.Format(_textCardPath, cardTextType);
                        _levelMaxFrame.SetActive(false);
                    }

                    // Both positions come from the table for this type, so each caption and number
                    // lands at its own layout spot.
                    statusText.transform.localPosition = _sortInfoList[cardTextType].spritePosition;
                    ResourcesManager.ResizeUISprite(statusText);

                    _statusObject.SetActive(true);
                    // DEARNESS_MAX shows only its caption; its table entry's textPosition is zero.
                    if (cardTextType == (int)eCardText.DEARNESS_MAX)
                    {
                        _statusLabelObject.SetActive(false);
                    }
                    else
                    {
                        _statusLabelObject.SetActive(true);
                    }
                    _statusLabelObject.transform.localPosition = _sortInfoList[cardTextType].textPosition;
                    break;
            }
            _cardStatusType = cardTextType;
        }

        /// <summary>
        /// カードステータスラベルを渡す
        /// </summary>
        public void SetStatusLabel(int status)
        {
            // Positions come from _cardStatusType, so SetCardStatus must have been called first
            // with a key that exists in the table.
            _statusLabel.text = status.ToString();
            NGUISurpport.SetTextFormat(_statusLabel, TextDefine.eFontSize.Size_18, TextDefine.eFontColor.White, TextDefine.eTextType.Card_Icon);
            if (MIN_MODIFIED_VALUE <= status && MAX_MODIFIED_VALUE >= status)
            {
                Vector3 position = _statusLabelObject.transform.localPosition;
                // The base position comes from the table, not from the current position, so
                // calling this again does not add the offset twice.
                position = _sortInfoList[_cardStatusType].textPosition;
                position.y = position.y + MODIFIED_POSITION_Y;
                _statusLabelObject.transform.localPosition = position;
            }
            else
            {
                // Values outside 10000 to 99999, including negatives and 100000 and up, use the
                // plain table position.
                _statusLabelObject.transform.localPosition = _sortInfoList[_cardStatusType].textPosition;
            }
        }

        /// <summary>
        /// 丸スプライトの設定
        /// </summary>
        public void SetCircleCardNum(int num)
        {
            // The frame sprite is swapped to the selected XS name only while the frame object is
            // active.
            _circleObject.SetActive(true);
            UILabel numLabel = _circleNumber.GetComponent<UILabel>();
            numLabel.text = num.ToString();

            if (_cardFrame.activeSelf)
            {
                UISprite cardFrame = _cardFrame.GetComponent<UISprite>();
                cardFrame.spriteName = CARD_FRAME_XS_SELECTED;
            }
        }

        /// <summary>
        /// 選択状態の管理
        /// </summary>
        public void SetPushEnable(bool enabled)
        {
            // Disabling the collider as well as the flag stops the tap area, while the flag also
            // blocks OnClick and the long press in Update.
            _pushEnableFlag = enabled;
            gameObject.GetComponent<BoxCollider>().enabled = enabled;
        }

        /// <summary>
        /// ６条件を維持しつつ新０を入れた場合
        /// ラブカで使用. 
        /// </summary>
        public void SetPushEnableZeroPermit(bool enabled)
        {
            // Also allows a long press on serialId 0. SetPushEnable does not reset
            // _zeroPermitFlag, so the permission stays until this is called with false.
            _pushEnableFlag = enabled;
            _zeroPermitFlag = enabled;
            gameObject.GetComponent<BoxCollider>().enabled = enabled;
        }

        /// <summary>
        /// 丸スプライトの非表示
        /// </summary>
        public void SetCircleClear()
        {
            // Restores the normal XS frame sprite only if the frame is active.
            _circleObject.SetActive(false);
            if (_cardFrame.activeSelf)
            {
                UISprite cardFrame = _cardFrame.GetComponent<UISprite>();
                cardFrame.spriteName = CARD_FRAME_XS_NORMAL;
            }
        }

        /// <summary>
        /// 初期iconの設定
        /// </summary>
        public void SetDefaultFlag(bool defaultFlag)
        {
            // Toggles only the object and not _defaultFlag, so SetDefautIcon can still skip a
            // reload afterwards.
            _defaultIcon.SetActive(defaultFlag);
        }

        /// <summary>
        /// 保護iconの設定
        /// </summary>
        public void SetProtectFlag(bool protectFlag)
        {
            _protectIcon.SetActive(protectFlag);
		}

        /// <summary>
        /// 初期iconをセットする
        /// </summary>
        public void SetDefautIcon(int defalutType)
        {
            // 大きさの切り替え判定
            if (_defaultFlag && defalutType == _defaultType)
            {
                // The same type is already loaded and shown, so nothing is reloaded.
                return;
            }
            else
            {

                UITexture defaultIconTexture = _defaultIcon.GetComponent<UITexture>();
                Texture2D texture = null;

                UITexture uiTexture = GetComponent<UITexture>();

                switch (defalutType)
                {
                    // NONE hides the placeholder but leaves this object's own texture and
                    // _defaultType as they were.
                    case (int)eDefaultType.NONE:
                        _defaultIcon.SetActive(false);
                        _defaultFlag = false;
                        break;

                    case (int)eDefaultType.DEFAULT_S:
                        _defaultIcon.SetActive(true);
                        // The texture is shared by the child icon and this object's own UITexture.
                        // The "as" cast gives null if the loaded asset is not a Texture2D.
                        texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Card/Default/icon_card_default_s") as Texture2D;

                        defaultIconTexture.mainTexture = texture;
                        defaultIconTexture.MakePixelPerfect();
                        // Applied after MakePixelPerfect, so the scale multiplies the native size.
                        SetScaleRatio(defaultIconTexture);

                        _defaultType = (int)eDefaultType.DEFAULT_S;
                        uiTexture.mainTexture = texture;
                        uiTexture.MakePixelPerfect();

                        _defaultFlag = true;
                        break;

                    case (int)eDefaultType.DEFAULT_M:
                        _defaultIcon.SetActive(true);
                        texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject("Card/Default/icon_card_default_m") as Texture2D;

                        defaultIconTexture.mainTexture = texture;
                        defaultIconTexture.MakePixelPerfect();
                        SetScaleRatio(defaultIconTexture);

                        _defaultType = (int)eDefaultType.DEFAULT_M;
                        uiTexture.mainTexture = texture;
                        uiTexture.MakePixelPerfect();

                        _defaultFlag = true;
                        break;
                    default:
                        _defaultIcon.SetActive(false);
                        _defaultFlag = false;
                        break;
                }
            }
        }

        /// <summary>
        /// テクスチャからスケーリング比を算出する.
        /// </summary>
        /// <param name="texture">テクスチャ</param>
        private void SetScaleRatio(UITexture texture)
        {
            // Only x and y take the ratio and z stays 1; for example, a ratio of 0.5 gives (0.5,
            // 0.5, 1).
            float scale = ResourcesManager.TextureScaleRatio;
            Vector3 scaleV3 = Vector3.one;

            scaleV3.x = scale;
            scaleV3.y = scale;

            texture.transform.localScale = scaleV3;
        }

        /// <summary>
        /// クリック時に呼ばれる
        /// </summary>
        private void OnClick()
        {
            // While pushing is disabled, no callback, reset or sound happens.
            if (!_pushEnableFlag)
            {
                return;
            }

            // Clearing the press state here stops Update from also firing a long press for the
            // same touch.
            _pressFlag = false;
            _timer = 0.0f;

            // Fires whatever the touch state is; only the two callbacks below check
            // _cardTouchSTate.
            if (CallbackOnCardPress != null) {
                CallbackOnCardPress(cardId);
            }
            if (CallbackOnClick != null && _cardTouchSTate == (int)eCardState.ON) {
                CallbackOnClick(cardIndex, serialId);
            }

            if (CallbackOnClickIndex != null && _cardTouchSTate == (int)eCardState.ON)
            {
                CallbackOnClickIndex(cardIndex);
            }

            if (touchSeFlag)
            {
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
            }
        }

        /// <summary>
        /// タップが始まるなら指をはなすまでTrue
        /// </summary>
        virtual protected void OnPress(bool flag)
        {
            // Both press and release restart the timer, so a long press counts only from the
            // latest press.
            _pressFlag = flag;

            if (!flag && CallbackPressOff != null) {
                CallbackPressOff();
            }
            _timer = 0;
        }

        /// <summary>
        /// プレスフラグがあるならタイマーを更新
        /// </summary>
        void Update()
        {
            // A long press fires once the hold reaches 0.3 s of summed frame time, about 18 frames
            // at 60 fps.
            if (_pressFlag && _pushEnableFlag)
            {
                _timer += Time.deltaTime;

                if (_timer >= 0.3f)
                {
                    if (CallbackOnPress != null)
                    {
                        // Negative serial ids never trigger it. Zero triggers only with
                        // _zeroPermitFlag set.
                        if (serialId > 0 || (_zeroPermitFlag && serialId == 0))
                        {
                            CallbackOnPress(cardIndex, serialId);
                        }
                    }
                    // Resetting here makes it fire once per hold. The flag below then blocks drag
                    // paging until SetPopupPressFlagOff.
                    _pressFlag = false;
                    _timer = 0.0f;

                    // マスターデッキ選択画面対応
                    _onPressPopupFlag = true;
                }
            }
            // 自動点滅
            if (_isAutoBlink) {
                // The cycle is 60 frames. Alpha is 0.5 + 0.5·cos(2π·frame/60): frame 0 gives 1, 15
                // gives 0.5, 30 gives 0, and 45 gives 0.5. Because it counts frames, the period
                // depends on frame rate.
                _blinkFrame++;
                if (_blinkFrame >= 60) {
                    _blinkFrame = 0;
                }
                float en = (float)_blinkFrame / 60f;
                float al = 0.5f + 0.5f * Mathf.Cos(en * 2f * Mathf.PI);
                _starRankIcon.alpha = al;
            }

        }

        /// <summary>
        /// Update overwrites this value on the next frame unless auto blink is off.
        /// </summary>
        public void SetStarRankAlpha(float fAlpha) {
            _starRankIcon.alpha = fAlpha;
        }

        /// <summary>
        /// ドラッグはじめ
        /// </summary>
        void OnDragStart()
        {
            // Starting a drag cancels any pending long press and zeroes the accumulated movement.
            _pressFlag = false;
            _timer = 0.0f;
            moveTotal = Vector2.zero;

        }

        /// <summary>
        /// ドラッグの移動ベクトル
        /// </summary>
        void OnDrag(Vector2 delta)
        {
            // moveTotal is reset in OnDragStart and whenever the next or previous callback fires,
            // so each further ±50 of movement is needed before firing again. A left swipe
            // (negative x) means next, and a right swipe means previous.
            moveTotal = moveTotal + delta;
            // Paging needs SetDrag to have been called and no long press since the last
            // SetPopupPressFlagOff.
            if (_dragMoveFlag && !_onPressPopupFlag)
            {

                if (moveTotal.x < -DRAG_MOVE)
                {
                    if (CardIconDragNext != null)
                    {
                        CardIconDragNext();
                    }
                    moveTotal = Vector2.zero;
                }
                else if (moveTotal.x > DRAG_MOVE)
                {
                    if (CardIconDragPrev != null)
                    {
                        CardIconDragPrev();
                    }
                    moveTotal = Vector2.zero;
                }
            }
        }

        /// <summary>
        /// ドラッグから離れたときに呼ばれる
        /// </summary>
        void OnDragOut()
        {
            // Leaving the icon mid-drag also cancels a pending long press.
            _pressFlag = false;
            _timer = 0.0f;

        }

        /// <summary>
        /// カードの選択状態を返す.
        /// </summary>
        /// <returns></returns>
        public int CardState()
        {
            return _cardState;
        }

        /// <summary>
        /// アイコンリストを抜ける時に呼ばれる
        /// </summary>
        public void ResetCardState()
        {
            _cardState = (int)eCardState.OFF;
        }

        /// <summary>
        /// タッチを受けつける.
        /// </summary>
        public void SetTouchStateOn()
        {
            // Turns back on the index-based click callbacks that SetTouchStateOff blocked.
            _cardTouchSTate = (int)eCardState.ON;
        }

        /// <summary>
        /// エフェクト処理開始時点からタッチを受けつけない.
        /// </summary>
        public void SetTouchStateOff()
        {
            _cardTouchSTate = (int)eCardState.OFF;
        }

        /// <summary>
        /// カードアイコンをグレーにする
        /// </summary>
        public virtual void SetCardIconGray()
        {
            // SetTexture, SetCardData and SetMasterCardData set the color back to white.
            UITexture currentTexture = GetComponent<UITexture>();
            currentTexture.color = Color.gray;
        }

        /// <summary>
        /// エフェクトを作成する
        /// </summary>
        public void CreateFlashEffect()
        {
            // 既に作成済み
            if (null != _flashEffect) {
                // Only one effect is created per icon; later calls keep the existing one.
                return;
            }

            // カードアイコンのほうにつける
            _flashEffect = FlashOperateStageManager.LoadPrefab(this.gameObject, "Anime/Gacha/pf_fl_gch_gachaResultIcon_00", "IconAnimation");
        }

        /// <summary>
        /// エフェクトを削除する
        /// </summary>
        public void DeleteFlashEffect()
        {
            // Destroy does not clear _flashEffect, and GetFlashEffect still returns that
            // reference.
            if (null != _flashEffect)
            {
                GameObject.Destroy(_flashEffect);
            }
        }
        
        /// <summary>
        /// エフェクトを取得する
        /// </summary>
        public FlashOperateStage GetFlashEffect()
        {
            return _flashEffect;
        }

        /// <summary>
        /// Unique
        /// </summary>
        public void SetStarRank(
            WorkCardData.CardData cardData,
            eCardFrameSize cardSize = eCardFrameSize.SIZE_XS
        ) {
            // A step of 0 hides the badge. Otherwise rarity, step and max star rank come from the
            // work card data.
            if (cardData.step == 0) {
                _starRankIcon.gameObject.SetActive(false);
            }
            else
            {
                _starRankIcon.gameObject.SetActive(true);

                SetStarRankIcon( (int)cardData.GetRarity(), (int)cardData.step, (int)cardData.GetMaxStarRank(), cardSize );
            }
        }

        /// <summary>
        /// Changes only y and the depths. SetStarRankIcon later replaces the whole localPosition,
        /// so call this after SetStarRank for the guest offset to hold.
        /// </summary>
        public void SetPositionStarRank() {
            Vector3 position = _starRankIcon.gameObject.transform.localPosition;
            position.y = POS_Y_STAR_RANK_GUEST_FRAME;
            _starRankIcon.gameObject.transform.localPosition = position;

            _starRankIcon.depth = DEPTH_STAR_RANK_GUEST_FRAME;
            _starRankLabel.depth = DEPTH_STAR_RANK_GUEST_FRAME + 1;
        }
        public void SetStarRank(
            int step,
            eCardFrameSize cardSize = eCardFrameSize.SIZE_XS
        ) {
            // Uses the cardId property, which must already be set. The rarity and lesson-type
            // dictionary lookups throw if their keys are missing.
            MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            MasterCardData.CardData card_M = masterDataManager.masterCardData.GetData(cardId);
            MasterCardRarity.CardRarity rarity_M = masterDataManager.masterCardRarity.dictionary[(int)card_M.rarity];
            MasterStarLessonType.StarLessonType type = masterDataManager.masterStarLessonType.dictionary[(int)card_M.starLessonType];

            // 特訓の最低値分を加算する
            step += (int)type.minRank;

            // This check happens after minRank is added. For example, step 0 with minRank 1 shows
            // "1", and the badge hides only when both are 0.
            if (step == 0)
            {
                _starRankIcon.gameObject.SetActive(false);
            }
            else
            {
                _starRankIcon.gameObject.SetActive(true);

                SetStarRankIcon((int)rarity_M.rarity, step, (int)type.maxRank, cardSize);
            }
        }

        public void HideStarRankIcon()
        {
            _starRankIcon.gameObject.SetActive(false);
        }

        public void ActiveStarRankIcon()
        {
            _starRankIcon.gameObject.SetActive(true);
        }

        private void SetStarRankIcon(
            int rarity,
            int step,
            int maxStarRank,
            eCardFrameSize cardSize
        ) {
            // The label always shows the step number passed in, even when it is above maxStarRank.
            _starRankLabel.text = step.ToString();

            // Rarities not listed stay NORMAL. For example, N with step 5 and max 5 gives
            // NORMAL_MAX (2), while UR with step 3 and max 5 gives SSRARE (4).
            int iconType = (int)eStarRankIconType.NORMAL;
            switch(rarity)
            {
            case (int)MasterDataDefineLabel.CardRarityType.N:
            case (int)MasterDataDefineLabel.CardRarityType.R:
            case (int)MasterDataDefineLabel.CardRarityType.SR:
            case (int)MasterDataDefineLabel.CardRarityType.SR2:
            case (int)MasterDataDefineLabel.CardRarityType.SR3:
            case (int)MasterDataDefineLabel.CardRarityType.SR4:
                if (step >= maxStarRank)
                {
                    iconType = (int)eStarRankIconType.NORMAL_MAX;
                }
                break;
            case (int)MasterDataDefineLabel.CardRarityType.UR:
            case (int)MasterDataDefineLabel.CardRarityType.BR:
                if (step >= maxStarRank)
                {
                    iconType = (int)eStarRankIconType.SSRARE_MAX;
                }
                else
                {
                    iconType = (int)eStarRankIconType.SSRARE;
                }
                break;
            }

            // NONE matches no case, so the sprite name and position stay as before, while scale
            // and label still update below.
            switch (cardSize) {
                case eCardFrameSize.SIZE_XS:
                    _starRankIcon.spriteName = string.Format(PATH_STAR_RANK_ICON_SMALL, iconType);
                    _starRankIcon.transform.localPosition = POS_STAR_RANK_ICON_CARD_SIZE_XS;
                break;

                case eCardFrameSize.SIZE_S:
                    _starRankIcon.spriteName = string.Format(PATH_STAR_RANK_ICON_BIG, iconType);
                    _starRankIcon.transform.localPosition = POS_STAR_RANK_ICON_CARD_SIZE_S;
                break;

                case eCardFrameSize.SIZE_M:
                    _starRankIcon.spriteName = string.Format(PATH_STAR_RANK_ICON_BIG, iconType);
                    _starRankIcon.transform.localPosition = POS_STAR_RANK_ICON_CARD_SIZE_M;
                break;

                case eCardFrameSize.SIZE_L:
                    _starRankIcon.spriteName = string.Format(PATH_STAR_RANK_ICON_BIG, iconType);
                    _starRankIcon.transform.localPosition = POS_STAR_RANK_ICON_CARD_SIZE_L;
                break;
            }

            _starRankIcon.MakePixelPerfect();

            // The icon is scaled by the ratio and the label by its inverse; a ratio of 0.5 gives
            // the icon (0.5, 0.5, 1) and the label (2, 2, 1).
            float scale = ResourcesManager.TextureScaleRatio;

            Vector3 scaleV3 = Vector3.one;
            scaleV3.x *= scale;
            scaleV3.y *= scale;
            _starRankIcon.transform.localScale = scaleV3;

            Vector3 scaleV3_2 = Vector3.one;
            scaleV3_2.x = 1.0f / scale;
            scaleV3_2.y = 1.0f / scale;
            _starRankLabel.transform.localScale = scaleV3_2;

            // [CLB-8] 画質設定を変更できるように 結局フォントの位置がおかしくなるので補正する
            Vector3 localPos = _starRankLabel.transform.localPosition;
            // The first call saves the label's starting position so that later calls at other
            // quality levels can put it back.
            if ( !_initFlag ) {
                _initFlag = true;
                _defaultPosX = localPos.x;
                _defaultPosY = localPos.y;
            }
            // The quality level is read on each call, so changing it takes effect the next time a
            // star rank is set.
            QualityManager.AssetQualityLevel level = QualityManager.GetAssetQualityLevel();
            if ( level != QualityManager.AssetQualityLevel.Level_1 ) {     // 元の位置に戻す
                localPos.x = _defaultPosX;
                localPos.y = _defaultPosY;
            } else if ( cardSize == CardIcon.eCardFrameSize.SIZE_XS ) {		// 小さい時は特別にこの値
                localPos.x = LOW_SMALL_POS_X;
                localPos.y = LOW_SMALL_POS_Y;
            } else {		// 通常の低画質設定
                localPos.x = LOW_BIG_POS_X;
                localPos.y = LOW_BIG_POS_Y;
            }

            _starRankLabel.transform.localPosition = localPos;
        }

        /// <summary>
        /// ソロアイコンをセットする
        /// </summary>
        /// <param name="soloValue">0以下:非表示, 1以上:ソロアイコン表示</param>
        public void SetSoloIcon(int soloValue) {
            // Any value of 0 or less hides the icon.
            if (soloValue > 0) {
                _soloIcon.gameObject.SetActive(true);
            } else {
                _soloIcon.gameObject.SetActive(false);
            }
        }

        public void StartBlink() {
        }

        /// <summary>
        /// Reschedules itself every 0.05 s through six opacity steps (0.3 s), then flips the
        /// direction and waits 1 s in total through SetBlinkWait before fading the other way. The
        /// loop keeps going by itself.
        /// </summary>
        public void SetBlink() {
            if (_frameCount < 6) {
                UIWidget image = _starRankIcon.gameObject.GetComponent<UIWidget>();
                Color color = image.color;
                float inModifiedOpacity = 0;
                if (_reverseFlag) {
                    // When reversed, the alpha falls 0.8, 0.6, 0.4, 0.2, 0, 0; otherwise it rises
                    // 0.2 to 1.0 and holds.
                    inModifiedOpacity = 1f - _opacityList[_frameCount];
                } else {
                    inModifiedOpacity = _opacityList[_frameCount];
                }
                color.a = inModifiedOpacity;
                image.color = color;
                _frameCount++;
                Invoke("SetBlink", COUNT_FRAME_TIME);
            } else {
                _frameCount = 0;
                if (_reverseFlag) {
                    _reverseFlag = false;
                } else {
                    _reverseFlag = true;
                }
                Invoke("SetBlinkWait", BLINK_WAIT_TIME);
            }
        }

        /// <summary>
        /// Adds a second 0.5 s delay before SetBlink resumes.
        /// </summary>
        public void SetBlinkWait() {
            Invoke("SetBlink", BLINK_WAIT_TIME);
        }

        /// <summary>
        /// Fade direction for SetBlink, flipped after every six steps.
        /// </summary>
        private bool _reverseFlag = false;

        /// <summary>
        /// Nothing in this class sets the flag back to false.
        /// </summary>
        public void SetDrag() {
            _dragMoveFlag = true;
        }

        public delegate void CardIconDragNextFunc();
        public delegate void CardIconDragPrevFunc();

        /// <summary>
        /// Called from OnDrag: next on a leftward pass of 50, previous on a rightward one.
        /// </summary>
        public CardIconDragNextFunc CardIconDragNext;
        public CardIconDragPrevFunc CardIconDragPrev;

        /// <summary>
        /// Re-enables drag paging after a long press has blocked it.
        /// </summary>
        public void SetPopupPressFlagOff() {
            _onPressPopupFlag = false;
        }

        private bool _dragMoveFlag = false;

        /// <summary>
        /// Set when a long press fires and cleared only by SetPopupPressFlagOff.
        /// </summary>
        private bool _onPressPopupFlag = false;

        /// <summary> ステータスを出さない (eCardText.NONE) </summary>
        public const int NON_ACTIVE = (int)eCardText.NONE;

        /// <summary>
        /// カードフレーム (eCardFrameSize)
        /// </summary>
        public static class CardFrame
        {
            /// <summary>
            /// These nested names are int constants of eCardFrameSize for passing to SetCardFrame:
            /// Normal is SIZE_S (2) and Evolution is SIZE_L (4).
            /// </summary>
            public const int Normal = (int)eCardFrameSize.SIZE_S;	// values not shown by the code
            public const int Evolution = (int)eCardFrameSize.SIZE_L;
        }

        /// <summary>
        /// カードステータス (eCardText)
        /// </summary>
        public static class CardStatus
        {
            /// <summary>
            /// Equals LV_MAX (101), which SetCardStatus shows with the LV caption and the level-max
            /// frame.
            /// </summary>
            public const int Evolve_Full = (int)eCardText.LV_MAX;
        }

        /// <summary>
        /// カードステータス (eCardText)
        /// </summary>
        public static class WorkStatus
        {
            /// <summary>
            /// normal is LV (1) and max is LV_MAX (101), both for SetCardStatus.
            /// </summary>
            public const int normal = (int)eCardText.LV;
            public const int max = (int)eCardText.LV_MAX;
        }

        /// <summary>
        /// カードフレーム (eCardFrameSize)
        /// </summary>
        public enum eCARD_FLAME_KIND
        {
            /// <summary>
            /// Coomon equals SIZE_S (2).
            /// </summary>
            Coomon = (int)eCardFrameSize.SIZE_S,
        }

        /// <summary>
        /// カードフレーム (eCardFrameSize)
        /// </summary>
        public enum eCardFrame
        {
            /// <summary>
            /// Normal is SIZE_S (2) and Size_74x73 is SIZE_XS (1), which uses the XS frame and the
            /// small star-rank sprite.
            /// </summary>
            Normal = (int)eCardFrameSize.SIZE_S,
            Size_74x73 = (int)eCardFrameSize.SIZE_XS,
        }

        /// <summary>
        /// カードフレーム (eCardFrameSize)
        /// </summary>
        public enum eCardFrameType
        {
            NORMAL = (int)eCardFrameSize.SIZE_S,
        }

        /// <summary>
        /// カードステータス (eCardText)
        /// </summary>
        public static class eCardStatus
        {
            /// <summary>
            /// All of these map to LV (1) or LV_MAX (101) for SetCardStatus.
            /// </summary>
            public const int NORMAL = (int)eCardText.LV;
            public const int NormalLevel = (int)eCardText.LV;
            public const int LimitLevel = (int)eCardText.LV_MAX;
        }

        /// <summary>
        /// カードステータス (eCardText)
        /// </summary>
        public static class eCardStatusType
        {
            /// <summary>
            /// OFF is NONE (0), which makes SetCardStatus hide the status object.
            /// </summary>
            public const int OFF = (int)eCardText.NONE;
        }

        /// <summary>
        /// リボン (eRibbonType)
        /// </summary>
        public static class ribbonType
        {
            /// <summary>
            /// Ints for SetRibbonType. ASSEMBLE is UNIT_BOTTOM_S (1), and every entry except NONE
            /// uses the small bottom ribbon position.
            /// </summary>
            public const int NONE = (int)eRibbonType.NONE;
            public const int ASSEMBLE = (int)eRibbonType.UNIT_BOTTOM_S;
            public const int FAVORITE = (int)eRibbonType.FAVORITE_BOTTOM_S;
            public const int EVENT = (int)eRibbonType.EVENT_BOTTOM_S;
            public const int TEAM_LEADER = (int)eRibbonType.LEADER_BOTTOM_S;
            public const int SUPPORT = (int)eRibbonType.SUPPORTER_BOTTOM_S;
        }
    }
}
