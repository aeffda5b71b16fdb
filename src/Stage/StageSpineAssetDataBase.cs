/*
 * Abstract base for Spine asset entries: it holds the TextAsset given at construction, and each
 * subclass reports its kind through the Type enum.
 */
using System;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// アセットデータ基底
    /// </summary>
    public abstract class StageSpineAssetDataBase
    {
        private TextAsset _asset;
        #region Public変数

        public enum Type
        {
            Unknown,
            Animation,
        }
        #endregion // Public変数

        public StageSpineAssetDataBase(TextAsset asset)
        {
            _asset = asset;
        }

        /// <summary>タイプ取得</summary>
        public abstract Type type { get; }

        public TextAsset asset { get { return _asset; } }
	}
}
