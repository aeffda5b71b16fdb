/*
 * Provides the SQL for the title_pattern master table behind MasterTitlePattern over one DBProxy,
 * opened on demand at its own dbPath. The lookup by id is prepared once and cached until Unload
 * disposes it. The full-table read, which adds id as column 0, is built anew on each call.
 */
using UnityEngine;
using Sqlite3Plugin;

namespace Stage
{
	public class MasterTitleDatabase : AbstractMasterDatabase
	{
		public MasterTitleDatabase(DBProxy dbProxy)
		{
			_dbProxy = dbProxy;
			
			masterTitlePattern = new MasterTitlePattern(this);
		}
		
		public MasterTitlePattern masterTitlePattern { get; private set; } // タイトルパターンマスタ
		
		
		/// <summary>
		/// Open's return value is not acted on; the same proxy is returned whether or not it
		/// opened.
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
		/// The statement is released and nulled before the wrapper unloads, so a later
		/// GetSelectQuery_TitlePattern call prepares a new one.
		/// </summary>
		public override void Unload()
		{
			if(_selectQuery_masterTitlePattern != null)
			{
				_selectQuery_masterTitlePattern.Dispose();
				_selectQuery_masterTitlePattern = null;
			}
			if(masterTitlePattern != null)
			{
				masterTitlePattern.Unload();
			}
		}
		
		public override Query Query(string sql)
		{
			DBProxy dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query(sql);
		}
		
		
		PreparedQuery _selectQuery_masterTitlePattern = null; // MasterTitlePattern
		/// <summary>
		/// Binds id and returns group_id, rate, bg, bgm, voice_file, voice_key and the date range;
		/// in GetSelectAllQuery_TitlePattern each of these sits one column further right.
		/// </summary>
		public PreparedQuery GetSelectQuery_TitlePattern()
		{
			if(_selectQuery_masterTitlePattern == null)
			{
				DBProxy dbProxy = _GetOpenedDBProxy();
				_selectQuery_masterTitlePattern = dbProxy.PreparedQuery("SELECT `group_id`,`rate`,`bg`,`bgm`,`voice_file`,`voice_key`,`start_date`,`end_date` FROM `title_pattern` WHERE `id`=?;");
			}
			return _selectQuery_masterTitlePattern;
		}

		public Query GetSelectAllQuery_TitlePattern()
		{
			DBProxy dbProxy = _GetOpenedDBProxy();
			return dbProxy.Query("SELECT `id`,`group_id`,`rate`,`bg`,`bgm`,`voice_file`,`voice_key`,`start_date`,`end_date` FROM `title_pattern`;");
		}
		
		private DBProxy _dbProxy;
		

	}
}
