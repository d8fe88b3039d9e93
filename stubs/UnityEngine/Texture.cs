// Stand-in for UnityEngine.Texture (Unity 4 API): the base of the texture types; its size.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int textureWidth;
        internal int textureHeight;

        public int width
        {
            get { return this.textureWidth; }
        }

        public int height
        {
            get { return this.textureHeight; }
        }
    }
}
