/*
 * Serves read-only rows of the jewel_shop table as JewelShop objects, either queried on demand
 * from a MasterShopDatabase or parsed all at once from an ArrayList of string records. In database
 * mode, Get and GetWithViewValue read single rows and add them to _lazyPrimaryKeyDictionary. In
 * that mode the dictionary property loads every remaining row on first access, and Unload empties
 * the cache so later reads go back to the database. In list mode every row is parsed in the
 * constructor, the cache is never cleared, and no lookup touches a database. Both modes share one
 * id-keyed dictionary, so once a row is stored every lookup returns that same instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sqlite3Plugin;

namespace Stage
{
	/// <summary>
	/// JewelShop
	/// </summary>
	public class MasterJewelShop : AbstractMasterData
	{
		public const string TABLE_NAME = "jewel_shop";

		/// <summary>
		/// Source for on-demand queries; it stays null in list mode, and that null is how Get and
		/// GetWithViewValue tell the two modes apart.
		/// </summary>
		private MasterShopDatabase _db;
		/// <summary>
		/// True only in list mode; it keeps Unload from clearing entries that have no database to
		/// be reloaded from, and it lets GetWithViewValue scan memory instead.
		/// </summary>
		private bool _loadFromMemory;
		/// <summary>
		/// Set once every row is in the dictionary, so the dictionary getter skips the full-table
		/// load; Unload resets it in database mode.
		/// </summary>
		private bool _preloaded;
		/// <summary>
		/// Ids that Get already looked up without finding a row, so a repeated miss skips the
		/// query; the set is created on the first miss and Unload does not clear it.
		/// </summary>
		private System.Collections.Generic.HashSet<int> _notFounds;

		/// <summary>
		/// Id-keyed cache shared by all lookups; in database mode it fills gradually, in list mode
		/// it is complete from construction.
		/// </summary>
		private Dictionary<int, JewelShop> _lazyPrimaryKeyDictionary;

		/// <summary>
		/// Initiailize
		/// </summary>
		/// <param name="db">MasterShopDatabase</param>
		public MasterJewelShop(MasterShopDatabase db)
			: base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, JewelShop>();
			_db = db;
		}

		/// <summary>
		/// Initiailize
		/// </summary>
		/// <param name="list">ArrayList</param>
		public MasterJewelShop(ArrayList list)
			: base(list)
		{
			// Presized to the record count because every record is added in the loop below.
			_lazyPrimaryKeyDictionary = new Dictionary<int, JewelShop>(list.Count);
			for (int i = 0, j = list.Count; i < j; ++i)
			{
				// Each list element is itself an ArrayList of string fields, converted to string[]
				// for the record constructor; ArrayList.ToArray throws InvalidCastException if an
				// element cannot be stored as a string.
				var s = new JewelShop((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				var key = (int)s.id;
				// Add throws on a duplicate id, so two records with the same id make the whole
				// construction fail.
				_lazyPrimaryKeyDictionary.Add(key, s);
			}
			_loadFromMemory = true;
			// Marking the table preloaded keeps the dictionary getter from calling
			// _ForcePreloadAllEntries, which would query through the null _db.
			_preloaded = true;
		}



		/// <summary>
		/// 表に含まれているエントリの辞書
		/// </summary>
		public Dictionary<int, JewelShop> dictionary
		{
			get
			{
				// In database mode the first access loads the whole table; entries already cached
				// by Get or GetWithViewValue are kept as they are.
				if (!_preloaded)
				{
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		/// <summary>
		/// IDで検索
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>結果</returns>
		public JewelShop Get(int id)
		{
            var primaryKey = id;
			JewelShop entry;
			// A cached hit returns at once; in list mode a miss stops here and returns null
			// because _db is null.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(primaryKey, out entry))
			{
				if (_db != null)
				{
					// An id remembered as missing returns null without querying again.
					if (_notFounds == null || !_notFounds.Contains(primaryKey))
					{
						// entry is null after the failed TryGetValue, so when the query also finds
						// nothing the method returns null.
						entry = _SelectOne(id);
						if (entry == null)
						{
							if (_notFounds == null)
							{
								_notFounds = new System.Collections.Generic.HashSet<int>();
							}
							_notFounds.Add(primaryKey);
						}
						else
						{
							_lazyPrimaryKeyDictionary.Add(primaryKey, entry);
						}
					}
				}
			}
			return entry;
		}

		/// <summary>
		/// Reads one row by primary key through the prepared query from MasterShopDatabase. The id
		/// is bound as parameter 1 and is not among the result columns, so name is column 0 and the
		/// 22 columns end with buyItemPresentSetFlag3 at 21. Returns null when no query is
		/// available, binding fails or no row matches.
		/// </summary>
		private JewelShop _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_JewelShop();
			if (query == null)
			{
				return null;
			}
			
			var bindResult = query.BindInt(1, id);
			if (!bindResult)
			{
				return null;
			}

			JewelShop entry = null;
			// Only the first matching row is read.
			if (query.Step())
			{
				var id_final = id;
				var name = query.GetText(0);
				var discription = query.GetText(1);
				var viewType = query.GetInt(2);
				var viewValue = query.GetInt(3);
				var startDate = query.GetText(4);
				var endDate = query.GetText(5);
				var closeDate = query.GetText(6);
				var paymentOnlyFlag = query.GetInt(7);
				var jewelNum = query.GetInt(8);
				var maxBuyNum = query.GetInt(9);
				var buyItemType1 = query.GetInt(10);
				var buyItemId1 = query.GetInt(11);
				var buyItemValue1 = query.GetInt(12);
				var buyItemPresentSetFlag1 = query.GetInt(13);
				var buyItemType2 = query.GetInt(14);
				var buyItemId2 = query.GetInt(15);
				var buyItemValue2 = query.GetInt(16);
				var buyItemPresentSetFlag2 = query.GetInt(17);
				var buyItemType3 = query.GetInt(18);
				var buyItemId3 = query.GetInt(19);
				var buyItemValue3 = query.GetInt(20);
				var buyItemPresentSetFlag3 = query.GetInt(21);
				entry = new JewelShop(id: id_final, name: name, discription: discription, viewType: viewType, viewValue: viewValue, startDate: startDate, endDate: endDate, closeDate: closeDate, paymentOnlyFlag: paymentOnlyFlag, jewelNum: jewelNum, maxBuyNum: maxBuyNum, buyItemType1: buyItemType1, buyItemId1: buyItemId1, buyItemValue1: buyItemValue1, buyItemPresentSetFlag1: buyItemPresentSetFlag1, buyItemType2: buyItemType2, buyItemId2: buyItemId2, buyItemValue2: buyItemValue2, buyItemPresentSetFlag2: buyItemPresentSetFlag2, buyItemType3: buyItemType3, buyItemId3: buyItemId3, buyItemValue3: buyItemValue3, buyItemPresentSetFlag3: buyItemPresentSetFlag3);
			}
			// Reset lets the same prepared query be bound and stepped again by the next call.
			query.Reset();
			return entry;
		}



		/// <summary>
		/// Finds the entry whose viewValue equals the argument. In list mode it scans the cache and
		/// returns the first match in dictionary enumeration order. In database mode it always
		/// queries, even when a matching entry is already cached, and returns null when no row
		/// matches.
		/// </summary>
		public JewelShop GetWithViewValue(int viewValue)
		{
			if (_db == null)
			{
				if (_loadFromMemory)
				{
					foreach(var p in _lazyPrimaryKeyDictionary)
					{
						if (p.Value.viewValue == viewValue)
						{
							return p.Value;
						}
					}
				}
				return null; 
			}

			var entry = _SelectWithViewValue(viewValue);
			if (entry != null)
			{
				var key = (int)entry.id;
				// When the row's id is already cached, the cached instance is returned and the
				// freshly read copy is dropped, so callers of Get and GetWithViewValue share one
				// object per id.
				if (_lazyPrimaryKeyDictionary.ContainsKey(key))
				{
					entry = _lazyPrimaryKeyDictionary[key];
				}
				else
				{
					// Unlike Get, a viewValue that matches no row is not recorded in _notFounds,
					// so each such call queries again.
					_lazyPrimaryKeyDictionary.Add(key, entry);
				}
			}
			return entry;
		}

		/// <summary>
		/// Follows the same pattern as _SelectOne using the viewValue index query: bind parameter
		/// 1, step once, then reset the query for reuse.
		/// </summary>
		private JewelShop _SelectWithViewValue(int viewValue)
		{
			var query = _db.GetSelectQueryWithIndex_JewelShop_ViewValue();
			if (query == null)
			{
				return null;
			}
			
			var bindResult = query.BindInt(1, viewValue);
			if (!bindResult)
			{
				return null;
			}

			JewelShop entry = null;
			if (query.Step())
			{
				entry = _CreateOrmByQueryResultWithViewValue(query, viewValue);
			}
			query.Reset();
			return entry;
		}

		/// <summary>
		/// Builds a JewelShop from the current row of the viewValue query, whose result leaves out
		/// the viewValue column; the argument fills it instead. So id is column 0 and viewType 3,
		/// and from startDate (column 4) onward every index is one lower than in the select-all
		/// query.
		/// </summary>
		private JewelShop _CreateOrmByQueryResultWithViewValue(PreparedQuery query, int viewValue)
		{
			var id = query.GetInt(0);
			var name = query.GetText(1);
			var discription = query.GetText(2);
			var viewType = query.GetInt(3);
			var startDate = query.GetText(4);
			var endDate = query.GetText(5);
			var closeDate = query.GetText(6);
			var paymentOnlyFlag = query.GetInt(7);
			var jewelNum = query.GetInt(8);
			var maxBuyNum = query.GetInt(9);
			var buyItemType1 = query.GetInt(10);
			var buyItemId1 = query.GetInt(11);
			var buyItemValue1 = query.GetInt(12);
			var buyItemPresentSetFlag1 = query.GetInt(13);
			var buyItemType2 = query.GetInt(14);
			var buyItemId2 = query.GetInt(15);
			var buyItemValue2 = query.GetInt(16);
			var buyItemPresentSetFlag2 = query.GetInt(17);
			var buyItemType3 = query.GetInt(18);
			var buyItemId3 = query.GetInt(19);
			var buyItemValue3 = query.GetInt(20);
			var buyItemPresentSetFlag3 = query.GetInt(21);
			return new JewelShop(id: id, name: name, discription: discription, viewType: viewType, viewValue: viewValue, startDate: startDate, endDate: endDate, closeDate: closeDate, paymentOnlyFlag: paymentOnlyFlag, jewelNum: jewelNum, maxBuyNum: maxBuyNum, buyItemType1: buyItemType1, buyItemId1: buyItemId1, buyItemValue1: buyItemValue1, buyItemPresentSetFlag1: buyItemPresentSetFlag1, buyItemType2: buyItemType2, buyItemId2: buyItemId2, buyItemValue2: buyItemValue2, buyItemPresentSetFlag2: buyItemPresentSetFlag2, buyItemType3: buyItemType3, buyItemId3: buyItemId3, buyItemValue3: buyItemValue3, buyItemPresentSetFlag3: buyItemPresentSetFlag3);
		}




		/// <summary>
		/// テーブル破棄 テーブルを使い終わった時に、任意のタイミングで呼び出すことが可能
		/// メモリに載せているエントリのみ破棄する
		/// 次に参照されたエントリが再度DatabaseからLoadされる
		/// </summary>
		override public void Unload ()
		{
			// List-mode data has no source to reload from, so only database mode clears.
			// _notFounds is left untouched, so ids remembered as missing still return null
			// afterwards.
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}

		/// <summary>
		/// Reads every row with the select-all query, whose 23 columns are the full row in order,
		/// with id at 0 and viewValue at 4. The using block disposes this query rather than
		/// resetting it.
		/// </summary>
		private void _ForcePreloadAllEntries()
		{
			using (var query = _db.GetSelectAllQuery_JewelShop()) {
				while(query.Step()) {
					var id = query.GetInt(0);
					var name = query.GetText(1);
					var discription = query.GetText(2);
					var viewType = query.GetInt(3);
					var viewValue = query.GetInt(4);
					var startDate = query.GetText(5);
					var endDate = query.GetText(6);
					var closeDate = query.GetText(7);
					var paymentOnlyFlag = query.GetInt(8);
					var jewelNum = query.GetInt(9);
					var maxBuyNum = query.GetInt(10);
					var buyItemType1 = query.GetInt(11);
					var buyItemId1 = query.GetInt(12);
					var buyItemValue1 = query.GetInt(13);
					var buyItemPresentSetFlag1 = query.GetInt(14);
					var buyItemType2 = query.GetInt(15);
					var buyItemId2 = query.GetInt(16);
					var buyItemValue2 = query.GetInt(17);
					var buyItemPresentSetFlag2 = query.GetInt(18);
					var buyItemType3 = query.GetInt(19);
					var buyItemId3 = query.GetInt(20);
					var buyItemValue3 = query.GetInt(21);
					var buyItemPresentSetFlag3 = query.GetInt(22);
					var key = id;
					var entry = new JewelShop(id: id, name: name, discription: discription, viewType: viewType, viewValue: viewValue, startDate: startDate, endDate: endDate, closeDate: closeDate, paymentOnlyFlag: paymentOnlyFlag, jewelNum: jewelNum, maxBuyNum: maxBuyNum, buyItemType1: buyItemType1, buyItemId1: buyItemId1, buyItemValue1: buyItemValue1, buyItemPresentSetFlag1: buyItemPresentSetFlag1, buyItemType2: buyItemType2, buyItemId2: buyItemId2, buyItemValue2: buyItemValue2, buyItemPresentSetFlag2: buyItemPresentSetFlag2, buyItemType3: buyItemType3, buyItemId3: buyItemId3, buyItemValue3: buyItemValue3, buyItemPresentSetFlag3: buyItemPresentSetFlag3);
					// Entries already cached by Get or GetWithViewValue win over the fresh copies,
					// so instances that callers already hold remain the ones in the dictionary.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						_lazyPrimaryKeyDictionary.Add(key, entry);
					}
				}
			}
			// Set only after the loop, so if a read throws the flag stays false and the next
			// dictionary access retries the load.
			_preloaded = true;
		}
		

		/// <summary>
		///  JewelShop
		/// </summary>
		public class JewelShop
		{
			/// <summary>
			/// Each column is held in the CodeStage anti-cheat field type and exposed read-only
			/// through the matching property below.
			/// </summary>
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _name;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _discription;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _viewType;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _viewValue;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _startDate;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _endDate;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _closeDate;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _paymentOnlyFlag;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _jewelNum;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _maxBuyNum;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _buyItemType1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _buyItemId1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _buyItemValue1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _buyItemPresentSetFlag1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _buyItemType2;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _buyItemId2;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _buyItemValue2;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _buyItemPresentSetFlag2;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _buyItemType3;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _buyItemId3;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _buyItemValue3;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _buyItemPresentSetFlag3;

			/// <summary>
			/// Parses a string record in which fields 5 and 6 are skipped, so startDate comes from
			/// field 7 and the record needs at least 25 fields. int.Parse throws on a non-numeric
			/// field, and a short record throws IndexOutOfRangeException.
			/// </summary>
			public JewelShop(string[] record)
			{
				_id = int.Parse(record[0]);
				_name = record[1];
				_discription = record[2];
				_viewType = int.Parse(record[3]);
				_viewValue = int.Parse(record[4]);
				_startDate = record[7];
				_endDate = record[8];
				_closeDate = record[9];
				_paymentOnlyFlag = int.Parse(record[10]);
				_jewelNum = int.Parse(record[11]);
				_maxBuyNum = int.Parse(record[12]);
				_buyItemType1 = int.Parse(record[13]);
				_buyItemId1 = int.Parse(record[14]);
				_buyItemValue1 = int.Parse(record[15]);
				_buyItemPresentSetFlag1 = int.Parse(record[16]);
				_buyItemType2 = int.Parse(record[17]);
				_buyItemId2 = int.Parse(record[18]);
				_buyItemValue2 = int.Parse(record[19]);
				_buyItemPresentSetFlag2 = int.Parse(record[20]);
				_buyItemType3 = int.Parse(record[21]);
				_buyItemId3 = int.Parse(record[22]);
				_buyItemValue3 = int.Parse(record[23]);
				_buyItemPresentSetFlag3 = int.Parse(record[24]);
			}

			/// <summary>
			/// Every argument is optional, so an omitted string becomes empty and an omitted number
			/// zero; the database readers in this class pass every argument by name.
			/// </summary>
			public JewelShop(
				int id = default(int),
				string name = "",
				string discription = "",
				int viewType = default(int),
				int viewValue = default(int),
				string startDate = "",
				string endDate = "",
				string closeDate = "",
				int paymentOnlyFlag = default(int),
				int jewelNum = default(int),
				int maxBuyNum = default(int),
				int buyItemType1 = default(int),
				int buyItemId1 = default(int),
				int buyItemValue1 = default(int),
				int buyItemPresentSetFlag1 = default(int),
				int buyItemType2 = default(int),
				int buyItemId2 = default(int),
				int buyItemValue2 = default(int),
				int buyItemPresentSetFlag2 = default(int),
				int buyItemType3 = default(int),
				int buyItemId3 = default(int),
				int buyItemValue3 = default(int),
				int buyItemPresentSetFlag3 = default(int)
			)
			{
				_id = id;
				_name = name;
				_discription = discription;
				_viewType = viewType;
				_viewValue = viewValue;
				_startDate = startDate;
				_endDate = endDate;
				_closeDate = closeDate;
				_paymentOnlyFlag = paymentOnlyFlag;
				_jewelNum = jewelNum;
				_maxBuyNum = maxBuyNum;
				_buyItemType1 = buyItemType1;
				_buyItemId1 = buyItemId1;
				_buyItemValue1 = buyItemValue1;
				_buyItemPresentSetFlag1 = buyItemPresentSetFlag1;
				_buyItemType2 = buyItemType2;
				_buyItemId2 = buyItemId2;
				_buyItemValue2 = buyItemValue2;
				_buyItemPresentSetFlag2 = buyItemPresentSetFlag2;
				_buyItemType3 = buyItemType3;
				_buyItemId3 = buyItemId3;
				_buyItemValue3 = buyItemValue3;
				_buyItemPresentSetFlag3 = buyItemPresentSetFlag3;
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id
			{
				get { return _id;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString name
			{
				get { return _name;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString discription
			{
				get { return _discription;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt viewType
			{
				get { return _viewType;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt viewValue
			{
				get { return _viewValue;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString startDate
			{
				get { return _startDate;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString endDate
			{
				get { return _endDate;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString closeDate
			{
				get { return _closeDate;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt paymentOnlyFlag
			{
				get { return _paymentOnlyFlag;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt jewelNum
			{
				get { return _jewelNum;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt maxBuyNum
			{
				get { return _maxBuyNum;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt buyItemType1
			{
				get { return _buyItemType1;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt buyItemId1
			{
				get { return _buyItemId1;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt buyItemValue1
			{
				get { return _buyItemValue1;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt buyItemPresentSetFlag1
			{
				get { return _buyItemPresentSetFlag1;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt buyItemType2
			{
				get { return _buyItemType2;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt buyItemId2
			{
				get { return _buyItemId2;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt buyItemValue2
			{
				get { return _buyItemValue2;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt buyItemPresentSetFlag2
			{
				get { return _buyItemPresentSetFlag2;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt buyItemType3
			{
				get { return _buyItemType3;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt buyItemId3
			{
				get { return _buyItemId3;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt buyItemValue3
			{
				get { return _buyItemValue3;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt buyItemPresentSetFlag3
			{
				get { return _buyItemPresentSetFlag3;}
			}
		}
	}
}
