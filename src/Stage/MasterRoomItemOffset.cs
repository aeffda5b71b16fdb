/*
 * Serves room_item_offset rows keyed by id, level and invert packed into one ulong, either from
 * preloaded string records or lazily from a MasterRoomDatabase. Get caches each database row in
 * _lazyPrimaryKeyDictionary and remembers missing keys in _notFounds. In database mode, the first
 * read of the dictionary property loads every row with one select-all query. After that,
 * _preloaded stays true until Unload clears the cache. In memory mode _db is null and the cache
 * holds all rows from construction.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Sqlite3Plugin;

namespace Stage
{
	public class MasterRoomItemOffset : AbstractMasterData
	{
		/// <summary>
		/// The array constructor reads record indexes 0 to 2 and 5 to 10. byte.Parse throws on
		/// values outside 0 to 255.
		/// </summary>
		public class RoomItemOffset
		{
			protected ObscuredInt _id;
			protected ObscuredByte _level;
			protected ObscuredByte _invert;
			protected ObscuredInt _originW;
			protected ObscuredInt _originH;
			protected ObscuredInt _resizeX;
			protected ObscuredInt _resizeY;
			protected ObscuredInt _resizeW;
			protected ObscuredInt _resizeH;

			public RoomItemOffset(string[] record)
			{
				_id = int.Parse(record[0]);
				_level = byte.Parse(record[1]);
				_invert = byte.Parse(record[2]);
				_originW = int.Parse(record[5]);
				_originH = int.Parse(record[6]);
				_resizeX = int.Parse(record[7]);
				_resizeY = int.Parse(record[8]);
				_resizeW = int.Parse(record[9]);
				_resizeH = int.Parse(record[10]);
			}

			public RoomItemOffset(int id = 0, byte level = 0, byte invert = 0, int originW = 0, int originH = 0, int resizeX = 0, int resizeY = 0, int resizeW = 0, int resizeH = 0)
			{
				_id = id;
				_level = level;
				_invert = invert;
				_originW = originW;
				_originH = originH;
				_resizeX = resizeX;
				_resizeY = resizeY;
				_resizeW = resizeW;
				_resizeH = resizeH;
			}

			public ObscuredInt id { get { return _id; } }
			public ObscuredByte level { get { return _level; } }
			public ObscuredByte invert { get { return _invert; } }
			public ObscuredInt originW { get { return _originW; } }
			public ObscuredInt originH { get { return _originH; } }
			public ObscuredInt resizeX { get { return _resizeX; } }
			public ObscuredInt resizeY { get { return _resizeY; } }
			public ObscuredInt resizeW { get { return _resizeW; } }
			public ObscuredInt resizeH { get { return _resizeH; } }
		}

		public enum Invert
		{
			Invert = 0,
			R = 1,
			L = 2,
		};

		public const string TABLE_NAME = "room_item_offset";

		private MasterRoomDatabase			_db;
		private bool 						_loadFromMemory;
		private bool						_preloaded;
		/// <summary>
		/// Created on the first miss so Get skips the query for that key afterwards.
		/// </summary>
		private HashSet<ulong>				_notFounds;
		private Dictionary<ulong, RoomItemOffset> _lazyPrimaryKeyDictionary;

		public MasterRoomItemOffset(MasterRoomDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<ulong, RoomItemOffset>();

			_db = db;
		}

		public MasterRoomItemOffset(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<ulong, RoomItemOffset>(list.Count);

			for (int i = 0, end = list.Count; i < end; ++i)
			{
				var or = new RoomItemOffset((string[])((ArrayList)list[i]).ToArray(typeof(string)));

				// Key layout: id in bits 0 to 31, level in bits 32 to 39, invert in bits 40 to 47.
				// For example, id 5, level 2, invert 1 gives 0x0000010200000005. Add throws on a
				// duplicate key.
				ulong key = ((ulong)(int)or.id) | ((ulong)(byte)or.level << 32) | ((ulong)(byte)or.invert << 40);

				_lazyPrimaryKeyDictionary.Add(key, or);
			}

			_loadFromMemory = true;
			_preloaded = true;
		}

		/// <summary>
		/// Returns the live cache itself, not a copy. In database mode the first read runs the full
		/// load.
		/// </summary>
		public Dictionary<ulong, RoomItemOffset> dictionary
		{
			get
			{
				if (!_preloaded)
				{
					_ForcePreloadAllEntries();
				}

				return _lazyPrimaryKeyDictionary;
			}
		}

		/* No db access */
		public ulong GetKey(int id, byte level, byte invert)
		{
			// Same packing as Get and the list constructor, with no lookup.
			return ((ulong)id) | ((ulong)level << 32) | ((ulong)invert << 40);
		}

		public RoomItemOffset Get(ulong key)
		{
			// Inverse of the packing: the low 32 bits give the id, then one byte each at shifts 32
			// and 40. Any bits above 47 are dropped.
			int id = (int)(key & 0xffffffffU);
			byte level = (byte)(key >> 32 & 0xffU);
			byte invert = (byte)(key >> 40 & 0xffU);
			return Get(id, level, invert);
		}

		/// <summary>
		/// A cache hit returns at once. A database miss is remembered in _notFounds so the same key
		/// is never queried again until the object is rebuilt.
		/// </summary>
		public RoomItemOffset Get(int id, byte level, byte invert)
		{
			ulong key = ((ulong)id) | ((ulong)level << 32) | ((ulong)invert << 40);

			RoomItemOffset or;
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out or))
			{
				if (_db == null)
				{
					or = null;
				}
				else
				{
					if (_notFounds == null || !_notFounds.Contains(key))
					{
						or = _SelectOne(id, level, invert);

						if (or == null)
						{
							if (_notFounds == null)
							{
								_notFounds = new HashSet<ulong>();
							}
							_notFounds.Add(key);
						}
						else
						{
							_lazyPrimaryKeyDictionary.Add(key, or);
						}
					}
				}
			}

			return or;
		}

		private RoomItemOffset _SelectOne(int id, byte level, byte invert)
		{
			var query = _db.GetSelectQuery_RoomItemOffset();

			if (query == null)
			{
				return null;
			}
			if (!query.BindInt(1, id))
			{
				return null;
			}
			if (!query.BindInt(2, level))
			{
				return null;
			}
			if (!query.BindInt(3, invert))
			{
				return null;
			}

			RoomItemOffset result = null;
			if (query.Step())
			{
				// The result columns hold only the six size values; the three key parts come from
				// the arguments.
				int _originW = query.GetInt(0);
				int _originH = query.GetInt(1);
				int _resizeX = query.GetInt(2);
				int _resizeY = query.GetInt(3);
				int _resizeW = query.GetInt(4);
				int _resizeH = query.GetInt(5);

				result = new RoomItemOffset(id, level, invert, _originW, _originH, _resizeX, _resizeY, _resizeW, _resizeH);
			}
			query.Reset();

			return result;
		}
		public override void Unload()
		{
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();

				// Resetting the flag makes the next dictionary read reload every row.
				_preloaded = false;
			}
		}

		/// <summary>
		/// The using block disposes the select-all query afterwards. Keys already cached by Get
		/// keep their existing instance. Level and invert are narrowed from int to byte by cast.
		/// </summary>
		private void _ForcePreloadAllEntries()
		{
			using (var query = _db.GetSelectAllQuery_RoomItemOffset())
			{
				while (query.Step())
				{
					int _id = query.GetInt(0);
					byte _level = (byte)query.GetInt(1);
					byte _invert = (byte)query.GetInt(2);
					int _originW = query.GetInt(3);
					int _originH = query.GetInt(4);
					int _resizeX = query.GetInt(5);
					int _resizeY = query.GetInt(6);
					int _resizeW = query.GetInt(7);
					int _resizeH = query.GetInt(8);

					ulong key = ((ulong)_id) | ((ulong)_level << 32) | ((ulong)_invert << 40);
						RoomItemOffset or = new RoomItemOffset(_id, _level, _invert, _originW, _originH, _resizeX, _resizeY, _resizeW, _resizeH);
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						_lazyPrimaryKeyDictionary.Add(key, or);
					}
				}
			}

			_preloaded = true;
		}
	}
}
