using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
    /// <summary>
    /// Live master (live_data), keyed by live id. Built on the live database it reads rows on request;
    /// built from preloaded rows it holds the whole table.
    /// </summary>
    public class MasterLiveData : AbstractMasterData
    {
        public const string TABLE_NAME = "live_data";

        /// <summary>
        /// Live types (the type column): NORMAL, then the three idol types, then ALL.
        /// </summary>
        public enum Type
        {
            NORMAL,
            CUTE,
            COOL,
            PASSION,
            ALL,
        }

        /// <summary>
        /// prp_flag values. Flag columns hold 1 when set.
        /// </summary>
        public static class LivePrpFlag
        {
            public const int On = 1;
        }

        public enum PrpFlag
        {
            USABLE = LivePrpFlag.On,
        }

        /// <summary>
        /// event_type of a live: the type of the event it belongs to, none for a normal live.
        /// </summary>
        public enum EventType
        {
            NORMAL = (int)EventDefine.eEventType.None,
        }

        private MasterLiveDatabase _db;
        private bool _loadFromMemory;
        private bool _preloaded;
        private HashSet<int> _notFounds;
        private Dictionary<int, LiveData> _lazyPrimaryKeyDictionary;
        private List<LiveData> _dayUpdateList = new List<LiveData>();

        public MasterLiveData(MasterLiveDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, LiveData>();
            _db = db;
        }

        /// <summary>
        /// Preload: each element is an ArrayList of strings in the column order of the table
        /// (id first). A repeated id makes Dictionary.Add throw.
        /// </summary>
        public MasterLiveData(ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, LiveData>(list.Count);

            for (int i = 0, max = list.Count; i < max; ++i)
            {
                LiveData record = new LiveData((string[])((ArrayList)list[i]).ToArray(typeof(string)));
                _lazyPrimaryKeyDictionary.Add((int)record.id, record);
            }

            _loadFromMemory = true;
            _preloaded = true;
        }

        /// <summary>
        /// The whole table. From the database it is read once on first use; rows already handed out
        /// by Get keep their instance.
        /// </summary>
        public Dictionary<int, LiveData> dictionary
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
        /// Looks in memory first. Without a database a miss is null; with one, each id is queried
        /// once and a miss is remembered, so it is not queried again.
        /// </summary>
        public LiveData Get(int id)
        {
            LiveData record;
            if (!_lazyPrimaryKeyDictionary.TryGetValue(id, out record))
            {
                record = null;
                if (_db != null && (_notFounds == null || !_notFounds.Contains(id)))
                {
                    record = _SelectOne(id);
                    if (record == null)
                    {
                        if (_notFounds == null)
                        {
                            _notFounds = new HashSet<int>();
                        }
                        _notFounds.Add(id);
                    }
                    else
                    {
                        _lazyPrimaryKeyDictionary.Add(id, record);
                    }
                }
            }
            return record;
        }

        private LiveData _SelectOne(int id)
        {
            Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_LiveData();
            if (query == null)
            {
                return null;
            }
            if (!query.BindInt(1, id))
            {
                return null;
            }

            LiveData record = null;
            // The id is the bound parameter, so the columns start after it.
            if (query.Step())
            {
                int column_music_data_id = query.GetInt(0);
                int column_sort = query.GetInt(1);
                int column_difficulty_1 = query.GetInt(2);
                int column_difficulty_2 = query.GetInt(3);
                int column_difficulty_3 = query.GetInt(4);
                int column_difficulty_4 = query.GetInt(5);
                int column_circle_type = query.GetInt(6);
                int column_live_bg = query.GetInt(7);
                int column_cyalume = query.GetInt(8);
                string column_chara_id = query.GetText(10);
                int column_type = query.GetInt(11);
                int column_sp_type = query.GetInt(12);
                int column_jacket_id = query.GetInt(13);
                int column_prp_flag = query.GetInt(14);
                int column_release_type = query.GetInt(15);
                string column_start_date = query.GetText(16);
                string column_end_date = query.GetText(17);
                int column_event_type = query.GetInt(18);
                int column_difficulty_5 = query.GetInt(19);
                int column_member_number = query.GetInt(20);
                record = new LiveData(id, column_music_data_id, column_sort, column_difficulty_1, column_difficulty_2, column_difficulty_3, column_difficulty_4, column_circle_type, column_live_bg, column_cyalume, column_chara_id, column_type, column_sp_type, column_jacket_id, column_prp_flag, column_release_type, column_start_date, column_end_date, column_event_type, column_difficulty_5, column_member_number);
            }
            query.Reset();
            return record;
        }

        private void _ForcePreloadAllEntries()
        {
            using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_LiveData())
            {
                while (query.Step())
                {
                    int column_id = query.GetInt(0);
                    int column_music_data_id = query.GetInt(1);
                    int column_sort = query.GetInt(2);
                    int column_difficulty_1 = query.GetInt(3);
                    int column_difficulty_2 = query.GetInt(4);
                    int column_difficulty_3 = query.GetInt(5);
                    int column_difficulty_4 = query.GetInt(6);
                    int column_circle_type = query.GetInt(7);
                    int column_live_bg = query.GetInt(8);
                    int column_cyalume = query.GetInt(9);
                    string column_chara_id = query.GetText(11);
                    int column_type = query.GetInt(12);
                    int column_sp_type = query.GetInt(13);
                    int column_jacket_id = query.GetInt(14);
                    int column_prp_flag = query.GetInt(15);
                    int column_release_type = query.GetInt(16);
                    string column_start_date = query.GetText(17);
                    string column_end_date = query.GetText(18);
                    int column_event_type = query.GetInt(19);
                    int column_difficulty_5 = query.GetInt(20);
                    int column_member_number = query.GetInt(21);
                    if (!_lazyPrimaryKeyDictionary.ContainsKey(column_id))
                    {
                        _lazyPrimaryKeyDictionary.Add(column_id, new LiveData(column_id, column_music_data_id, column_sort, column_difficulty_1, column_difficulty_2, column_difficulty_3, column_difficulty_4, column_circle_type, column_live_bg, column_cyalume, column_chara_id, column_type, column_sp_type, column_jacket_id, column_prp_flag, column_release_type, column_start_date, column_end_date, column_event_type, column_difficulty_5, column_member_number));
                    }
                }
            }
            _preloaded = true;
        }

        /// <summary>
        /// Lives with a start or end date, as collected by the last UpdateListLiveDayTime.
        /// </summary>
        public List<LiveData> dayUpdateList
        {
            get { return _dayUpdateList; }
        }

        /// <summary>
        /// Collects the lives that open or close at a set time (a start or end date is given), so
        /// that they can be opened and closed by the clock.
        /// </summary>
        public void UpdateListLiveDayTime()
        {
            _dayUpdateList = new List<LiveData>();
            foreach (LiveData liveData in dictionary.Values)
            {
                if (!string.IsNullOrEmpty(liveData.startDate) || !string.IsNullOrEmpty(liveData.endDate))
                {
                    _dayUpdateList.Add(liveData);
                }
            }
        }


        /// <summary>
        /// Rows read from the database are dropped and read again on request; preloaded rows stay.
        /// </summary>
        public override void Unload()
        {
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
                _preloaded = false;
            }
        }

        public class LiveData
        {
            /// <summary>
            /// Reward type that names a live (GameDefine.eRewardType.LiveData).
            /// </summary>
            public enum Type
            {
                LIVE = (int)GameDefine.eRewardType.LiveData,
            }

            protected ObscuredInt _id;
            protected ObscuredInt _musicDataId;
            protected ObscuredInt _sort;
            protected ObscuredInt _difficulty1;
            protected ObscuredInt _difficulty2;
            protected ObscuredInt _difficulty3;
            protected ObscuredInt _difficulty4;
            protected ObscuredInt _circleType;
            protected ObscuredInt _liveBg;
            protected ObscuredInt _cyalume;
            protected ObscuredInt[] _charaId;
            protected ObscuredInt _type;
            protected ObscuredInt _spType;
            protected ObscuredInt _jacketId;
            protected ObscuredInt _prpFlag;
            protected ObscuredInt _releaseType;
            protected ObscuredString _startDate;
            protected ObscuredString _endDate;
            protected ObscuredInt _eventType;
            protected ObscuredInt _difficulty5;
            protected ObscuredInt _memberNumber;

            public LiveData(string[] record)
            {
                _id = int.Parse(record[0]);
                _musicDataId = int.Parse(record[1]);
                _sort = int.Parse(record[2]);
                _difficulty1 = int.Parse(record[3]);
                _difficulty2 = int.Parse(record[4]);
                _difficulty3 = int.Parse(record[5]);
                _difficulty4 = int.Parse(record[6]);
                _circleType = int.Parse(record[7]);
                _liveBg = int.Parse(record[8]);
                _cyalume = int.Parse(record[9]);
                _charaId = _ParseIds(record[11]);
                _type = int.Parse(record[12]);
                _spType = int.Parse(record[13]);
                _jacketId = int.Parse(record[14]);
                _prpFlag = int.Parse(record[15]);
                _releaseType = int.Parse(record[16]);
                _startDate = record[17];
                _endDate = record[18];
                _eventType = int.Parse(record[19]);
                _difficulty5 = int.Parse(record[20]);
                _memberNumber = int.Parse(record[21]);
            }

            public LiveData(int id = 0, int musicDataId = 0, int sort = 0, int difficulty1 = 0, int difficulty2 = 0, int difficulty3 = 0, int difficulty4 = 0, int circleType = 0, int liveBg = 0, int cyalume = 0, string charaId = "", int type = 0, int spType = 0, int jacketId = 0, int prpFlag = 0, int releaseType = 0, string startDate = "", string endDate = "", int eventType = 0, int difficulty5 = 0, int memberNumber = 0)
            {
                _id = id;
                _musicDataId = musicDataId;
                _sort = sort;
                _difficulty1 = difficulty1;
                _difficulty2 = difficulty2;
                _difficulty3 = difficulty3;
                _difficulty4 = difficulty4;
                _circleType = circleType;
                _liveBg = liveBg;
                _cyalume = cyalume;
                _charaId = _ParseIds(charaId);
                _type = type;
                _spType = spType;
                _jacketId = jacketId;
                _prpFlag = prpFlag;
                _releaseType = releaseType;
                _startDate = startDate;
                _endDate = endDate;
                _eventType = eventType;
                _difficulty5 = difficulty5;
                _memberNumber = memberNumber;
            }

            public ObscuredInt id { get { return _id; } }
            public ObscuredInt musicDataId { get { return _musicDataId; } }
            public ObscuredInt sort { get { return _sort; } }
            public ObscuredInt circleType { get { return _circleType; } }
            public ObscuredInt liveBg { get { return _liveBg; } }
            public ObscuredInt cyalume { get { return _cyalume; } }
            public ObscuredInt[] charaId { get { return _charaId; } }
            public ObscuredInt type { get { return _type; } }
            public ObscuredInt spType { get { return _spType; } }
            public ObscuredInt jacketId { get { return _jacketId; } }
            public ObscuredInt prpFlag { get { return _prpFlag; } }
            public ObscuredInt releaseType { get { return _releaseType; } }
            public ObscuredString startDate { get { return _startDate; } }
            public ObscuredString endDate { get { return _endDate; } }
            public ObscuredInt eventType { get { return _eventType; } }
            public ObscuredInt difficulty5 { get { return _difficulty5; } }
            public ObscuredInt memberNumber { get { return _memberNumber; } }

            /// <summary>
            /// Live detail ids by difficulty, Debut first (index = difficulty - 1). 0 means the
            /// live has no chart at that difficulty.
            /// </summary>
            public ObscuredInt[] GetDifficultyList()
            {
                return new ObscuredInt[] { _difficulty1, _difficulty2, _difficulty3, _difficulty4, _difficulty5 };
            }

            /// <summary>
            /// The live detail id of the given difficulty; 0 when the live has none.
            /// </summary>
            public ObscuredInt GetDifficulty(LiveDefine.eLiveDifficulty difficulty)
            {
                ObscuredInt[] list = GetDifficultyList();
                int index = (int)difficulty - 1;
                if (index < 0 || index >= list.Length)
                {
                    return 0;
                }
                return list[index];
            }

            /// <summary>
            /// The song variant (solo, another) of a special live, from sp_type.
            /// </summary>
            public LiveDefine.eSoundType soundType
            {
                get { return (LiveDefine.eSoundType)(int)_spType; }
            }

            // chara_id holds the idol ids of the live separated by commas.
            private static ObscuredInt[] _ParseIds(string text)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return new ObscuredInt[0];
                }
                string[] parts = text.Split(',');
                ObscuredInt[] ids = new ObscuredInt[parts.Length];
                for (int i = 0; i < parts.Length; ++i)
                {
                    ids[i] = int.Parse(parts[i].Trim());
                }
                return ids;
            }
        }
    }
}
