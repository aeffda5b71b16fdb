// Stand-in for NGUI's helpers (NGUITools, NGUIText): adding and removing children, lookups up the tree, and the small
// layout sums that the grid and the scroll view share.
using UnityEngine;

public static class NGUIText
{
    public enum Alignment
    {
        Left,
        Center,
    }
}

public static class NGUITools
{
    public static Vector2 screenSize
    {
        get { return new Vector2(Screen.width, Screen.height); }
    }

    internal static bool GetActive(Behaviour behaviour)
    {
        return behaviour != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
    }

    internal static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    // A new empty object under the parent.
    public static GameObject AddChild(GameObject parent)
    {
        return PutUnder(parent, new GameObject());
    }

    // A copy of the prefab under the parent (named as the engine names copies).
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return PutUnder(parent, Object.Instantiate(prefab));
    }

    // The child sits at the parent's origin, unturned and at scale 1, on the parent's layer.
    private static GameObject PutUnder(GameObject parent, GameObject child)
    {
        if (parent == null || child == null) return child;
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.identity;
        child.transform.localScale = Vector3.one;
        child.layer = parent.layer;
        return child;
    }

    // The children leave the parent at once and are destroyed at the end of the frame.
    public static void DestroyChildren(Transform parent)
    {
        while (parent.childCount > 0)
        {
            Transform child = parent.GetChild(0);
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }

    // The component on the object or the nearest of its parents that has one.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T found = t.GetComponent<T>();
            if (found != null) return found;
        }
        return null;
    }

    // Where the pivot lies on a widget: 0 at the left or bottom edge, 1 at the right or top edge.
    internal static Vector2 PivotShare(UIWidget.Pivot pivot)
    {
        switch (pivot)
        {
            case UIWidget.Pivot.TopLeft: return new Vector2(0f, 1f);
            case UIWidget.Pivot.Top: return new Vector2(0.5f, 1f);
            case UIWidget.Pivot.Left: return new Vector2(0f, 0.5f);
            case UIWidget.Pivot.BottomLeft: return new Vector2(0f, 0f);
            case UIWidget.Pivot.Bottom: return new Vector2(0.5f, 0f);
            default: return new Vector2(0.5f, 0.5f);
        }
    }

    // The rectangle that holds the active widgets under the content, in the space's local units. False when there is none.
    internal static bool WidgetArea(Transform space, Transform content, out Vector2 min, out Vector2 max)
    {
        min = new Vector2(float.MaxValue, float.MaxValue);
        max = new Vector2(float.MinValue, float.MinValue);
        foreach (UIWidget widget in content.GetComponentsInChildren<UIWidget>(false))
        {
            Vector2 share = PivotShare(widget.pivot);
            float left = -share.x * widget.width;
            float bottom = -share.y * widget.height;
            foreach (Vector3 corner in new[] { new Vector3(left, bottom, 0f), new Vector3(left + widget.width, bottom + widget.height, 0f) })
            {
                Vector3 p = space.InverseTransformPoint(widget.transform.TransformPoint(corner));
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }
        return min.x <= max.x;
    }

    // How far content spanning min..max must move so that, on each axis, it lies within the area when it is smaller
    // than the area, and covers the area when it is larger.
    internal static Vector3 IntoArea(Vector2 min, Vector2 max, Vector2 areaMin, Vector2 areaMax)
    {
        return new Vector3(IntoSpan(min.x, max.x, areaMin.x, areaMax.x), IntoSpan(min.y, max.y, areaMin.y, areaMax.y), 0f);
    }

    private static float IntoSpan(float low, float high, float areaLow, float areaHigh)
    {
        bool fits = high - low <= areaHigh - areaLow;
        if (fits ? low < areaLow : low > areaLow) return areaLow - low;
        if (fits ? high > areaHigh : high < areaHigh) return areaHigh - high;
        return 0f;
    }
}
