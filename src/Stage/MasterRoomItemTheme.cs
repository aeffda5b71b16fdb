/*
 * Builds the room item theme master table. Each row, an ArrayList of string fields, becomes a
 * RoomItemTheme whose id and name are held as ObscuredInt and ObscuredString.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterRoomItemTheme
	{
		private Dictionary<int, RoomItemTheme>			_dictionary = new Dictionary<int, RoomItemTheme>();
		
		public MasterRoomItemTheme( ArrayList list )
		{
			for( int i = 0; i < list.Count; ++i )
			{
                ArrayList l = (ArrayList)list[i];
				string[] record = (string[])l.ToArray(typeof(string));
				
				// Entries are keyed by row position starting at 0, not by the parsed id field.
				_dictionary.Add(i, new RoomItemTheme(record));
			}
		}
		
		public Dictionary<int, RoomItemTheme>		dictionary																	{ get { return _dictionary; } }
		
		public class RoomItemTheme
		{
			private ObscuredInt			_id;
			private ObscuredString		_name;
			
			public RoomItemTheme( string[] record )
			{
				// Field 0 is parsed as the integer id and field 1 is the name. int.Parse throws on
				// a non-numeric id.
				_id = (ObscuredInt)int.Parse(record[0]);
				_name = (ObscuredString)record[1];
			}
			
			public			ObscuredInt				id									{ get { return _id; } }
			public			ObscuredString			name								{ get { return _name; } }
		}
	}
}
