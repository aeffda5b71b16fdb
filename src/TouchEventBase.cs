/*
 * Base component that subscribes its virtual handlers to the TouchEventManager singleton's
 * UI-camera and world-camera events, so a subclass overrides only the handlers it needs.
 * Subscriptions last until the matching Remove call, and until then the manager's events keep a
 * reference to this component.
 */
using UnityEngine;

public class TouchEventBase : MonoBehaviour
{
 /// <summary>
 /// Each call adds one more subscription, so calling it twice makes every handler run twice per
 /// touch.
 /// </summary>
 protected virtual void AddTouchEvent3DUI()
 {
 SingletonMonoBehaviour<TouchEventManager>.instance._eventTouch3DUI += this.OnTouch3DUI;
 SingletonMonoBehaviour<TouchEventManager>.instance._eventTouchDown3DUI += this.OnTouchDown3DUI;
 SingletonMonoBehaviour<TouchEventManager>.instance._eventTouchUp3DUI += this.OnTouchUp3DUI;
 }

 protected virtual void AddTouchEvent3D()
 {
 SingletonMonoBehaviour<TouchEventManager>.instance._eventTouch3D += this.OnTouch3D;
 SingletonMonoBehaviour<TouchEventManager>.instance._eventTouchDown3D += this.OnTouchDown3D;
 SingletonMonoBehaviour<TouchEventManager>.instance._eventTouchUp3D += this.OnTouchUp3D;
 }

 /// <summary>
 /// Removing a handler that is not subscribed does nothing, so this has no effect if Add was never
 /// called.
 /// </summary>
 protected virtual void RemoveTouchEvent3DUI()
 {
 SingletonMonoBehaviour<TouchEventManager>.instance._eventTouch3DUI -= this.OnTouch3DUI;
 SingletonMonoBehaviour<TouchEventManager>.instance._eventTouchDown3DUI -= this.OnTouchDown3DUI;
 SingletonMonoBehaviour<TouchEventManager>.instance._eventTouchUp3DUI -= this.OnTouchUp3DUI;
 }

 protected virtual void RemoveTouchEvent3D()
 {
 SingletonMonoBehaviour<TouchEventManager>.instance._eventTouch3D -= this.OnTouch3D;
 SingletonMonoBehaviour<TouchEventManager>.instance._eventTouchDown3D -= this.OnTouchDown3D;
 SingletonMonoBehaviour<TouchEventManager>.instance._eventTouchUp3D -= this.OnTouchUp3D;
 }

 /// <summary>
 /// Empty defaults let a subclass override only the events it uses. The collider argument is what the
 /// manager's ray hit, or null when it hit nothing.
 /// </summary>
 protected virtual void OnTouch3DUI(Collider collider, TouchParam param)
 {}

 protected virtual void OnTouchDown3DUI(Collider collider, TouchParam param)
 {}

 protected virtual void OnTouchUp3DUI(Collider collider, TouchParam param)
 {}

 /// <summary>
 /// World events: the manager raycasts these through its 3D camera, not the UI camera.
 /// </summary>
 protected virtual void OnTouch3D(Collider collider, TouchParam param)
 {}

 protected virtual void OnTouchDown3D(Collider collider, TouchParam param)
 {}

 protected virtual void OnTouchUp3D(Collider collider, TouchParam param)
 {}
}
