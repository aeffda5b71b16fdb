using Sqlite3Plugin;

namespace Stage
{
	/// <summary>
	/// Database wrapper.
	/// </summary>
	public class MasterCampaignDatabase : AbstractMasterDatabase
	{
		/// <summary>
		/// Select query (masterCampaign.)
		/// </summary>
		private PreparedQuery _selectQuery_masterCampaign = null;

		/// <summary>
		/// Select query (masterSpCampaign.)
		/// </summary>
		private PreparedQuery _selectQuery_masterSpCampaign = null;

		/// <summary>
		/// Select query (masterSpCampaignReward.)
		/// </summary>
		private PreparedQuery _selectQuery_masterSpCampaignReward = null;

		/// <summary>
		/// Select query with index (spCampaignReward.campaignId.)
		/// </summary>
		private PreparedQuery _indexedSelectQuery_spCampaignReward_campaignId = null;

		/// <summary>
		/// Select query with index (spCampaignReward.campaignId.rank.)
		/// </summary>
		private PreparedQuery _indexedSelectQuery_spCampaignReward_campaignId_rank = null;

		/// <summary>
		/// DB Proxy.
		/// </summary>
		private DBProxy _dbProxy = null;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="dbProxy">DB proxy.</param>
		public MasterCampaignDatabase(DBProxy dbProxy)
		{
			_dbProxy = dbProxy;

			// The table objects receive this wrapper so they can fetch its queries; they are
			// created once here and never replaced, so callers may hold them across Unload.
			this.masterCampaign = new MasterCampaign(this);
			this.masterSpCampaign = new MasterSpCampaign(this);
			this.masterSpCampaignReward = new MasterSpCampaignReward(this);
		}

		/// <summary>
		/// master campaign data,
		/// </summary>
		public MasterCampaign masterCampaign { get; private set; }

		/// <summary>
		/// SP Campaign.
		/// </summary>
		public MasterSpCampaign masterSpCampaign { get; private set; }

		/// <summary>
		/// SP Campaign Reward.
		/// </summary>
		public MasterSpCampaignReward masterSpCampaignReward { get; private set; }

		/// <summary>
		/// Get a DBProxy instance that has been opened.
		/// </summary>
		/// <returns>DB proxy.</returns>
		private DBProxy _GetOpenedDBProxy()
		{
			// Reopens lazily with the stored path, so a proxy closed elsewhere is reopened on the
			// next query instead of failing.
			if (_dbProxy.IsOpened() == false) {
				_dbProxy.Open(_dbProxy.dbPath);
			}
			// Always return DB proxy.
			return _dbProxy;
		}

		/// <summary>
		/// Unload data.
		/// </summary>
		public override void Unload()
		{
			// Each cached statement is disposed and nulled so the matching getter prepares a fresh
			// one after Unload; disposing without nulling would let a getter hand out a freed
			// statement.
			if (_selectQuery_masterCampaign != null) {
				_selectQuery_masterCampaign.Dispose();
				_selectQuery_masterCampaign = null;
			}
			if (_selectQuery_masterSpCampaign != null) {
				_selectQuery_masterSpCampaign.Dispose();
				_selectQuery_masterSpCampaign = null;
			}
			if (_selectQuery_masterSpCampaignReward != null) {
				_selectQuery_masterSpCampaignReward.Dispose();
				_selectQuery_masterSpCampaignReward = null;
			}
			if (_indexedSelectQuery_spCampaignReward_campaignId != null) {
				_indexedSelectQuery_spCampaignReward_campaignId.Dispose();
				_indexedSelectQuery_spCampaignReward_campaignId = null;
			}
			if (_indexedSelectQuery_spCampaignReward_campaignId_rank != null) {
				_indexedSelectQuery_spCampaignReward_campaignId_rank.Dispose();
				_indexedSelectQuery_spCampaignReward_campaignId_rank = null;
			}
			// Statements are freed before the table objects unload, so nothing they keep can still
			// point at a live statement after this returns.
			if (masterCampaign != null) {
				masterCampaign.Unload();
			}
			if (masterSpCampaign != null) {
				masterSpCampaign.Unload();
			}
			if (masterSpCampaignReward != null) {
				masterSpCampaignReward.Unload();
			}
		}

		/// <summary>
		/// Raw SQL query.
		/// </summary>
		/// <param name="sql">SQL.</param>
		/// <returns>Query.</returns>
		public override Query Query(string sql)
		{
			// Raw queries are not cached; the caller owns the returned Query and must dispose it.
			DBProxy proxy = _GetOpenedDBProxy();
			return proxy.Query(sql);
		}

		/// <summary>
		/// SELECT query (masterCampaign.)
		/// </summary>
		/// <returns>Select query.</returns>
		public PreparedQuery GetSelectQuery_Campaign()
		{
			// Prepared once per wrapper and reused; callers share this one statement, so bindings
			// and results from one lookup must be consumed before the next.
			if (_selectQuery_masterCampaign == null) {
				DBProxy proxy = _GetOpenedDBProxy();
				_selectQuery_masterCampaign = proxy.PreparedQuery("SELECT `type`,`value_1`,`icon_img`,`day`,`start_date`,`end_date` FROM `campaign_bonus` WHERE `id`=?;");
			}
			return _selectQuery_masterCampaign;
		}

		/// <summary>
		/// SELECT ALL query (masterCampaign.)
		/// </summary>
		/// <returns>Select query.</returns>
		public Query GetSelectAllQuery_Campaign()
		{
			// Returns a new, uncached Query on each call, unlike the prepared getters.
			DBProxy proxy = _GetOpenedDBProxy();
			return proxy.Query("SELECT `id`,`type`,`value_1`,`icon_img`,`day`,`start_date`,`end_date` FROM `campaign_bonus`;");
		}

		/// <summary>
		/// SELECT query (masterSpCampaign.)
		/// </summary>
		/// <returns>Select query.</returns>
		public PreparedQuery GetSelectQuery_SpCampaign()
		{
			// The column order here fixes the read order for callers, and id is left out because
			// it is the bound key; the select-all form below puts it first.
			if (_selectQuery_masterSpCampaign == null) {
				DBProxy proxy = _GetOpenedDBProxy();
				_selectQuery_masterSpCampaign = proxy.PreparedQuery("SELECT `type`,`notice_start`,`campaign_start`,`second_half_start`,`campaign_end`,`calc_start`,`result_start`,`result_end` FROM `sp_campaign_data` WHERE `id`=?;");
			}
			return _selectQuery_masterSpCampaign;
		}

		/// <summary>
		/// SELECT ALL query (masterSpCampaign.)
		/// </summary>
		/// <returns>Select query.</returns>
		public Query GetSelectAllQuery_SpCampaign()
		{
			DBProxy proxy = _GetOpenedDBProxy();
			return proxy.Query("SELECT `id`,`type`,`notice_start`,`campaign_start`,`second_half_start`,`campaign_end`,`calc_start`,`result_start`,`result_end` FROM `sp_campaign_data`;");
		}

		/// <summary>
		/// SELECT query (masterSpCampaignReward.)
		/// </summary>
		/// <returns>Select query.</returns>
		public PreparedQuery GetSelectQuery_SpCampaignReward()
		{
			if (_selectQuery_masterSpCampaignReward == null) {
				DBProxy proxy = _GetOpenedDBProxy();
				// Keyed on the reward row id, not the campaign; use the indexed getters to fetch a
				// campaign's rewards.
				_selectQuery_masterSpCampaignReward = proxy.PreparedQuery("SELECT `campaign_id`,`rank`,`reward_type`,`reward_id`,`reward_value`,`lot_num` FROM `sp_campaign_reward` WHERE `id`=?;");
			}
			return _selectQuery_masterSpCampaignReward;
		}

		/// <summary>
		/// SELECT query with index (spCampaignReward.campaignId.)
		/// </summary>
		/// <returns>Select query.</returns>
		public PreparedQuery GetSelectQueryWithIndex_SpCampaignReward_CampaignId()
		{
			if (_indexedSelectQuery_spCampaignReward_campaignId == null) {
				DBProxy proxy = _GetOpenedDBProxy();
				// Every row shares the bound campaign_id, so this ORDER BY imposes no order among
				// the returned rewards; the rank column is returned so callers can group or sort.
				_indexedSelectQuery_spCampaignReward_campaignId = proxy.PreparedQuery("SELECT `id`,`rank`,`reward_type`,`reward_id`,`reward_value`,`lot_num` FROM `sp_campaign_reward` WHERE `campaign_id`=? ORDER BY `campaign_id` ASC;");
			}
			return _indexedSelectQuery_spCampaignReward_campaignId;
		}

		/// <summary>
		/// SELECT query with index (spCampaignReward.campaignId.rank.)
		/// </summary>
		/// <returns>Select query.</returns>
		public PreparedQuery GetSelectQueryWithIndex_SpCampaignReward_CampaignId_Rank()
		{
			if (_indexedSelectQuery_spCampaignReward_campaignId_rank == null) {
				DBProxy proxy = _GetOpenedDBProxy();
				// Both parameters bind in order: campaign_id first, then rank. Several rows may
				// match one pair, since rewards are not unique per rank.
				_indexedSelectQuery_spCampaignReward_campaignId_rank = proxy.PreparedQuery("SELECT `id`,`reward_type`,`reward_id`,`reward_value`,`lot_num` FROM `sp_campaign_reward` WHERE `campaign_id`=? AND `rank`=? ORDER BY `rank` ASC;");
			}
			return _indexedSelectQuery_spCampaignReward_campaignId_rank;
		}

		/// <summary>
		/// SELECT ALL query (masterSpCampaignReward.)
		/// </summary>
		/// <returns>Select query.</returns>
		public Query GetSelectAllQuery_SpCampaignReward()
		{
			DBProxy proxy = _GetOpenedDBProxy();
			// Column order differs from the keyed query: id and campaign_id lead, so readers must
			// index columns accordingly.
			return proxy.Query("SELECT `id`,`campaign_id`,`rank`,`reward_type`,`reward_id`,`reward_value`,`lot_num` FROM `sp_campaign_reward`;");
		}
	}
}
