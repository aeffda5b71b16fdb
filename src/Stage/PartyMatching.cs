/*
 * Runs the screen shown before a party live. On a multiplayer entry it joins matching over a
 * socket connection and waits for the matched member list. It then queues the song, score,
 * animation, card and stamp assets for loading, and shows member plates, a stamp chat and a
 * countdown until the live scene opens. A private eState value moves from WaitPhpConnectFinish
 * through matching, download, the ready wait and the scene-change wait to FinishScene; Update, the
 * socket handlers and the coroutines read it to decide what may run. Party data is shared through
 * TempData.liveTemp, mainly _partyUserList keyed by viewer id, and the saved nodeStep in LocalData
 * lets a resumed session skip matching. In single mode the socket is torn down and
 * CheckSingleModeState steps through the same states every frame in place of server responses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;
using LitJson;

namespace Stage
{
	using static Cute.Toolbox;
	/// <summary>ライブ開始前の準備の処理。</summary>
	public class PartyMatching : ViewBase
	{
		/// <summary>カウントダウンアニメの表示優先度。</summary>
		private const int ANIME_COUNT_DOWN_SORT_ORDER = 900;
		/// <summary>カウントダウンのアニメを進める間隔。</summary>
		private const int ANIME_FRAME_DIVISION_NUM = 2;
		/// <summary>フェードイン時のパネルの増加量。</summary>
		private const float ANIME_FADE_IN_ALPHA_TIME = 1f;
		/// <summary>フェードアウト時のパネルの増加量。</summary>
		private const float ANIME_FADE_OUT_ALPHA_TIME = 0.6f;
		/// <summary>アニメが終わったあとに待つ時間。</summary>
		private const float ANIME_WAIT_ALPHA_TIME = 0.2f;
		/// <summary>カウントダウンのアニメの分割数。</summary>
		private const int ANIME_DIVISION_NUM = 30;
		/// <summary>カウントダウンのアニメのオブジェクト名。</summary>
		private const string ANIME_OBJ_NAME = "Anime/Event/Party/pf_fl_eve_countDown_00";
		/// <summary>カウントアニメの名前フォーマット。</summary>
		private const string ANIME_COUNT_NAME = "{0}c";
		/// <summary>カウントアニメの非表示名。</summary>
		private const string ANIME_COUNT_EMPTY_NAME = "num_empty";
		/// <summary>カウントアニメのルートノード。</summary>
		private const string MOTION_ROOT = "MOT_root";
		/// <summary>カウントが1桁だった場合のアニメ。</summary>
		private const string MOTION_COUNT_ONE_DIGIT = "OBJ_num_01/MOT_number";
		/// <summary>カウントが2桁だった場合の1の位のアニメ。</summary>
		private const string MOTION_COUNT_TWO_DIGIT_ONE = "OBJ_num2_01/MOT_number";
		/// <summary>カウントが2桁だった場合の10の位のアニメ。</summary>
		private const string MOTION_COUNT_TWO_DIGIT_TEN = "OBJ_num2_10/MOT_number";

		/// <summary>マッチングキャンセル関連のアニメ時間。</summary>
		private const float MATCHING_CANCEL_ANIME_TIME = 0.3f;

		/// <summary>マッチングキャンセルオブジェクトののフェードアウト時間。</summary>
		private const float MATCHING_CANCEL_FADE_OUT_ANIME_TIME = 0.2f;

		/// <summary>音フェード時間。</summary>
		private const int SOUND_FADE_TIME = 1000;

		/// <summary>難易度リボン名。</summary>
		private const string DIFFICULTY_RIBBON_PATH = "icon_live_difficulty_{0:00}";
		/// <summary>楽曲単位名。</summary>
		private const string MUSIC_ICON_PATH = "icon_type_{0:00}";
		/// <summary>準備完了ボタンボタン。</summary>
		public const string PREPARE_BUTTON_NAME = "button_red_star_04";
		/// <summary>準備完了ボタン。</summary>
		public const string PREPARE_BUTTON_PUSHED_NAME = "button_red_star_04_black";
		/// <summary>準備完了待ちボタン。</summary>
		public const string WAIT_BUTTON_NAME = "button_white_06";
		/// <summary>準備完了待ちボタン。</summary>
		public const string WAIT_BUTTON_PUSHED_NAME = "button_white_06_black";
		/// <summary>クオリティ関連のボタン。3D。</summary>
		private const string QUALITY_3D_ICON_NAME = "icon_button_061";
		/// <summary>クオリティ関連のボタン。2D。</summary>
		private const string QUALITY_2D_ICON_NAME = "icon_button_060";
		/// <summary>3Dテキストの名前。</summary>
		private const string QUALITY_3D_NORMAL_TEXT_NAME = "text_button_034";
		/// <summary>3Dテキストの名前。</summary>
		private const string QUALITY_3D_LIGHT_TEXT_NAME = "text_button_035";
		/// <summary>2Dテキストの名前。</summary>
		private const string QUALITY_2D_NORMAL_TEXT_NAME = "text_button_032";
		/// <summary>2Dテキストの名前。</summary>
		private const string QUALITY_2D_LIGHT_TEXT_NAME = "text_button_033";


		// コメントはeStaticTextCategory.EVENT_MULTIのindex
		/// <summary>タイトル名。</summary>
		private const int INDEX_STR_TITLEBAR_TITLE = 1;
		/// <summary>シーンの説明。</summary>
		private const int INDEX_STR_TITLEBAR_EXPLAIN = 2;
		/// <summary>準備完了ボタンの文言</summary>
		private const int INDEX_STR_LIVE_PREPARE = 3;
		/// <summary>準備完了待ちボタンの文言</summary>
		private const int INDEX_STR_LIVE_WAITING = 4;
		/// <summary>マッチング画面のタイトルの文言。</summary>
		private const int INDEX_STR_MATCHING_TITLE = 27;
		/// <summary>マッチング画面の説明の文言。</summary>
		private const int INDEX_STR_MATCHING_EXPLAIN = 28;
		/// <summary>マッチング画面のカウントの文言。</summary>
		private const int INDEX_STR_MATCHING_COUNT = 31;
		/// <summary>マッチング画面のカウントの説明1の文言。</summary>
		private const int INDEX_STR_MATCHING_COUNT_EXPLAIN_1 = 29;
		/// <summary>マッチング画面のカウントの説明2の文言。</summary>
		private const int INDEX_STR_MATCHING_COUNT_EXPLAIN_2 = 30;
		/// <summary>マッチングキャンセルボタンの文言。</summary>
		private const int INDEX_STR_MATCHING_CANCEL_TEXT = 32;

		/// <summary>ロード時に使うアトラス名。</summary>
		private List<string> _atlasAssetList = new List<string>
		{
			"atlas_partycommon.unity3d",
			"atlas_scene_liveselect.unity3d",
			"atlas_scene_livecommon.unity3d",
			"atlas_eventcommon.unity3d",
		};

		/// <summary>読み込むアトラス名。</summary>
		private List<string> _atlasList = new List<string>
		{
			"Atlas/Party/PartyCommon",
			"Atlas/Scene/LiveSelect/LiveSelect",
			"Atlas/Scene/LiveCommon/LiveCommon",
			"Atlas/EventCommon/EventCommon",
		};

		/// <summary>パネルを出す時のアニメーションのカーブ。</summary>
		private readonly AnimationCurve _animeCarve = new AnimationCurve(
			new Keyframe(0f, 0f),
			new Keyframe(MATCHING_CANCEL_ANIME_TIME, 1f)
		);

		/// <summary>パネルを消す時のアニメーションのカーブ。</summary>
		private readonly AnimationCurve _animeFadeOutCarve = new AnimationCurve(
			new Keyframe(0f, 0f),
			new Keyframe(MATCHING_CANCEL_FADE_OUT_ANIME_TIME, 1f)
		);

		/// <summary>「準備完了待ち」ボタンのフォント枠色</summary>
		private readonly Color _waitingButtonTextBorderColor = new Color(53f / 255f, 53f / 255f, 53f / 255f);

		/// <summary>ライブ種別と説明文の対応表。</summary>
		private readonly Dictionary<int, StaticText.TextId> _staticTextTypeBonus = new Dictionary<int, StaticText.TextId>
		{
			{ 1, StaticText.TextId.LiveSelect0051 },
			{ 2, StaticText.TextId.LiveSelect0052 },
			{ 3, StaticText.TextId.LiveSelect0053 },
			{ 4, StaticText.TextId.LiveSelect0054 },
		};

		/// <summary>タイプボーナスの説明表示。</summary>
		[SerializeField]
		private UILabel _typeBonusText;

		/// <summary>楽曲名。</summary>
		[SerializeField]
		private UILabel _musicName;

		/// <summary>楽曲アイコン。</summary>
		[SerializeField]
		private UISprite _musicIcon;

		/// <summary>リボン画像。</summary>
		[SerializeField]
		private UISprite _musicRibbon;

		/// <summary>カウントダウンのオブジェクト。</summary>
		[SerializeField]
		private GameObject _countDownObject;

		/// <summary>ライブ開始ボタン。</summary>
		[SerializeField]
		private StageButton2D _liveStartButton;

		/// <summary>ライブ開始ボタンのラベル。</summary>
		[SerializeField]
		private UILabel _liveStartButtonLabel;

		/// <summary>参加者プレートのリスト。</summary>
		[SerializeField]
		private List<PartyMatchingPlate> _userPlateList;

		/// <summary>最大アピールの表示用テキスト。</summary>
		[SerializeField]
		private UILabel _totalAppealLabel;

		/// <summary>ライフの表示用テキスト。</summary>
		[SerializeField]
		private UILabel _lifeLabel;

		/// <summary>3D/2D切り替えボタンを押下したときに呼ばれる。</summary>
		[SerializeField]
		private StageButton2D _liveSwitchButton;

		/// <summary>3D/2D切り替えボタンアイコン。</summary>
		[SerializeField]
		private UISprite _liveSwitchButtonIcon;

		/// <summary>3D/2D切り替えボタンテキスト。</summary>
		[SerializeField]
		private UISprite _liveSwitchButtonText;

		/// <summary>設定ボタンを押下したときに呼ばれる。</summary>
		[SerializeField]
		private StageButton2D _liveSettingButton;

		/// <summary>シーンのインアウトのアニメーション用スクリプト。</summary>
		[SerializeField]
		private ViewInOutAnime _viewInOutAnime;

		/// <summary>マッチング画面全体。</summary>
		[SerializeField]
		private GameObject _matchingObj;

		/// <summary>マッチング時に表示するパネルの部品。</summary>
		[SerializeField]
		private UIPanel _matchingPanel;

		/// <summary>マッチング画面のタイトル。</summary>
		[SerializeField]
		private UILabel _matchingTitleText;

		/// <summary>マッチング画面の説明。</summary>
		[SerializeField]
		private UILabel _matchingExplainText;

		/// <summary>マッチング中のカウント。</summary>
		[SerializeField]
		private UILabel _matchingCountText;

		/// <summary>マッチング中のカウントの説明。</summary>
		[SerializeField]
		private UILabel _matchingCountExplainText1;

		/// <summary>マッチング中のカウントの説明。</summary>
		[SerializeField]
		private UILabel _matchingCountExplainText2;

		/// <summary>マッチングキャンセルボタン。</summary>
		[SerializeField]
		private StageButton2D _matchingCancelButton;

		/// <summary>マッチングキャンセルボタンのコライダー。</summary>
		[SerializeField]
		private BoxCollider _matchingCancelButtonCollider;

		/// <summary>マッチングキャンセルボタンのWidget。</summary>
		[SerializeField]
		private UIWidget _matchingCancelButtonWidget;

		/// <summary>マッチングキャンセルボタンの文言。</summary>
		[SerializeField]
		private UILabel _matchingCancelText;

		/// <summary>マスクオブジェクト。</summary>
		[SerializeField]
		private GameObject _maskObj;

		/// <summary>メッセージ送信用のフレームのスクリプト。</summary>
		[SerializeField]
		private PartyStampSetFrame _stampFrame;

		/// <summary>一つ戻るボタン。</summary>
		[SerializeField]
		private StageButton2D _leftArrowButton;

		/// <summary>一つ進むボタン。</summary>
		[SerializeField]
		private StageButton2D _rightArrowButton;

		/// <summary>フリックのスクリプトのリスト。</summary>
		[SerializeField]
		private List<LowerStampFlick> _lowerStampScriptList;

		/// <summary>ポップアップの状態管理クラス。</summary>
		[SerializeField]
		private LiveSelectPartyPopupManager _partyPopupManager;

		/// <summary>接続済み人数。</summary>
		private int _nowConnectNum;

		/// <summary>カウント。</summary>
		private float _timeLimitCount;

		/// <summary>初期化処理実行済みか。</summary>
		private bool _isInit;

		/// <summary>シーン移行したか。</summary>
		private bool _isChangeScene;

		/// <summary>準備完了したか。</summary>
		private bool _isPrepared;

		/// <summary>制限時間。</summary>
		private float _timeLimit;

		/// <summary>カウントダウンアニメの管理クラス。</summary>
		private MelvefenPlayer _countDownPlayer;

		/// <summary>隔フレーム描画用カウンタ。</summary>
		private int _animeFrameNum;

		/// <summary>カウントダウンアニメが終了したか。</summary>
		private bool _isFinishCountDownAnime;

		/// <summary>接続中か。</summary>
		private bool _isConnecting;


		/// <summary>チャット送信タスク。</summary>
		private MultiPartyChatTask _stampTask;

		/// <summary>ライブ関連のアクセスのタスク。</summary>
		private MultiPartyLiveTask _liveTask;

		/// <summary>ステート。</summary>
		private eState _state = eState.WaitPhpConnectFinish;

		/// <summary>エラーが出たか。</summary>
		private bool _isError;

		/// <summary>スタンプの状態更新を行うか。</summary>
		private bool _isAlphaAnimeEnable;

		/// <summary>スタンプアニメの経過時間。</summary>
		private float _alphaAnimeTimer;

		/// <summary>スタンプアニメの状態。</summary>
		private eAlphaAnimeStatus _alphaAnimeStatus = eAlphaAnimeStatus.Wait;

		/// <summary>スタンプのアニメーションのカーブ 疑似的にAlphaTween.curveを使用。</summary>
		private AnimationCurve _alphaFadeInAnimeCurve = new AnimationCurve(
			new Keyframe(0.0f, 0.0f),
			new Keyframe(ANIME_FADE_IN_ALPHA_TIME, 1.0f)
		);

		/// <summary>スタンプのアニメーションのカーブ 疑似的にAlphaTween.curveを使用。</summary>
		private AnimationCurve _alphaFadeOutAnimeCurve = new AnimationCurve(
			new Keyframe(0.0f, 1.0f),
			new Keyframe(ANIME_FADE_OUT_ALPHA_TIME, 0.0f)
		);

		/// <summary>スタンプのテクスチャリスト。</summary>
		private Dictionary<string, Texture2D> _stampTextureList;

		/// <summary>スタンプアニメの状態。</summary>
		private enum eAlphaAnimeStatus
		{
			/// <summary>
			/// Fades the ready frame of prepared plates from 0 up to 1 over
			/// ANIME_FADE_IN_ALPHA_TIME seconds, then moves to Wait.
			/// </summary>
			In = 0,
			/// <summary>
			/// Fades the frame from 1 down to 0 over ANIME_FADE_OUT_ALPHA_TIME seconds, then moves
			/// to In.
			/// </summary>
			Out,
			/// <summary>
			/// Holds the frame at alpha 1; Update measures this hold with ANIME_FADE_OUT_ALPHA_TIME
			/// before switching to Out.
			/// </summary>
			Wait,
		}

		/// <summary>スタンプメニュー移動アニメの状態指定用。</summary>
		public enum eStampFrameAnimeStatus
		{
			/// <summary>
			/// Makes the stamp frame play its left-out animation; FinishStampFrameAnimation then
			/// brings the next page in from the right.
			/// </summary>
			Left = 0,
			/// <summary>
			/// Makes the stamp frame play its right-out animation; the next page then comes in from
			/// the left.
			/// </summary>
			Right,
		}

		/// <summary>マルチフローの状態。</summary>
		private enum eState
		{
			/// <summary>
			/// The initial state, set in Start; CheckStateOnSuspend sends no status check while the
			/// flow is still here.
			/// </summary>
			WaitPhpConnectFinish = 0,
			/// <summary>
			/// Set by FinishLoadAtlas when matching is skipped, or by OnEndConnect whatever its
			/// result code; single mode moves on from here at once via AddLoadResource.
			/// </summary>
			WaitMatchingFinish,
			/// <summary>
			/// Set by AddLoadResource, which returns early when it is already in this state, so the
			/// asset list is queued only once.
			/// </summary>
			WaitDownLoadFinish,
			/// <summary>
			/// Set by the scene in-animation callback; only here and in WaitChangeLiveScene may the
			/// stamp pages be moved.
			/// </summary>
			WaitPrepared,
			/// <summary>
			/// Set by OnPushLiveStartButton, whether the ready button was pressed or the countdown
			/// pressed it automatically.
			/// </summary>
			WaitChangeLiveScene,
			/// <summary>
			/// Set when the out animation ends or when the viewer is missing from the party list;
			/// from here CheckSingleModeState does nothing.
			/// </summary>
			FinishScene,
		}

		/// <summary>初期化。</summary>
		private void Start()
		{
			// liveTemp holds the party state shared with the other party screens, and most methods
			// here read or write it.
			var liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// Cleared on every start; OnEndConnect and JoinRoom read it to decide whether the
			// matching cancel button is set up and shown.
			liveTemp._matchingCancelEnable = false;
			// Single mode skips all socket setup, so no task, callback or user list change happens
			// on this path.
			if(true == SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode)
			{
				//シングルモードの場合は以降の処理を行わない。
			}
			else
			{
				// _playModeを上書きする
				liveTemp._preSelectPlayMode = liveTemp._playMode;
				// The live id and detail id are kept with the play mode before _playMode is
				// switched to multi_party below.
				liveTemp._preSelectLiveId = liveTemp._liveId;
				liveTemp._preSelectLiveDetailId = liveTemp._liveDetailId;
				// After this, the live is treated as a party multiplayer play by any code that
				// reads _playMode.
				liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.multi_party;

				//Task生成
				NetworkManager.CreateSocketIOManager();
				// CreateSocketIOManager runs first so that SocketIOManager.instance is available
				// for the callback setup below.
				SocketIOManager socketManager = SocketIOManager.instance;

				//リトライ用の初期化処理
				socketManager.SetDisconnectCallback(SocketIODefine.eDisconnectType.EVENT_PARTY, null);
				socketManager.SetReconnectCallback(SocketIODefine.eReconnectType.EVENT_PARTY);
				// Socket errors are routed to OnErrorMatching, which only reacts to code 1002 by
				// setting _isError.
				socketManager.SetErrorCallback(OnErrorMatching);

				// The member list is kept only when the saved step shows matching data was already
				// received or the live was started; any other entry starts from an empty list,
				// which matching then fills.
				if (SingletonMonoBehaviour<LocalData>.instance.livePlay.nodeStep != LocalData.LivePlayData.eNodeStep.PartyMatchingDataRecieve &&
				SingletonMonoBehaviour<LocalData>.instance.livePlay.nodeStep != LocalData.LivePlayData.eNodeStep.PartyLiveStart)
				{
					liveTemp._partyUserList.Clear();
				}
			}
			// Every entry starts at the first state, even one that FinishLoadAtlas will later send
			// straight to loading.
			_state = eState.WaitPhpConnectFinish;


			_viewInOutAnime.Init(false, true);

			// _isInit stays false until Init runs from FinishLoad; until then, Update returns
			// after its error checks.
			_isInit = false;
			_isChangeScene = false;
			_isPrepared = false;
			_timeLimitCount = 0;
			_timeLimit = 0f;
			_animeFrameNum = 0;
			_isFinishCountDownAnime = false;
			_isConnecting = false;
			// The matching panel stays hidden until OnEndConnect succeeds, and the mask stays
			// hidden until PrepareEndView shows it on an error exit.
			_matchingObj.SetActive(false);
			_maskObj.SetActive(false);
			// The atlas load is started only inside the download completion callback, so
			// FinishLoadAtlas runs after both the bundle download and the atlas load.
			StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroup(
				_atlasAssetList,
				() =>
				{
					// The names in _atlasList match the bundles in _atlasAssetList, and
					// FinishLoadFadeIn unloads the same list.
					SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(
						_atlasList,
						FinishLoadAtlas
					);
				}));
		}

		/// <summary>アトラスの読み込み帰終了。</summary>
		private void FinishLoadAtlas()
		{
			// Matching is skipped in single mode and when the saved step shows matching data was
			// already received or the live was started, since the kept member list is used as it
			// stands.
			if(true == SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode ||
				SingletonMonoBehaviour<LocalData>.instance.livePlay.nodeStep == LocalData.LivePlayData.eNodeStep.PartyMatchingDataRecieve ||
				SingletonMonoBehaviour<LocalData>.instance.livePlay.nodeStep == LocalData.LivePlayData.eNodeStep.PartyLiveStart)
			{
				// 切断検知しない場合は、マッチング処理を実行せずにロード処理へ移行する。
				_state = eState.WaitMatchingFinish;
				// AddLoadResource moves the state on to WaitDownLoadFinish, so
				// CheckSingleModeState will not queue the assets a second time.
				AddLoadResource();
				return;
			}

			// The coroutine is started by name, as are the other coroutines here that may later be
			// stopped by name.
			StartCoroutine("StartConnect");
		}

		/// <summary>接続開始。</summary>
		private IEnumerator StartConnect()
		{
			// パーティ開始用のタスクを生成する。
			PartyStartTask partyStartTask = new PartyStartTask();
			// The task is built and given its parameters before it is handed to
			// NetworkManager.Connect.
			partyStartTask.SetParameter();

			// OnEndConnect handles both result callbacks and checks the result code itself;
			// connection errors go to OnErrorConnect.
			yield return StartCoroutine(NetworkManager.Connect(partyStartTask, OnEndConnect, OnEndConnect, OnErrorConnect));
		}

		/// <summary>接続終了。</summary>
		/// <param name="error">エラー番号。</param>
		private void OnEndConnect(NetworkTask.ResultCode error)
		{
			// 接続処理が終了するまでは次に進まない
			_state = eState.WaitMatchingFinish;

			// On any code other than SUCCESS the state is still set to WaitMatchingFinish, but the
			// matching panel is not shown and no socket task is created.
			if(NetworkTask.ResultCode.SUCCESS == error)
			{
				// 接続中人数の初期化
				_nowConnectNum = 0;
				// The member count restarts at zero and is shown as "0 of 5" until a room join or
				// count response updates it.
				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

				// マッチングパネルの設定
				_matchingPanel.alpha = 0f;
				// Alpha is set to zero before the object is activated, so the panel shows up only
				// through the fade in MatchingCancelPanelAnime.
				_matchingObj.SetActive(true);
				_matchingTitleText.text = masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_MATCHING_TITLE);
				_matchingExplainText.text = masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_MATCHING_EXPLAIN);
				// The count text format gets _nowConnectNum and the fixed value 5, the same pair
				// that NewMemberJoin and ReceiveConnectMemberList write later.
				_matchingCountText.text = string.Format(masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_MATCHING_COUNT), _nowConnectNum, 5);
				_matchingCountExplainText1.text = masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_MATCHING_COUNT_EXPLAIN_1);
				_matchingCountExplainText2.text = masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_MATCHING_COUNT_EXPLAIN_2);


				// When cancel is enabled, the button is prepared here while still hidden and
				// unclickable; JoinRoom later shows it and fades it in.
				if(true == liveTemp._matchingCancelEnable)
				{
					// マッチングキャンセルボタンの設定
					_matchingCancelButtonWidget.alpha = 0f;
					_matchingCancelButtonCollider.enabled = false;
					// EventDelegate finds OnPushMatchingCancelButton by its method name, so
					// renaming that method would silently break this button.
					EventDelegate eventDelegate = new EventDelegate(this, "OnPushMatchingCancelButton");
					_matchingCancelButton.onClick.Add(eventDelegate);
					_matchingCancelText.text = masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_MATCHING_CANCEL_TEXT);
					_matchingCancelButton.gameObject.SetActive(false);
				}
				else
				{
					// マッチングキャンセルボタンを非表示
					_matchingCancelButtonCollider.enabled = false;
					_matchingCancelButton.gameObject.SetActive(false);
				}

				// The panel fades in while the handlers below are registered; FinishConnect stops
				// this coroutine by name if matching ends first.
				StartCoroutine("MatchingCancelPanelAnime");

				SocketIOManager socketManager = SocketIOManager.instance;
				// All matching response handlers are registered before EmitMatchingStart at the
				// end, so every reply the start request causes has a handler in place.
				MultiPartyMatchingTask partyMatchingTask = (MultiPartyMatchingTask)socketManager.CreateTask(SocketIODefine.eSocketTaskType.Party_Matching);
				socketManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_MATCHING_JOIN_ROOM, JoinRoom);
				socketManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_MATCHING_CANCEL, ReceiveMatchingCancel);
				socketManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_MATCHING_NEW_MEMBER_JOIN, NewMemberJoin);
				socketManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_MATCHING_CONNECTION_LIST, ReceiveConnectMemberList);
				socketManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_MATCHING_FINISH, FinishConnect);
				socketManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_MATCHING_CHANGE_HOST, ChangeHost);
				// The matching-data response goes to FinishMatching, which is where loading of the
				// live assets begins on the socket path.
				socketManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_MATCHING_RECIEVE_MATCHING_DATA, FinishMatching);
				socketManager.CreateTask(SocketIODefine.eSocketTaskType.Common);
				partyMatchingTask.EmitMatchingStart();
			}
		}

		/// <summary>マッチングパネルのアニメ。</summary>
		private IEnumerator MatchingCancelPanelAnime()
		{
			// Example: at about 60 frames per second, timer reaches 0.3 after roughly 19 frames;
			// that frame sets alpha to 1 and the loop exits.
			float timer = 0f;

			// アニメーション開始
			while(timer < MATCHING_CANCEL_ANIME_TIME)
			{
				// Time.deltaTime is scaled time, so a time scale of zero would stall this fade.
				timer += Time.deltaTime;

				// 指定時間越えたらCarveを使った割合での動作をやめて直値に変更
				// CarveのAPIで、値が1の場合に正常に処理されないという謎の不具合のため。
				if(timer >= MATCHING_CANCEL_ANIME_TIME)
				{
					_matchingPanel.alpha = 1;
				}
				else
				{
					// _animeCarve uses two keyframes with default tangents, so the alpha rises
					// smoothly from 0 to 1 rather than at a constant rate.
					_matchingPanel.alpha = _animeCarve.Evaluate(timer);
				}
				yield return null;
			}
		}

		/// <summary>マッチングキャンセルボタンのアニメ。</summary>
		private IEnumerator MatchingCancelButtonAnime()
		{
			// Same timing as the panel fade, but driving the cancel button widget; JoinRoom starts
			// it just after activating the button.
			float timer = 0f;
			// アニメーション開始
			while(timer < MATCHING_CANCEL_ANIME_TIME)
			{
				timer += Time.deltaTime;

				// 指定時間越えたらCarveを使った割合での動作をやめて直値に変更
				// CarveのAPIで、値が1の場合に正常に処理されないという謎の不具合のため。
				if(timer >= MATCHING_CANCEL_ANIME_TIME)
				{
					_matchingCancelButtonWidget.alpha = 1;
				}
				else
				{
					// This shares _animeCarve with the panel fade, so changing
					// MATCHING_CANCEL_ANIME_TIME changes both fades together.
					_matchingCancelButtonWidget.alpha = _animeCarve.Evaluate(timer);
				}
				yield return null;
			}
		}

		/// <summary>マッチングパネルのアニメ  フェードアウト。</summary>
		private IEnumerator MatchingCancelPanelAnimeFadeOut()
		{
			// FinishConnect sets the panel alpha to 1 before starting this, so the fade always
			// begins fully opaque.
			float timer = 0f;
			while(timer < MATCHING_CANCEL_FADE_OUT_ANIME_TIME)
			{
				timer += Time.deltaTime;

				// 指定時間越えたらCarveを使った割合での動作をやめて直値に変更
				// CarveのAPIで、値が1の場合に正常に処理されないという謎の不具合のため。
				if(timer >= MATCHING_CANCEL_FADE_OUT_ANIME_TIME)
				{
					_matchingPanel.alpha = 0f;
				}
				else
				{
					// The fade-out curve rises from 0 to 1 over
					// MATCHING_CANCEL_FADE_OUT_ANIME_TIME, so subtracting it from 1 makes the
					// alpha fall from 1 to 0.
					_matchingPanel.alpha = 1f - _animeFadeOutCarve.Evaluate(timer);
				}
				yield return null;
			}

			// 非表示
			_matchingObj.SetActive(false);
		}

		/// <summary>接続エラー時に呼ばれる。</summary>
		/// <param name="error">エラー番号。</param>
		private void OnErrorConnect(int error)
		{
			// Clearing the flag lets ChangeHost or FinishConnect start another matching exec
			// request after a failure.
			_isConnecting = false;

			// ルーム作成の失敗。Matchingの重複処理が原因。
			if(error == 2230)
			{
				// _isError later makes PrepareEndView skip the out animation and close the view at
				// once.
				_isError = true;
			}
		}

		/// <summary>マッチング終了時のコールバック。</summary>
		/// <param name="userId">ユーザーID。</param>
		/// <param name="responseObj">処理結果。</param>
		public void FinishConnect(int userId, JsonData responseObj)
		{
			// ボタン無効
			_matchingCancelButton.isEnabled = false;
			_matchingCancelButtonCollider.enabled = false;

			// マッチング中 UI非表示にしておく
			if(_matchingObj.activeSelf)
			{
				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
				// The count is forced to 5 of 5 whatever _nowConnectNum holds, since the room is
				// complete when this arrives.
				_matchingCountText.text = string.Format(masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_MATCHING_COUNT), 
					5, 5);

				// 色を変更するアニメーションを止める
				StopCoroutine("MatchingCancelPanelAnime");
				_matchingPanel.alpha = 1f;

				// フェードアウトさせる
				StartCoroutine("MatchingCancelPanelAnimeFadeOut");
			}

			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// Status checks are sent every ten seconds until FinishMatching stops this coroutine
			// when the matching data arrives.
			StartCoroutine("RoutineCheckStaus");

			// Only the host starts the matching exec request, and _isConnecting stops a second
			// request while one is in flight; the indexer needs the viewer's entry to exist in the
			// list.
			if(liveTemp._partyUserList[Certification.ViewerId].isHost && !_isConnecting)
			{
				_isConnecting = true;
				StartCoroutine("StartMatchingExecConnect");
			}
		}

		/// <summary>エラー時のコールバック。</summary>
		/// <param name="error">エラー番号。</param>
		private void OnErrorMatching(int error)
		{
			// Like OnErrorConnect, this only sets _isError, which changes how PrepareEndView
			// exits.
			if(error == 1002)
			{
				//すでにマッチングには参加済みのユーザーの場合エラー

				_isError = true;
			}
		}

		/// <summary>マッチングホスト変更時のコールバック。</summary>
		/// <param name="userId">ユーザーID。</param>
		/// <param name="responseObj">処理結果。</param>
		public void ChangeHost(int userId, JsonData responseObj)
		{
			// Shares the _isConnecting guard with FinishConnect, so a host change during an open
			// request does not send a duplicate.
			if(!_isConnecting)
			{
				_isConnecting = true;
				StartCoroutine("StartMatchingExecConnect");
			}
		}

		/// <summary>マッチング実行の接続開始。</summary>
		private IEnumerator StartMatchingExecConnect()
		{
			// ライブ開始用の処理
			PartyMatchingExecTask partyMatchingExecTask = new PartyMatchingExecTask();
			// Parameters are set on the task before NetworkManager.Connect sends it.
			partyMatchingExecTask.SetParameter();

			// Success and failure results both go to FinishMatchingExecConnect; connection errors
			// go to OnErrorConnect, which also clears _isConnecting.
			yield return StartCoroutine(NetworkManager.Connect(partyMatchingExecTask, FinishMatchingExecConnect, FinishMatchingExecConnect, OnErrorConnect));
		}

		/// <summary>ライブシーン移行前の接続終了。</summary>
		/// <param name="error">エラー番号。</param>
		public void FinishMatchingExecConnect(NetworkTask.ResultCode error)
		{
			// The flag is cleared whatever the result, so a later host change can retry the
			// request.
			_isConnecting = false;

			if(NetworkTask.ResultCode.SUCCESS == error)
			{
				// 最新のルームデータを取得する
				MultiPartyMatchingTask socketTask = (MultiPartyMatchingTask)SocketIOManager.instance.GetTask(SocketIODefine.eSocketTaskType.Party_Matching);
				// The reply to this request arrives on PARTY_MATCHING_RECIEVE_MATCHING_DATA and is
				// handled by FinishMatching.
				socketTask.EmitGetMatchingData();
			}
		}

		/// <summary>ルームに参加したときに呼ばれる。</summary>
		/// <param name="userId">ユーザーID。</param>
		/// <param name="responseObj">処理結果。</param>
		public void JoinRoom(int userId, JsonData responseObj)
		{
			// Only the cancel button's visibility depends on the join itself; the member count
			// update is handed to NewMemberJoin.
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			if(true == liveTemp._matchingCancelEnable)
			{
				// マッチングキャンセルボタンを表示
				_matchingCancelButton.gameObject.SetActive(true);

				// The button becomes clickable right away, while its alpha is still fading in from
				// zero.
				StartCoroutine("MatchingCancelButtonAnime");
				
				_matchingCancelButtonCollider.enabled = true;
				_matchingCancelButton.isEnabled = true;
			}
			else
			{
				// マッチングキャンセルボタンを非表示
				_matchingCancelButtonCollider.enabled = false;
				_matchingCancelButton.gameObject.SetActive(false);
			}

			// The join response is also read for position_list, so the count shows the members
			// already in the room.
			NewMemberJoin(userId, responseObj);
		}

		/// <summary>人数確認のレスポンスが到着したときに呼ばれる。</summary>
		/// <param name="userId">ユーザーID。</param>
		/// <param name="responseObj">処理結果。</param>
		public void NewMemberJoin(int userId, JsonData responseObj)
		{
			// A response without position_list leaves both the count and its text unchanged.
			if(true == responseObj.Keys.Contains("position_list"))
			{
				JsonData positionData = responseObj["position_list"];
				// The count is the number of entries in position_list; for example, three entries
				// make the text read 3 of 5.
				_nowConnectNum = positionData.Count;
				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
				_matchingCountText.text = string.Format(masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_MATCHING_COUNT), _nowConnectNum, 5);
			}
		}

		/// <summary>接続中の人数のレスポンスが到着したときに呼ばれる。</summary>
		/// <param name="userId">ユーザーID。</param>
		/// <param name="responseObj">処理結果。</param>
		public void ReceiveConnectMemberList(int userId, JsonData responseObj)
		{
			// Same update as NewMemberJoin but read from connection_list; a response without the
			// key is ignored.
			if(true == responseObj.Keys.Contains("connection_list"))
			{
				JsonData connectData = responseObj["connection_list"];
				_nowConnectNum = connectData.Count;
				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
				_matchingCountText.text = string.Format(masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_MATCHING_COUNT), _nowConnectNum, 5);
			}
		}

		/// <summary>マッチングデータのレスポンスが到着したときに呼ばれる。</summary>
		/// <param name="userId">ユーザーID。</param>
		/// <param name="responseObj">処理結果。</param>
		public void FinishMatching(int userId, JsonData responseObj)
		{
			// The periodic status check from FinishConnect ends here, since matching is complete.
			StopCoroutine("RoutineCheckStaus");

			// On the socket path, this is the only call that moves the flow from matching to
			// loading.
			AddLoadResource();
		}

		/// <summary>追加読込処理を登録する。</summary>
		private void AddLoadResource()
		{
			// Single mode reaches this both from FinishLoadAtlas and, every frame, from
			// CheckSingleModeState; this guard keeps the assets from being queued twice.
			if(_state == eState.WaitDownLoadFinish)
			{
				return;
			}
			// The state is changed before the checks below, so a call that ends in the error popup
			// is not repeated either.
			_state = eState.WaitDownLoadFinish;

			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;

			// The live's musicDataId names the song bank; for example, id 12 gives
			// l/song_0012.acb, and live id 25 gives the score musicscores_m025.bdb.
			MasterLiveData.LiveData liveData = masterDataManager.masterLiveData.Get((int)liveTemp._liveId);

			// A missing live, a viewer absent from the party list, or a viewer level of zero or
			// less all lead to the same popup, and nothing is queued for loading.
			if(liveData == null ||
				liveTemp._partyUserList.ContainsKey(Certification.ViewerId) == false ||
				liveTemp._partyUserList[Certification.ViewerId].userLevel <= 0)
			{
				//カードが1枚もない状態
				string title = masterDataManager.GetStaticText(StaticText.TextId.System0105);
				string text = masterDataManager.GetStaticText(StaticText.TextId.System0047);
				// The popup offers only the title button; its callback resets the software,
				// sending the player back to the title screen.
				sceneManager.OpenErrorPopup(
					title, text, Popup.eButtonType.TITLE,
					null,
					() =>
					{
						//タイトル画面に移動
						ISoftwareReset.SoftwareReset();
					}
				);

				return;
			}


			//音声バンクの生成（楽曲データとは異なりそのままだともう一度取りにいく）
			sceneManager.AddLoadResource(string.Format("l/song_{0:D4}.acb", liveData.musicDataId));

			// 譜面
			sceneManager.AddLoadResource(string.Format("musicscores_m{0:D3}.bdb", liveTemp._liveId));

			// カウントダウンアニメ
			sceneManager.AddLoadResource("anime_fl_eve_countdown_00.unity3d");
			// Both animation bundles are queued here because Init instantiates the countdown
			// prefab from them.
			sceneManager.AddLoadResource("anime_fl_stampicon_00.unity3d");

			// カードのアセット
			foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> _i in liveTemp._partyUserList)
			{
				// One card bundle is queued per party member; for example, card id 100001 gives
				// card_100001_s.unity3d.
				sceneManager.AddLoadResource(string.Format("card_{0:D6}_s.unity3d", _i.Value.cardData.GetCardId()));
			}

			// 会話定型文
			masterDataManager.masterStampData.AddDownloadData();

			//パーティ用のSE追加
			sceneManager.AddLoadResource("s/se_party.acb");

			// Loading starts only after every resource above is queued; Init, which uses the stamp
			// textures and the countdown prefab, runs later in FinishLoad.
			sceneManager.StartLoad();
		}

		/// <summary>ビューの読み込みが終了したときに呼ばれる。</summary>
		public override void FinishLoad()
		{
			// Called after loading finishes; the footer and title bar buttons are turned off
			// before Init builds the screen.
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;

			// フッターは表示を消しておく
			sceneManager.SetFooterAllDisable();
			// The title bar buttons are turned back on in FinishLoadFadeIn.
			sceneManager.SetTitleBarButtonEnable(false, true);

			// 初期化
			Init();

			// load画面のfadeoutを呼ぶ。そうしないと画面が真っ黒なまま遷移してしまう。
			NGUISurpport.Timer(this, 0.5f, sceneManager.StartLoadFadeOut);
		}




		/// <summary>ビューの開始処理。トランジションの終了時などにも使用する。</summary>
		public override void StartViewProcess()
		{
			// The footer is turned off again here because this also runs at the end of
			// transitions, not only on the first load.
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;

			// シーン遷移アニメの終了後にタッチ判定をしないように、Invalidを用意し制御する。
			sceneManager.SetFooterAllDisable();

			// When the in-animation ends, its callback FinshSceneInAnimation moves the state to
			// WaitPrepared.
			_viewInOutAnime.PlayInAnimation(true);
			sceneManager.PlayTitleBarSceneInAnimation();
		}

		/// <summary>シーンのインアニメーションが終了した。</summary>
		private void FinshSceneInAnimation()
		{
			// From here, the stamp page arrows respond and single mode auto-presses the ready
			// step.
			_state = eState.WaitPrepared;
		}

		/// <summary>初期化。</summary>
		private void Init()
		{
			// Init registers click handlers and socket callbacks, so running it twice would add
			// duplicate handlers; the flag allows only one run.
			if(_isInit)
			{
				return;
			}

			// アニメ終了設定
			EventDelegate eventDelegateIn = new EventDelegate(this, "FinshSceneInAnimation");
			_viewInOutAnime.SetInCallBack(eventDelegateIn);
			EventDelegate eventDelegateOut = new EventDelegate(this, "FinishSceneOutAnime");
			_viewInOutAnime.SetOutCallBack(eventDelegateOut);

			// The title text comes from index 1 and the explanation from index 2 of the EventMulti
			// string category.
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_TITLEBAR_TITLE));
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain(masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_TITLEBAR_EXPLAIN));

			// 楽曲データの設定
			SetMusicData();

			// スタンプアニメーション設定
			_alphaAnimeStatus = eAlphaAnimeStatus.Wait;
			_alphaAnimeTimer = 0f;
			_isAlphaAnimeEnable = false;



			// The party work data is created only when missing, and its eventId is set from the
			// open event list.
			if(SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData == null)
			{
				//パーティユーザーデータが読み込まれていない場合は、ここで生成
				SingletonMonoBehaviour<WorkDataManager>.instance.CreatePartyWorkData();

				//開催中のイベントを取得
				List<WorkEventData.OpenEventInfo> eventList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventList();
				if(eventList != null)
				{
					for(int i = 0; i < eventList.Count; i++)
					{
						// The loop does not break, so if several open events pass this test, the
						// last one in the list sets eventId.
						if(eventList[i].eventType == 4 && eventList[i].GetIsPlayable())
						{
							//パーティイベントを入手
							WorkPartyUserData.PartyUserData partyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData;
							partyUserData.eventId = eventList[i].eventId;
						}
					}
				}
			}

			//ここから表示用のプレートとスタンプ初期化

			//再度利用するのでローカルに保存
			TempData.LiveTempData _liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// _eventId and _liveData feed WorkDataUtil.GetEventPartyParameter for every member
			// below; the dictionary indexer needs the live id to be present.
			int _eventId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData.eventId;
			MasterLiveData.LiveData _liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[(int)_liveTemp._liveId];

			int totalAppeal = 0;
			int totalLife = 0;

			//参加者のカード情報から属性分布を作成
			int[] AttributeSlotCount = new int[5];
			// The whole party's attribute counts must exist before the second loop, because each
			// member's parameters are computed against the full distribution; members with no card
			// data are skipped.
			foreach(KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> _i in _liveTemp._partyUserList)
			{
				if(_i.Value.cardData == null)
				{
					continue;
				}
				WorkCardData.CardData card = _i.Value.cardData;
				LiveUtils.AddArrayByAttribute((GameDefine.eAttributeType)(int)card.GetAttribute(), ref AttributeSlotCount);
			}

			foreach(KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> _i in _liveTemp._partyUserList)
			{
				// Plates are chosen by each member's position, not by list order, so a position
				// outside _userPlateList would fail here.
				_userPlateList[(int)_i.Value.position].Init();

				// アピールを算出するために計算式に渡す要素を調整する。
				ObscuredInt[] partyList = WorkDataUtil.GetEventPartyParameter(_eventId, (int)_liveData.type, (int)_i.Value.position, _i.Value, AttributeSlotCount, true);

				// The true flag marks the viewer's own plate; every other member gets false.
				if(_i.Key == Certification.ViewerId)
				{
					// 自分自身
					_userPlateList[(int)_i.Value.position].SetUserData(_i.Value, (int)_i.Value.position, true);
				}
				else
				{
					// 自分以外
					_userPlateList[(int)_i.Value.position].SetUserData(_i.Value, (int)_i.Value.position, false);
				}

				// A member already marked PREPARED, such as one kept from a resumed session, is
				// shown as ready at once and turns on the frame pulse in Update.
				if(false == _liveTemp._isPartySingleMode)
				{
					if(_i.Value.userStatus == TempData.LiveTempData.PartyUserInfo.eUserStatus.PREPARED)
					{
						_isAlphaAnimeEnable = true;

						// 状態を一度完了状態にしておく
						_userPlateList[(int)_i.Value.position].SetPrepared(true);
					}
				}
				// Card icon presses come back as PushCardIcon with the plate's position.
				_userPlateList[(int)_i.Value.position].SetCardIconCallbackOnPress(PushCardIcon);

				// partyList[0] is life and entries 1 to 3 are summed as appeal; for example, {500,
				// 100, 200, 300, …} adds 600 appeal and 500 life.
				totalAppeal += partyList[1] + partyList[2] + partyList[3]; // スキル要素以外の3つ
				totalLife += partyList[0]; // ライフ
			}

			// 最大アピール値の表示
			_totalAppealLabel.text = totalAppeal.ToString();
			_lifeLabel.text = totalLife.ToString();


			// スタンプフレームの初期化
			LocalData.PartyLocalStampData stampData = SingletonMonoBehaviour<LocalData>.instance.partyLocalStampData;
			// The stamp start list is read by page: page p, button b uses entry p × 5 + b, and the
			// first page covers entries 0 to 4.
			List<int> stampList = stampData.GetStampStartList();

			// The texture cache is keyed by path and shared with FinishStampFrameAnimation, so
			// each stamp texture is loaded only once while this view exists.
			_stampTextureList = new Dictionary<string, Texture2D>();
			MasterStampData masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStampData;

			// FinishStampFrameAnimation receives every move status of the frame, both out and in.
			_stampFrame.Init(FinishStampFrameAnimation, false);
			for(int i = 0; i < 5; i++)
			{
				EventDelegate tempEvent = new EventDelegate(this, "PushStampButton");
				// Each delegate fixes its button index from 0 to 4, which PushStampButton receives
				// as buttonIndex.
				tempEvent.parameters[0].value = i;
				_stampFrame.SetStampCallback(i, tempEvent);

				int startIndex = stampList[i];

				string texturPath = masterData.GetTexturePath(startIndex);
				Texture2D stampTexture = null;
				// スタンプテクスチャの読み込み
				if(_stampTextureList.ContainsKey(texturPath))
				{
					stampTexture = _stampTextureList[texturPath];
				}
				else
				{
					// Two buttons whose stamps share a texture path reuse the same loaded texture
					// through the cache.
					stampTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(texturPath, true) as Texture2D;
					_stampTextureList.Add(texturPath, stampTexture);
				}

				_stampFrame.SetStampTexture(i, stampTexture);
			}

			// スタンプフレームスタンプ移動設定
			EventDelegate eventDelegateLeft = new EventDelegate(this, "PlayStampFrameAnimation");
			// The left arrow plays the Left animation and the right arrow plays Right, through the
			// same PlayStampFrameAnimation handler.
			eventDelegateLeft.parameters[0].value = eStampFrameAnimeStatus.Left;
			_leftArrowButton.onClick.Add(eventDelegateLeft);

			EventDelegate eventDelegateRight = new EventDelegate(this, "PlayStampFrameAnimation");
			eventDelegateRight.parameters[0].value = eStampFrameAnimeStatus.Right;
			_rightArrowButton.onClick.Add(eventDelegateRight);

			// フリックの設定
			for(int i = 0; i < _lowerStampScriptList.Count; i++)
			{
				// A flick toward the next item calls DragFrameRight, which plays the Left
				// animation, and the reverse flick plays Right.
				_lowerStampScriptList[i].SetNextCallback(DragFrameRight);
				_lowerStampScriptList[i].SetPrevCallback(DragFrameLeft);
			}

			// ライブ開始ボタンのコールバック設定
			SetLiveStartButton(false);
			// The ready button opens the speed popup first when that option is on; otherwise it
			// goes straight to OnPushLiveStartButton.
			EventDelegate liveStartButton = new EventDelegate(this, "CheckOpenSpeedSettingPopup");
			_liveStartButton.onClick.Add(liveStartButton);

			// ライブ設定ボタンの文言変更
			EventDelegate liveSettingButton = new EventDelegate(this, "PushLiveSettingButton");
			// Both settings buttons ignore presses while the scene is changing or a party popup is
			// open.
			EventDelegate liveSwitchButton = new EventDelegate(this, "PushLiveSwitchButton");
			_liveSwitchButton.onClick.Add(liveSwitchButton);
			_liveSettingButton.onClick.Add(liveSettingButton);
			// The switch button icon and text are set from the current quality and refreshed when
			// the quality popup calls SetQualityButtonImage.
			SetQualityButtonImage();

			// カウントダウンの初期化
			_timeLimit = SocketIODefine.LIVE_PREPARED_TIMEOUT / 1000;

			GameObject animeObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_OBJ_NAME, true)) as GameObject;
			// The prefab comes from the countdown bundle queued in AddLoadResource; _timeLimit
			// above is LIVE_PREPARED_TIMEOUT divided by 1000 and is compared with elapsed seconds.
			_countDownPlayer = animeObj.GetComponent<MelvefenPlayer>();
			if(_countDownPlayer == null)
			{
				// A non-looping player is added only when the prefab lacks one; an existing player
				// keeps its own isOneShot setting.
				_countDownPlayer = animeObj.AddComponent<MelvefenPlayer>();
				_countDownPlayer.isOneShot = false;
			}
			// Each digit motion is selected and its reset mode set one at a time, because
			// SetResetMode acts on the motion chosen by the last SetMotion.
			_countDownPlayer.Init(MOTION_ROOT);
			_countDownPlayer.sortOffset = ANIME_COUNT_DOWN_SORT_ORDER;
			
			// 表示されてはいけない同期関係のアニメーションを止めておく。
			_countDownPlayer.SetMotion(MOTION_COUNT_ONE_DIGIT);
			_countDownPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			_countDownPlayer.SetMotion(MOTION_COUNT_TWO_DIGIT_ONE);
			_countDownPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			_countDownPlayer.SetMotion(MOTION_COUNT_TWO_DIGIT_TEN);
			_countDownPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			// The scale is set to one after parenting under _countDownObject.
			GameObjectUtility.SetTransformParent(_countDownPlayer.gameObject, _countDownObject.transform);
			animeObj.transform.localScale = Vector3.one;

			// カウントダウンの初期化
			SetCountDownAnime();

			// With the state still WaitDownLoadFinish, the first frame is drawn here so the full
			// remaining time shows before Update starts counting.
			_partyPopupManager.Init();

			SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.Init();

			if(true == _liveTemp._isPartySingleMode)
			{
				// アニメを止めて終了する
				_isFinishCountDownAnime = true;
				// In single mode the countdown never runs; Update returns before counting because
				// _isFinishCountDownAnime is already true.
				_countDownPlayer.gameObject.SetActive(false);
			}
			else
			{
				// 通信タスク作成
				SocketIOManager socketManager = SocketIOManager.instance;
				// _stampTask and _liveTask are created only here and off single mode;
				// PushStampButton and OnPushLiveStartButton use them only when single mode is off.
				_stampTask = (MultiPartyChatTask)socketManager.CreateTask(SocketIODefine.eSocketTaskType.Party_Chat);
				socketManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_CHAT_MESSAGE, ReceiveChat);

				_liveTask = (MultiPartyLiveTask)socketManager.CreateTask(SocketIODefine.eSocketTaskType.Party_Live);
				// PREPARED status changes go to ReceivePrepared, connection lists to
				// ReceiveLivePreparedList, and the sync-finished signal to ReceiveChangeLiveScene.
				socketManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_LIVE_RECV_PREPARED_FINISH, ReceivePrepared);
				socketManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_LIVE_CONNECTION_LIST, ReceiveLivePreparedList);
				socketManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_LIVE_FINISH_PREPARED_SYNC, ReceiveChangeLiveScene);
			}

			_isInit = true;
		}

		/// <summary>更新処理。</summary>
		private void Update()
		{
			// Update order matters: error popup, single-mode stepping, the self-missing check, the
			// init and scene-change guards, then the frame pulse and the countdown.
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			// MEMO:マスクされている可能性あり。
			if(true == sceneManager.IsErrorPopup())
			{
				//通信エラーが発生すれば、OS呼び出し内部でチェックするので、シーン遷移処理をしない。
				return;
			}

			if(SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode == true)
			{
				// Single mode is stepped every frame, before the init check, so it can move from
				// matching to loading before Init has run.
				CheckSingleModeState();
			}

			// The viewer missing from the party list sends the player to the title screen, but
			// only in single mode or after matching and download, since the list may still be
			// filling before then.
			if(false == _isChangeScene && false == SingletonMonoBehaviour<TempData>.instance.liveTemp._partyUserList.ContainsKey(Certification.ViewerId) &&
			   (true == SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode || (_state != eState.WaitPhpConnectFinish && _state != eState.WaitMatchingFinish && _state != eState.WaitDownLoadFinish)))
			{
				// ユーザーリストに自分自身が含まれていない場合は、前のシーンに戻る。

				_state = eState.FinishScene;
				// _isChangeScene stops this popup from opening again on later frames and blocks
				// the stamp, card and settings buttons.
				_isChangeScene = true;
				string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0005);
				string text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0047);
				sceneManager.OpenErrorPopup(
					title, text, Popup.eButtonType.TITLE,
					null,
					() =>
					{
						//タイトル画面に移動
						ISoftwareReset.SoftwareReset();
					}
				);
				return;
			}

			// Everything below uses plates and the countdown player, which only exist after Init.
			if(!_isInit)
			{
				return;
			}

			if(_isChangeScene)
			{
				return;
			}

			if(_isAlphaAnimeEnable)
			{
				// Each state resets the timer to zero on leaving, so any overshoot is dropped; one
				// cycle is about 0.6 s hold, 0.6 s fade out, then 1 s fade in.
				_alphaAnimeTimer += Time.deltaTime;
				float totalTween = 0f;
				switch(_alphaAnimeStatus)
				{
					case eAlphaAnimeStatus.In:
						if(_alphaAnimeTimer >= ANIME_FADE_IN_ALPHA_TIME)
						{
							_alphaAnimeTimer = 0f;
							// Example: after 1.02 s in In, the timer resets, alpha is set to
							// exactly 1, and the next frames hold it in Wait.
							totalTween = 1f;
							_alphaAnimeStatus = eAlphaAnimeStatus.Wait;
						}
						else
						{
							totalTween = _alphaFadeInAnimeCurve.Evaluate(_alphaAnimeTimer);
						}
						break;
					case eAlphaAnimeStatus.Out:
						if(_alphaAnimeTimer >= ANIME_FADE_OUT_ALPHA_TIME)
						{
							_alphaAnimeTimer = 0f;
							totalTween = 0f;
							_alphaAnimeStatus = eAlphaAnimeStatus.In;
						}
						else
						{
							totalTween = _alphaFadeOutAnimeCurve.Evaluate(_alphaAnimeTimer);
						}
						break;
					case eAlphaAnimeStatus.Wait:
						// Wait measures its hold with the fade-out time, so it lasts
						// ANIME_FADE_OUT_ALPHA_TIME (0.6 s) rather than ANIME_WAIT_ALPHA_TIME.
						if(_alphaAnimeTimer >= ANIME_FADE_OUT_ALPHA_TIME)
						{
							_alphaAnimeTimer = 0f;
							_alphaAnimeStatus = eAlphaAnimeStatus.Out;
						}
						totalTween = 1f;
						break;
					default:
						break;
				}

				// 子クラスのアニメの状態を更新
				for(int i = 0; i < _userPlateList.Count; i++)
				{
					// Only plates showing the prepared frame take the pulsing alpha; the others
					// are left as they are.
					if(_userPlateList[i].IsPreparedActive())
					{
						_userPlateList[i].SetFrameAlpha(totalTween);
					}
				}
			}

			// カウントダウンのアニメの処理
			if(_isFinishCountDownAnime)
			{
				// Once the countdown has ended, or in single mode, Update stops here and elapsed
				// time is no longer counted.
				return;
			}
			// カウント
			_timeLimitCount += Time.deltaTime;

			// 隔フレームで描画処理を呼ぶ。
			_animeFrameNum++;
			// Time is counted every frame but the digits are redrawn every
			// ANIME_FRAME_DIVISION_NUM frames; with 2, every second frame redraws and resets the
			// counter.
			if(_animeFrameNum % ANIME_FRAME_DIVISION_NUM == 0)
			{
				_animeFrameNum = 0;

				// カウントダウンのアニメの処理
				SetCountDownAnime();
			}
		}

		/// <summary>シングルモードの際の状態制御をする。</summary>
		private void CheckSingleModeState()
		{
			// 切断の検知は行わない。
			if(!SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty())
			{
				// This runs every frame in single mode, so any socket manager that appears is torn
				// down and its disconnect callbacks removed.
				SocketIOManager.instance.RemoveAllDisconnectResponseCallback();
				NetworkManager.DestroySocketIOManager();
			}

			switch(_state)
			{
				// AddLoadResource moves the state to WaitDownLoadFinish, so this case runs once.
				case eState.WaitMatchingFinish:
					// ローカルで動的に作成しているので、接続中待機の処理は行わず、即DLフェーズに移る。
					AddLoadResource();
					break;
				case eState.WaitDownLoadFinish:
					break;
				// The check on the countdown object lets this run once: it is hidden here, and
				// Init has already hidden it in single mode, in which case this does nothing.
				case eState.WaitPrepared:
					// 本来はボタンを押した時の処理を疑似的に処理する。
					if(_countDownPlayer.gameObject.activeSelf)
					{
						// ボタン押して待機中にする。
						for(int i = 0; i < _userPlateList.Count; i++)
						{
							_userPlateList[i].SetPrepared(false);
						}

						// アニメを止めて終了する
						_isFinishCountDownAnime = true;
						_countDownPlayer.gameObject.SetActive(false);
					}
					break;
				// With no server in single mode, the scene-change signal is simulated here every
				// frame in this state, with arguments ReceiveChangeLiveScene does not read.
				case eState.WaitChangeLiveScene:
					// 本来は受信時の処理を疑似的に処理する。
					ReceiveChangeLiveScene(0, new JsonData());
					break;
				case eState.FinishScene:
				default:
					break;
			}
		}

		/// <summary>スタンプメニュー移動アニメの状態指定用。をフリックの方向から考えて左にする。指として実行。</summary>
		public void DragFrameLeft()
		{
			// A flick to the left plays the Right animation, and DragFrameRight does the reverse.
			PlayStampFrameAnimation(eStampFrameAnimeStatus.Right);
		}

		/// <summary>スタンプメニュー移動アニメの状態指定用。をフリックの方向から考えて左にする。指として実行。</summary>
		public void DragFrameRight()
		{
			PlayStampFrameAnimation(eStampFrameAnimeStatus.Left);
		}

		/// <summary>スタンプフレームのアニメをする。</summary>
		/// <param name="frameAnimeStatus">移動方向。</param>
		public void PlayStampFrameAnimation(eStampFrameAnimeStatus frameAnimeStatus)
		{
			// Requests are dropped while the frame is moving or before WaitPrepared, so taps
			// during matching, loading or an animation do nothing.
			if(_stampFrame.moveStatus != PartyCommonUtil.ePlateMoveStatus.Stop || (_state != eState.WaitPrepared && _state != eState.WaitChangeLiveScene))
			{
				return;
			}
			// The arrows stay hidden until the new page's in-animation ends in
			// FinishStampFrameAnimation.
			_leftArrowButton.gameObject.SetActive(false);
			_rightArrowButton.gameObject.SetActive(false);

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Slide);

			switch(frameAnimeStatus)
			{
				case eStampFrameAnimeStatus.Left:
					_stampFrame.PlayLeftOutAnimation();
					break;
				case eStampFrameAnimeStatus.Right:
					_stampFrame.PlayRightOutAnimation();
					break;
				default:
					break;
			}
		}

		/// <summary>スタンプフレームのアニメ終了処理のコールバック。</summary>
		/// <param name="moveStatus">スタンプフレームの状態。</param>
		public void FinishStampFrameAnimation(PartyCommonUtil.ePlateMoveStatus moveStatus)
		{
			// An out status means the old page has left: the textures for the new plateIndex are
			// loaded, then the page slides in from the side opposite to where it left.
			switch(moveStatus)
			{
				case PartyCommonUtil.ePlateMoveStatus.Plate_Right_Out:
				case PartyCommonUtil.ePlateMoveStatus.Plate_Left_Out:

					LocalData.PartyLocalStampData stampData = SingletonMonoBehaviour<LocalData>.instance.partyLocalStampData;
					List<int> stampList = stampData.GetStampStartList();
					// Example: plateIndex 2 fills buttons 0 to 4 with start list entries 10 to 14.
					int plateStartIndex = _stampFrame.plateIndex * 5;

					MasterStampData masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStampData;
					for(int i = 0; i < 5; i++)
					{
						int startIndex = stampList[plateStartIndex + i];

						string texturPath = masterData.GetTexturePath(startIndex);
						Texture2D stampTexture = null;
						// スタンプテクスチャの読み込み
						if(_stampTextureList.ContainsKey(texturPath))
						{
							stampTexture = _stampTextureList[texturPath]; 
						}
						else
						{
							stampTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(texturPath, true) as Texture2D;
							_stampTextureList.Add(texturPath, stampTexture);
						}

						_stampFrame.SetStampTexture(i, stampTexture);
					}

					// 左から右に移動する場合は左から現れるようにする。
					if(moveStatus == PartyCommonUtil.ePlateMoveStatus.Plate_Right_Out)
					{
						// A page that left to the right comes back in from the left, and a page
						// that left to the left comes in from the right.
						_stampFrame.PlayLeftInAnimation();
					}
					else
					{
						_stampFrame.PlayRightInAnimation();
					}
					break;
				case PartyCommonUtil.ePlateMoveStatus.Plate_Right_In:
				case PartyCommonUtil.ePlateMoveStatus.Plate_Left_In:
					// An in status ends the move, so the arrows hidden in PlayStampFrameAnimation
					// reappear.
					_leftArrowButton.gameObject.SetActive(true);
					_rightArrowButton.gameObject.SetActive(true);
					break;
				default:
					break;
			}
		}

		/// <summary>マッチングキャンセルボタン押下時のコールバック。</summary>
		public void OnPushMatchingCancelButton()
		{
			// The button is disabled at once so repeated taps send only one cancel request.
			_matchingCancelButton.isEnabled = false;
			_matchingCancelButtonCollider.enabled = false;

			// The cancel request is sent only while a socket manager exists; ReceiveMatchingCancel
			// acts on the reply only if _matchingCancelFlag is set.
			if(!SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty())
			{
				MultiPartyMatchingTask socketTask = (MultiPartyMatchingTask)SocketIOManager.instance.GetTask(SocketIODefine.eSocketTaskType.Party_Matching);
				socketTask.EmitMatchingCancel();
			}
		}

		/// <summary>スタンプボタン押下時のコールバック。</summary>
		/// <param name="buttonIndex">押下されたボタンのIndex。</param>
		public void PushStampButton(int buttonIndex)
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// Stamps are ignored while the scene changes or a party popup is open.
			if(_isChangeScene || _partyPopupManager.IsOpen())
			{
				return;
			}
			// The viewer's own plate cooldown decides; if no plate has the viewer's position,
			// IsFinishStampCool returns false and nothing is sent.
			if(!IsFinishStampCool((int)liveTemp._partyUserList[Certification.ViewerId].position))
			{
				return;
			}

			LocalData.PartyLocalStampData stampData = SingletonMonoBehaviour<LocalData>.instance.partyLocalStampData;

			// スタンプフレームの現在のプレートを考慮して送る。
			buttonIndex += _stampFrame.plateIndex * 5;
			List<int> stampList = stampData.GetStampStartList();
			// Example: button 3 on page 1 becomes index 8, and stampList[8] is both sent to the
			// server and played locally.
			int startNumber = stampList[buttonIndex];

			if(false == SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode)
			{
				// Off single mode the stamp id goes to the other members; the sender also plays it
				// at once instead of waiting for an echo.
				_stampTask.EmitMessageId(startNumber);
			}

			// 一端送信側にアニメを再生する。
			SetAnimation((int)liveTemp._partyUserList[Certification.ViewerId].position, startNumber);
		}

		/// <summary>カードアイコン押下時に呼ばれる。</summary>
		/// <param name="index">カードのポジション。</param>
		private void PushCardIcon(int index)
		{
			// Card popups are blocked until Init has filled the plates, and while the scene
			// changes or another popup is open.
			if (!_isInit || _isChangeScene || _partyPopupManager.IsOpen())
			{
				return;
			}

			TempData.LiveTempData _liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> _i in _liveTemp._partyUserList)
			{
				// The first member whose position matches gets its card shown; a position with no
				// member does nothing.
				if ((int)_i.Value.position == index)
				{
					_partyPopupManager.OpenCardInfoPopup(_i.Value.cardData, false, false, true);
					break;
				}
			}
		}

		/// <summary>速度選択の画面を開いても良いか確認して処理を実行する。</summary>
		public void CheckOpenSpeedSettingPopup()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// 速度設定ポップアップを表示するか
			if(true == SingletonMonoBehaviour<LocalData>.instance.option.isDisplaySpeedPopup)
			{
				// OnPushLiveStartButton is passed as the popup's callback, so the ready step runs
				// only through the popup in this branch.
				SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup((int)liveTemp._liveDetailId, OnPushLiveStartButton, null, null, SettingPopup.eDispSettingType.Speend_Only);
			}
			else
			{
				OnPushLiveStartButton();
			}
		}

		/// <summary>ライブ開始ボタン押下時のコールバック。</summary>
		public void OnPushLiveStartButton()
		{
			// Both the button and the countdown reach here; this flag makes only the first call
			// count, so the ready signal is sent once.
			if(_isPrepared)
			{
				// 準備完了時は処理をしない。
				return;
			}

			_isPrepared = true;

			// Entering WaitChangeLiveScene makes single mode call ReceiveChangeLiveScene on the
			// next frame.
			_state = eState.WaitChangeLiveScene;

			// The button switches to its grey waiting look and is disabled, so it cannot be
			// pressed again.
			SetLiveStartButton(true);
			if(false == SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode)
			{
				// 準備完了を送信し、以降は定期的に確認する。
				_liveTask.EmitFinishPrepared();
				// The ready signal is sent once, then re-checked every ten seconds until
				// ReceiveChangeLiveScene stops the coroutine.
				StartCoroutine("RoutineCheckLiveFinishPrepared");
			}

			// ライブを開始する際に、ステータスを保存(ライブ中以外は保持しておく)
			LocalData.LivePlayData localData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			// Saving PartyLiveStart makes a later Start keep the member list and FinishLoadAtlas
			// skip matching.
			localData.nodeStep = LocalData.LivePlayData.eNodeStep.PartyLiveStart;
			if(!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				localLiveData.nodeStep = LocalData.LivePlayData.eNodeStep.PartyLiveStart;
				localLiveData.Save();
			}
			// LocalData is saved in every case; the LocalDataManager copy only when that manager
			// exists.
			localData.Save();
		}

		/// <summary>指定したユーザーのスタンプが届いたときに呼ばれる。</summary>
		/// <param name="userId">ユーザーID。</param>
		/// <param name="responseObj">メッセージの情報。</param>
		public void ReceiveChat(int userId, JsonData responseObj)
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// Messages from users not in the party list, or without message_id, are dropped
			// without any visible effect.
			if(!liveTemp._partyUserList.ContainsKey(userId))
			{
				return;
			}

			if(!responseObj.Keys.Contains("message_id"))
			{
				return;
			}

			// The sender's position picks the plate, so the stamp plays on that member's plate.
			int posIndex = (int)liveTemp._partyUserList[userId].position;

			int startNumber = responseObj["message_id"].ToInt();

			SetAnimation(posIndex, startNumber);
		}

		/// <summary>マッチングキャンセル通知のレスポンスが到着したときに実行。</summary>
		/// <param name="userId">ユーザーID。</param>
		/// <param name="responseObj">情報。</param>
		public void ReceiveMatchingCancel(int userId, JsonData responseObj)
		{
			// キャンセルフラグが立っていない場合は処理しない。
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// The reply is ignored unless the cancel flag is set; the flag is cleared before
			// acting, so one reply is handled once.
			if(!liveTemp._matchingCancelFlag)
			{
				return;
			}

			// リセット
			liveTemp._matchingCancelFlag = false;

			// 切断の検知は行わない。
			if(!SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty())
			{
				// Disconnect callbacks are removed before the manager is destroyed, so closing the
				// socket is not treated as a lost connection.
				SocketIOManager.instance.RemoveAllDisconnectResponseCallback();
				NetworkManager.DestroySocketIOManager();
			}
			_matchingObj.SetActive(false);

			// _isError makes PrepareEndView close at once without waiting for the out animation,
			// as the player returns to the party top view.
			_isError = true;
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Party_Top, true);
		}

		/// <summary>準備完了通知のレスポンスが到着したときに実行。</summary>
		/// <param name="userId">ユーザーID。</param>
		/// <param name="responseObj">情報。</param>
		public void ReceivePrepared(int userId, JsonData responseObj)
		{
			// 各ユーザーの準備完了表現を行う
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			foreach(KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> _i in liveTemp._partyUserList)
			{
				// Every plate is set from the member's stored status, so a member no longer
				// PREPARED gets its prepared display cleared.
				bool isStatusCheck = _i.Value.userStatus == TempData.LiveTempData.PartyUserInfo.eUserStatus.PREPARED;

				// The frame pulse is switched on by the first prepared member and never switched
				// off here.
				if(!_isAlphaAnimeEnable && isStatusCheck)
				{
					_isAlphaAnimeEnable = true;
				}

				// Plates are indexed by member position, the same mapping Init uses.
				_userPlateList[(int)_i.Value.position].SetPrepared(isStatusCheck);
			}
		}

		/// <summary>準備完了までの確認処理を行う。</summary>
		/// <param name="userId">ユーザーID。</param>
		/// <param name="responseObj">情報。</param>
		public void ReceiveLivePreparedList(int userId, JsonData responseObj)
		{
			// 各ユーザーの時間経過時のチェック
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if(true == responseObj.Keys.Contains("connection_list"))
			{
				JsonData connectData = responseObj["connection_list"];
				// The loop runs over a copy, so entries of liveTemp._partyUserList can be written
				// back while it runs.
				Dictionary<int, TempData.LiveTempData.PartyUserInfo> syncUserList = new Dictionary<int, TempData.LiveTempData.PartyUserInfo>(liveTemp._partyUserList);
				foreach(KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> _i in syncUserList)
				{
					string userIdKey = _i.Key.ToString();
					// Entries in connection_list are keyed by user id as text, so the integer key
					// is converted before the lookup.
					if(!connectData.Keys.Contains(userIdKey))
					{
						// Only members missing from the list who were PREPARED are changed; absent
						// members who were not ready are left alone.
						if(TempData.LiveTempData.PartyUserInfo.eUserStatus.PREPARED == _i.Value.userStatus)
						{
							//ステータスを修正
							TempData.LiveTempData.PartyUserInfo userInfo = liveTemp._partyUserList[_i.Key];
							// The entry is read, changed and stored back by key, so the stored
							// list holds the reset status.
							userInfo.userStatus = TempData.LiveTempData.PartyUserInfo.eUserStatus.WAIT_PREPARED;
							liveTemp._partyUserList[_i.Key] = userInfo;

							_userPlateList[(int)_i.Value.position].SetPrepared(false);
						}
					}
				}
			}
		}

		/// <summary>3D/2D切り替えボタンを押したときに呼ばれる。</summary>
		public void PushLiveSwitchButton()
		{
			if(_isChangeScene || _partyPopupManager.IsOpen())
			{
				return;
			}
			// SetQualityButtonImage is passed as the popup callback so the switch button reflects
			// the newly chosen quality.
			SingletonMonoBehaviour<SceneManager>.instance.OpenQualitySettingPopup(SetQualityButtonImage, null, null);

		}

		/// <summary>設定ボタンを押したときに呼ばれる。</summary>
		public void PushLiveSettingButton()
		{
			if(_isChangeScene || _partyPopupManager.IsOpen())
			{
				return;
			}
			SingletonMonoBehaviour<SceneManager>.instance.OpenLiveSettingPopup((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId, null, null, null, SettingPopup.eDispSettingType.IdolDisp);
		}

		/// <summary>楽曲情報の設定。</summary>
		private void SetMusicData()
		{
			// 表示に関わる部分を設定しておく
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// Both dictionary lookups need the ids to exist; a missing live or music id stops Init
			// here.
			MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[(int)liveTemp._liveId];
			// The type bonus text below uses _staticTextTypeBonus, which has entries only for live
			// types 1 to 4, so any other type makes that lookup throw.
			MasterMusicData.MusicData musicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[liveData.musicDataId];

			// 楽曲の名称
			_musicName.text = string.Format(LiveDefine.MUSIC_NAME_STR[(int)liveData.type], musicData.GetMusicName());

			// ライブ種別の名前
			NGUISurpport.ChangeSprite(_musicIcon, string.Format(MUSIC_ICON_PATH, liveData.type));

			// 難易度の名前
			NGUISurpport.ChangeSprite(_musicRibbon, string.Format(DIFFICULTY_RIBBON_PATH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty));

			// タイプボーナスの説明
			_typeBonusText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(_staticTextTypeBonus[(int)liveData.type]), 30);

			// 音の再生
			SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet((int)liveData.musicDataId);
			// The music cue sheet is added before the preview starts, which plays the song from
			// the master data's offset for its set length.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySongPreview((int)musicData.soundOffset, (int)musicData.soundLength, SOUND_FADE_TIME, true);
		}

		/// <summary>ライブ開始ボタンの状態を設定する。</summary>
		/// <param name="isWaiting">真は待ち状態に鞍替えする。</param>
		private void SetLiveStartButton(bool isWaiting)
		{
			// Waiting style is the grey disabled button with the waiting text; the other branch
			// restores the enabled red ready button.
			if(isWaiting)
			{
				_liveStartButtonLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_LIVE_WAITING);
				_liveStartButton.normalSprite = WAIT_BUTTON_NAME;
				_liveStartButton.pressedSprite = WAIT_BUTTON_PUSHED_NAME;
				_liveStartButton.isEnabled = false;
				NGUISurpport.SetTextFormat(_liveStartButtonLabel, TextDefine.eFontSize.Size_30, TextDefine.eFontColor.White, TextDefine.eTextType.White_button);
				// The grey border color is set after SetTextFormat, so it stays in place.
				_liveStartButtonLabel.effectColor = _waitingButtonTextBorderColor;
				_liveStartButton.disabledColor = TextDefine.GetColorData(TextDefine.eFontColor.Gray);
			}
			else
			{
				_liveStartButtonLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_LIVE_PREPARE);
				_liveStartButton.normalSprite = PREPARE_BUTTON_NAME;
				_liveStartButton.pressedSprite = PREPARE_BUTTON_PUSHED_NAME;
				_liveStartButton.isEnabled = true;
				NGUISurpport.SetTextFormat(_liveStartButtonLabel, TextDefine.eFontSize.Size_30, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
			}
		}

		/// <summary>ライブ設定ボタンの文言を3Dか2Dかで変更する。</summary>
		private void SetQualityButtonImage()
		{
			// 表示に関わる部分を設定しておく
			LocalData.OptionData.eQualityType qualityType = SingletonMonoBehaviour<TempData>.instance.liveTemp.playModeQuality;
			// The quality is read from liveTemp, not from saved options.
			LiveUtils.SetQualityButtonSprite(_liveSwitchButtonIcon, _liveSwitchButtonText, qualityType);
		}

		/// <summary>指定したIndexのスタンプボタンが操作可能か。</summary>
		/// <param name="index">インデックス。</param>
		/// <returns>操作可能。</returns>
		private bool IsFinishStampCool(int index)
		{
			// Plates are matched by their own index field, not their place in _userPlateList.
			for(int i = 0; i < _userPlateList.Count; i++)
			{
				if(_userPlateList[i].index == index)
				{
					return _userPlateList[i].IsFinishCoolStamp();
				}
			}

			// With no matching plate, stamps count as still cooling down, so PushStampButton sends
			// nothing.
			return false;
		}

		/// <summary>スタンプアニメ</summary>
		/// <param name="index">プレイヤーのポジション index</param>
		/// <param name="messageId">swfの再生を呼び出すID</param>
		private void SetAnimation(int index, int messageId)
		{
			// The loop does not stop at the first match, so every plate with this index plays the
			// stamp.
			for(int i = 0; i < _userPlateList.Count; i++)
			{
				if(_userPlateList[i].index == index)
				{
					_userPlateList[i].PlayStampAnimation(messageId);
				}
			}
		}

		/// <summary>カウント ダウンアニメーションの設定。</summary>
		private void SetCountDownAnime()
		{
			// 残り時間から表示する数値を求める。
			int printNumber = (int)(_timeLimit - _timeLimitCount);
			// The cast cuts toward zero; for example, 12.5 s left gives 12, shown as tens digit 1
			// and ones digit 2 while the single-digit motion shows the empty label.
			if(printNumber >= 10)
			{
				int printNumberUp = printNumber / 10;
				int printNumberDown = printNumber % 10;

				// 2桁の10の位。
				_countDownPlayer.SetMotion(MOTION_COUNT_TWO_DIGIT_TEN);
				_countDownPlayer.Play(printNumberUp.ToString());
				// 2桁の1の位。
				_countDownPlayer.SetMotion(MOTION_COUNT_TWO_DIGIT_ONE);
				_countDownPlayer.Play(printNumberDown.ToString());
				// 1桁の表示を非表示になるようにする。
				_countDownPlayer.SetMotion(MOTION_COUNT_ONE_DIGIT);
				if(_countDownPlayer.GetCurrentLabel() != ANIME_COUNT_EMPTY_NAME)
				{
					_countDownPlayer.Play(ANIME_COUNT_EMPTY_NAME);
				}
			}
			else
			{
				// Zero covers any remaining time above −1 s, so the countdown ends and
				// auto-presses ready while just under one second is still left.
				if(printNumber <= 0)
				{
					_isFinishCountDownAnime = true;
					// 表示桁数を指定しておく。
					printNumber = 0;
					// 時間ぴったりになったら、疑似的に準備完了ボタンを押す。
					OnPushLiveStartButton();
				}
				// 2桁の表示を非表示になるようにする。
				_countDownPlayer.SetMotion(MOTION_COUNT_TWO_DIGIT_TEN);
				// The two-digit motions are blanked only once, when the tens label is not already
				// empty; the ones label is then blanked with it.
				if(_countDownPlayer.GetCurrentLabel() != ANIME_COUNT_EMPTY_NAME)
				{
					_countDownPlayer.Play(ANIME_COUNT_EMPTY_NAME);
					_countDownPlayer.SetMotion(MOTION_COUNT_TWO_DIGIT_ONE);
					_countDownPlayer.Play(ANIME_COUNT_EMPTY_NAME);
				}
				// 1桁の表示。
				_countDownPlayer.SetMotion(MOTION_COUNT_ONE_DIGIT);
				// The single digit is replayed only when its label changes, so redraws every
				// second frame do not restart it.
				string countNumber = printNumber.ToString();
				if(_countDownPlayer.GetCurrentLabel() != countNumber)
				{
					_countDownPlayer.Play(countNumber);
				}
			}

			// アニメ表示の操作。
			_countDownPlayer.SetMotion(MOTION_ROOT);
			// The root motion loops once per second over labels "1c" to "30c", chosen from the
			// fractional part of the remaining time.
			int animeFrameNumber = 0;
			// 番号のふられたアニメ名で1秒ごとにループするので、小数点以下の数を計算してアニメを切り替える。
			float animeIntervalPerFrame = 1 / (float)ANIME_DIVISION_NUM;
			// Example: 12.5 s left gives 1 − 0.5 = 0.5, the loop stops at i = 15, and label "15c"
			// plays; a whole number of seconds left gives 1 and "30c".
			float resultTimeDecimals = 1.0f - (_timeLimit - _timeLimitCount - printNumber);
			for(int i = 0; i < ANIME_DIVISION_NUM; i++)
			{
				if(resultTimeDecimals <= animeIntervalPerFrame * i)
				{
					break;
				}
				animeFrameNumber++;
			}
			// Below zero remaining, printNumber is 0, so this value is above 1 and the loop counts
			// up to "30c".
			_countDownPlayer.Play(string.Format(ANIME_COUNT_NAME, animeFrameNumber));
		}

		/// <summary>ライブシーンに移行する信号を受信したときに呼ばれる。</summary>
		/// <param name="userId">ユーザーID。</param>
		/// <param name="responseObj">処理結果。</param>
		public void ReceiveChangeLiveScene(int userId, JsonData responseObj)
		{
			// Stops the ready re-check loop started by OnPushLiveStartButton; nothing happens if
			// it was never started.
			StopCoroutine("RoutineCheckLiveFinishPrepared");

			// ライブ開始状態を保存しておく。
			LocalData.LivePlayData localData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			// The step is written only when it changes; after OnPushLiveStartButton has saved it,
			// this block is skipped.
			if(localData.nodeStep != LocalData.LivePlayData.eNodeStep.PartyLiveStart)
			{
				localData.nodeStep = LocalData.LivePlayData.eNodeStep.PartyLiveStart;
				// 保存
				localData.Save();

				if(!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
				{
					LocalLiveData localLiveData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					localLiveData.nodeStep = LocalData.LivePlayData.eNodeStep.PartyLiveStart;
					localLiveData.Save();
				}
			}

			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			// An open error popup blocks the scene change, even though the step has already been
			// saved.
			if(sceneManager.IsErrorPopup())
			{
				return;
			}

			// Both single and party play open the Live_Single view.
			sceneManager.ChangeView(StageSceneDefine.eViewId.Live_Single, false);
		}

		/// <summary>破棄時に呼ばれる。</summary>
		public override void PrepareEndView()
		{
			// Setting _isChangeScene first makes Update and the button handlers ignore input for
			// the rest of the exit.
			_isChangeScene = true;
			_matchingObj.SetActive(false);

			// After a cancel or an error, the mask blocks touches and the view closes without the
			// out animation or any popup wait.
			if(_isError)
			{
				// 遷移中のタッチを禁止する。
				_maskObj.SetActive(true);
				// レスポンスを待たずに閉じる
				FinishSceneOutAnime();
			}
			else
			{
				// レスポンスを受けて画面を閉じる。
				StartCoroutine("WaitChangeViewByFinishLoad");
			}
		}

		/// <summary>読み込み終了待合して画面遷移する処理。</summary>
		private IEnumerator WaitChangeViewByFinishLoad()
		{
			// 開いているポップアップが完全に閉じるまでは待機しておく。
			while(_partyPopupManager.IsOpening())
			{
				// The out animation waits until no party popup is opening, so it does not start on
				// top of a popup that is still appearing.
				yield return null;
			}
			_partyPopupManager.Close(false);

			// The out animation's callback, set in Init, is FinishSceneOutAnime, which ends the
			// view.
			_viewInOutAnime.PlayOutAnimation(true);
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
		}

		/// <summary>シーン遷移前のアニメーションが終了した。</summary>
		private void FinishSceneOutAnime()
		{
			// Both exit paths end here, so FinishScene is always the last state.
			_state = eState.FinishScene;

			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			sceneManager.CloseSimplePopup();
			sceneManager.CloseSettingPopup();

			// The error callback and all response callbacks are removed so that later socket
			// replies do not reach this closing view's handlers.
			if(!SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty())
			{
				SocketIOManager.instance.RemoveErrorCallback();
				SocketIOManager.instance.RemoveAllUriResponseCallback();
			}
			// フェードアウトを呼ぶ
			SingletonMonoBehaviour<SceneManager>.instance.EndView();
		}

		/// <summary>フェードインが終了したときに呼ばれる。</summary>
		public override void FinishLoadFadeIn()
		{
			// The footer mask and title bar buttons turned off in FinishLoad are turned back on
			// once the fade-in ends.
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			sceneManager.SetFooterMask(false);
			sceneManager.SetTitleBarButtonEnable(true, true);

			sceneManager.CloseSimplePopup();
			sceneManager.CloseSettingPopup();

			// Atlases from _atlasList are unloaded here, the same list Start loaded.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(_atlasList);
		}

		/// <summary>アプリケーションのフォーカスに関する処理を呼ぶ。</summary>
		/// <param name="focusStatus">フォーカスの状態。</param>
		private void OnApplicationFocus(bool focusStatus)
		{
			// Only regaining focus triggers a check; losing focus does nothing.
			if(focusStatus)
			{
				// 接続状態を確認する。
				CheckStateOnSuspend();
			}
		}

		/// <summary>定期的に接続確認を行う処理を呼び出す。</summary>
		private IEnumerator RoutineCheckStaus()
		{
			// Runs until FinishMatching stops it by name; each pass waits ten seconds, so the
			// first check comes ten seconds after the start.
			while(true)
			{
				// 10秒おきに確認コードを送る
				yield return new WaitForSeconds(10f);
				CheckStateOnSuspend();
			}
		}

		/// <summary>準備完了状態の確認を定期的に送信する。</summary>
		private IEnumerator RoutineCheckLiveFinishPrepared()
		{
			// The loop never ends by itself; ReceiveChangeLiveScene stops it by name.
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			while(true)
			{
				// 10秒おきに確認コードを送る
				yield return new WaitForSeconds(10f);
				// シーン遷移のタイミングでscoketManagerやliveTaskが破棄される場合はスルーする。
				if(!SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty() && !liveTemp._isPartySingleMode)
				{
					// The socket check comes first, so nothing is sent once the manager is
					// destroyed in single mode or during a cancel.
					_liveTask.EmitCheckFinishPrepared();
				}
			}
		}

		/// <summary>サーバーに切断していないかを確認する処理を呼び出す。</summary>
		private void CheckStateOnSuspend()
		{
			// 開始前だったら、実行しない。
			// NOTE: ソケット接続をしないシングルモードの場合は実行しない。
			if(_state == eState.WaitPhpConnectFinish)
			{
				// Before the first state change there is no matching session, so no check is sent.
				return;
			}

			if(!SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty() && !SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode)
			{
				//Task生成
				SocketIOCommonTask socketTask = (SocketIOCommonTask)SocketIOManager.instance.CreateTask(SocketIODefine.eSocketTaskType.Common);
				// A new Common task is requested on every call before the status check is sent.
				socketTask.EmitStatusCheck();
			}
		}

		/// <summary>ハードウェアの戻るボタンが押された時に呼ばれます。</summary>
		public override void OnPushOsBackKey()
		{
			// Back key presses do nothing before Init has run.
			if(!_isInit)
			{
				return;
			}

			// The back key only closes an open party popup; with none open it is ignored and the
			// screen stays.
			if(_partyPopupManager.IsOpen())
			{
				// ポップアップを閉じる
				_partyPopupManager.Close(true);

				return;
			}
		}
	}
}
