/*
 * Looks up room idol extension rows by card id and caches them in a dictionary, with a separate
 * set of card ids known to have no row. A database-backed instance fills the cache one row at a
 * time through Get and _SelectOne, or reads the whole table through _ForcePreloadAllEntries on
 * first use of the dictionary property. A list-backed instance parses every row up front and flags
 * itself as loaded from memory, so Unload keeps its entries. Get checks the cache first, then the
 * miss set, and only then queries.
 */
using Generic = System.Collections.Generic;

namespace Stage
{
	// ----------------------------------------------------------------------
	// room_idol_extension
	public class MasterRoomIdolExtension : AbstractMasterData
	{
		public const string TABLE_NAME = "room_idol_extension";
		private MasterRoomDatabase _db;
		/// <summary>
		/// Set only by the list constructor; when true, Unload keeps the parsed rows instead of
		/// clearing them.
		/// </summary>
		private bool _loadFromMemory;

		/// <summary>
		/// True once every table row is in the dictionary; Unload sets it back to false in database
		/// mode, so the next dictionary access reads the table again.
		/// </summary>
		private bool _preloaded;
		/// <summary>
		/// Created on the first miss; Unload never clears it, so a card id recorded here stays a
		/// miss for the instance's lifetime.
		/// </summary>
		private Generic.HashSet<int> _notFounds;
		private Generic.Dictionary<int, RoomIdolExtension> _lazyPrimaryKeyDictionary;

		public MasterRoomIdolExtension(MasterRoomDatabase db)
			:base((AbstractMasterDatabase)db)
		{
			this._lazyPrimaryKeyDictionary = new Generic.Dictionary<int, RoomIdolExtension>();
			this._db = db;
		}

		//全件展開でも、PrimaryKeyでの公開はやはり欲しいという意見が出たため、PrimaryKeyでアクセス可能状態で全件展開して読み込むモードのコンストラクタ。
		//こちらはよりマスターデータに対して素朴にアクセスできるように、RoomIdolExtensionをpublicにしました。
		public MasterRoomIdolExtension(System.Collections.ArrayList list)
			:base(list)
		{
			// Add throws if two list rows share a card id.
			this._lazyPrimaryKeyDictionary = new Generic.Dictionary<int, RoomIdolExtension>(list.Count);
			for (var i = 0; i < list.Count; ++i) {
				var record = new RoomIdolExtension((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
				var key = (int)(record.cardId);
				this._lazyPrimaryKeyDictionary.Add(key, record);
			}
			this._loadFromMemory = true;
			this._preloaded = true;
		}
		
		public Generic.Dictionary<int, RoomIdolExtension> dictionary {
			get {
				if (!this._preloaded) {
					this._ForcePreloadAllEntries();
				}
				return this._lazyPrimaryKeyDictionary;	
			}
		}

		public RoomIdolExtension Get(int cardId)
		{
			var key = cardId;
			RoomIdolExtension returnValue;
			if (!this._lazyPrimaryKeyDictionary.TryGetValue(key, out returnValue)) {
				// A list-built instance has no database, so an id missing from the list returns
				// null without a query.
				if (this._db == null) {
					returnValue = null;
					return returnValue;
				}
				// returnValue is already null here because TryGetValue failed.
				if (this._notFounds != null && this._notFounds.Contains(key)) {
					return returnValue;
				}
				returnValue = this._SelectOne(cardId);
				if (returnValue == null) {
					if (this._notFounds == null) {
						this._notFounds = new Generic.HashSet<int>();
					}
					this._notFounds.Add(key);
					return returnValue;
				}
				this._lazyPrimaryKeyDictionary.Add(key, returnValue);
			}
			return returnValue;
		}

		private RoomIdolExtension _SelectOne(int cardId)
		{
			var query = this._db.GetSelectQuery_RoomIdolExtension();
			if (query == null) {
				return null;
			}
			// A bind failure returns null, which Get then records in _notFounds like a missing
			// row.
			if (!query.BindInt(1, cardId)) {
				return null;
			}
			RoomIdolExtension record = null;
			// Only the first result row is read; the query returns just isSpine in column 0
			// because the card id is the bound key.
			if (query.Step()) {
				var _isSpine = query.GetInt(0);
				record = new RoomIdolExtension(cardId: cardId, isSpine: _isSpine);
			}
			query.Reset();
			return record;
		}

		public override void Unload()
		{
			if (!this._loadFromMemory) {
				this._lazyPrimaryKeyDictionary.Clear();
				this._preloaded = false;
			}
		}
		
		private void _ForcePreloadAllEntries()
		{
			using(var query = this._db.GetSelectAllQuery_RoomIdolExtension()){
				while (query.Step()) {
					var _cardId = query.GetInt(0);
					var _isSpine = query.GetInt(1);
					var key = _cardId;
					var record = new RoomIdolExtension(cardId: _cardId, isSpine: _isSpine);
					// Rows already cached by Get are kept, and skipping them stops Add from
					// throwing on their keys.
					if(!this._lazyPrimaryKeyDictionary.ContainsKey(key)){
						this._lazyPrimaryKeyDictionary.Add(key, record);
					}
				}
			}
			this._preloaded = true;
		}
		
		// ----------------------------------------------------------------------
		// RoomIdolExtension
		public class RoomIdolExtension
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _cardId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _isSpine;

			public RoomIdolExtension(string[] record)
			{
				// Expects the card id at index 0 and isSpine at index 1; int.Parse throws on text
				// that is not an integer.
				_cardId = int.Parse(record[0]);
				_isSpine = int.Parse(record[1]);
			}

			public RoomIdolExtension(int cardId=0, int isSpine=0)
			{
				_cardId = cardId;
				_isSpine = isSpine;
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt cardId {
				get { return this._cardId; }
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt isSpine {
				get { return this._isSpine; }
			}

		}
	}
}
