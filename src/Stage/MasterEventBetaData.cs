/*
 * Looks up event beta data rows, each holding an id, a type byte, a name, schedule strings,
 * background values and a level range. Rows are reached by id through Get or the preloading
 * dictionary property, and by type through GetWithType, GetListWithType, MaybeListWithType and
 * GetEventTypeList. Each path that reads rows from the database checks the one id-keyed cache
 * first, reusing an instance already there or adding the new one, so an id yields the same object
 * whichever lookup found it. In memory mode, all rows are parsed up front and nothing is queried.
 * Unload clears the caches only in database mode.
 */
namespace Stage
{
    public class MasterEventBetaData: AbstractMasterData
    {
		public const string TABLE_NAME = "event_beta_data";
		/// <summary>
		/// Stays null in memory mode, and the lookups use that to choose between scanning parsed
		/// rows and querying.
		/// </summary>
		private MasterEventDatabase _db = null;
		private bool _loadFromMemory = false;
		/// <summary>
		/// True once the select-all query has filled the cache; Get and the type lookups may fill
		/// the cache partly while this stays false.
		/// </summary>
		private bool _preloaded = false;
		/// <summary>
		/// Ids the database lacks; created on first miss and not cleared by Unload.
		/// </summary>
		private System.Collections.Generic.HashSet<int> _notFounds;
		private System.Collections.Generic.Dictionary<int, EventBetaData> _lazyPrimaryKeyDictionary;
		/// <summary>
		/// Per type cache of lists, keyed by the type byte widened to int.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MasterEventBetaData.EventBetaData>> _dictionaryWithType;

		public MasterEventBetaData(MasterEventDatabase db): base(db)
		{
            _lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, EventBetaData>();
			_dictionaryWithType = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MasterEventBetaData.EventBetaData>>();
			_db = db;
		}
		
		public MasterEventBetaData (System.Collections.ArrayList list): base (list)
		{
			_lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, EventBetaData>(list.Count);
			_dictionaryWithType = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MasterEventBetaData.EventBetaData>>();
			for(int i = 0, size = list.Count; i < size; i++)
			{ 
				// A duplicate id makes Dictionary.Add throw; the type cache stays empty until
				// GetListWithType fills it from these rows.
				EventBetaData data = new EventBetaData((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
				int key = (int)data.id;
				_lazyPrimaryKeyDictionary.Add(key, data);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

		
		/// <summary>
		/// In database mode, the first use runs the select-all query, and after Unload the next use
		/// runs it again.
		/// </summary>
		public System.Collections.Generic.Dictionary<int, EventBetaData> dictionary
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
        /// Checks the cache first, then queries unless the id is known absent; a hit is cached and
        /// a miss is recorded. Example: Get(12) with no such row returns null and adds 12 to
        /// _notFounds, so even after Unload, Get(12) returns null without querying.
        /// </summary>
        public EventBetaData Get(int id)
        {
            var primaryKey = id;
            EventBetaData result;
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
                        result = _SelectOne(id);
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
		/// The id is bound as parameter 1, so the row's column 0 is the type; the select-all query
		/// instead has the id at column 0, with the rest shifted by one.
		/// </summary>
		private EventBetaData _SelectOne(int id)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_EventBetaData();
			if(null == query)
			{
				return null;
			}
			if(!query.BindInt(1, id))
			{
				return null;
			}
			EventBetaData result = null;
			if(query.Step())
			{
				byte type = (byte)query.GetInt(0);
				string name = query.GetText(1);
				string noticeStart = query.GetText(2);
				string eventStart = query.GetText(3);
				string secondHalfStart = query.GetText(4);
				string eventEnd = query.GetText(5);
				string resultStart = query.GetText(6);
				string resultEnd = query.GetText(7);
				int bgType = query.GetInt(8);
				int bgId = query.GetInt(9);
				int minLevel = query.GetInt(10);
				int maxLevel = query.GetInt(11);
				result = new EventBetaData(id, type, name, noticeStart, eventStart, secondHalfStart, eventEnd, resultStart, resultEnd, bgType, bgId, minLevel, maxLevel);
			}
			// Resets the shared statement so that the next Get can bind it again.
			query.Reset();
			
			return result;
		}

	    /// <summary>
	    /// In memory mode, it scans and returns the first row of the given type, or null. In
	    /// database mode, the queried row is swapped for the cached instance when its id is already
	    /// cached and is added to the cache otherwise, so a later Get on that id returns this same
	    /// object. The type itself is not cached, so each call queries again.
	    /// </summary>
	    public EventBetaData GetWithType(byte type)
		{
			if(_db == null)
			{
			    if(_loadFromMemory)
			    {
				    foreach(var pair in _lazyPrimaryKeyDictionary)
				    {
					    if((byte)pair.Value.type == type)
					    {
						    return pair.Value;
					    }
				    }
			    }
			    return null;
			}
		    var item = _SelectWithType(type);
		    if(null != item )
		    {
				int key = (int)item.id;
		        if(_lazyPrimaryKeyDictionary.ContainsKey(key)) 
		        {
			        item = _lazyPrimaryKeyDictionary[key];
		        }
		        else 
		        {
			        _lazyPrimaryKeyDictionary.Add(key, item);
		        }
		    }
            return item;
		}
		
		/// <summary>
		/// Returns only the first row the statement yields, or null if the statement is
		/// unavailable, binding fails or no row matches.
		/// </summary>
		private EventBetaData _SelectWithType(byte type)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_EventBetaData_Type();
			if(null == query)
			{
				return null;
			}
			if(!query.BindInt(1, (int)type))
			{
				return null;
			}
			EventBetaData result = null;
			if(query.Step())
			{
				result = _CreateOrmByQueryResultWithType(query, type);
			}
			query.Reset();
			
			return result;
		}
		
	    /// <summary>
	    /// Builds and caches the list for a type on first request: memory mode filters all rows,
	    /// and database mode queries. A failed query returns null and caches nothing. Example: rows
	    /// with ids 1 and 2 of type 3 give GetListWithType(3) a two-item list, and both rows also
	    /// enter the id cache. Callers receive the cached list object itself.
	    /// </summary>
	    public System.Collections.Generic.List<EventBetaData> GetListWithType(byte type)
	    {
			var key = type;
			if(!_dictionaryWithType.ContainsKey(key))
			{
				if(_loadFromMemory)
				{
			        var resultList = new System.Collections.Generic.List<EventBetaData>();
			        foreach(var pair in _lazyPrimaryKeyDictionary)
			        {
				        if((byte)pair.Value.type == type)
				        {
					        resultList.Add(pair.Value);
				        }
			        }
					_dictionaryWithType.Add(key, resultList);
				}
				else
				{
			        var list = _ListSelectWithType(type);
			        if(null == list)
			        {
			            return null;
			        }
			        _dictionaryWithType.Add(key, list);
				}
			}
			return _dictionaryWithType[key];
	    }
	    public System.Collections.Generic.List<EventBetaData> MaybeListWithType(byte type)
	    {
		    var list = GetListWithType(type);
		    // Example: a type with no rows yields an empty cached list from GetListWithType but
		    // null here.
		    return list != null && list.Count > 0 ? list : null;
	    }
		
		private System.Collections.Generic.List<MasterEventBetaData.EventBetaData> _ListSelectWithType(byte type)
		{
			var result = new System.Collections.Generic.List<MasterEventBetaData.EventBetaData>();
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_EventBetaData_Type();
			if(null == query)
			{
				return null;
			}
			if(!query.BindInt(1, (int)type))
			{
				return null;
			}
			// Each row is merged with the id cache, so list items are the same objects that Get
			// and GetWithType return.
			while(query.Step())
		    {
				EventBetaData data = _CreateOrmByQueryResultWithType(query, type);
				int key = (int)data.id;
		        if(_lazyPrimaryKeyDictionary.ContainsKey(key)) 
		        {
			        data = _lazyPrimaryKeyDictionary[key];
		        }
		        else 
		        {
			        _lazyPrimaryKeyDictionary.Add(key, data);
		        }
				result.Add(data);
		    }
			// Resets the shared by-type statement so that GetWithType and later list queries can
			// reuse it.
			query.Reset();
			return result;
		}
		
		/// <summary>
		/// The type comes from the argument rather than the row. The by-type statement binds the
		/// type, so the row starts with the id at column 0 and the text fields at columns 1 to 7.
		/// </summary>
		private EventBetaData _CreateOrmByQueryResultWithType(Sqlite3Plugin.PreparedQuery query, byte type)
		{
			int id = query.GetInt(0);
			string name = query.GetText(1);
			string noticeStart = query.GetText(2);
			string eventStart = query.GetText(3);
			string secondHalfStart = query.GetText(4);
			string eventEnd = query.GetText(5);
			string resultStart = query.GetText(6);
			string resultEnd = query.GetText(7);
			int bgType = query.GetInt(8);
			int bgId = query.GetInt(9);
			int minLevel = query.GetInt(10);
			int maxLevel = query.GetInt(11);
			return new EventBetaData(id, type, name, noticeStart, eventStart, secondHalfStart, eventEnd, resultStart, resultEnd, bgType, bgId, minLevel, maxLevel);
		}


		public class EventBetaData
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredByte _type;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _name;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _noticeStart;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _eventStart;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _secondHalfStart;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _eventEnd;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _resultStart;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _resultEnd;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _bgType;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _bgId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _minLevel;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _maxLevel;

			/// <summary>
			/// Reads record positions 0 to 6, 8, 9 and 11 to 14; positions 7 and 10 are not read. A
			/// non-numeric id, type or number field makes Parse throw.
			/// </summary>
			public EventBetaData(string[] record)
			{
				_id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[0]);
				_type = (CodeStage.AntiCheat.ObscuredTypes.ObscuredByte)byte.Parse(record[1]);
				_name = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[2];
				_noticeStart = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[3];
				_eventStart = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[4];
				_secondHalfStart = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[5];
				_eventEnd = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[6];
				_resultStart = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[8];
				_resultEnd = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[9];
				_bgType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[11]);
				_bgId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[12]);
				_minLevel = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[13]);
				_maxLevel = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[14]);

			}
			
			/// <summary>
			/// Text parameters default to the empty string and numeric ones to zero.
			/// </summary>
			public EventBetaData(int id = default(int), byte type = default(byte), string name = "", string noticeStart = "", string eventStart = "", string secondHalfStart = "", string eventEnd = "", string resultStart = "", string resultEnd = "", int bgType = default(int), int bgId = default(int), int minLevel = default(int), int maxLevel = default(int))
			{
				_id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
				_type = (CodeStage.AntiCheat.ObscuredTypes.ObscuredByte)type;
				_name = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)name;
				_noticeStart = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)noticeStart;
				_eventStart = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)eventStart;
				_secondHalfStart = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)secondHalfStart;
				_eventEnd = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)eventEnd;
				_resultStart = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)resultStart;
				_resultEnd = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)resultEnd;
				_bgType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)bgType;
				_bgId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)bgId;
				_minLevel = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)minLevel;
				_maxLevel = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)maxLevel;

			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id
			{
				get
				{
					return _id;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredByte type
			{
				get
				{
					return _type;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString name
			{
				get
				{
					return _name;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString noticeStart
			{
				get
				{
					return _noticeStart;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString eventStart
			{
				get
				{
					return _eventStart;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString secondHalfStart
			{
				get
				{
					return _secondHalfStart;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString eventEnd
			{
				get
				{
					return _eventEnd;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString resultStart
			{
				get
				{
					return _resultStart;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString resultEnd
			{
				get
				{
					return _resultEnd;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt bgType
			{
				get
				{
					return _bgType;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt bgId
			{
				get
				{
					return _bgId;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt minLevel
			{
				get
				{
					return _minLevel;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt maxLevel
			{
				get
				{
					return _maxLevel;
				}
			}
		}

		public override void Unload()
		{
			// In memory mode nothing is cleared, since the parsed records could not be rebuilt;
			// _notFounds is kept in either mode.
			if(!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_dictionaryWithType.Clear();
				_preloaded = false;
			}
		}
		/// <summary>
		/// Reads every row with the id at column 0 and the type at column 1, and an id already
		/// cached keeps its existing instance. The flag is set after the using block disposes the
		/// query, so if reading throws, the next dictionary access runs the whole preload again.
		/// </summary>
		private void _ForcePreloadAllEntries()
		{
			using(Sqlite3Plugin.Query query = _db.GetSelectAllQuery_EventBetaData())
		    {
			    while(query.Step())
                {
				    int id = query.GetInt(0);
				    byte type = (byte)query.GetInt(1);
				    string name = query.GetText(2);
				    string noticeStart = query.GetText(3);
				    string eventStart = query.GetText(4);
				    string secondHalfStart = query.GetText(5);
				    string eventEnd = query.GetText(6);
				    string resultStart = query.GetText(7);
				    string resultEnd = query.GetText(8);
				    int bgType = query.GetInt(9);
				    int bgId = query.GetInt(10);
				    int minLevel = query.GetInt(11);
				    int maxLevel = query.GetInt(12);
				    var key = id;
				    var val = new EventBetaData(id, type, name, noticeStart, eventStart, secondHalfStart, eventEnd, resultStart, resultEnd, bgType, bgId, minLevel, maxLevel);
				    if(!_lazyPrimaryKeyDictionary.ContainsKey(key))
				    {
					    _lazyPrimaryKeyDictionary.Add(key, val);
				    }
                }
		    }
			_preloaded = true;
		}


		/// <summary>
		/// Goes through the dictionary property, so in database mode the first call preloads all
		/// rows. It compares each row's type byte with the enum's integer value and builds a new
		/// list on every call. Example: an eventType whose value is 2 collects every row whose type
		/// is 2.
		/// </summary>
		public System.Collections.Generic.List<EventBetaData> GetEventTypeList( EventDefine.eEventType eventType )
		{
			System.Collections.Generic.List<EventBetaData> resultList = new System.Collections.Generic.List<EventBetaData>();
			
			foreach( var pair in this.dictionary )
			{
				if((byte)pair.Value.type == (int)eventType)
				{
					resultList.Add(pair.Value);
				}
			}
			return resultList;	
		}

    }
}
