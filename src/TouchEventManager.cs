/*
 * Polls Input touches each frame and dispatches them to subscribers as down, up and move events,
 * raycasting each touch first through the UI camera and then through the world camera. Each phase
 * gathers its touches into five reused TouchParam slots and converts their positions to a centred,
 * scaled space; new touches also play tap effects. Update always polls, and FixedUpdate can poll
 * too, but a frame-count guard allows only one poll per frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// pos is the centred, scaled position used to place effects; originalPos keeps the raw screen
/// pixels used for raycasts.
/// </summary>
public class TouchParam
{
	public Vector2 pos;
	public Vector2 originalPos;
	public int fingerId;
}

public class TouchEventManager : SingletonMonoBehaviour<TouchEventManager>
{
	public delegate void TouchEventHandler(Collider2D collider2D, TouchParam param);
	public delegate void TouchDownEventHandler(Collider2D collider2D, TouchParam param);
	public delegate void TouchUpEventHandler(Collider2D collider2D, TouchParam param);
	public delegate void TouchEventHandler3D(Collider collider, TouchParam param);

	private const float UPDATE_TIME = 1f/60f;
	/// <summary>
	/// Touches past the fifth in one phase in a frame are dropped.
	/// </summary>
	private const int    NUM_MAX_FINGER = 5;

	/// <summary>
	/// Start and Check2D share 0, so TouchCheck's loop runs pass 0 for UI events and pass 1 for
	/// world events, then stops at End.
	/// </summary>
	enum eCheckType
	{
		Start = 0,
		Check2D = Start,
		Check3D,
		End,
	}

	enum eTouchStatus
	{
		Down = 0,
		Up,
		Trace,
	}

	public Camera	_camera_2DUI;
	public Camera	_camera_3DUI;
	public Camera	_camera_3D;

	public event TouchEventHandler3D	_eventTouch3D;
	public event TouchEventHandler3D	_eventTouchDown3D;
	public event TouchEventHandler3D	_eventTouchUp3D;

	public event TouchEventHandler3D	_eventTouch3DUI;
	public event TouchEventHandler3D	_eventTouchDown3DUI;
	public event TouchEventHandler3D	_eventTouchUp3DUI;

	float _updateTime = UPDATE_TIME;
	private int _updateFrame = -1;
	/// <summary>
	/// Each phase refills the same slots, so a handler that keeps a TouchParam sees it overwritten
	/// by the next phase or frame.
	/// </summary>
	private List<TouchParam> _touchParams = new List<TouchParam>();
	private bool _isFixedUpdate = false;
	public ParticleAnime[] _tapEffects;	//タップ用エフェクト
	public ParticleAnime[] _tapEffectOnObjs;	//タップ用エフェクト
	[HideInInspector]
	public bool _tapSound;	//タップSE
	private float		_scaleFactor;	// 拡大率.


	/// <summary>
	/// Needed after a resolution change, since Awake is the only other place that sets the factor.
	/// A screen 1280 pixels high gives 320 / 640 = 0.5.
	/// </summary>
	public void UpdateTouchResolution ()
	{
		_scaleFactor = 320f / (Screen.height*0.5f);
	}



	public bool isFixedUpdate {
		get { return _isFixedUpdate; }
		set { _isFixedUpdate = value; }
	}

#region Unity Functions
	void Awake ()
	{
		// Only the singleton instance creates the five slots that TouchDown, TouchUp and TouchMove
		// index into.
		if (this != SingletonMonoBehaviour<TouchEventManager>.instance) {
			Destroy (this);
			return;
		}
		_scaleFactor = 320f / (Screen.height*0.5f);

		for (int i = 0; i < NUM_MAX_FINGER; i++) {
			TouchParam prm = new TouchParam ();
			_touchParams.Add (prm);
		}
	}

	void TouchDown ()
	{
		int cnt = 0;
		int i = 0;

		int numTouch = Input.touchCount;
		for (i = 0; i < numTouch; i++) {
			var touch = Input.GetTouch (i);

			if (touch.phase == TouchPhase.Began) {
				if (cnt >= NUM_MAX_FINGER)
					break;
				var param = _touchParams [cnt];
				GetUnityScreenPos (touch.position, ref param.pos);
				param.originalPos = touch.position;
				param.fingerId = touch.fingerId;
				cnt++;
			}
		}

		//タップ中に画面に触ったときだけタップSEを再生するためのフラグ管理
		_tapSound = true;

		//エフェクトはイベントをキャッチしなくても再生するように.
		for (i = 0; i < cnt; i++) {
			bool isHit = TouchCheck (TouchEventManager.eTouchStatus.Down, _touchParams [i]);
			// A hit picks the object effect pool and a miss picks the normal pool; a hit with no
			// usable object pool falls through to the normal one. The touch index must be below
			// the chosen pool's length. In that pool the first idle effect plays, and none plays
			// if all are busy.
			if( isHit && _tapEffectOnObjs != null && i < _tapEffectOnObjs.Length )
			{
				//オブジェクト用タップエフェクト
				for(int j = 0; j < _tapEffectOnObjs.Length; j ++)
				{
					if(!_tapEffectOnObjs[j].life)
					{
						_tapEffectOnObjs[j].transform.localPosition = _touchParams[i].pos;
						_tapEffectOnObjs[j].Play();
						break;
					}
				}
			}
			else if(_tapEffects != null && i < _tapEffects.Length)
			{
				//通常のタップエフェクト
				for(int j = 0; j < _tapEffects.Length; j ++)
				{
					if(!_tapEffects[j].life)
					{
						_tapEffects[j].transform.localPosition = _touchParams[i].pos;
						_tapEffects[j].Play();
						break;
					}
				}
			}
		}
	}

	void TouchUp ()
	{
		int cnt = 0;
		int i = 0;

		int numTouch = Input.touchCount;
		for (i = 0; i < numTouch; i++) {
			var touch = Input.GetTouch (i);
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				if (cnt >= NUM_MAX_FINGER)
					break;
				var param = _touchParams [cnt];
				GetUnityScreenPos (touch.position, ref param.pos);
				param.originalPos = touch.position;
				param.fingerId = touch.fingerId;
				cnt++;
			}
		}

		for (i = 0; i < cnt; i++) {
			TouchCheck (TouchEventManager.eTouchStatus.Up, _touchParams [i]);
		}
	}

	void TouchMove ()
	{
		int cnt = 0;
		int i = 0;
		
		int numTouch = Input.touchCount;
		for (i = 0; i < numTouch; i++) {
			var touch = Input.GetTouch (i);
			// Canceled counts here too, so a canceled touch gets both an Up and a Trace event in
			// the same frame; stationary touches get no event.
			if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Canceled) {
				if (cnt >= NUM_MAX_FINGER)
					break;
				var param = _touchParams [cnt];
				GetUnityScreenPos (touch.position, ref param.pos);
				param.originalPos = touch.position;
				param.fingerId = touch.fingerId;
				cnt++;
			}
		}
		
		for (i = 0; i < cnt; i++) {
			TouchCheck (TouchEventManager.eTouchStatus.Trace, _touchParams [i]);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		UpdateTouch ();
	}

	void FixedUpdate ()
	{
		// FixedUpdate may run before Update in a frame; the guard in UpdateTouch then stops Update
		// from polling that frame again.
		if (_isFixedUpdate && Time.realtimeSinceStartup - _updateTime >= UPDATE_TIME) {
			UpdateTouch ();
		}
	}

	void UpdateTouch ()
	{
		if (_updateFrame == Time.frameCount) {
			return;
		}
		_updateFrame = Time.frameCount;
		// Down, Up and Move run in that order, and each refills the slots from index 0.
		TouchDown ();
		TouchUp ();
		TouchMove ();

		_updateTime = Time.realtimeSinceStartup;
	}

	Collider RayCheck (Camera camera, ref TouchParam param)
	{
		if (camera != null) {
			// originalPos is used because ScreenPointToRay takes raw screen pixels; the ray has no
			// length limit.
			var ray = camera.ScreenPointToRay (param.originalPos);
			RaycastHit hitInfo;
			if (Physics.Raycast (ray.origin, ray.direction, out hitInfo, Mathf.Infinity)) {
				return hitInfo.collider;
			}
		}

		return null;
	}

#endregion

#region Private Functions

	/// <summary>
	/// A pass raycasts only when it has subscribers, and its handlers run even when the ray hits
	/// nothing.
	/// </summary>
	bool TouchCheck (TouchEventManager.eTouchStatus status, TouchParam param)
	{
		TouchEventManager.TouchEventHandler3D check = null;
		bool result = false;

		// UI listeners are always called before world listeners for the same touch. The result is
		// true when a listener's ray hits a collider.
		for (eCheckType i = eCheckType.Start; i < eCheckType.End; i++) {
			switch (i) {
			case eCheckType.Start:
				switch (status) {
				case TouchEventManager.eTouchStatus.Down:
					check = _eventTouchDown3DUI;
					break;
				case TouchEventManager.eTouchStatus.Up:
					check = _eventTouchUp3DUI;
					break;
				case TouchEventManager.eTouchStatus.Trace:
					check = _eventTouch3DUI;
					break;
				}

				break;
				
			case eCheckType.Check3D:
				switch (status) {
				case TouchEventManager.eTouchStatus.Down:
					check = _eventTouchDown3D;
					break;
				case TouchEventManager.eTouchStatus.Up:
					check = _eventTouchUp3D;
					break;
				case TouchEventManager.eTouchStatus.Trace:
					check = _eventTouch3D;
					break;
				}
				
				break;
			}

			if (check != null) {
				Collider collider = RayCheck (i == eCheckType.Check3D ? _camera_3D : _camera_3DUI, ref param);
				if (collider != null) {
					result = true;
				}
				check (collider, param);
			}
		}

		return result;
	}

	/// <summary>
	/// On a 720 x 1280 screen with factor 0.5, a touch at (720, 1280) becomes (180, 320) and the
	/// centre becomes (0, 0).
	/// </summary>
	public void GetUnityScreenPos (Vector2 pos, ref Vector2 fix)
	{
		fix.x = (pos.x - Screen.width*0.5f) *_scaleFactor;
		fix.y = (pos.y - Screen.height*0.5f) * _scaleFactor;
	}
	#endregion
}
