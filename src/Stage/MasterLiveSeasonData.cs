/*
 * Keeps live season master rows keyed by id, filled either all at once from a list of string rows
 * or on demand from the live database, and tracks one season chosen as the current one. Get checks
 * the dictionary, then a set of ids already known to be missing, and only then runs a single-row
 * query, caching either the row or the miss. The dictionary property loads every row on its first
 * read, and Unload empties that cache again for database-backed instances. Parse builds a separate
 * _infos array from CSV text that Get and dictionary do not read.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Stage
{

	public class MasterLiveSeasonData : AbstractMasterData
	{
		public const string TABLE_NAME = "live_season_data";
		private MasterLiveDatabase _db;
		/// <summary>
		/// True only after the list constructor; then _db stays null, Unload keeps the rows, and
		/// Get cannot look up ids outside the list.
		/// </summary>
		private bool _loadFromMemory;
		private bool _preloaded;
		/// <summary>
		/// Ids whose single-row query returned nothing; created on the first miss and not cleared
		/// by Unload, so such ids keep returning null.
		/// </summary>
		private HashSet<int> _notFounds;
		private Dictionary<int, LiveSeasonData> _lazyPrimaryKeyDictionary;
		private LiveSeasonData _selectLiveSeasonData; 

		public MasterLiveSeasonData(MasterLiveDatabase db)
			: base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, LiveSeasonData>();
			this._db = db;
		}

		public MasterLiveSeasonData(System.Collections.ArrayList list)
			: base(list)
		{
			// Dictionary.Add throws on a repeated id in the list, and the row constructor throws
			// if the first column is not an integer.
			_lazyPrimaryKeyDictionary = new Dictionary<int, LiveSeasonData>(list.Count);
			for (int i = 0, count = list.Count; i < count; i++)
			{
				LiveSeasonData item = new LiveSeasonData((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
				int primary = (int)item.id;
				_lazyPrimaryKeyDictionary.Add(primary, item);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

        public Dictionary<int, LiveSeasonData> dictionary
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
		/// Misses reach the database at most once per id: a found row joins the dictionary, a
		/// missing one joins _notFounds, and with no database the result is null.
		/// </summary>
		public LiveSeasonData Get(int id)
		{
            int key = id;
            LiveSeasonData result;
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

		private LiveSeasonData _SelectOne(int id)
		{
			var query = _db.GetSelectQuery_LiveSeasonData();
			if (query == null)
			{
				return null;
			}
			if (!query.BindInt(1, id))
			{
				return null;
			}
			LiveSeasonData result = null;
			// The select-one query binds the id as parameter 1, so column 0 is the season name and
			// column 1 the end date, unlike the select-all query where column 0 is the id.
			if (query.Step())
			{
                string seasonName = query.GetText(0);
                string endDate = query.GetText(1);
                result = new LiveSeasonData(id, seasonName, endDate);
			}
			// Reset lets the same statement be bound again by the next call.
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
			using (var query = _db.GetSelectAllQuery_LiveSeasonData())
			{
				while (query.Step())
				{
					var id = query.GetInt(0);
                    var seasonName = query.GetText(1);
                    var endDate = query.GetText(2);
					
					int primary = id;
					LiveSeasonData item = new LiveSeasonData(id, seasonName, endDate);
					// Rows already cached by Get keep their existing object, so references handed
					// out earlier stay the ones in the dictionary.
					if (!_lazyPrimaryKeyDictionary.ContainsKey(primary))
					{
						_lazyPrimaryKeyDictionary.Add(primary, item);
					}
				}
			}
			_preloaded = true;
		}
        
        public void CheckCloseLiveSeasonData()
        {
            // An empty end date keeps the selection without any time check.
            if (_selectLiveSeasonData == null || _selectLiveSeasonData.endDate == string.Empty)
            {
                return;
            }

            // When the term check against the server timestamp returns false the selection is
            // dropped, so GetNowLiveSeasonData then gives null.
            if (!TimeUtil.IsTermTime(null, _selectLiveSeasonData.endDate, TimeUtil.GetServerTimeStamp()))
            {
                _selectLiveSeasonData = null;
            }
        }

        public void SetNowLiveSeasonData(int seasonId)
        {
            // Id 0 or an id Get cannot find clears the selection; the second Get call is answered
            // from the dictionary filled by the first.
            if (seasonId == 0 || Get(seasonId) == null)
            {
                _selectLiveSeasonData = null;
                return;
            }
            _selectLiveSeasonData = Get(seasonId);
        }
        
        public LiveSeasonData GetNowLiveSeasonData()
        {
            return _selectLiveSeasonData != null ? _selectLiveSeasonData : null;
        }
        
        public void Load(string csvPath, bool isServer = false)
		{
			var textAsset = ResourcesManager.instance.LoadObject(csvPath, isServer) as TextAsset;
			Parse(textAsset.ToString());
		}

        /// <summary>
        /// CSVテキストをパースして情報配列を取得する.
        /// </summary>
        /// <param name="text">CSV文字列.</param>
        public void Parse(string text)
        {
            var rows = Cute.Utility.ConvertCSV(text, true);
            var itemContainer = new List<LiveSeasonData>();
            
            for (int j = 0; j < rows.Count; ++j)
            {
                var info = (System.Collections.ArrayList)rows[j];
                var infoArray = info.ToArray(typeof (string)) as string[];
                
                var item = new LiveSeasonData(infoArray);
                itemContainer.Add(item);
            }
            
            _infos = itemContainer.ToArray();
        }
        
        public LiveSeasonData[] _infos;
        
        public class LiveSeasonData
		{
			protected ObscuredInt _id;
            protected ObscuredString _seasonName;
            protected ObscuredString _endDate;

            public LiveSeasonData(string[] record)
            {
                _id = int.Parse(record[0]);
                _seasonName = record[1];
                // Reads the end date from index 3 and never reads index 2, so every record needs
                // at least four columns.
                _endDate = record[3];
            }

            public LiveSeasonData(int id = 0, string seasonName = "", string endDate = "")
            {
                _id = id;
                _seasonName = seasonName;
                _endDate = endDate;
            }
			
			public ObscuredInt id
			{
				get
				{
					return _id;
				}
			}
            
            public ObscuredString seasonName
            {
                get
                {
                    return _seasonName;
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
