/*
 * Holds the exchange master table rows, loading them from an in-memory record list or lazily from
 * a SQLite database. It uses the same id cache and miss set as the event table. On top of the full
 * row set it keeps per-event views. SetEventList fills a flat list that GetTypeList and
 * GetIdFromGroupId read, while SetEventIdList groups rows by groupId into a dictionary that
 * GetTypeExchangeList filters. Both setters read dictionary, which in database mode loads every
 * row first, and both record a cost type and id from a matching row.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


namespace Stage
{
	public class MasterEventExchangeData :
		AbstractMasterData
	{
		public const string TABLE_NAME = "exchange_data";

		/// <summary>
		/// None, Card, Item and Other take the values 0 to 3, the same numbering described for the
		/// costType column.
		/// </summary>
		public enum ExchangeType {
			None,
			Card,
			Item,
			Other
		}

		// クラス定義.
		public class EventExchangeData
		{
			/// <summary>
			/// ID ゲーム内参照用、unique制約
			/// </summary>
			public ObscuredInt id { get { return _id; } }
			protected ObscuredInt _id;

			/// <summary>
			/// マスターデータの種別（０：交換　１：系統交換）
			/// </summary>
			public ObscuredInt type { get { return _type; } }
			protected ObscuredInt _type;

			/// <summary>
			/// 対象となるイベントＩＤ：
			/// </summary>
			public ObscuredInt eventId { get { return _eventId; } }
			protected ObscuredInt _eventId;

			/// <summary>
			/// ターン内の系統交換でグループを形成する為		
			/// </summary>
			public ObscuredInt groupId { get { return _groupId; } }
			protected ObscuredInt _groupId;

			/// <summary>
			/// 交換更新条件
			/// </summary>
			public ObscuredInt limitNum { get { return _limitNum; } }
			protected ObscuredInt _limitNum;

			/// <summary>
			/// 交換に必要な通貨の種別（０：なし　１：カード　２：アイテム　３：その他）
			/// </summary>
			public ObscuredInt costType { get { return _costType; } }
			protected ObscuredInt _costType;

			/// <summary>
			/// 交換に必要な通貨のＩＤ
			/// </summary>
			public ObscuredInt costId { get { return _costId; } }
			protected ObscuredInt _costId;

			/// <summary>
			/// 交換に必要な通貨の数値
			/// </summary>
			public ObscuredInt costValue { get { return _costValue; } }
			protected ObscuredInt _costValue;

			/// <summary>
			/// ディスカウント条件となる交換数
			/// </summary>
			public ObscuredInt discountCount { get { return _discountCount; } }
			protected ObscuredInt _discountCount;

			/// <summary>
			/// ディスカウント後の交換に必要な通貨の数値
			/// </summary>
			public ObscuredInt discountCostValue { get { return _discountCostValue; } }
			protected ObscuredInt _discountCostValue;

			/// <summary>
			/// 見返りの種類（０：なし　１：アイテム　２：カード　３：曲）
			/// </summary>
			public ObscuredInt getType { get { return _getType; } }
			protected ObscuredInt _getType;

			/// <summary>
			/// 見返りのＩＤ：
			/// </summary>
			public ObscuredInt getId { get { return _getId; } }
			protected ObscuredInt _getId;

			/// <summary>
			/// 見返りの数値
			/// </summary>
			public ObscuredInt getValue { get { return _getValue; } }
			protected ObscuredInt _getValue;

			/// <summary>
			/// Reads the 13 columns in table order. Every field is an integer, so non-numeric text
			/// throws FormatException, and a record with fewer than 13 fields throws
			/// IndexOutOfRangeException.
			/// </summary>
			public EventExchangeData(string[] record)
			{
				_id = int.Parse(record[0]);
				_type = int.Parse(record[1]);
				_eventId = int.Parse(record[2]);
				_groupId = int.Parse(record[3]);
				_limitNum = int.Parse(record[4]);
				_costType = int.Parse(record[5]);
				_costId = int.Parse(record[6]);
				_costValue = int.Parse(record[7]);
				_discountCount = int.Parse(record[8]);
				_discountCostValue = int.Parse(record[9]);
				_getType = int.Parse(record[10]);
				_getId = int.Parse(record[11]);
				_getValue = int.Parse(record[12]);
			}

			/// <summary>
			/// Used by the database paths; every omitted parameter defaults to 0.
			/// </summary>
			public EventExchangeData(int id = 0, int type = 0, int eventId = 0, int groupId = 0, int limitNum = 0, int costType = 0, int costId = 0, int costValue = 0, int discountCount = 0, int discountCostValue = 0, int getType = 0, int getId = 0, int getValue = 0)
			{
				this._id = id;
				this._type = type;
				this._eventId = eventId;
				this._groupId = groupId;
				this._limitNum = limitNum;
				this._costType = costType;
				this._costId = costId;
				this._costValue = costValue;
				this._discountCount = discountCount;
				this._discountCostValue = discountCostValue;
				this._getType = getType;
				this._getId = getId;
				this._getValue = getValue;
			}
		}


		// ===============
		// ここから下は変更不要
		// (テーブル名のみが異なるクラスはDatabaseがこのクラスを参照します.)
		// ===============

		// コンストラクタ.
		public MasterEventExchangeData(MasterEventDatabase db)
			: base((AbstractMasterDatabase)db)
		{
			// Database mode: rows are fetched on demand through Get, or all at once through
			// dictionary.
			_lazyPrimaryKeyDictionary = new Dictionary<int, EventExchangeData>();
			_db = db;
		}

		public MasterEventExchangeData(ArrayList list)
			: base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, EventExchangeData>(list.Count);
			for (int i = 0, l = list.Count; i < l; i++) {
				// Each element of list is an ArrayList of strings for one row, and a repeated id
				// makes Dictionary.Add throw.
				EventExchangeData entry = new EventExchangeData((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				int key = entry.id;
				_lazyPrimaryKeyDictionary.Add(key, entry);
			}
			// With both flags set, dictionary never queries and Unload leaves the rows in place.
			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, EventExchangeData> dictionary {
			get {
				if (!_preloaded) {
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		public EventExchangeData Get(int id)
		{
			int key = id;
			EventExchangeData entry;
			// Same lookup order as the event table: cache, remembered misses, then one query. In
			// memory mode an uncached id returns null.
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
		private EventExchangeData _SelectOne(int id)
		{
			// Column 0 is type because id is bound rather than selected. The select-all query puts
			// id at column 0 and shifts every field up by one.
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_EventExchangeData();
			if (query == null) { return null; }
			if (!query.BindInt(1, id)) { return null; }
			EventExchangeData result = null;
			if (query.Step()) {
				int type_ = query.GetInt(0);
				int eventId_ = query.GetInt(1);
				int groupId_ = query.GetInt(2);
				int limitNum_ = query.GetInt(3);
				int costType_ = query.GetInt(4);
				int costId_ = query.GetInt(5);
				int costValue_ = query.GetInt(6);
				int discountCount_ = query.GetInt(7);
				int discountCostValue_ = query.GetInt(8);
				int getType_ = query.GetInt(9);
				int getId_ = query.GetInt(10);
				int getValue_ = query.GetInt(11);
				result = new EventExchangeData(id, type_, eventId_, groupId_, limitNum_, costType_, costId_, costValue_, discountCount_, discountCostValue_, getType_, getId_, getValue_);
			} else {
				// ここでは未発見はエラーとしない
			}
			query.Reset();
			return result;
		}

		public override void Unload()
		{
			// Only the id cache is cleared. The per-event list, the group dictionary and the
			// recorded cost type and id are kept.
			if (!_loadFromMemory) {
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}

		private void _ForcePreloadAllEntries()
		{
			using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_EventExchangeData()) {
				while (query.Step()) {
					int id_ = query.GetInt(0);
					int type_ = query.GetInt(1);
					int eventId_ = query.GetInt(2);
					int groupId_ = query.GetInt(3);
					int limitNum_ = query.GetInt(4);
					int costType_ = query.GetInt(5);
					int costId_ = query.GetInt(6);
					int costValue_ = query.GetInt(7);
					int discountCount_ = query.GetInt(8);
					int discountCostValue_ = query.GetInt(9);
					int getType_ = query.GetInt(10);
					int getId_ = query.GetInt(11);
					int getValue_ = query.GetInt(12);
					int key = id_;
					EventExchangeData cache = new EventExchangeData(id_, type_, eventId_, groupId_, limitNum_, costType_, costId_, costValue_, discountCount_, discountCostValue_, getType_, getId_, getValue_);
					// Rows that Get already cached keep their existing instance.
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
		private HashSet<int> _notFounds;
		private Dictionary<int, EventExchangeData> _lazyPrimaryKeyDictionary;

		/// <summary>
		/// key:groupID、value:交換リスト
		/// </summary>
		private Dictionary<int, List<EventExchangeData>> _eventIdDictionary = new Dictionary<int, List<EventExchangeData>>();

		/// <summary>
		/// key:groupID、value:交換リスト
		/// </summary>
		public Dictionary<int, List<EventExchangeData>> eventIdDictionary {
			// Returns the live dictionary, not a copy. It is filled only by SetEventIdList and
			// never cleared here, so groups accumulate across events.
			get { return _eventIdDictionary; }
		}

		/// <summary>
		/// Flat list of the rows for the last eventId passed to SetEventList; GetTypeList and
		/// GetIdFromGroupId read it.
		/// </summary>
		private List<EventExchangeData> _eventIdList = new List<EventExchangeData>();
		public List<EventExchangeData> eventIdList {
			get { return _eventIdList; }
		}

		/// <summary>
		/// Cost type and id taken from the first matching row that has a nonzero cost type. Once
		/// nonzero, later calls to either setter do not change them, even for another event.
		/// </summary>
		private int _costType;
		public int costType {
			get { return _costType; }
		}

		private int _costId;
		public int costId {
			get { return _costId; }
		}

		/// <summary>
		/// 指定したイベントIDと同じデータを取得する
		/// 　最後に検索したもの以外クリアされる
		/// </summary>
		public void SetEventList(int eventId)
		{
			// Clearing first replaces the previous event's rows. Rows are then added in dictionary
			// enumeration order, and reading dictionary forces the full load in database mode.
			_eventIdList.Clear();
			foreach (KeyValuePair<int, EventExchangeData> pair in dictionary) {
				if (pair.Value.eventId == eventId) {
					// The cost is recorded only while _costType is still 0, so a row with cost
					// type 0 lets a later row set it.
					if (_costType == 0) {
						_costType = pair.Value.costType;
						_costId = pair.Value.costId;
					}
					_eventIdList.Add(pair.Value);
				}
			}
		}

		/// <summary>
		/// 種類ごとに分ける
		/// </summary>
		public List<EventExchangeData> GetTypeList(int type)
		{
			List<EventExchangeData> typeList = new List<EventExchangeData>();
			// Reads only _eventIdList, so SetEventList must run first. It returns a new list,
			// which is empty when no row has the type.
			for (int i = 0; i < _eventIdList.Count; i++) {
				if (_eventIdList[i].type == type) {
					typeList.Add(_eventIdList[i]);
				}
			}
			return typeList;
		}

		/// <summary>
		/// グループ交換用：GroupIdのIdをとる
		/// </summary>
		/// <returns>The identifier from group identifier.</returns>
		/// <param name="groupId">Group identifier.</param>
		public int GetIdFromGroupId(int groupId)
		{
			int eventId = 0;
			// Returns the id of the first listed row in the group. It returns 0 when no row has
			// that groupId or SetEventList has not run.
			for (int i = 0; i < _eventIdList.Count; i++) {
				if (groupId == _eventIdList[i].groupId) {
					eventId = _eventIdList[i].id;
					break;
				}
			}
			return eventId;
		}

		/// <summary>
		/// 指定したイベントIDと同じデータを取得する
		/// 　メモリにあらかじめ入っているものを取得
		/// </summary>
		public void SetEventIdList(int eventId)
		{
			// Gathers this event's rows first, then builds one list per groupId from them.
			List<EventExchangeData> nowDataList = new List<EventExchangeData>();
			foreach (KeyValuePair<int, EventExchangeData> pair in dictionary) {
				if (pair.Value.eventId == eventId) {
					nowDataList.Add(pair.Value);
				}
			}

			for (int i = 0; i < nowDataList.Count; i++) {
				// Groups already present are skipped, including ones stored for an earlier event,
				// so their lists are not replaced. For example, rows a and b with groupId 5 and
				// row c with groupId 7 give {5: [a, b], 7: [c]}.
				if (!eventIdDictionary.ContainsKey(nowDataList[i].groupId)) {
					if (_costType == 0) {
						_costType = nowDataList[i].costType;
						_costId = nowDataList[i].costId;
					}
					int groupId = nowDataList[i].groupId;
					List<EventExchangeData> nowList = new List<EventExchangeData>();
					for (int j = 0; j < nowDataList.Count; j++) {
						if (groupId == nowDataList[j].groupId) {
							nowList.Add(nowDataList[j]);
						}
					}
					// Each stored list contains at least the row that started it, so
					// GetTypeExchangeList can read element 0.
					eventIdDictionary.Add(groupId, nowList);
				}
			}
		}

		/// <summary>
		/// 種類ごとに分ける(eventIdDictionaryからとってくる）
		/// </summary>
		/// <param name="type">Type.</param>
		public Dictionary<int, List<EventExchangeData>> GetTypeExchangeList(int type)
		{
			Dictionary<int, List<EventExchangeData>> typeList = new Dictionary<int, List<EventExchangeData>>();
			foreach (KeyValuePair<int, List<EventExchangeData>> pair in eventIdDictionary) {
				// A group is classified by the type of its first row only. The result holds the
				// same list instances, not copies.
				if (pair.Value[0].type == type) {
					typeList.Add(pair.Key, pair.Value);
				}
			}
			return typeList;
		}
	}
}
