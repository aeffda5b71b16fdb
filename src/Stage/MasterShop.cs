/*
 * Serves rows of the shop table as Shop objects, using the same two modes as the jewel shop
 * master: on-demand loading from a MasterShopDatabase, or an ArrayList of string records parsed
 * entirely at construction. Get caches hits and remembers misses, the dictionary property loads
 * the rest of the table once, and Unload clears the cache only in database mode. ProductIdList
 * adds a cached array of store product ids built from the full dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sqlite3Plugin;

namespace Stage
{
	/// <summary>
	/// Shop
	/// </summary>
	public class MasterShop : AbstractMasterData
	{
		public const string TABLE_NAME = "shop";

		private MasterShopDatabase _db;
		private bool _loadFromMemory;
		private bool _preloaded;
		private System.Collections.Generic.HashSet<int> _notFounds;

		private Dictionary<int, Shop> _lazyPrimaryKeyDictionary;

		/// <summary>
		/// Built lazily by ProductIdList and kept across Unload, so it reflects the rows present at
		/// its first access.
		/// </summary>
		private string[] _productIdList;

		/// <summary>
		/// Initiailize
		/// </summary>
		/// <param name="db">MasterShopDatabase</param>
		public MasterShop(MasterShopDatabase db)
			: base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, Shop>();
			_db = db;
		}

		/// <summary>
		/// Initiailize
		/// </summary>
		/// <param name="list">ArrayList</param>
		public MasterShop(ArrayList list)
			: base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, Shop>(list.Count);
			for (int i = 0, j = list.Count; i < j; ++i)
			{
				var s = new Shop((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				var key = (int)s.id;
				_lazyPrimaryKeyDictionary.Add(key, s);
			}
			_loadFromMemory = true;
			// Marked preloaded so the dictionary getter never tries to query through the null _db.
			_preloaded = true;
		}



		/// <summary>
		/// 表に含まれているエントリの辞書
		/// </summary>
		public Dictionary<int, Shop> dictionary
		{
			get
			{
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
		public Shop Get(int id)
		{
            var primaryKey = id;
			Shop entry;
			if (!_lazyPrimaryKeyDictionary.TryGetValue(primaryKey, out entry))
			{
				if (_db != null)
				{
					if (_notFounds == null || !_notFounds.Contains(primaryKey))
					{
						// The result goes into the cache or, when null, into _notFounds, so each
						// id reaches the database once until the cache is cleared; remembered
						// misses persist even past Unload.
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
		/// The id is bound, not selected, so store_product_id is column 0 and free_jewel is column
		/// 5.
		/// </summary>
		private Shop _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_Shop();
			if (query == null)
			{
				return null;
			}
			
			var bindResult = query.BindInt(1, id);
			if (!bindResult)
			{
				return null;
			}

			Shop entry = null;
			if (query.Step())
			{
				var id_final = id;
				var store_product_id = query.GetText(0);
				var name = query.GetText(1);
				var text = query.GetText(2);
				var price = query.GetInt(3);
				var charge_jewel = query.GetInt(4);
				var free_jewel = query.GetInt(5);
				entry = new Shop(id: id_final, store_product_id: store_product_id, name: name, text: text, price: price, charge_jewel: charge_jewel, free_jewel: free_jewel);
			}
			// Reset readies the prepared query for the next lookup.
			query.Reset();
			return entry;
		}


		/// <summary>
		/// テーブル破棄 テーブルを使い終わった時に、任意のタイミングで呼び出すことが可能
		/// メモリに載せているエントリのみ破棄する
		/// 次に参照されたエントリが再度DatabaseからLoadされる
		/// </summary>
		override public void Unload ()
		{
			// Only database mode clears, since list-mode entries could not be reloaded.
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}

		private void _ForcePreloadAllEntries()
		{
			// The select-all columns start with id, so every other field sits one index later than
			// in _SelectOne.
			using (var query = _db.GetSelectAllQuery_Shop()) {
				while(query.Step()) {
					var id = query.GetInt(0);
					var store_product_id = query.GetText(1);
					var name = query.GetText(2);
					var text = query.GetText(3);
					var price = query.GetInt(4);
					var charge_jewel = query.GetInt(5);
					var free_jewel = query.GetInt(6);
					var key = id;
					var entry = new Shop(id: id, store_product_id: store_product_id, name: name, text: text, price: price, charge_jewel: charge_jewel, free_jewel: free_jewel);
					// A cached instance is kept in place of its fresh copy.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						_lazyPrimaryKeyDictionary.Add(key, entry);
					}
				}
			}
			_preloaded = true;
		}

		/// <summary>
		/// ストアの商品IDの一覧
		/// </summary>
		public string[] ProductIdList
		{
			get
			{
				if (_productIdList == null)
				{
					// Reading dictionary first loads the whole table in database mode. The array
					// is sized from that count and filled in dictionary enumeration order, one
					// product id per entry, with repeated values kept.
					_productIdList = new string[dictionary.Count];
					var index = 0;
					foreach (var p in dictionary)
					{
						_productIdList[index++] = p.Value.store_product_id;
					}
				}
				return _productIdList;
			}
		}
		

		/// <summary>
		/// Shop
		/// </summary>
		public class Shop
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _store_product_id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _name;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _text;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _price;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _charge_jewel;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _free_jewel;

			/// <summary>
			/// Expects at least 7 fields in the order id, store_product_id, name, text, price,
			/// charge_jewel, free_jewel; a non-numeric number field makes int.Parse throw.
			/// </summary>
			public Shop(string[] record)
			{
				_id = int.Parse(record[0]);
				_store_product_id = record[1];
				_name = record[2];
				_text = record[3];
				_price = int.Parse(record[4]);
				_charge_jewel = int.Parse(record[5]);
				_free_jewel = int.Parse(record[6]);
			}

			public Shop(
				int id = default(int),
				string store_product_id = "",
				string name = "",
				string text = "",
				int price = default(int),
				int charge_jewel = default(int),
				int free_jewel = default(int)
			)
			{
				_id = id;
				_store_product_id = store_product_id;
				_name = name;
				_text = text;
				_price = price;
				_charge_jewel = charge_jewel;
				_free_jewel = free_jewel;
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id
			{
				get { return _id;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString store_product_id
			{
				get { return _store_product_id;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString name
			{
				get { return _name;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString text
			{
				get { return _text;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt price
			{
				get { return _price;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt charge_jewel
			{
				get { return _charge_jewel;}
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt free_jewel
			{
				get { return _free_jewel;}
			}
		}
	}
}
