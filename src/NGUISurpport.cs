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
	/// size). The text type names the frame the label sits on: text on a pink tab or button gets
	/// the eight-way outline in the OutLine colour, text on a white tab or button and plain text
	/// none, as the tab switches do; other types keep the effect the prefab gives.
	/// </summary>
	public static void SetTextFormat(UILabel label, TextDefine.eFontSize fontSize, TextDefine.eFontColor fontColor, TextDefine.eTextType textType)
	{
		int size = TextDefine.GetFontData(fontSize);
		if (size != (int)TextDefine.eFontSize.None)
		{
			label.fontSize = size;
		}
		label.color = TextDefine.GetColorData(fontColor);
		switch (textType)
		{
		case TextDefine.eTextType.Pink_Tab:
		case TextDefine.eTextType.Pink_Button:
			label.effectColor = TextDefine.GetColorData(TextDefine.eFontColor.OutLine);
			label.effectStyle = UILabel.Effect.Outline8;
			break;
		case TextDefine.eTextType.White_Tab:
		case TextDefine.eTextType.White_button:
		case TextDefine.eTextType.Normal:
			label.effectStyle = UILabel.Effect.None;
			break;
		}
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
