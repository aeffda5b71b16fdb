/*
 * Gives access to tour base data, one record per event id, either from rows passed in at
 * construction or from single-row database queries run on demand. Get checks the per-event cache
 * first, then queries and caches a hit. It also remembers misses, so a missing event is queried
 * only once. Unload clears the cache in database mode only. Each record also carries a stamina
 * table by difficulty that is filled through a separate hook rather than by the constructors.
 */
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
    /// <summary>
    /// ツアー基盤
    /// </summary>
    public class MasterTourData : AbstractMasterData
    {
        public const string TABLE_NAME = "tour_data";

        /// <summary>
        /// Null when built from a list, which turns Get into a pure cache lookup.
        /// </summary>
        private MasterTourDatabase _db;
        private bool _loadFromMemory;
        /// <summary>
        /// Event ids the query found missing; created on the first miss and left untouched by
        /// Unload.
        /// </summary>
        private HashSet<int> _notFounds;
        /// <summary>
        /// Keyed by eventId; the table has no separate id column.
        /// </summary>
        private Dictionary<int, TourData> _lazyPrimaryKeyDictionary;
        
        public MasterTourData(MasterTourDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, TourData>();
            _db = db;
        }
        /// <summary>
        /// Each element is an ArrayList of column strings starting with eventId. A repeated event
        /// id makes Add throw.
        /// </summary>
        public MasterTourData(ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new Dictionary<int, TourData>(list.Count);
            for (int i = 0, imax = list.Count; i < imax; i++)
            {
                var record = (string[])((ArrayList)list[i]).ToArray(typeof(string));
                var orm = new TourData(record);
                var primaryKey = (int)orm.eventId;
                _lazyPrimaryKeyDictionary.Add(primaryKey, orm);
            }
            // Marks memory mode so that Unload keeps these records.
            _loadFromMemory = true;
        }

        /// <summary>
        /// Returns the cached record, or else queries once and caches a hit. It returns null when
        /// the event is absent or when there is no database. A query that cannot be prepared or
        /// bound also counts as a miss and is not retried.
        /// </summary>
        public TourData Get(int eventId)
        {
            var primaryKey = (int)eventId;
            TourData orm;
            if (!_lazyPrimaryKeyDictionary.TryGetValue(primaryKey, out orm))
            {
                if (_db == null) {
                    orm = null;
                } else if (_notFounds == null || !_notFounds.Contains(primaryKey)) {
                    orm = _SelectOne(eventId);
                    if (orm == null) {
                        if (_notFounds == null)
                            _notFounds = new HashSet<int>();
                        _notFounds.Add(primaryKey);
                    } else {
                        _lazyPrimaryKeyDictionary.Add(primaryKey, orm);
                    }
                }
            }
            return orm;
        }
        private TourData _SelectOne(int eventId)
        {

            // eventId is the bound parameter, so column 0 of the result is eventLiveId and every
            // index below is one lower than in the string-row constructor.
            var query = _db.GetSelectQuery_TourData();
            if (query == null) return null;

            // bind parameters
            if (!query.BindInt(1, eventId)) return null;

            // execute
            TourData orm = null;
            if (query.Step())
            {
                // columns
                int eventLiveId = query.GetInt(0);
                int releaseAreaIdMasterPlus = query.GetInt(1);
                // Only the value 1 reads as true; 0, 2 or any other value gives false.
                bool storyFlag = query.GetInt(2) == 1;
                int trendLiveGetAudience = query.GetInt(3);
                int getPointSuccess = query.GetInt(4);
                int getPointFailure = query.GetInt(5);
                int getAudienceSuccess = query.GetInt(6);
                int getAudienceFailure = query.GetInt(7);
                // Text columns are stored as returned; the dates stay strings and are not parsed
                // here.
                string tourTitle = query.GetText(8);
                string startDate = query.GetText(9);
                string endDate = query.GetText(10);

                orm = new TourData(
                          eventId,
                          eventLiveId,
                          releaseAreaIdMasterPlus,
                          storyFlag,
                          trendLiveGetAudience,
                          getPointSuccess,
                          getPointFailure,
                          getAudienceSuccess,
                          getAudienceFailure,
                          tourTitle,
                          startDate,
                          endDate);
            }
            else
            {
                // not found
            }

            // reset
            query.Reset();

            // The query was reset above on both the found and not-found paths, so it can be
            // rebound on the next call.
            return orm;
        }

        /// <summary>
        /// Database mode only. Clearing lets later Get calls query again, though event ids already
        /// in _notFounds still return null.
        /// </summary>
        public override void Unload()
        {
            if (!_loadFromMemory) {
                _lazyPrimaryKeyDictionary.Clear();
            }
        }

        /// <summary>
        /// One tour row; values sit in obscured fields converted implicitly from ints, bools and
        /// strings.
        /// </summary>
        public class TourData
        {
            /// <summary>
            /// Expects at least twelve columns in table order. Numeric columns go through
            /// int.Parse, which throws on bad text, and column 3 gives true only when it parses to
            /// 1.
            /// </summary>
            public TourData(string[] record)
            {
                _eventId = int.Parse(record[0]);
                _eventLiveId = int.Parse(record[1]);
                _releaseAreaIdMasterPlus = int.Parse(record[2]);
                _storyFlag = int.Parse(record[3]) == 1;
                _trendLiveGetAudience = int.Parse(record[4]);
                _getPointSuccess = int.Parse(record[5]);
                _getPointFailure = int.Parse(record[6]);
                _getAudienceSuccess = int.Parse(record[7]);
                _getAudienceFailure = int.Parse(record[8]);
                _tourTitle = record[9];
                _startDate = record[10];
                _endDate = record[11];
            }
            /// <summary>
            /// The defaults give a record with zero numbers, a false flag and empty strings.
            /// </summary>
            public TourData(
                int eventId = 0,
                int eventLiveId = 0,
                int releaseAreaIdMasterPlus = 0,
                bool storyFlag = false,
                int trendLiveGetAudience = 0,
                int getPointSuccess = 0,
                int getPointFailure = 0,
                int getAudienceSuccess = 0,
                int getAudienceFailure = 0,
                string tourTitle = "",
                string startDate = "",
                string endDate = "")
            {
                _eventId = eventId;
                _eventLiveId = eventLiveId;
                _releaseAreaIdMasterPlus = releaseAreaIdMasterPlus;
                _storyFlag = storyFlag;
                _trendLiveGetAudience = trendLiveGetAudience;
                _getPointSuccess = getPointSuccess;
                _getPointFailure = getPointFailure;
                _getAudienceSuccess = getAudienceSuccess;
                _getAudienceFailure = getAudienceFailure;
                _tourTitle = tourTitle;
                _startDate = startDate;
                _endDate = endDate;
            }

            /// <summary>
            /// イベントID
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId
            {
                get { return _eventId; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;

            /// <summary>
            /// イベントライブID
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventLiveId
            {
                get { return _eventLiveId; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventLiveId;

            /// <summary>
            /// MASTER+解放エリアID
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt releaseAreaIdMasterPlus
            {
                get { return _releaseAreaIdMasterPlus; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _releaseAreaIdMasterPlus;

            /// <summary>
            /// ストーリーフラグ
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool storyFlag
            {
                get { return _storyFlag; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _storyFlag;

            /// <summary>
            /// トレンドライブ獲得ファン数
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt trendLiveGetAudience
            {
                get { return _trendLiveGetAudience; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _trendLiveGetAudience;

            /// <summary>
            /// 獲得ポイント（成功）
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt getPointSuccess
            {
                get { return _getPointSuccess; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _getPointSuccess;

            /// <summary>
            /// 獲得ポイント（失敗）
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt getPointFailure
            {
                get { return _getPointFailure; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _getPointFailure;

            /// <summary>
            /// 獲得ファン数（成功）
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt getAudienceSuccess
            {
                get { return _getAudienceSuccess; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _getAudienceSuccess;

            /// <summary>
            /// 獲得ファン数（失敗）
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt getAudienceFailure
            {
                get { return _getAudienceFailure; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _getAudienceFailure;

            /// <summary>
            /// ツアータイトル
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString tourTitle
            {
                get { return _tourTitle; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _tourTitle;

            /// <summary>
            /// 開始日
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString startDate
            {
                get { return _startDate; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _startDate;

            /// <summary>
            /// 終了日
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString endDate
            {
                get { return _endDate; }
            }
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _endDate;

            #region Calculate stamina from other column/s (read-only without column. use for special select only.)
            /// <summary>
            /// Five slots indexed by difficulty value minus one. The hook below writes only the
            /// first four, and no constructor column fills them.
            /// </summary>
            CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[] _stamina = new CodeStage.AntiCheat.ObscuredTypes.ObscuredInt[5];

            /// <summary>
            /// Maps a difficulty to its slot by subtracting one, so the value 1 reads slot 0. A
            /// value below 1 or above 5 throws IndexOutOfRangeException.
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetStamina(LiveDefine.eLiveDifficulty difficulty)
            {
                return _stamina[(int)difficulty - 1];
            }

            /// <summary>
            /// Stores stamina in slot order debut, regular, pro, master, which differs from the
            /// parameter order. For example, slot 1 receives staminaRegular, the fourth argument.
            /// </summary>
            protected void ParserHook_staminaDebut_staminaMaster_staminaPro_staminaRegular(int staminaDebut, int staminaMaster, int staminaPro, int staminaRegular)
            {
                _stamina[0] = staminaDebut;
                _stamina[1] = staminaRegular;
                _stamina[2] = staminaPro;
                _stamina[3] = staminaMaster;
            }
            #endregion Calculate fields.
        }

    }
}
