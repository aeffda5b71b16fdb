// Stand-in for the Spine runtime's Skeleton: the posed instance of a skeleton's data; no bones are posed.
namespace Spine
{
    public class Skeleton
    {
        public SkeletonData data;

        public Skeleton(SkeletonData data)
        {
            this.data = data;
        }
    }
}
