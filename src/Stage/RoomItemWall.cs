/*
 * Base behaviour for wall-mounted items, placed by a wall position number on a grid 32 cells wide.
 * Occupancy lives in RoomMapDataManager: AddPosFlag marks every width by height cell with the item
 * index, and RemoveFlag clears those cells. ChangePosNo clears the old cells before SetPosNo
 * writes the new ones. MovePosNo only moves the object for preview and leaves the flags alone,
 * while IsMovePosNo and IsMoveTempPosNo check occupancy and grid bounds.
 */
using UnityEngine;

namespace Stage{
public class RoomItemWall : RoomItemBase{

  public override RoomItemBase.eType type{
    get{ return RoomItemBase.eType.Wall;}
  }

  //! 配置する場所を変える
  public override void SetPosNo( int setPosNo )
  {
    // Writes flags at the new position without clearing the old ones, so an item that is already
    // placed should be moved through ChangePosNo.
    posNo = setPosNo;
    transform.localPosition = RoomUtil.WallNoToPosEx( posNo , width );
    AddPosFlag( setPosNo , dirType );
    dirType = dirType;
    SetDepth( RoomUtil.WallNoToDepth( setPosNo ) );
  }
  //! 配置する場所を変える
  public override void ChangePosNo( int setPosNo , RoomDefine.DirType setDirType , bool isNewItem)
  {
    // 新しいアイテムは処理しない。
    if( !isNewItem ){
      // This must run before posNo and dirType are overwritten, because it clears the cells of the
      // old placement; a new item has no cells written yet.
      RemoveFlag( posNo , dirType );
    }
    dirType = setDirType;
    posNo = setPosNo;
    SetPosNo( setPosNo );
    // ワークにも反映。
    UpdateWorkItemData( true );
  }
  // 移動するための座標を指定する
  public override void MovePosNo( int setPosNo )
  {
    // 壁の方向から２ライコールしない用にする。
    MoveDirType( RoomUtil.WallNoToDirType( setPosNo ) );
    // Only the transform and movePosNo change here; the occupancy flags stay at the old position
    // until ChangePosNo.
    Vector3 setPos = RoomUtil.WallNoToPosEx( setPosNo , width );
    setPos.z = -1000f;
    transform.localPosition = setPos;
    movePosNo = setPosNo;

    //アイテム拡縮
    itemScal.UpdateCollider( _workItemData._itemID , _workItemData._level );
  }
  //----------------------------------------
  // アイテムの大きさに対して、アイコンの表示位置を与えるオーバーライド関数
  //----------------------------------------
  protected override Vector2 ItemSizeToIconPos( RoomDefine.DirType dirType, int itemWidth, int itemHeight )
  {
    Vector2 returnVector = Vector2.zero;
    // The icon is shifted left by the x of the item's far corner, and y stays 0.
    returnVector.x -= RoomUtil.WallXYToPosRight( itemWidth - 1 , itemHeight - 1 ).x;
    return returnVector;
  }
  //! 衝突処理の書き込み
  public override void AddPosFlag( int setPosNo , RoomDefine.DirType setDirType )
  {
    RoomMapDataManager mapDataMgr = RoomSingleton<RoomMapDataManager>.instance;
    for( int xCnt = 0 ; xCnt < width ; xCnt++ ){
      for( int yCnt = 0 ; yCnt < height ; yCnt++ ){
        // Cells are addressed as posNo + x + y * 32, so width 2 and height 2 at 40 cover 40, 41,
        // 72 and 73.
        mapDataMgr.AddWallFlag( ( setPosNo + xCnt + yCnt * 32 ) , itemIndex );
      }
    }
    AddAnimeFlag( setPosNo , setDirType );
  }
  //! アニメーションFlag書き込み
  public override void AddAnimeFlag( int setPosNo , RoomDefine.DirType setDirType )
  {
  }
  //! 衝突処理の削除
  public override void RemoveFlag( int setPosNo , RoomDefine.DirType setDirType )
  {
    RoomMapDataManager mapDataMgr = RoomSingleton<RoomMapDataManager>.instance;
    for( int xCnt = 0 ; xCnt < width ; xCnt++ ){
      for( int yCnt = 0 ; yCnt < height ; yCnt++ ){
        mapDataMgr.RemoveWallFlag( ( setPosNo + xCnt + yCnt * 32 ) );
      }
    }
    RemoveAnimeWall( setPosNo , setDirType );
  }
  //! アニメーションFlag削除
  public void RemoveAnimeWall( int setWallNo , RoomDefine.DirType setDirType )
  {
  }
  //----------------------------------------
  //  描画深度設定
  //----------------------------------------
  protected override void SetDepth( int setDepth )
  {
    SetSortDepth( setDepth );
    // baseDepth keeps the value last passed in, alongside the applied sort depth.
    baseDepth = setDepth;
  }
  //----------------------------------------
  //  指定された座標にアイテムが存在するかの判定。
  //----------------------------------------
  //! 指定された位置に配置できるか
  public override bool IsMovePosNo( int setPosNo , RoomDefine.DirType setDirType )
  {
    RoomMapDataManager mapDataMgr = RoomSingleton<RoomMapDataManager>.instance;
    for( int xCnt = 0 ; xCnt < width ; xCnt++ ){
      for( int yCnt = 0 ; yCnt < height ; yCnt++ ){
        // Every covered cell must pass IsItem, and the first failure rejects the position.
        if( !mapDataMgr.IsItem( ( setPosNo + xCnt + yCnt * 32 ) ) ){
          return false;
        }
      }
    }
    return true;
  }

  //! 指定された位置に、配置したかを仮に判定する
  public override bool IsMoveTempPosNo( int setPosNo , RoomDefine.DirType setDirType )
  {
    if( RoomUtil.WallNoToDirType( setPosNo ) == RoomDefine.DirType.Left ){
      for( int xCnt = 0 ; xCnt < width ; xCnt++ ){
        for( int yCnt = 0 ; yCnt < height ; yCnt++ ){
          // Columns must stay below 32 and rows below 4; setPosNo 30 with width 3 reaches column
          // 32 and fails, while setPosNo 70 (row 2) with height 2 reaches row 3 and passes.
          if( 32 <= ( setPosNo % 32 ) + xCnt ){
            return false;
          }
          if( 4 <= ( setPosNo / 32 ) + yCnt ){
            return false;
          }
        }
      }
    }else{
      for( int xCnt = 0 ; xCnt < width ; xCnt++ ){
        for( int yCnt = 0 ; yCnt < height ; yCnt++ ){
          if( 32 <= ( setPosNo % 32 ) + xCnt ){
            return false;
          }
          if( 4 <= ( setPosNo / 32 ) + yCnt ){
            return false;
          }
        }
      }
    }

    return true;
  }

}


}
