/*
 * Caches rows of the dress_data table by integer id, each row holding a name and a description. A
 * list of string records fills the cache up front and marks it preloaded. Otherwise Get fetches
 * single rows through a prepared query and remembers misses. Reading dictionary fills in the
 * remaining rows with one select-all query.
 */
using System.Collections;
using System.Collections.Generic;
using System;

namespace Stage
{
	
	public class MasterDressData : AbstractMasterData
	{
		public const string	TABLE_NAME	= "dress_data";

		private MasterCardDatabase _db;
		private bool _loadFromMemory;
		private bool _preloaded;
		private HashSet<int> _notFounds;
		private Dictionary<int, DressData> _lazyPrimaryKeyDictionary;
		
		public MasterDressData(MasterCardDatabase db)
			: base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, DressData>();
			
			_db = db;
		}
		
		public MasterDressData(ArrayList list)
			: base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, DressData>(list.Count);
			
			for (int n = 0; n < list.Count; ++n)
			{
				ArrayList record = (ArrayList)list[n];
				DressData item = new DressData((string[])record.ToArray(typeof(string)));
				int key = (int)item.id;
				_lazyPrimaryKeyDictionary.Add(key, item);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

		/// <summary>
		/// Returns the live cache, not a copy. On a database-backed instance the first read runs
		/// _ForcePreloadAllEntries, and after Unload the next read runs it again.
		/// </summary>
		public Dictionary<int,DressData> dictionary
		{
			get
			{
				if(!_preloaded)	_ForcePreloadAllEntries();
				return _lazyPrimaryKeyDictionary;
			}
		}
		
		public DressData Get(int id)
		{
			int key = id;
			DressData element;
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out element))
			{
				if (_db == null)
				{
					element = null;
				}
				else
				{
					// Ids already known to be missing skip the query and return null.
					if(_notFounds == null || !_notFounds.Contains(key) )
					{
						element = _SelectOne(id);
						if (element == null)
						{
							if (_notFounds == null) _notFounds = new HashSet<int>();
							_notFounds.Add(key);
						}
						else
						{
							_lazyPrimaryKeyDictionary.Add(key, element);
						}
					}
				}
			}
			return element;
		}
		
		private DressData _SelectOne(int id)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_DressData();
			if (query == null)
			{
				return null;
			}
			
			if (!query.BindInt(1,id)) {return null;}
			
			DressData element = null;
			// The id is bound as parameter 1, so the result columns start at the name: column 0 is
			// the name and column 1 is the description.
			if (query.Step())
			{
				string name = query.GetText(0);
				string description = query.GetText(1);
				element = new DressData(id, name, description);
			}
			
			query.Reset();
			
			return element;
		}
		
		public override void Unload()
		{
			// ロードしたデータを優先的に使う場合はクリアしない
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				// Clearing the flag makes the next dictionary read reload every row.
				_preloaded = false;
			}
		}
		
		private void _ForcePreloadAllEntries()
		{
			using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_DressData())
			{
				while(query.Step())
				{
					// In this query the id is column 0, so name and description sit one column
					// later than in _SelectOne.
					int id = query.GetInt(0);
					string name = query.GetText(1);
					string description = query.GetText(2);
					
					int key = id;
					DressData entry = new DressData(id, name, description);
					// Keeps any entry Get has already cached, so objects handed out earlier stay
					// the ones in the dictionary.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
					{
						_lazyPrimaryKeyDictionary.Add(key, entry);
					}
				}
			}
			_preloaded = true;
		}
		
		public class DressData
		{
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _name;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _description;
			
			public DressData(string[] record)
			{
				// record[0] is parsed as the id, and record[1] and record[2] are taken as the name
				// and the description.
				this._id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int.Parse(record[0]));
				this._name = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[1];
				this._description = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)record[2];
			}
			
			public DressData(int id = 0, string name = "", string description = "")
			{
				this._id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
				this._name = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)name;
				this._description = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)description;
			}
			
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id { get { return _id; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString name { get { return _name; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString description { get { return _description; } }
		}
	}
}
