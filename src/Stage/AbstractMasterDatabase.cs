namespace Stage
{
	/// <summary>
	/// A group of master tables read from one SQLite file through a DBProxy. Each group class owns its
	/// tables and prepared statements: Unload releases them, Query runs a statement on its proxy.
	/// </summary>
	public abstract class AbstractMasterDatabase
	{
		public abstract void Unload();

		public abstract Sqlite3Plugin.Query Query(string sql);
	}
}
