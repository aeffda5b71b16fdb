/*
 * Holds the gacha_rate rows, each identified by a gacha id and a step number, and serves them from
 * an SQLite database or from rows loaded into memory. The two ints are packed into one ulong,
 * gacha_id in the low 32 bits and step_num in the high 32, which keys both the row cache and the
 * set of known misses. The database constructor fills the cache on demand, while the list
 * constructor parses every row up front and leaves _db null. Get(int, int) does the lookup;
 * Get(ulong) and GetDictionary only convert their arguments and call it.
 */
namespace Stage
{
	public class MasterGachaRate : AbstractMasterData
	{
		/// <summary>
		/// One row of rates: eight integer rates in two sets plus name and name2, all held in
		/// obscured types; the rateX properties expose each integer divided by 100 as a float.
		/// </summary>
		public class GachaRate

		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _gacha_id;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _step_num;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rate_n;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rate_r;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rate_sr;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rate_ssr;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rate_n2;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rate_r2;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rate_sr2;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rate_ssr2;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _name;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _name2;

			/// <summary>
			/// Reads twelve text columns in order, so the array needs at least 12 entries; every
			/// column except the last two must parse as an int or int.Parse throws.
			/// </summary>
			public GachaRate(string[] @record)

			{
				this._gacha_id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[0]);
				this._step_num = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[1]);
				this._rate_n = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[2]);
				this._rate_r = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[3]);
				this._rate_sr = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[4]);
				this._rate_ssr = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[5]);
				this._rate_n2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[6]);
				this._rate_r2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[7]);
				this._rate_sr2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[8]);
				this._rate_ssr2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[9]);
				this._name = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)@record[10];
				this._name2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)@record[11];
			}


			public GachaRate(int gacha_id = 0, int step_num = 0, int rate_n = 0, int rate_r = 0, int rate_sr = 0, int rate_ssr = 0, int rate_n2 = 0, int rate_r2 = 0, int rate_sr2 = 0, int rate_ssr2 = 0, string name = "", string name2 = "")

			{
				this._gacha_id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)gacha_id;
				this._step_num = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)step_num;
				this._rate_n = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rate_n;
				this._rate_r = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rate_r;
				this._rate_sr = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rate_sr;
				this._rate_ssr = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rate_ssr;
				this._rate_n2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rate_n2;
				this._rate_r2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rate_r2;
				this._rate_sr2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rate_sr2;
				this._rate_ssr2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rate_ssr2;
				this._name = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)name;
				this._name2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)name2;
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt gacha_id

			{
				get
				{
					return this._gacha_id;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt step_num

			{
				get
				{
					return this._step_num;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rate_n

			{
				get
				{
					return this._rate_n;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rate_r

			{
				get
				{
					return this._rate_r;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rate_sr

			{
				get
				{
					return this._rate_sr;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rate_ssr

			{
				get
				{
					return this._rate_ssr;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rate_n2

			{
				get
				{
					return this._rate_n2;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rate_r2

			{
				get
				{
					return this._rate_r2;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rate_sr2

			{
				get
				{
					return this._rate_sr2;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rate_ssr2

			{
				get
				{
					return this._rate_ssr2;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString name

			{
				get
				{
					return this._name;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString name2

			{
				get
				{
					return this._name2;
				}
			}


			/// <summary>
			/// A stored _rate_n of 350 yields 3.5; the division is done in float, so results are
			/// not rounded to whole numbers.
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat rateN

			{
				get
				{
					return (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)((float)this._rate_n / 100f);
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat rateR

			{
				get
				{
					return (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)((float)this._rate_r / 100f);
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat rateSR

			{
				get
				{
					return (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)((float)this._rate_sr / 100f);
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat rateSSR

			{
				get
				{
					return (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)((float)this._rate_ssr / 100f);
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat rateN2

			{
				get
				{
					return (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)((float)this._rate_n2 / 100f);
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat rateR2

			{
				get
				{
					return (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)((float)this._rate_r2 / 100f);
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat rateSR2

			{
				get
				{
					return (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)((float)this._rate_sr2 / 100f);
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat rateSSR2

			{
				get
				{
					return (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)((float)this._rate_ssr2 / 100f);
				}
			}
		}
		public const string TABLE_NAME = "gacha_rate";

		private MasterGachaDatabase _db;

		private bool _loadFromMemory;

		/// <summary>
		/// Packed keys the database had no row for, so Get does not query them again; created on
		/// the first miss.
		/// </summary>
		private System.Collections.Generic.HashSet<ulong> _notFounds;

		/// <summary>
		/// Rows by packed key; see GetKey for the bit layout.
		/// </summary>
		private System.Collections.Generic.Dictionary<ulong, GachaRate> _lazyPrimaryKeyDictionary;


		public MasterGachaRate(MasterGachaDatabase db) : base(db)

		{
			this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<ulong, GachaRate>();
			this._db = db;
		}


		/// <summary>
		/// Parses every record up front and keys it by the packed pair; a repeated gacha_id and
		/// step_num pair makes Dictionary.Add throw. _db stays null, so later lookups only read
		/// this cache.
		/// </summary>
		public MasterGachaRate(System.Collections.ArrayList list) : base(list)

		{
			this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<ulong, GachaRate>(list.Count);
			for (int num = 0, max = list.Count; num < max; num++)
			{
				GachaRate gachaRate = new GachaRate((string[])((System.Collections.ArrayList)list[num]).ToArray(typeof(string)));
				ulong key = (ulong)((int)gachaRate.gacha_id) | ((ulong)((int)gachaRate.step_num) << 32);
				this._lazyPrimaryKeyDictionary.Add(key, gachaRate);
			}
			this._loadFromMemory = true;
		}


		/// <summary>
		/// Packs the pair: gacha_id 5 and step_num 2 give 5 | (2 &lt;&lt; 32) = 8589934597. The
		/// same layout keys the cache, so a value from here can be passed to Get(ulong).
		/// </summary>
		public ulong GetKey(int gacha_id, int step_num)

		{
			return (ulong)((long)gacha_id) | (ulong)((long)step_num << 32);
		}


		/// <summary>
		/// Reverses the packing: the low 32 bits give gacha_id and the high 32 give step_num, so
		/// 8589934597 becomes 5 and 2.
		/// </summary>
		public GachaRate Get(ulong key)

		{
			int gacha_id = (int)(key & (ulong)4294967295u);
			int step_num = (int)(key >> 32 & (ulong)4294967295u);
			return this.Get(gacha_id, step_num);
		}


		/// <summary>
		/// Returns the cached row, else, in database mode, queries once, caching a hit by packed
		/// key or recording a miss so repeated misses skip the query; without a database a cache
		/// miss returns null.
		/// </summary>
		public GachaRate Get(int gacha_id, int step_num)

		{
			ulong num = (ulong)gacha_id | ((ulong)step_num << 32);
			GachaRate gachaRate;
			if (!this._lazyPrimaryKeyDictionary.TryGetValue(num, out gachaRate))
			{
				if (this._db != null)
				{
					if (this._notFounds == null || !this._notFounds.Contains(num))
					{
						gachaRate = this._SelectOne(gacha_id, step_num);
						if (gachaRate == null)
						{
							if (this._notFounds == null)
							{
								this._notFounds = new System.Collections.Generic.HashSet<ulong>();
							}
							this._notFounds.Add(num);
						}
						else
						{
							this._lazyPrimaryKeyDictionary.Add(num, gachaRate);
						}
					}
				}
				else
				{
					gachaRate = null;
				}
			}
			return gachaRate;
		}


		/// <summary>
		/// The query binds gacha_id as parameter 1 and step_num as parameter 2 and selects only the
		/// rate and name columns, so column 0 is rate_n and the two bound values fill the key
		/// fields. Returns null when the query is unavailable, a bind fails or no row matches.
		/// </summary>
		private GachaRate _SelectOne(int gacha_id, int step_num)

		{
			Sqlite3Plugin.PreparedQuery selectQuery_GachaRate = this._db.GetSelectQuery_GachaRate();
			if (selectQuery_GachaRate == null)
			{
				return null;
			}
			if (!selectQuery_GachaRate.BindInt(1, gacha_id))
			{
				return null;
			}
			if (!selectQuery_GachaRate.BindInt(2, step_num))
			{
				return null;
			}
			GachaRate result = null;
			if (selectQuery_GachaRate.Step())
			{
				int rateN = selectQuery_GachaRate.GetInt(0);
				int rateR = selectQuery_GachaRate.GetInt(1);
				int rateSr = selectQuery_GachaRate.GetInt(2);
				int rateSsr = selectQuery_GachaRate.GetInt(3);
				int rateN2 = selectQuery_GachaRate.GetInt(4);
				int rateR2 = selectQuery_GachaRate.GetInt(5);
				int rateSr2 = selectQuery_GachaRate.GetInt(6);
				int rateSsr2 = selectQuery_GachaRate.GetInt(7);
				string name = selectQuery_GachaRate.GetText(8);
				string name2 = selectQuery_GachaRate.GetText(9);
				result = new GachaRate(gacha_id, step_num, rateN, rateR, rateSr, rateSsr, rateN2, rateR2, rateSr2, rateSsr2, name, name2);
			}
			// Rewinds the shared statement so the next lookup can bind it again.
			selectQuery_GachaRate.Reset();
			return result;
		}


		/// <summary>
		/// Empties the cache only in database mode, where rows can be read back on demand.
		/// </summary>
		public override void Unload()

		{
			if (!this._loadFromMemory)
			{
				this._lazyPrimaryKeyDictionary.Clear();
			}
		}
		
		/// <summary>
		/// Looks up by gacha id with step 0 unless a step is given; it only forwards to Get(int,
		/// int).
		/// </summary>
		public GachaRate GetDictionary(int gachaId, int stepId = 0)
		{
			return this.Get(gachaId, stepId);
		}
	}
}
