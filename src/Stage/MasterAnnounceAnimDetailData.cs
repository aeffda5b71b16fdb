/*
 * Holds rows of the announce_anim_detail_data table, whose primary key is the pair (id, keyIndex),
 * packed into one ulong with id in the low 32 bits and keyIndex in the high 32. Lookups by the
 * full key go through Get, which caches hits and remembers misses. Lookups by id alone use an
 * indexed query: GetWithId returns one row and GetListWithId returns all rows, with the lists
 * cached per id in _dictionaryWithId. Each path that builds a row from the database first checks
 * the primary-key cache and reuses any instance already there, so one (id, keyIndex) maps to one
 * object. In ArrayList mode there is no database, and id lookups scan the cache instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Stage
{
	public class MasterAnnounceAnimDetailData : AbstractMasterData
	{
		public const string TABLE_NAME = "announce_anim_detail_data";
		public class AnnounceAnimDetailData 
		{
			protected ObscuredInt _id;
			protected ObscuredInt _keyIndex;
			protected ObscuredString _keyName;
			protected ObscuredString _skipKeyName;
			/// <summary>
			/// Flag held as an integer, read with int.Parse or GetInt.
			/// </summary>
			protected ObscuredInt _isSkip; // bool
			
			public AnnounceAnimDetailData(string[] record) {
				_id = int.Parse(record[0]);
				_keyIndex = int.Parse(record[1]);
				_keyName = record[2];
				_skipKeyName = record[3];
				_isSkip = int.Parse(record[4]); // bool
			}
			
			public AnnounceAnimDetailData (int id = 0, int keyIndex = 0, string keyName = "", string skipKeyName = "", int isSkip = 0)
			{
				_id = id;
				_keyIndex = keyIndex;
				_keyName = keyName;
				_skipKeyName = skipKeyName;
				_isSkip = isSkip;
			}
			
			public ObscuredInt id { get { return _id; } }
			public ObscuredInt keyIndex { get { return _keyIndex; } }
			public ObscuredString keyName { get { return _keyName; } }
			public ObscuredString skipKeyName { get { return _skipKeyName; } }
			public ObscuredInt isSkip { get { return _isSkip; } } // bool
		}
		
		
		MasterAnnounceDatabase					_db;
		private bool 							_loadFromMemory = false;
		private bool 							_preloaded = false;
		
		private HashSet<ulong>					_notFounds;
		private Dictionary<ulong, AnnounceAnimDetailData>		_lazyPrimaryKeyDictionary;
		/// <summary>
		/// Per-id row lists built by GetListWithId. Once an id is present, later calls return the
		/// same list without querying, until Unload clears it.
		/// </summary>
		private Dictionary<int, List<AnnounceAnimDetailData>>	_dictionaryWithId;
		
		
		public MasterAnnounceAnimDetailData(MasterAnnounceDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<ulong, AnnounceAnimDetailData>();
			_dictionaryWithId = new Dictionary<int, List<AnnounceAnimDetailData>>();
			
			_db = db;
		}
		
		
		public MasterAnnounceAnimDetailData(ArrayList list)	 : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<ulong, AnnounceAnimDetailData>(list.Count);
			_dictionaryWithId = new Dictionary<int, List<AnnounceAnimDetailData>>();
			for (int i = 0, size = list.Count;  i < size; ++i) {
				AnnounceAnimDetailData data = new AnnounceAnimDetailData((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				// Packs the key the same way as GetKey; Add throws if two rows share both id and
				// keyIndex.
				ulong primaryKey = (ulong)((int)data.id) | (ulong)((int)data.keyIndex) << 32;
				_lazyPrimaryKeyDictionary.Add(primaryKey, data);
			}
			
			_loadFromMemory = true;
			_preloaded = true;
		}
		
		public Dictionary<ulong, AnnounceAnimDetailData> dictionary
		{
			get {
				if (!_preloaded) {
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}
		
		
		/// <summary>
		/// Packs the composite key. For example, id 5 and keyIndex 2 give 5 | (2 &lt;&lt; 32) =
		/// 0x0000000200000005, which Get(ulong) splits back into 5 and 2.
		/// </summary>
		public ulong GetKey(int id, int keyIndex)
		{
			return (ulong)id | (ulong)keyIndex << 32;
		}
		

		public AnnounceAnimDetailData Get(ulong key)
		{
			// The low 32 bits are the id and the high 32 bits the keyIndex; the lookup then
			// proceeds as Get(int, int).
			int id = (int)(key & 0xFFFFFFFFUL);
			int keyIndex = (int)((key >> 32) & 0xFFFFFFFFUL);
			return Get(id, keyIndex);
		}
		
		public AnnounceAnimDetailData Get(int id, int keyIndex)
		{
			ulong key = (ulong)id | (ulong)keyIndex << 32;
			AnnounceAnimDetailData data;
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out data)) {
				if (_db != null) {
					// マスターテーブルから単体参照するクエリが省略されている場合は、
					// 指定したPKでの単体参照が無いことの検索はしない（キャッシュにある前提）。
					if (_notFounds != null && _notFounds.Contains(key)) {
						;
					} else {
						// Binds id to parameter 1 and keyIndex to parameter 2. A miss is recorded
						// in _notFounds, so that key is not queried again.
						data = _SelectOne(id, keyIndex);
						if (data == null) {
							if (_notFounds == null) {
								_notFounds = new HashSet<ulong>();
							}
							_notFounds.Add(key);
						} else {
							_lazyPrimaryKeyDictionary.Add(key, data);
						}
					}
				} else {
					data = null;
				}
			}
			
			return data;
		}
		
		private AnnounceAnimDetailData _SelectOne(int id, int keyIndex)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_AnnounceAnimDetailData();
			if (query == null) {
				return null;
			}
			if (!query.BindInt(1, id)) {
				return null;
			}
			if (!query.BindInt(2, keyIndex)) {
				return null;
			}
			
			AnnounceAnimDetailData data = null;
			if (query.Step()) {
				string keyName = query.GetText(0);
				string skipKeyName = query.GetText(1);
				int isSkip = query.GetInt(2);
				data = new AnnounceAnimDetailData(id, keyIndex, keyName, skipKeyName, isSkip);
			} else {
				// 存在しない
				;
			}
			query.Reset();
			return data;
		}
		
		
		/// <summary>
		/// With a database, returns the first row the id index query yields, swapped for the cached
		/// instance when one exists. Without a database, returns the first cache entry with that id
		/// in dictionary enumeration order, or null.
		/// </summary>
		public AnnounceAnimDetailData GetWithId(int id)
		{
			AnnounceAnimDetailData data;
			if (_db != null) {
				data = _SelectWithId(id);
				if (data != null) {
					ulong key = (ulong)((int)data.id) | (ulong)((int)data.keyIndex) << 32;
					if (_lazyPrimaryKeyDictionary.ContainsKey(key)) {
						data = _lazyPrimaryKeyDictionary[key];
					} else {
						_lazyPrimaryKeyDictionary.Add(key, data);
					}
				}
			} else {
				data = null;
				if (_loadFromMemory) {
					foreach (KeyValuePair<ulong, AnnounceAnimDetailData> pair in _lazyPrimaryKeyDictionary) {
						if ((int)pair.Value.id == id) {
							return pair.Value;
						}
					}
				}
			}
			return data;
		}
		
		private AnnounceAnimDetailData _SelectWithId(int id)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_AnnounceAnimDetailData_Id();
			if (query == null) {
				return null;
			}
			if (!query.BindInt(1, id)) {
				return null;
			}
			
			AnnounceAnimDetailData data = null;
			if (query.Step()) {
				data = _CreateOrmByQueryResultWithId(query, id);
			} else {
				// レコードが無かった
				;
			}
			query.Reset();
			return data;
		}
		
		
		public List<AnnounceAnimDetailData> GetListWithId(int id)
		{
			int key = id;
			// In ArrayList mode the list is built by scanning the cache, and an id with no rows is
			// cached as an empty list.
			if (!_dictionaryWithId.ContainsKey(key)) {
				if (_loadFromMemory) {
					List<AnnounceAnimDetailData> list = new List<AnnounceAnimDetailData>();
					foreach (KeyValuePair<ulong, AnnounceAnimDetailData> pair in _lazyPrimaryKeyDictionary) {
						if ((int)pair.Value.id == id) {
							list.Add(pair.Value);
						}
					}
					_dictionaryWithId.Add(key, list);
				} else {
					// Returns null without caching it if the query is unavailable or binding fails,
					// so a later call tries the query again.
					List<AnnounceAnimDetailData> list = _ListSelectWithId(id);
					if (list == null) {
						return null;
					}
					_dictionaryWithId.Add(key, list);
				}
			}
			return _dictionaryWithId[key];
		}
		/// <summary>
		/// Turns both a failed query (null) and an id with no rows (empty list) into null, so
		/// callers test a single case.
		/// </summary>
		public List<AnnounceAnimDetailData> MaybeListWithId(int id)
		{
			List<AnnounceAnimDetailData> list = GetListWithId(id);
			return list != null && list.Count > 0 ? list : null;
		}
		
		private List<AnnounceAnimDetailData> _ListSelectWithId(int id)
		{
			// Rows are added in the order the index query returns them. Each row is replaced by
			// the cached instance if its key is already loaded, so this list and Get share
			// objects.
			List<AnnounceAnimDetailData> list = new List<AnnounceAnimDetailData>();
			
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_AnnounceAnimDetailData_Id();
			if (query == null) {
				return null;
			}
			if (!query.BindInt(1, id)) {
				return null;
			}
			
			while (query.Step()) {
				AnnounceAnimDetailData data = _CreateOrmByQueryResultWithId(query, id);
				ulong key = (ulong)((int)data.id) | (ulong)((int)data.keyIndex) << 32;
				if (_lazyPrimaryKeyDictionary.ContainsKey(key)) {
					data = _lazyPrimaryKeyDictionary[key];
				} else {
					_lazyPrimaryKeyDictionary.Add(key, data);
				}
				list.Add(data);
			}
			query.Reset();
			
			return list;
		}
		
		/// <summary>
		/// The index query binds id, so its columns start at keyIndex: 0 is keyIndex, 1 keyName, 2
		/// skipKeyName, 3 isSkip.
		/// </summary>
		private AnnounceAnimDetailData _CreateOrmByQueryResultWithId(Sqlite3Plugin.PreparedQuery query, int id)
		{
			int keyIndex = query.GetInt(0);
			string keyName = query.GetText(1);
			string skipKeyName = query.GetText(2);
			int isSkip = query.GetInt(3);
			
			return new AnnounceAnimDetailData(id, keyIndex, keyName, skipKeyName, isSkip);
		}
		
		
		public override void Unload()
		{
			// ArrayList data has no database to reload from, so only database-backed caches are
			// dropped. _notFounds is kept in either case.
			if (!_loadFromMemory) {
				_lazyPrimaryKeyDictionary.Clear();
				_dictionaryWithId.Clear();
				_preloaded = false;
			}
		}
		
		private void _ForcePreloadAllEntries()
		{
			using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_AnnounceAnimDetailData()) {
				while (query.Step()) {
					int id = query.GetInt(0);
					int keyIndex = query.GetInt(1);
					string keyName = query.GetText(2);
					string skipKeyName = query.GetText(3);
					int isSkip = query.GetInt(4);
					
					ulong primaryKey = (ulong)(id);
					primaryKey |= (ulong)keyIndex << 32;
					AnnounceAnimDetailData data = new AnnounceAnimDetailData(id, keyIndex, keyName, skipKeyName, isSkip);
					// Rows already cached win over the ones just read, so earlier references stay
					// valid; a newly read row with an existing key is dropped.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(primaryKey)) {
						_lazyPrimaryKeyDictionary.Add(primaryKey, data);
					}
				}
			}
			_preloaded = true;
		}
	}
}
