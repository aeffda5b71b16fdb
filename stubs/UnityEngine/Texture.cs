// Stand-in for the engine's textures: Texture, Texture2D (a real pixel buffer that reads and writes PNG and JPG), RenderTexture, Sprite.
using System;
using System.IO;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32, RGB24 }

    public enum FilterMode { Bilinear }

    public enum TextureWrapMode { Repeat }

    public enum RenderTextureFormat { Default, ARGBHalf }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    /// <summary>Pixels are kept row by row from the bottom row up, as the engine keeps them.</summary>
    public class Texture2D : Texture
    {
        private Color32[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            _format = format;
            Allocate(width, height);
        }

        private TextureFormat _format;

        private bool HasAlpha { get { return _format != TextureFormat.RGB24; } }

        private void Allocate(int w, int h)
        {
            width = Math.Max(w, 0);
            height = Math.Max(h, 0);
            _pixels = new Color32[width * height];
            if (!HasAlpha) for (int i = 0; i < _pixels.Length; i++) _pixels[i].a = 255;
        }

        private Color32 Stored(Color c)
        {
            Color32 p = c;
            if (!HasAlpha) p.a = 255;
            return p;
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            _pixels[y * width + x] = Stored(color);
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < _pixels.Length)
                throw new ArgumentException("SetPixels was given fewer colours than the texture has pixels.");
            for (int i = 0; i < _pixels.Length; i++) _pixels[i] = Stored(colors[i]);
        }

        public Color[] GetPixels()
        {
            var colors = new Color[_pixels.Length];
            for (int i = 0; i < colors.Length; i++) colors[i] = _pixels[i];
            return colors;
        }

        public void Apply() { }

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
            _format = alpha ? TextureFormat.ARGB32 : TextureFormat.RGB24;
            Allocate(image.Width, image.Height);
            for (int y = 0; y < height; y++)
            {
                int src = (height - 1 - y) * width * 4;
                for (int x = 0; x < width; x++, src += 4)
                    _pixels[y * width + x] = new Color32(image.Data[src], image.Data[src + 1], image.Data[src + 2], alpha ? image.Data[src + 3] : (byte)255);
            }
            return true;
        }

        // Rows from the top down, as image files hold them.
        private byte[] TopDown(int channels)
        {
            var data = new byte[width * height * channels];
            int dst = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 p = _pixels[y * width + x];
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
                new StbImageWriteSharp.ImageWriter().WritePng(TopDown(channels), width, height,
                    channels == 4 ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
                return stream.ToArray();
            }
        }

        public byte[] EncodeToJPG(int quality)
        {
            using (var stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(TopDown(3), width, height,
                    StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, Mathf.Clamp(quality, 1, 100));
                return stream.ToArray();
            }
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

        private RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        /// <summary>The render target that ReadPixels reads; null is the screen.</summary>
        public static RenderTexture active { get; set; }

        public RenderTextureFormat format { get; }

        public void Release() { }

        public static RenderTexture GetTemporary(int width, int height) { return GetTemporary(width, height, 0, RenderTextureFormat.Default); }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Sprite : Object
    {
        private Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite(); }
    }
}
