/*
 * Loads level rows into CardLevelTable entries holding a level, the experience needed for the next
 * level and a running total, parsed from fixed columns 0 to 2.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterCardLevelTable
	{
		private Dictionary<int, CardLevelTable> _dictionary = new Dictionary<int, CardLevelTable>();
				
		public class CardLevelTable
		{
			private ObscuredInt _level;
			private ObscuredInt _next_exp;
			private ObscuredInt _exp_total;
			
			public CardLevelTable(string[] record)
			{
				_level = int.Parse(record[0]);
				_next_exp  = int.Parse(record[1]);
				_exp_total  = int.Parse(record[2]);
			}
			
			public ObscuredInt level
			{
				get { return _level; }
			}
			
			public ObscuredInt nextExp
			{
				get { return _next_exp; }
			}
			
			public ObscuredInt expTotal
			{
				get { return _exp_total; }
			}
			
		}
		
		public MasterCardLevelTable(ArrayList list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				var record = (ArrayList)list[i];
				var rec = (string[])record.ToArray(typeof(string));
				
				// Keys are row positions in input order, not level values: key 0 is whichever row
				// came first, so looking up a level by key works only if the rows are ordered to
				// match.
				_dictionary.Add(i, new CardLevelTable(rec));
			}
		}
				
		public Dictionary<int, CardLevelTable> dictionary
		{
			get{
				return _dictionary;
			}
		}
	}
}
