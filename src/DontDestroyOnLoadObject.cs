/*
 * Marks this object to survive scene loads as soon as it wakes.
 */
using UnityEngine;

public class DontDestroyOnLoadObject : MonoBehaviour {
  void Awake() {
    DontDestroyOnLoad( this );
  }
}
