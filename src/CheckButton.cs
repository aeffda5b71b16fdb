/*
 * Manages a group of StageButton2D checkboxes that toggle independently, with a parallel list of
 * on/off flags. Init runs once, from Start or earlier by a caller. It turns every button off,
 * binds each button's click to OnPushButton with that button's index, fills the flag list and then
 * runs the init delegate. A click flips that button's sprites and flag, then runs the pressed
 * delegate.
 */
using UnityEngine;
using System.Collections.Generic;
 
/**
 * トグルで選択するボタン
 * */
public class CheckButton : MonoBehaviour {

    private const string ON_BUTTON_NORMAL = "button_check_on";
    private const string ON_BUTTON_PRESSED = "button_check_on_black";
    private const string OFF_BUTTON_NORMAL = "button_check_off";
    private const string OFF_BUTTON_PRESSED = "button_check_off_black";

	/// <summary>
	/// Holds one entry per button only after Init has run; the setters index into it, so calling
	/// them before Init throws.
	/// </summary>
	private List<bool> _buttonOnOffList = new List<bool> ();
	private bool _isInit = false;

    [SerializeField]
    private List<StageButton2D> _buttonList;

    private EventDelegate _initDelegate;
    private EventDelegate _pressedDelegate;

    public void SetButtonOnOff(int index)
    {
        if(_buttonOnOffList[index])
        {
            _buttonList[index].normalSprite = OFF_BUTTON_NORMAL;
            _buttonList[index].pressedSprite = OFF_BUTTON_PRESSED;
			_buttonOnOffList [index] = false;
        }
        else
        {
            _buttonList[index].normalSprite = ON_BUTTON_NORMAL;
            _buttonList[index].pressedSprite = ON_BUTTON_PRESSED;
			_buttonOnOffList [index] = true;
        }
    }

	public void SetButtonOnOff(int index, bool flag)
	{
		_buttonList[index].normalSprite = flag ? ON_BUTTON_NORMAL : OFF_BUTTON_NORMAL  ;
        _buttonList[index].pressedSprite = flag ? ON_BUTTON_PRESSED : OFF_BUTTON_PRESSED;
		_buttonOnOffList [index] = flag;
	}

    public List<StageButton2D> GetButtonList()
    {
        return _buttonList;
    }

	/// <summary>
	/// Returns the stored list itself, so a caller that changes it alters the flags without
	/// updating any sprite.
	/// </summary>
	public List<bool> GetButtonOnOffList()
	{
		return _buttonOnOffList;
	}
    // ボタンのリストを全てONにする
    public void SetButtonListOn()
    {
        for (int i = 0; i < _buttonList.Count; i++)
        {
            _buttonList[i].normalSprite = ON_BUTTON_NORMAL;
            _buttonList[i].pressedSprite = ON_BUTTON_PRESSED;
			_buttonOnOffList [i] = true;
        }
    }
    // ボタンのリストを全てOFFにする
    public void SetButtonListOff()
    {
        for (int i = 0; i < _buttonList.Count; i++)
        {
            _buttonList[i].normalSprite = OFF_BUTTON_NORMAL;
            _buttonList[i].pressedSprite = OFF_BUTTON_PRESSED;
			_buttonOnOffList [i] = false;
		}
    }

    public void SetEnable(bool isEnable)
    {
        for(int i = 0; i < _buttonList.Count; i++)
        {
            _buttonList[i].isEnabled = isEnable;
        }
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        // Guards against binding the click delegates twice when a caller runs Init before Start.
        if(_isInit)
        {
            return;
        }
        _isInit = true;

        for (int i = 0; i < _buttonList.Count; i++)
        {
            _buttonList[i].normalSprite = OFF_BUTTON_NORMAL;
            _buttonList[i].pressedSprite = OFF_BUTTON_PRESSED;

            // The EventDelegate looks up OnPushButton by its name, so renaming that method breaks
            // the click binding; its single int parameter is filled with this button's index.
            EventDelegate buttonDelegate = new EventDelegate(this,"OnPushButton");
            buttonDelegate.parameters[0].value = i;
            _buttonList[i].onClick.Add(buttonDelegate);

            _buttonOnOffList.Add(false);
        }

        // An init delegate added after Init has already run is never executed.
        if (_initDelegate != null)
        {
            _initDelegate.Execute();
        }

    }

    void OnPushButton(int index)
    {
        SetButtonOnOff(index);
        if (_pressedDelegate != null)
        {
            _pressedDelegate.Execute();
        }
    }

    public void AddInitDelegate(EventDelegate dele)
    {
        // Replaces any earlier delegate rather than adding to it; AddPressedDelegate works the
        // same way.
        _initDelegate = dele;
    }

    public void AddPressedDelegate(EventDelegate dele)
    {
        _pressedDelegate = dele;
    }

    public void DelInitDelegate()
    {
        _initDelegate = null;
    }

}
