/*
 * Serves rows of the atapon_detail table, each linking an event id and a live detail id to a cost
 * value and a bet type. Rows come either from the SQLite master database or from an ArrayList held
 * in memory. In database mode, rows fetched by id, by event, or by event and live detail all pass
 * through _lazyPrimaryKeyDictionary, so a row seen by one lookup is returned as the same instance
 * by the others. Ids the database lacks are remembered in _notFounds, and event lists are cached
 * per event id. GetAtaponDetailByLiveDetail joins these rows with MasterLiveDetail from
 * MasterDataManager to match on difficulty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
namespace Stage
{
    /// <summary>
    /// テーブル atapon_detail Sqlite3Plugin から取り出したデータを取り扱うマスターデコーダ.
    /// </summary>
    public class MasterAtaponDetail : AbstractMasterData
    {
        public const string TABLE_NAME = "atapon_detail";
        private MasterAtaponDatabase _db;
        private bool _loadFromMemory = false;
        /// <summary>
        /// Ids that Get looked up in the database without finding a row; the set is created on the
        /// first miss and checked so the same query is not repeated.
        /// </summary>
        private HashSet<int> _notFounds;
        /// <summary>
        /// Id-to-row cache shared by every lookup; in memory mode it holds all rows from the
        /// ArrayList keyed by their id column, so a duplicate id there makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<int, AtaponDetail> _lazyPrimaryKeyDictionary;
        /// <summary>
        /// Event id to its rows in ascending id order; filled lazily by
        /// GetListWithEventIdOrderByIdAsc.
        /// </summary>
        private Dictionary<int, List<AtaponDetail>> _dictionaryWithEventId; /// <summary>EventIdでのインデックスを作っておく</summary>
        public MasterAtaponDetail(MasterAtaponDatabase db)
        :
            base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, AtaponDetail>();
            _dictionaryWithEventId = new Dictionary<int, List<AtaponDetail>>();
            this._db = db;
        }
        //  ArrayList から生成される.
        public MasterAtaponDetail(ArrayList list)
        :
            base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, AtaponDetail>(list.Count);
            _dictionaryWithEventId = new Dictionary<int, List<AtaponDetail>>();
            for (int i = 0, n = list.Count; i < n; ++i)
            {
                AtaponDetail orm = new AtaponDetail((string[])((ArrayList)list[i]).ToArray(typeof(string)));
                _lazyPrimaryKeyDictionary.Add((int)orm.id, orm);
            }
            _loadFromMemory = true;
        }
        /// <summary>
        /// 主キーを指定して取得 テスト用も兼ねている
        /// </summary>
        /// <param id="key">primary key.</param>
        /// <returns>Stored ORM with the primary key.</returns>
        public AtaponDetail Get(int id)
        {
            int key = id;
            // Order of checks: cache hit first, then null in memory mode, then the database unless
            // the id is already known to be missing. Example: Get(7) with no such row queries once
            // and adds 7 to _notFounds; a second Get(7) skips the query and returns null.
            if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out var entry))
            {
                if (_db == null)
                {
                    /// <summary>テスト動作用</summary>
                    return null;
                }
                else if ((_notFounds == null) || !_notFounds.Contains(key))
                {
                    var result = _SelectOne(id: id);
                    if (result == null)
                    {
                        if (_notFounds == null)
                        {
                            _notFounds = new HashSet<int>();
                        }
                        _notFounds.Add(key);
                    }
                    else
                    {
                        entry = result;
                        _lazyPrimaryKeyDictionary.Add(key, entry);
                    }
                }
            }
            return entry;
        }

        private AtaponDetail _SelectOne(int id)
        {
            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQuery_AtaponDetail();
            if (query == null)
            {
                return null;
            }
            // クエリのバインド.
            if (!query.BindInt(1, id))
            {
                return null;
            }
            AtaponDetail orm = null;
            // クエリの遂行.
            if (query.Step())
            {
                // Primary key query columns are event id, live detail id, cost value and bet type;
                // the id is bound, so it comes from the argument.
                int eventId = query.GetInt(0);
                int liveDetailId = query.GetInt(1);
                int costValue = query.GetInt(2);
                int betType = query.GetInt(3);
                orm = new AtaponDetail(
                        id: id
                        ,
                        eventId: eventId
                        ,
                        liveDetailId: liveDetailId
                        ,
                        costValue: costValue
                        ,
                        betType: betType
                     );
            }
            /// <summary>クエリのハンドル解放.</summary>
            query.Reset();
            /// <summary>遂行の結果、取得できた ORM を返す.</summary>
            return orm;
        }
        public AtaponDetail GetWithEventIdOrderByIdAsc(int eventId)
        {
            if (_db == null)
            {
                /// <summary>テスト動作用</summary>
                if (_loadFromMemory)
                {
                    // Memory mode returns the first row met while enumerating that has this event
                    // id; the result is null when none do or when nothing was loaded.
                    foreach (KeyValuePair<int, AtaponDetail> kv in _lazyPrimaryKeyDictionary)
                    {
                        if ((int)kv.Value.eventId == eventId)
                        {
                            return kv.Value;
                        }
                    }
                }
                return null;
            }
            // The database lookup reads only the first row of the event index query. That row is
            // then swapped for a cached instance with the same id, or cached itself, so a later
            // Get(id) returns this same object.
            var one = _SelectWithEventIdOrderByIdAsc(
                eventId: eventId
                );
            if (one == null)
            {
                return null; // 見つからなかった
            }
            var key = (int)one.id;
            if (_lazyPrimaryKeyDictionary.ContainsKey(key))
            {
                one = _lazyPrimaryKeyDictionary[key];
            }
            else
            {
                _lazyPrimaryKeyDictionary.Add(key, one);
            }
            return one;
        }

        private AtaponDetail _SelectWithEventIdOrderByIdAsc(int eventId)
        {
            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_AtaponDetail_EventId();
            if (query == null)
            {
                return null;
            }
            // クエリのバインド.
            if (!query.BindInt(1, eventId))
            {
                return null;
            }
            AtaponDetail orm = null;
            // クエリの遂行.
            if (query.Step())
            {
                orm = this._CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
            }
            /// <summary>クエリのハンドル解放.</summary>
            query.Reset();
            /// <summary>遂行の結果、取得できた ORM を返す.</summary>
            return orm;
        }
        public List<AtaponDetail> GetListWithEventIdOrderByIdAsc(int eventId)
        {
            int key = eventId;
            if (!_dictionaryWithEventId.ContainsKey(key))
            {
                if (_loadFromMemory)
                {
                    List<AtaponDetail> intermEntries = new List<AtaponDetail>();
                    foreach (KeyValuePair<int, AtaponDetail> kv in _lazyPrimaryKeyDictionary)
                    {
                        if ((int)kv.Value.eventId == eventId)
                        {
                            intermEntries.Add(kv.Value);
                        }
                    }
                    // Ids are compared by subtraction, so a negative result puts x first; for ids
                    // 5 and 3 the result is 2, placing 3 before 5.
                    intermEntries.Sort(delegate (AtaponDetail x, AtaponDetail y) {
                        return (int)x.id - (int)y.id;
                    });
                    // An event with no rows is cached as an empty list, so later calls skip the
                    // scan.
                    _dictionaryWithEventId.Add(key, intermEntries);
                }
                else
                {
                    // The database path relies on the index query for ordering and does not cache
                    // null if the query cannot run.
                    List<AtaponDetail> list = _ListSelectWithEventIdOrderByIdAsc(eventId);
                    if (list == null)
                    {
                        return null;
                    }
                    _dictionaryWithEventId.Add(key, list);
                }
            }

            return _dictionaryWithEventId[key];
        }
        public List<AtaponDetail> MaybeListWithEventIdOrderByIdAsc(int eventId)
        {
            /// <summary>存在しない場合はErrorにせず null を返す</summary>
            var asset = GetListWithEventIdOrderByIdAsc(
                eventId: eventId
                );
            return ((asset != null && asset.Count > 0) ? asset : null);
        }

        private List<AtaponDetail> _ListSelectWithEventIdOrderByIdAsc(int eventId)
        {
            List<AtaponDetail> results = new List<AtaponDetail>();
            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_AtaponDetail_EventId();
            if (query == null)
            {
                return null;
            }
            // クエリのバインド
            if (!query.BindInt(1, eventId))
            {
                return null;
            }
            // クエリの遂行
            while (query.Step())
            {
                AtaponDetail orm = this._CreateOrmByQueryResultWithEventIdOrderByIdAsc(query, eventId);
                // A row already cached by id replaces the fresh instance in the list, keeping one
                // object per id across Get, the single-row lookups and the event lists.
                var key = (int)orm.id;
                if (_lazyPrimaryKeyDictionary.ContainsKey(key))
                {
                    orm = _lazyPrimaryKeyDictionary[key];
                }
                else
                {
                    _lazyPrimaryKeyDictionary.Add(key, orm);
                }
                results.Add(orm);
            }
            /// <summary>クエリのハンドル解放.</summary>
            query.Reset();
            /// <summary>遂行の結果、取得できた ORM を返す.</summary>
            return results;
        }

        private AtaponDetail _CreateOrmByQueryResultWithEventIdOrderByIdAsc(Sqlite3Plugin.PreparedQuery query, int eventId)
        {
            // Event index query columns are id, live detail id, cost value and bet type; the event
            // id is the bound argument, not a column read here.
            int id = query.GetInt(0);
            int liveDetailId = query.GetInt(1);
            int costValue = query.GetInt(2);
            int betType = query.GetInt(3);
            /// <summary>フィールド列を先に取得したので、順序に合わせて引数の設定を行う.</summary>
            AtaponDetail orm = new AtaponDetail(
                id: id
                ,
                eventId: eventId
                ,
                liveDetailId: liveDetailId
                ,
                costValue: costValue
                ,
                betType: betType
            );
            return orm;
        }
        public AtaponDetail GetWithEventIdAndLiveDetailId(int eventId, int liveDetailId)
        {
            if (_db == null)
            {
                /// <summary>テスト動作用</summary>
                if (_loadFromMemory)
                {
                    foreach (KeyValuePair<int, AtaponDetail> kv in _lazyPrimaryKeyDictionary)
                    {
                        // Both the event id and the live detail id must match; the first such row
                        // met in enumeration is returned.
                        if ((int)kv.Value.eventId == eventId && (int)kv.Value.liveDetailId == liveDetailId)
                        {
                            return kv.Value;
                        }
                    }
                }
                return null;
            }
            var one = _SelectWithEventIdAndLiveDetailId(
                eventId: eventId,
                liveDetailId: liveDetailId
                );
            if (one == null)
            {
                return null; // 見つからなかった
            }
            var key = (int)one.id;
            if (_lazyPrimaryKeyDictionary.ContainsKey(key))
            {
                one = _lazyPrimaryKeyDictionary[key];
            }
            else
            {
                _lazyPrimaryKeyDictionary.Add(key, one);
            }
            return one;
        }

        private AtaponDetail _SelectWithEventIdAndLiveDetailId(int eventId, int liveDetailId)
        {
            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_AtaponDetail_EventId_LiveDetailId();
            if (query == null)
            {
                return null;
            }
            // クエリのバインド.
            if (!query.BindInt(1, eventId))
            {
                return null;
            }
            // Parameter 1 is the event id and parameter 2 the live detail id; a failed bind on
            // either returns null, which callers treat as no row.
            if (!query.BindInt(2, liveDetailId))
            {
                return null;
            }
            AtaponDetail orm = null;
            // クエリの遂行.
            if (query.Step())
            {
                orm = this._CreateOrmByQueryResultWithEventIdAndLiveDetailId(query, eventId, liveDetailId);
            }
            /// <summary>クエリのハンドル解放.</summary>
            query.Reset();
            /// <summary>遂行の結果、取得できた ORM を返す.</summary>
            return orm;
        }

        private AtaponDetail _CreateOrmByQueryResultWithEventIdAndLiveDetailId(Sqlite3Plugin.PreparedQuery query, int eventId, int liveDetailId)
        {
            // This query has only three columns (id, cost value, bet type), so the column numbers
            // differ from the event-only query even though cost value and bet type are the same
            // fields.
            int id = query.GetInt(0);
            int costValue = query.GetInt(1);
            int betType = query.GetInt(2);
            /// <summary>フィールド列を先に取得したので、順序に合わせて引数の設定を行う.</summary>
            AtaponDetail orm = new AtaponDetail(
                id: id
                ,
                eventId: eventId
                ,
                liveDetailId: liveDetailId
                ,
                costValue: costValue
                ,
                betType: betType
            );
            return orm;
        }
        /// <summary>
        /// In database mode both caches are emptied so later lookups query again; in memory mode
        /// the ArrayList rows are kept since they cannot be reloaded.
        /// </summary>
        public override void Unload()
        {
            /// <summary>DB参照ではない場合は、不要にする</summary>
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _dictionaryWithEventId.Clear();
            }
        }

        /// <summary>
        /// Thin wrapper over GetWithEventIdAndLiveDetailId with the same null-on-miss result.
        /// </summary>
        public AtaponDetail GetAtaponDetail(int eventId, int liveDetailId)
        {
            return GetWithEventIdAndLiveDetailId(
                eventId: eventId
                ,
                liveDetailId: liveDetailId
                );
        }

        /// <summary>
        /// Returns the lowest-id row of the event through the sorted, cached list, or null when the
        /// event has no rows.
        /// </summary>
        public AtaponDetail GetAtaponDetailFirstOne(int eventId)
        {
            var asset = GetListWithEventIdOrderByIdAsc(
                eventId: eventId
                );
            return ((asset.Count > 0) ? asset[0] : null);
        }

        public AtaponDetail GetAtaponDetailByLiveDetail(int eventId, int liveDetailId)
        {
            // MasterLiveDetail is reached through the MasterDataManager singleton, so that manager
            // must be set up before this call; an unknown liveDetailId returns null at once.
            MasterLiveDetail masterLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
            if (masterLiveDetail.Get(liveDetailId) == null)
            {
                return null;
            }
            MasterLiveDetail.LiveDetail liveDetail = masterLiveDetail.Get(liveDetailId);
            var asset = GetListWithEventIdOrderByIdAsc(
                eventId: eventId
                );
            // Finds the first row of the event, in ascending id order, whose own live detail has
            // the same difficultyType as the given one. Example: given live detail 101 of
            // difficulty 3 and event rows for live details 200 (difficulty 2) and 201 (difficulty
            // 3), the row for 201 is returned. Rows whose live detail is absent from
            // MasterLiveDetail.dictionary are skipped.
            foreach (AtaponDetail element in asset)
            {
                if ((int)element.eventId != eventId)
                {
                    continue;
                }
                if (masterLiveDetail.dictionary.ContainsKey((int)element.liveDetailId))
                {
                    MasterLiveDetail.LiveDetail detail = masterLiveDetail.dictionary[(int)element.liveDetailId];
                    if ((int)detail.difficultyType == (int)liveDetail.difficultyType)
                    {
                        return element;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// テーブル atapon_detail
        /// </summary>
        public class AtaponDetail
        {
            /// <summary>
            /// Fields use ObscuredInt so values stay encoded in memory; every reader casts to int
            /// before comparing.
            /// </summary>
            protected ObscuredInt _id; /// <summary>PK</summary>
            protected ObscuredInt _eventId; /// <summary>event_info.id</summary>
            protected ObscuredInt _liveDetailId; /// <summary>liveDetail.id</summary>
            protected ObscuredInt _costValue; /// <summary>ライブ開始時のコスト</summary>
            protected ObscuredInt _betType; /// <summary>ベットタイプ</summary>
            /// <summary>
            /// Record layout: 0 id, 1 event id, 2 live detail id, 6 cost value, 7 bet type; indexes
            /// 3 to 5 are not read, and int.Parse throws on non-integer text.
            /// </summary>
            public AtaponDetail(string[] record)
            {
                this._id = int.Parse(record[0]); /// <summary>PK</summary>
                this._eventId = int.Parse(record[1]); /// <summary>event_info.id</summary>
                this._liveDetailId = int.Parse(record[2]); /// <summary>liveDetail.id</summary>
                this._costValue = int.Parse(record[6]); /// <summary>ライブ開始時のコスト</summary>
                this._betType = int.Parse(record[7]); /// <summary>ベットタイプ</summary>
            }
            /// <summary>
            /// Used by the database paths, which pass every column by name; omitted values default
            /// to 0.
            /// </summary>
            public AtaponDetail(int id = 0, int eventId = 0, int liveDetailId = 0, int costValue = 0, int betType = 0)
            {
                this._id = id; /// <summary>PK</summary>
                this._eventId = eventId; /// <summary>event_info.id</summary>
                this._liveDetailId = liveDetailId; /// <summary>liveDetail.id</summary>
                this._costValue = costValue; /// <summary>ライブ開始時のコスト</summary>
                this._betType = betType; /// <summary>ベットタイプ</summary>
            }
            public ObscuredInt id
            {
                get { return _id; }
            }
            public ObscuredInt eventId
            {
                get { return _eventId; }
            }
            public ObscuredInt liveDetailId
            {
                get { return _liveDetailId; }
            }
            public ObscuredInt costValue
            {
                get { return _costValue; }
            }
            public ObscuredInt betType
            {
                get { return _betType; }
            }
        }

    }
}
