using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// 複数キャラで再生するアイテムアニメの管理
	/// </summary>
	public class RoomMultiAnimationManager : RoomSingleton<RoomMultiAnimationManager>
	{
		private List<RoomMultiAnimationObject> _animationObjectList = new List<RoomMultiAnimationObject>();

		/// <summary>
		/// 相手を待っているアニメがあれば、キャラを呼び込む（呼び込めたら true）
		/// </summary>
		public bool Run( RoomCharacter chara, bool posCheck, int sertchCount )
		{
			if( GetAnimationObject( chara ) != null )
			{
				return false;
			}
			for( int i = 0; i < _animationObjectList.Count; i++ )
			{
				if( _animationObjectList[i].Run( chara, posCheck, sertchCount ) )
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 新しいアニメを登録し、キャラを最初の参加者にする
		/// </summary>
		public void AddRun( RoomCharacter chara, RoomCharacter.animPosData setData )
		{
			RoomMultiAnimationObject animationObject = SertchMultiAnimationObject( setData.animeData._itemIndex );
			if( animationObject == null )
			{
				animationObject = new RoomMultiAnimationObject( setData.animeData._itemIndex );
				_animationObjectList.Add( animationObject );
			}
			animationObject.Add( chara, setData );
		}

		/// <summary>
		/// キャラをアニメから外す（誰もいなくなったアニメは破棄）
		/// </summary>
		public void Remove( RoomCharacter chara )
		{
			RoomMultiAnimationObject animationObject = GetAnimationObject( chara );
			if( animationObject == null )
			{
				return;
			}
			animationObject.Remove( chara );
			if( animationObject.IsEmpty() )
			{
				_animationObjectList.Remove( animationObject );
			}
		}

		public RoomMultiAnimationObject SertchMultiAnimationObject( int itemIndex )
		{
			for( int i = 0; i < _animationObjectList.Count; i++ )
			{
				if( _animationObjectList[i].itemIndex == itemIndex )
				{
					return _animationObjectList[i];
				}
			}
			return null;
		}

		public RoomMultiAnimationObject GetAnimationObject( RoomCharacter chara )
		{
			for( int i = 0; i < _animationObjectList.Count; i++ )
			{
				if( _animationObjectList[i].IsMember( chara ) )
				{
					return _animationObjectList[i];
				}
			}
			return null;
		}

		public void SetMoveEndPos( RoomCharacter chara )
		{
			GetAnimationObject( chara ).SetMoveEndPos( chara );
		}

		public bool IsMoveEndPosAll( RoomCharacter chara )
		{
			return GetAnimationObject( chara ).IsMoveEndPosAll();
		}

		public void StartItemAnimeRunStart( RoomCharacter chara )
		{
			GetAnimationObject( chara ).StartItemAnimeRunStart( chara );
		}
	}
}
