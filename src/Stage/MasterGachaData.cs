/*
 * Holds the rows of the gacha_data table as GachaData objects and serves them either from an
 * SQLite database reached through MasterGachaDatabase or from rows already loaded into memory. The
 * database constructor starts with empty caches and fills them on demand. Get looks rows up by id,
 * and GetWithBaseId and GetListWithBaseId look them up by baseId. Every row read from the database
 * is checked against the id cache, so one id maps to one shared GachaData instance. The list
 * constructor parses all rows up front and leaves _db null, so later lookups only search memory,
 * and Unload empties the caches in database mode only.
 */
namespace Stage
{
	public class MasterGachaData : AbstractMasterData
	{
		/// <summary>
		/// 種別 (type): the values of GachaSelectDefine.eGachaType. scout is the friend-point
		/// (local) draw, item the ticket draw.
		/// </summary>
		public static class GachaType
		{
			public const int scout = (int)GachaSelectDefine.eGachaType.LocalGacha;
			public const int item = (int)GachaSelectDefine.eGachaType.TicketGacha;
			public const int platinum = (int)GachaSelectDefine.eGachaType.PlatinumGacha;
		}

		/// <summary>
		/// One row with no setters: each value is kept in an anti-cheat obscured type behind a
		/// read-only property, and the code below casts back to int where it compares or keys on a
		/// value.
		/// </summary>
		public class GachaData

		{
			public const int singleDrawNum = 1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _name;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _discription;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredByte _type;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredByte _typeDetail;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _source;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _multiDrawNum;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _startDate;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _endDate;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _singleCost;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _multiCost;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _baseId;

			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _extendId;

			/// <summary>
			/// Builds a row from a raw text record by fixed column index. Only indexes 0-5, 7, 9,
			/// 10, 18, 33, 46 and 47 are read, so the array needs at least 48 entries. int.Parse
			/// and byte.Parse throw on text that is not a number, and byte.Parse also throws for
			/// type values above 255.
			/// </summary>
			public GachaData(string[] @record)

			{
				this._id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[0]);
				this._name = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)@record[1];
				this._discription = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)@record[2];
				this._type = (CodeStage.AntiCheat.ObscuredTypes.ObscuredByte)byte.Parse(@record[3]);
				this._typeDetail = (CodeStage.AntiCheat.ObscuredTypes.ObscuredByte)byte.Parse(@record[4]);
				this._source = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)@record[5];
				this._multiDrawNum = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[7]);
				this._startDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)@record[9];
				this._endDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)@record[10];
				this._singleCost = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[18]);
				this._multiCost = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[33]);
				this._baseId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[46]);
				this._extendId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(@record[47]);
			}


			/// <summary>
			/// Used by the SQLite readers below; every argument has a default, so a row can be
			/// built from any leading subset of values.
			/// </summary>
			public GachaData(int id = 0, string name = "", string discription = "", byte type = 0, byte typeDetail = 0, string source = "", int multiDrawNum = 0, string startDate = "", string endDate = "", int singleCost = 0, int multiCost = 0, int baseId = 0, int extendId = 0)

			{
				this._id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
				this._name = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)name;
				this._discription = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)discription;
				this._type = (CodeStage.AntiCheat.ObscuredTypes.ObscuredByte)type;
				this._typeDetail = (CodeStage.AntiCheat.ObscuredTypes.ObscuredByte)typeDetail;
				this._source = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)source;
				this._multiDrawNum = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)multiDrawNum;
				this._startDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)startDate;
				this._endDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)endDate;
				this._singleCost = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)singleCost;
				this._multiCost = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)multiCost;
				this._baseId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)baseId;
				this._extendId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)extendId;
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id

			{
				get
				{
					return this._id;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString name

			{
				get
				{
					return this._name;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString discription

			{
				get
				{
					return this._discription;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredByte type

			{
				get
				{
					return this._type;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredByte typeDetail

			{
				get
				{
					return this._typeDetail;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString source

			{
				get
				{
					return this._source;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt multiDrawNum

			{
				get
				{
					return this._multiDrawNum;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString startDate

			{
				get
				{
					return this._startDate;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString endDate

			{
				get
				{
					return this._endDate;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt singleCost

			{
				get
				{
					return this._singleCost;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt multiCost

			{
				get
				{
					return this._multiCost;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt baseId

			{
				get
				{
					return this._baseId;
				}
			}


			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt extendId

			{
				get
				{
					return this._extendId;
				}
			}
		}
		public const string TABLE_NAME = "gacha_data";

		private MasterGachaDatabase _db;

		/// <summary>
		/// Set only by the list constructor; it selects the in-memory search paths and keeps Unload
		/// from clearing rows that have no other source.
		/// </summary>
		private bool _loadFromMemory;

		/// <summary>
		/// Ids the database returned no row for, so Get does not query them again; created on the
		/// first miss.
		/// </summary>
		private System.Collections.Generic.HashSet<int> _notFounds;

		/// <summary>
		/// Rows by id; in database mode the baseId lookups also add to it, so each id keeps a
		/// single instance.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, GachaData> _lazyPrimaryKeyDictionary;

		/// <summary>
		/// Lists per baseId built by GetListWithBaseId; empty lists are cached too.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<GachaData>> _dictionaryWithBaseId;


		public MasterGachaData(MasterGachaDatabase db) : base(db)

		{
			this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, GachaData>();
			this._dictionaryWithBaseId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<GachaData>>();
			this._db = db;
		}


		/// <summary>
		/// Parses each element of list, itself an ArrayList of strings, into the id cache; a
		/// repeated id makes Dictionary.Add throw. _db is never set here, so Get cannot query
		/// afterwards.
		/// </summary>
		public MasterGachaData(System.Collections.ArrayList list) : base(list)

		{
			this._lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, GachaData>(list.Count);
			this._dictionaryWithBaseId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<GachaData>>();
			for (int num = 0, max = list.Count; num < max; num++)
			{
				GachaData gachaData = new GachaData((string[])((System.Collections.ArrayList)list[num]).ToArray(typeof(string)));
				int id = (int)gachaData.id;
				this._lazyPrimaryKeyDictionary.Add(id, gachaData);
			}
			this._loadFromMemory = true;
		}


		/// <summary>
		/// Returns the cached row, else, in database mode, queries once and stores a hit in the id
		/// cache or a miss in _notFounds. A first Get(7) with no matching row queries and records
		/// 7; a second Get(7) finds 7 in _notFounds and returns null without a query. Without a
		/// database a cache miss returns null.
		/// </summary>
		public GachaData Get(int id)

		{
			int num = id;
			GachaData gachaData;
			if (!this._lazyPrimaryKeyDictionary.TryGetValue(num, out gachaData))
			{
				if (this._db != null)
				{
					if (this._notFounds == null || !this._notFounds.Contains(num))
					{
						gachaData = this._SelectOne(id);
						if (gachaData == null)
						{
							if (this._notFounds == null)
							{
								this._notFounds = new System.Collections.Generic.HashSet<int>();
							}
							this._notFounds.Add(num);
						}
						else
						{
							this._lazyPrimaryKeyDictionary.Add(num, gachaData);
						}
					}
				}
				else
				{
					gachaData = null;
				}
			}
			return gachaData;
		}


		/// <summary>
		/// The prepared query binds id as parameter 1 and selects the row without its id, so column
		/// 0 is name and the id passed in fills the id field. Returns null if the query is
		/// unavailable, binding fails or no row matches; only the first row is read.
		/// </summary>
		private GachaData _SelectOne(int id)

		{
			Sqlite3Plugin.PreparedQuery selectQuery_GachaData = this._db.GetSelectQuery_GachaData();
			if (selectQuery_GachaData == null)
			{
				return null;
			}
			if (!selectQuery_GachaData.BindInt(1, id))
			{
				return null;
			}
			GachaData result = null;
			if (selectQuery_GachaData.Step())
			{
				string name = selectQuery_GachaData.GetText(0);
				string description = selectQuery_GachaData.GetText(1);
				byte type = (byte)selectQuery_GachaData.GetInt(2);
				byte typeDetail = (byte)selectQuery_GachaData.GetInt(3);
				string source = selectQuery_GachaData.GetText(4);
				int multiDrawNum = selectQuery_GachaData.GetInt(5);
				string startDate = selectQuery_GachaData.GetText(6);
				string endDate = selectQuery_GachaData.GetText(7);
				int singleCost = selectQuery_GachaData.GetInt(8);
				int multiCost = selectQuery_GachaData.GetInt(9);
				int baseId = selectQuery_GachaData.GetInt(10);
				int extendId = selectQuery_GachaData.GetInt(11);
				result = new GachaData(id, name, description, type, typeDetail, source, multiDrawNum, startDate, endDate, singleCost, multiCost, baseId, extendId);
			}
			// Rewinds the shared prepared statement so the next call can bind and step it again.
			selectQuery_GachaData.Reset();
			return result;
		}


		/// <summary>
		/// In database mode this queries on every call and keeps only the first row returned,
		/// swapping it for an already cached instance with the same id so callers get the object
		/// Get would return; misses are not recorded in _notFounds. In memory mode it scans the id
		/// cache and returns the first row with a matching baseId that enumeration reaches.
		/// </summary>
		public GachaData GetWithBaseId(int baseId)

		{
			GachaData gachaData;
			if (this._db != null)
			{
				gachaData = this._SelectWithBaseId(baseId);
				if (gachaData != null)
				{
					int num = (int)gachaData.id;
					if (this._lazyPrimaryKeyDictionary.ContainsKey(num))
					{
						gachaData = this._lazyPrimaryKeyDictionary[num];
					}
					else
					{
						this._lazyPrimaryKeyDictionary.Add(num, gachaData);
					}
				}
			}
			else
			{
				gachaData = null;
				if (this._loadFromMemory)
				{
					foreach (System.Collections.Generic.KeyValuePair<int, GachaData> current in this._lazyPrimaryKeyDictionary)
					{
						if ((int)current.Value.baseId == baseId)
						{
							return current.Value;
						}
					}
				}
			}
			return gachaData;
		}


		private GachaData _SelectWithBaseId(int baseId)

		{
			Sqlite3Plugin.PreparedQuery selectQueryWithIndex_GachaData_BaseId = this._db.GetSelectQueryWithIndex_GachaData_BaseId();
			if (selectQueryWithIndex_GachaData_BaseId == null)
			{
				return null;
			}
			if (!selectQueryWithIndex_GachaData_BaseId.BindInt(1, baseId))
			{
				return null;
			}
			GachaData result = null;
			if (selectQueryWithIndex_GachaData_BaseId.Step())
			{
				result = this._CreateOrmByQueryResultWithBaseId(selectQueryWithIndex_GachaData_BaseId, baseId);
			}
			selectQueryWithIndex_GachaData_BaseId.Reset();
			return result;
		}


		/// <summary>
		/// Each baseId's list is built once and cached, so later calls return the same List
		/// instance and callers share any change made to it. In memory mode it filters the id
		/// cache. In database mode a query that cannot be prepared or bound yields a new empty list
		/// that is not cached, so the next call tries again, while a query with no rows caches an
		/// empty list.
		/// </summary>
		public System.Collections.Generic.List<GachaData> GetListWithBaseId(int baseId)

		{
			int key = baseId;
			if (!this._dictionaryWithBaseId.ContainsKey(key))
			{
				if (this._loadFromMemory)
				{
					System.Collections.Generic.List<GachaData> list = new System.Collections.Generic.List<GachaData>();
					foreach (System.Collections.Generic.KeyValuePair<int, GachaData> current in this._lazyPrimaryKeyDictionary)
					{
						if ((int)current.Value.baseId == baseId)
						{
							list.Add(current.Value);
						}
					}
					this._dictionaryWithBaseId.Add(key, list);
				}
				else
				{
					System.Collections.Generic.List<GachaData> selected = this._ListSelectWithBaseId(baseId);
					if (selected == null)
					{
						return new System.Collections.Generic.List<GachaData>();
					}
					this._dictionaryWithBaseId.Add(key, selected);
				}
			}
			return this._dictionaryWithBaseId[key];
		}


		/// <summary>
		/// Same lookup, but an empty result becomes null so callers can test for absence.
		/// </summary>
		public System.Collections.Generic.List<GachaData> MaybeListWithBaseId(int baseId)

		{
			System.Collections.Generic.List<GachaData> listWithBaseId = this.GetListWithBaseId(baseId);
			return (listWithBaseId.Count <= 0) ? null : listWithBaseId;
		}


		/// <summary>
		/// Collects every row for baseId, replacing each with the cached instance when its id is
		/// known and adding new ids to the id cache; returns null rather than an empty list when
		/// the query cannot be prepared or bound.
		/// </summary>
		private System.Collections.Generic.List<GachaData> _ListSelectWithBaseId(int baseId)

		{
			System.Collections.Generic.List<GachaData> list = new System.Collections.Generic.List<GachaData>();
			Sqlite3Plugin.PreparedQuery selectQueryWithIndex_GachaData_BaseId = this._db.GetSelectQueryWithIndex_GachaData_BaseId();
			if (selectQueryWithIndex_GachaData_BaseId == null)
			{
				return null;
			}
			if (!selectQueryWithIndex_GachaData_BaseId.BindInt(1, baseId))
			{
				return null;
			}
			while (selectQueryWithIndex_GachaData_BaseId.Step())
			{
				GachaData gachaData = this._CreateOrmByQueryResultWithBaseId(selectQueryWithIndex_GachaData_BaseId, baseId);
				int num = (int)gachaData.id;
				if (this._lazyPrimaryKeyDictionary.ContainsKey(num))
				{
					gachaData = this._lazyPrimaryKeyDictionary[num];
				}
				else
				{
					this._lazyPrimaryKeyDictionary.Add(num, gachaData);
				}
				list.Add(gachaData);
			}
			selectQueryWithIndex_GachaData_BaseId.Reset();
			return list;
		}


		/// <summary>
		/// Reads one row of the baseId query, where id is column 0 and baseId is not selected, so
		/// the bound baseId fills that field and extendId sits in column 11.
		/// </summary>
		private GachaData _CreateOrmByQueryResultWithBaseId(Sqlite3Plugin.PreparedQuery query, int baseId)

		{
			int id = query.GetInt(0);
			string name = query.GetText(1);
			string description = query.GetText(2);
			byte type = (byte)query.GetInt(3);
			byte typeDetail = (byte)query.GetInt(4);
			string source = query.GetText(5);
			int multiDrawNum = query.GetInt(6);
			string startDate = query.GetText(7);
			string endDate = query.GetText(8);
			int singleCost = query.GetInt(9);
			int multiCost = query.GetInt(10);
			int extendId = query.GetInt(11);
			return new GachaData(id, name, description, type, typeDetail, source, multiDrawNum, startDate, endDate, singleCost, multiCost, baseId, extendId);
		}


		/// <summary>
		/// Clears both caches in database mode so rows are read again on demand; rows loaded from
		/// memory are kept.
		/// </summary>
		public override void Unload()

		{
			if (!this._loadFromMemory)
			{
				this._lazyPrimaryKeyDictionary.Clear();
				this._dictionaryWithBaseId.Clear();
			}
		}
	}
}
