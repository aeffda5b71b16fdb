/*
 * Owns one TutorialTextureView instance and the TutorialTextureLoader that supplies its images.
 * Create makes the view once under this object and hands it the loader. Init or InitFromIntId
 * reset the loader and set the view's tutorial. StartLoad or StartLoadFromIntId look up that
 * tutorial's rows in the master data, reduce them to distinct image ids and pass them to the
 * loader. On the scene-load path FinishLoad must be called to collect the textures, and Open shows
 * the view only once loading has ended.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    public class TutorialTextureManager : MonoBehaviour
    {
        [SerializeField]
        private GameObject _tutorialTextureViewOrigin = null;
        [SerializeField]
        private TutorialTextureLoader _textureLoader = null;

        /// <summary>
        /// Holds the instance made from _tutorialTextureViewOrigin. Being non-null also marks that
        /// Create has already run.
        /// </summary>
        private GameObject _tutorialTextureViewPrefab = null;
        private TutorialTextureView _tutorialTextureView = null;

        void OnDestroy()
        {
            // Unity's == treats a destroyed component as null, so this check also skips a loader
            // that has already been destroyed.
            if (_textureLoader != null)
            {
                _textureLoader.UnloadDeleteList();
            }
        }

        public void Create()
        {
            if (_tutorialTextureViewPrefab != null)
            {
                // Later calls return early, so at most one view is created.
                return;
            }

            _tutorialTextureViewPrefab = NGUITools.AddChild(gameObject, _tutorialTextureViewOrigin);
            _tutorialTextureView = _tutorialTextureViewPrefab.GetComponent<TutorialTextureView>();
            _tutorialTextureView.Create(_textureLoader);
            // The view starts inactive.
            _tutorialTextureViewPrefab.SetActive(false);
        }

        public void Init(TutorialTextureView.TutorialId tutorialId)
        {
            // Create must have run first. Unloading clears the loader's list and state so that the
            // next StartLoad's AddLoad is accepted.
            _textureLoader.UnloadDeleteList();

            _tutorialTextureView.Init(tutorialId);
        }

        public bool IsInit()
        {
            return _tutorialTextureView.IsInit();
        }

        public void StartLoad(Action endCallback = null, bool isSceneLoadAdd = false)
        {
            if (_tutorialTextureView == null)
            {
                return;
            }
            // A finished load is kept, so calling StartLoad again does nothing until Init resets
            // the loader.
            if (_textureLoader.IsLoadEnd())
            {
                return;
            }

            // Reads tutorialIdToInt here, whereas StartLoadFromIntId reads tutorialIdInt. Apart
            // from that the two methods are the same.
            int tutorialId = _tutorialTextureView.tutorialIdToInt;
            MasterIndividualTutorial masterIndividualTutorial = MasterDataManager.instance.masterIndividualTutorial;

            List<TutorialTextureLoader.TextureData> listLoadSet = new List<TutorialTextureLoader.TextureData>();
            List<MasterIndividualTutorial.IndividualTutorial> listTutorial = masterIndividualTutorial.GetListWithId(tutorialId);
            // Keeps only the first row for each imgId. For example, rows with imgIds 1, 1, 2 give
            // two entries (1 and 2), so the loader's table never receives a duplicate key.
            HashSet<int> tableImage = new HashSet<int>();
            for (int individualTutorialIdx = 0; individualTutorialIdx < listTutorial.Count; ++individualTutorialIdx)
            {
                int imgId = (int)listTutorial[individualTutorialIdx].imgId;

                if (!tableImage.Contains(imgId))
                {
                    listLoadSet.Add( new TutorialTextureLoader.TextureData( tutorialId, imgId ) );
                    tableImage.Add(imgId);
                }
            }

            _textureLoader.AddLoad(listLoadSet);
            // AddLoad ignores the list while the loader still holds one, and StartLoadAll then
            // returns unless the state is Setup.
            _textureLoader.StartLoadAll(endCallback, isSceneLoadAdd);
        }

        public void InitFromIntId(int tutorialId)
        {
            _textureLoader.UnloadDeleteList();

            _tutorialTextureView.InitFromIntId(tutorialId);
        }

        public void StartLoadFromIntId(Action endCallback = null, bool isSceneLoadAdd = false)
        {
            if (_tutorialTextureView == null)
            {
                return;
            }
            if (_textureLoader.IsLoadEnd())
            {
                return;
            }

            int tutorialId = _tutorialTextureView.tutorialIdInt;
            MasterIndividualTutorial masterIndividualTutorial = MasterDataManager.instance.masterIndividualTutorial;

            List<TutorialTextureLoader.TextureData> listLoadSet = new List<TutorialTextureLoader.TextureData>();
            List<MasterIndividualTutorial.IndividualTutorial> listTutorial = masterIndividualTutorial.GetListWithId(tutorialId);
            HashSet<int> tableImage = new HashSet<int>();
            for (int individualTutorialIdx = 0; individualTutorialIdx < listTutorial.Count; ++individualTutorialIdx)
            {
                int imgId = (int)listTutorial[individualTutorialIdx].imgId;

                if (!tableImage.Contains(imgId))
                {
                    listLoadSet.Add( new TutorialTextureLoader.TextureData( tutorialId, imgId ) );
                    tableImage.Add(imgId);
                }
            }

            _textureLoader.AddLoad(listLoadSet);
            _textureLoader.StartLoadAll(endCallback, isSceneLoadAdd);
        }

        /// <summary>
        /// シーンロードが終わるときに、読み込んだ結果を適用させる
        /// </summary>
        public void FinishLoad()
        {
            // Only the scene-load path needs this step. AddLoad-path loads finish inside the
            // loader.
            if (_textureLoader.loadType == TutorialTextureLoader.LoadType.SceneLoad)
            {
                _textureLoader.FinishLoad();
            }
        }

        /// <summary>
        /// ロードするものは全て読み込んだかどうか
        /// </summary>
        public bool IsLoadEnd()
        {
            return _textureLoader.IsLoadEnd();
        }
        /// <summary>
        /// ロード中かどうか
        /// </summary>
        public bool IsRun()
        {
            return _textureLoader.IsRun();
        }

        public void Open(Action endCallback = null, Action openCallback = null, Action closeCallback = null)
        {
            // If loading has not ended, the view is not opened: endCallback runs at once, and
            // openCallback and closeCallback do not run.
            if ( IsLoadEnd() == false )
            {
                // 終了時にコールバック
                if( endCallback != null )
                {
                    endCallback();
                }
                return;
            }

            // 表示を行う
            _tutorialTextureView.Open(endCallback, openCallback, closeCallback);
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            _tutorialTextureView.Close();
        }

        /// <summary>
        /// 開いているかどうか
        /// </summary>
        public bool IsOpen()
        {
            return _tutorialTextureView.IsOpen();
        }

        public void SetSortOrder(int sortOrderNum)
        {
            // The view's GameObject must carry a UIPanel.
            _tutorialTextureView.gameObject.GetComponent<UIPanel>().sortingOrder = sortOrderNum;
        }

        public TutorialTextureView GetTutorialTextureView()
        {
            return _tutorialTextureView;
        }

    }
}
