// Stand-in for the Spine runtime's Animation: a name and a length; no timelines are read.
namespace Spine
{
    public class Animation
    {
        private readonly string m_name;
        private readonly float m_duration;

        public Animation(string name, float duration)
        {
            m_name = name;
            m_duration = duration;
        }

        public string Name { get { return m_name; } }

        public float Duration { get { return m_duration; } }
    }
}
