using UnityEngine;

/// <summary>
/// 共通の色と位置の定義
/// The colours are the game's own text colours of TextDefine (white, gray, black, red, pink).
/// </summary>
public class Define
{
	public static readonly Color white = new Color(255f/255f, 255f/255f, 255f/255f);
	public static readonly Color gray = new Color(153f/255f, 153f/255f, 153f/255f);
	public static readonly Color black = new Color(45f/255f, 45f/255f, 45f/255f);
	public static readonly Color red = new Color(225f/255f, 57f/255f, 57f/255f);
	public static readonly Color pink = new Color(211f/255f, 61f/255f, 152f/255f);

	/// <summary>
	/// 画面外の位置 (the value of LiveDefine.outOfMonitor): objects placed here are hidden
	/// without being disabled.
	/// </summary>
	public static readonly Vector3 hidePosition = new Vector3(9999.0f, 9999.0f);
}
