using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Sqlite3Plugin;

// Table Name       : room_bgm
// Model Name       : RoomBgm
// Access Identifier: MasterRoomBgm

namespace Stage
{
	public class MasterRoomBgm : AbstractMasterData
	{
		public const string TABLE_NAME = "room_bgm";
		private MasterRoomDatabase _db;

		/// <summary>
		/// Reads rows on demand from the database; nothing is loaded until Get or dictionary is
		/// used.
		/// </summary>
		public MasterRoomBgm(MasterRoomDatabase db
		) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, RoomBgm>();
			_db = db;
		}
		/// <summary>
		/// Builds every row up front from in-memory rows of strings. Dictionary.Add throws on a
		/// duplicate id, and int.Parse throws on a non-numeric id.
		/// </summary>
		public MasterRoomBgm(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, RoomBgm>(list.Count);
			for (int i = 0, _size = list.Count; i < _size; i++)
			{
				var args = (string[])((ArrayList)list[i]).ToArray(typeof(string));
				var obj = new RoomBgm(args);
				var key = (int)obj.id;
				_lazyPrimaryKeyDictionary.Add(key, obj);
			}
			// Marks the rows as fully loaded so dictionary never queries the database, which is
			// not set on this path.
			_loadFromMemory = true;
			_preloaded = true;
		}

		private bool _loadFromMemory;
		private HashSet<int> _notFounds;
		private Dictionary<int, RoomBgm> _lazyPrimaryKeyDictionary;

		private bool _preloaded;

		/// <summary>
		/// The first read on a database-backed instance loads the whole table, so the result always
		/// holds every row, not only those fetched by Get.
		/// </summary>
		public Dictionary<int, RoomBgm> dictionary
		{
			get
			{
				if (_preloaded == false)
				{
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}
		/// <summary>
		/// Returns null for an unknown id. Misses are remembered in _notFounds, so asking again for
		/// the same absent id does not query the database again.
		/// </summary>
		public RoomBgm Get (int id
		)
		{
			var key_id = id;
			RoomBgm ret;
			if (_lazyPrimaryKeyDictionary.TryGetValue(key_id, out ret) == false)
			{
				if (_db != null)
				{
					// Unload does not clear _notFounds, so an id that missed once keeps returning
					// null after the table is unloaded.
					if (_notFounds == null ||	_notFounds.Contains(key_id) == false)
					{
						ret = _SelectOne(id);
						if (ret != null)
						{
							_lazyPrimaryKeyDictionary.Add(key_id, ret);
						}
						else
						{
							if (_notFounds == null)
							{
								_notFounds = new HashSet<int>();
							}
							_notFounds.Add(key_id);
						}
					}
				}
				else
				{
					ret = null;
				}
			}
			return ret;
		}

		/// <summary>
		/// The id is bound as a parameter, not read back, so the result columns start at startDate.
		/// In _ForcePreloadAllEntries each column index is one higher.
		/// </summary>
		private RoomBgm _SelectOne(int id
		)
		{
			var query = _db.GetSelectQuery_RoomBgm();
			if (query == null)
			{
				return null;
			}
			
			var bindOk = true;
			bindOk &= query.BindInt(1, id);
			if (bindOk == false)
			{
				return null;
			}
			
			RoomBgm ret = null;
			if(query.Step())
			{
				var _startDate = (string)query.GetText(0);
				var _endDate = (string)query.GetText(1);
				var _morningBgm = (string)query.GetText(2);
				var _eveningBgm = (string)query.GetText(3);
				var _nightBgm = (string)query.GetText(4);
				ret = new RoomBgm(id, _startDate, _endDate, _morningBgm, _eveningBgm, _nightBgm);
			}
			else
			{
			}

			// Resets the shared prepared statement so the next _SelectOne can bind and step it
			// again. This happens on both the hit and the miss path.
			query.Reset();
			return ret;
		}

		/// <summary>
		/// In-memory rows are kept because there is no database to reload them from. Database rows
		/// are dropped and reloaded lazily.
		/// </summary>
		public override void Unload()
		{
			if (_loadFromMemory == false)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}

		private void _ForcePreloadAllEntries()
		{
			using (var query = _db.GetSelectAllQuery_RoomBgm())
			{
				while (query.Step())
				{
					var _id = (int)query.GetInt(0);
					var _startDate = (string)query.GetText(1);
					var _endDate = (string)query.GetText(2);
					var _morningBgm = (string)query.GetText(3);
					var _eveningBgm = (string)query.GetText(4);
					var _nightBgm = (string)query.GetText(5);
					var key_id = _id;
					var obj = new RoomBgm(_id, _startDate, _endDate, _morningBgm, _eveningBgm, _nightBgm);
					// Rows already fetched by Get are kept, so objects handed out earlier stay the
					// same instances that dictionary holds.
					if (_lazyPrimaryKeyDictionary.ContainsKey(key_id) == false)
					{
						_lazyPrimaryKeyDictionary.Add(key_id, obj);
					}
				}
			}
			_preloaded = true;
		}

		public class RoomBgm
		{
			protected ObscuredInt _id;
			protected ObscuredString _startDate;
			protected ObscuredString _endDate;
			protected ObscuredString _morningBgm;
			protected ObscuredString _eveningBgm;
			protected ObscuredString _nightBgm;
			/// <summary>
			/// Expects at least six fields in table column order: id, then five strings.
			/// </summary>
			public RoomBgm(
				string[] record
			)
			{
				_id = (ObscuredInt)int.Parse(record[0]);
				_startDate = (ObscuredString)record[1];
				_endDate = (ObscuredString)record[2];
				_morningBgm = (ObscuredString)record[3];
				_eveningBgm = (ObscuredString)record[4];
				_nightBgm = (ObscuredString)record[5];
			}

			/// <summary>
			/// Used by the database paths. Every default is zero or an empty string.
			/// </summary>
			public RoomBgm(
				int id = 0,
				string startDate = "",
				string endDate = "",
				string morningBgm = "",
				string eveningBgm = "",
				string nightBgm = ""
			)
			{
				_id = (ObscuredInt)id;
				_startDate = (ObscuredString)startDate;
				_endDate = (ObscuredString)endDate;
				_morningBgm = (ObscuredString)morningBgm;
				_eveningBgm = (ObscuredString)eveningBgm;
				_nightBgm = (ObscuredString)nightBgm;
			}

			public ObscuredInt id
			{
				get { return _id; }
			}

			public ObscuredString startDate
			{
				get { return _startDate; }
			}

			public ObscuredString endDate
			{
				get { return _endDate; }
			}

			public ObscuredString morningBgm
			{
				get { return _morningBgm; }
			}

			public ObscuredString eveningBgm
			{
				get { return _eveningBgm; }
			}

			public ObscuredString nightBgm
			{
				get { return _nightBgm; }
			}


		}
	}
}

// Table Name       : room_effect
// Model Name       : RoomEffect
// Access Identifier: MasterRoomEffect

namespace Stage
{
	public class MasterRoomEffect : AbstractMasterData
	{
		public const string TABLE_NAME = "room_effect";
		private MasterRoomDatabase _db;

		/// <summary>
		/// Reads rows on demand from the database. This table has no full-load path, so rows appear
		/// only through Get.
		/// </summary>
		public MasterRoomEffect(MasterRoomDatabase db
		) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, RoomEffect>();
			_db = db;
		}
		/// <summary>
		/// Builds every row up front from in-memory rows of strings. A duplicate id makes Add
		/// throw.
		/// </summary>
		public MasterRoomEffect(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, RoomEffect>(list.Count);
			for (int i = 0, _size = list.Count; i < _size; i++)
			{
				var args = (string[])((ArrayList)list[i]).ToArray(typeof(string));
				var obj = new RoomEffect(args);
				var key = (int)obj.id;
				_lazyPrimaryKeyDictionary.Add(key, obj);
			}
			_loadFromMemory = true;
		}

		private bool _loadFromMemory;
		private HashSet<int> _notFounds;
		private Dictionary<int, RoomEffect> _lazyPrimaryKeyDictionary;

		/// <summary>
		/// Returns null for an unknown id. Misses are cached in _notFounds so the database is not
		/// asked twice for the same absent id.
		/// </summary>
		public RoomEffect Get (int id
		)
		{
			var key_id = id;
			RoomEffect ret;
			if (_lazyPrimaryKeyDictionary.TryGetValue(key_id, out ret) == false)
			{
				if (_db != null)
				{
					if (_notFounds == null ||	_notFounds.Contains(key_id) == false)
					{
						ret = _SelectOne(id);
						if (ret != null)
						{
							_lazyPrimaryKeyDictionary.Add(key_id, ret);
						}
						else
						{
							if (_notFounds == null)
							{
								_notFounds = new HashSet<int>();
							}
							_notFounds.Add(key_id);
						}
					}
				}
				else
				{
					ret = null;
				}
			}
			return ret;
		}

		private RoomEffect _SelectOne(int id
		)
		{
			var query = _db.GetSelectQuery_RoomEffect();
			if (query == null)
			{
				return null;
			}
			
			var bindOk = true;
			bindOk &= query.BindInt(1, id);
			if (bindOk == false)
			{
				return null;
			}
			
			RoomEffect ret = null;
			if(query.Step())
			{
				var _name = (string)query.GetText(0);
				var _effectType = (byte)query.GetInt(1);
				var _valueType = (int)query.GetInt(2);
				// Only the value 1 counts as true. Any other stored value reads as false.
				var _isDraw = (query.GetInt(3) == 1);
				ret = new RoomEffect(id, _name, _effectType, _valueType, _isDraw);
			}
			else
			{
			}

			// Resets the shared prepared statement so it can be rebound on the next lookup.
			query.Reset();
			return ret;
		}

		/// <summary>
		/// In-memory rows stay, since there is no database to reload them from.
		/// </summary>
		public override void Unload()
		{
			if (_loadFromMemory == false)
			{
				_lazyPrimaryKeyDictionary.Clear();
			}
		}

		public class RoomEffect
		{
			protected ObscuredInt _id;
			protected ObscuredString _name;
			protected ObscuredByte _effectType;
			protected ObscuredInt _valueType;
			protected ObscuredBool _isDraw;
			/// <summary>
			/// The fields are read by fixed index from the record, so the record must hold at least
			/// 30 entries or indexing throws.
			/// </summary>
			public RoomEffect(
				string[] record
			)
			{
				_id = (ObscuredInt)int.Parse(record[0]);
				_name = (ObscuredString)record[1];
				_effectType = (ObscuredByte)byte.Parse(record[2]);
				_valueType = (ObscuredInt)int.Parse(record[4]);
				_isDraw = (ObscuredBool)(int.Parse(record[29]) == 1);
			}

			public RoomEffect(
				int id = 0,
				string name = "",
				byte effectType = 0,
				int valueType = 0,
				bool isDraw = false
			)
			{
				_id = (ObscuredInt)id;
				_name = (ObscuredString)name;
				_effectType = (ObscuredByte)effectType;
				_valueType = (ObscuredInt)valueType;
				_isDraw = (ObscuredBool)isDraw;
			}

			public ObscuredInt id
			{
				get { return _id; }
			}

			public ObscuredString name
			{
				get { return _name; }
			}

			public ObscuredByte effectType
			{
				get { return _effectType; }
			}

			public ObscuredInt valueType
			{
				get { return _valueType; }
			}

			public ObscuredBool isDraw
			{
				get { return _isDraw; }
			}

			/// <summary>
			/// A row with isDraw false never draws, whatever the extension says. Otherwise the room
			/// item extension decides per item and effect, and the result defaults to true when no
			/// extension is loaded.
			/// </summary>
			public ObscuredBool CheckDraw(int roomItemId, int effectIndex = 0)
			{
				if (_isDraw == false)
				{
					return false;
				}
				if (SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension != null)
				{
					return SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension.IsEffectDraw(roomItemId, effectIndex);
				}
				return true;
			}

			/// <summary>
			/// Percent values are stored in tenths of a percent.
			/// </summary>
			const float	VALUE_TO_PERCENT = 10f;
			/// <summary>
			/// For a PERCENT row the stored value is divided by ten, so 125 gives 12.5. Any other
			/// value type returns the number unchanged.
			/// </summary>
			public float GetToValueTypeEffectValue(int effectValue)
			{
				if (_valueType == (int)eValueType.PERCENT)
				{
					return effectValue / VALUE_TO_PERCENT;
				}
				return effectValue;
			}

			/// <summary>
			/// A name from the room item extension for this item and effect takes priority. The
			/// row's own name is used when there is no extension or it returns null.
			/// </summary>
			public ObscuredString GetName(int roomItemId, int effectIndex)
			{
				if (SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension != null)
				{
					var name = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItemExtension.GetEffectName(roomItemId, effectIndex);
					if (name != null)
					{
						return name;
					}
				}
				return _name;
			}
		}

		public enum eEffectType
		{
			LIVE = 1,
			ROOM = 2,
		}

		public enum eValueType
		{
			VALUE = 1,
			PERCENT = 2,
		}
	}
}

// Table Name       : room_guest_character
// Model Name       : RoomGuestCharacter
// Access Identifier: MasterRoomGuestCharacter

namespace Stage
{
	public class MasterRoomGuestCharacter : AbstractMasterData
	{
		public const string TABLE_NAME = "room_guest_character";
		private MasterRoomDatabase _db;

		/// <summary>
		/// Reads rows on demand from the database; nothing is loaded until Get or dictionary is
		/// used.
		/// </summary>
		public MasterRoomGuestCharacter(MasterRoomDatabase db
		) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, RoomGuestCharacter>();
			_db = db;
		}
		/// <summary>
		/// Builds every row up front from in-memory rows of strings. A duplicate id or a
		/// non-numeric integer field throws.
		/// </summary>
		public MasterRoomGuestCharacter(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, RoomGuestCharacter>(list.Count);
			for (int i = 0, _size = list.Count; i < _size; i++)
			{
				var args = (string[])((ArrayList)list[i]).ToArray(typeof(string));
				var obj = new RoomGuestCharacter(args);
				var key = (int)obj.id;
				_lazyPrimaryKeyDictionary.Add(key, obj);
			}
			_loadFromMemory = true;
			// Marks the rows as fully loaded so dictionary never queries the database, which is
			// not set on this path.
			_preloaded = true;
		}

		private bool _loadFromMemory;
		private HashSet<int> _notFounds;
		private Dictionary<int, RoomGuestCharacter> _lazyPrimaryKeyDictionary;

		private bool _preloaded;

		/// <summary>
		/// The first read on a database-backed instance loads the whole table.
		/// </summary>
		public Dictionary<int, RoomGuestCharacter> dictionary
		{
			get
			{
				if (_preloaded == false)
				{
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}
		/// <summary>
		/// Returns null for an unknown id. Misses are remembered in _notFounds and are not cleared
		/// by Unload.
		/// </summary>
		public RoomGuestCharacter Get (int id
		)
		{
			var key_id = id;
			RoomGuestCharacter ret;
			if (_lazyPrimaryKeyDictionary.TryGetValue(key_id, out ret) == false)
			{
				if (_db != null)
				{
					if (_notFounds == null ||	_notFounds.Contains(key_id) == false)
					{
						ret = _SelectOne(id);
						if (ret != null)
						{
							_lazyPrimaryKeyDictionary.Add(key_id, ret);
						}
						else
						{
							if (_notFounds == null)
							{
								_notFounds = new HashSet<int>();
							}
							_notFounds.Add(key_id);
						}
					}
				}
				else
				{
					ret = null;
				}
			}
			return ret;
		}

		/// <summary>
		/// The id is bound, not selected, so guestId is column 0 here but column 1 in
		/// _ForcePreloadAllEntries.
		/// </summary>
		private RoomGuestCharacter _SelectOne(int id
		)
		{
			var query = _db.GetSelectQuery_RoomGuestCharacter();
			if (query == null)
			{
				return null;
			}
			
			var bindOk = true;
			bindOk &= query.BindInt(1, id);
			if (bindOk == false)
			{
				return null;
			}
			
			RoomGuestCharacter ret = null;
			if(query.Step())
			{
				var _guestId = (int)query.GetInt(0);
				var _startDate = (string)query.GetText(1);
				var _endDate = (string)query.GetText(2);
				var _animeWalkMax = (int)query.GetInt(3);
				var _animeWaitMax = (int)query.GetInt(4);
				// Only the value 1 counts as true.
				var _isVoiceLoad = (query.GetInt(5) == 1);
				var _cardCommentId = (int)query.GetInt(6);
				var _cardCommentNum = (int)query.GetInt(7);
				var _cardCommentLoadMax = (int)query.GetInt(8);
				var _voiceAnimeCommonMax = (int)query.GetInt(9);
				var _voiceAnimeAiMax = (int)query.GetInt(10);
				var _voiceAnimeTouchMax = (int)query.GetInt(11);
				var _incidence = (int)query.GetInt(12);
				var _type = (int)query.GetInt(13);
				var _value1 = (string)query.GetText(14);
				ret = new RoomGuestCharacter(id, _guestId, _startDate, _endDate, _animeWalkMax, _animeWaitMax, _isVoiceLoad, _cardCommentId, _cardCommentNum, _cardCommentLoadMax, _voiceAnimeCommonMax, _voiceAnimeAiMax, _voiceAnimeTouchMax, _incidence, _type, _value1);
			}
			else
			{
			}

			// Resets the shared prepared statement so the next lookup can reuse it.
			query.Reset();
			return ret;
		}

		/// <summary>
		/// In-memory rows are kept. Database rows are cleared and _preloaded is reset so the next
		/// dictionary read reloads the table.
		/// </summary>
		public override void Unload()
		{
			if (_loadFromMemory == false)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}

		private void _ForcePreloadAllEntries()
		{
			using (var query = _db.GetSelectAllQuery_RoomGuestCharacter())
			{
				while (query.Step())
				{
					var _id = (int)query.GetInt(0);
					var _guestId = (int)query.GetInt(1);
					var _startDate = (string)query.GetText(2);
					var _endDate = (string)query.GetText(3);
					var _animeWalkMax = (int)query.GetInt(4);
					var _animeWaitMax = (int)query.GetInt(5);
					var _isVoiceLoad = (query.GetInt(6) == 1);
					var _cardCommentId = (int)query.GetInt(7);
					var _cardCommentNum = (int)query.GetInt(8);
					var _cardCommentLoadMax = (int)query.GetInt(9);
					var _voiceAnimeCommonMax = (int)query.GetInt(10);
					var _voiceAnimeAiMax = (int)query.GetInt(11);
					var _voiceAnimeTouchMax = (int)query.GetInt(12);
					var _incidence = (int)query.GetInt(13);
					var _type = (int)query.GetInt(14);
					var _value1 = (string)query.GetText(15);
					var key_id = _id;
					var obj = new RoomGuestCharacter(_id, _guestId, _startDate, _endDate, _animeWalkMax, _animeWaitMax, _isVoiceLoad, _cardCommentId, _cardCommentNum, _cardCommentLoadMax, _voiceAnimeCommonMax, _voiceAnimeAiMax, _voiceAnimeTouchMax, _incidence, _type, _value1);
					// Rows already fetched by Get are kept, so objects handed out earlier stay the
					// same instances that dictionary holds.
					if (_lazyPrimaryKeyDictionary.ContainsKey(key_id) == false)
					{
						_lazyPrimaryKeyDictionary.Add(key_id, obj);
					}
				}
			}
			_preloaded = true;
		}

		public class RoomGuestCharacter
		{
			protected ObscuredInt _id;
			protected ObscuredInt _guestId;
			protected ObscuredString _startDate;
			protected ObscuredString _endDate;
			protected ObscuredInt _animeWalkMax;
			protected ObscuredInt _animeWaitMax;
			protected ObscuredBool _isVoiceLoad;
			protected ObscuredInt _cardCommentId;
			protected ObscuredInt _cardCommentNum;
			protected ObscuredInt _cardCommentLoadMax;
			protected ObscuredInt _voiceAnimeCommonMax;
			protected ObscuredInt _voiceAnimeAiMax;
			protected ObscuredInt _voiceAnimeTouchMax;
			protected ObscuredInt _incidence;
			protected ObscuredInt _type;
			protected ObscuredString _value1;
			/// <summary>
			/// Expects 16 fields in table column order. Only "1" makes isVoiceLoad true.
			/// </summary>
			public RoomGuestCharacter(
				string[] record
			)
			{
				_id = (ObscuredInt)int.Parse(record[0]);
				_guestId = (ObscuredInt)int.Parse(record[1]);
				_startDate = (ObscuredString)record[2];
				_endDate = (ObscuredString)record[3];
				_animeWalkMax = (ObscuredInt)int.Parse(record[4]);
				_animeWaitMax = (ObscuredInt)int.Parse(record[5]);
				_isVoiceLoad = (ObscuredBool)(int.Parse(record[6]) == 1);
				_cardCommentId = (ObscuredInt)int.Parse(record[7]);
				_cardCommentNum = (ObscuredInt)int.Parse(record[8]);
				_cardCommentLoadMax = (ObscuredInt)int.Parse(record[9]);
				_voiceAnimeCommonMax = (ObscuredInt)int.Parse(record[10]);
				_voiceAnimeAiMax = (ObscuredInt)int.Parse(record[11]);
				_voiceAnimeTouchMax = (ObscuredInt)int.Parse(record[12]);
				_incidence = (ObscuredInt)int.Parse(record[13]);
				_type = (ObscuredInt)int.Parse(record[14]);
				_value1 = (ObscuredString)record[15];
			}

			public RoomGuestCharacter(
				int id = 0,
				int guestId = 0,
				string startDate = "",
				string endDate = "",
				int animeWalkMax = 0,
				int animeWaitMax = 0,
				bool isVoiceLoad = false,
				int cardCommentId = 0,
				int cardCommentNum = 0,
				int cardCommentLoadMax = 0,
				int voiceAnimeCommonMax = 0,
				int voiceAnimeAiMax = 0,
				int voiceAnimeTouchMax = 0,
				int incidence = 0,
				int type = 0,
				string value1 = ""
			)
			{
				_id = (ObscuredInt)id;
				_guestId = (ObscuredInt)guestId;
				_startDate = (ObscuredString)startDate;
				_endDate = (ObscuredString)endDate;
				_animeWalkMax = (ObscuredInt)animeWalkMax;
				_animeWaitMax = (ObscuredInt)animeWaitMax;
				_isVoiceLoad = (ObscuredBool)isVoiceLoad;
				_cardCommentId = (ObscuredInt)cardCommentId;
				_cardCommentNum = (ObscuredInt)cardCommentNum;
				_cardCommentLoadMax = (ObscuredInt)cardCommentLoadMax;
				_voiceAnimeCommonMax = (ObscuredInt)voiceAnimeCommonMax;
				_voiceAnimeAiMax = (ObscuredInt)voiceAnimeAiMax;
				_voiceAnimeTouchMax = (ObscuredInt)voiceAnimeTouchMax;
				_incidence = (ObscuredInt)incidence;
				_type = (ObscuredInt)type;
				_value1 = (ObscuredString)value1;
			}

			public ObscuredInt id
			{
				get { return _id; }
			}

			public ObscuredInt guestId
			{
				get { return _guestId; }
			}

			public ObscuredString startDate
			{
				get { return _startDate; }
			}

			public ObscuredString endDate
			{
				get { return _endDate; }
			}

			public ObscuredInt animeWalkMax
			{
				get { return _animeWalkMax; }
			}

			public ObscuredInt animeWaitMax
			{
				get { return _animeWaitMax; }
			}

			public ObscuredBool isVoiceLoad
			{
				get { return _isVoiceLoad; }
			}

			public ObscuredInt cardCommentId
			{
				get { return _cardCommentId; }
			}

			public ObscuredInt cardCommentNum
			{
				get { return _cardCommentNum; }
			}

			public ObscuredInt cardCommentLoadMax
			{
				get { return _cardCommentLoadMax; }
			}

			public ObscuredInt voiceAnimeCommonMax
			{
				get { return _voiceAnimeCommonMax; }
			}

			public ObscuredInt voiceAnimeAiMax
			{
				get { return _voiceAnimeAiMax; }
			}

			public ObscuredInt voiceAnimeTouchMax
			{
				get { return _voiceAnimeTouchMax; }
			}

			public ObscuredInt incidence
			{
				get { return _incidence; }
			}

			public ObscuredInt type
			{
				get { return _type; }
			}

			public ObscuredString value1
			{
				get { return _value1; }
			}


		}
	}
}
