/*
 * Gives read access to two master tables, live details and per-difficulty note counts, each held
 * as a dictionary of records keyed by primary key. A table built from a database loads rows
 * lazily. Get checks the dictionary first, then a set of keys already known to be missing, and
 * only then runs a single-row prepared query, caching either the record or the miss. Reading the
 * dictionary property forces a full table scan that adds any rows not yet cached. A table built
 * from an in-memory list of string rows is complete from the start, has no database, and is never
 * cleared by Unload.
 */
namespace Stage
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using CodeStage.AntiCheat.ObscuredTypes;
	
	// MasterLiveDetail
	// 楽曲詳細マスター
	public class MasterLiveDetail: AbstractMasterData
	{
		public const string TABLE_NAME = "live_detail";
		
		/// <summary>
		/// Source of the single-row and full-table queries. It stays null when the instance is
		/// built from a list, which makes Get return null for any key not already cached.
		/// </summary>
		private MasterLiveDatabase _db;
		/// <summary>
		/// True only for the list-built instance. It turns Unload into a no-op, so the only copy of
		/// the data is never discarded.
		/// </summary>
		private bool _loadFromMemory = false;
		/// <summary>
		/// Set once the whole table is in the dictionary, either by the list constructor or by
		/// _ForcePreloadAllEntries; Unload resets it on database-backed instances.
		/// </summary>
		private bool _preloaded = false;
		
		/// <summary>
		/// Negative cache of ids whose single-row query found nothing. It is created on the first
		/// miss, so instances with no misses never allocate it. Unload leaves it untouched, so a
		/// recorded miss is still remembered after an unload.
		/// </summary>
		private HashSet<int> _notFounds;
		/// <summary>
		/// Primary-key cache, filled one record at a time by Get or all at once by the preload. The
		/// list constructor fills it completely.
		/// </summary>
		private Dictionary<int, LiveDetail> _lazyPrimaryKeyDictionary;
		
		/// <summary>
		/// Database-backed form: starts empty and reads rows on demand.
		/// </summary>
		public MasterLiveDetail(MasterLiveDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, LiveDetail>();
			_db = db;
		}
		
		/// <summary>
		/// In-memory form: each list element is itself an ArrayList of strings forming one row,
		/// parsed by the LiveDetail string constructor. A repeated id makes Dictionary.Add throw,
		/// so the list must hold unique ids.
		/// </summary>
		public MasterLiveDetail(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, LiveDetail>(list.Count);
			for (int i = 0, j = list.Count; i < j; i++)
			{
				// ToArray(typeof(string)) throws InvalidCastException if any cell in the row is
				// not a string.
				LiveDetail record = new LiveDetail((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				int key = (int)record.id;
				_lazyPrimaryKeyDictionary.Add(key, record);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}
		
		/// <summary>
		/// Returns the cache itself, not a copy. The first read on a database-backed instance scans
		/// the whole table, and any change a caller makes to the returned dictionary changes what
		/// Get returns.
		/// </summary>
		public Dictionary<int, LiveDetail> dictionary
		{
			get
			{
				if (!_preloaded) { _ForcePreloadAllEntries(); }
				return _lazyPrimaryKeyDictionary;
			}
		}
		
		/// <summary>
		/// Looks up by id in three steps: cached record, known miss, then the database. For
		/// example, the first Get(7) on a fresh database instance with no row 7 runs one query and
		/// records 7 as missing; a second Get(7) returns null without a query. A found record is
		/// cached, so later calls skip the database.
		/// </summary>
		public LiveDetail Get(int id)
		{
			int key = id;
			LiveDetail record;
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out record))
			{
				// List-built instance: the dictionary already holds every row, so an absent key
				// simply yields null and nothing is recorded as missing.
				if (_db == null) { record = null; }
				else if (_notFounds == null || !_notFounds.Contains(key))
				{
					record = _SelectOne(id);
					if (record == null)
					{
						if (_notFounds == null) { _notFounds = new HashSet<int>(); }
						_notFounds.Add(key);
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add(key, record);
					}
				}
			}
			return record;
		}
		
		/// <summary>
		/// Runs the shared prepared query with the id bound to parameter 1. Its result row has no
		/// id column: columns 0 to 28 map, in order, to the constructor arguments after id, and id
		/// comes from the argument. Returns null if the query is unavailable, binding fails or no
		/// row matches.
		/// </summary>
		private LiveDetail _SelectOne(int id)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_LiveDetail();
			if (query == null) { return null; }
			if (!query.BindInt(1, id)) { return null; }
				LiveDetail record = null;
			// Only the first matching row is read; any further rows are ignored.
			if (query.Step())
			{
				int index_0 = query.GetInt(0);
				int index_1 = query.GetInt(1);
				int index_2 = query.GetInt(2);
				int index_3 = query.GetInt(3);
				int index_4 = query.GetInt(4);
				int index_5 = query.GetInt(5);
				int index_6 = query.GetInt(6);
				int index_7 = query.GetInt(7);
				int index_8 = query.GetInt(8);
				int index_9 = query.GetInt(9);
				int index_10 = query.GetInt(10);
				int index_11 = query.GetInt(11);
				int index_12 = query.GetInt(12);
				int index_13 = query.GetInt(13);
				int index_14 = query.GetInt(14);
				int index_15 = query.GetInt(15);
				int index_16 = query.GetInt(16);
				int index_17 = query.GetInt(17);
				int index_18 = query.GetInt(18);
				int index_19 = query.GetInt(19);
				int index_20 = query.GetInt(20);
				int index_21 = query.GetInt(21);
				int index_22 = query.GetInt(22);
				int index_23 = query.GetInt(23);
				int index_24 = query.GetInt(24);
				int index_25 = query.GetInt(25);
				int index_26 = query.GetInt(26);
				int index_27 = query.GetInt(27);
				int index_28 = query.GetInt(28);
				record = new LiveDetail(id, index_0, index_1, index_2, index_3, index_4, index_5, index_6, index_7, index_8, index_9, index_10, index_11, index_12, index_13, index_14, index_15, index_16, index_17, index_18, index_19, index_20, index_21, index_22, index_23, index_24, index_25, index_26, index_27, index_28);
			}
			// Resets the shared prepared statement so that the next _SelectOne call can bind and
			// step it again.
			query.Reset();
			
			return record;
		}
		
		/// <summary>
		/// Drops cached rows so they are read again on demand and the next dictionary read rescans.
		/// List-built data is skipped because there is no database to reload it from.
		/// </summary>
		public override void Unload()
		{
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}
		
		/// <summary>
		/// Reads every row of the full-table query, where column 0 is the id followed by 29 value
		/// columns. Rows whose id is already cached are skipped, so records fetched earlier by Get
		/// are kept rather than replaced, and a repeated id in the result keeps its first row. The
		/// using block disposes the query even if reading throws.
		/// </summary>
		private void _ForcePreloadAllEntries()
		{
			using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_LiveDetail())
			{
				while (query.Step())
				{
					int col_0 = query.GetInt(0);
					int col_1 = query.GetInt(1);
					int col_2 = query.GetInt(2);
					int col_3 = query.GetInt(3);
					int col_4 = query.GetInt(4);
					int col_5 = query.GetInt(5);
					int col_6 = query.GetInt(6);
					int col_7 = query.GetInt(7);
					int col_8 = query.GetInt(8);
					int col_9 = query.GetInt(9);
					int col_10 = query.GetInt(10);
					int col_11 = query.GetInt(11);
					int col_12 = query.GetInt(12);
					int col_13 = query.GetInt(13);
					int col_14 = query.GetInt(14);
					int col_15 = query.GetInt(15);
					int col_16 = query.GetInt(16);
					int col_17 = query.GetInt(17);
					int col_18 = query.GetInt(18);
					int col_19 = query.GetInt(19);
					int col_20 = query.GetInt(20);
					int col_21 = query.GetInt(21);
					int col_22 = query.GetInt(22);
					int col_23 = query.GetInt(23);
					int col_24 = query.GetInt(24);
					int col_25 = query.GetInt(25);
					int col_26 = query.GetInt(26);
					int col_27 = query.GetInt(27);
					int col_28 = query.GetInt(28);
					int col_29 = query.GetInt(29);
					int key  = col_0;
					LiveDetail record = new LiveDetail(col_0, col_1, col_2, col_3, col_4, col_5, col_6, col_7, col_8, col_9, col_10, col_11, col_12, col_13, col_14, col_15, col_16, col_17, col_18, col_19, col_20, col_21, col_22, col_23, col_24, col_25, col_26, col_27, col_28, col_29);
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
					{				
						_lazyPrimaryKeyDictionary.Add(key, record);
					}
				}
			}
			_preloaded = true;
		}
		
		
		/// <summary>
		/// One live detail row, with every value held as ObscuredInt. The grouped getters build
		/// their arrays once and hand the same array to every caller.
		/// </summary>
		public class LiveDetail
		{
			/** id : 0(Row) - Column */
			protected ObscuredInt _id;
			/** liveDataId : 1(Row) - Column */
			protected ObscuredInt _liveDataId;
			/** difficultyType : 2(Row) - Column */
			protected ObscuredInt _difficultyType;
			/** stamina : 3(Row) - Column */
			protected ObscuredInt _stamina;
			/** speed : 4(Row) - Column */
			protected ObscuredInt _speed;
			/** levelVocal : 5(Row) - Column */
			protected ObscuredInt _levelVocal;
			/** levelDance : 6(Row) - Column */
			protected ObscuredInt _levelDance;
			/** levelVisual : 7(Row) - Column */
			protected ObscuredInt _levelVisual;
			/** rankSCondition : 8(Row) - Column */
			protected ObscuredInt _rankSCondition;
			/** getMoney : 9(Row) - Column */
			protected ObscuredInt _getMoney;
			/** getExp : 10(Row) - Column */
			protected ObscuredInt _getExp;
			/** needParam : 11(Row) - Column */
			protected ObscuredInt _needParam;
			/** getLove : 12(Row) - Column */
			protected ObscuredInt _getLove;
			/** openCategory : 13(Row) - Column */
			protected ObscuredInt _openCategory;
			/** openValue : 14(Row) - Column */
			protected ObscuredInt _openValue;
			/** nextCategory1 : 15(Row) - Column */
			protected ObscuredInt _nextCategory1;
			/** nextValue1 : 16(Row) - Column */
			protected ObscuredInt _nextValue1;
			/** nextCategory2 : 17(Row) - Column */
			protected ObscuredInt _nextCategory2;
			/** nextValue2 : 18(Row) - Column */
			protected ObscuredInt _nextValue2;
			/** nextCategory3 : 19(Row) - Column */
			protected ObscuredInt _nextCategory3;
			/** nextValue3 : 20(Row) - Column */
			protected ObscuredInt _nextValue3;
			/** achievementRewardType : 29(Row) - Column */
			protected ObscuredInt _achievementRewardType;
			/** comboSCondition : 30(Row) - Column */
			protected ObscuredInt _comboSCondition;
			/** comboACondition : 31(Row) - Column */
			protected ObscuredInt _comboACondition;
			/** comboBCondition : 32(Row) - Column */
			protected ObscuredInt _comboBCondition;
			/** comboCCondition : 33(Row) - Column */
			protected ObscuredInt _comboCCondition;
			/** clearSCondition : 34(Row) - Column */
			protected ObscuredInt _clearSCondition;
			/** clearACondition : 35(Row) - Column */
			protected ObscuredInt _clearACondition;
			/** clearBCondition : 36(Row) - Column */
			protected ObscuredInt _clearBCondition;
			/** clearCCondition : 37(Row) - Column */
			protected ObscuredInt _clearCCondition;
			
			/// <summary>
			/// Parses a string row by position. Indexes 0 to 20 fill the first 21 fields and
			/// indexes 29 to 37 fill the rest, so indexes 21 to 28 are not read. The row needs at
			/// least 38 entries, and every entry read must be an integer string, or the indexer or
			/// int.Parse throws.
			/// </summary>
			public LiveDetail(string[] record)
			{
				_id = int.Parse(record[0]);
				_liveDataId = int.Parse(record[1]);
				_difficultyType = int.Parse(record[2]);
				_stamina = int.Parse(record[3]);
				_speed = int.Parse(record[4]);
				_levelVocal = int.Parse(record[5]);
				_levelDance = int.Parse(record[6]);
				_levelVisual = int.Parse(record[7]);
				_rankSCondition = int.Parse(record[8]);
				_getMoney = int.Parse(record[9]);
				_getExp = int.Parse(record[10]);
				_needParam = int.Parse(record[11]);
				_getLove = int.Parse(record[12]);
				_openCategory = int.Parse(record[13]);
				_openValue = int.Parse(record[14]);
				_nextCategory1 = int.Parse(record[15]);
				_nextValue1 = int.Parse(record[16]);
				_nextCategory2 = int.Parse(record[17]);
				_nextValue2 = int.Parse(record[18]);
				_nextCategory3 = int.Parse(record[19]);
				_nextValue3 = int.Parse(record[20]);
				_achievementRewardType = int.Parse(record[29]);
				_comboSCondition = int.Parse(record[30]);
				_comboACondition = int.Parse(record[31]);
				_comboBCondition = int.Parse(record[32]);
				_comboCCondition = int.Parse(record[33]);
				_clearSCondition = int.Parse(record[34]);
				_clearACondition = int.Parse(record[35]);
				_clearBCondition = int.Parse(record[36]);
				_clearCCondition = int.Parse(record[37]);
			}
			
			/// <summary>
			/// Takes the 30 values in field order, and every omitted argument defaults to 0. Both
			/// query paths call it positionally, so the parameter order must stay in step with the
			/// query column order.
			/// </summary>
			public LiveDetail(int id = 0, int liveDataId = 0, int difficultyType = 0, int stamina = 0, int speed = 0, int levelVocal = 0, int levelDance = 0, int levelVisual = 0, int rankSCondition = 0, int getMoney = 0, int getExp = 0, int needParam = 0, int getLove = 0, int openCategory = 0, int openValue = 0, int nextCategory1 = 0, int nextValue1 = 0, int nextCategory2 = 0, int nextValue2 = 0, int nextCategory3 = 0, int nextValue3 = 0, int achievementRewardType = 0, int comboSCondition = 0, int comboACondition = 0, int comboBCondition = 0, int comboCCondition = 0, int clearSCondition = 0, int clearACondition = 0, int clearBCondition = 0, int clearCCondition = 0)
			{
				_id = id;
				_liveDataId = liveDataId;
				_difficultyType = difficultyType;
				_stamina = stamina;
				_speed = speed;
				_levelVocal = levelVocal;
				_levelDance = levelDance;
				_levelVisual = levelVisual;
				_rankSCondition = rankSCondition;
				_getMoney = getMoney;
				_getExp = getExp;
				_needParam = needParam;
				_getLove = getLove;
				_openCategory = openCategory;
				_openValue = openValue;
				_nextCategory1 = nextCategory1;
				_nextValue1 = nextValue1;
				_nextCategory2 = nextCategory2;
				_nextValue2 = nextValue2;
				_nextCategory3 = nextCategory3;
				_nextValue3 = nextValue3;
				_achievementRewardType = achievementRewardType;
				_comboSCondition = comboSCondition;
				_comboACondition = comboACondition;
				_comboBCondition = comboBCondition;
				_comboCCondition = comboCCondition;
				_clearSCondition = clearSCondition;
				_clearACondition = clearACondition;
				_clearBCondition = clearBCondition;
				_clearCCondition = clearCCondition;
			}
			
			/*
	** id
	*/
			public ObscuredInt id
			{
				get { return _id; }
			}
			
			/*
	** liveDataId
	*/
			public ObscuredInt liveDataId
			{
				get { return _liveDataId; }
			}
			
			/*
	** difficultyType
	*/
			public ObscuredInt difficultyType
			{
				get { return _difficultyType; }
			}
			
			/*
	** stamina
	*/
			public ObscuredInt stamina
			{
				get { return _stamina; }
			}
			
			/*
	** speed
	*/
			public ObscuredInt speed
			{
				get { return _speed; }
			}
			
			/*
	** levelVocal
	*/
			public ObscuredInt levelVocal
			{
				get { return _levelVocal; }
			}
			
			/*
	** levelDance
	*/
			public ObscuredInt levelDance
			{
				get { return _levelDance; }
			}
			
			/*
	** levelVisual
	*/
			public ObscuredInt levelVisual
			{
				get { return _levelVisual; }
			}
			
			/*
	** rankSCondition
	*/
			public ObscuredInt rankSCondition
			{
				get { return _rankSCondition; }
			}
			
			/*
	** getMoney
	*/
			public ObscuredInt getMoney
			{
				get { return _getMoney; }
			}
			
			/*
	** getExp
	*/
			public ObscuredInt getExp
			{
				get { return _getExp; }
			}
			
			/*
	** needParam
	*/
			public ObscuredInt needParam
			{
				get { return _needParam; }
			}
			
			/*
	** getLove
	*/
			public ObscuredInt getLove
			{
				get { return _getLove; }
			}
			
			/*
	** openCategory
	*/
			public ObscuredInt openCategory
			{
				get { return _openCategory; }
			}
			
			/*
	** openValue
	*/
			public ObscuredInt openValue
			{
				get { return _openValue; }
			}
			
			/*
	** nextCategory1
	*/
			public ObscuredInt nextCategory1
			{
				get { return _nextCategory1; }
			}
			
			/*
	** nextValue1
	*/
			public ObscuredInt nextValue1
			{
				get { return _nextValue1; }
			}
			
			/*
	** nextCategory2
	*/
			public ObscuredInt nextCategory2
			{
				get { return _nextCategory2; }
			}
			
			/*
	** nextValue2
	*/
			public ObscuredInt nextValue2
			{
				get { return _nextValue2; }
			}
			
			/*
	** nextCategory3
	*/
			public ObscuredInt nextCategory3
			{
				get { return _nextCategory3; }
			}
			
			/*
	** nextValue3
	*/
			public ObscuredInt nextValue3
			{
				get { return _nextValue3; }
			}
			
			/*
	** achievementRewardType
	*/
			public ObscuredInt achievementRewardType
			{
				get { return _achievementRewardType; }
			}
			
			/*
	** comboSCondition
	*/
			public ObscuredInt comboSCondition
			{
				get { return _comboSCondition; }
			}
			
			/*
	** comboACondition
	*/
			public ObscuredInt comboACondition
			{
				get { return _comboACondition; }
			}
			
			/*
	** comboBCondition
	*/
			public ObscuredInt comboBCondition
			{
				get { return _comboBCondition; }
			}
			
			/*
	** comboCCondition
	*/
			public ObscuredInt comboCCondition
			{
				get { return _comboCCondition; }
			}
			
			/*
	** clearSCondition
	*/
			public ObscuredInt clearSCondition
			{
				get { return _clearSCondition; }
			}
			
			/*
	** clearACondition
	*/
			public ObscuredInt clearACondition
			{
				get { return _clearACondition; }
			}
			
			/*
	** clearBCondition
	*/
			public ObscuredInt clearBCondition
			{
				get { return _clearBCondition; }
			}
			
			/*
	** clearCCondition
	*/
			public ObscuredInt clearCCondition
			{
				get { return _clearCCondition; }
			}
			
			/// <summary>
			/// Packs the three next category and value pairs into a three-element array on the
			/// first call and caches it. Later calls return that same array, so a change one caller
			/// makes to its elements is seen by every other caller.
			/// </summary>
			public NextDataInfo[] GetNextInfo()
			{
				if (_nextDataInfo == null)
				{
					// NextDataInfo is a struct, so the new array already holds three default
					// entries whose fields can be assigned in place.
					_nextDataInfo = new NextDataInfo[3];
					_nextDataInfo[0].category = _nextCategory1;
					_nextDataInfo[0].value = _nextValue1;
					_nextDataInfo[1].category = _nextCategory2;
					_nextDataInfo[1].value = _nextValue2;
					_nextDataInfo[2].category = _nextCategory3;
					_nextDataInfo[2].value = _nextValue3;
				}
				return _nextDataInfo;
			}
			
			private NextDataInfo[] _nextDataInfo;
			
			/// <summary>
			/// Returns the combo thresholds ordered from rank C at index 0 up to rank S at index 3.
			/// The array is built once and shared in the same way as GetNextInfo's array.
			/// </summary>
			public ObscuredInt[] GetComboCondition()
			{
				if (_comboCondition == null)
				{
					_comboCondition = new ObscuredInt[4];
					_comboCondition[0] = _comboCCondition;
					_comboCondition[1] = _comboBCondition;
					_comboCondition[2] = _comboACondition;
					_comboCondition[3] = _comboSCondition;
				}
				return _comboCondition;
			}
			
			private ObscuredInt[] _comboCondition;
			
			/// <summary>
			/// Uses the same C-to-S ordering as GetComboCondition, but for the clear thresholds.
			/// </summary>
			public ObscuredInt[] GetClearNumberCondition()
			{
				if (_clearNumberCondition == null)
				{
					_clearNumberCondition = new ObscuredInt[4];
					_clearNumberCondition[0] = _clearCCondition;
					_clearNumberCondition[1] = _clearBCondition;
					_clearNumberCondition[2] = _clearACondition;
					_clearNumberCondition[3] = _clearSCondition;
				}
				return _clearNumberCondition;
			}
			
			private ObscuredInt[] _clearNumberCondition;
			
			/// <summary>
			/// Sum of the three level fields, computed on every read; for example, dance 10, visual
			/// 12 and vocal 8 give 30.
			/// </summary>
			public ObscuredInt totalLevel
			{
				get { return (int)_levelDance + (int)_levelVisual + (int)_levelVocal; }
			}
		}
		
		/// <summary>
		/// One next category and value pair taken from a LiveDetail row by GetNextInfo.
		/// </summary>
		public struct NextDataInfo
		{
			public ObscuredInt category;
			public ObscuredInt value;
		}

		/// <summary>
		/// NextDataInfo.category (the values of ApiDefine.NextDataType)
		/// </summary>
		public enum eNextCategory
		{
			STORY = (int)ApiDefine.NextDataType.STORY,
		}

		/// <summary>
		/// difficultyType (the values of LiveDefine.eLiveDifficulty)
		/// </summary>
		public static class DifficultyType
		{
			public const int DEBUT = (int)LiveDefine.eLiveDifficulty.Debut;
			public const int MASTER_PLUS = (int)LiveDefine.eLiveDifficulty.MasterPlus;
		}

		/// <summary>
		/// Reward type that names a live detail (GameDefine.eRewardType.LiveDetail).
		/// </summary>
		public enum Type
		{
			LIVE_DETAIL = (int)GameDefine.eRewardType.LiveDetail,
		}
	}
	
	// MasterLiveNotesNumber
	// Notes数データ
	public class MasterLiveNotesNumber: AbstractMasterData
	{
		public const string TABLE_NAME = "live_notes_number";
		
		private MasterLiveDatabase _db;
		private bool _loadFromMemory = false;
		private bool _preloaded = false;
		
		/// <summary>
		/// Negative cache of composite keys. It works as in MasterLiveDetail and is likewise kept
		/// through Unload.
		/// </summary>
		private HashSet<ulong> _notFounds;
		/// <summary>
		/// Keyed by a 64-bit value with liveId in the low 32 bits and difficulty in the high 32
		/// bits.
		/// </summary>
		private Dictionary<ulong, LiveNotesNumber> _lazyPrimaryKeyDictionary;
		
		public MasterLiveNotesNumber(MasterLiveDatabase db) : base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<ulong, LiveNotesNumber>();
			_db = db;
		}
		
		/// <summary>
		/// Builds each key from the parsed row the same way GetKey does. A repeated liveId and
		/// difficulty pair makes Add throw.
		/// </summary>
		public MasterLiveNotesNumber(ArrayList list) : base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<ulong, LiveNotesNumber>(list.Count);
			for (int i = 0, j = list.Count; i < j; i++)
			{
				LiveNotesNumber record = new LiveNotesNumber((string[])((ArrayList)list[i]).ToArray(typeof(string)));
				ulong key = (ulong)(int)record.liveId | ((ulong)(int)record.difficulty << 32);
				_lazyPrimaryKeyDictionary.Add(key, record);
			}
			_loadFromMemory = true;
			_preloaded = true;
		}
		
		public Dictionary<ulong, LiveNotesNumber> dictionary
		{
			get
			{
				if (!_preloaded) { _ForcePreloadAllEntries(); }
				return _lazyPrimaryKeyDictionary;
			}
		}
		
		/// <summary>
		/// Packs the pair into a dictionary key. For liveId 5 and difficulty 3, 3 &lt;&lt; 32 is
		/// 12884901888, and OR with 5 gives 12884901893.
		/// </summary>
		public ulong GetKey(int liveId, int difficulty)
		{
			return (ulong)liveId | ((ulong)difficulty << 32);
		}
		
		/// <summary>
		/// Splits a packed key back into its two halves and delegates to the two-argument Get;
		/// 12884901893 yields liveId 5 and difficulty 3.
		/// </summary>
		public LiveNotesNumber Get(ulong key)
		{
			int liveId = (int)(key & 0xffffffff);
			int difficulty = (int)((key >> 32) & 0xffffffff);
			return Get(liveId, difficulty);
		}
		
		public LiveNotesNumber Get(int liveId, int difficulty)
		{
			// Shift binds tighter than OR, so this gives the same key as GetKey without extra
			// parentheses.
			ulong key = (ulong)liveId | (ulong)difficulty << 32;
			LiveNotesNumber record;
			if (!_lazyPrimaryKeyDictionary.TryGetValue(key, out record))
			{
				if (_db == null) { record = null; }
				else if (_notFounds == null || !_notFounds.Contains(key))
				{
					record = _SelectOne(liveId, difficulty);
					if (record == null)
					{
						if (_notFounds == null) { _notFounds = new HashSet<ulong>(); }
						_notFounds.Add(key);
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add(key, record);
					}
				}
			}
			return record;
		}
		
		/// <summary>
		/// Binds liveId to parameter 1 and difficulty to parameter 2. The result row carries only
		/// the note count in column 0, so the key values come from the arguments.
		/// </summary>
		private LiveNotesNumber _SelectOne(int liveId, int difficulty)
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_LiveNotesNumber();
			if (query == null) { return null; }
			if (!query.BindInt(1, liveId)) { return null; }
			if (!query.BindInt(2, difficulty)) { return null; }
				LiveNotesNumber record = null;
			if (query.Step())
			{
				int index_0 = query.GetInt(0);
				record = new LiveNotesNumber(liveId, difficulty, index_0);
			}
			// Resets the shared statement so that it can be bound again on the next lookup.
			query.Reset();
			
			return record;
		}
		
		public override void Unload()
		{
			if (!_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}
		
		/// <summary>
		/// Full-table rows hold liveId, difficulty and note count in columns 0 to 2. As in
		/// MasterLiveDetail, entries already cached win over scanned ones, and the flag is set only
		/// after the scan completes.
		/// </summary>
		private void _ForcePreloadAllEntries()
		{
			using (Sqlite3Plugin.Query query = _db.GetSelectAllQuery_LiveNotesNumber())
			{
				while (query.Step())
				{
					int col_0 = query.GetInt(0);
					int col_1 = query.GetInt(1);
					int col_2 = query.GetInt(2);
					int liveId = col_0;
					int difficulty = col_1;
					ulong key = (ulong)liveId | ((ulong)difficulty << 32);
					LiveNotesNumber record = new LiveNotesNumber(col_0, col_1, col_2);
					if (!_lazyPrimaryKeyDictionary.ContainsKey(key))
					{				
						_lazyPrimaryKeyDictionary.Add(key, record);
					}
				}
			}
			_preloaded = true;
		}
		
		
		/// <summary>
		/// One row giving the note count of one live at one difficulty; liveId and difficulty
		/// together form its key.
		/// </summary>
		public class LiveNotesNumber
		{
			/** liveId : 0(Row) - Column */
			protected ObscuredInt _liveId;
			/** difficulty : 1(Row) - Column */
			protected ObscuredInt _difficulty;
			/** notesNumber : 2(Row) - Column */
			protected ObscuredInt _notesNumber;
			
			/// <summary>
			/// Needs at least three integer strings, in the order liveId, difficulty and note
			/// count.
			/// </summary>
			public LiveNotesNumber(string[] record)
			{
				_liveId = int.Parse(record[0]);
				_difficulty = int.Parse(record[1]);
				_notesNumber = int.Parse(record[2]);
			}
			
			public LiveNotesNumber(int liveId = 0, int difficulty = 0, int notesNumber = 0)
			{
				_liveId = liveId;
				_difficulty = difficulty;
				_notesNumber = notesNumber;
			}
			
			/*
	** liveId
	*/
			public ObscuredInt liveId
			{
				get { return _liveId; }
			}
			
			/*
	** difficulty
	*/
			public ObscuredInt difficulty
			{
				get { return _difficulty; }
			}
			
			/*
	** notesNumber
	*/
			public ObscuredInt notesNumber
			{
				get { return _notesNumber; }
			}
		}
	}
}
