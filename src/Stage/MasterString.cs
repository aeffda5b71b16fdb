/*
 * Serves text rows looked up by a category and index pair, packed into one 64-bit key with the
 * category in the low 32 bits and the index in the high 32 bits. The rows come either all at once
 * from a list of string records or one at a time from a MasterTextDatabase. Hits are cached and
 * misses are remembered in a negative set. Every stored text goes through Regex.Unescape, so
 * escape sequences in the data become real characters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sqlite3Plugin;
namespace Stage{
	public class MasterString : AbstractMasterData {
		public const string TABLE_NAME = "text_data";

		/// <summary>
		/// Members are numbered in declaration order starting from None as 0, and that number
		/// becomes the low half of the key. Inserting a member therefore shifts every category
		/// after it.
		/// </summary>
		public enum eCategory {
			None,

			CardPlace,
			ProfileHomeTown,
			ProfileBloodType,
			ProfileConstellation,
			ProfileHand,
			ProfileSpecial,

			EventAtapon,
			EventCaravan,
			EventMedley,
			EventMulti,
			EventCommon,

			Gacha,

			RoomCommon,

			LiveCommon,
			ProducerRankCommon,

			Anniversary,

			EventTour,

			Lottery,
		}

		/// <summary>
		/// Inside MasterString this nested type hides System.String, so the code here writes the
		/// built-in type as the lowercase string keyword.
		/// </summary>
		public class String {
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _category;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _index;
			CodeStage.AntiCheat.ObscuredTypes.ObscuredString _text;
			
			public String(string[] record) {
                _category = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[0]);
			    _index = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse(record[1]);
			    string textBase = record[2];
				ParserHook_text(textBase);
			}
            public String(
				int category = 0,
				int index = 0,
				string text = ""
			) {
                _category = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)category;
                _index = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)index;
				ParserHook_text(text);
			}
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt category {
				get{
					return this._category;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt index {
				get{
					return this._index;
				}
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString text {
				get{
					return this._text;
				}
			}
			
			/// <summary>
			/// Both constructors pass the text through here, so a stored backslash-n becomes a real
			/// newline in text.
			/// </summary>
			protected void ParserHook_text(string text) {
				this._text = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)System.Text.RegularExpressions.Regex.Unescape(text);
			}
		}
		
		private MasterTextDatabase _db;
		private bool _loadFromMemory;
		private HashSet<ulong> _notFounds;
		/// <summary>
		/// This class has no preload flag or full-dictionary property: rows enter only through the
		/// list constructor or through Get.
		/// </summary>
		private Dictionary<ulong, String> _lazyPrimaryKeyDictionary;
		
		public MasterString(MasterTextDatabase db) :
			base((AbstractMasterDatabase)(db)) {
			_lazyPrimaryKeyDictionary = new Dictionary<ulong, String>();
			_db = db;
		}
		
		public MasterString(ArrayList list) :
			base(list) {
			_lazyPrimaryKeyDictionary = new Dictionary<ulong, String>(list.Count);
			for (int i = 0, count = list.Count; i < count; ++i) {
                String tmpData = new String((string[])((ArrayList)list[i]).ToArray(typeof(string)));
                // Uses the same packing as GetKey. For example, category 3 and index 5 give 5 <<
                // 32 | 3 = 21474836483.
                ulong key = (ulong)(int)tmpData.category | ((ulong)(int)tmpData.index) << 32;
                _lazyPrimaryKeyDictionary.Add(key, tmpData);
			}
			_loadFromMemory = true;
		}

		public ulong GetKey(int category, int index) {
			return (ulong)category | ((ulong)index) << 32;
		}
		
        public String Get(ulong key) {
            // Reverses the packing, so Get(GetKey(3, 5)) reads the same row as Get(3, 5).
            int category = (int)((key) & 0xFFFFFFFF);
            int index = (int)(((key) >> 32) & 0xFFFFFFFF);
            return Get(category, index);
        }

        public String Get(
			int category,
			int index
		) {
			ulong key = (ulong)category | ((ulong)index) << 32;
			String val;
			// Checks the cache, then the negative set, then runs one query. A miss with no
			// database returns null.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out val)) {
				if (_db == null) {
					val = null;
				} else if (_notFounds != null && _notFounds.Contains(key)) {
				} else {
					val = _SelectOne(category, index);
					if (val == null) {
						if (_notFounds == null) {
							_notFounds = new HashSet<ulong>();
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
		String _SelectOne(
			int category,
			int index
		) {
			var query = _db.GetSelectQuery_String();
			if (query == null) {
				return null;
			}
			// Parameter 1 is the category and parameter 2 the index. A failed bind returns null
			// without stepping the query.
			if (!query.BindInt(1, category)) {
				return null;
			}
			if (!query.BindInt(2, index)) {
				return null;
			}
			String val = null;
			if (query.Step()) {
				// Only the text column is read, because the category and index are already known
				// from the arguments.
				var text = query.GetText(0);
				val = new String(
					category,
					index,
					text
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
			// Text built from a list is kept. Database-backed text is dropped and refetched row by
			// row by later Get calls.
			if (!_loadFromMemory) {
				_lazyPrimaryKeyDictionary.Clear();
			}
		}

		public string GetText(eCategory category, int index) {
            String result = Get((int)category, index);
            // Returns null when no row exists; otherwise the obscured text is converted to a plain
            // string.
            return result != null ? result.text : null;
		}
	}
}
