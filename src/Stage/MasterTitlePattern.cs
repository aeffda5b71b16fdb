/*
 * Caches rows of the title_pattern table as TitlePattern objects keyed by id. The rows come either
 * from a list passed to the constructor or, lazily, from a database. In database mode, Get looks
 * in the cache, then in a set of ids already known to be missing, and only then runs a prepared
 * single-row query; it caches hits and records misses. The dictionary property instead loads every
 * row once through a select-all query, merging the rows with what Get has already cached. Unload
 * empties the cache in database mode only, so a later read queries again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using Sqlite3Plugin;

namespace Stage
{
    public class MasterTitlePattern : AbstractMasterData
    {
        public const string TABLE_NAME = "title_pattern";

        /// <summary>
        /// Null when built from a list; Get branches on it to pick the list-mode or database-mode
        /// path.
        /// </summary>
        private MasterTitleDatabase _db;
        /// <summary>
        /// True only for the list constructor. It makes Get return null on a cache miss, and it
        /// makes Unload keep the cache, since there is no database to refill it from.
        /// </summary>
        private bool _loadFromMemory;
		/// <summary>
		/// Set once every row is in the cache, either by the list constructor or by
		/// _ForcePreloadAllEntries. Unload clears it so the dictionary property reads all rows
		/// again.
		/// </summary>
		private bool _preloaded;
		/// <summary>
		/// Ids whose single-row query found nothing, created on the first miss. Get checks it
		/// before querying, so a missing id costs one query. Unload does not clear it.
		/// </summary>
		private HashSet<int> _notFounds;
        
        /// <summary>
        /// Cache keyed by id. Get fills it one row at a time, the preload fills it all at once, and
        /// the list constructor fills it completely.
        /// </summary>
        private Dictionary<int, TitlePattern> _lazyPrimaryKeyDictionary;


        /// <summary>
        ///  MasterTitlePatternのコンストラクタ
        /// </summary>
        /// <param name="db">データベース</param>
        public MasterTitlePattern(MasterTitleDatabase db)
            : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, TitlePattern>();
            _db = db;
		}

        /// <summary>
        ///  MasterTitlePatternのコンストラクタ
        /// </summary>
        /// <param name="list">指定したデータベースから取得したMasterTitlePattern一覧</param>
        public MasterTitlePattern(ArrayList list)
            : base(list)
		{
			// Sized to the list so adding every row needs no regrowth.
			_lazyPrimaryKeyDictionary = new Dictionary<int, TitlePattern>(list.Count);

            for (int i = 0, n = list.Count; i < n; ++i)
            {
                // Each list item is itself an ArrayList of strings, copied to a string array in
                // the column order the record constructor expects. Add throws on a repeated id.
                TitlePattern item = new TitlePattern((string[])((ArrayList)list[i]).ToArray(typeof(string)));
                int key = item.id;
                _lazyPrimaryKeyDictionary.Add(key, item);
            }

            // The list holds every row, so the cache counts as fully preloaded and no lookup needs
            // the database.
            _loadFromMemory = true;
			_preloaded = true;
		}
        
        /// <summary>
		///  すべてのMasterTitlePatternがの主キーDictionaryを取得する
		/// </summary>
		public Dictionary<int, TitlePattern> dictionary
        {
            get
            {
                // In database mode the first access reads all rows. Later accesses return the same
                // dictionary until Unload resets the flag.
                if (!_preloaded)
                {
                    _ForcePreloadAllEntries();
                }
				// The live cache is returned, so entries a caller adds or removes change what Get
				// sees.
				return _lazyPrimaryKeyDictionary;
            }
        }

        /// <summary>
        ///  指定した主キーに該当する、MasterTitlePatternを取得する
        /// </summary>
        /// <param name="id">マスターID</param>
        public TitlePattern Get(int id)
		{
			int key = id;
            TitlePattern obj;
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out obj))
			{
				// With no database nothing can be loaded, so a miss gives null; TryGetValue
				// already left obj null.
				if (_db == null)
				{
					obj = null;
					if (_loadFromMemory) {
						return null;
					}
				}
				else
				{
					// Skipping known misses avoids rerunning the query for an id asked for
					// repeatedly. For example, a lookup of id 99 that found no row queries once;
					// every later call returns null from this set.
					if (_notFounds != null && _notFounds.Contains(key))
					{
						return null;
					}
                    
					// _SelectOne also yields null when the query cannot be prepared or bound, so
					// such failures are recorded as misses too.
					obj = _SelectOne(id);
					if (obj == null)
					{
						if (_notFounds == null) {
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add(key);
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add(key, obj);
					}
				}
			}
			return obj;
		}

        /// <summary>
        ///  指定した主キーに該当する、MasterTitlePatternをDBから取得する
        /// </summary>
        /// <param name="id">マスターID</param>
        private TitlePattern _SelectOne(int id)
        {
            // The prepared query is reused across calls, which is why it is reset before returning
            // below.
            PreparedQuery query = _db.GetSelectQuery_TitlePattern();
            if (query == null)
            {
                return null;
            }
        
            // The id is bound to the first placeholder and not read back, which is why the columns
            // read below start at group_id in position 0.
            if (!query.BindInt(1, id)) {
                return null;
            }

            TitlePattern obj = null;
            // Only the first result row is used; no row leaves obj null.
            if (query.Step())
            {
                int groupId = query.GetInt(0);
                int rate = query.GetInt(1);
                int bg = query.GetInt(2);
                string bgm = query.GetText(3);
                string voiceFile = query.GetText(4);
                int voiceKey = query.GetInt(5);
                string startDate = query.GetText(6);
                string endDate = query.GetText(7);

                obj = new TitlePattern(
                    id,
                    groupId,
                    rate,
                    bg,
                    bgm,
                    voiceFile,
                    voiceKey,
                    startDate,
                    endDate
                        );
            }
            
            // Resetting lets the same prepared statement be bound and stepped again on the next
            // lookup.
            query.Reset();
            
            return obj;
        }
        
		/// <summary>
		///  キャッシュを破棄する
		/// </summary>
		public override void Unload()
		{
			// In list mode the cache is the only copy of the data, so it is kept.
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}

        private void _ForcePreloadAllEntries()
		{
            // Unlike _SelectOne, this query returns id as column 0, shifting every other column
            // one place to the right. The using block disposes the query after the loop.
            using (Query query = _db.GetSelectAllQuery_TitlePattern())
            {
                while (query.Step())
                {
                    int id = query.GetInt(0);
                    int groupId = query.GetInt(1);
                    int rate = query.GetInt(2);
                    int bg = query.GetInt(3);
                    string bgm = query.GetText(4);
                    string voiceFile = query.GetText(5);
                    int voiceKey = query.GetInt(6);
                    string startDate = query.GetText(7);
                    string endDate = query.GetText(8);

                    int key = id;
                    TitlePattern obj = new TitlePattern(
                         id,
                         groupId,
                         rate,
                         bg,
                         bgm,
                         voiceFile,
                         voiceKey,
                         startDate,
                         endDate
                            );

                    // Rows that Get already cached keep their existing instance, so objects
                    // callers already hold stay the ones in the dictionary.
                    if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
                    {
                        _lazyPrimaryKeyDictionary.Add(key, obj);
                    }
                }
            }
            
			// Set after the loop, so the flag is raised even when the table had no rows, and later
			// dictionary reads do not query again.
			_preloaded = true;
        }
     

		/// <summary>
		/// One title_pattern row. Each column is held in an Obscured wrapper and exposed through a
		/// read-only property.
		/// </summary>
		public class TitlePattern {
            /// <summary>
            ///  mst:title_pattern id
            /// </summary>
            protected ObscuredInt _id;

            /// <summary>
            ///  mst:title_pattern.group_id
            /// </summary>
            protected ObscuredInt _groupId;

            /// <summary>
            ///  mst:title_pattern.rate
            /// </summary>
            protected ObscuredInt _rate;

            /// <summary>
            ///  mst:title_pattern.bg
            /// </summary>
            protected ObscuredInt _bg;

            /// <summary>
            ///  mst:title_pattern.bgm
            /// </summary>
            protected ObscuredString _bgm;

            /// <summary>
            ///  mst:title_pattern.voice_file
            /// </summary>
            protected ObscuredString _voiceFile;

            /// <summary>
            ///  mst:title_pattern.voice_key
            /// </summary>
            protected ObscuredInt _voiceKey;

            /// <summary>
            ///  mst:title_pattern.start_date
            /// </summary>
            protected ObscuredString _startDate;

            /// <summary>
            ///  mst:title_pattern.end_date
            /// </summary>
            protected ObscuredString _endDate;
            
			/// <summary>
			/// Expects at least nine strings in the order id, group_id, rate, bg, bgm, voice_file,
			/// voice_key, start_date, end_date. int.Parse throws on non-numeric text in the five
			/// integer columns, and a shorter array throws when indexed.
			/// </summary>
			public TitlePattern(string[] record)
			{
                _id = int.Parse(record[0]);
                _groupId = int.Parse(record[1]);
                _rate = int.Parse(record[2]);
                _bg = int.Parse(record[3]);
                _bgm = record[4];
                _voiceFile = record[5];
                _voiceKey = int.Parse(record[6]);
                _startDate = record[7];
                _endDate = record[8];
			}
            
			/// <summary>
			/// Every parameter has a default, so a call with no arguments gives zeros and empty
			/// strings.
			/// </summary>
			public TitlePattern(
                int id = 0,
                int groupId = 0,
                int rate = 0,
                int bg = 0,
                string bgm = "",
                string voiceFile = "",
                int voiceKey = 0,
                string startDate = "",
                string endDate = ""
                )
			{
                _id = id;
                _groupId = groupId;
                _rate = rate;
                _bg = bg;
                _bgm = bgm;
                _voiceFile = voiceFile;
                _voiceKey = voiceKey;
                _startDate = startDate;
                _endDate = endDate;
			}
			
            /// <summary>
            ///  mst:title_pattern id
            /// </summary>
            public ObscuredInt id
            {
                get { return _id; }
            }

            /// <summary>
            ///  mst:title_pattern.group_id
            /// </summary>
            public ObscuredInt groupId
            {
                get { return _groupId; }
            }

            /// <summary>
            ///  mst:title_pattern.rate
            /// </summary>
            public ObscuredInt rate
            {
                get { return _rate; }
            }

            /// <summary>
            ///  mst:title_pattern.bg
            /// </summary>
            public ObscuredInt bg
            {
                get { return _bg; }
            }

            /// <summary>
            ///  mst:title_pattern.bgm
            /// </summary>
            public ObscuredString bgm
            {
                get { return _bgm; }
            }

            /// <summary>
            ///  mst:title_pattern.voice_file
            /// </summary>
            public ObscuredString voiceFile
            {
                get { return _voiceFile; }
            }

            /// <summary>
            ///  mst:title_pattern.voice_key
            /// </summary>
            public ObscuredInt voiceKey
            {
                get { return _voiceKey; }
            }

            /// <summary>
            ///  mst:title_pattern.start_date
            /// </summary>
            public ObscuredString startDate
            {
                get { return _startDate; }
            }

            /// <summary>
            ///  mst:title_pattern.end_date
            /// </summary>
            public ObscuredString endDate
            {
                get { return _endDate; }
            }
        }
    }
}
