/*
 * Handles guests of the item-setup type. value1 of the master record is parsed once as a room item
 * id, and Check reports whether that id is among the placed items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class RoomAddCharacterDataItemSetup : RoomAddCharacterData
	{
		private int _roomitemId;

		public RoomAddCharacterDataItemSetup( MasterRoomGuestCharacter.RoomGuestCharacter masterRoomGuestCharacter ) : base( masterRoomGuestCharacter )
		{
			// int.Parse throws a FormatException when value1 is not an integer string, so
			// construction fails for such records.
			_roomitemId = int.Parse( ( string )masterRoomGuestCharacter.value1 );
		}

		public int roomitemId { get { return _roomitemId; } }

		public bool Check( HashSet<int> setupItemIdHash )
		{ 
			return setupItemIdHash.Contains( _roomitemId );
		}
	}
}
