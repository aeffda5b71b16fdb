// Stand-in for NGUI's scrolling (UIScrollView, UIDragScrollView, UIDragObject, SpringPanel, UIWrapContent): the content
// is shown through its panel's clipped area, which the scroll view moves; no touch or wheel input is read.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum DragEffect
    {
        Momentum,
        MomentumAndSpring,
    }

    public enum ShowCondition
    {
        Always,
    }

    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public UIProgressBar verticalScrollBar;
    public ShowCondition showScrollBars;
    // The side of the content that ResetPosition shows.
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    // Kept for the game; nothing is thrown by a drag here.
    public Vector3 currentMomentum;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    // A drag needs touch input, which is not read here.
    public bool isDragging { get { return false; } }

    public void DisableSpring()
    {
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring != null) spring.enabled = false;
    }

    // Shows the part of the content at the given shares of its overhang: x from its left edge (0) to its right (1), y
    // from its top (0) to its bottom (1). The scroll bars follow the view, so updateScrollbars changes nothing here.
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        Vector2 min, max;
        if (panel == null || !NGUITools.WidgetArea(transform, transform, out min, out max)) return;
        DisableSpring();
        Vector4 view = panel.finalClipRegion;
        float centreX = Mathf.Lerp(min.x + view.z / 2f, max.x - view.z / 2f, x);
        float centreY = Mathf.Lerp(max.y - view.w / 2f, min.y + view.w / 2f, y);
        MoveRelative(new Vector3(view.x - centreX, view.y - centreY, 0f));
    }

    public void ResetPosition()
    {
        Vector2 side = NGUITools.PivotShare(contentPivot);
        SetDragAmount(side.x, 1f - side.y, false);
    }

    // Shows the content where the vertical scroll bar's value says.
    public void UpdatePosition()
    {
        if (verticalScrollBar != null) SetDragAmount(NGUITools.PivotShare(contentPivot).x, verticalScrollBar.value, false);
    }

    // Moves the content; the clipped area moves the other way, so the view stays where it is on the screen.
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        panel.clipOffset -= new Vector2(relative.x, relative.y);
    }

    // Brings content that has left the clipped area back: with a spring unless instant or the drag effect has none.
    // False when it was in place.
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        Vector2 min, max;
        if (panel == null || !NGUITools.WidgetArea(transform, transform, out min, out max)) return false;
        Vector3 offset = panel.OffsetIntoView(min, max);
        if (!horizontal) offset.x = 0f;
        if (!vertical) offset.y = 0f;
        if (offset.sqrMagnitude < 0.1f) return false;
        if (!instant && dragEffect == DragEffect.MomentumAndSpring) SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
        else
        {
            MoveRelative(offset);
            currentMomentum = Vector3.zero;
        }
        return true;
    }

    // A touch on the content stops its spring.
    public void Press(bool pressed)
    {
        if (pressed) DisableSpring();
    }

    // The wheel stops the spring, as a touch does; the content is not thrown.
    public void Scroll(float delta)
    {
        DisableSpring();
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

// Moves its panel's object towards the target a little each frame (the clipped area the other way), then calls onFinished.
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    // The spring whose onFinished is being called.
    public static SpringPanel current;

    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;

    private void Update()
    {
        Vector3 from = transform.localPosition;
        Vector3 to = Vector3.Lerp(from, target, 1f - (float)System.Math.Exp(-strength * Time.unscaledDeltaTime));
        bool arrived = (to - target).sqrMagnitude < 0.01f;
        if (arrived) to = target;
        transform.localPosition = to;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset -= new Vector2(to.x - from.x, to.y - from.y);
        if (!arrived) return;
        enabled = false;
        if (onFinished == null) return;
        current = this;
        onFinished();
        current = null;
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel spring = go.GetComponent<SpringPanel>();
        if (spring == null) spring = go.AddComponent<SpringPanel>();
        spring.target = pos;
        spring.strength = strength;
        spring.onFinished = null;
        spring.enabled = true;
        return spring;
    }
}

// Keeps a few rows under a scroll view's panel and moves a row that scrolls out at one end to the other end, as the
// next row of the list. Rows go downwards, itemSize apart; a row's index is its place counted downwards as 0, -1, -2...
// Rows move only within minIndex..maxIndex, unless both are equal.
public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    public int itemSize = 100;
    public int minIndex;
    public int maxIndex;
    public OnInitializeItem onInitializeItem;

    private void Start()
    {
        SortBasedOnScrollMovement();
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel != null) panel.onClipMove = moved => WrapContent();
    }

    // Puts the rows in their order from index 0 downwards and fills each.
    public void SortBasedOnScrollMovement()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localPosition = new Vector3(0f, -i * itemSize, 0f);
            Fill(i);
        }
    }

    // Moves each row that is more than half the rows' span from the view's centre to the other end.
    public void WrapContent()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel == null) return;
        Vector3[] corners = panel.worldCorners;
        float centre = (transform.InverseTransformPoint(corners[0]).y + transform.InverseTransformPoint(corners[2]).y) / 2f;
        float span = itemSize * transform.childCount;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform row = transform.GetChild(i);
            Vector3 position = row.localPosition;
            float distance = position.y - centre;
            if (Mathf.Abs(distance) <= span / 2f) continue;
            position.y -= Mathf.Sign(distance) * span;
            int index = Mathf.RoundToInt(position.y / itemSize);
            if (minIndex != maxIndex && (index < minIndex || index > maxIndex)) continue;
            row.localPosition = position;
            Fill(i);
        }
    }

    // The game's addition: wraps at once, as after a jump of the scroll view.
    public void WrapContentDirect() { WrapContent(); }

    private void Fill(int i)
    {
        Transform row = transform.GetChild(i);
        if (onInitializeItem != null) onInitializeItem(row.gameObject, i, Mathf.RoundToInt(row.localPosition.y / itemSize));
    }
}
