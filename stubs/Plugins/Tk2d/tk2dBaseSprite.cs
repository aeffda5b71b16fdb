// Stand-in for 2D Toolkit's tk2dBaseSprite: keeps the collection, sprite id, colour, scale and sorting order; draws nothing.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
    private tk2dSpriteCollectionData m_collection;
    private int m_spriteId;
    private Color m_color = Color.white;
    private Vector3 m_scale = Vector3.one;
    private int m_sortingOrder;

    public tk2dSpriteCollectionData Collection
    {
        get { return m_collection; }
        set { m_collection = value; }
    }

    public Color color
    {
        get { return m_color; }
        set { m_color = value; }
    }

    public Vector3 scale
    {
        get { return m_scale; }
        set { m_scale = value; }
    }

    public int SortingOrder
    {
        get { return m_sortingOrder; }
        set { m_sortingOrder = value; }
    }

    public void SetSprite(int newSpriteId)
    {
        m_spriteId = newSpriteId;
    }

    public bool SetSprite(string spriteName)
    {
        return SetSprite(m_collection, spriteName);
    }

    public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
    {
        m_collection = newCollection;
        m_spriteId = newSpriteId;
    }

    // Leaves the sprite as it was when the collection has no sprite of that name.
    public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
    {
        int id = newCollection == null ? -1 : newCollection.GetSpriteIdByName(spriteName, -1);
        if (id == -1)
        {
            Debug.LogError("tk2d: the sprite collection has no sprite " + spriteName);
            return false;
        }
        SetSprite(newCollection, id);
        return true;
    }

    public int GetSpriteIdByName(string name)
    {
        return m_collection == null ? 0 : m_collection.GetSpriteIdByName(name, 0);
    }

    public void Build()
    {
    }

    // The current sprite's local bounds, scaled.
    public Bounds GetBounds()
    {
        if (m_collection == null) return new Bounds(Vector3.zero, Vector3.zero);
        Bounds b = m_collection.GetUntrimmedBounds(m_spriteId);
        return new Bounds(new Vector3(b.center.x * m_scale.x, b.center.y * m_scale.y, b.center.z * m_scale.z),
                          new Vector3(b.size.x * Mathf.Abs(m_scale.x), b.size.y * Mathf.Abs(m_scale.y), b.size.z * Mathf.Abs(m_scale.z)));
    }
}
