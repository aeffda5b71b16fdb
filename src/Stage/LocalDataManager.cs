/*
 * A singleton that opens one writable SQLite database, LocalData.db, in a subfolder of the asset
 * save path. It also provides the static XOR helpers that LocalDataBase uses on keys and values.
 * localLiveData lazily runs Init, builds LocalLiveData over the shared proxy and loads it. Unload,
 * also run from OnDestroy, unloads that object, disposes and closes the proxy, and clears the
 * ready flag so that Init can reopen the database.
 */
using System;
using System.IO;
using System.Text;

using Cute;


using Sqlite3Plugin;

namespace Stage {

	public class LocalDataManager : SingletonMonoBehaviour<LocalDataManager>
	{
		public const string DIRECTORY_NAME = "/d";
		const string DB_NAME = "/LocalData.db";

		DBProxy _localDataDbProxy = null;

		LocalLiveData _localLiveData = null;

		public LocalLiveData localLiveData
		{
			get
			{
				if ( _localLiveData == null )
				{
					Init();
					
					_localLiveData = new LocalLiveData( _localDataDbProxy );
					_localLiveData.Load();
				}
				return _localLiveData;
			}
		}

		public void Init()
		{
			// _isRedy is set only after the open succeeds, so a failed open leaves Init free to
			// retry.
			if ( _isRedy )
			{
				// すでに初期化済み
				return;
			}

			// assetManagerから保存パスを獲得する
			string saveDirPath = Cute.AssetManager.savePath + DIRECTORY_NAME;
			// 格納用のフォルダが作られているかの確認
			if ( ! Directory.Exists( saveDirPath ) )
			{
				// フォルダが作られていない場合
				Cute.Toolbox.AssetManager.CreateAppstoreSafeDirectory( saveDirPath );
			}	

			// それぞれのDBProxyを作成する
			if ( _localDataDbProxy == null )
			{
				string savePath = saveDirPath + DB_NAME;
				
				_localDataDbProxy = new DBProxy();
				bool result = _localDataDbProxy.OpenWritable( savePath );
				
				if ( result )
				{
					// OK
					_isRedy = true;
				}
				else
				{
					// With the proxy cleared, localLiveData builds LocalLiveData with a null
					// proxy, and its Load then returns false.
					_localDataDbProxy = null;
				}
			}
		}

		public void Unload()
		{
			if ( _localLiveData != null )
			{
				_localLiveData.Unload();
				_localLiveData = null;
			}

			if ( _localDataDbProxy != null )
			{
				if ( _localDataDbProxy != null )
				{
					_localDataDbProxy.Dispose();
					_localDataDbProxy.CloseDB();
					_localDataDbProxy = null;
				}
			}

			_isRedy = false;
		}

		public void Vacuum()
		{
		}

		public void OnDestroy()
		{
			Unload();
		}

		public static byte[] Encrypt( string value, byte[] key )
		{

			if ( String.IsNullOrEmpty( value ) )
			{
				// Null or empty input yields a one-byte array of zero, not an empty array.
				return new byte[ 1 ];
			}

			byte[] byteArray =
				Encoding.UTF8.GetBytes( value );
			
			return CalculateEncryptDecrypt( byteArray, key );
		}

		public static string Decrypt( byte[] byteArray, byte[] key )
		{
			byte[] value =
				CalculateEncryptDecrypt( byteArray, key );
			
			return Encoding.UTF8.GetString( value );
		}

		private static byte[] CalculateEncryptDecrypt( byte[] byteArray, byte[] key )
		{
			int keyLength = key.Length;
			int byteArrayLength = byteArray.Length;

			byte[] value = new Byte[ byteArrayLength ];

			for ( int i = 0; i < byteArrayLength; ++i )
			{
				// The key repeats cyclically. With an 8-byte key, index 8 uses key[0] and index 9
				// uses key[1]. Because XOR undoes itself, Decrypt reuses this same routine.
				value[i] = ( Byte )( byteArray[i] ^ key[i % keyLength] );
			}

			return value;
		}

	}

}
