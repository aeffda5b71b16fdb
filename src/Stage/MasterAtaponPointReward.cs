/*
 * Serves point-reward rows, each pairing an event id and a needed point total with a reward, from
 * a SQLite database through MasterAtaponDatabase or from string rows given at construction.
 * Database mode loads rows on demand into one id-keyed cache shared by Get, the event lookups and
 * the dictionary property, so each id maps to one instance. Memory mode parses every row up front
 * and runs no queries. GetNextPointReward reads the whole table through the dictionary property to
 * find the nearest threshold above a point total.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Stage;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Stage {

public class MasterAtaponPointReward : AbstractMasterData
{
	public const string TABLE_NAME = "atapon_point_reward";
    
	private MasterAtaponDatabase _db = null;
	/// <summary>
	/// Set only by the ArrayList constructor; it marks that _db is null and the parsed rows are all
	/// the data there is.
	/// </summary>
	private bool _loadFromMemory = false;
	/// <summary>
	/// Tells the dictionary property whether the full-table load has already run.
	/// </summary>
	private bool _preloaded = false;
	/// <summary>
	/// Negative cache for Get: ids a query did not find, so they are not queried again. It stays
	/// null until the first miss.
	/// </summary>
	private HashSet<int> _notFounds = null;
	/// <summary>
	/// The single store of loaded records; every lookup path adds to it and reuses instances from
	/// it.
	/// </summary>
	private Dictionary<int, AtaponPointReward> _lazyPrimaryKeyDictionary = null;
	private Dictionary<int, List<AtaponPointReward>> _dictionaryWithEventId = null;
    
	public MasterAtaponPointReward(MasterAtaponDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, AtaponPointReward>();
            _dictionaryWithEventId = new Dictionary<int, List<AtaponPointReward>>();

            _db = db;
        }

	/// <summary>
	/// Expects an ArrayList of string ArrayLists in column order. A repeated id makes
	/// Dictionary.Add throw.
	/// </summary>
	public MasterAtaponPointReward(ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, AtaponPointReward>(list.Count);
            _dictionaryWithEventId = new Dictionary<int, List<AtaponPointReward>>();

            for (int i = 0, count = list.Count; i < count; ++i) {
	            AtaponPointReward record = new AtaponPointReward((string[])((ArrayList)list[i]).ToArray(typeof(string)));
	            int primaryKeyId = record.id;
	            _lazyPrimaryKeyDictionary.Add(primaryKeyId, record);
            }
            _loadFromMemory = true;
            _preloaded = true;
        }
        
	/// <summary>
	/// Database mode triggers a full-table load on first access. The returned object is the cache
	/// itself, not a copy.
	/// </summary>
	public Dictionary<int, AtaponPointReward> dictionary {
		get {
			if (!_preloaded) { _ForcePreloadAllEntries(); }
			return _lazyPrimaryKeyDictionary;
		}
	}

	/// <summary>
	/// Order: cache hit, then miss set, then one query whose result is either cached or added to
	/// the miss set. In memory mode an absent id returns null at once without touching a database.
	/// </summary>
	public AtaponPointReward Get(int id) {
		int primaryKeyId = id;
		AtaponPointReward record;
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
	/// The id is bound, so the row starts with the event id at column 0. Reset readies the shared
	/// prepared query for its next use.
	/// </summary>
	private AtaponPointReward _SelectOne(int id)
        {
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_AtaponPointReward();
            if (query == null) {
	            return null;
            }

            if (!query.BindInt(1, id)) {
	            return null;
            }
            AtaponPointReward record = null;
            if (query.Step()) {
                int eventId = query.GetInt(0);
                int needPoint = query.GetInt(1);
                ushort rewardType = (ushort)query.GetInt(2);
                int rewardId = query.GetInt(3);
                int rewardValue = query.GetInt(4);
                int addValue1 = query.GetInt(5);
                int addValue2 = query.GetInt(6);
                int addValue3 = query.GetInt(7);
                record = new AtaponPointReward(id
                	, eventId, needPoint, rewardType, rewardId, rewardValue, addValue1, addValue2, addValue3);
            }
            query.Reset();

            return record;
        }
        
	/// <summary>
	/// In memory mode the first matching row met while enumerating the dictionary is returned. In
	/// database mode the queried row is replaced by the cached instance if one exists, otherwise it
	/// is cached.
	/// </summary>
	public AtaponPointReward GetWithEventIdOrderByIdAsc(int eventId)
	{
		AtaponPointReward result = null;
		if (_db == null) {
			if (_loadFromMemory) {
				foreach (KeyValuePair<int, AtaponPointReward> item in _lazyPrimaryKeyDictionary) {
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
	/// Reads only the first row of the indexed query, with the row id at column 0.
	/// </summary>
	private AtaponPointReward _SelectWithEventIdOrderByIdAsc(int eventId)
        {
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_AtaponPointReward_EventId();
            if (query == null) {
	            return null;
            }

            if (!query.BindInt(1, eventId)) {
                return null;
            }
            AtaponPointReward record = null;
            if (query.Step()) { 
                record = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId); 
            }
            query.Reset();

     	return record;
        }
        
	public List<AtaponPointReward> GetListWithEventIdOrderByIdAsc(int eventId)
	{
		int memoryCacheKey = eventId;
		// The per-event list is computed once and cached, even when it is empty, but never null.
		if (!_dictionaryWithEventId.ContainsKey(memoryCacheKey)) {
			if (_loadFromMemory) {
				List<AtaponPointReward> orderedList = new List<AtaponPointReward>();
				foreach (KeyValuePair<int, AtaponPointReward> item in _lazyPrimaryKeyDictionary) {
					if (item.Value.eventId == eventId) {
						orderedList.Add(item.Value);
					}
				}
				// Subtracting ids gives ascending order: ids 5 and 9 give -4, so 5 comes first.
				orderedList.Sort(delegate(AtaponPointReward x, AtaponPointReward y) {
					return x.id - y.id;
				});
				_dictionaryWithEventId.Add(memoryCacheKey, orderedList);
			}
			else {
				List<AtaponPointReward> list = _ListSelectWithEventIdOrderByIdAsc(eventId);
				if (list == null) {
					return null;
				}
				_dictionaryWithEventId.Add(memoryCacheKey, list);
			}
		}
		return _dictionaryWithEventId[memoryCacheKey];
	}

	// for compatible
	public List<AtaponPointReward> MaybeListWithEventIdOrderByIdAsc(int eventId)
	{
		List<AtaponPointReward> result = GetListWithEventIdOrderByIdAsc(eventId);
		// An empty list becomes null for callers that test for null; a null list from a failed
		// query stays null.
		return result != null && result.Count > 0 ? result : null;
	}

	/// <summary>
	/// Reuses cached instances row by row and adds new ones, keeping list entries identical to what
	/// Get returns.
	/// </summary>
	private List<AtaponPointReward> _ListSelectWithEventIdOrderByIdAsc(int eventId)
        {
			List<AtaponPointReward> list = new List<AtaponPointReward>();
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_AtaponPointReward_EventId();
            if (query == null) {
	            return null;
            }

            if (!query.BindInt(1, eventId)) {
                return null;
            }
            while (query.Step()) {
                AtaponPointReward record = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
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
	/// Column 0 is the id here; the event id is passed in from the bound argument. The ushort cast
	/// wraps values above 65535 instead of failing.
	/// </summary>
	private AtaponPointReward _CreateOrmByQueryResultWithEventIdOrderByIdAsc(Sqlite3Plugin.PreparedQuery query, int eventId)
        {
                int id = query.GetInt(0);
                int needPoint = query.GetInt(1);
                ushort rewardType = (ushort)query.GetInt(2);
                int rewardId = query.GetInt(3);
                int rewardValue = query.GetInt(4);
                int addValue1 = query.GetInt(5);
                int addValue2 = query.GetInt(6);
                int addValue3 = query.GetInt(7);
                AtaponPointReward record = new AtaponPointReward(id
                	, eventId, needPoint, rewardType, rewardId, rewardValue, addValue1, addValue2, addValue3);

     	return record;
        }
        
    	/// <summary>
    	/// Only database mode clears, since memory rows have no source to reload from.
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
	/// Keeps any instance already cached for an id instead of the new one, and marks the cache
	/// complete when done.
	/// </summary>
	private void _ForcePreloadAllEntries() {
		using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_AtaponPointReward()) {
			while (query.Step()) {
                int id = query.GetInt(0);
                int eventId = query.GetInt(1);
                int needPoint = query.GetInt(2);
                ushort rewardType = (ushort)query.GetInt(3);
                int rewardId = query.GetInt(4);
                int rewardValue = query.GetInt(5);
                int addValue1 = query.GetInt(6);
                int addValue2 = query.GetInt(7);
                int addValue3 = query.GetInt(8);
               
				int primaryKeyId = id;
				AtaponPointReward record = new AtaponPointReward(id, eventId, needPoint, rewardType, rewardId, rewardValue, addValue1, addValue2, addValue3);
				if (!_lazyPrimaryKeyDictionary.ContainsKey(primaryKeyId)) {
					_lazyPrimaryKeyDictionary.Add(primaryKeyId, record);
				}
			}
		}
		_preloaded = true;
	}
    
	/// <summary>
	/// Picks the reward whose needPoint exceeds point by the smallest margin. nextPoint holds that
	/// margin, with 0 meaning none found yet. Rows at or below point never qualify, and on equal
	/// margins the first one met is kept. For point 120 and thresholds 100, 150 and 200 it returns
	/// the 150 row; with nothing above point it returns null.
	/// </summary>
	public AtaponPointReward GetNextPointReward(int point, bool storySkipFlag = false, int eventId = 0) {
		AtaponPointReward nextReward = null;
		int nextPoint = 0;
		
		// An eventId of 0 is taken from the current user data when that exists; if it is still 0,
		// rows of every event are considered.
		if( eventId == 0 && null != SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData )
		{
			eventId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.ataponUserData.ataponUserData.eventId;
		}
		
		// Going through the dictionary property forces a full-table load in database mode.
		foreach( KeyValuePair<int, AtaponPointReward> item in this.dictionary ) {
			if( eventId != 0 && item.Value.eventId != eventId ) {
				continue;
			}
			
			// With storySkipFlag set, rewards of the story stage access type are left out.
			if( false != storySkipFlag && item.Value.rewardType == (ushort)CommonRewardType.storyStageAccess ) {
				continue;
			}
			
			if( item.Value.needPoint > point ) {
				int need = item.Value.needPoint - point;
				if( nextPoint == 0 || nextPoint > need ) {
					nextPoint = need;
					nextReward = item.Value;
				}
			}
		}
		return nextReward;
	}

	/// <summary>
	/// One table row; the constructors set each value and the properties only read them.
	/// </summary>
	public class AtaponPointReward
	{
		//-------------------------------
		// 変数宣言 
		//-------------------------------	
		// ユニークID 
		protected ObscuredInt _id;

		// アタポンイベントID 
		protected ObscuredInt _eventId;

		// 取得ポイント 
		protected ObscuredInt _needPoint;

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
		public AtaponPointReward(string[] record)
		{
			// Positional parse of columns 0 to 8. Non-numeric or out-of-range text throws and
			// aborts the ArrayList load.
			_id = int.Parse(record[0]);            
			_eventId = int.Parse(record[1]);            
			_needPoint = int.Parse(record[2]);            
			_rewardType = ushort.Parse(record[3]);            
			_rewardId = int.Parse(record[4]);            
			_rewardValue = int.Parse(record[5]);            
			_addValue1 = int.Parse(record[6]);            
			_addValue2 = int.Parse(record[7]);            
			_addValue3 = int.Parse(record[8]);            
		}

		public AtaponPointReward(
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
        
		/// 取得ポイント 
		public ObscuredInt needPoint
		{
			get{ 
				return _needPoint; 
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
