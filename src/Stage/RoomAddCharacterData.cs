/*
 * Wraps one guest-character master record and exposes its id and type. The constructor also picks
 * the voice number once, and later readers get it from loadVoiceId.
 */
using System;
using UnityEngine;

namespace Stage
{
	public class RoomAddCharacterData
	{
		public enum Type
		{
			None = 0,
			RoomStart,
			RoomItemSetUp,		//アイテム設置されてると追加キャラが出てくる
		}

		private MasterRoomGuestCharacter.RoomGuestCharacter	_master;
		private int																											_loadVoiceId = -1;

		public RoomAddCharacterData( MasterRoomGuestCharacter.RoomGuestCharacter masterRoomGuestCharacter )
		{
			_master = masterRoomGuestCharacter;

			InitLoadVoiceId();
		}

		public MasterRoomGuestCharacter.RoomGuestCharacter	master			{ get { return _master; } }
		public int																													loadVoiceId	{ get { return _loadVoiceId; } }
		public int																													guestId			{ get { return ( int )_master.guestId; } }
		public RoomAddCharacterData.Type												type				{ get { return ( RoomAddCharacterData.Type )( int )_master.type; } }

		private void InitLoadVoiceId()
		{ 
			if( ( bool )master.isVoiceLoad == true )
			{ 
				// Integer Random.Range excludes its upper bound, so the +1 yields 1 through
				// cardCommentLoadMax inclusive (for example 1 to 3 when the max is 3). Without
				// voice loading the id stays -1.
				_loadVoiceId = UnityEngine.Random.Range( 1 , ( int )master.cardCommentLoadMax + 1 );
			}
		}
	}
}
