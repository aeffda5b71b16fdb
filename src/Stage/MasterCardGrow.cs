/*
 * Loads card growth rows into CardGrow entries of six integers read at fixed positions 0 to 5.
 * Entries are keyed by their row position in the input list, not by the id column, so finding a
 * row by id, rarity or level means scanning the values.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterCardGrow
	{
		private Dictionary<int, CardGrow> _dictionary = new Dictionary<int, CardGrow>();
				
		public class CardGrow
		{
			private ObscuredInt _id;
			private ObscuredInt _rarity;
			private ObscuredInt _grow_type;
			private ObscuredInt _level;
			private ObscuredInt _grow;
			private ObscuredInt _total_grow;
			
			public CardGrow(string[] record)
			{
				_id = int.Parse(record[0]);
				_rarity = int.Parse(record[1]);
				_grow_type  = int.Parse(record[2]);
				_level  = int.Parse(record[3]);
				_grow  = int.Parse(record[4]);
				_total_grow  = int.Parse(record[5]);
			}
			
			public ObscuredInt id
			{
				get { return _id; }
			}
			
			public ObscuredInt rarity
			{
				get { return _rarity; }
			}
			
			public ObscuredInt growType
			{
				get { return _grow_type; }
			}
			
			public ObscuredInt level
			{
				get { return _level; }
			}
			
			public ObscuredInt grow
			{
				get { return _grow; }
			}
			
			public ObscuredInt totalGrow
			{
				get { return _total_grow; }
			}
			
		}
		
		public MasterCardGrow(ArrayList list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				var record = (ArrayList)list[i];
				var rec = (string[])record.ToArray(typeof(string));
				
				// Keys run from 0 to Count-1 in input order, so three rows get keys 0, 1 and 2
				// whatever their ids are.
				_dictionary.Add(i, new CardGrow(rec));
			}
		}
				
		public Dictionary<int, CardGrow> dictionary
		{
			get{
				return _dictionary;
			}
		}
	}
}
