/*
 * Coordinates downloading, caching, unloading and synchronous lookup of game assets through the
 * Cute toolbox asset manager, and scales NGUI sprite and atlas metrics by asset quality level. The
 * public download and load coroutines first wait on a per-kind busy flag. They then filter or
 * split the asset list and hand it to ParallelAssetListExec, which runs jobs through a shared
 * LeanSemaphore and AssetErrorState. Errors are reported in a dialog, and the failed names are
 * retried when the player chooses retry. Frame rate, screen sleep and the Loading progress and
 * mask UI are changed while work runs and set back afterwards.
 */
using System;
using System.Collections;
using Cute;
using static Cute.Utility;
using UnityEngine;

namespace Stage
{
	public class ResourcesManager : SingletonMonoBehaviour<ResourcesManager>
	{
		/// <summary>
		/// When this is above zero it replaces both computed parallelism values, so the same fixed
		/// count is used for downloads and loads.
		/// </summary>
		public static int fixedParallelTasks;

		/// <summary>
		/// Busy flag for DownloadAssetGroup: a second call polls every frame until the first one
		/// clears it, so download groups run one after another.
		/// </summary>
		private bool downloadSemaphore;

		private bool loadSemaphore;

		/// <summary>
		/// Read by LoadGenericBytes: when false, byte data is always taken from a TextAsset instead
		/// of raw bytes from the asset manager.
		/// </summary>
		private bool useAssetBundle = true;

		/// <summary>
		/// A value of -1 means not computed yet; the getters below fill these in on first use and
		/// cache them.
		/// </summary>
		private int _preferredParallelLoadTasks = -1;

		private int _preferredParallelDownloadTasks = -1;

		/// <summary>
		/// Returns how many downloads run at once: fixedParallelTasks if set, otherwise 1 when the
		/// memory quality level is Undefined and 2 for any other level.
		/// </summary>
		private int GetPreferredParallelDownloadNum()
		{
			if (fixedParallelTasks > 0)
			{
				return fixedParallelTasks;
			}
			if (this._preferredParallelDownloadTasks < 0)
			{
				if (QualityManager.GetMemoryQualityLevel() == QualityManager.MemoryQualityLevel.Undefined)
				{
					this._preferredParallelDownloadTasks = 1;
				}
				else
				{
					this._preferredParallelDownloadTasks = 2;
				}
			}
			return this._preferredParallelDownloadTasks;
		}

		/// <summary>
		/// Same scheme as the download count, but 4 for an Undefined memory level and 8 for any
		/// other level.
		/// </summary>
		private int GetPreferredParallelLoadNum()
		{
			if (fixedParallelTasks > 0)
			{
				return fixedParallelTasks;
			}
			if (this._preferredParallelLoadTasks < 0)
			{
				if (QualityManager.GetMemoryQualityLevel() == QualityManager.MemoryQualityLevel.Undefined)
				{
					this._preferredParallelLoadTasks = 4;
				}
				else
				{
					this._preferredParallelLoadTasks = 8;
				}
			}
			return this._preferredParallelLoadTasks;
		}

		private void Awake()
		{
			// Destroy(this) removes only this component, not its GameObject, when another instance
			// is already the singleton.
			if (this != SingletonMonoBehaviour<ResourcesManager>.instance)
			{
				UnityEngine.Object.Destroy(this);
				return;
			}
		}

		/// <summary>
		/// Waits one frame at a time until boot has finished, then writes the scheme, server URLs
		/// and folder names into CustomPreference before marking the manager ready.
		/// </summary>
		private IEnumerator Start()
		{
			while (!BootGame.IsBootCute)
			{
				yield return 0;
			}
			CustomPreference.SetScemeMode(NetworkUtil.GetSchemeType());
			CustomPreference.SetApplicationServerURL(NetworkUtil.GetApplicationServerUrl());
			CustomPreference.SetResourceServerURL(NetworkUtil.GetResourceServerUrl());
			CustomPreference.SetAssetBundleFolderName("AssetBundles/");
			CustomPreference.SetSoundFolderName("Sound/");
			CustomPreference.SetMovieFolderName("Movie/");
			this._isRedy = true;
			yield break;
		}

		/// <summary>
		/// Only assets whose handle is known, that are flagged for re-download, and that are not
		/// voice sounds (unless the voice download option is on) get downloaded. Save data is
		/// written only when at least one asset was downloaded.
		/// </summary>
		public IEnumerator DownloadAssetGroup(global::System.Collections.Generic.List<string> assetList, Action callback = null, bool isProgress = true, bool isMaskActive = false)
		{
			while (this.downloadSemaphore)
			{
				yield return null;
			}
			this.SetDownloadProcessLock(true);
			Loading progressUi = SingletonMonoBehaviour<SceneManager>.instance.GetLoadingObject();
			if (isMaskActive)
			{
				progressUi.SetLoadingMaskActive(true);
			}
			// Downloads run at 30 fps without vsync; the rate is set again after the work, based
			// on the current view.
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 30;
			global::System.Collections.Generic.List<string> downloadList = new global::System.Collections.Generic.List<string>();
			bool isDownloadVoice = SingletonMonoBehaviour<LocalData>.instance.option.downloadVoice;
			int i = 0;
			for (; i < assetList.Count; i++)
			{
				AssetHandle handle = Cute.Toolbox.AssetManager.GetAssetHandle(assetList[i], true);
				if (handle != null)
				{
					if (!handle.IsSoundVoice() || isDownloadVoice)
					{
						if (handle.isReDownloadAsset)
						{
							downloadList.Add(assetList[i]);
						}
					}
				}
			}
			// When nothing needs downloading, no work runs, but the lock, progress UI, mask and
			// callback are still handled below.
			if (downloadList.Count > 0)
			{
				yield return base.StartCoroutine(this.DownloadAssetGroupSub(downloadList, isProgress));
				yield return new WaitForFixedUpdate();
				Cute.Toolbox.SavedataManager.Save();
			}
			// Live_Single and Live_Multi views go back to 60 fps and every other view to 30.
			QualitySettings.vSyncCount = 0;
			if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Live_Single || SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Live_Multi)
			{
				Application.targetFrameRate = 60;
			}
			else
			{
				Application.targetFrameRate = 30;
			}
			// The lock is released before the callback runs, so the callback may start another
			// download group.
			this.SetDownloadProcessLock(false);
			progressUi.SetProgressActive(false);
			if (isMaskActive)
			{
				progressUi.SetLoadingMaskActive(false);
			}
			if (callback != null)
			{
				callback();
			}
			yield break;
		}

		/// <summary>
		/// Wraps one name in a list and always shows progress.
		/// </summary>
		public IEnumerator DownloadAsset(string assetName, Action callback = null, bool isMaskActive = false)
		{
			global::System.Collections.Generic.List<string> assetList = new global::System.Collections.Generic.List<string>
			{
				assetName
			};
			yield return base.StartCoroutine(this.DownloadAssetGroup(assetList, callback, true, isMaskActive));
			yield break;
		}

		private void DownloadAssetSub(string assetName, Action next, LeanSemaphore semaphore = null, AssetErrorState errorState = null)
		{
			Cute.Toolbox.AssetManager.DownloadAsset(assetName, next, semaphore, errorState);
		}

		/// <summary>
		/// Chooses a single error code to show when several failed jobs recorded different errors.
		/// Priority order: capacity over, file read, undefined server error, not found, timeout.
		/// The coroutine ends once the dialog callback stores a decision, and the caller then reads
		/// lastDialogDecision.
		/// </summary>
		private IEnumerator ConvergedAssetErrorHandler(AssetErrorState errorState)
		{
			// This is also the fallback code when none of the listed errors are present.
			AssetErrorState.Code preferredError = AssetErrorState.Code.SERVER_UNDEFINED_ERROR;
			if (errorState.HasError(AssetErrorState.Code.LOCAL_CAPACITY_OVER))
			{
				preferredError = AssetErrorState.Code.LOCAL_CAPACITY_OVER;
			}
			else if (errorState.HasError(AssetErrorState.Code.FILE_READ_ERROR))
			{
				preferredError = AssetErrorState.Code.FILE_READ_ERROR;
			}
			else if (errorState.HasError(AssetErrorState.Code.SERVER_UNDEFINED_ERROR))
			{
				preferredError = AssetErrorState.Code.SERVER_UNDEFINED_ERROR;
			}
			else if (errorState.HasError(AssetErrorState.Code.SERVER_NOT_FOUND_ERROR))
			{
				preferredError = AssetErrorState.Code.SERVER_NOT_FOUND_ERROR;
			}
			else if (errorState.HasError(AssetErrorState.Code.SERVER_TIMEOUT))
			{
				preferredError = AssetErrorState.Code.SERVER_TIMEOUT;
			}
			AssetErrorState.DialogDecision dulalogAnswer = AssetErrorState.DialogDecision.UNDECIDED;
			errorState.ShowCommonErrorDialogAsync(preferredError, delegate
			{
				dulalogAnswer = errorState.lastDialogDecision;
			});
			while (dulalogAnswer == AssetErrorState.DialogDecision.UNDECIDED)
			{
				yield return 0;
			}
			yield break;
		}

		/// <summary>
		/// Lists with 0 or 1 entries are returned as the same instance. Longer lists are
		/// de-duplicated through a HashSet, e.g. ["a","b","a"] becomes two entries, and the new
		/// order is not guaranteed to match the input.
		/// </summary>
		private global::System.Collections.Generic.List<string> FilterAssetList(global::System.Collections.Generic.List<string> assetList)
		{
			if (assetList.Count < 2)
			{
				return assetList;
			}
			global::System.Collections.Generic.HashSet<string> uniqued = new global::System.Collections.Generic.HashSet<string>(assetList);
			global::System.Collections.Generic.List<string> retval = new global::System.Collections.Generic.List<string>(uniqued);
			return retval;
		}

		/// <summary>
		/// Starts one exec call per asset in a single frame and leaves the concurrency limit to the
		/// shared semaphore. It then polls each frame until the completion count reaches the total,
		/// and repeats the round with only the failed names after a retry decision.
		/// </summary>
		private IEnumerator ParallelAssetListExec(global::System.Collections.Generic.List<string> assetList, int numParallelTasks, Action<string, Action, LeanSemaphore, AssetErrorState> exec, Loading.eProgressType progressType, bool isProgress = true)
		{
			// totalJobs is taken after de-duplication, so progress totals and the completion count
			// both match the unique list.
			assetList = this.FilterAssetList(assetList);
			Loading progressUi = SingletonMonoBehaviour<SceneManager>.instance.GetLoadingObject();
			if (isProgress)
			{
				progressUi.SetProgressActive(true);
				progressUi.InitializeProgressData(progressType);
				progressUi.SetDownloadTotalNum(assetList.Count);
			}
			// finishedJobs counts completions over all rounds and is only ever compared against
			// this total.
			int totalJobs = assetList.Count;
			LeanSemaphore semaphore = new LeanSemaphore(numParallelTasks);
			int finishedJobs = 0;
			AssetErrorState errorState = new AssetErrorState();
			do
			{
				int prevFinishedJobs = finishedJobs;
				// On the first round both are 0. On a retry both start at the count of assets that
				// already succeeded, so progress is not counted twice.
				int prevSuccessedJobs = finishedJobs;
				int currentJobs = assetList.Count;
				errorState.Reset();
				// Each exec gets the same semaphore and error state, and a callback that
				// increments finishedJobs; the wait loop below ends only after that callback has
				// run once per job.
				for (int i = 0; i < currentJobs; i++)
				{
					exec(assetList[i], delegate
					{
						finishedJobs++;
					}, semaphore, errorState);
				}
				while (finishedJobs < totalJobs)
				{
					// Example: 10 assets with 3 failed and 8 finished gives 5 successes so far;
					// only successes advance the progress bar.
					int successedJobs = finishedJobs - errorState.ErrorCount();
					if (isProgress && finishedJobs > prevFinishedJobs)
					{
						// Load progress is added here; this branch never runs for the Download
						// progress type.
						if (progressUi != null && progressType != Loading.eProgressType.Download)
						{
							progressUi.AddDownloadedNum(successedJobs - prevSuccessedJobs);
						}
						prevFinishedJobs = finishedJobs;
						prevSuccessedJobs = successedJobs;
					}
					// After the first recorded error the shared state is marked canceled while the
					// remaining jobs are still reported as finished.
					if (errorState.HasError())
					{
						errorState.SetCanceled();
					}
					yield return 0;
				}
				if (errorState.HasError())
				{
					yield return base.StartCoroutine(this.ConvergedAssetErrorHandler(errorState));
					if (errorState.lastDialogDecision == AssetErrorState.DialogDecision.RETRY)
					{
						// Only the failed names go into the next round. Example: 10 jobs with 3
						// failures means finishedJobs restarts at 7 and the round waits until it
						// reaches 10 again.
						assetList = errorState.GatherErrorFilenames();
						finishedJobs = totalJobs - assetList.Count;
					}
					else
					{
						while (true)
						{
							yield return 0;
						}
					}
				}
			}
			while (errorState.HasError());
			yield break;
		}

		/// <summary>
		/// Sets sleepTimeout to -1 (Unity's never-sleep value) during downloads and restores the
		/// previous timeout afterwards.
		/// </summary>
		private IEnumerator DownloadAssetGroupSub(global::System.Collections.Generic.List<string> assetList, bool isProgress = true)
		{
			int prevSleepTimeout = Screen.sleepTimeout;
			Screen.sleepTimeout = -1;
			yield return base.StartCoroutine(this.ParallelAssetListExec(assetList, this.GetPreferredParallelDownloadNum(), new Action<string, Action, LeanSemaphore, AssetErrorState>(this.DownloadAssetSub), Loading.eProgressType.Download, isProgress));
			Screen.sleepTimeout = prevSleepTimeout;
			yield break;
		}

		/// <summary>
		/// Same busy-flag scheme as DownloadAssetGroup but with its own flag, so one load group and
		/// one download group can run at the same time. Loading uses 60 fps.
		/// </summary>
		public IEnumerator LoadAssetGroupAsync(global::System.Collections.Generic.List<string> assetList, Action callback = null, bool isProgress = true, bool isMaskActive = false)
		{
			while (this.loadSemaphore)
			{
				yield return null;
			}
			this.SetLoadProcessLock(true);
			Loading progressUi = SingletonMonoBehaviour<SceneManager>.instance.GetLoadingObject();
			if (isMaskActive)
			{
				progressUi.SetLoadingMaskActive(true);
			}
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 60;

			// ロード中にSoundのロードが入らないように、SEとVOICEだけ別途キューで管理する
			global::System.Collections.Generic.List<string> soundAssetList = null;
			global::System.Collections.Generic.List<string> otherAssetList = null;
			int cnt = assetList.Count;
			for (int i = 0; i < cnt; i++) {
				string assetName = assetList[i];
				// acb拡張子はサウンド
				if (assetName.EndsWith(".acb")) {
					if (soundAssetList == null) {
						soundAssetList = new global::System.Collections.Generic.List<string>();
					}
					soundAssetList.Add(assetName);
				} else {
					if (otherAssetList == null) {
						otherAssetList = new global::System.Collections.Generic.List<string>();
					}
					otherAssetList.Add(assetName);
				}
			}

			// Non-sound assets load first at the preferred parallelism. The .acb assets load after
			// them, one at a time. Each call to ParallelAssetListExec resets and refills the
			// progress total with its own list count.
			if (otherAssetList != null) {
				yield return base.StartCoroutine(this.ParallelAssetListExec(otherAssetList, this.GetPreferredParallelLoadNum(), new Action<string, Action, LeanSemaphore, AssetErrorState>(this.LoadAssetAsyncSub), Loading.eProgressType.Load, isProgress));
			}
			if (soundAssetList != null) {
				yield return base.StartCoroutine(this.ParallelAssetListExec(soundAssetList, 1, new Action<string, Action, LeanSemaphore, AssetErrorState>(this.LoadAssetAsyncSub), Loading.eProgressType.Load, isProgress));
			}

			yield return new WaitForFixedUpdate();
			QualitySettings.vSyncCount = 0;
			if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Live_Single || SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Live_Multi)
			{
				Application.targetFrameRate = 60;
			}
			else
			{
				Application.targetFrameRate = 30;
			}
			this.SetLoadProcessLock(false);
			progressUi.SetProgressActive(false);
			if (isMaskActive)
			{
				progressUi.SetLoadingMaskActive(false);
			}
			if (callback != null)
			{
				callback();
			}
			yield break;
		}

		/// <summary>
		/// Each of the two steps sets up and tears down its own progress UI with mask handling off.
		/// This method clears the mask at the end even when isMaskActive was false.
		/// </summary>
		public IEnumerator DownloadAssetGroupWithLoadAsset(global::System.Collections.Generic.List<string> assetList, Action callback = null, bool isProgress = true, bool isMaskActive = false)
		{
			Loading progressUi = SingletonMonoBehaviour<SceneManager>.instance.GetLoadingObject();
			if (isMaskActive)
			{
				progressUi.SetLoadingMaskActive(true);
			}
			yield return base.StartCoroutine(this.DownloadAssetGroup(assetList, null, isProgress, false));
			yield return base.StartCoroutine(this.LoadAssetGroupAsync(assetList, null, isProgress, false));
			progressUi.SetLoadingMaskActive(false);
			if (callback != null)
			{
				callback();
			}
			yield break;
		}

		/// <summary>
		/// Passes no callback to the group load and calls its own callback after the load ends.
		/// </summary>
		public IEnumerator LoadAssetAsync(string assetName, Action callback = null, bool isMaskActive = false)
		{
			global::System.Collections.Generic.List<string> assetList = new global::System.Collections.Generic.List<string>
			{
				assetName
			};
			yield return base.StartCoroutine(this.LoadAssetGroupAsync(assetList, null, true, isMaskActive));
			if (callback != null)
			{
				callback();
			}
			yield break;
		}

		private void LoadAssetAsyncSub(string assetName, Action next, LeanSemaphore semaphore = null, AssetErrorState errorState = null)
		{
			Cute.Toolbox.AssetManager.CacheAsset(assetName, next, semaphore, errorState);
		}

		public void RemoveAssetGroup(global::System.Collections.Generic.List<string> assetList)
		{
			for (int a = 0; a < assetList.Count; a++)
			{
				this.RemoveAsset(assetList[a]);
			}
		}

		public void RemoveAsset(string assetName)
		{
			Cute.Toolbox.AssetManager.UnloadAsset(assetName);
		}

		/// <summary>
		/// Unloads the sound repeatedly until its reference count is 0, then deletes the local file
		/// and flags the handle for re-download. The flag is only set when a file was actually
		/// deleted.
		/// </summary>
		public void DeleteSoundFile(string soundFileName)
		{
			while (Cute.Toolbox.AssetManager.GetAssetHandle(soundFileName, true).reference > 0)
			{
				Cute.Toolbox.AssetManager.UnloadAsset(soundFileName);
			}
			// Any exception while building the path or deleting the file is swallowed, so this
			// method returns normally in that case.
			try
			{
				string localFileName = Cute.Toolbox.AssetManager.GetAssetHandle(soundFileName, true).BuildLocalPath();
				if (System.IO.File.Exists(localFileName))
				{
					System.IO.File.Delete(localFileName);
					Cute.Toolbox.AssetManager.GetAssetHandle(soundFileName, true).isReDownloadAsset = true;
				}
			}
			catch (Exception)
			{
			}
		}

		public void RemoveAssetForceCommon()
		{
			Cute.Toolbox.AssetManager.UnloadCommonAssetAll();
		}

		public void RemoveAssetCommon(string assetName)
		{
			Cute.Toolbox.AssetManager.UnloadCommonAsset(assetName);
		}

		public void RegistCommonAsset(global::System.Collections.Generic.List<string> assetList)
		{
			for (int a = 0; a < assetList.Count; a++)
			{
				Cute.Toolbox.AssetManager.RegistCommonAsset(assetList[a]);
			}
		}

		public void RemoveAssetForceTemporary()
		{
			Cute.Toolbox.AssetManager.UnloadTemporaryAssetAll();
		}

		public void RemoveAssetTemporary(string assetName)
		{
			Cute.Toolbox.AssetManager.UnloadTemporaryAsset(assetName);
		}

		public void RegistTemporaryAsset(string assetName)
		{
			Cute.Toolbox.AssetManager.RegistTemporaryAsset(assetName);
		}

		/// <summary>
		/// True whenever the manager has a handle for the name, without looking at local files.
		/// </summary>
		public bool ExistsAssetBundleManifest(string assetName)
		{
			if (Cute.Toolbox.AssetManager.GetAssetHandle(assetName, true) != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks for the file at the handle's local path on disk; a missing handle gives false.
		/// </summary>
		public bool ExistsFileWithoutHash(string fileName)
		{
			AssetHandle handle = Cute.Toolbox.AssetManager.GetAssetHandle(fileName, true);
			if (handle != null && System.IO.File.Exists(handle.BuildLocalPath()))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Counts as present when a handle exists and it is not flagged for re-download.
		/// </summary>
		public bool ExistsSoundFile(string soundFileName)
		{
			AssetHandle handle = Cute.Toolbox.AssetManager.GetAssetHandle(soundFileName, true);
			if (handle != null)
			{
				return !handle.IsReDownloadAsset();
			}
			return false;
		}

		public bool ExistsMovieFile(string movieFileName)
		{
			AssetHandle handle = Cute.Toolbox.AssetManager.GetAssetHandle(movieFileName, true);
			if (handle != null)
			{
				return !handle.IsReDownloadAsset();
			}
			return false;
		}

		/// <summary>
		/// Same check as for sounds and movies, but the handle is requested with false as the
		/// second argument.
		/// </summary>
		public bool ExistsAssetBundle(string assetbundleName)
		{
			AssetHandle handle = Cute.Toolbox.AssetManager.GetAssetHandle(assetbundleName, false);
			if (handle != null)
			{
				return !handle.IsReDownloadAsset();
			}
			return false;
		}

		public void UseAssetBundle(bool bEnabled)
		{
			this.useAssetBundle = bEnabled;
		}

		public bool IsUseAssetBundle()
		{
			return this.useAssetBundle;
		}

		public UnityEngine.Object LoadObject(string objectName, bool isServerResources = true, bool isIfFindLoad = false)
		{
			return this.LoadObject<UnityEngine.Object>(objectName, isServerResources, false);
		}

		/// <summary>
		/// Returns null for a null or empty name. Non-server objects come straight from Resources.
		/// Server objects try the asset manager first and fall back to Resources.Load when it is
		/// missing or returns null.
		/// </summary>
		public T LoadObject<T>(string objectName, bool isServerResources = true, bool isIfFindLoad = false) where T : UnityEngine.Object
		{
			if (string.IsNullOrEmpty(objectName))
			{
				return null;
			}
			if (!isServerResources)
			{
				return Resources.Load<T>(objectName);
			}
			AssetManager instance = Cute.Toolbox.AssetManager;
			if (instance != null)
			{
				object ret = instance.LoadObject(objectName, typeof(T), isIfFindLoad);
				if (ret != null)
				{
					return (T)ret;
				}
			}
			T t = Resources.Load<T>(objectName);
			return t;
		}

		public UnityEngine.Object LoadObject(string assetName, string objectName, bool isServerResources = true)
		{
			return this.LoadObject<UnityEngine.Object>(assetName, objectName, isServerResources);
		}

		/// <summary>
		/// Same lookup order as the single-name overload; assetName is passed only to the asset
		/// manager, and the Resources fallback uses objectName alone.
		/// </summary>
		public T LoadObject<T>(string assetName, string objectName, bool isServerResources = true) where T : UnityEngine.Object
		{
			if (string.IsNullOrEmpty(objectName))
			{
				return null;
			}
			if (!isServerResources)
			{
				return Resources.Load<T>(objectName);
			}
			AssetManager instance = Cute.Toolbox.AssetManager;
			if (instance != null)
			{
				UnityEngine.Object ret = instance.LoadObject(assetName, objectName, typeof(T));
				if (ret != null)
				{
					return (T)ret;
				}
			}
			T t = Resources.Load<T>(objectName);
			return t;
		}

		/// <summary>
		/// With local asset bundles the CSV is the text of a TextAsset. Otherwise raw bytes come
		/// from the asset manager with false as the third argument and are decoded as UTF-8; the
		/// result stays null when nothing was found.
		/// </summary>
		public string LoadGenericCSV(string assetName)
		{
			string retCsv = null;
			if (CustomPreference.isLocalAssetBundles)
			{
				TextAsset textAsset = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(assetName, true, false) as TextAsset;
				if (textAsset != null)
				{
					retCsv = textAsset.text;
				}
			}
			else
			{
				bool isUseAssetBundle = false;
				byte[] buf = null;
				if (Cute.Toolbox.AssetManager != null)
				{
					buf = (byte[])Cute.Toolbox.AssetManager.LoadObject(assetName, typeof(byte[]), isUseAssetBundle);
				}
				if (buf != null)
				{
					using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(buf, false))
					{
						using (System.IO.StreamReader streamReader = new System.IO.StreamReader(memoryStream, System.Text.Encoding.UTF8))
						{
							retCsv = streamReader.ReadToEnd();
						}
					}
				}
			}
			return retCsv;
		}

		/// <summary>
		/// The TextAsset branch runs when bundles are local, the caller passes false, or the
		/// manager flag is off. In that branch isServerResources equals isLocalAssetBundles, so
		/// without local bundles the bytes come from Resources.Load.
		/// </summary>
		public byte[] LoadGenericBytes(string assetName, bool isUseAssetBundle, bool surpressWarning = false)
		{
			byte[] retBuf = null;
			if (CustomPreference.isLocalAssetBundles || !isUseAssetBundle || !SingletonMonoBehaviour<ResourcesManager>.instance.IsUseAssetBundle())
			{
				TextAsset textAsset = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(assetName, CustomPreference.isLocalAssetBundles, false) as TextAsset;
				if (textAsset != null)
				{
					retBuf = textAsset.bytes;
				}
			}
			else if (Cute.Toolbox.AssetManager != null)
			{
				retBuf = (byte[])Cute.Toolbox.AssetManager.LoadObject(assetName, typeof(byte[]), surpressWarning);
			}
			return retBuf;
		}

		/// <summary>
		/// Plain field writes; the busy wait relies on coroutines resuming on the main thread
		/// between frames.
		/// </summary>
		private void SetDownloadProcessLock(bool enable_lock)
		{
			this.downloadSemaphore = enable_lock;
		}

		private void SetLoadProcessLock(bool enable_lock)
		{
			this.loadSemaphore = enable_lock;
		}

		/// <summary>
		/// The progress total is five fixed steps plus the master data count, e.g. 20 masters gives
		/// 25. This method adds two steps itself and passes progressUi to manifest and master data
		/// setup. Network setup must finish before the manifest is initialized, and master data is
		/// set up after that.
		/// </summary>
		public IEnumerator GameInitialize()
		{
			int still = 0;
			still++;
			still++;
			still++;
			still += SingletonMonoBehaviour<MasterDataManager>.instance.GetMasterCount();
			still++;
			still++;
			Loading progressUi = SingletonMonoBehaviour<SceneManager>.instance.GetLoadingObject();
			progressUi.SetProgressActive(true);
			progressUi.InitializeProgressData(Loading.eProgressType.Initialize);
			progressUi.SetDownloadTotalNum(still);
			if (SingletonMonoBehaviour<SceneManager>.instance.GetLoadingObject() != null)
			{
				SingletonMonoBehaviour<SceneManager>.instance.GetLoadingObject().SetProgressFileName("Network Setup");
			}
			Cute.Toolbox.BootNetwork.SetupNetwork();
			while (!Cute.Toolbox.BootNetwork.IsDoneSetupNetwork)
			{
				yield return 0;
			}
			progressUi.AddDownloadedNum(1);
			yield return base.StartCoroutine(Cute.Toolbox.AssetManager.InitializeManifest(null, progressUi));
			yield return base.StartCoroutine(SingletonMonoBehaviour<MasterDataManager>.instance.SetupMasterData(progressUi));
			if (SingletonMonoBehaviour<SceneManager>.instance.GetLoadingObject() != null)
			{
				SingletonMonoBehaviour<SceneManager>.instance.GetLoadingObject().SetProgressFileName("NativeSDK Setup");
			}
			FoxPlugin.sendStartSession();
			progressUi.AddDownloadedNum(1);
			yield break;
		}

		/// <summary>
		/// Level_1 asset quality doubles texture sizes; every other level keeps them unchanged.
		/// </summary>
		public static float TextureScaleRatio
		{
			get
			{
				if (QualityManager.GetAssetQualityLevel() == QualityManager.AssetQualityLevel.Level_1)
				{
					return 2f;
				}
				return 1f;
			}
		}

		/// <summary>
		/// Level_1 halves atlas coordinates; every other level keeps them unchanged.
		/// </summary>
		public static float AtlasValueRatio
		{
			get
			{
				if (QualityManager.GetAssetQualityLevel() == QualityManager.AssetQualityLevel.Level_1)
				{
					return 0.5f;
				}
				return 1f;
			}
		}

		/// <summary>
		/// The result is truncated toward zero, e.g. 2 × 37 = 74; with ratio 1 the input comes back
		/// unchanged.
		/// </summary>
		public static int calcTextureSize(int x)
		{
			return (int)(TextureScaleRatio * (float)x);
		}

		public static Vector2 calcTextureSize(Vector2 vec)
		{
			return vec * TextureScaleRatio;
		}

		/// <summary>
		/// Rounds half up for non-negative inputs: 37 × 0.5 + 0.5 = 19.0, which gives 19.
		/// </summary>
		public static int calcAtlasValue(int x, float rate)
		{
			return (int)(rate * (float)x + 0.5f);
		}

		/// <summary>
		/// MakePixelPerfect sets the sprite to its native size first, so the scaling always starts
		/// from that size and never from an earlier scaled size.
		/// </summary>
		public static void ResizeUISprite(UISprite _sprite)
		{
			_sprite.MakePixelPerfect();
			int newWidth = calcTextureSize(_sprite.width);
			int newHeight = calcTextureSize(_sprite.height);
			_sprite.SetDimensions(newWidth, newHeight);
		}

		public static void ResizeUISpriteSliced(UISprite _sprite)
		{
		}

		/// <summary>
		/// Only acts at Level_1 and when the atlas has no replacement yet, so running it again on
		/// the same atlas does nothing. It clones the atlas under parentObject with a "_half"
		/// suffix, makes the clone the replacement, and scales the clone's sprite data.
		/// </summary>
		public static void resizeUIAtlas(UIAtlas atlas, GameObject parentObject, Material material = null)
		{
			if (atlas == null)
			{
				return;
			}
			if (atlas.replacement != null)
			{
				return;
			}
			if (QualityManager.GetAssetQualityLevel() != QualityManager.AssetQualityLevel.Level_1)
			{
				return;
			}
			string oldName = atlas.name;
			UIAtlas replacementAtlas = UnityEngine.Object.Instantiate<UIAtlas>(atlas);
			replacementAtlas.transform.parent = parentObject.transform;
			replacementAtlas.name = oldName + "_half";
			atlas.replacement = replacementAtlas;
			if (material != null)
			{
				replacementAtlas.spriteMaterial = material;
			}
			global::System.Collections.Generic.List<UISpriteData> spriteList = replacementAtlas.spriteList;
			if (spriteList == null)
			{
				return;
			}
			for (int i = 0; i < spriteList.Count; i++)
			{
				UISpriteData data = spriteList[i];
				int oldWidth = data.width;
				int oldHeight = data.height;
				// Position, size and right/top borders are scaled directly with the 0.5 ratio.
				data.x = calcAtlasValue(data.x, ResourcesManager.AtlasValueRatio);
				data.y = calcAtlasValue(data.y, ResourcesManager.AtlasValueRatio);
				data.width = calcAtlasValue(data.width, ResourcesManager.AtlasValueRatio);
				data.height = calcAtlasValue(data.height, ResourcesManager.AtlasValueRatio);
				// The left border is the new width minus the scaled width of the part to its
				// right. Example: width 37 and borderLeft 10 give new width 19 and scaled
				// remainder calcAtlasValue(27) = 14, so borderLeft becomes 5.
				data.borderLeft = data.width - calcAtlasValue(oldWidth - data.borderLeft, ResourcesManager.AtlasValueRatio);
				data.borderRight = calcAtlasValue(data.borderRight, ResourcesManager.AtlasValueRatio);
				data.borderTop = calcAtlasValue(data.borderTop, ResourcesManager.AtlasValueRatio);
				// Bottom border is derived the same way as the left border, from the new height
				// and the scaled oldHeight minus borderBottom.
				data.borderBottom = data.height - calcAtlasValue(oldHeight - data.borderBottom, ResourcesManager.AtlasValueRatio);
				data.paddingLeft = calcAtlasValue(data.paddingLeft, ResourcesManager.AtlasValueRatio);
				data.paddingRight = calcAtlasValue(data.paddingRight, ResourcesManager.AtlasValueRatio);
				data.paddingTop = calcAtlasValue(data.paddingTop, ResourcesManager.AtlasValueRatio);
				data.paddingBottom = calcAtlasValue(data.paddingBottom, ResourcesManager.AtlasValueRatio);
			}
		}

		/// <summary>
		/// ダウンロードする画像の大きさ (MemberCardDownloadManager.eCardSize)
		/// </summary>
		public enum DownloadType
		{
			CardIcon = (int)MemberCardDownloadManager.eCardSize.Size_s,	// passed as the size; values not shown by the code
			Spine = (int)MemberCardDownloadManager.eCardSize.Size_xl,
		}
	}
}
