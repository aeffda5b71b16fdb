/*
 * Loads character thumbnail textures from asset bundles one at a time and caches them by character
 * id. AddLoadResource answers at once from the cache or queues a task. Update starts the next task
 * only when none is running and isAtlasLoadOk is true, so nothing queued begins until a caller
 * sets that flag. A finished load caches the texture, records its bundle name, calls the task's
 * callback and frees the loader for a later frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
    public class StorySelectCharaIconLoader : MonoBehaviour
    {
        #region pubric valiable define
        public List<string> loadedAssetBundleNames
        {
            get {
                return _loadedAssetBundleNames;
            }
        }
        public bool isAtlasLoadOk {
            get {
                return _isAtlasLoadOk;
            }
            set {
                _isAtlasLoadOk = value;
            }
        }
        #endregion


        #region Public method
        /// <summary>
        /// One queued request; the callback receives the loaded texture and the character id it was
        /// asked for.
        /// </summary>
        public struct ThumbnailLoadTask{
            public int charaId;
            public string assetName;
            public string assetPath;
            public System.Action<Texture2D,int> CallbackLoadTexture;
        }

        public void AddLoadResource(int charaId, string assetName, string assetPath,System.Action<Texture2D,int> callback)
        {
            // A cached id calls back synchronously and queues nothing.
            if(_textureDic.ContainsKey(charaId)) {
                callback(_textureDic[charaId],charaId);

            } else {
                ThumbnailLoadTask task = new ThumbnailLoadTask();
                task.assetName = assetName;
                task.assetPath = assetPath;
                task.CallbackLoadTexture = callback;
                task.charaId = charaId;
                _queueTask.Enqueue(task);
            }
        }

        public void StopLoad()
        {
            // This also stops an in-flight load. Its bundle name is still recorded, but _isRunning
            // stays true, so Update starts no further task afterwards.
            StopAllCoroutines();
            if(_loadedAssetBundleNames.Contains(_nowLoadingAssetName) == false && string.IsNullOrEmpty(_nowLoadingAssetName) == false) {
                _loadedAssetBundleNames.Add(_nowLoadingAssetName);
            }
        }
        #endregion


        #region MonoBehaviour method
        // Update is called once per frame
        void Update()
        {
            // Only one load runs at a time; the next task is taken on the first frame after the
            // previous callback cleared _isRunning.
            if(_isRunning == false && _queueTask.Count > 0 && _isAtlasLoadOk){
                ThumbnailLoadTask task = _queueTask.Dequeue();
                _isRunning = true;
                _nowLoadingAssetName = task.assetName;
                StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.LoadAssetAsync(task.assetName,() =>{
                    Texture2D _texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(task.assetPath,true,false);
                    // If one id was queued twice before its first load finished, only the first
                    // texture is cached and its bundle recorded, but each task still gets the
                    // texture it loaded.
                    if(_textureDic.ContainsKey(task.charaId) == false) {
                        _textureDic.Add(task.charaId, _texture);
                        _loadedAssetBundleNames.Add(task.assetName);
                    }
                    if(task.CallbackLoadTexture != null) {
                        task.CallbackLoadTexture(_texture,task.charaId);
                    }
                    _isRunning = false;
                }, false));
            }
        }
        #endregion

        private string _nowLoadingAssetName = default(string);
        private bool _isRunning = false;
        private bool _isAtlasLoadOk = false;
        private Dictionary<int, Texture2D> _textureDic = new Dictionary<int, Texture2D>();
        private Queue<ThumbnailLoadTask> _queueTask = new Queue<ThumbnailLoadTask>();

        private List<string> _loadedAssetBundleNames = new List<string>();


    }
}
