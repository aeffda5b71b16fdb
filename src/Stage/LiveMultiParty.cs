//*******************************************
// LiveMultiParty.cs
// ライブのマルチパーティの処理
//*******************************************

namespace Stage
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
#if M4U_DEBUG
	using LitJson;
#endif
	using Cute;
	
	public class LiveMultiParty : MonoBehaviour
	{
		#region クラス
		private struct GaugeAnimeStruct
		{
			private bool _isAnimation;						// アニメーション中かどうか
			private float _drawParam;						// 表示パラメータ
			private int _nextParam;							// 次のゲージまでのパラメータ
			private int _preParamMax;							// 1つ前のランクアップ時のパラメータ
			private int _paramMax;							// 現時点のランクアップパラメータ
			private int _nowRank;							// ここまでのランク
			private int _nowCombo;							// ここまでのコンボ数

			/// <summary>
			/// アニメーション中かどうか
			/// </summary>
			public bool isAnimation {
				get { return this._isAnimation; }
				set { this._isAnimation = value; }
			}
			/// <summary>
			/// 表示パラメータ
			/// </summary>
			public float drawParam {
				get { return this._drawParam; }
				set { this._drawParam = value; }
			}
			/// <summary>
			/// 次のゲージまでのパラメータ
			/// </summary>
			public int nextParam {
				get { return this._nextParam; }
				set { this._nextParam = value; }
			}
			/// <summary>
			/// 1つ前のランクアップ時のパラメータ
			/// </summary>
			public int preParamMax {
				get { return this._preParamMax; }
				set { this._preParamMax = value; }
			}
			/// <summary>
			/// 現時点のランクアップパラメータ
			/// </summary>
			public int paramMax {
				get { return this._paramMax; }
				set { this._paramMax = value; }
			}
			/// <summary>
			/// ここまでのランク
			/// </summary>
			public int nowRank {
				get { return this._nowRank; }
				set { this._nowRank = value; }
			}
			/// <summary>
			/// ここまでのコンボ数
			/// </summary>
			public int nowCombo {
				get { return this._nowCombo; }
				set { this._nowCombo = value; }
			}
		}
		#endregion

		#region 定数
		private const float SEND_TIMER = 3f;											// スコア送信用タイマー
		private const float RAND_TIME_MAX = 2f;											// スコア送信のランダム時間最大値

		private const string RANK_ICON_NAME = "icon_trophy_05_{0:D2}";					// ランクのアイコン名
		private const string SCORE_GAUGE_NAME = "ev_400_bar_{0:D2}";					// スコアゲージ名
		private const string SCORE_GAUGE_FRAME_NAME = "ev_400_bar_frame";				// スコアゲージの枠名
		private const string MY_IDOL_ICON_NAME = "ev_400_text_live_02";					// 自分のアイドルアイコン名
		private const string CARD_ICON_PATH = "Card/{0}/card/card_{0}_s";				// カードアイコンパス

		private const string COMBO_FRAME_NAME = "ev_400_live_combo";					// コンボ数の枠名
		private const string COMBO_NUM_NAME = "ev_400_live_combo_{0:D2}";				// コンボ数の数字名

		private const string LOAD_ANIME_PATH = "Anime/Event/Party/pf_fl_eve_waitPlayers_00";	// ロードアニメーション
		private const int LOAD_ANIME_SORT_ORDER = 1000;									// ロードアニメーションのソートオーダー

		private const int ORDER_CARD_ICON = 502;
		private const int ORDER_SCORE_GAUGE_FRAME = 512;								// スコアゲージの枠の並び順
		private const int ORDER_SCORE_GAUGE = 522;										// スコアゲージの並び順
		private const int ORDER_RANK_ICON = 532;										// ランクアイコンの並び順

		private const int ORDER_COMBO_FRAME = 542;										// コンボ数の枠の並び順
		private const int ORDER_COMBO_NUM1 = 543;										// コンボ数の１番目の並び順
		private const int ORDER_COMBO_NUM2 = 544;										// コンボ数の２番目の並び順
		private const int ORDER_COMBO_NUM3 = 545;										// コンボ数の３番目の並び順

		private const int MAX_COMBO = 999;												// 最大コンボ
		private const int MAX_COMBO_LENGTH = 3;											// 最大コンボ表示桁数

		private readonly Vector3 RANK_ICON_POSITION = new Vector3(-24.0f, -19.0f, 0.0f);		// ランクアイコンの移動しない時の座標
		private readonly Vector3 LOAD_ANIME_POSITION = new Vector3(150.0f, -255.0f, 0.0f);		// ロードアニメーションの表示座標

		private readonly Vector3 COMBO_FRAME1_POSITION = new Vector3(11.0f, 30.0f, 0.0f);		// コンボ数フレーム座標1桁
		private readonly Vector3 COMBO_FRAME2_POSITION = new Vector3(16.0f, 30.0f, 0.0f);		// コンボ数フレーム座標2桁
		private readonly Vector3 COMBO_FRAME3_POSITION = new Vector3(21.0f, 30.0f, 0.0f);		// コンボ数フレーム座標3桁

		private readonly Vector3 COMBO_NUM2_POSITION = new Vector3(-38.5f, 3.0f, 0.0f);			// 2番目の数字座標
		private readonly Vector3 COMBO_NUM3_POSITION = new Vector3(-50.5f, 3.0f, 0.0f);			// 3番目の数字座標

		private const float ANIMATION_SPEED = 0.1f;										// アニメーション速度
		private readonly float COMBO_PIXEL_OFFSET_X = 2.0f;								// 数字のピクセルオフセット量

		#endregion
		
		#region プロパティ
		private bool _isSinglePlayMode;													// シングルプレイモードかどうか

		[SerializeField]
		private List<tk2dSprite> _cardIconList;											// カードアイコンリスト

		[SerializeField]
		private List<tk2dSprite> _rankIconList;											// ランクアイコンリスト
		[SerializeField]
		private List<tk2dClippedSprite> _scoreGaugeList;								// スコアゲージリスト
		[SerializeField]
		private List<tk2dSprite> _scoreGaugeFrameList;									// スコアゲージ枠リスト
		[SerializeField]
		private tk2dSprite _myIdolIcon;													// 自分のアイドルアイコン
		[SerializeField]
		private List<tk2dSprite> _comboFrameList;										// コンボ数枠リスト
		[SerializeField]
		private List<tk2dSprite> _comboNum1List;										// コンボ数１番目リスト
		[SerializeField]
		private List<tk2dSprite> _comboNum2List;										// コンボ数２番目リスト
		[SerializeField]
		private List<tk2dSprite> _comboNum3List;										// コンボ数３番目リスト

		private int _rankSCondition;													// ランク条件値

		private MultiPartyLiveTask _liveTask;											// ライブタスク
		private MultiPartyLiveResultTask _liveResultTask;								// リザルトライブタスク
		private float _timeLimitCount;													// 時間リミット（以内はこっちでタイムアウト処理を行う。ライブ中に他の端末が落ちた時対応）
		private float _timeLimit;														// 時間リミット
		private float _preSendTime;														// 前回の送信タイミング
		private float _nextSendTime;													// スコアの送信タイミング
		private int _myPosition;														// 自分の位置

		private int _nowAnimeIndex;														// 現在アニメ中のインデックス
		private eLiveState _state;														// ライブの状態
		private Transform[] _comboFrameTransform = new Transform[5];						// コンボ数フレームの位置用
		private Transform[] _comboNum1Transform = new Transform[5];						// コンボ数１番目数字の位置用
		private Transform[] _comboNum2Transform = new Transform[5];						// コンボ数２番目数字の位置用
		private Transform[] _comboNum3Transform = new Transform[5];						// コンボ数３番目数字の位置用
		private Transform[] _rankIconTransformArray = new Transform[5];					/// ランクアイコンの位置用
		private int[] _gaugeSpriteId = new int[5];										// ゲージスプライトのスプライトID
		private int[] _rankSpriteId = new int[5];											// ランクスプライトのスプライトID
		private int[] _comboSpriteId = new int[10];																		// コンボスプライトのスプライトID

		[NonSerialized]
		protected int[] _counts = new int[3];

		private GaugeAnimeStruct[] _gaugeAnimeArray = new GaugeAnimeStruct[5];			// ゲージアニメ情報

		private MelvefenPlayer _loadAnimePlayer;											// ロードアニメ
		#endregion

		#region メンバ関数
		/// <summary>
		/// シングルプレイモードかどうか
		/// </summary>
		public bool isSinglePlayMode
		{
			get {
				return this._isSinglePlayMode;
			}
		}

		/// <summary>
		/// ランク条件値
		/// </summary>
		public int rankSCondition
		{
			get {
				return this._rankSCondition;
			}
		}

		/// <summary>
		/// ライブの状態
		/// </summary>
		public eLiveState state {
			set { this._state = value; }
		}

		
		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(GameObject loadAnimeParent)
		{
			// 状態設定
			this._state = eLiveState.Wait;

			// スコア送信用タイマー初期化
			this._timeLimitCount = 0.0f;
			this._timeLimit = SocketIODefine.LIVE_LOADING_TIMEOUT / LOAD_ANIME_SORT_ORDER;
			this._nowAnimeIndex = 0;

			this._isSinglePlayMode = SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode;

			if (SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty() == false)
			{
				SocketIOManager manager = SocketIOManager.instance;
				this._liveTask = (MultiPartyLiveTask)manager.CreateTask(SocketIODefine.eSocketTaskType.Party_Live);		// タスク生成

				manager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_LIVE_FINISH_LOADING_SYNC, this.FinishLoad);
				manager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_LIVE_RECV_LIVE_DATA, this.ReceiveLiveScore);

				this._liveResultTask = (MultiPartyLiveResultTask)manager.CreateTask(SocketIODefine.eSocketTaskType.Party_Live_Result);		// タスク生成
				manager.SetUriResponseCallback(SocketIODefine.eResponseUri.PARTY_LIVE_RESULT_RECV_LIVE_FINISH, this.FinishLive);
			}

			SetTk2DCollection();

			// ロードアニメーション
			GameObject loadAnime = UnityEngine.Object.Instantiate(
					SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(LOAD_ANIME_PATH, true, false)
				) as GameObject;
			GameObjectUtility.SetTransformParent(loadAnime, loadAnimeParent.transform);

			this._loadAnimePlayer = loadAnime.GetComponent<MelvefenPlayer>();
			if (this._loadAnimePlayer == null)
			{
				this._loadAnimePlayer = loadAnime.AddComponent<MelvefenPlayer>();
				this._loadAnimePlayer.isOneShot = false;
			}

			this._loadAnimePlayer.Init("MOT_root");
			this._loadAnimePlayer.sortOffset = LOAD_ANIME_SORT_ORDER;
			this._loadAnimePlayer.SetScale(LiveDefine.vectorOne);

			loadAnime.transform.localPosition = LOAD_ANIME_POSITION;
			this._loadAnimePlayer.gameObject.SetActive(false);
		}

		/// <summary>
		/// tk2dSpriteCollectionの設定
		/// </summary>
		private void SetTk2DCollection()
		{
			tk2dSpriteCollectionData uiCollection = SingletonMonoBehaviour<LiveController>.instance.liveUICollection;
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// パーティモード起動時はPartyUserDataはnullであるため、必要なイベントIDを持つ仮データを作成し保持しておく（WriteをしないためCreateとする）
			if (SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData == null)
			{
				// パーティ仮データ生成
				SingletonMonoBehaviour<WorkDataManager>.instance.CreatePartyWorkData();

				List<WorkEventData.OpenEventInfo> eventList = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetOpenEventList();
				if (eventList != null)
				{
					for (int i = 0; i < eventList.Count; ++i)
					{
						if (eventList[i].eventType == (int)MasterDefine.eEventType.PARTY && eventList[i].GetIsPlayable() == true)
						{
							WorkPartyUserData.PartyUserData partyUserData = SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData;
							partyUserData.eventId = eventList[i].eventId;
						}
					}
				}
			}

			int eventId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.partyUserData.partyUserData.eventId;

			// イベント難易度に応じたスコア加算率取得
			WorkLiveData.LiveData liveData = SingletonMonoBehaviour<LiveController>.instance.liveData;
			WorkLiveDetailData.LiveDetailData liveDetailData = SingletonMonoBehaviour<LiveController>.instance.liveDetailData;
			MasterPartyDetail.PartyDetail masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyDetail.GetPartyDetail(eventId
																																		, (int)liveData.GetType()
																																		, (int)liveDetailData.GetDifficultyType());
			float rate = 1.0f;
			if (masterData != null)
			{
				rate = (int)masterData.scoreRate * 0.001f;
			}

			this._rankSCondition = (int)((int)liveDetailData.GetRankSCondition() * rate + 0.5f);
			this._myPosition = (int)liveTemp._partyUserList[Certification.ViewerId].position;

			float scaleRatio = ResourcesManager.TextureScaleRatio;
			Vector3 scale = new Vector3(scaleRatio, scaleRatio, 1.0f);

			foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> pair in liveTemp._partyUserList)
			{
				int position = (int)pair.Value.position;

				// 自分の位置の場合
				if (position == this._myPosition)
				{
					// アイドルアイコン設定
					this._myIdolIcon.SetSprite(uiCollection, MY_IDOL_ICON_NAME);
					// コントローラースクリプトに渡す
					SingletonMonoBehaviour<LiveController>.instance.SetPartyMyIdolIcon((int)pair.Value.position, this._myIdolIcon);
				}
				else
				{
					if (position > this._myPosition)
					{
						--position;
					}

					GaugeAnimeStruct _gaugeAnimeStruct = new GaugeAnimeStruct();

					_gaugeAnimeStruct.isAnimation = false;
					_gaugeAnimeStruct.nextParam = 0;
					_gaugeAnimeStruct.drawParam = 0;
					_gaugeAnimeStruct.nowRank = 0;
					_gaugeAnimeStruct.preParamMax = 0;
					_gaugeAnimeStruct.paramMax = (int)(this._rankSCondition * LiveDefine.LIVE_SCORE_BORDER[0]);
					_gaugeAnimeStruct.nowCombo = 0;

					this._gaugeAnimeArray[position] = _gaugeAnimeStruct;

					this._rankIconList[position].SetSprite(uiCollection, string.Format(RANK_ICON_NAME, 1));			// ランクは1から開始
					this._scoreGaugeList[position].SetSprite(uiCollection, string.Format(SCORE_GAUGE_NAME, 1));
					this._scoreGaugeFrameList[position].SetSprite(uiCollection, SCORE_GAUGE_FRAME_NAME);
					this._comboFrameList[position].SetSprite(uiCollection, COMBO_FRAME_NAME);
					this._comboNum1List[position].SetSprite(uiCollection, string.Format(COMBO_NUM_NAME, 0));
					this._comboNum2List[position].SetSprite(uiCollection, string.Format(COMBO_NUM_NAME, 0));
					this._comboNum3List[position].SetSprite(uiCollection, string.Format(COMBO_NUM_NAME, 0));

					this._rankIconList[position].SortingOrder = ORDER_RANK_ICON;
					this._scoreGaugeList[position].SortingOrder = ORDER_SCORE_GAUGE;
					this._scoreGaugeFrameList[position].SortingOrder = ORDER_SCORE_GAUGE_FRAME;
					this._comboFrameList[position].SortingOrder = ORDER_COMBO_FRAME;
					this._comboNum1List[position].SortingOrder = ORDER_COMBO_NUM1;
					this._comboNum2List[position].SortingOrder = ORDER_COMBO_NUM2;
					this._comboNum3List[position].SortingOrder = ORDER_COMBO_NUM3;

					this._rankIconTransformArray[position] = this._rankIconList[position].transform;
					this._comboFrameTransform[position] = this._comboFrameList[position].transform;
					this._comboNum1Transform[position] = this._comboNum1List[position].transform;
					this._comboNum2Transform[position] = this._comboNum2List[position].transform;
					this._comboNum3Transform[position] = this._comboNum3List[position].transform;

					this._comboFrameTransform[position].localPosition = LiveDefine.outOfMonitor;
					Rect rect = this._scoreGaugeList[position].ClipRect;
					rect.width = 0;
					this._scoreGaugeList[position].ClipRect = rect;
					this._rankIconTransformArray[position].localPosition = LiveDefine.outOfMonitor;

					// カードアイコンコレクション
					Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(
																string.Format( CARD_ICON_PATH, pair.Value.cardData.GetCardId())
																, true
																, false
															)as Texture2D;

					string[] spriteNameArray = new string[]{"card"};
					Rect[] spriteRectArray = new Rect[]{new Rect(0, 
															0, 
															texture.width, 
															texture.height)};
					Vector2[] spriteAnchorArray = new Vector2[] { new Vector2(	texture.width / 2, 
																				texture.height / 2) };

					tk2dSpriteCollectionData collection = tk2dSpriteCollectionData.CreateFromTexture(  texture
																									 , tk2dSpriteCollectionSize.ForTk2dCamera()   // Stage スケール
																									 , spriteNameArray
																									 , spriteRectArray
																									 , spriteAnchorArray);
					collection.gameObject.SetActive(false);

					tk2dSprite cardIcon = this._cardIconList[position].GetComponent<tk2dSprite>();
					cardIcon.Collection = collection;
					cardIcon.SetSprite(0);
					cardIcon.Build();
					cardIcon.SortingOrder = ORDER_CARD_ICON;
					cardIcon.scale = scale;
				}
			}

			for (int index = 1; index < 5; ++index)
			{
				this._gaugeSpriteId[index] = this._scoreGaugeList[0].GetSpriteIdByName(string.Format(SCORE_GAUGE_NAME, index));
				this._rankSpriteId[index] = this._rankIconList[0].GetSpriteIdByName(string.Format(RANK_ICON_NAME, index));
			}

			for (int index = 0; index < 10; ++index)
			{
				this._comboSpriteId[index] = this._comboNum1List[0].GetSpriteIdByName(string.Format(COMBO_NUM_NAME, index));
			}

			// スコア送信用のタイマー設定
			this.SetNextSendTime();
		}

		
		/// <summary>
		/// 更新
		/// </summary>
		public void Update_MultiParty()
		{
			if (SingletonMonoBehaviour<LiveController>.IsInstanceEmpty())
			{
				return;
			}

			// シングルプレイモードきた場合
			if (SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode == true)
			{
				this.CheckSingleModeState();
				return;
			}

			LiveController liveController = SingletonMonoBehaviour<LiveController>.instance;

			if (liveController.IsLoadComplete() == false)
			{
				return;
			}

			switch (this._state)
			{
				case eLiveState.FinishLoad:
					this._timeLimitCount += Time.deltaTime;
					if (this._timeLimitCount > this._timeLimit)
					{
						this._timeLimitCount = 0.0f;

						if (this._loadAnimePlayer != null)
						{
							this._loadAnimePlayer.gameObject.SetActive(false);		// ロードアニメ片付け
						}

						if (SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty() == false)
						{
							// ここから先はSocketIOのエラーポップアップを抑止する
							SocketIOManager.instance.SetEnableOpenPopup(false);
						}

						SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
						if (sceneManager.IsErrorPopup() == true)
						{
							return;
						}
	
						this._state = eLiveState.NowPlaying;
						liveController.StartGame();
					}
					break;
				case eLiveState.NowPlaying:
					if (liveController.endMusic == true || SingletonMonoBehaviour<AudioManager>.instance.IsPauseSong() == true)
					{
						return;
					}

					if (liveController.GetCurrentMusicScoreTime() - this._preSendTime > this._nextSendTime)
					{
						// 次回送信間隔変更
						this.SetNextSendTime();

						TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
						// 前回の送信タイミング保存
						this._preSendTime = liveController.GetCurrentMusicScoreTime();
						// プレイデータ送信
						this._liveTask.EmitPlayData((int)liveTemp._score, liveController.combo);
					}

					this.UpdateGaugeAnime();
					break;
			}
		}

		/// <summary>
		///  ゲージアニメ更新
		/// </summary>
		public void UpdateGaugeAnime()
		{
			if (this._gaugeAnimeArray[this._nowAnimeIndex].isAnimation == true)
			{
				this.SetScoreGauge(ANIMATION_SPEED);
				this.SetComboNum();
			}

			this._nowAnimeIndex = (this._nowAnimeIndex + 1) % this._gaugeAnimeArray.Length;
		}
		
		/// <summary>
		/// シングルプレイモードのステート処理
		/// </summary>
		private void CheckSingleModeState()
		{
			if (SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty() == false)
			{
				SocketIOManager.instance.RemoveAllDisconnectResponseCallback();
				Cute.Toolbox.NetworkManager.DestroySocketIOManager();
			}

			switch (this._state)
			{
				case eLiveState.FinishLoad:
					this.FinishLoad(0, new LitJson.JsonData());
					break;
				case eLiveState.NowPlaying:
					break;
				case eLiveState.LiveFinish:
					break;
				case eLiveState.SendNodeLiveFinish:
					this.FinishLive(0, new LitJson.JsonData());
					break;
			}
		}

		/// <summary>
		/// コンティニュー再生用のスコアゲージ設定
		/// </summary>
		public void SetContinuePlay()
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			foreach (KeyValuePair<int, TempData.LiveTempData.PartyUserInfo> pair in liveTemp._partyUserList)
			{
				int index = (int)pair.Value.position;
				if (index == this._myPosition)
				{
					continue;
				}
				
				if (index > this._myPosition)
				{
					--index;
				}

				// スコア値
				int score = (int)pair.Value.score;

				// 変化なかったらスルー
				if (score == this._gaugeAnimeArray[index].nextParam)
				{
					continue;
				}

				GaugeAnimeStruct _gaugeAnimeStruct = this._gaugeAnimeArray[index];

				_gaugeAnimeStruct.nextParam = score;

				// ランク判定
				if (score >= (int)(this._rankSCondition * LiveDefine.LIVE_SCORE_BORDER[3]))
				{
					_gaugeAnimeStruct.nowRank = 3;
					_gaugeAnimeStruct.paramMax =(int)(this._rankSCondition * LiveDefine.LIVE_SCORE_BORDER[3]);

					SetScoreGaugeRankUp(index, ref _gaugeAnimeStruct);
				}
				else if (score >= (int)(this._rankSCondition * LiveDefine.LIVE_SCORE_BORDER[2]))
				{
					_gaugeAnimeStruct.nowRank = 2;
					_gaugeAnimeStruct.paramMax = (int)(this._rankSCondition * LiveDefine.LIVE_SCORE_BORDER[2]);

					SetScoreGaugeRankUp(index, ref _gaugeAnimeStruct);
				}
				else if (score >= (int)(this._rankSCondition * LiveDefine.LIVE_SCORE_BORDER[1]))
				{
					_gaugeAnimeStruct.nowRank = 1;
					_gaugeAnimeStruct.paramMax = (int)(this._rankSCondition * LiveDefine.LIVE_SCORE_BORDER[1]);

					SetScoreGaugeRankUp(index, ref _gaugeAnimeStruct);
				}
				else if (score >= (int)(this._rankSCondition * LiveDefine.LIVE_SCORE_BORDER[0]))
				{
					_gaugeAnimeStruct.nowRank = 0;
					_gaugeAnimeStruct.paramMax = (int)(this._rankSCondition * LiveDefine.LIVE_SCORE_BORDER[0]);

					SetScoreGaugeRankUp(index, ref _gaugeAnimeStruct);
				}

				_gaugeAnimeStruct.drawParam = _gaugeAnimeStruct.nextParam - _gaugeAnimeStruct.preParamMax;

				int paramAbs = _gaugeAnimeStruct.paramMax - _gaugeAnimeStruct.preParamMax;
				float size = 0.0f;
				if (paramAbs == 0)
				{
					size = 1.0f;
				}
				else
				{
					size = _gaugeAnimeStruct.drawParam / paramAbs;
				}

				Rect rect = this._scoreGaugeList[index].ClipRect;
				rect.width = size;
				this._scoreGaugeList[index].ClipRect = rect;

				this._gaugeAnimeArray[index] = _gaugeAnimeStruct;
			}
		}

		/// <summary>
		/// ライブ準備完了
		/// </summary>
		public void SendLivePrepared()
		{
			this._state = eLiveState.FinishLoad;

			if (SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode == false)
			{
				if (this._loadAnimePlayer != null)
				{
					this._loadAnimePlayer.gameObject.SetActive(true);		// ロードアニメ表示
				}

				this._liveTask.EmitFinishLoad();
			}
			else
			{
				this.FinishLoad(0, new LitJson.JsonData());
			}
		}

		/// <summary>
		/// 全ユーザー準備完了
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="responseObj"></param>
		public void FinishLoad(int userId, LitJson.JsonData responseObj)
		{
			if (this._state == eLiveState.FinishLoad)
			{
				if (this._loadAnimePlayer != null)
				{
					this._loadAnimePlayer.gameObject.SetActive(false);		// ロードアニメ片付け
				}

				if (SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty() == false)
				{
					// ここから先はSocketIOのエラーポップアップを抑止する
					SocketIOManager.instance.SetEnableOpenPopup(false);
				}

				SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
				if (sceneManager.IsErrorPopup() == true)
				{
					return;
				}

				this._state = eLiveState.NowPlaying;
				SingletonMonoBehaviour<LiveController>.instance.StartGame();
			}
		}

		/// <summary>
		/// ユーザーのライブデータ受信
		/// </summary>
		/// <param name="userId"></param>
		/// <param name="responseObj"></param>
		public void ReceiveLiveScore(int userId, LitJson.JsonData responseObj)
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			if (liveTemp._partyUserList.ContainsKey(userId) == false)
			{
				return;
			}

			int index = (int)liveTemp._partyUserList[userId].position;

			if (index == this._myPosition)
			{
				return;
			}

			if (index > this._myPosition)
			{
				--index;
			}

			GaugeAnimeStruct _gaugeAnimeStruct = this._gaugeAnimeArray[index];

			// 目標値設定
			_gaugeAnimeStruct.nextParam = (int)liveTemp._partyUserList[userId].score;
			_gaugeAnimeStruct.nowCombo = (int)liveTemp._partyUserList[userId].combo;

			// アニメーション開始
			_gaugeAnimeStruct.isAnimation = true;

			this._gaugeAnimeArray[index] = _gaugeAnimeStruct;
		}
		
		/// <summary>
		/// ライブ終了送信
		/// </summary>
		public void SendLiveEnd()
		{
			if (SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty() == false)
			{
				// ここから先はSocketIOのエラーポップアップを有効にする
				SocketIOManager.instance.SetEnableOpenPopup(true);
			}
			this._state = eLiveState.LiveFinish;

			StartCoroutine("StartPartyResultApi");		// パーティ結果取得
		}

		/// <summary>
		/// パーティ結果取得
		/// </summary>
		/// <returns></returns>
		IEnumerator StartPartyResultApi()
		{
			PartyResultTask _task = new PartyResultTask();
			_task.SetParameter();
			yield return StartCoroutine(
						Toolbox.NetworkManager.Connect(_task, this.CallbackPartyResultApi, this.CallbackPartyResultApi, this.CallbackErrorPartyResultApi)
					);
		}

		/// <summary>
		/// パーティ結果取得完了
		/// </summary>
		/// <param name="error"></param>
		private void CallbackPartyResultApi(NetworkTask.ResultCode error)
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			LocalData.LivePlayData livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;

			if (liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
			{
				liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
				return;
			}

			liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;

			if (error == NetworkTask.ResultCode.SUCCESS)
			{
				// シングルモードでなく
				// かつ
				// シングルモード切替されていなかったら
				if (liveTemp._isPartySingleMode == false && livePlay.isPartySinglePlayed == false)
				{
					// 通常通りの処理
					this.StartLiveFinishConnect();
				}
				// シングルモードを経由していたら
				else
				{
					// ここだけで抜ける
					if (livePlay.isPartySinglePlayed)
					{
						liveTemp._isPartySingleMode = true;
						// ソケット切断
						if (SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty() == false)
						{
							SocketIOManager.instance.RemoveAllDisconnectResponseCallback();
							Cute.Toolbox.NetworkManager.DestroySocketIOManager();
						}
					}

					this._state = eLiveState.SendNodeLiveFinish;
					this.FinishLive(0, new LitJson.JsonData());
				}
			}
		}

		/// <summary>
		/// エラー発生時
		/// </summary>
		/// <param name="error"></param>
		private void CallbackErrorPartyResultApi(int error)
		{
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			if (liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
			{
				liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
				return;
			}

			liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
		}

		/// <summary>
		/// サーバーとの通信開始
		/// </summary>
		public void StartLiveFinishConnect()
		{
			this._state = eLiveState.SendNodeLiveFinish;

			if (SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty() == false)
			{
				SocketIOManager.instance.SetDisconnectCallback(SocketIODefine.eDisconnectType.EVENT_PARTY_END, null);
			}

			this._liveResultTask.EmitLiveFinish();
			this.StartCoroutine("RoutineCheckStaus");		// 念のため10秒待って状態確認してみる
		}

		/// <summary>
		/// ライブ終了
		/// </summary>
		/// <param name="userId"></param>
		public void FinishLive(int userId, LitJson.JsonData responseObj)
		{
			if (this._state != eLiveState.SendNodeLiveFinish)
			{
				return;
			}

			this.StopCoroutine("RoutineCheckStaus");
			this._state = eLiveState.WaitChangeScene;
			SingletonMonoBehaviour<LiveController>.instance.SetEndCheck(LiveController.eLiveEndCheck.RecvServer);
			if (SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty() == false)
			{
				SocketIOManager.instance.RemoveAllUriResponseCallback();
			}
		}
		
		/// <summary>
		/// スコア送信用のタイマー設定
		/// </summary>
		private void SetNextSendTime()
		{
			this._nextSendTime = SEND_TIMER + UnityEngine.Random.Range(0.0f, RAND_TIME_MAX);
		}

		/// <summary>
		/// スコアゲージ更新
		/// </summary>
		/// <param name="animationSpeed"></param>
		private void SetScoreGauge(float animationSpeed = 0.1f)
		{
			GaugeAnimeStruct _gaugeAnimeStruct = this._gaugeAnimeArray[this._nowAnimeIndex];

			// 更新。値判断（描画で使用しているfloat用だと0が出る事がある）
			if (_gaugeAnimeStruct.nextParam - _gaugeAnimeStruct.preParamMax <= (int)(_gaugeAnimeStruct.drawParam + 0.5f))
			{
				_gaugeAnimeStruct.isAnimation = false;
			}
			else
			{
				_gaugeAnimeStruct.drawParam = _gaugeAnimeStruct.drawParam + (_gaugeAnimeStruct.nextParam - _gaugeAnimeStruct.preParamMax - _gaugeAnimeStruct.drawParam) * animationSpeed;

				int paramAbs = _gaugeAnimeStruct.paramMax - _gaugeAnimeStruct.preParamMax;
				float size = 0.0f;
				if (paramAbs == 0)
				{
					size = 1.0f;
				}
				else
				{
					size = _gaugeAnimeStruct.drawParam / paramAbs;
				}

				if (size >= 1.0f)
				{
					if (this.SetScoreGaugeRankUp(this._nowAnimeIndex, ref _gaugeAnimeStruct) == true)
					{
						paramAbs = _gaugeAnimeStruct.paramMax - _gaugeAnimeStruct.preParamMax;
						if (paramAbs == 0)
						{
							size = 1.0f;
						}
						else
						{
							size = _gaugeAnimeStruct.drawParam / paramAbs;
						}

					}
					else
					{
						size = 1.0f;
					}
				}


				Rect rect = this._scoreGaugeList[this._nowAnimeIndex].ClipRect;
				rect.width = size;
				this._scoreGaugeList[this._nowAnimeIndex].ClipRect = rect;
			}

			this._gaugeAnimeArray[this._nowAnimeIndex] = _gaugeAnimeStruct;
		}

		/// <summary>
		/// コンボ数更新
		/// </summary>
		private void SetComboNum()
		{
			GaugeAnimeStruct _gaugeAnimeStruct = this._gaugeAnimeArray[this._nowAnimeIndex];
			int combo = _gaugeAnimeStruct.nowCombo;

			if (combo > MAX_COMBO)
			{
				combo = MAX_COMBO;
			}

			if (combo == 0 || combo == 1)
			{
				_comboFrameTransform[this._nowAnimeIndex].localPosition = LiveDefine.outOfMonitor;
				return;
			}

			int disp = 0;

			int k = 1;
			for (int i = 1; i < MAX_COMBO_LENGTH; ++i)
			{
				k *= 10;
			}

			for (int i = MAX_COMBO_LENGTH - 1; i >= 0; --i)
			{
				this._counts[i] = combo / k;

				if (this._counts[i] >= 10)
				{
					this._counts[i] = 9;
				}

				combo -= k * this._counts[i];
				k /= 10;

				if (this._counts[i] != 0 && disp < i)
				{
					disp = i;
				}
			}

			Vector3 comboNum2Position = this.COMBO_NUM2_POSITION;
			Vector3 comboNum3Position = this.COMBO_NUM3_POSITION;

			// 1の文字だけオフセット調整
			if (this._counts[2] == 1)
			{
				comboNum3Position.x += this.COMBO_PIXEL_OFFSET_X;

				if (this._counts[1] == 1)
				{
					comboNum2Position.x += this.COMBO_PIXEL_OFFSET_X;
					comboNum3Position.x += this.COMBO_PIXEL_OFFSET_X;
				}
			}
			else if (this._counts[1] == 1)
			{
				comboNum2Position.x += this.COMBO_PIXEL_OFFSET_X;

				if (disp == 2)
				{
					comboNum3Position.x += this.COMBO_PIXEL_OFFSET_X;
				}
			}

			if (disp == 0)
			{
				this._comboFrameTransform[this._nowAnimeIndex].localPosition = this.COMBO_FRAME1_POSITION;
				this._comboNum2Transform[this._nowAnimeIndex].localPosition = LiveDefine.outOfMonitor;
				this._comboNum3Transform[this._nowAnimeIndex].localPosition = LiveDefine.outOfMonitor;
				
				this._comboNum1List[this._nowAnimeIndex].SetSprite(this._comboSpriteId[this._counts[0]]);
			}
			else if (disp == 1)
			{
				this._comboFrameTransform[this._nowAnimeIndex].localPosition = this.COMBO_FRAME2_POSITION;
				this._comboNum2Transform[this._nowAnimeIndex].localPosition = comboNum2Position;
				this._comboNum3Transform[this._nowAnimeIndex].localPosition = LiveDefine.outOfMonitor;

				this._comboNum1List[this._nowAnimeIndex].SetSprite(this._comboSpriteId[this._counts[0]]);
				this._comboNum2List[this._nowAnimeIndex].SetSprite(this._comboSpriteId[this._counts[1]]);
			}
			else if (disp == 2)
			{
				this._comboFrameTransform[this._nowAnimeIndex].localPosition = this.COMBO_FRAME3_POSITION;
				this._comboNum2Transform[this._nowAnimeIndex].localPosition = comboNum2Position;
				this._comboNum3Transform[this._nowAnimeIndex].localPosition = comboNum3Position;

				this._comboNum1List[this._nowAnimeIndex].SetSprite(this._comboSpriteId[this._counts[0]]);
				this._comboNum2List[this._nowAnimeIndex].SetSprite(this._comboSpriteId[this._counts[1]]);
				this._comboNum3List[this._nowAnimeIndex].SetSprite(this._comboSpriteId[this._counts[2]]);
			}
		}

		/// <summary>
		/// スコアゲージがランクアップした時の設定
		/// </summary>
		/// <param name="index"></param>
		/// <param name="gaugeAnimeStruct"></param>
		/// <returns></returns>
		private bool SetScoreGaugeRankUp(int index, ref GaugeAnimeStruct gaugeAnimeStruct)
		{
			gaugeAnimeStruct.nowRank++;

			if (gaugeAnimeStruct.nowRank > 4)
			{
				gaugeAnimeStruct.nowRank--;
				return false;
			}

			// 0以下にならないように
			if (gaugeAnimeStruct.nowRank <= 0)
			{
				return false;
			}

			this._scoreGaugeList[index].SetSprite(this._gaugeSpriteId[gaugeAnimeStruct.nowRank]);
			this._rankIconList[index].SetSprite(this._rankSpriteId[gaugeAnimeStruct.nowRank]);
			this._rankIconTransformArray[index].localPosition = this.RANK_ICON_POSITION;

			gaugeAnimeStruct.preParamMax = gaugeAnimeStruct.paramMax;
			if (gaugeAnimeStruct.nowRank == 4)
			{
				gaugeAnimeStruct.paramMax = (int)(this._rankSCondition * LiveDefine.LIVE_SCORE_BORDER[3]);
			}
			else
			{
				gaugeAnimeStruct.drawParam -= gaugeAnimeStruct.paramMax;
				gaugeAnimeStruct.paramMax = (int)(this._rankSCondition * LiveDefine.LIVE_SCORE_BORDER[gaugeAnimeStruct.nowRank]);
			}

			return true;
		}

		// フォーカス復帰処理
		private void OnApplicationFocus(bool focusStatus)
		{
			if (focusStatus == true)
			{
				this.CheckStateOnSuspend();
			}
		}

		/// <summary>
		/// サスペンド状態に備えてのステート確認処理
		/// </summary>
		private void CheckStateOnSuspend()
		{
			if (SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty() == false)
			{
				if(SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode == false)
				{
					SocketIOCommonTask commonTask = (SocketIOCommonTask)SocketIOManager.instance.CreateTask(SocketIODefine.eSocketTaskType.Common);
					commonTask.EmitStatusCheck();
				}
			}
		}

		/// <summary>
		/// ルーチン指定時間経過後の状態確認エラー表示ルーチン
		/// </summary>
		IEnumerator RoutineCheckStaus()
		{
			while (true)
			{
				yield return new WaitForSeconds(10);
				
				if (SingletonMonoBehaviour<SocketIOManager>.IsInstanceEmpty() == false)
				{
					SocketIOManager.instance.OpenErrorPopup(string.Empty, string.Empty, false, Popup.eButtonType.OK, null);
				}

				break;
			}
		}

		#endregion
		
		#region 列挙型
		// ライブの状態
		public enum eLiveState
		{
			Wait = 0,			// 未サーバー通信
			FinishLoad,			// 全員ロード完了待ち
			NowPlaying,			// プレイ中
			LiveFinish,			// ライブ終了処理
			SendNodeLiveFinish,	// node側にライブ終了を送信
			WaitChangeScene,	// node側からライブ終了待ち
		}
		#endregion
	}
}
