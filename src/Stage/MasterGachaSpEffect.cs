/*
 * Gives read access to rows of the gacha_sp_effect table, keyed by the pair of gacha ID and card
 * ID; each row is a gacha ID, a card ID and an effect type. An instance is built in one of two
 * ways. Built from a database handle, it fetches rows one query at a time and caches them. Built
 * from an ArrayList of string rows, it parses them all up front and searches them in memory. Rows
 * found by any lookup are stored in the primary-key dictionary. Later lookups of the same pair
 * reuse that cached object, and list lookups by gacha ID or card ID stay cached until Unload
 * clears them.
 */
namespace Stage
{

// ----------------------------------------
// MasterGachaSpEffect.GachaSpEffect : ORMでselectした結果を保持するレコードクラス
// ----------------------------------------


// ガチャSPエフェクトテーブル
/**
 * マスターデータ テーブル名:gacha_sp_effect
 * ガチャSPエフェクトテーブル
 */
public class MasterGachaSpEffect : AbstractMasterData {

	public const string TABLE_NAME = "gacha_sp_effect";

	/// <summary>
	/// Row object holding the three columns; they are set only by the constructors and exposed
	/// through read-only properties.
	/// </summary>
	public class GachaSpEffect {
		/**
		 * ガチャID
		 * NOT NULL
		 * DEFAULT:
		 * min:
		 * max:
		 */
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _gachaId;

		/**
		 * カードID
		 * NOT NULL
		 * DEFAULT:
		 * min:
		 * max:
		 */
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _cardId;

		/**
		 * ガチャエフェクトタイプ
		 * NOT NULL
		 * DEFAULT:
		 * min:
		 * max:
		 */
		protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _gachaEffectType;

		/// <summary>
		/// Expects columns in the order gacha ID, card ID, effect type; int.Parse throws on a blank
		/// or non-numeric field, and an array with fewer than three entries throws
		/// IndexOutOfRangeException.
		/// </summary>
		public GachaSpEffect(string[] record) {
			_gachaId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[0]);
			_cardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[1]);
			_gachaEffectType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[2]);
		}
		/// <summary>
		/// Used by the query paths, which read the columns themselves; an omitted argument becomes
		/// 0.
		/// </summary>
		public GachaSpEffect(int gachaId = 0, int cardId = 0, int gachaEffectType = 0) {
			_gachaId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)gachaId;
			_cardId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)cardId;
			_gachaEffectType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)gachaEffectType;
		}

		/** ガチャID */
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt gachaId { get { return _gachaId; } }

		/** カードID */
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt cardId { get { return _cardId; } }

		/** ガチャエフェクトタイプ */
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt gachaEffectType { get { return _gachaEffectType; } }
	}

	// ----------------------------------------
	// MasterGachaSpEffect : AbstractMasterDataを継承したマスタークラス
	// ----------------------------------------

	private MasterGachaDatabase _db;
	/// <summary>
	/// Set to true only by the list constructor; after that, a miss in the row cache is final and
	/// Unload keeps the rows.
	/// </summary>
	private bool _loadFromMemory = false;
	/// <summary>
	/// Holds keys the database reported as absent, so repeated misses in Get skip the query; it is
	/// created on the first miss and Unload does not clear it.
	/// </summary>
	private System.Collections.Generic.HashSet<ulong> _notFounds;

	/// <summary>
	/// Row cache keyed by the packed gacha ID/card ID pair; it holds every row in list mode and
	/// fills on demand in database mode.
	/// </summary>
	private System.Collections.Generic.Dictionary<ulong, GachaSpEffect> _lazyPrimaryKeyDictionary;
	/// <summary>
	/// Per-gacha-ID results of GetListWithGachaId, including empty lists.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<GachaSpEffect>> _dictionaryWithGachaId;
	private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<GachaSpEffect>> _dictionaryWithCardId;

	/** コンストラクタ */
	public MasterGachaSpEffect(MasterGachaDatabase db) : base(db) {
		_lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<ulong, GachaSpEffect>();
		_dictionaryWithGachaId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<GachaSpEffect>>();
		_dictionaryWithCardId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<GachaSpEffect>>();

		_db = db;
	}
	/// <summary>
	/// Each element of list must itself be an ArrayList of strings forming one row, and a repeated
	/// gacha ID/card ID pair makes Dictionary.Add throw; _db stays null, so later lookups see only
	/// these rows.
	/// </summary>
	public MasterGachaSpEffect(System.Collections.ArrayList list) : base(list) {
		_lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<ulong, GachaSpEffect>(list.Count);
		_dictionaryWithGachaId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<GachaSpEffect>>();
		_dictionaryWithCardId = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<GachaSpEffect>>();

		int recordMax = list.Count;
		for (int i = 0; i < recordMax; ++i) {
			GachaSpEffect orm = new GachaSpEffect((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
			// Gacha ID goes in the low 32 bits and card ID in the high 32 bits, the same layout as
			// GetKey; gacha 5 with card 2 gives 5 | (2 << 32) = 8589934597.
			ulong key = (ulong)(int)orm.gachaId | ((ulong)(int)orm.cardId << 32);
			_lazyPrimaryKeyDictionary.Add(key, orm);
		}

		_loadFromMemory = true;
	}

	/** 主キー検索用のキーを生成 */
	public ulong GetKey(int gachaId, int cardId) {
		// Example: GetKey(7, 3) = 7 | (3 << 32) = 12884901895, and Get(12884901895) splits it back
		// into 7 and 3.
		return (
			(ulong)gachaId | 
			((ulong)cardId << 32)
		);
	}

	/** 主キー検索（遅延ロード） */
	public GachaSpEffect Get(ulong key) {
		// 主キー分解
		int gachaId = (int)(key & 0xFFFFFFFF);
		// Shifting down and masking recovers the card ID that GetKey placed in the high half.
		int cardId = (int)((key >> 32) & 0xFFFFFFFF);

		return Get(gachaId, cardId);
	}

	public GachaSpEffect Get(
		int gachaId, 
		int cardId
	) {
		ulong key = (ulong)gachaId | ((ulong)cardId << 32); 
		GachaSpEffect orm;
		// Lookups check the row cache first; in database mode they then check _notFounds and
		// finally run one query, caching a found row and recording a miss.
		if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out orm)) {
			// Without a database only the row cache is consulted, so a miss returns null.
			if (_db == null) {
				orm = null;
				if (_loadFromMemory) return null;
			} else {
				if (_notFounds != null && _notFounds.Contains(key)) return null;
				orm = _SelectOne(gachaId, cardId);
				if (orm == null) {
					if (_notFounds == null)	_notFounds = new System.Collections.Generic.HashSet<ulong>();
					_notFounds.Add(key);
				} else {
					_lazyPrimaryKeyDictionary.Add(key, orm);
				}
			}
		}
		return orm;
	}

	private GachaSpEffect _SelectOne(
		int gachaId, 
		int cardId
	) {
		// Parameters 1 and 2 are bound to gacha ID and card ID, and result column 0 is read as the
		// effect type.
		Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_GachaSpEffect();
		if (query == null) return null;
		if (!query.BindInt(1, gachaId)) return null;
		if (!query.BindInt(2, cardId)) return null;
		GachaSpEffect orm = null;
		if (query.Step()) {
			int gachaEffectType = query.GetInt(0);
			orm = new GachaSpEffect(
				gachaId, 
				cardId, 
				gachaEffectType
			);
		} else {
		}
		// Reset lets the same prepared query be bound again by the next call.
		query.Reset();
		return orm;
	}

	/// <summary>
	/// In list mode this returns the first match in dictionary enumeration order. In database mode
	/// it returns the first row of the gacha-ID index query, or the already cached object for that
	/// pair. A miss here is not recorded in _notFounds.
	/// </summary>
	public GachaSpEffect GetWithGachaId(int gachaId) {
		GachaSpEffect orm;
		if (_db == null) {
			orm = null;
			if (_loadFromMemory) {
				foreach (System.Collections.Generic.KeyValuePair<ulong, GachaSpEffect> pair in _lazyPrimaryKeyDictionary) {
					if ((int)pair.Value.gachaId == gachaId) {
						return pair.Value;
					}
				}
			}
		} else {
			orm = _SelectWithGachaId(gachaId);
			if (orm != null) {
				ulong key = (ulong)(int)orm.gachaId | ((ulong)(int)orm.cardId << 32);
				if (_lazyPrimaryKeyDictionary.ContainsKey(key)) {
					orm = _lazyPrimaryKeyDictionary[key];
				} else {
					_lazyPrimaryKeyDictionary.Add(key, orm);
				}
			}
		}

		return orm;
	}

	private GachaSpEffect _SelectWithGachaId(int gachaId) {
		// Only the first result row of the gacha-ID index query is read.
		Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_GachaSpEffect_GachaId();
		if (query == null) return null;
		if (!query.BindInt(1, gachaId)) return null;

		GachaSpEffect orm = null;
		if (query.Step()) {
			orm = _CreateOrmByQueryResultWithGachaId(query, gachaId);
		}
		query.Reset();

		return orm;
	}

	/// <summary>
	/// The list is built once per gacha ID, and later calls return the same List instance from the
	/// cache.
	/// </summary>
	public System.Collections.Generic.List<GachaSpEffect> GetListWithGachaId(int gachaId) {
		int key1 = gachaId;
		if (!_dictionaryWithGachaId.ContainsKey(key1)) {
			// In list mode the result comes from scanning every cached row.
			if (_loadFromMemory) {
				System.Collections.Generic.List<GachaSpEffect> list = new System.Collections.Generic.List<GachaSpEffect>();
				foreach (System.Collections.Generic.KeyValuePair<ulong, GachaSpEffect> pair in _lazyPrimaryKeyDictionary) {
					if ((int)pair.Value.gachaId == gachaId) {
						list.Add(pair.Value);
					}
				}
				_dictionaryWithGachaId.Add(key1, list);
			} else {
				// _ListSelectWithGachaId returns null when the query or the binding fails. That
				// null is not cached, so a later call tries the query again.
				System.Collections.Generic.List<GachaSpEffect> list = _ListSelectWithGachaId(gachaId);
				if (list == null) return null;
				_dictionaryWithGachaId.Add(key1, list);
			}
		}
		return _dictionaryWithGachaId[key1];
	}
	/// <summary>
	/// Returns null for an empty list as well as for a failed query, so callers cannot tell the two
	/// apart.
	/// </summary>
	public System.Collections.Generic.List<GachaSpEffect> MaybeListWithGachaId(int gachaId) {
		System.Collections.Generic.List<GachaSpEffect> list = GetListWithGachaId(gachaId);
		return (list != null && list.Count > 0) ? list : null;
	}

	/// <summary>
	/// Each matching row is checked against the row cache. A pair that is already cached goes into
	/// the list as its existing object, and a new pair is cached.
	/// </summary>
	private System.Collections.Generic.List<GachaSpEffect> _ListSelectWithGachaId(int gachaId) {
		System.Collections.Generic.List<GachaSpEffect> list = new System.Collections.Generic.List<GachaSpEffect>();
		Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_GachaSpEffect_GachaId();
		if (query == null) return null;
		if (!query.BindInt(1, gachaId)) return null;

		while (query.Step()) {
			GachaSpEffect orm = _CreateOrmByQueryResultWithGachaId(query, gachaId);
			ulong key = (ulong)(int)orm.gachaId | ((ulong)(int)orm.cardId << 32);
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
	/// For the gacha-ID index query, column 0 is the card ID and column 1 the effect type; the
	/// gacha ID comes from the argument.
	/// </summary>
	private GachaSpEffect _CreateOrmByQueryResultWithGachaId(Sqlite3Plugin.PreparedQuery query, int gachaId) {
		int cardId = query.GetInt(0);
		int gachaEffectType = query.GetInt(1);
		GachaSpEffect orm = new GachaSpEffect(
			gachaId, 
			cardId, 
			gachaEffectType
		);

		return orm;
	}

	/// <summary>
	/// Works like GetWithGachaId but matches on card ID and uses the card-ID index query.
	/// </summary>
	public GachaSpEffect GetWithCardId(int cardId) {
		GachaSpEffect orm;
		if (_db == null) {
			orm = null;
			if (_loadFromMemory) {
				foreach (System.Collections.Generic.KeyValuePair<ulong, GachaSpEffect> pair in _lazyPrimaryKeyDictionary) {
					if ((int)pair.Value.cardId == cardId) {
						return pair.Value;
					}
				}
			}
		} else {
			orm = _SelectWithCardId(cardId);
			if (orm != null) {
				ulong key = (ulong)(int)orm.gachaId | ((ulong)(int)orm.cardId << 32);
				if (_lazyPrimaryKeyDictionary.ContainsKey(key)) {
					orm = _lazyPrimaryKeyDictionary[key];
				} else {
					_lazyPrimaryKeyDictionary.Add(key, orm);
				}
			}
		}

		return orm;
	}

	private GachaSpEffect _SelectWithCardId(int cardId) {
		Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_GachaSpEffect_CardId();
		if (query == null) return null;
		if (!query.BindInt(1, cardId)) return null;

		GachaSpEffect orm = null;
		if (query.Step()) {
			orm = _CreateOrmByQueryResultWithCardId(query, cardId);
		}
		query.Reset();

		return orm;
	}

	/// <summary>
	/// Same caching rules as GetListWithGachaId, keyed by card ID in _dictionaryWithCardId.
	/// </summary>
	public System.Collections.Generic.List<GachaSpEffect> GetListWithCardId(int cardId) {
		int key1 = cardId;
		if (!_dictionaryWithCardId.ContainsKey(key1)) {
			if (_loadFromMemory) {
				System.Collections.Generic.List<GachaSpEffect> list = new System.Collections.Generic.List<GachaSpEffect>();
				foreach (System.Collections.Generic.KeyValuePair<ulong, GachaSpEffect> pair in _lazyPrimaryKeyDictionary) {
					if ((int)pair.Value.cardId == cardId) {
						list.Add(pair.Value);
					}
				}
				_dictionaryWithCardId.Add(key1, list);
			} else {
				System.Collections.Generic.List<GachaSpEffect> list = _ListSelectWithCardId(cardId);
				if (list == null) return null;
				_dictionaryWithCardId.Add(key1, list);
			}
		}
		return _dictionaryWithCardId[key1];
	}
	public System.Collections.Generic.List<GachaSpEffect> MaybeListWithCardId(int cardId) {
		System.Collections.Generic.List<GachaSpEffect> list = GetListWithCardId(cardId);
		return (list != null && list.Count > 0) ? list : null;
	}

	/// <summary>
	/// Like _ListSelectWithGachaId: rows from the card-ID index query go through the row cache
	/// before entering the list.
	/// </summary>
	private System.Collections.Generic.List<GachaSpEffect> _ListSelectWithCardId(int cardId) {
		System.Collections.Generic.List<GachaSpEffect> list = new System.Collections.Generic.List<GachaSpEffect>();
		Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_GachaSpEffect_CardId();
		if (query == null) return null;
		if (!query.BindInt(1, cardId)) return null;

		while (query.Step()) {
			GachaSpEffect orm = _CreateOrmByQueryResultWithCardId(query, cardId);
			ulong key = (ulong)(int)orm.gachaId | ((ulong)(int)orm.cardId << 32);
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
	/// For the card-ID index query, column 0 is the gacha ID and column 1 the effect type.
	/// </summary>
	private GachaSpEffect _CreateOrmByQueryResultWithCardId(Sqlite3Plugin.PreparedQuery query, int cardId) {
		int gachaId = query.GetInt(0);
		int gachaEffectType = query.GetInt(1);
		GachaSpEffect orm = new GachaSpEffect(
			gachaId, 
			cardId, 
			gachaEffectType
		);

		return orm;
	}

	/// <summary>
	/// In database mode this clears the row and list caches, so later lookups query again. In list
	/// mode the rows are kept, since there is no database to fetch them from again. _notFounds is
	/// left as is.
	/// </summary>
	public override void Unload() {
		if (!_loadFromMemory) {
			// レコードのディクショナリ
			_lazyPrimaryKeyDictionary.Clear();

			// インデックス検索用のディクショナリ
			_dictionaryWithGachaId.Clear();
			_dictionaryWithCardId.Clear();
		}
	}
}
} // end namespace
