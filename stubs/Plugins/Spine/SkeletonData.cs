// Stand-in for the Spine runtime's SkeletonData (as the game's runtime has it): animations by name and the event kinds.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        public string name;
        public Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        public List<EventData> events = new List<EventData>();

        public bool IsAnimation(string animationName)
        {
            return animationName != null && animations.ContainsKey(animationName);
        }

        public Animation FindAnimation(string animationName)
        {
            Animation animation;
            return animationName != null && animations.TryGetValue(animationName, out animation) ? animation : null;
        }
    }
}
