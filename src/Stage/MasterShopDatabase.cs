/*
 * Offers cached id and view_value lookups, plus uncached full reads, over the shop and jewel_shop
 * master tables through one DBProxy. Prepared statements are built on first request and reused
 * until Unload disposes them and clears their fields. Full-table reads and Query return a new
 * query object on every call. Unload disposes the statements first, then unloads the two table
 * objects.
 */
using UnityEngine;
using Sqlite3Plugin;

/// <summary>
/// ショップマスターデータベース。
/// </summary>
namespace Stage
{
    /// <summary>
    /// All database access is routed through _GetOpenedDBProxy, which tries to open the connection
    /// only when it is not already open.
    /// </summary>
    public class MasterShopDatabase : AbstractMasterDatabase
    {
        /// <summary>
        /// 対象オブジェクトの構築
        /// </summary>
        /// <param name="dbProxy"></param>
        public MasterShopDatabase(DBProxy dbProxy)
        {
            // The proxy is only stored here, not opened. The first query opens it.
            this._dbProxy = dbProxy;

            // 以下全て、DB名.テーブル名
            this.masterShop = new MasterShop(this);
            this.masterJewelShop = new MasterJewelShop(this);
        }

        /// <summary>
        /// 対象のデータオブジェクト
        /// </summary>
        public MasterShop masterShop { get; private set; }
        public MasterJewelShop masterJewelShop { get; private set; }
		

        #region プライベート定義
		
        private Sqlite3Plugin.DBProxy _dbProxy = null;

        /// <summary>
        /// DBプロキシの取得（接続済を保障する）
        /// </summary>
        private Sqlite3Plugin.DBProxy _GetOpenedDBProxy()
        {
            // Open is reached only when IsOpened returns false. The proxy is returned whatever
            // Open yields.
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
			if (null != this._selectQuery_masterShop) { this._selectQuery_masterShop.Dispose(); this._selectQuery_masterShop = null; }
			// Setting each field back to null after Dispose lets the matching getter prepare a new
			// statement after an Unload.
			if (null != this._selectQuery_masterJewelShop) { this._selectQuery_masterJewelShop.Dispose(); this._selectQuery_masterJewelShop = null; }
			// The view_value lookup is a separate statement from the id lookup on the same
			// jewel_shop table, so it is disposed separately.
			if (null != this._indexedSelectQuery_jewelShop_viewValue) { this._indexedSelectQuery_jewelShop_viewValue.Dispose(); this._indexedSelectQuery_jewelShop_viewValue = null; }
			
			// テーブルオブジェクトの破棄処理を呼び出し
			if (null != this.masterShop) { this.masterShop.Unload(); }
			if (null != this.masterJewelShop) { this.masterJewelShop.Unload(); }
		}
        
        /// <summary>
        /// 単発クエリ発行
        /// </summary>
        public override Sqlite3Plugin.Query Query(string sql)
        {
            // query前にopenが必要
            var dbProxy = this._GetOpenedDBProxy();

            // This returns a new query on each call that this class does not keep, so Unload does
            // not dispose it.
            return dbProxy.Query(sql);
        }
        #endregion

		#region デフォルトクエリ
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterShop = null;
		private Sqlite3Plugin.PreparedQuery _selectQuery_masterJewelShop = null;
		/// <summary>
		/// This field holds the jewel_shop statement keyed on view_value instead of id.
		/// </summary>
		private Sqlite3Plugin.PreparedQuery _indexedSelectQuery_jewelShop_viewValue = null;
		#endregion


		/// <summary>
		/// shop テーブルから、ある id に対応するレコードを検索するためのクエリを取得する。
		/// クリスタショップテーブル.SELECT shop_id 範囲全量
		/// ユニークインデックスで取得.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_Shop()
		{
			// The statement is prepared lazily, and the same instance is returned on later calls
			// until Unload.
			if (null == this._selectQuery_masterShop) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._selectQuery_masterShop = dbProxy.PreparedQuery(	"SELECT `store_product_id`,`name`,`text`,`price`,`charge_jewel_num`,`free_jewel_num` FROM `shop` WHERE `id`=?;");
			}
			return this._selectQuery_masterShop;
		}
		/// <summary>
		/// shop テーブルから、すべてのレコードを検索するためのクエリを取得する。
		/// クリスタショップテーブル.SELECT すべて取得
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_Shop()
		{
			var dbProxy = this._GetOpenedDBProxy();
			// With id at column 0, store_product_id is column 1 here but column 0 in the keyed
			// lookup.
			string sql = "SELECT `id`,`store_product_id`,`name`,`text`,`price`,`charge_jewel_num`,`free_jewel_num` FROM `shop`;";
			return dbProxy.Query(sql);
		}

		/// <summary>
		/// jewel_shop テーブルから、ある id に対応するレコードを検索するためのクエリを取得する。
		/// ジュエル交換所テーブル.SELECT id 範囲全量
		/// ユニークインデックスで取得.
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQuery_JewelShop()
		{
			// The statement filters on id and returns view_value as data at index 3.
			if (null == this._selectQuery_masterJewelShop) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._selectQuery_masterJewelShop = dbProxy.PreparedQuery(	"SELECT `name`,`discription`,`view_type`,`view_value`,`start_date`,`end_date`,`close_date`,`payment_only_flag`,`jewel_num`,`max_buy_num`,`buy_item_type_1`,`buy_item_id_1`,`buy_item_value_1`,`buy_item_present_set_flag_1`,`buy_item_type_2`,`buy_item_id_2`,`buy_item_value_2`,`buy_item_present_set_flag_2`,`buy_item_type_3`,`buy_item_id_3`,`buy_item_value_3`,`buy_item_present_set_flag_3` FROM `jewel_shop` WHERE `id`=?;");
			}
			return this._selectQuery_masterJewelShop;
		}
		/// <summary>
		/// jewel_shop テーブルから、ある view_value に対応するレコードを検索するためのクエリを取得する。
		/// ジュエル交換所テーブル.SELECT 表示対象値
		/// 該当 view_value が 1 件見つかるまでに他の view_value 値を持つレコードをスキャンする。
		/// 但し、該当レコードが見つかった段階でスキャンは中断する。
		/// このため、戻り値が BOF or MATCH_UNIQUE ではないケースもあり得る。
		/// </summary>
		public Sqlite3Plugin.PreparedQuery GetSelectQueryWithIndex_JewelShop_ViewValue()
		{
			// view_value is the bound value and is not selected, while id is selected at column 0.
			// The SQL has no ORDER BY, so the order of several matching rows is not fixed by this
			// statement.
			if (null == this._indexedSelectQuery_jewelShop_viewValue) {
				var dbProxy = this._GetOpenedDBProxy();
				// プロキシを経由してクエリを生成
				this._indexedSelectQuery_jewelShop_viewValue = dbProxy.PreparedQuery(	"SELECT `id`,`name`,`discription`,`view_type`,`start_date`,`end_date`,`close_date`,`payment_only_flag`,`jewel_num`,`max_buy_num`,`buy_item_type_1`,`buy_item_id_1`,`buy_item_value_1`,`buy_item_present_set_flag_1`,`buy_item_type_2`,`buy_item_id_2`,`buy_item_value_2`,`buy_item_present_set_flag_2`,`buy_item_type_3`,`buy_item_id_3`,`buy_item_value_3`,`buy_item_present_set_flag_3` FROM `jewel_shop` WHERE `view_value`=?;");
			}
			return this._indexedSelectQuery_jewelShop_viewValue;
		}
		/// <summary>
		/// jewel_shop テーブルから、すべてのレコードを検索するためのクエリを取得する。
		/// ジュエル交換所テーブル.SELECT すべて取得
		/// </summary>
		public Sqlite3Plugin.Query GetSelectAllQuery_JewelShop()
		{
			var dbProxy = this._GetOpenedDBProxy();
			// All columns are returned here, with id first and view_value at index 4.
			string sql = "SELECT `id`,`name`,`discription`,`view_type`,`view_value`,`start_date`,`end_date`,`close_date`,`payment_only_flag`,`jewel_num`,`max_buy_num`,`buy_item_type_1`,`buy_item_id_1`,`buy_item_value_1`,`buy_item_present_set_flag_1`,`buy_item_type_2`,`buy_item_id_2`,`buy_item_value_2`,`buy_item_present_set_flag_2`,`buy_item_type_3`,`buy_item_id_3`,`buy_item_value_3`,`buy_item_present_set_flag_3` FROM `jewel_shop`;";
			return dbProxy.Query(sql);
		}
    }
}
