/*
 * Serves rows of the tour_score_rank_reward table as TourScoreRankReward objects, either built in
 * memory from an ArrayList of string records or read lazily from the tour database through
 * prepared queries. Every lookup stores its results in _lazyPrimaryKeyDictionary keyed by id, so
 * once an id is cached, a fetch by id, by event or by full preload returns the same instance.
 * Per-event lists are cached separately in _dictionaryWithEventId. Ids that a database lookup
 * failed to find are kept in _notFounds and are not queried again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Sqlite3Plugin;
namespace Stage
{
	public class MasterTourScoreRankReward : AbstractMasterData
	{
		public const string TABLE_NAME = "tour_score_rank_reward";
		
		public class TourScoreRankReward
		{
			protected ObscuredInt _id;
			public ObscuredInt id
			{
				get { return _id; }
			}
			
			protected ObscuredInt _eventId;
			public ObscuredInt eventId
			{
				get { return _eventId; }
			}
			
			protected ObscuredInt _rankMin;
			public ObscuredInt rankMin
			{
				get { return _rankMin; }
			}
			
			protected ObscuredInt _rankMax;
			public ObscuredInt rankMax
			{
				get { return _rankMax; }
			}
			
			protected ObscuredUShort _rewardType;
			public ObscuredUShort rewardType
			{
				get { return _rewardType; }
			}
			
			protected ObscuredInt _rewardId;
			public ObscuredInt rewardId
			{
				get { return _rewardId; }
			}
			
			protected ObscuredInt _rewardValue;
			public ObscuredInt rewardValue
			{
				get { return _rewardValue; }
			}
			
			protected ObscuredInt _addValue1;
			public ObscuredInt addValue1
			{
				get { return _addValue1; }
			}
			
			protected ObscuredInt _addValue2;
			public ObscuredInt addValue2
			{
				get { return _addValue2; }
			}
			
			protected ObscuredInt _addValue3;
			public ObscuredInt addValue3
			{
				get { return _addValue3; }
			}
			
			/// <summary>
			/// Expects ten fields in column order: id, eventId, rankMin, rankMax, rewardType,
			/// rewardId, rewardValue, addValue1, addValue2, addValue3. A shorter array throws
			/// IndexOutOfRangeException, and non-numeric text makes Parse throw.
			/// </summary>
			public TourScoreRankReward(string[] record)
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

			public TourScoreRankReward(int id = default(int), int eventId = default(int), int rankMin = default(int), int rankMax = default(int), ushort rewardType = default(ushort), int rewardId = default(int), int rewardValue = default(int), int addValue1 = default(int), int addValue2 = default(int), int addValue3 = default(int))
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
		}

		/// <summary>
		/// Null in the in-memory mode, which keeps every lookup away from queries.
		/// </summary>
		private MasterTourDatabase _db;
		
		/// <summary>
		/// True only when the instance is built from an ArrayList. It selects the in-memory
		/// branches and makes Unload keep the data, which could not be rebuilt without a database.
		/// </summary>
		private bool _loadFromMemory;
		
		/// <summary>
		/// Marks the cache as holding every row, so the dictionary property runs the select-all
		/// query at most once between Unloads.
		/// </summary>
		private bool _preloaded;
	
		/// <summary>
		/// Created on the first miss. Unload does not clear it.
		/// </summary>
		private HashSet<int> _notFounds;
	
		private Dictionary<int, TourScoreRankReward> _lazyPrimaryKeyDictionary;
		
		/// <summary>
		/// Filled on demand by GetListWithEventIdOrderByIdAsc; an empty list is cached too.
		/// </summary>
		private Dictionary<int, List<TourScoreRankReward>> _dictionaryWithEventId;
		
		public MasterTourScoreRankReward(MasterTourDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, TourScoreRankReward>();
			_dictionaryWithEventId = new Dictionary<int, List<TourScoreRankReward>>();
			_db = db;
		}
		
		/// <summary>
		/// Each element must itself be an ArrayList of strings. A duplicate id makes Dictionary.Add
		/// throw.
		/// </summary>
		public MasterTourScoreRankReward(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, TourScoreRankReward>(list.Count);
			_dictionaryWithEventId = new Dictionary<int, List<TourScoreRankReward>>();
			for (int i = 0, n = list.Count; i < n; i++)
			{
				var orm = new TourScoreRankReward((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				var key = orm.id;
				{ _lazyPrimaryKeyDictionary.Add(key, orm); }
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

		/// <summary>
		/// Completes the cache with all rows before returning it. The returned dictionary is the
		/// live cache itself.
		/// </summary>
		public Dictionary<int, TourScoreRankReward> dictionary
		{
			get
			{
				if (_preloaded == false)
				{
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		/// <summary>
		/// On a cache miss with a database, queries unless the id is in _notFounds, then caches the
		/// hit or records the miss. Without a database, a miss simply returns null.
		/// </summary>
		public TourScoreRankReward Get(int id)
		{
			var key = id;
			TourScoreRankReward orm;
			if (_lazyPrimaryKeyDictionary.TryGetValue(key, out orm) == false)
			{
				if (_db == null)
				{
					orm = null;
				}
				else if (_notFounds == null || _notFounds.Contains(key) == false)
				{
					orm = _SelectOne(id);
					if (orm == null)
					{
						if (_notFounds == null)
						{
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add(key);
					}
					else
					{
						 _lazyPrimaryKeyDictionary.Add(key, orm); 
					}
				}
			}

			return orm;
		}


		/// <summary>
		/// The id is the bound key, so the result starts at eventId in column 0. Returns null if
		/// the statement is unavailable, binding fails or no row comes back. Reset lets the
		/// prepared statement be reused.
		/// </summary>
		private TourScoreRankReward _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_TourScoreRankReward();
			if (query == null)
			{
				return null;
			}
			
    		if (query.BindInt(1, id) == false)
    		{
    			return null;
    		}
    		
    		TourScoreRankReward orm = null;
    		if (query.Step())
    		{
    	        int eventIdIndex = query.GetInt(0);
    	        int rankMinIndex = query.GetInt(1);
    	        int rankMaxIndex = query.GetInt(2);
    	        ushort rewardType = (ushort)query.GetInt(3);
    	        int rewardIdIndex = query.GetInt(4);
    	        int rewardValueIndex = query.GetInt(5);
    	        int addValue1Index = query.GetInt(6);
    	        int addValue2Index = query.GetInt(7);
    	        int addValue3Index = query.GetInt(8);
    	        orm = new TourScoreRankReward(id, eventIdIndex, rankMinIndex, rankMaxIndex, rewardType, rewardIdIndex, rewardValueIndex, addValue1Index, addValue2Index, addValue3Index);
    	    }
    		query.Reset();
    		
    		return orm;
		}

		/// <summary>
		/// In memory, returns the first match met while enumerating the cache. With a database,
		/// takes the first row of the indexed query and returns the already cached instance for
		/// that id when there is one. Misses are not recorded in _notFounds.
		/// </summary>
		public TourScoreRankReward GetWithEventIdOrderByIdAsc(int eventId)
		{
			TourScoreRankReward orm;
			if (_db == null)
			{
				orm = null;
				if (_loadFromMemory)
				{
					foreach (var pair in _lazyPrimaryKeyDictionary)
					{
						if (pair.Value.eventId == eventId)
						{
							return pair.Value;
						}
					}			
				}
			}
			else
			{
				orm = _SelectWithEventIdOrderByIdAsc(eventId);
				if (orm != null)
				{
					var key = orm.id;
					if (_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						orm = _lazyPrimaryKeyDictionary[key];
					}
					else
					{
						 _lazyPrimaryKeyDictionary.Add(key, orm); 
					}
				}
			}
			return orm;
		}
		
		private TourScoreRankReward _SelectWithEventIdOrderByIdAsc(int eventId)
		{
			var query = _db.GetSelectQueryWithIndex_TourScoreRankReward_EventId();
			if (query == null)
			{
				return null;
			}
			
			if (query.BindInt(1, eventId) == false)
			{
				return null;
			}

			TourScoreRankReward orm = null;
			if (query.Step())
			{
				orm = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
			}
			query.Reset();

			return orm;			
		}			
		
		/// <summary>
		/// In memory, the matches are sorted by id before caching. With a database, the list keeps
		/// the query's row order. A null from the query path is returned uncached, so the next call
		/// retries.
		/// </summary>
		public List<TourScoreRankReward> GetListWithEventIdOrderByIdAsc(int eventId)
		{
			var key = eventId;
			if (_dictionaryWithEventId.ContainsKey(key) == false)
			{
				if (_loadFromMemory)
				{
					var list = new List<TourScoreRankReward>();
					foreach (var pair in _lazyPrimaryKeyDictionary)
					{
						if (pair.Value.eventId == eventId)
						{
							list.Add(pair.Value);
						}
					}
					// sort by id asc
					list.Sort((x, y) => x.id - y.id);
					_dictionaryWithEventId.Add(key, list);
				}
				else
				{
					var list = _ListSelectWithEventIdOrderByIdAsc(eventId);
					if (list == null)
					{
						return null;
					}
					_dictionaryWithEventId.Add(key, list);
				}
			}
			return _dictionaryWithEventId[key];
		}
		
		/// <summary>
		/// Turns an empty list into null. For example, an event with no rows gives null here but an
		/// empty list from GetListWithEventIdOrderByIdAsc.
		/// </summary>
		public List<TourScoreRankReward> MaybeListWithEventIdOrderByIdAsc(int eventId)
		{
			var list = GetListWithEventIdOrderByIdAsc(eventId);
			return list != null && list.Count > 0 ? list : null;
		}			
		
		/// <summary>
		/// Each row is swapped for the cached instance with the same id, so list items and Get
		/// results are the same objects.
		/// </summary>
		private List<TourScoreRankReward> _ListSelectWithEventIdOrderByIdAsc(int eventId)
		{
			var list = new List<TourScoreRankReward>();
			var query = _db.GetSelectQueryWithIndex_TourScoreRankReward_EventId();
			if (query == null)
			{
				return null;
			}
			
			if (query.BindInt(1, eventId) == false)
			{
				return null;
			}
			while (query.Step())
			{
				var orm = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
				var key = orm.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(key))
				{
					orm = _lazyPrimaryKeyDictionary[key];
				}
				else
				{
					 _lazyPrimaryKeyDictionary.Add(key, orm); 
				}

				list.Add(orm);
				
			}
			query.Reset();
			return list;			
		}			
		
		/// <summary>
		/// The event-index query omits eventId, so column 0 is id and the bound eventId fills that
		/// field.
		/// </summary>
		private TourScoreRankReward _CreateOrmByQueryResultWithEventIdOrderByIdAsc(PreparedQuery query, int eventId)
		{
			int idIndex = query.GetInt(0);
			int rankMinIndex = query.GetInt(1);
			int rankMaxIndex = query.GetInt(2);
			ushort rewardType = (ushort)query.GetInt(3);
			int rewardIdIndex = query.GetInt(4);
			int rewardValueIndex = query.GetInt(5);
			int addValue1Index = query.GetInt(6);
			int addValue2Index = query.GetInt(7);
			int addValue3Index = query.GetInt(8);
			return new TourScoreRankReward(idIndex, eventId, rankMinIndex, rankMaxIndex, rewardType, rewardIdIndex, rewardValueIndex, addValue1Index, addValue2Index, addValue3Index);
		}

        /// <summary>
        /// Database mode only: both caches are emptied, so the next dictionary read preloads again.
        /// </summary>
        public override void Unload()
        {
			if (_loadFromMemory == false)
			{
            	_lazyPrimaryKeyDictionary.Clear();
            	_dictionaryWithEventId.Clear();			
            	_preloaded = false;
            }
        }

        /// <summary>
        /// Reads all ten columns in table order. Ids already cached are skipped, so instances
        /// handed out earlier stay the ones in the cache. This query is disposed by using, while
        /// the other queries are only Reset.
        /// </summary>
        private void _ForcePreloadAllEntries()
        {
            using (var query = _db.GetSelectAllQuery_TourScoreRankReward())
            {
                while (query.Step())
                {
                    int idIndex = query.GetInt(0);
                    int eventIdIndex = query.GetInt(1);
                    int rankMinIndex = query.GetInt(2);
                    int rankMaxIndex = query.GetInt(3);
                    ushort rewardType = (ushort)query.GetInt(4);
                    int rewardIdIndex = query.GetInt(5);
                    int rewardValueIndex = query.GetInt(6);
                    int addValue1Index = query.GetInt(7);
                    int addValue2Index = query.GetInt(8);
                    int addValue3Index = query.GetInt(9);
					var key = idIndex;
                    var orm = new TourScoreRankReward(idIndex, eventIdIndex, rankMinIndex, rankMaxIndex, rewardType, rewardIdIndex, rewardValueIndex, addValue1Index, addValue2Index, addValue3Index);
					if (_lazyPrimaryKeyDictionary.ContainsKey(key) == false)
					{
                    	 _lazyPrimaryKeyDictionary.Add(key, orm);
                    }
                }
            }

            _preloaded = true;
        }

	}
}
