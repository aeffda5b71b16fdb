/*
 * Maps a probability type id to a minimum and maximum, either from a list parsed up front or from
 * the card database. Single lookups go through Get, which caches hits and records misses in
 * _notFounds before querying. The dictionary property instead guarantees a full table: in database
 * mode its first read runs a select-all and fills the same cache, and Unload resets that so the
 * next read loads everything again. In list mode _preloaded is set at construction, so the
 * property never touches _db, which is null there.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Sqlite3Plugin;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterProbabilityType : AbstractMasterData
	{
		public const string TABLE_NAME = "probability_type";
		
		private MasterCardDatabase _db;
		private bool _loadFromMemory;
		/// <summary>
		/// True once the cache holds every row; Get can fill the cache one row at a time without
		/// setting it, so a partly filled cache still triggers a full load.
		/// </summary>
		private bool _preloaded;
		
		private HashSet<int> _notFounds;
		private Dictionary<int, ProbabilityType> _lazyPrimaryKeyDictionary;

		public MasterProbabilityType( MasterCardDatabase db )
		: base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, ProbabilityType>();
			_db = db;
		}

		public MasterProbabilityType( ArrayList list )
		: base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, ProbabilityType>( list.Count );
			
			for( int i = 0, imax = list.Count; i < imax; ++i )
			{
				ProbabilityType data = new ProbabilityType( (string[])((ArrayList)list[i]).ToArray(typeof(string))  );
				// A type id listed twice makes Dictionary.Add throw; a cell that is not a number
				// makes int.Parse throw in the row constructor.
				int key = (int)data.probabilityType;
				_lazyPrimaryKeyDictionary.Add( key, data );
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, ProbabilityType> dictionary
		{
			get
			{
				if ( !_preloaded )
				{
					_ForcePreloadAllEntries();
				}
				
				// The caller gets the live cache object, so later Get calls and Unload change what
				// that reference shows.
				return _lazyPrimaryKeyDictionary;
			}
		}

		// ---------------------------------------
		// 直接訪問資料庫
		
		/// <summary>
		/// 讀取一筆
		/// 使用index: no
		/// </summary>
		public ProbabilityType Get( int probabilityType )
		{
			int key = probabilityType;
			ProbabilityType data;
			// On a miss TryGetValue leaves data null, returned as is when no query runs.
			if( !_lazyPrimaryKeyDictionary.TryGetValue(key, out data) )
			{
				if( _db == null ) // load from memory
				{
					// 資料沒找到
					data = null;
				}
				else
				{
					// 沒找過
					if( _notFounds == null || !_notFounds.Contains(key) )
					{
						data = _SelectOne( probabilityType );
						if( data == null )
						{
							// 沒查到，記一下
							if( _notFounds == null )
							{
								_notFounds = new HashSet<int>();
							}
							// 沒查到，記一下
							_notFounds.Add( key );
						}
						else
						{
							_lazyPrimaryKeyDictionary.Add( key, data );
						}	
					}
				}
			}

			return data;

		}

		ProbabilityType _SelectOne( int probabilityType )
		{

		 	PreparedQuery query = _db.GetSelectQuery_ProbabilityType();
			if( query == null )
			{
				return null;
			}
		
			// The id is bound as parameter 1 and the result holds only min and max (columns 0 and
			// 1), so the id is reused from the argument.
			if( !query.BindInt( 1, probabilityType ) ) return null;
		
			ProbabilityType data = null;
			if( query.Step() )
			{
				int _probabilityMin = query.GetInt(0);
				int _probabilityMax = query.GetInt(1);

				data = new ProbabilityType( probabilityType , _probabilityMin , _probabilityMax );
			}
			// Resetting lets the prepared statement be bound again on the next Get; only the first
			// row is read.
			query.Reset();
			return data;
		}

		/// <summary>
		/// 釋放記憶體
		/// </summary>
		public override void Unload()
		{
			// 從資料庫讀記憶體放的才清掉
			if( !_loadFromMemory)
			{
				_lazyPrimaryKeyDictionary.Clear();
				// Clearing _preloaded along with the cache makes the next dictionary read run the
				// select-all again instead of returning an empty map.
				_preloaded = false;
			}
		}
		
		void _ForcePreloadAllEntries()
		{
			// Unlike the single-row query, the select-all returns the id as column 0, followed by
			// min and max.
			using ( Query query = _db.GetSelectAllQuery_ProbabilityType() )
			{
				while (query.Step())
				{
					int probabilityType = query.GetInt(0);
					int _probabilityMin = query.GetInt(1);
					int _probabilityMax = query.GetInt(2);
					
					int key = probabilityType;
					ProbabilityType data = new ProbabilityType( probabilityType, _probabilityMin, _probabilityMax );
					// Rows already cached by Get are kept as the same instances, and skipping them
					// keeps Add from throwing on a key that is already present.
					if ( !_lazyPrimaryKeyDictionary.ContainsKey(key) )
					{
						_lazyPrimaryKeyDictionary.Add( key, data );
					}
				}
			}

			_preloaded = true;
		}

		public class ProbabilityType
		{
		
			protected ObscuredInt _probabilityType;
			protected ObscuredInt _probabilityMin;
			protected ObscuredInt _probabilityMax;

			public ProbabilityType(string[] record)
			{
				this._probabilityType = int.Parse(record[0]);
				this._probabilityMin = int.Parse(record[1]);
				this._probabilityMax = int.Parse(record[2]);
			}

			public ProbabilityType ( int probabilityType = 0 , int probabilityMin = 0 , int probabilityMax = 0 )
			{
				this._probabilityType = probabilityType;
				this._probabilityMin = probabilityMin;
				this._probabilityMax = probabilityMax;
			}
		
		
			public ObscuredInt probabilityType { get { return _probabilityType; } }
			public ObscuredInt probabilityMin { get { return _probabilityMin; } }
			public ObscuredInt probabilityMax { get { return _probabilityMax; } }
		}

	}

}
