// Stand-in for the flash-animation runtime's FlButton: a button made of a motion and a hit area; keeps its actions and enabled state. With no touch input it is never pressed.
using System;
using UnityEngine;

namespace MELVEFEN.Main.Utility
{
    public class FlButton
    {
        public enum ButtonTypes
        {
            OutOn,
        }

        private readonly FlMotion m_motion;
        private readonly FlObject m_hitArea;
        private bool m_enable = true;

        public Action ActionDownInStart;
        public Action ActionDownInEnd;
        public Action ActionDownOutStartOn;
        public Action ActionDownOutStartOff;
        public Action ActionLongDownLoopStart;

        public FlButton(FlRoot root, GameObject parent, Camera camera, string motionPath, string hitAreaPath, ButtonTypes type)
        {
            m_motion = FlUtility.FindUI<FlMotion>(root, parent, motionPath, false);
            m_hitArea = FlUtility.FindUI<FlObject>(root, parent, hitAreaPath, false);
        }

        public FlMotion Motion { get { return m_motion; } }

        public FlObject HitAreaObject { get { return m_hitArea; } }

        public bool Enable { get { return m_enable; } }

        public void SetEnable(bool enable)
        {
            m_enable = enable;
        }

        // Returns the button to its unpressed state; it is never pressed here.
        public void Reset()
        {
        }
    }
}
