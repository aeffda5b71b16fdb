/*
 * Wall item variant that claims a row of floor cells next to the wall as well as the wall cells
 * claimed by RoomItemWall. AddPosFlag and RemoveFlag call the base first, so wall marks and floor
 * marks are written and cleared together. IsMovePosNo adds a walkability check on those floor
 * cells once the base wall check has passed.
 */
using UnityEngine;

namespace Stage{
public class RoomItemAlongTheWall : RoomItemWall
{
  public override RoomItemBase.eType type{
    get{ return RoomItemBase.eType.AlongTheWall;}
  }

  //! 衝突処理の書き込み
  public override void AddPosFlag( int setPosNo , RoomDefine.DirType setDirType )
  {
    // The base writes the wall cells first; the switch below then marks width floor cells with
    // this item's index.
    base.AddPosFlag( setPosNo , setDirType );
    RoomMapDataManager mapDataMgr = RoomSingleton<RoomMapDataManager>.instance;
    switch( setDirType ){
        case RoomDefine.DirType.Right:
          for( int xCnt = 0 ; xCnt < width ; xCnt++ ){
            // For the Right direction, setPosNo 20 with xCnt 1 gives (20 - 16 + 1) * 16 + 16 - 1 =
            // 95.
            mapDataMgr.AddFloorFlag( ( setPosNo - 16 + xCnt ) * 16 + 16 - 1 , itemIndex );
          }
          break;
        case RoomDefine.DirType.Left:
          for( int xCnt = 0 ; xCnt < width ; xCnt++ ){
            mapDataMgr.AddFloorFlag( setPosNo + xCnt , itemIndex );
          }
          break;
    }

  }
  //! 衝突処理の削除
  public override void RemoveFlag( int setPosNo , RoomDefine.DirType setDirType )
  {
    base.RemoveFlag( setPosNo , setDirType );
    RoomMapDataManager mapDataMgr = RoomSingleton<RoomMapDataManager>.instance;
    for( int xCnt = 0 ; xCnt < width ; xCnt++ ){
      // Floor cells are recomputed from the position alone by WallTheAlongeFloorNo; the direction
      // does not pick the formula.
      mapDataMgr.RemoveFloorFlag( WallTheAlongeFloorNo( setPosNo , setDirType , xCnt ) );
    }
  }
  //! 指定された位置に設置できるか
  public override bool IsMovePosNo( int setPosNo , RoomDefine.DirType setDirType )
  {
    // 前の判定があれば。
    if( !base.IsMovePosNo( setPosNo , setDirType ) ){
      return false;
    }
    RoomMapDataManager mapDataMgr = RoomSingleton<RoomMapDataManager>.instance;
    for( int xCnt = 0 ; xCnt < width ; xCnt++ ){
      // A single floor cell that IsWalk rejects blocks the whole placement.
      if(!mapDataMgr.IsWalk( WallTheAlongeFloorNo( setPosNo , setDirType , xCnt ) ) ){
        return false;
      }
    }
    return true;
  }
  //! 指定された位置に、配置したかを仮に判定する
  public override bool IsMoveTempPosNo( int setPosNo , RoomDefine.DirType setDirType )
  {
    // 前の判定があれば。
    if( !base.IsMoveTempPosNo( setPosNo , setDirType ) ){
      return false;
    }

    return true;
  }

  private int WallTheAlongeFloorNo( int setPosNo , RoomDefine.DirType setDirType , int x )
  {
    // Positions below 16 step by one per x, so 3 with x 2 gives 5; larger positions use the same
    // stride-16 formula as the Right case in AddPosFlag.
    if( setPosNo < 16 ){
      return ( setPosNo + x );
    }else if( 0 <= setPosNo ){
      return ( setPosNo - 16 + x ) * 16 + 16 - 1;
    }
    return -1;
  }

}


}
