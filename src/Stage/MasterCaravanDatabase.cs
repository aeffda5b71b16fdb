using Sqlite3Plugin;

namespace Stage
{
	/// <summary>
	/// Database wrapper.
	/// </summary>
	public class MasterCaravanDatabase : AbstractMasterDatabase
	{
		/// <summary>
		/// Select query with index (caravanData.eventId.)
		/// </summary>
		private PreparedQuery _indexedSelectQuery_caravanData_eventId = null;

		/// <summary>
		/// Select query with index (caravanData.eventId.dateOrder.)
		/// </summary>
		private PreparedQuery _indexedSelectQuery_caravanData_eventId_dateOrder = null;

		/// <summary>
		/// Select query with index (caravanMainIdol.mainIdol.)
		/// </summary>
		private PreparedQuery _indexedSelectQuery_caravanMainIdol_mainIdol = null;

		/// <summary>
		/// DB Proxy.
		/// </summary>
		private DBProxy _dbProxy = null;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="dbProxy">DB proxy.</param>
		public MasterCaravanDatabase(DBProxy dbProxy)
		{
			_dbProxy = dbProxy;

			// Both table objects share this wrapper and its single proxy, and live for the
			// wrapper's lifetime.
			this.masterCaravanData = new MasterCaravanData(this);
			this.masterCaravanMainIdol = new MasterCaravanMainIdol(this);
		}

		/// <summary>
		/// caravanData
		/// </summary>
		public MasterCaravanData masterCaravanData { get; private set; }

		/// <summary>
		/// masterCaravanMainIdol
		/// </summary>
		public MasterCaravanMainIdol masterCaravanMainIdol { get; private set; }

		/// <summary>
		/// Get a DBProxy instance that has been opened.
		/// </summary>
		/// <returns>DB proxy.</returns>
		private DBProxy _GetOpenedDBProxy()
		{
			// Reopens on demand from the proxy's own path, so callers never need to open the
			// database first.
			if (_dbProxy.IsOpened() == false) {
				_dbProxy.Open(_dbProxy.dbPath);
			}
			// Always return DB proxy.
			return _dbProxy;
		}

		/// <summary>
		/// Unload data.
		/// </summary>
		public override void Unload()
		{
			// Nulling after Dispose lets the getters re-prepare on next use instead of returning a
			// freed statement.
			if (_indexedSelectQuery_caravanData_eventId != null) {
				_indexedSelectQuery_caravanData_eventId.Dispose();
				_indexedSelectQuery_caravanData_eventId = null;
			}
			if (_indexedSelectQuery_caravanData_eventId_dateOrder != null) {
				_indexedSelectQuery_caravanData_eventId_dateOrder.Dispose();
				_indexedSelectQuery_caravanData_eventId_dateOrder = null;
			}
			if (_indexedSelectQuery_caravanMainIdol_mainIdol != null) {
				_indexedSelectQuery_caravanMainIdol_mainIdol.Dispose();
				_indexedSelectQuery_caravanMainIdol_mainIdol = null;
			}
			// Table objects unload after the statements are gone, matching the campaign wrapper's
			// order.
			if (masterCaravanData != null) {
				masterCaravanData.Unload();
			}
			if (masterCaravanMainIdol != null) {
				masterCaravanMainIdol.Unload();
			}
		}

		/// <summary>
		/// Raw SQL query.
		/// </summary>
		/// <param name="sql">SQL.</param>
		/// <returns>Query.</returns>
		public override Query Query(string sql)
		{
			// Uncached; the caller disposes the returned Query.
			DBProxy proxy = _GetOpenedDBProxy();
			return proxy.Query(sql);
		}

		/// <summary>
		/// SELECT query with index (caravanData.eventId.)
		/// </summary>
		/// <returns>Select query.</returns>
		public PreparedQuery GetSelectQueryWithIndex_CaravanData_EventId()
		{
			if (_indexedSelectQuery_caravanData_eventId == null) {
				DBProxy proxy = _GetOpenedDBProxy();
				// No ORDER BY, so the days of an event come back in whatever order SQLite yields;
				// sort by date_order if order matters.
				_indexedSelectQuery_caravanData_eventId = proxy.PreparedQuery("SELECT `date`,`date_order`,`bonus_type` FROM `caravan_data` WHERE `event_id`=?;");
			}
			return _indexedSelectQuery_caravanData_eventId;
		}

		/// <summary>
		/// SELECT query with index (caravanData.eventId.dateOrder.)
		/// </summary>
		/// <returns>Select query.</returns>
		public PreparedQuery GetSelectQueryWithIndex_CaravanData_EventId_DateOrder()
		{
			if (_indexedSelectQuery_caravanData_eventId_dateOrder == null) {
				DBProxy proxy = _GetOpenedDBProxy();
				// Binds event_id then date_order; returns at most the rows for that one day of the
				// event.
				_indexedSelectQuery_caravanData_eventId_dateOrder = proxy.PreparedQuery("SELECT `date`,`bonus_type` FROM `caravan_data` WHERE `event_id`=? AND `date_order`=?;");
			}
			return _indexedSelectQuery_caravanData_eventId_dateOrder;
		}

		/// <summary>
		/// SELECT ALL query (caravanData.)
		/// </summary>
		/// <returns>Select query.</returns>
		public Query GetSelectAllQuery_CaravanData()
		{
			DBProxy proxy = _GetOpenedDBProxy();
			return proxy.Query("SELECT `event_id`,`date`,`date_order`,`bonus_type` FROM `caravan_data`;");
		}

		/// <summary>
		/// SELECT query with index (caravanMainIdol.mainIdol.)
		/// </summary>
		/// <returns>Select query.</returns>
		public PreparedQuery GetSelectQueryWithIndex_CaravanMainIdol_MainIdol()
		{
			if (_indexedSelectQuery_caravanMainIdol_mainIdol == null) {
				DBProxy proxy = _GetOpenedDBProxy();
				// One main idol may map to several events, so callers should step through every
				// row rather than read only the first.
				_indexedSelectQuery_caravanMainIdol_mainIdol = proxy.PreparedQuery("SELECT `event_id` FROM `caravan_main_idol` WHERE `main_idol`=?;");
			}
			return _indexedSelectQuery_caravanMainIdol_mainIdol;
		}

		/// <summary>
		/// SELECT ALL query (caravanMainIdol.)
		/// </summary>
		/// <returns>Select query.</returns>
		public Query GetSelectAllQuery_CaravanMainIdol()
		{
			DBProxy proxy = _GetOpenedDBProxy();
			// Fresh Query per call, not cached or freed by Unload.
			return proxy.Query("SELECT `event_id`,`main_idol` FROM `caravan_main_idol`;");
		}
	}
}
