/*
 * Looks up rows of four values keyed by potential level, either lazily from a database through
 * MasterCardDatabase prepared queries or from rows parsed up front out of an ArrayList. Get checks
 * the level-keyed cache first. In database mode it then runs the by-level query once per level and
 * remembers misses in _notFounds. Unload empties the cache only in database mode.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;



namespace Stage
{
    public class MasterPotentialValueDa : AbstractMasterData
    {
        public const string TABLE_NAME = "potential_value_da";
        private MasterCardDatabase _db;
        private bool _loadFromMemory;

        /// <summary>
        /// Levels already queried without a result; created on the first miss and not cleared by
        /// Unload.
        /// </summary>
        private HashSet<int> _notFounds;

        /// <summary>
        /// Cache keyed by potential level, the primary key of this table; in memory mode it holds
        /// every row.
        /// </summary>
        private Dictionary<int, PotentialValueDa> _lazyPrimaryKeyDictionary;
        public MasterPotentialValueDa(MasterCardDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, PotentialValueDa>();
            _db = db;
        }

        /// <summary>
        /// Rows are keyed by their level field, so two rows with the same level make Add throw
        /// ArgumentException. Each element must be an ArrayList of at least five numeric strings.
        /// </summary>
        public MasterPotentialValueDa(System.Collections.ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, PotentialValueDa>(list.Count);
            for (int i = 0, count = list.Count; i < count; i++)
            {
                var orm = new PotentialValueDa((list[i] as System.Collections.ArrayList).ToArray(typeof(string)) as string[]);
                int key = orm.potentialLevel;
                _lazyPrimaryKeyDictionary.Add(key, orm);
            }
            _loadFromMemory = true;
        }
        /// <summary>
        /// <para> get instance with PrimaryKey </para>
        /// <para> Lazy Loaded </para>
        /// </summary>
        public PotentialValueDa Get(int potentialLevel) 
        {
            PotentialValueDa orm;
            var key = potentialLevel;
            
            if (_lazyPrimaryKeyDictionary.TryGetValue(key, out orm))
            {
                
            }
            else if (_db == null)
            {
                
                // Without a database a cache miss is final; orm is already null from TryGetValue.
                if (_loadFromMemory)
                {
                    orm = null;
                }
            }
            else if (_notFounds == null || !_notFounds.Contains(key))
            {
                // Each missing level is queried only once; for example, an unknown level 9 goes
                // into _notFounds and later calls return null without a query.
                orm = _SelectOne(potentialLevel);
                if (orm == null)
                {
                    if (_notFounds == null)
                    {
                        _notFounds = new HashSet<int>();
                    }
                    _notFounds.Add(key);
                }
                else
                {
                    _lazyPrimaryKeyDictionary.Add(key, orm);
                }
            }
            
            return orm;
        }
        /// <summary>
        /// Binds the level to parameter 1 and reads four columns from the first result row, in the
        /// order valueRare1, valueRare3, valueRare5, valueRare7; the level itself comes from the
        /// argument. Reset lets the prepared query run again.
        /// </summary>
        private PotentialValueDa _SelectOne(int potentialLevel)
        {
            var query = _db.GetSelectQuery_PotentialValueDa();
             
            if (query == null)
	        {
	            return null;
	        }
            if (!query.BindInt(1, potentialLevel))
            {
                return null;
            }
            PotentialValueDa orm = null;
            if (query.Step())
            {
                int _valueRare1 = query.GetInt(0);
                int _valueRare3 = query.GetInt(1);
                int _valueRare5 = query.GetInt(2);
                int _valueRare7 = query.GetInt(3);
                orm = new PotentialValueDa(potentialLevel, _valueRare1, _valueRare3, _valueRare5, _valueRare7);
            }
            query.Reset();
            return orm;
        }
        /// <summary>
        /// Memory mode keeps its cache because it is the only copy of the rows.
        /// </summary>
        public override void Unload()
        {
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
            }
        }
        public class PotentialValueDa
        {
            protected ObscuredInt _potentialLevel;
            protected ObscuredInt _valueRare1;
            protected ObscuredInt _valueRare3;
            protected ObscuredInt _valueRare5;
            protected ObscuredInt _valueRare7;

            /// <summary>
            /// Record fields in order are level, then the four values. A short record throws
            /// IndexOutOfRangeException, and non-numeric text throws FormatException.
            /// </summary>
            public PotentialValueDa(string[] record)
            {
                _potentialLevel = int.Parse(record[0]);
                _valueRare1 = int.Parse(record[1]);
                _valueRare3 = int.Parse(record[2]);
                _valueRare5 = int.Parse(record[3]);
                _valueRare7 = int.Parse(record[4]);
            }

            /// <summary>
            /// All arguments default to zero.
            /// </summary>
            public PotentialValueDa(
                int potentialLevel = 0,
                int valueRare1 = 0,
                int valueRare3 = 0,
                int valueRare5 = 0,
                int valueRare7 = 0
                )
            {
                _potentialLevel = potentialLevel;
                _valueRare1 = valueRare1;
                _valueRare3 = valueRare3;
                _valueRare5 = valueRare5;
                _valueRare7 = valueRare7;
            }

            public ObscuredInt potentialLevel
            {
                get { return _potentialLevel; }
            }

            public ObscuredInt valueRare1
            {
                get { return _valueRare1; }
            }

            public ObscuredInt valueRare3
            {
                get { return _valueRare3; }
            }

            public ObscuredInt valueRare5
            {
                get { return _valueRare5; }
            }

            public ObscuredInt valueRare7
            {
                get { return _valueRare7; }
            }

        }
    }
    
}
