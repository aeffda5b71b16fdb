/*
 * Provides the SQL for the tips master table behind MasterTips over one DBProxy. The proxy is
 * opened on demand at its own dbPath. The lookup by id is prepared once and kept until Unload
 * disposes it, while the full-table read is built anew on each call.
 */
using UnityEngine;
using Sqlite3Plugin;

namespace Stage
{
	public class MasterTipsDatabase : AbstractMasterDatabase
	{
		public MasterTipsDatabase(DBProxy dbProxy)
		{
			_dbProxy = dbProxy;
			
			masterTips = new MasterTips(this);
		}
		
		public MasterTips masterTips { get; private set; } // tips設定マスタ
		
		
		/// <summary>
		/// Open's result is not acted on, so the same proxy is returned either way.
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
		/// Nulling the field after Dispose lets GetSelectQuery_Tips prepare it again later.
		/// </summary>
		public override void Unload()
		{
			if(_selectQuery_masterTips != null)
			{
				_selectQuery_masterTips.Dispose();
				_selectQuery_masterTips = null;
			}
			if(masterTips != null)
			{
				masterTips.Unload();
			}
		}
		
		public override Query Query(string sql)
		{
			DBProxy dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query(sql);
		}
		
		
		PreparedQuery _selectQuery_masterTips = null; // MasterTips
		/// <summary>
		/// Binds id and returns five columns that match columns 1 to 5 of GetSelectAllQuery_Tips,
		/// which puts id at column 0.
		/// </summary>
		public PreparedQuery GetSelectQuery_Tips()
		{
			if(_selectQuery_masterTips == null)
			{
				DBProxy dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterTips = dbProxy.PreparedQuery("SELECT `tips_type`,`value`,`index`,`title`,`comment` FROM `tips` WHERE `id`=?;");
			}
			return _selectQuery_masterTips;
		}

		public Query GetSelectAllQuery_Tips()
		{
			DBProxy dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`tips_type`,`value`,`index`,`title`,`comment` FROM `tips`;");
		}
		
		private DBProxy _dbProxy;
		

	}
}
