/*
 * Serves rows of the available_time_type table, each a type key with a minimum and a maximum, as
 * AvailableTimeType objects cached by key. When built from a database, Get loads one row on demand
 * through a prepared select and remembers both hits and misses, while the dictionary property
 * reads the whole table on first use. When built from a parsed list, every row goes into the cache
 * up front and no database is touched. Unload empties the cache only in the database case, after
 * which Get and dictionary reload rows as needed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Security.Cryptography;
using Sqlite3Plugin;

namespace Stage
{
	public class MasterAvailableTimeType : AbstractMasterData
	{
		////////////////////////////////////////////////////////////
		// パブリック定数
		////////////////////////////////////////////////////////////

		public const string TABLE_NAME = "available_time_type";

		////////////////////////////////////////////////////////////
		// プライベート変数
		////////////////////////////////////////////////////////////

		private MasterCardDatabase _db;
		/// <summary>
		/// True only for the list constructor; it stops Unload from discarding rows that have no
		/// database to be reloaded from.
		/// </summary>
		private bool _loadFromMemory;
		/// <summary>
		/// Whether the cache holds the whole table; the dictionary getter reads the full table
		/// while this is false, and Unload sets it back to false.
		/// </summary>
		private bool _preloaded;
		/// <summary>
		/// Keys the database has already answered with no row, so repeated Get calls for them skip
		/// the query; created on the first miss and not cleared by Unload.
		/// </summary>
		private HashSet< int > _notFounds;
		private Dictionary< int, AvailableTimeType > _lazyPrimaryKeyDictionary;

		////////////////////////////////////////////////////////////
		// パブリックメソッド
		////////////////////////////////////////////////////////////

		// コンストラクタ
		public MasterAvailableTimeType( MasterCardDatabase db ) : base( db )
		{
			_lazyPrimaryKeyDictionary = new Dictionary< int, AvailableTimeType >();

			_db = db;
		}

		// コンストラクタ
		public MasterAvailableTimeType( ArrayList list ) : base( list )
		{
			_lazyPrimaryKeyDictionary = new Dictionary< int, AvailableTimeType >( list.Count );
		
			for( int index = 0, size = list.Count; index < size;  ++index )
			{
				// Each list entry is itself an ArrayList of three strings in column order type,
				// min, max; Add throws if two entries share a type key.
				AvailableTimeType elem = new AvailableTimeType( ( (ArrayList)list[ index ] ).ToArray( typeof ( string ) ) as string[] );
				int key = (int)elem.availableTimeType;

				_lazyPrimaryKeyDictionary.Add( key, elem );
			}

			_loadFromMemory = true;

			// 起動プリロードが有効だから、全員をインメモリ上に格納している.
			_preloaded = true;
		}

		public Dictionary< int, AvailableTimeType > dictionary {
			get
			{
				// Get may already have cached some rows; the full read adds only the remaining
				// ones.
				if ( _preloaded == false )
				{
					_ForcePreloadAllEntries();
				}
				return _lazyPrimaryKeyDictionary;
			}
		}

		public AvailableTimeType Get( int availableTimeType )
		{
			int primaryKey0 = availableTimeType;

			AvailableTimeType orm;
			// On a miss with no database (the list constructor), orm stays null from TryGetValue
			// and is returned as is.
			if ( _lazyPrimaryKeyDictionary.TryGetValue( primaryKey0, out orm ) == false )
			{
				if ( _db != null )
				{
					if ( _notFounds != null && _notFounds.Contains( primaryKey0 ) )
					{	// このテーブルには、このPrimaryKeyのデータが無い事が判明している
						return null;
					}
					
					orm = _SelectOne( availableTimeType );
					if ( orm == null )
					{	// データがマスターテーブルにありません.
						if ( _notFounds == null )
						{
							_notFounds = new HashSet< int >();
						}

						_notFounds.Add( primaryKey0 );
						return null;
					}
					_lazyPrimaryKeyDictionary.Add( primaryKey0, orm );
				}
			}
			return orm;
		}

		private AvailableTimeType _SelectOne( int availableTimeType )
		{
			PreparedQuery query = _db.GetSelectQuery_AvailableTimeType();
			if ( query == null )
			{
				return null;
			}
			// Binds the key to the first parameter; this query's result columns are then min at 0
			// and max at 1, unlike the select-all query, which also returns the key first.
			if ( !query.BindInt( 1, availableTimeType ) )
			{
				return null;
			}

			AvailableTimeType orm = null;
			if ( query.Step() )
			{
				int availableTimeMin = query.GetInt( 0 );
				int availableTimeMax = query.GetInt( 1 );

				orm = new AvailableTimeType(
						availableTimeType,
						availableTimeMin,
						availableTimeMax
						);
			}
			else
			{
			}

			// Resets the shared prepared statement so the next lookup can bind and step it again.
			query.Reset();

			return orm;
		}

		public override void Unload ()
		{
			if ( _loadFromMemory == false )
			{
				_lazyPrimaryKeyDictionary.Clear();
				_preloaded = false;
			}
		}

		private void _ForcePreloadAllEntries()
		{
			using( Query query = _db.GetSelectAllQuery_AvailableTimeType() )
			{
				while( query.Step() )
				{
					int availableTimeType = query.GetInt( 0 );
					int availableTimeMin = query.GetInt( 1 );
					int availableTimeMax = query.GetInt( 2 );

					int primaryKey0 = availableTimeType;
					var orm = new AvailableTimeType(
							availableTimeType,
							availableTimeMin,
							availableTimeMax
							);
					// Rows already fetched by Get are kept, so objects handed out earlier stay the
					// ones in the cache; for example, if Get(3) ran before, row 3 from this query
					// is dropped.
					if ( !_lazyPrimaryKeyDictionary.ContainsKey( primaryKey0 ) )
					{
						_lazyPrimaryKeyDictionary.Add( primaryKey0, orm );
					}
				}
			}

			_preloaded = true;
		}

		////////////////////////////////////////////////////////////
		// ORM
		////////////////////////////////////////////////////////////

		public class AvailableTimeType
		{
			////////////////////////////////////////////////////////////
			// クラス変数

			////////////////////////////////////////
			// PRIMARY KEY
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _availableTimeType;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _availableTimeMin;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _availableTimeMax;

			////////////////////////////////////////////////////////////
			// パブリックメソッド
			////////////////////////////////////////////////////////////

			public AvailableTimeType( string[] record )
			{
				// int.Parse throws on non-numeric text, and a record shorter than three entries
				// throws on indexing.
				_availableTimeType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse( record[ 0 ] );
				_availableTimeMin = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse( record[ 1 ] );
				_availableTimeMax = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse( record[ 2 ] );
			}

			// コンストラクタ
			public AvailableTimeType( int availableTimeType = 0, int availableTimeMin = 0, int availableTimeMax = 0 )
			{
				_availableTimeType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)availableTimeType;
				_availableTimeMin = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)availableTimeMin;
				_availableTimeMax = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)availableTimeMax;
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt availableTimeType { get { return _availableTimeType; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt availableTimeMin { get { return _availableTimeMin; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt availableTimeMax { get { return _availableTimeMax; } }
		}
	}
}
