/*
 * Serves reward rows of the mo_p_rank_reward table keyed by integer id. The rows are either read
 * lazily from a MasterUserDatabase or built up front from an in-memory ArrayList of string rows.
 * Get checks _lazyPrimaryKeyDictionary first, then queries one row and caches it, and records
 * misses in _notFounds so an absent id is queried once. The dictionary property loads every row on
 * first use, and GetRankRewardByMonth filters that full set by month. Unload empties the cache
 * only in database mode, since in-memory rows have no source to reload from.
 */
using Sqlite3Plugin;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	// mo_p_rank_reward (MoPランキング報酬マスタ)
	public class MasterMoPRankReward : AbstractMasterData
	{	
		public const string TABLE_NAME = "mo_p_rank_reward";
		/// <summary>
		/// Null when built from an ArrayList; Get uses that null to tell the in-memory mode from
		/// the database mode.
		/// </summary>
		private MasterUserDatabase _db;
		private bool _loadFromMemory = false;
		private bool _preloaded = false;
		/// <summary>
		/// Ids already queried and found absent; created on the first miss and not cleared by
		/// Unload or by a full preload.
		/// </summary>
		private HashSet<int> _notFounds;
		/// <summary>
		/// Cache of rows by id, filled by Get one at a time or by _ForcePreloadAllEntries all at
		/// once; the dictionary property hands out this same instance.
		/// </summary>
		private Dictionary<
			int, MoPRankReward
		> _lazyPrimaryKeyDictionary;
		
		public MasterMoPRankReward(MasterUserDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<
				int, MoPRankReward 
			>();
			_db = db;
		}

		/// <summary>
		/// Each element of list must itself be an ArrayList of at least ten strings, in the column
		/// order of MoPRankReward(string[]); a non-numeric field makes int.Parse throw and a
		/// repeated id makes Add throw.
		/// </summary>
		public MasterMoPRankReward(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<
				int, MoPRankReward
			>(list.Count);
			for (int i = 0, size = list.Count; i < size; i++) {
				var rec = new MoPRankReward(
					(string[])((ArrayList)list[i]).ToArray(typeof(string))
				);
				var id = rec.id;
				_lazyPrimaryKeyDictionary.Add(id, rec);
			}
			// Both flags are set so that dictionary never calls _ForcePreloadAllEntries, which
			// would dereference the null _db.
			_loadFromMemory = true;
			_preloaded = true;
		}
		
		// Only for preload mode
		public Dictionary<int, MoPRankReward> dictionary
		{
			// In database mode the first read loads the whole table; later Get calls on ids loaded
			// here return the cached rows without a query.
			get {
				if (!_preloaded) {
					_ForcePreloadAllEntries();
				}	
				return _lazyPrimaryKeyDictionary;
			}
		}
		
		public MoPRankReward Get(int id)
		{
		    int key = id;
	    
		    MoPRankReward result;
		    // Returns null without a query when the id was a miss before: TryGetValue leaves
		    // result null and the _notFounds branch does nothing.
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
		/// The single-row query binds id as parameter 1 and returns columns starting at month, so
		/// column 0 here is month, not id; the id passed in fills the record's id.
		/// </summary>
		private MoPRankReward _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_MoPRankReward();
			// Null from a missing prepared query or a failed bind reaches Get like an absent row,
			// and Get then records the id in _notFounds.
			if (query == null) {
				return null;
			}
			// Query to DB
			if (!query.BindInt(1, id)) {
				return null;
			}
		
			MoPRankReward ret = null;
			if (query.Step()) {
				// Success
				var __month = query.GetInt(0);
				var __rankMin = query.GetInt(1);
				var __rankMax = query.GetInt(2);
				var __rewardType = query.GetInt(3);
				var __rewardId = query.GetInt(4);
				var __rewardValue = query.GetInt(5);
				var __addValue1 = query.GetInt(6);
				var __addValue2 = query.GetInt(7);
				var __addValue3 = query.GetInt(8);
				ret = new MoPRankReward(
					id,
					__month,
					__rankMin,
					__rankMax,
					__rewardType,
					__rewardId,
					__rewardValue,
					__addValue1,
					__addValue2,
					__addValue3
				);
			} else {
				// No record
				// Do nothing
			}
			// Reset returns the prepared query to its start so it can be bound and stepped again.
			query.Reset();
			return ret;
		}
		
		
		public override void Unload()
		{	
			if (!_loadFromMemory) {	
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}
		
		/// <summary>
		/// Reads every row with the select-all query, where column 0 is id and the other columns
		/// sit one place later than in _SelectOne; rows already cached keep their existing instance
		/// because ContainsKey skips them.
		/// </summary>
		private void _ForcePreloadAllEntries()
		{
			using (var query = _db.GetSelectAllQuery_MoPRankReward())
			{
				while (query.Step()) {
					var __id = query.GetInt(0);
					var __month = query.GetInt(1);
					var __rankMin = query.GetInt(2);
					var __rankMax = query.GetInt(3);
					var __rewardType = query.GetInt(4);
					var __rewardId = query.GetInt(5);
					var __rewardValue = query.GetInt(6);
					var __addValue1 = query.GetInt(7);
					var __addValue2 = query.GetInt(8);
					var __addValue3 = query.GetInt(9);
					var rec = new MoPRankReward(
						__id,
						__month,
						__rankMin,
						__rankMax,
						__rewardType,
						__rewardId,
						__rewardValue,
						__addValue1,
						__addValue2,
						__addValue3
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
		/// Goes through dictionary, so in database mode the first call loads the whole table;
		/// returns a new list, empty when no row has that month. Example: rows (id 1, month 3), (id
		/// 2, month 4) and (id 5, month 3) with month 3 give the rows with ids 1 and 5.
		/// </summary>
		public List<MoPRankReward> GetRankRewardByMonth(int month)
		{
			var ret = new List<MoPRankReward>();
			foreach (var pair in dictionary) {
				if (pair.Value.month == month) {
					ret.Add(pair.Value);
				}
			}
			return ret;
		}

		/// <summary>
		/// One reward row; every field is stored as ObscuredInt and set only through a constructor,
		/// so a record does not change after creation.
		/// </summary>
		public class MoPRankReward
		{	

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _month;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rankMin;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rankMax;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardType;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardValue;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue1;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue2;
        	
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue3;
        	
			/// <summary>
			/// Expects record[0] to record[9] as id, month, rankMin, rankMax, rewardType, rewardId,
			/// rewardValue, addValue1, addValue2 and addValue3; a shorter array throws
			/// IndexOutOfRangeException, and each parsed int converts implicitly to ObscuredInt.
			/// </summary>
			public MoPRankReward(string[] record)
			{			
			
				this._id = int.Parse(record[0]);
										
				this._month = int.Parse(record[1]);
										
				this._rankMin = int.Parse(record[2]);
										
				this._rankMax = int.Parse(record[3]);
										
				this._rewardType = int.Parse(record[4]);
										
				this._rewardId = int.Parse(record[5]);
										
				this._rewardValue = int.Parse(record[6]);
										
				this._addValue1 = int.Parse(record[7]);
										
				this._addValue2 = int.Parse(record[8]);
										
				this._addValue3 = int.Parse(record[9]);
									}
		
			/// <summary>
			/// Every parameter defaults to 0, so calling with no arguments gives an all-zero
			/// record.
			/// </summary>
			public MoPRankReward(
							int id = 0,
							int month = 0,
							int rankMin = 0,
							int rankMax = 0,
							int rewardType = 0,
							int rewardId = 0,
							int rewardValue = 0,
							int addValue1 = 0,
							int addValue2 = 0,
							int addValue3 = 0			)
			{
				this._id = id;
				
				this._month = month;
				
				this._rankMin = rankMin;
				
				this._rankMax = rankMax;
				
				this._rewardType = rewardType;
				
				this._rewardId = rewardId;
				
				this._rewardValue = rewardValue;
				
				this._addValue1 = addValue1;
				
				this._addValue2 = addValue2;
				
				this._addValue3 = addValue3;
				
					
			}
			
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id
		    {
			    get
			    {
				    return _id;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt month
		    {
			    get
			    {
				    return _month;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rankMin
		    {
			    get
			    {
				    return _rankMin;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rankMax
		    {
			    get
			    {
				    return _rankMax;
			    }
		    }
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardType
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
		    
		    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue3
		    {
			    get
			    {
				    return _addValue3;
			    }
		    }
	    }
    }
}
