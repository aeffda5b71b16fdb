// NOTE :
// このファイルは自動生成されたものです。
// 変更が必要な場合はテンプレートファイルを直編集してください。
// "Assets/GameBase/MasterDatabase/TEMPLATE"

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sqlite3Plugin;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	// 参照情報管理オブジェクト
	public class MasterMedleyData : AbstractMasterData
	{
		/// <summary>
		/// Table name for this master; each lookup below selects one row of it by eventId.
		/// </summary>
		public const string TABLE_NAME = "medley_data";

		/// <summary>
		/// Database wrapper that supplies the prepared select query. It stays null when the object
		/// is built from an in-memory list, and then Get answers only from the dictionary.
		/// </summary>
		private MasterMedleyDatabase _db;

		// メモリキャッシュ用

		private bool _loadFromMemory = false;
		/// <summary>
		/// Keys that a database lookup has already missed, so Get does not query again for them. It
		/// is created on the first miss and Unload does not clear it.
		/// </summary>
		private HashSet<int> _notFounds = null;
		/// <summary>
		/// Cache keyed by eventId: filled one key at a time by Get in database mode, or fully by
		/// the list constructor.
		/// </summary>
		private Dictionary<int, MedleyData> _lazyPrimaryKeyDictionary = new Dictionary<int, MedleyData>();

		public MasterMedleyData( MasterMedleyDatabase db )
			: base( db )
		{
			_db = db;
		}

		public MasterMedleyData( ArrayList list )
			: base( list )
		{
			// Each row is an ArrayList of strings, converted to string[] and parsed by
			// MedleyData(string[]). Dictionary.Add throws on a duplicate eventId, so rows must
			// have unique keys.
			_lazyPrimaryKeyDictionary = new Dictionary<int, MedleyData>( list.Count );

			int i = 0;
			int n = list.Count;
			for( ; i < n; i++ )
			{
				// DataRowをレコード引数型Dataに変換
				MedleyData medleyData = new MedleyData( (string[])((ArrayList)list[i]).ToArray(typeof(string)) );

				int primaryKeyValue = (int)medleyData.eventId;
				_lazyPrimaryKeyDictionary.Add( primaryKeyValue, medleyData );
			}

			// Memory mode: Get returns null on a miss instead of querying, and Unload keeps the
			// dictionary because it has no other source.
			_loadFromMemory = true;
		}

		/// <summary>
		/// Looks in the cache first. On a miss in database mode it runs _SelectOne at most once per
		/// key, caching hits in the dictionary and misses in _notFounds, so a repeated call for a
		/// missing id returns null without touching the database.
		/// </summary>
		public MedleyData Get( int eventId )
		{
			// 主キー
			int primaryKeyValue = eventId;

			MedleyData retval;

			bool found = _lazyPrimaryKeyDictionary.TryGetValue( primaryKeyValue, out retval );
			if( ! found )
			{
				// With no database only the list constructor could have filled the dictionary, so
				// a miss yields null whether or not _loadFromMemory is set.
				if( _db == null )
				{
					retval = null;
					if( _loadFromMemory )
					{
						// 探して無ければ終わる
						return retval;
					}
				}
				else if( _notFounds != null && _notFounds.Contains( primaryKeyValue ) )
				{
					// DB見て無かったデータ
				}
				else
				{
					retval = this._SelectOne( eventId );
					if( retval == null )
					{
						if( _notFounds == null )
						{
							_notFounds = new HashSet<int>();
						}
						_notFounds.Add( primaryKeyValue );
					}
					else
					{
						// Add cannot collide here because TryGetValue has just failed for this
						// key.
						_lazyPrimaryKeyDictionary.Add( primaryKeyValue, retval );
					}
				}
			}

			return retval;
		}

		//-------------------------------
		// SELECT用

		private MedleyData _SelectOne( int eventId )
		{
			// Query を作成.
			PreparedQuery query = _db.GetSelectQuery_MedleyData();
			if( query == null )
			{
				// Query が確保できなかった時は何もできない.
				return null;
			}

			// prepared statement へのバインド.
			if( !query.BindInt( 1, eventId ) )
			{
				// バインド失敗.
				return null;
			}

			// Stays null when Step finds no row, and that null tells Get to record the key as not
			// found.
			MedleyData retval = null;

			// レコードが存在する間実行.
			if( query.Step() )
			{
				// レコードの各フィールドを取得.
				int eventLiveId = query.GetInt( 0 );
				// Column indexes follow the SELECT column order of the prepared query, which
				// starts after event_id because event_id is the bound key.
				int medleyType = query.GetInt( 1 );
				int staminaDebut = query.GetInt( 2 );
				int staminaRegular = query.GetInt( 3 );
				int staminaPro = query.GetInt( 4 );
				int staminaMaster = query.GetInt( 5 );
				// Only exactly 1 counts as true; 0, 2 or -1 all give false.
				bool storyFlag = query.GetInt( 6 ) == 1;

				retval = new MedleyData( eventId, eventLiveId, medleyType, staminaDebut, staminaRegular, staminaPro, staminaMaster, storyFlag );
			}
			else
			{
				// データが見つからなかった.
				// ここに来ても後処理は必要.
			}

			// 生成した Query の destroy は呼び出し側の責任において行ってください.
			// 今回は再利用するので reset だけして戻ります.
			query.Reset();

			return retval;
		}

		/// <summary>
		/// Clears cached rows only in database mode, where Get can reload them.
		/// </summary>
		public override void Unload()
		{
			if( ! _loadFromMemory )
			{
				_lazyPrimaryKeyDictionary.Clear();
			}
		}


		//-------------------------------------------------------------------------------------------
		// レコード引数型

		public class MedleyData
		{
			protected ObscuredInt _eventId;
			public ObscuredInt eventId { get { return _eventId; } }

			protected ObscuredInt _eventLiveId;
			public ObscuredInt eventLiveId { get { return _eventLiveId; } }

			protected ObscuredInt _medleyType;
			public ObscuredInt medleyType { get { return _medleyType; } }

			/// <summary>
			/// Per-difficulty stamina indexed by difficulty value minus one. The hook fills slots 0
			/// to 3.
			/// </summary>
			ObscuredInt[] _stamina = new ObscuredInt[ 5 ];

			protected ObscuredBool _storyFlag;
			public ObscuredBool storyFlag { get { return _storyFlag; } }

			public MedleyData( string[] record )
			{
				// Parses a full table row by fixed column positions: 0 to 2 here, 7 to 10 for the
				// four stamina values and 21 for the story flag. Int32.Parse throws on non-numeric
				// text.
				this._eventId = (ObscuredInt)Int32.Parse( record[0] );
				this._eventLiveId = (ObscuredInt)Int32.Parse( record[1] );
				this._medleyType = (ObscuredInt)Int32.Parse( record[2] );

				int staminaDebut = Int32.Parse( record[7] );
				int staminaRegular = Int32.Parse( record[8] );
				int staminaPro = Int32.Parse( record[9] );
				int staminaMaster = Int32.Parse( record[10] );

				this._storyFlag = (ObscuredBool)(Int32.Parse( record[21] ) == 1);

				this.ParserHook_staminaDebut_staminaMaster_staminaPro_staminaRegular( staminaDebut, staminaMaster, staminaPro, staminaRegular );
			}

			public MedleyData(
				int eventId = 0,
				int eventLiveId = 0,
				int medleyType = 0,
				int staminaDebut = 0,
				int staminaRegular = 0,
				int staminaPro = 0,
				int staminaMaster = 0,
				bool storyFlag = false )
			{
				this._eventId = (ObscuredInt)eventId;
				this._eventLiveId = (ObscuredInt)eventLiveId;
				this._medleyType = (ObscuredInt)medleyType;

				this._storyFlag = (ObscuredBool)storyFlag;

				this.ParserHook_staminaDebut_staminaMaster_staminaPro_staminaRegular( staminaDebut, staminaMaster, staminaPro, staminaRegular );
			}

			/// <summary>
			/// Maps the difficulty enum to a slot by subtracting one. For example, a difficulty
			/// whose value is 1 reads _stamina[0], the debut value, and a value of 4 reads
			/// _stamina[3]. A value of 0 gives index -1 and throws IndexOutOfRangeException.
			/// </summary>
			public ObscuredInt GetStamina( LiveDefine.eLiveDifficulty difficulty )
			{
				return _stamina[(int)difficulty - 1];
			}

			/// <summary>
			/// Parameters arrive in alphabetical order, so callers pass staminaMaster second. The
			/// body stores them in difficulty order: debut, regular, pro, master.
			/// </summary>
			protected void ParserHook_staminaDebut_staminaMaster_staminaPro_staminaRegular( int staminaDebut, int staminaMaster, int staminaPro, int staminaRegular )
			{ 
				// ParserHookカラム: column(staminaDebut) & column(staminaMaster) & column(staminaPro) & column(staminaRegular)
				this._stamina[0] = (ObscuredInt)staminaDebut;
				this._stamina[1] = (ObscuredInt)staminaRegular;
				this._stamina[2] = (ObscuredInt)staminaPro;
				this._stamina[3] = (ObscuredInt)staminaMaster;
			}
		}
	}
}
