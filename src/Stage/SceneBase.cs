/*
 * Base scene behaviour that owns one active ViewBase under a serialized NGUI UIRoot and relays
 * lifecycle and back-key calls to it. Start shows the UI root through SceneManager and applies
 * Constants settings to it. ChangeView instantiates the prefab for a view id, swaps _view, and
 * then removes the previous view shortly afterwards before unloading assets. FinishLoad,
 * StartViewProcess and PrepareEndView call _view without a null check, so ChangeView must run
 * first. The fade-in and back handlers tolerate a missing view.
 */
using UnityEngine;
using System;

namespace Stage
{
    /// <summary>
    /// シーンベース
    /// </summary>
    public class SceneBase : MonoBehaviour
    {
        // ビュー
        protected ViewBase _view;

        //　ビューID
        protected StageSceneDefine.eViewId _viewId;

        // UIルート
        [SerializeField]
        protected UIRoot _uiRoot;

        public virtual void Start()
        {
            SingletonMonoBehaviour<SceneManager>.instance.SetActiveUiRoot(true);
            if (_uiRoot)
            {
                Constants.SetEtoESetting(_uiRoot);
            }
        }

        /// <summary>
        /// シーン初期化
        /// </summary>
        /// <param name="viewId"></param>
        public virtual void InitScene(StageSceneDefine.eViewId viewId)
        {
        }

        public virtual void ChangeView(StageSceneDefine.eViewId viewId)
        {
            ViewBase reservedDestroyView = null;

            if (_view != null)
            {
                // Kept so the old view stays alive until the new one is attached, then destroyed
                // later.
                reservedDestroyView = _view;
            }
            StageSceneDefine.ViewData viewData = StageSceneDefine.GetViewData(viewId);
            GameObject view = null;

            // A null or empty bundle name means the prefab is loaded from Resources by
            // _prefabName; otherwise ResourcesManager loads it from the named asset bundle.
            if (string.IsNullOrEmpty(viewData._assetbundleName))
            {
                view = NGUITools.AddChild(this._uiRoot.gameObject, Resources.Load(viewData._prefabName) as GameObject);
            }
            else
            {
                GameObject viewAsset = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(viewData._assetbundleName, viewData._prefabName, true) as GameObject;
                view = NGUITools.AddChild(this._uiRoot.gameObject, viewAsset);
            }

            // Stays null if the prefab root has no ViewBase component, and the unguarded
            // forwarding calls then throw.
            _view = view.GetComponent<ViewBase>();

            if (reservedDestroyView != null)
            {
                // Destruction and ClearResources run from a 0.001-second timer, so old and new
                // views briefly coexist, and unloading starts only after the old view's destroy
                // has been requested.
                NGUISurpport.Timer(this, 0.001f, () =>
                {
                    Destroy(reservedDestroyView.gameObject);
                    ClearResources();
                });
            }
        }

        public virtual void ClearResources()
        {
            MELVEFEN.Main.FlMonoSingleton<MELVEFEN.Main.FlRootManager>.Instance.OptimizeAll();

            Resources.UnloadUnusedAssets();
            // Forces a full garbage collection after unloading, which can stall a frame during
            // view changes.
            System.GC.Collect();
        }

        /// <summary>
        /// ビューをロード
        /// </summary>
        public virtual void FinishLoad()
        {
            _view.FinishLoad();
        }

        /// <summary>
        /// ビュー開始処理
        /// </summary>
        public virtual void StartViewProcess()
        {
            _view.StartViewProcess();
        }

        /// <summary>
        /// ビュー終了前処理
        /// </summary>
        public virtual void PrepareEndView()
        {
            _view.PrepareEndView();
        }
        public virtual void FinishLoadFadeIn() 
        {
            if (_view != null)
            {
                _view.FinishLoadFadeIn();
            }
        }

        //　戻るボタン押下
        public virtual void OnClickBackButton()
        {
            if (_view)
            {
                _view.OnClickBackButton();
            }
        }

        public virtual void OnPushOsBackKey()
        {
            if (_view)
            {
                _view.OnPushOsBackKey();
            }
        }
    }

}
