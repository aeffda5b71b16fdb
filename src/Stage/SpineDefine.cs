/*
 * Defines two inclusive ranges of animation category numbers, 9000–9099 and 9100–9999, with a
 * range check for each; each base category constant equals the start of its range.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// Spine定義
    /// </summary>
	public static class SpineDefine
    {
        #region カテゴリナンバー

        /// <summary>アニメ付与範囲[開始]</summary>
        public const int SKLETON_ADD_ANIMATION_CATEGORY_START = 9000;
        /// <summary>アニメ付与範囲[終了]</summary>
        public const int SKLETON_ADD_ANIMATION_CATEGORY_END = 9099;
        /// <summary>アニメ付与の基本範囲</summary>
        public const int SKLETON_ADD_ANIMATION_CATEGORY = 9000;

        /// <summary>Basic範囲[開始]</summary>
        public const int BASIC_ANIMATION_CATEGORY_START = 9100;
        /// <summary>Basic範囲[終了]</summary>
        public const int BASIC_ANIMATION_CATEGORY_END = 9999;
        /// <summary>Basic範囲の基本範囲</summary>
        public const int BASIC_ANIMATION_CATEGORY = 9100;
        #endregion // カテゴリナンバー

        #region publicメソッド
        /// <summary>
        /// アニメ付与範囲か
        /// </summary>
        public static bool IsSkeletonAddAnime(int animeCategory)
        {
            // Inclusive at both ends: 9000 and 9099 return true, while 8999 and 9100 return false.
            if (animeCategory < SKLETON_ADD_ANIMATION_CATEGORY_START)
            {
                return false;
            }
            if (animeCategory > SKLETON_ADD_ANIMATION_CATEGORY_END)
            {
                return false;
            }      
            return true;
        }

        /// <summary>
        /// Basic範囲か
        /// </summary>
        public static bool IsBasicAnime(int animeCategory)
        {
            // Example: 9100 is Basic although it lies outside the add range; 10000 is in neither
            // range.
            if (animeCategory < BASIC_ANIMATION_CATEGORY_START)
            {
                return false;
            }
            if (animeCategory > BASIC_ANIMATION_CATEGORY_END)
            {
                return false;
            }      
            return true;
        }
        #endregion // publicメソッド
    }
}
