/*
 * Gives read access to the card_level master table, where each level row holds the experience
 * threshold for four rarity tiers. Records come from one of two sources. An ArrayList of string
 * rows given at construction fills the cache at once and marks it complete. With a
 * MasterCardDatabase, Get fetches single rows on demand and the dictionary property loads every
 * row the first time it is read. Both paths share one dictionary keyed by level, plus a set of
 * levels already found missing in the database. GetLevelDataFromExp uses the full dictionary to
 * map an experience total to the level it has reached.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Sqlite3Plugin;

namespace Stage
{
    public class MasterCardLevel : AbstractMasterData
    {
        /// <summary>
        /// Starts with an empty cache and _preloaded false, so rows come from the database only
        /// when Get or dictionary asks for them.
        /// </summary>
        public MasterCardLevel( MasterCardDatabase db ):base(db) {
            _lazyPrimaryKeyDictionary = new Dictionary<int, CardLevel>();
            _db = db;
        }

        /// <summary>
        /// Each element of list must itself be an ArrayList of strings in the column order level,
        /// rare1Exp, rare3Exp, rare5Exp, rare7Exp, and a repeated level makes Dictionary.Add throw.
        /// Once the cache is filled and _preloaded is set, the dictionary property never queries
        /// the database, and _db stays null.
        /// </summary>
        public MasterCardLevel( ArrayList list ):base(list) {
            _lazyPrimaryKeyDictionary = new Dictionary<int, CardLevel>( list.Count );
            for( int i = 0, size = list.Count; i < size; ++i ) {
                var record = new CardLevel( (string[])((ArrayList)list[i]).ToArray( typeof( string ) ) );
                int key = record.level;
                _lazyPrimaryKeyDictionary.Add( key, record );
            }
            _loadFromMemory = true;
            _preloaded = true;
        }

        /// <summary>登録されている全てのデータ</summary>
        public Dictionary<int, CardLevel> dictionary
        {
            get
            {
                // The first read after construction from a database, or after Unload, runs a
                // full-table load. Later reads return the same cache object, so callers also see
                // rows that Get adds afterwards.
                if(! _preloaded) {
                    _ForcePreloadAllEntries();
                }
                return _lazyPrimaryKeyDictionary;
            }
        }

        public const string TABLE_NAME = "card_level";
        private MasterCardDatabase _db;
        /// <summary>
        /// Set only by the list constructor. Unload checks it so that in-memory data, which has no
        /// database to reload from, is never cleared.
        /// </summary>
        private bool _loadFromMemory = false;
        private bool _preloaded = false;
        /// <summary>
        /// Levels that a database lookup did not find. The set is created on the first miss so
        /// later Get calls skip the query for those levels. Unload does not clear it.
        /// </summary>
        private HashSet<int> _notFounds = null;
        private Dictionary<int, CardLevel> _lazyPrimaryKeyDictionary;
        /// <summary>
        /// One row of card_level. Values are stored as ObscuredInt, which keeps them encoded in
        /// memory and converts implicitly to and from int.
        /// </summary>
        public class CardLevel
        {
            protected ObscuredInt _level;
            public ObscuredInt level { get { return _level; } }
            protected ObscuredInt _rare1Exp;
            public ObscuredInt rare1Exp { get { return _rare1Exp; } }
            protected ObscuredInt _rare3Exp;
            public ObscuredInt rare3Exp { get { return _rare3Exp; } }
            protected ObscuredInt _rare5Exp;
            public ObscuredInt rare5Exp { get { return _rare5Exp; } }
            protected ObscuredInt _rare7Exp;
            public ObscuredInt rare7Exp { get { return _rare7Exp; } }

            /// <summary>
            /// Parses cells 0 to 4 with int.Parse, so a shorter array or a non-numeric cell throws.
            /// </summary>
            public CardLevel( string[] record )
            {
                _level = int.Parse( record[0] );
                _rare1Exp = int.Parse( record[1] );
                _rare3Exp = int.Parse( record[2] );
                _rare5Exp = int.Parse( record[3] );
                _rare7Exp = int.Parse( record[4] );
            }

            public CardLevel( int level = 0, int rare1Exp = 0, int rare3Exp = 0, int rare5Exp = 0, int rare7Exp = 0 )
            {
                _level = level;
                _rare1Exp = rare1Exp;
                _rare3Exp = rare3Exp;
                _rare5Exp = rare5Exp;
                _rare7Exp = rare7Exp;
            }

            /// <summary>
            /// Maps each simplified rarity to its threshold column. Any other enum value leaves
            /// result at 0, so in GetLevelDataFromExp every non-negative exp counts as reaching
            /// that level.
            /// </summary>
            public ObscuredInt GetExp( GameDefine.eCardRaritySimple rarity )
            {
               
                int result = 0;

                switch( rarity )
                {
                    case GameDefine.eCardRaritySimple.R:
                        result = _rare1Exp;
                        break;
                    case GameDefine.eCardRaritySimple.SR:
                        result = _rare3Exp;
                        break;
                    case GameDefine.eCardRaritySimple.SSR:
                        result = _rare5Exp;
                        break;
                    case GameDefine.eCardRaritySimple.UR:
                        result = _rare7Exp;
                        break;
                }
                return result;
            }

        }


        /// <summary>
        /// Runs the prepared single-row query with level bound to parameter 1. The result columns
        /// start at rare1Exp, so level comes from the argument rather than from the row. Returns
        /// null when no query is available, the bind fails, or no row matches.
        /// </summary>
        private MasterCardLevel.CardLevel _SelectOne( int level )
        {
            var query = _db.GetSelectQuery_CardLevel();
            if( query == null )
            {
                return null;
            }
            if( ! query.BindInt( 1, level ) )
            {
                return null;
            }

            MasterCardLevel.CardLevel result = null;
            if( query.Step() )
            {
                int rare1Exp_ = query.GetInt( 0 );
                int rare3Exp_ = query.GetInt( 1 );
                int rare5Exp_ = query.GetInt( 2 );
                int rare7Exp_ = query.GetInt( 3 );

                result = new MasterCardLevel.CardLevel( level, rare1Exp_, rare3Exp_, rare5Exp_, rare7Exp_ );
            }
            else
            {
                // not found
            }
            // Resets the prepared statement after stepping so the same query can be bound and run
            // again on the next call.
            query.Reset();

            return result;
        }


        /// <summary>
        /// Obtains the record of card_level by its primary key level
        /// </summary>
        /// <returns>該当するレコード、見つからない場合はnull</returns>
        public MasterCardLevel.CardLevel Get( int level )
        {
            int key = level;
            MasterCardLevel.CardLevel result;
            // Lookup order is the cache first; then null when no database is attached; then null
            // for a key already in the not-found set; otherwise a database query. A hit is cached,
            // and a miss is remembered so that level is queried only once.
            if( _lazyPrimaryKeyDictionary.TryGetValue( key, out result ) )
            {
                // exist in cache
            }
            else if( _db == null )
            {
                // "Don't use DB"
                result = null;
                if( _loadFromMemory )
                {
                    // loaded
                }
                else
                {
                    // not loaded
                }
            }
            else if( _notFounds != null && _notFounds.Contains( key ) )
            {
                // already searched and not found
            }
            else
            { // load from DB
                result = _SelectOne( level );
                if( result == null )
                {
                    // add not found list
                    if( _notFounds == null )
                    {
                        _notFounds = new HashSet<int>();
                    }
                    _notFounds.Add( key );
                }
                else
                {
                    // 結果をキャッシュに登録
                    _lazyPrimaryKeyDictionary.Add( key, result );
                }
            }
            return result;
        }

        /// <summary>
        /// Clears cached rows only when they came from the database. It also resets _preloaded so
        /// the next dictionary read reloads the whole table.
        /// </summary>
        public override void Unload()
        {
            if( ! _loadFromMemory ) {
                // DBからの読み込みのみ
                _lazyPrimaryKeyDictionary.Clear();
                _preloaded = false;
            }
        }

        /// <summary>
        /// Reads every row from the select-all query, which the using block disposes. When a level
        /// is already cached, for example by an earlier Get, the cached record is kept and the
        /// newly built one is dropped.
        /// </summary>
        private void _ForcePreloadAllEntries()
        {
            using( Query query = _db.GetSelectAllQuery_CardLevel() )
            {
                while( query.Step() ) {
                    int level = query.GetInt( 0 );
                    int rare1Exp = query.GetInt(1);
                    int rare3Exp = query.GetInt(2);
                    int rare5Exp = query.GetInt(3);
                    int rare7Exp = query.GetInt(4);

                    

                    int key = level;
                    var tmpRecord = new MasterCardLevel.CardLevel( level, rare1Exp, rare3Exp, rare5Exp, rare7Exp );
                    if( _lazyPrimaryKeyDictionary.ContainsKey( key ) ) {
                        continue;
                    }
                    _lazyPrimaryKeyDictionary.Add( key, tmpRecord );
                }
            }
            _preloaded = true;
        }



        /// <summary>
        /// 経験値を元にレベルデータを割り出す
        /// </summary>
        public MasterCardLevel.CardLevel GetLevelDataFromExp(GameDefine.eCardRarity rarity,int exp)
        {
            int targetLevel = 0;
            // The full rarity is reduced to the four-tier simple rarity that GetExp understands.
            GameDefine.eCardRaritySimple rarityS = StageUtil.GetSimpleRarityFromRarity(rarity,false);

            // The scan takes the last level whose threshold is at most exp and stops at the first
            // one above it. It walks the levels in ascending order and relies on rising
            // thresholds. For example, with thresholds 0, 100 and 250 for levels 1 to 3,
            // exp 180 gives level 2.
            foreach(KeyValuePair<int,MasterCardLevel.CardLevel> obj in new SortedDictionary<int,MasterCardLevel.CardLevel>(dictionary))
            {
                CardLevel data = obj.Value;
                if (exp >= data.GetExp(rarityS))
                {
                    targetLevel = obj.Key;
                }
                else
                {
                    break;
                }
            }


            // targetLevel stays 0 when exp is below the first threshold or the table is empty. The
            // result is then the level-0 row if one exists, otherwise null.
            if (dictionary.ContainsKey(targetLevel))
                return dictionary[targetLevel];
            else
                return null;
        }
    }
}
