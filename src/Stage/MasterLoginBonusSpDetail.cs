/*
 * Serves special login bonus rows keyed by id, with lookups by type, either lazily from a SQLite
 * database or from an in-memory list parsed in the constructor. In database mode, rows are read
 * only when Get, GetWithType or GetListWithType needs them, and they are recorded in the
 * primary-key dictionary. Any row already held is reused, so the lookups share one instance per
 * id. Ids that returned nothing are remembered in _notFounds, and lists per type are cached in
 * _dictionaryWithType, empty ones included. Unload drops both caches in database mode only, while
 * memory-mode data stays for the object's lifetime.
 */
namespace Stage
{
    /**
     * マスタデータ.
     */
    public class MasterLoginBonusSpDetail : AbstractMasterData
    {
        /** マスタデータ名. */
        public const string TABLE_NAME = "sp_login_bonus_detail";

        /** データベース. */
        private MasterLoginDatabase _db;

        /** DBではなくメモリから参照するかどうか. */
        private bool _loadFromMemory;

        /** 存在しないキーのインデックス. */
        private System.Collections.Generic.HashSet<int> _notFounds;

        /** キー（id）に対するデータを格納する辞書. */
        private System.Collections.Generic.Dictionary<int, MasterLoginBonusSpDetail.LoginBonusSpDetail> _lazyPrimaryKeyDictionary;

        /** キー（type）に対するデータを格納する辞書. */
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MasterLoginBonusSpDetail.LoginBonusSpDetail>> _dictionaryWithType;

        // コンストラクタ.
        public MasterLoginBonusSpDetail(MasterLoginDatabase db) : base(db)
        {
            // Rows arrive here only as lookups read them from the database.
            this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, MasterLoginBonusSpDetail.LoginBonusSpDetail>();
            // Filled per type by GetListWithType; a type absent here has not been looked up since
            // creation or the last Unload.
            this._dictionaryWithType = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MasterLoginBonusSpDetail.LoginBonusSpDetail>>();
            // The lookups test this field to decide between querying and scanning.
            this._db = db;
        }

        // DBを使わず、メモリだけで参照する際のコンストラクタ.
        public MasterLoginBonusSpDetail(System.Collections.ArrayList list) : base(list)
        {
            // Sized for every row, since the loop below adds all of them.
            this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, MasterLoginBonusSpDetail.LoginBonusSpDetail>(list.Count);
            this._dictionaryWithType = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<MasterLoginBonusSpDetail.LoginBonusSpDetail>>();

            // Each list element is an ArrayList of string cells, one per column.
            for (int i = 0, imax = list.Count; i < imax; i++)
            {
                // The record constructor reads cells 0 to 13, so every row needs 14 cells; cells 0
                // to 3 and 5 to 10 must parse as int or construction throws.
                MasterLoginBonusSpDetail.LoginBonusSpDetail orm = new LoginBonusSpDetail((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
                int key = (int)orm.id;
                // A repeated id makes Add throw ArgumentException and aborts the constructor.
                this._lazyPrimaryKeyDictionary.Add(key, orm);
            }

            // _db stays null in this constructor, so every lookup reads the dictionary filled
            // above instead of querying.
            this._loadFromMemory = true;
        }

        // 主キーによるデータの取得.
        public MasterLoginBonusSpDetail.LoginBonusSpDetail Get(int id)
        {
            int key = id;
            MasterLoginBonusSpDetail.LoginBonusSpDetail orm;

            // Cached rows are returned without a query in either mode.
            if (this._lazyPrimaryKeyDictionary.TryGetValue(key, out orm) == false)
            {
                // In memory mode every row was loaded up front, so a miss is final.
                if (this._db == null)
                {
                    orm = null;
                }
                else
                {
                    // DBをチェックしていないことがわかってる場合はここでnullを返却する。
                    if (this._notFounds != null && this._notFounds.Contains(key))
                    {
                        return null;
                    }

                    // The single-row select runs only for ids neither cached nor known to be
                    // missing.
                    orm = this._SelectOne(id);

                    if (orm == null)
                    {
                        // データベースに存在しないので、次回以降は処理をしないようにインデックスに登録しておく.
                        if (this._notFounds == null)
                        {
                            // Created lazily, so the set stays null while every requested id
                            // exists.
                            this._notFounds = new System.Collections.Generic.HashSet<int>();
                        }

                        // The id stays recorded for the object's lifetime, since Unload leaves
                        // _notFounds untouched.
                        this._notFounds.Add(key);
                    }
                    else
                    {
                        // データベースから取得した(遅延読込したデータ)をプライマリインデックスに登録しておく。
                        this._lazyPrimaryKeyDictionary.Add(key, orm);
                    }
                }
            }

            // Null for an absent id, or for a failed statement or bind, which is recorded in
            // _notFounds the same way.
            return orm;
        }

        // 主キーによるデータの取得 SELECTクエリ発行
        private MasterLoginBonusSpDetail.LoginBonusSpDetail _SelectOne(int id)
        {
            // The statement object is reused between calls and must be reset after stepping.
            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQuery_LoginBonusSpDetail();

            if (query == null)
            {
                return null;
            }

            // プレースホルダへの値の設定に失敗.
            if (query.BindInt(1, id) == false)
            {
                return null;
            }

            MasterLoginBonusSpDetail.LoginBonusSpDetail orm = null;

            // At most one row is read. Because id is bound, the columns start at type in column 0
            // and run to end_date in column 12, and the record's id is the argument.
            if (query.Step())
            {
                // 1.type
                int resultType = query.GetInt(0);
                // 2.count
                int resultCount = query.GetInt(1);
                // 3.navi_id
                int resultNaviId = query.GetInt(2);
                // 4.navi_comment
                string resultNaviComment = query.GetText(3);
                // 5.reward_type
                int resultRewardType = query.GetInt(4);
                // 6.reward_id
                int resultRewardId = query.GetInt(5);
                // 7.reward_value
                int resultRewardValue = query.GetInt(6);
                // 8.add_value1
                int resultAddValue1 = query.GetInt(7);
                // 9.add_value2
                int resultAddValue2 = query.GetInt(8);
                // 10.add_value3
                int resultAddValue3 = query.GetInt(9);
                // 11.anim_name
                string resultAnimName = query.GetText(10);
                // 12.start_date
                string resultStartDate = query.GetText(11);
                // 13.end_date
                string resultEndDate = query.GetText(12);

                // The argument order follows the record's field order, with id first.
                orm = new LoginBonusSpDetail(id, resultType, resultCount, resultNaviId, resultNaviComment, resultRewardType, resultRewardId, resultRewardValue, resultAddValue1, resultAddValue2, resultAddValue3, resultAnimName, resultStartDate, resultEndDate);
            }
            else
            {
                // Not found.
            }

            // Rewinds the statement so it can be rebound and stepped again by the next caller.
            query.Reset();

            return orm;
        }

        // キーによるデータの取得.
        public MasterLoginBonusSpDetail.LoginBonusSpDetail GetWithType(int type)
        {
            // Memory mode scans all rows and returns the first whose type matches, in dictionary
            // enumeration order; nothing is cached for this lookup.
            if (this._db == null)
            {
                if (this._loadFromMemory)
                {
                    foreach (System.Collections.Generic.KeyValuePair<int, MasterLoginBonusSpDetail.LoginBonusSpDetail> kvp in this._lazyPrimaryKeyDictionary)
                    {
                        if (kvp.Value.type == type)
                        {
                            return kvp.Value;
                        }
                    }
                }

                // Also returned when _db is null but memory mode is not set.
                return null; // 見つからなかった
            }

            // In database mode the query runs on every call, even for a type already present in
            // _dictionaryWithType.
            MasterLoginBonusSpDetail.LoginBonusSpDetail orm = this._SelectWithType(type);

            if (orm != null)
            {
                // 取得データの主キー情報を取得し、重複がないか確認する。
                int key = (int)orm.id;

                // An id loaded earlier keeps its original instance; the freshly built one is
                // dropped.
                if (this._lazyPrimaryKeyDictionary.ContainsKey(key))
                {
                    // 主キーに重複あり->そちらを返却する.
                    orm = this._lazyPrimaryKeyDictionary[key];
                }
                else
                {
                    // 主キーに重複なし->遅延読込したデータとして登録.
                    this._lazyPrimaryKeyDictionary.Add(key, orm);
                }
            }

            return orm;
        }

        // キーによるデータの取得.
        private MasterLoginBonusSpDetail.LoginBonusSpDetail _SelectWithType(int type)
        {
            // Uses the type-indexed statement shared with _ListSelectWithType.
            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_SpLoginBonusDetail_Type();

            if (query == null)
            {
                return null;
            }

            // プレースホルダへの値の設定に失敗.
            if (query.BindInt(1, type) == false)
            {
                return null;
            }

            MasterLoginBonusSpDetail.LoginBonusSpDetail orm = null;

            // Only the first matching row is converted; any further rows of the same type are
            // ignored.
            if (query.Step())
            {
                orm = this._CreateOrmByQueryResultWithType(query, type);
            }

            query.Reset();

            // Null covers no match, a missing statement and a failed bind alike.
            return orm;
        }

        // キーによるデータの取得.
        public System.Collections.Generic.List<MasterLoginBonusSpDetail.LoginBonusSpDetail> GetListWithType(int type)
        {
            // Type is used directly as the cache key; no packing is needed, unlike lookups with
            // several key values.
            int key = type;

            // Each type is built once; later calls return the cached list without scanning or
            // querying.
            if (this._dictionaryWithType.ContainsKey(key) == false)
            {
                if (this._loadFromMemory)
                {
                    // In memory mode the list is assembled from every loaded row whose type
                    // matches.
                    System.Collections.Generic.List<MasterLoginBonusSpDetail.LoginBonusSpDetail> list = new System.Collections.Generic.List<MasterLoginBonusSpDetail.LoginBonusSpDetail>();

                    foreach (System.Collections.Generic.KeyValuePair<int, MasterLoginBonusSpDetail.LoginBonusSpDetail> kvp in this._lazyPrimaryKeyDictionary)
                    {
                        if (kvp.Value.type == type)
                        {
                            list.Add(kvp.Value);
                        }
                    }

                    // Cached even when empty, so a type with no rows is not scanned again.
                    this._dictionaryWithType.Add(key, list);
                }
                else
                {
                    // In database mode the indexed query supplies the rows and registers them by
                    // id.
                    System.Collections.Generic.List<MasterLoginBonusSpDetail.LoginBonusSpDetail> list = this._ListSelectWithType(type);
                    if (list == null)
                    {
                        // A null list signals a missing statement or failed bind and is not
                        // cached, so a later call retries.
                        return null;
                    }
                    this._dictionaryWithType.Add(key, list);
                }
            }

            // The stored list instance is returned, so changes made by a caller are seen by later
            // callers.
            return this._dictionaryWithType[key];
        }

        // キーによるデータの取得（データが存在しない場合はnullを返す）.
        public System.Collections.Generic.List<MasterLoginBonusSpDetail.LoginBonusSpDetail> MaybeListWithType(int type)
        {
            // GetListWithType fills or reads the cache; this wrapper only changes how an empty
            // result is reported.
            System.Collections.Generic.List<MasterLoginBonusSpDetail.LoginBonusSpDetail> list = this.GetListWithType(type);
            // An empty list and null are both reported as null, so callers need one null check.
            return (list == null || list.Count < 1) ? null : list;
        }

        // キーによるデータの取得.
        private System.Collections.Generic.List<MasterLoginBonusSpDetail.LoginBonusSpDetail> _ListSelectWithType(int type)
        {
            // Early returns below replace this empty list with null.
            System.Collections.Generic.List<MasterLoginBonusSpDetail.LoginBonusSpDetail> list = new System.Collections.Generic.List<MasterLoginBonusSpDetail.LoginBonusSpDetail>();

            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_SpLoginBonusDetail_Type();

            if (query == null)
            {
                // Null here reaches GetListWithType, which skips caching it.
                return null;
            }

            // プレースホルダへの値の設定に失敗.
            if (query.BindInt(1, type) == false)
            {
                return null;
            }

            // Loops until Step reports no more rows, collecting every row of this type.
            while (query.Step())
            {
                // Each row is first built fresh and then swapped for the cached instance when its
                // id is already known.
                MasterLoginBonusSpDetail.LoginBonusSpDetail orm = this._CreateOrmByQueryResultWithType(query, type);

                // 取得データの主キー情報を取得し、重複がないか確認する。
                int key = (int)orm.id;

                // 主キー(uniqueId)で重複チェック.
                if (this._lazyPrimaryKeyDictionary.ContainsKey(key))
                {
                    // 主キーに重複あり->そちらを返却する.
                    orm = this._lazyPrimaryKeyDictionary[key];
                }
                else
                {
                    // 主キーに重複なし->遅延読込したデータとして登録.
                    this._lazyPrimaryKeyDictionary.Add(key, orm);
                }

                // The added record is the shared instance whether it came from the cache or was
                // just registered.
                list.Add(orm);
            }

            // Resetting after the loop lets the shared statement be reused by either type lookup.
            query.Reset();

            // May be empty when no row has this type; GetListWithType caches it either way.
            return list;
        }

        // SELECTクエリを発行してROWをORMにして返却.
        private MasterLoginBonusSpDetail.LoginBonusSpDetail _CreateOrmByQueryResultWithType(Sqlite3Plugin.PreparedQuery query, int type)
        {
            // 0.id
            int id = query.GetInt(0);
            // 1.count
            int count = query.GetInt(1);
            // 2.navi_id
            int naviId = query.GetInt(2);
            // 3.navi_comment
            string naviComment = query.GetText(3);
            // 4.reward_type
            int rewardType = query.GetInt(4);
            // 5.reward_id
            int rewardId = query.GetInt(5);
            // 6.reward_value
            int rewardValue = query.GetInt(6);
            // 7.add_value1
            int addValue1 = query.GetInt(7);
            // 8.add_value2
            int addValue2 = query.GetInt(8);
            // 9.add_value3
            int addValue3 = query.GetInt(9);
            // 10.anim_name
            string animName = query.GetText(10);
            // 11.start_date
            string startDate = query.GetText(11);
            // 12.end_date
            string endDate = query.GetText(12);

            // The type query returns id at column 0 and omits type, so columns 1 to 12 match the
            // same fields as in _SelectOne; type is taken from the argument.
            return new MasterLoginBonusSpDetail.LoginBonusSpDetail(id, type, count, naviId, naviComment, rewardType, rewardId, rewardValue, addValue1, addValue2, addValue3, animName, startDate, endDate);
        }

        // アンロード.
        public override void Unload()
        {
            // Memory-mode data has no database behind it and is kept; clearing in database mode
            // only forces fresh queries.
            if (this._loadFromMemory == false)
            {
                // Cleared records are rebuilt as new instances on the next lookup, so older
                // references no longer match what Get returns.
                this._lazyPrimaryKeyDictionary.Clear();
                // Cached type lists are discarded along with the records they held.
                this._dictionaryWithType.Clear();
            }
        }

        /** 1レコード分のデータ. */
        public class LoginBonusSpDetail
        {
            /** ID. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;

            /** イベント判別用ID. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _type;

            /** ログイン回数. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _count;

            /** おさのびId. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _naviId;

            /** おさのびコメント. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _naviComment;

            /** 報酬タイプ. 0.なし 1.金貨 2.エピデコール 3.カード. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardType;

            /** 報酬ID. reward_typeがカードの時：カードID. それ以外の時：0. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId;

            /** 報酬値. 金貨かエピデコールの数. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardValue;

            /** 追加オプション値1. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue1;

            /** 追加オプション値2. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue2;

            /** 追加オプション値3. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue3;

            /** 再生するアニメーション名. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _animName;

            /** 開始日時. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _startDate;

            /** 終了日時. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _endDate;

            /**
             * 初期値をDBから取得したデータでセットする。
             * 
             * @param record DBから取得したデータ.
             */
            public LoginBonusSpDetail(string[] record)
            {
                // 0.id
                this._id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[0]));
                // 1.type
                this._type = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[1]));
                // 2.count
                this._count = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[2]));
                // 3.navi_id
                this._naviId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[3]));
                // 4.navi_comment
                this._naviComment = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[4];
                // 5.reward_type
                this._rewardType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[5]));
                // 6.reward_id
                this._rewardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[6]));
                // 7.reward_value
                this._rewardValue = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[7]));
                // 8.add_value1
                this._addValue1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[8]));
                // 9.add_value2
                this._addValue2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[9]));
                // 10.add_value3
                this._addValue3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[10]));
                // 11.anim_name
                this._animName = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[11];
                // 12.start_date
                this._startDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[12];
                // 13.end_date
                this._endDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[13];
            }

            /** 初期値を指定して、構築。遅延読込時に使用する */
            public LoginBonusSpDetail(int id = 0, int type = 0, int count = 0, int naviId = 0, string naviComment = "", int rewardType = 0, int rewardId = 0, int rewardValue = 0, int addValue1 = 0, int addValue2 = 0, int addValue3 = 0, string animName = "", string startDate = "", string endDate = "")
            {
                // 0.id
                this._id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
                // 1.type
                this._type = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)type;
                // 2.count
                this._count = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)count;
                // 3.navi_id
                this._naviId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)naviId;
                // 4.navi_comment
                this._naviComment = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)naviComment;
                // 5.reward_type
                this._rewardType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardType;
                // 6.reward_id
                this._rewardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardId;
                // 7.reward_value
                this._rewardValue = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardValue;
                // 8.add_value1
                this._addValue1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)addValue1;
                // 9.add_value2
                this._addValue2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)addValue2;
                // 10.add_value3
                this._addValue3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)addValue3;
                // 11.anim_name
                this._animName = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)animName;
                // 12.start_date
                this._startDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)startDate;
                // 13.end_date
                this._endDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)endDate;
            }

            /** ID. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id
            {
                // Converted with (int) wherever it is used as the primary-key dictionary key.
                get
                {
                    return this._id;
                }
            }

            /** イベント判別用ID. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt type
            {
                get
                {
                    // Compared with the type argument in the memory-mode scans of GetWithType and
                    // GetListWithType.
                    return this._type;
                }
            }

            /** ログイン回数. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt count
            {
                get
                {
                    // An int parsed with int.Parse; it is not part of any lookup key here.
                    return this._count;
                }
            }

            /** おさのびId. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt naviId
            {
                get
                {
                    return this._naviId;
                }
            }

            /** おさのびコメント. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString naviComment
            {
                get
                {
                    // Text read with GetText in database mode or taken unparsed from cell 4 in
                    // memory mode.
                    return this._naviComment;
                }
            }

            /** 報酬タイプ. 0.なし 1.金貨 2.エピデコール 3.カード. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardType
            {
                get
                {
                    return this._rewardType;
                }
            }

            /** 報酬ID. reward_typeがカードの時：カードID. それ以外の時：0. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId
            {
                get
                {
                    return this._rewardId;
                }
            }

            /** 報酬値. 金貨かエピデコールの数. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardValue
            {
                get
                {
                    return this._rewardValue;
                }
            }

            /** 追加オプション値1. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue1
            {
                get
                {
                    return this._addValue1;
                }
            }

            /** 追加オプション値2. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue2
            {
                get
                {
                    // The add_value columns are stored as given; nothing here interprets them.
                    return this._addValue2;
                }
            }

            /** 追加オプション値3. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue3
            {
                get
                {
                    return this._addValue3;
                }
            }

            /** 再生するアニメーション名. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString animName
            {
                get
                {
                    // Holds the column text as read; no check is made that it names anything.
                    return this._animName;
                }
            }

            /** 開始日時. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString startDate
            {
                get
                {
                    // Kept as the raw column text; nothing here parses it, so callers must
                    // interpret its format.
                    return this._startDate;
                }
            }

            /** 終了日時. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString endDate
            {
                get
                {
                    // Stored as text like startDate; the two are not compared or validated here.
                    return this._endDate;
                }
            }
        }
    }
}
