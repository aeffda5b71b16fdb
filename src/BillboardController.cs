/*
 * In every LateUpdate, turns this object about its own up axis so that it faces the Director's
 * main camera, or Camera.main when there is no Director; it does nothing when no camera is found.
 */
using UnityEngine;

public class BillboardController : MonoBehaviour
{
	private Director _director;
	private Transform _tmTargetCamera;
	private Transform _tm;

	[SerializeField]
	private Camera _targetCamera;
	private Camera targetCamera
	{
		get
		{
			return _targetCamera;
		}
		set
		{
			_targetCamera = value;
			if (_targetCamera != null)
			{
				_tmTargetCamera = _targetCamera.transform;
			}
		}
	}

	void Start()
	{
		_tm = transform;
		_director = Director.instance;
	}


	void LateUpdate()
	{
		// update _targetCamera
		if (_director != null)
		{
			// Assigning through the property every frame also refreshes the cached camera
			// transform, so camera switches are picked up.
			targetCamera = _director.mainCamera;
		}
		else
		{
			targetCamera = Camera.main;
		}

		if (_targetCamera == null)
		{
			return;
		}

		Vector3 upVec, lookVec, leftVec;
		float dp;
		Quaternion rotate = _tm.rotation;
		upVec = rotate * Vector3.up;
		lookVec = _tmTargetCamera.position - _tm.position;
		// Dot product of the up axis with the vector toward the camera.
		dp = upVec.x * lookVec.x + upVec.y * lookVec.y + upVec.z * lookVec.z;
		leftVec.x = upVec.x * dp;
		leftVec.y = upVec.y * dp;
		leftVec.z = upVec.z * dp;

		// Removing the part of the vector along up leaves only the horizontal direction, so the
		// current up is kept. For example, up (0,1,0) with a camera offset of (3,4,0) gives a look
		// vector of (3,0,0).
		lookVec.x -= leftVec.x;
		lookVec.y -= leftVec.y;
		lookVec.z -= leftVec.z;

		rotate.SetLookRotation(lookVec, upVec);

		_tm.rotation = rotate;
	}
}
