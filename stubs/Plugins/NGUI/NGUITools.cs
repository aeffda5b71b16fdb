// Stand-in for NGUI's helpers (NGUITools, NGUIText, and the bits of NGUIMath they use): children, activation, lookups and layout maths.
using System.Collections.Generic;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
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

    internal static bool GetActive(Behaviour mb)
    {
        return mb && mb.enabled && mb.gameObject.activeInHierarchy;
    }

    internal static bool GetActive(GameObject go)
    {
        return go && go.activeInHierarchy;
    }

    // A new empty object under the parent, on the parent's layer.
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // A copy of the prefab under the parent, at the parent's origin with unit scale; it keeps the "(Clone)" name.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void DestroyChildren(this Transform t)
    {
        while (t.childCount != 0)
        {
            Transform child = t.GetChild(0);
            child.parent = null;
            Object.Destroy(child.gameObject);
        }
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        T comp = go.GetComponent<T>();
        for (Transform t = go.transform.parent; t != null && comp == null; t = t.parent) comp = t.gameObject.GetComponent<T>();
        return comp;
    }

    public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }

    // Activating in compatibility mode also activates the children when none of them is active.
    public static void SetActive(GameObject go, bool state, bool compatibilityMode)
    {
        if (!go) return;
        if (state) Activate(go.transform, compatibilityMode);
        else go.SetActive(false);
    }

    private static void Activate(Transform t, bool compatibilityMode)
    {
        t.gameObject.SetActive(true);
        if (!compatibilityMode) return;
        for (int i = 0, imax = t.childCount; i < imax; ++i)
            if (t.GetChild(i).gameObject.activeSelf) return;
        for (int i = 0, imax = t.childCount; i < imax; ++i) Activate(t.GetChild(i), true);
    }

    // A box of minimum and maximum corners; the empty box sits at the origin, as the engine's Bounds does.
    internal struct Box
    {
        public Vector3 min;
        public Vector3 max;

        public Vector3 center { get { return (min + max) * 0.5f; } }
        public Vector3 size { get { return max - min; } }
        public Vector3 extents { get { return (max - min) * 0.5f; } }

        public void Encapsulate(Vector3 point)
        {
            min = Vector3.Min(min, point);
            max = Vector3.Max(max, point);
        }

        public void Encapsulate(Box b)
        {
            Encapsulate(b.min);
            Encapsulate(b.max);
        }
    }

    // (0,0) for bottom left to (1,1) for top right.
    internal static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        int p = (int)pv;
        return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
    }

    // The bounds of the enabled widgets under content, in relativeTo's local space.
    internal static Box CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
    {
        bool isSet = false;
        Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        if (content != null && relativeTo != null) AddWidgetBounds(relativeTo, content, considerInactive, ref vMin, ref vMax, ref isSet);
        Box b = new Box();
        if (isSet)
        {
            b.min = vMin;
            b.max = vMax;
        }
        return b;
    }

    private static void AddWidgetBounds(Transform relativeTo, Transform content, bool considerInactive, ref Vector3 vMin, ref Vector3 vMax, ref bool isSet)
    {
        if (!considerInactive && !GetActive(content.gameObject)) return;
        UIWidget w = content.GetComponent<UIWidget>();
        if (w != null && w.enabled)
        {
            Vector2 offset = GetPivotOffset(w.pivot);
            float x0 = -offset.x * w.width;
            float y0 = -offset.y * w.height;
            float x1 = x0 + w.width;
            float y1 = y0 + w.height;
            Transform wt = w.transform;
            Vector3[] corners =
            {
                wt.TransformPoint(new Vector3(x0, y0, 0f)),
                wt.TransformPoint(new Vector3(x0, y1, 0f)),
                wt.TransformPoint(new Vector3(x1, y1, 0f)),
                wt.TransformPoint(new Vector3(x1, y0, 0f)),
            };
            foreach (Vector3 c in corners)
            {
                Vector3 v = relativeTo.InverseTransformPoint(c);
                vMin = Vector3.Min(vMin, v);
                vMax = Vector3.Max(vMax, v);
            }
            isSet = true;
        }
        for (int i = 0, imax = content.childCount; i < imax; ++i)
            AddWidgetBounds(relativeTo, content.GetChild(i), considerInactive, ref vMin, ref vMax, ref isSet);
    }

    internal static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        Vector2 offset = Vector2.zero;
        float contentX = maxRect.x - minRect.x;
        float contentY = maxRect.y - minRect.y;
        float areaX = maxArea.x - minArea.x;
        float areaY = maxArea.y - minArea.y;
        if (contentX > areaX)
        {
            float diff = contentX - areaX;
            minArea.x -= diff;
            maxArea.x += diff;
        }
        if (contentY > areaY)
        {
            float diff = contentY - areaY;
            minArea.y -= diff;
            maxArea.y += diff;
        }
        if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
        if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
        if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
        if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
        return offset;
    }

    // The spring step NGUI uses: 1 - (1 - strength/1000) per elapsed millisecond.
    internal static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float factor = 1f - Mathf.Pow(1f - 0.001f * strength, ms);
        return Vector3.Lerp(from, to, factor);
    }
}
