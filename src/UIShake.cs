/*
 * Jitters the object in the XY plane around the position it had when Shake was called, shrinking
 * the jitter each frame until it stops. It then restores that position and runs the callback once.
 */
using UnityEngine;

public class UIShake : MonoBehaviour
{
	private Vector3 _originPosition;
	private float _shakeIntensity;

	[SerializeField]
	private float _shakeDecay = 0.002f;

	[SerializeField]
	private float _coefShakeIntensity = 0.1f;

	private System.Action _shakeCallback;

	void Start()
	{
		enabled = false;
	}
	
	void Update()
	{
		if (_shakeIntensity > 0)
		{
			Vector3 shakePos = _originPosition + Random.insideUnitSphere * _shakeIntensity;
			shakePos.z = _originPosition.z;
			transform.position = shakePos;
			// With the defaults of 0.1 and 0.002, the shake lasts about 50 frames.
			_shakeIntensity -= _shakeDecay;

			if (_shakeIntensity < 0)
			{
				transform.position = _originPosition;

				if (_shakeCallback != null)
				{
					_shakeCallback();
					_shakeCallback = null;
					enabled = false;
				}
			}
		}
	}

	public void Shake(System.Action callback)
	{
		enabled = true;
		_originPosition = transform.position;
		_shakeIntensity = _coefShakeIntensity;
		_shakeCallback = callback;
	}

	public void StopShake()
	{
		if (!enabled)
		{
			return;
		}

		transform.position = _originPosition;
		// Zero intensity stops Update from moving the object, but the component stays enabled.
		_shakeIntensity = 0;

		if (_shakeCallback != null)
		{
			_shakeCallback();
			_shakeCallback = null;
		}
	}
}
