/*
 * Provides three master-data database classes over a Sqlite3Plugin.DBProxy, each handing out SQL
 * queries for its own tables. Every query path goes through a private helper that opens the proxy
 * on first use, using the path the proxy already holds. Single-key and per-group lookups are
 * PreparedQuery objects with a ? placeholder; each is built once per instance and kept in a field.
 * Whole-table reads are new Query objects on every call. Unload disposes the stored prepared
 * statements and nulls their fields, so the next getter call prepares them again; it then unloads
 * each table object.
 */
#pragma warning disable 168, 219

namespace Stage
{
	/// <summary>
	/// Holds one stored prepared statement per lookup across four tables, plus the proxy they are
	/// all prepared on.
	/// </summary>
	public class MasterPartyDatabase : AbstractMasterDatabase
	{
		/// <summary>
		/// Every query field starts null and is filled by its getter on first call; a non-null
		/// value means a live statement that Unload must dispose.
		/// </summary>
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterPartyData = null;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterPartyDetail = null;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterPartyPointReward = null;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterLeaderSkillBoostRate = null;
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_partyDetail_eventId = null;
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_partyMainIdol_mainIdol = null;
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_partyPointReward_eventId = null;
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_leaderSkillBoostRate_position = null;
		private Sqlite3Plugin.DBProxy _dbProxy = null;

		/// <summary>
		/// The proxy field is assigned before the table objects are built, because each one
		/// receives this database and may route queries through it.
		/// </summary>
		public MasterPartyDatabase (Sqlite3Plugin.DBProxy dbProxy)
		{
			_dbProxy = dbProxy;
			this.masterPartyData = new MasterPartyData(this);
			this.masterPartyDetail = new MasterPartyDetail(this);
			this.masterPartyMainIdol = new MasterPartyMainIdol(this);
			this.masterPartyPointReward = new MasterPartyPointReward(this);
			this.masterLeaderSkillBoostRate = new MasterLeaderSkillBoostRate(this);
		}

		public MasterPartyData masterPartyData { get; private set; }

		public MasterPartyDetail masterPartyDetail { get; private set; }

		public MasterPartyMainIdol masterPartyMainIdol { get; private set; }

		public MasterPartyPointReward masterPartyPointReward { get; private set; }

		public MasterLeaderSkillBoostRate masterLeaderSkillBoostRate { get; private set; }

		/// <summary>
		/// Opens the connection only when it is not already open, using the proxy's own dbPath. The
		/// same proxy is returned whatever Open reports, and the if block has no body.
		/// </summary>
		private Sqlite3Plugin.DBProxy _GetOpenedDBProxy()
		{
			if( (false == _dbProxy.IsOpened())
			&& (_dbProxy.Open(_dbProxy.dbPath)) )
			{
			}
			return _dbProxy;
		}

		/// <summary>
		/// Statements are disposed and their fields set to null first, so a later getter call
		/// builds a fresh statement instead of returning a disposed one. The table objects are
		/// unloaded after that, and the database object can still be used afterwards.
		/// </summary>
		public override void Unload()
		{
			if(null != _selectQuery_masterPartyData)
			{
				_selectQuery_masterPartyData.Dispose ();
				_selectQuery_masterPartyData = null;
			}

			if(null != _selectQuery_masterPartyDetail)
			{
				_selectQuery_masterPartyDetail.Dispose ();
				_selectQuery_masterPartyDetail = null;
			}

			if(null != _indexedSelectQuery_partyDetail_eventId)
			{
				_indexedSelectQuery_partyDetail_eventId.Dispose ();
				_indexedSelectQuery_partyDetail_eventId = null;
			}

			if(null != _indexedSelectQuery_partyMainIdol_mainIdol)
			{
				_indexedSelectQuery_partyMainIdol_mainIdol.Dispose ();
				_indexedSelectQuery_partyMainIdol_mainIdol = null;
			}

			if(null != _selectQuery_masterPartyPointReward)
			{
				_selectQuery_masterPartyPointReward.Dispose ();
				_selectQuery_masterPartyPointReward = null;
			}

			if(null != _indexedSelectQuery_partyPointReward_eventId)
			{
				_indexedSelectQuery_partyPointReward_eventId.Dispose ();
				_indexedSelectQuery_partyPointReward_eventId = null;
			}

			if(null != _selectQuery_masterLeaderSkillBoostRate)
			{
				_selectQuery_masterLeaderSkillBoostRate.Dispose ();
				_selectQuery_masterLeaderSkillBoostRate = null;
			}

			if(null != _indexedSelectQuery_leaderSkillBoostRate_position)
			{
				_indexedSelectQuery_leaderSkillBoostRate_position.Dispose ();
				_indexedSelectQuery_leaderSkillBoostRate_position = null;
			}

			// The table objects are set in the constructor and have private setters, so these null
			// checks only matter if a constructor call threw partway.
			if(null != masterPartyData){ masterPartyData.Unload(); }

			if(null != masterPartyDetail){ masterPartyDetail.Unload(); }

			if(null != masterPartyMainIdol){ masterPartyMainIdol.Unload(); }

			if(null != masterPartyPointReward){ masterPartyPointReward.Unload(); }

			if(null != masterLeaderSkillBoostRate){ masterLeaderSkillBoostRate.Unload(); }
		}

		/// <summary>
		/// Runs arbitrary SQL on the opened proxy. The Query it returns is not stored here, so
		/// Unload does not release it.
		/// </summary>
		public override Sqlite3Plugin.Query Query(string sql)
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query (sql);
		}

		/// <summary>
		/// The caller binds event_id to the single ?. The key column is left out of the result
		/// because the caller already has it: 12 columns come back, against 13 from the select-all
		/// form.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_PartyData()
		{
			if(null == _selectQuery_masterPartyData)
			{
				var dbProxy = _GetOpenedDBProxy();
				// The column order sets the position of each value in a result row. Inserting a
				// column here shifts every later index, such as center_boost_rate moving from
				// position 8.
				_selectQuery_masterPartyData = dbProxy.PreparedQuery ("SELECT `cute_probability`,`cool_probability`,`passion_probability`,`all_probability`,`stamina_debut`,`stamina_regular`,`stamina_pro`,`stamina_master`,`center_boost_rate`,`singer_boost_rate`,`dancer_boost_rate`,`actor_boost_rate` FROM `party_data` WHERE `event_id`=?;");
			}
			return _selectQuery_masterPartyData;
		}

		/// <summary>
		/// Builds a new Query on every call and never caches it. event_id comes first, so each
		/// later column sits one index higher than in the prepared form.
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_PartyData()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query ("SELECT `event_id`,`cute_probability`,`cool_probability`,`passion_probability`,`all_probability`,`stamina_debut`,`stamina_regular`,`stamina_pro`,`stamina_master`,`center_boost_rate`,`singer_boost_rate`,`dancer_boost_rate`,`actor_boost_rate` FROM `party_data`;");
		}

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_PartyDetail()
		{
			if(null == _selectQuery_masterPartyDetail)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterPartyDetail = dbProxy.PreparedQuery ("SELECT `event_id`,`type`,`difficulty_type`,`score_rate` FROM `party_detail` WHERE `id`=?;");
			}
			return _selectQuery_masterPartyDetail;
		}

		/// <summary>
		/// Returns every detail row for one event_id. ORDER BY id ASC gives a stable order: ids 7,
		/// 3 and 5 come back as 3, 5, 7.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_PartyDetail_EventId()
		{
			if(null == _indexedSelectQuery_partyDetail_eventId)
			{
				var dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_partyDetail_eventId = dbProxy.PreparedQuery ("SELECT `id`,`type`,`difficulty_type`,`score_rate` FROM `party_detail` WHERE `event_id`=? ORDER BY `id` ASC;");
			}
			return _indexedSelectQuery_partyDetail_eventId;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_PartyDetail()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query ("SELECT `id`,`event_id`,`type`,`difficulty_type`,`score_rate` FROM `party_detail`;");
		}

		/// <summary>
		/// party_main_idol has only this lookup, from main_idol to event_id, and no by-id
		/// statement. A single main_idol may match zero, one or several event rows.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_PartyMainIdol_MainIdol()
		{
			if(null == _indexedSelectQuery_partyMainIdol_mainIdol)
			{
				var dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_partyMainIdol_mainIdol = dbProxy.PreparedQuery ("SELECT `event_id` FROM `party_main_idol` WHERE `main_idol`=?;");
			}
			return _indexedSelectQuery_partyMainIdol_mainIdol;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_PartyMainIdol()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query ("SELECT `event_id`,`main_idol` FROM `party_main_idol`;");
		}

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_PartyPointReward()
		{
			if(null == _selectQuery_masterPartyPointReward)
			{
				var dbProxy = _GetOpenedDBProxy();
				// Keyed by the row id. event_id is returned as a column, so one call yields the
				// nine reward fields for exactly one id.
				_selectQuery_masterPartyPointReward = dbProxy.PreparedQuery ("SELECT `event_id`,`need_point`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3`,`loop_value` FROM `party_point_reward` WHERE `id`=?;");
			}
			return _selectQuery_masterPartyPointReward;
		}

		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_PartyPointReward_EventId()
		{
			if(null == _indexedSelectQuery_partyPointReward_eventId)
			{
				var dbProxy = _GetOpenedDBProxy();
				// Lists all reward rows of one event in ascending id order. The id column replaces
				// event_id in the first position because event_id is the bound key.
				_indexedSelectQuery_partyPointReward_eventId = dbProxy.PreparedQuery ("SELECT `id`,`need_point`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3`,`loop_value` FROM `party_point_reward` WHERE `event_id`=? ORDER BY `id` ASC;");
			}
			return _indexedSelectQuery_partyPointReward_eventId;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_PartyPointReward()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query ("SELECT `id`,`event_id`,`need_point`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3`,`loop_value` FROM `party_point_reward`;");
		}

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_LeaderSkillBoostRate()
		{
			if(null == _selectQuery_masterLeaderSkillBoostRate)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterLeaderSkillBoostRate = dbProxy.PreparedQuery ("SELECT `position`,`leader_skill_id`,`rarity`,`boost_rate` FROM `leader_skill_boost_rate` WHERE `id`=?;");
			}
			return _selectQuery_masterLeaderSkillBoostRate;
		}

		/// <summary>
		/// The caller binds the position value to the ?. Every row returned has that position, and
		/// each row carries its id for telling the rows apart.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_LeaderSkillBoostRate_Position()
		{
			if(null == _indexedSelectQuery_leaderSkillBoostRate_position)
			{
				var dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_leaderSkillBoostRate_position = dbProxy.PreparedQuery ("SELECT `id`,`leader_skill_id`,`rarity`,`boost_rate` FROM `leader_skill_boost_rate` WHERE `position`=? ORDER BY `position` ASC;");
			}
			return _indexedSelectQuery_leaderSkillBoostRate_position;
		}

		public Sqlite3Plugin.Query GetSelectAllQuery_LeaderSkillBoostRate()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query ("SELECT `id`,`position`,`leader_skill_id`,`rarity`,`boost_rate` FROM `leader_skill_boost_rate`;");
		}
	}

	/// <summary>
	/// A smaller form of the same pattern: one table, one stored by-id statement and a whole-table
	/// query.
	/// </summary>
	public class MasterPrpDatabase : AbstractMasterDatabase
	{
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterPrpReward = null;
		private Sqlite3Plugin.DBProxy _dbProxy = null;

		public MasterPrpDatabase (Sqlite3Plugin.DBProxy dbProxy)
		{
			_dbProxy = dbProxy;
			this.masterPrpReward = new MasterPrpReward(this);
		}

		public MasterPrpReward masterPrpReward { get; private set; }

		/// <summary>
		/// This has the same lazy-open behaviour as the party database's helper, but it works on
		/// this instance's own proxy.
		/// </summary>
		private Sqlite3Plugin.DBProxy _GetOpenedDBProxy()
		{
			if( (false == _dbProxy.IsOpened())
			&& (_dbProxy.Open(_dbProxy.dbPath)) )
			{
			}
			return _dbProxy;
		}

		public override void Unload()
		{
			// After this call, the next GetSelectQuery_PrpReward call prepares a new statement.
			if(null != _selectQuery_masterPrpReward)
			{
				_selectQuery_masterPrpReward.Dispose ();
				_selectQuery_masterPrpReward = null;
			}

			if(null != masterPrpReward){ masterPrpReward.Unload(); }
		}

		public override Sqlite3Plugin.Query Query(string sql)
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query (sql);
		}

		public Sqlite3Plugin.PreparedQuery GetSelectQuery_PrpReward()
		{
			if(null == _selectQuery_masterPrpReward)
			{
				var dbProxy = _GetOpenedDBProxy();
				// Returns seven columns for one id. It gives two reward groups of type, value and
				// count, after condition.
				_selectQuery_masterPrpReward = dbProxy.PreparedQuery ("SELECT `condition`,`reward_type_1`,`reward_1`,`reward_num_1`,`reward_type_2`,`reward_2`,`reward_num_2` FROM `prp_reward` WHERE `id`=?;");
			}
			return _selectQuery_masterPrpReward;
		}

		/// <summary>
		/// This is a new Query per call, with id added as the first column.
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_PrpReward()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query ("SELECT `id`,`condition`,`reward_type_1`,`reward_1`,`reward_num_1`,`reward_type_2`,`reward_2`,`reward_num_2` FROM `prp_reward`;");
		}
	}

	/// <summary>
	/// Holds no prepared statements. Its single table object is built by a factory instead of a
	/// constructor.
	/// </summary>
	public class MasterQualityDatabase : AbstractMasterDatabase
	{
		private Sqlite3Plugin.DBProxy _dbProxy = null;

		public MasterQualityDatabase (Sqlite3Plugin.DBProxy dbProxy)
		{
			_dbProxy = dbProxy;
			// Because the factory receives this database, any query it makes goes through Query
			// and _GetOpenedDBProxy. That is why _dbProxy is assigned on the line before.
			this.masterQualityAndroid = MasterQualityAndroid.CreateFromSchemalessTable(this);
		}

		public MasterQualityAndroid masterQualityAndroid { get; private set; }

		private Sqlite3Plugin.DBProxy _GetOpenedDBProxy()
		{
			if( (false == _dbProxy.IsOpened())
			&& (_dbProxy.Open(_dbProxy.dbPath)) )
			{
			}
			return _dbProxy;
		}

		/// <summary>
		/// The body is empty because this class stores no statements, and masterQualityAndroid is
		/// not unloaded here.
		/// </summary>
		public override void Unload()
		{
		}

		public override Sqlite3Plugin.Query Query(string sql)
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query (sql);
		}
	}
}
