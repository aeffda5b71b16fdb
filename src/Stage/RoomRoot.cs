/*
 * Finds where a room character can walk on the floor grid and the path to a chosen cell, with
 * cells numbered x + y * MAP_POS_X. SearchRange floods outward from the current cell with a step
 * budget, records each cell's remaining budget in a RoomRootRange, and lists reachable wait cells
 * in roomCanMoveNo. SearchRoot then climbs toward higher budgets from a target cell back to the
 * start and stores that path in roomRoot, so it relies on a SearchRange having run first.
 * GetMoveType compares a path entry with a cell number to pick a direction.
 */
using UnityEngine;

namespace Stage
{
    public class RoomRoot
    {
        private int	_roomCanMoveNum;
		private int	_roomRootMax;
        /// <summary>
        /// Only the first roomCanMoveNum entries are valid. InitRootRangeCost sets the rest to -1.
        /// </summary>
        private int[]					_roomCanMoveNo = new int [RoomUtil.MAP_POS_MAX];
		private int[]					_roomRoot = new int [RoomUtil.MAP_POS_MAX];
		/// <summary>
		/// Indexed [x, y], with one record per floor cell.
		/// </summary>
		private RoomRootRange[,]		_roomRootRange = new RoomRootRange[RoomUtil.MAP_POS_X,RoomUtil.MAP_POS_Y];

        public int[]	roomCanMoveNo		{ get { return _roomCanMoveNo; } }
		public int		roomCanMoveNum	{ get { return _roomCanMoveNum; } }
        public int[]	roomRoot			{ get { return _roomRoot; } }
		public int		roomRootMax		{ get { return _roomRootMax; } }

        public RoomRoot()
        {
			for (int count = 0; count < RoomUtil.MAP_POS_MAX; count++)
			{
                _roomRoot[count] = 0;
                _roomCanMoveNo[count] = 0;
			}
			for (int y = 0; y < RoomUtil.MAP_POS_Y; y++) 
			{
				for (int x = 0; x < RoomUtil.MAP_POS_X; x++)
				{
					_roomRootRange[x,y] = new RoomRootRange();
				}
			}
            Init();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            InitRootRange();
            InitRoot();
        }

        public void InitRootRange()
        {
            for(int y = 0; y < RoomUtil.MAP_POS_Y; y++)
            {
                for(int x = 0; x < RoomUtil.MAP_POS_X; x++)
                {
					// posNo gets the same x + y * MAP_POS_X numbering that callers use.
					_roomRootRange[x,y].Init(x + ( y * RoomUtil.MAP_POS_X ));
                }
            }
        }

		public void InitRootRangeCost()
		{
			for(int y = 0; y < RoomUtil.MAP_POS_Y; y++)
			{
				for(int x = 0; x < RoomUtil.MAP_POS_X; x++)
				{
					_roomRootRange [x, y].InitCost ();
				}
			}
			_roomCanMoveNum = 0;
			for(int count = 0; count < RoomUtil.MAP_POS_MAX; count++)
			{
				// ~0 is -1 and marks unused slots.
				_roomCanMoveNo [count] = ~0;
			}

		}

		public void InitRoot()
		{
			_roomRootMax = 0;
			for (int count = 0; count < RoomUtil.MAP_POS_MAX; count++) 
			{
				_roomRoot [count] = ~0;
			}
		}

        /// <summary>
        /// 移動範囲を探索
        /// </summary>
        /// <param name="nowNo">現在地</param>
        /// <param name="cost">移動コスト</param>
		public void SearchRange( int nowNo , int cost = 8 , bool isEscape = false)
        {
			InitRootRangeCost ();
			// Splits the cell number into x and y. If a row held 10 cells, cell 23 would give x 3,
			// y 2.
			StartSearchRange ( nowNo % RoomUtil.MAP_POS_X , nowNo / RoomUtil.MAP_POS_X , cost , isEscape );
        }

		private void StartSearchRange( int posX , int posY , int cost, bool isEscape )
		{
			RoomMapFloorData floorData = RoomSingleton<RoomMapDataManager>.instance.GetFloorData( posX , posY );
			// Escape mode skips the walk check, so the flood can pass through cells that are not
			// walkable.
			if( isEscape == false )
			{
				if( floorData.IsWalk() == false )
				{
					return;
				}
			}

			// A cell is revisited only when it is reached with a larger budget. This ends the
			// recursion and leaves each cell with the budget minus its shortest distance: with a
			// budget of 8, a neighbor holds 7.
			if( _roomRootRange [posX, posY].moveCost < cost ) 
			{
				// -1 means the cell is reached for the first time, so each wait cell enters the
				// list once.
				if( ( _roomRootRange [posX, posY].moveCost == ~0 ) && ( floorData.IsWait() == true ) )
				{
					_roomCanMoveNo [_roomCanMoveNum] = posX + ( posY * RoomUtil.MAP_POS_X );
					_roomCanMoveNum++;
				}
				_roomRootRange [posX, posY].moveCost = cost;
			} 
			else 
			{
				return;
			}

			// Cells reached with a budget of 0 are recorded but not expanded.
			if( 0 < cost )
			{
				if (0 < posY) {
					StartSearchRange ( posX , posY - 1 , cost - 1 , isEscape);
				}
				if (posY < ( RoomUtil.MAP_POS_Y - 1 ) ) {
					StartSearchRange ( posX , posY + 1 , cost - 1 , isEscape);
				}
				if (0 < posX) {
					StartSearchRange ( posX - 1 , posY , cost - 1 , isEscape );
				}
				if (posX < ( RoomUtil.MAP_POS_X - 1 ) )
				{
					StartSearchRange ( posX + 1 , posY , cost - 1 , isEscape );
				}
			}
		}
        
        /// <summary>
        /// 経路を探索
        /// </summary>
        /// <param name="trgNo">目的地</param>
        /// <returns>true ···	有効な経路になってる時</returns>
		public bool SearchRoot( int trgNo , bool isEscape = false)
        {
			InitRoot ();
			RoomMapFloorData floorData = RoomSingleton<RoomMapDataManager>.instance.GetFloorData ( trgNo % RoomUtil.MAP_POS_X , trgNo / RoomUtil.MAP_POS_X );

			if( isEscape == false )
			{
				// The target must be walkable, must be a wait cell and must have been reached by
				// the last flood. Escape mode drops only the walk requirement.
				if( ( floorData.IsFlag ( RoomMapFloorData.FlagType.Walk ) == false ) ||
					( floorData.IsFlag ( RoomMapFloorData.FlagType.Wait ) == false ) || 
					( _roomRootRange [trgNo % RoomUtil.MAP_POS_X , trgNo / RoomUtil.MAP_POS_X].moveCost < 0 ) )
				{
					return false;
				}
			}
			else
			{
				if( ( floorData.IsFlag ( RoomMapFloorData.FlagType.Wait ) == false ) || 
					( _roomRootRange [trgNo % RoomUtil.MAP_POS_X , trgNo / RoomUtil.MAP_POS_X].moveCost < 0 ) )
				{
					return false;
				}
			}

            int posX = trgNo % RoomUtil.MAP_POS_X;
            int posY = trgNo / RoomUtil.MAP_POS_X;
            int cost = _roomRootRange[posX,posY].moveCost;
            AddRoot(trgNo);
            // Each step must reach a cell holding at least one more budget. The start holds the
            // highest budget, so the walk ends there. Example: target 6, middle 7, start 8 give a
            // path of three cells listed target first.
            cost++;

            while(true)
            {
                // Neighbors are tried left, right, lower y, then higher y, and the first match
                // wins.
                if( ( 0 < posX ) && ( _roomRootRange[posX-1,posY].moveCost >= cost ) )
                {
                    posX--;
                    AddRoot(_roomRootRange[posX,posY].posNo);
                }
                else if( ( posX < ( RoomUtil.MAP_POS_X - 1 ) ) && ( _roomRootRange[posX+1,posY].moveCost >= cost ) )
                {
                    posX++;
                    AddRoot(_roomRootRange[posX,posY].posNo);
                }
                else if( ( 0 < posY ) && ( _roomRootRange[posX,posY-1].moveCost >= cost ) )
                {
                    posY--;
                    AddRoot(_roomRootRange[posX,posY].posNo);
                }
                else if( ( posY < RoomUtil.MAP_POS_Y - 1 ) && ( _roomRootRange[posX,posY+1].moveCost >= cost ) )
                {
                    posY++;
                    AddRoot(_roomRootRange[posX,posY].posNo);
                }
                else
                {
					// After this, roomRootMax is the index of the last entry (the start cell), not
					// the entry count. A target equal to the start leaves 0.
					_roomRootMax--;
                    return true;
                }
                cost++;
            }
        }

        /// <summary>
        /// 経路探索で見つけた経路を加える
        /// </summary>
        /// <param name="posNo">座標</param>
        private void AddRoot(int posNo)
        {
            _roomRoot[_roomRootMax] = posNo;
            _roomRootMax++;
        }

		public RoomCharacterMove.MoveType GetMoveType ( int posNo , int index )
		{
			// Compares the path entry with posNo by cell number. A difference of exactly one is
			// treated as horizontal. Any other difference gives Down when the entry is larger and
			// Up when it is smaller. Equal numbers also give Up.
			if ( _roomRoot[ index ] + 1 == posNo ) 
			{
				return RoomCharacterMove.MoveType.Right;
			} 
			else if ( _roomRoot[ index ] - 1 == posNo ) 
			{
				return RoomCharacterMove.MoveType.Left;
			} 
			else if ( _roomRoot[ index ] > posNo ) 
			{
				return RoomCharacterMove.MoveType.Down;
			} 
			else if ( _roomRoot[ index ] < posNo ) 
			{
				return RoomCharacterMove.MoveType.Up;
			}
			return RoomCharacterMove.MoveType.Up;
		}
    }

    public class RoomRootRange
    {
        public int posNo;
        public int moveCost;
        public RoomRootRange()
        {
            posNo = 0;
            // -1 marks a cell the last flood did not reach.
            moveCost = -1;
        }
        public void Init(int No)
        { 
            posNo = No;
            moveCost = -1;
        }
		public void InitCost()
		{
			moveCost = -1;
		}
    }
}
