/*
 * Looks up medley vibration rank rows by id or by event and difficulty, reading from SQLite on
 * demand or from rows already loaded in memory. With a database, each id lookup caches the row it
 * reads, and ids that returned no row are remembered so they are not queried again. Group queries
 * store their sorted lists under a combined key. Rows from the group queries are shared with the
 * id cache, so the same id gives back the same object. The encore helpers scan a group list for
 * the entry with the lowest scoreRank.
 */
using System.Collections.Generic;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterMedleyVibrationRank : AbstractMasterData
	{
		/// <summary>
		/// Table name for the medley_vibration_rank rows.
		/// </summary>
		public const string TABLE_NAME = "medley_vibration_rank";

		/* Variables for Cache - Do not use directly */
		private MasterMedleyDatabase _db;
		/// <summary>
		/// Set only by the ArrayList constructor: every row is already in memory, no database is
		/// used, and Unload keeps the data.
		/// </summary>
		private bool _loadFromMemory = false;
		/// <summary>
		/// True once the dictionary holds every row, so the dictionary property does not reload the
		/// table.
		/// </summary>
		private bool _preloaded = false;
		/// <summary>
		/// Ids that a database lookup found missing, created on the first miss.
		/// </summary>
		private HashSet<int> _notFounds;
		private Dictionary<int, MedleyVibrationRank> _lazyPrimaryKeyDictionary;
		/// <summary>
		/// Sorted lists keyed by eventId in the low 32 bits and difficultyType in the bits above
		/// them.
		/// </summary>
		private Dictionary<ulong, List<MedleyVibrationRank>> _dictionaryWithEventIdAndDifficultyType;

		public MasterMedleyVibrationRank( MasterMedleyDatabase db )
			: base( db )
		{
			this._lazyPrimaryKeyDictionary = new Dictionary<int, MedleyVibrationRank>();
			this._dictionaryWithEventIdAndDifficultyType = new Dictionary<ulong, List<MedleyVibrationRank>>() ;
			this._db = db;
		}

		/// <summary>
		/// Each item of list must itself be an ArrayList of strings in column order. A repeated id
		/// makes Dictionary.Add throw.
		/// </summary>
		public MasterMedleyVibrationRank( System.Collections.ArrayList list )
			: base( list )
		{
			this._lazyPrimaryKeyDictionary = new Dictionary<int, MedleyVibrationRank>( list.Count );
			this._dictionaryWithEventIdAndDifficultyType = new Dictionary<ulong, List<MedleyVibrationRank>>();

			for( int i = 0, count = list.Count ; i < count ; ++i )
			{
				var orm = new MedleyVibrationRank( ( string[] )( ( System.Collections.ArrayList )list[ i ] ).ToArray( typeof( string ) ) );
				var key = ( int )orm.id;
				_lazyPrimaryKeyDictionary.Add( key, orm );
			}
			_loadFromMemory = true;
			// Every row is loaded here, so the dictionary property never needs the database, which
			// is null for this instance.
			_preloaded = true;
		}

		/// <summary>
		/// With a database, the first read loads the whole table into the id cache, keeping any
		/// objects already cached.
		/// </summary>
		public Dictionary<int, MedleyVibrationRank> dictionary
		{
			get
			{
				if( !_preloaded )
				{
				    _ForcePreloadAllEntries();
				}

				return this._lazyPrimaryKeyDictionary;
			}
		}

		/* GetByPrimaryKey - returns null if not found */
		public MedleyVibrationRank Get( int id )
		{
			int key = id;
			MedleyVibrationRank value = null;
			if( !_lazyPrimaryKeyDictionary.TryGetValue( key, out value ) )
			{
				if( _db != null )
				{
					if( _notFounds != null && _notFounds.Contains( key ) )
					{
					// not found before, skip
					}
					else
					{
						value = _SelectOne( id );
						if( value == null )
						{
							if( _notFounds == null )
							{
								_notFounds = new HashSet<int>();
							}
							_notFounds.Add( key );
						}
						else
						{
							_lazyPrimaryKeyDictionary.Add( key, value );
						}
					}
				}
			}
			return value;
		}

		/// <summary>
		/// The id is the bound parameter. The result columns start at eventId, so index 0 is
		/// eventId, not id.
		/// </summary>
		private MedleyVibrationRank _SelectOne( int id )
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_MedleyVibrationRank();
			if( query == null )
			{
				return null;
			}
			if( !query.BindInt( 1, id ) )
			{
				return null;
			}
			MedleyVibrationRank result = null;
			if( query.Step() )
			{
				int _eventId = query.GetInt( 0 );
				byte _difficultyType = ( byte )query.GetInt( 1 );
				int _scoreRank = query.GetInt( 2 );
				int _encoreType = query.GetInt( 3 );
				int _vibrationMin = query.GetInt( 4 );
				result = new MedleyVibrationRank( id, _eventId, _difficultyType, _scoreRank, _encoreType, _vibrationMin );
			}
			// Reset lets the prepared query be bound and stepped again on the next call.
			query.Reset();
			return result;
		}

		/// <summary>
		/// With a database, only the first row is read, and an already cached object with the same
		/// id is returned instead of the new one. In memory, the first match met while walking the
		/// dictionary is returned.
		/// </summary>
		public MedleyVibrationRank GetWithEventIdAndDifficultyTypeOrderByIdAsc( int eventId, byte difficultyType )
		{
			MedleyVibrationRank result;
			if( _db == null )
			{
				result = null;
				if( _loadFromMemory )
				{
					foreach( KeyValuePair<int, MedleyVibrationRank> kvp in _lazyPrimaryKeyDictionary )
					{
						if( ( int )kvp.Value.eventId == eventId && ( byte )kvp.Value.difficultyType == difficultyType )
						{
							return kvp.Value;
						}
					}
				}
			}
			else
			{
				result = _SelectWithEventIdAndDifficultyTypeOrderByIdAsc( eventId, difficultyType );
				if( result != null )
				{
					var key = ( int )result.id;
					if( _lazyPrimaryKeyDictionary.ContainsKey( key ) )
					{
						result = _lazyPrimaryKeyDictionary[ key ];
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add( key, result );
					}
				}
			}
			return result;
		}

		/// <summary>
		/// This shares its prepared query with the list version. Stepping once reads only the top
		/// row.
		/// </summary>
		private MedleyVibrationRank _SelectWithEventIdAndDifficultyTypeOrderByIdAsc( int eventId, byte difficultyType )
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_MedleyVibrationRank_EventId_DifficultyType();
			if( query == null )
			{
				return null;
			}
			if( !query.BindInt( 1, eventId ) )
			{
				return null;
			}
			if( !query.BindInt( 2, ( int )difficultyType ) )
			{
				return null;
			}
			MedleyVibrationRank result = null;
			if( query.Step() )
			{
				result = _CreateOrmByQueryResultWithEventIdAndDifficultyTypeOrderByIdAsc( query, eventId, difficultyType );
			}
			query.Reset();
			return result;
		}
		public List<MedleyVibrationRank> GetListWithEventIdAndDifficultyTypeOrderByIdAsc( int eventId, byte difficultyType )
		{
			// For example, eventId 5 and difficultyType 2 give 2 << 32 | 5 = 8589934597.
			var groupKey = ( ulong )eventId | ( ( ulong )( difficultyType ) << 32);

			if( !_dictionaryWithEventIdAndDifficultyType.ContainsKey( groupKey ) )
			{
				// The in-memory path filters every row and sorts by id, so an empty list is cached
				// when nothing matches.
				if( _loadFromMemory )
				{
					var listForAdd = new List<MedleyVibrationRank>( );
					foreach( KeyValuePair<int, MedleyVibrationRank> kvp in _lazyPrimaryKeyDictionary )
					{
						if( ( int )kvp.Value.eventId == eventId && ( byte )kvp.Value.difficultyType == difficultyType )
						{
							listForAdd.Add( kvp.Value );
						}
					}
					// The comparison x.id - y.id puts lower ids first.
					listForAdd.Sort(delegate (MedleyVibrationRank x, MedleyVibrationRank y){return (int)x.id- (int)y.id;});
					_dictionaryWithEventIdAndDifficultyType.Add( groupKey, listForAdd );
				}
				else
				{
					// A null from a failed query is not cached, so a later call tries the query
					// again.
					var listFromDb = _ListSelectWithEventIdAndDifficultyTypeOrderByIdAsc( eventId, difficultyType );
					if( listFromDb == null )
					{
						return null;
					}
					// An empty list from a successful query is cached, so an empty group is not
					// queried again.
					_dictionaryWithEventIdAndDifficultyType.Add( groupKey, listFromDb );
				}
			}
			return _dictionaryWithEventIdAndDifficultyType[ groupKey ];
		}

		/// <summary>
		/// Folds both a failed query and an empty group into null, so callers test only for null.
		/// </summary>
		public List<MedleyVibrationRank> MaybeListWithEventIdAndDifficultyTypeOrderByIdAsc( int eventId, byte difficultyType )
		{
			var list = GetListWithEventIdAndDifficultyTypeOrderByIdAsc(eventId, difficultyType);
			return (list != null && list.Count > 0 ? list : null);
		}

		/// <summary>
		/// Each row goes through the id cache first, so the list holds the same objects that Get
		/// returns.
		/// </summary>
		private List<MedleyVibrationRank> _ListSelectWithEventIdAndDifficultyTypeOrderByIdAsc( int eventId, byte difficultyType )
		{
			var result = new List<MedleyVibrationRank>( );
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQueryWithIndex_MedleyVibrationRank_EventId_DifficultyType();
			if( query == null )
			{
				return null;
			}
			if( !query.BindInt( 1, eventId ) )
			{
				return null;
			}
			if( !query.BindInt( 2, ( int )difficultyType ) )
			{
				return null;
			}
			while( query.Step() )
			{
				var orm = _CreateOrmByQueryResultWithEventIdAndDifficultyTypeOrderByIdAsc( query, eventId, difficultyType );
				var key = ( int )orm.id;
				if( _lazyPrimaryKeyDictionary.ContainsKey( key ) )
				{
					orm = _lazyPrimaryKeyDictionary[ key ];
				}
				else
				{
					_lazyPrimaryKeyDictionary.Add( key, orm );
				}
				result.Add(orm);
			}
			query.Reset();
			return result;
		}

		/// <summary>
		/// The index query gives only id, scoreRank, encoreType and vibrationMin. eventId and
		/// difficultyType come from the bound arguments.
		/// </summary>
		private MedleyVibrationRank _CreateOrmByQueryResultWithEventIdAndDifficultyTypeOrderByIdAsc( Sqlite3Plugin.PreparedQuery query, int eventId, byte difficultyType )
		{
			int _id = query.GetInt( 0 );
			int _scoreRank = query.GetInt( 1 );
			int _encoreType = query.GetInt( 2 );
			int _vibrationMin = query.GetInt( 3 );
			var orm = new MedleyVibrationRank( _id, eventId, difficultyType, _scoreRank, _encoreType, _vibrationMin );
			return orm;
		}

		/// <summary>
		/// Only database-backed data is cleared, because it can be read again. The in-memory rows
		/// have no other source.
		/// </summary>
		public override void Unload()
		{
			if( !_loadFromMemory )
			{
				_lazyPrimaryKeyDictionary.Clear();
				_dictionaryWithEventIdAndDifficultyType.Clear();
				_preloaded = false;
			}
		}
		private void _ForcePreloadAllEntries()
		{
			// The using block disposes the query once every row has been stepped through.
			using(Sqlite3Plugin.Query query = _db.GetSelectAllQuery_MedleyVibrationRank())
			{
				while( query.Step() )
				{
					int _id = query.GetInt( 0 );
					int _eventId = query.GetInt( 1 );
					byte _difficultyType = ( byte )query.GetInt( 2 );
					int _scoreRank = query.GetInt( 3 );
					int _encoreType = query.GetInt( 4 );
					int _vibrationMin = query.GetInt( 5 );
					var key = _id;
					var value = new MedleyVibrationRank( _id, _eventId, _difficultyType, _scoreRank, _encoreType, _vibrationMin );
					// Existing entries are kept, so objects already given to callers stay the
					// cached ones.
					if( !_lazyPrimaryKeyDictionary.ContainsKey( key ) )
					{
						_lazyPrimaryKeyDictionary.Add( key, value );
					}
				}
			}
			_preloaded = true;
		}

		/// <summary>
		/// Picks the entry with a nonzero encoreType and the smallest scoreRank. On a tie, the
		/// first one in list order stays. For example, rows (scoreRank 3, encore 1), (1, 0) and (2,
		/// 2) give the row with scoreRank 2.
		/// </summary>
		public MedleyVibrationRank GetEncoreMedleyVibrationRank( int eventId, int difficulty )
		{
			MedleyVibrationRank ret = null;
			List<MedleyVibrationRank> list = GetListWithEventIdAndDifficultyTypeOrderByIdAsc( eventId,(byte)difficulty );
			foreach( MedleyVibrationRank mvr in list )
			{
				if( (int)mvr.encoreType != 0 )
				{
					if( ret == null ) 
					{
						ret = mvr;
					}
					else
					{
						if( (int)mvr.scoreRank < (int)ret.scoreRank )
						{
							ret = mvr;
						}
					}
				}	
			}
			return ret;
		}

		/// <summary>
		/// Same selection as GetEncoreMedleyVibrationRank, but only rows with encoreType 2 count.
		/// </summary>
		public MedleyVibrationRank GetSpecialEncoreMedleyVibrationRank( int eventId, int difficulty )
		{
			MedleyVibrationRank ret = null;
			List<MedleyVibrationRank> list = GetListWithEventIdAndDifficultyTypeOrderByIdAsc( eventId,(byte)difficulty );
			foreach( MedleyVibrationRank mvr in list )
			{
				if( (int)mvr.encoreType == 2 )
				{
					if( ret == null ) 
					{
						ret = mvr;
					}
					else
					{
						if( (int)mvr.scoreRank < (int)ret.scoreRank )
						{
							ret = mvr;
						}
					}
				}	
			}
			return ret;
		}

		/// <summary>
		/// One row, with every field held as an Anti-Cheat Toolkit obscured value and exposed
		/// read-only.
		/// </summary>
		public class MedleyVibrationRank
		{
			protected ObscuredInt _id;
			protected ObscuredInt _eventId;
			protected ObscuredByte _difficultyType;
			protected ObscuredInt _scoreRank;
			protected ObscuredInt _encoreType;
			protected ObscuredInt _vibrationMin;

			/// <summary>
			/// Parses the six columns by position. A non-numeric field throws FormatException, and
			/// a difficultyType outside 0–255 throws OverflowException.
			/// </summary>
			public MedleyVibrationRank( string[] record )
			{
				_id					= (ObscuredInt)(int.Parse( record[ 0 ] ));
				_eventId					= (ObscuredInt)(int.Parse( record[ 1 ] ));
				_difficultyType					= (ObscuredByte)(byte.Parse( record[ 2 ] ));
				_scoreRank			= (ObscuredInt)(int.Parse( record[ 3 ] ));
				_encoreType			= (ObscuredInt)(int.Parse( record[ 4 ] ));
				_vibrationMin			= (ObscuredInt)(int.Parse( record[ 5 ] ));
			}
			public MedleyVibrationRank(int id = 0,int eventId = 0,byte difficultyType = 0,int scoreRank = 0,int encoreType = 0,int vibrationMin = 0  )
			{
				_id					= (ObscuredInt)id;
				_eventId					= (ObscuredInt)eventId;
				_difficultyType					= (ObscuredByte)difficultyType;
				_scoreRank			= (ObscuredInt)scoreRank;
				_encoreType			= (ObscuredInt)encoreType;
				_vibrationMin			= (ObscuredInt)vibrationMin;
			}
			/* properties */
			public ObscuredInt id{ get{ return _id; } }
			public ObscuredInt eventId{ get{ return _eventId; } }
			public ObscuredByte difficultyType{ get{ return _difficultyType; } }
			public ObscuredInt scoreRank{ get{ return _scoreRank; } }
			public ObscuredInt encoreType{ get{ return _encoreType; } }
			public ObscuredInt vibrationMin{ get{ return _vibrationMin; } }
		}

	}
}
