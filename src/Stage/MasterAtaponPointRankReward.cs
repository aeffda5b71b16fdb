/*
 * Serves rank-reward rows, each pairing an event id and a rank range with a reward, either from a
 * SQLite database through MasterAtaponDatabase or from string rows handed in at construction. In
 * database mode rows load on demand. Get, the event lookups and the dictionary property all store
 * what they read in one id-keyed cache, so repeated lookups return the same instance. In memory
 * mode every row is parsed up front and no query ever runs. Per-event lists are cached separately,
 * and Unload empties both caches only in database mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Stage;


namespace Stage {

public class MasterAtaponPointRankReward : AbstractMasterData
{
	public const string TABLE_NAME = "atapon_point_rank_reward";
    
	private MasterAtaponDatabase _db = null;
	/// <summary>
	/// True only when built from the ArrayList; in that mode _db stays null and the parsed rows are
	/// the whole data set.
	/// </summary>
	private bool _loadFromMemory = false;
	/// <summary>
	/// Set once the id cache holds every row, so the dictionary property skips the full-table
	/// query; Unload resets it in database mode.
	/// </summary>
	private bool _preloaded = false;
	/// <summary>
	/// Ids the database was asked for and did not return, so Get does not query for them again;
	/// created on the first miss.
	/// </summary>
	private HashSet<int> _notFounds = null;
	/// <summary>
	/// Shared by every lookup path; whichever path loads a row first, its instance is the one later
	/// lookups hand back.
	/// </summary>
	private Dictionary<int, AtaponPointRankReward> _lazyPrimaryKeyDictionary = null;
	private Dictionary<int, List<AtaponPointRankReward>> _dictionaryWithEventId = null;
    
	public MasterAtaponPointRankReward(MasterAtaponDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, AtaponPointRankReward>();
            _dictionaryWithEventId = new Dictionary<int, List<AtaponPointRankReward>>();

            _db = db;
        }

	/// <summary>
	/// Each element must itself be an ArrayList of strings in column order. A duplicate id makes
	/// Dictionary.Add throw, and a non-string element makes the array conversion throw.
	/// </summary>
	public MasterAtaponPointRankReward(ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, AtaponPointRankReward>(list.Count);
            _dictionaryWithEventId = new Dictionary<int, List<AtaponPointRankReward>>();

            for (int i = 0, count = list.Count; i < count; ++i) {
	            AtaponPointRankReward record = new AtaponPointRankReward((string[])((ArrayList)list[i]).ToArray(typeof(string)));
	            int primaryKeyId = record.id;
	            _lazyPrimaryKeyDictionary.Add(primaryKeyId, record);
            }
            _loadFromMemory = true;
            _preloaded = true;
        }
        
	/// <summary>
	/// In database mode the first read runs a full-table load. Callers get the live cache, so
	/// changes they make to it also affect Get.
	/// </summary>
	public Dictionary<int, AtaponPointRankReward> dictionary {
		get {
			if (!_preloaded) { _ForcePreloadAllEntries(); }
			return _lazyPrimaryKeyDictionary;
		}
	}

	/// <summary>
	/// Looks in the id cache first. With a database, it then checks the miss set before running one
	/// query; a found row is cached and a missing one is recorded, so each absent id is queried at
	/// most once. A query that fails is recorded the same way. With neither a database nor memory
	/// rows, record is still null from TryGetValue and that is returned.
	/// </summary>
	public AtaponPointRankReward Get(int id) {
		int primaryKeyId = id;
		AtaponPointRankReward record;
		if (_lazyPrimaryKeyDictionary.TryGetValue(primaryKeyId, out record)) {
			return record;
		}
		if (_db == null) {
			if (_loadFromMemory) {
				return null;
			}
		}
		else {
			if (_notFounds != null && _notFounds.Contains(primaryKeyId)) {
				return null;
			}
	
			record = _SelectOne(id);
			if (record == null) {
				if (_notFounds == null) {
					_notFounds = new HashSet<int>();
				}
				_notFounds.Add(primaryKeyId);
				return null;
			}
	
			_lazyPrimaryKeyDictionary.Add(primaryKeyId, record);
		}

		return record;
	}

	/// <summary>
	/// Binds the id to parameter 1 and reads a row whose column 0 is the event id, because the id
	/// is already known. Reset after Step lets the shared prepared query be bound again by the next
	/// lookup.
	/// </summary>
	private AtaponPointRankReward _SelectOne(int id)
        {
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_AtaponPointRankReward();
            if (query == null) {
	            return null;
            }

            if (!query.BindInt(1, id)) {
	            return null;
            }
            AtaponPointRankReward record = null;
            if (query.Step()) {
                int eventId = query.GetInt(0);
                int rankMin = query.GetInt(1);
                int rankMax = query.GetInt(2);
                ushort rewardType = (ushort)query.GetInt(3);
                int rewardId = query.GetInt(4);
                int rewardValue = query.GetInt(5);
                int addValue1 = query.GetInt(6);
                int addValue2 = query.GetInt(7);
                int addValue3 = query.GetInt(8);
                record = new AtaponPointRankReward(id
                	, eventId, rankMin, rankMax, rewardType, rewardId, rewardValue, addValue1, addValue2, addValue3);
            }
            query.Reset();

            return record;
        }
        
	/// <summary>
	/// Without a database it returns the first memory row with a matching event id in the
	/// dictionary's enumeration order, or null. With a database it takes the first row of the
	/// indexed query and swaps in the cached instance when that id is already loaded.
	/// </summary>
	public AtaponPointRankReward GetWithEventIdOrderByIdAsc(int eventId)
	{
		AtaponPointRankReward result = null;
		if (_db == null) {
			if (_loadFromMemory) {
				foreach (KeyValuePair<int, AtaponPointRankReward> item in _lazyPrimaryKeyDictionary) {
					if (item.Value.eventId == eventId) {
						return item.Value;
					}
				}
			}
			return result;
		}
		result = _SelectWithEventIdOrderByIdAsc(eventId);
		if (result != null) {
			int primaryKeyId = result.id;
			if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKeyId)) {
				result = _lazyPrimaryKeyDictionary[primaryKeyId];
			}
			else {
				_lazyPrimaryKeyDictionary.Add(primaryKeyId, result);
			}
		}
    	return result;
    }

	/// <summary>
	/// Here the event id is bound and column 0 holds the row id; only the first row is read.
	/// </summary>
	private AtaponPointRankReward _SelectWithEventIdOrderByIdAsc(int eventId)
        {
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_AtaponPointRankReward_EventId();
            if (query == null) {
	            return null;
            }

            if (!query.BindInt(1, eventId)) {
                return null;
            }
            AtaponPointRankReward record = null;
            if (query.Step()) { 
                record = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId); 
            }
            query.Reset();

     	return record;
        }
        
	/// <summary>
	/// Returns the cached list itself, so a caller who changes it changes what every later call for
	/// that event gets. In memory mode the x.id - y.id comparison sorts ascending: ids 30 and 12
	/// give 18, so 12 comes first.
	/// </summary>
	public List<AtaponPointRankReward> GetListWithEventIdOrderByIdAsc(int eventId)
	{
		int memoryCacheKey = eventId;
		if (!_dictionaryWithEventId.ContainsKey(memoryCacheKey)) {
			if (_loadFromMemory) {
				List<AtaponPointRankReward> orderedList = new List<AtaponPointRankReward>();
				foreach (KeyValuePair<int, AtaponPointRankReward> item in _lazyPrimaryKeyDictionary) {
					if (item.Value.eventId == eventId) {
						orderedList.Add(item.Value);
					}
				}
				orderedList.Sort(delegate(AtaponPointRankReward x, AtaponPointRankReward y) {
					return x.id - y.id;
				});
				_dictionaryWithEventId.Add(memoryCacheKey, orderedList);
			}
			else {
				// A null list from a failed query is not cached, so a later call for that event
				// tries the query again.
				List<AtaponPointRankReward> list = _ListSelectWithEventIdOrderByIdAsc(eventId);
				if (list == null) {
					return null;
				}
				_dictionaryWithEventId.Add(memoryCacheKey, list);
			}
		}
		return _dictionaryWithEventId[memoryCacheKey];
	}

	// for compatible
	public List<AtaponPointRankReward> MaybeListWithEventIdOrderByIdAsc(int eventId)
	{
		List<AtaponPointRankReward> result = GetListWithEventIdOrderByIdAsc(eventId);
		// Turns an empty result into null; a null list also gives null.
		return result != null && result.Count > 0 ? result : null;
	}

	/// <summary>
	/// Each row is checked against the id cache, so list entries and Get results are the same
	/// objects, and new rows join the cache as a side effect.
	/// </summary>
	private List<AtaponPointRankReward> _ListSelectWithEventIdOrderByIdAsc(int eventId)
        {
			List<AtaponPointRankReward> list = new List<AtaponPointRankReward>();
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_AtaponPointRankReward_EventId();
            // These early returns give null rather than an empty list.
            if (query == null) {
	            return null;
            }

            if (!query.BindInt(1, eventId)) {
                return null;
            }
            while (query.Step()) {
                AtaponPointRankReward record = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
				int primaryKeyId = record.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKeyId)) {
					record = _lazyPrimaryKeyDictionary[primaryKeyId];
				}
				else {
					_lazyPrimaryKeyDictionary.Add(primaryKeyId, record);
				}
                list.Add(record);
            }
            query.Reset();

     	return list;
        }

	/// <summary>
	/// Used by both the single and the list event queries, whose column layout starts with the id.
	/// The event id comes from the bound argument, not the row. The cast to ushort does not check
	/// range, so a stored 70000 becomes 4464.
	/// </summary>
	private AtaponPointRankReward _CreateOrmByQueryResultWithEventIdOrderByIdAsc(Sqlite3Plugin.PreparedQuery query, int eventId)
        {
                int id = query.GetInt(0);
                int rankMin = query.GetInt(1);
                int rankMax = query.GetInt(2);
                ushort rewardType = (ushort)query.GetInt(3);
                int rewardId = query.GetInt(4);
                int rewardValue = query.GetInt(5);
                int addValue1 = query.GetInt(6);
                int addValue2 = query.GetInt(7);
                int addValue3 = query.GetInt(8);
                AtaponPointRankReward record = new AtaponPointRankReward(id
                	, eventId, rankMin, rankMax, rewardType, rewardId, rewardValue, addValue1, addValue2, addValue3);

     	return record;
        }
        
    	/// <summary>
    	/// Memory mode keeps its caches because, with no database, the parsed rows could not be
    	/// loaded again.
    	/// </summary>
    	public override void Unload ()
        {
        	if (!_loadFromMemory) {
	            _lazyPrimaryKeyDictionary.Clear();
	            _dictionaryWithEventId.Clear();
       		    _preloaded = false;
        	}
        }

	/// <summary>
	/// Entries already cached are kept over the fresh rows, so instances handed out earlier stay
	/// the cached ones. The using block disposes this query object, while the prepared queries
	/// elsewhere are only reset.
	/// </summary>
	private void _ForcePreloadAllEntries() {
		using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_AtaponPointRankReward()) {
			while (query.Step()) {
                int id = query.GetInt(0);
                int eventId = query.GetInt(1);
                int rankMin = query.GetInt(2);
                int rankMax = query.GetInt(3);
                ushort rewardType = (ushort)query.GetInt(4);
                int rewardId = query.GetInt(5);
                int rewardValue = query.GetInt(6);
                int addValue1 = query.GetInt(7);
                int addValue2 = query.GetInt(8);
                int addValue3 = query.GetInt(9);
               
				int primaryKeyId = id;
				AtaponPointRankReward record = new AtaponPointRankReward(id, eventId, rankMin, rankMax, rewardType, rewardId, rewardValue, addValue1, addValue2, addValue3);
				if (!_lazyPrimaryKeyDictionary.ContainsKey(primaryKeyId)) {
					_lazyPrimaryKeyDictionary.Add(primaryKeyId, record);
				}
			}
		}
		_preloaded = true;
	}
   
	/// <summary>
	/// One table row; its values are set only by the constructors and read through get-only
	/// properties.
	/// </summary>
	public class AtaponPointRankReward
	{
		//-------------------------------
		// 変数宣言 
		//-------------------------------	
		// ユニークID 
		protected ObscuredInt _id;

		// アタポンイベントID 
		protected ObscuredInt _eventId;

		// 順位のMIN 
		protected ObscuredInt _rankMin;

		// 順位の最大 
		protected ObscuredInt _rankMax;

		// ご褒美種類 
		protected ObscuredUShort _rewardType;

		// ご褒美ID 
		protected ObscuredInt _rewardId;

		// ご褒美個数 
		protected ObscuredInt _rewardValue;

		// 追加値1 
		protected ObscuredInt _addValue1;

		// 追加値2 
		protected ObscuredInt _addValue2;

		// 追加値3 
		protected ObscuredInt _addValue3;
        
		//-------------------------------
		// コンストラクタ 
		//-------------------------------	
		public AtaponPointRankReward(string[] record)
		{
			// Parses by position, 0 to 9. int.Parse and ushort.Parse throw on text that is not a
			// number or is out of range, so one bad row stops the whole ArrayList load.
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

		public AtaponPointRankReward(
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
        
		//-------------------------------
		// プロパティー 
		//-------------------------------	
		/// ユニークID 
		public ObscuredInt id
		{
			get{ 
				return _id; 
			}
		}
        
		/// アタポンイベントID 
		public ObscuredInt eventId
		{
			get{ 
				return _eventId; 
			}
		}
        
		/// 順位のMIN 
		public ObscuredInt rankMin
		{
			get{ 
				return _rankMin; 
			}
		}
        
		/// 順位の最大 
		public ObscuredInt rankMax
		{
			get{ 
				return _rankMax; 
			}
		}
        
		/// ご褒美種類 
		public ObscuredUShort rewardType
		{
			get{ 
				return _rewardType; 
			}
		}
        
		/// ご褒美ID 
		public ObscuredInt rewardId
		{
			get{ 
				return _rewardId; 
			}
		}
        
		/// ご褒美個数 
		public ObscuredInt rewardValue
		{
			get{ 
				return _rewardValue; 
			}
		}
        
		/// 追加値1 
		public ObscuredInt addValue1
		{
			get{ 
				return _addValue1; 
			}
		}
        
		/// 追加値2 
		public ObscuredInt addValue2
		{
			get{ 
				return _addValue2; 
			}
		}
        
		/// 追加値3 
		public ObscuredInt addValue3
		{
			get{ 
				return _addValue3; 
			}
		}        
	}
}
}
