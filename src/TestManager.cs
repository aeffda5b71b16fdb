/*
 * Destroys this component in Awake if it is not the object that the base class's instance property
 * returns.
 */
using UnityEngine;

public class TestManager : SingletonMonoBehaviour<AudioManager>
{
	void Awake() 
	{ 
		if ( this != instance ) 
		{ 
			Destroy( this ); 
			return; 
		}
	}
	// Use this for initialization
	void Start () {
	
	}
}
