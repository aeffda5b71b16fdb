using System;
using UnityEngine;

/// <summary>
/// One eye that follows its target with a delay: each frame it turns part of the way, delayRate
/// of the remaining angle per 60 fps frame.
/// </summary>
[Serializable]
public class EyeTraceObject
{
	[SerializeField]
	private Transform _eye = null;
	[SerializeField]
	private Transform _target = null;

	private float _delayRate = 1f;
	/// <summary>
	/// 0 keeps the eye still, 1 turns it onto the target at once.
	/// </summary>
	public float delayRate
	{
		get { return _delayRate; }
		set { _delayRate = value; }
	}

	/// <summary>
	/// rate is the frame time in 60 fps frames, so a 30 fps frame turns twice as far.
	/// </summary>
	public void LateUpdate(float rate)
	{
		if (_eye == null || _target == null)
		{
			return;
		}
		Quaternion look = Quaternion.LookRotation(_target.position - _eye.position);
		_eye.rotation = Quaternion.Slerp(_eye.rotation, look, Mathf.Clamp01(_delayRate * rate));
	}
}
