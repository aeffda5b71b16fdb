/*
 * Keeps the story exchange master rows in memory, keyed by story detail id. The rows come either
 * all at once from a list of string records or on demand from a MasterStoryDatabase. Get checks
 * the in-memory dictionary first, then falls back to a single-row query, and records misses in a
 * negative set so an absent key is not queried twice. The dictionary property loads every row the
 * first time it is read, and Unload empties that cache so the next read reloads it.
 * IsExchangableStory reads through the dictionary and compares the current time with each row's
 * optional start and end strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sqlite3Plugin;
namespace Stage{
	public class MasterStoryExchangeData : AbstractMasterData {
		public const string TABLE_NAME = "story_exchange_data";
		/// <summary>
		/// One row of the story exchange table, with every column held in an obscured wrapper and
		/// exposed only through read-only getters, so one instance can be shared from the parent's
		/// cache.
		/// </summary>
		public class StoryExchangeData {
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _storyDetailId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _costType;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _costId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _costValue;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _startDate;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _endDate;
			
			/// <summary>
			/// Reads fields by position: id, story detail id, cost type, cost id, cost value, start
			/// date, end date. int.Parse throws on a non-numeric field, and a record shorter than
			/// seven entries throws on indexing.
			/// </summary>
			public StoryExchangeData(string[] record) {
                _id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[0]);
			    _storyDetailId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[1]);
			    _costType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[2]);
			    _costId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[3]);
			    _costValue = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[4]);
			    _startDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[5];
			    _endDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[6];
			}
            /// <summary>
            /// Used by the database loaders. With the defaults the dates are empty strings, which
            /// IsExchangableStory treats as having no time limit on either side.
            /// </summary>
            public StoryExchangeData(
				int id = 0,
				int storyDetailId = 0,
				int costType = 0,
				int costId = 0,
				int costValue = 0,
				string startDate = "",
				string endDate = ""
			) {
                _id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
                _storyDetailId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)storyDetailId;
                _costType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)costType;
                _costId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)costId;
                _costValue = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)costValue;
                _startDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)startDate;
                _endDate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)endDate;
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id {
				get{
					return this._id;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt storyDetailId {
				get{
					return this._storyDetailId;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt costType {
				get{
					return this._costType;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt costId {
				get{
					return this._costId;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt costValue {
				get{
					return this._costValue;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString startDate {
				get{
					return this._startDate;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString endDate {
				get{
					return this._endDate;
				}
			}
		}
		
		/// <summary>
		/// Null when built from a list, so Get never queries and only rows already in memory are
		/// visible.
		/// </summary>
		private MasterStoryDatabase _db;
		private bool _loadFromMemory;
		/// <summary>
		/// True once the dictionary holds every row. The list constructor or
		/// _ForcePreloadAllEntries sets it, and Unload clears it again for database-backed
		/// instances.
		/// </summary>
		private bool _preloaded;
		/// <summary>
		/// Story detail ids that a single-row query failed to find. The set is created on the first
		/// miss, and Unload does not clear it.
		/// </summary>
		private HashSet<int> _notFounds;
		/// <summary>
		/// Keyed by storyDetailId rather than by the id column. Get fills it one row at a time and
		/// the preload fills it completely.
		/// </summary>
		private Dictionary<int, StoryExchangeData> _lazyPrimaryKeyDictionary;
		
		public MasterStoryExchangeData(MasterStoryDatabase db) :
			base((AbstractMasterDatabase)(db)) {
			_lazyPrimaryKeyDictionary = new Dictionary<int, StoryExchangeData>();
			_db = db;
		}
		
		public MasterStoryExchangeData(ArrayList list) :
			base(list) {
			_lazyPrimaryKeyDictionary = new Dictionary<int, StoryExchangeData>(list.Count);
			for (int i = 0, count = list.Count; i < count; ++i) {
                StoryExchangeData tmpData = new StoryExchangeData((string[])((ArrayList)list[i]).ToArray(typeof(string)));
                int key = (int)tmpData.storyDetailId;
                // Dictionary.Add throws when two records share a story detail id, so the list must
                // hold one row per story detail.
                _lazyPrimaryKeyDictionary.Add(key, tmpData);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

		/// <summary>
		///  全部入りのDictionaryを取得する
		/// </summary>
		public Dictionary<int, StoryExchangeData> dictionary {
			get {
				// The first read on a database-backed instance runs the select-all query. Later
				// reads return the same dictionary object, which also includes rows that Get adds
				// afterwards.
				if (!_preloaded) {
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		/// <summary>
		/// IDを指定してデータを取得する
		/// </summary>
		/// <param name="storyDetailId"></param>
		/// <returns></returns>
		public StoryExchangeData Get(
			int storyDetailId
		) {
			int key = storyDetailId;
			StoryExchangeData val;
			// Lookup order is cache, then negative set, then one query. A miss with no database
			// returns null. A key already in the negative set keeps the null that TryGetValue left
			// in val.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out val)) {
				if (_db == null) {
					val = null;
				} else if (_notFounds != null && _notFounds.Contains(key)) {
				} else {
					val = _SelectOne(storyDetailId);
					if (val == null) {
						if (_notFounds == null) {
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add(key);
					} else {
						// Only hits are cached, so a later preload sees this key and does not add
						// a duplicate.
						_lazyPrimaryKeyDictionary.Add(key, val);
					}
				}}
			return val;
		}

		/// <summary>
		/// Listメモリ版にないデータを単体取得する(内部用)
		/// </summary>
		StoryExchangeData _SelectOne(
			int storyDetailId
		) {
			// The single-row statement is held by the database object and reused, so it is reset
			// at the end rather than disposed.
			var query = _db.GetSelectQuery_StoryExchangeData();
			if (query == null) {
				return null;
			}
			if (!query.BindInt(1, storyDetailId)) {
				return null;
			}
			StoryExchangeData val = null;
			// The story detail id is the bound parameter and is not read back. The columns
			// therefore run from id at 0 to endDate at 5, one position lower than in the
			// select-all query.
			if (query.Step()) {
				var id = query.GetInt(0);
				var costType = query.GetInt(1);
				var costId = query.GetInt(2);
				var costValue = query.GetInt(3);
				var startDate = query.GetText(4);
				var endDate = query.GetText(5);
				val = new StoryExchangeData(
					id,
					storyDetailId,
					costType,
					costId,
					costValue,
					startDate,
					endDate
				);
			} else {
				// There's no entry in the table.
			}
			query.Reset();
			return val;
		}

		/// <summary>
		/// メモリをクリアする
		/// </summary>
		public override void Unload() {
			// Data built from a list has no database to reload from, so it is kept. For
			// database-backed data both the cache and the preloaded flag are cleared.
			if (!_loadFromMemory) {
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}
		
		void _ForcePreloadAllEntries() {
			// The using block disposes the select-all statement after the last row has been
			// stepped.
			using (var query = _db.GetSelectAllQuery_StoryExchangeData()) {
				while (query.Step()) {
					var id = query.GetInt(0);
		            var storyDetailId = query.GetInt(1);
		            var costType = query.GetInt(2);
		            var costId = query.GetInt(3);
		            var costValue = query.GetInt(4);
		            var startDate = query.GetText(5);
		            var endDate = query.GetText(6);
					int key = storyDetailId;
					StoryExchangeData val = new StoryExchangeData(
						id,
				        storyDetailId,
				        costType,
				        costId,
				        costValue,
				        startDate,
				        endDate
					);
					// Rows already cached by Get stay as they are. When several rows share a story
					// detail id, the first one read is kept.
					if (_lazyPrimaryKeyDictionary.ContainsKey(key) == false) {
						_lazyPrimaryKeyDictionary.Add(key, val);
					}
				}
			}
			_preloaded = true;
		}
		
		/// <summary>
		/// 商品交換可能なストーリーかどうかの判定
		/// </summary>
		/// <param name="detailId"></param>
		/// <returns></returns>
        public bool IsExchangableStory(int detailId) {
            // Reading the property can trigger the full-table preload on first use.
            var dic = this.dictionary;
            if (dic.ContainsKey(detailId)) {
                // An empty start means no lower limit. A non-empty value must parse with
                // DateTime.Parse, or an exception is thrown.
                if (!string.IsNullOrEmpty(dic[detailId].startDate.ToString())) {
                    //開始時間が入力されていれば、開始時刻より前は再生不可能
                    DateTime startTime = DateTime.Parse(dic[detailId].startDate.ToString());
                    DateTime now = TimeUtil.GetDateTime();
                    // The start is inclusive: when now equals the start, CompareTo returns 0 and
                    // the check passes.
                    if (now.CompareTo(startTime) < 0) {
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(dic[detailId].endDate.ToString())) {
                    //終了時間が入力されていれば、終了時刻より後は再生不可能
                    DateTime endTime = DateTime.Parse(dic[detailId].endDate.ToString());
                    // The end is exclusive: at exactly the end time CompareTo returns 0, which
                    // already returns false. The clock is read again here rather than reusing now.
                    if (TimeUtil.GetDateTime().CompareTo(endTime) >= 0) {
                        return false;
                    }
                }
                return true;
			}
            // A story detail id with no row is never exchangeable.
            return false;
        }
	}
}
