/*
 * Holds the tips master table keyed by id. The rows come either from a list of string records or
 * from a MasterTipsDatabase, through cached single-row lookups and a one-time full preload.
 * GetFixedTipsData maps each fixed enum value to a hardcoded tips id and reads it through Get. The
 * two random pickers walk the full dictionary twice: the first pass counts the rows that pass the
 * filters, a random position is drawn, and the second pass with the same filters returns the row
 * at that position. Both passes rely on the dictionary keeping the same contents and order between
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sqlite3Plugin;
namespace Stage{
	public class MasterTips : AbstractMasterData {
		public const string TABLE_NAME = "tips";

		/// <summary>
		/// None and Max have no case in GetFixedTipsData, so they fall through to tips id 0.
		/// </summary>
		public enum eFixedTipsType {
			None = 0,
			FirstInit = 1,
			TutorialStoryOpening,
			TutorialSelectIdol,
			TutorialSelectIdolAfter,
			TutorialGacha1,
			TutorialGacha2,
			TutorialGacha3,
			TutorialTrainingLive1,
			TutorialTrainingLive2,
			TutorialTrainingLive3,
			TutorialTrainingLive4,
			TutorialEvolution1,
			TutorialEvolution2,
			TutorialEvolution3,
			TutorialEvolution4,
			TutorialLive1,
			TutorialLive2,
			TutorialLive3,
			TutorialLive4,
			TutorialRoom1,
			TutorialRoom2,
			TutorialNameEdit,
			TutorialFinish1,
			TutorialFinish2,
			MultiMatching,

			Max
		}

		/// <summary>
		/// tips_typeの種類
		/// </summary>
		public enum eTipsType {
			None = 0,
			Chara = 1,
			Item,
			Normal,
			/// <summary>
			/// GetTipsDataRandom can return only Chara, Item and Normal, and GetComicDataRandom
			/// only Commic. None and Max are never picked.
			/// </summary>
			Commic = 4,
			Max
		}
		public class Tips {
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _tipsType;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _value;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _index;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _title;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _comment;
			
			/// <summary>
			/// Reads fields by position: id, tips type, value, index, title, comment. int.Parse
			/// throws on a non-numeric field.
			/// </summary>
			public Tips(string[] record) {
                _id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[0]);
			    _tipsType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[1]);
			    _value = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[2]);
			    _index = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[3]);
			    _title = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[4];
			    _comment = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[5];
			}
            public Tips(
				int id = 0,
				int tipsType = 0,
				int value = 0,
				int index = 0,
				string title = "",
				string comment = ""
			) {
                _id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
                _tipsType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)tipsType;
                _value = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)value;
                _index = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)index;
                _title = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)title;
                _comment = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)comment;
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id {
				get{
					return this._id;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt tipsType {
				get{
					return this._tipsType;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt value {
				get{
					return this._value;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt index {
				get{
					return this._index;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString title {
				get{
					return this._title;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString comment {
				get{
					return this._comment;
				}
			}
            /// <summary>
            /// Casts the raw stored number, so a tips type outside the enum comes back as an
            /// undefined eTipsType value, which neither random picker accepts.
            /// </summary>
            public eTipsType type {
                get{
                    return (eTipsType)(int)_tipsType;
                }
            }
		}
		
		private MasterTipsDatabase _db;
		private bool _loadFromMemory;
		private bool _preloaded;
		/// <summary>
		/// Ids that a single-row query failed to find. The set is created on the first miss and is
		/// not cleared by Unload.
		/// </summary>
		private HashSet<int> _notFounds;
		private Dictionary<int, Tips> _lazyPrimaryKeyDictionary;
		public const int TIPS_TYPE_NUM = 5;
		
		public MasterTips(MasterTipsDatabase db) :
			base((AbstractMasterDatabase)(db)) {
			_lazyPrimaryKeyDictionary = new Dictionary<int, Tips>();
			_db = db;
		}
		
		public MasterTips(ArrayList list) :
			base(list) {
			_lazyPrimaryKeyDictionary = new Dictionary<int, Tips>(list.Count);
			for (int i = 0, count = list.Count; i < count; ++i) {
                Tips tmpData = new Tips((string[])((ArrayList)list[i]).ToArray(typeof(string)));
                int key = (int)tmpData.id;
                // Dictionary.Add throws on a duplicate id, and the data is marked complete, so
                // dictionary and Get never touch a database.
                _lazyPrimaryKeyDictionary.Add(key, tmpData);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

		/// <summary>
		///  全部入りのDictionaryを取得する
		/// </summary>
		public Dictionary<int, Tips> dictionary {
			get {
				// A database-backed instance loads the whole table on the first read. Later reads
				// return the same cached dictionary.
				if (!_preloaded) {
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		/// <summary>
		/// IDを指定してデータを取得する
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public Tips Get(
			int id
		) {
			int key = id;
			Tips val;
			// Checks the cache, then the negative set, then runs one query. A miss with no
			// database returns null, and a successful query is cached.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out val)) {
				if (_db == null) {
					val = null;
				} else if (_notFounds != null && _notFounds.Contains(key)) {
				} else {
					val = _SelectOne(id);
					if (val == null) {
						if (_notFounds == null) {
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add(key);
					} else {
						_lazyPrimaryKeyDictionary.Add(key, val);
					}
				}}
			return val;
		}

		/// <summary>
		/// Listメモリ版にないデータを単体取得する(内部用)
		/// </summary>
		Tips _SelectOne(
			int id
		) {
			// The single-row statement belongs to the database object and is only reset at the
			// end, so it can be bound again on the next call.
			var query = _db.GetSelectQuery_Tips();
			if (query == null) {
				return null;
			}
			if (!query.BindInt(1, id)) {
				return null;
			}
			Tips val = null;
			// The id is the bound parameter, so the columns start with the tips type at position
			// 0.
			if (query.Step()) {
				var tipsType = query.GetInt(0);
				var value = query.GetInt(1);
				var index = query.GetInt(2);
				var title = query.GetText(3);
				var comment = query.GetText(4);
				val = new Tips(
					id,
					tipsType,
					value,
					index,
					title,
					comment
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
			// Data built from a list is kept. Database-backed data is dropped, and the next
			// dictionary read runs the full preload again.
			if (!_loadFromMemory) {
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}
		
		void _ForcePreloadAllEntries() {
			// The using block disposes the select-all statement once every row has been stepped.
			using (var query = _db.GetSelectAllQuery_Tips()) {
				while (query.Step()) {
					var id = query.GetInt(0);
		            var tipsType = query.GetInt(1);
		            var value = query.GetInt(2);
		            var index = query.GetInt(3);
		            var title = query.GetText(4);
		            var comment = query.GetText(5);
					int key = id;
					Tips val = new Tips(
						id,
                        tipsType,
                        value,
                        index,
                        title,
                        comment
					);
					// Rows already cached by Get are not replaced. For a duplicate id in the
					// table, the first row read is kept.
					if (_lazyPrimaryKeyDictionary.ContainsKey(key) == false) {
						_lazyPrimaryKeyDictionary.Add(key, val);
					}
				}
			}
			_preloaded = true;
		}

        /// <summary>
        /// 固定tipsデータを返す
        /// </summary>
        /// <returns></returns>
		public Tips GetFixedTipsData(eFixedTipsType type) {
            // Any enum value without a case, such as None or Max, leaves 0 here, so Get is asked
            // for id 0.
            int tipsId = 0;

            switch (type) {
                case eFixedTipsType.FirstInit:
                    tipsId = 40057;
                    break;

                case eFixedTipsType.TutorialStoryOpening:
                    tipsId = 30004;
                    break;

                case eFixedTipsType.TutorialSelectIdol:
                    tipsId = 30005;
                    break;

                case eFixedTipsType.TutorialSelectIdolAfter:
                    tipsId = 30006;
                    break;

                case eFixedTipsType.TutorialGacha1:
                    tipsId = 40058;
                    break;

                case eFixedTipsType.TutorialGacha2:
                    tipsId = 30007;
                    break;

                case eFixedTipsType.TutorialGacha3:
                    tipsId = 30008;
                    break;

                case eFixedTipsType.TutorialTrainingLive1:
                    tipsId = 30002;
                    break;
                    
                case eFixedTipsType.TutorialTrainingLive2:
                    tipsId = 30009;
                    break;

                case eFixedTipsType.TutorialTrainingLive3:
                    tipsId = 30010;
                    break;

                case eFixedTipsType.TutorialTrainingLive4:
                    tipsId = 30011;
                    break;

                case eFixedTipsType.TutorialEvolution1:
                    tipsId = 30012;
                    break;

                case eFixedTipsType.TutorialEvolution2:
                    tipsId = 30013;
                    break;

                case eFixedTipsType.TutorialEvolution3:
                    tipsId = 30014;
                    break;

                case eFixedTipsType.TutorialEvolution4:
                    tipsId = 30015;
                    break;

                case eFixedTipsType.TutorialLive1:
                    tipsId = 30016;
                    break;

                case eFixedTipsType.TutorialLive2:
                    tipsId = 30017;
                    break;

                case eFixedTipsType.TutorialLive3:
                    tipsId = 30003;
                    break;

                case eFixedTipsType.TutorialLive4:
                    tipsId = 30018;
                    break;

                case eFixedTipsType.TutorialRoom1:
                    tipsId = 40059;
                    break;

                case eFixedTipsType.TutorialRoom2:
                    tipsId = 30019;
                    break;

                case eFixedTipsType.TutorialNameEdit:
                    tipsId = 30020;
                    break;

                case eFixedTipsType.TutorialFinish1:
                    tipsId = 30021;
                    break;

                case eFixedTipsType.TutorialFinish2:
                    tipsId = 30022;
                    break;

                case eFixedTipsType.MultiMatching:
                    tipsId = 30024;
                    break;
            }
            // Goes through Get, so a fixed tip costs at most one single-row query and is then
            // cached, without loading the whole table. Returns null when the id has no row.
            return Get(tipsId);
        }

        /// <summary>
        /// tipsデータをランダムで返す
        /// </summary>
        /// <returns></returns>
        public Tips GetTipsDataRandom(List<int> exclusiveList, eTipsType filter = eTipsType.None) {
            // Counts the candidates. exclusiveList must not be null, because Contains is called on
            // it for every row of an accepted type.
            int num = 0;
            foreach (KeyValuePair<int, Tips> keypair in this.dictionary) {
                // tipsTypeでの絞り込み
                if (keypair.Value.type != eTipsType.Chara &&
                     keypair.Value.type != eTipsType.Item &&
                     keypair.Value.type != eTipsType.Normal) {
                    continue;
				}

                // 除外対象に含まれているなら対象外
                if (exclusiveList.Contains(keypair.Value.id)) {
                    continue;
                }

                // モバゲーのみ表示するできごとのtipsは除外
                if (keypair.Value.type == eTipsType.Normal && keypair.Value.value > 0) {
                    continue;
                }

                // filter対象のタイプのtips以外なら対象外
                if (filter != eTipsType.None && filter != keypair.Value.type) {
                    continue;
                }

                num++;
            }
            
            // 再抽選を行ったら要素数と同じランダム値を取得する可能性があるので防止する
            int randValue = UnityEngine.Random.Range(0, num);
            if (randValue == num) {
                randValue = num - 1;
            }

            int index = 0;
            // Applies the same filters in the same order, so index counts the same candidates and
            // stops at position randValue.
            foreach (KeyValuePair<int, Tips> keypair in this.dictionary) {
                // tipsTypeでの絞り込み
                if (keypair.Value.type != eTipsType.Chara &&
                     keypair.Value.type != eTipsType.Item &&
                     keypair.Value.type != eTipsType.Normal) {
                    continue;
				}

                // 除外対象に含まれているなら対象外
                if (exclusiveList.Contains(keypair.Value.id)) {
                    continue;
                }

                // modageのみ表示するできごとのtipsは除外
                if (keypair.Value.type == eTipsType.Normal && keypair.Value.value > 0) {
                    continue;
                }

                // filter対象のタイプのtips以外なら対象外
                if (filter != eTipsType.None && filter != keypair.Value.type) {
                    continue;
                }

                if (randValue == index) {
                    return keypair.Value;
                }
                index++;
			}
            // Reached when num was 0, since randValue is then -1 and no index matches it.
            return null;
        }

        /// <summary>
        /// 漫画tipsを返す
        /// </summary>
        /// <param name="exclusiveList"></param>
        /// <returns></returns>
        public Tips GetComicDataRandom(List<int> exclusiveList) {
            // Uses the same two-pass pick as GetTipsDataRandom. Here only Commic rows not in
            // exclusiveList are candidates, and no value check applies.
            int num = 0;
            foreach (KeyValuePair<int, Tips> keypair in this.dictionary) {
                // tipsTypeでの絞り込み
                if (keypair.Value.type != eTipsType.Commic) {
                    continue;
				}

                // 除外対象に含まれているなら対象外
                if (exclusiveList.Contains(keypair.Value.id)) {
                    continue;
                }
                num++;
            }

            // 再抽選を行ったら要素数と同じランダム値を取得する可能性があるので防止する
            int randValue = UnityEngine.Random.Range(0, num);
            if (randValue == num) {
                randValue = num - 1;
            }

            int index = 0;
            foreach (KeyValuePair<int, Tips> keypair in this.dictionary) {
                // tipsTypeでの絞り込み
                if (keypair.Value.type != eTipsType.Commic) {
                    continue;
				}

                // 除外対象に含まれているなら対象外
                if (exclusiveList.Contains(keypair.Value.id)) {
                    continue;
                }

                if (randValue == index) {
                    return keypair.Value;
                }
                index++;
			}
            // Reached when no comic tip remains after exclusion.
            return null;
        }
	}
}
