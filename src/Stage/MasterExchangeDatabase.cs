/*
 * Gives access to the exchange-shop item table over a shared SQLite proxy. A lookup of one item by
 * id uses a prepared statement that is built on first request and then cached. A full-table read
 * builds a new Query on each call. The constructor passes itself to a MasterExchangeShopItem
 * instance, and Unload disposes the cached statement and clears its field before unloading that
 * instance.
 */
using UnityEngine;
using Sqlite3Plugin;

namespace Stage
{
	public class MasterExchangeDatabase : AbstractMasterDatabase
	{
		public MasterExchangeDatabase(DBProxy dbProxy)
		{
			_dbProxy = dbProxy;
			masterExchangeShopItem = new MasterExchangeShopItem (this);
		}
		public MasterExchangeShopItem masterExchangeShopItem { get; private set; }
		private PreparedQuery _selectQuery_masterExchangeShopItem;

		private DBProxy _dbProxy;

		/// <summary>
		/// Reopens the proxy from its own dbPath when it is closed, so the query methods never need
		/// a separate open step.
		/// </summary>
		private DBProxy _GetOpenedDBProxy()
		{
			if (!_dbProxy.IsOpened ()) {
				_dbProxy.Open (_dbProxy.dbPath);
			}
			return _dbProxy;
		}

		public override void Unload()
		{
			if (_selectQuery_masterExchangeShopItem != null) {
				_selectQuery_masterExchangeShopItem.Dispose ();
				_selectQuery_masterExchangeShopItem = null;
			}

			if (masterExchangeShopItem != null) {
				masterExchangeShopItem.Unload ();
			}
		}

		public override Query Query(string sql)
		{
			var db = _GetOpenedDBProxy ();
			return db.Query (sql);
		}


		
		/// <summary>
		/// The id is the bound parameter, so it is left out of the result: `view_type` is column 0
		/// here but column 1 in the select-all query.
		/// </summary>
		public PreparedQuery GetSelectQuery_ExchangeShopItem()
		{
			if (_selectQuery_masterExchangeShopItem == null) {
				var db = _GetOpenedDBProxy ();
				_selectQuery_masterExchangeShopItem = db.PreparedQuery (
					"SELECT `view_type`,`tab_id`,`disp_order`,`limit_type`,`limit_num`,`cost_type`,`cost_id`,`cost_value`,`discount_count`,`discount_cost_value`,`get_type`,`get_id`,`get_value`,`start_date`,`end_date` FROM `exchange_shop_item` WHERE `id`=?;");
			}
			return _selectQuery_masterExchangeShopItem;
		}
		
		
		public Query GetSelectAllQuery_ExchangeShopItem()
		{
			var db = _GetOpenedDBProxy ();
            return db.Query(
				"SELECT `id`,`view_type`,`tab_id`,`disp_order`,`limit_type`,`limit_num`,`cost_type`,`cost_id`,`cost_value`,`discount_count`,`discount_cost_value`,`get_type`,`get_id`,`get_value`,`start_date`,`end_date` FROM `exchange_shop_item`;");
		}
		
	
	}
}
