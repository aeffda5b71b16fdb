/*
 * Holds rows of the announce_data table, keyed by integer id. Each row has a type, number, start
 * and end date strings, priority, parts id, a set count and three set ids. Loading follows the
 * same two modes as the other master classes: lazy per-id queries with a miss set when built from
 * a MasterAnnounceDatabase, or every row parsed up front when built from an ArrayList.
 * GetActiveList reads the full dictionary, which forces a full-table load in database mode. It
 * returns the rows of the requested type that TimeUtil.IsTermTime accepts for the current server
 * timestamp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Stage
{
	public class MasterAnnounceData : AbstractMasterData
	{
		public const string TABLE_NAME = "announce_data";
		public class AnnounceData 
		{
			protected ObscuredInt _id;
			protected ObscuredInt _type;
			protected ObscuredInt _no;
			protected ObscuredString _startDate;
			protected ObscuredString _endDate;
			protected ObscuredInt _priority;
			protected ObscuredInt _partsId;
			protected ObscuredInt _setNum;
			protected ObscuredInt _setId01;
			protected ObscuredInt _setId02;
			protected ObscuredInt _setId03;
			
			/// <summary>
			/// Fields are read in column order id, type, no, startDate, endDate, priority, partsId,
			/// setNum, setId01, setId02, setId03. Every field except the two dates goes through
			/// int.Parse, which throws on non-numeric text, and a record with fewer than eleven
			/// entries throws IndexOutOfRangeException.
			/// </summary>
			public AnnounceData(string[] record) {
				_id = int.Parse(record[0]);
				_type = int.Parse(record[1]);
				_no = int.Parse(record[2]);
				_startDate = record[3];
				_endDate = record[4];
				_priority = int.Parse(record[5]);
				_partsId = int.Parse(record[6]);
				_setNum = int.Parse(record[7]);
				_setId01 = int.Parse(record[8]);
				_setId02 = int.Parse(record[9]);
				_setId03 = int.Parse(record[10]);
			}
			
			public AnnounceData (int id = 0, int type = 0, int no = 0, string startDate = "", string endDate = "", int priority = 0, int partsId = 0, int setNum = 0, int setId01 = 0, int setId02 = 0, int setId03 = 0)
			{
				_id = id;
				_type = type;
				_no = no;
				_startDate = startDate;
				_endDate = endDate;
				_priority = priority;
				_partsId = partsId;
				_setNum = setNum;
				_setId01 = setId01;
				_setId02 = setId02;
				_setId03 = setId03;
			}
			
			public ObscuredInt id { get { return _id; } }
			public ObscuredInt type { get { return _type; } }
			public ObscuredInt no { get { return _no; } }
			public ObscuredString startDate { get { return _startDate; } }
			public ObscuredString endDate { get { return _endDate; } }
			public ObscuredInt priority { get { return _priority; } }
			public ObscuredInt partsId { get { return _partsId; } }
			public ObscuredInt setNum { get { return _setNum; } }
			public ObscuredInt setId01 { get { return _setId01; } }
			public ObscuredInt setId02 { get { return _setId02; } }
			public ObscuredInt setId03 { get { return _setId03; } }

			/// <summary>
			/// Maps index 0, 1 and 2 to setId01, setId02 and setId03, and any other index to 0.
			/// setNum is not consulted, so GetSetId(2) returns setId03 even when setNum is 1.
			/// </summary>
			public int GetSetId(int index)
			{
				switch (index)
				{
				case 0:
					return _setId01;
				case 1:
					return _setId02;
				case 2:
					return _setId03;
				}
				return 0;
			}
		}
		
		
		MasterAnnounceDatabase					_db;
		private bool 							_loadFromMemory = false;
		private bool 							_preloaded = false;
		
		/// <summary>
		/// Ids the single-row query found absent; Get returns null for them without querying again.
		/// </summary>
		private HashSet<int>					_notFounds;
		private Dictionary<int, AnnounceData>		_lazyPrimaryKeyDictionary;
		
		public MasterAnnounceData(MasterAnnounceDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, AnnounceData>();
			
			_db = db;
		}
		
		
		public MasterAnnounceData(ArrayList list)	 : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, AnnounceData>(list.Count);
			for (int i = 0, size = list.Count;  i < size; ++i) {
				AnnounceData data = new AnnounceData((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				int primaryKey = (int)data.id;
				_lazyPrimaryKeyDictionary.Add(primaryKey, data);
			}
			
			_loadFromMemory = true;
			_preloaded = true;
		}
		
		public Dictionary<int, AnnounceData> dictionary
		{
			get {
				if (!_preloaded) {
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}
		
		
		public AnnounceData Get(int id)
		{
			int key = id;
			AnnounceData data;
			// A cache hit returns at once. Otherwise the query runs only when there is a database,
			// and only for ids not already known to be absent.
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
		/// Reads columns 0 to 9 as type through setId03, because id is the bound parameter. Reset
		/// runs whether or not a row was found, so the prepared query can be reused.
		/// </summary>
		private AnnounceData _SelectOne(int id)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_AnnounceData();
			if (query == null) {
				return null;
			}
			if (!query.BindInt(1, id)) {
				return null;
			}
			
			AnnounceData data = null;
			if (query.Step()) {
				int type = query.GetInt(0);
				int no = query.GetInt(1);
				string startDate = query.GetText(2);
				string endDate = query.GetText(3);
				int priority = query.GetInt(4);
				int partsId = query.GetInt(5);
				int setNum = query.GetInt(6);
				int setId01 = query.GetInt(7);
				int setId02 = query.GetInt(8);
				int setId03 = query.GetInt(9);
				data = new AnnounceData(id, type, no, startDate, endDate, priority, partsId, setNum, setId01, setId02, setId03);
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
			// Column indices here are one higher than in _SelectOne, because the select-all query
			// also returns id at column 0.
			using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_AnnounceData()) {
				while (query.Step()) {
					int id = query.GetInt(0);
					int type = query.GetInt(1);
					int no = query.GetInt(2);
					string startDate = query.GetText(3);
					string endDate = query.GetText(4);
					int priority = query.GetInt(5);
					int partsId = query.GetInt(6);
					int setNum = query.GetInt(7);
					int setId01 = query.GetInt(8);
					int setId02 = query.GetInt(9);
					int setId03 = query.GetInt(10);
					
					int primaryKey = id;
					AnnounceData data = new AnnounceData(id, type, no, startDate, endDate, priority, partsId, setNum, setId01, setId02, setId03);
					if (!_lazyPrimaryKeyDictionary.ContainsKey(primaryKey)) {
						_lazyPrimaryKeyDictionary.Add(primaryKey, data);
					}
				}
			}
			_preloaded = true;
		}
		
		/// <summary>
		/// Passing NONE disables the type filter; any other value keeps only rows whose type equals
		/// it.
		/// </summary>
		public Dictionary<int, AnnounceData> GetActiveList(AnnounceDefine.AnimType filterType = AnnounceDefine.AnimType.NONE)
		{
			Dictionary<int, AnnounceData> announceDataList = new Dictionary<int, AnnounceData>();
			
			// Going through the property triggers the full preload on first use in database mode.
			Dictionary<int, AnnounceData> data = dictionary;
			foreach (var getData in data)
			{
				if ((int)filterType != (int)AnnounceDefine.AnimType.NONE && (int)getData.Value.type != (int)filterType)
					continue;
				
				// Each row's startDate and endDate strings are checked against the server
				// timestamp, which is fetched again for every row.
				if (!TimeUtil.IsTermTime(getData.Value.startDate, getData.Value.endDate, TimeUtil.GetServerTimeStamp()))
					continue;
				
				// Keys cannot collide, because the source dictionary is keyed by the same id.
				announceDataList.Add(getData.Value.id, getData.Value);
			}
			
			return announceDataList;
		}
	}
}
