using System;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace Sqlite3Plugin {
	/// <summary>
	/// One SQLite database file. Open reads it, OpenWritable reads and writes it (creating it if
	/// missing). dbPath keeps the last path given to Open, so a closed proxy can be opened again on it.
	/// Statements are made with PreparedQuery (bound with '?') and Query (no parameters).
	/// </summary>
	public class DBProxy : IDisposable {
		private SqliteConnection _connection;

		public string dbPath { get; private set; }

		public bool Open(string path) {
			return _Open(path, SqliteOpenMode.ReadOnly);
		}

		public bool OpenWritable(string path) {
			return _Open(path, SqliteOpenMode.ReadWriteCreate);
		}

		private bool _Open(string path, SqliteOpenMode mode) {
			CloseDB();
			dbPath = path;
			if (string.IsNullOrEmpty(path)) {
				return false;
			}
			var builder = new SqliteConnectionStringBuilder();
			builder.DataSource = path;
			builder.Mode = mode;
			builder.Pooling = false;
			var connection = new SqliteConnection(builder.ToString());
			try {
				connection.Open();
			} catch (SqliteException) {
				connection.Dispose();
				return false;
			}
			_connection = connection;
			return true;
		}

		public bool IsOpened() {
			return _connection != null;
		}

		public void CloseDB() {
			if (_connection != null) {
				_connection.Dispose();
				_connection = null;
			}
		}

		public void Dispose() {
			CloseDB();
		}

		/// <summary>
		/// A statement whose '?' are bound by BindInt/BindText/BindBlob (first '?' is 1).
		/// Over no statement (Step gives no row) when the database is not open or the SQL does not prepare.
		/// </summary>
		public PreparedQuery PreparedQuery(string sql) {
			return new PreparedQuery(_Prepare(sql));
		}

		/// <summary>
		/// A statement without parameters. Over no statement (Step gives no row) when the database is
		/// not open or the SQL does not prepare.
		/// </summary>
		public Query Query(string sql) {
			return new Query(_Prepare(sql));
		}

		public bool Exec(string sql) {
			if (_connection == null) {
				return false;
			}
			return raw.sqlite3_exec(_connection.Handle, sql) == raw.SQLITE_OK;
		}

		public bool Begin() {
			return Exec("BEGIN TRANSACTION;");
		}

		public bool Commit() {
			return Exec("COMMIT TRANSACTION;");
		}

		public bool Rollback() {
			return Exec("ROLLBACK TRANSACTION;");
		}

		private sqlite3_stmt _Prepare(string sql) {
			if (_connection == null) {
				return null;
			}
			sqlite3_stmt stmt;
			if (raw.sqlite3_prepare_v2(_connection.Handle, sql, out stmt) != raw.SQLITE_OK) {
				if (stmt != null) {
					stmt.Dispose();
				}
				return null;
			}
			return stmt;
		}
	}
}
