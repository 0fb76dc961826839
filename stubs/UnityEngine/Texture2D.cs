// Stand-in for Unity's Texture2D: pixels in memory, PNG read and written for real (8-bit RGB/RGBA).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public partial class Texture2D : Texture
    {
        Color32[] _pixels;

        public Texture2D(int width, int height) { Resize(width, height); }

        public bool Resize(int w, int h)
        {
            width = w; height = h;
            _pixels = new Color32[w * h];
            return true;
        }
        public Color32[] GetPixels32() { return (Color32[])_pixels.Clone(); }
        /// <summary>
        /// An array of the wrong length is copied as far as both arrays reach. Unity instead logs
        /// an error and sets nothing.
        /// </summary>
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, _pixels, Math.Min(colors.Length, _pixels.Length)); }
        /// <summary>
        /// Empty in this stub: the pixels live only in memory. In Unity, Apply uploads the changed
        /// pixels to the GPU.
        /// </summary>
        public void Apply() { }

        static uint Crc(byte[] data, int start, int length)
        {
            uint c = 0xffffffff;
            for (int i = start; i < start + length; i++)
            {
                c ^= data[i];
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xffffffff;
        }

        static uint Adler(byte[] data)
        {
            uint a = 1, b = 0;
            foreach (var d in data) { a = (a + d) % 65521; b = (b + a) % 65521; }
            return b << 16 | a;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var buf = new byte[data.Length + 4];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(buf, 0);
            data.CopyTo(buf, 4);
            WriteBE(s, (uint)data.Length);
            s.Write(buf, 0, buf.Length);
            WriteBE(s, Crc(buf, 0, buf.Length));
        }

        static void WriteBE(Stream s, uint v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }
        static uint ReadBE(byte[] b, int i) { return (uint)(b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]); }

        /// <summary>Encodes the pixels as an RGBA PNG (rows top to bottom, as PNG stores them).</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new byte[height * (1 + width * 4)];
            for (int y = 0; y < height; y++)
            {
                int row = y * (1 + width * 4);
                for (int x = 0; x < width; x++)
                {
                    var p = _pixels[(height - 1 - y) * width + x];
                    raw[row + 1 + x * 4] = p.r; raw[row + 2 + x * 4] = p.g; raw[row + 3 + x * 4] = p.b; raw[row + 4 + x * 4] = p.a;
                }
            }
            var z = new MemoryStream();
            z.WriteByte(0x78); z.WriteByte(0x9c);
            using (var d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(raw, 0, raw.Length);
            WriteBE(z, Adler(raw));
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteBE(header, (uint)width); WriteBE(header, (uint)height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Reads a PNG (8-bit grey, RGB, grey+alpha or RGBA, not interlaced) into this texture.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG data passes this check, so JPG gives false in this stub, unlike Unity,
            // which also loads JPG. Palette, 16-bit and interlaced PNGs fail later in this method.
            if (data == null || data.Length < 33 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            int w = 0, h = 0, colorType = 0;
            var idat = new MemoryStream();
            for (int i = 8; i + 8 <= data.Length;)
            {
                int len = (int)ReadBE(data, i);
                var type = System.Text.Encoding.ASCII.GetString(data, i + 4, 4);
                if (type == "IHDR")
                {
                    w = (int)ReadBE(data, i + 8); h = (int)ReadBE(data, i + 12);
                    if (data[i + 16] != 8 || data[i + 20] != 0) return false;
                    colorType = data[i + 17];
                }
                else if (type == "IDAT") idat.Write(data, i + 8, len);
                else if (type == "IEND") break;
                i += 12 + len;
            }
            int bpp = colorType == 6 ? 4 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 0 ? 1 : 0;
            if (bpp == 0 || w == 0) return false;
            var z = idat.ToArray();
            var raw = new MemoryStream();
            using (var d = new DeflateStream(new MemoryStream(z, 2, z.Length - 2), CompressionMode.Decompress)) d.CopyTo(raw);
            var bytes = raw.ToArray();
            int stride = w * bpp;
            var prev = new byte[stride];
            Resize(w, h);
            for (int y = 0; y < h; y++)
            {
                int filter = bytes[y * (stride + 1)];
                var line = new byte[stride];
                Array.Copy(bytes, y * (stride + 1) + 1, line, 0, stride);
                for (int x = 0; x < stride; x++)
                {
                    int a = x >= bpp ? line[x - bpp] : 0, b = prev[x], c = x >= bpp ? prev[x - bpp] : 0;
                    int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                    int add = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
                    line[x] = (byte)(line[x] + add);
                }
                for (int x = 0; x < w; x++)
                {
                    int o = x * bpp;
                    _pixels[(h - 1 - y) * w + x] = bpp >= 3
                        ? new Color32(line[o], line[o + 1], line[o + 2], bpp == 4 ? line[o + 3] : (byte)255)
                        : new Color32(line[o], line[o], line[o], bpp == 2 ? line[o + 1] : (byte)255);
                }
                prev = line;
            }
            return true;
        }
    }
}
