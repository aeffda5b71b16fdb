// Stand-in for the flash-animation runtime's FlPlane: a plane showing a colour and an alpha texture; keeps the textures and size set.
using UnityEngine;

namespace MELVEFEN.Main
{
    public class FlPlane : FlObject
    {
        public Texture2D ColorTexture { get; private set; }

        public Texture2D AlphaTexture { get; private set; }

        public Vector2 Size { get; private set; }

        // Sizes the plane to the texture.
        public void SetOuterResizeTexture(Texture2D texture)
        {
            float width = texture != null ? texture.width : 0f;
            float height = texture != null ? texture.height : 0f;
            SetOuterTexture(texture, null, false, true, width, height, 0f, 0f, false, 1f, 1f, 0f, 0f);
        }

        public void SetOuterTexture(Texture2D colorTexture, Texture2D alphaTexture, bool keepUV, bool keepSize, float width, float height, float offsetX, float offsetY, bool keepCenter, float uvSizeX, float uvSizeY, float uvOffsetX, float uvOffsetY)
        {
            ColorTexture = colorTexture;
            AlphaTexture = alphaTexture;
            Size = new Vector2(width, height);
        }
    }
}
