using System;
using System.Collections;
using Stage;
using UnityEngine;

/// <summary>
/// NGUI の補助処理
/// </summary>
public static class NGUISurpport
{
	/// <summary>
	/// スプライトの差し替え
	/// </summary>
	public static void ChangeSprite(UISprite sprite, string spriteName, bool isPixelPerfect = false)
	{
		sprite.spriteName = spriteName;
		if (isPixelPerfect)
		{
			sprite.MakePixelPerfect();
		}
	}

	/// <summary>
	/// ラベルの書式設定: the size and colour come from TextDefine (a size of None keeps the label's
	/// size). The text type names the frame the label sits on, whose look the prefab carries.
	/// </summary>
	public static void SetTextFormat(UILabel label, TextDefine.eFontSize fontSize, TextDefine.eFontColor fontColor, TextDefine.eTextType textType)
	{
		int size = TextDefine.GetFontData(fontSize);
		if (size != (int)TextDefine.eFontSize.None)
		{
			label.fontSize = size;
		}
		label.color = TextDefine.GetColorData(fontColor);
	}

	/// <summary>
	/// 指定秒数後に処理を呼ぶ (a coroutine on the given behaviour, so it stops with it)
	/// </summary>
	public static void Timer(MonoBehaviour owner, float seconds, Action callback)
	{
		owner.StartCoroutine(WaitAndCall(seconds, callback));
	}

	private static IEnumerator WaitAndCall(float seconds, Action callback)
	{
		yield return new WaitForSeconds(seconds);
		if (callback != null)
		{
			callback();
		}
	}
}
