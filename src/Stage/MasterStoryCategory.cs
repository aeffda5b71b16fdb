/*
 * Holds story category rows keyed by integer id, filled either all at once from string records or
 * lazily from a story database. In database mode, Get checks the dictionary, then a set of ids
 * known to be missing, and only then runs the single-row select in _SelectOne, caching hits and
 * remembering misses. In memory mode an absent id yields null, and Unload leaves the data in
 * place.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class MasterStoryCategory : AbstractMasterData
	{
		public const string TABLE_NAME = "story_category";

		/// <summary>
		/// type (the values of StoryDefine.CATEGORY)
		/// </summary>
		public static class CategoryType
		{
			public const int MAIN = (int)StoryDefine.CATEGORY.MAIN;
			/// <summary>
			/// IDOL takes its value from the CHARA member of StoryDefine.CATEGORY.
			/// </summary>
			public const int IDOL = (int)StoryDefine.CATEGORY.CHARA;
			public const int EVENT = (int)StoryDefine.CATEGORY.EVENT;
			public const int EXTRA = (int)StoryDefine.CATEGORY.EXTRA;
		}

		public class StoryCategory
		{
			protected ObscuredInt _id;
			protected ObscuredInt _type;
			protected ObscuredInt _charaType;
			protected ObscuredInt _charaId;
			protected ObscuredString _title;
			protected ObscuredString _subTitle;
			protected ObscuredInt _dispOrder;

			/// <summary>
			/// Fields are read by fixed position 0 to 6; a non-numeric field makes int.Parse throw,
			/// and a record shorter than seven fields throws on indexing.
			/// </summary>
			public StoryCategory( string[] @record )
			{
				_id = int.Parse( @record[0] );
				_type = int.Parse( @record[1] );
				_charaType = int.Parse( @record[2] );
				_charaId = int.Parse( @record[3] );
				_title = @record[4];
				_subTitle = @record[5];
				_dispOrder = int.Parse( @record[6] );
			}

			public StoryCategory(int id = 0, int type = 0, int charaType = 0, int charaId = 0, string title = "", string subTitle = "", int dispOrder = 0 )
			{
				_id = id;
				_type = type;
				_charaType = charaType;
				_charaId = charaId;
				_title = title;
				_subTitle = subTitle;
				_dispOrder = dispOrder;
			}

			public ObscuredInt id { get { return _id; } }
			public ObscuredInt type { get { return _type; } }
			public ObscuredInt charaType { get { return _charaType; } }
			public ObscuredInt charaId { get { return _charaId; } }
			public ObscuredString title { get { return _title; } }
			public ObscuredString subTitle { get { return _subTitle; } }
			public ObscuredInt dispOrder { get { return _dispOrder; } }
		}

		MasterStoryDatabase _db;
		bool _loadFromMemory;
		/// <summary>
		/// Created on the first miss; ids in it get null without another query, and Unload does not
		/// clear it.
		/// </summary>
		HashSet<int> _notFounds;
		Dictionary<int, StoryCategory> _lazyPrimaryKeyDictionary;

		public MasterStoryCategory( MasterStoryDatabase db ) : base( db )
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, StoryCategory>();

			_db = db;
		}

		/// <summary>
		/// Each element of list must be an ArrayList of strings; a repeated id makes Dictionary.Add
		/// throw.
		/// </summary>
		public MasterStoryCategory( ArrayList list ) : base( list )
		{
			_lazyPrimaryKeyDictionary = new Dictionary<int, StoryCategory>( list.Count );
			for( int i = 0, max = list.Count; i < max; ++i )
			{
				var r = new StoryCategory( (string[])((ArrayList)list[i]).ToArray( typeof( string ) ) );
				int key = ((int)r.id);
				_lazyPrimaryKeyDictionary.Add( key, r );
			}

			_loadFromMemory = true;
		}

		public StoryCategory Get( int id )
		{
			int key = id;
			StoryCategory v;
			if( !_lazyPrimaryKeyDictionary.TryGetValue( key, out v ) )
			{
				if( _db != null )
				{
					if( _notFounds != null && _notFounds.Contains( key ) )
					{
						return null;
					}

					v = _SelectOne( id );
					if( v == null )
					{
						if( _notFounds == null )
						{
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add( key );
					}
					else
					{
						_lazyPrimaryKeyDictionary.Add( key, v );
					}
				}
				else if( _loadFromMemory )
				{
					v = null;
				}
			}

			return v;
		}

		StoryCategory _SelectOne( int id )
		{
			// Parameter 1 binds the id, so the result columns start with type at column 0 and the
			// id comes from the argument.
			var q = _db.GetSelectQuery_StoryCategory();
			if( q == null )
			{
				return null;
			}
			if( !q.BindInt( 1, id ) )
			{
				return null;
			}

			StoryCategory v = null;
			if( q.Step() )
			{
				int _type = q.GetInt( 0 );
				int _charaType = q.GetInt( 1 );
				int _charaId = q.GetInt( 2 );
				string _title = q.GetText( 3 );
				string _subTitle = q.GetText( 4 );
				int _dispOrder = q.GetInt( 5 );
				v = new StoryCategory( id, _type, _charaType, _charaId, _title, _subTitle, _dispOrder );
			}
			// Reset runs whether or not a row was found, so the shared query can be stepped again
			// on the next lookup.
			q.Reset();

			return v;
		}
		
		public override void Unload()
		{
			// Memory-mode rows have no database to reload from, so clearing them would lose them.
			if( !_loadFromMemory )
			{
				_lazyPrimaryKeyDictionary.Clear();
			}
		}
	}
}
