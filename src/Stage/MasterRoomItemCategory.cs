/*
 * Loads room item category rows into entries of an integer id and two text columns, keyed by row
 * position, and offers a lookup by category id.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterRoomItemCategory
	{
		private Dictionary<int, RoomItemCategory> _dictionary = new Dictionary<int, RoomItemCategory>();
				
		public class RoomItemCategory
		{
			private ObscuredInt _id;
			private ObscuredString _categoryName;
			private ObscuredString _name;

			public RoomItemCategory(string[] record)
			{
				_id = int.Parse(record[0]);
				_categoryName  = record[1];
				_name  = record[2];
			}
			
			public ObscuredInt id
			{
				get { return _id; }
			}
			
			public ObscuredString categoryName
			{
				get { return _categoryName; }
			}
			
			public ObscuredString name
			{
				get { return _name; }
			}
			
		}
		
		public MasterRoomItemCategory(ArrayList list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				var record = (ArrayList)list[i];
				var rec = (string[])record.ToArray(typeof(string));
				
				_dictionary.Add(i, new RoomItemCategory(rec));
			}
		}
				
		public Dictionary<int, RoomItemCategory> dictionary
		{
			get{
				return _dictionary;
			}
		}

		/// <summary>
		/// Walks keys 0 to Count-1, which match the row positions the constructor uses, and
		/// compares each entry's id with the enum value. Returns the first match, or null when no
		/// row has that id.
		/// </summary>
		public RoomItemCategory GetDataFromId( RoomDefine.eItemCategory ID)
		{
			for(int i=0; i<_dictionary.Count;++i)
			{
				if( (int)_dictionary[i].id == (int)ID)
				{
					return _dictionary[i];
				}
			}
			return null;
		}
	}
}
