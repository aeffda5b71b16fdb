/*
 * Holds the potential_condition_fan master table, which maps an id to one conditionFan integer,
 * loaded either all at once from a list of text rows or one id at a time from a
 * MasterCardDatabase. Get serves ids from the cache, queries the database on a miss, caches hits
 * and records misses so an absent id is queried at most once. There is no whole-table load here,
 * so Unload only empties the cache of database-loaded entries.
 */
using UnityEngine;
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class MasterPotentialConditionFan : AbstractMasterData
    {
        public const string TABLE_NAME = "potential_condition_fan";

        /// <summary>
        /// PotentialConditionFan
        /// </summary>
        public class PotentialConditionFan
        {
            protected ObscuredInt _id;

            protected ObscuredInt _conditionFan;


            /// <summary>
            /// Column 0 is the id and column 1 the fan value; int.Parse throws if either is not a
            /// number.
            /// </summary>
            public PotentialConditionFan(string[] record)
            {
                _id = int.Parse(record[0]);
                _conditionFan = int.Parse(record[1]);
            }

            public PotentialConditionFan(int id = 0, int conditionFan = 0)
            {
                _id = id;
                _conditionFan = conditionFan;
            }

            public ObscuredInt id { get { return _id; } }

            public ObscuredInt conditionFan { get { return _conditionFan; } }
        }

        /// <summary>
        /// Stays null when the list constructor is used, so Get then returns null for any id not in
        /// the list.
        /// </summary>
        MasterCardDatabase _db;

        bool _loadFromMemory;

        System.Collections.Generic.HashSet<int> _notFounds;

        System.Collections.Generic.Dictionary<int, PotentialConditionFan> _lazyPrimaryKeyDictionary;

        public MasterPotentialConditionFan(MasterCardDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, PotentialConditionFan>();
            _db = db;
        }

        /// <summary>
        /// 主に客户端のマスターデータは最初から全てloadしておきます。
        /// </summary>
        public MasterPotentialConditionFan(System.Collections.ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, PotentialConditionFan>(list.Count);
            for (int i = 0, size = list.Count; i < size; ++i)
            {
                // Each item is an ArrayList of cell strings turned into a string[]; a repeated id
                // makes Dictionary.Add throw.
                var record = new PotentialConditionFan( (string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)) );
                var key = (int)record.id;
                _lazyPrimaryKeyDictionary.Add(key, record);
            }
            _loadFromMemory = true;
        }

        /// <summary>
        /// IDでレコード1件取得
        /// </summary>
        public PotentialConditionFan Get(int id)
        {
            var key = id;
            PotentialConditionFan data;
            // Example: Get(3) on a database instance without id 3 queries once and adds 3 to
            // _notFounds; later Get(3) calls return null with no query.
            if(!_lazyPrimaryKeyDictionary.TryGetValue(key, out data))
            {
                if(_db != null)
                {
                    if(_notFounds == null  ||  !_notFounds.Contains(key))
                    {
                        data = _SelectOne(id);
                        if(data == null)
                        {
                            if(_notFounds == null)
                            {
                                _notFounds = new System.Collections.Generic.HashSet<int>();
                            }
                            _notFounds.Add(key);
                        }
                        else
                        {
                            _lazyPrimaryKeyDictionary.Add(key, data);
                        }
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// IDでレコード1件取得
        /// </summary>
        PotentialConditionFan _SelectOne(int id)
        {
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_PotentialConditionFan();
            if(query == null){ return null; }
            // With the id bound as parameter 1, the only result column, index 0, is the fan value;
            // a null query or failed bind yields null and Get marks the id as not found.
            if(! query.BindInt(1, id)){ return null; }
            PotentialConditionFan data = null;
            if(query.Step())
            {
                var conditionFan = query.GetInt(0);
                data = new PotentialConditionFan(id, conditionFan);
            }
            // Resetting lets the prepared query be bound again on the next call.
            query.Reset();
            return data;
        }

        public override void Unload()
        {
            // List-loaded entries are kept since there is nothing to reload them from; cleared
            // entries are fetched again by Get on demand.
            if(! _loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
            }
        }
    }
}
