// Stand-in for 2D Toolkit's tk2dClippedSprite: a sprite that keeps the part of it shown (0 to 1 on each axis).
using UnityEngine;

public class tk2dClippedSprite : tk2dBaseSprite
{
    private Rect m_clipRect = new Rect(0f, 0f, 1f, 1f);

    public Rect ClipRect
    {
        get { return m_clipRect; }
        set { m_clipRect = value; }
    }
}
