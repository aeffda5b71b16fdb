/*
 * Plays the potential-release animation for one member. It shows an icon for each stat (vocal,
 * dance, visual, life) whose potential differs between the before and after data in TempData.
 * Start queues the character bundle, the animation bundle and the sound sheet; StartViewProcess
 * then runs Init, which binds motions, the character plane and the text slots, and then Play,
 * which starts the "in" motion on the base motion. Progress is a small state machine in
 * _animStatus: end-label callbacks move it from In to IconBefore to IconAfter. The skip button
 * either jumps straight to the after step or, once there, leaves for the member potential view.
 * The number of changed stats picks one of four icon layouts, and each slot of that layout takes
 * the next changed stat in stat order.
 */
using UnityEngine;
using MELVEFEN.Main;

namespace Stage
{
    // <sumary>
    // ポテンシャルアニメクラス
    // </summary>
    public class PotentialAnime : ViewBase
    {
        //------------------------------------------------------
        // 定数宣言
        //------------------------------------------------------
        private const string MOTION_IN = "in";
        /// <summary>
        /// Suffix added to a motion label to name its end label; CallbackAnim is hooked on the
        /// "_end" label of each base motion it plays, which is how the state advances.
        /// </summary>
        private const string END = "_end";
        /// <summary>
        /// Base-motion labels indexed by _iconNumType, so index 0 is the one-icon layout and index
        /// 3 the four-icon layout; the _after and _after_max arrays use the same indexing and
        /// PlayAfterAnime picks between them with _isMax.
        /// </summary>
        private readonly string[] MOTION_ICON_BEFORE = { "icon01_before", "icon02_before", "icon03_before", "icon04_before" };
        private readonly string[] MOTION_ICON_AFTER = { "icon01_after", "icon02_after", "icon03_after", "icon04_after" };
        private readonly string[] MOTION_ICON_AFTER_MAX = { "icon01_after_max", "icon02_after_max", "icon03_after_max", "icon04_after_max" };
        /// <summary>
        /// Per-icon motion labels indexed by stat in eTextType order, not by layout;
        /// SetIconMotionAndText plays one of these on each icon slot.
        /// </summary>
        private readonly string[] MOTION_ICON_ICON_BEFORE = { "vocalIcon_before", "danceIcon_before", "visualIcon_before", "lifeIcon_before" };
        private readonly string[] MOTION_ICON_ICON_AFTER = { "vocalIcon_after", "danceIcon_after", "visualIcon_after", "lifeIcon_after" };
        /// <summary>
        /// A _max icon label is chosen per icon when that stat's after value is 10 or more,
        /// separately from the layout-wide _isMax flag.
        /// </summary>
        private readonly string[] MOTION_ICON_ICON_AFTER_MAX = { "vocalIcon_after_max", "danceIcon_after_max", "visualIcon_after_max", "lifeIcon_after_max" };

        /// <summary>
        /// {0:000} pads the character id to three digits and {1:00} pads the pose to two, so id 7
        /// with pose 1 gives Chara/007/normal/chara_007_01_base; the same two values name the
        /// bundle queued in Start.
        /// </summary>
        private const string BASE_CHARA_PATH = "Chara/{0:000}/normal/chara_{0:000}_{1:00}_base";

        /// <summary>
        /// Prefab loaded into flash slot 0 by Init.
        /// </summary>
        private const string PREFAB_ANIME = "Anime/PotentialRelease/pf_fl_ptr_main_00";

        /// <summary>
        /// Hierarchy paths inside the loaded prefab; the base motion drives the whole sequence, and
        /// each icon path is the motion object of one slot in one layout, named by layout size and
        /// slot position.
        /// </summary>
        private const string PATH_BASE                      = "MOT_root/OBJ_object0/MOT_all";
        private const string PATH_SPRITE_PANEL_CHARA        = PATH_BASE + "/PLN_dum_card_base_00";
        /// <summary>
        /// For example, ICON03_02 is the second slot of the three-icon layout.
        /// </summary>
        private const string PATH_MOTION_ICON01_01          = PATH_BASE + "/OBJ_icon01_01/MOT_icons_00";
        private const string PATH_MOTION_ICON02_01          = PATH_BASE + "/OBJ_icon02_01/MOT_icons_00";
        private const string PATH_MOTION_ICON02_02          = PATH_BASE + "/OBJ_icon02_02/MOT_icons_00";
        private const string PATH_MOTION_ICON03_01          = PATH_BASE + "/OBJ_icon03_01/MOT_icons_00";
        private const string PATH_MOTION_ICON03_02          = PATH_BASE + "/OBJ_icon03_02/MOT_icons_00";
        private const string PATH_MOTION_ICON03_03          = PATH_BASE + "/OBJ_icon03_03/MOT_icons_00";
        private const string PATH_MOTION_ICON04_01          = PATH_BASE + "/OBJ_icon04_01/MOT_icons_00";
        private const string PATH_MOTION_ICON04_02          = PATH_BASE + "/OBJ_icon04_02/MOT_icons_00";
        private const string PATH_MOTION_ICON04_03          = PATH_BASE + "/OBJ_icon04_03/MOT_icons_00";
        private const string PATH_MOTION_ICON04_04          = PATH_BASE + "/OBJ_icon04_04/MOT_icons_00";
        /// <summary>
        /// These text paths are relative and are appended to an icon motion path, so every icon
        /// slot has its own four number texts, one per stat.
        /// </summary>
        private const string PATH_TEXT_VOCAL = "/OBJ_tx_vocalNum/MOT_tx_vocalNum_00/TXT_tx_vocalNum_00";
        private const string PATH_TEXT_DANCE = "/OBJ_tx_danceNum/MOT_tx_danceNum_00/TXT_tx_danceNum_00";
        private const string PATH_TEXT_VISUAL = "/OBJ_tx_visualNum/MOT_tx_visualNum_00/TXT_tx_visualNum_00";
        private const string PATH_TEXT_LIFE = "/OBJ_tx_lifeNum/MOT_tx_lifeNum_00/TXT_tx_lifeNum_00";

        /// <summary>
        /// Sound sheet name; Start loads it, and PlaySe passes it as the sheet for every
        /// label-triggered sound.
        /// </summary>
        private const string SE_NAME_POTENTIAL = "se_potential";

        //------------------------------------------------------
        // 列挙
        //------------------------------------------------------
        /// <summary>
		/// アニメ再生の状態
		/// </summary>
        public enum eAnimeStatus
        {
            /// <sumary>
            /// 立ち絵からICONの登場
            /// </sumary>
            In,
            /// <summary>
            /// ICONのアニメと文字の変更（release前）
            /// </summary>
            IconBefore,
            /// <summary>
            /// ICONのアニメと文字の変更（release後）
            /// </summary>
            IconAfter,

            Max,
        }

        /// <summary>
        /// Flashタイプ
        /// </summary>
        enum eFlashType
        {
            /// <summary>
            /// 抽象化出来ないためPotentialを追加
            /// 汎用させる場合はここにアクターのIDをすべて挙げる
            /// </summary>
            PotentialUp,
            
            Max
        }

        /// <summary>
        /// Spriteパネルタイプ
        /// </summary>
        enum eSpritePanel
        {
            /// <summary>
            /// Index of the plane that receives the character base texture; Max sizes CreatePlane
            /// to one plane.
            /// </summary>
            CharaBase,

            Max,
        }

        /// <summary>
        /// モーションタイプ
        /// </summary>
        enum eMotionType
        {
            /// <summary>
            /// The values double as motion slot indices: Init creates Max (11) slots and loops i up
            /// to Max over _motionPathDataList, so that list needs one entry per value.
            /// </summary>
            Base,
            /// <summary>
            /// Icon values must stay grouped by layout and in slot order, because GetTextArrayIndex
            /// computes text indices from each value's numeric distance to the first slot of its
            /// group.
            /// </summary>
            Icon01_01,
            Icon02_01,
            Icon02_02,
            Icon03_01,
            Icon03_02,
            Icon03_03,
            Icon04_01,
            Icon04_02,
            Icon04_03,
            Icon04_04,

            Max,
        }

        /// <summary>
        /// テキストタイプ
        /// </summary>
        enum eTextType
        {
            /// <summary>
            /// Stat order shared with _isRelease, the icon label arrays and the switch in
            /// SetIconMotionAndText; Max (4) is the number of texts each icon slot owns.
            /// </summary>
            Vocal,
            Dance,
            Visual,
            Life,

            Max,
        }

        /// <summary>
        /// アイコン数タイプ
        /// </summary>
        public enum eIconNumType
        {
            /// <summary>
            /// Layout size minus one: Init stores the count of changed stats minus one here, and
            /// the value indexes the base-motion label arrays.
            /// </summary>
            One,
            Two,
            Three,
            Four
        }

        /// <summary>
        /// Pairs a motion slot index with the prefab path that Init binds to it.
        /// </summary>
        struct MotionPathData
        {
            public eMotionType type;
            public string path;

            public MotionPathData(eMotionType t, string p)
            {
                type = t;
                path = p;
            }
        }

        /// <summary>
        /// Lookup table for the per-icon number texts: every slot of every layout has four texts,
        /// one per stat.
        /// </summary>
        class TextPathDataList
        {
            struct TextPathData
            {
                public eMotionType mType;
                public eTextType tType;
                public string path;

                public TextPathData(eMotionType mT, eTextType tT, string p)
                {
                    mType = mT;
                    tType = tT;
                    path = p;
                }
            }

            /// <summary>
            /// 40 entries, ten icon slots times four stats, listed in eMotionType order and then
            /// eTextType order.
            /// </summary>
            private TextPathData[] _data = 
            { 
                new TextPathData(eMotionType.Icon01_01, eTextType.Vocal, PATH_MOTION_ICON01_01 + PATH_TEXT_VOCAL),
                new TextPathData(eMotionType.Icon01_01, eTextType.Dance, PATH_MOTION_ICON01_01 + PATH_TEXT_DANCE),
                new TextPathData(eMotionType.Icon01_01, eTextType.Visual, PATH_MOTION_ICON01_01 + PATH_TEXT_VISUAL),
                new TextPathData(eMotionType.Icon01_01, eTextType.Life, PATH_MOTION_ICON01_01 + PATH_TEXT_LIFE),

                new TextPathData(eMotionType.Icon02_01, eTextType.Vocal, PATH_MOTION_ICON02_01 + PATH_TEXT_VOCAL),
                new TextPathData(eMotionType.Icon02_01, eTextType.Dance, PATH_MOTION_ICON02_01 + PATH_TEXT_DANCE),
                new TextPathData(eMotionType.Icon02_01, eTextType.Visual, PATH_MOTION_ICON02_01 + PATH_TEXT_VISUAL),
                new TextPathData(eMotionType.Icon02_01, eTextType.Life, PATH_MOTION_ICON02_01 + PATH_TEXT_LIFE),
                new TextPathData(eMotionType.Icon02_02, eTextType.Vocal, PATH_MOTION_ICON02_02 + PATH_TEXT_VOCAL),
                new TextPathData(eMotionType.Icon02_02, eTextType.Dance, PATH_MOTION_ICON02_02 + PATH_TEXT_DANCE),
                new TextPathData(eMotionType.Icon02_02, eTextType.Visual, PATH_MOTION_ICON02_02 + PATH_TEXT_VISUAL),
                new TextPathData(eMotionType.Icon02_02, eTextType.Life, PATH_MOTION_ICON02_02 + PATH_TEXT_LIFE),

                new TextPathData(eMotionType.Icon03_01, eTextType.Vocal, PATH_MOTION_ICON03_01 + PATH_TEXT_VOCAL),
                new TextPathData(eMotionType.Icon03_01, eTextType.Dance, PATH_MOTION_ICON03_01 + PATH_TEXT_DANCE),
                new TextPathData(eMotionType.Icon03_01, eTextType.Visual, PATH_MOTION_ICON03_01 + PATH_TEXT_VISUAL),
                new TextPathData(eMotionType.Icon03_01, eTextType.Life, PATH_MOTION_ICON03_01 + PATH_TEXT_LIFE),
                new TextPathData(eMotionType.Icon03_02, eTextType.Vocal, PATH_MOTION_ICON03_02 + PATH_TEXT_VOCAL),
                new TextPathData(eMotionType.Icon03_02, eTextType.Dance, PATH_MOTION_ICON03_02 + PATH_TEXT_DANCE),
                new TextPathData(eMotionType.Icon03_02, eTextType.Visual, PATH_MOTION_ICON03_02 + PATH_TEXT_VISUAL),
                new TextPathData(eMotionType.Icon03_02, eTextType.Life, PATH_MOTION_ICON03_02 + PATH_TEXT_LIFE),
                new TextPathData(eMotionType.Icon03_03, eTextType.Vocal, PATH_MOTION_ICON03_03 + PATH_TEXT_VOCAL),
                new TextPathData(eMotionType.Icon03_03, eTextType.Dance, PATH_MOTION_ICON03_03 + PATH_TEXT_DANCE),
                new TextPathData(eMotionType.Icon03_03, eTextType.Visual, PATH_MOTION_ICON03_03 + PATH_TEXT_VISUAL),
                new TextPathData(eMotionType.Icon03_03, eTextType.Life, PATH_MOTION_ICON03_03 + PATH_TEXT_LIFE),

                new TextPathData(eMotionType.Icon04_01, eTextType.Vocal, PATH_MOTION_ICON04_01 + PATH_TEXT_VOCAL),
                new TextPathData(eMotionType.Icon04_01, eTextType.Dance, PATH_MOTION_ICON04_01 + PATH_TEXT_DANCE),
                new TextPathData(eMotionType.Icon04_01, eTextType.Visual, PATH_MOTION_ICON04_01 + PATH_TEXT_VISUAL),
                new TextPathData(eMotionType.Icon04_01, eTextType.Life, PATH_MOTION_ICON04_01 + PATH_TEXT_LIFE),
                new TextPathData(eMotionType.Icon04_02, eTextType.Vocal, PATH_MOTION_ICON04_02 + PATH_TEXT_VOCAL),
                new TextPathData(eMotionType.Icon04_02, eTextType.Dance, PATH_MOTION_ICON04_02 + PATH_TEXT_DANCE),
                new TextPathData(eMotionType.Icon04_02, eTextType.Visual, PATH_MOTION_ICON04_02 + PATH_TEXT_VISUAL),
                new TextPathData(eMotionType.Icon04_02, eTextType.Life, PATH_MOTION_ICON04_02 + PATH_TEXT_LIFE),
                new TextPathData(eMotionType.Icon04_03, eTextType.Vocal, PATH_MOTION_ICON04_03 + PATH_TEXT_VOCAL),
                new TextPathData(eMotionType.Icon04_03, eTextType.Dance, PATH_MOTION_ICON04_03 + PATH_TEXT_DANCE),
                new TextPathData(eMotionType.Icon04_03, eTextType.Visual, PATH_MOTION_ICON04_03 + PATH_TEXT_VISUAL),
                new TextPathData(eMotionType.Icon04_03, eTextType.Life, PATH_MOTION_ICON04_03 + PATH_TEXT_LIFE),
                new TextPathData(eMotionType.Icon04_04, eTextType.Vocal, PATH_MOTION_ICON04_04 + PATH_TEXT_VOCAL),
                new TextPathData(eMotionType.Icon04_04, eTextType.Dance, PATH_MOTION_ICON04_04 + PATH_TEXT_DANCE),
                new TextPathData(eMotionType.Icon04_04, eTextType.Visual, PATH_MOTION_ICON04_04 + PATH_TEXT_VISUAL),
                new TextPathData(eMotionType.Icon04_04, eTextType.Life, PATH_MOTION_ICON04_04 + PATH_TEXT_LIFE),
            };

            /// <summary>
            /// モーションとテキストタイプを引数にPathを取得
            /// </summary>
            /// <param name="mT"></param>
            /// <param name="tT"></param>
            /// <returns></returns>
            public string GetTextPath(eMotionType mT, eTextType tT)
            {
                // Linear search that returns the first matching entry's path; it returns the empty
                // string when no entry matches, as with eMotionType.Base.
                string path = string.Empty;
                for (int i = 0; i < _data.Length; ++i )
                {
                    TextPathData data = _data[i];
                    if (data.mType == mT && data.tType == tT)
                    {
                        path = data.path;
                        break;
                    }
                }

                return path;
            }

            /// <summary>
            /// アイコン数からデータのサイズを取得
            /// </summary>
            /// <param name="type"></param>
            /// <returns></returns>
            public int GetDataSize(eIconNumType type)
            {
                // Four texts per icon slot times the number of slots: One gives 4, Two 8, Three 12
                // and Four 16; Init creates exactly this many text slots.
                return (int)(eTextType.Max) * (int)(type + 1);
            }

            /// <summary>
            /// 引数から_textPathList配列のサイズをゲットする
            /// アイコンが増えるたびTypeが変わるため、その値を正規化しIndexの取得ができるようにしている
            /// </summary>
            /// <param name="mT"></param>
            /// <param name="tT"></param>
            /// <returns></returns>
            public int GetTextArrayIndex(eMotionType mT, eTextType tT)
            {
                // モーションタイプを正規化
                eMotionType motionType;
                // Maps every slot of a layout to that layout's first slot, so the index starts
                // again at 0 for each layout.
                switch(mT)
                {
                case eMotionType.Icon01_01:
                    motionType = mT;
                    break;
                case eMotionType.Icon02_01:
                case eMotionType.Icon02_02:
                    motionType = eMotionType.Icon02_01;
                    break;
                case eMotionType.Icon03_01:
                case eMotionType.Icon03_02:
                case eMotionType.Icon03_03:
                    motionType = eMotionType.Icon03_01;
                    break;
                case eMotionType.Icon04_01:
                case eMotionType.Icon04_02:
                case eMotionType.Icon04_03:
                case eMotionType.Icon04_04:
                    motionType = eMotionType.Icon04_01;
                    break;
                default:
                    motionType = mT;
                    break;
                }

                // Offset of the layout's first slot within the full 40-entry table.
                int typeIndex = ((int)motionType - 1) * (int)eTextType.Max;

                // Position of the text within the current layout. For Icon03_02 (5) and Visual
                // (2), the group start is Icon03_01 (4), giving an offset of 12, so the result is
                // (4 × 4) + 2 − 12 = 6, the third text of the second slot. The largest result,
                // Icon04_04 with Life, is 15, which fits the 16 slots from GetDataSize.
                return (((int)mT - 1) * (int)eTextType.Max) + (int)tT - typeIndex;
            }
        }

        //------------------------------------------------------
        // メンバ変数
        //------------------------------------------------------
        private FlashOperateStage _flashOperate;
        /// <summary>
        /// Base motion, set in Play; the SE label callbacks and the end callbacks that move the
        /// state are all registered on it.
        /// </summary>
        private FlMotion _motion;

        /// <summary>
        /// Current step of the sequence; CallbackAnim and the skip button action both read it to
        /// decide what happens next.
        /// </summary>
        private eAnimeStatus _animStatus;
        /// <summary>
        /// アイコン数タイプ
        /// </summary>
        private eIconNumType _iconNumType;
        /// <summary>
        /// 再生番号
        /// </summary>
        private int _seIndex;

        /// <summary>
        /// モーションパスデータリスト
        /// </summary>
        private MotionPathData[] _motionPathDataList = 
        { 
            new MotionPathData(eMotionType.Base, PATH_BASE),
            new MotionPathData(eMotionType.Icon01_01, PATH_MOTION_ICON01_01),
            new MotionPathData(eMotionType.Icon02_01, PATH_MOTION_ICON02_01),
            new MotionPathData(eMotionType.Icon02_02, PATH_MOTION_ICON02_02),
            new MotionPathData(eMotionType.Icon03_01, PATH_MOTION_ICON03_01),
            new MotionPathData(eMotionType.Icon03_02, PATH_MOTION_ICON03_02),
            new MotionPathData(eMotionType.Icon03_03, PATH_MOTION_ICON03_03),
            new MotionPathData(eMotionType.Icon04_01, PATH_MOTION_ICON04_01),
            new MotionPathData(eMotionType.Icon04_02, PATH_MOTION_ICON04_02),
            new MotionPathData(eMotionType.Icon04_03, PATH_MOTION_ICON04_03),
            new MotionPathData(eMotionType.Icon04_04, PATH_MOTION_ICON04_04),
        };

        /// <summary>
        /// モーションラベルSEリスト
        /// </summary>
        private readonly string[] LABEL_SE = { "se_potential_main", "se_potential_come", "se_potential_up_1", "se_potential_up_2" };

        /// <summary>
        /// 解放のボーリアン型リスト
        /// </summary>
        private bool[] _isRelease           = new bool[4]; // 4つアイコン上限
        /// <summary>
        /// テキストパスデータリスト
        /// </summary>
        private TextPathDataList _textPathDataList;

        /// <summary>
        /// Only slot 0 of this manager is used.
        /// </summary>
        [SerializeField]
        private FlashOperateStageManager _flashOperateManager;

        /// <summary>
        /// Hidden in Init and shown when the in motion starts, after TouchCallbackAnim has set its
        /// action.
        /// </summary>
        [SerializeField]
        private PotentialAnimeSkipButton _skipButton;

        /// <summary>
        /// Set in Init when any changed stat's after value is exactly 10; chooses the _after_max
        /// base motion in PlayAfterAnime.
        /// </summary>
        private bool _isMax;

        //------------------------------------------------------
        // ViewBase関数・プロパティ
        //------------------------------------------------------
        /// <summary>
        /// 開始処理
        /// ポテンシャルアニメを開くときに必要なデータのロード
        /// </summary>
        void Start()
        {
            // Created here because Init and SetIconMotionAndText both use it, and Init only runs
            // after loading.
            _textPathDataList = new TextPathDataList();

            // SceneManagerの読み込みリソースに追加
            TempData.PotentialTempData data = SingletonMonoBehaviour<TempData>.instance.potentialTemp;
            SceneManager ins = SingletonMonoBehaviour<SceneManager>.instance;
            // The bundle name uses the before data's character id and pose with D3/D2 padding, the
            // same values Init formats into BASE_CHARA_PATH to load the texture.
            string path = string.Format("chara_{0:D3}_{1:D2}_base.unity3d", data.beforeMemberPotentialData.charaId, data.beforeMemberPotentialData.pose);
			ins.AddLoadResource( path );
			ins.AddLoadResource( "anime_fl_ptr_main_00.unity3d" );

			// SE
			ins.AddLoadSound( "s/" + SE_NAME_POTENTIAL + ".acb" );

			// リソースのロード
			ins.StartLoad();
        }

        /// <summary>
        /// ロード完了後処理
        /// ロードパネルが出ていた場合はフェードアウト
        /// </summary>
        public override void FinishLoad()
        {
            SceneManager ins = SingletonMonoBehaviour<SceneManager>.instance;

            // This only fades out the load panel; the animation itself starts later, from
            // StartViewProcess.
            ins.StartLoadFadeOut();
        }

        /// <summary>
        /// ビュー開始後処理
        /// </summary>
        public override void StartViewProcess()
        {
            // Init must run first, because Play reads the base motion that Init binds.
            Init();
            Play();
        }

        //------------------------------------------------------
        // メンバ関数
        //------------------------------------------------------
        void Init()
        {
            // Flash初期化
            _flashOperateManager.Init(1);

            // Slot 0 is the only slot that Init(1) creates.
            _flashOperateManager.LoadPrefab( 0, PREFAB_ANIME, eFlashType.PotentialUp.ToString(), true, true );
            _flashOperate = _flashOperateManager.GetFlashOperate(0);

            // One motion slot per eMotionType value; the loop binds each slot to its path using
            // the type stored in the list entry.
            _flashOperate.CreateMotion((int)eMotionType.Max);
            for(int i = 0;i < (int)eMotionType.Max;++i)
            {
                _flashOperate.SearchMotion( (int)_motionPathDataList[i].type, _motionPathDataList[i].path );
            }

            // データの取得
            TempData.PotentialTempData data = SingletonMonoBehaviour<TempData>.instance.potentialTemp;
            MemberPotentialManager.MemberPotentialData before = data.beforeMemberPotentialData;
            MemberPotentialManager.MemberPotentialData after = data.afterMemberPotentialData;

            // The character image comes from the before data; the after data only feeds the
            // numbers and the release flags.
            _flashOperate.CreatePlane( (int)eSpritePanel.Max );
            _flashOperate.SearchPlane( (int)eSpritePanel.CharaBase, PATH_SPRITE_PANEL_CHARA );
            string path = string.Format(BASE_CHARA_PATH, before.charaId, before.pose);
            // Loaded from the character bundle queued in Start.
            Texture2D tax = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path);
            _flashOperate.SetPlaneTaxCharaBase( (int)eSpritePanel.CharaBase, tax );

            // 差分を計算し、放出数と初期値のリストを作成
            int count = 0;
            // Each stat whose value changed becomes one icon. The flags are stored in eTextType
            // order so SetIconMotionAndText can scan them by index; for example, a change in dance
            // and life only sets _isRelease[1] and [3] and leaves count at 2.
            if( before.potentialVocal != after.potentialVocal )
            {
                ++count;
                _isRelease[0] = true;
                // Only an after value of exactly 10 sets _isMax, while the per-icon label choice
                // uses num < 10 instead.
                if( after.potentialVocal == 10 )
                {
                    _isMax = true;
                }
            }

            if( before.potentialDance != after.potentialDance )
            {
                ++count;
                _isRelease[1] = true;
                if( after.potentialDance == 10 )
                {
                    _isMax = true;
                }
            }

            if( before.potentialVisual != after.potentialVisual )
            {
                ++count;
                _isRelease[2] = true;
                if( after.potentialVisual == 10 )
                {
                    _isMax = true;
                }
            }

            if( before.potentialLife != after.potentialLife )
            {
                ++count;
                _isRelease[3] = true;
                if( after.potentialLife == 10 )
                {
                    _isMax = true;
                }
            }

            // インデックスに直す
            _iconNumType = (eIconNumType)count - 1;

            // A count of 1 to 4 becomes One to Four, and the text slots are sized for that layout;
            // two changed stats give Two and 8 texts.
            int dataSize = _textPathDataList.GetDataSize( _iconNumType );
            _flashOperate.CreateText( dataSize );

            // 立ち絵からアイコンの繰り出し
			SetAllIconMotionAndText( true );

			// Stays hidden until the in motion starts and TouchCallbackAnim gives it an action.
			_skipButton.gameObject.SetActive( false );
        }

        void Play()
        {
            // Resets the state so the first end callback, at "in_end", moves it to IconBefore.
            _animStatus = eAnimeStatus.In;

            _motion = _flashOperate.GetMotion( (int)eMotionType.Base);

            // SE取得するラベル
            for( int i = 0; i < LABEL_SE.Length; ++i )
            {
                // Registers sound callbacks for the labels on the base motion that start with each
                // prefix; when such a label fires, PlaySe plays the sound whose name the callback
                // supplies.
                SetSe( _motion, LABEL_SE[i] );
            }

            // コールバック設定
            _motion.SetResetModeType( FlMotion.ResetModeTypes.None );
            // The skip button becomes active as the in motion starts, and reaching in_end then
            // hands control to CallbackAnim.
            _motion.SetAction( MOTION_IN, TouchCallbackAnim, FlMotionActionTypes.Start );
            _motion.SetAction( "in" + END, CallbackAnim, FlMotionActionTypes.Start );
            _motion.SetMotionPlay( MOTION_IN );
        }

        /// <summary>
        /// アイコンの処理
        /// isReleaseを参照して返す
        /// </summary>
        /// <param name="icons"></param>
        /// <param name="nextIndex"></param>
        /// <returns></returns>
		int SetIconMotionAndText( FlMotion icons,
                                  int nextIndex,
                                  eMotionType mType,
                                  bool isBefore )
        {
            // The scan starts at nextIndex so each slot takes the next released stat after the one
            // the previous slot took. With dance and life released, the first call from 0 returns
            // 1, and the second call, from 2, returns 3.
            for( int i = nextIndex; i < 4; ++i )
            {
                if( _isRelease[i] )
                {
					// ポテンシャル取得
					int num = 0;
                    // The text index is local to the layout, matching the slots that CreateText
                    // made in Init.
                    int textIndex = _textPathDataList.GetTextArrayIndex( mType, (eTextType)i );
                    // The text is bound again on every call, so the after pass reuses the same
                    // text slot that the before pass filled.
                    _flashOperate.SearchText( textIndex, _textPathDataList.GetTextPath( mType, (eTextType)i ) );
                    FlText text = _flashOperate.GetText( textIndex );
                    MemberPotentialManager.MemberPotentialData member;
                    // The before pass shows the old values and the after pass the new ones.
                    if ( isBefore )
                    {
                        member = SingletonMonoBehaviour<TempData>.instance.potentialTemp.beforeMemberPotentialData;
                    }
                    else
                    {
                        member = SingletonMonoBehaviour<TempData>.instance.potentialTemp.afterMemberPotentialData;
                    }
                    switch(i)
                    {
                    case (int)eTextType.Vocal:
                        num = member.potentialVocal;
                        break;

                    case (int)eTextType.Dance:
                        num = member.potentialDance;
                        break;

                    case (int)eTextType.Visual:
                        num = member.potentialVisual;
                        break;

                    case (int)eTextType.Life:
                        num = member.potentialLife;
                        break;
                    }
                    // Only the text for this slot's stat is filled; the slot's other three texts
                    // are not touched.
                    text.SetText( num.ToString() );
                    text.SetTextAnchor( TextAnchor.MiddleCenter );

                    // ポテンシャルのアイコンのモーション再生
                    icons.SetResetModeType( FlMotion.ResetModeTypes.None );

                    if ( isBefore )
                    {
                        icons.SetMotionPlay( MOTION_ICON_ICON_BEFORE[i] );
                    }
                    else
                    {
                        // Values of 10 or more use the max icon motion.
                        if ( num < 10 ) 
                        {
                            icons.SetMotionPlay( MOTION_ICON_ICON_AFTER[i] );
                        }
                        else
                        {
                            icons.SetMotionPlay( MOTION_ICON_ICON_AFTER_MAX[i] );
                        }
                    }

                    // The caller adds one to this stat index to start the next slot's scan.
                    return i;
                }
            }

            // 関数にくることない
            return 3;
        }

		/// <summary>
		/// Fills every slot of the current layout in order, passing the previous result plus one so
		/// no stat is shown twice. Init calls it with true for the starting values, and
		/// PlayAfterAnime calls it with false for the new ones.
		/// </summary>
		void SetAllIconMotionAndText( bool isBefore )
        {
            int nextIndex = 0;

            switch(_iconNumType)
            {
            case eIconNumType.One:
                FlMotion icon01 = _flashOperate.GetMotion((int)eMotionType.Icon01_01);
			    // A single slot needs no returned index.
			    SetIconMotionAndText( icon01, nextIndex, eMotionType.Icon01_01, isBefore );
                break;

            case eIconNumType.Two:
                FlMotion icon02_01 = _flashOperate.GetMotion((int)eMotionType.Icon02_01);
                nextIndex = SetIconMotionAndText( icon02_01, nextIndex, eMotionType.Icon02_01, isBefore );

                FlMotion icon02_02 = _flashOperate.GetMotion((int)eMotionType.Icon02_02);
                SetIconMotionAndText( icon02_02, nextIndex + 1, eMotionType.Icon02_02, isBefore );
                break;

            case eIconNumType.Three:
                FlMotion icon03_01 = _flashOperate.GetMotion((int)eMotionType.Icon03_01);
                nextIndex = SetIconMotionAndText( icon03_01, nextIndex, eMotionType.Icon03_01, isBefore );

                FlMotion icon03_02 = _flashOperate.GetMotion((int)eMotionType.Icon03_02);
                nextIndex = SetIconMotionAndText( icon03_02, nextIndex + 1, eMotionType.Icon03_02, isBefore );

                FlMotion icon03_03 = _flashOperate.GetMotion((int)eMotionType.Icon03_03);
                SetIconMotionAndText( icon03_03, nextIndex + 1, eMotionType.Icon03_03, isBefore );
                break;

            case eIconNumType.Four:
                FlMotion icon04_01           = _flashOperate.GetMotion((int)eMotionType.Icon04_01);
                nextIndex = SetIconMotionAndText( icon04_01, nextIndex, eMotionType.Icon04_01, isBefore );

                FlMotion icon04_02           = _flashOperate.GetMotion((int)eMotionType.Icon04_02);
                nextIndex = SetIconMotionAndText( icon04_02, nextIndex + 1, eMotionType.Icon04_02, isBefore );

                FlMotion icon04_03           = _flashOperate.GetMotion((int)eMotionType.Icon04_03);
                nextIndex = SetIconMotionAndText( icon04_03, nextIndex + 1, eMotionType.Icon04_03, isBefore );

                FlMotion icon04_04           = _flashOperate.GetMotion((int)eMotionType.Icon04_04);
                SetIconMotionAndText( icon04_04, nextIndex + 1, eMotionType.Icon04_04, isBefore );
                break;
            }
        }

        /// <summary>
        /// Hooked to the end label of each base motion. In plays the layout's before motion and
        /// hooks its end back here, IconBefore moves on to the after motion, and IconAfter does
        /// nothing.
        /// </summary>
        void CallbackAnim()
        {
            switch ( _animStatus )
            {
            case eAnimeStatus.In:
                _animStatus = eAnimeStatus.IconBefore;
                // The end action is registered before the motion is played.
                _motion.SetAction( MOTION_ICON_BEFORE[(int)_iconNumType] + END, CallbackAnim, FlMotionActionTypes.Start );
                _motion.SetMotionPlay( MOTION_ICON_BEFORE[(int)_iconNumType] );
                break;

                // releaseのアニメを再生し終わる
            case eAnimeStatus.IconBefore:
                PlayAfterAnime();
                break;

            // After the after motion ends the view stays as it is; only the skip button leaves it.
            case eAnimeStatus.IconAfter:
                break;
            }

        }

        /// <summary>
        /// Runs when the in motion starts and replaces the button's action each time it runs.
        /// </summary>
        void TouchCallbackAnim()
        {
            _skipButton.action = () =>
            {
                // Stops only the sound whose index PlaySe stored last.
                SingletonMonoBehaviour<AudioManager>.instance.StopSe( _seIndex );

                switch (_animStatus)
                {
                // A press during the in or before step skips straight to the after values and
                // motion.
                case eAnimeStatus.In:
                case eAnimeStatus.IconBefore:
                    PlayAfterAnime();
                    break;

                // A press once the after step is reached leaves for the member potential view.
                case eAnimeStatus.IconAfter:
                    SingletonMonoBehaviour<AudioManager>.instance.StopSe( _seIndex );
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Member_Potential,false);
                    break;
                }
            };

            _skipButton.gameObject.SetActive( true );
        }

        /// <summary>
        /// Sets IconAfter first, so a later end callback or button press sees the new state; then
        /// it rewrites every icon with the after values before starting the layout's after motion.
        /// </summary>
        void PlayAfterAnime()
        {
            _animStatus = eAnimeStatus.IconAfter;
            SetAllIconMotionAndText( false );
            // _isMax picks the max variant of the layout motion when any released stat reached 10.
            if(_isMax)
            {
                _motion.SetAction( MOTION_ICON_AFTER_MAX[(int)_iconNumType] + END, CallbackAnim, FlMotionActionTypes.Start );
                _motion.SetMotionPlay( MOTION_ICON_AFTER_MAX[(int)_iconNumType] );
            }
            else
            {
                _motion.SetAction( MOTION_ICON_AFTER[(int)_iconNumType] + END, CallbackAnim, FlMotionActionTypes.Start );
                _motion.SetMotionPlay( MOTION_ICON_AFTER[(int)_iconNumType] );
            }
        }

		private void SetSe( FlMotion motion, string label_prefix )
		{
			// Only labels on the motion that start with label_prefix trigger a sound; each one
			// calls PlaySe with the name the callback supplies.
			FlashOperate.SetLabelCallBackAllStr( motion, (seName) => { PlaySe(seName); }, FlMotionActionTypes.Start, label_prefix, 3 );
		}

		private void PlaySe( string seName )
		{
			// Keeps only the index of the most recent sound, which is the one the skip button
			// stops.
			_seIndex = SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( SE_NAME_POTENTIAL, seName, false );
		}
    }
}
