/*
 * Serves rows of the atapon_point_rank_disp table, each an id with a rank range from rankMin to
 * rankMax, from the SQLite master database or from an ArrayList. Get loads single rows on demand
 * and remembers missing ids. The dictionary property first loads every row with a select-all query
 * and then returns the whole id map. GetMinMaxArray reads that map once and keeps the ranges as a
 * MasterRankDisp.RankMinMax array; in memory mode all rows are present from the constructor, so no
 * query runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
namespace Stage
{
    /// <summary>
    /// テーブル atapon_point_rank_disp Sqlite3Plugin から取り出したデータを取り扱うマスターデコーダ.
    /// </summary>
    public class MasterAtaponPointRankDisp : AbstractMasterData
    {
        public const string TABLE_NAME = "atapon_point_rank_disp";
        private MasterAtaponDatabase _db;
        private bool _loadFromMemory = false;
        /// <summary>
        /// True once every row is in _lazyPrimaryKeyDictionary; it is set by the ArrayList
        /// constructor or by a full preload, and reset by Unload in database mode.
        /// </summary>
        private bool _preloaded = false;
        private HashSet<int> _notFounds;
        private Dictionary<int, AtaponPointRankDisp> _lazyPrimaryKeyDictionary;
        public MasterAtaponPointRankDisp(MasterAtaponDatabase db)
        :
            base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, AtaponPointRankDisp>();
            this._db = db;
        }
        //  ArrayList から生成される.
        public MasterAtaponPointRankDisp(ArrayList list)
        :
            base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, AtaponPointRankDisp>(list.Count);
            for (int i = 0, n = list.Count; i < n; ++i)
            {
                AtaponPointRankDisp orm = new AtaponPointRankDisp((string[])((ArrayList)list[i]).ToArray(typeof(string)));
                _lazyPrimaryKeyDictionary.Add((int)orm.id, orm);
            }
            _loadFromMemory = true;
            _preloaded = true;
        }
        /// <summary>
        /// メモリに保持した全てのエントリを返す。
        /// </summary>
        /// <returns>On memory store.</returns>
        public Dictionary<int, AtaponPointRankDisp> dictionary
        {
            get
            {
                // The first read in database mode runs the full preload; later reads return the
                // same dictionary without querying.
                if (!_preloaded)
                {
                    /// <summary>遅延読み込みを無効にして全件読み込む</summary>
                    _ForcePreloadAllEntries();
                }
                return _lazyPrimaryKeyDictionary;
            }
        }
        /// <summary>
        /// 主キーを指定して取得 テスト用も兼ねている
        /// </summary>
        /// <param id="key">primary key.</param>
        /// <returns>Stored ORM with the primary key.</returns>
        public AtaponPointRankDisp Get(int id)
        {
            int key = id;
            // Checks the cache first, then returns null without a database, then runs one query
            // unless the id is in _notFounds; a miss is remembered and a hit is cached.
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

        private AtaponPointRankDisp _SelectOne(int id)
        {
            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQuery_AtaponPointRankDisp();
            if (query == null)
            {
                return null;
            }
            // クエリのバインド.
            if (!query.BindInt(1, id))
            {
                return null;
            }
            AtaponPointRankDisp orm = null;
            // クエリの遂行.
            if (query.Step())
            {
                // Primary key query columns are rank min and rank max; the id is the bound
                // argument.
                int rankMin = query.GetInt(0);
                int rankMax = query.GetInt(1);
                orm = new AtaponPointRankDisp(
                        id: id
                        ,
                        rankMin: rankMin
                        ,
                        rankMax: rankMax
                     );
            }
            /// <summary>クエリのハンドル解放.</summary>
            query.Reset();
            /// <summary>遂行の結果、取得できた ORM を返す.</summary>
            return orm;
        }

        public override void Unload()
        {
            /// <summary>DB参照ではない場合は、不要にする</summary>
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _preloaded = false;
            }
        }
        private void _ForcePreloadAllEntries()
        {
            // The select-all query is disposed by the using block; its columns are id, rank min
            // and rank max.
            using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_AtaponPointRankDisp())
            {
                while (query.Step())
                {
                    int id = query.GetInt(0);
                    int rankMin = query.GetInt(1);
                    int rankMax = query.GetInt(2);
                    int key = id;
                    var entry = new AtaponPointRankDisp(
                        id: id
                        ,
                        rankMin: rankMin
                        ,
                        rankMax: rankMax
                    );
                    // Rows already cached by Get are kept as they are, so existing instances stay
                    // valid and Add never sees a duplicate key.
                    if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
                    {
                        _lazyPrimaryKeyDictionary.Add(key, entry);
                    }
                }
            }
            _preloaded = true;
        }

        /// <summary>
        /// Built on the first call and then returned as is on every later call.
        /// </summary>
        private MasterRankDisp.RankMinMax[] _minMaxArray = null;
        public MasterRankDisp.RankMinMax[] GetMinMaxArray()
        {
            if (_minMaxArray == null)
            {
                // Reading dictionary here forces the full preload, so the array gets one element
                // per row in the table.
                _minMaxArray = new MasterRankDisp.RankMinMax[dictionary.Count];
                int i = 0;
                foreach (KeyValuePair<int, AtaponPointRankDisp> kvpair in dictionary)
                {
                    // Elements are written field by field in place, in the dictionary's
                    // enumeration order, and nothing sorts them by rank. Example: rows (id 1, 1,
                    // 10) and (id 2, 11, 100) enumerated in that order give [{1,10},{11,100}].
                    _minMaxArray[i].rankMin = (int)kvpair.Value.rankMin;
                    _minMaxArray[i].rankMax = (int)kvpair.Value.rankMax;
                    ++i;
                }
            }
            return _minMaxArray;
        }

        /// <summary>
        /// テーブル atapon_point_rank_disp
        /// </summary>
        public class AtaponPointRankDisp
        {
            protected ObscuredInt _id; /// <summary>ID（オートインクリメントインデックス）</summary>
            protected ObscuredInt _rankMin; /// <summary>？～rankMaxまで、配分した画像を出す</summary>
            protected ObscuredInt _rankMax; /// <summary>rankMin～？まで、配分した画像を出す</summary>
            /// <summary>
            /// Record layout: 0 id, 2 rank min, 3 rank max; index 1 is not read, and int.Parse
            /// throws on non-integer text.
            /// </summary>
            public AtaponPointRankDisp(string[] record)
            {
                this._id = int.Parse(record[0]); /// <summary>ID（オートインクリメントインデックス）</summary>
                this._rankMin = int.Parse(record[2]); /// <summary>？～rankMaxまで、配分した画像を出す</summary>
                this._rankMax = int.Parse(record[3]); /// <summary>rankMin～？まで、配分した画像を出す</summary>
            }
            public AtaponPointRankDisp(int id = 0, int rankMin = 0, int rankMax = 0)
            {
                this._id = id; /// <summary>ID（オートインクリメントインデックス）</summary>
                this._rankMin = rankMin; /// <summary>？～rankMaxまで、配分した画像を出す</summary>
                this._rankMax = rankMax; /// <summary>rankMin～？まで、配分した画像を出す</summary>
            }
            public ObscuredInt id
            {
                get { return _id; }
            }
            public ObscuredInt rankMin
            {
                get { return _rankMin; }
            }
            public ObscuredInt rankMax
            {
                get { return _rankMax; }
            }
        }

    }
}
