/*
 * Serves rows of the login bonus detail table either lazily from a SQLite database or from an
 * in-memory list parsed once in the constructor. In database mode, rows enter the primary-key
 * dictionary only when Get, GetWithCampaignIdAndRapAndCount or the list lookup reads them. Any row
 * already held is reused, so the lookups share one instance per id. Lists matching a campaign id,
 * rap and count are cached under a packed 64-bit key, and ids the database lacks are remembered in
 * _notFounds so they are queried once. Unload empties both caches in database mode only.
 */
namespace Stage
{
    /**
     * マスタデータ.
     */
    public class MasterLoginBonusDetail : AbstractMasterData
    {
        /** マスタデータ名. */
        public const string TABLE_NAME = "login_bonus_detail";

        /** データベース. */
        private MasterLoginDatabase _db;

        /** DBではなくメモリから参照するかどうか. */
        private bool _loadFromMemory;

        /** 存在しないキーのインデックス. */
        private System.Collections.Generic.HashSet<int> _notFounds;

        /** キー（id）に対するデータを格納する辞書. */
        private System.Collections.Generic.Dictionary<int, MasterLoginBonusDetail.LoginBonusDetail> _lazyPrimaryKeyDictionary;

        /** キー（campaign_id_rap_count）に対するデータを格納する辞書. */
        private System.Collections.Generic.Dictionary<ulong, System.Collections.Generic.List<MasterLoginBonusDetail.LoginBonusDetail>> _dictionaryWithCampaignIdAndRapAndCount;

        // コンストラクタ.
        public MasterLoginBonusDetail(MasterLoginDatabase db) : base(db)
        {
            // Database mode starts with empty caches; rows are added only as lookups read them.
            this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, MasterLoginBonusDetail.LoginBonusDetail>();
            this._dictionaryWithCampaignIdAndRapAndCount = new System.Collections.Generic.Dictionary<ulong, System.Collections.Generic.List<MasterLoginBonusDetail.LoginBonusDetail>>();
            // A non-null _db is what Get and the other lookups test to choose the query path over
            // a dictionary scan.
            this._db = db;
        }

        // DBを使わず、メモリだけで参照する際のコンストラクタ.
        public MasterLoginBonusDetail(System.Collections.ArrayList list) : base(list)
        {
            // Capacity matches the row count because every row is added below.
            this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, MasterLoginBonusDetail.LoginBonusDetail>(list.Count);
            this._dictionaryWithCampaignIdAndRapAndCount = new System.Collections.Generic.Dictionary<ulong, System.Collections.Generic.List<MasterLoginBonusDetail.LoginBonusDetail>>();

            // Each element of list is itself an ArrayList of string cells, converted to string[]
            // for the record constructor.
            for (int i = 0, imax = list.Count; i < imax; i++)
            {
                // The record constructor reads cells 0 to 6 and 10, so each row needs at least 11
                // cells; a non-numeric cell makes int.Parse or ushort.Parse throw and stops
                // construction.
                MasterLoginBonusDetail.LoginBonusDetail orm = new LoginBonusDetail((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
                int key = (int)orm.id;
                // Dictionary.Add throws ArgumentException on a repeated id, so the rows must have
                // unique ids.
                this._lazyPrimaryKeyDictionary.Add(key, orm);
            }

            // _db is never assigned in this constructor and stays null, which sends every lookup
            // to the dictionary instead of a query.
            this._loadFromMemory = true;
        }

        // 主キーによるデータの取得.
        public MasterLoginBonusDetail.LoginBonusDetail Get(int id)
        {
            int key = id;
            MasterLoginBonusDetail.LoginBonusDetail orm;

            // A hit is returned directly in both modes, whether the row came from the constructor
            // or from an earlier query.
            if (this._lazyPrimaryKeyDictionary.TryGetValue(key, out orm) == false)
            {
                // In memory mode the dictionary already holds every row, so a miss means the id
                // does not exist.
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

                    // Only reached for ids neither cached nor recorded as missing.
                    orm = this._SelectOne(id);

                    if (orm == null)
                    {
                        // データベースに存在しないので、次回以降は処理をしないようにインデックスに登録しておく.
                        if (this._notFounds == null)
                        {
                            // The set is created on the first miss only, so it stays null while
                            // every queried id exists.
                            this._notFounds = new System.Collections.Generic.HashSet<int>();
                        }

                        // Later calls with this id return null at the check above without a query;
                        // Unload does not clear this set.
                        this._notFounds.Add(key);
                    }
                    else
                    {
                        // データベースから取得した(遅延読込したデータ)をプライマリインデックスに登録しておく。
                        this._lazyPrimaryKeyDictionary.Add(key, orm);
                    }
                }
            }

            // A non-null result is the same instance the other lookups hand out for this id.
            return orm;
        }

        // 主キーによるデータの取得 SELECTクエリ発行
        private MasterLoginBonusDetail.LoginBonusDetail _SelectOne(int id)
        {
            // The prepared statement is kept by the database object and reused, which is why Reset
            // runs after stepping.
            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQuery_LoginBonusDetail();

            // Get treats a null statement or a failed bind like an absent row and records the id
            // in _notFounds.
            if (query == null)
            {
                return null;
            }

            // プレースホルダへの値の設定に失敗.
            if (query.BindInt(1, id) == false)
            {
                return null;
            }

            MasterLoginBonusDetail.LoginBonusDetail orm = null;

            // Only the first row is read. Because id is the bound value, column 0 is campaign_id
            // and the record's id comes from the argument. The ushort casts truncate wider values
            // in the default unchecked context, e.g. 70000 becomes 4464.
            if (query.Step())
            {
                // 1.campaign_id
                int resultCampaignId = query.GetInt(0);
                // 2.rap
                ushort resultRap = (ushort)query.GetInt(1);
                // 3.count
                ushort resultCount = (ushort)query.GetInt(2);
                // 4.reward_type
                int resultRewardType = query.GetInt(3);
                // 5.reward_id
                int resultRewardId = query.GetInt(4);
                // 6.reward_value
                int resultRewardValue = query.GetInt(5);
                // 10.image
                string resultImage = query.GetText(6);

                orm = new LoginBonusDetail(id, resultCampaignId, resultRap, resultCount, resultRewardType, resultRewardId, resultRewardValue, resultImage);
            }
            else
            {
                // Not found.
            }

            // Reset lets the next call rebind and step the same statement from the start.
            query.Reset();

            return orm;
        }

        // キーによるデータの取得.
        public MasterLoginBonusDetail.LoginBonusDetail GetWithCampaignIdAndRapAndCount(int campaignId, ushort rap, ushort count)
        {
            // Memory mode scans every row and returns the first match in dictionary enumeration
            // order; nothing is cached for this key.
            if (this._db == null)
            {
                if (this._loadFromMemory)
                {
                    foreach (System.Collections.Generic.KeyValuePair<int, MasterLoginBonusDetail.LoginBonusDetail> kvp in this._lazyPrimaryKeyDictionary)
                    {
                        if (kvp.Value.campaignId == campaignId && kvp.Value.rap == rap && kvp.Value.count == count)
                        {
                            return kvp.Value;
                        }
                    }
                }

                // Also reached when _db is null and the memory flag is unset.
                return null; // 見つからなかった
            }

            // Database mode queries on every call; there is no cache keyed by the three values for
            // single-row lookups.
            MasterLoginBonusDetail.LoginBonusDetail orm = this._SelectWithCampaignIdAndRapAndCount(campaignId, rap, count);

            if (orm != null)
            {
                // 取得データの主キー情報を取得し、重複がないか確認する。
                int key = (int)orm.id;

                // If this id was loaded before, the cached instance replaces the fresh one, so Get
                // and this method return the same object.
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
        private MasterLoginBonusDetail.LoginBonusDetail _SelectWithCampaignIdAndRapAndCount(int campaignId, ushort rap, ushort count)
        {
            // Uses the indexed statement shared with _ListSelectWithCampaignIdAndRapAndCount;
            // placeholders 1 to 3 take campaign id, rap and count, the ushort values widening to
            // int.
            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_LoginBonusDetail_CampaignId_Rap_Count();

            if (query == null)
            {
                return null;
            }

            // プレースホルダへの値の設定に失敗.
            if (query.BindInt(1, campaignId) == false)
            {
                return null;
            }

            // プレースホルダへの値の設定に失敗.
            if (query.BindInt(2, rap) == false)
            {
                return null;
            }

            // プレースホルダへの値の設定に失敗.
            if (query.BindInt(3, count) == false)
            {
                return null;
            }

            MasterLoginBonusDetail.LoginBonusDetail orm = null;

            // Only the first matching row becomes a record; further rows are ignored.
            if (query.Step())
            {
                orm = this._CreateOrmByQueryResultWithCampaignIdAndRapAndCount(query, campaignId, rap, count);
            }

            query.Reset();

            return orm;
        }

        /// <summary>
        /// Returns every row matching the three values, building the list once per key and serving
        /// later calls from _dictionaryWithCampaignIdAndRapAndCount.
        /// </summary>
        public System.Collections.Generic.List<MasterLoginBonusDetail.LoginBonusDetail> GetListWithCampaignIdAndRapAndCount(int campaignId, ushort rap, ushort count)
        {
            // campaignId fills bits 0 to 31, rap bits 32 to 47 and count bits 48 to 63; e.g.
            // campaignId 5, rap 2, count 3 gives 0x0003000200000005.
            ulong key = (((ulong)campaignId)) | (((ulong)rap) << 32) | (((ulong)count) << 48);

            if (this._dictionaryWithCampaignIdAndRapAndCount.ContainsKey(key) == false)
            {
                if (this._loadFromMemory)
                {
                    System.Collections.Generic.List<MasterLoginBonusDetail.LoginBonusDetail> list = new System.Collections.Generic.List<MasterLoginBonusDetail.LoginBonusDetail>();

                    foreach (System.Collections.Generic.KeyValuePair<int, MasterLoginBonusDetail.LoginBonusDetail> kvp in this._lazyPrimaryKeyDictionary)
                    {
                        if (kvp.Value.campaignId == campaignId && kvp.Value.rap == rap && kvp.Value.count == count)
                        {
                            list.Add(kvp.Value);
                        }
                    }

                    // An empty list is cached too, so a combination with no rows is scanned only
                    // once.
                    this._dictionaryWithCampaignIdAndRapAndCount.Add(key, list);
                }
                else
                {
                    System.Collections.Generic.List<MasterLoginBonusDetail.LoginBonusDetail> list = this._ListSelectWithCampaignIdAndRapAndCount(campaignId, rap, count);
                    // Null means the statement was unavailable or a bind failed; it is not cached,
                    // so the next call queries again.
                    if (list == null)
                    {
                        return null;
                    }
                    this._dictionaryWithCampaignIdAndRapAndCount.Add(key, list);
                }
            }

            // The cached list itself is returned, so a caller that modifies it changes what later
            // calls receive.
            return this._dictionaryWithCampaignIdAndRapAndCount[key];
        }

        // キーによるデータの取得（データが存在しない場合はnullを返す）.
        public System.Collections.Generic.List<MasterLoginBonusDetail.LoginBonusDetail> MaybeListWithCampaignIdAndRapAndCount(int campaignId, ushort rap, ushort count)
        {
            // Both null and an empty list become null, so callers need one check; a non-empty
            // result is the cached list.
            System.Collections.Generic.List<MasterLoginBonusDetail.LoginBonusDetail> list = this.GetListWithCampaignIdAndRapAndCount(campaignId, rap, count);
            return (list == null || list.Count < 1) ? null : list;
        }

        // キーによるデータの取得.
        private System.Collections.Generic.List<MasterLoginBonusDetail.LoginBonusDetail> _ListSelectWithCampaignIdAndRapAndCount(int campaignId, ushort rap, ushort count)
        {
            // Any early return below discards this list and yields null rather than an empty list.
            System.Collections.Generic.List<MasterLoginBonusDetail.LoginBonusDetail> list = new System.Collections.Generic.List<MasterLoginBonusDetail.LoginBonusDetail>();

            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_LoginBonusDetail_CampaignId_Rap_Count();

            if (query == null)
            {
                return null;
            }

            // プレースホルダへの値の設定に失敗.
            if (query.BindInt(1, campaignId) == false)
            {
                return null;
            }

            // プレースホルダへの値の設定に失敗.
            if (query.BindInt(2, rap) == false)
            {
                return null;
            }

            // プレースホルダへの値の設定に失敗.
            if (query.BindInt(3, count) == false)
            {
                return null;
            }

            // Reads every matching row, unlike the single-row select, which stops after the first.
            while (query.Step())
            {
                // Each row is checked against the primary-key cache, so ids loaded earlier keep
                // their instance and new ones become visible to Get.
                MasterLoginBonusDetail.LoginBonusDetail orm = this._CreateOrmByQueryResultWithCampaignIdAndRapAndCount(query, campaignId, rap, count);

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

                // The list receives the cached instance whenever one existed.
                list.Add(orm);
            }

            // Rewinds the shared statement for the next caller.
            query.Reset();

            return list;
        }

        // SELECTクエリを発行してROWをORMにして返却.
        private MasterLoginBonusDetail.LoginBonusDetail _CreateOrmByQueryResultWithCampaignIdAndRapAndCount(Sqlite3Plugin.PreparedQuery query, int campaignId, ushort rap, ushort count)
        {
            // 0.id
            int id = query.GetInt(0);
            // 1.reward_type
            int rewardType = query.GetInt(1);
            // 2.reward_id
            int rewardId = query.GetInt(2);
            // 3.reward_value
            int rewardValue = query.GetInt(3);
            // 10.image
            string image = query.GetText(4);

            // The indexed query yields only id, reward_type, reward_id, reward_value and image at
            // columns 0 to 4; campaign id, rap and count are taken from the arguments instead.
            return new MasterLoginBonusDetail.LoginBonusDetail(id, campaignId, rap, count, rewardType, rewardId, rewardValue, image);
        }

        // アンロード.
        public override void Unload()
        {
            // Memory-mode rows have no database to reload from, so they are kept; in database mode
            // later lookups simply query again.
            if (this._loadFromMemory == false)
            {
                // After clearing, lookups build new instances, so references held from before no
                // longer match what is returned.
                this._lazyPrimaryKeyDictionary.Clear();
                this._dictionaryWithCampaignIdAndRapAndCount.Clear();
            }
        }

        /** 1レコード分のデータ. */
        public class LoginBonusDetail
        {
            /** ID. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;

            /** キャンペーンID. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _campaignId;

            /** ログイン日数. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort _rap;

            /** ログイン回数. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort _count;

            /** 報酬タイプ. 0.なし 1.金貨 2.エピデコール 3.カード. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardType;

            /** 報酬ID. reward_typeがカードの時：カードID. それ以外の時：0. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId;

            /** 報酬値. 金貨かエピデコールの数. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardValue;

            /** 演出画像. */
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _image;

            /**
             * 初期値をDBから取得したデータでセットする。
             * 
             * @param record DBから取得したデータ.
             */
            public LoginBonusDetail(string[] record)
            {
                // 0.id
                this._id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[0]));
                // 1.campaign_id
                this._campaignId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[1]));
                // 2.rap
                this._rap = (CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort)(ushort.Parse(record[2]));
                // 3.count
                this._count = (CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort)(ushort.Parse(record[3]));
                // 4.reward_type
                this._rewardType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[4]));
                // 5.reward_id
                this._rewardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[5]));
                // 6.reward_value
                this._rewardValue = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[6]));
                // 10.image
                this._image = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[10];
            }

            /** 初期値を指定して、構築。遅延読込時に使用する */
            public LoginBonusDetail(int id = 0, int campaignId = 0, ushort rap = 0, ushort count = 0, int rewardType = 0, int rewardId = 0, int rewardValue = 0, string image = "")
            {
                // 0.id
                this._id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
                // 1.campaign_id
                this._campaignId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)campaignId;
                // 2.rap
                this._rap = (CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort)rap;
                // 3.count
                this._count = (CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort)count;
                // 4.reward_type
                this._rewardType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardType;
                // 5.reward_id
                this._rewardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardId;
                // 6.reward_value
                this._rewardValue = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rewardValue;
                // 10.image
                this._image = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)image;
            }

            /** ID. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id
            {
                // Lookups convert this with (int) to use it as the dictionary key.
                get
                {
                    return this._id;
                }
            }

            /** キャンペーンID. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt campaignId
            {
                get
                {
                    return this._campaignId;
                }
            }

            /** ログイン日数. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort rap
            {
                // Parsed with ushort.Parse or passed as ushort, so it lies in 0 to 65535.
                get
                {
                    return this._rap;
                }
            }

            /** ログイン回数. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort count
            {
                get
                {
                    return this._count;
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

            /** 演出画像. */
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString image
            {
                // Comes from cell 10 of a memory row, or from column 6 or 4 depending on which
                // query built the record.
                get
                {
                    return this._image;
                }
            }
        }
    }
}
