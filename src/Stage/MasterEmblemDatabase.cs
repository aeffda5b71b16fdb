/*
 * Gives access to the emblem table over a shared SQLite proxy. A lookup of one emblem by id uses a
 * prepared statement that is built on first use and then cached; a full-table read builds a new
 * Query on each call. The constructor passes itself to a MasterEmblem instance, and Unload
 * disposes the cached statement before calling that instance's Unload.
 */
using UnityEngine;
using Sqlite3Plugin;

namespace Stage
{
	public class MasterEmblemDatabase : AbstractMasterDatabase
	{
		public MasterEmblemDatabase(DBProxy dbProxy)
		{
			_dbProxy = dbProxy;
			masterEmblem = new MasterEmblem (this);
		}
		public MasterEmblem masterEmblem { get; private set; }
		private PreparedQuery _selectQuery_masterEmblem;

		private DBProxy _dbProxy;

		/// <summary>
		/// Reopens the proxy from its own dbPath when it is closed, so each query method works
		/// without a separate open step.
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
			if (_selectQuery_masterEmblem != null) {
				_selectQuery_masterEmblem.Dispose ();
				_selectQuery_masterEmblem = null;
			}

			if (masterEmblem != null) {
				masterEmblem.Unload ();
			}
		}

		public override Query Query(string sql)
		{
			var db = _GetOpenedDBProxy ();
			return db.Query (sql);
		}


		
		/// <summary>
		/// The id is the bound parameter, so it is left out of the columns: `name` is column 0 here
		/// but column 1 in the select-all query.
		/// </summary>
		public PreparedQuery GetSelectQuery_Emblem()
		{
			if (_selectQuery_masterEmblem == null) {
				var db = _GetOpenedDBProxy ();
				_selectQuery_masterEmblem = db.PreparedQuery (
					"SELECT `name`,`discription`,`info_disp`,`disp_order`,`category`,`small_text`,`start_date`,`end_date` FROM `emblem` WHERE `id`=?;");
			}
			return _selectQuery_masterEmblem;
		}
		
		
		public Query GetSelectAllQuery_Emblem()
		{
			var db = _GetOpenedDBProxy ();
            return db.Query(
				"SELECT `id`,`name`,`discription`,`info_disp`,`disp_order`,`category`,`small_text`,`start_date`,`end_date` FROM `emblem`;");
		}
		
	
	}
}
