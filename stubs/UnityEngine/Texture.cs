// Stand-in for the engine's textures: Texture, Texture2D (a real pixel buffer that reads and writes PNG and JPG), RenderTexture, Sprite.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    /// <summary>Pixels are kept row by row from the bottom row up, as the engine keeps them.</summary>
    public class Texture2D : Texture
    {
        private int m_width;
        private int m_height;
        private Color32[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format;
            Allocate(width, height);
        }

        public TextureFormat format { get; private set; }

        public override int width { get { return m_width; } set { throw new Exception("not implemented"); } }
        public override int height { get { return m_height; } set { throw new Exception("not implemented"); } }

        private bool HasAlpha { get { return format != TextureFormat.RGB24 && format != TextureFormat.RGB565; } }

        private void Allocate(int w, int h)
        {
            m_width = Math.Max(w, 0);
            m_height = Math.Max(h, 0);
            m_pixels = new Color32[m_width * m_height];
            if (!HasAlpha) for (int i = 0; i < m_pixels.Length; i++) m_pixels[i].a = 255;
        }

        private Color32 Stored(Color c)
        {
            Color32 p = c;
            if (!HasAlpha) p.a = 255;
            return p;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
            m_pixels[y * m_width + x] = Stored(color);
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < m_pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the size of data provided");
            for (int i = 0; i < m_pixels.Length; i++) m_pixels[i] = Stored(colors[i]);
        }

        public Color[] GetPixels()
        {
            var colors = new Color[m_pixels.Length];
            for (int i = 0; i < colors.Length; i++) colors[i] = m_pixels[i];
            return colors;
        }

        public void Apply() { }

        public void Apply(bool updateMipmaps) { }

        /// <summary>Reads from the screen or the active RenderTexture; nothing is drawn here, so the pixels stay as they are.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>Replaces size and pixels with a decoded PNG or JPG; false (texture unchanged) when the data is no image.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            StbImageSharp.ImageResult image;
            try
            {
                image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (image == null || image.Data == null) return false;
            bool alpha = image.SourceComp == StbImageSharp.ColorComponents.RedGreenBlueAlpha || image.SourceComp == StbImageSharp.ColorComponents.GreyAlpha;
            format = alpha ? TextureFormat.ARGB32 : TextureFormat.RGB24;
            Allocate(image.Width, image.Height);
            for (int y = 0; y < m_height; y++)
            {
                int src = (m_height - 1 - y) * m_width * 4;
                for (int x = 0; x < m_width; x++, src += 4)
                    m_pixels[y * m_width + x] = new Color32(image.Data[src], image.Data[src + 1], image.Data[src + 2], alpha ? image.Data[src + 3] : (byte)255);
            }
            return true;
        }

        // Rows from the top down, as image files hold them.
        private byte[] TopDown(int channels)
        {
            var data = new byte[m_width * m_height * channels];
            int dst = 0;
            for (int y = m_height - 1; y >= 0; y--)
            {
                for (int x = 0; x < m_width; x++)
                {
                    Color32 p = m_pixels[y * m_width + x];
                    data[dst++] = p.r;
                    data[dst++] = p.g;
                    data[dst++] = p.b;
                    if (channels == 4) data[dst++] = p.a;
                }
            }
            return data;
        }

        public byte[] EncodeToPNG()
        {
            int channels = HasAlpha ? 4 : 3;
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(TopDown(channels), m_width, m_height,
                    channels == 4 ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
                return stream.ToArray();
            }
        }

        public byte[] EncodeToJPG() { return EncodeToJPG(75); }

        public byte[] EncodeToJPG(int quality)
        {
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(TopDown(3), m_width, m_height,
                    StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, Mathf.Clamp(quality, 1, 100));
                return stream.ToArray();
            }
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        /// <summary>The render target that ReadPixels reads; null is the screen.</summary>
        public static RenderTexture active { get; set; }

        public RenderTextureFormat format { get; set; }

        public void Release() { }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default); }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is given in fractions of the rect and kept in pixels, as the engine keeps it.
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
        }
    }
}
