// Stand-in for UnityEngine.ImageConversion: PNG encoding of a texture's pixels, and loading of
// PNG/JPEG data (the real size, the bytes kept; see Texture2D for the pixels).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public static class ImageConversion
    {
        private static readonly byte[] PngSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static uint[] crcTable;

        /// <summary>
        /// Loads PNG or JPEG data. Data that is neither turns the texture into Unity's 8x8 red
        /// "missing" image and gives false.
        /// </summary>
        public static bool LoadImage(this Texture2D tex, byte[] data) => LoadImage(tex, data, false);

        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            if (tex == null) throw new ArgumentNullException(nameof(tex));
            if (data != null && TryReadSize(data, out var w, out var h, out var png))
            {
                tex.SetEncoded(w, h, (byte[])data.Clone(), png);
                // Only the flag changes and the loaded bytes stay on the texture, whereas Unity
                // with markNonReadable true frees the CPU-side copy of the pixels.
                tex.isReadable = !markNonReadable;
                return true;
            }
            tex.Resize(8, 8);
            tex.Fill(new Color32(255, 0, 0, 255));
            return false;
        }

        /// <summary>The size of PNG or JPEG data; false for anything else.</summary>
        internal static bool TryReadSize(byte[] data, out int width, out int height, out bool png)
        {
            width = height = 0;
            png = IsPng(data);
            if (png)
            {
                if (data.Length < 24) return false;
                width = ReadInt(data, 16);
                height = ReadInt(data, 20);
                return width > 0 && height > 0;
            }
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) return false;
            var i = 2;
            while (i + 9 < data.Length)
            {
                if (data[i] != 0xFF)
                {
                    i++;
                    continue;
                }
                var marker = data[i + 1];
                if (marker == 0xFF)
                {
                    i++;
                    continue;
                }
                if (marker == 0xD8 || marker == 0x01 || marker >= 0xD0 && marker <= 0xD7)
                {
                    i += 2;
                    continue;
                }
                var length = (data[i + 2] << 8) | data[i + 3];
                var isFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (isFrame)
                {
                    height = (data[i + 5] << 8) | data[i + 6];
                    width = (data[i + 7] << 8) | data[i + 8];
                    return width > 0 && height > 0;
                }
                if (marker == 0xD9 || marker == 0xDA) return false;
                i += 2 + length;
            }
            return false;
        }

        private static bool IsPng(byte[] data)
        {
            if (data.Length < PngSignature.Length) return false;
            for (var i = 0; i < PngSignature.Length; i++)
            {
                if (data[i] != PngSignature[i]) return false;
            }
            return true;
        }

        private static int ReadInt(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];

        /// <summary>A PNG (RGBA, 8 bits) of the texture's pixels; the loaded bytes when it came from a PNG and is unchanged.</summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            if (tex.Encoded != null && tex.EncodedIsPng) return (byte[])tex.Encoded.Clone();
            var w = tex.width;
            var h = tex.height;
            var pixels = tex.Pixels;
            var raw = new byte[(w * 4 + 1) * h];
            var k = 0;
            for (var row = 0; row < h; row++)
            {
                raw[k++] = 0; // filter: none
                var y = h - 1 - row; // PNG rows go top down, Unity's bottom up
                for (var x = 0; x < w; x++)
                {
                    var c = pixels[y * w + x];
                    raw[k++] = c.r;
                    raw[k++] = c.g;
                    raw[k++] = c.b;
                    raw[k++] = c.a;
                }
            }
            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                compressed = ms.ToArray();
            }
            using (var png = new MemoryStream())
            {
                png.Write(PngSignature, 0, PngSignature.Length);
                var header = new byte[13];
                WriteInt(header, 0, w);
                WriteInt(header, 4, h);
                header[8] = 8; // bit depth
                // The output is always 8-bit RGBA in this stub, while Unity's encoder leaves out
                // the alpha channel for texture formats that have none, such as RGB24.
                header[9] = 6; // RGBA
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", compressed);
                WriteChunk(png, "IEND", Array.Empty<byte>());
                return png.ToArray();
            }
        }

        private static void WriteInt(byte[] d, int i, int v)
        {
            d[i] = (byte)(v >> 24);
            d[i + 1] = (byte)(v >> 16);
            d[i + 2] = (byte)(v >> 8);
            d[i + 3] = (byte)v;
        }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            WriteInt(head, 0, data.Length);
            for (var i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            var crc = Crc(head, 4, 4, 0xFFFFFFFFu);
            crc = Crc(data, 0, data.Length, crc) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            WriteInt(tail, 0, (int)crc);
            s.Write(tail, 0, 4);
        }

        private static uint Crc(byte[] data, int offset, int count, uint crc)
        {
            if (crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    var c = n;
                    for (var k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                crcTable = table;
            }
            for (var i = offset; i < offset + count; i++) crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        /// <summary>
        /// The pixels of a non-interlaced 8- or 16-bit PNG (grey, RGB, palette, grey+alpha, RGBA), bottom
        /// row first; null for other kinds.
        /// </summary>
        internal static Color32[] DecodePng(byte[] data, int width, int height)
        {
            try
            {
                int bitDepth = 0, colorType = 0, interlace = 0;
                byte[] palette = null, alphas = null;
                var idat = new MemoryStream();
                var i = 8;
                while (i + 8 <= data.Length)
                {
                    var length = ReadInt(data, i);
                    var type = System.Text.Encoding.ASCII.GetString(data, i + 4, 4);
                    var start = i + 8;
                    if (type == "IHDR")
                    {
                        bitDepth = data[start + 8];
                        colorType = data[start + 9];
                        interlace = data[start + 12];
                    }
                    else if (type == "PLTE") palette = Slice(data, start, length);
                    else if (type == "tRNS") alphas = Slice(data, start, length);
                    else if (type == "IDAT") idat.Write(data, start, length);
                    else if (type == "IEND") break;
                    i = start + length + 4;
                }
                if (interlace != 0 || (bitDepth != 8 && bitDepth != 16)) return null;
                var channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 3 ? 1 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
                if (channels == 0) return null;
                var bpp = channels * bitDepth / 8;
                var stride = width * bpp;
                var raw = new byte[(stride + 1) * height];
                idat.Position = 0;
                using (var z = new ZLibStream(idat, CompressionMode.Decompress))
                {
                    var read = 0;
                    while (read < raw.Length)
                    {
                        var n = z.Read(raw, read, raw.Length - read);
                        if (n == 0) return null;
                        read += n;
                    }
                }
                var pixels = new Color32[width * height];
                var prev = new byte[stride];
                var line = new byte[stride];
                for (var row = 0; row < height; row++)
                {
                    var filter = raw[row * (stride + 1)];
                    Array.Copy(raw, row * (stride + 1) + 1, line, 0, stride);
                    Unfilter(filter, line, prev, bpp);
                    var y = height - 1 - row;
                    for (var x = 0; x < width; x++)
                    {
                        byte S(int ch) => line[x * bpp + ch * bitDepth / 8];
                        Color32 c;
                        switch (colorType)
                        {
                            case 0: c = new Color32(S(0), S(0), S(0), 255); break;
                            case 2: c = new Color32(S(0), S(1), S(2), 255); break;
                            case 3:
                                var p = S(0);
                                c = new Color32(palette[p * 3], palette[p * 3 + 1], palette[p * 3 + 2], alphas != null && p < alphas.Length ? alphas[p] : (byte)255);
                                break;
                            case 4: c = new Color32(S(0), S(0), S(0), S(1)); break;
                            default: c = new Color32(S(0), S(1), S(2), S(3)); break;
                        }
                        pixels[y * width + x] = c;
                    }
                    (prev, line) = (line, prev);
                }
                return pixels;
            }
            catch (Exception e) when (e is InvalidDataException || e is IndexOutOfRangeException || e is ArgumentException || e is NullReferenceException)
            {
                return null;
            }
        }

        private static byte[] Slice(byte[] d, int start, int length)
        {
            var r = new byte[length];
            Array.Copy(d, start, r, 0, length);
            return r;
        }

        private static void Unfilter(byte filter, byte[] line, byte[] prev, int bpp)
        {
            for (var i = 0; i < line.Length; i++)
            {
                int a = i >= bpp ? line[i - bpp] : 0;
                int b = prev[i];
                int c = i >= bpp ? prev[i - bpp] : 0;
                int add;
                switch (filter)
                {
                    case 1: add = a; break;
                    case 2: add = b; break;
                    case 3: add = (a + b) / 2; break;
                    case 4:
                        var p = a + b - c;
                        var pa = Math.Abs(p - a);
                        var pb = Math.Abs(p - b);
                        var pc = Math.Abs(p - c);
                        add = pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
                        break;
                    default: add = 0; break;
                }
                line[i] = (byte)(line[i] + add);
            }
        }
    }
}
