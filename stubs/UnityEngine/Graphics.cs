// Stand-in for UnityEngine.Graphics (Unity 4 API): Blit copies the source's pixels to the destination as they
// are (no shader runs); a null destination is the screen, which keeps nothing.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
            if (dest == null)
            {
                return;
            }
            dest.CopyFrom(source);
        }
    }
}
