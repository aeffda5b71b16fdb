/*
 * Serves rows of the room_item_gift table, either from an in-memory list of string records or
 * lazily from a MasterRoomDatabase through prepared queries. Rows are cached by id in
 * _lazyPrimaryKeyDictionary. Every database lookup checks that cache first, so one id maps to one
 * shared RoomItemGift instance. Per-item-id lists are cached in _dictionaryWithRoomItemId, and ids
 * the database lacks are remembered in _notFounds. Which constructor ran decides the mode: in
 * memory mode _db is null and lookups scan the cache. Unload clears the caches only in database
 * mode.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Sqlite3Plugin;

namespace Stage
{
	public class MasterRoomItemGift : AbstractMasterData
	{
		/// <summary>
		/// Row whose fields are readable only through getters and held in anti-cheat obscured
		/// types. The array constructor reads record indexes 0 to 5, 7 and 8. int.Parse throws on a
		/// non-numeric field, and an index past the array end also throws.
		/// </summary>
		public class RoomItemGift
		{
			protected ObscuredInt _id;
			protected ObscuredInt _itemId;
			protected ObscuredString _rewardDate;
			protected ObscuredString _rewardLimitDate;
			protected ObscuredInt _rewardType;
			protected ObscuredInt _rewardId;
			protected ObscuredString _image;
			protected ObscuredInt _saveNewId;

			public RoomItemGift(string[] record)
			{
				_id = int.Parse(record[0]);
				_itemId = int.Parse(record[1]);
				_rewardDate = record[2];
				_rewardLimitDate = record[3];
				_rewardType = int.Parse(record[4]);
				_rewardId = int.Parse(record[5]);
				_image = record[7];
				_saveNewId = int.Parse(record[8]);
			}

			/// <summary>
			/// The defaults let the database paths build a row straight from query columns. No
			/// value is checked here.
			/// </summary>
			public RoomItemGift(int id = 0, int itemId = 0, string rewardDate = "", string rewardLimitDate = "", int rewardType = 0, int rewardId = 0, string image = "", int saveNewId = 0)
			{
				_id = id;
				_itemId = itemId;
				_rewardDate = rewardDate;
				_rewardLimitDate = rewardLimitDate;
				_rewardType = rewardType;
				_rewardId = rewardId;
				_image = image;
				_saveNewId = saveNewId;
			}

			public ObscuredInt id { get { return _id; } }
			public ObscuredInt itemId { get { return _itemId; } }
			public ObscuredString rewardDate { get { return _rewardDate; } }
			public ObscuredString rewardLimitDate { get { return _rewardLimitDate; } }
			public ObscuredInt rewardType { get { return _rewardType; } }
			public ObscuredInt rewardId { get { return _rewardId; } }
			public ObscuredString image { get { return _image; } }
			public ObscuredInt saveNewId { get { return _saveNewId; } }
		}

		public const string TABLE_NAME = "room_item_gift";

		private MasterRoomDatabase			_db;
		/// <summary>
		/// Set only by the list constructor. When true, the cache already holds every row, so
		/// lookups scan it instead of querying, and Unload keeps it.
		/// </summary>
		private bool 						_loadFromMemory;
		/// <summary>
		/// Created on the first database miss, so Get can skip the query for ids already known to
		/// be absent.
		/// </summary>
		private HashSet<int>				_notFounds;
		private Dictionary<int, RoomItemGift> _lazyPrimaryKeyDictionary;

		/// <summary>
		/// A list stored here is returned on every later call for the same item id, so all callers
		/// share one List instance.
		/// </summary>
		private Dictionary<int, List<RoomItemGift>>	_dictionaryWithRoomItemId;

		public MasterRoomItemGift(MasterRoomDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, RoomItemGift>();
			_dictionaryWithRoomItemId = new Dictionary<int, List<RoomItemGift>>();

			_db = db;
		}

		/// <summary>
		/// _db stays null here, which is what the lookup methods test for memory mode.
		/// Dictionary.Add throws if two records share an id.
		/// </summary>
		public MasterRoomItemGift(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, RoomItemGift>(list.Count);
			_dictionaryWithRoomItemId = new Dictionary<int, List<RoomItemGift>>();

			for (int i = 0, end = list.Count; i < end; ++i)
			{
				var or = new RoomItemGift((string[])((ArrayList)list[i]).ToArray(typeof(string)));

				int id = or.id;

				_lazyPrimaryKeyDictionary.Add(id, or);
			}

			_loadFromMemory = true;
		}

		/// <summary>
		/// Order of checks: cache first. On a miss in database mode it queries once, then either
		/// caches the row or records the id in _notFounds, so repeated misses cost no query. On a
		/// cache miss in memory mode it returns null.
		/// </summary>
		public RoomItemGift Get(int id)
		{
			int key = id;

			RoomItemGift or;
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
						or = _SelectOne(id);

						if (or == null)
						{
							if (_notFounds == null)
							{
								_notFounds = new HashSet<int>();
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

		private RoomItemGift _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_RoomItemGift();

			if (query == null)
			{
				return null;
			}
			if (!query.BindInt(1, id))
			{
				return null;
			}

			RoomItemGift result = null;
			if (query.Step())
			{
				int _id = query.GetInt(0);
				string _date = query.GetText(1);
				string _limit = query.GetText(2);
				int _type = query.GetInt(3);
				int _reward = query.GetInt(4);
				string _image = query.GetText(5);
				int _saveid = query.GetInt(6);

				// The requested id becomes the row id, and result column 0 is passed as itemId.
				result = new RoomItemGift(id, _id, _date, _limit, _type, _reward, _image, _saveid);
			}
			// Reset lets the same prepared statement be bound and stepped again on the next
			// lookup; the other select helpers do the same.
			query.Reset();

			return result;
		}

		/// <summary>
		/// In database mode the first row the query steps to is swapped for any cached instance
		/// with the same id. This way callers get the same object that Get returns. In memory mode
		/// it returns the first match the dictionary enumeration yields.
		/// </summary>
		public RoomItemGift GetWithRoomItemIdOrderByIdAsc(int itemId)
		{
			RoomItemGift or;

			if (_db == null)
			{
				or = null;

				if (_loadFromMemory)
				{
					foreach (var kv in _lazyPrimaryKeyDictionary)
					{
						if (kv.Value.itemId == itemId)
						{
							return kv.Value;
						}
					}
				}
			}
			else
			{
				or = _SelectWithRoomItemIdOrderByIdAsc(itemId);
				if (or != null)
				{
					int key = or.id;

					if (_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						or = _lazyPrimaryKeyDictionary[key];
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add(key, or);
					}
				}
			}

			return or;
		}

		private RoomItemGift _SelectWithRoomItemIdOrderByIdAsc(int itemId)
		{
			var query = _db.GetSelectQueryWithIndex_RoomItemGift_RoomItemId();

			if (query == null)
			{
				return null;
			}
			if (!query.BindInt(1, itemId))
			{
				return null;
			}

			RoomItemGift result = null;
			if (query.Step())
			{
				result = _CreateOrmByQueryResultWithRoomItemIdOrderByIdAsc(query, itemId);
			}

			query.Reset();

			return result;
		}

		/// <summary>
		/// Any list stored here is cached even when empty, so a second call returns the same
		/// instance without querying.
		/// </summary>
		public List<RoomItemGift> GetListWithRoomItemIdOrderByIdAsc(int itemId)
		{
			int key = itemId;

			if (!_dictionaryWithRoomItemId.ContainsKey(key))
			{
				if (_loadFromMemory)
				{
					List<RoomItemGift> list = new List<RoomItemGift>();

					foreach (var kv in _lazyPrimaryKeyDictionary)
					{
						if (kv.Value.itemId == itemId)
						{
							list.Add(kv.Value);
						}
					}
					// The comparison is x.id minus y.id, giving ascending ids; for example ids 7,
					// 3, 5 end up as 3, 5, 7.
					list.Sort((x, y) => { return (int)x.id - (int)y.id; });

					_dictionaryWithRoomItemId.Add(key, list);
				}
				else
				{
					// A failed query prepare or bind returns null here without storing it, so a
					// later call retries.
					List<RoomItemGift> list = _ListSelectWithRoomItemIdOrderByIdAsc(itemId);
					if (list == null)
					{
						return null;
					}
					_dictionaryWithRoomItemId.Add(key, list);
				}
			}
			return _dictionaryWithRoomItemId[key];
		}

		/// <summary>
		/// Returns null instead of an empty list, and also when a failed query gave a null
		/// list.
		/// </summary>
		public List<RoomItemGift> MaybeListWithRoomItemIdOrderByIdAsc(int itemId)
		{
			var l = GetListWithRoomItemIdOrderByIdAsc(itemId);
			return l != null && l.Count > 0 ? l : null;
		}

		/// <summary>
		/// Steps through every matching row and reuses cached instances so each id maps to one
		/// object. A query that matches no rows yields an empty list rather than null.
		/// </summary>
		private List<RoomItemGift> _ListSelectWithRoomItemIdOrderByIdAsc(int itemId)
		{
			List<RoomItemGift> ors = new List<RoomItemGift>();
			var query = _db.GetSelectQueryWithIndex_RoomItemGift_RoomItemId();

			if (query == null)
			{
				return null;
			}
			if (!query.BindInt(1, itemId))
			{
				return null;
			}

			while (query.Step())
			{
				var or = _CreateOrmByQueryResultWithRoomItemIdOrderByIdAsc(query, itemId);

				int key = or.id;

				if (_lazyPrimaryKeyDictionary.ContainsKey(key))
				{
					or = _lazyPrimaryKeyDictionary[key];
				}
				else
				{
					_lazyPrimaryKeyDictionary.Add(key, or);
				}
				ors.Add(or);
			}

			query.Reset();

			return ors;
		}

		/// <summary>
		/// Column layout for the item-id query: 0 is the id, then date, limit date, type, reward
		/// id, image and save id. itemId comes from the argument.
		/// </summary>
		private RoomItemGift _CreateOrmByQueryResultWithRoomItemIdOrderByIdAsc(PreparedQuery query, int itemId)
		{
			int _id = query.GetInt(0);
			string _date = query.GetText(1);
			string _limit = query.GetText(2);
			int _type = query.GetInt(3);
			int _reward = query.GetInt(4);
			string _image = query.GetText(5);
			int _saveid = query.GetInt(6);

			var or = new RoomItemGift(_id, itemId, _date, _limit, _type, _reward, _image, _saveid);
			return or;
		}
		/// <summary>
		/// Same mode split as GetWithRoomItemIdOrderByIdAsc, except that in memory mode both id and
		/// item id must match.
		/// </summary>
		public RoomItemGift GetWithIdAndRoomItemId(int id, int itemId)
		{
			RoomItemGift or;

			if (_db == null)
			{
				or = null;

				if (_loadFromMemory)
				{
					foreach (var kv in _lazyPrimaryKeyDictionary)
					{
						if (kv.Value.id == id && kv.Value.itemId == itemId)
						{
							return kv.Value;
						}
					}
				}
			}
			else
			{
				or = _SelectWithIdAndRoomItemId(id, itemId);
				if (or != null)
				{
					int key = or.id;

					if (_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						or = _lazyPrimaryKeyDictionary[key];
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add(key, or);
					}
				}
			}

			return or;
		}

		private RoomItemGift _SelectWithIdAndRoomItemId(int id, int itemId)
		{
			var query = _db.GetSelectQueryWithIndex_RoomItemGift_Id_RoomItemId();

			if (query == null)
			{
				return null;
			}
			if (!query.BindInt(1, id))
			{
				return null;
			}
			if (!query.BindInt(2, itemId))
			{
				return null;
			}

			RoomItemGift result = null;
			if (query.Step())
			{
				result = _CreateOrmByQueryResultWithIdAndRoomItemId(query, id, itemId);
			}

			query.Reset();

			return result;
		}

		/// <summary>
		/// This query returns no key columns, so the columns start at the dates and both id and
		/// itemId come from the arguments.
		/// </summary>
		private RoomItemGift _CreateOrmByQueryResultWithIdAndRoomItemId(PreparedQuery query, int id, int itemId)
		{
			string _date = query.GetText(0);
			string _limit = query.GetText(1);
			int _type = query.GetInt(2);
			int _reward = query.GetInt(3);
			string _image = query.GetText(4);
			int _saveid = query.GetInt(5);

			var or = new RoomItemGift(id, itemId, _date, _limit, _type, _reward, _image, _saveid);
			return or;
		}
		/// <summary>
		/// In memory mode the caches are the only copy of the data, so they are kept.
		/// </summary>
		public override void Unload()
		{
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();

				_dictionaryWithRoomItemId.Clear();
			}
		}

		/**
		* 部屋アイテムのプレゼントリストから最初の一つを取得
		*/
		public RoomItemGift			GetItemDataFirst(int roomItemId)
		{
			// Takes element 0 of the cached list for the item id; in memory mode that is the row
			// with the smallest id.
			var dataList = GetListWithRoomItemIdOrderByIdAsc(roomItemId);
			RoomItemGift returnData = null;
			// The null check covers the null list returned after a failed query.
			if( (dataList != null) && (0 < dataList.Count) )
			{
				returnData = dataList[0];
			}
			return returnData;
		}
	}
}
