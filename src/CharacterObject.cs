using UnityEngine;

/// <summary>
/// Marks the root of a 3D character on the stage.
/// </summary>
public class CharacterObject : MonoBehaviour
{
	/// <summary>
	/// Height at which a character's eyes look when they look away.
	/// </summary>
	public enum EyeTargetVerticalPos
	{
		Center,
		Up,
		Down,
	}
}
