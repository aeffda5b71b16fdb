/*
 * Turns off its GameObject once the attached ParticleSystem stops being alive.
 */
using UnityEngine;

public class ParticlAliveCheck : MonoBehaviour
{

	public ParticlAliveCheck()
	{
	}

	void LateUpdate()
	{
		if(!GetComponent<ParticleSystem>().IsAlive())
		{
			gameObject.SetActive(false);
		}
	}
}
