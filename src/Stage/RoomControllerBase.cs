using System.Collections;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// ルームコントローラの基底（自室・他人の部屋・チュートリアルで共通の処理）
	/// </summary>
	public abstract class RoomControllerBase<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
	{
		//================================================================================
		// 定義
		//================================================================================

		/// <summary>
		/// コントローラの状態
		/// </summary>
		public enum StateType
		{
			Wait,					//!< 生成直後.
			Init,					//!< 初期化.
			Connect,				//!< 通信開始.
			WaitConnect,			//!< 通信完了、読み込み待ち.
			Starting,				//!< 開始.
			Usually,				//!< 通常.
			SelectItem,				//!< アイテム選択中.
			SelectItemInfo,			//!< アイテム情報表示中.
			SelectItemMove,			//!< 設置済みアイテムの移動中.
			TakeSelectMove,			//!< アイテムを持ち上げている.
			TakeMoveItem,			//!< 持ち上げたアイテムをドラッグ中.
			OtherRoomMove,			//!< 他の部屋のアイテムを持ち上げている.
			OtherRoomTakeMove,		//!< 他の部屋のアイテムをドラッグ中.
			ShopSelectMove,			//!< ショップのアイテムを持ち上げている.
			Shop,					//!< ショップ表示中.
			StoreHouse,				//!< 倉庫表示中.
			GivePresentWareHouse,	//!< プレゼント倉庫表示中.
			GivePresentCharaSelect,	//!< プレゼントを渡すキャラ選択中.
			MySet,					//!< マイセット一覧表示中.
			MysetConfirm,			//!< マイセット確認中.
			MysetPreview,			//!< マイセットのプレビュー中.
			FullDisp,				//!< UI非表示.
			LikeLog,				//!< いいね履歴.
			Like,					//!< いいね.
			MyRoom,					//!< 自室へ戻る.
			Friend,					//!< 友達の部屋へ.
			VisitRandom,			//!< 訪問かんたん.
			RoomChange,				//!< ルームチェンジ.
			OtherProfile,			//!< 他人のプロフィール表示中.
			TutorialStep1,			//!< チュートリアル.
			TutorialStep2,			//!< チュートリアル.
			End,					//!< 終了.
		}

		//================================================================================
		// プロパティ
		//================================================================================

		protected RoomUIManager				_roomUIManager;
		protected RoomItemButtonManager		_roomItemButtonManager;
		protected TouchManager				_touchManager;
		protected RoomTouchManager			_roomTouchManager;
		protected RoomTouchEventManager		_roomTouchEventManager;
		protected RoomDataManager			_roomDataManager;
		protected RoomMapDataManager		_roomMapDataManager;
		protected RoomItemManager			_roomItemManager;
		protected RoomCharacterManager		_roomCharacterManager;
		protected RoomEffectManager			_roomEffectManager;
		protected RoomGridManager			_roomGridManager;
		protected RoomScaling				_roomScaling;

		protected System.Action				_callBackOnSceneEnd;

		protected int						_selectItemIndex = -1;
		protected RoomDefine.eItemType		_selectItemType = RoomDefine.eItemType.Floor;
		protected RoomDefine.DirType		_selectItemDirType = RoomDefine.DirType.Right;
		protected int						_touchNo = RoomDefine.PARAM_NONE_NO;

		private StateType					_state = StateType.Wait;
		private StateType					_stateOld = StateType.Wait;
		private RoomDefine.eControlMode		_controlMode = RoomDefine.eControlMode.Normal;
		private bool						_isViewCharaHide = false;

		//==============================
		// <getter / setter>
		//==============================
		/// <summary>
		/// 状態（変わった時だけ直前の状態を残す）
		/// </summary>
		public StateType state
		{
			get { return _state; }
			set
			{
				if( _state != value )
				{
					_stateOld = _state;
				}
				_state = value;
			}
		}
		public StateType stateOld { get { return _stateOld; } }
		public RoomDefine.eControlMode controlMode { get { return _controlMode; } }
		public int selectItemIndex { get { return _selectItemIndex; } }
		public RoomDefine.eItemType selectItemType { get { return _selectItemType; } }
		public RoomDefine.DirType selectItemDirType { get { return _selectItemDirType; } }
		public System.Action callBackOnSceneEnd { set { _callBackOnSceneEnd = value; } }
		// </getter / setter>

		//================================================================================
		// 継承先で実装
		//================================================================================

		protected abstract StageSceneDefine.eViewId GetViewId();

		/// <summary>開始の通信</summary>
		public abstract void StartApiExec();

		/// <summary>システムポップアップを開く</summary>
		public abstract void OpenPopupSystem();

		/// <summary>画面から出る前に呼ばれる</summary>
		public abstract void PrepareEndView();

		/// <summary>読み込みが終わったら呼ばれる</summary>
		public abstract void FinishLoad();

		/// <summary>表示開始の演出が終わったら呼ばれる</summary>
		public abstract void StartViewProcess();

		/// <summary>戻るボタン</summary>
		public abstract void OnClickBackButton();

		//================================================================================
		// 生成
		//================================================================================

		/// <summary>
		/// マネージャを取得して初期化（RoomScene.CreateManager で生成済み）
		/// </summary>
		protected virtual void CreateManager()
		{
			_touchManager			= SingletonMonoBehaviour<TouchManager>.instance;
			_roomUIManager			= SingletonMonoBehaviour<RoomUIManager>.instance;
			_roomItemButtonManager	= SingletonMonoBehaviour<RoomItemButtonManager>.instance;
			_roomTouchManager		= RoomSingleton<RoomTouchManager>.instance;
			_roomTouchEventManager	= RoomSingleton<RoomTouchEventManager>.instance;
			_roomDataManager		= RoomSingleton<RoomDataManager>.instance;
			_roomMapDataManager		= RoomSingleton<RoomMapDataManager>.instance;
			_roomItemManager		= RoomSingleton<RoomItemManager>.instance;
			_roomCharacterManager	= RoomSingleton<RoomCharacterManager>.instance;
			_roomEffectManager		= RoomSingleton<RoomEffectManager>.instance;
			_roomGridManager		= RoomSingleton<RoomGridManager>.instance;

			// ルームチェンジ中はデータを引き継ぐ（通信側で初期化する）.
			if( _roomDataManager.roomChangeStatus == RoomDataManager.eRoomChangeStatus.NotChange )
			{
				_roomDataManager.Init();
			}
			_roomItemManager.Init();
			_roomTouchManager.Init();
			_roomCharacterManager.Init();
			_roomEffectManager.Init();
			_roomGridManager.Init();
			RoomSingleton<RoomSortOrderManager>.instance.Init();
			_roomTouchEventManager.Init();

			_selectItemIndex = -1;
			_controlMode = RoomDefine.eControlMode.Normal;
		}

		/// <summary>
		/// 共通ボタンのコールバック登録（ボタン側はメソッド名で呼び出す）
		/// </summary>
		protected virtual void CreateCallback()
		{
			_roomUIManager.SetCallbackFuncForButton( RoomUIManager.eButtonType.FULL_DISP, new EventDelegate( this, "CallbackFuncFullDisp" ) );
			_roomUIManager.SetCallbackFuncForButton( RoomUIManager.eButtonType.VIEW_MODE_SWITCH, new EventDelegate( this, "CallbackFuncViewMode" ) );

			// アイテム情報.
			_roomItemButtonManager.SetCallbackFuncForButton( RoomItemButton.eButtonType.INFO, new EventDelegate( this, "CallbackFuncInfo" ) );
			System.Collections.Generic.List<EventDelegate> popupInfo = new System.Collections.Generic.List<EventDelegate>();
			popupInfo.Add( new EventDelegate( this, "CallbackFuncPopupClose" ) );
			_roomUIManager.SetCallbackFuncForPopupButton( RoomUIManager.ePopupType.INFO_ROOM_ITEM_BUTTON, popupInfo );
		}

		//================================================================================
		// 更新
		//================================================================================

		protected virtual void UpdateCommon()
		{
			_roomTouchManager.Update();

			if( _controlMode == RoomDefine.eControlMode.View )
			{
				UpdateCommonViewMode();
			}
			else
			{
				_roomCharacterManager.Update();
			}
			_roomTouchEventManager.Update();
		}

		/// <summary>
		/// ビューモード中の更新（キャラは止めて非表示にする）
		/// </summary>
		protected void UpdateCommonViewMode()
		{
			if( !_isViewCharaHide )
			{
				_roomCharacterManager.ToggleRender( false );
				_isViewCharaHide = true;
			}
		}

		/// <summary>
		/// ビューモードの切り替え（開始は1フレーム待ってから View になる）
		/// </summary>
		public void ChangeViewMode( bool enable )
		{
			_roomUIManager.SetViewModeUI( enable );
			_roomUIManager.ChangeViewModeButton( enable );

			if( enable )
			{
				_controlMode = RoomDefine.eControlMode.ViewStartWait;
				StartCoroutine( WaitViewModeStart() );
			}
			else
			{
				_controlMode = RoomDefine.eControlMode.Normal;
				if( _isViewCharaHide )
				{
					_roomCharacterManager.ToggleRender( true );
					_isViewCharaHide = false;
				}
			}
		}

		private IEnumerator WaitViewModeStart()
		{
			yield return null;

			// 待っている間に解除されていたら何もしない.
			if( _controlMode == RoomDefine.eControlMode.ViewStartWait )
			{
				_controlMode = RoomDefine.eControlMode.View;
			}
		}

		/// <summary>
		/// キャラがアイテムのアニメを始めてよいか（アイテム操作中やビューモード中は不可）
		/// </summary>
		public bool IsChangeItemAnimeEnable()
		{
			if( _controlMode == RoomDefine.eControlMode.View )
			{
				return false;
			}

			switch( _state )
			{
				case StateType.SelectItemMove:
				case StateType.TakeSelectMove:
				case StateType.TakeMoveItem:
				case StateType.OtherRoomMove:
				case StateType.OtherRoomTakeMove:
				case StateType.ShopSelectMove:
				case StateType.MySet:
				case StateType.MysetConfirm:
				case StateType.MysetPreview:
					return false;
			}
			return true;
		}

		//================================================================================
		// タッチ
		//================================================================================

		/// <summary>
		/// 床のアイテムをタッチ（アイテムがなければタッチを消費して true）
		/// </summary>
		protected bool TouchCheckItemFloor()
		{
			return TouchCheckItem( _roomMapDataManager.GetFloorData( _roomTouchManager.touchFloorNo ).itemIndex );
		}

		/// <summary>
		/// 壁のアイテムをタッチ（アイテムがなければタッチを消費して true）
		/// </summary>
		protected bool TouchCheckItemWall()
		{
			return TouchCheckItem( _roomMapDataManager.GetWallData( _roomTouchManager.touchWallNo ).itemIndex );
		}

		private bool TouchCheckItem( int itemIndex )
		{
			// 前の選択は外す.
			if( _selectItemIndex != -1 && _selectItemIndex != itemIndex )
			{
				_roomItemManager.GetRoomItem( _selectItemIndex ).SelectOff();
			}

			if( itemIndex == -1 )
			{
				_selectItemIndex = -1;
				return true;
			}

			_selectItemIndex = itemIndex;
			_selectItemType = _roomItemManager.GetRoomItem( itemIndex ).itemType;
			return false;
		}

		/// <summary>
		/// ドラッグ開始：持っているアイテムをタッチ位置へ
		/// </summary>
		protected void TouchSelectItem()
		{
			_roomTouchManager.touchWorldPosDiff = Vector2.zero;
			TouchSelectMoveItem();
		}

		/// <summary>
		/// タップした位置へ持っているアイテムを移す
		/// </summary>
		protected void TouchSelectItemEx()
		{
			TouchSelectMoveItem();
		}

		/// <summary>
		/// 持っているアイテムをタッチ位置へ移す（部屋からはみ出す位置へは移さない）
		/// </summary>
		protected void TouchSelectMoveItem()
		{
			RoomItemBase roomItem = _roomItemManager.GetRoomItem( _selectItemIndex );
			int touchNo = ( _selectItemType == RoomDefine.eItemType.Floor ) ? _roomTouchManager.touchFloorNo : _roomTouchManager.touchWallNo;
			if( touchNo == RoomDefine.PARAM_NONE_NO )
			{
				return;
			}

			RoomDefine.DirType dirType = _selectItemDirType;
			if( _selectItemType != RoomDefine.eItemType.Floor )
			{
				// 壁は左右どちらの壁かで向きが決まる.
				dirType = RoomUtil.WallNoToDirType( touchNo );
			}
			if( !roomItem.IsMoveTempPosNo( touchNo, dirType ) )
			{
				return;
			}

			_touchNo = touchNo;
			if( dirType != _selectItemDirType )
			{
				_selectItemDirType = dirType;
				roomItem.MoveDirType( _selectItemDirType );
			}
			roomItem.MovePosNo( _touchNo );

			if( _selectItemType == RoomDefine.eItemType.Floor )
			{
				_roomGridManager.UpdatePosition( RoomUtil.FloorNoToPos( _touchNo ) );
			}
			else
			{
				_roomGridManager.UpdatePosition( RoomUtil.WallNoToPos( _touchNo ) );
			}

			SetObjectColor( roomItem.IsMovePosNo( _touchNo, _selectItemDirType ) ? RoomDefine.eColor.Green : RoomDefine.eColor.Red );
		}

		/// <summary>
		/// 置けるかどうかの色（グリッド）
		/// </summary>
		protected void SetObjectColor( RoomDefine.eColor color )
		{
			_roomGridManager.SetColor( color );
		}

		//================================================================================
		// フル表示
		//================================================================================

		/// <summary>
		/// フル表示ボタン押下コールバック
		/// </summary>
		private void CallbackFuncFullDisp()
		{
			if( !_roomTouchEventManager.IsTouchFullDisp() )
			{
				return;
			}

			_roomUIManager.SetActiveUI( false );
			state = StateType.FullDisp;
		}

		/// <summary>
		/// フル表示中：ポップアップがなければタップで解除
		/// </summary>
		protected void CheckFullDisp()
		{
			if( !_touchManager.IsUp() || _touchManager.IsPrevDrag() )
			{
				return;
			}
			if( _roomUIManager.openPopupCount != 0 )
			{
				return;
			}
			CancellFullDisp();
		}

		protected void CancellFullDisp()
		{
			_roomUIManager.SetActiveUI( true );
			state = StateType.Usually;
		}

		/// <summary>
		/// ビューモード切り替えボタン押下コールバック
		/// </summary>
		private void CallbackFuncViewMode()
		{
			if( !_roomTouchEventManager.IsTouchViewMode() )
			{
				return;
			}

			ChangeViewMode( _controlMode == RoomDefine.eControlMode.Normal );
		}

		/// <summary>
		/// ポップアップを閉じて通常に戻る
		/// </summary>
		private void CallbackFuncPopupClose()
		{
			_roomUIManager.ClosePopup();
			if( _state != StateType.FullDisp )
			{
				_roomUIManager.SetActiveRoomButton( GetViewId(), true );
			}
		}

		//================================================================================
		// ルーム
		//================================================================================

		/// <summary>
		/// 次に入る部屋（最後の部屋の次は1）
		/// </summary>
		protected int GetNextRoomId()
		{
			int roomId = _roomDataManager.roomId + 1;
			if( _roomDataManager.roomNumMax < roomId )
			{
				roomId = 1;
			}
			return roomId;
		}
	}
}
