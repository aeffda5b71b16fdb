/*
 * Holds the rows of atapon_score_rank_reward: an id, an event id, a rank range and reward fields,
 * kept as obscured values. Rows are either parsed up front from an ArrayList of string records or
 * read from a MasterAtaponDatabase on demand by id or by event id, with dictionary loading every
 * row on first use. Database reads funnel into one id-keyed dictionary and reuse an already cached
 * object for a repeated id, while per-event lists are cached separately; in database mode Unload
 * clears both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterAtaponScoreRankReward : AbstractMasterData
	{	
		new public const string TABLE_NAME = "atapon_score_rank_reward";
		
		private MasterAtaponDatabase _db;
		private bool _loadFromMemory = false;
		private bool _preloaded = false;
		private HashSet<int> _notFounds;
		
		private Dictionary<int, AtaponScoreRankReward> _lazyPrimaryKeyDictionary;
		/// <summary>
		/// Per-event-id lists built by GetListWithEventIdOrderByIdAsc; once added, an entry is
		/// returned as is, even when empty.
		/// </summary>
		private Dictionary<int, List<AtaponScoreRankReward> > _dictionaryWithEventId;
		public class AtaponScoreRankReward
		{	
			protected ObscuredInt _id;
			protected ObscuredInt _eventId;
			protected ObscuredInt _rankMin;
			protected ObscuredInt _rankMax;
			protected ObscuredUShort _rewardType;
			protected ObscuredInt _rewardId;
			protected ObscuredInt _rewardValue;
			protected ObscuredInt _addValue1;
			protected ObscuredInt _addValue2;
			protected ObscuredInt _addValue3;
			
			/// <summary>
			/// Fields in order id, eventId, rankMin, rankMax, rewardType, rewardId, rewardValue,
			/// addValue1 to addValue3; rewardType goes through ushort.Parse, so a negative value or
			/// one above 65535 throws.
			/// </summary>
			public AtaponScoreRankReward(string[] record)
			{
				_id = int.Parse(record[0]);
				_eventId = int.Parse(record[1]);
				_rankMin = int.Parse(record[2]);
				_rankMax = int.Parse(record[3]);
				_rewardType = ushort.Parse(record[4]);
				_rewardId = int.Parse(record[5]);
				_rewardValue = int.Parse(record[6]);
				_addValue1 = int.Parse(record[7]);
				_addValue2 = int.Parse(record[8]);
				_addValue3 = int.Parse(record[9]);
			}
			public AtaponScoreRankReward(int id = 0, int eventId = 0, int rankMin = 0, int rankMax = 0, ushort rewardType = 0, int rewardId = 0, int rewardValue = 0, int addValue1 = 0, int addValue2 = 0, int addValue3 = 0)
			{
				_id = id;
				_eventId = eventId;
				_rankMin = rankMin;
				_rankMax = rankMax;
				_rewardType = rewardType;
				_rewardId = rewardId;
				_rewardValue = rewardValue;
				_addValue1 = addValue1;
				_addValue2 = addValue2;
				_addValue3 = addValue3;
			}
			public ObscuredInt id{get{ return _id;}}
			public ObscuredInt eventId{get{ return _eventId;}}
			public ObscuredInt rankMin{get{ return _rankMin;}}
			public ObscuredInt rankMax{get{ return _rankMax;}}
			public ObscuredUShort rewardType{get{ return _rewardType;}}
			public ObscuredInt rewardId{get{ return _rewardId;}}
			public ObscuredInt rewardValue{get{ return _rewardValue;}}
			public ObscuredInt addValue1{get{ return _addValue1;}}
			public ObscuredInt addValue2{get{ return _addValue2;}}
			public ObscuredInt addValue3{get{ return _addValue3;}}
		}
		public MasterAtaponScoreRankReward(MasterAtaponDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, AtaponScoreRankReward>();
			_dictionaryWithEventId = new Dictionary<int, List<AtaponScoreRankReward> >();
			_db = db;
		}
		
		/// <summary>
		/// _db stays null here, so lookups only see the parsed rows; the event-id cache starts
		/// empty and is filled per event by scanning these rows.
		/// </summary>
		public MasterAtaponScoreRankReward(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, AtaponScoreRankReward>(list.Count);
			_dictionaryWithEventId = new Dictionary<int, List<AtaponScoreRankReward> >();
			var count = list.Count;
			for (int i = 0; i < count; i++)
			{
				var orm = new AtaponScoreRankReward((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				var pk = orm.id;
				_lazyPrimaryKeyDictionary.Add(pk, orm);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}
		
		public Dictionary<int, AtaponScoreRankReward> dictionary{get{
			if (!_preloaded)
			{
				_ForcePreloadAllEntries();
			}
			return _lazyPrimaryKeyDictionary;
		}}
		
		public AtaponScoreRankReward Get(int id)
		{
			var pk = id; AtaponScoreRankReward ret;
			// A miss queries the database only when one is attached and the id is not in
			// _notFounds; a found row is cached, and an absent one is remembered so later calls
			// return null without a query.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(pk, out ret))
			{
				if (_db != null)
				{
					if (_notFounds == null || !_notFounds.Contains(pk))
					{
						
						ret = _SelectOne(id);
						if (ret == null)
						{
							if (_notFounds == null) _notFounds = new HashSet<int>();
							_notFounds.Add(pk);
						}
						else
						{
							_lazyPrimaryKeyDictionary.Add(pk, ret);
						}
					}
				}
			}
			return ret;
		}
		private AtaponScoreRankReward _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_AtaponScoreRankReward();
		
			if (query == null) return null;
			var ok = query.BindInt(1, id);
		
			if (!ok) return null;
			AtaponScoreRankReward ret = null;
			if (query.Step()) 
			{
				var eventId = query.GetInt(0);
				var rankMin = query.GetInt(1);
				var rankMax = query.GetInt(2);
				// The cast keeps only the low 16 bits of the stored int, so a stored 65536 reads
				// as 0.
				var rewardType = (ushort)query.GetInt(3);
				var rewardId = query.GetInt(4);
				var rewardValue = query.GetInt(5);
				var addValue1 = query.GetInt(6);
				var addValue2 = query.GetInt(7);
				var addValue3 = query.GetInt(8);
				
				ret = new AtaponScoreRankReward(id, eventId, rankMin, rankMax, rewardType, rewardId, rewardValue, addValue1, addValue2, addValue3);
			}
			query.Reset();
			return ret;
		}
		
		/// <summary>
		/// Without a database, scans the parsed rows and returns the first with that event id in
		/// dictionary enumeration order, or null when nothing matches or no rows were parsed.
		/// </summary>
		public AtaponScoreRankReward GetWithEventIdOrderByIdAsc(int eventId)
		{
			if (_db == null)
			{
				if (_loadFromMemory)
				{
					foreach (var kv in _lazyPrimaryKeyDictionary)
					{
						if ((int)kv.Value.eventId == eventId)
						{
							return kv.Value;
						}
					}
				}
				return null;
			}
			// If the returned row's id is already cached, the cached object is returned instead of
			// the new one, so callers share one instance per id.
			var orm = _SelectWithEventIdOrderByIdAsc(eventId);
			if (orm != null)
			{
				var pk = orm.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(pk))
				{
					orm = _lazyPrimaryKeyDictionary[pk];
				}
				else
				{
					_lazyPrimaryKeyDictionary.Add(pk, orm);
				}
			}
			return orm;
		}
		
		/// <summary>
		/// Only the first row of the event-id query is read; Reset lets the shared statement be
		/// bound and stepped again.
		/// </summary>
		private AtaponScoreRankReward _SelectWithEventIdOrderByIdAsc(int eventId)
		{
			var query = _db.GetSelectQueryWithIndex_AtaponScoreRankReward_EventId();
		
			if (query == null) return null;
			var ok = query.BindInt(1, eventId);
			if (!ok) return null;
		
			AtaponScoreRankReward ret = null;
			if (query.Step()) 
			{
				ret = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
			}
			query.Reset();
			return ret;
		}
		
		/// <summary>
		/// Builds the list once per event id and caches it. In memory mode it filters the parsed
		/// rows and sorts them by id, so ids 7, 3, 5 of one event come back as 3, 5, 7; in database
		/// mode a failed query returns null and caches nothing, so the next call tries again.
		/// </summary>
		public List<AtaponScoreRankReward> GetListWithEventIdOrderByIdAsc(int eventId)
		{
			var hash = (int)eventId;
			if (!_dictionaryWithEventId.ContainsKey(hash))
			{
				if (_loadFromMemory)
				{
					var list = new List<AtaponScoreRankReward>();
					foreach (var kv in _lazyPrimaryKeyDictionary)
					{
						if ((int)kv.Value.eventId == eventId)
						{
							list.Add(kv.Value);
						}
					}
					list.Sort(delegate(AtaponScoreRankReward x, AtaponScoreRankReward y){ return (int)x.id - (int)y.id; });
					_dictionaryWithEventId.Add(hash, list);
				}
				else
				{
					var list = _ListSelectWithEventIdOrderByIdAsc(eventId);
					if (list == null) return null;
					_dictionaryWithEventId.Add(hash, list);
				}
			}
			return _dictionaryWithEventId[hash];
		}
		
		/// <summary>
		/// Turns both a null and an empty list into null, so callers need one check.
		/// </summary>
		public List<AtaponScoreRankReward> MaybeListWithEventIdOrderByIdAsc(int eventId)
		{
			var list = GetListWithEventIdOrderByIdAsc(eventId);
			return list != null && list.Count > 0 ? list : null;
		}
		
		/// <summary>
		/// Returns null when the statement cannot be prepared or bound, but an empty list for an
		/// event with no rows.
		/// </summary>
		private List<AtaponScoreRankReward> _ListSelectWithEventIdOrderByIdAsc(int eventId)
		{
			var list = new List<AtaponScoreRankReward>();
			var query = _db.GetSelectQueryWithIndex_AtaponScoreRankReward_EventId();
		
			if (query == null) return null;
			var ok = query.BindInt(1, eventId);
			if (!ok) return null;
		
			while (query.Step()) 
			{
				var aOrm = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
				// A row already cached by id is swapped for the cached object, so the list and the
				// dictionary hold the same instances.
				var pk = aOrm.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(pk))
				{
					aOrm = _lazyPrimaryKeyDictionary[pk];
				}
				else
				{
					_lazyPrimaryKeyDictionary.Add(pk, aOrm);
				}
				list.Add(aOrm);
			}
			query.Reset();
			return list;
		}
		
		/// <summary>
		/// Column 0 of the event-id query is id, and eventId is not read because it is the bound
		/// value passed in.
		/// </summary>
		private AtaponScoreRankReward _CreateOrmByQueryResultWithEventIdOrderByIdAsc(Sqlite3Plugin.PreparedQuery query, int eventId)
		{
			var id = query.GetInt(0);
			var rankMin = query.GetInt(1);
			var rankMax = query.GetInt(2);
			var rewardType = (ushort)query.GetInt(3);
			var rewardId = query.GetInt(4);
			var rewardValue = query.GetInt(5);
			var addValue1 = query.GetInt(6);
			var addValue2 = query.GetInt(7);
			var addValue3 = query.GetInt(8);
			
			return new AtaponScoreRankReward(id, eventId, rankMin, rankMax, rewardType, rewardId, rewardValue, addValue1, addValue2, addValue3);
		}

		/// <summary>
		/// In memory mode nothing is cleared, since there is no database to reload from; otherwise
		/// both caches empty and the next dictionary access reloads every row.
		/// </summary>
		public override void Unload()
		{
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_dictionaryWithEventId.Clear();
				_preloaded = false;
			}
		}
		
		private void _ForcePreloadAllEntries()
		{
			using (var query = _db.GetSelectAllQuery_AtaponScoreRankReward())
			{
				while (query.Step())
				{
					var id = query.GetInt(0);
					var eventId = query.GetInt(1);
					var rankMin = query.GetInt(2);
					var rankMax = query.GetInt(3);
					var rewardType = (ushort)query.GetInt(4);
					var rewardId = query.GetInt(5);
					var rewardValue = query.GetInt(6);
					var addValue1 = query.GetInt(7);
					var addValue2 = query.GetInt(8);
					var addValue3 = query.GetInt(9);
					var pk = id;
					var newOrm = new AtaponScoreRankReward(id, eventId, rankMin, rankMax, rewardType, rewardId, rewardValue, addValue1, addValue2, addValue3);
					// Keeps rows that Get or the event queries already cached, so earlier
					// references stay the dictionary's objects.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(pk))
					{
						_lazyPrimaryKeyDictionary.Add(pk, newOrm);
					}
				}
			}
			_preloaded = true;
		}
		
	}
}
