// Stand-in for UnityEngine.RenderTexture (Unity 4 API): a texture cameras render into. Nothing is drawn, but
// it holds a pixel buffer (made on first use, clear until written) that Graphics.Blit and ReadPixels copy.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        Color32[] buffer;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.ARGB32) { }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.textureWidth = width < 0 ? 0 : width;
            this.textureHeight = height < 0 ? 0 : height;
        }

        public static RenderTexture active { get; set; }

        internal override Object CloneAsset()
        {
            RenderTexture copy = (RenderTexture)base.CloneAsset();
            copy.buffer = this.buffer == null ? null : (Color32[])this.buffer.Clone();
            return copy;
        }

        internal Color32 ReadPixel(int x, int y)
        {
            if (this.buffer == null || x < 0 || y < 0 || x >= this.textureWidth || y >= this.textureHeight)
            {
                return new Color32(0, 0, 0, 0);
            }
            return this.buffer[y * this.textureWidth + x];
        }

        /// <summary>Copies a texture's pixels, scaled by nearest texel when the sizes differ; a render texture
        /// never written copies as clear.</summary>
        internal void CopyFrom(Texture source)
        {
            RenderTexture rt = source as RenderTexture;
            Texture2D tex = source as Texture2D;
            if ((rt == null || rt.buffer == null) && tex == null)
            {
                this.buffer = null;
                return;
            }
            Color32[] from = rt != null ? rt.buffer : tex.pixels;
            int fw = source.textureWidth, fh = source.textureHeight;
            if (fw == 0 || fh == 0)
            {
                this.buffer = null;
                return;
            }
            if (this.buffer == null)
            {
                this.buffer = new Color32[this.textureWidth * this.textureHeight];
            }
            for (int y = 0; y < this.textureHeight; y++)
            {
                int sy = y * fh / this.textureHeight;
                for (int x = 0; x < this.textureWidth; x++)
                {
                    int sx = x * fw / this.textureWidth;
                    this.buffer[y * this.textureWidth + x] = from[sy * fw + sx];
                }
            }
        }

        internal static void Reset()
        {
            active = null;
        }
    }
}
