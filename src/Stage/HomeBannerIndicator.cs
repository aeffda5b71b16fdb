/*
 * Shows one dot of a page indicator by keeping exactly one of two child objects active.
 */
using UnityEngine;

namespace Stage
{
    public class HomeBannerIndicator : MonoBehaviour
    {
        [SerializeField] private GameObject _iconOff = null;
        [SerializeField] private GameObject _iconOn = null;

        private void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// True shows the "on" object and hides the "off" one; false does the reverse, so both are
        /// never visible together.
        /// </summary>
        public void SetSelected(bool isSelected)
        {
            if (isSelected)
            {
                _iconOff.SetActive(false);
                _iconOn.SetActive(true);
            }
            else
            {
                _iconOff.SetActive(true);
                _iconOn.SetActive(false);
            }
        }
    }
}
