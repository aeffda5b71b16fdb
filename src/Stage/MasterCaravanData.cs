/*
 * Serves read-only lookups of caravan rows by event id, either from rows parsed once from an
 * in-memory list or through prepared SQLite queries on a MasterCaravanDatabase. The list
 * constructor parses each row into CaravanData and sets _loadFromMemory, after which lookups scan
 * those rows. The database constructor keeps _db, and lookups bind the event id (and date order)
 * into a prepared query, step it, read columns and reset it for reuse. Per-event lists are cached
 * in _dictionaryWithEventId, and IsLast and GetLastDateInt build on that cached list to find the
 * highest date order. Unload empties the caches only in database mode.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
namespace Stage
{
	public class MasterCaravanData : AbstractMasterData
	{
		public const string TABLE_NAME = "caravan_data";

		/// <summary>
		/// Set only by the database constructor; a null value sends the single-row lookups down the
		/// in-memory path.
		/// </summary>
		private MasterCaravanDatabase _db;
		/// <summary>
		/// True only after the list constructor has parsed every row; it selects scanning over
		/// querying and keeps Unload from discarding rows that could not be reloaded.
		/// </summary>
		private bool _loadFromMemory;
		
		/// <summary>
		/// Keyed by each row's position in the preload list, not by any column; only the list
		/// constructor adds to it.
		/// </summary>
		private Dictionary<int, MasterCaravanData.CaravanData> _lazyPrimaryKeyDictionary;
		/// <summary>
		/// Holds one list per event id after its first request, empty lists included, so an event
		/// with no rows is not scanned or queried again.
		/// </summary>
		private Dictionary<int, List<MasterCaravanData.CaravanData>> _dictionaryWithEventId;
		// Constructor for lazy loading.

		public MasterCaravanData(MasterCaravanDatabase db) : base (db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MasterCaravanData.CaravanData>();
			_dictionaryWithEventId = new Dictionary<int, List<MasterCaravanData.CaravanData>>();

			_db = db;
		}
		
		// Constructor for preloading.
		
		public MasterCaravanData(ArrayList list) : base (list)
		{
			// Sized to the row count up front so the dictionary does not grow while it is being
			// filled.
			_lazyPrimaryKeyDictionary = new Dictionary<int, MasterCaravanData.CaravanData>(list.Count);
			_dictionaryWithEventId = new Dictionary<int, List<MasterCaravanData.CaravanData>>();
			for (int i = 0, max = list.Count; i < max; i++)
			{
				// Each list element must be an ArrayList of strings; ToArray(typeof(string))
				// throws InvalidCastException if any item is not a string.
				MasterCaravanData.CaravanData row = 
					new MasterCaravanData.CaravanData((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				
				int id = i;
				
				_lazyPrimaryKeyDictionary.Add(id, row);
			}
			_loadFromMemory = true;
		}


		/// <summary>
		/// With no database it returns the first preloaded row whose event id matches, in
		/// dictionary enumeration order. Database results are not cached here, so each call runs
		/// the query again.
		/// </summary>
		public MasterCaravanData.CaravanData GetWithEventId(int eventId)
		{
			MasterCaravanData.CaravanData orm = null;
			if (_db == null)
			{
				if (_loadFromMemory)
				{
					foreach(KeyValuePair<int, CaravanData> pair in _lazyPrimaryKeyDictionary)
					{
						if(pair.Value.eventId == eventId) return pair.Value;
					}
				}
				return null;
			}

			orm = _SelectWithEventId(eventId);
			if (orm == null) return null;
			return orm;
		}
		/// <summary>
		/// Reads only the first row the query yields; Reset puts the shared prepared statement back
		/// at its start so the next call can bind new values.
		/// </summary>
		private MasterCaravanData.CaravanData _SelectWithEventId(int eventId)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_CaravanData_EventId();
			if (query == null)
			{
				// Disk IO failed. Rescue.
				return null;
			}
			// Bind parameters.
			
			if (!query.BindInt(1, eventId))
			{
				// Disk IO failed. Rescue.
				return null;
			}
			
			MasterCaravanData.CaravanData orm = null;
			if (query.Step())
			{
				orm = _CreateOrmByQueryResultWithEventId(query, eventId);
			}
			query.Reset();
			return orm;
		}

		public List<MasterCaravanData.CaravanData> GetListWithEventId(int eventId)
		{
			int key = eventId;
		
			// Both branches store their result under the event id, so later calls for that event
			// go straight to the cached list.
			if (!_dictionaryWithEventId.ContainsKey(key))
			{
				if (_loadFromMemory)
				{
					List<MasterCaravanData.CaravanData> list = 
						new List<MasterCaravanData.CaravanData>();
					foreach(KeyValuePair<int, CaravanData> pair in _lazyPrimaryKeyDictionary)
					{
						if(pair.Value.eventId == eventId) list.Add(pair.Value);
					}
					_dictionaryWithEventId.Add(key, list);
				}
				else
				{
					// On a failed query or bind this returns null without storing it. IsLast and
					// GetLastDateInt would still dereference that null.
					List<MasterCaravanData.CaravanData> list = _ListSelectWithEventId(eventId);
					if (list == null)
					{
						return null;
					}
					_dictionaryWithEventId.Add(key, list);
				}
			}

			return _dictionaryWithEventId[key];
		}
		
		public List<MasterCaravanData.CaravanData> MaybeListWithEventId(int eventId)
		{
			List<MasterCaravanData.CaravanData> list = GetListWithEventId(eventId);
			return list != null && list.Count > 0 ? list : null;
		}
		
		/// <summary>
		/// Returns an empty list when no row matches, which the caller caches; only a failed query
		/// or bind gives null.
		/// </summary>
		private List<MasterCaravanData.CaravanData> _ListSelectWithEventId(int eventId)
		{
			List<MasterCaravanData.CaravanData> list = new List<MasterCaravanData.CaravanData>();
			
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_CaravanData_EventId();
			if (query == null)
			{
				// Disk IO failed. Rescue.
				return null;
			}
			// Bind parameters.
			
			if (!query.BindInt(1, eventId))
			{
				// Disk IO failed. Rescue.
				return null;
			}
			
			while (query.Step())
			{
				MasterCaravanData.CaravanData orm = _CreateOrmByQueryResultWithEventId(query, eventId);
				list.Add(orm);
			}
			query.Reset();
			
			return list;
		}

		/// <summary>
		/// The event-id query returns date, date order and type in columns 0 to 2; the event id is
		/// not read back but taken from the bound argument.
		/// </summary>
		private MasterCaravanData.CaravanData _CreateOrmByQueryResultWithEventId(Sqlite3Plugin.PreparedQuery query, int eventId)
		{
			string Date = query.GetText(0);
			int DateOrder = query.GetInt(1);
			int Type = query.GetInt(2);

			MasterCaravanData.CaravanData orm = new MasterCaravanData.CaravanData(eventId, Date, DateOrder, Type);
			return orm;
		}

		public MasterCaravanData.CaravanData GetWithEventIdAndDateOrder(int eventId, int dateOrder)
		{
			MasterCaravanData.CaravanData orm = null;
			if (_db == null)
			{
				if (_loadFromMemory)
				{
					foreach(KeyValuePair<int, CaravanData> pair in _lazyPrimaryKeyDictionary)
					{
						if(pair.Value.eventId == eventId &&
							pair.Value.dateOrder == dateOrder) return pair.Value;
					}
				}
				return null;
			}

			orm = _SelectWithEventIdAndDateOrder(eventId, dateOrder);
			if (orm == null) return null;
			return orm;
		}
		private MasterCaravanData.CaravanData _SelectWithEventIdAndDateOrder(int eventId, int dateOrder)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_CaravanData_EventId_DateOrder();
			if (query == null)
			{
				// Disk IO failed. Rescue.
				return null;
			}
			// Bind parameters.
			
			if (!query.BindInt(1, eventId))
			{
				// Disk IO failed. Rescue.
				return null;
			}
			
			if (!query.BindInt(2, dateOrder))
			{
				// Disk IO failed. Rescue.
				return null;
			}
			
			MasterCaravanData.CaravanData orm = null;
			if (query.Step())
			{
				orm = _CreateOrmByQueryResultWithEventIdAndDateOrder(query, eventId, dateOrder);
			}
			query.Reset();
			return orm;
		}


		/// <summary>
		/// This query returns only date and type, in columns 0 and 1; event id and date order come
		/// from the bound arguments.
		/// </summary>
		private MasterCaravanData.CaravanData _CreateOrmByQueryResultWithEventIdAndDateOrder(Sqlite3Plugin.PreparedQuery query, int eventId, int dateOrder)
		{
			string Date = query.GetText(0);
			int Type = query.GetInt(1);

			MasterCaravanData.CaravanData orm = new MasterCaravanData.CaravanData(eventId, Date, dateOrder, Type);
			return orm;
		}
		
		
		// Unload from memory if loaded from db.
		
		public override void Unload()
		{
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_dictionaryWithEventId.Clear();
			}
		}

		/// <summary>
		/// CuteType starts at 1, so the following members are 2 to 5 and Max is 6.
		/// </summary>
		public enum eEventMusic
		{
			CuteType = 1,
			CoolType,
			PassionType,
			AllType,
			WholeMusic,
			Max,
		}

		/// <summary>
		/// Takes the largest date order among the event's rows, starting from 0, and compares it
		/// with dateInt. With date orders 1, 2 and 3 the maximum is 3, so IsLast(e, 3) is true and
		/// IsLast(e, 2) false; with no rows the maximum stays 0 and only dateInt 0 gives true.
		/// </summary>
		public bool IsLast(int eventId, int dateInt)
		{
			bool isLast = false;

			List<CaravanData> caravanDateList = GetListWithEventId(eventId);

			int DateOrderMax = 0;

			for (int i = 0; i < caravanDateList.Count; i++)
			{
				if (DateOrderMax < caravanDateList[i].dateOrder)
				{
					DateOrderMax = caravanDateList[i].dateOrder;
				}
			}

			if (DateOrderMax == dateInt)
			{
				isLast = true;
			}

			return isLast;
		}

		/// <summary>
		/// Same maximum as IsLast, starting from 0, so an event with no rows, or only date orders
		/// of 0 or less, gives 0.
		/// </summary>
		public int GetLastDateInt(int eventId)
		{
			int DateOrderMax = 0;

			List<CaravanData> caravanDateList = GetListWithEventId(eventId);

			for (int i = 0; i < caravanDateList.Count; i++)
			{
				if (DateOrderMax < caravanDateList[i].dateOrder)
				{
					DateOrderMax = caravanDateList[i].dateOrder;
				}
			}

			return DateOrderMax;
		}

		/// <summary>
		/// One caravan row, read-only after construction; values are held in the anti-cheat
		/// ObscuredInt and ObscuredString types and exposed through getter-only properties.
		/// </summary>
		public class CaravanData
		{
			protected ObscuredInt _eventId;
			protected ObscuredString _date;
			protected ObscuredInt _dateOrder;
			protected ObscuredInt _type;
			
			/// <summary>
			/// Expects event id, date, date order and type in elements 0 to 3; int.Parse throws
			/// FormatException on non-numeric text, and a shorter array throws
			/// IndexOutOfRangeException.
			/// </summary>
			public CaravanData(string[] @record)
			{
				this._eventId = int.Parse(@record[0]);
				this._date = @record[1];
				this._dateOrder = int.Parse(@record[2]);
				this._type = int.Parse(@record[3]);
			}
			
			public CaravanData(int eventId = 0,string date = "",int dateOrder = 0,int type = 0)
			{
				this._eventId = eventId;
				this._date = date;
				this._dateOrder = dateOrder;
				this._type = type;
			}
			
			public ObscuredInt eventId
			{
				get {
					return this._eventId;
				}
			}
			public ObscuredString date
			{
				get {
					return this._date;
				}
			}
			public ObscuredInt dateOrder
			{
				get {
					return this._dateOrder;
				}
			}
			public ObscuredInt type
			{
				get {
					return this._type;
				}
			}
		}
	}
}
