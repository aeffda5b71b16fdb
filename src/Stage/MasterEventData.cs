/*
 * Holds the event master table rows and serves them either from an in-memory record list or lazily
 * from a SQLite database. Lookups by id and by type check the id-keyed cache first. In database
 * mode they query and then add the rows, so every path hands out the same instance per id. Lists
 * by type are cached separately per type, and reading dictionary in database mode loads every row
 * once. Unload drops these caches only in database mode, after which they fill again on demand.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Stage
{
	public class MasterEventData :
		AbstractMasterData
	{
		public const string TABLE_NAME = "event_data";

		// クラス定義.
		public class EventData
		{
			/// <summary>
			/// ID ゲーム内参照用、unique制約
			/// </summary>
			public ObscuredInt id { get { return _id; } }
			protected ObscuredInt _id;

			/// <summary>
			/// 種別
			/// </summary>
			public ObscuredByte type { get { return _type; } }
			protected ObscuredByte _type;

			/// <summary>
			/// イベント名
			/// </summary>
			public ObscuredString name { get { return _name; } }
			protected ObscuredString _name;

			/// <summary>
			/// ゲーム内お知らせ開始時間
			/// </summary>
			public ObscuredString noticeStart { get { return _noticeStart; } }
			protected ObscuredString _noticeStart;

			/// <summary>
			/// イベント開始時間
			/// </summary>
			public ObscuredString eventStart { get { return _eventStart; } }
			protected ObscuredString _eventStart;

			/// <summary>
			/// ゲーム内お知らせ開始から後半戦開始までの時間
			/// </summary>
			public ObscuredString secondHalfStart { get { return _secondHalfStart; } }
			protected ObscuredString _secondHalfStart;

			/// <summary>
			/// イベント終了時間
			/// </summary>
			public ObscuredString eventEnd { get { return _eventEnd; } }
			protected ObscuredString _eventEnd;

			/// <summary>
			/// 演出終了のお知らせ終了時間 
			/// </summary>
			public ObscuredString calcStart { get { return _calcStart; } }
			protected ObscuredString _calcStart;

			/// <summary>
			/// 演出開始のお知らせ終了時間
			/// </summary>
			public ObscuredString resultStart { get { return _resultStart; } }
			protected ObscuredString _resultStart;

			/// <summary>
			/// ランキングのお知らせ終了時間
			/// </summary>
			public ObscuredString resultEnd { get { return _resultEnd; } }
			protected ObscuredString _resultEnd;

			/// <summary>
			/// 称号製限付きかどうか false：限定ではない
			/// </summary>
			public ObscuredBool limitFlag { get { return _limitFlag; } }
			protected ObscuredBool _limitFlag;

			/// <summary>
			/// 出るキャラのバナー0:カード 1:ライブ
			/// </summary>
			public ObscuredInt bgType { get { return _bgType; } }
			protected ObscuredInt _bgType;

			/// <summary>
			/// 出るキャラのバナーID
			/// </summary>
			public ObscuredInt bgId { get { return _bgId; } }
			protected ObscuredInt _bgId;

			/// <summary>
			/// 1:MASTER+の報酬も一緒にもらえる場合
			/// </summary>
			public ObscuredInt masterPlusSupport { get { return _masterPlusSupport; } }
			protected ObscuredInt _masterPlusSupport;

			/// <summary>
			/// Builds a row from a preloaded record in the column order of the table, so the record
			/// must hold at least 14 fields. Any unparsable number throws FormatException.
			/// </summary>
			public EventData(string[] record)
			{
				_id = int.Parse(record[0]);
				_type = byte.Parse(record[1]);
				_name = record[2];
				_noticeStart = record[3];
				_eventStart = record[4];
				_secondHalfStart = record[5];
				_eventEnd = record[6];
				_calcStart = record[7];
				_resultStart = record[8];
				_resultEnd = record[9];
				// Only the exact value 1 gives true; 0, 2 or any other number gives false. The
				// database paths apply the same rule to their integer column.
				_limitFlag = int.Parse(record[10]) == 1;
				_bgType = int.Parse(record[11]);
				_bgId = int.Parse(record[12]);
				_masterPlusSupport = int.Parse(record[13]);
			}

			/// <summary>
			/// Used by the database paths, which read the columns themselves. Every parameter has a
			/// default, so omitted fields become 0, false or an empty string.
			/// </summary>
			public EventData(int id = 0, byte type = 0, string name = "", string noticeStart = "", string eventStart = "", string secondHalfStart = "", string eventEnd = "", string calcStart = "", string resultStart = "", string resultEnd = "", bool limitFlag = false, int bgType = 0, int bgId = 0, int masterPlusSupport = 0)
			{
				this._id = id;
				this._type = type;
				this._name = name;
				this._noticeStart = noticeStart;
				this._eventStart = eventStart;
				this._secondHalfStart = secondHalfStart;
				this._eventEnd = eventEnd;
				this._calcStart = calcStart;
				this._resultStart = resultStart;
				this._resultEnd = resultEnd;
				this._limitFlag = limitFlag;
				this._bgType = bgType;
				this._bgId = bgId;
				this._masterPlusSupport = masterPlusSupport;
			}
		}

		public enum BGType
		{
			/// <summary>
			/// LIVE follows CARD without an explicit value, so it takes 2.
			/// </summary>
			CARD = 1,
			LIVE,
		}

		/// <summary>
		/// 種別 (type): the values of EventDefine.eEventType
		/// </summary>
		public static class EventType
		{
			/// <summary>
			/// Each constant is the int value of the matching EventDefine.eEventType member.
			/// Because they are const, they can serve as case labels when switching on type.
			/// </summary>
			public const int ATAPON = (int)EventDefine.eEventType.Atapon;
			public const int CARAVAN = (int)EventDefine.eEventType.Caravan;
			public const int MEDLEY = (int)EventDefine.eEventType.Medley;
			public const int COTTON_PARTY = (int)EventDefine.eEventType.Party;
			public const int TOUR = (int)EventDefine.eEventType.Tour;
		}

		/// <summary>
		/// 種別 (type), as the open event list compares it
		/// </summary>
		public enum eEventType
		{
			MEDLEY = (int)EventDefine.eEventType.Medley,
			tour = (int)EventDefine.eEventType.Tour,
		}

		/// <summary>
		/// masterPlusSupport
		/// </summary>
		public enum Support
		{
			ENABLE = 1,	// MASTER+の報酬も一緒にもらえる
		}


		// ===============
		// ここから下は変更不要
		// (テーブル名のみが異なるクラスはDatabaseがこのクラスを参照します.)
		// ===============

		// コンストラクタ.
		public MasterEventData(MasterEventDatabase db)
			: base((AbstractMasterDatabase)db)
		{
			// Database mode: both caches start empty and _loadFromMemory stays false, so a cache
			// miss queries _db.
			_lazyPrimaryKeyDictionary = new Dictionary<int, EventData>();
			_dictionaryWithType = new Dictionary<int, List<EventData>>();
			_db = db;
		}

		public MasterEventData(ArrayList list)
			: base(list)
		{
			// Each element of list is itself an ArrayList of strings for one row. A repeated id
			// makes Dictionary.Add throw, and a short or non-numeric record throws from the
			// EventData constructor.
			_lazyPrimaryKeyDictionary = new Dictionary<int, EventData>(list.Count);
			_dictionaryWithType = new Dictionary<int, List<EventData>>();
			for (int i = 0, l = list.Count; i < l; i++) {
				EventData entry = new EventData((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				int key = entry.id;
				_lazyPrimaryKeyDictionary.Add(key, entry);
			}
			// With both flags set, dictionary never queries and Unload keeps the rows, since _db
			// is null here and they could not be read again.
			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, EventData> dictionary {
			get {
				// In database mode the first read runs the select-all query. Later reads return
				// the same dictionary object, which Get and the type lookups keep adding to.
				if (!_preloaded) {
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		public EventData Get(int id)
		{
			int key = id;
			EventData entry;
			// Lookup order is cache, then remembered misses, then one database query. A miss is
			// stored in _notFounds, so asking again for an id that was not found costs no query.
			// In memory mode (_db null) an uncached id simply returns null.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out entry)) {
				if (_db == null) {
					entry = null;
				} else {
					if (_notFounds != null && _notFounds.Contains(key)) {
						// do nothing
					} else {
						entry = _SelectOne(id);
						if (entry == null) {
							if (_notFounds == null) {
								_notFounds = new HashSet<int>();
							}
							_notFounds.Add(key);
						} else {
							_lazyPrimaryKeyDictionary.Add(key, entry);
						}
					}
				}
			}
			return entry;
		}

		// 抽出.
		private EventData _SelectOne(int id)
		{
			// The id is the bound parameter, so result columns start at type: column 0 is type and
			// column 12 is masterPlusSupport. Each of these is one less than in the select-all
			// query.
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_EventData();
			if (query == null) { return null; }
			if (!query.BindInt(1, id)) { return null; }
			EventData result = null;
			if (query.Step()) {
				byte type_ = (byte)query.GetInt(0);
				string name_ = query.GetText(1);
				string noticeStart_ = query.GetText(2);
				string eventStart_ = query.GetText(3);
				string secondHalfStart_ = query.GetText(4);
				string eventEnd_ = query.GetText(5);
				string calcStart_ = query.GetText(6);
				string resultStart_ = query.GetText(7);
				string resultEnd_ = query.GetText(8);
				bool limitFlag_ = query.GetInt(9) == 1;
				int bgType_ = query.GetInt(10);
				int bgId_ = query.GetInt(11);
				int masterPlusSupport_ = query.GetInt(12);
				result = new EventData(id, type_, name_, noticeStart_, eventStart_, secondHalfStart_, eventEnd_, calcStart_, resultStart_, resultEnd_, limitFlag_, bgType_, bgId_, masterPlusSupport_);
			} else {
				// ここでは未発見はエラーとしない
			}
			// Reset lets the prepared query be bound and stepped again by the next lookup.
			query.Reset();
			return result;
		}

		public EventData GetWithType(byte type)
		{
			EventData result;
			// Memory mode returns the first row whose type matches, in dictionary enumeration
			// order, or null when none matches.
			if (_db == null) {
				result = null;
				// インメモリモードならばSQLiteの代わりにdictionaryに対してクエリを実行
				if (_loadFromMemory) {
					foreach (KeyValuePair<int, EventData> pair in _lazyPrimaryKeyDictionary) {
						if (pair.Value.type == type) {
							return pair.Value;
						}
					}
				}
			} else {
				// Only the first row the query yields is used. If a row with that id is already
				// cached, the cached instance is returned instead of the new one, so Get and
				// GetWithType hand out the same object.
				result = _SelectWithType(type);
				if (result != null) {
					int key = result.id;
					if (_lazyPrimaryKeyDictionary.ContainsKey(key)) {
						result = _lazyPrimaryKeyDictionary[key];
					} else {
						_lazyPrimaryKeyDictionary.Add(key, result);
					}
				}
			}
			return result;
		}

		private EventData _SelectWithType(byte type)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_EventData_Type();
			if (query == null) { return null; }
			if (!query.BindInt(1, type)) { return null; }
			EventData result = null;
			if (query.Step()) {
				result = _CreateOrmByQueryResultWithType(query, type);
			}
			query.Reset();
			return result;
		}

		/// <summary>
		/// Caches the list per type, including empty lists. In database mode a failed query returns
		/// null without storing it, so a later call for this type queries again.
		/// </summary>
		public List<EventData> GetListWithType(byte type)
		{
			// The byte type widens to an int key, so type 3 is stored under 3.
			int key = type;
			if (!_dictionaryWithType.ContainsKey(key)) {
				// Memory mode scans every cached row. A type with no rows stores an empty list, so
				// the scan runs only once per type.
				if (_loadFromMemory) {
					List<EventData> resultList = new List<EventData>();
					foreach (KeyValuePair<int, EventData> pair in _lazyPrimaryKeyDictionary) {
						if (pair.Value.type == type) {
							resultList.Add(pair.Value);
						}
					}
					_dictionaryWithType.Add(key, resultList);
				} else {
					List<EventData> list = _ListSelectWithType(type);
					if (list == null) {
						return null;
					}
					_dictionaryWithType.Add(key, list);
				}
			}
			return _dictionaryWithType[key];
		}

		/// <summary>
		/// Lets callers test for null alone instead of checking both null and empty.
		/// </summary>
		public List<EventData> MaybeListWithType(byte type)
		{
			List<EventData> list = GetListWithType(type);
			// Turns an empty list into null.
			return list != null && list.Count > 0 ? list : null;
		}

		private List<EventData> _ListSelectWithType(byte type)
		{
			List<EventData> list = new List<EventData>();
			// Uses the same prepared query as _SelectWithType, but reads every row until Step
			// returns false.
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_EventData_Type();
			if (query == null) { return null; }
			if (!query.BindInt(1, type)) { return null; }
			while (query.Step()) {
				EventData entry = _CreateOrmByQueryResultWithType(query, type);
				int key = entry.id;
				// A row that is already cached replaces the fresh copy, keeping one instance per
				// id across all lookups. New rows are added to the id cache as well.
				if (_lazyPrimaryKeyDictionary.ContainsKey(key)) {
					entry = _lazyPrimaryKeyDictionary[key];
				} else {
					_lazyPrimaryKeyDictionary.Add(key, entry);
				}
				list.Add(entry);
			}
			query.Reset();
			return list;
		}

		/// <summary>
		/// Type comes from the argument because the query binds it rather than selecting it. Column
		/// 0 is id, and columns 1 to 12 hold name through masterPlusSupport.
		/// </summary>
		private EventData _CreateOrmByQueryResultWithType(Sqlite3Plugin.PreparedQuery query, byte type)
		{
			int id_ = query.GetInt(0);
			string name_ = query.GetText(1);
			string noticeStart_ = query.GetText(2);
			string eventStart_ = query.GetText(3);
			string secondHalfStart_ = query.GetText(4);
			string eventEnd_ = query.GetText(5);
			string calcStart_ = query.GetText(6);
			string resultStart_ = query.GetText(7);
			string resultEnd_ = query.GetText(8);
			bool limitFlag_ = query.GetInt(9) == 1;
			int bgType_ = query.GetInt(10);
			int bgId_ = query.GetInt(11);
			int masterPlusSupport_ = query.GetInt(12);
			return new EventData(id_, type, name_, noticeStart_, eventStart_, secondHalfStart_, eventEnd_, calcStart_, resultStart_, resultEnd_, limitFlag_, bgType_, bgId_, masterPlusSupport_);
		}


		public override void Unload()
		{
			// In memory mode the rows come only from the constructor list, so they are kept.
			if (!_loadFromMemory) {
				_lazyPrimaryKeyDictionary.Clear();
				_dictionaryWithType.Clear();
				_preloaded = false;
			}
		}

		private void _ForcePreloadAllEntries()
		{
			// The select-all query returns id in column 0 and type in column 1, so every field
			// sits one column later than in _SelectOne. The using block disposes the query once
			// all rows are read.
			using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_EventData()) {
				while (query.Step()) {
					int id_ = query.GetInt(0);
					byte type_ = (byte)query.GetInt(1);
					string name_ = query.GetText(2);
					string noticeStart_ = query.GetText(3);
					string eventStart_ = query.GetText(4);
					string secondHalfStart_ = query.GetText(5);
					string eventEnd_ = query.GetText(6);
					string calcStart_ = query.GetText(7);
					string resultStart_ = query.GetText(8);
					string resultEnd_ = query.GetText(9);
					bool limitFlag_ = query.GetInt(10) == 1;
					int bgType_ = query.GetInt(11);
					int bgId_ = query.GetInt(12);
					int masterPlusSupport_ = query.GetInt(13);
					int key = id_;
					EventData cache = new EventData(id_, type_, name_, noticeStart_, eventStart_, secondHalfStart_, eventEnd_, calcStart_, resultStart_, resultEnd_, limitFlag_, bgType_, bgId_, masterPlusSupport_);
					// Rows that Get or the type lookups cached earlier are left as they are, so
					// references already handed out stay the cached ones.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key)) {
						_lazyPrimaryKeyDictionary.Add(key, cache);
					}
				}
			}
			_preloaded = true;
		}

		private bool _loadFromMemory;
		private bool _preloaded;

		private MasterEventDatabase _db;
		/// <summary>
		/// Ids the database did not have. The set is created on the first miss and checked by Get
		/// before it queries.
		/// </summary>
		private HashSet<int> _notFounds;
		private Dictionary<int, EventData> _lazyPrimaryKeyDictionary;
		/// <summary>
		/// Maps a type key to the list of rows with that type, filled by GetListWithType.
		/// </summary>
		private Dictionary<int, List<EventData>> _dictionaryWithType;
	}
}
