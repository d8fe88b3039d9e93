// Stand-in for UnityEngine.Texture2D (Unity 4 API): a texture whose pixels are real (8 bits a channel), read and
// written by the scripts, copied from the active RenderTexture, and saved as a real PNG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        internal Color32[] pixels;
        readonly TextureFormat textureFormat;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mipmap argument is ignored in this stub, which keeps a single level of pixels,
        /// whereas Unity allocates a full mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.textureWidth = Math.Max(width, 0);
            this.textureHeight = Math.Max(height, 0);
            this.textureFormat = format;
            this.pixels = new Color32[this.textureWidth * this.textureHeight];
            if (format == TextureFormat.RGB24)
            {
                for (int i = 0; i < this.pixels.Length; i++)
                {
                    this.pixels[i].a = 255;
                }
            }
        }

        internal override Object CloneAsset()
        {
            Texture2D copy = (Texture2D)base.CloneAsset();
            copy.pixels = (Color32[])this.pixels.Clone();
            return copy;
        }

        /// <summary>Out-of-range coordinates repeat, as with Unity's default wrap mode.</summary>
        int Index(int x, int y)
        {
            int w = this.textureWidth, h = this.textureHeight;
            x %= w;
            y %= h;
            if (x < 0)
            {
                x += w;
            }
            if (y < 0)
            {
                y += h;
            }
            return y * w + x;
        }

        public Color GetPixel(int x, int y)
        {
            if (this.pixels.Length == 0)
            {
                return Color.clear;
            }
            return this.pixels[this.Index(x, y)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (this.pixels.Length == 0)
            {
                return;
            }
            Color32 c = color;
            if (this.textureFormat == TextureFormat.RGB24)
            {
                c.a = 255;
            }
            this.pixels[this.Index(x, y)] = c;
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > this.textureWidth || y + blockHeight > this.textureHeight)
            {
                Debug.LogError("Texture rectangle is out of bounds (" + x + " + " + blockWidth + " > " + this.textureWidth + ")");
                return new Color[0];
            }
            Color[] block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                for (int col = 0; col < blockWidth; col++)
                {
                    block[row * blockWidth + col] = this.pixels[(y + row) * this.textureWidth + x + col];
                }
            }
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            for (int i = 0; i < this.pixels.Length && i < colors.Length; i++)
            {
                this.SetPixel(i % this.textureWidth, i / this.textureWidth, colors[i]);
            }
        }

        /// <summary>Bilinear sample at normalized coordinates; texel centres sit at (i + 0.5) / size.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            if (this.pixels.Length == 0)
            {
                return Color.clear;
            }
            float fx = u * this.textureWidth - 0.5f;
            float fy = v * this.textureHeight - 0.5f;
            int x0 = (int)Math.Floor(fx);
            int y0 = (int)Math.Floor(fy);
            float tx = fx - x0;
            float ty = fy - y0;
            Color bottom = Color.Lerp(this.GetPixel(x0, y0), this.GetPixel(x0 + 1, y0), tx);
            Color top = Color.Lerp(this.GetPixel(x0, y0 + 1), this.GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(bottom, top, ty);
        }

        /// <summary>Pixels are live as soon as they are set: nothing is uploaded anywhere.</summary>
        public void Apply()
        {
        }

        /// <summary>Copies a rectangle of RenderTexture.active (rows counted from the bottom) to (destX, destY);
        /// with no active render texture the screen is read, and the screen holds nothing drawn (clear pixels).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            int sx = (int)source.x, sy = (int)source.y, sw = (int)source.width, sh = (int)source.height;
            for (int row = 0; row < sh; row++)
            {
                int ty = destY + row;
                if (ty < 0 || ty >= this.textureHeight)
                {
                    continue;
                }
                for (int col = 0; col < sw; col++)
                {
                    int tx = destX + col;
                    if (tx < 0 || tx >= this.textureWidth)
                    {
                        continue;
                    }
                    Color32 c = from == null ? new Color32(0, 0, 0, 0) : from.ReadPixel(sx + col, sy + row);
                    if (this.textureFormat == TextureFormat.RGB24)
                    {
                        c.a = 255;
                    }
                    this.pixels[ty * this.textureWidth + tx] = c;
                }
            }
        }

        /// <summary>A PNG file: 8-bit RGBA, rows top first, zlib-compressed IDAT.</summary>
        public byte[] EncodeToPNG()
        {
            int w = this.textureWidth, h = this.textureHeight;
            byte[] raw = new byte[h * (1 + w * 4)];
            int p = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                raw[p++] = 0;
                for (int x = 0; x < w; x++)
                {
                    Color32 c = this.pixels[y * w + x];
                    raw[p++] = c.r;
                    raw[p++] = c.g;
                    raw[p++] = c.b;
                    raw[p++] = c.a;
                }
            }
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)w);
            WriteBigEndian(header, 4, (uint)h);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            byte[] length = new byte[4];
            WriteBigEndian(length, 0, (uint)data.Length);
            s.Write(length, 0, 4);
            byte[] typeAndData = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++)
            {
                typeAndData[i] = (byte)type[i];
            }
            Buffer.BlockCopy(data, 0, typeAndData, 4, data.Length);
            s.Write(typeAndData, 0, typeAndData.Length);
            byte[] crc = new byte[4];
            WriteBigEndian(crc, 0, Crc32(typeAndData));
            s.Write(crc, 0, 4);
        }

        static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static uint[] crcTable;

        static uint Crc32(byte[] data)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data)
            {
                crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
