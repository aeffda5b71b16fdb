/*
 * Provides the SQL for the text_data master table behind MasterString over one DBProxy. The proxy
 * is opened on demand at its own dbPath. A two-key prepared lookup is cached until Unload releases
 * it, while the full-table query is built anew on each call.
 */
using UnityEngine;
using Sqlite3Plugin;

namespace Stage
{
	public class MasterTextDatabase : AbstractMasterDatabase
	{
		public MasterTextDatabase(DBProxy dbProxy)
		{
			_dbProxy = dbProxy;
			
			masterString = new MasterString(this);
		}
		
		public MasterString masterString { get; private set; } // 文字列データ
		
		
		/// <summary>
		/// The result of Open is not acted on; the proxy is returned whether or not it opened.
		/// </summary>
		private DBProxy _GetOpenedDBProxy()
		{
			if(!_dbProxy.IsOpened())
			{
				if(_dbProxy.Open(_dbProxy.dbPath))
				{
				}
			}
			return _dbProxy;
		}
		
		/// <summary>
		/// Disposing and nulling the statement makes GetSelectQuery_String prepare a new one on its
		/// next call.
		/// </summary>
		public override void Unload()
		{
			if(_selectQuery_masterString != null)
			{
				_selectQuery_masterString.Dispose();
				_selectQuery_masterString = null;
			}
			if(masterString != null)
			{
				masterString.Unload();
			}
		}
		
		public override Query Query(string sql)
		{
			DBProxy dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query(sql);
		}
		
		
		PreparedQuery _selectQuery_masterString = null; // MasterString
		/// <summary>
		/// Binds category first and index second, and returns only text.
		/// </summary>
		public PreparedQuery GetSelectQuery_String()
		{
			if(_selectQuery_masterString == null)
			{
				DBProxy dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterString = dbProxy.PreparedQuery("SELECT `text` FROM `text_data` WHERE `category`=? AND `index`=?;");
			}
			return _selectQuery_masterString;
		}

		public Query GetSelectAllQuery_String()
		{
			DBProxy dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `category`,`index`,`text` FROM `text_data`;");
		}
		
		private DBProxy _dbProxy;
		

	}
}
