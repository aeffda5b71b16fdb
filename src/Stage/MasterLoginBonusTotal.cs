/*
 * Looks up cumulative login bonus rows by required day count, either from an in-memory list given
 * at construction or from the database on demand. When built from the database wrapper, Get caches
 * each row it finds and records each day count that has no row, so repeated lookups of the same
 * key run no new query. When built from a list, every row is loaded up front and no database is
 * kept, so Get answers only from that dictionary. Unload clears the cache only in the
 * database-backed mode.
 */
namespace Stage
{
	/// <description>
	/// 累計ログインボーナスマスタ
	/// </description>
	public class MasterLoginBonusTotal : AbstractMasterData
	{
		/// <summary>
		/// マスタのシリアライズ／テーブル定義:１つのレコード
		/// </summary>
		public class LoginBonusTotal
		{
			/// <summary>
			/// 必要ログイン数
			/// </summary>
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _days;

			/// <summary>
			/// 報酬value値
			/// </summary>
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardValue;

			/// <summary>
			/// 表示画像ファイル名
			/// </summary>
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _image;


			/// <summary>
			/// Builds a row from a raw record with fixed column positions: index 1 is the day
			/// count, index 4 the reward value, and index 8 the image name; int.Parse throws on
			/// non-numeric text, and a record shorter than 9 fields throws IndexOutOfRange.
			/// </summary>
			public LoginBonusTotal(string[] record)
			{
				this._days = int.Parse(record[1]);
				this._rewardValue = int.Parse(record[4]);
				this._image = record[8];
			}

			public LoginBonusTotal(int days = 0, int rewardValue = 0, string image = "")
			{
				this._days = days;
				this._rewardValue = rewardValue;
				this._image = image;
			}

			/// <summary>
			/// 必要ログイン数
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt days
			{
				get
				{
					return _days;
				}
			}

			/// <summary>
			/// 報酬value値
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardValue
			{
				get
				{
					return _rewardValue;
				}
			}

			/// <summary>
			/// 表示画像ファイル名
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString image
			{
				get
				{
					return _image;
				}
			}
		}

		public const string TABLE_NAME = "total_login_bonus";

		private MasterLoginDatabase _db = null;
		private bool _loadFromMemory = false;

		/// <summary>
		/// Day counts already queried with no matching row; it is created on the first miss, and
		/// Unload does not clear it.
		/// </summary>
		private System.Collections.Generic.HashSet<int> _notFounds = null;
		#region LazyLoad
		/// <summary>
		/// Lazy load cache.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, MasterLoginBonusTotal.LoginBonusTotal> _lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, MasterLoginBonusTotal.LoginBonusTotal>();
		#endregion
		
		#region Constructor
		public MasterLoginBonusTotal (MasterLoginDatabase db) : base (db)
		{
			this._db = db;
		}

		public MasterLoginBonusTotal(System.Collections.ArrayList list) : base (list)
		{
			// Sized to the list count, since every entry becomes one row.
			this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, MasterLoginBonusTotal.LoginBonusTotal>(list.Count);
			for (int i= 0, imax = list.Count; i < imax; i++){
				MasterLoginBonusTotal.LoginBonusTotal t = new MasterLoginBonusTotal.LoginBonusTotal((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
				// The day count is the key; a second row with the same day count makes Add throw,
				// so the list must not repeat one.
				int key = t.days;
				this._lazyPrimaryKeyDictionary.Add(key, t);

			}
			// Marks the list-backed mode: _db stays null here, so Get never reaches the database,
			// and Unload keeps this dictionary.
			this._loadFromMemory = true;
		}
		#endregion

		///
		/// <param name='days'>
		/// PRIMARY KEY
		/// </param>
		public MasterLoginBonusTotal.LoginBonusTotal Get(int days)
		{
			int index = days;
			MasterLoginBonusTotal.LoginBonusTotal ret = null;
			// A cache hit returns at once. On a miss, the day count is looked up in the database
			// and the outcome recorded, so for example a first Get(7) with no row adds 7 to
			// _notFounds and a second Get(7) returns null without querying.
			if (! this._lazyPrimaryKeyDictionary.TryGetValue(index, out ret)) {
					
				if (this._db == null) {
					ret = null; // not load.
				} else {
					// A known miss leaves ret null and skips the query.
					if (null != this._notFounds && this._notFounds.Contains(index)) {
					} else {
						ret = this._SelectOne(days);
						if (ret == null) {
							if (null == this._notFounds){
								this._notFounds = new System.Collections.Generic.HashSet<int>();
							}
							this._notFounds.Add(index);
						} else {
							this._lazyPrimaryKeyDictionary.Add(index, ret);
						}
					}
				}
			}
			return ret;
		}

		private MasterLoginBonusTotal.LoginBonusTotal _SelectOne(int days)
		{
			Sqlite3Plugin.PreparedQuery selectQuery = this._db.GetSelectQuery_LoginBonusTotal();
			if (selectQuery == null) {
				return null;
			}
			// Parameter positions start at 1, while result columns below start at 0.
			if (!selectQuery.BindInt(1, days)) {
				return null;
			}
			MasterLoginBonusTotal.LoginBonusTotal ret = null;
			if (selectQuery.Step()) {
				int _days = selectQuery.GetInt(0);
				string _image = selectQuery.GetText(1);
				// The bound day count becomes days, column 0 goes into the second constructor
				// argument and column 1 into image.
				ret = new MasterLoginBonusTotal.LoginBonusTotal(days, _days, _image);
			} else {
			}
			// Rewinds the shared cached statement so the next lookup can bind and step it again.
			selectQuery.Reset();
			return ret;
		}

		/// <summary>
		/// メモリを開放します。 
		/// </summary>
		public override void Unload()
		{
			// In the database-backed mode the cache is cleared and rows are fetched again on
			// demand; rows loaded from a list are kept, since they cannot be reloaded.
			if (!this._loadFromMemory) {
				this._lazyPrimaryKeyDictionary.Clear();
			}
		}
	}
}
