// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture: sizes, sampler settings and the
// pixels (bottom row first, as in Unity). An image loaded from PNG/JPEG data keeps its bytes and
// real size; PNG pixels are decoded when first read, JPEG pixels are not decoded (they read white).
using System;

namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum FilterMode
    {
        Point,
        Bilinear
    }

    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    public sealed class Texture2D : Texture
    {
        private static Texture2D white;
        private Color32[] pixels;
        internal byte[] Encoded;
        internal bool EncodedIsPng;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            Resize(width, height);
            format = textureFormat;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain)
        {
        }

        public TextureFormat format { get; private set; }

        public bool isReadable { get; internal set; } = true;

        public static Texture2D whiteTexture
        {
            get
            {
                if (white == null)
                {
                    white = new Texture2D(4, 4) { name = "UnityWhite" };
                    white.Fill(new Color32(255, 255, 255, 255));
                }
                return white;
            }
        }

        /// <summary>New size; the pixels become white and any loaded image data is dropped.</summary>
        public bool Resize(int width, int height)
        {
            base.width = Math.Max(0, width);
            base.height = Math.Max(0, height);
            pixels = null;
            Encoded = null;
            return true;
        }

        /// <summary>Takes an encoded image: its size now, its pixels when first read.</summary>
        internal void SetEncoded(int w, int h, byte[] data, bool png)
        {
            base.width = w;
            base.height = h;
            pixels = null;
            Encoded = data;
            EncodedIsPng = png;
        }

        internal void Fill(Color32 c)
        {
            pixels = new Color32[width * height];
            for (var i = 0; i < pixels.Length; i++) pixels[i] = c;
            Encoded = null;
        }

        internal Color32[] Pixels
        {
            get
            {
                if (pixels != null) return pixels;
                pixels = Encoded != null && EncodedIsPng ? ImageConversion.DecodePng(Encoded, width, height) : null;
                if (pixels == null)
                {
                    pixels = new Color32[width * height];
                    for (var i = 0; i < pixels.Length; i++) pixels[i] = new Color32(255, 255, 255, 255);
                }
                return pixels;
            }
        }

        private int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            else
            {
                x = Mathf.Clamp(x, 0, width - 1);
                y = Mathf.Clamp(y, 0, height - 1);
            }
            return y * width + x;
        }

        /// <summary>
        /// isReadable is not checked here; Unity throws when GetPixel is called on a texture that
        /// is not readable.
        /// </summary>
        public Color GetPixel(int x, int y) => width == 0 || height == 0 ? Color.clear : (Color)Pixels[Index(x, y)];
    }

    public class RenderTexture : Texture
    {
    }
}
