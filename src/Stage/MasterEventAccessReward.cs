/*
 * Looks up event access reward rows by event id, either from an in-memory list of string records
 * or lazily from a SQLite database. Rows that are found are cached in one dictionary keyed by
 * event id. Database misses are remembered in a separate set, so each absent id is queried at most
 * once per instance. The dictionary property loads every row on first use and keeps any instances
 * that Get already cached. Unload empties the cache only in database mode; after that, lookups and
 * preloading start over.
 */
namespace Stage
{
    public class MasterEventAccessReward: AbstractMasterData
    {
		public const string TABLE_NAME = "event_access_reward";
		/// <summary>
		/// Stays null in in-memory mode, and Get uses that to decide whether a miss may fall back
		/// to a query.
		/// </summary>
		private MasterEventDatabase _db = null;
		/// <summary>
		/// Set only by the list constructor; it makes Unload keep the data, because there is no
		/// source to read it from again.
		/// </summary>
		private bool _loadFromMemory = false;
		/// <summary>
		/// True once every row is in the dictionary; the list constructor sets it at once because
		/// all rows are already parsed.
		/// </summary>
		private bool _preloaded = false;
		/// <summary>
		/// Created on the first database miss and never cleared, even by Unload, so an id found
		/// absent stays absent for this instance.
		/// </summary>
		private System.Collections.Generic.HashSet<int> _notFounds;
		private System.Collections.Generic.Dictionary<int, EventAccessReward> _lazyPrimaryKeyDictionary;

		public MasterEventAccessReward(MasterEventDatabase db): base(db)
		{
            _lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, EventAccessReward>();
			_db = db;
		}
		
		public MasterEventAccessReward (System.Collections.ArrayList list): base (list)
		{
			_lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, EventAccessReward>(list.Count);
			for(int i = 0, size = list.Count; i < size; i++)
			{ 
				// Each element is an ArrayList of strings converted to a record; a duplicate event
				// id makes Dictionary.Add throw, and a non-numeric field makes Parse throw.
				EventAccessReward data = new EventAccessReward((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
				int key = (int)data.eventId;
				_lazyPrimaryKeyDictionary.Add(key, data);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

		
		public System.Collections.Generic.Dictionary<int, EventAccessReward> dictionary
		{
			get
			{
				if(!_preloaded)
				{
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

        /// <summary>
        /// Checks the cache first; on a miss in database mode it queries unless the id is known
        /// absent, then caches a hit or records the miss. Example: Get(5) with no such row adds 5
        /// to _notFounds and returns null, and a second Get(5) returns null without a query.
        /// </summary>
        public EventAccessReward Get(int eventId)
        {
            var primaryKey = eventId;
            EventAccessReward result;
            if(!_lazyPrimaryKeyDictionary.TryGetValue(primaryKey, out result))
            {
                if(_db == null)
                {
                    result = null;
                }
                else 
                {
                    if(null == _notFounds || !_notFounds.Contains(primaryKey))
                    {
                        result = _SelectOne(eventId);
                        if(null == result)
                        {
                            if(null == _notFounds) _notFounds = new System.Collections.Generic.HashSet<int>();
                            _notFounds.Add(primaryKey);
                        }
                        else 
                        {
                            _lazyPrimaryKeyDictionary.Add(primaryKey, result);
                        }
                    }
                }
            }
            return result;
        }
		
		/// <summary>
		/// Returns null if no statement is available, binding fails or no row matches. The event id
		/// is bound as parameter 1, so the row's column 0 is the reward type, whereas the
		/// select-all query has the event id at column 0.
		/// </summary>
		private EventAccessReward _SelectOne(int eventId)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_EventAccessReward();
			if(null == query)
			{
				return null;
			}
			if(!query.BindInt(1, eventId))
			{
				return null;
			}
			EventAccessReward result = null;
			if(query.Step())
			{
				ushort rewardType = (ushort)query.GetInt(0);
				int rewardId = query.GetInt(1);
				int rewardValue = query.GetInt(2);
				int addValue1 = query.GetInt(3);
				int addValue2 = query.GetInt(4);
				result = new EventAccessReward(eventId, rewardType, rewardId, rewardValue, addValue1, addValue2);
			}
			// Resets the shared prepared statement so that the next call can bind and step it
			// again.
			query.Reset();
			
			return result;
		}


		public class EventAccessReward
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort _rewardType;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardValue;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue2;

			/// <summary>
			/// Reads positions 0 and 2 to 6 of the record; position 1 is not read.
			/// </summary>
			public EventAccessReward(string[] record)
			{
				_eventId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[0]);
				_rewardType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort)ushort.Parse(record[2]);
				_rewardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[3]);
				_rewardValue = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[4]);
				_addValue1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[5]);
				_addValue2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[6]);

			}
			
			public EventAccessReward(int eventId = default(int), ushort rewardType = default(ushort), int rewardId = default(int), int rewardValue = default(int), int addValue1 = default(int), int addValue2 = default(int))
			{
				_eventId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)eventId;
				_rewardType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort)rewardType;
				_rewardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardId;
				_rewardValue = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardValue;
				_addValue1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)addValue1;
				_addValue2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)addValue2;

			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId
			{
				get
				{
					return _eventId;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort rewardType
			{
				get
				{
					return _rewardType;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId
			{
				get
				{
					return _rewardId;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardValue
			{
				get
				{
					return _rewardValue;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue1
			{
				get
				{
					return _addValue1;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue2
			{
				get
				{
					return _addValue2;
				}
			}
		}

		public override void Unload()
		{
			// In memory mode nothing is cleared, since the parsed records could not be rebuilt.
			if(!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}
		/// <summary>
		/// Reads every row and keeps existing entries rather than replacing them, so objects
		/// already returned by Get stay the ones stored. The flag is set only after the using block
		/// ends, so a failure part way leaves a later access to preload again.
		/// </summary>
		private void _ForcePreloadAllEntries()
		{
			using(Sqlite3Plugin.Query query = _db.GetSelectAllQuery_EventAccessReward())
		    {
			    while(query.Step())
                {
				    int eventId = query.GetInt(0);
				    ushort rewardType = (ushort)query.GetInt(1);
				    int rewardId = query.GetInt(2);
				    int rewardValue = query.GetInt(3);
				    int addValue1 = query.GetInt(4);
				    int addValue2 = query.GetInt(5);
				    var key = eventId;
				    var val = new EventAccessReward(eventId, rewardType, rewardId, rewardValue, addValue1, addValue2);
				    if(!_lazyPrimaryKeyDictionary.ContainsKey(key))
				    {
					    _lazyPrimaryKeyDictionary.Add(key, val);
				    }
                }
		    }
			_preloaded = true;
		}

    }
}
