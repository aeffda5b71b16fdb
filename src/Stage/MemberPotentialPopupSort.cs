/*
 * Wraps the radio button that picks the sort parameter. CreatePopupColumn selects the first
 * option, and Cancel restores the sort type saved in TempData's potentialTemp, dropping any choice
 * that was not stored there.
 */
namespace Stage
{
    using UnityEngine;

    public class MemberPotentialPopupSort : MonoBehaviour
    {
        [SerializeField]
        private RadioButton _parameterRadioButton;

        public RadioButton GetParameterRadioButton()
        {
            return this._parameterRadioButton;
        }

        public void SetRadioButton(int index)
        {
            this._parameterRadioButton.selectIndex = index;
        }

        public void CreatePopupColumn()
        {
            this._parameterRadioButton.selectIndex = 0;
        }

        public void Cancel()
        {
            int sortType = (int) SingletonMonoBehaviour<TempData>.instance.potentialTemp.sortType;
            this._parameterRadioButton.selectIndex = sortType;
        }
    }
}
