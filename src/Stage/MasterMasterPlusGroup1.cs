/*
 * Holds master plus group 1 rows, each an id with a live data id and a live detail id, looked up
 * by id. Rows come either from a list of string rows given to the constructor, in which case they
 * are all present at once and never unloaded, or from the live database, where Get fetches and
 * caches one row at a time and the dictionary property pulls the whole table on first read.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{

	public class MasterMasterPlusGroup1 : AbstractMasterData
	{
		public const string TABLE_NAME = "master_plus_group_1";
		private MasterLiveDatabase _db;
		private bool _loadFromMemory;
		private bool _preloaded;
		/// <summary>
		/// Ids that a single-row query already failed to find; Get returns null for them without
		/// querying, and Unload leaves them in place.
		/// </summary>
		private HashSet<int> _notFounds;
		private Dictionary<int, MasterPlusGroup1> _lazyPrimaryKeyDictionary;

		public MasterMasterPlusGroup1(MasterLiveDatabase db)
			: base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MasterPlusGroup1>();
			this._db = db;
		}

		public MasterMasterPlusGroup1(System.Collections.ArrayList list)
			: base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MasterPlusGroup1>(list.Count);
			for (int i = 0, count = list.Count; i < count; i++)
			{
				MasterPlusGroup1 item = new MasterPlusGroup1((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
				int primary = (int)item.id;
				_lazyPrimaryKeyDictionary.Add(primary, item);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

        public Dictionary<int, MasterPlusGroup1> dictionary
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
		/// Lookup order is dictionary, then _notFounds, then one query; with _db null, as after the
		/// list constructor, an unknown id gives null.
		/// </summary>
		public MasterPlusGroup1 Get(int id)
		{
            int key = id;
            MasterPlusGroup1 result;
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

		private MasterPlusGroup1 _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_MasterPlusGroup1();
			if (query == null)
			{
				return null;
			}
			if (!query.BindInt(1, id))
			{
				return null;
			}
			MasterPlusGroup1 result = null;
			// Because the id is bound as parameter 1, results start at column 0 with the live data
			// id, while the select-all query puts the id at column 0.
			if (query.Step())
			{
                int live_data_id = query.GetInt(0);
                int live_detail_id = query.GetInt(1);
                result = new MasterPlusGroup1(id, live_data_id, live_detail_id);
			}
			query.Reset();
			return result;
		}

		public override void Unload()
		{
            // Rows from the list constructor survive; database rows are dropped and _preloaded
            // cleared so the next dictionary read reloads the table.
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _preloaded = false;
            }
		}

		private void _ForcePreloadAllEntries()
		{
			using (var query = _db.GetSelectAllQuery_MasterPlusGroup1())
			{
				while (query.Step())
				{
					var id = query.GetInt(0);
                    var live_data_id = query.GetInt(1);
                    var live_detail_id = query.GetInt(2);
					
					int primary = id;
					MasterPlusGroup1 item = new MasterPlusGroup1(id, live_data_id, live_detail_id);
					// Keeps entries Get has already cached instead of replacing them.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(primary))
					{
						_lazyPrimaryKeyDictionary.Add(primary, item);
					}
				}
			}
			_preloaded = true;
		}

		public class MasterPlusGroup1
		{
			protected ObscuredInt _id;
            protected ObscuredInt _live_data_id;
            protected ObscuredInt _live_detail_id;

            public MasterPlusGroup1(string[] record)
            {
                // int.Parse throws on a non-numeric field, and the record needs at least three
                // columns.
                _id = int.Parse(record[0]);
                _live_data_id = int.Parse(record[1]);
                _live_detail_id = int.Parse(record[2]);
            }

            public MasterPlusGroup1(int id = 0, int live_data_id = 0, int live_detail_id = 0)
            {
                _id = id;
                _live_data_id = live_data_id;
                _live_detail_id = live_detail_id;
            }
			
			public ObscuredInt id
			{
				get
				{
					return _id;
				}
			}
            
            public ObscuredInt live_data_id
            {
                get
                {
                    return _live_data_id;
                }
            }
            
            public ObscuredInt live_detail_id
            {
                get
                {
                    return _live_detail_id;
                }
            }
        }
	}
}
