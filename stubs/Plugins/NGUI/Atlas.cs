// Stand-in for NGUI's sprite atlas (UIAtlas, UISpriteData): the sprite list and its lookups; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x = 0;
    public int y = 0;
    public int width = 0;
    public int height = 0;
    public int borderLeft = 0;
    public int borderRight = 0;
    public int borderTop = 0;
    public int borderBottom = 0;
    public int paddingLeft = 0;
    public int paddingRight = 0;
    public int paddingTop = 0;
    public int paddingBottom = 0;
}

public class UIAtlas : MonoBehaviour
{
    [SerializeField] private Material material;
    [SerializeField] private List<UISpriteData> mSprites = new List<UISpriteData>();
    [SerializeField] private UIAtlas mReplacement;

    public Material spriteMaterial
    {
        get { return mReplacement != null ? mReplacement.spriteMaterial : material; }
        set
        {
            if (mReplacement != null) mReplacement.spriteMaterial = value;
            else material = value;
        }
    }

    public List<UISpriteData> spriteList
    {
        get { return mReplacement != null ? mReplacement.spriteList : mSprites; }
        set
        {
            if (mReplacement != null) mReplacement.spriteList = value;
            else mSprites = value;
        }
    }

    // An atlas that points at another one hands every lookup on to it.
    public UIAtlas replacement
    {
        get { return mReplacement; }
        set
        {
            UIAtlas rep = value;
            if (rep == this) rep = null;
            mReplacement = rep;
        }
    }

    public UISpriteData GetSprite(string name)
    {
        if (mReplacement != null) return mReplacement.GetSprite(name);
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData s in mSprites)
            if (s != null && s.name == name) return s;
        return null;
    }
}
