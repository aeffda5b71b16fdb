// Stand-in for the Spine runtime's Event: one raised event and its string value.
namespace Spine
{
    public class Event
    {
        private readonly EventData m_data;

        public Event(EventData data)
        {
            m_data = data;
        }

        public EventData Data { get { return m_data; } }

        public string String { get; set; }
    }
}
