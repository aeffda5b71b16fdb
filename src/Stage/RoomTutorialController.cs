/*
 * Runs the room tutorial as a per-frame state machine built on RoomControllerBaseSingleton.
 * Start-up goes like this: Awake creates managers, StartApiExec fetches room data, FinishLoad
 * builds the managers and sets Starting, and Starting hands control to the tutorial text box,
 * whose step callbacks drive the tutorial. The first step lifts the sound booth so the player can
 * drag, flip and place it. Placing it waits for its setup animation, then opens a sound booth
 * popup of fixed, locked live entries. The last step saves progress and changes view, and
 * PrepareEndView reports the step to the server before the scene ends.
 */
namespace Stage {
    /// <summary>
    /// ルームコントローラ.
    /// </summary>
    public class RoomTutorialController : RoomControllerBaseSingleton {		
        
        // tutorialのチュートリアル中に追加で再生するLiveDataのリスト
        private eTutorialLiveDataId[] TUTORIAL_LIVE_DATA_ID = new eTutorialLiveDataId[]{ 
            eTutorialLiveDataId.EVO_REVO_GENERATION,
            eTutorialLiveDataId.HAPPYx2_DAYS,
            eTutorialLiveDataId.OVER,
        };

        /// <summary>
        /// 初期状態ではメインのボタン.
        /// </summary>
        private RoomItemButton.eButtonType[] ITEM_BUTTON_MAIN = new RoomItemButton.eButtonType[] {
            RoomItemButton.eButtonType.REVERSE,
            RoomItemButton.eButtonType.SET,
        };

        #region MonoBehaviour methods
		
        /// <summary>
        /// 初期化処理.
        /// </summary>
        private void Awake() {
            // Wait is not handled in Update, so nothing runs per frame until FinishLoad switches
            // the state to Starting.
            state = StateType.Wait;

            CreateManager();
        }

        /// <summary>
        /// 更新処理.
        /// </summary>
        private void Update() {
            
            // Each handled state calls UpdateCommon first so touch data is fresh before the state
            // logic reads it; states absent from this switch, including Wait, WaitConnect, End and
            // both tutorial steps, do nothing per frame.
            switch (state) {
                // スタートする.
                case StateType.Starting:

                    // 共通処理.
                    UpdateCommon();										
                    
                    // Starting runs only once, because it moves the state to TutorialStep1, which
                    // this switch ignores; from then on the tutorial text box callbacks decide
                    // what happens.
                    Starting();
                    break;

                // 通常状態.
                case StateType.Usually:

                    // 共通処理.
                    UpdateCommon();										

                    // 通常状態.
                    Usually();

                    break;

                // アイテムを持っている状態.
                case StateType.TakeSelectMove:
                // The other-room variant shares the same handler; TakeSelectMove checks which of
                // the two it is in when it switches to dragging, so the variant is kept.
                case StateType.OtherRoomMove:

                    // 共通処理.
                    UpdateCommon();										

                    TakeSelectMove();
                    break;

                // Both dragging states share TakeMoveItem, which on release returns each one to
                // its matching non-dragging state.
                case StateType.TakeMoveItem:
                case StateType.OtherRoomTakeMove:

                    // 共通処理.
                    UpdateCommon();										

                    TakeMoveItem();
                    break;
                //フルディスプレイ.
                case StateType.FullDisp:
                    UpdateCommon();

                    CheckFullDisp();
                    break;
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// インスタンスを設定.
        /// </summary>
        static public RoomTutorialController instance {

            get { 
                // The cast needs the base singleton to be an instance of this class; if another
                // subclass holds it, the cast throws InvalidCastException.
                return (RoomTutorialController)RoomControllerBaseSingleton.instance;
            }
        }

        protected override StageSceneDefine.eViewId GetViewId() {
            return StageSceneDefine.eViewId.Room_Tutorial;
        }

        #endregion

        #region 外部処理

        public override void StartApiExec() {
            // The request runs as a coroutine on this component, so its result arrives later
            // through CallbackStartConnect, which moves the state to WaitConnect.
            StartCoroutine( StartApi() );
        }

        private System.Collections.IEnumerator StartApi()
        {
            RoomStartTask startTask = new RoomStartTask();
            startTask.SetParameter();

            // ショップ新着時間の更新を止めておく
            SingletonMonoBehaviour<WorkDataManager>.instance.roomData.shopNewTimeUpdateEnable = false;
            // Yielding on the nested coroutine keeps the shop new-time update disabled until the
            // whole Connect coroutine has finished, and only then turns it back on.
            yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( startTask, CallbackStartConnect, CallbackConnectError, CallbackError ) );
            // ショップ新着時間の更新を再開
            SingletonMonoBehaviour<WorkDataManager>.instance.roomData.shopNewTimeUpdateEnable = true;
        }

        private System.Collections.IEnumerator UpdateApi()
        {
            TutorialTask task = new TutorialTask();
            // Reports the Room tutorial step to the server; the success callback ends the scene,
            // so this is the last request the controller sends.
            task.SetParameterForRoom(TutorialDefine.eTutorialServerStep.Room);

            yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( task, CallbackUpdateConnect, CallbackConnectError, CallbackError ) );
        }

        #endregion
        #region 内部処理

        /// <summary>
        /// マネージャを生成.
        /// </summary>
        override protected void CreateManager() {
            // 基底クラス処理
            base.CreateManager();
        }

        /// <summary>
        /// Creates each room manager in the order listed and then wires up callbacks; FinishLoad
        /// calls this before entering Starting, since Starting and the step callbacks use these
        /// managers and _roomScaling.
        /// </summary>
        public void Create() {
            _roomTouchManager.Create();
            _roomDataManager.Create();

            _roomItemButtonManager.Create();

            _roomMapDataManager.Create();
            _roomItemManager.Create();
            
            _roomCharacterManager.Create();
            
            _roomEffectManager.Create();
            _roomGridManager.Create();

            // _roomScaling comes from the RoomScaling component on the resource manager's scaling
            // object and is used later to lock room movement and to turn slide mode on and off
            // during drags.
            _roomScaling = SingletonMonoBehaviour<RoomResourceManager>.instance.scalingGameObj.GetComponent<RoomScaling>();

            // エフェクトデータを追加.
            _roomEffectManager.AddEffectData( 2 );

            // Callbacks are wired only after every manager is created, because CreateCallback
            // registers handlers on the item button manager and the UI manager.
            CreateCallback();

            // UIのアニメーション停止してなかったのを強制停止.
            _roomUIManager.gameObject.SetActive( false );
            _roomUIManager.gameObject.SetActive( true );

            // The arrow animation is prepared here because the step callbacks later play it on the
            // sound booth or the setup button and stop it.
            _roomUIManager.InitArrowAnimation();

            // 移動を不許可に.
            _roomScaling.SetEnableOff();
        }

        /// <summary>
        /// コールバック系を生成.
        /// </summary>
        override protected void CreateCallback() {
            // 基底クラス処理
            base.CreateCallback();

            // 個別処理
            // 回転.
            EventDelegate callbackReverse = new EventDelegate(this, "CallbackFuncReverse");
            // EventDelegate is given the handler as a method name string, so this name and the
            // ones below must match the method names exactly.
            _roomItemButtonManager.SetCallbackFuncForButton( RoomItemButton.eButtonType.REVERSE, callbackReverse ); 

            // 設置.
            EventDelegate callbackSet = new EventDelegate(this, "CallbackFuncSet");
            _roomItemButtonManager.SetCallbackFuncForButton( RoomItemButton.eButtonType.SET, callbackSet ); 

            // 倉庫.
            EventDelegate callbackStorehouse = new EventDelegate(this, "CallbackFuncStorehouse");
            _roomUIManager.SetCallbackFuncForButton( RoomUIManager.eButtonType.STOREHOUSE, callbackStorehouse ); 

            // 倉庫ポップアップを閉じる.
            System.Collections.Generic.List<EventDelegate> callbackPopupStorehouse = new System.Collections.Generic.List<EventDelegate>();
            EventDelegate storehouseEventDelegate = new EventDelegate(this, "CallbackFuncPopupClose");
            callbackPopupStorehouse.Add( storehouseEventDelegate ); 
            // The storehouse and shop info popups each get their own one-item list, and both point
            // at the same close handler.
            _roomUIManager.SetCallbackFuncForPopupButton( RoomUIManager.ePopupType.STOREHOUSE, callbackPopupStorehouse ); 

            // ショップ情報ポップアップを閉じる.
            System.Collections.Generic.List<EventDelegate> callbackPopupInfoShop = new System.Collections.Generic.List<EventDelegate>();
            EventDelegate infoShopEventDelegate = new EventDelegate(this, "CallbackFuncPopupClose");
            callbackPopupInfoShop.Add( infoShopEventDelegate ); 
            _roomUIManager.SetCallbackFuncForPopupButton( RoomUIManager.ePopupType.INFO_SHOP, callbackPopupInfoShop ); 

        }

        /// <summary>
        /// タッチチェック.
        /// </summary>
        private bool TouchCheck() {

            // UPしたタイミングじゃない.
            if ( !_touchManager.IsUp() ) {
                // Returning false leaves the caller's state as it was, so Usually stays in Usually
                // until a released tap lands on something.
                return false;
            }

            // 床とも壁とも判定がない場合
            if ( _roomTouchManager.touchFloorNo == 99999999 && _roomTouchManager.touchWallNo == 99999999 ){
                // 選択中のアイテムがある場合
                if(_selectItemIndex != -1){
                    // 選択解除
                    _roomItemManager.GetRoomItem( _selectItemIndex ).SelectOff();
                }
                // -1 marks that no item is selected, which the check just above and the one
                // further down test before calling SelectOff.
                _selectItemIndex = -1;
                return false;
            } 

            // 床との判定でチェック.

            if ( _roomTouchManager.touchFloorNo != 99999999 ) {
                // A hit claimed by TouchCheckItemFloor or TouchCheckItemWall only runs the touch
                // event and reports no selection; the wall check is tried only when there is no
                // floor hit.
                if ( TouchCheckItemFloor() ) {
                    _roomTouchEventManager.TouchExec();
                    return false;
                }

            } else if ( _roomTouchManager.touchWallNo != 99999999 ) {
                // 壁との判定でチェック.
                if ( TouchCheckItemWall() ) {
                    _roomTouchEventManager.TouchExec();
                    return false;
                }
            }

            // 何かしらタッチしているなら、タッチの処理を実行させる.
            _roomTouchEventManager.TouchExec();
                
            // Reaching here means a floor or wall was hit but neither item check claimed it, so
            // the tap selects the item on the touched floor cell.
            SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Decide_1 );
           
            // 移動中のアイテムがあるなら、リセット.
            if ( _selectItemIndex != -1 ) {
                _roomItemManager.GetRoomItem( _selectItemIndex ).SelectOff();
            }

            // アイテムを移動中にする.
            _selectItemIndex = _roomMapDataManager.GetFloorData( _roomTouchManager.touchFloorNo ).itemIndex;
            // The new selection is read from the floor data at touchFloorNo; the previous item was
            // deselected just above, so the old and new items are not both left selected.
            _roomItemManager.GetRoomItem( _selectItemIndex ).SelectOn();

            // ボタンをセット		
            RoomWorkTempItemSetData itemSetData = _roomItemManager.GetRoomItem( _selectItemIndex ).workItemData;

            // ボタンの種類をメインに.
            _roomItemButtonManager.SetButtonDataList( ITEM_BUTTON_MAIN );

            // ボタンマネージャに情報をセット.
            _roomItemButtonManager.SetRoomItemInfo( itemSetData._itemID, itemSetData._level );	

            // The buttons are set to REVERSE and SET and filled with the item's id and level
            // before being opened, so they show this item's data.
            _roomItemButtonManager.OpenRoomItemButton();

            // The Room_Other room button stays hidden while the item buttons are open; SelectItem
            // shows it again when a tap hits nothing.
            _roomUIManager.SetActiveRoomButton( StageSceneDefine.eViewId.Room_Other, false);

            _roomItemManager.GetRoomItem( _selectItemIndex ).TouchExec();

            return true;
        }

        /// <summary>
        /// UpdateCommonView.
        /// </summary>
        override protected void UpdateCommon () {

            // The touch manager is updated first so the view mode handling and the touch event
            // manager below work with this frame's hits.
            _roomTouchManager.Update();

            // 処理モード.
            if ( controlMode == RoomDefine.eControlMode.View ) {
                UpdateCommonViewMode();
            }

            _roomTouchEventManager.Update();
        }

        /// <summary>
        /// スタート.
        /// </summary>
        private void Starting() {

            // 状態をチュートリアルに.
            state = StateType.TutorialStep1;

            // 切り替わり処理をセットしておく.
            _roomUIManager.tutorialTextBox.pushButtonStateCallbacks[0] = CallBackFuncFirstStep;
			_roomUIManager.tutorialTextBox.pushButtonStateCallbacks[1] = CallBackFuncSecondStep;
            _roomUIManager.tutorialTextBox.pushButtonStateCallbacks[2] = CallBackFuncThirdStep;
			_roomUIManager.tutorialTextBox.pushButtonStateCallbacks[3] = CallBackFuncFourthStep;

			// The step callbacks are stored by index before StartFirstState is called, so they are
			// in place when the text box begins; index 2 maps to an empty method.
			_roomUIManager.tutorialTextBox.StartFirstState();

            // UIのボタンを不許可にする
			_roomUIManager.SetEnableRoomButton( RoomUIManager.eButtonType.FULL_DISP, false );
			// All room menu buttons are disabled so the player can only follow the tutorial;
			// nothing in this class enables them again.
			_roomUIManager.SetEnableRoomButton( RoomUIManager.eButtonType.VIEW_MODE_SWITCH, false );
			_roomUIManager.SetEnableRoomButton( RoomUIManager.eButtonType.ROOM_EFFECT, false );
			_roomUIManager.SetEnableRoomButton( RoomUIManager.eButtonType.ALL_RECEIPT, false );
			_roomUIManager.SetEnableRoomButton( RoomUIManager.eButtonType.MY_SET, false );
			_roomUIManager.SetEnableRoomButton( RoomUIManager.eButtonType.STOREHOUSE, false );
			_roomUIManager.SetEnableRoomButton( RoomUIManager.eButtonType.SHOP, false );
            _roomUIManager.SetEnableRoomButton( RoomUIManager.eButtonType.LIKE_LOG, false );

            // ルームポイントの表示も消しておく.
            _roomUIManager.SetActiveRoomButton( StageSceneDefine.eViewId.Room_Mine, false );
        }

        /// <summary>
        /// 通常状態.
        /// </summary>
        private void Usually() {

            // A tap that selects an item moves to SelectItem; on a miss TouchCheck has already
            // cleared any selection, so the state stays Usually.
            if ( TouchCheck() ) {
                     
                state = StateType.SelectItem;

            } else {
                // 何もタッチしていないなら.
            }
        }

        /// <summary>
        /// 持ち上げた状態.
        /// </summary>
        private void TakeSelectMove() {

            // A new press on the selected item itself starts a drag; presses elsewhere are handled
            // on release in the branch below.
            if ( _touchManager.IsDown() ) {

                // 移動中のアイテムなら移動.
                if ( _roomTouchManager.roomItemIndex == _selectItemIndex ) {

                    // レイチェックを地面だけにしておく.
                    SingletonMonoBehaviour<TouchManager>.instance.SetLayerMask( 0 );     // 全部ONだとこけるので.
                    // The layer mask is set to 0 and item ray checks are turned off for the whole
                    // drag; TakeMoveItem puts back mask 32 and ray checks on release.
                    _roomTouchManager.SetRayCheckOff();
                    
                    // Slide mode stays on only while the finger is down and is turned off again in
                    // TakeMoveItem.
                    _roomScaling.SetSlideModeOn();

                    // OtherRoomMove pairs with OtherRoomTakeMove and TakeSelectMove with
                    // TakeMoveItem, so release can return to the matching state.
                    if ( state == StateType.OtherRoomMove ) {
                        state = StateType.OtherRoomTakeMove;
                    } else {
                        state = StateType.TakeMoveItem;
                    }
                    
                    TouchSelectItem();

                    // Both item buttons are disabled while the item is held; on release REVERSE
                    // comes back, and SET only if the new position passes the placement check.
                    _roomItemButtonManager.SetEnableRoomItemButton( RoomItemButton.eButtonType.REVERSE, false );
                    _roomItemButtonManager.SetEnableRoomItemButton( RoomItemButton.eButtonType.SET, false );

                    SetArrowSelectSoundBooth();
                }

            } else if ( _touchManager.IsUp() ) {

                // ドラッグじゃない場合.
                if ( !_touchManager.IsPrevDragNoTime() ) {

                    // A release that did not end a drag moves the selection through
                    // TouchSelectItemEx, after which SET is enabled only if the item fits at
                    // _touchNo in its current direction.
                    TouchSelectItemEx();

                    // 置けるかチェック.
                    _roomItemButtonManager.SetEnableRoomItemButton( RoomItemButton.eButtonType.SET, _roomItemManager.GetRoomItem( _selectItemIndex ).IsMovePosNo( _touchNo, _selectItemDirType ) );

                    // The arrow is then pointed at the setup button or hidden, matching the SET
                    // state just computed.
                    SetArrowSelectSoundBooth();

                }
            }
        }

        /// <summary>
        /// アイテム移動.
        /// </summary>
        private void TakeMoveItem() {

            if ( _touchManager.IsUp() ) {
                // Restores the mask and ray checks that TakeSelectMove changed when the drag
                // began.
                SingletonMonoBehaviour<TouchManager>.instance.SetLayerMask( 32 );     // 元に戻しておく.
                _roomTouchManager.SetRayCheckOn();

                // 持っている状態解除.
                if ( state == StateType.OtherRoomTakeMove ) {
                    state = StateType.OtherRoomMove;
                } else {
                    state = StateType.TakeSelectMove;
                }

                _roomScaling.SetSlideModeOff();
                _roomItemButtonManager.SetEnableRoomItemButton( RoomItemButton.eButtonType.REVERSE, true );

                // 置けるかチェック.
                if ( _roomItemManager.GetRoomItem( _selectItemIndex ).IsMovePosNo( _touchNo, _selectItemDirType ) ) {
                    // SET uses the same placement test as SetArrowSelectSoundBooth, so the button
                    // and the arrow agree about whether the item can be placed.
                    _roomItemButtonManager.SetEnableRoomItemButton( RoomItemButton.eButtonType.SET, true );

                    SetArrowSelectSoundBooth();
                } else {
                    // 矢印表示しない.
                    _roomUIManager.StopArrowAnimation();
                }
            } else {
                // While the finger stays down, TouchSelectMoveItem is called every frame to follow
                // the drag.
                TouchSelectMoveItem();
            }
        }

        /// <summary>
        /// Handles taps while an item is selected; only a release counts, and a release that ends a
        /// drag is ignored so dragging does not change the selection.
        /// </summary>
        private void SelectItem () {

            if ( !_touchManager.IsUp() ) {
                return;
            }

            if ( _touchManager.IsPrevDrag() ) {
                return;
            }

            // どこかにタッチしてるかチェック.
            if ( TouchCheck() ) {
                // 選択状態.
                state = StateType.SelectItem;

            } else {
                // どこにもタッチしていないなら、移動中のアイテムのリリースボタンを非表示.
                state = StateType.Usually;

                // ボタン閉じる.
                _roomItemButtonManager.CloseRoomItemButtonAll();
                // The Room_Other button hidden in TouchCheck is shown again once nothing is
                // selected.
                _roomUIManager.SetActiveRoomButton( StageSceneDefine.eViewId.Room_Other, true);
            }
        }

        /// <summary>
        /// Arrow表示（音ブース用）.
        /// </summary>
		private void SetArrowSelectSoundBooth() {
            // 置けるかチェック.
            if( _roomItemManager.GetRoomItem( _selectItemIndex ).IsMovePosNo( _touchNo, _selectItemDirType ) ) {
				// The arrow is replayed only when it is not already on the setup button, so
				// repeated checks do not restart the animation.
				if( _roomUIManager.tutorialArrowType != RoomDefine.eTutorialArrowType.SETUP_BUTTON ) {
                	_roomUIManager.PlayArrowAnimation( RoomDefine.eTutorialArrowType.SETUP_BUTTON );
				}
            } else {
				// 矢印表示しない.
                _roomUIManager.StopArrowAnimation();
            }
		}

        /// <summary>
        /// 通信結果コールバック.
        /// </summary>
        private void CallbackStartConnect( Cute.NetworkTask.ResultCode resultCode ) 
        {            		
			// The result code is not checked: the resource manager is initialised and the state
			// moves to WaitConnect, which Update ignores until FinishLoad sets Starting.
			SingletonMonoBehaviour<RoomResourceManager>.instance.Init();
            this.state = StateType.WaitConnect;
        }

        /// <summary>
        /// 通信結果コールバック.
        /// </summary>
        private void CallbackUpdateConnect( Cute.NetworkTask.ResultCode resultCode ) 
        {
            // The result code is not checked; completing the tutorial update request ends the
            // scene through _callBackOnSceneEnd.
            _callBackOnSceneEnd();
        }

        /// <summary>
        /// 接続エラーが発生したときに呼び出されます.
        /// </summary>
        public void CallbackConnectError( Cute.NetworkTask.ResultCode resultCode ) {
        }

        /// <summary>
        /// サーバエラーが発生した場合に呼び出されます.
        /// </summary>
        public void CallbackError( int resultCode ) {
        }

        /// <summary>
        /// アイテム回転のコールバック.
        /// </summary>
        private void CallbackFuncReverse() {    
            
            // The handler acts only when the touch event manager confirms that the reverse button
            // was what the player touched.
            if ( !_roomTouchEventManager.IsTouchItemButtonReverse() ) {
                return;
            }

            // アイテムを回転.
            _selectItemDirType = (_selectItemDirType == RoomDefine.DirType.Right ? RoomDefine.DirType.Left : RoomDefine.DirType.Right);		
            // Flipping swaps Right and Left, then RoomUtil.FloorNoToReverseNo recomputes _touchNo
            // from the new direction and the item's width and height before the item and grid move
            // there.
            _touchNo = RoomUtil.FloorNoToReverseNo( _touchNo, _selectItemDirType, _roomItemManager.GetRoomItem( _selectItemIndex ).width, _roomItemManager.GetRoomItem( _selectItemIndex ).height );

            // 位置を移動.
            _roomItemManager.GetRoomItem( _selectItemIndex ).MovePosNo( _touchNo );
            _roomGridManager.UpdatePosition( RoomUtil.FloorNoToPos( _touchNo ) );
            
            // 向きを反転.
            _roomItemManager.GetRoomItem( _selectItemIndex ).MoveDirType( selectItemDirType );
            // The grid outline is rebuilt for the item's size in its new direction.
            _roomGridManager.ShowFloor( _roomItemManager.GetRoomItem( _selectItemIndex ).width, _roomItemManager.GetRoomItem( _selectItemIndex ).height, _selectItemDirType );

            // 色を変更.
            switch ( state ) {
                // Colour and SET are refreshed only while the item is selected but not being
                // dragged; in other states the flip just moves and turns the item.
                case StateType.TakeSelectMove:
                case StateType.OtherRoomMove:
                    if ( _roomItemManager.GetRoomItem( _selectItemIndex ).IsMovePosNo( _touchNo, _selectItemDirType ) ) {
                        // Green with SET enabled means the item fits at the new cell in the new
                        // direction; red with SET disabled means it does not.
                        SetObjectColor( RoomDefine.eColor.Green );
                        _roomItemButtonManager.SetEnableRoomItemButton( RoomItemButton.eButtonType.SET, true );
                    } else {
                        SetObjectColor( RoomDefine.eColor.Red );
                        _roomItemButtonManager.SetEnableRoomItemButton( RoomItemButton.eButtonType.SET, false );

                    }
                    break;
                
            }
        }

        /// <summary>
        /// アイテム設置のコールバック.
        /// </summary>
        private void CallbackFuncSet() {			

            // Like REVERSE, this acts only when the set button was the touch target, and then only
            // in the two non-dragging move states below.
            if ( !_roomTouchEventManager.IsTouchItemButtonSet() ) {
                return;
            }

            // 主にインテリアの移動
            switch ( state ) {				
                case StateType.TakeSelectMove:
                case StateType.OtherRoomMove:
                    // 移動もサーバにデータ送らないと、常に移動させるようになるので.						
                    RoomItemBase roomItemBase = _roomItemManager.GetRoomItem( _selectItemIndex );

                    // SetUpdateApiEnable flags data of this item type for sending, and ChangePosNo
                    // then stores the chosen cell and direction before the setup animation starts.
                    _roomDataManager.SetUpdateApiEnable( roomItemBase.itemType );
                    roomItemBase.ChangePosNo( _touchNo, _selectItemDirType );
                    roomItemBase.StartSetupAnimation();

                    // ボタンを閉じる.
                    _roomItemButtonManager.CloseRoomItemButton();

                    // チュートリアルのステップ進行.
                    state = StateType.TutorialStep2;

                    roomItemBase.MoveOff();

                    _roomGridManager.Close();

                    roomItemBase.SelectOff();

                    _roomUIManager.StopArrowAnimation();

                    // The popup opens only after the setup animation flag clears, and Update
                    // handles no touches meanwhile because TutorialStep2 is not in its switch.
                    StartCoroutine( WaitInstallationAnimation( roomItemBase ) );
                    
                break;
            }
        }

        /// <summary>
        /// 音ブースのインストールアニメーションまち.
        /// </summary>
        private System.Collections.IEnumerator WaitInstallationAnimation( RoomItemBase roomItem ) {

            // 終了までwhile.
            while ( true ) {

                // アニメフラグがオフなら終了.
                if ( !roomItem.itemScal.IsFlag( RoomItemScale.FlagType.Animation ) ) {
                    break;
                }

                // The flag is polled every 0.5 seconds, so the popup opens up to half a second
                // after the animation ends, or at once if the flag is already off.
                yield return new UnityEngine.WaitForSeconds( 0.5f );  
            }
            
            // ダミーポップアップ開く.
            OpenDummyPopup();
        }

        /// <summary>
        /// 最初のステップ（音ブースを持ち上げた状態にする）.
        /// </summary>
        private void CallBackFuncFirstStep() 
        {
			// 状態は戻しておく.
			state = StateType.TutorialStep1;

            // ルームのポイントの表示を消しておく.
            _roomUIManager.SetActiveRoomButton( StageSceneDefine.eViewId.Room_Mine, false );

            //ボタンの種類をメインに.
            _roomItemButtonManager.SetButtonDataList( ITEM_BUTTON_MAIN );

            // 音ブース見つける.
            RoomItemBase roomItem = _roomItemManager.GetRoomFuncItemFirst( RoomDefine.eItemFuncType.SoundBooth );

            // タッチしている状態に.
            _selectItemIndex = roomItem.itemIndex;

            // ボタンをセット		
            RoomWorkTempItemSetData itemSetData = roomItem.workItemData;

            // ボタンマネージャに情報をセット.
            _roomItemButtonManager.SetRoomItemInfo( itemSetData._itemID, itemSetData._level );	

            // The buttons were set to REVERSE and SET and filled with the sound booth's id and
            // level above; the step needs a sound booth in the room, since a null lookup result
            // fails at roomItem.itemIndex.
            _roomItemButtonManager.OpenRoomItemButton();

            // 移動状態に.            
            roomItem.MoveOn();

            // 置ける状態に.
            _touchNo = roomItem.posNo;
            // The selection starts at the item's own cell and direction, and the grid below is
            // coloured green without running a placement check.
            _selectItemDirType = roomItem.dirType;
            roomItem.SelectOn();

            // グリッドを設定.
            MasterRoomItem.RoomItem masterItem = roomItem.workItemData._masterItem;
            // Grid size here comes from the master data's gridWidth and gridHeight cast to byte,
            // while CallbackFuncReverse uses the item's width and height.
            _roomGridManager.ShowFloor( (byte)masterItem.gridWidth, (byte)masterItem.gridHeight, _selectItemDirType );

            SetObjectColor( RoomDefine.eColor.Green );

            _roomGridManager.UpdatePosition( RoomUtil.FloorNoToPos( _touchNo ) );

            roomItem.TouchExec();

            // 固定.
            _selectItemType = RoomDefine.eItemType.Floor;
            // _selectItemType is fixed to Floor, and TakeSelectMove lets Update handle drags and
            // taps from the next frame on.
            state = StateType.TakeSelectMove;

            // Arrow表示（音ブース用）.
            _roomUIManager.PlayArrowAnimation( RoomDefine.eTutorialArrowType.SOUND_BOOTH );
		}
        
        /// <summary>
        /// ポップアップを閉じる.
        /// </summary>
        private void CallBackFuncSecondStep() 
		{
            _roomUIManager.ClosePopupMoment();
        }

        /// <summary>
        /// ここはゲームシーンに飛ぶので、実質使われないはず.
        /// </summary>
        private void CallBackFuncThirdStep() {
        }

        /// <summary>
        /// ストーリー名の入力に.
        /// </summary>
        private void CallBackFuncFourthStep() {
            // The step is saved to local data before the view changes, so the stored progress
            // already reads StoryNameEdit when the Tutorial view starts.
            LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
            tutorialData.step = TutorialDefine.eTutorialStep.StoryNameEdit;
            tutorialData.Save();
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tutorial , false  );

            // 強制的に外でルーム情報を更新してもらう.
            RoomDataManager roomDataManager = RoomSingleton<RoomDataManager>.instance;
            roomDataManager.ResetRoomChangeStatus(); 																	// 内部セッティング変更状態をリセット		
        }

        /// <summary>
        /// ダミーポップアップ開く.
        /// </summary>
        private void OpenDummyPopup() {
            // ダミーのポップアップ情報を作成.           
            System.Collections.Generic.List<WorkLiveData.LiveData> dummyData = new System.Collections.Generic.List<WorkLiveData.LiveData>();
            System.Collections.Generic.List<int> nonOpneList = new System.Collections.Generic.List<int>();

            // Each of the three live ids becomes one LiveData entry and is also added to the
            // non-open list, so every entry in the popup is shown as not viewable.
            for(int i = 0; i < TUTORIAL_LIVE_DATA_ID.Length; i++){
                WorkLiveData.LiveData liveData = new WorkLiveData.LiveData();
                liveData.SetId( (int)TUTORIAL_LIVE_DATA_ID[i] );
                dummyData.Add( liveData );
                nonOpneList.Add( (int)TUTORIAL_LIVE_DATA_ID[i] );   // 天井.
            }

            // Init and SetNonOpneList work on popupSoundBoothDetail, so CreatePopupContents has to
            // come before them.
            _roomUIManager.CreatePopupContents( RoomUIManager.ePopupType.SOUND_BOOTH_DETAIL );          // ポップアップ生成する必要がある.
            _roomUIManager.popupSoundBoothDetail.Init( dummyData );

            // 全ライブが上限なので見れない.
            _roomUIManager.popupSoundBoothDetail.SetNonOpneList( nonOpneList );     

            _roomUIManager.OpenPopup( RoomUIManager.ePopupType.SOUND_BOOTH_DETAIL, 0 );       // ０で問題ない.
        }

        /// <summary>
        /// システムポップアップを開く.
		/// 呼ばれる事がないので、使わない.
        /// </summary>
		public override void OpenPopupSystem() {
		}

        #endregion

        #region ストーリー外部依存

        /// <summary>
        /// Storyシーンから外部へ遷移する前に呼ばれる
        /// </summary>
        public override void PrepareEndView() {
            // End is not in Update's switch, so touch handling stops at once; UpdateApi then
            // reports the Room step and its callback ends the scene.
            state = StateType.End;

            StartCoroutine( UpdateApi() );
        }

        /// <summary>
        /// Storyシーンへの遷移に必要なリソースが読み終わってコールバックされる
        /// </summary>
        public override void FinishLoad() {
            // Create has to run before Starting because Starting and the step callbacks use the
            // managers and _roomScaling that it sets up.
            Create();

            state = StateType.Starting;
        }

        /// <summary>
        /// 遷移直後に開始する演出(Eventシーンへの入場演出など)が終わり次第呼ばれる
        /// Storyシーンが操作できるようになる
        /// </summary>
        public override void StartViewProcess() {
        }

        /// <summary>
        /// Plrayerのタップを感知した際に呼ばれる
        /// Storyシーンで開いているパネル（設定・チュートリアルなど）を閉じるときは active = false にしてください
        /// IsPlayingViewを操作すると外部遷移ができなくなるため、操作しないでください
        /// </summary>
        public override void OnClickBackButton() {
        }

        #endregion

        #region ENUM

        /// <summary>
        /// LiveDataのID
        /// MasterDataFromResourceのLiveDataテーブルに一致している
        /// </summary>
        private enum eTutorialLiveDataId : int {
            /// <summary>
            /// Cast to int these give 22, 23 and 26, which OpenDummyPopup uses both as LiveData ids
            /// and as non-open ids.
            /// </summary>
            EVO_REVO_GENERATION = 22,        // 進化理論天井
            HAPPYx2_DAYS = 23,        // 2重JPハピタイ天井
            OVER = 26,        // オーバー天井
        }


        #endregion
    }
}
