/*
 * Stores loaded Spine animation files by integer key, each as a TextAsset paired with a list of
 * names, and hands the entries back by key. Add is strict about duplicate keys, while Remove and
 * Get tolerate keys that are missing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// アセットデータリストクラス
    /// </summary>
	public class StageSpineAnimationAssetTable
    {
        #region Private変数

        /// <summary>使用リストテーブル</summary>
        private Dictionary<int, AnimationAssetData> _assetTableUse;
        
        #endregion // Private変数

        #region Public関数

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StageSpineAnimationAssetTable()
        {
            _assetTableUse = new Dictionary<int, AnimationAssetData>();
        }

        /// <summary>
        /// アセットデータを登録
        /// </summary>
        public void Add(int key, TextAsset asset, List<string> nameList)
        {
            // Dictionary.Add throws if the key is already present, so a key has to be removed
            // before it can be added again.
            _assetTableUse.Add(key, new AnimationAssetData(asset, nameList));
        }


        /// <summary>
        /// 情報削除
        /// </summary>
        public void Remove(int key)
        {
            if (_assetTableUse.ContainsKey(key))
            {
                _assetTableUse.Remove(key);
            }
        }

        public bool IsKey(int key)
        {
            return _assetTableUse.ContainsKey(key);
        }

        /// <summary>
        /// 情報取得
        /// </summary>
        public AnimationAssetData Get(int key)
        {
            if (_assetTableUse.ContainsKey(key))
            {
                return _assetTableUse[key];
            }
            // A missing key yields null instead of an exception, so callers check the result.
            return null;
        }

        #endregion // Public関数

        #region 内部Class
        public class AnimationAssetData : StageSpineAssetDataBase
        {
            private List<string> _nameList;

            public AnimationAssetData(TextAsset asset, List<string> nameList) : base(asset)
            {
                // Keeps the caller's list instance, so later changes to that list show through
                // nameList.
                _nameList = nameList;
            }

            public override Type type
            {
                // Always reports Animation.
                get { return StageSpineAssetDataBase.Type.Animation; }
            }

			/// <summary>名称リスト</summary>
            public List<string> nameList { get { return _nameList; } }
		}
        #endregion // 内部Class
	}
}
