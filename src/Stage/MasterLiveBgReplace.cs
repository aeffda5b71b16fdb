/*
 * Serves rows of live_bg_replace, each tying a season, a setting type and a target live to a
 * before and an after background, and resolves which background a live should use. Rows come
 * lazily from a SQLite-backed MasterLiveDatabase or all at once from an in-memory list, through an
 * id cache, a per-seasonId list cache and a set of ids known to be missing. GetLiveBg is the main
 * consumer: it takes the season's rows from GetLiveBgReplaceList and then lets Include rows
 * override All rows. The dictionary property can force every row into the id cache with one
 * select-all query.
 */
namespace Stage
{
    /// <summary>
    /// ユースケースに合わせた_LiveBgReplaceのマスターデータ
    /// </summary>
    public class MasterLiveBgReplace :  AbstractMasterData
    {
        public const string TABLE_NAME = "live_bg_replace";

        /// <summary>
        /// Null in memory mode; every query path reads from it.
        /// </summary>
        private MasterLiveDatabase _db;

        private System.Collections.Generic.List<int> _includeLiveIdList = new System.Collections.Generic.List<int>();

        private bool _loadFromMemory;
        /// <summary>
        /// True once the id cache holds the whole table, set either by the ArrayList constructor or
        /// by _ForcePreloadAllEntries. Only the dictionary property reads it, and Unload resets it
        /// in database mode.
        /// </summary>
        private bool _preloaded;
        /// <summary>
        /// Ids whose primary-key query found nothing. Get checks this set before querying, and
        /// Unload leaves it untouched.
        /// </summary>
        private System.Collections.Generic.HashSet<int> _notFounds;

        // LazyLoad対象格納用
        private System.Collections.Generic.Dictionary<int, LiveBgReplace> _lazyPrimaryKeyDictionary;

        // IndexNameデータ構造
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<LiveBgReplace>> _dictionaryWithSeasonId;

        /* 変換タイプの種類
         * 全ての配置[AfterBgIdは後に現れるBgId]
         */
        public enum eSetType
        {
            /// <summary>
            /// All rows apply by background: any live whose bgId equals beforeBgId gets afterBgId.
            /// The live named in targetLiveId keeps its own background unless an Include row
            /// overrides it.
            /// </summary>
            All = 1,
            /// <summary>
            /// Include rows apply by live: the live named in targetLiveId gets afterBgId whatever
            /// bgId was passed in, provided afterBgId is above 0. This wins over All rows.
            /// </summary>
            Include = 2,
        }
        
        // デフォルトコンストラクタ(DBからのデータ取得動作)
        public MasterLiveBgReplace(MasterLiveDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, LiveBgReplace>();
            _dictionaryWithSeasonId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<LiveBgReplace>>();

            _db = db;
        }

        // メモリ上にすべてのデータテーブルを保持する際のコンストラクタ
        public MasterLiveBgReplace(System.Collections.ArrayList list) : base(list)
        {
            // Each list element must hold a record laid out as in MasterLiveBgReplaceColumns, and
            // a duplicate id makes Add throw.
            _lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, LiveBgReplace>(list.Count);
            _dictionaryWithSeasonId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<LiveBgReplace>>();

            System.Collections.ArrayList buf;
            int i, len;

            len = list.Count;
            for (i = 0; i < len; ++i) {
                buf = (System.Collections.ArrayList)list[i];
                LiveBgReplace orm = new LiveBgReplace((string[])buf.ToArray(typeof(string)));
                int keyId = (int)orm.id;
                _lazyPrimaryKeyDictionary.Add(keyId, orm);
            }

            _loadFromMemory = true;
            // Marking the cache complete keeps the dictionary property from calling
            // _ForcePreloadAllEntries, which would need _db, and _db is null here.
            _preloaded = true;   // 全データ取得済み
        }

        /// <summary>
        /// Returns the id cache itself, first filling it from the database if needed. Callers that
        /// change it change the cache that Get and the seasonId lookups share.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, LiveBgReplace> dictionary {
            get {
                if (_preloaded == false) {
                    _ForcePreloadAllEntries();
                }
                return _lazyPrimaryKeyDictionary;
            }
        }
        // SELECT文を使ったデータ取得(supported by MasterDataGeneratorPlugin v2.0.0)
        public LiveBgReplace Get(int id)
        {
            // Checks the cache, then _notFounds, then runs one query. A found row is cached and a
            // missing one is recorded, so repeated misses skip the database.
            int keyId = id;
            LiveBgReplace orm;
            // 該当の主キーのデータがキャッシュされていない場合
            if (!_lazyPrimaryKeyDictionary.TryGetValue(keyId, out orm)) {
                // DBから取得するように設定されている場合
                if(_db != null) {
                    // 検索済みでDBには存在しないことがわかっている主キー値でないことを確認し、見つからなければDBから取得
                    if (_notFounds == null || !_notFounds.Contains(keyId)) {
                        // DBからのデータ取得
                        orm = _SelectOne(id);
                        // A prepare or bind failure in _SelectOne also lands here, so the id is
                        // treated as absent for the rest of this object's life.
                        if (orm == null) {
                            // データが見つからなかったと判定したIDをワーキングメモリ上に記録し、以後も同じIDの検索の際にはDBを参照しないようにする
                            if(_notFounds == null) {
                                _notFounds = new System.Collections.Generic.HashSet<int>();
                            }
                            _notFounds.Add(keyId);
                        } else {
                            // 新規に取得したデータをキャッシュする
                            _lazyPrimaryKeyDictionary.Add(keyId, orm);
                        }
                    }
                } else if (_loadFromMemory == false) {
                    // メモリ上にデータがない場合
                    orm = null;
                }
            }
            return orm;
        }

        /// <summary>
        /// Primary-key query. Returns null when the statement is unavailable, the bind fails or no
        /// row is found.
        /// </summary>
        private LiveBgReplace _SelectOne(int id)
        {
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_LiveBgReplace();
            if (query == null) {
                return null;
            }

            if (query.BindInt(1, id) == false) {
                return null;
            }

            LiveBgReplace orm = null;
            if (query.Step()) {
                // The result columns skip id: GetInt(0) to GetInt(4) are seasonId, setType,
                // beforeBgId, afterBgId and targetLiveId. MasterLiveBgReplaceColumns therefore
                // does not apply to this query.
                orm = new LiveBgReplace(
                    id  // データとして保持している値より利便性のために置換元IDを使用
                    , query.GetInt(0)
                    , query.GetInt(1)
                    , query.GetInt(2)
                    , query.GetInt(3)
                    , query.GetInt(4)
                );
            } else {
                // 対象のIDが見つからなかった場合はnullを返す
            }

            query.Reset();

            return orm;
        }

        // ORM for select index

        /// <summary>
        /// 指定した条件に一致するデータの最初のデータを返す
        /// </summary>
        /// <returns>一致するデータが無い場合はnull</returns>
        public LiveBgReplace GetWithSeasonId(int seasonId)
        {
            // Does not use _dictionaryWithSeasonId. In database mode every call queries, then
            // swaps in any already-cached instance for the row's id.
            LiveBgReplace orm;

            // 指定したインデックスキーのデータがキャッシュされていないということは最初のデータがまだどこからも取得されていないということなので、すべてメモリにデータがある場合でも、AbstractSqlTableDataのことは無視して、条件にあう値を線形探索する
            if (_db == null)
            {
                // DBを持たない場合(既にデータをすべてメモリに持っている場合はそれを参照する、このケースでもキャッシュとしての挙動をさせてもよい点に注意)
                orm = null;
                if (_loadFromMemory)
                {
                    // Returns the first match in dictionary enumeration order. The result is null
                    // when nothing matches, or when there is neither a database nor in-memory
                    // data.
                    foreach(System.Collections.Generic.KeyValuePair<int, LiveBgReplace> item in _lazyPrimaryKeyDictionary)
                    {
                        if ((int)item.Value.seasonId == seasonId)
                        {
                            return item.Value;
                        }
                    }
                }
            }
            else
            {
                orm = _SelectWithSeasonId(seasonId);
                if (orm != null) {
                    int keyId = (int)orm.id;
                    if (_lazyPrimaryKeyDictionary.ContainsKey(keyId)) {
                        orm = _lazyPrimaryKeyDictionary[keyId];
                    } else {
                        _lazyPrimaryKeyDictionary.Add(keyId, orm);
                    }
                }
            }
            
            return orm;
        }

        /// <summary>
        /// Builds an object from the first row of the seasonId-index query only; null on prepare
        /// failure, bind failure or an empty result.
        /// </summary>
        private LiveBgReplace _SelectWithSeasonId(int seasonId)
        {
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_LiveBgReplace_SeasonId();
            if (query == null) {
                return null;
            }
            
            if (query.BindInt(1, seasonId) == false) {
                return null;
            }

            LiveBgReplace orm = null;
            if (query.Step()) {
                orm = _CreateOrmByQueryResultWithSeasonId(query, seasonId);
            }
            
            query.Reset();
            
            return orm;
        }

        /// <summary>
        /// 指定した条件に一致する全データの配列を返す
        /// でも空の配列は返す
        /// </summary>
        public System.Collections.Generic.List<LiveBgReplace> GetListWithSeasonId(int seasonId)
        {
            // Resolved once per seasonId and cached, empty lists included, and the returned List
            // is the cached instance. A null return means the database query could not be prepared
            // or bound, and nothing was cached.
            int indexKey = seasonId;
            if (_dictionaryWithSeasonId.ContainsKey(indexKey) == false) {
                if (_loadFromMemory) {
                    // インデックステーブルを作る
                    System.Collections.Generic.List<LiveBgReplace> list = new System.Collections.Generic.List<LiveBgReplace>();
                    foreach(System.Collections.Generic.KeyValuePair<int, LiveBgReplace> item in _lazyPrimaryKeyDictionary)
                    {
                        if ((int)item.Value.seasonId == seasonId)
                        {
                            list.Add(item.Value);                          
                        }   
                    }
                    _dictionaryWithSeasonId.Add(indexKey, list);
                } else {
                    System.Collections.Generic.List<LiveBgReplace> list = _ListSelectWithSeasonId(seasonId);
                    if (list == null) {
                        return null;
                    }
                    _dictionaryWithSeasonId.Add(indexKey, list);
                }
            }

            return _dictionaryWithSeasonId[indexKey];
        }

        /// <summary>
        /// 指定した条件に一致する全データの配列を返す
        /// データが存在しなかった場合はnullを返す
        /// </summary>
        public System.Collections.Generic.List<LiveBgReplace> MaybeListWithSeasonId(int seasonId)
        {
            // Turns an empty list into null. GetLiveBg relies on this to return the original bgId
            // for a season with no rows.
            System.Collections.Generic.List<LiveBgReplace> list = this.GetListWithSeasonId(seasonId);
            if (list == null || list.Count <= 0) {
                return null;
            }

            return list;
        }

        /// <summary>
        /// Each row's object is matched against the id cache before being listed, so list entries
        /// and Get results are the same instances.
        /// </summary>
        private System.Collections.Generic.List<LiveBgReplace> _ListSelectWithSeasonId(int seasonId)
        {
            System.Collections.Generic.List<LiveBgReplace> list = new System.Collections.Generic.List<LiveBgReplace>();

            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_LiveBgReplace_SeasonId();
            if (query == null) {
                return null;
            }

            if (query.BindInt(1, seasonId) == false) {
                return null;
            }

            while (query.Step()) {
                LiveBgReplace orm = _CreateOrmByQueryResultWithSeasonId(query, seasonId);

                int keyId = (int)orm.id;
                if (_lazyPrimaryKeyDictionary.ContainsKey(keyId)) {
                    orm = _lazyPrimaryKeyDictionary[keyId];
                } else {
                    _lazyPrimaryKeyDictionary.Add(keyId, orm);
                }
                list.Add(orm);
            }

            query.Reset();

            return list;
        }

        /// <summary>
        /// Index query columns: GetInt(0) is id, seasonId comes from the bound argument, and
        /// GetInt(1) to GetInt(4) are setType, beforeBgId, afterBgId and targetLiveId.
        /// </summary>
        private LiveBgReplace _CreateOrmByQueryResultWithSeasonId(Sqlite3Plugin.PreparedQuery query, int seasonId)
        {
            return new LiveBgReplace(
                query.GetInt(0)
                , seasonId
                , query.GetInt(1)
                , query.GetInt(2)
                , query.GetInt(3)
                , query.GetInt(4)
            );
        }

        /// <summary>
        /// Database mode only: empties both caches and clears _preloaded, so the next dictionary
        /// access reloads everything. In memory mode the id cache is the only copy and is kept.
        /// </summary>
        public override void Unload()
        {
            if (_loadFromMemory == false) {
                _lazyPrimaryKeyDictionary.Clear();
                _dictionaryWithSeasonId.Clear();
                _preloaded = false;
            }
        }

        /// <summary>
        /// Reads every row with the select-all query, whose columns follow
        /// MasterLiveBgReplaceColumns, and adds only ids not yet cached, so objects already handed
        /// out by Get stay in the cache. The using block disposes the query whether the loop
        /// finishes or throws.
        /// </summary>
        private void _ForcePreloadAllEntries()
        {
            using(Sqlite3Plugin.Query q = _db.GetSelectAllQuery_LiveBgReplace()) {
                while(q.Step()) {
                    int id = q.GetInt((int)MasterLiveBgReplaceColumns.id);
                    int seasonId = q.GetInt((int)MasterLiveBgReplaceColumns.seasonId);
                    int setType = q.GetInt((int)MasterLiveBgReplaceColumns.setType);
                    int beforeBgId = q.GetInt((int)MasterLiveBgReplaceColumns.beforeBgId);
                    int afterBgId = q.GetInt((int)MasterLiveBgReplaceColumns.afterBgId);
                    int targetLiveId = q.GetInt((int)MasterLiveBgReplaceColumns.targetLiveId);

                    int keyId = id;
                    LiveBgReplace orm = new LiveBgReplace(
                        id
                        , seasonId
                        , setType
                        , beforeBgId
                        , afterBgId
                        , targetLiveId
                    );
                    if (!_lazyPrimaryKeyDictionary.ContainsKey(keyId)) {
                        _lazyPrimaryKeyDictionary.Add(keyId, orm);
                    }

                }
            }
            // Set only after the loop finishes. An exception leaves it false, so the next
            // dictionary access retries.
            _preloaded = true;
        }

        /// <summary>
        /// シーズンごとに決められたライブ背景置き換わりに従って指定したライブの固有背景か指定したライブのSSCGだった場合は指定された背景に置き換えて返す
        /// </summary>
        public int GetLiveBg(int seasonId, int liveId, int bgId)
        {
            // Worked example with rows All(before 10, after 20, target live 5) and Include(after
            // 30, target live 7): liveId 7 with bgId 10 gives 30; liveId 5 with bgId 10 gives 10;
            // liveId 6 with bgId 10 gives 20; liveId 6 with bgId 11 gives 11.
            System.Collections.Generic.List<LiveBgReplace> setList = GetLiveBgReplaceList(seasonId);

            if (setList == null)
            {
                return bgId;
            }

            int setBgId = bgId;
            bool isExcludeFromIncludeCondition = false;
            int unconditionalBgId = 0;
            _includeLiveIdList.Clear();

            // When several rows of one type match, the last in list order wins, both for setBgId
            // and for unconditionalBgId. List order is the order in which the rows were added to
            // the cached season list.
            for (int i = 0; i < setList.Count; i++)
            {
                switch (setList[i].setType)
                {
                    case (int)eSetType.All:
                        if (setList[i].beforeBgId == bgId)
                        {
                            setBgId = setList[i].afterBgId;
                            // Only an All row that also matched bgId sets the exclusion flag, and
                            // once set it stays set for the rest of the loop.
                            if (setList[i].targetLiveId == liveId)
                            {
                                isExcludeFromIncludeCondition = true;
                            }
                        }
                        break;
                    case (int)eSetType.Include:
                        // Only targetLiveId is checked here, not bgId. An afterBgId of 0 or below
                        // never passes the later unconditionalBgId > 0 test, so such a row has no
                        // effect.
                        if (setList[i].targetLiveId == liveId)
                        {
                            // Includeは条件にかかわらずセットするのを優先する Allよりも優先
                            unconditionalBgId = setList[i].afterBgId;
                        }
                        break;
                    default:
                        break;
                }
            }

            // 条件指定無しで上書きできるものがあったらそのBgIdを返す
            if (unconditionalBgId > 0)
            {
                return unconditionalBgId;
            }

			// 条件指定外でIncludeに含まない条件になっていた時は元の背景を返す
            if (isExcludeFromIncludeCondition)
            {
                // Reached only when no Include row applied. An All row aimed at this live restores
                // the bgId passed in, even if another matching All row changed setBgId.
                return bgId;
            }

            // 入れ替えた(または入れ替わり対象にならなかったものであるので、指定したBgIdと違う可能性もある)BgIdを返す
            return setBgId;
        }

        // v2.5.0スプリントで追加したwith系以外のインタフェースをより使いやすくするためのメソッド群
        #region With Method Group

        public System.Collections.Generic.List<LiveBgReplace> GetLiveBgReplaceList(int seasonId)
        {
            // Null for a season with no rows or when the query fails; otherwise the cached list
            // shared with GetListWithSeasonId.
            return MaybeListWithSeasonId(seasonId);
        }

        #endregion

        /// <summary>
        /// One table row. Each column is an ObscuredInt exposed read-only, and GetLiveBg compares
        /// these values directly against plain ints.
        /// </summary>
        public class LiveBgReplace
        {

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _seasonId;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _setType;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _beforeBgId;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _afterBgId;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _targetLiveId;


            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id { get { return _id; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt seasonId { get { return _seasonId; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt setType { get { return _setType; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt beforeBgId { get { return _beforeBgId; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt afterBgId { get { return _afterBgId; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt targetLiveId { get { return _targetLiveId; } }

            /// <summary>
            /// Positions come from MasterLiveBgReplaceColumns, so the record must be a full row of
            /// six numeric strings; int.Parse throws on anything else.
            /// </summary>
            public LiveBgReplace(string[] record)
            {
                _id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[(int)MasterLiveBgReplaceColumns.id]);
                _seasonId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[(int)MasterLiveBgReplaceColumns.seasonId]);
                _setType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[(int)MasterLiveBgReplaceColumns.setType]);
                _beforeBgId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[(int)MasterLiveBgReplaceColumns.beforeBgId]);
                _afterBgId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[(int)MasterLiveBgReplaceColumns.afterBgId]);
                _targetLiveId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[(int)MasterLiveBgReplaceColumns.targetLiveId]);
            }

            /// <summary>
            /// All arguments default to 0. The query paths pass them positionally, so the parameter
            /// order must match their column order.
            /// </summary>
            public LiveBgReplace(
                int id = 0,
                int seasonId = 0,
                int setType = 0,
                int beforeBgId = 0,
                int afterBgId = 0,
                int targetLiveId = 0
            )
            {
                _id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
                _seasonId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)seasonId;
                _setType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)setType;
                _beforeBgId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)beforeBgId;
                _afterBgId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)afterBgId;
                _targetLiveId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)targetLiveId;
            
            }
    
        }

        /// <summary>
        /// Column positions of a full row, shared by the string[] constructor and the select-all
        /// query. The primary-key and seasonId queries return narrower rows and use their own
        /// positions.
        /// </summary>
        private enum MasterLiveBgReplaceColumns
        {
            id = 0,
            seasonId = 1,
            setType = 2,
            beforeBgId = 3,
            afterBgId = 4,
            targetLiveId = 5,
        }
    }
}
