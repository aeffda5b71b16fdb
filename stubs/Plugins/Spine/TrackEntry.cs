// Stand-in for the Spine runtime's TrackEntry: one animation playing or queued on a track.
namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry next;
        internal float time;
        internal float delay;
        internal float endTime;

        public Animation Animation { get; internal set; }

        public bool Loop { get; set; }
    }
}
