// Stand-in for 2D Toolkit's tk2dCameraAnchor: an object pinned to a screen position; only its transform is used.
using UnityEngine;

public class tk2dCameraAnchor : MonoBehaviour
{
}
