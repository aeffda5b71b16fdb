/*
 * Serves room_item_detail rows, each addressed by an item id and a level packed into one ulong
 * key, with the id in the low 32 bits and the level in bits 32 to 39. When built from a database,
 * Get fills _lazyPrimaryKeyDictionary lazily. A miss runs _SelectOne with two bound parameters and
 * either keeps the row or records the key in _notFounds so it is not queried again. When built
 * from a preloaded ArrayList, all rows are parsed up front, _db stays null, and a miss returns
 * null. Each RoomItemDetail keeps its detail text only as name, after passing it through
 * StageUtil.ReplaceNewLine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sqlite3Plugin {
}

namespace Stage {
	// master:room_item_detail
	public class MasterRoomItemDetail : AbstractMasterData {
		public const string TABLE_NAME = "room_item_detail";
		
		private MasterRoomDatabase _db;
		private bool _loadFromMemory;
		/// <summary>
		/// Packed keys the database query has already reported missing. It is created on the first
		/// miss and kept across Unload.
		/// </summary>
		private HashSet<ulong> _notFounds;
		private Dictionary<ulong, RoomItemDetail> _lazyPrimaryKeyDictionary;

		public MasterRoomItemDetail(MasterRoomDatabase db) : base(db) {
			_lazyPrimaryKeyDictionary = new Dictionary<ulong, RoomItemDetail>();
			_db = db; // _DbCache は今のところ使わず、直接アクセスする
		}

		public MasterRoomItemDetail(ArrayList list) : base(list) {
			// あらかじめ、メモリ上にロード
			_lazyPrimaryKeyDictionary = new Dictionary<ulong, RoomItemDetail>(list.Count);

			for (int index = 0, count = list.Count; index < count; ++index) {
				RoomItemDetail data = new RoomItemDetail((string[])((ArrayList)(list[index])).ToArray (typeof(string)));
				// Uses the same packing as GetKey, so preloaded and lazily loaded rows share one
				// key space. A repeated (id, level) pair makes Add throw.
				ulong key = 
					(ulong)(int)data.roomItemId |
					((ulong)(byte)data.level << 32) 
						;
				_lazyPrimaryKeyDictionary.Add(key, data);
			}

			_loadFromMemory = true;
		}

		/// <summary>
		/// For example, roomItemId 42 and level 3 give 42 | (3 &lt;&lt; 32) = 12884901888 + 42 =
		/// 12884901930.
		/// </summary>
		public ulong GetKey(int roomItemId, byte level) {
			ulong key = 
				(ulong)roomItemId |
				((ulong)level << 32) 
			;
			return key;
		}

		public RoomItemDetail Get(ulong key) {
			// Reverses GetKey by taking the low 32 bits as the id and bits 32 to 39 as the level,
			// so 12884901930 splits back into 42 and 3. Bits above 39 are ignored.
			int roomItemId = (int)(key & (ulong)uint.MaxValue);
			byte level = (byte)((key >> 32) & (ulong)byte.MaxValue);
			return Get(roomItemId, level);
		}

		public RoomItemDetail Get(int roomItemId, byte level) {
			ulong key = 
				(ulong)roomItemId |
				((ulong)level << 32) 
			;
			RoomItemDetail data;
			// A hit returns immediately. A miss on a key already in _notFounds skips the query and
			// returns the null left by TryGetValue.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out data)) {
				if (_db == null) {
					data = null;
					
					if (_loadFromMemory) {
						return data;
					}
				}
				else if (_notFounds == null || !_notFounds.Contains(key))
				{
					// The query uses the two separate values rather than the key, and the outcome,
					// hit or miss, is then recorded under the packed key.
					data = _SelectOne(roomItemId, level);
					if (data == null) {
						if (_notFounds == null) {
							_notFounds = new HashSet<ulong>();
						}
						_notFounds.Add(key);
					} else {
						_lazyPrimaryKeyDictionary.Add(key, data);
					}
				}
			}
			return data;
		}

		private RoomItemDetail _SelectOne(int roomItemId, byte level) {
			Sqlite3Plugin.PreparedQuery q = _db.GetSelectQuery_RoomItemDetail();
			if (q == null) {
				return null;
			}
			if (!q.BindInt(1/* index */, roomItemId)) {
				return null;
			}
			// The byte level is widened to int for the second parameter.
			if (!q.BindInt(2/* index */, level)) {
				return null;
			}
			RoomItemDetail data = null;
			// Reads columns 0 to 9 in the fixed order the constructor parameters expect, and uses
			// only the first row.
			if (q.Step ()) {
				string itemDetail = 
					q.GetText(0/* column */);
				int effectValue1 = 
					q.GetInt(1/* column */);
				int effectValue2 = 
					q.GetInt(2/* column */);
				int effectValue3 = 
					q.GetInt(3/* column */);
				ushort levelUpType = 
					(ushort)q.GetInt(4/* column */);
				int levelUpValue = 
					q.GetInt(5/* column */);
				ushort levelUpItemType1 = 
					(ushort)q.GetInt(6/* column */);
				int levelUpItemNum1 = 
					q.GetInt(7/* column */);
				int levelUpTime = 
					q.GetInt(8/* column */);
				int animeId = 
					q.GetInt(9/* column */);
				data = new RoomItemDetail(roomItemId, level, itemDetail, effectValue1, effectValue2, effectValue3, levelUpType, levelUpValue, levelUpItemType1, levelUpItemNum1, levelUpTime, animeId);
			}

			// Resets the shared prepared statement so the next _SelectOne can bind and step it
			// again.
			q.Reset();
			return data;
		}

		/// <summary>
		/// Preloaded rows stay because there is no database to reload them from. _notFounds is not
		/// cleared here, so known misses are still skipped after an unload.
		/// </summary>
		public override void Unload() {
			if (!_loadFromMemory) {
				// メモリにない場合のみサブを空にする
				_lazyPrimaryKeyDictionary.Clear();
			}
		}

		public RoomItemDetail GetDataFromIdLevel(int id, int level){
			// The level is cast to byte, so values outside 0 to 255 wrap. For example, 257 looks
			// up level 1.
			RoomItemDetail recCollisions = Get(id, (byte)level);
			return recCollisions;
		}

		// master:room_item_detail
		public class RoomItemDetail {
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _roomItemId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredByte _level;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _effectValue1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _effectValue2;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _effectValue3;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort _levelUpType;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _levelUpValue;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort _levelUpItemType1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _levelUpItemNum1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _levelUpTime;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _animeId;
			/// <summary>
			/// Set only through ParserHook_itemDetail. The raw detail text is not stored anywhere
			/// else.
			/// </summary>
			private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _name;

			/// <summary>
			/// Reads record indices 0 to 6, 8, 9, 11, 15 and 16, skipping the rest, so a record
			/// needs at least 17 columns.
			/// </summary>
			public RoomItemDetail(string[] record) {
				_roomItemId = int.Parse(record[0]);
				_level = byte.Parse(record[1]);
				string itemDetail = record[2];
				_effectValue1 = int.Parse(record[3]);
				_effectValue2 = int.Parse(record[4]);
				_effectValue3 = int.Parse(record[5]);
				_levelUpType = ushort.Parse(record[6]);
				_levelUpValue = int.Parse(record[8]);
				_levelUpItemType1 = ushort.Parse(record[9]);
				_levelUpItemNum1 = int.Parse(record[11]);
				_levelUpTime = int.Parse(record[15]);
				_animeId = int.Parse(record[16]);
				ParserHook_itemDetail(itemDetail);
			}

			public RoomItemDetail(int roomItemId = 0, byte level = 0, string itemDetail = "", int effectValue1 = 0, int effectValue2 = 0, int effectValue3 = 0, ushort levelUpType = 0, int levelUpValue = 0, ushort levelUpItemType1 = 0, int levelUpItemNum1 = 0, int levelUpTime = 0, int animeId = 0) {
				_roomItemId = roomItemId;
				_level = level;
				_effectValue1 = effectValue1;
				_effectValue2 = effectValue2;
				_effectValue3 = effectValue3;
				_levelUpType = levelUpType;
				_levelUpValue = levelUpValue;
				_levelUpItemType1 = levelUpItemType1;
				_levelUpItemNum1 = levelUpItemNum1;
				_levelUpTime = levelUpTime;
				_animeId = animeId;
				ParserHook_itemDetail(itemDetail);
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt roomItemId {
				get {
					return this._roomItemId;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredByte level {
				get {
					return this._level;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt effectValue1 {
				get {
					return this._effectValue1;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt effectValue2 {
				get {
					return this._effectValue2;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt effectValue3 {
				get {
					return this._effectValue3;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort levelUpType {
				get {
					return this._levelUpType;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt levelUpValue {
				get {
					return this._levelUpValue;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort levelUpItemType1 {
				get {
					return this._levelUpItemType1;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt levelUpItemNum1 {
				get {
					return this._levelUpItemNum1;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt levelUpTime {
				get {
					return this._levelUpTime;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt animeId {
				get {
					return this._animeId;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString name {
				get {
					return this._name;
				}
			}

			/// <summary>
			/// Both constructors call this as their last step, so name holds the itemDetail
			/// argument after StageUtil.ReplaceNewLine.
			/// </summary>
			protected void ParserHook_itemDetail(string itemDetail) {
				this._name = StageUtil.ReplaceNewLine(itemDetail);
			}

		}
	}
}
