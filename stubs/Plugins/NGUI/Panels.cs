// Stand-in for NGUI's panels, root, anchors and event camera (UIPanel, UIRoot, UIAnchor, UICamera): clip region maths and state, no drawing or input.
using UnityEngine;

public class UIPanel : UIRect
{
    public delegate void OnClippingMoved(UIPanel panel);

    public OnClippingMoved onClipMove;

    [SerializeField] private float mAlpha = 1f;
    [SerializeField] private int mDepth = 0;
    [SerializeField] private int mSortingOrder = 0;
    [SerializeField] private Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] private Vector2 mClipOffset = Vector2.zero;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int sortingOrder
    {
        get { return mSortingOrder; }
        set { mSortingOrder = value; }
    }

    // Moving the clip offset is how a scroll view scrolls; listeners hear of each move.
    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set
        {
            if (Mathf.Abs(mClipOffset.x - value.x) > 0.001f || Mathf.Abs(mClipOffset.y - value.y) > 0.001f)
            {
                mClipOffset = value;
                if (onClipMove != null) onClipMove(this);
            }
        }
    }

    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set
        {
            if (Mathf.Abs(mClipRange.x - value.x) > 0.001f || Mathf.Abs(mClipRange.y - value.y) > 0.001f ||
                Mathf.Abs(mClipRange.z - value.z) > 0.001f || Mathf.Abs(mClipRange.w - value.w) > 0.001f)
            {
                mClipRange = value;
                if (onClipMove != null) onClipMove(this);
            }
        }
    }

    public Vector4 finalClipRegion
    {
        get
        {
            Vector2 size = GetViewSize();
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
        }
    }

    public float width { get { return GetViewSize().x; } }

    public float height { get { return GetViewSize().y; } }

    // The clipped area's corners in world space: bottom left, top left, top right, bottom right.
    public Vector3[] worldCorners
    {
        get
        {
            float x0 = mClipOffset.x + mClipRange.x - 0.5f * mClipRange.z;
            float y0 = mClipOffset.y + mClipRange.y - 0.5f * mClipRange.w;
            float x1 = x0 + mClipRange.z;
            float y1 = y0 + mClipRange.w;
            Transform t = transform;
            return new[]
            {
                t.TransformPoint(new Vector3(x0, y0, 0f)),
                t.TransformPoint(new Vector3(x0, y1, 0f)),
                t.TransformPoint(new Vector3(x1, y1, 0f)),
                t.TransformPoint(new Vector3(x1, y0, 0f)),
            };
        }
    }

    public Vector2 GetViewSize() { return new Vector2(mClipRange.z, mClipRange.w); }

    // How far content with these local bounds must move to come back inside the clipped area.
    internal Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = finalClipRegion;
        float offsetX = cr.z * 0.5f;
        float offsetY = cr.w * 0.5f;
        Vector2 minArea = new Vector2(cr.x - offsetX, cr.y - offsetY);
        Vector2 maxArea = new Vector2(cr.x + offsetX, cr.y + offsetY);
        return NGUITools.ConstrainRect(min, max, minArea, maxArea);
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public bool fitWidth = false;
    public bool fitHeight = true;

    // The height of the virtual screen in UI pixels, for a root that keeps the manual size within the real screen.
    public int activeHeight
    {
        get
        {
            if (fitHeight && !fitWidth) return manualHeight;
            Vector2 screen = NGUITools.screenSize;
            float aspect = screen.x / screen.y;
            float initialAspect = (float)manualWidth / manualHeight;
            if (fitWidth && !fitHeight) return Mathf.RoundToInt(manualWidth / aspect);
            if (fitWidth) return initialAspect > aspect ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
            return initialAspect < aspect ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
        }
    }
}

public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera = null;
    public GameObject container = null;
    public Vector2 relativeOffset = Vector2.zero;
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public GameObject current;
    }

    // The touch being handled while an event is sent; null outside of events.
    public static MouseOrTouch currentTouch = null;

    public bool allowMultiTouch = true;
}
