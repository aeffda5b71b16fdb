/*
 * Runs the view for visiting another player's room as a state machine: Update dispatches on
 * `state`, and most states run UpdateCommon plus one step method. Startup goes in order: Awake
 * parks the controller in Wait, StartApiExec starts either the random-visit request or the normal
 * start request, the success callbacks set WaitConnect, and FinishLoad builds the managers through
 * Create and sets Starting. Each UI button is bound in CreateCallback. Its handler checks a touch
 * flag, sets a state and opens a popup. The popup-close and back-button handlers read that state,
 * and stateOld for full display, to decide where control returns. Leaving goes through ChangeView,
 * with TempData and RoomDataManager carrying the next room number, random-visit flag and
 * room-change status into the next view.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	using static Cute.Toolbox;
	public class RoomOtherController : RoomControllerBaseSingleton
	{
		//================================================================================
		// 定数
		//================================================================================

		private RoomItemButton.eButtonType[] ITEM_BUTTON_MAIN = new RoomItemButton.eButtonType[1];

		//================================================================================
		// プロパティ
		//================================================================================

		private bool _likeLogGetFlag = false;

		//=========================================================================
		// Public.
		//=========================================================================

		public static RoomOtherController instance
		{
			// Explicit cast of the shared base singleton; a non-null instance of another
			// controller type throws InvalidCastException here, and a null instance comes back as
			// null.
			get { return (RoomOtherController)RoomControllerBaseSingleton.instance; }
		}

		//=========================================================================
		// セットアップ
		//=========================================================================

		void Awake()
		{
			// 初期化.
			state = StateType.Wait;
			// Wait has no case in Update, so nothing runs per frame until FinishLoad moves the
			// state on.
			CreateManager();

			// ROOM情報：エクストラ情報破棄.
			if (RoomSingleton<RoomDataManager>.instance.roomChangeStatus == RoomDataManager.eRoomChangeStatus.NotChange)
			{
				// ルーム変更時はRoom00でリセットしているので、遷移時にリセットする.
				SingletonMonoBehaviour<TempData>.instance.roomTemp.nextEnterRoomNo = 0;
			}
		}

		//=========================================================================
		// 更新.
		//=========================================================================

		void Update()
		{
			// States without a case here (Wait, Init, Connect, WaitConnect, End and so on) skip
			// all per-frame work, including touch and character updates, so network waits freeze
			// the room.
			switch (state)
			{
				// Starting runs for one frame only, because Starting() switches to Usually
				// straight away.
				case StateType.Starting:
					UpdateCommon();
					Starting();
					break;
				// Popup-related states share the Usually step, so the room touch check still runs
				// while they are set. A tap that selects an item can move the state to SelectItem
				// from any of them.
				case StateType.LikeLog:
				case StateType.Like:
				case StateType.MyRoom:
				case StateType.Friend:
				case StateType.VisitRandom:
				case StateType.Usually:
				case StateType.RoomChange:
					UpdateCommon();
					Usually();
					break;
				case StateType.SelectItem:
					UpdateCommon();
					SelectItem();
					break;
				// While the item info popup is up, only the common update runs and room touches
				// are not checked.
				case StateType.SelectItemInfo:
					UpdateCommon();
					break;
				// Full-display mode hands per-frame checks to CheckFullDisp.
				case StateType.FullDisp:
					UpdateCommon();
					CheckFullDisp();
					break;
			}
		}

		//=========================================================================
		// 継承.
		//=========================================================================

		protected override StageSceneDefine.eViewId GetViewId()
		{
			return StageSceneDefine.eViewId.Room_Other;
		}

		/// <summary>
		/// The random-visit flag in TempData picks the request. Both success callbacks clear it, so
		/// it only affects one start.
		/// </summary>
		public override void StartApiExec()
		{
			// 通信.
			if (SingletonMonoBehaviour<TempData>.instance.roomTemp.isRandomVisit)
			{
				StartCoroutine(VisitRandomApi());
			}
			else
			{
				StartCoroutine(StartApi());
			}
		}

		private IEnumerator StartApi()
		{
			// Any status other than NotChange, for example Change set by the room-change decide
			// popup, counts as a room change for the start request.
			bool isRoomChange = (RoomSingleton<RoomDataManager>.instance.roomChangeStatus != RoomDataManager.eRoomChangeStatus.NotChange);
			RoomOtherTask startApi = new RoomOtherTask();
			startApi.SetParameter(isRoomChange);

			// Setting Connect before the request stops all Update work until a callback changes
			// the state again.
			state = StateType.Connect;
			yield return StartCoroutine(NetworkManager.Connect(startApi, CallbackStartConnect, CallbackConnectError, CallbackError));
		}
		/// <summary>
		/// Unlike the other request coroutines this one leaves the state alone. CallbackFuncLike
		/// sets Like right after starting it, and the success callback keeps that state.
		/// </summary>
		private IEnumerator LikeApi()
		{
			RoomLikeTask likeApi = new RoomLikeTask();
			likeApi.SetParameter();

			yield return StartCoroutine(NetworkManager.Connect(likeApi, CallbackLikeConnect, CallbackConnectError, CallbackError));
		}
		/// <summary>
		/// The second task parameter is always false here. getPtFlag and callback are passed
		/// through unchanged, and success only moves the state to LikeLog.
		/// </summary>
		private IEnumerator LikeLogApi(RoomLikeHistoryTask.eGetInfoType infoType, bool getPtFlag, System.Action callback)
		{
			RoomLikeHistoryTask likeHistoryApi = new RoomLikeHistoryTask();
			likeHistoryApi.SetParameter(infoType, false, getPtFlag, callback);

			state = StateType.Connect;
			yield return StartCoroutine(NetworkManager.Connect(likeHistoryApi, (resultCode) => { CallbackLikeLogConnect(resultCode); }, CallbackConnectError, CallbackError));
		}
		/// <summary>
		/// Success is handled by CallbackVisitRandomConnect, which picks the room owner from the
		/// first liked-user entry.
		/// </summary>
		private IEnumerator VisitRandomApi()
		{
			RoomVisitRandomTask visitRandomApi = new RoomVisitRandomTask();
			visitRandomApi.SetParameter();

			state = StateType.Connect;
			yield return StartCoroutine(NetworkManager.Connect(visitRandomApi, CallbackVisitRandomConnect, CallbackConnectError, CallbackError));
		}

		protected override void CreateManager()
		{
			base.CreateManager();
			// 登録不要.
		}

		/// <summary>
		/// Managers are created before the callbacks are registered and before the talk event is
		/// enabled, so the callbacks and talk check find initialised managers.
		/// </summary>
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

			// The scaling component is looked up again on every Create from the resource manager's
			// scaling object.
			_roomScaling = SingletonMonoBehaviour<RoomResourceManager>.instance.scalingGameObj.GetComponent<RoomScaling>();

			CreateCallback();

			// 強制ビューリフレッシュ（InvokeRepeatingで初期化されない為）.
			_roomUIManager.gameObject.SetActive(false);
			_roomUIManager.gameObject.SetActive(true);

			// トークイベントの起動チェック.
			_roomCharacterManager.SetTalkEventEnabel(true);
		}

		/// <summary>
		/// The string form of EventDelegate binds to a method by its name, so renaming any target
		/// method named below breaks that button's binding.
		/// </summary>
		protected override void CreateCallback()
		{
			base.CreateCallback();

			// RoomUIコールバック登録.
			EventDelegate func = new EventDelegate(this, "CallbackFuncLike");
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.LIKE, func);
			EventDelegate func2 = new EventDelegate(this, "CallbackFuncMyRoom");
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.MY_ROOM, func2);
			// Coroutine handlers are wrapped in anonymous delegates because the button callback
			// can only invoke a method, not start an IEnumerator itself.
			EventDelegate func3 = new EventDelegate(delegate ()
			{
				StartCoroutine(CallbackFuncLikeLog());
			});
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.LIKE_LOG, func3);

			// RoomUIポップアップ登録.
			List<EventDelegate> popupFuncer2 = new List<EventDelegate>();
			EventDelegate popupFunc2 = new EventDelegate(this, "CallbackFuncPopupLikeLogClose");
			popupFuncer2.Add(popupFunc2);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.LIKE_LOG, popupFuncer2);
			EventDelegate func4 = new EventDelegate(delegate ()
			{
				StartCoroutine(CallbackFuncVisitFriend());
			});
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.VISIT_FRIEND, func4);
			EventDelegate func5 = new EventDelegate(delegate ()
			{
				StartCoroutine(CallbackFuncVisitRandom());
			});
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.VISIT_RANDOM, func5);
			EventDelegate func6 = new EventDelegate(delegate ()
			{
				StartCoroutine(CallBackFuncSideBar());
			});
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.SIDE_BAR_TAB, func6);
			EventDelegate func7 = new EventDelegate(delegate ()
			{
				StartCoroutine(CallBackFuncRoomRename());
			});
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.ROOM_RENAME, func7);
			EventDelegate func8 = new EventDelegate(delegate ()
			{
				StartCoroutine(CallbackFuncRoomChange());
			});
			_roomUIManager.SetCallbackFuncForButton(RoomUIManager.eButtonType.ROOM_CHANGE, func8);

			// RoomUIポップアップ登録.
			List<EventDelegate> popupFuncer = new List<EventDelegate>();
			EventDelegate popupFunc = new EventDelegate(this, "CallbackFuncPopupLikeClose");
			popupFuncer.Add(popupFunc);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.LIKE_REWARD, popupFuncer);
			List<EventDelegate> popupFuncer3 = new List<EventDelegate>();
			EventDelegate popupFunc3 = new EventDelegate(this, "CallbackFuncPopupClose");
			popupFuncer3.Add(popupFunc3);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.INFO_SHOP, popupFuncer3);
			List<EventDelegate> popupFuncer4 = new List<EventDelegate>();
			EventDelegate popupFunc4 = new EventDelegate(this, "CallbackFuncPopupClose");
			popupFuncer4.Add(popupFunc4);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.LIKED_REWARD, popupFuncer4);
			List<EventDelegate> popupFuncer5 = new List<EventDelegate>();
			EventDelegate popupFunc5 = new EventDelegate(this, "CallbackFuncPopupClose");
			popupFuncer5.Add(popupFunc5);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.VISIT_FRIEND, popupFuncer5);
			List<EventDelegate> popupFuncer6 = new List<EventDelegate>();
			// The VISIT_RANDOM popup gets two delegates in the order close, then decide.
			EventDelegate popupFunc6 = new EventDelegate(this, "CallbackFuncPopupClose");
			popupFuncer6.Add(popupFunc6);
			EventDelegate popupFunc7 = new EventDelegate(this, "CallbackFuncPopupDecideVisitRandom");
			popupFuncer6.Add(popupFunc7);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.VISIT_RANDOM, popupFuncer6);
			// ROOM_CHANGE also gets close first, then decide. ROOM_CHANGE_IMPOSSIBLE below only
			// gets close.
			List<EventDelegate> popupFuncer7 = new List<EventDelegate>();
			EventDelegate popupFunc9 = new EventDelegate(this, "CallbackFuncPopupClose");
			EventDelegate popupFunc10 = new EventDelegate(this, "CallbackFuncPopupRoomChangeDecide");
			popupFuncer7.Add(popupFunc9);
			popupFuncer7.Add(popupFunc10);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.ROOM_CHANGE, popupFuncer7);
			List<EventDelegate> popupFuncer10 = new List<EventDelegate>();
			EventDelegate popupFunc13 = new EventDelegate(this, "CallbackFuncPopupClose");
			popupFuncer10.Add(popupFunc13);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.ROOM_CHANGE_IMPOSSIBLE, popupFuncer10);
			List<EventDelegate> popupFuncer11 = new List<EventDelegate>();
			EventDelegate popupFunc15 = new EventDelegate(this, "CallbackFuncPopupClose");
			popupFuncer11.Add(popupFunc15);
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.LIKE_SEPARATE, popupFuncer11);
			// Both separate-like popup types share the same single-close list instance.
			_roomUIManager.SetCallbackFuncForPopupButton(RoomUIManager.ePopupType.LIKE_SEPARATE_OTHER, popupFuncer11);
		}

		/// <summary>
		/// Returns true only when an item was hit and neither TouchCheckItemFloor nor
		/// TouchCheckItemWall handled it. A character touch, an empty touch, a handled item touch
		/// or no release all return false.
		/// </summary>
		private bool TouchCheck()
		{
			if (_touchManager.IsUp() == false)
			{
				return false;
			}

			// キャラタッチ.
			if (RoomSingleton<RoomTouchManager>.instance.touchGameObject != null)
			{
				// A character hit takes priority over items. If touchGameObject is set but
				// roomCharaIndex is -1, the item checks below still run.
				if (TouchCheckChara() == true)
				{
					_roomTouchEventManager.TouchExec();
					return false;
				}
			}

			// Both numbers still at RoomDefine.PARAM_NONE_NO means neither a floor item nor a wall item was hit,
			// so any highlighted item is deselected and the index goes back to -1 before
			// returning.
			if ((_roomTouchManager.touchFloorNo == RoomDefine.PARAM_NONE_NO) && (_roomTouchManager.touchWallNo == RoomDefine.PARAM_NONE_NO))
			{
				// Checked before GetRoomItem because -1 means nothing is selected and cannot be
				// used as an index.
				if (_selectItemIndex != -1)
				{
					_roomItemManager.GetRoomItem(_selectItemIndex).SelectOff();
				}

				// 定義以外のアイテムをタッチした.
				_selectItemIndex = -1;

				return false;
			}

			// アイテム.
			if (_roomTouchManager.touchFloorNo != RoomDefine.PARAM_NONE_NO)
			{
				// A floor hit is checked first; the wall branch is only reached when no floor
				// number is set.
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

			// The fall-through path reads _selectItemIndex directly, so it must already point at a
			// valid item when the floor or wall check returns false.
			_roomTouchEventManager.TouchExec();

			AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;
			audioManager.PlaySeFromId(SoundDefine.eSeId.Decide_1);

			// アイテム情報ボタン表示.
			RoomWorkTempItemSetData itemData = _roomItemManager.GetRoomItem(_selectItemIndex).workItemData;
			// Loads the single-entry button list and the selected item's id and level, then opens
			// the item buttons and hides the room buttons while the item stays selected.
			_roomItemButtonManager.SetButtonDataList(ITEM_BUTTON_MAIN);
			_roomItemButtonManager.SetRoomItemInfo(itemData._itemID, itemData._level);
			_roomItemButtonManager.OpenRoomItemButton();
			_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Other, false);
			_roomItemManager.GetRoomItem(_selectItemIndex).SelectOn();

			_roomItemManager.GetRoomItem(_selectItemIndex).TouchExec();

			return true;
		}

		/// <summary>
		/// Index -1 means no character was touched.
		/// </summary>
		private bool TouchCheckChara()
		{
			if (_roomTouchManager.roomCharaIndex != -1)
			{
				// キャラアニメ.
				RoomSingleton<RoomCharacterManager>.instance.TouchExec(_roomTouchManager.roomCharaIndex);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The flag is cleared right after the reward popup data is set, so each mission clear
		/// produces one popup.
		/// </summary>
		private void CheckMissionReward()
		{
			// ミッション達成している場合、報酬ポップアップ起動.
			if (SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear == true)
			{
				SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData();
				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
			}
		}

		//================================================================================
		// 独自
		//================================================================================
		protected override void UpdateCommon()
		{
			// タッチの更新.
			_roomTouchManager.Update();

			// ビューモード中は更新しない
			if (controlMode == RoomDefine.eControlMode.View)
			{
				// In View control mode the character manager update is replaced by the view-mode
				// update, but touch and touch-event updates still run.
				UpdateCommonViewMode();
			}
			else
			{
				_roomCharacterManager.Update();
			}
			_roomTouchEventManager.Update();
		}

		//=========================================================================
		// 開始
		//=========================================================================
		private void Starting()
		{
			// The state is changed first, so a second Starting call cannot happen even if
			// character start-up takes time.
			state = StateType.Usually;

			_roomCharacterManager.Starting();
		}

		//=========================================================================
		// 継続処理.
		//=========================================================================
		private void Usually()
		{
			// タッチ.
			if (TouchCheck() == true)
			{
				// An item hit moves to SelectItem; any other result keeps the current state, which
				// may also be a popup state.
				state = StateType.SelectItem;
			}
		}

		//=========================================================================
		// アイテム選択中.
		//=========================================================================
		private void SelectItem()
		{
			// Only a touch release is handled while an item is selected.
			if (_touchManager.IsUp() == false)
			{
				return;
			}

			// ドラッグ判定
			if (_touchManager.IsPrevDrag() == true)
			{
				// A release that ends a drag is ignored, so panning the room does not drop the
				// selection.
				return;
			}

			// タッチ.
			if (TouchCheck() == true)
			{
				// Tapping another item keeps SelectItem. Any other release closes every item
				// button and shows the room buttons again.
				state = StateType.SelectItem;
			}
			else
			{
				state = StateType.Usually;
				_roomItemButtonManager.CloseRoomItemButtonAll();
				_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Other, true);
			}
		}

		//================================================================================
		// API.
		//================================================================================

		// スタート処理.
		private void CallbackStartConnect(Cute.NetworkTask.ResultCode resultCode)
		{
			// resultCode is not inspected. Reaching this callback counts as success, and resources
			// are initialised before WaitConnect is set.
			SingletonMonoBehaviour<RoomResourceManager>.instance.Init();
			state = StateType.WaitConnect;

			// ビジット状態を解除.
			SingletonMonoBehaviour<TempData>.instance.roomTemp.isRandomVisit = false;
		}

		// いいね.
		private void CallbackLikeConnect(Cute.NetworkTask.ResultCode resultCode)
		{
			// ローカルのいいね数を加算.
			SingletonMonoBehaviour<WorkDataManager>.instance.roomData.IncrementOtherRoomLikedCount(RoomSingleton<RoomDataManager>.instance.roomId);
			// The like count is raised locally for the current roomId and the profile plate is
			// redrawn, with no re-fetch. The state stays Like.
			_roomUIManager.otherProfilePlate.SetLikedCount();
		}

		/// <summary>
		/// ルームいいね履歴	取得処理
		/// </summary>
		private void CallbackLikeLogConnect(Cute.NetworkTask.ResultCode resultCode)
		{
			// Returns from Connect to LikeLog so the popup handlers and back button treat the
			// like-log popup as open.
			state = StateType.LikeLog;
		}

		/// <summary>
		/// 訪問かんたん：訪問
		/// </summary>
		private void CallbackVisitRandomConnect(Cute.NetworkTask.ResultCode resultCode)
		{
			// いいねリストの先頭を訪問先に決定.
			List<WorkRoomLikedUserInfo> likedUserInfoList = SingletonMonoBehaviour<WorkDataManager>.instance.roomData.likedUserInfoList;
			// Requires likedUserInfoList to hold at least one entry, because the first entry is
			// read unchecked and an empty list makes this index throw.
			WorkRoomLikedUserInfo workLikeUserInfo = likedUserInfoList[0];
			// Each field of the chosen user is narrowed to int before it is stored as the visit
			// target in TempData.
			SingletonMonoBehaviour<TempData>.instance.roomTemp.SetOtherData(
				(int)workLikeUserInfo.viewer_id,
				workLikeUserInfo.name,
				(int)workLikeUserInfo.leader_card_id,
				(int)workLikeUserInfo.producer_rank,
				(int)workLikeUserInfo.card_star_rank,
				(int)workLikeUserInfo.card_level,
				(int)workLikeUserInfo.emblem_id,
				(int)workLikeUserInfo.emblem_rank);

			SingletonMonoBehaviour<RoomResourceManager>.instance.Init();
			state = StateType.WaitConnect;

			// ビジット状態を解除.
			SingletonMonoBehaviour<TempData>.instance.roomTemp.isRandomVisit = false;
		}

		/// <summary>
		/// Connection errors get no handling in this view.
		/// </summary>
		public void CallbackConnectError(NetworkTask.ResultCode resultCode)
		{
		}

		/// <summary>
		/// Every listed code shows the same message and button text; any code not listed does
		/// nothing here.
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
					okTextId = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0090);
					SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(messageTextId, okTextId, Popup.eButtonType.OK, null, () =>
					{
						// Room_Other is stored as blankSceneViewId before changing to Room_Blank,
						// so the value is in place when the blank view starts.
						SingletonMonoBehaviour<WorkDataManager>.instance.roomData.blankSceneViewId = (int)StageSceneDefine.eViewId.Room_Other;
						SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Room_Blank, false);
						// ルームタイプを戻す.
						RoomSingleton<RoomDataManager>.instance.ResetRoomChangeStatus();
					}, true);
					break;
				// This code goes to Room_Blank too but does not set blankSceneViewId, so whatever
				// value was stored before is used.
				case 1323:
					okTextId = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0090);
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
		/// アイテム情報ボタン押下コールバック
		/// </summary>
		private void CallbackFuncInfo()
		{
			// タッチフラグ.
			if (_roomTouchEventManager.IsTouchItemButtonInfo() == false)
			{
				return;
			}

			// Opens the info popup for the selected item and closes its buttons. SelectItemInfo
			// then keeps room touches off until the popup is closed.
			_roomUIManager.OpenPopup(RoomUIManager.ePopupType.INFO_ROOM_ITEM_BUTTON, _roomItemManager.GetRoomItem(_selectItemIndex).itemID, _roomItemManager.GetRoomItem(_selectItemIndex).level);
			_roomItemButtonManager.CloseRoomItemButton();
			state = StateType.SelectItemInfo;
		}

		/// <summary>
		/// いいねボタン押下コールバック
		/// </summary>
		private void CallbackFuncLike()
		{
			// タッチフラグ.
			if (_roomTouchEventManager.IsTouchLike() == false)
			{
				return;
			}

			// The request is started before Like is set. LikeApi never sets Connect, so the room
			// keeps updating during the request.
			StartCoroutine(LikeApi());
			state = StateType.Like;
		}

		/// <summary>
		/// マイルームボタン押下コールバック
		/// </summary>
		private void CallbackFuncMyRoom()
		{
			// タッチフラグ.
			if (_roomTouchEventManager.IsTouchMyRoom() == false)
			{
				return;
			}

			// Switches to the player's own room, clears the room-change status and clears the
			// random-visit flag so the next start uses the normal request.
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Room_Mine, false);

			// ルームチェンジ無.
			RoomSingleton<RoomDataManager>.instance.ResetRoomChangeStatus();

			// ビジット状態を解除.
			SingletonMonoBehaviour<TempData>.instance.roomTemp.isRandomVisit = false;

			// The state is set after ChangeView so later back presses in this view are handled as
			// a popup state.
			state = StateType.MyRoom;
		}

		/// <summary>
		/// いいね履歴ボタン押下コールバック
		/// </summary>
		private IEnumerator CallbackFuncLikeLog()
		{
			// タッチフラグ.
			if (_roomTouchEventManager.IsTouchLikeLog() == false)
			{
				yield break;
			}

			// LikeLog is set before waiting for the tutorial, so popup handlers already see the
			// like-log state while it is shown.
			state = StateType.LikeLog;

			// ローカライズ表示 テキストタッチで非表示 表示条件に該当しなかった場合は０(Tutorial00118).
			yield return StartCoroutine(_roomUIManager.StartTutorial(TutorialDefine.eTutorialHelp.RoomLikeHistory));

			// Only the first press fetches the history. The request sets Connect, and its callback
			// sets LikeLog. Later presses open the popup only when no other popup is open. The
			// flag is never cleared in this class, so the fetch happens once per controller
			// instance.
			if (_likeLogGetFlag == false)
			{
				// 取得してなかったら受信.
				// 「誰に」ではなく、「誰から」いいねされたか.
				StartCoroutine(LikeLogApi(RoomLikeHistoryTask.eGetInfoType.LIKED, true, null));

				// このサーバを受け取ったらボタンをアクティブ.
				_roomUIManager.SetEnableRoomButton(RoomUIManager.eButtonType.LIKE_LOG, false);
				// The flag is set at once, before the request finishes, so repeated presses do not
				// start a second fetch.
				_likeLogGetFlag = true;
			}
			else
			{
				// With one or more popups already open, a later press only keeps the LikeLog state
				// and turns multi-touch off.
				if (_roomUIManager.openPopupCount == 0)
				{
					_roomUIManager.OpenPopup(RoomUIManager.ePopupType.LIKE_LOG);
				}
			}
			// マルチタッチ非対応（遷移ポップアップ）.
			_touchManager.SetMultiTouchOff();
		}

		/// <summary>
		/// 訪問するボタン押下コールバック
		/// </summary>
		private IEnumerator CallbackFuncVisitFriend()
		{
			// タッチフラグ.
			if (_roomTouchEventManager.IsTouchVisitFriend() == false)
			{
				yield break;
			}

			// Friend marks the friend-visit popup as open, so its close and the back button return
			// to Usually.
			state = StateType.Friend;
			_roomUIManager.OpenPopup(RoomUIManager.ePopupType.VISIT_FRIEND);
			// マルチタッチ非対応（次画面への遷移）.
			_touchManager.SetMultiTouchOff();
		}

		/// <summary>
		/// 訪問かんたんボタン押下コールバック
		/// </summary>
		private IEnumerator CallbackFuncVisitRandom()
		{
			// タッチフラグ.
			if (_roomTouchEventManager.IsTouchVisitRandom() == false)
			{
				yield break;
			}

			// VisitRandom marks the popup whose second delegate,
			// CallbackFuncPopupDecideVisitRandom, starts the visit.
			state = StateType.VisitRandom;
			_roomUIManager.OpenPopup(RoomUIManager.ePopupType.VISIT_RANDOM);
			// マルチタッチ非対応（次画面への遷移）.
			_touchManager.SetMultiTouchOff();
		}

		/// <summary>
		/// ルームチェンジボタン押下コールバック
		/// </summary>
		private IEnumerator CallbackFuncRoomChange()
		{
			// タッチフラグ.
			if (_roomTouchEventManager.IsTouchRoomChange() == false)
			{
				yield break;
			}

			// Room change needs more than one room. With roomNumMax 1 the impossible popup opens
			// and the state is left unchanged, so closing it goes through the default close
			// branch.
			if (1 < RoomSingleton<RoomDataManager>.instance.roomNumMax)
			{
				state = StateType.RoomChange;
				_roomUIManager.OpenPopup(RoomUIManager.ePopupType.ROOM_CHANGE);
			}
			else
			{
				_roomUIManager.OpenPopup(RoomUIManager.ePopupType.ROOM_CHANGE_IMPOSSIBLE);
			}
			// マルチタッチ非対応（遷移ポップアップ）.
			_touchManager.SetMultiTouchOff();
		}

		/// <summary>
		/// サイドバーボタン押下コールバック
		/// </summary>
		private IEnumerator CallBackFuncSideBar()
		{
			// タッチフラグ.
			if (_roomTouchEventManager.IsTouchGivePresent() == false)
			{
				yield break;
			}

			// Slides the side bar with no state change.
			_roomUIManager.SideBarSlide();
		}

		/// <summary>
		/// ルーム名変更ボタン押下コールバック
		/// </summary>
		private IEnumerator CallBackFuncRoomRename()
		{
			// タッチフラグ.
			if (_roomTouchEventManager.IsTouchGivePresent() == false)
			{
				yield break;
			}

			// Opens the rename popup with no state change.
			_roomUIManager.CreateRenamePopup();
		}

		//=========================================================================
		// ボタンなどの操作
		//=========================================================================

		// 切替ボタン.
		public void OnClickSwitchButtonLikeLog(RoomLikeHistoryTask.eGetInfoType infoType, System.Action callback = null)
		{
			// Used by the like-log popup's switch control. It passes false for getPtFlag, and like
			// the first fetch it goes through Connect back to LikeLog.
			StartCoroutine(LikeLogApi(infoType, false, callback));
		}

		//////////////////////////////////////////
		// 遷移系.
		//////////////////////////////////////////

		/// <summary>
		/// ルームいいね履歴ポップアップ 閉じるボタン押下コールバック.
		/// </summary>
		private void CallbackFuncPopupLikeLogClose()
		{
			// Closes the popup and restores the state first, then updates the footer badge.
			CallbackFuncPopupClose();

			// いいね報酬解除したタイミングで更新しているので、とじるを押したら自動で消える.
			WorkRoomData roomData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
			// The shop update flag is switched off only around the footer check and switched back
			// on right after, so the check runs without it.
			roomData.shopNewTimeUpdateEnable = false;
			SingletonMonoBehaviour<SceneManager>.instance.CheckFooterNewIcon(Footer.eButtonType.Room);
			roomData.shopNewTimeUpdateEnable = true;
		}

		/// <summary>
		/// いいね報酬ポップアップ 閉じるボタン押下コールバック.
		/// </summary>
		private void CallbackFuncPopupLikeClose()
		{
			// Closing the like reward is where a pending mission reward gets its popup.
			CallbackFuncPopupClose();

			// ミッション達成している場合、報酬ポップアップ起動.
			CheckMissionReward();
		}

		/// <summary>
		/// 訪問かんたん ポップアップ 決定ボタン押下コールバック.
		/// </summary>
		public void CallbackFuncPopupDecideVisitRandom()
		{
			// タブのチラつきを防ぐためTempDataにわたして、Blank中に処理を行うようにする.
			SingletonMonoBehaviour<TempData>.instance.roomTemp.isRandomVisit = true;
			// The random-visit flag and blankSceneViewId are both set before changing to
			// Room_Blank, so StartApiExec on the next Room_Other load takes the random-visit path.
			SingletonMonoBehaviour<WorkDataManager>.instance.roomData.blankSceneViewId = (int)StageSceneDefine.eViewId.Room_Other;
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Room_Blank, false);

			// ルームタイプを戻す.
			RoomSingleton<RoomDataManager>.instance.ResetRoomChangeStatus();
		}

		/// <summary>
		/// ルームチェンジポップアップ 決定ボタン押下コールバック.
		/// </summary>
		public void CallbackFuncPopupRoomChangeDecide()
		{
			// Setting Change below makes the next load's Awake keep nextEnterRoomNo, since Awake
			// only resets it under NotChange, and makes StartApi send isRoomChange true.
			RoomDataManager roomData = RoomSingleton<RoomDataManager>.instance;

			//  次のルームID.
			SingletonMonoBehaviour<TempData>.instance.roomTemp.nextEnterRoomNo = GetNextRoomId();

			// 訪問先以外（自部屋、友達）.
			SingletonMonoBehaviour<TempData>.instance.roomTemp.isRandomVisit = false;

			roomData.roomChangeStatus = RoomDataManager.eRoomChangeStatus.Change;

			SingletonMonoBehaviour<WorkDataManager>.instance.roomData.blankSceneViewId = (int)StageSceneDefine.eViewId.Room_Other;
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Room_Blank, false);
		}

		/// <summary>
		/// ポップアップ 閉じるボタン押下コールバック.
		/// </summary>
		private void CallbackFuncPopupClose()
		{
			// Which popup is closed and where control returns depend on the current state, so
			// state must be set when a popup opens.
			switch (state)
			{
				case StateType.LikeLog:
				case StateType.Like:
				case StateType.Friend:
				case StateType.VisitRandom:
				case StateType.RoomChange:
					_roomUIManager.ClosePopup();

					// A room change started from full display goes back to FullDisp without
					// showing the room buttons. Every other popup state returns to Usually with
					// the buttons shown.
					if ((state == StateType.RoomChange) &&
						(stateOld == StateType.FullDisp))
					{
						// フルスクリーン再開.
						state = StateType.FullDisp;
					}
					else
					{
						_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Other, true);
						state = StateType.Usually;
					}
					// マルチタッチ対応（ポップアップクローズ）.
					_touchManager.SetMultiTouchOn();
					break;
				case StateType.SelectItemInfo:
					// Going back from the info popup reopens the selected item's buttons and
					// returns to SelectItem.
					_roomItemButtonManager.SetButtonDataList(ITEM_BUTTON_MAIN);
					_roomItemButtonManager.SetRoomItemInfo(_roomItemManager.GetRoomItem(_selectItemIndex).workItemData._itemID, _roomItemManager.GetRoomItem(_selectItemIndex).workItemData._level);
					_roomItemButtonManager.OpenRoomItemButton();
					state = StateType.SelectItem;
					_roomUIManager.ClosePopup();
					break;
				// Reopens the item buttons without reloading item data and keeps the SelectItem
				// state.
				case StateType.SelectItem:
					_roomItemButtonManager.SetButtonDataList(ITEM_BUTTON_MAIN);
					_roomItemButtonManager.OpenRoomItemButton();
					_roomUIManager.ClosePopup();
					break;
				default:
					// Room buttons stay hidden when closing a popup in full display.
					if (state != StateType.FullDisp)
					{
						_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Other, true);
					}
					_roomUIManager.ClosePopup();
					break;
			}
		}

		/// <summary>
		/// No system popup is opened by this view.
		/// </summary>
		public override void OpenPopupSystem()
		{
		}

		public override void PrepareEndView()
		{
			// _callBackOnSceneEnd is invoked with no null check, so it must be assigned before the
			// view ends.
			_callBackOnSceneEnd();
		}

		public override void FinishLoad()
		{
			// Create must run before Starting is set, because the next Update in Starting already
			// calls UpdateCommon on the created managers.
			Create();
			state = StateType.Starting;
		}

		/// <summary>
		/// No extra start processing is done for this view.
		/// </summary>
		public override void StartViewProcess()
		{

		}

		/// <summary>
		/// The back press is ignored unless the touch-event manager allows it. Loading states and
		/// End also ignore it.
		/// </summary>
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
				case StateType.WaitConnect:
				case StateType.Starting:
					return;
				case StateType.Usually:
					// In Usually, one back press closes one open popup. Only with no popup open
					// does it fall through to leave for Home.
					if (_roomUIManager.ClosePopup() == true)
					{
						return;
					}
					break;
				case StateType.LikeLog:
				case StateType.Like:
				case StateType.Friend:
				case StateType.VisitRandom:
				case StateType.RoomChange:
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
						_roomUIManager.ClosePopup();

						// Mirrors the room-change branch of CallbackFuncPopupClose: return to
						// FullDisp if the change began there, otherwise show the buttons and
						// return to Usually.
						if (state == StateType.RoomChange)
						{
							if (stateOld == StateType.FullDisp)
							{
								state = StateType.FullDisp;
							}
							else
							{
								_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Other, true);
								state = StateType.Usually;
							}
						}
						else
						{
							state = StateType.Usually;
						}
						// マルチタッチ対応（ポップアップクローズ）.
						_touchManager.SetMultiTouchOn();
						return;
					}
				// If a popup was closed, the item buttons are reopened and ClosePopup is called
				// again, and the selection is kept.
				case StateType.SelectItem:
					if (_roomUIManager.ClosePopup() == true)
					{
						// フキダシ再起動.
						_roomItemButtonManager.OpenRoomItemButton();
						_roomUIManager.ClosePopup(); // set内ではclose()を呼び出さない仕様
						return;
					}

					// Otherwise the selection is cleared, with the same -1 guard as in TouchCheck,
					// and the room returns to Usually.
					if (_selectItemIndex != -1)
					{
						_roomItemManager.GetRoomItem(_selectItemIndex).SelectOff();
					}

					_selectItemIndex = -1;
					state = StateType.Usually;
					_roomItemButtonManager.CloseRoomItemButton();
					_roomUIManager.SetActiveRoomButton(StageSceneDefine.eViewId.Room_Other, true);
					return;
				// Restores the item buttons for the still-selected item and returns to SelectItem.
				case StateType.SelectItemInfo:
					_roomItemButtonManager.SetRoomItemInfo(_roomItemManager.GetRoomItem(_selectItemIndex).workItemData._itemID, _roomItemManager.GetRoomItem(_selectItemIndex).workItemData._level);
					_roomItemButtonManager.OpenRoomItemButton();
					state = StateType.SelectItem;

					SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);
					_roomUIManager.ClosePopup();
					return;
				case StateType.FullDisp:
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Cancel);

						// With no popup open, back ends full display; otherwise it only closes the
						// top popup.
						if (_roomUIManager.openPopupCount == 0)
						{
							// フルスクリーン中で何も開いてなかったら解除.
							CancellFullDisp();
						}
						else
						{
							_roomUIManager.ClosePopup();
						}
					}
					return;
				case StateType.End:
					return;
			}

			// Reached from Usually with no popup open, and from any state not listed in the
			// switch; it goes Home and clears the room-change status.
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Home, false);

			// ルームタイプを戻す.
			RoomSingleton<RoomDataManager>.instance.ResetRoomChangeStatus();
		}
	}
}
