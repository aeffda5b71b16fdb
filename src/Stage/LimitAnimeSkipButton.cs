/*
 * Runs whatever action is assigned when clicked; LimitAnime reuses that action to skip, then
 * leave, the animation.
 */
using System;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// リミットのスキップボタン
    /// </summary>
    public class LimitAnimeSkipButton : MonoBehaviour
    {
        /// <summary>クリック時実行アクション</summary>
        public Action action;

        void OnClick()
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
