using SQLitePCL;

namespace Sqlite3Plugin {
	/// <summary>
	/// A statement with '?' parameters, bound by position (the first '?' is 1). Reset rewinds it so it
	/// can be bound and stepped again; bound values stay until bound anew.
	/// </summary>
	public class PreparedQuery : Query {
		internal PreparedQuery(sqlite3_stmt stmt) : base(stmt) {
		}

		public bool BindInt(int index, int value) {
			return _stmt != null && raw.sqlite3_bind_int(_stmt, index, value) == raw.SQLITE_OK;
		}

		public bool BindText(int index, string value) {
			return _stmt != null && raw.sqlite3_bind_text(_stmt, index, value) == raw.SQLITE_OK;
		}

		public bool BindBlob(int index, byte[] value) {
			return _stmt != null && raw.sqlite3_bind_blob(_stmt, index, value) == raw.SQLITE_OK;
		}

		/// <summary>
		/// Runs a statement that returns no rows (INSERT, UPDATE...). True when it completed.
		/// </summary>
		public bool Exec() {
			if (_stmt == null) {
				return false;
			}
			return raw.sqlite3_step(_stmt) == raw.SQLITE_DONE;
		}

		public bool Reset() {
			if (_stmt == null) {
				return false;
			}
			return raw.sqlite3_reset(_stmt) == raw.SQLITE_OK;
		}
	}
}
