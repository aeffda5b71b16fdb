/*
 * Picks which guest characters join the room. Init walks every master guest record and keeps those
 * inside their Japan-time date window that pass a percent roll and suit their type. The other
 * methods read the stored list, and at most ADD_CHARACTER_MAX of its entries count toward the
 * room's character total.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Stage
{
	public class RoomAddCharacterManager
	{
		private const int ADD_CHARACTER_MAX = 1; //今は１体だけ
		private List<RoomAddCharacterData> _addCharacterDataList = new List<RoomAddCharacterData>();

		public RoomAddCharacterManager(){}

		public void Init( HashSet<int> setupItemIdHash )
		{
			// Clearing first lets Init be called again without earlier picks piling up.
			_addCharacterDataList.Clear();

			MasterDataManager masterDataManager	= SingletonMonoBehaviour<MasterDataManager>.instance;
			var enumerator											 = masterDataManager.masterRoomGuestCharacter.dictionary.Values.GetEnumerator();

			while( enumerator.MoveNext() == true )
			{
				MasterRoomGuestCharacter.RoomGuestCharacter guestCharacter = enumerator.Current;

				if( TimeUtil.IsTermTimeConvertDataJapan( ( string )guestCharacter.startDate , ( string )guestCharacter.endDate ) == true )
				{
					// Random.Range(0, 100) yields 0 to 99, so incidence works as a percentage: 30
					// passes on 30 of the 100 values, 0 never passes and 100 or more always
					// passes.
					bool check = UnityEngine.Random.Range( 0, 100 ) < ( int )guestCharacter.incidence;
						
					if( check == false )
					{ 
						continue;
					}

					var data = GetCreateAddCharacterData( guestCharacter , setupItemIdHash );

					if( data == null )
					{
						continue;
					}

					_addCharacterDataList.Add( data );
				}
			}
		}

		public bool IsAddCharacter()
		{
			// True once the list holds at least ADD_CHARACTER_MAX entries.
			return ( ADD_CHARACTER_MAX <= _addCharacterDataList.Count );
		}

		public int GetCharacterMax()
		{
			// This is the base count, plus the clamped extra. For example, three selected guests
			// still give 5 + 1 = 6.
			int characterMax = 5;

			if( IsAddCharacter() ==  true )
			{
				characterMax += GetAddCharacterCount();
			}

			return characterMax;
		}

		public int GetAddCharacterCount()
		{
			return Mathf.Clamp( _addCharacterDataList.Count , 0 , ADD_CHARACTER_MAX );
		}

		public RoomAddCharacterData GetData( int index = 0 )
		{
			// Throws when index is past the list's end, so check IsAddCharacter before reading the
			// default index 0.
			return _addCharacterDataList[ index ];
		}

		private RoomAddCharacterData GetCreateAddCharacterData( MasterRoomGuestCharacter.RoomGuestCharacter masterRoomGuestCharacter , HashSet<int> setupItemIdHash )
		{ 
			RoomAddCharacterData data = null;

			// None yields no data. RoomItemSetUp yields data only when its item is placed. Any
			// other type value, including RoomStart or an unlisted number, gets a base instance.
			switch( ( RoomAddCharacterData.Type )( int )masterRoomGuestCharacter.type )
			{
				case RoomAddCharacterData.Type.RoomItemSetUp:
					
					RoomAddCharacterDataItemSetup dataItemSetup = new RoomAddCharacterDataItemSetup( masterRoomGuestCharacter );

					if( dataItemSetup.Check( setupItemIdHash ) == true )
					{ 
						data = dataItemSetup; 
					}

					break;

				case RoomAddCharacterData.Type.None:

					break;

				default:
				
					data = new RoomAddCharacterData( masterRoomGuestCharacter );

					break;
			}

			return data;
		}
	}
}
