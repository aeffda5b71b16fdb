/*
 * Pans and zooms the room object from touch input once per frame. Update copies the transform's
 * scale and position into working fields. It then applies a pinch zoom, a drag, or decaying
 * inertia, or in slide mode steers by the touch point. NormalizeMove then clamps the position to a
 * box that grows with scale and writes both values back to the transform. A bit array holds three
 * flags: Enable gates all of Update, Pinch marks that a pinch has captured its start values, and
 * SlideMode replaces touch handling. The public setters change scale or position and clamp
 * straight away.
 */
using System.Collections;
using UnityEngine;

namespace Stage {
	//============================================================================
	/// <summary>
	/// 部屋のスケーリング.
	/// </summary>
	//============================================================================
	public class RoomScaling : MonoBehaviour {
		/// <summary>
		/// フラグ.
		/// </summary>
		private enum eFlagType {
			Enable,
			Pinch,
			SlideMode,
			Max,
		}

		/// <summary>
		/// Lowest scale (ScalToParcent maps it to 0); Move also uses it as the drag-speed factor.
		/// </summary>
		private const float	BASE_SCAL_MIN		= 0.7f;
		/// <summary>
		/// Scale the zoom settles at; a pinch may overshoot to 2.0 and Moment eases it back.
		/// </summary>
		public	const float BASE_SCAL_MAX 		= 1.7f;
		/// <summary>
		/// Overshoot span above BASE_SCAL_MAX: 1.7 + 0.3 = 2.0, the hard cap in PinchScale.
		/// </summary>
		private const float SCAL_MAX_DIFF		= 0.3f;
		/// <summary>
		/// Pan limits at full zoom; NormalizeMove multiplies each by the scale percent.
		/// </summary>
		private const float SCAL_LENGTH_X_MIN	= -470.0f;
		private const float SCAL_LENGTH_X_MAX	= 470.0f;
		private const float SCAL_LENGTH_Y_MIN	= -500.0f;
		private const float SCAL_LENGTH_Y_MAX	= 270.0f;
		/// <summary>
		/// Length of the inertia curve; the timers drop at twice this rate, so a full timer of 1
		/// runs out in 0.5 s.
		/// </summary>
		private const float MOMENT_TIME			= 1.0f;
		private const float BASE_SCAL_PARAM		= 1.0f;
		/// <summary>
		/// Shrinks the screen world extent in Awake and is the dead-zone radius in TouchWorldDir.
		/// </summary>
		private const float WORLD_POINT_PARAM	= 0.8f;

		/// <summary>
		/// Curve rising from 0 to 1 across MOMENT_TIME, sampled with the falling timers so inertia
		/// fades out.
		/// </summary>
		private static AnimationCurve INERTIA_MOMENT
			= new AnimationCurve(new Keyframe(0, 0), new Keyframe(MOMENT_TIME, 1.0f));

		private TouchManager _touchManager = null;
		private BitArray _flag = new BitArray((int)eFlagType.Max);
		private Vector3 _vecScale = Vector3.one;
		private Vector3 _vecPos = Vector3.one;

		/// <summary>
		/// World centre of the pinch, captured on the gesture's first frame.
		/// </summary>
		private Vector3 _vecPinchPos = Vector3.one;
		private Vector3 _vecPinchLength = Vector3.one;
		/// <summary>
		/// Start position divided by the start percent, so it can be scaled again as the percent
		/// changes.
		/// </summary>
		private Vector3 _vecPinchStartLength = Vector3.one;
		private float _vecPinchStartScalParcent = 0.0f;
		private float _momentMoveTime = 0.0f;
		private float _momentPinchTime = 0.0f;
		/// <summary>
		/// Last drag delta, reused frame by frame for the inertia coast.
		/// </summary>
		private Vector3 _momentVec = Vector3.zero;
		private Vector3 _screenWorldPointMax = Vector3.zero;

		/// <summary>
		/// スケールの取得.
		/// </summary>
		public Vector3 vecScale {
			get { return _vecScale; }
		}

		/// <summary>
		/// 座標を取得.
		/// </summary>
		public Vector3 vecPos {
			get { return _vecPos; }
		}

		/// <summary>
		/// Awake.
		/// </summary>
		private void Awake() {
			// Enabled by default; the other flags start false.
			_flag.Set((int)eFlagType.Enable, true);
			_touchManager = SingletonMonoBehaviour<TouchManager>.instance;
			_vecScale = gameObject.transform.localScale;
			_vecPos = gameObject.transform.localPosition;

			_screenWorldPointMax = RoomUtil.ScreenWorldPointMax();
			_screenWorldPointMax.x *= WORLD_POINT_PARAM;
			_screenWorldPointMax.y *= WORLD_POINT_PARAM;
		}

		/// <summary>
		/// Update.
		/// </summary>
		private void Update() {
			if (_flag.Get((int)eFlagType.Enable) == false) {
				return;
			}

			// Slide mode skips re-reading the transform, so the working copies carry over between
			// frames.
			if (_flag.Get((int)eFlagType.SlideMode)) {
				Slide();
			} else {
				// Re-read each frame so that changes made to the transform elsewhere become the
				// base.
				_vecScale = gameObject.transform.localScale;
				_vecPos = gameObject.transform.localPosition;

				// A touch that is held (not none and not released) is handled; otherwise inertia
				// runs.
				if (!_touchManager.IsNone() && !_touchManager.IsUp()) {
					Touch();
				} else {
					Moment();
				}

				// Clearing Pinch lets the next pinch capture fresh start values.
				if (_touchManager.IsPinch() == false) {
					_flag.Set((int)eFlagType.Pinch, false);
				}
			}

			// Runs in every mode and is the only per-frame write to the transform.
			NormalizeMove();
		}

		/// <summary>
		/// タッチ.
		/// </summary>
		private void Touch() {
			GameObject touchObj = RoomSingleton<RoomTouchManager>.instance.touchGameObjectFirstTouch;
			// A first touch on a RoomScreenThumbnail suppresses pan and zoom entirely.
			if (touchObj != null) {
				RoomScreenThumbnail thumbnail = touchObj.GetComponent<RoomScreenThumbnail>();
				if (thumbnail != null) {
					return;
				}
			}

			// Pinch zoom is ignored while the controller is in ViewStartWait; the touch then
			// counts as a drag.
			if (_touchManager.IsPinch() && RoomControllerBaseSingleton.instance.controlMode != RoomDefine.eControlMode.ViewStartWait) {
				Pinch();
			} else {
				// Drags are ignored while a zoom overshoot is still easing back.
				if (_momentPinchTime <= 0.0f) {
					Move();
				}
			}
		}

		/// <summary>
		/// ピンチ.
		/// </summary>
		private void Pinch() {
			if (_flag.Get((int)eFlagType.Pinch) == false) {
				float parcent = ScalToParcent(_vecScale.x);
				_vecPinchPos = RoomUtil.TouchWorldCenterPos();
				_vecPinchStartScalParcent = parcent;
				if (parcent != 0.0f) {
					// Example: pos.x 100 at scale 1.2 gives percent 0.5 and start length 200;
					// PinchMove multiplies by at most 0.5, giving back 100.
					_vecPinchStartLength.x = _vecPos.x * (1.0f / parcent);
					_vecPinchStartLength.y = _vecPos.y * (1.0f / parcent);
				} else {
					// At minimum scale the percent is 0, so this avoids dividing by zero.
					_vecPinchStartLength.x = 0.0f;
					_vecPinchStartLength.y = 0.0f;
				}
			}
			_flag.Set((int)eFlagType.Pinch, true);
			// A pinch cancels both inertia timers.
			_momentPinchTime = 0.0f;
			_momentMoveTime = 0.0f;
			// Scale must change first, because PinchMove reads the new scale.
			PinchScale(_touchManager.GetTouchLengthEx());
			PinchMove();
		}

		/// <summary>
		/// スライド.
		/// </summary>
		private void Slide() {
			// Pushes away from the touch's world point by 12 times its offset each frame;
			// deltaTime is not applied.
			_vecPos -= TouchWorldDir() * 12.0f;
		}
		
		/// <summary>
		/// 移動.
		/// </summary>
		private void Move() {
			// Arms the move inertia at full strength for when the touch is released.
			_momentMoveTime = 1.0f;
			_momentVec = _touchManager.GetTouchVec() * BASE_SCAL_MIN;
			// Deltas shorter than 2 are dropped, both for this move and for the coast.
			if (_momentVec.magnitude < 2.0f) {
				_momentVec = Vector3.zero;
			}
			_vecPos += _momentVec;
		}
		
		/// <summary>
		/// 正規化.
		/// </summary>
		private void NormalizeMove() {
			// Example: scale 1.7 gives percent 1, so x lies in [-470, 470] and y in [-548, 308.4];
			// at scale 0.7 x is pinned to 0 and y lies in [-48, 38.4].
			float parcent = ScalToParcent(_vecScale.x);
			if (_vecPos.x < SCAL_LENGTH_X_MIN * parcent) {
				_vecPos.x = SCAL_LENGTH_X_MIN * parcent;
			} else if (_vecPos.x > SCAL_LENGTH_X_MAX * parcent) {
				_vecPos.x = SCAL_LENGTH_X_MAX * parcent;
			}
			if (_vecPos.y < SCAL_LENGTH_Y_MIN * parcent - 48.0f) {
				_vecPos.y = SCAL_LENGTH_Y_MIN * parcent - 48.0f;
			} else if (_vecPos.y > SCAL_LENGTH_Y_MAX * (parcent + 0.32f) - 48.0f) {
				_vecPos.y = SCAL_LENGTH_Y_MAX * (parcent + 0.32f) - 48.0f;
			}

			gameObject.transform.localPosition = _vecPos;
			gameObject.transform.localScale = _vecScale;
		}

		/// <summary>
		/// 慣性移動.
		/// </summary>
		private void Moment() {
			if (_momentPinchTime > 0.0f) {
				// A timer of 1 reaches 0 after 0.5 s.
				_momentPinchTime -= Time.deltaTime * MOMENT_TIME * 2.0f;
				if (_momentPinchTime < 0.0f) {
					_momentPinchTime = 0.0f;
				}
				// As the timer falls, scale slides from up to BASE_SCAL_MAX + SCAL_MAX_DIFF down
				// toward BASE_SCAL_MAX.
				_vecScale.x = BASE_SCAL_MAX + SCAL_MAX_DIFF * Constants.Linear(ref INERTIA_MOMENT, _momentPinchTime);
				_vecScale.y = BASE_SCAL_MAX + SCAL_MAX_DIFF * Constants.Linear(ref INERTIA_MOMENT, _momentPinchTime);
				// Keeps the pan in step with the shrinking scale, using the last pinch's start
				// values.
				PinchMove();
			} else if (_momentMoveTime > 0.0f) {
				_momentMoveTime -= Time.deltaTime * MOMENT_TIME * 2.0f;
				if (_momentMoveTime < 0.0f) {
					_momentMoveTime = 0.0f;
				}
				// Adds the last drag delta, weighted by the falling timer, so the coast slows
				// down.
				_vecPos.x += _momentVec.x * Constants.Linear(ref INERTIA_MOMENT, _momentMoveTime);
				_vecPos.y += _momentVec.y * Constants.Linear(ref INERTIA_MOMENT, _momentMoveTime);
			}
		}
		
		/// <summary>
		/// スケールをパーセントに変換.
		/// </summary>
		private float ScalToParcent(float scal) {
			// Maps 0.7 to 0, 1.7 to 1.0 and 2.0 to 1.3.
			return (scal - BASE_SCAL_MIN) * BASE_SCAL_PARAM;
		}
		
		/// <summary>
		/// ピンチによるスケール変更.
		/// </summary>
		private void PinchScale(float lengthEx) {
			// Each unit of touch-length change adds 0.0015 scale; for example, 100 adds 0.15.
			float len = lengthEx * 0.0015f;
		
			_vecScale.x += len;
			
			_vecScale.y += len;
			
			if (_vecScale.x > 2.0f) {
				_vecScale.x = 2.0f;
				_vecScale.y = 2.0f;
			} else if (_vecScale.x < BASE_SCAL_MIN) {
				_vecScale.x = BASE_SCAL_MIN;
				_vecScale.y = BASE_SCAL_MIN;
			}

			// Turns the overshoot into a timer fraction: scale 1.85 gives 0.15 / 0.3 = 0.5.
			if (_vecScale.x > BASE_SCAL_MAX) {
				_momentPinchTime = (_vecScale.x - BASE_SCAL_MAX) / SCAL_MAX_DIFF;
			}
		}
		
		/// <summary>
		/// ピンチによる位置変更.
		/// </summary>
		private void PinchMove() {
			// Zooming past the start percent pushes away from the pinch centre; zooming below it
			// shrinks the captured start position.
			float scalParcent = ScalToParcent(_vecScale.x);
			float touchScalParcent = scalParcent - _vecPinchStartScalParcent;
			float lerpElement = scalParcent;
			if (touchScalParcent < 0.0f)
				touchScalParcent = 0.0f;
			if (lerpElement > _vecPinchStartScalParcent)
				lerpElement = _vecPinchStartScalParcent;
			// Example: start 0.5, scale 1.4 (percent 0.7) gives -centre * 1.4 * 0.2 + startLength
			// * 0.5.
			_vecPinchLength.x = -_vecPinchPos.x * _vecScale.x * (touchScalParcent) + _vecPinchStartLength.x * lerpElement;
			_vecPinchLength.y = -_vecPinchPos.y * _vecScale.y * (touchScalParcent) + _vecPinchStartLength.y * lerpElement;

			_vecPos = _vecPinchLength;
		}

		/// <summary>
		/// タッチした位置を向くベクトル.
		/// </summary>
		private Vector3 TouchWorldDir() {
			Vector3 pos = SingletonMonoBehaviour<SceneManager>.instance.mainCamera.ScreenToWorldPoint(
				            SingletonMonoBehaviour<TouchManager>.instance.GetTouchPos(0));
			// Points within 0.8 of the world origin give no slide.
			if (Vector3.Distance(Vector3.zero, pos) > WORLD_POINT_PARAM) {
				return pos;
			}
			return Vector3.zero;
		}

		/// <summary>
		/// スケールを最大値にする.
		/// </summary>
		public void MoveScaleMax() {
			// Keeps the current position; NormalizeMove clamps it to the new box.
			_vecScale.x = BASE_SCAL_MAX;
			_vecScale.y = BASE_SCAL_MAX;
			NormalizeMove();
		}

		/// <summary>
		/// スケールを最小値にする.
		/// </summary>
		public void MoveScaleMin() {
			_vecScale.x = BASE_SCAL_MIN;
			_vecScale.y = BASE_SCAL_MIN;
			NormalizeMove();
		}

		/// <summary>
		/// キャプチャ用のスケールと位置にする.
		/// </summary>
		public void MoveScaleCapture() {
			// Scale 0.925 gives percent 0.225, so y lies in [-160.5, 99.15] and -62 survives the
			// clamp.
			_vecScale.x = 0.925f;
			_vecScale.y = 0.925f;
			_vecPos.x = 0.0f;
			_vecPos.y = -62.0f;
			NormalizeMove();
		}

		/// <summary>
		/// スケールと位置を設定する.
		/// </summary>
		/// <param name="scale">スケール.</param>
		/// <param name="pos">位置.</param>
		public void SetScalePos(Vector3 scale, Vector3 pos) {
			// Replaces the whole vectors, z included; only the position is clamped.
			_vecScale = scale;
			_vecPos = pos;
			NormalizeMove();
		}

		/// <summary>
		/// スケーリング有効ON.
		/// </summary>
		public void SetEnableOn() {
			_flag.Set((int)eFlagType.Enable, true);
		}

		/// <summary>
		/// スケーリング有効OFF.
		/// </summary>
		public void SetEnableOff() {
			// While off, Update leaves the transform alone, but the public setters still write to
			// it.
			_flag.Set((int)eFlagType.Enable, false);
		}

		/// <summary>
		/// スライドモードON.
		/// </summary>
		public void SetSlideModeOn() {
			_flag.Set((int)eFlagType.SlideMode, true);
		}

		/// <summary>
		/// スライドモードOFF.
		/// </summary>
		public void SetSlideModeOff() {
			_flag.Set((int)eFlagType.SlideMode, false);
		}
	}
}
