/*
 * Provides the card_rarity master rows, keyed by rarity, each holding a base level cap, a love cap
 * and base money and experience values. Data comes either from an ArrayList of string rows, which
 * fills the cache and marks it complete, or from a MasterCardDatabase. In the database case, Get
 * loads single rows on demand and the dictionary property loads the whole table on its first read.
 * Get and the dictionary share one cache. Keys that missed in the database are remembered in a set
 * so those queries are not repeated.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Sqlite3Plugin;

namespace Stage
{
    public class MasterCardRarity : AbstractMasterData
    {
        public MasterCardRarity( MasterCardDatabase db ):base(db) {
            _lazyPrimaryKeyDictionary = new Dictionary<int, CardRarity>();
            _db = db;
        }

        /// <summary>
        /// Rows are built with the string-array constructor and keyed by rarity, and a repeated
        /// rarity makes Add throw. Setting _preloaded keeps the dictionary getter from reaching the
        /// null _db.
        /// </summary>
        public MasterCardRarity( ArrayList list ):base(list) {
            _lazyPrimaryKeyDictionary = new Dictionary<int, CardRarity>( list.Count );
            for( int i = 0, size = list.Count; i < size; ++i ) {
                var record = new CardRarity( (string[])((ArrayList)list[i]).ToArray( typeof( string ) ) );
                int key = record.rarity;
                _lazyPrimaryKeyDictionary.Add( key, record );
            }
            _loadFromMemory = true;
            _preloaded = true;
        }

        /// <summary>登録されている全てのデータ</summary>
        public Dictionary<int, CardRarity> dictionary
        {
            get
            {
                // Triggers a full-table load on the first read, and again after Unload has reset
                // _preloaded.
                if(! _preloaded) {
                    _ForcePreloadAllEntries();
                }
                return _lazyPrimaryKeyDictionary;
            }
        }

        public const string TABLE_NAME = "card_rarity";
        private MasterCardDatabase _db;
        private bool _loadFromMemory = false;
        private bool _preloaded = false;
        /// <summary>
        /// Rarity keys that a single-row query did not find. The set is created lazily and is not
        /// cleared by Unload.
        /// </summary>
        private HashSet<int> _notFounds = null;
        private Dictionary<int, CardRarity> _lazyPrimaryKeyDictionary;
        public class CardRarity
        {
            protected ObscuredInt _rarity;
            public ObscuredInt rarity { get { return _rarity; } }
            protected ObscuredInt _baseMaxLevel;
            public ObscuredInt baseMaxLevel { get { return _baseMaxLevel; } }
            protected ObscuredInt _maxLove;
            public ObscuredInt maxLove { get { return _maxLove; } }
            protected ObscuredInt _baseGiveMoney;
            public ObscuredInt baseGiveMoney { get { return _baseGiveMoney; } }
            protected ObscuredInt _baseGiveExp;
            public ObscuredInt baseGiveExp { get { return _baseGiveExp; } }

            /// <summary>
            /// Reads the string row at positions 0, 1, 3, 4 and 5, so the row needs at least six
            /// cells. int.Parse throws on any non-numeric cell among them.
            /// </summary>
            public CardRarity( string[] record )
            {
                _rarity = int.Parse( record[0] );
                _baseMaxLevel = int.Parse( record[1] );
                _maxLove = int.Parse( record[3] );
                _baseGiveMoney = int.Parse( record[4] );
                _baseGiveExp = int.Parse( record[5] );
            }

            public CardRarity( int rarity = 0, int baseMaxLevel = 0, int maxLove = 0, int baseGiveMoney = 0, int baseGiveExp = 0 )
            {
                _rarity = rarity;
                _baseMaxLevel = baseMaxLevel;
                _maxLove = maxLove;
                _baseGiveMoney = baseGiveMoney;
                _baseGiveExp = baseGiveExp;
            }

        }


        /// <summary>
        /// Binds rarity to parameter 1. The result columns begin with baseMaxLevel, so the key
        /// comes from the argument. Returns null if no prepared query exists, binding fails, or no
        /// row matches. After a step, Reset lets the statement be reused.
        /// </summary>
        private MasterCardRarity.CardRarity _SelectOne( int rarity )
        {
            var query = _db.GetSelectQuery_CardRarity();
            if( query == null )
            {
                return null;
            }
            if( ! query.BindInt( 1, rarity ) )
            {
                return null;
            }

            MasterCardRarity.CardRarity result = null;
            if( query.Step() )
            {
                int baseMaxLevel_ = query.GetInt( 0 );
                int maxLove_ = query.GetInt( 1 );
                int baseGiveMoney_ = query.GetInt( 2 );
                int baseGiveExp_ = query.GetInt( 3 );

                result = new MasterCardRarity.CardRarity( rarity, baseMaxLevel_, maxLove_, baseGiveMoney_, baseGiveExp_ );
            }
            else
            {
                // not found
            }
            query.Reset();

            return result;
        }


        /// <summary>
        /// Obtains the record of card_rarity by its primary key rarity
        /// </summary>
        /// <returns>該当するレコード、見つからない場合はnull</returns>
        public MasterCardRarity.CardRarity Get( int rarity )
        {
            int key = rarity;
            MasterCardRarity.CardRarity result;
            // Checks the cache first. With no database attached, an uncached key returns null, and
            // a key already in _notFounds also returns null without a query. Otherwise the row is
            // fetched and either cached or recorded as missing.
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
                result = _SelectOne( rarity );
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
        /// List-loaded data is left intact because it cannot be reloaded. For database data,
        /// clearing both the cache and _preloaded makes the next dictionary read reload every row.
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
        /// Iterates the select-all query, whose columns run rarity, baseMaxLevel, maxLove,
        /// baseGiveMoney, baseGiveExp. Keys already cached by Get are skipped, so the existing
        /// record object is kept. The using block disposes the query.
        /// </summary>
        private void _ForcePreloadAllEntries()
        {
            using( Query query = _db.GetSelectAllQuery_CardRarity() )
            {
                while( query.Step() ) {
                    int rarity = query.GetInt( 0 );
                    int baseMaxLevel = query.GetInt(1);
                    int maxLove = query.GetInt(2);
                    int baseGiveMoney = query.GetInt(3);
                    int baseGiveExp = query.GetInt(4);

                    

                    int key = rarity;
                    var tmpRecord = new MasterCardRarity.CardRarity( rarity, baseMaxLevel, maxLove, baseGiveMoney, baseGiveExp );
                    if( _lazyPrimaryKeyDictionary.ContainsKey( key ) ) {
                        continue;
                    }
                    _lazyPrimaryKeyDictionary.Add( key, tmpRecord );
                }
            }
            _preloaded = true;
        }

        
        
    }
}
