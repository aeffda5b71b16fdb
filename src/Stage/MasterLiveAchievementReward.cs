/*
 * Serves rows of the live_achievement_reward table as LiveAchievementReward objects, either read
 * on demand from a SQLite-backed MasterLiveDatabase or handed over whole as an in-memory list. The
 * database constructor starts with empty caches, and each lookup fills them. Get and the typeId
 * lookups all resolve through _lazyPrimaryKeyDictionary, so each id maps to one shared object, and
 * per-typeId result lists are kept in _dictionaryWithTypeId. The ArrayList constructor fills the
 * id cache up front and leaves _db null, which switches the typeId lookups to linear scans. Unload
 * empties the caches only in database mode, after which lookups refill them from SQLite.
 */
namespace Stage
{
    /// <summary>
    /// ユースケースに合わせた_LiveAchievementRewardのマスターデータ
    /// </summary>
    public class MasterLiveAchievementReward :  AbstractMasterData
    {
        public const string TABLE_NAME = "live_achievement_reward";

        /// <summary>
        /// Null when the object is built from an in-memory list; _SelectOne, _SelectWithTypeId and
        /// _ListSelectWithTypeId all read from it.
        /// </summary>
        private MasterLiveDatabase _db;

        /// <summary>
        /// True only after the ArrayList constructor. It marks the id cache as the complete table,
        /// so typeId lookups scan that cache instead of querying, and Unload leaves it intact.
        /// </summary>
        private bool _loadFromMemory;
        /// <summary>
        /// Ids that the primary-key query did not find, created on the first miss. Get skips the
        /// database for these ids, and Unload does not clear this set.
        /// </summary>
        private System.Collections.Generic.HashSet<int> _notFounds;

        // LazyLoad対象格納用
        private System.Collections.Generic.Dictionary<int, LiveAchievementReward> _lazyPrimaryKeyDictionary;

        // IndexNameデータ構造
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<LiveAchievementReward>> _dictionaryWithTypeId;

        // デフォルトコンストラクタ(DBからのデータ取得動作)
        public MasterLiveAchievementReward(MasterLiveDatabase db) : base(db)
        {
            // Both caches start empty here and are filled one row or one typeId at a time by Get,
            // GetWithTypeId and GetListWithTypeId.
            _lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, LiveAchievementReward>();
            _dictionaryWithTypeId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<LiveAchievementReward>>();

            _db = db;
        }

        // メモリ上にすべてのデータテーブルを保持する際のコンストラクタ
        public MasterLiveAchievementReward(System.Collections.ArrayList list) : base(list)
        {
            // Each list element must be an ArrayList of 13 strings in column order: id, typeId,
            // achievementType, achievementRank, then type, id and num for rewards 1 to 3.
            _lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, LiveAchievementReward>(list.Count);
            _dictionaryWithTypeId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<LiveAchievementReward>>();

            System.Collections.ArrayList buf;
            int i, len;

            len = list.Count;
            for (i = 0; i < len; ++i) {
                // A non-ArrayList element throws InvalidCastException, and ToArray(typeof(string))
                // throws the same if any element is not a string.
                buf = (System.Collections.ArrayList)list[i];
                LiveAchievementReward orm = new LiveAchievementReward((string[])buf.ToArray(typeof(string)));
                int keyId = (int)orm.id;
                // Add throws ArgumentException on a duplicate id, so the supplied table must have
                // unique ids.
                _lazyPrimaryKeyDictionary.Add(keyId, orm);
            }

            // _db stays null in this mode, which is what routes GetWithTypeId to its scan branch.
            _loadFromMemory = true;
        }

        // SELECT文を使ったデータ取得(supported by MasterDataGeneratorPlugin v2.0.0)
        public LiveAchievementReward Get(int id)
        {
            // Cache first. A hit returns the shared instance. A miss in database mode runs one
            // query and either caches the row or records the id in _notFounds, so repeated
            // requests for a missing id 7 cost one query in total. In memory mode a miss returns
            // null, because TryGetValue leaves orm null.
            int keyId = id;
            LiveAchievementReward orm;
            // 該当の主キーのデータがキャッシュされていない場合
            if (!_lazyPrimaryKeyDictionary.TryGetValue(keyId, out orm)) {
                // DBから取得するように設定されている場合
                if(_db != null) {
                    // 検索済みでDBには存在しないことがわかっている主キー値でないことを確認し、見つからなければDBから取得
                    if (_notFounds == null || !_notFounds.Contains(keyId)) {
                        // DBからのデータ取得
                        orm = _SelectOne(id);
                        // Null here also covers a failed prepare or bind inside _SelectOne, so
                        // either outcome marks the id as absent for the rest of this object's
                        // life.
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
        /// Runs the prepared primary-key query and returns null if the statement cannot be
        /// obtained, the id cannot be bound, or no row comes back.
        /// </summary>
        private LiveAchievementReward _SelectOne(int id)
        {
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_LiveAchievementReward();
            if (query == null) {
                return null;
            }

            if (query.BindInt(1, id) == false) {
                return null;
            }

            LiveAchievementReward orm = null;
            if (query.Step()) {
                // The result columns exclude id: GetInt(0) is typeId and GetInt(11) is rewardNum3.
                // The requested id itself therefore fills the constructor's first argument.
                orm = new LiveAchievementReward(
                    id  // データとして保持している値より利便性のために置換元IDを使用
                    , query.GetInt(0)
                    , query.GetInt(1)
                    , query.GetInt(2)
                    , query.GetInt(3)
                    , query.GetInt(4)
                    , query.GetInt(5)
                    , query.GetInt(6)
                    , query.GetInt(7)
                    , query.GetInt(8)
                    , query.GetInt(9)
                    , query.GetInt(10)
                    , query.GetInt(11)
                );
            } else {
                // 対象のIDが見つからなかった場合はnullを返す
            }

            // Reset readies the statement for the next BindInt and Step.
            query.Reset();

            return orm;
        }

        // ORM for select index

        /// <summary>
        /// 指定した条件に一致するデータの最初のデータを返す
        /// </summary>
        /// <returns>一致するデータが無い場合はnull</returns>
        public LiveAchievementReward GetWithTypeId(int typeId)
        {
            // Unlike GetListWithTypeId, this method never reads or fills _dictionaryWithTypeId, so
            // in database mode each call runs a query.
            LiveAchievementReward orm;

            // 指定したインデックスキーのデータがキャッシュされていないということは最初のデータがまだどこからも取得されていないということなので、すべてメモリにデータがある場合でも、AbstractSqlTableDataのことは無視して、条件にあう値を線形探索する
            if (_db == null)
            {
                // DBを持たない場合(既にデータをすべてメモリに持っている場合はそれを参照する、このケースでもキャッシュとしての挙動をさせてもよい点に注意)
                orm = null;
                if (_loadFromMemory)
                {
                    // Returns whichever matching entry the dictionary enumerates first. The result
                    // is null when nothing matches, or when there is neither a database nor
                    // in-memory data.
                    foreach(System.Collections.Generic.KeyValuePair<int, LiveAchievementReward> item in _lazyPrimaryKeyDictionary)
                    {
                        if ((int)item.Value.typeId == typeId)
                        {
                            return item.Value;
                        }
                    }
                }
            }
            else
            {
                // Only the first row the statement steps to is used; which row that is depends on
                // the SQL behind the prepared statement.
                orm = _SelectWithTypeId(typeId);
                if (orm != null) {
                    int keyId = (int)orm.id;
                    // If Get already cached this id, the cached object replaces the fresh one, so
                    // both methods hand out the same instance.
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
        /// Binds typeId as parameter 1 of the typeId-index query and builds an object from the
        /// first row only. Returns null if the prepare or bind fails, or if the result is empty.
        /// </summary>
        private LiveAchievementReward _SelectWithTypeId(int typeId)
        {
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_LiveAchievementReward_TypeId();
            if (query == null) {
                return null;
            }
            
            if (query.BindInt(1, typeId) == false) {
                return null;
            }

            LiveAchievementReward orm = null;
            if (query.Step()) {
                orm = _CreateOrmByQueryResultWithTypeId(query, typeId);
            }
            
            query.Reset();
            
            return orm;
        }

        /// <summary>
        /// 指定した条件に一致する全データの配列を返す
        /// でも空の配列は返す
        /// </summary>
        public System.Collections.Generic.List<LiveAchievementReward> GetListWithTypeId(int typeId)
        {
            // Each typeId is resolved once and its List is stored. Later calls return that same
            // List instance, so a caller that modifies it changes what every later caller sees.
            int indexKey = typeId;
            if (_dictionaryWithTypeId.ContainsKey(indexKey) == false) {
                // In memory mode the list is built by scanning all rows. A typeId with no rows
                // gets an empty list, which is cached too.
                if (_loadFromMemory) {
                    // インデックステーブルを作る
                    System.Collections.Generic.List<LiveAchievementReward> list = new System.Collections.Generic.List<LiveAchievementReward>();
                    foreach(System.Collections.Generic.KeyValuePair<int, LiveAchievementReward> item in _lazyPrimaryKeyDictionary)
                    {
                        if ((int)item.Value.typeId == typeId)
                        {
                            list.Add(item.Value);                          
                        }   
                    }
                    _dictionaryWithTypeId.Add(indexKey, list);
                } else {
                    System.Collections.Generic.List<LiveAchievementReward> list = _ListSelectWithTypeId(typeId);
                    // Null here means the query could not be prepared or bound. Nothing is cached,
                    // so the next call tries again. A query that succeeds with no rows yields an
                    // empty list, and that list is cached.
                    if (list == null) {
                        return null;
                    }
                    _dictionaryWithTypeId.Add(indexKey, list);
                }
            }

            return _dictionaryWithTypeId[indexKey];
        }

        /// <summary>
        /// 指定した条件に一致する全データの配列を返す
        /// データが存在しなかった場合はnullを返す
        /// </summary>
        public System.Collections.Generic.List<LiveAchievementReward> MaybeListWithTypeId(int typeId)
        {
            // Turns an empty result into null, so callers test a single condition. A non-empty
            // result is the cached list instance.
            System.Collections.Generic.List<LiveAchievementReward> list = this.GetListWithTypeId(typeId);
            if (list == null || list.Count <= 0) {
                return null;
            }

            return list;
        }

        /// <summary>
        /// Steps through every row for typeId. A row whose id is already cached is replaced by the
        /// cached object, and the rest are cached, so list entries are the same instances Get
        /// returns.
        /// </summary>
        private System.Collections.Generic.List<LiveAchievementReward> _ListSelectWithTypeId(int typeId)
        {
            System.Collections.Generic.List<LiveAchievementReward> list = new System.Collections.Generic.List<LiveAchievementReward>();

            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_LiveAchievementReward_TypeId();
            if (query == null) {
                return null;
            }

            if (query.BindInt(1, typeId) == false) {
                return null;
            }

            while (query.Step()) {
                LiveAchievementReward orm = _CreateOrmByQueryResultWithTypeId(query, typeId);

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
        /// Column layout of the typeId-index query: GetInt(0) is id, typeId is omitted and comes
        /// from the bound argument, and GetInt(1) to GetInt(11) run from achievementType to
        /// rewardNum3.
        /// </summary>
        private LiveAchievementReward _CreateOrmByQueryResultWithTypeId(Sqlite3Plugin.PreparedQuery query, int typeId)
        {
            return new LiveAchievementReward(
                query.GetInt(0)
                , typeId
                , query.GetInt(1)
                , query.GetInt(2)
                , query.GetInt(3)
                , query.GetInt(4)
                , query.GetInt(5)
                , query.GetInt(6)
                , query.GetInt(7)
                , query.GetInt(8)
                , query.GetInt(9)
                , query.GetInt(10)
                , query.GetInt(11)
            );
        }

        /// <summary>
        /// In database mode both caches are emptied and later calls reload from SQLite. In memory
        /// mode nothing is cleared, because the id cache is the only copy of the data.
        /// </summary>
        public override void Unload()
        {
            if (_loadFromMemory == false) {
                _lazyPrimaryKeyDictionary.Clear();
                _dictionaryWithTypeId.Clear();
            }
        }

        /// <summary>
        /// Same result as GetListWithTypeId, including the shared cached list and the null on query
        /// failure.
        /// </summary>
        public System.Collections.Generic.List<LiveAchievementReward> GetLiveAchievementRewardFromType(int type) 
        {
            return GetListWithTypeId(type);
        }

        /// <summary>
        /// One table row. Each column is held as a CodeStage AntiCheat ObscuredInt and exposed
        /// read-only through a property of the same name.
        /// </summary>
        public class LiveAchievementReward
        {
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _typeId;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _achievementType;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _achievementRank;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardType1;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId1;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardNum1;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardType2;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId2;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardNum2;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardType3;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId3;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardNum3;


            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id { get { return _id; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt typeId { get { return _typeId; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt achievementType { get { return _achievementType; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt achievementRank { get { return _achievementRank; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardType1 { get { return _rewardType1; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId1 { get { return _rewardId1; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardNum1 { get { return _rewardNum1; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardType2 { get { return _rewardType2; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId2 { get { return _rewardId2; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardNum2 { get { return _rewardNum2; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardType3 { get { return _rewardType3; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId3 { get { return _rewardId3; } }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardNum3 { get { return _rewardNum3; } }

            /// <summary>
            /// Built on the first GetRewardInfo call and kept afterwards.
            /// </summary>
            private RewardInfo[] _rewardInfo;

            /// <summary>
            /// Uses fixed positions, record[0] for id through record[12] for rewardNum3. int.Parse
            /// throws on non-numeric text, and a shorter array throws IndexOutOfRangeException.
            /// </summary>
            public LiveAchievementReward(string[] record)
            {
                _id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[0]);
                _typeId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[1]);
                _achievementType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[2]);
                _achievementRank = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[3]);
                _rewardType1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[4]);
                _rewardId1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[5]);
                _rewardNum1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[6]);
                _rewardType2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[7]);
                _rewardId2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[8]);
                _rewardNum2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[9]);
                _rewardType3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[10]);
                _rewardId3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[11]);
                _rewardNum3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[12]);
            }

            /// <summary>
            /// Every argument defaults to 0. Both query paths pass values positionally, so the
            /// parameter order must match the column order they read.
            /// </summary>
            public LiveAchievementReward(
                int id = 0,
                int typeId = 0,
                int achievementType = 0,
                int achievementRank = 0,
                int rewardType1 = 0,
                int rewardId1 = 0,
                int rewardNum1 = 0,
                int rewardType2 = 0,
                int rewardId2 = 0,
                int rewardNum2 = 0,
                int rewardType3 = 0,
                int rewardId3 = 0,
                int rewardNum3 = 0
            )
            {
                _id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
                _typeId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)typeId;
                _achievementType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)achievementType;
                _achievementRank = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)achievementRank;
                _rewardType1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardType1;
                _rewardId1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardId1;
                _rewardNum1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardNum1;
                _rewardType2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardType2;
                _rewardId2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardId2;
                _rewardNum2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardNum2;
                _rewardType3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardType3;
                _rewardId3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardId3;
                _rewardNum3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardNum3;
            
            }

            public RewardInfo[] GetRewardInfo()
            {
                // RewardInfo is a struct, so the new array already holds three default entries
                // whose fields can be assigned in place. Slot 0 holds reward 1, slot 1 reward 2
                // and slot 2 reward 3. The same array is returned on every later call, so changes
                // a caller makes to it persist.
                if (_rewardInfo == null)
                {
                    _rewardInfo = new RewardInfo[3];
                    _rewardInfo[0].type = _rewardType1;
                    _rewardInfo[0].id = _rewardId1;
                    _rewardInfo[0].num = _rewardNum1;

                    _rewardInfo[1].type = _rewardType2;
                    _rewardInfo[1].id = _rewardId2;
                    _rewardInfo[1].num = _rewardNum2;

                    _rewardInfo[2].type = _rewardType3;
                    _rewardInfo[2].id = _rewardId3;
                    _rewardInfo[2].num = _rewardNum3;
                }
                return _rewardInfo;
            }
    
        }

        /// <summary>
        /// Value-type triple of reward type, id and count, filled by GetRewardInfo.
        /// </summary>
        public struct RewardInfo
        {
                public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt type;
                public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id;
                public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt num;
        }

        // アチーブメントのカテゴリ (LiveDefine.eAchievementType)
        public const int CATEGORY_DECLARATION_1 = (int)LiveDefine.eAchievementType.Score;
        public const int CATEGORY_DECLARATION_2 = (int)LiveDefine.eAchievementType.Combo;
        public const int CATEGORY_DECLARATION_3 = (int)LiveDefine.eAchievementType.ClearNumber;

        /// <summary>
        /// 報酬種別 (GameDefine.eRewardType, told apart by the icon each loads)
        /// </summary>
        public static class RewardType
        {
            public const int STAMINA = 1;	// money icon item_90001
            public const int GEM = 2;	// friend point icon item_90011
            public const int GOLD = 3;	// jewel icon item_90021
            public const int COMMU_POINT = 4;	// jewel icon item_90021
            public const int ITEM = 5;
        }

        /// <summary>
        /// 報酬種別 (GameDefine.eRewardType)
        /// </summary>
        public static class eTYPE
        {
            public const int NONE = 0;
            public const int MANY = 1;	// Money
            public const int FRIENDPT = 2;
            public const int JEWEL = 4;	// FreeJewel; 3 is checked beside it
            public const int ITEM = 5;
        }
    }
}
