/*
 * Loads Spine animation files and adds their animations to SkeletonDataAssets. It counts users so
 * each key's file is loaded once and is dropped after the last unload. Load and unload requests
 * are queued as closures, and Run executes them one at a time, loads first; a load holds the queue
 * through _nowAction until its coroutine, started on the StageSpineLoader instance, calls NextRun.
 * SkeletonData records, one per asset and key, track create state and reference counts, while
 * key-wide tables track file load state and finished creations. The room data's isSpineNewSystem
 * flag decides whether the checks run at request time or when the queued action runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

namespace Stage
{
    /// <summary>
    /// ステージスケルトンアセットリソースコントローラ
    /// </summary>
    public class StageSpineResourceManager
    {
        #region enum

        /// <summary>作成状態</summary>
        public enum CreateState
        {
            /// <summary>なし</summary>
            None,
            /// <summary>作成コル待ち</summary>
            CreateLoadWait,
            /// <summary>作成コル開始</summary>
            CreateRun,
            /// <summary>作成完了</summary>
            CreateEnd,
        }

        /// <summary>破棄状態</summary>
        public enum DeleteState
        {
            /// <summary>破棄なし</summary>
            None,
            /// <summary>破棄リクエスト</summary>
            DeleteDemand,
            /// <summary>破棄可能状態</summary>
            DeleteRunEnable,
        }

        /// <summary>
        /// Per-key file state kept in _assetLoadStageTable; GetLoadState returns None for an absent
        /// key, and a failed load puts a key back to None by removing it.
        /// </summary>
        public enum LoadState
        {
            None,
            LoadRun,
            LoadEnd,
        }

        /// <summary>
        /// Returned by queued unload actions: End makes Run wait one frame before the next request,
        /// and Continue lets it take the next request at once. Load actions also return End, but
        /// Run ignores their result.
        /// </summary>
        public enum DemandRetType
        {
            End,
            Continue,
        }

        #endregion // enum

        #region StageSkeletonDataAsset辞書

        /// <summary>
        /// Keyed by asset, then by animation key. The same key can have records under several
        /// assets while they share one loaded file.
        /// </summary>
        private Dictionary<SkeletonDataAsset, Dictionary<int,SkeletonData>> _skeletonDataAssetTable = new Dictionary<SkeletonDataAsset, Dictionary<int, SkeletonData>>();
        
        #endregion // StageSkeletonDataAsset辞書

        #region Private変数

        /// <summary>実行リクエスト</summary>
        private Func<DemandRetType> _nowAction = null;
        /// <summary>アセットデータステック</summary>
        private StageSpineAnimationAssetTable _animationTable = new StageSpineAnimationAssetTable(); 

        /// <summary>読み込みステージリスト</summary>
        private Dictionary<int, LoadState> _assetLoadStageTable = new Dictionary<int, LoadState>();
        
        /// <summary>読み込み完了後の使用キーカウント</summary>
        private Dictionary<int, int> _assetLoadEndUseCount = new Dictionary<int, int>();

        /// <summary>ロードリクエストリクエスト</summary>
        List<Func<DemandRetType>> _demandLoadList = new List<Func<DemandRetType>>();

        /// <summary>アンロードキーリクエスト</summary>
        List<Func<DemandRetType>> _demandUnloadList = new List<Func<DemandRetType>>();

        #endregion // Private変数

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StageSpineResourceManager()
        {
        }
        #endregion // コンストラクタ

        #region プロパティ

        /// <summary>実行中か</summary>
        public bool isRunNowAction { get { return _nowAction != null; } }

        /// <summary>リクエストリストカウント</summary>
        public int demandLoadListCount { get { return _demandLoadList.Count; } }
        public int demandUnloadListCount { get { return _demandUnloadList.Count; } }
        
        /// <summary>
        /// Looked up on every access, so the current StageSpineLoader instance is used; coroutines
        /// run on it and Run checks its GameObject.
        /// </summary>
        private StageSpineLoader loader { get { return StageSpineLoader.GetInstance(); } }

        #endregion // プロパティ
        
        #region Protected・Static

        /// <summary>
        /// リソースデータ追加
        /// </summary>
        private void AddLoadEndUseCount(int key)
        {
            // Counts finished creations per key across all assets; the first completion adds the
            // entry with a count of 1.
            if (_assetLoadEndUseCount.ContainsKey(key))
            {
                _assetLoadEndUseCount[key]++;
            }
            else
            {
                _assetLoadEndUseCount.Add(key, 1);
            }
        }

        /// <summary>
        /// ロード完了後の使用キーカウント取得
        /// </summary>
        public int GetLoadEndAnimeKeyCount(int key)
        {
            // Zero for a key with no finished creation, or for a key whose count was removed after
            // its last unload.
            if (_assetLoadEndUseCount.ContainsKey(key) == false) 
            {
                return 0;
            }
            return _assetLoadEndUseCount[key];
        }
        #endregion // Protected・Static

        #region Public関数
        
        /// <summary>
        /// リソースデータ追加
        /// </summary>
        public void StartLoadAnimation(LoadDataRequest request)
        {
            // Both branches make the same decisions. The old system makes them now; the new system
            // makes them inside the queued action, when Run reaches it.
            WorkRoomData roomData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
            if (!roomData.isSpineNewSystem)
            {

                //skeletonDataAssetキー判定
                if (AddSkeletonUseKey(request.key, request.asset) == false)
                {
                    // A record for this asset and key already existed, so its refCount was raised,
                    // nothing is loaded and the callback fires at once.
                    if (request.loadEndCallback != null)
                    {
                        request.loadEndCallback(request.key);
                    }
                    return;
                }

                //アニメLoadState判定
                if (GetLoadState(request.key) != LoadState.None)
                {

                    //アニメ生成処理キュー追加
                    _demandLoadList.Add(() =>
                    {
                        // Another asset has already loaded or is loading this key's file, so only
                        // the animations are added, after the coroutine waits for LoadEnd.
                        IEnumerator animationCreateCoro = AnimationCreateCoroutine(request);
                        // Kept on the record until the coroutine finishes and clears it.
                        _skeletonDataAssetTable[request.asset][request.key].loadCoroutine = animationCreateCoro;
                        loader.StartCoroutine(animationCreateCoro);
                        return DemandRetType.End;
                    });

                    // Run returns at once if another request holds the queue; this request then
                    // waits for a NextRun call.
                    this.Run();
                    return;
                }

                //LoadState記録
                this._assetLoadStageTable.Add(request.key, LoadState.LoadRun);
            
                //Load&Anime生成処理追加
                _demandLoadList.Add(() =>
                {
                    // The key was marked LoadRun above, so any request for the same key made
                    // before this action runs takes the create-only path.
                    IEnumerator loadCoro = LoadCoroutine(request);
                    _skeletonDataAssetTable[request.asset][request.key].loadCoroutine = loadCoro;
                    loader.StartCoroutine(loadCoro);
                    return DemandRetType.End;
                });




                this.Run();
            }
            else
            {
                //Load&Anime生成処理追加
                _demandLoadList.Add(() =>
                {
                    // Evaluated when dequeued, so each request sees the state left by every
                    // earlier load action.
                    if (AddSkeletonUseKey(request.key, request.asset) == false)
                    {
                        if (request.loadEndCallback != null)
                        {
                            request.loadEndCallback(request.key);
                        }
                        // No coroutine is started on this path, so the queue is released here; Run
                        // is re-entered before this action returns.
                        this.NextRun();
                        return DemandRetType.End;
                    }

                    if (GetLoadState(request.key) != LoadState.None)
                    {
                        IEnumerator animationCreateCoro = AnimationCreateCoroutine(request);
                        _skeletonDataAssetTable[request.asset][request.key].loadCoroutine = animationCreateCoro;
                        loader.StartCoroutine(animationCreateCoro);
                    }
                    else
                    {
                        // Marks LoadRun before starting, so the next request for this key waits on
                        // this load instead of loading the file again.
                        this._assetLoadStageTable.Add(request.key, LoadState.LoadRun);
                        IEnumerator loadCoro = LoadCoroutine(request);
                        _skeletonDataAssetTable[request.asset][request.key].loadCoroutine = loadCoro;
                        loader.StartCoroutine(loadCoro);
                    }
                    return DemandRetType.End;
                });




                this.Run();
            }

        }

        /// <summary>
        /// アニメーションアンロード要請
        /// </summary>
        public void UnloadAnimation(int key, SkeletonAnimation skeletonAnimation, bool isSetEnd = false)
        {
            // Example: isSetEnd false gives Continue, so Run takes the next unload in the same
            // call; true makes Run wait a frame first.
            WorkRoomData roomData = SingletonMonoBehaviour<WorkDataManager>.instance.roomData;
            if (!roomData.isSpineNewSystem)
            {

                SkeletonDataAsset asset = skeletonAnimation.skeletonDataAsset;

                //SkeletonDataAssetキーで判定
                if (GetSkeletonKeyState(key, asset) == CreateState.None)
                {
                    // Nothing was requested for this pair, so nothing is queued.
                    return;
                }

                DemandRetType retState = isSetEnd ? DemandRetType.End : DemandRetType.Continue;
                _demandUnloadList.Add(() =>
                {
                    return this.UnloadAnimationRun(key, skeletonAnimation, retState);
                });


                this.Run();
            }
            else
            {
                DemandRetType retState = isSetEnd ? DemandRetType.End : DemandRetType.Continue;
                _demandUnloadList.Add(() =>
                {
                    //SkeletonDataAssetキーで判定
                    SkeletonDataAsset asset = skeletonAnimation.skeletonDataAsset;
                    // Checked when the action runs, so a record already removed by an earlier
                    // unload is skipped without touching any counts.
                    if (GetSkeletonKeyState(key, asset) == CreateState.None)
                    {
                        return retState;
                    }

                    return this.UnloadAnimationRun(key, skeletonAnimation, retState);
                });


                this.Run();
            }
        }

        /// <summary>
        /// キーが使用できるか
        /// </summary>
        /// <param name="key">キー</param>
        /// <returns>ready:true</returns>
        public bool IsUseKey(int key, SkeletonDataAsset asset)
        {
            // Ready requires four things: the pair has a record, the record is not flagged for
            // deletion, the animation table holds the key's file, and creation has reached
            // CreateEnd.
            if (_skeletonDataAssetTable.ContainsKey(asset) == false)
            {
                return false;
            }
            
            if (_skeletonDataAssetTable[asset].ContainsKey(key) == false)
            {
                return false;
            }

            //破棄状態ならfalse
            if (this._skeletonDataAssetTable[asset][key].deleteState != DeleteState.None)
            {
                return false;
            }

            //アセットテーブルステージ確認
            if (_animationTable.IsKey(key) == false)
            {
                return false;
            }
            
            if (this._skeletonDataAssetTable[asset][key].createState != CreateState.CreateEnd)
            {
                return false;
            }


            return true;
        }

        #endregion // Public関数

        #region Private関数


        private IEnumerator LoadCoroutine(LoadDataRequest request)
        {
            // The file is loaded once per key, and later creations on other assets reuse it.
            TextAsset asset = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<TextAsset>(request.fileName, true, false);
            
            // A missing file removes the key's load state, so any AnimationCreateCoroutine waiting
            // on it stops; the queue is released here.
            if (asset == null)
            {
                _assetLoadStageTable.Remove(request.key);
                this.NextRun();
                yield break;
            }

            // Unlike the call in AnimationCreateCoroutine, this one is handed _animationTable,
            // which is where that coroutine later reads the key's TextAsset.
            yield return loader.StartCoroutine(request.asset.AddAnimationCyspCoroutine(loader, request, asset, this._animationTable, false));

            //ロード完了
            _assetLoadStageTable[request.key] = LoadState.LoadEnd;
            // The key-wide state is now LoadEnd, which lets polling AnimationCreateCoroutine calls
            // continue; this record goes straight to CreateEnd without passing through CreateRun.
            _skeletonDataAssetTable[request.asset][request.key].createState = CreateState.CreateEnd;
            _skeletonDataAssetTable[request.asset][request.key].loadCoroutine = null;
            //ロード完了使用キーカウント追加
            this.AddLoadEndUseCount(request.key);

            if (request.loadEndCallback != null)
            {
                request.loadEndCallback(request.key);
            }

            // Releases the queue only after the callback has returned.
            this.NextRun();
        }

        private IEnumerator AnimationCreateCoroutine(LoadDataRequest request)
        {
            // Polls once per frame until this key's file has finished loading. A failed load
            // clears the key's state, and then the queue is released as the load releases it.
            while (true)
            {
                if (GetLoadState(request.key) == LoadState.LoadEnd)
                {
                    break;
                }
                if (GetLoadState(request.key) == LoadState.None)
                {
                    this.NextRun();
                    yield break;
                }
                yield return null;
            }

            // Marks that animations are being added; IsUseKey stays false until CreateEnd.
            _skeletonDataAssetTable[request.asset][request.key].createState = CreateState.CreateRun;

            //アニメージョン生成
            var data = this._animationTable.Get(request.key);
            // Reuses the TextAsset that LoadCoroutine stored for this key instead of loading the
            // file again.
            yield return loader.StartCoroutine(request.asset.AddAnimationCyspCoroutine(loader, request, data.asset, null, false));

            _skeletonDataAssetTable[request.asset][request.key].createState = CreateState.CreateEnd;

             _skeletonDataAssetTable[request.asset][request.key].loadCoroutine = null;

            //ロード完了カウント追加
            this.AddLoadEndUseCount(request.key);

            if (request.loadEndCallback != null)
            {
                // Only when a callback is set, the callback is held back until
                // RoomResourceDownloadManager stops running, and the queue stays blocked
                // meanwhile.
                while (SingletonMonoBehaviour<RoomResourceDownloadManager>.instance.isRunning )
                {
                    yield return null;
                }

                request.loadEndCallback(request.key);
            }

            this.NextRun();
        }

        private DemandRetType UnloadAnimationRun(int key, SkeletonAnimation skeletonAnimation, DemandRetType retState)
        {
            // The asset comes from the SkeletonAnimation, so it must still reference the asset the
            // load used in order to find the record.
            SkeletonDataAsset asset = skeletonAnimation.skeletonDataAsset;

            //SkeletonDataAsset使用中1つならnull
            Dictionary<int, SkeletonData> modelTable = null;
            SkeletonData data = null;
            if (_skeletonDataAssetTable.TryGetValue(asset, out modelTable))
            {
                modelTable.TryGetValue(key, out data);
            }            
            // Example: two requests for the same asset and key give refCount 2. The first unload
            // brings it to 1 and returns here; the second brings it to 0 and goes on to remove the
            // animations.
            if (data != null)
            {
                data.refCount--;

                if (data.refCount > 0)
                {
                    return retState;
                }
            }


            //ロードステージ無ければnull
            if (_animationTable == null)
            {
                return retState;
            }

            //アセットテーブルステージ無ければnull
            StageSpineAnimationAssetTable.AnimationAssetData assetData = _animationTable.Get(key);
            if (assetData == null)
            {
                return retState;
            }

            //アニメージョン名順番保持
            List<string> nameList = assetData.nameList;

            //アニメージョン削除
            skeletonAnimation.skeletonDataAsset.UnloadAnimation(asset.GetSkeletonData(false), nameList);

            //ロード完了カウント削除
            _assetLoadEndUseCount[key]--;

             // Removes only this asset's record; the key's file data stays while other assets
             // still count a finished creation.
             _skeletonDataAssetTable[asset].Remove(key);

            // Example: key 5 created on assets A and B gives a count of 2. Unloading A leaves 1,
            // and unloading B reaches 0 and clears the key from all three key tables, so the next
            // request loads the file again.
            if (_assetLoadEndUseCount[key] <= 0)
            {
                _assetLoadEndUseCount.Remove(key);
                _animationTable.Remove(key);
                _assetLoadStageTable.Remove(key);
            }


            return retState;
        }

        private LoadState GetLoadState(int key)
        {
            if (_assetLoadStageTable.ContainsKey(key) == false)
            {
                return LoadState.None;
            }
            return _assetLoadStageTable[key];
        }

        /// <summary>
        /// Returns true when a new record with refCount 1 is created, for a new asset or a new key
        /// under a known asset, so the caller must start a load. Returns false after raising an
        /// existing record's refCount.
        /// </summary>
        private bool AddSkeletonUseKey(int key, SkeletonDataAsset asset)
        {
            if (_skeletonDataAssetTable.ContainsKey(asset) == false)
            {
                Dictionary<int, SkeletonData> table = new Dictionary<int, SkeletonData>();
                SkeletonData data = new SkeletonData();
                data.CreateLoadWait();

                table.Add(key, data);
                _skeletonDataAssetTable.Add(asset, table);
                return true;
            }

            Dictionary<int, SkeletonData> modelTable = _skeletonDataAssetTable[asset];

            
            if (modelTable.ContainsKey(key) == false)
            {
                SkeletonData data = new SkeletonData();
                data.CreateLoadWait();
                modelTable.Add(key, data);
                return true;
            }

            SkeletonData checkData = modelTable[key];
            checkData.refCount++;
            return false;
        }

        /// <summary>
        /// Flags the record as DeleteDemand unless it is already DeleteRunEnable, and returns
        /// whether it set the flag. It indexes both tables directly, so the pair must exist.
        /// </summary>
        private bool DeleteSkeletonDemand(int key, SkeletonDataAsset asset)
        {
            Dictionary<int, SkeletonData> modelTable = _skeletonDataAssetTable[asset];

            SkeletonData checkData = modelTable[key];
            if (checkData.deleteState != DeleteState.DeleteRunEnable)
            {
                checkData.deleteState = DeleteState.DeleteDemand;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Records start in CreateLoadWait, so None here means no record exists for the pair.
        /// </summary>
        private CreateState GetSkeletonKeyState(int key, SkeletonDataAsset asset)
        {
            if(_skeletonDataAssetTable.ContainsKey(asset) == false){
                return CreateState.None;
            }

            Dictionary<int, SkeletonData> modelTable = _skeletonDataAssetTable[asset];

            if (modelTable.ContainsKey(key) == false)
            {
                return CreateState.None;
            }

            SkeletonData checkData = modelTable[key];
            return checkData.createState;
        }

        /// <summary>
        /// Absent records and live ones both read None, because records start with no delete flag.
        /// </summary>
        private DeleteState GetSkeletonKeyDeleteState(int key, SkeletonDataAsset asset)
        {
            if (_skeletonDataAssetTable.ContainsKey(asset) == false)
            {
                return DeleteState.None;
            }
            Dictionary<int, SkeletonData> modelTable = _skeletonDataAssetTable[asset];

            if (modelTable.ContainsKey(key) == false)
            {
                return DeleteState.None;
            }

            SkeletonData checkData = modelTable[key];
            return checkData.deleteState;
        }

        /// <summary>
        /// Loads take priority over unloads. A load holds _nowAction until its coroutine calls
        /// NextRun. An unload that returns Continue is cleared and the loop takes the next request
        /// at once, while End schedules NextRun one frame later.
        /// </summary>
        private void Run()
        {
            while (true)
            {
                //実行中チェック
                if (_nowAction != null)
                {
                    return;
                }

                //リクエストリストチェック
                if (_demandLoadList.Count <= 0 && _demandUnloadList.Count <= 0)
                {
                    return;
                }

                //GameObjectチェック
                if (loader.gameObject.activeInHierarchy == false)
                {
                    // With the loader inactive no coroutine could run, so requests stay queued
                    // until a later Run call finds it active.
                    return;
                }

                //リクエストが存在する
                if (_demandLoadList.Count >= 1)
                {
                    // Set before the call, because an action that finishes without starting a
                    // coroutine calls NextRun, which clears it again.
                    _nowAction = _demandLoadList[0];
                    _demandLoadList.RemoveAt(0);
                    //cyspの作成処理ここ
                    _nowAction();
                    return;
                }

                // アニメ一個づつ削除
                _nowAction = _demandUnloadList[0];
                _demandUnloadList.RemoveAt(0);
                if (_nowAction() == DemandRetType.End)
                {
                    loader.StartCoroutine(this.NextRunCoroutine());
                    return;
                }
                else
                {
                    _nowAction = null;
                    continue;
                }

            }
        }

        private void NextRun()
        {
            _nowAction = null;
            Run();
        }
        /// <summary>
        /// Waits one frame before releasing the queue after an unload that returned End.
        /// </summary>
        private IEnumerator NextRunCoroutine()
        {
            yield return null;
            this.NextRun();
        }

        #endregion // Private関数

        #region 内部クラス

        /// <summary>
        /// ロードデータクラス
        /// </summary>
        public class LoadDataRequest
        {
            /// <summary>
            /// Request fields are set once in the constructor and only read afterwards.
            /// </summary>
            private int _key;
            private string _fileName;
            private SkeletonDataAsset _asset;
            private Action<int> _loadEndCallback;
            private Func<string, HashSet<string>,object,bool> _animeEnableCallback;

            private object _animeEnableObj;

            public LoadDataRequest(int key, string fileName, SkeletonDataAsset asset, Action<int> loadEndCallback, Func<string, HashSet<string>, object, bool> animeEnableCallback, object animeEnableCallbackObj)
            {
                _key = key;
                _fileName = fileName;
                _asset = asset;
                _animeEnableCallback = animeEnableCallback;
                _loadEndCallback = loadEndCallback;
                _animeEnableObj = animeEnableCallbackObj;
            }

            public int key { get { return _key; } }
            public string fileName { get { return _fileName; } }
            public SkeletonDataAsset asset { get { return _asset; } }
            public Action<int> loadEndCallback { get { return _loadEndCallback; } }
            public Func<string,HashSet<string>,object, bool> animeEnableCallback { get { return _animeEnableCallback; } }
            public object animeEnableObj { get { return _animeEnableObj; } }
            /// <summary>
            /// Calls GetSkeletonData(false) on each access instead of keeping the result.
            /// </summary>
            public Spine.SkeletonData skeletonData { get { return _asset.GetSkeletonData(false); } }
        }

        /// <summary>
        /// SkeletonData idクラステータス
        /// </summary>
        private class SkeletonData
        {
            /// <summary>作成状態</summary>
            private CreateState _createState = CreateState.CreateLoadWait;
            /// <summary>破棄状態</summary>
            private DeleteState _deleteState;
            /// <summary>読み込みコルチンオブジェクト</summary>
            private IEnumerator _loadCoroutine;
            /// <summary>参照カウント</summary>
            private int _refCount;

            public CreateState createState { get { return _createState; } set { _createState = value; } }
            public DeleteState deleteState { get { return _deleteState; } set { _deleteState = value; } }
            /// <summary>
            /// Holds the running load or create coroutine for the record; the coroutine sets it to
            /// null when it finishes.
            /// </summary>
            public IEnumerator loadCoroutine { get { return _loadCoroutine; } set { _loadCoroutine = value; } }
            /// <summary>
            /// Counts live load requests for one asset and key; UnloadAnimationRun lowers it and
            /// removes animations only once it is no longer above zero.
            /// </summary>
            public int refCount { get { return _refCount; } set { _refCount = value; } }

            /// <summary>
            /// インスタンス作成時のデフォルト状態
            /// </summary>
            public void CreateLoadWait()
            {
                // Both record-creating paths in AddSkeletonUseKey call this, so a new record
                // starts with one user.
                this.createState = CreateState.CreateLoadWait;
                this.deleteState = DeleteState.None;
                this._refCount = 1;
            }
        }
        #endregion // 内部クラス
    }
}
