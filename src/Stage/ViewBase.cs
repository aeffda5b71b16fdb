/*
 * Base class for views driven by SceneBase. FinishLoad asks SceneManager to start the load
 * fade-out and reopens back-key handling; PrepareEndView closes it, and then EndView tells
 * SceneManager the view has ended. The remaining virtual methods are empty hooks for derived
 * views.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// ビューベース
    /// </summary>
    public class ViewBase : MonoBehaviour
    {
        /// <summary>
        /// True after FinishLoad and false from PrepareEndView onward; derived views see it as
        /// protected state for the current phase.
        /// </summary>
        protected bool _backKeyFlag = true;

		// 初期化
		void Start()
		{

		}

        public virtual void InitView()
        {

        }

        /// <summary>
        /// ビューをロード
        /// </summary>
        public virtual void FinishLoad()
        {
            SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut();

            _backKeyFlag = true;
        }

        /// <summary>
        /// ビュー開始処理
        /// </summary>
        public virtual void StartViewProcess()
        {

        }

        /// <summary>
        /// ビュー終了前処理
        /// </summary>
        public virtual void PrepareEndView()
        {
            _backKeyFlag = false;
            this.EndView();
        }

        /// <summary>
        /// ビュー終了
        /// </summary>
        protected virtual void EndView()
        {
            SingletonMonoBehaviour<SceneManager>.instance.EndView();
        }

        public virtual void FinishLoadFadeIn() 
        {

        }

        /// <summary>
        /// 戻るボタン押下
        /// </summary>
        public virtual void OnClickBackButton()
        {

        }

        /// <summary>
        /// OSの戻るボタン押下
        /// </summary>
        public virtual void OnPushOsBackKey()
        {

        }
    }

}
