/*
 * Serves the rows of the panel_mission_detail table as PanelMissionDetail objects. Rows are either
 * fetched lazily from an SQLite database through prepared queries or parsed up front from an
 * in-memory ArrayList of string records. Every row that passes through is kept in one primary-key
 * dictionary, so lookups by id, by campaign, or by campaign and rap hand back the same instance
 * for the same id. List lookups are also memoized per key in their own dictionaries. The
 * constructor used decides the mode: the database one sets _db, while the list one loads every row
 * and sets _loadFromMemory, and each query method branches on these fields.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Stage;

namespace Stage
{
	public class MasterPanelMissionDetail : AbstractMasterData{
		public  const string TABLE_NAME = "panel_mission_detail";

		/// <summary>
		/// Source for lazy loading. It stays null when the object is built from a list, which makes
		/// the query methods search memory instead.
		/// </summary>
		private MasterPanelmissionDatabase _db;
		/// <summary>
		/// Set only by the ArrayList constructor. When true, _lazyPrimaryKeyDictionary already
		/// holds every row, so a miss there is final.
		/// </summary>
		private bool _loadFromMemory;
		/// <summary>
		/// Ids the database returned no row for. It is created on the first miss, so lookups that
		/// always succeed never allocate it.
		/// </summary>
		private HashSet<int> _notFounds;
		/// <summary>
		/// Checks the cache first and, in database mode, runs at most one query per id. A found row
		/// is cached; a missing one is recorded in _notFounds, so repeated lookups of that id skip
		/// the query. Without a database the result is simply the cache miss, null.
		/// </summary>
		public PanelMissionDetail Get(int id) {
			int primaryKey = id;
			PanelMissionDetail ret;
			if(!_lazyPrimaryKeyDictionary.TryGetValue(primaryKey, out ret)) {
				if (null == _db) {
					// Memory mode loaded every row at construction, so a cache miss here means the
					// id does not exist.
					if (_loadFromMemory) {
						ret = null;
					}
				}
				else {
										if (null == _notFounds || !_notFounds.Contains(primaryKey)) {
						ret = _SelectOne(id);
						if (ret == null) {
							// 一回調べて見つからなかったものはこのロード内では存在しないとする（負荷対策）
							if (null == _notFounds) {
								_notFounds = new HashSet<int>();
							}
							_notFounds.Add(primaryKey);
						}
						else{
						    _lazyPrimaryKeyDictionary.Add(primaryKey, ret);
						}
					}

				}
			}
			return ret;
		}
		private PanelMissionDetail _SelectOne(int id){
			// Binds the id to parameter 1 and reads columns 0 to 6 as campaign_id, disp_order,
			// discription, rap and the three reward values; the id itself is taken from the
			// argument. Failing to get or bind the query yields null, which Get records as not
			// found.
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_PanelMissionDetail();
			if (null == query) {
				return null;
			}

			if(! query.BindInt(1, id)) {
				return null;
			}
			PanelMissionDetail result = null;
			if(query.Step()) {
    			int _campaign_id = query.GetInt(0);
    			int _disp_order = query.GetInt(1);
    			string _discription = query.GetText(2);
    			int _rap = query.GetInt(3);
    			int _reward_type_1 = query.GetInt(4);
    			int _reward_1 = query.GetInt(5);
    			int _reward_num_1 = query.GetInt(6);
    			result = new PanelMissionDetail(id,_campaign_id,_disp_order,_discription,_rap,_reward_type_1,_reward_1,_reward_num_1);
			}else{
			}
			// Resetting after the read lets the same prepared statement be bound again by the next
			// call.
			query.Reset();
			return result;
		}

		/// <summary>
		/// Returns one row for a campaign, taking the first one the rap-ordered index query yields.
		/// In memory mode it returns the first matching entry the dictionary enumerates.
		/// </summary>
		public PanelMissionDetail GetWithCampaignIdOrderByRapAsc(int campaign_id){
			if (null == _db) {
				if (_loadFromMemory) {
					foreach (KeyValuePair<int, PanelMissionDetail> e in _lazyPrimaryKeyDictionary) {
						if (e.Value.campaign_id == campaign_id) {
							return e.Value;
						}
					}
				}
				return null;
			}
			PanelMissionDetail result = _SelectWithCampaignIdOrderByRapAsc(campaign_id);
			if (null != result) {
				int primaryKey = result.id;
				// Swapping in the cached instance keeps one object per id across all lookup
				// methods.
				if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKey)) {
					result = _lazyPrimaryKeyDictionary[primaryKey];
				}else{
					_lazyPrimaryKeyDictionary.Add(primaryKey, result);
				}
			}
			return result;
		}
		private PanelMissionDetail _SelectWithCampaignIdOrderByRapAsc(int campaign_id){
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_PanelMissionDetail_CampaignId();
			if (null == query) {
				return null;
			}

			if(! query.BindInt(1, campaign_id)) {
				return null;
			}
			PanelMissionDetail result = null;
			if(query.Step()) {
				result = _CreateOrmByQueryResultWithCampaignIdOrderByRapAsc(query, campaign_id);
			}
			query.Reset();
			return result;
		}

		/// <summary>
		/// Memo of list results per campaign_id. Once an entry exists, even an empty list, that
		/// campaign is never queried again until Unload.
		/// </summary>
		private Dictionary<int, List<PanelMissionDetail>> _dictionaryWithCampaignId;
		/// <summary>
		/// In memory mode the list is built by filtering all rows and sorting them by rap
		/// ascending; in database mode the query supplies the order. A null from the query, caused
		/// by a statement or bind failure, is returned without caching, so the next call tries
		/// again. The returned list is the cached object itself, so a caller that modifies it
		/// changes later results.
		/// </summary>
		public List<PanelMissionDetail> GetListWithCampaignIdOrderByRapAsc(int campaign_id){
		    int dictionaryKey = campaign_id;
		    if (!_dictionaryWithCampaignId.ContainsKey(dictionaryKey)) {
				if (_loadFromMemory) {
					List<PanelMissionDetail> list = new List<PanelMissionDetail>();
					foreach (KeyValuePair<int, PanelMissionDetail> e in _lazyPrimaryKeyDictionary) {
						if (e.Value.campaign_id == campaign_id) {
							list.Add(e.Value);
						}
					}
					list.Sort(delegate(PanelMissionDetail x, PanelMissionDetail y) {
						return x.rap - y.rap;
					});
					_dictionaryWithCampaignId.Add(dictionaryKey, list);
				} else {
					List<PanelMissionDetail> list = _ListSelectWithCampaignIdOrderByRapAsc(campaign_id);
					if (null == list) {
						return null;
					}
					_dictionaryWithCampaignId.Add(dictionaryKey, list);
				}
		    }
		    return _dictionaryWithCampaignId[dictionaryKey];
		}
		
		/// <summary>
		/// Turns an empty list into null, so callers only need a null test.
		/// </summary>
		public List<PanelMissionDetail> MaybeListWithCampaignIdOrderByRapAsc(int campaign_id){
            List<PanelMissionDetail> list = GetListWithCampaignIdOrderByRapAsc(campaign_id);
            return (null != list && 0 < list.Count) ? list : null;
		}
		
		/// <summary>
		/// Each stepped row is checked against the primary-key cache before it is added, filling
		/// that cache as a side effect.
		/// </summary>
		private List<PanelMissionDetail> _ListSelectWithCampaignIdOrderByRapAsc(int campaign_id){
            List<PanelMissionDetail> result = new List<PanelMissionDetail>();
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_PanelMissionDetail_CampaignId();
			if (null == query) {
				return null;
			}

			if(! query.BindInt(1, campaign_id)) {
				return null;
			}
			while(query.Step()) {
				PanelMissionDetail item = _CreateOrmByQueryResultWithCampaignIdOrderByRapAsc(query, campaign_id);
				int primaryKey = item.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKey)) {
					item = _lazyPrimaryKeyDictionary[primaryKey];
				}else{
					_lazyPrimaryKeyDictionary.Add(primaryKey, item);
				}
				result.Add(item);
			}
			query.Reset();
			return result;
		}
		/// <summary>
		/// Rows from the campaign_id index query carry id, disp_order, discription, rap and the
		/// three reward values in columns 0 to 6. campaign_id is taken from the argument, not the
		/// row.
		/// </summary>
		private PanelMissionDetail _CreateOrmByQueryResultWithCampaignIdOrderByRapAsc(Sqlite3Plugin.PreparedQuery query, int campaign_id){
 			int _id = query.GetInt(0);
			int _disp_order = query.GetInt(1);
			string _discription = query.GetText(2);
			int _rap = query.GetInt(3);
			int _reward_type_1 = query.GetInt(4);
			int _reward_1 = query.GetInt(5);
			int _reward_num_1 = query.GetInt(6);
			return new PanelMissionDetail(_id,campaign_id,_disp_order,_discription,_rap,_reward_type_1,_reward_1,_reward_num_1);
		}
		/// <summary>
		/// Same pattern as the campaign-only lookup, matching on both campaign_id and rap.
		/// </summary>
		public PanelMissionDetail GetWithCampaignIdAndRapOrderByDispOrderAsc(int campaign_id, int rap){
			if (null == _db) {
				if (_loadFromMemory) {
					foreach (KeyValuePair<int, PanelMissionDetail> e in _lazyPrimaryKeyDictionary) {
						if (e.Value.campaign_id == campaign_id && e.Value.rap == rap) {
							return e.Value;
						}
					}
				}
				return null;
			}
			PanelMissionDetail result = _SelectWithCampaignIdAndRapOrderByDispOrderAsc(campaign_id, rap);
			if (null != result) {
				int primaryKey = result.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKey)) {
					result = _lazyPrimaryKeyDictionary[primaryKey];
				}else{
					_lazyPrimaryKeyDictionary.Add(primaryKey, result);
				}
			}
			return result;
		}
		private PanelMissionDetail _SelectWithCampaignIdAndRapOrderByDispOrderAsc(int campaign_id, int rap){
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_PanelMissionDetail_CampaignId_Rap();
			if (null == query) {
				return null;
			}

			if(! query.BindInt(1, campaign_id)) {
				return null;
			}
			if(! query.BindInt(2, rap)) {
				return null;
			}
			PanelMissionDetail result = null;
			if(query.Step()) {
				result = _CreateOrmByQueryResultWithCampaignIdAndRapOrderByDispOrderAsc(query, campaign_id,rap);
			}
			query.Reset();
			return result;
		}

		/// <summary>
		/// Lists keyed by campaign_id and rap packed into one ulong: campaign_id fills the low 32
		/// bits and rap the high 32 bits.
		/// </summary>
		private Dictionary<ulong, List<PanelMissionDetail>> _dictionaryWithCampaignIdAndRap;
		public List<PanelMissionDetail> GetListWithCampaignIdAndRapOrderByDispOrderAsc(int campaign_id, int rap){
			// Example: campaign_id 7 and rap 3 give (3 << 32) | 7 = 12884901888 + 7 = 12884901895.
			ulong dictionaryKey = (ulong)campaign_id | ((ulong)rap << 32);
		    if (!_dictionaryWithCampaignIdAndRap.ContainsKey(dictionaryKey)) {
				if (_loadFromMemory) {
					List<PanelMissionDetail> list = new List<PanelMissionDetail>();
					foreach (KeyValuePair<int, PanelMissionDetail> e in _lazyPrimaryKeyDictionary) {
						if (e.Value.campaign_id == campaign_id && e.Value.rap == rap) {
							list.Add(e.Value);
						}
					}
					// Ascending by disp_order, because a negative difference puts x first. For
					// example, 2 - 5 = -3 places disp_order 2 before disp_order 5.
					list.Sort(delegate(PanelMissionDetail x, PanelMissionDetail y) {
						return x.disp_order - y.disp_order;
					});
					_dictionaryWithCampaignIdAndRap.Add(dictionaryKey, list);
				} else {
					List<PanelMissionDetail> list = _ListSelectWithCampaignIdAndRapOrderByDispOrderAsc(campaign_id, rap);
					if (null == list) {
						return null;
					}
					_dictionaryWithCampaignIdAndRap.Add(dictionaryKey, list);
				}
		    }
		    return _dictionaryWithCampaignIdAndRap[dictionaryKey];
		}
		
		public List<PanelMissionDetail> MaybeListWithCampaignIdAndRapOrderByDispOrderAsc(int campaign_id, int rap){
            List<PanelMissionDetail> list = GetListWithCampaignIdAndRapOrderByDispOrderAsc(campaign_id, rap);
            return (null != list && 0 < list.Count) ? list : null;
		}
		
		private List<PanelMissionDetail> _ListSelectWithCampaignIdAndRapOrderByDispOrderAsc(int campaign_id, int rap){
            List<PanelMissionDetail> result = new List<PanelMissionDetail>();
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_PanelMissionDetail_CampaignId_Rap();
			if (null == query) {
				return null;
			}

			if(! query.BindInt(1, campaign_id)) {
				return null;
			}
			if(! query.BindInt(2, rap)) {
				return null;
			}
			while(query.Step()) {
				PanelMissionDetail item = _CreateOrmByQueryResultWithCampaignIdAndRapOrderByDispOrderAsc(query, campaign_id, rap);
				int primaryKey = item.id;
				if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKey)) {
					item = _lazyPrimaryKeyDictionary[primaryKey];
				}else{
					_lazyPrimaryKeyDictionary.Add(primaryKey, item);
				}
				result.Add(item);
			}
			query.Reset();
			return result;
		}
		/// <summary>
		/// This query's rows have no rap column. Columns 0 to 5 are id, disp_order, discription and
		/// the three reward values, and both campaign_id and rap come from the arguments.
		/// </summary>
		private PanelMissionDetail _CreateOrmByQueryResultWithCampaignIdAndRapOrderByDispOrderAsc(Sqlite3Plugin.PreparedQuery query, int campaign_id, int rap){
 			int _id = query.GetInt(0);
			int _disp_order = query.GetInt(1);
			string _discription = query.GetText(2);
			int _reward_type_1 = query.GetInt(3);
			int _reward_1 = query.GetInt(4);
			int _reward_num_1 = query.GetInt(5);
			return new PanelMissionDetail(_id,campaign_id,_disp_order,_discription,rap,_reward_type_1,_reward_1,_reward_num_1);
		}



		/// <summary>
		/// Shared by every lookup method: it maps each id to the single instance handed out for
		/// that row. In memory mode it is the whole table.
		/// </summary>
		private Dictionary<int, PanelMissionDetail> _lazyPrimaryKeyDictionary;
		
		/// <summary>
		/// Database mode: all caches start empty and fill on demand.
		/// </summary>
		public MasterPanelMissionDetail(MasterPanelmissionDatabase db)
            : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, PanelMissionDetail>();
			_dictionaryWithCampaignId = new Dictionary<int, List<PanelMissionDetail>>();
			_dictionaryWithCampaignIdAndRap = new Dictionary<ulong, List<PanelMissionDetail>>();
			_db = db;
		}

		/// <summary>
		/// Memory mode: each element of list is itself an ArrayList of strings holding one record,
		/// and all records are parsed here. A repeated id makes Dictionary.Add throw. _db is left
		/// null.
		/// </summary>
		public MasterPanelMissionDetail(ArrayList list)
            : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, PanelMissionDetail>(list.Count);
			_dictionaryWithCampaignId = new Dictionary<int, List<PanelMissionDetail>>();
			_dictionaryWithCampaignIdAndRap = new Dictionary<ulong, List<PanelMissionDetail>>();
			  for (int i = 0, imax = list.Count; i < imax; ++i) {
				string[] record = (string[])((ArrayList)list[i]).ToArray(typeof(string));
				PanelMissionDetail item = new PanelMissionDetail(record);
				int primaryKey = item.id;
				_lazyPrimaryKeyDictionary.Add(primaryKey, item);
			}
			_loadFromMemory = true;
		}
		
		
		/// <summary>
		/// Row value with read-only getters. Its fields are stored as ObscuredInt and
		/// ObscuredString from the CodeStage.AntiCheat library.
		/// </summary>
		public class PanelMissionDetail{
		    
			
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _campaign_id;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _disp_order;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _discription;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rap;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _reward_type_1;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _reward_1;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _reward_num_1;

            
			

		    /// <summary>
		    /// Reads record indices 0 to 4 and 8 to 10, leaving indices 5 to 7 unused. int.Parse
		    /// throws on a non-numeric field, and a short array throws on indexing; either aborts
		    /// the list constructor.
		    /// </summary>
		    public PanelMissionDetail(string[] record) {
		        _id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[0]);
		        _campaign_id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[1]);
		        _disp_order = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[2]);
		        _discription = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[3];
		        _rap = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[4]);
		        _reward_type_1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[8]);
		        _reward_1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[9]);
		        _reward_num_1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[10]);

			}

		    /// <summary>
		    /// Every parameter has a default, so new PanelMissionDetail() yields zeros and an empty
		    /// discription.
		    /// </summary>
		    public PanelMissionDetail(int id = 0, int campaign_id = 0, int disp_order = 0, string discription = "", int rap = 0, int reward_type_1 = 0, int reward_1 = 0, int reward_num_1 = 0) {
		        _id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
		        _campaign_id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)campaign_id;
		        _disp_order = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)disp_order;
		        _discription = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)discription;
		        _rap = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rap;
		        _reward_type_1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)reward_type_1;
		        _reward_1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)reward_1;
		        _reward_num_1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)reward_num_1;
		    }
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id {
				get {
				return _id;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt campaign_id {
				get {
				return _campaign_id;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt disp_order {
				get {
				return _disp_order;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString discription {
				get {
				return _discription;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rap {
				get {
				return _rap;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt reward_type_1 {
				get {
				return _reward_type_1;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt reward_1 {
				get {
				return _reward_1;
				}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt reward_num_1 {
				get {
				return _reward_num_1;
				}
			}
		}
		
		/// <summary>
		/// Only database mode clears the caches, because they refill from _db on the next lookup.
		/// In memory mode the dictionary is the only copy of the data, so clearing it would leave
		/// every lookup empty.
		/// </summary>
		public override void Unload()
 		{
 		    if (!_loadFromMemory) {
				_lazyPrimaryKeyDictionary.Clear();	
				_dictionaryWithCampaignId.Clear();
				_dictionaryWithCampaignIdAndRap.Clear();
			}
 		}
	}
}
