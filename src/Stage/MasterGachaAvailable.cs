/*
 * Serves rows of the gacha_available master table, each identified by a gachaId and rewardId pair
 * packed into one ulong key with gachaId in the low 32 bits and rewardId in the high 32 bits. Rows
 * come either from a pre-parsed ArrayList kept in memory or from a database queried on demand. Get
 * resolves one pair through the primary-key cache and a negative cache. GetWithGachaId and
 * GetListWithGachaId use a gachaId index query and merge their results into the same cache, so
 * equal keys always map to one shared instance. GetListWithGachaId also keeps whole lists per
 * gachaId in a second cache that Unload clears together with the first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sqlite3Plugin;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class MasterGachaAvailable : AbstractMasterData
    {
        /// <summary>
        /// One immutable reward entry of a gacha, with values held in obscured types.
        /// </summary>
        public class GachaAvailable
        {
            protected ObscuredInt _gachaId;
            protected ObscuredInt _rewardId;
            protected ObscuredInt _recommendOrder;
            protected ObscuredInt _limitedFlag;
            protected ObscuredInt _relativeOdds;
            protected ObscuredInt _relativeSrOdds;
            protected ObscuredInt _upValue;

            /// <summary>
            /// Builds an entry from a string record by fixed positions, parsing each value with
            /// int.Parse, which throws on non-numeric text.
            /// </summary>
            public GachaAvailable(string[] @record)
            {
                _gachaId = int.Parse(@record[0]);
                _rewardId = int.Parse(@record[2]);
                _recommendOrder = int.Parse(@record[3]);
                _limitedFlag = int.Parse(@record[4]);
                _relativeOdds = int.Parse(@record[5]);
                _relativeSrOdds = int.Parse(@record[6]);
                _upValue = int.Parse(@record[7]);
            }

            public GachaAvailable(int gachaId = 0, int rewardId = 0, int recommendOrder = 0, int limitedFlag = 0, int relativeOdds = 0, int relativeSrOdds = 0, int upValue = 0)
            {
                _gachaId = gachaId;
                _rewardId = rewardId;
                _recommendOrder = recommendOrder;
                _limitedFlag = limitedFlag;
                _relativeOdds = relativeOdds;
                _relativeSrOdds = relativeSrOdds;
                _upValue = upValue;
            }

            public ObscuredInt gachaId { get { return _gachaId; } }
            public ObscuredInt rewardId { get { return _rewardId; } }
            public ObscuredInt recommendOrder { get { return _recommendOrder; } }
            public ObscuredInt limitedFlag { get { return _limitedFlag; } }
            public ObscuredInt relativeOdds { get { return _relativeOdds; } }
            public ObscuredInt relativeSrOdds { get { return _relativeSrOdds; } }
            public ObscuredInt upValue { get { return _upValue; } }
        }

        public const string TABLE_NAME = "gacha_available";
        private MasterGachaDatabase _db;
        private bool _loadFromMemory = false;

        /// <summary>
        /// Packed keys already queried and not found, created lazily on the first miss.
        /// </summary>
        private HashSet<ulong> _notFounds;
        /// <summary>
        /// Primary cache keyed by the packed gachaId/rewardId value and shared by every lookup
        /// method.
        /// </summary>
        private Dictionary<ulong, GachaAvailable> _lazyPrimaryKeyDictionary;
        /// <summary>
        /// Lists already built per gachaId; an empty list is cached as well, so a gachaId with no
        /// rows is not queried again.
        /// </summary>
        private Dictionary<int, List<GachaAvailable>> _dictionaryWithGachaId;

        public MasterGachaAvailable(MasterGachaDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<ulong, GachaAvailable>();
            _dictionaryWithGachaId = new Dictionary<int, List<GachaAvailable>>();
            _db = db;
        }

        /// <summary>
        /// In-memory mode: each element is an ArrayList of strings for one row. A duplicate
        /// gachaId/rewardId pair makes Dictionary.Add throw, and _db stays null.
        /// </summary>
        public MasterGachaAvailable(ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<ulong, GachaAvailable>(list.Count);
            _dictionaryWithGachaId = new Dictionary<int, List<GachaAvailable>>();
            for (int i = 0, count = list.Count; i < count; ++i)
            {
                GachaAvailable orm = new GachaAvailable((list[i] as ArrayList).ToArray(typeof(string)) as string[]);
                // Packs the pair into one key, for example gachaId 5 and rewardId 3 give 5 | (3 <<
                // 32) = 12884901893.
                ulong key = ((ulong)(int)orm.gachaId) | (((ulong)(int)orm.rewardId) << 32);
                _lazyPrimaryKeyDictionary.Add(key, orm);
            }
            _loadFromMemory = true;
        }

        /// <summary>
        /// Produces the same key layout as the internal lookups, so its result can be passed to
        /// Get(ulong).
        /// </summary>
        public ulong GetKey(int gachaId, int rewardId)
        {
            return ((ulong)gachaId) | (((ulong)rewardId) << 32);
        }

        /// <summary>
        /// Splits a packed key back into its halves, the low 32 bits as gachaId and the high 32
        /// bits as rewardId, and delegates to the pair overload.
        /// </summary>
        public GachaAvailable Get(ulong key)
        {
            int gachaId = (int) (key & 0xFFFFFFFF);
            int rewardId = (int) ((key >> 32) & 0xFFFFFFFF);
            return Get(gachaId, rewardId);
        }

        /// <summary>
        /// Looks in the cache, then the negative cache, then the database; in-memory mode returns
        /// null for any pair absent from the list.
        /// </summary>
        public GachaAvailable Get(int gachaId, int rewardId)
        {
            ulong key = ((ulong)gachaId) | (((ulong)rewardId) << 32);
            GachaAvailable result;
            if (!(_lazyPrimaryKeyDictionary.TryGetValue(key, out result)))
            {
                if (_db == null)
                {
                    result = null;
                }
                else if (_notFounds == null || !_notFounds.Contains(key))
                {
                    result = _SelectOne(gachaId, rewardId);
                    if (result == null)
                    {
                        if (_notFounds == null)
                            _notFounds = new HashSet<ulong>();
                        _notFounds.Add(key); // Put negative cache
                    }
                    else
                    {
                        _lazyPrimaryKeyDictionary.Add(key, result);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Binds gachaId to parameter 1 and rewardId to parameter 2, and returns null if the query
        /// is unavailable, either bind fails, or no row matches.
        /// </summary>
        private GachaAvailable _SelectOne(int gachaId, int rewardId)
        {
            PreparedQuery query = _db.GetSelectQuery_GachaAvailable();
            if (query == null) return null;
            if (!query.BindInt(1, gachaId)) return null;
            if (!query.BindInt(2, rewardId)) return null;
            GachaAvailable result = null;
            if (query.Step())
            {
                // Both key columns are bound, so the result starts at recommendOrder.
                int recommendOrder = query.GetInt(0);
                int limitedFlag = query.GetInt(1);
                int relativeOdds = query.GetInt(2);
                int relativeSrOdds = query.GetInt(3);
                int upValue = query.GetInt(4);

                result = new GachaAvailable(gachaId, rewardId, recommendOrder, limitedFlag, relativeOdds, relativeSrOdds, upValue);
            }
            query.Reset();
            return result;
        }

        /// <summary>
        /// Returns only the first row for a gachaId and bypasses both the negative cache and the
        /// per-gachaId list cache, so every call in database mode runs a query.
        /// </summary>
        public GachaAvailable GetWithGachaId(int gachaId)
        {
            GachaAvailable result;
            if (_db == null)
            {
                result = null;
                // Without a database, scans the in-memory cache and returns whichever match the
                // dictionary enumerates first.
                if (_loadFromMemory)
                {
                    foreach (var pair in _lazyPrimaryKeyDictionary)
                    {
                        if ((int)pair.Value.gachaId == gachaId)
                        {
                            return pair.Value;
                        }
                    }
                    return null;
                }
                return result;
            }
            result = _SelectWithGachaId(gachaId);
            if (result == null)
                return result;
            ulong key = ((ulong)(int)result.gachaId) | (((ulong)(int)result.rewardId) << 32);
            // A row that is already cached replaces the freshly read one, so callers always
            // receive the shared instance.
            if (_lazyPrimaryKeyDictionary.ContainsKey(key))
            {
                result = _lazyPrimaryKeyDictionary[key];
            }
            else
            {
                _lazyPrimaryKeyDictionary.Add(key, result);
            }
            return result;
        }

        /// <summary>
        /// Runs the gachaId index query and reads only its first result row.
        /// </summary>
        private GachaAvailable _SelectWithGachaId(int gachaId)
        {
            PreparedQuery query = _db.GetSelectQueryWithIndex_GachaAvailable_GachaId();
            if (query == null) return null;
            if (!query.BindInt(1, gachaId)) return null;
            GachaAvailable result = null;
            if (query.Step())
            {
                result = _CreateOrmByQueryResultWithGachaId(query, gachaId);
            }
            query.Reset();
            return result;
        }

        /// <summary>
        /// Returns the cached list itself, so changes a caller makes to it show up in later calls.
        /// </summary>
        public List<GachaAvailable> GetListWithGachaId(int gachaId)
        {
            int key = gachaId;
            if (!(_dictionaryWithGachaId.ContainsKey(key)))
            {
                // In-memory mode builds the list by scanning every cached entry once per new
                // gachaId.
                if (_loadFromMemory)
                {
                    List<GachaAvailable> list = new List<GachaAvailable>();
                    foreach (var pair in _lazyPrimaryKeyDictionary)
                    {
                        if ((int)pair.Value.gachaId == gachaId)
                        {
                            list.Add(pair.Value);
                        }
                    }
                    _dictionaryWithGachaId.Add(key, list);
                }
                else
                {
                    List<GachaAvailable> list = _ListSelectWithGachaId(gachaId);
                    // Null only when the query could not be prepared or bound; it is not cached,
                    // so the next call tries again.
                    if (list == null)
                    {
                        return null;
                    }
                    _dictionaryWithGachaId.Add(key, list);
                }
            }
            return _dictionaryWithGachaId[key];
        }

        /// <summary>
        /// Gives callers null for both a failed query and a gachaId with no rows.
        /// </summary>
        public List<GachaAvailable> MaybeListWithGachaId(int gachaId)
        {
            List<GachaAvailable> list = GetListWithGachaId(gachaId);
            return (list != null && list.Count > 0) ? list : null;
        }

        /// <summary>
        /// Collects every row for the gachaId. An unusable query gives null, and no matching rows
        /// give an empty list.
        /// </summary>
        private List<GachaAvailable> _ListSelectWithGachaId(int gachaId)
        {
            List<GachaAvailable> list = new List<GachaAvailable>();
            PreparedQuery query = _db.GetSelectQueryWithIndex_GachaAvailable_GachaId();
            if (query == null) return null;
            if (!query.BindInt(1, gachaId)) return null;
            while (query.Step())
            {
                GachaAvailable orm = _CreateOrmByQueryResultWithGachaId(query, gachaId);
                ulong key = ((ulong)(int)orm.gachaId) | (((ulong)(int)orm.rewardId) << 32);
                // Reuses any instance already in the primary cache and adds new ones to it, so a
                // later Get for the same pair returns the object stored in this list.
                if (_lazyPrimaryKeyDictionary.ContainsKey(key))
                {
                    orm = _lazyPrimaryKeyDictionary[key];
                }
                else
                {
                    _lazyPrimaryKeyDictionary.Add(key, orm);
                }
                list.Add(orm);
            }
            query.Reset();
            return list;
        }

        /// <summary>
        /// The index query binds gachaId, so rewardId is result column 0; the caller must already
        /// have stepped the query onto a row.
        /// </summary>
        private GachaAvailable _CreateOrmByQueryResultWithGachaId(PreparedQuery query, int gachaId)
        {
            int rewardId = query.GetInt(0);
            int recommendOrder = query.GetInt(1);
            int limitedFlag = query.GetInt(2);
            int relativeOdds = query.GetInt(3);
            int relativeSrOdds = query.GetInt(4);
            int upValue = query.GetInt(5);
            return new GachaAvailable(gachaId, rewardId, recommendOrder, limitedFlag, relativeOdds, relativeSrOdds, upValue);
        }

        /// <summary>
        /// Only database mode is cleared, dropping both caches so later lookups query again;
        /// in-memory data is kept because there is nothing to reload it from.
        /// </summary>
        public override void Unload()
        {
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _dictionaryWithGachaId.Clear();
            }
        }
    }
}
