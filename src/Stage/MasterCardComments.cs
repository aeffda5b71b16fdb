/*
 * Serves card_comments rows, each a comment text with a voice flag and an insert word type,
 * identified by an id, a type byte and an index byte. The three parts are packed into one ulong
 * key, with the id in the low 32 bits, the type in the next 8 and the index in the 8 above that.
 * This key indexes a cache that Get fills on demand from a prepared query, remembering keys with
 * no row, or that the list constructor fills completely at once. GetKey and Get(ulong) let callers
 * carry the packed key and unpack it again, and IsVoice answers from one fixed type and index.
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
	public class MasterCardComments : AbstractMasterData
	{
		////////////////////////////////////////////////////////////
		// パブリック定数
		////////////////////////////////////////////////////////////

		public const string TABLE_NAME = "card_comments";

		/// <summary>
		/// コメントの種別 (type): AI is the room character's, read as RoomResourceDownloadManager reads it
		/// </summary>
		public enum eEmotion
		{
			AI = 2,
		}

		/// <summary>
		/// コメントの番号 (index)
		/// </summary>
		public enum eTiming
		{
			KEEP_ALIVE = 1,
		}

		////////////////////////////////////////////////////////////
		// プライベート変数
		////////////////////////////////////////////////////////////

		private MasterCardDatabase _db;
		private bool _loadFromMemory;
		private HashSet< ulong > _notFounds;
		private Dictionary< ulong, CardComments > _lazyPrimaryKeyDictionary;

		////////////////////////////////////////////////////////////
		// パブリックメソッド
		////////////////////////////////////////////////////////////

		// コンストラクタ
		public MasterCardComments( MasterCardDatabase db ) : base( db )
		{
			_lazyPrimaryKeyDictionary = new Dictionary< ulong, CardComments >();

			_db = db;
		}

		// コンストラクタ
		public MasterCardComments( ArrayList list ) : base( list )
		{
			_lazyPrimaryKeyDictionary = new Dictionary< ulong, CardComments >( list.Count );
		
			for( int index = 0, size = list.Count; index < size;  ++index )
			{
				CardComments elem = new CardComments( ( (ArrayList)list[ index ] ).ToArray( typeof ( string ) ) as string[] );
				// Uses the same packing as GetKey on a parsed row, so list-built entries are found
				// by Get; Add throws if two rows share id, type and index.
				ulong key = (ulong)(int)elem.id | ((ulong)(byte)elem.type) << 32 | ((ulong)(byte)elem.index) << 40;

				_lazyPrimaryKeyDictionary.Add( key, elem );
			}

			_loadFromMemory = true;
		}

		public ulong GetKey( int id, byte type, byte index )
		{
			// Example: id 5, type 2, index 1 gives 5 | 2<<32 | 1<<40 = 0x10200000005.
			return (ulong)id | ((ulong)type) << 32 | ((ulong)index) << 40;
		}

		public CardComments Get( ulong key )
		{	// ulong版の持ち回りのために..
			// Reverses GetKey: the low 32 bits give the id, and bits 32 to 39 and 40 to 47 give
			// type and index, so Get(GetKey(5, 2, 1)) looks up the same row as Get(5, 2, 1).
			int id = (int)(key & 0xFFFFFFFF);
			byte type = (byte)((key >> 32) & 0xFF);
			byte index = (byte)((key >> 40) & 0xFF);
			return Get(id, type, index);
		}

		/// <summary>
		/// Get with the type and index as a VoiceData holds them.
		/// </summary>
		public CardComments GetCardComments( int id, int type, int index )
		{
			// The casts keep only the low 8 bits, so a type of 258 is looked up as 2.
			return Get( id, (byte)type, (byte)index );
		}

		// operator [] ( int id, byte type, byte index )
		public CardComments Get( int id, byte type, byte index )
		{
			// The cache and the not-found set are both keyed by this packed value.
			ulong primaryKey = (ulong)id | ((ulong)type) << 32 | ((ulong)index) << 40;

			CardComments orm;
			if ( _lazyPrimaryKeyDictionary.TryGetValue( primaryKey, out orm ) == false )
			{
				// Without a database, a cache miss returns null directly.
				if ( _db != null )
				{
					// A key that already missed in the database returns null without a new query.
					if ( _notFounds != null && _notFounds.Contains( primaryKey ) )
					{
						return null;
					}
					
					orm = _SelectOne( id, type, index );
					if ( orm == null )
					{	// データがマスターテーブルにありません.
						if ( _notFounds == null )
						{
							_notFounds = new HashSet< ulong >();
						}

						_notFounds.Add( primaryKey );
						return null;
					}
				
					_lazyPrimaryKeyDictionary.Add( primaryKey, orm );
				}
			}
			return orm;
		}

		private CardComments _SelectOne( int id, byte type, byte index )
		{
			PreparedQuery query = _db.GetSelectQuery_CardComments();
			if ( query == null )
			{
				return null;
			}
			// Parameters 1 to 3 are id, type and index, matching the three key parts; a null query
			// or any failed bind returns null, which Get then records as not found.
			if ( !query.BindInt( 1, id ) )
			{
				return null;
			}
			if ( !query.BindInt( 2, type ) )
			{
				return null;
			}
			if ( !query.BindInt( 3, index ) )
			{
				return null;
			}

			CardComments orm = null;
			if ( query.Step() )
			{
				// Result columns are the voice flag (1 means true, any other value false), the
				// comment text and the insert word type.
				bool isVoice = ( query.GetInt( 0 ) == 1 );
				string comment = query.GetText( 1 );
				int insertWordType = query.GetInt( 2 );

				orm = new CardComments(
						id,
						type,
						index,
						isVoice,
						comment,
						insertWordType
						);
			}
			else
			{
			}

			// Resets the shared prepared statement so later lookups can bind it again.
			query.Reset();

			return orm;
		}

		public override void Unload ()
		{
			// Memory-loaded rows are kept because there is no database to reload them from; the
			// not-found set is left as it is.
			if ( _loadFromMemory == false )
			{
				_lazyPrimaryKeyDictionary.Clear();
			}
		}

		public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool IsVoice( int id )
		{
			// Checks the row with type 1 and index 1 for the given id; a missing row counts as
			// false.
			CardComments cc = Get( id, 1, 1 );
			return ( cc != null && cc.isVoice );
		}

		////////////////////////////////////////////////////////////
		// ORM
		////////////////////////////////////////////////////////////
		
		public class CardComments
		{
			////////////////////////////////////////////////////////////
			// クラス変数

			////////////////////////////////////////
			// PRIMARY KEY
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _id;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredByte _type;
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredByte _index;

			////////
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredBool _isVoice;  // isVoiceの有無
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredString _comment;  // コメント内容
			protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _insertWordType;  // 差し込み文型 0:文章取得時点ではなくしているもの

			////////////////////////////////////////////////////////////
			// パブリックメソッド
			////////////////////////////////////////////////////////////

			public CardComments( string[] record )
			{
				_id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse( record[ 0 ] );
				// byte.Parse throws for values outside 0 to 255 as well as for non-numeric text.
				_type = (CodeStage.AntiCheat.ObscuredTypes.ObscuredByte)byte.Parse( record[ 1 ] );
				_index = (CodeStage.AntiCheat.ObscuredTypes.ObscuredByte)byte.Parse( record[ 2 ] );
				// Column 3 counts as true only when it parses to 1; column 4 is taken as the
				// comment text unchanged.
				_isVoice = (CodeStage.AntiCheat.ObscuredTypes.ObscuredBool)(int.Parse( record[ 3 ] ) == 1);
				_comment = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)( record[ 4 ] );
				_insertWordType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)int.Parse( record[ 5 ] );
			}

			// コンストラクタ
			public CardComments( int id = 0, byte type = 0, byte index = 0, bool isVoice = false, string comment = "", int insertWordType = 0 )
			{
				_id = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)id;
				_type = (CodeStage.AntiCheat.ObscuredTypes.ObscuredByte)type;
				_index = (CodeStage.AntiCheat.ObscuredTypes.ObscuredByte)index;
				_isVoice = (CodeStage.AntiCheat.ObscuredTypes.ObscuredBool)isVoice;
				_comment = (CodeStage.AntiCheat.ObscuredTypes.ObscuredString)comment;
				_insertWordType = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)insertWordType;
			}

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id { get { return _id; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredByte type { get { return _type; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredByte index { get { return _index; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool isVoice { get { return _isVoice; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString comment { get { return _comment; } }
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt insertWordType { get { return _insertWordType; } }
		}
	}
}
