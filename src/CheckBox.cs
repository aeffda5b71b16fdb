/*
 * Toggles one checkbox between on and off sprites on a StageButton2D and, on each press, reports
 * the index given by SetIndex to a callback.
 */
using UnityEngine;
using System;
 
public class CheckBox : MonoBehaviour {

    [SerializeField]
    private StageButton2D _button;

    private bool _isOn = false;

    private Action<int> _onPushButton;

    private int _index = -1;

    public bool isOn {
        get {
            return _isOn;
        }
    }

    public void SetStatus(bool isOn)
    {
        // Returns early when the state already matches, so sprites change only on a real change;
        // because the states differ past this point, flipping _isOn is the same as assigning isOn.
        if(isOn == _isOn)
        {
            return;
        }

        if(isOn)
        {
            _button.normalSprite = "button_check_on";
            _button.pressedSprite = "button_check_on_black";
        }
        else
        {
            _button.normalSprite = "button_check_off";
            _button.pressedSprite = "button_check_off_black";
        }
        _isOn = ! _isOn;

    }

    public void SetIndex(int index)
    {
        _index = index;
    }

    public void SetCallback(Action<int> callback)
    {
        _onPushButton = callback;
    }

    public void OnPressed()
    {
        // The state is toggled before the callback runs, so a callback that reads isOn sees the
        // new state; it receives -1 if SetIndex was never called.
        if(_isOn)
        {
            SetStatus(false);
        }
        else
        {
            SetStatus(true);
        }

        if(_onPushButton != null)
        {
            _onPushButton(_index);
        }
    }
}
