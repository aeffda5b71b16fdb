/*
 * Holds the tour point reward master table as TourPointReward rows. The rows come either from an
 * in-memory ArrayList of string rows, all parsed up front, or from a MasterTourDatabase that is
 * queried on demand. Every lookup shares _lazyPrimaryKeyDictionary, keyed by id. Get, the event-id
 * queries and the full preload all add rows to it and reuse an object already cached for an id, so
 * each id maps to one shared instance. The dictionary property loads the whole table before
 * returning it. GetNextPointReward scans that full set for the nearest reward above a point total.
 * Unload empties the database-backed caches but keeps in-memory data.
 */
using System.Collections.Generic;
using SqliteUtil = Sqlite3Plugin;

// generated

namespace Stage
{
	public class MasterTourPointReward : AbstractMasterData
	{
		public const string TABLE_NAME = "tour_point_reward";

		/// <summary>
		/// One row whose nine fields are set only by the constructors and exposed through get-only
		/// properties.
		/// </summary>
		public class TourPointReward
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id
			{
				get { return _id; }
			}

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId
			{
				get { return _eventId; }
			}

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _needPoint;

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt needPoint
			{
				get { return _needPoint; }
			}

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort _rewardType;

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort rewardType
			{
				get { return _rewardType; }
			}

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId;

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId
			{
				get { return _rewardId; }
			}

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardValue;

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardValue
			{
				get { return _rewardValue; }
			}

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue1;

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue1
			{
				get { return _addValue1; }
			}

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue2;

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue2
			{
				get { return _addValue2; }
			}

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue3;

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue3
			{
				get { return _addValue3; }
			}

			/// <summary>
			/// Reads nine string columns in the order id, eventId, needPoint, rewardType, rewardId,
			/// rewardValue, addValue1, addValue2, addValue3. A non-numeric or out-of-range value
			/// makes Parse throw, and fewer than nine entries throws on indexing.
			/// </summary>
			public TourPointReward(string[] record)
			{
				this._id = int.Parse(record[0]);
				this._eventId = int.Parse(record[1]);
				this._needPoint = int.Parse(record[2]);
				this._rewardType = ushort.Parse(record[3]);
				this._rewardId = int.Parse(record[4]);
				this._rewardValue = int.Parse(record[5]);
				this._addValue1 = int.Parse(record[6]);
				this._addValue2 = int.Parse(record[7]);
				this._addValue3 = int.Parse(record[8]);
			}

			public TourPointReward(int id = 0, int eventId = 0, int needPoint = 0, ushort rewardType = 0, int rewardId = 0, int rewardValue = 0, int addValue1 = 0, int addValue2 = 0, int addValue3 = 0)
			{
				this._id = id;
				this._eventId = eventId;
				this._needPoint = needPoint;
				this._rewardType = rewardType;
				this._rewardId = rewardId;
				this._rewardValue = rewardValue;
				this._addValue1 = addValue1;
				this._addValue2 = addValue2;
				this._addValue3 = addValue3;
			}
		}



		// constructor
		public MasterTourPointReward(MasterTourDatabase db) : base(db)
		{
			// In database mode both caches start empty and _preloaded stays false, so rows are
			// fetched on demand and the first dictionary access reads the whole table.
			this._lazyPrimaryKeyDictionary =
				new Dictionary<int, TourPointReward>();
    
			this._dictionaryWithEventId = new Dictionary<int, List<TourPointReward> >();


			this._db = db;
		}

    
		// constructor
		public MasterTourPointReward(System.Collections.ArrayList list) : base(list)
		{
			// In memory mode each element of list is itself an ArrayList of strings, converted to
			// string[] and parsed into a row. A duplicate id makes Add throw.
			this._lazyPrimaryKeyDictionary =
				new Dictionary<int, TourPointReward>( list.Count );
				for (int i = 0, imax = list.Count; i < imax; i++) {
					TourPointReward t =
						new TourPointReward((string[])( (System.Collections.ArrayList)list[i] ).ToArray(typeof(string) ));
					this._lazyPrimaryKeyDictionary.Add((int)t.id, t);
				}
			
    
			this._dictionaryWithEventId = new Dictionary<int, List<TourPointReward> >();


			// Marking the data preloaded stops the dictionary property from calling
			// _ForcePreloadAllEntries, which needs _db, and makes Unload keep the rows.
			this._loadFromMemory = true;
			this._preloaded = true;
		}




		MasterTourDatabase _db;
		bool _loadFromMemory, _preloaded;
		/// <summary>
		/// Ids a database lookup has already failed to find; the set is created only on the first
		/// miss.
		/// </summary>
		System.Collections.Generic.HashSet<int> _notFounds;





		Dictionary<int, TourPointReward> _lazyPrimaryKeyDictionary;

		/// <summary>
		/// Returns the shared cache itself, so callers see rows added later, and any change they
		/// make affects every other lookup.
		/// </summary>
		public Dictionary<int, TourPointReward> dictionary {
			get {
				if (!this._preloaded)
					this._ForcePreloadAllEntries();
				return _lazyPrimaryKeyDictionary;
			}
		}

		// Select by primary key(s)
		public TourPointReward Get(int id)
		{
			int key = id;
			TourPointReward t = null;

			// A cached row is returned first. Without a database a miss is simply null. With a
			// database an id is queried only if it has not failed before. A null result is stored
			// in _notFounds and never retried, whether the row is absent, the statement is
			// unavailable or binding fails. A found row joins the cache.
			if ( !(this._lazyPrimaryKeyDictionary.TryGetValue(key, out t)) )
			{

				if (this._db == null) {

					t = null;
				}
				else
				{
					if (this._notFounds == null || !(this._notFounds.Contains(key)))
					{
						t = this._SelectOne(id);
						if (t == null)
						{
							if (this._notFounds == null)
							{
								this._notFounds = new System.Collections.Generic.HashSet<int>();
							}
							this._notFounds.Add(key);
						}
						else
						{
							this._lazyPrimaryKeyDictionary.Add(key, t);
						}
					}
				}
			}
			return t;
		}

		// Select one by primary key(s)
		private TourPointReward _SelectOne(int id)
		{
			
			// Binds id to parameter 1 and reads one row whose columns start at eventId, since the
			// caller supplies the id. Reset lets the prepared statement be reused by the next
			// call.
			SqliteUtil.PreparedQuery stmt = this._db.GetSelectQuery_TourPointReward();
			if (stmt == null)
			{
				return null;	
			}

			{
				if (!stmt.BindInt(1, id)) { return null; }
			}

			TourPointReward ret = null;
			// only fetch one record
			if (stmt.Step()) {
					// PRIMARY KEY(s) as arguments
					int _eventId = stmt.GetInt(0);
					int _needPoint = stmt.GetInt(1);
					ushort _rewardType = (ushort)stmt.GetInt(2);
					int _rewardId = stmt.GetInt(3);
					int _rewardValue = stmt.GetInt(4);
					int _addValue1 = stmt.GetInt(5);
					int _addValue2 = stmt.GetInt(6);
					int _addValue3 = stmt.GetInt(7);


				ret = new TourPointReward(id, _eventId, _needPoint, _rewardType, _rewardId, _rewardValue, _addValue1, _addValue2, _addValue3);
			}
			else
			{
				/* not found. key cannot be found in the table. */
			}
			stmt.Reset();
			return ret;
		}

		// Select with Index
		public TourPointReward GetWithEventIdOrderByIdAsc(int eventId)
		{
			TourPointReward ret = null;
			// Without a database, returns the first row with this eventId that enumerating the
			// cache yields, or null. With a database, it takes the first row of the event-id index
			// query. It then swaps that row for the cached object with the same id when one
			// exists.
			if (this._db == null)
			{
				ret = null;
				if (this._loadFromMemory)
				{
					foreach (System.Collections.Generic.KeyValuePair<int, TourPointReward> pair in this._lazyPrimaryKeyDictionary)
					{
					    if (pair.Value.eventId == eventId)
					    {
						    return pair.Value;
					    }
					}
				}
			}
			else
			{
				ret = this._SelectWithEventIdOrderByIdAsc(eventId);

				if (ret == null) {
					return null;
				}
				int key = ret.id;
				if (this._lazyPrimaryKeyDictionary.ContainsKey(key)) {
					ret = this._lazyPrimaryKeyDictionary[key];
				} else {
					this._lazyPrimaryKeyDictionary.Add(key, ret);
				}
			}

			return ret;
		}

		private TourPointReward _SelectWithEventIdOrderByIdAsc(int eventId)
		{	
			// Reads only the first row of the event-id index query; any further rows are ignored.
			SqliteUtil.PreparedQuery stmt = this._db.GetSelectQueryWithIndex_TourPointReward_EventId();
			if (stmt == null)
			{
				return null;	
			}

			{
				if (!stmt.BindInt(1, eventId)) { return null; }
			}

			TourPointReward ret = null;
			// only fetch one record
			if (stmt.Step()) {
				ret = this._CreateOrmByQueryResultWithEventIdOrderByIdAsc(stmt, eventId);
			}
			stmt.Reset();
			return ret;
		}

		// Select All with Index
		Dictionary<int, List<TourPointReward> > _dictionaryWithEventId;
		/// <summary>
		/// Results are cached per eventId, so only the first call for an event scans or queries,
		/// and later calls return that same list instance. An event with no rows caches an empty
		/// list rather than null.
		/// </summary>
		public List<TourPointReward> GetListWithEventIdOrderByIdAsc(int eventId)
		{
			int key = eventId;
			if (!this._dictionaryWithEventId.ContainsKey(key))
			{
				if (this._loadFromMemory)
				{
					List<TourPointReward> index = new List<TourPointReward>();
					foreach (System.Collections.Generic.KeyValuePair<int, TourPointReward> pair in this._lazyPrimaryKeyDictionary)
					{
					    if (pair.Value.eventId == eventId)
					    {
							index.Add(pair.Value);
					    }
					}
					// Sorts by id ascending, e.g. ids 7, 3, 5 become 3, 5, 7.
					index.Sort((x, y) => {return x.id - y.id;});
					this._dictionaryWithEventId.Add(key, index);
				}
				else
				{
					// A null list from a failed query is not cached, so a later call for this event
					// tries the query again.
					List<TourPointReward> list = this._ListSelectWithEventIdOrderByIdAsc(eventId);
					if (list == null)
					{
						return null;
					}
					this._dictionaryWithEventId.Add(key, list);
				}
			}

			return this._dictionaryWithEventId[key];
		}

		// this is utility function. empty list in -> null out. convenience function.
		public List<TourPointReward> MaybeListWithEventIdOrderByIdAsc(int eventId)
		{
			List<TourPointReward> list = this.GetListWithEventIdOrderByIdAsc(eventId);
			// Treats a null list from a failed query and an empty list alike, so callers need a
			// single null check.
			return (list != null && list.Count > 0) ? list : null;
		}

		/// <summary>
		/// Each row read is merged into the primary-key cache, reusing the existing object for a
		/// known id, so this list and Get hand out the same instances.
		/// </summary>
		private List<TourPointReward> _ListSelectWithEventIdOrderByIdAsc(int eventId)
		{
			List<TourPointReward> ret = new List<TourPointReward>();

			SqliteUtil.PreparedQuery stmt = this._db.GetSelectQueryWithIndex_TourPointReward_EventId();
			if (stmt == null)
			{
				return null;	
			}

			{
				if (!stmt.BindInt(1, eventId)) { return null; }
			}

			while (stmt.Step()) {
				TourPointReward orm = this._CreateOrmByQueryResultWithEventIdOrderByIdAsc(stmt, eventId);
				// add to PK index
				int key = orm.id;
				if (this._lazyPrimaryKeyDictionary.ContainsKey(key)) {
					orm = this._lazyPrimaryKeyDictionary[key];
				} else {
					this._lazyPrimaryKeyDictionary.Add(key, orm);
				}
				ret.Add(orm);
			}

			stmt.Reset();
			return ret;
		}

		// Create ORM by indexed query result
		private TourPointReward _CreateOrmByQueryResultWithEventIdOrderByIdAsc(SqliteUtil.PreparedQuery query, int eventId)
		{
			// The index query's columns start with id and leave out eventId, which is taken from
			// the argument instead.
			int _id = query.GetInt(0);
			int _needPoint = query.GetInt(1);
			ushort _rewardType = (ushort)query.GetInt(2);
			int _rewardId = query.GetInt(3);
			int _rewardValue = query.GetInt(4);
			int _addValue1 = query.GetInt(5);
			int _addValue2 = query.GetInt(6);
			int _addValue3 = query.GetInt(7);

			TourPointReward ret = new TourPointReward(_id, eventId, _needPoint, _rewardType, _rewardId, _rewardValue, _addValue1, _addValue2, _addValue3);
			return ret;
		}


		public override void Unload()
		{
			// Memory-mode data has no database to reload from, so it is kept.
			if (this._loadFromMemory) {
				// nothing to unload.
				return;
			}
			
			this._lazyPrimaryKeyDictionary.Clear();

			this._dictionaryWithEventId.Clear();

			// Clearing _preloaded makes the next dictionary access reload every row.
			this._preloaded = false;
		}


		private void _ForcePreloadAllEntries()
		{
			// preload all entries
			using( SqliteUtil.Query query = this._db.GetSelectAllQuery_TourPointReward() )
			{
				// Each row is read as id followed by the eight other columns in declaration order.
				while( query.Step() ) {
					// primary key
					int _id = query.GetInt(0);
					int _eventId = query.GetInt(1);
					int _needPoint = query.GetInt(2);
					ushort _rewardType = (ushort)query.GetInt(3);
					int _rewardId = query.GetInt(4);
					int _rewardValue = query.GetInt(5);
					int _addValue1 = query.GetInt(6);
					int _addValue2 = query.GetInt(7);
					int _addValue3 = query.GetInt(8);
					int key = _id; // assuming _id is INTEGER PRIMARY KEY
					TourPointReward value = new TourPointReward(_id, _eventId,  _needPoint,  _rewardType,  _rewardId,  _rewardValue,  _addValue1,  _addValue2,  _addValue3);
					// Ids already cached keep their existing object, so references handed out
					// earlier stay the ones in the cache.
					if (!this._lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						this._lazyPrimaryKeyDictionary.Add(key, value);
					}
				}
			}
			_preloaded = true;
		}
		
		
		/// <summary>
		/// 全報酬の中から次のもらえる報酬を出す
		/// (最後の報酬以降はnull)
		/// </summary>
		public TourPointReward GetNextPointReward( int point, bool storySkipFlag = false, int eventId = 0)
		{
			TourPointReward data = null;
			// An eventId of 0 means the event is taken from WorkDataManager's tour user data. If
			// that data is absent it stays 0, and rewards of every event are considered.
			if ( eventId == 0 && WorkDataManager.instance.tourUserData != null )
			{
				eventId = ( int )WorkDataManager.instance.tourUserData.tourUserData.eventId;
			}
			int diffMin = 0;
			// Goes through the dictionary property, which in database mode loads every row before
			// the scan.
			foreach ( var reward in this.dictionary )
			{
				// 指定イベントIDの報酬じゃなかったらスキップ
				if ( eventId != 0 && ( int )reward.Value.eventId != eventId )
				{
					continue;
				}
				
				// ストーリースキップ可能フラグがONで報酬タイプが9だったらスキップ
				if ( storySkipFlag
				     && ( ushort )reward.Value.rewardType == 9)
				{
					continue;
				}
				
				// Rewards at or below point are skipped, so every remaining subPoint is positive
				// and a diffMin of 0 can mean nothing has been chosen yet.
				if ( ( int )reward.Value.needPoint <= point )
				{
					continue;
				}
				
				// Example: with point 120 and needPoints 100, 150 and 300, the 100 reward is
				// skipped. The 150 reward (gap 30) beats the 300 reward (gap 180) and is returned.
				// With point 300 or more the result is null.
				int subPoint = ( int )reward.Value.needPoint - point;
				
				// 最小値を設定
				if ( diffMin == 0 || diffMin > subPoint )
				{
					// The strict comparison keeps the first reward enumerated when two have the
					// same gap.
					diffMin = subPoint;
					data = reward.Value;
				}
			}
			return data;
		}
	}
}
