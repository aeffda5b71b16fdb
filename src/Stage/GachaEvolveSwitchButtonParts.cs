/*
 * One half of the before/after switch: it keeps the int tag given by the switch's Start, shows its
 * on-sprite when SetState says so, and reports its tag back to the switch when pressed.
 */
using UnityEngine;
using Stage;

namespace Stage
{
    public class GachaEvolveSwitchButtonParts : MonoBehaviour
    {
        //----------------------------------------------------------
        // SerializeField

        [SerializeField]
        private GachaEvolveSwitchButton _switchButton;

        [SerializeField]
        private UISprite _onImage;

        //----------------------------------------------------------
        // private

        private int _tag;

        //----------------------------------------------------------
        // public

        public void SetTag(int tag)
        {
            _tag = tag;
        }

        public void SetState(bool isActive)
        {
            _onImage.gameObject.SetActive(isActive);
        }

        //----------------------------------------------------------
        // UnityEvent

        private void OnPress(bool isPress)
        {
            // Only the press-down triggers the switch; the release is ignored.
            if (isPress)
            {
                _switchButton.OnClick(_tag);
            }
        }
    }
}
