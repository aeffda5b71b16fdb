/*
 * Holds two public caches keyed by int, one of sprites and one of textures, on a MemberSingleton.
 * Init, Create and Reset have empty bodies and do not touch the dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    public class MemberTextureManager : MemberSingleton<MemberTextureManager>
    {
        //スプライト
        public Dictionary<int, Sprite> spriteDic = new Dictionary<int, Sprite>();
        //テクスチャ
        public Dictionary<int, Texture2D> textureDic = new Dictionary<int, Texture2D>();

        public MemberTextureManager() { }

        public void Init()
        {
        }

        public void Create()
        {
        }

        public void Reset()
        {
        }
    }
}
