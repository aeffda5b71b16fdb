/*
 * Holds skill boost rows keyed by id, each with a skill value, a byte target type and two boost
 * values, loaded either from a list up front or from the card database on demand. Get looks rows
 * up by id with the same cache-then-query pattern as the other master tables, and the dictionary
 * property forces a full select-all the first time it is read in database mode.
 * GetWithSkillValueAndTargetType finds a row by its skill value and target type instead, either by
 * scanning the cache in list mode or through an indexed query. Rows that come back from that query
 * are merged into the id cache, so both lookups hand out the same object for a given id.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Sqlite3Plugin;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterSkillBoostType : AbstractMasterData
	{
		public const string TABLE_NAME = "skill_boost_type";
		
		private MasterCardDatabase _db;
		private bool _loadFromMemory;
		/// <summary>
		/// Marks the cache as holding the whole table; list construction sets it at once, while
		/// Unload clears it in database mode.
		/// </summary>
		private bool _preloaded;
		
		/// <summary>
		/// Filled only by Get; the skill value and target type lookup keeps no record of misses and
		/// queries again each time.
		/// </summary>
		private HashSet<int> _notFounds;
		private Dictionary<int, SkillBoostType> _lazyPrimaryKeyDictionary;

		public MasterSkillBoostType( MasterCardDatabase db )
		: base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, SkillBoostType>();
			_db = db;
		}

		public MasterSkillBoostType( ArrayList list )
		: base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, SkillBoostType>( list.Count );
			
			for( int i = 0, imax = list.Count; i < imax; ++i )
			{
				SkillBoostType data = new SkillBoostType( (string[])((ArrayList)list[i]).ToArray(typeof(string))  );
				// Rows are keyed by id, so two rows with the same id make Add throw, while rows
				// sharing a skill value and target type are both kept.
				int key = (int)data.id;
				_lazyPrimaryKeyDictionary.Add( key, data );
			}
			_loadFromMemory = true;
			_preloaded = true;
		}

		public Dictionary<int, SkillBoostType> dictionary
		{
			get
			{
				if ( !_preloaded )
				{
					_ForcePreloadAllEntries();
				}
				
				return _lazyPrimaryKeyDictionary;
			}
		}

		// ---------------------------------------
		// 直接訪問資料庫
		
		/// <summary>
		/// 讀取一筆
		/// 使用index: no
		/// </summary>
		public SkillBoostType Get( int id )
		{
			int key = id;
			SkillBoostType data;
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
						data = _SelectOne( id );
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

		SkillBoostType _SelectOne( int id )
		{

		 	PreparedQuery query = _db.GetSelectQuery_SkillBoostType();
			if( query == null )
			{
				return null;
			}
		
			// Only id is bound; the result columns are skill value, target type and the two boost
			// values, with the id taken from the argument.
			if( !query.BindInt( 1, id ) ) return null;
		
			SkillBoostType data = null;
			if( query.Step() )
			{
				int _skillValue = query.GetInt(0);
				// The cast keeps only the low 8 bits of the stored integer, so for example 300
				// becomes 44 instead of throwing.
				Byte _targetType = (Byte)query.GetInt(1);
				int _boostValue1 = query.GetInt(2);
				int _boostValue2 = query.GetInt(3);

				data = new SkillBoostType( id , _skillValue , _targetType , _boostValue1 , _boostValue2 );
			}
			query.Reset();
			return data;
		}


		// ---------------------------------------
		// 使用 SKILL_VALUE_AND_TARGET_TYPE 索引來訪問數據。
		public SkillBoostType GetWithSkillValueAndTargetType( int skillValue, Byte targetType )
		{

			SkillBoostType data = null;
			// With _db null the lookup depends on rows given to the list constructor; otherwise it
			// returns null.
			if ( _db == null ) // 從內存中檢索
			{
				if ( _loadFromMemory )
				{
					// 這種方式將耗費大量性能。
					foreach ( var kvp in _lazyPrimaryKeyDictionary )
					{
						// The scan walks the whole cache and returns the first row that matches,
						// in the dictionary's enumeration order, so if two rows share both values,
						// which one is returned depends on that order.
						if ((int)kvp.Value.skillValue == skillValue &&	(Byte)kvp.Value.targetType == targetType )
						{
							return kvp.Value;
						}
					}
				}
			}
			else // 可以從數據庫檢索數據
			{
				data = _SelectWithSkillValueAndTargetType( skillValue, targetType );
				if ( data != null	)
				{
					int key = data.id;
					// An id already cached keeps its earlier instance and the new query result is
					// dropped, so callers of Get and of this method get the same object for one
					// id.
					if ( _lazyPrimaryKeyDictionary.ContainsKey(key) )
					{
						data = _lazyPrimaryKeyDictionary[key];
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add( key, data );
					}
				}
			}
			return data;
		}
		
		SkillBoostType _SelectWithSkillValueAndTargetType( int skillValue, Byte targetType )
		{
			PreparedQuery query = _db.GetSelectQueryWithIndex_SkillBoostType_SkillValue_TargetType();
			if( query == null )
			{
				return null;
			}
		
			if( !query.BindInt( 1, skillValue ) ) return null;
			// The byte target type is widened to int for binding, as parameter 2 after the skill
			// value.
			if( !query.BindInt( 2, (int)targetType ) ) return null;
		
			SkillBoostType data = null;
			if( query.Step() )
			{
				data = _CreateOrmByQueryResultWithSkillValueAndTargetType( query, skillValue , targetType );
			}
			// Reset readies the shared indexed statement for the next call; only the first
			// matching row is turned into an object.
			query.Reset();
			return data;
		}

		SkillBoostType _CreateOrmByQueryResultWithSkillValueAndTargetType( PreparedQuery query, int skillValue , Byte targetType )
		{
			// The indexed query returns the id and the two boost values in columns 0 to 2; the
			// skill value and target type come from the arguments that matched it.
			int id = query.GetInt(0);
			int _boostValue1 = query.GetInt(1);
			int _boostValue2 = query.GetInt(2);
			
			SkillBoostType data = new SkillBoostType( id , skillValue , targetType , _boostValue1 , _boostValue2 );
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
				// Resetting _preloaded makes the next dictionary read reload the full table after
				// the cache has been emptied.
				_preloaded = false;
			}
		}
		
		void _ForcePreloadAllEntries()
		{
			using ( Query query = _db.GetSelectAllQuery_SkillBoostType() )
			{
				while (query.Step())
				{
					int id = query.GetInt(0);
					int _skillValue = query.GetInt(1);
					Byte _targetType = (Byte)query.GetInt(2);
					int _boostValue1 = query.GetInt(3);
					int _boostValue2 = query.GetInt(4);
					
					int key = id;
					SkillBoostType data = new SkillBoostType( id, _skillValue, _targetType, _boostValue1, _boostValue2 );
					// Rows already fetched through Get or the indexed lookup keep their cached
					// instances, and Add is only called for new ids.
					if ( !_lazyPrimaryKeyDictionary.ContainsKey(key) )
					{
						_lazyPrimaryKeyDictionary.Add( key, data );
					}
				}
			}

			_preloaded = true;
		}

		public class SkillBoostType
		{
		
			protected ObscuredInt _id;
			protected ObscuredInt _skillValue;
			protected ObscuredByte _targetType;
			protected ObscuredInt _boostValue1;
			protected ObscuredInt _boostValue2;

			public SkillBoostType(string[] record)
			{
				this._id = int.Parse(record[0]);
				this._skillValue = int.Parse(record[1]);
				// byte.Parse throws for text outside 0 to 255, whereas the database paths cast the
				// integer and silently keep its low byte.
				this._targetType = byte.Parse(record[2]);
				this._boostValue1 = int.Parse(record[3]);
				this._boostValue2 = int.Parse(record[4]);
			}

			public SkillBoostType ( int id = 0 , int skillValue = 0 , Byte targetType = 0 , int boostValue1 = 0 , int boostValue2 = 0 )
			{
				this._id = id;
				this._skillValue = skillValue;
				this._targetType = targetType;
				this._boostValue1 = boostValue1;
				this._boostValue2 = boostValue2;
			}
		
		
			public ObscuredInt id { get { return _id; } }
			public ObscuredInt skillValue { get { return _skillValue; } }
			public ObscuredByte targetType { get { return _targetType; } }
			public ObscuredInt boostValue1 { get { return _boostValue1; } }
			public ObscuredInt boostValue2 { get { return _boostValue2; } }
		}

	}

}
