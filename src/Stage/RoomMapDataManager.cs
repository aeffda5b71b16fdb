namespace Stage
{
	/// <summary>
	/// ルームのマップ情報（床・壁・アニメ地点）
	/// </summary>
	public partial class RoomMapDataManager : RoomSingleton<RoomMapDataManager>
	{
		private RoomMapFloorData[,] _roomMapFloorData = new RoomMapFloorData[RoomDefine.MAP_DATA_LENGTH, RoomDefine.MAP_DATA_LENGTH];
		private RoomMapWallData[] _roomMapWallData = new RoomMapWallData[RoomDefine.MAP_WALL_MASS_MAX];
		private RoomMapAnimeData[] _roomMapAnimeData = new RoomMapAnimeData[RoomDefine.MAP_FLOOR_MASS_MAX];

		//==============================
		// <getter / setter>
		//==============================
		public RoomMapFloorData[,] roomMapFloorData { get { return _roomMapFloorData; } }
		// </getter / setter>

		public RoomMapDataManager()
		{
			for( int y = 0; y < RoomDefine.MAP_DATA_LENGTH; y++ )
			{
				for( int x = 0; x < RoomDefine.MAP_DATA_LENGTH; x++ )
				{
					_roomMapFloorData[x, y] = new RoomMapFloorData();
				}
			}
			for( int i = 0; i < RoomDefine.MAP_WALL_MASS_MAX; i++ )
			{
				_roomMapWallData[i] = new RoomMapWallData();
			}
			for( int i = 0; i < RoomDefine.MAP_FLOOR_MASS_MAX; i++ )
			{
				_roomMapAnimeData[i] = new RoomMapAnimeData();
			}
		}

		/// <summary>
		/// 生成：全マスを空きに戻す
		/// </summary>
		public void Create()
		{
			for( int y = 0; y < RoomDefine.MAP_DATA_LENGTH; y++ )
			{
				for( int x = 0; x < RoomDefine.MAP_DATA_LENGTH; x++ )
				{
					_roomMapFloorData[x, y].Init();
				}
			}
			for( int i = 0; i < RoomDefine.MAP_WALL_MASS_MAX; i++ )
			{
				_roomMapWallData[i].Init();
			}
			for( int i = 0; i < RoomDefine.MAP_FLOOR_MASS_MAX; i++ )
			{
				_roomMapAnimeData[i].Init();
				_roomMapAnimeData[i].UseOff();
			}
		}

		//==============================
		// 床
		//==============================
		public RoomMapFloorData GetFloorData( int floorNo )
		{
			// 床番号 = x + y * 16.
			return _roomMapFloorData[floorNo % RoomDefine.MAP_DATA_LENGTH, floorNo / RoomDefine.MAP_DATA_LENGTH];
		}

		public RoomMapFloorData GetFloorData( int posX, int posY )
		{
			return _roomMapFloorData[posX, posY];
		}

		public void AddFloorFlag( int floorNo, int itemIndex )
		{
			GetFloorData( floorNo ).SetItemFlagOn( itemIndex );
		}

		public void RemoveFloorFlag( int floorNo )
		{
			GetFloorData( floorNo ).SetItemFlagOff();
		}

		public bool IsWalk( int floorNo )
		{
			return GetFloorData( floorNo ).IsWalk();
		}

		public bool IsWait( int floorNo )
		{
			return GetFloorData( floorNo ).IsWait();
		}

		public void WaitOn( int floorNo )
		{
			GetFloorData( floorNo ).SetFlag( RoomMapFloorData.FlagType.Wait, true );
		}

		public void WaitOff( int floorNo )
		{
			GetFloorData( floorNo ).SetFlag( RoomMapFloorData.FlagType.Wait, false );
		}

		public void SetWaitEnable( int floorNo, bool enable )
		{
			GetFloorData( floorNo ).SetFlag( RoomMapFloorData.FlagType.Wait, enable );
		}

		//==============================
		// 壁
		//==============================
		public RoomMapWallData GetWallData( int wallNo )
		{
			return _roomMapWallData[wallNo];
		}

		public void AddWallFlag( int wallNo, int itemIndex )
		{
			_roomMapWallData[wallNo].SetItemFlagOn( itemIndex );
		}

		public void RemoveWallFlag( int wallNo )
		{
			_roomMapWallData[wallNo].SetItemFlagOff();
		}

		/// <summary>
		/// 壁マスが空いているか（RoomMapWallData.IsItem と同じく空きで true）
		/// </summary>
		public bool IsItem( int wallNo )
		{
			return _roomMapWallData[wallNo].IsItem();
		}

		//==============================
		// アニメ地点
		//==============================
		public RoomMapAnimeData GetRoomMapAnimeData( int floorNo )
		{
			return _roomMapAnimeData[floorNo];
		}

		public void AddAnimeFlag( int floorNo, int itemIndex, int itemAnimePosNo, bool itemAnimeReverse, bool isAnimeMulti )
		{
			_roomMapAnimeData[floorNo].Add( itemIndex, itemAnimePosNo, itemAnimeReverse, isAnimeMulti );
		}

		public void RemoveAnimeFlag( int floorNo, int itemIndex )
		{
			_roomMapAnimeData[floorNo].Remove( itemIndex );
		}

		/// <summary>
		/// 使用中でなく、アニメが登録されている地点か
		/// </summary>
		public bool IsAnime( int floorNo )
		{
			return _roomMapAnimeData[floorNo].IsSet();
		}

		public void AnimeUseOn( int floorNo )
		{
			_roomMapAnimeData[floorNo].UseOn();
		}

		public void AnimeUseOff( int floorNo )
		{
			_roomMapAnimeData[floorNo].UseOff();
		}
	}
}
