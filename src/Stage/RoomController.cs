using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 自分の部屋のルームコントローラ.
	/// </summary>
	public class RoomController : RoomControllerBaseSingleton
	{
		//================================================================================
		// 定数
		//================================================================================

		/// <summary>
		/// 設置済みアイテムを選んだ時のボタン.
		/// </summary>
		private RoomItemButton.eButtonType[] ITEM_BUTTON_MAIN = new RoomItemButton.eButtonType[] {
			RoomItemButton.eButtonType.INFO,
			RoomItemButton.eButtonType.MOVE,
			RoomItemButton.eButtonType.STORE,
		};

		/// <summary>
		/// guess: レベルのある設置済みアイテムを選んだ時のボタン（最大レベルなら LEVEL_MAX を押せない形で出す）.
		/// </summary>
		private RoomItemButton.eButtonType[] ITEM_BUTTON_LEVEL_UP = new RoomItemButton.eButtonType[] {
			RoomItemButton.eButtonType.INFO,
			RoomItemButton.eButtonType.LEVEL_UP,
			RoomItemButton.eButtonType.MOVE,
			RoomItemButton.eButtonType.STORE,
		};
		private RoomItemButton.eButtonType[] ITEM_BUTTON_LEVEL_MAX = new RoomItemButton.eButtonType[] {
			RoomItemButton.eButtonType.INFO,
			RoomItemButton.eButtonType.LEVEL_MAX,
			RoomItemButton.eButtonType.MOVE,
			RoomItemButton.eButtonType.STORE,
		};

		/// <summary>
		/// guess: レベルアップ中のアイテムを選んだ時のボタン（動かせず、片付けられない）.
		/// </summary>
		private RoomItemButton.eButtonType[] ITEM_BUTTON_LEVEL_UP_NOW = new RoomItemButton.eButtonType[] {
			RoomItemButton.eButtonType.INFO,
			RoomItemButton.eButtonType.LEVEL_UP_CANCEL,
			RoomItemButton.eButtonType.LEVEL_UP_SHORTEN,
		};

		/// <summary>
		/// guess: サウンドブースを選んだ時のボタン（情報の次にサウンドブース）.
		/// </summary>
		private RoomItemButton.eButtonType[] ITEM_BUTTON_SOUND_BOOTH = new RoomItemButton.eButtonType[] {
			RoomItemButton.eButtonType.INFO,
			RoomItemButton.eButtonType.SOUND_BOOTH,
			RoomItemButton.eButtonType.MOVE,
			RoomItemButton.eButtonType.STORE,
		};

		/// <summary>
		/// 倉庫や部屋のアイテムを持っている時のボタン.
		/// </summary>
		private RoomItemButton.eButtonType[] ITEM_BUTTON_MOVE = new RoomItemButton.eButtonType[] {
			RoomItemButton.eButtonType.REVERSE,
			RoomItemButton.eButtonType.SET,
			RoomItemButton.eButtonType.CANCEL,
		};

		/// <summary>
		/// プレゼントを渡すキャラを選んでいる時のボタン.
		/// </summary>
		private RoomItemButton.eButtonType[] ITEM_BUTTON_GIVE_PRESENT = new RoomItemButton.eButtonType[] {
			RoomItemButton.eButtonType.CANCEL,
		};

		/// <summary>
		/// guess: マイセットのプレビュー中のボタン（決定で送り、キャンセルで元に戻す）.
		/// </summary>
		private RoomItemButton.eButtonType[] ITEM_BUTTON_MYSET = new RoomItemButton.eButtonType[] {
			RoomItemButton.eButtonType.MYSET_DECIDE,
			RoomItemButton.eButtonType.CANCEL,
		};

		/// <summary>
		/// ショップのアイテムを持っている時のボタン.
		/// </summary>
		private RoomItemButton.eButtonType[] ITEM_BUTTON_SHOP = new RoomItemButton.eButtonType[] {
			RoomItemButton.eButtonType.REVERSE,
			RoomItemButton.eButtonType.STORE_BUY,
			RoomItemButton.eButtonType.SET_BUY,
			RoomItemButton.eButtonType.CANCEL,
		};

		//================================================================================
		// プロパティ
		//================================================================================

		private int		_mysetSeledctId = -1;
		private bool	_isOtherItemLevelUp = false;
		private bool	_isGivePrsentAnimeSkip = false;
		private int		_givePresentItemId = -1;
		private int		_givePresentCharaIndex = -1;
		private int		_shopItemId = -1;
		private int		_goGetFromRoomId = 0;
		private string	_musicBgmName = string.Empty;
		private bool	_isMusicPlay = false;
		private bool	_likeLogGetFlag = false;
		private List<string> _musicDownloadList = new List<string>();
		private MySetController _mySetController = new MySetController();

		/// <summary>楽曲購入ポップアップで「はい」を押した時の処理</summary>
		public System.Action callbackDecideBuyMusic;
		/// <summary>楽曲のダウンロードが終わった時の処理</summary>
		public System.Action callbackFinishDL;
		/// <summary>楽曲の再生中、毎秒呼ぶ処理</summary>
		public System.Action callbackUpdateTime;

		//=========================================================================
		// Public.
		//=========================================================================

		public static RoomController instance
		{
			get { return (RoomController)RoomControllerBaseSingleton.instance; }
		}

		public int mysetSeledctId { get { return _mysetSeledctId; } set { _mysetSeledctId = value; } }
		public bool isOtherItemLevelUp { get { return _isOtherItemLevelUp; } set { _isOtherItemLevelUp = value; } }
		public bool isGivePrsentAnimeSkip { get { return _isGivePrsentAnimeSkip; } set { _isGivePrsentAnimeSkip = value; } }

		//=========================================================================
		// セットアップ
		//=========================================================================

		void Awake()
		{
			state = StateType.Wait;
			CreateManager();
		}

		//=========================================================================
		// 更新.
		//=========================================================================

		void Update()
		{
			switch (state)
			{
				case StateType.Starting:
					UpdateCommon();
					Starting();
					break;
				case StateType.Usually:
					UpdateCommon();
					Usually();
					break;
				case StateType.SelectItem:
					UpdateCommon();
					SelectItem();
					break;
				case StateType.TakeSelectMove:
				case StateType.SelectItemMove:
				case StateType.ShopSelectMove:
				case StateType.OtherRoomMove:
					UpdateCommon();
					TakeSelectMove();
					break;
				case StateType.TakeMoveItem:
				case StateType.OtherRoomTakeMove:
					UpdateCommon();
					TakeMoveItem();
					break;
				case StateType.FullDisp:
					UpdateCommon();
					CheckFullDisp();
					break;
				case StateType.GivePresentCharaSelect:
					UpdateCommon();
					GivePresentCharaSelect();
					break;
				case StateType.SelectItemInfo:
				case StateType.Shop:
				case StateType.StoreHouse:
				case StateType.GivePresentWareHouse:
				case StateType.MySet:
				case StateType.MysetConfirm:
				case StateType.MysetPreview:
				case StateType.LikeLog:
				case StateType.OtherProfile:
				case StateType.RoomChange:
					UpdateCommon();
					break;
			}
		}

		//=========================================================================
		// 継承.
		//=========================================================================

		protected override StageSceneDefine.eViewId GetViewId()
		{
			return StageSceneDefine.eViewId.Room_Mine;
		}

		public override void StartApiExec()
		{
			// 部屋の切り替え中は、今の部屋を送って次の部屋を受け取る.
			if (_roomDataManager.roomChangeStatus == RoomDataManager.eRoomChangeStatus.Change)
			{
				StartCoroutine(ReStartApi());
			}
			else
			{
				StartCoroutine(StartApi());
			}
		}

		private IEnumerator StartApi()
		{
			RoomStartTask startTask = new RoomStartTask();
			startTask.SetParameter();

			state = StateType.Connect;
			// ショップ新着時間の更新を止めておく.
			SingletonMonoBehaviour<WorkDataManager>.instance.roomData.shopNewTimeUpdateEnable = false;
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(startTask, CallbackStartConnect, CallbackConnectError, CallbackError));
			SingletonMonoBehaviour<WorkDataManager>.instance.roomData.shopNewTimeUpdateEnable = true;
		}

		//=========================================================================
		// 部屋の切り替え（他の人の部屋の切り替えと同じ流れ）
		//=========================================================================

		/// <summary>
		/// 切り替えた先の部屋を開く：部屋のデータは RoomScene が残しているので、前の部屋のキャラと声だけ消して送る.
		/// </summary>
		private IEnumerator ReStartApi()
		{
			_roomDataManager.InitRoomChangeAfter();
			RoomReStartTask reStartTask = new RoomReStartTask();
			reStartTask.SetParameter();

			state = StateType.Connect;
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(reStartTask, CallbackReStartConnect, CallbackConnectError, CallbackError));
		}

		private void CallbackReStartConnect(Cute.NetworkTask.ResultCode resultCode)
		{
			// guess: 受け取ったら切り替えは済み（Change のままでは、この部屋で変えたものを出る時に送らない）.
			_roomDataManager.roomChangeStatus = RoomDataManager.eRoomChangeStatus.ChangeAfter;
			CallbackStartConnect(resultCode);
		}

		/// <summary>
		/// 部屋切り替えボタン：部屋が二つ以上あれば次の部屋へ切り替える確認、なければ切り替えられないことを出す.
		/// </summary>
		private void CallbackFuncRoomChange()
		{
			if (!_roomTouchEventManager.IsTouchRoomChange())
			{
				return;
			}

			if (1 < _roomDataManager.roomNumMax)
			{
				state = StateType.RoomChange;
				_roomUIManager.OpenPopup(RoomUIManager.ePopupType.ROOM_CHANGE);
			}
			else
			{
				_roomUIManager.OpenPopup(RoomUIManager.ePopupType.ROOM_CHANGE_IMPOSSIBLE);
			}
		}

		/// <summary>
		/// 部屋切り替え「はい」：次の部屋を覚えて、空画面から自分の部屋を開き直す.
		/// </summary>
		private void CallbackFuncPopupRoomChangeDecide()
		{
			SingletonMonoBehaviour<TempData>.instance.roomTemp.nextEnterRoomNo = GetNextRoomId();
			_roomDataManager.roomChangeStatus = RoomDataManager.eRoomChangeStatus.Change;
			SingletonMonoBehaviour<WorkDataManager>.instance.roomData.blankSceneViewId = (int)StageSceneDefine.eViewId.Room_Mine;
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Room_Blank, false);
		}

		public void Create()
		{
			_roomTouchManager.Create();
			_roomDataManager.Create();
			_roomItemButtonManager.Create();
			_roomMapDataManager.Create();
			_roomItemManager.Create();
			_roomCharacterManager.Create();
			_roomEffectManager.Create();
			_roomGridManager.Create();

			_roomScaling = SingletonMonoBehaviour<RoomResourceManager>.instance.scalingGameObj.GetComponent<RoomScaling>();

			// guess: 受け取りの箱の演出は部屋を作る時に一つ作り、受け取るたびに使い回す（番号は作る側が使わない）.
			_roomEffectManager.CreateDeliveryBoxAnime(0);

			CreateCallback();

			// 強制ビューリフレッシュ.
			_roomUIManager.gameObject.SetActive(false);
			_roomUIManager.gameObject.SetActive(true);

			_roomCharacterManager.SetTalkEventEnabel(true);
		}

		protected override void CreateCallback()
		{
			base.CreateCallback();

			// 部屋のボタン.
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.SHOP, new EventDelegate(this, "CallbackFuncShop"));
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.STOREHOUSE, new EventDelegate(this, "CallbackFuncStoreHouse"));
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.GIVE_PRESENT_WARE_HOUSE, new EventDelegate(this, "CallbackFuncGivePresentWareHouse"));
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.ROOM_EFFECT, new EventDelegate(this, "CallbackFuncRoomEffect"));
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.ALL_RECEIPT, new EventDelegate(this, "CallbackFuncAllReceipt"));
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.ALL_RECEIVE, new EventDelegate(delegate () { StartCoroutine(CallbackFuncAllReceive()); }));
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.MY_SET, new EventDelegate(delegate () { StartCoroutine(CallbackFuncMySet()); }));
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.LIKE_LOG, new EventDelegate(delegate () { StartCoroutine(CallbackFuncLikeLog()); }));
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.ROOM_RENAME, new EventDelegate(this, "CallbackFuncRoomRename"));

			// 閉じるだけのポップアップ.
			RoomUIManager.ePopupType[] closeOnly = new RoomUIManager.ePopupType[] {
				RoomUIManager.ePopupType.SHOP,
				RoomUIManager.ePopupType.STOREHOUSE,
				RoomUIManager.ePopupType.GIVE_PRESENT,
				RoomUIManager.ePopupType.ROOM_EFFECT,
				RoomUIManager.ePopupType.MYSET_LIST,
				RoomUIManager.ePopupType.INFO_SHOP,
				RoomUIManager.ePopupType.INFO_STOREHOUSE,
				RoomUIManager.ePopupType.INFO_EFFECT,
				RoomUIManager.ePopupType.INFO_GIVE_PRESENT,
				RoomUIManager.ePopupType.STORE_CONCLUDE,
				RoomUIManager.ePopupType.SELL_CONCLUDE,
				RoomUIManager.ePopupType.ALL_RECEIPT_RESULT,
				RoomUIManager.ePopupType.ALL_RECEIVE,
				// 購入結果は閉じた後の処理（CallbackFuncPopupBuy*Conclude）で設置を終える.
				RoomUIManager.ePopupType.BUY_SET_CONCLUDE,
				RoomUIManager.ePopupType.BUY_SET_REPEAT_CONCLUDE,
				RoomUIManager.ePopupType.BUY_STORE_CONCLUDE,
				// 好感度の演出の後（閉じたら演出を終える）.
				RoomUIManager.ePopupType.GIVE_HEART,
				RoomUIManager.ePopupType.LEVELUP_CANCEL_CONCLUDE,
				// マイセットを読み込んだ結果（閉じたら通常に戻る）.
				RoomUIManager.ePopupType.MYSET_RESULT_LOAD,
				RoomUIManager.ePopupType.MYSET_RESULT_LOAD_WARNING,
				// 部屋名・メインルームを変えた結果.
				RoomUIManager.ePopupType.CHANGE_ROOM_NAME_CONFIRM,
				RoomUIManager.ePopupType.CHANGE_ROOM_MAIN_SET_CONFIRM,
				RoomUIManager.ePopupType.CHANGE_ROOM_NAME_MAIN_CONFIRM,
				// その場での受け取り（閉じたら CallbackPopupItemReceive）.
				RoomUIManager.ePopupType.ITEM_RECEIVE,
				// 他の部屋がない.
				RoomUIManager.ePopupType.ROOM_CHANGE_IMPOSSIBLE,
			};
			for (int i = 0; i < closeOnly.Length; i++)
			{
				List<EventDelegate> close = new List<EventDelegate>();
				close.Add(new EventDelegate(this, "CallbackFuncPopupClose"));
				_roomUIManager.SetCallbackFuncForPopupButton(closeOnly[i], close);
			}

			// いいね履歴：閉じたらフッターの NEW を更新.
			List<EventDelegate> likeLog = new List<EventDelegate>();
			likeLog.Add(new EventDelegate(this, "CallbackFuncPopupLikeLogClose"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.LIKE_LOG, likeLog);

			// 一括受け取り：いいえ・はい.
			List<EventDelegate> allReceipt = new List<EventDelegate>();
			allReceipt.Add(new EventDelegate(this, "CallbackFuncPopupClose"));
			allReceipt.Add(new EventDelegate(this, "CallbackFuncPopupDecideAllReceipt"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.ALL_RECEIPT, allReceipt);

			// 部屋名変更：キャンセル・変更.
			List<EventDelegate> roomRename = new List<EventDelegate>();
			roomRename.Add(new EventDelegate(this, "CallbackFuncPopupClose"));
			roomRename.Add(new EventDelegate(this, "CallbackFuncPopupDecideRoomRename"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.ROOM_RENAME, roomRename);

			// 購入して設置：キャンセル・購入して設置・続けて購入（後の二つに roomItemId が入る）.
			List<EventDelegate> buySet = new List<EventDelegate>();
			buySet.Add(new EventDelegate(this, "CallbackFuncPopupClose"));
			buySet.Add(new EventDelegate(this, "CallbackFuncPopupDecideBuySet"));
			buySet.Add(new EventDelegate(this, "CallbackFuncPopupDecideBuyRepeat"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.BUY_SET_CONFIRM, buySet);

			// 倉庫へ購入：いいえ・はい（はいに roomItemId が入る）.
			List<EventDelegate> buyStore = new List<EventDelegate>();
			buyStore.Add(new EventDelegate(this, "CallbackFuncPopupClose"));
			buyStore.Add(new EventDelegate(this, "CallbackFuncPopupDecideBuyStore"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.BUY_STORE_CONFIRM, buyStore);

			// 倉庫の売却：いいえ・はい（はいに roomItemId、level が入る）.
			List<EventDelegate> sell = new List<EventDelegate>();
			sell.Add(new EventDelegate(this, "CallbackFuncPopupClose"));
			sell.Add(new EventDelegate(this, "CallbackFuncPopupDecideSell"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.SELL_CONFIRM, sell);

			// プレゼントを渡す確認：キャンセル・OK.
			List<EventDelegate> givePresent = new List<EventDelegate>();
			givePresent.Add(new EventDelegate(this, "CallbackFuncPopupClose"));
			givePresent.Add(new EventDelegate(this, "CallbackFuncPopupDecideGivePresent"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.GIVE_PRESENT_CONF, givePresent);

			// レベルアップ：確認（いいえ・はい）、取りやめ確認（はいに roomItemId、level が入る）、時間短縮（はいに足りるかが入る）.
			List<EventDelegate> levelUp = new List<EventDelegate>();
			levelUp.Add(new EventDelegate(this, "CallbackFuncPopupClose"));
			levelUp.Add(new EventDelegate(this, "CallbackFuncPopupDecideLevelUp"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.LEVELUP_CONFIRM, levelUp);
			List<EventDelegate> levelUpCancel = new List<EventDelegate>();
			levelUpCancel.Add(new EventDelegate(this, "CallbackFuncPopupClose"));
			levelUpCancel.Add(new EventDelegate(this, "CallbackFuncPopupDecideLevelUpCancel"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.LEVELUP_CANCEL_CONFIRM, levelUpCancel);
			List<EventDelegate> levelUpShorten = new List<EventDelegate>();
			levelUpShorten.Add(new EventDelegate(this, "CallbackFuncPopupClose"));
			levelUpShorten.Add(new EventDelegate(this, "CallbackFuncPopupDecideLevelUpShorten"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.LEVELUP_SHORTENING, levelUpShorten);

			// 片付け：いいえ・はい（はいに roomItemId、level が入る）.
			List<EventDelegate> store = new List<EventDelegate>();
			store.Add(new EventDelegate(this, "CallbackFuncPopupClose"));
			store.Add(new EventDelegate(this, "CallbackFuncPopupDecideStore"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.STORE_CONFIRM, store);

			// マイセット：消す・記録する・上書きする確認（いいえは一覧へ戻る）と、その結果.
			List<EventDelegate> mysetClear = new List<EventDelegate>();
			mysetClear.Add(new EventDelegate(this, "CallbackFuncPopupMysetList"));
			mysetClear.Add(new EventDelegate(this, "CallbackFuncPopupDecideMysetClear"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.MYSET_CONFIRM_CLEAR, mysetClear);
			List<EventDelegate> mysetSave = new List<EventDelegate>();
			mysetSave.Add(new EventDelegate(this, "CallbackFuncPopupMysetList"));
			mysetSave.Add(new EventDelegate(this, "CallbackFuncPopupDecideMysetSave"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.MYSET_CONFIRM_SAVE, mysetSave);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.MYSET_CONFIRM_OVER_WRITE, mysetSave);
			List<EventDelegate> mysetResult = new List<EventDelegate>();
			mysetResult.Add(new EventDelegate(this, "CallbackFuncPopupMysetList"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.MYSET_RESULT_SAVE, mysetResult);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.MYSET_RESULT_DELETE, mysetResult);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.MYSET_RESULT_CANT_REPLACE, mysetResult);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.MYSET_RESULT_CANT_REPLACE_ITEM_MAX, mysetResult);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.MYSET_CHANGE_NAME_CONFIRM, mysetResult);

			// マイセットの名前変更：キャンセルは一覧へ、変更で新しい名前を送る（同じ名前では変更を押せない）.
			List<EventDelegate> mysetRename = new List<EventDelegate>();
			mysetRename.Add(new EventDelegate(this, "CallbackFuncPopupMysetList"));
			mysetRename.Add(new EventDelegate(this, "CallbackFuncPopupDecideMysetRename"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.MYSET_RENAME, mysetRename);

			// マイセットを読み込む確認：いいえは一覧へ、はいで部屋に並べてプレビュー. 倉庫があふれる時：キャンセルは一覧へ、「ルームアイテム」で倉庫を開く.
			List<EventDelegate> mysetLoad = new List<EventDelegate>();
			mysetLoad.Add(new EventDelegate(this, "CallbackFuncPopupMysetList"));
			mysetLoad.Add(new EventDelegate(this, "CallbackFuncPopupDecideMysetLoad"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.MYSET_CONFIRM_LOAD, mysetLoad);
			List<EventDelegate> mysetOverflow = new List<EventDelegate>();
			mysetOverflow.Add(new EventDelegate(this, "CallbackFuncPopupMysetList"));
			mysetOverflow.Add(new EventDelegate(this, "CallbackFuncPopupMysetStoreHouse"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.MYSET_CONFIRM_STORE_OVERFLOW, mysetOverflow);

			// アイテムボタン.
			_roomItemButtonManager.SetCallbackFuncForButton(RoomItemButton.eButtonType.MOVE, new EventDelegate(this, "CallbackFuncMove"));
			_roomItemButtonManager.SetCallbackFuncForButton(RoomItemButton.eButtonType.STORE, new EventDelegate(this, "CallbackFuncStore"));
			_roomItemButtonManager.SetCallbackFuncForButton(RoomItemButton.eButtonType.STORE_BUY, new EventDelegate(this, "CallbackFuncStoreBuy"));
			_roomItemButtonManager.SetCallbackFuncForButton(RoomItemButton.eButtonType.LEVEL_UP, new EventDelegate(this, "CallbackFuncLevelUp"));
			_roomItemButtonManager.SetCallbackFuncForButton(RoomItemButton.eButtonType.LEVEL_UP_CANCEL, new EventDelegate(this, "CallbackFuncLevelUpCancel"));
			_roomItemButtonManager.SetCallbackFuncForButton(RoomItemButton.eButtonType.LEVEL_UP_SHORTEN, new EventDelegate(this, "CallbackFuncLevelUpShorten"));
			_roomItemButtonManager.SetCallbackFuncForButton(RoomItemButton.eButtonType.REVERSE, new EventDelegate(this, "CallbackFuncReverse"));
			_roomItemButtonManager.SetCallbackFuncForButton(RoomItemButton.eButtonType.SET, new EventDelegate(this, "CallbackFuncSet"));
			_roomItemButtonManager.SetCallbackFuncForButton(RoomItemButton.eButtonType.SET_BUY, new EventDelegate(this, "CallbackFuncSetBuy"));
			_roomItemButtonManager.SetCallbackFuncForButton(RoomItemButton.eButtonType.CANCEL, new EventDelegate(this, "CallbackFuncCancel"));
			_roomItemButtonManager.SetCallbackFuncForButton(RoomItemButton.eButtonType.MYSET_DECIDE, new EventDelegate(this, "CallbackFuncMysetDecide"));

			// サウンドブース：ボタンでトップを開き、トップ・詳細の×で閉じる.
			_roomItemButtonManager.SetCallbackFuncForButton(RoomItemButton.eButtonType.SOUND_BOOTH, new EventDelegate(this, "CallbackFuncSoundBooth"));
			List<EventDelegate> soundBoothClose = new List<EventDelegate>();
			soundBoothClose.Add(new EventDelegate(this, "CallbackFuncPopupSoundBoothClose"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.SOUND_BOOTH_TOP, soundBoothClose);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.SOUND_BOOTH_DETAIL, soundBoothClose);

			// サウンドブース：楽曲購入.
			List<EventDelegate> buyMusic = new List<EventDelegate>();
			buyMusic.Add(new EventDelegate(this, "CallbackFuncPopupSoundBoothBuyNo"));
			buyMusic.Add(new EventDelegate(this, "CallbackFuncPopupDecideBuyMusic"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.SOUND_BOOTH_BUY_MUSIC, buyMusic);

			// サウンドブース：楽曲ダウンロード（OK に liveId、musicId が入る）.
			List<EventDelegate> musicDownload = new List<EventDelegate>();
			musicDownload.Add(new EventDelegate(this, "CallbackFuncPopupClose"));
			musicDownload.Add(new EventDelegate(this, "CallbackFuncPopupMusicDownload"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.SOUND_BOOTH_MUSIC_DOWNLOAD, musicDownload);

			// 部屋切り替え：ボタン、確認（いいえ・はい）、切り替えられない時（閉じる）.
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.ROOM_CHANGE, new EventDelegate(this, "CallbackFuncRoomChange"));
			List<EventDelegate> roomChange = new List<EventDelegate>();
			roomChange.Add(new EventDelegate(this, "CallbackFuncPopupClose"));
			roomChange.Add(new EventDelegate(this, "CallbackFuncPopupRoomChangeDecide"));
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.ROOM_CHANGE, roomChange);
		}

		public override void OpenPopupSystem()
		{
		}

		public override void PrepareEndView()
		{
			state = StateType.End;
			StopMusic(false);

			// 部屋の変更があればサーバへ送ってから終わる.
			if (_roomDataManager.IsUpdateApiAny())
			{
				StartCoroutine(UpdateApi());
			}
			else
			{
				_callBackOnSceneEnd();
			}
		}

		private IEnumerator UpdateApi()
		{
			RoomUpdateTask updateTask = new RoomUpdateTask();
			updateTask.SetParameter();

			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(updateTask, CallbackUpdateConnect, CallbackConnectError, CallbackError));
		}

		public override void FinishLoad()
		{
			Create();
			state = StateType.Starting;
		}

		public override void StartViewProcess()
		{
		}

		public override void OnClickBackButton()
		{
			if (_roomTouchEventManager.IsTouchBackButton() == false)
			{
				return;
			}

			switch (state)
			{
				case StateType.Wait:
				case StateType.Init:
				case StateType.Connect:
				case StateType.WaitConnect:
				case StateType.Starting:
				case StateType.End:
					return;
				case StateType.Usually:
					if (_roomUIManager.ClosePopup() == true)
					{
						return;
					}
					break;
				case StateType.SelectItem:
					EndSelectItem();
					return;
				case StateType.TakeSelectMove:
				case StateType.SelectItemMove:
				case StateType.ShopSelectMove:
				case StateType.OtherRoomMove:
					CancelMoveItem();
					return;
				case StateType.GivePresentCharaSelect:
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
					if (_roomUIManager.ClosePopup() == false)
					{
						EndGivePresent();
					}
					return;
				case StateType.MysetPreview:
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
					CancelMysetPreview();
					return;
				case StateType.FullDisp:
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
					if (_roomUIManager.openPopupCount == 0)
					{
						CancellFullDisp();
					}
					else
					{
						_roomUIManager.ClosePopup();
					}
					return;
				default:
					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
					CallbackFuncPopupClose();
					return;
			}

			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home, false);

			// ルームタイプを戻す.
			RoomSingleton<RoomDataManager>.instance.ResetRoomChangeStatus();
		}

		//=========================================================================
		// 状態
		//=========================================================================

		private void Starting()
		{
			state = StateType.Usually;
			_roomCharacterManager.Starting();
		}

		private void Usually()
		{
			if (TouchCheck() == true)
			{
				state = StateType.SelectItem;
			}
		}

		private void SelectItem()
		{
			if (_touchManager.IsUp() == false)
			{
				return;
			}
			if (_touchManager.IsPrevDrag() == true)
			{
				return;
			}

			if (TouchCheck() == true)
			{
				state = StateType.SelectItem;
			}
			else
			{
				state = StateType.Usually;
				_roomItemButtonManager.CloseRoomItemButtonAll();
				_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, true);
			}
		}

		/// <summary>
		/// 持っているアイテム：持っているアイテムを押すとドラッグ、タップでその場所へ.
		/// </summary>
		private void TakeSelectMove()
		{
			if (_touchManager.IsDown())
			{
				if (_roomTouchManager.roomItemIndex == _selectItemIndex)
				{
					SingletonMonoBehaviour<TouchManager>.instance.SetLayerMask(0);
					_roomTouchManager.SetRayCheckOff();
					_roomScaling.SetSlideModeOn();

					state = (state == StateType.OtherRoomMove) ? StateType.OtherRoomTakeMove : StateType.TakeMoveItem;

					TouchSelectItem();
					_roomItemButtonManager.SetEnableRoomItemButton(RoomItemButton.eButtonType.REVERSE, false);
					_roomItemButtonManager.SetEnableRoomItemButton(RoomItemButton.eButtonType.SET, false);
					_roomItemButtonManager.SetEnableRoomItemButton(RoomItemButton.eButtonType.SET_BUY, false);
				}
			}
			else if (_touchManager.IsUp())
			{
				if (!_touchManager.IsPrevDragNoTime())
				{
					TouchSelectItemEx();
					UpdateSetButton();
				}
			}
		}

		private void TakeMoveItem()
		{
			if (_touchManager.IsUp())
			{
				SingletonMonoBehaviour<TouchManager>.instance.SetLayerMask(32);
				_roomTouchManager.SetRayCheckOn();

				// 設置済みアイテムの移動は、ドラッグの後も設置済みアイテムの移動のまま.
				bool isSelectItemMove = (stateOld == StateType.SelectItemMove);
				state = (state == StateType.OtherRoomTakeMove) ? StateType.OtherRoomMove : StateType.TakeSelectMove;
				if (isSelectItemMove)
				{
					state = StateType.SelectItemMove;
				}
				if (_shopItemId != -1)
				{
					state = StateType.ShopSelectMove;
				}

				_roomScaling.SetSlideModeOff();
				_roomItemButtonManager.SetEnableRoomItemButton(RoomItemButton.eButtonType.REVERSE, true);
				UpdateSetButton();
			}
			else
			{
				TouchSelectMoveItem();
			}
		}

		private void UpdateSetButton()
		{
			bool isSet = _roomItemManager.GetRoomItem(_selectItemIndex).IsMovePosNo(_touchNo, _selectItemDirType);
			_roomItemButtonManager.SetEnableRoomItemButton(RoomItemButton.eButtonType.SET, isSet);
			_roomItemButtonManager.SetEnableRoomItemButton(RoomItemButton.eButtonType.SET_BUY, isSet);
		}

		private bool TouchCheck()
		{
			if (_touchManager.IsUp() == false)
			{
				return false;
			}

			// お届け箱・プレゼント・支給ボードのアイコン.
			if (_roomTouchManager.touchGameObject != null)
			{
				if (TouchCheckReceiveIcon() == true)
				{
					return false;
				}
			}

			// アイドルプレゼント：プレゼントを持って待つアイドルか、そのアイコンをタッチした.
			int presentCharaIndex = TouchCheckIdolPresent();
			if (presentCharaIndex != -1)
			{
				RoomSingleton<RoomCharacterManager>.instance.TouchExec(presentCharaIndex);
				_roomTouchEventManager.TouchExec();
				StartCoroutine(IdolPresentReceiveApi(presentCharaIndex));
				return false;
			}

			// キャラタッチ.
			if (_roomTouchManager.roomCharaIndex != -1)
			{
				RoomSingleton<RoomCharacterManager>.instance.TouchExec(_roomTouchManager.roomCharaIndex);
				_roomTouchEventManager.TouchExec();
				return false;
			}

			if ((_roomTouchManager.touchFloorNo == RoomDefine.PARAM_NONE_NO) && (_roomTouchManager.touchWallNo == RoomDefine.PARAM_NONE_NO))
			{
				if (_selectItemIndex != -1)
				{
					_roomItemManager.GetRoomItem(_selectItemIndex).SelectOff();
				}
				_selectItemIndex = -1;
				return false;
			}

			if (_roomTouchManager.touchFloorNo != RoomDefine.PARAM_NONE_NO)
			{
				if (TouchCheckItemFloor() == true)
				{
					_roomTouchEventManager.TouchExec();
					return false;
				}
			}
			else if (_roomTouchManager.touchWallNo != RoomDefine.PARAM_NONE_NO)
			{
				if (TouchCheckItemWall() == true)
				{
					_roomTouchEventManager.TouchExec();
					return false;
				}
			}

			_roomTouchEventManager.TouchExec();
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);

			if (_roomItemManager.GetRoomItem(_selectItemIndex).IsLevelUpPossible())
			{
				// 時間の過ぎたレベルアップは、選んだ時に受け取る.
				StartCoroutine(LevelUpCompleteApi());
			}
			else
			{
				OpenSelectItemButton();
			}
			_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, false);
			_roomItemManager.GetRoomItem(_selectItemIndex).SelectOn();
			_roomItemManager.GetRoomItem(_selectItemIndex).TouchExec();

			return true;
		}

		/// <summary>
		/// お届け箱・プレゼント・支給ボードのアイコンを押したら、そのアイテムに貯まっている分を受け取る.
		/// </summary>
		private bool TouchCheckReceiveIcon()
		{
			RoomDeliveryBoxIcon deliveryBoxIcon = _roomTouchManager.touchGameObject.GetComponent<RoomDeliveryBoxIcon>();
			RoomTicketBoardIcon ticketBoardIcon = _roomTouchManager.touchGameObject.GetComponent<RoomTicketBoardIcon>();
			if (deliveryBoxIcon == null && ticketBoardIcon == null)
			{
				return false;
			}
			// guess: 押せるかは一括受取ボタンと同じ判定.
			if (!_roomTouchEventManager.IsTouchAllReceipt())
			{
				return false;
			}
			StartCoroutine(ReceiveApi(_roomItemManager.GetRoomItem((deliveryBoxIcon != null) ? deliveryBoxIcon.itemIndex : ticketBoardIcon.itemIndex)));
			return true;
		}

		/// <summary>
		/// お届け箱・プレゼント・支給ボードに貯まっている数（ほかのアイテムは 0）.
		/// </summary>
		private static int GetReceiveNum(RoomItemBase roomItem)
		{
			switch (roomItem.type)
			{
				case RoomItemBase.eType.FloorDeliveryBox:
					return ((RoomItemFloorDeliveryBox)roomItem).deliveryBoxNum;
				case RoomItemBase.eType.FloorTicketBoard:
					return ((RoomItemFloorTicketBoard)roomItem).ticketNum;
				case RoomItemBase.eType.FloorGift:
					return ((RoomItemFloorGift)roomItem).giftNum;
			}
			return 0;
		}

		private IEnumerator ReceiveApi(RoomItemBase roomItem)
		{
			int num = GetReceiveNum(roomItem);
			BaseTask receiveTask = null;
			switch (roomItem.type)
			{
				case RoomItemBase.eType.FloorDeliveryBox:
					RoomDeliveryBoxReceiveTask deliveryBoxTask = new RoomDeliveryBoxReceiveTask();
					deliveryBoxTask.SetParameter(roomItem.serialID, num);
					receiveTask = deliveryBoxTask;
					break;
				case RoomItemBase.eType.FloorGift:
					RoomGiftReceiveTask giftTask = new RoomGiftReceiveTask();
					giftTask.SetParameter(roomItem.serialID, num);
					receiveTask = giftTask;
					break;
				case RoomItemBase.eType.FloorTicketBoard:
					RoomTicketBoardReceiveTask ticketBoardTask = new RoomTicketBoardReceiveTask();
					ticketBoardTask.SetParameter(roomItem.serialID, num);
					receiveTask = ticketBoardTask;
					break;
			}

			state = StateType.Connect;
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(receiveTask, (resultCode) => { CallbackReceiveConnect(roomItem); }, CallbackConnectError, CallbackError));
		}

		/// <summary>
		/// 受け取ったらアイテムの表示を直して箱の演出を出す（演出が終わったら通常に戻る）.
		/// </summary>
		private void CallbackReceiveConnect(RoomItemBase roomItem)
		{
			roomItem.UpdateConnect();
			_roomEffectManager.deliveryBoxAnime.EntryCallBack(null, () => { state = StateType.Usually; });
			_roomEffectManager.deliveryBoxAnime.PlayAnime();
		}

		/// <summary>
		/// 選んでいる設置済みアイテムのボタンを開く.
		/// </summary>
		private void OpenSelectItemButton()
		{
			RoomItemBase roomItem = _roomItemManager.GetRoomItem(_selectItemIndex);
			RoomWorkTempItemSetData itemData = roomItem.workItemData;
			RoomItemButton.eButtonType[] buttons = ITEM_BUTTON_MAIN;
			if (itemData._masterItem.IsLevel())
			{
				if (roomItem.IsNowLevelUp())
				{
					buttons = ITEM_BUTTON_LEVEL_UP_NOW;
				}
				else
				{
					buttons = (itemData._level < itemData._masterItem.maxLevel) ? ITEM_BUTTON_LEVEL_UP : ITEM_BUTTON_LEVEL_MAX;
				}
			}
			else if (roomItem.type == RoomItemBase.eType.FloorSoundBooth)
			{
				buttons = ITEM_BUTTON_SOUND_BOOTH;
			}
			_roomItemButtonManager.SetButtonDataList(buttons);
			_roomItemButtonManager.SetRoomItemInfo(itemData._itemID, itemData._level);
			// 片付けられないアイテムは片付けボタンを押せない.
			_roomItemButtonManager.SetEnableRoomItemButton(RoomItemButton.eButtonType.STORE, itemData._masterItem.IsRemove());
			// レベルアップは一度に一つ.
			_roomItemButtonManager.SetEnableRoomItemButton(RoomItemButton.eButtonType.LEVEL_UP, !_roomItemManager.IsNowLevelUp());
			_roomItemButtonManager.SetEnableRoomItemButton(RoomItemButton.eButtonType.LEVEL_MAX, false);
			_roomItemButtonManager.OpenRoomItemButton();
		}

		private void EndSelectItem()
		{
			if (_selectItemIndex != -1)
			{
				_roomItemManager.GetRoomItem(_selectItemIndex).SelectOff();
			}
			_selectItemIndex = -1;
			state = StateType.Usually;
			_roomItemButtonManager.CloseRoomItemButton();
			_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, true);
		}

		//=========================================================================
		// アイテムの設置
		//=========================================================================

		/// <summary>
		/// ショップ・倉庫で選んだアイテムを部屋の中央に出して持たせる.
		/// </summary>
		public void CreateItem(RoomItemPanel.ePanelType panelType, int roomItemId, int level, bool isOtherRoomItem)
		{
			MasterRoomItem.RoomItem masterItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataFromId(roomItemId);
			_selectItemType = masterItem.type;

			switch (_selectItemType)
			{
				case RoomDefine.eItemType.FloorTheme:
				case RoomDefine.eItemType.WallTheme:
				case RoomDefine.eItemType.BgTheme:
					// テーマはその場で差し替え.
					CreateThemeItem(panelType, masterItem, level);
					return;
			}

			int posNo = (_selectItemType == RoomDefine.eItemType.Floor) ? RoomDefine.FLOOR_CENTER_POSNO : RoomDefine.WALL_CENTER_POSNO;
			if (panelType == RoomItemPanel.ePanelType.SHOP)
			{
				_shopItemId = roomItemId;
				_selectItemIndex = _roomItemManager.CreateShopItem(roomItemId, posNo);
			}
			else
			{
				_shopItemId = -1;
				// 他の部屋のアイテムは、どの部屋から持ってきたかを覚えておく（SetUpItem と同じく先頭のもの）.
				if (isOtherRoomItem)
				{
					_goGetFromRoomId = _roomDataManager.otherRoomData[roomItemId][level][0].GetSettingRoomID();
				}
				_selectItemIndex = _roomItemManager.CreateTakeItem(roomItemId, level, posNo, isOtherRoomItem);
			}

			RoomItemBase roomItem = _roomItemManager.GetRoomItem(_selectItemIndex);
			_touchNo = posNo;
			_selectItemDirType = roomItem.dirType;
			roomItem.gameObject.SetActive(true);
			roomItem.MoveOn();
			roomItem.SelectOn();

			ShowGrid(roomItem);
			_roomGridManager.UpdatePosition((_selectItemType == RoomDefine.eItemType.Floor) ? RoomUtil.FloorNoToPos(_touchNo) : RoomUtil.WallNoToPos(_touchNo));
			SetObjectColor(roomItem.IsMovePosNo(_touchNo, _selectItemDirType) ? RoomDefine.eColor.Green : RoomDefine.eColor.Red);

			_roomUIManager.ClosePopup();
			_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, false);
			_roomItemButtonManager.SetButtonDataList((panelType == RoomItemPanel.ePanelType.SHOP) ? ITEM_BUTTON_SHOP : ITEM_BUTTON_MOVE);
			_roomItemButtonManager.SetRoomItemInfo(roomItemId, level);
			_roomItemButtonManager.OpenRoomItemButton();
			UpdateSetButton();

			RoomSingleton<RoomTouchEventManager>.instance.isLoadingItem = false;

			if (panelType == RoomItemPanel.ePanelType.SHOP)
			{
				state = StateType.ShopSelectMove;
			}
			else
			{
				state = isOtherRoomItem ? StateType.OtherRoomMove : StateType.TakeSelectMove;
			}
		}

		private void CreateThemeItem(RoomItemPanel.ePanelType panelType, MasterRoomItem.RoomItem masterItem, int level)
		{
			if (panelType == RoomItemPanel.ePanelType.SHOP)
			{
				_shopItemId = (int)masterItem.id;
				// テーマは一つずつなので「続けて購入」は押せない.
				_roomUIManager.OpenPopup(RoomUIManager.ePopupType.BUY_SET_CONFIRM, (int)masterItem.id, false);
				state = StateType.Shop;
			}
			else
			{
				switch (_selectItemType)
				{
					case RoomDefine.eItemType.FloorTheme:
						_roomItemManager.ChangeSpriteFloor(masterItem);
						break;
					case RoomDefine.eItemType.WallTheme:
						_roomItemManager.ChangeSpriteWall(masterItem);
						break;
					case RoomDefine.eItemType.BgTheme:
						_roomItemManager.ChangeSpriteBg((int)masterItem.id);
						break;
				}
				_roomDataManager.SetUpdateApiEnable(_selectItemType);
				_roomUIManager.ClosePopup();
				_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, true);
				state = StateType.Usually;
			}
			RoomSingleton<RoomTouchEventManager>.instance.isLoadingItem = false;
		}

		private void ShowGrid(RoomItemBase roomItem)
		{
			switch (_selectItemType)
			{
				case RoomDefine.eItemType.Floor:
					_roomGridManager.ShowFloor(roomItem.width, roomItem.height, _selectItemDirType);
					break;
				case RoomDefine.eItemType.Wall:
					_roomGridManager.ShowWall(roomItem.width, roomItem.height, _selectItemDirType);
					break;
				case RoomDefine.eItemType.AlongTheWall:
					_roomGridManager.ShowAlongTheWall(roomItem.width, roomItem.height, _selectItemDirType);
					break;
			}
		}

		/// <summary>
		/// 持っているアイテムを手放して通常に戻る.
		/// </summary>
		private void EndMoveItem()
		{
			if (_selectItemIndex != -1)
			{
				RoomItemBase roomItem = _roomItemManager.GetRoomItem(_selectItemIndex);
				roomItem.MoveOff();
				roomItem.SelectOff();
			}
			_roomGridManager.Close();
			_roomItemButtonManager.CloseRoomItemButton();
			_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, true);
			_selectItemIndex = -1;
			_shopItemId = -1;
			state = StateType.Usually;
		}

		/// <summary>
		/// 持っているアイテムを取りやめる（新しく出したものは消す）.
		/// </summary>
		private void CancelMoveItem()
		{
			RoomItemBase roomItem = _roomItemManager.GetRoomItem(_selectItemIndex);
			if (roomItem.serialID == -1 || state == StateType.TakeSelectMove || state == StateType.OtherRoomMove)
			{
				int itemIndex = _selectItemIndex;
				_selectItemIndex = -1;
				_roomItemManager.DeleteItem(itemIndex);
			}
			else
			{
				// 設置済みのアイテムは元の場所へ.
				roomItem.MovePosNo(roomItem.posNo);
				roomItem.MoveDirType(roomItem.dirType);
			}
			EndMoveItem();
		}

		private void CallbackFuncReverse()
		{
			if (!_roomTouchEventManager.IsTouchItemButtonReverse())
			{
				return;
			}

			RoomItemBase roomItem = _roomItemManager.GetRoomItem(_selectItemIndex);
			_selectItemDirType = (_selectItemDirType == RoomDefine.DirType.Right ? RoomDefine.DirType.Left : RoomDefine.DirType.Right);
			if (_selectItemType == RoomDefine.eItemType.Floor)
			{
				_touchNo = RoomUtil.FloorNoToReverseNo(_touchNo, _selectItemDirType, roomItem.width, roomItem.height);
				roomItem.MovePosNo(_touchNo);
				_roomGridManager.UpdatePosition(RoomUtil.FloorNoToPos(_touchNo));
			}
			roomItem.MoveDirType(_selectItemDirType);
			ShowGrid(roomItem);
			UpdateSetButton();
			SetObjectColor(roomItem.IsMovePosNo(_touchNo, _selectItemDirType) ? RoomDefine.eColor.Green : RoomDefine.eColor.Red);
		}

		/// <summary>
		/// 設置ボタン：今の場所に置く.
		/// </summary>
		private void CallbackFuncSet()
		{
			if (!_roomTouchEventManager.IsTouchItemButtonSet())
			{
				return;
			}

			RoomItemBase roomItem = _roomItemManager.GetRoomItem(_selectItemIndex);
			bool isOtherRoomItem = (state == StateType.OtherRoomMove);
			_roomDataManager.SetUpdateApiEnable(roomItem.itemType);
			roomItem.ChangePosNo(_touchNo, _selectItemDirType);
			roomItem.StartSetupAnimation();
			EndMoveItem();
			if (isOtherRoomItem)
			{
				StartCoroutine(GoGetItemApi(roomItem.serialID));
			}
		}

		/// <summary>
		/// 他の部屋から持ってきたアイテムを置いた：この部屋へ移したことを送り、受信したら他の部屋でのレベルアップの印を外す.
		/// </summary>
		private IEnumerator GoGetItemApi(int serialId)
		{
			RoomGoGetItemTask goGetTask = new RoomGoGetItemTask();
			goGetTask.SetParameter(_goGetFromRoomId, serialId);

			state = StateType.Connect;
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(goGetTask, (resultCode) =>
			{
				_roomItemManager.GoGetLvupItem(serialId);
				state = StateType.Usually;
			}, CallbackConnectError, CallbackError));
		}

		/// <summary>
		/// サウンドブースボタン：トップを開く（閉じたら選択中へ戻る）.
		/// </summary>
		private void CallbackFuncSoundBooth()
		{
			if (!_roomTouchEventManager.IsTouchItemButtonSoundBooth())
			{
				return;
			}
			OpenSelectItemPopup(RoomUIManager.ePopupType.SOUND_BOOTH_TOP);
		}

		/// <summary>
		/// サウンドブースの×：全曲を見ていればブースのアイコンを消して（作る時と同じ判定. guess: 消すのは閉じた時）、選択中へ戻る.
		/// </summary>
		private void CallbackFuncPopupSoundBoothClose()
		{
			RoomItemFloorSoundBooth soundBooth = (RoomItemFloorSoundBooth)_roomItemManager.GetRoomItem(_selectItemIndex);
			if (soundBooth.IsSoundBoothIcon() && SingletonMonoBehaviour<LocalData>.instance.roomSaveData.IsAlreadyLookedAllMusic())
			{
				soundBooth.DeleteSoundBoothIcon();
			}
			CallbackFuncPopupClose();
		}

		/// <summary>
		/// 楽曲購入ポップアップ「いいえ」：購入の間止めていた詳細の操作を戻して閉じる.
		/// </summary>
		private void CallbackFuncPopupSoundBoothBuyNo()
		{
			if (!_roomTouchEventManager.IsTouchSoundBoothBuyNo())
			{
				return;
			}
			CallbackFuncPopupClose();
		}

		/// <summary>
		/// 購入して設置ボタン：購入確認へ.
		/// </summary>
		private void CallbackFuncSetBuy()
		{
			if (!_roomTouchEventManager.IsTouchItemButtonSetBuy())
			{
				return;
			}

			// guess: 「続けて購入」はもう一つ買える所持金がある時だけ押せる.
			int price = (int)SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataFromId(_shopItemId).costItemNum;
			bool isRepeat = price * 2 <= (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.money;
			_roomUIManager.OpenPopup(RoomUIManager.ePopupType.BUY_SET_CONFIRM, _shopItemId, isRepeat);
		}

		/// <summary>
		/// 倉庫へ購入ボタン：買える数（所持金と倉庫の空き）まで選んで購入確認へ.
		/// </summary>
		private void CallbackFuncStoreBuy()
		{
			if (!_roomTouchEventManager.IsTouchItemButtonStoreBuy())
			{
				return;
			}

			// guess: 選べる数の上限は、所持金で買える数と倉庫の空きの小さい方.
			int price = (int)SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataFromId(_shopItemId).costItemNum;
			int money = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.money;
			int space = _roomDataManager.storeHouseItemMax - _roomDataManager.GetRoomItemCountOfStoreHouseData();
			int buyMax = Mathf.Max(1, Mathf.Min((price == 0) ? space : money / price, space));
			_roomUIManager.OpenPopup(RoomUIManager.ePopupType.BUY_STORE_CONFIRM, _shopItemId, 0, buyMax);
		}

		/// <summary>
		/// 移動ボタン：設置済みのアイテムを持ち上げる.
		/// </summary>
		private void CallbackFuncMove()
		{
			if (!_roomTouchEventManager.IsTouchItemButtonMove())
			{
				return;
			}

			RoomItemBase roomItem = _roomItemManager.GetRoomItem(_selectItemIndex);
			_shopItemId = -1;
			_touchNo = roomItem.posNo;
			_selectItemDirType = roomItem.dirType;
			roomItem.MoveOn();

			ShowGrid(roomItem);
			_roomGridManager.UpdatePosition((_selectItemType == RoomDefine.eItemType.Floor) ? RoomUtil.FloorNoToPos(_touchNo) : RoomUtil.WallNoToPos(_touchNo));
			SetObjectColor(roomItem.IsMovePosNo(_touchNo, _selectItemDirType) ? RoomDefine.eColor.Green : RoomDefine.eColor.Red);

			_roomItemButtonManager.SetButtonDataList(ITEM_BUTTON_MOVE);
			_roomItemButtonManager.SetRoomItemInfo(roomItem.itemID, roomItem.level);
			_roomItemButtonManager.OpenRoomItemButton();
			UpdateSetButton();

			state = StateType.SelectItemMove;
		}

		/// <summary>
		/// 片付けボタン：倉庫へ片付ける確認.
		/// </summary>
		private void CallbackFuncStore()
		{
			if (!_roomTouchEventManager.IsTouchItemButtonStore())
			{
				return;
			}

			RoomItemBase roomItem = _roomItemManager.GetRoomItem(_selectItemIndex);
			OpenSelectItemPopup(RoomUIManager.ePopupType.STORE_CONFIRM, roomItem.itemID, roomItem.level);
		}

		/// <summary>
		/// 片付け確認「はい」：選んでいるアイテムを倉庫へ.
		/// </summary>
		private void CallbackFuncPopupDecideStore(int roomItemId, int roomItemLevel)
		{
			RoomItemBase roomItem = _roomItemManager.GetRoomItem(_selectItemIndex);
			_roomDataManager.SetUpdateApiEnable(roomItem.itemType);
			SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.RemoveDownLoadRoomItemResource(roomItemId, roomItemLevel);
			_roomItemManager.ReceiptItem(_selectItemIndex);
			_selectItemIndex = -1;

			_roomUIManager.ClosePopup();
			_roomUIManager.OpenPopup(RoomUIManager.ePopupType.STORE_CONCLUDE, roomItemId, roomItemLevel);
			state = StateType.Usually;
		}

		private void CallbackFuncCancel()
		{
			if (!_roomTouchEventManager.IsTouchItemButtonCancel())
			{
				return;
			}
			if (state == StateType.GivePresentCharaSelect)
			{
				EndGivePresent();
				return;
			}
			if (state == StateType.MysetPreview)
			{
				CancelMysetPreview();
				return;
			}
			CancelMoveItem();
		}

		private void CallbackFuncInfo()
		{
			if (_roomTouchEventManager.IsTouchItemButtonInfo() == false)
			{
				return;
			}

			_roomUIManager.OpenPopup(RoomUIManager.ePopupType.INFO_ROOM_ITEM_BUTTON, _roomItemManager.GetRoomItem(_selectItemIndex).itemID, _roomItemManager.GetRoomItem(_selectItemIndex).level);
			_roomItemButtonManager.CloseRoomItemButton();
			state = StateType.SelectItemInfo;
		}

		//=========================================================================
		// レベルアップ
		//=========================================================================

		/// <summary>
		/// レベルアップボタン：確認へ.
		/// </summary>
		private void CallbackFuncLevelUp()
		{
			if (!_roomTouchEventManager.IsTouchItemButtonLevelUp())
			{
				return;
			}
			RoomItemBase roomItem = _roomItemManager.GetRoomItem(_selectItemIndex);
			OpenSelectItemPopup(RoomUIManager.ePopupType.LEVELUP_CONFIRM, roomItem.itemID, roomItem.level);
		}

		/// <summary>
		/// レベルアップ取りやめボタン：確認へ.
		/// </summary>
		private void CallbackFuncLevelUpCancel()
		{
			if (!_roomTouchEventManager.IsTouchItemButtonLevelUpCancel())
			{
				return;
			}
			RoomItemBase roomItem = _roomItemManager.GetRoomItem(_selectItemIndex);
			OpenSelectItemPopup(RoomUIManager.ePopupType.LEVELUP_CANCEL_CONFIRM, roomItem.itemID, roomItem.level);
		}

		/// <summary>
		/// 時間短縮ボタン：残り時間からジュエルの数を出す確認へ.
		/// </summary>
		private void CallbackFuncLevelUpShorten()
		{
			if (!_roomTouchEventManager.IsTouchItemButtonLevelUpShorten())
			{
				return;
			}
			OpenSelectItemPopup(RoomUIManager.ePopupType.LEVELUP_SHORTENING, (int)_roomItemManager.GetRoomItem(_selectItemIndex).GetLevelUpRealTime());
		}

		/// <summary>
		/// 選んでいるアイテムの確認を開く（閉じたら選択中へ戻る）.
		/// </summary>
		private void OpenSelectItemPopup(RoomUIManager.ePopupType popupType, params System.Object[] arg)
		{
			_roomUIManager.OpenPopup(popupType, arg);
			_roomItemButtonManager.CloseRoomItemButton();
			state = StateType.SelectItemInfo;
		}

		/// <summary>
		/// レベルアップ確認「はい」.
		/// </summary>
		private void CallbackFuncPopupDecideLevelUp()
		{
			RoomLevelUpStartTask startTask = new RoomLevelUpStartTask();
			startTask.SetParameter(_roomItemManager.GetRoomItem(_selectItemIndex).serialID);
			StartCoroutine(LevelUpApi(startTask, () => { CallbackFuncPopupClose(); }));
		}

		/// <summary>
		/// レベルアップ取りやめ確認「はい」：取りやめて結果を出す.
		/// </summary>
		private void CallbackFuncPopupDecideLevelUpCancel(int roomItemId, int roomItemLevel)
		{
			RoomLevelUpStopTask stopTask = new RoomLevelUpStopTask();
			stopTask.SetParameter(_roomItemManager.GetRoomItem(_selectItemIndex).serialID);
			StartCoroutine(LevelUpApi(stopTask, () =>
			{
				_roomUIManager.ClosePopup();
				_roomUIManager.OpenPopup(RoomUIManager.ePopupType.LEVELUP_CANCEL_CONCLUDE, roomItemId, roomItemLevel);
			}));
		}

		/// <summary>
		/// 時間短縮確認「はい」：ジュエルが足りればすぐにレベルアップ.
		/// </summary>
		private void CallbackFuncPopupDecideLevelUpShorten(RoomPopupLevelupShortenConfirm.eType type)
		{
			if (type != RoomPopupLevelupShortenConfirm.eType.ENOUGH && type != RoomPopupLevelupShortenConfirm.eType.OTHER_NORMAL)
			{
				// guess: ジュエルが足りない時の「ジュエル購入」は、ここでは確認を閉じるだけ.
				CallbackFuncPopupClose();
				return;
			}
			RoomLevelUpCutTimeTask cutTimeTask = new RoomLevelUpCutTimeTask();
			cutTimeTask.SetParameter(_roomItemManager.GetRoomItem(_selectItemIndex).serialID, _roomDataManager.roomId);
			// 確認はタスクが閉じる.
			StartCoroutine(LevelUpApi(cutTimeTask, () =>
			{
				_roomItemManager.GetRoomItem(_selectItemIndex).LevelUpExec();
				OpenSelectItemButton();
				state = StateType.SelectItem;
			}));
		}

		private IEnumerator LevelUpApi(BaseTask task, System.Action callback)
		{
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (resultCode) => { callback(); }, CallbackConnectError, CallbackError));
		}

		/// <summary>
		/// 時間の過ぎたレベルアップを受け取って、新しいレベルのボタンを出す.
		/// </summary>
		private IEnumerator LevelUpCompleteApi()
		{
			RoomLevelUpCompleteTask completeTask = new RoomLevelUpCompleteTask();
			completeTask.SetParameter(_roomItemManager.GetRoomItem(_selectItemIndex).serialID);

			// 選択中になってから、受信まで他のタッチは受けない.
			yield return null;
			state = StateType.Connect;
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(completeTask, (resultCode) =>
			{
				_roomItemManager.GetRoomItem(_selectItemIndex).LevelUpExec();
				OpenSelectItemButton();
				state = StateType.SelectItem;
			}, CallbackConnectError, CallbackError));
		}

		//=========================================================================
		// 部屋のボタン
		//=========================================================================

		/// <summary>
		/// ショップボタン.
		/// </summary>
		private void CallbackFuncShop()
		{
			if (!_roomTouchEventManager.IsTouchShop())
			{
				return;
			}
			OpenListPopup(RoomUIManager.ePopupType.SHOP, StateType.Shop);
		}

		/// <summary>
		/// 倉庫ボタン.
		/// </summary>
		private void CallbackFuncStoreHouse()
		{
			if (!_roomTouchEventManager.IsTouchStoreHouse())
			{
				return;
			}
			OpenListPopup(RoomUIManager.ePopupType.STOREHOUSE, StateType.StoreHouse);
		}

		/// <summary>
		/// ギフトボタン：渡すアイテムの倉庫.
		/// </summary>
		private void CallbackFuncGivePresentWareHouse()
		{
			if (!_roomTouchEventManager.IsTouchGivePresent())
			{
				return;
			}
			_givePresentItemId = -1;
			OpenListPopup(RoomUIManager.ePopupType.GIVE_PRESENT, StateType.GivePresentWareHouse);
		}

		private void OpenListPopup(RoomUIManager.ePopupType popupType, StateType listState)
		{
			_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, false);
			_roomUIManager.OpenPopup(popupType);
			state = listState;
		}

		/// <summary>
		/// 部屋エフェクトボタン.
		/// </summary>
		private void CallbackFuncRoomEffect()
		{
			if (!_roomTouchEventManager.IsTouchRoomEffect())
			{
				return;
			}
			_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, false);
			_roomUIManager.OpenPopup(RoomUIManager.ePopupType.ROOM_EFFECT);
		}

		/// <summary>
		/// 一括受け取りボタン：床・壁・エフェクトのどれを倉庫へ戻すか選ぶ.
		/// </summary>
		private void CallbackFuncAllReceipt()
		{
			if (!_roomTouchEventManager.IsTouchAllReceipt())
			{
				return;
			}
			_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, false);
			_roomUIManager.CreateAllReceiptPopup();
		}

		/// <summary>
		/// 一括受け取り「はい」：選んだ種類を倉庫へ戻して結果を出す.
		/// </summary>
		private void CallbackFuncPopupDecideAllReceipt()
		{
			AllReceiptController allReceipt = new AllReceiptController();
			allReceipt.AllReceipt(_roomUIManager.IsChoiceFloorItem(), _roomUIManager.IsChoiceWallItem(), _roomUIManager.IsChoiceEffectItem());

			_roomUIManager.ClosePopup();
			_roomUIManager.CreateAllReceiptResultPopup(allReceipt.receiptErrorFlag, allReceipt.receiptCount);
		}

		/// <summary>
		/// まとめて受け取りボタン：貯まっているお届け箱・支給ボード・プレゼントをまとめて受け取る（結果はタスクが出す）.
		/// </summary>
		private IEnumerator CallbackFuncAllReceive()
		{
			// guess: 押せるかは一括受取ボタンと同じ判定.
			if (!_roomTouchEventManager.IsTouchAllReceipt())
			{
				yield break;
			}

			List<ReceiveInfo> receiveList = new List<ReceiveInfo>();
			foreach (Dictionary<int, RoomItemBase> table in _roomItemManager.roomFuncItemTable.Values)
			{
				foreach (RoomItemBase roomItem in table.Values)
				{
					int num = GetReceiveNum(roomItem);
					if (num > 0)
					{
						receiveList.Add(new ReceiveInfo(roomItem.serialID, num));
					}
				}
			}
			RoomReceiveAllTask receiveAllTask = new RoomReceiveAllTask();
			receiveAllTask.SetParameter(receiveList);

			state = StateType.Connect;
			_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, false);
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(receiveAllTask, (resultCode) => { state = StateType.Usually; }, CallbackConnectError, CallbackError));
		}

		/// <summary>
		/// 部屋名ボタン：部屋名変更（メインルームでなければメインルームにする設定も）を開く.
		/// </summary>
		private void CallbackFuncRoomRename()
		{
			// guess: 押せるかは他の部屋の部屋名ボタンと同じ判定.
			if (!_roomTouchEventManager.IsTouchGivePresent())
			{
				return;
			}
			_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, false);
			_roomUIManager.CreateRenamePopup();
		}

		/// <summary>
		/// 部屋名変更「変更」：変えた名前とメインルームの設定を送る（同じ名前で設定もなければ変更を押せない）.
		/// </summary>
		private void CallbackFuncPopupDecideRoomRename()
		{
			_roomUIManager.CheckRoomRenameInput();
			RoomSettingUpdateTask settingTask = new RoomSettingUpdateTask();
			settingTask.SetParameter(_roomUIManager.GetRoomRename(), _roomUIManager.GetRoomMainFlag() ? 1 : 0);
			settingTask.SetCallbackPopupCreate(OpenRoomRenameResult);
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(settingTask, (resultCode) => { }, CallbackConnectError, CallbackError));
		}

		/// <summary>
		/// 受信したら部屋に反映して、変えたものの結果を出す.
		/// </summary>
		private void OpenRoomRenameResult(RoomSettingUpdateTask.eSetParamType type)
		{
			_roomUIManager.ClosePopup();
			_roomUIManager.SetRoomNameByInput();
			switch (type)
			{
				case RoomSettingUpdateTask.eSetParamType.NAME_ONLY:
					_roomUIManager.CreateChangeRoomNamePopup();
					break;
				case RoomSettingUpdateTask.eSetParamType.MAIN_SETTING_ONLY:
					_roomUIManager.CreateChangeMainRoomPopup();
					break;
				case RoomSettingUpdateTask.eSetParamType.NAME_AND_MAIN:
					_roomUIManager.CreateChangeRoomNameWithMainPopup();
					break;
			}
		}

		/// <summary>
		/// マイセットボタン：マイセットを読み込んで一覧を開く.
		/// </summary>
		private IEnumerator CallbackFuncMySet()
		{
			if (!_roomTouchEventManager.IsTouchMySet())
			{
				yield break;
			}

			RoomMySetLoadTask loadTask = new RoomMySetLoadTask();
			loadTask.SetParameter(RoomMySetLoadTask.eLoadType.LOAD_ROOM_INFO);

			state = StateType.Connect;
			_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, false);
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(loadTask, (resultCode) =>
			{
				_roomUIManager.CreateMysetListPopup(true);
				state = StateType.MySet;
			}, CallbackConnectError, CallbackError));
		}

		/// <summary>
		/// いいね履歴ボタン：初めは受信して開き、二度目からは受信済みのものを開く.
		/// </summary>
		private IEnumerator CallbackFuncLikeLog()
		{
			if (!_roomTouchEventManager.IsTouchLikeLog())
			{
				yield break;
			}

			state = StateType.LikeLog;
			yield return StartCoroutine(_roomUIManager.StartTutorial(TutorialDefine.eTutorialHelp.RoomLikeHistory));

			if (_likeLogGetFlag == false)
			{
				// 受信したら履歴タスクが開いてボタンを戻す.
				StartCoroutine(LikeLogApi(RoomLikeHistoryTask.eGetInfoType.LIKED, true, null));
				_roomUIManager.SetEnableRoomButton(RoomUIManager.eButtonType.LIKE_LOG, false);
				_likeLogGetFlag = true;
			}
			else if (_roomUIManager.openPopupCount == 0)
			{
				_roomUIManager.OpenPopup(RoomUIManager.ePopupType.LIKE_LOG);
			}
		}

		/// <summary>
		/// いいね履歴を閉じたら、フッターの NEW を更新.
		/// </summary>
		private void CallbackFuncPopupLikeLogClose()
		{
			CallbackFuncPopupClose();
			UpdateShopNew();
		}

		//=========================================================================
		// 購入
		//=========================================================================

		/// <summary>
		/// 購入確認「購入して設置」.
		/// </summary>
		private void CallbackFuncPopupDecideBuySet(int roomItemId)
		{
			StartCoroutine(BuyApi(roomItemId, RoomUIManager.ePopupType.BUY_SET_CONCLUDE));
		}

		/// <summary>
		/// 購入確認「続けて購入」.
		/// </summary>
		private void CallbackFuncPopupDecideBuyRepeat(int roomItemId)
		{
			StartCoroutine(BuyApi(roomItemId, RoomUIManager.ePopupType.BUY_SET_REPEAT_CONCLUDE));
		}

		/// <summary>
		/// 一つ買って、結果のポップアップ（type）を閉じたら設置する.
		/// </summary>
		private IEnumerator BuyApi(int roomItemId, RoomUIManager.ePopupType type)
		{
			RoomBuyTask buyTask = new RoomBuyTask();
			buyTask.SetParameter(roomItemId, _roomDataManager.GetItemPossessionNum(roomItemId, _selectItemType), type);

			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(buyTask, (resultCode) => { _roomUIManager.AddPossessionNumShop(1, roomItemId); }, CallbackConnectError, CallbackError));
		}

		/// <summary>
		/// 倉庫へ購入「はい」：選んだ数を倉庫へ買う.
		/// </summary>
		private void CallbackFuncPopupDecideBuyStore(int roomItemId)
		{
			StartCoroutine(BuyToStorageApi(roomItemId, _roomUIManager.popupSellConfirm.sellNumber));
		}

		private IEnumerator BuyToStorageApi(int roomItemId, int buyNum)
		{
			RoomBuyToStorageTask buyTask = new RoomBuyToStorageTask();
			buyTask.SetParameter(roomItemId, _roomDataManager.GetItemPossessionNum(roomItemId, _selectItemType), RoomUIManager.ePopupType.BUY_STORE_CONCLUDE, buyNum);

			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(buyTask, (resultCode) => { _roomUIManager.AddPossessionNumShop(buyNum, roomItemId); }, CallbackConnectError, CallbackError));
		}

		/// <summary>
		/// 売却確認「はい」：選んだ数を売る（確認を閉じて結果を出すのはタスク）.
		/// </summary>
		private void CallbackFuncPopupDecideSell(int roomItemId, int roomItemLevel)
		{
			StartCoroutine(SellApi(roomItemId, roomItemLevel, _roomUIManager.popupSellConfirm.sellNumber));
		}

		private IEnumerator SellApi(int roomItemId, int roomItemLevel, int sellNum)
		{
			RoomSellTask sellTask = new RoomSellTask();
			sellTask.SetParameter(roomItemId, roomItemLevel, sellNum);

			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(sellTask, (resultCode) => { }, CallbackConnectError, CallbackError));
		}

		/// <summary>
		/// 購入して設置：ポップアップを閉じたら設置を終える.
		/// </summary>
		public void CallbackFuncPopupBuySetConclude()
		{
			// テーマはショップの一覧から買うので、一覧に戻る.
			if (state == StateType.Shop)
			{
				_shopItemId = -1;
				CheckMissionReward();
				return;
			}
			if (_selectItemIndex != -1)
			{
				RoomItemBase roomItem = _roomItemManager.GetRoomItem(_selectItemIndex);
				roomItem.ChangePosNo(_touchNo, _selectItemDirType);
				roomItem.StartSetupAnimation();
			}
			EndMoveItem();
			CheckMissionReward();
		}

		/// <summary>
		/// 続けて購入：設置を終えて、同じアイテムをもう一度出す.
		/// </summary>
		public void CallbackFuncPopupBuyRepeatConclude()
		{
			int itemId = _shopItemId;
			CallbackFuncPopupBuySetConclude();
			CreateItem(RoomItemPanel.ePanelType.SHOP, itemId, 1, false);
		}

		/// <summary>
		/// 倉庫へ購入：持っていたアイテムは消して通常に戻る.
		/// </summary>
		public void CallbackFuncPopupBuyConclude()
		{
			if (_selectItemIndex != -1 && state == StateType.ShopSelectMove)
			{
				int itemIndex = _selectItemIndex;
				_selectItemIndex = -1;
				_roomItemManager.DeleteItem(itemIndex);
			}
			EndMoveItem();
			CheckMissionReward();
		}

		/// <summary>
		/// ショップの NEW 表示を反映.
		/// </summary>
		public void UpdateShopNew()
		{
			WorkRoomData roomData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
			roomData.shopNewTimeUpdateEnable = false;
			SingletonMonoBehaviour<SceneManager>.instance.CheckFooterNewIcon(Footer.eButtonType.Room);
			roomData.shopNewTimeUpdateEnable = true;
		}

		/// <summary>
		/// ミッション達成していれば報酬ポップアップ.
		/// </summary>
		public void CheckMissionReward()
		{
			if (SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear == true)
			{
				SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
			}
		}

		/// <summary>
		/// アイテム受け取りポップアップを閉じた.
		/// </summary>
		public void CallbackPopupItemReceive()
		{
			if (_selectItemIndex != -1)
			{
				_roomItemManager.GetRoomItem(_selectItemIndex).SelectOff();
			}
			_selectItemIndex = -1;
			_roomItemButtonManager.CloseRoomItemButtonAll();
			_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, true);
			state = StateType.Usually;
			// 受け取りの演出をしていたアイドルは、いつもの動きに戻る.
			_roomCharacterManager.ForceWaitAI(_idolPresentCharaIndex);
			_idolPresentCharaIndex = -1;
			CheckMissionReward();
		}

		//=========================================================================
		// アイドルプレゼント
		//=========================================================================

		/// <summary>
		/// 受け取りの演出をしているアイドル.
		/// </summary>
		private int _idolPresentCharaIndex = -1;

		/// <summary>
		/// プレゼントを持って待つアイドルのインデックス（アイコンは自分のコライダーを持つので、親のアイドルを見る）. なければ -1.
		/// </summary>
		private int TouchCheckIdolPresent()
		{
			int charaIndex = _roomTouchManager.roomCharaIndex;
			GameObject touchObject = _roomTouchManager.touchGameObject;
			if (charaIndex == -1 && touchObject != null && touchObject.GetComponent<RoomIdolPresentIcon>() != null)
			{
				charaIndex = touchObject.transform.parent.GetComponent<RoomCharacter>().charaIndex;
			}
			if (charaIndex == -1 || _roomCharacterManager.roomCharacter[charaIndex].IsIdolPresentReceiveEnable() == false)
			{
				return -1;
			}
			return charaIndex;
		}

		/// <summary>
		/// アイドルプレゼントを受け取り、アイドルの演出と受け取ったものを出す.
		/// </summary>
		private IEnumerator IdolPresentReceiveApi(int charaIndex)
		{
			RoomCharacter chara = _roomCharacterManager.roomCharacter[charaIndex];
			List<RoomIdolPresent.Data> receiveDataList = chara.idolPresent.GetNowProcessingReceiveDataList();
			RoomIdolPresentReceiveTask receiveTask = new RoomIdolPresentReceiveTask();
			receiveTask.SetParameter(chara.characterData.GetCharaId(), receiveDataList);

			// 受信まで他のタッチは受けない（選択中から来た時は、先に通常へ戻るのを待つ）.
			yield return null;
			state = StateType.Connect;
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(receiveTask, (resultCode) =>
			{
				_idolPresentCharaIndex = charaIndex;
				chara.RunCharaIdolPresentRun();
				// 受け取りは一度に一つ（RoomIdolPresent.Update）. 終了がリストを空にするので、先に取り出す.
				RoomIdolPresent.Data data = receiveDataList[0];
				// ポップアップが出す絵は部屋の読み込みに無いので、読んでから開く.
				RoomResourceDownloadManager downloadManager = SingletonMonoBehaviour<RoomResourceDownloadManager>.instance;
				downloadManager.AddDownLoadResourceGift((GameDefine.eRewardType)data.rewardType, data.rewardId, data.imageName);
				downloadManager.LoadExec(() =>
				{
					_roomUIManager.OpenPopup(RoomUIManager.ePopupType.ITEM_RECEIVE, data.rewardType, data.rewardId, data.rewardNum, data.imageName);
					state = StateType.Usually;
				});
				chara.idolPresent.ReceiveCompletion(receiveDataList);
			}, CallbackConnectError, CallbackError));
		}

		//=========================================================================
		// プレゼント
		//=========================================================================

		/// <summary>
		/// 渡すアイテムを決めて、キャラ選択へ.
		/// </summary>
		public void CreateGivePresentItem(int roomItemId)
		{
			_givePresentItemId = roomItemId;
			_roomUIManager.ClosePopup();
			ChangeGivePresentCharaSelect();
		}

		/// <summary>
		/// キャラ選択へ（ギフト倉庫を閉じた後にも呼ばれるので、渡すアイテムを選んでいなければ何もしない）.
		/// </summary>
		public void ChangeGivePresentCharaSelect()
		{
			if (_givePresentItemId == -1 || state == StateType.GivePresentCharaSelect)
			{
				return;
			}
			_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, false);
			_roomItemButtonManager.SetButtonDataList(ITEM_BUTTON_GIVE_PRESENT);
			_roomItemButtonManager.OpenGivePresentButton();
			state = StateType.GivePresentCharaSelect;
		}

		/// <summary>
		/// キャラ選択中：タップしたキャラに渡す確認.
		/// </summary>
		private void GivePresentCharaSelect()
		{
			if (!_touchManager.IsUp() || _touchManager.IsPrevDrag() || _roomUIManager.openPopupCount != 0)
			{
				return;
			}
			if (_roomTouchManager.roomCharaIndex == -1)
			{
				return;
			}
			_roomTouchEventManager.TouchExec();

			_givePresentCharaIndex = _roomTouchManager.roomCharaIndex;
			WorkCardData.CardData cardData = _roomCharacterManager.roomCharacter[_givePresentCharaIndex].characterData.GetWorkCard();
			_roomUIManager.OpenPopup(RoomUIManager.ePopupType.GIVE_PRESENT_CONF, (int)cardData.serialId, _givePresentItemId);
		}

		/// <summary>
		/// 渡す確認「OK」：選んだ数を渡し、キャラが喜ぶ（好感度の演出はスキップしなければ出す）.
		/// </summary>
		private void CallbackFuncPopupDecideGivePresent()
		{
			RoomCharacter chara = _roomCharacterManager.roomCharacter[_givePresentCharaIndex];
			WorkCardData.CardData cardData = chara.characterData.GetWorkCard();
			int itemNum = (int)SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary[_givePresentItemId].num;

			RoomGivePresentTask givePresentTask = new RoomGivePresentTask();
			givePresentTask.SetParameter((int)cardData.serialId, _givePresentItemId, _roomUIManager.popupGivePresentConfirm.useNum, itemNum, cardData.IsBirthDay());
			StartCoroutine(GivePresentApi(givePresentTask, chara, cardData));
		}

		private IEnumerator GivePresentApi(RoomGivePresentTask givePresentTask, RoomCharacter chara, WorkCardData.CardData cardData)
		{
			int charaIndex = _givePresentCharaIndex;
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(givePresentTask, (resultCode) =>
			{
				_roomUIManager.ClosePopup();
				_roomCharacterManager.GiveHeartExec(charaIndex);

				WorkRoomGivePresentData given = SingletonMonoBehaviour<WorkDataManager>.instance.roomData.givePresentData;
				RoomGiveHeartAnimeManager.AnimeType anime = RoomGiveHeartAnimeManager.CheckGiveHeartAnime(cardData, (int)given.before_love, (int)given.after_love);
				if (!_isGivePrsentAnimeSkip && anime != RoomGiveHeartAnimeManager.AnimeType.NONE)
				{
					// guess: 演出ではカードのボイスも読む.
					RoomSingleton<RoomGiveHeartAnimeManager>.CreateInstance().LoadAndPlay(cardData, anime, chara.transform, true);
				}
			}, CallbackConnectError, CallbackError));
		}

		/// <summary>
		/// キャラ選びを取りやめて通常に戻る.
		/// </summary>
		private void EndGivePresent()
		{
			_givePresentItemId = -1;
			_roomItemButtonManager.CloseRoomItemButtonAll();
			_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, true);
			state = StateType.Usually;
		}

		/// <summary>
		/// 渡す確認を閉じたら、キャラ選択待ちに戻る.
		/// </summary>
		public void CallbackGivePresentCharaSelectWait()
		{
			state = StateType.GivePresentCharaSelect;
		}

		//=========================================================================
		// マイセット
		//=========================================================================

		/// <summary>
		/// マイセットを部屋に読み込む確認（倉庫があふれるなら警告）.
		/// </summary>
		public IEnumerator CallBackMysetReplace(int mysetId)
		{
			state = StateType.MysetConfirm;
			_mysetSeledctId = mysetId;
			_roomUIManager.ClosePopup();

			// 閉じ終わるのを待つ.
			yield return null;

			// 今の部屋のアイテムは倉庫へ入り、マイセットのアイテムは倉庫から出る.
			int beforeStore = _roomDataManager.GetRoomItemCountOfStoreHouseData();
			int afterStore = beforeStore + _roomDataManager.GetRoomItemCountOfSetRoomItemData() - _roomDataManager.mySetData[mysetId].GetSettingItemNum();
			bool isStoreLimit = _roomDataManager.storeHouseItemMax < afterStore;
			if (isStoreLimit)
			{
				_roomUIManager.CreateMysetConfirmStoreOverflowPopup(mysetId, beforeStore, afterStore, isStoreLimit);
			}
			else
			{
				_roomUIManager.CreateMysetConfirmLoadPopup(mysetId, beforeStore, afterStore, isStoreLimit);
			}
		}

		/// <summary>
		/// マイセットの確認や結果を閉じて一覧へ戻る.
		/// </summary>
		private void CallbackFuncPopupMysetList()
		{
			_roomUIManager.ClosePopup();
			_roomUIManager.CreateMysetListPopup(false);
			state = StateType.MySet;
		}

		/// <summary>
		/// 消す確認「はい」.
		/// </summary>
		private void CallbackFuncPopupDecideMysetClear()
		{
			RoomMySetDeleteTask deleteTask = new RoomMySetDeleteTask();
			deleteTask.SetParameter(_mysetSeledctId);
			StartCoroutine(MysetApi(deleteTask, _roomUIManager.CreateMysetResultDeletePopup));
		}

		/// <summary>
		/// 記録する・上書きする確認「はい」：今の部屋を記録し、確認で撮った部屋を受信した保存時刻でサムネイルに残してから結果を出す（結果と一覧はその時刻で読む）.
		/// </summary>
		private void CallbackFuncPopupDecideMysetSave()
		{
			RoomMySetSaveTask saveTask = new RoomMySetSaveTask();
			saveTask.SetParameter(_mysetSeledctId);
			StartCoroutine(MysetApi(saveTask, (mysetId) =>
			{
				SingletonMonoBehaviour<RoomResourceManager>.instance.mysetThumbnailManager.AddSaveAsync(mysetId, _roomDataManager.mySetData[mysetId].saveTime, (error) => { _roomUIManager.CreateMysetResultSavePopup(mysetId); });
			}));
		}

		/// <summary>
		/// 名前変更「変更」：新しい名前を送り、変えたことを知らせる.
		/// </summary>
		private void CallbackFuncPopupDecideMysetRename()
		{
			RoomMySetRenameTask renameTask = new RoomMySetRenameTask();
			renameTask.SetParameter(_mysetSeledctId, _roomUIManager.GetMysetRename());
			StartCoroutine(MysetApi(renameTask, (mysetId) => { _roomUIManager.CreateChangeMysetNamePopup(); }));
		}

		/// <summary>
		/// 倉庫があふれる確認「ルームアイテム」：倉庫を開く.
		/// </summary>
		private void CallbackFuncPopupMysetStoreHouse()
		{
			_roomUIManager.ClosePopup();
			OpenListPopup(RoomUIManager.ePopupType.STOREHOUSE, StateType.StoreHouse);
		}

		/// <summary>
		/// 読み込む確認「はい」：今の部屋とマイセットを突き合わせ、並べられればプレビューへ.
		/// </summary>
		private void CallbackFuncPopupDecideMysetLoad()
		{
			_roomUIManager.ClosePopup();
			_mySetController.BuckUpSetData();
			_mySetController.CompareReplaceData(_mysetSeledctId);
			switch (_mySetController.compareResult)
			{
				case MySetController.eMysetCompareResult.Impossible:
					_roomUIManager.CreateMysetResultCantReplacePopup();
					return;
				case MySetController.eMysetCompareResult.Impossible_ItemMax:
					_roomUIManager.CreateMysetResultCantReplaceForItemMaxPopup();
					return;
			}
			LoadMysetItem(() =>
			{
				_roomItemButtonManager.SetButtonDataList(ITEM_BUTTON_MYSET);
				_roomItemButtonManager.OpenMysetButton(_mySetController.isNotFoundItem, _mySetController.isNotPutItem);
				state = StateType.MysetPreview;
			});
		}

		/// <summary>
		/// プレビューの取りやめ：元の部屋に並べ直して一覧へ戻る.
		/// </summary>
		private void CancelMysetPreview()
		{
			_roomItemButtonManager.CloseRoomItemButtonAll();
			_mySetController.CompareRevertData();
			LoadMysetItem(() =>
			{
				_roomUIManager.CreateMysetListPopup(false);
				state = StateType.MySet;
			});
		}

		/// <summary>
		/// 倉庫から出すアイテムとテーマを読み込んでから、突き合わせた結果を部屋に並べる.
		/// </summary>
		private void LoadMysetItem(System.Action callback)
		{
			MySetData complete = _mySetController.completeSetItemList;
			List<MySetData.MySetItemData> items = new List<MySetData.MySetItemData>(complete.mySetItemListFloor);
			items.AddRange(complete.mySetItemListWall);
			MySetData.MySetItemData[] themes = new MySetData.MySetItemData[] { complete.mySetItemFloorTheme, complete.mySetItemWallTheme, complete.mySetItemBackTheme };

			RoomResourceDownloadManager downloadManager = SingletonMonoBehaviour<RoomResourceDownloadManager>.instance;
			foreach (MySetData.MySetItemData item in items)
			{
				if (item.mySetState == MySetData.eMySetState.OUT_STORE)
				{
					downloadManager.AddDownLoadRoomItemResource(item.itemID, item.itemLv);
				}
			}
			foreach (MySetData.MySetItemData theme in themes)
			{
				if (theme.mySetState != MySetData.eMySetState.NO_CHANGE_THEME)
				{
					downloadManager.AddDownLoadRoomItemResource(theme.itemID);
				}
			}
			state = StateType.Connect;
			downloadManager.LoadExec(() =>
			{
				// マイセットに無いアイテムは倉庫へ.
				foreach (MySetData.MySetItemData item in _mySetController.nowItemListFloor)
				{
					_roomItemManager.MySetReceiptItem(item.serialID);
				}
				foreach (MySetData.MySetItemData item in _mySetController.nowItemListWall)
				{
					_roomItemManager.MySetReceiptItem(item.serialID);
				}
				// 部屋にあるアイテムは一度すべて外してから置き直す（入れ替わる場所が重ならないように）.
				foreach (MySetData.MySetItemData item in items)
				{
					if (item.mySetState != MySetData.eMySetState.OUT_STORE)
					{
						RoomItemBase roomItem = _roomItemManager.GetRoomItemFromSerialId(item.serialID);
						roomItem.RemoveFlag(roomItem.posNo, roomItem.dirType);
					}
				}
				foreach (MySetData.MySetItemData item in items)
				{
					if (item.mySetState == MySetData.eMySetState.OUT_STORE)
					{
						_roomItemManager.GetRoomItem(_roomItemManager.CreateTakeItemForMySet(item.serialID, item.itemID, item.posNo, item.dirType)).gameObject.SetActive(true);
					}
					else
					{
						_roomItemManager.GetRoomItemFromSerialId(item.serialID).ChangePosNo(item.posNo, item.dirType, true);
					}
				}
				SetMysetTheme(complete.mySetItemFloorTheme);
				SetMysetTheme(complete.mySetItemWallTheme);
				SetMysetTheme(complete.mySetItemBackTheme);

				if (_mySetController.isNeedUpdateFloor)
				{
					_roomDataManager.SetUpdateApiEnable(RoomDataManager.eUpdateType.Floor);
				}
				if (_mySetController.isNeedUpdateWall)
				{
					_roomDataManager.SetUpdateApiEnable(RoomDataManager.eUpdateType.Wall);
				}
				if (_mySetController.isNeedUpdateTheme)
				{
					_roomDataManager.SetUpdateApiEnable(RoomDataManager.eUpdateType.Theme);
				}
				callback();
			});
		}

		/// <summary>
		/// 倉庫や他の部屋から出すテーマを部屋のテーマにする（前のテーマは倉庫や他の部屋へ戻る）.
		/// </summary>
		private void SetMysetTheme(MySetData.MySetItemData theme)
		{
			if (theme.mySetState == MySetData.eMySetState.NO_CHANGE_THEME)
			{
				return;
			}
			// guess: テーマのレベルは買った時と同じ1.
			if (theme.mySetState == MySetData.eMySetState.OUT_STORE)
			{
				_roomDataManager.RemoveStoreHouseData(theme.itemID, 1);
			}
			else
			{
				_roomDataManager.RemoveOtherRoomItmeData(theme.itemID, 1);
			}
			switch (theme.masterItem.type)
			{
				case RoomDefine.eItemType.FloorTheme:
					_roomDataManager.AddFloorData(theme.serialID, theme.itemID, 1, theme.settingFlag);
					_roomItemManager.ChangeSpriteFloor(theme.masterItem);
					break;
				case RoomDefine.eItemType.WallTheme:
					_roomDataManager.AddWallData(theme.serialID, theme.itemID, 1, theme.settingFlag);
					_roomItemManager.ChangeSpriteWall(theme.masterItem);
					break;
				case RoomDefine.eItemType.BgTheme:
					_roomDataManager.AddBGData(theme.serialID, theme.itemID, 1, theme.settingFlag);
					_roomItemManager.ChangeSpriteBg(theme.itemID);
					break;
			}
		}

		/// <summary>
		/// プレビューの決定：並べた部屋を送り、結果を出す（見つからない・置けないアイテムがあれば警告付き）.
		/// </summary>
		private void CallbackFuncMysetDecide()
		{
			if (!_roomTouchEventManager.IsTouchItemButtonMyset())
			{
				return;
			}
			StartCoroutine(MysetUpdateApi());
		}

		private IEnumerator MysetUpdateApi()
		{
			RoomMySetUpdateTask updateTask = new RoomMySetUpdateTask();
			updateTask.SetParameter();

			int mysetId = _mysetSeledctId;
			state = StateType.Connect;
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(updateTask, (resultCode) =>
			{
				_roomItemButtonManager.CloseRoomItemButtonAll();
				bool notFound = _mySetController.isNotFoundItem;
				bool notPut = _mySetController.isNotPutItem;
				if (notFound || notPut)
				{
					RoomPopupMysetResult.eMysetWarningType warning = (notFound && notPut) ? RoomPopupMysetResult.eMysetWarningType.RESULT_WARNING_BOTH
						: (notFound ? RoomPopupMysetResult.eMysetWarningType.RESULT_WARNING_NOT_FOUND : RoomPopupMysetResult.eMysetWarningType.RESULT_WARNING_NOT_PUT);
					_roomUIManager.CreateMysetResultLoadWarningPopup(mysetId, (int)warning);
				}
				else
				{
					_roomUIManager.CreateMysetResultLoadPopup(mysetId);
				}
				state = StateType.MysetConfirm;
			}, CallbackConnectError, CallbackError));
		}

		/// <summary>
		/// 受信したら確認を閉じて結果を出す.
		/// </summary>
		private IEnumerator MysetApi(BaseTask task, System.Action<int> openResult)
		{
			int mysetId = _mysetSeledctId;
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, (resultCode) =>
			{
				_roomUIManager.ClosePopup();
				openResult(mysetId);
			}, CallbackConnectError, CallbackError));
		}

		//=========================================================================
		// いいね履歴
		//=========================================================================

		public void OnClickSwitchButtonLikeLog(RoomLikeHistoryTask.eGetInfoType infoType, System.Action callback = null)
		{
			StartCoroutine(LikeLogApi(infoType, false, callback));
		}

		private IEnumerator LikeLogApi(RoomLikeHistoryTask.eGetInfoType infoType, bool getPtFlag, System.Action callback)
		{
			RoomLikeHistoryTask likeHistoryApi = new RoomLikeHistoryTask();
			likeHistoryApi.SetParameter(infoType, true, getPtFlag, callback);

			StateType stateBefore = state;
			state = StateType.Connect;
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(likeHistoryApi, (resultCode) => { state = stateBefore; }, CallbackConnectError, CallbackError));
		}

		//=========================================================================
		// サウンドブース
		//=========================================================================

		/// <summary>
		/// トップを閉じたら詳細を開く.
		/// </summary>
		public void CallbackFuncPopupSoundBoothAutoClose(int index)
		{
			_roomUIManager.OpenPopup(RoomUIManager.ePopupType.SOUND_BOOTH_DETAIL, index);
		}

		public void BuyMusicApiExec(int roomItemId, System.Action<int> callback)
		{
			StartCoroutine(BuyMusicApi(roomItemId, callback));
		}

		private IEnumerator BuyMusicApi(int roomItemId, System.Action<int> callback)
		{
			RoomBuyMusicTask buyMusicTask = new RoomBuyMusicTask();
			buyMusicTask.SetParameter(roomItemId, callback);

			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(buyMusicTask, (resultCode) => { }, CallbackConnectError, CallbackError));
		}

		/// <summary>
		/// 楽曲購入ポップアップ「はい」.
		/// </summary>
		private void CallbackFuncPopupDecideBuyMusic()
		{
			if (!_roomTouchEventManager.IsTouchSoundBoothBuyYes())
			{
				return;
			}
			if (callbackDecideBuyMusic != null)
			{
				callbackDecideBuyMusic();
			}
		}

		/// <summary>
		/// 楽曲ダウンロードポップアップ「OK」.
		/// </summary>
		private void CallbackFuncPopupMusicDownload(int liveId, int musicId)
		{
			CallbackFuncPopupDecideMusicDownload(liveId, musicId, (System.Action callback) => { callback(); });
		}

		/// <summary>
		/// 楽曲と譜面をダウンロードし、終わったら callback に「ダウンロード完了の通知」を渡す.
		/// </summary>
		public void CallbackFuncPopupDecideMusicDownload(int liveId, int musicId, System.Action<System.Action> callback)
		{
			_musicDownloadList.Clear();
			_musicDownloadList.Add(string.Format("l/song_{0:D4}.acb", musicId));
			_musicDownloadList.Add(string.Format("musicscores_m{0:D3}.bdb", liveId));

			System.Action downloadEnd = () =>
			{
				callback(() =>
				{
					if (callbackFinishDL != null)
					{
						callbackFinishDL();
					}
				});
			};
			StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_musicDownloadList, downloadEnd, true, false));
		}

		/// <summary>
		/// 楽曲を頭から再生（BGMは止めて、止めた時に戻す）.
		/// </summary>
		public void PlayMusic(int musicId)
		{
			AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;
			if (audioManager.IsPlayingSong())
			{
				audioManager.StopSong();
			}
			else
			{
				_musicBgmName = audioManager.bgmName;
				audioManager.StopBgm();
			}

			audioManager.AddSongCueSheet(musicId);
			audioManager.PlaySong(0.0f, true);
			// guess: 選んでいるブースは曲の間動く.
			_roomItemManager.PlaySoundBoothAnime();

			CancelInvoke("UpdateMusicTime");
			_isMusicPlay = true;
			InvokeRepeating("UpdateMusicTime", 1f, 1f);
		}

		/// <summary>
		/// 楽曲を止める（playBGM なら元のBGMに戻す）.
		/// </summary>
		public void StopMusic(bool playBGM)
		{
			if (!_isMusicPlay)
			{
				return;
			}
			CancelInvoke("UpdateMusicTime");
			_isMusicPlay = false;
			_roomItemManager.StopSoundBoothAnime();

			AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;
			if (audioManager.IsPlayingSong())
			{
				audioManager.StopSong();
			}
			if (playBGM)
			{
				audioManager.PlayBgmFromName(_musicBgmName, false);
			}
		}

		private void UpdateMusicTime()
		{
			if (callbackUpdateTime != null)
			{
				callbackUpdateTime();
			}
		}

		//================================================================================
		// API.
		//================================================================================

		private void CallbackStartConnect(Cute.NetworkTask.ResultCode resultCode)
		{
			SingletonMonoBehaviour<RoomResourceManager>.instance.Init();
			state = StateType.WaitConnect;
		}

		private void CallbackUpdateConnect(Cute.NetworkTask.ResultCode resultCode)
		{
			_callBackOnSceneEnd();
		}

		public void CallbackConnectError(Cute.NetworkTask.ResultCode resultCode)
		{
		}

		/// <summary>
		/// 部屋の状態がサーバと合わない時のエラーは、部屋を読み直す.
		/// </summary>
		public void CallbackError(int resultCode)
		{
			string okTextId = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0090);
			string messageTextId = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError9997);
			switch (resultCode)
			{
				case 1302:
				case 1303:
				case 1304:
				case 1305:
				case 1306:
				case 1307:
				case 1308:
				case 1309:
				case 1310:
				case 1311:
				case 1312:
				case 1313:
				case 1315:
				case 1317:
				case 1318:
				case 1319:
				case 1320:
				case 1321:
				case 1322:
				case 1327:
				case 1328:
				case 1329:
				case 1330:
				case 1331:
				case 1332:
				case 3204:
					// 空画面から自分の部屋（201）へ戻る.
					SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(messageTextId, okTextId, Popup.eButtonType.OK, null, () =>
					{
						SingletonMonoBehaviour<WorkDataManager>.instance.roomData.blankSceneViewId = (int)StageSceneDefine.eViewId.Room_Mine;
						SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Room_Blank, false);
						// ルームタイプを戻す.
						RoomSingleton<RoomDataManager>.instance.ResetRoomChangeStatus();
					}, true);
					break;
				case 1323:
					SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(messageTextId, okTextId, Popup.eButtonType.OK, null, () =>
					{
						SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Room_Blank, false);
						// ルームタイプを戻す.
						RoomSingleton<RoomDataManager>.instance.ResetRoomChangeStatus();
					}, true);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// ポップアップ 閉じるボタン押下コールバック.
		/// </summary>
		private void CallbackFuncPopupClose()
		{
			switch (state)
			{
				case StateType.SelectItemInfo:
					// サウンドブースの上の購入やダウンロードを閉じた時はブースのまま.
					_roomUIManager.ClosePopup();
					if (_roomUIManager.openPopupCount == 0)
					{
						OpenSelectItemButton();
						state = StateType.SelectItem;
					}
					break;
				case StateType.ShopSelectMove:
				case StateType.TakeSelectMove:
				case StateType.OtherRoomMove:
				case StateType.GivePresentCharaSelect:
					// 持っているアイテムや、渡すキャラ選びはそのまま.
					_roomUIManager.ClosePopup();
					break;
				case StateType.FullDisp:
					_roomUIManager.ClosePopup();
					break;
				case StateType.Shop:
				case StateType.StoreHouse:
				case StateType.GivePresentWareHouse:
				case StateType.MySet:
					// 一覧の上の情報などを閉じた時は一覧のまま.
					_roomUIManager.ClosePopup();
					if (_roomUIManager.openPopupCount == 0)
					{
						_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, true);
						state = StateType.Usually;
					}
					break;
				default:
					_roomUIManager.ClosePopup();
					_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Mine, true);
					state = StateType.Usually;
					break;
			}
		}
	}
}
