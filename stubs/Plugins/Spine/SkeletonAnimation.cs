// Stand-in for the Spine runtime's SkeletonAnimation: a skeleton with an animation state, played each frame; setting AnimationName plays it on track 0.
using UnityEngine;

public class SkeletonAnimation : SkeletonRenderer
{
    public bool loop;

    public Spine.AnimationState state;

    [SerializeField]
    private string _animationName;

    public string AnimationName
    {
        get
        {
            if (state == null) return _animationName;
            Spine.TrackEntry entry = state.GetCurrent(0);
            return entry == null ? null : entry.Animation.Name;
        }
        set
        {
            if (state == null)
            {
                _animationName = value;
                return;
            }
            if (AnimationName == value) return;
            _animationName = value;
            if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
            else state.SetAnimation(0, value, loop);
        }
    }

    public override void Reset()
    {
        base.Reset();
        state = null;
        if (!valid) return;
        state = new Spine.AnimationState(new Spine.AnimationStateData(skeleton.data));
        if (!string.IsNullOrEmpty(_animationName)) state.SetAnimation(0, _animationName, loop);
    }

    public virtual void Update()
    {
        Update(Time.deltaTime);
    }

    public virtual void Update(float deltaTime)
    {
        if (state == null) return;
        state.Update(deltaTime);
    }
}
