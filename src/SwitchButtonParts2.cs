/*
 * One switchable button: SetEnable shows either the on sprite or the off sprite, and an NGUI click
 * reports the inspector-set _index to the registered callback.
 */
using System;
using UnityEngine;

public class SwitchButtonParts2 : MonoBehaviour 
{
	[SerializeField] private UISprite _onImage;
	[SerializeField] private UISprite _offImage;
	/// <summary>
	/// Must equal this part's position in SwitchButton2's list, because SetButton compares list
	/// positions with the reported index.
	/// </summary>
	[SerializeField] private int _index;


	/// <summary> 有効状態に変更 </summary>
	/// <param name="isEnable"></param>
	public void SetEnable(bool isEnable)
	{
		_onImage.gameObject.SetActive(isEnable);
		_offImage.gameObject.SetActive(!isEnable);
	}


	private System.Action<int> _onPushButton;
	/// <summary> コールバック設定 </summary>
	/// <param name="callback"></param>
	public void SetCallback(System.Action<int> callback)
	{
		_onPushButton = callback;
	}


	private void OnClick()
	{
		if(_onPushButton != null)
		{
			_onPushButton(_index);
		}
	}
	
	
}
