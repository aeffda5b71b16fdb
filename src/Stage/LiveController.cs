/*
 * Sets up and runs one live (rhythm stage) session as a scene singleton, with most session state
 * shared through the TempData.liveTemp singleton. Awake fixes the frame rate, seeds and records
 * the random generator, redirects tutorial sessions to a fixed song and low quality, and decides
 * which load flags start complete. Start creates optional debug labels and fetches the UI camera,
 * and Update then runs a fixed sequence of per-frame steps. Before loading,
 * MakeReserveLoadAssetBundleList resolves the live and detail data, sets the member count, and
 * appends the asset bundle names to fetch. SetIdolCenter can reorder the unit's card and dress
 * arrays for multi-party play.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// ライブコントローラクラス
	/// </summary>
	public partial class LiveController : SingletonMonoBehaviour<LiveController>
	{
		/// <summary>
		/// リハーサルの時の背景の背景画像IDが入っていない時に利用する画像ID
		/// </summary>
		private const int REHEARSAL_BACKGROUND_IMAGE_ID = 0;
		/// <summary>
		/// フレームを分割して実行するメソッドを実行する間隔定数
		/// </summary>
		private const int ANALYZE_FRAME = 3;

		/// <summary>
		/// 目標フレームレート
		/// </summary>
		private const int NUM_TARGETFRAMERATE = 60;

		/// <summary>
		/// ローディング完了待ちのタイムアウト時間
		/// </summary>
		private const float WAIT_CREATE_TIME_OUT = 60F;

		#region Notes
		/// <summary>
		/// ノートの最大数
		/// </summary>
		private const int NUM_NOTE_MAX = 50;

		/// <summary>
		/// リボンメッシュの最大数
		/// </summary>
		private const int NUM_RIBONMESH_COUNT = 20;

		/// <summary>
		/// フリックメッシュの最大数
		/// </summary>
		private const int NUM_FLICKMESH_COUNT = 30;

		/// <summary>
		/// ノートが作られるソート位置（裏側に作って見えないようにしておくための被写界深度用）
		/// </summary>
		private const int NUM_READY_SORT = 1000;
		#endregion

		#region Invincible
		/// <summary>
		/// 無敵状態の時間
		/// </summary>
		public const float NUM_INVINCIBLE_TIME = 3F;
		#endregion

		#region UI
		/// <summary>
		/// ライブ終了後、リザルトへ遷移する時間間隔
		/// </summary>
		private const float NUM_LIVEEND_TIME = 4F;

		/// <summary>
		/// ポーズのアイコン
		/// </summary>
		private const string STR_POSE_ICON = "icon_symbol_05";

		/// <summary>
		/// スキップのアイコン
		/// </summary>
		private const string STR_SKIP_ICON = "icon_symbol_03";

		/// <summary>
		/// ポーズボタン背景
		/// </summary>
		private const string STR_POSEBUTTON_IMAGENAME = "button_white_02";

		/// <summary>
		/// ポーズボタン上のアイコン
		/// </summary>
		private const string STR_POSEICON_IMAGENAME = "icon_symbol_05";

		/// <summary>
		/// ポーズボタンを有効にするまで待つ時間
		/// </summary>
		const float WAIT_TIME_ENABLE_PAUSE_BUTTON = 0.1f;

		/// <summary>
		/// 背景横幅
		/// </summary>
		private const int BG_WIDTH = 1280;

		/// <summary>
		/// 背景縦幅
		/// </summary>
		private const int BG_HEIGHT = 824;

		/// <summary>
		/// 立ち絵幅
		/// </summary>
		private const int CHARA_WIDTH = 256;

		/// <summary>
		/// シアルームの画像横幅
		/// </summary>
		private const int CYALUME_WIDTH = 1280;

		/// <summary>
		/// シアルームの画像縦幅
		/// </summary>
		private const int CYALUME_HEIGHT = 175;

		#endregion UI

		/// <summary>
		/// UIルート
		/// </summary>
		[SerializeField]
		private UIRoot _uiRoot;

		/// <summary>
		/// ライブ用2DカメラのtkCamera
		/// </summary>
		[SerializeField]
		private tk2dCamera _tk2dCamera;

		/// <summary>
		/// 判定カメラのアンカー(2Dモード判定カメラ)
		/// </summary>
		[SerializeField]
		private tk2dCameraAnchor _upperCenterAnchor;

		/// <summary>
		/// 判定カメラのアンカー(3Dモード判定カメラ)
		/// </summary>
		[SerializeField]
		private tk2dCameraAnchor _lowerCenterAnchor;

		/// <summary>
		/// 上画面UI panel
		/// </summary>
		[SerializeField]
		private GameObject _liveUIParent_Upper;

		/// <summary>
		/// 下画面UI panel
		/// </summary>
		[SerializeField]
		private GameObject _liveUIParent_Lower;

		/// <summary>
		/// ノート用のパネル
		/// </summary>
		[SerializeField]
		private GameObject _notePanel;

		/// <summary>
		/// HPゲージ
		/// </summary>
		[SerializeField]
		private HpGauge _hpGauge;

		/// <summary>
		/// スコアゲージ
		/// </summary>
		[SerializeField]
		private ScoreGauge _scoreGauge;

		/// <summary>
		/// コンボ数表示
		/// </summary>
		[SerializeField]
		private ComboDisplay _comboDisplay;

		/// <summary>
		/// カットイン
		/// </summary>
		[SerializeField]
		private CutIn _cutin;

		/// <summary>
		/// グレード演出
		/// </summary>
		[SerializeField]
		private GradeEffect _grade;

		/// <summary>
		/// リボン用のパネル
		/// </summary>
		[SerializeField]
		private GameObject _ribonPanel;

		/// <summary>
		/// 楽曲情報
		/// </summary>
		[SerializeField]
		private MusicInfo _musicInfo;

		/// <summary>
		/// スキップボタン&ポーズボタン
		/// </summary>
		[SerializeField]
		private tk2dButton _pauseButton;

		/// <summary>
		/// ポーズボタンの上にあるアイコン
		/// </summary>
		[SerializeField]
		private tk2dSprite _pauseIcon;

		/// <summary>
		/// 背景
		/// </summary>
		[SerializeField]
		private tk2dSprite _2dBg;

		/// <summary>
		/// 背景シアルーム
		/// </summary>
		[SerializeField]
		private tk2dSprite _2dBgCyalume;

		/// <summary>
		/// キャラクター
		/// </summary>
		[SerializeField]
		private tk2dSprite[] _2dCharacter;

		/// <summary>
		/// 3Dディレクター
		/// </summary>
		[SerializeField]
		private GameObject _3dDirector;

		/// <summary>
		/// ノートライン
		/// </summary>
		[SerializeField]
		private NoteLine _noteLine;

		/// <summary>
		/// チュートリアル(画面に張り付くやつ)
		/// </summary>
		[SerializeField]
		private LiveTutorial _tutorial;

		/// <summary>
		/// ポーズ
		/// </summary>
		[SerializeField]
		private Pose _pose;

		/// <summary>
		/// コンティニュー
		/// </summary>
		[SerializeField]
		private Continue _continue;

		/// <summary>
		/// 結果などで出る汎用ダイアログ(最前面画面固定)
		/// </summary>
		[SerializeField]
		private LiveSimplePopup _liveSimplePopup;

		/// <summary>
		/// ライブ2Dカメラのtk2dカメラ
		/// </summary>
		[SerializeField]
		private tk2dCamera _tutorialTk2dCamera;
		
		/// <summary>
		/// ライブ2Dカメラのアンカー
		/// </summary>
		[SerializeField]
		private tk2dCameraAnchor _tutorialTk2dCameraAnchor;

		/// <summary>
		/// ノートPrefab(プレイモードによる違い、色による違い、状態による違い)
		/// </summary>
		[SerializeField]
		private Note _notePrefab;

		/// <summary>
		/// リボンPrefab
		/// </summary>
		[SerializeField]
		private RibonMesh _ribonPrefab;

		/// <summary>
		/// 光リボンPrefab
		/// </summary>
		[SerializeField]
		private RibonMesh _ribonLightPrefab;

		/// <summary>
		/// フリックPrefab
		/// </summary>
		[SerializeField]
		private FlickMesh _flickPrefab;

		/// <summary>
		/// 光フリックPrefab
		/// </summary>
		[SerializeField]
		private FlickMesh _flickLightPrefab;

		/// <summary>
		/// スライドのリボン画像
		/// </summary>
		[SerializeField]
		private SlideNoteRibbonImage _slideNoteRibbon;

		/// <summary>
		/// SkillBoardLife
		/// </summary>
		[SerializeField]
		private tk2dSprite _skillBoard_Life;

		/// <summary>
		/// SkillBoardScore
		/// </summary>
		[SerializeField]
		private tk2dSprite _skillBoard_Score;

		/// <summary>
		/// SkillBoardCombo
		/// </summary>
		[SerializeField]
		private tk2dSprite _skillBoard_Combo;

		/// <summary>
		/// マルチパーティオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _multiPartyObject;

		/// <summary>
		/// 背景(Combo AppealBG, AppealBG, Rainbow)
		/// </summary>
		[SerializeField]
		private Live2DBgAnime _bg2DAnime;

		/// <summary>
		/// キャラクター
		/// </summary>
		[SerializeField]
		private Live2DCharacter[] _2dCharacterAnime;

		/// <summary>
		/// デバックライン
		/// </summary>
		[SerializeField]
		private GameObject _debugObject;

		/// <summary>
		/// TimeのUILabel
		/// </summary>
		[SerializeField]
		private UILabel _timeLabel;

		/// <summary>
		/// デバックする時に設定する情報のタイトル
		/// </summary>
		[SerializeField]
		private UILabel _debugLabelInfo;
		/// <summary>
		/// デバッグ用の文字列表示の数
		/// </summary>
		[SerializeField]
		private int _debugLabelCount;
		/// <summary>
		/// Filled in Start with _debugLabelCount clones of _debugLabelInfo; it stays null when the
		/// count is zero or the template is unset, so any reader must null-check it.
		/// </summary>
		private UILabel[] _debugLabelInfoInstances;

		/// <summary>
		/// シアルームの管理クラス
		/// </summary>
		private Stage.Cyalume.CyalumeController2D _cyalume = null;

		/// <summary>
		/// Ready
		/// </summary>
		private MelvefenPlayer _ready = null;

		/// <summary>
		/// フルコンボ成功
		/// </summary>
		private MelvefenPlayer _fullCombo = null;

		/// <summary>
		/// ライブクリア
		/// </summary>
		private MelvefenPlayer _liveClear = null;

		/// <summary>
		/// ライブ失敗
		/// </summary>
		private MelvefenPlayer _liveFailure = null;

		/// <summary>
		/// LiveUI画像アトラス
		/// </summary>
		private tk2dSpriteCollectionData _liveUICollection = null;

		/// <summary>
		/// 加算したLiveUI画像アトラス
		/// </summary>
		private tk2dSpriteCollectionData _liveUIAddCollection = null;

		/// <summary>
		/// 音楽が再生されてからの時間
		/// </summary>
		private float _musicTime = 0.0f;

		/// <summary>
		/// タイミング調整値を考慮していないときの音楽が再生されてからの時間
		/// </summary>
		private float _musicTimeIgnoredTimingAdjust = 0.0f;

		/// <summary>
		/// 選択された TrumpId (キャラカードID)
		/// </summary>
		private int _selectLiveId;

		/// <summary>
		/// 選択された TrumpDetailId (キャラカードリミット・ライブスキル・ファン応援・余興など)
		/// </summary>
		private int _selectLiveDetailId;

		/// <summary>
		/// 選択されたクオリティ
		/// </summary>
		private LocalData.OptionData.eQualityType _selectQualityType;

		/// <summary>
		/// 楽曲情報の表示フラグ
		/// </summary>
		private bool _isAppearMusicInfo = false;

		/// <summary>
		/// 終了情報
		/// </summary>
		private bool[] _endCheck = new bool[3];
		
		/// <summary>
		/// Musicの終了
		/// </summary>
		private bool _endMusic = false;

		/// <summary>
		/// 楽曲の終了
		/// </summary>
		private bool _endMusicScore = false;
		/// <summary>
		/// 汎用的なSEidを使用する
		/// </summary>
		private bool _isUseLiveCommonSe = false;
		/// <summary>
		/// 体力の最大値
		/// </summary>
		private int _hpMax = 0;

		/// <summary>
		/// コンボ数
		/// </summary>
		private int _combo = 0;

		/// <summary>
		/// 総ノート数
		/// </summary>
		private int _totalAppear = 0;

		/// <summary>
		/// グレード演出時のポイント
		/// </summary>
		private float _gradePoint = 0.0f;
		
		/// <summary>
		/// コンティニューを利用したかのフラグ
		/// </summary>
		private bool _useContinueDataFlag;
		
		/// <summary>
		/// 保存されたコンティニューデータにあるキーで消したかのフラグ
		/// </summary>
		private bool _finishedContinueLastNote;

		/// <summary>
		/// タッチ音ON/OFF
		/// </summary>
		private bool _touchSound;
		/// <summary>
		/// Two gates apply before the stored flag is returned. In commu lives only
		/// liveTemp._isTouchSound is checked, and the player's option is ignored. In all other
		/// lives only LocalData's isTouchSound option is checked. If the active gate is off the
		/// result is false, whatever was last assigned.
		/// </summary>
		public bool touchSound
		{
			get
			{
				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				// Liveコミュ用
				if(liveTemp.isCommu)
				{
					// Both branches return here, so a commu live never reaches the LocalData
					// option below.
					if(!liveTemp._isTouchSound)
					{
						return false;
					}
					else
					{
						return _touchSound;
					}
				}

				// Non-commu path: a disabled option overrides the stored flag, so setting
				// touchSound = true cannot switch sound on while the option is off.
				LocalData localData = SingletonMonoBehaviour<LocalData>.instance;
				if(!localData.option.isTouchSound)
				{
					return false;
				}
				return _touchSound;
			}
			set
			{
				// Only the raw flag is stored; the gates are re-read on every get, so an option
				// change takes effect on the next read.
				_touchSound = value;
			}
		}

		/// <summary>
		/// ノートの使っている時間
		/// </summary>
		private float _noteUseTime;
		/// <summary>
		/// Read-only outside the class; only the class itself can change the backing field.
		/// </summary>
		public float noteUseTime
		{
			get
			{
				return _noteUseTime;
			}
		}

		/// <summary>
		/// 画面にノートが出ている時間情報
		/// </summary>
		private int _liveNoteType;
		public int liveNoteType
		{
			get
			{
				return _liveNoteType;
			}
		}

		/// <summary>
		/// 判定をチェックするカメラ上のポジションY
		/// </summary>
		private float[] _slideJudgeCheckPosYArray;
		/// <summary>
		/// Returns the array itself rather than a copy, so a caller that writes elements changes
		/// the values this class sees.
		/// </summary>
		public float[] slideJudgeCheckPosYArray
		{
			get { return _slideJudgeCheckPosYArray; }
		}
		/// <summary>
		/// カメラ用アンカークラスの判定情報分のポジション
		/// </summary>
		private float _slideJudgeJointCheckPosY;
		public float slideJudgeJointCheckPosY
		{
			get { return _slideJudgeJointCheckPosY; }
		}

		/// <summary>
		/// 残りライフの値
		/// </summary>
		public int hp { get { return _hpGauge.param; } }

		/// <summary>
		/// 無敵状態中か
		/// </summary>
		private bool isInvincible { get { return _invincibleTime > 0; } }
		/// <summary>
		/// 無敵状態にしている時間
		/// </summary>
		private float _invincibleTime = 0;

		/// <summary>
		/// 画面タッチが連続で起こったかを確認し、制御する時間
		/// </summary>
		private int _sleepTimeOut = 0;		

		/// <summary>
		/// ライブ終了後の行き先
		/// </summary>
		private StageSceneDefine.eViewId _nextViewId;

		/// <summary>
		/// 汎用的な場合の左右のSe
		/// </summary>
		private int _liveSeType;
		/// <summary>
		/// Read-only view of the common left/right SE type; only the class can change it.
		/// </summary>
		public int liveSeType
		{
			get{
				return _liveSeType;
			}
		}

		/// <summary>
		/// 終了情報：ノートの作成終了
		/// </summary>
		private bool _createFinishNote = false;
		
		/// <summary>
		/// 終了情報：リボンの作成終了
		/// </summary>
		private bool _createFinishRibbon = false;

		/// <summary>
		/// 終了情報：フリックメッシュの作成終了
		/// </summary>
		private bool _createFinishFlickMesh = false;

		/// <summary>
		/// マルチライブクラス
		/// </summary>
		private LiveMultiParty _liveMultiParty = null;

		/// <summary>
		/// 全ての残ったキー情報の削除が行われたかどうかのフラグ
		/// </summary>
		private bool _lastSyncNotesReserveErased = false;

		/// <summary>
		/// リプレイ用にPlayMode時のクオリティ情報を保持する。
		/// </summary>
		private LocalData.OptionData.eQualityType _playModeQuality;

		/// <summary>
		/// 最後に発動したスキル情報
		/// </summary>
		private WorkCardData.LiveSkillData _lastSkillData = null;
		/// <summary>
		/// Starts as null and stays null until the class records a skill, so callers must handle
		/// null.
		/// </summary>
		public WorkCardData.LiveSkillData lastSkillData { get { return _lastSkillData; } }

		/// <summary>
		/// 歌詞の管理クラス
		/// </summary>
		private LyricsManager _lyricsManager;

		/// <summary>
		/// 選択されている曲情報データ
		/// </summary>
		private WorkLiveData.LiveData _liveData = null;
		/// <summary>
		/// Null until MakeReserveLoadAssetBundleList resolves it from WorkDataManager or builds a
		/// fallback entry.
		/// </summary>
		public WorkLiveData.LiveData liveData { get { return _liveData; } }

		/// <summary>
		/// 選択されている曲の詳細難易度とかの情報
		/// </summary>
		private WorkLiveDetailData.LiveDetailData _liveDetailData = null;
		/// <summary>
		/// Same lifecycle as liveData: null until MakeReserveLoadAssetBundleList runs.
		/// </summary>
		public WorkLiveDetailData.LiveDetailData liveDetailData { get { return _liveDetailData; } }

		/// <summary>
		/// 楽曲情報
		/// </summary>
		[SerializeField]
		private MusicScore _musicScore = new MusicScore();
		/// <summary>
		/// Serialized and initialised with a new instance, so it starts as an instance rather than
		/// null.
		/// </summary>
		public MusicScore musicScore { get { return _musicScore; } }

		/// <summary>
		/// 2dアニメセッティング情報
		/// </summary>
		[SerializeField]
		private Live2DAnimeScore _live2dAnimeScore = new Live2DAnimeScore();
		public Live2DAnimeScore live2dAnimeScore { get { return _live2dAnimeScore; } }

		/// <summary>
		/// キャラクタのUI立ち位置情報に紐づいている画像情報
		/// </summary>
		private Texture[] _characterTexture = new Texture[5];
		/// <summary>
		/// Each of the three texture arrays has 5 slots, the upper bound MemberUnitNumber allows.
		/// The getters hand out the arrays themselves, so callers fill them in place.
		/// </summary>
		public Texture[] characterTexture { get { return _characterTexture; } }
		/// <summary>
		/// センターカードの立ち絵画像
		/// </summary>
		private Texture[] _cardTexture = new Texture[5];
		public Texture[] cardTexture { get { return _cardTexture; } }
		/// <summary>
		/// ステージ用のカード絵画像
		/// </summary>
		private Texture[] _stageCardTexture = new Texture[5];
		public Texture[] stageCardTexture { get { return _stageCardTexture; } }

		/// <summary>
		/// 背景画像
		/// </summary>
		private Texture _bgTexture;
		/// <summary>
		/// 背景画像取得
		/// </summary>
		public Texture bgTexture { get { return _bgTexture; } }
		/// <summary>
		/// 背景のアトラス情報
		/// </summary>
		private tk2dSpriteCollectionData _bgCollection;

		/// <summary>
		/// 背景画像(シアルーム)
		/// </summary>
		private Texture _bgTextureCyalume;
		/// <summary>
		/// 背景画像取得(シアルーム)
		/// </summary>
		public Texture bgTextureCyalume { get { return _bgTextureCyalume; } }
		/// <summary>
		/// 背景のアトラス情報(シアルーム)
		/// </summary>
		private tk2dSpriteCollectionData _bgCyalumeCollection;

		/// <summary>
		/// フレーム分割実行用のカウンター
		/// </summary>
		private int _analyzeCounter;

		/// <summary>
		/// MusicScoreの拡張
		/// </summary>
		private LiveMusicScoreExtension _liveMusicScoreExtension = new LiveMusicScoreExtension();
		/// <summary>
		/// Starts as a fresh instance; the getter returns that same object.
		/// </summary>
		public LiveMusicScoreExtension liveMusicScoreExtension { get { return _liveMusicScoreExtension; } }

		/// <summary>
		/// Defaults to 5 until MakeReserveLoadAssetBundleList sets it from the live data.
		/// </summary>
		private int _numMemberUnit = 5;
		public int MemberUnitNumber
		{
			set
			{
				// Out-of-range values fall back to 5, not to the nearest bound. For example, 0
				// gives 5, 7 gives 5, and 3 stays 3. Pause2DAnime indexes _2dCharacterAnime up to
				// this count, so that array must hold at least this many entries.
				_numMemberUnit = (value < 1 || 5 < value) ? 5 : value;
			}
			get { return _numMemberUnit; }
		}

		/// <summary>
		/// キャラクターのパラメータ
		/// </summary>
		private LiveCharacterParam[] _characterParams = new LiveCharacterParam[6];

		/// <summary>
		/// ロード完了フラグ
		/// </summary>
		private bool[] _loadComplete = new bool[2];

		/// <summary>
		/// Holds 91 entries that fall steadily from 2.7 to 0.50. The first 30 drop by 0.03, the
		/// next 56 by 0.02, and the last 5 by 0.04. Any index outside 0..90 throws.
		/// </summary>
		readonly float[] NUM_NOTESPEED = new float[]{
			2.7f, 2.67f, 2.64f, 2.61f, 2.58f, 2.55f, 2.52f, 2.49f, 2.46f, 2.43f,
			2.40f, 2.37f, 2.34f, 2.31f, 2.28f, 2.25f, 2.22f, 2.19f, 2.16f, 2.13f,
			2.10f, 2.07f, 2.04f, 2.01f, 1.98f, 1.95f, 1.92f, 1.89f, 1.86f, 1.83f,
			1.80f, 1.78f, 1.76f, 1.74f, 1.72f, 1.70f, 1.68f, 1.66f, 1.64f, 1.62f,
			1.60f, 1.58f, 1.56f, 1.54f, 1.52f, 1.50f, 1.48f, 1.46f, 1.44f, 1.42f,
			1.40f, 1.38f, 1.36f, 1.34f, 1.32f, 1.30f, 1.28f, 1.26f, 1.24f, 1.22f,
			1.20f, 1.18f, 1.16f, 1.14f, 1.12f, 1.10f, 1.08f, 1.06f, 1.04f, 1.02f,
			1.00f, 0.98f, 0.96f, 0.94f, 0.92f, 0.90f, 0.88f, 0.86f, 0.84f, 0.82f,
			0.80f, 0.78f, 0.76f, 0.74f, 0.72f, 0.70f, 0.66f, 0.62f, 0.58f, 0.54f,
			0.50f
		};

		/// <summary>
		/// レベル別のノーマル当たり(移動時にタップを押した場合を含む)のダメージ数値<br />
		/// 難易度毎にこの配列の値をスライドさせて使う
		/// </summary>
		readonly int[] NUM_DAMAGE_BAD = new int[]{
			6,
			7,
			9,
			12,
			12
		};

		/// <summary>
		/// レベル別のノーマルmissのダメージ数値<br />
		/// 難易度毎にこの配列の値をスライドさせて使う
		/// </summary>
		readonly int[] NUM_DAMAGE_MISS = new int[]{
			10,
			12,
			15,
			20,
			20
		};

		/// <summary>
		/// レベル別のフリック当たり(移動時にタップを押した場合を含む)のダメージ数値<br />
		/// 難易度毎にこの配列の値をスライドさせて使う
		/// </summary>
		readonly int[] NUM_DAMAGE_BAD_FLICK = new int[]{
			3,
			4,
			5,
			6,
			6
		};

		/// <summary>
		/// レベル別のフリックmissのダメージ数値<br />
		/// 難易度毎にこの配列の値をスライドさせて使う
		/// </summary>
		readonly int[] NUM_DAMAGE_MISS_FLICK = new int[]{
			5,
			6,
			8,
			10,
			10
		};

		// ノート管理配列
		private List<Note> _checkkeys = new List<Note>();
		// スキル発動したキャラクターのリスト
		private List<CharacterButton> _skillAppearList = new List<CharacterButton>();
		// スキルブースト発動したキャラクターのリスト
		private List<CharacterButton> _skillBoostAppearList = new List<CharacterButton>();
		// バックキーの入力を受け付けるか
		private bool _isEnablePushBackKey = true;
		// 表示された全てのノート
		private List<Note> _musicNotes = new List<Note>();
		// 出さないといけないノート
		private MusicScoreKey[] _longMusiScoreKeyStart = new MusicScoreKey[5];
		/// <summary>
		/// Fixed sizes: 5 long-note start slots and 32 slide start slots; indexing past either
		/// throws.
		/// </summary>
		private MusicScoreKey[] _longSlideMusiScoreKeyStart = new MusicScoreKey[32];

		/// <summary>
		/// 削除予定のノートのキー情報を登録しておく、Updateを抜ける前に削除する。(リボンを処理してから削除するため)
		/// </summary>
		private List<MusicScoreKey> _reserveEraseKey = new List<MusicScoreKey>();

		// ノートのメッシュ情報
		private List<RibonMesh> _ribons = new List<RibonMesh>();
		private List<FlickMesh> _flicks = new List<FlickMesh>();

		/// <summary>
		/// UIカメラ
		/// </summary>
		private Camera _UICamera;

		/// <summary>
		/// Linear curve through (0,0) and (1,1); for t in 0..1 it evaluates to t itself, for
		/// example 0.25 gives 0.25.
		/// </summary>
		readonly AnimationCurve SIMPLE_CURVE = new AnimationCurve(
			new Keyframe(0f, 0f), new Keyframe(1f, 1f)
		);

		//_taskRequestFlagsの配列番号
		private enum eLoadCategory
		{
			/// <summary>
			/// The values are Assets = 0, Textures = 1 and MAX = 2. MAX sizes both BitArrays, but
			/// _loadComplete uses a literal length of 2, so adding a category means enlarging that
			/// array as well.
			/// </summary>
			Assets
			, Textures
			, MAX
		}
		//ロード制御スキル配列
		private System.Collections.BitArray _taskRequestFlags = new System.Collections.BitArray((int)eLoadCategory.MAX);
		//お試しチュートリアル用
		private System.Collections.BitArray _tourTaskRequestFlags = new System.Collections.BitArray((int)eLoadCategory.MAX);

		#region Live

		/// <summary>
		/// Exposes the serialized anchors directly; assigning them happens only in the inspector.
		/// </summary>
		public tk2dCameraAnchor upperCenterAnchor { get { return _upperCenterAnchor; } }
		public tk2dCameraAnchor lowerCenterAnchor { get { return _lowerCenterAnchor; } }

		/// <summary>
		/// リボン等
		/// </summary>
		public GameObject ribonPanel
		{
			get { return _ribonPanel; }
		}

		/// <summary>
		/// ノートライン
		/// </summary>
		public NoteLine noteLine
		{
			get { return _noteLine; }
		}

		/// <summary>
		/// スライドリボンテクスチャ
		/// </summary>
		public SlideNoteRibbonImage slideNoteRibbon
		{
			get { return _slideNoteRibbon; }
		}

		/// <summary>
		/// LiveUI画像アトラス
		/// </summary>
		public tk2dSpriteCollectionData liveUICollection { get { return _liveUICollection; } }
		public tk2dSpriteCollectionData liveUIAddCollection { get { return _liveUIAddCollection; } }

		/// <summary>
		/// ノート画像アトラス
		/// </summary>
		public tk2dSpriteCollectionData liveNoteCollection { get { return _liveNoteCollection; } }

		/// <summary>
		/// ノート画像アトラス
		/// </summary>
		private tk2dSpriteCollectionData _liveNoteCollection = null;

		/// <summary>
		/// 楽曲情報の表示フラグ設定と取得
		/// </summary>
		public bool isAppearMusicInfo
		{
			// Awake clears this to false; other code may set it again through the setter.
			get { return _isAppearMusicInfo; }
			set { _isAppearMusicInfo = value; }
		}
		
		/// <summary>
		/// 楽曲の振りが終了したかの取得
		/// </summary>
		public bool endMusic { get { return _endMusic; } }

		/// <summary>
		/// 楽曲の譜面が終了したかの取得/設定
		/// </summary>
		public bool endMusicScore { get { return _endMusicScore; } set { _endMusicScore = value; } }

		/// <summary>
		/// 汎用的なSEを使用する場合
		/// </summary>
		public bool isUseLiveCommonSe { get { return _isUseLiveCommonSe; } }
		/// <summary>
		/// 体力の最大値取得
		/// </summary>
		public int hpMax { get { return _hpMax; } }
		
		/// <summary>
		/// コンボ数取得
		/// </summary>
		public int combo { get { return _combo; } }

		/// <summary>
		/// グレード演出時のポイント設定と取得
		/// </summary>
		public float gradePoint { get { return _gradePoint; } set { _gradePoint = value; } }
	
		#endregion Live

		/// <summary>
		/// カードID配列の2つの立ち位置を入れ替える
		/// </summary>
		/// <param name="cardIdArray">カードID配列</param>
		/// <param name="position1">入れ替える位置1</param>
		/// <param name="position2">入れ替える位置2</param>
		public static void SwapIdolPosition(ref int[] cardIdArray, int position1, int position2)
		{

			// The guard only rejects null or arrays shorter than 5. The positions themselves are
			// not range-checked, so an index outside the array throws IndexOutOfRangeException.
			if(null == cardIdArray || cardIdArray.Length < 5)
			{
				return;
			}

			// Classic three-step swap. For example, {a,b,c,d,e} with positions 0 and 2 becomes
			// {c,b,a,d,e}. Equal positions leave the array unchanged.
			int tmp = cardIdArray[position1];
			cardIdArray[position1] = cardIdArray[position2];
			cardIdArray[position2] = tmp;

		}

		/// <summary>
		/// UIカメラの切り替え
		/// </summary>
		/// <param name="b"></param>
		private void SetUICameraEnable(bool b)
		{

			// _UICamera is only assigned in Start, so a call before Start changes neither the UI
			// camera nor the background camera.
			if (_UICamera == null) { return; }

			_UICamera.enabled = b;

			// The SceneManager background camera is switched together with the UI camera, so both
			// stay in the same enabled state.
			SceneManager scnMgr = SingletonMonoBehaviour<SceneManager>.instance;
			scnMgr.SetBgCameraEnable(b);
		}

		#region MonoBehaviour functions
		/// <summary>
		/// 初期化
		/// </summary>
		private void Awake()
		{
			// A second LiveController destroys only its own component, not its GameObject. The
			// early return keeps it from also running the setup below, such as subscribing pause
			// button events.
			if (this != SingletonMonoBehaviour<LiveController>.instance)
			{
				Destroy(this);
				return;
			}

			// Cached once; all three are scene-wide singletons read throughout Awake.
			var liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			var local = SingletonMonoBehaviour<LocalData>.instance;
			var am = SingletonMonoBehaviour<AudioManager>.instance;

			//PlayModeクオリティを設定しておく。
			_playModeQuality = liveTemp.playModeQuality;

			// 目標フレームレートを 60fps に制限する
			Application.targetFrameRate = NUM_TARGETFRAMERATE;
			// Unity ignores targetFrameRate while vSync is on, so vSync is turned off here for the
			// 60 fps cap to take effect.
			QualitySettings.vSyncCount = 0;

			// ランダムシード値の初期化
			UnityEngine.Random.seed = System.Environment.TickCount;
			//ライブ情報にシードを記録しておく
			liveTemp._logSkillRandomSeed = UnityEngine.Random.seed;
			//ライブ情報にスキル発動情報を初期化しておく
			for (int i = 0; i < liveTemp._logSkillAppearArray.Length; i++)
			{
				// Each skill appearance slot is zeroed, so log counts from a previous live don't
				// carry into this one. The values are written as ObscuredInt to match the array's
				// element type.
				liveTemp._logSkillAppearArray[i] = (ObscuredInt)0;
			}

			// Tutorial sessions first save the player's real selection in the _select fields. They
			// then force Quality2D_Light into both liveTemp and _playModeQuality, keep the old
			// quality in _oldQuality for later restoring, and redirect both live IDs to 1.
			if (liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.tutorial_type_1)
			{
				// ユーザー情報を書き換えないように、IDを退避する
				_selectLiveId = liveTemp._liveId;
				_selectLiveDetailId = liveTemp._liveDetailId;
				// Tutorial takes the saved quality from liveTemp.playModeQuality; the else branch
				// below takes it from the player's option instead.
				_selectQualityType = liveTemp.playModeQuality;
				// お試しライブを表示する前にクオリティ設定を変更するので、
				// 戻すための値の退避を行う。
				liveTemp._oldQuality = _selectQualityType;

				// 低品質の画質にしてお試しを終了する所で戻す処理をする
				liveTemp.playModeQuality = LocalData.OptionData.eQualityType.Quality2D_Light;
				// _playModeQuality was already copied from liveTemp at the top of Awake, so it
				// must be overwritten here too or it would keep the pre-tutorial quality.
				_playModeQuality = LocalData.OptionData.eQualityType.Quality2D_Light;

				// 固定の楽曲IDを設定する
				liveTemp._liveId = 1;
				liveTemp._liveDetailId = 1;
			}
			else
			{
				_selectQualityType = local.option.quality;
			}

			// Assets always starts incomplete; whether Textures starts complete depends on the
			// mode chosen below.
			_loadComplete[(int)eLoadCategory.Assets] = false;

			// 楽曲停止
			am.ResumeSong();
			am.StopSong();

			// 2D mode and rehearsal have no 3D director, so the texture load counts as done up
			// front and the director is hidden. In 3D mode the director is activated and Textures
			// waits as incomplete.
			if ((liveTemp.Is2DMode()) || liveTemp._isRehearsal)
			{
				_loadComplete[(int)eLoadCategory.Textures] = true;
				_3dDirector.gameObject.SetActive(false);
			}
			else
			{
				_loadComplete[(int)eLoadCategory.Textures] = false;
				_3dDirector.gameObject.SetActive(true);
			}

			// Applies a setting to the UI root before any UI is shown.
			Constants.SetEtoESetting(_uiRoot);

			//ボタンのdownUpイベントにメソッド追加
			tk2dButton button = _pauseButton.GetComponent<tk2dButton>();
			// Only the surviving singleton reaches this point, so the handlers are attached once
			// per scene instance.
			button.ButtonDownEvent += DownPoseButton;
			button.ButtonUpEvent += UpPoseButton;

			// 楽曲情報は一度消しておく
			_isAppearMusicInfo = false;
			// ポーズボタンを一度非表示
			EnablePauseButton(false);

			// マルチプレイ以外の場合
			if(liveTemp._playMode != TempData.LiveTempData.eLivePlayMode.multi_party)
			{
				// Screen-capture notifications are routed to the pause handler in every mode
				// except multi_party, where this callback is not registered.
				SingletonMonoBehaviour<Cute.NativeCallbackReceiver>.instance.AddCallbackScreenCapture(OnTouchPauseButton);
			}

		}

		/// <summary>
		/// ポーズボタン押下用(アイコンを下に)
		/// </summary>
		private void DownPoseButton(tk2dButton source)
		{
			// Only y changes, to -2, while x and z keep their values; UpPoseButton sets y to 2, so
			// the icon moves 4 units between pressed and released.
			Vector3 tmp = _pauseIcon.transform.localPosition;
			tmp.y = -2.0f;
			_pauseIcon.transform.localPosition = tmp;
		}

		/// <summary>
		/// ポーズボタン押下用(アイコンを上に)
		/// </summary>
		private void UpPoseButton(tk2dButton source)
		{
			Vector3 tmp = _pauseIcon.transform.localPosition;
			tmp.y = 2.0f;
			_pauseIcon.transform.localPosition = tmp;
		}

		/// <summary>
		/// 開始処理
		/// </summary>
		private void Start()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// Clears both load request bits; _tourTaskRequestFlags is not touched here.
			_taskRequestFlags.SetAll(false);

			// デバッグ用のラベルを生成する
			if (_debugLabelCount > 0 && _debugLabelInfo != null)
			{
				// Labels stack downward from y = 240 in steps of 25 at x = 172. With a count of 4,
				// for example, they sit at y 240, 215, 190 and 165.
				_debugLabelInfoInstances = new UILabel[_debugLabelCount];
				Vector3 labelPos = Vector3.zero;
				labelPos.x = 172f;
				labelPos.z = 0f;
				for (int i = 0; i < _debugLabelInfoInstances.Length; i++)
				{
					_debugLabelInfoInstances[i] = Instantiate<UILabel>(_debugLabelInfo);
					labelPos.y = 240 - 25 * i;
					// The parent is set before scale and position, so both values are local to
					// _debugObject.
					_debugLabelInfoInstances[i].transform.parent = _debugObject.transform;
					_debugLabelInfoInstances[i].transform.localScale = Vector3.one;
					_debugLabelInfoInstances[i].transform.localPosition = labelPos;
				}
			}
			// The debug object is hidden whether or not any labels were created.
			_debugObject.gameObject.SetActive(false);

			// The TouchEventManager is touched only when an instance already exists.
			if (!SingletonMonoBehaviour<TouchEventManager>.IsInstanceEmpty())
			{
				SingletonMonoBehaviour<TouchEventManager>.instance.isFixedUpdate = true;
			}

			// This is the only assignment of _UICamera shown; until it runs, SetUICameraEnable
			// returns early.
			_UICamera = liveTemp.GetUICamera();
		}

		/// <summary>
		/// ライブ中(更新)
		/// </summary>
		private void Update()
		{
			// Runs in a fixed order each frame. Score and 2D animation timing advance first, then
			// note handling, skill checks and the invincibility timer, then display and music
			// video handling.
			Update_MusicScore();
			Update_2DAnimeScore();

			Update_Notes(false);
			Update_CheckSkill();
			Update_Invincible();

			Update_Display();

			Update_MusicVideo();

			// Needs both the multi_party mode and a created _liveMultiParty; in any other state
			// the multi-party step is skipped.
			if(SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.multi_party && _liveMultiParty != null)
			{
				_liveMultiParty.Update_MultiParty();
			}

			if(null != _lyricsManager)
			{
				// Lyrics receive the current score time once per frame, after every other step has
				// run.
				_lyricsManager.UpdateTime(GetCurrentMusicScoreTime());
			}

		}

		/// <summary>
		/// 2Dアニメストップ
		/// </summary>
		private void Pause2DAnime()
		{
			// Applies only to Quality2D; Quality2D_Light, 3D qualities and rehearsals skip the
			// pause entirely. It pauses the first MemberUnitNumber character animations and then
			// the background animation.
			if (_playModeQuality == LocalData.OptionData.eQualityType.Quality2D)
			{
				if (!SingletonMonoBehaviour<TempData>.instance.liveTemp._isRehearsal)
				{
					for (int i = 0; i < MemberUnitNumber; ++i)
					{
						_2dCharacterAnime[i].Pause();
					}
					_bg2DAnime.Pause();
				}
			}
		}

		/// <summary>
		/// Acts only when liveTemp.isMV is set, and re-applies the target frame rate every frame.
		/// On a mouse or touch press it does one of three things. If a song is playing with a
		/// playing status, it plays the enter SE, then pauses the song and the 2D animation. If a
		/// song is playing with any other status, it does nothing. If no song is playing, it opens
		/// the pause flow.
		/// </summary>
		private void Update_MusicVideo()
		{
			AudioManager am = SingletonMonoBehaviour<AudioManager>.instance;
			TempData cute = SingletonMonoBehaviour<TempData>.instance;
			var liveTemp = cute.liveTemp;

			if (!liveTemp.isMV)
			{
				return;
			}

			cute.SetTargetFrameRate();

			if (Input.GetMouseButtonDown(0))
			{
				if (am.IsPlayingSong())
				{

					if(!am.IsSongStatusPlaying())
					{
						return;
					}

					// 汎用的な音を使用する場合は、入場と同じを使う
					if (_isUseLiveCommonSe)
					{
						// The common enter SE replaces the default one when the live uses common
						// SEs.
						am.PlaySeFromId(SoundDefine.eSeId.Live_Common_Enter, false);
					}
					else
					{
						am.PlaySeFromId(SoundDefine.eSeId.Common_Enter, false);
					}

					am.PauseSong();
					Pause2DAnime();
				}
				else
				{
					OnTouchPauseButton();
				}
			}
		}

		#endregion MonoBehaviour functions

		/// <summary>
		/// Looks up the live by liveTemp._liveId. If the ID is missing from WorkDataManager, it
		/// builds a new LiveData with that ID, so _liveData is never left null. The detail data
		/// below follows the same pattern.
		/// </summary>
		public void MakeReserveLoadAssetBundleList(ref List<string> downloadList)
		{
			WorkDataManager Work = SingletonMonoBehaviour<WorkDataManager>.instance;
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			if (Work.liveData.dicitionary.ContainsKey(liveTemp._liveId))
			{
				_liveData = Work.liveData.dicitionary[liveTemp._liveId];
			}
			else
			{
				_liveData = new WorkLiveData.LiveData();
				_liveData.SetId(liveTemp._liveId, false, false, 0);
			}

			// Goes through the clamping setter, so a member count outside 1..5 from the data
			// becomes 5.
			MemberUnitNumber = _liveData.GetMemberNumber();

			if (Work.liveDetailData.dicitionary.ContainsKey(liveTemp._liveDetailId))
			{
				_liveDetailData = Work.liveDetailData.dicitionary[liveTemp._liveDetailId];
			}
			else
			{
				_liveDetailData = new WorkLiveDetailData.LiveDetailData();
				_liveDetailData.SetId(liveTemp._liveDetailId);
			}

			// 譜面データリストアップ
			switch (liveTemp._playMode)
			{
				// Tutorial sessions always load score 0, so the name is "musicscores_m000.bdb",
				// even though Awake set the live ID to 1. Other modes use the live ID with at
				// least three digits: 12 gives "musicscores_m012.bdb" and 1234 gives
				// "musicscores_m1234.bdb".
				case TempData.LiveTempData.eLivePlayMode.tutorial_type_1:
					downloadList.Add(string.Format("musicscores_m{0:D3}.bdb", 0));
					break;
				default:
					downloadList.Add(string.Format("musicscores_m{0:D3}.bdb", _liveData.GetId()));
					break;
			}

			// 3Dモードの場合はシーズン用の背景も読み込む
			if(liveTemp.Is2DMode() == false && liveTemp._isRehearsal == false)
			{
				// The season bundle is added only in 3D non-rehearsal play, and only when a
				// current season exists and liveTemp allows season backgrounds.
				MasterLiveSeasonData.LiveSeasonData seasonData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveSeasonData.GetNowLiveSeasonData();
				if(seasonData != null && liveTemp.IsAdaptSeasonBgData())
				{
					string assetBundleName = string.Format(Director.LIVE3D_ASSET_3D_LIVE_SEASON_FORAMT, seasonData.id);
					downloadList.Add(assetBundleName);
				}
			}

			// Copies the resolved member count to the 3D director when one exists, so both sides
			// use the same unit size.
			if (liveTemp.isPlayMode3D && Director.instance != null)
			{
				Director back_ground_director = Director.instance;
				back_ground_director.MemberUnitNumber = MemberUnitNumber;
			}
		}

		/// <summary>
		/// マルチライブ時、オプション設定に応じて自分のアイドルをセンターに入れ替える
		/// </summary>
		public void SetIdolCenter()
		{
			// Only multi_party lives are changed. The option is reloaded before isIdolCenter is
			// read, so the latest saved value applies.
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			if(liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.multi_party)
			{
				LocalData.OptionData option = SingletonMonoBehaviour<LocalData>.instance.option;
				option.Load();

				if(option.isIdolCenter)
				{
					//自分のプレイヤーリストから位置情報を取得
					int viewerId = Cute.Certification.ViewerId;
					// Looks up this player's slot in _partyUserList using the certified viewer ID.
					int position = liveTemp._partyUserList[viewerId].position;

					//センターを変更
					if (position != 0)
					{
						int cardId = liveTemp._unitCardId[position];
						liveTemp._unitCardId[position] = liveTemp._unitCardId[0];
						liveTemp._unitCardId[0] = cardId;

						// Dress IDs are swapped at the same indexes as card IDs, so each card
						// keeps its dress.
						int dressID = liveTemp._dressID[position];
						liveTemp._dressID[position] = liveTemp._dressID[0];
						liveTemp._dressID[0] = dressID;
					}

				}
			}
		}
	}
}
