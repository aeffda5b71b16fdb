/*
 * Looks up text entries of the card_location table by integer index, either from an in-memory
 * ArrayList of rows or from a MasterCardDatabase queried one row at a time. Get checks the cache,
 * then the set of indexes already known to be missing, then the database, and caches what it
 * finds. GetText unescapes the stored text on top of Get. There is no whole-table dictionary here,
 * so only rows requested by index are ever loaded from the database.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Sqlite3Plugin;

namespace Stage
{
    public class MasterCardLocation : AbstractMasterData
    {
        public MasterCardLocation( MasterCardDatabase db ):base(db) {
            _lazyPrimaryKeyDictionary = new Dictionary<int, CardLocation>();
            _db = db;
        }

        /// <summary>
        /// Each row is an ArrayList of strings holding index then text. A duplicate index makes Add
        /// throw.
        /// </summary>
        public MasterCardLocation( ArrayList list ):base(list) {
            _lazyPrimaryKeyDictionary = new Dictionary<int, CardLocation>( list.Count );
            for( int i = 0, size = list.Count; i < size; ++i ) {
                var record = new CardLocation( (string[])((ArrayList)list[i]).ToArray( typeof( string ) ) );
                int key = record.index;
                _lazyPrimaryKeyDictionary.Add( key, record );
            }
            _loadFromMemory = true;
        }

        public const string TABLE_NAME = "card_location";
        private MasterCardDatabase _db;
        private bool _loadFromMemory = false;
        private HashSet<int> _notFounds = null;
        private Dictionary<int, CardLocation> _lazyPrimaryKeyDictionary;
        public class CardLocation
        {
            protected ObscuredInt _index;
            public ObscuredInt index { get { return _index; } }
            protected ObscuredString _text;
            public ObscuredString text { get { return _text; } }

            /// <summary>
            /// record[1] is kept as raw text. Escape sequences in it are resolved only by GetText.
            /// </summary>
            public CardLocation( string[] record )
            {
                _index = int.Parse( record[0] );
                _text = record[1];
            }

            public CardLocation( int index = 0, string text = "" )
            {
                _index = index;
                _text = text;
            }

        }


        /// <summary>
        /// Binds index to parameter 1 and reads the text from result column 0. Returns null when
        /// the query is unavailable, the bind fails, or no row matches. After a step, Reset readies
        /// the statement for reuse.
        /// </summary>
        private MasterCardLocation.CardLocation _SelectOne( int index )
        {
            var query = _db.GetSelectQuery_CardLocation();
            if( query == null )
            {
                return null;
            }
            if( ! query.BindInt( 1, index ) )
            {
                return null;
            }

            MasterCardLocation.CardLocation result = null;
            if( query.Step() )
            {
                string text_ = query.GetText(0);

                result = new MasterCardLocation.CardLocation( index,text_ );
            }
            else
            {
                // not found
            }
            query.Reset();

            return result;
        }


        /// <summary>
        /// Obtains the record of card_location by its primary key index
        /// </summary>
        /// <returns>該当するレコード、見つからない場合はnull</returns>
        public MasterCardLocation.CardLocation Get( int index )
        {
            int key = index;
            MasterCardLocation.CardLocation result;
            // A database miss adds the index to _notFounds so later calls return null without
            // querying again. A hit goes into the cache.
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
                result = _SelectOne( index );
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
        /// Only database-loaded caches are cleared. List-loaded data could not be rebuilt because
        /// _db is null. _notFounds is kept either way.
        /// </summary>
        public override void Unload()
        {
            if( ! _loadFromMemory ) {
                // DBからの読み込みのみ
                _lazyPrimaryKeyDictionary.Clear();
            }
        }

        /// <summary>
        /// Obtains the value of text of card_location, index = ?
        /// </summary>
        public string GetText(int index)
        {
            string result = null;
            MasterCardLocation.CardLocation record = Get( index );
            if( record != null )
            {
                // Regex.Unescape turns escape sequences in the stored text into characters; for
                // example, a backslash followed by n becomes a line break. The method returns null
                // when Get finds no record.
                result = System.Text.RegularExpressions.Regex.Unescape( record.text );
            }
            return result;
        }
        
    }
}
