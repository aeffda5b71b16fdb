/*
 * Runs the party live result view. It queues the assets the screen needs, fills each member's
 * plate, the total score and the music info, and lets the player send stamps and confirm to move
 * on. The base-class hooks run in this order: AddLoadResource, FinishLoad (which calls Init),
 * StartViewProcess, then the in-animation callback FinshSceneInAnimation, which switches _state to
 * Waiting; until then Update and most input and socket handlers do nothing. In multiplayer,
 * socket.io callbacks registered in Init update plates and scores, and a countdown confirms by
 * itself when time runs out; in single mode Update drives the same steps through _nodeState.
 * Confirming leads through ReceiveNextScene and a party-end request to the party point view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Cute;

namespace Stage
{
	public class PartyLiveResultScore : LiveResultViewBase
	{
		#region Constat

		private const int ANIME_COUNT_DOWN_SORT_ORDER = 900;
		/// <summary>
		/// The countdown is redrawn only on every Nth frame; see the modulo check in Update.
		/// </summary>
		private const int ANIME_FRAME_DIVISION_NUM = 2; // アニメーションのために1frameだけインターバルを作る
		/// <summary>
		/// SetCountDownAnime turns the part of the current second already gone into a frame label
		/// from 1c to 30c using this count.
		/// </summary>
		private const int ANIME_DIVISION_NUM = 30; // カウントを1sec(30frame)に30分割して描画
		private const string ANIME_OBJ_NAME = "Anime/Event/Party/pf_fl_eve_countDown_00";
		private const float ANIME_FADE_IN_ALPHA_TIME = 1f;
		private const float ANIME_FADE_OUT_ALPHA_TIME = 0.6f;
		private const float ANIME_WAIT_ALPHA_TIME = 0.2f;

		/// <summary>
		/// Frame label format for the root motion; a count of 23 gives "23c".
		/// </summary>
		private const string ANIME_COUNT_NAME = "{0}c";
		/// <summary>
		/// Label that blanks a digit: the single-digit motion at 10 or more, both two-digit motions
		/// below 10.
		/// </summary>
		private const string ANIME_COUNT_EMPTY_NAME = "num_empty";
		private const string MOTION_ROOT = "MOT_root";
		private const string MOTION_COUNT_ONE_DIGIT = "OBJ_num_01/MOT_number";
		private const string MOTION_COUNT_TWO_DIGIT_ONE = "OBJ_num2_01/MOT_number";
		private const string MOTION_COUNT_TWO_DIGIT_TEN = "OBJ_num2_10/MOT_number";

		public const string PREPARE_BUTTON_NAME = "button_red_star_04";
		public const string PREPARE_BUTTON_PUSHED_NAME = "button_red_star_04_black";
		public const string WAIT_BUTTON_NAME = "button_white_06";
		public const string WAIT_BUTTON_PUSHED_NAME = "button_white_06_black";
		/// <summary>
		/// Zero-padded to two digits: difficulty 3 gives icon_live_difficulty_03; MUSIC_ICON_PATH
		/// pads the live type the same way.
		/// </summary>
		private const string DIFFICULTY_RIBBON_PATH = "icon_live_difficulty_{0:00}";
		private const string MUSIC_ICON_PATH = "icon_type_{0:00}";

		private const StaticText.TextId STATIC_TEXT_BUTTON_OK = StaticText.TextId.Common0006;
		/// <summary>
		/// Index into the EventMulti master strings for the next button's waiting label.
		/// </summary>
		private const int INDEX_STR_LIVE_WAITING = 4;

		#endregion Constant

		#region 変数
		/// <summary>合計スコアラベル</summary>
		[SerializeField]
		private UILabel _totalScoreText;

		/// <summary>カウントダウンタイマー</summary>
		[SerializeField]
		private GameObject _countDownObject;

		/// <summary>次へボタン</summary>
		[SerializeField]
		private StageButton2D _liveNextButton;

		/// <summary>次へボタンラベル</summary>
		[SerializeField]
		private UILabel _liveNextButtonLabel;

		/// <summary>ユーザー情報リスト</summary>
		[SerializeField]
		private List<PartyLiveResultPlate> _userPlateList;

		/// <summary>ビュー 入力用インアウトアニメ</summary>
		[SerializeField]
		private ViewInOutAnime _viewInOutAnime;

		#region 曲情報
		/// <summary>ユーザー名ラベル</summary>
		[SerializeField]
		private UILabel _musicName;

		/// <summary>曲アイコン</summary>
		[SerializeField]
		private UISprite _musicIcon;

		/// <summary>難易度アイコン</summary>
		[SerializeField]
		private UISprite _musicRibbon;
		#endregion

		#region スタンプ設定
		/// <summary>スタンプフレームアニメ</summary>
		[SerializeField]
		private PartyStampSetFrame _stampFrame;
		/// <summary>左移動ボタン</summary>
		[SerializeField]
		private StageButton2D _leftArrowButton;
		/// <summary>右移動ボタン</summary>
		[SerializeField]
		private StageButton2D _rightArrowButton;
		/// <summary>下部スタンプのフリック処理群</summary>
		[SerializeField]
		private List<LowerStampFlick> _lowerStampScriptList;
		#endregion

		#region ポップアップ
		/// <summary>ポップアップマネージャ</summary>
		[SerializeField]
		private LiveResultStatusPopupManager _popupManager;
		#endregion
		#endregion

		#region Privateメンバ変数
		/// <summary>
		/// Phases of the pulsing frame alpha on plates marked prepared: Wait holds full alpha, Out
		/// fades to 0, In fades back to 1, and Update cycles Wait, Out, In, Wait.
		/// </summary>
		private enum eAlphaAnimeStatus
		{
			In,
			Out,
			Wait
		}
		private eAlphaAnimeStatus _alphaAnimeStatus = eAlphaAnimeStatus.Wait;
		/// <summary>
		/// Countdown length in seconds, set in Init; _timeLimitCount adds Time.deltaTime on each
		/// Update while the countdown runs, and the difference is the time left.
		/// </summary>
		private float _timeLimit;
		private float _timeLimitCount;

		/// <summary>
		/// Set last in Init; Update, PushCardIcon and OnPushOsBackKey do nothing until it is true.
		/// </summary>
		private bool _isInit;

		/// <summary>シーンの遷移準備</summary>
		private bool _isChangeScene;
		/// <summary>
		/// True once the player or the countdown has confirmed, or ReceiveNextScene has run; it
		/// stops OnPushNextButton from sending a second confirm.
		/// </summary>
		private bool _isPrepared;

		/// <summary>カウントダウンアニメーター</summary>
		private MelvefenPlayer _countDownPlayer;
		/// <summary>アニメーションフレーム数</summary>
		private int _animeFrameNum;
		/// <summary>カウントダウンアニメーション終了</summary>
		private bool _isFinishCountDownAnime;

		/// <summary>色設定用</summary>
		private readonly Color _waitingButtonTextBorderColor = new Color(0.20784314f, 0.20784314f, 0.20784314f);
		#endregion

		#region Enum
		/// <summary>パーティリザルト画面 状態</summary>
		private enum eLiveResultState
		{
			None,
			Title,
			Waiting
		}
		/// <summary>
		/// Only FinshSceneInAnimation changes this, to Waiting; the default None keeps Update and
		/// most handlers idle until the in-animation ends.
		/// </summary>
		private eLiveResultState _state;

		/// <summary>
		/// Which way the stamp frame slides out; FinishStampFrameAnimation then slides the next
		/// page in from the other side.
		/// </summary>
		public enum eStampFrameAnimeStatus
		{
			Left,
			Right
		}

		/// <summary>ノード状態</summary>
		private enum eNodeState
		{
			/// <summary>
			/// Set by AddLoadResource; FinshSceneInAnimation moves it to WaitPrepared,
			/// OnPushNextButton to WaitChangeLiveScene, ReceiveNextScene to FinishScene. Only
			/// CheckSingleModeState acts on these values.
			/// </summary>
			WaitDownLoadFinish,
			WaitPrepared,
			WaitChangeLiveScene,
			FinishScene,
		}
		#endregion

		#region 他クラスのポインタ参照
		/// <summary>スタンプ情報管理クラス</summary>
		private MultiPartyChatTask _stampTask;
		/// <summary>
		/// This task and _stampTask are created only in multiplayer with a socket manager present;
		/// in single mode their emits are skipped.
		/// </summary>
		private MultiPartyLiveResultTask _liveResultTask;
		#endregion

		#region ステート管理
		private eNodeState _nodeState;
		#endregion

		/// <summary>
		/// Built in Init from liveTemp's detail id; its notesNumber is the note count that a
		/// member's maxCombo must equal to count as a full combo.
		/// </summary>
		WorkLiveDetailData.LiveDetailData _liveDetailData = null;

		#region フェードイン・アウトアニメーション
		/// <summary>
		/// Turned on once any member is Confirmed; while on, Update pulses the frame alpha of
		/// prepared plates.
		/// </summary>
		private bool _isAlphaAnimeEnable = false;
		private float _alphaAnimeTimer;
		/// <summary>
		/// Rises from alpha 0 to 1 over one second, the same length as ANIME_FADE_IN_ALPHA_TIME, so
		/// Update can evaluate it with _alphaAnimeTimer directly.
		/// </summary>
		private AnimationCurve _alphaFadeInAnimeCurve = new AnimationCurve(
		   new Keyframe(0, 0), // Original
		   new Keyframe(
			   1, // timeValue
			   1) // alphaValue
		   );
		/// <summary>
		/// Falls from alpha 1 to 0 over ANIME_FADE_OUT_ALPHA_TIME (0.6 s), with flat tangents at
		/// the end key.
		/// </summary>
		private AnimationCurve _alphaFadeOutAnimeCurve = new AnimationCurve(
		   new Keyframe(0, 1), // Original
		   new Keyframe(
			   ANIME_FADE_OUT_ALPHA_TIME, // timeValue
			   0, // alphaValue
			   0, // default
			   0) // 1,0
		   );
		#endregion

		/// <summary>
		/// Cache from texture path to loaded texture, so a stamp texture used in several slots or
		/// pages is loaded once.
		/// </summary>
		private Dictionary<string, Texture2D> _stampTextureList;

		#region 初期化処理関連
		/// <summary>レイアウト用初期処理</summary>
		private void Start()
		{
			// The in-animation itself is played later, by StartSceneInAnime.
			_viewInOutAnime.Init(false);
		}

		/// <summary>
		/// リソースロードの追加処理
		/// </summary>
		public override void AddLoadResource()
		{
			// Starts the single-mode state machine at its download step and clears the flags that
			// Update and the handlers test, so nothing runs until Init and the in-animation set
			// them.
			_nodeState = eNodeState.WaitDownLoadFinish;
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.multi_party;
			LiveResultSceneManager sceneManager = SingletonMonoBehaviour<LiveResultSceneManager>.instance;
			_isInit = false;
			_isChangeScene = false;
			_isPrepared = false;
			_timeLimitCount = 0f;
			_timeLimit = 0f;
			_animeFrameNum = 0;
			_isFinishCountDownAnime = false;

			if (!SocketIOManager.IsInstanceEmpty())
			{
				// Passing null removes the handler for the party-end disconnect event.
				SocketIOManager.instance.SetDisconnectCallback(SocketIODefine.eDisconnectType.EVENT_PARTY_END, null);
			}
			foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> userInfo in liveTemp._partyUserList)
			{
				// One card asset per party member, with the id zero-padded to six digits: card
				// 100123 gives card_100123_m.unity3d.
				sceneManager.AddLoadData(string.Format("card_{0:D6}_m.unity3d", userInfo.Value.cardData.GetCardId()));
			}
			SingletonMonoBehaviour<MasterDataManager>.instance.masterStampData.AddDownloadData();

			sceneManager.AddLoadData("anime_fl_eve_countdown_00.unity3d");
			sceneManager.AddLoadData("anime_fl_stampicon_00.unity3d");

			sceneManager.AddLoadData("s/se_party.acb");

			// These two go through the result download manager rather than the scene manager's
			// queue; live id 7 gives musicscores_m007.bdb.
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData(string.Format("musicscores_m{0:D3}.bdb", liveTemp._liveId));
			SingletonMonoBehaviour<LiveResultDownloadManager>.instance.AddLoadData("anime_fl_lir_fullcombo_00.unity3d");
			sceneManager.LoadData();
		}

		/// <summary>
		/// ロード完了時に呼ばれる処理
		/// </summary>
		public override void FinishLoad()
		{
			// Init must run before PreparedSceneStart so that plates, buttons and callbacks exist
			// before the view starts.
			Init();
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.PreparedSceneStart();
		}

		/// <summary>
		/// 開始処理
		/// </summary>
		public override void StartViewProcess()
		{
			// The in-animation starts only after the title animation ends, through the
			// StartSceneInAnime callback.
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.PlayTitleAnimation(StartSceneInAnime);
		}

		public void StartSceneInAnime()
		{
			_viewInOutAnime.PlayInAnimation(true);
		}

		/// <summary>
		/// Called by name through the EventDelegate set in Init. ReceiveUserScore ignores updates
		/// before Waiting, so SetScore runs again here to pick up any that arrived during the
		/// animation.
		/// </summary>
		public void FinshSceneInAnimation()
		{
			_state = eLiveResultState.Waiting;
			SetScore();
			_nodeState = eNodeState.WaitPrepared;
		}

		private void Init()
		{
			// アニメーション
			EventDelegate inCallback = new EventDelegate(this, "FinshSceneInAnimation");
			// EventDelegate finds its method by name, so FinshSceneInAnimation and
			// FinishSceneOutAnime must keep these exact names; the same holds for the other
			// string-based delegates below.
			_viewInOutAnime.SetInCallBack(inCallback);

			EventDelegate outCallback = new EventDelegate(this, "FinishSceneOutAnime");
			_viewInOutAnime.SetOutCallBack(outCallback);

			// レイアウト初期化
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData.LivePlayData livePlayData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			
			// ライブレベル
			_liveDetailData = new WorkLiveDetailData.LiveDetailData();
			_liveDetailData.SetId((int)liveTemp._liveDetailId);

			// The note count for this live and difficulty becomes notesNumber, which each member's
			// maxCombo is compared with for the full-combo flag.
			MusicScore musicScore = new MusicScore();
			musicScore.LoadScore((int)liveTemp._liveId, (int)_liveDetailData.GetDifficultyType());
			_liveDetailData.notesNumber = musicScore.notesCount;

			// 表示状態初期化
			_alphaAnimeStatus = eAlphaAnimeStatus.Wait;
			_alphaAnimeTimer = 0f;
			_isAlphaAnimeEnable = false;

			foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> userInfo in liveTemp._partyUserList)
			{
				// Plates are indexed by the member's position, so _userPlateList needs an entry
				// for every position in use.
				_userPlateList[(int)userInfo.Value.position].Init();

				// スコアは自分用を表示。カードを押すと、他のプレイヤースコアが見れる。
				if (userInfo.Key == Certification.ViewerId)
				{
					// The local player's own result is shown in full straight away.
					_userPlateList[(int)userInfo.Value.position].SetUserDefaultData(userInfo.Value, (int)userInfo.Value.position, true);
					_userPlateList[(int)userInfo.Value.position].SetUserData(userInfo.Value, (userInfo.Value.maxCombo == _liveDetailData.notesNumber));
				}
				else
				{
					//今回のパーティライブが初めての場合以外、最初から他人のスコアを見れるようにする
					_userPlateList[(int)userInfo.Value.position].SetUserDefaultData(userInfo.Value, (int)userInfo.Value.position, false);
					// Other members' scores show from the start only if they have finished
					// (Live_Over) or confirmed and the local player did not play this party alone;
					// otherwise only the default data is set here.
					if((int)userInfo.Value.userStatus == (int)TempData.LiveTempData.eNetworkUserStatus.Live_Over || (int)userInfo.Value.userStatus == (int)TempData.LiveTempData.eNetworkUserStatus.Confirmed)
					{
						if (!livePlayData.isPartySinglePlayed)
						{
							_userPlateList[(int)userInfo.Value.position].SetUserData(userInfo.Value, (userInfo.Value.maxCombo == _liveDetailData.notesNumber));
						}
					}
				}
				// Pressing a card icon opens that member's card info through PushCardIcon.
				_userPlateList[(int)userInfo.Value.position].SetCardIconCallbackOnPress(PushCardIcon);

				// Members already confirmed get the prepared mark and start the alpha pulse;
				// skipped in single mode, where no one confirms over the network.
				if (!liveTemp._isPartySingleMode)
				{
					//通知
					if ((int)userInfo.Value.userStatus == (int)TempData.LiveTempData.eNetworkUserStatus.Confirmed)
					{
						_isAlphaAnimeEnable = true;
						_userPlateList[(int)userInfo.Value.position].SetPrepared(true);
					}
				}
			}
			SetScore();

			SetMusicData();

			LocalData.PartyLocalStampData stampData = SingletonMonoBehaviour<LocalData>.instance.partyLocalStampData;
			List<int> stampEndList = stampData.GetStampEndList();

			_stampTextureList = new Dictionary<string, Texture2D>();
			MasterStampData masterStampData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStampData;

			_stampFrame.Init(FinishStampFrameAnimation, true);
			// Fills the first page of five stamp slots from stampEndList[0] to [4], so the list
			// needs at least five entries. Each slot's delegate carries its slot index, 0 to 4, as
			// PushStampButton's parameter.
			for (int i = 0; i < 5; ++i)
			{
				EventDelegate callback = new EventDelegate(this, "PushStampButton");
				callback.parameters[0].value = i;
				_stampFrame.SetStampCallback(i, callback);

				int stampId = stampEndList[i];
				string texName = masterStampData.GetTexturePath(stampId);

				Texture2D tex = null;
				// Reuses a texture already loaded for another slot with the same path.
				if (_stampTextureList.ContainsKey(texName))
				{
					tex = _stampTextureList[texName];
				}
				else
				{
					tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(texName) as Texture2D;
					_stampTextureList.Add(texName, tex);
				}
				_stampFrame.SetStampTexture(i, tex);
			}

			// Both arrows call PlayStampFrameAnimation, with the direction stored as the
			// delegate's parameter.
			EventDelegate leftButtonCallback = new EventDelegate(this, "PlayStampFrameAnimation");
			leftButtonCallback.parameters[0].value = eStampFrameAnimeStatus.Left;
			_leftArrowButton.onClick.Add(leftButtonCallback);

			EventDelegate rightButtonCallback = new EventDelegate(this, "PlayStampFrameAnimation");
			rightButtonCallback.parameters[0].value = eStampFrameAnimeStatus.Right;
			_rightArrowButton.onClick.Add(rightButtonCallback);

			// Flicks on the lower stamps map next to DragFrameRight and previous to DragFrameLeft,
			// which slide the frame as the arrows do.
			for (int i = 0; i < _lowerStampScriptList.Count; ++i)
			{
				_lowerStampScriptList[i].SetNextCallback(DragFrameRight);
				_lowerStampScriptList[i].SetPrevCallback(DragFrameLeft);
			}

			// Starts as the enabled pink OK button; OnPushNextButton and ReceiveNextScene switch
			// it to the disabled waiting style.
			SetNextButton(false);

			EventDelegate nextCallback = new EventDelegate(this, "OnPushNextButton");
			_liveNextButton.onClick.Add(nextCallback);

			// The result is compared with a sum of Time.deltaTime, so it is in seconds; the
			// timeout constant is divided by 1000 for that.
			_timeLimit = SocketIODefine.LIVE_PREPARED_TIMEOUT / 1000;
			// If the countdown prefab has no MelvefenPlayer, one is added with isOneShot off.
			GameObject countDownPlayerObj = Instantiate(SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(ANIME_OBJ_NAME)) as GameObject;
			_countDownPlayer = countDownPlayerObj.GetComponent<MelvefenPlayer>();
			if (_countDownPlayer == null)
			{
				_countDownPlayer = countDownPlayerObj.AddComponent<MelvefenPlayer>();
				_countDownPlayer.isOneShot = false;
			}
			_countDownPlayer.Init(MOTION_ROOT);
			_countDownPlayer.sortOffset = ANIME_COUNT_DOWN_SORT_ORDER;

			_countDownPlayer.SetMotion(MOTION_COUNT_ONE_DIGIT);
			_countDownPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			_countDownPlayer.SetMotion(MOTION_COUNT_TWO_DIGIT_ONE);
			_countDownPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);
			_countDownPlayer.SetMotion(MOTION_COUNT_TWO_DIGIT_TEN);
			_countDownPlayer.SetResetMode(MELVEFEN.Main.FlMotion.ResetModeTypes.None);


			GameObjectUtility.SetTransformParent(_countDownPlayer.gameObject, _countDownObject.transform);
			// Scale is set after parenting so the animation draws at the parent's scale.
			countDownPlayerObj.transform.localScale = Vector3.one;
			// Draws the starting value once before Update takes over.
			SetCountDownAnime();

			_popupManager.Init();
			_popupManager.CreateCardInfoPopup();

			//通信
			if (liveTemp._isPartySingleMode)
			{
				// The finished flag makes Update skip the countdown, so single mode shows no timer
				// and never confirms by itself.
				_isFinishCountDownAnime = true;
				_countDownPlayer.gameObject.SetActive(false);
			}
			else if(!SocketIOManager.IsInstanceEmpty())
			{
				// Creates the chat and live-result tasks and routes each server event to its
				// handler; without a socket manager none of this is set up.
				SocketIOManager socketIOManager = SocketIOManager.instance;

				_stampTask = (MultiPartyChatTask)socketIOManager.CreateTask(SocketIODefine.eSocketTaskType.Party_Chat);
				socketIOManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_CHAT_MESSAGE, ReceiveChat);

				_liveResultTask = (MultiPartyLiveResultTask)socketIOManager.CreateTask(SocketIODefine.eSocketTaskType.Party_Live_Result);
				socketIOManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_LIVE_RESULT_RECV_OTHER_USER_LIVE_FINISH, ReceiveUserScore);
				socketIOManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_LIVE_RESULT_RECV_SCORE_CONFIRM, ReceiveScoreConfirm);

				socketIOManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_LIVE_RESULT_CONNECTION_LIST, ReceiveScoreConfirmList);
				socketIOManager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_LIVE_RESULT_SCORE_CONFIRM_FINISH, ReceiveNextScene);
			}
			// Set last so that Update and the handlers that test it see a fully built view.
			_isInit = true;
		}
		#endregion

		#region 毎フレーム処理
		private void Update()
		{
			SceneManager sceneMgr = SingletonMonoBehaviour<SceneManager>.instance;
			// エラーポップアップしている場合は、背面の処理はスキップする
			if (sceneMgr.IsErrorPopup())
			{
				return;
			}

			//シングル処理
			if (SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode)
			{
				// Runs before the _isInit check, so single mode's teardown and state steps also
				// run while loading.
				CheckSingleModeState();
			}
			if (!_isInit)
			{
				return;
			}
			// After PrepareEndView the view stops animating and counting down.
			if (_isChangeScene)
			{
				return;
			}
			// 待機動画表示
			if (_state != eLiveResultState.Waiting)
			{
				return;
			}

			if (_isAlphaAnimeEnable)
			{
				_alphaAnimeTimer += Time.deltaTime;
				float alpha = 0f;
				// One cycle is Wait holding 1 for 0.6 s, Out fading to 0 over 0.6 s, then In
				// fading back over 1 s, 2.2 s in all; the timer restarts at each phase change.
				switch (_alphaAnimeStatus)
				{
					// 1秒フェードイン
					case eAlphaAnimeStatus.In:
						if (_alphaAnimeTimer >= ANIME_FADE_IN_ALPHA_TIME)
						{
							_alphaAnimeTimer = 0f;
							alpha = 1f;
							_alphaAnimeStatus = eAlphaAnimeStatus.Wait;
						}
						else
						{
							alpha = _alphaFadeInAnimeCurve.Evaluate(_alphaAnimeTimer);
						}
						break;
					// 0.6秒フェードアウト！
					case eAlphaAnimeStatus.Out:
						if (_alphaAnimeTimer >= ANIME_FADE_OUT_ALPHA_TIME)
						{
							_alphaAnimeTimer = 0f;
							alpha = 0f;
							_alphaAnimeStatus = eAlphaAnimeStatus.In;
						}
						else
						{
							alpha = _alphaFadeOutAnimeCurve.Evaluate(_alphaAnimeTimer);
						}
						break;
					case eAlphaAnimeStatus.Wait:
						// Wait lasts ANIME_FADE_OUT_ALPHA_TIME, the same 0.6 s as the fade-out.
						if (_alphaAnimeTimer >= ANIME_FADE_OUT_ALPHA_TIME)
						{
							_alphaAnimeTimer = 0f;
							_alphaAnimeStatus = eAlphaAnimeStatus.Out;
						}
						alpha = 1f;
						break;
				}

				for (int i = 0; i < _userPlateList.Count; i++)
				{
					// Only plates showing the prepared mark follow the pulse.
					if (_userPlateList[i].IsPreparedActive())
						_userPlateList[i].SetFrameAlpha(alpha);
				}
			}

			// カウントダウンアニメーション終了ならスキップ
			if (_isFinishCountDownAnime)
			{
				return;
			}

			// カウントダウン
			_timeLimitCount += Time.deltaTime;
			++_animeFrameNum;
			// The countdown redraws only every second frame; the time is counted on every frame,
			// so the timer moves with real time.
			if ((_animeFrameNum % ANIME_FRAME_DIVISION_NUM) == 0)
			{
				_animeFrameNum = 0;
				SetCountDownAnime();
			}
		}

		/// <summary>
		/// Single-mode driver called from Update on every frame. It drops any socket manager, and
		/// each _nodeState step stands in for what a server event does in multiplayer.
		/// </summary>
		private void CheckSingleModeState()
		{
			if (!SocketIOManager.IsInstanceEmpty())
			{
				SocketIOManager.instance.RemoveAllDisconnectResponseCallback();
				Cute.Toolbox.NetworkManager.DestroySocketIOManager();
			}
			switch (_nodeState)
			{
				case eNodeState.WaitDownLoadFinish:
					break;
				case eNodeState.WaitPrepared:
					// Hiding the countdown below keeps this from repeating; it clears every
					// prepared mark and ends the countdown.
					if (_countDownPlayer.gameObject.activeSelf)
					{
						for (int i = 0; i < _userPlateList.Count; ++i)
						{
							_userPlateList[i].SetPrepared(false);
						}
						_isFinishCountDownAnime = true;
						_countDownPlayer.gameObject.SetActive(false);
					}
					break;
				case eNodeState.WaitChangeLiveScene:
					// Takes the same path as the server's confirm-finish event, with user 0 and an
					// empty payload; ReceiveNextScene sets FinishScene, so this happens once.
					ReceiveNextScene(0, new JsonData());
					break;
				case eNodeState.FinishScene:
					break;
			}

		}

		#endregion

		#region コールバック処理
		/// <summary>チャット送信ボタン処理</summary>
		public void PushStampButton(int buttonIndex)
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// Ignored while leaving the view, while a popup is open, before Waiting, or while the
			// local player's stamp cooldown runs.
			if (_isChangeScene || _popupManager.IsOpen())
			{
				return;
			}
			if (_state != eLiveResultState.Waiting)
			{
				return;
			}
			// Needs the local player's own entry in _partyUserList; its position is matched
			// against each plate's index.
			if (!IsFinishStampCool(liveTemp._partyUserList[Certification.ViewerId].position))
			{
				return;
			}

			LocalData.PartyLocalStampData partyStampData = SingletonMonoBehaviour<LocalData>.instance.partyLocalStampData;
			// Slot index plus five per page: slot 2 on page 1 reads stampEndList[7].
			buttonIndex += _stampFrame.plateIndex * 5;

			List<int> stampList = partyStampData.GetStampEndList();
			int stampId = stampList[buttonIndex];

			// In multiplayer the stamp id goes to the server; in both modes the local plate
			// animates at once.
			if (!liveTemp._isPartySingleMode)
			{
				_stampTask.EmitMessageId(stampId);
			}
			SetAnimation((int)liveTemp._partyUserList[Certification.ViewerId].position, stampId);
		}

		/// <summary> カードアイコンを押した時 </summary>
		private void PushCardIcon(int index)
		{
			// Finds the member whose position matches the pressed plate and opens their card
			// popup; an index with no member does nothing.
			if (!_isInit || _isChangeScene || _popupManager.IsOpen()) {
				return;
			}

			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> userInfo in liveTemp._partyUserList) {
				if ((int)userInfo.Value.position == index) {
					_popupManager.OpenCardInfoPopupWithDownload(userInfo.Value.cardData, true);
					return;
				}
			}
		}

		/// <summary>次のシーンに進むボタン処理</summary>
		public void OnPushNextButton()
		{
			// Called both by the button and by SetCountDownAnime at zero; _isPrepared lets only
			// the first call confirm.
			if (_isPrepared)
			{
				return;
			}
			if (_state != eLiveResultState.Waiting)
			{
				return;
			}

			// In single mode this step makes CheckSingleModeState call ReceiveNextScene on a later
			// Update; in multiplayer the server's confirm-finish event does.
			_nodeState = eNodeState.WaitChangeLiveScene;

			_isPrepared = true;
			SetNextButton(true);

			if (!SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode)
			{
				_liveResultTask.EmitScoreConfirm();
			}
		}

		private void SetNextButton(bool isWaiting)
		{
			if (isWaiting)
			{
				// Waiting style: white sprites, disabled, waiting text with a dark outline and
				// gray disabled color.
				_liveNextButtonLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMulti, INDEX_STR_LIVE_WAITING);
				_liveNextButton.normalSprite = WAIT_BUTTON_NAME;
				_liveNextButton.pressedSprite = WAIT_BUTTON_PUSHED_NAME;
				_liveNextButton.isEnabled = false;
				NGUISurpport.SetTextFormat(_liveNextButtonLabel, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.White_button);
				_liveNextButtonLabel.effectColor = _waitingButtonTextBorderColor;
				_liveNextButton.disabledColor = TextDefine.GetColorData(TextDefine.eFontColor.Gray);
			}
			else
			{
				// Ready style: pink sprites, enabled, OK text.
				NGUISurpport.SetTextFormat(_liveNextButtonLabel, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
				_liveNextButton.normalSprite = PREPARE_BUTTON_NAME;
				_liveNextButton.pressedSprite = PREPARE_BUTTON_PUSHED_NAME;
				_liveNextButton.isEnabled = true;
				_liveNextButtonLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_BUTTON_OK);
			}
		}
		#endregion

		#region 描画制御
		private void SetMusicData()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// Both lookups index master dictionaries directly, so the live id and its music id
			// must exist there.
			MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[liveTemp._liveId];
			MasterMusicData.MusicData musicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[liveData.musicDataId];

			// The name format string is chosen by live type.
			_musicName.text = string.Format(LiveDefine.MUSIC_NAME_STR[liveData.type], musicData.GetMusicName());

			NGUISurpport.ChangeSprite(_musicIcon, string.Format(MUSIC_ICON_PATH, liveData.type), true);
			// The ribbon uses the difficulty selected in liveTemp, not the one held by
			// _liveDetailData.
			NGUISurpport.ChangeSprite(_musicRibbon, string.Format(DIFFICULTY_RIBBON_PATH, (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._selectDifficulty), true);
		}

		private void SetScore()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData.LivePlayData livePlayData = SingletonMonoBehaviour<LocalData>.instance.livePlay;

			int score = 0;

			//スコア
			if (livePlayData.isPartySinglePlayed)
			{
				// After a solo party play the total is the local player's score alone.
				score = liveTemp._partyUserList[Cute.Certification.ViewerId].score;
				_totalScoreText.text = score.ToString();
			}
			else
			{
				// Otherwise the total sums members who finished or confirmed; members still
				// playing add nothing.
				foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> userInfo in liveTemp._partyUserList)
				{
					if ((int)userInfo.Value.userStatus != (int)TempData.LiveTempData.eNetworkUserStatus.Live_Over &&
						(int)userInfo.Value.userStatus != (int)TempData.LiveTempData.eNetworkUserStatus.Confirmed)
					{
						continue;
					}

					score += userInfo.Value.score;

					//ライブ終了通知一発目（ライブ終了直後）→ 皆のタップ画面に切り替わる
					if (_userPlateList[userInfo.Value.position].IsNonConnectObjActive())
					{
						// A plate still in its not-connected state gets the member's result now,
						// flagged full combo when maxCombo equals the note count.
						if (_liveDetailData != null && userInfo.Value.maxCombo == _liveDetailData.notesNumber)
						{
							_userPlateList[userInfo.Value.position].SetUserData(userInfo.Value, true);
						}
						else
						{
							_userPlateList[userInfo.Value.position].SetUserData(userInfo.Value, false);
						}
					}
				}

				_totalScoreText.text = score.ToString();
			}
		}

		/// <summary>指定位置のプレイヤーのスタンプ待機時間が終わっているか</summary>
		private bool IsFinishStampCool(int index)
		{
			// Matches plate.index, not the list position; returns false when no plate has that
			// index, which blocks the stamp.
			for (int i = 0; i < _userPlateList.Count; i++)
			{
				if (_userPlateList[i].index == index)
				{
					return _userPlateList[i].IsFinishCoolStamp();
				}
			}
			return false;
		}

		/// <summary>右から動かして左のスタンプに編集</summary>
		public void DragFrameLeft()
		{
			// Drags map to the opposite slide: DragFrameLeft plays the Right slide and
			// DragFrameRight the Left one.
			PlayStampFrameAnimation(eStampFrameAnimeStatus.Right);
		}
		/// <summary>左から動かして右のスタンプに編集</summary>
		public void DragFrameRight()
		{
			PlayStampFrameAnimation(eStampFrameAnimeStatus.Left);
		}

		/// <summary>フレームを軸に平面を移動させる処理</summary>
		public void PlayStampFrameAnimation(eStampFrameAnimeStatus frameAnimeStatus)
		{
			// Ignored while the frame is moving or before Waiting; the arrows stay hidden until
			// FinishStampFrameAnimation gets an in-status.
			if (_stampFrame.moveStatus != PartyCommonUtil.ePlateMoveStatus.NONE || _state != eLiveResultState.Waiting)
			{
				return;
			}

			_leftArrowButton.gameObject.SetActive(false);
			_rightArrowButton.gameObject.SetActive(false);

			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Slide, false);
			switch (frameAnimeStatus)
			{
				case eStampFrameAnimeStatus.Left:
					_stampFrame.PlayLeftOutAnimation();
					break;
				case eStampFrameAnimeStatus.Right:
					_stampFrame.PlayRightOutAnimation();
					break;
			}
		}

		/// <summary>
		/// Called by _stampFrame when a slide step ends. After an out step the five slots are
		/// refilled from the page in plateIndex and the in step plays; after an in step the arrows
		/// come back.
		/// </summary>
		public void FinishStampFrameAnimation(PartyCommonUtil.ePlateMoveStatus moveStatus)
		{
			switch (moveStatus)
			{
				case PartyCommonUtil.ePlateMoveStatus.Plate_Right_Out:
				case PartyCommonUtil.ePlateMoveStatus.Plate_Left_Out:
					LocalData.PartyLocalStampData stampData = SingletonMonoBehaviour<LocalData>.instance.partyLocalStampData;
					List<int> stampEndList = stampData.GetStampEndList();
					// Page n uses stampEndList[5n] to [5n+4], so the list must cover the whole
					// page.
					int baseIndex = _stampFrame.plateIndex * 5;

					MasterStampData masterStampData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStampData;
					for (int i = 0; i < 5; ++i)
					{
						int stampId = stampEndList[baseIndex + i];
						string texName = masterStampData.GetTexturePath(stampId);
						Texture2D tex = null;
						if (_stampTextureList.ContainsKey(texName))
						{
							tex = _stampTextureList[texName];
						}
						else
						{
							tex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(texName) as Texture2D;
							_stampTextureList.Add(texName, tex);
						}
						_stampFrame.SetStampTexture(i, tex);
					}

					// Right-out is followed by left-in, and left-out by right-in.
					if (moveStatus == PartyCommonUtil.ePlateMoveStatus.Plate_Right_Out)
					{
						_stampFrame.PlayLeftInAnimation();
					}
					else
					{
						_stampFrame.PlayRightInAnimation();
					}

					break;
				case PartyCommonUtil.ePlateMoveStatus.Plate_Right_In:
				case PartyCommonUtil.ePlateMoveStatus.Plate_Left_In:
					_leftArrowButton.gameObject.SetActive(true);
					_rightArrowButton.gameObject.SetActive(true);
					break;
			}
		}

		/// <summary>アニメーション実行</summary>
		private void SetAnimation(int index, int messageId)
		{
			// Plays on every plate whose index matches, and on none if no plate matches.
			for (int i = 0; i < _userPlateList.Count; i++)
			{
				if (_userPlateList[i].index == index)
				{
					_userPlateList[i].PlayStampAnimation(messageId);
				}
			}
		}

		private void SetCountDownAnime()
		{
			// Whole seconds left, truncated: with 23.25 s left this is 23, shown as tens 2 and
			// ones 3 with the single digit blanked.
			int scndInt = (int)(_timeLimit - _timeLimitCount);
			if (scndInt >= 10)
			{
				int scnd1digit = scndInt / 10;
				int scnd2digit = scndInt % 10;

				_countDownPlayer.SetMotion(MOTION_COUNT_TWO_DIGIT_TEN);
				_countDownPlayer.Play(scnd1digit.ToString());

				_countDownPlayer.SetMotion(MOTION_COUNT_TWO_DIGIT_ONE);
				_countDownPlayer.Play(scnd2digit.ToString());

				_countDownPlayer.SetMotion(MOTION_COUNT_ONE_DIGIT);
				if (_countDownPlayer.GetCurrentLabel() != ANIME_COUNT_EMPTY_NAME)
				{
					_countDownPlayer.Play(ANIME_COUNT_EMPTY_NAME);
				}
			}
			else
			{
				// Truncation makes this true once less than one second is left, e.g. 0.7 s, so the
				// confirm fires then and the digit shows 0.
				if (scndInt <= 0)
				{
					_isFinishCountDownAnime = true;
					scndInt = 0;
					OnPushNextButton();
				}
				_countDownPlayer.SetMotion(MOTION_COUNT_TWO_DIGIT_TEN);
				// Both two-digit motions are blanked only when the tens motion is not blank
				// already, so this happens once, on the change to below ten.
				if (_countDownPlayer.GetCurrentLabel() != ANIME_COUNT_EMPTY_NAME)
				{
					_countDownPlayer.Play(ANIME_COUNT_EMPTY_NAME);
					_countDownPlayer.SetMotion(MOTION_COUNT_TWO_DIGIT_ONE);
					_countDownPlayer.Play(ANIME_COUNT_EMPTY_NAME);
				}
				_countDownPlayer.SetMotion(MOTION_COUNT_ONE_DIGIT);
				string scndIntStr = scndInt.ToString();
				// The single digit replays only when its value changes.
				if (_countDownPlayer.GetCurrentLabel() != scndIntStr)
				{
					_countDownPlayer.Play(scndIntStr);
				}
			}

			_countDownPlayer.SetMotion(MOTION_ROOT);
			// アニメーション再生 ------------------------
			int countNum = 0;
			float secondFrame = 1f / ANIME_DIVISION_NUM;
			// Part of the second already gone picks the frame: with 23.25 s left this is 0.75, and
			// the loop counts i from 0 to 22, where 0.75 > i/30, giving "23c". The value is always
			// above 0, so labels run from 1c to 30c.
			float milliscnd = 1f - (_timeLimit - _timeLimitCount - scndInt);
			for (int i = 0; i < ANIME_DIVISION_NUM; i++)
			{
				if (milliscnd <= secondFrame * i)
				{
					break;
				}
				countNum++;
			}

			_countDownPlayer.Play(string.Format(ANIME_COUNT_NAME, countNum));
			// ------------------------------------------
		}
		#endregion

		#region socket.ioレスポンス一覧
		/// <summary>プレイヤーのANIMEを取得</summary>
		public void ReceiveChat(int userId, JsonData responseObj)
		{
			// Messages from unknown user ids or without message_id are dropped; the stamp plays on
			// the sender's plate.
			if (_state != eLiveResultState.Waiting)
			{
				return;
			}

			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if (!liveTemp._partyUserList.ContainsKey(userId))
			{
				return;
			}
			if (!responseObj.Keys.Contains("message_id"))
			{
				return;
			}

			int index = (int)liveTemp._partyUserList[userId].position;
			int messageId = responseObj["message_id"].ToInt();
			SetAnimation(index, messageId);
		}

		/// <summary>
		/// Reads only liveTemp, not the payload; before Waiting it is ignored, and the SetScore in
		/// FinshSceneInAnimation covers it.
		/// </summary>
		public void ReceiveUserScore(int userId, JsonData responseObj)
		{
			if (_state != eLiveResultState.Waiting)
			{
				return;
			}

			SetScore();
		}

		/// <summary>
		/// Sets every plate's prepared mark from that member's current status; once on, the pulse
		/// stays on here.
		/// </summary>
		public void ReceiveScoreConfirm(int userId, JsonData responseObj)
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> userInfo in liveTemp._partyUserList)
			{
				bool isPreparing = ((int)userInfo.Value.userStatus == (int)TempData.LiveTempData.eNetworkUserStatus.Confirmed);
				if (!_isAlphaAnimeEnable && isPreparing)
				{
					_isAlphaAnimeEnable = true;
				}
				_userPlateList[userInfo.Value.position].SetPrepared(isPreparing);
			}
		}

		public void ReceiveScoreConfirmList(int userId, JsonData responseObj)
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			if (responseObj.Keys.Contains("connection_list"))
			{
				JsonData confirmedUserList = responseObj["connection_list"];

				// Iterates a copy so that entries of liveTemp._partyUserList can be reassigned
				// during the loop.
				Dictionary<int, TempData.LiveTempData.PartyUserInfo> copyUserList = new Dictionary<int, TempData.LiveTempData.PartyUserInfo>(liveTemp._partyUserList);
				foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> userInfo in copyUserList)
				{
					string userIdStr = userInfo.Key.ToString();

					// 自分いないしこないときある
					// int→string
					if (!confirmedUserList.Keys.Contains(userIdStr))
					{
						// Confirmed members missing from the server's list fall back to Live_Over
						// and lose the prepared mark; the entry is read, changed and stored back
						// so the change reaches the dictionary.
						if ((int)userInfo.Value.userStatus == (int)TempData.LiveTempData.eNetworkUserStatus.Confirmed)
						{
							TempData.LiveTempData.PartyUserInfo userData = liveTemp._partyUserList[userInfo.Key];
							userData.userStatus = (int)TempData.LiveTempData.eNetworkUserStatus.Live_Over;
							liveTemp._partyUserList[userInfo.Key] = userData;
							_userPlateList[userInfo.Value.position].SetPrepared(false);
						}
					}
				}
			}
		}

		/// <summary>共通処理ResponseCallBack</summary>
		public void ReceiveNextScene(int userId, JsonData responseObj)
		{
			// FinishScene comes first so that CheckSingleModeState cannot call this again; then
			// the socket is torn down and the button locked in its waiting style.
			_nodeState = eNodeState.FinishScene;
			// ネットワーク接続処理
			if (!SocketIOManager.IsInstanceEmpty())
			{
				SocketIOManager.instance.RemoveAllDisconnectResponseCallback();
				Cute.Toolbox.NetworkManager.DestroySocketIOManager();
			}
			_isPrepared = true;
			SetNextButton(true);
			// Clearing single mode also stops Update from calling CheckSingleModeState.
			SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode = false;

			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			// While an error popup is shown, the party-end request is not sent.
			if (sceneManager.IsErrorPopup())
			{
				return;
			}

			// Started by name, so the coroutine method must keep its name.
			StartCoroutine("StartPartyEndConnect");
		}

		private IEnumerator StartPartyEndConnect()
		{
			PartyEndTask task = new PartyEndTask();
			task.SetParameter();

			// The same handler is passed for both result callbacks; it acts only on SUCCESS.
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnSuccessPartyEndConnect, OnSuccessPartyEndConnect, OnErrorPartyEndConnect));
		}

		private void OnSuccessPartyEndConnect(Cute.NetworkTask.ResultCode error)
		{
			if(error == Cute.NetworkTask.ResultCode.SUCCESS)
			{
				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				// NonUpdate is reset to None and the view stays; any other state is reset too, and
				// the view moves on to party points unless an error popup is shown.
				if (liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
				{
					liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
				}
				else
				{
					liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
					SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
					if (sceneManager.IsErrorPopup())
					{
						return;
					}
					SingletonMonoBehaviour<LiveResultSceneManager>.instance.ChangeView(LiveResultSceneManager.eViewId.Live_Result_Party_Point);
				}
			}
		}
		private void OnErrorPartyEndConnect(int error)
		{

		}
		#endregion

		#region 終了処理
		/// <summary>追加のView終了処理</summary>
		public override void PrepareEndView()
		{
			// Stops Update and the input handlers before the out-animation.
			_isChangeScene = true;
			StartCoroutine("WaitChangeViewByFinishLoad");
		}

		private IEnumerator WaitChangeViewByFinishLoad()
		{
			// Waits for a popup that is still opening, then closes it, so the out-animation does
			// not start beneath it.
			while (_popupManager.IsOpening())
			{
				yield return null;
			}
			_popupManager.Close(false);
			_viewInOutAnime.PlayOutAnimation(true);
		}

		/// <summary>
		/// Called by name from the out-animation callback set in Init; hands control back to the
		/// scene manager.
		/// </summary>
		private void FinishSceneOutAnime()
		{
			SingletonMonoBehaviour<LiveResultSceneManager>.instance.EndView();
		}
		#endregion

		/// <summary> OS側で、視覚的にバックグラウンド化された時の処理(通知欄ペロ) </summary>
		private void OnApplicationFocus(bool focusStatus) {
			// focusが入ったとき
			if (focusStatus) {
				// アプリの状態を確認
				CheckStateOnSuspend();
			}
		}

		/// <summary> アプリが中断状態へ遷移（バックグラウンドに回ったとき)の検出 </summary>
		private void CheckStateOnSuspend() {
			// NW通信
			if (!SocketIOManager.IsInstanceEmpty() && !SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode) {
				// On regaining focus in multiplayer, asks the server for a status check through a
				// common task.
				SocketIOCommonTask commonTask = (SocketIOCommonTask)SocketIOManager.instance.CreateTask(SocketIODefine.eSocketTaskType.Common);
				commonTask.EmitStatusCheck();
			}
		}

		public override void OnPushOsBackKey()
		{
			if (!_isInit)
			{
				return;
			}
			// With a popup open the key only closes that popup; otherwise it does nothing.
			if (_popupManager.IsOpen())
			{
				_popupManager.Close(true);
				return;
			}
		}
	}
}
