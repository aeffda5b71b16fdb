/*
 * Wraps a shared DBProxy for the announcement tables and builds the three table objects, handing
 * each this wrapper so it can fetch its SQL here. Every getter first goes through
 * _GetOpenedDBProxy, so the database is opened on first use. Lookups by key are prepared once and
 * cached in fields, while select-all queries are built anew on each call. Unload disposes and
 * nulls the cached statements, so the next getter prepares them again, and then asks each table
 * object to drop its own data.
 */
using UnityEngine;


using Sqlite3Plugin;

namespace Stage
{
	/// <summary>
	/// MasterAnnounceDatabase. DBProxy wrapper.
	/// </summary>
	/// <description>
	/// お知らせマスターデータベース
	/// </description>
	public class MasterAnnounceDatabase : AbstractMasterDatabase
	{
		/// <summary>
		/// Cached prepared statements: each is null until its getter first runs and again after
		/// Unload, and is disposed only by Unload.
		/// </summary>
		private PreparedQuery _selectQuery_masterAnnounceData = null;
		private PreparedQuery _selectQuery_masterAnnounceAnimData = null;
		private PreparedQuery _selectQuery_masterAnnounceAnimDetailData = null;
		private PreparedQuery _indexedSelectQuery_announceAnimDetailData_id = null;
		DBProxy _dbProxy;

		public MasterAnnounceDatabase(DBProxy dbProxy)
		{
			// The proxy is stored before the table objects are built, because each is handed this
			// wrapper, whose getters all read _dbProxy.
			this._dbProxy = dbProxy;
			masterAnnounceData = new MasterAnnounceData(this);
			masterAnnounceAnimData = new MasterAnnounceAnimData(this);
			masterAnnounceAnimDetailData = new MasterAnnounceAnimDetailData(this);
		}

		/// <summary>
		/// お知らせマスターデータ
		/// </summary>
		public MasterAnnounceData masterAnnounceData { get; private set; }

		/// <summary>
		/// お知らせ演出データ
		/// </summary>
		public MasterAnnounceAnimData masterAnnounceAnimData { get; private set; }

		/// <summary>
		/// お知らせ演出詳細データ
		/// </summary>
		public MasterAnnounceAnimDetailData masterAnnounceAnimDetailData { get; private set; }


		
		/// <summary>
		/// Opens the proxy at its own dbPath only when it is not already open, and returns the same
		/// proxy whatever Open returned; every getter goes through here, so callers never open the
		/// database themselves.
		/// </summary>
		private DBProxy _GetOpenedDBProxy()
		{
			if (!this._dbProxy.IsOpened()) {
				if (this._dbProxy.Open(this._dbProxy.dbPath)) {}
			}
			return this._dbProxy;
		}

		/// <summary>
		/// Statements are disposed and then set to null so that a later getter prepares a new one
		/// rather than returning a disposed handle; because of the null checks, calling Unload
		/// twice, or before any query, skips these fields.
		/// </summary>
		public override void Unload()
		{
			if (this._selectQuery_masterAnnounceData != null) {
				this._selectQuery_masterAnnounceData.Dispose();
				this._selectQuery_masterAnnounceData = null;
			}
			if (this._selectQuery_masterAnnounceAnimData != null) {
				this._selectQuery_masterAnnounceAnimData.Dispose();
				this._selectQuery_masterAnnounceAnimData = null;
			}
			if (this._selectQuery_masterAnnounceAnimDetailData != null) {
				this._selectQuery_masterAnnounceAnimDetailData.Dispose();
				this._selectQuery_masterAnnounceAnimDetailData = null;
			}
			if (this._indexedSelectQuery_announceAnimDetailData_id != null) {
				this._indexedSelectQuery_announceAnimDetailData_id.Dispose();
				this._indexedSelectQuery_announceAnimDetailData_id = null;
			}
			if(masterAnnounceData != null){
				masterAnnounceData.Unload();
			}
			if(masterAnnounceAnimData != null){
				masterAnnounceAnimData.Unload();
			}
			if(masterAnnounceAnimDetailData != null){
				masterAnnounceAnimDetailData.Unload();
			}
		}

		public override Sqlite3Plugin.Query Query(string sql)
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();
			return _dbProxy.Query(sql);
		}

		/// <summary>
		/// お知らせマスターデータのprepareクエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public PreparedQuery GetSelectQuery_AnnounceData()
		{
			if (this._selectQuery_masterAnnounceData == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// The one parameter is the row id, bound at position 1; result columns start at
				// index 0 with type and follow the order listed here.
				this._selectQuery_masterAnnounceData = _dbProxy.PreparedQuery("SELECT `type`,`no`,`start_date`,`end_date`,`priority`,`parts_id`,`set_num`,`set_id_01`,`set_id_02`,`set_id_03` FROM `announce_data` WHERE `id`=?;");
			}
			return this._selectQuery_masterAnnounceData;
		}
		
		/// <summary>
		/// お知らせマスターデータの全レコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public Query GetSelectAllQuery_AnnounceData()
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();
			// Not cached: every call returns a new Query that no field holds, so Unload never
			// disposes it.
			return _dbProxy.Query("SELECT `id`,`type`,`no`,`start_date`,`end_date`,`priority`,`parts_id`,`set_num`,`set_id_01`,`set_id_02`,`set_id_03` FROM `announce_data`;");
		}

		/// <summary>
		/// お知らせ演出データのprepareクエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public PreparedQuery GetSelectQuery_AnnounceAnimData()
		{
			if (this._selectQuery_masterAnnounceAnimData == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				this._selectQuery_masterAnnounceAnimData = _dbProxy.PreparedQuery("SELECT `asset_name`,`prefab_name`,`bgm_name`,`se_name`,`reset_node_list` FROM `announce_anim_data` WHERE `id`=?;");
			}
			return this._selectQuery_masterAnnounceAnimData;
		}
		
		/// <summary>
		/// お知らせ演出データの全レコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public Query GetSelectAllQuery_AnnounceAnimData()
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();
			return _dbProxy.Query("SELECT `id`,`asset_name`,`prefab_name`,`bgm_name`,`se_name`,`reset_node_list` FROM `announce_anim_data`;");
		}

		/// <summary>
		/// お知らせ演出詳細データのprepareクエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public PreparedQuery GetSelectQuery_AnnounceAnimDetailData()
		{
			if (this._selectQuery_masterAnnounceAnimDetailData == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Two parameters, id at position 1 and key_index at position 2, so one step yields
				// the single detail row for that pair.
				this._selectQuery_masterAnnounceAnimDetailData = _dbProxy.PreparedQuery("SELECT `key_name`,`skip_key_name`,`is_skip` FROM `announce_anim_detail_data` WHERE `id`=? AND `key_index`=?;");
			}
			return this._selectQuery_masterAnnounceAnimDetailData;
		}

		/// <summary>
		/// お知らせ演出詳細データのIDによるレコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public PreparedQuery GetSelectQueryWithIndex_AnnounceAnimDetailData_Id()
		{
			if (this._indexedSelectQuery_announceAnimDetailData_id == null) {
				DBProxy _dbProxy = this._GetOpenedDBProxy();
				// Binds only id and returns every detail row for it, so key_index is column 0 here
				// and key_name moves to column 1, unlike the query above.
				this._indexedSelectQuery_announceAnimDetailData_id = _dbProxy.PreparedQuery("SELECT `key_index`,`key_name`,`skip_key_name`,`is_skip` FROM `announce_anim_detail_data` WHERE `id`=?;");
			}
			return this._indexedSelectQuery_announceAnimDetailData_id;
		}
		
		/// <summary>
		/// お知らせ演出詳細データの全レコード抽出クエリを返す。
		/// </summary>
		/// <remarks>
		/// 実行前にデータベースオープンしていない場合はオープンする。
		/// </remarks>
		public Query GetSelectAllQuery_AnnounceAnimDetailData()
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();
			return _dbProxy.Query("SELECT `id`,`key_index`,`key_name`,`skip_key_name`,`is_skip` FROM `announce_anim_detail_data`;");
		}
	}
}
