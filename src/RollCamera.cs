/*
 * Orbits and zooms a child camera by dragging. Update runs a three-state machine: state 0 waits
 * for a mouse press or touch start and records the start point. State 1, on every frame until
 * release, rotates this object about its Y axis and moves the camera's local Z by the offset from
 * that start point. State 2 returns to 0 on the next frame. Because the offset is measured from
 * the press point rather than the previous frame, holding still away from the start keeps turning
 * and zooming.
 */
using UnityEngine;

public class RollCamera : MonoBehaviour
{
    public Camera _camera;

    Transform _tm;
    Vector3 _tmpRotate;
    Vector3 _startPos;
    Vector2 _touchPos;

    int _state;
    float _mouseRate = 0.01f;
    float _zoomRate = 0.001f;

    void Start()
    {
        // Replaces any inspector value with the child named "CameraRoll"; Start throws if that
        // child or its Camera is missing.
        _camera = transform.FindChild("CameraRoll").GetComponent<Camera>();
        _tm = transform;

        _tmpRotate = Vector3.zero;
    }

    void Update()
    {
        if (_camera == null || !_camera.enabled)
            return;

        // Writes into the shared _tmpRotate, which is reused both as a rotation in degrees and as
        // a local position.
        System.Action<float, float, float> setRotateAction = (float x, float y, float z) =>
        {
            _tmpRotate.x = x;
            _tmpRotate.y = y;
            _tmpRotate.z = z;
        };


        switch (_state)
        {
            case 0:
                if (Input.GetMouseButtonDown(0) ||
                     Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    _startPos = Input.mousePosition;

                    // TouchPanelのタッチの場合
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        _touchPos = Input.GetTouch(0).position;
                    }

                    _state++;
                }
                break;

            case 1:
                Vector3 pos = Input.mousePosition - _startPos;
                // For example, a drag 100 pixels to the right rotates 1 degree about Y on every
                // frame while the drag is held.
                setRotateAction(0f, pos.x * _mouseRate, 0f);
                _tm.Rotate(_tmpRotate);

                // For example, a drag 200 pixels upward adds 0.2 to local Z each frame, and the
                // result is clamped to the range 0.1 to 20.
                float newZ = Mathf.Clamp(_camera.transform.localPosition.z + pos.y * _zoomRate, 0.1f, 20f);
                setRotateAction(_camera.transform.localPosition.x, _camera.transform.localPosition.y, newZ);
                _camera.transform.localPosition = _tmpRotate;

                // TouchPanelのタッチの場合
                if (Application.platform == RuntimePlatform.Android)
                {
                    // On Android the touch offset is applied as well, after the mouse offset and
                    // with the same rates.
                    pos = Input.GetTouch(0).position - _touchPos;
                    setRotateAction(0f, pos.x * _mouseRate, 0f);
                    _tm.Rotate(_tmpRotate);

                    newZ = Mathf.Clamp(_camera.transform.localPosition.z + pos.y * _zoomRate, 0.1f, 20f);
                    setRotateAction(_camera.transform.localPosition.x, _camera.transform.localPosition.y, newZ);
                    _camera.transform.localPosition = _tmpRotate;
                }

                if (Input.GetMouseButtonUp(0))
                {
                    _state++;
                }
                else if (Input.touchCount > 0)
                {
                    // Touch Ended or Canceled moves to state 2, the same as releasing the mouse
                    // button.
                    if (Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                    {
                        _state++;
                    }
                }
                break;
            case 2:
                _state = 0;
                break;
        }
    }
}
