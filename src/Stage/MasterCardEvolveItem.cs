/*
 * Provides lookup of card_evolve_item rows keyed by evolveType, either from string rows held in
 * memory or from an SQLite database through MasterCardDatabase queries. In database mode, Get
 * fills _lazyPrimaryKeyDictionary one row at a time and records keys that had no row in
 * _notFounds. The dictionary property instead loads every row at once and sets _preloaded. Unload
 * empties the cache and clears _preloaded only in database mode, so the next access queries again.
 * Each row becomes a CardEvolveItem holding seven ObscuredInt values: the key and three item and
 * count pairs.
 */
using System.Collections.Generic;

namespace Stage
{

	public class MasterCardEvolveItem : AbstractMasterData
	{
		public const string TABLE_NAME = "card_evolve_item";

		/// <summary>
		/// Null when built from an in-memory list; Get uses that null to tell the two modes apart.
		/// </summary>
		private MasterCardDatabase _db;
		/// <summary>
		/// Set only by the list constructor; Unload checks it so in-memory rows are never
		/// discarded.
		/// </summary>
		private bool _loadFromMemory;
		/// <summary>
		/// True once every row is in _lazyPrimaryKeyDictionary; the dictionary property checks it
		/// to skip the full-table query.
		/// </summary>
		private bool _preloaded;
		/// <summary>
		/// Keys whose single-row query found nothing, created on the first miss. Unload does not
		/// clear it, so those keys keep returning null for the life of this object.
		/// </summary>
		private System.Collections.Generic.HashSet<int> _notFounds;
		/// <summary>
		/// Cache keyed by evolveType, filled row by row from Get or all at once from
		/// _ForcePreloadAllEntries.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, CardEvolveItem> _lazyPrimaryKeyDictionary;


		public MasterCardEvolveItem(MasterCardDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, CardEvolveItem>();

			_db = db;
		}

		/// <summary>
		/// Each list element must be an ArrayList of at least seven strings in CardEvolveItem
		/// record order; Add throws on a repeated evolveType, and int.Parse throws on a non-integer
		/// cell.
		/// </summary>
		public MasterCardEvolveItem(System.Collections.ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, CardEvolveItem>(list.Count);
			for (int i = 0, size = list.Count; i < size; ++i) {
				CardEvolveItem v = new CardEvolveItem((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
				
				int primaryKey = v.evolveType;
				
				_lazyPrimaryKeyDictionary.Add(primaryKey, v);
			}
			// Both flags are set, so Unload keeps these rows and the dictionary property never
			// calls _ForcePreloadAllEntries with a null _db.
			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, CardEvolveItem> dictionary
		{
			get
			{
				// 一括読み込みフラグがなければ全部の行をキャッシュのオンメモリ辞書に格納する
				if (!_preloaded) {
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}
		
		/// <summary>
		/// Returns null when no row matches. For example, in database mode a first Get(5) with no
		/// row runs one query and adds 5 to _notFounds; a second Get(5) returns null without
		/// querying.
		/// </summary>
		public CardEvolveItem Get(int evolveType)
		{
			int primaryKey = evolveType;
			
			CardEvolveItem fetched;
			if (!_lazyPrimaryKeyDictionary.TryGetValue(primaryKey, out fetched)) {
				if (_db == null) {
					// メモリ上でテーブルを持つ場合
					fetched = null;
				} else if (_notFounds != null && _notFounds.Contains(primaryKey)) {
					// すでに探しに行って見つからなかったデータ
					fetched = null;
				} else {
					// 指定されたデータが見つかっておらず探しに行っていない場合

					// データベースを引いて
					fetched = this._SelectOne(evolveType);
					if (fetched == null) {
						// 存在しないデータには最初の一回だけアクセスする
						if (_notFounds == null) {
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add(primaryKey);
					} else {
						// オンメモリ辞書をキャッシュとして構築
						_lazyPrimaryKeyDictionary.Add(primaryKey, fetched);
					}
				}
			}
			return fetched;
		}
		
		/// <summary>
		/// Binds evolveType to parameter 1 (SQLite parameters start at 1) and reads only the six
		/// item columns, because the key is already known.
		/// </summary>
		private CardEvolveItem _SelectOne(int evolveType)
		{
			Sqlite3Plugin.PreparedQuery queryObject = _db.GetSelectQuery_CardEvolveItem();
			if (queryObject == null) {
				return null;
			}
			if (!queryObject.BindInt(1, evolveType)) {
				return null;
			}

			CardEvolveItem v = null;
			if (queryObject.Step()) {
				int evolveItem1 = queryObject.GetInt(0);
				int itemNum1 = queryObject.GetInt(1);
				int evolveItem2 = queryObject.GetInt(2);
				int itemNum2 = queryObject.GetInt(3);
				int evolveItem3 = queryObject.GetInt(4);
				int itemNum3 = queryObject.GetInt(5);
				v = new CardEvolveItem(evolveType, evolveItem1, itemNum1, evolveItem2, itemNum2, evolveItem3, itemNum3);
			}
			// Reset lets the shared prepared query be bound and stepped again on the next call.
			queryObject.Reset();
			
			return v;
		}
		
		// オーバーライド
		public override void Unload()
		{
			// メモリ上にテーブルを持つ場合は解放しない
			if (!_loadFromMemory) {
				// Clearing _preloaded makes the next dictionary access reload all rows from the
				// database.
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}
		
		/// <summary>
		/// Reads every row with evolveType in column 0, so the item columns sit one index later
		/// than in _SelectOne.
		/// </summary>
		private void _ForcePreloadAllEntries()
		{
			using (Sqlite3Plugin.Query queryObject = _db.GetSelectAllQuery_CardEvolveItem()) {
				while (queryObject.Step()) {
					int evolveType = queryObject.GetInt(0);
					int evolveItem1 = queryObject.GetInt(1);
					int itemNum1 = queryObject.GetInt(2);
					int evolveItem2 = queryObject.GetInt(3);
					int itemNum2 = queryObject.GetInt(4);
					int evolveItem3 = queryObject.GetInt(5);
					int itemNum3 = queryObject.GetInt(6);

					int primaryKey = evolveType;

					CardEvolveItem v = new CardEvolveItem(evolveType, evolveItem1, itemNum1, evolveItem2, itemNum2, evolveItem3, itemNum3);

					// Rows already cached by Get are kept as they are, and a repeated key in the
					// result does not throw.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(primaryKey)) {
						_lazyPrimaryKeyDictionary.Add(primaryKey, v);
					}
				}
			}
			_preloaded = true;
		}

		/// <summary>
		/// Row value with protected fields exposed only through read-only properties.
		/// </summary>
		public class CardEvolveItem
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _evolveType;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _evolveItem1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _itemNum1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _evolveItem2;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _itemNum2;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _evolveItem3;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _itemNum3;

			/// <summary>
			/// Expects record[0] through record[6] as evolveType, evolveItem1, itemNum1,
			/// evolveItem2, itemNum2, evolveItem3, itemNum3.
			/// </summary>
			public CardEvolveItem(string[] record)
			{
				_evolveType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[0]);
				_evolveItem1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[1]);
				_itemNum1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[2]);
				_evolveItem2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[3]);
				_itemNum2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[4]);
				_evolveItem3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[5]);
				_itemNum3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[6]);
			}

			/// <summary>
			/// Every argument defaults to 0, so an omitted pair reads as item 0 with count 0.
			/// </summary>
			public CardEvolveItem(int evolveType = 0, int evolveItem1 = 0, int itemNum1 = 0, int evolveItem2 = 0, int itemNum2 = 0, int evolveItem3 = 0, int itemNum3 = 0)
			{
				_evolveType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)evolveType;
				_evolveItem1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)evolveItem1;
				_itemNum1 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)itemNum1;
				_evolveItem2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)evolveItem2;
				_itemNum2 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)itemNum2;
				_evolveItem3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)evolveItem3;
				_itemNum3 = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)itemNum3;
			}
		
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt evolveType{ get { return _evolveType; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt evolveItem1{ get { return _evolveItem1; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt itemNum1{ get { return _itemNum1; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt evolveItem2{ get { return _evolveItem2; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt itemNum2{ get { return _itemNum2; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt evolveItem3{ get { return _evolveItem3; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt itemNum3{ get { return _itemNum3; } }
		}
	}

}
