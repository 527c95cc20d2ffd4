// Stand-in for UnityEngine.Texture, Texture2D and RenderTexture: sizes, sampler settings and the
// pixels (bottom row first, as in Unity). An image loaded from PNG/JPEG data keeps its bytes and
// real size; PNG pixels are decoded when first read, JPEG pixels are not decoded (they read white).
using System;

namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat,
        Clamp,
        Mirror,
        MirrorOnce
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        DXT1 = 10,
        DXT5 = 12
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
        public int mipmapCount => 1;
        public Vector2 texelSize => new Vector2(width == 0 ? 0f : 1f / width, height == 0 ? 0f : 1f / height);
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

        public static Texture2D blackTexture
        {
            get
            {
                var black = new Texture2D(4, 4) { name = "UnityBlack" };
                black.Fill(new Color32(0, 0, 0, 255));
                return black;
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

        public bool Reinitialize(int width, int height) => Resize(width, height);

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

        public Color GetPixel(int x, int y) => width == 0 || height == 0 ? Color.clear : (Color)Pixels[Index(x, y)];

        public Color GetPixelBilinear(float u, float v) => GetPixel(Mathf.FloorToInt(u * width), Mathf.FloorToInt(v * height));

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            Pixels[y * width + x] = color;
            Encoded = null;
        }

        public Color[] GetPixels()
        {
            var p = Pixels;
            var result = new Color[p.Length];
            for (var i = 0; i < p.Length; i++) result[i] = p[i];
            return result;
        }

        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            var p = Pixels;
            for (var i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i];
            Encoded = null;
        }

        public void SetPixels32(Color32[] colors)
        {
            var p = Pixels;
            Array.Copy(colors, p, Math.Min(p.Length, colors.Length));
            Encoded = null;
        }

        /// <summary>Uploads to the GPU in Unity; here the pixels are already where they are read.</summary>
        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            if (makeNoLongerReadable) isReadable = false;
        }

        public byte[] GetRawTextureData()
        {
            var p = Pixels;
            var data = new byte[p.Length * 4];
            for (var i = 0; i < p.Length; i++)
            {
                data[i * 4] = p[i].r;
                data[i * 4 + 1] = p[i].g;
                data[i * 4 + 2] = p[i].b;
                data[i * 4 + 3] = p[i].a;
            }
            return data;
        }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        Default = 7
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
        }

        public int depth { get; set; }

        public bool IsCreated() => created;

        private bool created;

        public bool Create() => created = true;

        public void Release() => created = false;

        public static RenderTexture active { get; set; }
    }
}
