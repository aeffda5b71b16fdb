/*
 * Holds the music_data table, which stores per song a name, BPM, composer, lyricist, intro offset
 * and length, and a name sort key, all in obscured fields. Rows arrive either as a whole from an
 * in-memory ArrayList or lazily from a MasterLiveDatabase, one by one through Get or all at once
 * when the dictionary property is first read. Both paths share one id-keyed dictionary, and ids
 * that a database lookup missed are kept in a set so later calls return null without a query.
 * Unload drops database-loaded rows so the next access reloads them, but keeps rows that came from
 * a list.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterMusicData : AbstractMasterData
	{
		public const string TABLE_NAME = "music_data";
		
		public class MusicData
		{
			protected ObscuredInt _id;
			protected ObscuredString _name;
			protected ObscuredInt _bpm;
			protected ObscuredString _composer;
			protected ObscuredString _lyricist;
			protected ObscuredInt _soundOffset;
			protected ObscuredInt _soundLength;
			protected ObscuredInt _nameSort;
			
			/// <summary>
			/// Record order is id, name, bpm, composer, lyricist, offset, length, sort key; the
			/// five numeric fields go through int.Parse, which throws on text that is not an
			/// integer.
			/// </summary>
			public MusicData(string[] record)
			{
				_id = int.Parse(record[0]);
				_name = record[1];
				_bpm = int.Parse(record[2]);
				_composer = record[3];
				_lyricist = record[4];
				_soundOffset = int.Parse(record[5]);
				_soundLength = int.Parse(record[6]);
				_nameSort = int.Parse(record[7]);
			}
			
			/// <summary>
			/// デフォルトコンストラクタ
			/// </summary>
			public MusicData(int id = 0, string name = "", int bpm = 0, string composer = "", string lyricist = "", int soundOffset = 0, int soundLength = 0, int nameSort = 0)
			{
				_id = id;
				_name = name;
				_bpm = bpm;
				_composer = composer;
				_lyricist = lyricist;
				_soundOffset = soundOffset;
				_soundLength = soundLength;
				_nameSort = nameSort;
			}
			
			/// <summary>
			/// 楽曲ID
			/// </summary>
			public ObscuredInt id { get {return _id;} }
			
			/// <summary>
			/// 楽曲名
			/// </summary>
			public ObscuredString name { get {return _name;} }
			
			/// <summary>
			/// BPM
			/// </summary>
			public ObscuredInt bpm { get {return _bpm;} }
			
			/// <summary>
			/// 作曲者
			/// </summary>
			public ObscuredString composer { get {return _composer;} }
			
			/// <summary>
			/// 作詞者
			/// </summary>
			public ObscuredString lyricist { get {return _lyricist;} }
			
			/// <summary>
			/// 楽曲のイントロ開始位置
			/// </summary>
			public ObscuredInt soundOffset { get {return _soundOffset;} }
			
			/// <summary>
			/// 楽曲のイントロ長さ
			/// </summary>
			public ObscuredInt soundLength { get {return _soundLength;} }
			
			
			/// <summary>
			/// 名前ソートキー
			/// </summary>
			public ObscuredInt nameSort { get {return _nameSort;} }

public ObscuredString GetMusicName()
        {
            // Passes the stored name through StageUtil.ReplaceDeleteNewLine, while
            // GetMusicNameAdaptLineFeed below sends the same name through StageUtil.ReplaceNewLine
            // instead.
            return StageUtil.ReplaceDeleteNewLine(_name);
        }

        public ObscuredString GetMusicNameAdaptLineFeed()
        {
            return StageUtil.ReplaceNewLine(_name);
        }

        public ObscuredBool IsExistLineFeed()
        {
            // The search text is the two characters backslash and n, not a newline character, so a
            // name holding that literal pair matches while one with a real line break does not.
            if(((string)_name).IndexOf("\\n") >= 0)
                return true;
            return false;
        }

        
}
		
		
		private MasterLiveDatabase _db;
		private bool _loadFromMemory;
		private bool _preloaded;
		private HashSet<int> _notFounds;

		private Dictionary<int, MusicData> _lazyPrimaryKeyDictionary;

		public MasterMusicData(MasterLiveDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MusicData>();

			_db = db;
		}

		/// <summary>
		/// Each list element must itself be an ArrayList of strings; a duplicate id makes
		/// Dictionary.Add throw.
		/// </summary>
		public MasterMusicData(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, MusicData>(list.Count);

			for (int i = 0, count = list.Count; i < count; i++) 
			{
				MusicData raw = new MusicData(((ArrayList)list[i]).ToArray(typeof(string)) as string[]);
				int primaryKey = raw.id;
				_lazyPrimaryKeyDictionary.Add(primaryKey, raw);
			}

			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, MusicData> dictionary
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
		/// to get master 'MUSIC_DATA'.
		/// </summary>
		public MusicData Get(int id)
		{
			int primaryKey = id;
			MusicData result;

			if (_lazyPrimaryKeyDictionary.TryGetValue(primaryKey, out result))
				return result;

			if (_db == null)
			{
				return null;
			}

			// A negative hit avoids a repeat query for an id already known to be absent.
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
	
	private MusicData _SelectOne(int id)
	{
		Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_MusicData();
		
		if (query == null)
			return null;
		
		if (!query.BindInt(1, id))
			return null;
		
		MusicData result = null;
		
		// Column 0 here is the name because the query is keyed by the bound id; the select-all
		// query below returns the id first, shifting every index by one.
		if (query.Step())
		{
			string _name = query.GetText(0);
			int _bpm = query.GetInt(1);
			string _composer = query.GetText(2);
			string _lyricist = query.GetText(3);
			int _soundOffset = query.GetInt(4);
			int _soundLength = query.GetInt(5);
			int _nameSort = query.GetInt(6);
			
			result = new MusicData(id, _name, _bpm, _composer, _lyricist, _soundOffset, _soundLength, _nameSort);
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
		// The select-all query is disposed by the using block, unlike the prepared single-row
		// query, which is only reset.
		using (Sqlite3Plugin.Query select = _db.GetSelectAllQuery_MusicData())
		{
			while (select.Step())
{
			int _id = select.GetInt(0);
		string _name = select.GetText(1);
			int _bpm = select.GetInt(2);
		string _composer = select.GetText(3);
		string _lyricist = select.GetText(4);
			int _soundOffset = select.GetInt(5);
			int _soundLength = select.GetInt(6);
			int _nameSort = select.GetInt(7);

				int primaryKey = _id;
				MusicData raw = new MusicData(_id, _name, _bpm, _composer, _lyricist, _soundOffset, _soundLength, _nameSort);

				// The row object is built before this check, so a skipped duplicate is just
				// discarded and the entry cached earlier by Get wins.
				if (_lazyPrimaryKeyDictionary.ContainsKey(primaryKey))
					continue;

				_lazyPrimaryKeyDictionary.Add(primaryKey, raw);
			}
		}

		_preloaded = true;
	}
}
}
