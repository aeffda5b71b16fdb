/*
 * Looks up gift message rows by id, either from SQLite or from rows given in memory. With a
 * database, each lookup caches the row it finds, and ids with no row are remembered so they are
 * not queried again. Without a database, only the preloaded rows can be found.
 */
using System.Collections.Generic;
using System;

using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterPresentMessage : AbstractMasterData
	{
		public const string TABLE_NAME = "gift_message";

		/* Variables for Cache - Do not use directly */
		private MasterMessageDatabase _db;
		/// <summary>
		/// Set only by the ArrayList constructor. It makes Unload keep the rows, since there is no
		/// database to read them from again.
		/// </summary>
		private bool _loadFromMemory = false;
		private HashSet<int> _notFounds;
		private Dictionary<int, PresentMessage> _lazyPrimaryKeyDictionary;

		public MasterPresentMessage( MasterMessageDatabase db )
			: base( db )
		{
			this._lazyPrimaryKeyDictionary = new Dictionary<int, PresentMessage>();
			this._db = db;
		}

		/// <summary>
		/// Each item must be an ArrayList of six strings, starting with a numeric id. A repeated id
		/// makes Dictionary.Add throw.
		/// </summary>
		public MasterPresentMessage( System.Collections.ArrayList list )
			: base( list )
		{
			this._lazyPrimaryKeyDictionary = new Dictionary<int, PresentMessage>( list.Count );

			for( int i = 0, count = list.Count ; i < count ; ++i )
			{
				var orm = new PresentMessage( ( string[] )( ( System.Collections.ArrayList )list[ i ] ).ToArray( typeof( string ) ) );
				var key = ( int )orm.id;
				_lazyPrimaryKeyDictionary.Add( key, orm );
			}
			_loadFromMemory = true;
		}

		/* GetByPrimaryKey - returns null if not found */
		public PresentMessage Get( int id )
		{
			int key = id;
			PresentMessage value = null;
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
		/// The id is bound as parameter 1. The result columns start with discription, so text is at
		/// index 0 and the four type columns follow it.
		/// </summary>
		private PresentMessage _SelectOne( int id )
		{
			Sqlite3Plugin.PreparedQuery query = _db.GetSelectQuery_PresentMessage();
			if( query == null )
			{
				return null;
			}
			if( !query.BindInt( 1, id ) )
			{
				return null;
			}
			PresentMessage result = null;
			if( query.Step() )
			{
				string _discription = query.GetText( 0 );
				int _type1 = query.GetInt( 1 );
				int _type2 = query.GetInt( 2 );
				int _type3 = query.GetInt( 3 );
				int _type4 = query.GetInt( 4 );
				result = new PresentMessage( id, _discription, _type1, _type2, _type3, _type4 );
			}
			// Resetting after the step lets the same prepared query be reused for the next id.
			query.Reset();
			return result;
		}

		/// <summary>
		/// Clears only the row cache. The set of ids known to be missing is kept.
		/// </summary>
		public override void Unload()
		{
			if( !_loadFromMemory )
			{
				_lazyPrimaryKeyDictionary.Clear();
			}
		}

		public class PresentMessage
		{
			protected ObscuredInt _id;
			protected ObscuredString _discription;
			protected ObscuredInt _type1;
			protected ObscuredInt _type2;
			protected ObscuredInt _type3;
			protected ObscuredInt _type4;

			/// <summary>
			/// The text column is taken as is, while every other column is parsed, so a non-numeric
			/// field throws FormatException.
			/// </summary>
			public PresentMessage( string[] record )
			{
				_id					= (ObscuredInt)(int.Parse( record[ 0 ] ));
				_discription					= (ObscuredString)(record[ 1 ]);
				_type1					= (ObscuredInt)(int.Parse( record[ 2 ] ));
				_type2					= (ObscuredInt)(int.Parse( record[ 3 ] ));
				_type3					= (ObscuredInt)(int.Parse( record[ 4 ] ));
				_type4					= (ObscuredInt)(int.Parse( record[ 5 ] ));
			}
			public PresentMessage(int id = 0,string discription = "",int type1 = 0,int type2 = 0,int type3 = 0,int type4 = 0  )
			{
				_id					= (ObscuredInt)id;
				_discription					= (ObscuredString)discription;
				_type1					= (ObscuredInt)type1;
				_type2					= (ObscuredInt)type2;
				_type3					= (ObscuredInt)type3;
				_type4					= (ObscuredInt)type4;
			}
			/* properties */
			public ObscuredInt id{ get{ return _id; } }
			public ObscuredString discription{ get{ return _discription; } }
			public ObscuredInt type1{ get{ return _type1; } }
			public ObscuredInt type2{ get{ return _type2; } }
			public ObscuredInt type3{ get{ return _type3; } }
			public ObscuredInt type4{ get{ return _type4; } }

		}
	}
}
