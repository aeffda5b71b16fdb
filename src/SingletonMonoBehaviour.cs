/*
 * Gives each subclass type T one shared instance, found by a scene search on first access or in
 * Awake while the static field is still empty. Subclasses set _isRedy to report when they are
 * ready.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour 
{
  private static T _instance = null;

  public static T instance
  {
    get
    {
      if ( _instance == null )
      {
        _instance = (T)FindObjectOfType(typeof(T));
      }

      return _instance;
    }
  }

  public static bool IsInstanceEmpty()
  {
    return _instance == null;
  }

  protected bool _isRedy = false;

  public bool isRedy
  {
    get
    {
      return _isRedy;
    }
  }

  void Awake ()
	{
    if ( _instance == null )
    {
      _instance = (T)FindObjectOfType(typeof(T));
    }
  }
}
