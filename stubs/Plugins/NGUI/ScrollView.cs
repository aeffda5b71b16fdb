// Stand-in for NGUI's scrolling (UIScrollView, UIDragScrollView, UIDragObject, SpringPanel, UIWrapContent): content placement against the panel's clip region; no touch input.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom,
    }

    public enum DragEffect
    {
        None,
        Momentum,
        MomentumAndSpring,
    }

    public enum ShowCondition
    {
        Always,
        OnlyIfNeeded,
        WhenDragging,
    }

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public UIProgressBar verticalScrollBar;
    public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

    protected Vector3 mMomentum = Vector3.zero;
    protected float mScroll = 0f;
    protected bool mPressed = false;
    protected bool mDragStarted = false;
    private UIPanel mPanel;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    public bool isDragging { get { return mPressed && mDragStarted; } }

    public Vector3 currentMomentum
    {
        get { return mMomentum; }
        set { mMomentum = value; }
    }

    private bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
    }

    private bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
    }

    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    // Moves the content so the given fraction of it (0 = left/top, 1 = right/bottom) faces the clipped area.
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        if (panel == null) return;
        DisableSpring();
        NGUITools.Box b = NGUITools.CalculateRelativeWidgetBounds(transform, transform, false);
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 clip = panel.finalClipRegion;
        float hx = clip.z * 0.5f;
        float hy = clip.w * 0.5f;
        float left = b.min.x + hx;
        float right = b.max.x - hx;
        float bottom = b.min.y + hy;
        float top = b.max.y - hy;
        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);
        if (!updateScrollbars)
        {
            Vector3 pos = transform.localPosition;
            if (canMoveHorizontally) pos.x += clip.x - ox;
            if (canMoveVertically) pos.y += clip.y - oy;
            transform.localPosition = pos;
        }
        if (canMoveHorizontally) clip.x = ox;
        if (canMoveVertically) clip.y = oy;
        Vector4 cr = panel.baseClipRegion;
        panel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
    }

    public void ResetPosition()
    {
        if (!NGUITools.GetActive(this)) return;
        Vector2 pv = NGUITools.GetPivotOffset(contentPivot);
        SetDragAmount(pv.x, 1f - pv.y, false);
        SetDragAmount(pv.x, 1f - pv.y, true);
    }

    // Places the content where the scroll bar's value says.
    public void UpdatePosition()
    {
        if (verticalScrollBar == null) return;
        Vector2 pv = NGUITools.GetPivotOffset(contentPivot);
        SetDragAmount(pv.x, verticalScrollBar.value, false);
    }

    public virtual void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        Vector2 co = panel.clipOffset;
        co.x -= relative.x;
        co.y -= relative.y;
        panel.clipOffset = co;
    }

    // Brings content that has left the clipped area back inside it, at once or with a spring.
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        if (panel == null) return false;
        NGUITools.Box b = NGUITools.CalculateRelativeWidgetBounds(transform, transform, false);
        Vector3 constraint = panel.CalculateConstrainOffset(b.min, b.max);
        if (!horizontal) constraint.x = 0f;
        if (!vertical) constraint.y = 0f;
        if (constraint.sqrMagnitude <= 0.1f) return false;
        if (!instant && dragEffect == DragEffect.MomentumAndSpring)
        {
            Vector3 pos = transform.localPosition + constraint;
            pos.x = Mathf.Round(pos.x);
            pos.y = Mathf.Round(pos.y);
            SpringPanel.Begin(panel.gameObject, pos, 13f).strength = 8f;
        }
        else
        {
            MoveRelative(constraint);
            if (Mathf.Abs(constraint.x) > 0.01f) mMomentum.x = 0f;
            if (Mathf.Abs(constraint.y) > 0.01f) mMomentum.y = 0f;
            mScroll = 0f;
        }
        return true;
    }

    public void Press(bool pressed)
    {
        if (enabled && NGUITools.GetActive(gameObject))
        {
            mPressed = pressed;
            if (!pressed) mDragStarted = false;
            if (pressed) DisableSpring();
        }
    }

    public void Scroll(float delta)
    {
        if (enabled && NGUITools.GetActive(gameObject))
        {
            DisableSpring();
            if (Mathf.Sign(mScroll) != Mathf.Sign(delta)) mScroll *= 0.5f;
            mScroll += delta;
        }
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UIDragObject : MonoBehaviour
{
    public UIRect panelRegion;
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public static SpringPanel current;

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    // Moves the panel towards the target each frame, shifting the clip offset with it, and reports the arrival.
    private void Update()
    {
        UIPanel panel = GetComponent<UIPanel>();
        Transform trans = transform;
        Vector3 before = trans.localPosition;
        Vector3 after = NGUITools.SpringLerp(before, target, strength, Time.unscaledDeltaTime);
        bool trigger = false;
        if ((after - target).sqrMagnitude < 0.01f)
        {
            after = target;
            enabled = false;
            trigger = true;
        }
        trans.localPosition = after;
        if (panel != null)
        {
            Vector3 offset = after - before;
            Vector2 cr = panel.clipOffset;
            cr.x -= offset.x;
            cr.y -= offset.y;
            panel.clipOffset = cr;
        }
        if (trigger && onFinished != null)
        {
            current = this;
            onFinished();
            current = null;
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public bool cullContent = true;
    public int minIndex = 0;
    public int maxIndex = 0;
    public OnInitializeItem onInitializeItem;

    protected Transform mTrans;
    protected UIPanel mPanel;
    protected UIScrollView mScroll;
    protected bool mHorizontal = false;
    protected bool mFirstTime = true;
    protected List<Transform> mChildren = new List<Transform>();

    protected virtual void Start()
    {
        SortBasedOnScrollMovement();
        WrapContent();
        if (mScroll != null) mScroll.GetComponent<UIPanel>().onClipMove = OnMove;
        mFirstTime = false;
    }

    protected virtual void OnMove(UIPanel panel) { WrapContent(); }

    // Lays the children out in a row or column, one item size apart, and initialises each.
    public void SortBasedOnScrollMovement()
    {
        if (!CacheScrollView()) return;
        mChildren.Clear();
        for (int i = 0; i < mTrans.childCount; ++i) mChildren.Add(mTrans.GetChild(i));
        if (mHorizontal) mChildren.Sort(UIGrid.SortHorizontal);
        else mChildren.Sort(UIGrid.SortVertical);
        ResetChildPositions();
    }

    protected bool CacheScrollView()
    {
        mTrans = transform;
        mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
        if (mScroll == null) return false;
        if (mScroll.movement == UIScrollView.Movement.Horizontal) mHorizontal = true;
        else if (mScroll.movement == UIScrollView.Movement.Vertical) mHorizontal = false;
        else return false;
        return true;
    }

    protected virtual void ResetChildPositions()
    {
        for (int i = 0, imax = mChildren.Count; i < imax; ++i)
        {
            Transform t = mChildren[i];
            t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            UpdateItem(t, i);
        }
    }

    // Moves the children that left the visible area to its other side, within minIndex..maxIndex, and re-initialises them.
    public virtual void WrapContent()
    {
        if (mPanel == null || mScroll == null) return;
        float extents = itemSize * mChildren.Count * 0.5f;
        Vector3[] corners = mPanel.worldCorners;
        for (int i = 0; i < 4; ++i) corners[i] = mTrans.InverseTransformPoint(corners[i]);
        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        bool allWithinRange = true;
        float ext2 = extents * 2f;
        int axis = mHorizontal ? 0 : 1;
        float min = corners[0][axis] - itemSize;
        float max = corners[2][axis] + itemSize;
        for (int i = 0, imax = mChildren.Count; i < imax; ++i)
        {
            Transform t = mChildren[i];
            float distance = t.localPosition[axis] - center[axis];
            if (distance < -extents || distance > extents)
            {
                Vector3 pos = t.localPosition;
                pos[axis] += distance < -extents ? ext2 : -ext2;
                distance = pos[axis] - center[axis];
                int realIndex = Mathf.RoundToInt(pos[axis] / itemSize);
                if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
                {
                    t.localPosition = pos;
                    UpdateItem(t, i);
                }
                else allWithinRange = false;
            }
            else if (mFirstTime) UpdateItem(t, i);
            if (cullContent)
            {
                distance += (mHorizontal ? mPanel.clipOffset.x : mPanel.clipOffset.y) - mTrans.localPosition[axis];
                NGUITools.SetActive(t.gameObject, distance > min && distance < max, false);
            }
        }
        mScroll.restrictWithinPanel = !allWithinRange;
    }

    // The game's addition: wraps the content at once, as after a jump of the scroll view.
    public void WrapContentDirect() { WrapContent(); }

    protected virtual void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem == null) return;
        int realIndex = mScroll.movement == UIScrollView.Movement.Vertical
            ? Mathf.RoundToInt(item.localPosition.y / itemSize)
            : Mathf.RoundToInt(item.localPosition.x / itemSize);
        onInitializeItem(item.gameObject, index, realIndex);
    }
}
