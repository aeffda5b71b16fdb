/*
 * Additively loads the "_Game" scene unless an object named "_Game" exists, then destroys itself
 * once no level is loading.
 */
using UnityEngine;

public class GameSeed : MonoBehaviour {

  void Awake() {
    if ( GameObject.Find( "_Game" ) == null ) {
      Application.LoadLevelAdditive( "_Game" );
    }
  }

  void Update() {
    if ( Application.isLoadingLevel == false ) {
      Destroy( gameObject );
    }
  }
}
