/*
 * Abstract MonoBehaviour base for room objects that runs a state machine plus a list of per-frame
 * update handlers. Awake first chooses the per-frame routine and then calls EntryStateExec, where
 * derived classes register their states. Objects switch states with ChangeState. Handlers are
 * registered once in _updateDic and run only while they are also in _nowUpdateList. In another
 * player's room only the current state is updated; in the player's own room the active handlers
 * run first and then the state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
namespace Stage
{


public abstract class RoomObjectBase : MonoBehaviour
{
  /// <summary>
  /// The explicit layout fixes each field's offset: the enum state at 0, the float at 4, the ints
  /// at 8 to 16 and the bool at 20.
  /// </summary>
  [StructLayout(LayoutKind.Explicit)]
  public struct AIParam{
    [FieldOffset(0)]
    public eState state;//状態
    [FieldOffset(4)]
    public float waitTime;//次のアクションゆ予数時間
    [FieldOffset(8)]
    public int itemIndex;//出現元ID(出現物じゃないよ)
    [FieldOffset(12)]
    public int trgNo;//目標ナンバーかまだ未確定
    [FieldOffset(16)]
    public int itemAnimePosNo;//目標ナンバーかまだ未確定
    [FieldOffset(20)]
    public bool itemAnimeReverse;//アニメーションが逆向きか
  }
  [StructLayout(LayoutKind.Explicit)]
  public struct AIEventParam{
    [FieldOffset(0)]
    public eAIEvent eventType; //  設定されたイベント
  }

  //! 出現States
  public enum eAIEvent
  {
      WaitAIEvent,// AI間隔イベント待ち
      Voice,      // ボイス待ち
      Touch,      // タッチ待ち
      AnimeList,  // アニメーションリスト待ち

      EscapeItem,   //  近づいてくるアイテムから逃げる
      GivePresentStartWait,   // プレゼントもらう前の待機
      
      Max,
      /// <summary>
      /// None is an alias of WaitAIEvent, so both have the value 0.
      /// </summary>
      None = WaitAIEvent,
  }
  //! Flag種類
  public enum eFlag
  {
      IsHide,  // アイテムで、画面外にいる
      IsSettingFuncItem,
      IsChangeFloorNo,
      Max,
  }
  //! 状態種類
  public enum eState
  {
      None,  //なんにもしない。  状態切り替え時よくくる。
      StartWait,
      CommonLoadStart, //ロード開始
      WaitAI,//待機しながらAIの更新待ち
      Wait,//完全待ち
      Walk,
      EscapeWalk,  //  エサキャラから逃げる
      Animation,
      Voice,
      Touch,
      AnimeList,

      Item, //アイテム出現後

      CharaMove,//アイテム移動
      CharaMoveEnd,//アイテム移動し終わり
      CharaPanicMove,//慌ててアイテム移動
      CharaPanicMoveEnd,//慌ててアイテム移動し終わり
      ItemMove,//アイテムと共に移動

      ItemAnime,//アイテムアニメ
      ItemAnimeMultiWait,//アイテムアニメ(マルチなら待つ)
      ItemAnimeMultiRun,//アイテムアニメ(マルチなら再生)
      MoveHand,//手移動


      ForeverWait,  //! 永久待機

      RandomAnimation,

      LevelUp,        // レベルアップ中

      CharaGivePresentStartWait,   //! 左側に出現した待機状態  動作に対して挙動が違うのを確認した
      CharaGivePresent,
      CharaGivePresentEndWait,   //! 右側に出現した後の待機状態

      IdolPresentWait, // アイドルへのプレゼントの演出に移行中
      IdolPresentRun,  // アイドルへのプレゼントの演出中
      Max,
  }
  //! アップデート
  public enum eUpdate
  {
      Select,
      ItemLevelUp,
      ItemDeliveryBox,
      ItemTicketBoard,
      ItemGift,

  }

  public delegate void CallBackExec();

  // 派生
  public AIParam _aiParam;
  public AIEventParam _aiEventParam;

  private RoomStateBase _nowState;

  protected abstract void EntryStateExec();   // ステート登録。
  // flag 管理
  BitArray _flag = new BitArray( ( int )eFlag.Max );

  // アップデート制御用
  private Dictionary<eUpdate,RoomUpdateBase> _updateDic = new Dictionary<eUpdate,RoomUpdateBase>();
  /// <summary>
  /// Registered states by kind; ChangeState can only switch to kinds present here.
  /// </summary>
  private Dictionary<eState,RoomStateBase> _stateDic = new Dictionary<eState,RoomStateBase>();
  /// <summary>
  /// Active handlers, holding the same instances as _updateDic, run in the order they were added.
  /// </summary>
  private List<RoomUpdateBase> _nowUpdateList = new List<RoomUpdateBase>();
  private CallBackExec _callbackExec;

  public RoomObjectBase(){
    // Every object gets a Select handler at construction, so the select methods can index
    // _updateDic[eUpdate.Select] without a check.
    EntryUpdate( eUpdate.Select , new RoomUpdateSelect( this ) );
  }
  /// <summary>
  /// Returns the live BitArray of eFlag.Max bits, so callers change the flags in place.
  /// </summary>
  public BitArray flag{
    get{ return _flag;}
  }
  /// <summary>
  /// A struct property returns a copy, so changes must be made through the public _aiParam field.
  /// </summary>
  public AIParam aiParam{
      get{return _aiParam;}
  }
  public AIEventParam aiEventParam{
      get{return _aiEventParam;}
  }

  public List<RoomUpdateBase> nowUpdateList{
    get{ return _nowUpdateList; }
  }  
  public RoomStateBase nowState{
      get{return _nowState;}
  }
  protected CallBackExec callbackExec{
    set{ _callbackExec = value;}
    get{ return _callbackExec;  }
  }
  // 外部からの呼び出し
  // アップデートハンドリングクラスの設定
  public void EntryUpdate( eUpdate entryUpdate , RoomUpdateBase entryUpdateBase )
  {
      // Dictionary.Add throws on a duplicate key, so each update kind can be registered only once;
      // EntryState has the same rule.
      _updateDic.Add( entryUpdate , entryUpdateBase );
  }
  // ステート登録
  public void EntryState( eState entryState , RoomStateBase entryStateBase )
  {
      _stateDic.Add( entryState , entryStateBase );
  }
  // ステートが登録してあるか
  public bool IsStateContains( eState state )
  {
    return _stateDic.ContainsKey(state);
  }
  // アップデート削除
  public void RemoveUpdate( eUpdate removeUpdate )
  {
    if(_updateDic.ContainsKey( removeUpdate )){
      _updateDic.Remove( removeUpdate );
    }
  }

  // ステート削除
  public void RemoveState( eState removeState )
  {
      if( _stateDic.ContainsKey( removeState ) ){
          _stateDic.Remove( removeState );
      }
  }

  //ステート切り替え
  public void ChangeState( eState changeState )
  {
    // An unregistered state throws KeyNotFoundException; the state is recorded in _aiParam before
    // Init runs, so Init already sees the new value.
    _nowState = _stateDic[ changeState ];
    _aiParam.state = changeState;
    _nowState.Init();
  }
  public void ChangeState( eState changeState , System.Object obj )
  {
    _nowState = _stateDic[ changeState ];
    _aiParam.state = changeState;
    _nowState.Init( obj );
  }
  //ステート切り替え（今のステートを終了させる）
  public void ChangeStateNow( eState changeState )
  {
    // A current state is required here; its After runs before the next state's Init.
    _nowState.After();
    ChangeState( changeState );
  }
  //自分の部屋か
  public bool IsMineRoom(){
    return SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Mine;
  }

  void Awake()
  {
    // A routine set through callbackExec before Awake is kept; otherwise the current view decides
    // which routine runs.
    if ( _callbackExec == null )
    {
        if (!IsMineRoom())
        {
          _callbackExec = Exec;
        }
        else
        {
          _callbackExec = MineRoomExec;
        }
    }
    _aiEventParam.eventType = eAIEvent.WaitAIEvent;
    _aiParam.state = eState.StartWait;
    // States are registered last, after StartWait is recorded; _nowState stays null until
    // ChangeState, and in the player's own room a state must be set before the first Update.
    EntryStateExec();
  }
  // 更新
  void Update()
  {
    _callbackExec();
  }
  // エクスキュート
  private void Exec()
  {
    if(_nowState != null){
        _nowState.Update();
    }
  }

  //  自分の部屋の場合のExec
  protected virtual void MineRoomExec()
  {
    //各種アップデートのExec
    for ( int i = 0 , ie = _nowUpdateList.Count ; i < ie ; i++ )
    {
      // The count is read once before the loop, and handlers run in the order they were added,
      // before the current state updates.
      _nowUpdateList[ i ].Update();
    }
    _nowState.Update();
  }

  public virtual void SetColor( Color setColor ){
  }

//--------------------------
//  select系統
//--------------------------
  private void RemoveExec( eUpdate removeUpdate )
  {
    // Update kinds that were never registered are ignored.
    if( !_updateDic.ContainsKey( removeUpdate ) )
    {
      return;
    }
    for( int i = 0 , ie = _nowUpdateList.Count ; i < ie ; i++ )
    {
      // Entries are compared by reference, and only the first match is removed.
      if( _nowUpdateList[i] == _updateDic[ removeUpdate ] )
      {
        _nowUpdateList.RemoveAt(i);
        return;
      }
    }
  }

#region  // each Exec dedicated Method

  /// <summary>
  /// Appends without a duplicate check, so callers can use IsExecSelect to avoid adding Select
  /// twice.
  /// </summary>
  private void EntryExecUpdate( eUpdate type , RoomUpdateBase updateIns )
  {
    // updateDateから参照してListに追加する。
    _nowUpdateList.Add( updateIns );
  }
   //  点滅登録
  public void EntryExecSelect( RoomDefine.eColor colorType )
  {
    RoomUpdateSelect updateSelect = (RoomUpdateSelect)_updateDic[eUpdate.Select];
    // Init sets up the handler with the colour before it becomes active.
    updateSelect.Init( colorType );
    EntryExecUpdate( eUpdate.Select , updateSelect );
  }
   //  点滅削除
  public void RemoveExecSelect()
  {
    // The colour is reset to white so the object does not keep the last flash colour.
    SetColor(Color.white);
    RemoveExec(  eUpdate.Select );
  }
   //  点滅系統は既に登録されているか
  public bool IsExecSelect()
  {
    for( int i = 0 , ie = _nowUpdateList.Count ; i < ie ; i++ )
    {
      if( _nowUpdateList[i] == _updateDic[ eUpdate.Select ] )
      {
        return true;
      }
    }
    return false;
  }
    //  テクスチャ色の色指定を行う
   public void UpdateExecSelect( RoomDefine.eColor colorType )
  {
    // テクスチャを点滅させる
    RoomUpdateSelect select = (RoomUpdateSelect)_updateDic[ eUpdate.Select ];

    // This changes only the flash colour, whether or not the Select handler is currently active.
    select.flashingColor.colorType = colorType;
  }

   //  レベルアップ登録
  public void EntryExecItemLeveUp( int itemIndex )
  {
    // ItemLevelUp must be registered, or the indexer throws.
    RoomUpdateItemLevelUp updateItemLevelUp = (RoomUpdateItemLevelUp)_updateDic[ eUpdate.ItemLevelUp ];
    updateItemLevelUp.Init( itemIndex );
    updateItemLevelUp.SetActiveLevelUpGauge(true);
    EntryExecUpdate( eUpdate.ItemLevelUp , updateItemLevelUp );

    RoomItemManager rim = RoomSingleton<RoomItemManager>.instance;
    // The manager records which item is levelling up, and the delivery box and ticket board
    // handlers are taken off the list while it runs.
    rim.nowLvupItemIndex = itemIndex;
    //平行して動かしてはいけない更新を削除する
    RemoveExecItemDeliveryBox();
    RemoveExecItemTicketBoard();
  }
   //  レベルアップ削除
  public void RemoveExecItemLeveUp()
  {
    RoomUpdateItemLevelUp updateItemLevelUp = (RoomUpdateItemLevelUp)_updateDic[ eUpdate.ItemLevelUp ];
    updateItemLevelUp.SetActiveLevelUpGauge(false);
    RemoveExec(  eUpdate.ItemLevelUp );
    RoomItemManager rim = RoomSingleton<RoomItemManager>.instance;
    // Both level-up indices return to -1, and the delivery box and ticket board handlers are added
    // again, each only if registered, even if they were not active before the level-up.
    rim.nowLvupItemIndex = -1;
    rim.nowLvupItemIndexOtherRoom = -1;

    //削除したら復活させる
    EntryExecItemDeliveryBox();
    EntryExecItemTicketBoard();
  }

   //  配達箱チャージ登録
  public void EntryExecItemDeliveryBox()
  {
    // 配達箱以外登録しない
    if( !_updateDic.ContainsKey( eUpdate.ItemDeliveryBox ) )
    {
      // Objects without this handler kind leave the active list unchanged; the ticket board and
      // gift methods follow the same rule.
      return;
    }
    RoomUpdateDeliveryBox updateItemDeliveryBox = (RoomUpdateDeliveryBox)_updateDic[ eUpdate.ItemDeliveryBox ];
    EntryExecUpdate( eUpdate.ItemDeliveryBox , updateItemDeliveryBox );
  }
   //  配達箱チャージ削除
  public void RemoveExecItemDeliveryBox()
  {
    RemoveExec(  eUpdate.ItemDeliveryBox );
  }

   //  掲示板登録
  public void EntryExecItemTicketBoard()
  {
    // 掲示板以外登録しない
    if( !_updateDic.ContainsKey( eUpdate.ItemTicketBoard ) )
    {
      return;
    }
    RoomUpdateTicketBoard updateItemTicketBoard = (RoomUpdateTicketBoard)_updateDic[ eUpdate.ItemTicketBoard ];
    EntryExecUpdate( eUpdate.ItemTicketBoard , updateItemTicketBoard );
  }

   //  掲示板削除
  public void RemoveExecItemTicketBoard()
  {
    RemoveExec(  eUpdate.ItemTicketBoard );
  }

   //  プレゼントイベント登録
  public void EntryExecItemGift()
  {
    // プレゼントイベント以外登録しない
    if( !_updateDic.ContainsKey( eUpdate.ItemGift ) )
    {
      return;
    }
    RoomUpdateGift updateSpecialGift = (RoomUpdateGift)_updateDic[ eUpdate.ItemGift ];
    EntryExecUpdate( eUpdate.ItemGift , updateSpecialGift );
  }
   //  プレゼントイベント削除
  public void RemoveExecItemGift()
  {
    // Has no effect unless the gift handler is registered and currently in the active list.
    RemoveExec(  eUpdate.ItemGift );
  }
#endregion
}


}
