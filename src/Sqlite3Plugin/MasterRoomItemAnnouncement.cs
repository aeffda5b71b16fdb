/*
 * Serves room_item_announcement rows, keyed by id in a dictionary, where each row is an id with
 * start and end time text. When built from a database, Get fills the dictionary lazily. A miss
 * runs one prepared single-row query through _SelectOne, and ids that the query does not find go
 * into _notFounds so they are not queried again. When built from a preloaded ArrayList, every row
 * is parsed up front, _db stays null, and a miss just returns null. GetItem returns the row with
 * the largest id, works it out once, and then keeps it in _lastItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sqlite3Plugin {
}

namespace Stage {
	// master:room_item_announcement
	public class MasterRoomItemAnnouncement : AbstractMasterData {
		public const string TABLE_NAME = "room_item_announcement";
		
		private MasterRoomDatabase _db;
		private bool _loadFromMemory;
		/// <summary>
		/// Ids that the database query has already reported missing. It is created on the first
		/// miss, and Unload does not clear it.
		/// </summary>
		private HashSet<int> _notFounds;
		private Dictionary<int, RoomItemAnnouncement> _lazyPrimaryKeyDictionary;
		/// <summary>
		/// Set once GetItem has run, even when it found nothing, so a null _lastItem is also kept.
		/// Unload resets neither this flag nor _lastItem.
		/// </summary>
		private bool _lastItemCached;
		private RoomItemAnnouncement _lastItem;

		public MasterRoomItemAnnouncement(MasterRoomDatabase db) : base(db) {
			_lazyPrimaryKeyDictionary = new Dictionary<int, RoomItemAnnouncement>();
			_db = db; // _DbCache は今のところ使わず、直接アクセスする
		}

		public MasterRoomItemAnnouncement(ArrayList list) : base(list) {
			// あらかじめ、メモリ上にロード
			_lazyPrimaryKeyDictionary = new Dictionary<int, RoomItemAnnouncement>(list.Count);

			for (int index = 0, count = list.Count; index < count; ++index) {
				// Each row is an ArrayList of strings, copied to string[] for the record
				// constructor, which reads columns 0 to 2 in that order.
				RoomItemAnnouncement data = new RoomItemAnnouncement((string[])((ArrayList)(list[index])).ToArray (typeof(string)));
				int key = 
					(int)data.id;
				// Dictionary.Add throws on a duplicate id, so a list with a repeated id makes
				// construction fail.
				_lazyPrimaryKeyDictionary.Add(key, data);
			}

			_loadFromMemory = true;
		}

		public RoomItemAnnouncement Get(int id) {
			int key = 
				id;
			RoomItemAnnouncement data;
			// A hit returns at once. On a miss for an id already in _notFounds, the else-if is
			// skipped and data, left null by TryGetValue, is returned without a query.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out data)) {
				if (_db == null) {
					data = null;
					
					if (_loadFromMemory) {
						return data;
					}
				}
				else if (_notFounds == null || !_notFounds.Contains(key))
				{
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
			}
			return data;
		}

		private RoomItemAnnouncement _SelectOne(int id) {
			Sqlite3Plugin.PreparedQuery q = _db.GetSelectQuery_RoomItemAnnouncement();
			if (q == null) {
				return null;
			}
			if (!q.BindInt(1/* index */, id)) {
				return null;
			}
			RoomItemAnnouncement data = null;
			if (q.Step ()) {
				string startTime = 
					q.GetText(0/* column */);
				string endTime = 
					q.GetText(1/* column */);
				data = new RoomItemAnnouncement(id, startTime, endTime);
			}

			// Resets the shared prepared statement so the next _SelectOne can bind and step it
			// again. Only the first row of the step is read.
			q.Reset();
			return data;
		}

		public override void Unload() {
			if (!_loadFromMemory) {
				// メモリにない場合のみサブを空にする
				_lazyPrimaryKeyDictionary.Clear();
			}
		}

		/// <summary>
		/// テーブル内の最後のアイテムを取得
		/// </summary>
		public RoomItemAnnouncement GetItem() {
			if(!_lastItemCached){
				if(_loadFromMemory){
					// キャッシュにロードされているなら、そちらを優先。自前で最後のデータを捜す。
					int maxId = 0;
					foreach(int id in _lazyPrimaryKeyDictionary.Keys){
						if(maxId < id){
							maxId = id;
						}
					}
					// If the preloaded table is empty, maxId stays 0 and this lookup yields
					// null unless id 0 exists.
					_lazyPrimaryKeyDictionary.TryGetValue(maxId, out _lastItem);
					_lastItemCached = true;
				}
				else{
					// まだロードされていないなら、直接取得
					using (Sqlite3Plugin.Query q = _db.Query (string.Format("SELECT MAX(`id`) FROM {0};", TABLE_NAME))) {
						// MAX(id) is read as an int and looked up through Get, so the row also
						// goes into the lazy dictionary.
						if (q.Step ()) {
							int id = q.GetInt(0);
							_lastItem = Get(id);
						}
					}
					_lastItemCached = true;
				}
			}
			return _lastItem;
		}

		// master:room_item_announcement
		public class RoomItemAnnouncement {
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _startTime;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _endTime;

			public RoomItemAnnouncement(string[] record) {
				_id = int.Parse(record[0]);
				_startTime = record[1];
				_endTime = record[2];
			}

			public RoomItemAnnouncement(int id = 0, string startTime = "", string endTime = "") {
				_id = id;
				_startTime = startTime;
				_endTime = endTime;
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id {
				get {
					return this._id;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString startTime {
				get {
					return this._startTime;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString endTime {
				get {
					return this._endTime;
				}
			}
		}
	}
}
