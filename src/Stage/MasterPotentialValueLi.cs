/*
 * Maps a potential level to four integer values, one per rarity column, and serves them either
 * from a list parsed up front or row by row from the card database. The database constructor
 * leaves the cache empty and Get fills it on demand through _SelectOne, remembering levels that
 * returned no row in _notFounds. The list constructor parses every row at once and leaves _db
 * null, so Get then answers only from the cache. Unload empties the cache only in the database
 * mode.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Sqlite3Plugin;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterPotentialValueLi : AbstractMasterData
	{
		public const string TABLE_NAME = "potential_value_li";
		
		private MasterCardDatabase _db;
		/// <summary>
		/// Set only by the list constructor; Unload reads it, because list-loaded rows have no
		/// database to be fetched from again.
		/// </summary>
		private bool _loadFromMemory;
		
		/// <summary>
		/// Levels whose single-row query found nothing; created on the first miss and never cleared
		/// here, so a missed level is not queried again, even after Unload.
		/// </summary>
		private HashSet<int> _notFounds;
		private Dictionary<int, PotentialValueLi> _lazyPrimaryKeyDictionary;

		public MasterPotentialValueLi( MasterCardDatabase db )
		: base(db)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, PotentialValueLi>();
			_db = db;
		}

		public MasterPotentialValueLi( ArrayList list )
		: base(list)
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, PotentialValueLi>( list.Count );
			
			for( int i = 0, imax = list.Count; i < imax; ++i )
			{
				// Each row is an ArrayList of strings in column order level, rare1, rare3, rare5,
				// rare7; a non-numeric cell makes int.Parse throw, and a repeated level makes
				// Dictionary.Add throw.
				PotentialValueLi data = new PotentialValueLi( (string[])((ArrayList)list[i]).ToArray(typeof(string))  );
				int key = (int)data.potentialLevel;
				_lazyPrimaryKeyDictionary.Add( key, data );
			}
			_loadFromMemory = true;
		}

		// ---------------------------------------
		// 直接訪問資料庫
		
		/// <summary>
		/// 讀取一筆
		/// 使用index: no
		/// </summary>
		public PotentialValueLi Get( int potentialLevel )
		{
			int key = potentialLevel;
			PotentialValueLi data;
			// On a miss TryGetValue leaves data null, which is what the branches below return when
			// they do not query.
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
						data = _SelectOne( potentialLevel );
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

		PotentialValueLi _SelectOne( int potentialLevel )
		{

		 	PreparedQuery query = _db.GetSelectQuery_PotentialValueLi();
			if( query == null )
			{
				return null;
			}
		
			// Parameter 1 is the level; the result columns hold only the four values, so the key
			// comes back in from the argument.
			if( !query.BindInt( 1, potentialLevel ) ) return null;
		
			PotentialValueLi data = null;
			if( query.Step() )
			{
				int _valueRare1 = query.GetInt(0);
				int _valueRare3 = query.GetInt(1);
				int _valueRare5 = query.GetInt(2);
				int _valueRare7 = query.GetInt(3);

				data = new PotentialValueLi( potentialLevel , _valueRare1 , _valueRare3 , _valueRare5 , _valueRare7 );
			}
			// Reset lets the same prepared statement be bound and stepped again on the next
			// lookup; only the first returned row is read.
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
			}
		}
		
		public class PotentialValueLi
		{
		
			protected ObscuredInt _potentialLevel;
			protected ObscuredInt _valueRare1;
			protected ObscuredInt _valueRare3;
			protected ObscuredInt _valueRare5;
			protected ObscuredInt _valueRare7;

			public PotentialValueLi(string[] record)
			{
				this._potentialLevel = int.Parse(record[0]);
				this._valueRare1 = int.Parse(record[1]);
				this._valueRare3 = int.Parse(record[2]);
				this._valueRare5 = int.Parse(record[3]);
				this._valueRare7 = int.Parse(record[4]);
			}

			public PotentialValueLi ( int potentialLevel = 0 , int valueRare1 = 0 , int valueRare3 = 0 , int valueRare5 = 0 , int valueRare7 = 0 )
			{
				this._potentialLevel = potentialLevel;
				this._valueRare1 = valueRare1;
				this._valueRare3 = valueRare3;
				this._valueRare5 = valueRare5;
				this._valueRare7 = valueRare7;
			}
		
		
			public ObscuredInt potentialLevel { get { return _potentialLevel; } }
			public ObscuredInt valueRare1 { get { return _valueRare1; } }
			public ObscuredInt valueRare3 { get { return _valueRare3; } }
			public ObscuredInt valueRare5 { get { return _valueRare5; } }
			public ObscuredInt valueRare7 { get { return _valueRare7; } }
		}

	}

}
