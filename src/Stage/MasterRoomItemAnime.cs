/*
 * Serves rows of the room_item_anime table as RoomItemAnime objects, keyed by an anime id and a
 * character AI type. An instance is built in one of two ways. From a database handle, Get queries
 * one row at a time through _SelectOne, caching hits in _lazyPrimaryKeyDictionary and misses in
 * _notFounds. From an in-memory list of string rows, the dictionary is filled up front and no
 * query is ever made. Each RoomItemAnime turns its raw columns into derived values in its
 * constructor through the ParserHook methods: enum casts, a list of usable positions, a three-slot
 * sound array with per-slot flags, and lists of non-empty animation names. GetDataFromAnimeId and
 * IsDataFromAnimeId treat the pair (0, 0) as a built-in default that needs no row.
 */
namespace Stage
{
    public class MasterRoomItemAnime : AbstractMasterData
    {
        public const string TABLE_NAME = "room_item_anime";

        /// <summary>
        /// Set only by the database constructor and null after the list constructor, which is what
        /// makes Get return null on a cache miss instead of querying.
        /// </summary>
        private MasterRoomDatabase _db;
        /// <summary>
        /// True only after the list constructor. Unload reads it to keep list-loaded rows, which
        /// have no other source to be fetched from again.
        /// </summary>
        private bool _loadFromMemory;

        /// <summary>
        /// Keys already looked up in the database and not found, so a repeated miss skips the
        /// query. Created on the first miss and null until then.
        /// </summary>
        private System.Collections.Generic.HashSet<ulong> _notFounds;
        /// <summary>
        /// Rows by packed key (see GetKey). Filled one row at a time by Get in database mode, or
        /// completely by the list constructor.
        /// </summary>
        private System.Collections.Generic.Dictionary<ulong, RoomItemAnime> _lazyPrimaryKeyDictionary;
        /// <summary>
        /// Built once by GetDefault and then shared by every caller that asks for the (0, 0) pair.
        /// </summary>
        private RoomItemAnime _defaultObj;

        /// <summary>
        /// Starts with an empty cache; rows arrive one at a time as Get finds them in the database.
        /// </summary>
        public MasterRoomItemAnime(MasterRoomDatabase db) : base(db)
        {
            _lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<ulong, RoomItemAnime>();
            _db = db;
        }

        /// <summary>
        /// Each element of list must itself be an ArrayList of strings holding one row, in the
        /// column order the RoomItemAnime string-array constructor reads. The dictionary is sized
        /// to the row count before filling.
        /// </summary>
        public MasterRoomItemAnime(System.Collections.ArrayList list) : base(list)
        {
            _lazyPrimaryKeyDictionary = new System.Collections.Generic.Dictionary<ulong, RoomItemAnime>(list.Count);
            for (int i = 0, imax = list.Count; i < imax; ++i)
            {
                // ToArray(typeof(string)) copies the row into a string[]; an element that is not a
                // string makes this throw an InvalidCastException.
                var obj = new RoomItemAnime((string[])((System.Collections.ArrayList)list[i]).ToArray(typeof(string)));
                // Same packing as GetKey, using the id values read back from the parsed object.
                // Dictionary.Add throws on a repeated (animeId, charaAiType) pair, so the list
                // must not contain the same key twice.
                ulong key = ((ulong)(int)obj.animeId | (ulong)(ushort)obj.charaAiType << 32);
                _lazyPrimaryKeyDictionary.Add(key, obj);
            }
            _loadFromMemory = true;
        }

        /// <summary>
        /// Packs the pair into one 64-bit key: animeId in the low 32 bits, charaAiType in bits 32
        /// to 47. For example, animeId 5 and charaAiType 2 give 5 | (2 &lt;&lt; 32) = 8589934597.
        /// </summary>
        public ulong GetKey(int animeId, ushort charaAiType)
        {
            return ((ulong)animeId | (ulong)charaAiType << 32);
        }

        /// <summary>
        /// Reverses GetKey by masking the low 32 bits back to animeId and shifting the next 16 bits
        /// down to charaAiType, then doing a normal lookup. With 8589934597 this yields animeId 5
        /// and charaAiType 2.
        /// </summary>
        public RoomItemAnime Get(ulong key)
        {
            int animeId = (int)(key & 0x00000000FFFFFFFF);
            ushort charaAiType = (ushort)((key >> 32) & 0x000000000000FFFF);
            return Get(animeId, charaAiType);
        }

        /// <summary>
        /// Looks in the cache first, then (database mode only) in the negative cache, then runs one
        /// query. Returns null when the row does not exist or, in list mode, whenever the key was
        /// not in the list.
        /// </summary>
        public RoomItemAnime Get(int animeId, ushort charaAiType)
        {
            var key = ((ulong)animeId | (ulong)charaAiType << 32);
            RoomItemAnime obj;
            if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out obj))
            {
                // List mode: the dictionary already holds every row, so a miss here is final.
                if (_db == null)
                {
                    return null;
                }
                // A key that failed before is not queried again.
                if (_notFounds != null && _notFounds.Contains(key))
                {
                    return null;
                }
                obj = _SelectOne(animeId, charaAiType);
                if (obj == null)
                {
                    // The set is created on first need, so lookups that always hit never allocate
                    // it.
                    if (_notFounds == null)
                    {
                        _notFounds = new System.Collections.Generic.HashSet<ulong>();
                    }
                    _notFounds.Add(key);
                }
                else
                {
                    // Hits are cached so later calls for the same pair skip the query.
                    _lazyPrimaryKeyDictionary.Add(key, obj);
                }
            }
            return obj;
        }

        /// <summary>
        /// Runs the select for one key and builds a RoomItemAnime from the returned row. It returns
        /// null when there is no query, a bind fails, or no row comes back. Column indexes 0 to 36
        /// must match the select's column order. The key columns are not read back; they come from
        /// the arguments.
        /// </summary>
        private RoomItemAnime _SelectOne(int animeId, ushort charaAiType)
        {
            var query = _db.GetSelectQuery_RoomItemAnime();
            if (query == null)
            {
                return null;
            }
            // Parameters are bound by 1-based position: animeId first, then charaAiType widened to
            // int.
            if (!query.BindInt(1, animeId)) { return null; }
            if (!query.BindInt(2, charaAiType)) { return null; }
            RoomItemAnime result = null;
            // Step is called once, so only the first returned row is read.
            if (query.Step())
            {
                // Optional columns are read twice. IsNull records whether the column is null, and
                // GetInt or GetText reads the value, so the record can tell a null column from a
                // stored zero or empty text.
                var drawParts = (byte)query.GetInt(0);
                // A flag column counts as true only when it holds exactly 1; 0, 2 or any other
                // value gives false.
                var isBase = query.GetInt(1) == 1;
                var isBaseSpine = query.GetInt(2) == 1;
                var isBaseReverse = query.GetInt(3) == 1;
                var isFront = query.GetInt(4) == 1;
                var isFrontSpineIsNull = query.IsNull(5);
                var isFrontSpine = query.GetInt(5) == 1;
                var isFrontReverseIsNull = query.IsNull(6);
                var isFrontReverse = query.GetInt(6) == 1;
                // Loop counts are narrowed to byte, so in the default unchecked context a stored
                // 256 keeps only its low 8 bits and becomes 0.
                var minLoopNum = (byte)query.GetInt(7);
                var maxLoopNum = (byte)query.GetInt(8);
                var isReservePos = query.GetInt(9);
                var posX1IsNull = query.IsNull(10);
                var posX1 = query.GetInt(10);
                var posY1IsNull = query.IsNull(11);
                var posY1 = query.GetInt(11);
                var posX2IsNull = query.IsNull(12);
                var posX2 = query.GetInt(12);
                var posY2IsNull = query.IsNull(13);
                var posY2 = query.GetInt(13);
                var posX3IsNull = query.IsNull(14);
                var posX3 = query.GetInt(14);
                var posY3IsNull = query.IsNull(15);
                var posY3 = query.GetInt(15);
                var posX4IsNull = query.IsNull(16);
                var posX4 = query.GetInt(16);
                var posY4IsNull = query.IsNull(17);
                var posY4 = query.GetInt(17);
                var posX5IsNull = query.IsNull(18);
                var posX5 = query.GetInt(18);
                var posY5IsNull = query.IsNull(19);
                var posY5 = query.GetInt(19);
                var animeSeInIsNull = query.IsNull(20);
                var animeSeIn = query.GetText(20);
                var animeSeMidIsNull = query.IsNull(21);
                var animeSeMid = query.GetText(21);
                var animeSeOutIsNull = query.IsNull(22);
                var animeSeOut = query.GetText(22);
                var tapAnime1IsNull = query.IsNull(23);
                var tapAnime1 = query.GetText(23);
                var tapAnime2IsNull = query.IsNull(24);
                var tapAnime2 = query.GetText(24);
                var tapAnime3IsNull = query.IsNull(25);
                var tapAnime3 = query.GetText(25);
                var tapAnime4IsNull = query.IsNull(26);
                var tapAnime4 = query.GetText(26);
                var tapAnime5IsNull = query.IsNull(27);
                var tapAnime5 = query.GetText(27);
                var randomAnime1IsNull = query.IsNull(28);
                var randomAnime1 = query.GetText(28);
                var randomAnime2IsNull = query.IsNull(29);
                var randomAnime2 = query.GetText(29);
                var randomAnime3IsNull = query.IsNull(30);
                var randomAnime3 = query.GetText(30);
                var randomAnime4IsNull = query.IsNull(31);
                var randomAnime4 = query.GetText(31);
                var randomAnime5IsNull = query.IsNull(32);
                var randomAnime5 = query.GetText(32);
                // The last four integer columns are passed on as they are; isItemRandom later
                // reads randomParam.
                var playAnimeId = query.GetInt(33);
                var randomParam = query.GetInt(34);
                var seType = query.GetInt(35);
                var seLoadNo = query.GetInt(36);
                // The positional constructor sends these raw columns through the same ParserHook
                // steps as the string-array constructor, so both paths derive animePos, animeSe,
                // tapAnime and randomAnime alike.
                result = new RoomItemAnime(animeId, charaAiType, drawParts, isBase, isBaseSpine, isBaseReverse, isFront, isFrontSpineIsNull, isFrontSpine, isFrontReverseIsNull, isFrontReverse, minLoopNum, maxLoopNum, isReservePos, posX1IsNull, posX1, posY1IsNull, posY1, posX2IsNull, posX2, posY2IsNull, posY2, posX3IsNull, posX3, posY3IsNull, posY3, posX4IsNull, posX4, posY4IsNull, posY4, posX5IsNull, posX5, posY5IsNull, posY5, animeSeInIsNull, animeSeIn, animeSeMidIsNull, animeSeMid, animeSeOutIsNull, animeSeOut, tapAnime1IsNull, tapAnime1, tapAnime2IsNull, tapAnime2, tapAnime3IsNull, tapAnime3, tapAnime4IsNull, tapAnime4, tapAnime5IsNull, tapAnime5, randomAnime1IsNull, randomAnime1, randomAnime2IsNull, randomAnime2, randomAnime3IsNull, randomAnime3, randomAnime4IsNull, randomAnime4, randomAnime5IsNull, randomAnime5, playAnimeId, randomParam, seType, seLoadNo);
            }
            // Reset runs whether or not a row was found, so the query starts clean for the next
            // lookup.
            query.Reset();
            return result;
        }

        /// <summary>
        /// Drops cached rows in database mode only, since Get can fetch them again. In list mode
        /// the dictionary is the only copy of the data, so it is kept.
        /// </summary>
        public override void Unload()
        {
            if (!_loadFromMemory)
            {
                _lazyPrimaryKeyDictionary.Clear();
            }
        }

        /// <summary>
        /// Builds on first call a record with no positions, sounds or animations, isBase true and
        /// loop counts of 1. Every later call returns the same instance, so all callers share its
        /// lists and array.
        /// </summary>
        protected RoomItemAnime GetDefault()
        {
            if (_defaultObj == null)
            {
                 // Arguments follow the positional constructor's order. Each IsNull argument set
                 // to true makes the matching hook add nothing, which leaves animePos, tapAnime
                 // and randomAnime empty and every sound flag false.
                 _defaultObj = new RoomItemAnime( 0, ///<see cref="animeId"/>
                 0, ///<see cref="charaAiType"/>
                 0, ///<see cref="drawParts"/>
                 true, ///<see cref="isBase"/>
                 false, ///<see cref="isBaseSpine"/>
                 false, ///<see cref="isBaseReverse"/>
                 false, ///<see cref="isFront"/>
                 true, ///<see cref="isFrontSpine"/>
                 false, ///<see cref="isFrontSpine"/>
                 true, ///<see cref="isFrontReverse"/>
                 false, ///<see cref="isFrontReverse"/>
                 1, ///<see cref="minLoopNum"/>
                 1, ///<see cref="maxLoopNum"/>
                 0, ///<see cref="isReservePos"/>
                 true, ///<see cref="posX1IsNull"/>
                 0, ///<see cref="posX1"/>
                 true, ///<see cref="posY1IsNull"/>
                 0, ///<see cref="posY1"/>
                 true, ///<see cref="posX2IsNull"/>
                 0, ///<see cref="posX2"/>
                 true, ///<see cref="posY2IsNull"/>
                 0, ///<see cref="posY2"/>
                 true, ///<see cref="posX3IsNull"/>
                 0, ///<see cref="posX3"/>
                 true, ///<see cref="posY3IsNull"/>
                 0, ///<see cref="posY3"/>
                 true, ///<see cref="posX4IsNull"/>
                 0, ///<see cref="posX4"/>
                 true, ///<see cref="posY4IsNull"/>
                 0, ///<see cref="posY4"/>
                 true, ///<see cref="posX5IsNull"/>
                 0, ///<see cref="posX5"/>
                 true, ///<see cref="posY5IsNull"/>
                 0, ///<see cref="posY5"/>
                 true, ///<see cref="animeSeInIsNull"/>
                 string.Empty, ///<see cref="animeSeIn"/>
                 true, ///<see cref="animeSeMidIsNull"/>
                 string.Empty, ///<see cref="animeSeMid"/>
                 true, ///<see cref="animeSeOutIsNull"/>
                 string.Empty, ///<see cref="animeSeOut"/>
                 true, ///<see cref="tapAnime1IsNull"/>
                 string.Empty, ///<see cref="tapAnime1"/>
                 true, ///<see cref="tapAnime2IsNull"/>
                 string.Empty, ///<see cref="tapAnime2"/>
                 true, ///<see cref="tapAnime3IsNull"/>
                 string.Empty, ///<see cref="tapAnime3"/>
                 true, ///<see cref="tapAnime4IsNull"/>
                 string.Empty, ///<see cref="tapAnime4"/>
                 true, ///<see cref="tapAnime5IsNull"/>
                 string.Empty, ///<see cref="tapAnime5"/>
                 true, ///<see cref="randomAnime1IsNull"/>
                 string.Empty, ///<see cref="randomAnime1"/>
                 true, ///<see cref="randomAnime2IsNull"/>
                 string.Empty, ///<see cref="randomAnime2"/>
                 true, ///<see cref="randomAnime3IsNull"/>
                 string.Empty, ///<see cref="randomAnime3"/>
                 true, ///<see cref="randomAnime4IsNull"/>
                 string.Empty, ///<see cref="randomAnime4"/>
                 true, ///<see cref="randomAnime5IsNull"/>
                 string.Empty, ///<see cref="randomAnime5"/>
                 0, ///<see cref="playAnimeId"/>
                 0, ///<see cref="randomParam"/>
                 0, ///<see cref="seType"/>
                 0); ///<see cref="seLoadNo"/>
            }
            return _defaultObj;
        }

        /// <summary>
        /// The (0, 0) pair is always reported as present because GetDataFromAnimeId serves it from
        /// GetDefault. Any other pair goes through Get, which may run a database query.
        /// </summary>
        public bool IsDataFromAnimeId(int AnimeId, int aiNo = 0)
        {
            if (AnimeId == 0 && aiNo == 0)
            {
                return true;
            }
            // aiNo is cast to ushort, so only its low 16 bits are used; 65537 looks up charaAiType
            // 1.
            return (Get(AnimeId, (ushort)aiNo) != null);
        }

        /// <summary>
        /// Returns the shared default record for (0, 0) without a lookup, and otherwise the Get
        /// result, which is null when no row exists.
        /// </summary>
        public RoomItemAnime GetDataFromAnimeId(int AnimeId, int aiNo = 0)
        {
            if (AnimeId == 0 && aiNo == 0)
            {
                return GetDefault();
            }
            return Get(AnimeId, (ushort)aiNo);
        }

        /// <summary>
        /// Slots of the per-record sound array. The values 0, 1 and 2 are used directly as indexes
        /// into the three-element animeSe array, so they must stay in that range and order.
        /// </summary>
        public enum eSe
        {
            In = 0,
            Mid,
            Out,
        }

        /// <summary>
        /// One table row, holding the raw scalar columns in obscured wrapper types and the values
        /// derived at construction. The public lists and the animeSe array are handed out as the
        /// live backing objects, so a caller that changes them changes the record.
        /// </summary>
        public class RoomItemAnime
        {
            /// <summary>
            /// Reads a string row by fixed index. Indexes 0 and 1 are the key; 2 to 21 are the
            /// flags, loop counts and positions; 28 to 40 are the sound and animation names; 41 to
            /// 44 are the trailing integers. Numeric columns go through Parse and throw on text
            /// that is not a number or is out of range for the type, such as "300" in a byte
            /// column.
            /// </summary>
            public RoomItemAnime(string[] @record)
            {
                _animeId = int.Parse(@record[0]);
                _charaAiType = ushort.Parse(@record[1]);
                var drawParts = byte.Parse(@record[2]);
                _isBase = (int.Parse(@record[3]) == 1);
                _isBaseSpine = (int.Parse(@record[4]) == 1);
                _isBaseReverse = (int.Parse(@record[5]) == 1);
                _isFront = (int.Parse(@record[6]) == 1);
                // In a nullable column an empty string stands for null: the IsNull flag is set and
                // the value parses as 0. So "" gives isFrontSpineIsNull true and isFrontSpine
                // false.
                isFrontSpineIsNull = @record[7] == string.Empty;
                _isFrontSpine = (int.Parse((@record[7] == string.Empty) ? "0" : @record[7]) == 1);
                isFrontReverseIsNull = @record[8] == string.Empty;
                _isFrontReverse = (int.Parse((@record[8] == string.Empty) ? "0" : @record[8]) == 1);
                _minLoopNum = byte.Parse(@record[9]);
                _maxLoopNum = byte.Parse(@record[10]);
                var isReservePos = int.Parse(@record[11]);
                // Each position column follows the same empty-means-null rule. A pair becomes an
                // animePos entry only when both its X and Y are non-empty.
                var posX1IsNull = @record[12] == string.Empty;
                var posX1 = int.Parse((@record[12] == string.Empty) ? "0" : @record[12]);
                var posY1IsNull = @record[13] == string.Empty;
                var posY1 = int.Parse((@record[13] == string.Empty) ? "0" : @record[13]);
                var posX2IsNull = @record[14] == string.Empty;
                var posX2 = int.Parse((@record[14] == string.Empty) ? "0" : @record[14]);
                var posY2IsNull = @record[15] == string.Empty;
                var posY2 = int.Parse((@record[15] == string.Empty) ? "0" : @record[15]);
                var posX3IsNull = @record[16] == string.Empty;
                var posX3 = int.Parse((@record[16] == string.Empty) ? "0" : @record[16]);
                var posY3IsNull = @record[17] == string.Empty;
                var posY3 = int.Parse((@record[17] == string.Empty) ? "0" : @record[17]);
                var posX4IsNull = @record[18] == string.Empty;
                var posX4 = int.Parse((@record[18] == string.Empty) ? "0" : @record[18]);
                var posY4IsNull = @record[19] == string.Empty;
                var posY4 = int.Parse((@record[19] == string.Empty) ? "0" : @record[19]);
                var posX5IsNull = @record[20] == string.Empty;
                var posX5 = int.Parse((@record[20] == string.Empty) ? "0" : @record[20]);
                var posY5IsNull = @record[21] == string.Empty;
                var posY5 = int.Parse((@record[21] == string.Empty) ? "0" : @record[21]);
                // Text columns are kept as given; the hooks decide whether each one is usable,
                // treating an empty string the same as a null column.
                var animeSeInIsNull = @record[28] == string.Empty;
                var animeSeIn = @record[28];
                var animeSeMidIsNull = @record[29] == string.Empty;
                var animeSeMid = @record[29];
                var animeSeOutIsNull = @record[30] == string.Empty;
                var animeSeOut = @record[30];
                var tapAnime1IsNull = @record[31] == string.Empty;
                var tapAnime1 = @record[31];
                var tapAnime2IsNull = @record[32] == string.Empty;
                var tapAnime2 = @record[32];
                var tapAnime3IsNull = @record[33] == string.Empty;
                var tapAnime3 = @record[33];
                var tapAnime4IsNull = @record[34] == string.Empty;
                var tapAnime4 = @record[34];
                var tapAnime5IsNull = @record[35] == string.Empty;
                var tapAnime5 = @record[35];
                var randomAnime1IsNull = @record[36] == string.Empty;
                var randomAnime1 = @record[36];
                var randomAnime2IsNull = @record[37] == string.Empty;
                var randomAnime2 = @record[37];
                var randomAnime3IsNull = @record[38] == string.Empty;
                var randomAnime3 = @record[38];
                var randomAnime4IsNull = @record[39] == string.Empty;
                var randomAnime4 = @record[39];
                var randomAnime5IsNull = @record[40] == string.Empty;
                var randomAnime5 = @record[40];
                // The four trailing columns have no empty-string handling and must hold integers,
                // or Parse throws.
                _playAnimeId = int.Parse(@record[41]);
                _randomParam = int.Parse(@record[42]);
                _seType = int.Parse(@record[43]);
                _seLoadNo = int.Parse(@record[44]);
                // The hooks run after the plain fields are set and in column order, which fixes
                // the order of entries in animePos, tapAnime and randomAnime: slot 1 first, slot 5
                // last. The list fields are created by their initializers before this body runs,
                // so the hooks can add to them.
                ParserHook_drawParts(drawParts);
                ParserHook_isReservePos(isReservePos);
                ParserHook_posX1_posY1(posX1IsNull, posX1, posY1IsNull, posY1);
                ParserHook_posX2_posY2(posX2IsNull, posX2, posY2IsNull, posY2);
                ParserHook_posX3_posY3(posX3IsNull, posX3, posY3IsNull, posY3);
                ParserHook_posX4_posY4(posX4IsNull, posX4, posY4IsNull, posY4);
                ParserHook_posX5_posY5(posX5IsNull, posX5, posY5IsNull, posY5);
                ParserHook_animeSeIn(animeSeInIsNull, animeSeIn);
                ParserHook_animeSeMid(animeSeMidIsNull, animeSeMid);
                ParserHook_animeSeOut(animeSeOutIsNull, animeSeOut);
                ParserHook_tapAnime1(tapAnime1IsNull, tapAnime1);
                ParserHook_tapAnime2(tapAnime2IsNull, tapAnime2);
                ParserHook_tapAnime3(tapAnime3IsNull, tapAnime3);
                ParserHook_tapAnime4(tapAnime4IsNull, tapAnime4);
                ParserHook_tapAnime5(tapAnime5IsNull, tapAnime5);
                ParserHook_randomAnime1(randomAnime1IsNull, randomAnime1);
                ParserHook_randomAnime2(randomAnime2IsNull, randomAnime2);
                ParserHook_randomAnime3(randomAnime3IsNull, randomAnime3);
                ParserHook_randomAnime4(randomAnime4IsNull, randomAnime4);
                ParserHook_randomAnime5(randomAnime5IsNull, randomAnime5);
            }

            /// <summary>
            /// Takes every column as a separate argument, in the order _SelectOne and GetDefault
            /// pass them. The defaults describe an empty record, with optional columns null, flags
            /// false and loop counts 0. drawParts, isReservePos and the position, sound and
            /// animation arguments are not stored directly; they are handed to the ParserHook
            /// methods.
            /// </summary>
            public RoomItemAnime(int animeId = 0, ///<see cref="animeId"/>
            ushort charaAiType = 0, ///<see cref="charaAiType"/>
            byte drawParts = 0, ///<see cref="drawParts"/>
            bool isBase = false, ///<see cref="isBase"/>
            bool isBaseSpine = false, ///<see cref="isBaseSpine"/>
            bool isBaseReverse = false, ///<see cref="isBaseReverse"/>
            bool isFront = false, ///<see cref="isFront"/>
            bool isFrontSpineIsNull = true, ///<see cref="isFrontSpine"/>
            bool isFrontSpine = false, ///<see cref="isFrontSpine"/>
            bool isFrontReverseIsNull = true, ///<see cref="isFrontReverse"/>
            bool isFrontReverse = false, ///<see cref="isFrontReverse"/>
            byte minLoopNum = 0, ///<see cref="minLoopNum"/>
            byte maxLoopNum = 0, ///<see cref="maxLoopNum"/>
            int isReservePos = 0, ///<see cref="isReservePos"/>
            bool posX1IsNull = true, ///<see cref="posX1IsNull"/>
            int posX1 = 0, ///<see cref="posX1"/>
            bool posY1IsNull = true, ///<see cref="posY1IsNull"/>
            int posY1 = 0, ///<see cref="posY1"/>
            bool posX2IsNull = true, ///<see cref="posX2IsNull"/>
            int posX2 = 0, ///<see cref="posX2"/>
            bool posY2IsNull = true, ///<see cref="posY2IsNull"/>
            int posY2 = 0, ///<see cref="posY2"/>
            bool posX3IsNull = true, ///<see cref="posX3IsNull"/>
            int posX3 = 0, ///<see cref="posX3"/>
            bool posY3IsNull = true, ///<see cref="posY3IsNull"/>
            int posY3 = 0, ///<see cref="posY3"/>
            bool posX4IsNull = true, ///<see cref="posX4IsNull"/>
            int posX4 = 0, ///<see cref="posX4"/>
            bool posY4IsNull = true, ///<see cref="posY4IsNull"/>
            int posY4 = 0, ///<see cref="posY4"/>
            bool posX5IsNull = true, ///<see cref="posX5IsNull"/>
            int posX5 = 0, ///<see cref="posX5"/>
            bool posY5IsNull = true, ///<see cref="posY5IsNull"/>
            int posY5 = 0, ///<see cref="posY5"/>
            bool animeSeInIsNull = true, ///<see cref="animeSeInIsNull"/>
            string animeSeIn = "", ///<see cref="animeSeIn"/>
            bool animeSeMidIsNull = true, ///<see cref="animeSeMidIsNull"/>
            string animeSeMid = "", ///<see cref="animeSeMid"/>
            bool animeSeOutIsNull = true, ///<see cref="animeSeOutIsNull"/>
            string animeSeOut = "", ///<see cref="animeSeOut"/>
            bool tapAnime1IsNull = true, ///<see cref="tapAnime1IsNull"/>
            string tapAnime1 = "", ///<see cref="tapAnime1"/>
            bool tapAnime2IsNull = true, ///<see cref="tapAnime2IsNull"/>
            string tapAnime2 = "", ///<see cref="tapAnime2"/>
            bool tapAnime3IsNull = true, ///<see cref="tapAnime3IsNull"/>
            string tapAnime3 = "", ///<see cref="tapAnime3"/>
            bool tapAnime4IsNull = true, ///<see cref="tapAnime4IsNull"/>
            string tapAnime4 = "", ///<see cref="tapAnime4"/>
            bool tapAnime5IsNull = true, ///<see cref="tapAnime5IsNull"/>
            string tapAnime5 = "", ///<see cref="tapAnime5"/>
            bool randomAnime1IsNull = true, ///<see cref="randomAnime1IsNull"/>
            string randomAnime1 = "", ///<see cref="randomAnime1"/>
            bool randomAnime2IsNull = true, ///<see cref="randomAnime2IsNull"/>
            string randomAnime2 = "", ///<see cref="randomAnime2"/>
            bool randomAnime3IsNull = true, ///<see cref="randomAnime3IsNull"/>
            string randomAnime3 = "", ///<see cref="randomAnime3"/>
            bool randomAnime4IsNull = true, ///<see cref="randomAnime4IsNull"/>
            string randomAnime4 = "", ///<see cref="randomAnime4"/>
            bool randomAnime5IsNull = true, ///<see cref="randomAnime5IsNull"/>
            string randomAnime5 = "", ///<see cref="randomAnime5"/>
            int playAnimeId = 0, ///<see cref="playAnimeId"/>
            int randomParam = 0, ///<see cref="randomParam"/>
            int seType = 0, ///<see cref="seType"/>
            int seLoadNo = 0)///<see cref="seLoadNo"/>
            {
                _animeId = animeId; ///<see cref="animeId"/>
                _charaAiType = charaAiType; ///<see cref="charaAiType"/>
                _isBase = isBase; ///<see cref="isBase"/>
                _isBaseSpine = isBaseSpine; ///<see cref="isBaseSpine"/>
                _isBaseReverse = isBaseReverse; ///<see cref="isBaseReverse"/>
                _isFront = isFront; ///<see cref="isFront"/>
                // The IsNull flags are kept beside their values because IsFrontSpine and
                // IsFrontReverse check them.
                this.isFrontSpineIsNull = isFrontSpineIsNull;
                _isFrontSpine = isFrontSpine; ///<see cref="isFrontSpine"/>
                this.isFrontReverseIsNull = isFrontReverseIsNull;
                _isFrontReverse = isFrontReverse; ///<see cref="isFrontReverse"/>
                _minLoopNum = minLoopNum; ///<see cref="minLoopNum"/>
                _maxLoopNum = maxLoopNum; ///<see cref="maxLoopNum"/>
                _playAnimeId = playAnimeId; ///<see cref="playAnimeId"/>
                _randomParam = randomParam; ///<see cref="randomParam"/>
                _seType = seType; ///<see cref="seType"/>
                _seLoadNo = seLoadNo; ///<see cref="seLoadNo"/>

                // Same hook sequence as the string-array constructor, so both paths produce the
                // same derived values for the same columns.
                ParserHook_drawParts(drawParts);
                ParserHook_isReservePos(isReservePos);
                ParserHook_posX1_posY1(posX1IsNull, posX1, posY1IsNull, posY1);
                ParserHook_posX2_posY2(posX2IsNull, posX2, posY2IsNull, posY2);
                ParserHook_posX3_posY3(posX3IsNull, posX3, posY3IsNull, posY3);
                ParserHook_posX4_posY4(posX4IsNull, posX4, posY4IsNull, posY4);
                ParserHook_posX5_posY5(posX5IsNull, posX5, posY5IsNull, posY5);
                ParserHook_animeSeIn(animeSeInIsNull, animeSeIn);
                ParserHook_animeSeMid(animeSeMidIsNull, animeSeMid);
                ParserHook_animeSeOut(animeSeOutIsNull, animeSeOut);
                ParserHook_tapAnime1(tapAnime1IsNull, tapAnime1);
                ParserHook_tapAnime2(tapAnime2IsNull, tapAnime2);
                ParserHook_tapAnime3(tapAnime3IsNull, tapAnime3);
                ParserHook_tapAnime4(tapAnime4IsNull, tapAnime4);
                ParserHook_tapAnime5(tapAnime5IsNull, tapAnime5);
                ParserHook_randomAnime1(randomAnime1IsNull, randomAnime1);
                ParserHook_randomAnime2(randomAnime2IsNull, randomAnime2);
                ParserHook_randomAnime3(randomAnime3IsNull, randomAnime3);
                ParserHook_randomAnime4(randomAnime4IsNull, randomAnime4);
                ParserHook_randomAnime5(randomAnime5IsNull, randomAnime5);
            }

            /// <summary>
            /// Raw scalar columns are held in obscured wrapper types behind read-only properties.
            /// The constructors assign plain int, ushort, bool and byte values to them directly
            /// through the wrappers' implicit conversions.
            /// </summary>
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _animeId;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt animeId
            {
                get
                {
                    return _animeId;
                }
            }

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort _charaAiType;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort charaAiType
            {
                get
                {
                    return _charaAiType;
                }
            }

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isBase;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool isBase
            {
                get
                {
                    return _isBase;
                }
            }

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isBaseSpine;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool isBaseSpine
            {
                get
                {
                    return _isBaseSpine;
                }
            }

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isBaseReverse;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool isBaseReverse
            {
                get
                {
                    return _isBaseReverse;
                }
            }

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isFront;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool isFront
            {
                get
                {
                    return _isFront;
                }
            }

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isFrontSpine;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool isFrontSpine
            {
                get
                {
                    return _isFrontSpine;
                }
            }

            /// <summary>
            /// True when the column was null, in which case isFrontSpine holds false. IsFrontSpine
            /// combines this flag with the value and isFront.
            /// </summary>
            public bool isFrontSpineIsNull { get; private set; }

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isFrontReverse;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool isFrontReverse
            {
                get
                {
                    return _isFrontReverse;
                }
            }

            /// <summary>
            /// True when the column was null, in which case isFrontReverse holds false.
            /// IsFrontReverse combines this flag with the value and isFront.
            /// </summary>
            public bool isFrontReverseIsNull { get; private set; }

            /// <summary>
            /// Stored as read; the default record from GetDefault uses 1 for both loop counts.
            /// </summary>
            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredByte _minLoopNum;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredByte minLoopNum
            {
                get
                {
                    return _minLoopNum;
                }
            }

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredByte _maxLoopNum;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredByte maxLoopNum
            {
                get
                {
                    return _maxLoopNum;
                }
            }

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _playAnimeId;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt playAnimeId
            {
                get
                {
                    return _playAnimeId;
                }
            }

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _randomParam;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt randomParam
            {
                get
                {
                    return _randomParam;
                }
            }

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _seType;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt seType
            {
                get
                {
                    return _seType;
                }
            }

            protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _seLoadNo;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt seLoadNo
            {
                get
                {
                    return _seLoadNo;
                }
            }

            /// <summary>
            /// Reads charaAiType as the AI type enum. A number with no matching member still casts,
            /// yielding an unnamed enum value.
            /// </summary>
            public RoomDefine.eAiType aiType
            {
                get
                {
                    return ((RoomDefine.eAiType)(ushort)_charaAiType);
                }
            }

            /// <summary>
            /// Written only by ParserHook_drawParts, which casts the raw byte to the enum.
            /// </summary>
            private RoomDefine.eDrawParts _drawParts;
            public RoomDefine.eDrawParts drawParts
            {
                get
                {
                    return _drawParts;
                }
            }

            /// <summary>
            /// Computed on each read: true when randomParam is 1 or more, and false for 0 or any
            /// negative value.
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool isItemRandom
            {
                get
                {
                    return ((int)_randomParam >= 1);
                }
            }

            /// <summary>
            /// Written by ParserHook_isReservePos from the integer isReservePos column.
            /// </summary>
            private RoomDefine.eAnimeReverseType _animeReverseType;
            public RoomDefine.eAnimeReverseType animeReverseType
            {
                get
                {
                    return _animeReverseType;
                }
            }

            /// <summary>
            /// Holds only the position pairs whose X and Y are both present, in slot order, so an
            /// index here is not a slot number. For example, with pair 2 null and pairs 1 and 3
            /// set, index 1 holds pair 3.
            /// </summary>
            private System.Collections.Generic.List<RoomPos> _animePos = new System.Collections.Generic.List<RoomPos>();
            public System.Collections.Generic.List<RoomPos> animePos
            {
                get
                {
                    return _animePos;
                }
            }

            /// <summary>
            /// Three slots indexed by eSe. Each slot holds its column's text even when that text is
            /// empty; the matching _isAnimeSe flag tells whether the slot is usable.
            /// </summary>
            private CodeStage.AntiCheat.ObscuredTypes.ObscuredString[] _animeSe = new CodeStage.AntiCheat.ObscuredTypes.ObscuredString[3];
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredString[] animeSe
            {
                get
                {
                    return _animeSe;
                }
            }

            /// <summary>
            /// Non-empty tap animation names from slots 1 to 5, in slot order, with empty and null
            /// slots dropped.
            /// </summary>
            private System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredString> _tapAnime = new System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredString>();
            public System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredString> tapAnime
            {
                get
                {
                    return _tapAnime;
                }
            }

            /// <summary>
            /// Non-empty random animation names from slots 1 to 5, in slot order; IsRandomAnime
            /// tests whether any exist.
            /// </summary>
            private System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredString> _randomAnime = new System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredString>();
            public System.Collections.Generic.List<CodeStage.AntiCheat.ObscuredTypes.ObscuredString> randomAnime
            {
                get
                {
                    return _randomAnime;
                }
            }

            /// <summary>
            /// Returns the stored flag as is. Only IsFrontSpine and IsFrontReverse add conditions
            /// on top of their stored flags.
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsBase()
            {
                return isBase;
            }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsBaseSpine()
            {
                return isBaseSpine;
            }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsBaseReverse()
            {
                return isBaseReverse;
            }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsFront()
            {
                return isFront;
            }
            /// <summary>
            /// True only when the front part is drawn and the column is both non-null and 1. A
            /// stored true is ignored when isFront is false.
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsFrontSpine()
            {
                return (isFront && !isFrontSpineIsNull && isFrontSpine);
            }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsFrontReverse()
            {
                return (isFront && !isFrontReverseIsNull && isFrontReverse);
            }
            /// <summary>
            /// Set by ParserHook_animeSeIn and false when that column is null or empty.
            /// </summary>
            private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isAnimeSeIn = false;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsAnimeSeIn()
            {
                return _isAnimeSeIn;
            }
            private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isAnimeSeMid = false;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsAnimeSeMid()
            {
                return _isAnimeSeMid;
            }
            private CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isAnimeSeOut = false;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsAnimeSeOut()
            {
                return _isAnimeSeOut;
            }
            /// <summary>
            /// Maps the enum to its flag; a value outside In, Mid and Out returns false.
            /// </summary>
            public bool IsAnimeSe(MasterRoomItemAnime.eSe type)
            {
                switch (type)
                {
                    case MasterRoomItemAnime.eSe.In:
                        return IsAnimeSeIn();
                    case MasterRoomItemAnime.eSe.Mid:
                        return IsAnimeSeMid();
                    case MasterRoomItemAnime.eSe.Out:
                        return IsAnimeSeOut();

                }
                return false;
            }

            /// <summary>
            /// True when at least one tap slot held a non-empty name.
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsTapAnime()
            {
                return (_tapAnime.Count > 0);
            }
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsRandomAnime()
            {
                return (_randomAnime.Count > 0);
            }

            /// <summary>
            /// The hooks are called from the constructors. This one casts the raw byte to the
            /// draw-parts enum without a range check, so an unlisted number is kept as an unnamed
            /// value.
            /// </summary>
            protected void ParserHook_drawParts(byte drawParts)
            {
                _drawParts = ((RoomDefine.eDrawParts)drawParts);
            }
            protected void ParserHook_isReservePos(int isReservePos)
            {
                _animeReverseType = ((RoomDefine.eAnimeReverseType)isReservePos);
            }
            /// <summary>
            /// Adds a position only when both coordinates are present. A pair with one side null is
            /// dropped entirely, leaving no gap in animePos.
            /// </summary>
            protected void TryAddAnimePos(bool posXIsNull, int posX, bool posYIsNull, int posY)
            {
                if (posXIsNull == false && posYIsNull == false)
                {
                    var pos = new RoomPos();
                    pos._x = posX;
                    pos._y = posY;
                    _animePos.Add(pos);
                }
            }
            protected void ParserHook_posX1_posY1(bool posX1IsNull, int posX1, bool posY1IsNull, int posY1)
            {
                TryAddAnimePos(posX1IsNull, posX1, posY1IsNull, posY1);
            }
            /// <summary>
            /// Same as slot 1; all five pair hooks funnel into TryAddAnimePos in slot order.
            /// </summary>
            protected void ParserHook_posX2_posY2(bool posX2IsNull, int posX2, bool posY2IsNull, int posY2)
            {
                TryAddAnimePos(posX2IsNull, posX2, posY2IsNull, posY2);
            }
            protected void ParserHook_posX3_posY3(bool posX3IsNull, int posX3, bool posY3IsNull, int posY3)
            {
                TryAddAnimePos(posX3IsNull, posX3, posY3IsNull, posY3);
            }
            protected void ParserHook_posX4_posY4(bool posX4IsNull, int posX4, bool posY4IsNull, int posY4)
            {
                TryAddAnimePos(posX4IsNull, posX4, posY4IsNull, posY4);
            }
            protected void ParserHook_posX5_posY5(bool posX5IsNull, int posX5, bool posY5IsNull, int posY5)
            {
                TryAddAnimePos(posX5IsNull, posX5, posY5IsNull, posY5);
            }
            /// <summary>
            /// Stores the text in its eSe slot in every case but sets the flag only for a non-null,
            /// non-empty value. So animeSe[In] may hold an empty string while IsAnimeSeIn returns
            /// false.
            /// </summary>
            protected void ParserHook_animeSeIn(bool animeSeInIsNull, string animeSeIn)
            {
                _isAnimeSeIn = (!animeSeInIsNull && !string.IsNullOrEmpty(animeSeIn));
                _animeSe[(int)MasterRoomItemAnime.eSe.In] = animeSeIn;
            }
            protected void ParserHook_animeSeMid(bool animeSeMidIsNull, string animeSeMid)
            {
                _isAnimeSeMid = (!animeSeMidIsNull && !string.IsNullOrEmpty(animeSeMid));
                _animeSe[(int)MasterRoomItemAnime.eSe.Mid] = animeSeMid;
            }
            protected void ParserHook_animeSeOut(bool animeSeOutIsNull, string animeSeOut)
            {
                _isAnimeSeOut = (!animeSeOutIsNull && !string.IsNullOrEmpty(animeSeOut));
                _animeSe[(int)MasterRoomItemAnime.eSe.Out] = animeSeOut;
            }
            /// <summary>
            /// Appends the name only when the column is non-null and non-empty. The other tap and
            /// random hooks follow the same rule, so list indexes shift down when earlier slots are
            /// empty.
            /// </summary>
            protected void ParserHook_tapAnime1(bool tapAnime1IsNull, string tapAnime1)
            {
                if (!tapAnime1IsNull && !string.IsNullOrEmpty(tapAnime1))
                {
                    _tapAnime.Add(tapAnime1);
                }
            }
            protected void ParserHook_tapAnime2(bool tapAnime2IsNull, string tapAnime2)
            {
                if (!tapAnime2IsNull && !string.IsNullOrEmpty(tapAnime2))
                {
                    _tapAnime.Add(tapAnime2);
                }
            }
            protected void ParserHook_tapAnime3(bool tapAnime3IsNull, string tapAnime3)
            {
                if (!tapAnime3IsNull && !string.IsNullOrEmpty(tapAnime3))
                {
                    _tapAnime.Add(tapAnime3);
                }
            }
            protected void ParserHook_tapAnime4(bool tapAnime4IsNull, string tapAnime4)
            {
                if (!tapAnime4IsNull && !string.IsNullOrEmpty(tapAnime4))
                {
                    _tapAnime.Add(tapAnime4);
                }
            }
            protected void ParserHook_tapAnime5(bool tapAnime5IsNull, string tapAnime5)
            {
                if (!tapAnime5IsNull && !string.IsNullOrEmpty(tapAnime5))
                {
                    _tapAnime.Add(tapAnime5);
                }
            }
            /// <summary>
            /// First random slot. Like the tap hooks, it skips null or empty columns, so
            /// randomAnime can end up with anywhere from zero to five names.
            /// </summary>
            protected void ParserHook_randomAnime1(bool randomAnime1IsNull, string randomAnime1)
            {
                if (!randomAnime1IsNull && !string.IsNullOrEmpty(randomAnime1))
                {
                    _randomAnime.Add(randomAnime1);
                }
            }
            protected void ParserHook_randomAnime2(bool randomAnime2IsNull, string randomAnime2)
            {
                if (!randomAnime2IsNull && !string.IsNullOrEmpty(randomAnime2))
                {
                    _randomAnime.Add(randomAnime2);
                }
            }
            protected void ParserHook_randomAnime3(bool randomAnime3IsNull, string randomAnime3)
            {
                if (!randomAnime3IsNull && !string.IsNullOrEmpty(randomAnime3))
                {
                    _randomAnime.Add(randomAnime3);
                }
            }
            protected void ParserHook_randomAnime4(bool randomAnime4IsNull, string randomAnime4)
            {
                if (!randomAnime4IsNull && !string.IsNullOrEmpty(randomAnime4))
                {
                    _randomAnime.Add(randomAnime4);
                }
            }
            protected void ParserHook_randomAnime5(bool randomAnime5IsNull, string randomAnime5)
            {
                if (!randomAnime5IsNull && !string.IsNullOrEmpty(randomAnime5))
                {
                    _randomAnime.Add(randomAnime5);
                }
            }
        }
    }
}
