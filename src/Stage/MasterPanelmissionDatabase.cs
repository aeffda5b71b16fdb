/*
 * Gives the panel mission reward and detail tables SQL access over one shared SQLite proxy that is
 * opened on demand. Each table has a by-id prepared statement, one keyed on campaign_id, and one
 * keyed on campaign_id with rap. All six are prepared on first request and cached in fields.
 * Unload disposes and nulls them, then unloads the two table objects built in the constructor.
 * Select-all queries are built fresh on each call and not tracked.
 */
using UnityEngine;
using Sqlite3Plugin;//1

namespace Stage{//1

	// Panelmission
	public class MasterPanelmissionDatabase : AbstractMasterDatabase{

		public MasterPanelMissionCompReward masterPanelMissionCompReward{ get; private set; }
		public MasterPanelMissionDetail masterPanelMissionDetail{ get; private set; }

		private Sqlite3Plugin.PreparedQuery _selectQuery_masterPanelMissionCompReward;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterPanelMissionDetail;
		/// <summary>
		/// The campaignId statements take one placeholder; the campaignId_rap ones take campaign_id
		/// and then rap.
		/// </summary>
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_panelMissionCompReward_campaignId;
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_panelMissionCompReward_campaignId_rap;
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_panelMissionDetail_campaignId;
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_panelMissionDetail_campaignId_rap;
		private Sqlite3Plugin.DBProxy _dbProxy = null;
		public MasterPanelmissionDatabase(Sqlite3Plugin.DBProxy dbProxy){//3
			_dbProxy = dbProxy;
			masterPanelMissionCompReward = new MasterPanelMissionCompReward(this);
			masterPanelMissionDetail = new MasterPanelMissionDetail(this);
		}
		private Sqlite3Plugin.DBProxy _GetOpenedDBProxy(){
			if(!_dbProxy.IsOpened()){
				_dbProxy.Open(_dbProxy.dbPath);
			}
			return _dbProxy;
		}
		/// <summary>
		/// Statements are disposed and nulled before the table objects are unloaded, and null
		/// fields are skipped, so a repeated Unload only reaches the table objects again.
		/// </summary>
		public override void Unload(){//5
			if(_selectQuery_masterPanelMissionCompReward != null){
				_selectQuery_masterPanelMissionCompReward.Dispose();
				_selectQuery_masterPanelMissionCompReward = null;
			}
			if(_indexedSelectQuery_panelMissionCompReward_campaignId != null){
				_indexedSelectQuery_panelMissionCompReward_campaignId.Dispose();
				_indexedSelectQuery_panelMissionCompReward_campaignId = null;
			}
			if(_indexedSelectQuery_panelMissionCompReward_campaignId_rap != null){
				_indexedSelectQuery_panelMissionCompReward_campaignId_rap.Dispose();
				_indexedSelectQuery_panelMissionCompReward_campaignId_rap = null;
			}
			if(_selectQuery_masterPanelMissionDetail != null){
				_selectQuery_masterPanelMissionDetail.Dispose();
				_selectQuery_masterPanelMissionDetail = null;
			}
			if(_indexedSelectQuery_panelMissionDetail_campaignId != null){
				_indexedSelectQuery_panelMissionDetail_campaignId.Dispose();
				_indexedSelectQuery_panelMissionDetail_campaignId = null;
			}
			if(_indexedSelectQuery_panelMissionDetail_campaignId_rap != null){
				_indexedSelectQuery_panelMissionDetail_campaignId_rap.Dispose();
				_indexedSelectQuery_panelMissionDetail_campaignId_rap = null;
			}
			if(masterPanelMissionCompReward != null){
				masterPanelMissionCompReward.Unload();//Should not return value.
			}
			if(masterPanelMissionDetail != null){
				masterPanelMissionDetail.Unload();//Should not return value.
			}
		}
		/// <summary>
		/// Runs caller-supplied SQL after making sure the proxy is open; nothing is cached.
		/// </summary>
		public override Sqlite3Plugin.Query Query(string sql){
			var _dbProxy = _GetOpenedDBProxy();
			return _dbProxy.Query(sql);
		}
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_PanelMissionCompReward(){//1
			// By-id lookup returning campaign_id, rap and the single reward triple reward_type_1,
			// reward_1 and reward_num_1.
			if(_selectQuery_masterPanelMissionCompReward == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				// SQLite Prepared Statement
				_selectQuery_masterPanelMissionCompReward = _dbProxy.PreparedQuery("SELECT `campaign_id`,`rap`,`reward_type_1`,`reward_1`,`reward_num_1` FROM `panel_mission_comp_reward` WHERE `id`=?;");
			}
			return _selectQuery_masterPanelMissionCompReward;
		}
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_PanelMissionCompReward_CampaignId(){//1
			// Returns every reward row of one campaign sorted by rap ascending; for example, rap
			// values 3, 1, 2 come back as 1, 2, 3. campaign_id is left out of the columns because
			// the caller supplies it.
			if(_indexedSelectQuery_panelMissionCompReward_campaignId == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_panelMissionCompReward_campaignId = _dbProxy.PreparedQuery("SELECT `id`,`rap`,`reward_type_1`,`reward_1`,`reward_num_1` FROM `panel_mission_comp_reward` WHERE `campaign_id`=? ORDER BY `rap` ASC;");
			}
			return _indexedSelectQuery_panelMissionCompReward_campaignId;
		}
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_PanelMissionCompReward_CampaignId_Rap(){//1
			// Narrows to one campaign and rap, so both key columns are left out; with no ORDER BY,
			// the order among several matches is not fixed.
			if(_indexedSelectQuery_panelMissionCompReward_campaignId_rap == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_panelMissionCompReward_campaignId_rap = _dbProxy.PreparedQuery("SELECT `id`,`reward_type_1`,`reward_1`,`reward_num_1` FROM `panel_mission_comp_reward` WHERE `campaign_id`=? AND `rap`=?;");
			}
			return _indexedSelectQuery_panelMissionCompReward_campaignId_rap;
		}
		/// <summary>
		/// Fresh Query on each call over every reward row, unordered and not tracked by Unload.
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_PanelMissionCompReward(){//1
			var _dbProxy = _GetOpenedDBProxy();
			return _dbProxy.Query ("SELECT `id`,`campaign_id`,`rap`,`reward_type_1`,`reward_1`,`reward_num_1` FROM `panel_mission_comp_reward`;");
		}
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_PanelMissionDetail(){//1
			// Detail lookup by id; unlike the reward table, it also returns disp_order and
			// discription.
			if(_selectQuery_masterPanelMissionDetail == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				// SQLite Prepared Statement
				_selectQuery_masterPanelMissionDetail = _dbProxy.PreparedQuery("SELECT `campaign_id`,`disp_order`,`discription`,`rap`,`reward_type_1`,`reward_1`,`reward_num_1` FROM `panel_mission_detail` WHERE `id`=?;");
			}
			return _selectQuery_masterPanelMissionDetail;
		}
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_PanelMissionDetail_CampaignId(){//1
			// All detail rows of one campaign, ordered by rap ascending; disp_order is returned
			// but not used for sorting, so rows with equal rap have no fixed order.
			if(_indexedSelectQuery_panelMissionDetail_campaignId == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_panelMissionDetail_campaignId = _dbProxy.PreparedQuery("SELECT `id`,`disp_order`,`discription`,`rap`,`reward_type_1`,`reward_1`,`reward_num_1` FROM `panel_mission_detail` WHERE `campaign_id`=? ORDER BY `rap` ASC;");
			}
			return _indexedSelectQuery_panelMissionDetail_campaignId;
		}
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_PanelMissionDetail_CampaignId_Rap(){//1
			// For one campaign and rap, rows are ordered by disp_order ascending, and neither key
			// column is returned.
			if(_indexedSelectQuery_panelMissionDetail_campaignId_rap == null){//2
				var _dbProxy = _GetOpenedDBProxy();
				_indexedSelectQuery_panelMissionDetail_campaignId_rap = _dbProxy.PreparedQuery("SELECT `id`,`disp_order`,`discription`,`reward_type_1`,`reward_1`,`reward_num_1` FROM `panel_mission_detail` WHERE `campaign_id`=? AND `rap`=? ORDER BY `disp_order` ASC;");
			}
			return _indexedSelectQuery_panelMissionDetail_campaignId_rap;
		}
		/// <summary>
		/// Uncached full read of panel_mission_detail; this class keeps no reference to the
		/// returned Query.
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_PanelMissionDetail(){//1
			var _dbProxy = _GetOpenedDBProxy();
			return _dbProxy.Query ("SELECT `id`,`campaign_id`,`disp_order`,`discription`,`rap`,`reward_type_1`,`reward_1`,`reward_num_1` FROM `panel_mission_detail`;");
		}

	}

}//1
