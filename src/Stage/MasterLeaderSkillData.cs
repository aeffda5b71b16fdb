/*
 * Holds the leader_skill_data master table as LeaderSkillData records keyed by id, either filled
 * at once from an in-memory list of text rows or read on demand from a MasterCardDatabase. Get
 * checks the id dictionary first, then runs a single-row query and caches the hit, remembering
 * misses in a set so the same id is not queried again. The dictionary property reads every row on
 * first use unless the data is already preloaded, and Unload empties database-loaded data so it
 * can be read again later.
 */
using UnityEngine;
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class MasterLeaderSkillData : AbstractMasterData
    {
        public const string TABLE_NAME = "leader_skill_data";

        /// <summary>
        /// LeaderSkillData
        /// </summary>
        public class LeaderSkillData
        {
            /// <summary>
            /// Each field is an anti-cheat Obscured wrapper set only by the two constructors; the
            /// properties return these wrappers, so callers cast to int where a plain key is
            /// needed, as the list constructor does.
            /// </summary>
            protected ObscuredInt _id;

            protected ObscuredString _name;

            protected ObscuredString _explain;

            protected ObscuredInt _type;

            protected ObscuredInt _needCute;

            protected ObscuredInt _needCool;

            protected ObscuredInt _needPassion;

            protected ObscuredByte _targetAttribute;

            protected ObscuredInt _targetParam;

            protected ObscuredInt _upValue;

            protected ObscuredInt _specialId;


            /// <summary>
            /// Parses one text row in column order; int.Parse and byte.Parse throw on cells that
            /// are not numbers, and byte.Parse also throws outside 0 to 255, so one bad cell aborts
            /// the whole list load.
            /// </summary>
            public LeaderSkillData(string[] record)
            {
                _id = int.Parse(record[0]);
                _name = record[1];
                _explain = record[2];
                _type = int.Parse(record[3]);
                _needCute = int.Parse(record[4]);
                _needCool = int.Parse(record[5]);
                _needPassion = int.Parse(record[6]);
                _targetAttribute = byte.Parse(record[7]);
                _targetParam = int.Parse(record[8]);
                // skip column index 9
                _upValue = int.Parse(record[10]);
                _specialId = int.Parse(record[11]);
            }

            public LeaderSkillData(int id = 0, string name = "", string explain = "", int type = 0, int needCute = 0, int needCool = 0, int needPassion = 0, byte targetAttribute = 0, int targetParam = 0, int upValue = 0, int specialId = 0)
            {
                _id = id;
                _name = name;
                _explain = explain;
                _type = type;
                _needCute = needCute;
                _needCool = needCool;
                _needPassion = needPassion;
                _targetAttribute = targetAttribute;
                _targetParam = targetParam;
                _upValue = upValue;
                _specialId = specialId;
            }

            public ObscuredInt id { get { return _id; } }

            public ObscuredString name { get { return _name; } }

            public ObscuredString explain { get { return _explain; } }

            public ObscuredInt type { get { return _type; } }

            public ObscuredInt needCute { get { return _needCute; } }

            public ObscuredInt needCool { get { return _needCool; } }

            public ObscuredInt needPassion { get { return _needPassion; } }

            public ObscuredByte targetAttribute { get { return _targetAttribute; } }

            public ObscuredInt targetParam { get { return _targetParam; } }

            public ObscuredInt upValue { get { return _upValue; } }

            public ObscuredInt specialId { get { return _specialId; } }
        }

        /// <summary>
        /// Assigned only by the database constructor; in a list-built instance it stays null, so
        /// Get never queries and returns null for unknown ids.
        /// </summary>
        MasterCardDatabase _db;

        bool _loadFromMemory;

        /// <summary>
        /// True once every row is in the dictionary, either from the list constructor or after
        /// _ForcePreloadAllEntries; the dictionary property uses it to decide whether to read the
        /// full table.
        /// </summary>
        bool _preloaded;

        /// <summary>
        /// Ids for which _SelectOne returned nothing; created on the first miss.
        /// </summary>
        System.Collections.Generic.HashSet<int> _notFounds;

        System.Collections.Generic.Dictionary<int, LeaderSkillData> _lazyPrimaryKeyDictionary;

        public MasterLeaderSkillData(MasterCardDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, LeaderSkillData>();
            _db = db;
        }

        /// <summary>
        /// 主に客户端のマスターデータは最初から全てloadしておきます。
        /// </summary>
        public MasterLeaderSkillData(System.Collections.ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, LeaderSkillData>(list.Count);
            for (int i = 0, size = list.Count; i < size; ++i)
            {
                // Each list item is itself an ArrayList of cell strings, copied to a string[] for
                // the parsing constructor; Dictionary.Add throws if two rows share an id.
                var record = new LeaderSkillData( (string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)) );
                var key = (int)record.id;
                _lazyPrimaryKeyDictionary.Add(key, record);
            }
            _loadFromMemory = true;
            _preloaded = true;
        }

        public System.Collections.Generic.Dictionary<int, LeaderSkillData> dictionary
        {
            get
            {
                if(!_preloaded)
                {
                    // Rows already cached by Get are kept, so callers keep seeing the same
                    // objects.
                    _ForcePreloadAllEntries();
                }
                return _lazyPrimaryKeyDictionary;
            }
        }

        /// <summary>
        /// IDでレコード1件取得
        /// </summary>
        public LeaderSkillData Get(int id)
        {
            var key = id;
            LeaderSkillData data;
            // Lookup order is cache, then the notFounds set, then a single-row query. Example: the
            // first Get(5) for an absent id runs the query and adds 5 to _notFounds; a second
            // Get(5) returns null without touching the database.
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
        LeaderSkillData _SelectOne(int id)
        {
            // The id is bound as parameter 1, so the result columns hold only the ten fields after
            // id; that is why GetText starts at index 0 and the id passed in is reused for the
            // record.
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_LeaderSkillData();
            // A missing query or a failed bind returns null, which Get then records as a not-found
            // id.
            if(query == null){ return null; }
            if(! query.BindInt(1, id)){ return null; }
            LeaderSkillData data = null;
            if(query.Step())
            {
                var id_ = id;
                var name = query.GetText(0);
                var explain = query.GetText(1);
                var type = query.GetInt(2);
                var needCute = query.GetInt(3);
                var needCool = query.GetInt(4);
                var needPassion = query.GetInt(5);
                var targetAttribute = (byte)query.GetInt(6);
                var targetParam = query.GetInt(7);
                var upValue = query.GetInt(8);
                var specialId = query.GetInt(9);
                data = new LeaderSkillData(id_, name, explain, type, needCute, needCool, needPassion, targetAttribute, targetParam, upValue, specialId);
            }
            // Resetting lets the same prepared query be bound and stepped again on the next call.
            query.Reset();
            return data;
        }

        /// <summary>
        /// Only database-loaded data is dropped; list-loaded data stays because there is no source
        /// to reload it from. Clearing _preloaded makes the next dictionary access read the full
        /// table again.
        /// </summary>
        public override void Unload()
        {
            if(! _loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _preloaded = false;
            }
        }

        void _ForcePreloadAllEntries()
        {
            // The using block disposes the query after the last row; here id is column 0 and the
            // other ten fields follow in the constructor's parameter order.
            using(Sqlite3Plugin.Query query = _db.GetSelectAllQuery_LeaderSkillData())
            {
                while(query.Step())
                {
                    var colIndex_id = query.GetInt(0);
                    var colIndex_name = query.GetText(1);
                    var colIndex_explain = query.GetText(2);
                    var colIndex_type = query.GetInt(3);
                    var colIndex_needCute = query.GetInt(4);
                    var colIndex_needCool = query.GetInt(5);
                    var colIndex_needPassion = query.GetInt(6);
                    var colIndex_targetAttribute = (byte)query.GetInt(7);
                    var colIndex_targetParam = query.GetInt(8);
                    var colIndex_upValue = query.GetInt(9);
                    var colIndex_specialId = query.GetInt(10);
                    var key = colIndex_id;
                    var record = new LeaderSkillData(colIndex_id, colIndex_name, colIndex_explain, colIndex_type, colIndex_needCute, colIndex_needCool, colIndex_needPassion, colIndex_targetAttribute, colIndex_targetParam, colIndex_upValue, colIndex_specialId);
                    // Skipping ids already present keeps objects cached by Get and keeps Add from
                    // throwing on a duplicate key.
                    if(! _lazyPrimaryKeyDictionary.ContainsKey(key))
                    {
                        _lazyPrimaryKeyDictionary.Add(key, record);
                    }
                }
            }
            _preloaded = true;
        }
    }
}
