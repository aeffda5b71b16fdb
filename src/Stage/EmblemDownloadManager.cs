/*
 * Queues emblem texture assets by size, downloads them as one asset group through
 * ResourcesManager, and then loads each queued texture into EmblemTextureManager. Callers run
 * prepareLoad for a size, then AddLoadEmblem for each emblem, then StartLoad with a completion
 * callback. The three lists are shared state that LoadTextureObjects empties once the textures are
 * loaded. The remaining public methods pass straight through to the texture manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Stage
{
    public class EmblemDownloadManager : SingletonMonoBehaviour<EmblemDownloadManager>
    {
        [SerializeField]
        private EmblemTextureManager _textureManager;

        /// <summary>
        /// Asset names for both sizes go into one list that is downloaded as a group, while ids are
        /// kept per size so each can later be loaded at its own size.
        /// </summary>
        private List<string> _loadAssetNameList = new List<string>();
        private List<int> _loadIdListL = new List<int>();
        private List<int> _loadIdListS = new List<int>();

        #region properties
        public List<string> loadAssetNameList
        {
            get
            {
                return _loadAssetNameList;
            }
        }
        #endregion properties

        #region 外部公開メソッド

        public static string GetAssetNameFormat(EmblemDefine.IconSize icon_size)
        {
            if(icon_size == EmblemDefine.IconSize.Size_L)
            {
                // Example: id 1000001 at Size_L gives emblem_1000001_l.unity3d, and id 42 at
                // Size_S gives emblem_0000042_s.unity3d.
                return "emblem_{0:D7}_l.unity3d";
            }
            else
            {
                return "emblem_{0:D7}_s.unity3d";
            }
        }

        public static string GetEmblemAssetName(int emblem_id, EmblemDefine.IconSize icon_size)
        {
            return string.Format(GetAssetNameFormat(icon_size), emblem_id);
        }

        public bool isLoadedAsset(int emblem_id, EmblemDefine.IconSize icon_size)
        {
            return _textureManager.isLoadedTexture(emblem_id, icon_size);
        }

        public void prepareLoad(EmblemDefine.IconSize icon_size)
        {
            // The name list is cleared for either size, but only the id list of the given size is
            // cleared.
            _loadAssetNameList.Clear();

            if (icon_size == EmblemDefine.IconSize.Size_L)
            {
                _loadIdListL.Clear();
            }
            else
            {
                _loadIdListS.Clear();
            }
            // デフォルトエンブレムはロードしておく
            AddLoadEmblem(EmblemDefine.DEFAULT_EMBLEM_ID, icon_size);
        }

        public void AddLoadEmblem(int emblem_id, EmblemDefine.IconSize icon_size)
        {
            MasterEmblem.Emblem emblem = SingletonMonoBehaviour<MasterDataManager>.instance.masterEmblem.Get(emblem_id);
            // An id missing from the master becomes the default emblem, except UNKNOWN_EMBLEM_ID
            // (0), which is queued as it is.
            if (emblem == null && emblem_id != EmblemDefine.UNKNOWN_EMBLEM_ID)
            {
                emblem_id = EmblemDefine.DEFAULT_EMBLEM_ID;
            }


            List<int> loadIdList = (icon_size == EmblemDefine.IconSize.Size_L) ? _loadIdListL : _loadIdListS;
            // Ids already queued for this size, or already loaded by the texture manager, are
            // skipped, so a name is added once per id and size.
            if (loadIdList.Contains(emblem_id) || _textureManager.isLoadedTexture(emblem_id, icon_size))
            {
                return;
            }

            string asset_name = GetEmblemAssetName(emblem_id, icon_size);
            _loadAssetNameList.Add(asset_name);

            loadIdList.Add(emblem_id);
        }

        public void StartLoad(System.Action callback)
        {
            // With nothing queued, the callback runs at once and synchronously, and no download or
            // texture load takes place.
            if (_loadAssetNameList.Count == 0)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            StartCoroutine(StartLoadCoroutine(callback));
        }

        public void LoadTextureObjects()
        {
            for(int i = 0,max = _loadIdListL.Count; i < max; i++)
            {
                _textureManager.LoadTextureObject(_loadIdListL[i], EmblemDefine.IconSize.Size_L);
            }
            for (int i = 0, max = _loadIdListS.Count; i < max; i++)
            {
                _textureManager.LoadTextureObject(_loadIdListS[i], EmblemDefine.IconSize.Size_S);
            }

            // Empties all three lists after loading, so the next batch starts from empty lists.
            Clear();
        }

        public Texture2D LoadTexture(int emblem_id, EmblemDefine.IconSize icon_size)
        {
            // Loads a single texture and leaves the queue lists untouched, unlike
            // LoadTextureObjects.
            return _textureManager.LoadTextureObject(emblem_id, icon_size);
        }

        public void RemoveListTexture(int emblem_id, EmblemDefine.IconSize icon_size)
        {
            _textureManager.RemoveListTexture(emblem_id, icon_size);
        }

        public void UnloadAll()
        {
            _textureManager.UnloadAllTexture();
        }
        #endregion 外部公開メソッド

        #region 内部メソッド

        private void Clear()
        {
            _loadAssetNameList.Clear();
            _loadIdListL.Clear();
            _loadIdListS.Clear();
        }


        #endregion 内部メソッド

        #region コルーチン
        IEnumerator StartLoadCoroutine(System.Action callback)
        {
            // アセットバンドルのロード
            yield return StartCoroutine(SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset(_loadAssetNameList,
                () =>
                {
                    // The download's completion handler loads the textures and clears the lists
                    // before the caller's callback runs.
                    LoadTextureObjects();

                    //  ロード終了
                    if (callback != null)
                    {
                        callback();
                    }
                },
                true
            ));
        }

        #endregion コルーチン
    }
}
