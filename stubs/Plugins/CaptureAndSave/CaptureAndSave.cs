// Stand-in for the CaptureAndSave asset's component: there is no screen or photo album here, so a capture saves nothing.
using UnityEngine;

namespace CaptureAndSaveLib
{
    public class CaptureAndSave : MonoBehaviour
    {
        public void CaptureAndSaveToAlbum(int x, int y, int width, int height)
        {
        }
    }
}
