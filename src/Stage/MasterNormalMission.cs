/*
 * Holds the rows of the normal_mission master table as NormalMission objects and answers lookups
 * by id, by step group and step order, and by normal mission id. An instance works in one of two
 * modes. Built from a database, it fetches rows lazily through prepared SQLite queries and caches
 * them by id. Built from an ArrayList, it parses every row up front and answers all lookups by
 * scanning that cache. Every lookup path puts rows into the shared id-keyed dictionary, so a row
 * fetched twice comes back as the same object, and Unload empties the caches only in database
 * mode.
 */
namespace Stage {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	
	public class MasterNormalMission : AbstractMasterData {
		/// <summary>
		/// This class never reads the table name itself; every query comes from the
		/// MasterMissionDatabase getters.
		/// </summary>
		public const string TABLE_NAME = "normal_mission";

		/// <summary>
		/// One row of the table. Fields are set only in the constructors and exposed through
		/// getter-only properties, and each int or string is stored in its obscured type through
		/// implicit conversion.
		/// </summary>
		public class NormalMission {
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _normalMissionId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _discription;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _discriptionDetail;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _dispOrder;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _stepGroupId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _stepOrder;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _conditionType;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _conditionValue1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _conditionValue2;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardType;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _rewardNum;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue1;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue2;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _addValue3;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _messageId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _startDate;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _endDate;
			/// <summary>
			/// Parses a row given as 19 strings in column order, from id at index 0 to endDate at
			/// index 18. int.Parse throws on text that is not an integer, and a shorter array
			/// throws IndexOutOfRangeException, so one bad record stops the whole in-memory load.
			/// </summary>
			public NormalMission( string[] record ) {
				this._id = int.Parse( record[0] );
				this._normalMissionId = int.Parse( record[1] );
				this._discription = record[2];
				this._discriptionDetail = record[3];
				this._dispOrder = int.Parse( record[4] );
				this._stepGroupId = int.Parse( record[5] );
				this._stepOrder = int.Parse( record[6] );
				this._conditionType = int.Parse( record[7] );
				this._conditionValue1 = int.Parse( record[8] );
				this._conditionValue2 = int.Parse( record[9] );
				this._rewardType = int.Parse( record[10] );
				this._rewardId = int.Parse( record[11] );
				this._rewardNum = int.Parse( record[12] );
				this._addValue1 = int.Parse( record[13] );
				this._addValue2 = int.Parse( record[14] );
				this._addValue3 = int.Parse( record[15] );
				this._messageId = int.Parse( record[16] );
				this._startDate = record[17];
				this._endDate = record[18];
			}
			
			/// <summary>
			/// Builds a row from values that are already typed. Every database path uses this
			/// overload, and any omitted argument defaults to zero or an empty string.
			/// </summary>
			public NormalMission( int id = 0, int normalMissionId = 0, string discription = "", string discriptionDetail = "", int dispOrder = 0, int stepGroupId = 0, int stepOrder = 0, int conditionType = 0, int conditionValue1 = 0, int conditionValue2 = 0, int rewardType = 0, int rewardId = 0, int rewardNum = 0, int addValue1 = 0, int addValue2 = 0, int addValue3 = 0, int messageId = 0, string startDate = "", string endDate = "" ) {
				this._id = id;
				this._normalMissionId = normalMissionId;
				this._discription = discription;
				this._discriptionDetail = discriptionDetail;
				this._dispOrder = dispOrder;
				this._stepGroupId = stepGroupId;
				this._stepOrder = stepOrder;
				this._conditionType = conditionType;
				this._conditionValue1 = conditionValue1;
				this._conditionValue2 = conditionValue2;
				this._rewardType = rewardType;
				this._rewardId = rewardId;
				this._rewardNum = rewardNum;
				this._addValue1 = addValue1;
				this._addValue2 = addValue2;
				this._addValue3 = addValue3;
				this._messageId = messageId;
				this._startDate = startDate;
				this._endDate = endDate;
			}
			
			/// <summary>
			/// Getters return the obscured value itself; the lookups below compare it with plain
			/// ints through its conversion.
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id{
				get{ return this._id; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt normalMissionId{
				get{ return this._normalMissionId; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString discription{
				get{ return this._discription; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString discriptionDetail{
				get{ return this._discriptionDetail; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt dispOrder{
				get{ return this._dispOrder; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt stepGroupId{
				get{ return this._stepGroupId; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt stepOrder{
				get{ return this._stepOrder; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt conditionType{
				get{ return this._conditionType; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt conditionValue1{
				get{ return this._conditionValue1; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt conditionValue2{
				get{ return this._conditionValue2; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardType{
				get{ return this._rewardType; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardId{
				get{ return this._rewardId; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardNum{
				get{ return this._rewardNum; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue1{
				get{ return this._addValue1; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue2{
				get{ return this._addValue2; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt addValue3{
				get{ return this._addValue3; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt messageId{
				get{ return this._messageId; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString startDate{
				get{ return this._startDate; }
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString endDate{
				get{ return this._endDate; }
			}

		}
		
		/// <summary>
		/// This is null only when the instance was built from an ArrayList. The public lookups
		/// check it before any method that dereferences it.
		/// </summary>
		private MasterMissionDatabase _db;
		
		/// <summary>
		/// Set only by the ArrayList constructor: the id dictionary then holds every row and is the
		/// only source.
		/// </summary>
		private bool _loadFromMemory;
		/// <summary>
		/// True when the id dictionary holds the whole table. It starts true in memory mode, is set
		/// by _ForcePreloadAllEntries and is cleared by Unload.
		/// </summary>
		private bool _preloaded;
		/// <summary>
		/// Ids that Get found absent from the database. The set is created on the first miss and
		/// lets repeated misses skip the query.
		/// </summary>
		private HashSet<int> _notFounds;
		/// <summary>
		/// Every row fetched so far, keyed by id, shared by all lookup paths so that each id maps
		/// to a single object.
		/// </summary>
		private Dictionary<int, NormalMission> _lazyPrimaryKeyDictionary;
		/// <summary>
		/// Lists keyed by normalMissionId, empty lists included, filled by
		/// GetListWithNormalMissionId.
		/// </summary>
		private Dictionary<int, List<NormalMission>> _dictionaryWithNormalMissionId;

		/// <summary>
		/// Database mode starts with empty caches and _preloaded false, so a row is read only when
		/// something asks for it.
		/// </summary>
		public MasterNormalMission( MasterMissionDatabase db ) : base( db ) {
			this._lazyPrimaryKeyDictionary = new Dictionary<int, NormalMission>();
			this._dictionaryWithNormalMissionId = new Dictionary<int, List<NormalMission>>();
			this._db = db;
		}
		
		/// <summary>
		/// Each element of list must be an ArrayList of strings, which is turned into a string
		/// array for the parsing constructor. Dictionary.Add throws on a repeated id, and _db stays
		/// null, which sends every lookup to the in-memory scans.
		/// </summary>
		public MasterNormalMission( ArrayList list ) : base( list ) {
			this._lazyPrimaryKeyDictionary = new Dictionary<int, NormalMission>( list.Count );
			this._dictionaryWithNormalMissionId = new Dictionary<int, List<NormalMission>>();
			for ( int i = 0, count = list.Count; i < count; i++ ) {
				NormalMission record = new NormalMission( (string[])( (ArrayList)list[i] ).ToArray( typeof(string) ) );
				int key = record.id;
				this._lazyPrimaryKeyDictionary.Add( key, record );
			}
			this._loadFromMemory = true;
			this._preloaded = true;
		}
		
		/// <summary>
		/// In database mode the first access reads every row, and rows already cached keep their
		/// instance. The live dictionary is returned, not a copy.
		/// </summary>
		public Dictionary<int, NormalMission> dictionary{
			get {
				if ( !this._preloaded ) {
					this._ForcePreloadAllEntries();
				}
				return this._lazyPrimaryKeyDictionary;
			}
		}
		
		/// <summary>
		/// Checks the cache first, then the database. For example, if Get(7) finds no row, 7 goes
		/// into _notFounds, and a second Get(7) skips the query and returns the null left by
		/// TryGetValue. In memory mode a cache miss is final.
		/// </summary>
		public NormalMission Get( int id ) {
			int key = id;
			NormalMission result;
			if ( !this._lazyPrimaryKeyDictionary.TryGetValue( key, out result ) ) {
				if ( this._db == null ) {
					result = null;
				} else if ( this._notFounds == null || !this._notFounds.Contains( key ) ) {
					result = this._SelectOne( id );
					if ( result == null ) {
						// 存在しないことが確定したキーをキャッシュしておく.
						if ( this._notFounds == null ) {
							this._notFounds = new HashSet<int>();
						}
						this._notFounds.Add( key );
					} else {
						this._lazyPrimaryKeyDictionary.Add( key, result );
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Binds id to parameter 1. The selected columns leave id out, so column 0 is
		/// normalMissionId and the id argument fills the first constructor slot. Returns null if
		/// the query is unavailable, the bind fails or no row matches.
		/// </summary>
		private NormalMission _SelectOne( int id ) {
			Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQuery_NormalMission();
			if ( query == null ) {
				return null;
			}
			if ( !query.BindInt( 1, id ) ) {
				return null;
			}
			NormalMission result = null;
			if ( query.Step() ) {
				int _normalMissionId = query.GetInt( 0 );
				string _discription = query.GetText( 1 );
				string _discriptionDetail = query.GetText( 2 );
				int _dispOrder = query.GetInt( 3 );
				int _stepGroupId = query.GetInt( 4 );
				int _stepOrder = query.GetInt( 5 );
				int _conditionType = query.GetInt( 6 );
				int _conditionValue1 = query.GetInt( 7 );
				int _conditionValue2 = query.GetInt( 8 );
				int _rewardType = query.GetInt( 9 );
				int _rewardId = query.GetInt( 10 );
				int _rewardNum = query.GetInt( 11 );
				int _addValue1 = query.GetInt( 12 );
				int _addValue2 = query.GetInt( 13 );
				int _addValue3 = query.GetInt( 14 );
				int _messageId = query.GetInt( 15 );
				string _startDate = query.GetText( 16 );
				string _endDate = query.GetText( 17 );
				result = new NormalMission( id, _normalMissionId, _discription, _discriptionDetail, _dispOrder, _stepGroupId, _stepOrder, _conditionType, _conditionValue1, _conditionValue2, _rewardType, _rewardId, _rewardNum, _addValue1, _addValue2, _addValue3, _messageId, _startDate, _endDate );
			}
			// Resetting after the step lets the same prepared query be bound and run again on the
			// next call.
			query.Reset();
			return result;
		}
		
		/// <summary>
		/// Memory mode returns the first match in dictionary enumeration order, or null. Database
		/// mode always runs the indexed query, because no cache is keyed by this pair. It then
		/// swaps in the cached object for that id when one exists, and misses are not recorded.
		/// </summary>
		public NormalMission GetWithStepGroupIdAndStepOrder( int stepGroupId, int stepOrder ) {
			NormalMission result;
			if ( this._db == null ) {
				result = null;
				if ( this._loadFromMemory ) {
					foreach ( var item in this._lazyPrimaryKeyDictionary ) {
						if ( item.Value.stepGroupId == stepGroupId && item.Value.stepOrder == stepOrder ) {
							return item.Value;
						}
					}
				}
			} else {
				result = this._SelectWithStepGroupIdAndStepOrder( stepGroupId, stepOrder );
				if ( result != null ) {
					int primaryKey = result.id;
					if ( this._lazyPrimaryKeyDictionary.ContainsKey( primaryKey ) ) {
						result = this._lazyPrimaryKeyDictionary[primaryKey];
					} else {
						this._lazyPrimaryKeyDictionary.Add( primaryKey, result );
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Binds stepGroupId to parameter 1 and stepOrder to parameter 2, and reads only the first
		/// row returned.
		/// </summary>
		private NormalMission _SelectWithStepGroupIdAndStepOrder( int stepGroupId, int stepOrder ) {
			Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_NormalMission_StepGroupId_StepOrder();
			if ( query == null ) {
				return null;
			}
			if ( !query.BindInt( 1, stepGroupId ) ) {
				return null;
			}
			if ( !query.BindInt( 2, stepOrder ) ) {
				return null;
			}
			NormalMission result = null;
			if ( query.Step() ) {
				result = this._CreateOrmByQueryResultWithStepGroupIdAndStepOrder( query, stepGroupId, stepOrder );
			}
			query.Reset();
			return result;
		}
		
		/// <summary>
		/// This query's columns leave out stepGroupId and stepOrder, so the later columns shift
		/// down: column 4 is dispOrder and column 5 is conditionType. The two omitted values come
		/// from the arguments the query matched on.
		/// </summary>
		private NormalMission _CreateOrmByQueryResultWithStepGroupIdAndStepOrder( Sqlite3Plugin.PreparedQuery query, int stepGroupId, int stepOrder ) {
			int _id = query.GetInt( 0 );
			int _normalMissionId = query.GetInt( 1 );
			string _discription = query.GetText( 2 );
			string _discriptionDetail = query.GetText( 3 );
			int _dispOrder = query.GetInt( 4 );
			int _conditionType = query.GetInt( 5 );
			int _conditionValue1 = query.GetInt( 6 );
			int _conditionValue2 = query.GetInt( 7 );
			int _rewardType = query.GetInt( 8 );
			int _rewardId = query.GetInt( 9 );
			int _rewardNum = query.GetInt( 10 );
			int _addValue1 = query.GetInt( 11 );
			int _addValue2 = query.GetInt( 12 );
			int _addValue3 = query.GetInt( 13 );
			int _messageId = query.GetInt( 14 );
			string _startDate = query.GetText( 15 );
			string _endDate = query.GetText( 16 );
			return new NormalMission( _id, _normalMissionId, _discription, _discriptionDetail, _dispOrder, stepGroupId, stepOrder, _conditionType, _conditionValue1, _conditionValue2, _rewardType, _rewardId, _rewardNum, _addValue1, _addValue2, _addValue3, _messageId, _startDate, _endDate );
		}
		
		/// <summary>
		/// Follows the same pattern as the step lookup, but returns only the first row even when
		/// several rows share the normalMissionId. GetListWithNormalMissionId returns all of them.
		/// </summary>
		public NormalMission GetWithNormalMissionId( int normalMissionId ) {
			NormalMission result;
			if ( this._db == null ) {
				result = null;
				if ( this._loadFromMemory ) {
					foreach ( var item in this._lazyPrimaryKeyDictionary ) {
						if ( item.Value.normalMissionId == normalMissionId ) {
							return item.Value;
						}
					}
				}
			} else {
				result = this._SelectWithNormalMissionId( normalMissionId );
				if ( result != null ) {
					int primaryKey = result.id;
					if ( this._lazyPrimaryKeyDictionary.ContainsKey( primaryKey ) ) {
						result = this._lazyPrimaryKeyDictionary[primaryKey];
					} else {
						this._lazyPrimaryKeyDictionary.Add( primaryKey, result );
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Uses the same prepared query as _ListSelectWithNormalMissionId, so the Reset below
		/// readies it for either caller.
		/// </summary>
		private NormalMission _SelectWithNormalMissionId( int normalMissionId ) {
			Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_NormalMission_NormalMissionId();
			if ( query == null ) {
				return null;
			}
			if ( !query.BindInt( 1, normalMissionId ) ) {
				return null;
			}
			NormalMission result = null;
			if ( query.Step() ) {
				result = this._CreateOrmByQueryResultWithNormalMissionId( query, normalMissionId );
			}
			query.Reset();
			return result;
		}
		
		/// <summary>
		/// Each normalMissionId is read once until Unload, even when nothing matches. For example,
		/// if rows 10 and 11 match and Get(10) already cached row 10, the list holds that object
		/// plus a new one for 11. The next call returns the same list object without a query. A
		/// null from the query helper is returned uncached, so the next call tries again.
		/// </summary>
		public List<NormalMission> GetListWithNormalMissionId( int normalMissionId ) {
			int key = normalMissionId;
			if ( !this._dictionaryWithNormalMissionId.ContainsKey( key ) ) {
				if ( this._loadFromMemory ) {
					List<NormalMission> cache = new List<NormalMission>();
					foreach ( var item in this._lazyPrimaryKeyDictionary ) {
						if ( item.Value.normalMissionId == normalMissionId ) {
							cache.Add( item.Value );
						}
					}
					this._dictionaryWithNormalMissionId.Add( key, cache );
				} else {
					List<NormalMission> list = this._ListSelectWithNormalMissionId( normalMissionId );
					if ( list == null ) {
						return null;
					}
					this._dictionaryWithNormalMissionId.Add( key, list );
				}
			}
			return this._dictionaryWithNormalMissionId[key];
		}
		
		/// <summary>
		/// Turns both failure and an empty match into null, so any non-null result holds at least
		/// one row.
		/// </summary>
		public List<NormalMission> MaybeListWithNormalMissionId( int normalMissionId ) {
			List<NormalMission> result = this.GetListWithNormalMissionId( normalMissionId );
			return result != null && result.Count > 0 ? result : null;
		}
		
		/// <summary>
		/// Reads every matching row. Each row is replaced by the cached object for its id when one
		/// exists, and is otherwise added to the cache.
		/// </summary>
		private List<NormalMission> _ListSelectWithNormalMissionId( int normalMissionId ) {
			List<NormalMission> resultList = new List<NormalMission>();
			Sqlite3Plugin.PreparedQuery query = this._db.GetSelectQueryWithIndex_NormalMission_NormalMissionId();
			if ( query == null ) {
				return null;
			}
			if ( !query.BindInt( 1, normalMissionId ) ) {
				return null;
			}
			while ( query.Step() ) {
				NormalMission result = this._CreateOrmByQueryResultWithNormalMissionId( query, normalMissionId );
				int primaryKey = result.id;
				if ( this._lazyPrimaryKeyDictionary.ContainsKey( primaryKey ) ) {
					result = this._lazyPrimaryKeyDictionary[primaryKey];
				} else {
					this._lazyPrimaryKeyDictionary.Add( primaryKey, result );
				}
				resultList.Add( result );
			}
			query.Reset();
			return resultList;
		}
		
		/// <summary>
		/// This query's columns leave out normalMissionId, so column 0 is id and column 1 is the
		/// first description text. The omitted value comes from the argument.
		/// </summary>
		private NormalMission _CreateOrmByQueryResultWithNormalMissionId( Sqlite3Plugin.PreparedQuery query, int normalMissionId ) {
			int _id = query.GetInt( 0 );
			string _discription = query.GetText( 1 );
			string _discriptionDetail = query.GetText( 2 );
			int _dispOrder = query.GetInt( 3 );
			int _stepGroupId = query.GetInt( 4 );
			int _stepOrder = query.GetInt( 5 );
			int _conditionType = query.GetInt( 6 );
			int _conditionValue1 = query.GetInt( 7 );
			int _conditionValue2 = query.GetInt( 8 );
			int _rewardType = query.GetInt( 9 );
			int _rewardId = query.GetInt( 10 );
			int _rewardNum = query.GetInt( 11 );
			int _addValue1 = query.GetInt( 12 );
			int _addValue2 = query.GetInt( 13 );
			int _addValue3 = query.GetInt( 14 );
			int _messageId = query.GetInt( 15 );
			string _startDate = query.GetText( 16 );
			string _endDate = query.GetText( 17 );
			return new NormalMission( _id, normalMissionId, _discription, _discriptionDetail, _dispOrder, _stepGroupId, _stepOrder, _conditionType, _conditionValue1, _conditionValue2, _rewardType, _rewardId, _rewardNum, _addValue1, _addValue2, _addValue3, _messageId, _startDate, _endDate );
		}
		
		/// <summary>
		/// In database mode this drops both caches and clears _preloaded, so rows are read again on
		/// demand; _notFounds is kept. In memory mode nothing is cleared, since the parsed rows
		/// could not be reloaded without a database.
		/// </summary>
		public override void Unload() {
			if ( !this._loadFromMemory ) {
				this._lazyPrimaryKeyDictionary.Clear();
				this._dictionaryWithNormalMissionId.Clear();
				this._preloaded = false;
			}
		}
		
		/// <summary>
		/// Reads every column in the same order as the string-array constructor. Rows whose id is
		/// already cached are skipped, so existing objects stay shared. The per-mission-id lists
		/// are not filled here.
		/// </summary>
		private void _ForcePreloadAllEntries() {
			// The select-all query is disposed at the end of the using block, unlike the prepared
			// queries, which are only reset.
			using ( Sqlite3Plugin.Query query = this._db.GetSelectAllQuery_NormalMission() ) {
				while ( query.Step() ) {
					int _id = query.GetInt( 0 );
					int _normalMissionId = query.GetInt( 1 );
					string _discription = query.GetText( 2 );
					string _discriptionDetail = query.GetText( 3 );
					int _dispOrder = query.GetInt( 4 );
					int _stepGroupId = query.GetInt( 5 );
					int _stepOrder = query.GetInt( 6 );
					int _conditionType = query.GetInt( 7 );
					int _conditionValue1 = query.GetInt( 8 );
					int _conditionValue2 = query.GetInt( 9 );
					int _rewardType = query.GetInt( 10 );
					int _rewardId = query.GetInt( 11 );
					int _rewardNum = query.GetInt( 12 );
					int _addValue1 = query.GetInt( 13 );
					int _addValue2 = query.GetInt( 14 );
					int _addValue3 = query.GetInt( 15 );
					int _messageId = query.GetInt( 16 );
					string _startDate = query.GetText( 17 );
					string _endDate = query.GetText( 18 );
					int key = _id;
					NormalMission value = new NormalMission( _id, _normalMissionId, _discription, _discriptionDetail, _dispOrder, _stepGroupId, _stepOrder, _conditionType, _conditionValue1, _conditionValue2, _rewardType, _rewardId, _rewardNum, _addValue1, _addValue2, _addValue3, _messageId, _startDate, _endDate );
					if ( !this._lazyPrimaryKeyDictionary.ContainsKey( key ) ) {
						this._lazyPrimaryKeyDictionary.Add( key, value );
					}
				}
			}
			// Set only after the loop finishes, so a read that throws leaves the table marked as
			// not fully loaded.
			this._preloaded = true;
		}

	}
}
