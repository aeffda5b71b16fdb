/*
 * Gives read access to rows of the premium_sc_detail table, keyed by item ID; each row is an item
 * ID, a jewel shop ID and a number of usable days. Built from a database handle, an instance
 * fetches rows by query and caches them. Built from an ArrayList of string rows, it parses them
 * all up front and searches them in memory. Found rows are stored in one dictionary keyed by item
 * ID, and lookups by jewel shop ID reuse those cached objects. Unload clears the caches only in
 * database mode.
 */
namespace Stage
{

// ----------------------------------------
// MasterPremiumScDetail.PremiumScDetail : ORMでselectした結果を保持するレコードクラス
// ----------------------------------------


// プレミアム5商品詳細テーブル
/**
 * マスターデータ テーブル名:premium_sc_detail
 * プレミアム5商品詳細テーブル
 */
public class MasterPremiumScDetail : AbstractMasterData {

	public const string TABLE_NAME = "premium_sc_detail";

	/// <summary>
	/// Row object whose three columns are set by the constructors and exposed through read-only
	/// properties.
	/// </summary>
	public class PremiumScDetail {
		/**
		 * アイテムID
		 * NOT NULL
		 * DEFAULT:
		 * min:
		 * max:
		 */
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _itemId;

		/**
		 * 宝石ショップID
		 * NOT NULL
		 * DEFAULT:
		 * min:
		 * max:
		 */
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _jewelShopId;

		/**
		 * 利用可能日数
		 * NOT NULL
		 * DEFAULT:
		 * min:
		 * max:
		 */
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _usePeriodDay;

		/// <summary>
		/// Expects columns in the order item ID, jewel shop ID, usable days; int.Parse throws on a
		/// blank or non-numeric field.
		/// </summary>
		public PremiumScDetail(string[] record) {
			_itemId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[0]);
			_jewelShopId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[1]);
			_usePeriodDay = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[2]);
		}
		public PremiumScDetail(int itemId = 0, int jewelShopId = 0, int usePeriodDay = 0) {
			_itemId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)itemId;
			_jewelShopId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)jewelShopId;
			_usePeriodDay = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)usePeriodDay;
		}

		/** アイテムID */
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt itemId { get { return _itemId; } }

		/** 宝石ショップID */
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt jewelShopId { get { return _jewelShopId; } }

		/** 利用可能日数 */
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt usePeriodDay { get { return _usePeriodDay; } }
	}

	// ----------------------------------------
	// MasterPremiumScDetail : AbstractMasterDataを継承したマスタークラス
	// ----------------------------------------

	private MasterGachaDatabase _db;
	private bool _loadFromMemory = false;
	/// <summary>
	/// Holds item IDs the database reported as absent, so Get does not query them again; Unload
	/// does not clear it.
	/// </summary>
	private System.Collections.Generic.HashSet<int> _notFounds;

	/// <summary>
	/// Row cache keyed directly by item ID.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, PremiumScDetail> _lazyPrimaryKeyDictionary;
	private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<PremiumScDetail>> _dictionaryWithJewelShopId;

	/** コンストラクタ */
	public MasterPremiumScDetail(MasterGachaDatabase db) : base(db) {
		_lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, PremiumScDetail>();
		_dictionaryWithJewelShopId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<PremiumScDetail>>();

		_db = db;
	}
	/// <summary>
	/// A repeated item ID among the rows makes Dictionary.Add throw; _db stays null, so every later
	/// lookup sees only these rows.
	/// </summary>
	public MasterPremiumScDetail(System.Collections.ArrayList list) : base(list) {
		_lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<int, PremiumScDetail>(list.Count);
		_dictionaryWithJewelShopId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<PremiumScDetail>>();

		int recordMax = list.Count;
		for (int i = 0; i < recordMax; ++i) {
			PremiumScDetail orm = new PremiumScDetail((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
			int key = (int)orm.itemId;
			_lazyPrimaryKeyDictionary.Add(key, orm);
		}

		_loadFromMemory = true;
	}

	/** 主キー検索（遅延ロード） */
	public PremiumScDetail Get(int itemId) {
		int key = itemId;
		PremiumScDetail orm;
		// Lookups check the cache first; in database mode they then check _notFounds and finally
		// run one query, caching a found row and recording a miss.
		if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out orm)) {
			if (_db == null) {
				orm = null;
				if (_loadFromMemory) return null;
			} else {
				if (_notFounds != null && _notFounds.Contains(key)) return null;
				orm = _SelectOne(itemId);
				if (orm == null) {
					if (_notFounds == null)	_notFounds = new System.Collections.Generic.HashSet<int>();
					_notFounds.Add(key);
				} else {
					_lazyPrimaryKeyDictionary.Add(key, orm);
				}
			}
		}
		return orm;
	}

	private PremiumScDetail _SelectOne(
		int itemId
	) {
		// Item ID is bound to parameter 1; result columns 0 and 1 are the jewel shop ID and the
		// usable days.
		Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_PremiumScDetail();
		if (query == null) return null;
		if (!query.BindInt(1, itemId)) return null;
		PremiumScDetail orm = null;
		if (query.Step()) {
			int jewelShopId = query.GetInt(0);
			int usePeriodDay = query.GetInt(1);
			orm = new PremiumScDetail(
				itemId, 
				jewelShopId, 
				usePeriodDay
			);
		} else {
		}
		query.Reset();
		return orm;
	}

	/// <summary>
	/// In list mode this returns the first match in dictionary enumeration order. In database mode
	/// it returns the first row of the jewel-shop index query, or the already cached object for
	/// that item ID.
	/// </summary>
	public PremiumScDetail GetWithJewelShopId(int jewelShopId) {
		PremiumScDetail orm;
		if (_db == null) {
			orm = null;
			if (_loadFromMemory) {
				foreach (System.Collections.Generic.KeyValuePair<int, PremiumScDetail> pair in _lazyPrimaryKeyDictionary) {
					if ((int)pair.Value.jewelShopId == jewelShopId) {
						return pair.Value;
					}
				}
			}
		} else {
			orm = _SelectWithJewelShopId(jewelShopId);
			if (orm != null) {
				int key = (int)orm.itemId;
				if (_lazyPrimaryKeyDictionary.ContainsKey(key)) {
					orm = _lazyPrimaryKeyDictionary[key];
				} else {
					_lazyPrimaryKeyDictionary.Add(key, orm);
				}
			}
		}

		return orm;
	}

	private PremiumScDetail _SelectWithJewelShopId(int jewelShopId) {
		// Only the first result row is read; Reset prepares the query for reuse.
		Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_PremiumScDetail_JewelShopId();
		if (query == null) return null;
		if (!query.BindInt(1, jewelShopId)) return null;

		PremiumScDetail orm = null;
		if (query.Step()) {
			orm = _CreateOrmByQueryResultWithJewelShopId(query, jewelShopId);
		}
		query.Reset();

		return orm;
	}

	/// <summary>
	/// In list mode the list comes from scanning every cached row; in database mode it comes from
	/// the index query.
	/// </summary>
	public System.Collections.Generic.List<PremiumScDetail> GetListWithJewelShopId(int jewelShopId) {
		int key1 = jewelShopId;
		// Empty lists are cached too. A null from a failed query is not cached, so a later
		// call tries the query again.
		if (!_dictionaryWithJewelShopId.ContainsKey(key1)) {
			if (_loadFromMemory) {
				System.Collections.Generic.List<PremiumScDetail> list = new System.Collections.Generic.List<PremiumScDetail>();
				foreach (System.Collections.Generic.KeyValuePair<int, PremiumScDetail> pair in _lazyPrimaryKeyDictionary) {
					if ((int)pair.Value.jewelShopId == jewelShopId) {
						list.Add(pair.Value);
					}
				}
				_dictionaryWithJewelShopId.Add(key1, list);
			} else {
				System.Collections.Generic.List<PremiumScDetail> list = _ListSelectWithJewelShopId(jewelShopId);
				if (list == null) return null;
				_dictionaryWithJewelShopId.Add(key1, list);
			}
		}
		return _dictionaryWithJewelShopId[key1];
	}
	/// <summary>
	/// Returns null both for no matches and for a failed query.
	/// </summary>
	public System.Collections.Generic.List<PremiumScDetail> MaybeListWithJewelShopId(int jewelShopId) {
		System.Collections.Generic.List<PremiumScDetail> list = GetListWithJewelShopId(jewelShopId);
		return (list != null && list.Count > 0) ? list : null;
	}

	/// <summary>
	/// Each matching row is checked against the row cache. An item ID that is already cached goes
	/// into the list as its existing object, and a new item ID is cached.
	/// </summary>
	private System.Collections.Generic.List<PremiumScDetail> _ListSelectWithJewelShopId(int jewelShopId) {
		System.Collections.Generic.List<PremiumScDetail> list = new System.Collections.Generic.List<PremiumScDetail>();
		Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_PremiumScDetail_JewelShopId();
		if (query == null) return null;
		if (!query.BindInt(1, jewelShopId)) return null;

		while (query.Step()) {
			PremiumScDetail orm = _CreateOrmByQueryResultWithJewelShopId(query, jewelShopId);
			int key = (int)orm.itemId;
			if (_lazyPrimaryKeyDictionary.ContainsKey(key)) {
				orm = _lazyPrimaryKeyDictionary[key];		
			} else {
				_lazyPrimaryKeyDictionary.Add(key, orm);		
			}
			list.Add(orm);
		}
		query.Reset();

		return list;
	}

	/// <summary>
	/// For the jewel-shop index query, column 0 is the item ID and column 1 the usable days; the
	/// jewel shop ID comes from the argument.
	/// </summary>
	private PremiumScDetail _CreateOrmByQueryResultWithJewelShopId(Sqlite3Plugin.PreparedQuery query, int jewelShopId) {
		int itemId = query.GetInt(0);
		int usePeriodDay = query.GetInt(1);
		PremiumScDetail orm = new PremiumScDetail(
			itemId, 
			jewelShopId, 
			usePeriodDay
		);

		return orm;
	}

	/// <summary>
	/// In database mode this clears both caches so rows are queried again. Rows loaded from a list
	/// are kept, and _notFounds is left as is.
	/// </summary>
	public override void Unload() {
		if (!_loadFromMemory) {
			// レコードのディクショナリ
			_lazyPrimaryKeyDictionary.Clear();

			// インデックス検索用のディクショナリ
			_dictionaryWithJewelShopId.Clear();
		}
	}
}
} // end namespace
