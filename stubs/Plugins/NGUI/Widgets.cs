// Stand-in for NGUI's rectangles and widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UI2DSprite, UILabel): they keep their state and draw nothing.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 0f;
        public int absolute = 0;

        public AnchorPoint() { }

        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            Set(relative, absolute);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor.Set(t, 0f, left);
        rightAnchor.Set(t, 1f, right);
        bottomAnchor.Set(t, 0f, bottom);
        topAnchor.Set(t, 1f, top);
    }

    // Anchored layout is drawing work: the anchors keep their settings only.
    public void ResetAnchors() { }

    public void UpdateAnchors() { }

    public void ResetAndUpdateAnchors() { }

    protected void Update()
    {
        OnUpdate();
    }

    protected virtual void OnUpdate() { }
}

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = Math.Max(value, 2); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Math.Max(value, 2); }
    }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    public virtual void MakePixelPerfect() { }

    public virtual void MarkAsChanged() { }
}

public class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced,
    }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected float mFillAmount = 1.0f;

    public Type type
    {
        get { return mType; }
        set { mType = value; }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] private UIAtlas mAtlas;
    [SerializeField] private string mSpriteName;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    public UISpriteData GetAtlasSprite()
    {
        return mAtlas != null && !string.IsNullOrEmpty(mSpriteName) ? mAtlas.GetSprite(mSpriteName) : null;
    }

    // A simple or filled sprite takes the size of its atlas entry, padding included, rounded up to even.
    public override void MakePixelPerfect()
    {
        if (type != Type.Simple && type != Type.Filled) return;
        UISpriteData sp = GetAtlasSprite();
        if (sp == null) return;
        int x = sp.width + sp.paddingLeft + sp.paddingRight;
        int y = sp.height + sp.paddingTop + sp.paddingBottom;
        if ((x & 1) == 1) ++x;
        if ((y & 1) == 1) ++y;
        width = x;
        height = y;
    }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] private Texture mTexture;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    // A simple or filled texture takes the texture's size, rounded up to even.
    public override void MakePixelPerfect()
    {
        if (mTexture == null || (type != Type.Simple && type != Type.Filled)) return;
        int w = mTexture.width;
        int h = mTexture.height;
        if ((w & 1) == 1) ++w;
        if ((h & 1) == 1) ++h;
        width = w;
        height = h;
    }
}

public class UI2DSprite : UIBasicSprite
{
    [SerializeField] private Sprite mSprite;

    public Sprite sprite2D
    {
        get { return mSprite; }
        set { mSprite = value; }
    }
}

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
        Outline8,
    }

    // The game's own fonts, which FontManager maps to loaded fonts.
    public enum StageFontType
    {
        None,
        Default,
        Arial,
        FOT_RodinNTLGPro_B,
        FOT_RodinNTLGPro_DB,
        FOT_RodinNTLGPro_EB,
    }

    [SerializeField] private string mText = "";
    [SerializeField] private int mFontSize = 16;
    [SerializeField] private int mSpacingX = 0;
    [SerializeField] private int mSpacingY = 0;
    [SerializeField] private NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    [SerializeField] private Effect mEffectStyle = Effect.None;
    [SerializeField] private Color mEffectColor = Color.black;
    [SerializeField] private Vector2 mEffectDistance = Vector2.one;
    [SerializeField] private bool mApplyGradient = false;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = Mathf.Clamp(value, 0, 256); }
    }

    public int spacingX
    {
        get { return mSpacingX; }
        set { mSpacingX = value; }
    }

    public int spacingY
    {
        get { return mSpacingY; }
        set { mSpacingY = value; }
    }

    public float effectiveSpacingY { get { return mSpacingY; } }

    public NGUIText.Alignment alignment
    {
        get { return mAlignment; }
        set { mAlignment = value; }
    }

    public Effect effectStyle
    {
        get { return mEffectStyle; }
        set { mEffectStyle = value; }
    }

    public Color effectColor
    {
        get { return mEffectColor; }
        set { mEffectColor = value; }
    }

    public Vector2 effectDistance
    {
        get { return mEffectDistance; }
        set { mEffectDistance = value; }
    }

    public bool applyGradient
    {
        get { return mApplyGradient; }
        set { mApplyGradient = value; }
    }

    // Text layout needs the font, which is not drawn here: the label keeps its size.
    public void ProcessText() { }

    // The game's addition: takes the font of the label's font type; fonts are not drawn here.
    public void UpdateFont() { }
}
