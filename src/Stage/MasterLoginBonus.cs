/*
 * Maps rows of the login bonus table to LoginBonus objects and looks them up by id. An instance
 * built from a database fetches each row through a prepared query on first request and caches it,
 * and it remembers ids that found nothing. An instance built from a list of string records parses
 * them all up front and never queries. Unload empties the cache only in the database case, since
 * list-built data has no source to reload from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    public class MasterLoginBonus : AbstractMasterData
    {
        public const string TABLE_NAME = "login_bonus_data";

        public class LoginBonus
        {
            protected ObscuredInt _id;
            protected ObscuredString _name;
            protected ObscuredInt _countNum;

            /// <summary>
            /// Parses a raw string record: index 0 is the id, 1 the name and 3 the count, and index
            /// 2 is not read. int.Parse throws on non-numeric text.
            /// </summary>
            public LoginBonus(string[] record)
            {
                _id = int.Parse(record[0]);
                _name = record[1];
                _countNum = int.Parse(record[3]);
            }

            public LoginBonus(int id = 0,
                                 string name = "",
                                 int countNum = 0)
            {
                _id = id;
                _name = name;
                _countNum = countNum;
            }

            public ObscuredInt id
            {
                get { return _id; }
            }

            public ObscuredString name
            {
                get { return _name; }
            }

            public ObscuredInt countNum
            {
                get { return _countNum; }
            }
        }

        /// <summary>
        /// Null when built from a list, so Get can then answer only from the cache.
        /// </summary>
        private MasterLoginDatabase _db;
        private bool _loadFromMemory;
        /// <summary>
        /// Ids whose query returned no row. It is created on the first miss so that later Gets skip
        /// the query, and Unload does not clear it.
        /// </summary>
        private HashSet<int> _notFounds;
        private Dictionary<int, LoginBonus> _lazyPrimaryKeyDictionary;

        public MasterLoginBonus(MasterLoginDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, LoginBonus>();
            _db = db;
        }

        public MasterLoginBonus(System.Collections.ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, LoginBonus>(list.Count);

            for (int i = 0, size = list.Count; i < size; ++i)
            {
                var record = new LoginBonus((string[])((System.Collections.ArrayList) list[i]).ToArray(typeof(string)));
                int key = (int)record.id;

                // Dictionary.Add throws if two records share an id.
                _lazyPrimaryKeyDictionary.Add(key, record);
            }

            _loadFromMemory = true;
        }

        public LoginBonus Get(int id)
        {
            int key = id;

            LoginBonus record;
            // On a miss TryGetValue leaves record null, and that null is returned when there is no
            // database or the id is already known to be missing.
            if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out record))
            {
                if (_db == null)
                {
                    record = null;
                }
                else if (_notFounds == null || !_notFounds.Contains(key))
                {
                    record = _SelectOne(id);
                    if (record == null)
                    {
                        if (_notFounds == null)
                            _notFounds = new HashSet<int>();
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

        private LoginBonus _SelectOne(int id)
        {
            // Parameter 1 is the id. In the result, column 0 is the name and column 1 the count,
            // and only the first row is read.
            var query = _db.GetSelectQuery_LoginBonus();
            if (query == null) return null;

            if (!query.BindInt(1, id)) return null;

            LoginBonus record = null;
            if (query.Step())
            {
                var name = query.GetText(0);
                var countNum = query.GetInt(1);

                record = new LoginBonus(id,
                                 name,
                                 countNum);
            }

            // Resetting lets the same prepared query be bound and stepped again on the next
            // lookup.
            query.Reset();

            return record;
        }

        public override void Unload()
        {
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
            }
        }
    }
}
