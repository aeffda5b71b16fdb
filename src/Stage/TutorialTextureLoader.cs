/*
 * Loads the tutorial images for one list of TextureData entries and keeps them in a table keyed by
 * each entry's loadIndex. AddLoad stores the list and moves the state from None to Setup, and
 * StartLoadAll moves it to Download and takes one of two paths. With isSceneLoadAdd, the bundle
 * names are queued on SceneManager and the textures are collected only when FinishLoad is called
 * later. Otherwise the Download coroutine downloads and loads the bundles through ResourcesManager
 * and fills the table itself. Both paths end in State.End and run the stored callback, and
 * UnloadDeleteList resets everything so a new list can be accepted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// チュートリアルテクスチャのローダー
    /// </summary>
    public class TutorialTextureLoader : MonoBehaviour, TextureLoaderInterface
    {
        /// <summary>
        /// Pairs a tutorial id with an image index, which fill the {0:00000} and {1:00} slots of
        /// the format strings. For example, tutorialId 12 and loadIndex 3 give
        /// tutorial_individual_tutorial_00012_03.unity3d and
        /// Tutorial/Common/individual_tutorial_00012_03.
        /// </summary>
        public class TextureData
        {
            private int _tutorialId;
            private int _loadIndex;

            private Texture2D _texture;

            public TextureData(int tutorialId, int loadIndex)
            {
                _tutorialId = tutorialId;
                _loadIndex = loadIndex;
                _texture = null;
            }

            public int tutorialId { get { return _tutorialId; } }
            public int loadIndex { get { return _loadIndex; } }

            public void SetTexture(Texture2D texture)
            {
                _texture = texture;
            }

            public Texture2D GetTexture()
            {
                return _texture;
            }
        }

        /// <summary>
        /// Moves None to Setup in AddLoad, Setup to Download in StartLoadAll, and Download to End
        /// in FinishLoad or the coroutine callback. UnloadDeleteList returns it to None from any
        /// state.
        /// </summary>
        public enum State
        {
            None,           // なにもなし
            Setup,          // 設定済み
            Download,       // ロード中
            End,            // ロードが終了した
        }

        /// <summary>
        /// 画像のロード方法
        /// </summary>
        public enum LoadType
        {
            None,           //ロードしていない
            SceneLoad,      //シーンロードのアセットバンドルダウンロードは、ExternalAssetLoaderを通して読み込んだ
            AddLoad,        //追加ロードのアセットバンドルダウンロードはResourcesManager自体でやった
        }

        /// <summary>
        /// 画像のアセットバンドル名
        /// </summary>
        public const string FORMAT_STR_ASSET_BUNDLE = @"tutorial_individual_tutorial_{0:00000}_{1:00}.unity3d";
        /// <summary>
        /// 画像の読み込み名
        /// </summary>
        public const string FORMAT_STR_LOAD = @"Tutorial/Common/individual_tutorial_{0:00000}_{1:00}";

        /// <summary>
        /// Set by AddLoad and cleared by UnloadDeleteList. While it is non-null, further AddLoad
        /// calls are ignored.
        /// </summary>
        private List<TextureData> _listTextureData = null;
        /// <summary>削除リストで使う</summary>
        private List<string> _listDelete = new List<string>();
        /// <summary>取得したものをテーブルに加える</summary>
        private Dictionary<int, Texture2D> _tableTexture = new Dictionary<int, Texture2D>();

        /// <summary>ロード状態</summary>
        private State _state = State.None;
        /// <summary>終了コールバック</summary>
        private Action _endCallback = null;
        /// <summary>ロード方法</summary>
        private LoadType _loadType = LoadType.None;
        
        /// <summary>
        /// Lets callers see which path StartLoadAll took, since only the SceneLoad path needs
        /// FinishLoad.
        /// </summary>
        public LoadType loadType   { get { return _loadType; } }


        /// <summary>
        /// 指定したインデックスのテクスチャを取得する
        /// </summary>
        public Texture2D GetTexture(int id)
        {
            // Keys are loadIndex values, not list positions. An index that was never loaded, or
            // any index before End, throws KeyNotFoundException.
            return _tableTexture[id];
        }
        
        /// <summary>
        /// ロード状態は終了したか
        /// </summary>
        public bool IsLoadEnd()
        {
            return (_state == State.End);
        }
        /// <summary>
        /// ロード状態はロード中か
        /// </summary>
        public bool IsRun()
        {
            // Download stays set until FinishLoad or the load callback runs. On the SceneLoad path
            // this keeps returning true until FinishLoad is called.
            switch (_state)
            {
                case State.None:
                case State.Setup:
                case State.End:
                    return false;
                case State.Download:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// リストに追加する
        /// </summary>
        public void AddLoad(List<TextureData> listTextureData)
        {
            // すでに読み込んでいるなら何もせず終了
            if (_listTextureData != null)
            {
                // A second list is dropped silently. Call UnloadDeleteList first to replace it.
                return;
            }

            _listTextureData = listTextureData;

            // _listDelete is emptied only here, not in UnloadDeleteList, so it holds the bundle
            // names of the latest AddLoad-path load.
            _listDelete.Clear();
            _tableTexture.Clear();
            _state = State.Setup;
        }

        /// <summary>
        /// リストに追加したものをすべてロードする
        /// </summary>
        /// <param name="endCallback">終了時に実行</param>
        /// <param name="isSceneLoadAdd">シーン遷移時の読み込みに加えるか</param>
        public void StartLoadAll(Action endCallback = null, bool isSceneLoadAdd = false)
        {
            // 設定以外でロードしないように
            // 設定していない
            if (_state != State.Setup)
            {
                // Calls before AddLoad, during a load or after End do nothing, and their callback
                // is neither stored nor run.
                return;
            }
            // ロードを開始する
            _state = State.Download;
            // 終了時コールバック
            _endCallback = endCallback;
            // シーン遷移時の読み込みに加える
            if (isSceneLoadAdd)
            {
                _loadType = LoadType.SceneLoad;
                // Only queues the bundles. The state stays Download until FinishLoad is called.
                DownloadScene();
                return;
            }

            _loadType = LoadType.AddLoad;
            // ダウンロードを開始する
            StartCoroutine(Download());
        }

        /// <summary>
        /// リストの要素の削除
        /// </summary>
        public void UnloadDeleteList()
        {
            // Assets are released only on the AddLoad path. Bundles queued through SceneManager
            // are left alone here.
            if (_loadType == LoadType.AddLoad)
            {
                // ロードを止める
                if (_state == State.Download)
                {
                    // StopAllCoroutines also stops the ResourcesManager coroutines started from
                    // this component, so their completion callbacks never fire.
                    StopAllCoroutines();
                }

                // すでに読み込んでいるものに対して解放を行う
                for (int idx = 0; idx < _listDelete.Count; ++idx)
                {
                    // ロードしている素材を解放する
                    if (!ResourcesManager.IsInstanceEmpty())
                    {
                        ResourcesManager.instance.RemoveAsset(_listDelete[idx]);
                    }
                }
            }

            // This reset runs on every call whatever the load type, so the loader accepts a new
            // AddLoad afterwards.
            _loadType = LoadType.None;
            _state = State.None;
            _listTextureData = null;
            _endCallback = null;

            _tableTexture.Clear();
        }

        void OnDestroy()
        {
            UnloadDeleteList();
        }

        /// <summary>
        /// SceneLoadでのロードを終わらせる
        /// </summary>
        public void FinishLoad()
        {
            // ロード中でなければ
            if (_state != State.Download)
            {
                // Returns unless a SceneLoad-path load is in progress, so a second call, or a call
                // during an AddLoad-path load, does nothing.
                return;
            }
            // Sceneでロードしていない
            if (_loadType != LoadType.SceneLoad)
            {
                return;
            }

            for (int i = 0; i < _listTextureData.Count; i++)
            {
                TextureData textureData = _listTextureData[i];
                string assetName = string.Format(FORMAT_STR_LOAD, textureData.tutorialId, textureData.loadIndex);
                // Expects the queued bundles to be loaded already. Each texture is added under its
                // loadIndex, so two entries with the same loadIndex make Add throw.
                textureData.SetTexture(ResourcesManager.instance.LoadObject<Texture2D>(assetName));
                _tableTexture.Add(textureData.loadIndex, textureData.GetTexture());
            }

            _state = State.End;

            // 終了コールバックを実行
            if (_endCallback != null)
            {
                _endCallback();
            }
        }

        /// <summary>
        /// ロード開始
        /// </summary>
        void DownloadScene()
        {
            // With no list the state falls back to None, and the callback never runs.
            if (_listTextureData == null)
            {
                _state = State.None;
                return;
            }

            for (int idx = 0; idx < _listTextureData.Count; ++idx)
            {
                TextureData textureData = _listTextureData[idx];
                string file = string.Format(FORMAT_STR_ASSET_BUNDLE, textureData.tutorialId, textureData.loadIndex);

                // ロードを行う
                SceneManager.instance.AddLoadResource(file);
            }
        }

        /// <summary>
        /// ロード開始
        /// </summary>
        IEnumerator Download()
        {
            // ロードしていなければコルーチンを停止する
            if (_state != State.Download)
            {
                yield break;
            }
            if (_loadType != LoadType.AddLoad)
            {
                yield break;
            }

            if (_listTextureData == null)
            {
                _state = State.None;
                yield break;
            }

            // ロード対象
            for (int idx = 0; idx < _listTextureData.Count; ++idx)
            {
                TextureData textureData = _listTextureData[idx];
                string assetBundleName = string.Format(FORMAT_STR_ASSET_BUNDLE, textureData.tutorialId, textureData.loadIndex);
                // These names serve both as the download list and as the list UnloadDeleteList
                // later removes.
                _listDelete.Add(assetBundleName);
            }

            // ロードを行う
            StartCoroutine(ResourcesManager.instance.DownloadAssetGroup(_listDelete, () =>
                {
                    // Loading starts only after the download group finishes, and the textures are
                    // read only after the load group finishes. Each step therefore works on the
                    // previous step's result.
                    StartCoroutine(ResourcesManager.instance.LoadAssetGroupAsync(_listDelete, () =>
                        {
                            for (int i = 0; i < _listTextureData.Count; i++)
                            {
                                TextureData textureData = _listTextureData[i];
                                string assetName = string.Format(FORMAT_STR_LOAD, textureData.tutorialId, textureData.loadIndex);
                                textureData.SetTexture( ResourcesManager.instance.LoadObject<Texture2D>(assetName) );
                                _tableTexture.Add(textureData.loadIndex, textureData.GetTexture());
                            }

                            _state = State.End;

                            // 終了コールバックを実行
                            if (_endCallback != null)
                            {
                                _endCallback();
                            }
                        }));
                }));
        }

    }
}
