/*
 * Provides two read-only master tables, leader skill boost rates and party data, whose row objects
 * hold every field as an ObscuredInt behind getter-only properties. Each table is built either
 * from a MasterPartyDatabase, where rows are fetched on demand through prepared SQLite queries and
 * cached by primary key, or from an ArrayList of string rows that are all parsed up front. Lookups
 * check the primary-key dictionary first, and database-backed tables then query, caching a hit or
 * remembering a miss. Unload empties the caches of database-backed tables only, so their next
 * lookup queries again.
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    /// <summary>
    /// Table of boost rates keyed by id, also searchable by position through a prepared index query
    /// or a scan of the in-memory rows.
    /// </summary>
    public class MasterLeaderSkillBoostRate : AbstractMasterData
    {
        public const string TABLE_NAME = "leader_skill_boost_rate";

        //--------------------------------
        // ORM
        //--------------------------------
        public class LeaderSkillBoostRate
        {
            /// <summary>
            /// Backing fields are written only by the constructors, so a row never changes after it
            /// is cached.
            /// </summary>
            protected @ObscuredInt _id;
            public @ObscuredInt id
            {
                get
                {
                    return this._id;
                }
            }

            protected @ObscuredInt _position;
            public @ObscuredInt position
            {
                get
                {
                    return this._position;
                }
            }

            protected @ObscuredInt _leaderSkillId;
            public @ObscuredInt leaderSkillId
            {
                get
                {
                    return this._leaderSkillId;
                }
            }

            protected @ObscuredInt _rarity;
            public @ObscuredInt rarity
            {
                get
                {
                    return this._rarity;
                }
            }

            protected @ObscuredInt _boostRate;
            public @ObscuredInt boostRate
            {
                get
                {
                    return this._boostRate;
                }
            }

            /// <summary>
            /// Builds a row from one string record in column order id, position, leaderSkillId,
            /// rarity, boostRate; int.Parse throws on non-numeric text and a record shorter than
            /// five entries throws IndexOutOfRangeException.
            /// </summary>
            public /* real ctor */ LeaderSkillBoostRate(string[] @record)
            {
                this._id = (@ObscuredInt)int.Parse(@record[0]);
                this._position = (@ObscuredInt)int.Parse(@record[1]);
                this._leaderSkillId = (@ObscuredInt)int.Parse(@record[2]);
                this._rarity = (@ObscuredInt)int.Parse(@record[3]);
                this._boostRate = (@ObscuredInt)int.Parse(@record[4]);
            }

            /// <summary>
            /// Used by the query paths, which read columns as ints and pass them by position;
            /// omitted arguments default to zero.
            /// </summary>
            public /* ctor for insert */ LeaderSkillBoostRate(
                int id = 0,
                int position = 0,
                int leaderSkillId = 0,
                int rarity = 0,
                int boostRate = 0)
            {
                this._id = (@ObscuredInt)id;
                this._position = (@ObscuredInt)position;
                this._leaderSkillId = (@ObscuredInt)leaderSkillId;
                this._rarity = (@ObscuredInt)rarity;
                this._boostRate = (@ObscuredInt)boostRate;
            }

        } // end of class leaderskillboostrate

        //--------------------------------
        // Master database
        //--------------------------------
        private MasterPartyDatabase _db;
        /// <summary>
        /// Set only by the list constructor; it makes the position lookups scan the cached rows
        /// instead of querying.
        /// </summary>
        private bool _loadFromMemory;
        /// <summary>
        /// True once every row is in the dictionary, so the dictionary property can skip the full
        /// select.
        /// </summary>
        private bool _preloaded;
        /// <summary>
        /// Negative cache of ids that a query returned no row for, created on the first miss so Get
        /// does not query them again.
        /// </summary>
        private System.Collections.Generic.HashSet<int> _notFounds;

        /// <summary>
        /// Primary-key cache; every path that builds a row checks it first and reuses the cached
        /// instance, so one id maps to one object.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, LeaderSkillBoostRate> _lazyPrimaryKeyDictionary;

        /// <summary>
        /// Database-backed mode starts with empty caches and fills them lazily.
        /// </summary>
        public MasterLeaderSkillBoostRate(MasterPartyDatabase db) : base (db)
        {
            this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, LeaderSkillBoostRate>();
            this._dictionaryWithPosition = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<LeaderSkillBoostRate>>();
            this._db = db;
        }

        /// <summary>
        /// Each element of the list must itself be an ArrayList of strings; a repeated id makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public MasterLeaderSkillBoostRate(System.Collections.ArrayList list) : base (list)
        {
            this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, MasterLeaderSkillBoostRate.LeaderSkillBoostRate>(list.Count);
            this._dictionaryWithPosition = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<LeaderSkillBoostRate>>();
            for (int i = 0, count = list.Count; i < count; i++)
            {
                LeaderSkillBoostRate orm = new LeaderSkillBoostRate((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
                int key = (int)orm.id;
                this._lazyPrimaryKeyDictionary.Add(key, orm);
            }
            this._loadFromMemory = true;
            this._preloaded = true;
        }

        /// <summary>
        /// Loads all rows on first access for database-backed tables; the returned dictionary is
        /// the live cache, not a copy.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, LeaderSkillBoostRate> dictionary
        {
            get
            {
                if (!this._preloaded)
                    _ForcePreloadAllEntries();
                return this._lazyPrimaryKeyDictionary;
            }
        }

        /// <summary>
        /// Returns null when no row exists, when there is no database, or when the id is already in
        /// the negative cache.
        /// </summary>
        public LeaderSkillBoostRate Get(int id)
        {
            int key = id;
            LeaderSkillBoostRate orm;
            if (!this._lazyPrimaryKeyDictionary.TryGetValue(key, out orm))
            {
                // A list-built table holds all rows already, so a cache miss means the id does not
                // exist.
                if (this._db == null)
                {
                    orm = null;
                }
                else if (this._notFounds == null || !this._notFounds.Contains(key))
                {
                    // Only a query that returns no row marks the id as missing.
                    orm = this._SelectOne(id);
                    if (orm == null)
                    {
                        if (this._notFounds == null)
                            this._notFounds = new System.Collections.Generic.HashSet<int>();
                        this._notFounds.Add(key);
                    }
                    else
                        this._lazyPrimaryKeyDictionary.Add(key, orm);
                }
            }
            return orm;
        }

        /// <summary>
        /// The id is bound to parameter 1 and is not read back; the result columns start at
        /// position.
        /// </summary>
        private LeaderSkillBoostRate _SelectOne(int id)
        {
            var query = this._db.GetSelectQuery_LeaderSkillBoostRate();
            if (query == null)
                return null;
            // A failed bind returns before Step and Reset.
            if (!query.BindInt(1, id))
                return null;
            LeaderSkillBoostRate orm = null;
            if (query.Step())
            {
                // Result columns 0 to 3 are position, leaderSkillId, rarity and boostRate; the id
                // comes from the argument.
                int field_position = query.GetInt(0);
                int field_leaderSkillId = query.GetInt(1);
                int field_rarity = query.GetInt(2);
                int field_boostRate = query.GetInt(3);
                orm = new LeaderSkillBoostRate(
                    id,
                    field_position,
                    field_leaderSkillId,
                    field_rarity,
                    field_boostRate);
            }
            // Resets the prepared statement so the next call can bind and step it again.
            query.Reset();
            return orm;
        }

        /// <summary>
        /// Returns one row for a position or null; the database path takes the first row of the
        /// index query, and the memory path returns the first match while enumerating the
        /// dictionary.
        /// </summary>
        public LeaderSkillBoostRate GetWithPositionOrderByPositionAsc(int position)
        {
            LeaderSkillBoostRate orm;
            if (this._db == null)
            {
                orm = null;
                // A table built with a null database and no list finds nothing here.
                if (this._loadFromMemory)
                    foreach (System.Collections.Generic.KeyValuePair<int, LeaderSkillBoostRate> entry in this._lazyPrimaryKeyDictionary)
                        if ((int)entry.Value.position == position)
                            return entry.Value;
            }
            else
            {
                orm = this._SelectWithPositionOrderByPositionAsc(position);
                if (orm != null)
                {
                    // Swaps in the cached instance when the id is already known, otherwise caches
                    // the new row so Get returns the same object.
                    int key = (int)orm.id;
                    if (this._lazyPrimaryKeyDictionary.ContainsKey(key))
                        orm = this._lazyPrimaryKeyDictionary[key];
                    else
                        this._lazyPrimaryKeyDictionary.Add(key, orm);
                }
            }
            return orm;
        }

        /// <summary>
        /// Steps once, so only the first row matching the position is built.
        /// </summary>
        private LeaderSkillBoostRate _SelectWithPositionOrderByPositionAsc(int position)
        {
            var query = this._db.GetSelectQueryWithIndex_LeaderSkillBoostRate_Position();
            if (query == null)
                return null;
            if (!query.BindInt(1, position))
                return null;
            LeaderSkillBoostRate orm = null;
            if (query.Step())
                orm = this._CreateOrmByQueryResultWithPositionOrderByPositionAsc(query, position);
            query.Reset();
            return orm;
        }

        /// <summary>
        /// Cache of position to row list; a position with no rows caches an empty list.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<LeaderSkillBoostRate>> _dictionaryWithPosition;
        /// <summary>
        /// Returns the cached list instance itself, so changes a caller makes to it change what
        /// later calls see.
        /// </summary>
        public System.Collections.Generic.List<LeaderSkillBoostRate> GetListWithPositionOrderByPositionAsc(int position)
        {
            int key = position;
            if (!this._dictionaryWithPosition.ContainsKey(key))
            {
                // Filters the preloaded rows by position and sorts them by position ascending
                // before caching the list.
                if (this._loadFromMemory)
                {
                    System.Collections.Generic.List<LeaderSkillBoostRate> list = new System.Collections.Generic.List<LeaderSkillBoostRate>();
                    foreach (System.Collections.Generic.KeyValuePair<int, LeaderSkillBoostRate> entry in this._lazyPrimaryKeyDictionary)
                        if ((int)entry.Value.position == position)
                            list.Add(entry.Value);
                    // Comparison by subtraction gives negative, zero or positive for the Sort
                    // delegate.
                    list.Sort((x, y) => { return (int)x.position - (int)y.position; } );
                    this._dictionaryWithPosition.Add(key, list);
                }
                else
                {
                    System.Collections.Generic.List<LeaderSkillBoostRate> list = this._ListSelectWithPositionOrderByPositionAsc(position);
                    // A query failure is not cached, so the next call for this position tries the
                    // query again.
                    if (list == null)
                        return null;
                    this._dictionaryWithPosition.Add(key, list);
                }
            }
            return this._dictionaryWithPosition[key];
        }

        /// <summary>
        /// Like GetListWithPositionOrderByPositionAsc but returns null for an empty list as well as
        /// for a failed query, so callers need only a null check.
        /// </summary>
        public System.Collections.Generic.List<LeaderSkillBoostRate> MaybeListWithPositionOrderByPositionAsc(int position)
        {
            var list = this.GetListWithPositionOrderByPositionAsc(position);
            return (list != null && list.Count > 0 ? list : null);
        }

        /// <summary>
        /// Builds every row matching the position, in the order the index query returns them.
        /// </summary>
        private System.Collections.Generic.List<LeaderSkillBoostRate> _ListSelectWithPositionOrderByPositionAsc(int position)
        {
            // The list is created before the query checks, but null rather than an empty list is
            // returned when the query cannot be prepared or bound.
            System.Collections.Generic.List<LeaderSkillBoostRate> list = new System.Collections.Generic.List<LeaderSkillBoostRate>();
            var query = this._db.GetSelectQueryWithIndex_LeaderSkillBoostRate_Position();
            if (query == null)
                return null;
            if (!query.BindInt(1, position))
                return null;
            while (query.Step())
            {
                // Each row is replaced by any cached instance with the same id, or cached, keeping
                // list entries identical to what Get returns.
                LeaderSkillBoostRate orm = this._CreateOrmByQueryResultWithPositionOrderByPositionAsc(query, position);
                int key = (int)orm.id;
                if (this._lazyPrimaryKeyDictionary.ContainsKey(key))
                    orm = this._lazyPrimaryKeyDictionary[key];
                else
                    this._lazyPrimaryKeyDictionary.Add(key, orm);
                list.Add(orm);
            }
            query.Reset();
            return list;
        }
        /// <summary>
        /// Maps the index query columns 0 to 3 to id, leaderSkillId, rarity and boostRate; the
        /// position column is not selected and comes from the bound argument.
        /// </summary>
        private LeaderSkillBoostRate _CreateOrmByQueryResultWithPositionOrderByPositionAsc(Sqlite3Plugin.PreparedQuery query, int position)
        {
            int field_id = query.GetInt(0);
            int field_leaderSkillId = query.GetInt(1);
            int field_rarity = query.GetInt(2);
            int field_boostRate = query.GetInt(3);
            return new LeaderSkillBoostRate(
                    field_id,
                    position,
                    field_leaderSkillId,
                    field_rarity,
                    field_boostRate);
        }

        /// <summary>
        /// List-built tables keep their rows because they have no source to reload from;
        /// database-backed tables clear both caches and the preload flag so the dictionary property
        /// reloads.
        /// </summary>
        public override void Unload()
        {
            if (!this._loadFromMemory)
            {
                this._lazyPrimaryKeyDictionary.Clear();
                this._dictionaryWithPosition.Clear();
                this._preloaded = false;
            }
        }

        /// <summary>
        /// Runs the select-all query with columns in record order, id first; the using block
        /// disposes the query when done.
        /// </summary>
        private void _ForcePreloadAllEntries()
        {
            using (var query = this._db.GetSelectAllQuery_LeaderSkillBoostRate())
            {
                while (query.Step())
                {
                    int field_id = query.GetInt(0);
                    int field_position = query.GetInt(1);
                    int field_leaderSkillId = query.GetInt(2);
                    int field_rarity = query.GetInt(3);
                    int field_boostRate = query.GetInt(4);
                    int key = field_id;
                    LeaderSkillBoostRate orm = new LeaderSkillBoostRate(
                        field_id,
                        field_position,
                        field_leaderSkillId,
                        field_rarity,
                        field_boostRate);
                    // Rows already cached stay as they are, so instances handed out earlier remain
                    // the ones stored.
                    if (!this._lazyPrimaryKeyDictionary.ContainsKey(key))
                        this._lazyPrimaryKeyDictionary.Add(key, orm);
                }
            }
            // Set after the loop, so the full select runs at most once until Unload.
            this._preloaded = true;
        }

    } // end of master

    /// <summary>
    /// Table of party settings keyed by eventId, with the same cache-then-query Get as the boost
    /// rate table but no position lookups or preload.
    /// </summary>
    public class MasterPartyData : AbstractMasterData
    {
        public const string TABLE_NAME = "party_data";
     
        //--------------------------------
        // ORM
        //--------------------------------
        public class PartyData
        {
            protected @ObscuredInt _eventId;
            public @ObscuredInt eventId
            {
                get
                {
                    return this._eventId;
                }
            }

            protected @ObscuredInt _cuteProbability;
            public @ObscuredInt cuteProbability
            {
                get
                {
                    return this._cuteProbability;
                }
            }

            protected @ObscuredInt _coolProbability;
            public @ObscuredInt coolProbability
            {
                get
                {
                    return this._coolProbability;
                }
            }

            protected @ObscuredInt _passionProbability;
            public @ObscuredInt passionProbability
            {
                get
                {
                    return this._passionProbability;
                }
            }

            protected @ObscuredInt _allProbability;
            public @ObscuredInt allProbability
            {
                get
                {
                    return this._allProbability;
                }
            }

            /// <summary>
            /// Holds stamina per difficulty; indexes 0 to 3 are filled by the parser hook and index
            /// 4 is never written by the constructors.
            /// </summary>
            private @ObscuredInt[] _stamina = new @ObscuredInt[5];
            /// <summary>
            /// Indexes by the enum value minus one; for example a difficulty whose value is 1 reads
            /// index 0, the debut stamina, while a value of 0 or above 5 throws
            /// IndexOutOfRangeException.
            /// </summary>
            public @ObscuredInt GetStamina(LiveDefine.eLiveDifficulty difficulty)
            {
                return this._stamina[(int)difficulty - 1];
            }
                
            protected @ObscuredInt _centerBoostRate;
            public @ObscuredInt centerBoostRate
            {
                get
                {
                    return this._centerBoostRate;
                }
            }

            protected @ObscuredInt _singerBoostRate;
            public @ObscuredInt singerBoostRate
            {
                get
                {
                    return this._singerBoostRate;
                }
            }

            protected @ObscuredInt _dancerBoostRate;
            public @ObscuredInt dancerBoostRate
            {
                get
                {
                    return this._dancerBoostRate;
                }
            }

            protected @ObscuredInt _actorBoostRate;
            public @ObscuredInt actorBoostRate
            {
                get
                {
                    return this._actorBoostRate;
                }
            }


            /// <summary>
            /// Record columns 0 to 12 are eventId, the four probabilities, four staminas in order
            /// debut, regular, pro, master, then the four boost rates.
            /// </summary>
            public /* real ctor */ PartyData(string[] @record)
            {
                this._eventId = (@ObscuredInt)int.Parse(@record[0]);
                this._cuteProbability = (@ObscuredInt)int.Parse(@record[1]);
                this._coolProbability = (@ObscuredInt)int.Parse(@record[2]);
                this._passionProbability = (@ObscuredInt)int.Parse(@record[3]);
                this._allProbability = (@ObscuredInt)int.Parse(@record[4]);
                // The stamina columns are parsed into locals because the hook stores them in the
                // array rather than in fields.
                int _stamina_staminaDebut = int.Parse(@record[5]);
                int _stamina_staminaRegular = int.Parse(@record[6]);
                int _stamina_staminaPro = int.Parse(@record[7]);
                int _stamina_staminaMaster = int.Parse(@record[8]);
                this._centerBoostRate = (@ObscuredInt)int.Parse(@record[9]);
                this._singerBoostRate = (@ObscuredInt)int.Parse(@record[10]);
                this._dancerBoostRate = (@ObscuredInt)int.Parse(@record[11]);
                this._actorBoostRate = (@ObscuredInt)int.Parse(@record[12]);

                // The hook takes its stamina arguments in a different order from the record
                // columns; they are passed by matching name, so reordering either list must keep
                // names aligned.
                this.ParserHook_staminaDebut_staminaMaster_staminaPro_staminaRegular(_stamina_staminaDebut, _stamina_staminaMaster, _stamina_staminaPro, _stamina_staminaRegular);
            }

            /// <summary>
            /// The stamina array already exists from its field initializer when the body runs, so
            /// the hook can fill it.
            /// </summary>
            public /* ctor for insert */ PartyData(
                int eventId = 0,
                int cuteProbability = 0,
                int coolProbability = 0,
                int passionProbability = 0,
                int allProbability = 0,
                int staminaDebut = 0,
                int staminaRegular = 0,
                int staminaPro = 0,
                int staminaMaster = 0,
                int centerBoostRate = 0,
                int singerBoostRate = 0,
                int dancerBoostRate = 0,
                int actorBoostRate = 0)
            {
                this._eventId = (@ObscuredInt)eventId;
                this._cuteProbability = (@ObscuredInt)cuteProbability;
                this._coolProbability = (@ObscuredInt)coolProbability;
                this._passionProbability = (@ObscuredInt)passionProbability;
                this._allProbability = (@ObscuredInt)allProbability;
                this._centerBoostRate = (@ObscuredInt)centerBoostRate;
                this._singerBoostRate = (@ObscuredInt)singerBoostRate;
                this._dancerBoostRate = (@ObscuredInt)dancerBoostRate;
                this._actorBoostRate = (@ObscuredInt)actorBoostRate;
                this.ParserHook_staminaDebut_staminaMaster_staminaPro_staminaRegular(staminaDebut, staminaMaster, staminaPro, staminaRegular);
            }

            /// <summary>
            /// Fixes the array layout: index 0 debut, 1 regular, 2 pro, 3 master, matching
            /// GetStamina's difficulty minus one.
            /// </summary>
            protected void ParserHook_staminaDebut_staminaMaster_staminaPro_staminaRegular(int staminaDebut, int staminaMaster, int staminaPro, int staminaRegular)
            {
                this._stamina[0] = (@ObscuredInt)staminaDebut;
                this._stamina[1] = (@ObscuredInt)staminaRegular;
                this._stamina[2] = (@ObscuredInt)staminaPro;
                this._stamina[3] = (@ObscuredInt)staminaMaster;
            }
              
		} // end of class partydata

        //--------------------------------
        // Master database
        //--------------------------------
        private MasterPartyDatabase _db;
        /// <summary>
        /// Set only by the list constructor; Unload then keeps the rows.
        /// </summary>
        private bool _loadFromMemory;
        /// <summary>
        /// Event ids a query found no row for, so Get does not query them again.
        /// </summary>
        private System.Collections.Generic.HashSet<int> _notFounds;
        
        /// <summary>
        /// Primary-key cache by eventId, filled eagerly from a list or lazily from queries.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, PartyData> _lazyPrimaryKeyDictionary;

        public MasterPartyData(MasterPartyDatabase db) : base (db)
        {
            this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, PartyData>();
            this._db = db;
        }

        /// <summary>
        /// Each list element must be an ArrayList of strings; a repeated eventId makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public MasterPartyData(System.Collections.ArrayList list) : base (list)
        {
            this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, MasterPartyData.PartyData>(list.Count);
            for (int i = 0, count = list.Count; i < count; i++)
            {
                PartyData orm = new PartyData((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
                int key = (int)orm.eventId;
                this._lazyPrimaryKeyDictionary.Add(key, orm);
            }
            this._loadFromMemory = true;
        }

		/// <summary>
		/// Returns null when the event has no row, there is no database, or the eventId is in the
		/// negative cache.
		/// </summary>
		public PartyData Get(int eventId)
		{
            int key = eventId;
            PartyData orm;
            if (!this._lazyPrimaryKeyDictionary.TryGetValue(key, out orm))
            {
                // A list-built table holds all rows already, so a cache miss means the event does
                // not exist.
                if (this._db == null)
                {
                    orm = null;
                }
                else if (this._notFounds == null || !this._notFounds.Contains(key))
                {
                    // Only an empty query result marks the eventId as missing.
                    orm = this._SelectOne(eventId);
                    if (orm == null)
                    {
                        if (this._notFounds == null)
                            this._notFounds = new System.Collections.Generic.HashSet<int>();
                        this._notFounds.Add(key);
                    }
                    else
                        this._lazyPrimaryKeyDictionary.Add(key, orm);
                }
            }
            return orm;
		}
       
        /// <summary>
        /// The eventId is bound to parameter 1 and reused for the row rather than read back from
        /// the result.
        /// </summary>
        private PartyData _SelectOne(int eventId)
        {
            var query = this._db.GetSelectQuery_PartyData();
            if (query == null)
                return null;
            if (!query.BindInt(1, eventId))
                return null;
            PartyData orm = null;
            if (query.Step())
            {
                // Result columns 0 to 11 follow the record layout shifted down by one because
                // eventId is not selected.
                int field_cuteProbability = query.GetInt(0);
                int field_coolProbability = query.GetInt(1);
                int field_passionProbability = query.GetInt(2);
                int field_allProbability = query.GetInt(3);
                int field_staminaDebut = query.GetInt(4);
                int field_staminaRegular = query.GetInt(5);
                int field_staminaPro = query.GetInt(6);
                int field_staminaMaster = query.GetInt(7);
                int field_centerBoostRate = query.GetInt(8);
                int field_singerBoostRate = query.GetInt(9);
                int field_dancerBoostRate = query.GetInt(10);
                int field_actorBoostRate = query.GetInt(11);
                orm = new PartyData(
                    eventId,
                    field_cuteProbability,
                    field_coolProbability,
                    field_passionProbability,
                    field_allProbability,
                    field_staminaDebut,
                    field_staminaRegular,
                    field_staminaPro,
                    field_staminaMaster,
                    field_centerBoostRate,
                    field_singerBoostRate,
                    field_dancerBoostRate,
                    field_actorBoostRate);
            }
            // Resets the prepared statement for reuse; the early returns above return before Step
            // and Reset.
            query.Reset();
            return orm;
        }

        /// <summary>
        /// Only database-backed tables clear their cache, so their next Get queries again.
        /// </summary>
        public override void Unload()
        {
            if (!this._loadFromMemory)
            {
                this._lazyPrimaryKeyDictionary.Clear();
            }
        }

    } // end of master
}
