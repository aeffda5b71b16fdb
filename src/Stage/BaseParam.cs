/*
 * Derives from Cute.PostParams and adds only a parameterless constructor.
 */
using UnityEngine;

namespace Stage
{
    public class BaseParam : Cute.PostParams
    {
        public BaseParam() :
            base()
        {

        }
    }
}
