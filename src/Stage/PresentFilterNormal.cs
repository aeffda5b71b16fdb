/*
 * Holds the limit and category choices of a present-list filter panel that uses two radio buttons.
 * Init loads both from the saved filter data into the controls and the backing fields. The change
 * callbacks then keep the fields current for callers reading limitType and filterCategory.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// プレゼント画面の通常フィルターUI
    /// </summary>
	public class PresentFilterNormal : MonoBehaviour
    {
        #region UIプロパティ
        /// <summary> 期限指定。 </summary>
        [SerializeField]
        private RadioButton _radioButtonLimit;

        /// <summary> 種別指定。 </summary>
        [SerializeField]
        private RadioButton _radioButtonCategory;
        #endregion

        #region Privateプロパティ
        /// <summary> 期限指定。 </summary>
        private PresentDefine.eLimitType _limitType = PresentDefine.eLimitType.All;

        /// <summary> 種別指定。 </summary>
        private PresentDefine.eFilterCategory _filterCategory = PresentDefine.eFilterCategory.All;
        #endregion

        #region Publicメンバ
        /// <summary> 期限指定。 </summary>
        public PresentDefine.eLimitType limitType { get { return _limitType; } }

        /// <summary> 種別指定。 </summary>
        public PresentDefine.eFilterCategory filterCategory { get { return _filterCategory; } }
        #endregion

        #region Publicメソッド
        /// <summary>
        /// Each radio button gets its callback and the saved index. The options must follow
        /// eLimitType and eFilterCategory order, since indexes are cast directly.
        /// </summary>
        public void Init()
        {
            LocalData.PresentFilterData filterData = SingletonMonoBehaviour<LocalData>.instance.presentFilterData;

            // ラジオボタンの初期化。
            _radioButtonLimit.SetCallback(OnChangedLimit);
            _radioButtonLimit.Init((int)filterData.limitType);
            _radioButtonLimit.selectIndex = (int)filterData.limitType;

            _radioButtonCategory.SetCallback(OnChangedCategory);
            _radioButtonCategory.Init((int)filterData.filterCategory);
            _radioButtonCategory.selectIndex = (int)filterData.filterCategory;

            // The fields are set from the saved data so the getters are correct right after Init.
            _limitType = (PresentDefine.eLimitType)(int)filterData.limitType;
            _filterCategory = (PresentDefine.eFilterCategory)(int)filterData.filterCategory;
        }

        /// <summary>
        /// Limit radio callback; the index becomes the eLimitType value directly.
        /// </summary>
        public void OnChangedLimit(int index)
        {
            _limitType = (PresentDefine.eLimitType)index;
        }

        /// <summary>
        /// Category radio callback; the index is cast to eFilterCategory without a range check.
        /// </summary>
        public void OnChangedCategory(int index)
        {
            _filterCategory = (PresentDefine.eFilterCategory)index;
        }
        #endregion
	}
}
