/*
 * Serves rows of the atapon_bet_rate table, each pairing a bet type id with a bet rate. Rows come
 * either from the SQLite master database through MasterAtaponDatabase's prepared queries or from
 * rows handed in as an ArrayList. The constructor fixes the mode: with a database, lookups query
 * on demand and list results are cached per bet type; without one, every lookup scans the rows
 * held in memory. GetWithBetTypeId returns one row, while GetListWithBetTypeId and
 * MaybeListWithBetTypeId return every row for a bet type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
namespace Stage
{
    /// <summary>
    /// テーブル atapon_bet_rate Sqlite3Plugin から取り出したデータを取り扱うマスターデコーダ.
    /// </summary>
    public class MasterAtaponBetRate : AbstractMasterData
    {
        public const string TABLE_NAME = "atapon_bet_rate";
        private MasterAtaponDatabase _db;
        private bool _loadFromMemory = false;
        /// <summary>
        /// Holds rows loaded from the ArrayList, keyed by their row position (0, 1, 2, ...) rather
        /// than by any column, so it is only scanned, never looked up by bet type; in database mode
        /// nothing adds to it.
        /// </summary>
        private Dictionary<int, AtaponBetRate> _lazyPrimaryKeyDictionary;
        /// <summary>
        /// Cache from bet type id to every matching row; a key is added the first time
        /// GetListWithBetTypeId resolves it, even when the list is empty.
        /// </summary>
        private Dictionary<int, List<AtaponBetRate>> _dictionaryWithBetTypeId; /// <summary>BetTypeIdでのインデックスを作っておく</summary>
        public MasterAtaponBetRate(MasterAtaponDatabase db)
        :
            base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, AtaponBetRate>();
            _dictionaryWithBetTypeId = new Dictionary<int, List<AtaponBetRate>>();
            this._db = db;
        }
        //  ArrayList から生成される.
        public MasterAtaponBetRate(ArrayList list)
        :
            base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, AtaponBetRate>(list.Count);
            _dictionaryWithBetTypeId = new Dictionary<int, List<AtaponBetRate>>();
            for (int i = 0, n = list.Count; i < n; ++i)
            {
                // Each list element must itself be an ArrayList of strings, converted to a
                // string[] record; _db stays null, which is what switches every lookup to the
                // in-memory scans.
                AtaponBetRate orm = new AtaponBetRate((string[])((ArrayList)list[i]).ToArray(typeof(string)));
                _lazyPrimaryKeyDictionary.Add(i, orm);
            }
            _loadFromMemory = true;
        }
        /// <summary>
        /// データベースから読み込まれた ORM 群の中から、ベットタイプに合致するものを返す。
        /// </summary>
        /// <param id="betTypeId">bet type.</param>
        /// <returns>Stored ORM with the bet type.</returns>
        public AtaponBetRate GetWithBetTypeId(int betTypeId)
        {
            // Without a database, the in-memory rows are scanned and the first one met with a
            // matching bet type is returned; the result is null if none match or if no rows were
            // loaded.
            if (_db == null)
            {
                /// <summary>テスト動作用</summary>
                if (_loadFromMemory)
                {
                    foreach (KeyValuePair<int, AtaponBetRate> kv in _lazyPrimaryKeyDictionary)
                    {
                        if ((int)kv.Value.betTypeId == betTypeId)
                        {
                            return kv.Value;
                        }
                    }
                }
                return null;
            }
            // Results of this single-row lookup are not cached, so each call runs the query again.
            var one = _SelectWithBetTypeId(
                betTypeId: betTypeId
                );
            if (one == null)
            {
                return null;
            }
            return one;
        }

        private AtaponBetRate _SelectWithBetTypeId(int betTypeId)
        {
            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_AtaponBetRate_BetTypeId();
            if (query == null)
            {
                return null;
            }
            // クエリのバインド.
            if (!query.BindInt(1, betTypeId))
            {
                return null;
            }
            AtaponBetRate orm = null;
            // クエリの遂行.
            if (query.Step())
            {
                orm = this._CreateOrmByQueryResultWithBetTypeId(query, betTypeId);
            }
            /// <summary>クエリのハンドル解放.</summary>
            query.Reset();
            /// <summary>遂行の結果、取得できた ORM を返す.</summary>
            return orm;
        }
        public List<AtaponBetRate> GetListWithBetTypeId(int betTypeId)
        {
            int key = betTypeId;
            // Memory path example: rows (1, 10), (2, 20), (1, 30) give key 1 the list [(1,10),
            // (1,30)] and key 5 an empty list, and both are cached for later calls.
            if (!_dictionaryWithBetTypeId.ContainsKey(key))
            {
                if (_loadFromMemory)
                {
                    List<AtaponBetRate> intermEntries = new List<AtaponBetRate>();
                    foreach (KeyValuePair<int, AtaponBetRate> kv in _lazyPrimaryKeyDictionary)
                    {
                        if ((int)kv.Value.betTypeId == betTypeId)
                        {
                            intermEntries.Add(kv.Value);
                        }
                    }
                    _dictionaryWithBetTypeId.Add(key, intermEntries);
                }
                else
                {
                    // A failed query or bind returns null, and that null is not cached; later
                    // calls then try the query again.
                    List<AtaponBetRate> list = _ListSelectWithBetTypeId(betTypeId);
                    if (list == null)
                    {
                        return null;
                    }
                    _dictionaryWithBetTypeId.Add(key, list);
                }
            }

            return _dictionaryWithBetTypeId[key];
        }
        public List<AtaponBetRate> MaybeListWithBetTypeId(int betTypeId)
        {
            /// <summary>存在しない場合はErrorにせず null を返す</summary>
            var asset = GetListWithBetTypeId(
                betTypeId: betTypeId
                );
            // An empty list and a null from a query that could not run both come back as null
            // here, so callers cannot tell them apart.
            return ((asset != null && asset.Count > 0) ? asset : null);
        }

        private List<AtaponBetRate> _ListSelectWithBetTypeId(int betTypeId)
        {
            List<AtaponBetRate> results = new List<AtaponBetRate>();
            Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_AtaponBetRate_BetTypeId();
            if (query == null)
            {
                return null;
            }
            // クエリのバインド
            if (!query.BindInt(1, betTypeId))
            {
                return null;
            }
            // クエリの遂行
            while (query.Step())
            {
                // Each row of the bet type becomes a new instance in query order; no instance is
                // shared with other lookups.
                AtaponBetRate orm = this._CreateOrmByQueryResultWithBetTypeId(query, betTypeId);
                results.Add(orm);
            }
            /// <summary>クエリのハンドル解放.</summary>
            query.Reset();
            /// <summary>遂行の結果、取得できた ORM を返す.</summary>
            return results;
        }

        private AtaponBetRate _CreateOrmByQueryResultWithBetTypeId(Sqlite3Plugin.PreparedQuery query, int betTypeId)
        {
            // The indexed query returns only the bet rate, in column 0; the bet type id is not
            // read from the row but taken from the argument that was bound.
            int betRate = query.GetInt(0);
            /// <summary>フィールド列を先に取得したので、順序に合わせて引数の設定を行う.</summary>
            AtaponBetRate orm = new AtaponBetRate(
                betTypeId: betTypeId
                ,
                betRate: betRate
            );
            return orm;
        }
        /// <summary>
        /// In database mode the caches are cleared so the next lookup queries again; rows from an
        /// ArrayList are kept because there is no source to reload them from.
        /// </summary>
        public override void Unload()
        {
            /// <summary>DB参照ではない場合は、不要にする</summary>
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _dictionaryWithBetTypeId.Clear();
            }
        }

        /// <summary>
        /// テーブル atapon_bet_rate
        /// </summary>
        public class AtaponBetRate
        {
            /// <summary>
            /// ObscuredInt from the anti-cheat library keeps the value encoded in memory and
            /// converts implicitly to and from int, which is why readers cast with (int).
            /// </summary>
            protected ObscuredInt _betTypeId; /// <summary>ベットタイプ</summary>
            protected ObscuredInt _betRate; /// <summary>ベット倍率（正数）</summary>
            /// <summary>
            /// Record layout: index 0 is the bet type id and index 1 the bet rate; int.Parse throws
            /// on text that is not an integer, which aborts the ArrayList constructor.
            /// </summary>
            public AtaponBetRate(string[] record)
            {
                this._betTypeId = int.Parse(record[0]); /// <summary>ベットタイプ</summary>
                this._betRate = int.Parse(record[1]); /// <summary>ベット倍率（正数）</summary>
            }
            public AtaponBetRate(int betTypeId = 0, int betRate = 0)
            {
                this._betTypeId = betTypeId; /// <summary>ベットタイプ</summary>
                this._betRate = betRate; /// <summary>ベット倍率（正数）</summary>
            }
            public ObscuredInt betTypeId
            {
                get { return _betTypeId; }
            }
            public ObscuredInt betRate
            {
                get { return _betRate; }
            }
        }
    }
}    // <namespace="Stage">
