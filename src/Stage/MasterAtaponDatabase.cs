/*
 * Wraps a shared DBProxy for the atapon tables and builds eight table objects, handing each this
 * wrapper so it can fetch the SQL it runs. Every getter goes through _GetOpenedDBProxy, so the
 * database is opened lazily on the first query. Two kinds of prepared statement are cached in
 * fields, built on first request and then reused: lookups by id, and lookups by other columns
 * whose getter names carry WithIndex. Select-all queries are built fresh on every call and are
 * never cached. Unload disposes and nulls every cached statement, then calls Unload on each table
 * object, so later getters prepare new statements.
 */
using UnityEngine;


using Sqlite3Plugin;

namespace Stage
{
	/// <summary>
	/// MasterAtaponDatabase. DBProxy wrapper.
	/// </summary>
	/// <description>
	/// アタポンマスターデータベース
	/// </description>
	public class MasterAtaponDatabase : AbstractMasterDatabase
	{
		/// <summary>
		/// Statements keyed by the row id. Each is null until its getter first runs and is reset to
		/// null by Unload.
		/// </summary>
		private PreparedQuery _selectQuery_masterAtaponDetail = null;
		private PreparedQuery _selectQuery_masterAtaponPointRankDisp = null;
		private PreparedQuery _selectQuery_masterAtaponScoreRankDisp = null;
		private PreparedQuery _selectQuery_masterAtaponPointRankReward = null;
		private PreparedQuery _selectQuery_masterAtaponPointReward = null;
		private PreparedQuery _selectQuery_masterAtaponScoreRankReward = null;
		private PreparedQuery _selectQuery_masterAtaponStoryDetail = null;
		/// <summary>
		/// Statements keyed by other columns, such as event id or bet type; each getter builds one
		/// on first use and keeps it until Unload.
		/// </summary>
		private PreparedQuery _indexedSelectQuery_ataponBetRate_betTypeId = null;
		private PreparedQuery _indexedSelectQuery_ataponDetail_eventId = null;
		private PreparedQuery _indexedSelectQuery_ataponDetail_eventId_liveDetailId = null;
		private PreparedQuery _indexedSelectQuery_ataponPointRankReward_eventId = null;
		private PreparedQuery _indexedSelectQuery_ataponPointReward_eventId = null;
		private PreparedQuery _indexedSelectQuery_ataponScoreRankReward_eventId = null;
		private PreparedQuery _indexedSelectQuery_ataponStoryDetail_eventId_type = null;
		DBProxy _dbProxy;

		public MasterAtaponDatabase(DBProxy dbProxy)
		{
			// The proxy is stored before the table objects are created, because each is handed
			// this wrapper and its getters read _dbProxy.
			this._dbProxy = dbProxy;
			masterAtaponBetRate = new MasterAtaponBetRate(this);
			masterAtaponDetail = new MasterAtaponDetail(this);
			masterAtaponPointRankDisp = new MasterAtaponPointRankDisp(this);
			masterAtaponScoreRankDisp = new MasterAtaponScoreRankDisp(this);
			masterAtaponPointRankReward = new MasterAtaponPointRankReward(this);
			masterAtaponPointReward = new MasterAtaponPointReward(this);
			masterAtaponScoreRankReward = new MasterAtaponScoreRankReward(this);
			masterAtaponStoryDetail = new MasterAtaponStoryDetail(this);
		}

		/// <summary>
		/// アタポン倍率
		/// </summary>
		public MasterAtaponBetRate masterAtaponBetRate { get; private set; }

		/// <summary>
		/// アタポン詳細
		/// </summary>
		public MasterAtaponDetail masterAtaponDetail { get; private set; }

		/// <summary>
		/// アタポンポイント仮ランキング表示枠
		/// </summary>
		public MasterAtaponPointRankDisp masterAtaponPointRankDisp { get; private set; }

		/// <summary>
		/// ランキング表示枠
		/// </summary>
		public MasterAtaponScoreRankDisp masterAtaponScoreRankDisp { get; private set; }

		/// <summary>
		/// ポイントランキング報酬
		/// </summary>
		public MasterAtaponPointRankReward masterAtaponPointRankReward { get; private set; }

		/// <summary>
		/// ポイント報酬
		/// </summary>
		public MasterAtaponPointReward masterAtaponPointReward { get; private set; }

		/// <summary>
		/// スコアランキング報酬
		/// </summary>
		public MasterAtaponScoreRankReward masterAtaponScoreRankReward { get; private set; }

		/// <summary>
		/// アタポンイベントストーリー詳細設定
		/// </summary>
		public MasterAtaponStoryDetail masterAtaponStoryDetail { get; private set; }


		
		/// <summary>
		/// Opens the proxy at its own dbPath only if it is not open yet, and returns the same proxy
		/// whatever Open returned, so every caller gets the shared instance.
		/// </summary>
		private DBProxy _GetOpenedDBProxy()
		{
			if (!this._dbProxy.IsOpened()) {
				if (this._dbProxy.Open(this._dbProxy.dbPath)) {}
			}
			return this._dbProxy;
		}

		/// <summary>
		/// Disposes each cached statement and nulls its field so the matching getter prepares a new
		/// one next time; the null checks make repeated calls, or calls before any query, harmless
		/// for these fields.
		/// </summary>
		public override void Unload()
		{
			if (this._indexedSelectQuery_ataponBetRate_betTypeId != null) {
				this._indexedSelectQuery_ataponBetRate_betTypeId.Dispose();
				this._indexedSelectQuery_ataponBetRate_betTypeId = null;
			}
			if (this._selectQuery_masterAtaponDetail != null) {
				this._selectQuery_masterAtaponDetail.Dispose();
				this._selectQuery_masterAtaponDetail = null;
			}
			if (this._indexedSelectQuery_ataponDetail_eventId != null) {
				this._indexedSelectQuery_ataponDetail_eventId.Dispose();
				this._indexedSelectQuery_ataponDetail_eventId = null;
			}
			if (this._indexedSelectQuery_ataponDetail_eventId_liveDetailId != null) {
				this._indexedSelectQuery_ataponDetail_eventId_liveDetailId.Dispose();
				this._indexedSelectQuery_ataponDetail_eventId_liveDetailId = null;
			}
			if (this._selectQuery_masterAtaponPointRankDisp != null) {
				this._selectQuery_masterAtaponPointRankDisp.Dispose();
				this._selectQuery_masterAtaponPointRankDisp = null;
			}
			if (this._selectQuery_masterAtaponScoreRankDisp != null) {
				this._selectQuery_masterAtaponScoreRankDisp.Dispose();
				this._selectQuery_masterAtaponScoreRankDisp = null;
			}
			if (this._selectQuery_masterAtaponPointRankReward != null) {
				this._selectQuery_masterAtaponPointRankReward.Dispose();
				this._selectQuery_masterAtaponPointRankReward = null;
			}
			if (this._indexedSelectQuery_ataponPointRankReward_eventId != null) {
				this._indexedSelectQuery_ataponPointRankReward_eventId.Dispose();
				this._indexedSelectQuery_ataponPointRankReward_eventId = null;
			}
			if (this._selectQuery_masterAtaponPointReward != null) {
				this._selectQuery_masterAtaponPointReward.Dispose();
				this._selectQuery_masterAtaponPointReward = null;
			}
			if (this._indexedSelectQuery_ataponPointReward_eventId != null) {
				this._indexedSelectQuery_ataponPointReward_eventId.Dispose();
				this._indexedSelectQuery_ataponPointReward_eventId = null;
			}
			if (this._selectQuery_masterAtaponScoreRankReward != null) {
				this._selectQuery_masterAtaponScoreRankReward.Dispose();
				this._selectQuery_masterAtaponScoreRankReward = null;
			}
			if (this._indexedSelectQuery_ataponScoreRankReward_eventId != null) {
				this._indexedSelectQuery_ataponScoreRankReward_eventId.Dispose();
				this._indexedSelectQuery_ataponScoreRankReward_eventId = null;
			}
			if (this._selectQuery_masterAtaponStoryDetail != null) {
				this._selectQuery_masterAtaponStoryDetail.Dispose();
				this._selectQuery_masterAtaponStoryDetail = null;
			}
			if (this._indexedSelectQuery_ataponStoryDetail_eventId_type != null) {
				this._indexedSelectQuery_ataponStoryDetail_eventId_type.Dispose();
				this._indexedSelectQuery_ataponStoryDetail_eventId_type = null;
			}
			// Runs after the statements are disposed, asking each table object to release its own
			// loaded data; a null property is skipped.
			if(masterAtaponBetRate != null){
				masterAtaponBetRate.Unload();
			}
			if(masterAtaponDetail != null){
				masterAtaponDetail.Unload();
			}
			if(masterAtaponPointRankDisp != null){
				masterAtaponPointRankDisp.Unload();
			}
			if(masterAtaponScoreRankDisp != null){
				masterAtaponScoreRankDisp.Unload();
			}
			if(masterAtaponPointRankReward != null){
				masterAtaponPointRankReward.Unload();
			}
			if(masterAtaponPointReward != null){
				masterAtaponPointReward.Unload();
			}
			if(masterAtaponScoreRankReward != null){
				masterAtaponScoreRankReward.Unload();
			}
			if(masterAtaponStoryDetail != null){
				masterAtaponStoryDetail.Unload();
			}
		}

		/// <summary>
		/// Runs arbitrary SQL on the opened proxy; the returned Query is not tracked here, so
		/// Unload does not dispose it.
		/// </summary>
		public override Sqlite3Plugin.Query Query(string sql)
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();
			return _dbProxy.Query(sql);
		}

		/// <summary>
		/// アタポン倍率の倍率種別IDによるレコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public PreparedQuery GetSelectQueryWithIndex_AtaponBetRate_BetTypeId()
		{
			if (this._indexedSelectQuery_ataponBetRate_betTypeId == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Keyed by bet_type_id rather than id, and returns only bet_rate as column 0; if
				// several rows share a bet_type_id, each Step yields the next one.
				this._indexedSelectQuery_ataponBetRate_betTypeId = _dbProxy.PreparedQuery("SELECT `bet_rate` FROM `atapon_bet_rate` WHERE `bet_type_id`=?;");
			}
			return this._indexedSelectQuery_ataponBetRate_betTypeId;
		}
		
		/// <summary>
		/// アタポン倍率の全レコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public Query GetSelectAllQuery_AtaponBetRate()
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();
			// Not cached: each call builds a new Query, and column 0 is bet_type_id, so indexes
			// shift by one compared with the keyed query.
			return _dbProxy.Query("SELECT `bet_type_id`,`bet_rate` FROM `atapon_bet_rate`;");
		}

		/// <summary>
		/// アタポン詳細のprepareクエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public PreparedQuery GetSelectQuery_AtaponDetail()
		{
			if (this._selectQuery_masterAtaponDetail == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// One parameter, the row id at position 1; column 0 is event_id and column 3 is
				// bet_type.
				this._selectQuery_masterAtaponDetail = _dbProxy.PreparedQuery("SELECT `event_id`,`live_detail_id`,`cost_value`,`bet_type` FROM `atapon_detail` WHERE `id`=?;");
			}
			return this._selectQuery_masterAtaponDetail;
		}

		/// <summary>
		/// アタポン詳細のイベントIDによるレコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// IDで昇順
		/// </remarks>
		public PreparedQuery GetSelectQueryWithIndex_AtaponDetail_EventId()
		{
			if (this._indexedSelectQuery_ataponDetail_eventId == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Returns every detail row for one event_id, ordered by id ascending, so repeated
				// Steps walk them in id order; for example, rows with ids 3, 1 and 2 come back as
				// 1, 2, 3.
				this._indexedSelectQuery_ataponDetail_eventId = _dbProxy.PreparedQuery("SELECT `id`,`live_detail_id`,`cost_value`,`bet_type` FROM `atapon_detail` WHERE `event_id`=? ORDER BY `id` ASC;");
			}
			return this._indexedSelectQuery_ataponDetail_eventId;
		}

		/// <summary>
		/// アタポン詳細のイベントIDとライブ詳細IDによるレコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public PreparedQuery GetSelectQueryWithIndex_AtaponDetail_EventId_LiveDetailId()
		{
			if (this._indexedSelectQuery_ataponDetail_eventId_liveDetailId == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Two parameters, event_id at position 1 and live_detail_id at position 2;
				// live_detail_id is not selected because the caller already has it, so cost_value
				// is column 1 here instead of 2.
				this._indexedSelectQuery_ataponDetail_eventId_liveDetailId = _dbProxy.PreparedQuery("SELECT `id`,`cost_value`,`bet_type` FROM `atapon_detail` WHERE `event_id`=? AND `live_detail_id`=?;");
			}
			return this._indexedSelectQuery_ataponDetail_eventId_liveDetailId;
		}
		
		/// <summary>
		/// アタポン詳細の全レコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public Query GetSelectAllQuery_AtaponDetail()
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();
			// Not cached: each call builds a new full-table Query whose column 0 is id.
			return _dbProxy.Query("SELECT `id`,`event_id`,`live_detail_id`,`cost_value`,`bet_type` FROM `atapon_detail`;");
		}

		/// <summary>
		/// アタポンポイント仮ランキング表示枠のprepareクエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public PreparedQuery GetSelectQuery_AtaponPointRankDisp()
		{
			if (this._selectQuery_masterAtaponPointRankDisp == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Keyed by id, returning rank_min and rank_max as columns 0 and 1.
				this._selectQuery_masterAtaponPointRankDisp = _dbProxy.PreparedQuery("SELECT `rank_min`,`rank_max` FROM `atapon_point_rank_disp` WHERE `id`=?;");
			}
			return this._selectQuery_masterAtaponPointRankDisp;
		}
		
		/// <summary>
		/// アタポンポイント仮ランキング表示枠の全レコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public Query GetSelectAllQuery_AtaponPointRankDisp()
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();
			return _dbProxy.Query("SELECT `id`,`rank_min`,`rank_max` FROM `atapon_point_rank_disp`;");
		}

		/// <summary>
		/// ランキング表示枠のprepareクエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public PreparedQuery GetSelectQuery_AtaponScoreRankDisp()
		{
			if (this._selectQuery_masterAtaponScoreRankDisp == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Keyed by id, with event_id as column 0 followed by the rank bounds; unlike the
				// point version, this table carries event_id.
				this._selectQuery_masterAtaponScoreRankDisp = _dbProxy.PreparedQuery("SELECT `event_id`,`rank_min`,`rank_max` FROM `atapon_score_rank_disp` WHERE `id`=?;");
			}
			return this._selectQuery_masterAtaponScoreRankDisp;
		}
		
		/// <summary>
		/// ランキング表示枠の全レコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public Query GetSelectAllQuery_AtaponScoreRankDisp()
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();
			// Not cached: builds a new Query over the whole table on every call.
			return _dbProxy.Query("SELECT `id`,`event_id`,`rank_min`,`rank_max` FROM `atapon_score_rank_disp`;");
		}

		/// <summary>
		/// ポイントランキング報酬のprepareクエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public PreparedQuery GetSelectQuery_AtaponPointRankReward()
		{
			if (this._selectQuery_masterAtaponPointRankReward == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Keyed by id; columns run from event_id at index 0 to add_value_3 at index 8.
				this._selectQuery_masterAtaponPointRankReward = _dbProxy.PreparedQuery("SELECT `event_id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `atapon_point_rank_reward` WHERE `id`=?;");
			}
			return this._selectQuery_masterAtaponPointRankReward;
		}

		/// <summary>
		/// ポイントランキング報酬のイベントIDによるレコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// IDで昇順
		/// </remarks>
		public PreparedQuery GetSelectQueryWithIndex_AtaponPointRankReward_EventId()
		{
			if (this._indexedSelectQuery_ataponPointRankReward_eventId == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Returns all rank rewards of one event ordered by id; event_id is not selected,
				// so id is column 0 and add_value_3 is column 8.
				this._indexedSelectQuery_ataponPointRankReward_eventId = _dbProxy.PreparedQuery("SELECT `id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `atapon_point_rank_reward` WHERE `event_id`=? ORDER BY `id` ASC;");
			}
			return this._indexedSelectQuery_ataponPointRankReward_eventId;
		}
		
		/// <summary>
		/// ポイントランキング報酬の全レコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public Query GetSelectAllQuery_AtaponPointRankReward()
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();
			// Not cached: each call returns a new Query with id at column 0, which shifts each
			// later column by one against the id lookup.
			return _dbProxy.Query("SELECT `id`,`event_id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `atapon_point_rank_reward`;");
		}

		/// <summary>
		/// ポイント報酬のprepareクエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public PreparedQuery GetSelectQuery_AtaponPointReward()
		{
			if (this._selectQuery_masterAtaponPointReward == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Keyed by id; need_point is column 1, just after event_id.
				this._selectQuery_masterAtaponPointReward = _dbProxy.PreparedQuery("SELECT `event_id`,`need_point`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `atapon_point_reward` WHERE `id`=?;");
			}
			return this._selectQuery_masterAtaponPointReward;
		}

		/// <summary>
		/// ポイント報酬のイベントIDによるレコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// IDで昇順
		/// </remarks>
		public PreparedQuery GetSelectQueryWithIndex_AtaponPointReward_EventId()
		{
			if (this._indexedSelectQuery_ataponPointReward_eventId == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Returns all point rewards of one event in ascending id order, with id at column
				// 0 and need_point at column 1.
				this._indexedSelectQuery_ataponPointReward_eventId = _dbProxy.PreparedQuery("SELECT `id`,`need_point`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `atapon_point_reward` WHERE `event_id`=? ORDER BY `id` ASC;");
			}
			return this._indexedSelectQuery_ataponPointReward_eventId;
		}
		
		/// <summary>
		/// ポイント報酬の全レコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public Query GetSelectAllQuery_AtaponPointReward()
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();
			return _dbProxy.Query("SELECT `id`,`event_id`,`need_point`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `atapon_point_reward`;");
		}

		/// <summary>
		/// スコアランキング報酬のprepareクエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public PreparedQuery GetSelectQuery_AtaponScoreRankReward()
		{
			if (this._selectQuery_masterAtaponScoreRankReward == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Same column layout as the point rank reward lookup, but read from the score rank
				// reward table.
				this._selectQuery_masterAtaponScoreRankReward = _dbProxy.PreparedQuery("SELECT `event_id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `atapon_score_rank_reward` WHERE `id`=?;");
			}
			return this._selectQuery_masterAtaponScoreRankReward;
		}

		/// <summary>
		/// スコアランキング報酬のイベントIDによるレコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// IDで昇順
		/// </remarks>
		public PreparedQuery GetSelectQueryWithIndex_AtaponScoreRankReward_EventId()
		{
			if (this._indexedSelectQuery_ataponScoreRankReward_eventId == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Returns every score rank reward for one event, ordered by id ascending, with id
				// as column 0.
				this._indexedSelectQuery_ataponScoreRankReward_eventId = _dbProxy.PreparedQuery("SELECT `id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `atapon_score_rank_reward` WHERE `event_id`=? ORDER BY `id` ASC;");
			}
			return this._indexedSelectQuery_ataponScoreRankReward_eventId;
		}
		
		/// <summary>
		/// スコアランキング報酬の全レコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public Query GetSelectAllQuery_AtaponScoreRankReward()
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();
			return _dbProxy.Query("SELECT `id`,`event_id`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `atapon_score_rank_reward`;");
		}

		/// <summary>
		/// アタポンイベントストーリー詳細設定のprepareクエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public PreparedQuery GetSelectQuery_AtaponStoryDetail()
		{
			if (this._selectQuery_masterAtaponStoryDetail == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Keyed by id; next_detail_id, column 3, holds another row id.
				this._selectQuery_masterAtaponStoryDetail = _dbProxy.PreparedQuery("SELECT `event_id`,`type`,`open_event_point`,`next_detail_id` FROM `atapon_story_detail` WHERE `id`=?;");
			}
			return this._selectQuery_masterAtaponStoryDetail;
		}

		/// <summary>
		/// アタポンイベントストーリー詳細設定のイベントIDと種別によるレコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public PreparedQuery GetSelectQueryWithIndex_AtaponStoryDetail_EventId_Type()
		{
			if (this._indexedSelectQuery_ataponStoryDetail_eventId_type == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Two parameters, event_id at position 1 and type at position 2; neither is
				// selected, so id is column 0.
				this._indexedSelectQuery_ataponStoryDetail_eventId_type = _dbProxy.PreparedQuery("SELECT `id`,`open_event_point`,`next_detail_id` FROM `atapon_story_detail` WHERE `event_id`=? AND `type`=?;");
			}
			return this._indexedSelectQuery_ataponStoryDetail_eventId_type;
		}
		
		/// <summary>
		/// アタポンイベントストーリー詳細設定の全レコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public Query GetSelectAllQuery_AtaponStoryDetail()
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();
			// Not cached: each call builds a new Query that reads the whole story detail table.
			return _dbProxy.Query("SELECT `id`,`event_id`,`type`,`open_event_point`,`next_detail_id` FROM `atapon_story_detail`;");
		}
	}
}
