/*
 * Base class for result-screen views. Each lifecycle hook (resource queueing, load end, view
 * start, end preparation, end and OS back key) is an empty virtual method, so a subclass overrides
 * only the steps it needs and the rest do nothing.
 */
using UnityEngine;

namespace Stage
{
    public class LiveResultViewBase : MonoBehaviour
    {
        /// <summary>リソースのロードの追加設定</summary>
        public virtual void AddLoadResource()
        {

        }

        /// <summary>読み込みの終了処理</summary>
        public virtual void FinishLoad()
        {

        }

        /// <summary>表示の開始処理</summary>
        public virtual void StartViewProcess()
        {

        }

        /// <summary>終了の準備</summary>
        public virtual void PrepareEndView()
        {

        }

        /// <summary>終了の処理</summary>
        protected virtual void EndView()
        {

        }

        /// <summary>戻るボタン押下の処理</summary>
        public virtual void OnPushOsBackKey()
        {

        }
    }
}
