// Stand-in for NGUI's panel, root, anchor and event camera (UIPanel, UIRoot, UIAnchor, UICamera): the panel's clipped
// area and its moves, the root's screen height; nothing is drawn and no input is read.
using UnityEngine;

public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    // Told of each move of the clipped area, as a scroll view moves it.
    public OnClippingMoved onClipMove;

    public int depth;
    public int sortingOrder;

    private float _alpha = 1f;
    // Centre (x, y) and size (z, w) of the clipped area before the offset, in the panel's units.
    private Vector4 _clip = new Vector4(0f, 0f, 300f, 200f);
    private Vector2 _clipOffset;

    public override float alpha
    {
        get { return _alpha; }
        set { _alpha = Mathf.Clamp01(value); }
    }

    public Vector2 clipOffset
    {
        get { return _clipOffset; }
        set
        {
            if ((Vector3)value == _clipOffset) return;
            _clipOffset = value;
            Moved();
        }
    }

    public Vector4 baseClipRegion
    {
        get { return _clip; }
        set
        {
            if (value == _clip) return;
            _clip = value;
            Moved();
        }
    }

    // The clipped area as it is now: its centre moved by the offset.
    public Vector4 finalClipRegion
    {
        get { return new Vector4(_clip.x + _clipOffset.x, _clip.y + _clipOffset.y, _clip.z, _clip.w); }
    }

    public float height { get { return _clip.w; } }

    // The corners of the clipped area in world space: bottom left, top left, top right, bottom right.
    public Vector3[] worldCorners
    {
        get
        {
            Vector4 area = finalClipRegion;
            float left = area.x - area.z / 2f, right = area.x + area.z / 2f;
            float bottom = area.y - area.w / 2f, top = area.y + area.w / 2f;
            return new[]
            {
                transform.TransformPoint(new Vector3(left, bottom, 0f)),
                transform.TransformPoint(new Vector3(left, top, 0f)),
                transform.TransformPoint(new Vector3(right, top, 0f)),
                transform.TransformPoint(new Vector3(right, bottom, 0f)),
            };
        }
    }

    public Vector2 GetViewSize() { return new Vector2(_clip.z, _clip.w); }

    // How far content with this extent (in the panel's units) must move to sit in the clipped area.
    internal Vector3 OffsetIntoView(Vector2 min, Vector2 max)
    {
        Vector4 area = finalClipRegion;
        Vector2 half = new Vector2(area.z / 2f, area.w / 2f);
        Vector2 centre = new Vector2(area.x, area.y);
        return NGUITools.IntoArea(min, max, centre - half, centre + half);
    }

    private void Moved()
    {
        if (onClipMove != null) onClipMove(this);
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public bool fitWidth;
    public bool fitHeight = true;

    // The screen's height in UI pixels: the manual height, or, where the manual width must fit a narrower screen,
    // the height that width gives on this screen.
    public int activeHeight
    {
        get
        {
            float screenAspect = (float)Screen.width / Screen.height;
            bool widthFit = fitWidth && (!fitHeight || screenAspect < (float)manualWidth / manualHeight);
            return widthFit ? Mathf.RoundToInt(manualWidth / screenAspect) : manualHeight;
        }
    }
}

public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
    public GameObject container;
    public Vector2 relativeOffset;
}

public class UICamera : MonoBehaviour
{
    // A touch or the mouse while its event is sent.
    public class MouseOrTouch
    {
        public GameObject current;
    }

    // Null outside of events: no input is read here.
    public static MouseOrTouch currentTouch;

    public bool allowMultiTouch = true;
}
