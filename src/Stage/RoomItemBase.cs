/*
 * Defines the shared base for objects placed in a room, covering floor, wall and along-the-wall
 * items; each subclass supplies placement, depth and grid-flag logic through the abstract members.
 * Create or CreateTakeShop builds the child roots, copies the work data and master sizes, and
 * builds the visual parts, the collider and a hidden culling grid, in a fixed order. After that,
 * direction changes go through MoveDirType, depth changes go through SetSortDepth, and level-up
 * goes through LevelUpExec, which rebuilds the parts in place. Touch, selection and character use
 * feed the state machine inherited from RoomObjectBase through _aiEventParam and ChangeState. The
 * IsSettingFuncItem flag, set during creation, suppresses touch, balloon, object-transform and
 * object-depth handling for some items.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{

/// <summary>
/// Holds one placed item. It keeps its own copy of the work record (_workItemData), three child
/// roots (item, culling grid, scale and collider) and the list of character indexes using it.
/// Subclasses must implement the position and flag methods below, and must call base.CreateObject
/// from their own CreateObject.
/// </summary>
public abstract class RoomItemBase : RoomObjectBase {
	/// <summary>
	/// Item kinds exposed through the abstract type property; Max marks the count.
	/// </summary>
	public enum eType :int
	{
		None,			//なし
		Floor,			//床
		Wall,			//壁
		FloorLevelUp,	//床レベルアップ
		FloorChara,		//キャラ設定付き床
		FloorChihiroDesk,	//特殊処理（専用机）
		FloorDeliveryBox,	//宅配ボックス
		FloorSoundBooth,	//サウンドブース
		FloorTicketBoard,	//受付ボード
		FloorGift,		//ギフト
		AlongTheWall,			//床おきものアイテム
		WallChara,			//壁設定付き壁
		AlongTheWallChara,	//特殊処理（壁際掛け時計）
		Max
	};

	/// <summary>
	/// The abstract members place the item by position number and direction. The Is* checks test a
	/// placement, Add/Remove update the occupancy or animation flags for a position, and
	/// ItemSizeToIconPos gives the offset passed to UpdateObjectTransform.
	/// </summary>
	protected abstract void					SetDepth( int setDepth );
	public abstract void					SetPosNo( int setPosNo);
	public abstract void					ChangePosNo( int setPosNo , RoomDefine.DirType setDirType , bool isNewItem = false );
	public abstract void					MovePosNo( int setPosNo);
	protected abstract Vector2				ItemSizeToIconPos( RoomDefine.DirType dirType , int itemWidth , int itemHeight );
	public abstract bool					IsMovePosNo( int setPosNo , RoomDefine.DirType setDirType);
	public abstract bool					IsMoveTempPosNo( int setPosNo , RoomDefine.DirType setDirType );
	public abstract void					AddPosFlag( int setPosNo , RoomDefine.DirType setDirType );
	public abstract void					AddAnimeFlag( int setPosNo , RoomDefine.DirType setDirType );
	public abstract void					RemoveFlag( int setPosNo , RoomDefine.DirType setDirType );
	public abstract eType					type { get; }

        public RoomItemScale itemScal{
                get{return _itemScal;}
        }
        public int itemIndex{
                get{return _itemIndex;}
        }
        public List<int> useCharaList{
                get{return _useCharaList;}
        }
        public Vector3 centerPos{
                get{return _centerPos;}
        }
        public RoomItemObject itemObject{
                get{return _itemObject;}
        }
        public int baseDepth{
                get{return _baseDepth;}
                set{_baseDepth = value;}
        }
        public int nowDepth{
                get{return _nowDepth;}
        }
        public int movePosNo{
                get{return _movePosNo;}
                set{_movePosNo = value;}
        }
        public RoomCharacterBalloon charaBalloon{
                get{return _charaBalloon;}
                set{_charaBalloon = value;}
        }
        /// <summary>
        /// Only the first voice-text handler is kept; later calls are ignored while one is already
        /// set.
        /// </summary>
        public void AddFuncVoiceText(RoomItemFuncVoiceTextBase funcVoiceText)
		{
			if (_funcVoiceText == null)
			{
				_funcVoiceText = funcVoiceText;
			}
		}
        public int oldPlayAnimeId{
                get{return _oldRandomPlayAnimeId;}
        }
        public int oldRandomAiNo{
                get{return _oldRandomAiNo;}
        }
        public GameObject itemRootObj{
                get{return _itemRootObj;}
        }
        protected GameObject cullingGridRootObj{
                get{return _cullingGridRootObj;}
        }
        protected GameObject itemScaleObj{
                get{return _itemScalObj;}
        }
        public RoomWorkTempItemSetData workItemData{
                get{return _workItemData;}
        }
        /// <summary>
        /// Height and width are counted in grid cells and come from the master item, truncated
        /// through a byte cast in CreateCommonFunc.
        /// </summary>
        public int height{
                get{return _height;}
        }
        public int width{
                get{return _width;}
        }
        public RoomDefine.eItemType itemType{
                get{return _itemType;}
        }
        /// <summary>
        /// The state is read from the AI parameters of the base class, so it follows ChangeState
        /// and the direct assignment in RunAIEventTouch.
        /// </summary>
        public RoomObjectBase.eState state{
                get{return _aiParam.state;}
        }
        public int serialID{
                get{return _workItemData._serialID;}
        }
        public int itemID{
                get{return _workItemData._itemID;}
        }
        public int level{
                get{return _workItemData._level;}
                set{_workItemData._level = value;}
        }
        /// <summary>
        /// Writing posNo also resets _movePosNo, so the pending move target matches the stored
        /// position again.
        /// </summary>
        public int posNo{
                get{return _workItemData._posNo;}
                set{_workItemData._posNo = value;
                        _movePosNo = value;
                }
        }
        public RoomDefine.DirType dirType{
                get{return _workItemData._dirType;}
                // MoveDirType lays the item out for the new direction before it is stored. The
                // collider is then realigned for the current item ID and level.
                set{
                        MoveDirType(value);
                        _workItemData._dirType = value;
                        _itemScal.AlignCollider(_workItemData._itemID , _workItemData._level);
                }
        }
        public RoomDefine.eItemFuncType funcType{
                get{return _workItemData._funcType;}
        }
        /// <summary>
        /// The Spine and sprite accessors return null when the item has no base or front part. They
        /// look up the part for the current dirType, so they follow direction changes.
        /// </summary>
        public SpineAnimation bSpineObj{
                get{
                        return _itemObject.IsBase() ? _itemObject.baseObject.GetSpineAnimation(dirType) : null;
                }
        }
        public SpineAnimation fSpineObj{
                get{
                        return _itemObject.IsFront() ? _itemObject.frontObject.GetSpineAnimation(dirType) : null;
                }
        }
        public SpriteHandle bSpriteObj{
                get{
                        return _itemObject.IsBase() ? _itemObject.baseObject.GetSpriteHandle(dirType) : null;
                }
        }
        public SpriteHandle fSpriteObj{
                get{
                        return _itemObject.IsFront() ? _itemObject.frontObject.GetSpriteHandle(dirType) : null;
                }
        }
        /// <summary>
        /// A Spine object is preferred; the sprite handle is used only when the part has no Spine
        /// animation for this direction.
        /// </summary>
        public GameObject bGameObj{
                get{
                        if(_itemObject.IsBase()){
                                return bSpineObj != null ? bSpineObj.gameObject : bSpriteObj.gameObject;
                        }
                        return null;
                }
        }
        public GameObject fGameObj{
                get{
                        if(_itemObject.IsFront()){
                                return fSpineObj != null ? fSpineObj.gameObject : fSpriteObj.gameObject;
                        }
                        return null;
                }
        }
        public RoomDefine.eDrawParts drawParts{
                get{return _workItemData._masterAnime.drawParts;}
        }

        /// <summary>
        /// While the culling grid is shown, the base per-frame room processing is skipped, so the
        /// hidden item does not animate or run AI.
        /// </summary>
        protected override void MineRoomExec()
        {
                if(cullingGridRootObj.activeSelf){
                        return;
                }
                base.MineRoomExec();
        }

        //基底call
        protected override void EntryStateExec()
        {
                // Every state is registered before the first ChangeState, because ChangeState
                // looks up a registered entry. Animation gets a RoomStateEmpty instance, and
                // PlayAnimation drives that state from outside.
                EntryState( eState.WaitAI ,			new RoomStateItemWaitAI(this));
                EntryState( eState.Wait ,			new RoomStateItemWait(this));
                EntryState( eState.ForeverWait ,	new RoomStateItemForeverWait(this));
                EntryState( eState.RandomAnimation ,new RoomStateItemRandomAnimation(this));
                EntryState( eState.Animation ,		new RoomStateEmpty());
                EntryState( eState.Touch ,			new RoomStateItemTouch(this));
                EntryState( eState.LevelUp ,		new RoomStateItemLevelUp(this));
                ChangeState( eState.WaitAI );
        }

		// ルート生成
		void CreateRootObject()
		{
			// Builds three sibling children under this transform, all on the "Room" layer: one for
			// the item, one for the culling grid and one for scale and collider handling.
			// _itemScal must exist before CreateItemObject and ChangeElement, which hang the parts
			// under its GameObject.
			int roomLayer = LayerMask.NameToLayer ("Room");

			_itemRootObj = new GameObject();
			_itemRootObj.name = "_item";
			_itemRootObj.transform.parent = transform;
			_itemRootObj.layer = roomLayer;

			_cullingGridRootObj = new GameObject();
			_cullingGridRootObj.name = "_cullingGrid";
			_cullingGridRootObj.transform.parent = transform;
			_cullingGridRootObj.layer = roomLayer;

			_itemScalObj = new GameObject();
			_itemScalObj.name = "_itemScal";
			_itemScalObj.transform.parent = transform;
			_itemScalObj.layer = roomLayer;

			// RoomItemScale lives on the _itemScal child, so moving or flipping that child moves
			// the collider and parts together.
			_itemScal = _itemScalObj.AddComponent<RoomItemScale>();
			_itemObject = CreateItemObject();
		}

		// 生成共通処理
		void CreateCommonFunc( int index , RoomWorkTempItemSetData setData )
		{
			// The roots must exist before the work data and sizes are applied, because the
			// collider and center position are set on _itemScal below.
			CreateRootObject();

			_workItemData = setData;
			_itemIndex = index;

			var masterRoomItem = _workItemData._masterItem;

			// マスター系
			_itemType = masterRoomItem.type;
			// The byte cast keeps only the low 8 bits, so grid sizes are effectively 0 to 255.
			_height   = (byte)masterRoomItem.gridHeight;
			_width    = (byte)masterRoomItem.gridWidth;

			// センター位置の取得 サイズが分からないとだめなので先計算する
	        switch(_itemType){
	        // For a floor item, the center is derived from its footprint: x = (h - w) * 16 and y =
	        // -((h - w) * 8 + (w - 1) * 16). For w = 2 and h = 3 this gives (16, -24); a 1x1 item
	        // stays at (0, 0).
	        case RoomDefine.eItemType.Floor:
	                _centerPos.x = ( _height - _width ) * 16;
	                _centerPos.y = -( ( ( _height - _width ) * 8 ) + ( ( _width - 1 ) * 16 ));
	                break;
	        // Wall and along-the-wall items are centered at the origin. Other item types keep the
	        // field's initial zero vector.
	        case RoomDefine.eItemType.Wall:
	        case RoomDefine.eItemType.AlongTheWall:
	                _centerPos = Vector3.zero;
	                break;
	        }

			// The object is activated before the collider is built, and _itemScal is moved to the
			// center before Init, so the collider is created at the centered position.
			gameObject.SetActive(true);
			_itemScal.gameObject.transform.localPosition = _centerPos;
	    	_itemScal.Init(_itemIndex);
	    	// コライダー生成
	    	_itemScal.CreateCollider(_workItemData._itemID , _workItemData._level );

	        // The culling grid root starts hidden; IsCullingMode reads its active flag as the mode
	        // itself.
	        _cullingGridRootObj.SetActive(false);

			var funcType = RoomUtil.MasterToFuncType(masterRoomItem);

			// IsSettingFuncItem is set for any non-Producer item in a room that is not the
			// player's own. It is also set for a Producer item whose itemID has no voiceItemDic
			// entry, in any room. Only own-room non-Producer items and Producer items with a voice
			// entry stay unflagged.
			if(IsMineRoom() == false && funcType != RoomDefine.eItemFuncType.Producer){
				flag.Set( (int)eFlag.IsSettingFuncItem , true );
			}
			else if(funcType == RoomDefine.eItemFuncType.Producer && RoomSingleton<RoomDataManager>.instance.voiceItemDic.ContainsKey(itemID) == false){
				flag.Set( (int)eFlag.IsSettingFuncItem , true );
			}
		}

		// 共通生成処理(外部のItemで個々に必ず呼ぶ)
		protected virtual void CreateObject()
		{
			// Initialises the voice-text handler if one was attached before creation; subclasses
			// extend this method.
			if (_funcVoiceText != null)
			{
				_funcVoiceText.Init();
			}
		}

	    /// <summary>
	    /// Factory hook for the part container; subclasses can return a specialised RoomItemObject.
	    /// </summary>
	    protected virtual RoomItemObject CreateItemObject()
	    {
	            return new RoomItemObject();
	    }

	    // 配置アイテム用生成
		public void Create( int index , RoomWorkTempItemSetData setData )
		{
			// The order matters. The common setup fixes the size and flag; ChangeElement builds
			// the parts; CreateObject lets subclasses attach objects; the culling grid must exist
			// before MoveDirType calls ChangeCullingType.
			CreateCommonFunc(index , setData);
			ChangeElement();
			CreateObject();
	        CreateCullingGrid();

			// SetPosNo places the item at its stored position. MoveDirType then applies the stored
			// direction to scale, parts, object transform and grid.
			SetPosNo(posNo);
			MoveDirType(dirType);

			// Restores an unfinished level-up, but only in the player's own room.
			IsMakeItemLevelupNow();
		}

	    // 専用机配置用生成
		public void CreateTakeShop( int index , RoomWorkTempItemSetData setData )
		{
			CreateCommonFunc(index , setData);
			ChangeElement();
			CreateObject();
	        CreateCullingGrid();

			// Unlike Create, this places the item with MovePosNo, turns the collider on and uses a
			// fixed depth of 7000. It then starts the select animation, so the item is created
			// already in its lifted state.
			MovePosNo(posNo);
			MoveDirType(dirType);

	        _itemScal.ColliderOn();
	        SetDepth( 7000 );

			// Character animations are loaded here only when the room data reports the older Spine
			// system.
			if(SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSpineNewSystem == false){
			        //アニメーションの読み込み
			        LoadItemCharaAnimation();
			}
	        StartSelectAnime();
		}

    // カッティンググリッド生成
    private void CreateCullingGrid()
    {
            //作成
            _cullingGridObjects = new RoomGridManager.GridObject[ _width * _height ];

            // Allocates one grid cell per footprint cell (width * height). Floor items use the
            // floor grid prefab; wall and along-the-wall items use the wall prefab. Each cell is
            // tinted with the item grid color and the root stays hidden until
            // SetCullingMode(true).
            RoomResourceManager res = SingletonMonoBehaviour<RoomResourceManager>.instance;
            RoomGridManager.GridObject gridData = new RoomGridManager.GridObject();
            for(int i = 0 ; i < _cullingGridObjects.Length ; i++ ){
                    switch(_itemType){
                    case RoomDefine.eItemType.Floor:
                            gridData._gameObject = res.AddChildGrid( _cullingGridRootObj , "Prefabs/Room/Parts/RoomGrid" , false );
                            break;
                    case RoomDefine.eItemType.Wall:
                    case RoomDefine.eItemType.AlongTheWall:
                            gridData._gameObject = res.AddChildGrid( _cullingGridRootObj , "Prefabs/Room/Parts/RoomGridWall" , false );
                            break;
                    // Other item types leave their array slots unset, and the tint step is skipped
                    // for them.
                    default:
                            continue;
                    }
                    gridData._uiSprite = gridData._gameObject.GetComponent<UISprite>();
                    gridData._uiSprite.color = RoomDefine.ITEM_GRID_COLOR;
                    _cullingGridObjects[i] = gridData;
            }

            // Along-the-wall items get one extra row of floor cells, width long. ChangeCullingType
            // passes them to the grid manager along with the wall cells.
            if(_itemType == RoomDefine.eItemType.AlongTheWall){
                    //壁際アイテムは床のグリッド1列分を後で当たり判定を増やす。向きによって変わるので、リアルタイム計算は高いので作成時に実施。
                    _cullingGridObjectsAdd = new RoomGridManager.GridObject[_width];
                    for(int i = 0 ; i < _cullingGridObjectsAdd.Length ; i++){
                            gridData._gameObject = res.AddChildGrid( _cullingGridRootObj , "Prefabs/Room/Parts/RoomGrid" , false );
                            gridData._uiSprite = gridData._gameObject.GetComponent<UISprite>();
                            gridData._uiSprite.color = RoomDefine.ITEM_GRID_COLOR;
                            _cullingGridObjectsAdd[i] = gridData;
                    }
            }

            //初期化
            _cullingGridRootObj.SetActive(false);
    }

    // カッティンググリッド モードの変更
    public void SetCullingMode(bool enable)
    {
            //状態が変わらなければ何もしない
            if(_cullingGridRootObj.activeSelf == enable) return;

            // Culling mode shows only the grid and hides the scale child (with its collider) and
            // the item root. Leaving the mode reverses this, and an unchanged request returns
            // early.
            if(enable){
                    _cullingGridRootObj.SetActive(true);
                    _itemScal.gameObject.SetActive(false);
                    _itemRootObj.SetActive(false);
                    //カリング
                    ChangeCullingType(dirType);
            }else{
                    _cullingGridRootObj.SetActive(false);
                    _itemScal.gameObject.SetActive(true);
                    _itemRootObj.SetActive(true);
            }
    }

    // カッティンググリッド 種類の変更
    private void ChangeCullingType(RoomDefine.DirType setDirType)
    {
            // Returns early when the grid has not been built yet.
            if(_cullingGridObjects == null){
                    return;
            }

            // The grid manager lays out the cells for the direction. Left mirrors the root with an
            // x scale of -1, and Right restores it.
            switch (_itemType){
            case RoomDefine.eItemType.Floor:
                    RoomSingleton<RoomGridManager>.instance.SetFloorGridSetting(_cullingGridObjects, _width, _height ,setDirType);
                    switch (setDirType) {
                    case RoomDefine.DirType.Right:
                            _cullingGridRootObj.transform.localScale = new Vector3( 1f ,  1f , 1f);
                            break;
                    case RoomDefine.DirType.Left:
                            _cullingGridRootObj.transform.localScale = new Vector3(-1f ,  1f , 1f);
                            break;
                    }
                    break;
            case RoomDefine.eItemType.Wall:
                    RoomSingleton<RoomGridManager>.instance.SetWallGridSetting(_cullingGridObjects, _width, _height ,setDirType);
                    switch (setDirType) {
                    case RoomDefine.DirType.Right:
                            _cullingGridRootObj.transform.localScale = new Vector3( 1f , 1f , 1f);
                            // Wall grids facing Right are shifted left and up by the width; for
                            // width 3 the root sits at (-96, 48, 1). Facing Left they sit at (0,
                            // 0, 1) and are mirrored.
                            _cullingGridRootObj.transform.localPosition = new Vector3( -32f * _width , 16f * _width , 1f);
                            break;
                    case RoomDefine.DirType.Left:
                            _cullingGridRootObj.transform.localScale = new Vector3(-1f , 1f , 1f);
                            _cullingGridRootObj.transform.localPosition = new Vector3( 0f , 0f , 1f);
                            break;
                    }
                    break;
            case RoomDefine.eItemType.AlongTheWall:
                    RoomSingleton<RoomGridManager>.instance.SetAlongTheWallSetting(_cullingGridObjectsAdd, _cullingGridObjects, _width, _height ,setDirType);
                    switch (setDirType) {
                    case RoomDefine.DirType.Right:
                            _cullingGridRootObj.transform.localScale = new Vector3( 1f , 1f , 1f);
                            _cullingGridRootObj.transform.localPosition = new Vector3( -32f * _width , 16f * _width , 1f);
                            break;
                    case RoomDefine.DirType.Left:
                            _cullingGridRootObj.transform.localScale = new Vector3(-1f , 1f , 1f);
                            _cullingGridRootObj.transform.localPosition = new Vector3( 0f , 0f , 1f);
                            break;
                    }
                    break;
            }
    }

    // カッティンググリッド モードなら true
    public bool IsCullingMode()
    {
            // The grid root's active flag is the culling-mode state.
            return _cullingGridRootObj.activeSelf;
    }

    /// <summary>
    /// Stores the depth, converts it into the z position of the scale child and passes it to the
    /// parts. The front part is drawn 2 above the base.
    /// </summary>
    public void SetSortDepth(int setDepth)
    {
            _nowDepth = setDepth;

            _itemScal.transform.localPosition = RoomUtil.DepthToPos(_itemScal.transform.localPosition , setDepth);

            //パーツにセット
            if(itemObject.IsBase()){
                    itemObject.baseObject.SetDepth(setDepth);
            }
            if(itemObject.IsFront()){
                    itemObject.frontObject.SetDepth(setDepth + 2);
            }
            // 機能付き音符以外の機能
            if(!flag.Get((int)eFlag.IsSettingFuncItem)){
                    // Attached objects get a depth in a band starting at 6500: 6500 + setDepth /
                    // 100 + 4 with integer division. For example, setDepth 12345 gives 6500 + 123
                    // + 4 = 6627.
                    SetObjectSortDepth(6500 + setDepth/100 + 4);
            }
    }

    /// <summary>
    /// ※派生クラス（オブジェクトがついたクラス）の時しか呼ばれない
    /// </summary>
	/// <param name="depth"></param>
    public virtual void SetObjectSortDepth(int depth)
    {
    }

	/// <summary>
	/// Sets the front part's depth with the same +2 offset as SetSortDepth, without touching the
	/// base or the stored depth.
	/// </summary>
	public void SetDepthFront(int setDepth)
	{
		// Fontマウント時のみ
		if(itemObject.IsFront()){
		itemObject.frontObject.SetDepth(setDepth + 2);
		}
	}
	
    /// <summary>
    /// 色の変更
    /// </summary>
    public override void SetColor(Color setColor)
    {
            // Applies the color to whichever of the base and front parts exist.
            if(_itemObject.IsBase()){
                    _itemObject.baseObject.SetColor(setColor);
            }
            if(_itemObject.IsFront()){
                    _itemObject.frontObject.SetColor(setColor);
            }
    }

		// 素材要素の変更
		void ChangeElement()
		{
			// Builds the parts under the scale child from the work data. Each existing part is
			// switched to the current item ID and level and positioned relative to _centerPos.
			_itemObject.Create( _workItemData , _itemScal.gameObject );
			int level = _workItemData._level;

			if(_itemObject.IsBase()){
				_itemObject.baseObject.ChangeObjectBase( _workItemData._itemID , level );
				_itemObject.baseObject.SetPos( _centerPos , _itemType , (int)_workItemData._masterItem.id , level );
			}
			if(_itemObject.IsFront()){
				_itemObject.frontObject.ChangeObjectFront( _workItemData._itemID , level );
				_itemObject.frontObject.SetPos( _centerPos , _itemType , (int)_workItemData._masterItem.id , level);
			}

			// Flagged function items start in the move or level-up animation. Other items play the
			// wait animation, switching to the select animation while a level-up is running.
			_itemObject.PlayWaitAnime();
			// フラグチェック
			if(flag.Get((int)eFlag.IsSettingFuncItem))
			{
				_itemObject.PlayMoveLvupAnimeEx();
			}
			else
			{
				_itemObject.PlayWaitAnime();
				// レベルアップ中なら選択アニメ(仮)
				if(IsNowLevelUp())
				{
					StartSelectAnime();
				}
			}

			//ランダム再生アニメーションフラグの生成
			_animeFlag = null;
			// One bit per random-animation position in the master data, all cleared. Indexes
			// beyond this count are treated as allowed by IsAnimeFlag.
			_animeFlag = new System.Collections.BitArray(_workItemData._masterAnime.animePos.Count);
			_animeFlag.SetAll(false);
		}
	
	    // レベルアップ用にセットし直す(座標はそのまま)
	    private void ChangeElementLvUp()
	    {
	            //キャラ関係の初期化
	            CharaForceWaitAI();
	            //Object削除
	            _itemObject.DestroyAll();
	
	            // Rebuilds the parts for the new level while keeping posNo and dirType. Characters
	            // are released and the old parts destroyed first, so nothing stays attached to
	            // destroyed objects.
	            ChangeElement();
	            SetPosNo(posNo);
	            MoveDirType(dirType);
	            // The collider is updated for the new item ID and level, since the footprint
	            // graphics may change on level-up.
	            _itemScal.UpdateCollider( _workItemData._itemID , _workItemData._level );
	
	            // The event is reset to WaitAIEvent so that SetAIEvent accepts new events again
	            // after the level-up.
	            _aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
	            ChangeState( RoomObjectBase.eState.WaitAI );
	    }
	
	    // パーツ非表示
	    private void HideParts()
	    {
            // Hides both parts; SetDrawParts calls it first and then re-enables the parts it
            // needs.
            if(_itemObject.IsBase()){
                    itemObject.baseObject.SetActive(false);
            }
            if(_itemObject.IsFront()){
                    itemObject.frontObject.SetActive(false);
            }
	    }
	
	    // パーツ Base側を描画
	    private void DrawPartsBase(RoomDefine.DirType setDirType)
	    {
            if(_itemObject.IsBase()){
                    itemObject.baseObject.SetActive(setDirType);
            }
	    }
	
	    // パーツ Front側を描画
	    private void DrawPartsFront(RoomDefine.DirType setDirType)
	    {
            if(_itemObject.IsFront()){
                    itemObject.frontObject.SetActive(setDirType);
            }
	    }
	
	    // parts指定で配置を変更
	    public void SetDrawParts(RoomDefine.DirType setDirType)
	    {
	            //面倒だから非表示にしとく
	            HideParts();
	
	            // drawParts comes from the master animation data: Base, Front or All. Any other
	            // value leaves both parts hidden.
	            switch(drawParts){
	            case RoomDefine.eDrawParts.Base:
	                    DrawPartsBase(setDirType);
	                    break;
	            case RoomDefine.eDrawParts.Front:
	                    DrawPartsFront(setDirType);
	                    break;
	            case RoomDefine.eDrawParts.All:
	                    DrawPartsBase(setDirType);
	                    DrawPartsFront(setDirType);
	                    break;
	            }
	    }
	
	    //スプライトアニメーションの再生
	    public void PlayAnime(string animeName , bool loop)
	    {
            // The animation is sent to every existing part with the same name and loop setting.
            if(_itemObject.IsBase()){
                    itemObject.baseObject.PlayAnime( animeName , loop );
            }
            if(_itemObject.IsFront()){
                    itemObject.frontObject.PlayAnime( animeName , loop );
            }
	    }
	
	    //上手くブレンドして再生する方法で再生
	    //新形態変形処理時用
	    public void PlayAnimeEx(string animeName , bool loop)
	    {
            // Same fan-out as PlayAnime, but through the parts' blended playback.
            if(_itemObject.IsBase()){
                    itemObject.baseObject.PlayAnimeEx( animeName , loop );
            }
            if(_itemObject.IsFront()){
                    itemObject.frontObject.PlayAnimeEx( animeName , loop );
            }
	    }
	
	    //スプライトアニメーションの再生
	    public void EntryAnime(string animeName , bool loop , float delay = 0)
	    {
            // Queues the animation on each existing part; the delay argument is not passed on, and
            // the parts receive 0.
            if(_itemObject.IsBase()){
                    itemObject.baseObject.EntryAnime( animeName , loop , 0 );
            }
            if(_itemObject.IsFront()){
                    itemObject.frontObject.EntryAnime( animeName , loop , 0 );
            }
	    }
	
	    // キャラから呼ばれるアニメーション演出
	    public void PlayAnimation(int aiNo , RoomDefine.eAnime anime , RoomDefine.DirType showDirType)
	    {
	            // 自分のステータスを変更
	            ChangeState( RoomObjectBase.eState.Animation );
	
	            //Spineを持っていた場合(spineが向かいあわせで分けているなら第二引数にdirTypeを求めなくては表示が0になった場合backSpineObj。もしかしたらreverseでいいか…)
	            if(_workItemData._masterAnime.IsBaseSpine())
	            {
	                    // The animation name is built from the master playAnimeId, the character
	                    // AI number and the animation kind. If the base Spine has no such clip,
	                    // the name is rebuilt with AI number 0 as a shared fallback; if that is
	                    // also missing, nothing plays.
	                    var animeName = RoomUtil.ToAnime((int)_workItemData._masterAnime.playAnimeId , aiNo, anime , RoomDefine.eAnimeDirType.Normal );
	
	                    if(bSpineObj.IsAnimation(animeName)){
	                            bGameObj.SetActive(true);
	                            bSpineObj.PlayAnime( animeName , false );
	                    }else{
	                            animeName = RoomUtil.ToAnime((int)_workItemData._masterAnime.playAnimeId , 0 , anime , RoomDefine.eAnimeDirType.Normal );
	                            if(bSpineObj.IsAnimation(animeName)){
	                                    bGameObj.SetActive(true);
	                                    bSpineObj.PlayAnime( animeName , false );
	                            }
	                    }
	            }
	            if(_workItemData._masterAnime.IsFrontSpine())
	            {
	                    var animeName = RoomUtil.ToAnime((int)_workItemData._masterAnime.playAnimeId , aiNo, anime , RoomDefine.eAnimeDirType.Normal );
	                    var frontObject = _itemObject.frontObject;
	
	                    // The front part is shown for the character's view direction, which may
	                    // differ from the item's own dirType.
	                    frontObject.SetActive(showDirType);
	
	                    // Reverse設定と向きでReverseよりか
	                    if(frontObject.IsReverse() == false && _workItemData._masterAnime.animeReverseType != RoomDefine.eAnimeReverseType.LR)
	                    {
	                            // For front parts that are not reversible and not of LR reverse
	                            // type, the part is unflipped when the view direction equals the
	                            // item direction, and mirrored on x otherwise.
	                            if(dirType == showDirType){
	                                    frontObject.GetGameObject(showDirType).transform.localScale = Vector3.one;
	                            }else{
	                                    frontObject.GetGameObject(showDirType).transform.localScale = RoomDefine.SCAL_REVERSE_X;
	                            }
	                    }
	
	                    if(fSpineObj.IsAnimation(animeName)){
	                            fGameObj.SetActive(true);
	                            fSpineObj.PlayAnime( animeName , false );
	                    }else{
	                            animeName = RoomUtil.ToAnime((int)_workItemData._masterAnime.playAnimeId , 0 , anime , RoomDefine.eAnimeDirType.Normal );
	                            if(fSpineObj.IsAnimation(animeName)){
	                                    fGameObj.SetActive(true);
	                                    fSpineObj.PlayAnime( animeName , false );
	                            }
	                    }
	            }
	    }
	
	    // 演出終了
	    public void StopAnimation()
	    {
	        // Returns from a character-driven animation to the wait animation and recomputes the
	        // depth from posNo and the footprint. SetDrawParts then restores the parts for the
	        // stored direction.
	        _itemObject.PlayWaitAnime();
	        SetDepth(RoomUtil.ItemPosNoToDepth(posNo, width, height));
	        //向きをもとに戻す
	        SetDrawParts(dirType);
	    }
	
		// WorkDataの更新(シリアルID変更時)
		public void UpdateSerialID( int serialID )
		{
			// The new serial ID is written first, so UpdateWorkItemData reads the matching record
			// from the data manager.
			_workItemData._serialID = serialID;
			UpdateWorkItemData();
		}
		
		// WorkDataの更新(共通)
		protected void UpdateWorkItemData( bool isSetSortNo = false )
		{
			// The data manager returns the current record for this item. Seven fields are copied
			// back one by one into the local copy, and the master data is then refreshed to match
			// the possibly changed item ID and level.
			RoomWorkTempItemSetData tempItemSetData = RoomSingleton<RoomDataManager>.instance.UpdateSetData( _workItemData , isSetSortNo );
			
			_workItemData._serialID			= tempItemSetData._serialID;
			_workItemData._itemID			= tempItemSetData._itemID;
			_workItemData._level			= tempItemSetData._level;
			_workItemData._levelUpStartTime	= tempItemSetData._levelUpStartTime;
			_workItemData._posNo			= tempItemSetData._posNo;
			_workItemData._dirType			= tempItemSetData._dirType;
			_workItemData._allReceiptSortNo = tempItemSetData._allReceiptSortNo;
			
			_workItemData.UpdateMasterData();
		}
		
		// WorkDataの更新(ソート番号のみ)
		public void UpdateWorkItemDataOnlySortNo()
		{
			// Takes only the sort number from the manager's setData entry keyed by this item's
			// serial ID.
			_workItemData._allReceiptSortNo = RoomSingleton<RoomDataManager>.instance.setData[_workItemData._serialID]._allReceiptSortNo;
		}
	
	    // パーツの方向と Directionを設定
		public void MoveDirType(RoomDefine.DirType setDirType)
		{


			// 親が反転してる場合には反転
			System.Action< bool > MoveDirTypeSub = delegate( bool isReverse)
			{
				// When the part reports itself as reversed, the scale child's scale follows the
				// root scale. Left gives an x scale of -1 and Right gives 1 on both.
				if(isReverse)
				{
					switch(setDirType)
					{
					case RoomDefine.DirType.Right:
						transform.localScale = Vector3.one;
						_itemScal.transform.localScale = Vector3.one;
						break;
					case RoomDefine.DirType.Left:
						transform.localScale = RoomDefine.SCAL_REVERSE_X;
						_itemScal.transform.localScale = RoomDefine.SCAL_REVERSE_X;
						break;
					}

					// Reverse時にObjScaleを合わせる
					_itemScal.transform.localScale = transform.localScale;
				}
				else
				{
					// Parts that are not reversed flip only the root, leaving the scale child's
					// scale unchanged.
					switch(setDirType)
					{
					case RoomDefine.DirType.Right:
						transform.localScale = Vector3.one;
						break;
					case RoomDefine.DirType.Left:
						transform.localScale = RoomDefine.SCAL_REVERSE_X;
						break;
					}
				}
			};
			
			// The reverse check uses the base part when there is one, otherwise the front part.
			// Each existing part is then activated for the direction before SetDrawParts filters
			// them by drawParts.
			if(_itemObject.IsBase()){
				MoveDirTypeSub(_itemObject.baseObject.IsReverse());
                                    _itemObject.baseObject.SetActive(setDirType);
				if(_itemObject.IsFront()){
						_itemObject.frontObject.SetActive(setDirType);
				}
			}else if(_itemObject.IsFront()){
				// Front-only items take their reverse setting from the front part.
				MoveDirTypeSub(_itemObject.frontObject.IsReverse());
					_itemObject.frontObject.SetActive(setDirType);
			}
			
			// Drawの設定
			SetDrawParts(setDirType);
	
	        // 目玉移動
			if(!flag.Get((int)eFlag.IsSettingFuncItem)){
				// ★親子付けしているので多段親は向きだけ反転して自分の座標はそのまま(流し込みましょう)
				UpdateObjectTransform( transform.localScale , ItemSizeToIconPos( setDirType , _width , _height ));
			}
	
	        //カリング
	        ChangeCullingType(setDirType);
	    }
	

	
        /// <summary>
        /// Receives the root scale and the icon offset from MoveDirType and passes them to the
        /// voice-text handler if one is attached. Subclasses can override it for their own objects.
        /// </summary>
        public virtual void UpdateObjectTransform(Vector2 scale , Vector2 pos)
	    {
			if (_funcVoiceText !=null)
			{
				_funcVoiceText.UpdateObjectTransform(scale, pos);
			}
    }


    // アイテムごとに毎回assetbundleがあるか調べていると重たいのでキャラのappearanceで一度だけやらせる
    private void LoadItemCharaAnimation()
    {
            // Loads the item's Spine animation once into the first useCharacterMax room
            // characters. It returns early when RoomUtil reports that no Spine animation exists
            // for this playAnimeId.
            RoomCharacterManager characterMgr = RoomSingleton<RoomCharacterManager>.instance;
            RoomCharacter[] charaAry = characterMgr.roomCharacter;

            int playAnimeId = (int)workItemData._masterAnime.playAnimeId;

            // 存在しないならスキップ
            if(RoomUtil.IsSpineAnimationLoad(playAnimeId) == false) return;

            for(int i = 0 ; i < characterMgr.useCharacterMax ; i++){
                    RoomCharacter chara = charaAry[i];

                    chara.LoadAnimation(playAnimeId);
            }
    }



    // レベルアップ終了時間の更新
    public virtual void UpdateLvupStartTime(long setLvupStartTime)
    {
    }

    // レベルアップ後のレベルで変更
    public virtual void UpdateLevel(int level)
    {
    }

    // CutBoardのみ使用
    public virtual void UpdateConnect()
    {
    }

    // レベルアップ残り時間の取得
    public long GetLevelUpRemainTime()
    {
			// フレーム落ちとか時間変更されたら裏で終わっていたとみなす
    	long time = TimeUtil.GetServerTimeStamp() - _workItemData._levelUpStartTime;
		// The value is the time elapsed since _levelUpStartTime, capped at the master levelUpTime.
		// For levelUpTime 600 and a start at 1000, a server time of 1300 gives 300, and 2000 gives
		// 600.
		if(time > (int)_workItemData._masterDetail.levelUpTime){
			time = (int)_workItemData._masterDetail.levelUpTime;
		}
    	return time;
    }

    // レベルアップ実際経過時間の取得
    public long GetLevelUpRealTime()
    {
    	// The capped elapsed time is subtracted from levelUpTime, so this reaches 0 once the
    	// level-up time has passed.
    	long time = (int)_workItemData._masterDetail.levelUpTime - GetLevelUpRemainTime();
    	return time;
	}

    // レベルアップ可能か
    public bool IsLevelUpPossible()
    {
		// A start time of 0 means no level-up is running. Otherwise the level-up can finish only
		// when the elapsed ratio is exactly 1, which the cap in GetLevelUpRemainTime produces once
		// the full time has elapsed.
		if(_workItemData._levelUpStartTime == 0)return false;
		if(GetLevelUpRemainTimeParsent() != 1)return false;
    	return true;
    }
	
    /// <summary>
    /// Any nonzero start time counts as a running level-up.
    /// </summary>
    public bool IsNowLevelUp()
    {
		if(_workItemData._levelUpStartTime == 0)return false;
    	return true;
    }

    /// <summary>
    /// Runs the subclass level-up hook only for items that are leveling up in the player's own
    /// room.
    /// </summary>
    public void IsMakeItemLevelupNow()
    {
            if(IsNowLevelUp() && IsMineRoom()){
                    UpdateLevelupNow();
            }
    }

    /// <summary>
    /// Empty hook that subclasses override to show a running level-up.
    /// </summary>
    public virtual void UpdateLevelupNow()
    {
    }

    // レベルアップ率 0-1 で取得
    public float GetLevelUpRemainTimeParsent()
    {
    	// Elapsed time divided by levelUpTime, in the range 0 to 1 because of the cap: 300 of 600
    	// gives 0.5.
    	return (float)GetLevelUpRemainTime() / (float)(int)_workItemData._masterDetail.levelUpTime;
    }

    //ビューワー側へのタッチ通知
    public void TouchExec()
    {
        // The scale bounce always plays. A Touch event is raised only when IsTapAnime finds tap
        // animations, and SetAIEvent may still ignore it.
        _itemScal.StartScalAnimation();

		//タップ時の再生アニメがあるか
		if(IsTapAnime()){
			//反応アニメの探索
            RoomObjectBase.AIEventParam aiEventParam;
			aiEventParam.eventType = RoomObjectBase.eAIEvent.Touch;
            SetAIEvent(ref aiEventParam);
        }
    }

    /// <summary>
    /// Plays the setup effect at depth 6600, centered on the footprint. The spot is the position of
    /// posNo plus half the vector to the opposite corner cell.
    /// </summary>
    public virtual void StartSetupAnimation()
    {
        _itemScal.StartScalAnimation();

        RoomEffect roomEffect = RoomSingleton<RoomEffectManager>.instance.GetEffectData(RoomDefine.eRoomEffectId.Setup , 6600);
        roomEffect.gameObject.SetActive(true);

        Vector2 pos    = Vector2.zero;
        Vector2 addPos = Vector2.zero;

        switch(_itemType){
        case RoomDefine.eItemType.Floor:
                roomEffect.spineAnimation.PlayAnime("01" , false);
                // For floor items, the arithmetic steps posNo by 1 per column and 16 per row.
                // Facing Right with width 2 and height 3, the corner is posNo - 1 + 32.
                pos = RoomUtil.FloorNoToPos(posNo);

                switch(dirType){
                case RoomDefine.DirType.Right:
                        addPos = (RoomUtil.FloorNoToPos(posNo - (width - 1) + 16 * (height-1))
                                          - RoomUtil.FloorNoToPos(posNo)) * 0.5f;
                        break;
                case RoomDefine.DirType.Left:
                        addPos = (RoomUtil.FloorNoToPos(posNo - (height - 1) + 16 * (width - 1))
                                                - RoomUtil.FloorNoToPos(posNo)) * 0.5f;
                        break;
                }

                // After the half offset, the effect is lowered by 32 units.
                pos += addPos;
                pos.y -= 32f;
                roomEffect.gameObject.transform.localPosition = pos;
                break;
        case RoomDefine.eItemType.Wall:
        case RoomDefine.eItemType.AlongTheWall:
                roomEffect.spineAnimation.PlayAnime("02" , false);
                // Wall positions step by 32 per row, so the corner is posNo + (width - 1) + 32 *
                // (height - 1). The effect is then offset 8 right and 64 down.
                pos    = RoomUtil.WallNoToPos(posNo);
                pos   += (RoomUtil.WallNoToPos(posNo + (width - 1) + 32 * (height-1))
                                  - RoomUtil.WallNoToPos(posNo)) * 0.5f;
                pos.x += 8f;
                pos.y -= 64f;
                roomEffect.gameObject.transform.localPosition = pos;
                break;
        }
    }

    /// <summary>
    /// Rebuilds the item at its new level, then starts one level-up effect per footprint cell
    /// (width * height, each at depth 6600) at that cell's floor position.
    /// </summary>
    public void LevelUpExec()
    {
            // レベルアップ後の配置に更新
            ChangeElementLvUp();
            _itemScal.StartScalAnimation();
            // エフェクトオブジェクトの用意
            List<RoomEffect> effectList = new List<RoomEffect>();

            for(int i = 0 , m = width*height ; i < m ; i++){
                    effectList.Add(RoomSingleton<RoomEffectManager>.instance.GetEffectData(RoomDefine.eRoomEffectId.LevelUp , 6600));
            }

            // workから全てのグリッドの要素数分取ってくる。
            switch(dirType){
            // Facing Right, effect i * height + j sits at posNo - i + 16 * j, for columns i <
            // width and rows j < height. Null effects are skipped.
            case RoomDefine.DirType.Right:
                    // draw_indexを求めるカウント変数
                    for(int i = 0 ; i < width ; i++){
                            for(int j = 0 ; j < height ; j++){
                                    // effectObjの変数
                                    RoomEffect roomEffect = effectList[i * height + j];
                                    if (roomEffect == null) continue;

                                    // エフェクトオブジェクトの取得
                                    roomEffect.gameObject.SetActive(true);

                                    // エフェクト再生
                                    roomEffect.spineAnimation.PlayAnime( "lvup_ef" , false );

                                    // 座標の指定
                                    roomEffect.gameObject.transform.localPosition = RoomUtil.FloorNoToPos(posNo-i + 16 *j);
                            }
                    }
                    break;
            // Facing Left, the roles swap. Effect i * width + j sits at posNo - (height - 1) + i +
            // 16 * j, for i < height and j < width.
            case RoomDefine.DirType.Left:
                    // draw_indexを求めるカウント変数
                    for(int i = 0 ; i < height ; i++){
                            for(int j = 0 ; j < width ; j++){
                                    // effectObjの変数
                                    RoomEffect roomEffect = effectList[i*width + j];
                                    if (roomEffect == null) continue;

                                    // エフェクトオブジェクトの取得
                                    roomEffect.gameObject.SetActive(true);

                                    // エフェクト再生
                                    roomEffect.spineAnimation.PlayAnime( "lvup_ef" , false );

                                    // 座標の指定
                                    roomEffect.gameObject.transform.localPosition = RoomUtil.FloorNoToPos(posNo - (height-1) + i + 16 *j);
                            }
                    }
                    break;
            }
    }


    // アイテムを動かす
    public void MoveOn()
    {
            // Lifts the item for moving. The collider is enabled and the occupancy flags at the
            // current position are removed, so the item does not block its own placement checks.
            _itemScal.ColliderOn();
            //格納フラグを降ろす
            RemoveFlag( posNo, dirType );
            //現在のdepthが無限大のままだと動かしたらまだ無限大なので強制書き換え
            SetDepth(7000);
            // The depth is forced to 7000 before MovePosNo, so the lifted item no longer keeps its
            // large initial depth value.
            MovePosNo( posNo );

			StartSelectAnime();
            // Characters using the item are sent back to WaitAI with their balloons reset. The
            // culling grid is turned off and all random-animation bits are cleared.
            CharaForceWaitAI(true);

            SetCullingMode( false );

            _animeFlag.SetAll(false);
    }

        /// <summary>
        /// Stops the select animation and releases characters, keeping the current position.
        /// </summary>
        public void CharaAnimeReset()
        {
            StopSelectAnime();
            CharaForceWaitAI();
        }

    // アイテムを下ろす
    public void MoveOff()
    {
            // Drops the item. The collider is turned off, SetPosNo places it at posNo, and the
            // select animation ends.
            _itemScal.ColliderOff();
            SetPosNo( posNo );
            StopSelectAnime();
    }

    /// <summary>
    /// Selection highlighting is green; SelectOff removes it.
    /// </summary>
    public void SelectOn()
    {
            EntryExecSelect(RoomDefine.eColor.Green);
    }

    public void SelectOff()
    {
            RemoveExecSelect();
    }


    //選択時のアニメーション
    public void StartSelectAnime()
    {
            // The item enters the LevelUp state with the event reset to WaitAIEvent. This state is
            // reused for the select animation.
            _aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
            ChangeState(RoomObjectBase.eState.LevelUp);

            //Spineだった場合
            if(_useCharaList.Count > 0){
                    _itemObject.PlayWaitAnime();
                    SetDrawParts(dirType);
            }

            // When characters are using the item, the wait animation is restored and the parts
            // redrawn first. In every case the move/level-up animation plays and the character
            // balloon is hidden.
            _itemObject.PlayMoveLvupAnimeEx();
            SetActiveCharaBalloon(false);
    }

    //選択解除時のアニメーション
    public void StopSelectAnime()
    {
        //専用机だったら動かさない
        if(_workItemData._funcType == RoomDefine.eItemFuncType.SoundBooth)return;

        //状態を元に戻す
        if(!IsNowLevelUp()){
                // SoundBooth items keep their state. Other items return to WaitAI unless a
                // level-up is running, which keeps them in LevelUp.
                _aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
                ChangeState(RoomObjectBase.eState.WaitAI);
        }
    }
    /// <summary>
    /// Duplicate character indexes are allowed here.
    /// </summary>
    public void AddUseCharaIndex(int index)
    {
            _useCharaList.Add(index);
    }
    public void RemoveUseCharaIndex(int index)
    {
            // Only the first occurrence is removed, and an index that is not present is ignored.
            int listIndex = _useCharaList.IndexOf(index);
            if(listIndex >= 0){
                    _useCharaList.RemoveAt(listIndex);
            }
    }

    //強制クリアする
    public void CharaForceWaitAI(bool balloonReset = false)
    {
    	// Stops the item's SE, sends every listed character to WaitAI and then empties the list.
    	// The item holds no users afterwards.
    	StopSe ();

		RoomCharacterManager mgr = RoomSingleton<RoomCharacterManager>.instance;
		for(int i = 0 ; i < _useCharaList.Count ; i++){
			int index = _useCharaList[i];
			mgr.ForceWaitAI(index , balloonReset);
		}

        _useCharaList.Clear();
    }

    /// <summary>
    /// Sets the bit for a random-animation position; indexes past the bit count are not guarded
    /// here.
    /// </summary>
    public void SetAnimeFlagOn(int animePosNo)
    {
            _animeFlag.Set(animePosNo , true);
    }

    public void SetAnimeFlagOff(int animePosNo)
    {
            _animeFlag.Set(animePosNo , false);
    }

    //ランダムアニメが可能か リサイズされた配置は不可能になる
    public virtual bool IsAnimeFlag(int animePosNo)
    {
            // The checks run in a fixed order. Indexes beyond the bit count are always allowed,
            // even for LR items; items whose animation reverse type is LR refuse all other
            // positions; otherwise the stored bit decides.
            if(_animeFlag.Count <= animePosNo){
                    return true;
            }
            //壁で左右反転する場合は全部使えない
            if(_workItemData._masterAnime.animeReverseType == RoomDefine.eAnimeReverseType.LR){
                    return false;
            }
            return _animeFlag.Get(animePosNo);
    }

    //ランダムアニメが全て不可能な状態か
    public bool IsAnimeFlagUseAll()
    {
            // Returns true as soon as any position bit is set, and false when all are clear.
            foreach(bool flag in _animeFlag){
                    if(flag)return true;
            }
            return false;
    }

    //Se再生
    public void PlaySe(string seName)
    {
        // The returned SE index is stored, so StopSe can stop this sound later.
        _seIndex = RoomUtil.PlayRoomSeAnime(seName , (int)_workItemData._masterAnime.seLoadNo);
    }

    // 外部からのAI変更
    public void SetAIEvent( ref AIEventParam aiEventParam )
    {
        // 指定イベント以下しか変更できない
        if( (int)_aiEventParam.eventType == (int)RoomObjectBase.eAIEvent.WaitAIEvent )
        {
            // Touchアニメ再生中はEventを変更させない
            if(_aiParam.state == RoomObjectBase.eState.Touch) {
                // An event is accepted only while the current event is WaitAIEvent, and not during
                // the Touch state. A pending event therefore holds until something resets the
                // event to WaitAIEvent.
                return;
            }

            // The parameter struct is copied by value into the item.
            _aiEventParam = aiEventParam;
        }
    }

    // イベント変更によるコールバック
    public bool RunAIEvent()
    {
        // Only a pending Touch event is handled here; it returns true so the caller knows an event
        // ran.
        if(_aiEventParam.eventType == RoomObjectBase.eAIEvent.Touch)
        {
            RunAIEventTouch();
            return true;
        }

        return false;
    }

    // イベント変更による六角(頭上アニメ中の吹き出しなど)
    public void RunAIEventTouch()
    {
		// Flagged function items ignore touch.
		if(flag.Get((int)eFlag.IsSettingFuncItem)){
			return;
		}

            // 強制的に変更
            _aiParam.state = RoomObjectBase.eState.Touch;

            //ステートコールバック
            ChangeState(RoomObjectBase.eState.Touch);

            // set tap animation
            List<ObscuredString> tapAnime = null;

            // ChihiroDesk and Producer items use the extension voice master's wait time and tap
            // list when an entry exists. All other items, or items without an entry, use 5 seconds
            // and the master animation tap list.
            switch(_workItemData._funcType){
            case RoomDefine.eItemFuncType.ChihiroDesk:
            case RoomDefine.eItemFuncType.Producer:
                    MasterRoomItemExtension masterRoomItemExtension = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension;
                    var voiceMaster = (masterRoomItemExtension != null) ? masterRoomItemExtension.GetItemMain<MasterRoomItemExtension.RoomItemExtensionVoiceText>(_workItemData._itemID) : null;
                    if(voiceMaster != null){
                        _aiParam.waitTime = voiceMaster.time;
                        tapAnime = voiceMaster.tapAnime;
                    }
                    break;
            }
            // The random index uses the int overload of Range, whose upper bound is exclusive, so
            // each entry of tapAnime can be chosen.
            if(tapAnime == null){
                    _aiParam.waitTime = 5f;
                    tapAnime = _workItemData._masterAnime.tapAnime;
            }

			// ランダムアニメーションの再生
            PlayAnime( tapAnime[UnityEngine.Random.Range( 0 , tapAnime.Count )] , false );
            // After the tap animation, the wait animation is queued, and the character balloon is
            // shown with its text.
            _itemObject.EntryWaitAnime();

            //キャラの吹き出し処理
            SetActiveCharaBalloon(true);
            SetCharaBalloonText();
    }

        //キャラの吹き出し生成
        public void CreateBalloon(RoomCharacterBalloon.eBalloonType type = RoomCharacterBalloon.eBalloonType.OTHER)
        {
    		// Flagged function items get no balloon.
    		if(flag.Get((int)eFlag.IsSettingFuncItem)){
    			return;
    		}
                // The balloon is created hidden under the item root and placed relative to the
                // base game object. It takes that object's y plus the BALLOON_POS offset, with x
                // doubled: a base x of 10 becomes 20.
                charaBalloon = RoomUtil.AddChildGetComponent< RoomCharacterBalloon >(itemRootObj, "Prefabs/Room/Parts/RoomCharacterBalloon", false);
                charaBalloon.gameObject.SetActive(false);
                charaBalloon.SetBalloonType(type , null);
                Vector3 pos = bGameObj.transform.localPosition;
                pos.y += RoomDefine.BALLOON_POS.y;
                pos.x *= 2;//ベースサーブが非表示なだけにしたいため
                charaBalloon.gameObject.transform.localPosition = pos;

                //吹き出しを管理に登録
                RoomSingleton<RoomBalloonManager>.instance.Entry( charaBalloon );
        }

        /// <summary>
        /// Does nothing when no balloon has been created.
        /// </summary>
        public void SetActiveCharaBalloon(bool active)
    {
            if(_charaBalloon != null){
                    _charaBalloon.gameObject.SetActive(active);
            }
    }

        //キャラの吹き出しに表示するテキスト
        protected virtual void SetCharaBalloonText()
		{
			// The balloon text comes from the voice-text handler if one is attached; subclasses
			// can override this method.
			if (_funcVoiceText != null)
			{
				_funcVoiceText.SetCharaBalloonText();
			}
    }
    //再生アニメの改変
    public void SetOldAnimeParam(int RandomPlayAnimeId , int RandomAiNo)
    {
            // Stores the last random animation ID and AI number; both start at -1 until set.
            _oldRandomPlayAnimeId = RandomPlayAnimeId;
            _oldRandomAiNo = RandomAiNo;
    }

    //タップ時の再生アニメがあるか
    private bool IsTapAnime()
    {
            // Only ChihiroDesk and Producer items can have tap animations. They use the voice
            // master's tap list when an entry exists and the master animation data otherwise;
            // every other function type returns false.
            switch(_workItemData._funcType){
            case RoomDefine.eItemFuncType.ChihiroDesk:
            case RoomDefine.eItemFuncType.Producer:
                MasterRoomItemExtension masterRoomItemExtension = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension;
                var voiceMaster = (masterRoomItemExtension != null) ? masterRoomItemExtension.GetItemMain<MasterRoomItemExtension.RoomItemExtensionVoiceText>(_workItemData._itemID) : null;
                if(voiceMaster != null) {
                    return voiceMaster.tapAnime.Count > 0;
                }
                else {
                    return _workItemData._masterAnime.IsTapAnime();
                }

            default:
                    return false;
            }
    }

    //レベルアップやプレイアニメが決まったフラグを落とす
    public void ResetLastSettingFlag()
    {
        // Clears all bits of the work record's last-setting flag at once.
        _workItemData._lastSettingFlag = 0;
    }

    //他の机へ移げないアイテムの出力順番設定
    public void SetAllReceiptSortNo(int no)
    {
        // Writes only the local work copy; UpdateWorkItemData writes this value back from the data
        // manager.
        _workItemData._allReceiptSortNo = no;
    }

        //SE停止
        public void StopSe()
        {
                // -1 marks that no SE is playing, so repeated calls stop nothing and the index is
                // reset after stopping.
                if(_seIndex != -1){
                        SingletonMonoBehaviour<AudioManager>.instance.StopSe(_seIndex);
                        _seIndex = -1;
                }
        }

        public delegate void CallBackUpdate();
        private RoomCharacterBalloon		_charaBalloon;
        private RoomItemFuncVoiceTextBase _funcVoiceText;

        /// <summary>
        /// Room-character indexes currently using this item, kept in order of addition.
        /// </summary>
        private List<int>					_useCharaList				= new List<int>();
        private int							_itemIndex;
        /// <summary>
        /// Random-animation availability, rebuilt by ChangeElement and cleared by MoveOn.
        /// </summary>
        private System.Collections.BitArray	_animeFlag;
        private RoomItemObject				_itemObject;
        /// <summary>
        /// Grid cells for the footprint, null until CreateCullingGrid runs; ChangeCullingType
        /// checks this.
        /// </summary>
        private RoomGridManager.GridObject[]_cullingGridObjects;
        /// <summary>
        /// Extra floor cells, allocated only for along-the-wall items.
        /// </summary>
        private RoomGridManager.GridObject[]_cullingGridObjectsAdd;
        /// <summary>
        /// Work record for this item. Position, direction, level and IDs are read through it, and
        /// UpdateWorkItemData refreshes it.
        /// </summary>
        protected RoomWorkTempItemSetData _workItemData;
        private RoomItemScale	_itemScal;
        private int				_height;
        private int				_width;

        private Vector3	_centerPos = Vector3.zero; //アイテムの中心点
        /// <summary>
        /// Both depths start at 99999999 until SetSortDepth or a subclass assigns them.
        /// </summary>
        private int		_baseDepth = 99999999;
        private int		_nowDepth  = 99999999;

		/// <summary>
		/// Set to the same 99999999 start value, and overwritten whenever posNo is written.
		/// </summary>
		private int		_movePosNo = 99999999;		//移動中の次のポスNo 
        private RoomDefine.eItemType _itemType;
        private GameObject _itemRootObj;
        private GameObject _cullingGridRootObj;
        private GameObject _itemScalObj;

        /// <summary>
        /// -1 means no SE is playing.
        /// </summary>
        private int _seIndex = -1;

        // 古いランダムアニメ情報
        private int _oldRandomPlayAnimeId = -1;
        /// <summary>
        /// -1 until SetOldAnimeParam is called.
        /// </summary>
        private int _oldRandomAiNo = -1;

    /// <summary>
    /// アイテムのフラグ (bits after RoomObjectBase.eFlag)
    /// </summary>
    public enum eItemFlag
    {
        /// <summary>
        /// Reuses the bit of the base flag IsChangeFloorNo, so this name and
        /// RoomObjectBase.eFlag.IsChangeFloorNo address the same bit.
        /// </summary>
        IS_CHANGE_FLOOR_NO = (int)RoomObjectBase.eFlag.IsChangeFloorNo,	// a bit of the flag array, which is sized RoomObjectBase.eFlag.Max
    }
}

}
