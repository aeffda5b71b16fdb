// Stand-in for the Spine runtime's SkeletonRenderer: builds the skeleton from its data asset; draws nothing.
using Spine;
using UnityEngine;

public class SkeletonRenderer : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;

    public Skeleton skeleton;

    protected bool valid { get { return skeleton != null; } }

    public virtual void Reset()
    {
        skeleton = null;
        if (skeletonDataAsset == null) return;
        SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
        if (data == null) return;
        skeleton = new Skeleton(data);
    }
}
