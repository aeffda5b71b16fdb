/*
 * Gives read access to a group of tour tables in one SQLite database through a single proxy that
 * is opened only when a query needs it. Each table has a lazily prepared SELECT by its key, ten of
 * the twelve also have one or two lazily prepared SELECTs filtered by event id and sometimes
 * further columns, and each has a full-table query that is built fresh on every call. Prepared
 * statements are kept in fields and handed out again until Unload disposes them and clears the
 * fields, after which the next getter call prepares them anew. The constructor builds one table
 * object per table, handing each this database, and Unload forwards to all of them after the
 * statements are gone.
 */
namespace Stage
{
    public class MasterTourDatabase : AbstractMasterDatabase
    {
        #region 定義

        /// <summary>
        /// Cached statements that fetch one row of a table by its key; each field stays null until
        /// its getter first runs, and becomes null again after Unload.
        /// </summary>
        private Sqlite3Plugin.PreparedQuery   _selectQuery_masterTourData;

        private Sqlite3Plugin.PreparedQuery   _selectQuery_masterTourPointReward;

        private Sqlite3Plugin.PreparedQuery   _selectQuery_masterTourAudienceReward;

        private Sqlite3Plugin.PreparedQuery   _selectQuery_masterTourLiveCorrection;

        private Sqlite3Plugin.PreparedQuery   _selectQuery_masterTourStoryDetail;

        private Sqlite3Plugin.PreparedQuery   _selectQuery_masterTourArea;

        private Sqlite3Plugin.PreparedQuery   _selectQuery_masterTourLiveDetail;

        private Sqlite3Plugin.PreparedQuery   _selectQuery_masterTourTrendLive;

        private Sqlite3Plugin.PreparedQuery   _selectQuery_masterTourLiveExclude;

        /// <summary>
        /// The tour_score_rank_disp table gets only this per-key statement; no event-filtered
        /// partner exists among the fields below.
        /// </summary>
        private Sqlite3Plugin.PreparedQuery   _selectQuery_masterTourScoreRankDisp;

        private Sqlite3Plugin.PreparedQuery   _selectQuery_masterTourScoreRankReward;

        private Sqlite3Plugin.PreparedQuery   _selectQuery_masterTourLiveItem;

        /// <summary>
        /// Cached statements that filter a table by event id, and for some tables by further
        /// columns; each is named after the columns it binds, and those columns are left out of its
        /// selected list because the caller already holds their values.
        /// </summary>
        private Sqlite3Plugin.PreparedQuery    _indexedSelectQuery_tourPointReward_eventId;

        private Sqlite3Plugin.PreparedQuery    _indexedSelectQuery_tourAudienceReward_eventId;

        private Sqlite3Plugin.PreparedQuery    _indexedSelectQuery_tourLiveCorrection_eventId_difficulty;

        private Sqlite3Plugin.PreparedQuery    _indexedSelectQuery_tourStoryDetail_eventId_type;

        private Sqlite3Plugin.PreparedQuery    _indexedSelectQuery_tourArea_eventId;

        private Sqlite3Plugin.PreparedQuery    _indexedSelectQuery_tourLiveDetail_eventId;

        /// <summary>
        /// The only table with two event-filtered statements: one binds the event id alone, this
        /// one binds event id, area id and area index.
        /// </summary>
        private Sqlite3Plugin.PreparedQuery    _indexedSelectQuery_tourLiveDetail_eventId_areaId_areaIndex;

        private Sqlite3Plugin.PreparedQuery    _indexedSelectQuery_tourTrendLive_eventId;

        private Sqlite3Plugin.PreparedQuery    _indexedSelectQuery_tourLiveExclude_eventId;

        private Sqlite3Plugin.PreparedQuery    _indexedSelectQuery_tourScoreRankReward_eventId;

        private Sqlite3Plugin.PreparedQuery    _indexedSelectQuery_tourLiveItem_eventId;

        #endregion // 定義


        #region フィールド

        /// <summary>
        /// The proxy that every statement and query goes through; this class stores it as given and
        /// may open it, but never closes it.
        /// </summary>
        private Sqlite3Plugin.DBProxy _dbProxy = null;

        #endregion // フィールド

        #region プロパティ

        /// <summary>
        /// One table object per table, each assigned once in the constructor; Unload calls their
        /// Unload but never reassigns the properties, so they stay non-null for the life of this
        /// object.
        /// </summary>
        public MasterTourData masterTourData { get; private set; }

        public MasterTourPointReward masterTourPointReward { get; private set; }

        public MasterTourAudienceReward masterTourAudienceReward { get; private set; }

        public MasterTourLiveCorrection masterTourLiveCorrection { get; private set; }

        public MasterTourStoryDetail masterTourStoryDetail { get; private set; }

        public MasterTourArea masterTourArea { get; private set; }

        public MasterTourLiveDetail masterTourLiveDetail { get; private set; }

        public MasterTourTrendLive masterTourTrendLive { get; private set; }

        public MasterTourLiveExclude masterTourLiveExclude { get; private set; }

        public MasterTourScoreRankDisp masterTourScoreRankDisp { get; private set; }

        public MasterTourScoreRankReward masterTourScoreRankReward { get; private set; }

        public MasterTourLiveItem masterTourLiveItem { get; private set; }

        #endregion // プロパティ

        public MasterTourDatabase(Sqlite3Plugin.DBProxy dbProxy)
        {
            // Only the proxy is stored here; no database is opened and no statement is prepared
            // during construction.
            _dbProxy = dbProxy;
            masterTourData = new MasterTourData(this);
            masterTourPointReward = new MasterTourPointReward(this);
            masterTourAudienceReward = new MasterTourAudienceReward(this);
            masterTourLiveCorrection = new MasterTourLiveCorrection(this);
            masterTourStoryDetail = new MasterTourStoryDetail(this);
            masterTourArea = new MasterTourArea(this);
            masterTourLiveDetail = new MasterTourLiveDetail(this);
            masterTourTrendLive = new MasterTourTrendLive(this);
            masterTourLiveExclude = new MasterTourLiveExclude(this);
            masterTourScoreRankDisp = new MasterTourScoreRankDisp(this);
            masterTourScoreRankReward = new MasterTourScoreRankReward(this);
            masterTourLiveItem = new MasterTourLiveItem(this);
        }
        /// <summary>
        /// Opens the proxy with its own dbPath when it reports closed, then returns it either way.
        /// Every statement preparation and every full-table query passes through here, so a proxy
        /// closed elsewhere is reopened on the next such call; an already cached statement is
        /// returned from its field without this check.
        /// </summary>
        private Sqlite3Plugin.DBProxy _GetOpenedDBProxy()
        {
            if (_dbProxy.IsOpened() == false)
            {
                _dbProxy.Open(_dbProxy.dbPath);
            }

            return _dbProxy;
        }

        /// <summary>
        /// Disposes each cached statement and sets its field to null, so the matching getter
        /// prepares a new one on its next call. Fields that are already null are skipped, so a
        /// second Unload in a row only repeats the table objects' Unload. The proxy itself is left
        /// open.
        /// </summary>
        public override void Unload()
        {
            if (_selectQuery_masterTourData != null)
            {
                _selectQuery_masterTourData.Dispose();
                _selectQuery_masterTourData = null;
            }

            if (_selectQuery_masterTourPointReward != null)
            {
                _selectQuery_masterTourPointReward.Dispose();
                _selectQuery_masterTourPointReward = null;
            }

            // Each event-filtered statement is released right after the per-key statement of the
            // same table.
            if (_indexedSelectQuery_tourPointReward_eventId != null)
            {
                _indexedSelectQuery_tourPointReward_eventId.Dispose();
                _indexedSelectQuery_tourPointReward_eventId = null;
            }

            if (_selectQuery_masterTourAudienceReward != null)
            {
                _selectQuery_masterTourAudienceReward.Dispose();
                _selectQuery_masterTourAudienceReward = null;
            }

            if (_indexedSelectQuery_tourAudienceReward_eventId != null)
            {
                _indexedSelectQuery_tourAudienceReward_eventId.Dispose();
                _indexedSelectQuery_tourAudienceReward_eventId = null;
            }

            if (_selectQuery_masterTourLiveCorrection != null)
            {
                _selectQuery_masterTourLiveCorrection.Dispose();
                _selectQuery_masterTourLiveCorrection = null;
            }

            if (_indexedSelectQuery_tourLiveCorrection_eventId_difficulty != null)
            {
                _indexedSelectQuery_tourLiveCorrection_eventId_difficulty.Dispose();
                _indexedSelectQuery_tourLiveCorrection_eventId_difficulty = null;
            }

            if (_selectQuery_masterTourStoryDetail != null)
            {
                _selectQuery_masterTourStoryDetail.Dispose();
                _selectQuery_masterTourStoryDetail = null;
            }

            if (_indexedSelectQuery_tourStoryDetail_eventId_type != null)
            {
                _indexedSelectQuery_tourStoryDetail_eventId_type.Dispose();
                _indexedSelectQuery_tourStoryDetail_eventId_type = null;
            }

            if (_selectQuery_masterTourArea != null)
            {
                _selectQuery_masterTourArea.Dispose();
                _selectQuery_masterTourArea = null;
            }

            if (_indexedSelectQuery_tourArea_eventId != null)
            {
                _indexedSelectQuery_tourArea_eventId.Dispose();
                _indexedSelectQuery_tourArea_eventId = null;
            }

            if (_selectQuery_masterTourLiveDetail != null)
            {
                _selectQuery_masterTourLiveDetail.Dispose();
                _selectQuery_masterTourLiveDetail = null;
            }

            if (_indexedSelectQuery_tourLiveDetail_eventId != null)
            {
                _indexedSelectQuery_tourLiveDetail_eventId.Dispose();
                _indexedSelectQuery_tourLiveDetail_eventId = null;
            }

            if (_indexedSelectQuery_tourLiveDetail_eventId_areaId_areaIndex != null)
            {
                _indexedSelectQuery_tourLiveDetail_eventId_areaId_areaIndex.Dispose();
                _indexedSelectQuery_tourLiveDetail_eventId_areaId_areaIndex = null;
            }

            if (_selectQuery_masterTourTrendLive != null)
            {
                _selectQuery_masterTourTrendLive.Dispose();
                _selectQuery_masterTourTrendLive = null;
            }

            if (_indexedSelectQuery_tourTrendLive_eventId != null)
            {
                _indexedSelectQuery_tourTrendLive_eventId.Dispose();
                _indexedSelectQuery_tourTrendLive_eventId = null;
            }

            if (_selectQuery_masterTourLiveExclude != null)
            {
                _selectQuery_masterTourLiveExclude.Dispose();
                _selectQuery_masterTourLiveExclude = null;
            }

            if (_indexedSelectQuery_tourLiveExclude_eventId != null)
            {
                _indexedSelectQuery_tourLiveExclude_eventId.Dispose();
                _indexedSelectQuery_tourLiveExclude_eventId = null;
            }

            if (_selectQuery_masterTourScoreRankDisp != null)
            {
                _selectQuery_masterTourScoreRankDisp.Dispose();
                _selectQuery_masterTourScoreRankDisp = null;
            }

            // The score rank display statement above has no event-filtered field, so this table's
            // per-key statement follows it directly.
            if (_selectQuery_masterTourScoreRankReward != null)
            {
                _selectQuery_masterTourScoreRankReward.Dispose();
                _selectQuery_masterTourScoreRankReward = null;
            }

            if (_indexedSelectQuery_tourScoreRankReward_eventId != null)
            {
                _indexedSelectQuery_tourScoreRankReward_eventId.Dispose();
                _indexedSelectQuery_tourScoreRankReward_eventId = null;
            }

            if (_selectQuery_masterTourLiveItem != null)
            {
                _selectQuery_masterTourLiveItem.Dispose();
                _selectQuery_masterTourLiveItem = null;
            }

            if (_indexedSelectQuery_tourLiveItem_eventId != null)
            {
                _indexedSelectQuery_tourLiveItem_eventId.Dispose();
                _indexedSelectQuery_tourLiveItem_eventId = null;
            }

            // Table objects are unloaded only after every statement field has been disposed and
            // cleared.
            if (masterTourData != null)
            {
                masterTourData.Unload();
            }

            if (masterTourPointReward != null)
            {
                masterTourPointReward.Unload();
            }

            if (masterTourAudienceReward != null)
            {
                masterTourAudienceReward.Unload();
            }

            if (masterTourLiveCorrection != null)
            {
                masterTourLiveCorrection.Unload();
            }

            if (masterTourStoryDetail != null)
            {
                masterTourStoryDetail.Unload();
            }

            if (masterTourArea != null)
            {
                masterTourArea.Unload();
            }

            if (masterTourLiveDetail != null)
            {
                masterTourLiveDetail.Unload();
            }

            if (masterTourTrendLive != null)
            {
                masterTourTrendLive.Unload();
            }

            if (masterTourLiveExclude != null)
            {
                masterTourLiveExclude.Unload();
            }

            if (masterTourScoreRankDisp != null)
            {
                masterTourScoreRankDisp.Unload();
            }

            if (masterTourScoreRankReward != null)
            {
                masterTourScoreRankReward.Unload();
            }

            if (masterTourLiveItem != null)
            {
                masterTourLiveItem.Unload();
            }
        }

        /// <summary>
        /// Runs caller-supplied SQL through the same open-on-demand proxy; the returned query is
        /// not stored, so Unload never disposes it.
        /// </summary>
        public override Sqlite3Plugin.Query Query(string sql)
        {
            var dbProxy = _GetOpenedDBProxy();

            return dbProxy.Query(sql);
        }

        
        /// <summary>
        /// tour_data is keyed by event_id instead of an id column, so the event id is the single
        /// bound value and is absent from the selected columns.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQuery_TourData()
        {
            // First call: the field is null, so the proxy is opened if needed and the statement is
            // prepared and stored. Any later call finds the field set and returns that same
            // instance to every caller until Unload clears it.
            if (_selectQuery_masterTourData == null)
            {
                var dbProxy = _GetOpenedDBProxy();
                    
                _selectQuery_masterTourData = dbProxy.PreparedQuery("SELECT `event_live_id`,`release_area_id_master_plus`,`story_flag`,`trend_live_get_audience`,`get_point_success`,`get_point_failure`,`get_audience_success`,`get_audience_failure`,`tour_title`,`start_date`,`end_date` FROM `tour_data` WHERE `event_id`=?;");
            }

            return _selectQuery_masterTourData;
        }

        
        /// <summary>
        /// Full-table reads are built anew on each call and never kept in a field, so Unload does
        /// not dispose them and the returned object is left to the caller. Here event_id is added
        /// at the front because no key is bound.
        /// </summary>
        public Sqlite3Plugin.Query GetSelectAllQuery_TourData()
        {
            var dbProxy = _GetOpenedDBProxy();

            return dbProxy.Query("SELECT `event_id`,`event_live_id`,`release_area_id_master_plus`,`story_flag`,`trend_live_get_audience`,`get_point_success`,`get_point_failure`,`get_audience_success`,`get_audience_failure`,`tour_title`,`start_date`,`end_date` FROM `tour_data`;");
        }

        
        /// <summary>
        /// Fetches one point reward by id; event_id and need_point come before the shared reward
        /// columns reward_type through add_value_3.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQuery_TourPointReward()
        {
            if (_selectQuery_masterTourPointReward == null)
            {
                var dbProxy = _GetOpenedDBProxy();
                    
                _selectQuery_masterTourPointReward = dbProxy.PreparedQuery("SELECT `event_id`,`need_point`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `tour_point_reward` WHERE `id`=?;");
            }

            return _selectQuery_masterTourPointReward;
        }
        
        /// <summary>
        /// Binds one event id and returns every point reward row of that event, with ids ascending;
        /// event_id is omitted because it equals the bound value.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_TourPointReward_EventId()
        {
            if (_indexedSelectQuery_tourPointReward_eventId == null)
            {
                var dbProxy = _GetOpenedDBProxy();

                _indexedSelectQuery_tourPointReward_eventId = dbProxy.PreparedQuery("SELECT `id`,`need_point`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `tour_point_reward` WHERE `event_id`=? ORDER BY `id` ASC;");
            }

            return _indexedSelectQuery_tourPointReward_eventId;
        }

        /// <summary>
        /// Same columns as the per-id statement, with id and event_id placed first, covering every
        /// event.
        /// </summary>
        public Sqlite3Plugin.Query GetSelectAllQuery_TourPointReward()
        {
            var dbProxy = _GetOpenedDBProxy();

            return dbProxy.Query("SELECT `id`,`event_id`,`need_point`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `tour_point_reward`;");
        }

        
        /// <summary>
        /// Same layout as the point reward lookup, but with need_audience in place of need_point
        /// and read from tour_audience_reward.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQuery_TourAudienceReward()
        {
            if (_selectQuery_masterTourAudienceReward == null)
            {
                var dbProxy = _GetOpenedDBProxy();
                    
                _selectQuery_masterTourAudienceReward = dbProxy.PreparedQuery("SELECT `event_id`,`need_audience`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `tour_audience_reward` WHERE `id`=?;");
            }

            return _selectQuery_masterTourAudienceReward;
        }
        
        /// <summary>
        /// Returns all audience rewards of one event in ascending id order; event_id is dropped
        /// from the columns because it was bound.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_TourAudienceReward_EventId()
        {
            if (_indexedSelectQuery_tourAudienceReward_eventId == null)
            {
                var dbProxy = _GetOpenedDBProxy();

                _indexedSelectQuery_tourAudienceReward_eventId = dbProxy.PreparedQuery("SELECT `id`,`need_audience`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `tour_audience_reward` WHERE `event_id`=? ORDER BY `id` ASC;");
            }

            return _indexedSelectQuery_tourAudienceReward_eventId;
        }

        /// <summary>
        /// Every audience reward row of every event, id first and event_id second.
        /// </summary>
        public Sqlite3Plugin.Query GetSelectAllQuery_TourAudienceReward()
        {
            var dbProxy = _GetOpenedDBProxy();

            return dbProxy.Query("SELECT `id`,`event_id`,`need_audience`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `tour_audience_reward`;");
        }

        
        /// <summary>
        /// Fetches the event, difficulty and score_rate of one correction row by its id.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQuery_TourLiveCorrection()
        {
            if (_selectQuery_masterTourLiveCorrection == null)
            {
                var dbProxy = _GetOpenedDBProxy();
                    
                _selectQuery_masterTourLiveCorrection = dbProxy.PreparedQuery("SELECT `event_id`,`difficulty`,`score_rate` FROM `tour_live_correction` WHERE `id`=?;");
            }

            return _selectQuery_masterTourLiveCorrection;
        }
        
        /// <summary>
        /// Placeholders bind in order: event id first, difficulty second. With no ORDER BY, SQLite
        /// guarantees no row order if several rows share the same pair; only id and score_rate are
        /// selected.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_TourLiveCorrection_EventId_Difficulty()
        {
            if (_indexedSelectQuery_tourLiveCorrection_eventId_difficulty == null)
            {
                var dbProxy = _GetOpenedDBProxy();

                _indexedSelectQuery_tourLiveCorrection_eventId_difficulty = dbProxy.PreparedQuery("SELECT `id`,`score_rate` FROM `tour_live_correction` WHERE `event_id`=? AND `difficulty`=?;");
            }

            return _indexedSelectQuery_tourLiveCorrection_eventId_difficulty;
        }

        /// <summary>
        /// All correction rows, id first, then event_id, difficulty and score_rate.
        /// </summary>
        public Sqlite3Plugin.Query GetSelectAllQuery_TourLiveCorrection()
        {
            var dbProxy = _GetOpenedDBProxy();

            return dbProxy.Query("SELECT `id`,`event_id`,`difficulty`,`score_rate` FROM `tour_live_correction`;");
        }

        
        /// <summary>
        /// Fetches one story detail row by id; next_detail_id is read back as a plain column and is
        /// not followed by this class.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQuery_TourStoryDetail()
        {
            if (_selectQuery_masterTourStoryDetail == null)
            {
                var dbProxy = _GetOpenedDBProxy();
                    
                _selectQuery_masterTourStoryDetail = dbProxy.PreparedQuery("SELECT `event_id`,`type`,`open_event_point`,`next_detail_id` FROM `tour_story_detail` WHERE `id`=?;");
            }

            return _selectQuery_masterTourStoryDetail;
        }
        
        /// <summary>
        /// Binds event id first and type second; only id, open_event_point and next_detail_id come
        /// back, in no guaranteed order because there is no ORDER BY.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_TourStoryDetail_EventId_Type()
        {
            if (_indexedSelectQuery_tourStoryDetail_eventId_type == null)
            {
                var dbProxy = _GetOpenedDBProxy();

                _indexedSelectQuery_tourStoryDetail_eventId_type = dbProxy.PreparedQuery("SELECT `id`,`open_event_point`,`next_detail_id` FROM `tour_story_detail` WHERE `event_id`=? AND `type`=?;");
            }

            return _indexedSelectQuery_tourStoryDetail_eventId_type;
        }

        /// <summary>
        /// All story detail rows with every column, id first.
        /// </summary>
        public Sqlite3Plugin.Query GetSelectAllQuery_TourStoryDetail()
        {
            var dbProxy = _GetOpenedDBProxy();

            return dbProxy.Query("SELECT `id`,`event_id`,`type`,`open_event_point`,`next_detail_id` FROM `tour_story_detail`;");
        }

        
        /// <summary>
        /// After event_id, name, base_id and max_audience at positions 0 to 3, the seven
        /// need_area_value columns occupy positions 4 to 10 and the seven is_open_area_id columns
        /// positions 11 to 17, each run numbered 1 to 7.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQuery_TourArea()
        {
            if (_selectQuery_masterTourArea == null)
            {
                var dbProxy = _GetOpenedDBProxy();
                    
                _selectQuery_masterTourArea = dbProxy.PreparedQuery("SELECT `event_id`,`name`,`base_id`,`max_audience`,`need_area_value_1`,`need_area_value_2`,`need_area_value_3`,`need_area_value_4`,`need_area_value_5`,`need_area_value_6`,`need_area_value_7`,`is_open_area_id_1`,`is_open_area_id_2`,`is_open_area_id_3`,`is_open_area_id_4`,`is_open_area_id_5`,`is_open_area_id_6`,`is_open_area_id_7` FROM `tour_area` WHERE `id`=?;");
            }

            return _selectQuery_masterTourArea;
        }
        
        /// <summary>
        /// Same columns as the per-id lookup but with id in place of event_id, so the positions 0
        /// to 17 line up; rows come in ascending id order.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_TourArea_EventId()
        {
            if (_indexedSelectQuery_tourArea_eventId == null)
            {
                var dbProxy = _GetOpenedDBProxy();

                _indexedSelectQuery_tourArea_eventId = dbProxy.PreparedQuery("SELECT `id`,`name`,`base_id`,`max_audience`,`need_area_value_1`,`need_area_value_2`,`need_area_value_3`,`need_area_value_4`,`need_area_value_5`,`need_area_value_6`,`need_area_value_7`,`is_open_area_id_1`,`is_open_area_id_2`,`is_open_area_id_3`,`is_open_area_id_4`,`is_open_area_id_5`,`is_open_area_id_6`,`is_open_area_id_7` FROM `tour_area` WHERE `event_id`=? ORDER BY `id` ASC;");
            }

            return _indexedSelectQuery_tourArea_eventId;
        }

        /// <summary>
        /// With both id and event_id leading, every later column shifts by one: need_area_value_1
        /// sits at position 5 and is_open_area_id_7 at position 18.
        /// </summary>
        public Sqlite3Plugin.Query GetSelectAllQuery_TourArea()
        {
            var dbProxy = _GetOpenedDBProxy();

            return dbProxy.Query("SELECT `id`,`event_id`,`name`,`base_id`,`max_audience`,`need_area_value_1`,`need_area_value_2`,`need_area_value_3`,`need_area_value_4`,`need_area_value_5`,`need_area_value_6`,`need_area_value_7`,`is_open_area_id_1`,`is_open_area_id_2`,`is_open_area_id_3`,`is_open_area_id_4`,`is_open_area_id_5`,`is_open_area_id_6`,`is_open_area_id_7` FROM `tour_area`;");
        }

        
        /// <summary>
        /// Fetches one live detail by id: placement columns, cost and live_num, need_live_id, three
        /// numbered condition type and value pairs, the reward columns and difficulty_level.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQuery_TourLiveDetail()
        {
            if (_selectQuery_masterTourLiveDetail == null)
            {
                var dbProxy = _GetOpenedDBProxy();
                    
                _selectQuery_masterTourLiveDetail = dbProxy.PreparedQuery("SELECT `event_id`,`area_id`,`area_index`,`area_place_index`,`name`,`cost`,`live_num`,`need_live_id`,`condition_type_1`,`condition_value_1`,`condition_type_2`,`condition_value_2`,`condition_type_3`,`condition_value_3`,`reward_type`,`reward_id`,`reward_value`,`difficulty_level` FROM `tour_live_detail` WHERE `id`=?;");
            }

            return _selectQuery_masterTourLiveDetail;
        }
        
        /// <summary>
        /// Returns every live detail of one event ordered by id ascending; area_id and area_index
        /// stay in the columns because they are not bound here.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_TourLiveDetail_EventId()
        {
            if (_indexedSelectQuery_tourLiveDetail_eventId == null)
            {
                var dbProxy = _GetOpenedDBProxy();

                _indexedSelectQuery_tourLiveDetail_eventId = dbProxy.PreparedQuery("SELECT `id`,`area_id`,`area_index`,`area_place_index`,`name`,`cost`,`live_num`,`need_live_id`,`condition_type_1`,`condition_value_1`,`condition_type_2`,`condition_value_2`,`condition_type_3`,`condition_value_3`,`reward_type`,`reward_id`,`reward_value`,`difficulty_level` FROM `tour_live_detail` WHERE `event_id`=? ORDER BY `id` ASC;");
            }

            return _indexedSelectQuery_tourLiveDetail_eventId;
        }
        
        /// <summary>
        /// Three placeholders bound in order: event id, area id, area index. All three are dropped
        /// from the selected columns, leaving id, area_place_index and the rest; with no ORDER BY,
        /// the order of several matches is not fixed.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_TourLiveDetail_EventId_AreaId_AreaIndex()
        {
            if (_indexedSelectQuery_tourLiveDetail_eventId_areaId_areaIndex == null)
            {
                var dbProxy = _GetOpenedDBProxy();

                _indexedSelectQuery_tourLiveDetail_eventId_areaId_areaIndex = dbProxy.PreparedQuery("SELECT `id`,`area_place_index`,`name`,`cost`,`live_num`,`need_live_id`,`condition_type_1`,`condition_value_1`,`condition_type_2`,`condition_value_2`,`condition_type_3`,`condition_value_3`,`reward_type`,`reward_id`,`reward_value`,`difficulty_level` FROM `tour_live_detail` WHERE `event_id`=? AND `area_id`=? AND `area_index`=?;");
            }

            return _indexedSelectQuery_tourLiveDetail_eventId_areaId_areaIndex;
        }

        /// <summary>
        /// All live detail rows, id first and event_id second, followed by the same columns as the
        /// per-id lookup.
        /// </summary>
        public Sqlite3Plugin.Query GetSelectAllQuery_TourLiveDetail()
        {
            var dbProxy = _GetOpenedDBProxy();

            return dbProxy.Query("SELECT `id`,`event_id`,`area_id`,`area_index`,`area_place_index`,`name`,`cost`,`live_num`,`need_live_id`,`condition_type_1`,`condition_value_1`,`condition_type_2`,`condition_value_2`,`condition_type_3`,`condition_value_3`,`reward_type`,`reward_id`,`reward_value`,`difficulty_level` FROM `tour_live_detail`;");
        }

        
        /// <summary>
        /// Fetches one trend live row by id: event_id at position 0, live_data_id_1 to
        /// live_data_id_10 at positions 1 to 10, then start_date and end_date at 11 and 12.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQuery_TourTrendLive()
        {
            if (_selectQuery_masterTourTrendLive == null)
            {
                var dbProxy = _GetOpenedDBProxy();
                    
                _selectQuery_masterTourTrendLive = dbProxy.PreparedQuery("SELECT `event_id`,`live_data_id_1`,`live_data_id_2`,`live_data_id_3`,`live_data_id_4`,`live_data_id_5`,`live_data_id_6`,`live_data_id_7`,`live_data_id_8`,`live_data_id_9`,`live_data_id_10`,`start_date`,`end_date` FROM `tour_trend_live` WHERE `id`=?;");
            }

            return _selectQuery_masterTourTrendLive;
        }
        
        /// <summary>
        /// All trend live rows of one event in ascending id order, with id taking the position that
        /// event_id has in the per-id lookup.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_TourTrendLive_EventId()
        {
            if (_indexedSelectQuery_tourTrendLive_eventId == null)
            {
                var dbProxy = _GetOpenedDBProxy();

                _indexedSelectQuery_tourTrendLive_eventId = dbProxy.PreparedQuery("SELECT `id`,`live_data_id_1`,`live_data_id_2`,`live_data_id_3`,`live_data_id_4`,`live_data_id_5`,`live_data_id_6`,`live_data_id_7`,`live_data_id_8`,`live_data_id_9`,`live_data_id_10`,`start_date`,`end_date` FROM `tour_trend_live` WHERE `event_id`=? ORDER BY `id` ASC;");
            }

            return _indexedSelectQuery_tourTrendLive_eventId;
        }

        /// <summary>
        /// All trend live rows across every event, with id and event_id leading the columns.
        /// </summary>
        public Sqlite3Plugin.Query GetSelectAllQuery_TourTrendLive()
        {
            var dbProxy = _GetOpenedDBProxy();

            return dbProxy.Query("SELECT `id`,`event_id`,`live_data_id_1`,`live_data_id_2`,`live_data_id_3`,`live_data_id_4`,`live_data_id_5`,`live_data_id_6`,`live_data_id_7`,`live_data_id_8`,`live_data_id_9`,`live_data_id_10`,`start_date`,`end_date` FROM `tour_trend_live`;");
        }

        
        /// <summary>
        /// Unlike the other per-key statements, this one binds event id then live id and selects
        /// only live_id, which equals the second bound value; a returned row therefore only shows
        /// that the pair is present.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQuery_TourLiveExclude()
        {
            if (_selectQuery_masterTourLiveExclude == null)
            {
                var dbProxy = _GetOpenedDBProxy();
                    
                _selectQuery_masterTourLiveExclude = dbProxy.PreparedQuery("SELECT `live_id` FROM `tour_live_exclude` WHERE `event_id`=? AND `live_id`=?;");
            }

            return _selectQuery_masterTourLiveExclude;
        }
        
        /// <summary>
        /// Lists the excluded live ids of one event; ordering is by live_id because none of the
        /// queries in this class select an id column for tour_live_exclude.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_TourLiveExclude_EventId()
        {
            if (_indexedSelectQuery_tourLiveExclude_eventId == null)
            {
                var dbProxy = _GetOpenedDBProxy();

                _indexedSelectQuery_tourLiveExclude_eventId = dbProxy.PreparedQuery("SELECT `live_id` FROM `tour_live_exclude` WHERE `event_id`=? ORDER BY `live_id` ASC;");
            }

            return _indexedSelectQuery_tourLiveExclude_eventId;
        }

        /// <summary>
        /// Every excluded pair across all events, event_id first.
        /// </summary>
        public Sqlite3Plugin.Query GetSelectAllQuery_TourLiveExclude()
        {
            var dbProxy = _GetOpenedDBProxy();

            return dbProxy.Query("SELECT `event_id`,`live_id` FROM `tour_live_exclude`;");
        }

        
        /// <summary>
        /// Fetches one rank display row by id: its event_id, rank_min and rank_max. For this table
        /// the class offers only this lookup and the full-table read.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQuery_TourScoreRankDisp()
        {
            if (_selectQuery_masterTourScoreRankDisp == null)
            {
                var dbProxy = _GetOpenedDBProxy();
                    
                _selectQuery_masterTourScoreRankDisp = dbProxy.PreparedQuery("SELECT `event_id`,`rank_min`,`rank_max` FROM `tour_score_rank_disp` WHERE `id`=?;");
            }

            return _selectQuery_masterTourScoreRankDisp;
        }
        

        /// <summary>
        /// All rank display rows, with id leading.
        /// </summary>
        public Sqlite3Plugin.Query GetSelectAllQuery_TourScoreRankDisp()
        {
            var dbProxy = _GetOpenedDBProxy();

            return dbProxy.Query("SELECT `id`,`event_id`,`rank_min`,`rank_max` FROM `tour_score_rank_disp`;");
        }

        
        /// <summary>
        /// Fetches one score rank reward by id: event_id, then the rank_min and rank_max bounds,
        /// then the reward columns.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQuery_TourScoreRankReward()
        {
            if (_selectQuery_masterTourScoreRankReward == null)
            {
                var dbProxy = _GetOpenedDBProxy();
                    
                _selectQuery_masterTourScoreRankReward = dbProxy.PreparedQuery("SELECT `event_id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `tour_score_rank_reward` WHERE `id`=?;");
            }

            return _selectQuery_masterTourScoreRankReward;
        }
        
        /// <summary>
        /// All score rank rewards of one event in ascending id order, event_id omitted because it
        /// was bound.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_TourScoreRankReward_EventId()
        {
            if (_indexedSelectQuery_tourScoreRankReward_eventId == null)
            {
                var dbProxy = _GetOpenedDBProxy();

                _indexedSelectQuery_tourScoreRankReward_eventId = dbProxy.PreparedQuery("SELECT `id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `tour_score_rank_reward` WHERE `event_id`=? ORDER BY `id` ASC;");
            }

            return _indexedSelectQuery_tourScoreRankReward_eventId;
        }

        /// <summary>
        /// Every score rank reward row with all columns, id first and event_id second.
        /// </summary>
        public Sqlite3Plugin.Query GetSelectAllQuery_TourScoreRankReward()
        {
            var dbProxy = _GetOpenedDBProxy();

            return dbProxy.Query("SELECT `id`,`event_id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `tour_score_rank_reward`;");
        }

        
        /// <summary>
        /// Fetches one live item by id: event_id, name, description, need_money, effect_type and
        /// effect_value.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQuery_TourLiveItem()
        {
            if (_selectQuery_masterTourLiveItem == null)
            {
                var dbProxy = _GetOpenedDBProxy();
                    
                _selectQuery_masterTourLiveItem = dbProxy.PreparedQuery("SELECT `event_id`,`name`,`description`,`need_money`,`effect_type`,`effect_value` FROM `tour_live_item` WHERE `id`=?;");
            }

            return _selectQuery_masterTourLiveItem;
        }
        
        /// <summary>
        /// All live items of one event in ascending id order; event_id is replaced by id in the
        /// first column.
        /// </summary>
        public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_TourLiveItem_EventId()
        {
            if (_indexedSelectQuery_tourLiveItem_eventId == null)
            {
                var dbProxy = _GetOpenedDBProxy();

                _indexedSelectQuery_tourLiveItem_eventId = dbProxy.PreparedQuery("SELECT `id`,`name`,`description`,`need_money`,`effect_type`,`effect_value` FROM `tour_live_item` WHERE `event_id`=? ORDER BY `id` ASC;");
            }

            return _indexedSelectQuery_tourLiveItem_eventId;
        }

        /// <summary>
        /// Every live item across all events, id and event_id leading; built fresh on each call
        /// like the other full-table reads.
        /// </summary>
        public Sqlite3Plugin.Query GetSelectAllQuery_TourLiveItem()
        {
            var dbProxy = _GetOpenedDBProxy();

            return dbProxy.Query("SELECT `id`,`event_id`,`name`,`description`,`need_money`,`effect_type`,`effect_value` FROM `tour_live_item`;");
        }
    }
}
