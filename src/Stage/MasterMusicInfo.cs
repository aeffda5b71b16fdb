/*
 * Holds the music_info table, which pairs each id with one description string in obscured fields.
 * An ArrayList fills the id-keyed dictionary up front, while a MasterLiveDatabase feeds it lazily,
 * one row per Get or every row on the first read of dictionary. Missed ids are remembered so the
 * database is asked only once per absent id.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterMusicInfo : AbstractMasterData
	{
		public const string TABLE_NAME = "music_info";
		
		public class MusicInfo
		{
			protected ObscuredInt _id;
			protected ObscuredString _discription;
			
			/// <summary>
			/// record[0] must parse as an integer id and record[1] is the description; any extra
			/// elements are ignored.
			/// </summary>
			public MusicInfo(string[] record)
			{
				_id = int.Parse(record[0]);
				_discription = record[1];
			}
			
			/// <summary>
			/// デフォルトコンストラクタ
			/// </summary>
			public MusicInfo(int id = 0, string discription = "")
			{
				_id = id;
				_discription = discription;
			}
			
			/// <summary>
			/// 楽曲ID
			/// </summary>
			public ObscuredInt id { get {return _id;} }
			
			/// <summary>
			/// 説明文
			/// </summary>
			public ObscuredString discription { get {return _discription;} }
		}
		
		
		private MasterLiveDatabase _db;
		private bool _loadFromMemory;
		private bool _preloaded;
		private HashSet<int> _notFounds;

		private Dictionary<int, MusicInfo> _lazyPrimaryKeyDictionary;

		public MasterMusicInfo(MasterLiveDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MusicInfo>();

			_db = db;
		}

		public MasterMusicInfo(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MusicInfo>(list.Count);

			for (int i = 0, count = list.Count; i < count; i++) 
			{
				MusicInfo raw = new MusicInfo(((ArrayList)list[i]).ToArray(typeof(string)) as string[]);
				int primaryKey = raw.id;
				_lazyPrimaryKeyDictionary.Add(primaryKey, raw);
			}

			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, MusicInfo> dictionary
		{
			get 
			{
				// Unload resets this flag for database-backed tables, so the next read reloads
				// every row.
				if (!_preloaded)
				{
					_ForcePreloadAllEntries();
				}

				return _lazyPrimaryKeyDictionary;
			}
		}

		/// <summary>
		/// to get master 'MUSIC_INFO'.
		/// </summary>
		public MusicInfo Get(int id)
		{
			int primaryKey = id;
			MusicInfo result;

			if (_lazyPrimaryKeyDictionary.TryGetValue(primaryKey, out result))
				return result;

			// With no database, a key missing from the list-loaded rows is simply absent.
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
	
	private MusicInfo _SelectOne(int id)
	{
		Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_MusicInfo();
		
		if (query == null)
			return null;
		
		if (!query.BindInt(1, id))
			return null;
		
		MusicInfo result = null;
		
		if (query.Step())
		{
			// Only the description is selected; the id bound as parameter 1 is reused for the new
			// row.
			string _discription = query.GetText(0);
			
			result = new MusicInfo(id, _discription);
		}
		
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
		using (Sqlite3Plugin.Query select = _db.GetSelectAllQuery_MusicInfo())
		{
			while (select.Step())
{
			int _id = select.GetInt(0);
		string _discription = select.GetText(1);

				int primaryKey = _id;
				MusicInfo raw = new MusicInfo(_id, _discription);

				// Skipping existing keys avoids an ArgumentException from Add and keeps the
				// instances already returned by Get.
				if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
					continue;

				_lazyPrimaryKeyDictionary.Add(primaryKey, raw);
			}
		}

		_preloaded = true;
	}
}
}
