/*
 * Serves rows of the leader_boost_rate table by id and by event id, either from a string table
 * parsed up front or lazily from a SQLite database. All lookups share _lazyPrimaryKeyDictionary,
 * so a row read by any query is stored once and later queries hand out that same instance.
 * Per-event lists are cached in _dictionaryWithEventId. The dictionary property loads the whole
 * table on first use when it was not preloaded. Unload resets these caches and the preload flag
 * for database-backed instances, so the next access reads the database again.
 */
#pragma warning disable 413 // The as with a reference that could be never null

using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// 単一テーブルとして取り出すためのクラス
	/// </summary>
	public class MasterLeaderBoostRate : AbstractMasterData
	{
		public const string TABLE_NAME = "leader_boost_rate";

		private MasterEventDatabase _db;
		private bool _loadFromMemory;
		/// <summary>
		/// False only for a database-backed instance that has not yet loaded every row; the
		/// dictionary property checks it before returning the full cache.
		/// </summary>
		private bool _preloaded;

		private HashSet<Int32> _notFounds;
		private Dictionary<Int32, LeaderBoostRate> _lazyPrimaryKeyDictionary;
		/// <summary>
		/// Maps an event id to the list last returned for it; an empty list is cached too, so an
		/// event with no rows is not queried again.
		/// </summary>
		private Dictionary<Int32, List<LeaderBoostRate>> _dictionaryWithEventId;

		public MasterLeaderBoostRate (MasterEventDatabase db)
			: base(db)
		{
			this._lazyPrimaryKeyDictionary = new Dictionary<Int32, LeaderBoostRate> ();
			this._dictionaryWithEventId = new Dictionary<Int32, List<LeaderBoostRate>> ();
			this._db = db;
		} 
		public MasterLeaderBoostRate (ArrayList list)
				: base(list)
		{
			this._lazyPrimaryKeyDictionary = new Dictionary<Int32, LeaderBoostRate> (list.Count);
			this._dictionaryWithEventId = new Dictionary<Int32, List<LeaderBoostRate>> ();

			Int32 i = 0;
			Int32 count = list.Count;
			while (i < count) {
				// Each row is an ArrayList of strings; a repeated id makes Dictionary.Add throw,
				// so ids in the list must be unique.
				LeaderBoostRate entity = new LeaderBoostRate((String[])((ArrayList)list [i]).ToArray (typeof(String)));
				Int32 key = entity.id;
				this._lazyPrimaryKeyDictionary.Add (key, entity);
				++i;
			}

			// 下の二つはMasterEnemyStageLevelに対応できないので、初期化時にすべて読み込む以外には使わない方が良いです。
			// 言語マスターなどの場合は初期化時に全て読み込んでもよい
			this._loadFromMemory = true;
			this._preloaded = true;
		}

		public Dictionary<Int32, LeaderBoostRate> dictionary {
			get {
				if (!this._preloaded) {
					// Reads every row through the select-all query, so the first access can be
					// costly, but later accesses return the cache directly.
					this._ForcePreloadAllEntries ();
				}
				return this._lazyPrimaryKeyDictionary;
			}
		}

		/// <summary>
		/// 文書上のプライマリキーで取得する
		/// </summary>
		public LeaderBoostRate Get(Int32 id)
		{
			Int32 key = id;

			LeaderBoostRate entity;
			if (!this._lazyPrimaryKeyDictionary.TryGetValue (key, out entity)) {
				// Without a database a miss is final, and null is returned whether or not the
				// table was loaded from memory.
				if (this._db == null) {
					entity = null;
					if (this._loadFromMemory) {
						return entity;
					}
				} else if (this._notFounds != null && this._notFounds.Contains (key)) {
					// nop 1
				} else {
					entity = this._SelectOne (id);
					if (entity == null) {
						if (this._notFounds == null) {
							this._notFounds = new HashSet<Int32> ();
						}
						this._notFounds.Add (key);
					} else {
						this._lazyPrimaryKeyDictionary.Add (key, entity);
					}
				}
			}
			return entity;
		}

		private LeaderBoostRate _SelectOne(Int32 id)
		{
			Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQuery_LeaderBoostRate ();
			if (query == null) {
				return null;
			}
			if (!query.BindInt (1, id)) {
				return null;
			}

			LeaderBoostRate entity = null;
			if (query.Step ()) {
							
				// The id comes from the argument; columns 0 to 3 are event id, life max, life min
				// and boost rate.
				Int32 colId = id;
				Int32 colEventId = query.GetInt(0);
				Int32 colLifeMax = query.GetInt(1);
				Int32 colLifeMin = query.GetInt(2);
				Int32 colBoostRate = query.GetInt(3);

				entity = new LeaderBoostRate(
					colId,
					colEventId,
					colLifeMax,
					colLifeMin,
					colBoostRate
				);

			} else {
				entity = null;
			}
			// Reset lets the same prepared query be bound and stepped again by later lookups.
			query.Reset ();
			return entity;
		}

		public LeaderBoostRate GetWithEventIdOrderByIdAsc(Int32 eventId)
		{
			LeaderBoostRate entity;

			if (this._db == null) {
				entity = null;
				if (this._loadFromMemory) {
					// Returns the first match in dictionary enumeration order and null when no row
					// has this event id.
					foreach (KeyValuePair<Int32, LeaderBoostRate> pair in this._lazyPrimaryKeyDictionary) {
						if (pair.Value.eventId == eventId) {
							return pair.Value;
						}
					}
				}
			} else {
				entity = this._SelectWithEventIdOrderByIdAsc(eventId);
				if (entity != null) {
					Int32 key = entity.id;
					// If this id was already cached, the cached object replaces the new one so
					// callers keep sharing one instance per id.
					if (this._lazyPrimaryKeyDictionary.ContainsKey(key)) {
						entity = this._lazyPrimaryKeyDictionary[key];
					} else {
						this._lazyPrimaryKeyDictionary.Add(key, entity);
					}
				}
			}

			return entity;
		}

		private LeaderBoostRate _SelectWithEventIdOrderByIdAsc(Int32 eventId)
		{
			// This event-id query shares one prepared statement with
			// _ListSelectWithEventIdOrderByIdAsc, and both reset it before returning a result.
			Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_LeaderBoostRate_EventId ();
			if (query == null) {
				return null;
			}
			if (!query.BindInt (1, eventId)) {
				return null;
			}

			LeaderBoostRate entity = null;
			if (query.Step ()) {
				entity = this._CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId );
			}
			query.Reset ();
			return entity;
		}

		public List<LeaderBoostRate> GetListWithEventIdOrderByIdAsc(Int32 eventId)
		{
			Int32 key = eventId;
			if (!this._dictionaryWithEventId.ContainsKey(key)) {
				if (this._loadFromMemory) {
					List<LeaderBoostRate> list = new List<LeaderBoostRate>();
					foreach (KeyValuePair<Int32, LeaderBoostRate> pair in this._lazyPrimaryKeyDictionary) {
						if (pair.Value.eventId == eventId) {
							list.Add (pair.Value);
						}
					}
					// Orders by ascending id: for ids 7 and 3 the result 7 - 3 = 4 is positive, so
					// 3 comes first.
					list.Sort((LeaderBoostRate x, LeaderBoostRate y) => {
						return x.id - y.id;
					});
					this._dictionaryWithEventId.Add(key, list);
				} else {
					// The query result is cached per eventId, whether it holds rows or is empty,
					// but not when it is null because the query could not be prepared or bound.
					List<LeaderBoostRate> list = this._ListSelectWithEventIdOrderByIdAsc(eventId);
					if (list == null) {
						return null;
					}
					this._dictionaryWithEventId.Add(key, list);
				}
			}
            // The cached list object itself is returned, so a caller that changes it changes what
            // later calls for this event id return.
            return this._dictionaryWithEventId[key];
		}

		public List<LeaderBoostRate> MaybeListWithEventIdOrderByIdAsc(Int32 eventId)
		{
			List<LeaderBoostRate> list = this.GetListWithEventIdOrderByIdAsc (eventId);
			// Turns both an empty list and a failed query into null, so callers need only one
			// check.
			return (list != null && list.Count > 0) ? list : null;
		}

		private List<LeaderBoostRate> _ListSelectWithEventIdOrderByIdAsc(Int32 eventId)
		{
			List<LeaderBoostRate> list = new List<LeaderBoostRate>();
			Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_LeaderBoostRate_EventId ();
			if (query == null) {
				return null;
			}
			if (!query.BindInt (1, eventId)) {
				return null;
			}

			// Every row stepped is also put into the primary-key cache, and rows already there are
			// replaced by their cached instance.
			while (query.Step ()) {
				LeaderBoostRate entity = this._CreateOrmByQueryResultWithEventIdOrderByIdAsc ( query, eventId );
				Int32 key = entity.id;
				if (this._lazyPrimaryKeyDictionary.ContainsKey (key)) {
					entity = this._lazyPrimaryKeyDictionary [key];
				} else {
					this._lazyPrimaryKeyDictionary.Add(key, entity);
				}
				list.Add(entity);
			}
			query.Reset ();
			return list;
		}

		private LeaderBoostRate _CreateOrmByQueryResultWithEventIdOrderByIdAsc(Sqlite3Plugin.PreparedQuery query, Int32 eventId )
		{
			Int32 colId = query.GetInt(0);
			// With this query the event id is taken from the argument, and columns 0 to 3 are id,
			// life max, life min and boost rate.
			Int32 colEventId = eventId;
			Int32 colLifeMax = query.GetInt(1);
			Int32 colLifeMin = query.GetInt(2);
			Int32 colBoostRate = query.GetInt(3);

			return new LeaderBoostRate(
					colId,
					colEventId,
					colLifeMax,
					colLifeMin,
					colBoostRate
				);

		}

		public override void Unload ()
		{
			if (!this._loadFromMemory) {
				this._lazyPrimaryKeyDictionary.Clear ();
				this._dictionaryWithEventId.Clear();
				// Clearing the flag makes the next dictionary access reload the full table.
				this._preloaded = false;
			}
		}
		// 指定したイベントIDに一致するLeaderBoostRateの一覧
		public List<LeaderBoostRate> GetLeaderBoostList(int eventId)
		{
			var list = new List<LeaderBoostRate>();
			// Goes through the dictionary property, so on a database-backed instance the first
			// call loads every row. It returns a new unsorted list each time, which is empty when
			// nothing matches.
			foreach (var mappingData in this.dictionary) {
				if (mappingData.Value.eventId == eventId) {
					list.Add (mappingData.Value);
				}
			}
			return list;
		}


		private void _ForcePreloadAllEntries(){
			// The select-all query returns columns in table order: id, event id, life max, life
			// min, boost rate; the using block disposes the query after the last row.
			using (Sqlite3Plugin.Query query = this._db.GetSelectAllQuery_LeaderBoostRate ()) {
				while (query.Step ()) {		
					Int32 colId = query.GetInt(0);
					Int32 colEventId = query.GetInt(1);
					Int32 colLifeMax = query.GetInt(2);
					Int32 colLifeMin = query.GetInt(3);
					Int32 colBoostRate = query.GetInt(4);
					Int32 key = colId;

					LeaderBoostRate entity = new LeaderBoostRate(
						colId,
						colEventId,
						colLifeMax,
						colLifeMin,
						colBoostRate
					);
					// Rows already cached keep their existing instance, so objects handed out
					// earlier stay the ones in the cache.
					if (!_lazyPrimaryKeyDictionary.ContainsKey (key)) {
						this._lazyPrimaryKeyDictionary.Add (key, entity);
					}
				}
			}
			this._preloaded = true;

		}
		/// <summary>
		/// ORマッピング用クラス
		/// </summary>
		public class LeaderBoostRate
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id{ get { return this._id; } }

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId{ get { return this._eventId; } }

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _lifeMax;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt lifeMax{ get { return this._lifeMax; } }

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _lifeMin;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt lifeMin{ get { return this._lifeMin; } }

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _boostRate;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt boostRate{ get { return this._boostRate; } }

			/// <summary>
			/// Initializes a new instance of the <see cref="LeaderBoostRate"/> class. オンメモリ展開用
			/// </summary>
			public LeaderBoostRate(String[] record)
			{
				// Record fields 0 to 4 map in order to id, event id, life max, life min and boost
				// rate, and Int32.Parse throws on text that is not an integer.
				this._id = Int32.Parse( record[0] );
				this._eventId = Int32.Parse( record[1] );
				this._lifeMax = Int32.Parse( record[2] );
				this._lifeMin = Int32.Parse( record[3] );
				this._boostRate = Int32.Parse( record[4] );

			}

			/// <summary>
			/// Initializes a new instance of the <see cref="LeaderBoostRate"/> class. SQLite用
			/// </summary>
			public LeaderBoostRate(Int32 id = 0, Int32 eventId = 0, Int32 lifeMax = 0, Int32 lifeMin = 0, Int32 boostRate = 0)
			{
				this._id = id;
				this._eventId = eventId;
				this._lifeMax = lifeMax;
				this._lifeMin = lifeMin;
				this._boostRate = boostRate;

			}
		}
	}
}
