/*
 * Records which sound effects are in use, by label, so callers can check a label before freeing
 * that effect. Clear forgets every label at once.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
    public class RoomItemBgSeManager
    {
        private HashSet<string> _seUseHashSet = new HashSet<string>();

        /// <summary>
        /// 使われている指定SEがあるかの確認.
        /// 使われている場合、削除してはならない
        /// </summary>
        public bool IsUse(string labelName)
        {
            return _seUseHashSet.Contains(labelName);
        }

        /// <summary>
        /// SEを使用.
        /// </summary>
        public void Use(string labelName)
        {
            // A label already in the set is not added again, and there is no per-label count, so
            // only Clear releases a label.
            _seUseHashSet.Add(labelName);
        }

        /// <summary>
        /// 使われているSEを全て解放.
        /// </summary>
        public void Clear()
        {
            _seUseHashSet.Clear();
        }
    }
}
