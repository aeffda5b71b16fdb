/*
 * Serves the limited_mission master table from one of two sources: a list of string records parsed
 * in full at construction, or a database queried lazily by id or by limitedMissionId. Each row
 * becomes a LimitedMission whose fields are stored as obscured types and exposed read-only. Rows
 * fetched from the database go into a primary-key dictionary shared by all lookups, so a given id
 * keeps yielding the same object. Lists per limitedMissionId are cached separately, and ids the
 * database lacked are remembered so they are not queried again. Reading dictionary or calling
 * CheckExistLimitMission loads the whole table first, and Unload drops the database caches.
 */
using System;
using System.Collections;

using System.Collections.Generic;

namespace Stage
{
	public class MasterLimitedMission : AbstractMasterData
	{
		public const string TABLE_NAME = "limited_mission";
		
		/// <summary>
		/// Null when built from a list, which makes every database branch below fall back to the
		/// in-memory data or to null.
		/// </summary>
		private MasterMissionDatabase _db;
		/// <summary>
		/// True only for the list constructor; it picks the in-memory scan in the limitedMissionId
		/// lookups and stops Unload from clearing data that cannot be reloaded.
		/// </summary>
		private bool _loadFromMemory;
		/// <summary>
		/// Set once every row is in _lazyPrimaryKeyDictionary, so the dictionary getter does not
		/// run the full-table query again.
		/// </summary>
		private bool _preloaded;
		
		/// <summary>
		/// Created on the first miss; ids stored here are answered with null by Get without another
		/// query.
		/// </summary>
		private HashSet<int> _notFounds;
		/// <summary>
		/// Filled on demand by id and by limitedMissionId lookups; it doubles as the identity map
		/// that the list queries reuse instances from.
		/// </summary>
		private Dictionary<int, LimitedMission> _lazyPrimaryKeyDictionary;
		/// <summary>
		/// Maps a limitedMissionId to the list returned for it; in memory mode an id with no rows
		/// maps to an empty list.
		/// </summary>
		private Dictionary<int, List<LimitedMission>> _dictionaryWithLimitedMissionId;
		
		/// <summary>
		/// Starts with empty caches; nothing is read until the first lookup.
		/// </summary>
		public MasterLimitedMission(MasterMissionDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, LimitedMission>();
			_dictionaryWithLimitedMissionId = new Dictionary<int, List<LimitedMission>>();
			_db = db;
		}
		
		/// <summary>
		/// Parses every record up front and marks the data preloaded, so later lookups never touch
		/// a database.
		/// </summary>
		public MasterLimitedMission(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, LimitedMission>(list.Count);
			_dictionaryWithLimitedMissionId = new Dictionary<int, List<LimitedMission>>();
			for(int i = 0, iMax = list.Count; i < iMax; i++)
			{
				// ToArray(typeof(string)) throws if an inner element is not a string, and Add
				// below throws if two records share an id.
				LimitedMission orm = new LimitedMission((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				int key = orm.id;
				_lazyPrimaryKeyDictionary.Add(key, orm);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

		/// <summary>
		/// In database mode the first read loads the full table; in memory mode _preloaded is
		/// already true, so the parsed data is returned as is.
		/// </summary>
		public Dictionary<int, LimitedMission> dictionary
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
		/// Holds one limited_mission row; all fields are set only by the constructors.
		/// </summary>
		public class LimitedMission
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _limitedMissionId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _discription;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _discriptionDetail;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _dispOrder;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _stepGroupId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _stepOrder;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _conditionType;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _conditionValue1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _conditionValue2;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardType;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardNum;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue2;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue3;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _messageId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _startDate;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _endDate;
			
			/// <summary>
			/// Expects at least 20 fields in table column order, id first; int.Parse throws on
			/// empty or non-numeric numeric fields.
			/// </summary>
			public LimitedMission(string[] record)
			{
				_id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[0]);
				_limitedMissionId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[1]);
				_discription = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[2];
				_discriptionDetail = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[3];
				_dispOrder = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[4]);
				_stepGroupId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[5]);
				_stepOrder = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[6]);
				_conditionType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[7]);
				_conditionValue1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[8]);
				_conditionValue2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[9]);
				_rewardType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[10]);
				_rewardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[11]);
				_rewardNum = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[12]);
				_addValue1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[13]);
				_addValue2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[14]);
				_addValue3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[15]);
				_messageId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[16]);
				_eventId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[17]);
				_startDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[18];
				_endDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[19];
			}
			
			/// <summary>
			/// Every parameter has a default, so the database readers can pass all columns
			/// positionally.
			/// </summary>
			public LimitedMission(int id = 0, int limitedMissionId = 0, string discription = "", string discriptionDetail = "", int dispOrder = 0, int stepGroupId = 0, int stepOrder = 0, int conditionType = 0, int conditionValue1 = 0, int conditionValue2 = 0, int rewardType = 0, int rewardId = 0, int rewardNum = 0, int addValue1 = 0, int addValue2 = 0, int addValue3 = 0, int messageId = 0, int eventId = 0, string startDate = "", string endDate = "")
			{
				_id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
				_limitedMissionId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)limitedMissionId;
				_discription = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)discription;
				_discriptionDetail = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)discriptionDetail;
				_dispOrder = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)dispOrder;
				_stepGroupId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)stepGroupId;
				_stepOrder = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)stepOrder;
				_conditionType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)conditionType;
				_conditionValue1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)conditionValue1;
				_conditionValue2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)conditionValue2;
				_rewardType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardType;
				_rewardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardId;
				_rewardNum = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardNum;
				_addValue1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)addValue1;
				_addValue2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)addValue2;
				_addValue3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)addValue3;
				_messageId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)messageId;
				_eventId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)eventId;
				_startDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)startDate;
				_endDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)endDate;
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id {
				get {
					return _id;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt limitedMissionId {
				get {
					return _limitedMissionId;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString discription {
				get {
					return _discription;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString discriptionDetail {
				get {
					return _discriptionDetail;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt dispOrder {
				get {
					return _dispOrder;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt stepGroupId {
				get {
					return _stepGroupId;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt stepOrder {
				get {
					return _stepOrder;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt conditionType {
				get {
					return _conditionType;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt conditionValue1 {
				get {
					return _conditionValue1;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt conditionValue2 {
				get {
					return _conditionValue2;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardType {
				get {
					return _rewardType;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId {
				get {
					return _rewardId;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardNum {
				get {
					return _rewardNum;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue1 {
				get {
					return _addValue1;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue2 {
				get {
					return _addValue2;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue3 {
				get {
					return _addValue3;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt messageId {
				get {
					return _messageId;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId {
				get {
					return _eventId;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString startDate {
				get {
					return _startDate;
				}
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString endDate {
				get {
					return _endDate;
				}
			}
		}
		
		/// <summary>
		/// Tries the cache, then the database; a database miss is recorded so repeat calls for that
		/// id cost only a set lookup.
		/// </summary>
		public LimitedMission Get(int id)
		{
			int key = id;
			LimitedMission orm;
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out orm))
			{
				// Without a database (list mode) the parsed dictionary is complete, so a cache
				// miss means the row does not exist.
				if (_db == null)
				{
					orm = null;
				}
				else if (_notFounds == null || !_notFounds.Contains(key))
				{
					// Null here means no matching row or a failed query setup, and either case is
					// recorded in _notFounds.
					orm = _SelectOne(id);
					if (null == orm)
					{
						if (_notFounds == null)
							_notFounds = new HashSet<int>();
						
						_notFounds.Add(key);
					}
					else
						_lazyPrimaryKeyDictionary.Add(key, orm);
				}
			}
			return orm;
		}
		
		/// <summary>
		/// The select-by-id query returns no id column, so column 0 is read as limitedMissionId and
		/// the bound id becomes the primary key; every later column sits one index lower than in
		/// the select-all query.
		/// </summary>
		private LimitedMission _SelectOne(int id)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_LimitedMission();
			if (query == null)
				return null;
			if (!query.BindInt(1, id))
				return null;
			
			LimitedMission orm = null;
			if (query.Step())
			{
				int _id = query.GetInt(0);
				string discription = query.GetText(1);
				string discriptionDetail = query.GetText(2);
				int dispOrder = query.GetInt(3);
				int stepGroupId = query.GetInt(4);
				int stepOrder = query.GetInt(5);
				int conditionType = query.GetInt(6);
				int conditionValue1 = query.GetInt(7);
				int conditionValue2 = query.GetInt(8);
				int rewardType = query.GetInt(9);
				int rewardId = query.GetInt(10);
				int rewardNum = query.GetInt(11);
				int addValue1 = query.GetInt(12);
				int addValue2 = query.GetInt(13);
				int addValue3 = query.GetInt(14);
				int messageId = query.GetInt(15);
				int eventId = query.GetInt(16);
				string startDate = query.GetText(17);
				string endDate = query.GetText(18);
				orm = new LimitedMission(id, _id, discription, discriptionDetail, dispOrder, stepGroupId, stepOrder, conditionType, conditionValue1, conditionValue2, rewardType, rewardId, rewardNum, addValue1, addValue2, addValue3, messageId, eventId, startDate, endDate);
			}
			
			// Resets the prepared statement so the next call can bind and step it again.
			query.Reset();
			return orm;
		}
		
		/// <summary>
		/// Gets Limited mission as object.
		/// Returns the first entry found with the given `limitedMissionId`.
		/// </summary>
		public LimitedMission GetWithLimitedMissionId(int limitedMissionId)
		{
			LimitedMission orm = null;
			if (_db == null)
			{
				orm = null;
				// The scan follows dictionary enumeration order, so with several matches "first"
				// means the first one reached in that order.
				if (_loadFromMemory)
				{
					foreach(KeyValuePair<int, LimitedMission> v in _lazyPrimaryKeyDictionary)
					{
					    if ((int)v.Value.limitedMissionId == limitedMissionId)
					    {
							return v.Value;
					    }
					}
				}
			}
			else
            {
				// Takes the first row the indexed query returns; if that id is already cached, the
				// cached instance is returned instead of the new one.
				orm = _SelectWithLimitedMissionId(limitedMissionId);
				if (orm != null)
				{
					int key = (int)orm.id;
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
        
		private LimitedMission _SelectWithLimitedMissionId(int limitedMissionId)
		{
			// Uses the same indexed query as the list lookup but reads only its first row.
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_LimitedMission_LimitedMissionId();
			if (query == null)
				return null;
			if (!query.BindInt(1, limitedMissionId))
				return null;
			
			LimitedMission orm = null;
			if (query.Step())
			{
				orm = _CreateOrmByQueryResultWithLimitedMissionId(query, limitedMissionId);
			}
			
			query.Reset();
			return orm;
		}
		
		/// <summary>
		/// Gets list of Limited mission as object.
		/// On error return null object.
		/// Results are cached per `limitedMissionId`.
		/// </summary>
		public List<LimitedMission> GetListWithLimitedMissionId(int limitedMissionId)
		{
			// Example: rows with ids 1 and 2 both carry limitedMissionId 5; the first call with 5
			// builds and caches a two-element list, and a second call returns that same list
			// object without a query.
			int key = limitedMissionId;
			if (!_dictionaryWithLimitedMissionId.ContainsKey(key))
			{
				// The list is built once by scanning all parsed rows; an empty list is cached too,
				// so a missing id is not scanned again.
				if (_loadFromMemory)
				{
					List<LimitedMission> list = new List<LimitedMission>();
					foreach(KeyValuePair<int, LimitedMission> v in _lazyPrimaryKeyDictionary)
					{
					    if ((int)v.Value.limitedMissionId == limitedMissionId)
					    {
					        list.Add(v.Value);
					    }
					}
					_dictionaryWithLimitedMissionId.Add(key, list);
				}
				else
				{
					// The database result is stored as returned, unless it is null.
					List<LimitedMission> list = _ListSelectWithLimitedMissionId(limitedMissionId);
					// A null result comes only from query setup failing, so it is not cached and
					// the next call retries.
					if (list == null)
					{
						return null;
					}
					_dictionaryWithLimitedMissionId.Add(key, list);
				}
			}
			// Callers get the cached list itself, so changing it changes what later calls see.
			return _dictionaryWithLimitedMissionId[key];
		}
		
		/// <summary>
		/// Gets list of Limited mission as object.
		/// Same as GetListWithLimitedMissionId method, but returns null when the list is empty.
		/// </summary>
		public List<LimitedMission> MaybeListWithLimitedMissionId(int limitedMissionId)
		{
			// Lets callers treat "no rows" and "query failed" the same way with a single null
			// check.
			List<LimitedMission> list = GetListWithLimitedMissionId(limitedMissionId);
			return list != null && list.Count > 0 ? list : null;
		}

		/// <summary>
		/// Returns null when the query cannot be prepared or bound, and an empty list when it runs
		/// but finds no rows.
		/// </summary>
		private List<LimitedMission> _ListSelectWithLimitedMissionId(int limitedMissionId)
		{
			List<LimitedMission> list = new List<LimitedMission>();
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_LimitedMission_LimitedMissionId();
			if (query == null)
				return null;
			if (!query.BindInt(1, limitedMissionId))
				return null;
			
			while (query.Step())
			{
				LimitedMission orm = _CreateOrmByQueryResultWithLimitedMissionId(query, limitedMissionId);
				int key = (int)orm.id;
				// Reuses an already cached row object so that by-id and by-list lookups share
				// instances.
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
		/// Here column 0 is the primary key, and limitedMissionId is taken from the argument, not
		/// from the row.
		/// </summary>
		private LimitedMission _CreateOrmByQueryResultWithLimitedMissionId(Sqlite3Plugin.PreparedQuery query, int limitedMissionId)
		{
			int _id = query.GetInt(0);
			string discription = query.GetText(1);
			string discriptionDetail = query.GetText(2);
			int dispOrder = query.GetInt(3);
			int stepGroupId = query.GetInt(4);
			int stepOrder = query.GetInt(5);
			int conditionType = query.GetInt(6);
			int conditionValue1 = query.GetInt(7);
			int conditionValue2 = query.GetInt(8);
			int rewardType = query.GetInt(9);
			int rewardId = query.GetInt(10);
			int rewardNum = query.GetInt(11);
			int addValue1 = query.GetInt(12);
			int addValue2 = query.GetInt(13);
			int addValue3 = query.GetInt(14);
			int messageId = query.GetInt(15);
			int eventId = query.GetInt(16);
			string startDate = query.GetText(17);
			string endDate = query.GetText(18);
			return new LimitedMission(_id, limitedMissionId, discription, discriptionDetail, dispOrder, stepGroupId, stepOrder, conditionType, conditionValue1, conditionValue2, rewardType, rewardId, rewardNum, addValue1, addValue2, addValue3, messageId, eventId, startDate, endDate);
		}
		
		/// <summary>
		/// List-loaded data is kept because, with no database, cleared rows could not be fetched
		/// again; _notFounds is left as it is.
		/// </summary>
		public override void Unload()
		{
			if (_loadFromMemory == false)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_dictionaryWithLimitedMissionId.Clear();
				_preloaded = false;
			}
		}
		
		/// <summary>
		/// Uses a disposable query, unlike the prepared queries above, and reads all 20 columns
		/// with id at index 0.
		/// </summary>
		private void _ForcePreloadAllEntries()
		{
			using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_LimitedMission())
			{
				while (query.Step())
				{
					int _id = query.GetInt(0);
					int limitedMissionId = query.GetInt(1);
					string discription = query.GetText(2);
					string discriptionDetail = query.GetText(3);
					int dispOrder = query.GetInt(4);
					int stepGroupId = query.GetInt(5);
					int stepOrder = query.GetInt(6);
					int conditionType = query.GetInt(7);
					int conditionValue1 = query.GetInt(8);
					int conditionValue2 = query.GetInt(9);
					int rewardType = query.GetInt(10);
					int rewardId = query.GetInt(11);
					int rewardNum = query.GetInt(12);
					int addValue1 = query.GetInt(13);
					int addValue2 = query.GetInt(14);
					int addValue3 = query.GetInt(15);
					int messageId = query.GetInt(16);
					int eventId = query.GetInt(17);
					string startDate = query.GetText(18);
					string endDate = query.GetText(19);
					
					LimitedMission orm = new LimitedMission(_id, limitedMissionId, discription, discriptionDetail, dispOrder, stepGroupId, stepOrder, conditionType, conditionValue1, conditionValue2, rewardType, rewardId, rewardNum, addValue1, addValue2, addValue3, messageId, eventId, startDate, endDate);
					int key = _id;
					// Rows already cached by earlier lookups are kept, so objects handed out
					// before the preload stay the ones returned.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
						_lazyPrimaryKeyDictionary.Add(key, orm);
				}
			}
			_preloaded = true;
		}

		/// <summary>
		/// Scans the whole table through dictionary, which forces a full load in database mode, and
		/// returns true at the first row whose eventId matches.
		/// </summary>
		public bool CheckExistLimitMission(int eventId)
		{
			foreach(KeyValuePair<int, LimitedMission> v in dictionary)
			{
				if((int)v.Value.eventId == eventId)
				{
					return true;
				}
			}
			return false;
		}

	}
}
