// Stand-in for the flash-animation runtime's FlPlane: a plane showing a colour and an alpha texture; nothing is drawn, so
// the textures set are not kept.
using UnityEngine;

namespace MELVEFEN.Main
{
    public class FlPlane : FlObject
    {
        public void SetOuterResizeTexture(Texture2D texture)
        {
        }

        public void SetOuterTexture(Texture2D colorTexture, Texture2D alphaTexture, bool keepUV, bool keepSize, float width, float height, float offsetX, float offsetY, bool keepCenter, float uvSizeX, float uvSizeY, float uvOffsetX, float uvOffsetY)
        {
        }
    }
}
