/*
 * Turns the rows of a string table into rank-range entries, each with an id, an event id and a
 * lowest and highest rank, keyed by id. Column positions come from the private enum, which both
 * the constructor loop and the entry class read, so moving a column means changing only the enum.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterAtaponRankDisp
	{
		private Dictionary<int, AtaponRankDisp> _dictionary = new Dictionary<int, AtaponRankDisp>();
		
		public class AtaponRankDisp
		{
			private ObscuredInt _id;
			private ObscuredInt _eventId;
			private ObscuredInt _rankMin;
			private ObscuredInt _rankMax;
			
			public AtaponRankDisp(string[] record)
			{
				_id = int.Parse(record[(int)MasterAtaponPointRankRewardColumns.id]);
				_eventId = int.Parse(record[(int)MasterAtaponPointRankRewardColumns.eventId]);
				_rankMin = int.Parse(record[(int)MasterAtaponPointRankRewardColumns.rankMin]);
				_rankMax = int.Parse(record[(int)MasterAtaponPointRankRewardColumns.rankMax]);
			}
			
			public ObscuredInt id
			{
				get { return _id; }
			}
			
			public ObscuredInt eventId
			{
				get { return _eventId; }
			}
			
			public ObscuredInt rankMin
			{
				get { return _rankMin; }
			}
			
			public ObscuredInt rankMax
			{
				get { return _rankMax; }
			}
		}
		
		public MasterAtaponRankDisp(ArrayList list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				var record = (ArrayList)list[i];
				var rec = (string[])record.ToArray(typeof(string));
				
				// The id column is parsed twice, once here for the key and once inside the entry.
				// A repeated id makes Dictionary.Add throw and stops loading.
				int key = int.Parse(rec[(int)MasterAtaponPointRankRewardColumns.id]);
				
				AtaponRankDisp obj = new AtaponRankDisp(rec);
				
				_dictionary.Add(key, obj);
				
			}
		}
		
		private enum MasterAtaponPointRankRewardColumns
		{
			id = 0,
			eventId = 1,
			rankMin = 2,
			rankMax = 3,
		}
		
		public Dictionary<int, AtaponRankDisp> dictionary{
			get{
				return _dictionary;
			}
		}
	}
}
