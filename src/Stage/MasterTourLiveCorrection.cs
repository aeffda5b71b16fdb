/*
 * Serves correction rows, each an id with an event id, difficulty and score rate, either from
 * string rows loaded up front or on demand through Sqlite3Plugin prepared queries. Both modes
 * share one dictionary keyed by id. In list mode it holds every row and is never cleared. In
 * database mode it caches each row a query returns, so repeated lookups for an id return the same
 * instance. Ids the database did not yield are remembered so Get does not query them again, and
 * Unload empties the cache only in database mode.
 */
namespace Stage
{

public class MasterTourLiveCorrection : AbstractMasterData {
	/// <summary>
	/// Database mode: rows are fetched on demand through db, and _loadFromMemory stays false, so
	/// Unload may clear the cache.
	/// </summary>
	public MasterTourLiveCorrection(MasterTourDatabase db) : base(db) {
		this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, MasterTourLiveCorrection.TourLiveCorrection>();
		this._db = db;
	}

	/// <summary>
	/// List mode: each element must be an ArrayList of strings in record order. _db is left null,
	/// so every lookup is answered from the dictionary alone. Dictionary.Add throws if two rows
	/// share an id.
	/// </summary>
	public MasterTourLiveCorrection(System.Collections.ArrayList list) : base(list) {
		this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, MasterTourLiveCorrection.TourLiveCorrection>(list.Count);
		for (int i = 0, size = list.Count; i < size; ++i) {
			string[] row = (string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string));
			MasterTourLiveCorrection.TourLiveCorrection tmp = new MasterTourLiveCorrection.TourLiveCorrection(row);
			int key = (int)tmp.id;
			this._lazyPrimaryKeyDictionary.Add(key, tmp);
		}
		this._loadFromMemory = true;
	}


	public class TourLiveCorrection {
		/// <summary>
		/// Expects at least four fields in the order id, event id, difficulty and score rate;
		/// int.Parse throws on a non-numeric field.
		/// </summary>
		public TourLiveCorrection(string[] record) {
			this._id = int.Parse(record[0]);
			this._eventId = int.Parse(record[1]);
			this._difficulty = int.Parse(record[2]);
			this._scoreRate = int.Parse(record[3]);
		}

		public TourLiveCorrection(int id = 0, int eventId = 0, int difficulty = 0, int scoreRate = 0) {
			this._id = id;
			this._eventId = eventId;
			this._difficulty = difficulty;
			this._scoreRate = scoreRate;
		}


		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _difficulty;
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _scoreRate;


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

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt difficulty {
			get {
				return this._difficulty;
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt scoreRate {
			get {
				return this._scoreRate;
			}
		}
	}

	public const string TABLE_NAME = "tour_live_correction";


	private MasterTourDatabase			_db;

	private System.Collections.Generic.Dictionary<int, MasterTourLiveCorrection.TourLiveCorrection>			_lazyPrimaryKeyDictionary;
	private bool								_loadFromMemory = false;
	private System.Collections.Generic.HashSet<int>							_notFounds;



	/// <summary>
	/// Example in database mode: the first Get(7) misses the dictionary, queries, and caches the
	/// row, so a second Get(7) is a dictionary hit. If the query yields nothing, 7 goes into
	/// _notFounds and later calls return null without querying. In list mode a miss is simply null.
	/// </summary>
	public MasterTourLiveCorrection.TourLiveCorrection Get(int id) {
		int key = id;
		MasterTourLiveCorrection.TourLiveCorrection value;
		if (!this._lazyPrimaryKeyDictionary.TryGetValue(key, out value)) {
			// 見つからなかった場合はDBから引く
			if (this._db == null) {
				value = null;
			} else if (this._notFounds == null || !this._notFounds.Contains(key)) {
				// 見つかることが分かっている場合のみ検索
				value = this._SelectOne(id);
				// A null from _SelectOne also covers an unavailable query or a failed bind, and
				// such ids are recorded in _notFounds as well.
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

	private MasterTourLiveCorrection.TourLiveCorrection _SelectOne(int id) {
		// Binds id as the only parameter and reads event id, difficulty and score rate from
		// columns 0 to 2 of the first row; the id comes from the argument.
		Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQuery_TourLiveCorrection();
		if (query == null) {
			return null;
		}
		if (!query.BindInt(1, id)) {
			return null;
		}
		MasterTourLiveCorrection.TourLiveCorrection value = null;
		if (query.Step()) {
			int _eventId = query.GetInt(0);
			int _difficulty = query.GetInt(1);
			int _scoreRate = query.GetInt(2);
			value = new MasterTourLiveCorrection.TourLiveCorrection(id, _eventId, _difficulty, _scoreRate);
		}
		// Reset returns the prepared statement to a state where the next call can bind and step it
		// again.
		query.Reset();
		return value;
	}

	public MasterTourLiveCorrection.TourLiveCorrection GetWithEventIdAndDifficulty(int eventId, int difficulty) {
		MasterTourLiveCorrection.TourLiveCorrection value;
		if (this._db == null) {
			value = null;
			// List mode scans every entry and returns the first match in enumeration order. With
			// _db null and no list loaded, the result is null.
			if (this._loadFromMemory) {
				foreach (System.Collections.Generic.KeyValuePair<int, MasterTourLiveCorrection.TourLiveCorrection> pair in this._lazyPrimaryKeyDictionary) {
					if (pair.Value.eventId == eventId && pair.Value.difficulty == difficulty) {
						return pair.Value;
					}
				}
			}
			return value;
		}
		value = this._SelectWithEventIdAndDifficulty(eventId, difficulty);
		if (value == null) {
			return value;
		}
		// Swapping in the cached instance keeps one object per id, whichever lookup found it
		// first.
		int key = (int)value.id;
		if (this._lazyPrimaryKeyDictionary.ContainsKey(key)) {
			value = this._lazyPrimaryKeyDictionary[key];
		} else {
			this._lazyPrimaryKeyDictionary.Add(key, value);
		}
		return value;
	}

	private MasterTourLiveCorrection.TourLiveCorrection _SelectWithEventIdAndDifficulty(int eventId, int difficulty) {
		Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_TourLiveCorrection_EventId_Difficulty();
		if (query == null) {
			return null;
		}
		if (!query.BindInt(1, eventId)) {
			return null;
		}
		if (!query.BindInt(2, difficulty)) {
			return null;
		}
		MasterTourLiveCorrection.TourLiveCorrection value = null;
		if (query.Step()) {
			value = this._CreateOrmByQueryResultWithEventIdAndDifficulty(query, eventId, difficulty);
		}
		query.Reset();
		return value;
	}

	private MasterTourLiveCorrection.TourLiveCorrection _CreateOrmByQueryResultWithEventIdAndDifficulty(Sqlite3Plugin.PreparedQuery query, int eventId, int difficulty) {
		int _id = query.GetInt(0);
		int _scoreRate = query.GetInt(1);
		return new MasterTourLiveCorrection.TourLiveCorrection(_id, eventId, difficulty, _scoreRate);
	}

	public override void Unload() {
		// In list mode the dictionary is the only copy of the data, so clearing it would lose
		// every row. _notFounds is left as it is in both modes.
		if (!this._loadFromMemory) {
			this._lazyPrimaryKeyDictionary.Clear();
		}
	}
}
}
