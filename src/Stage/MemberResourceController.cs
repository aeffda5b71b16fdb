/*
 * Queues asset bundle names for SceneManager and tracks which of them are temporary, with the same
 * queue rules as MemberPotentialManager but without character data. AddLoadResourceList queues a
 * name once and registers temporary ones with ResourcesManager. RegistLoadResourceList hands the
 * queue to SceneManager and empties it, and ReleaseLoadTemporaryList removes the temporary assets.
 * The singleton is created lazily through Instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Stage
{

    public class MemberResourceController
    {
        #region Singleton
        private MemberResourceController()
        {

        }

        private static MemberResourceController _instance = null;
        public static MemberResourceController Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MemberResourceController();
                    _instance.Init();
                }
                return _instance;
            }
        }


        /// <summary>
        /// インスタンスが生成されているか
        /// </summary>
        public static bool isInit()
        {
            // Reports whether the singleton exists without creating it, unlike Instance.
            return (_instance == null) ? false : true;
        }
        #endregion Singleton

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // Replaces both lists with empty ones. A second call forgets temporary names that were
            // not yet released.
            this._loadResourceList = new List<string>();
            this._loadResourceTempList = new List<string>();
        }

        /// <summary>
        /// ロードリスト追加 
        /// </summary>
        /// <param name="file"></param>
        /// <param name="isTemporary"></param>
        public void AddLoadResourceList(string file, bool isTemporary = false)
        {
            // Names are temporary only when asked. A duplicate name is ignored, and so is any name
            // still tracked as temporary.
            if (this._loadResourceTempList == null || this._loadResourceTempList.Contains(file))
            {
                return;
            }
            if (this._loadResourceList == null || this._loadResourceList.Contains(file))
            {
                return;
            }
            this._loadResourceList.Add(file);
            if (isTemporary)
            {
                this._loadResourceTempList.Add(file);
                SingletonMonoBehaviour<ResourcesManager>.instance.RegistTemporaryAsset(file);
            }
        }

        /// <summary>
        /// ロードリソースリストをSceneManagerに登録
        /// </summary>
        public void RegistLoadResourceList()
        {
            int count = this._loadResourceList.Count;
            for (int i = 0; i < count; i++)
            {
                SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(this._loadResourceList[i]);
            }
            this._loadResourceList.Clear();
        }

        /// <summary>
        /// Temporaryであるリソースを削除
        /// </summary>
        public void ReleaseLoadTemporaryList()
        {
            if (this._loadResourceTempList == null)
            {
                return;
            }
            // The controller itself is kept, so its lists can be reused after the release.
            for (int i = 0; i < this._loadResourceTempList.Count; i++)
            {
                SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetTemporary(this._loadResourceTempList[i]);
            }
            this._loadResourceTempList.Clear();
        }

        private List<string> _loadResourceList;
        private List<string> _loadResourceTempList;
    }

}
