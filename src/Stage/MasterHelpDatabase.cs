/*
 * Serves the individual_tutorial table to its MasterIndividualTutorial wrapper over a DBProxy
 * connection that is opened lazily. Its one keyed statement, by id, is prepared on first request
 * and cached until Unload disposes it, while the select-all query is built fresh on every call.
 */
using Sqlite3Plugin;

namespace Stage
{
	/// <summary>
	/// ヘルプ系のマスタデータベース
	/// </summary>
	public class MasterHelpDatabase : AbstractMasterDatabase
	{
		public MasterHelpDatabase (DBProxy dbProxy)
			: base()
		{
			_dbProxy = dbProxy;

			masterIndividualTutorial = new MasterIndividualTutorial (this);
		}

		/// <summary>
		/// 個別でのチュートリアル
		///</summary>	
		public MasterIndividualTutorial masterIndividualTutorial
		{
			get;
			private set;
		}

		private DBProxy _dbProxy = null;

		/// <summary>
		/// Reopens with the proxy's stored dbPath whenever it reports closed.
		/// </summary>
		private DBProxy _GetOpenedDBProxy ()
		{
			if (!_dbProxy.IsOpened ())
			{
				_dbProxy.Open (_dbProxy.dbPath);
			}
			return _dbProxy;
		}

		/// <summary>
		/// 後始末
		/// </summary>
		public override void Unload ()
		{
			// Disposes the cached statement before unloading the wrapper and leaves the connection
			// open; the next getter call prepares a new statement.
			if (_indexedSelectQuery_individualTutorial_id != null)
			{
				_indexedSelectQuery_individualTutorial_id.Dispose ();
				_indexedSelectQuery_individualTutorial_id = null;
			}

			if (masterIndividualTutorial != null)
			{
				masterIndividualTutorial.Unload ();
			}
		}

		public override Query Query (string sql)
		{
			DBProxy tmpProxy = _GetOpenedDBProxy ();

			return tmpProxy.Query (sql);
		}
			
		#region individual_tutorial

		private PreparedQuery _indexedSelectQuery_individualTutorial_id = null;

		/// <summary>
		/// Binds id and returns img and discription for that tutorial, reusing the same cached
		/// statement until Unload.
		/// </summary>
		public PreparedQuery GetSelectQueryWithIndex_IndividualTutorial_Id ()
		{
			if (_indexedSelectQuery_individualTutorial_id == null)
			{
				DBProxy tmpProxy = _GetOpenedDBProxy ();
				_indexedSelectQuery_individualTutorial_id = tmpProxy.PreparedQuery ("SELECT `img`,`discription` FROM `individual_tutorial` WHERE `id`=?;");
			}
			return _indexedSelectQuery_individualTutorial_id;
		}

		public Query GetSelectAllQuery_IndividualTutorial ()
		{
			DBProxy tmpProxy = _GetOpenedDBProxy ();
			return tmpProxy.Query ("SELECT `id`,`img`,`discription` FROM `individual_tutorial`;");
		}

		#endregion
		
	}
}
