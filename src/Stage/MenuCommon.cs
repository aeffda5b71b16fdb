/*
 * Declares an empty MonoBehaviour in Stage with no fields or behaviour.
 */
using UnityEngine;

namespace Stage
{
    public class MenuCommon : MonoBehaviour
    {
    }
}
