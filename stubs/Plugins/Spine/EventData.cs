// Stand-in for the Spine runtime's EventData: the kind of event a skeleton can raise, by name.
namespace Spine
{
    public class EventData
    {
        public string name;

        public EventData(string name)
        {
            this.name = name;
        }
    }
}
