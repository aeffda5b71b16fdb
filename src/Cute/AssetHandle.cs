/*
 * Describes one downloadable asset: where it lives on the server and on disk, whether the local
 * copy is current, and how to download it, load it into the asset manager and release it. Download
 * and Load store a callback, an optional LeanSemaphore and an optional error state, then call the
 * current phase delegate. When idle, that delegate queues the _Download or _Load coroutine with
 * the asset manager. Both coroutines end in Fin, which posts the semaphore, clears the per-request
 * state, returns to PhaseIdle and then runs the callback. Saved hashes are kept in SavedataManager
 * under the handle's filename and are compared with the manifest hash to decide whether to fetch
 * again. Loaded bundles are reference counted, and the three unload methods each release under
 * different flag rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using static Cute.Utility;

namespace Cute
{
	public partial class AssetHandle
	{
		/// <summary>
		/// Unknown is -1 and the named kinds count up from 0 in order; TextAsset is a second name
		/// for the value of Manifests, not a separate kind.
		/// </summary>
		public enum AssetType
		{
			Unknown = -1,
			Manifests,
			AssetBundle,
			Sound,
			Movie,
			BlobDB,
			MasterDB,
			TextAsset = Manifests,	// the manifests: the download thread reads them as text (DownloadManager)
		}

		/// <summary>
		/// Bits combined into attr; in this class only Compressed is tested, by BuildURL.
		/// </summary>
		public enum AttributeFlag
		{
			None = 0x00,
			Compressed = 0x01,
			Encrypted = 0x02,
		}

		/// <summary>
		/// Says when LZ4 data is expanded: Download expands it in SaveAsPersistentData before
		/// writing, Load expands it in _Load into a temporary file.
		/// </summary>
		public enum DecompressType {
			None,
			Download,
			Load,
		}

		/// <summary>
		/// Set by Download and Load and read by PhaseIdle to pick which coroutine to queue.
		/// </summary>
		enum RequestType {
			None,
			Download,
			Load,
		}

		/// <summary>
		/// Caps how many times _Load retries writing the temporary bundle file after an
		/// UnauthorizedAccessException before it shows an error dialog.
		/// </summary>
		const int THREADIO_MAX_RETRY_COUNT = 100;

		/// <summary>
		/// When true, _Load reads and decompresses on a ParallelJob and polls it each frame; when
		/// false it does the same work on the calling thread.
		/// </summary>
		public static bool enableThreadIO = true;
		/// <summary>
		/// Replaced whenever the all-manifest list is downloaded or its text is handed to
		/// DownloadAfterProcess.
		/// </summary>
		public static AllManfest allManifest { get; private set; }

		public bool isManifest { get; set; }
		public string manifestDataHash { get; set; }
		public AssetType assetType{ get; private set; }
		public string directory{ get; private set; }
		public string filename{ get; private set; }
		public string basename{ get; private  set; }
		/// <summary>
		/// Count of loads for a bundle: _Load raises it and only builds the bundle when it reaches
		/// 1; the unload methods lower it.
		/// </summary>
		public int reference { get; set; }
		public bool unloadCommon { get; set; }
		public bool unloadTemporary { get; set; }
		public int attr { get; private set; }
		public Action<AssetHandle> callback { get; private set; }
		/// <summary>
		/// 0 when a request starts and 1 only once the asset is current or saved; no value in
		/// between is set here.
		/// </summary>
		public float progress { get; private set; }
		/// <summary>
		/// Hashes only basename, so files with the same basename in different directories get the
		/// same name; BuildLocalPath adds the directory back only for sounds and movies.
		/// </summary>
		public string cryptFilename{
			get {
				if (_cryptFilename == null) {
					_cryptFilename = GenCryptoAssetFileName (basename);
				}
				return _cryptFilename;
			}
		}

		/// <summary>
		/// The getter works out the answer once and caches it; the setter overrides the cache,
		/// which is how a successful save marks the file current and how _Load forces a fetch
		/// again.
		/// </summary>
		public bool isReDownloadAsset {
			get {
				if (!_determinedRedownload) {
					_isRedownloadAsset = IsReDownloadAsset ();
				}
				return _isRedownloadAsset;
			}
			set {
				_isRedownloadAsset = value;
				_determinedRedownload = true;
			}
		}

		public DecompressType decompressType { get; private set; } 

		/// <summary>
		/// Field initializer, so it takes the asset manager's setting at construction time and is
		/// already set when the constructor body picks decompressType.
		/// </summary>
		bool isCompressionAssetBundle = Toolbox.AssetManager.isCompressionAssetBundle;
		string _cryptFilename;

		/// <summary>
		/// Returns the SHA-1 of the UTF-8 bytes of name as 40 lowercase hex digits, two per byte;
		/// PadLeft keeps a byte such as 0x0a as "0a" rather than "a".
		/// </summary>
		public static string GenCryptoAssetFileName(string name) {
			// get sha1
			if (sha1 == null) {
				// Created on first use and reused by every later call through the static field.
				sha1 = new SHA1CryptoServiceProvider ();
			}
			if (utf8 == null) {
				utf8 = new UTF8Encoding ();
			}

			byte[] hash_data = utf8.GetBytes (name);
			byte[] bytes = sha1.ComputeHash (hash_data);
			var builder = new StringBuilder();
			for (var i = 0; i < bytes.Length; ++i) {
				var hex = Convert.ToString(bytes[i], 16).PadLeft(2,'0');
				builder.Append(hex);
			}
			return builder.ToString();
		}

		private static SHA1CryptoServiceProvider sha1;
		private static UTF8Encoding utf8;

		/// <summary>
		/// A handle with no manifest hash, for finding an asset's local path.
		/// </summary>
		public static AssetHandle Create(string name){
			// Passing a null hash makes DetermineIsReDownloadAsset treat the asset as needing a
			// download.
			return Create(name, null);
		}

		public static AssetHandle Create(string name, string manifestDataHash, bool isManifest = false, int attr = 0){
			AssetHandle assetHandle = new AssetHandle(name, manifestDataHash, isManifest, attr);
			
			return assetHandle;
		}

		/// <summary>
		/// asset URL構築
		/// </summary>
		private string BuildURL(){
			// Picks the server URL from assetType. For compressed sound-free kinds on a remote
			// server the manifest hash replaces the filename in the path; otherwise the filename
			// is used with ".lz4" added when compressed. For example, a compressed "a.unity3d"
			// with local bundles gives the bundle URL plus "/a.unity3d.lz4".
			string url;
			string ext = string.Empty;

			if( ( attr & (int)AttributeFlag.Compressed ) != 0 ) {
				ext = ".lz4";
			}

			switch( assetType ) {
			// マニフェストファイル
			case AssetType.Manifests:
				// Sound and movie manifests and names ending in "_assetmanifest" are served from a
				// "/manifest/" folder under their own base URLs; every other manifest sits
				// directly under the manifests URL.
				if (filename.Equals ("soundmanifest")) {
					url = CustomPreference.GetSoundResourceURL() + "/manifest/" + filename;
				} else if (filename.Equals ("moviemanifest")) {
					url = CustomPreference.GetMoiveResourceURL () + "/manifest/" + filename;
				} else if (filename.EndsWith ("_assetmanifest")) {
					url = CustomPreference.GetAssetBundleURL() + "/manifest/" + filename;
				} else {
					url = CustomPreference.GetManifestsURL() + "/" + filename;
				}
				break;
			// サウンド
			case AssetType.Sound:
				// Sound URLs always use the directory and the manifest hash, whether or not the
				// file is compressed.
				url = CustomPreference.GetHushSoundResourceURL () + "/" + directory + "/" + manifestDataHash;
				break;
			// ムービー
			case AssetType.Movie:
				url = CustomPreference.GetMoiveResourceURL () + "/" + filename;
				break;
			// bdb
			case AssetType.BlobDB:
				if( ext == ".lz4" && CustomPreference.isLocalAssetBundles==false ) {
					url = CustomPreference.GetHushBlobResourceURL() + "/" + manifestDataHash;
				} else {
					url = CustomPreference.GetBlobResourceURL() + "/" + filename + ext;
				}
				break;
			// mdb
			case AssetType.MasterDB:
				if( ext == ".lz4" && CustomPreference.isLocalAssetBundles==false ) {
					url = CustomPreference.GetHushMasterResourceURL() + "/" + manifestDataHash;
				} else {
					url = CustomPreference.GetMasterResourceURL() + "/" + filename + ext;
				}
				break;
			// アセットバンドル全般 (unity3d)
			default:
				if (ext == ".lz4" && CustomPreference.isLocalAssetBundles == false) {
					url = CustomPreference.GetHushAssetBundleURL () + "/" + manifestDataHash;
				} else {
					url = CustomPreference.GetAssetBundleURL () + "/" + filename + ext;
				}
				break;
			}
			return url;
		}

		/// <summary>
		/// Builds the on-disk path under AssetManager.savePath; when crypt names are on, the SHA-1
		/// of basename replaces the file name. For example, "bgm/x.acb" becomes savePath + "/bgm/"
		/// + the hex hash of "x.acb".
		/// </summary>
		public string BuildLocalPath(){
			string path;

			bool isCryptAssetFileName = Toolbox.AssetManager.isCtyptAssetFileName;

			switch (assetType) {
			// マニフェストファイル
			case AssetType.Manifests:
				// Every manifest branch yields the same "/manifest/" path, so all manifest kinds
				// share one folder.
				if (filename.Contains ("manifest") == false) {
					path = AssetManager.savePath + "/manifest/" + (isCryptAssetFileName ? cryptFilename : filename);
				} else if (filename.Equals ("soundmanifest")) {
					path = AssetManager.savePath + "/manifest/" + (isCryptAssetFileName ? cryptFilename : filename);
				} else if (filename.Equals ("moviemanifest")) {
					path = AssetManager.savePath + "/manifest/" + (isCryptAssetFileName ? cryptFilename : filename);
				} else {
					path = AssetManager.savePath + "/manifest/" + (isCryptAssetFileName ? cryptFilename : filename);
				}
				break;
			// サウンド
			case AssetType.Sound:
				// Without crypt names, filename already carries its directory, so the directory is
				// only added explicitly in front of the hashed name.
				path = AssetManager.savePath + "/" + (isCryptAssetFileName ? directory + "/" + cryptFilename : filename);
				break;
			// ムービー
			case AssetType.Movie:
				path = AssetManager.savePath + "/" + (isCryptAssetFileName ? directory + "/" + cryptFilename : filename);
				break;
			// アセットバンドル
			default:
				// Bundles, databases and unknown kinds all go to the bundle folder, and the hashed
				// name there carries no directory.
				path = AssetManager.savePath + Toolbox.AssetManager.directoryAssetBundleFile + "/" + (isCryptAssetFileName ? cryptFilename : filename);
				break;
			}

			return path;
		}

		/// <summary>
		/// Parses manifest CSV rows into handles registered with the asset manager. Column 0 is the
		/// asset name and column 1 its hash, so each row needs at least two columns. With
		/// compression on, ".lz4" rows register under the name without ".lz4" and with the
		/// Compressed flag, rows with neither ".lz4" nor ".unity3d" register as-is, and plain
		/// ".unity3d" rows are skipped. With compression off, only rows without ".lz4" register.
		/// </summary>
		private void _LoadManifestContent(string manifestCsv) {
			ArrayList manifest_list  = null;
			manifest_list = Utility.ConvertCSV (manifestCsv, false);

			for (int i = 0; i < manifest_list.Count; i++) {
				ArrayList arr = (ArrayList)manifest_list [i];
				string[] manifest_data = (string [])arr.ToArray (typeof(string));

				// Rows naming another bundle manifest or the sound manifest become manifest
				// handles, so their type is Manifests rather than being judged by extension.
				bool isManifest = (manifest_data [0].Contains ("_assetmanifest") || manifest_data [0].Equals ("soundmanifest"));

				if (Toolbox.AssetManager.isCompressionAssetBundle == true) {
					if (manifest_data [0].Contains (".lz4")) {
						// 圧縮
						string noextName = manifest_data [0].Replace (".lz4", string.Empty);
						AssetHandle info = AssetHandle.Create (noextName, manifest_data [1], isManifest, (int)AttributeFlag.Compressed);
						Toolbox.AssetManager.RegistHandle (noextName, info);
						continue;

					} else if (!manifest_data [0].Contains (".unity3d")) {
						//　圧縮していないバンドルファイル
						string noextName = manifest_data [0].Replace (".lz4", string.Empty);
						AssetHandle info = AssetHandle.Create (noextName, manifest_data [1], isManifest);
						Toolbox.AssetManager.RegistHandle (noextName, info);
						continue;
					}

				}else if (manifest_data [0].Contains (".lz4") == false) {
					// 通常時
					string noextName = manifest_data [0].Replace (".lz4", string.Empty);
					AssetHandle info = AssetHandle.Create (noextName, manifest_data [1], isManifest);
					Toolbox.AssetManager.RegistHandle (noextName, info);
					continue;
				}
			}

		}

		/// <summary>
		/// Maps the extension, matched exactly and case-sensitively, to a type; ".MP4" or a name
		/// with no extension gives Unknown, which the URL and path builders treat like a bundle and
		/// _Load ignores.
		/// </summary>
		public static AssetType JudgeAssetType(string assetName) {
			AssetType type;
			string ext =  Path.GetExtension (assetName);

			if( ext.Equals(".mp4") || ext.Equals(".ogg") ) {
				type = AssetType.Movie;
			} else if( ext.Equals(".unity3d") ) {
				type = AssetType.AssetBundle;
			} else if( ext.Equals(".acb") || ext.Equals(".awb")) {
				type = AssetType.Sound;
			} else if( ext.Equals(".bdb")) {
				type = AssetType.BlobDB;
			} else if( ext.Equals(".mdb")) {
				type = AssetType.MasterDB;
			} else {
				type = AssetType.Unknown;
			}
			return type;
		}

		/// <summary>
		/// Keeps name unchanged as filename and takes only its first path segment as directory, so
		/// "a/b/c.acb" gives directory "a" and basename "c.acb".
		/// </summary>
		private AssetHandle(string name, string manifestDataHash, bool isManifest = false, int attr = 0) {
			string[] splitedName = name.Split ('/');
			if (splitedName.Length > 1) {
				directory = name.Split ('/') [0];
			} else {
				directory = string.Empty;
			}
			this.filename = name;
			basename = Path.GetFileName (filename);
			this.attr = attr;
			this.isManifest = isManifest;
			this.manifestDataHash = manifestDataHash;

			// Bundles fetched while compression is on stay compressed on disk and are expanded
			// when loaded.
			decompressType = isCompressionAssetBundle ? DecompressType.Load : DecompressType.None;

			assetType = isManifest ? AssetType.Manifests :
				JudgeAssetType (name);

			phase = PhaseIdle;
			requestType = RequestType.None;
			unloadCommon = false;
			unloadTemporary = false;
			// The earlier false is overwritten here, so unloadCommon ends up true only for the
			// names SetUnloadFlag lists.
			unloadCommon = SetUnloadFlag (this.filename);
			errorState = null;
		}

		/// <summary>
		/// True for the listed bundle names or any name containing "3d_shader"; such bundles stay
		/// loaded after _Load and are released only by UnloadCommon.
		/// </summary>
		private bool SetUnloadFlag(string filename) {
			if (filename.Equals ("atlas_commonnew.unity3d") ||
				filename.Equals("anime_fl_cmn_bg_00.unity3d") ||
				filename.Equals("anime_fl_cmn_footer_01.unity3d") ||
				filename.Equals("anime_fl_cmn_fukidashi_00.unity3d") ||
				filename.Equals("anime_fl_cmn_new_00.unity3d") ||
				filename.Equals("anime_fl_cmn_staminamax_00.unity3d") ||
				filename.Equals("anime_fl_cmn_staminarecovery_00.unity3d") ||
				filename.IndexOf("3d_shader")>=0) 
			{
				return true;
			}

			return false;
		}

		private void PhaseNone() {
			if (this.requestType == RequestType.None) {
			} else {
			}
		}

		/// <summary>
		/// Queues the coroutine that matches requestType and moves to a busy phase first, so a
		/// repeat Download or Load before Fin only replaces the callback, semaphore and error
		/// state.
		/// </summary>
		private void PhaseIdle() {
			if (this.requestType == RequestType.Download) {
				this.phase = PhaseDownloading;
				Toolbox.AssetManager.AddJob (_Download (), _DownloadCancel);
			}
			if (this.requestType == RequestType.Load) {
				this.phase = PhaseLoading;
				Toolbox.AssetManager.AddJob (_Load (), _LoadCancel);
			}
		}

		private void PhaseDownloading() {
		}

		private void PhaseLoading() {
		}

		/// <summary>
		/// A fetch is needed when there is no manifest hash, when no local file exists, or when the
		/// hash saved under filename differs from the manifest hash.
		/// </summary>
		private bool DetermineIsReDownloadAsset(){
			if (string.IsNullOrEmpty( manifestDataHash)) {
				return true;
			}
			var localPath = BuildLocalPath ();

			if (File.Exists (localPath)) {
				string hashsum = Toolbox.SavedataManager.GetString( this.filename, string.Empty);
				if (hashsum.ToString() != manifestDataHash) {
					return true;
				}
				else{
					return false;
				}
			} else {
				return true;
			}
		}

		public bool IsReDownloadAsset(){
			if (_determinedRedownload) {
				return _isRedownloadAsset;
			}
			return (isReDownloadAsset = DetermineIsReDownloadAsset ());
		}

		/// <summary>
		/// Writes the downloaded bytes, LZ4-expanded first when asked, to the local path. An
		/// IOException whose HRESULT low word is 32 is rethrown as a plain Exception; any other
		/// failure returns LOCAL_CAPACITY_OVER.
		/// </summary>
		private AssetErrorState.Code SaveAsPersistentData(byte[] bytes, bool decompress = false) {
			try {
				var binary = bytes;
				if (decompress) {
					byte[] data = null;
					LZ4Plugin.decompressSafe (ref data, bytes);
					binary = data;
				}
				File.WriteAllBytes (BuildLocalPath (), binary);

			} catch (Exception e) {
				if (e is IOException) {
					// Masking with 0xFFFF keeps the Win32 error code held in the low 16 bits of
					// the HRESULT.
					int errorCode = System.Runtime.InteropServices.Marshal.GetHRForException (e) & 0xFFFF;
                    if (errorCode == 32) // sharing violation
                        throw new Exception("sharing violation on " + BuildLocalPath());
				}

				return AssetErrorState.Code.LOCAL_CAPACITY_OVER;
			}

			//  ハッシュデータの保存
			if (!string.IsNullOrEmpty (manifestDataHash)) {
				// The stored hash becomes the hash of the bytes as downloaded, before any
				// decompression, and is saved under filename so DetermineIsReDownloadAsset finds
				// the file current next time.
				this.manifestDataHash = Utility.CreateHash (bytes).ToString ();
				Toolbox.SavedataManager.SetString (this.filename, this.manifestDataHash);
				this.isReDownloadAsset = false;
			}

			return AssetErrorState.Code.NONE;
		}

		/// <summary>
		/// ダウンロード元のURL
		/// </summary>
		public string url {
			get { return BuildURL (); }
		}

		/// <summary>
		/// 保存先のローカルパス
		/// </summary>
		public string localCachePath {
			get { return BuildLocalPath (); }
		}

		/// <summary>
		/// Why the last background download failed; null when it did not.
		/// </summary>
		public string errorMessage { get; set; }

		/// <summary>
		/// The hash of the data the last background download fetched.
		/// </summary>
		public string dataHash { get; set; }

		/// <summary>
		/// The text of a manifest the background download read instead of keeping the file.
		/// </summary>
		public string manifestText { get; set; }

		/// <summary>
		/// The bundle manifest entry this handle's data belongs to, when the caller set one.
		/// </summary>
		public AssetManifest assetManifest { get; set; }

		/// <summary>
		/// Finishes a download that the DownloadManager ran on its thread: a failure is reported to
		/// the error state, a manifest text becomes the manifest list, and fetched data has its hash
		/// saved so it counts as current.
		/// </summary>
		public IEnumerator DownloadAfterProcess() {
			// Only one branch runs, in this order: an error beats manifest text, which beats a
			// data hash; an error with no error state is just cleared.
			if (errorMessage != null) {
				if (errorState != null) {
					errorState.Report (this.filename, AssetErrorState.Code.SERVER_UNDEFINED_ERROR);
				}
				errorMessage = null;
			} else if (manifestText != null) {
				allManifest = new AllManfest (manifestText);
				manifestText = null;
			} else if (dataHash != null) {
				manifestDataHash = dataHash;
				Toolbox.SavedataManager.SetString (filename, dataHash);
				isReDownloadAsset = false;
			}
			Fin ();
			yield break;
		}

		/// <summary>
		/// Fetches the asset from its URL and saves it locally. Only assets that need it are
		/// fetched. A manifest is read at once: the all-manifest list becomes allManifest, a bundle
		/// manifest registers its handles, any other manifest is opened as the manifest DB.
		/// </summary>
		IEnumerator _Download() {
			// Polls the semaphore once per frame; cancellation is checked only after a slot is
			// taken, and Fin gives that slot back.
			if (semaphore != null) {
				while (!semaphore.TryWait ()) {
					yield return null;
				}

				if (errorState != null && errorState.canceled) {
					errorState.Report (this.filename, AssetErrorState.Code.CANCELED);
					Fin ();
					yield break;
				}
			}

			// Manifests are always fetched; other assets are skipped, with progress set to 1, when
			// their local copy matches.
			if (!isManifest && !isReDownloadAsset) {
				progress = 1.0f;
				Fin ();
				yield break;
			}

			while (true) {
				WWW www = new WWW (url);
				yield return www;

				AssetErrorState.Code result = AssetErrorState.Code.NONE;
				// A 404 prefix gives not-found, text containing "timed out" in any case gives
				// timeout, and any other error is undefined.
				if (!string.IsNullOrEmpty (www.error)) {
					if (www.error.StartsWith ("404")) {
						result = AssetErrorState.Code.SERVER_NOT_FOUND_ERROR;
					} else if (www.error.IndexOf ("timed out", StringComparison.OrdinalIgnoreCase) >= 0) {
						result = AssetErrorState.Code.SERVER_TIMEOUT;
					} else {
						result = AssetErrorState.Code.SERVER_UNDEFINED_ERROR;
					}
				} else {
					byte[] bytes = www.bytes;
					result = SaveAsPersistentData (bytes, decompressType == DecompressType.Download);
					// Manifest contents are used right after a successful save, so the in-memory
					// manifest data matches what is on disk.
					if (result == AssetErrorState.Code.NONE && isManifest) {
						if (filename.Equals (AssetManager.allManifestName)) {
							allManifest = new AllManfest (Encoding.UTF8.GetString (bytes));
						} else if (filename.EndsWith (AssetManager.assetbundleManifestName)) {
							_LoadManifestContent (Encoding.UTF8.GetString (bytes));
						} else {
							Toolbox.AssetManager.OpenManifestDB (BuildLocalPath ());
						}
					}
				}

				if (result == AssetErrorState.Code.NONE) {
					progress = 1.0f;
					Fin ();
					yield break;
				}

				// With a caller-supplied error state the failure is reported and the request
				// finishes; without one the user is asked whether to retry.
				if (errorState != null) {
					errorState.Report (this.filename, result);
					Fin ();
					yield break;
				}

				AssetErrorState es = new AssetErrorState ();
				bool decided = false;
				es.ShowCommonErrorDialogAsync (result, () => {
					decided = true;
				});
				while (!decided) {
					yield return null;
				}
				// Only RETRY runs the loop again and refetches; any other decision ends the
				// coroutine here.
				if (es.lastDialogDecision != AssetErrorState.DialogDecision.RETRY) {
					yield break;
				}
			}
		}

		/// <summary>
		/// Returns the handle to idle with no request, then runs Fin to post the semaphore and call
		/// the callback.
		/// </summary>
		void _DownloadCancel() {
			phase = PhaseIdle;
			requestType = RequestType.None;

			Fin();
		}

		/// <summary>
		/// Shared by all handles, created on the first fallback with one slot, so fallback
		/// downloads started from _Load run one at a time.
		/// </summary>
		static Utility.LeanSemaphore downloadFallbackSemaphore;
		void _SafetyFallbackForCrappyDevice() {
			// Forces the resource manager down to one parallel task; called on every read, write
			// or bundle failure in _Load.
			if (Stage.ResourcesManager.fixedParallelTasks != 1) {
				Stage.ResourcesManager.fixedParallelTasks = 1;
			}
		}

		/// <summary>
		/// Loads the local file into the asset manager according to assetType and finishes with
		/// Fin, except where an error dialog path ends the coroutine.
		/// </summary>
		IEnumerator _Load() {
			if( semaphore != null) {
				while(true) {
					// セマフォが開かれたら終了
					if ( semaphore.TryWait () ) {
						break;
					}

					yield return null;
				}

				// エラーステータスがキャンセルならやめる
				if( errorState != null && errorState.canceled ) {
					errorState.Report(this.filename, AssetErrorState.Code.CANCELED);
					Fin();
					yield break;
				}
			}

			bool hasLoading = true;
			if (SingletonMonoBehaviour<Stage.SceneManager>.instance.GetLoadingObject() != null) {
				SingletonMonoBehaviour<Stage.SceneManager>.instance.GetLoadingObject().SetProgressFileName (filename);
			}

            // Assetマネージャーにロード
            string path = this.BuildLocalPath ();

            switch ( this.assetType ) {
			case AssetType.AssetBundle:
				// 再度ダウンロードフラグ
				++reference;

				// 最初のみ
				if (reference == 1) {
					// Gives one extra attempt when creating the bundle returns null before an
					// error dialog is shown.
					int readAssetBundleCount = 0;
				
					// もし失敗したら？ でファーストタイムフラグたて

					while (true) {


						UnityEngine.AssetBundle bundle = null;
						string assetBundleBinaryTempPath = null;

						// ネットワークデコンプレスの場合
						if (this.decompressType == AssetHandle.DecompressType.Load) {
							var decompressResult = AssetErrorState.Code.NONE;

							// LZ4 decompressed binary buffer
							byte[] rawBin = null;
							byte[] cBin = null;
							Exception exception = null;

							// make path
							assetBundleBinaryTempPath = AssetManager.tmpPath + "/" + this.cryptFilename + ".bin";
							if (!Directory.Exists(AssetManager.tmpPath)) {
								try {
									Directory.CreateDirectory(AssetManager.tmpPath);
								} catch (Exception e) {
									exception = e;
									decompressResult = AssetErrorState.Code.LOCAL_CAPACITY_OVER;
								}
							}

							var repeat_count = 0;
							var doRetry = false;
							var isThreadIOSharingViolation = false;
							var didFallbackDownload = false;
							// Each pass clears the flags and runs the job once. A read or
							// decompress failure falls back to a download once and then gives
							// FILE_READ_ERROR; an UnauthorizedAccessException on write retries up
							// to the cap; any other outcome leaves the loop.
							while (true) {
								isThreadIOSharingViolation = false;
								doRetry = false;
								exception = null;

								// do
								System.Action doJob = delegate() {
									// IO decompress
									try {
										cBin = System.IO.File.ReadAllBytes(path);
										LZ4Plugin.decompressSafe(ref rawBin, cBin);
										cBin = null;	// release
									}
									catch (Exception e) {
										exception = e;

										doRetry = true;

										return;
									}

									// IO write tmp
									try {
										var stream = new System.IO.FileStream(assetBundleBinaryTempPath, FileMode.Create);
										stream.Write(rawBin, 0, rawBin.Length);

										stream.Close();
										rawBin = null;	// release
									}
									catch (Exception e) {
										exception = e;

										if (e is System.UnauthorizedAccessException) {
											isThreadIOSharingViolation = true;
										} else {
											decompressResult = AssetErrorState.Code.LOCAL_CAPACITY_OVER;
										}
									}
								};

								if (enableThreadIO == true) {
									// The job runs on a worker, and the coroutine polls isDone
									// each frame so the main thread keeps running meanwhile.
									var job = ParallelJob.Dispatch (doJob);

									while (job.isDone == false) {
										yield return null;
									}
								} else {
									doJob ();
								}

								if (doRetry) {
									_SafetyFallbackForCrappyDevice ();

									// 本当にダメなor復号失敗
									if (didFallbackDownload) {
										decompressResult = AssetErrorState.Code.FILE_READ_ERROR;
										break;
									}

									// ダウンロードにフォールバック
									var otherSem = this.semaphore;
									// The handle's own semaphore, error state and callback are
									// saved here because _Download's Fin clears them, and they are
									// put back after the fallback finishes.
									var otherES  = this.errorState;
									// Forcing this true stops _Download from skipping a file whose
									// saved hash still matches.
									this.isReDownloadAsset = true;
									var originalCallback = this.callback;
									bool waiting = false;

									if (AssetHandle.downloadFallbackSemaphore == null) {
										AssetHandle.downloadFallbackSemaphore = new LeanSemaphore (1);
									}
									this.callback = null;
									this.semaphore = AssetHandle.downloadFallbackSemaphore;
									// With no error state, a failed fallback download shows the
									// retry dialog instead of reporting and finishing.
									this.errorState = null;
									this.callback = (lhs) => {
										waiting = true;
									};

									// ダウンロードもする
									Toolbox.AssetManager.AddJob (this._Download(), _DownloadCancel);

									while (waiting == false) {
										yield return null;
									}

									this.callback = originalCallback;
									this.semaphore = otherSem;
									this.errorState = otherES;

									didFallbackDownload = true;
								} else if (isThreadIOSharingViolation) {
									_SafetyFallbackForCrappyDevice ();

									// リトライ
									++repeat_count;
									if (repeat_count >= THREADIO_MAX_RETRY_COUNT) {
										break;
									}
								} else {
									break;
								}

							}

							// Reaching the retry cap shows a fixed error dialog and ends the
							// coroutine once it is closed.
							if (repeat_count >= THREADIO_MAX_RETRY_COUNT) {
								bool waiting = false;
								AssetErrorState es = new AssetErrorState ();
                                es.ShowErrorDialogAsync(Stage.StaticText.TextId.System0100, Stage.StaticText.TextId.System0101, false, ()=>{
									waiting = true;
								});
								while (!waiting) {
									yield return null;
								}
								yield break;
							}

							if (decompressResult != AssetErrorState.Code.NONE) {
	                            if (errorState != null) {
		                            errorState.Report (this.filename, decompressResult);
			                        Fin ();
				                    yield break;

	                            }

								AssetErrorState.DialogDecision status = AssetErrorState.DialogDecision.UNDECIDED;	
								AssetErrorState es = new AssetErrorState ();
								es.ShowCommonErrorDialogAsync (decompressResult, () => {
									status = es.lastDialogDecision;
								});
								while (status == AssetErrorState.DialogDecision.UNDECIDED) {
									yield return null;
								}
								yield break;
							}

							// file loading
							bundle = AssetBundle.CreateFromFile (assetBundleBinaryTempPath);

						} else {
							// Encrypted bundles are read whole, decrypted in memory and created
							// asynchronously, so the coroutine waits on the creation request.
							if (Toolbox.AssetManager.isCtyptAssetBundle) {
								var data = System.IO.File.ReadAllBytes (path);
								var crypt_data = CryptAES.DecryptRJ256 (data);
								var abcr = AssetBundle.CreateFromMemory (crypt_data);
								yield return abcr;

								bundle = abcr.assetBundle;
							} else {
								Exception loadException = null;
								try {
									// An exception here leaves bundle null, which goes to the
									// retry and dialog handling below.
									bundle = UnityEngine.AssetBundle.CreateFromFile(path);
								} catch (Exception e) {
									loadException = e;
								}
							}
						}


						if (bundle == null) {
							//bundleに格納できなかった場合
							_SafetyFallbackForCrappyDevice ();

							// もし失敗したら？ でファーストタイムフラグたて
							if (readAssetBundleCount <= 0) {
								readAssetBundleCount++;
								continue;
							}

							bool waiting = false;
							AssetErrorState es = new AssetErrorState ();
							es.ShowErrorDialogAsync(Stage.StaticText.TextId.System0100, Stage.StaticText.TextId.System0047, false, ()=>{
								waiting = true;
							});
							while (!waiting) {
								yield return null;
							}
							yield break;
						}

						//無事に格納された場合
						Toolbox.AssetManager.SetAssetBundle(this.filename, bundle);

						UnityEngine.AssetBundle b = bundle;
						string[] files;
						UnityEngine.Object[] assets;
						// Both branches pair file names with loaded objects; Unload(false) drops
						// the bundle but keeps the loaded objects, and bundles flagged
						// unloadCommon or named with a "3d_" prefix stay open.
						if (hasLoading == false) {
							// support Editor
							UnityEngine.AssetBundleRequest request = b.LoadAllAssetsAsync();
							while (!request.isDone) {
								yield return request;
							}
							files = b.GetAllAssetNames ();
							assets = request.allAssets;
							
							// realese assetBundle
							if (!(this.unloadCommon || this.filename.StartsWith("3d_")) ) {
								b.Unload(false);
								b = null;
							}
						} else {
							files = b.GetAllAssetNames ();
							assets = b.LoadAllAssets ();

							// realese assetBundle
							if (!(this.unloadCommon || this.filename.StartsWith("3d_")) ) {
								b.Unload(false);
								b = null;
							}
						}


						if (assetBundleBinaryTempPath != null) {
							try {
								// Errors while deleting the temporary file are ignored; the assets
								// are already loaded.
								File.Delete (assetBundleBinaryTempPath);
							} catch (Exception e) {
							}
							assetBundleBinaryTempPath = null;
						}

						var aol = new List<AssetObject>();
						// Pairs each bundle path with every loaded object whose name equals the
						// path's file name without extension, ignoring case: "assets/ui/icon.png"
						// matches an object named "Icon". An object matching several paths is
						// added once for each.
						for (int i = 0; i < files.Length; i++) {
							for (int j = 0; j < assets.Length; j++) {
								var basenamewithoutext = Path.GetFileNameWithoutExtension(files[i]);
								if (assets[j].name.ToLower().Equals(basenamewithoutext.ToLower())) {
									aol.Add (new AssetObject(files[i], assets [j]));
								}
							}
						}
						Toolbox.AssetManager.SetObjectList (this.filename, aol);
						break;
					}

				}
				break;

			case AssetType.Sound: {
					// The third argument is "/" plus the first two characters of filename, so a
					// sound filename needs at least two characters.
					SingletonMonoBehaviour<AudioManager>.instance.AddCueSheet (
						this.basename,
						Path.GetFileName (this.filename),
						string.Format("/{0}", this.filename.Substring(0,2))
					);
				} 
				break;

			case AssetType.Manifests:
				{
					if (this.filename.EndsWith ("_assetmanifest")) {
						_LoadManifestContent (System.Text.Encoding.UTF8.GetString (File.ReadAllBytes(path)));
					} else {
						Toolbox.AssetManager.OpenManifestDB(path);
					}
				}
				break;

			case AssetType.BlobDB:
				// Reads every row of the blobs table as a name and a byte array; the handle is
				// registered with a null bundle so lookups find the object list.
				using (var db = new Sqlite3Plugin.DBProxy ()) {
					var objList = new List<AssetObject> ();
					db.Open (path);
					// BDBのリストの取得
					using (var query = db.Query ("SELECT name, data FROM blobs")) {
						while (query.Step ()) {
							var str = query.GetText (0);
							var bytes = query.GetBlob (1);

							objList.Add (new AssetObject(str, bytes));
						}
					}

					// リスト登録
					Toolbox.AssetManager.SetAssetBundle(filename, null);
					Toolbox.AssetManager.SetObjectList (filename, objList);
				}
				break;

			case AssetType.MasterDB:
				{
					// do nothing
				}
				break;

			default:
				break;
			}

			Fin ();
		}

		void _LoadCancel() {
		}

		/// <summary>
		/// At zero references a bundle is released only if neither unloadCommon nor unloadTemporary
		/// is set; otherwise the count goes back to 1 so it stays loaded. The sound cue sheet is
		/// removed on every call, whatever the count.
		/// </summary>
		private bool _Unload() {
			--reference;

			if (reference == 0) {
				if(this.assetType == AssetType.AssetBundle ) {
					if (!unloadCommon && !unloadTemporary ) {
						Toolbox.AssetManager.UnloadAssetBundle (this.filename);
					} else {
						// 解放はしない
						reference++;
					}
				}
			} else if (reference < 0) {
				// おかしい
				reference = 0;
			}
			if (assetType == AssetType.Sound) {
				SingletonMonoBehaviour<AudioManager>.instance.RemoveCueSheet (basename);
			}
			return true;
		}

		/// <summary>
		/// Releases at zero only bundles marked unloadTemporary and clears that mark; any other
		/// bundle keeps a count of 1.
		/// </summary>
		private bool _UnloadTemporary() {
			--reference;

			if (reference == 0) {
				if(this.assetType == AssetType.AssetBundle ) {
					if ( unloadTemporary ) {
						Toolbox.AssetManager.UnloadAssetBundle (this.filename);
						unloadTemporary = false;
					} else {
						// 解放はしない
						reference++;
					}
				}
			} else if (reference < 0) {
				// おかしい
				reference = 0;
			}
			if (assetType == AssetType.Sound) {
				SingletonMonoBehaviour<AudioManager>.instance.RemoveCueSheet (basename);
			}
			return true;
		}

		/// <summary>
		/// Releases at zero only bundles marked unloadCommon; any other bundle keeps a count of 1.
		/// </summary>
		private bool _UnloadCommon() {
			--reference;

			if (reference == 0) {
				if(this.assetType == AssetType.AssetBundle ) {
					if (unloadCommon) {
						Toolbox.AssetManager.UnloadAssetBundle (this.filename);
					} else {
						// 解放はしない
						reference++;
					}
				}
			} else if (reference < 0) {
				// おかしい
				reference = 0;
			}
			if (assetType == AssetType.Sound) {
				SingletonMonoBehaviour<AudioManager>.instance.RemoveCueSheet (basename);
			}
			return true;
		}

		/// <summary>
		/// The slot is posted before the callback runs and the phase is idle by then, so the
		/// callback can start a new Download or Load at once; the callback itself is kept.
		/// </summary>
		private void Fin() {
			if (semaphore != null) {
				semaphore.Post ();
			}
			semaphore = null;
			errorState = null;

			this.phase = PhaseIdle;
			if (callback != null) {
				this.callback (this);
			}
		}


		/// <summary>
		/// Always returns true; the download happens only if the phase was idle, and callback
		/// receives this handle when it finishes.
		/// </summary>
		public bool Download(Action<AssetHandle> callback, LeanSemaphore semaphore = null, AssetErrorState errorState = null){
			requestType = RequestType.Download;
			progress = 0.0f;
			this.callback = callback;

			this.semaphore = semaphore;
			this.errorState = errorState;

			phase ();

			return true;
		}

		/// <summary>
		/// The private unload always returns true, so the phase is always reset to idle.
		/// </summary>
		public void Unload() {
			if (this._Unload ()) {
				this.phase = PhaseIdle;
			}

			requestType = RequestType.None;
		}

		public void UnloadCommon() {
			if (this._UnloadCommon ()) {
				this.phase = PhaseIdle;
			}

			requestType = RequestType.None;
		}

		public void UnloadTemporary() {
			if (this._UnloadTemporary ()) {
				this.phase = PhaseIdle;
			}

			requestType = RequestType.None;
		}

		RequestType requestType;
		AssetErrorState errorState;
		/// <summary>
		/// The current state step: PhaseIdle queues work, and the busy phases ignore new requests
		/// until Fin resets it.
		/// </summary>
		System.Action phase;
		LeanSemaphore semaphore;

		/// <summary>
		/// Set once isReDownloadAsset has been computed or assigned; _isRedownloadAsset holds the
		/// cached answer.
		/// </summary>
		bool _determinedRedownload;
		bool _isRedownloadAsset;

		/// <summary>
		/// Same flow as Download but queues _Load; the local file must already exist at
		/// BuildLocalPath.
		/// </summary>
		public bool Load( Action<AssetHandle> callback, LeanSemaphore semaphore = null, AssetErrorState errorState = null) {
			requestType = RequestType.Load;
			progress = 0.0f;
			this.callback = callback;

			this.semaphore = semaphore;
			this.errorState = errorState;

			phase ();

			return true;
		}

		public bool IsAssetBundle() {
			return (assetType == AssetType.AssetBundle) ? true : false;
		}

		public bool IsManifests() {
			return (assetType == AssetType.Manifests) ? true : false;
		}

		public bool IsSound() {
			return (assetType == AssetType.Sound) ? true : false;
		}

		/// <summary>
		/// True for sounds whose filename starts with lowercase "v" or "c".
		/// </summary>
		public bool IsSoundVoice() {
			if (assetType == AssetType.Sound) {
				if (filename.Substring (0, 1).Equals ("v") || filename.Substring (0, 1).Equals ("c")) {
					return true;
				}
			}
			return false;
		}
		public bool IsMovie() {
			return (assetType == AssetType.Movie) ? true : false;
		}
	}
}
