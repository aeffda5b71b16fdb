/*
 * Holds the emblem table as Emblem records keyed by id, filled either all at once from an
 * in-memory list of string rows or lazily from a MasterEmblemDatabase. Get looks in the dictionary
 * first. On a miss it runs a single-row select through _SelectOne and caches the hit, or records
 * the id in a miss set so it is not queried again. The first read of dictionary runs the
 * select-all query, keeping entries Get already cached. Unload empties the cache only in database
 * mode, so the next dictionary read reloads every row.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterEmblem : AbstractMasterData
	{
		public const string TABLE_NAME = "emblem";

		/// <summary>
		/// Set only by the database constructor; the list constructor leaves it null, so Get never
		/// queries in that mode.
		/// </summary>
		MasterEmblemDatabase _db = null;
		bool _loadFromMemory = false;
		bool _preloaded = false;
		/// <summary>
		/// Ids that a single-row select returned nothing for. Created on the first miss and not
		/// emptied by Unload, so those ids stay unqueried for the life of this object.
		/// </summary>
		HashSet<int> _notFounds = null;
		Dictionary<int, Emblem> _lazyPrimaryKeyDictionary = null;
		
		public MasterEmblem(MasterEmblemDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, Emblem>();
			_db = db;
		}
		
		public MasterEmblem(ArrayList list) : base(list)
		{
			// Each row is an ArrayList of column strings in the order the Emblem string[]
			// constructor reads; a duplicate id makes Add throw.
			_lazyPrimaryKeyDictionary = new Dictionary<int, Emblem>(list.Count);
			for (int i = 0, count = list.Count; i < count; i++)
			{
				var record = list[i] as ArrayList;
				var data = new Emblem(record.ToArray(typeof(string)) as string[]);
				int key = data.id;
				_lazyPrimaryKeyDictionary.Add(key, data);
			}
			// Marks the cache as complete and permanent: dictionary skips the select-all query and
			// Unload leaves the entries in place.
			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, Emblem> dictionary
		{
			get
			{
				// In database mode the first read runs the select-all query, and it runs again
				// after each Unload.
				if (!_preloaded)
				{
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}
			
		public Emblem Get(int id)
		{
			int key = id;
			Emblem data;
			// A miss goes to the database only when one is present and the id is not already known
			// to be absent; otherwise data stays null from TryGetValue and null is returned.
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
		Emblem _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_Emblem();
			if (query == null)
				return null;
			int queryResult = 0;
			
			// Position 1 is the id placeholder; a failed bind maps to a nonzero result and returns
			// null without stepping.
			queryResult = query.BindInt(1, id) ? 0 : 1;
			if (queryResult != 0)
				return null;
			Emblem data = null;
			if (query.Step())
			{
				// Columns start at 0 with name because the id is bound, not selected; the
				// select-all query reads id at column 0 and shifts the rest by one.
				string param_name = query.GetText(0);
				string param_description = query.GetText(1);
				// Integer flags count as true only when exactly 1.
				bool param_is_disp_info = query.GetInt(2) == 1;
				int param_disp_order = query.GetInt(3);
				int param_category = query.GetInt(4);
				bool param_is_small_text = query.GetInt(5) == 1;
				string param_start_date = query.GetText(6);
				string param_end_date = query.GetText(7);
				data = new Emblem(id, param_name, param_description, param_is_disp_info, param_disp_order, param_category, param_is_small_text, param_start_date, param_end_date);
			}
			// Reset lets the next call bind the same query again, and it runs whether or not a row
			// came back.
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
			using (var query = _db.GetSelectAllQuery_Emblem())
			{
				
				while (query.Step())
				{
					int param_id = query.GetInt(0);
					string param_name = query.GetText(1);
					string param_description = query.GetText(2);
					bool param_is_disp_info = query.GetInt(3) == 1;
					int param_disp_order = query.GetInt(4);
					int param_category = query.GetInt(5);
					bool param_is_small_text = query.GetInt(6) == 1;
					string param_start_date = query.GetText(7);
					string param_end_date = query.GetText(8);
					int key = param_id;
					var data = new Emblem(param_id, param_name, param_description, param_is_disp_info, param_disp_order, param_category, param_is_small_text, param_start_date, param_end_date);
					// Entries already cached by Get are kept, so the objects callers already hold
					// stay the ones in the dictionary.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						_lazyPrimaryKeyDictionary.Add(key, data);
					}
				}
			}
			_preloaded = true;
		}

		public class Emblem
		{
			protected ObscuredInt _id;

			public ObscuredInt id
			{
				get
				{
					return _id;
				}
			}

			protected ObscuredString _name;

			public ObscuredString name
			{
				get
				{
					return _name;
				}
			}

			protected ObscuredString _description;

			public ObscuredString description
			{
				get
				{
					return _description;
				}
			}

			protected ObscuredBool _isDispInfo;

			public ObscuredBool isDispInfo
			{
				get
				{
					return _isDispInfo;
				}
			}

			protected ObscuredInt _dispOrder;

			public ObscuredInt dispOrder
			{
				get
				{
					return _dispOrder;
				}
			}

			protected ObscuredInt _category;

			public ObscuredInt category
			{
				get
				{
					return _category;
				}
			}

			protected ObscuredBool _isSmallText;

			public ObscuredBool isSmallText
			{
				get
				{
					return _isSmallText;
				}
			}

			protected ObscuredString _startDate;

			public ObscuredString startDate
			{
				get
				{
					return _startDate;
				}
			}

			protected ObscuredString _endDate;

			public ObscuredString endDate
			{
				get
				{
					return _endDate;
				}
			}
			
			/// <summary>
			/// Parses a string row; a non-numeric id, flag, order or category makes int.Parse
			/// throw, and fewer than nine fields throws on indexing.
			/// </summary>
			public Emblem(string[] record)
			{
				_id = int.Parse(record[0]);
				_name = record[1];
				_description = record[2];
				_isDispInfo = int.Parse(record[3]) == 1;
				_dispOrder = int.Parse(record[4]);
				_category = int.Parse(record[5]);
				_isSmallText = int.Parse(record[6]) == 1;
				_startDate = record[7];
				_endDate = record[8];
			}
			
			public Emblem(int id = 0, string name = "", string description = "", bool isDispInfo = false, int dispOrder = 0, int category = 0, bool isSmallText = false, 
			 string startDate = "", string endDate = "")
			{
				_id = id;
				_name = name;
				_description = description;
				_isDispInfo = isDispInfo;
				_dispOrder = dispOrder;
				_category = category;
				_isSmallText = isSmallText;
				_startDate = startDate;
				_endDate = endDate;
			}
			
		}

	}
}
