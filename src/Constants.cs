/*
 * Collects static helpers for a Unity game: frame-rate and game-speed scaling, angles on the XZ
 * plane, 2D segment intersection, linear sampling of keyframes, fitting a UIRoot to the screen
 * aspect, and coroutine tweens for tk2dSprite scale and color. Constants is a singleton component,
 * but its helpers are static and need no instance. GetFixSpeed and GetTime both read the shared
 * mutable GameSpeed, so changing it rescales every caller at once. The tween extensions start
 * coroutines on the sprite itself, and return null when the sprite is null or inactive.
 */
using UnityEngine;

/// <summary>
/// 常数管理
/// </summary>
public class Constants : SingletonMonoBehaviour<Constants>
{
	/// <summary>
	/// シングルトン保持のためAwake初期化はするなよ
	/// </summary>
	public void Awake()
	{
		// A duplicate instance destroys only its own Constants component, not its GameObject, so
		// one Constants remains.
		if (this != Constants.instance)
		{
			Destroy(this);
		}
	}



	/// <summary>
	/// One frame at 60 FPS; GetFixSpeed divides deltaTime by it, so per-frame amounts tuned for 60
	/// FPS scale with the real frame time.
	/// </summary>
	private static float NumFrameTime = 0.016666668f;

	/// <summary>
	/// GetFixSpeed multiplies by this value and GetTime divides by it, so 2 doubles speeds and
	/// halves durations.
	/// </summary>
	public static float GameSpeed = 1f;
	
	/// <summary>
	/// Used by GetWorldToScreenPos to turn viewport coordinates into offsets from the screen
	/// centre.
	/// </summary>
	public static int NumScreenBaseWidth = 1280;	// スクリーン基準横サイズ
	public static int NumScreenBaseHeight = 1080;	// スクリーン基準縦サイズ


	/// <summary>
	/// FPS
	/// </summary>
	/// <returns></returns>
	public static float GetFps()
	{
		// Rate from the last frame only, not averaged, e.g. a deltaTime of 0.02 s gives 50.
		return 1f / Time.deltaTime;
	}

	//--[ ベクトル計算 ]-------------------------------------

	/// <summary>
	/// 二点間の角度を返す
	/// </summary>
	/// <param name="p1">始点</param>
	/// <param name="p2">終点</param>
	/// <returns>角度</returns>
	public static float GetAng(Vector3 p1, Vector3 p2)
	{
		// Only the X and Z difference is used; height is ignored and Z takes the role of Y in the
		// Vector2 overload.
		return GetAng(new Vector2(p2.x - p1.x, p2.z - p1.z));
	}

	/// <summary>
	/// 2次元ベクトルの向きから角度を求める
	/// </summary>
	/// <param name="p">移動ベクトル</param>
	/// <returns>角度</returns>
	public static float GetAng(Vector3 p)
	{
		return GetAng(new Vector2(p.x, p.z));
	}

	/// <summary>
	/// 2次元ベクトルの向きから角度を求める
	/// </summary>
	/// <param name="p">移動ベクトル</param>
	/// <returns>角度</returns>
	public static float GetAng(Vector2 p)
	{
		// Acos gives the angle from +Y in 0..180, and a negative x mirrors it, giving 0..360
		// clockwise: (1,0) gives 90, (-1,0) gives 270, (0,-1) gives 180. A zero vector yields NaN
		// through 0/0.
		p.Normalize();
		float ang = Mathf.Acos(p.y / Mathf.Sqrt(p.x * p.x + p.y * p.y));
		ang = ang * 180 / Mathf.PI;
		if (p.x < 0)
		{
			ang = 360 - ang;
		}

		return ang;
	}


	/// <summary>
	/// 始点から終点まで一定の速度で移動する
	/// </summary>
	/// <param name="start">始点座標</param>
	/// <param name="end">終点座標</param>
	/// <param name="speed">移動速度</param>
	/// <returns>終点に到着=true/それ以外=false</returns>
	public static bool SpeedLerp(ref Vector2 start, Vector2 end, float speed)
	{
		Vector2 vel = end - start;
		// Snaps to end when less than one step remains, so it never overshoots. Otherwise it moves
		// exactly speed units: from (0,0) towards (3,4) at speed 2 it moves to (1.2,1.6).
		if (vel.magnitude < speed)
		{
			start = end;
			return true;
		}

		vel.Normalize();
		start.x += vel.x * speed;
		start.y += vel.y * speed;

		return false;
	}

	public static float Sinf(float degree)
	{
		return Mathf.Sin(degree * 3.14159265f / 180);
	}

	public static float Cosf(float degree)
	{
		return Mathf.Cos(degree * 3.14159265f / 180);
	}

	/// <summary>
	/// Dot product of the two vectors.
	/// </summary>
	public static float InnerVector(Vector2 v1, Vector2 v2)
	{
		return v1.x * v2.x + v1.y * v2.y;
	}


	public static Vector3 GetWorldToScreenPos(Camera camera, Vector3 posW)
	{
		// Viewport runs 0..1, so subtracting 0.5 centres it before scaling: viewport (1,1) becomes
		// (640,540). Depth is dropped.
		Vector3 scr = camera.WorldToViewportPoint(posW);
		return new Vector3((scr.x - 0.5f) * Constants.NumScreenBaseWidth, (scr.y - 0.5f) * Constants.NumScreenBaseHeight, 0.0f);
	}

	public static bool IsCrossLine(Vector2 lineAStart, Vector2 lineAEnd, Vector2 lineBStart, Vector2 lineBEnd)
	{
		// ax + by + cを
		// (a, b, c)という３次元ベクトルと(x, y, 1)との内積と
		// 考えると計算しやすくなる

		float cs1 = (lineBStart.x - lineBEnd.x) * (lineAStart.y - lineBStart.y) +
			(lineBStart.y - lineBEnd.y) * (lineBStart.x - lineAStart.x);
		// Each value is a cross product whose sign says which side of the other segment's line a
		// point lies on. Both products being negative means each segment straddles the other.
		// Touching endpoints and collinear overlaps give zero, so they return false.
		float cs2 = (lineBStart.x - lineBEnd.x) * (lineAEnd.y - lineBStart.y) +
			(lineBStart.y - lineBEnd.y) * (lineBStart.x - lineAEnd.x);
		float cs3 = (lineAStart.x - lineAEnd.x) * (lineBStart.y - lineAStart.y) +
			(lineAStart.y - lineAEnd.y) * (lineAStart.x - lineBStart.x);
		float cs4 = (lineAStart.x - lineAEnd.x) * (lineBEnd.y - lineAStart.y) +
			(lineAStart.y - lineAEnd.y) * (lineAStart.x - lineBEnd.x);

		// 上記で計算したベクトルと考えたものをそれぞれ比較する
		// 内積がマイナスになればあたっていると考えられる
		if (cs1 * cs2 < 0 && cs3 * cs4 < 0)
		{
			return true;
		}
		return false;
	}

	public static bool LineIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 point)
	{
		point = Vector2.zero;
		double l, m;
		// Cross product of the two directions; zero for parallel or collinear lines and for
		// zero-length segments.
		double buno = (b.x - a.x) * (d.y - c.y) - (b.y - a.y) * (d.x - c.x);
		//分母
		if (buno == 0)
		{
			return false;
		} //直線が平行なので交点はない
		double bunshi = (a.y - c.y) * (d.x - c.x) - (a.x - c.x) * (d.y - c.y);
		//一つ目の媒介変数の分子
		l = bunshi / buno;
		bunshi = (a.y - c.y) * (b.x - a.x) - (a.x - c.x) * (b.y - a.y); //二つめの媒介変数の分子
		m = bunshi / buno;
		// l is the position along ab and m along cd; unlike IsCrossLine, endpoints (0 or 1) count
		// as hits.
		if (l < 0 || l > 1 || m < 0 || m > 1)
		{
			return false;
		} //点が線分外にある

		point.x = (float)(a.x + l * (b.x - a.x));
		point.y = (float)(a.y + l * (b.y - a.y));

		return true;
	}

	/// <summary>
	/// The normal's direction follows the winding order A, B, C. A degenerate triangle gives a zero
	/// cross product.
	/// </summary>
	public static Vector3 CreatePolygonNormal(Vector3 A, Vector3 B, Vector3 C)
	{
		Vector3 direction1 = B - A;
		Vector3 direction2 = C - B;

		Vector3 crossed = Vector3.Cross(direction1, direction2);
		crossed.Normalize();

		return crossed;
	}

	public static float GetTime(float time)
	{
		return time / GameSpeed;
	}

	public static float GetFixSpeed(float param)
	{
		// With param 5, GameSpeed 1 and deltaTime 1/30, the result is 10 per frame, twice the 60
		// FPS step.
		return param * GameSpeed * (Time.deltaTime / NumFrameTime);
	}


	/// <summary>
	/// 一次関数
	/// </summary>
	/// <param name="curve">アニメーションカーブ</param>
	/// <param name="time">アニメ時間(0~1)</param>
	public static float Linear(ref AnimationCurve curve, float time)
	{
		// The first key whose time is strictly greater than time is the upper bound. Times before
		// the first key return the first value, and times at or past the last key return the last
		// value. Tangents are ignored: with keys (0,0) and (1,10), time 0.25 gives 2.5. An empty
		// curve indexes keys[-1].
		int keySize = curve.keys.Length;
		int targetIndex = -1;
		for (int i = 0;i < keySize;i++)
		{
			if (curve.keys[i].time > time)
			{
				targetIndex = i;
				break;
			}
		}

		// オーバーしとったら
		if (targetIndex < 0)
		{
			return curve.keys[keySize - 1].value;
		}

		// 最初だったら
		if (targetIndex == 0)
		{
			return curve.keys[0].value;
		}

		// 以前のKeyと比較
		float totalTime = curve.keys[targetIndex].time - curve.keys[targetIndex - 1].time;
		float rate = (time - curve.keys[targetIndex - 1].time) / totalTime;

		// 相対座標
		float v = curve.keys[targetIndex].value - curve.keys[targetIndex - 1].value;
		return curve.keys[targetIndex - 1].value + v * rate;
	}

	/// <summary>
	/// 一次関数
	/// </summary>
	/// <param name="keys">キーフレーム</param>
	/// <param name="time">アニメ時間(0~1)</param>
	public static float Linear(ref System.Collections.Generic.List<Keyframe> keys, float time)
	{
		// Same search and interpolation as the AnimationCurve overload, applied to a list of
		// keyframes.
		int keySize = keys.Count;
		int targetIndex = -1;
		for (int i = 0; i < keySize; i++)
		{
			if (keys[i].time > time)
			{
				targetIndex = i;
				break;
			}
		}

		// オーバーしとったら
		if (targetIndex < 0)
		{
			return keys[keySize - 1].value;
		}

		// 最初だったら
		if (targetIndex == 0)
		{
			return keys[0].value;
		}

		// 以前のKeyと比較
		float totalTime = keys[targetIndex].time - keys[targetIndex - 1].time;
		float rate = (time - keys[targetIndex - 1].time) / totalTime;

		// 相対座標
		float v = keys[targetIndex].value - keys[targetIndex - 1].value;
		return keys[targetIndex - 1].value + v * rate;
	}

	public static void SetEtoESetting(UIRoot root)
	{
		if (root == null)
		{
			return;
		}
		// A screen wider than the design aspect sets fitHeight, otherwise fitWidth. Only one flag
		// is set; the other keeps its previous value. Design 1280x720 on 1920x1080 gives equal
		// rates and so sets fitWidth.
		float rate = (float)Screen.width / (float)(root.manualWidth);
		float rate2 = (float)Screen.height / (float)(root.manualHeight);
		if (rate > rate2)
		{
			root.fitHeight = true;
		}
		else
		{
			root.fitWidth = true;
		}
	}
}

/// <summary>
/// Tk2dToolKitのサポートメソッド群
/// </summary>
public static class Tk2dToolKitSurpport
{
	public static Coroutine ScaleTween(this tk2dSprite sprite, float time, float delay, AnimationCurve curve, Vector2 start, Vector2 end, System.Action onComplete)
	{
		if (sprite == null)
		{
			return null;
		}
		// StartCoroutine cannot run on an inactive object, so null is returned instead.
		if (!sprite.gameObject.activeInHierarchy)
		{
			return null;
		}
		return sprite.StartCoroutine(DoScaleTween(sprite, time, delay, curve, start, end, onComplete));
	}

	private static System.Collections.IEnumerator DoScaleTween(tk2dSprite sprite, float time, float delay, AnimationCurve curve, Vector2 start, Vector2 end, System.Action onComplete)
	{
		Vector2 endScale = end;
		Vector2 startScale = start;
		float fTimer = 0;

		// The delay counts down first without touching the scale. If time is 0 or less the loop is
		// skipped, and onComplete runs at once, ignoring the delay.
		while (fTimer < time)
		{
			if (delay > 0)
			{
				delay -= Time.deltaTime;
			}
			else
			{
				fTimer += Time.deltaTime;
				// On the last frame fTimer can exceed time, so the curve is evaluated slightly
				// past 1.
				sprite.scale = (Vector3)Vector2.Lerp(startScale, endScale, curve.Evaluate(fTimer / time));
			}
			yield return null;
		}

		if (onComplete != null)
		{
			onComplete();
		}
	}

	public static Coroutine ColorTween(this tk2dSprite sprite, float time, float delay, AnimationCurve curve, Color startColor, Color endColor, bool loop, System.Action onComplete)
	{
		if (sprite == null)
		{
			return null;
		}
		if (!sprite.gameObject.activeInHierarchy)
		{
			return null;
		}
		return sprite.StartCoroutine(DoColorTween(sprite, time, delay, curve, startColor, endColor, loop, onComplete));
	}

	public static Coroutine ColorTween(this tk2dSprite sprite, ref System.Collections.IEnumerator coroutine, float time, float delay, AnimationCurve curve, Color startColor, Color endColor, bool loop, System.Action onComplete)
	{
		if (sprite == null)
		{
			return null;
		}
		if (!sprite.gameObject.activeInHierarchy)
		{
			return null;
		}
		// The enumerator is handed back through ref so the caller can later pass it to StopTween.
		coroutine = DoColorTween(sprite, time, delay, curve, startColor, endColor, loop, onComplete);
		return sprite.StartCoroutine(coroutine);
	}

	public static void StopTween(this tk2dSprite sprite, System.Collections.IEnumerator coroutine)
	{
		if (coroutine == null)
		{
			return;
		}
		// The same enumerator instance that was started on this sprite must be passed here.
		sprite.StopCoroutine(coroutine);
		coroutine = null;
	}

	private static System.Collections.IEnumerator DoColorTween(tk2dSprite sprite, float time, float delay, AnimationCurve curve, Color startColor, Color endColor, bool loop, System.Action onComplete)
	{
		Color endCol = endColor;
		Color startCol = startColor;
		float fTimer = 0;

		while (fTimer < time)
		{
			if (delay > 0)
			{
				delay -= Time.deltaTime;
			}
			else
			{
				fTimer += Time.deltaTime;
				sprite.color = Color.Lerp(startCol, endCol, curve.Evaluate(fTimer / time));
				// With loop set, the timer resets once it passes time, so the while condition
				// stays true. The tween runs until stopped and onComplete is never called.
				if (loop && fTimer > time)
				{
					fTimer = 0f;
				}
			}
			yield return null;
		}
		if (onComplete != null)
		{
			onComplete();
		}
	}
}
