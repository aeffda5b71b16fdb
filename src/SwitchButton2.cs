/*
 * Keeps one button of a SwitchButtonParts2 list shown as selected, radio-style. Init runs once,
 * from Start or earlier by a caller. It hands each part OnPushButton as its click callback and
 * selects startIndex without sound. A push selects that part with the decide sound, then forwards
 * the index to the callback set through SetCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SwitchButton2 : MonoBehaviour 
{
	[SerializeField] private List<SwitchButtonParts2> _buttonList = new List<SwitchButtonParts2>();

	/// <summary>
	/// Setting this changes only the stored index, not the part images.
	/// </summary>
	public int selectIndex
	{
		get { return _selectIndex;}
		set { _selectIndex = value;}
	}

	private void Start () 
	{
		Init();
	}


	/// <summary>
	/// Init runs only once, so a caller who wants a start index other than 0 must call Init before
	/// Start does.
	/// </summary>
	private bool _isInit;
	/// <summary> 初期化 </summary>
	public void Init(int startIndex = 0)
	{
		if(_isInit)
		{
			return;
		}

		_isInit = true;

		for(int index = 0;index < _buttonList.Count;index++)
		{
			_buttonList[index].SetCallback(OnPushButton);
		}

		SetButton(startIndex, false);
	}


	/// <summary> ボタン選択切替 </summary>
	public void SetButton(int index, bool isSe = true)
	{
		// Reselecting the current index does nothing. An index outside the list shows every part
		// as off.
		if(index == _selectIndex)
		{
			return;
		}

		for(int i = 0;i < _buttonList.Count;i++)
		{
			if(i == index)
			{
				_buttonList[i].SetEnable(true);
			}
			else
			{
				_buttonList[i].SetEnable(false);
			}
			
		}

		_selectIndex = index;

		if(isSe)
		{
			AudioManager.instance.PlaySeFromId(Stage.SoundDefine.eSeId.Decide_1);	
		}
	}


	/// <summary>
	/// Starts at -1 so the first SetButton always applies, including for index 0.
	/// </summary>
	private int _selectIndex = -1;
	private System.Action<int> _onPushButton;
	/// <summary> コールバック指定 </summary>
	/// <param name="callback"></param>
	public void SetCallback(System.Action<int> callback)
	{
		_onPushButton = callback;
	}

	/// <summary> ボタンを押した </summary>
	/// <param name="index"></param>
	private void OnPushButton(int index)
	{
		// The callback fires even when the index was already selected and SetButton returned
		// early.
		SetButton(index, true);
		if(_onPushButton != null)
		{
			_onPushButton(index);
		}

	}
}
