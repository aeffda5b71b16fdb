/*
 * Looks up potential growth condition rows, each holding an id, a potential level, an attribute
 * and five condition slots of type, id and value. Rows come either from a table read through
 * MasterCardDatabase prepared queries or from rows handed over in memory. The database constructor
 * starts with empty caches that fill lazily. The ArrayList constructor parses every row up front
 * and sets _loadFromMemory, after which lookups only scan the cache. Every lookup path funnels
 * rows into _lazyPrimaryKeyDictionary keyed by id, so a row reached by id, level or attribute is
 * one shared instance, and Unload empties the caches only in database mode.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;



namespace Stage
{
    public class MasterPotentialGrowthCondition : AbstractMasterData
    {
        public const string TABLE_NAME = "potential_growth_condition";
        /// <summary>
        /// Database source; when it is null, every lookup takes the cache-only branches.
        /// </summary>
        private MasterCardDatabase _db;
        /// <summary>
        /// True only after the ArrayList constructor has parsed all rows; the caches are then the
        /// complete data set.
        /// </summary>
        private bool _loadFromMemory;

        /// <summary>
        /// Ids that Get already queried without finding a row, so repeat misses skip the database;
        /// created on the first miss and not cleared by Unload.
        /// </summary>
        private HashSet<int> _notFounds;

        /// <summary>
        /// Rows keyed by id, shared by every lookup so each id maps to one object; in memory mode
        /// it holds every row.
        /// </summary>
        private Dictionary<int, PotentialGrowthCondition> _lazyPrimaryKeyDictionary;
        /// <summary>
        /// Per-attribute lists built by GetListWithAttributeOrderByPotentialLevelAsc, keyed by the
        /// attribute widened to int; a stored list is handed back unchanged on later calls.
        /// </summary>
        private Dictionary<int, List<PotentialGrowthCondition>> _dictionaryWithAttribute;
        /// <summary>
        /// Caches start empty and fill only as lookups query the database.
        /// </summary>
        public MasterPotentialGrowthCondition(MasterCardDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, PotentialGrowthCondition>();
            _dictionaryWithAttribute = new Dictionary<int, List<PotentialGrowthCondition>>();
            _db = db;
        }

        /// <summary>
        /// Each list element must itself be an ArrayList of at least 18 string values in the column
        /// order read by the string[] constructor; a duplicate id makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public MasterPotentialGrowthCondition(System.Collections.ArrayList list) : base(list)
        {
            // Presized to the row count, since every row is added below.
            _lazyPrimaryKeyDictionary = new Dictionary<int, PotentialGrowthCondition>(list.Count);
            _dictionaryWithAttribute = new  Dictionary<int, List<PotentialGrowthCondition>>();
            for (int i = 0, count = list.Count; i < count; i++)
            {
                // The inner ArrayList is turned into a string[] first; a non-string element makes
                // ToArray throw.
                var orm = new PotentialGrowthCondition((list[i] as System.Collections.ArrayList).ToArray(typeof(string)) as string[]);
                int key = orm.id;
                _lazyPrimaryKeyDictionary.Add(key, orm);
            }
            // From here on, every lookup treats the cache as the whole table and never touches
            // _db.
            _loadFromMemory = true;
        }
        /// <summary>
        /// <para> get instance with PrimaryKey </para>
        /// <para> Lazy Loaded </para>
        /// </summary>
        public PotentialGrowthCondition Get(int id) 
        {
            PotentialGrowthCondition orm;
            var key = id;
            
            // A cache hit is returned at once, in either mode.
            if (_lazyPrimaryKeyDictionary.TryGetValue(key, out orm))
            {
                
            }
            else if (_db == null)
            {
                
                // Without a database nothing more can be found; TryGetValue already left orm null
                // on the miss, so both memory mode and a null-database instance return null.
                if (_loadFromMemory)
                {
                    orm = null;
                }
            }
            else if (_notFounds == null || !_notFounds.Contains(key))
            {
                // Only ids not yet recorded as misses reach the query; for example, Get(7) with no
                // such row queries once and adds 7 to _notFounds, and a second Get(7) returns null
                // without querying.
                orm = _SelectOne(id);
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
                    // Caching the hit makes later Get, level and attribute lookups for this id
                    // return this same object.
                    _lazyPrimaryKeyDictionary.Add(key, orm);
                }
            }
            
            return orm;
        }
        /// <summary>
        /// Runs the by-id prepared query with the id bound to parameter 1 and builds a row from the
        /// first result; returns null when the query is unavailable, the bind fails or no row comes
        /// back.
        /// </summary>
        private PotentialGrowthCondition _SelectOne(int id)
        {
            var query = _db.GetSelectQuery_PotentialGrowthCondition();
             
            if (query == null)
	        {
	            return null;
	        }
            if (!query.BindInt(1, id))
            {
                return null;
            }
            PotentialGrowthCondition orm = null;
            // Only the first result row is read; columns 0 to 16 hold potential level, attribute
            // and the five type, id, value triples, while the id comes from the argument.
            if (query.Step())
            {
                int _potentialLevel = query.GetInt(0);
                // Type columns are read as int and narrowed to byte, which under C#'s default
                // unchecked conversion keeps the low eight bits, so 300 becomes 44.
                byte _attribute = (byte)query.GetInt(1);
                byte _conditionType1 = (byte)query.GetInt(2);
                int _conditionId1 = query.GetInt(3);
                int _conditionValue1 = query.GetInt(4);
                byte _conditionType2 = (byte)query.GetInt(5);
                int _conditionId2 = query.GetInt(6);
                int _conditionValue2 = query.GetInt(7);
                byte _conditionType3 = (byte)query.GetInt(8);
                int _conditionId3 = query.GetInt(9);
                int _conditionValue3 = query.GetInt(10);
                byte _conditionType4 = (byte)query.GetInt(11);
                int _conditionId4 = query.GetInt(12);
                int _conditionValue4 = query.GetInt(13);
                byte _conditionType5 = (byte)query.GetInt(14);
                int _conditionId5 = query.GetInt(15);
                int _conditionValue5 = query.GetInt(16);
                orm = new PotentialGrowthCondition(id, _potentialLevel, _attribute, _conditionType1, _conditionId1, _conditionValue1, _conditionType2, _conditionId2, _conditionValue2, _conditionType3, _conditionId3, _conditionValue3, _conditionType4, _conditionId4, _conditionValue4, _conditionType5, _conditionId5, _conditionValue5);
            }
            // Reset returns the shared prepared statement to its start so the next call can bind
            // and step it again.
            query.Reset();
            return orm;
        }
        /// <summary>
        /// Finds one row by potential level. In memory mode it scans the cache and returns the
        /// first match in enumeration order. In database mode it queries on every call, because
        /// neither hits nor misses are cached by level.
        /// </summary>
        public PotentialGrowthCondition GetWithPotentialLevel(int potentialLevel) 
        {
            PotentialGrowthCondition orm;
            if (_db == null)
            {
                
                // Stays null when no cached row matches, or when there is neither a database nor
                // memory data.
                orm = null;
                if (_loadFromMemory)
                {
                    foreach (var elem in _lazyPrimaryKeyDictionary)
                    {
                        if (elem.Value.potentialLevel == potentialLevel)
                        {
                            return elem.Value;
                        }
                    }
                }
            }
            else
            {
                orm = _SelectWithPotentialLevel(potentialLevel);
                if (orm != null)
                {
                    int key = orm.id;
                    // An id already cached wins over the fresh object, so callers keep one
                    // instance per id; otherwise the fresh row is cached for later Get calls.
                    if (_lazyPrimaryKeyDictionary.ContainsKey(key))
		            {
		                orm = _lazyPrimaryKeyDictionary[key];
		            }
                    else
                    {
                        _lazyPrimaryKeyDictionary.Add(key, orm);
                    }
                }
            }
            
            return orm;
        }
        /// <summary>
        /// Binds the level to the level-indexed query and keeps only the first result row; returns
        /// null on a missing query, a failed bind or an empty result.
        /// </summary>
        private PotentialGrowthCondition _SelectWithPotentialLevel(int potentialLevel)
        {
            var query = _db.GetSelectQueryWithIndex_PotentialGrowthCondition_PotentialLevel();
             
            if (query == null)
	        {
	            return null;
	        }
            if (!query.BindInt(1, potentialLevel))
            {
                return null;
            }
            PotentialGrowthCondition orm = null;
            if (query.Step())
            {
                orm = _CreateOrmByQueryResultWithPotentialLevel(query, potentialLevel);
            }
            query.Reset();
            return orm;
        }
        /// <summary>
        /// Column layout of the level-indexed query: 0 is id, 1 is attribute, 2 to 16 are the five
        /// type, id, value triples; the level is not read back but taken from the bound argument.
        /// </summary>
        private PotentialGrowthCondition _CreateOrmByQueryResultWithPotentialLevel(Sqlite3Plugin.PreparedQuery query, int potentialLevel)
        {
            int _id = query.GetInt(0);
            byte _attribute = (byte)query.GetInt(1);
            byte _conditionType1 = (byte)query.GetInt(2);
            int _conditionId1 = query.GetInt(3);
            int _conditionValue1 = query.GetInt(4);
            byte _conditionType2 = (byte)query.GetInt(5);
            int _conditionId2 = query.GetInt(6);
            int _conditionValue2 = query.GetInt(7);
            byte _conditionType3 = (byte)query.GetInt(8);
            int _conditionId3 = query.GetInt(9);
            int _conditionValue3 = query.GetInt(10);
            byte _conditionType4 = (byte)query.GetInt(11);
            int _conditionId4 = query.GetInt(12);
            int _conditionValue4 = query.GetInt(13);
            byte _conditionType5 = (byte)query.GetInt(14);
            int _conditionId5 = query.GetInt(15);
            int _conditionValue5 = query.GetInt(16);
            return new PotentialGrowthCondition(_id, potentialLevel, _attribute, _conditionType1, _conditionId1, _conditionValue1, _conditionType2, _conditionId2, _conditionValue2, _conditionType3, _conditionId3, _conditionValue3, _conditionType4, _conditionId4, _conditionValue4, _conditionType5, _conditionId5, _conditionValue5);
        }
        /// <summary>
        /// Returns one row for an attribute. The database path takes the first row the attribute
        /// query yields and reconciles it with the id cache. The memory path returns the first
        /// cached row, in enumeration order, whose attribute matches.
        /// </summary>
        public PotentialGrowthCondition GetWithAttributeOrderByPotentialLevelAsc(byte attribute) 
        {
            PotentialGrowthCondition orm;
            if (_db == null)
            {
                
                orm = null;
                if (_loadFromMemory)
                {
                    foreach (var elem in _lazyPrimaryKeyDictionary)
                    {
                        if (elem.Value.attribute == attribute)
                        {
                            return elem.Value;
                        }
                    }
                }
            }
            else
            {
                orm = _SelectWithAttributeOrderByPotentialLevelAsc(attribute);
                if (orm != null)
                {
                    int key = orm.id;
                    // Same reconciliation as the level lookup: reuse the cached object for this
                    // id, or cache the new one.
                    if (_lazyPrimaryKeyDictionary.ContainsKey(key))
		            {
		                orm = _lazyPrimaryKeyDictionary[key];
		            }
                    else
                    {
                        _lazyPrimaryKeyDictionary.Add(key, orm);
                    }
                }
            }
            
            return orm;
        }

        /// <summary>
        /// Uses the same attribute-indexed prepared query as the list version but reads only its
        /// first row before resetting.
        /// </summary>
        private PotentialGrowthCondition _SelectWithAttributeOrderByPotentialLevelAsc(byte attribute)
        {
            var query = _db.GetSelectQueryWithIndex_PotentialGrowthCondition_Attribute();
             
            if (query == null)
	        {
	            return null;
	        }
            if (!query.BindInt(1, attribute))
            {
                return null;
            }
            PotentialGrowthCondition orm = null;
            if (query.Step())
            {
                orm = _CreateOrmByQueryResultWithAttributeOrderByPotentialLevelAsc(query, attribute);
            }
            query.Reset();
            return orm;
        }
        /// <summary>
        /// return Collection read-only!
        /// </summary>
        public List<PotentialGrowthCondition> GetListWithAttributeOrderByPotentialLevelAsc(byte attribute) 
        {
            // The byte attribute widened to int keys the list cache; for example, attribute 2 uses
            // key 2.
            int key = attribute;
            // Each attribute's list is built once and then served from the cache, so all callers
            // share it and must not modify it.
            if (!_dictionaryWithAttribute.ContainsKey(key))
            {
                if (_loadFromMemory)
                {
                    var list = new List<PotentialGrowthCondition>();
                    foreach (var elem in _lazyPrimaryKeyDictionary)
                    {
                        if (elem.Value.attribute == attribute)
                        {
                            list.Add(elem.Value);
                        }
                    }
                    // Sorted ascending by level through subtraction; for example, levels 3 and 1
                    // give 3 - 1 = 2, so the level-1 row comes first. An attribute with no rows
                    // caches an empty list.
                    list.Sort((x, y) => x.potentialLevel - y.potentialLevel);
                    _dictionaryWithAttribute.Add(key, list);
                }
                else
                {
                    // Rows keep the order the query delivers. A null result, from a missing query
                    // or a failed bind, is returned without caching, so a later call tries again.
                    var list = _ListSelectWithAttributeOrderByPotentialLevelAsc(attribute);
                    if (list == null)
                    {
                        return null;
                    }
                    _dictionaryWithAttribute.Add(key, list);
                }
            }
            
            // The cached list itself is returned, not a copy.
            return _dictionaryWithAttribute[key];
        }
        
        /// <summary>
        /// return null or not empty List! (null or 1 maybe 1 < count)
        /// </summary>
        public List<PotentialGrowthCondition> MaybeListWithAttributeOrderByPotentialLevelAsc(byte attribute) 
        {
            // An empty list becomes null, so a non-null result always holds at least one row.
            var list = GetListWithAttributeOrderByPotentialLevelAsc(attribute);
            
            return list != null && list.Count > 0 ? list : null;
        }
        /// <summary>
        /// Reads every row of the attribute query and routes each through the id cache, so list
        /// members are the same instances Get returns, then resets the query. No matching rows
        /// yields an empty list, not null.
        /// </summary>
        private List<PotentialGrowthCondition> _ListSelectWithAttributeOrderByPotentialLevelAsc(byte attribute)
        {
            var result = new List<PotentialGrowthCondition>();
            var query = _db.GetSelectQueryWithIndex_PotentialGrowthCondition_Attribute();
            if (query == null)
	        {
	            return null;
	        }
            if (!query.BindInt(1, attribute))
            {
                return null;
            }
            while (query.Step())
            {
                var orm = _CreateOrmByQueryResultWithAttributeOrderByPotentialLevelAsc(query, attribute);
                int key = orm.id;
                if (_lazyPrimaryKeyDictionary.ContainsKey(key))
		        {
		            orm = _lazyPrimaryKeyDictionary[key];
		        }
                else
                {
                    _lazyPrimaryKeyDictionary.Add(key, orm);
                }
                result.Add(orm);
            }
            query.Reset();
            return result;
        }
        /// <summary>
        /// Layout for the attribute query: 0 is id, 1 is potential level, 2 to 16 are the triples;
        /// the attribute comes from the bound argument.
        /// </summary>
        private PotentialGrowthCondition _CreateOrmByQueryResultWithAttributeOrderByPotentialLevelAsc(Sqlite3Plugin.PreparedQuery query, byte attribute)
        {
            int _id = query.GetInt(0);
            int _potentialLevel = query.GetInt(1);
            byte _conditionType1 = (byte)query.GetInt(2);
            int _conditionId1 = query.GetInt(3);
            int _conditionValue1 = query.GetInt(4);
            byte _conditionType2 = (byte)query.GetInt(5);
            int _conditionId2 = query.GetInt(6);
            int _conditionValue2 = query.GetInt(7);
            byte _conditionType3 = (byte)query.GetInt(8);
            int _conditionId3 = query.GetInt(9);
            int _conditionValue3 = query.GetInt(10);
            byte _conditionType4 = (byte)query.GetInt(11);
            int _conditionId4 = query.GetInt(12);
            int _conditionValue4 = query.GetInt(13);
            byte _conditionType5 = (byte)query.GetInt(14);
            int _conditionId5 = query.GetInt(15);
            int _conditionValue5 = query.GetInt(16);
            return new PotentialGrowthCondition(_id, _potentialLevel, attribute, _conditionType1, _conditionId1, _conditionValue1, _conditionType2, _conditionId2, _conditionValue2, _conditionType3, _conditionId3, _conditionValue3, _conditionType4, _conditionId4, _conditionValue4, _conditionType5, _conditionId5, _conditionValue5);
        }
        /// <summary>
        /// Clears only in database mode, where any row can be fetched again; in memory mode the
        /// caches are the only copy of the data and are kept.
        /// </summary>
        public override void Unload()
        {
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _dictionaryWithAttribute.Clear();
            }
        }
        /// <summary>
        /// Immutable row whose values sit in ObscuredInt and ObscuredByte fields and are exposed
        /// through read-only properties of the same types.
        /// </summary>
        public class PotentialGrowthCondition
        {
            protected ObscuredInt _id;
            protected ObscuredInt _potentialLevel;
            protected ObscuredByte _attribute;
            protected ObscuredByte _conditionType1;
            protected ObscuredInt _conditionId1;
            protected ObscuredInt _conditionValue1;
            protected ObscuredByte _conditionType2;
            protected ObscuredInt _conditionId2;
            protected ObscuredInt _conditionValue2;
            protected ObscuredByte _conditionType3;
            protected ObscuredInt _conditionId3;
            protected ObscuredInt _conditionValue3;
            protected ObscuredByte _conditionType4;
            protected ObscuredInt _conditionId4;
            protected ObscuredInt _conditionValue4;
            protected ObscuredByte _conditionType5;
            protected ObscuredInt _conditionId5;
            protected ObscuredInt _conditionValue5;

            /// <summary>
            /// Parses one text record of 18 fields: id, potential level, attribute, then type, id
            /// and value for each of the five conditions. Too few fields throw
            /// IndexOutOfRangeException, non-numeric text throws FormatException, and a byte field
            /// above 255 throws OverflowException.
            /// </summary>
            public PotentialGrowthCondition(string[] record)
            {
                _id = int.Parse(record[0]);
                _potentialLevel = int.Parse(record[1]);
                _attribute = byte.Parse(record[2]);
                _conditionType1 = byte.Parse(record[3]);
                _conditionId1 = int.Parse(record[4]);
                _conditionValue1 = int.Parse(record[5]);
                _conditionType2 = byte.Parse(record[6]);
                _conditionId2 = int.Parse(record[7]);
                _conditionValue2 = int.Parse(record[8]);
                _conditionType3 = byte.Parse(record[9]);
                _conditionId3 = int.Parse(record[10]);
                _conditionValue3 = int.Parse(record[11]);
                _conditionType4 = byte.Parse(record[12]);
                _conditionId4 = int.Parse(record[13]);
                _conditionValue4 = int.Parse(record[14]);
                _conditionType5 = byte.Parse(record[15]);
                _conditionId5 = int.Parse(record[16]);
                _conditionValue5 = int.Parse(record[17]);
            }

            /// <summary>
            /// Every argument defaults to zero, so an omitted condition slot reads as type 0, id 0,
            /// value 0.
            /// </summary>
            public PotentialGrowthCondition(
                int id = 0,
                int potentialLevel = 0,
                byte attribute = 0,
                byte conditionType1 = 0,
                int conditionId1 = 0,
                int conditionValue1 = 0,
                byte conditionType2 = 0,
                int conditionId2 = 0,
                int conditionValue2 = 0,
                byte conditionType3 = 0,
                int conditionId3 = 0,
                int conditionValue3 = 0,
                byte conditionType4 = 0,
                int conditionId4 = 0,
                int conditionValue4 = 0,
                byte conditionType5 = 0,
                int conditionId5 = 0,
                int conditionValue5 = 0
                )
            {
                _id = id;
                _potentialLevel = potentialLevel;
                _attribute = attribute;
                _conditionType1 = conditionType1;
                _conditionId1 = conditionId1;
                _conditionValue1 = conditionValue1;
                _conditionType2 = conditionType2;
                _conditionId2 = conditionId2;
                _conditionValue2 = conditionValue2;
                _conditionType3 = conditionType3;
                _conditionId3 = conditionId3;
                _conditionValue3 = conditionValue3;
                _conditionType4 = conditionType4;
                _conditionId4 = conditionId4;
                _conditionValue4 = conditionValue4;
                _conditionType5 = conditionType5;
                _conditionId5 = conditionId5;
                _conditionValue5 = conditionValue5;
            }

            /// <summary>
            /// The properties return the obscured wrappers; the level subtraction in the list sort
            /// and the int keys taken from id rely on their conversions to plain numbers.
            /// </summary>
            public ObscuredInt id
            {
                get { return _id; }
            }

            public ObscuredInt potentialLevel
            {
                get { return _potentialLevel; }
            }

            public ObscuredByte attribute
            {
                get { return _attribute; }
            }

            public ObscuredByte conditionType1
            {
                get { return _conditionType1; }
            }

            public ObscuredInt conditionId1
            {
                get { return _conditionId1; }
            }

            public ObscuredInt conditionValue1
            {
                get { return _conditionValue1; }
            }

            public ObscuredByte conditionType2
            {
                get { return _conditionType2; }
            }

            public ObscuredInt conditionId2
            {
                get { return _conditionId2; }
            }

            public ObscuredInt conditionValue2
            {
                get { return _conditionValue2; }
            }

            public ObscuredByte conditionType3
            {
                get { return _conditionType3; }
            }

            public ObscuredInt conditionId3
            {
                get { return _conditionId3; }
            }

            public ObscuredInt conditionValue3
            {
                get { return _conditionValue3; }
            }

            public ObscuredByte conditionType4
            {
                get { return _conditionType4; }
            }

            public ObscuredInt conditionId4
            {
                get { return _conditionId4; }
            }

            public ObscuredInt conditionValue4
            {
                get { return _conditionValue4; }
            }

            public ObscuredByte conditionType5
            {
                get { return _conditionType5; }
            }

            public ObscuredInt conditionId5
            {
                get { return _conditionId5; }
            }

            public ObscuredInt conditionValue5
            {
                get { return _conditionValue5; }
            }

        }
    }
    
}
