/*
 * Provides lookup of card_image_position rows keyed by id, either from string rows held in memory
 * or from an SQLite database through MasterCardDatabase queries. In database mode, Get fills
 * _lazyPrimaryKeyDictionary on demand with one prepared query per id. Ids that had no row are
 * recorded in _notFounds so they are not queried twice. There is no bulk load, so the cache holds
 * only ids already requested. Unload empties that cache in database mode only, and each row
 * becomes a CardImagePosition of nine ObscuredInt values.
 */
using System.Collections.Generic;

namespace Stage
{

	public class MasterCardImagePosition : AbstractMasterData
	{
		public const string TABLE_NAME = "card_image_position";

		/// <summary>
		/// Null when built from an in-memory list; Get then has no fallback source and returns null
		/// on any miss.
		/// </summary>
		private MasterCardDatabase _db;
		/// <summary>
		/// Set only by the list constructor, so Unload keeps in-memory rows.
		/// </summary>
		private bool _loadFromMemory;
		/// <summary>
		/// Ids whose query found nothing, created on the first miss and never cleared, not even by
		/// Unload.
		/// </summary>
		private System.Collections.Generic.HashSet<int> _notFounds;
		/// <summary>
		/// Cache keyed by id; in database mode it grows only through Get.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, CardImagePosition> _lazyPrimaryKeyDictionary;


		public MasterCardImagePosition(MasterCardDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, CardImagePosition>();

			_db = db;
		}

		/// <summary>
		/// Each element must be an ArrayList of at least ten strings; Dictionary.Add throws if two
		/// rows share an id, and int.Parse throws on a non-integer cell.
		/// </summary>
		public MasterCardImagePosition(System.Collections.ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, CardImagePosition>(list.Count);
			for (int i = 0, size = list.Count; i < size; ++i) {
				CardImagePosition v = new CardImagePosition((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
				
				int primaryKey = v.id;
				
				_lazyPrimaryKeyDictionary.Add(primaryKey, v);
			}
			_loadFromMemory = true;
		}

		/// <summary>
		/// A cache hit returns at once. A miss in database mode queries once and either caches the
		/// row or records the id; for example, Get(3) with no row queries once, and later calls
		/// return null directly.
		/// </summary>
		public CardImagePosition Get(int id)
		{
			int primaryKey = id;
			
			CardImagePosition fetched;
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
					fetched = this._SelectOne(id);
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
		/// Binds id to parameter 1 and reads columns 0 to 7 in the order of the CardImagePosition
		/// constructor after id. Returns null if the query is unavailable, binding fails, or no row
		/// matches.
		/// </summary>
		private CardImagePosition _SelectOne(int id)
		{
			Sqlite3Plugin.PreparedQuery queryObject = _db.GetSelectQuery_CardImagePosition();
			if (queryObject == null) {
				return null;
			}
			if (!queryObject.BindInt(1, id)) {
				return null;
			}

			CardImagePosition v = null;
			if (queryObject.Step()) {
				int homePositionX = queryObject.GetInt(0);
				int homePositionY = queryObject.GetInt(1);
				int petitPositionX = queryObject.GetInt(2);
				int commuPositionX = queryObject.GetInt(3);
				int commuPositionY = queryObject.GetInt(4);
				int lovePositionX = queryObject.GetInt(5);
				int lovePositionY = queryObject.GetInt(6);
				int homeVerticalId = queryObject.GetInt(7);
				v = new CardImagePosition(id, homePositionX, homePositionY, petitPositionX, commuPositionX, commuPositionY, lovePositionX, lovePositionY, homeVerticalId);
			}
			// Reset returns the shared prepared query to a reusable state for the next Get.
			queryObject.Reset();
			
			return v;
		}
		
		// オーバーライド
		public override void Unload()
		{
			// メモリ上にテーブルを持つ場合は解放しない
			if (!_loadFromMemory) {
				// Later Get calls go back to the database for these ids, while ids in _notFounds
				// still return null.
				_lazyPrimaryKeyDictionary.Clear();
			}
		}


		public class CardImagePosition
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _homePositionX;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _homePositionY;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _petitPositionX;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _commuPositionX;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _commuPositionY;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _lovePositionX;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _lovePositionY;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _homeVerticalId;

			/// <summary>
			/// Reads id from record[0], the home and petit values from indices 1 to 3, and the
			/// commu, love and homeVerticalId values from indices 5 to 9, so the record must hold
			/// at least ten entries.
			/// </summary>
			public CardImagePosition(string[] record)
			{
				_id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[0]);
				_homePositionX = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[1]);
				_homePositionY = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[2]);
				_petitPositionX = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[3]);
				_commuPositionX = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[5]);
				_commuPositionY = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[6]);
				_lovePositionX = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[7]);
				_lovePositionY = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[8]);
				_homeVerticalId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[9]);
			}

			/// <summary>
			/// All parameters default to 0, so an omitted position reads as 0.
			/// </summary>
			public CardImagePosition(int id = 0, int homePositionX = 0, int homePositionY = 0, int petitPositionX = 0, int commuPositionX = 0, int commuPositionY = 0, int lovePositionX = 0, int lovePositionY = 0, int homeVerticalId = 0)
			{
				_id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
				_homePositionX = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)homePositionX;
				_homePositionY = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)homePositionY;
				_petitPositionX = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)petitPositionX;
				_commuPositionX = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)commuPositionX;
				_commuPositionY = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)commuPositionY;
				_lovePositionX = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)lovePositionX;
				_lovePositionY = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)lovePositionY;
				_homeVerticalId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)homeVerticalId;
			}
		
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id{ get { return _id; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt homePositionX{ get { return _homePositionX; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt homePositionY{ get { return _homePositionY; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt petitPositionX{ get { return _petitPositionX; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt commuPositionX{ get { return _commuPositionX; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt commuPositionY{ get { return _commuPositionY; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt lovePositionX{ get { return _lovePositionX; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt lovePositionY{ get { return _lovePositionY; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt homeVerticalId{ get { return _homeVerticalId; } }
		}
	}

}
