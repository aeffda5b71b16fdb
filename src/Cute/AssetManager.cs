/*
 * Keeps track of downloadable game content and the objects loaded from it. handleDictionary maps
 * asset names to AssetHandle objects, which are built on demand from rows of an SQLite manifest
 * database or registered directly for manifests. objectDictionary maps bundle file names to
 * AssetBundleObject entries, which LoadObject searches by path. InitializeManifest prepares the
 * cache directories, then fetches the top manifest, the quality-specific manifest and the shader
 * bundles, in that order. OpenManifestDB must succeed before the list builders that query
 * manifestDB without a null check, and Start must run before AddJob is used.
 */
namespace Cute
{
    using Sqlite3Plugin;
    using Stage;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;
    using static Utility;

    /// <summary>
    /// Unity component that registers itself as Toolbox.AssetManager in Start. Its state lives in
    /// the two dictionaries and the manifest database connection below.
    /// </summary>
    public class AssetManager : MonoBehaviour, IManager
    {
        /// <summary>
        /// Asset name to handle. Filled by RegistHandle, RequestDownload, TryGetAssetHandle and the
        /// download-list builders. Single entries are removed by ClearLocalCache and
        /// InitializeSoundManifest, and ClearAssetCacheAssetBundle empties it.
        /// </summary>
        private Dictionary<string, AssetHandle> handleDictionary = new Dictionary<string, AssetHandle>();
        /// <summary>
        /// Created in Start. AddJob relies on it existing, so jobs can only be queued after Start
        /// has run.
        /// </summary>
        private AsyncJob asyncJob;
        /// <summary>
        /// Bundle file name to its loaded AssetBundle and the AssetObject list taken from it.
        /// Filled by SetAssetBundle and SetObjectList, and searched by both LoadObject overloads.
        /// </summary>
        private Dictionary<string, AssetBundleObject> objectDictionary = new Dictionary<string, AssetBundleObject>();
        /// <summary>
        /// Opened by OpenManifestDB and closed by CloseDatabases. While it is null,
        /// TryGetAssetHandle only sees handles already in memory.
        /// </summary>
        private DBProxy manifestDB;
        /// <summary>
        /// Prepared lazily on manifestDB. It is disposed before the connection is closed or
        /// replaced, because it belongs to that connection.
        /// </summary>
        private PreparedQuery assetHandleQuery;
        private bool _isCtyptAssetBundle;
        private bool _isCtyptAssetFileName = true;
        private bool _isCompressionAssetBundle = true;
        /// <summary>
        /// Relative folder appended to savePath for bundle files. ClearLocalCache turns it into a
        /// name prefix for manifest rows.
        /// </summary>
        private string _directoryAssetBundleFile = "/a";
        public const string manifestFolderName = "/manifest/";
        public const string allManifestName = "all_dbmanifest";
        public const string assetbundleManifestName = "_assetmanifest";
        public const string soundManifestName = "soundmanifest";
        public const string movieManifestName = "moviemanifest";

        // Difinition Directory
        public const string directoryMySetThumbnail = "/myset";
        /// <summary>
        /// Sound cache subfolders under savePath. ClearLocalCache drops the leading slash and adds
        /// a trailing one, so "/b" selects manifest names that start with "b/".
        /// </summary>
        private const string directorySoundFileBgm = "/b";
        private const string directorySoundFileSe = "/s";
        private const string directorySoundFileVoice = "/v";
        private const string directorySoundFileVoiceStory = "/c";
        private const string directorySoundFileLiveSong = "/l";
        private const string directorySoundFileSeRoomItem = "/r";

        /// <summary>
        /// Read only by GetManifestCount, which counts its entries.
        /// </summary>
        private string[] assetbundleCategoryList = new string[]
        {
            "3d",
            "anime",
            "atlas",
            "banner",
            "bg",
            "campaign",
            "card",
            "cardsm",
            "chara",
            "comic",
            "dailybonus",
            "gachaselect",
            "item",
            "jacket",
            "live",
            "loginbonus",
            "master",
            "musicscores",
            "room",
            "skill",
            "story",
            "tutorial"
        };

        /// <summary>
        /// Captures the run of letters, digits, slashes and underscores between "resources/" and
        /// the next dot.
        /// </summary>
        private const string regPattern = @"resources/([0-9a-zA-Z/_]*)\.";
        public bool isCtyptAssetFileName { get { return this._isCtyptAssetFileName; } }
        public bool isCtyptAssetBundle { get { return this._isCtyptAssetBundle; } }
        public bool isCompressionAssetBundle { get { return this._isCompressionAssetBundle; } set { this._isCompressionAssetBundle = value; } }
        /// <summary>
        /// Cached on the first non-empty read of Application.persistentDataPath. While that value
        /// is empty, it is read again on every access.
        /// </summary>
        private static string _savePath = null;
        public static string savePath
        {
            get
            {
                if (string.IsNullOrEmpty(_savePath))
                {
                    _savePath = Application.persistentDataPath;
                }
                return _savePath;
            }
        }
        static private string _tmpPath = null;
        /// <summary>
        /// Resolved once from Application.temporaryCachePath. DeleteTemporaryDirectories removes
        /// this folder and CreateTemporaryFileDirectories recreates it.
        /// </summary>
        public static string tmpPath
        {
            get
            {
                if (_tmpPath == null)
                {
                    _tmpPath = Application.temporaryCachePath + "/tmp";
                }
                return _tmpPath;
            }
        }
        public string directoryAssetBundleFile { get { return _directoryAssetBundleFile; } }

        // ---------------------------------------------------------------

        #region MonoBehaviour methods
        IEnumerator Start()
        {
            // The job runner is created before the instance is published through Toolbox, so any
            // caller that finds it there can already queue jobs. The coroutine then yields once.
            asyncJob = new AsyncJob(this, 1);
            asyncJob.Start();
            Toolbox.AssetManager = this;
            yield return 0;
        }

        void OnDestroy()
        {
            // Releases the prepared query and then the database when the component is destroyed.
            CloseDatabases();
        }
        #endregion

        /// <summary>
        /// Adds three fixed entries to the category count, so with the 22 listed categories this
        /// returns 25.
        /// </summary>
        public int GetManifestCount()
        {
            int count = 0;

            count += assetbundleCategoryList.Length;
            count += 1;   
            count += 1;
            count += 1;

            return count;
        }

        #region files and directorty manipulation utility functions
        /// <summary>
        /// Creates the bundle, sound, thumbnail and manifest folders under savePath.
        /// Directory.CreateDirectory does nothing when a folder already exists, so calling this
        /// again is harmless.
        /// </summary>
        public void CreateLocalFileCacheDirectories()
        {
            CreateAppstoreSafeDirectory(savePath + directoryAssetBundleFile);

            CreateAppstoreSafeDirectory(savePath + directorySoundFileBgm);
            CreateAppstoreSafeDirectory(savePath + directorySoundFileSe);
            CreateAppstoreSafeDirectory(savePath + directorySoundFileVoice);
            CreateAppstoreSafeDirectory(savePath + directorySoundFileVoiceStory);
            CreateAppstoreSafeDirectory(savePath + directorySoundFileLiveSong);
            CreateAppstoreSafeDirectory(savePath + directoryMySetThumbnail);
            CreateAppstoreSafeDirectory(savePath + directorySoundFileSeRoomItem);
            CreateAppstoreSafeDirectory(savePath + "/manifest");
        }

        public void CreateTemporaryFileDirectories()
        {
            // Temporary means a file to store while processing an app.
            CreateAppstoreSafeDirectory(tmpPath);
        }

        private void DeleteTemporaryDirectories()
        {
            DeleteDirectoryRecursive(tmpPath);
        }

        /// <summary>
        /// Removes copies of the cache folders left under temporaryCachePath. It returns early when
        /// savePath is that same folder, so the live cache is never deleted.
        /// </summary>
        private void DeleteObsoleteDirectories()
        {
            var defaultPath = Application.temporaryCachePath;
            if (savePath.Equals(defaultPath))
            {
                return; // Do nothing if the save path was not moved from the Temporary Cache Path.
            }
            DeleteDirectoryRecursive(defaultPath + directoryAssetBundleFile);
            DeleteDirectoryRecursive(defaultPath + directorySoundFileBgm);
            DeleteDirectoryRecursive(defaultPath + directorySoundFileSe);
            DeleteDirectoryRecursive(defaultPath + directorySoundFileVoice);
            DeleteDirectoryRecursive(defaultPath + directorySoundFileVoiceStory);
            DeleteDirectoryRecursive(defaultPath + directorySoundFileLiveSong);
            DeleteDirectoryRecursive(defaultPath + directorySoundFileSeRoomItem);
            DeleteDirectoryRecursive(defaultPath + "/manifest");
        }
        #endregion

        //義務領域のディレクトリ作成(削除禁止)
        public void CreateAppstoreSafeDirectory(string absolutePath)
        {
            // Each folder is passed to ExcludeFromBackup right after it is created.
            Directory.CreateDirectory(absolutePath);
            ExcludeFromBackup(absolutePath);
        }

        //除外領域のディレクトリ作成削除
        public void DeleteDirectoryRecursive(string absolutePath)
        {
            // A missing folder is a no-op. Otherwise files are deleted first, then subfolders
            // recursively, then the folder itself. Any exception is swallowed, so a failure can
            // leave the tree partly deleted with no signal to the caller.
            if (!Directory.Exists(absolutePath))
            {
                return;
            }

            try
            {
                //ディレクトリが存在したら
                string[] files = Directory.GetFiles(absolutePath);
                foreach (string item in files)
                {
                    System.IO.File.Delete(item);
                }
                string[] dirs = Directory.GetDirectories(absolutePath);
                foreach (string item in dirs)
                {
                    DeleteDirectoryRecursive(item);
                }
                Directory.Delete(absolutePath);
            }
            catch (System.Exception)
            {
            }
        }

        /////////////////////////////////////////////////////////////
        // private methods for InitializeManifest
        private IEnumerator DownloadOrLoadForInitialize(string assetName, Stage.Loading progressUi, bool isManifest, AssetErrorState errorState = null)
        {

            // Looks the name up, which may query the manifest database. With no handle, or with a
            // handle flagged for re-download, it requests a remote download. Otherwise it loads
            // the local copy and adds one to the progress counter, so the counter moves only on
            // that branch. Either way the coroutine polls the completion flag once per frame.
            AssetHandle handle = this.GetAssetHandle(assetName, false);
            bool isDone = false;
            if (handle == null || handle.isReDownloadAsset)
            {
                var state = errorState;
                this.RequestDownload(assetName, isManifest, () => { isDone = true; }, false, null, state);
            }
            else
            {
                var state = errorState;
                this.CacheAsset(assetName, () => { isDone = true; }, null, state);
                if (progressUi != null)
                {
                    progressUi.AddDownloadedNum(1);
                }
            }

            while (!isDone)
            {
                yield return 0;
            }
        }

        private IEnumerator ConvergedAssetErrorHandler(AssetErrorState errorState)
        {
            // Used when none of the checked codes is set.
            AssetErrorState.Code preferredError = AssetErrorState.Code.SERVER_UNDEFINED_ERROR;

            // From a player's perspective, a capacity over issue is more actionable than a server issue.
            // Let's show this one first.
            if (errorState.HasError(AssetErrorState.Code.LOCAL_CAPACITY_OVER))
            {
                preferredError = AssetErrorState.Code.LOCAL_CAPACITY_OVER;
            }
            // Highest priority is a server internal error, which requires manual inspection.
            else if (errorState.HasError(AssetErrorState.Code.SERVER_UNDEFINED_ERROR))
            {
                preferredError = AssetErrorState.Code.SERVER_UNDEFINED_ERROR;
            }
            // Second highest priority is a missing file error.
            else if (errorState.HasError(AssetErrorState.Code.SERVER_NOT_FOUND_ERROR))
            {
                preferredError = AssetErrorState.Code.SERVER_NOT_FOUND_ERROR;
            }
            // Lowest priority is a timeout, whcih is transient.
            else if (errorState.HasError(AssetErrorState.Code.SERVER_TIMEOUT))
            {
                preferredError = AssetErrorState.Code.SERVER_TIMEOUT;
            }

            // Dialog已决定模式
            AssetErrorState.DialogDecision result = AssetErrorState.DialogDecision.UNDECIDED;

            // If any common error has occured, show a corresponding error dialog
            // and halt initialization process until the dialog is resolved.
            errorState.ShowCommonErrorDialogAsync(preferredError,
                                                    () => { result = errorState.lastDialogDecision; });
            // Blocks the calling coroutine until the dialog callback has stored a decision other
            // than UNDECIDED.
            while (result == AssetErrorState.DialogDecision.UNDECIDED)
            {
                yield return 0;
            }
        }

        // public methods for Misc/AssetBundleDownloader
        public IEnumerator InitializeManifest(System.Action callback, Stage.Loading progressUi = null)
        {
            //QualitySettingsでFPS対策
            QualitySettings.vSyncCount = 0;
            // Initialization runs at 60 fps and drops to 30 once the shaders are in.
            Application.targetFrameRate = 60;

            // Remove the deprecated voice story directory, so that 
            // the routine in ResourcesManager can avoid extra waiting period.
            try
            {
                var voiceDir = savePath + directorySoundFileVoiceStory;
                if (Directory.Exists(voiceDir))
                {
                    // Deletes the folder recursively. Failures are swallowed by the catch below,
                    // so initialization goes on.
                    Directory.Delete(voiceDir, true);
                }
            }
            catch (System.Exception)
            {
                // try/catch is needed due to the weird behavior of Directory.Delete on OS X
            }

            // Stale and temporary folders are removed before the cache folders are created.
            // tmpPath is deleted and then recreated, so it always starts empty.
            DeleteObsoleteDirectories();

            DeleteTemporaryDirectories();

            CreateLocalFileCacheDirectories();

            CreateTemporaryFileDirectories();

            // Download manifest manifests
            yield return StartCoroutine(DownloadOrLoadForInitialize(AssetManager.allManifestName, progressUi, true));

            // Apriori evaluate the hashed file name
            AssetHandle targetManifestHandle = AssetHandle.allManifest.FindTargetManifestHandle(QualityManager.GetAssetQualityLevel(), QualityManager.GetSoundQualityLevel());
            // If the name is already registered, RegistHandle keeps the existing handle. The next
            // step then resolves whichever handle is stored under that name.
            this.RegistHandle(targetManifestHandle.filename, targetManifestHandle);

            // Download manifest manifest
            yield return StartCoroutine(DownloadOrLoadForInitialize(targetManifestHandle.filename, progressUi, true));

            // Download and preload shaders
            for (var shaderIndex = 0; shaderIndex < 4; shaderIndex++)
            {
                if (shaderIndex == 0)
                {
                    yield return StartCoroutine(DownloadOrLoadForInitialize("3d_shader.unity3d", progressUi, false));
                }
                else
                {
                    yield return StartCoroutine(DownloadOrLoadForInitialize("3d_shader" + shaderIndex.ToString("D02") + ".unity3d", progressUi, false));
                }
            }

            Toolbox.SavedataManager.Save();

            //QualitySettingsでFPS対策
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 30;

            // Each listed path is passed to ResourcesManager.DeleteSoundFile. Any exception is
            // ignored, so a missing file or manager does not stop initialization.
            var notNeedPath = new[] { "l/song_1901.acb" };
            // Delete song_1901.acb
            try
            {
                ResourcesManager resourcesManager = ResourcesManager.instance;
                for ( int i = 0; i < notNeedPath.Length; ++i ){
                    resourcesManager.DeleteSoundFile(notNeedPath[i]);
                }
            }
            catch (System.Exception)
            {
            }


            // Runs only after every step above, including the save.
            if (callback != null) callback();
        }

        public void InitializeManifestForLiveViewer()
        {
            CreateLocalFileCacheDirectories();
        }

        public IEnumerator InitializeGameManifestForLiveViewer(System.Action callback, bool isLocal)
        {
            // The flag is set before any request, so the downloads below happen after it is in
            // place.
            CustomPreference.isLocalAssetBundles = isLocal;

            string strTemp = "master_assetmanifest";
            // Each of the three manifests is requested only when it is not already a handle in
            // memory; the database is not consulted. No error state is passed, so each wait ends
            // only when the request's callback fires.
            if (IsExistHandleDictionary(strTemp) == false)
            {
                bool isDone = false;
                this.RequestDownload(strTemp, true, () => { isDone = true; });

                while (!isDone)
                {
                    yield return 0;
                }
            }

            strTemp = "3d_assetmanifest";
            if (IsExistHandleDictionary(strTemp) == false)
            {
                bool isDone = false;
                this.RequestDownload(strTemp, true, () => { isDone = true; });

                while (!isDone)
                {
                    yield return 0;
                }
            }

            strTemp = "musicscores_assetmanifest";
            if (IsExistHandleDictionary(strTemp) == false)
            {
                bool isDone = false;
                this.RequestDownload(strTemp, true, () => { isDone = true; });

                while (!isDone)
                {
                    yield return 0;
                }
            }

            Toolbox.SavedataManager.Save();

            if (callback != null) callback();
        }

        /// <summary>
        /// ライブビューワ用に変更
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="progressUi"></param>
        /// <returns></returns>
        public IEnumerator InitializeSoundManifestForLiveViewer(System.Action callback, Stage.Loading progressUi = null)
        {
            // Skipped entirely when the sound manifest handle is already in memory. Save and
            // callback still run in that case.
            if (!this.IsExistHandleDictionary(AssetManager.soundManifestName))
            {
                bool isDone = false;
                do
                {
                    // A new error state per attempt keeps errors from an earlier attempt from
                    // affecting the next one.
                    AssetErrorState errorState = new AssetErrorState();

                    this.RequestDownload(AssetManager.soundManifestName, true, () => { isDone = true; }, false, null, errorState);

                    while (!isDone)
                    {
                        yield return 0;
                    }

                    // Only proceeds the loop if there was an error.
                    if (errorState.errorFlag == (int)AssetErrorState.Code.SERVER_NOT_FOUND_ERROR)
                    {
                        // If a not found error is detected in sound bundle because of
                        // a concurrency issue, retry the download using the obsolete url.
                        CustomPreference.SetUsingObsoleteSoundResourceURL(true);
                        isDone = false;

                        this.RequestDownload(AssetManager.soundManifestName, true, () => { isDone = true; }, false, null, errorState);

                        while (!isDone)
                        {
                            yield return 0;
                        }
                    }
                    else if (errorState.HasError())
                    {
                        isDone = false;
                        // errorFlag is cast back to a code to pick the dialog. The wait ends when
                        // the dialog's callback sets isDone.
                        errorState.ShowCommonErrorDialogAsync((AssetErrorState.Code)errorState.errorFlag, () => { isDone = true; });

                        while (!isDone)
                        {
                            yield return 0;
                        }

                        // If the Retry button has been chosen, retry the download request.
                        // Else if the Movie to the title button has been chosen, Quit the coroutine.
                        if (errorState.lastDialogDecision == AssetErrorState.DialogDecision.RETRY)
                        {
                            // retry the download request and continue the loop.
                            isDone = false;
                        }
                        else if (errorState.lastDialogDecision == AssetErrorState.DialogDecision.TERMINATE)
                        {
                            // Leaves the coroutine without saving and without invoking the
                            // callback.
                            yield break;
                        }
                    }
                } while (!isDone);
            }


            Toolbox.SavedataManager.Save();

            if (callback != null) callback();
        }

        public bool IsExistHandleDictionary(string name)
        {
            // Checks only the in-memory dictionary, never the manifest database. A key stored with
            // a null handle counts as absent.
            if (this.handleDictionary == null) { return false; }
            AssetHandle handle;
            bool result = this.handleDictionary.TryGetValue(name, out handle);
            if (!result) { return result; }
            return handle != null;
        }

        public void RebuildAssetBundleLiveViewer()
        {
        }

        public void RegistHandle(string key, AssetHandle handle)
        {
            try
            {
                // Dictionary.Add throws on a duplicate key, and the catch discards that, so the
                // first handle registered under a key is kept.
                handleDictionary.Add(key, handle);
            }
            catch(Exception)
            {

            }
        }

        private IEnumerator InitializeUnityManifest()
        {
            // Uses the runtime platform name as the handle name: Android, iOS, or Standalone for
            // every other platform.
            string manifestName = "Standalone";

            if (Application.platform == RuntimePlatform.Android)
            {
                manifestName = "Android";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                manifestName = "iOS";
            }

            AssetHandle handle = AssetHandle.Create(manifestName, null, true, 0);
            // Add is not guarded here, so this name must not already be a key when the coroutine
            // runs.
            handleDictionary.Add(manifestName, handle);

            bool isDone = false;
            // Polled once per frame until the download callback fires.
            handle.Download((AssetHandle h) => { isDone = true; }, null, null);

            while (!isDone)
            {
                yield return 0;
            }
        }

        public AssetBundleObject GetAssetBundleObject(string assetName)
        {
            // Returns null when the file name has not been registered by SetAssetBundle.
            AssetBundleObject abObj = null;
            if (objectDictionary.TryGetValue(assetName, out abObj))
            {
                return abObj;
            }
            return null;
        }

        public void DownloadAsset(string assetName, System.Action callback, Utility.LeanSemaphore semaphore, AssetErrorState errorState = null)
        {
            var semaphoreTemp = semaphore;
            // Always a remote download of a non-manifest asset, routed through RequestDownload.
            this.RequestDownload(assetName, false, callback, false, semaphoreTemp, errorState);
        }

        public void SetAssetBundle(string filename, UnityEngine.AssetBundle assetbundle)
        {
            AssetBundleObject objectTemp;
            // A name that is already registered keeps its AssetBundleObject, but its objects are
            // destroyed, the old bundle is unloaded with Unload(true), and the new bundle is
            // attached. The object list stays empty until SetObjectList is called again.
            if (objectDictionary.TryGetValue(filename, out objectTemp))
            {
                for (int n = 0; n < objectTemp.objectArray.Count; n++)
                {
                    objectTemp.objectArray[n].DestroyImmediate();
                }

                objectTemp.objectArray.Clear();
                objectTemp.Unload(true);
                objectTemp.SetAssetBundle(assetbundle);
            }
            else
            {
                //アセットバンドルが登録済みの例外処理が必要
                objectTemp = new AssetBundleObject();
                objectTemp.SetAssetBundle(assetbundle);
                objectDictionary.Add(filename, objectTemp);
            }
        }

        public void SetObjectList(string filename, List<AssetObject> objectList)
        {
            AssetBundleObject objectTemp;
            // Ignored unless SetAssetBundle registered the name first. The given list is stored as
            // is, and later unloads clear it.
            if (objectDictionary.TryGetValue(filename, out objectTemp))
            {
                objectTemp.objectArray = objectList;
            }
        }

        public void UnloadAssetBundle(string assetName)
        {
            AssetBundleObject abObj;

            // Destroys every extracted object, unloads the bundle, and removes the entry, so
            // LoadObject no longer finds its objects.
            if (objectDictionary.TryGetValue(assetName, out abObj))
            {
                for (int n = 0; n < abObj.objectArray.Count; n++)
                {
                    abObj.objectArray[n].DestroyImmediate();
                }

                abObj.objectArray.Clear();
                abObj.Unload(true);

                objectDictionary.Remove(assetName);
            }
        }

        public IEnumerator UnloadAssetAll()
        {
            // Unloads one handle per frame. The dictionary is enumerated across frames, so it must
            // not be changed until the coroutine ends, or the enumerator throws.
            foreach (var pair in this.handleDictionary)
            {
                pair.Value.Unload();
                yield return null;
            }
        }

        public bool OpenManifestDB(string absolutePath)
        {
            // The old prepared query is disposed first because it is tied to the connection that
            // is about to close. TryGetAssetHandle prepares a new one on the new connection.
            if (assetHandleQuery != null)
            {
                assetHandleQuery.Dispose();
                assetHandleQuery = null;
            }

            if (manifestDB != null)
            {
                manifestDB.CloseDB();
            }

            manifestDB = new DBProxy();

            // Returns whatever DBProxy.Open reports. The new proxy is stored either way.
            bool ret = manifestDB.Open(absolutePath);

            return ret;
        }

        AssetHandle TryGetAssetHandle(string assetName)
        {
            AssetHandle handle = null;

            // Memory first. A database hit is cached in the dictionary, so each name is queried
            // once. A miss is not cached, so later lookups query again.
            if (handleDictionary.TryGetValue(assetName, out handle))
            {
                return handle;
            }

            if (manifestDB != null)
            {
                if (assetHandleQuery == null)
                {
                    // Prepared once and then reused for every lookup. Binding indexes start at 1
                    // and column indexes at 0, as in SQLite.
                    assetHandleQuery = manifestDB.PreparedQuery("SELECT hash, attr FROM manifests WHERE name=?");
                }

                if (assetHandleQuery.BindText(1, assetName))
                {
                    if (assetHandleQuery.Step())
                    {
                        string hash = assetHandleQuery.GetText(0);
                        // The attr column is read as the handle kind and passed on to
                        // AssetHandle.Create as an int.
                        AssetHandleKind kind = (AssetHandleKind)assetHandleQuery.GetInt(1);

                        handle = AssetHandle.Create(assetName, hash, false, (int)kind);
                        handleDictionary[assetName] = handle;
                    }

                    // Reset clears the step state so the next lookup can bind and step the same
                    // statement again. It runs whether or not a row was found.
                    assetHandleQuery.Reset();
                }
            }

            return handle;
        }

        public void UnloadAsset(string assetName)
        {
            var handle = TryGetAssetHandle(assetName);
            // Movie handles are never unloaded here. Unknown names do nothing.
            if (handle != null && handle.assetType != AssetHandle.AssetType.Movie)
            {
                handle.Unload();
            }
        }

        public void UnloadTemporaryAssetAll()
        {
            // Only handles flagged by RegistTemporaryAsset are unloaded.
            foreach (var pair in this.handleDictionary)
            {
                if (pair.Value.unloadTemporary)
                {
                    pair.Value.UnloadTemporary();
                }
            }
        }

        public void UnloadTemporaryAsset(string assetName)
        {
            var handle = TryGetAssetHandle(assetName);
            if (handle != null && handle.unloadTemporary)
            {
                handle.UnloadTemporary();
            }
        }

        public void UnloadCommonAssetAll()
        {
            // Only handles flagged by RegistCommonAsset are unloaded.
            foreach (var pair in this.handleDictionary)
            {
                if (pair.Value.unloadCommon)
                {
                    pair.Value.UnloadCommon();
                }
            }
        }

        public void UnloadCommonAsset(string assetName)
        {
            var handle = TryGetAssetHandle(assetName);
            if (handle != null && handle.unloadCommon)
            {
                handle.UnloadCommon();
            }
        }

        public void CacheAsset(string assetName, Action callback, Utility.LeanSemaphore semaphore = null, AssetErrorState errorState = null)
        {
            var handle = TryGetAssetHandle(assetName);
            if (handle != null)
            {
                // The handle's callback argument is dropped.
                handle.Load((h) =>
                {
                    if (callback != null) callback();
                }, semaphore, errorState);
            }
            else
            {
                // With no handle, the callback still runs, right away, so a caller waiting on it
                // is not left hanging.
                if (callback != null) callback();
            }
        }

        bool TestObjectName(string searchKey, string objectPath)
        {
            // Walks backwards to the last '.'; len ends one position before it. A path with no
            // dot, or with its only dot at index 0, leaves len at -1 and fails.
            var len = objectPath.Length - 1;
            while (len >= 0)
            {
                if (objectPath[len--] == '.')
                {
                    break;
                }
            }

            if (len < 0)
            {
                return false;
            }

            // Compares the key backwards against the text before the dot, case-sensitively. For
            // key "chara/001" and path "resources/chara/001.prefab", all nine characters match and
            // i reaches -1, so it returns true. Any suffix matches too, so "ra/001" would also be
            // accepted.
            int i = searchKey.Length - 1;
            while (i >= 0 && len >= 0)
            {
                if (searchKey[i--] != objectPath[len--])
                {
                    return false;
                }
            }

            return (i == -1);
        }

        //指定パスでロードしたゲームオブジェクトを取得
        public System.Object LoadObject(string objectName, Type type, bool isIfFindLoad = false)
        {
            // Searches every registered bundle and returns the first object whose path matches and
            // whose runtime type equals the given type exactly. Passing UnityEngine.Object accepts
            // any type. Because the key is lowercased, only lowercase paths can match.
            if (string.IsNullOrEmpty(objectName))
            {
                return null;
            }

            var lowercaseName = objectName.ToLower();

            foreach (var pair in this.objectDictionary)
            {
                AssetBundleObject bundleObject = pair.Value;

                for (int n = 0; n < bundleObject.objectArray.Count; n++)
                {
                    if (this.TestObjectName(lowercaseName, bundleObject.objectArray[n].basePath) && bundleObject.objectArray[n].baseObject != null)
                    {
                        if (type == typeof(UnityEngine.Object) || bundleObject.objectArray[n].baseObject.GetType() == type)
                        {
                            return bundleObject.objectArray[n].baseObject;
                        }
                    }
                }
            }

            return null;
        }

        public UnityEngine.Object LoadObject(string assetName, string objectName, Type type)
        {
            // Works like the overload above, but searches only the bundle registered under
            // assetName.
            if (string.IsNullOrEmpty(objectName))
            {
                return null;
            }

            var lowercaseName = objectName.ToLower();

            AssetBundleObject bundleObj;

            if (objectDictionary.TryGetValue(assetName, out bundleObj))
            {
                for (int n = 0; n < bundleObj.objectArray.Count; n++)
                {
                    if (this.TestObjectName(lowercaseName, bundleObj.objectArray[n].basePath) && bundleObj.objectArray[n].baseObject != null)
                    {
                        if (type == typeof(UnityEngine.Object) || bundleObj.objectArray[n].baseObject.GetType() == type)
                        {
                            return (UnityEngine.Object)bundleObj.objectArray[n].baseObject;
                        }
                    }
                }
            }

            return null;
        }

        public void RegistCommonAsset(string assetName)
        {
            // Marks the handle so that UnloadCommonAsset and UnloadCommonAssetAll will release it.
            // Unknown names are ignored.
            var handle = TryGetAssetHandle(assetName);
            if (handle != null)
            {
                handle.unloadCommon = true;
            }
        }

        public void RegistTemporaryAsset(string assetName)
        {
            // Marks the handle so that UnloadTemporaryAsset and UnloadTemporaryAssetAll will
            // release it.
            var handle = TryGetAssetHandle(assetName);
            if (handle != null)
            {
                handle.unloadTemporary = true;
            }
        }

        public void AddJob(IEnumerator enumerator, Action cancelAction)
        {
            // Runs on the job runner created in Start, with the cancel action passed along.
            asyncJob.Add(enumerator, cancelAction);
        }

        public void AddJob(IEnumerator enumerator)
        {
            asyncJob.Add(enumerator);
        }

        private void RequestDownload(string name, bool isManifest, Action callback, bool isLocal = false, Utility.LeanSemaphore semaphore = null, AssetErrorState errorState = null)
        {
            AssetHandle handle;

            // A missing manifest is registered before the lookup, so it is not looked up in the
            // manifest database as a normal asset.
            if (isManifest && !handleDictionary.TryGetValue(name, out handle))
            {
                //マニフェストは定義済
                handle = AssetHandle.Create(name, null, isManifest, 0);
                handleDictionary.Add(name, handle);
            }

            handle = this.GetAssetHandle(name);
            // A name that is neither in memory nor in the database still gets a handle, with no
            // hash, so the request can go ahead.
            if (handle == null)
            {
                //該当ハッシュなし
                handle = AssetHandle.Create(name, null, false, 0);
                handleDictionary.Add(name, handle);
            }

            // isLocal chooses Load from local storage over Download. Both paths wrap the callback
            // and drop the handle argument.
            if (!isLocal)
            {
                handle.Download((h) =>
                {
                    if (callback != null) callback();
                }, semaphore, errorState);
            }
            else
            {
                handle.Load((h) =>
                {
                    if (callback != null) callback();
                }, semaphore, errorState);
            }
        }

        public AssetHandle GetAssetHandle(string assetName, bool isWarning = true)
        {
            // Returns the result of TryGetAssetHandle unchanged, null when the name is unknown.
            AssetHandle handle  = this.TryGetAssetHandle(assetName);

            return handle;
        }

        // Keys of objectDictionary are the same as handleDictionary.

        public void ClearAssetCacheAssetBundle()
        {
            // Destroys the extracted objects and unloads every bundle, then empties both
            // dictionaries. Handles are dropped without calling their Unload. Later lookups
            // rebuild handles from the manifest database.
            foreach (var pair in this.objectDictionary)
            {
                var assetBundleObject = pair.Value;
                var objectList = pair.Value.objectArray;
                if (objectList != null)
                {
                    for (int n = 0; n < objectList.Count; n++)
                    {
                        objectList[n].DestroyImmediate();
                    }
                }
                assetBundleObject.Unload(true);
            }

            objectDictionary.Clear();
            handleDictionary.Clear();
        }

        public void CloseDatabases()
        {
            // Query first, then the connection, in the same order as OpenManifestDB.
            if (assetHandleQuery != null)
            {
                assetHandleQuery.Dispose();
                assetHandleQuery = null;
            }

            if (manifestDB != null)
            {
                manifestDB.CloseDB();
                manifestDB = null;
            }
        }

        public void ClearAssetCacheSound()
        {
            // Does nothing when no AudioManager instance exists. Sound handles stay registered;
            // only their cue sheets are removed by basename.
            if (AudioManager.instance == null)
            {
                return;
            }
            foreach (var pair in this.handleDictionary)
            {
                if (pair.Value.assetType == AssetHandle.AssetType.Sound)
                {
                    AudioManager.instance.RemoveCueSheet(pair.Value.basename);
                }
            }
        }

        public void ClearAllAssetFile()
        {
            // Bundle files, then sound files, then movies, and finally Unity's own bundle cache.
            this.ClearAssetBundleAll(true);
            this.ClearSoundFileAll();
            this.ClearMovieAll();
            
            Caching.CleanCache();
        }

        public void ClearAssetBundleAll(bool forceCleanCache)
        {
            // Clears handles and files under the bundle folder. With forceCleanCache set, Unity's
            // cache is cleaned as well.
            this.ClearLocalCache(this.directoryAssetBundleFile);
            if (forceCleanCache)
            {
                Caching.CleanCache();
            }
        }

        public void ClearMovieAll() {}

        public void ClearSoundFileAll()
        {
            // Clears each sound subfolder in turn.
            this.ClearSoundFileBgm();
            this.ClearSoundFileSe();
            this.ClearSoundFileVoice();
            this.ClearSoundFileVoiceStory();
            this.ClearSoundFileLiveSong();
            this.ClearSoundFileSeRoomItem();
        }

        public void ClearSoundFileBgm()
        {
            this.ClearLocalCache(AssetManager.directorySoundFileBgm);
        }

        public void ClearSoundFileSe()
        {
            this.ClearLocalCache(AssetManager.directorySoundFileSe);
        }

        public void ClearSoundFileVoice()
        {
            this.ClearLocalCache(AssetManager.directorySoundFileVoice);
        }

        public void ClearSoundFileVoiceStory()
        {
            this.ClearLocalCache(AssetManager.directorySoundFileVoiceStory);
        }

        public void ClearSoundFileLiveSong()
        {
            this.ClearLocalCache(AssetManager.directorySoundFileLiveSong);
        }

        public void ClearSoundFileSeRoomItem()
        {
            this.ClearLocalCache(AssetManager.directorySoundFileSeRoomItem);
        }

        private void ClearLocalCache(string keyword)
        {
            //ディレクトリの中身削除
            var hashPath = keyword.Substring(1) + "/";

            try
            {
                var assetNames = new List<string>();
                // With no database open, no handles or save keys are removed; only the folder is
                // deleted.
                if (manifestDB != null)
                {
                    using (var query = manifestDB.Query("SELECT name FROM manifests"))
                    {
                        while (query.Step())
                        {
                            var name = query.GetText(0);
                            if (name.StartsWith(hashPath))
                            {
                                assetNames.Add(name);
                            }
                        }
                    }
                }
                // Names are gathered first and removed after the query is disposed. Each one loses
                // its cached handle and its save-data key, so the next lookup rebuilds it from the
                // manifest.
                foreach (var name in assetNames)
                {
                    //削除がハッシュにマッチしているアセットだけ削除していないと死ぬ
                    handleDictionary.Remove(name);
                    Toolbox.SavedataManager.DeleteKey(name);
                }

                var path = savePath + keyword;
                if (Directory.Exists(path))
                {
                    // Deletes the folder recursively. Any exception in this method is swallowed,
                    // so the caller gets no failure signal.
                    Directory.Delete(path, true);
                }
            }
            catch (System.Exception)
            {

            }
        }

        public IEnumerator DownloadAssetBundleAll(System.Action callback)
        {
            // Types are judged from each manifest name. The whole list is handed to
            // ResourcesManager and this coroutine waits for it.
            List<string> dlList = GetSpecificFileList(AssetHandle.AssetType.AssetBundle);

            yield return StartCoroutine(ResourcesManager.instance.DownloadAssetGroup(dlList, callback, true, false));
        }

        public IEnumerator DownloadSoundAll(System.Action callback)
        {
            // Sound names are taken from the manifest and downloaded as one group.
            List<string> dlList = GetSoundFileList();

            yield return StartCoroutine(ResourcesManager.instance.DownloadAssetGroup(dlList, callback, true, false));
        }

        public IEnumerator DownloadMovieAll(System.Action callback)
        {
            // Movie names are taken from the manifest and downloaded as one group.
            List<string> dlList = GetSpecificFileList(AssetHandle.AssetType.Movie);

            yield return StartCoroutine(ResourcesManager.instance.DownloadAssetGroup(dlList, callback, true, false));
        }

        public List<string> GetPreDownloadList(string version)
        {
            List<string> dlList = new List<string>();

            // Returns null, not an empty list, when no database is open.
            if (manifestDB == null)
            {
                return null;
            }

            using (var query = manifestDB.Query("SELECT name, hash, attr FROM manifests WHERE category='tutorial_g1' OR category='tutorial_g2' OR category='tutorial_g3' OR category='common'"))
            {
                while (query.Step())
                {
                    var name = query.GetText(0);

                    AssetHandle handle;
                    // Rows without a handle get one built from the row's hash and attr, and it is
                    // cached. Only names whose handle reports a re-download are returned, so
                    // assets already up to date are skipped.
                    if (!handleDictionary.TryGetValue(name, out handle))
                    {
                        string hash = query.GetText(1);
                        AssetHandleKind kind = (AssetHandleKind)query.GetInt(2);
                        handle = AssetHandle.Create(name, hash, false, (int)kind);

                        handleDictionary[name] = handle;
                    }
                    if (handle.IsReDownloadAsset())  // Happenning while TEST environment data update
                    {
                        dlList.Add(name);
                    }
                }
            }

            return dlList;
        }

        //チュートリアルのリソースダウンロードリスト
        public List<string> GetTutorialDownloadList(string version)
        {
            // Same selection as GetPreDownloadList without the common category. manifestDB is used
            // without a null check, so it must be open.
            List<string> dlList = new List<string>();

            using (var query = manifestDB.Query("SELECT name, hash, attr FROM manifests WHERE category='tutorial_g1' OR category='tutorial_g2' OR category='tutorial_g3'"))
            {
                while (query.Step())
                {
                    var name = query.GetText(0);

                    AssetHandle handle;
                    if (!handleDictionary.TryGetValue(name, out handle))
                    {
                        string hash = query.GetText(1);
                        AssetHandleKind kind = (AssetHandleKind)query.GetInt(2);
                        handle = AssetHandle.Create(name, hash, false, (int)kind);

                        handleDictionary[name] = handle;
                    }
                    if (handle.IsReDownloadAsset())  // Happenning while TEST environment data update
                    {
                        dlList.Add(name);
                    }
                }
            }

            return dlList;
        }

        public List<string> GetSoundFileList()
        {
            return GetSpecificFileList(AssetHandle.AssetType.Sound);
        }

        public List<string> GetSpecificFileList(AssetHandle.AssetType type)
        {
            // Needs an open manifestDB. The type comes from AssetHandle.JudgeAssetType on each
            // name, not from the attr column.
            List<string> dlList = new List<string>();

            using (var query = manifestDB.Query("SELECT name FROM manifests"))
            {
                while (query.Step())
                {
                    var name = query.GetText(0);
                    if (AssetHandle.JudgeAssetType(name) == type)
                    {
                        dlList.Add(name);
                    }
                }
            }

            return dlList;
        }

        public int assetbundleOpenCount()
        {
            int count = 0;
            // Counts entries that still hold an AssetBundle. assetbundleListCount counts every
            // registered entry.
            foreach (var pair in this.objectDictionary)
            {
                if (pair.Value.HasAssetBundle())
                {
                    count++;
                }
            }

            return count;
        }

        public int assetbundleListCount()
        {
            return objectDictionary.Count;
        }

        public IEnumerator InitializeSoundManifest()
        {
            // Removing the old handle makes RequestDownload register a fresh manifest handle.
            if (this.handleDictionary.ContainsKey(AssetManager.soundManifestName))
            {
                this.handleDictionary.Remove(AssetManager.soundManifestName);
            }

            bool isDone = false;
            // The sound folders are created in the completion callback, after the download attempt
            // finishes. No error state is passed.
            this.RequestDownload(AssetManager.soundManifestName, true, () =>
            {
                this.CreateAppstoreSafeDirectory(AssetManager.savePath + AssetManager.directorySoundFileBgm);
                this.CreateAppstoreSafeDirectory(AssetManager.savePath + AssetManager.directorySoundFileSe);
                this.CreateAppstoreSafeDirectory(AssetManager.savePath + AssetManager.directorySoundFileVoice);
                this.CreateAppstoreSafeDirectory(AssetManager.savePath + AssetManager.directorySoundFileVoiceStory);
                this.CreateAppstoreSafeDirectory(AssetManager.savePath + AssetManager.directorySoundFileLiveSong);
                this.CreateAppstoreSafeDirectory(AssetManager.savePath + AssetManager.directorySoundFileSeRoomItem);
                isDone = true;
            },
                                                false,
                                                null,
                                                null);

            while (!isDone)
            {
                yield return 0;
            }
        }

        /// <summary>
        /// Called by CreateAppstoreSafeDirectory for each folder it creates. Its body is empty, so
        /// it currently has no effect.
        /// </summary>
        public void ExcludeFromBackup(string path)
        {
        }
    }
}
