/*
 * Looks up event available rows, each pairing an event id with a reward id, by event id. In-memory
 * rows are keyed by their position in the source list, because one event id can have several rows;
 * database rows are queried on demand. GetWithEventId returns a single row and caches nothing,
 * while GetListWithEventId caches each event id's full list, and MaybeListWithEventId turns an
 * empty list into null. Unload clears both caches only in database mode.
 */
namespace Stage
{
    public class MasterEventAvailable: AbstractMasterData
    {
		public const string TABLE_NAME = "event_available";
		private MasterEventDatabase _db = null;
		private bool _loadFromMemory = false;
		/// <summary>
		/// Filled only by the list constructor, keyed 0, 1, 2 and so on by record position, so
		/// duplicate event ids do not collide.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, EventAvailable> _lazyPrimaryKeyDictionary;
		/// <summary>
		/// Per event id cache of lists; an empty result is stored too, so that lookup is not
		/// repeated.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MasterEventAvailable.EventAvailable>> _dictionaryWithEventId;

		public MasterEventAvailable(MasterEventDatabase db): base(db)
		{
            _lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, EventAvailable>();
			_dictionaryWithEventId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MasterEventAvailable.EventAvailable>>();
			_db = db;
		}
		
		public MasterEventAvailable (System.Collections.ArrayList list): base (list)
		{
			_lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, EventAvailable>(list.Count);
			_dictionaryWithEventId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MasterEventAvailable.EventAvailable>>();
			for(int i = 0, size = list.Count; i < size; i++)
			{ 
				EventAvailable data = new EventAvailable((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
				int key = i;
				_lazyPrimaryKeyDictionary.Add(key, data);
			}
			_loadFromMemory = true;
		}


	    /// <summary>
	    /// Without a database, it scans in-memory rows and returns the first whose event id
	    /// matches, or null. With a database, every call runs the query again.
	    /// </summary>
	    public EventAvailable GetWithEventId(int eventId)
		{
			if(_db == null)
			{
			    if(_loadFromMemory)
			    {
				    foreach(var pair in _lazyPrimaryKeyDictionary)
				    {
					    if((int)pair.Value.eventId == eventId)
					    {
						    return pair.Value;
					    }
				    }
			    }
			    return null;
			}
            return _SelectWithEventId(eventId);
		}
		
		/// <summary>
		/// Takes only the first matching row; the event id is the bound parameter, so the row's
		/// column 0 is the reward id.
		/// </summary>
		private EventAvailable _SelectWithEventId(int eventId)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_EventAvailable_EventId();
			if(null == query)
			{
				return null;
			}
			if(!query.BindInt(1, eventId))
			{
				return null;
			}
			EventAvailable result = null;
			if(query.Step())
			{
				result = _CreateOrmByQueryResultWithEventId(query, eventId);
			}
			query.Reset();
			
			return result;
		}
		
	    /// <summary>
	    /// Fills the per event id cache on first request, either by scanning memory rows or by
	    /// query. Example: rows (7,100), (7,101) and (8,200) give GetListWithEventId(7) a two-item
	    /// list, and later calls return that same list object, so changing it changes later
	    /// results. A failed query returns null and caches nothing, so the next call retries.
	    /// </summary>
	    public System.Collections.Generic.List<EventAvailable> GetListWithEventId(int eventId)
	    {
			var key = eventId;
			if(!_dictionaryWithEventId.ContainsKey(key))
			{
				if(_loadFromMemory)
				{
			        var resultList = new System.Collections.Generic.List<EventAvailable>();
			        foreach(var pair in _lazyPrimaryKeyDictionary)
			        {
				        if((int)pair.Value.eventId == eventId)
				        {
					        resultList.Add(pair.Value);
				        }
			        }
					_dictionaryWithEventId.Add(key, resultList);
				}
				else
				{
			        var list = _ListSelectWithEventId(eventId);
			        if(null == list)
			        {
			            return null;
			        }
			        _dictionaryWithEventId.Add(key, list);
				}
			}
			return _dictionaryWithEventId[key];
	    }
	    public System.Collections.Generic.List<EventAvailable> MaybeListWithEventId(int eventId)
	    {
		    var list = GetListWithEventId(eventId);
		    // Example: a cached empty list for event 9 yields null here, while
		    // GetListWithEventId(9) yields the empty list itself.
		    return list != null && list.Count > 0 ? list : null;
	    }
		
		private System.Collections.Generic.List<MasterEventAvailable.EventAvailable> _ListSelectWithEventId(int eventId)
		{
			var result = new System.Collections.Generic.List<MasterEventAvailable.EventAvailable>();
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_EventAvailable_EventId();
			if(null == query)
			{
				return null;
			}
			if(!query.BindInt(1, eventId))
			{
				return null;
			}
			while(query.Step())
		    {
				EventAvailable data = _CreateOrmByQueryResultWithEventId(query, eventId);
				result.Add(data);
		    }
			// Resets the shared statement so that GetWithEventId and later list queries can reuse
			// it.
			query.Reset();
			return result;
		}
		
		private EventAvailable _CreateOrmByQueryResultWithEventId(Sqlite3Plugin.PreparedQuery query, int eventId)
		{
			int rewardId = query.GetInt(0);
			return new EventAvailable(eventId, rewardId);
		}


		public class EventAvailable
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId;

			public EventAvailable(string[] record)
			{
				_eventId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[0]);
				_rewardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[1]);

			}
			
			public EventAvailable(int eventId = default(int), int rewardId = default(int))
			{
				_eventId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)eventId;
				_rewardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardId;

			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId
			{
				get
				{
					return _eventId;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId
			{
				get
				{
					return _rewardId;
				}
			}
		}

		public override void Unload()
		{
			// Memory mode keeps both collections, because the parsed records cannot be rebuilt and
			// _dictionaryWithEventId is derived from them.
			if(!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_dictionaryWithEventId.Clear();
			}
		}
    }
}
