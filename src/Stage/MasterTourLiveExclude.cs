/*
 * Gives read access to tour_live_exclude rows, each pairing an event id with a live id. The rows
 * come either from an in-memory list of string records or lazily from a MasterTourDatabase.
 * Single-row lookups, the first-row-per-event lookup and the full preload all store entities in
 * one primary dictionary keyed by the packed (eventId, liveId) pair, so each path hands back the
 * same instance for a given pair. Per-event lists are cached separately, and pairs the database
 * lacked are remembered so they are not queried again. Unload drops the caches only in database
 * mode, after which the dictionary property reloads everything.
 */
namespace Stage
{
    public class MasterTourLiveExclude : AbstractMasterData
    {
        public const string TABLE_NAME = "tour_live_exclude";
        /// <summary>
        /// Null when the object is built from a list; the lookups test it to choose between answers
        /// from memory and SQL queries.
        /// </summary>
        private MasterTourDatabase _db;
        /// <summary>
        /// Set only by the list constructor. It makes the per-event lookups scan memory and stops
        /// Unload from clearing data that has no source to reload from.
        /// </summary>
        private bool _loadFromMemory;
        /// <summary>
        /// True once every row is in _lazyPrimaryKeyDictionary, so the dictionary property can skip
        /// the full table read.
        /// </summary>
        private bool _preloaded;
        /// <summary>
        /// Created on the first miss. It holds packed keys whose single-row query returned nothing,
        /// so Get answers null for them without asking the database again.
        /// </summary>
        private System.Collections.Generic.HashSet<ulong> _notFounds;
        /// <summary>
        /// Primary cache keyed by eventId in the low 32 bits and liveId in the high 32 bits.
        /// </summary>
        private System.Collections.Generic.Dictionary<ulong, Stage.MasterTourLiveExclude.TourLiveExclude> _lazyPrimaryKeyDictionary;
        /// <summary>
        /// Per-event cache of sorted lists. An empty list is cached too, so an event with no rows
        /// is queried only once.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Stage.MasterTourLiveExclude.TourLiveExclude>> _dictionaryWithEventId;

        /// <summary>
        /// Starts with empty caches; rows are loaded on demand through _db.
        /// </summary>
        public MasterTourLiveExclude(Stage.MasterTourDatabase db)
            : base(db)
        {
            this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<ulong, Stage.MasterTourLiveExclude.TourLiveExclude>();
            this._dictionaryWithEventId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Stage.MasterTourLiveExclude.TourLiveExclude>>();
            _db = db;
        }

        /// <summary>
        /// Builds every entity up front from rows of strings, so _db stays null and all lookups are
        /// answered from memory.
        /// </summary>
        public MasterTourLiveExclude(System.Collections.ArrayList list)
            : base(list)
        {
            this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<ulong, Stage.MasterTourLiveExclude.TourLiveExclude>(list.Count);
            this._dictionaryWithEventId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<Stage.MasterTourLiveExclude.TourLiveExclude>>();
            var cnt = list.Count;
            var i = 0;
            for (; i < cnt; i++)
            {
                // Each list element must itself be an ArrayList of strings in column order
                // eventId, liveId.
                var entity = new Stage.MasterTourLiveExclude.TourLiveExclude((string[]) ((System.Collections.ArrayList) list[i]).ToArray(typeof (string)));
                var _dictionaryKey = (ulong) (int)entity.eventId | ((ulong) (int)entity.liveId << 32);
                // Dictionary.Add throws ArgumentException if two records share the same eventId
                // and liveId.
                _lazyPrimaryKeyDictionary.Add(_dictionaryKey, entity);
            }

            _loadFromMemory = true;
            _preloaded = true;
        }

        /// <summary>
        /// In database mode, the first read (or the first read after Unload) runs the select-all
        /// query. The property returns the cache object itself, not a copy.
        /// </summary>
        public System.Collections.Generic.Dictionary<ulong, Stage.MasterTourLiveExclude.TourLiveExclude> dictionary
        {
            get
            {
                if (!_preloaded)
                {
                    _ForcePreloadAllEntries();
                }

                return _lazyPrimaryKeyDictionary;
            }
        }

        /// <summary>
        /// Packs the pair the same way as every other key in this class; for example, eventId 3 and
        /// liveId 5 give 3 | (5 &lt;&lt; 32) = 21474836483.
        /// </summary>
        public ulong GetKey(int eventId, int liveId)
        {
            return ((ulong) eventId | ((ulong) liveId << 32));
        }

        public Stage.MasterTourLiveExclude.TourLiveExclude Get(ulong key)
        {
            // Unpacks the low and high 32 bits, so 21474836483 yields eventId 3 and liveId 5. It
            // then defers to the pair overload so both overloads share the caching rules.
            var eventId = (int) (key & 0xFFFFFFFF);
            var liveId = (int) ((key >> 32) & 0xFFFFFFFF);
            return Get(eventId, liveId);
        }

        public Stage.MasterTourLiveExclude.TourLiveExclude Get(int eventId, int liveId)
        {
            var _dictionaryKey = ((ulong) eventId | ((ulong) liveId << 32));
            // A cache hit returns at once. On a miss TryGetValue leaves entity null, which stays
            // the result for the list-built case and for keys already in _notFounds.
            if (!_lazyPrimaryKeyDictionary.TryGetValue(_dictionaryKey, out var entity))
            {
                if (_db == null)
                {
                    entity = null;
                }
                else
                {
                    if (_notFounds == null || !_notFounds.Contains(_dictionaryKey))
                    {
                        // Only a miss that the query confirms as absent is recorded; a found row
                        // is cached so the next call is a hit.
                        entity = _SelectOne(eventId, liveId);
                        if (entity == null)
                        {
                            if (_notFounds == null)
                            {
                                _notFounds = new System.Collections.Generic.HashSet<ulong>();
                            }

                            _notFounds.Add(_dictionaryKey);
                        }
                        else
                        {
                            _lazyPrimaryKeyDictionary.Add(_dictionaryKey, entity);
                        }
                    }
                }
            }

            return entity;
        }

        /// <summary>
        /// Checks whether the exact pair exists. The table has no other columns, so the entity is
        /// built from the arguments rather than from the result row.
        /// </summary>
        private Stage.MasterTourLiveExclude.TourLiveExclude _SelectOne(int eventId, int liveId)
        {
            var query = _db.GetSelectQuery_TourLiveExclude();
            if (query == null)
            {
                return null;
            }

            if (!query.BindInt(1, eventId))
            {
                return null;
            }

            if (!query.BindInt(2, liveId))
            {
                return null;
            }

            Stage.MasterTourLiveExclude.TourLiveExclude entity = null;
            // Step returns true when a row matched.
            if (query.Step())
            {
                entity = new Stage.MasterTourLiveExclude.TourLiveExclude(eventId, liveId);
            }

            // Reset returns the shared prepared statement to its start so the next lookup can bind
            // new values.
            query.Reset();
            return entity;
        }

        /// <summary>
        /// In memory mode this returns the first entry with the event id met while enumerating the
        /// dictionary, or null. In database mode it takes the first row of the event-id index query
        /// and swaps in an already cached instance for that pair if one exists.
        /// </summary>
        public Stage.MasterTourLiveExclude.TourLiveExclude GetWithEventIdOrderByLiveIdAsc(int eventId)
        {
            Stage.MasterTourLiveExclude.TourLiveExclude entity;
            if (_db == null)
            {
                entity = null;
                if (_loadFromMemory)
                {
                    foreach (var entity_iterator in _lazyPrimaryKeyDictionary)
                    {
                        if (entity_iterator.Value.eventId == eventId)
                        {
                            return entity_iterator.Value;
                        }
                    }
                }
            }
            else
            {
                entity = _SelectWithEventIdOrderByLiveIdAsc(eventId);
                if (entity != null)
                {
                    // The key is rebuilt from the entity so it matches the primary cache format.
                    var _dictionaryKey = (ulong) (int)entity.eventId | ((ulong) (int)entity.liveId << 32);
                    if (_lazyPrimaryKeyDictionary.ContainsKey(_dictionaryKey))
                    {
                        entity = _lazyPrimaryKeyDictionary[_dictionaryKey];
                    }
                    else
                    {
                        _lazyPrimaryKeyDictionary.Add(_dictionaryKey, entity);
                    }
                }
            }

            return entity;
        }

        /// <summary>
        /// Binds the event id to parameter 1 and reads only the first row.
        /// </summary>
        private Stage.MasterTourLiveExclude.TourLiveExclude _SelectWithEventIdOrderByLiveIdAsc(int eventId)
        {
            var query = _db.GetSelectQueryWithIndex_TourLiveExclude_EventId();
            if (query == null)
            {
                return null;
            }

            if (!query.BindInt(1, eventId))
            {
                return null;
            }

            Stage.MasterTourLiveExclude.TourLiveExclude entity = null;
            if (query.Step())
            {
                entity = _CreateOrmByQueryResultWithEventIdOrderByLiveIdAsc(query, eventId);
            }

            query.Reset();
            return entity;
        }

        /// <summary>
        /// Returns the cached list when one exists. Otherwise memory mode filters all entries and
        /// sorts them by liveId, while database mode runs the index query. A null from that query
        /// is returned without caching, so a later call tries again. The returned list is the
        /// cached object itself.
        /// </summary>
        public System.Collections.Generic.List<Stage.MasterTourLiveExclude.TourLiveExclude> GetListWithEventIdOrderByLiveIdAsc(int eventId)
        {
            var _key = eventId;
            if (!_dictionaryWithEventId.ContainsKey(_key))
            {
                if (_loadFromMemory)
                {
                    var retAll = new System.Collections.Generic.List<Stage.MasterTourLiveExclude.TourLiveExclude>();
                    foreach (var entity in _lazyPrimaryKeyDictionary)
                    {
                        if (entity.Value.eventId == eventId)
                        {
                            retAll.Add(entity.Value);
                        }
                    }

                    // Sorts by ascending liveId: live ids 7, 2, 5 for one event end up as 2, 5, 7.
                    retAll.Sort((x, y) => { return (int) x.liveId - (int) y.liveId; });
                    _dictionaryWithEventId.Add(_key, retAll);
                }
                else
                {
                    var list = _ListSelectWithEventIdOrderByLiveIdAsc(eventId);
                    if (list == null)
                    {
                        return null;
                    }
                    _dictionaryWithEventId.Add(_key, list);
                }
            }

            return _dictionaryWithEventId[_key];
        }

        /// <summary>
        /// Turns an empty list into null, so callers test a single null case for an event with no
        /// rows.
        /// </summary>
        public System.Collections.Generic.List<Stage.MasterTourLiveExclude.TourLiveExclude> MaybeListWithEventIdOrderByLiveIdAsc(int eventId)
        {
            var list = GetListWithEventIdOrderByLiveIdAsc(eventId);
            return (list != null && list.Count > 0 ? list : null);
        }

        /// <summary>
        /// Collects every row for the event. Each new entity is replaced by any instance already in
        /// the primary cache, and the rest are added to it, so list and single lookups share
        /// objects.
        /// </summary>
        private System.Collections.Generic.List<Stage.MasterTourLiveExclude.TourLiveExclude> _ListSelectWithEventIdOrderByLiveIdAsc(int eventId)
        {
            var retList = new System.Collections.Generic.List<Stage.MasterTourLiveExclude.TourLiveExclude>();
            var query = _db.GetSelectQueryWithIndex_TourLiveExclude_EventId();
            if (query == null)
            {
                return null;
            }

            if (!query.BindInt(1, eventId))
            {
                return null;
            }

            while (query.Step())
            {
                var entity = _CreateOrmByQueryResultWithEventIdOrderByLiveIdAsc(query, eventId);
                var _dictionaryKey = ((ulong) (int)entity.eventId | ((ulong) (int)entity.liveId << 32));
                if (_lazyPrimaryKeyDictionary.ContainsKey(_dictionaryKey))
                {
                    entity = _lazyPrimaryKeyDictionary[_dictionaryKey];
                }
                else
                {
                    _lazyPrimaryKeyDictionary.Add(_dictionaryKey, entity);
                }

                retList.Add(entity);
            }

            query.Reset();
            return retList;
        }

        /// <summary>
        /// The index query returns liveId in column 0; eventId is not read back because the query
        /// was bound to it.
        /// </summary>
        private Stage.MasterTourLiveExclude.TourLiveExclude _CreateOrmByQueryResultWithEventIdOrderByLiveIdAsc(Sqlite3Plugin.PreparedQuery query, int eventId)
        {
            var liveId = query.GetInt(0);
            return new Stage.MasterTourLiveExclude.TourLiveExclude(eventId, liveId);
        }

        /// <summary>
        /// In memory mode nothing is cleared, since there is no database to reload from. In
        /// database mode both caches are emptied and _preloaded is reset, so the next dictionary
        /// read loads the table again.
        /// </summary>
        public override void Unload()
        {
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _dictionaryWithEventId.Clear();
                _preloaded = false;
            }
        }

        /// <summary>
        /// Reads the whole table with columns eventId then liveId. Entries already cached are left
        /// in place, so instances handed out earlier remain the ones in the dictionary. The using
        /// block disposes this query after reading.
        /// </summary>
        private void _ForcePreloadAllEntries()
        {
            using (var query = _db.GetSelectAllQuery_TourLiveExclude())
            {
                while (query.Step())
                {
                    var eventId = query.GetInt(0);
                    var liveId = query.GetInt(1);


                    var _dictionaryKey = (ulong) eventId | ((ulong) liveId << 32);
                    var entity = new Stage.MasterTourLiveExclude.TourLiveExclude(eventId, liveId);
                    if (!_lazyPrimaryKeyDictionary.ContainsKey(_dictionaryKey))
                    {
                        _lazyPrimaryKeyDictionary.Add(_dictionaryKey, entity);
                    }
                }
            }

            _preloaded = true;
        }

        /// <summary>
        /// One row: the pair of ids, stored as ObscuredInt values that convert implicitly from and
        /// to int.
        /// </summary>
        public class TourLiveExclude
        {
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _liveId;

            /// <summary>
            /// Parses field 0 as eventId and field 1 as liveId; int.Parse throws on text that is
            /// not an integer.
            /// </summary>
            public TourLiveExclude(string[] record)
            {
                _eventId = int.Parse(record[0]);
                _liveId = int.Parse(record[1]);
            }

            public TourLiveExclude(int eventId = 0, int liveId = 0)
            {
                _eventId = eventId;
                _liveId = liveId;
            }

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId
            {
                get { return _eventId; }
            }

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt liveId
            {
                get { return _liveId; }
            }
        } // class
    } // class
}
