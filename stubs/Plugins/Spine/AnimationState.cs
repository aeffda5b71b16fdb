// Stand-in for the Spine runtime's AnimationState: plays animations on tracks by time, raising Start and End as the runtime does; nothing is posed and no keyed events are read.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);

        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

        public event StartEndDelegate Start;

        public event StartEndDelegate End;

        public event EventDelegate Event;

        private readonly AnimationStateData m_data;
        private readonly List<TrackEntry> m_tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            m_data = data;
        }

        public AnimationStateData Data { get { return m_data; } }

        // Time passes on each track. A queued entry starts once the current one has played its
        // delay; a current entry that does not loop ends at its end time.
        public void Update(float delta)
        {
            for (int i = 0; i < m_tracks.Count; i++)
            {
                TrackEntry current = m_tracks[i];
                if (current == null) continue;
                current.time += delta;
                TrackEntry next = current.next;
                if (next != null)
                {
                    if (current.time >= next.delay) SetCurrent(i, next);
                }
                else if (!current.Loop && current.time >= current.endTime)
                {
                    ClearTrack(i);
                }
            }
        }

        public void ClearTracks()
        {
            for (int i = 0; i < m_tracks.Count; i++) ClearTrack(i);
            m_tracks.Clear();
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex >= m_tracks.Count) return;
            TrackEntry current = m_tracks[trackIndex];
            if (current == null) return;
            m_tracks[trackIndex] = null;
            if (End != null) End(this, trackIndex);
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
        }

        // Replaces what the track plays: the entry it had ends, the new one starts.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = NewEntry(animationName, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        // Queues an animation after the last one on the track. A delay of 0 or less counts from
        // the end of the entry before it.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry entry = NewEntry(animationName, loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                entry.delay = 0f;
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null) last = last.next;
            if (delay <= 0f) delay += last.endTime;
            entry.delay = delay;
            last.next = entry;
            return entry;
        }

        // An animation the skeleton data does not have is played as an empty one of length 0.
        private TrackEntry NewEntry(string animationName, bool loop)
        {
            Animation animation = m_data.skeletonData == null ? null : m_data.skeletonData.FindAnimation(animationName);
            if (animation == null) animation = new Animation(animationName, 0f);
            var entry = new TrackEntry();
            entry.Animation = animation;
            entry.Loop = loop;
            entry.endTime = animation.Duration;
            return entry;
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (m_tracks.Count <= trackIndex) m_tracks.Add(null);
            TrackEntry current = m_tracks[trackIndex];
            if (current != null)
            {
                current.next = null;
                if (End != null) End(this, trackIndex);
            }
            m_tracks[trackIndex] = entry;
            if (Start != null) Start(this, trackIndex);
        }
    }
}
