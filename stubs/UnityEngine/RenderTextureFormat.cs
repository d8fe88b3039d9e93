// Stand-in for UnityEngine.RenderTextureFormat (Unity 4 API): the formats the scripts create render textures in.
namespace UnityEngine
{
    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }
}
