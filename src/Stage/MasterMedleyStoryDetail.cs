/*
 * Gives read access to the medley_story_detail master table, either from rows handed in as string
 * lists or lazily from a MasterMedleyDatabase. Every lookup path feeds one id-keyed dictionary.
 * Get and GetWithEventIdAndType query single rows and cache them, and the dictionary property
 * loads all rows on first use. Ids the database did not return are remembered so they are not
 * queried again. GetNextPointStory and GetPrologueSpecialStoryId build on these lookups, and
 * Unload drops the database-backed cache so later calls reload it, while list-supplied rows stay.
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
    public class MasterMedleyStoryDetail : AbstractMasterData
    {
        /// <summary>
        /// type (the values of StoryDefine.MEDLEY_STORY_TYPE)
        /// </summary>
        public static class EventStoryType
        {
            /// <summary>
            /// The enum members are exposed as compile-time int constants, which can be compared
            /// with the type column after casting.
            /// </summary>
            public const int PROLOGUE = (int)StoryDefine.MEDLEY_STORY_TYPE.Prologue;
            public const int EPILOGUE = (int)StoryDefine.MEDLEY_STORY_TYPE.Epilogue;
        }

        public MasterMedleyStoryDetail(MasterMedleyDatabase db) : base(db)
        {
            // In database mode the cache starts empty and _preloaded stays false, so the first
            // access to dictionary loads every row.
            _lazyPrimaryKeyDictionary = new Dictionary<int, MedleyStoryDetail>();
            _db = db;
        }

        public MasterMedleyStoryDetail(ArrayList list) : base(list)
        {
            // Each list element must itself be an ArrayList of strings in column order id,
            // eventId, type, openEventPoint, nextDetailId. A repeated id makes Dictionary.Add
            // throw.
            _lazyPrimaryKeyDictionary = new Dictionary<int, MedleyStoryDetail>(list.Count);
            for (int i = 0, cnt = list.Count; i < cnt; ++i)
            {
                var record = new MedleyStoryDetail((string[])(((ArrayList)list[i]).ToArray(typeof(string))));
                var key = (int)record.id;
                _lazyPrimaryKeyDictionary.Add(key, record);
            }
            // Both flags are set so that dictionary never reaches for the database, which is null
            // here, and so that Unload keeps these rows.
            _loadFromMemory = true;
            _preloaded = true;
        }

        public Dictionary<int, MedleyStoryDetail> dictionary
        {
            get
            {
                // Rows already cached by Get or the index lookup keep their instance; only the
                // remaining rows are added.
                if (!_preloaded)
                    _ForcePreloadAllEntries();
                return _lazyPrimaryKeyDictionary;
            }
        }

        public MedleyStoryDetail Get(int id)
        {
            var pkey = id;
            MedleyStoryDetail record;
            // A cache hit returns the shared instance. On a miss in list mode the answer is null
            // and no query is made.
            if (!_lazyPrimaryKeyDictionary.TryGetValue(pkey, out record))
            {
                if (_db == null)
                {
                    record = null;
                }
                else
                {
                    // Ids that an earlier query did not find are skipped, so each missing id costs
                    // at most one query. Unload does not clear this set.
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

        private MedleyStoryDetail _SelectOne(int id)
        {
            // Parameter 1 is the id. Result columns 0–3 are eventId, type, openEventPoint and
            // nextDetailId, and the id itself is taken from the argument.
            var query = _db.GetSelectQuery_MedleyStoryDetail();
            if (query == null)
                return null;
            if (!query.BindInt(1, id))
                return null;
            MedleyStoryDetail record = null;
            if (query.Step())
            {
                var _eventId = (int)query.GetInt(0);
                var _type = (byte)query.GetInt(1);
                var _openEventPoint = (int)query.GetInt(2);
                var _nextDetailId = (int)query.GetInt(3);
                record = new MedleyStoryDetail(id: id, eventId: _eventId, type: _type, openEventPoint: _openEventPoint, nextDetailId: _nextDetailId);
            }
            // Reset lets the next call bind and step the same prepared statement again.
            query.Reset();
            return record;
        }

        public MedleyStoryDetail GetWithEventIdAndType(int eventId, byte type)
        {
            // In list mode the dictionary is scanned and the first match met during enumeration is
            // returned.
            if (_db == null)
            {
                if (_loadFromMemory)
                {
                    foreach (var kvp in _lazyPrimaryKeyDictionary)
                    {
                        if ((int)kvp.Value.eventId == eventId && (byte)kvp.Value.type == type)
                        {
                            return kvp.Value;
                        }
                    }
                }
                return null;
            }
            // In database mode misses are not recorded, so a pair with no row is queried again on
            // every call.
            var r = _SelectWithEventIdAndType(eventId, type);

            if (r != null)
            {
                var key = (int)r.id;
                // If the row's id is already cached, the cached instance replaces the fresh one,
                // so this method and Get hand out the same object for an id.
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

        private MedleyStoryDetail _SelectWithEventIdAndType(int eventId, byte type)
        {
            var query = _db.GetSelectQueryWithIndex_MedleyStoryDetail_EventId_Type();
            if (query == null)
                return null;
            if (!query.BindInt(1, eventId))
                return null;
            if (!query.BindInt(2, type))
                return null;
            MedleyStoryDetail record = null;
            // The loop stops after the first row, so only one match is returned even if several
            // rows share the pair.
            while (query.Step())
            {
                record = _CreateOrmByQueryResultWithEventIdAndType(query, eventId, type);
                break;
            }
            query.Reset();
            return record;
        }

        private MedleyStoryDetail _CreateOrmByQueryResultWithEventIdAndType(PreparedQuery query, int eventId, byte type)
        {
            // This index query returns only id, openEventPoint and nextDetailId; eventId and type
            // are filled in from the bound arguments.
            var _id = (int)query.GetInt(0);
            var _openEventPoint = (int)query.GetInt(1);
            var _nextDetailId = (int)query.GetInt(2);
            var record = new MedleyStoryDetail(id: _id, eventId: eventId, type: type, openEventPoint: _openEventPoint, nextDetailId: _nextDetailId);
            return record;
        }

        public override void Unload()
        {
            // List-mode data has no database to reload from, so it is kept. In database mode,
            // clearing _preloaded makes the next dictionary access reload all rows.
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _preloaded = false;
            }
        }

        private void _ForcePreloadAllEntries()
        {
            using (var query = _db.GetSelectAllQuery_MedleyStoryDetail())
            {
                while (query.Step())
                {
                    var _id = (int)query.GetInt(0);
                    var _eventId = (int)query.GetInt(1);
                    var _type = (byte)query.GetInt(2);
                    var _openEventPoint = (int)query.GetInt(3);
                    var _nextDetailId = (int)query.GetInt(4);
                    var key = (int)_id;
                    var record = new MedleyStoryDetail(id: _id, eventId: _eventId, type: _type, openEventPoint: _openEventPoint, nextDetailId: _nextDetailId);
                    if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
                    {
                        _lazyPrimaryKeyDictionary.Add(key, record);
                    }
                }
            }
            _preloaded = true;
        }

        public int GetPrologueSpecialStoryId(int eventId)
        {
            // Looks up the entry with type 1 for the event and returns its id, or 0 when there is
            // none.
            var story = this.GetWithEventIdAndType(eventId, 1);
            return story == null ? 0 : (int)story.id;
        }

        /// <summary>
        /// Among the event's entries, picks the one whose openEventPoint is the smallest value
        /// above point. If none lies above, it picks the one with the highest openEventPoint at or
        /// below point, counting only values above 0. For point 100 and values 50, 150 and 120 it
        /// returns the 120 entry (diff 20); for 50 and 80 it returns 80. If the event has no
        /// entries, or only entries with 0, it returns null. Ties keep the entry enumerated first.
        /// </summary>
        public MedleyStoryDetail GetNextPointStory(int point, int eventId)
        {
            MedleyStoryDetail ret = null;
            int minDiff = 0;
            int currentPoint = 0;
            // Goes through the dictionary property, so in database mode the whole table is loaded
            // first.
            foreach (var kvp in this.dictionary)
            {
                if ((int)kvp.Value.eventId != eventId)
                {
                    continue;
                }
                if ((int)kvp.Value.openEventPoint > point)
                {
                    int diff = (int)kvp.Value.openEventPoint - point;
                    // minDiff of 0 means no entry above point has been seen yet. Once one has been
                    // seen, entries at or below point can no longer replace ret.
                    if (minDiff == 0 || minDiff > diff)
                    {
                        minDiff = diff;
                        ret = kvp.Value;
                    }
                    continue;
                }
                if (currentPoint < (int)kvp.Value.openEventPoint)
                {
                    currentPoint = kvp.Value.openEventPoint;
                    if(minDiff == 0)
                    {
                        ret = kvp.Value;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Holds one immutable row. Values are kept in ObscuredInt/ObscuredByte fields and read
        /// through get-only properties.
        /// </summary>
        public class MedleyStoryDetail
        {
            protected ObscuredInt _id;
            protected ObscuredInt _eventId;
            protected ObscuredByte _type;
            protected ObscuredInt _openEventPoint;
            protected ObscuredInt _nextDetailId;

            /// <summary>
            /// Expects at least five strings. int.Parse throws on non-numeric text, and byte.Parse
            /// also throws when type is outside 0–255.
            /// </summary>
            public MedleyStoryDetail(string[] record)
            {
                _id = (int.Parse(record[0]));
                _eventId = (int.Parse(record[1]));
                _type = (byte.Parse(record[2]));
                _openEventPoint = (int.Parse(record[3]));
                _nextDetailId = (int.Parse(record[4]));
            }

            /// <summary>
            /// Any omitted argument defaults to 0.
            /// </summary>
            public MedleyStoryDetail
            (
                int id = default(int),
                int eventId = default(int),
                byte type = default(byte),
                int openEventPoint = default(int),
                int nextDetailId = default(int)
            )
            {
                _id = id;
                _eventId = eventId;
                _type = type;
                _openEventPoint = openEventPoint;
                _nextDetailId = nextDetailId;
            }

            public ObscuredInt id
            {
                get { return _id; }
            }
            public ObscuredInt eventId
            {
                get { return _eventId; }
            }
            public ObscuredByte type
            {
                get { return _type; }
            }
            public ObscuredInt openEventPoint
            {
                get { return _openEventPoint; }
            }
            public ObscuredInt nextDetailId
            {
                get { return _nextDetailId; }
            }
        }
        public const string TABLE_NAME = "medley_story_detail";
        private MasterMedleyDatabase _db;
        /// <summary>
        /// True only after the list constructor. It selects the in-memory scan paths and stops
        /// Unload from clearing.
        /// </summary>
        private bool _loadFromMemory;
        /// <summary>
        /// True once every row is in the cache, so the dictionary property returns it without
        /// querying.
        /// </summary>
        private bool _preloaded;
        /// <summary>
        /// Created on the first miss; holds the ids the database query did not return.
        /// </summary>
        private HashSet<int> _notFounds;
        /// <summary>
        /// Id-keyed cache shared by every lookup path, so each id maps to a single instance.
        /// </summary>
        private Dictionary<int, MedleyStoryDetail> _lazyPrimaryKeyDictionary;
    }
}
