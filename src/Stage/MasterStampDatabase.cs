/*
 * Wraps the stamp_data master table behind one DBProxy. It lazily prepares and caches an id
 * lookup, and returns a fresh query for full reads. Unload disposes the cached statement before
 * unloading the table object.
 */
using UnityEngine;
using Sqlite3Plugin;

/// <summary>
/// スタンプマスターデータベース。
/// </summary>
namespace Stage
{
    public class MasterStampDatabase : AbstractMasterDatabase
    {
        /// <summary>
        /// 対象オブジェクトの構築
        /// </summary>
        /// <param name="dbProxy"></param>
        public MasterStampDatabase(DBProxy dbProxy)
        {
            // The proxy is stored but not opened. Opening waits for the first query.
            this._dbProxy = dbProxy;

            // 以下全て、DB名.テーブル名
            this.masterStampData = new MasterStampData(this);
        }

        /// <summary>
        /// 対象のデータオブジェクト
        /// </summary>
        public MasterStampData masterStampData { get; private set; }
		

        #region プライベート定義
		
        private Sqlite3Plugin.DBProxy _dbProxy = null;

        /// <summary>
        /// DBプロキシの取得（接続済を保障する）
        /// </summary>
        private Sqlite3Plugin.DBProxy _GetOpenedDBProxy()
        {
            // Open is called only when the proxy reports it is not open. Its result does not
            // change the return value.
            if (this._dbProxy.IsOpened() || this._dbProxy.Open(this._dbProxy.dbPath))
            {
            }

            return this._dbProxy;
        }

        /// <summary>
        /// 破棄処理.
        /// クエリを破棄して,テーブルオブジェクトを破棄する.
        /// </summary>
        public override void Unload()
        {
            // クエリのアンロード
			if (null != this._selectQuery_masterStampData) { this._selectQuery_masterStampData.Dispose(); this._selectQuery_masterStampData = null; }
			
			// テーブルオブジェクトの破棄処理を呼び出し
			if (null != this.masterStampData) { this.masterStampData.Unload(); }
		}
        
        /// <summary>
        /// 単発クエリ発行
        /// </summary>
        public override Sqlite3Plugin.Query Query(string sql)
        {
            // query前にopenが必要
            var dbProxy = this._GetOpenedDBProxy();

            // A new query is returned on every call and is not tracked, so Unload does not dispose
            // it.
            return dbProxy.Query(sql);
        }
        #endregion

		#region デフォルトクエリ
		/// <summary>
		/// This field stays null until GetSelectQuery_StampData first runs, and returns to null
		/// after Unload.
		/// </summary>
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterStampData = null;
		#endregion


		/// <summary>
		/// stamp_data テーブルから、ある id に対応するレコードを検索するためのクエリを取得する。
		/// スタンプ配布テーブル.stamp_id範囲全量
		/// ユニークインデックスで取得.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_StampData()
		{
			// The id lookup is prepared once and then reused by every caller until Unload.
			if (null == this._selectQuery_masterStampData) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._selectQuery_masterStampData = dbProxy.PreparedQuery(	"SELECT `discription`,`use_type`,`category`,`setting_type`,`start_date`,`end_date` FROM `stamp_data` WHERE `id`=?;");
			}
			return this._selectQuery_masterStampData;
		}
		/// <summary>
		/// stamp_data テーブルから、すべてのレコードを検索するためのクエリを取得する。
		/// スタンプ配布テーブル.すべて取得
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_StampData()
		{
			var dbProxy = this._GetOpenedDBProxy();
			// id takes column 0 here, so discription is at index 1, compared with index 0 in the
			// keyed lookup.
			string sql = "SELECT `id`,`discription`,`use_type`,`category`,`setting_type`,`start_date`,`end_date` FROM `stamp_data`;";
			return dbProxy.Query(sql);
		}
    }
}
