/*
 * Serves name card background rows keyed by integer id, taken either from a row list given to the
 * preload constructor or from a SQLite database read on demand. Get looks in the shared id
 * dictionary first. On a miss it asks the database for that single row and adds the result to the
 * dictionary, or records the id as missing so it is not queried again. The dictionary property
 * loads every row into that same dictionary the first time it is read, unless the rows were
 * preloaded. Unload empties the dictionary again, but only for database-backed instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
    // ビルトイン定数マスター: namecard_bg 名刺背景
    public class MasterNamecardBg : AbstractMasterData
    {
        public const string TABLE_NAME = "namecard_bg";

        private MasterNamecardDatabase _db;
        /// <summary>
        /// True only after the preload constructor; it tells Get and Unload that the dictionary is
        /// the complete data set and has no database behind it.
        /// </summary>
        private bool _loadFromMemory = false;
        /// <summary>
        /// Set once every row is in the dictionary, either by the preload constructor or by
        /// _ForcePreloadAllEntries; Unload resets it so the next dictionary read loads all rows
        /// again.
        /// </summary>
        private bool _preloaded = false;

        /// <summary>
        /// Stays null until the first database miss, so an instance that never misses allocates no
        /// set.
        /// </summary>
        private HashSet<int> _notFounds; //< データベースに存在しないデータを指すキー
        
        /// <summary>
        /// Filled gradually by Get, or all at once by the preload constructor or
        /// _ForcePreloadAllEntries; every read path returns the instances stored here.
        /// </summary>
        private Dictionary<int, NamecardBg> _lazyPrimaryKeyDictionary;

        public MasterNamecardBg(MasterNamecardDatabase db) : base(db)
        {
            this._lazyPrimaryKeyDictionary = new Dictionary<int, NamecardBg>();
            this._db = db;
        }

        // MEMO: プリロードを行うコンストラクタ。
        public MasterNamecardBg(ArrayList list ) : base(list)
        {
            // Sizing the dictionary to the row count avoids rehashing while the loop adds every
            // row.
            this._lazyPrimaryKeyDictionary = new Dictionary<int, NamecardBg>(list.Count);

            for (int i = 0, max = list.Count; i < max; ++i)
            {
                // Each element is itself an ArrayList of strings in column order id, name,
                // discription, sort, startDate, endDate; a repeated id makes Dictionary.Add throw.
                NamecardBg orm = new NamecardBg((string[])(((ArrayList)list[i]).ToArray(typeof(string)))); 
                int primaryKey = (int)orm.id;
                this._lazyPrimaryKeyDictionary.Add(primaryKey, orm);
            }

            this._loadFromMemory = true;
            this._preloaded = true;
        }
        
        // プライマリキーで抽出
        
        // MEMO: 全データの一括取得に使用される。抽出条件のないデータ抽出で使用。
        public Dictionary<int, NamecardBg> dictionary
        {
            get
            {   
                // For a database-backed instance the first read runs a full table scan; later
                // reads return the same dictionary without querying.
                if (_preloaded == false)
                {
                    _ForcePreloadAllEntries();
                }
                return this._lazyPrimaryKeyDictionary;
            }
        }
        
        /// <summary>
        /// Returns null when the id is absent; a database-backed miss is remembered in _notFounds,
        /// so later calls with that id return null without a query.
        /// </summary>
        public NamecardBg Get(int id)
        {            
            int key = id;
            NamecardBg orm;
            
            if(this._lazyPrimaryKeyDictionary.TryGetValue(key, out orm) == false)
            {
                if (this._db == null)
                {
                    orm = null;
                    // プリロード済みかつ、辞書の中に無いものはそもそもSQLにリクエストを送らない。
                    if(this._loadFromMemory)
                    {
                        return null;
                    }
                }
                else
                {
                    // Ids found missing earlier skip the query, and orm is still null from the
                    // failed TryGetValue.
                    if(this._notFounds == null || !this._notFounds.Contains(key))
                    {
                        orm = this._SelectOne(id);
                        if(orm == null)
                        {
                            if(this._notFounds == null)
                            {
                                this._notFounds = new HashSet<int>();
                            }
                            this._notFounds.Add(key);
                        }
                        else
                        {
                            this._lazyPrimaryKeyDictionary.Add(key, orm);
                        }
                    }
                }
            }

            return orm;
        }
        
		
		private NamecardBg _SelectOne(int id)
		{
		    Sqlite3Plugin.PreparedQuery statement = this._db.GetSelectQuery_NamecardBg();
            if(statement == null)
            {
                return null;
            }
            
            // Parameter indexes start at 1, as in SQLite binding, so 1 is the first placeholder.
            if(statement.BindInt(1,id) == false)
            {
                return null;
            }
            NamecardBg orm = null;
            if (statement.Step())
            {
                string column_name = statement.GetText(0);
                string column_discription = statement.GetText(1);
                int column_sort = statement.GetInt(2);
                string column_start_date = statement.GetText(3);
                string column_end_date = statement.GetText(4);
                // The query selects every column except id, so the id passed in is stored as the
                // row's id and result columns start at index 0.
                orm = new NamecardBg(id, column_name, column_discription, column_sort, column_start_date, column_end_date);
            }
            // Reset lets the shared prepared statement run again on the next call.
            statement.Reset();

            return orm;
        }
		
       
        // データテーブルのデータを全て削除.
        public override void Unload()
        {
            // Preloaded data has no database to reload from, so it is kept.
            if(this._loadFromMemory == false)
            {
                this._lazyPrimaryKeyDictionary.Clear();
                this._preloaded = false;
            }
        }


        /// <summary>
        /// Reads every row and adds only ids not already cached, so instances earlier returned by
        /// Get stay the ones in the dictionary.
        /// </summary>
        private void _ForcePreloadAllEntries()
        {
            using(var statement = this._db.GetSelectAllQuery_NamecardBg())
            {
                while (statement.Step())
                {
                    int column_id = statement.GetInt(0);
                    string column_name = statement.GetText(1);
                    string column_discription = statement.GetText(2);
                    int column_sort = statement.GetInt(3);
                    string column_start_date = statement.GetText(4);
                    string column_end_date = statement.GetText(5);

                    int key = column_id;
                    NamecardBg orm = new NamecardBg(column_id, column_name, column_discription, column_sort, column_start_date, column_end_date);

                    if(this._lazyPrimaryKeyDictionary.ContainsKey(key) == false)
                    {
                        this._lazyPrimaryKeyDictionary.Add(key, orm);
                    }
                }
            }
            this._preloaded = true;
        }
        
        
        public class NamecardBg {

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _name;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _discription;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _sort;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _startDate;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _endDate;

            /// <summary>
            /// Expects at least six fields; int.Parse throws on a non-numeric id or sort.
            /// </summary>
            public NamecardBg(string[] record){
                this._id = int.Parse(record[0]);
                this._name = record[1];
                this._discription = record[2];
                this._sort = int.Parse(record[3]);
                this._startDate = record[4];
                this._endDate = record[5];
            }
            /// <summary>
            /// Every parameter has a default, so new NamecardBg() gives id 0, sort 0 and empty
            /// strings.
            /// </summary>
            public NamecardBg(int id = 0, string name = "", string discription = "", int sort = 0, string startDate = "", string endDate = "") { 
                this._id = id;
                this._name = name;
                this._discription = discription;
                this._sort = sort;
                this._startDate = startDate;
                this._endDate = endDate;
            }

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id { //id|integer|
                get { return this._id; }
            }
            
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString name { //名前|varchar(255)|
                get { return this._name; }
            }
            
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString discription { //サブテキスト|varchar(255)|
                get { return this._discription; }
            }
            
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt sort { //表示順|int|
                get { return this._sort; }
            }
            
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString startDate { //有効開始日時|datetime|
                get { return this._startDate; }
            }
            
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString endDate { //有効終了日時|datetime|
                get { return this._endDate; }
            }
            
        }
    }
}
