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
	public class MasterMedleyPointRankDisp : AbstractMasterData
	{
		/// <summary>
		/// Table name for this master; single-row lookups select by id.
		/// </summary>
		public const string TABLE_NAME = "medley_point_rank_disp";

		/// <summary>
		/// Null when built from a list; in that case Get never queries, and the dictionary property
		/// never preloads because _preloaded is already true.
		/// </summary>
		private MasterMedleyDatabase _db;

		// メモリキャッシュ用

		private bool _loadFromMemory = false;
		/// <summary>
		/// True once every row is in the dictionary, either from the list constructor or from
		/// _ForcePreloadAllEntries.
		/// </summary>
		private bool _preloaded = false;
		/// <summary>
		/// Ids already missed by a database lookup, so Get skips the query for them. Unload does
		/// not clear it.
		/// </summary>
		private HashSet<int> _notFounds = null;
		private Dictionary<int, MedleyPointRankDisp> _lazyPrimaryKeyDictionary = new Dictionary<int, MedleyPointRankDisp>();

		public MasterMedleyPointRankDisp( MasterMedleyDatabase db )
			: base( db )
		{
			_db = db;
		}

		public MasterMedleyPointRankDisp( ArrayList list )
			: base( list )
		{
			// Rows are parsed by MedleyPointRankDisp(string[]); Dictionary.Add throws if two rows
			// share an id.
			_lazyPrimaryKeyDictionary = new Dictionary<int, MedleyPointRankDisp>( list.Count );

			int i = 0;
			int n = list.Count;
			for( ; i < n; i++ )
			{
				// DataRowをレコード引数型Dataに変換
				MedleyPointRankDisp medleyPointRankDisp = new MedleyPointRankDisp( (string[])((ArrayList)list[i]).ToArray(typeof(string)) );

				int primaryKeyValue = (int)medleyPointRankDisp.id;
				_lazyPrimaryKeyDictionary.Add( primaryKeyValue, medleyPointRankDisp );
			}

			_loadFromMemory = true;
			// Marks the full table as present, so the dictionary property returns the list data
			// without reading the database.
			_preloaded = true;
		}

		/// <summary>
		/// In database mode, the first access loads every row. It returns the live cache itself, so
		/// entries added later by Get appear in it too.
		/// </summary>
		public Dictionary<int, MedleyPointRankDisp> dictionary
		{
			get
			{
				if( ! _preloaded )
				{
					this._ForcePreloadAllEntries();
				}
		
				return _lazyPrimaryKeyDictionary;
			}
		}

		/// <summary>
		/// Same lookup order as the other masters: cache, then the known-miss set, then one
		/// database select whose result is cached either way.
		/// </summary>
		public MedleyPointRankDisp Get( int id )
		{
			// 主キー
			int primaryKeyValue = id;

			MedleyPointRankDisp retval;

			bool found = _lazyPrimaryKeyDictionary.TryGetValue( primaryKeyValue, out retval );
			if( ! found )
			{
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
					// Runs only when the id is neither cached nor known missing, and only in
					// database mode.
					retval = this._SelectOne( id );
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
						_lazyPrimaryKeyDictionary.Add( primaryKeyValue, retval );
					}
				}
			}

			return retval;
		}

		//-------------------------------
		// SELECT用

		private MedleyPointRankDisp _SelectOne( int id )
		{
			// Query を作成.
			PreparedQuery query = _db.GetSelectQuery_MedleyPointRankDisp();
			if( query == null )
			{
				// Query が確保できなかった時は何もできない.
				return null;
			}

			// prepared statement へのバインド.
			if( !query.BindInt( 1, id ) )
			{
				// バインド失敗.
				return null;
			}

			MedleyPointRankDisp retval = null;

			// レコードが存在する間実行.
			if( query.Step() )
			{
				// レコードの各フィールドを取得.
				int rankMin = query.GetInt( 0 );
				// Columns follow the SELECT order, which leaves out the bound id.
				int rankMax = query.GetInt( 1 );

				retval = new MedleyPointRankDisp( id, rankMin, rankMax );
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

		public override void Unload()
		{
			if( ! _loadFromMemory )
			{
				_lazyPrimaryKeyDictionary.Clear();
				// Resetting the flag makes the next dictionary access reload the whole table.
				_preloaded = false;
			}
		}

		/// <summary>
		/// Reads every row with a one-shot query that the using block disposes.
		/// </summary>
		private void _ForcePreloadAllEntries()
		{
			Query query = _db.GetSelectAllQuery_MedleyPointRankDisp();
			using( query )
			{
				while( query.Step() )
				{
					int id = query.GetInt( 0 );
					int rankMin = query.GetInt( 1 );
					int rankMax = query.GetInt( 2 );

					int primaryKeyValue = id;
					MedleyPointRankDisp medleyPointRankDisp = new MedleyPointRankDisp( id, rankMin, rankMax );
					// Rows already cached by Get are kept rather than replaced, and Add would
					// throw on them otherwise.
					if( _lazyPrimaryKeyDictionary.ContainsKey( primaryKeyValue ) == false )
					{
						_lazyPrimaryKeyDictionary.Add( primaryKeyValue, medleyPointRankDisp );
					}
				}
			}
			_preloaded = true;
		}

		/// <summary>
		/// Built once from the dictionary and then kept; Unload does not clear it.
		/// </summary>
		MasterRankDisp.RankMinMax[] _minMaxArray;
		public MasterRankDisp.RankMinMax[] GetMinMaxArray()
		{
			if( _minMaxArray == null )
			{
				// Reading dictionary preloads the table if needed. Array order follows dictionary
				// enumeration order, not id order.
				_minMaxArray = new MasterRankDisp.RankMinMax[dictionary.Count];
				int cnt = 0;
				foreach( KeyValuePair<int, MedleyPointRankDisp> d in dictionary )
				{
					_minMaxArray[cnt].rankMin = d.Value.rankMin;
					_minMaxArray[cnt].rankMax = d.Value.rankMax;
					cnt++;
				}
			}
			return _minMaxArray;
		}


		//-------------------------------------------------------------------------------------------
		// レコード引数型

		public class MedleyPointRankDisp
		{
			protected ObscuredInt _id;
			public ObscuredInt id { get { return _id; } }

			protected ObscuredInt _rankMin;
			public ObscuredInt rankMin { get { return _rankMin; } }

			protected ObscuredInt _rankMax;
			public ObscuredInt rankMax { get { return _rankMax; } }

			/// <summary>
			/// Row layout: id at column 0, rankMin at column 2 and rankMax at column 3. Column 1 is
			/// not read.
			/// </summary>
			public MedleyPointRankDisp( string[] record )
			{
				this._id = (ObscuredInt)Int32.Parse( record[0] );
				this._rankMin = (ObscuredInt)Int32.Parse( record[2] );
				this._rankMax = (ObscuredInt)Int32.Parse( record[3] );
			}

			public MedleyPointRankDisp(
				int id = 0,
				int rankMin = 0,
				int rankMax = 0 )
			{
				this._id = (ObscuredInt)id;
				this._rankMin = (ObscuredInt)rankMin;
				this._rankMax = (ObscuredInt)rankMax;
			}
		}
	}
}
