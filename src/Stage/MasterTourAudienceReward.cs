/*
 * Serves reads of the tour audience reward table, by id or by event, from one of two sources: rows
 * handed to the list constructor all at once, or a database queried row by row on demand. Every
 * lookup path reads and fills one primary-key dictionary, which keeps a single instance per id. A
 * per-event list cache sits on top of that dictionary. The dictionary property loads the whole
 * table on first use, and GetNextAttendanceReward scans that full set to pick the nearest reward
 * threshold above a given audience count. Unload empties the caches only in database mode.
 */
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
    /// <summary>
    /// 日程表：ファン数報酬
    /// </summary>
    public class MasterTourAudienceReward : AbstractMasterData
    {
        public const string TABLE_NAME = "tour_audience_reward";

        /// <summary>
        /// Null when built from a list; Get and GetWithEventIdOrderByIdAsc test it before any query
        /// is made.
        /// </summary>
        private MasterTourDatabase _db;
        /// <summary>
        /// True only after the list constructor; it selects the in-memory scans in the event
        /// lookups and makes Unload keep the caches.
        /// </summary>
        private bool _loadFromMemory;
        /// <summary>
        /// Set once the whole table is in _lazyPrimaryKeyDictionary, so the dictionary property
        /// runs the full select at most once until Unload resets it.
        /// </summary>
        private bool _preloaded;
        /// <summary>
        /// Ids that the single-row select found missing. It is created on the first miss so that
        /// later Get calls for the same id return null without another query, and Unload leaves it
        /// as it is.
        /// </summary>
        private HashSet<int> _notFounds;
        /// <summary>
        /// Per-id cache shared by all lookup paths; when a query returns an id already present, the
        /// existing instance is kept and returned instead of the new one.
        /// </summary>
        private Dictionary<int, TourAudienceReward> _lazyPrimaryKeyDictionary;
        
        /// <summary>
        /// Database mode: both caches start empty and fill on demand.
        /// </summary>
        public MasterTourAudienceReward(MasterTourDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, TourAudienceReward>();
            _dictionaryWithEventId = new Dictionary<int, List<TourAudienceReward>>();
            _db = db;
        }
        /// <summary>
        /// Memory mode: each element is itself an ArrayList of column strings in table order, id
        /// first. A repeated id makes Dictionary.Add throw.
        /// </summary>
        public MasterTourAudienceReward(ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, TourAudienceReward>(list.Count);
            _dictionaryWithEventId = new Dictionary<int, List<TourAudienceReward>>();
            for (int i = 0, imax = list.Count; i < imax; i++)
            {
                var record = (string[])((ArrayList)list[i]).ToArray(typeof(string));
                var orm = new TourAudienceReward(record);
                var primaryKey = (int)orm.id;
                _lazyPrimaryKeyDictionary.Add(primaryKey, orm);
            }
            // Marking the set as preloaded keeps the dictionary property from calling the full
            // select, which would need _db.
            _loadFromMemory = true;
            _preloaded = true;
        }

        /// <summary>
        /// Full id-to-record map. In database mode the first read loads every row, after which Get
        /// finds any existing id without querying.
        /// </summary>
        public Dictionary<int, TourAudienceReward> dictionary
        {
            get {
                if (!_preloaded)
                    _ForcePreloadAllEntries();
                return _lazyPrimaryKeyDictionary;
            }
        }

        /// <summary>
        /// Returns the record for an id from the cache, else from one database query, else null. In
        /// memory mode a missing id simply yields null.
        /// </summary>
        public TourAudienceReward Get(int id)
        {
            var primaryKey = (int)id;
            TourAudienceReward orm;
            if (!_lazyPrimaryKeyDictionary.TryGetValue(primaryKey, out orm))
            {
                if (_db == null) {
                    orm = null;
                } else if (_notFounds == null || !_notFounds.Contains(primaryKey)) {
                    // Reached only if this id has not missed before; a miss is remembered in
                    // _notFounds and a hit is cached. A query that cannot be prepared or bound
                    // also returns null here and so counts as a miss.
                    orm = _SelectOne(id);
                    if (orm == null) {
                        if (_notFounds == null)
                            _notFounds = new HashSet<int>();
                        _notFounds.Add(primaryKey);
                    } else {
                        _lazyPrimaryKeyDictionary.Add(primaryKey, orm);
                    }
                }
            }
            return orm;
        }
        private TourAudienceReward _SelectOne(int id)
        {

            // Column 0 of this query's result is eventId, not id, because id is the bound
            // parameter; the indexes below must match that column order.
            var query = _db.GetSelectQuery_TourAudienceReward();
            if (query == null) return null;

            // bind parameters
            if (!query.BindInt(1, id)) return null;

            // execute
            TourAudienceReward orm = null;
            // Only the first result row is read, since one row is expected per id.
            if (query.Step())
            {
                // columns
                int eventId = query.GetInt(0);
                int needAudience = query.GetInt(1);
                ushort rewardType = (ushort)query.GetInt(2);
                int rewardId = query.GetInt(3);
                int rewardValue = query.GetInt(4);
                int addValue1 = query.GetInt(5);
                int addValue2 = query.GetInt(6);
                int addValue3 = query.GetInt(7);

                orm = new TourAudienceReward(
                          id,
                          eventId,
                          needAudience,
                          rewardType,
                          rewardId,
                          rewardValue,
                          addValue1,
                          addValue2,
                          addValue3);
            }
            else
            {
                // not found
            }

            // reset
            query.Reset();

            // Reset has run on both the found and not-found paths, leaving the prepared query
            // ready for the next bind.
            return orm;
        }

        /// <summary>
        /// Returns one record for an event. In memory mode it is the first match met while
        /// enumerating the cache. In database mode it is the first row of the event-index query,
        /// replaced by the cached instance when that id is already loaded.
        /// </summary>
        public TourAudienceReward GetWithEventIdOrderByIdAsc(int eventId)
        {
            TourAudienceReward orm;
            if (_db == null) {
                orm = null;
                // If nothing was loaded from a list, the result stays null.
                if (_loadFromMemory) {
                    foreach (var o in _lazyPrimaryKeyDictionary) {
                        if ((int)o.Value.eventId == eventId)
                            return o.Value;
                    }
                }
            } else {
                orm = _SelectWithEventIdOrderByIdAsc(eventId);
                if (orm != null)
                {
                    // Keeping the cached instance means callers holding an earlier result for this
                    // id see the same object.
                    int primaryKey = (int)orm.id;
                    if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
                    {
                        orm = _lazyPrimaryKeyDictionary[primaryKey];
                    }
                    else
                    {
                        _lazyPrimaryKeyDictionary.Add(primaryKey, orm);
                    }
                }
            }
            return orm;
        }
        private TourAudienceReward _SelectWithEventIdOrderByIdAsc(int eventId)
        {
            var query = _db.GetSelectQueryWithIndex_TourAudienceReward_EventId();
            if (query == null) return null;

            // bind parameters
            if (!query.BindInt(1, eventId)) return null;

            // execute
            TourAudienceReward orm = null;
            if (query.Step())
            {
                // Only the first row is turned into a record; the shared builder reads id from
                // column 0, since eventId is bound.
                orm = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
            }

            // reset
            query.Reset();

            return orm;
        }

        /// <summary>
        /// Per-event lists keyed by event id. An empty list is cached too, so an event with no
        /// rewards is not scanned or queried again.
        /// </summary>
        Dictionary<int, List<TourAudienceReward>> _dictionaryWithEventId;
        /// <summary>
        /// Builds each event's list once and returns that same List instance on later calls. The
        /// result is null only when the database query cannot be prepared or bound.
        /// </summary>
        public List<TourAudienceReward> GetListWithEventIdOrderByIdAsc(int eventId)
        {
            int key = eventId;
            if (!_dictionaryWithEventId.ContainsKey(key)) {
                if (_loadFromMemory) {
                    var list = new List<TourAudienceReward>();
                    foreach (var o in _lazyPrimaryKeyDictionary) {
                        if ((int)o.Value.eventId == eventId)
                            list.Add(o.Value);
                    }
                    // Sorts by id ascending; for example ids 7, 3, 5 become 3, 5, 7.
                    list.Sort((x, y) => {
                            return (int)x.id - (int)y.id;
                    });
                    _dictionaryWithEventId.Add(key, list);
                } else {
                    var list = _ListSelectWithEventIdOrderByIdAsc(eventId);
                    // A null result is not cached, so the next call for this event tries the query
                    // again.
                    if (list == null) return null;
                    _dictionaryWithEventId.Add(key, list);
                }
            }
            return _dictionaryWithEventId[key];
        }
        /// <summary>
        /// Turns an empty list into null as well, so callers test a single value: null means the
        /// event has no rewards.
        /// </summary>
        public List<TourAudienceReward> MaybeListWithEventIdOrderByIdAsc(int eventId)
        {
            var list = GetListWithEventIdOrderByIdAsc(eventId);
            return list != null && list.Count > 0 ? list : null;
        }

        /// <summary>
        /// Collects every row of the event-index query. Each record is swapped for the cached
        /// instance when its id is already known, otherwise it is added to the per-id cache.
        /// </summary>
        private List<TourAudienceReward> _ListSelectWithEventIdOrderByIdAsc(int eventId)
        {
            List<TourAudienceReward> list = new List<TourAudienceReward>();
            var query = _db.GetSelectQueryWithIndex_TourAudienceReward_EventId();
            if (query == null) return null;

            // bind parameters
            if (!query.BindInt(1, eventId)) return null;

            // execute
            while(query.Step())
            {
                var orm = _CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
                int primaryKey = (int)orm.id;
                if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
                {
                    orm = _lazyPrimaryKeyDictionary[primaryKey];
                }
                else
                {
                    _lazyPrimaryKeyDictionary.Add(primaryKey, orm);
                }
                list.Add(orm);
            }

            // reset
            query.Reset();

            return list;
        }

        /// <summary>
        /// Shared by the single-row and list event queries. Column 0 is id and the bound eventId
        /// fills the event field, so columns 1 to 7 line up with the constructor arguments that
        /// follow.
        /// </summary>
        private TourAudienceReward _CreateOrmByQueryResultWithEventIdOrderByIdAsc(Sqlite3Plugin.PreparedQuery query, int eventId)
        {
                // columns
                int id = query.GetInt(0);
                int needAudience = query.GetInt(1);
                ushort rewardType = (ushort)query.GetInt(2);
                int rewardId = query.GetInt(3);
                int rewardValue = query.GetInt(4);
                int addValue1 = query.GetInt(5);
                int addValue2 = query.GetInt(6);
                int addValue3 = query.GetInt(7);

            return new TourAudienceReward(
                      id,
                      eventId,
                      needAudience,
                      rewardType,
                      rewardId,
                      rewardValue,
                      addValue1,
                      addValue2,
                      addValue3);
        }

        /// <summary>
        /// Memory mode keeps its data because there is no database to reload from. Database mode
        /// drops both caches and clears _preloaded so that the next full read reloads the table.
        /// </summary>
        public override void Unload()
        {
            if (!_loadFromMemory) {
                _lazyPrimaryKeyDictionary.Clear();
                _dictionaryWithEventId.Clear();
                _preloaded = false;
            }
        }

        /// <summary>
        /// Reads every row through the select-all query, whose column 0 is id; the using block
        /// disposes the query afterwards.
        /// </summary>
        private void _ForcePreloadAllEntries()
        {
            // preload

            using (var query = _db.GetSelectAllQuery_TourAudienceReward())
            {
                while (query.Step())
                {
                    // columns
                    int id_ = query.GetInt(0);
                    int eventId = query.GetInt(1);
                    int needAudience = query.GetInt(2);
                    ushort rewardType = (ushort)query.GetInt(3);
                    int rewardId = query.GetInt(4);
                    int rewardValue = query.GetInt(5);
                    int addValue1 = query.GetInt(6);
                    int addValue2 = query.GetInt(7);
                    int addValue3 = query.GetInt(8);

                    int primaryKey = id_;

                    var orm = new TourAudienceReward(
                              id_,
                              eventId,
                              needAudience,
                              rewardType,
                              rewardId,
                              rewardValue,
                              addValue1,
                              addValue2,
                              addValue3);
                    // Rows already cached by earlier lookups keep their existing instance.
                    if (!_lazyPrimaryKeyDictionary.ContainsKey(primaryKey)) {
                        _lazyPrimaryKeyDictionary.Add(primaryKey, orm);
                    }
                }
            }
            _preloaded = true;
        }

        /// <summary>
        /// Finds the reward with the smallest needAudience strictly above attendance, within one
        /// event. For example, attendance 100 with thresholds 150, 120 and 300 gives gaps of 50, 20
        /// and 200, so the 120 record is returned. A threshold of exactly 100 is not counted, and
        /// null is returned when no threshold lies above attendance.
        /// </summary>
        public TourAudienceReward GetNextAttendanceReward(int attendance, bool storySkipFlag = false, int eventId = 0)
        {
            TourAudienceReward result = null;
            // Zero means no candidate yet. Every accepted gap is at least 1, so zero never matches
            // a real gap.
            int diff = 0;

            // 引数でイベントIDを指定していない場合は
            // 現在進行中イベントのイベントIDをセット
            if (eventId == 0 && SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData != null)
                eventId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData.eventId;

            // Reading dictionary loads the full table in database mode. If eventId is still 0 here
            // (none was passed and no tour user data exists), the event filter below is skipped
            // and records from all events compete.
            foreach (KeyValuePair<int, TourAudienceReward> pair in this.dictionary)
            {
                if (eventId != 0 && (int)pair.Value.eventId != eventId)
                    continue;

                // ストーリースキップフラグがONの状態で
                // かつ、報酬タイプが9の場合は取得対象にしない
                if (storySkipFlag && pair.Value.rewardType == 9)
                    continue;

                if (attendance < pair.Value.needAudience)
                {
                    // Strict greater-than keeps the first record met when gaps are equal, so ties
                    // follow dictionary enumeration order.
                    if (diff == 0 || diff > pair.Value.needAudience - attendance)
                    {
                        diff = pair.Value.needAudience - attendance;
                        result = pair.Value;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// One row of the table. Values are held in anti-cheat obscured types, assigned from plain
        /// ints by implicit conversion and read back through the properties.
        /// </summary>
        public class TourAudienceReward
        {
            /// <summary>
            /// Parses a string row in column order: id, eventId, needAudience, rewardType,
            /// rewardId, rewardValue, then the three addValues. Non-numeric or out-of-range text
            /// makes Parse throw.
            /// </summary>
            public TourAudienceReward(string[] record)
            {
                _id = int.Parse(record[0]);
                _eventId = int.Parse(record[1]);
                _needAudience = int.Parse(record[2]);
                _rewardType = ushort.Parse(record[3]);
                _rewardId = int.Parse(record[4]);
                _rewardValue = int.Parse(record[5]);
                _addValue1 = int.Parse(record[6]);
                _addValue2 = int.Parse(record[7]);
                _addValue3 = int.Parse(record[8]);
            }
            /// <summary>
            /// Every parameter defaults to 0, so a record can be built from any leading subset of
            /// the columns.
            /// </summary>
            public TourAudienceReward(
                int id = 0,
                int eventId = 0,
                int needAudience = 0,
                ushort rewardType = 0,
                int rewardId = 0,
                int rewardValue = 0,
                int addValue1 = 0,
                int addValue2 = 0,
                int addValue3 = 0)
            {
                _id = id;
                _eventId = eventId;
                _needAudience = needAudience;
                _rewardType = rewardType;
                _rewardId = rewardId;
                _rewardValue = rewardValue;
                _addValue1 = addValue1;
                _addValue2 = addValue2;
                _addValue3 = addValue3;
            }

            /// <summary>
            /// ID
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id
            {
                get { return _id; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;

            /// <summary>
            /// イベントID
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId
            {
                get { return _eventId; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;

            /// <summary>
            /// 必要ファン数
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt needAudience
            {
                get { return _needAudience; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _needAudience;

            /// <summary>
            /// 報酬タイプ
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort rewardType
            {
                get { return _rewardType; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort _rewardType;

            /// <summary>
            /// 報酬ID
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId
            {
                get { return _rewardId; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId;

            /// <summary>
            /// 報酬の量
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardValue
            {
                get { return _rewardValue; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardValue;

            /// <summary>
            /// 加算報酬1
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue1
            {
                get { return _addValue1; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue1;

            /// <summary>
            /// 加算報酬2
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue2
            {
                get { return _addValue2; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue2;

            /// <summary>
            /// 加算報酬3
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue3
            {
                get { return _addValue3; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue3;
        }

    }
}
