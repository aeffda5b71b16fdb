/*
 * Runs the live result evaluation screen used in tutorial play modes. AddLoadResource queues asset
 * bundles. FinishLoad calls Init, which builds two animation players (one for the evaluation text,
 * song panel and jacket, one for the character stand and backdrop), fills them with song and
 * character data and registers label callbacks. ChangeState moves a small state machine Wait →
 * Title → Score → Button_In → Finish; each step is triggered by the scene manager's title
 * callback, the evaluation text's end callback or the end of the button animation. A touch release
 * after the title stage calls Skip, which jumps to Finish once. Update copies animated plane
 * colours onto the button and character image, and PrepareEndView plays the exit animation before
 * the view ends.
 */
using UnityEngine;
using System.Collections;
using MELVEFEN.Main;
using System.Collections.Generic;
using static Stage.SoundDefine;

namespace Stage
{
    public class LiveResultTutorialEvaluation : LiveResultViewBase
    {
        /// <summary>
        /// {0} is filled twice with the jacket id; id 12 gives "Jacket/12/jacket_12_m", unpadded,
        /// while the bundle queued in AddLoadResource pads it to "jacket_0012".
        /// </summary>
        private const string JACKET_NAME = "Jacket/{0}/jacket_{0}_m";                                    // ジャケットのpath
        /// <summary>
        /// {1:00} pads the pose to two digits; chara 101 with pose 3 gives
        /// "Chara/101/normal/chara_101_03_base".
        /// </summary>
        private const string CHARA_IMAGE_NAME = "Chara/{0}/normal/chara_{0}_{1:00}_base";                // 背景キャラ画像のpath
        /// <summary>
        /// Applied as the evaluation player's sortOffset in Init; the character player gets
        /// ANIME_CHARA_IN_SORT_ORDER instead.
        /// </summary>
        private const int ANIME_EVALUATION_SORT_ORDER = 600;                                             // iPhoneX対応のUIアニメのソート設定値
        private const int ANIME_CHARA_IN_SORT_ORDER = 400;                                               // iPhoneX対応のバックのアニメのソート設定値

        /// <summary>
        /// Closes the colour tag taken from _musicTitleTextColor when the song title is built in
        /// SetMusicData.
        /// </summary>
        private const string TEXT_COLOR_CLOSE = "</color>";                                             // 終了用のテキスト

        /// <summary>
        /// Prefab path loaded through ResourcesManager and instantiated once in Init, along with
        /// CHARA_ANIME_OBJ_NAME.
        /// </summary>
        private const string EVALUATION_ANIME_OBJ_NAME = "Anime/Tutorial/pf_fl_tutorial_liveResult_00";  // 評価テキストや曲名等が出るアニメのオブジェクト名
        private const string CHARA_ANIME_OBJ_NAME = "Anime/LiveResult/pf_fl_lir_evaluation_BC_00";      // キャラ画像や背景などのアニメのオブジェクト名
        /// <summary>
        /// Plane inside the character player that the OK button is reparented under, so the button
        /// follows that plane's animation and colour.
        /// </summary>
        private const string OBJ_BUTTON_NAME = "PLN_btn_ok_00";                                          // 次のシーンボタンの名前

        /// <summary>
        /// Child paths below are resolved inside the evaluation player by GetText, GetTexture-style
        /// lookups or SetMotion, so they must match the prefab hierarchy exactly.
        /// </summary>
        private const string TXT_MUSIC_TITLE_TEXT = "OBJ_result_001_songPanel_00/MOT_result_001_song_all_00/OBJ_txt_musicalTitleAtari_00/MOT_result001_titleTXT_atari/TXT_txt_musicalTitle";                      // 曲名のテキスト
        private const string TXT_MUSIC_LEVEL_NAME = "OBJ_result_001_songPanel_00/MOT_result_001_song_all_00/OBJ_txt_musicalLv_num_00/MOT_result001_score_99/TXT_txt_musicalLV";                                // 曲のレベル

        private const string IMG_CHARA_IMAGE_NAME = "MOT_dum_chara_pack/PLN_dum_chara_base_00";         // 背景に登場するキャラ画像
        private const string IMG_MUSIC_JACKET_NAME = "OBJ_result001_jacket_00/MOT_anim_panel1_rotation2_00/OBJ_jucket_elastic_00/MOT_anim_panel1_rotation1_00/OBJ_jucket_rotation_00/MOT_result001_jacket_00/PLN_dum_jucket_00"; // ジャケット画像

        /// <summary>
        /// Main motion that the evaluation player must be switched back to after any part motion
        /// (jacket, ribbon, icon, full combo) is selected, or later Play calls target the wrong
        /// motion.
        /// </summary>
        private const string MOTION_EVALUATION_MAIN = "MOT_SCENE_RESULT001_00";                         // 評価テキスト等のモーション
        private const string MOTION_CHARA_MAIN = "MOT_SCENE_RESULT001";                                 // 背景画像のモーション
        private const string MOTION_JACKET = "OBJ_result001_jacket_00/MOT_anim_panel1_rotation2_00";    // ジャケットのモーション
        private const string MOTION_FULL_COMBO = "MOT_prefab_ui_fullCombo_00";                          // フルコンボのモーション
        private const string MOTION_DIFFICULTY_RIBBON_IMAGE = "OBJ_result_001_songPanel_00/MOT_result_001_song_all_00/OBJ_typ_dificultuRibbon_00/MOT_typ_dificultuRibbon_00";        // 難易度リボンのモーション
        private const string MOTION_TYPE_ICON = "OBJ_result_001_songPanel_00/MOT_result_001_song_all_00/OBJ_typ_icon_00/MOT_typ_icon_00";                                               // タイプアイコンのモーション

        /// <summary>
        /// Labels played on the evaluation player pass through GetEvaluationPlayerLabelName, so in
        /// tutorial_type_2 each gets a "2" suffix; the character player always uses them unchanged.
        /// </summary>
        private const string ANIME_NAME_RESULT_IN = "result_in";                                         // リザルト画面のIN用のアニメラベル名
        private const string ANIME_NAME_START_PERFECT = "perfectCounter_start";                        // perfectの文字開始アニメのラベル名
        private const string ANIME_NAME_START_GREAT = "greatCounter_start";                              // greatの文字開始のアニメラベル名
        private const string ANIME_NAME_START_NICE = "niceCounter_start";                               // niceの文字開始のアニメラベル名
        private const string ANIME_NAME_START_BAD = "badCounter_start";                                  // badの文字開始のアニメラベル名
        private const string ANIME_NAME_START_MISS = "missCounter_start";                                // missの文字開始のアニメラベル名
        private const string ANIME_NAME_COMBO_TXT_IN = "comboTXT_in";                                    // コンボテキストの開始のアニメラベル名
        private const string ANIME_NAME_FULL_COMBO = "fullCombo_in";                                     // フルコンボイン時のアニメラベル名
        private const string ANIME_NAME_START_COMBO = "comboCounter_start";                              // コンボ数開始のアニメラベル名
        private const string ANIME_NAME_START_SCORE = "scoreCount_start";                                // スコア数開始のアニメラベル名
        private const string ANIME_NAME_SCORE_COUNT_END = "scoreCount_end";                              // スコア数終了のアニメラベル名
        private const string ANIME_NAME_SKIP = "skip";                                                   // アニメスキップ用のアニメラベル名
        private const string ANIME_NAME_BUTTON_IN = "button_in";                                         // ボタン登場アニメーションのアニメラベル名
        private const string ANIME_NAME_END = "score_out";                                               // 終了アニメーションのアニメラベル名
        private const string ANIME_NAME_SCENE_OUT = "endScene";                                          // リザルトのシーン演出終了のアニメラベル名
        /// <summary>
        /// Played directly on the full combo motion in PlayFullComboAnime, not through
        /// GetEvaluationPlayerLabelName, so it never gets the tutorial suffix.
        /// </summary>
        private const string ANIME_NAME_FULL_COMBO_START = "fullCombo_start";                            // フルコンボアニメの siア 開始（FullComboアニメのseはキャラ声でなく特別なSEアニメのため）

        private const float MUSIC_TITLE_LINE_SPACE = 0.3f;                                              // 曲名の行間

        /// <summary>
        /// Suffix appended in tutorial_type_2; for example "result_in" becomes "result_in2".
        /// </summary>
        private const string TUTORIAL_LABEL_NAME_ADD_TEXT = "2";                                        // アニメのラベル名にチュートリアル用のテキストを付け加える

        /// <summary>
        /// Passed with SE_DIGIT to FlashOperate.SetLabelCallBackAllStr for the full combo motion;
        /// the callback hands its string to PlaySe with the voice flag off.
        /// </summary>
        private const string SE_BASE_NAME = "se_";                                                      // SE再生処理の引数短縮からパックの最初のグループ名を除いたもの
        /// <summary>
        /// Same mechanism for the main evaluation motion, but its callback uses the voice path of
        /// PlaySe, which plays at most one voice.
        /// </summary>
        private const string SE_VOICE_BASE_NAME = "se_voice";                                           // 声に関するSE再生処理の引数短縮からパックの最初のグループ名を除いたもの
        private const int SE_DIGIT = 3;                                                                 // SE再生処理の引数短縮時のSE_BASE_NAMEの後の桁数

        private const StaticText.TextId STATIC_TEXT_BUTTON_OK = StaticText.TextId.Common0006;           // 次に進むボタンのIDは「OK」

        // 画像で使用するラベル名
        /// <summary>ライブ種別のラベル名</summary>
        private readonly Dictionary<int, string> _iconLabelName = new Dictionary<int, string>    // 画像で使用するラベル名
        {
            {1, "cute"},
            {2, "cool"},
            {3, "passion"},
            {4, "all"}
        };

        /// <summary>難易度のラベル名</summary>
        private readonly Dictionary<int, string> _difficultyLabelName = new Dictionary<int, string>
        {
            {1, "debut"},
            {2, "regular"},
            {3, "pro"},
            {4, "master"}
        };

        /// <summary>タイトルの文字色</summary>
        private readonly Dictionary<int, string> _musicTitleTextColor = new Dictionary<int, string>
        {
            {1, "<color=#FF0063FF>"},
            {2, "<color=#006BFFFF>"},
            {3, "<color=#FFA907FF>"},
            {4, "<color=#2D2D2DFF>"}
        };

        /// <summary>今の大状態</summary>
        private eLiveResultStatus _nowStatus;                               // 今の大状態
        /// <summary>今の終了状態</summary>
        private eSkipState _nowSkipStatus;                                  // 今の終了状態

        /// <summary>
        /// Declaration order matters: OnCallbackEvaluationTextAnime advances only while the status
        /// compares below Button_In, that is in Wait, Title or Score.
        /// </summary>
        private enum eLiveResultStatus    // 状態
        {
            Wait = 0,                     // 開始待ち
            Title,                        // タイトルの演出
            Score,                        // スコア等の演出
            Button_In,                    // 次のシーンのボタンの演出
            Finish,                       // 終了状態
            Next_Scene                    // 次のシーンに移行する
        };

        /// <summary>
        /// ByFinish means a skip is still possible; once Finish is set, Update no longer calls Skip
        /// and Skip itself does nothing.
        /// </summary>
        private enum eSkipState           // 状態のスキップの状態
        {
            ByFinish = 0,                 // スキップボタンによるスキップ
            Finish                        // 終了によるスキップ
        };

        /// <summary>
        /// Its start methods are called from the evaluation player's label callbacks, and its end
        /// callback drives the Score → Button_In step.
        /// </summary>
        [SerializeField]
        private LiveResultEvaluationTutorialText _evaluationMainText;                                   // チュートリアル画面のリザルトの評価主要テキスト
        [SerializeField]
        private StageButton2D _nextButton;                                                              // 次のシーンのボタン
        [SerializeField]
        private UILabel _nextButtonText;                                                                // 次のシーンのボタンのテキスト
        [SerializeField]
        private UITexture _charaStand;                                                                  // 背景に登場するキャラ画像

        /// <summary>
        /// Template cloned in Init only in tutorial_type_1; other modes leave _tutorialClass null.
        /// </summary>
        [SerializeField]
        private GameObject _tutorialObject;                                                             // チュートリアルのオブジェクト
        /// <summary>
        /// Cleared in Start and set in StartViewProcess; until then Update returns immediately, so
        /// no skip or colour copying happens during loading.
        /// </summary>
        private bool _isLoadFinish;                                                                     // 読み込みが終わったか

        /// <summary>
        /// Can be null if the button has no BoxCollider; SetButtonColliderEnable checks before use.
        /// </summary>
        private BoxCollider _buttonCollider;                                                            // 次のシーンのボタンのコライダー

        /// <summary>
        /// Planes returned by SetObject whose animated _currentColor Update copies onto the button
        /// and character image.
        /// </summary>
        private FlPlane _buttonParent;                                                                  // 次のシーンのボタンの親（色を変えるために使用）
        private FlPlane _charaStandParent;                                                              // 背景に登場するキャラの親（色を変えるために使用）

        /// <summary>
        /// Set by PrepareEndView; makes Update copy both plane colours each frame during the exit
        /// animation.
        /// </summary>
        private bool _isSceneChangeAnime;                                                               // シーン終了演出に移行しているか
        /// <summary>
        /// Guards PlayFullComboAnime so the animation starts at most once, even though both the
        /// label callback and Skip call it.
        /// </summary>
        private bool _isPlayFullComboAnime;                                                             // フルコンボが出るオブジェクトを再生するか
        /// <summary>
        /// Guards the voice path of PlaySe so only the first voice request plays a line.
        /// </summary>
        private bool _isPlayVoice;                                                                      // 音声を再生するか

        /// <summary>
        /// True from the start of the score animation until Skip; while set, Update makes the
        /// character image follow its plane's colour.
        /// </summary>
        private bool _charaAnimeFlag;                                                                   // キャラ演出にいるか

        private MelvefenPlayer _evaluationPlayer;                                                        // 評価テキストや曲名等のモーションプレイヤー
        private MelvefenPlayer _charaPlayer;                                                             // キャラ画像や背景などのモーションプレイヤー

        /// <summary>
        /// Only assigned in tutorial_type_1, and only dereferenced under the same mode check in
        /// ChangeState and Skip.
        /// </summary>
        private LiveResultEvaluationTutorial _tutorialClass;                                            //チュートリアルのクラス

        /// <summary>
        /// 開始
        /// </summary>
        private void Start()
        {
            // Keeps Update idle until StartViewProcess has started the state machine.
            _isLoadFinish = false;
        }

        /// <summary>
        /// リソースのロードの追加設定
        /// </summary>
        public override void AddLoadResource()
        {
            // 曲情報
            WorkLiveData.LiveData liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId];

            // The jacket id is padded to four digits; id 12 queues "jacket_0012.unity3d".
            SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("jacket_{0:D4}.unity3d", liveData.GetJacketId()));

            // Only the first unit card is used, here and in SetCharaData and PlaySe, so
            // _unitCardData must hold at least one entry.
            WorkCardData.CardData unitCard = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[0];

            // Chara 101 with pose 3 queues "chara_101_03_base.unity3d", matching the resource path
            // built from CHARA_IMAGE_NAME.
            SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("chara_{0:D3}_{1:D2}_base.unity3d", unitCard.GetCharaId(), unitCard.GetPose()));

            SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_lir_evaluation_bc_00.unity3d");
            SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_tutorial_liveresult_00.unity3d");

            // All bundle names must be queued before LoadData is called.
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.LoadData();
        }

        /// <summary>
        /// 読み込みの終了処理
        /// </summary>
        public override void FinishLoad()
        {
            // Init creates the players and fields that StartViewProcess and ChangeState use, so it
            // runs before the scene manager is told the view is prepared.
            Init();
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.PreparedSceneStart();
        }

        /// <summary>
        /// 表示の開始処理
        /// </summary>
        public override void StartViewProcess()
        {
            // Switching the object off and back on fires OnDisable and OnEnable on it and its
            // active children.
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);

            // From Wait this moves to Title and asks the scene manager to play the title
            // animation, with ChangeState as its completion callback.
            ChangeState();
            _isLoadFinish = true;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            // May be null; every later use goes through SetButtonColliderEnable, which checks for
            // that.
            _buttonCollider = _nextButton.gameObject.GetComponent<BoxCollider>();

            // Both animation prefabs are loaded and cloned here; the clones are later parented
            // under this view.
            GameObject animeEvaluation = (Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(EVALUATION_ANIME_OBJ_NAME, true)) as GameObject);
            GameObject animeChara = (Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(CHARA_ANIME_OBJ_NAME, true)) as GameObject);

            animeEvaluation.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();

            // An existing MelvefenPlayer on the prefab is reused as is; isOneShot is set to false
            // only on a newly added one.
            _evaluationPlayer = animeEvaluation.GetComponent<MelvefenPlayer>();
            if (_evaluationPlayer == null)
            {
                _evaluationPlayer = animeEvaluation.AddComponent<MelvefenPlayer>();
                _evaluationPlayer.isOneShot = false;
            }
            _evaluationPlayer.Init("MOT_root");
            _evaluationPlayer.sortOffset = ANIME_EVALUATION_SORT_ORDER;

            // Parenting under this view means the player is shown, hidden and destroyed together
            // with it.
            GameObjectUtility.SetTransformParent(_evaluationPlayer.gameObject, gameObject.transform);

            animeChara.transform.localScale = SingletonMonoBehaviour<SceneManager>.instance.GetMelvefenAnimeScale();

            _charaPlayer = animeChara.GetComponent<MelvefenPlayer>();
            if (_charaPlayer == null)
            {
                _charaPlayer = animeChara.AddComponent<MelvefenPlayer>();
                _charaPlayer.isOneShot = false;
            }
            _charaPlayer.Init("MOT_root");
            _charaPlayer.sortOffset = ANIME_CHARA_IN_SORT_ORDER;

            GameObjectUtility.SetTransformParent(_charaPlayer.gameObject, gameObject.transform);

            // Only tutorial_type_1 gets the tutorial overlay; that mode also skips the OK button
            // and full combo elsewhere.
            if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
            {
                GameObject obj = GameObject.Instantiate(_tutorialObject);
                // Assigning transform.parent keeps the world scale, so localScale is reset to one
                // afterwards.
                obj.transform.parent = gameObject.transform;
                obj.transform.localScale = Vector3.one;
                _tutorialClass = obj.GetComponent<LiveResultEvaluationTutorial>();
                _tutorialClass.Init(_evaluationPlayer);
            }

            // SetMusicData switches the evaluation player to several part motions, which is why
            // the main motion is selected again below before the callbacks are registered.
            SetMusicData();
            SetCharaData();

            // The callback is bound by method name, so renaming OnClickNextButton would silently
            // break the button.
            EventDelegate nextButtonCallback = new EventDelegate(this, "OnClickNextButton");               // 次のシーンボタンの参照の設定
            _nextButton.onClick.Add(nextButtonCallback);

            // The button moves under a plane of the character player and stays hidden until the
            // Score stage ends or a skip occurs.
            _buttonParent = SetObject(_nextButton.gameObject, OBJ_BUTTON_NAME, _charaPlayer);
            _buttonParent.GameObject.SetActive(false);

            _nextButton.gameObject.SetActive(false);

            _nextButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_BUTTON_OK);
            NGUISurpport.SetTextFormat(_nextButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);

            // Both players are set to their main motions before the label callbacks are attached.
            _evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
            _charaPlayer.SetMotion(MOTION_CHARA_MAIN);

            // コールバックの登録
            /// 評価テキストの登録
            _evaluationPlayer.SetActionCallBack(GetEvaluationPlayerLabelName(ANIME_NAME_START_PERFECT), () =>
            {
                _evaluationMainText.StartPerfectAnimation();
            });
            _evaluationPlayer.SetActionCallBack(GetEvaluationPlayerLabelName(ANIME_NAME_START_GREAT), () =>
            {
                _evaluationMainText.StartGreatAnimation();
            });
            _evaluationPlayer.SetActionCallBack(GetEvaluationPlayerLabelName(ANIME_NAME_START_NICE), () =>
            {
                _evaluationMainText.StartNiceAnimation();
            });
            _evaluationPlayer.SetActionCallBack(GetEvaluationPlayerLabelName(ANIME_NAME_START_BAD), () =>
            {
                _evaluationMainText.StartBadAnimation();
            });
            _evaluationPlayer.SetActionCallBack(GetEvaluationPlayerLabelName(ANIME_NAME_START_MISS), () =>
            {
                _evaluationMainText.StartMissAnimation();
            });
            _evaluationPlayer.SetActionCallBack(GetEvaluationPlayerLabelName(ANIME_NAME_FULL_COMBO), () =>
            {
                // PlayFullComboAnime itself filters by play mode, combo count and whether it has
                // already played.
                PlayFullComboAnime();
            });
            _evaluationPlayer.SetActionCallBack(GetEvaluationPlayerLabelName(ANIME_NAME_START_COMBO), () =>
            {
                _evaluationMainText.StartComboAnimation();
            });
            _evaluationPlayer.SetActionCallBack(GetEvaluationPlayerLabelName(ANIME_NAME_START_SCORE), () =>
            {
                _evaluationMainText.StartScoreAnimation();
            });
            /// 声を再生する処理
            FlashOperate.SetLabelCallBackAllStr(_evaluationPlayer.motion, (string seName) =>
            {
                PlaySe(seName, true);
            }, FlMotionActionTypes.Start, SE_VOICE_BASE_NAME, SE_DIGIT);

            _evaluationMainText.Init();
            _evaluationMainText.SetTextObject(_evaluationPlayer);
            // When the evaluation text finishes, this callback advances Score to Button_In.
            _evaluationMainText.SetEvaluationCallback(OnCallbackEvaluationTextAnime);


            _nowStatus = eLiveResultStatus.Wait;
            _nowSkipStatus = eSkipState.ByFinish;

            // Both players stay hidden through the title animation and are shown in the Title →
            // Score transition.
            _evaluationPlayer.gameObject.SetActive(false);
            _charaPlayer.gameObject.SetActive(false);

            _isSceneChangeAnime = false;
            _isPlayFullComboAnime = false;
            _isPlayVoice = false;
            _charaAnimeFlag = false;
        }

        /// <summary>
        /// 曲情報のセットアップ
        /// </summary>
        private void SetMusicData()
        {
            // Both lookups index dictionaries by ids from TempData; an id with no entry throws
            // KeyNotFoundException.
            WorkLiveData.LiveData liveData = SingletonMonoBehaviour<WorkDataManager>.instance.liveData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveId];
            WorkLiveDetailData.LiveDetailData liveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];

            Texture2D texJacket = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(JACKET_NAME, liveData.GetJacketId()), true) as Texture2D;
            // The jacket motion is selected so its reset mode can be set to None; it is not played
            // here.
            _evaluationPlayer.SetTexture(IMG_MUSIC_JACKET_NAME, texJacket, false);
            _evaluationPlayer.SetMotion(MOTION_JACKET);
            _evaluationPlayer.SetResetMode(FlMotion.ResetModeTypes.None);

            _evaluationPlayer.SetMotion(MOTION_DIFFICULTY_RIBBON_IMAGE);
            // Difficulty types 1 to 4 map to labels, for example 3 plays "pro"; any other value
            // throws KeyNotFoundException.
            _evaluationPlayer.Play(_difficultyLabelName[(int)liveDetailData.GetDifficultyType()]);
            _evaluationPlayer.SetResetMode(FlMotion.ResetModeTypes.None);

            _evaluationPlayer.SetMotion(MOTION_TYPE_ICON);
            // The same 1 to 4 value from GetType picks both the icon label and the title colour;
            // for example 2 gives "cool" and "<color=#006BFFFF>".
            _evaluationPlayer.Play(_iconLabelName[(int)liveData.GetType()]);
            _evaluationPlayer.SetResetMode(FlMotion.ResetModeTypes.None);

            // 曲名テキストの設定
            FlText musicTitleText = _evaluationPlayer.GetText(TXT_MUSIC_TITLE_TEXT);
            // Titles containing a line feed use the smaller size 18 font so two lines fit;
            // single-line titles use size 24.
            if (liveData.IsExistLineFeed())
            {
                musicTitleText.SetTextFontSize(TextDefine.GetFontData(TextDefine.eFontSize.Size_18));
            }
            else
            {
                musicTitleText.SetTextFontSize(TextDefine.GetFontData(TextDefine.eFontSize.Size_24));
            }
            // For type 1 and name "Song" the text becomes "<color=#FF0063FF>Song</color>".
            musicTitleText.SetText(_musicTitleTextColor[(int)liveData.GetType()] + liveData.GetMusicNameAdaptLineFeed() + TEXT_COLOR_CLOSE);

            FlText txtMusicLevel = _evaluationPlayer.GetText(TXT_MUSIC_LEVEL_NAME);
            txtMusicLevel.SetText(liveDetailData.GetMusicLevel().ToString());
        }

        /// <summary>
        /// キャラ情報のセットアップ
        /// </summary>
        private void SetCharaData()
        {
            WorkCardData.CardData unitCard = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[0];
            Texture2D texChara = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(string.Format(CHARA_IMAGE_NAME, unitCard.GetCharaId(), unitCard.GetPose()), true) as Texture2D;

            _charaStand.mainTexture = texChara;
            // Size the widget from the texture's own dimensions after
            // ResourcesManager.calcTextureSize.
            _charaStand.width = ResourcesManager.calcTextureSize(texChara.width);
            _charaStand.height = ResourcesManager.calcTextureSize(texChara.height);
            // SetObject zeroes the local position under the plane, so the offset added below is
            // relative to the plane's origin.
            _charaStandParent = SetObject(_charaStand.gameObject, IMG_CHARA_IMAGE_NAME, _charaPlayer);
            Vector3 charaPosition = _charaStand.transform.localPosition;
            MasterCardImagePosition posData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardImagePosition;
            MasterCardImagePosition.CardImagePosition masterPosData = posData.Get((int)unitCard.GetCardId());
            // Cards without a master position entry keep the plane origin; otherwise the home
            // position is added, truncated toward zero, for example 12.7 and -30.0 become 12 and
            // -30.
            if (masterPosData != null)
            {
                charaPosition.x += (int)masterPosData.homePositionX;
                charaPosition.y += (int)masterPosData.homePositionY;
            }
            _charaStand.transform.localPosition = charaPosition;
        }

        /// <summary>
        /// 指定したプレイヤーのプレーンの親にある指定したオブジェクトを親にセットする
        /// </summary>
        /// <param name="obj">セットするゲームオブジェクト</param>
        /// <param name="parentObjName">セットするゲームオブジェクトの親オブジェクトの名前</param>
        /// <param name="melvefenPlayer">MelvefenPlayer</param>
        FlPlane SetObject(GameObject obj, string parentObjName, MelvefenPlayer melvefenPlayer)
        {
            FlPlane parent = melvefenPlayer.GetPlane(parentObjName);
            // SetParent keeps the world position, so the local position is zeroed next to snap the
            // object to the plane.
            obj.transform.SetParent(parent.GameObject.transform);
            obj.transform.localPosition = Vector3.zero;
            return parent;
        }

        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {

            if (_isLoadFinish == false)
            {
                return;
            }
            // スキップ
            if (SingletonMonoBehaviour<TouchManager>.instance.IsUp())
            {
                if (_nowStatus != eLiveResultStatus.Wait && _nowStatus != eLiveResultStatus.Title && _nowSkipStatus != eSkipState.Finish)
                {
                    Skip();
                }
            }

            // During the exit animation the button takes its colour from the animated parent plane
            // each frame, so it fades with the scene.
            if (_isSceneChangeAnime == true)
            {
                Color alpha = _buttonParent._currentColor;
                _nextButton.defaultColor = alpha;
            }

            // The character image follows its plane's colour during the score animation and the
            // exit; Skip clears the flag and sets it to opaque white.
            if (_charaAnimeFlag == true || _isSceneChangeAnime == true)
            {
                Color alpha = _charaStandParent._currentColor;
                _charaStand.color = alpha;
            }
        }

        /// <summary>
        /// 評価シーンの親MelvefenPlayerに登録できる形に整形する処理（プレイモードに応じてアニメのラベル名を変更する処理）
        /// </summary>
        /// <param name="labelName">整形前のラベル名</param>
        /// <returns>整形後のラベル名</returns>
        private string GetEvaluationPlayerLabelName(string labelName)
        {
            // Only tutorial_type_2 uses the suffixed labels; "button_in" becomes "button_in2",
            // while other modes use the name unchanged.
            if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_2)
            {
                return labelName + TUTORIAL_LABEL_NAME_ADD_TEXT;
            }
            else
            {
                return labelName;
            }
        }

        /// <summary>
        /// フルコンボのアニメーションの再生処理
        /// </summary>
        private void PlayFullComboAnime()
        {
            // tutorial_type_1 never shows the full combo animation.
            if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
            {
                return;
            }
            WorkLiveDetailData.LiveDetailData detailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];

            // A chart with zero notes never counts as a full combo; with 300 notes a combo of 300
            // plays it, while 299 returns here.
            if (detailData.notesNumber == 0 || SingletonMonoBehaviour<TempData>.instance.liveTemp._combo < detailData.notesNumber)
            {
                return;
            }

            if (_isPlayFullComboAnime == true)
            {
                return;
            }
            // Set before playing so a later call from Skip or the label cannot start it a second
            // time.
            _isPlayFullComboAnime = true;

            // Switches to the full combo motion just long enough to attach its sound callbacks and
            // play it, then returns to the main motion so later Play calls on the evaluation
            // player target the main motion.
            _evaluationPlayer.SetMotion(MOTION_FULL_COMBO);

            FlashOperate.SetLabelCallBackAllStr(_evaluationPlayer.motion, (string seName) =>
            {
                PlaySe(seName, false);
            }, FlMotionActionTypes.Start, SE_BASE_NAME, SE_DIGIT);

            _evaluationPlayer.Play(ANIME_NAME_FULL_COMBO_START);
            _evaluationPlayer.SetResetMode(FlMotion.ResetModeTypes.None);

            _evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
        }

        /// <summary>
        /// 状態の変更
        /// </summary>
        private void ChangeState()
        {
            // Each call moves one step. Wait→Title comes from StartViewProcess, Title→Score from
            // the title animation callback, Score→Button_In from the evaluation text callback, and
            // Button_In→Finish from the button animation callback.
            if (_nowStatus == eLiveResultStatus.Wait)
            {
                _nowStatus = eLiveResultStatus.Title;
                SingletonMonoBehaviour<LiveResultSceneManager>.instance.PlayTitleAnimation(ChangeState);
            }
            else if (_nowStatus == eLiveResultStatus.Title)
            {
                _nowStatus = eLiveResultStatus.Score;
                _evaluationPlayer.gameObject.SetActive(true);
                _charaPlayer.gameObject.SetActive(true);
                // Starting the score animation lets the label callbacks registered in Init fire
                // the evaluation text animations.
                _evaluationPlayer.Play(GetEvaluationPlayerLabelName(ANIME_NAME_RESULT_IN));
                _charaPlayer.Play(ANIME_NAME_RESULT_IN);
                _charaAnimeFlag = true;
            }
            else if (_nowStatus == eLiveResultStatus.Score)
            {
                _nowStatus = eLiveResultStatus.Button_In;

                // In tutorial_type_1 there is no OK button stage: the state goes straight to
                // Finish, skipping is disabled and the tutorial overlay takes over.
                if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
                {
                    _nowSkipStatus = eSkipState.Finish;
                    _nowStatus = eLiveResultStatus.Finish;
                    _nextButton.gameObject.SetActive(false);
                    _tutorialClass.StartTutorial();
                }
                else
                {
                    _buttonParent.GameObject.SetActive(true);

                    _nextButton.gameObject.SetActive(true);

                    // The collider stays off while the button animates in and is enabled only when
                    // the character player's button_in finishes and calls ChangeState again.
                    SetButtonColliderEnable(false);

                    _evaluationPlayer.Play(GetEvaluationPlayerLabelName(ANIME_NAME_BUTTON_IN));
                    _charaPlayer.Play(ANIME_NAME_BUTTON_IN, ChangeState);
                }
            }
            else if (_nowStatus == eLiveResultStatus.Button_In)
            {
                // Final step; clicks on the button are accepted from here because
                // OnClickNextButton checks for Finish.
                SetButtonColliderEnable(true);
                _nowSkipStatus = eSkipState.Finish;
                _nowStatus = eLiveResultStatus.Finish;
            }
        }

        // コールバック
        /// <summary>
        /// 評価テキストのアニメ終了のコールバック
        /// </summary>
        private void OnCallbackEvaluationTextAnime()
        {
            // Ignored once the state is Button_In or later, including after Skip has already set
            // Finish.
            if (_nowStatus < eLiveResultStatus.Button_In)
            {
                ChangeState();
            }
        }

        /// <summary>
        /// スキップ
        /// </summary>
        private void Skip()
        {
            // Runs once: setting Finish here also stops Update from calling Skip again.
            if (_nowSkipStatus == eSkipState.ByFinish)
            {
                // Jumps straight to Finish, bypassing Button_In, so the button is enabled
                // immediately below.
                _nowStatus = eLiveResultStatus.Finish;
                _nowSkipStatus = eSkipState.Finish;
                _evaluationMainText.ForceFinishAnimation();

                // Shows the full combo on skip if it qualifies and was not already played by its
                // label.
                PlayFullComboAnime();

                // Plays the score voice if the animation had not reached it yet; the empty name is
                // ignored on the voice path.
                PlaySe(string.Empty, true);

                _charaAnimeFlag = false;
                // Vector4.one converts to opaque white, restoring the image once it no longer
                // follows its plane.
                _charaStand.color = Vector4.one;

                // The tutorial mode shows no button and hands over to the tutorial overlay, but
                // still jumps both players to their end labels.
                if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
                {
                    _nextButton.gameObject.SetActive(false);
                    _tutorialClass.StartTutorial();
                    _charaPlayer.SetMotion(MOTION_CHARA_MAIN);
                    _charaPlayer.Play(ANIME_NAME_END);

                    _evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
                    _evaluationPlayer.Play(GetEvaluationPlayerLabelName(ANIME_NAME_SCORE_COUNT_END));
                    return;
                }

                _buttonParent.GameObject.SetActive(true);

                _nextButton.gameObject.SetActive(true);

                SetButtonColliderEnable(true);
                _charaPlayer.SetMotion(MOTION_CHARA_MAIN);
                _charaPlayer.Play(ANIME_NAME_END);

                _evaluationPlayer.SetMotion(MOTION_EVALUATION_MAIN);
                // Plays the end label on both main motions so the screen lands in its final layout
                // without the counting animations.
                _evaluationPlayer.Play(GetEvaluationPlayerLabelName(ANIME_NAME_END));
            }
        }

        /// <summary>
        /// 効果音の再生
        /// </summary>
        /// <param name="seName">パック名以降の効果音の名前</param>
        /// <param name="voiceFlag">声の効果音を使用するか</param>
        private void PlaySe(string seName, bool voiceFlag = false)
        {
            // Voice requests are honoured only once per view; later ones return immediately.
            if (voiceFlag == true)
            {
                if (_isPlayVoice == true)
                {
                    return;
                }

                _isPlayVoice = true;

                WorkLiveDetailData.LiveDetailData detailData = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[(int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId];
                WorkCardData.CardData unitCard = SingletonMonoBehaviour<TempData>.instance.liveTemp._unitCardData[0];

                // tutorial_type_1 always plays the Live_ScoreS voice, whatever the score.
                if (SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
                {
                    SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara(unitCard.GetCharaId(), eCharaVoiceCueId.Live_ScoreS);
                }
                else
                {
                    // The score is converted to a star count: 1 plays C, 2 plays B, 3 plays A and
                    // 4 plays S; any other value, such as 0, plays D.
                    int star = detailData.GetInputScoreReward(SingletonMonoBehaviour<TempData>.instance.liveTemp._score);
                    if (star == 1)
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara(unitCard.GetCharaId(), eCharaVoiceCueId.Live_ScoreC);
                    }
                    else if (star == 2)
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara(unitCard.GetCharaId(), eCharaVoiceCueId.Live_ScoreB);
                    }
                    else if (star == 3)
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara(unitCard.GetCharaId(), eCharaVoiceCueId.Live_ScoreA);
                    }
                    else if (star == 4)
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara(unitCard.GetCharaId(), eCharaVoiceCueId.Live_ScoreS);
                    }
                    else
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlayVoiceChara(unitCard.GetCharaId(), eCharaVoiceCueId.Live_ScoreD);
                    }
                }
            }
            else
            {
                // Non-voice sounds are played by name from the "se_common_dl" pack.
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName("se_common_dl", seName);
            }
        }

        /// <summary>
        /// ボタンのコライダーの有効無効処理
        /// </summary>
        /// <param name="isEnable"></param>
        private void SetButtonColliderEnable(bool isEnable)
        {
            // A missing collider is skipped silently, so the button remains usable only through
            // its other state.
            if (_buttonCollider != null)
            {
                _buttonCollider.enabled = isEnable;
            }
        }

        // ボタン系
        /// <summary>
        /// 次のシーンのボタンを押したときの処理
        /// </summary>
        private void OnClickNextButton()
        {
            // Clicks are ignored before Finish and after PrepareEndView sets Next_Scene; disabling
            // the button and collider blocks a second press.
            if (_nowStatus == eLiveResultStatus.Finish)
            {
                _nextButton.enabled = false;
                SetButtonColliderEnable(false);

                SingletonMonoBehaviour<LiveResultSceneManager>.instance.ChangeView(LiveResultSceneManager.eViewId.Live_Result_Status);
            }
        }

        /// <summary>
        /// 1フレーム待ってから状態の遷移を行う
        /// </summary>
        /// <returns></returns>
        IEnumerator WaitChangeState()
        {
            // Waits one frame before advancing the state machine.
            yield return null;
            ChangeState();
        }

        /// <summary>
        /// 終了の準備
        /// </summary>
        public override void PrepareEndView()
        {
            // Next_Scene makes OnClickNextButton ignore further clicks and starts colour copying
            // in Update for the fade-out.
            _nowStatus = eLiveResultStatus.Next_Scene;
            _isSceneChangeAnime = true;

            // Only the evaluation player carries the completion callback, so the view ends when
            // its exit animation finishes.
            _evaluationPlayer.Play(GetEvaluationPlayerLabelName(ANIME_NAME_SCENE_OUT), FinishSceneOutAnime);
            _charaPlayer.Play(ANIME_NAME_SCENE_OUT);
        }

        /// <summary>
        /// シーン終了演出のアニメが終了時にシーン遷移する
        /// </summary>
        void FinishSceneOutAnime()
        {
            SingletonMonoBehaviour<LiveResultSceneManager>.instance.EndView();
        }
    }
}
