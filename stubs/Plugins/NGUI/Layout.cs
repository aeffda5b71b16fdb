// Stand-in for NGUI's layout containers (UIGrid, UITable). The game sets none of their settings (the scene files do), so
// here a grid puts its children in one row of equal cells, and a table stacks them downwards by their widgets' heights.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    private const float CellWidth = 200f;

    private bool _reposition;

    // Asks for the children to be placed again on the next frame.
    public bool repositionNow
    {
        set
        {
            if (!value) return;
            _reposition = true;
            enabled = true;
        }
    }

    // The children in their order.
    public List<Transform> GetChildList()
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++) children.Add(transform.GetChild(i));
        return children;
    }

    private void Start()
    {
        Reposition();
    }

    private void Update()
    {
        if (_reposition) Reposition();
    }

    // Child i goes to the left edge of cell i, keeping its depth.
    public void Reposition()
    {
        _reposition = false;
        List<Transform> children = GetChildList();
        for (int i = 0; i < children.Count; i++) children[i].localPosition = new Vector3(i * CellWidth, 0f, children[i].localPosition.z);
    }

    // Moves the grid back into its panel's clipped area, and lets the panel's scroll view follow.
    public void ConstrainWithinPanel()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        Vector2 min, max;
        if (panel == null || !NGUITools.WidgetArea(panel.transform, transform, out min, out max)) return;
        transform.localPosition += panel.OffsetIntoView(min, max);
        UIScrollView scrollView = panel.GetComponent<UIScrollView>();
        if (scrollView != null) scrollView.UpdatePosition();
    }
}

public class UITable : UIWidgetContainer
{
    private void Start()
    {
        Reposition();
    }

    // Each active child goes right under the one before: its widgets' top at the bottom of the one before's.
    public void Reposition()
    {
        float y = 0f;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            Vector2 min, max;
            if (!child.gameObject.activeSelf || !NGUITools.WidgetArea(child, child, out min, out max)) continue;
            child.localPosition = new Vector3(-min.x, y - max.y, child.localPosition.z);
            y -= max.y - min.y;
        }
    }
}
