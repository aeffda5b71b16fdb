/*
 * Holds the medley_point_reward rows, each giving a reward for an event once needPoint is reached,
 * and serves them by id, by event id, or as the next reward above a point total. Rows come either
 * from an ArrayList, loaded in full with _db left null, or from a MasterMedleyDatabase through
 * prepared queries as they are asked for. Every fetched row goes through _lazyPrimaryKeyDictionary
 * keyed by id, so each id has one shared instance. GetNextPointReward reads the dictionary
 * property, which in database mode loads all rows first, and then scans them for the smallest
 * remaining gap.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterMedleyPointReward : AbstractMasterData
	{
		/// <summary>
		/// One point reward row whose ObscuredInt and ObscuredUShort fields are set only in the
		/// constructors and read through getters.
		/// </summary>
		public class MedleyPointReward
		{
			protected ObscuredInt	_id;
			protected ObscuredInt	_eventId;
			protected ObscuredInt	_needPoint;
			protected ObscuredUShort	_rewardType;
			protected ObscuredInt	_rewardId;
			protected ObscuredInt	_rewardValue;
			protected ObscuredInt	_addValue1;
			protected ObscuredInt	_addValue2;
			protected ObscuredInt	_addValue3;
			
			/// <summary>
			/// Reads a text row by position: 0 id, 1 eventId, 2 needPoint, 3 rewardType, 4
			/// rewardId, 5 rewardValue, 6 to 8 the three add values. A shorter row throws
			/// IndexOutOfRangeException and a non-numeric entry throws from Parse.
			/// </summary>
			public MedleyPointReward(string[] @record)
			{
				_id = int.Parse(@record[0]);
				_eventId = int.Parse(@record[1]);
				_needPoint = int.Parse(@record[2]);
				_rewardType = ushort.Parse(@record[3]);
				_rewardId = int.Parse(@record[4]);
				_rewardValue = int.Parse(@record[5]);
				_addValue1 = int.Parse(@record[6]);
				_addValue2 = int.Parse(@record[7]);
				_addValue3 = int.Parse(@record[8]);
			}
			
			/// <summary>
			/// Used by the query paths with typed column values; omitted arguments become zero.
			/// </summary>
			public MedleyPointReward(
				int id = 0,
				int eventId = 0,
				int needPoint = 0,
				ushort rewardType = 0,
				int rewardId = 0,
				int rewardValue = 0,
				int addValue1 = 0,
				int addValue2 = 0,
				int addValue3 = 0)
			{
				_id = id;
				_eventId = eventId;
				_needPoint = needPoint;
				_rewardType = rewardType;
				_rewardId = rewardId;
				_rewardValue = rewardValue;
				_addValue1 = addValue1;
				_addValue2 = addValue2;
				_addValue3 = addValue3;
			}
			
			public ObscuredInt id { get { return _id; } }
			public ObscuredInt eventId { get { return _eventId; } }
			public ObscuredInt needPoint { get { return _needPoint; } }
			public ObscuredUShort rewardType { get { return _rewardType; } }
			public ObscuredInt rewardId { get { return _rewardId; } }
			public ObscuredInt rewardValue { get { return _rewardValue; } }
			public ObscuredInt addValue1 { get { return _addValue1; } }
			public ObscuredInt addValue2 { get { return _addValue2; } }
			public ObscuredInt addValue3 { get { return _addValue3; } }
		}
		
		public const string TABLE_NAME = "medley_point_reward";
		private MasterMedleyDatabase _db;
		/// <summary>
		/// Set only by the ArrayList constructor; it switches lookups to the cache and keeps rows
		/// through Unload.
		/// </summary>
		private bool _loadFromMemory;
		private bool _preloaded;
		
		/// <summary>
		/// Ids the database had no row for, created on the first miss, so repeated Get calls skip
		/// the query.
		/// </summary>
		private HashSet<int> _notFounds;
		private Dictionary<int, MedleyPointReward> _lazyPrimaryKeyDictionary;
		/// <summary>
		/// Cached per-event lists keyed by event id, including empty ones.
		/// </summary>
		private Dictionary<int, List<MedleyPointReward>> _dictionaryWithEventId;
		
		public MasterMedleyPointReward(MasterMedleyDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MedleyPointReward>();
			_dictionaryWithEventId = new Dictionary<int, List<MedleyPointReward>>();
			_db = db;
		}
		
		/// <summary>
		/// Each list element must be an ArrayList of strings for one row; a duplicate id throws
		/// from Dictionary.Add.
		/// </summary>
		public MasterMedleyPointReward(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MedleyPointReward>(list.Count);
			_dictionaryWithEventId = new Dictionary<int, List<MedleyPointReward>>();
			for (int i = 0, imax = list.Count; i < imax; ++i)
			{
				var @record = new MedleyPointReward((string[])(((ArrayList)list[i]).ToArray(typeof(string))));
				var cacheKey = (int)@record.id;
				_lazyPrimaryKeyDictionary.Add(cacheKey, @record);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}
		
		/// <summary>
		/// In database mode the first read pulls every row into the cache. The returned dictionary
		/// is the live cache, not a copy.
		/// </summary>
		public Dictionary<int, MedleyPointReward> dictionary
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
		/// Returns the cached row if present. Otherwise it queries the database, caching a hit or
		/// adding a miss to _notFounds. For example, if there is no row 8, the first Get(8) queries
		/// and returns null, and later calls return null at once. With _db null, any uncached id
		/// gives null.
		/// </summary>
		public MedleyPointReward Get(int id)
		{
			var cacheKey = id;
			MedleyPointReward record;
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
		/// The id is only bound, not selected, so column 0 is eventId and the indexes sit one lower
		/// than in the select-all query. Reset keeps the prepared statement reusable.
		/// </summary>
		private MedleyPointReward _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_MedleyPointReward();
			if (query == null)
			{
				return null;
			}
			if (!query.BindInt(1, id))
			{
				return null;
			}
			MedleyPointReward record = null;
			if (query.Step())
			{
				var _eventId = (int)query.GetInt(0);
				var _needPoint = (int)query.GetInt(1);
				var _rewardType = (ushort)query.GetInt(2);
				var _rewardId = (int)query.GetInt(3);
				var _rewardValue = (int)query.GetInt(4);
				var _addValue1 = (int)query.GetInt(5);
				var _addValue2 = (int)query.GetInt(6);
				var _addValue3 = (int)query.GetInt(7);
				record = new MedleyPointReward(id, _eventId, _needPoint, _rewardType, _rewardId, _rewardValue, _addValue1, _addValue2, _addValue3);
			}
			else
			{
			}
			query.Reset();
			return record;
		}
		
		/// <summary>
		/// In memory mode this returns the first match found while enumerating the cache, or null.
		/// In database mode it takes the first row of the event index query and returns the cached
		/// instance for that id when one exists.
		/// </summary>
		public MedleyPointReward GetWithEventIdOrderByIdAsc(int eventId)
		{
			MedleyPointReward record;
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
		
		private MedleyPointReward _SelectWithEventIdOrderByIdAsc(int eventId)
		{
			var query = _db.GetSelectQueryWithIndex_MedleyPointReward_EventId();
			if (query == null)
			{
				return null;
			}
			if (!query.BindInt(1, eventId))
			{
				return null;
			}
			
			MedleyPointReward record = null;
			if (query.Step())
			{
				record = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
			}
			query.Reset();
			return record;
		}
		
		/// <summary>
		/// Builds each event's list once and afterwards returns that same cached list. In memory
		/// mode matches are sorted by ascending id, so ids 12, 4, 9 become 4, 9, 12. When the query
		/// cannot be prepared or bound, null is returned and nothing is cached.
		/// </summary>
		public List<MedleyPointReward> GetListWithEventIdOrderByIdAsc(int eventId)
		{
			int cacheKey = eventId;
			if (!_dictionaryWithEventId.ContainsKey(cacheKey))
			{
				if (_loadFromMemory)
				{
					var listWithEventIdOrderByIdAsc = new List<MedleyPointReward>();
					foreach (var pair in _lazyPrimaryKeyDictionary)
					{
						if ((int)pair.Value.eventId != eventId)
						{
							continue;
						}
						listWithEventIdOrderByIdAsc.Add(pair.Value);
					}
					listWithEventIdOrderByIdAsc.Sort(
						(MedleyPointReward x, MedleyPointReward y) =>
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
		/// Gives null for both an empty list and a failed query.
		/// </summary>
		public List<MedleyPointReward> MaybeListWithEventIdOrderByIdAsc(int eventId)
		{
			var loaded = GetListWithEventIdOrderByIdAsc(eventId);
			return loaded != null && loaded.Count > 0 ? loaded : null;
		}
		
		/// <summary>
		/// Keeps every row for the event and reuses cached instances by id, so list entries and Get
		/// results are the same objects.
		/// </summary>
		private List<MedleyPointReward> _ListSelectWithEventIdOrderByIdAsc(int eventId)
		{
			var list = new List<MedleyPointReward>();
			var query = _db.GetSelectQueryWithIndex_MedleyPointReward_EventId();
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
		/// The event index statement returns 0 id, 1 needPoint, 2 rewardType, 3 rewardId, 4
		/// rewardValue and 5 to 7 the add values; eventId comes from the argument.
		/// </summary>
		private MedleyPointReward _CreateOrmByQueryResultWithEventIdOrderByIdAsc(Sqlite3Plugin.PreparedQuery query, int eventId)
		{
			var _id = (int)query.GetInt(0);
			var _needPoint = (int)query.GetInt(1);
			var _rewardType = (ushort)query.GetInt(2);
			var _rewardId = (int)query.GetInt(3);
			var _rewardValue = (int)query.GetInt(4);
			var _addValue1 = (int)query.GetInt(5);
			var _addValue2 = (int)query.GetInt(6);
			var _addValue3 = (int)query.GetInt(7);
			return new MedleyPointReward(_id, eventId, _needPoint, _rewardType, _rewardId, _rewardValue, _addValue1, _addValue2, _addValue3);
		}
		
		/// <summary>
		/// Only database-backed caches are cleared, since those rows can be queried again.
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
		/// Reads all nine columns with id first, adds only ids not yet cached, and disposes the
		/// statement through the using block.
		/// </summary>
		private void _ForcePreloadAllEntries()
		{
			using (var query = _db.GetSelectAllQuery_MedleyPointReward())
			{
				while (query.Step())
				{
					var _id = (int)query.GetInt(0);
					var _eventId = (int)query.GetInt(1);
					var _needPoint = (int)query.GetInt(2);
					var _rewardType = (ushort)query.GetInt(3);
					var _rewardId = (int)query.GetInt(4);
					var _rewardValue = (int)query.GetInt(5);
					var _addValue1 = (int)query.GetInt(6);
					var _addValue2 = (int)query.GetInt(7);
					var _addValue3 = (int)query.GetInt(8);
					
					var cacheKey = _id;
					var @record = new MedleyPointReward(_id, _eventId, _needPoint, _rewardType, _rewardId, _rewardValue, _addValue1, _addValue2, _addValue3);
					if (!_lazyPrimaryKeyDictionary.ContainsKey(cacheKey))
					{
						_lazyPrimaryKeyDictionary.Add(cacheKey, @record);
					}
				}
			}
			_preloaded = true;
		}

        /// <summary>
        /// 次回報酬を取得
        /// </summary>
        /// <returns>The next point reward.</returns>
        public MedleyPointReward GetNextPointReward(int point, bool storySkipFlag = false, int eventId = 0)
        {
            MedleyPointReward pointReward = null;

			// Zero means no event was given, so the current medley user data supplies one. If that
			// data is missing, eventId stays 0 and the loop below applies no event filter.
			if (eventId == 0 && SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData != null)
			{
				eventId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData.eventId;
			}

            // Zero marks that no candidate has been found yet. A real gap is at least 1, because
            // only needPoint above point is considered.
            int smallestGap = 0;
            // Reading dictionary loads every row in database mode first, so the scan covers the
            // whole table.
            foreach (var data in dictionary)
			{
				if (eventId != 0 && (int)data.Value.eventId != eventId)
				{
					continue;
				}
				if (storySkipFlag && (ushort)data.Value.rewardType == 9)
				{
					//ストーリースキップ報酬は個別に実行されます
					continue;
				}
                // Keeps the row with the smallest needPoint above point. With point 120 and
                // needPoint values 100, 150 and 200, the 100 row is skipped, 150 gives a gap of 30
                // and 200 a gap of 80, so the 150 row wins. On equal gaps the first row enumerated
                // stays, because the comparison is strict.
                if ((int)data.Value.needPoint > point)
                {
                    int need = (int)data.Value.needPoint - point;
                    if ( (smallestGap == 0) || (smallestGap > need ))
                    {
                        smallestGap = need;
                        pointReward = data.Value;
                    }
                }
            }
            // Null when no row within the event and skip filters needs more points than point.
            return pointReward;
        }
	}
}
