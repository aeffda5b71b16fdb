/*
 * A minimal manager that registers itself in Toolbox on Awake and has an empty Hello method.
 */
using UnityEngine;


namespace Cute
{
    /// <summary>
    /// サンプルマネージャー
    /// 作業の参考にどうぞ
    /// </summary>
    public class SampleManager : MonoBehaviour, IManager
    {
        void Awake()
        {
            Toolbox.SampleManager = this;
        }

        void OnDestroy()
        {
        }

        public void Hello()
        {
        }
    }
}
