/*
 * Static helpers for the room scene, with no state of their own; most read shared singletons such
 * as MasterDataManager, SceneManager and the audio and UI managers. Floor and wall cells are
 * stored as single row-major numbers, and the XY converters move between those numbers and grid
 * coordinates. The touch helpers clamp a touched cell so an item of a given size stays inside its
 * grid or wall face. The position helpers project cells into isometric screen coordinates, and the
 * depth and sort helpers are built on those positions, as ItemPosNoToDepth shows by chaining
 * FloorNoToPos into ObjectPosToDepth. The remaining helpers build animation, effect, sound and
 * texture names, format room-effect descriptions from master data, and decide whether sound
 * effects may load or play.
 */
namespace Stage {
	using UnityEngine;

	/// <summary>
	/// 座標計算等ユーティリティ.
	/// </summary>
	public class RoomUtil 
	{
		/// <summary>
		/// 床IDから床番号.
		/// </summary>
		/// <returns>床番号.</returns>
		/// <param name="x">床オブジェクトX座標.</param>
		/// <param name="y">床オブジェクトY座標.</param>
		public static int FloorXYToNo( int x, int y )
		{
			// Row-major packing: each y step moves one full row of FLOOR_MAX_X cells. If
			// FLOOR_MAX_X were 16, (3, 2) would give 3 + 32 = 35. Nothing is range-checked, so an
			// x at or past the row width spills into the next row's numbers.
			return x + (y * RoomDefine.FLOOR_MAX_X);
		}

		/// <summary>
		/// 床IDから床番号.
		/// </summary>
		/// <returns>床番号.</returns>
		/// <param name="roomPos">RoomPos.</param>
		public static int FloorXYToNo( RoomPos roomPos )
		{
			// Same packing as the int overload, reading the coordinates from the RoomPos fields.
			return roomPos._x + (roomPos._y * RoomDefine.FLOOR_MAX_X);
		}

		/// <summary>
		/// 床番号から購床オブジェクトXY.
		/// </summary>
		/// <returns>購床オブジェクトXY.</returns>
		/// <param name="floorNo">Floor no.</param>
		public static RoomPos FloorNoToXY( int floorNo )
		{
			RoomPos tResult;
			// The remainder gives the column and the integer quotient gives the row, so for a
			// non-negative number this reverses FloorXYToNo exactly. A negative number yields a
			// negative column, because C# % keeps the sign of the dividend.
			tResult._x = floorNo % RoomDefine.FLOOR_MAX_X;
			tResult._y = floorNo / RoomDefine.FLOOR_MAX_X;
			return tResult;
		}

		/// <summary>
		/// 壁IDから床番号.
		/// </summary>
		/// <returns>床番号.</returns>
		/// <param name="x">壁オブジェクトX座標.</param>
		/// <param name="y">壁オブジェクトY座標.</param>
		public static int WallXYToNo( int x, int y )
		{
			// Wall cells use the same row-major packing as floor cells, with WALL_MAX_X as the row
			// width.
			return x + (y * RoomDefine.WALL_MAX_X);
		}

		/// <summary>
		/// 壁IDから床番号.
		/// </summary>
		/// <returns>床番号.</returns>
		/// <param name="roomPos">RoomPos.</param>
		public static int WallXYToNo( RoomPos roomPos )
		{
			// RoomPos form of WallXYToNo, with the same packing.
			return roomPos._x + (roomPos._y * RoomDefine.WALL_MAX_X);
		}

		/// <summary>
		/// 床番号から購床オブジェクトXY.
		/// </summary>
		/// <returns>壁オブジェクトXY.</returns>
		/// <param name="wallNo">Wall no.</param>
		public static RoomPos WallNoToXY( int wallNo )
		{
			RoomPos tResult;
			// Inverse of WallXYToNo: the remainder is the column across both wall faces and the
			// quotient is the row.
			tResult._x = wallNo % RoomDefine.WALL_MAX_X;
			tResult._y = wallNo / RoomDefine.WALL_MAX_X;
			return tResult;
		}

		/// <summary>
		/// タッチした四角XY座標を最大移動できる範囲内に揃える.
		/// </summary>
		/// <returns>床番号.</returns>
		/// <param name="roomPos">XY座標.</param>
		/// <param name="dirType">Dir type.</param>
		/// <param name="itemWidth">Item width.</param>
		/// <param name="itemHeight">Item height.</param>
		public static int TouchXYToFloorNo( RoomPos roomPos, RoomDefine.DirType dirType, int itemWidth, int itemHeight )
		{
			int tX = roomPos._x;
			int tY = roomPos._y;
			// A Left-facing item reaches back toward lower x from its anchor, so the anchor x must
			// be at least itemWidth - 1. A touch at x = 0 with a width-3 item becomes x = 2. The y
			// clamp stops the item's height from running past FLOOR_MAX_Y.
			if ( dirType == RoomDefine.DirType.Left )	// 横向きだったら
			{
				if (tX < itemWidth) tX = itemWidth - 1;
				else if (tX >= RoomDefine.FLOOR_MAX_X) tX = RoomDefine.FLOOR_MAX_X - 1;
				if (tY < 0) tY = 0;
				else if (tY + itemHeight >= RoomDefine.FLOOR_MAX_Y) tY = RoomDefine.FLOOR_MAX_Y - itemHeight;
			}
			else	// 縦向きだったら
			{
				// Facing the other way rotates the footprint, so width and height swap roles: x is
				// limited by itemHeight and y by itemWidth.
				if( tX < itemHeight ) tX = itemHeight - 1;
				else if( tX >= RoomDefine.FLOOR_MAX_X ) tX = RoomDefine.FLOOR_MAX_X-1;
				if( tY < 0 ) tY = 0;
				else if( tY + itemWidth >= RoomDefine.FLOOR_MAX_Y ) tY= RoomDefine.FLOOR_MAX_Y-itemWidth;
			}
			// The clamped coordinates are packed as a floor number, so callers get a cell where
			// the whole footprint fits.
			return FloorXYToNo( tX, tY );
		}

		/// <summary>
		/// Turns a character tap, which may land outside the grid, into a floor number. When the
		/// grid cell is off an edge, the screen x (vec2.x) picks the row or column along that edge.
		/// </summary>
		public static int TouchXYToFloorNoChara( RoomPos roomPos, Vector2 vec2 )
		{
			int tX = roomPos._x;
			int tY = roomPos._y;

			// 論理的に存在しないゾーンにタップした場合の処理
			if( ( tX < 0 && tY < 0 ) || vec2.x + 512 < 0 )
			{
				return 0;
			}
			else if( ( tX >= RoomDefine.FLOOR_MAX_X && tY >= RoomDefine.FLOOR_MAX_Y ) || vec2.x > 512 )
			{
				return 255;
			}

			// Past the low-x edge, the row comes from the screen x shifted by 512 and split into
			// 32-unit bands. For example, vec2.x = -448 gives 64 / 32 = 2, so (0, 2).
			if( tX < 0 )
			{
				tX	= 0;
				tY	= (int)( ( vec2.x + 512 ) / 32 );
			}
			else if( tY < 0 )
			{
				tX = (int)( ( vec2.x + 512 ) / 32 );
				tY = 0;
			}

			// Past the high edge, x is pinned at 15 and the row comes from the unshifted screen x
			// in 32-unit bands; for example, vec2.x = 100 gives row 3.
			if( tX >= RoomDefine.FLOOR_MAX_X )
			{
				tX	= 15;
				tY	= (int)( vec2.x / 32 );
			}
			else if( tY >= RoomDefine.FLOOR_MAX_Y )
			{
				tX = (int)( vec2.x / 32 );
				tY = 15;
			}

			// A final clamp keeps both coordinates inside the grid whatever the edge mapping above
			// produced.
			if (tX < 0 ) tX = 0;
			if( tX >= RoomDefine.FLOOR_MAX_X ) tX = RoomDefine.FLOOR_MAX_X-1;
			if( tY < 0 ) tY = 0;
			if( tY >= RoomDefine.FLOOR_MAX_Y ) tY = RoomDefine.FLOOR_MAX_Y-1;

			return FloorXYToNo( tX, tY );
		}

		/// <summary>
		/// タッチした四角XY座標を最大移動できる範囲内に揃える.
		/// </summary>
		/// <returns>壁番号.</returns>
		/// <param name="roomPos">XY座標.</param>
		/// <param name="itemWidth">Item width.</param>
		/// <param name="itemHeight">Item height.</param>
		public static int TouchXYToWallNo( RoomPos roomPos, int itemWidth, int itemHeight )
		{
			// Wall rows are clamped so an item of itemHeight rows fits within 4 rows. The wall is
			// split at WALL_HALF_MAX_X into two faces, and the item is clamped to stay on
			// whichever face the touch x falls on, so it never straddles the split.
			int tX = roomPos._x;
			int tY = roomPos._y;
			if (tY < 0) tY = 0;
			else if (tY + itemHeight >= 4) tY = 4 - itemHeight;
			// At or right of the split, the item must start at or after WALL_HALF_MAX_X and end
			// before WALL_MAX_X.
			if( tX >= RoomDefine.WALL_HALF_MAX_X )
			{
				if (tX <= RoomDefine.WALL_HALF_MAX_X) tX = RoomDefine.WALL_HALF_MAX_X;
				else if (tX + itemWidth >= RoomDefine.WALL_MAX_X) tX = RoomDefine.WALL_MAX_X - itemWidth;
				return WallXYToNo( tX, tY );
			}
			else
			{
				// Left of the split, the item must start at or after 0 and end before
				// WALL_HALF_MAX_X.
				if (tX < 0) tX = 0;
				else if (tX + itemWidth >= RoomDefine.WALL_HALF_MAX_X) tX = RoomDefine.WALL_HALF_MAX_X - itemWidth;
				return WallXYToNo( tX, tY );
			}
		}

		/// <summary>
		/// 床アイテムが移動を元に戻したついでに床が外周にかかっていた場合に移動できる範囲内に戻す.
		/// </summary>
		/// <returns>床番号.</returns>
		/// <param name="floorNo">床番号.</param>
		/// <param name="dirType">Dir type.</param>
		/// <param name="itemWidth">Item width.</param>
		/// <param name="itemHeight">Item height.</param>
		public static int FloorNoToReverseNo( int floorNo, RoomDefine.DirType dirType, int itemWidth, int itemHeight )
		{
			// Unpacks the stored floor number and runs it through the touch clamp again, so a
			// reverted item whose footprint hangs past the edge is pulled back inside.
			return TouchXYToFloorNo( FloorNoToXY( floorNo ), dirType, itemWidth, itemHeight );
		}

		/// <summary>
		/// 床番号からゲーム座標.
		/// </summary>
		/// <returns>ゲーム座標.</returns>
		/// <param name="floorNo">Floor no.</param>
		public static Vector2 FloorNoToPos( int floorNo )
		{
			Vector2 pos = Vector2.zero;
			pos.x = -480f;
			pos.y = -16f;
			// Isometric projection from the origin (-480, -16): each step in column or row moves
			// half a tile to the right, and the screen y rises with the column and falls with the
			// row. Floor 0 maps to (-480, -16).
			pos.x += RoomDefine.FLOOR_HALF_WIDTH * ((floorNo % RoomDefine.FLOOR_MAX_X) + (floorNo / RoomDefine.FLOOR_MAX_X));
			pos.y += RoomDefine.FLOOR_HALF_HEIGHT * ((floorNo % RoomDefine.FLOOR_MAX_X) - (floorNo / RoomDefine.FLOOR_MAX_X));
			return pos;
		}

		/// <summary>
		/// 床XYからゲーム座標.
		/// </summary>
		/// <returns>ゲーム座標.</returns>
		/// <param name="x">床オブジェクトX座標.</param>
		/// <param name="y">床オブジェクトY座標.</param>
		public static Vector2 FloorXYToPos( int x, int y )
		{
			Vector2 tResult = Vector2.zero;
			// Same projection as FloorNoToPos but with no origin offset, so the result is relative
			// to cell (0, 0).
			tResult.x = RoomDefine.FLOOR_HALF_WIDTH * ( x + y );
			tResult.y = RoomDefine.FLOOR_HALF_HEIGHT * ( x - y );

			return tResult;
		}

		/// <summary>
		/// 壁番号からゲーム座標.
		/// </summary>
		/// <returns>ゲーム座標.</returns>
		/// <param name="wallNo">Wall no.</param>
		public static Vector2 WallNoToPos( int wallNo )
		{
			// The column and row are taken with a fixed width of 32 rather than WALL_MAX_X.
			int x = wallNo % 32;
			int y = wallNo / 32;
			Vector2 tResult = Vector2.zero;
			if (RoomUtil.WallNoToDirType(wallNo) == RoomDefine.DirType.Left)
			{
				// Left face: x starts at -512 and steps 32 per column, y climbs half as fast as x,
				// and each row drops 36. Wall 0 gives (-512, 256 - 256 + 144) = (-512, 144).
				tResult.x = (x * 32) - 512;
				tResult.y = 256 + (tResult.x * 0.5f) + 144;
				tResult.y -=  y * 36;
			}
			else
			{
				// Right face: x restarts at 0 from column 16 and y falls as x grows. Wall 16 gives
				// (0, 400), so the two faces meet at the top of the corner.
				tResult.x = ((x - 16) * 32);
				tResult.y = 256 - (tResult.x * 0.5f) + 144;
				tResult.y -= y * 36;
			}
			return tResult;
		}

		/// <summary>
		/// 壁番号からゲーム座標(+　サイズ考慮↑で最大値を取得).
		/// </summary>
		/// <returns>ゲーム座標.</returns>
		/// <param name="wallNo">Wall no.</param>
		public static Vector2 WallNoToPosEx( int wallNo,int sizeX )
		{
			// Right-face positions are pushed along the face by sizeX cells, by adding (sizeX *
			// 32, -sizeX * 16). Left-face positions are returned unchanged.
			Vector2 pos = WallNoToPos( wallNo );
			if( WallNoToDirType( wallNo ) == RoomDefine.DirType.Left )
			{
				return pos;
			}

			return pos + WallXYToPosRight( sizeX,0 );
		}
	
		/// <summary>
		/// 壁XYからゲーム座標(RIGHT面用).
		/// </summary>
		/// <returns>ゲーム座標.</returns>
		/// <param name="x">壁オブジェクトX座標.</param>
		/// <param name="y">壁オブジェクトY座標.</param>
		public static Vector2 WallXYToPosRight( int x, int y )
		{
			Vector2 tempPos = Vector2.zero;
			// Offset along the right face: 32 across and 16 down per column, plus 36 down per row,
			// matching the slope used in WallNoToPos.
			tempPos.x = x * 32;
			tempPos.y = -tempPos.x * 0.5f;
			tempPos.y -= y * 36f;
			return tempPos;
		}

		/// <summary>
		/// 壁XYからゲーム座標.
		/// </summary>
		/// <returns>ゲーム座標.</returns>
		/// <param name="x">壁オブジェクトX座標.</param>
		/// <param name="y">壁オブジェクトY座標.</param>
		public static Vector2 WallXYToLocalPos( int x, int y )
		{
			Vector2 tResult = Vector2.zero;
			// Same layout as WallNoToPos, but the face is chosen by comparing the column with
			// WALL_HALF_MAX_X instead of using WallNoToDirType.
			if( x < RoomDefine.WALL_HALF_MAX_X )
			{
				tResult.x = ( x * 32 ) - 512;
				tResult.y = 256 + ( tResult.x * 0.5f ) + 144;
				tResult.y -= y * 36;
			}
			else
			{
				tResult.x = ( ( x - RoomDefine.WALL_HALF_MAX_X ) * 32);
				tResult.y = 256 - ( tResult.x * 0.5f ) + 144;
				tResult.y -= y * 36;
			}

			return tResult;
		}

		/// <summary>
		/// 壁番号から向きを取得.
		/// </summary>
		/// <returns>向き.</returns>
		/// <param name="wallNo">Wall no.</param>
		public static RoomDefine.DirType WallNoToDirType( int wallNo )
		{
			// Blocks of 16 consecutive wall numbers alternate between faces: 0–15 are Left, 16–31
			// Right, 32–47 Left again.
			if (wallNo / 16 % 2 == 0)
			{
				return RoomDefine.DirType.Left;
			}
			else
			{
				return RoomDefine.DirType.Right;
			}
		}

		/// <summary>
		/// 画面座標のカメラ位置のワールド座標を返す
		/// </summary>
		/// <returns>ワールド座標.</returns>
		public static Vector3 ScreenWorldPointMax()
		{
			Vector3
				pos	= Vector3.zero;

			// Uses the screen's full pixel width and height, that is its top-right corner, with z
			// left at 0 for the camera conversion.
			pos.x = Screen.width;
			pos.y = Screen.height;
			return SceneManager.instance.mainCamera.ScreenToWorldPoint(pos);
		}

		/// <summary>
		/// 指定のスクリーン座標を拡縮等補正した座標に変換.
		/// </summary>
		/// <returns>座標.</returns>
		/// <param name="pos">Position.</param>
		public static Vector3 TouchWorldPos( Vector3 pos )
		{
			var obj = RoomResourceManager.instance.scalingGameObj.transform;

			// The order of steps undoes the room's display transform. World units are scaled by
			// half the UI root's active height, then the scaling object's local offset is removed,
			// then its local scale is divided out. The result is in that object's local space.
			Vector3 world = SceneManager.instance.mainCamera.ScreenToWorldPoint(pos);

			world.x *= SceneManager.instance.uiRoot.activeHeight * 0.5f;
			world.y *= SceneManager.instance.uiRoot.activeHeight * 0.5f;

			world.x -= obj.localPosition.x;
			world.y -= obj.localPosition.y;

			world.x /= (float)obj.localScale.x;
			world.y /= (float)obj.localScale.y;
			return world;
		}

        public static Vector3 TouchWorldCenterPos()
        {
            // Midpoint of the first two touches, each converted with TouchWorldPos, for example as
            // a pinch centre.
            return ToCenterPos( TouchWorldPos( TouchManager.instance.GetTouchPos(0) ), TouchWorldPos( TouchManager.instance.GetTouchPos(1) ) );
        }
        
        public static Vector3 ToCenterPos( Vector3 posA, Vector3 posB )
        {
            var centerPos = Vector3.zero;

            // Half the difference added to posB is the midpoint. z is left at zero.
            centerPos.x = (posA.x - posB.x)/2 + posB.x;
            centerPos.y = (posA.y - posB.y)/2 + posB.y;

            return centerPos;
        }

		/// <summary>
		/// キャラアニメーションキーから取得.
		/// </summary>
		/// <returns>キャラアニメーション名.</returns>
		/// <param name="animaId">Anima I.</param>
		/// <param name="spineSize">Spine size.</param>
		public static int GetCharaAnimationKey( int animaId, int spineSize  )
		{
			// Packs two values into one key. Keys stay unique only while spineSize is below 10000;
			// for example, (12, 1) gives 120001.
			return animaId * 10000 + spineSize;
		}

		/// <summary>
		/// キャラアニメ用IDから取得.
		/// </summary>
		/// <returns>ロード名.</returns>
		/// <param name="animaId">Anime identifier.</param>
		/// <param name="spineSize">Spine size.</param>
		public static string GetCharaAnimationLoadName( int animaId, int spineSize )
		{
			// The id is zero-padded to four digits, and a spineSize of 0 selects the "S" suffix
			// while any other size selects "N". For example, (12, 0) gives
			// "Room/Spine/Animation/SPCate0012S.cysp".
			return string.Format("Room/Spine/Animation/SPCate{0:0000}{1}.cysp", animaId, (spineSize == 0 ? "S" : "N") );
		}


		public static bool IsSpineAnimationLoad( int animeId )
		{
			// Only positive animation ids are loaded; zero and negatives report false.
			if( animeId <= 0 )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// アニメーション名を生成.
		/// </summary>
		/// <returns>アニメーション名.</returns>
		/// <param name="id">アイテムID.</param>
		/// <param name="aiNo">アニメNo.</param>
		/// <param name="anime">アニメーション種別.</param>
		/// <param name="animeDirType">アニメーション個別識別.</param>
		public static string ToAnime( int id, int aiNo, RoomDefine.eAnime anime, RoomDefine.eAnimeDirType animeDirType )
		{
			int alAnime = (int)anime;
			int alAnimeDirType = (int)animeDirType;
			// Each part is zero-padded to its field width, but wider values are not cut. For
			// example, (12, 5, anime 3, dir 1) gives "anime_0012_005_03_1".
			string name = string.Format( "anime_{0:0000}_{1:000}_{2:00}_{3:0}", id, aiNo, alAnime, alAnimeDirType );
			return name;
		}

		/// <summary>
		/// The ticket number goes into the third (anime) field of the fixed 2002 name; for example,
		/// 3 gives "anime_2002_000_03_0".
		/// </summary>
		public static string ToTicketAnime( int ticketNum )
		{
			// 2002_000_00_0
			string anime = string.Format( "anime_{0:0000}_{1:000}_{2:00}_{3:0}", 2002, 0, ticketNum, 0 );
			return anime;
		}

		public static string ToEffectAnime( int id, int animeId )
		{
			// For example, (7, 2) gives "SPE0007_02".
			return string.Format( "SPE{0:0000}_{1:00}", id, animeId );
		}

		/// <summary>
		/// ゲーム座標からデプス値を算出変換.
		/// </summary>
		/// <returns>z値.</returns>
		/// <param name="basePos">Base position.</param>
		/// <param name="depth">Depth.</param>
		public static Vector3 DepthToPos( Vector3 basePos, int depth )
		{
			// Only z changes: a depth of 100 gives z = -10, so larger depths sit nearer the camera
			// along negative z.
			basePos.z = -1f* depth * 0.1f;
			return basePos;
		}

		/// <summary>
		/// 壁からデプス.
		/// </summary>
		/// <returns>デプス.</returns>
		/// <param name="wallNo">Wall no.</param>
		public static int WallNoToDepth( int wallNo )
		{
			// Left face: depth falls as the column grows. Right face: depth grows with distance
			// past the split. Both lose one per row. For example, column 2, row 1 on the left
			// gives 997.
			RoomPos xy = RoomUtil.WallNoToXY( wallNo );

			if( xy._x < RoomDefine.WALL_HALF_MAX_X )
			{
				return 1000 - xy._y - xy._x;
			}
			return 1000 - xy._y + ( xy._x - RoomDefine.WALL_HALF_MAX_X);
		}

		/// <summary>
		/// アイテム大きさから深度値に変換(Order加算用).
		/// </summary>
		/// <returns>深度値.</returns>
		/// <param name="itemWidth">Item width.</param>
		/// <param name="itemHeight">Item height.</param>
		public static int ItemSizeToSortOrder( int itemWidth, int itemHeight )
		{
			// Adds 16 for every cell beyond 1 in each dimension; a 1x1 item adds 0 and a 2x3 item
			// adds 16 + 32 = 48.
			return ( itemWidth - 1 ) * 16 + ( itemHeight - 1 ) * 16;
		}

		/// <summary>
		/// アイテム大きさをXに変換.
		/// </summary>
		/// <returns>深度値.</returns>
		/// <param name="dirType">アイテム方向.</param>
		/// <param name="itemWidth">Item width.</param>
		/// <param name="itemHeight">Item height.</param>
		public static int ItemSizeToSortX( RoomDefine.DirType dirType, int itemWidth, int itemHeight )
		{
			if (dirType == RoomDefine.DirType.Left)
			{
				// Each extra width cell shifts by -32 and each extra height cell by +32. The Right
				// direction mirrors this, so a 2x1 item gives -32 facing Left and +32 facing
				// Right.
				return (itemWidth - 1) * -32 + (itemHeight - 1) * 32;
			}
			else
			{
				return (itemWidth - 1) * 32 + (itemHeight - 1) * -32;
			}

		}

		/// <summary>
		/// 床位置とアイテム大きさから深度値に.
		/// </summary>
		/// <returns>深度値.</returns>
		/// <param name="floorNo">Floor no.</param>
		/// <param name="dirType">Dir type.</param>
		/// <param name="itemWidth">Item width.</param>
		/// <param name="itemHeight">Item height.</param>
		public static int ItemPosNoToSortX( int floorNo, RoomDefine.DirType dirType, int itemWidth, int itemHeight )
		{
			// The projected x is shifted by 1024 before the size adjustment is added.
			int x = (int)FloorNoToPos( floorNo ).x + 1024;
			return x + ItemSizeToSortX( dirType, itemWidth, itemHeight );
		}
		
		/// <summary>
		/// 床位置とアイテム大きさから深度値に.
		/// </summary>
		/// <returns>深度値.</returns>
		/// <param name="floorNo">Floor no.</param>
		/// <param name="itemWidth">Item width.</param>
		/// <param name="itemHeight">Item height.</param>
		public static int ItemPosNoToDepth( int floorNo, int itemWidth, int itemHeight )
		{
			// Works from the tile's projected y plus 32. Written out, sizePos equals -(sortOrder +
			// 32) / 2 with truncation toward zero. A 1x1 item therefore sinks by 16 and a 2x2 item
			// by 32 before the value is turned into a depth.
			int pos = (int)FloorNoToPos( floorNo ).y + 32;
			int orderPos = pos - (ItemSizeToSortOrder( itemWidth, itemHeight ) + 32);
			int sizePos = (orderPos - pos) / 2;
			return ObjectPosToDepth( pos + sizePos );
		}

		/// <summary>
		/// キャラ座標から深度値に変換.
		/// </summary>
		/// <returns>深度値.</returns>
		public static int CharaPosToDepth( float charaPos )
		{
			// Characters use the same depth scale as items, with an extra offset of 16.
			return ObjectPosToDepth( charaPos, 16 );
		}

		private static int ObjectPosToDepth( float pos, int diff = 0 )
		{
            // Lower screen y gives a higher depth. For example, pos 0 with diff 0 gives 6500 -
            // 2560 = 3940, and the result is truncated toward zero.
            return (int)(6500 - (pos + 256 + diff)*10);;
		}

		/// <summary>
		/// 部屋アイテムエフェクトから説明文を取得.
		/// </summary>
		/// <returns>説明文.</returns>
		/// <param name="effectId">エフェクトID.</param>
		/// <param name="roomItemId">部屋アイテムID.</param>
		/// <param name="level">LVリスト用に指定Lv.十字DETAIL用には何らかのLV.</param>
		/// <param name="effectIndex">効果No.</param>
		public static string GetTextRoomEffect( int effectId, int roomItemId, int level, int effectIndex = 1, bool coloring = true )
		{
			string strCompText = string.Empty;
			string transTextBase = null;
			// This static text is used as a format that wraps the value text when coloring is on.
			// It is fetched before the zero-id check.
			string TOP_BKG_LIST_COLOR = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0098);

			// カード等の場合はエフェクトIDが０
			if (effectId == 0)
			{
				// An effect id of 0 gives an empty string, with no master lookups.
				return strCompText;
			}
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterRoomItemDetail masterRoomItemDetail = masterDataManager.masterRoomItemDetail;
			MasterRoomItemDetail.RoomItemDetail roomItemDetail = masterRoomItemDetail.GetDataFromIdLevel(roomItemId, level);
			MasterRoomEffect masterRoomEffect = masterDataManager.masterRoomEffect;
			MasterRoomEffect.RoomEffect roomEffect = masterRoomEffect.Get( effectId );
			// GetName takes a zero-based index, so effectIndex 1 reads entry 0.
			string effectText = (string)roomEffect.GetName(roomItemId, (effectIndex - 1));
			int value;
			// Any effectIndex other than 1 or 2, including 0 or 4, falls through to effectValue3.
			if( effectIndex == 1 )
			{
				value = (int)roomItemDetail.effectValue1;
			}
			else if( effectIndex == 2 )
			{
				value = (int)roomItemDetail.effectValue2;
			}
			else
			{
				value = (int)roomItemDetail.effectValue3;
			}

			// Effects 47 and 53 treat the value as a duration in seconds and render it with
			// PerseTime.
			if (effectId == 47) // 進化時間短縮
			{
				string timeValueText = null;
				timeValueText = PerseTime(value);
				if (coloring == true ) timeValueText = string.Format(TOP_BKG_LIST_COLOR, timeValueText);
				
				strCompText = string.Format(effectText, timeValueText);
			}
			else if (effectId == 49) // 進化能力値増加
			{
				int userstatus = 0;
				string statusText = null;
				// Values 11–14, 21–24 and 31–34 map to 1–4 by their last digit. Any other value
				// leaves 0 in the status text.
				if ((value == 11) || (value == 21) || (value == 31) )
				{
					userstatus = 1;
				}
				else if ((value == 12) || (value == 22) || (value == 32))
				{
					userstatus = 2;
				}
				else if ((value == 13) || (value == 23) || (value == 33))
				{
					userstatus = 3;
				}
				else if ((value == 14) || (value == 24) || (value == 34))
				{
					userstatus = 4;
				}
				transTextBase = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0094);
				statusText = string.Format(transTextBase, userstatus);
				if (coloring == true ) statusText = string.Format(TOP_BKG_LIST_COLOR, statusText);
				
				strCompText = string.Format(effectText, statusText);
			}
			else if (effectId == 53)
			{
				string timeValueText = null;
				timeValueText = PerseTime(value);
				if( coloring == true ) timeValueText = string.Format( TOP_BKG_LIST_COLOR, timeValueText );

				strCompText = string.Format( effectText, timeValueText );
			}
			else if( effectId == 55 )
			{
				int userstatus = 0;
				string statusText = null;
				// Effect 55 maps 51–54 to 1–4; other values leave 0.
				switch( value )
				{
					case 51: userstatus = 1; break;
					case 52: userstatus = 2; break;
					case 53: userstatus = 3; break;
					case 54: userstatus = 4; break;
				}
				transTextBase = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0094);
				statusText = string.Format(transTextBase, userstatus);
				if( coloring == true ) statusText = string.Format(TOP_BKG_LIST_COLOR, statusText);
				
				strCompText = string.Format( effectText, statusText);
			}
			else
			{
				// 変化後の（％や時間値が増減）小数点型の値の取得
				float toValue = 0;
				string valueText = null;
				// All remaining effects convert the raw value through the effect's own conversion,
				// then pick a text by id: 48, 54, or the shared default.
				toValue = roomEffect.GetToValueTypeEffectValue(value);
				if (effectId == 48) // 進化確率
				{
					transTextBase = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0096);
					valueText = string.Format(transTextBase, toValue);
				}
				else if (effectId == 54) // 評判
				{
					transTextBase = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0095);
					valueText = string.Format(transTextBase, toValue);
				}
				else
				{
					transTextBase = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0097);
					valueText = string.Format(transTextBase, toValue);
				}
				// The color wrap applies to the value part only, before it is inserted into the
				// effect text.
				if (coloring == true ) valueText = string.Format(TOP_BKG_LIST_COLOR, valueText);
				
				strCompText = string.Format(effectText, valueText);
			}
			return strCompText;
		}

		/// <summary>
		/// 部屋アイテムエフェクトから説明文を取得(改良版).
		/// </summary>
		/// <returns>説明文.</returns>
		/// <param name="effectId">エフェクトID.</param>
		/// <param name="roomItemId">部屋アイテムID.</param>
		/// <param name="level">LVリスト用に指定Lv.十字DETAIL用には何らかのLV.</param>
		/// <param name="effectIndex">効果No.</param>
		public static string GetTextRoomEffect( int effectId, int roomItemId, int level, int effectIndex , ref string strBase, ref string strValue )
		{
			// Same text as the coloring overload, never colored, and also returns the pieces:
			// strBase receives the effect template and strValue the formatted value. When effectId
			// is 0 both ref arguments are left as the caller passed them.
			string strCompText = string.Empty;
			string transTextBase = null;

			// カード等の場合はエフェクトIDが０
			if (effectId == 0)
			{
				return strCompText;
			}
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterRoomItemDetail masterRoomItemDetail = masterDataManager.masterRoomItemDetail;
			MasterRoomItemDetail.RoomItemDetail roomItemDetail = masterRoomItemDetail.GetDataFromIdLevel(roomItemId, level);
			MasterRoomEffect masterRoomEffect = masterDataManager.masterRoomEffect;
			MasterRoomEffect.RoomEffect roomEffect = masterRoomEffect.Get( effectId );
			string effectText = ( string )roomEffect.GetName(roomItemId, ( effectIndex - 1 ));
			// strBase is set before the value branch, so callers can rebuild or restyle the
			// sentence from the two pieces.
			strBase = effectText;
			int value;
			if( effectIndex == 1 )
			{
				value = (int)roomItemDetail.effectValue1;
			}
			else if( effectIndex == 2 )
			{
				value = (int)roomItemDetail.effectValue2;
			}
			else
			{
				value = ( int )roomItemDetail.effectValue3;
			}

			if (effectId == 47) // 進化時間短縮
			{
				// strValue receives the plain duration text, so a caller can style it separately.
				strValue = PerseTime(value);
				strCompText = string.Format( effectText, strValue );
			}
			else if (effectId == 49) // 進化能力値増加
			{
				int userstatus = 0;
				if ((value == 11) || (value == 21) || (value == 31) )
				{
					userstatus = 1;
				}
				else if ((value == 12) || (value == 22) || (value == 32))
				{
					userstatus = 2;
				}
				else if ((value == 13) || (value == 23) || (value == 33))
				{
					userstatus = 3;
				}
				else if ((value == 14) || (value == 24) || (value == 34))
				{
					userstatus = 4;
				}
				transTextBase = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0094);
				// Same 1–4 status mapping as the other overload, stored uncolored in strValue.
				strValue = string.Format( transTextBase, userstatus );
				strCompText = string.Format( effectText, strValue );
			}
			else if( effectId == 53 )
			{
				strValue = PerseTime( value );
				strCompText = string.Format( effectText, strValue );
			}
			else if( effectId == 55 )
			{
				int userstatus = 0;
				switch( value )
				{
					case 51: userstatus = 1; break;
					case 52: userstatus = 2; break;
					case 53: userstatus = 3; break;
					case 54: userstatus = 4; break;
				}
				transTextBase = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0094);
				strValue = string.Format( transTextBase, userstatus );
				strCompText = string.Format( effectText, strValue );
			}
			else
			{
				// 変化後の（％や時間値が増減）小数点型の値の取得
				float toValue = 0;
				// Converts the raw value with the effect's own rule before formatting, as in the
				// other overload.
				toValue = roomEffect.GetToValueTypeEffectValue(value);
				if (effectId == 48) // 進化確率
				{
					transTextBase = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0096);
					strValue = string.Format(transTextBase, toValue);
				}
				else if (effectId == 54) // 評判
				{
					transTextBase = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0095);
					strValue = string.Format( transTextBase, toValue );
				}
				else
				{
					transTextBase = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0097);
					strValue = string.Format( transTextBase, toValue );
				}
				strCompText = string.Format( effectText, strValue );
			}
			return strCompText;
		}

		/// <summary>
		/// Formats a duration in seconds. 0x15180 is 86400 (a day) and 0xe10 is 3600 (an hour). The
		/// units shown depend on the size and exactness of the value.
		/// </summary>
		public static string PerseTime(int parseTime)
		{
			string dayFormat = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0035);
			string hourFormat = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0036);
			string minuteFormat = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0037);
			string secondFormat = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0038);
			int day = parseTime / 86400;
			// dayHour is the hours left after whole days, hourMinute the minutes left after whole
			// hours and minuteSecond the seconds left after whole minutes.
			int dayHour = (parseTime - ((parseTime / 0x15180) * 0x15180)) / 0xe10;
			int hourMinute = (parseTime - ((parseTime / 0xe10) * 0xe10)) / 60;
			int minuteSecond = ((parseTime - ((parseTime / 60) * 60)) % 60) % 60;
			// Whole days print days only; this includes 0, which prints zero days.
			if ((parseTime % 0x15180) == 0)
			{
				return string.Format(dayFormat, day);
			}
			// Over a day on an exact hour prints days and hours: 90000 gives 1 day 1 hour.
			if ((parseTime > 0x15180) && ((parseTime % 0xe10) == 0))
			{
				return (string.Format(dayFormat, day) + string.Format(hourFormat, dayHour));
			}
			// Any other span over a day prints days, hours and minutes, with seconds dropped:
			// 90061 gives 1 day 1 hour 1 minute.
			if (parseTime > 0x15180)
			{
				return ((string.Format(dayFormat, day) + string.Format(hourFormat, dayHour)) + string.Format(minuteFormat, hourMinute));
			}
			// Under a day on an exact hour prints hours only, so 3600 gives 1 hour.
			if ((parseTime % 0xe10) == 0)
			{
				return string.Format(hourFormat, dayHour);
			}
			// Over an hour on an exact minute prints hours and minutes: 5400 gives 1 hour 30
			// minutes.
			if ((parseTime > 0xe10) && ((parseTime % 60) == 0))
			{
				return (string.Format(hourFormat, dayHour) + string.Format(minuteFormat, hourMinute));
			}
			// Any other span over an hour prints hours, minutes and seconds.
			if (parseTime > 0xe10)
			{
				return ((string.Format(hourFormat, dayHour) + string.Format(minuteFormat, hourMinute)) + string.Format(secondFormat, minuteSecond));
			}
			// Exact minutes under an hour print minutes only, so 60 gives 1 minute.
			if ((parseTime % 60) == 0)
			{
				return string.Format(minuteFormat, hourMinute);
			}
			// Over a minute prints minutes and seconds: 75 gives 1 minute 15 seconds.
			if (parseTime > 60)
			{
				return (string.Format(minuteFormat, hourMinute) + string.Format(secondFormat, minuteSecond));
			}
			// Anything shorter prints the raw value as seconds.
			return string.Format(secondFormat, parseTime);
		}
		
		/// <summary>
		/// プレハブを指定座標に表示.
		/// </summary>
		/// <returns>表示したゲームオブジェクト.</returns>
		/// <param name="prefab">表示したいプレハブ.</param>
		/// <param name="parent">表示する親.</param>
		/// <param name="posX">座標X.</param>
		/// <param name="posY">座標Y.</param>
		public static GameObject CreatePrefab( GameObject prefab, GameObject parent, float posX = 0, float posY = 0 )
		{
			GameObject tCreate;
			tCreate = GameObject.Instantiate( prefab );
			// SetParent with one argument keeps the world transform, so the local scale and
			// position are reset afterwards. Scale becomes one and x and y are set, while local z
			// keeps whatever the reparenting produced.
			tCreate.transform.SetParent( parent.transform );
			tCreate.SetActive( true );
			tCreate.transform.localScale = Vector3.one;
			Vector3 tPos = tCreate.transform.localPosition;
			tPos.x = posX;
			tPos.y = posY;
			tCreate.transform.localPosition = tPos;
			return tCreate;
		}

		/// <summary>
		/// 表示する要素の追加とComponent取得
		/// </summary>
		/// <returns>The child get component.</returns>
		/// <param name="parent">親オブジェクト.</param>
		/// <param name="path">使用するスライダーのパス.</param>
		/// <param name="loadFlag">読込フラグ.</param>
		/// <typeparam name="T">取得したいコンポーネント.</typeparam>
		public static T AddChildGetComponent< T >( GameObject parent, string path, bool loadFlag = true ) where T : Component
		{
			// Loads the prefab through ResourcesManager, instantiates it under the parent with
			// NGUITools.AddChild, and returns the requested component. Unity's GetComponent gives
			// null when the object lacks it.
			return NGUITools.AddChild( parent, SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<GameObject>( path, loadFlag, false ) ).GetComponent< T >();
		}

		// カードの種類によってパーツ画像切り替え制御付きのアイテム取得
		public static MasterRoomItem.RoomItem GetRoomItemConsiderationChangeItem(int roomItemId)
		{
			// The shop's new-item timestamp from work data is passed along so the master lookup
			// can choose the variant of the item.
			return SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataConsiderationChangeItem(roomItemId, (long)SingletonMonoBehaviour<WorkDataManager>.instance.roomData.shopNewTimeStampTime );
		}

		public static string GetItemRewardTextureName(GameDefine.eRewardType rewardType, int rewardId, string baseName)
		{
			// Maps a reward type to its texture path. RoomItem ids are padded to six digits, so id
			// 123 gives "Room/Icon/000123/<baseName>". Unlisted types return null.
			switch (rewardType)
			{
			case GameDefine.eRewardType.Money:
			case GameDefine.eRewardType.FriendPoint:
			case GameDefine.eRewardType.FreeJewel:
			case GameDefine.eRewardType.Item:
				return string.Format("Item/{0}", baseName);
			case GameDefine.eRewardType.Card:
				return string.Format("Card/{0}/card/{1}", rewardId, baseName);
			case GameDefine.eRewardType.RoomItem:
				return string.Format("Room/Icon/{0:D6}/{1}", rewardId, baseName);
			case GameDefine.eRewardType.LiveDetail:
			case GameDefine.eRewardType.LiveData:
				return string.Format("Jacket/{0}/{1}", rewardId, baseName);
			default:
				break;
			}
			return null;
		}

		/// <summary>
		/// エフェクトから特殊処理判断.
		/// </summary>
		/// <returns>機能タイプ.</returns>
		/// <param name="itemEffectId">エフェクトID.</param>
		/// <param name="roomItemId">部屋アイテムId.</param>
		public static RoomDefine.eItemFuncType EffectIdToFuncTypeMain( int itemEffectId, int roomItemId, bool levelEnable )
		{
			MasterRoomItemExtension.RoomItemExtension	roomItemExtensionData	= null;
			
			// The extension master is checked for null, so a missing table skips straight to the
			// effect id rules.
			if( SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension != null )
			{
				roomItemExtensionData = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension.GetItemMain( roomItemId );
			}

			// Precedence order: the extension's special id first, then the effect id, then the
			// room item id. Only when none of these match does levelEnable choose LevelUp over
			// Normal.
			if( roomItemExtensionData != null )
			{
				switch( ( Stage.Room.RoomItemSpecialId )(int)roomItemExtensionData.specialId )
				{
				case Stage.Room.RoomItemSpecialId.CihiroDesk:	// 千尋公式サイト
					return RoomDefine.eItemFuncType.ChihiroDesk;

				case Stage.Room.RoomItemSpecialId.Transparent:	// 透明
					return RoomDefine.eItemFuncType.Transparent;

				case Stage.Room.RoomItemSpecialId.RandamAppearance:	// 生産系
					return RoomDefine.eItemFuncType.Producer;

				case Stage.Room.RoomItemSpecialId.SoundBooth:	// サウンドブース
					return RoomDefine.eItemFuncType.SoundBooth;

				case Stage.Room.RoomItemSpecialId.Gift:
					return RoomDefine.eItemFuncType.Gift;
				}
			}

			// Three delivery box ids and three ticket board ids each collapse to one function
			// type.
			switch(( RoomDefine.eItemEffectID )itemEffectId )
			{
			case RoomDefine.eItemEffectID.DELIVERY_BOX1:
			case RoomDefine.eItemEffectID.DELIVERY_BOX2:
			case RoomDefine.eItemEffectID.DELIVERY_BOX3:
				return RoomDefine.eItemFuncType.DeliveryBox;

			case RoomDefine.eItemEffectID.TICKET_BOARD1:
			case RoomDefine.eItemEffectID.TICKET_BOARD2:
			case RoomDefine.eItemEffectID.TICKET_BOARD3:
				return RoomDefine.eItemFuncType.TicketBoard;

			case RoomDefine.eItemEffectID.GIFT:	// プレゼント
				return RoomDefine.eItemFuncType.Gift;

			case RoomDefine.eItemEffectID.SOUND_BOOTH:	// サウンドブース(検収用)
				return RoomDefine.eItemFuncType.SoundBooth;

			case RoomDefine.eItemEffectID.CPP_ADVENT:	// アドベント(検収用)
				return RoomDefine.eItemFuncType.Producer;
			}

			// Only reached when the effect id matched nothing, so a special effect wins over these
			// item ids.
			switch( ( RoomDefine.eChangeItemID )roomItemId )
			{
			case RoomDefine.eChangeItemID.ChihiroDesk:	// 千尋公式サイト
				return RoomDefine.eItemFuncType.ChihiroDesk;

			case RoomDefine.eChangeItemID.TransparentWall:	// 透明に変更できる壁系
			case RoomDefine.eChangeItemID.TransparentFloor:	// 透明に変更できる床系
				return RoomDefine.eItemFuncType.Transparent;

			default:
				if( levelEnable == true )
				{
					return RoomDefine.eItemFuncType.LevelUp;	// LVアップ(とりあえず)
				}
				break;
			}
			
			return RoomDefine.eItemFuncType.Normal;
		}

		/// <summary>
		/// エフェクトから特殊処理判断.
		/// </summary>
		/// <returns>機能タイプ.</returns>
		/// <param name="roomItem">部屋アイテム.</param>
		public static RoomDefine.eItemFuncType MasterToFuncType( MasterRoomItem.RoomItem roomItem )
		{
			// Tries the three effect ids in order and returns the first non-Normal result. If the
			// item has levels, the first call already returns at least LevelUp, so later effect
			// ids are not examined.
			int[] table = new int[]
			{
				( int )roomItem.effectID1,
				( int )roomItem.effectID2,
				( int )roomItem.effectID3
			};

			RoomDefine.eItemFuncType type = RoomDefine.eItemFuncType.Normal;

			for( int i = 0; i < table.Length; i ++ )
			{
				type = EffectIdToFuncTypeMain( table[ i ], ( int )roomItem.id, roomItem.IsLevel() );
				
				// 特殊処理
				if( type != RoomDefine.eItemFuncType.Normal )
				{
					return type;
				}
			}

			return type;
		}

		/// <summary>
		/// アニメーション名から任意のステータス要素(ID)を取得.
		/// </summary>
		/// <returns>値.</returns>
		/// <param name="animationName">アニメーション名.</param>
		/// <param name="type">取得したい部分.</param>
		public static int GetAnimationValue( string animationName, RoomDefine.eAnimeNumType type )
		{
			// data.end is passed as the length argument of Substring. An entry with start 5 and
			// end 4 would read "0012" from "anime_0012_005_03_1". int.Parse throws if that slice
			// is not a number.
			RoomAnimeNumTypeData data = RoomDefine.NUM_TYPE_DATA_TABLE[ type ];
			return int.Parse( animationName.Substring( data.start, data.end ) );
		}

		/// <summary>
		/// アニメ番号からアニメ識別番号に変換する
		/// </summary>
		/// <returns>アニメID.</returns>
		/// <param name="animeNo">アニメNo.6508の4桁.</param>
		public static int AnimeNoToAnimeIdx( int animeNo )
		{
			// For example, 6508 gives (10000 + 6508) * 100 + 1 = 1650801.
			return ( 10000 + animeNo ) * 100 + 1;
		}

		/// <summary>
		/// アイテムタイプから家具可否判定.
		/// </summary>
		/// <returns><c>true</c>, if touch item was ised, <c>false</c> otherwise.</returns>
		/// <param name="itemType">Item type.</param>
		public static bool IsTouchItem( RoomDefine.eItemType itemType )
		{
			// Only floor, wall and along-the-wall items count as touchable; every other type
			// returns false.
			switch( itemType )
			{
			case RoomDefine.eItemType.Floor:
			case RoomDefine.eItemType.Wall:
			case RoomDefine.eItemType.AlongTheWall:
				return true;
			}

			return false;
		}
	

		/// <summary>
		/// SEロードするか.
		/// </summary>
		/// <returns>The se load.</returns>
		public static bool IsSeLoad()
		{
			LocalData.OptionData option = SingletonMonoBehaviour<LocalData>.instance.option;
			// A volume of zero or the mute flag each alone stop sound effects from loading.
			if( option.seVolume == 0 || option.muteSe == true )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Voiceロードするか.
		/// </summary>
		/// <returns>The voice load.</returns>
		public static bool IsVoiceLoad()
		{
			LocalData.OptionData option = SingletonMonoBehaviour<LocalData>.instance.option;
			if( option.voiceVolume == 0 || option.muteVoice == true )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// シーン駆動中か.
		/// </summary>
		/// <returns><c>true</c>, if sound play was ised, <c>false</c> otherwise.</returns>
		public static bool IsSoundPlay()
		{
			// Sound is held back while the large title popup is active, the room-top tutorial help
			// is shown, or the tutorial texture manager is open.
			RoomUIManager ui = SingletonMonoBehaviour<RoomUIManager>.instance;
			if( ui.popupTitleL != null && ui.popupTitleL.IsActive() == true )
			{
				return false;
			}

			if( ui.IsTutorialView( TutorialDefine.eTutorialHelp.RoomTop ) == true )
			{
				return false;
			}

			TutorialTextureManager tutorial = SingletonMonoBehaviour<RoomUIManager>.instance.tutorialManager;
			if( tutorial != null && tutorial.IsOpen() == true )
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// ルームのSE',ロードしないなら-1.
		/// </summary>
		/// <returns>ID.</returns>
		/// <param name="seName">SE名.</param>
		public static int PlayRoomSeCommon( string seName )
		{
			// Plays only when both the loading check and the scene check pass, and returns -1
			// otherwise. isSeNew picks the shared "se_roomitem_common" sheet over the older
			// "se_roomitem" sheet.
			if( IsSeLoad() == true && IsSoundPlay() == true )
			{
				if( SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSeNew == true )
				{
					return SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( "se_roomitem_common", seName, false );
				}
				else
				{
					return SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( "se_roomitem", seName, false );
				}
			}
			return -1;
		}

		/// <summary>
		/// ルームアイテムのSE.
		/// </summary>
		/// <returns>ID.</returns>
		/// <param name="seName">SE名.</param>
		/// <param name="seLoadNo">キャラのSE.</param>
		public static int PlayRoomSeAnime( string seName, int seLoadNo )
		{
			if( IsSeLoad() == true && IsSoundPlay() == true )
			{
				if( SingletonMonoBehaviour<WorkDataManager>.instance.roomData.isSeNew == true )
				{
					// With the new sound effects, each item has its own sheet named by its
					// six-digit load number; 123 gives "se_roomitem_000123".
					return SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( string.Format( "se_roomitem_{0:D6}", seLoadNo ), seName, false );
				}
				else
				{
					return SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( "se_roomitem", seName, false );
				}
			}
			return -1;
		}

		/// <summary>
		/// ランダムのアニメ.
		/// </summary>
		/// <param name="spine">Spine.</param>
		public static void PlayRandomAnimationDef( SpineAnimation spine )
		{
			// UnityEngine's integer Random.Range excludes its upper bound, so this yields 0 to 5
			// and every case below can be chosen.
			switch( Random.Range( 0, 6 ) )
			{
			case 0:	// Hi
				spine.PlayAnime( "anime_9108_000_00_3", false );
				break;
			case 1:	// あれ?
				spine.PlayAnime( "anime_9104_000_00_3", false );
				break;
			case 2:	// ?
				spine.PlayAnime( "anime_9105_000_00_3", false );
				break;
			case 3:	// しっ!
				spine.PlayAnime( "anime_9110_000_00_3", false );
				break;
			case 4: // やったー!
				spine.PlayAnime( "anime_9111_000_00_3", false );
				break;
			case 5: // ワン!
				spine.PlayAnime( "anime_9109_000_00_3", false );
				break;
			}
		}

		public const int COUNTZERO = 0;
		public const int COUNTONE = 1;

		// ショップのアイテムカテゴリ
		public const int CATEGORY_101 = 101;
		public const int CATEGORY_102 = 102;
		public const int CATEGORY_103 = 103;
		public const int CATEGORY_104 = 104;
		public const int CATEGORY_201 = 201;
		public const int CATEGORY_202 = 202;
		public const int CATEGORY_203 = 203;
		public const int CATEGORY_301 = 301;
		public const int CATEGORY_302 = 302;
		public const int CATEGORY_303 = 303;
		public const int CATEGORY_901 = 901;
		public const int CATEGORY_902 = 902;
		public const int CATEGORY_903 = 903;

		// ルームの移動経路のマス数 (RoomDefine.MAP_DATA_LENGTH)
		public const int MAP_POS_X = RoomDefine.MAP_DATA_LENGTH;
		public const int MAP_POS_Y = RoomDefine.MAP_DATA_LENGTH;
		/// <summary>
		/// The route map is square, so its cell count is MAP_DATA_LENGTH squared, fixed at compile
		/// time.
		/// </summary>
		public const int MAP_POS_MAX = MAP_POS_X * MAP_POS_Y;
	}
}
