// Stand-in for the flash-animation runtime's FlBase: one object of an animation tree, wrapping its GameObject; keeps colour, sort offset and visibility, draws nothing.
using UnityEngine;

namespace MELVEFEN.Main
{
    public class FlBase
    {
        private FlRoot m_root;
        private GameObject m_gameObject;
        private int m_sortOffset;

        public Color _currentColor = Color.white;

        internal void Bind(FlRoot root, GameObject gameObject)
        {
            m_root = root;
            m_gameObject = gameObject;
        }

        public FlRoot Root { get { return m_root; } }

        public GameObject GameObject { get { return m_gameObject; } }

        public Transform Transform { get { return m_gameObject.transform; } }

        public int SortOffset { get { return m_sortOffset; } }

        public void SetSortOffset(int sortOffset)
        {
            m_sortOffset = sortOffset;
        }

        public void SetVisible(bool visible)
        {
        }

        public void SetMultiplyColor(Color color)
        {
            _currentColor = color;
        }

        public void SetMultiplyAlpha(float alpha)
        {
            _currentColor.a = alpha;
        }

        // With recursive set, the motions below this object (those already looked up) get the
        // speed too.
        public virtual void SetMotionSpeed(float speed, bool recursive = false)
        {
            if (!recursive || m_root == null) return;
            foreach (FlMotion motion in m_root.MotionsBelow(m_gameObject)) motion.SetMotionSpeed(speed, false);
        }
    }
}
