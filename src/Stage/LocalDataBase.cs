/*
 * Stores a subclass's key/value pairs in one SQLite table with two BLOB columns, scrambling each
 * key and value with its own byte array through LocalDataManager.Encrypt and Decrypt. Load creates
 * the table if needed, decrypts every row and hands it to LoadValue, and it runs only once until
 * _isLoaded is cleared. CheckUpdateList marks changed keys, loading first if needed. Save writes
 * each marked key's current GetValueString result inside one transaction, and on any failure it
 * rolls back and calls OnSaveError.
 */
using System;
using System.Collections.Generic;

using Sqlite3Plugin;

using Cute;


namespace Stage
{
	public abstract class LocalDataBase
	{
		public DBProxy dbProxy;
		public bool _isLoaded = false;

		/// <summary>
		/// Created on first use of preparedquery and reused by every Save until Unload disposes it.
		/// </summary>
		PreparedQuery _preparedquery = null;

		// placeholder key
		readonly byte[] ENCODE_KEY_ARRAY = new byte[] {
			0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
		};

		// placeholder key
		readonly byte[] ENCODE_VALUE_KEY_ARRAY = new byte[] {
			0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
		};

		/// <summary>
		/// For duplicate keys in the table, only the first decrypted value is kept here.
		/// </summary>
		Dictionary<string, string> _saveValueDic = new Dictionary<string, string>();
		/// <summary>
		/// Being a set, a key marked several times is written only once per Save.
		/// </summary>
		HashSet<string> _updateKeySet = new HashSet<string>();
		string tableName		 = string.Empty;

		public LocalDataBase( DBProxy proxy, string table )
		{
			this.dbProxy = proxy;
			this.tableName = table;
		}

		public PreparedQuery preparedquery
		{
			get
			{
				if ( _preparedquery == null )
				{
					// Parameter 1 takes the key blob and parameter 2 the value blob, matching the
					// save_key, save_value column order from CreateTable.
					_preparedquery = dbProxy.PreparedQuery(
						"INSERT OR REPLACE INTO `" + EscapeIdentifier( tableName ) + "` VALUES (? , ?);" );
				}

				return _preparedquery;
			}
		}


		public abstract void InitValue();

		// 呼び出し時は必ず先にLoad()メソッドを読んで、keyが存在するのかを保証する
		public abstract CodeStage.AntiCheat.ObscuredTypes.ObscuredString GetValueString( string key );

		public abstract void LoadValue( string key, string value );


		public virtual void Reset()
		{
		}


		public virtual void OnSaveSuccess()
		{
		}


		public virtual void OnSaveError()
		{
		}
		
		public virtual bool CheckErrorSave()
		{
			return false;
		}


		public virtual void Save()
		{
			if ( dbProxy == null )
			{
				OnSaveError();
				return;
			}

			PreparedQuery prequery = preparedquery;

			try
			{
				if ( ! dbProxy.Begin() )
				{
					throw new ApplicationException( "トランザクションの開始に失敗しました" );
				}

				foreach ( string key in _updateKeySet )
				{
					byte[] keyData =
						LocalDataManager.Encrypt( key, ENCODE_KEY_ARRAY );
					
					byte[] valueData =
						LocalDataManager.Encrypt( (string)GetValueString( key ), ENCODE_VALUE_KEY_ARRAY );

					prequery.BindBlob( 1, keyData );
					prequery.BindBlob( 2, valueData );
						
					if ( ! prequery.Exec() )
					{
						// Reset runs before the throw, so the shared statement is not left
						// mid-execution for the next Save.
						prequery.Reset();
						throw new ApplicationException( "データの保存に失敗しました" );
					}

					if ( ! prequery.Reset() )
					{
						throw new ApplicationException( "preparedqueryのResetに失敗しました" );
					}
				}

				if ( !dbProxy.Commit() )
				{
					throw new ApplicationException( "コミットに失敗しました" );
				}

				OnSaveSuccess();
			}
			catch ( System.Exception)
			{
				// Every throw above lands here, including a failed Begin, so Rollback is called
				// even when no transaction was opened.
				dbProxy.Rollback();

				// 失敗
				OnSaveError();
			}
		}


		public virtual bool Load()
		{
			if ( dbProxy == null )
			{
				return false;
			}

			if ( _isLoaded )
			{
				// ロード済み
				return true;
			}

			// ロードを一旦クリアしてから
			InitValue();

			// If a subclass reports an earlier failed save, its values are reset and the table is
			// never read, yet Load still reports success.
			if ( CheckErrorSave() )
			{
				// もしエラーが発生していた場合には、以下の処理をスルーして
				Reset();
				_isLoaded = true;
				return true;
			}
			
			bool result = CreateTable( tableName );

			if ( ! result )
			{
				// _isLoaded stays false here, so a later Load or CheckUpdateList tries again.
				return false;
			}

			string query = "SELECT `save_key`,`save_value` " +
				"FROM `" + EscapeIdentifier( tableName ) + "`;";

			using ( Query q = dbProxy.Query( query ) )
			{
				while ( q.Step() )
				{
					string key = LocalDataManager.Decrypt( q.GetBlob( 0 ), ENCODE_KEY_ARRAY );
					string value = LocalDataManager.Decrypt( q.GetBlob( 1 ), ENCODE_VALUE_KEY_ARRAY );

					if ( ! _saveValueDic.ContainsKey( key ) )
					{
						_saveValueDic.Add( key, value );
					}

					// LoadValue receives every row, including duplicate keys skipped by the
					// dictionary above.
					LoadValue( key, value );
				}
			}

			_isLoaded = true;

			return true;
		}


		public virtual void Unload()
		{
			if ( _preparedquery != null )
			{
				_preparedquery.Dispose();
			}

			_preparedquery = null;

			dbProxy = null;
		}


		public bool CreateTable( string tableName )
		{
			// "CREATE TABLE IF NOT EXISTS `tablename` (カラム名 型)"
			string query = "CREATE TABLE IF NOT EXISTS `" + EscapeIdentifier( tableName ) + "` (" +
										"save_key BLOB PRIMARY KEY," +
										"save_value BLOB" +
										");";

			bool result = dbProxy.Exec( query );
			
			return result;
		}


		public void CheckUpdateList( String setKey )
		{
			if ( ! _isLoaded )
			{
				// ロードされていない場合には、ロードする
				Load();
			}

			// The key is only recorded here; nothing is written until Save.
			_updateKeySet.Add(setKey);
		}


		static string EscapeIdentifier( string name )
		{
			if ( name == null )
			{
				return string.Empty;
			}

			// Doubling backticks keeps the name inside its backtick quoting; for example, a`b
			// becomes a``b.
			return name.Replace( "`", "``" );
		}


	}
}
