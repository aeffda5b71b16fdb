/*
 * Caches star_lesson_type rows, each an id with a minimum and maximum rank, read either from an
 * in-memory list of string rows or on demand from a MasterCardDatabase. Lookups, misses, full
 * preload and Unload follow the same flow as the emblem table. Get caches single-row hits and
 * remembers misses. dictionary runs the select-all query once, and Unload clears only data loaded
 * from the database.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterStarLessonType : AbstractMasterData
	{
		public const string TABLE_NAME = "star_lesson_type";

		public int STANDARD_VALUE = 1000;
		MasterCardDatabase _db = null;
		bool _loadFromMemory = false;
		bool _preloaded = false;
		HashSet<int> _notFounds = null;
		Dictionary<int, StarLessonType> _lazyPrimaryKeyDictionary = null;
		
		public MasterStarLessonType(MasterCardDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, StarLessonType>();
			_db = db;
		}
		
		public MasterStarLessonType(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, StarLessonType>(list.Count);
			for (int i = 0, count = list.Count; i < count; i++)
			{
				// Rows are ArrayLists of strings in id, min rank, max rank order; a repeated id
				// makes Add throw.
				var record = list[i] as ArrayList;
				var data = new StarLessonType(record.ToArray(typeof(string)) as string[]);
				int key = data.id;
				_lazyPrimaryKeyDictionary.Add(key, data);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, StarLessonType> dictionary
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
			
		public StarLessonType Get(int id)
		{
			int key = id;
			StarLessonType data;
			// Without a hit, a database, or with the id already in the miss set, null is returned.
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out data))
			{
				if (_db != null)
				{
					if (_notFounds == null || !_notFounds.Contains(key))
					{
						data = _SelectOne(id);
						if (data == null)
						{
							if (_notFounds == null)
								_notFounds = new HashSet<int>();
							// Misses are remembered across Unload, so a missing id is never
							// queried twice.
							_notFounds.Add(key);
						}
						else
						{
							_lazyPrimaryKeyDictionary.Add(key, data);
						}
					}
				}
			}
			return data;
		}

		/**
		 *  一意なレコードを選択
		 */
		StarLessonType _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_StarLessonType();
			if (query == null)
				return null;
			int queryResult = 0;
			
			// Only the id is bound. The row returns min and max rank at columns 0 and 1, while the
			// select-all query puts the id first and shifts them to 1 and 2.
			queryResult = query.BindInt(1, id) ? 0 : 1;
			if (queryResult != 0)
				return null;
			StarLessonType data = null;
			if (query.Step())
			{
				int param_min_rank = query.GetInt(0);
				int param_max_rank = query.GetInt(1);
				data = new StarLessonType(id, param_min_rank, param_max_rank);
			}
			// Resetting lets the next call rebind the same query.
			query.Reset();
			
			return data;
		}
		
		public override void Unload()
		{
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}
		
		void _ForcePreloadAllEntries()
		{
			using (var query = _db.GetSelectAllQuery_StarLessonType())
			{
				
				while (query.Step())
				{
					int param_id = query.GetInt(0);
					int param_min_rank = query.GetInt(1);
					int param_max_rank = query.GetInt(2);
					int key = param_id;
					var data = new StarLessonType(param_id, param_min_rank, param_max_rank);
					// Keeps entries Get already cached instead of replacing them.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						_lazyPrimaryKeyDictionary.Add(key, data);
					}
				}
			}
			_preloaded = true;
		}

		public class StarLessonType
		{
			protected ObscuredInt _id;

			public ObscuredInt id
			{
				get
				{
					return _id;
				}
			}

			protected ObscuredInt _minRank;

			public ObscuredInt minRank
			{
				get
				{
					return _minRank;
				}
			}

			protected ObscuredInt _maxRank;

			public ObscuredInt maxRank
			{
				get
				{
					return _maxRank;
				}
			}
			
			/// <summary>
			/// For a row of "3", "10", "20" this builds id 3, minRank 10, maxRank 20; any
			/// non-integer field makes int.Parse throw.
			/// </summary>
			public StarLessonType(string[] record)
			{
				_id = int.Parse(record[0]);
				_minRank = int.Parse(record[1]);
				_maxRank = int.Parse(record[2]);
			}
			
			public StarLessonType(int id = 0, int minRank = 0, int maxRank = 0)
			{
				_id = id;
				_minRank = minRank;
				_maxRank = maxRank;
			}
			
		}

	}
}
