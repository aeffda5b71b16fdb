/*
 * Holds rows of the announce_anim_data table, keyed by integer id, each naming an asset, prefab,
 * BGM, SE and reset node list. Built from a MasterAnnounceDatabase, it fills its cache lazily. Get
 * checks the dictionary first, then runs a single-row prepared query and either caches the hit or
 * records the miss. Reading the dictionary property first runs a full-table query. Built from an
 * ArrayList of string rows, it holds every row from the start, has no database, and Unload leaves
 * that data in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Stage
{
	public class MasterAnnounceAnimData : AbstractMasterData
	{
		public const string TABLE_NAME = "announce_anim_data";
		/// <summary>
		/// One read-only row. The string[] constructor expects the fields in column order id,
		/// assetName, prefabName, bgmName, seName, resetNodeList, and int.Parse throws if record[0]
		/// is not an integer.
		/// </summary>
		public class AnnounceAnimData 
		{
			protected ObscuredInt _id;
			protected ObscuredString _assetName;
			protected ObscuredString _prefabName;
			protected ObscuredString _bgmName;
			protected ObscuredString _seName;
			protected ObscuredString _resetNodeList;
			
			public AnnounceAnimData(string[] record) {
				_id = int.Parse(record[0]);
				_assetName = record[1];
				_prefabName = record[2];
				_bgmName = record[3];
				_seName = record[4];
				_resetNodeList = record[5];
			}
			
			public AnnounceAnimData (int id = 0, string assetName = "", string prefabName = "", string bgmName = "", string seName = "", string resetNodeList = "")
			{
				_id = id;
				_assetName = assetName;
				_prefabName = prefabName;
				_bgmName = bgmName;
				_seName = seName;
				_resetNodeList = resetNodeList;
			}
			
			public ObscuredInt id { get { return _id; } }
			public ObscuredString assetName { get { return _assetName; } }
			public ObscuredString prefabName { get { return _prefabName; } }
			public ObscuredString bgmName { get { return _bgmName; } }
			public ObscuredString seName { get { return _seName; } }
			public ObscuredString resetNodeList { get { return _resetNodeList; } }
		}
		
		
		MasterAnnounceDatabase					_db;
		/// <summary>
		/// Only the ArrayList constructor sets this. It tells Unload that the cache is the sole
		/// copy of the data, since _db stays null in that mode.
		/// </summary>
		private bool 							_loadFromMemory = false;
		private bool 							_preloaded = false;
		
		/// <summary>
		/// Keys the single-row query found absent, so later Get calls for them skip the query. It
		/// is created on the first miss and Unload does not clear it.
		/// </summary>
		private HashSet<int>					_notFounds;
		private Dictionary<int, AnnounceAnimData>		_lazyPrimaryKeyDictionary;
		
		
		public MasterAnnounceAnimData(MasterAnnounceDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, AnnounceAnimData>();
			
			_db = db;
		}
		
		
		public MasterAnnounceAnimData(ArrayList list)	 : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, AnnounceAnimData>(list.Count);
			for (int i = 0, size = list.Count;  i < size; ++i) {
				AnnounceAnimData data = new AnnounceAnimData((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				int primaryKey = (int)data.id;
				// Dictionary.Add throws ArgumentException if two rows share an id.
				_lazyPrimaryKeyDictionary.Add(primaryKey, data);
			}
			
			_loadFromMemory = true;
			_preloaded = true;
		}
		
		public Dictionary<int, AnnounceAnimData> dictionary
		{
			get {
				if (!_preloaded) {
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}
		
		
		public AnnounceAnimData Get(int id)
		{
			int key = id;
			AnnounceAnimData data;
			// On a miss with no database (ArrayList mode) the result is null. A key already in
			// _notFounds also yields null, because TryGetValue left data at null.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out data)) {
				if (_db != null) {
					// マスターテーブルから単体参照するクエリが省略されている場合は、
					// 指定したPKでの単体参照が無いことの検索はしない（キャッシュにある前提）。
					if (_notFounds != null && _notFounds.Contains(key)) {
						;
					} else {
						data = _SelectOne(id);
						if (data == null) {
							if (_notFounds == null) {
								_notFounds = new HashSet<int>();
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
		
		/// <summary>
		/// Column indices start at assetName because id is bound as parameter 1 rather than
		/// selected. Reset runs on both the found and the missing path, so the shared prepared
		/// query can be bound again.
		/// </summary>
		private AnnounceAnimData _SelectOne(int id)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_AnnounceAnimData();
			if (query == null) {
				return null;
			}
			if (!query.BindInt(1, id)) {
				return null;
			}
			
			AnnounceAnimData data = null;
			if (query.Step()) {
				string assetName = query.GetText(0);
				string prefabName = query.GetText(1);
				string bgmName = query.GetText(2);
				string seName = query.GetText(3);
				string resetNodeList = query.GetText(4);
				data = new AnnounceAnimData(id, assetName, prefabName, bgmName, seName, resetNodeList);
			} else {
				// 存在しない
				;
			}
			query.Reset();
			return data;
		}
		
		public override void Unload()
		{
			if (!_loadFromMemory) {
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}
		
		private void _ForcePreloadAllEntries()
		{
			using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_AnnounceAnimData()) {
				while (query.Step()) {
					int id = query.GetInt(0);
					string assetName = query.GetText(1);
					string prefabName = query.GetText(2);
					string bgmName = query.GetText(3);
					string seName = query.GetText(4);
					string resetNodeList = query.GetText(5);
					
					int primaryKey = id;
					AnnounceAnimData data = new AnnounceAnimData(id, assetName, prefabName, bgmName, seName, resetNodeList);
					// Entries that Get cached earlier are kept, so objects callers already hold
					// remain the ones the dictionary returns.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(primaryKey)) {
						_lazyPrimaryKeyDictionary.Add(primaryKey, data);
					}
				}
			}
			_preloaded = true;
		}
	}
}
