/*
 * Gives the four mission tables (daily, weekly, normal, limited) SQL access over one shared SQLite
 * proxy that is opened on first use. Each table has a by-id prepared statement, one or two
 * prepared statements keyed on other columns, and an uncached select-all query. Every prepared
 * statement is created on its first request and kept in a field for reuse until Unload. The four
 * table objects are built in the constructor with this instance and read through these getters.
 * Unload disposes all nine cached statements, then unloads the four table objects, and leaves the
 * proxy connection as it is.
 */
using UnityEngine;
using Sqlite3Plugin;//1

namespace Stage{//1

	// Mission
	public class MasterMissionDatabase : AbstractMasterDatabase{

		/// <summary>
		/// Table wrappers are created once in the constructor and never reassigned; Unload calls
		/// into each of them rather than clearing the properties.
		/// </summary>
		public MasterDailyMission masterDailyMission{ get; private set; }
		public MasterWeeklyMission masterWeeklyMission{ get; private set; }
		public MasterNormalMission masterNormalMission{ get; private set; }
		public MasterLimitedMission masterLimitedMission{ get; private set; }

		/// <summary>
		/// Statements that find a row by its `id` column; each stays null until its getter first
		/// runs and goes back to null in Unload.
		/// </summary>
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterDailyMission;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterWeeklyMission;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterNormalMission;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterLimitedMission;
		/// <summary>
		/// Statements that filter on a column other than `id`; they share the same
		/// create-on-demand, dispose-in-Unload life cycle.
		/// </summary>
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_dailyMission_dailyMissionId;
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_weeklyMission_weeklyMissionId;
		/// <summary>
		/// Takes two placeholders, step_group_id first and step_order second.
		/// </summary>
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_normalMission_stepGroupId_stepOrder;
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_normalMission_normalMissionId;
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_limitedMission_limitedMissionId;
		private Sqlite3Plugin.DBProxy _dbProxy = null;
		/// <summary>
		/// Stores the proxy without opening it or checking for null; the connection is opened later
		/// by the first query.
		/// </summary>
		public MasterMissionDatabase(Sqlite3Plugin.DBProxy dbProxy){//3
			_dbProxy = dbProxy;
			masterDailyMission = new MasterDailyMission(this);
			masterWeeklyMission = new MasterWeeklyMission(this);
			masterNormalMission = new MasterNormalMission(this);
			masterLimitedMission = new MasterLimitedMission(this);
		}
		private Sqlite3Plugin.DBProxy _GetOpenedDBProxy(){
			// Reopens with the proxy's own dbPath whenever the connection is closed, so every
			// getter and Query can run without a prior explicit open.
			if(!_dbProxy.IsOpened()){
				_dbProxy.Open(_dbProxy.dbPath);
			}
			return _dbProxy;
		}
		/// <summary>
		/// Each statement is disposed and then set to null, so a repeated Unload skips it and the
		/// next getter call prepares a new statement instead of returning a disposed one.
		/// </summary>
		public override void Unload(){//5
			if(_selectQuery_masterDailyMission != null){
				_selectQuery_masterDailyMission.Dispose();
				_selectQuery_masterDailyMission = null;
			}
			if(_indexedSelectQuery_dailyMission_dailyMissionId != null){
				_indexedSelectQuery_dailyMission_dailyMissionId.Dispose();
				_indexedSelectQuery_dailyMission_dailyMissionId = null;
			}
			if(_selectQuery_masterWeeklyMission != null){
				_selectQuery_masterWeeklyMission.Dispose();
				_selectQuery_masterWeeklyMission = null;
			}
			if(_indexedSelectQuery_weeklyMission_weeklyMissionId != null){
				_indexedSelectQuery_weeklyMission_weeklyMissionId.Dispose();
				_indexedSelectQuery_weeklyMission_weeklyMissionId = null;
			}
			if(_selectQuery_masterNormalMission != null){
				_selectQuery_masterNormalMission.Dispose();
				_selectQuery_masterNormalMission = null;
			}
			if(_indexedSelectQuery_normalMission_stepGroupId_stepOrder != null){
				_indexedSelectQuery_normalMission_stepGroupId_stepOrder.Dispose();
				_indexedSelectQuery_normalMission_stepGroupId_stepOrder = null;
			}
			if(_indexedSelectQuery_normalMission_normalMissionId != null){
				_indexedSelectQuery_normalMission_normalMissionId.Dispose();
				_indexedSelectQuery_normalMission_normalMissionId = null;
			}
			if(_selectQuery_masterLimitedMission != null){
				_selectQuery_masterLimitedMission.Dispose();
				_selectQuery_masterLimitedMission = null;
			}
			if(_indexedSelectQuery_limitedMission_limitedMissionId != null){
				_indexedSelectQuery_limitedMission_limitedMissionId.Dispose();
				_indexedSelectQuery_limitedMission_limitedMissionId = null;
			}
			// Table objects are unloaded only after all statements are disposed; the properties
			// keep their objects, so the same tables stay reachable after Unload.
			if(masterDailyMission != null){
				masterDailyMission.Unload();//Should not return value.
			}
			if(masterWeeklyMission != null){
				masterWeeklyMission.Unload();//Should not return value.
			}
			if(masterNormalMission != null){
				masterNormalMission.Unload();//Should not return value.
			}
			if(masterLimitedMission != null){
				masterLimitedMission.Unload();//Should not return value.
			}
		}
		/// <summary>
		/// Runs caller-supplied SQL on the opened proxy; the local variable hides the field but
		/// holds the same proxy object.
		/// </summary>
		public override Sqlite3Plugin.Query Query(string sql){
			var _dbProxy = _GetOpenedDBProxy();
			return _dbProxy.Query(sql);
		}
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_DailyMission(){//1
			// The first call prepares and caches the statement, and later calls return that same
			// object. Its column list leaves out `id` because the caller supplies it as the single
			// placeholder.
			if(_selectQuery_masterDailyMission == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				// SQLite Prepared Statement
				_selectQuery_masterDailyMission = _dbProxy.PreparedQuery("SELECT `daily_mission_id`,`discription`,`discription_detail`,`disp_order`,`condition_type`,`condition_value_day`,`reward_type`,`reward_id`,`reward_num`,`add_value_1`,`add_value_2`,`add_value_3` FROM `daily_mission` WHERE `id`=?;");
			}
			return _selectQuery_masterDailyMission;
		}
		/// <summary>
		/// Finds rows by daily_mission_id instead of id; the result includes `id` but not the key
		/// column. There is no LIMIT, so several rows come back if that value repeats.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_DailyMission_DailyMissionId(){//1
			if(_indexedSelectQuery_dailyMission_dailyMissionId == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_dailyMission_dailyMissionId = _dbProxy.PreparedQuery("SELECT `id`,`discription`,`discription_detail`,`disp_order`,`condition_type`,`condition_value_day`,`reward_type`,`reward_id`,`reward_num`,`add_value_1`,`add_value_2`,`add_value_3` FROM `daily_mission` WHERE `daily_mission_id`=?;");
			}
			return _indexedSelectQuery_dailyMission_dailyMissionId;
		}
		/// <summary>
		/// Builds a new Query on every call; this class keeps no reference to it, so Unload never
		/// disposes what it returns.
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_DailyMission(){//1
			var _dbProxy = _GetOpenedDBProxy();
			return _dbProxy.Query ("SELECT `id`,`daily_mission_id`,`discription`,`discription_detail`,`disp_order`,`condition_type`,`condition_value_day`,`reward_type`,`reward_id`,`reward_num`,`add_value_1`,`add_value_2`,`add_value_3` FROM `daily_mission`;");
		}
		/// <summary>
		/// Same pattern as the daily lookup, but the weekly table reads condition_total_value_week
		/// where daily reads condition_value_day.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_WeeklyMission(){//1
			if(_selectQuery_masterWeeklyMission == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				// SQLite Prepared Statement
				_selectQuery_masterWeeklyMission = _dbProxy.PreparedQuery("SELECT `weekly_mission_id`,`discription`,`discription_detail`,`disp_order`,`condition_type`,`condition_total_value_week`,`reward_type`,`reward_id`,`reward_num`,`add_value_1`,`add_value_2`,`add_value_3` FROM `weekly_mission` WHERE `id`=?;");
			}
			return _selectQuery_masterWeeklyMission;
		}
		/// <summary>
		/// Keyed on weekly_mission_id; it returns `id` in place of that key, like the daily index
		/// query.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_WeeklyMission_WeeklyMissionId(){//1
			if(_indexedSelectQuery_weeklyMission_weeklyMissionId == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_weeklyMission_weeklyMissionId = _dbProxy.PreparedQuery("SELECT `id`,`discription`,`discription_detail`,`disp_order`,`condition_type`,`condition_total_value_week`,`reward_type`,`reward_id`,`reward_num`,`add_value_1`,`add_value_2`,`add_value_3` FROM `weekly_mission` WHERE `weekly_mission_id`=?;");
			}
			return _indexedSelectQuery_weeklyMission_weeklyMissionId;
		}
		public Sqlite3Plugin.Query GetSelectAllQuery_WeeklyMission(){//1
			var _dbProxy = _GetOpenedDBProxy();
			return _dbProxy.Query ("SELECT `id`,`weekly_mission_id`,`discription`,`discription_detail`,`disp_order`,`condition_type`,`condition_total_value_week`,`reward_type`,`reward_id`,`reward_num`,`add_value_1`,`add_value_2`,`add_value_3` FROM `weekly_mission`;");
		}
		/// <summary>
		/// Normal missions add step_group_id, step_order, message_id and start and end dates to the
		/// daily and weekly column set.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_NormalMission(){//1
			if(_selectQuery_masterNormalMission == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				// SQLite Prepared Statement
				_selectQuery_masterNormalMission = _dbProxy.PreparedQuery("SELECT `normal_mission_id`,`discription`,`discription_detail`,`disp_order`,`step_group_id`,`step_order`,`condition_type`,`condition_value_1`,`condition_value_2`,`reward_type`,`reward_id`,`reward_num`,`add_value_1`,`add_value_2`,`add_value_3`,`message_id`,`start_date`,`end_date` FROM `normal_mission` WHERE `id`=?;");
			}
			return _selectQuery_masterNormalMission;
		}
		/// <summary>
		/// Two placeholders, step_group_id and then step_order; both are dropped from the column
		/// list, while `id` and normal_mission_id are returned.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_NormalMission_StepGroupId_StepOrder(){//1
			if(_indexedSelectQuery_normalMission_stepGroupId_stepOrder == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_normalMission_stepGroupId_stepOrder = _dbProxy.PreparedQuery("SELECT `id`,`normal_mission_id`,`discription`,`discription_detail`,`disp_order`,`condition_type`,`condition_value_1`,`condition_value_2`,`reward_type`,`reward_id`,`reward_num`,`add_value_1`,`add_value_2`,`add_value_3`,`message_id`,`start_date`,`end_date` FROM `normal_mission` WHERE `step_group_id`=? AND `step_order`=?;");
			}
			return _indexedSelectQuery_normalMission_stepGroupId_stepOrder;
		}
		/// <summary>
		/// Keyed on normal_mission_id; unlike the step query, it returns step_group_id and
		/// step_order as columns.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_NormalMission_NormalMissionId(){//1
			if(_indexedSelectQuery_normalMission_normalMissionId == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_normalMission_normalMissionId = _dbProxy.PreparedQuery("SELECT `id`,`discription`,`discription_detail`,`disp_order`,`step_group_id`,`step_order`,`condition_type`,`condition_value_1`,`condition_value_2`,`reward_type`,`reward_id`,`reward_num`,`add_value_1`,`add_value_2`,`add_value_3`,`message_id`,`start_date`,`end_date` FROM `normal_mission` WHERE `normal_mission_id`=?;");
			}
			return _indexedSelectQuery_normalMission_normalMissionId;
		}
		/// <summary>
		/// Each call opens a fresh, untracked Query over every normal_mission row, with `id` first.
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_NormalMission(){//1
			var _dbProxy = _GetOpenedDBProxy();
			return _dbProxy.Query ("SELECT `id`,`normal_mission_id`,`discription`,`discription_detail`,`disp_order`,`step_group_id`,`step_order`,`condition_type`,`condition_value_1`,`condition_value_2`,`reward_type`,`reward_id`,`reward_num`,`add_value_1`,`add_value_2`,`add_value_3`,`message_id`,`start_date`,`end_date` FROM `normal_mission`;");
		}
		/// <summary>
		/// Limited missions add event_id to the normal mission column set; the row is found by
		/// `id`.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_LimitedMission(){//1
			if(_selectQuery_masterLimitedMission == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				// SQLite Prepared Statement
				_selectQuery_masterLimitedMission = _dbProxy.PreparedQuery("SELECT `limited_mission_id`,`discription`,`discription_detail`,`disp_order`,`step_group_id`,`step_order`,`condition_type`,`condition_value_1`,`condition_value_2`,`reward_type`,`reward_id`,`reward_num`,`add_value_1`,`add_value_2`,`add_value_3`,`message_id`,`event_id`,`start_date`,`end_date` FROM `limited_mission` WHERE `id`=?;");
			}
			return _selectQuery_masterLimitedMission;
		}
		/// <summary>
		/// Keyed on limited_mission_id, returning `id` and every other column except that key.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_LimitedMission_LimitedMissionId(){//1
			if(_indexedSelectQuery_limitedMission_limitedMissionId == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_limitedMission_limitedMissionId = _dbProxy.PreparedQuery("SELECT `id`,`discription`,`discription_detail`,`disp_order`,`step_group_id`,`step_order`,`condition_type`,`condition_value_1`,`condition_value_2`,`reward_type`,`reward_id`,`reward_num`,`add_value_1`,`add_value_2`,`add_value_3`,`message_id`,`event_id`,`start_date`,`end_date` FROM `limited_mission` WHERE `limited_mission_id`=?;");
			}
			return _indexedSelectQuery_limitedMission_limitedMissionId;
		}
		/// <summary>
		/// Uncached: each call creates a new Query that this class does not keep.
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_LimitedMission(){//1
			var _dbProxy = _GetOpenedDBProxy();
			return _dbProxy.Query ("SELECT `id`,`limited_mission_id`,`discription`,`discription_detail`,`disp_order`,`step_group_id`,`step_order`,`condition_type`,`condition_value_1`,`condition_value_2`,`reward_type`,`reward_id`,`reward_num`,`add_value_1`,`add_value_2`,`add_value_3`,`message_id`,`event_id`,`start_date`,`end_date` FROM `limited_mission`;");
		}

	}

}//1
