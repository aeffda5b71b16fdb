/*
 * Holds the master_plus_term table rows, each an id with start and end date strings and a group
 * number, stored in obscured fields. Rows come either all at once from an in-memory ArrayList, or
 * from a MasterLiveDatabase, where Get fetches one row on demand and the dictionary property pulls
 * in every row on first use. Both paths fill the same id-keyed dictionary, and ids the database
 * lacks are remembered so they are not queried again. A current term id can be chosen with
 * SetNowMasterPlusTerm and read back with GetNowMasterPlusTerm.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterMasterPlusTerm : AbstractMasterData
	{
		public const string TABLE_NAME = "master_plus_term";
		
		public class MasterPlusTerm
		{
			protected ObscuredInt _id;
			protected ObscuredString _start_date;
			protected ObscuredString _end_date;
			protected ObscuredInt _master_plus_group;
			
			/// <summary>
			/// Expects fields in column order id, start date, end date, group; int.Parse throws on
			/// a non-numeric id or group, and a short array throws IndexOutOfRangeException.
			/// </summary>
			public MasterPlusTerm(string[] record)
			{
				_id = int.Parse(record[0]);
				_start_date = record[1];
				_end_date = record[2];
				_master_plus_group = int.Parse(record[3]);
			}
			
			/// <summary>
			/// デフォルトコンストラクタ
			/// </summary>
			public MasterPlusTerm(int id = 0, string start_date = "", string end_date = "", int master_plus_group = 0)
			{
				_id = id;
				_start_date = start_date;
				_end_date = end_date;
				_master_plus_group = master_plus_group;
			}
			
			/// <summary>
			/// ID
			/// </summary>
			public ObscuredInt id { get {return _id;} }
			
			/// <summary>
			/// 開始日
			/// </summary>
			public ObscuredString start_date { get {return _start_date;} }
			
			/// <summary>
			/// 終了日
			/// </summary>
			public ObscuredString end_date { get {return _end_date;} }
			
			/// <summary>
			/// master+の種別
			/// </summary>
			public ObscuredInt master_plus_group { get {return _master_plus_group;} }
		}
		
		
		private MasterLiveDatabase _db;
		/// <summary>
		/// Set only by the ArrayList constructor, after which Unload keeps the rows because there
		/// is no database to reload them from.
		/// </summary>
		private bool _loadFromMemory;
		private bool _preloaded;
		/// <summary>
		/// Ids a database lookup has already missed; the set is created on the first miss.
		/// </summary>
		private HashSet<int> _notFounds;

		private Dictionary<int, MasterPlusTerm> _lazyPrimaryKeyDictionary;

/// <summary>
/// Starts at 0, so GetNowMasterPlusTerm returns null until a known id is set, unless a row with id
/// 0 exists.
/// </summary>
private ObscuredInt _nowId = 0;

		public MasterMasterPlusTerm(MasterLiveDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MasterPlusTerm>();

			_db = db;
		}

		public MasterMasterPlusTerm(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MasterPlusTerm>(list.Count);

			for (int i = 0, count = list.Count; i < count; i++) 
			{
				MasterPlusTerm raw = new MasterPlusTerm(((ArrayList)list[i]).ToArray(typeof(string)) as string[]);
				int primaryKey = raw.id;
				_lazyPrimaryKeyDictionary.Add(primaryKey, raw);
			}

			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, MasterPlusTerm> dictionary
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
		/// to get master 'MASTER_PLUS_TERM'.
		/// </summary>
		public MasterPlusTerm Get(int id)
		{
			int primaryKey = id;
			MasterPlusTerm result;

			// The cache is checked before the null-database test, so rows loaded from an ArrayList
			// are still found.
			if (_lazyPrimaryKeyDictionary.TryGetValue(primaryKey, out result))
				return result;

			if (_db == null)
			{
				return null;
			}

			if (_notFounds != null && _notFounds.Contains(primaryKey))
				return null;

			result = _SelectOne(id);

			if (result == null)
			{
				if (_notFounds == null) 
					_notFounds = new HashSet<int>();

				_notFounds.Add(primaryKey);
				return null;
			}

	
		_lazyPrimaryKeyDictionary.Add(primaryKey, result);
		
		return result;
	}
	
	private MasterPlusTerm _SelectOne(int id)
	{
		Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_MasterPlusTerm();
		
		if (query == null)
			return null;
		
		// SQLite parameters are numbered from 1; only three columns are read because the id is the
		// bound key.
		if (!query.BindInt(1, id))
			return null;
		
		MasterPlusTerm result = null;
		
		if (query.Step())
		{
			string _start_date = query.GetText(0);
			string _end_date = query.GetText(1);
			int _master_plus_group = query.GetInt(2);
			
			result = new MasterPlusTerm(id, _start_date, _end_date, _master_plus_group);
		}
		
		// Reset clears the step state so the prepared query can be bound and stepped again by the
		// next lookup.
		query.Reset();
		
		return result;
	}

	public override void Unload()
	{
		if (!_loadFromMemory)
		{
			_lazyPrimaryKeyDictionary.Clear();
			_preloaded = false;
		}
	}

	private void _ForcePreloadAllEntries()
	{
		using (Sqlite3Plugin.Query select = _db.GetSelectAllQuery_MasterPlusTerm())
		{
			while (select.Step())
{
			int _id = select.GetInt(0);
			string _start_date = select.GetText(1);
			string _end_date = select.GetText(2);
			int _master_plus_group = select.GetInt(3);

				int primaryKey = _id;
				MasterPlusTerm raw = new MasterPlusTerm(_id, _start_date, _end_date, _master_plus_group);

				// Rows already cached by Get are kept, so objects handed out earlier stay the same
				// instances; for example, after Get(5) the preloaded row 5 is skipped.
				if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
					continue;

				_lazyPrimaryKeyDictionary.Add(primaryKey, raw);
			}
		}

		_preloaded = true;
	}

public void SetNowMasterPlusTerm(int id)
        {
            // Going through dictionary forces a full preload first; an unknown id leaves the
            // current id unchanged.
            if (dictionary.ContainsKey(id))
            {
                _nowId = id;
            }
        }

        public MasterMasterPlusTerm.MasterPlusTerm GetNowMasterPlusTerm()
        {
            if (dictionary.ContainsKey(_nowId))
            {
                return dictionary[_nowId];
            }
            return null;
        }

        
}
}
