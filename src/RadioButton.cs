/*
 * Keeps a list of StageButton2D buttons as one radio group: one index is selected, and its button
 * shows the on sprites while the others show the off sprites. Init hooks each button's click to
 * OnPushButton with that button's own index. OnPushButton moves the selection and then passes the
 * index to the callback given to SetCallback. _textList is read with the same index as
 * _buttonList, so the two lists are expected to line up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RadioButton : MonoBehaviour
{
    private const string		ON_BUTTON_NORMAL 	= "button_radio_on";
    private const string		ON_BUTTON_PRESSED 	= "button_radio_on_black";
    private const string		OFF_BUTTON_NORMAL 	= "button_radio_off";
    private const string		OFF_BUTTON_PRESSED 	= "button_radio_off_black";

	[SerializeField] private	List<StageButton2D>		_buttonList = new List<StageButton2D>();
	[SerializeField] private	List<UILabel>			_textList = new List<UILabel>();

	public	int			selectIndex
    {
        get
        {
            return _selectIndex;
        }
        set
        {
			// The old button is turned off before the new one is turned on, so setting the current
			// index again leaves that button on.
			int old = _selectIndex;
			_buttonList[old].normalSprite = OFF_BUTTON_NORMAL;
			_buttonList[old].pressedSprite = OFF_BUTTON_PRESSED;

			_buttonList[value].normalSprite = ON_BUTTON_NORMAL;
			_buttonList[value].pressedSprite = ON_BUTTON_PRESSED;

            _selectIndex = value;
        }
    }

	private int			_selectIndex;
	private bool		_isInit = false;
	private Action<int>	_onPushButton;


	void Start()
	{
		Init();
	}

	// startIndexで初期値を指定する
	public void Init(int startIndex = 0)
	{
		// Start also calls Init(). This flag lets an earlier call such as Init(2) keep index 2,
		// and it stops click delegates being added a second time.
		if (_isInit)
		{
			return;
		}
		_isInit = true;

		_selectIndex = startIndex;

		for (int i = 0; i < _buttonList.Count; i++)
		{
			if (i == selectIndex)
			{
				_buttonList[i].normalSprite = ON_BUTTON_NORMAL;
				_buttonList[i].pressedSprite = ON_BUTTON_PRESSED;
			}
			else
			{
				_buttonList[i].normalSprite = OFF_BUTTON_NORMAL;
				_buttonList[i].pressedSprite = OFF_BUTTON_PRESSED;
			}

			EventDelegate onClickDelegate = new EventDelegate(this, "OnPushButton");
			// Binds this loop's i as the index that OnPushButton receives.
			onClickDelegate.parameters[0].value = i;
			_buttonList[i].onClick.Add(onClickDelegate);
		}
	}

	// setActiveする
	public void SetActiveByIndex(int index, bool enable)
	{
		_buttonList[index].gameObject.SetActive(enable);
		_textList[index].gameObject.SetActive(enable);
	}

	// 表示テキストの変更：引数：　int index 文字を変更するボタンの index / string setText 新しく設定する文字（表示文字）
	public void SetTextByIndex(int index, string setText)
	{
		_textList[index].text = setText;
	}

	public GameObject GetButtonObj(int index)
	{
		return _buttonList[index].gameObject;
	}

	public UILabel GetText(int index)
	{
		return _textList[index];
	}

	public void SetCallback(Action<int> callback)
	{
		_onPushButton = callback;
	}

	void OnPushButton(int index)
	{
		selectIndex = index;
		if (_onPushButton != null)
		{
			_onPushButton(index);
		}
	}
}
