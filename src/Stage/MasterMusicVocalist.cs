/*
 * Maps rows of the music vocalist table, each pairing a music data id with a chara id plus a
 * display order, and looks them up by that pair or by either id alone. Both ids are packed into
 * one ulong key for the main cache. A database-built instance fills that cache lazily through
 * prepared queries and remembers missing pairs, while a list-built instance parses every record up
 * front. Lookups by one id go through indexed queries or, in list mode, scan the main cache; their
 * lists are cached per id, and each path reuses the instance already cached under a key rather
 * than keeping a second copy. Unload empties the caches only in database mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class MasterMusicVocalist : AbstractMasterData
    {
        public const string TABLE_NAME = "music_vocalist";

        public class MusicVocalist
        {
            protected ObscuredInt _musicDataId;
            protected ObscuredInt _charaId;
            protected ObscuredInt _dispOrder;

            public MusicVocalist(string[] record)
            {
                _musicDataId = int.Parse(record[0]);
                _charaId = int.Parse(record[1]);
                _dispOrder = int.Parse(record[2]);
            }

            public MusicVocalist(int musicDataId = 0,
                                 int charaId = 0,
                                 int dispOrder = 0)
            {
                _musicDataId = musicDataId;
                _charaId = charaId;
                _dispOrder = dispOrder;
            }

            public ObscuredInt musicDataId
            {
                get { return _musicDataId; }
            }

            public ObscuredInt charaId
            {
                get { return _charaId; }
            }

            public ObscuredInt dispOrder
            {
                get { return _dispOrder; }
            }
        }

        private MasterLiveDatabase _db;
        private bool _loadFromMemory;
        private bool _preloaded;
        /// <summary>
        /// Packed keys whose query returned no row. It is created on the first miss and is not
        /// cleared by Unload.
        /// </summary>
        private HashSet<ulong> _notFounds;
        private Dictionary<ulong, MusicVocalist> _lazyPrimaryKeyDictionary;

        /// <summary>
        /// Per-id lists built by GetListWithMusicDataId and GetListWithCharaId. An empty list is
        /// cached too.
        /// </summary>
        private Dictionary<int, List<MusicVocalist>> _dictionaryWithMusicDataId;
        private Dictionary<int, List<MusicVocalist>> _dictionaryWithCharaId;

        public MasterMusicVocalist(MasterLiveDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<ulong, MusicVocalist>();
            _dictionaryWithMusicDataId = new Dictionary<int, List<MusicVocalist>>();
            _dictionaryWithCharaId = new Dictionary<int, List<MusicVocalist>>();
            _db = db;
        }

        public MasterMusicVocalist(System.Collections.ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<ulong, MusicVocalist>(list.Count);
            _dictionaryWithMusicDataId = new Dictionary<int, List<MusicVocalist>>();
            _dictionaryWithCharaId = new Dictionary<int, List<MusicVocalist>>();

            for (int i = 0, size = list.Count; i < size; ++i)
            {
                var record = new MusicVocalist((string[])((System.Collections.ArrayList) list[i]).ToArray(typeof(string)));

                // musicDataId fills the low 32 bits and charaId the high 32 bits. For example,
                // musicDataId 1001 and charaId 5 give 5 × 2^32 + 1001 = 21474837481. Add throws on
                // a duplicate pair.
                ulong key = ((ulong)(int)record.musicDataId) | ((ulong)(int)record.charaId << (4 * 8));

                _lazyPrimaryKeyDictionary.Add(key, record);
            }

            _loadFromMemory = true;
            // Marking the data as preloaded keeps the dictionary property from calling
            // _ForcePreloadAllEntries, which would need the database that is null here.
            _preloaded = true;
        }

        /// <summary>
        /// Exposes the main cache itself. In database mode the first read loads every row so the
        /// result is complete, and this holds until Unload resets it.
        /// </summary>
        public Dictionary<ulong, MusicVocalist> dictionary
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
        /// Uses the same packing as the constructors, so the key can be passed to Get(ulong) or
        /// used to index dictionary.
        /// </summary>
        public ulong GetKey(int musicDataId,
                            int charaId)
        {
            return ((ulong)musicDataId) | ((ulong)charaId << (4 * 8));
        }

        public MusicVocalist Get(ulong key)
        {
            // Splits the key back: the low 32 bits give musicDataId and the next 32 bits give
            // charaId.
            int musicDataId = (int)(key & 0xffffffff);
            int charaId = (int)((key >> (4 * 8)) & 0xffffffff);
            return Get(musicDataId, charaId);
        }

        public MusicVocalist Get(int musicDataId,
                                 int charaId)
        {
            ulong key = ((ulong)musicDataId) | ((ulong)charaId << (4 * 8));

            MusicVocalist record;
            // A cache hit returns at once. Otherwise record stays null when there is no database
            // or the pair is a known miss, and a query result is either cached or recorded as
            // missing.
            if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out record))
            {
                if (_db == null)
                {
                    record = null;
                }
                else if (_notFounds == null || !_notFounds.Contains(key))
                {
                    record = _SelectOne(musicDataId, charaId);
                    if (record == null)
                    {
                        if (_notFounds == null)
                            _notFounds = new HashSet<ulong>();
                        _notFounds.Add(key);
                    }
                    else
                    {
                        _lazyPrimaryKeyDictionary.Add(key, record);
                    }
                }
            }

            return record;
        }

        private MusicVocalist _SelectOne(int musicDataId,
                                         int charaId)
        {
            var query = _db.GetSelectQuery_MusicVocalist();
            if (query == null) return null;

            // Parameters 1 and 2 are the two ids, and column 0 of the result is the display order.
            if (!query.BindInt(1, musicDataId)) return null;
            if (!query.BindInt(2, charaId)) return null;

            MusicVocalist record = null;
            if (query.Step())
            {
                var dispOrder = query.GetInt(0);

                record = new MusicVocalist(musicDataId,
                                           charaId,
                                           dispOrder);
            }

            // Reset so the prepared query can be reused by the next lookup.
            query.Reset();

            return record;
        }

        /// <summary>
        /// Returns one row for the id. Without a database it scans the cache only in list mode and
        /// returns the first match in Dictionary enumeration order. With a database it always
        /// queries without checking the cache first, then swaps in an already-cached instance for
        /// the same pair so the caller gets the shared object.
        /// </summary>
        public MusicVocalist GetWithMusicDataId(int musicDataId)
        {
            MusicVocalist record = null;
            if (_db == null)
            {
                if (_loadFromMemory)
                {
                    foreach (var pair in _lazyPrimaryKeyDictionary)
                    {
                        if (pair.Value.musicDataId == musicDataId)
                            return pair.Value;
                    }
                }
            }
            else
            {
                record = _SelectWithMusicDataId(musicDataId);
                if (record != null)
                {
                    ulong key = (ulong)(int)record.musicDataId | ((ulong)(int)record.charaId << (4 * 8));

                    if (_lazyPrimaryKeyDictionary.ContainsKey(key))
                    {
                        record = _lazyPrimaryKeyDictionary[key];
                    }
                    else
                    {
                        _lazyPrimaryKeyDictionary.Add(key, record);
                    }
                }
            }

            return record;
        }

        private MusicVocalist _SelectWithMusicDataId(int musicDataId)
        {
            // The index query binds musicDataId as parameter 1 and yields charaId and dispOrder,
            // and only the first row is used.
            var query = _db.GetSelectQueryWithIndex_MusicVocalist_MusicDataId();
            if (query == null) return null;

            if (!query.BindInt(1, musicDataId)) return null;

            MusicVocalist record = null;
            if (query.Step())
            {
                record = _CreateOrmByQueryResultWithMusicDataId(query, musicDataId);
            }

            query.Reset();

            return record;
        }

        /// <summary>
        /// The list for an id is built once and then served from _dictionaryWithMusicDataId until
        /// Unload. Callers get that same List instance, so changing it changes later results.
        /// </summary>
        public List<MusicVocalist> GetListWithMusicDataId(int musicDataId)
        {
            int key = musicDataId;

            if (!_dictionaryWithMusicDataId.ContainsKey(key))
            {
                if (_loadFromMemory)
                {
                    var list = new List<MusicVocalist>();

                    foreach (var pair in _lazyPrimaryKeyDictionary)
                    {
                        if (pair.Value.musicDataId == musicDataId)
                        {
                            list.Add(pair.Value);
                        }
                    }

                    _dictionaryWithMusicDataId.Add(key, list);
                }
                else
                {
                    // A null here means the query could not be prepared or bound. Nothing is
                    // cached, so the next call tries again.
                    var list = _ListSelectWithMusicDataId(musicDataId);
                    if (list == null) return null;
                    _dictionaryWithMusicDataId.Add(key, list);
                }
            }

            return _dictionaryWithMusicDataId[key];
        }
        /// <summary>
        /// Turns an empty list into null so callers can test a single value for no rows.
        /// </summary>
        public List<MusicVocalist> MaybeListWithMusicDataId(int musicDataId)
        {
            var list = GetListWithMusicDataId(musicDataId);

            return list != null && list.Count > 0 ? list : null;
        }

        private List<MusicVocalist> _ListSelectWithMusicDataId(int musicDataId)
        {
            var list = new List<MusicVocalist>();

            var query = _db.GetSelectQueryWithIndex_MusicVocalist_MusicDataId();
            if (query == null) return null;

            if (!query.BindInt(1, musicDataId)) return null;

            // Each row is checked against the main cache: a pair already loaded keeps its existing
            // instance, and new pairs are added to the cache.
            while (query.Step())
            {
                MusicVocalist record = _CreateOrmByQueryResultWithMusicDataId(query, musicDataId);
                ulong key = (ulong)(int)record.musicDataId | ((ulong)(int)record.charaId << (4 * 8));

                if (_lazyPrimaryKeyDictionary.ContainsKey(key))
                {
                    record = _lazyPrimaryKeyDictionary[key];
                }
                else
                {
                    _lazyPrimaryKeyDictionary.Add(key, record);
                }

                list.Add(record);
            }

            query.Reset();

            return list;
        }

        /// <summary>
        /// Reads the index query's columns, where 0 is charaId and 1 is dispOrder. musicDataId
        /// comes from the bound parameter rather than the row.
        /// </summary>
        private MusicVocalist _CreateOrmByQueryResultWithMusicDataId(Sqlite3Plugin.PreparedQuery query,
                                                                     int musicDataId)
        {
            var charaId = query.GetInt(0);
            var dispOrder = query.GetInt(1);

            return new MusicVocalist(musicDataId,
                                     charaId,
                                     dispOrder);
        }

        /// <summary>
        /// Mirrors GetWithMusicDataId keyed on charaId. It uses the same first-match scan in list
        /// mode and the same instance reuse in database mode.
        /// </summary>
        public MusicVocalist GetWithCharaId(int charaId)
        {
            MusicVocalist record = null;
            if (_db == null)
            {
                if (_loadFromMemory)
                {
                    foreach (var pair in _lazyPrimaryKeyDictionary)
                    {
                        if (pair.Value.charaId == charaId)
                            return pair.Value;
                    }
                }
            }
            else
            {
                record = _SelectWithCharaId(charaId);
                if (record != null)
                {
                    ulong key = (ulong)(int)record.musicDataId | ((ulong)(int)record.charaId << (4 * 8));

                    if (_lazyPrimaryKeyDictionary.ContainsKey(key))
                    {
                        record = _lazyPrimaryKeyDictionary[key];
                    }
                    else
                    {
                        _lazyPrimaryKeyDictionary.Add(key, record);
                    }
                }
            }

            return record;
        }

        private MusicVocalist _SelectWithCharaId(int charaId)
        {
            var query = _db.GetSelectQueryWithIndex_MusicVocalist_CharaId();
            if (query == null) return null;

            if (!query.BindInt(1, charaId)) return null;

            MusicVocalist record = null;
            if (query.Step())
            {
                record = _CreateOrmByQueryResultWithCharaId(query, charaId);
            }

            query.Reset();

            return record;
        }

        /// <summary>
        /// Mirrors GetListWithMusicDataId for charaId. The list is built once per id, from a cache
        /// scan in list mode or from the charaId index query otherwise, and a failed query returns
        /// null without caching.
        /// </summary>
        public List<MusicVocalist> GetListWithCharaId(int charaId)
        {
            int key = charaId;

            if (!_dictionaryWithCharaId.ContainsKey(key))
            {
                if (_loadFromMemory)
                {
                    var list = new List<MusicVocalist>();

                    foreach (var pair in _lazyPrimaryKeyDictionary)
                    {
                        if (pair.Value.charaId == charaId)
                        {
                            list.Add(pair.Value);
                        }
                    }

                    _dictionaryWithCharaId.Add(key, list);
                }
                else
                {
                    var list = _ListSelectWithCharaId(charaId);
                    if (list == null) return null;
                    _dictionaryWithCharaId.Add(key, list);
                }
            }

            return _dictionaryWithCharaId[key];
        }
        public List<MusicVocalist> MaybeListWithCharaId(int charaId)
        {
            var list = GetListWithCharaId(charaId);

            return list != null && list.Count > 0 ? list : null;
        }

        private List<MusicVocalist> _ListSelectWithCharaId(int charaId)
        {
            var list = new List<MusicVocalist>();

            var query = _db.GetSelectQueryWithIndex_MusicVocalist_CharaId();
            if (query == null) return null;

            if (!query.BindInt(1, charaId)) return null;

            while (query.Step())
            {
                MusicVocalist record = _CreateOrmByQueryResultWithCharaId(query, charaId);
                ulong key = (ulong)(int)record.musicDataId | ((ulong)(int)record.charaId << (4 * 8));

                if (_lazyPrimaryKeyDictionary.ContainsKey(key))
                {
                    record = _lazyPrimaryKeyDictionary[key];
                }
                else
                {
                    _lazyPrimaryKeyDictionary.Add(key, record);
                }

                list.Add(record);
            }

            query.Reset();

            return list;
        }

        /// <summary>
        /// For the charaId index query, column 0 is musicDataId and column 1 is dispOrder. charaId
        /// comes from the bound parameter.
        /// </summary>
        private MusicVocalist _CreateOrmByQueryResultWithCharaId(Sqlite3Plugin.PreparedQuery query,
                                                                     int charaId)
        {
            var dispOrder = query.GetInt(1);
            var musicDataId = query.GetInt(0);

            return new MusicVocalist(musicDataId,
                                     charaId,
                                     dispOrder);
        }

        /// <summary>
        /// In database mode every cache is emptied and _preloaded is reset, so the next read of
        /// dictionary reloads all rows. List-mode data is kept because there is no database to
        /// reload it from.
        /// </summary>
        public override void Unload()
        {
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _dictionaryWithMusicDataId.Clear();
                _dictionaryWithCharaId.Clear();

                _preloaded = false;
            }
        }

        /// <summary>
        /// Reads every row (musicDataId, charaId, dispOrder) and adds only pairs not already
        /// cached, keeping existing instances that callers may hold. The per-id list caches and the
        /// miss set are left as they are, and the using block disposes the select-all query when
        /// the loop ends.
        /// </summary>
        private void _ForcePreloadAllEntries()
        {
            using (var query = _db.GetSelectAllQuery_MusicVocalist())
            {
                while (query.Step())
                {
                    int musicDataId = query.GetInt(0);
                    int charaId = query.GetInt(1);
                    int dispOrder = query.GetInt(2);

                    ulong key = ((ulong)musicDataId) | ((ulong)charaId << (4 * 8));

                    var record = new MusicVocalist(musicDataId,
                                                   charaId,
                                                   dispOrder);

                    if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
                    {
                        _lazyPrimaryKeyDictionary.Add(key, record);
                    }
                }
            }

            _preloaded = true;
        }
    }
}
