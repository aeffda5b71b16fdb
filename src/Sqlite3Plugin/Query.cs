using System;
using SQLitePCL;

namespace Sqlite3Plugin {
	/// <summary>
	/// A statement made by DBProxy. Step moves to the next row; the Get methods read a column of
	/// that row, the first column being 0. A NULL column reads as 0, null text or a null blob.
	/// </summary>
	public class Query : IDisposable {
		protected sqlite3_stmt _stmt;

		internal Query(sqlite3_stmt stmt) {
			_stmt = stmt;
		}

		public bool Step() {
			if (_stmt == null) {
				return false;
			}
			return raw.sqlite3_step(_stmt) == raw.SQLITE_ROW;
		}

		public int GetInt(int index) {
			return raw.sqlite3_column_int(_stmt, index);
		}

		public string GetText(int index) {
			if (IsNull(index)) {
				return null;
			}
			return raw.sqlite3_column_text(_stmt, index).utf8_to_string();
		}

		public byte[] GetBlob(int index) {
			if (IsNull(index)) {
				return null;
			}
			return raw.sqlite3_column_blob(_stmt, index).ToArray();
		}

		public bool IsNull(int index) {
			return raw.sqlite3_column_type(_stmt, index) == raw.SQLITE_NULL;
		}

		public void Dispose() {
			if (_stmt != null) {
				_stmt.Dispose();
				_stmt = null;
			}
		}
	}
}
