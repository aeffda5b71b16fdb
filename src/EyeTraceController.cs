/*
 * Runs two EyeTraceObject instances every frame with a step scaled to the target frame rate, and
 * sets the same delay rate on both.
 */
using UnityEngine;

public class EyeTraceController : MonoBehaviour {
	public EyeTraceObject[] _eyeObject = new EyeTraceObject[2];

	void Awake() {
		if (_eyeObject[0] == null) {
			_eyeObject[0] = new EyeTraceObject();
		}

		if (_eyeObject[1] == null) {
			_eyeObject[1] = new EyeTraceObject();
		}
	}


	void LateUpdate() {
		// The frame time relative to the target frame is deltaTime times targetFrameRate, so a
		// 1/30 s frame at a target of 60 gives 2.
		float targetFrameRate = 1f / (float) Application.targetFrameRate;
		float rate = Time.deltaTime / targetFrameRate;

		_eyeObject[0].LateUpdate(rate);
		_eyeObject[1].LateUpdate(rate);
	}

	public void SetDelayRateRate(float rate) {
		// The input is scaled by 0.3 and clamped to 0..1, so 2 gives 0.6 and 5 gives 1.
		rate = Mathf.Clamp01(rate * 0.3f);
		_eyeObject[0].delayRate = rate;
		_eyeObject[1].delayRate = rate;
	}
}
