/*
 * Holds the medley_point_rank_reward rows, each pairing an event and a rankMin to rankMax range
 * with a reward, and serves them by id or by event id. Two modes exist. When built from an
 * ArrayList, every row is loaded up front and _db stays null. When built on a
 * MasterMedleyDatabase, rows are fetched through prepared queries as they are asked for. Every
 * fetched row goes into _lazyPrimaryKeyDictionary keyed by id, and the id, event and preload paths
 * all consult it, so one id maps to one shared instance.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;



namespace Stage
{
	public class MasterMedleyPointRankReward : AbstractMasterData
	{
		/// <summary>
		/// One reward row with ObscuredInt and ObscuredUShort fields that are set only by the
		/// constructors and exposed through getters.
		/// </summary>
		public class MedleyPointRankReward
		{
			protected ObscuredInt	_id;
			protected ObscuredInt	_eventId;
			protected ObscuredInt	_rankMin;
			protected ObscuredInt	_rankMax;
			protected ObscuredUShort	_rewardType;
			protected ObscuredInt	_rewardId;
			protected ObscuredInt	_rewardValue;
			protected ObscuredInt	_addValue1;
			protected ObscuredInt	_addValue2;
			protected ObscuredInt	_addValue3;
			
			/// <summary>
			/// Reads a text row by position: 0 id, 1 eventId, 2 rankMin, 3 rankMax, 4 rewardType, 5
			/// rewardId, 6 rewardValue, 7 to 9 the three add values. A shorter row throws
			/// IndexOutOfRangeException and a non-numeric entry throws from Parse.
			/// </summary>
			public MedleyPointRankReward(string[] @record)
			{
				_id = int.Parse(@record[0]);
				_eventId = int.Parse(@record[1]);
				_rankMin = int.Parse(@record[2]);
				_rankMax = int.Parse(@record[3]);
				_rewardType = ushort.Parse(@record[4]);
				_rewardId = int.Parse(@record[5]);
				_rewardValue = int.Parse(@record[6]);
				_addValue1 = int.Parse(@record[7]);
				_addValue2 = int.Parse(@record[8]);
				_addValue3 = int.Parse(@record[9]);
			}
			
			/// <summary>
			/// Used by the query paths, which already hold typed column values; each omitted
			/// argument becomes zero.
			/// </summary>
			public MedleyPointRankReward(
				int id = 0,
				int eventId = 0,
				int rankMin = 0,
				int rankMax = 0,
				ushort rewardType = 0,
				int rewardId = 0,
				int rewardValue = 0,
				int addValue1 = 0,
				int addValue2 = 0,
				int addValue3 = 0)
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
			
			public ObscuredInt id { get { return _id; } }
			public ObscuredInt eventId { get { return _eventId; } }
			public ObscuredInt rankMin { get { return _rankMin; } }
			public ObscuredInt rankMax { get { return _rankMax; } }
			public ObscuredUShort rewardType { get { return _rewardType; } }
			public ObscuredInt rewardId { get { return _rewardId; } }
			public ObscuredInt rewardValue { get { return _rewardValue; } }
			public ObscuredInt addValue1 { get { return _addValue1; } }
			public ObscuredInt addValue2 { get { return _addValue2; } }
			public ObscuredInt addValue3 { get { return _addValue3; } }
		}
		
		public const string TABLE_NAME = "medley_point_rank_reward";
		private MasterMedleyDatabase _db;
		/// <summary>
		/// Set only by the ArrayList constructor; it makes lookups scan the cache and makes Unload
		/// keep the rows.
		/// </summary>
		private bool _loadFromMemory;
		private bool _preloaded;
		
		/// <summary>
		/// Ids the database returned no row for, created on the first miss, so Get does not query
		/// them again.
		/// </summary>
		private HashSet<int> _notFounds;
		private Dictionary<int, MedleyPointRankReward> _lazyPrimaryKeyDictionary;
		/// <summary>
		/// Cached per-event lists keyed by event id; an empty list is cached as well.
		/// </summary>
		private Dictionary<int, List<MedleyPointRankReward>> _dictionaryWithEventId;
		
		public MasterMedleyPointRankReward(MasterMedleyDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MedleyPointRankReward>();
			_dictionaryWithEventId = new Dictionary<int, List<MedleyPointRankReward>>();
			_db = db;
		}
		
		/// <summary>
		/// Each element of list must itself be an ArrayList of strings for one row; a repeated id
		/// throws from Dictionary.Add.
		/// </summary>
		public MasterMedleyPointRankReward(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MedleyPointRankReward>(list.Count);
			_dictionaryWithEventId = new Dictionary<int, List<MedleyPointRankReward>>();
			for (int i = 0, imax = list.Count; i < imax; ++i)
			{
				var @record = new MedleyPointRankReward((string[])(((ArrayList)list[i]).ToArray(typeof(string))));
				var cacheKey = (int)@record.id;
				_lazyPrimaryKeyDictionary.Add(cacheKey, @record);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}
		
		/// <summary>
		/// In database mode the first read loads every row. After that, and always in memory mode,
		/// the live cache itself is returned, so callers share its instances and any change to it.
		/// </summary>
		public Dictionary<int, MedleyPointRankReward> dictionary
		{
			get
			{
				if (!_preloaded)
				{
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}
		
		/// <summary>
		/// Checks the id cache, then the database. For example, if there is no row 5, the first
		/// Get(5) queries once, adds 5 to _notFounds and returns null, and a second Get(5) returns
		/// null without a query. When _db is null, any uncached id gives null.
		/// </summary>
		public MedleyPointRankReward Get(int id)
		{
			var cacheKey = id;
			MedleyPointRankReward record;
			if (!_lazyPrimaryKeyDictionary.TryGetValue(cacheKey, out record))
			{
				if (_db == null)
				{
					record = null;
					if (_loadFromMemory)
					{
						return record;
					}
				}
				else if (_notFounds != null && _notFounds.Contains(cacheKey))
				{
				}
				else
				{
					record = _SelectOne(id);
					if (record == null)
					{
						if (_notFounds == null)
						{
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add(cacheKey);
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add(cacheKey, record);
					}
				}
			}
			return record;
		}
		
		/// <summary>
		/// The bound id is not read back, so column 0 here is eventId and each index is one lower
		/// than in the select-all query. Reset, not disposal, leaves the prepared statement ready
		/// for the next call.
		/// </summary>
		private MedleyPointRankReward _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_MedleyPointRankReward();
			if (query == null)
			{
				return null;
			}
			if (!query.BindInt(1, id))
			{
				return null;
			}
			MedleyPointRankReward record = null;
			if (query.Step())
			{
				var _eventId = (int)query.GetInt(0);
				var _rankMin = (int)query.GetInt(1);
				var _rankMax = (int)query.GetInt(2);
				var _rewardType = (ushort)query.GetInt(3);
				var _rewardId = (int)query.GetInt(4);
				var _rewardValue = (int)query.GetInt(5);
				var _addValue1 = (int)query.GetInt(6);
				var _addValue2 = (int)query.GetInt(7);
				var _addValue3 = (int)query.GetInt(8);
				record = new MedleyPointRankReward(id, _eventId, _rankMin, _rankMax, _rewardType, _rewardId, _rewardValue, _addValue1, _addValue2, _addValue3);
			}
			else
			{
			}
			query.Reset();
			return record;
		}
		
		/// <summary>
		/// In memory mode this returns the first match found while enumerating the id cache, or
		/// null. In database mode it takes the first row from the event index query and, if that id
		/// is already cached, returns the cached instance instead.
		/// </summary>
		public MedleyPointRankReward GetWithEventIdOrderByIdAsc(int eventId)
		{
			MedleyPointRankReward record;
			if (_db == null)
			{
				record = null;
				if (_loadFromMemory)
				{
					foreach (var pair in _lazyPrimaryKeyDictionary)
					{
						if ((int)pair.Value.eventId != eventId)
						{
							continue;
						}
						return pair.Value;
					}
				}
			}
			else
			{
				record = _SelectWithEventIdOrderByIdAsc(eventId);
				if (record == null)
				{
					return record;
				}
				var cacheKey = (int)record.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(cacheKey))
				{
					record = _lazyPrimaryKeyDictionary[cacheKey];
				}
				else
				{
					_lazyPrimaryKeyDictionary.Add(cacheKey, record);
				}
			}
			return record;
		}
		
		private MedleyPointRankReward _SelectWithEventIdOrderByIdAsc(int eventId)
		{
			var query = _db.GetSelectQueryWithIndex_MedleyPointRankReward_EventId();
			if (query == null)
			{
				return null;
			}
			if (!query.BindInt(1, eventId))
			{
				return null;
			}
			
			MedleyPointRankReward record = null;
			if (query.Step())
			{
				record = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
			}
			query.Reset();
			return record;
		}
		
		/// <summary>
		/// Builds the list once per event id and returns the same cached list afterwards. In memory
		/// mode the matches are sorted by ascending id, so ids 7, 3, 5 become 3, 5, 7. If the query
		/// cannot be prepared or bound, it returns null and caches nothing, so the next call tries
		/// again.
		/// </summary>
		public List<MedleyPointRankReward> GetListWithEventIdOrderByIdAsc(int eventId)
		{
			int cacheKey = eventId;
			if (!_dictionaryWithEventId.ContainsKey(cacheKey))
			{
				if (_loadFromMemory)
				{
					var listWithEventIdOrderByIdAsc = new List<MedleyPointRankReward>();
					foreach (var pair in _lazyPrimaryKeyDictionary)
					{
						if ((int)pair.Value.eventId != eventId)
						{
							continue;
						}
						listWithEventIdOrderByIdAsc.Add(pair.Value);
					}
					listWithEventIdOrderByIdAsc.Sort(
						(MedleyPointRankReward x, MedleyPointRankReward y) =>
						{
							return (int)x.id - (int)y.id;
						});
					_dictionaryWithEventId.Add(cacheKey, listWithEventIdOrderByIdAsc);
				}
				else
				{
					var list = _ListSelectWithEventIdOrderByIdAsc(eventId);
					if (list == null)
					{
						return null;
					}
					_dictionaryWithEventId.Add(cacheKey, list);
				}
			}
			return _dictionaryWithEventId[cacheKey];
		}
		
		/// <summary>
		/// Gives null for both an empty list and a failed query, so callers need only one check.
		/// </summary>
		public List<MedleyPointRankReward> MaybeListWithEventIdOrderByIdAsc(int eventId)
		{
			var loaded = GetListWithEventIdOrderByIdAsc(eventId);
			return loaded != null && loaded.Count > 0 ? loaded : null;
		}
		
		/// <summary>
		/// Steps through every row for the event, swapping in an already cached instance where
		/// there is one, so this list and Get hand out the same objects.
		/// </summary>
		private List<MedleyPointRankReward> _ListSelectWithEventIdOrderByIdAsc(int eventId)
		{
			var list = new List<MedleyPointRankReward>();
			var query = _db.GetSelectQueryWithIndex_MedleyPointRankReward_EventId();
			if (query == null)
			{
				return null;
			}
			if (!query.BindInt(1, eventId))
			{
				return null;
			}
			
			while (query.Step())
			{
				var record = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
				var cacheKey = (int)record.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(cacheKey))
				{
					record = _lazyPrimaryKeyDictionary[cacheKey];
				}
				else
				{
					_lazyPrimaryKeyDictionary.Add(cacheKey, record);
				}
				list.Add(record);
			}
			query.Reset();
			return list;
		}
		
		/// <summary>
		/// The event index statement returns 0 id, 1 rankMin, 2 rankMax, 3 rewardType, 4 rewardId,
		/// 5 rewardValue and 6 to 8 the add values, with no eventId column, so the argument fills
		/// it in.
		/// </summary>
		private MedleyPointRankReward _CreateOrmByQueryResultWithEventIdOrderByIdAsc(Sqlite3Plugin.PreparedQuery query, int eventId)
		{
			var _id = (int)query.GetInt(0);
			var _rankMin = (int)query.GetInt(1);
			var _rankMax = (int)query.GetInt(2);
			var _rewardType = (ushort)query.GetInt(3);
			var _rewardId = (int)query.GetInt(4);
			var _rewardValue = (int)query.GetInt(5);
			var _addValue1 = (int)query.GetInt(6);
			var _addValue2 = (int)query.GetInt(7);
			var _addValue3 = (int)query.GetInt(8);
			return new MedleyPointRankReward(_id, eventId, _rankMin, _rankMax, _rewardType, _rewardId, _rewardValue, _addValue1, _addValue2, _addValue3);
		}
		
		/// <summary>
		/// Drops only database-backed rows, which can be fetched again; rows built from memory have
		/// no other source and are kept.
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
		
		/// <summary>
		/// Reads all ten columns with id first and skips ids already cached, so instances handed
		/// out earlier stay in the cache. The using block disposes the statement when the loop
		/// ends.
		/// </summary>
		private void _ForcePreloadAllEntries()
		{
			using (var query = _db.GetSelectAllQuery_MedleyPointRankReward())
			{
				while (query.Step())
				{
					var _id = (int)query.GetInt(0);
					var _eventId = (int)query.GetInt(1);
					var _rankMin = (int)query.GetInt(2);
					var _rankMax = (int)query.GetInt(3);
					var _rewardType = (ushort)query.GetInt(4);
					var _rewardId = (int)query.GetInt(5);
					var _rewardValue = (int)query.GetInt(6);
					var _addValue1 = (int)query.GetInt(7);
					var _addValue2 = (int)query.GetInt(8);
					var _addValue3 = (int)query.GetInt(9);
					
					var cacheKey = _id;
					var @record = new MedleyPointRankReward(_id, _eventId, _rankMin, _rankMax, _rewardType, _rewardId, _rewardValue, _addValue1, _addValue2, _addValue3);
					if (!_lazyPrimaryKeyDictionary.ContainsKey(cacheKey))
					{
						_lazyPrimaryKeyDictionary.Add(cacheKey, @record);
					}
				}
			}
			_preloaded = true;
		}
	}
}
