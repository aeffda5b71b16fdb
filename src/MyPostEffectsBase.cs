using UnityEngine;

/// <summary>
/// Base of the camera image effects: an effect whose resources are missing turns itself off.
/// </summary>
public class MyPostEffectsBase : MonoBehaviour
{
	protected virtual void Start()
	{
		if (!CheckResources())
		{
			enabled = false;
		}
	}

	/// <summary>
	/// True when everything the effect draws with is there.
	/// </summary>
	public virtual bool CheckResources()
	{
		return true;
	}
}
