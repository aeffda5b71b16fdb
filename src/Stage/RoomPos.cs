/*
 * Stores an integer map cell position in two public mutable fields; as a struct it copies by value
 * and defaults to (0, 0).
 */
using UnityEngine;
using Stage;

//=============================================================
//!< @brief	 マップ座標値
//=============================================================
namespace Stage
{
	public struct RoomPos
	{
		public int _x;
		public int _y;

		public RoomPos( int x, int y )
		{
			_x = x; _y = y;
		}

	}	//!< RoomMap.cs class RoomPos
}
