/*
 * Provides cached and one-off SQL queries over ten medley event tables in a SQLite database
 * reached through a single DBProxy. The constructor gives this instance to ten table objects
 * exposed as properties. Each lookup getter prepares its statement on first use, stores it in a
 * field and returns that same statement until Unload disposes it and clears the field. Before any
 * query is built, _GetOpenedDBProxy opens the shared proxy if it is not already open. Lookups
 * keyed by event_id, or by event_id plus difficulty_type, can return several rows, and some of
 * them fix the row order by id.
 */
using Sqlite3Plugin;

namespace Stage
{
	public class MasterMedleyDatabase: AbstractMasterDatabase
	{
		/// <summary>
		/// The proxy is assigned before the ten table objects are created, so any of their
		/// constructors that reach back through this instance find it set.
		/// </summary>
		public MasterMedleyDatabase(DBProxy dbProxy)
		{
			_dbProxy = dbProxy;
			masterMedleyData = new MasterMedleyData(this);
			masterMedleyPointRankDisp = new MasterMedleyPointRankDisp(this);
			masterMedleyScoreRankDisp = new MasterMedleyScoreRankDisp(this);
			masterMedleyPointRankReward = new MasterMedleyPointRankReward(this);
			masterMedleyPointReward = new MasterMedleyPointReward(this);
			masterMedleyScoreRankReward = new MasterMedleyScoreRankReward(this);
			masterMedleyScoreRate = new MasterMedleyScoreRate(this);
			masterMedleyStoryDetail = new MasterMedleyStoryDetail(this);
			masterMedleyVibrationChange = new MasterMedleyVibrationChange(this);
			masterMedleyVibrationRank = new MasterMedleyVibrationRank(this);
		}

		public MasterMedleyData masterMedleyData { get; private set; }
		public MasterMedleyPointRankDisp masterMedleyPointRankDisp { get; private set; }
		public MasterMedleyScoreRankDisp masterMedleyScoreRankDisp { get; private set; }
		public MasterMedleyPointRankReward masterMedleyPointRankReward { get; private set; }
		public MasterMedleyPointReward masterMedleyPointReward { get; private set; }
		public MasterMedleyScoreRankReward masterMedleyScoreRankReward { get; private set; }
		public MasterMedleyScoreRate masterMedleyScoreRate { get; private set; }
		public MasterMedleyStoryDetail masterMedleyStoryDetail { get; private set; }
		public MasterMedleyVibrationChange masterMedleyVibrationChange { get; private set; }
		public MasterMedleyVibrationRank masterMedleyVibrationRank { get; private set; }

		/// <summary>
		/// Open is attempted with the proxy's own dbPath only when IsOpened is false. Its return
		/// value is not acted on, and the proxy is returned in every case.
		/// </summary>
		DBProxy _GetOpenedDBProxy()
		{
			if(!_dbProxy.IsOpened() && _dbProxy.Open(_dbProxy.dbPath))
			{
				/* OK. */
			}

			return _dbProxy;
		}

		/// <summary>
		/// Every cached statement is disposed and its field nulled, including the six keyed by
		/// event or by event plus difficulty. The next getter call then prepares a fresh statement
		/// instead of handing back a disposed one.
		/// </summary>
		public override void Unload()
		{
			if(_selectQuery_masterMedleyData != null)			{ _selectQuery_masterMedleyData.Dispose();			_selectQuery_masterMedleyData = null;			}
			if(_selectQuery_masterMedleyPointRankDisp != null)			{ _selectQuery_masterMedleyPointRankDisp.Dispose();			_selectQuery_masterMedleyPointRankDisp = null;			}
			if(_selectQuery_masterMedleyScoreRankDisp != null)			{ _selectQuery_masterMedleyScoreRankDisp.Dispose();			_selectQuery_masterMedleyScoreRankDisp = null;			}
			if(_selectQuery_masterMedleyPointRankReward != null)			{ _selectQuery_masterMedleyPointRankReward.Dispose();			_selectQuery_masterMedleyPointRankReward = null;			}
			if(_indexedSelectQuery_medleyPointRankReward_eventId != null)			{ _indexedSelectQuery_medleyPointRankReward_eventId.Dispose();			_indexedSelectQuery_medleyPointRankReward_eventId = null;			}
			if(_selectQuery_masterMedleyPointReward != null)			{ _selectQuery_masterMedleyPointReward.Dispose();			_selectQuery_masterMedleyPointReward = null;			}
			if(_indexedSelectQuery_medleyPointReward_eventId != null)			{ _indexedSelectQuery_medleyPointReward_eventId.Dispose();			_indexedSelectQuery_medleyPointReward_eventId = null;			}
			if(_selectQuery_masterMedleyScoreRankReward != null)			{ _selectQuery_masterMedleyScoreRankReward.Dispose();			_selectQuery_masterMedleyScoreRankReward = null;			}
			if(_indexedSelectQuery_medleyScoreRankReward_eventId != null)			{ _indexedSelectQuery_medleyScoreRankReward_eventId.Dispose();			_indexedSelectQuery_medleyScoreRankReward_eventId = null;			}
			if(_selectQuery_masterMedleyScoreRate != null)			{ _selectQuery_masterMedleyScoreRate.Dispose();			_selectQuery_masterMedleyScoreRate = null;			}
			if(_selectQuery_masterMedleyStoryDetail != null)			{ _selectQuery_masterMedleyStoryDetail.Dispose();			_selectQuery_masterMedleyStoryDetail = null;			}
			if(_indexedSelectQuery_medleyStoryDetail_eventId_type != null)			{ _indexedSelectQuery_medleyStoryDetail_eventId_type.Dispose();			_indexedSelectQuery_medleyStoryDetail_eventId_type = null;			}
			if(_selectQuery_masterMedleyVibrationChange != null)			{ _selectQuery_masterMedleyVibrationChange.Dispose();			_selectQuery_masterMedleyVibrationChange = null;			}
			if(_indexedSelectQuery_medleyVibrationChange_eventId_difficultyType != null)			{ _indexedSelectQuery_medleyVibrationChange_eventId_difficultyType.Dispose();			_indexedSelectQuery_medleyVibrationChange_eventId_difficultyType = null;			}
			if(_selectQuery_masterMedleyVibrationRank != null)			{ _selectQuery_masterMedleyVibrationRank.Dispose();			_selectQuery_masterMedleyVibrationRank = null;			}
			if(_indexedSelectQuery_medleyVibrationRank_eventId_difficultyType != null)			{ _indexedSelectQuery_medleyVibrationRank_eventId_difficultyType.Dispose();			_indexedSelectQuery_medleyVibrationRank_eventId_difficultyType = null;			}

			// The table objects are unloaded after the statements are released, and their
			// properties keep the same instances afterwards.
			if(masterMedleyData != null)			{ masterMedleyData.Unload();			}
			if(masterMedleyPointRankDisp != null)			{ masterMedleyPointRankDisp.Unload();			}
			if(masterMedleyScoreRankDisp != null)			{ masterMedleyScoreRankDisp.Unload();			}
			if(masterMedleyPointRankReward != null)			{ masterMedleyPointRankReward.Unload();			}
			if(masterMedleyPointReward != null)			{ masterMedleyPointReward.Unload();			}
			if(masterMedleyScoreRankReward != null)			{ masterMedleyScoreRankReward.Unload();			}
			if(masterMedleyScoreRate != null)			{ masterMedleyScoreRate.Unload();			}
			if(masterMedleyStoryDetail != null)			{ masterMedleyStoryDetail.Unload();			}
			if(masterMedleyVibrationChange != null)			{ masterMedleyVibrationChange.Unload();			}
			if(masterMedleyVibrationRank != null)			{ masterMedleyVibrationRank.Unload();			}
		}

		/// <summary>
		/// Passes arbitrary SQL straight to the proxy after making sure it is open. Nothing here is
		/// cached.
		/// </summary>
		public override Query Query(string sql)
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query(sql);
		}

		/// <summary>
		/// Null until the first GetSelectQuery_MedleyData call and again after Unload. The getter
		/// uses that null as its signal to prepare.
		/// </summary>
		PreparedQuery _selectQuery_masterMedleyData = null;
		/// <summary>
		/// Keyed by event_id rather than id, so event_id is the one bound parameter and is left out
		/// of the columns returned.
		/// </summary>
		public PreparedQuery GetSelectQuery_MedleyData()
		{
			if(_selectQuery_masterMedleyData == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterMedleyData = dbProxy.PreparedQuery("SELECT `event_live_id`,`medley_type`,`stamina_debut`,`stamina_regular`,`stamina_pro`,`stamina_master`,`story_flag` FROM `medley_data` WHERE `event_id`=?;");
			}

			return _selectQuery_masterMedleyData;
		}

		/// <summary>
		/// Each call asks the proxy for a new Query and keeps no reference, so Unload never
		/// disposes what this getter returns. The same holds for every select-all method below.
		/// </summary>
		public Query GetSelectAllQuery_MedleyData()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `event_id`,`event_live_id`,`medley_type`,`stamina_debut`,`stamina_regular`,`stamina_pro`,`stamina_master`,`story_flag` FROM `medley_data`;");
		}

		PreparedQuery _selectQuery_masterMedleyPointRankDisp = null;
		/// <summary>
		/// The single parameter is id, and only rank_min and rank_max come back.
		/// </summary>
		public PreparedQuery GetSelectQuery_MedleyPointRankDisp()
		{
			if(_selectQuery_masterMedleyPointRankDisp == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterMedleyPointRankDisp = dbProxy.PreparedQuery("SELECT `rank_min`,`rank_max` FROM `medley_point_rank_disp` WHERE `id`=?;");
			}

			return _selectQuery_masterMedleyPointRankDisp;
		}

		public Query GetSelectAllQuery_MedleyPointRankDisp()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`rank_min`,`rank_max` FROM `medley_point_rank_disp`;");
		}

		PreparedQuery _selectQuery_masterMedleyScoreRankDisp = null;
		/// <summary>
		/// Unlike the point-rank display lookup, this one also returns event_id alongside the rank
		/// range.
		/// </summary>
		public PreparedQuery GetSelectQuery_MedleyScoreRankDisp()
		{
			if(_selectQuery_masterMedleyScoreRankDisp == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterMedleyScoreRankDisp = dbProxy.PreparedQuery("SELECT `event_id`,`rank_min`,`rank_max` FROM `medley_score_rank_disp` WHERE `id`=?;");
			}

			return _selectQuery_masterMedleyScoreRankDisp;
		}

		public Query GetSelectAllQuery_MedleyScoreRankDisp()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`event_id`,`rank_min`,`rank_max` FROM `medley_score_rank_disp`;");
		}

		PreparedQuery _selectQuery_masterMedleyPointRankReward = null;
		/// <summary>
		/// Looks up one reward row by id. The event-filtered version follows.
		/// </summary>
		public PreparedQuery GetSelectQuery_MedleyPointRankReward()
		{
			if(_selectQuery_masterMedleyPointRankReward == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterMedleyPointRankReward = dbProxy.PreparedQuery("SELECT `event_id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `medley_point_rank_reward` WHERE `id`=?;");
			}

			return _selectQuery_masterMedleyPointRankReward;
		}

		PreparedQuery _indexedSelectQuery_medleyPointRankReward_eventId = null;
		/// <summary>
		/// Binds event_id and returns every reward row for that event. ORDER BY id ASC fixes the
		/// row order: for example, matching ids 12, 5 and 9 come back as 5, 9, 12.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_MedleyPointRankReward_EventId()
		{
			if(_indexedSelectQuery_medleyPointRankReward_eventId == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_medleyPointRankReward_eventId = dbProxy.PreparedQuery("SELECT `id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `medley_point_rank_reward` WHERE `event_id`=? ORDER BY `id` ASC;");
			}

			return _indexedSelectQuery_medleyPointRankReward_eventId;
		}

		public Query GetSelectAllQuery_MedleyPointRankReward()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`event_id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `medley_point_rank_reward`;");
		}

		PreparedQuery _selectQuery_masterMedleyPointReward = null;
		/// <summary>
		/// need_point takes the place of the rank range used by the two rank reward tables, and the
		/// row is chosen by id.
		/// </summary>
		public PreparedQuery GetSelectQuery_MedleyPointReward()
		{
			if(_selectQuery_masterMedleyPointReward == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterMedleyPointReward = dbProxy.PreparedQuery("SELECT `event_id`,`need_point`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `medley_point_reward` WHERE `id`=?;");
			}

			return _selectQuery_masterMedleyPointReward;
		}

		PreparedQuery _indexedSelectQuery_medleyPointReward_eventId = null;
		/// <summary>
		/// Same shape as the point-rank reward lookup: one event_id parameter and possibly several
		/// rows, in ascending id order.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_MedleyPointReward_EventId()
		{
			if(_indexedSelectQuery_medleyPointReward_eventId == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_medleyPointReward_eventId = dbProxy.PreparedQuery("SELECT `id`,`need_point`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `medley_point_reward` WHERE `event_id`=? ORDER BY `id` ASC;");
			}

			return _indexedSelectQuery_medleyPointReward_eventId;
		}

		public Query GetSelectAllQuery_MedleyPointReward()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`event_id`,`need_point`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `medley_point_reward`;");
		}

		PreparedQuery _selectQuery_masterMedleyScoreRankReward = null;
		/// <summary>
		/// Returns the event and reward for one score-rank reward row picked by id. The column list
		/// is the same as the point-rank reward lookup, and only the table differs.
		/// </summary>
		public PreparedQuery GetSelectQuery_MedleyScoreRankReward()
		{
			if(_selectQuery_masterMedleyScoreRankReward == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterMedleyScoreRankReward = dbProxy.PreparedQuery("SELECT `event_id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `medley_score_rank_reward` WHERE `id`=?;");
			}

			return _selectQuery_masterMedleyScoreRankReward;
		}

		PreparedQuery _indexedSelectQuery_medleyScoreRankReward_eventId = null;
		/// <summary>
		/// Returns all score-rank reward rows for one event_id in ascending id order, mirroring the
		/// point-rank version.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_MedleyScoreRankReward_EventId()
		{
			if(_indexedSelectQuery_medleyScoreRankReward_eventId == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_medleyScoreRankReward_eventId = dbProxy.PreparedQuery("SELECT `id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `medley_score_rank_reward` WHERE `event_id`=? ORDER BY `id` ASC;");
			}

			return _indexedSelectQuery_medleyScoreRankReward_eventId;
		}

		public Query GetSelectAllQuery_MedleyScoreRankReward()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`event_id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `medley_score_rank_reward`;");
		}

		PreparedQuery _selectQuery_masterMedleyScoreRate = null;
		/// <summary>
		/// Keyed by event_id, so the result carries only the rate columns.
		/// </summary>
		public PreparedQuery GetSelectQuery_MedleyScoreRate()
		{
			if(_selectQuery_masterMedleyScoreRate == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterMedleyScoreRate = dbProxy.PreparedQuery("SELECT `score_rate`,`vabration_max_rate`,`combo_s_rate`,`combo_a_rate`,`combo_b_rate`,`combo_c_rate` FROM `medley_score_rate` WHERE `event_id`=?;");
			}

			return _selectQuery_masterMedleyScoreRate;
		}

		public Query GetSelectAllQuery_MedleyScoreRate()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `event_id`,`score_rate`,`vabration_max_rate`,`combo_s_rate`,`combo_a_rate`,`combo_b_rate`,`combo_c_rate` FROM `medley_score_rate`;");
		}

		PreparedQuery _selectQuery_masterMedleyStoryDetail = null;
		/// <summary>
		/// Fetches one story step by id. next_detail_id is returned as stored and is not followed
		/// here.
		/// </summary>
		public PreparedQuery GetSelectQuery_MedleyStoryDetail()
		{
			if(_selectQuery_masterMedleyStoryDetail == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterMedleyStoryDetail = dbProxy.PreparedQuery("SELECT `event_id`,`type`,`open_event_point`,`next_detail_id` FROM `medley_story_detail` WHERE `id`=?;");
			}

			return _selectQuery_masterMedleyStoryDetail;
		}

		PreparedQuery _indexedSelectQuery_medleyStoryDetail_eventId_type = null;
		/// <summary>
		/// Takes two parameters in the order event_id then type. With no ORDER BY, the order of
		/// several matching rows is left to SQLite.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_MedleyStoryDetail_EventId_Type()
		{
			if(_indexedSelectQuery_medleyStoryDetail_eventId_type == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_medleyStoryDetail_eventId_type = dbProxy.PreparedQuery("SELECT `id`,`open_event_point`,`next_detail_id` FROM `medley_story_detail` WHERE `event_id`=? AND `type`=?;");
			}

			return _indexedSelectQuery_medleyStoryDetail_eventId_type;
		}

		public Query GetSelectAllQuery_MedleyStoryDetail()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`event_id`,`type`,`open_event_point`,`next_detail_id` FROM `medley_story_detail`;");
		}

		PreparedQuery _selectQuery_masterMedleyVibrationChange = null;
		/// <summary>
		/// Returns one vibration change row by id, including the event and difficulty it belongs
		/// to.
		/// </summary>
		public PreparedQuery GetSelectQuery_MedleyVibrationChange()
		{
			if(_selectQuery_masterMedleyVibrationChange == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterMedleyVibrationChange = dbProxy.PreparedQuery("SELECT `event_id`,`difficulty_type`,`tap_judge`,`change_type`,`increase_decrease`,`change_value` FROM `medley_vibration_change` WHERE `id`=?;");
			}

			return _selectQuery_masterMedleyVibrationChange;
		}

		PreparedQuery _indexedSelectQuery_medleyVibrationChange_eventId_difficultyType = null;
		/// <summary>
		/// Parameters bind in the order event_id then difficulty_type. Rows come back sorted by
		/// ascending id, and the two key columns are omitted from the result.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_MedleyVibrationChange_EventId_DifficultyType()
		{
			if(_indexedSelectQuery_medleyVibrationChange_eventId_difficultyType == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_medleyVibrationChange_eventId_difficultyType = dbProxy.PreparedQuery("SELECT `id`,`tap_judge`,`change_type`,`increase_decrease`,`change_value` FROM `medley_vibration_change` WHERE `event_id`=? AND `difficulty_type`=? ORDER BY `id` ASC;");
			}

			return _indexedSelectQuery_medleyVibrationChange_eventId_difficultyType;
		}

		public Query GetSelectAllQuery_MedleyVibrationChange()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`event_id`,`difficulty_type`,`tap_judge`,`change_type`,`increase_decrease`,`change_value` FROM `medley_vibration_change`;");
		}

		PreparedQuery _selectQuery_masterMedleyVibrationRank = null;
		/// <summary>
		/// Returns one vibration rank row by id, including its event and difficulty.
		/// </summary>
		public PreparedQuery GetSelectQuery_MedleyVibrationRank()
		{
			if(_selectQuery_masterMedleyVibrationRank == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterMedleyVibrationRank = dbProxy.PreparedQuery("SELECT `event_id`,`difficulty_type`,`score_rank`,`encore_type`,`vibrartion_min` FROM `medley_vibration_rank` WHERE `id`=?;");
			}

			return _selectQuery_masterMedleyVibrationRank;
		}

		PreparedQuery _indexedSelectQuery_medleyVibrationRank_eventId_difficultyType = null;
		/// <summary>
		/// Uses the same two-parameter order as the vibration change lookup, event_id then
		/// difficulty_type, with rows in ascending id order.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_MedleyVibrationRank_EventId_DifficultyType()
		{
			if(_indexedSelectQuery_medleyVibrationRank_eventId_difficultyType == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_medleyVibrationRank_eventId_difficultyType = dbProxy.PreparedQuery("SELECT `id`,`score_rank`,`encore_type`,`vibrartion_min` FROM `medley_vibration_rank` WHERE `event_id`=? AND `difficulty_type`=? ORDER BY `id` ASC;");
			}

			return _indexedSelectQuery_medleyVibrationRank_eventId_difficultyType;
		}

		/// <summary>
		/// Returns every vibration rank row with both key columns, unfiltered and with no ORDER BY.
		/// </summary>
		public Query GetSelectAllQuery_MedleyVibrationRank()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`event_id`,`difficulty_type`,`score_rank`,`encore_type`,`vibrartion_min` FROM `medley_vibration_rank`;");
		}

		/// <summary>
		/// The shared proxy behind every statement here. Unload releases statements and table
		/// objects but leaves this connection as it is.
		/// </summary>
		DBProxy _dbProxy;
	}

}
