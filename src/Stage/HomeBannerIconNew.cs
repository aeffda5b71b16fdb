/*
 * Unity component whose Awake, Start and OnDrag hooks are all empty, so it adds no behaviour.
 */
using UnityEngine;

namespace Stage
{
    public class HomeBannerIconNew : MonoBehaviour
    {
        private void Awake()
        {

        }

        // Use this for initialization
        void Start()
        {

        }

        private void OnDrag()
        {

        }
    }
}
