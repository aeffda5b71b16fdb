// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: a list of named sprites (region and anchor in pixels) on one texture.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
    private readonly List<string> m_names = new List<string>();
    private readonly List<Rect> m_regions = new List<Rect>();
    private readonly List<Vector2> m_anchors = new List<Vector2>();

    // Sprite i is names[i], cut from regions[i] of the texture, with its origin at anchors[i]
    // (pixels from the region's top left corner).
    public static tk2dSpriteCollectionData CreateFromTexture(Texture texture, tk2dSpriteCollectionSize size, string[] names, Rect[] regions, Vector2[] anchors)
    {
        var go = new GameObject("SpriteCollection");
        var data = go.AddComponent<tk2dSpriteCollectionData>();
        for (int i = 0; i < names.Length; i++)
        {
            data.m_names.Add(names[i]);
            data.m_regions.Add(i < regions.Length ? regions[i] : new Rect(0f, 0f, 0f, 0f));
            data.m_anchors.Add(i < anchors.Length ? anchors[i] : Vector2.zero);
        }
        return data;
    }

    public int GetSpriteIdByName(string name, int defaultValue)
    {
        int id = m_names.IndexOf(name);
        return id >= 0 ? id : defaultValue;
    }

    private bool IsValidSpriteId(int id)
    {
        return id >= 0 && id < m_names.Count;
    }

    // Local bounds of sprite id at scale 1 (one pixel a unit): the region's size around its anchor, y up.
    internal Bounds GetUntrimmedBounds(int id)
    {
        if (!IsValidSpriteId(id)) return new Bounds(Vector3.zero, Vector3.zero);
        Rect region = m_regions[id];
        Vector2 anchor = m_anchors[id];
        var center = new Vector3(region.width * 0.5f - anchor.x, anchor.y - region.height * 0.5f, 0f);
        return new Bounds(center, new Vector3(region.width, region.height, 0f));
    }
}
