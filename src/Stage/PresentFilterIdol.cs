/*
 * Keeps a present-list filter panel's limit radio button and check boxes in step with the saved
 * filter settings and with each other. Init copies the saved limit type and per-box flags into the
 * controls. After that, OnChangedLimit and OnChangedCheckBox track user changes, while callers
 * read limitType and IsFilterOn. The boxes form an idol group and a category group, each with an
 * All box; the All box is on exactly when every member is on, and toggling it sets every member to
 * match.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
    /// <summary>
    /// プレゼント画面のアイドルフィルターUI
    /// </summary>
    public class PresentFilterIdol : MonoBehaviour
    {
        #region UIプロパティ
        /// <summary> 期限指定。 </summary>
        [SerializeField]
        private RadioButton _radioButtonLimit;

        /// <summary> CheckBoxリスト。 </summary>
        [SerializeField]
        private List<CheckBox> _checkBoxList = new List<CheckBox>();
        #endregion

        #region Privateプロパティ
        /// <summary> 期限指定。 </summary>
        private PresentDefine.eLimitType _limitType = PresentDefine.eLimitType.All;
        #endregion
        
        #region Publicメンバ
        /// <summary> 期限指定。 </summary>
        public PresentDefine.eLimitType limitType { get { return _limitType; } }
        #endregion

        #region Publicメソッド
        /// <summary>
        /// Restores the panel from saved data. A check box's position in the list is used as its
        /// eIdolFilterType value and as its index into isFilterEnable, so all three orderings must
        /// line up.
        /// </summary>
        public void Init()
        {
            LocalData.PresentFilterData filterData = SingletonMonoBehaviour<LocalData>.instance.presentFilterData;

            // ラジオボタンの初期化。
            _radioButtonLimit.SetCallback(OnChangedLimit);
            // Both Init and selectIndex take the saved limit type as an int, so the radio options
            // must follow eLimitType order.
            _radioButtonLimit.Init((int)filterData.limitType);
            _radioButtonLimit.selectIndex = (int)filterData.limitType;

            // チェックボックスの初期化。
            for (int i = 0; i < _checkBoxList.Count; ++i)
            {
                // This index is what the box passes back to OnChangedCheckBox, which compares it
                // with eIdolFilterType values.
                _checkBoxList[i].SetIndex(i);
                _checkBoxList[i].SetCallback(OnChangedCheckBox);
                // isFilterEnable must have at least as many entries as _checkBoxList, since every
                // box reads its own entry.
                _checkBoxList[i].SetStatus(filterData.isFilterEnable[i]);
            }
            //ID
            if (filterData.isFilterEnable[(int)PresentDefine.eIdolFilterType.ID_Krr] &&
                    filterData.isFilterEnable[(int)PresentDefine.eIdolFilterType.ID_Kng] &&
                    filterData.isFilterEnable[(int)PresentDefine.eIdolFilterType.ID_Trk] &&
                    filterData.isFilterEnable[(int)PresentDefine.eIdolFilterType.ID_Hkt])
            {
                // The All box is derived rather than restored: it is on only when all four idol
                // boxes are saved as on, so three on and one off leaves it off.
                _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_All].SetStatus(true);
            }
            else
            {
                _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_All].SetStatus(false);
            }
            //Category
            if (filterData.isFilterEnable[(int)PresentDefine.eIdolFilterType.Category_Nml] &&
                    filterData.isFilterEnable[(int)PresentDefine.eIdolFilterType.Category_Spc] &&
                    filterData.isFilterEnable[(int)PresentDefine.eIdolFilterType.Category_Evt])
            {
                // Same rule for the category group: the All box is on only when all three category
                // filters are saved as on.
                _checkBoxList[(int)PresentDefine.eIdolFilterType.Category_All].SetStatus(true);
            }
            else
            {
                _checkBoxList[(int)PresentDefine.eIdolFilterType.Category_All].SetStatus(false);
            }

            // Copied from the saved data so that limitType is correct right after Init.
            _limitType = (PresentDefine.eLimitType)(int)filterData.limitType;
        }

        /// <summary>
        /// Radio button callback; the index is cast straight to eLimitType, so the option order
        /// must match the enum.
        /// </summary>
        public void OnChangedLimit(int index)
        {
            _limitType = (PresentDefine.eLimitType)index;
        }

        /// <summary>
        /// Keeps each All box consistent with its group. The idol and category checks are separate
        /// ifs: an index is handled by whichever group it belongs to, and any other index changes
        /// nothing.
        /// </summary>
        public void OnChangedCheckBox(int index)
        {
            //IDAllを制御
            if (index == (int)PresentDefine.eIdolFilterType.ID_All)
            {
                // Toggling ID_All copies its new state onto all four idol boxes.
                if (_checkBoxList[(int)PresentDefine.eIdolFilterType.ID_All].isOn)
                {
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_Krr].SetStatus(true);
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_Kng].SetStatus(true);
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_Trk].SetStatus(true);
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_Hkt].SetStatus(true);
                }
                else
                {
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_Krr].SetStatus(false);
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_Kng].SetStatus(false);
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_Trk].SetStatus(false);
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_Hkt].SetStatus(false);
                }
            }
            else if (index == (int)PresentDefine.eIdolFilterType.ID_Krr ||
                index == (int)PresentDefine.eIdolFilterType.ID_Kng ||
                index == (int)PresentDefine.eIdolFilterType.ID_Trk ||
                index == (int)PresentDefine.eIdolFilterType.ID_Hkt)
            {
                // A member change recomputes ID_All as the AND of the four boxes: turning one off
                // clears ID_All, and turning the last one on sets it.
                if (_checkBoxList[(int)PresentDefine.eIdolFilterType.ID_Krr].isOn &&
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_Kng].isOn &&
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_Trk].isOn &&
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_Hkt].isOn)
                {
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_All].SetStatus(true);
                }
                else
                {
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.ID_All].SetStatus(false);
                }
            }
            //CategoryAllを制御
            if (index == (int)PresentDefine.eIdolFilterType.Category_All)
            {
                // Toggling Category_All copies its new state onto the three category boxes.
                if (_checkBoxList[(int)PresentDefine.eIdolFilterType.Category_All].isOn)
                {
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.Category_Nml].SetStatus(true);
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.Category_Spc].SetStatus(true);
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.Category_Evt].SetStatus(true);
                }
                else
                {
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.Category_Nml].SetStatus(false);
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.Category_Spc].SetStatus(false);
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.Category_Evt].SetStatus(false);
                }
            }
            else if (index == (int)PresentDefine.eIdolFilterType.Category_Nml ||
                index == (int)PresentDefine.eIdolFilterType.Category_Spc ||
                index == (int)PresentDefine.eIdolFilterType.Category_Evt)
            {
                // Category_All ends up on only when all three category boxes are on.
                if (_checkBoxList[(int)PresentDefine.eIdolFilterType.Category_Nml].isOn &&
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.Category_Spc].isOn &&
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.Category_Evt].isOn)
                {
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.Category_All].SetStatus(true);
                }
                else
                {
                    _checkBoxList[(int)PresentDefine.eIdolFilterType.Category_All].SetStatus(false);
                }
            }
        }

        /// <summary>
        /// Returns a box's state by enum value. Out-of-range or null entries read as off, so
        /// callers need no bounds check.
        /// </summary>
        public bool IsFilterOn(PresentDefine.eIdolFilterType type)
        {
            if (0 <= (int)type && (int)type < _checkBoxList.Count &&
              _checkBoxList[(int)type] != null)
            {
                return _checkBoxList[(int)type].isOn;
            }

            return false;
        }
        #endregion
    }
}
