/*
 * Serves rows of the tour_trend_live table, each holding an event id, ten live ids and a start and
 * end date string, from a MasterTourDatabase or from an in-memory ArrayList. Rows are looked up by
 * id through Get, as a single row of an event through GetWithEventIdOrderByIdAsc, or as all rows
 * of an event through GetListWithEventIdOrderByIdAsc, whose lists are cached per event in
 * _dictionaryWithEventId. Each path puts what it reads into _lazyPrimaryKeyDictionary and reuses
 * an instance already there, so one id maps to one object however it was loaded. Unload drops both
 * caches in database mode only.
 */
using Sqlite3Plugin;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	// tour_trend_live (イベント傾向)
	public partial class MasterTourTrendLive : AbstractMasterData
	{	
		public const string TABLE_NAME = "tour_trend_live";
		/// <summary>
		/// Null in the in-memory mode; Get and GetWithEventIdOrderByIdAsc branch on it, while
		/// GetListWithEventIdOrderByIdAsc branches on _loadFromMemory instead.
		/// </summary>
		private MasterTourDatabase _db;
		private bool _loadFromMemory = false;
		private bool _preloaded = false;
		private HashSet<int> _notFounds;
		/// <summary>
		/// Rows by id shared by all lookup paths; the dictionary property returns this instance
		/// after a full preload.
		/// </summary>
		private Dictionary<
			int, TourTrendLive
		> _lazyPrimaryKeyDictionary;
		// onMemory mode only
		private Dictionary<
			int, List<TourTrendLive>
		> _dictionaryWithEventId;
		
		/// <summary>
		/// Both caches start empty and fill on demand; GetListWithEventIdOrderByIdAsc stores
		/// per-event lists in _dictionaryWithEventId in this mode as well and hands out the stored
		/// list itself, so a caller changing it changes the cache.
		/// </summary>
		public MasterTourTrendLive(MasterTourDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<
				int, TourTrendLive 
			>();
			_dictionaryWithEventId = new Dictionary<
				int, List<TourTrendLive>
			>();
			_db = db;
		}

		/// <summary>
		/// Each element must be an ArrayList of at least fourteen strings ordered as in
		/// TourTrendLive(string[]); duplicate ids make Add throw. _dictionaryWithEventId starts
		/// empty and fills per event on demand.
		/// </summary>
		public MasterTourTrendLive(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<
				int, TourTrendLive
			>(list.Count);
			_dictionaryWithEventId = new Dictionary<
				int, List<TourTrendLive >
			>();
			for (int i = 0, size = list.Count; i < size; i++) {
				var rec = new TourTrendLive(
					(string[])((ArrayList)list[i]).ToArray(typeof(string))
				);
				var id = rec.id;
				_lazyPrimaryKeyDictionary.Add(id, rec);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}
		
		// Only for preload mode
		public Dictionary<int, TourTrendLive> dictionary
		{
			// _preloaded is already true in memory mode, so the preload, which needs _db, runs
			// only in database mode.
			get {
				if (!_preloaded) {
					_ForcePreloadAllEntries();
				}	
				return _lazyPrimaryKeyDictionary;
			}
		}
		
		public TourTrendLive Get(int id)
		{
		    int key = id;
	    
		    TourTrendLive result;
		    // A cache miss first checks _notFounds, so an id found absent once returns null
		    // without a second query for the life of this object.
		    if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out result)) {
				if (_db == null) {
					result = null;
					if (_loadFromMemory) {
						// When feeded for test
					} else {
						// 想定外のケース
					}
					return result;
				}
				// Not found at _lazyPrimaryKeyDictionary,
				if (_notFounds != null && _notFounds.Contains(key)) {
					// Do nothing
				} else {
					// Not yet query to DB, so query to DB.
					result = _SelectOne(id);
					if (result == null) {
						if (_notFounds == null) {
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add(key);
						return null;
					} else {
						//   Store to _lazyPrimaryKeyDictionary
						_lazyPrimaryKeyDictionary.Add(key, result);
					}
				}
			}
            return result;
		}
		
		/// <summary>
		/// The id is bound as parameter 1 and not read back, so column 0 is eventId, columns 1 to
		/// 10 are the ten live ids, and the start and end dates follow as text.
		/// </summary>
		private TourTrendLive _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_TourTrendLive();
			if (query == null) {
				return null;
			}
			// Query to DB
			if (!query.BindInt(1, id)) {
				return null;
			}
		
			TourTrendLive ret = null;
			if (query.Step()) {
				// Success
				var __eventId = query.GetInt(0);
				var __liveDataId1 = query.GetInt(1);
				var __liveDataId2 = query.GetInt(2);
				var __liveDataId3 = query.GetInt(3);
				var __liveDataId4 = query.GetInt(4);
				var __liveDataId5 = query.GetInt(5);
				var __liveDataId6 = query.GetInt(6);
				var __liveDataId7 = query.GetInt(7);
				var __liveDataId8 = query.GetInt(8);
				var __liveDataId9 = query.GetInt(9);
				var __liveDataId10 = query.GetInt(10);
				var __startDate = query.GetText(11);
				var __endDate = query.GetText(12);
				ret = new TourTrendLive(
					id,
					__eventId,
					__liveDataId1,
					__liveDataId2,
					__liveDataId3,
					__liveDataId4,
					__liveDataId5,
					__liveDataId6,
					__liveDataId7,
					__liveDataId8,
					__liveDataId9,
					__liveDataId10,
					__startDate,
					__endDate
				);
			} else {
				// No record
				// Do nothing
			}
			// Reset returns the prepared query to its start so it can be bound and stepped again.
			query.Reset();
			return ret;
		}

		/// <summary>
		/// Returns one row only. In memory mode it scans the cache and returns the first match in
		/// enumeration order, or null. In database mode it takes the first row the indexed query
		/// yields and swaps it for any cached instance with the same id, so the caller gets the
		/// shared object.
		/// </summary>
		public TourTrendLive GetWithEventIdOrderByIdAsc(int eventId)
		{
			TourTrendLive ret = null;
			if (_db == null) {
				// Pseudo feed mode
				ret = null;
				if (_loadFromMemory) {
					foreach (var pair in _lazyPrimaryKeyDictionary) {
						var record = pair.Value;
						if (record.eventId == eventId) {
							return record;
						}
					}
				}
			} else {
				ret = _SelectWithEventIdOrderByIdAsc(
					eventId
				);
				if (ret == null) {
					return null;
				}
				var retKey = ret.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(retKey)) {
					ret = _lazyPrimaryKeyDictionary[retKey];
				} else {
					_lazyPrimaryKeyDictionary.Add(retKey, ret);	
				}
			}
			return ret;
		}

		/// <summary>
		/// Steps once only, so later rows for the event are ignored; the result is null when the
		/// query cannot be prepared or bound or has no row.
		/// </summary>
		private TourTrendLive _SelectWithEventIdOrderByIdAsc(int eventId)
		{
			var query = _db.GetSelectQueryWithIndex_TourTrendLive_EventId();
			if (query == null) {
				return null;
			}
			// Query to DB
			if (!query.BindInt(1, eventId)) {
				return null;
			}
		
			TourTrendLive ret = null;
			if (query.Step()) {
				// Success
				ret = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
			}
			query.Reset();
			return ret;
		}

		public List<TourTrendLive> GetListWithEventIdOrderByIdAsc(int eventId)
		{
		    int key = eventId;
		    
		    // A cached list, even an empty one, is returned without touching the database again.
		    if (!_dictionaryWithEventId.ContainsKey(key)) {
		    	if (_loadFromMemory) {
		    		// onMemory mode
					var notOrderedList = new List<TourTrendLive>();
					foreach (var pair in _lazyPrimaryKeyDictionary) {
						var record = pair.Value;
						if (record.eventId == eventId) {
							notOrderedList.Add(record);
						}
					}
					// Sorts by id ascending in memory: for ids 9, 3 and 5 the comparer yields 3,
					// 5, 9. The list is cached even when empty.
					notOrderedList.Sort((TourTrendLive x, TourTrendLive y)=>{ return x.id - y.id; });
					_dictionaryWithEventId.Add(key, notOrderedList);
					return _dictionaryWithEventId[key];
		    	}
				var list = _ListSelectWithEventIdOrderByIdAsc(eventId);
				// Null means the query could not be prepared or bound; it is not cached, so the
				// next call queries again, while an empty list from a query with no rows is
				// cached.
				if (list == null) {
					return null;
				}
				_dictionaryWithEventId.Add(
					key,
					list
				);
			}
			return _dictionaryWithEventId[key];
		}
		
		/// <summary>
		/// Folds both the failed query and the event with no rows into null, so callers test only
		/// one case.
		/// </summary>
		public List<TourTrendLive> MaybeListWithEventIdOrderByIdAsc(int eventId)
		{
			var ret = GetListWithEventIdOrderByIdAsc(eventId);
			return ret != null && ret.Count > 0 ? ret : null;
		}

		private List<TourTrendLive> _ListSelectWithEventIdOrderByIdAsc(int eventId)
		{
			// The eventId is the bound parameter and is passed through to each record rather than
			// read from a column.
			var ret = new List<TourTrendLive>();
			var query = _db.GetSelectQueryWithIndex_TourTrendLive_EventId();
			if (query == null) {
				return null;
			}
			// Query to DB
			if (!query.BindInt(1, eventId)) {
				return null;
			}
		
			while (query.Step()) {
				// Success
				var rec = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
				var key = rec.id;
				// Swapping in the cached instance keeps list entries and Get results the same
				// objects for one id.
				if (_lazyPrimaryKeyDictionary.ContainsKey(key)) {
					rec = _lazyPrimaryKeyDictionary[key];
				} else {
					_lazyPrimaryKeyDictionary.Add(key, rec);	
				}
				ret.Add(rec);
			}
			query.Reset();
			return ret;
		}

		/// <summary>
		/// Reads the current row of a query the caller has already stepped; eventId is not a result
		/// column of this query, so the bound value fills it.
		/// </summary>
		private TourTrendLive _CreateOrmByQueryResultWithEventIdOrderByIdAsc(PreparedQuery query, int eventId)
		{
			// "id"
			var id = query.GetInt(0);
			// "live_data_id_1"
			var liveDataId1 = query.GetInt(1);
			// "live_data_id_2"
			var liveDataId2 = query.GetInt(2);
			// "live_data_id_3"
			var liveDataId3 = query.GetInt(3);
			// "live_data_id_4"
			var liveDataId4 = query.GetInt(4);
			// "live_data_id_5"
			var liveDataId5 = query.GetInt(5);
			// "live_data_id_6"
			var liveDataId6 = query.GetInt(6);
			// "live_data_id_7"
			var liveDataId7 = query.GetInt(7);
			// "live_data_id_8"
			var liveDataId8 = query.GetInt(8);
			// "live_data_id_9"
			var liveDataId9 = query.GetInt(9);
			// "live_data_id_10"
			var liveDataId10 = query.GetInt(10);
			// "start_date"
			var startDate = query.GetText(11);
			// "end_date"
			var endDate = query.GetText(12);
			
			return new TourTrendLive(
				id,
				eventId,
				liveDataId1,
				liveDataId2,
				liveDataId3,
				liveDataId4,
				liveDataId5,
				liveDataId6,
				liveDataId7,
				liveDataId8,
				liveDataId9,
				liveDataId10,
				startDate,
				endDate
			);
		}
		
		/// <summary>
		/// Clears caches only in database mode so they can be refilled from _db; in memory mode the
		/// rows have no other source and are kept. _notFounds is left as is.
		/// </summary>
		public override void Unload()
		{	
			if (!_loadFromMemory) {	
				_lazyPrimaryKeyDictionary.Clear();
				_dictionaryWithEventId.Clear();
				_preloaded = false;
			}
		}
		
		/// <summary>
		/// In the select-all query column 0 is id and column 1 is eventId, so every column sits one
		/// place later than in _SelectOne; rows already cached keep their instance.
		/// </summary>
		private void _ForcePreloadAllEntries()
		{
			using (var query = _db.GetSelectAllQuery_TourTrendLive())
			{
				while (query.Step()) {
					var __id = query.GetInt(0);
					var __eventId = query.GetInt(1);
					var __liveDataId1 = query.GetInt(2);
					var __liveDataId2 = query.GetInt(3);
					var __liveDataId3 = query.GetInt(4);
					var __liveDataId4 = query.GetInt(5);
					var __liveDataId5 = query.GetInt(6);
					var __liveDataId6 = query.GetInt(7);
					var __liveDataId7 = query.GetInt(8);
					var __liveDataId8 = query.GetInt(9);
					var __liveDataId9 = query.GetInt(10);
					var __liveDataId10 = query.GetInt(11);
					var __startDate = query.GetText(12);
					var __endDate = query.GetText(13);
					var rec = new TourTrendLive(
						__id,
						__eventId,
						__liveDataId1,
						__liveDataId2,
						__liveDataId3,
						__liveDataId4,
						__liveDataId5,
						__liveDataId6,
						__liveDataId7,
						__liveDataId8,
						__liveDataId9,
						__liveDataId10,
						__startDate,
						__endDate
					);
					var key = __id;
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key)) {
						_lazyPrimaryKeyDictionary.Add(key, rec);
					}
				}
			}
			_preloaded = true;
		}

		/// <summary>
		/// One trend row, with fields set only by a constructor; CreateTrendList drops any live id
		/// slot that is not positive.
		/// </summary>
		public class TourTrendLive
		{	

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _liveDataId1;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _liveDataId2;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _liveDataId3;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _liveDataId4;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _liveDataId5;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _liveDataId6;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _liveDataId7;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _liveDataId8;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _liveDataId9;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _liveDataId10;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _startDate;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _endDate;
        	
			/// <summary>
			/// Expects record[0] to record[13] as id, eventId, liveDataId1 to liveDataId10,
			/// startDate and endDate; the first twelve are parsed as ints and the two dates are
			/// kept as the given strings.
			/// </summary>
			public TourTrendLive(string[] record)
			{			
			
				this._id = int.Parse(record[0]);
										
				this._eventId = int.Parse(record[1]);
										
				this._liveDataId1 = int.Parse(record[2]);
										
				this._liveDataId2 = int.Parse(record[3]);
										
				this._liveDataId3 = int.Parse(record[4]);
										
				this._liveDataId4 = int.Parse(record[5]);
										
				this._liveDataId5 = int.Parse(record[6]);
										
				this._liveDataId6 = int.Parse(record[7]);
										
				this._liveDataId7 = int.Parse(record[8]);
										
				this._liveDataId8 = int.Parse(record[9]);
										
				this._liveDataId9 = int.Parse(record[10]);
										
				this._liveDataId10 = int.Parse(record[11]);
										
				this._startDate = record[12];
										
				this._endDate = record[13];
									}
		
			/// <summary>
			/// Integer parameters default to 0 and both dates to the empty string.
			/// </summary>
			public TourTrendLive(
							int id = 0,
							int eventId = 0,
							int liveDataId1 = 0,
							int liveDataId2 = 0,
							int liveDataId3 = 0,
							int liveDataId4 = 0,
							int liveDataId5 = 0,
							int liveDataId6 = 0,
							int liveDataId7 = 0,
							int liveDataId8 = 0,
							int liveDataId9 = 0,
							int liveDataId10 = 0,
							string startDate = "",
							string endDate = ""			)
			{
				this._id = id;
				
				this._eventId = eventId;
				
				this._liveDataId1 = liveDataId1;
				
				this._liveDataId2 = liveDataId2;
				
				this._liveDataId3 = liveDataId3;
				
				this._liveDataId4 = liveDataId4;
				
				this._liveDataId5 = liveDataId5;
				
				this._liveDataId6 = liveDataId6;
				
				this._liveDataId7 = liveDataId7;
				
				this._liveDataId8 = liveDataId8;
				
				this._liveDataId9 = liveDataId9;
				
				this._liveDataId10 = liveDataId10;
				
				this._startDate = startDate;
				
				this._endDate = endDate;
				
					
			}
			
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id
		    {
			    get
			    {
				    return _id;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId
		    {
			    get
			    {
				    return _eventId;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt liveDataId1
		    {
			    get
			    {
				    return _liveDataId1;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt liveDataId2
		    {
			    get
			    {
				    return _liveDataId2;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt liveDataId3
		    {
			    get
			    {
				    return _liveDataId3;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt liveDataId4
		    {
			    get
			    {
				    return _liveDataId4;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt liveDataId5
		    {
			    get
			    {
				    return _liveDataId5;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt liveDataId6
		    {
			    get
			    {
				    return _liveDataId6;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt liveDataId7
		    {
			    get
			    {
				    return _liveDataId7;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt liveDataId8
		    {
			    get
			    {
				    return _liveDataId8;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt liveDataId9
		    {
			    get
			    {
				    return _liveDataId9;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt liveDataId10
		    {
			    get
			    {
				    return _liveDataId10;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString startDate
		    {
			    get
			    {
				    return _startDate;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredString endDate
		    {
			    get
			    {
				    return _endDate;
			    }
		    }
	    }
    }
}
