using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// 複数キャラで再生するアイテムアニメ１つ分（参加キャラと進行状態）
	/// </summary>
	public class RoomMultiAnimationObject
	{
		/// <summary>
		/// 参加位置（First が最初に参加したキャラで、アイテム側の再生を受け持つ）
		/// </summary>
		public enum ePosType
		{
			First,
			Second,
		}

		/// <summary>
		/// 参加キャラの状態
		/// </summary>
		public enum eState
		{
			Move,				//!< アニメ地点へ移動中.
			MoveEnd,			//!< アニメ地点に到着.
			AnimeRun,			//!< アニメ再生開始.
			AnimeRunLoadEnd,	//!< アニメ読み込み完了.
		}

		private class Member
		{
			public RoomCharacter				_chara;
			public RoomCharacter.animPosData	_posData;
			public ePosType						_posType;
			public eState						_state;
			public int							_animeLoopCount;
			public int							_randomNo;
		}

		private int				_itemIndex;
		private List<Member>	_memberList = new List<Member>();

		//==============================
		// <getter / setter>
		//==============================
		public int itemIndex { get { return _itemIndex; } }
		// </getter / setter>

		public RoomMultiAnimationObject( int itemIndex )
		{
			_itemIndex = itemIndex;
		}

		/// <summary>
		/// 参加キャラを追加（参加順に First、Second）
		/// </summary>
		public void Add( RoomCharacter chara, RoomCharacter.animPosData posData )
		{
			Member member = new Member();
			member._chara = chara;
			member._posData = posData;
			member._posType = ( _memberList.Count == 0 ) ? ePosType.First : ePosType.Second;
			member._state = eState.Move;
			member._animeLoopCount = 0;
			member._randomNo = -1;
			_memberList.Add( member );
		}

		public void Remove( RoomCharacter chara )
		{
			Member member = GetMember( chara );
			if( member != null )
			{
				_memberList.Remove( member );
				// 先頭が抜けたら次のキャラが再生を受け持つ.
				if( member._posType == ePosType.First && _memberList.Count > 0 )
				{
					_memberList[0]._posType = ePosType.First;
				}
			}
		}

		public bool IsEmpty()
		{
			return _memberList.Count == 0;
		}

		public bool IsMember( RoomCharacter chara )
		{
			return GetMember( chara ) != null;
		}

		/// <summary>
		/// 空いているアニメ地点にキャラを呼び込む（呼び込めたら true）
		/// </summary>
		public bool Run( RoomCharacter chara, bool posCheck, int sertchCount )
		{
			if( IsMember( chara ) )
			{
				return false;
			}

			// 再生が始まったら参加できない.
			for( int i = 0; i < _memberList.Count; i++ )
			{
				if( _memberList[i]._state == eState.AnimeRun || _memberList[i]._state == eState.AnimeRunLoadEnd )
				{
					return false;
				}
			}

			RoomItemBase roomItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem( _itemIndex );
			int animePosCount = roomItem.workItemData._masterAnime.animePos.Count;
			for( int animePosNo = 0; animePosNo < animePosCount; animePosNo++ )
			{
				if( IsUseAnimePosNo( animePosNo ) )
				{
					continue;
				}

				if( !chara.SearchAnimePosItemIndex( _itemIndex, animePosNo, posCheck, sertchCount ) )
				{
					continue;
				}

				RoomCharacter.animPosData setData = chara.animePos[0];
				Add( chara, setData );

				RoomObjectBase.AIParam aiParam;
				aiParam.state = RoomObjectBase.eState.Item;
				aiParam.waitTime = 0.0f;
				aiParam.itemIndex = setData.animeData._itemIndex;
				aiParam.trgNo = setData.floorNo;
				aiParam.itemAnimePosNo = setData.animeData._itemAnimePosNo;
				aiParam.itemAnimeReverse = setData.animeData._itemAnimeReverse;
				chara.SetMultiAnime( aiParam );
				return true;
			}
			return false;
		}

		/// <summary>
		/// 参加順の位置
		/// </summary>
		public ePosType SertchCharacterPosType( RoomCharacter chara )
		{
			return GetMember( chara )._posType;
		}

		/// <summary>
		/// アニメ地点から見た位置（アニメ地点 0 が First）
		/// </summary>
		public ePosType GetCharaPosType( RoomCharacter chara )
		{
			return ( GetMember( chara )._posData.animeData._itemAnimePosNo == 0 ) ? ePosType.First : ePosType.Second;
		}

		public void SetMoveEndPos( RoomCharacter chara )
		{
			GetMember( chara )._state = eState.MoveEnd;
		}

		/// <summary>
		/// 全てのアニメ地点が埋まり、全員が到着済みか
		/// </summary>
		public bool IsMoveEndPosAll()
		{
			RoomItemBase roomItem = RoomSingleton<RoomItemManager>.instance.GetRoomItem( _itemIndex );
			if( _memberList.Count < roomItem.workItemData._masterAnime.animePos.Count )
			{
				return false;
			}
			for( int i = 0; i < _memberList.Count; i++ )
			{
				if( _memberList[i]._state == eState.Move )
				{
					return false;
				}
			}
			return true;
		}

		public void StartItemAnimeRunStart( RoomCharacter chara )
		{
			GetMember( chara )._state = eState.AnimeRun;
			chara.ChangeState( RoomObjectBase.eState.ItemAnimeMultiRun );
		}

		public void SetItemAnimeRunLoadEnd( RoomCharacter chara, int animeLoopCount, int randomNo )
		{
			Member member = GetMember( chara );
			member._state = eState.AnimeRunLoadEnd;
			member._animeLoopCount = animeLoopCount;
			member._randomNo = randomNo;
		}

		/// <summary>
		/// キャラが参加していれば true を返し、allEnd に全員が指定の状態かを返す
		/// </summary>
		public bool IsStateCheckAll( RoomCharacter chara, eState state, ref bool allEnd )
		{
			if( !IsMember( chara ) )
			{
				return false;
			}
			allEnd = true;
			for( int i = 0; i < _memberList.Count; i++ )
			{
				if( _memberList[i]._state != state )
				{
					allEnd = false;
					break;
				}
			}
			return true;
		}

		/// <summary>
		/// First（再生を受け持つキャラ）が決めたランダム番号
		/// </summary>
		public int GetAnimeDataRandomNo( RoomCharacter chara )
		{
			return GetHost()._randomNo;
		}

		/// <summary>
		/// First（再生を受け持つキャラ）が決めたループ回数
		/// </summary>
		public int GetAnimeDataAnimeLoopCount( RoomCharacter chara )
		{
			return GetHost()._animeLoopCount;
		}

		private bool IsUseAnimePosNo( int animePosNo )
		{
			for( int i = 0; i < _memberList.Count; i++ )
			{
				if( _memberList[i]._posData.animeData._itemAnimePosNo == animePosNo )
				{
					return true;
				}
			}
			return false;
		}

		private Member GetHost()
		{
			for( int i = 0; i < _memberList.Count; i++ )
			{
				if( _memberList[i]._posType == ePosType.First )
				{
					return _memberList[i];
				}
			}
			return _memberList[0];
		}

		private Member GetMember( RoomCharacter chara )
		{
			for( int i = 0; i < _memberList.Count; i++ )
			{
				if( _memberList[i]._chara == chara )
				{
					return _memberList[i];
				}
			}
			return null;
		}
	}
}
