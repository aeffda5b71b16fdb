/*
 * Extension helpers that attach a color texture and an optional alpha texture to an FlPlane,
 * working out the plane's width and height from the color texture when the caller leaves them at
 * 0, then passing everything to SetOuterTexture.
 */
using UnityEngine;

namespace MELVEFEN.Main
{
    public static class FlPlaneExtensions
    {
        //---------------------------------------
        // 指定したカラーテクスチャとアルファテクスチャをプレーンに張る
        // テクスチャサイズからプレーンのサイズを出す
        //---------------------------------------
        public static void SetOuterResizeTexture(this FlPlane plane, Texture2D colorTexture, Texture2D alphaTexture, bool keepUV = false, bool keepSize = true , float width = 0, float height = 0, float offsetX = 0,float offsetY = 0, bool keepCenter = false, float uvSizeX = 1f ,float uvSizeY = 1f,float uvOffsetX = 0f,float uvOffsetY = 0f )
        {
            // With a null color texture nothing is derived, so zero sizes reach SetOuterTexture as
            // zero.
            if (colorTexture != null)
            {
                // Zero means unspecified: only then is the size taken from calcTextureSize;
                // explicit values pass through untouched.
                if (width == 0)
                {
                    width = Stage.ResourcesManager.calcTextureSize(colorTexture.width);
                }
                if (height == 0)
                {
                    height = Stage.ResourcesManager.calcTextureSize(colorTexture.height);
                }
            }
            
            plane.SetOuterTexture(colorTexture, alphaTexture, keepUV, keepSize, width, height, offsetX, offsetY, keepCenter , uvSizeX , uvSizeY , uvOffsetX , uvOffsetY );
        }

        //使ってるだけの何もしてないラッパー
        public static void ChangeResizeTexture(Texture2D targetTexture, FlPlane planeObject, bool keepUV)
        {
            // Alpha is null and every later parameter keeps its default, so width and height are
            // always derived from the texture.
            planeObject.SetOuterResizeTexture(targetTexture, null, keepUV);
        }

        /// <summary>
        /// Same as above, but with an alpha texture passed through.
        /// </summary>
        public static void ChangeResizeTexture(Texture2D colorTexture, Texture2D alphaTexture, FlPlane planeObject, bool keepUV)
        {
            planeObject.SetOuterResizeTexture(colorTexture, alphaTexture, keepUV);
        }
    }
}
