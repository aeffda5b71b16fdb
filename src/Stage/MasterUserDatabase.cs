// NOTE :
// このファイルは自動生成されたものです。
// 変更が必要な場合はテンプレートファイルを直編集してください。
// "Assets/GameBase/MasterDatabase/TEMPLATE"

using UnityEngine;
using Sqlite3Plugin;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	// 参照情報用データベースアクセスラッパー
	public class MasterUserDatabase : AbstractMasterDatabase
	{
		/// <summary>
		/// Connection shared by every query here; it is opened on demand by _GetOpenedDBProxy.
		/// </summary>
		private DBProxy _dbProxy;

		/// <summary>
		/// Each table object receives this wrapper, so its lookups fetch queries from the getters
		/// below.
		/// </summary>
		public MasterUserDatabase( DBProxy dbProxy )
		{
			_dbProxy = dbProxy;

			// 参照情報管理オブジェクトの作成
			this.masterUserLevel = new MasterUserLevel( this );
			this.masterUserRank = new MasterUserRank( this );
			this.masterMoPRankReward = new MasterMoPRankReward( this );
		}

		// 参照情報管理オブジェクト

		public MasterUserLevel masterUserLevel { get; private set; }
		public MasterUserRank masterUserRank { get; private set; }
		public MasterMoPRankReward masterMoPRankReward { get; private set; }

		private DBProxy _GetOpenedDBProxy()
		{
			// Opens with the proxy's own dbPath only when it is closed. The Open result is
			// discarded, so the proxy is returned whether or not opening succeeded.
			if( !_dbProxy.IsOpened() && _dbProxy.Open( _dbProxy.dbPath ) ) {}

			return _dbProxy;
		}

		/// <summary>
		/// Disposes the cached prepared statements, then lets each table drop its cached rows.
		/// Nulling the fields makes the next getter call prepare a fresh statement.
		/// </summary>
		public override void Unload()
		{
			if( _selectQuery_masterUserLevel != null ) {
				_selectQuery_masterUserLevel.Dispose();
				_selectQuery_masterUserLevel = null;
			}
			if( _selectQuery_masterUserRank != null ) {
				_selectQuery_masterUserRank.Dispose();
				_selectQuery_masterUserRank = null;
			}
			if( _selectQuery_masterMoPRankReward != null ) {
				_selectQuery_masterMoPRankReward.Dispose();
				_selectQuery_masterMoPRankReward = null;
			}

			if( masterUserLevel != null )
			{
				masterUserLevel.Unload();
			}
			if( masterUserRank != null )
			{
				masterUserRank.Unload();
			}
			if( masterMoPRankReward != null )
			{
				masterMoPRankReward.Unload();
			}
		}

		/// <summary>
		/// Runs arbitrary SQL on the shared connection, opening it first if needed.
		/// </summary>
		public override Query Query( string sql )
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();

			return _dbProxy.Query( sql );
		}

		// プリペアドクエリ

		//-------------------------------
		// user_level用

		private PreparedQuery _selectQuery_masterUserLevel = null;


		/// <summary>
		/// Prepared on the first call and then reused, so callers should Reset it rather than
		/// dispose it. Only Unload disposes it.
		/// </summary>
		public PreparedQuery GetSelectQuery_UserLevel()
		{
			if( _selectQuery_masterUserLevel == null )
			{
				DBProxy _dbProxy = this._GetOpenedDBProxy();

				// The `?` is parameter 1 for binding. Result columns are read by index in the
				// listed order, so reordering them shifts every GetInt index.
				_selectQuery_masterUserLevel = _dbProxy.PreparedQuery(
					"SELECT `stamina`,`max_friend`,`total_exp` FROM `user_level` WHERE `level`=?;"
				);
			}

			return _selectQuery_masterUserLevel;
		}


		/// <summary>
		/// Builds a new query on every call. The caller owns it and must dispose it.
		/// </summary>
		public Query GetSelectAllQuery_UserLevel()
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();

			return _dbProxy.Query(
				"SELECT `level`,`stamina`,`max_friend`,`total_exp` FROM `user_level`;"
			);
		}

		//-------------------------------
		// user_rank用

		private PreparedQuery _selectQuery_masterUserRank = null;


		public PreparedQuery GetSelectQuery_UserRank()
		{
			if( _selectQuery_masterUserRank == null )
			{
				DBProxy _dbProxy = this._GetOpenedDBProxy();

				// Single-row select by id. Column 0 of the result is rank_name, not the key.
				_selectQuery_masterUserRank = _dbProxy.PreparedQuery(
					"SELECT `rank_name`,`condition`,`reward_type_1`,`reward_1`,`reward_num_1`,`reward_type_2`,`reward_2`,`reward_num_2` FROM `user_rank` WHERE `id`=?;"
				);
			}

			return _selectQuery_masterUserRank;
		}


		public Query GetSelectAllQuery_UserRank()
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();

			return _dbProxy.Query(
				"SELECT `id`,`rank_name`,`condition`,`reward_type_1`,`reward_1`,`reward_num_1`,`reward_type_2`,`reward_2`,`reward_num_2` FROM `user_rank`;"
			);
		}

		//-------------------------------
		// mo_p_rank_reward用

		private PreparedQuery _selectQuery_masterMoPRankReward = null;


		public PreparedQuery GetSelectQuery_MoPRankReward()
		{
			if( _selectQuery_masterMoPRankReward == null )
			{
				DBProxy _dbProxy = this._GetOpenedDBProxy();

				// Result column order here defines the read indexes used for mo_p_rank_reward
				// rows.
				_selectQuery_masterMoPRankReward = _dbProxy.PreparedQuery(
					"SELECT `month`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `mo_p_rank_reward` WHERE `id`=?;"
				);
			}

			return _selectQuery_masterMoPRankReward;
		}


		public Query GetSelectAllQuery_MoPRankReward()
		{
			DBProxy _dbProxy = this._GetOpenedDBProxy();

			// The full-table form adds id as column 0, so every later column index is one higher
			// than in the single-row query.
			return _dbProxy.Query(
				"SELECT `id`,`month`,`rank_min`,`rank_max`,`reward_type`,`reward_id`,`reward_value`,`add_value_1`,`add_value_2`,`add_value_3` FROM `mo_p_rank_reward`;"
			);
		}
	}
}
