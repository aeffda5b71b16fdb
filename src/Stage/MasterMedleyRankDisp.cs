/*
 * Turns the rows of a string table into medley rank-range entries, each carrying an id, an event
 * id and a lowest and highest rank, stored in a dictionary keyed by id. The private enum holds the
 * column positions used both by this loop and by the entry constructor.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterMedleyRankDisp
	{
		private Dictionary<int, MedleyRankDisp> _dictionary = new Dictionary<int, MedleyRankDisp>();
		
		public class MedleyRankDisp
		{
			private ObscuredInt _id;
			private ObscuredInt _eventId;
			private ObscuredInt _rankMin;
			private ObscuredInt _rankMax;
			
			public MedleyRankDisp(string[] record)
			{
				_id = int.Parse(record[(int)MasterMedleyPointRankRewardColumns.id]);
				_eventId = int.Parse(record[(int)MasterMedleyPointRankRewardColumns.eventId]);
				_rankMin = int.Parse(record[(int)MasterMedleyPointRankRewardColumns.rankMin]);
				_rankMax = int.Parse(record[(int)MasterMedleyPointRankRewardColumns.rankMax]);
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
		
		public MasterMedleyRankDisp(ArrayList list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				var record = (ArrayList)list[i];
				var rec = (string[])record.ToArray(typeof(string));
				
				// The key repeats the entry's own id column, so dictionary[x].id equals x for
				// every entry. A duplicate id throws on Add and leaves the table only partly
				// filled.
				int key = int.Parse(rec[(int)MasterMedleyPointRankRewardColumns.id]);
				
				MedleyRankDisp obj = new MedleyRankDisp(rec);
				
				_dictionary.Add(key, obj);
				
			}
		}
		
		private enum MasterMedleyPointRankRewardColumns
		{
			id = 0,
			eventId = 1,
			rankMin = 2,
			rankMax = 3,
		}
		
		public Dictionary<int, MedleyRankDisp> dictionary{
			get{
				return _dictionary;
			}
		}
	}
}
