/*
 * Builds and caches the SQL queries that read four login bonus tables from one SQLite database
 * reached through a shared DBProxy. The constructor hands this instance to four table objects
 * exposed as properties. Each lookup getter prepares its statement on first use, keeps it in a
 * field and reuses it until Unload disposes it and clears the field. Every query first goes
 * through _GetOpenedDBProxy, so whichever call comes first opens the proxy. Select-all queries are
 * built fresh on each call and are not cached.
 */
using Sqlite3Plugin;

namespace Stage
{
	public class MasterLoginDatabase: AbstractMasterDatabase
	{
		/// <summary>
		/// The proxy is stored before the table objects are built, so anything those constructors
		/// reach through this instance already has a proxy to use.
		/// </summary>
		public MasterLoginDatabase(DBProxy dbProxy)
		{
			_dbProxy = dbProxy;
			masterLoginBonus = new MasterLoginBonus(this);
			masterLoginBonusDetail = new MasterLoginBonusDetail(this);
			masterLoginBonusTotal = new MasterLoginBonusTotal(this);
			masterLoginBonusSpDetail = new MasterLoginBonusSpDetail(this);
		}

		public MasterLoginBonus masterLoginBonus { get; private set; }
		public MasterLoginBonusDetail masterLoginBonusDetail { get; private set; }
		public MasterLoginBonusTotal masterLoginBonusTotal { get; private set; }
		public MasterLoginBonusSpDetail masterLoginBonusSpDetail { get; private set; }

		/// <summary>
		/// Opens the proxy at its own dbPath only when it is not already open. The result of Open
		/// does not change the return value, so the same proxy comes back whether or not opening
		/// succeeded.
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
		/// Each cached statement is disposed and its field set to null, which makes the matching
		/// getter prepare a new one on its next call, so the database stays usable after Unload.
		/// </summary>
		public override void Unload()
		{
			if(_selectQuery_masterLoginBonus != null)			{ _selectQuery_masterLoginBonus.Dispose();			_selectQuery_masterLoginBonus = null;			}
			if(_selectQuery_masterLoginBonusDetail != null)			{ _selectQuery_masterLoginBonusDetail.Dispose();			_selectQuery_masterLoginBonusDetail = null;			}
			if(_indexedSelectQuery_loginBonusDetail_campaignId_rap_count != null)			{ _indexedSelectQuery_loginBonusDetail_campaignId_rap_count.Dispose();			_indexedSelectQuery_loginBonusDetail_campaignId_rap_count = null;			}
			if(_selectQuery_masterLoginBonusTotal != null)			{ _selectQuery_masterLoginBonusTotal.Dispose();			_selectQuery_masterLoginBonusTotal = null;			}
			if(_selectQuery_masterLoginBonusSpDetail != null)			{ _selectQuery_masterLoginBonusSpDetail.Dispose();			_selectQuery_masterLoginBonusSpDetail = null;			}
			if(_indexedSelectQuery_spLoginBonusDetail_type != null)			{ _indexedSelectQuery_spLoginBonusDetail_type.Dispose();			_indexedSelectQuery_spLoginBonusDetail_type = null;			}

			// Table objects are unloaded only after all cached statements are disposed, and the
			// properties keep the same instances afterwards.
			if(masterLoginBonus != null)			{ masterLoginBonus.Unload();			}
			if(masterLoginBonusDetail != null)			{ masterLoginBonusDetail.Unload();			}
			if(masterLoginBonusTotal != null)			{ masterLoginBonusTotal.Unload();			}
			if(masterLoginBonusSpDetail != null)			{ masterLoginBonusSpDetail.Unload();			}
		}

		/// <summary>
		/// Runs caller-supplied SQL on the same proxy, opening it first if needed.
		/// </summary>
		public override Query Query(string sql)
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query(sql);
		}

		PreparedQuery _selectQuery_masterLoginBonus = null;
		/// <summary>
		/// Example: the first call prepares the statement with one id parameter and stores it, and
		/// a second call returns that same instance. After Unload the field is null, so a third
		/// call prepares a new one.
		/// </summary>
		public PreparedQuery GetSelectQuery_LoginBonus()
		{
			if(_selectQuery_masterLoginBonus == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterLoginBonus = dbProxy.PreparedQuery("SELECT `name`,`count_num` FROM `login_bonus_data` WHERE `id`=?;");
			}

			return _selectQuery_masterLoginBonus;
		}

		/// <summary>
		/// A new Query is requested on each call and none is stored in a field, so Unload has
		/// nothing to dispose for it.
		/// </summary>
		public Query GetSelectAllQuery_LoginBonus()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`name`,`count_num` FROM `login_bonus_data`;");
		}

		PreparedQuery _selectQuery_masterLoginBonusDetail = null;
		public PreparedQuery GetSelectQuery_LoginBonusDetail()
		{
			if(_selectQuery_masterLoginBonusDetail == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterLoginBonusDetail = dbProxy.PreparedQuery("SELECT `campaign_id`,`rap`,`count`,`reward_type`,`reward_id`,`reward_value`,`image` FROM `login_bonus_detail` WHERE `id`=?;");
			}

			return _selectQuery_masterLoginBonusDetail;
		}

		PreparedQuery _indexedSelectQuery_loginBonusDetail_campaignId_rap_count = null;
		/// <summary>
		/// Takes three parameters in the order campaign_id, rap, count. The filter columns are left
		/// out of the result because the caller supplies them, and with no ORDER BY the order of
		/// matching rows is left to SQLite.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_LoginBonusDetail_CampaignId_Rap_Count()
		{
			if(_indexedSelectQuery_loginBonusDetail_campaignId_rap_count == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_loginBonusDetail_campaignId_rap_count = dbProxy.PreparedQuery("SELECT `id`,`reward_type`,`reward_id`,`reward_value`,`image` FROM `login_bonus_detail` WHERE `campaign_id`=? AND `rap`=? AND `count`=?;");
			}

			return _indexedSelectQuery_loginBonusDetail_campaignId_rap_count;
		}

		public Query GetSelectAllQuery_LoginBonusDetail()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`campaign_id`,`rap`,`count`,`reward_type`,`reward_id`,`reward_value`,`image` FROM `login_bonus_detail`;");
		}

		PreparedQuery _selectQuery_masterLoginBonusTotal = null;
		public PreparedQuery GetSelectQuery_LoginBonusTotal()
		{
			if(_selectQuery_masterLoginBonusTotal == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterLoginBonusTotal = dbProxy.PreparedQuery("SELECT `reward_value`,`image` FROM `total_login_bonus` WHERE `days`=?;");
			}

			return _selectQuery_masterLoginBonusTotal;
		}

		public Query GetSelectAllQuery_LoginBonusTotal()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `days`,`reward_value`,`image` FROM `total_login_bonus`;");
		}

		PreparedQuery _selectQuery_masterLoginBonusSpDetail = null;
		public PreparedQuery GetSelectQuery_LoginBonusSpDetail()
		{
			if(_selectQuery_masterLoginBonusSpDetail == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterLoginBonusSpDetail = dbProxy.PreparedQuery("SELECT `type`,`count`,`navi_id`,`navi_comment`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3`,`anim_name`,`start_date`,`end_date` FROM `sp_login_bonus_detail` WHERE `id`=?;");
			}

			return _selectQuery_masterLoginBonusSpDetail;
		}

		PreparedQuery _indexedSelectQuery_spLoginBonusDetail_type = null;
		/// <summary>
		/// Filters on type alone, so several rows can match. It returns id instead of type because
		/// the caller binds type.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_SpLoginBonusDetail_Type()
		{
			if(_indexedSelectQuery_spLoginBonusDetail_type == null)
			{
				var dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_spLoginBonusDetail_type = dbProxy.PreparedQuery("SELECT `id`,`count`,`navi_id`,`navi_comment`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3`,`anim_name`,`start_date`,`end_date` FROM `sp_login_bonus_detail` WHERE `type`=?;");
			}

			return _indexedSelectQuery_spLoginBonusDetail_type;
		}

		public Query GetSelectAllQuery_LoginBonusSpDetail()
		{
			var dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`type`,`count`,`navi_id`,`navi_comment`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3`,`anim_name`,`start_date`,`end_date` FROM `sp_login_bonus_detail`;");
		}

		/// <summary>
		/// The one connection every query in this class goes through. Unload disposes the
		/// statements but never closes this connection.
		/// </summary>
		DBProxy _dbProxy;
	}

}
