/*
 * Orbit camera for a character viewer. The camera is a child of a pivot transform, placed along
 * the pivot's local z at a set distance and turned to face the pivot. The pivot is moved to an
 * eased look-at point plus an offset, and it is rotated by the accumulated pitch and yaw.
 * CameraRotation, CameraDistance and CameraMovePosition change the rotation, distance and offset,
 * and LateUpdate then eases the pivot toward the look-at point. SaveCamera records a pose that
 * Reset restores. ChangeOrientation rolls the camera and, for Portrait, turns on a guard that
 * limits downward tilt near the minimum height.
 */
using UnityEngine;

[RequireComponent(typeof(GUILayer))]
[RequireComponent(typeof(Camera))]
public class CharaViewer3DCamera : MonoBehaviour 
{
	public enum Orientation
	{
		Landscape,
		Portrait
	}

	
	private const float DEFAULT_DISTANCE = 4.0f;	// カメラ距離
	private const float DEFAULT_INTERPOLATION = 0.75f;	// 回転の補間値(基準値)
	private const float ROTATION_X_MIN = -45.0f;	// X軸回転最小値
	private const float ROTATION_X_MAX = 45.0f;		// X軸回転最大値
	private const float DISTANCE_MIN = 1.0f;		// 距離最小値
	private const float DISTANCE_MAX = 10.0f;		// 距離最大値
	private const float BASE_HEIGHT = 1.6f;			// 移動高さ範囲の基準身長
	private const float DEFAULT_NEAR_CLIP = 0.7f;	// カメラ画面回避のため大きめの値を設定(デフォルト 0.3)
	private const float DEFAULT_FAR_CLIP = 20.0f;	// 画像のカメラ近すぎる現象の対処
	private const float DEFAULT_DEPTH = 10.0f;
	private const float DEFAULT_FOV = 20.0f;
	/// <summary>
	/// The 180° yaw turns the camera, which Awake places on the parent's +z side, back toward the
	/// pivot.
	/// </summary>
	private const float DEFAULT_ANGLE_Y = 180.0f;
	/// <summary>
	/// Start moves the pivot to this height, and SetCameraHeight and the height clamp in
	/// CameraMovePosition measure the offset relative to the look-at y.
	/// </summary>
	private const float DEFAULT_TARGET_POS_Y = 0.5f;
	private const float LANDSCAPE_ANGLE_Z = 0.0f;
	private const float PORTRAIT_ANGLE_Z = -90.0f;

	[SerializeField]
	private float _rotationMin = ROTATION_X_MIN;
	[SerializeField]
	private float _rotationMax = ROTATION_X_MAX;
	[SerializeField]
	private float _distanceMin = DISTANCE_MIN;
	[SerializeField]
	private float _distanceMax = DISTANCE_MAX;
	/// <summary>
	/// カメラがキャラや舞台の世界に入り込まないようにマージンをとる
	/// </summary>
	[SerializeField]
	private float _distanceMargin = 0f;
	/// <summary>
	/// _guardMaxDownAngle caps the tilt that positive vertical input can leave while the guard is
	/// on. _moveSpeedDistanceRateMax is the extra move-speed multiplier reached at maximum
	/// distance. _moveConvertRotateRate turns vertical move input into degrees of tilt.
	/// </summary>
	[SerializeField]
	private float _guardMaxDownAngle = 30.0f;
	[SerializeField]
	private float _moveSpeedDistanceRateMax = 2.0f;
	[SerializeField]
	private float _moveConvertRotateRate = 26.0f;

	Camera _camera = null;

	//ピボット位置からのオフセット
	//カメラの回転に合わせて動く
	[SerializeField]
	private Vector3 _offsetPosition = Vector3.zero;

	public float distanceMax
	{
		get { return _distanceMax;	}
		set
		{ 
			_distanceMax = value; 
		}
	}

	public float distanceMargin
	{
		get { return _distanceMargin; }
		set
		{
			_distanceMargin = value;
		}
	}
	
	public Camera myCamera
	{
		get { return _camera; }
	}

	public Vector3 offsetPosition
	{
		get 
		{ 
			return _offsetPosition; 
		}
		set 
		{
			_offsetPosition = value; 
		}
	}

	/// <summary>
	/// Upper bound for look-at height in CameraMovePosition; CalcRealMaxDistance also uses it to
	/// scale the maximum distance.
	/// </summary>
	private float _maxHeight = 0f;

	public float maxHeight
	{
		get { return _maxHeight; }
		set 
		{
			_maxHeight = value;
		}
	}

	public float minHeight
	{
		get 
		{ 
			return _minHeight; 
		}
		set 
		{ 
			_minHeight = value; 
		}
	}

	public Orientation currentOrientation
	{
		get 
		{ 
			return _currentOrientation;
		}
	}

	public bool isGuardLowVisibility
	{
		set { _isGuardLowVisibility = value; }
	}

	public float guardMaxDownAngle
	{
		set 
		{
			_guardMaxDownAngle = value; 
		}
	}

	/// <summary>
	/// Defaults to true, so Update leaves _distanceMin at its serialized value until simple mode is
	/// switched off.
	/// </summary>
	private bool _isSimpleMode = true;
	public bool isSimpleMode
	{
		set { _isSimpleMode = value; }
	}

	private float _minHeight = 0f;
	private Orientation _currentOrientation = Orientation.Landscape;
	private bool _isGuardLowVisibility = false;

	//注視点
	private Vector3 _targetLookAtPosition = Vector3.zero;
	//カメラ位置
	private Vector3 _position = Vector3.zero;
	//注視点での補間
	private float _targetLookAtInterpolation;

	/// <summary>
	/// Only x and y are ever written to the pivot's rotation.
	/// </summary>
	private Vector3 _rotation = Vector3.zero;		//回転度

	private Transform _parent = null;			//キャラ	
	private float _distance;	//距離
	/// <summary>
	/// Set when CameraMovePosition reaches the minimum height; CameraDistance reads it to rescale
	/// the tilt and then replaces it with a fresh value.
	/// </summary>
	private float _maxGuardAngle = 0f;

	private Vector3 _startPosition = Vector3.zero;								// ポジション保存
	private Vector3 _startEulerAngle = Vector3.zero;								// 向き保存
	private Vector3 _startParentPosition = Vector3.zero;						// ポジション保存
	private Vector3 _startParentEulerAngle = Vector3.zero;						// 向き保存
	/// <summary>
	/// This stays zero until SaveCamera runs, so calling Reset before any save puts the eased pivot
	/// position back at the origin.
	/// </summary>
	private Vector3 _startBasePosition;	//カメラの開始地点

	private readonly Color DEFAULT_BACKGROUND_COLOR = new Color(0.25f, 0.25f, 0.25f);


	/// <summary>
	/// 初期設定
	/// </summary>
    void Awake()
	{
		//名前
		base.name = "ViewCamera";

		// At 0.75, each UpdatePosition closes 75% of the remaining gap to the look-at point.
		_targetLookAtInterpolation = DEFAULT_INTERPOLATION;
		_offsetPosition = Vector3.zero;
		_distance = DEFAULT_DISTANCE;

		//カメラ初期設定
		_camera = GetComponent<Camera>();
		myCamera.cullingMask = 1;//UI系対策
		myCamera.nearClipPlane = DEFAULT_NEAR_CLIP;
		myCamera.farClipPlane = DEFAULT_FAR_CLIP;
		myCamera.depth = DEFAULT_DEPTH;
		myCamera.fieldOfView = DEFAULT_FOV;
		myCamera.cullingMask = 3145728;	// 描画制限
		myCamera.clearFlags = CameraClearFlags.Depth;//透明にする
		myCamera.backgroundColor = DEFAULT_BACKGROUND_COLOR;
		myCamera.orthographic = false;//パースを有効にする

		//角度・位置調整
		myCamera.transform.localEulerAngles = new Vector3(0.0f, DEFAULT_ANGLE_Y, 0.0f);
		// Together with the 180° yaw, this puts the camera 4 units out on local z, facing the
		// pivot; CameraDistance later rewrites only this z.
		myCamera.transform.localPosition = new Vector3(0.0f, 0.0f, _distance);
	}


	/// <summary>
	/// 最初のフレームの前にコンポーネントが初期化される時に呼ばれる
	/// </summary>
	void Start()
	{
		// The parent transform is the orbit pivot; without one, every positioning method below
		// returns early.
		_parent = transform.parent;
		if( _parent != null )
		{
			//アバタのトランスフォームの位置を注視点としてセットする
			_targetLookAtPosition = new Vector3(0f, DEFAULT_TARGET_POS_Y, 0f);
			//もとのトランスフォームに反映する
			_parent.localPosition = _targetLookAtPosition;
			//保存しておく
			_startParentPosition = _parent.localPosition;
			// Reset restores these values if SaveCamera is never called.
			_startParentEulerAngle = _parent.localEulerAngles;
		}

		//自分のトランスフォームの情報も保存しておく
		_startPosition = transform.localPosition;
		_startEulerAngle = transform.localEulerAngles;
	}


	/// <summary>
	/// フレーム更新
	/// </summary>
	void Update()
	{
		//シンプルでないときは、マージンを取る
		if( !_isSimpleMode )
		{
			// Recomputed every frame, so later changes to the near clip or the margin take effect;
			// with the defaults this gives 1.0 + 0.7 + 0 = 1.7.
			_distanceMin = DISTANCE_MIN + myCamera.nearClipPlane + _distanceMargin;
		}
	}


	/// <summary>
	/// LateUpdate
	/// </summary>
	void LateUpdate() 
	{
		//親トランスフォームがない場合は、処理しない
		if( _parent == null )
		{
			return;
		}

		// Runs after every Update, so input that controllers apply in Update this frame reaches
		// the pivot before rendering.
		UpdatePosition();
	}

	
	/// <summary>
	/// 更新計算
	/// </summary>
	public void UpdatePosition() 
	{
		//親トランスフォームがない場合は、処理しない
		if ( _parent == null )
		{
			return;
		}
			
		// Exponential easing: with 0.75, a 1-unit gap shrinks to 0.25 and then to 0.0625 on later
		// calls; an interpolation of 1 snaps at once.
		_position = Vector3.Lerp(_position, _targetLookAtPosition, _targetLookAtInterpolation);

		//注視点から上下に移動させる場合はオフセット値をセットして
		//注視点座標にれを足してやる
		//X軸とZ軸は入力的に回してほしいので、入力値がそのまま行く様に
		//前後左右は親オブジェクトから見てやる
		_parent.localPosition = _position + Quaternion.Euler(0.0f, _parent.transform.eulerAngles.y, 0.0f) * _offsetPosition;
	}


	/// <summary>
	/// 初期配置を記憶
	/// </summary>
	public void SaveCamera()
	{
		//親トランスフォームがない場合は、処理しない
		if( _parent == null ) 
		{
			return;
		}
		
		// Stores the eased pivot position as the base that Reset puts back into _position before
		// recomputing the pivot.
		_startBasePosition = _position;					// ポジション保存
		_startPosition = transform.localPosition;
		_startEulerAngle = transform.localEulerAngles;
		_startParentPosition = _parent.transform.localPosition;
		_startParentEulerAngle = _parent.transform.localEulerAngles;
	}


	/// <summary>
	/// カメラのトランスフォームを初期リセットする
	/// </summary>
	public void Reset()
	{
		//親トランスフォームがない場合は、処理しない
		if ( _parent == null ) 
		{
			return;
		}
		
		_position = _startBasePosition;
		_rotation = Vector3.zero;
		// The distance field goes back to 4 while the camera's local position comes from the saved
		// pose, so the next CameraDistance call measures from 4.
		_distance = DEFAULT_DISTANCE;
		transform.localPosition = _startPosition;
		transform.localEulerAngles = _startEulerAngle;
		_parent.transform.localPosition = _startParentPosition;
		_parent.transform.localEulerAngles = _startParentEulerAngle;

		// Recomputes the pivot from the restored _position and the current offset; the offset
		// itself is left as it is.
		UpdatePosition();
	}


	/// <summary>
	/// 注視点の上下移動制限
	/// </summary>
	/// <param name="height">注視点の高さ</param>
	public void SetCameraHeight(float height)
	{
		// Turns an absolute look-at height into an offset: height 1.5 with look-at y 0.5 gives
		// offset y 1.0. No min/max clamp is applied here.
		height -= _targetLookAtPosition.y;
		_offsetPosition.y = height;
	}


	/// <summary>
	/// 注視点を中心として上下の移動(回転)を行う
	/// </summary>
	/// <param name="move_rotation">回転量</param>
	public void CameraRotation(Vector3 move_rotation)
	{
		CameraRotation(move_rotation, _rotationMin, _rotationMax);
	}


	/// <summary>
	/// 注視点を中心として上下の移動(回転)を行う
	/// </summary>
	/// <param name="move_rotation">回転量</param>
	/// <param name="min">X軸回転最小値</param>
	/// <param name="max">X軸回転最大値</param>
	public void CameraRotation(Vector3 move_rotation, float min, float max)
	{
		//親トランスフォームがない場合は、処理しない
		if (_parent == null)
		{
			return;
		}

		//回転はカメラの注視点座標を軸に回転させる（ピボット）
		_rotation += move_rotation;
		
		//回転度を制限、注視点座標を中心に回転
		_rotation.x = Mathf.Clamp(_rotation.x, min, max);
		
		//回転度が360度を超えたら360度引いて
		//0度〜360度で保存
		_rotation.y %= 360f;

		_parent.localEulerAngles = new Vector3(_rotation.x, _rotation.y, 0f);
	}


	/// <summary>
	/// カメラ距離
	/// </summary>
	/// <param name="moveDistance">前後に移動する距離</param>
	public void CameraDistance(float moveDistance)
	{
		// Positive input shortens the distance, so a pinch value of 0.5 moves the camera 0.5 units
		// closer.
		_distance -= moveDistance;

		// The upper bound grows with maxHeight; for example, maxHeight 3.2 doubles a maximum of 10
		// to 20.
		_distance = Mathf.Clamp( _distance, _distanceMin, CalcRealMaxDistance() );
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _distance);

		//カメラがガードに
		if (_isGuardLowVisibility)
		{
			// Only an existing downward tilt (positive local x) is rescaled.
			if (transform.localEulerAngles.x > 0f && _maxGuardAngle > 0f)
			{
				Vector3 ang = transform.localEulerAngles;
				// Scales the current tilt by the ratio of the new guard angle to the previous one;
				// skipped until a previous guard angle has been set.
				float rate = ang.x / _maxGuardAngle;
				float guardAngle = CalcGuardAngle(_minHeight, transform.position);
				ang.x = guardAngle * rate;
				transform.localEulerAngles = ang;
				_maxGuardAngle = guardAngle;
			}
		}
	}


	/// <summary>
	///  カメラ位置から横方向対して移動させる
	/// </summary>
	/// <param name="move_position"></param>
	public void CameraMovePosition(Vector3 move_position)
	{
		// 親トランスフォームがない場合は、処理しない
		if (_parent == null) 
		{
			return;
		}

		//下方向を優先させる為、重複しない様に分岐
		float updown = move_position.y * _moveConvertRotateRate;
		// With the guard on and the camera tilted, positive y input first reduces the tilt,
		// clamped to 0.._guardMaxDownAngle, and the offset moves only once the tilt is back at 0.
		if (_isGuardLowVisibility && move_position.y > 0 && transform.localEulerAngles.x > 0f)
		{
			Vector3 ang = transform.localEulerAngles;
			ang.x = Mathf.Clamp(ang.x - updown, 0f, _guardMaxDownAngle);
			transform.localEulerAngles = ang;
		}
		else 
		{
			// Scales by 1 at minimum distance, rising to 1 + _moveSpeedDistanceRateMax at maximum,
			// so moves cover more ground at larger distances.
			move_position *= CalcMoveSpeedRate();
			_offsetPosition += move_position;

			// Height is taken before clamping, so the floor check below sees the raw value. For
			// example, look-at y 0.5, offset y -0.8 and minHeight 0 give height -0.3, and the
			// offset is clamped to -0.5.
			float height = _targetLookAtPosition.y + _offsetPosition.y;
			//高さ制限をまず確認
			_offsetPosition.y = Mathf.Clamp(height, _minHeight, _maxHeight) - _targetLookAtPosition.y;
			
			//地面付近ではガードが見えない様に調整する
			if (_isGuardLowVisibility && move_position.y < 0 && height <= _minHeight)
			{
				// At the floor, negative y input makes updown negative, so ang.x grows toward the
				// guard angle worked out from the floor height and the camera position; that angle
				// is kept for CameraDistance.
				_maxGuardAngle = CalcGuardAngle(_minHeight, transform.position);

				Vector3 ang = transform.localEulerAngles;
				ang.x = Mathf.Clamp(ang.x - updown, 0f, _maxGuardAngle);
				transform.localEulerAngles = ang;					
			}
		}
	}


	/// <summary>
	/// カメラの注視点座標を変更
	/// </summary>
	/// <param name="position"></param>
	public void SetTargetLookAtPosition(Vector3 position, float interpolation = DEFAULT_INTERPOLATION)
	{
		_targetLookAtPosition = position;
		// Default 0.75; pass 1 to snap on the next UpdatePosition.
		_targetLookAtInterpolation = interpolation;	//注視点座標の変更時はパッと動く感じにする
	}


	/// <summary>
	/// カメラの向きを変える
	/// </summary>
	/// <param name="orientation"></param>
	public void ChangeOrientation(Orientation orientation)
	{
		// Reset runs first, so the roll is applied to the restored pose.
		Reset();
		switch(orientation)
		{
			case Orientation.Landscape:
				Vector3 ang = myCamera.transform.localEulerAngles;
				ang.z = LANDSCAPE_ANGLE_Z;
				myCamera.transform.localEulerAngles = ang;
				_isGuardLowVisibility = false;
				break;
			case Orientation.Portrait:
				Vector3 ang_ = myCamera.transform.localEulerAngles;
				ang_.z = PORTRAIT_ANGLE_Z;
				myCamera.transform.localEulerAngles = ang_;
				_isGuardLowVisibility = true;
				break;
		}
		_currentOrientation = orientation;
	}

	#region 計算

	/// <summary>
	/// 現状の位置から計算してガードの角度を割り出す
	/// </summary>
	public float CalcGuardAngle(float base_height, Vector3 position)
	{
		// Returns the angle whose tangent is base_height over the distance of position from the
		// world origin: base 1 at distance 1 gives 45°, and base 0 gives 0°.
		var angle = Mathf.Atan2(base_height, position.magnitude) * Mathf.Rad2Deg;
		return angle;
	}

	/// <summary>
	/// カメラの動く早さの倍率を取得
	/// </summary>
	/// <returns></returns>
	private float CalcMoveSpeedRate()
	{
		return 1f + CalcMoveSpeedDistanceRate();
	}

	private float CalcMoveSpeedDistanceRate()
	{
		// With the defaults, a real maximum of 10, a minimum of 1 and distance 4 give a rate of
		// 3/9 ≈ 0.33 and a return of ≈ 0.67; the rate is capped at 1.
		float max_distance = CalcRealMaxDistance() - _distanceMin;
		float rate = (_distance - _distanceMin) / max_distance;
		rate = rate > 1f ? 1f : rate;
		float r = rate * _moveSpeedDistanceRateMax;
		return r;
	}

	
	/// <summary>
	/// 現在の高さに応じて調整された最大距離を求める
	/// </summary>
	/// <returns></returns>
	private float CalcRealMaxDistance()
	{
		//距離は基準身長に対して設定しているため、
		//現在の高さに応じて調整する。
		float triple = _maxHeight / BASE_HEIGHT;
		float resultValue = _distanceMax * triple;

		return resultValue;
	}
	#endregion
}
