/*
 * Serves tour live detail rows, either from string rows loaded up front or on demand from a
 * database through prepared queries. Each row carries an event, an area position, a name, a cost,
 * three condition type/value pairs, a reward and a difficulty level. Rows live in one dictionary
 * keyed by id. Every database path swaps a fetched row for the instance already cached under its
 * id, so each id maps to one object. A second dictionary caches whole per-event lists, sorted by
 * id in list mode and kept in query order in database mode. Single-row lookups by id remember
 * misses, and Unload clears both caches only in database mode.
 */
namespace Stage
{

public class MasterTourLiveDetail : AbstractMasterData {
	/// <summary>
	/// Database mode: both caches start empty and fill as lookups run, and _loadFromMemory stays
	/// false.
	/// </summary>
	public MasterTourLiveDetail(MasterTourDatabase db) : base(db) {
		this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, MasterTourLiveDetail.TourLiveDetail>();
		this._dictionaryWithEventId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MasterTourLiveDetail.TourLiveDetail>>();
		this._db = db;
	}

	/// <summary>
	/// List mode: each element must be an ArrayList of strings. Only the id dictionary is filled
	/// here; the per-event dictionary is built lazily by GetListWithEventIdOrderByIdAsc. _db stays
	/// null. A duplicate id makes Dictionary.Add throw.
	/// </summary>
	public MasterTourLiveDetail(System.Collections.ArrayList list) : base(list) {
		this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, MasterTourLiveDetail.TourLiveDetail>(list.Count);
		this._dictionaryWithEventId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MasterTourLiveDetail.TourLiveDetail>>();
		for (int i = 0, size = list.Count; i < size; ++i) {
			string[] row = (string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string));
			MasterTourLiveDetail.TourLiveDetail tmp = new MasterTourLiveDetail.TourLiveDetail(row);
			int key = (int)tmp.id;
			this._lazyPrimaryKeyDictionary.Add(key, tmp);
		}
		this._loadFromMemory = true;
	}

	public class TourLiveDetail {
		/// <summary>
		/// Reads fields 0 to 17 and then field 26, skipping 18 to 25, so a record needs at least 27
		/// entries. Name is taken as text, and every other field goes through int.Parse, which
		/// throws on non-numeric text.
		/// </summary>
		public TourLiveDetail(string[] record) {
			this._id = int.Parse(record[0]);
			this._eventId = int.Parse(record[1]);
			this._areaId = int.Parse(record[2]);
			this._areaIndex = int.Parse(record[3]);
			this._areaPlaceIndex = int.Parse(record[4]);
			this._name = record[5];
			this._cost = int.Parse(record[6]);
			this._liveNum = int.Parse(record[7]);
			this._needLiveId = int.Parse(record[8]);
			this._conditionType1 = int.Parse(record[9]);
			this._conditionValue1 = int.Parse(record[10]);
			this._conditionType2 = int.Parse(record[11]);
			this._conditionValue2 = int.Parse(record[12]);
			this._conditionType3 = int.Parse(record[13]);
			this._conditionValue3 = int.Parse(record[14]);
			this._rewardType = int.Parse(record[15]);
			this._rewardId = int.Parse(record[16]);
			this._rewardValue = int.Parse(record[17]);
			this._difficultyLevel = int.Parse(record[26]);
		}

		/// <summary>
		/// Used by the query paths, which pass every column positionally; the order here must match
		/// the argument order in _SelectOne and both _CreateOrm helpers.
		/// </summary>
		public TourLiveDetail(int id = 0, int eventId = 0, int areaId = 0, int areaIndex = 0, int areaPlaceIndex = 0, string name = "", int cost = 0, int liveNum = 0, int needLiveId = 0, int conditionType1 = 0, int conditionValue1 = 0, int conditionType2 = 0, int conditionValue2 = 0, int conditionType3 = 0, int conditionValue3 = 0, int rewardType = 0, int rewardId = 0, int rewardValue = 0, int difficultyLevel = 0) {
			this._id = id;
			this._eventId = eventId;
			this._areaId = areaId;
			this._areaIndex = areaIndex;
			this._areaPlaceIndex = areaPlaceIndex;
			this._name = name;
			this._cost = cost;
			this._liveNum = liveNum;
			this._needLiveId = needLiveId;
			this._conditionType1 = conditionType1;
			this._conditionValue1 = conditionValue1;
			this._conditionType2 = conditionType2;
			this._conditionValue2 = conditionValue2;
			this._conditionType3 = conditionType3;
			this._conditionValue3 = conditionValue3;
			this._rewardType = rewardType;
			this._rewardId = rewardId;
			this._rewardValue = rewardValue;
			this._difficultyLevel = difficultyLevel;
		}


		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _areaId;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _areaIndex;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _areaPlaceIndex;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _name;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _cost;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _liveNum;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _needLiveId;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _conditionType1;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _conditionValue1;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _conditionType2;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _conditionValue2;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _conditionType3;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _conditionValue3;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardType;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardValue;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _difficultyLevel;
		/// <summary>
		/// Each array is built on the first call to its getter and then reused for the life of the
		/// row.
		/// </summary>
		private int[] _conditionTypeArray = null;
		private int[] _conditionValueArray = null;


		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id {
			get {
				return this._id;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId {
			get {
				return this._eventId;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt areaId {
			get {
				return this._areaId;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt areaIndex {
			get {
				return this._areaIndex;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt areaPlaceIndex {
			get {
				return this._areaPlaceIndex;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredString name {
			get {
				return this._name;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt cost {
			get {
				return this._cost;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt liveNum {
			get {
				return this._liveNum;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt needLiveId {
			get {
				return this._needLiveId;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt conditionType1 {
			get {
				return this._conditionType1;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt conditionValue1 {
			get {
				return this._conditionValue1;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt conditionType2 {
			get {
				return this._conditionType2;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt conditionValue2 {
			get {
				return this._conditionValue2;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt conditionType3 {
			get {
				return this._conditionType3;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt conditionValue3 {
			get {
				return this._conditionValue3;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardType {
			get {
				return this._rewardType;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId {
			get {
				return this._rewardId;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardValue {
			get {
				return this._rewardValue;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt difficultyLevel{
			get{
				return this._difficultyLevel;
			}
		}

		// MEMO: 内部的なConvertをInt配列で対応しているので配列で取得するようにしました。
		// MEMO: 負荷対策１：毎回newで及んでいたので初回だけ生成しにいくように

		public int[] GetConditionTypeArray() {
			// Indexes 0, 1 and 2 hold condition types 1, 2 and 3, pairing with the value array at
			// the same index; for example, conditionType2 goes with GetConditionValueArray()[1].
			// The same array is returned every time, so a caller that writes into it changes what
			// later callers read.
			if (this._conditionTypeArray == null) {
				this._conditionTypeArray = new int[ 3 ];
				this._conditionTypeArray[ 0 ] = this._conditionType1;
				this._conditionTypeArray[ 1 ] = this._conditionType2;
				this._conditionTypeArray[ 2 ] = this._conditionType3;
			}
			return this._conditionTypeArray;
		}

		public int[] GetConditionValueArray() {
			// The values are copied once. The fields are set only in the constructors, so the copy
			// stays equal to them.
			if (this._conditionValueArray == null) {
				this._conditionValueArray = new int[ 3 ];
				this._conditionValueArray[ 0 ] = this._conditionValue1;
				this._conditionValueArray[ 1 ] = this._conditionValue2;
				this._conditionValueArray[ 2 ] = this._conditionValue3;
			}
			return this._conditionValueArray;
		}
	}

	public const string TABLE_NAME = "tour_live_detail";


	private MasterTourDatabase			_db;

	private System.Collections.Generic.Dictionary<int, MasterTourLiveDetail.TourLiveDetail>			_lazyPrimaryKeyDictionary;
	/// <summary>
	/// Maps an event id to the list GetListWithEventIdOrderByIdAsc returned for it. The lists are
	/// handed to callers as is.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MasterTourLiveDetail.TourLiveDetail>>			_dictionaryWithEventId;
	private bool								_loadFromMemory = false;
	private System.Collections.Generic.HashSet<int>							_notFounds;



	/// <summary>
	/// Example in database mode: Get(12) with no cached row queries once. A hit is cached; a miss
	/// puts 12 into _notFounds, and later Get(12) calls return null at once. In list mode a miss is
	/// null, since _db is null.
	/// </summary>
	public MasterTourLiveDetail.TourLiveDetail Get(int id) {
		int key = id;
		MasterTourLiveDetail.TourLiveDetail value;
		if (!this._lazyPrimaryKeyDictionary.TryGetValue(key, out value)) {
			// 見つからなかった場合はDBから引く
			if (this._db == null) {
				value = null;
			} else if (this._notFounds == null || !this._notFounds.Contains(key)) {
				// 見つかることが分かっている場合のみ検索
				value = this._SelectOne(id);
				// A null here also results from an unavailable query or a failed bind, and that id
				// is recorded as not found too.
				if (value == null) {
					if (this._notFounds == null)
						this._notFounds = new System.Collections.Generic.HashSet<int>();
					this._notFounds.Add(key);
				} else {
					this._lazyPrimaryKeyDictionary.Add(key, value);
				}
			}
		}
		return value;
	}

	private MasterTourLiveDetail.TourLiveDetail _SelectOne(int id) {
		// Binds the id as parameter 1 and reads 18 columns, starting with event id at 0 and ending
		// with difficulty level at 17; the id itself comes from the argument.
		Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQuery_TourLiveDetail();
		if (query == null) {
			return null;
		}
		if (!query.BindInt(1, id)) {
			return null;
		}
		MasterTourLiveDetail.TourLiveDetail value = null;
		if (query.Step()) {
			int _eventId = query.GetInt(0);
			int _areaId = query.GetInt(1);
			int _areaIndex = query.GetInt(2);
			int _areaPlaceIndex = query.GetInt(3);
			string _name = query.GetText(4);
			int _cost = query.GetInt(5);
			int _liveNum = query.GetInt(6);
			int _needLiveId = query.GetInt(7);
			int _conditionType1 = query.GetInt(8);
			int _conditionValue1 = query.GetInt(9);
			int _conditionType2 = query.GetInt(10);
			int _conditionValue2 = query.GetInt(11);
			int _conditionType3 = query.GetInt(12);
			int _conditionValue3 = query.GetInt(13);
			int _rewardType = query.GetInt(14);
			int _rewardId = query.GetInt(15);
			int _rewardValue = query.GetInt(16);
			int _difficultyLevel = query.GetInt(17);
			value = new MasterTourLiveDetail.TourLiveDetail(id, _eventId, _areaId, _areaIndex, _areaPlaceIndex, _name, _cost, _liveNum, _needLiveId, _conditionType1, _conditionValue1, _conditionType2, _conditionValue2, _conditionType3, _conditionValue3, _rewardType, _rewardId, _rewardValue, _difficultyLevel);
		}
		// Reset lets the shared prepared statement be bound again by the next call.
		query.Reset();
		return value;
	}

	/// <summary>
	/// List mode returns whichever matching entry the dictionary enumerates first and does not
	/// sort, so its result can differ from the first element of GetListWithEventIdOrderByIdAsc.
	/// Database mode returns the first row the event-id query yields.
	/// </summary>
	public MasterTourLiveDetail.TourLiveDetail GetWithEventIdOrderByIdAsc(int eventId) {
		MasterTourLiveDetail.TourLiveDetail value;
		if (this._db == null) {
			value = null;
			if (this._loadFromMemory) {
				foreach (System.Collections.Generic.KeyValuePair<int, MasterTourLiveDetail.TourLiveDetail> pair in this._lazyPrimaryKeyDictionary) {
					if (pair.Value.eventId == eventId) {
						return pair.Value;
					}
				}
			}
			return value;
		}
		value = this._SelectWithEventIdOrderByIdAsc(eventId);
		if (value == null) {
			return value;
		}
		// Replacing the fresh row with the cached one keeps a single instance per id across all
		// lookups.
		int key = (int)value.id;
		if (this._lazyPrimaryKeyDictionary.ContainsKey(key)) {
			value = this._lazyPrimaryKeyDictionary[key];
		} else {
			this._lazyPrimaryKeyDictionary.Add(key, value);
		}
		return value;
	}

	private MasterTourLiveDetail.TourLiveDetail _SelectWithEventIdOrderByIdAsc(int eventId) {
		// Uses the same prepared query as _ListSelectWithEventIdOrderByIdAsc, but reads only the
		// first row before Reset.
		Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_TourLiveDetail_EventId();
		if (query == null) {
			return null;
		}
		if (!query.BindInt(1, eventId)) {
			return null;
		}
		MasterTourLiveDetail.TourLiveDetail value = null;
		if (query.Step()) {
			value = this._CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
		}
		query.Reset();
		return value;
	}

	public System.Collections.Generic.List<MasterTourLiveDetail.TourLiveDetail> GetListWithEventIdOrderByIdAsc(int eventId) {
		int key = eventId;
		// Once a list is stored for an event id, later calls return it unchanged, an empty one
		// included, until Unload clears the cache in database mode.
		if (!this._dictionaryWithEventId.ContainsKey(key)) {
			if (this._loadFromMemory) {
				System.Collections.Generic.List<MasterTourLiveDetail.TourLiveDetail> v = new System.Collections.Generic.List<MasterTourLiveDetail.TourLiveDetail>();
				foreach (System.Collections.Generic.KeyValuePair<int, MasterTourLiveDetail.TourLiveDetail> pair in this._lazyPrimaryKeyDictionary) {
					if (pair.Value.eventId == eventId) {
						v.Add(pair.Value);
					}
				}
				// Orders by id ascending; for example, ids 9, 2 and 5 come out as 2, 5, 9.
				v.Sort((MasterTourLiveDetail.TourLiveDetail x, MasterTourLiveDetail.TourLiveDetail y) => {
					return (int)x.id - (int)y.id;
				});
				this._dictionaryWithEventId.Add(key, v);
			} else {
				// The database helper returns null when the query is unavailable or binding fails.
				// That null is not cached, so a later call tries the query again.
				System.Collections.Generic.List<MasterTourLiveDetail.TourLiveDetail> v = this._ListSelectWithEventIdOrderByIdAsc(eventId);
				if (v == null) {
					return null;
				}
				// An empty list from a query with no rows is cached too, so that event is not
				// queried again.
				this._dictionaryWithEventId.Add(key, v);
			}
		}
		// The caller receives the cached list itself, not a copy, so changes to it persist for
		// later callers.
		return this._dictionaryWithEventId[ key ];
	}

	/// <summary>
	/// An empty list becomes null for callers that test for absence, as does a null list
	/// from a failed query on the database path.
	/// </summary>
	public System.Collections.Generic.List<MasterTourLiveDetail.TourLiveDetail> MaybeListWithEventIdOrderByIdAsc(int eventId) {
		System.Collections.Generic.List<MasterTourLiveDetail.TourLiveDetail> v = this.GetListWithEventIdOrderByIdAsc(eventId);
		return v != null && v.Count > 0 ? v : null;
	}

	private System.Collections.Generic.List<MasterTourLiveDetail.TourLiveDetail> _ListSelectWithEventIdOrderByIdAsc(int eventId) {
		// Allocated before the query checks; it is dropped when either check fails.
		System.Collections.Generic.List<MasterTourLiveDetail.TourLiveDetail> a = new System.Collections.Generic.List<MasterTourLiveDetail.TourLiveDetail>();
		Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_TourLiveDetail_EventId();
		if (query == null) {
			return null;
		}
		if (!query.BindInt(1, eventId)) {
			return null;
		}
		// Reads every row. Each row is swapped for the cached instance of its id if one exists, or
		// otherwise added to the id dictionary, so lists and single lookups share objects.
		while (query.Step()) {
			MasterTourLiveDetail.TourLiveDetail v = this._CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
			int key = (int)v.id;
			if (this._lazyPrimaryKeyDictionary.ContainsKey(key)) {
				v = this._lazyPrimaryKeyDictionary[key];
			} else {
				this._lazyPrimaryKeyDictionary.Add(key, v);
			}
			a.Add(v);
		}
		query.Reset();
		
		return a;
	}

	private MasterTourLiveDetail.TourLiveDetail _CreateOrmByQueryResultWithEventIdOrderByIdAsc(Sqlite3Plugin.PreparedQuery query, int eventId) {
		// Column 0 is id, and columns 1 to 17 follow the record order from area id to difficulty
		// level. Event id is not a result column and comes from the bound parameter.
		int _id = query.GetInt(0);
		int _areaId = query.GetInt(1);
		int _areaIndex = query.GetInt(2);
		int _areaPlaceIndex = query.GetInt(3);
		string _name = query.GetText(4);
		int _cost = query.GetInt(5);
		int _liveNum = query.GetInt(6);
		int _needLiveId = query.GetInt(7);
		int _conditionType1 = query.GetInt(8);
		int _conditionValue1 = query.GetInt(9);
		int _conditionType2 = query.GetInt(10);
		int _conditionValue2 = query.GetInt(11);
		int _conditionType3 = query.GetInt(12);
		int _conditionValue3 = query.GetInt(13);
		int _rewardType = query.GetInt(14);
		int _rewardId = query.GetInt(15);
		int _rewardValue = query.GetInt(16);
		int _difficultyLevel = query.GetInt(17);
		return new MasterTourLiveDetail.TourLiveDetail(_id, eventId, _areaId, _areaIndex, _areaPlaceIndex, _name, _cost, _liveNum, _needLiveId, _conditionType1, _conditionValue1, _conditionType2, _conditionValue2, _conditionType3, _conditionValue3, _rewardType, _rewardId, _rewardValue, _difficultyLevel);
	}

	/// <summary>
	/// List mode scans for the first entry matching all three keys in enumeration order. Database
	/// mode binds them as parameters 1 to 3 and takes the first row.
	/// </summary>
	public MasterTourLiveDetail.TourLiveDetail GetWithEventIdAndAreaIdAndAreaIndex(int eventId, int areaId, int areaIndex) {
		MasterTourLiveDetail.TourLiveDetail value;
		if (this._db == null) {
			value = null;
			if (this._loadFromMemory) {
				foreach (System.Collections.Generic.KeyValuePair<int, MasterTourLiveDetail.TourLiveDetail> pair in this._lazyPrimaryKeyDictionary) {
					if (pair.Value.eventId == eventId && pair.Value.areaId == areaId && pair.Value.areaIndex == areaIndex) {
						return pair.Value;
					}
				}
			}
			return value;
		}
		value = this._SelectWithEventIdAndAreaIdAndAreaIndex(eventId, areaId, areaIndex);
		if (value == null) {
			return value;
		}
		// As in the other lookups, an existing cached instance wins over the freshly built row.
		int key = (int)value.id;
		if (this._lazyPrimaryKeyDictionary.ContainsKey(key)) {
			value = this._lazyPrimaryKeyDictionary[key];
		} else {
			this._lazyPrimaryKeyDictionary.Add(key, value);
		}
		return value;
	}

	private MasterTourLiveDetail.TourLiveDetail _SelectWithEventIdAndAreaIdAndAreaIndex(int eventId, int areaId, int areaIndex) {
		Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_TourLiveDetail_EventId_AreaId_AreaIndex();
		if (query == null) {
			return null;
		}
		if (!query.BindInt(1, eventId)) {
			return null;
		}
		if (!query.BindInt(2, areaId)) {
			return null;
		}
		if (!query.BindInt(3, areaIndex)) {
			return null;
		}
		MasterTourLiveDetail.TourLiveDetail value = null;
		if (query.Step()) {
			value = this._CreateOrmByQueryResultWithEventIdAndAreaIdAndAreaIndex(query, eventId, areaId, areaIndex);
		}
		query.Reset();
		return value;
	}

	private MasterTourLiveDetail.TourLiveDetail _CreateOrmByQueryResultWithEventIdAndAreaIdAndAreaIndex(Sqlite3Plugin.PreparedQuery query, int eventId, int areaId, int areaIndex) {
		// The result starts with id and then area place index, because event id, area id and area
		// index come from the bound parameters. Difficulty level ends up at column 15.
		int _id = query.GetInt(0);
		int _areaPlaceIndex = query.GetInt(1);
		string _name = query.GetText(2);
		int _cost = query.GetInt(3);
		int _liveNum = query.GetInt(4);
		int _needLiveId = query.GetInt(5);
		int _conditionType1 = query.GetInt(6);
		int _conditionValue1 = query.GetInt(7);
		int _conditionType2 = query.GetInt(8);
		int _conditionValue2 = query.GetInt(9);
		int _conditionType3 = query.GetInt(10);
		int _conditionValue3 = query.GetInt(11);
		int _rewardType = query.GetInt(12);
		int _rewardId = query.GetInt(13);
		int _rewardValue = query.GetInt(14);
		int _difficultyLevel = query.GetInt(15);
		return new MasterTourLiveDetail.TourLiveDetail(_id, eventId, areaId, areaIndex, _areaPlaceIndex, _name, _cost, _liveNum, _needLiveId, _conditionType1, _conditionValue1, _conditionType2, _conditionValue2, _conditionType3, _conditionValue3, _rewardType, _rewardId, _rewardValue, _difficultyLevel);
	}

	public override void Unload() {
		// List mode keeps both dictionaries, because the id dictionary holds the only copy of its
		// rows. _notFounds is not cleared in either mode.
		if (!this._loadFromMemory) {
			this._lazyPrimaryKeyDictionary.Clear();
			this._dictionaryWithEventId.Clear();
		}
	}
}
}
