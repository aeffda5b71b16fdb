// Stand-in for 2D Toolkit's tk2dCamera: gives the camera it sits on.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public Camera ScreenCamera
    {
        get { return GetComponent<Camera>(); }
    }
}
