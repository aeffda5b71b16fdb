/*
 * Gives read access to the medley_vibration_change master table, either from rows handed in as
 * string lists or lazily from a MasterMedleyDatabase. Get and the single-row index lookup fill an
 * id-keyed dictionary, and the dictionary property loads all rows into it on first use. A second
 * cache, keyed by a packed eventId/difficultyType value, holds whole lists of matches. In list
 * mode these lists are built by filtering and sorting; in database mode they come from an index
 * query, with each row reused from the id-keyed cache when present. Unload clears both caches only
 * in database mode.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Sqlite3Plugin;

namespace Stage
{
    /// <summary>
    /// The constructor chosen fixes the mode: _db is set only by the database constructor, and
    /// _loadFromMemory only by the list constructor.
    /// </summary>
    public class MasterMedleyVibrationChange : AbstractMasterData
    {
        public MasterMedleyVibrationChange(MasterMedleyDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, MedleyVibrationChange>();
            // The list cache starts empty in both modes and fills one pair at a time on first
            // request.
            _dictionaryWithEventIdAndDifficultyType = new Dictionary<ulong, List<MedleyVibrationChange>>();
            _db = db;
        }

        public MasterMedleyVibrationChange(ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, MedleyVibrationChange>(list.Count);
            _dictionaryWithEventIdAndDifficultyType = new Dictionary<ulong, List<MedleyVibrationChange>>();
            for (int i = 0, cnt = list.Count; i < cnt; ++i)
            {
                // Each element is an ArrayList of seven strings in column order id, eventId,
                // difficultyType, tapJudge, changeType, increaseDecrease, changeValue. A repeated
                // id makes Add throw.
                var record = new MedleyVibrationChange((string[])(((ArrayList)list[i]).ToArray(typeof(string))));
                var key = (int)record.id;
                _lazyPrimaryKeyDictionary.Add(key, record);
            }
            // These flags stop dictionary from calling the null database and keep Unload from
            // discarding these rows.
            _loadFromMemory = true;
            _preloaded = true;
        }

        public Dictionary<int, MedleyVibrationChange> dictionary
        {
            get
            {
                // In database mode the first access loads every row, leaving already cached
                // instances in place.
                if (!_preloaded)
                    _ForcePreloadAllEntries();
                return _lazyPrimaryKeyDictionary;
            }
        }

        public MedleyVibrationChange Get(int id)
        {
            var pkey = id;
            MedleyVibrationChange record;
            // On a miss in list mode the result is null and no query is made.
            if (!_lazyPrimaryKeyDictionary.TryGetValue(pkey, out record))
            {
                if (_db == null)
                {
                    record = null;
                }
                else
                {
                    // Ids that an earlier query did not find are skipped, so each missing id is
                    // queried at most once. Unload leaves this set intact.
                    if (_notFounds == null || !_notFounds.Contains(pkey))
                    {
                        record = _SelectOne(id);
                        if (record == null)
                        {
                            if (_notFounds == null)
                            {
                                _notFounds = new HashSet<int>();
                            }
                            _notFounds.Add(pkey);
                        }
                        else
                        {
                            _lazyPrimaryKeyDictionary.Add(pkey, record);
                        }
                    }
                }

            }
            return record;
        }

        private MedleyVibrationChange _SelectOne(int id)
        {
            // Parameter 1 is the id. Columns 0–5 are eventId, difficultyType, tapJudge,
            // changeType, increaseDecrease and changeValue.
            var query = _db.GetSelectQuery_MedleyVibrationChange();
            if (query == null)
                return null;
            if (!query.BindInt(1, id))
                return null;
            MedleyVibrationChange record = null;
            if (query.Step())
            {
                var _eventId = (int)query.GetInt(0);
                var _difficultyType = (int)query.GetInt(1);
                var _tapJudge = (int)query.GetInt(2);
                var _changeType = (int)query.GetInt(3);
                var _increaseDecrease = (int)query.GetInt(4);
                var _changeValue = (int)query.GetInt(5);
                record = new MedleyVibrationChange(id: id, eventId: _eventId, difficultyType: _difficultyType, tapJudge: _tapJudge, changeType: _changeType, increaseDecrease: _increaseDecrease, changeValue: _changeValue);
            }
            // Resetting lets the next call rebind and step the same prepared statement.
            query.Reset();
            return record;
        }

        public MedleyVibrationChange GetWithEventIdAndDifficultyTypeOrderByIdAsc(int eventId, int difficultyType)
        {
            if (_db == null)
            {
                // List mode scans the dictionary and returns the first match met during
                // enumeration, without sorting by id.
                if (_loadFromMemory)
                {
                    foreach (var kvp in _lazyPrimaryKeyDictionary)
                    {
                        if ((int)kvp.Value.eventId == eventId && (int)kvp.Value.difficultyType == difficultyType)
                        {
                            return kvp.Value;
                        }
                    }
                }
                return null;
            }
            // Misses are not remembered here, so a pair with no row is queried on every call.
            var r = _SelectWithEventIdAndDifficultyTypeOrderByIdAsc(eventId, difficultyType);

            if (r != null)
            {
                var key = (int)r.id;
                // An already cached id wins over the fresh row, which keeps one instance per id
                // across Get and this lookup.
                if (_lazyPrimaryKeyDictionary.ContainsKey(key))
                {
                    r = _lazyPrimaryKeyDictionary[key];
                }
                else
                {
                    _lazyPrimaryKeyDictionary.Add(key, r);
                }
            }
            return r;
        }

        private MedleyVibrationChange _SelectWithEventIdAndDifficultyTypeOrderByIdAsc(int eventId, int difficultyType)
        {
            var query = _db.GetSelectQueryWithIndex_MedleyVibrationChange_EventId_DifficultyType();
            if (query == null)
                return null;
            if (!query.BindInt(1, eventId))
                return null;
            if (!query.BindInt(2, difficultyType))
                return null;
            MedleyVibrationChange record = null;
            // Only the first row returned by the query is used.
            while (query.Step())
            {
                record = _CreateOrmByQueryResultWithEventIdAndDifficultyTypeOrderByIdAsc(query, eventId, difficultyType);
                break;
            }
            query.Reset();
            return record;
        }

        public List<MedleyVibrationChange> GetListWithEventIdAndDifficultyTypeOrderByIdAsc(int eventId, int difficultyType)
        {
            // Packs both keys into one ulong, with eventId in the low 32 bits and difficultyType
            // in the high 32. For eventId 5 and difficultyType 2 the key is 0x0000000200000005.
            ulong keyColval = (ulong)eventId | ((ulong)difficultyType << 32);
            // Each pair's result is computed once and then served from the cache, empty lists
            // included.
            if (!_dictionaryWithEventIdAndDifficultyType.ContainsKey(keyColval))
            {
                if (_loadFromMemory)
                {
                    List<MedleyVibrationChange> ret = new List<MedleyVibrationChange>();
                    foreach (var kvp in _lazyPrimaryKeyDictionary)
                    {
                        if ((int)kvp.Value.eventId == eventId && (int)kvp.Value.difficultyType == difficultyType)
                        {
                            ret.Add(kvp.Value);
                        }
                    }
                    // Sorts by id ascending by subtracting ids. For ids 7 and 3 the comparer gives
                    // 4, which puts 3 first.
                    ret.Sort((MedleyVibrationChange x, MedleyVibrationChange y) => { return (int)x.id - (int)y.id; });
                    _dictionaryWithEventIdAndDifficultyType.Add(keyColval, ret);
                }
                else
                {
                    // A null result means the query could not be prepared or bound. It is returned
                    // without caching, so the next call tries again.
                    var listFromDb = _ListSelectWithEventIdAndDifficultyTypeOrderByIdAsc( eventId,  difficultyType);
                    if (listFromDb == null)
                    {
                        return null;
                    }
                    _dictionaryWithEventIdAndDifficultyType.Add(keyColval, listFromDb);
                }
            }
            // Returns the cached list itself, so callers share it and any change they make is seen
            // by later calls.
            return _dictionaryWithEventIdAndDifficultyType[keyColval];
        }
        
        public List<MedleyVibrationChange> MaybeListWithEventIdAndDifficultyTypeOrderByIdAsc(int eventId, int difficultyType)
        {
            var r = GetListWithEventIdAndDifficultyTypeOrderByIdAsc(eventId, difficultyType);
            // Turns both null and an empty list into null, so callers need only a null check.
            return r != null && r.Count > 0 ? r : null;
        }

        private List<MedleyVibrationChange> _ListSelectWithEventIdAndDifficultyTypeOrderByIdAsc(int eventId, int difficultyType)
        {
            // Rows are appended in the order the query returns them; no sort is applied here.
            var ret = new List<MedleyVibrationChange>();
            var query = _db.GetSelectQueryWithIndex_MedleyVibrationChange_EventId_DifficultyType();
            if (query == null)
                return null;
            if (!query.BindInt(1, eventId))
                return null;
            if (!query.BindInt(2, difficultyType))
                return null;
            while (query.Step())
            {
                var record = _CreateOrmByQueryResultWithEventIdAndDifficultyTypeOrderByIdAsc(query, eventId, difficultyType);
                var retKey = (int)record.id;
                // Each row is swapped for the cached instance when its id is known, or else added
                // to the cache, so lists and Get return the same objects.
                if (_lazyPrimaryKeyDictionary.ContainsKey(retKey))
                {
                    record = _lazyPrimaryKeyDictionary[retKey];
                }
                else
                {
                    _lazyPrimaryKeyDictionary.Add(retKey, record);
                }
                ret.Add(record);
            }
            query.Reset();
            return ret;
        }

        private MedleyVibrationChange _CreateOrmByQueryResultWithEventIdAndDifficultyTypeOrderByIdAsc(PreparedQuery query, int eventId, int difficultyType)
        {
            // The index query returns id, tapJudge, changeType, increaseDecrease and changeValue;
            // eventId and difficultyType come from the bound arguments.
            var _id = (int)query.GetInt(0);
            var _tapJudge = (int)query.GetInt(1);
            var _changeType = (int)query.GetInt(2);
            var _increaseDecrease = (int)query.GetInt(3);
            var _changeValue = (int)query.GetInt(4);
            var record = new MedleyVibrationChange(id: _id, eventId: eventId, difficultyType: difficultyType, tapJudge: _tapJudge, changeType: _changeType, increaseDecrease: _increaseDecrease, changeValue: _changeValue);
            return record;
        }

        public override void Unload()
        {
            // Database mode clears both caches and _preloaded so that data reloads on demand.
            // List-mode rows have no other source and are kept.
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _dictionaryWithEventIdAndDifficultyType.Clear();
                _preloaded = false;
            }
        }

        /// <summary>
        /// Fills only the id-keyed cache and leaves the per-pair list cache as it is.
        /// </summary>
        private void _ForcePreloadAllEntries()
        {
            using (var query = _db.GetSelectAllQuery_MedleyVibrationChange())
            {
                while (query.Step())
                {
                    var _id = (int)query.GetInt(0);
                    var _eventId = (int)query.GetInt(1);
                    var _difficultyType = (int)query.GetInt(2);
                    var _tapJudge = (int)query.GetInt(3);
                    var _changeType = (int)query.GetInt(4);
                    var _increaseDecrease = (int)query.GetInt(5);
                    var _changeValue = (int)query.GetInt(6);
                    var key = (int)_id;
                    var record = new MedleyVibrationChange(id: _id, eventId: _eventId, difficultyType: _difficultyType, tapJudge: _tapJudge, changeType: _changeType, increaseDecrease: _increaseDecrease, changeValue: _changeValue);
                    // Already cached ids keep their instance, so references handed out earlier
                    // stay the ones held in the cache.
                    if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
                    {
                        _lazyPrimaryKeyDictionary.Add(key, record);
                    }
                }
            }
            _preloaded = true;
        }

        /// <summary>
        /// Holds one immutable row. Values live in ObscuredInt fields and are read through get-only
        /// properties.
        /// </summary>
        public class MedleyVibrationChange
        {
            protected ObscuredInt _id;
            protected ObscuredInt _eventId;
            protected ObscuredInt _difficultyType;
            protected ObscuredInt _tapJudge;
            protected ObscuredInt _changeType;
            protected ObscuredInt _increaseDecrease;
            protected ObscuredInt _changeValue;

            /// <summary>
            /// Needs at least seven strings; int.Parse throws on non-numeric or out-of-range text.
            /// </summary>
            public MedleyVibrationChange(string[] record)
            {
                _id = (int.Parse(record[0]));
                _eventId = (int.Parse(record[1]));
                _difficultyType = (int.Parse(record[2]));
                _tapJudge = (int.Parse(record[3]));
                _changeType = (int.Parse(record[4]));
                _increaseDecrease = (int.Parse(record[5]));
                _changeValue = (int.Parse(record[6]));
            }

            /// <summary>
            /// Any omitted argument defaults to 0.
            /// </summary>
            public MedleyVibrationChange
            (
                int id = default(int),
                int eventId = default(int),
                int difficultyType = default(int),
                int tapJudge = default(int),
                int changeType = default(int),
                int increaseDecrease = default(int),
                int changeValue = default(int)
            )
            {
                _id = id;
                _eventId = eventId;
                _difficultyType = difficultyType;
                _tapJudge = tapJudge;
                _changeType = changeType;
                _increaseDecrease = increaseDecrease;
                _changeValue = changeValue;
            }

            public ObscuredInt id
            {
                get { return _id; }
            }
            public ObscuredInt eventId
            {
                get { return _eventId; }
            }
            public ObscuredInt difficultyType
            {
                get { return _difficultyType; }
            }
            public ObscuredInt tapJudge
            {
                get { return _tapJudge; }
            }
            public ObscuredInt changeType
            {
                get { return _changeType; }
            }
            public ObscuredInt increaseDecrease
            {
                get { return _increaseDecrease; }
            }
            public ObscuredInt changeValue
            {
                get { return _changeValue; }
            }
        }
        public const string TABLE_NAME = "medley_vibration_change";
        private MasterMedleyDatabase _db;
        /// <summary>
        /// True only after the list constructor. It picks the in-memory paths and stops Unload from
        /// clearing.
        /// </summary>
        private bool _loadFromMemory;
        private bool _preloaded;
        /// <summary>
        /// Created on the first miss; holds the ids the database did not return and is checked
        /// before querying again.
        /// </summary>
        private HashSet<int> _notFounds;
        private Dictionary<int, MedleyVibrationChange> _lazyPrimaryKeyDictionary;
        /// <summary>
        /// Per-pair list cache, keyed by the packed value built in
        /// GetListWithEventIdAndDifficultyTypeOrderByIdAsc.
        /// </summary>
        private Dictionary<ulong, List<MedleyVibrationChange>> _dictionaryWithEventIdAndDifficultyType;
    }
}
