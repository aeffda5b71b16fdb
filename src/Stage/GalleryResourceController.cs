/*
 * Holds gallery asset loading state in one instance, created lazily by Instance and dropped by
 * DestroyInstance. It keeps a queue of bundle names that are passed to SceneManager in one batch.
 * Two lists track assets registered as temporary with ResourcesManager, so they can be released
 * later. A map from character id to icon path is turned by LoadIconTexture into cached textures
 * that GetGalleryTexture hands out.
 */
namespace Stage{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

	public class GalleryResourceController {
        #region リソース読み込み
        /// <summary>
        /// Pending bundle names, emptied each time RegistLoadResourceList passes them to
        /// SceneManager.
        /// </summary>
        List<string> _loadResourceList;
        /// <summary>
        /// Names registered as temporary assets. A name here cannot be queued again, even after the
        /// pending list has been emptied, until ReleaseLoadTemporaryList clears it.
        /// </summary>
        List<string> _loadResourceTempList;
        Dictionary<int, string> _loadResourceStringList;
        Dictionary<int, Texture2D> _loadResourceTextureList;

        public List<string> _loadLiveCharacterList;
        #endregion //リソース読み込み
        
        #region Singleton
        private GalleryResourceController() { }

        private static GalleryResourceController _instance = null;
        public static GalleryResourceController Instance
        {
            get
            {
                // Init runs once for each new instance, so after DestroyInstance the next access
                // starts with empty lists and no cached textures.
                if (_instance == null)
                {
                    _instance = new GalleryResourceController();
                    _instance.Init();
                }
                return _instance;
            }
        }
        #endregion //Singleton


        #region 処理
        public void Init()
        {
            _loadResourceList = new List<string>();
            _loadResourceTempList = new List<string>();
            _loadResourceStringList = new Dictionary<int, string>();
            _loadResourceTextureList = new Dictionary<int, Texture2D>();

            _loadLiveCharacterList = new List<string>();
        }

        public static void DestroyInstance()
        {
            _instance = null;
        }

        /// <summary>
        /// Duplicates are ignored: adding "a" twice queues it once. Because the pending list
        /// empties on registration, a non-temporary file can be queued again later, while a
        /// temporary one cannot until it is released.
        /// </summary>
        public void AddLoadResourceList(string file, bool isTemporary)
        {
            if (_loadResourceTempList != null && _loadResourceTempList.Contains(file) == false)
            {//ライブ用一時リストにファイルが無いとき
                if (_loadResourceList != null && _loadResourceList.Contains(file) == false)
                { //読み込みリストにファイルが無いとき
                    _loadResourceList.Add(file);

                    if (isTemporary)
                    {
                        _loadResourceTempList.Add(file);
                        ResourcesManager.instance.RegistTemporaryAsset( file );
                    }
                }
            }
        }

        public void RegistLoadResourceList()
        {
            // The count is read once before the loop, and SceneManager receives the names in the
            // order they were added.
            for (int i = _loadResourceList.Count, index = 0; index < i; ++index)
            {
                SceneManager.instance.AddLoadResource(_loadResourceList[index]);
            }
            _loadResourceList.Clear();
        }

        public void ReleaseLoadTemporaryList()
        {
            if (_loadResourceTempList == null)
            {
                return;
            }

            // Every temporary name is unregistered from ResourcesManager before the list is
            // cleared, so each name can be queued again afterwards.
            for (int i = 0; i < _loadResourceTempList.Count; i++)
            {
                ResourcesManager.instance.RemoveAssetTemporary(_loadResourceTempList[i]);
            }            
            _loadResourceTempList.Clear();

        }

        /// <summary>
        /// The first path for a character wins; later calls with the same id are ignored, even with
        /// a different path.
        /// </summary>
        public void AddLoadPathList(int charaId,string path)
        {
            if (!_loadResourceStringList.ContainsKey(charaId))
            {
                _loadResourceStringList.Add(charaId,path);
            }
        }


        /// <summary>
        /// All textures load synchronously within the first step, then the callback runs and the
        /// coroutine yields once. Keys are copied to an array so they can be walked by index. Ids
        /// that already hold a texture are skipped, so a repeat run loads only newly added paths.
        /// </summary>
        public IEnumerator LoadIconTexture(System.Action callback = null)
        {
            int iconCount = _loadResourceStringList.Keys.Count;
            int[] keys = new int[iconCount];
            _loadResourceStringList.Keys.CopyTo( keys, 0);
            for (int i = 0; i < iconCount; i++)
            {
                if (!_loadResourceTextureList.ContainsKey(keys[i]))
                { //読み込みリストにファイルが無いとき
                    string path = _loadResourceStringList[keys[i]];
                    Texture2D texture = ResourcesManager.instance.LoadObject<Texture2D>(path);
                    // If LoadObject gives null, that null is still stored, so the id is not
                    // retried and GetGalleryTexture returns null for it.
                    _loadResourceTextureList.Add(keys[i],texture);
                }
            }

            if (callback != null)
            {
                callback();
            }
            yield return null;
        }

        /// <summary>
        /// Returns null for ids that were never loaded; GalleryPlate relies on that null to leave
        /// its labels unset.
        /// </summary>
        public Texture2D GetGalleryTexture(int charaId)
        {
            if (_loadResourceTextureList.ContainsKey(charaId))
            {
                return _loadResourceTextureList[charaId];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Kept apart from the main temporary list. Each name here is registered with
        /// ResourcesManager once and released only by ReleaseLiveCharacterTemporaryList.
        /// </summary>
        public void AddLiveCharacterTemporaryList( string file )
        {
            if( _loadLiveCharacterList.Contains( file ) == false )
            {
                _loadLiveCharacterList.Add( file );

                ResourcesManager.instance.RegistTemporaryAsset( file );
            }
        }

        public void ReleaseLiveCharacterTemporaryList()
        {
            if( _loadLiveCharacterList.Count > 0 )
            {
                for( int i = 0; i < _loadLiveCharacterList.Count; ++i )
                {
                    ResourcesManager.instance.RemoveAssetTemporary( _loadLiveCharacterList[ i ] );
                }

                _loadLiveCharacterList.Clear();
            }
        }
        #endregion //処理
    }
}
