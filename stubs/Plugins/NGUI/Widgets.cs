// Stand-in for NGUI's rectangles and widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UI2DSprite, UILabel):
// they keep their settings and sizes and draw nothing; a label's size follows its text.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    // One side's anchor: a share of the target's size and a number of pixels from there. Kept, not laid out.
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    // Anchors all four sides to the object, each side by its pixel offset.
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Transform target = go != null ? go.transform : null;
        SetSide(leftAnchor, target, left);
        SetSide(bottomAnchor, target, bottom);
        SetSide(rightAnchor, target, right);
        SetSide(topAnchor, target, top);
    }

    private static void SetSide(AnchorPoint side, Transform target, int pixels)
    {
        side.target = target;
        side.absolute = pixels;
    }

    // Laying out by anchors is drawing work, which is not done here.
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
        Left,
        Center,
        BottomLeft,
        Bottom,
    }

    private int _width = 100;
    private int _height = 100;
    private Color _color = Color.white;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public override float alpha
    {
        get { return _color.a; }
        set { _color.a = value; }
    }

    public Pivot pivot = Pivot.Center;

    public int depth;

    // A widget is never narrower or lower than 2 pixels.
    public int width
    {
        get { return _width; }
        set { _width = Math.Max(value, 2); }
    }

    public int height
    {
        get { return _height; }
        set { _height = Math.Max(value, 2); }
    }

    public Vector2 localSize
    {
        get { return new Vector2(_width, _height); }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    public virtual void MakePixelPerfect() { }

    public void MarkAsChanged() { }
}

public class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
    }

    public Type type = Type.Simple;

    private float _fillAmount = 1f;

    public float fillAmount
    {
        get { return _fillAmount; }
        set { _fillAmount = Mathf.Clamp01(value); }
    }

    // An even size that holds the picture: an odd side gets one pixel more.
    protected void SetEvenSize(int w, int h)
    {
        SetDimensions(w + (w & 1), h + (h & 1));
    }
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;

    public UISpriteData GetAtlasSprite()
    {
        return atlas != null && !string.IsNullOrEmpty(spriteName) ? atlas.GetSprite(spriteName) : null;
    }

    // A simple sprite takes the size of its atlas picture with its padding.
    public override void MakePixelPerfect()
    {
        UISpriteData picture = GetAtlasSprite();
        if (type != Type.Simple || picture == null) return;
        SetEvenSize(picture.paddingLeft + picture.width + picture.paddingRight, picture.paddingTop + picture.height + picture.paddingBottom);
    }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;

    // A simple texture widget takes the texture's size.
    public override void MakePixelPerfect()
    {
        if (type != Type.Simple || mainTexture == null) return;
        SetEvenSize(mainTexture.width, mainTexture.height);
    }
}

public class UI2DSprite : UIBasicSprite
{
    public Sprite sprite2D;
}

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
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

    private string _text = "";
    private int _fontSize = 16;
    private int _spacingX;
    private int _spacingY;

    public NGUIText.Alignment alignment = NGUIText.Alignment.Left;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = Vector2.one;
    public bool applyGradient;

    public string text
    {
        get { return _text; }
        set
        {
            _text = value ?? "";
            ProcessText();
        }
    }

    public int fontSize
    {
        get { return _fontSize; }
        set
        {
            _fontSize = value;
            ProcessText();
        }
    }

    public int spacingX
    {
        get { return _spacingX; }
        set
        {
            _spacingX = value;
            ProcessText();
        }
    }

    public int spacingY
    {
        get { return _spacingY; }
        set
        {
            _spacingY = value;
            ProcessText();
        }
    }

    public float effectiveSpacingY { get { return _spacingY; } }

    // No font is read here, so the size is an estimate: each character fontSize wide and each line fontSize high, with
    // spacingX between characters and spacingY between lines. The width is the longest line's.
    public void ProcessText()
    {
        string[] lines = _text.Split('\n');
        int longest = 0;
        foreach (string line in lines) longest = Math.Max(longest, line.Length);
        SetDimensions(longest * (_fontSize + _spacingX) - _spacingX, lines.Length * (_fontSize + _spacingY) - _spacingY);
    }

    // The game's addition: takes the font of the label's font type; fonts are not drawn here.
    public void UpdateFont() { }
}
