/*
 * Caches live tutorial master rows by id, from an in-memory list of string rows or lazily from the
 * live database, and can return the row with the highest id. Get and the dictionary property share
 * one dictionary: Get adds single rows as they are asked for and remembers misses, while the
 * property loads every row once. GetItem finds the highest id by scanning keys in memory or by a
 * MAX query, then keeps that answer.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{

	public class MasterLiveTutorial : AbstractMasterData
	{
		public const string TABLE_NAME = "live_tutorial";
		private MasterLiveDatabase _db;
		private bool _loadFromMemory;
		private bool _preloaded;
		private HashSet<int> _notFounds;
		private Dictionary<int, LiveTutorial> _lazyPrimaryKeyDictionary;
		/// <summary>
		/// Set after the first GetItem call, after which _lastItem is returned as is, null
		/// included; Unload does not reset it.
		/// </summary>
		private bool _lastItemCached;
		private LiveTutorial _lastItem;

		public MasterLiveTutorial(MasterLiveDatabase db)
			: base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, LiveTutorial>();
			this._db = db;
		}

		public MasterLiveTutorial(System.Collections.ArrayList list)
			: base(list)
		{
			// Dictionary.Add throws if two rows share an id.
			_lazyPrimaryKeyDictionary = new Dictionary<int, LiveTutorial>(list.Count);
			for (int i = 0, count = list.Count; i < count; i++)
			{
				LiveTutorial item = new LiveTutorial((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
				int primary = (int)item.id;
				_lazyPrimaryKeyDictionary.Add(primary, item);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

        public Dictionary<int, LiveTutorial> dictionary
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

		/// <summary>
		/// Returns null without a query when there is no database or the id already missed once;
		/// otherwise runs at most one query per id.
		/// </summary>
		public LiveTutorial Get(int id)
		{
            int key = id;
            LiveTutorial result;
            if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out result))
			{
				if (_db == null)
				{
					result = null;
				}
				else if (_notFounds == null || !_notFounds.Contains(key))
				{
					result = _SelectOne(id);
					if (result == null)
					{
						if (_notFounds == null)
						{
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add(key);
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add(key, result);
					}
				}
			}
			return result;
		}

		private LiveTutorial _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_LiveTutorial();
			if (query == null)
			{
				return null;
			}
			if (!query.BindInt(1, id))
			{
				return null;
			}
			LiveTutorial result = null;
			// Column 0 is the start date and column 1 the end date because the id is the bound
			// parameter, not a result column.
			if (query.Step())
			{
                string startDate = query.GetText(0);
                string endDate = query.GetText(1);
                result = new LiveTutorial(id, startDate, endDate);
			}
			query.Reset();
			return result;
		}

		public override void Unload()
		{
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                // Clearing _preloaded makes the next dictionary read run the full load again.
                _preloaded = false;
            }
		}

		private void _ForcePreloadAllEntries()
		{
			using (var query = _db.GetSelectAllQuery_LiveTutorial())
			{
				while (query.Step())
				{
					var id = query.GetInt(0);
                    var startDate = query.GetText(1);
                    var endDate = query.GetText(2);
					
					int primary = id;
					LiveTutorial item = new LiveTutorial(id, startDate, endDate);
					// Entries that Get already cached are kept rather than replaced.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(primary))
					{
						_lazyPrimaryKeyDictionary.Add(primary, item);
					}
				}
			}
			_preloaded = true;
		}

		public LiveTutorial GetItem()
		{
			if (!_lastItemCached)
			{
				if (_loadFromMemory)
				{
					// Starts at 0, so keys 3, 7 and 5 give 7, while a list of only negative ids
					// leaves 0 and TryGetValue then yields the row with id 0 or null.
					int lastId = 0;
					foreach (int id in _lazyPrimaryKeyDictionary.Keys)
					{
						if (lastId < id)
						{
							lastId = id;
						}
					}
					this._lazyPrimaryKeyDictionary.TryGetValue(lastId, out this._lastItem);
					this._lastItemCached = true;
				}
				else
				{
					using (var query = _db.Query("SELECT MAX(`id`) FROM " + TABLE_NAME + ";"))
					{
						if (query.Step())
						{
							int lastId = query.GetInt(0);
							// Going through Get also puts the row into the dictionary or records
							// the id as missing.
							this._lastItem = Get(lastId);
						}
					}
					this._lastItemCached = true;
				}
			}
			return this._lastItem;
		}
        
        public class LiveTutorial
		{
			protected ObscuredInt _id;
            protected ObscuredString _startDate;
            protected ObscuredString _endDate;

            public LiveTutorial(string[] record)
            {
                _id = int.Parse(record[0]);
                _startDate = record[1];
                _endDate = record[2];
            }

            public LiveTutorial(int id = 0, string startDate = "", string endDate = "")
            {
                _id = id;
                _startDate = startDate;
                _endDate = endDate;
            }
			
			public ObscuredInt id
			{
				get
				{
					return _id;
				}
			}
            
            public ObscuredString startDate
            {
                get
                {
                    return _startDate;
                }
            }
            
            public ObscuredString endDate
            {
                get
                {
                    return _endDate;
                }
            }
        }
	}
}
