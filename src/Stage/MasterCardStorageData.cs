/*
 * Serves the card_storage_data master table, where each id maps to a jewel cost, a card capacity,
 * a name and a start date string. Rows come either from an ArrayList given at construction or from
 * a MasterCardDatabase. Database rows are loaded one by one through Get, or all at once the first
 * time dictionary is read, and both routes fill the same cache. Two helpers build on the full
 * dictionary to list storage ids: one returns all of them, the other only those whose start date
 * has passed by server time.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Sqlite3Plugin;

namespace Stage
{
    public class MasterCardStorageData : AbstractMasterData
    {
        public MasterCardStorageData( MasterCardDatabase db ):base(db) {
            _lazyPrimaryKeyDictionary = new Dictionary<int, CardStorageData>();
            _db = db;
        }

        /// <summary>
        /// Each element is an ArrayList of strings ordered id, useJewel, maxCardNum, name,
        /// startDate. A repeated id makes Add throw. _preloaded is set so the dictionary getter
        /// never reaches the null _db.
        /// </summary>
        public MasterCardStorageData( ArrayList list ):base(list) {
            _lazyPrimaryKeyDictionary = new Dictionary<int, CardStorageData>( list.Count );
            for( int i = 0, size = list.Count; i < size; ++i ) {
                var record = new CardStorageData( (string[])((ArrayList)list[i]).ToArray( typeof( string ) ) );
                int key = record.id;
                _lazyPrimaryKeyDictionary.Add( key, record );
            }
            _loadFromMemory = true;
            _preloaded = true;
        }

        /// <summary>登録されている全てのデータ</summary>
        public Dictionary<int, CardStorageData> dictionary
        {
            get
            {
                // Loads the whole table on the first read and again after Unload. The returned
                // object is the live cache, not a copy.
                if(! _preloaded) {
                    _ForcePreloadAllEntries();
                }
                return _lazyPrimaryKeyDictionary;
            }
        }

        public const string TABLE_NAME = "card_storage_data";
        private MasterCardDatabase _db;
        private bool _loadFromMemory = false;
        private bool _preloaded = false;
        /// <summary>
        /// Ids a single-row query did not find. The set is created on the first miss and kept
        /// across Unload.
        /// </summary>
        private HashSet<int> _notFounds = null;
        private Dictionary<int, CardStorageData> _lazyPrimaryKeyDictionary;
        public class CardStorageData
        {
            protected ObscuredInt _id;
            public ObscuredInt id { get { return _id; } }
            protected ObscuredInt _useJewel;
            public ObscuredInt useJewel { get { return _useJewel; } }
            protected ObscuredInt _maxCardNum;
            public ObscuredInt maxCardNum { get { return _maxCardNum; } }
            /// <summary>
            /// name and startDate are kept as ObscuredString, which stores the text encoded in
            /// memory. startDate is converted to a time only in GetReleasedStorageIdList.
            /// </summary>
            protected ObscuredString _name;
            public ObscuredString name { get { return _name; } }
            protected ObscuredString _startDate;
            public ObscuredString startDate { get { return _startDate; } }

            /// <summary>
            /// The three numeric cells go through int.Parse and throw on bad input. The two string
            /// cells are taken as they are.
            /// </summary>
            public CardStorageData( string[] record )
            {
                _id = int.Parse( record[0] );
                _useJewel = int.Parse( record[1] );
                _maxCardNum = int.Parse( record[2] );
                _name = record[3];
                _startDate = record[4];
            }

            public CardStorageData( int id = 0, int useJewel = 0, int maxCardNum = 0, string name = "", string startDate = "" )
            {
                _id = id;
                _useJewel = useJewel;
                _maxCardNum = maxCardNum;
                _name = name;
                _startDate = startDate;
            }

        }


        /// <summary>
        /// Binds id to parameter 1 and reads useJewel, maxCardNum, name and startDate from result
        /// columns 0 to 3. Returns null when the query is missing, binding fails, or no row
        /// matches.
        /// </summary>
        private MasterCardStorageData.CardStorageData _SelectOne( int id )
        {
            var query = _db.GetSelectQuery_CardStorageData();
            if( query == null )
            {
                return null;
            }
            if( ! query.BindInt( 1, id ) )
            {
                return null;
            }

            MasterCardStorageData.CardStorageData result = null;
            if( query.Step() )
            {
                int useJewel_ = query.GetInt( 0 );
                int maxCardNum_ = query.GetInt( 1 );
                string name_ = query.GetText( 2 );
                string startDate_ = query.GetText( 3 );

                result = new MasterCardStorageData.CardStorageData( id, useJewel_, maxCardNum_, name_, startDate_ );
            }
            else
            {
                // not found
            }
            query.Reset();

            return result;
        }


        /// <summary>
        /// Obtains the record of card_storage_data by its primary key id
        /// </summary>
        /// <returns>該当するレコード、見つからない場合はnull</returns>
        public MasterCardStorageData.CardStorageData Get( int id )
        {
            int key = id;
            MasterCardStorageData.CardStorageData result;
            // Searches the cache first; then returns null when no database is attached; then
            // returns null for an id in _notFounds. Otherwise it runs a database query, caching a
            // hit or recording a miss.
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
                result = _SelectOne( id );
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
        /// Leaves list-loaded data alone. For database data, clearing the cache and _preloaded
        /// makes the next dictionary read run the full load again.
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
        /// The select-all columns are offset by one from _SelectOne because id comes first here. An
        /// id already cached by Get keeps its existing record.
        /// </summary>
        private void _ForcePreloadAllEntries()
        {
            using( Query query = _db.GetSelectAllQuery_CardStorageData() )
            {
                while( query.Step() ) {
                    int id = query.GetInt( 0 );
                    int useJewel = query.GetInt(1);
                    int maxCardNum = query.GetInt(2);
                    string name = query.GetText(3);
                    string startDate = query.GetText(4);

                    

                    int key = id;
                    var tmpRecord = new MasterCardStorageData.CardStorageData( id, useJewel, maxCardNum, name, startDate );
                    if( _lazyPrimaryKeyDictionary.ContainsKey( key ) ) {
                        continue;
                    }
                    _lazyPrimaryKeyDictionary.Add( key, tmpRecord );
                }
            }
            _preloaded = true;
        }

        /// <summary>
        /// 開始日時を過ぎたストレージガチャのIDリストを取得
        /// </summary>
        public List<int> GetReleasedStorageIdList() {

            List<int> list = new List<int>();

            // Reading dictionary may first load the whole table from the database.
            foreach (KeyValuePair<int, MasterCardStorageData.CardStorageData> obj in dictionary)
            {
                // The start date string is converted to a timestamp and compared with the server
                // timestamp. An id is included when its start time is at or before now. The server
                // time is read again for each entry.
                long systemTime = TimeUtil.ConvertJstTimeStringToUtc(obj.Value.startDate);
                long nowTime = TimeUtil.GetServerTimeStamp();
                if (systemTime <= nowTime)
                {
                    list.Add(obj.Key);
                }
            }
            return list;

        }

         /// <summary>
        /// ストレージガチャの全IDを取得
        /// </summary>
        public List<int> GetAllStorageIdList() {

            List<int> list = new List<int>();

            // Ids come out in Dictionary enumeration order, which is not guaranteed to be sorted.
            foreach (KeyValuePair<int, MasterCardStorageData.CardStorageData> obj in dictionary)
            {
                list.Add(obj.Key);
            }
            return list;

        }
    }
}
