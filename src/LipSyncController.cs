/// <summary>
/// Face state of a 3D character driven with the song: which mouth shapes the lip sync may use,
/// how fast the eyes move, and how often the eyes blink.
/// </summary>
public class LipSyncController
{
	/// <summary>
	/// Speed of eye movements; NONE is the plain speed.
	/// </summary>
	public enum EyeSpeedFlag
	{
		NONE = 0,
	}

	private int _eyeSpeedFlag = (int)EyeSpeedFlag.NONE;
	public int eyeSpeedFlag { get { return _eyeSpeedFlag; } }

	private int _mouthFlag = 0;
	/// <summary>
	/// One bit a mouth shape the lip sync may use.
	/// </summary>
	public int mouthFlag { get { return _mouthFlag; } }

	private float _autoBlinkCap = 1f;
	/// <summary>
	/// Upper limit of the automatic blink; 0 turns blinking off.
	/// </summary>
	public float autoBlinkCap
	{
		get { return _autoBlinkCap; }
		set { _autoBlinkCap = value; }
	}

	private bool _isUseMusicDelta = true;
	/// <summary>
	/// Whether the face follows the index numbers that come with a motion.
	/// </summary>
	public bool isUseMusicDelta
	{
		get { return _isUseMusicDelta; }
		set { _isUseMusicDelta = value; }
	}

	public void SetEyeSpeedFlag(int flag)
	{
		_eyeSpeedFlag = flag;
	}

	public void SetMouthFlag(int flag)
	{
		_mouthFlag = flag;
	}
}
