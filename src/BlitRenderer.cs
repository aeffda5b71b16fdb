/*
 * On Start, bakes each configured material into a Texture2D: it blits the material into a
 * temporary RenderTexture and reads the pixels back, creating the output texture if none is
 * assigned. Entries that are null or have no material are skipped. After a completed pass, _valid
 * is set to false, and Start does nothing when _valid is already false.
 */
using UnityEngine;


public class BlitRenderer : MonoBehaviour 
{
    [System.Serializable]
    public class BlitInfo
    {
        [Tooltip("出力するテクスチャ、設定しない場合は自動生成")]
        public Texture2D _OutputTexture;

        [Tooltip("Blitするためのマテリアル")]
        public Material _BlitMaterial;

        [Tooltip("自動生成する場合のテクスチャ幅\n0の場合は設定されているマテリアルのmainTextureの幅")]
        public int _Width;

        [Tooltip("自動生成する場合のテクスチャ高さ\n0の場合は設定されているマテリアルのmainTextureの高さ")]
        public int _Height;

        public TextureWrapMode _WrapMode;
    }

    public BlitInfo[] _BlitInfo;

    public bool _valid = true;

    void Start()
    {
        if (_BlitInfo == null)
            return;
        if (_BlitInfo.Length == 0)
            return;
        if (!_valid)
            return;

        BlitInfo blitInfo;
        RenderTexture tempRT = null;
        for (int i = 0; i < _BlitInfo.Length; i++)
        {
            blitInfo = _BlitInfo[i];
            if (blitInfo == null)
                continue;

            if (blitInfo._BlitMaterial == null)
                continue;

            if (blitInfo._OutputTexture == null)
            {
                // A zero width or height falls back to the size of the material's mainTexture, so
                // the material needs one in that case.
                if (blitInfo._Width == 0 || blitInfo._Height == 0)
                {
                    blitInfo._Width = blitInfo._BlitMaterial.mainTexture.width;
                    blitInfo._Height = blitInfo._BlitMaterial.mainTexture.height;
                }

                blitInfo._OutputTexture = new Texture2D(blitInfo._Width, blitInfo._Height, TextureFormat.ARGB32, false);
                // Returning here stops the remaining entries and leaves _valid unchanged.
                if (blitInfo._OutputTexture == null)
                    return;
            }

            blitInfo._OutputTexture.wrapMode = blitInfo._WrapMode;

            tempRT = RenderTexture.GetTemporary(blitInfo._Width, blitInfo._Height);
            // ReadPixels copies from the active RenderTexture, so tempRT must be made active
            // before the read.
            RenderTexture.active = tempRT;
            GL.Clear(false, true, Color.black);
            // With a null source, the output comes only from the material's own properties.
            Graphics.Blit(null, tempRT, blitInfo._BlitMaterial);

            blitInfo._OutputTexture.ReadPixels(new Rect(0, 0, blitInfo._Width, blitInfo._Height), 0, 0);
            // Apply uploads the pixels read from the render target to the texture.
            blitInfo._OutputTexture.Apply();
            blitInfo._OutputTexture.wrapMode = TextureWrapMode.Repeat;
            blitInfo._OutputTexture.filterMode = FilterMode.Bilinear;
            blitInfo._OutputTexture.anisoLevel = 1;

            // The active target is cleared before release so that the pooled RenderTexture is not
            // left bound.
            RenderTexture.active = null;
            RenderTexture.ReleaseTemporary(tempRT);
        }

        _valid = false;
    }
}
