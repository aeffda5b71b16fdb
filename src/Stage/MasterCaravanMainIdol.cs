/*
 * Looks up caravan_main_idol rows, each pairing an event id with a main idol, by the main idol
 * value. With a database, GetWithMainIdol runs an indexed prepared query on every call and caches
 * nothing, so the dictionary stays empty. With a parsed list, rows sit in the dictionary keyed by
 * their list position and are searched one by one. Unload clears only the database-backed
 * dictionary.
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
	public class MasterCaravanMainIdol : AbstractMasterData
	{
		////////////////////////////////////////////////////////////
		// パブリック定数
		////////////////////////////////////////////////////////////

		public const string TABLE_NAME = "caravan_main_idol";

		////////////////////////////////////////////////////////////
		// プライベート変数
		////////////////////////////////////////////////////////////

		private MasterCaravanDatabase _db;
		/// <summary>
		/// Set only by the list constructor; Unload then keeps the in-memory rows.
		/// </summary>
		private bool _loadFromMemory;
		private Dictionary< int, CaravanMainIdol > _lazyPrimaryKeyDictionary;

		////////////////////////////////////////////////////////////
		// パブリックメソッド
		////////////////////////////////////////////////////////////

		// コンストラクタ
		public MasterCaravanMainIdol( MasterCaravanDatabase db ) : base( db )
		{
			_lazyPrimaryKeyDictionary = new Dictionary< int, CaravanMainIdol >();

			_db = db;
		}

		// コンストラクタ
		public MasterCaravanMainIdol( ArrayList list ) : base( list )
		{
			_lazyPrimaryKeyDictionary = new Dictionary< int, CaravanMainIdol >( list.Count );
		
			for( int index = 0, size = list.Count; index < size;  ++index )
			{
				CaravanMainIdol elem = new CaravanMainIdol( ( (ArrayList)list[ index ] ).ToArray( typeof ( string ) ) as string[] );

				// Keys are the positions 0, 1, 2 and so on in the list, not a column value, so
				// lookups go through the linear search in GetWithMainIdol.
				_lazyPrimaryKeyDictionary.Add( index, elem );
			}

			_loadFromMemory = true;
		}

		public CaravanMainIdol GetWithMainIdol( int mainIdol )
		{
			// The database path takes precedence and its result is returned even when null; the
			// list is searched only when no database was given.
			if ( _db != null )
			{
				CaravanMainIdol ret = _SelectWithMainIdol( mainIdol );
				if ( ret == null )
				{	// データがマスターテーブルにありません.
				}
				return ret;
			}
			else
			{
				if ( _loadFromMemory )
				{
					foreach( var kvp in _lazyPrimaryKeyDictionary )
					{
						// Returns the first match the loop reaches; if several rows share a main
						// idol, only one of them is ever returned.
						if ( kvp.Value.mainIdol == mainIdol ) { return kvp.Value; }
					}
				}
			}
			return null;
		}

		// MainIdolをキーにデータの取得を試みる
		private CaravanMainIdol _SelectWithMainIdol( int mainIdol )
		{
			PreparedQuery query = _db.GetSelectQueryWithIndex_CaravanMainIdol_MainIdol();
			if ( query == null )
			{
				return null;
			}
			if ( !query.BindInt( 1, mainIdol ) )
			{
				return null;
			}

			CaravanMainIdol orm = null;
			if ( query.Step() )
			{
				// Only the first result row is read; any further rows with the same main idol are
				// ignored.
				orm = _CreateOrmByQueryResultWithMainIdol( query, mainIdol );
			}

			query.Reset();

			return orm;
		}

		private CaravanMainIdol _CreateOrmByQueryResultWithMainIdol( PreparedQuery query, int mainIdol )
		{
			// The indexed query returns only the event id, at column 0; the main idol is taken
			// from the bound argument.
			int eventId = query.GetInt( 0 );

			return new CaravanMainIdol( eventId, mainIdol );
		}

		////////////////////////////////////////////////////////////
		// ORM
		////////////////////////////////////////////////////////////

		public class CaravanMainIdol
		{
			////////////////////////////////////////////////////////////
			// クラス変数

			////////////////////////////////////////
			// PRIMARY KEY
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _eventId;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _mainIdol;

			////////////////////////////////////////////////////////////
			// パブリックメソッド
			////////////////////////////////////////////////////////////

			public CaravanMainIdol( string[] record )
			{
				// Record columns are event id, then main idol; int.Parse throws on malformed text.
				_eventId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse( record[ 0 ] );
				_mainIdol = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse( record[ 1 ] );
			}

			// コンストラクタ
			public CaravanMainIdol( int eventId = 0, int mainIdol = 0 )
			{
				_eventId = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)eventId;
				_mainIdol = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)mainIdol;
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt eventId { get { return _eventId; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt mainIdol { get { return _mainIdol; } }
		}

		public override void Unload ()
		{
			if ( _loadFromMemory == false )
			{
				_lazyPrimaryKeyDictionary.Clear();
			}
		}
	}
}
