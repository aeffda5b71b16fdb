/*
 * Serves panel mission completion reward rows, looked up by id, by campaign id, or by campaign id
 * together with rap, from either a preloaded row list or a SQLite database. All lookups share one
 * id-keyed dictionary. A row fetched by any query is merged into it, and when its id is already
 * present the cached instance is returned instead, so each id maps to one object. Lists per
 * campaign id are cached separately, including empty ones. With preloaded rows the index lookups
 * scan the id dictionary, and Unload clears both caches only for database-backed instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
    // ビルトイン定数マスター: キャンペーンパネルミッション 達成報酬
    public class MasterPanelMissionCompReward : AbstractMasterData
    {
        public const string TABLE_NAME = "panel_mission_comp_reward";

        private MasterPanelmissionDatabase _db;
        /// <summary>
        /// Set only by the preload constructor; it makes the campaign lookups scan the in-memory
        /// rows instead of querying.
        /// </summary>
        private bool _loadFromMemory = false;

        private HashSet<int> _notFounds; //< データベースに存在しないデータを指すキー
        
        /// <summary>
        /// Shared by Get and both index lookups, so a row loaded through one path is returned as
        /// the same instance by the others.
        /// </summary>
        private Dictionary<int, PanelMissionCompReward> _lazyPrimaryKeyDictionary;
        /*!
         * キャッシュ.
         */
        private Dictionary<int, System.Collections.Generic.List<PanelMissionCompReward>> _dictionaryWithCampaignId;
        
        public MasterPanelMissionCompReward(MasterPanelmissionDatabase db) : base(db)
        {
            this._lazyPrimaryKeyDictionary = new Dictionary<int, PanelMissionCompReward>();
            // Holds one list per campaign id once that campaign has been requested, and is cleared
            // by Unload.
            this._dictionaryWithCampaignId = new Dictionary<int, System.Collections.Generic.List<PanelMissionCompReward>>();
            this._db = db;
        }

        // MEMO: プリロードを行うコンストラクタ。
        public MasterPanelMissionCompReward(ArrayList list ) : base(list)
        {
            this._lazyPrimaryKeyDictionary = new Dictionary<int, PanelMissionCompReward>(list.Count);
            this._dictionaryWithCampaignId = new Dictionary<int, System.Collections.Generic.List<PanelMissionCompReward>>();

            for (int i = 0, max = list.Count; i < max; ++i)
            {
                // Each element is an ArrayList of strings in column order id, campaign_id, rap,
                // reward_type, reward_1, reward_num_1; a repeated id makes Dictionary.Add throw.
                PanelMissionCompReward orm = new PanelMissionCompReward((string[])(((ArrayList)list[i]).ToArray(typeof(string)))); 
                int primaryKey = (int)orm.id;
                this._lazyPrimaryKeyDictionary.Add(primaryKey, orm);
            }

            // The campaign cache is left empty here and is built lazily by
            // GetListWithCampaignIdOrderByRapAsc.
            this._loadFromMemory = true;
        }
        
        // プライマリキーで抽出
        
        public PanelMissionCompReward Get(int id)
        {            
            int key = id;
            PanelMissionCompReward orm;
            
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
                    // A null set or an id not recorded as missing means the database has not
                    // reported this id absent yet.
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
        
		
		private PanelMissionCompReward _SelectOne(int id)
		{
		    Sqlite3Plugin.PreparedQuery statement = this._db.GetSelectQuery_PanelMissionCompReward();
            if(statement == null)
            {
                return null;
            }
            
            if(statement.BindInt(1,id) == false)
            {
                return null;
            }
            PanelMissionCompReward orm = null;
            if (statement.Step())
            {
                // The query leaves out id, so column 0 is campaign_id, and the id argument is used
                // as the primary key.
                int column_campaign_id = statement.GetInt(0);
                int column_rap = statement.GetInt(1);
                int column_reward_type = statement.GetInt(2);
                int column_reward_1 = statement.GetInt(3);
                int column_reward_num_1 = statement.GetInt(4);

                int PRIMARY_KEY = id;
                int INDEX_KEY = column_campaign_id;
                orm = new PanelMissionCompReward(PRIMARY_KEY, INDEX_KEY, column_rap, column_reward_type, column_reward_1, column_reward_num_1);
            }
            statement.Reset();

            return orm;
        }
		
        
        // インデックスキーで抽出
        
        public PanelMissionCompReward GetWithCampaignIdOrderByRapAsc(int campaign_id)
        {            
            PanelMissionCompReward orm;
            // Without a database, preloaded rows are scanned and the first match found in
            // dictionary order is returned; otherwise the result is null.
            if (this._db == null)
            {
                orm = null;
                if(this._loadFromMemory)
                {
                    foreach (var pair in this._lazyPrimaryKeyDictionary)
                    {
                        if( pair.Value.campaign_id == campaign_id )
                        {
                            return pair.Value;
                        }
                    }
                }
            }
            else
            {
                orm = this._SelectWithCampaignIdOrderByRapAsc(campaign_id);

                // If this id is cached already, the cached instance replaces the new one, so
                // callers holding it see the same object.
                if(orm != null)
                {
                    int primaryKey = (int)orm.id;
                    if(this._lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
                    {
                        orm = this._lazyPrimaryKeyDictionary[primaryKey];
                    }
                    else
                    {
                        this._lazyPrimaryKeyDictionary.Add(primaryKey, orm);
                    }
                }
            }      
            return orm;
        }
		
		
        /// <summary>
        /// Returns the first row of the campaign index query, or null if there is none or the query
        /// cannot be prepared or bound.
        /// </summary>
        private PanelMissionCompReward _SelectWithCampaignIdOrderByRapAsc(int campaign_id)
		{
		    Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_PanelMissionCompReward_CampaignId();
            
            if(query == null)
            {
                return null;
            }
            if(query.BindInt(1, campaign_id) == false)
            {
                return null;
            }
            PanelMissionCompReward orm = null;
            if (query.Step())
            {
                // The campaign id comes from the argument because the index query's columns start
                // at id and leave campaign_id out.
                orm = this._CreateOrmByQueryResultWithCampaignIdOrderByRapAsc(query, campaign_id);
            }
            query.Reset();

            return orm;
        }
        
        /// <summary>
        /// Returns the cached list for the campaign, building it on the first request, so callers
        /// share and can change the same list object.
        /// </summary>
        public System.Collections.Generic.List<PanelMissionCompReward> GetListWithCampaignIdOrderByRapAsc(int campaign_id)
        {
            int INDEX_KEY = campaign_id;

            if (this._dictionaryWithCampaignId.ContainsKey(INDEX_KEY) == false)
            {
                // Preloaded mode collects the matching rows by scanning the id dictionary and
                // sorts them itself.
                if (this._loadFromMemory)
                {
                    
                    System.Collections.Generic.List<PanelMissionCompReward> ormList = new System.Collections.Generic.List<PanelMissionCompReward>();
                    
                    foreach (var pair in this._lazyPrimaryKeyDictionary)
                    {
                        if( pair.Value.campaign_id == campaign_id )
                        {
                            ormList.Add(pair.Value);
                        }
                    }
                    
                    // Sorts by ascending rap: for raps 3 and 1 the comparison gives 3 - 1 = 2,
                    // which is positive, so the rap-1 row comes first.
                    ormList.Sort(delegate (PanelMissionCompReward x, PanelMissionCompReward y)
                    {
                        return (int)x.rap - (int)y.rap;
                    });
                    this._dictionaryWithCampaignId.Add(INDEX_KEY, ormList);
                }
                else
                {
                    System.Collections.Generic.List<PanelMissionCompReward> list = this._ListSelectWithCampaignIdOrderByRapAsc(campaign_id);
                    // Null means the query could not be prepared or bound; nothing is cached, so
                    // the next call tries again.
                    if (list == null)
                    {
                        return null;
                    }
                    // An empty list from a campaign with no rows is cached too, so that campaign
                    // is not queried again until Unload.
                    this._dictionaryWithCampaignId.Add(INDEX_KEY, list);
                }
            }
            
            return this._dictionaryWithCampaignId[INDEX_KEY];
        }
        
        public System.Collections.Generic.List<PanelMissionCompReward> MaybeListWithCampaignIdOrderByRapAsc(int campaign_id)
        {
            System.Collections.Generic.List<PanelMissionCompReward> result = this.GetListWithCampaignIdOrderByRapAsc(campaign_id);
            // Turns both null and an empty list into null, for callers that test only for null.
            return result == null || result.Count <= 0 ? null : result;  
        } 
		
        /// <summary>
        /// Collects every row the campaign index query returns, in the query's order, replacing
        /// each with the cached instance when its id is already known.
        /// </summary>
        private System.Collections.Generic.List<PanelMissionCompReward> _ListSelectWithCampaignIdOrderByRapAsc(int campaign_id)
        {
           System.Collections.Generic.List<PanelMissionCompReward> dictionary = new System.Collections.Generic.List<PanelMissionCompReward>();
        
           Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_PanelMissionCompReward_CampaignId();
                
           if(query == null)
           {
               return null;
           }
           if(query.BindInt(1, campaign_id) == false)
           {
               return null;
           }
           while (query.Step())
           {
               PanelMissionCompReward orm = this._CreateOrmByQueryResultWithCampaignIdOrderByRapAsc(query, campaign_id);
               int primaryKey = (int)orm.id;
               if(this._lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
               {
                   orm = this._lazyPrimaryKeyDictionary[primaryKey];
               }
               else
               {
                   this._lazyPrimaryKeyDictionary.Add(primaryKey, orm);
               }
               dictionary.Add(orm);
           }
           query.Reset();
                        
           return dictionary;
        }
		
		/// <summary>
		/// Shared by the single-row and list campaign queries, which use the same statement, so the
		/// column layout is id, rap, reward_type, reward_1, reward_num_1.
		/// </summary>
		private PanelMissionCompReward _CreateOrmByQueryResultWithCampaignIdOrderByRapAsc(Sqlite3Plugin.PreparedQuery query, int campaign_id)
		{
		    int column_id = query.GetInt(0);
            int column_rap = query.GetInt(1);
            int column_reward_type = query.GetInt(2);
            int column_reward_1 = query.GetInt(3);
            int column_reward_num_1 = query.GetInt(4);
            return new PanelMissionCompReward(column_id, campaign_id, column_rap, column_reward_type, column_reward_1, column_reward_num_1);
		}
        
        // インデックスキーで抽出
        
        public PanelMissionCompReward GetWithCampaignIdAndRap(int campaign_id, int rap)
        {            
            PanelMissionCompReward orm;
            // With preloaded data this needs a row matching both campaign_id and rap; the first
            // such row in dictionary order is returned.
            if (this._db == null)
            {
                orm = null;
                if(this._loadFromMemory)
                {
                    foreach (var pair in this._lazyPrimaryKeyDictionary)
                    {
                        if( pair.Value.campaign_id == campaign_id
                         && pair.Value.rap == rap )
                        {
                            return pair.Value;
                        }
                    }
                }
            }
            else
            {
                // A row found in the database is merged into the id dictionary the same way as in
                // GetWithCampaignIdOrderByRapAsc.
                orm = this._SelectWithCampaignIdAndRap(campaign_id, rap);

                if(orm != null)
                {
                    int primaryKey = (int)orm.id;
                    if(this._lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
                    {
                        orm = this._lazyPrimaryKeyDictionary[primaryKey];
                    }
                    else
                    {
                        this._lazyPrimaryKeyDictionary.Add(primaryKey, orm);
                    }
                }
            }      
            return orm;
        }
		
		
        private PanelMissionCompReward _SelectWithCampaignIdAndRap(int campaign_id, int rap)
		{
		    Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_PanelMissionCompReward_CampaignId_Rap();
            
            if(query == null)
            {
                return null;
            }
            if(query.BindInt(1, campaign_id) == false)
            {
                return null;
            }
            // The second placeholder takes rap; a failed bind on either parameter returns null
            // before any step.
            if(query.BindInt(2, rap) == false)
            {
                return null;
            }
            PanelMissionCompReward orm = null;
            if (query.Step())
            {
                orm = this._CreateOrmByQueryResultWithCampaignIdAndRap(query, campaign_id, rap);
            }
            query.Reset();

            return orm;
        }
        
		
		private PanelMissionCompReward _CreateOrmByQueryResultWithCampaignIdAndRap(Sqlite3Plugin.PreparedQuery query, int campaign_id, int rap)
		{
		    // This query leaves out both campaign_id and rap, so only four columns are read and
		    // both keys come from the arguments.
		    int column_id = query.GetInt(0);
            int column_reward_type = query.GetInt(1);
            int column_reward_1 = query.GetInt(2);
            int column_reward_num_1 = query.GetInt(3);
            return new PanelMissionCompReward(column_id, campaign_id, rap, column_reward_type, column_reward_1, column_reward_num_1);
		}
		
		
        
       
        // データテーブルのデータを全て削除.
        public override void Unload()
        {
            // Both caches are dropped together so no campaign list keeps instances that the id
            // dictionary no longer holds.
            if(this._loadFromMemory == false)
            {
                this._lazyPrimaryKeyDictionary.Clear();
                this._dictionaryWithCampaignId.Clear();
            }
        }
    
        
        public class PanelMissionCompReward {

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _campaign_id;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rap;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _reward_type;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _reward_1;
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _reward_num_1;

            /// <summary>
            /// Expects at least six fields, all integers; int.Parse throws on a non-numeric value.
            /// </summary>
            public PanelMissionCompReward(string[] record){
                this._id = int.Parse(record[0]);
                this._campaign_id = int.Parse(record[1]);
                this._rap = int.Parse(record[2]);
                this._reward_type = int.Parse(record[3]);
                this._reward_1 = int.Parse(record[4]);
                this._reward_num_1 = int.Parse(record[5]);
            }
            /// <summary>
            /// Every parameter defaults to 0, so new PanelMissionCompReward() gives a row with all
            /// fields zero.
            /// </summary>
            public PanelMissionCompReward(int id = 0, int campaign_id = 0, int rap = 0, int reward_type = 0, int reward_1 = 0, int reward_num_1 = 0) { 
                this._id = id;
                this._campaign_id = campaign_id;
                this._rap = rap;
                this._reward_type = reward_type;
                this._reward_1 = reward_1;
                this._reward_num_1 = reward_num_1;
            }

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id { //id|integer|
                get { return this._id; }
            }
            
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt campaign_id { //campaign_id|integer|外部キー（campaign_panel_mission_daily）
                get { return this._campaign_id; }
            }
            
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rap { //rap|integer|
                get { return this._rap; }
            }
            
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt reward_type { //reward_type|integer|
                get { return this._reward_type; }
            }
            
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt reward_1 { //reward_1|integer|
                get { return this._reward_1; }
            }
            
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt reward_num_1 { //reward_num_1|integer|
                get { return this._reward_num_1; }
            }
            
        }
    }
}
