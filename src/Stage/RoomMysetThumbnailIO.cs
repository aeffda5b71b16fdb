/*
 * Writes, reads and deletes thumbnail image files for numbered slots in a "myset" folder under the
 * asset save path. The file work itself goes to the RoomTextureIO passed in on each call. A save
 * also records the stored file name and the save time in the locally saved room data, and a load
 * checks that record first. StartSave and StartLoad refuse to start while _isRun is set, reset the
 * RoomTextureIO error, then run SaveFile or LoadFile synchronously, each of which clears _isRun on
 * every exit path. The outcome of the latest call is kept in _errorType for callers to read
 * through errorType.
 */
using System;
using System.Text;
using CaptureAndSaveLib;
using UnityEngine;

namespace Stage
{
	/*
	 * マイセット用テクスチャ入出力クラス
	 */
	public sealed class RoomMysetThumbnailIO
	{
		/// <summary>
		/// Slot number of the current or latest operation; SaveFile, LoadFile and DeleteFile set it
		/// and use it for the file name and the save-data key.
		/// </summary>
		private int					_runMySetNo;	// 実行マイセット番号
		/// <summary>
		/// Busy flag checked only by StartSave and StartLoad; DeleteFile neither reads nor sets it.
		/// </summary>
		private bool				_isRun;		// 実行判定
		/// <summary>
		/// Error of the latest save, load or delete, read by callers after each call returns.
		/// </summary>
		private RoomTextureIO.eErrorType		_errorType;	// エラーの種類
		//---------------------------------------------------------------------------------
		public RoomTextureIO.eErrorType errorType { get { return(_errorType); } }	// エラーの種類
		//---------------------------------------------------------------------------------
		/*
		 * 保存開始
		 */
		public bool StartSave( Texture2D saveTexture, RoomTextureIO.TextureData textureData, int mySetNo, long saveTime, RoomTextureIO textureIO, MonoBehaviour runCoroutine )
		{
			// A second start while marked running returns false and leaves the error and the files
			// untouched.
			if( _isRun == true ) { return(false); }								// 実行可か調べる
			textureIO.ResetError();												// エラーの種類をリセット
			// Copied right after the reset so errorType describes this operation, not the previous
			// one.
			_errorType = textureIO.errorType;

			_isRun = true;														// 実行中に設定
			// The save runs synchronously, so _isRun is already cleared when this returns. True
			// only means the save was started, and callers read its outcome from errorType.
			SaveFile( saveTexture, textureData, mySetNo, saveTime, textureIO );	// ファイルに保存
			return( true );
		}
		/*
		 * 読み込み開始
		 */
		public bool StartLoad( RoomTextureIO.TextureData textureData, int width, int height, int mySetNo, long saveTime, out Texture2D loadTexture, RoomTextureIO textureIO, MonoBehaviour runCoroutine )
		{
			// The out parameter must still be assigned on this early return.
			if( _isRun == true ) { loadTexture = null; return(false); }			// 実行可か調べる
			textureIO.ResetError();												// エラーの種類をリセット
			_errorType = textureIO.errorType;

			_isRun = true;														// 実行中に設定
			// Unlike StartSave, this returns the result of the load itself.
			bool result = LoadFile( textureData, width, height, mySetNo, saveTime, out loadTexture, textureIO );	// ファイルから読み込み
			return( result );
		}
		/*
		 * 保存
		 */
		private bool SaveFile( Texture2D saveTexture, RoomTextureIO.TextureData textureData, int mySetNo, long saveTime, RoomTextureIO textureIO )
		{
			_runMySetNo = mySetNo;
			try
			{
				string fileName;
				// textureIO writes the image and reports the stored file name through fileName,
				// which is what the save data records.
				bool result = textureIO.SaveFile(
						GetDirPath().ToString(), GetFileName( _runMySetNo ), textureData, saveTexture,
						out fileName );
				// On failure the save data is left unchanged and textureIO's error is kept.
				if( result == false )
				{	// 失敗
					_isRun = false;
					_errorType = textureIO.errorType;
					return(false);
				}
				// マイセットデータを設定
				LocalData.RoomSaveData roomSaveData = SingletonMonoBehaviour<LocalData>.instance.roomSaveData;
				System.Collections.Generic.Dictionary<int, LocalData.RoomSaveData.MysetData>
						mysetDic = SingletonMonoBehaviour<LocalData>.instance.roomSaveData.mysetThumbnailDataDic;
				// The save time is stored as a decimal string. LoadFile parses it back and
				// compares it with the time the caller asks for.
				LocalData.RoomSaveData.MysetData mysetData = new LocalData.RoomSaveData.MysetData( fileName, saveTime.ToString() );
				// One entry per slot: a repeated save of slot 3 replaces its entry rather than
				// adding a second one.
				if( mysetDic.ContainsKey( _runMySetNo ) == true )
				{	// 既に登録されているデータを上書き
					mysetDic[ _runMySetNo ] = mysetData;
				}
				else
				{	// 新規でデータを登録
					mysetDic.Add( _runMySetNo, mysetData );
				}
				// The room save data is persisted straight after the dictionary changes.
				roomSaveData.Save();	// データ保存
				_errorType = textureIO.errorType;
				_isRun = false;
				return(true);
			}
			catch
			{
				// An exception while textureIO still reports NONE or RUN gives no specific cause,
				// so UNKNOWN is recorded. Any other textureIO error is kept as the more specific
				// one.
				switch( textureIO.errorType )
				{
				case( RoomTextureIO.eErrorType.NONE ):
				case( RoomTextureIO.eErrorType.RUN ):	_errorType = RoomTextureIO.eErrorType.UNKNOWN;	break;
				default:								_errorType = textureIO.errorType;				break;
				}
				_isRun = false;
				return(false);
			}
		}
		/*
		 * 読み込み
		 */
		private bool LoadFile( RoomTextureIO.TextureData textureData, int width, int height, int mySetNo, long saveTime, out Texture2D loadTexture, RoomTextureIO textureIO )
		{
			_runMySetNo = mySetNo;
			try
			{
				System.Collections.Generic.Dictionary<int, LocalData.RoomSaveData.MysetData>
						mysetDic = SingletonMonoBehaviour<LocalData>.instance.roomSaveData.mysetThumbnailDataDic;
				LocalData.RoomSaveData.MysetData mysetData;
				// Three cases end in ERROR_NOT_FILE: no entry for the slot, a different save time,
				// or an empty stored path. For example, an entry saved at 1000 and requested with
				// 1001 is rejected without touching the file.
				if( mysetDic.TryGetValue( _runMySetNo, out mysetData ) == true )
				{
					long cmpSaveTime = 0;
					// A non-numeric stored time makes long.Parse throw, which lands in the catch
					// below.
					cmpSaveTime = long.Parse( mysetData._saveTime );
					if( cmpSaveTime != saveTime )
					{
						loadTexture = null;
						_isRun = false;
						_errorType = RoomTextureIO.eErrorType.ERROR_NOT_FILE;
						return(false);
					}
				}
				else
				{
					loadTexture = null;
					_isRun = false;
					_errorType = RoomTextureIO.eErrorType.ERROR_NOT_FILE;
					return(false);
				}
				if( String.IsNullOrEmpty( mysetData._thumbnailPass ) == true )
				{
					loadTexture = null;
					_isRun = false;
					_errorType = RoomTextureIO.eErrorType.ERROR_NOT_FILE;
					return(false);
				}
				Texture2D tempLoadTexture = null;
				// The directory and file name are rebuilt from the slot number, and the stored
				// path is passed alongside them.
				bool result = textureIO.LoadFile( GetDirPath().ToString(),
						GetFileName( _runMySetNo ), mysetData._thumbnailPass, textureData, width, height, out tempLoadTexture );
				if( result == false )
				{	// 失敗
					loadTexture = null;
					_isRun = false;
					return(false);
				}
				loadTexture = tempLoadTexture;
				_errorType = textureIO.errorType;
				_isRun = false;
				return(true);
			}
			catch
			{
				switch( textureIO.errorType )
				{
				case( RoomTextureIO.eErrorType.NONE ):
				case( RoomTextureIO.eErrorType.RUN ):	_errorType = RoomTextureIO.eErrorType.UNKNOWN;	break;
				default:								_errorType = textureIO.errorType;				break;
				}
				loadTexture = null;
				_isRun = false;
				return(false);
			}
		}
		/*
		 * 削除
		 */
		public bool DeleteFile( int mySetNo, RoomTextureIO textureIO )
		{
			// No busy check here, only an error reset before the delete.
			textureIO.ResetError();	// エラーの種類をリセット
			_runMySetNo = mySetNo;
			bool result = textureIO.DeleteFile( GetDirPath().ToString(), GetFileName( _runMySetNo ) );
			_errorType = textureIO.errorType;
			return( result );
		}
		/*
		 * ファイル名取得
		 */
		private string GetFileName( int mySetNo )
		{
			// Slot 7 gives "myset007.jpg". D3 only pads to at least three digits, so slot 1234
			// gives "myset1234.jpg".
			return( String.Format( "myset{0:D3}.jpg", mySetNo ) );
		}
		/*
		 * ディレクトリパス取得
		 */
		private StringBuilder GetDirPath()
		{
			// Builds "<savePath>/myset" anew on each call, and callers convert it with ToString.
			StringBuilder workDirPath = new StringBuilder( 128 );
			workDirPath.Append( Cute.AssetManager.savePath );
			workDirPath.Append( "/myset" );
			return( workDirPath );
		}
	}
}
