/*
 * Filters and orders item data for a trainer recommendation popup, using a serialized check button
 * and radio button. Awake selects the ascending option, and the getters expose both controls to
 * callers. GetRecommendTrainer reads the current check states and radio selection each time it
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Stage
{
    public class MemberPopupTrainerRecommend : MonoBehaviour
    {
        [SerializeField]
        private CheckButton _checkButton;
        [SerializeField]
        private RadioButton _radioButton;

        public enum eCheckButtonType
        {
            Exclude_Check = 0,
            SkillNone,
        }

        public enum eRadioButtonType
        {
            Exp_Low = 0,
            Exp_High
        }

        void Awake()
        {
            _radioButton.selectIndex = (int)eRadioButtonType.Exp_Low;
        }

        public CheckButton GetCheckButton()
        {
            return _checkButton;
        }

        public RadioButton GetRadioButton()
        {
            return _radioButton;
        }

        public List<WorkItemData.ItemData> GetRecommendTrainer(List<WorkItemData.ItemData> workItemList)
        {
            // The on/off list is indexed by eCheckButtonType, so it must hold at least the
            // Exclude_Check entry.
            List<bool> buttonList = _checkButton.GetButtonOnOffList();

            List<WorkItemData.ItemData> recommendTrainerList = new List<WorkItemData.ItemData>();
            for (int i = 0; i < workItemList.Count; i++)
            {
                // With exclusion on, an item is dropped if either of its two effect types is COST
                // or SEARCH_SP. Otherwise every item passes through in input order.
                if (buttonList[(int)eCheckButtonType.Exclude_Check])
                {
                    if ((int)workItemList[i].GetEffectType1() == (int)MasterDataDefineLabel.ItemEffectType.COST ||
                        (int)workItemList[i].GetEffectType2() == (int)MasterDataDefineLabel.ItemEffectType.COST ||
                        (int)workItemList[i].GetEffectType1() == (int)MasterDataDefineLabel.ItemEffectType.SEARCH_SP ||
                        (int)workItemList[i].GetEffectType2() == (int)MasterDataDefineLabel.ItemEffectType.SEARCH_SP)
                    {
                        continue;
                    }
                }
                recommendTrainerList.Add(workItemList[i]);
            }

            if (_radioButton.selectIndex == (int)eRadioButtonType.Exp_Low)
            {
                // The sort key is value1 * 1000 + value2, so value1 dominates while value2 stays
                // under 1000. For example, (1, 900) gives 1900 and sorts before (2, 5), which
                // gives 2005. List.Sort is not stable, so items with equal keys may change places.
                recommendTrainerList.Sort((x, y) => (((int)x.GetEffectValue1() * 1000) + (int)x.GetEffectValue2() - ((int)y.GetEffectValue1() * 1000) - (int)y.GetEffectValue2()));
            }
            else
            {
                // Swapping x and y gives descending order of the same key.
                recommendTrainerList.Sort((x, y) => (((int)y.GetEffectValue1() * 1000) + (int)y.GetEffectValue2() - ((int)x.GetEffectValue1() * 1000) - (int)x.GetEffectValue2()));
            }

            return recommendTrainerList;
        }
    }
}
