/*
 * Two-button switch between showing cards before and after evolution. Start tags the two parts
 * with the enum values and highlights the Before part without sound. A pressed part reports its
 * tag to OnClick. OnClick first tells the idol list to redraw in that mode, then moves the
 * highlight through SetDispType.
 */
using UnityEngine;
using Stage;

namespace Stage
{
    public class GachaEvolveSwitchButton : MonoBehaviour
    {
        //----------------------------------------------------------
        // SerializeField

        [SerializeField]
        private GachaIdolList _idolList;

        [SerializeField]
        private GachaEvolveSwitchButtonParts _button1;

        [SerializeField]
        private GachaEvolveSwitchButtonParts _button2;

        //----------------------------------------------------------
        // private

        public enum eDispType
        {
            Before,
            After,
        }

        private eDispType _currentType;

        //----------------------------------------------------------
        // UnityEvent

        void Start()
        {
            _button1.SetTag((int)eDispType.Before);
            _button2.SetTag((int)eDispType.After);

            // Forced because _currentType already starts at Before, the enum's default, so an
            // unforced call would return early; forcing also keeps it silent.
            SetDispType(eDispType.Before, true);
        }

        //----------------------------------------------------------
        // event

        public void SetDispType(eDispType type, bool isForce = false)
        {
            if (!isForce && type == _currentType)
                return;
            
            if(type == eDispType.Before)
            {
                _button1.SetState(true);
                _button2.SetState(false);
            }
            else if(type == eDispType.After)
            {
                _button1.SetState(false);
                _button2.SetState(true);
            }
            
            _currentType = type;
            
            if (!isForce)
            {
                SingletonMonoBehaviour<AudioManager>.
                        instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
            }
        }

        public void OnClick(int type)
        {
            if(type == (int)eDispType.Before)
            {
                _idolList.OnClickBeforeButton();
            }
            else if(type == (int)eDispType.After)
            {
                _idolList.OnClickAfterButton();
            }

            // The int tag is cast back to the enum. A tag other than 0 or 1 calls neither list
            // method and changes no highlight, but still becomes _currentType and plays the sound.
            SetDispType((eDispType)type);
        }
    }
}
