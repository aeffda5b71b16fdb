// Stand-in for the Standard Assets' BlurOptimized camera effect: nothing is drawn here; it keeps its blur size.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
        public float blurSize = 3.0f;
    }
}
