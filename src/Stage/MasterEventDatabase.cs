/*
 * Serves seven event-related master tables from one SQLite proxy. The constructor creates one
 * table object per table and passes itself to each. Lookups by a key use prepared statements that
 * are built on first request, cached in a field and reused. Full-table reads and raw SQL build a
 * new Query on each call. Unload disposes and clears all ten cached statements, then unloads each
 * table object; a getter called afterwards prepares its statement again.
 */
using UnityEngine;
using Sqlite3Plugin;

namespace Stage
{
	public class MasterEventDatabase : AbstractMasterDatabase
	{
		public MasterEventDatabase(DBProxy dbProxy)
		{
			_dbProxy = dbProxy;
			masterEventAccessReward = new MasterEventAccessReward (this);
			masterEventAvailable = new MasterEventAvailable (this);
			masterEventData = new MasterEventData (this);
			masterEventBetaData = new MasterEventBetaData (this);
			masterEventExchangeData = new MasterEventExchangeData (this);
			masterLeaderBoostRate = new MasterLeaderBoostRate (this);
			masterEventLoginDetail = new MasterEventLoginDetail (this);
		}
		public MasterEventAccessReward masterEventAccessReward { get; private set; }
		public MasterEventAvailable masterEventAvailable { get; private set; }
		public MasterEventData masterEventData { get; private set; }
		public MasterEventBetaData masterEventBetaData { get; private set; }
		public MasterEventExchangeData masterEventExchangeData { get; private set; }
		public MasterLeaderBoostRate masterLeaderBoostRate { get; private set; }
		public MasterEventLoginDetail masterEventLoginDetail { get; private set; }
		private PreparedQuery _selectQuery_masterEventAccessReward;
		private PreparedQuery _selectQuery_masterEventData;
		private PreparedQuery _selectQuery_masterEventBetaData;
		private PreparedQuery _selectQuery_masterEventExchangeData;
		private PreparedQuery _selectQuery_masterLeaderBoostRate;
		private PreparedQuery _selectQuery_masterEventLoginDetail;
		private PreparedQuery _indexedSelectQuery_eventAvailable_eventId;
		private PreparedQuery _indexedSelectQuery_eventData_type;
		private PreparedQuery _indexedSelectQuery_eventBetaData_type;
		private PreparedQuery _indexedSelectQuery_leaderBoostRate_eventId;

		private DBProxy _dbProxy;

		/// <summary>
		/// If the connection has been closed, the next query reopens it from the same dbPath, so
		/// callers need no separate open step.
		/// </summary>
		private DBProxy _GetOpenedDBProxy()
		{
			if (!_dbProxy.IsOpened ()) {
				_dbProxy.Open (_dbProxy.dbPath);
			}
			return _dbProxy;
		}

		/// <summary>
		/// Setting each field to null after Dispose is what makes the lazy getters prepare a new
		/// statement rather than hand back a disposed one. Queries from the GetSelectAll methods
		/// and from Query are not cached, so they are not disposed here.
		/// </summary>
		public override void Unload()
		{
			if (_selectQuery_masterEventAccessReward != null) {
				_selectQuery_masterEventAccessReward.Dispose ();
				_selectQuery_masterEventAccessReward = null;
			}
			if (_indexedSelectQuery_eventAvailable_eventId != null) {
				_indexedSelectQuery_eventAvailable_eventId.Dispose ();
				_indexedSelectQuery_eventAvailable_eventId = null;
			}
			if (_selectQuery_masterEventData != null) {
				_selectQuery_masterEventData.Dispose ();
				_selectQuery_masterEventData = null;
			}
			if (_indexedSelectQuery_eventData_type != null) {
				_indexedSelectQuery_eventData_type.Dispose ();
				_indexedSelectQuery_eventData_type = null;
			}
			if (_selectQuery_masterEventBetaData != null) {
				_selectQuery_masterEventBetaData.Dispose ();
				_selectQuery_masterEventBetaData = null;
			}
			if (_indexedSelectQuery_eventBetaData_type != null) {
				_indexedSelectQuery_eventBetaData_type.Dispose ();
				_indexedSelectQuery_eventBetaData_type = null;
			}
			if (_selectQuery_masterEventExchangeData != null) {
				_selectQuery_masterEventExchangeData.Dispose ();
				_selectQuery_masterEventExchangeData = null;
			}
			if (_selectQuery_masterLeaderBoostRate != null) {
				_selectQuery_masterLeaderBoostRate.Dispose ();
				_selectQuery_masterLeaderBoostRate = null;
			}
			if (_indexedSelectQuery_leaderBoostRate_eventId != null) {
				_indexedSelectQuery_leaderBoostRate_eventId.Dispose ();
				_indexedSelectQuery_leaderBoostRate_eventId = null;
			}
			if (_selectQuery_masterEventLoginDetail != null) {
				_selectQuery_masterEventLoginDetail.Dispose ();
				_selectQuery_masterEventLoginDetail = null;
			}

			if (masterEventAccessReward != null) {
				masterEventAccessReward.Unload ();
			}
			if (masterEventAvailable != null) {
				masterEventAvailable.Unload ();
			}
			if (masterEventData != null) {
				masterEventData.Unload ();
			}
			if (masterEventBetaData != null) {
				masterEventBetaData.Unload ();
			}
			if (masterEventExchangeData != null) {
				masterEventExchangeData.Unload ();
			}
			if (masterLeaderBoostRate != null) {
				masterLeaderBoostRate.Unload ();
			}
			if (masterEventLoginDetail != null) {
				masterEventLoginDetail.Unload ();
			}
		}

		/// <summary>
		/// Runs arbitrary SQL on the opened proxy; the result is built fresh on each call and is
		/// not tracked by Unload.
		/// </summary>
		public override Query Query(string sql)
		{
			var db = _GetOpenedDBProxy ();
			return db.Query (sql);
		}


		
		/// <summary>
		/// Keyed by `event_id` rather than by the table's own id; five reward columns come back per
		/// row.
		/// </summary>
		public PreparedQuery GetSelectQuery_EventAccessReward()
		{
			if (_selectQuery_masterEventAccessReward == null) {
				var db = _GetOpenedDBProxy ();
				_selectQuery_masterEventAccessReward = db.PreparedQuery (
					"SELECT `reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2` FROM `event_access_reward` WHERE `event_id`=?;");
			}
			return _selectQuery_masterEventAccessReward;
		}
		
		
		/// <summary>
		/// Adds `event_id` as column 0, which shifts `reward_type` from index 0 in the prepared
		/// lookup to index 1 here.
		/// </summary>
		public Query GetSelectAllQuery_EventAccessReward()
		{
			var db = _GetOpenedDBProxy ();
            return db.Query(
				"SELECT `event_id`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2` FROM `event_access_reward`;");
		}
		
	
		
		
		/// <summary>
		/// Returns only `reward_id` for a given `event_id`; with no ORDER BY, SQLite gives no
		/// guaranteed row order.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_EventAvailable_EventId()
		{
			if (_indexedSelectQuery_eventAvailable_eventId == null) {
				var db = _GetOpenedDBProxy ();
				_indexedSelectQuery_eventAvailable_eventId = db.PreparedQuery (
					"SELECT `reward_id` FROM `event_available` WHERE `event_id`=?;");
			}
			return _indexedSelectQuery_eventAvailable_eventId;
		}
		
		/// <summary>
		/// Two columns per row: `event_id` at 0 and `reward_id` at 1.
		/// </summary>
		public Query GetSelectAllQuery_EventAvailable()
		{
			var db = _GetOpenedDBProxy ();
            return db.Query(
				"SELECT `event_id`,`reward_id` FROM `event_available`;");
		}
		
	
		
		
		/// <summary>
		/// Looks up one row by `id` and returns thirteen columns, starting with `type`. The
		/// indexed-by-type variant below puts `id` where `type` is, so both forms read the other
		/// twelve columns at the same positions, 1 to 12.
		/// </summary>
		public PreparedQuery GetSelectQuery_EventData()
		{
			if (_selectQuery_masterEventData == null) {
				var db = _GetOpenedDBProxy ();
				_selectQuery_masterEventData = db.PreparedQuery (
					"SELECT `type`,`name`,`notice_start`,`event_start`,`second_half_start`,`event_end`,`calc_start`,`result_start`,`result_end`,`limit_flag`,`bg_type`,`bg_id`,`master_plus_support` FROM `event_data` WHERE `id`=?;");
			}
			return _selectQuery_masterEventData;
		}
		
		public PreparedQuery GetSelectQueryWithIndex_EventData_Type()
		{
			if (_indexedSelectQuery_eventData_type == null) {
				var db = _GetOpenedDBProxy ();
				_indexedSelectQuery_eventData_type = db.PreparedQuery (
					"SELECT `id`,`name`,`notice_start`,`event_start`,`second_half_start`,`event_end`,`calc_start`,`result_start`,`result_end`,`limit_flag`,`bg_type`,`bg_id`,`master_plus_support` FROM `event_data` WHERE `type`=?;");
			}
			return _indexedSelectQuery_eventData_type;
		}
		
		/// <summary>
		/// Full table with `id` at 0 and `type` at 1, so `name` moves to index 2, compared with
		/// index 1 in the two prepared forms.
		/// </summary>
		public Query GetSelectAllQuery_EventData()
		{
			var db = _GetOpenedDBProxy ();
            return db.Query(
				"SELECT `id`,`type`,`name`,`notice_start`,`event_start`,`second_half_start`,`event_end`,`calc_start`,`result_start`,`result_end`,`limit_flag`,`bg_type`,`bg_id`,`master_plus_support` FROM `event_data`;");
		}
		
	
		
		
		/// <summary>
		/// Same shape as the event-data lookup, but without `calc_start`, `limit_flag` or
		/// `master_plus_support`, and with `play_level_min` and `play_level_max` at the end: twelve
		/// columns, beginning with `type`.
		/// </summary>
		public PreparedQuery GetSelectQuery_EventBetaData()
		{
			if (_selectQuery_masterEventBetaData == null) {
				var db = _GetOpenedDBProxy ();
				_selectQuery_masterEventBetaData = db.PreparedQuery (
					"SELECT `type`,`name`,`notice_start`,`event_start`,`second_half_start`,`event_end`,`result_start`,`result_end`,`bg_type`,`bg_id`,`play_level_min`,`play_level_max` FROM `event_beta_data` WHERE `id`=?;");
			}
			return _selectQuery_masterEventBetaData;
		}
		
		/// <summary>
		/// Filtering by `type`, this returns `id` in column 0 in place of `type`; rows come back in
		/// no set order because there is no ORDER BY.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_EventBetaData_Type()
		{
			if (_indexedSelectQuery_eventBetaData_type == null) {
				var db = _GetOpenedDBProxy ();
				_indexedSelectQuery_eventBetaData_type = db.PreparedQuery (
					"SELECT `id`,`name`,`notice_start`,`event_start`,`second_half_start`,`event_end`,`result_start`,`result_end`,`bg_type`,`bg_id`,`play_level_min`,`play_level_max` FROM `event_beta_data` WHERE `type`=?;");
			}
			return _indexedSelectQuery_eventBetaData_type;
		}
		
		public Query GetSelectAllQuery_EventBetaData()
		{
			var db = _GetOpenedDBProxy ();
            return db.Query(
				"SELECT `id`,`type`,`name`,`notice_start`,`event_start`,`second_half_start`,`event_end`,`result_start`,`result_end`,`bg_type`,`bg_id`,`play_level_min`,`play_level_max` FROM `event_beta_data`;");
		}
		
	
		
		
		/// <summary>
		/// Reads `exchange_data` keyed by `id`; here `event_id` is a returned column, not the
		/// filter.
		/// </summary>
		public PreparedQuery GetSelectQuery_EventExchangeData()
		{
			if (_selectQuery_masterEventExchangeData == null) {
				var db = _GetOpenedDBProxy ();
				_selectQuery_masterEventExchangeData = db.PreparedQuery (
					"SELECT `type`,`event_id`,`group_id`,`limit_num`,`cost_type`,`cost_id`,`cost_value`,`discount_count`,`discount_cost_value`,`get_type`,`get_id`,`get_value` FROM `exchange_data` WHERE `id`=?;");
			}
			return _selectQuery_masterEventExchangeData;
		}
		
		
		/// <summary>
		/// Thirteen columns with `id` first, so `type` sits at index 1 rather than 0.
		/// </summary>
		public Query GetSelectAllQuery_EventExchangeData()
		{
			var db = _GetOpenedDBProxy ();
            return db.Query(
				"SELECT `id`,`type`,`event_id`,`group_id`,`limit_num`,`cost_type`,`cost_id`,`cost_value`,`discount_count`,`discount_cost_value`,`get_type`,`get_id`,`get_value` FROM `exchange_data`;");
		}
		
	
		
		
		/// <summary>
		/// Looks up by `id`, returning `event_id`, `life_max`, `life_min` and `boost_rate` in that
		/// order.
		/// </summary>
		public PreparedQuery GetSelectQuery_LeaderBoostRate()
		{
			if (_selectQuery_masterLeaderBoostRate == null) {
				var db = _GetOpenedDBProxy ();
				_selectQuery_masterLeaderBoostRate = db.PreparedQuery (
					"SELECT `event_id`,`life_max`,`life_min`,`boost_rate` FROM `leader_boost_rate` WHERE `id`=?;");
			}
			return _selectQuery_masterLeaderBoostRate;
		}
		
		/// <summary>
		/// Unlike the other indexed queries, this one sorts by `id` ascending. Rows for one
		/// `event_id` therefore arrive in a stable order, for example ids 3, 7, 12, whatever their
		/// storage order.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_LeaderBoostRate_EventId()
		{
			if (_indexedSelectQuery_leaderBoostRate_eventId == null) {
				var db = _GetOpenedDBProxy ();
				_indexedSelectQuery_leaderBoostRate_eventId = db.PreparedQuery (
					"SELECT `id`,`life_max`,`life_min`,`boost_rate` FROM `leader_boost_rate` WHERE `event_id`=? ORDER BY `id` ASC;");
			}
			return _indexedSelectQuery_leaderBoostRate_eventId;
		}
		
		/// <summary>
		/// Not sorted. Here `event_id` is column 1, while the indexed form leaves it out because it
		/// is the bound value.
		/// </summary>
		public Query GetSelectAllQuery_LeaderBoostRate()
		{
			var db = _GetOpenedDBProxy ();
            return db.Query(
				"SELECT `id`,`event_id`,`life_max`,`life_min`,`boost_rate` FROM `leader_boost_rate`;");
		}
		
	
		
		
		/// <summary>
		/// Two columns per id: `reward_type` at 0 and `reward_id` at 1. The select-all form below
		/// shifts them to 1 and 2.
		/// </summary>
		public PreparedQuery GetSelectQuery_EventLoginDetail()
		{
			if (_selectQuery_masterEventLoginDetail == null) {
				var db = _GetOpenedDBProxy ();
				_selectQuery_masterEventLoginDetail = db.PreparedQuery (
					"SELECT `reward_type`,`reward_id` FROM `event_login_detail` WHERE `id`=?;");
			}
			return _selectQuery_masterEventLoginDetail;
		}
		
		
		public Query GetSelectAllQuery_EventLoginDetail()
		{
			var db = _GetOpenedDBProxy ();
            return db.Query(
				"SELECT `id`,`reward_type`,`reward_id` FROM `event_login_detail`;");
		}
		
	
	}
}
