/*
 * Serves rows of the daily_mission table as DailyMission objects, either parsed once from an
 * in-memory list of string records or read lazily from a SQLite database through prepared queries.
 * Every object read is kept in a primary-key cache, so lookups by id, by dailyMissionId and as
 * lists hand back the same instance for the same id. A second cache holds lists per
 * dailyMissionId, and a set remembers ids the database had no row for. Unload clears the caches
 * only in database mode, since only there can the rows be read again.
 */
namespace Stage
{


public class MasterDailyMission : AbstractMasterData
{
	public const string TABLE_NAME = "daily_mission";
	
	private MasterMissionDatabase _db;
	
	/// <summary>
	/// Set only by the list constructor; in that mode _db stays null and the primary-key cache
	/// holds the whole table.
	/// </summary>
	private bool _loadFromMemory;
	
	/// <summary>
	/// Ids that the database lookup found no row for. It is created on the first miss so that Get
	/// skips repeat queries for those ids.
	/// </summary>
	private System.Collections.Generic.HashSet<int> _notFounds;
	
	private System.Collections.Generic.Dictionary<int, Stage.MasterDailyMission.DailyMission> _lazyPrimaryKeyDictionary;
	
	/// <summary>
	/// Lists keyed by dailyMissionId, filled on first request. An empty result is cached too, so a
	/// group with no rows is not queried again.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Stage.MasterDailyMission.DailyMission>> _dictionaryWithDailyMissionId;
	
	/// <summary>
	/// Database mode: rows are read on demand, so both caches start empty.
	/// </summary>
	public MasterDailyMission(MasterMissionDatabase db) : base(db)
	{
		this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, Stage.MasterDailyMission.DailyMission>();
		this._dictionaryWithDailyMissionId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MasterDailyMission.DailyMission>>();
		
		this._db = db;
	}
	
	/// <summary>
	/// Memory mode: each list element is an ArrayList of string fields, parsed up front into the
	/// primary-key cache.
	/// </summary>
	public MasterDailyMission(System.Collections.ArrayList list) : base(list)
	{
		this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, Stage.MasterDailyMission.DailyMission>(list.Count);
		this._dictionaryWithDailyMissionId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MasterDailyMission.DailyMission>>();
		
		for (int i = 0, size = list.Count; i < size; ++i) {
			// ToArray(typeof(string)) throws InvalidCastException if any element of the inner list
			// is not a string.
			Stage.MasterDailyMission.DailyMission ormObject = new Stage.MasterDailyMission.DailyMission((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
			int primaryKey = (int)ormObject.id;
			// Dictionary.Add throws ArgumentException on a duplicate id, so every record must have
			// a distinct id.
			this._lazyPrimaryKeyDictionary.Add(primaryKey, ormObject);
		}
		_loadFromMemory = true;
	}
	
	/// <summary>
	/// Checks the cache first, then the database, and returns null when there is no row or no
	/// database. For example, Get(5) with 5 uncached runs one query; if that query finds nothing, 5
	/// goes into _notFounds and later calls return null without querying.
	/// </summary>
	public Stage.MasterDailyMission.DailyMission Get(int id)
	{
		int cacheKey = id;
		Stage.MasterDailyMission.DailyMission ormObject;
		if (!this._lazyPrimaryKeyDictionary.TryGetValue(cacheKey, out ormObject)) {
			// Without a database the cache is the only source, so a miss means null.
			if (_db == null) {
				ormObject = null;
			}
			else if ( _notFounds == null || !_notFounds.Contains(cacheKey)) {
				ormObject = this._SelectOne(id);
				if (ormObject == null) {
					if (_notFounds == null) {
						_notFounds = new System.Collections.Generic.HashSet<int>();
					}
					_notFounds.Add(cacheKey);
				}
				else {
					this._lazyPrimaryKeyDictionary.Add(cacheKey, ormObject);
				}
			}
		}
		return ormObject;
	}
	
	/// <summary>
	/// Binds id to parameter 1 (SQLite parameters are numbered from 1) and reads at most one row.
	/// The bound id fills the key, and columns 0 to 11 fill the remaining fields in order. Reset
	/// lets the prepared statement be reused by the next call.
	/// </summary>
	private Stage.MasterDailyMission.DailyMission _SelectOne(int id)
	{
		Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_DailyMission();
		if (query == null) {
			return null;
		}
		if (!query.BindInt(1, id)) {
			return null;
		}
		Stage.MasterDailyMission.DailyMission ormObject = null;
		if (query.Step()) {
			int p0 = query.GetInt(0);
			string p1 = query.GetText(1);
			string p2 = query.GetText(2);
			int p3 = query.GetInt(3);
			int p4 = query.GetInt(4);
			int p5 = query.GetInt(5);
			int p6 = query.GetInt(6);
			int p7 = query.GetInt(7);
			int p8 = query.GetInt(8);
			int p9 = query.GetInt(9);
			int p10 = query.GetInt(10);
			int p11 = query.GetInt(11);
			ormObject = new Stage.MasterDailyMission.DailyMission(id, p0, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11);
		}
		query.Reset();
		return ormObject;
	}
	
	
	
	
	
	
	/// <summary>
	/// Returns one mission in the group, or null. In memory mode this is the first match in the
	/// cache's enumeration order, and it is not added to any cache. In database mode it is the
	/// first row the index query yields.
	/// </summary>
	public Stage.MasterDailyMission.DailyMission GetWithDailyMissionId(int dailyMissionId)
	{
		Stage.MasterDailyMission.DailyMission ormObject;
		if (_db == null) {
			ormObject = null;
			if (_loadFromMemory) {
				foreach (System.Collections.Generic.KeyValuePair<int, MasterDailyMission.DailyMission> pair in _lazyPrimaryKeyDictionary) {
					if ((int)pair.Value.dailyMissionId == dailyMissionId) {
						return pair.Value;
					}
				}
			}
		}
		else {
			ormObject = this._SelectWithDailyMissionId(dailyMissionId);
			if (ormObject != null) {
				int primaryKey = (int)ormObject.id;
				// Prefers the cached instance so that callers of Get and of this method share one
				// object per id.
				if (this._lazyPrimaryKeyDictionary.ContainsKey(primaryKey)) {
					ormObject = this._lazyPrimaryKeyDictionary[primaryKey];
				}
				else {
					_lazyPrimaryKeyDictionary.Add(primaryKey, ormObject);
				}
			}
		}
		return ormObject;
	}
	
	private Stage.MasterDailyMission.DailyMission _SelectWithDailyMissionId(int dailyMissionId)
	{
		Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_DailyMission_DailyMissionId();
		if (query == null) {
			return null;
		}
		if (!query.BindInt(1, dailyMissionId)) {
			return null;
		}
		Stage.MasterDailyMission.DailyMission ormObject = null;
		if (query.Step()) {
			ormObject = this._CreateOrmByQueryResultWithDailyMissionId(query, dailyMissionId);
		}
		query.Reset();
		return ormObject;
	}
	
	/// <summary>
	/// Builds the list on first request and serves the cached list afterwards. Callers receive the
	/// cached list itself, so changing it changes what later calls see.
	/// </summary>
	public System.Collections.Generic.List<Stage.MasterDailyMission.DailyMission> GetListWithDailyMissionId(int dailyMissionId)
	{
		int cacheKey = dailyMissionId;
		if (!this._dictionaryWithDailyMissionId.ContainsKey(cacheKey)) {
			if (_loadFromMemory) {
				System.Collections.Generic.List<Stage.MasterDailyMission.DailyMission> ormList = new System.Collections.Generic.List<Stage.MasterDailyMission.DailyMission>();
				foreach (System.Collections.Generic.KeyValuePair<int, MasterDailyMission.DailyMission> entry in this._lazyPrimaryKeyDictionary) {
					if ((int)entry.Value.dailyMissionId == dailyMissionId) {
						ormList.Add(entry.Value);
					}
				}
				this._dictionaryWithDailyMissionId.Add(cacheKey, ormList);
			}
			else {
				System.Collections.Generic.List<Stage.MasterDailyMission.DailyMission> ormList = this._ListSelectWithDailyMissionId(dailyMissionId);
				// Null means the query could not be prepared or bound. It is not cached, so the
				// next call tries again.
				if (ormList == null) {
					return null;
				}
				this._dictionaryWithDailyMissionId.Add(cacheKey, ormList);
			}
		}
		return this._dictionaryWithDailyMissionId[cacheKey];
	}
	
	/// <summary>
	/// Turns both a failed lookup and an empty group into null, so callers need only one check.
	/// </summary>
	public System.Collections.Generic.List<Stage.MasterDailyMission.DailyMission> MaybeListWithDailyMissionId(int dailyMissionId)
	{
		System.Collections.Generic.List<Stage.MasterDailyMission.DailyMission> ormList = this.GetListWithDailyMissionId(dailyMissionId);
		return ((ormList == null || ormList.Count == 0) ? null : ormList);
	}
	
	/// <summary>
	/// Reads every row for the group and returns an empty list when there are none.
	/// </summary>
	private System.Collections.Generic.List<Stage.MasterDailyMission.DailyMission> _ListSelectWithDailyMissionId(int dailyMissionId)
	{
		System.Collections.Generic.List<Stage.MasterDailyMission.DailyMission> ormList = new System.Collections.Generic.List<Stage.MasterDailyMission.DailyMission>();
		Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_DailyMission_DailyMissionId();
		if (query == null) {
			return null;
		}
		if (!query.BindInt(1, dailyMissionId)) {
			return null;
		}
		while (query.Step()) {
			Stage.MasterDailyMission.DailyMission ormObject = this._CreateOrmByQueryResultWithDailyMissionId(query, dailyMissionId);
			int primaryKey = (int)ormObject.id;
			// Reuses an already cached instance for this id, or registers the new one so that Get
			// finds it later.
			if (this._lazyPrimaryKeyDictionary.ContainsKey(primaryKey)) {
				ormObject = this._lazyPrimaryKeyDictionary[primaryKey];
			}
			else {
				_lazyPrimaryKeyDictionary.Add(primaryKey, ormObject);
			}
			ormList.Add(ormObject);
		}
		query.Reset();
		return ormList;
	}
	
	/// <summary>
	/// Column 0 here is the primary key, and the bound dailyMissionId fills the second field. With
	/// dailyMissionId 3 and a row whose column 0 is 17, the result has id 17 and dailyMissionId 3.
	/// </summary>
	private Stage.MasterDailyMission.DailyMission _CreateOrmByQueryResultWithDailyMissionId(Sqlite3Plugin.PreparedQuery query, int dailyMissionId)
	{
		int p0 = query.GetInt(0);
		string p1 = query.GetText(1);
		string p2 = query.GetText(2);
		int p3 = query.GetInt(3);
		int p4 = query.GetInt(4);
		int p5 = query.GetInt(5);
		int p6 = query.GetInt(6);
		int p7 = query.GetInt(7);
		int p8 = query.GetInt(8);
		int p9 = query.GetInt(9);
		int p10 = query.GetInt(10);
		int p11 = query.GetInt(11);
		return new Stage.MasterDailyMission.DailyMission(p0, dailyMissionId, p1, p2, p3, p4, p5, p6, p7, p8, p9, p10, p11);
	}
	
	
	
	/// <summary>
	/// In memory mode the cache is the only copy of the parsed list, so clearing it would lose the
	/// data for good. Only database-backed caches are emptied.
	/// </summary>
	public override void Unload()
	{
		if (!_loadFromMemory) {
			this._lazyPrimaryKeyDictionary.Clear();
			this._dictionaryWithDailyMissionId.Clear();
		}
	}
	
	
	
	/// <summary>
	/// One row of the table. Each value is held in an anti-cheat obscured wrapper and set through
	/// explicit casts from plain int and string.
	/// </summary>
	public class DailyMission
	{
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _dailyMissionId;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _discription;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _discriptionDetail;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _dispOrder;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _conditionType;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _conditionValue;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardType;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardNum;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue1;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue2;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue3;
		/// <summary>
		/// Maps fields by fixed position in the record. int.Parse throws FormatException on a
		/// non-numeric field, and a short record throws IndexOutOfRangeException.
		/// </summary>
		public DailyMission(string[] record)
		{
			this._id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[0]);
			this._dailyMissionId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[1]);
			this._discription = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[3];
			this._discriptionDetail = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[4];
			this._dispOrder = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[5]);
			this._conditionType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[6]);
			this._conditionValue = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[7]);
			this._rewardType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[8]);
			this._rewardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[9]);
			this._rewardNum = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[10]);
			this._addValue1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[12]);
			this._addValue2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[13]);
			this._addValue3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[14]);
		}
		/// <summary>
		/// Every parameter is optional, with 0 or "" as the default, so a caller may set only the
		/// leading fields.
		/// </summary>
		public DailyMission(
			int id = 0,
			int dailyMissionId = 0,
			string discription = "",
			string discriptionDetail = "",
			int dispOrder = 0,
			int conditionType = 0,
			int conditionValue = 0,
			int rewardType = 0,
			int rewardId = 0,
			int rewardNum = 0,
			int addValue1 = 0,
			int addValue2 = 0,
			int addValue3 = 0
		)
		{
			this._id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
			this._dailyMissionId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)dailyMissionId;
			this._discription = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)discription;
			this._discriptionDetail = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)discriptionDetail;
			this._dispOrder = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)dispOrder;
			this._conditionType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)conditionType;
			this._conditionValue = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)conditionValue;
			this._rewardType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardType;
			this._rewardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardId;
			this._rewardNum = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardNum;
			this._addValue1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)addValue1;
			this._addValue2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)addValue2;
			this._addValue3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)addValue3;
		}
		
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id
		{
			get { return this._id; }
		}
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt dailyMissionId
		{
			get { return this._dailyMissionId; }
		}
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredString discription
		{
			get { return this._discription; }
		}
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredString discriptionDetail
		{
			get { return this._discriptionDetail; }
		}
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt dispOrder
		{
			get { return this._dispOrder; }
		}
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt conditionType
		{
			get { return this._conditionType; }
		}
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt conditionValue
		{
			get { return this._conditionValue; }
		}
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardType
		{
			get { return this._rewardType; }
		}
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId
		{
			get { return this._rewardId; }
		}
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardNum
		{
			get { return this._rewardNum; }
		}
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue1
		{
			get { return this._addValue1; }
		}
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue2
		{
			get { return this._addValue2; }
		}
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue3
		{
			get { return this._addValue3; }
		}
		
	}
	
}
}
